/*
 * Holds one mandate's client, bank and exchange details as settable properties and can load them
 * from the database. The two-argument constructor runs a stored procedure for a mandate sequence
 * number through GetMandateDetails. When the result has at least one row, SetMandateDetails copies
 * the first row into the fields and marks the object as retrieved. The parameterless constructor
 * only sets defaults, and callers fill the properties themselves.
 */
namespace LORVETRO.MutualFundBL
{
    #region Generic Imports
    using LORVETRO.GenericBL;
    using Microsoft.Practices.EnterpriseLibrary.Data;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using LORVETRO.TradingBL;
    #endregion

    /// <summary>
    /// IsDetailsRetrieved has no setter and becomes true only when SetMandateDetails reads a row,
    /// so callers can tell a loaded mandate from one left at its defaults.
    /// </summary>
    public class MandateDetails
    {
        #region Private Variables

        private string strUserId = string.Empty;

        private string strGroupId = string.Empty;

        private string strAdminId = string.Empty;

        private string strClientWAUserId = string.Empty;

        private string strAdminWAUserId = string.Empty;

        private string strMandateSeqNo = string.Empty;

        private string strMandateId = string.Empty;

        private string strBankAccountNo = string.Empty;

        private string strBankId = string.Empty;

        private string strBankAccountType = string.Empty;

        private string strIFSCCode = string.Empty;

        private string strMICRCode = string.Empty;

        private string strUserCode = string.Empty;

        private string strRemarks = string.Empty;

        private string strStartingDate = string.Empty;

        private string strPGRefNo = string.Empty;

        private string strClientIPAddress = string.Empty;

        private string strServerIPAddress = string.Empty;

        private string strEndDate = string.Empty;

        private string strMandateMode = string.Empty;

        private double dblAmount;

        private double dblOldAmount;

        private double dblPrice;

        private int intExchangeCode;

        private int intIndexToken;

        private int intAutoFundAllocation;

        private string strExchMandateDate;

        private bool bIsExistingUser;

        private char chMandateType;

        private bool bDetailsRetrieved;

        /// <summary>
        /// Starts as null, but both constructors set "ACCEPTED"; a loaded row replaces it with the
        /// stored status.
        /// </summary>
        private string strMandateStatus;

        private string sManagerSessionId = string.Empty;

        private string sClientAccountCode = string.Empty;

        private string sManagerIP = string.Empty;
        #endregion

        #region Public Variables

        private bool bKYC;
        private string strOrderType;
        private string strLastUpdateTime;
        private int intMFTransactionID;
        private bool bMFD;
        private int intEntryTime;
        private int intTimestamp;

