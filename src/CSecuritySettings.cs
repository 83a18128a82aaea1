using System;
using System.Data;
using System.Collections;


using BRATEZA.DataStorage;
using BRATEZA.DataBaseManager;
using BRATEZA.GlobalSettings;

namespace BRATEZA.ConfigurationSettings
{
    /// <summary>
    /// This table contains the security levels for all the operations
    /// that operator should be allowed to perform. To check if
    /// access is allowed OperationAllowed() should be called
    /// </summary>

    #region SecuredOperations

    public enum SecuredOperations
    {
        /// <summary>
        /// Each value is cast to short and used as the SecurityID key into the security table.
        /// Changing a number points that operation at a different row.
        /// </summary>
        File_BackupOrRestore                =   1,
        File_ImportOrExport                 =   2,
        File_SystemNotes                    =   3,
        File_Print                          =   4,
        Lists_Panels_New                    =   5,
        Lists_Panels_ViewOrEdit             =   6,
        Lists_Panels_Delete                 =   7,
        Lists_History                       =   8,
        Lists_History_Delete                =   9,
        Lists_Operators                     =   10,
        Lists_Operators_New                 =   11,
        Lists_Operators_ViewOrEdit          =   12,
        Lists_Operators_Delete              =   13,
        Lists_Templates                     =   14,
        Lists_Templates_New                 =   15,
        Lists_Templates_View                =   16,
        Lists_Templates_Delete              =   17,
        Reports                             =   18,
        Config_System                       =   19,
        Config_Activity                     =   20,
        Config_Communications               =   21,
        Lists_Activity                      =   22,
        Lists_Panel                         =   23,
        Lists_Activity_View                 =   24,
        Lists_History_View                  =   25,
        Compare                             =   26,
        Lists_Windows                       =   27,
        Config_Security                     =   28,
        Lists_Windows_New                   =   29,
        Lists_Windows_ViewOrEdit            =   30,
        Lists_Windows_Delete                =   31,
        Config_Modem                        =   32,
        Config_Datalock                     =   33,
        Config_FileLocations                =   34,
        Config_Encryption_Key               =   35,
        Communication_Diagnostics           =   36,
        Lists_Templates_Edit                =   37,  //added for VSTS 3034
        Config_UOM                          = 38,
        Firmware_Update                     = 39,
        Lists_Panels_RAPBuilder              = 40,
        Config_Cellular                     =41,
        Config_VPN                          =42,
        Diagnostics_Area_Arming             =43,
        Diagnostics_Area_Disarming          =44,
        Diagnostics_Door                    =45,
        MaskLevel                           =46,
        Config_ModemBusy                    =47,
        Config_CBS                          =48,
        Config_CallBackSettings             =49,
        Config_WebProxy                     =50,//added for VSTS 3043
        Config_DealerInfo                   =51,//added for VSTS 3044
        Account_Assistant                   =52,
        Diagnostics_Advanced                =53, //Advance Remote Diagnostic functionality

        Config_PasswordPolicy               = 54, //Password Policy functionality
    }
    #endregion

    /// <summary>
    /// Cache of the security rows keyed by SecurityID, together with the current operator's level.
    /// OperationAllowed compares the two.
    /// </summary>
    public class CSecuritySettings
    {
        // Variables
        System.Collections.Hashtable m_oSecuritySetting = null;
        short m_iCurrentLevel;
        private static CSecuritySettings sm_oSecuritySettings = null;
        private static CSecuritySettings sm_oReloadedSettings = null;
        private CResourceManger m_oResourceManger = null;

        private string m_sLoggedUserName;

        /// <summary>
        /// Initializes the class
        /// </summary>
        private CSecuritySettings()
        {
            m_oSecuritySetting = new System.Collections.Hashtable();
            // Starts at the maximum level, so until SecurityLevel is set, every operation in the
            // table passes. An instance rebuilt by ReloadData keeps the level and logged user.
            m_iCurrentLevel = CGlobalSettings.GetMaxSecurityLevel();
            if (sm_oReloadedSettings != null)
            {
                m_iCurrentLevel = sm_oReloadedSettings.m_iCurrentLevel;
                m_sLoggedUserName = sm_oReloadedSettings.m_sLoggedUserName;
            }
        }

