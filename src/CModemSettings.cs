using System;
using System.Data;
using System.Collections.Generic;
using Microsoft.Win32;

using BRATEZA.DataStorage;
using BRATEZA.DataBaseManager;
using BRATEZA;

namespace BRATEZA.ConfigurationSettings
{
    /// <summary>
    /// Process-wide cache of modem settings: group entries from the GROUPMODEM table, panel entries
    /// from the ModemData table, and the COM port read from the registry. Built once by
    /// GetInstance. Changes reach storage only through Update.
    /// </summary>
    public class CModemSettings
    {
        // Variables
        System.Collections.Hashtable m_oPanelModemSetting = null;
        System.Collections.Hashtable m_oGroupModemSetting = null;
        public List<CPanelModemData> ModemData = new List<CPanelModemData>();
        public List<CPanelModemData> PanelData = new List<CPanelModemData>();
        private static CModemSettings sm_oModemSettings = null;
        private CResourceManger m_oResourceManger = null;
        private int m_iCOMPort = 1;
        private string m_sLoggedUserName;

        /// <summary>
        /// Initializes the class
        /// </summary>
        private CModemSettings()
        {
            m_oPanelModemSetting = new System.Collections.Hashtable();
            m_oGroupModemSetting = new System.Collections.Hashtable();
        }

        /// <summary>
        /// Get the single instance of the class
        /// </summary>
        /// <returns>The single instance of the class</returns>
        public static CModemSettings GetInstance()
        {
            try
            {
                // Not synchronized. If Initialize throws, the half-built instance is dropped so
                // that the next call starts again from scratch, and the exception is passed on to
                // the caller.
                if (sm_oModemSettings  == null)
                {
                    sm_oModemSettings  = new CModemSettings();                
                    sm_oModemSettings.Initialize();
                }
            }
            catch (System.Exception exc)
            {
                sm_oModemSettings = null;
                throw(exc);
            }
            return sm_oModemSettings;
        }

        /// <summary>
        /// Initializes the class member variables
        /// </summary>
        internal void Initialize()
        {
            m_oResourceManger = CResourceManger.GetInstance();
            DataTable oPanelTypesTable = CDatabaseManager.GetInstance().GetDataTable(TableType.Panel_Types);
            // Panel_Types rows are split at 1000. Types above it are matched against GroupID in
            // GROUPMODEM, and types below it against PanelTypeID in ModemData. A type of exactly
            // 1000 lands in neither set.
            DataRow[] poGroupRow = oPanelTypesTable.Select("PanelTypeID > 1000");
            DataRow[] poPanelRow = oPanelTypesTable.Select("PanelTypeID < 1000");
            DataTable GroupTable = CDatabaseManager.GetInstance().GetDataTable(TableType.GROUPMODEM);
            DataTable PanelTable = CDatabaseManager.GetInstance().GetDataTable(TableType.ModemData);
            foreach (DataRow rowData in GroupTable.Rows)
            {
                // The inner loop stops at the first matching type, so each GROUPMODEM row adds at
                // most one entry. Rows with no matching type are skipped.
                foreach (DataRow dr in poGroupRow)
                {
                    // The Installers Special library (PanelTypeID 1018) cannot be changed, so it is not added to the collection
                    if (Convert.ToInt32(rowData["GroupID"]) == Convert.ToInt32(dr[0]) && Convert.ToInt32(dr[0]) != 1018)
                    {
                        CPanelModemData oCPanelModemData = CPanelModemData.Create();
                        oCPanelModemData.LoadData(dr);
                        // Hashtable.Add throws on a duplicate key, so two rows that produce the
                        // same PanelTypeID make the whole load fail. The list and the hashtable
                        // share the same object, so an edit made through either one is seen by
                        // both.
                        m_oGroupModemSetting.Add(oCPanelModemData.PanelTypeID, oCPanelModemData);
                        ModemData.Add(oCPanelModemData);
                        break;
                    }
                }
            }

            foreach (DataRow rowData in PanelTable.Rows)
            {
                foreach (DataRow dr in poPanelRow)
                {

                    if (Convert.ToInt32(rowData["PanelTypeID"]) == Convert.ToInt32(dr[0]))
                    {
                        CPanelModemData oCPanelModemData = CPanelModemData.Create();
                        oCPanelModemData.LoadData(dr);

                        // A duplicate PanelTypeID throws here as well. Items and GroupItems look
                        // up by a boxed short, so an entry is found only when its key was stored
                        // as a short.
                        m_oPanelModemSetting.Add(oCPanelModemData.PanelTypeID, oCPanelModemData);
                        // Assigned after LoadData, so the GroupID from the ModemData row replaces
                        // any value that LoadData set.
                        oCPanelModemData.GroupID = Convert.ToInt32(rowData["GroupID"]);
                        PanelData.Add(oCPanelModemData);
                        break;
                    }
                }
            }

            //Get the registry settings
            RegistryKey oKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Communications\\");
            // The key is opened read-only under LocalMachine. A missing key or value
            // leaves a null that throws here, and a non-numeric value makes int.Parse throw.
            // Either way Initialize fails.
            using (oKey)
                m_iCOMPort = int.Parse(oKey.GetValue("Commport").ToString());
        }

