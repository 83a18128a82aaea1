/*
 * Keeps an in-memory table of activity types loaded from the database and writes activity log
 * records through it. GetInstance builds one shared instance on first use, loading every
 * ActivityType row keyed by its ID plus the log size limit, and ReloadData drops that instance so
 * the next call reloads. WriteToActivity adds a record only when the type, or its root type, has
 * Status 1, and then trims the Activity table. Update saves the log size and any dirty activity
 * types, then trims.
 */
using System;
using System.Collections;
using System.IO;
using System.Data;

using BRATEZA.GlobalSettings;
using BRATEZA.DataStorage;
using BRATEZA.DataBaseManager;
using BRATEZA.ExceptionHandler;

namespace BRATEZA.ConfigurationSettings
{
//Acitvity type ids
	#region Enums
	public enum eActivityTypesID : int  
	{
		/// <summary>
		/// These numeric values are cast to short, used as keys into the loaded ActivityType rows
		/// and stored on each record, so each one must match an ActivityTypeID in the database.
		/// </summary>
		Account =				1,
		Diagnostics =			2,
		Operator = 				3,
		System = 				4,
		History = 				5,
		Report = 				6,
		Import_Export =			7,

		Acct_New =				8,
		Acct_Delete =			9,
		Acct_Open =				10,
		Acct_Contact =			11,
		Acct_Change =			12,
		Hist_Get_Current =		13,
		Hist_Get_All =			14,
		Hist_Set_Pointer =		15,
		Area_Arm =				16,
		Area_Disarm =			17,
		Set_Time =				18,
		Point_Bypass =			19,
		Point_Unbypass =		20,
		Door_Locked =			21,
		Door_Unlocked =			22,
		Door_Secured =			23,
		Relay_Set =				24,
		Relay_Reset =			25,
		Template_New =			26,
		Operator_New =			27,
		Operator_Delete =		28,
		Operator_Changed =		29,
		Security_Changed =		30,
		Datalock_Changed =		31,
		Modem_Changed =			32,
		Report_View =			33,
		Report_Print =			34,
		Import =				35,
		Export =				36,
		Login =					37,
		Logout =				38,
		Hist_Complete =			39,
		Panel_Sync =			40,
		Panel_Connect =			41,
		Panel_Disconnect =		42,
		Panel_Call =			43,
		Connection_Failed =     44,
		Panel_Connected =		45,
		Template_Change =		46,
		Template_Delete =		47,
		Location_Changed =		48,
		Door_Unsecured =		49,
		Zone_Shunt =			50,
		Zone_Unshunt =			51,
		Trip_Set = 				52,
		Sked_Set = 				53,
		Combos_Reset = 			54,
		S_Reports_Reset =		55,
		A_Reports_Reset =		56,
		Level_Enable =			57,
		Level_Disable =			58,
		Apop =					59,
		Dpop =					60,
 		Door_Normal = 			61,
		Door_Hold_Open = 		62,
		Bell_Silence = 			63,
		Skeds_Check = 			64,
		Points_Clear =			65,
		Sensor_Reset = 			66,
		Bell_Test = 			67,
		Watch_Mode_On = 		68,
		Keypad_Message = 		69,
		Keypad_Buzz = 			70,
		Point_Shunt = 			71,
		Point_Unshunt = 		72,
		Panel_Reset = 			73,
		Panel_Arm = 			74,
		Panel_Inactivity = 		75,
		App_Start = 			76,
		App_End =				77,
		Template_Open = 		78,
		Late_To_Close = 		79,
		Wwatch_Mode_Off =		80,
		Relay_Toggle =			81,
		Zone_Bypass = 			82,
		Zone_Unbypass = 		83,
		Unattended =					84,
		U_Comm_Success =				85,
		U_Comm_failure =				86,
		U_Comm_aborted =				87,
		U_Unprocessed =					88,
		Unattended_Start =				89,
		Unattended_Stop =				90,
		U_Set_Time =                    91,
		U_Panel_Sync =					92,
		U_Panel_Connect =					93,
		U_Hist_Complete=94,
		U_Hist_Get_All=        95,
		U_Hist_Get_Current=   96,
		U_Hist_Set_Pointer =97,
		Unattended_Changed =  98,
		Window_New =99,
		Window_Delete =100,
		Window_Change =101,
		EncryptionData_Changed = 102,
		
