/*
 * Decides which user operations are permitted by comparing a current security level with
 * per-operation minimum levels loaded from the Security table. GetInstance loads every row keyed
 * by SecurityID into one shared instance, and OperationAllowed looks an operation up by its enum
 * value. The current level starts at the global maximum, and SecurityLevel accepts no value above
 * it. Update saves dirty rows and logs a Security_Changed activity for each.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;

using BRATEZA.DataStorage;
using BRATEZA.DataBaseManager;
using BRATEZA.ExceptionHandler;
using BRATEZA.GlobalSettings;

namespace BRATEZA.ConfigurationSettings
{
	#region Enums
	public enum SecuredOperations : int  
	{
		/// <summary>
		/// Each value is cast to short and looked up as a SecurityID, so it must match the ID of
		/// its Security row; an operation with no row is always allowed.
		/// </summary>
		File_BackupOrRestore	               = 1,   
		File_ImportOrExport		               = 2,   
		File_SystemNotes		               = 3,   
		File_Print			                   = 4,   
		Lists_Panels_New		               = 5,   
		Lists_Panels_ViewOrEdit	               = 6,   
		Lists_Panels_Delete		               = 7,   
		Lists_History			               = 8,   
		Lists_History_Delete	               = 9,   
		Lists_Operators			               = 10,  
		Lists_Operators_New		               = 11,  
		Lists_Operators_ViewOrEdit             = 12,  
		Lists_Operators_Delete	               = 13,  
		Lists_Templates			               = 14,  
		Lists_Templates_New		               = 15,  
		Lists_Templates_View	               = 16,  
		Lists_Templates_Delete	               = 17,  
		Reports 	     		               = 18,   
		Config_System			               = 19,   
		Config_Activity			               = 20,   
		Config_Communications	               = 21,   
		Lists_Activity			               = 22,  
		Lists_Panel			                   = 23,  
		Lists_Activity_View		               = 24,  
		Lists_History_View		               = 25,   
		Compare				                   = 26,  
		Lists_Windows			               = 27,  
		Config_Security			               = 28,  
		Lists_Windows_New		               = 29,  
		Lists_Windows_ViewOrEdit               = 30,  
		Lists_Windows_Delete	               = 31,  
		Config_Modem			               = 32,  
		Config_Datalock  		               = 33,  
		Config_FileLocations  	               = 34,  
		Config_Encryption_Key	               = 35,
		Communication_Diagnostics              = 36,  
		Lists_Templates_Edit                   = 37, 
        Config_UOM                             = 38  
	}; 
	#endregion

	//Security Class
	public class CSecuritySettings
	{
		Hashtable m_oSecuritySetting;  
		short m_iCurrentLevel;
		private static CSecuritySettings sm_oSecuritySettings;
		/// <summary>
		/// Holds the instance replaced by ReloadData so the constructor can copy its level and
		/// user; it is not cleared after the copy.
		/// </summary>
		private static CSecuritySettings sm_oReloadedSettings;
		private CResourceManger m_oResourceManger;
		private string m_sLoggedUserName;

		private CSecuritySettings()
		{
			m_oSecuritySetting  = new Hashtable();
			// A fresh instance starts at the maximum level, so until SecurityLevel is set, every
			// operation whose minimum is at most that maximum passes.
			m_iCurrentLevel = CGlobalSettings.GetMaxSecurityLevel();
			if (sm_oReloadedSettings != null)
			{
				m_iCurrentLevel = sm_oReloadedSettings.m_iCurrentLevel;
				m_sLoggedUserName = sm_oReloadedSettings.m_sLoggedUserName;
			}
		}

		public static CSecuritySettings GetInstance()
		{
			try
			{
				if (sm_oSecuritySettings == null)
				{
					sm_oSecuritySettings = new CSecuritySettings();
					sm_oSecuritySettings.Initialize();
				}
			}
			catch(Exception e)
			{
				sm_oSecuritySettings = null;
				throw e;
			}
			return sm_oSecuritySettings;
		}

		/// <summary>
		/// Clears the cached instance so the next GetInstance call reloads from the database; the
		/// rebuilt instance keeps the current level and logged user.
		/// </summary>
		public static void ReloadData()
		{
			if (sm_oSecuritySettings != null)
				sm_oReloadedSettings = sm_oSecuritySettings;
			sm_oSecuritySettings=null;
		}

		internal void Initialize()
		{
			m_oResourceManger = CResourceManger.GetInstance();

			//Get the dataTable
			DataTable dt =CDatabaseManager.GetInstance().GetDataTable(TableType.Security);
			CSecurity objSecurity;
			foreach(DataRow dr in dt.Rows)
			{
				objSecurity = CSecurity.Create();
				objSecurity.LoadData(dr);
				m_oSecuritySetting.Add(objSecurity.SecurityID, objSecurity);
			}
		}

		public bool OperationAllowed(SecuredOperations eSecuredOperations)
		{
			// A missing row means no restriction. Example: current level 3 against a MinimumLevel
			// of 5 is refused, while against 3 it is allowed, because equal levels pass.
			if(m_oSecuritySetting [(short) eSecuredOperations] ==null)
			   return true;

			Int32 iSecurityLevel = ((CSecurity)m_oSecuritySetting[(short) eSecuredOperations]).MinimumLevel;

			if(m_iCurrentLevel >= iSecurityLevel)
				return true;
			else
				return false; 
				
		}

		public CSecurity Items(short i)
		{
			return (CSecurity)m_oSecuritySetting[i];
		}

		public short Count
		{
			get 
			{
				return (short) m_oSecuritySetting.Count;
			}
		}

		public ICollection Keys
		{
			get 
			{
				return  m_oSecuritySetting.Keys;
			}
		}

		public short SecurityLevel 
		{
			get 
			{
				return m_iCurrentLevel;
			}
			set 
			{
				// Values above the global maximum are ignored without error; any lower value,
				// including zero or a negative one, is accepted.
				if(value<=CGlobalSettings.GetMaxSecurityLevel())
					m_iCurrentLevel = value ;
			}
		}
		public void Update()
		{
			// The foreach casts each key to short, so keys must have been stored as shorts.
			foreach (short iID in Keys)
			{
				if(this.Items(iID).Dirty)
				{
					CDatabaseManager.GetInstance().SetRecord(DataType.Security, Items(iID));
					this.Items(iID).Dirty = false;
					CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.Security_Changed, LoggedUser, m_oResourceManger.GetResourceString("R5M_SECURITY_SETTING_1", "Security changed.") + " [Security Feature = " + Items(iID).SecurityName + "]");
				}
			}
		}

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
