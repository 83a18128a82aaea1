/*
 * Reads six integer communication and setup settings from the registry under HKEY_LOCAL_MACHINE
 * when constructed and writes them back on Update. A value that is missing or empty is filled with
 * a default and written back at once, so construction itself can change the registry. Each
 * property setter sets a shared dirty flag only when its value actually changes. Update writes all
 * six values only while that flag is set, then clears it.
 */
using System;
using Microsoft.Win32;

namespace BRATEZA.ConfigurationSettings
{
	public class CCommunicationSettings
	{
		int m_iInactivityDisconnectTimeout;
		int m_iInactivityTimeout;
		int m_iInactivityTimeoutDefault;
		int m_iEventWarningTimeout;
		int m_iActionLocks;
		int m_iAutoIncrementalSave;
		bool m_bDirty = false;
		string m_sLoggedUserName;

		public CCommunicationSettings()
		{
			RegistryKey rk;
			string sValue = "";

			// Every key is opened writable even where it is only read, so the process needs write
			// access to it; a missing key makes OpenSubKey return null and the next call throws.
			rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\RPS\\Communications\\", true);
			// Convert.ToString turns a missing value (null) into an empty string, which the check
			// below treats as unset.
			sValue = Convert.ToString(rk.GetValue("InactivityTimeoutDefault"));
			if (sValue == "")
			{
				sValue = "15";
				rk.SetValue("InactivityTimeoutDefault", sValue);
			}
			// InactivityTimeoutDefault is read first because the next three settings fall back to
			// it: with none of them present, all four become 15. A non-numeric stored value makes
			// Int32.Parse throw out of the constructor.
			m_iInactivityTimeoutDefault = Int32.Parse(sValue);

			sValue = "";
			rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\RPS\\Communications\\", true);
			sValue = Convert.ToString(rk.GetValue("InactivityTimeout"));
			if(sValue == "")
			{
				sValue = m_iInactivityTimeoutDefault.ToString();
				rk.SetValue("InactivityTimeout", sValue);
			}
			m_iInactivityTimeout = Int32.Parse(sValue);


			sValue = "";
			rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\RPS\\Communications\\", true);
			sValue = Convert.ToString(rk.GetValue("InactivityDisconnectTimeout"));
			if(sValue == "")
			{
				sValue = m_iInactivityTimeoutDefault.ToString();
				rk.SetValue("InactivityDisconnectTimeout", sValue);
			}
			m_iInactivityDisconnectTimeout = Int32.Parse(sValue);

			sValue = "";
			rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\RPS\\Communications\\", true);
			sValue = Convert.ToString(rk.GetValue("EventWarningTimeout"));
			if(sValue == "")
			{
				sValue = m_iInactivityTimeoutDefault.ToString();
				rk.SetValue("EventWarningTimeout", sValue);
			}
			m_iEventWarningTimeout = Int32.Parse(sValue);

			sValue = "";
			// ActionLocks lives under the Setup key, not Communications; like AutoIncrementalSave,
			// its fallback is the field's initial value, 0.
			rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\RPS\\Setup\\", true);
			sValue = Convert.ToString(rk.GetValue("ActionLocks"));
			if(sValue == "")
			{
				sValue = m_iActionLocks.ToString();
				rk.SetValue("ActionLocks", sValue);
			}
			m_iActionLocks = Int32.Parse(sValue);

			sValue = "";
			rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\RPS\\Communications\\", true);
			sValue = Convert.ToString(rk.GetValue("AutoIncrementalSave"));
			if(sValue == "")
			{
				sValue = m_iAutoIncrementalSave.ToString();
				rk.SetValue("AutoIncrementalSave", sValue);
			}
			m_iAutoIncrementalSave = Int32.Parse(sValue);
		}

		public void Update()
		{
			// With nothing changed since construction or the last Update, no registry writes
			// happen.
			if (m_bDirty == false)
			{
				return;
			}

			RegistryKey rk;
			rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\RPS\\Communications\\", true);
			rk.SetValue("InactivityTimeoutDefault", m_iInactivityTimeoutDefault.ToString());

			rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\RPS\\Communications\\", true);
			rk.SetValue("InactivityTimeout", m_iInactivityTimeout.ToString());

			rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\RPS\\Communications\\", true);
			rk.SetValue("InactivityDisconnectTimeout", m_iInactivityDisconnectTimeout.ToString());

			rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\RPS\\Communications\\", true);
			rk.SetValue("EventWarningTimeout", m_iEventWarningTimeout.ToString());

			rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\RPS\\Setup\\", true);
			rk.SetValue("ActionLocks", m_iActionLocks.ToString());

			rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\ExampleVendor\\RPS\\Communications\\", true);
			rk.SetValue("AutoIncrementalSave", m_iAutoIncrementalSave.ToString());
			
			// The flag is cleared only after all six writes, so a write that throws leaves it set
			// and the next Update writes everything again.
			m_bDirty = false;
		}

		public int InactivityDisconnectTimeout
		{
			get
			{
				return m_iInactivityDisconnectTimeout;
			}
			set
			{
				// Assigning the current value leaves the dirty flag untouched; the other setters
				// below follow the same rule.
				if (m_iInactivityDisconnectTimeout != value)
				{
					m_bDirty = true;
					m_iInactivityDisconnectTimeout = value;
				}
			}
		}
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
