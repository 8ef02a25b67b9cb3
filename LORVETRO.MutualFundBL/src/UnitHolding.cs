/*
 * Reads mutual fund unit holdings from CSV files, checks each row against format rules and against
 * data from the `stp_MFValidateHoldings` lookup, and writes rows that pass through stored
 * procedures. `ImportHoldingsCSVFile` sends each new holding row to `stp_MFImportUnitHoldings` one
 * at a time. `ImportEditHoldingsCSVFile` does the same for "AN" rows, but collects "A" and "S"
 * rows as XML fragments and sends them in one batch after the loop. Every row value lives in
 * instance fields, so for each row the import loop loads the fields, then validation rewrites some
 * of them, then the write methods read them. The validators must run before any write because they
 * fill `strSchemeCode` and rewrite `strFolioNo`, `strAMCCode` and, for new holdings,
 * `strAvgPurPrice`.
 */
using System;
using System.Linq;
using System.Text;
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.Common;
using LORVETRO.UserBL;
using System.IO;
using System.Net.Mail;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Holds one CSV row at a time in its fields. Each new row overwrites the values of the one
    /// before, and values that are set only conditionally stay as they were from the last row that
    /// set them.
    /// </summary>
    public class UnitHolding
    {
        /// <summary>
        /// Created on first use by `ValidateFolioDetails` or `InsertUpdateHoldings` from
        /// `strConnection`. It is then reused for every later row and call on this instance.
        /// </summary>
        Database dbWebAdmin;
        /// <summary>
        /// Per-row values read from the CSV. `strEnteredByWAAdminId` is set once per import from
        /// `strUserUniqueId` and is passed to both write paths.
        /// </summary>
        string strConnection = string.Empty, strUserId = string.Empty, strGroupId = string.Empty, strExchCode = string.Empty, strSchemeCode = string.Empty, strAMCSchemeCode = string.Empty, strAMCCode = string.Empty, strOptionCode = string.Empty, strFolioNo = string.Empty, strHoldingMode = string.Empty, strBalanceUnits = string.Empty, strAvgPurPrice = string.Empty, strCostValue = string.Empty, strAccountNo = string.Empty, strAccountType = string.Empty, strBankId = string.Empty, strBankName = string.Empty, strBranchName = string.Empty, strBankCity = string.Empty, strFolioType = string.Empty, strTransactionMode = string.Empty, strEnteredByWAAdminId = string.Empty;
        /// <summary>
        /// `strSchemeCode` and `strSchemeTransMode` are never read from the file; they are filled
        /// from lookup table 1 during validation. `strUnitId` and `strXML` are used only by the
        /// edit import, and `strXML` accumulates the batch of Holdings fragments.
        /// </summary>
        string strSecondAppFirstName = string.Empty, strSecondAppLastName = string.Empty, strSecondAppPANNo = string.Empty, strThirdAppFirstName = string.Empty, strThirdAppLastName = string.Empty, strThirdAppPANNo = string.Empty, strRemarks = string.Empty, strISIN = string.Empty, strAction = string.Empty, strUnitId = string.Empty, strXML = string.Empty, strSchemeTransMode = string.Empty;
        /// <summary>
        /// Set from lookup table 8 during validation. If table 8 has no rows, this field keeps
        /// whatever value an earlier row gave it.
        /// </summary>
        int nBSETransactionMode;
        
        
        /// <summary>
        /// The same connection string is used to create `dbWebAdmin` and is passed to the
        /// `EditHoldings` calls.
        /// </summary>
        public UnitHolding(string strConnString)
        {
            strConnection = strConnString;
        }

        /// <summary>
        /// This method will validate and import "Import Unit Holdings" data
        /// </summary> 
        /// <param name="strImportFilePath">String : file path where import file is stored</param>
        /// <param name="strXMLNodeName" >String : differentiate json/xml node names with same name</param>
        /// <param name="strColumnMappingXMLPath">String : column sequences</param>
        /// <param name="strErrorLogFileName">String : if error occurs while reading/validating records write in to this file</param>
        /// <param name="AdminId">String : login admin id</param>
        /// <returns>GenericResponse reponse object of type 'GenericResponse'</returns>
        public GenericResponse ImportHoldingsCSVFile(string strImportFilePath, string strXMLNodeName, string strColumnMappingXMLPath, string strErrorLogFileName, string AdminId, DataSet dsAdditionalDetails,string strUserUniqueId)
        {
            // Stamped into every holding written by this import as the entering admin.
            strEnteredByWAAdminId = strUserUniqueId;
            GenericResponse response = new GenericResponse();
            // Opened before the try block inside the loop, so a missing or locked file throws
            // straight to the caller rather than being counted as a failed row.
            StreamReader sr = new StreamReader(new FileStream(strImportFilePath, FileMode.Open));
            string strLine;
            string[] strValues = null;
            int nTotalRows = 0, nSuccessRows = 0, nFailedRows = 0;
            StringBuilder sbDate = new StringBuilder();
            // Builds a time prefix such as "09:05:07 : " from zero-padded hour, minute and second.
            sbDate.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
            sbDate.Append("IMPORT FAILED FOR - IMPORT UNIT HOLDINGS");
            // This heading goes to the upload log before any row is read, so it is written whether
            // or not any row later fails.
            ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbDate.ToString());
            StringBuilder strError = null;
            bool blnHeaderChecked = false;            
            bool blnInvalidFile = false;
            // Each pass reads one physical line. The first line is treated as the header and is
            // not counted, and every later line counts as one data row.
            while ((strLine = sr.ReadLine()) != null)
            {                
                try
                {
                    strError = new StringBuilder();
                    strError.Append("\r\n====== FOR ROW : " + (nTotalRows + 2) + " ========");
                    // Splits the line into fields with the shared CSV splitter, so quoted fields
                    // are handled there and not here.
                    strValues = MFCommonMethods.SplitCsv(strLine);

                    // Only the first line is checked for its field count. Data rows are indexed
                    // directly, so a short data row throws `IndexOutOfRange` and is caught below
                    // as a failed row.
                    if (!blnHeaderChecked)
                    {
                        // A header without exactly 21 fields rejects the whole file. No data rows
                        // are read, and all counts stay at 0.
                        if (strValues.Length != 21)
                        {
                            strError.Append("\r\n - Please select a valid file to import");
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, strError.ToString());
                            blnInvalidFile = true;
                            // Leaves the loop entirely. `blnInvalidFile` then forces
                            // `ResponseStatus` to false even though 0 rows equals 0 successes.
                            break;
                        }
                        blnHeaderChecked = true;
                        continue;                        
                    }                    

                    // Counted before validation, so `nTotalRows` includes rows that later fail
                    // validation, fail the insert or throw.
                    nTotalRows++;
                    // Column order for this import is: user, group, exchange, AMC, AMC scheme,
                    // option, folio type, transaction mode, folio, balance units, average price,
                    // cost value, holding mode, second and third applicant names and PANs,
                    // remarks, ISIN. Codes are upper-cased so later comparisons such as "ONLINE"
                    // or "SI" match regardless of case.
                    strUserId = strValues[0].Trim().ToUpper();
                    strGroupId = strValues[1].Trim().ToUpper();
                    strExchCode = strValues[2].Trim();
                    strAMCCode = strValues[3].Trim().ToUpper();
                    strAMCSchemeCode = strValues[4].Trim().ToUpper();
                    strOptionCode = strValues[5].Trim().ToUpper();
                    strFolioType = strValues[6].Trim().ToUpper();
                    strTransactionMode = strValues[7].Trim().ToUpper();
                    strFolioNo = strValues[8].Trim();
                    strBalanceUnits = strValues[9].Trim();
                    strAvgPurPrice = strValues[10].Trim();
                    strCostValue = strValues[11].Trim();
                    strHoldingMode = strValues[12].Trim().ToUpper();
                    strSecondAppFirstName = strValues[13].Trim();
                    strSecondAppLastName = strValues[14].Trim();
                    strSecondAppPANNo = strValues[15].Trim();
                    strThirdAppFirstName = strValues[16].Trim();
                    strThirdAppLastName = strValues[17].Trim();
                    strThirdAppPANNo = strValues[18].Trim();
                    strRemarks = strValues[19].Trim();
                    strISIN = strValues[20].Trim();

                    // `ValidateDetails` returns true when it found at least one error, and
                    // `strError` then holds every message for the row. On success it has already
                    // replaced `strAvgPurPrice` and may have rewritten `strFolioNo`, `strAMCCode`
                    // and `strSchemeCode` for the insert below.
                    if (ValidateDetails(strError,strUserUniqueId, dsAdditionalDetails))
                    {
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, strError.ToString());
                        nFailedRows++;
                        continue;
                    }

                    // Reads only the instance fields, so it depends on the values validation left
                    // in them. A zero row count from the procedure counts the row as failed.
                    if (InsertUpdateHoldings())
                        nSuccessRows++;
                    else
                    {
                        nFailedRows++;
                        strError.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, strError.ToString());
                    }

                }
                catch (Exception ex)
                {
                    // Logs the full exception to the general error log, then adds a generic
                    // message to the row's upload log entry. Processing continues with the next
                    // line.
                    ErrorLog.WriteLog("UnitHoldings.cs", "ImportHoldingsCSVFile", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    strError.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, strError.ToString());
                    nFailedRows++;
                }
            }
            // Status is true only when every data row succeeded. A file with a valid header and no
            // data rows, or an empty file, gives 0 equals 0 and is reported as true.
            if (nSuccessRows == nTotalRows)
                response.ResponseStatus = true;
            else
                response.ResponseStatus = false;

            // Overrides the count comparison, because an invalid header leaves both counts at 0.
            if (blnInvalidFile)
                response.ResponseStatus = false;

            // `TotalRecords` always equals successes plus failures here, since every counted row
            // ends in exactly one of the two.
            response.TotalRecords = nTotalRows;
            response.SucessRecords = nSuccessRows;
            response.FailedRecords = nFailedRows;
            sr.Close();
            sr.Dispose();
            return response;
        }        

        /// <summary>
        /// Edit import. "AN" rows are inserted immediately like new holdings. "A" and "S" rows are
        /// matched to an existing unit holding and collected into one XML batch, which is applied
        /// after the whole file is read.
        /// </summary>
        public GenericResponse ImportEditHoldingsCSVFile(string strImportFilePath, string strXMLNodeName, string strColumnMappingXMLPath, string strErrorLogFileName, string AdminId, System.Data.DataSet dsAdditionalDetails, string strUserUniqueId)
        {
            strEnteredByWAAdminId = strUserUniqueId;      
            GenericResponse response = new GenericResponse();
            // As in the other import, a failure to open the file is not caught here.
            StreamReader sr = new StreamReader(new FileStream(strImportFilePath, FileMode.Open));
            string strLine;
            string[] strValues = null;
            // `nBatchRows` counts rows added to the XML batch. They are moved into `nSuccessRows`
            // or `nFailedRows` only after the batch call returns.
            int nTotalRows = 0, nSuccessRows = 0, nFailedRows = 0, nBatchRows = 0;
            StringBuilder sbDate = new StringBuilder();
            sbDate.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
            sbDate.Append("IMPORT FAILED FOR - IMPORT EDIT HOLDINGS");
            ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbDate.ToString());
            StringBuilder strError = null;
            bool blnHeaderChecked = false;
            bool blnInvalidFile = false;
            while ((strLine = sr.ReadLine()) != null)
            {
                try
                {
                    strError = new StringBuilder();
                    strError.Append("\r\n====== FOR ROW : " + (nTotalRows + 2) + " ========");
                    strValues = MFCommonMethods.SplitCsv(strLine);

                    if (!blnHeaderChecked)
                    {
                        // The edit file must have exactly 13 header fields. Otherwise nothing is
                        // imported and the result is reported as failed.
                        if (strValues.Length != 13)
                        {
                            strError.Append("\r\n - Please select a valid file to import");
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, strError.ToString());
                            blnInvalidFile = true;
                            break;
                        }
                        blnHeaderChecked = true;
                        continue;
                    }

                    nTotalRows++;
                    // Column order here differs from the new-holdings file: group comes first and
                    // user second. Then come exchange, AMC, AMC scheme, option, ISIN, folio,
                    // action, balance units, average price, remarks and transaction mode.
                    strGroupId = strValues[0].Trim().ToUpper();
                    strUserId = strValues[1].Trim().ToUpper();
                    strExchCode = strValues[2].Trim();
                    strAMCCode = strValues[3].Trim().ToUpper();
                    strAMCSchemeCode = strValues[4].Trim().ToUpper();
                    strOptionCode = strValues[5].Trim().ToUpper();                    
                    strISIN = strValues[6].Trim().ToUpper();
                    strFolioNo = strValues[7].Trim();
                    // Not upper-cased, so only exact "A", "S" or "AN" pass validation.
                    strAction = strValues[8].Trim();
                    strBalanceUnits = strValues[9].Trim();
                    strAvgPurPrice = strValues[10].Trim();
                    strRemarks = strValues[11].Trim();
                    strTransactionMode = strValues[12].Trim().ToUpper();

                    // Returns true on error. It also sets `strSchemeCode` and may rewrite
                    // `strFolioNo` and `strAMCCode`, and both the unit id lookup and the XML
                    // fragment below use those values.
                    if (ValidateEditHoldingsDetails(strError, strUserUniqueId, dsAdditionalDetails))
                    {
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, strError.ToString());
                        nFailedRows++;
                        continue;
                    }
                    // "A" and "S" change an existing holding, so they need its unit id. "AN"
                    // creates a new one through the insert path.
                    if (strAction != "AN")
                    {
                        // Cleared first so that a lookup returning no rows cannot leave the
                        // previous row's unit id in place.
                        strUnitId = string.Empty;
                        // Looks up the existing holding by user, group, AMC, scheme, option, ISIN,
                        // folio and exchange. Only the first returned row's `nUnitId` is used.
                        DataSet ds = EditHoldings.GetEditHoldingsUnitId(strUserId, strGroupId, strAMCCode, strAMCSchemeCode, strOptionCode, strISIN, strConnection, strFolioNo, strExchCode).ResponseDataset;
                        if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            strUnitId = ds.Tables[0].Rows[0]["nUnitId"].ToString();
                        }
                        if (strUnitId == "")
                        {
                            // This message is written without the row's "FOR ROW" heading, so the
                            // log does not say which line it belongs to.
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, "No Unit Holdings exist for given Folio/beneficiary Id.");
                            nFailedRows++;
                            continue;
                        }
                        // Only appends to the batch. The database is not changed until the loop
                        // ends; the row is counted when the batch is applied.
                        CreateXMLForEditHoldings();
                        if (strXML != "")
                            nBatchRows++;
                        else
                        {
                            nFailedRows++;
                            strError.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, strError.ToString());
                        }
                    }
                    else
                    {
                        // The file carries no cost value for "AN" rows, so it is derived as units
                        // × average price to two decimals. For example, 100 × 12.3456 gives
                        // "1234.56". This runs only after validation has accepted both numbers.
                        strCostValue = (Convert.ToDecimal(strBalanceUnits) * Convert.ToDecimal(strAvgPurPrice)).ToString("0.00");
                        // Rows added through the edit file are always stored as ONLINE folios,
                        // because the edit format has no folio type column.
                        strFolioType = "ONLINE";
                        // Because the local `strAction` there maps anything other than "S" to
                        // "ADD", an "AN" row is inserted as an addition.
                        if (InsertUpdateHoldings())
                            nSuccessRows++;
                        else
                        {
                            nFailedRows++;
                            strError.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, strError.ToString());
                        }
                    }                   
                    

                }
                catch (Exception ex)
                {
                    ErrorLog.WriteLog("UnitHoldings.cs", "ImportHoldingsCSVFile", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    strError.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, strError.ToString());
                    nFailedRows++;
                }
            }
            // All A and S rows are sent in one call under a single root element, and they all
            // succeed or fail with that call.
            if (strXML != "")
            {
                // Wrapped once after the loop so the fragments from all rows form a single XML
                // document with one `FolioHoldings` root.
                strXML = "<FolioHoldings>" + strXML + "</FolioHoldings>";
                // `ResponseObject` is converted to a boolean. True moves every batched row into
                // the success count; false moves them all into the failure count.
                if (Convert.ToBoolean(EditHoldings.UpdateHoldings(strXML, strConnection, strEnteredByWAAdminId).ResponseObject))
                    nSuccessRows += nBatchRows;
                else
                {
                    nFailedRows += nBatchRows;
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, "\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                }
            }
            // Computed after the batch result has been added, so a failed batch makes the whole
            // import report false.
            if (nSuccessRows == nTotalRows)
                response.ResponseStatus = true;
            else
                response.ResponseStatus = false;

            if (blnInvalidFile)
                response.ResponseStatus = false;

            response.TotalRecords = nTotalRows;
            response.SucessRecords = nSuccessRows;
            response.FailedRecords = nFailedRows;
            sr.Close();
            sr.Dispose();
            return response;
        }

        /// <summary>
        /// Appends one Holdings element for the current row to `strXML`, built from the unit id,
        /// balance units, average price, remarks, action, scheme code and exchange code fields.
        /// </summary>
        private void CreateXMLForEditHoldings()
        {
            strXML += "<Holdings>";
            // Only Remarks goes through `SecurityElement.Escape`, which turns characters such as &
            // and < into XML entities. The other values are inserted as they stand, having passed
            // the validators' format checks.
            strXML = strXML + "<UnitId>" + strUnitId + "</UnitId>";           
            strXML = strXML + "<BalUnits>" + strBalanceUnits + "</BalUnits>";
            strXML = strXML + "<AvgPurchasePrice>" + strAvgPurPrice + "</AvgPurchasePrice>";
            strXML = strXML + "<Remarks>" + System.Security.SecurityElement.Escape(strRemarks) + "</Remarks>";
            // "A" is sent as the integer value of the `Add` action. Every other value, which after
            // validation can only be "S", is sent as `Subtract`.
            if (strAction == "A")
                strXML = strXML + "<sAction>" + (int)(WADashboardEnum.EditHoldingsAction.Add) + "</sAction>";
            else
                strXML = strXML + "<sAction>" + (int)(WADashboardEnum.EditHoldingsAction.Subtract) + "</sAction>";

            // `strSchemeCode` comes from lookup table 1 during validation, not from the file.
            strXML = strXML + "<SchemeCode>" + strSchemeCode + "</SchemeCode>";
            strXML = strXML + "<ExchCode>" + strExchCode + "</ExchCode>";
            strXML += "</Holdings>";
        }

        /// <summary>
        /// Returns true if the edit row has any error, collecting every message into `sbRow` rather
        /// than stopping at the first. Format checks run first. The database lookup runs only when
        /// they all pass, and it can overwrite `strSchemeCode`, `strSchemeTransMode`, `strAMCCode`
        /// and `nBSETransactionMode`.
        /// </summary>
        private bool ValidateEditHoldingsDetails(StringBuilder sbRow, string strUserUniqueId, System.Data.DataSet dsAdditionalDetails)
        {
            bool isError = false;            

            // User and group ids must be 1 to 10 characters after trimming.
            if (strUserId.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF119"));
                isError = true;
            }
            else if (strUserId.Length > 10)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF120"));
                isError = true;
            }
            if (strGroupId.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF121"));
                isError = true;
            }
            else if (strGroupId.Length > 10)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF122"));
                isError = true;
            }

            // The exchange code is checked against `dsAdditionalDetails.Tables[1]`, which the
            // caller must supply. Table 0 is used only by the new-holdings validator.
            if (strExchCode.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF158"));
                isError = true;
            }
            else if (!MFManager.ValidateExchange(strExchCode, dsAdditionalDetails.Tables[1]))
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF159"));
                isError = true;
            }

            // Only the exact values "A", "S" and "AN" pass, matching the branches in the import
            // loop.
            if (strAction.Length == 0)
            {
                sbRow.Append("\r\n - Action is not Present");
                isError = true;
            }
            else if (strAction !="A" && strAction != "S" && strAction != "AN")
            {
                sbRow.Append("\r\n - Action Should be either A or S or AN");
                isError = true;
            }

            // AMC, scheme and option codes matter only for the AMC exchange. For other exchanges
            // they are cleared, so the lookup receives empty values and identifies the scheme by
            // ISIN instead.
            if (strExchCode == ((int)(WADashboardEnum.Exchange.AMC)).ToString())
            {
                string strMessage = AMCMaster.ValdiateAMCCode(strAMCCode);
                if (strMessage.Length != 0)
                {
                    sbRow.Append(strMessage);
                    isError = true;
                }

                // The AMC scheme code must be 1 to 5 characters.
                if (strAMCSchemeCode.Length == 0)
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF272"));
                    isError = true;
                }
                else if (strAMCSchemeCode.Length > 5)
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF273"));
                    isError = true;
                }

                string strMessage1 = OptionMaster.ValdiateOptionCode(strOptionCode);
                if (strMessage1.Length != 0)
                {
                    sbRow.Append(strMessage1);
                    isError = true;
                }
            }
            else
            {
                strAMCCode = string.Empty;
                strAMCSchemeCode = string.Empty;
                strOptionCode = string.Empty;
            }
            // The folio is required for every exchange. For BSE, and for NSE in demat mode "D", it
            // must be a 16-character beneficiary id.
            if (strFolioNo.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF425"));
                isError = true;
            }
            else if (strExchCode == ((int)(WADashboardEnum.Exchange.BSE)).ToString() || (strExchCode == ((int)(WADashboardEnum.Exchange.NSE)).ToString() && strTransactionMode == "D"))
            {
                if (strFolioNo.Length != 16)
                {
                    sbRow.Append("\r\n - Beneficiary id should be of 16 Characters");
                    isError = true;
                }
                else
                {
                    // Replaced by the derived form only after the length check passes. The lookup
                    // and the written holding use this rewritten value, not the text from the
                    // file.
                    strFolioNo = MFCommonMethods.DeriveNSDLBeneficiaryId(strFolioNo);
                }
            }


            // ISIN is required and limited to 12 characters for every exchange except AMC. For AMC
            // rows it is not checked at all.
            if (strExchCode!=((int) (WADashboardEnum.Exchange.AMC)).ToString() && strISIN.Length == 0)
            {
                sbRow.Append("\r\n - ISIN is not present");
                isError = true;
            }
            else if (strExchCode != ((int) (WADashboardEnum.Exchange.AMC)).ToString() && strISIN.Length != 0)
            {
                if (strExchCode != ((int) (WADashboardEnum.Exchange.AMC)).ToString() && strISIN.Length > 12)
                {
                    sbRow.Append("\r\n - ISIN contains more than 12 characters");
                    isError = true;
                }
            }            

            if (strExchCode == ((int)(WADashboardEnum.Exchange.BSE)).ToString())
            {
                if (strTransactionMode == "E" || strTransactionMode == "P")
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("MF206"));
                    isError = true;
                }
            }

            // Transaction mode must be "P" or "D". AMC rows may not use "D".
            if (strTransactionMode.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF156"));
                isError = true;
            }
            else if (strTransactionMode != "P" && strTransactionMode != "D")
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF157"));
                isError = true;
            }

            if (strExchCode == ((int)(WADashboardEnum.Exchange.AMC)).ToString() && strTransactionMode == "D")
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("MF161"));
                isError = true;
            }

            if (strExchCode == ((int)(WADashboardEnum.Exchange.BSE)).ToString() && strTransactionMode == "P")
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("MF206"));
                isError = true;
            }
            

            #region Numeric validations


            string strMessge = string.Empty;

            // Balance units and average price go through the same shared amount checker with the
            // same size arguments. The checker returns an empty or blank string when the value
            // passes.
            strMessge = MFCommonMethods.ValidateAmountUnits(strBalanceUnits, "Balance Units", 9, 4, false);
            if (strMessge.Trim().Length != 0)
            {
                sbRow.Append("\r\n - " + strMessge);
                isError = true;
            }


            strMessge = MFCommonMethods.ValidateAmountUnits(strAvgPurPrice, "Avg. Purchase Price", 9, 4, false);
            if (strMessge.Trim().Length != 0)
            {
                sbRow.Append("\r\n - " + strMessge);
                isError = true;
            }

            // Remarks longer than 255 characters are rejected. Empty remarks are allowed.
            if (strRemarks.Length != 0 && strRemarks.Length > 255)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF450"));
                isError = true;
            }

            #endregion
            
            
            // The stored procedure is called only for rows that passed all format checks, so
            // lookup-based messages never appear together with format messages for the same row.
            if (!isError)
            {
                GenericResponse response = ValidateFolioDetails();
                DataSet dsFolioDetails = response.ResponseDataset;
                // The tables are read only when the lookup reports success and returned at least
                // one table. The code then indexes tables 0 to 9 by position, so the procedure's
                // result order must stay fixed.
                if (response.ResponseStatus && dsFolioDetails != null && dsFolioDetails.Tables.Count > 0)
                {
                    string strClientCount = string.Empty;
                    if (dsFolioDetails.Tables[0].Rows.Count > 0)
                    {
                        // The first cell of table 0 decides whether the client exists. "-1" or an
                        // empty table is treated as not found.
                        strClientCount = dsFolioDetails.Tables[0].Rows[0][0].ToString().Trim();
                    }


                    // Table 1 gives the scheme code in column 0 and the AMC code in column 1. For
                    // NSE it also gives the scheme's transaction mode in column 2, which feeds the
                    // mode check below.
                    if (dsFolioDetails.Tables[1].Rows.Count > 0)
                    {
                        strSchemeCode = dsFolioDetails.Tables[1].Rows[0][0].ToString().Trim();
                        if (strExchCode == ((int)(WADashboardEnum.Exchange.NSE)).ToString())
                        {
                            strSchemeTransMode = dsFolioDetails.Tables[1].Rows[0][2].ToString().Trim();
                        }
                    }
                    else
                    {
                        strSchemeCode = string.Empty;
                    }
                            

                    // For AMC rows the scheme check runs only if the client was found. For other
                    // exchanges both messages can appear together.
                    if (strExchCode == ((int)(WADashboardEnum.Exchange.AMC)).ToString())
                    {
                        if (strClientCount == "-1" || strClientCount.Length==0)
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF141"));
                            isError = true;
                        }
                        else if (strSchemeCode.Length == 0)
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF424"));
                            isError = true;
                        }
                    }
                    else
                    {
                        if (strClientCount == "-1" || strClientCount.Length == 0)
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF141"));
                            isError = true;
                        }
                        if (dsFolioDetails.Tables[1].Rows.Count > 0)
                        {
                            // For non-AMC rows the AMC code cleared earlier is refilled from the
                            // scheme found by ISIN.
                            strAMCCode = dsFolioDetails.Tables[1].Rows[0][1].ToString().Trim();
                        }
                        if (strSchemeCode.Length == 0)
                        {
                            sbRow.Append("\r\n - Invalid ISIN.Active Base Scheme not found under this ISIN.");
                            isError = true;
                        }
                    }

                    // Table 9's status is checked only for "AN" rows that are neither BSE nor
                    // demat. "-1" and "-2" each mean the folio already exists for the scheme, with
                    // different messages.
                    if (strExchCode != ((int)(WADashboardEnum.Exchange.BSE)).ToString() && strTransactionMode != "D")
                    {
                        if (strAction == "AN" && dsFolioDetails.Tables[9].Rows.Count>0)
                        {
                            string strStatus = dsFolioDetails.Tables[9].Rows[0][0].ToString();

                            if (strStatus == "-1")
                            {
                                sbRow.Append("\r\nFolio No. in RTA for this Scheme Already Exists");
                                isError = true;
                            }
                            else if (strStatus == "-2")
                            {
                                sbRow.Append("\r\nFolio No. in BSE for this Scheme Already Exists");
                                isError = true;
                            }
                        }
                        
                        
                    }                  
                    // For non-AMC demat rows, the first cell of table 5 must be present and not
                    // "-1", or the folio is rejected.
                    if (strExchCode != ((int)(WADashboardEnum.Exchange.AMC)).ToString())
                    {
                        string strValidFolio=string.Empty;
                        if (dsFolioDetails.Tables[5].Rows.Count > 0)
                        {
                            strValidFolio = dsFolioDetails.Tables[5].Rows[0][0].ToString().Trim();
                        }
                        if (strTransactionMode == "D")
                        {
                            if (strValidFolio == "-1" || strValidFolio.Length == 0)
                            {
                                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("MF160"));
                                isError = true;
                            }
                        }            
                    }                
                    // An empty first cell in table 6 marks the client and group pair as invalid.
                    if (dsFolioDetails.Tables[6] == null || String.IsNullOrEmpty(dsFolioDetails.Tables[6].Rows[0][0].ToString()))
                    {
                        sbRow.Append("\r\n - Client Id / Group Id is not Valid");
                        isError = true;
                    }

                    // Defaults to "0" when table 8 has no rows, and `IsExchangeAllowed` below then
                    // judges the exchange against that value.
                    string strExchangeAllowed = "0";
                    if (dsFolioDetails.Tables[8].Rows.Count > 0)
                    {
                        strExchangeAllowed = Convert.ToString(dsFolioDetails.Tables[8].Rows[0]["nExchangeAllowed"]);
                        nBSETransactionMode = Convert.ToInt32(dsFolioDetails.Tables[8].Rows[0]["BSETransactionMode"]);
                    }


                    if (strExchCode == ((int)(WADashboardEnum.Exchange.NSE)).ToString())
                    {
                        // BSE Transaction validation
                        // Physical - can only do Physical, Demat - Demat, Both - Physical, Demat

                        string strBSETransType = MFCommonMethods.GetBSETransMode(strSchemeTransMode, nBSETransactionMode);
                        // "DP" from `GetBSETransMode` allows both modes. Any other result must
                        // equal the row's mode, so with a result of "P", a "D" row fails.
                        if (strBSETransType != "DP" && strBSETransType != strTransactionMode)
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("MF252"));
                            isError = true;
                        }


                        if (!MFCommonMethods.ValidateBSEPhysicalTransType("P"))
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("MF249"));
                            isError = true;
                        }
                    }
                    string strErrorMessage;
                    // The helper returns a message code through `strErrorMessage`, and that code
                    // is resolved to text here.
                    if (!MFManager.IsExchangeAllowed(strExchCode, strExchangeAllowed, out strErrorMessage))
                    {
                        sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue(strErrorMessage));
                        isError = true;
                    }
                }
            }
            // True means the row must not be written. The fields changed above stay changed either
            // way.
            return isError;
        }
        
        /// <summary>
        /// Validator for the new-holdings file. It returns true if anything is wrong and appends
        /// each message to `sbRow`. On a row with no errors it also replaces `strAvgPurPrice` with
        /// cost value divided by units.
        /// </summary>
        private bool ValidateDetails(StringBuilder sbRow, string strUserUniqueId, System.Data.DataSet dsAdditionalDetails)
        {
            bool isError = false;
            // Stays true only when both ids have a valid length, so the product check below is
            // skipped for ids already known to be malformed.
            bool blnValidUser = true;
            if (strUserId.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF119"));
                isError = true;
                blnValidUser = false;
            }
            else if (strUserId.Length > 10)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF120"));
                isError = true;
                blnValidUser = false;
            }
            if (strGroupId.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF121"));
                isError = true;
                blnValidUser = false;
            }
            else if (strGroupId.Length > 10)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF122"));
                isError = true;
                blnValidUser = false;
            }
            if (blnValidUser)
            {
                // Checks the client and group against `dsAdditionalDetails.Tables[0]` for the
                // MutualFunds product. "-1" and "-2" are the two rejection results handled.
                string strProductCode = User.ValidateClientIdAndProductAllowed(strUserId, strGroupId, (int)(WAEnum.WAProduct.MutualFunds), dsAdditionalDetails.Tables[0]);
                if (strProductCode == "-1")
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF407"));
                    isError = true;
                }
                else if (strProductCode == "-2")
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WA291"));
                    isError = true;
                }
            }
            if (strExchCode.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF158"));
                isError = true;
            }
            else if (!MFManager.ValidateExchange(strExchCode, dsAdditionalDetails.Tables[1]))
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF159"));
                isError = true;
            }

            // AMC, AMC scheme and option codes are checked only for the AMC exchange. For any
            // other exchange each is cleared so the lookup and insert receive empty values.
            if (strExchCode == ((int)(WADashboardEnum.Exchange.AMC)).ToString())
            {
                string strMessage = AMCMaster.ValdiateAMCCode(strAMCCode);
                if (strMessage.Length != 0)
                {
                    sbRow.Append(strMessage);
                    isError = true;
                }
            }
            else
            {
                strAMCCode = string.Empty;
            }

            if (strExchCode == ((int)(WADashboardEnum.Exchange.AMC)).ToString())
            {
                if (strAMCSchemeCode.Length == 0)
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF272"));
                    isError = true;
                }
                else if (strAMCSchemeCode.Length > 5)
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF273"));
                    isError = true;
                }
            }
            else
            {
                strAMCSchemeCode = string.Empty;
            }

            if (strExchCode == ((int)(WADashboardEnum.Exchange.AMC)).ToString())
            {
                string strMessage = OptionMaster.ValdiateOptionCode(strOptionCode);
                if (strMessage.Length != 0)
                {
                    sbRow.Append(strMessage);
                    isError = true;
                }
            }
            else
            {
                strOptionCode = string.Empty;
            }

            // Folio type must be ONLINE or OFFLINE. Holding mode is required only for ONLINE, and
            // must then be "SI", "JO" or "AS".
            if (strFolioType.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF131"));
                isError = true;
            }
            else if (strFolioType != "ONLINE" && strFolioType != "OFFLINE")
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF132"));
                isError = true;
            }
            else if (strFolioType != "OFFLINE")
            {
                if (strHoldingMode.Length == 0)
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF129"));
                    isError = true;
                }
                else if ((strHoldingMode.ToUpper() != "SI") && (strHoldingMode.ToUpper() != "JO") && (strHoldingMode.ToUpper() != "AS"))
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF130"));
                    isError = true;
                }
            }

            if (strTransactionMode.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF156"));
                isError = true;
            }
            else if (strTransactionMode != "P" && strTransactionMode != "D")
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF157"));
                isError = true;
            }

            // Same folio rule as the edit validator: a 16-character beneficiary id for BSE, or for
            // NSE in demat mode, which is then rewritten into its derived form.
            if (strFolioNo.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF425"));
                isError = true;
            }
            else if (strExchCode == ((int)(WADashboardEnum.Exchange.BSE)).ToString() || (strExchCode == ((int)(WADashboardEnum.Exchange.NSE)).ToString() && strTransactionMode == "D"))
            {
                if (strFolioNo.Length != 16)
                {
                    sbRow.Append("\r\n - Beneficiary id should be of 16 Characters");
                    isError = true;
                }
                else
                {
                    strFolioNo = MFCommonMethods.DeriveNSDLBeneficiaryId(strFolioNo);
                }
            }

           
            if (strExchCode == ((int)(WADashboardEnum.Exchange.AMC)).ToString() && strTransactionMode == "D")
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("MF161"));
                isError = true;
            }
            if (strExchCode == ((int)(WADashboardEnum.Exchange.BSE)).ToString() && strTransactionMode == "P")
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("MF206"));
                isError = true;
            }
            #region "Numeric Validations"

            // These flags record which numbers parsed, so the average price is recomputed only
            // when all three passed.
            bool blnBalanceUnitsValid = false;
            bool blnAvgPurcahsePriceValid = false;
            bool blnCostValueValid = false;

            string strMessge = string.Empty;

            strMessge = MFCommonMethods.ValidateAmountUnits(strBalanceUnits, "Balance Units", 9, 4, false);
            if (strMessge.Trim().Length != 0)
            {
                sbRow.Append("\r\n - " + strMessge);
                isError = true;
            }
            else
            {
                blnBalanceUnitsValid = true;
            }

            // An empty average price is accepted, because it is derived from cost value and units
            // below. A non-empty one is still format-checked, with the last argument set to true.
            if (strAvgPurPrice != string.Empty)
            {
                strMessge = MFCommonMethods.ValidateAmountUnits(strAvgPurPrice, "Avg. Purchase Price", 9, 4, true);
                if (strMessge.Trim().Length != 0)
                {
                    sbRow.Append("\r\n - " + strMessge);
                    isError = true;
                }
                else
                {
                    blnAvgPurcahsePriceValid = true;
                }
            }
            else
            {
                blnAvgPurcahsePriceValid = true;
            }

            // Cost value is required and checked with its own size arguments, separate from those
            // used for units and price.
            strMessge = MFCommonMethods.ValidateAmountUnits(strCostValue, "Cost Value", 11, 2, false);
            if (strMessge.Trim().Length != 0)
            {
                sbRow.Append("\r\n - " + strMessge);
                isError = true;
            }
            else
            {
                blnCostValueValid = true;
            }

            // The file's average price is replaced by cost value ÷ units. For example, cost 1500
            // and units 120 give 12.5. If both parsed, any price the file supplied is discarded.
            if (blnBalanceUnitsValid && blnAvgPurcahsePriceValid && blnCostValueValid)
            {
                double dBalanceQty=0, dAveragePrice=0, dCostValue=0;

                double.TryParse(strBalanceUnits, out dBalanceQty);
                double.TryParse(strCostValue, out dCostValue);

                // `Convert.ToInt32` rounds to the nearest integer, with halves going to the even
                // number. Units of 0.4 or 0.5 therefore round to 0, skip the division, and leave
                // the average price at 0.
                if (Convert.ToInt32(dBalanceQty) != 0)
                {
                    dAveragePrice = dCostValue / dBalanceQty;
                }
                strAvgPurPrice = dAveragePrice.ToString();
            }

            if (strRemarks.Length != 0 && strRemarks.Length > 255)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF450"));
                isError = true;
            }

            #endregion

            // ISIN is required and capped at 12 characters for every exchange except AMC.
            if (strExchCode != ((int)(WADashboardEnum.Exchange.AMC)).ToString() && strISIN.Length == 0)
            {
                sbRow.Append("\r\n - ISIN is not present");
                isError = true;
            }
            else if (strExchCode != ((int)(WADashboardEnum.Exchange.AMC)).ToString() && strISIN.Length != 0)
            {
                if (strExchCode != ((int)(WADashboardEnum.Exchange.AMC)).ToString() && strISIN.Length > 12)
                {
                    sbRow.Append("\r\n - ISIN contains more than 12 characters");
                    isError = true;
                }
            }            

            // Lookup checks run only when every format check passed, so the lookup always receives
            // trimmed, length-checked ids and the derived folio.
            if (!isError)
            {
                GenericResponse response = ValidateFolioDetails();
                DataSet dsFolioDetails = response.ResponseDataset;
                if (response.ResponseStatus && dsFolioDetails != null && dsFolioDetails.Tables.Count > 0)
                {
                    string strClientCount = string.Empty;
                    if (dsFolioDetails.Tables[0].Rows.Count > 0)
                    {
                        strClientCount = dsFolioDetails.Tables[0].Rows[0][0].ToString().Trim();
                    }


                    if (dsFolioDetails.Tables[1].Rows.Count > 0)
                    {
                        strSchemeCode = dsFolioDetails.Tables[1].Rows[0][0].ToString().Trim();
                        if (strExchCode == ((int)(WADashboardEnum.Exchange.NSE)).ToString())
                        {
                            strSchemeTransMode = dsFolioDetails.Tables[1].Rows[0][2].ToString().Trim();
                        }
                    }
                    else
                    {
                        strSchemeCode = string.Empty;
                    }
                            

                    if (strExchCode == ((int)(WADashboardEnum.Exchange.AMC)).ToString())
                    {
                        if (strClientCount == "-1" || strClientCount.Length==0)
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF141"));
                            isError = true;
                        }
                        else if (strSchemeCode.Length == 0)
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF424"));
                            isError = true;
                        }
                    }
                    else
                    {
                        if (strClientCount == "-1" || strClientCount.Length == 0)
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF141"));
                            isError = true;
                        }
                        if (dsFolioDetails.Tables[1].Rows.Count > 0)
                        {
                            strAMCCode = dsFolioDetails.Tables[1].Rows[0][1].ToString().Trim();
                        }
                        if (strSchemeCode.Length == 0)
                        {
                            sbRow.Append("\r\n - Invalid ISIN.Active Base Scheme not found under this ISIN.");
                            isError = true;
                        }
                    }

                    // AMC Validations
                    if (dsFolioDetails.Tables[2].Rows.Count > 0)
                    {
                        // The first cell of table 2 carries a folio status. "-4" and "-1" always
                        // reject the row. "-2" rejects only OFFLINE folios and "-3" only ONLINE
                        // ones, so each of these two is acceptable for the other folio type.
                        string strStatus = dsFolioDetails.Tables[2].Rows[0][0].ToString();

                        if (strStatus == "-4")
                        {
                            sbRow.Append("\r\n" + MsgManager.GetMsgCodeValue("WAMF446"));
                            isError = true;
                        }
                        else if (strStatus == "-1")
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF144"));
                            isError = true;
                        }
                        else if (strStatus == "-2")
                        {
                            if (strFolioType == "OFFLINE")
                            {
                                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF145"));
                                isError = true;
                            }
                        }
                        else if (strStatus == "-3")
                        {
                            if (strFolioType == "ONLINE")
                            {
                                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF146"));
                                isError = true;
                            }
                        }
                    }

                    //RTA
                    if (strExchCode != ((int)(WADashboardEnum.Exchange.BSE)).ToString() && strTransactionMode != "D")
                    {
                        // Unlike the edit validator, only status "-2" in table 9 is rejected here,
                        // and it is checked regardless of action.
                        if (dsFolioDetails.Tables[9].Rows.Count > 0 && dsFolioDetails.Tables[9].Rows[0][0].ToString() == "-2")
                        {
                            sbRow.Append("\r\nFolio No. in BSE for this Scheme Already Exists");
                            isError = true;
                        }                 
                    }
                    string strValidFolio=string.Empty;
                    if (dsFolioDetails.Tables[5].Rows.Count > 0)
                    {
                        strValidFolio = dsFolioDetails.Tables[5].Rows[0][0].ToString().Trim();
                    }
                    // Demat rows, on any exchange, need a valid first cell in table 5. An empty
                    // table or "-1" rejects them.
                    if (strTransactionMode == "D")
                    {
                        if (strValidFolio == "-1" || strValidFolio.Length == 0)
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("MF160"));
                            isError = true;
                        }
                    }
                
                    string strExchangeAllowed = "0";
                    if (dsFolioDetails.Tables[8].Rows.Count > 0)
                    {
                        strExchangeAllowed = Convert.ToString(dsFolioDetails.Tables[8].Rows[0]["nExchangeAllowed"]);
                        nBSETransactionMode = Convert.ToInt32(dsFolioDetails.Tables[8].Rows[0]["BSETransactionMode"]);
                    }


                    if (strExchCode == ((int)(WADashboardEnum.Exchange.NSE)).ToString())
                    {
                        // BSE Transaction validation
                        // Physical - can only do Physical, Demat - Demat, Both - Physical, Demat

                        string strBSETransType = MFCommonMethods.GetBSETransMode(strSchemeTransMode, nBSETransactionMode);
                        if (strBSETransType != "DP" && strBSETransType != strTransactionMode)
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("MF252"));
                            isError = true;
                        }


                        if (!MFCommonMethods.ValidateBSEPhysicalTransType("P"))
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("MF249"));
                            isError = true;
                        }
                    }
                    string strErrorMessage;
                    if (!MFManager.IsExchangeAllowed(strExchCode, strExchangeAllowed, out strErrorMessage))
                    {
                        sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue(strErrorMessage));
                        isError = true;
                    }


                    // An empty table 3 gives an empty value here. The value read here is not used afterwards.
                    string strOnlineValidHoldingMode = dsFolioDetails.Tables[3].Rows.Count > 0 ? dsFolioDetails.Tables[3].Rows[0]["sHoldingMode"].ToString().Trim() : string.Empty;
                    // For ONLINE folios the file's holding mode must equal the one stored in table
                    // 3. An empty table 3 yields an empty mode, which never matches, because
                    // holding mode is mandatory for ONLINE rows.
                    if (strFolioType == "ONLINE")
                    {
                        // This local hides the field with the same name. The field, holding the
                        // file's value, is reached through `this.strHoldingMode`.
                        string strHoldingMode = string.Empty;
                        if (dsFolioDetails.Tables[3].Rows.Count > 0)
                        {
                            strHoldingMode = dsFolioDetails.Tables[3].Rows[0]["sHoldingMode"].ToString().Trim();
                        }
                        if (strHoldingMode != this.strHoldingMode)
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF149"));
                            isError = true;
                        }
                        else if (strHoldingMode == "JO" || strHoldingMode == "AS")
                        {
                            // Table 4 lists the folio's applicants, one row per applicant code.
                            // The joint checks compare the file's names and PANs against it,
                            // ignoring case.
                            System.Data.DataTable dtResult;
                            dtResult = dsFolioDetails.Tables[4];
                            // The second applicant row, "MF-2", is mandatory in the file for "JO"
                            // and "AS". If table 4 has no such row, the stored values are empty
                            // and any non-empty file value fails the comparison.
                            DataRow[] drResult = dtResult.Select("sApplicantCode='MF-2'");
                            string strAppFirstName = string.Empty;
                            string strAppLastName = string.Empty;
                            string strAppPanNo = string.Empty;
                            if (drResult != null && drResult.Length != 0)
                            {
                                strAppFirstName = drResult[0]["sFirstName"].ToString().Trim();
                                strAppLastName = drResult[0]["sLastName"].ToString().Trim();
                                strAppPanNo = drResult[0]["sPANNo"].ToString().Trim();
                            }
                            // Each second-applicant field is checked separately, so a row can
                            // collect up to three messages here.
                            if (this.strSecondAppFirstName.Length == 0)
                            {
                                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF408"));
                                isError = true;
                            }
                            else if (string.Compare(this.strSecondAppFirstName, strAppFirstName, true) != 0)
                            {
                                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF150"));
                                isError = true;
                            }
                            if (this.strSecondAppLastName.Length == 0)
                            {
                                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF409"));
                                isError = true;
                            }
                            else if (string.Compare(this.strSecondAppLastName, strAppLastName, true) != 0)
                            {
                                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF151"));
                                isError = true;
                            }
                            if (this.strSecondAppPANNo.Length == 0)
                            {
                                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF410"));
                                isError = true;
                            }
                            else if (string.Compare(this.strSecondAppPANNo, strAppPanNo, true) != 0)
                            {
                                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF152"));
                                isError = true;
                            }
                            // Third applicant fields are compared only where the "MF-3" row in
                            // table 4 has a value. If the stored PAN is empty, for example, the
                            // file's third PAN column is ignored.
                            drResult = dtResult.Select("sApplicantCode='MF-3'");
                            string strApp3FirstName = string.Empty;
                            string strApp3LastName = string.Empty;
                            string strApp3PanNo = string.Empty;
                            if (drResult != null && drResult.Length != 0)
                            {
                                strApp3FirstName = drResult[0]["sFirstName"].ToString().Trim();
                                strApp3LastName = drResult[0]["sLastName"].ToString().Trim();
                                strApp3PanNo = drResult[0]["sPANNo"].ToString().Trim();
                            }
                            if (strApp3FirstName.Length != 0)
                            {
                                if (this.strThirdAppFirstName.Length == 0)
                                {
                                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF411"));
                                    isError = true;
                                }
                                else if (string.Compare(this.strThirdAppFirstName, strApp3FirstName, true) != 0)
                                {
                                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF153"));
                                    isError = true;
                                }
                            }
                            if (strApp3LastName.Length != 0)
                            {
                                if (this.strThirdAppLastName.Length == 0)
                                {
                                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF412"));
                                    isError = true;
                                }
                                else if (string.Compare(this.strThirdAppLastName, strApp3LastName, true) != 0)
                                {
                                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF154"));
                                    isError = true;
                                }
                            }
                            if (strApp3PanNo.Length != 0)
                            {
                                if (this.strThirdAppPANNo.Length == 0)
                                {
                                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF413"));
                                    isError = true;
                                }
                                else if (string.Compare(this.strThirdAppPANNo, strApp3PanNo, true) != 0)
                                {
                                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF155"));
                                    isError = true;
                                }
                            }
                        }
                    }
                }
            }
            // True means the row is logged and skipped by the caller. False means the fields now
            // hold the values that `InsertUpdateHoldings` will write.
            return isError;
        }

        /// <summary>
        /// Runs `stp_MFValidateHoldings` with the current row's fields and returns its tables
        /// unchanged. Both validators read these tables by position.
        /// </summary>
        private GenericResponse ValidateFolioDetails()
        {
            GenericResponse response = new GenericResponse();
            // Created only once per instance and shared with `InsertUpdateHoldings`.
            if(dbWebAdmin == null)
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            // Arguments are positional, so their order must match the stored procedure's parameter
            // order: user, group, exchange, AMC, AMC scheme, option, folio, ISIN.
            response.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_MFValidateHoldings", strUserId, strGroupId, strExchCode, strAMCCode, strAMCSchemeCode, strOptionCode, strFolioNo, strISIN);
            // Only the null case is flagged here. Any other value of `ResponseStatus` is whatever
            // `GenericResponse` starts with.
            if (response.ResponseDataset == null)
            {
                response.ResponseStatus = false;
            }



            return response;
        }
        
        /// <summary>
        /// Writes the current field values through `stp_MFImportUnitHoldings`. It is public but
        /// depends on a validator having run first to fill `strSchemeCode` and adjust the other
        /// fields.
        /// </summary>
        public bool InsertUpdateHoldings()
        {
            bool isValueEntered = false;
            if(dbWebAdmin == null)
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);
            // Fixed values sent with every row from this method: status "IH" and the ISIN scheme
            // mode.
            string strStatus = "IH";
            int nMode = (int)(UHEnum.SchemeMode.ISIN);
            // This local hides the field. Field "A" maps to "ADD" and "S" to "SUB", and anything
            // else, including "AN" and the empty action of the new-holdings import, stays "ADD".
            string strAction = "ADD";
            if (this.strAction == "A")
            {
                strAction = "ADD";
            }
            else if (this.strAction == "S")
            {
                strAction = "SUB";
            }
            // Positional arguments matching the procedure's parameter order. Scheme code is the
            // one found by the lookup, not the AMC scheme code from the file.
            int nAffected = dbWebAdmin.ExecuteNonQuery("stp_MFImportUnitHoldings", strUserId, strGroupId, strExchCode, strAMCCode, strSchemeCode, strFolioNo, strBalanceUnits, strAvgPurPrice, strCostValue, strFolioType, strTransactionMode, strStatus, nMode, strEnteredByWAAdminId, strRemarks, strAction, strISIN);
            // Only a non-zero affected-row count counts as success. An exception from the call
            // propagates to the import loop's catch.
            if (nAffected == 0)
            {
                isValueEntered = false;
            }
            else
            {
                isValueEntered = true;
            }

            return isValueEntered;
        }

        /// <summary>
        /// Function to check if the the closed-end scheme and open-end scheme with same scheme isin and scheme option code are different.
        /// If they are different then base-scheme will be returned. 
        /// </summary>
        /// <param name="strExchCode">Exchange Code</param>
        /// <param name="strAMCCode">AMC Code</param>
        /// <param name="strBaseSchemeCode">Base Scheme Code</param>
        /// <param name="strTransactionType">Transaction Type - Purchase</param>
        /// <param name="strMFConnectionString">MF Connection</param>
        /// <returns>Base Scheme Code</returns>
        public string CheckAndGetBaseSchemeCode(string strExchCode, string strAMCCode, string strBaseSchemeCode, string strTransactionType, string strMFConnectionString)
        {
            // Does not use any instance fields. The `strExchCode` and `strAMCCode` parameters hide
            // the fields of the same names, and `strAMCCode` is not read.
            GenericResponse response = new GenericResponse();
            // Throws if the exchange code is not an integer.
            int nExchCode = Convert.ToInt32(strExchCode);
            // The passed transaction type is always replaced by "P" before the scheme lookup.
            strTransactionType = "P";

            // Load all schemes with the given base scheme
            response = MFManager.GetSchemeDetails(nExchCode, strBaseSchemeCode, strTransactionType, strMFConnectionString, "");

            // If Ds is not null, contains 3 tables and 3rd table has more than one record then
            if (response.ResponseDataset != null && response.ResponseDataset.Tables.Count > 0 && response.ResponseDataset.Tables.Count > 2 && response.ResponseDataset.Tables[2].Rows.Count > 0 && response.ResponseDataset.Tables[2].Rows.Count > 1)
            {
                //Get Scheme codes, Plan code and Settlement Type
                string strSchemeCode1 = Convert.ToString(response.ResponseDataset.Tables[2].Rows[0]["nSchemeCode"]);
                string strPlanCode1 = Convert.ToString(response.ResponseDataset.Tables[2].Rows[0]["sPlanCode"]);
                string strSttType1 = Convert.ToString(response.ResponseDataset.Tables[2].Rows[0]["sSettlementType"]);
                string strSchemeCode2 = Convert.ToString(response.ResponseDataset.Tables[2].Rows[1]["nSchemeCode"]);
                string strPlanCode2 = Convert.ToString(response.ResponseDataset.Tables[2].Rows[1]["sPlanCode"]);
                string strSttType2 = Convert.ToString(response.ResponseDataset.Tables[2].Rows[1]["sSettlementType"]);

                // If 1st scheme code matches with base scheme and, for BSE plan code 68 or for NSE settlement type L1, base scheme will be 2nd scheme code.
                if (strSchemeCode1 == strBaseSchemeCode && ((strExchCode == ((int)(WADashboardEnum.Exchange.NSE)).ToString() && strSttType1.Trim() == "L1") || (strExchCode == ((int)(WADashboardEnum.Exchange.BSE)).ToString() && strPlanCode1.Trim() == "68" )))
                {
                    // Example: BSE, base 101, first row 101 with plan "68" and second row 102. The
                    // method returns 102. Only the first two rows of table 2 are compared,
                    // whatever their count.
                    strBaseSchemeCode = strSchemeCode2;
                }
                else if (strSchemeCode2 == strBaseSchemeCode) // If 2nd scheme code matches with base scheme, for BSE plan code 68 and for NSE settlement type L1 then base scheme will be 1st scheme code.
                {
                    // Only for exchanges NSE and BSE can the code change. For any other exchange,
                    // or when the base matches neither row, the base code is returned as given.
                    if ((strExchCode == ((int)(WADashboardEnum.Exchange.NSE)).ToString() && strSttType2.Trim() == "L1") || (strExchCode == ((int)(WADashboardEnum.Exchange.BSE)).ToString() && strPlanCode2.Trim() == "68" ))
                    {
                        strBaseSchemeCode = strSchemeCode1;
                    }
                }
            }
            // Returns either the input base code or one of the first two scheme codes from table
            // 2.
            return strBaseSchemeCode;
            
        }
    }
}
