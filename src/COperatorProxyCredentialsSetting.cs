/*
 * Loads the proxy credential rows stored for one operator GUID into a shared, process-wide list
 * and writes edited rows back to the database. GetInstance builds the instance on its first call
 * and runs Initialize with the GUID passed at that time. Later calls return that same instance
 * whatever GUID they pass, until ReloadData clears it so that the next GetInstance reloads. If
 * Initialize throws, the static reference is reset to null and the exception is rethrown, so the
 * next call starts again from an empty instance.
 */
using System;
using System.Data;
using System.Collections.Generic;



using BRATEZA.DataBaseManager;
using BRATEZA.DataStorage;

namespace BRATEZA.ConfigurationSettings
{
    public class COperatorProxyCredentialsSetting
    {
        // Variables
        public List<COperatorProxyCredentialsData> m_oOperatorProxyCredentialsSetting = null;
        static COperatorProxyCredentialsSetting sm_oOperatorProxyCredentialsSettings = null;
        private CResourceManger m_oResourceManger = null;

        private string m_sLoggedUserName;

        private COperatorProxyCredentialsSetting()
        {
            m_oOperatorProxyCredentialsSetting = new List<COperatorProxyCredentialsData>();
        }
        /// <summary>
        /// The GUID is used only when the instance is built. While the instance exists, a different
        /// GUID on a later call is ignored and the first operator's rows are returned.
        /// </summary>
        public static COperatorProxyCredentialsSetting GetInstance(string sOperatorGUID)
        {
            try
            {
                if (sm_oOperatorProxyCredentialsSettings == null)
                {
                    sm_oOperatorProxyCredentialsSettings = new COperatorProxyCredentialsSetting();
                    sm_oOperatorProxyCredentialsSettings.Initialize(sOperatorGUID);
                }
            }
            catch (Exception exc)
            {
                sm_oOperatorProxyCredentialsSettings = null;
                throw (exc);
            }
            return sm_oOperatorProxyCredentialsSettings;
        }

        internal void Initialize(string sOperatorGUID)
        {
            m_oResourceManger = CResourceManger.GetInstance();
            DataTable oTable = CDatabaseManager.GetInstance().GetDataTable(TableType.Operator_PROXYCREDENTIALS_DATA,
                                                          ConditionType.OPERATORGUID, sOperatorGUID);
            // A null table leaves the list empty, and GetDetails then throws.
            if (oTable != null)
            {
                foreach (DataRow rowData in oTable.Rows)
                {
                    COperatorProxyCredentialsData oCOperatorProxyCredentialsData = COperatorProxyCredentialsData.Create();
                    oCOperatorProxyCredentialsData.LoadData(rowData);
                    m_oOperatorProxyCredentialsSetting.Add(oCOperatorProxyCredentialsData);
                }
            }
        }


        public COperatorProxyCredentialsData Items(short i)
        {
            return m_oOperatorProxyCredentialsSetting[i];
        }

        public COperatorProxyCredentialsData GetDetails()
        {
            // Returns the first loaded row. On an empty list this throws
            // ArgumentOutOfRangeException.
            return m_oOperatorProxyCredentialsSetting[0];
        }

        public void UpdateData(COperatorProxyCredentialsData Data)
        {
            // Only a non-null record with Dirty set is written, and Dirty is left as it was after
            // the write.
            if (Data != null && Data.Dirty)
            {
                CDatabaseManager.GetInstance().SetRecord(DataType.OPERATOR_PROXYCREDENTIALS_DATA, Data);
            }
        }

        /// <summary>
        /// Returns number of items in the list
        /// </summary>
        /// <returns>Number of items in list</returns>
        public short Count
        {
            get
            {
                return (short)m_oOperatorProxyCredentialsSetting.Count;
            }
        }
        /// <summary>
        ///Property to set the loggeduser
        /// </summary>
        public string LoggedUser
        {
            get
            {
                return m_sLoggedUserName;
            }
            set
            {
                m_sLoggedUserName = value;
            }
        }

        public void AddData(COperatorProxyCredentialsData objProxycredential)
        {
            if (m_oOperatorProxyCredentialsSetting != null)
            {
                m_oOperatorProxyCredentialsSetting.Add(objProxycredential);
            }
        }
		/// <summary>
		/// Drops only the cached instance. A caller that still holds the old instance keeps its old
		/// list.
		/// </summary>
		public static void ReloadData()
        {
            sm_oOperatorProxyCredentialsSettings = null;
        }
	}
}
