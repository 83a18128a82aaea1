using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using Microsoft.Win32;

using BRATEZA.DataStorage;
using BRATEZA.GlobalSettings;
using BRATEZA.ExceptionHandler;

namespace BRATEZA.DataBaseManager
{
    /// <summary>
    /// The database tables, each named like its table. Activity and ActivityLog are both the
    /// Activity table.
    /// </summary>
    public enum TableType
    {
        ActivityType,
        Activity,
        ActivityLog,
        Datalock,
        Encryption,
        RSCDealerInfoTable,
        Panel_Types,
        GROUPMODEM,
        ModemData,
        SecuritySettings,
        Operator_PROXYCREDENTIALS_DATA,
        OPERATOR_WEBSERVICESINFO,
        PROXYDATA,
        WEBSERVICESINFO,
        Resource
    }

    /// <summary>
    /// The kinds of record that are read and saved.
    /// </summary>
    public enum DataType
    {
        ActivityType,
        Activity,
        ActivityLog,
        ActivityLogSize,
        Account,
        DatalockSetting,
        RSCDealerInfoTable,
        EncryptionKey,
        Group_Modem,
        SecuritySettings,
        OPERATOR_PROXYCREDENTIALS_DATA,
        OPERATOR_WSREDENTIALS_DATA,
        PROXYDETAILS_DATA
    }

    /// <summary>
    /// The conditions a table can be read with.
    /// </summary>
    public enum ConditionType
    {
        /// <summary>
        /// The given number of oldest activity entries, by CreateDate.
        /// </summary>
        GetEntriesAfterActivityLogSize,
        /// <summary>
        /// The rows of the given operator GUID.
        /// </summary>
        OPERATORGUID
    }

    /// <summary>
    /// The database: a DataSet with the embedded schema, its rows kept in RPSData.xml in the
    /// Database folder. Every change is saved to the file at once.
    /// </summary>
    public class CDatabaseManager
    {
        private static CDatabaseManager sm_oDatabaseManager = null;
        private DataSet m_oDataSet;
        private string m_sDataFile;

        private CDatabaseManager()
        {
            m_oDataSet = new DataSet();
        }

        /// <summary>
        /// To Create Database Manager Instance. If Instance Exist then return Instance.
        /// </summary>
        public static CDatabaseManager GetInstance()
        {
            if (sm_oDatabaseManager == null)
            {
                CDatabaseManager oDatabaseManager = new CDatabaseManager();
                oDatabaseManager.Initialize();
                sm_oDatabaseManager = oDatabaseManager;
            }
            return sm_oDatabaseManager;
        }

        /// <summary>
        /// Load the schema, then the rows of the data file when it exists.
        /// </summary>
        internal void Initialize()
        {
            using (Stream oSchema = typeof(CDatabaseManager).Assembly.GetManifestResourceStream("BRATEZA.DataBaseManager.xsd"))
            {
                m_oDataSet.ReadXmlSchema(oSchema);
            }
            m_sDataFile = CGlobalSettings.GetFolderValue(FolderType.eDatabase) + "\\RPSData.xml";
            if (File.Exists(m_sDataFile))
            {
                m_oDataSet.ReadXml(m_sDataFile, XmlReadMode.IgnoreSchema);
            }
        }

        /// <summary>
        /// Get a copy of a table.
        /// </summary>
        public DataTable GetDataTable(TableType eTableType)
        {
            return GetTable(eTableType).Copy();
        }

        /// <summary>
        /// Get a copy of the rows of a table that meet a condition.
        /// </summary>
        public DataTable GetDataTable(TableType eTableType, ConditionType eConditionType, string sValue)
        {
            DataTable oTable = GetTable(eTableType);
            DataTable oResult = oTable.Clone();
            if (eConditionType == ConditionType.OPERATORGUID)
            {
                foreach (DataRow oRow in oTable.Rows)
                {
                    if (sValue.Equals(oRow["OperatorGUID"]))
                    {
                        oResult.ImportRow(oRow);
                    }
                }
            }
            else
            {
                DataRow[] poRows = oTable.Select("", "CreateDate ASC");
                int iCount = Math.Min(int.Parse(sValue), poRows.Length);
                for (int i = 0; i < iCount; i++)
                {
                    oResult.ImportRow(poRows[i]);
                }
            }
            return oResult;
        }

        /// <summary>
        /// Get the number of rows of a table.
        /// </summary>
        public int GetRowCount(TableType eTableType)
        {
            return GetTable(eTableType).Rows.Count;
        }

        /// <summary>
        /// Get a record: the activity log size from the registry, or the account with a GUID.
        /// </summary>
        public object GetRecord(DataType eDataType, object oKey)
        {
            if (eDataType == DataType.ActivityLogSize)
            {
                CActivityLogSize oActivityLogSize = CActivityLogSize.GetInstance();
                oActivityLogSize.ActivityLogSize = int.Parse(OpenSetupKey().GetValue("ActivityLogSize").ToString());
                return oActivityLogSize;
            }

