/*
 * Caches the web-service credential rows of one operator in a static instance, finds a row by
 * service type, and writes rows back to the database. Unlike a plain singleton, GetInstance keeps
 * the GUID it last loaded in lastOperatorGUID and builds a fresh instance whenever a different
 * GUID is requested, so switching operators reloads the data. ReloadData drops the instance but
 * leaves lastOperatorGUID in place. The null check runs first, so the next call reloads for
 * whatever GUID it receives. A failed Initialize sets the instance to null and rethrows.
 */
using System;
using System.Data;
using System.Collections.Generic;



using BRATEZA.DataBaseManager;
using BRATEZA.DataStorage;

namespace BRATEZA.ConfigurationSettings
{
    public class COperatorWSCredentialsSetting
    {
        // Variables
        public List<COperatorWSCredentialsData> m_oOperatorWSCredentialsSetting = null;
        static COperatorWSCredentialsSetting sm_oOperatorWSCredentialsSettings = null;
        private CResourceManger m_oResourceManger = null;
        private string m_sLoggedUserName;
        /// <summary>
        /// Holds the GUID of the last successful load. Because the null branch is checked first,
        /// this value only matters while an instance exists.
        /// </summary>
        static string lastOperatorGUID = "";
        private COperatorWSCredentialsSetting()
        {
            m_oOperatorWSCredentialsSetting = new List<COperatorWSCredentialsData>();
        }
        public static COperatorWSCredentialsSetting GetInstance(string sOperatorGUID)
        {
            try
            {
                if (sm_oOperatorWSCredentialsSettings == null)
                {
                    sm_oOperatorWSCredentialsSettings = new COperatorWSCredentialsSetting();
                    sm_oOperatorWSCredentialsSettings.Initialize(sOperatorGUID);
                    // Assigned after Initialize, so a load that throws never records its GUID.
                    lastOperatorGUID = sOperatorGUID;
                }
                else if (lastOperatorGUID!=sOperatorGUID)
                {
                    // Reached when the requested GUID differs from the one last loaded.
                    sm_oOperatorWSCredentialsSettings = new COperatorWSCredentialsSetting();
                    sm_oOperatorWSCredentialsSettings.Initialize(sOperatorGUID);
                    lastOperatorGUID = sOperatorGUID;
                }
                

            }
            catch (Exception exc)
            {
                sm_oOperatorWSCredentialsSettings = null;
                throw (exc);
            }
            return sm_oOperatorWSCredentialsSettings;
        }

        internal void Initialize(string sOperatorGUID)
        {
            m_oResourceManger = CResourceManger.GetInstance();
            DataTable oTable = CDatabaseManager.GetInstance().GetDataTable(TableType.OPERATOR_WEBSERVICESINFO,
                                                          ConditionType.OPERATORGUID, sOperatorGUID);
            if (oTable != null)
            {
                foreach (DataRow rowData in oTable.Rows)
                {
                    COperatorWSCredentialsData oCOperatorWSCredentialsData = COperatorWSCredentialsData.Create();
                    // Each record is stamped with the requested GUID in addition to the data it
                    // loads from its row.
                    oCOperatorWSCredentialsData.OperatorGUID = sOperatorGUID;
                    oCOperatorWSCredentialsData.LoadData(rowData);
                    m_oOperatorWSCredentialsSetting.Add(oCOperatorWSCredentialsData);
                }
            }
        }

        public COperatorWSCredentialsData Items(short i)
        {
            return m_oOperatorWSCredentialsSetting[i];
        }

        public void AddData(COperatorWSCredentialsData objWSCredentials)
        {
            if (m_oOperatorWSCredentialsSetting != null)
            {
                m_oOperatorWSCredentialsSetting.Add(objWSCredentials);
            }
        }

        /// <summary>
        /// Scans the list in load order and compares each record's integer WebServiceType with the
        /// enum's underlying value. It returns the first match, or null when nothing matches or the
        /// list is empty. For example, if two rows share the same type, the one loaded first is
        /// returned.
        /// </summary>
        public COperatorWSCredentialsData GetServiceTypeData(WebserviceType Servicetype)
        {
            COperatorWSCredentialsData oCOperatorWSCredentialsData = null;
            if(m_oOperatorWSCredentialsSetting!=null && m_oOperatorWSCredentialsSetting.Count>0)
            {
                foreach(COperatorWSCredentialsData oCurrentData in m_oOperatorWSCredentialsSetting)
                {
                    if(oCurrentData.WebServiceType==(int)Servicetype)
                    {
                        oCOperatorWSCredentialsData = oCurrentData;
                        break;
                    }
                }
            }
            return oCOperatorWSCredentialsData;
        }

        /// <summary>
        /// Writes every record in list order, using positional Items lookups and without checking
        /// Dirty.
        /// </summary>
        public void UpdateData()
        {
            for (short i = 0; i < m_oOperatorWSCredentialsSetting.Count; i++)
            {
                CDatabaseManager.GetInstance().SetRecord(DataType.OPERATOR_WSREDENTIALS_DATA, Items(i));
            }
        }

        /// <summary>
        /// Writes a single record only when it is non-null and Dirty. The record does not have to
        /// be in the cached list.
        /// </summary>
        public void UpdateData(COperatorWSCredentialsData data)
        {
            if (data != null && data.Dirty)
            {
                CDatabaseManager.GetInstance().SetRecord(DataType.OPERATOR_WSREDENTIALS_DATA, data);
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
                return (short)m_oOperatorWSCredentialsSetting.Count;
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
        /// <summary>
        /// Clears the instance only. lastOperatorGUID is kept but is not consulted while the
        /// instance is null.
        /// </summary>
        public static void ReloadData()
        {
            sm_oOperatorWSCredentialsSettings = null;
        }
    }
}