        public string UserId { get => strUserId; set => strUserId = value; }
        public string IFSCCode { get => strIFSCCode; set => strIFSCCode = value; }
        public string MICRCode { get => strMICRCode; set => strMICRCode = value; }
        public string MandateSeqNo { get => strMandateSeqNo; set => strMandateSeqNo = value; }
        public string MandateMode { get => strMandateMode; set => strMandateMode = value; }
        public string ExchMandateDate { get => strExchMandateDate; set => strExchMandateDate = value; }
        public string GroupId { get => strGroupId; set => strGroupId = value; }
        public string AdminId { get => strAdminId; set => strAdminId = value; }
        public string ClientWAUserId { get => strClientWAUserId; set => strClientWAUserId = value; }
        public string AdminWAUserId { get => strAdminWAUserId; set => strAdminWAUserId = value; }
        public double Amount { get => dblAmount; set => dblAmount = value; }
        public double OldAmount { get => dblOldAmount; set => dblOldAmount = value; }
        public string BankAccountType { get => strBankAccountType; set => strBankAccountType = value; }
        public double Price { get => dblPrice; set => dblPrice = value; }
        public char MandateType { get => chMandateType; set => chMandateType = value; }
        public string StartDate { get => strStartingDate; set => strStartingDate = value; }
        public string EndDate { get => strEndDate; set => strEndDate = value; }
        public bool IsExistingUser { get => bIsExistingUser; set => bIsExistingUser = value; }
        public string MandateStatus { get => strMandateStatus; set => strMandateStatus = value; }
        public string PGRefNo { get => strPGRefNo; set => strPGRefNo = value; }
        public bool IsDetailsRetrieved { get => bDetailsRetrieved; }
        public string BankAccountNo { get => strBankAccountNo; set => strBankAccountNo = value; }
        public string BankId { get => strBankId; set => strBankId = value; }
        public string UserCode { get => strUserCode; set => strUserCode = value; }
        public int ExchangeCode { get => intExchangeCode; set => intExchangeCode = value; }
        public bool KYC { get => bKYC; set => bKYC = value; }
        public bool IsMFD { get => bMFD; set => bMFD = value; }
        public string Remarks { get => strRemarks; set => strRemarks = value; }
        public string LastUpdateTime { get => strLastUpdateTime; set => strLastUpdateTime = value; }
        public string ClientIPAddress { get => strClientIPAddress; set => strClientIPAddress = value; }
        public string ServerIPAddress { get => strServerIPAddress; set => strServerIPAddress = value; }
        public int AutoFundAllocation { get => intAutoFundAllocation; set => intAutoFundAllocation = value; }
        public int IndexToken { get => intIndexToken; set => intIndexToken = value; }
        public string OrderType { get => strOrderType; set => strOrderType = value; }
        public int MFMandateTranID { get => intMFTransactionID; set => intMFTransactionID = value; }
        public string MandateId { get => strMandateId; set => strMandateId = value; }

        #endregion

        #region WA Variables

        public string ExchOrderNo { get; set; }

        public string ClientCode { set; get; }

        /// <summary>
        /// Null by default, unlike the backing strings above, which start empty.
        /// </summary>
        public string TransPollingRefNo { set; get; } = null;

        public int MessageCode { set; get; }

        public int Timestamp { get => intTimestamp; set => intTimestamp = value; }

        public int EntryTime { get => intEntryTime; set => intEntryTime = value; }

        /// <summary>
        /// Defaults to 0; loading a mandate replaces it with the stored channel number.
        /// </summary>
        public int MandateChannel { set; get; } = 0;

        public string ManagerSessionId { get => sManagerSessionId; set => sManagerSessionId = value; }

        public string ClientAccountCode { get => sClientAccountCode; set => sClientAccountCode = value; }

        public string ManagerIP { get => sManagerIP; set => sManagerIP = value; }
        #endregion

        #region Constructor 

        /// <summary>
        /// Sets only defaults: status "ACCEPTED" and channel 0. The other fields keep their initial
        /// values, and IsDetailsRetrieved stays false.
        /// </summary>
        public MandateDetails()
        {
            strMandateStatus = "ACCEPTED";
            MandateChannel = 0;
        }
        /// <summary>
        /// Database errors from GetMandateDetails are not caught here and reach the caller of the
        /// constructor. The status is set to "ACCEPTED" before the row is applied, so a missing row
        /// leaves that default and a found row overwrites it.
        /// </summary>
        public MandateDetails(string strMandateSeqNo, string strMFConnectionString)
        {
            GenericResponse objGenRes = GetMandateDetails(strMandateSeqNo, strMFConnectionString);
            strMandateStatus = "ACCEPTED";
            // A dataset with no tables, or with an empty first table, leaves the object at its
            // defaults with IsDetailsRetrieved false.
            if (objGenRes.ResponseStatus)
            {
                if (objGenRes.ResponseDataset != null && objGenRes.ResponseDataset.Tables.Count > 0)
                {
                    if (objGenRes.ResponseDataset.Tables[0].Rows.Count > 0)
                    {
                        SetMandateDetails(objGenRes.ResponseDataset.Tables[0]);
                    }
                }
            }
        }

