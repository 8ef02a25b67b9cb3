/*
 * Imports AMFI scheme mappings from a six-column CSV file, and loads or saves a scheme's full
 * master record. All of this works through instance fields shared across the partial class. The
 * import walks each row and copies its cells into those fields. ValidateDetails checks them,
 * InsertUpdateAMFISchemeMapping saves them, and problems go to an upload log. GetSchemeDetails
 * fills the same fields from a multi-table dataset, and SubmitSchemeDetails writes them back in
 * one transaction across several stored procedures. The pipe-string and XML helpers turn frequency
 * lists into procedure parameters, and must run after the scheme code is known, since the XML
 * stamps every entry with it.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;
using LORVETRO.UserBL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Xml;
using System.Diagnostics;
using System.Text;

namespace LORVETRO.MutualFundBL
{
    public partial class SchemeMaster
    {
        /// <summary>
        /// Returns the response object from the CSV load itself, with its status and record counts
        /// overwritten at the end; the dataset it loaded stays attached to it.
        /// </summary>
        public GenericResponse ImportAMFISchemeMapping(string strImportFilePath, string strSheetName, string strColumnMappingXMLPath, string strErrorLogFileName, string strConnectionString)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            // intSrNo counts every data row reached, including rows that later fail or throw. For
            // a readable six-column file, TotalRecords therefore equals successes plus failures.
            int intSrNo = 0, intSuccessRecords = 0, intFailedRecords = 0;

            //Load csv file
            objGenericResponse = MFCommonMethods.LoadCsvFile(strImportFilePath, ',');

            StringBuilder sbRow = null;
            Boolean bValidateStatus = false;

            // Proceeds only when the load succeeded and produced at least one row in the first
            // table; anything else falls to the else branch, which logs a single generic message.
            if (objGenericResponse.ResponseStatus && objGenericResponse.ResponseDataset != null && objGenericResponse.ResponseDataset.Tables.Count > 0 && objGenericResponse.ResponseDataset.Tables[0].Rows.Count > 0)
            {
                StringBuilder sbBatchStarDetails = new StringBuilder();
                // Prefixes the log header with the current time as HH:mm:ss, zero-padded; each
                // DateTime.Now call reads the clock separately.
                sbBatchStarDetails.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
                sbBatchStarDetails.Append("IMPORT FAILED FOR - IMPORT AMFI SCHEME MAPPING");
                // This header line is written on every run that reaches this point, before any row
                // is checked, so it appears in the log even when all rows succeed.
                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbBatchStarDetails.ToString());

                // Exactly six columns are required, matching the six indexes read below. With any
                // other count no row is processed, and bValidateStatus later forces the response
                // to failure.
                if (objGenericResponse.ResponseDataset.Tables[0].Columns.Count != 6)
                {
                    sbRow = new StringBuilder();
                    sbRow.Append("\r\n - Please select a valid file to import");
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                    bValidateStatus = true;
                }

                if (!bValidateStatus)
                {
                    // Each row runs in its own try block, so an exception on one row is logged and
                    // counted as a failure while the loop carries on with the next row.
                    foreach (DataRow objRow in objGenericResponse.ResponseDataset.Tables[0].Rows)
                    {
                        try
                        {
                            intSrNo++;
                            // The six cells go into class fields rather than locals, because
                            // ValidateDetails and InsertUpdateAMFISchemeMapping read them from
                            // there; each row overwrites the previous row's values.
                            strAMCCode = MFCommonMethods.GetColumnValue(objRow, 0);
                            strAMCSchemeCode = MFCommonMethods.GetColumnValue(objRow, 1);
                            strOptionCode = MFCommonMethods.GetColumnValue(objRow, 2);
                            strSchemeName = MFCommonMethods.GetColumnValue(objRow, 3);
                            strAMFISchemeCode = MFCommonMethods.GetColumnValue(objRow, 4);
                            strISIN = MFCommonMethods.GetColumnValue(objRow, 5);

                            //Validations
                            sbRow = new StringBuilder();
                            // The logged row number is the counter plus one, so the first data row
                            // is logged as row 2, the second as row 3.
                            sbRow.Append("\r\n====== FOR ROW : " + (intSrNo + 1) + "========");

                            //Validation
                            if (ValidateDetails(sbRow))
                            {
                                // ValidateDetails returns true when any rule failed and has
                                // already appended every message to sbRow. The whole block is
                                // therefore logged once, and the row is skipped without touching
                                // the database.
                                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                                intFailedRecords++;
                                continue;
                            }

                            // Only rows that pass every check reach the stored procedure. Its
                            // scalar result decides the outcome: 0 counts as saved, -1 logs one
                            // specific message, and any other value logs the generic failure
                            // message.
                            int intReturnCode = InsertUpdateAMFISchemeMapping(strConnectionString);
                            if (intReturnCode == 0)
                            {
                                intSuccessRecords++;
                            }
                            else if (intReturnCode == -1)
                            {
                                intFailedRecords++;
                                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF83"));
                                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                            }
                            else
                            {
                                intFailedRecords++;
                                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                            }

                        }
                        catch (Exception exp)
                        {
                            // Writes the exception to the general error log using the configured
                            // stack-trace setting, then adds the generic row message to the upload
                            // log.
                            ErrorLog.WriteLog("SchemeMaster.cs", "ImportAMFISchemeMapping", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exp);
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                            intFailedRecords++;
                        }
                    }
                }
            }
            else
            {
                // An unreadable or empty file is counted as one failed record while TotalRecords
                // stays 0, and fails the import.
                intFailedRecords++;
                bValidateStatus = true;
                sbRow = new StringBuilder();
                // Logged without a row header, since no row was read.
                sbRow.Append("\r\n -  - " + MsgManager.GetMsgCodeValue("WAMF49"));
                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
            }

            // Success only when every counted row was saved. A file with no data rows leaves both
            // counters at 0, so status is true unless the check below overrides it.
            if (intSuccessRecords == intSrNo)
            {
                objGenericResponse.ResponseStatus = true;
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
            }

            // A file with the wrong column count, or one that is empty or unreadable, reads zero
            // rows, so the equality above would report success; this forces failure.
            if (bValidateStatus)
            {
                objGenericResponse.ResponseStatus = false;
            }

            objGenericResponse.TotalRecords = intSrNo;
            objGenericResponse.SucessRecords = intSuccessRecords;
            objGenericResponse.FailedRecords = intFailedRecords;
            return objGenericResponse;
        }

        /// <summary>
        /// Checks the row held in the class fields, appending one message per failed rule to sbRow;
        /// true means invalid. Each column is checked independently, so one row can collect several
        /// messages. All six fields must be non-null strings, since Trim and Length are called on
        /// them directly.
        /// </summary>
        public Boolean ValidateDetails(StringBuilder sbRow)
        {
            Boolean bValidateStatus = false;

            // AMC code is checked for being empty after trimming, then longer than 15 after
            // trimming, then failing ContainSpecialCharacters with mode N. Only the first failure
            // in that order is reported for this column.
            if (strAMCCode.Trim().Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF123"));
                bValidateStatus = true;
            }
            else if (strAMCCode.Trim().Length > 15)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF124"));
                bValidateStatus = true;
            }
            else if (!MFCommonMethods.ContainSpecialCharacters(strAMCCode, "N"))
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF103"));
                bValidateStatus = true;
            }

            // AMC scheme code must be 1 to 5 characters after trimming; no character check is
            // applied to it.
            if (strAMCSchemeCode.Trim().Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF272"));
                bValidateStatus = true;
            }
            else if (strAMCSchemeCode.Trim().Length > 5)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF273"));
                bValidateStatus = true;
            }



            // Option code follows the same pattern as the AMC code but allows up to 30 trimmed
            // characters; for example, a 31-character code gets only the length message.
            if (strOptionCode.Trim().Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF31"));
                bValidateStatus = true;
            }
            else if (strOptionCode.Trim().Length > 30)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF33"));
                bValidateStatus = true;
            }
            else if (!MFCommonMethods.ContainSpecialCharacters(strOptionCode, "N"))
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF32"));
                bValidateStatus = true;
            }

            // At least one of AMFI scheme code and ISIN must be present. These lengths are not
            // trimmed, so a value of only spaces passes this check and goes on to the length and
            // character rules.
            if (strAMFISchemeCode.Length == 0 && strISIN.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF515"));
                bValidateStatus = true;
            }
            // A non-empty AMFI scheme code must be at most 15 characters and pass the same mode N
            // character check.
            if (strAMFISchemeCode.Length != 0)
            {
                if (strAMFISchemeCode.Length > 15)
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF42"));
                    bValidateStatus = true;
                }
                else if (!MFCommonMethods.ContainSpecialCharacters(strAMFISchemeCode, "N"))
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF41"));
                    bValidateStatus = true;
                }
            }
            // A non-empty ISIN must be at most 12 characters and pass IsAlphaNumeric; only the
            // upper bound is checked, so shorter values are accepted.
            if (strISIN.Length != 0)
            {
                if (strISIN.Length > 12)
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF514"));
                    bValidateStatus = true;
                }
                else if (!MFCommonMethods.IsAlphaNumeric(strISIN))
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF516"));
                    bValidateStatus = true;
                }
            }
            return bValidateStatus;
        }

        /// <summary>
        /// Calls stp_MFUpdateAMFISchemeMapping with the five mapping fields the import loop set,
        /// passed positionally in this order, and returns the scalar result as an int.
        /// Convert.ToInt32 turns a null result into 0, which the caller counts as success. A new
        /// Database object is built from strConnection on each call.
        /// </summary>
        public int InsertUpdateAMFISchemeMapping(string strConnection)
        {
            object result = null;
            Database dbMFISchemeMapping = DatabaseFactory.CreateDatabase(strConnection, true);

            DbCommand dbCMD = dbMFISchemeMapping.GetStoredProcCommand("stp_MFUpdateAMFISchemeMapping", strAMCCode, strAMCSchemeCode, strOptionCode, strAMFISchemeCode, strISIN);

            result = dbMFISchemeMapping.ExecuteScalar(dbCMD);
            return Convert.ToInt32(result);
        }

        /// <summary>
        /// Loads one scheme through MFManager.GetSchemeDetails with mode "A" and the class
        /// connection string. On success it copies the first row of each result table into the
        /// instance fields that SubmitSchemeDetails writes back. Tables 0 to 7, 9, 11 and 13 are
        /// expected, and the single-row ones need at least one row; a missing table or row throws.
        /// When the status is false or table 0 is empty, the fields keep their previous values.
        /// </summary>
        public GenericResponse GetSchemeDetails(string strSchemeCode, string strXPlazaGroupId, int intExchangeMode)
        {
            GenericResponse objGenericResponse = MFManager.GetSchemeDetails(intExchangeMode,strSchemeCode, "A", strConnectionString, strXPlazaGroupId);

            if (objGenericResponse.ResponseStatus && objGenericResponse.ResponseDataset.Tables[0].Rows.Count > 0)
            {
                DataRow objRow = objGenericResponse.ResponseDataset.Tables[0].Rows[0];

                strSchemeCode = objRow["nSchemeCode"].ToString();
                strSchemeName = objRow["sSchemeName"].ToString();
                strAMCName = objRow["sAMCName"].ToString();
                strAMCCode = objRow["sAMCCode"].ToString();
                strPlanName = objRow["sPlanName"].ToString();
                strPlanCode = objRow["sPlanCode"].ToString();
                strOptionName = objRow["sOptionName"].ToString();
                strOptionCode = objRow["sOptionCode"].ToString();
                strSubOptionName = objRow["sSubOptionName"].ToString();
                strSubOptionCode = objRow["sSubOptionCode"].ToString();
                strNAV = objRow["sNAV"].ToString();
                strNAVDate = objRow["dtNAVDate"].ToString();
                strAMCSchemeCode = objRow["sAMCSchemeCode"].ToString();
                strDeleteFlag = objRow["nDeleteFlag"].ToString();
                strExchangeName = objRow["sExchangeName"].ToString();
                strISIN = objRow["sISIN"].ToString();
                strRTASchemeCode = objRow["sRTASchemeCode"].ToString();
                strTransactionMode = objRow["sTransactionMode"].ToString();
                strRTACode = objRow["sRTACode"].ToString();
                strBSEUniqueNo = objRow["sBSEUniqueNo"].ToString();
                strNSETokenNo = objRow["sNSETokenNo"].ToString();
                strSchemeURL = objRow["sURL"].ToString();
                // Convert.ToBoolean on the string form accepts only true or false text. It throws
                // FormatException for anything else, including the empty string that a database
                // null gives, so these columns must hold real boolean values.
                bTransferInFlagAMC = Convert.ToBoolean(objRow["sTransferFlag"].ToString());
                bUpdateEnable = Convert.ToBoolean(objRow["bTPILEnable"].ToString());

                // Table 1 holds one row per transaction type. Each recognised sTransType sets its
                // matching allowed field to that row's nFlag text, and unknown types are ignored.
                // A type with no row keeps whatever its field held before.
                int intCount = objGenericResponse.ResponseDataset.Tables[1].Rows.Count;
                string strTransType = string.Empty;
                string strFlag = string.Empty;

                strColorCode = objRow["sColorDescription"].ToString();

                for (int i = 0; i < intCount; i++)
                {
                    strTransType = objGenericResponse.ResponseDataset.Tables[1].Rows[i]["sTransType"].ToString();
                    strFlag = objGenericResponse.ResponseDataset.Tables[1].Rows[i]["nFlag"].ToString();
                    switch (strTransType)
                    {
                        case "P":
                            strPurchaseAllowed = strFlag;
                            break;
                        case "R":
                            strRedeemAllowed = strFlag;
                            break;
                        case "SIP":
                            strSIPAllowed = strFlag;
                            break;
                        case "SWP":
                            strSWPAllowed = strFlag;
                            break;
                        case "STP":
                            strSTPAllowed = strFlag;
                            break;
                        case "Switch":
                            strSwitchAllowed = strFlag;
                            break;
                    }
                }

                // Table 2 holds fund details; only its first row is read, here and for every later
                // single-row table.
                DataRow objDataRow = objGenericResponse.ResponseDataset.Tables[2].Rows[0];
                strLaunchDate = objDataRow["dtLaunchDate"].ToString();
                strEndDate = objDataRow["dtEndDate"].ToString();
                strNFOExecDate = objDataRow["dtNFOExecutionDate"].ToString();
                strFundManagername = objDataRow["sFundManagerName"].ToString();
                strBenchMarkIndex = objDataRow["sBenchmarkIndex"].ToString();
                strAssetAllocationDetails = objDataRow["sAssetAllocationDetails"].ToString();
                strSchemeBankName = objDataRow["sSchemeBankName"].ToString();
                strSchemeBankBranch = objDataRow["sSchemeBankBranch"].ToString();
                strSchemeBankAccountNo = objDataRow["sSchemeBankAccountNo"].ToString();
                SchemeBankIFSCCode  = objDataRow["sIFSCCode"].ToString();
                strUnitFaceValue = objDataRow["nUnitFaceValue"].ToString();
                strBankTransferInFavourOf = objDataRow["sBankTransferInFavourOf"].ToString();
                bTransferInFlag = Convert.ToBoolean(objDataRow["bTransferIn"].ToString());
                bNFO = Convert.ToBoolean(objDataRow["bNFO"].ToString());
                bTaxSaving = Convert.ToBoolean(objDataRow["bTaxSaving"].ToString());
                bNRI = Convert.ToBoolean(objDataRow["bNRIAllowed"].ToString());

                DataRow objDataRowInvDetails = objGenericResponse.ResponseDataset.Tables[3].Rows[0];
                strEntryLoad = objDataRowInvDetails["nEntryLoad"].ToString();
                strEntryLoadInstruction = objDataRowInvDetails["sEntryLoadInstruction"].ToString();
                strExitLoad = objDataRowInvDetails["nExitLoad"].ToString();
                strExitLoadInstruction = objDataRowInvDetails["sExitLoadInstruction"].ToString();
                strDividendPolicy = objDataRowInvDetails["sDividendPolicy"].ToString();
                strDividendDeclareDate = objDataRowInvDetails["sDividendDeclareDate"].ToString();

                DataRow objDataRowPurDetails = objGenericResponse.ResponseDataset.Tables[5].Rows[0];
                strPurchaseCutOffTime = objDataRowPurDetails["sPurchaseCutOffTime"].ToString();
                strMinPurchaseAmountForNewInvestors = objDataRowPurDetails["nMinPurchaseAmountForNewInvestors"].ToString();
                strPurchaseMultiplesAmountForNewInvestors = objDataRowPurDetails["nPurchaseMultiplesAmountForNewInvestors"].ToString();
                strAddInInvestmentAmountForExistingInvestors = objDataRowPurDetails["nAddInInvestmentAmountForExistingInvestors"].ToString();
                strAdditionAllInvestmentMultiplesForExistingInvestors = objDataRowPurDetails["nAdditionAllInvestmentMultiplesForExistingInvestors"].ToString();
                strMaxPurchaseAmount = objDataRowPurDetails["nMaxPurchaseAmount"].ToString();

                DataRow objDataRowRedeemDetails = objGenericResponse.ResponseDataset.Tables[6].Rows[0];
                strRedeemCutOffTime = objDataRowRedeemDetails["sRedeemCutOffTime"].ToString();
                strMinRedeemAmount = objDataRowRedeemDetails["nMinRedeemAmount"].ToString();
                strRedeemMultiplesAmount = objDataRowRedeemDetails["nRedeemMultiplesAmount"].ToString();
                strMinBalanceAmount = objDataRowRedeemDetails["nMinBalanceAmount"].ToString();
                strMinRedeemUnits = objDataRowRedeemDetails["nMinRedeemUnits"].ToString();
                strRedeemMultiplesUnits = objDataRowRedeemDetails["nRedeemMultiplesUnits"].ToString();
                strMinBalanceUnits = objDataRowRedeemDetails["nMinBalanceUnits"].ToString();
                strMaxRedeemAmount = objDataRowRedeemDetails["nMaxRedeemAmount"].ToString();
                strMaxRedeemUnits = objDataRowRedeemDetails["nMaxRedeemUnits"].ToString();
                strMinRedSettlementDays = objDataRowRedeemDetails["nSettlementDays"].ToString();

                DataRow objDataRowSIPDetails = objGenericResponse.ResponseDataset.Tables[7].Rows[0];
                strSIPMinAmt = objDataRowSIPDetails["sSIPMinAmount"].ToString();
                strSIPMinDues = objDataRowSIPDetails["sSIPMinDues"].ToString();
                strSIPMinEliAmt = objDataRowSIPDetails["sSIPMinEligibleAmount"].ToString();

                DataRow objDataRowSWPDetails = objGenericResponse.ResponseDataset.Tables[9].Rows[0];
                strSWPFixAppAllowed = objDataRowSWPDetails["sSWPFixedFlag"].ToString();
                strSWPCapAppAllowed = objDataRowSWPDetails["sSWPCapAppFlag"].ToString();
                strSWPAmt = objDataRowSWPDetails["sSWPAmount"].ToString();
                strSWPMinInstall = objDataRowSWPDetails["sSWPMinMonths"].ToString();
                strSWPMinBalAmt = objDataRowSWPDetails["sSWPMinBalanceAmount"].ToString();

                DataRow objDataRowSTPDetails = objGenericResponse.ResponseDataset.Tables[11].Rows[0];
                strSTPOutFixAppAllowed = objDataRowSTPDetails["sSTPOutFixedFlag"].ToString();
                strSTPOutCapAppAllowed = objDataRowSTPDetails["sSTPOuCapAppFlag"].ToString();
                strSTPInAllowed = objDataRowSTPDetails["sSTPInFlag"].ToString();
                strSTPMinBalAmt = objDataRowSTPDetails["sSTPMinBalanceAmount"].ToString();

                DataRow objDataRowSwitchDetails = objGenericResponse.ResponseDataset.Tables[13].Rows[0];
                // TryParse makes unparseable switch flags false instead of throwing.
                // Convert.ToString maps a database null to an empty string rather than failing.
                Boolean.TryParse(objDataRowSwitchDetails["bSwitchInFlag"].ToString(), out bSwitchIn);
                Boolean.TryParse(objDataRowSwitchDetails["bSwitchOutFlag"].ToString(), out bSwitchOut);
                strMinSwitchSettlementDays = Convert.ToString(objDataRowSwitchDetails["nSettlementDays"]);
                strSwitchCutoffTime = Convert.ToString(objDataRowSwitchDetails["sSwitchCutoffTime"]);
                // Table 4 is read last, out of index order; this has no effect, since each table
                // fills separate fields.
                DataRow objDataRowOtherDetails = objGenericResponse.ResponseDataset.Tables[4].Rows[0];
                strHoldingMode = objDataRowOtherDetails["sHoldingMode"].ToString();
                strBusinessDay = objDataRowOtherDetails["sBusinessDay"].ToString();
                strExpenses = objDataRowOtherDetails["sExpenses"].ToString();
                strRemark = objDataRowOtherDetails["sRemark"].ToString();
                strLockInPeriod = objDataRowOtherDetails["sLockInPeriod"].ToString();
                strRatingAgency = objDataRowOtherDetails["sRatingAgency"].ToString();
                strRating = objDataRowOtherDetails["nRating"].ToString();
                strFMPMaturityDate = objDataRowOtherDetails["dtFMPMaturityDate"].ToString();
            }
            return objGenericResponse;
        }

        /// <summary>
        /// Saves the scheme held in the instance fields inside one transaction. The master record
        /// goes first, then the fund, investment and other-detail procedures. Purchase, redeem,
        /// SIP, SWP, STP and switch are saved only when their allowed field is "1". The response
        /// carries the status plus one message code.
        /// </summary>
        public GenericResponse SubmitSchemeDetails(string strMode, int intType)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            // dbMF is created lazily from strConnectionString on first use and reused by later
            // calls on this instance.
            if (dbMF == null)
            {
                dbMF = DatabaseFactory.CreateDatabase(strConnectionString, true);
            }

            int intResult = -1;
            int intPurchase = -1, intRedeem = -1, intSIP = -1, intSWP = -1, intSTP = -1;
            int intOthers = -1, intLOAD = -1, intFundDetails = -1, intInvestDetails = -1;
            DbTransaction trxMF = null;
            DbConnection dbCon = null;
            try
            {
                dbCon = dbMF.CreateConnection();
                dbCon.Open();
                // Every command below runs with trxMF, so all writes commit or roll back together.
                trxMF = dbCon.BeginTransaction();
                // Parameters are passed positionally, so their order must match the procedure's
                // parameter list.
                DbCommand dbCmd = dbMF.GetStoredProcCommand("stp_MFInsertUpdateSchemeMaster",
                    strSchemeCode, strAMCSchemeCode, strSchemeName, strAMCCode, strPlanCode, strOptionCode, strSubOptionCode,
                    strDeleteFlag, strMode, strPurchaseAllowed, strRedeemAllowed, strSIPAllowed,
                    strSWPAllowed, strSTPAllowed, strSwitchAllowed, bNFO, bTaxSaving, strBSEUniqueNo, strNSETokenNo, bTransferInFlag, strISIN);

                DataTable dtResult = dbMF.ExecuteDataSet(dbCmd, trxMF).Tables[0];
                // ResponseCode in the first result row steers the rest. -1 skips all detail writes
                // and rolls back. 0 allows every detail write. Any other value runs the detail
                // procedures except fund details, then ends in rollback.
                intResult = Convert.ToInt32(dtResult.Rows[0]["ResponseCode"]);

                if (strMode == "A")
                {
                    // In add mode the generated scheme code replaces strSchemeCode before any
                    // detail procedure runs, because each of them, and the SIP, SWP and STP XML,
                    // carries it.
                    strSchemeCode = dtResult.Rows[0]["SchemeCode"].ToString().Trim();
                }

                if (intResult != -1)
                {
                    dbCmd = dbMF.GetStoredProcCommand("stp_MFInsertUpdateSchemeFundDetails",
                        strSchemeCode, strLaunchDate, strEndDate, strFundManagername, strBenchMarkIndex, strAssetAllocationDetails,
                        strSchemeBankName, strSchemeBankAccountNo, strBankTransferInFavourOf, strSchemeBankBranch, strUnitFaceValue, strNFOExecDate, bNRI, SchemeBankIFSCCode);

                    // Fund details are written only when the master call returned exactly 0.
                    if(intResult == 0)
                    {
                        intFundDetails = dbMF.ExecuteNonQuery(dbCmd, trxMF);
                    }

                    dbCmd = dbMF.GetStoredProcCommand("stp_MFInsertUpdateSchemeInvestmentDetails",
                        strSchemeCode, strEntryLoad, strEntryLoadInstruction, strExitLoad, strExitLoadInstruction, strDividendDeclareDate, strDividendPolicy);

                    intInvestDetails = dbMF.ExecuteNonQuery(dbCmd, trxMF);

                    // Each optional section runs only when its allowed field is exactly the string
                    // "1". Any other value, including "0" or empty, skips the call and leaves its
                    // count at -1.
                    if (strPurchaseAllowed == "1")
                    {
                        dbCmd = dbMF.GetStoredProcCommand("stp_MFInsertUpdateSchemePurchase",
                        strSchemeCode, strPurchaseCutOffTime, strMinPurchaseAmountForNewInvestors, strPurchaseMultiplesAmountForNewInvestors,
                        strAddInInvestmentAmountForExistingInvestors, strAdditionAllInvestmentMultiplesForExistingInvestors);

                        intPurchase = dbMF.ExecuteNonQuery(dbCmd, trxMF);
                    }
                    
                    if (strRedeemAllowed == "1")
                    {
                        dbCmd = dbMF.GetStoredProcCommand("stp_MFInsertUpdateSchemeRedeem",
                            strSchemeCode, strRedeemCutOffTime, strMinRedeemAmount, strRedeemMultiplesAmount, strMinBalanceAmount,
                            strMinRedeemUnits, strRedeemMultiplesUnits, strMinBalanceUnits, strMinRedSettlementDays);

                        intRedeem = dbMF.ExecuteNonQuery(dbCmd, trxMF);
                    }

                    dbCmd = dbMF.GetStoredProcCommand("stp_MFInsertUpdateSchemeOthers",
                        strSchemeCode, strHoldingMode, strExpenses, strRemark, strLockInPeriod, strTermsCondition, strBusinessDay, strRatingAgency, strRating, strFMPMaturityDate);

                    intOthers = dbMF.ExecuteNonQuery(dbCmd, trxMF);

                    if (strSIPAllowed == "1")
                    {
                        // Each systematic plan sends its frequency list twice: once as a
                        // pipe-joined string and once as an XML document with one element per
                        // frequency.
                        string strOthersXML = CreateSystematicOthersXML(SIPFrequenciesDetails);
                        dbCmd = dbMF.GetStoredProcCommand("stp_MFInsertUpdateSchemeSIP",
                        strSchemeCode, CreateSysFrequenciesString(SIPFrequenciesDetails), strSIPMinEliAmt, strOthersXML);
                        intSIP = dbMF.ExecuteNonQuery(dbCmd, trxMF);
                    }
                    if (strSWPAllowed == "1")
                    {
                        string strOthersXML = CreateSystematicOthersXML(SWPFrequenciesDetails);
                        dbCmd = dbMF.GetStoredProcCommand("stp_MFInsertUpdateSchemeSWP",
                        strSchemeCode, strSWPFixAppAllowed, strSWPCapAppAllowed, CreateSysFrequenciesString(SWPFrequenciesDetails), strSWPMinBalAmt, strOthersXML);
                        intSWP = dbMF.ExecuteNonQuery(dbCmd, trxMF);
                    }

                    if (strSTPAllowed == "1")
                    {
                        string strOthersXML = CreateSystematicOthersXML(STPFrequenciesDetails);
                        dbCmd = dbMF.GetStoredProcCommand("stp_MFInsertUpdateSchemeSTP",
                        strSchemeCode, strSTPOutFixAppAllowed, strSTPOutCapAppAllowed, strSTPInAllowed, CreateSysFrequenciesString(STPFrequenciesDetails), strSTPMinBalAmt, strOthersXML);
                        intSTP = dbMF.ExecuteNonQuery(dbCmd, trxMF);
                    }

                    if(strSwitchAllowed =="1")
                    {
                        dbCmd = dbMF.GetStoredProcCommand("stp_MFInsertUpdateSchemeSwitch",
                        strSchemeCode, bSwitchIn, bSwitchOut, strMinSwitchSettlementDays, strSwitchCutoffTime);
                        intSTP = dbMF.ExecuteNonQuery(dbCmd, trxMF);
                    }

                }

                // Commits only when the master call returned 0 and at least one detail call
                // reported a positive affected-row count. Skipped calls stay at -1, and
                // ExecuteNonQuery also returns -1 when a procedure suppresses row counts, so a
                // save that reports no counts rolls back. Add mode reports MF40, other modes MF43.
                if (intResult == 0 && (intOthers > 0 || intRedeem > 0 || intSIP > 0 || intSWP > 0 || intSTP > 0 || intPurchase > 0 || intLOAD > 0 || intFundDetails > 0 || intInvestDetails > 0))
                {
                    objGenericResponse.ResponseStatus = true;
                    if (strMode == "A")
                    {
                        objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF40"));
                    }
                    else
                    {
                        objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF43"));
                    }

                    trxMF.Commit();
                }

                else if (intResult == -1)
                {
                    // A -1 from the master call rolls back with its own message. Every other
                    // nonzero code, or 0 with no positive counts, rolls back with MF126 below.
                    objGenericResponse.ResponseStatus = false;

                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("WAMF210"));

                    trxMF.Rollback();
                }

                else
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF126"));
                    trxMF.Rollback();
                }
            }
            catch (Exception exp)
            {
                // Any exception, including a missing ResponseCode row or column, rolls back the
                // transaction if it was started and returns MF126.
                ErrorLog.WriteLog("SchemeMaster.cs", "SubmitSchemeDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exp);

                if (trxMF != null)
                {
                    trxMF.Rollback();
                }
                objGenericResponse.ResponseStatus = false;

                objGenericResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF126"));
            }
            finally
            {
                // The connection is closed on every path. When Open or BeginTransaction throws,
                // trxMF is still null and no rollback is attempted.
                if (dbCon != null)
                {
                    dbCon.Close();
                }
            }
            return objGenericResponse;
        }

        //Create Frequencies String
        private string CreateSysFrequenciesString(List<MFManager.SchemeFrequencyTemplate> lstFrequenciesDetails)
        {
            // Appends each entry's Frequency followed by a pipe, then trims the single trailing
            // pipe. An empty list gives an empty string, and a null list throws on Count.
            string strResponse = string.Empty;

            for (int iIndex = 0; iIndex < lstFrequenciesDetails.Count; iIndex++)
            {
                strResponse += lstFrequenciesDetails[iIndex].Frequency + '|';
            }
            if(strResponse.EndsWith("|"))
            {
                strResponse = strResponse.Substring(0, strResponse.Length - 1); 
            }
            return strResponse;
        }

        /// <summary>
        /// Returns document text with a declaration and a SchemeDetails root that holds one
        /// SysOthers element per entry. Each element carries the current strSchemeCode plus the
        /// entry's frequency, start dates, minimum amount and minimum installments as attributes.
        /// An empty list yields only the declaration and an empty root.
        /// </summary>
        private string CreateSystematicOthersXML(List<MFManager.SchemeFrequencyTemplate> lstFrequenciesDetails)
        {
            XmlNode node;
            XmlDocument xmlDoc = new XmlDocument();
            // The declaration is appended before the root so that it leads the serialized output
            // returned from InnerXml.
            XmlNode xmlDec = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
            xmlDoc.AppendChild(xmlDec);

            node = xmlDoc.CreateNode(XmlNodeType.Element, "SchemeDetails", string.Empty);
            for (int iIndex = 0; iIndex < lstFrequenciesDetails.Count; iIndex++)
            {
                XmlElement xmlSchemeDtls = xmlDoc.CreateElement("SysOthers");
                xmlSchemeDtls.Attributes.Append(CreateAttribute(xmlDoc, "SchemeCode", strSchemeCode));
                xmlSchemeDtls.Attributes.Append(CreateAttribute(xmlDoc, "Freq", lstFrequenciesDetails[iIndex].Frequency));
                xmlSchemeDtls.Attributes.Append(CreateAttribute(xmlDoc, "StartDate", lstFrequenciesDetails[iIndex].StartDates));
                xmlSchemeDtls.Attributes.Append(CreateAttribute(xmlDoc, "MinAmount", lstFrequenciesDetails[iIndex].MinAmount));
                xmlSchemeDtls.Attributes.Append(CreateAttribute(xmlDoc, "MinInsts", lstFrequenciesDetails[iIndex].MinInstallments));
                
                node.AppendChild(xmlSchemeDtls);
            }
            // The root joins the document only after all its children are built, so the document
            // never holds a partly filled root.
            xmlDoc.AppendChild(node);
            return xmlDoc.InnerXml;
        }

    }
}
