/*
 * Holds one imported mutual fund transaction row as text fields, then checks it and saves it
 * against existing orders in the database. AssignValues fills the fields from a data row through a
 * map of column names to positions. ProcessData turns the registrar's transaction type, dates and
 * amount into the forms used later. ValidateTransactionDetails checks the row and then looks up
 * either its order or its dividend or maturity data, and InsertTransactionDetails writes it
 * through stp_MFImportTransaction. The methods share the instance fields: validation rewrites the
 * type, user transaction number, AMC and product codes, user, group, base transaction number and
 * scheme code, and the insert sends those rewritten values, while ClearFields resets most fields
 * so the instance can carry the next row.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Collections;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;
namespace LORVETRO.MutualFundBL
{
    public class ImportTransaction
    {
        /// <summary>
        /// Filled from AMC_CODE. Once an order matches, it is overwritten with the order's AMC code
        /// before the folio check runs. ClearFields does not reset it.
        /// </summary>
        private string strAMCCode;
        private string strFolioNo;
        /// <summary>
        /// Filled from PRODCODE. Once an order matches, it is replaced by the order's scheme code.
        /// It is also sent as the scheme code to the dividend and maturity checks.
        /// </summary>
        private string strProductCode;
        /// <summary>
        /// Holds the SCHEME column from the file, while strSchemeName holds the name returned by
        /// the database.
        /// </summary>
        private string strProductName;
        private string strInvestorName;
        /// <summary>
        /// Starts as the registrar's code and is mapped by ProcessData. Validation may then rewrite
        /// it to "SIP", "SWP" or "FMP", and InsertTransactionDetails may map it again. The final
        /// value decides whether the insert fills the purchase or the other columns.
        /// </summary>
        private string strTransactionType;
        private string strTransactionNo;
        /// <summary>
        /// Stays empty until validation copies the matched order's base sequence number. It is then
        /// sent with the insert.
        /// </summary>
        private string strBaseTransactionNo = string.Empty;
        private string strTransactionMode;
        private string strTransactionStatus;
        private string strUserCode;
        /// <summary>
        /// Key for the order lookup and the first value sent to stp_MFImportTransaction. Validation
        /// may replace it with the matched order's sequence number.
        /// </summary>
        private string strUserTransactionNo;
        /// <summary>
        /// This field and the next are not filled by AssignValues. They are set through their
        /// properties and emptied by ClearFields.
        /// </summary>
        private string strSwitchInUserTransactionNo;
        private string strSTPInUserTransactionNo;
        /// <summary>
        /// Value date from TRADDATE. ProcessData converts it together with the posted and report
        /// dates before the insert.
        /// </summary>
        private string strValueDate;
        private string strPostedDate;
        /// <summary>
        /// Price, amount and units are validated as text first. Units and amount are parsed again
        /// only when they are compared with the matched order.
        /// </summary>
        private string strPrice;
        private string strAmount;
        private string strUnits;
        private string strBrokerCode;
        private string strSubBrokerCode;
        /// <summary>
        /// Percentage from BROKPERC, exposed through the BrokerPect property. ClearFields sets it
        /// and the commission to "0" rather than to empty text.
        /// </summary>
        private string strBrokerPercent;
        private string strBrokerComm;
        private string strAltFolio;
        private string strReportDate;
        /// <summary>
        /// The fields from here start as empty text. Most fields above start as null until they are
        /// assigned.
        /// </summary>
        private string strReportTime = "";
        private string strSubTransactionType = "";
        private string strApplicationNo = "";
        private string strTransactionNature = "";
        private string strBasicTds = "";
        private string strTotalTds = "";
        /// <summary>
        /// Filled from the COMPUTE_00 column.
        /// </summary>
        private string strForm15th = "";
        private string strMicrNo = "";
        private string strRemark = "";
        private string strSWflag = "";
        private string strSTT = "";
        private string strTaxStatus = "";
        private string strReinvestFlag = "";
        private string strOldFolio = "";
        private string strAltBroker = "";
        private string strDummy1 = "";
        private string strDummy2 = "";
        private string strDummy3 = "";
        /// <summary>
        /// Has no initial value and is not filled by AssignValues. It is set through AdminId and
        /// sent with the insert.
        /// </summary>
        private string strAdminId;       
        private string strSequenceNo = "";
        private string strLocation = "";
        private string strSchemeType = "";
        private string strEntryLoad = "";
        private string strSCANRefNo = "";
        private string strInvestorPAN = "";
        private string strInvestorMIN = "";
        /// <summary>
        /// The holding and bank fields get values here only through their properties and are
        /// emptied by ClearFields. InsertTransactionDetails sends none of them.
        /// </summary>
        private string strHoldingMode = string.Empty;
        private string strBankName = string.Empty;
        private string strBranchName = string.Empty;
        private string strBankCity = string.Empty;
        private string strAccountNo = string.Empty;
        private string strAccountType = string.Empty;
        private string strBankId = string.Empty;
        /// <summary>
        /// Set from the dividend check's third table or from the matched order. ClearFields does
        /// not reset it.
        /// </summary>
        private string strGroupId = string.Empty;
        /// <summary>
        /// Stays empty unless a dividend row returns status "1" or a redemption passes the maturity
        /// check. In those cases it holds the scheme code from the first result table, and it is
        /// sent as the last insert argument.
        /// </summary>
        private string strSchemeCode = string.Empty;
        /// <summary>
        /// These eight fields are filled by AssignValues and have no properties. No other method
        /// shown reads them, and ClearFields leaves them as they are.
        /// </summary>
        private string TargSrcScheme = "";
        private string TrxnTypeFlag = "";
        private string TICOBTrxnType = "";
        private string TICOBTrxnNo = "";
        private string TICOBPostedDate = "";
        private string DPID = "";
        private string TrxnCharges = "";
        private string EligibAmt = "";
        /// <summary>
        /// Set to 3 just before each insert.
        /// </summary>
        private int intOrderStatus;
        /// <summary>
        /// Set from the dividend check's third table or from the matched order.
        /// </summary>
        private string strSchemeName = string.Empty;
        /// <summary>
        /// This field and the two below are copied from the matched order after the order lookup.
        /// </summary>
        private string strTargetSchemeName = string.Empty;
        private string strAMCName = string.Empty;
        private string strNAV = string.Empty;

        public string AMCCode
        {
            get { return this.strAMCCode; }
            set { this.strAMCCode = value; }
        }

        public string FolioNo
        {
            get { return this.strFolioNo; }
            set { this.strFolioNo = value; }
        }

        public string ProductCode
        {
            get { return this.strProductCode; }
            set { this.strProductCode = value; }
        }

        public string ProductName
        {
            get { return this.strProductName; }
            set { this.strProductName = value; }
        }

        public string InvestorName
        {
            get { return this.strInvestorName; }
            set { this.strInvestorName = value; }
        }

        /// <summary>
        /// Returns the current code, which may already have been rewritten by ProcessData,
        /// validation or the insert rather than being the raw file value.
        /// </summary>
        public string TransactionType
        {
            get { return this.strTransactionType; }
            set { this.strTransactionType = value; }
        }

        public string TransactionNo
        {
            get { return this.strTransactionNo; }
            set { this.strTransactionNo = value; }
        }

        public string BaseTransactionNo
        {
            get { return this.strBaseTransactionNo; }
            set { this.strBaseTransactionNo = value; }

        }

        public string TransactionMode
        {
            get { return this.strTransactionMode; }
            set { this.strTransactionMode = value; }
        }

        public string TransactionStatus
        {
            get { return this.strTransactionStatus; }
            set { this.strTransactionStatus = value; }
        }

        /// <summary>
        /// After validation this holds the user id from the order or the dividend data, in place of
        /// the USERCODE column.
        /// </summary>
        public string UserCode
        {
            get { return this.strUserCode; }
            set { this.strUserCode = value; }
        }

        /// <summary>
        /// After validation this may hold the matched order's sequence number instead of the value
        /// from the file.
        /// </summary>
        public string UserTransactionNo
        {
            get { return this.strUserTransactionNo; }
            set { this.strUserTransactionNo = value; }
        }

        public string SwitchInUserTransactionNo
        {
            get { return this.strSwitchInUserTransactionNo; }
            set { this.strSwitchInUserTransactionNo = value;}
        }

        public string STPInUserTransactionNo
        {
            get { return this.strSTPInUserTransactionNo; }
            set { this.strSTPInUserTransactionNo = value; }
        }

        public string ValueDate
        {
            get { return this.strValueDate; }
            set { this.strValueDate = value; }
        }

        public string PostedDate
        {
            get { return this.strPostedDate; }
            set { this.strPostedDate = value; }
        }

        public string BrokerCode
        {
            
            get { return this.strBrokerCode; }
            set { this.strBrokerCode = value; }
        }

        public string Units
        {
            get  { return this.strUnits;  }
            set  { this.strUnits = value;  }
        }

        public string Price
        {
            get { return this.strPrice; }
            set { this.strPrice = value; }
        }

        public string Amount
        {
            get { return this.strAmount; }
            set { this.strAmount = value; }
        }

        public string SubBrokerCode
        {
            get { return this.strSubBrokerCode; }
            set { this.strSubBrokerCode = value; }
        }

        public string BrokerComm
        {
            get { return this.strBrokerComm; }
            set { this.strBrokerComm = value; }
        }

        /// <summary>
        /// Reads and writes strBrokerPercent.
        /// </summary>
        public string BrokerPect
        {
            get { return this.strBrokerPercent; }
            set { this.strBrokerPercent = value; }
        }

        public string AltFolio
        {
            get { return this.strAltFolio; }
            set { this.strAltFolio = value; }
        }

        public string ReportDate
        {
            get { return this.strReportDate; }
            set { this.strReportDate = value; }
        }

        public string ReportTime
        {
            get { return this.strReportTime; }
            set { this.strReportTime = value; }
        }

        public string SubTransactionType
        {
            get { return this.strSubTransactionType; }
            set { this.strSubTransactionType = value; }
        }

        public string ApplicationNo
        {
            get { return this.strApplicationNo; }
            set { this.strApplicationNo = value; }
        }

        public string TransactionNature
        {
            get { return this.strTransactionNature; }
            set { this.strTransactionNature = value; }
        }

        public string BasicTds
        {
            get { return this.strBasicTds; }
            set { this.strBasicTds = value; }
        }

        public string TotalTds
        {
            get { return this.strTotalTds; }
            set { this.strTotalTds = value; }
        }

        public string Form15th
        {
            get { return this.strForm15th; }
            set { this.strForm15th = value; }
        }

        public string MicrNo
        {
            get { return this.strMicrNo; }
            set { this.strMicrNo = value; }
        }

        public string Remark
        {
            get { return this.strRemark; }
            set { this.strRemark = value; }
        }

        public string Swflag
        {
            get { return this.strSWflag; }
            set { this.strSWflag = value; }
        }

        public string STT
        {
            get { return this.strSTT; }
            set { this.strSTT = value; }
        }

        public string ReinvestFlag
        {
            get { return this.strReinvestFlag; }
            set { this.strReinvestFlag = value; }

        }

        public string TaxStatus
        {
            get { return this.strTaxStatus; }
            set { this.strTaxStatus = value; }
        }

        /// <summary>
        /// ClearFields empties this value. When an instance is reused, it must be set after
        /// clearing for the insert to send it.
        /// </summary>
        public string AdminId
        {
            get { return this.strAdminId; }
            set { this.strAdminId = value; }
        }

        public string OldFolio
        {
            get { return this.strOldFolio; }
            set { this.strOldFolio = value; }
        }

        public string AltBroker
        {
            get { return this.strAltBroker; }
            set { this.strAltBroker = value; }
        }

        public string Dummy1
        {
            get { return this.strDummy1; }
            set { this.strDummy1 = value; }
        }

        public string Dummy2
        {
            get { return this.strDummy2; }
            set { this.strDummy2 = value; }
        }
        public string Dummy3
        {
            get { return this.strDummy3; }
            set { this.strDummy3 = value; }
        }

        public string SequenceNo
        {
            get { return this.strSequenceNo; }
            set { this.strSequenceNo = value; }
        }

        public string Location
        {
            get { return this.strLocation; }
            set { this.strLocation = value; }
        }

        public string SchemeType
        {
            get { return this.strSchemeType; }
            set { this.strSchemeType = value; }
        }

        public string EntryLoad
        {
            get { return this.strEntryLoad; }
            set { this.strEntryLoad = value; }
        }

        public string SCANRefNo
        {
            get { return this.strSCANRefNo; }
            set { this.strSCANRefNo = value; }
        }

        public string InvestorPAN
        {
            get { return this.strInvestorPAN; }
            set { this.strInvestorPAN = value; }
        }

        public string InvestorMIN
        {
            get { return this.strInvestorMIN; }
            set { this.strInvestorMIN = value; }
        }

        public string BankId
        {
            get { return this.strBankId; }
            set { this.strBankId = value; }
        }

        public string BankName
        {
            get { return this.strBankName; }
            set { this.strBankName = value; }
        }

        public string BranchName
        {
            get { return this.strBranchName; }
            set { this.strBranchName = value; }
        }

        public string BankCity
        {
            get { return this.strBankCity; }
            set { this.strBankCity = value; }
        }

        public string AccountNo
        {
            get { return this.strAccountNo; }
            set { this.strAccountNo = value; }
        }

        public string AccountType
        {
            get { return this.strAccountType; }
            set { this.strAccountType = value; }
        }

        public string HoldingMode
        {
            get { return this.strHoldingMode; }
            set { this.strHoldingMode = value; }
        }
        
        public string SchemeName
        {
            get { return this.strSchemeName; }
            set { this.strSchemeName = value; }
        }

        public string TargetSchemeName
        {
            get { return this.strTargetSchemeName; }
            set { this.strTargetSchemeName = value; }
        }
        
        /// <summary>
        /// No column feeds this property in AssignValues. It gets a value only from validation or
        /// from this setter.
        /// </summary>
        public string GroupId
        {
            get { return this.strGroupId; }
            set { this.strGroupId = value; }
        }

        public string AMCName
        {
            get { return this.strAMCName; }
            set { this.strAMCName = value; }
        }

        public string NAV
        {
            get { return this.strNAV; }
            set { this.strNAV = value; }
        }

        /// <summary>
        /// This function assigns the values whose indexes are exactly same as the column name.
        /// If you want to assign some values which are not same as the column name then, 
        /// you have to do mannualy
        /// </summary>
        public void AssignValues(DataRow drTransactionDetails, Hashtable htColumnIndexes)
        {
            // A null row, a null map or an empty map leaves every field unchanged. Keys missing
            // from the map become 0 through Convert.ToInt32, so those fields read column 0.
            if (drTransactionDetails != null && htColumnIndexes != null && htColumnIndexes.Count > 0)
            {
                // Each line takes a position from the map and reads that column of the row through
                // GetColumnValue. A map value that is text without a whole number makes
                // Convert.ToInt32 throw a FormatException. AssignValues never sets the admin id,
                // base transaction number, bank fields, group id or scheme code.
                strAMCCode = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["AMC_CODE"]));
                strFolioNo = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["FOLIO_NO"]));
                strProductCode = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["PRODCODE"]));
                // The SCHEME column fills the product name, not strSchemeName.
                strProductName = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["SCHEME"]));
                strInvestorName = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["INV_NAME"]));
                strTransactionType = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TRXNTYPE"]));
                strTransactionNo = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TRXNNO"]));
                strTransactionMode = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TRXNMODE"]));
                strTransactionStatus = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TRXNSTAT"]));
                strUserCode = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["USERCODE"]));
                strUserTransactionNo = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["USRTRXNO"]));
                // The trade date column becomes the value date.
                strValueDate = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TRADDATE"]));
                strPostedDate = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["POSTDATE"]));
                strPrice = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["PURPRICE"]));
                strAmount = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["AMOUNT"]));
                strUnits = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["UNITS"]));
                strBrokerCode = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["BROKCODE"]));
                strSubBrokerCode = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["SUBBROK"]));
                strBrokerPercent = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["BROKPERC"]));
                strBrokerComm = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["BROKCOMM"]));
                strAltFolio = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["ALTFOLIO"]));
                strReportDate = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["REP_DATE"]));
                strReportTime = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TIME"]));
                strSubTransactionType = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TRXNSUBTYP"]));
                strApplicationNo = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["APPLICATIO"]));
                strTransactionNature = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TRXN_NATUR"]));
                // TAX fills the basic TDS and TOTAL_TAX fills the total TDS. ClearFields resets
                // both to "0".
                strBasicTds = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TAX"]));
                strTotalTds = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TOTAL_TAX"]));
                strForm15th = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["COMPUTE_00"]));
                strMicrNo = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["MICR_NO"]));
                strRemark = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["REMARKS"]));
                // A Hashtable built with its default comparer matches keys case sensitively. The
                // map must therefore hold this key in lower case, as written here.
                strSWflag = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["swflag"]));
                strSTT = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["STT"]));
                strReinvestFlag = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["REINVEST_FLAG"]));
                strOldFolio = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["OLD_FOLIO"]));
                strAltBroker = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["ALT_BROKER"]));
                strDummy1 = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["DUMMY1"]));
                strDummy2 = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["DUMMY2"]));
                strDummy3 = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["DUMMY3"]));
                strTaxStatus = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TAX_STATUS"]));
                strSequenceNo = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["SEQUENCENO"]));
                strLocation = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["LOCATION"]));
                strSchemeType = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["SCHEMETYPE"]));
                strEntryLoad = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["ENTRYLOAD"]));
                strSCANRefNo = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["SCANREFNO"]));
                strInvestorPAN = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["INVESTORPAN"]));
                strInvestorMIN = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["INVESTORMIN"]));
                // From here on, values go into fields that have no properties.
                TargSrcScheme = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TARGSRCSCHEME"]));
                TrxnTypeFlag = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TRXNTYPEFLAG"]));
                TICOBTrxnType = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TICOBTRXNTYPE"]));
                TICOBTrxnNo = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TICOBTRXNNO"]));
                TICOBPostedDate = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TICOBPOSTEDDATE"]));
                DPID = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["DPID"]));
                TrxnCharges = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["TRXNCHARGES"]));
                EligibAmt = MFCommonMethods.GetColumnValue(drTransactionDetails, Convert.ToInt32(htColumnIndexes["ELIGIBAMT"]));
            }
        }

        /// <summary>
        /// This method is to clear all the values of the members
        /// </summary>
        public void ClearFields()
        {
            // Broker percent, commission and both TDS fields are reset to "0" and the others to
            // empty text. Fields not listed, such as strAMCCode, strGroupId and strSchemeCode,
            // keep whatever they held.
            strFolioNo = string.Empty;
            strProductCode = string.Empty;
            strProductName = string.Empty;
            strInvestorName = string.Empty;
            strTransactionType = string.Empty;
            strTransactionNo = string.Empty;
            strTransactionMode = string.Empty;
            strTransactionStatus = string.Empty;
            strUserCode = string.Empty;
            strUserTransactionNo = string.Empty;
            strSwitchInUserTransactionNo = string.Empty;
            strSTPInUserTransactionNo = string.Empty;
            strBaseTransactionNo = string.Empty;
            strValueDate = string.Empty;
            strPostedDate = string.Empty;
            strPrice = string.Empty;
            strAmount = string.Empty;
            strUnits = string.Empty;
            strBrokerCode = string.Empty;
            strSubBrokerCode = string.Empty;
            strBrokerPercent = "0";
            strBrokerComm = "0";
            strAltFolio = string.Empty;
            strReportDate = string.Empty;
            strReportTime = string.Empty;
            strSubTransactionType = string.Empty;
            strApplicationNo = string.Empty;
            strTransactionNature = string.Empty;
            strBasicTds = "0";
            strTotalTds = "0";
            strForm15th = string.Empty;
            strMicrNo = string.Empty;
            strRemark = string.Empty;
            strSWflag = string.Empty;
            strSTT = string.Empty;
            strTaxStatus = string.Empty;
            strReinvestFlag = string.Empty;
            strOldFolio = string.Empty;
            strAltBroker = string.Empty;
            strDummy1 = string.Empty;
            strDummy2 = string.Empty;
            strDummy3 = string.Empty;
            strAdminId = string.Empty;
            strSequenceNo = string.Empty;
            strLocation = string.Empty;
            strSchemeType = string.Empty;
            strEntryLoad = string.Empty;
            strSCANRefNo = string.Empty;
            strInvestorPAN = string.Empty;
            strInvestorMIN = string.Empty;
            strHoldingMode = string.Empty;
            strBankName = string.Empty;
            strBranchName = string.Empty;
            strBankCity = string.Empty;
            strAccountNo = string.Empty;
            strAccountType = string.Empty;
            strBankId = string.Empty;
            strSchemeName = string.Empty;
        }

        /// <summary>
        /// This method is used to validate row wise transaction details
        /// </summary>
        public bool ValidateTransactionDetails(string strRTAFormat, string strFileTransactionType, string strTimeStamp, string strMFConnectionString, GenericResponse objImportTransaction)
        {
            // blnValidRecord is the result. The other two flags record whether the folio and the
            // file type passed, so that the folio check and the type comparison against the order
            // run only in that case.
            bool blnValidRecord = true;
            bool blnValidFolio = false;
            bool blnValidTransactionType = false;
            // This flag decides whether the database checks below run.
            bool mblnFeederEligible = true;
            // Holds the response of the dividend check or the maturity check. At most one of the
            // two runs per call.
            GenericResponse objValDiv = null;

            // Messages for this row gather here. They are written in one block only if the row is
            // rejected.
            StringBuilder sbError = new StringBuilder();

            // The row number shown is whatever TotalRecords holds at the time of the call.
            sbError.Append("\r\n====== FOR ROW : " + objImportTransaction.TotalRecords + " and User Transaction No : " + strUserTransactionNo + " ========");

            // A missing user transaction number is written to the log at once rather than added to
            // this row's message block.
            if (string.IsNullOrEmpty(strUserTransactionNo))
            {
                ErrorLog.WriteUploadFileLog(strTimeStamp, MsgManager.GetMsgCodeValue("WAMF219"));
                blnValidRecord = false;
                mblnFeederEligible = false;
            }

            if (string.IsNullOrEmpty(strAMCCode))
            {
                sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF220"));
                blnValidRecord = false;
                mblnFeederEligible = false;
            }

            // An empty folio also clears blnValidFolio, which later skips the folio check against
            // the database.
            if (string.IsNullOrEmpty(strFolioNo))
            {
                sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF227"));
                blnValidRecord = false;
                blnValidFolio = false;
                mblnFeederEligible = false;
            }
            else
            {
                blnValidFolio = true;
                mblnFeederEligible = blnValidRecord;
            }

            // Only these eight file codes pass. Values such as "SIP" or "SWP" are produced later
            // by mapping and are not accepted directly from the file.
            if ((strTransactionType != "P") && (strTransactionType != "R") && (strTransactionType != "SI") &&
                (strTransactionType != "SO") && (strTransactionType != "TI") && (strTransactionType != "TO") && (strTransactionType != "DR") && (strTransactionType != "DP"))
            {
                sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF231"));
                blnValidRecord = false;
                blnValidTransactionType = false;
                mblnFeederEligible = false;
            }
            else
            {
                blnValidTransactionType = true;
                mblnFeederEligible = blnValidRecord;
            }

            if (string.IsNullOrEmpty(strProductCode))
            {
                sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF453"));
                blnValidRecord = false;
                mblnFeederEligible = false;
            }

            //--To assign reinvestflag(Y/N) others than FRANKLIN. 
            //--For DR, Reinvest should be Y
            //--For DP, Reinvest should be N

            if (strRTAFormat != "FRANKLIN")
            {
                // Outside FRANKLIN, an empty reinvest flag rejects every row type, not just
                // dividend rows.
                if (string.IsNullOrEmpty(strReinvestFlag))
                {
                    sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF454"));
                    blnValidRecord = false;
                    mblnFeederEligible = false;
                }
                else
                {
                    if (strTransactionType == "DR" && strReinvestFlag != "Y")
                    {
                        sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF455"));
                        blnValidRecord = false;
                        mblnFeederEligible = false;
                    }
                    // Both flag mismatches report the same message, WAMF455.
                    if (strTransactionType == "DP" && strReinvestFlag != "N")
                    {
                        sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF455"));
                        blnValidRecord = false;
                        mblnFeederEligible = false;
                    }
                }
            }
            else
            {
                // For FRANKLIN the flag is derived from the type instead of being checked, and
                // other types keep the flag from the file. For example, a FRANKLIN "DR" row gets
                // "Y" even if the file says "N".
                if (strTransactionType == "DR")
                    strReinvestFlag = "Y";
                else if (strTransactionType == "DP")
                    strReinvestFlag = "N";
            }

            #region Validate Price, Amount & Units
            // strError is reused for all three checks.
            string strError = string.Empty;
            // Price and units allow 9 digits with 4 decimals. Amount allows 11 digits with 2
            // decimals.
            strError = MFCommonMethods.ValidateAmountUnits(strPrice, "Price", 9, 4, false);
            // ValidateAmountUnits returns message text. Any text left after trimming counts as a
            // failure and is appended after a dash.
            if (strError.Trim().Length > 0)
            {
                sbError.Append("\r\n" + " - " + strError);
                blnValidRecord = false;
                mblnFeederEligible = false;
            }

            strError = MFCommonMethods.ValidateAmountUnits(strUnits, "Units", 9, 4, false);
            if (strError.Trim().Length > 0)
            {
                sbError.Append("\r\n" + " - " + strError);
                blnValidRecord = false;
                mblnFeederEligible = false;
            }

            strError = MFCommonMethods.ValidateAmountUnits(strAmount, "Amount", 11, 2, false);
            if (strError.Trim().Length > 0)
            {
                sbError.Append("\r\n" + " - " + strError);
                blnValidRecord = false;
                mblnFeederEligible = false;
            }
            #endregion

            // Any failed check above clears this flag. The folio and transaction type branches
            // keep an earlier failure, so an empty user transaction number or AMC code stops the
            // database lookups.
            if (mblnFeederEligible == true)
            {
                // Dividend rows take the dividend check. Every other type is matched against an
                // existing order by user transaction number.
                if (strTransactionType == "DR" || strTransactionType == "DP")
                {
                    // Passing 0 as the maturity flag selects the dividend form of the check.
                    objValDiv = ValidateDividendData(strFolioNo, strAMCCode, strProductCode, strReinvestFlag, 0, strMFConnectionString);

                    // The row starts out rejected for dividend rows. Only a "1" returned by the
                    // dividend check sets it valid again, so an unknown status code, an empty
                    // response or a failed call all leave the row failed.
                    blnValidRecord = false;

                    if (objValDiv.ResponseStatus && objValDiv.ResponseDataset.Tables.Count > 0)
                    {
                        // When the dividend check succeeds, the first row of the second result
                        // table carries a status code. "-1" records the rejection message, "1"
                        // accepts the row and takes the scheme code from the first table, and any
                        // other value leaves the row rejected.
                        string strReturn = objValDiv.ResponseDataset.Tables[1].Rows[0][0].ToString();

                        //--Value assign for LoginUserId, LoginGroupId and Scheme Name
                        if (objValDiv.ResponseDataset.Tables[2].Rows.Count > 0)
                        {
                            // These values are copied before the status is tested, so they replace
                            // the file's user code even when the status is "-1".
                            strUserCode = objValDiv.ResponseDataset.Tables[2].Rows[0]["sLoginUserId"].ToString().Trim();
                            strGroupId = objValDiv.ResponseDataset.Tables[2].Rows[0]["sLoginGroupId"].ToString().Trim();
                            strSchemeName = objValDiv.ResponseDataset.Tables[2].Rows[0]["sSchemeName"].ToString().Trim();
                        }

                        if (strReturn == "-1")
                        {
                            sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF456"));
                            blnValidRecord = false;
                        }
                        else if (strReturn == "1")
                        {
                            blnValidRecord = true;
                            strSchemeCode = objValDiv.ResponseDataset.Tables[0].Rows[0][0].ToString();
                        }
                    }

                }
                else
                {
                    // Stays null if the user transaction number is empty. The properties below are
                    // read only after it is built.
                    TransactionDetails objTransactionDetails = null;

                    if (!string.IsNullOrEmpty(strUserTransactionNo))
                    {
                        // The lookup type can differ from the row's own type. SI rows, and TI rows
                        // from the KARVY, FRANKLIN and DISPL formats, are looked up with an
                        // "Import" prefixed type, while the row keeps its original type for the
                        // later comparisons.
                        string strTmpTransactionType = strTransactionType;
                        if (strTransactionType == "SI")
                            strTmpTransactionType = "ImportSI";
                        else if (strTransactionType == "TI")
                        {
                            if (strRTAFormat == "KARVY" || strRTAFormat == "FRANKLIN" || strRTAFormat == "DISPL")
                                strTmpTransactionType = "ImportTI";
                        }

                        // The order is loaded with the lookup type. Every order property read
                        // below comes from this object.
                        objTransactionDetails = new TransactionDetails(strUserTransactionNo, strTmpTransactionType, strMFConnectionString);

                        // An empty sequence number means no order matched the user transaction
                        // number. Only redemptions get a second chance through the maturity check.
                        // Every other type is rejected with WAMF223.
                        if (objTransactionDetails.TransactionSeqNo == "")
                        {
                            if (strTransactionType == "R")
                            {

                                // Passing 1 as the maturity flag selects the maturity form of the
                                // same procedure.
                                objValDiv = ValidateDividendData(strFolioNo, strAMCCode, strProductCode, strReinvestFlag, 1, strMFConnectionString);

                                blnValidRecord = false;
                                // This path is taken for a redemption with no matching order. The
                                // row counts as a maturity redemption only when the first status
                                // is "1" and the third table then returns "2". In that case the
                                // transaction type is rewritten to "FMP" and the scheme code is
                                // taken from the database.
                                if (objValDiv.ResponseStatus && objValDiv.ResponseDataset.Tables.Count > 0)
                                {
                                    string strReturn = objValDiv.ResponseDataset.Tables[1].Rows[0][0].ToString();
                                    if (strReturn == "-1")
                                    {
                                        sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF456"));
                                        blnValidRecord = false;
                                    }
                                    else if (strReturn == "1")
                                    {
                                        // A second status in the third table's first cell decides
                                        // the maturity outcome. "-2" and "-3" have their own
                                        // messages, and any value other than "2" leaves the row
                                        // rejected without a message of its own.
                                        strReturn = objValDiv.ResponseDataset.Tables[2].Rows[0][0].ToString();
                                        if (strReturn == "-2")
                                        {
                                            sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF457"));
                                            blnValidRecord = false;
                                        }
                                        else if (strReturn == "-3")
                                        {
                                            blnValidRecord = false;
                                            sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF458"));

                                        }
                                        else if (strReturn == "2")
                                        {
                                            blnValidRecord = true;
                                            // "FMP" is not one of the inflow types, so the insert
                                            // puts this row's values in the other columns.
                                            strTransactionType = "FMP";
                                            strSchemeCode = objValDiv.ResponseDataset.Tables[0].Rows[0][0].ToString();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF223"));
                                blnValidRecord = false;
                            }
                        }
                        else
                        {
                            // Kept for the insert, which sends it as the base transaction
                            // argument.
                            strBaseTransactionNo = objTransactionDetails.BaseTransactionSeqNo;

                            // Status 2 is the only accepted order status. The checks below still
                            // run after a failure here, so one row can gather several messages.
                            if (objTransactionDetails.OrderStatus != 2)
                            {
                                sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF224"));
                                blnValidRecord = false;
                            }

                            //This will link Link Package TI/TO, if No User Transaction No  is given
                            if (strTransactionType == "SI")
                            {
                                // For SI rows, and for TI rows from the three formats below, the
                                // user transaction number is replaced with the sequence number of
                                // the matched order. InsertTransactionDetails then saves against
                                // that order.
                                strUserTransactionNo = objTransactionDetails.TransactionSeqNo;

                                // Reached only when the sequence number is null, because an empty
                                // one takes the branch above. Its message goes straight to the log
                                // instead of into this row's block.
                                if (string.IsNullOrEmpty(objTransactionDetails.TransactionSeqNo))
                                {
                                    ErrorLog.WriteUploadFileLog(strTimeStamp, MsgManager.GetMsgCodeValue("WAMF221"));
                                    blnValidRecord = false;
                                }
                            }

                            if (strTransactionType == "TI")
                            {
                                if (strRTAFormat == "KARVY" || strRTAFormat == "FRANKLIN" || strRTAFormat == "DISPL")
                                {
                                    strUserTransactionNo = objTransactionDetails.TransactionSeqNo;
                                    if (string.IsNullOrEmpty(objTransactionDetails.TransactionSeqNo))
                                    {
                                        ErrorLog.WriteUploadFileLog(strTimeStamp, MsgManager.GetMsgCodeValue("WAMF222"));
                                        blnValidRecord = false;
                                    }
                                }
                            }

                            //This will validate AMC and Folio Codes with the database
                            strAMCCode = objTransactionDetails.AMCCode;
                            strProductCode = objTransactionDetails.SchemeCode;

                            if (blnValidFolio)
                            {
                                // Called with the user and group ids of the matched order.
                                int intValidateFolio = FolioDetails.ValidateFolioDetails(objTransactionDetails.UserId, objTransactionDetails.GroupId,
                                    strAMCCode, strFolioNo, strMFConnectionString);


                                // The folio check returns -4, -1 or -3 for its own rejection
                                // messages. Any other value is accepted only if the order has no
                                // folio of its own or its folio equals the file folio.
                                if (intValidateFolio == -4)
                                {
                                    sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF446"));
                                    blnValidRecord = false;
                                }
                                else if (intValidateFolio == -1)
                                {
                                    sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF228"));
                                    blnValidRecord = false;
                                }
                                else if (intValidateFolio == -3)
                                {
                                    sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF229"));
                                    blnValidRecord = false;
                                }
                                else if ((!string.IsNullOrEmpty(objTransactionDetails.FolioNo)) && (strFolioNo != objTransactionDetails.FolioNo))
                                {
                                    sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF230"));
                                    blnValidRecord = false;
                                }
                            }

                            // The rewrite happens before the comparison. For example, a file "P"
                            // against a "SIP" order becomes "SIP" and passes, while a file "R"
                            // against a "P" order fails with WAMF241.
                            if (blnValidTransactionType)
                            {
                                //This will the check the transaction type
                                if (objTransactionDetails.TransactionType == "SIP")
                                {
                                    if (strTransactionType == "P")
                                    {
                                        strTransactionType = "SIP";
                                    }
                                }
                                else if (objTransactionDetails.TransactionType == "SWP")
                                {
                                    if (strTransactionType == "R")
                                    {
                                        strTransactionType = "SWP";
                                    }
                                }

                                if (strTransactionType != objTransactionDetails.TransactionType)
                                {
                                    sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF241"));
                                    blnValidRecord = false;
                                }
                            }

                            // The order's user and group replace the file's user code for the
                            // insert.
                            strUserCode = objTransactionDetails.UserId;
                            strGroupId = objTransactionDetails.GroupId;

                            if ((objTransactionDetails.TransactionType == "R" && objTransactionDetails.RedeemOption == "1") ||
                                (objTransactionDetails.TransactionType == "SO" && objTransactionDetails.RedeemOption == "1"))
                            {
                                if (Convert.ToDouble(strUnits) > objTransactionDetails.Units)
                                {
                                    sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF431"));
                                    blnValidRecord = false;
                                }
                            }

                            // For purchase-type orders, transfers, SWP orders and redeem option
                            // "2", the amount in the file must not exceed the order amount. For
                            // example, 5000.50 in the file against an order of 5000 is rejected.
                            if (objTransactionDetails.TransactionType == "SIP" || objTransactionDetails.TransactionType == "P" ||
                                (objTransactionDetails.TransactionType == "R" && objTransactionDetails.RedeemOption == "2") ||
                                (objTransactionDetails.TransactionType == "SO" && objTransactionDetails.RedeemOption == "2") ||
                                objTransactionDetails.TransactionType == "SWP" || objTransactionDetails.TransactionType == "TI" || objTransactionDetails.TransactionType == "TO")
                            {
                                if (Convert.ToDouble(strAmount) > objTransactionDetails.Amount)
                                {
                                    sbError.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF432"));
                                    blnValidRecord = false;
                                }
                            }
                        }

                        // These fields are copied whether or not an order matched. When no order
                        // matched, they come from the empty details object.
                        strSchemeName = objTransactionDetails.SchemeName.ToString();
                        strTargetSchemeName = objTransactionDetails.TargetSchemeName.ToString();
                        strAMCName = objTransactionDetails.AMCName.ToString();
                        strNAV = objTransactionDetails.NAV.ToString();
                    }
                }
            }

            // A rejected row increments the shared failure count on the response, and its gathered
            // messages are written to the upload log together under the row header.
            if (blnValidRecord == false)
            {
                objImportTransaction.FailedRecords = objImportTransaction.FailedRecords + 1;
                ErrorLog.WriteUploadFileLog(strTimeStamp, sbError.ToString());
            }

            // True only when no check failed. A row that skipped the database stage was already
            // marked false.
            return blnValidRecord;
        }

        /// <summary>
        /// This method is to Insert the transaction details into this table
        /// </summary>
        public GenericResponse InsertTransactionDetails(string strImportId, string strFileTransactionType, string strMFConnectionString)
        {
            // No exception is caught here, so a database error reaches the caller instead of
            // coming back in this response.
            GenericResponse objGenericResponse = new GenericResponse();
            // The SIP and SWP mapping is repeated here from the file-level type, so rows that
            // skipped the order match are still saved under the file's type.
            if (strFileTransactionType == "SIP")
            {
                // Trim is used only for this comparison. An unmapped type is stored exactly as it
                // stands.
                if (strTransactionType.Trim() == "P")
                {
                    strTransactionType = "SIP";
                }
            }
            else if (strFileTransactionType == "SWP")
            {
                if (strTransactionType.Trim() == "R")
                {
                    strTransactionType = "SWP";
                }
            }

            // A new Database object is created for each insert.
            Database objDB = DatabaseFactory.CreateDatabase(strMFConnectionString, true);

            // Every imported row is saved with order status 3.
            intOrderStatus = 3;

            string strPurchaseUnits, strPurchasePrice, strPurchaseAmount, strOtherUnits, strOtherPrice, strOtherAmount;
            strPurchaseUnits = strPurchasePrice = strPurchaseAmount = strOtherUnits = strOtherPrice = strOtherAmount = "0";
            // Inflows such as purchases, SIP, switch-in, transfer-in and dividend reinvest fill
            // the purchase columns. All other types fill the other columns, and the unused set
            // stays "0".
            if (strTransactionType == "P" || strTransactionType == "SIP" || strTransactionType == "SI" || strTransactionType == "TI" || strTransactionType == "DR")
            {
                // The purchase values are sent untrimmed, while the other set below is trimmed.
                // Price, units and amount are also sent as separate arguments of their own.
                strPurchaseUnits = strUnits;
                strPurchasePrice = strPrice;
                strPurchaseAmount = strAmount;
            }
            else
            {
                strOtherUnits = strUnits.Trim();
                strOtherPrice = strPrice.Trim();
                strOtherAmount = strAmount.Trim();
            }

            // Given a procedure name and values, Enterprise Library's ExecuteNonQuery finds the
            // procedure's parameters and fills them by position. These arguments must stay in the
            // procedure's parameter order, because adding or moving one shifts every later value.
            int intReturn = objDB.ExecuteNonQuery("stp_MFImportTransaction", strUserTransactionNo,
                strValueDate, strPostedDate, strReportDate, strPrice, strUnits, strAmount, strFolioNo,
                intOrderStatus, strPurchaseUnits, strPurchaseAmount, strPurchasePrice,
                strOtherUnits, strOtherAmount, strOtherPrice, strImportId, strAdminId,
                strTransactionType, strBaseTransactionNo, strSchemeCode);

            // Only a zero row count marks failure. The response's default status is used
            // otherwise.
            if (intReturn == 0)
            {
                objGenericResponse.ResponseStatus = false;
            }
            return objGenericResponse;
        }

        /// <summary>
        /// This method is to Update the values based on the RTA Code 
        /// </summary>
        /// <param name="strRTA"></param>
        /// <param name="strImportDateFormat"></param>
        public void ProcessData(string strRTA, string strImportDateFormat, string strMFConnectionString)
        {
            // If Import file is KARVY or DISPL or FRANKLIN or CAMS and transaction type is SI, or transaction type is SO or STPO then
            // to get sub transaction type from old transaction.
            if ((((strRTA == "KARVY") || (strRTA == "DISPL") || (strRTA == "FRANKLIN") || (strRTA == "CAMS"))
                && strTransactionType.ToUpper() == "SI") || (strTransactionType.ToUpper() == "SO" || strTransactionType.ToUpper() == "STPO"))
            {
                // The sub-type is read before the type is mapped because
                // GetImportedTransactionType depends on it.
                strSubTransactionType = MFCommonMethods.GetTransactionSubTransType(strUserTransactionNo, strMFConnectionString);
            }
            // To convert RTA based transaction type into product based transaction type.
            strTransactionType = MFCommonMethods.GetImportedTransactionType(strTransactionType.Trim().ToUpper(), strSubTransactionType, strRTA);

            //This is to convert RTA based date formats into
            if (strImportDateFormat.Trim().ToUpper() == "DDMMYYYY")
            {
                // The format name is trimmed and upper-cased before the comparison, so "ddmmyyyy"
                // also takes this path, and ConvertToNDate handles all three dates.
                strValueDate = MFCommonMethods.ConvertToNDate(strValueDate);
                strPostedDate = MFCommonMethods.ConvertToNDate(strPostedDate);
                strReportDate = MFCommonMethods.ConvertToNDate(strReportDate);
            }
            else 
            {
                // Other formats parse each date with Convert.ToDateTime under the current culture,
                // so unreadable text throws a FormatException and a null date becomes the text of
                // DateTime.MinValue. In the format string, "/" is replaced by the current
                // culture's date separator.
                strValueDate = Convert.ToDateTime(strValueDate).ToString("MM/dd/yyyy");
                strPostedDate = Convert.ToDateTime(strPostedDate).ToString("MM/dd/yyyy");
                strReportDate = Convert.ToDateTime(strReportDate).ToString("MM/dd/yyyy");
            }

            //The round off amount value is provided to avoid float return values 
            if (strRTA == "DISPL")
            {
                // For example, an amount of 1234.5678 is stored as "1234.57". The text is produced
                // with the current culture.
                double tmpAmt = Convert.ToDouble(strAmount);
                tmpAmt = Math.Round(tmpAmt, 2);
                strAmount = tmpAmt.ToString();
            }
        }

        /// <summary>
        /// Maps Y to DR, N to DP and Z to GR. Any other value, including empty, gives an empty
        /// option code. A null value throws on Trim.
        /// </summary>
        public static string GetOptionCode(string strDivReinvestFlag)
        {
            string strOptionCode = string.Empty;
            // Trimming and upper-casing come first, so " y " gives "DR" and "z" gives "GR".
            strDivReinvestFlag = strDivReinvestFlag.Trim().ToUpper();

            if (strDivReinvestFlag == "Y")
            {
                strOptionCode = "DR";
            }
            else if (strDivReinvestFlag == "N")
            {
                strOptionCode = "DP";
            }
            else if (strDivReinvestFlag == "Z")
            {
                strOptionCode = "GR";
            }
            return strOptionCode;
        }

        /// <summary>
        /// Runs the dividend or maturity check. iFMPFlag is 0 for dividend rows and 1 for the
        /// maturity check on redemptions. A null dataset sets ResponseStatus to false, and callers
        /// test that before reading the tables.
        /// </summary>
        public GenericResponse ValidateDividendData(string strClientAccountNo, string strAMCCode, string strAMCSchemeCode, string strDivReinvestFlag, int iFMPFlag, string strMFConnectionString)
        {
            //strDivReinvestFlag---->Franklin 'Z'
            string strOptionCode = GetOptionCode(strReinvestFlag);
            GenericResponse Resp = new GenericResponse();
            Database db = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            // Values go to stp_MFValidateDivFmpTransaction by position: folio, AMC code, scheme
            // code, option code and flag. Callers read the scheme code from Tables[0] and a status
            // from Tables[1]. From Tables[2] they read the user, group and scheme name in the
            // dividend form, or the second status in the maturity form.
            Resp.ResponseDataset = db.ExecuteDataSet("stp_MFValidateDivFmpTransaction", strClientAccountNo, strAMCCode, strAMCSchemeCode, strOptionCode, iFMPFlag);
            if (Resp.ResponseDataset == null)
            {
                Resp.ResponseStatus = false;
            }
            return Resp;
        }
    }
}