        /// <summary>
        /// Get the Mandate Details for the mandate id
        /// </summary>
        public static GenericResponse GetMandateDetails(string strMandateSeqNo, string strMFConnectionString)
        {
            GenericResponse objGenRes = new GenericResponse();

            Database db = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            // The sequence number is the only bound parameter; the ten empty-string literals fill
            // the procedure's remaining parameters by position.
            SqlCommand cmd = new SqlCommand("exec stp_MFGetMandateDetails @MandateSeqNo,'','','','','','','','','',''");
            // A null sequence number is sent as DBNull.Value, that is, SQL NULL.
            cmd.Parameters.AddWithValue("@MandateSeqNo", (object)strMandateSeqNo ?? DBNull.Value);
            objGenRes.ResponseDataset = db.ExecuteDataSet(cmd);

            // ResponseStatus reports only whether a DataSet came back. A dataset with zero rows
            // still gives true, so callers must check the tables and rows themselves, as the
            // constructor does.
            if (objGenRes.ResponseDataset == null)
            {
                objGenRes.ResponseStatus = false;
            }
            else
            {
                objGenRes.ResponseStatus = true;
            }
            return objGenRes;
        }

        /// <summary>
        /// Set the Mandate details
        /// </summary>
        /// <param name="dtMandateDetails"></param>
        private void SetMandateDetails(DataTable dtMandateDetails)
        {
            // Only the first row is read; any further rows are ignored.
            if (dtMandateDetails != null)
            {
                if (dtMandateDetails.Rows.Count > 0)
                {
                    // String columns go through ToString and Trim, so a DBNull value becomes an
                    // empty string rather than null.
                    strMandateSeqNo = dtMandateDetails.Rows[0]["nId"].ToString().Trim();
                    strUserId = dtMandateDetails.Rows[0]["sClientID"].ToString().Trim();
                    strGroupId = dtMandateDetails.Rows[0]["sLoginGroupId"].ToString().Trim();
                    dblAmount = Convert.ToDouble(dtMandateDetails.Rows[0]["nAmount"]);
                    strPGRefNo = dtMandateDetails.Rows[0]["sPGRefNo"].ToString().Trim();
                    // The status is the only string copied without Trim, so any padding from the
                    // database is kept.
                    strMandateStatus = dtMandateDetails.Rows[0]["sStatus"].ToString();
                    strRemarks = dtMandateDetails.Rows[0]["sBSERemarks"].ToString().Trim();
                    MandateChannel = Convert.ToInt32(dtMandateDetails.Rows[0]["nMandateChannel"]);
                    strIFSCCode = dtMandateDetails.Rows[0]["sIFSCCode"].ToString().Trim();
                    strMICRCode = dtMandateDetails.Rows[0]["sMICRCode"].ToString().Trim();
                    strBankAccountNo = dtMandateDetails.Rows[0]["sAccountNo"].ToString().Trim();
                    // Dates are kept as text; if the column holds a DateTime, ToString formats it
                    // with the current culture.
                    strStartingDate = dtMandateDetails.Rows[0]["dtStartDate"].ToString().Trim();
                    strEndDate = dtMandateDetails.Rows[0]["dtEndDate"].ToString().Trim();
                    strMandateId = dtMandateDetails.Rows[0]["sMandateId"].ToString().Trim();
                    ClientCode = dtMandateDetails.Rows[0]["sBSEUCC"].ToString().Trim();
                    // Convert.ToChar on a string needs exactly one character; an empty or longer
                    // value throws FormatException.
                    chMandateType = Convert.ToChar(dtMandateDetails.Rows[0]["sMandateType"]);
                    strBankAccountType = dtMandateDetails.Rows[0]["sAccountType"].ToString().Trim();
                    // For a numeric column, any nonzero value gives true and 0 gives false.
                    bMFD = Convert.ToBoolean(dtMandateDetails.Rows[0]["nBSEUCCMode"]);

                    // Set last, so it becomes true only after every column above has been read and
                    // converted.
                    bDetailsRetrieved = true;
                }
            }
        }
        #endregion
    }
}