        /// <summary>
        /// Get the single instance of the class
        /// </summary>
        /// <returns>The single instance of the class</returns>
        public static CSecuritySettings GetInstance()
        {
            try
            {
                if (sm_oSecuritySettings  == null)
                {
                    sm_oSecuritySettings  = new CSecuritySettings();                
                    sm_oSecuritySettings.Initialize();
                }
            }
            catch (System.Exception exc)
            {
                sm_oSecuritySettings = null;
                throw(exc);
            }
            return sm_oSecuritySettings;
        }

        public static void ReloadData()
        {
            // The rebuilt instance takes the level and logged user from the current one.
            if (sm_oSecuritySettings != null)
                sm_oReloadedSettings = sm_oSecuritySettings;
            sm_oSecuritySettings = null;
        }
        /// <summary>
        /// Initializes the class member variables
        /// </summary>
        internal void Initialize()
        {
            m_oResourceManger = CResourceManger.GetInstance();
            DataTable Table = CDatabaseManager.GetInstance().GetDataTable(TableType.SecuritySettings);
            foreach(DataRow rowData in Table.Rows)
            {
                CSecurity oCSecurity = CSecurity.Create();
                oCSecurity.LoadData(rowData);
                // A duplicate SecurityID makes Add throw, which fails GetInstance.
                m_oSecuritySetting.Add(oCSecurity.SecurityID, oCSecurity);
            }
        }

        /// <summary>
        /// Fetch the stored information for a given operation
        /// </summary>
        /// <param name="eSecuredOperations">Enum holding the value of the secured operation</param>
        /// <returns>True or false depending upon the security setting.</returns>
        public bool OperationAllowed(SecuredOperations eSecuredOperations)
        {
            // operations not found in the table are always allowed.
            if (m_oSecuritySetting[(short)eSecuredOperations] == null)
                return true;
            
            // The lookup uses a boxed short. An ID stored under another numeric type is not found,
            // and the operation is then allowed.
            int iMinLevel = ((CSecurity)m_oSecuritySetting[(short)eSecuredOperations]).MinimumLevel;
            
            // For example, a current level of 3 against a MinimumLevel of 4 is denied, and a level
            // of 4 or 5 is allowed.
            return (m_iCurrentLevel >= iMinLevel);
        }

        /// <summary>
        /// Fetch the stored information for given index
        /// </summary>
        /// <param name="i">index</param>
        /// <returns>CSecurity containing the access matrix</returns>
        public CSecurity Items(short i)
        {
            return (CSecurity)m_oSecuritySetting[i];
        }

        /// <summary>
        /// Update the modified data to Database
        /// </summary>
        public void Update()
        {
            // Each key is unboxed as a short. Clearing Dirty does not alter the key collection, so
            // the enumeration stays valid.
            foreach (short iSecurityKey in Keys)
			{
                // Only Dirty entries are saved and logged. Clearing the flag stops a repeated
                // Update from logging them twice.
                if (Items(iSecurityKey).Dirty)				
                {
                    CDatabaseManager.GetInstance().SetRecord(DataType.SecuritySettings, Items(iSecurityKey));
                    Items(iSecurityKey).Dirty = false;								
                    CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.Security_Changed, LoggedUser, 
                        m_oResourceManger.GetResourceString("R5M_SECURITY_SETTING_1", "Security changed.") + " [Security Feature = " + Items(iSecurityKey).SecurityName + "]");
				}
				
			}
		}

        /// <summary>
        /// Returns number of items in the hash table
        /// </summary>
        /// <returns>Number of items in hash table</returns>
        public short Count
        {
            get
            {
                return (short)m_oSecuritySetting.Count;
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
                return m_oSecuritySetting.Keys;
            }
        }

        /// <summary>
        /// Get and Set methods for the current security level
        /// </summary>
        public short SecurityLevel
        {
            get
            {
                return m_iCurrentLevel;
            }
            set
            {
                // Values above the maximum are ignored, and the level stays as it was. There is no
                // lower bound.
                if (value <= CGlobalSettings.GetMaxSecurityLevel())
                    m_iCurrentLevel = value;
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