		//UOM
		UOM_START =  103,
		UOM_STOP =  104,
		UOM_ABORT = 105,
		UOM_SETTINGS_NOT_CONFIGURED = 106,
		UOM_NEW_ACCOUNT_CREATE = 107,
		UOM_MODEM_FAILURE = 108,
		UOM_PASSCODE_FAILURE = 109,
		UOM_COMM_SUCESS = 110,
		UOM_COMM_FAILURE = 111,
		UOM_MASTER_ARM = 112,
		UOM_PERIMETER_ARM = 113,
		UOM_NONRESETTABLE_WARNING = 114,		
		UOM_KEYPAD_WARNING = 115,
		UOM_CLEAR_SYSTEMERROR = 116,
		UOM_DUPLICATE_ACCOUNT = 117,		
		UOM_NO_ACTIVITY = 118,
		UOM_UNOCCUPIED_PROTECTION_ARM = 119,
		UOM_OCCUPIED_PROTECTION_ARM = 120,
		UOM_CUSTOM_PROTECTION_ARM = 121,
		UOM_RECV_NOUPDATE = 122,
		UOM_SEND_NOUPDATE = 123,
        UOM_PORT_OPEN_FAILURE = 124
	} 
	#endregion

	//ActivityType Class
	public class CActivityTypeSettings
	{
		//hashtable of CActivityType  
		Hashtable m_oActivityTypeSetting;
		//store the singleton instance here
		private static CActivityTypeSettings sm_oActivityTypeSettings;
		/// <summary>
		/// Row limit for the Activity table; RemoveOldEntries acts only when the row count is above
		/// it.
		/// </summary>
		private int m_iActivityLogSize;
		private string m_sLoggedUserName;

		private CActivityTypeSettings()
		{
			m_oActivityTypeSetting  = new Hashtable();
		}
		public static CActivityTypeSettings GetInstance()
		{
			try
			{
				// If Initialize throws, the catch clears the field, so a later call retries
				// instead of returning a half-loaded object.
				if (sm_oActivityTypeSettings == null)
				{
					sm_oActivityTypeSettings = new CActivityTypeSettings();
					sm_oActivityTypeSettings.Initialize();
				}
			}
			catch(Exception e)
			{
				sm_oActivityTypeSettings = null;
				throw e;
			}
			return sm_oActivityTypeSettings;
		}
		
		public static void ReloadData()
		{
			// Only drops the cached instance; references already held keep their old data.
			sm_oActivityTypeSettings=null;
		}
		internal void Initialize()
		{
			//Get the dataTable
			DataTable dt =CDatabaseManager.GetInstance().GetDataTable(TableType.ActivityType);
			CActivityType objActivityType;
			foreach(DataRow dr in dt.Rows)
			{
				objActivityType =  CActivityType.Create();
				objActivityType.LoadData(dr);
				// Hashtable.Add throws on a duplicate ID, and GetInstance then discards the
				// instance and rethrows.
				m_oActivityTypeSetting.Add(objActivityType.ActivityTypeID, objActivityType);
			}

			CActivityLogSize oActivityLogSize = CActivityLogSize.GetInstance();
			try
			{
				// If this lookup throws, the assignment never happens, so oActivityLogSize still
				// holds the shared CActivityLogSize instance and the catch sets 99999 on that
				// object.
				oActivityLogSize = (CActivityLogSize) CDatabaseManager.GetInstance().GetRecord(DataType.ActivityLogSize, null);
			}
			catch
			{
				oActivityLogSize.ActivityLogSize=99999;
			}
			m_iActivityLogSize = oActivityLogSize.ActivityLogSize;
		}
		/// <summary>
		/// Returns null when no type with that ID was loaded; the key is a boxed short, so it only
		/// matches entries stored under a short of the same value.
		/// </summary>
		public CActivityType Items(short i)
		{
			return (CActivityType)m_oActivityTypeSetting[i];
		}
		public void Update()
		{
			CActivityLogSize  oActivityLogSize;

			oActivityLogSize = CActivityLogSize.GetInstance();

			// The size is pushed onto the shared CActivityLogSize object before saving; a failed
			// save is swallowed, and the in-memory size is still used for trimming below.
			oActivityLogSize.ActivityLogSize = m_iActivityLogSize;
			try
			{
				CDatabaseManager.GetInstance().SetRecord(DataType.ActivityLogSize, m_iActivityLogSize);
			}
			catch
			{
			}

			// The foreach casts each key to short, so keys must have been stored as shorts.
			foreach(short iID in m_oActivityTypeSetting.Keys)
			{
				if(this.Items(iID).Dirty)
				{
					CDatabaseManager.GetInstance().SetRecord(DataType.ActivityType, this.Items(iID));
				}
			}
			RemoveOldEntries();
		}
		private void RemoveOldEntries()
		{
			try
			{
				int iRowCount = 0;
				iRowCount = CDatabaseManager.GetInstance().GetRowCount(TableType.Activity);
				if (iRowCount > m_iActivityLogSize)
				{
					ArrayList arrObjects = new ArrayList();
					// Example: 1005 rows against a limit of 1000 gives an excess of 5; five rows
					// are requested, and Rows[4], the last of them, supplies the cut-off
					// CreateDate.
					DataTable dtActivityData = CDatabaseManager.GetInstance().GetDataTable(TableType.ActivityZEROEntry, ConditionType.EqualRows, (iRowCount - m_iActivityLogSize).ToString());
					DateTime msMaxRowdate = (System.DateTime)dtActivityData.Rows[iRowCount - m_iActivityLogSize -1]["CreateDate"];
					DateTime dLocalDateTime = new DateTime();
					dLocalDateTime = msMaxRowdate;
					// The quoted separators keep / : and . literal under any culture and give
					// zero-padded fields with milliseconds; the second string is unpadded and has
					// no milliseconds. Both forms of the same cut-off go to DeleteRecord.
					string sTimeToDelete = dLocalDateTime.ToString("MM'/'dd'/'yyyy HH':'mm':'ss'.'fff");


					arrObjects.Add(sTimeToDelete);
					arrObjects.Add(dLocalDateTime.Month + "/" + dLocalDateTime.Day + "/" +  dLocalDateTime.Year
						+ " " +  dLocalDateTime.Hour + ":" +  dLocalDateTime.Minute + ":" +  dLocalDateTime.Second);

					//Delete the activity records
					CDatabaseManager.GetInstance().DeleteRecord(DataType.ActivityFromTo, arrObjects);					
				}
			}
			catch(Exception ex)
			{
				// Trimming errors are reported rather than thrown, so the caller that just wrote
				// or saved carries on.
				CErrorLog.GetInstance().ShowMessage(ex);
			}
		}

