using System;
using System.Collections;
using System.Data;

namespace BRATEZA.DataStorage
{
    /// <summary>
    /// The values of one database row, keyed by column name.
    /// </summary>
    public class CRowData
    {
        private Hashtable m_oValues = new Hashtable();
        private bool m_bDirty = false;

        /// <summary>
        /// Copy every column of the row in. The data is clean afterwards.
        /// </summary>
        public void LoadData(DataRow oRow)
        {
            foreach (DataColumn oColumn in oRow.Table.Columns)
            {
                m_oValues[oColumn.ColumnName] = oRow.IsNull(oColumn) ? null : oRow[oColumn];
            }
            m_bDirty = false;
        }

        /// <summary>
        /// Copy the values into the columns of the row that have the same names.
        /// </summary>
        public void SaveData(DataRow oRow)
        {
            foreach (string sColumn in m_oValues.Keys)
            {
                if (oRow.Table.Columns.Contains(sColumn))
                {
                    oRow[sColumn] = m_oValues[sColumn] ?? DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Get or set the value of a column. Setting a different value makes the data dirty.
        /// </summary>
        public object this[string sColumn]
        {
            get
            {
                return m_oValues[sColumn];
            }
            set
            {
                if (!Equals(m_oValues[sColumn], value))
                {
                    m_oValues[sColumn] = value;
                    m_bDirty = true;
                }
            }
        }

        /// <summary>
        /// Get or set whether the data changed since it was loaded or saved.
        /// </summary>
        public bool Dirty
        {
            get
            {
                return m_bDirty;
            }
            set
            {
                m_bDirty = value;
            }
        }

        /// <summary>
        /// The names of the columns that hold a value.
        /// </summary>
        public ICollection Columns
        {
            get
            {
                return m_oValues.Keys;
            }
        }
    }

    /// <summary>
    /// An ActivityType row.
    /// </summary>
    public class CActivityType : CRowData
    {
        /// <summary>
        /// Whether an activity type is logged.
        /// </summary>
        public enum Category
        {
            Disabled = 0,
            Enabled = 1
        }

        public static CActivityType Create()
        {
            return new CActivityType();
        }

        public short ActivityTypeID
        {
            get { return (short)this["ActivityTypeID"]; }
        }

        public string Identifier
        {
            get { return (string)this["Identifier"]; }
        }

        public bool Root
        {
            get { return (bool)this["Root"]; }
        }

        public short RootNode
        {
            get { return (short)this["RootNode"]; }
        }

        public Category Status
        {
            get { return (Category)(int)this["Status"]; }
            set { this["Status"] = (int)value; }
        }
    }

    /// <summary>
    /// An Activity row: one activity log entry.
    /// </summary>
    public class CActivityData : CRowData
    {
        public static CActivityData Create()
        {
            return new CActivityData();
        }

        public string GUID
        {
            get { return (string)this["GUID"]; }
            set { this["GUID"] = value; }
        }

        public short ActivityTypeID
        {
            get { return (short)this["ActivityTypeID"]; }
            set { this["ActivityTypeID"] = value; }
        }

        public string Group
        {
            get { return (string)this["Group"]; }
            set { this["Group"] = value; }
        }

        public string Details
        {
            get { return (string)this["Details"]; }
            set { this["Details"] = value; }
        }

        public DateTime CreateDate
        {
            get { return (DateTime)this["CreateDate"]; }
            set { this["CreateDate"] = value; }
        }

        public string Category
        {
            get { return (string)this["Category"]; }
            set { this["Category"] = value; }
        }

        public string PanelName
        {
            get { return (string)this["PanelName"]; }
            set { this["PanelName"] = value; }
        }

        public string PanelType
        {
            get { return (string)this["PanelType"]; }
            set { this["PanelType"] = value; }
        }

        public string AccountNum
        {
            get { return (string)this["AccountNum"]; }
            set { this["AccountNum"] = value; }
        }
    }

    /// <summary>
    /// The number of entries the activity log keeps. Stored in the registry, not in a row.
    /// </summary>
    public class CActivityLogSize
    {
        private static CActivityLogSize sm_oActivityLogSize = null;
        private int m_iActivityLogSize;

        private CActivityLogSize()
        {
        }

        /// <summary>
        /// To Create Activity Log Size Instance. If Instance Exist then return Instance.
        /// </summary>
        public static CActivityLogSize GetInstance()
        {
            if (sm_oActivityLogSize == null)
            {
                sm_oActivityLogSize = new CActivityLogSize();
            }
            return sm_oActivityLogSize;
        }

        /// <summary>
        /// Get or set Activity Log size.
        /// </summary>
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
    }

    /// <summary>
    /// An Account row: a panel's account.
    /// </summary>
    public class CAccountData : CRowData
    {
        public static CAccountData Create()
        {
            return new CAccountData();
        }

        public string Name
        {
            get { return (string)this["Name"]; }
        }

        public string Type
        {
            get { return (string)this["Type"]; }
        }

        public string AccountID
        {
            get { return (string)this["AccountID"]; }
        }
    }

    /// <summary>
    /// A Datalock row.
    /// </summary>
    public class CDatalock : CRowData
    {
        public static CDatalock Create()
        {
            return new CDatalock();
        }

        public short ID
        {
            get { return (short)this["ID"]; }
        }
    }

    /// <summary>
    /// An Encryption row.
    /// </summary>
    public class CEncryptionData : CRowData
    {
        public static CEncryptionData Create()
        {
            return new CEncryptionData();
        }

        public short ID
        {
            get { return (short)this["ID"]; }
        }

        public int KeySize
        {
            get { return (int)this["KeySize"]; }
        }
    }

    /// <summary>
    /// An RSCDealerInfoTable row.
    /// </summary>
    public class CRSCDealerInfoData : CRowData
    {
        public static CRSCDealerInfoData Create()
        {
            return new CRSCDealerInfoData();
        }
    }

    /// <summary>
    /// A Panel_Types row with the modem settings of a panel type or group. A panel's GroupID
    /// comes from its ModemData row.
    /// </summary>
    public class CPanelModemData : CRowData
    {
        public static CPanelModemData Create()
        {
            return new CPanelModemData();
        }

        public short PanelTypeID
        {
            get { return (short)this["PanelTypeID"]; }
        }

        public string PanelTypeName
        {
            get { return (string)this["PanelTypeName"]; }
        }

        public int GroupID
        {
            get { return (int)this["GroupID"]; }
            set { this["GroupID"] = value; }
        }
    }

    /// <summary>
    /// A SecuritySettings row: the minimum level of a secured operation.
    /// </summary>
    public class CSecurity : CRowData
    {
        public static CSecurity Create()
        {
            return new CSecurity();
        }

        public short SecurityID
        {
            get { return (short)this["SecurityID"]; }
        }

        public string SecurityName
        {
            get { return (string)this["SecurityName"]; }
        }

        public int MinimumLevel
        {
            get { return (int)this["MinimumLevel"]; }
            set { this["MinimumLevel"] = value; }
        }
    }

    /// <summary>
    /// An Operator_PROXYCREDENTIALS_DATA row.
    /// </summary>
    public class COperatorProxyCredentialsData : CRowData
    {
        public static COperatorProxyCredentialsData Create()
        {
            return new COperatorProxyCredentialsData();
        }
    }

    /// <summary>
    /// The web services, in the order of the WEBSERVICESINFO rows.
    /// </summary>
    public enum WebserviceType
    {
        eCellular,
        eCBS
    }

    /// <summary>
    /// An OPERATOR_WEBSERVICESINFO row.
    /// </summary>
    public class COperatorWSCredentialsData : CRowData
    {
        public static COperatorWSCredentialsData Create()
        {
            return new COperatorWSCredentialsData();
        }

        public string OperatorGUID
        {
            get { return (string)this["OperatorGUID"]; }
            set { this["OperatorGUID"] = value; }
        }

        public int WebServiceType
        {
            get { return (int)this["WebServiceType"]; }
        }
    }

    /// <summary>
    /// A PROXYDATA row.
    /// </summary>
    public class CProxyData : CRowData
    {
        public static CProxyData Create()
        {
            return new CProxyData();
        }
    }

    /// <summary>
    /// A WEBSERVICESINFO row.
    /// </summary>
    public class CWebServicesData : CRowData
    {
        public static CWebServicesData Create()
        {
            return new CWebServicesData();
        }
    }

    /// <summary>
    /// A VPN connection entry of the cloud settings file.
    /// </summary>
    public class CVPNData : CRowData
    {
        /// <summary>
        /// What UpdateData does with the entry: eInsert creates it, eConnect is an existing one.
        /// </summary>
        public enum OperationType
        {
            eConnect,
            eInsert
        }

        private OperationType m_eOType = OperationType.eConnect;

        public static CVPNData Create()
        {
            return new CVPNData();
        }

        public string VPNID
        {
            get { return (string)this["VPNID"]; }
        }

        public string VPNConnectionName
        {
            get { return (string)this["VPNConnectionName"]; }
            set { this["VPNConnectionName"] = value; }
        }

        public OperationType OType
        {
            get
            {
                return m_eOType;
            }
            set
            {
                m_eOType = value;
            }
        }
    }
}
