/*
 * Holds one AMC record in mutable instance fields and moves it between callers, CSV upload files
 * and stored procedures. GetAMCMaster fills the fields from a query, SubmitAMCMasterDetails writes
 * them back in add or edit mode, and the four-argument ImportAMCMaster refills them from each row
 * of a 33-column CSV, validates every value and calls the parameterless ImportAMCMaster to store
 * that row. Both save paths turn the exchange mapping codes into XML through CreateMappingXml and
 * pass it, with the scalar fields, by position to a stored procedure. ImportAMCBankDetails and the
 * static helpers work only on locals and their own connections, and per-row problems are written
 * to an upload log file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;
using System.IO;
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// AMC Master
    /// </summary>
    public class AMCMaster
    {
        /// <summary>
        /// Database handle shared by SubmitAMCMasterDetails, GetAMCMaster and the parameterless
        /// ImportAMCMaster. Each of them creates it from strConnection the first time it finds the
        /// field null, so the constructor never opens anything and one instance reuses one handle
        /// for every later call.
        /// </summary>
        private Database dbWebAdmin;

        /// <summary>
        /// Combined date-and-time values built during CSV import from the dd/MM/yyyy date columns
        /// and the time columns, then sent by the parameterless ImportAMCMaster.
        /// SubmitAMCMasterDetails sends dtActStartDate and dtActEndDate instead. Both start at
        /// construction time and keep the last valid row's values until another row with valid
        /// dates and times replaces them.
        /// </summary>
        private DateTime dtStartDate = DateTime.Now;
        private DateTime dtEndDate = DateTime.Now;
        private string strAMCCode, strBseAmcCode, strNseAmcCode, strAMCName, strExtAMCCode;
        /// <summary>
        /// Sent unchanged as an integer argument by SubmitAMCMasterDetails; nothing in this class
        /// reads it from the database or the import file.
        /// </summary>
        private int nDeleteFlag;
        private string strRTAName, strRTACode, strStatus, strChairmanName, strTrusteeName, strSponsorName;
        private string strAddLine1, strAddLine2, strAddLine3;
        private string strPhoneNo, strFaxNoRes, strFaxNoOff;
        private string strCity;
        private string strEmailId;
        private string strState;
        private string strAMCWebsite;
        private string strPinCode;
        private string strMandatoryFolio;
        /// <summary>
        /// Kept as booleans and sent to both save procedures as 1 or 0 through Convert.ToInt32.
        /// GetAMCMaster reads them with Convert.ToBoolean, and the CSV import derives them from the
        /// Y or N text held in strTransferInFlag and strNRIFlag.
        /// </summary>
        private bool bTransferInFlag, bNRIFlag;
        /// <summary>
        /// Typed activation dates used only by SubmitAMCMasterDetails and GetAMCMaster; the CSV
        /// import leaves them alone and stores dtStartDate and dtEndDate instead.
        /// </summary>
        private DateTime dtActStartDate, dtActEndDate;
        /// <summary>
        /// Raw time text from the import file; an empty value is replaced by 09:00 or 15:00 before
        /// it is appended to the date.
        /// </summary>
        private string strStartTime, strEndTime;
        /// <summary>
        /// Configuration name passed to DatabaseFactory.CreateDatabase when dbWebAdmin is first
        /// needed.
        /// </summary>
        private string strConnection = string.Empty;
        /// <summary>
        /// Raw text columns from the import file, kept beside their typed counterparts so they can
        /// be checked before conversion; only the CSV import assigns them, and StartDate exposes
        /// strActStartDate.
        /// </summary>
        private string strTransferInFlag, strNRIFlag, strActStartDate, strActEndDate;
        private string strAMCDateFormat;
        /// <summary>
        /// Integer switches sent unchanged to both save procedures. The CSV import accepts only 0
        /// or 1 for them, and forces nDisplayInRTA to 0 when the RTA code is not in the configured
        /// allowed list.
        /// </summary>
        private int nDisplayInRTA, nBSEXSIP, nBSEISIP, nBSESIP;

        public string AMCCode
        {
            get { return this.strAMCCode; }
            set { this.strAMCCode = value; }
        }
        public string BseAmcCode
        {
            get { return this.strBseAmcCode; }
            set { this.strBseAmcCode = value; }
        }
        public string NseAmcCode
        {
            get { return this.strNseAmcCode; }
            set { this.strNseAmcCode = value; }
        }
        public string AMCName
        {
            get { return this.strAMCName; }
            set { this.strAMCName = value; }
        }
        public string ExtAMCCode
        {
            get { return this.strExtAMCCode; }
            set { this.strExtAMCCode = value; }
        }
        public int DeleteFlag
        {
            get { return this.nDeleteFlag; }
            set { this.nDeleteFlag = value; }
        }
        public string RTAName
        {
            get { return this.strRTAName; }
            set { this.strRTAName = value; }
        }
        public string RTACode
        {
            get { return this.strRTACode; }
            set { this.strRTACode = value; }
        }
        public string Status
        {
            get { return this.strStatus; }
            set { this.strStatus = value; }
        }
        public string ChairmanName
        {
            get { return this.strChairmanName; }
            set { this.strChairmanName = value; }
        }
        public string TrusteeName
        {
            get { return this.strTrusteeName; }
            set { this.strTrusteeName = value; }
        }
        public string SponsorName
        {
            get { return this.strSponsorName; }
            set { this.strSponsorName = value; }
        }
        public string AddLine1
        {
            get { return this.strAddLine1; }
            set { this.strAddLine1 = value; }
        }
        public string AddLine2
        {
            get { return this.strAddLine2; }
            set { this.strAddLine2 = value; }
        }
        public string AddLine3
        {
            get { return this.strAddLine3; }
            set { this.strAddLine3 = value; }
        }
        public string PhoneNo
        {
            get { return this.strPhoneNo; }
            set { this.strPhoneNo = value; }
        }
        public string FaxNoRes
        {
            get { return this.strFaxNoRes; }
            set { this.strFaxNoRes = value; }
        }
        public string FaxNoOff
        {
            get { return this.strFaxNoOff; }
            set { this.strFaxNoOff = value; }
        }
        public string City
        {
            get { return this.strCity; }
            set { this.strCity = value; }
        }
        public string EmailId
        {
            get { return this.strEmailId; }
            set { this.strEmailId = value; }
        }
        public string State
        {
            get { return this.strState; }
            set { this.strState = value; }
        }
        public string AMCWebsite
        {
            get { return this.strAMCWebsite; }
            set { this.strAMCWebsite = value; }
        }
        public string PinCode
        {
            get { return this.strPinCode; }
            set { this.strPinCode = value; }
        }
        public string MandatoryFolio
        {
            get { return this.strMandatoryFolio; }
            set { this.strMandatoryFolio = value; }
        }
        /// <summary>
        /// Typed flag used by the save procedures; the CSV import sets it only from an exact Y or
        /// N.
        /// </summary>
        public bool TransferInFlag
        {
            get { return this.bTransferInFlag; }
            set { this.bTransferInFlag = value; }
        }
        public bool NRIFlag
        {
            get { return this.bNRIFlag; }
            set { this.bNRIFlag = value; }
        }
        public DateTime ActivationStartDate
        {
            get { return this.dtActStartDate; }
            set { this.dtActStartDate = value; }
        }
        public DateTime ActivationEndDate
        {
            get { return this.dtActEndDate; }
            set { this.dtActEndDate = value; }
        }
        public string StartTime
        {
            get { return this.strStartTime; }
            set { this.strStartTime = value; }
        }
        public string EndTime
        {
            get { return this.strEndTime; }
            set { this.strEndTime = value; }
        }
        /// <summary>
        /// Returns the raw start-date text strActStartDate rather than a DateTime, and setting it
        /// changes only that text, not ActivationStartDate or the combined import value.
        /// </summary>
        public string StartDate
        {
            get { return this.strActStartDate; }
            set { this.strActStartDate = value; }
        }
        public string AMCDateFormat
        {
            get { return this.strAMCDateFormat; }
            set { this.strAMCDateFormat = value; }
        }
        public int DisplayInRTA
        {
            get { return this.nDisplayInRTA; }
            set { this.nDisplayInRTA = value; }
        }
        public int BSEXSIP
        {
            get { return this.nBSEXSIP; }
            set { this.nBSEXSIP = value; }
        }
        public int BSEISIP
        {
            get { return this.nBSEISIP; }
            set { this.nBSEISIP = value; }
        }
        public int BSESIP
        {
            get { return this.nBSESIP; }
            set { this.nBSESIP = value; }
        }
        /// <summary>
        /// Only stores the configuration name; no database connection is created until the first
        /// instance method that needs one runs.
        /// </summary>
        public AMCMaster(string strConnString)
        {
            strConnection = strConnString;
        }
        /// <summary>
        /// Insert or Update AMC Method
        /// </summary>
        /// <returns></returns>
        public GenericResponse SubmitAMCMasterDetails(string strMode)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            string strResponse = string.Empty;
            objGenericResponse.Messages = new List<string>();

            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(this.strConnection);
            }

            // The mapping XML carries strAMCCode, strNseAmcCode and strBseAmcCode as three
            // Exchange entries, so those fields should be set before submitting or the procedure
            // receives whatever values they hold from earlier loads.
            string strXMLMapping = CreateMappingXml();

            // Enterprise Library's ExecuteScalar with a procedure name and a value list assigns
            // the values to the procedure's parameters by position, so this list must follow the
            // procedure's parameter order exactly; inserting or moving a field here without the
            // same change in stp_MFInsertUpdateAMCDetails shifts every later argument. The
            // booleans go as 1 or 0, and strMode travels as an argument as well as choosing the
            // message below.
            object objResult = dbWebAdmin.ExecuteScalar("stp_MFInsertUpdateAMCDetails", this.strAMCCode, strXMLMapping
                                , this.strExtAMCCode, this.strAMCName, this.nDeleteFlag, this.strRTACode
                                , this.strAddLine1, this.strAddLine2, this.strAddLine3, this.strCity, this.strState, this.strPinCode
                                , this.strPhoneNo, this.strFaxNoRes, this.strFaxNoOff, this.strEmailId, this.strAMCWebsite
                                , this.strTrusteeName, this.strChairmanName, this.strSponsorName, strMode
                                , this.strMandatoryFolio, Convert.ToInt32(this.bTransferInFlag), Convert.ToInt32(this.bNRIFlag)
                                , this.dtActStartDate, this.dtActEndDate, this.strAMCDateFormat, this.nDisplayInRTA
                                , this.nBSEXSIP, this.nBSEISIP, this.nBSESIP);
            // Add mode reads the scalar as a code: 0 succeeds, while -1, -2 and -3 each fail with
            // their own message. Any other value adds no message and leaves ResponseStatus as the
            // new GenericResponse had it.
            if (strMode == "A")
            {
                if (Convert.ToInt32(objResult) == 0)
                {
                    objGenericResponse.ResponseStatus = true;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF40"));
                }
                else if (Convert.ToInt32(objResult) == -1)
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF41"));
                }
                else if (Convert.ToInt32(objResult) == -2)
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("WAMF405"));
                }
                else if (Convert.ToInt32(objResult) == -3)
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("WAMF406"));
                }
            }
            else if (strMode == "E")
            {
                // Edit mode treats 0 as success and -2 and -3 exactly as add mode does; every
                // other value, -1 included, falls through to the generic MF4 failure message.
                if (Convert.ToInt32(objResult) == 0)
                {
                    objGenericResponse.ResponseStatus = true;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF43"));
                }
                else if (Convert.ToInt32(objResult) == -2)
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("WAMF405"));
                }
                else if (Convert.ToInt32(objResult) == -3)
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("WAMF406"));
                }
                else
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF4"));
                }
            }

            // A mode other than A or E still runs the procedure but comes back with an empty
            // message list.
            return objGenericResponse;
        }

        /// <summary>
        /// Get AMC
        /// </summary>
        public GenericResponse GetAMCMaster(string sAMCCode, string sAMCNameLike, string sRTACode = "")
        {
            // Unlike the static helpers, this method writes the first returned row into the
            // instance fields, so a later SubmitAMCMasterDetails call on the same object resubmits
            // what was loaded here.
            GenericResponse objGenericResponse = new GenericResponse();
            objGenericResponse.Messages = new List<string>();

            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(this.strConnection);
            }

            // The procedure receives the code, a name pattern and the RTA code; when the caller
            // omits sRTACode an empty string is passed, not null.
            objGenericResponse.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_MFGetAMCMaster", sAMCCode, sAMCNameLike, sRTACode);
            // A non-null data set counts as success even when it holds no rows.
            if (objGenericResponse.ResponseDataset != null) { objGenericResponse.ResponseStatus = true; }
            else
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF1"));
            }

            // Scalar fields come from the first row only; when the first table is empty every
            // field keeps its value from any earlier load.
            DataTable objTable = objGenericResponse.ResponseDataset.Tables[0];
            if (objTable.Rows.Count > 0)
            {
                this.strAMCCode = Convert.ToString(objTable.Rows[0]["sAMCCode"]);
                this.strAMCName = Convert.ToString(objTable.Rows[0]["sAMCName"]);
                this.strExtAMCCode = Convert.ToString(objTable.Rows[0]["sAMCAMCCode"]);
                this.strRTACode = Convert.ToString(objTable.Rows[0]["sRTACode"]);
                this.strRTAName = Convert.ToString(objTable.Rows[0]["sRTAName"]);
                this.strStatus = Convert.ToString(objTable.Rows[0]["Status"]);
                this.strAddLine1 = Convert.ToString(objTable.Rows[0]["sAddress1"]);
                this.strAddLine2 = Convert.ToString(objTable.Rows[0]["sAddress2"]);
                this.strAddLine3 = Convert.ToString(objTable.Rows[0]["sAddress3"]);
                this.strCity = Convert.ToString(objTable.Rows[0]["sCity"]);
                this.strState = Convert.ToString(objTable.Rows[0]["sState"]);
                this.strPinCode = Convert.ToString(objTable.Rows[0]["sPin"]);
                this.strPhoneNo = Convert.ToString(objTable.Rows[0]["sPhone"]);
                this.strFaxNoRes = Convert.ToString(objTable.Rows[0]["sFaxRes"]);
                this.strFaxNoOff = Convert.ToString(objTable.Rows[0]["sFaxOffice"]);
                this.strEmailId = Convert.ToString(objTable.Rows[0]["sEmail"]);
                this.strAMCWebsite = Convert.ToString(objTable.Rows[0]["sWebSite"]);
                this.strTrusteeName = Convert.ToString(objTable.Rows[0]["sTrusteeName"]);
                this.strChairmanName = Convert.ToString(objTable.Rows[0]["sChairman"]);
                this.strSponsorName = Convert.ToString(objTable.Rows[0]["sSponsorName"]);
                this.strMandatoryFolio = Convert.ToString(objTable.Rows[0]["sMandateFolioNo"]);
                // Convert.ToBoolean needs values convertible to bool, such as bit columns; a
                // DBNull in either column throws InvalidCastException.
                this.bTransferInFlag = Convert.ToBoolean(objTable.Rows[0]["sTransferFlag"]);
                this.bNRIFlag = Convert.ToBoolean(objTable.Rows[0]["sNRIFlag"]);
                // Convert.ToString turns DBNull into an empty string, so a missing activation date
                // skips the assignment and the field keeps its earlier value instead of reaching
                // Convert.ToDateTime.
                if (Convert.ToString(objTable.Rows[0]["dtActivationStartDate"]) != "")
                {
                    this.dtActStartDate = Convert.ToDateTime(objTable.Rows[0]["dtActivationStartDate"]);
                }
                if (Convert.ToString(objTable.Rows[0]["dtActivationEndDate"]) != "")
                {
                    this.dtActEndDate = Convert.ToDateTime(objTable.Rows[0]["dtActivationEndDate"]);
                }
                // These four columns go through Convert.ToInt32, which throws on DBNull, so the
                // procedure is expected to return numbers here.
                this.nDisplayInRTA = Convert.ToInt32(objTable.Rows[0]["nDisplayInRTA"]);
                this.nBSEXSIP = Convert.ToInt32(objTable.Rows[0]["nBSEXSIP"]);
                this.nBSEISIP = Convert.ToInt32(objTable.Rows[0]["nBSEISIP"]);
                this.nBSESIP = Convert.ToInt32(objTable.Rows[0]["nBSESIP"]);

                // Exchange mapping codes are read only for a lookup by code. The loop scans every
                // returned row and keeps the sMappingCode of the last row whose nExchangeCode is 3
                // for the BSE code and 2 for the NSE code, the same numbers CreateMappingXml
                // writes. A name-only search leaves both codes untouched.
                if (sAMCCode.Length > 0)
                {
                    string strExchCode = string.Empty;

                    foreach (DataRow objRow in objTable.Rows)
                    {
                        strExchCode = Convert.ToString(objRow["nExchangeCode"]);

                        // Rows with any other exchange code, including 1, are ignored by this
                        // switch.
                        switch (strExchCode)
                        {
                            case "3":
                                this.strBseAmcCode = Convert.ToString(objRow["sMappingCode"]);
                                break;
                            case "2":
                                this.strNseAmcCode = Convert.ToString(objRow["sMappingCode"]);
                                break;
                        }
                    }

                }
                // Read from the first row after the mapping loop, like the other scalar fields.
                this.strAMCDateFormat = Convert.ToString(objTable.Rows[0]["sAMCDateFormat"]);

            }

            return objGenericResponse;
        }

        /// <summary>
        /// Returns the trimmed sRTACode of the first row the AMC lookup returns, or an empty string
        /// when the data set is null or its first table has no rows. It opens its own Database from
        /// the given configuration name and leaves instance state alone.
        /// </summary>
        public static string GetMappedRTA(string sAMCCode, string strConnectionString)
        {
            string strRTACode = string.Empty;

            DataSet ds = DatabaseFactory.CreateDatabase(strConnectionString).ExecuteDataSet("stp_MFGetAMCMaster", sAMCCode, "");
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                strRTACode = ds.Tables[0].Rows[0]["sRTACode"].ToString().Trim();
            }

            return strRTACode;
        }

        /// <summary>
        /// Check AMC Present or Not
        /// </summary>
        /// <param name="strAMCCode">AMC Code</param>
        /// <param name="strWAConnectionString">Connection</param>
        public static bool IsAMCExist(string strAMCCode, string strWAConnectionString)
        {
            // Returns true only when stp_MFGetAMCCount yields zero for the code. A nonzero count
            // and any exception, such as a connection failure, both return false, so these two
            // outcomes look the same to the caller.
            try
            {
                Database dbWebAdmin = DatabaseFactory.CreateDatabase(strWAConnectionString);
                if (Convert.ToInt32(dbWebAdmin.ExecuteScalar("stp_MFGetAMCCount", strAMCCode)) == 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Import AMC Details from CSV file
        /// </summary>
        /// <param name="strImportFilePath">import Filepath</param>
        /// <param name="strXMLNodeName">XMLNode Name</param>
        /// <param name="strColumnMappingXMLPath">XML filepath</param>
        /// <param name="strErrorLogFileName">Error Log Filename</param>
        /// <returns>GenericResponse</returns>
        public GenericResponse ImportAMCMaster(string strImportFilePath, string strXMLNodeName, string strColumnMappingXMLPath, string strErrorLogFileName)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            // FileMode.Open throws when the file is missing, before the log heading below is
            // written. The strXMLNodeName and strColumnMappingXMLPath arguments are not read
            // anywhere in this method.
            StreamReader objStreamReader = new StreamReader(new FileStream(strImportFilePath, FileMode.Open));
            string strCurrentRow;
            string[] strUploadedValues = null;
            bool bSkipFlag = false;
            // nCurrentRowIndex counts data rows after the header, whether they succeed or fail;
            // each such row normally adds one to exactly one of the success and failure counters.
            int nCurrentRowIndex = 0; int nSucessCount = 0; int nFailureCount = 0;
            StringBuilder strNameHeaderError = new StringBuilder();

            // Writes a timestamped heading to the upload log before any row is read, so the log
            // gets this heading even when every row then succeeds.
            strNameHeaderError.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
            strNameHeaderError.Append("IMPORT FAILED FOR - IMPORT AMC MASTER");
            ErrorLog.WriteUploadFileLog(strErrorLogFileName, strNameHeaderError.ToString());
            StringBuilder objErrorLog = null;

            bool isHeaderSkipped = false;
            bool isValidStructure = false;
            // Each line is split as CSV; the first line is only checked as the header, and every
            // later line is copied into the instance fields, validated in full and stored if no
            // check failed.
            while ((strCurrentRow = objStreamReader.ReadLine()) != null)
            {
                //Skip heder in the file
                try
                {
                    bSkipFlag = false;
                    objErrorLog = new StringBuilder();
                    objErrorLog.Append("\r\n====== FOR ROW : " + (nCurrentRowIndex + 2) + " ========");

                    strUploadedValues = MFCommonMethods.SplitCsv(strCurrentRow);
                    if (!isHeaderSkipped)
                    {
                        // The first line is accepted as the header only when it splits into
                        // exactly 33 fields; its text is not compared with column names. Any other
                        // count logs a file-level message, sets isValidStructure and stops
                        // reading, which later forces ResponseStatus to false with zero rows
                        // counted.
                        if (strUploadedValues.Length != 33)
                        {
                            objErrorLog.Append("\r\n - Please select a valid file to import");
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, objErrorLog.ToString());
                            isValidStructure = true;
                            break;
                        }
                        else
                        {
                            isHeaderSkipped = true;
                            continue;
                        }
                    }
                    else
                    {
                        // Counting happens only after the header check, so the header never adds
                        // to TotalRecords.
                        nCurrentRowIndex++;
                    }
                    // Columns are read by fixed position 0 to 32 straight into the instance
                    // fields, overwriting the previous row's values. A data row with fewer than 33
                    // fields throws IndexOutOfRangeException, which the catch below logs as a
                    // failed row. Only some columns are upper-cased: strTransferInFlag and
                    // strNRIFlag are not, so they must be a capital Y or N to pass.
                    strAMCCode = strUploadedValues[0].Trim().ToUpper();
                    strExtAMCCode = strUploadedValues[1].Trim().ToUpper();
                    strAMCName = strUploadedValues[2].Trim();
                    strRTACode = strUploadedValues[3].Trim();
                    strAddLine1 = strUploadedValues[4].Trim();
                    strAddLine2 = strUploadedValues[5].Trim();
                    strAddLine3 = strUploadedValues[6].Trim();
                    strCity = strUploadedValues[7].Trim();
                    strState = strUploadedValues[8].Trim();
                    strPinCode = strUploadedValues[9].Trim();
                    strPhoneNo = strUploadedValues[10].Trim();
                    strFaxNoRes = strUploadedValues[11].Trim();
                    strFaxNoOff = strUploadedValues[12].Trim();
                    strEmailId = strUploadedValues[13].Trim();
                    strAMCWebsite = strUploadedValues[14].Trim();
                    strTrusteeName = strUploadedValues[15].Trim();
                    strChairmanName = strUploadedValues[16].Trim();
                    strSponsorName = strUploadedValues[17].Trim();
                    strStatus = strUploadedValues[18].Trim();
                    strMandatoryFolio = strUploadedValues[19].Trim().ToUpper();

                    strBseAmcCode = strUploadedValues[20].Trim();
                    strNseAmcCode = strUploadedValues[21].Trim();

                    strTransferInFlag = strUploadedValues[22].Trim();
                    strNRIFlag = strUploadedValues[23].Trim();

                    strActStartDate = strUploadedValues[24].Trim();
                    strStartTime = strUploadedValues[25].Trim();
                    strActEndDate = strUploadedValues[26].Trim();
                    strEndTime = strUploadedValues[27].Trim();
                    strAMCDateFormat = strUploadedValues[28].Trim().ToUpper();

                    // These four columns stay in locals and reach the integer fields only after
                    // validation, so invalid text never reaches int.Parse.
                    string strDisplayInRTA = strUploadedValues[29].Trim().ToUpper();


                    string strBSEXSIP = strUploadedValues[30].Trim().ToUpper();
                    string strBSEISIP = strUploadedValues[31].Trim().ToUpper();
                    string strBSESIP = strUploadedValues[32].Trim().ToUpper();

                    // Every check below runs even after an earlier one fails, so one row's log
                    // entry lists all of its problems; bSkipFlag only records that at least one
                    // check failed.
                    string strValidation = ValdiateAMCCode(this.strAMCCode);
                    if (strValidation.Length != 0)
                    {
                        objErrorLog.Append(strValidation);
                        bSkipFlag = true;
                    }

                    #region EXT AMC
                    // The external code is required, must pass ContainSpecialCharacters with mode
                    // N and may be at most 3 characters; a value failing both of the last two adds
                    // both messages.
                    if (this.strExtAMCCode.Length == 0)
                    {
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF2"));
                        bSkipFlag = true;
                    }
                    else
                    {
                        if (!MFCommonMethods.ContainSpecialCharacters(this.strExtAMCCode, "N"))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF3"));
                            bSkipFlag = true;
                        }
                        if (this.strExtAMCCode.Length > 3)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF4"));
                            bSkipFlag = true;
                        }
                    }
                    #endregion
                    #region AMC NAME
                    // The AMC name is required, must pass IsAlphaForName with true and may be at
                    // most 100 characters.
                    if (this.strAMCName.Length == 0)
                    {
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF5"));
                        bSkipFlag = true;
                    }
                    else
                    {
                        if (!MFCommonMethods.IsAlphaForName(this.strAMCName, true))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF6"));
                            bSkipFlag = true;
                        }
                        if (this.strAMCName.Length > 100)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF7"));
                            bSkipFlag = true;
                        }

                    }
                    #endregion
                    #region RTA CODE
                    // The RTA code is required, must pass ContainSpecialCharacters with mode N and
                    // may be at most 15 characters.
                    if (this.strRTACode.Length == 0)
                    {
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF8"));
                        bSkipFlag = true;
                    }
                    else
                    {
                        bool valid = true;
                        if (!MFCommonMethods.ContainSpecialCharacters(this.strRTACode, "N"))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF9"));
                            bSkipFlag = true;
                            valid = false;

                        }
                        if (this.strRTACode.Length > 15)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF10"));
                            bSkipFlag = true;
                            valid = false;

                        }
                        // The RTA master lookup runs only when the code passed both format checks,
                        // so a rejected value costs no database call; it uses
                        // GenericConfigManager.MF_CONN_STRING rather than this object's own
                        // configuration name.
                        if (valid)
                        {
                            if (!RTAMaster.IsRTAExist(this.strRTACode, GenericConfigManager.MF_CONN_STRING))
                            {
                                objErrorLog.Append("\r\n - RTA Code does not exist in RTA Master");
                                bSkipFlag = true;

                            }
                        }
                    }
                    #endregion
                    #region Address 1,2,3
                    // Each address line is optional and limited to 60 characters; an empty line
                    // skips its check.
                    if (this.strAddLine1.Length != 0)
                    {
                        if (this.strAddLine1.Length > 60)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF286"));
                            bSkipFlag = true;
                        }
                    }
                    if (this.strAddLine2.Length != 0)
                    {
                        if (this.strAddLine2.Length > 60)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF287"));
                            bSkipFlag = true;
                        }
                    }
                    if (this.strAddLine3.Length != 0)
                    {
                        if (this.strAddLine3.Length > 60)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF288"));
                            bSkipFlag = true;
                        }
                    }
                    #endregion
                    // Status
                    if (this.strStatus.Length == 0)
                    {
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF60"));
                        bSkipFlag = true;
                    }
                    else
                    {
                        // Status must equal the integer value of MFStatus.Active or
                        // MFStatus.InActive written as decimal text. The parameterless
                        // ImportAMCMaster later converts it with Convert.ToInt32, and only rows
                        // that passed this check reach that call.
                        if (this.strStatus != ((int)MFStatus.Active).ToString())
                        {
                            if (this.strStatus != ((int)MFStatus.InActive).ToString())
                            {
                                objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF61"));
                                bSkipFlag = true;
                            }
                        }
                    }
                    #region City
                    // City and state are optional; when present they are limited to 35 characters
                    // and must pass IsAlpha with true.
                    if (this.strCity.Length != 0)
                    {
                        if (this.strCity.Length > 35)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF11"));
                            bSkipFlag = true;
                        }
                        if (!MFCommonMethods.IsAlpha(this.strCity.Trim(), true))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF12"));
                            bSkipFlag = true;
                        }
                    }
                    #endregion
                    #region State
                    if (this.strState.Length != 0)
                    {
                        if (this.strState.Length > 35)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF13"));
                            bSkipFlag = true;

                        }
                        if (!MFCommonMethods.IsAlpha(this.strState.Trim(), true))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF14"));
                            bSkipFlag = true;

                        }
                    }
                    #endregion
                    #region Pincode
                    // The pin code is optional, limited to 15 characters and checked with
                    // IsValidPinPhone passing false, while phone and both fax numbers below allow
                    // 35 characters and pass true.
                    if (this.strPinCode.Length != 0)
                    {
                        if (this.strPinCode.Length > 15)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF15"));
                            bSkipFlag = true;
                        }
                        if (!MFCommonMethods.IsValidPinPhone(this.strPinCode.Trim(), false))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF16"));
                            bSkipFlag = true;
                        }
                    }
                    #endregion
                    #region Phone
                    if (this.strPhoneNo.Length != 0)
                    {
                        if (this.strPhoneNo.Length > 35)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF17"));
                            bSkipFlag = true;
                        }
                        if (!MFCommonMethods.IsValidPinPhone(this.strPhoneNo.Trim(), true))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF18"));
                            bSkipFlag = true;
                        }
                    }
                    #endregion
                    #region Fax-Res
                    if (this.strFaxNoRes.Length != 0)
                    {
                        if (this.strFaxNoRes.Length > 35)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF19"));
                            bSkipFlag = true;
                        }
                        if (!MFCommonMethods.IsValidPinPhone(this.strFaxNoRes.Trim(), true))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF20"));
                            bSkipFlag = true;
                        }
                    }
                    #endregion
                    #region Fax-Office
                    if (this.strFaxNoOff.Length != 0)
                    {
                        if (this.strFaxNoOff.Length > 35)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF21"));
                            bSkipFlag = true;
                        }
                        if (!MFCommonMethods.IsValidPinPhone(this.strFaxNoOff.Trim(), true))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF22"));
                            bSkipFlag = true;
                        }
                    }
                    #endregion
                    #region EmailId
                    // The email address is optional, limited to 50 characters and must pass
                    // IsValidEmail; the website below has only the 50-character limit.
                    if (this.strEmailId.Length != 0)
                    {
                        if (this.strEmailId.Length > 50)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF23"));
                            bSkipFlag = true;
                        }
                        if (!MFCommonMethods.IsValidEmail(this.strEmailId.Trim()))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF24"));
                            bSkipFlag = true;
                        }
                    }
                    #endregion
                    #region Website
                    if (this.strAMCWebsite.Length != 0)
                    {

                        if (this.strAMCWebsite.Length > 50)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF426"));
                            bSkipFlag = true;
                        }
                    }
                    #endregion
                    #region Chairman
                    // Chairman and trustee names pass false to IsAlphaForName, while the sponsor
                    // name passes true as the AMC name does; all three are optional and limited to
                    // 100 characters.
                    if (this.strChairmanName.Length != 0)
                    {
                        if (this.strChairmanName.Length > 100)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF25"));
                            bSkipFlag = true;
                        }
                        if (!MFCommonMethods.IsAlphaForName(this.strChairmanName.Trim(), false))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF26"));
                            bSkipFlag = true;
                        }
                    }
                    #endregion
                    #region Trustee
                    if (this.strTrusteeName.Length != 0)
                    {
                        if (this.strTrusteeName.Length > 100)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF27"));
                            bSkipFlag = true;
                        }
                        if (!MFCommonMethods.IsAlphaForName(this.strTrusteeName.Trim(), false))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF28"));
                            bSkipFlag = true;
                        }
                    }
                    #endregion
                    #region AMC SPONSOR
                    if (this.strSponsorName.Length != 0)
                    {
                        if (this.strSponsorName.Length > 100)
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF29"));
                            bSkipFlag = true;
                        }
                        if (!MFCommonMethods.IsAlphaForName(this.strSponsorName.Trim(), true))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF30"));
                            bSkipFlag = true;
                        }
                    }
                    #endregion
                    #region Mandatory Folio
                    // The folio column is required and, after upper-casing, must be exactly Y or
                    // N.
                    if (this.strMandatoryFolio.Length == 0)
                    {
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF391"));
                        bSkipFlag = true;

                    }
                    else
                    {
                        if (this.strMandatoryFolio.Trim() != "Y" && this.strMandatoryFolio.Trim() != "N")
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF289"));
                            bSkipFlag = true;
                        }
                    }
                    #endregion
                    #region BSE AMC Code
                    // Both exchange codes are optional: the BSE code may be up to 50 characters
                    // and the NSE code up to 3, and an empty value is still written into the
                    // mapping XML.
                    if (this.strBseAmcCode.Length > 50)
                    {
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF398"));
                        bSkipFlag = true;
                    }
                    #endregion
                    #region NSE AMC Code
                    if (this.strNseAmcCode.Length > 3)
                    {
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF399"));
                        bSkipFlag = true;
                    }
                    #endregion
                    #region BSE Transfer In
                    // The transfer flag is required and must be Y or N.
                    if (this.strTransferInFlag.Length == 0)
                    {
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF420"));
                        bSkipFlag = true;

                    }
                    else
                    {
                        if (this.strTransferInFlag.Trim() != "Y" && this.strTransferInFlag.Trim() != "N")
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF500"));
                            bSkipFlag = true;
                        }
                    }

                    // The boolean is set only for an exact Y or N; any other value leaves
                    // bTransferInFlag from the previous row, but that row is already marked to be
                    // skipped and is never stored.
                    if (this.strTransferInFlag == "Y")
                    {
                        this.bTransferInFlag = true;
                    }
                    else if (this.strTransferInFlag == "N")
                    {
                        this.bTransferInFlag = false;
                    }
                    #endregion
                    #region BSE NRI Flag
                    // The NRI flag follows the same required Y or N rule, and an invalid value
                    // likewise leaves bNRIFlag unchanged on a skipped row.
                    if (this.strNRIFlag.Length == 0)
                    {
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF421"));
                        bSkipFlag = true;

                    }
                    else
                    {
                        if (this.strNRIFlag.Trim() != "Y" && this.strNRIFlag.Trim() != "N")
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF501"));
                            bSkipFlag = true;
                        }
                    }

                    if (this.strNRIFlag == "Y")
                    {
                        this.bNRIFlag = true;
                    }
                    else if (this.strNRIFlag == "N")
                    {
                        this.bNRIFlag = false;
                    }
                    #endregion
                    #region StartTime
                    // isStartTimeValid records whether the date and time can be combined; the date
                    // must be present and pass IsValidDateFormat for dd/MM/yyyy with a slash
                    // separator.
                    bool isStartTimeValid = true;
                    if (this.strActStartDate.Length == 0)
                    {
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF418"));
                        bSkipFlag = true;
                        isStartTimeValid = false;
                    }
                    else
                    {
                        if (!MFCommonMethods.IsValidDateFormat(this.strActStartDate, "dd/MM/yyyy", '/'))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF312"));
                            bSkipFlag = true;
                            isStartTimeValid = false;
                        }
                    }
                    // An empty start time defaults to 09:00; a non-empty one only has to parse
                    // with DateTime.TryParse under the current culture, so a value such as 9:30
                    // also passes.
                    if (this.strStartTime.Length == 0)
                    {
                        this.strStartTime = "09:00";

                    }
                    else
                    {
                        DateTime tempDate = DateTime.Now;
                        if (!DateTime.TryParse((this.strStartTime), out tempDate))
                        {
                            objErrorLog.Append("\r\n - Please Enter Start Time in HH:mm format");
                            bSkipFlag = true;
                            isStartTimeValid = false;

                        }
                    }
                    #endregion
                    #region EndTime
                    bool isEndTimeValid = true;
                    // The end date has the same required dd/MM/yyyy rule as the start date.
                    if (this.strActEndDate.Length == 0)
                    {
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF416"));
                        bSkipFlag = true;
                        isEndTimeValid = false;

                    }
                    else
                    {
                        if (!MFCommonMethods.IsValidDateFormat(this.strActEndDate, "dd/MM/yyyy", '/'))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF314"));
                            bSkipFlag = true;
                            isEndTimeValid = false;
                        }

                    }

                    // An empty end time defaults to 15:00, and a non-empty one is checked with
                    // DateTime.TryParse like the start time.
                    if (this.strEndTime.Length == 0)
                    {
                        this.strEndTime = "15:00";
                    }
                    else
                    {
                        DateTime tempDate = DateTime.Now;
                        if (!DateTime.TryParse((this.strEndTime), out tempDate))
                        {
                            objErrorLog.Append("\r\n - Please Enter End Time in HH:mm format");
                            bSkipFlag = true;
                            isEndTimeValid = false;
                        }
                    }

                    // Both values are rebuilt only when date and time passed: ConvertToNormalDate
                    // reformats the dd/MM/yyyy text, the time is appended after a space, and
                    // Convert.ToDateTime parses the result under the current culture. When either
                    // side is invalid the fields keep the previous row's values.
                    if (isStartTimeValid && isEndTimeValid)
                    {
                        this.dtStartDate = Convert.ToDateTime(MFCommonMethods.ConvertToNormalDate(this.strActStartDate) + " " + this.strStartTime);
                        this.dtEndDate = Convert.ToDateTime(MFCommonMethods.ConvertToNormalDate(this.strActEndDate) + " " + this.strEndTime);
                    }

                    // The end must be strictly later than the start: CompareTo returns 0 for equal
                    // instants, which is below 1 and rejected. For example, start 09:00 and end
                    // 09:00 on the same day fails, while the same day with end 15:00 passes.
                    if ((isStartTimeValid && isEndTimeValid) && (this.strActEndDate.Length != 0 && this.dtEndDate.CompareTo(dtStartDate) < 1))
                    {
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF417"));
                        bSkipFlag = true;
                    }
                    #endregion
                    #region AMC Date Format
                    // The date format is required and, after upper-casing, must be MMDDYYYY or
                    // DDMMYYYY.
                    if (this.strAMCDateFormat.Length == 0)
                    {
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF451"));
                        bSkipFlag = true;

                    }
                    else
                    {
                        if (this.strAMCDateFormat.Trim() != "MMDDYYYY" && this.strAMCDateFormat.Trim() != "DDMMYYYY")
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF452"));
                            bSkipFlag = true;
                        }
                    }
                    #endregion
                    #region Display To RTA
                    // For an RTA code outside MF_RTA_ALLOWED_LIST the column is ignored and
                    // nDisplayInRTA becomes 0; for an allowed code it is required and must be 0 or
                    // 1, and only then is it parsed into the field.
                    if (!MFConfigManager.MF_RTA_ALLOWED_LIST.Contains(strRTACode))
                    {
                        nDisplayInRTA = 0;
                    }
                    else
                    {
                        if (strDisplayInRTA.Length == 0)
                        {
                            objErrorLog.Append("\r\n - Display In RTA is not provided. ");
                            bSkipFlag = true;
                        }
                        else if (strDisplayInRTA.Trim() != "0" && strDisplayInRTA.Trim() != "1")
                        {
                            objErrorLog.Append("\r\n - Invalid Display In RTA  provided - It should be either 0 (InActive) or 1 (Active)");
                            bSkipFlag = true;
                        }
                        else
                        {
                            nDisplayInRTA = int.Parse(strDisplayInRTA.Trim());
                        }


                    }




                    #endregion


                    // Each BSE flag column may be empty, 0 or 1; anything else, such as 2 or Y,
                    // marks the row to be skipped.
                    if (!(strBSEXSIP.Trim().Equals("0") || strBSEXSIP.Trim().Equals("1") || strBSEXSIP.Trim().Equals("")))
                    {
                        objErrorLog.Append("\r\n - BSE XSIP can be Either 0 or 1 only ");
                        bSkipFlag = true;

                    }
                    if (!(strBSEISIP.Trim().Equals("0") || strBSEISIP.Trim().Equals("1") || strBSEISIP.Trim().Equals("")))
                    {
                        objErrorLog.Append("\r\n - BSE ISIP can be Either 0 or 1 only ");
                        bSkipFlag = true;

                    }
                    if (!(strBSESIP.Trim().Equals("0") || strBSESIP.Trim().Equals("1") || strBSESIP.Trim().Equals("")))
                    {
                        objErrorLog.Append("\r\n - BSE SIP can be Either 0 or 1 only ");
                        bSkipFlag = true;

                    }
                    // Parsing happens only for rows with no errors, which keeps int.Parse from
                    // seeing invalid text, and an empty column becomes 0. For example, columns
                    // empty, 1 and 0 give nBSEXSIP 0, nBSEISIP 1 and nBSESIP 0.
                    if (!bSkipFlag)
                    {
                        nBSEXSIP = int.Parse(strBSEXSIP.Trim().Equals("") ? "0" : strBSEXSIP.Trim());
                        nBSEISIP = int.Parse(strBSEISIP.Trim().Equals("") ? "0" : strBSEISIP.Trim());
                        nBSESIP = int.Parse(strBSESIP.Trim().Equals("") ? "0" : strBSESIP.Trim());
                    }

                    #region Import AMC Details
                    // A row with any failed check writes its collected messages to the upload log,
                    // counts as a failure and never reaches the database.
                    if (bSkipFlag)
                    {
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, objErrorLog.ToString());
                        nFailureCount++;
                        continue;
                    }
                    else
                    {
                        // The stored row returns 0 for success; -1, -2 and -3 get fixed text
                        // messages here, and any other value gets the generic WAMF64 message
                        // before the entry is logged.
                        int iSvalue = ImportAMCMaster();
                        if (iSvalue == 0)
                        {
                            nSucessCount++;
                        }
                        else
                        {
                            nFailureCount++;
                            if (iSvalue == -1)
                            {
                                objErrorLog.Append("\r\n - RTA Code does not exist in RTA Master");
                            }
                            else if (iSvalue == -2)
                            {
                                objErrorLog.Append("\r\n - AMC Name already exists");
                            }
                            else if (iSvalue == -3)
                            {
                                objErrorLog.Append("\r\n - RTA AMC Code already exists");
                            }
                            else
                            {
                                objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                            }
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, objErrorLog.ToString());
                        }
                    }
                    #endregion

                }
                catch (Exception ex)
                {
                    // Any exception in a row, such as a short row, a failed parse or a database
                    // error, is logged with the configured stack-trace setting, appended to that
                    // row's upload log entry and counted as a failure, and reading continues with
                    // the next line.
                    ErrorLog.WriteLog("AMCMaster.cs", "ImportAMCMaster", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, objErrorLog.ToString());
                    nFailureCount++;
                }
            }

            // Success requires every counted data row to have been stored; an empty file leaves
            // both counts at 0 and is reported as success, while a rejected header always gives
            // false.
            if (nSucessCount != nCurrentRowIndex) { objGenericResponse.ResponseStatus = false; }
            else { objGenericResponse.ResponseStatus = true; }
            if (isValidStructure) { objGenericResponse.ResponseStatus = false; }


            // Totals cover data rows only; the header line is never included.
            objGenericResponse.TotalRecords = nCurrentRowIndex;
            objGenericResponse.SucessRecords = nSucessCount;
            objGenericResponse.FailedRecords = nFailureCount;

            // The reader is closed here, after the loop and the result fields are set.
            objStreamReader.Close();
            objStreamReader.Dispose();
            return objGenericResponse;
        }

        /// <summary>
        /// Import Method
        /// </summary>
        public int ImportAMCMaster()
        {
            // Stores the current field values as one imported row and returns the procedure's
            // scalar unchanged, leaving the meaning of each code to the caller. It expects fields
            // already validated by the CSV import, because strStatus goes through Convert.ToInt32
            // and the dates come from dtStartDate and dtEndDate.
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(this.strConnection);
            }

            string strXMLMapping = CreateMappingXml();

            // Values are again matched to parameters by position, so this list must follow
            // stp_MFImportAMCMaster's parameter order; here the mapping XML comes after the date
            // format rather than second as in the add and edit procedure, and both codes are
            // upper-cased again even when set directly.
            return Convert.ToInt32(dbWebAdmin.ExecuteScalar("stp_MFImportAMCMaster", this.strAMCCode.ToUpper(), this.strExtAMCCode.ToUpper()
                                           , this.strAMCName, Convert.ToInt32(this.strStatus), this.strRTACode
                                           , this.strAddLine1, this.strAddLine2, this.strAddLine3, this.strCity, this.strState, this.strPinCode
                                           , this.strPhoneNo, this.strFaxNoRes, this.strFaxNoOff, this.strEmailId, this.strAMCWebsite
                                           , this.strTrusteeName, this.strChairmanName, this.strSponsorName
                                           , this.strMandatoryFolio, Convert.ToInt32(this.bTransferInFlag), Convert.ToInt32(this.bNRIFlag)
                                           , this.dtStartDate, this.dtEndDate, this.strAMCDateFormat, strXMLMapping
                                           , this.nDisplayInRTA, this.nBSEXSIP, this.nBSEISIP, this.nBSESIP));
        }

        /// <summary>
        /// Builds the exchange mapping sent to both save procedures: an XML declaration and one
        /// AMCMapping element holding three Exchange elements, Code 1 with strAMCCode, Code 2 with
        /// strNseAmcCode and Code 3 with strBseAmcCode. GetAMCMaster reads codes 2 and 3 back into
        /// the NSE and BSE fields.
        /// </summary>
        private string CreateMappingXml()
        {
            string strResponse = string.Empty;
            XmlNode n;
            XmlDocument doc = new XmlDocument();

            XmlNode docNode = doc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
            doc.AppendChild(docNode);
            n = doc.CreateNode(XmlNodeType.Element, "AMCMapping", string.Empty);

            XmlElement node = doc.CreateElement("Exchange");
            node.Attributes.Append(MFCommonMethods.CreateAttribute(doc, "Code", "1"));
            node.Attributes.Append(MFCommonMethods.CreateAttribute(doc, "MappedCode", strAMCCode));
            n.AppendChild(node);
            // Appending n again after each child moves the same node instead of adding a second
            // root, because AppendChild first detaches a node that is already in the tree; the
            // document keeps one AMCMapping element.
            doc.AppendChild(n);

            XmlElement node1 = doc.CreateElement("Exchange");
            node1.Attributes.Append(MFCommonMethods.CreateAttribute(doc, "Code", "2"));
            node1.Attributes.Append(MFCommonMethods.CreateAttribute(doc, "MappedCode", strNseAmcCode));
            n.AppendChild(node1);
            doc.AppendChild(n);

            XmlElement node2 = doc.CreateElement("Exchange");
            node2.Attributes.Append(MFCommonMethods.CreateAttribute(doc, "Code", "3"));
            node2.Attributes.Append(MFCommonMethods.CreateAttribute(doc, "MappedCode", strBseAmcCode));
            n.AppendChild(node2);
            doc.AppendChild(n);

            // InnerXml returns the whole document, declaration first, as one string of markup.
            return doc.InnerXml;
        }

        /// <summary>
        /// Returns the collected error messages for an AMC code, or an empty string when it passes.
        /// An empty code gives only the missing-code message; otherwise the 15-character limit and
        /// the ContainSpecialCharacters check run independently, so a 16-character code failing the
        /// character check gives two messages.
        /// </summary>
        internal static string ValdiateAMCCode(string strAMCCode)
        {
            StringBuilder objErrorLog = new StringBuilder();

            if (strAMCCode.Length == 0)
            {
                objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF101"));
            }
            else
            {
                if (strAMCCode.Length > 15)
                {
                    objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF102"));
                }
                if (!MFCommonMethods.ContainSpecialCharacters(strAMCCode, "N"))
                {
                    objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF103"));
                }
            }
            return objErrorLog.ToString();
        }

        /// <summary>
        /// Import AMC Bank Details
        /// </summary>
        /// <param name="strFileName">File name</param>
        /// <param name="strNodeName">Node name</param>
        /// <param name="strMFFormatFile">Format filepath</param>
        /// <param name="strTimeStamp">Timestamp</param>
        /// <returns>GenericResponse</returns>
        public GenericResponse ImportAMCBankDetails(string strFileName, string strNodeName, string strMFFormatFile, string strTimeStamp, string strMFConnectionString)
        {
            // Reads a six-column CSV of bank details and updates each AMC's bank row through a
            // stored procedure, using only locals and the given connection name and leaving the
            // instance fields untouched. The strNodeName and strMFFormatFile arguments are not
            // read here.
            GenericResponse objGenericResponse = new GenericResponse();
            StreamReader objStreamReader = new StreamReader(new FileStream(strFileName, FileMode.Open));
            string strCurrentRow;
            string[] strUploadedValues = null;

            string strAmcCode = string.Empty;
            string strBankName = string.Empty;
            string strAccountType = string.Empty;
            string strAccountNumber = string.Empty;
            string strIFSCCode = string.Empty;
            string strBranchName = string.Empty;

            int nCurrentRowIndex = 0; int nSucessCount = 0; int nFailureCount = 0;
            // Here the structure flag starts true and a bad header sets it false, the opposite
            // polarity of the flag in the AMC import.
            bool isValidStructure = true;
            StringBuilder objNameHeaderError = new StringBuilder();

            objNameHeaderError.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
            objNameHeaderError.Append("IMPORT FAILED FOR - IMPORT AMC BANK DETAILS");
            ErrorLog.WriteUploadFileLog(strTimeStamp, objNameHeaderError.ToString());

            bool isHeadersSkipped = false;
            bool bFlag = false;
            StringBuilder objErrorLog = null;

            while ((strCurrentRow = objStreamReader.ReadLine()) != null)
            {
                try
                {
                    // bFlag means the row is still valid; each failed check clears it while the
                    // remaining checks still run and add their messages.
                    bFlag = true;
                    objErrorLog = new StringBuilder();
                    objErrorLog.Append("\r\n====== FOR ROW : " + (nCurrentRowIndex + 2) + " ========");

                    strUploadedValues = MFCommonMethods.SplitCsv(strCurrentRow);
                    if (!isHeadersSkipped)
                    {
                        // The header must split into exactly six fields; otherwise the file-level
                        // message is logged and reading stops with no rows counted.
                        if (strUploadedValues.Length != 6)
                        {
                            objErrorLog.Append("\r\n - Please select a valid file to import");
                            ErrorLog.WriteUploadFileLog(strTimeStamp, objErrorLog.ToString());
                            isValidStructure = false;
                            break;
                        }
                        else
                        {
                            isHeadersSkipped = true;
                            continue;
                        }

                    }
                    else
                    {
                        nCurrentRowIndex++;
                    }

                    // Columns are read by fixed position without upper-casing; a short data row
                    // throws in this indexing and is counted as a failure by the catch below.
                    strAmcCode = strUploadedValues[0].Trim();
                    strBankName = strUploadedValues[1].Trim();
                    strAccountType = strUploadedValues[2].Trim();
                    strAccountNumber = strUploadedValues[3].Trim();
                    strIFSCCode = strUploadedValues[4].Trim();
                    strBranchName = strUploadedValues[5].Trim();

                    string strValidation = ValdiateAMCCode(strAmcCode);
                    if (strValidation.Length != 0)
                    {
                        objErrorLog.Append(strValidation);
                        bFlag = false;
                    }

                    #region AMC BankName
                    // The bank name reuses the AMC-name rules and messages WAMF5, WAMF6 and WAMF7:
                    // required, IsAlphaForName with true, and at most 100 characters.
                    if (string.IsNullOrEmpty(strBankName))
                    {
                        bFlag = false;
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF5"));
                    }
                    else
                    {
                        if (!MFCommonMethods.IsAlphaForName(strBankName, true))
                        {
                            bFlag = false;
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF6"));
                        }
                        if (strBankName.Length > 100)
                        {
                            bFlag = false;
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF7"));
                        }
                    }
                    #endregion
                    #region AMC Account Type
                    // The account type is required, at most 40 characters and must pass
                    // IsValidAlphaNumeric.
                    if (string.IsNullOrEmpty(strAccountType))
                    {
                        bFlag = false;
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF136"));
                    }
                    else
                    {
                        if (strAccountType.Length > 40)
                        {
                            bFlag = false;
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF299"));
                        }
                        if (!MFCommonMethods.IsValidAlphaNumeric(strAccountType))
                        {
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF300"));
                            bFlag = false;
                        }
                    }
                    #endregion
                    #region AMC Account Number
                    // The account number is required, at most 50 characters and must pass
                    // IsValidBankAccountNo.
                    if (string.IsNullOrEmpty(strAccountNumber))
                    {
                        bFlag = false;
                        objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF301"));
                    }
                    else
                    {
                        if (strAccountNumber.Length > 50)
                        {
                            bFlag = false;
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF302"));
                        }
                        if (!GenericMethods.IsValidBankAccountNo(strAccountNumber))
                        {
                            bFlag = false;
                            objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF469"));
                        }
                    }
                    #endregion
                    #region AMC Bank IFSC Code
                    // The IFSC code is optional; the length test comes first and the format test
                    // runs only when the length is acceptable, so one value yields at most one
                    // IFSC message.
                    if (!string.IsNullOrEmpty(strIFSCCode))
                    {
                        if (strIFSCCode.Length > 11)
                        {
                            bFlag = false;
                            objErrorLog.Append("\r\n - IFSC Code contains more than 11 characters.");
                        }
                        else if (!GenericMethods.IsValidIFSCCode(strIFSCCode))
                        {
                            bFlag = false;
                            objErrorLog.Append("\r\n - IFSC Code contains invalid characters or not in proper format.");
                        }
                    }
                    #endregion
                    #region AMC Bank Branch Name
                    // The branch name is optional and follows the same pattern: a 40-character
                    // limit first, then the character check only for values within that limit.
                    if (!string.IsNullOrEmpty(strBranchName))
                    {
                        if (strBranchName.Length > 40)
                        {
                            bFlag = false;
                            objErrorLog.Append("\r\n - Branch Name contains more than 40 characters.");
                        }
                        else if (!GenericMethods.IsAlphaAndNumericForBankBranchName(strBranchName, true))
                        {
                            bFlag = false;
                            objErrorLog.Append("\r\n - Branch Name contains invalid characters.");
                        }
                    }
                    #endregion

                    #region Import AMC Bank Details
                    // An invalid row writes its collected messages to the upload log, counts as a
                    // failure and is not sent to the database.
                    if (!bFlag)
                    {
                        ErrorLog.WriteUploadFileLog(strTimeStamp, objErrorLog.ToString());
                        nFailureCount++;
                        continue;
                    }
                    else
                    {
                        int nResult;

                        // Each valid row opens a Database from strMFConnectionString, and the six
                        // values go by position to stp_MFUpdateAMCBankDetails.
                        Database dbWebAdmin = DatabaseFactory.CreateDatabase(strMFConnectionString);
                        nResult = Convert.ToInt32(dbWebAdmin.ExecuteScalar("stp_MFUpdateAMCBankDetails", strAmcCode, strBankName, strAccountType, strAccountNumber
                            , strIFSCCode, strBranchName));

                        // Only 0 counts as success and only -1 as a logged failure. Any other
                        // result adds to neither counter, so such a row makes SucessRecords fall
                        // short of TotalRecords and the check below sets the status to false.
                        if (nResult != -1)
                        {
                            if (nResult == 0)
                            {
                                nSucessCount++;
                            }
                        }
                        else
                        {
                            nFailureCount++;
                            objErrorLog.Append("\r\nAMC Code not found for selected combination in AMC Master");
                            ErrorLog.WriteUploadFileLog(strTimeStamp, objErrorLog.ToString());
                        }
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Any exception in a row is logged with the configured stack-trace setting,
                    // added to that row's upload log entry and counted as a failure before the
                    // next line is read.
                    ErrorLog.WriteLog("AMCMaster.cs", "ImportAMCBankDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    objErrorLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                    ErrorLog.WriteUploadFileLog(strTimeStamp, objErrorLog.ToString());
                    nFailureCount++;
                }
            }

            // These lines only ever set ResponseStatus to false; a run in which every row succeeds
            // returns the value GenericResponse holds after construction.
            if (nSucessCount != nCurrentRowIndex) { objGenericResponse.ResponseStatus = false; }
            if (!isValidStructure) { objGenericResponse.ResponseStatus = false; }

            objGenericResponse.TotalRecords = nCurrentRowIndex;
            objGenericResponse.SucessRecords = nSucessCount;
            objGenericResponse.FailedRecords = nFailureCount;

            // The reader is closed only here, after the totals are filled in.
            objStreamReader.Close();
            objStreamReader.Dispose();
            return objGenericResponse;
        }

        /// <summary>
        /// Get AMC Bank Details
        /// </summary>
        /// <param name="strAMCCode">AMC Code</param>
        /// <param name="strMFConnectionString">MF Connection</param>
        /// <returns>GenericResponse</returns>
        public static GenericResponse GetAMCBankDetails(string strAMCCode, string strMFConnectionString)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            // Opens its own Database from the given configuration name and touches no instance
            // state.
            Database dbWebAdmin = DatabaseFactory.CreateDatabase(strMFConnectionString);

            DataSet dsAMC = dbWebAdmin.ExecuteDataSet("stp_MFGetAMCBankDetails", strAMCCode);
            // A null data set or one with no tables gives a false status; otherwise the first
            // table, even when empty, is returned as ResponseObject with a true status.
            if (dsAMC == null)
            {
                objGenericResponse.ResponseStatus = false;
            }
            else if (dsAMC.Tables.Count > 0)
            {
                DataTable dtAMCBank = dsAMC.Tables[0];
                objGenericResponse.ResponseStatus = true;
                objGenericResponse.ResponseObject = dtAMCBank;
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
            }
            return objGenericResponse;
        }

    }
}
