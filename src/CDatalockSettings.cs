/*
 * Caches datalock setting rows from the database in one shared instance and saves changed ones
 * back. GetInstance loads every DatalockSetting row keyed by its ID on first use, and ReloadData
 * drops the instance so the next call reloads. Update writes each dirty entry, clears its flag and
 * logs a Datalock_Changed activity naming LoggedUser and the entry's ID.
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
	//Datalock Class
	public class CDatalockSettings
	{
		//hashtable of Datalock  
		Hashtable m_oDatalockSetting;
		private static CDatalockSettings sm_oDatalockSettings;
		private CResourceManger m_oResourceManger;
		private string m_sLoggedUserName;

		private CDatalockSettings()
		{
			m_oDatalockSetting = new Hashtable();
		}
		public static CDatalockSettings GetInstance()
		{
			try
			{
				if (sm_oDatalockSettings == null)
				{
					sm_oDatalockSettings = new CDatalockSettings();
					sm_oDatalockSettings.Initialize();
				}
			}
			catch(Exception e)
			{
				sm_oDatalockSettings = null;
				throw e;
			}
			return sm_oDatalockSettings;
		}

		public static void ReloadData()
		{
			sm_oDatalockSettings=null;
		}
		internal void Initialize()
		{
			m_oResourceManger = CResourceManger.GetInstance();

			//Get the dataTable
			DataTable dt =CDatabaseManager.GetInstance().GetDataTable(TableType.DatalockSetting);
			CDatalock objDatalock;
			foreach(DataRow dr in dt.Rows)
			{
				objDatalock = CDatalock.Create();
				objDatalock.LoadData(dr);
				m_oDatalockSetting.Add(objDatalock.ID, objDatalock);
			}
		}
		public CDatalock Items(short i)
		{
			return (CDatalock)m_oDatalockSetting[i];
		}
		public void Update()
		{
			// The loop asks for IDs 1 through Count, so it relies on the stored IDs being exactly
			// that range, held as shorts; an ID that is not found gives null from Items and the
			// Dirty check throws.
			for(short i=1; i<=Count;i++)
			{
				if(this.Items(i).Dirty)
				{
					CDatabaseManager.GetInstance().SetRecord(DataType.DatalockSetting, this.Items(i));
					this.Items(i).Dirty = false;
					CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.Datalock_Changed, LoggedUser, m_oResourceManger.GetResourceString("R5M_DATALOCK_SETTINGS_1", "Datalock changed.") + " [ID = " + Items(i).ID.ToString() + "]");
				}
			}
		}
		
		public short Count
		{
			get 
			{
				return (short) m_oDatalockSetting.Count;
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
		public ICollection Keys
		{
			get 
			{
				return  m_oDatalockSetting.Keys;
			}
		}
	}
}
