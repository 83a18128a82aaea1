/*
 * Reads every web services row into a lazily built static list and hands the records out by
 * position. ReloadData clears the instance so the next GetInstance reads the table again. If
 * construction or loading fails, the static reference is set to null and the exception is
 * rethrown.
 */
using System;
using System.Data;
using System.Collections;




using BRATEZA.DataBaseManager;
using BRATEZA.DataStorage;

namespace BRATEZA.ConfigurationSettings
{
    public class CWebServicesSetting
    {
        // Variables
        private ArrayList m_oWebServicesSetting = null;
        static CWebServicesSetting sm_oWebServicesSettings = null;
        private CResourceManger m_oResourceManger = null;

        private string m_sLoggedUserName;

        private CWebServicesSetting()
        {
            m_oWebServicesSetting = new ArrayList();
        }
        public static CWebServicesSetting GetInstance()
        {
            try
            {
                if (sm_oWebServicesSettings == null)
                {
                    sm_oWebServicesSettings = new CWebServicesSetting();
                    sm_oWebServicesSettings.Initialize();
                }
            }
            catch (Exception exc)
            {
                sm_oWebServicesSettings = null;
                throw (exc);
            }
            return sm_oWebServicesSettings;
        }

        internal void Initialize()
        {
            m_oResourceManger = CResourceManger.GetInstance();
            DataTable oTable = CDatabaseManager.GetInstance().GetDataTable(TableType.WEBSERVICESINFO);
            if (oTable != null)
            {
                foreach (DataRow rowData in oTable.Rows)
                {
                    CWebServicesData oCWebServicesData = CWebServicesData.Create();
                    oCWebServicesData.LoadData(rowData);
                    m_oWebServicesSetting.Add(oCWebServicesData);
                }
            }
        }


        public CWebServicesData Items(short i)
        {
            return (CWebServicesData)m_oWebServicesSetting[i];
        }

        public CWebServicesData GetData()
        {
            // Index 0 is the first loaded row. This throws ArgumentOutOfRangeException if the
            // table had no rows.
            return (CWebServicesData)m_oWebServicesSetting[0];
        }
        public CWebServicesData GetCBSData()
        {
            // Index 1 is the second loaded row. With fewer than two rows this throws
            // ArgumentOutOfRangeException; for example, a one-row table lets GetData succeed while
            // GetCBSData throws.
            return (CWebServicesData)m_oWebServicesSetting[1];
        }        

        /// <summary>
        /// Returns number of items in the list
        /// </summary>
        /// <returns>Number of items in list</returns>
        public short Count
        {
            get
            {
                return (short)m_oWebServicesSetting.Count;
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
        public static void ReloadData()
        {
            sm_oWebServicesSettings = null;
        }
    }
}
