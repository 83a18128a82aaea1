/*
 * Caches encryption setting rows from the database in one shared instance and saves changed ones
 * back. GetInstance loads every EncryptionSetting row keyed by its ID on first use; the class has
 * no ReloadData, so once loaded the cache is kept. Update writes each dirty entry, clears its flag
 * and logs an EncryptionData_Changed activity with the entry's ID.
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
	public class CEncryptionSettings
	{
		Hashtable m_oEncryptionSetting; //Holds a Hashtable of the Encryption values

		//store the CEncryptionSettings singleton instance here
		private static CEncryptionSettings sm_oEncryptionSettings;
		private CResourceManger m_oResourceManger;

		private string m_sLoggedUserName;

		private CEncryptionSettings() 
		{
			m_oEncryptionSetting = new Hashtable();
		}

		public static CEncryptionSettings GetInstance() 
		{
			try 
			{
				if (sm_oEncryptionSettings == null) 
				{
					sm_oEncryptionSettings = new CEncryptionSettings();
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

		internal void Initialize() 
		{
			m_oResourceManger = CResourceManger.GetInstance();
			DataTable dt = CDatabaseManager.GetInstance().GetDataTable(TableType.EncryptionSetting);
			CEncryptionData objEncryptionData;
			foreach (DataRow dr in dt.Rows) 
			{
				objEncryptionData = CEncryptionData.Create();
				objEncryptionData.LoadData(dr);
				m_oEncryptionSetting.Add(objEncryptionData.ID, objEncryptionData);
			}
		}

		public CEncryptionData Items(short i) 
		{		
			return (CEncryptionData) m_oEncryptionSetting[i];
		}

		public void Update() 
		{
			// As with the datalock settings, this walks IDs 1 through Count, so stored IDs must be
			// exactly that range and held as shorts, or Items returns null and the Dirty check
			// throws.
			for(short i=1; i<=Count; i++) 
			{
				if(this.Items(i).Dirty) 
				{
					CDatabaseManager.GetInstance().SetRecord(DataType.Encryption, this.Items(i));
					// The flag is cleared before the activity is logged, so a failure while
					// logging does not make the next Update save this entry again.
					this.Items(i).Dirty = false;
					CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.EncryptionData_Changed, LoggedUser, m_oResourceManger.GetResourceString("R5M_ENCRYPTION_SETTINGS_1","Encryption Setting changed.") + " [ID = " + Items(i).ID.ToString() + "]");
				}
			}
		}
		
		public short Count 
		{
			get 
			{
				return (short) m_oEncryptionSetting.Count;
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
