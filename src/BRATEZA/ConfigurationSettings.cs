/*
 * Holds the application's settings objects for cloud, cellular, VPN, activity log, communication,
 * datalock, dealer info and encryption data. Every class except CCommunicationSettings keeps one
 * static instance behind GetInstance. The CBS, cellular and VPN classes rerun Initialize on every
 * GetInstance call, while the others load only when first created and reload only after ReloadData
 * clears the cached instance. Edits are marked through Dirty flags and saved by Update or
 * UpdateData, through CDatabaseManager, the VPN service or the registry. Most saves also write an
 * entry through CActivityTypeSettings.WriteToActivity, which then trims the activity log to its
 * configured size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Win32;
using BRATEZA.DataStorage;
using BRATEZA.DataBaseManager;
using BRATEZA.GlobalSettings;
using BRATEZA.ExceptionHandler;
using BRATEZA.ConfigurationSettings;

namespace BRATEZA
{
    /// <summary>
    /// Represents CBS setting.
    /// </summary>
    public class CBSSettings
    {
        /// <summary>
        /// Shared instance, null until the first GetInstance call and set back to null when
        /// Initialize throws, so the next call starts over with a new object.
        /// </summary>
        private static CBSSettings sm_oCBSSettings = null;

        private CResourceManger m_oResourceManger;

        private RPSCloud.WSStateInfo objCBSWSStateinfo;
        /// <summary>
        /// To get the details of the Cloud Connection.
        /// </summary>
        public RPSCloud.WSStateInfo CBSDetails
        {
            get
            {
                return objCBSWSStateinfo;
            }
        }

        /// <summary>
        /// Held on the shared instance, so every caller sees the last value assigned through
        /// LoggedUser.
        /// </summary>
        private string m_sLoggedUserName;

        private CBSSettings()
        {
            // The state object is made once per instance; because GetInstance reuses the instance,
            // CBSDetails returns the same object on every call and callers share its changes.
            objCBSWSStateinfo = new RPSCloud.WSStateInfo();
        }

        /// <summary>
        /// To Create CBS Setting Instance. If Instance Exist then return Instance.
        /// </summary>
        public static CBSSettings GetInstance()
        {
            try
            {
                if (sm_oCBSSettings == null)
                {
                    sm_oCBSSettings = new CBSSettings();
                }
                // Runs on every call, not only after creation, so each GetInstance call fetches
                // the resource manager again.
                sm_oCBSSettings.Initialize();
            }
            catch (Exception e)
            {
                // Drops the cached instance before rethrowing, so a failed initialization is not
                // handed out by later calls.
                sm_oCBSSettings = null;
                throw e;
            }
            return sm_oCBSSettings;
        }


        /// <summary>
        /// Intialise the resource manager.
        /// </summary>
        internal void Initialize()
        {
            m_oResourceManger = CResourceManger.GetInstance();
        }

        /// <summary>
        /// Get or set LoggedUser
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

    /// <summary>
    /// Represents Cellular setting.
    /// </summary>
    public class CellularSettings
    {
        private static CellularSettings sm_oCellularSettings = null;

        private CResourceManger m_oResourceManger;

        /// <summary>
        /// Made once in the constructor and kept across GetInstance calls; only its INI path and
        /// loaded settings are refreshed by Initialize.
        /// </summary>
        private RPSCellular.WSStateInfo objWSStateinfo;
        /// <summary>
        /// To get the details of the Cellular Connection.
        /// </summary>
        public RPSCellular.WSStateInfo CellularDetails
        {
            get
            {
                return objWSStateinfo;
            }
        }

        private string m_sLoggedUserName;

        private CellularSettings()
        {
            objWSStateinfo = new RPSCellular.WSStateInfo();
        }

        /// <summary>
        /// To Create Cellular Setting Instance. If Instance Exist then return Instance.
        /// </summary>
        public static CellularSettings GetInstance()
        {
            try
            {
                if (sm_oCellularSettings == null)
                {
                    sm_oCellularSettings = new CellularSettings();
                }
                // Initialize runs on each call, so every GetInstance call reads the credentials
                // INI file again.
                sm_oCellularSettings.Initialize();
            }
            catch (Exception e)
            {
                sm_oCellularSettings = null;
                throw e;
            }
            return sm_oCellularSettings;
        }

        /// <summary>
        /// Intialise all variable like credentials, read from the INI file.
        /// </summary>
        internal void Initialize()
        {
            m_oResourceManger = CResourceManger.GetInstance();
            // The INI path is the cloud-settings folder from CGlobalSettings joined with a fixed
            // file name; it must be set before ReadSettingsFromINI, which reads from this path.
            objWSStateinfo.INIFilePath = CGlobalSettings.GetFolderValue(FolderType.eCloudSettings) + "\\WSCredentials.ini";
            objWSStateinfo.ReadSettingsFromINI();
        }

        /// <summary>
        /// Get or set LoggedUser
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

    /// <summary>
    /// Represents VPN setting.
    /// </summary>
    public class CVPNSettings
    {
        /// <summary>
        /// List of CVPNData. Initialize replaces this reference with the service's list on every
        /// GetInstance call, so items added through AddData stay only in the list that was replaced
        /// unless UpdateData saved them first.
        /// </summary>
        public ArrayList m_oVPNSetting;
        private static CVPNSettings sm_oVPNSettings = null;
        /// <summary>
        /// Recreated by each Initialize; UpdateData also creates one if it is still null when a
        /// modify is needed.
        /// </summary>
        private RPSCellular.VPNService m_oVPNService;

        /// <summary>
        /// Passed as the group argument of each activity entry this class writes.
        /// </summary>
        private string m_sLoggedUserName;

        private CResourceManger m_oResourceManger;

        private CVPNSettings()
        {
            m_oVPNSetting = new ArrayList();
        }

        /// <summary>
        /// To Create CVPNSettings Instance. If Instance Exist then return Instance.
        /// </summary>
        public static CVPNSettings GetInstance()
        {
            try
            {
                if (sm_oVPNSettings == null)
                {
                    sm_oVPNSettings = new CVPNSettings();
                }
                sm_oVPNSettings.Initialize();
            }
            catch (Exception e)
            {
                sm_oVPNSettings = null;
                throw e;
            }
            return sm_oVPNSettings;
        }

        /// <summary>
        /// Intialise all variable like VPN settings.
        /// </summary>
        internal void Initialize()
        {
            m_oResourceManger = CResourceManger.GetInstance();
            m_oVPNService = new RPSCellular.VPNService();
            // The VPN service reads its connections from this XML file in the cloud-settings
            // folder; the path is set before GetVPNConnections is called.
            m_oVPNService.ConfigPath = CGlobalSettings.GetFolderValue(FolderType.eCloudSettings) + "\\RPSSettings.xml";
            m_oVPNSetting = m_oVPNService.GetVPNConnections();
        }


        /// <summary>
        /// Get VPN setting instance.
        /// </summary>
        public CVPNData Items(Int16 i)
        {
            // Index is a zero-based position in the list, not a VPN id; a position outside the
            // list makes the ArrayList indexer throw ArgumentOutOfRangeException.
            return (CVPNData)m_oVPNSetting[i];
        }

        /// <summary>
        /// Count of all VPN setting.
        /// </summary>
        public Int16 Count
        {
            get
            {
                // The list count is cast to Int16, matching the Int16 index taken by Items.
                return (Int16)m_oVPNSetting.Count;
            }
        }

        /// <summary>
        /// Get or set LoggedUser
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
        /// Get VPN setting Data.
        /// </summary>
        public CVPNData GetVPNData(string vpnID)
        {
            CVPNData vpnData = null;

            // A null or empty list skips the search and the method returns null.
            if (m_oVPNSetting != null && m_oVPNSetting.Count > 0)
            {
                for (int iCount = 0; iCount < m_oVPNSetting.Count; iCount++)
                {
                    CVPNData oCurrentData = (CVPNData)m_oVPNSetting[iCount];

                    // String equality here compares values, not references; the first item with a
                    // matching VPNID wins and the loop stops.
                    if (oCurrentData.VPNID == vpnID)
                    {
                        vpnData = oCurrentData;
                        break;
                    }
                }
            }
            return vpnData;
        }

        /// <summary>
        /// Delete VPN setting.
        /// </summary>
        public void DeleteVPNData(string vpnID)
        {
            // The item is looked up before the service delete so its connection name is still at
            // hand for the activity message.
            CVPNData vpnData = GetVPNData(vpnID);

            // The activity entry is written only when the service reports the delete succeeded.
            if (m_oVPNService.DeleteVPNData(vpnID))
            {
                CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.VPN_SETTINGS_DELETED, LoggedUser, m_oResourceManger.GetResourceString("R5M_VPN_23", "VPN Settings Deleted.") + " [VPN Connection = " + vpnData.VPNConnectionName.ToString() + "]");
            }

            // The item is removed from the in-memory list whether or not the service delete
            // succeeded.
            m_oVPNSetting.Remove(vpnData);
        }

        /// <summary>
        /// Add VPN setting.
        /// </summary>
        public void AddData(CVPNData objVPNData)
        {
            // Only the in-memory list changes here; the item reaches the service when UpdateData
            // finds it with OType eInsert.
            if (m_oVPNSetting != null)
            {
                m_oVPNSetting.Add(objVPNData);
            }
        }
        
        /// <summary>
        /// Update VPN setting.
        /// </summary>
        public void UpdateData()
        {
            // Each item takes one of two paths: dirty items that are not inserts go to
            // ModifyVPNData, and inserts go to CreateVPNData. Each path writes its own activity
            // entry. Dirty is then cleared on every item visited.
            if (m_oVPNSetting != null && m_oVPNSetting.Count > 0)
            {
                for (int iCount = 0; iCount < m_oVPNSetting.Count; iCount++)
                {
                    CVPNData vpnData = m_oVPNSetting[iCount] as CVPNData;

                    if (vpnData != null && vpnData.Dirty == true && vpnData.OType != CVPNData.OperationType.eInsert)
                    {
                        // If the service is still null here, it is built with the same config path
                        // Initialize uses, so the modify call has a target.
                        if (m_oVPNService == null)
                        {
                            m_oVPNService = new RPSCellular.VPNService();
                            m_oVPNService.ConfigPath = CGlobalSettings.GetFolderValue(FolderType.eCloudSettings) + "\\RPSSettings.xml";
                        }
                        m_oVPNService.ModifyVPNData(vpnData);
                        CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.VPN_SETTINGS_CHANGED, LoggedUser, m_oResourceManger.GetResourceString("R5M_VPN_24", "VPN Settings changed.") + " [VPN Connection = " + vpnData.VPNConnectionName.ToString() + "]");
                    }
                    else if (vpnData != null && vpnData.OType == CVPNData.OperationType.eInsert)
                    {
                        // The item is switched away from eInsert before it is created, so later
                        // UpdateData calls treat it as existing and send its changes to
                        // ModifyVPNData.
                        vpnData.OType = CVPNData.OperationType.eConnect;
                        m_oVPNSetting[iCount] = vpnData;
                        m_oVPNService.CreateVPNData(vpnData);
                        CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.VPN_NEW, LoggedUser, m_oResourceManger.GetResourceString("R5M_VPN_25", "Added new VPN Details.") + " [VPN Connection = " + vpnData.VPNConnectionName.ToString() + "]");
                    }
                    // Cleared for every item in the list, including items that were not dirty or
                    // were just created.
                    vpnData.Dirty = false;
                }
            }
        }
    }
}

namespace BRATEZA.ConfigurationSettings
{
    /// <summary>
    /// Represents Activity settings
    /// </summary>
    public class CActivityTypeSettings
    {
        /// <summary>
        /// Activity types keyed by ActivityTypeID. Items looks up a boxed Int16 and Update casts
        /// each key to Int16, so both work only when the stored keys are Int16 values.
        /// </summary>
        private Hashtable m_oActivityTypeSetting;
        private static CActivityTypeSettings sm_oActivityTypeSettings = null;
        /// <summary>
        /// The largest number of activity rows RemoveOldEntries leaves in the table.
        /// </summary>
        private int m_iActivityLogSize;
        private string m_sLoggedUserName;

        private CActivityTypeSettings()
        {
            m_oActivityTypeSetting = new Hashtable();
        }

        /// <summary>
        /// To Create Activity Setting Instance. If Instance Exist then return Instance.
        /// </summary>
        public static CActivityTypeSettings GetInstance()
        {
            try
            {
                if (sm_oActivityTypeSettings == null)
                {
                    sm_oActivityTypeSettings = new CActivityTypeSettings();
                    // Initialize runs only when the instance is created; later calls return the
                    // loaded data unchanged until ReloadData clears the instance.
                    sm_oActivityTypeSettings.Initialize();
                }
            }
            catch (Exception e)
            {
                sm_oActivityTypeSettings = null;
                throw e;
            }
            return sm_oActivityTypeSettings;
        }

        /// <summary>
        /// Reload Activity Setting data
        /// </summary>
        public static void ReloadData()
        {
            // The next GetInstance reads the types and log size from storage again; changes not
            // yet saved by Update on the old instance are not carried over.
            sm_oActivityTypeSettings = null;
        }

        /// <summary>
        /// Intialise all variable of Activity Setting
        /// </summary>
        internal void Initialize()
        {
            // Builds one CActivityType per ActivityType row; Hashtable.Add throws on a duplicate
            // id, which makes GetInstance discard the instance and rethrow.
            foreach (DataRow row in CDatabaseManager.GetInstance().GetDataTable(TableType.ActivityType).Rows)
            {
                CActivityType oActivityType = CActivityType.Create();
                oActivityType.LoadData(row);
                m_oActivityTypeSetting.Add(oActivityType.ActivityTypeID, oActivityType);
            }

            // The shared log-size object is fetched first so the catch block below has an object
            // to set when the stored record can't be read.
            CActivityLogSize oActivityLogSize = CActivityLogSize.GetInstance();
            try
            {
                oActivityLogSize = (CActivityLogSize)CDatabaseManager.GetInstance().GetRecord(DataType.ActivityLogSize, null);
            }
            catch //used to handle if user delete ActivityLogSize key in registry
            {
                // Used when the stored record can't be read, so the instance can still start with
                // a usable log size.
                oActivityLogSize.ActivityLogSize = 99999;
            }
            m_iActivityLogSize = oActivityLogSize.ActivityLogSize;
        }

        /// <summary>
        /// Get Activity Type instance.
        /// </summary>
        public CActivityType Items(Int16 i)
        {
            // The Hashtable indexer gives null for an id that isn't loaded, so this returns null
            // rather than throwing.
            return (CActivityType)m_oActivityTypeSetting[i];
        }

        /// <summary>
        /// Update all changes.
        /// </summary>
        public void Update()
        {
            // The in-memory size is copied to the shared CActivityLogSize object and then saved; a
            // failed save of the size is swallowed so the activity types below are still saved.
            CActivityLogSize oActivityLogSize = CActivityLogSize.GetInstance();
            oActivityLogSize.ActivityLogSize = m_iActivityLogSize;
            try
            {
                CDatabaseManager.GetInstance().SetRecord(DataType.ActivityLogSize, m_iActivityLogSize);
            }
            catch
            {
            }

            // Each key is cast to Int16 in the foreach; only types whose Dirty flag is set are
            // written.
            foreach (Int16 iActivityTypeID in m_oActivityTypeSetting.Keys)
            {
                if (this.Items(iActivityTypeID).Dirty)
                {
                    CDatabaseManager.GetInstance().SetRecord(DataType.ActivityType, this.Items(iActivityTypeID));
                }
            }

            // Trimming after the save makes a smaller log size take effect at once.
            RemoveOldEntries();
        }

        /// <summary>
        /// Remove old activity entries creating more than Activity Log Size .
        /// </summary>
        private void RemoveOldEntries()
        {
            try
            {
                // Example: with 105 rows and a log size of 100, the excess is 5; the query gets
                // "5" as its parameter and the cutoff is read from row index 4 of its result.
                int iRecordCount = CDatabaseManager.GetInstance().GetRowCount(TableType.Activity);
                if (iRecordCount > m_iActivityLogSize)
                {
                    ArrayList arrFilterCriteria = new ArrayList();
                    // The cutoff is the CreateDate of the row at index excess minus one in the
                    // table that query returns.
                    DateTime dCutoff = (DateTime)CDatabaseManager.GetInstance().GetDataTable(TableType.ActivityLog, ConditionType.GetEntriesAfterActivityLogSize, (iRecordCount - m_iActivityLogSize).ToString()).Rows[iRecordCount - m_iActivityLogSize - 1]["CreateDate"];
                    // Quoting the separators keeps literal slashes, colons and a dot whatever the
                    // current culture's date separator is; this form is zero-padded and includes
                    // milliseconds.
                    arrFilterCriteria.Add(dCutoff.ToString("MM'/'dd'/'yyyy HH':'mm':'ss'.'fff"));
                    // A second form of the same cutoff, with no zero padding and no fractional
                    // seconds; both forms are handed to DeleteRecord as the filter list.
                    arrFilterCriteria.Add(dCutoff.Month.ToString() + "/" + dCutoff.Day.ToString() + "/" + dCutoff.Year.ToString() + " " + dCutoff.Hour.ToString() + ":" + dCutoff.Minute.ToString() + ":" + dCutoff.Second.ToString());
                    CDatabaseManager.GetInstance().DeleteRecord(DataType.Activity, arrFilterCriteria);
                }
            }
            catch (Exception exc)
            {
                // Failures are shown through CErrorLog instead of thrown, so a failed trim does
                // not stop the save or write that triggered it.
                CErrorLog.GetInstance().ShowMessage(exc);
            }
        }

        /// <summary>
        /// Write into Activity Log table
        /// </summary>
        /// <param name="iActivityTypeID">Activity Type</param>
        /// <param name="sGroup">Activity group</param>
        /// <param name="sDetails">Activity Message for the type</param>
        /// <param name="sPanelGUID">Panel GUID</param>
        public void WriteToActivity(eActivityTypesID iActivityTypeID, string sGroup, string sDetails, string sPanelGUID)
        {
            // Each write is followed by a trim, so the table is cut back to the log size after
            // every entry.
            AddActivityEntry(iActivityTypeID, sGroup, sDetails, sPanelGUID);
            RemoveOldEntries();
        }

        /// <summary>
        /// Write into Activity Log table which does not have Panel details
        /// </summary>
        /// <param name="iActivityTypeID">Activity Type</param>
        /// <param name="sGroup">Activity group</param>
        /// <param name="sDetails">Activity Message for the type</param>
        public void WriteToActivity(eActivityTypesID iActivityTypeID, string sGroup, string sDetails)
        {
            // An empty panel id skips the account lookup, leaving the panel name, type and account
            // number unset.
            AddActivityEntry(iActivityTypeID, sGroup, sDetails, "");
            RemoveOldEntries();
        }

        /// <summary>
        /// Check whether activity type is not disabled and write the entry to Activity Log.
        /// </summary>
        /// <param name="iActivityTypeID">Activity Type</param>
        /// <param name="sGroup">Activity group</param>
        /// <param name="sDetails">Activity Message for the type</param>
        /// <param name="sPanelID">Panel Identifier</param>
        private void AddActivityEntry(eActivityTypesID iActivityTypeID, string sGroup, string sDetails, string sPanelID)
        {
            try
            {
                // With no activity types loaded, nothing is written, since the type and its root
                // can't be checked.
                if (m_oActivityTypeSetting.Count == 0)
                {
                    return;
                }

                CActivityData ActivityLogEntry = CActivityData.Create();
                ActivityLogEntry.GUID = CUtility.GetGUID();
                ActivityLogEntry.ActivityTypeID = (Int16)iActivityTypeID;
                ActivityLogEntry.Group = sGroup;
                ActivityLogEntry.Details = sDetails;
                ActivityLogEntry.CreateDate = System.DateTime.Now;
                // An id with no loaded type makes Items return null; the exception this raises is
                // caught by the outer handler and shown, and no entry is written.
                ActivityLogEntry.Category = this.Items((Int16)iActivityTypeID).Identifier;

                bool bIsWriteEvent;
                // A root type is written when its own status is Enabled; a child type depends on
                // the status of the type named by its RootNode, so disabling a root silences all
                // its children.
                if (this.Items((Int16)iActivityTypeID).Root == true)
                {
                    bIsWriteEvent = (this.Items((Int16)iActivityTypeID).Status == CActivityType.Category.Enabled);
                }
                else
                {
                    bIsWriteEvent = (this.Items(this.Items((Int16)iActivityTypeID).RootNode).Status == CActivityType.Category.Enabled);
                }

                if (bIsWriteEvent == true)
                {
                    //To add panel type, name, account number activity entry
                    if (sPanelID != "")
                    {
                        try
                        {
                            //Get the Panel type and name based on panel identifier
                            CAccountData AccountData = (CAccountData)CDatabaseManager.GetInstance().GetRecord(DataType.Account, sPanelID.ToString());
                            // Panel name, type and account number come from the account record
                            // whose key is the given panel id.
                            ActivityLogEntry.PanelName = AccountData.Name;
                            ActivityLogEntry.PanelType = AccountData.Type;
                            // Trailing commas are removed from the stored account id before it is
                            // logged.
                            ActivityLogEntry.AccountNum = AccountData.AccountID.TrimEnd(',');
                        }
                        catch (NoRecordException)
                        {
                            // A missing account still lets the entry be written, with blank panel
                            // fields; any other lookup failure goes to the outer handler and
                            // nothing is written.
                            ActivityLogEntry.PanelName = "";
                            ActivityLogEntry.PanelType = "";
                            ActivityLogEntry.AccountNum = "";
                        }
                    }
                    
                    // Reached only when the type, or its root, is enabled.
                    CDatabaseManager.GetInstance().InsertRecord(DataType.ActivityLog, ActivityLogEntry);
                }
            }
            catch (Exception exc)
            {
                CErrorLog.GetInstance().ShowMessage(exc);
            }
        }

        /// <summary>
        /// Get or set Activity Log size.
        /// </summary>
        public int ActivityLogSize
        {
            get
            {
                return m_iActivityLogSize;
            }
            set
            {
                m_iActivityLogSize = value;
            }
        }

        /// <summary>
        /// Activity Settings count.
        /// </summary>
        public Int16 Count
        {
            get
            {
                return (Int16)m_oActivityTypeSetting.Count;
            }
        }

        /// <summary>
        /// Get or set LoggedUser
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

    /// <summary>
    /// Represents Communication settings
    /// </summary>
    public class CCommunicationSettings
    {
        /// <summary>
        /// Unlike the other classes, each new instance reads the registry again in its constructor;
        /// no instance is shared.
        /// </summary>
        private int m_iInactivityDisconnectTimeout;
        private int m_iInactivityTimeout;
        private int m_iInactivityTimeoutDefault;
        private int m_iEventWarningTimeout;
        private int m_iActionLocks;
        private int m_iAutoIncrementalSave;
        private int m_iNumOfRetryForBusy;
        private int m_iNumOfRetryForBusyUI;
        /// <summary>
        /// Set only by setters whose value actually changes; Update writes nothing while it is
        /// false.
        /// </summary>
        private bool m_bDirty = false;

        private string m_sLoggedUserName;
        /// <summary>
        /// To Create Communication Setting Instance. 
        /// </summary>
        public CCommunicationSettings()
        {
            // Every value is read from a LocalMachine key opened for writing, so the keys must
            // exist and the process must be allowed to write them; a missing value is written back
            // with its default at construction time.
            RegistryKey oSettings;
            string sValue;

            //InactivityTimeoutDefault
            oSettings = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Communications\\", true);
            // Convert.ToString turns a missing value into an empty string, which triggers the
            // default below.
            sValue = Convert.ToString(oSettings.GetValue("InactivityTimeoutDefault"));
            if (sValue == "")
            {
                // This default also seeds the next three values: if only this value is stored, as
                // 20, then InactivityTimeout, InactivityDisconnectTimeout and EventWarningTimeout
                // are each written as 20.
                sValue = "15";
                oSettings.SetValue("InactivityTimeoutDefault", sValue);
            }
            // int.Parse throws FormatException if the stored value isn't a whole number, and the
            // constructor then fails.
            m_iInactivityTimeoutDefault = int.Parse(sValue);

            //InactivityTimeout
            oSettings = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Communications\\", true);
            sValue = Convert.ToString(oSettings.GetValue("InactivityTimeout"));
            if (sValue == "")
            {
                sValue = m_iInactivityTimeoutDefault.ToString();
                oSettings.SetValue("InactivityTimeout", sValue);
            }
            m_iInactivityTimeout = int.Parse(sValue);

            //InactivityDisconnectTimeout
            oSettings = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Communications\\", true);
            sValue = Convert.ToString(oSettings.GetValue("InactivityDisconnectTimeout"));
            if (sValue == "")
            {
                sValue = m_iInactivityTimeoutDefault.ToString();
                oSettings.SetValue("InactivityDisconnectTimeout", sValue);
            }
            m_iInactivityDisconnectTimeout = int.Parse(sValue);

            //EventWarningTimeout
            oSettings = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Communications\\", true);
            sValue = Convert.ToString(oSettings.GetValue("EventWarningTimeout"));
            if (sValue == "")
            {
                sValue = m_iInactivityTimeoutDefault.ToString();
                oSettings.SetValue("EventWarningTimeout", sValue);
            }
            m_iEventWarningTimeout = int.Parse(sValue);

            //ActionLocks
            // ActionLocks lives under the Setup key, unlike the other values.
            oSettings = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Setup\\", true);
            sValue = Convert.ToString(oSettings.GetValue("ActionLocks"));
            if (sValue == "")
            {
                // The field still holds its default of 0 here, so a missing ActionLocks value is
                // written as "0"; the same holds for AutoIncrementalSave and
                // NumOfRetryForModemBusy below.
                sValue = m_iActionLocks.ToString();
                oSettings.SetValue("ActionLocks", sValue);
            }
            m_iActionLocks = int.Parse(sValue);


            //AutoIncrementalSave
            oSettings = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Communications\\", true);
            sValue = Convert.ToString(oSettings.GetValue("AutoIncrementalSave"));
            if (sValue == "")
            {
                sValue = m_iAutoIncrementalSave.ToString();
                oSettings.SetValue("AutoIncrementalSave", sValue);
            }
            m_iAutoIncrementalSave = int.Parse(sValue);

            //NumOfRetryForBusy
            oSettings = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Communications\\", true);
            sValue = Convert.ToString(oSettings.GetValue("NumOfRetryForModemBusy"));
            if (sValue == "")
            {
                sValue = m_iNumOfRetryForBusy.ToString();
                oSettings.SetValue("NumOfRetryForModemBusy", sValue);
            }
            m_iNumOfRetryForBusy = int.Parse(sValue);


            oSettings = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Communications\\", true);
            // GetValue is given "1" as its fallback, so a missing value reads as "1" and is not
            // written back; only a stored empty string reaches the branch below, which writes "0".
            sValue = oSettings.GetValue("NumOfRetryForModemBusyUI", "1").ToString();
            if (sValue == "")
            {
                sValue = m_iNumOfRetryForBusyUI.ToString();
                oSettings.SetValue("NumOfRetryForModemBusyUI", sValue);
            }
            m_iNumOfRetryForBusyUI = int.Parse(sValue);
        }

        /// <summary>
        /// Update all changes.
        /// </summary>
        public void Update()
        {
            // With no changed setting, the registry is left untouched.
            if (m_bDirty == false)
            {
                return;
            }

            // When anything changed, all eight values are written back, not only the changed ones.
            RegistryKey oSettings = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Communications\\", true);
            oSettings.SetValue("InactivityTimeoutDefault", m_iInactivityTimeoutDefault.ToString());
            oSettings.SetValue("InactivityTimeout", m_iInactivityTimeout.ToString());
            oSettings.SetValue("InactivityDisconnectTimeout", m_iInactivityDisconnectTimeout.ToString());
            oSettings.SetValue("EventWarningTimeout", m_iEventWarningTimeout.ToString());

            // ActionLocks is saved under the Setup key, the same key it is read from.
            oSettings = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Setup\\", true);
            oSettings.SetValue("ActionLocks", m_iActionLocks.ToString());

            oSettings = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Communications\\", true);
            oSettings.SetValue("AutoIncrementalSave", m_iAutoIncrementalSave.ToString());
            oSettings.SetValue("NumOfRetryForModemBusy", m_iNumOfRetryForBusy.ToString());
            oSettings.SetValue("NumOfRetryForModemBusyUI", m_iNumOfRetryForBusyUI.ToString());
            // Cleared only after every write succeeds; if a write throws, the flag stays set and a
            // later Update tries again.
            m_bDirty = false;
        }

        /// <summary>
        /// Get or set InactivityDisconnectTimeout
        /// </summary>
        public int InactivityDisconnectTimeout
        {
            get
            {
                return m_iInactivityDisconnectTimeout;
            }
            set
            {
                // Assigning the current value leaves the dirty flag alone; the setters below
                // follow the same rule.
                if (m_iInactivityDisconnectTimeout != value)
                {
                    m_bDirty = true;
                    m_iInactivityDisconnectTimeout = value;
                }
            }
        }

        /// <summary>
        /// Get or set InactivityTimeout
        /// </summary>
        public int InactivityTimeout
        {
            get
            {
                return m_iInactivityTimeout;
            }
            set
            {
                if (m_iInactivityTimeout != value)
                {
                    m_bDirty = true;
                    m_iInactivityTimeout = value;
                }
            }
        }

        /// <summary>
        /// Get or set InactivityTimeoutDefault
        /// </summary>
        public int InactivityTimeoutDefault
        {
            get
            {
                return m_iInactivityTimeoutDefault;
            }
            set
            {
                if (m_iInactivityTimeoutDefault != value)
                {
                    m_bDirty = true;
                    m_iInactivityTimeoutDefault = value;
                }
            }
        }

        /// <summary>
        /// Get or set EventWarningTimeout
        /// </summary>
        public int EventWarningTimeout
        {
            get
            {
                return m_iEventWarningTimeout;
            }
            set
            {
                if (m_iEventWarningTimeout != value)
                {
                    m_bDirty = true;
                    m_iEventWarningTimeout = value;
                }
            }
        }

        /// <summary>
        /// Get or set ActionLocks
        /// </summary>
        public int ActionLocks
        {
            get
            {
                return m_iActionLocks;
            }
            set
            {
                if (m_iActionLocks != value)
                {
                    m_bDirty = true;
                    m_iActionLocks = value;
                }
            }
        }

        /// <summary>
        /// Get or set AutoIncrementalSave
        /// </summary>
        public int AutoIncrementalSave
        {
            get
            {
                return m_iAutoIncrementalSave;
            }
            set
            {
                if (m_iAutoIncrementalSave != value)
                {
                    m_bDirty = true;
                    m_iAutoIncrementalSave = value;
                }
            }
        }

        /// <summary>
        /// Get or set NumOfRetryForBusy
        /// </summary>
        public int NumOfRetryForBusy
        {
            get
            {
                return m_iNumOfRetryForBusy;
            }
            set
            {
                if (m_iNumOfRetryForBusy != value)
                {
                    m_bDirty = true;
                    m_iNumOfRetryForBusy = value;
                }
            }
        }


        /// <summary>
        /// Stored under the registry name NumOfRetryForModemBusyUI; it reads as 1 when that value
        /// is absent.
        /// </summary>
        public int NumOfRetryForBusyUI
        {
            get
            {
                return m_iNumOfRetryForBusyUI;
            }
            set
            {
                if (m_iNumOfRetryForBusyUI != value)
                {
                    m_bDirty = true;
                    m_iNumOfRetryForBusyUI = value;
                }
            }
        }


        /// <summary>
        /// Get or set LoggedUser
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

    /// <summary>
    /// Represents Datalock settings
    /// </summary>
    public class CDatalockSettings
    {
        /// <summary>
        /// Datalock records keyed by their ID; Items looks them up with a boxed Int16 key.
        /// </summary>
        private Hashtable m_oDatalockSetting;
        private static CDatalockSettings sm_oDatalockSettings = null;
        private CResourceManger m_oResourceManger;

        private string m_sLoggedUserName;

        private CDatalockSettings()
        {
            m_oDatalockSetting = new Hashtable();
        }

        /// <summary>
        /// To Create Datalock Setting Instance. If Instance Exist then return Instance.
        /// </summary>
        public static CDatalockSettings GetInstance()
        {
            try
            {
                if (sm_oDatalockSettings == null)
                {
                    sm_oDatalockSettings = new CDatalockSettings();
                    // Loaded once at creation; ReloadData is the way to read the table again.
                    sm_oDatalockSettings.Initialize();
                }
            }
            catch (Exception e)
            {
                sm_oDatalockSettings = null;
                throw e;
            }
            return sm_oDatalockSettings;
        }

        /// <summary>
        /// Reload Datalock Setting data
        /// </summary>
        public static void ReloadData()
        {
            sm_oDatalockSettings = null;
        }

        /// <summary>
        /// Intialise all variable of Datalock Setting
        /// </summary>
        internal void Initialize()
        {
            m_oResourceManger = CResourceManger.GetInstance();

            // One CDatalock per table row; a duplicate ID makes Hashtable.Add throw and
            // GetInstance rethrow.
            foreach (DataRow row in CDatabaseManager.GetInstance().GetDataTable(TableType.Datalock).Rows)
            {
                CDatalock oDatalock = CDatalock.Create();
                oDatalock.LoadData(row);
                m_oDatalockSetting.Add(oDatalock.ID, oDatalock);
            }
        }

        /// <summary>
        /// Get Datalock setting.
        /// </summary>
        public CDatalock Items(Int16 i)
        {
            return (CDatalock)m_oDatalockSetting[i];
        }

        /// <summary>
        /// Update all changes.
        /// </summary>
        public void Update()
        {
            // Visits keys 1 through Count, so it expects IDs to run from 1 without gaps; with
            // three entries, IDs 1, 2 and 3 are checked.
            for (Int16 i = 1; i <= this.Count; i++)
            {
                if (this.Items(i).Dirty == true)
                {
                    CDatabaseManager.GetInstance().SetRecord(DataType.DatalockSetting, this.Items(i));
                    // Dirty is cleared right after the record is saved, before the activity entry
                    // is written.
                    this.Items(i).Dirty = false;
                    CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.Datalock_Changed, LoggedUser, m_oResourceManger.GetResourceString("R5M_DATALOCK_SETTINGS_1", "Datalock changed.")
                         + " [ID = " + this.Items(i).ID.ToString() + "]");
                }
            }
        }

        /// <summary>
        /// Datalock Settings count.
        /// </summary>
        public Int16 Count
        {
            get
            {
                return (Int16)m_oDatalockSetting.Count;
            }
        }

        /// <summary>
        /// Get or set LoggedUser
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
        /// Datalock Setting Keys.
        /// </summary>
        public System.Collections.ICollection Keys
        {
            get
            {
                // Gives the actual keys, so callers can iterate IDs that don't follow the
                // 1-to-Count pattern Update uses.
                return m_oDatalockSetting.Keys;
            }
        }
    }

    /// <summary>
    /// Represents RSC Dealer Setting
    /// </summary>
    public class CRSCDealerInfoSetting
    {

        /// <summary>
        /// Dealer records in the order the table returned them; Items and GetData index by
        /// position.
        /// </summary>
        private ArrayList m_oDealerInfoSetting;
        private static CRSCDealerInfoSetting sm_oDealerInfoSettings = null;
        private CResourceManger m_oResourceManger;
        private string m_sLoggedUserName;
        private CRSCDealerInfoSetting()
        {
            m_oDealerInfoSetting = new ArrayList();
        }


        /// <summary>
        /// To Create DealerInfo Setting Instance. If Instance Exist then return Instance.
        /// </summary>
        public static CRSCDealerInfoSetting GetInstance()
        {
            try
            {
                if (sm_oDealerInfoSettings == null)
                {
                    sm_oDealerInfoSettings = new CRSCDealerInfoSetting();
                    // Loaded once at creation; ReloadData clears the instance so the next call
                    // reads the table again.
                    sm_oDealerInfoSettings.Initialize();
                }
            }
            catch (Exception e)
            {
                sm_oDealerInfoSettings = null; throw e;
            }
            return sm_oDealerInfoSettings;
        }

        /// <summary>
        /// Intialise all variable of DealerInfo Setting
        /// </summary>
        internal void Initialize()
        {
            m_oResourceManger = CResourceManger.GetInstance();

            DataTable objDT = CDatabaseManager.GetInstance().GetDataTable(TableType.RSCDealerInfoTable);
            // A null table leaves the list empty instead of failing.
            if (objDT != null)
            {

                foreach (DataRow row in objDT.Rows)
                {
                    CRSCDealerInfoData oDealerInfo = CRSCDealerInfoData.Create();
                    oDealerInfo.LoadData(row);
                    m_oDealerInfoSetting.Add(oDealerInfo);
                }
            }
        }

        /// <summary>
        /// Get DealerInfo setting.
        /// </summary>
        public CRSCDealerInfoData Items(Int16 i)
        {
            return (CRSCDealerInfoData)m_oDealerInfoSetting[i];
        }

        /// <summary>
        /// Get DealerInfo setting.
        /// </summary>
        public CRSCDealerInfoData GetData()
        {
            // Returns the first record; an empty list makes the indexer throw
            // ArgumentOutOfRangeException.
            return (CRSCDealerInfoData)m_oDealerInfoSetting[0];
        }

        /// <summary>
        /// Update DealerInfo setting.
        /// </summary>
        public void UpdateData(CRSCDealerInfoData Data)
        {
            // Writes straight to storage; the in-memory list is not changed and no activity entry
            // is written.
            CDatabaseManager.GetInstance().SetRecord(DataType.RSCDealerInfoTable, Data);
        }

        /// <summary>
        /// Get DealerInfo setting data count.
        /// </summary>
        public Int16 Count
        {
            get
            {
                return (Int16)m_oDealerInfoSetting.Count;
            }
        }

        /// <summary>
        /// Get or set LoggedUser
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
        /// Add DealerInfo setting data.
        /// </summary>
        public void AddData(CRSCDealerInfoData objRSCDealerInfo)
        {
            if (m_oDealerInfoSetting != null)
            {
                // Only the in-memory list grows; UpdateData is what writes a record to storage.
                m_oDealerInfoSetting.Add(objRSCDealerInfo);
            }
        }
        
        /// <summary>
        /// Reload DealerInfo Setting data
        /// </summary>
        public static void ReloadData()
        {
            sm_oDealerInfoSettings = null;
        }
    }

    /// <summary>
    /// Loads encryption key records into a table keyed by ID, serves them by key or by key size,
    /// and saves dirty records with an activity entry for each.
    /// </summary>
    public class CEncryptionSettings
    {
        /// <summary>
        /// Keyed by each record's ID, read with a boxed Int16 in Items.
        /// </summary>
        private Hashtable m_oEncryptionSetting;
        private static CEncryptionSettings sm_oEncryptionSettings = null;
        private CResourceManger m_oResourceManger;

        private string m_sLoggedUserName;

        private CEncryptionSettings()
        {
            m_oEncryptionSetting = new Hashtable();
        }

        /// <summary>
        /// To Create Encryption Setting Instance. If Instance Exist then return Instance.
        /// </summary>
        public static CEncryptionSettings GetInstance()
        {
            try
            {
                if (sm_oEncryptionSettings == null)
                {
                    sm_oEncryptionSettings = new CEncryptionSettings();
                    // Loaded once at creation; ReloadData clears the instance so the next call
                    // reads the Encryption table again.
                    sm_oEncryptionSettings.Initialize();
                }
            }
            catch (Exception e)
            {
                sm_oEncryptionSettings = null;
                throw e;
            }
            return sm_oEncryptionSettings;
        }

        /// <summary>
        /// Intialise all variable of Encryption Setting
        /// </summary>
        internal void Initialize()
        {
            m_oResourceManger = CResourceManger.GetInstance();

            foreach (DataRow row in CDatabaseManager.GetInstance().GetDataTable(TableType.Encryption).Rows)
            {
                CEncryptionData oEncryptionData = CEncryptionData.Create();
                oEncryptionData.LoadData(row);
                // A duplicate ID makes Hashtable.Add throw, which resets the instance in
                // GetInstance.
                m_oEncryptionSetting.Add(oEncryptionData.ID, oEncryptionData);
            }
        }

        /// <summary>
        /// Get Encryption setting.
        /// </summary>
        public CEncryptionData Items(Int16 i)
        {
            return (CEncryptionData)m_oEncryptionSetting[i];
        }

        /// <summary>
        /// To Get Encryption Key.
        /// </summary>
        public List<CEncryptionData> GetEncryptionKeys(int KeySize)
        {
            // Returns a new list, empty when no record has the given key size.
            List<CEncryptionData> list = new List<CEncryptionData>();

            foreach (DictionaryEntry kvp in m_oEncryptionSetting)
            {
                CEncryptionData data = (CEncryptionData)kvp.Value;
                if (data.KeySize == KeySize)
                    list.Add(data);
            }
            // Hashtable order is unspecified, so matches are sorted by ascending ID; IDs 3, 1 and
            // 2 come back as 1, 2, 3.
            list.Sort(delegate(CEncryptionData a, CEncryptionData b) { return a.ID.CompareTo(b.ID); });
            return list;
        }

        /// <summary>
        /// Update all Encryption Settings.
        /// </summary>
        public void Update()
        {
            // Like the datalock Update, this checks keys 1 through Count only; records with other
            // IDs are left for UpdateData.
            for (Int16 i = 1; i <= this.Count; i++)
            {
                if (this.Items(i).Dirty == true)
                {
                    CDatabaseManager.GetInstance().SetRecord(DataType.EncryptionKey, this.Items(i));
                    this.Items(i).Dirty = false;
                    CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.EncryptionData_Changed, LoggedUser, m_oResourceManger.GetResourceString("R5M_ENCRYPTION_SETTINGS_1", "Encryption Setting changed.")
                         + " [ID = " + this.Items(i).ID.ToString() + "]");
                }
            }
        }


        /// <summary>
        ///  Update all changes.
        /// </summary>
        public void UpdateData()
        {
            // Walks the actual entries, so every dirty record is saved whatever its ID; null
            // entries are skipped.
            foreach (DictionaryEntry kvp in m_oEncryptionSetting)
            {
                CEncryptionData oEncryptionData = (CEncryptionData)kvp.Value;
                if (oEncryptionData != null && oEncryptionData.Dirty == true)
                {
                    CDatabaseManager.GetInstance().SetRecord(DataType.EncryptionKey, oEncryptionData);
                    // Dirty is cleared after the save so a later call does not save or log the
                    // same record again.
                    oEncryptionData.Dirty = false;
                    CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.EncryptionData_Changed, LoggedUser, m_oResourceManger.GetResourceString("R5M_ENCRYPTION_SETTINGS_1", "Encryption Setting changed.") + " [ID = " + oEncryptionData.ID.ToString() + "]");
                }
            }
        }

        /// <summary>
        /// Encryption Settings count.
        /// </summary>
        public Int16 Count
        {
            get
            {
                return (Int16)m_oEncryptionSetting.Count;
            }
        }

        /// <summary>
        /// Get or set LoggedUser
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
        /// Reload Encryption Setting data
        /// </summary>
        public static void ReloadData()
        {
            // The next GetInstance builds a fresh instance from storage; unsaved edits in the old
            // one are not carried over.
            sm_oEncryptionSettings = null;
        }
    }
}