        /// <summary>
        /// Update the modified data in the database
        /// </summary>
        public void Update()
        {
            // Only Dirty groups are written. The flag is cleared after the write, so a repeated
            // Update neither saves nor logs them again. If SetRecord throws, that group stays
            // Dirty and the groups after it are not saved.
            foreach (short iPanelKey in GroupKeys)
            {
                if (GroupItems(iPanelKey).Dirty)
                {
                    CDatabaseManager.GetInstance().SetRecord(DataType.Group_Modem, GroupItems(iPanelKey));
                    GroupItems(iPanelKey).Dirty = false;

                    // One activity entry is written for each saved group. The resource strings
                    // fall back to the English defaults given here.
                    CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.Modem_Changed, LoggedUser,
                            m_oResourceManger.GetResourceString("R5M_MODEM_SETTING_1", "Modem changed.") + " [" + m_oResourceManger.GetResourceString("R5M_CONFIG_0_6", "Panel Group") + " = " + GroupItems(iPanelKey).PanelTypeName + "]");
                }
            }

            //Set COMM port
            RegistryKey oKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Communications\\", true);
            // The port is always written back, changed or not, and as a string, to match how
            // Initialize parses it.
            using (oKey)
                oKey.SetValue("Commport", m_iCOMPort.ToString());
        }

        /// <summary>
        /// Fetch the stored information for given index
        /// </summary>
        /// <param name="i">index</param>
        /// <returns>Modem Settings</returns>
        public CPanelModemData Items(short i)
        {
            // Returns null when no entry has this key.
            return (CPanelModemData)m_oPanelModemSetting[i];
        }

        /// <summary>
        /// Fetch the stored information for given index
        /// </summary>
        /// <param name="i">index</param>
        /// <returns>Modem Settings</returns>
        public CPanelModemData GroupItems(short i)
        {
            return (CPanelModemData)m_oGroupModemSetting[i];
        }

        /// <summary>
        /// Returns number of items in the hash table
        /// </summary>
        /// <returns>Number of items in hash table</returns>
        public short Count
        {
            get
            {
                return (short)m_oPanelModemSetting.Count;
            }
        }

        /// <summary>
        /// Returns number of items in the hash table
        /// </summary>
        /// <returns>Number of items in hash table</returns>
        public short GroupCount
        {
            get
            {
                return (short)m_oGroupModemSetting.Count;
            }
        }

        /// <summary>
        /// Returns the collection of keys to iterate through
        /// </summary>
        /// <returns>Iterable collection of keys</returns>
        public System.Collections.ICollection Keys
        {
            get
            {
                return m_oPanelModemSetting.Keys;
            }
        }

        /// <summary>
        /// Returns the collection of keys to iterate through
        /// </summary>
        /// <returns>Iterable collection of keys</returns>
        public System.Collections.ICollection GroupKeys
        {
            get
            {
                return m_oGroupModemSetting.Keys;
            }
        }

        /// <summary>
        /// No range check is made here. The value reaches the registry only when Update runs.
        /// </summary>
        public int COMPort
        {
            get
            {
                return m_iCOMPort;
            }
            set
            {
                m_iCOMPort = value;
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
    }
}
