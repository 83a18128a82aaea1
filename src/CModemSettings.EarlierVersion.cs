/*
 * Loads modem settings from the PanelModem table into two tables keyed by PanelTypeID, split on
 * that ID at 1000, and reads the COM port number from the registry. GetInstance builds one shared
 * instance on first use and clears it if loading throws. Update saves dirty entries from the group
 * table, logs a Modem_Changed activity for each, and then writes the COM port back.
 */
using System;
using System.Collections; 
using System.Data;
using System.IO;
using Microsoft.Win32;

using BRATEZA.DataStorage;
using BRATEZA.DataBaseManager;
using BRATEZA.GlobalSettings;

namespace BRATEZA.ConfigurationSettings
{
	public class CModemSettings
	{
		Hashtable m_oPanelModemSetting;
		Hashtable m_oGroupModemSetting;
		int m_iCOMPort;
		private static CModemSettings sm_oModemSettings;
		private CResourceManger m_oResourceManger;

		string m_sLoggedUserName; 

		private CModemSettings()
		{
			m_oPanelModemSetting = new Hashtable();
			m_oGroupModemSetting = new Hashtable();
		}

		public static CModemSettings GetInstance()
		{
			try
			{
				if (sm_oModemSettings == null)
				{
					sm_oModemSettings = new CModemSettings();
					sm_oModemSettings.Initialize();
				}
			}
			catch(Exception e)
			{
				sm_oModemSettings = null;
				throw e;
			}
			return sm_oModemSettings;
		}

		internal void Initialize()
		{
			string sPanelFilter = "";
			string sGroupFilter = "" ;

			m_oResourceManger = CResourceManger.GetInstance();

			//Get the dataTable for both group and non group 
			DataTable dtModemData = CDatabaseManager.GetInstance().GetDataTable(TableType.PanelModem);
			sPanelFilter = "PanelTypeID > 1000";
			sGroupFilter = "PanelTypeID < 1000";

			// Rows with PanelTypeID above 1000 go to the group table and those below 1000 to the
			// panel table; a row with exactly 1000 matches neither filter and is not loaded.
			// Example: ID 1001 is reached through GroupItems, ID 5 through Items.
			DataRow[] drsGroup = dtModemData.Select(sPanelFilter);
			DataRow[] drsPanel = dtModemData.Select(sGroupFilter);
		
			//Loads the hashtable for Groups
			CPanelModemData objModemData;
			foreach(DataRow drGroup in drsGroup)
			{
				objModemData = CPanelModemData.Create();  
				objModemData.LoadData(drGroup);
				// Add throws on a duplicate PanelTypeID, which GetInstance turns into a cleared
				// instance and a rethrow.
				m_oGroupModemSetting.Add(objModemData.PanelTypeID, objModemData);
			}

			//Loads the hashtable for panels
			foreach(DataRow dr in drsPanel)
			{
				objModemData = CPanelModemData.Create();
				objModemData.LoadData(dr);
				m_oPanelModemSetting.Add(objModemData.PanelTypeID, objModemData);
			}

			//Get COMPort value from Registry
			RegistryKey rk;
			// The key is opened read-only and disposed by the using block; a missing Commport
			// value makes ToString throw, and a non-numeric one makes Int32.Parse throw.
			rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\RPS\\Communications\\");
			using (rk)
				m_iCOMPort = Int32.Parse(rk.GetValue("Commport").ToString());
		}

		public void Update()
		{
			//If dirty flag is set, Upldate te DB and Write the activity
			foreach(short iGroupPanelTypeID in this.GroupKeys) 
			{
				if(GroupItems(iGroupPanelTypeID).Dirty == true)
				{
					CDatabaseManager.GetInstance().SetRecord(DataType.PanelModem, this.GroupItems(iGroupPanelTypeID));
					GroupItems(iGroupPanelTypeID).Dirty = false;
					CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.Modem_Changed, LoggedUser, m_oResourceManger.GetResourceString("R5M_MODEM_SETTING_1", "Modem changed.") + " [" + m_oResourceManger.GetResourceString("R5M_CONFIG_0_6", "Panel Group") + " = " + GroupItems(iGroupPanelTypeID).PanelTypeName + "]");
				}
			}

			RegistryKey rk;

			//Save comport value to registry
			rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\RPS\\Communications\\", true);
			// The COM port is written on every Update, whether or not it changed.
			using (rk)
				rk.SetValue("Commport", this.m_iCOMPort.ToString());
		}

		public CPanelModemData Items(short i)
		{
			return (CPanelModemData)m_oPanelModemSetting[i];
		}

		public CPanelModemData GroupItems(short i)
		{
			return (CPanelModemData)m_oGroupModemSetting[i];
		}

		public short Count
		{
			get 
			{
				return (short) m_oPanelModemSetting.Count;
			}
		}

		public short GroupCount
		{
			get 
			{
				return (short) m_oGroupModemSetting.Count;
			}
		}

		public ICollection Keys
		{
			get 
			{
				return m_oPanelModemSetting.Keys;
			}
		}

		public ICollection GroupKeys
		{
			get 
			{
				return  m_oGroupModemSetting.Keys;
			}
		}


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

		public  string LoggedUser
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
