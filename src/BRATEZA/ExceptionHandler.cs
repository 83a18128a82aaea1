using System;

namespace BRATEZA.ExceptionHandler
{
    /// <summary>
    /// Reports errors that the settings classes catch and do not rethrow.
    /// </summary>
    public class CErrorLog
    {
        private static CErrorLog sm_oErrorLog = null;

        private CErrorLog()
        {
        }

        /// <summary>
        /// To Create Error Log Instance. If Instance Exist then return Instance.
        /// </summary>
        public static CErrorLog GetInstance()
        {
            if (sm_oErrorLog == null)
            {
                sm_oErrorLog = new CErrorLog();
            }
            return sm_oErrorLog;
        }

        /// <summary>
        /// Write the message of the exception to standard error.
        /// </summary>
        public void ShowMessage(Exception exc)
        {
            Console.Error.WriteLine(exc.Message);
        }
    }

    /// <summary>
    /// Thrown when no database row has the requested key.
    /// </summary>
    public class NoRecordException : Exception
    {
        /// <summary>
        /// Initializes the exception with its message.
        /// </summary>
        public NoRecordException(string sMessage) : base(sMessage)
        {
        }
    }
}
