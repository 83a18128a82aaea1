/*
 * Exercises the settings singletons against a scratch copy of the data file and registry values
 * that each test lays down first through Fixture.Reset. Tests act through GetInstance or a
 * constructor, then check the registry, a data table or the activity log that Fixture.Logged reads
 * back. Persistence is checked by calling Fixture.Reload after a save, so the next GetInstance
 * builds a new instance from what was written instead of returning the one in memory. All tests
 * share one folder and one registry key, so each test depends on the order of its own steps.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

using BRATEZA;
using BRATEZA.ConfigurationSettings;
using BRATEZA.DataBaseManager;
using BRATEZA.DataStorage;

// The settings classes are process-wide singletons and share the registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRATEZA.ConfigurationSettings.Tests
{
    /// <summary>
    /// Lays a fresh test folder, data file and registry values, and drops every cached instance.
    /// </summary>
    static class Fixture
    {
        /// <summary>
        /// Fixed path under the temp folder, shared by every test and rebuilt by each Reset.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "rps-settings-tests");

        public static void Reset()
        {
            // The recursive delete drops files written by an earlier test, such as RPSSettings.xml
            // or WSCredentials.ini, so each test starts with only the copied data file.
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
            Directory.CreateDirectory(Folder);
            // The data file is copied from the test output directory, so what a test saves never
            // changes the copy the next test starts from.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RPSData.xml"), Path.Combine(Folder, "RPSData.xml"));
            // Both folder values point at the scratch folder, so the database file and the cloud
            // settings files are read and written there.
            Key("Folders").SetValue("Database", Folder);
            Key("Folders").SetValue("CloudSettings", Folder);
            Key("Setup").SetValue("ActivityLogSize", "100");
            Key("Setup").SetValue("ActionLocks", "0");
            // The eight names get "20" to "27" in order: InactivityTimeout (index 1) is "21",
            // AutoIncrementalSave (index 4) is "24", NumOfRetryForModemBusyUI is "26" and Commport
            // (index 7) is "27", as the communication and modem tests assert.
            string[] psNames = { "InactivityTimeoutDefault", "InactivityTimeout", "InactivityDisconnectTimeout", "EventWarningTimeout", "AutoIncrementalSave", "NumOfRetryForModemBusy", "NumOfRetryForModemBusyUI", "Commport" };
            for (int i = 0; i < psNames.Length; i++)
            {
                Key("Communications").SetValue(psNames[i], (20 + i).ToString());
            }
            // Clearing the caches last makes the next GetInstance read the values just written
            // rather than reuse an instance from the previous test.
            Reload();
        }

        // Drops the cached instances, so the next use reloads from the data file and registry.
        public static void Reload()
        {
            // Walks every type in the settings assembly and nulls each static non-public field
            // whose type is its own declaring type, which is how cached singleton instances are
            // found here; other static fields keep their values.
            foreach (Type oType in typeof(CDatabaseManager).Assembly.GetTypes())
            {
                foreach (FieldInfo oField in oType.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                {
                    if (oField.FieldType == oType)
                    {
                        oField.SetValue(null, null);
                    }
                }
            }
        }

        public static RegistryKey Key(string sName)
        {
            return Registry.LocalMachine.CreateSubKey("SOFTWARE\\Ixdalin\\RPS\\" + sName + "\\");
        }

        public static DataRow[] Logged()
        {
            // The empty filter selects every row, and the sort expression orders them by
            // CreateDate ascending, oldest first.
            return CDatabaseManager.GetInstance().GetDataTable(TableType.Activity).Select("", "CreateDate");
        }
    }

    public class ActivityTypeSettingsTests
    {
        [Fact]
        public void WriteToActivityLogsTheEntryWithThePanelOfItsAccount()
        {
            Fixture.Reset();
            // The overload taking a panel key stores that panel's name, type and account number
            // with the entry.
            CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.Modem_Changed, "admin", "Modem changed.", "panel-1");

            DataRow oRow = Assert.Single(Fixture.Logged());
            // The cast is needed: Assert.Equal compares boxed values here, and a boxed int never
            // equals a boxed short.
            Assert.Equal((short)32, oRow["ActivityTypeID"]);
            Assert.Equal("Modem_Changed", oRow["Category"]);
            Assert.Equal("admin", oRow["Group"]);
            Assert.Equal("Modem changed.", oRow["Details"]);
            // These three values are expected to come from the panel "panel-1" in the copied data
            // file.
            Assert.Equal("Shop", oRow["PanelName"]);
            Assert.Equal("D9412GV4", oRow["PanelType"]);
            Assert.Equal("1234", oRow["AccountNum"]);
        }

        [Fact]
        public void DisabledRootSilencesItsChildrenAndAnUnknownPanelLogsBlankPanelFields()
        {
            Fixture.Reset();
            CActivityTypeSettings oSettings = CActivityTypeSettings.GetInstance();
            // Acct_Change is expected to log nothing because a disabled root above it silences it,
            // so only the second call adds a row.
            oSettings.WriteToActivity(eActivityTypesID.Acct_Change, "admin", "silenced");
            oSettings.WriteToActivity(eActivityTypesID.System, "admin", "logged", "no-such-panel");

            DataRow oRow = Assert.Single(Fixture.Logged());
            Assert.Equal("logged", oRow["Details"]);
            // A panel key that matches no panel still logs the entry, with empty strings rather
            // than nulls in the panel columns.
            Assert.Equal("", oRow["PanelName"]);
            Assert.Equal("", oRow["PanelType"]);
            Assert.Equal("", oRow["AccountNum"]);
        }

        [Fact]
        public void UpdateSavesTheSizeAndDirtyTypesAndTheLogIsPrunedToTheSize()
        {
            Fixture.Reset();
            CActivityTypeSettings oSettings = CActivityTypeSettings.GetInstance();
            for (int i = 1; i <= 4; i++)
            {
                oSettings.WriteToActivity(eActivityTypesID.System, "admin", "entry " + i);
                // The pause keeps the CreateDate values distinct, so sorting by them gives the
                // write order and pruning removes the oldest entries.
                System.Threading.Thread.Sleep(5);
            }
            // With four entries and a size of 2, Update is expected to keep entries 3 and 4; the
            // next write then pushes out entry 3.
            oSettings.ActivityLogSize = 2;
            // Changing the status marks type 12 dirty, so Update saves it and the reloaded
            // instance still reports Disabled.
            oSettings.Items(12).Status = CActivityType.Category.Disabled;
            oSettings.Update();

            Assert.Equal("2", Fixture.Key("Setup").GetValue("ActivityLogSize"));
            Assert.Equal(new object[] { "entry 3", "entry 4" }, Array.ConvertAll(Fixture.Logged(), r => r["Details"]));

            oSettings.WriteToActivity(eActivityTypesID.System, "admin", "entry 5");
            Assert.Equal(new object[] { "entry 4", "entry 5" }, Array.ConvertAll(Fixture.Logged(), r => r["Details"]));

            Fixture.Reload();
            Assert.Equal(CActivityType.Category.Disabled, CActivityTypeSettings.GetInstance().Items(12).Status);
            Assert.Equal(2, CActivityTypeSettings.GetInstance().ActivityLogSize);
        }

        [Fact]
        public void MissingLogSizeValueMeans99999()
        {
            Fixture.Reset();
            // Without the registry value, the size falls back to 99999.
            Fixture.Key("Setup").DeleteValue("ActivityLogSize");

            Assert.Equal(99999, CActivityTypeSettings.GetInstance().ActivityLogSize);
        }
    }

    public class CommunicationSettingsTests
    {
        [Fact]
        public void ValuesAreReadEmptyOnesDefaultedAndUpdateWritesOnlyChanges()
        {
            Fixture.Reset();
            RegistryKey oKey = Fixture.Key("Communications");
            // An empty value and a missing value are both expected to read as the default 15,
            // while untouched values keep the numbers Reset wrote.
            oKey.SetValue("InactivityTimeoutDefault", "");
            oKey.SetValue("EventWarningTimeout", "");
            oKey.DeleteValue("InactivityDisconnectTimeout");

            CCommunicationSettings oSettings = new CCommunicationSettings();
            Assert.Equal(15, oSettings.InactivityTimeoutDefault);
            Assert.Equal(15, oSettings.InactivityDisconnectTimeout);
            Assert.Equal(21, oSettings.InactivityTimeout);
            Assert.Equal(15, oSettings.EventWarningTimeout);
            Assert.Equal(24, oSettings.AutoIncrementalSave);
            Assert.Equal(26, oSettings.NumOfRetryForBusyUI);
            // Defaulting an empty value also writes the default back to the registry.
            Assert.Equal("15", oKey.GetValue("EventWarningTimeout"));

            // The registry is changed behind the object's back. Setting the property to the value
            // it already holds (21) must not count as a change, so Update leaves "99" in place.
            oKey.SetValue("InactivityTimeout", "99");
            oSettings.InactivityTimeout = 21;
            oSettings.Update();
            Assert.Equal("99", oKey.GetValue("InactivityTimeout"));

            // 40 differs from the loaded 21, so this time Update writes it.
            oSettings.InactivityTimeout = 40;
            oSettings.Update();
            Assert.Equal("40", oKey.GetValue("InactivityTimeout"));
        }
    }

    public class DatabaseSettingsTests
    {
        [Fact]
        public void DatalockUpdateSavesDirtyLocksAndLogsWithTheResourceString()
        {
            Fixture.Reset();
            CDatalockSettings oSettings = CDatalockSettings.GetInstance();
            // Writing through the indexer marks lock 2 dirty. Update then saves it, clears the
            // flag and logs one entry naming the lock ID.
            oSettings.Items(2)["Code"] = "9999";
            oSettings.Update();

            Assert.False(oSettings.Items(2).Dirty);
            DataRow oRow = Assert.Single(Fixture.Logged());
            Assert.Equal((short)31, oRow["ActivityTypeID"]);
            Assert.Equal("Datalock saved. [ID = 2]", oRow["Details"]);

            Fixture.Reload();
            Assert.Equal("9999", CDatalockSettings.GetInstance().Items(2)["Code"]);
            // Lock 1 was not changed, so its code from the data file survives the save.
            Assert.Equal("1111", CDatalockSettings.GetInstance().Items(1)["Code"]);
        }

        [Fact]
        public void DealerInfoIsTheFirstRowAndIsSaved()
        {
            Fixture.Reset();
            // GetData is expected to return the first dealer row, and UpdateData writes the edited
            // object back.
            CRSCDealerInfoData oData = CRSCDealerInfoSetting.GetInstance().GetData();
            Assert.Equal("Dealer One", oData["DealerName"]);
            oData["DealerName"] = "Dealer Two";
            CRSCDealerInfoSetting.GetInstance().UpdateData(oData);

            Fixture.Reload();
            Assert.Equal("Dealer Two", CRSCDealerInfoSetting.GetInstance().GetData()["DealerName"]);
        }

        [Fact]
        public void EncryptionKeysOfASizeComeByIdAndDirtyOnesAreSaved()
        {
            Fixture.Reset();
            CEncryptionSettings oSettings = CEncryptionSettings.GetInstance();
            // Only keys of the requested size are returned, in ID order; a size with no keys gives
            // an empty list, not null.
            Assert.Equal(new short[] { 1, 3 }, oSettings.GetEncryptionKeys(128).ConvertAll(d => d.ID));
            Assert.Empty(oSettings.GetEncryptionKeys(512));

            oSettings.Items(3)["EncryptionKey"] = "C4";
            oSettings.UpdateData();
            Assert.Equal((short)102, Assert.Single(Fixture.Logged())["ActivityTypeID"]);

            Fixture.Reload();
            Assert.Equal("C4", CEncryptionSettings.GetInstance().Items(3)["EncryptionKey"]);
        }

        [Fact]
        public void ModemGroupsAndPanelsAreLoadedAndUpdateSavesADirtyGroupAndThePort()
        {
            Fixture.Reset();
            CModemSettings oSettings = CModemSettings.GetInstance();
            // The key collections are copied into an ArrayList so they can be compared as object
            // arrays; the data file holds one group, 1001, and one panel, 5, in it.
            Assert.Equal(new object[] { (short)1001 }, new System.Collections.ArrayList(oSettings.GroupKeys).ToArray());
            Assert.Equal(new object[] { (short)5 }, new System.Collections.ArrayList(oSettings.Keys).ToArray());
            Assert.Equal(1001, oSettings.Items(5).GroupID);
            Assert.Equal(27, oSettings.COMPort);

            oSettings.GroupItems(1001)["ModemInitString"] = "ATZ2";
            oSettings.COMPort = 4;
            oSettings.Update();

            // Only the dirty group is saved and logged, under its group name, and COMPort goes to
            // the registry as a string.
            Assert.Equal("Modem changed. [Panel Group = Group A]", Assert.Single(Fixture.Logged())["Details"]);
            Assert.Equal("4", Fixture.Key("Communications").GetValue("Commport"));
            Fixture.Reload();
            Assert.Equal("ATZ2", CModemSettings.GetInstance().GroupItems(1001)["ModemInitString"]);
        }

        [Fact]
        public void OperationsAreAllowedByLevelAndUpdateSavesChangedMinimums()
        {
            Fixture.Reset();
            CSecuritySettings oSettings = CSecuritySettings.GetInstance();
            // The second assignment is expected to be refused, leaving the level at 3.
            oSettings.SecurityLevel = 3;
            oSettings.SecurityLevel = 6;
            Assert.Equal(3, oSettings.SecurityLevel);
            Assert.True(oSettings.OperationAllowed(SecuredOperations.Config_System));
            Assert.False(oSettings.OperationAllowed(SecuredOperations.Config_Security));
            Assert.True(oSettings.OperationAllowed(SecuredOperations.File_Print));

            oSettings.LoggedUser = "oper";
            // ReloadData rebuilds the instance, and the logged user set before it is expected to
            // carry over.
            CSecuritySettings.ReloadData();
            oSettings = CSecuritySettings.GetInstance();
            Assert.Equal("oper", oSettings.LoggedUser);
            Assert.False(oSettings.OperationAllowed(SecuredOperations.Config_Security));

            // Lowering item 28's minimum to the current level 3 allows Config_Security once Update
            // runs, and the log entry names the feature.
            oSettings.Items(28).MinimumLevel = 3;
            oSettings.Update();
            Assert.True(oSettings.OperationAllowed(SecuredOperations.Config_Security));
            Assert.Equal("Security changed. [Security Feature = Config_Security]", Assert.Single(Fixture.Logged())["Details"]);

            Fixture.Reload();
            Assert.Equal(3, CSecuritySettings.GetInstance().Items(28).MinimumLevel);
        }
    }

    public class OperatorSettingsTests
    {
        [Fact]
        public void ProxyCredentialsAreTheOperatorsAndOnlyDirtyDataIsSaved()
        {
            Fixture.Reset();
            COperatorProxyCredentialsSetting oSettings = COperatorProxyCredentialsSetting.GetInstance("op-2");
            COperatorProxyCredentialsData oData = Assert.Single(oSettings.m_oOperatorProxyCredentialsSetting);
            Assert.Equal("user2", oData["UserName"]);

            // Clearing Dirty after the edit makes UpdateData skip the save, so the reload still
            // shows the data file's password.
            oData["Password"] = "clean";
            oData.Dirty = false;
            oSettings.UpdateData(oData);
            Fixture.Reload();
            Assert.Equal("pw2", COperatorProxyCredentialsSetting.GetInstance("op-2").GetDetails()["Password"]);

            // Editing through the indexer sets Dirty again, so this time the password is saved.
            oData["Password"] = "dirty";
            oSettings.UpdateData(oData);
            Fixture.Reload();
            Assert.Equal("dirty", COperatorProxyCredentialsSetting.GetInstance("op-2").GetDetails()["Password"]);
        }

        [Fact]
        public void WebServiceCredentialsAreReloadedForAnotherOperatorAndFoundByType()
        {
            Fixture.Reset();
            COperatorWSCredentialsSetting oSettings = COperatorWSCredentialsSetting.GetInstance("op-1");
            Assert.Equal(2, oSettings.Count);
            Assert.Equal("cbs1", oSettings.GetServiceTypeData(WebserviceType.eCBS)["UserName"]);

            // A different operator gets an instance loaded with that operator's rows, not the
            // cached one for op-1; op-2 has no CBS row, so the lookup returns null.
            oSettings = COperatorWSCredentialsSetting.GetInstance("op-2");
            Assert.Equal("cell2", Assert.Single(oSettings.m_oOperatorWSCredentialsSetting)["UserName"]);
            Assert.Null(oSettings.GetServiceTypeData(WebserviceType.eCBS));
        }

        [Fact]
        public void ProxyIsTheFirstRowAndIsSaved()
        {
            Fixture.Reset();
            CProxyData oData = CProxySetting.GetInstance().GetData();
            Assert.Equal("proxy.local", oData["ProxyServer"]);
            oData["ProxyPort"] = 3128;
            CProxySetting.GetInstance().UpdateData(oData);

            Fixture.Reload();
            Assert.Equal(3128, CProxySetting.GetInstance().GetData()["ProxyPort"]);
        }

        [Fact]
        public void WebServicesAreTheFirstAndSecondRows()
        {
            Fixture.Reset();
            Assert.Equal("http://localhost/cellular", CWebServicesSetting.GetInstance().GetData()["URL"]);
            Assert.Equal("http://localhost/cbs", CWebServicesSetting.GetInstance().GetCBSData()["URL"]);
        }
    }

    public class CloudSettingsTests
    {
        [Fact]
        public void VpnConnectionsAreAddedChangedAndDeletedInTheSettingsFile()
        {
            Fixture.Reset();
            CVPNData oData = CVPNData.Create();
            oData["VPNID"] = "7";
            oData.VPNConnectionName = "Office";
            // eInsert makes UpdateData add the connection to RPSSettings.xml in the scratch folder
            // and log an "Added" entry.
            oData.OType = CVPNData.OperationType.eInsert;
            CVPNSettings oSettings = CVPNSettings.GetInstance();
            oSettings.AddData(oData);
            oSettings.UpdateData();

            Assert.Contains("Office", File.ReadAllText(Path.Combine(Fixture.Folder, "RPSSettings.xml")));
            oSettings = CVPNSettings.GetInstance();
            // A name change on the cached object is saved by the next UpdateData and logged as a
            // change.
            oSettings.GetVPNData("7").VPNConnectionName = "Home";
            oSettings.UpdateData();
            Assert.Equal("Home", CVPNSettings.GetInstance().GetVPNData("7").VPNConnectionName);
            Assert.Null(CVPNSettings.GetInstance().GetVPNData("8"));

            // Deleting removes the connection and logs it under its current name; the three log
            // entries are checked in write order.
            CVPNSettings.GetInstance().DeleteVPNData("7");
            Assert.Equal(0, CVPNSettings.GetInstance().Count);
            Assert.Equal(new object[] { "Added new VPN Details. [VPN Connection = Office]", "VPN Settings changed. [VPN Connection = Home]", "VPN Settings Deleted. [VPN Connection = Home]" },
                Array.ConvertAll(Fixture.Logged(), r => r["Details"]));
        }

        [Fact]
        public void CellularDetailsHoldTheCredentialsFile()
        {
            Fixture.Reset();
            // The file has a section header, a comment line and spaces around the second '='. The
            // test expects the comment skipped, keys and values trimmed, and each line split only
            // at the first '=', giving "s=cret".
            File.WriteAllText(Path.Combine(Fixture.Folder, "WSCredentials.ini"), "[Credentials]\n; account\nUserName=cell\nPassword = s=cret\n");

            Assert.Equal("cell", CellularSettings.GetInstance().CellularDetails["UserName"]);
            Assert.Equal("s=cret", CellularSettings.GetInstance().CellularDetails["Password"]);
        }

        [Fact]
        public void CbsSettingsKeepOneStateObject()
        {
            Fixture.Reset();
            Assert.NotNull(CBSSettings.GetInstance().CBSDetails);
            Assert.Same(CBSSettings.GetInstance().CBSDetails, CBSSettings.GetInstance().CBSDetails);
        }
    }
}