		public void WriteToActivity(eActivityTypesID iActivityTypeID, string sGroup, string sDetails, string sPanelGUID)
		{
			AddActivityEntry(iActivityTypeID,   sGroup,   sDetails, sPanelGUID);
			RemoveOldEntries();
		}
	
		public void WriteToActivity(eActivityTypesID iActivityTypeID, string sGroup, string sDetails)
		{
			AddActivityEntry(iActivityTypeID,   sGroup,   sDetails, "");
			RemoveOldEntries();
		}

		private void AddActivityEntry(eActivityTypesID iActivityTypeID, string sGroup, string sDetails, string sPanelID)
		{
			try
			{	
				//If no records found in Activity table There is no entry added so far
				//return all 

				if (m_oActivityTypeSetting.Count == 0)       
				{
					// With no activity types loaded nothing can be looked up, so the write is
					// skipped silently.
					return;
				}

				//Container to hold  data set updated
				CActivityData objActivityData = CActivityData.Create();

				objActivityData.GUID		= CUtility.GetGUID();
				objActivityData.ActivityTypeID   = Convert.ToInt16(iActivityTypeID);

				//Strings for the record data to go into
				objActivityData.Group = sGroup;
				objActivityData.Details= sDetails;
				objActivityData.CreateDate= System.DateTime.Now;
				//Get the category from the Resource table aswell as corrsponding strings for each transaction
				objActivityData.Category = this.Items((short)iActivityTypeID).Identifier;

				bool blnIsEnable;
				// Root types are gated by their own Status and others by their RootNode's Status:
				// a type whose RootNode is 1 is written only while type 1 has Status 1. An ID that
				// was not loaded already throws at the Category line above; the outer catch
				// reports it and no record is inserted.
				if(this.Items((short)iActivityTypeID).Root == true)
					blnIsEnable = (this.Items((short)iActivityTypeID).Status == 1);
				else
					blnIsEnable =(this.Items(this.Items((short)iActivityTypeID).RootNode).Status == 1);

				if(blnIsEnable == true)
				{
					if(sPanelID != "")
					{
						CAccountData objAccountData = CAccountData.Create();
						// Only NoRecordException is handled here, leaving the panel fields blank;
						// any other lookup failure reaches the outer catch, and then the record is
						// not inserted.
						try
						{
							objAccountData = (CAccountData)CDatabaseManager.GetInstance().GetRecord(DataType.Account, sPanelID.ToString());
							objActivityData.PanelName   = objAccountData.Name;
							objActivityData.PanelType    = objAccountData.Type;
							objActivityData.AccountNum = objAccountData.AccountID.TrimEnd(',');
						}
						catch(NoRecordException)
						{
							objActivityData.PanelName   = "";
							objActivityData.PanelType    = "";
							objActivityData.AccountNum = "";
						}
					}

					//Write record to the database
					CDatabaseManager.GetInstance().InsertRecord(DataType.Activity, objActivityData);
				}
			}
			catch(Exception ex)
			{
				CErrorLog.GetInstance().ShowMessage(ex);
			}
		}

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

		public short Count
		{
			get 
			{
				return (short)m_oActivityTypeSetting.Count;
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
