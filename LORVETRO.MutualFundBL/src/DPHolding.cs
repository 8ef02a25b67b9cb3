/*
 * Imports holding rows from an eight-column CSV file, checks each row against lookup tables the
 * caller supplies, and writes it through stored procedures; it also offers a flush path and a
 * bulk-load path. The instance fields hold the one row being processed. ImportDPHoldingsCSVFile
 * fills them from each line, ValidateDetails reads them and may rewrite them or insert a holding
 * itself through InsertUpdateHoldings, and InsertUpdateDPHoldings then sends them. dbAdmin is
 * created from strConnection on first use and reused. DPHoldingUpload instead truncates a staging
 * table, runs a hidden command built by SchemeMaster, and lets a stored procedure import the rows
 * and report counts.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.IO;
using System.Data;
using LORVETRO.GenericBL;
using LORVETRO.UserBL;

namespace LORVETRO.MutualFundBL
{
    public class DPHolding
    {

        /// <summary>
        /// Each instance's own database, created from its connection string on first use.
        /// </summary>
        Database dbAdmin;
        /// <summary>
        /// Connection string given to the constructor; every lazy creation of dbAdmin, and the
        /// local Database in DPHoldingUpload, is built from it.
        /// </summary>
        private string strConnection = string.Empty;
        /// <summary>
        /// From here down to strCostValue the fields describe the current row only; each import
        /// loop overwrites them, so an instance handles one row at a time.
        /// </summary>
        private string strUserId = string.Empty;
        private string strGroupId = string.Empty;
        private string strISIN = string.Empty;
        private string strFolioNo = string.Empty;
        /// <summary>
        /// Holds the units column as text; ValidateAmountUnits checks it before Convert.ToDecimal
        /// parses it in the quantity and cost steps.
        /// </summary>
        private string nUnits = string.Empty;
        private string strAction = string.Empty;
        private string strRemarks = string.Empty;
        private string strExchCode = string.Empty;
        /// <summary>
        /// strExchCode, strAMCCode, strSchemeCode and strEnteredByWAAdminId are filled only in
        /// ValidateDetails, from a row matched in the second lookup table, and are read by
        /// InsertUpdateHoldings.
        /// </summary>
        private string strAMCCode = string.Empty;
        private string strSchemeCode = string.Empty;
        /// <summary>
        /// Comes from the eighth CSV column; when that is blank, ValidateDetails falls back to the
        /// matched lookup row's price.
        /// </summary>
        private string strAvgPurPrice = string.Empty;
        private string strEnteredByWAAdminId = string.Empty;
        /// <summary>
        /// Set in ValidateDetails to units times average price just before InsertUpdateHoldings
        /// runs; for example 10.5 units at 20 gives 210.0.
        /// </summary>
        private string strCostValue=string.Empty;
     

        /// <summary>
        /// Only stores the connection string; no database object exists until the first call that
        /// needs one.
        /// </summary>
        public DPHolding(string strConnString)
        {
            this.strConnection = strConnString;
        }

        /// <summary>
        /// Passes the XML text as the only argument to stp_MFGetHoldingsDetailsForUser; on an
        /// exception the response is returned as is, with no dataset assigned and ResponseStatus at
        /// its initial value.
        /// </summary>
        public static GenericResponse GetHoldingsDetailsForUser(string strUserDetailsXML, string strMFConn)
        {
            GenericResponse gr = new GenericResponse();
            try
            {
                // A fresh Database is built on each call from the argument, independent of any
                // instance state.
                Database dbAdmin = DatabaseFactory.CreateDatabase(strMFConn);
                gr.ResponseDataset = dbAdmin.ExecuteDataSet("stp_MFGetHoldingsDetailsForUser", strUserDetailsXML);
                if (gr.ResponseDataset == null)
                {
                    gr.ResponseStatus = false;
                }

                return gr;
            }
            catch (Exception)
            {
                return gr;
            }
        }

        /// <summary>
        /// Reads the file line by line: the first line is taken as a header and only its column
        /// count is checked, every later line is copied into the row fields, validated, and sent to
        /// InsertUpdateDPHoldings. Each failing row gets its own block in the upload log, and the
        /// response carries total, success and failure counts.
        /// </summary>
        public GenericResponse ImportDPHoldingsCSVFile(string strImportFilePath, string strXMLNodeName, string strColumnMappingXMLPath, string strErrorLogFileName, string strEnteredBy, DataSet dsAdditionalDetails, string strUserUniqueId, string strImportSelectionType)
        {
            GenericResponse gr = new GenericResponse();
            // int.TryParse always overwrites the out value, so the initial 1 never survives: "42"
            // gives 42, while "abc" or null gives 0.
            int nModifiedByWAUserId = 1;
            int.TryParse(strUserUniqueId, out nModifiedByWAUserId);
            // Opened outside the try block, so a missing file or a locked file throws straight to
            // the caller.
            StreamReader sr_Input = new StreamReader(new FileStream(strImportFilePath, FileMode.Open));
            string strInputRows;
            // Split To get Columns
            string[] columns = null;
            int nTotalRecordCount = 0;
            int nSucessRecordCount = 0;
            int nFailedRecordCount = 0;

            StringBuilder sbFileRows = new StringBuilder();
            // Timestamp as HH:mm:ss, built from three separate DateTime.Now reads.
            sbFileRows.Append((DateTime.Now.Hour).ToString("00") + ":" + (DateTime.Now.Minute).ToString("00") + ":" + (DateTime.Now.Second).ToString("00") + " : ");
            sbFileRows.Append("IMPORT FAILED FOR - DP HOLDINGS UPLOAD");

            // This heading is written before any row is read, so it appears in the log even when
            // every row succeeds.
            ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbFileRows.ToString());          
      
            StringBuilder sbRow = null;
            bool bFileSelected = false;
            bool bFileSelectedError = false;
            while ((strInputRows = sr_Input.ReadLine()) != null)
            {
                try
                {

                    // Log the Row Number being Executed
                    sbRow = new StringBuilder();
                    // Numbering counts data rows only, since the header does not increment the
                    // total: the first data row is logged as ROW : 1.
                    sbRow.Append("\r\n====== FOR ROW : " + (nTotalRecordCount + 1).ToString() + " ========");
                     columns = MFCommonMethods.SplitCsv(strInputRows);
                    // Only the first line is checked for exactly eight columns; a wrong count
                    // stops the import with no data row counted, and a correct one skips the
                    // header.
                    if (!bFileSelected)
                    {
                        if (columns.Length != 8)
                        {
                            sbRow.Append("\r\n - Please select a valid file to import");
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                            bFileSelectedError = true;
                            break;
                        }
                        else
                        {
                            bFileSelected = true;
                            continue;
                        }
                    }
                    // Counted before validation, so rows that later fail or throw are still part
                    // of the total.
                    nTotalRecordCount = nTotalRecordCount + 1;

                    // Column order is group, user, beneficiary id, ISIN, units, action, remarks,
                    // average price. Only group, user, beneficiary id and action are upper-cased.
                    // A data row with fewer than eight columns throws here and is counted as
                    // failed by the catch.
                    this.strGroupId = columns[0].Trim().ToUpper();
                    this.strUserId = columns[1].Trim().ToUpper();
                    this.strFolioNo = columns[2].Trim().ToUpper();
                    this.strISIN = columns[3].Trim();
                    this.nUnits= columns[4].Trim();
                    this.strAction = columns[5].Trim().ToUpper();
                    this.strRemarks = columns[6].Trim();
                    this.strAvgPurPrice = columns[7].Trim();

                    // ValidateDetails returns true when the row failed. A row matched in the
                    // second lookup table may already have been inserted by it, and on success it
                    // still goes on to InsertUpdateDPHoldings.
                    if (ValidateDetails(sbRow, strUserUniqueId, dsAdditionalDetails))
                    {
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                        nFailedRecordCount = nFailedRecordCount + 1;
                    }
                    else
                    {
                        // Success means the stored procedure reported a non-zero rows-affected
                        // value.
                        if (InsertUpdateDPHoldings(nModifiedByWAUserId))
                        {
                            nSucessRecordCount = nSucessRecordCount + 1;
                        }
                        else
                        {
                            nFailedRecordCount = nFailedRecordCount + 1;
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                        }
                    }
                }
                catch (Exception exp)
                {
                    // The exception goes to the general log while the row's block, with the
                    // generic failure message, goes to the upload log.
                    ErrorLog.WriteLog("DPHolding.cs", "ImportDPHoldingsCSVFile", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exp);
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                    nFailedRecordCount = nFailedRecordCount + 1;
                }
            }
            // Success only when every counted row succeeded; a header-only file gives 0 of 0 and
            // so counts as success unless the header itself was rejected below.
            if (nSucessRecordCount == nTotalRecordCount) { gr.ResponseStatus = true; } else { gr.ResponseStatus = false; }
            if (bFileSelectedError)
            {
                gr.ResponseStatus = false;
            }
            gr.TotalRecords = nTotalRecordCount;
            gr.SucessRecords = nSucessRecordCount;
            gr.FailedRecords = nFailedRecordCount;

            // The reader is closed only here, after the loop ends normally.
            sr_Input.Close();
            sr_Input.Dispose();
            return gr;
        }

        /// <summary>
        /// Runs in two passes. The first scans every data row and refuses the flush if any has
        /// action A or S. Otherwise, with selection type "1" the file is read again and the flush
        /// procedure is called once per data row for that row's group and user; with any other type
        /// it is called once with the instance's current user and group fields, which this method
        /// does not set.
        /// </summary>
        public GenericResponse ImportDPHoldingsFlushSelectedUser(string strImportFilePath, string strXMLNodeName, string strColumnMappingXMLPath, string strErrorLogFileName, string strEnteredBy, DataSet dsAdditionalDetails, string strUserUniqueId, string strImportSelectionType)
        {
            GenericResponse gr = new GenericResponse();
            bool bCSVSuccess = false;
            int nModifiedByWAUserId = 1;
            int.TryParse(strUserUniqueId, out nModifiedByWAUserId);
            StreamReader sr_Input = new StreamReader(new FileStream(strImportFilePath, FileMode.Open));
            string strInputRows;
            // Split To get Columns
            string[] columns = null;
      
            // A rejected header only ends this scan; it does not set bCSVSuccess, so it does not
            // by itself stop the flush below.
            bool bFileSelected = false;

            StringBuilder sbRow = null;
            while ((strInputRows = sr_Input.ReadLine()) != null)
            {
                try
                {

                    sbRow = new StringBuilder();

                    columns = MFCommonMethods.SplitCsv(strInputRows);
                    if (!bFileSelected)
                    {
                        if (columns.Length != 8)
                        {
                            sbRow.Append("\r\n - Please select a valid file to import");
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());                           
                            break;
                        }
                        else
                        {
                            bFileSelected = true;
                            continue;
                        }
                    }

                    // This local hides the strAction field, which this method leaves unchanged.
                    string strAction = columns[5].Trim().ToUpper();
                    // The value was upper-cased, so "a" and "s" also stop the flush; R and any
                    // other action pass.
                    if (strAction == "A" || strAction == "S")
                    {
                        bCSVSuccess = true;
                        sbRow.Append("\r\n - Within Flush DP Holdings for selected option (Selected User) / (All User) the File should not contain any Record with Action A or S.");
                        // bCSVSuccess is set when a forbidden row is found, and the message stays
                        // in sbRow for the log write in the else branch below.
                        break;
                    }
                }
                catch (Exception exp)
                {
                    // A failing row is logged and the scan continues; for example a row with fewer
                    // than six columns throws at columns[5] and is skipped.
                    ErrorLog.WriteLog("DPHolding.cs", "ImportDPHoldingsFlushSelectedUser", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exp);
                }
            }
            sr_Input.Close();
            sr_Input.Dispose();
            if (!bCSVSuccess)
            {
                // Only the exact string "1" selects the per-row flush.
                if (strImportSelectionType == "1")
                {
                    // The first reader was closed above, so the file is opened again from the
                    // start.
                    sr_Input = new StreamReader(new FileStream(strImportFilePath, FileMode.Open));
                    strInputRows = "";
                    // Split To get Columns
                    columns = null;
                    StringBuilder sbFileRows = new StringBuilder();
                    sbFileRows.Append((DateTime.Now.Hour).ToString("00") + ":" + (DateTime.Now.Minute).ToString("00") + ":" + (DateTime.Now.Second).ToString("00") + " : ");
                    sbFileRows.Append("IMPORT FAILED FOR - DP HOLDINGS UPLOAD");

                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbFileRows.ToString());

                    sbRow = null;
                    // One builder serves the whole second pass; it only collects a header
                    // rejection message.
                    sbRow = new StringBuilder();
                    bFileSelected = false;
                    while ((strInputRows = sr_Input.ReadLine()) != null)
                    {
                        try
                        {
                            columns = MFCommonMethods.SplitCsv(strInputRows);
                            // The header check is repeated because this pass starts again from the
                            // first line.
                            if (!bFileSelected)
                            {
                                if (columns.Length != 8)
                                {
                                    sbRow.Append("\r\n - Please select a valid file to import");
                                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                                    break;
                                }
                                else
                                {
                                    bFileSelected = true;
                                    continue;
                                }
                            }

                            // Only the group and user columns are used; a file listing the same
                            // user several times flushes that user once per row.
                            this.strGroupId = columns[0].Trim().ToUpper();
                            this.strUserId = columns[1].Trim().ToUpper();

                            // The result is not checked, and failures in this loop only reach the
                            // general log; ResponseStatus is set to true below either way.
                            InsertUpdateDPHoldingsFlush(nModifiedByWAUserId, strImportSelectionType);

                        }
                        catch (Exception exp)
                        {
                            ErrorLog.WriteLog("DPHolding.cs", "ImportDPHoldingsFlushSelectedUser", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exp);
                        }
                    }
                    sr_Input.Close();
                    sr_Input.Dispose();
                }
                else
                {
                    // The instance's current strUserId and strGroupId are sent, empty strings on a
                    // fresh instance.
                    InsertUpdateDPHoldingsFlush(nModifiedByWAUserId, strImportSelectionType);
                }
                gr.ResponseStatus = true;
            }
            else
            {
                gr.ResponseStatus = false;
                // sbRow holds the message appended when the A or S row was found.
                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
            }
            return gr;
        }

        /// <summary>
        /// Sends the row fields by position, so their order must match the parameters of
        /// stp_MFImportDPHoldings; the average price is not sent. Any non-zero rows-affected value,
        /// including -1, counts as success.
        /// </summary>
        public bool InsertUpdateDPHoldings(int nModifiedByWAUserId)
        {
            bool blnResult = false;
            // Lazy creation; the same Database is reused for later rows of the import.
            if (dbAdmin == null) { dbAdmin = DatabaseFactory.CreateDatabase(strConnection); }
            int nResult = dbAdmin.ExecuteNonQuery("stp_MFImportDPHoldings",
           this.strUserId,
            this.strGroupId,
            this.strISIN,
            this.strFolioNo,
            this.nUnits,
            this.strAction,
            this.strRemarks,
            nModifiedByWAUserId);
            if (nResult == 0)
            {
                blnResult = false;
            }
            else
            {
                blnResult = true;
            }
            return blnResult;
        }

        /// <summary>
        /// Sends user, group, modifier and selection type by position to stp_MFFlushDPHoldings; a
        /// non-zero rows-affected value, including -1, is reported as true.
        /// </summary>
        public bool InsertUpdateDPHoldingsFlush(int strModifiedByWAUserId, string strImportSelectionType)
        {
            bool blnResult = false;
            if (dbAdmin == null)
            {
                dbAdmin = DatabaseFactory.CreateDatabase(strConnection);
            }
            int nResult = dbAdmin.ExecuteNonQuery("stp_MFFlushDPHoldings",
                this.strUserId,
                this.strGroupId,
                strModifiedByWAUserId,
                strImportSelectionType);
            if (nResult == 0)
            {
                blnResult = false;
            }
            else
            {
                blnResult = true;
            }
            return blnResult;
        }

        /// <summary>
        /// Returns true when the row failed and appends one line per failed check to sbRow, so one
        /// row can collect several messages. Field checks run first. Only when all of them pass are
        /// the caller's lookup tables searched: a match in Tables[0] gets exchange and quantity
        /// checks, a match in Tables[1] gets exchange and status checks and is inserted through
        /// InsertUpdateHoldings, and a row matched in neither takes its message code from
        /// Tables[3].
        /// </summary>
        private bool ValidateDetails(System.Text.StringBuilder sbRow, string strUserUniqueId, DataSet dsAdditionalDetails)
        {
            bool blnValidationFailed = false;
            // Tracks only user and group failures, so User.ValidateClientId runs only when both
            // ids are 1 to 10 characters long.
            bool blnClintValidationFalied = false;

            if (strUserId.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF119"));
                blnValidationFailed = true;
                blnClintValidationFalied = true;
            }
            else if (this.strUserId.Length > 10)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF120"));
                blnValidationFailed = true;
                blnClintValidationFalied = true;
            }

            if (strGroupId.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF121"));
                blnValidationFailed = true;
                blnClintValidationFalied = true;
            }
            else if (this.strGroupId.Length > 10)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF122"));
                blnValidationFailed = true;
                blnClintValidationFalied = true;
            }
            if (blnClintValidationFalied == true)
            {

            }
            else
            {
                // A result of 0 from ValidateClientId rejects the user and group pair.
                if (User.ValidateClientId(strUserId, strGroupId) == 0)
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF511"));
                    blnValidationFailed = true;
                }

            }

            // Exactly 16 characters are required; 15 or 17 fails and the later checks on this
            // value are skipped.
            if (this.strFolioNo.Length !=  16)
            {
                sbRow.Append("\r\n - Beneficiary id should be of 16 Characters");
                blnValidationFailed = true;
            }
            else if (MFCommonMethods.ContainSpecialCharacters(this.strFolioNo, "N") == false)
            {
                sbRow.Append("\r\n - Beneficiary id sohuld be alphanumeric");
                blnValidationFailed=true;
            }
            else
            {
                // On success the field is replaced by DeriveNSDLBeneficiaryId's result, and every
                // later BenID lookup compares against that derived value, not the raw column.
                strFolioNo = MFCommonMethods.DeriveNSDLBeneficiaryId(strFolioNo);
            }

            // ISIN must be 1 to 12 characters; it is only trimmed, not upper-cased, so lookups
            // compare it case-sensitively.
            if (this.strISIN.Length == 0)
            {
                sbRow.Append("\r\n - ISIN is not provided");
                blnValidationFailed = true;
            }
            else if (this.strISIN.Length > 12)
            {
                sbRow.Append("\r\n - ISIN contains more than 12 characters");
                blnValidationFailed = true;
            }

            // Remarks are optional; only text longer than 200 characters fails.
            if (strRemarks.Length != 0)
            {
                if(strRemarks.Length > 200)
                {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF506"));
                blnValidationFailed = true;
                }
            }
            
            string strFailReason = string.Empty;
            // A non-blank return is the failure text and is logged as is; the limits passed in are
            // handed straight to ValidateAmountUnits.
            strFailReason = MFCommonMethods.ValidateAmountUnits(this.nUnits, "Units", 9, 4, false);
            if (strFailReason.Trim().Length != 0)
            {
                sbRow.Append("\r\n - " + strFailReason);
                blnValidationFailed = true;
            }

                // The action was upper-cased by the caller, so it must be one of R, A or S; an
                // empty action gets its own message.
                if (this.strAction.Length != 0)
                {
                    if (strAction == "R" || strAction == "A" || strAction == "S")
                    {
                    }
                    else
                    {
                        sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF509"));
                        blnValidationFailed = true;
                    }
                }
                else
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF508"));
                    blnValidationFailed = true;
                }
          

            // The lookups run only when every field check passed, because they parse nUnits with
            // Convert.ToDecimal and compare the derived beneficiary id.
            if (blnValidationFailed == false)
            {
                // Matches on group, user, beneficiary id and ISIN together; Field<string>
                // comparisons are exact and case-sensitive.
                if (dsAdditionalDetails.Tables[0].AsEnumerable()
                            .Where(x => x.Field<string>("GrpID") == strGroupId && x.Field<string>("UserID") == strUserId
                            && x.Field<string>("BenID") == strFolioNo && x.Field<string>("ISIN") == strISIN).Count() > 0)
                {
                  
                    DataRow dr = null;
                    // CopyToDataTable().Rows[0] takes the first match, the same row the Count
                    // check above found.
                    dr = dsAdditionalDetails.Tables[0].AsEnumerable()
                            .Where(x => x.Field<string>("GrpID") == strGroupId && x.Field<string>("UserID") == strUserId
                            && x.Field<string>("BenID") == strFolioNo && x.Field<string>("ISIN") == strISIN).CopyToDataTable().Rows[0];

                    string strExchangeAllowed = "0";
                    // The exchange code and flag from the matched row go to
                    // MFManager.IsExchangeAllowed, which returns a message code in strResponse
                    // when it refuses.
                    strExchangeAllowed = Convert.ToString(dr["nExchangeAllowed"]);
                    string strResponse;
                    if (MFManager.IsExchangeAllowed(Convert.ToString(dr["nExchangeCode"]), strExchangeAllowed, out strResponse) == false)
                    {
                        sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue(strResponse) + " for "+ strUserId);
                        blnValidationFailed = true;
                    }
                    // For R the row fails when units are below column 5: units 10 against 12 gives
                    // -2 and fails. A has no quantity check here.
                    if (strAction == "R")
                    {
                        if (Convert.ToDecimal(this.nUnits) - Convert.ToDecimal(dr.ItemArray[5]) < 0)
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF504"));
                            blnValidationFailed = true;
                        }
                    }
                    else if (strAction == "S")
                    {
                        // For S the row fails when units exceed column 4 minus column 5: with 100
                        // and 30, units of 70 pass and 80 fail.
                        if (Convert.ToDecimal(nUnits) > Convert.ToDecimal(dr.ItemArray[4]) - Convert.ToDecimal(dr.ItemArray[5]))
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF505"));
                            blnValidationFailed = true;
                        }
                    }
                    
                }
                else if (dsAdditionalDetails.Tables[1].AsEnumerable()
                            .Where(x => x.Field<string>("GrpID") == strGroupId && x.Field<string>("UserID") == strUserId
                            && x.Field<string>("BenID") == strFolioNo && x.Field<string>("ISIN") == strISIN).Count() > 0)
                {
                    string strExchangeAllowed = "0";
                    string strExchangeCode = string.Empty;
                   
                    // The match check above already guarantees this table has rows, so the
                    // exchange values are always read from drMatched here.
                    if (dsAdditionalDetails.Tables[1].Rows.Count>0)
                    {
                        DataRow drMatched = dsAdditionalDetails.Tables[1].AsEnumerable().First(x => x.Field<string>("GrpID") == strGroupId
                            && x.Field<string>("UserID") == strUserId && x.Field<string>("BenID") == strFolioNo && x.Field<string>("ISIN") == strISIN);
                        strExchangeAllowed = Convert.ToString(drMatched["nExchangeAllowed"]);
                        strExchangeCode = Convert.ToString(drMatched["nExchangeCode"]);
                    }
                    
                    string strResponse;
                    if (MFManager.IsExchangeAllowed(strExchangeCode, strExchangeAllowed, out strResponse) == false)
                    {
                        sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue(strResponse) + " for " + strUserId);
                        blnValidationFailed = true;
                    }
                    else  if (Convert.ToInt32(dsAdditionalDetails.Tables[2].AsEnumerable()
                            .Where(x => x.Field<string>("GrpID") == strGroupId && x.Field<string>("UserID") == strUserId
                            && x.Field<string>("BenID") == strFolioNo).CopyToDataTable().Rows[0].ItemArray[2])!=-1 )
                    {
                        DataRow dr = null;
                        dr= dsAdditionalDetails.Tables[1].AsEnumerable()
                            .Where(x => x.Field<string>("GrpID") == strGroupId && x.Field<string>("UserID") == strUserId
                            && x.Field<string>("BenID") == strFolioNo && x.Field<string>("ISIN") == strISIN).CopyToDataTable().Rows[0];
                        // Overwrites the row fields from Tables[1], whose column order is group,
                        // user, ISIN, beneficiary id, scheme, exchange, AMC code, price. These
                        // overwritten values are also what InsertUpdateDPHoldings later sends.
                        strGroupId = Convert.ToString(dr.ItemArray[0]);
                        strUserId = Convert.ToString(dr.ItemArray[1]);
                        strExchCode = Convert.ToString(dr.ItemArray[5]);
                        strAMCCode = Convert.ToString(dr.ItemArray[6]);
                        strSchemeCode = Convert.ToString(dr.ItemArray[4]);
                        strISIN = Convert.ToString(dr.ItemArray[2]);
                        strFolioNo = Convert.ToString(dr.ItemArray[3]);
                        // Takes the caller's id text as given, not the integer parsed in the
                        // import method.
                        strEnteredByWAAdminId = strUserUniqueId;
                        // A price from the file wins; only a blank one falls back to column 7, and
                        // if that is also blank the row fails with WAMF517.
                        if(strAvgPurPrice == string.Empty)
                        {
                            strAvgPurPrice = Convert.ToString(dr.ItemArray[7]);
                        }
                        if (strAvgPurPrice == string.Empty)
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF517"));
                            blnValidationFailed = true;
                        }
                        else if (IsAnyOrderInProcessInISIN())
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF518"));
                            blnValidationFailed = true;
                        }
                        else
                        {
                            strCostValue = (Convert.ToDecimal(nUnits) * Convert.ToDecimal(strAvgPurPrice)).ToString();
                            // The holding is written here, during validation; if this insert
                            // succeeds the row still goes on to InsertUpdateDPHoldings.
                            if (!InsertUpdateHoldings())
                            {
                                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF510"));
                                blnValidationFailed = true;
                            }
                        }
                    }
                    else
                    {
                        sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("MF238") + " for " + strUserId );
                        blnValidationFailed = true;
                    }
                    

                }
                else
                {
                    DataRow dr = null;

                    // Used when the row matched neither table; this lookup ignores the beneficiary
                    // id. With no match, CopyToDataTable throws and the caller counts the row as
                    // failed.
                    dr = dsAdditionalDetails.Tables[3].AsEnumerable()
                                .Where(x => x.Field<string>("nWAUserID") == strUserId && x.Field<string>("sGrpID") == strGroupId
                                && x.Field<string>("sISIN") == strISIN).CopyToDataTable().Rows[0];
                    string strId = Convert.ToString(dr["nWAUserID"]);
                    // sErrorMsg holds a message code, turned into text by MsgManager.
                    string strErrMsg = Convert.ToString(dr["sErrorMsg"]);

                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue(strErrMsg) + " for " + strId);
                    blnValidationFailed = true;
                }
            }
            return blnValidationFailed;
        }

        /// <summary>
        /// Sends seventeen values by position to stp_MFImportUnitHoldings, mixing the row fields,
        /// the cost computed in ValidateDetails, and fixed values; the order must match the
        /// procedure's parameters. A non-zero rows-affected value means success.
        /// </summary>
        public bool InsertUpdateHoldings()
        {
            bool blnResult = false;
            if (dbAdmin == null) { dbAdmin = DatabaseFactory.CreateDatabase(strConnection); }
            string strUserChoice = "IH";
            int intSchemeOption = 3;
            string strTotalType="ADD";
            string ModeSource = "ONLINE";
            // Exchange code "1" gives "P"; any other value, including empty, gives "D".
            string strTransType = (strExchCode == "1") ? "P" : "D";             
            int nResult = dbAdmin.ExecuteNonQuery("stp_MFImportUnitHoldings",
                this.strUserId,
                this.strGroupId,
               this.strExchCode,
                this.strAMCCode,
                this.strSchemeCode,
                this.strFolioNo,
                this.nUnits,
                this.strAvgPurPrice,
                strCostValue,
               ModeSource,
                strTransType,
                strUserChoice,
                intSchemeOption,
                this.strEnteredByWAAdminId,
                strRemarks,
                strTotalType,
                this.strISIN
              );
            if (nResult == 0)
            {
                blnResult = false;
            }
            else
            {
                blnResult = true;
            }
            return blnResult;
           
        }

        /// <summary>
        /// Asks stp_MFGetInProcessOrderCount for a count and returns true when it is above zero.
        /// The (int) unboxing needs an int in the first column; a null or another type throws to
        /// the caller.
        /// </summary>
        public bool IsAnyOrderInProcessInISIN()
        {

            if (dbAdmin == null) { dbAdmin = DatabaseFactory.CreateDatabase(strConnection); }
            int nResult = (int)dbAdmin.ExecuteScalar("stp_MFGetInProcessOrderCount",
                this.strUserId,
                this.strGroupId,
                this.strISIN);
            if (nResult > 0)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Bulk path: empties the staging table, loads the file into it by running a command built
        /// by SchemeMaster, then lets a stored procedure import the staged rows and return counts
        /// and per-row errors.
        /// </summary>
        public GenericResponse DPHoldingUpload(string filepath, string strImportType, string sEnteredBy, string strErrorLogFileName,string strImportSelectionType,string  strEnteredBy )
        {
            GenericResponse gr = new GenericResponse();
            try

            {
                string sBcpCmd = string.Empty;
                int bcpFailCnt = 0;
                string ErrMsg = string.Empty;
                // The same path is handed to CreateBcpCmd and later read by
                // GetBCPFailedErrorCount.
                string sFileName = Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH, strErrorLogFileName + ".txt");
                // This local variable hides the field, so this method always uses
                // strConnection.
                Database dbAdmin = DatabaseFactory.CreateDatabase(strConnection);
                // Truncating first ensures the staged rows come only from this file.
                dbAdmin.ExecuteNonQuery("stp_MFTrunc_tbl_MFTempHolding", new object[] { });
                SchemeMaster sm = new SchemeMaster(strConnection);
                sBcpCmd = sm.CreateBcpCmd("VW_MF_TempHolding", filepath, ",", sFileName, true);
                DataSet result = null;
                if (sBcpCmd.Length > 0)
                {
                    // Shell waits for the bcp process to end before the error count is read. If
                    // sBcpCmd is empty, nothing runs, result stays null and the upload fails.
                    if (Microsoft.VisualBasic.Interaction.Shell(sBcpCmd, Microsoft.VisualBasic.AppWinStyle.Hide, true) != -1)
                    {
                        //Check If BCP Ran Successfully else Error Occured And Log the Error.
                        bcpFailCnt = sm.GetBCPFailedErrorCount(sFileName);
                        // The import procedure runs only when no load errors were counted.
                        if (bcpFailCnt == 0)
                        {
                            DbCommand dbCmd = null;
                            // Convert.ToInt32 throws on a non-numeric selection type; the catch
                            // below then only logs it, and the response is returned with
                            // ResponseStatus never set here.
                            dbCmd = dbAdmin.GetStoredProcCommand("stp_MFImportDPHoldings", Convert.ToInt32(strImportSelectionType), strEnteredBy);
                            // A timeout of 0 lets the import run with no time limit.
                            dbCmd.CommandTimeout = 0;
                            result = dbAdmin.ExecuteDataSet(dbCmd);
                        }
                        else
                        {
                            ErrMsg = "BCP Error Occured Kindly Check the Logs";
                        }
                    }
                }

                if (result != null && result.Tables.Count > 0)
                {
                    // Tables[1] carries per-row errors: column 0 is the row number and column 1
                    // the message, each written as one log block.
                    if (result.Tables[1].Rows.Count > 0)
                    {
                        StringBuilder sbFileRows = new StringBuilder();

                        foreach (DataRow result1 in result.Tables[1].Rows)
                        {
                            sbFileRows.Append("\r\n====== FOR ROW : " + result1[0].ToString() + " ========" + result1[1].ToString());
                        }
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbFileRows.ToString());
                    }

                    if (result.Tables[0].Rows.Count > 0)
                    {
                        // Tables[0] holds one summary row with TotalRecords, Success and Failed
                        // columns.
                        gr.TotalRecords = Convert.ToInt32(result.Tables[0].Rows[0]["TotalRecords"]);
                        gr.SucessRecords = Convert.ToInt32(result.Tables[0].Rows[0]["Success"]);
                        gr.FailedRecords = Convert.ToInt32(result.Tables[0].Rows[0]["Failed"]);
                    }
                }
                // Any failed record, any load error, or no result makes the upload fail;
                // ResponseString is empty unless load errors were counted.
                if (gr.FailedRecords > 0 || bcpFailCnt > 0 || result == null)
                {
                    gr.ResponseStatus = false;
                    gr.ResponseString = ErrMsg;
                }
                else
                    gr.ResponseStatus = true;

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("DPHolding.cs", "DPHoldingUpload", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return gr;
        }
    }
}