            DataRow oRow = GetTable(eDataType).Rows.Find(oKey);
            if (oRow == null)
            {
                throw new NoRecordException("No " + eDataType.ToString() + " record for " + oKey.ToString());
            }
            CAccountData oAccountData = CAccountData.Create();
            oAccountData.LoadData(oRow);
            return oAccountData;
        }

        /// <summary>
        /// Save a record: the activity log size to the registry, or a row, updated where one has
        /// the same key and added otherwise.
        /// </summary>
        public void SetRecord(DataType eDataType, object oData)
        {
            if (eDataType == DataType.ActivityLogSize)
            {
                OpenSetupKey().SetValue("ActivityLogSize", oData.ToString());
                return;
            }

            CRowData oRowData = (CRowData)oData;
            DataTable oTable = GetTable(eDataType);
            object[] poKey = new object[oTable.PrimaryKey.Length];
            for (int i = 0; i < poKey.Length; i++)
            {
                poKey[i] = oRowData[oTable.PrimaryKey[i].ColumnName];
            }
            DataRow oRow = oTable.Rows.Find(poKey);
            if (oRow == null)
            {
                InsertRecord(eDataType, oData);
                return;
            }
            oRowData.SaveData(oRow);
            Save();
        }

        /// <summary>
        /// Add a row.
        /// </summary>
        public void InsertRecord(DataType eDataType, object oData)
        {
            DataTable oTable = GetTable(eDataType);
            DataRow oRow = oTable.NewRow();
            ((CRowData)oData).SaveData(oRow);
            oTable.Rows.Add(oRow);
            Save();
        }

        /// <summary>
        /// Delete the activity entries created at or before the first date of the list
        /// (MM/dd/yyyy HH:mm:ss.fff), to the millisecond.
        /// </summary>
        public void DeleteRecord(DataType eDataType, object oCriteria)
        {
            DateTime dCutoff = DateTime.ParseExact((string)((ArrayList)oCriteria)[0], "MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture);
            DataTable oTable = GetTable(eDataType);
            foreach (DataRow oRow in oTable.Select())
            {
                long lTicks = ((DateTime)oRow["CreateDate"]).Ticks;
                if (lTicks - lTicks % TimeSpan.TicksPerMillisecond <= dCutoff.Ticks)
                {
                    oRow.Delete();
                }
            }
            Save();
        }

        private DataTable GetTable(TableType eTableType)
        {
            return m_oDataSet.Tables[eTableType == TableType.ActivityLog ? "Activity" : eTableType.ToString()];
        }

        private DataTable GetTable(DataType eDataType)
        {
            switch (eDataType)
            {
                case DataType.Activity:
                case DataType.ActivityLog:
                    return m_oDataSet.Tables["Activity"];
                case DataType.DatalockSetting:
                    return m_oDataSet.Tables["Datalock"];
                case DataType.EncryptionKey:
                    return m_oDataSet.Tables["Encryption"];
                case DataType.Group_Modem:
                    return m_oDataSet.Tables["Panel_Types"];
                case DataType.OPERATOR_PROXYCREDENTIALS_DATA:
                    return m_oDataSet.Tables["Operator_PROXYCREDENTIALS_DATA"];
                case DataType.OPERATOR_WSREDENTIALS_DATA:
                    return m_oDataSet.Tables["OPERATOR_WEBSERVICESINFO"];
                case DataType.PROXYDETAILS_DATA:
                    return m_oDataSet.Tables["PROXYDATA"];
                default:
                    return m_oDataSet.Tables[eDataType.ToString()];
            }
        }

        private static RegistryKey OpenSetupKey()
        {
            return Registry.LocalMachine.OpenSubKey("SOFTWARE\\Ixdalin\\RPS\\Setup\\", true);
        }

        private void Save()
        {
            m_oDataSet.AcceptChanges();
            m_oDataSet.WriteXml(m_sDataFile);
        }
    }

    /// <summary>
    /// The translated strings of the Resource table.
    /// </summary>
    public class CResourceManger
    {
        private static CResourceManger sm_oResourceManger = null;
        private DataTable m_oResourceTable;

        private CResourceManger()
        {
            m_oResourceTable = CDatabaseManager.GetInstance().GetDataTable(TableType.Resource);
        }

        /// <summary>
        /// To Create Resource Manager Instance. If Instance Exist then return Instance.
        /// </summary>
        public static CResourceManger GetInstance()
        {
            if (sm_oResourceManger == null)
            {
                sm_oResourceManger = new CResourceManger();
            }
            return sm_oResourceManger;
        }

        /// <summary>
        /// Get the string of a resource, or the default when the Resource table has none.
        /// </summary>
        public string GetResourceString(string sResourceID, string sDefault)
        {
            DataRow oRow = m_oResourceTable.Rows.Find(sResourceID);
            return oRow == null ? sDefault : (string)oRow["ResourceString"];
        }
    }
}
