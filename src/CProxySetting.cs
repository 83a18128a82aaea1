/*
 * Loads every row of the proxy data table into a lazily built static ArrayList of CProxyData and
 * saves single records back to the database. GetInstance creates and fills the instance on first
 * use, and ReloadData drops it so that the next call reads the table again. If Initialize throws,
 * the static reference is left null and the exception is rethrown.
 */
using System;
using System.Data;
using System.Collections;

using BRATEZA.DataStorage;
using BRATEZA.DataBaseManager;

namespace BRATEZA.ConfigurationSettings
{
    public class CProxySetting
    {
        // Variables
        public ArrayList m_oProxySetting = null;
        static CProxySetting sm_oProxySettings = null;
        private CResourceManger m_oResourceManger = null;

        private string m_sLoggedUserName;

        private CProxySetting()
        {
            m_oProxySetting = new ArrayList();
        }
        public static CProxySetting GetInstance()
        {
            try
            {
                if (sm_oProxySettings == null)
                {
                    sm_oProxySettings = new CProxySetting();
                    sm_oProxySettings.Initialize();
                }
            }
            catch (Exception exc)
            {
                sm_oProxySettings = null;
                throw (exc);
            }
            return sm_oProxySettings;
        }

        internal void Initialize()
        {
            m_oResourceManger = CResourceManger.GetInstance();
            DataTable oTable = CDatabaseManager.GetInstance().GetDataTable(TableType.PROXYDATA);
            if (oTable != null)
            {
                foreach (DataRow rowData in oTable.Rows)
                {
                    CProxyData oCProxyData = CProxyData.Create();
                    oCProxyData.LoadData(rowData);
                    m_oProxySetting.Add(oCProxyData);
                }
            }
        }


        public CProxyData Items(short i)
        {
            return (CProxyData)m_oProxySetting[i];
        }

        public CProxyData GetData()
        {
            // Returns the first row only. With no rows this throws ArgumentOutOfRangeException.
            return (CProxyData)m_oProxySetting[0];
        }

        public void UpdateData(CProxyData Data)
        {
            // Writes unconditionally, with no null or Dirty check, unlike UpdateData in the
            // credential settings classes.
            CDatabaseManager.GetInstance().SetRecord(DataType.PROXYDETAILS_DATA, Data);
        }

        /// <summary>
        /// Returns number of items in the list
        /// </summary>
        /// <returns>Number of items in list</returns>
        public short Count
        {
            get
            {
                return (short)m_oProxySetting.Count;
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
        public void AddData(CProxyData objProxyData)
        {
            if (m_oProxySetting != null)
            {
                m_oProxySetting.Add(objProxyData);
            }
        }
        public static void ReloadData()
        {
            sm_oProxySettings = null;
        }
    }
}
