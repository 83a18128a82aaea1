using System;
using System.Collections;
using System.Data;
using System.IO;

using BRATEZA.DataStorage;

namespace RPSCellular
{
    /// <summary>
    /// State of the cellular connection: the credentials of the INI file, by key.
    /// </summary>
    public class WSStateInfo
    {
        private string m_sINIFilePath;
        private Hashtable m_oSettings = new Hashtable();

        /// <summary>
        /// Get or set the path of the INI file.
        /// </summary>
        public string INIFilePath
        {
            get
            {
                return m_sINIFilePath;
            }
            set
            {
                m_sINIFilePath = value;
            }
        }

        /// <summary>
        /// Read the key=value lines of the INI file. Sections, blank lines and ';' comments are
        /// skipped.
        /// </summary>
        public void ReadSettingsFromINI()
        {
            m_oSettings.Clear();
            foreach (string sLine in File.ReadAllLines(m_sINIFilePath))
            {
                string sEntry = sLine.Trim();
                int iEquals = sEntry.IndexOf('=');
                if (sEntry.StartsWith("[") || sEntry.StartsWith(";") || iEquals < 0)
                {
                    continue;
                }
                m_oSettings[sEntry.Substring(0, iEquals).Trim()] = sEntry.Substring(iEquals + 1).Trim();
            }
        }

        /// <summary>
        /// Get the value of a key, or null when the file has none.
        /// </summary>
        public string this[string sKey]
        {
            get
            {
                return (string)m_oSettings[sKey];
            }
        }
    }

    /// <summary>
    /// The VPN connections: the VPN table of the cloud settings file. Other tables of the file
    /// are kept.
    /// </summary>
    public class VPNService
    {
        private string m_sConfigPath;

        /// <summary>
        /// Get or set the path of the settings file.
        /// </summary>
        public string ConfigPath
        {
            get
            {
                return m_sConfigPath;
            }
            set
            {
                m_sConfigPath = value;
            }
        }

        /// <summary>
        /// Get the VPN connections of the file; none when it does not exist.
        /// </summary>
        public ArrayList GetVPNConnections()
        {
            ArrayList oConnections = new ArrayList();
            DataTable oTable = LoadSettings().Tables["VPN"];
            if (oTable != null)
            {
                foreach (DataRow oRow in oTable.Rows)
                {
                    CVPNData oVPNData = CVPNData.Create();
                    oVPNData.LoadData(oRow);
                    oConnections.Add(oVPNData);
                }
            }
            return oConnections;
        }

        /// <summary>
        /// Add a VPN connection to the file.
        /// </summary>
        public void CreateVPNData(CVPNData oVPNData)
        {
            DataSet oSettings = LoadSettings();
            DataTable oTable = GetVPNTable(oSettings, oVPNData);
            DataRow oRow = oTable.NewRow();
            oVPNData.SaveData(oRow);
            oTable.Rows.Add(oRow);
            oSettings.WriteXml(m_sConfigPath);
        }

        /// <summary>
        /// Rewrite the VPN connection with the same VPNID.
        /// </summary>
        public void ModifyVPNData(CVPNData oVPNData)
        {
            DataSet oSettings = LoadSettings();
            DataRow oRow = FindVPN(GetVPNTable(oSettings, oVPNData), oVPNData.VPNID);
            if (oRow != null)
            {
                oVPNData.SaveData(oRow);
                oSettings.WriteXml(m_sConfigPath);
            }
        }

        /// <summary>
        /// Remove a VPN connection from the file. Returns whether it was there.
        /// </summary>
        public bool DeleteVPNData(string sVPNID)
        {
            DataSet oSettings = LoadSettings();
            DataTable oTable = oSettings.Tables["VPN"];
            DataRow oRow = oTable == null ? null : FindVPN(oTable, sVPNID);
            if (oRow == null)
            {
                return false;
            }
            oTable.Rows.Remove(oRow);
            oSettings.WriteXml(m_sConfigPath);
            return true;
        }

        private DataSet LoadSettings()
        {
            DataSet oSettings = new DataSet("RPSSettings");
            if (File.Exists(m_sConfigPath))
            {
                oSettings.ReadXml(m_sConfigPath);
            }
            return oSettings;
        }

        // The VPN table, created when missing, with a column for every value of the entry.
        private static DataTable GetVPNTable(DataSet oSettings, CVPNData oVPNData)
        {
            DataTable oTable = oSettings.Tables["VPN"] ?? oSettings.Tables.Add("VPN");
            foreach (string sColumn in oVPNData.Columns)
            {
                if (!oTable.Columns.Contains(sColumn))
                {
                    oTable.Columns.Add(sColumn);
                }
            }
            return oTable;
        }

        private static DataRow FindVPN(DataTable oTable, string sVPNID)
        {
            foreach (DataRow oRow in oTable.Rows)
            {
                if (oRow["VPNID"].ToString() == sVPNID)
                {
                    return oRow;
                }
            }
            return null;
        }
    }
}
