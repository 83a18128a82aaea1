/*
 * Sets up the registry values and data file that the settings library reads, then uses its
 * security, activity and communication settings. The setup must come first, because
 * CDatabaseManager reads the Database folder value and loads RPSData.xml from that folder the
 * first time GetInstance is called, and keeps that instance afterwards.
 */
using System;
using System.Data;
using System.IO;
using Microsoft.Win32;

using BRATEZA.ConfigurationSettings;
using BRATEZA.DataBaseManager;

namespace Example
{
    /// <summary>
    /// Does the installing application's part (registry values, the data file), then uses the
    /// settings library.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // A folder path is required as the first argument; without one, indexing args throws.
            string sFolder = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(sFolder);
            // Overwrite is true, so running the program again replaces any data file already in
            // the folder.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RPSData.xml"), Path.Combine(sFolder, "RPSData.xml"), true);

            RegistryKey oKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Ixdalin\\RPS\\Folders\\");
            // These names must match FolderType without its leading 'e', because GetFolderValue
            // looks each folder up that way, for example eDatabase becomes "Database".
            oKey.SetValue("Database", sFolder);
            oKey.SetValue("CloudSettings", sFolder);
            oKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Ixdalin\\RPS\\Setup\\");
            oKey.SetValue("ActionLocks", "0");
            oKey.SetValue("ActivityLogSize", "100");
            oKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Ixdalin\\RPS\\Communications\\");
            foreach (string sName in new string[] { "InactivityTimeoutDefault", "InactivityTimeout", "InactivityDisconnectTimeout", "EventWarningTimeout", "AutoIncrementalSave", "NumOfRetryForModemBusy" })
            {
                // Every listed value is first set to an empty string, and InactivityTimeout alone
                // is then given 30.
                oKey.SetValue(sName, "");
            }
            oKey.SetValue("InactivityTimeout", "30");

            CSecuritySettings oSecurity = CSecuritySettings.GetInstance();
            oSecurity.SecurityLevel = 3;
            Console.WriteLine("Security level " + oSecurity.SecurityLevel + ": Config_System allowed = " + oSecurity.OperationAllowed(SecuredOperations.Config_System)
                + ", Config_Security allowed = " + oSecurity.OperationAllowed(SecuredOperations.Config_Security));

            oSecurity.Items((short)SecuredOperations.Config_Security).MinimumLevel = 3;
            oSecurity.LoggedUser = "admin";
            oSecurity.Update();
            Console.WriteLine("After lowering its minimum to 3: Config_Security allowed = " + oSecurity.OperationAllowed(SecuredOperations.Config_Security));

            // GetDataTable returns a copy, so reading its rows here leaves the stored table
            // unchanged.
            foreach (DataRow oRow in CDatabaseManager.GetInstance().GetDataTable(TableType.Activity).Rows)
            {
                Console.WriteLine("Activity entry: [" + oRow["Category"] + "] " + oRow["Group"] + ": " + oRow["Details"]);
            }

            CCommunicationSettings oCommunication = new CCommunicationSettings();
            Console.WriteLine("Timeouts: default " + oCommunication.InactivityTimeoutDefault + ", inactivity " + oCommunication.InactivityTimeout
                + ", disconnect " + oCommunication.InactivityDisconnectTimeout + ", event warning " + oCommunication.EventWarningTimeout);
        }
    }
}
