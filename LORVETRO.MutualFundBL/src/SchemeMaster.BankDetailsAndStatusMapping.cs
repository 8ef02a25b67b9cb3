/*
 * Imports and serialises scheme-master data. CreateXML turns the scheme's instance fields into an
 * XML string and uses CreateAttribute for each value. ImportSchemeBankDetails reads a
 * comma-separated file line by line, validates each row and updates bank details through a stored
 * procedure. The two exchange status-mapping imports load a CSV into a DataSet, check each row
 * with ValidateSchemeStatusDetails and write it through InsertUpdateSchemeStatusMapping. The
 * imports share instance fields (branch name, ISIN, scheme name, delete flag), so each row's
 * values are set on the object before the calls that read them, and rejected rows go to an upload
 * log named by a string argument.
 */
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

namespace LORVETRO.MutualFundBL
{
    public partial class SchemeMaster
    {
        #region Methods

        /// <summary>
        /// Builds an XML string holding a declaration and then a SchemeDetails element with one
        /// Scheme element, whose attributes carry the scheme's current field values. Every value is
        /// written as a string: booleans become "1" or "0", and date/time pairs are joined with a
        /// space. The method returns doc.InnerXml, so the caller gets text, not the XmlDocument.
        /// </summary>
        private string CreateXML()
        {
            string strXML = string.Empty;
            XmlDocument doc = new XmlDocument();
            // The declaration is appended to the document first, so it comes before the element
            // tree in InnerXml.
            XmlNode node = doc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
            doc.AppendChild(node);
            XmlNode n;
            // SchemeDetails is created detached and is only attached to the document at the end,
            // after Scheme has all its attributes.
            n = doc.CreateNode(XmlNodeType.Element, "SchemeDetails", string.Empty);
            XmlElement root = doc.CreateElement("Scheme");

            string strSIPDate = string.Empty;

            // Three flags start at 0 and are set to 1 when true, while transfer-in starts at 1 and
            // is cleared when false. All four end up with the same mapping: true gives "1" and
            // false gives "0".
            int nNFO = 0, nTaxSaving = 0, nTransferIn = 1;
            int nNRI = 0;
            if(bNFO)
            {
                nNFO = 1;
            }
            if (bTaxSaving)
            {
                nTaxSaving = 1;
            }
            if (bNRI)
            {
                nNRI = 1;
            }
            if (!bTransferInFlag)
            {
                nTransferIn = 0;
            }
            // Attribute names are written literally, with their prefixes and spellings as they
            // stand, so renaming one changes the XML the caller receives. The order of these
            // appends is the order of the attributes in the output.
            root.Attributes.Append(CreateAttribute(doc, "sAMCSchemeCode", strAMCSchemeCode));
            root.Attributes.Append(CreateAttribute(doc, "sRTASchemeCode", strRTASchemeCode));
            root.Attributes.Append(CreateAttribute(doc, "sSchemeName", strSchemeName));
            root.Attributes.Append(CreateAttribute(doc, "sAMCCode", strAMCCode));
            root.Attributes.Append(CreateAttribute(doc, "sPlanCode", strPlanCode));
            root.Attributes.Append(CreateAttribute(doc, "sOptionCode", strOptionCode));
            root.Attributes.Append(CreateAttribute(doc, "sSubOptionCode", strSubOptionCode));
            root.Attributes.Append(CreateAttribute(doc, "nDeleteFlag", strDeleteFlag));
            root.Attributes.Append(CreateAttribute(doc, "nNFOFlag", nNFO.ToString()));
            root.Attributes.Append(CreateAttribute(doc, "nTaxSavingFlag", nTaxSaving.ToString()));
            root.Attributes.Append(CreateAttribute(doc, "nTransferInFlag", nTransferIn.ToString()));
            root.Attributes.Append(CreateAttribute(doc, "nNRIFlag", nNRI.ToString()));
            root.Attributes.Append(CreateAttribute(doc, "sBSEUniqueNo", strBSEUniqueNo));
            root.Attributes.Append(CreateAttribute(doc, "sNSETokenNo", strNSETokenNo));
            root.Attributes.Append(CreateAttribute(doc, "sURL", strSchemeURL));
            // Date and time are joined with one space. With date "D" and time "T" the attribute is
            // "D T". With both empty it is a single space, not an empty string.
            root.Attributes.Append(CreateAttribute(doc, "dtLaunchDate", strLaunchDate + " " + strLaunchTime));
            root.Attributes.Append(CreateAttribute(doc, "dtEndDate", strEndDate + " " + strEndTime));
            root.Attributes.Append(CreateAttribute(doc, "dtNFOExecDate", strNFOExecDate + " " + strNFOExecTime));
            root.Attributes.Append(CreateAttribute(doc, "sFundManagerName", strFundManagername));
            root.Attributes.Append(CreateAttribute(doc, "sBenchmarkIndex", strBenchMarkIndex));
            root.Attributes.Append(CreateAttribute(doc, "sAssetAllocationDetails", strAssetAllocationDetails));
            root.Attributes.Append(CreateAttribute(doc, "nUnitFaceValue", strUnitFaceValue));
            root.Attributes.Append(CreateAttribute(doc, "nEntryLoad", strEntryLoad));
            root.Attributes.Append(CreateAttribute(doc, "sEntryLoadInstruction", strEntryLoadInstruction));
            root.Attributes.Append(CreateAttribute(doc, "nExitLoad", strExitLoad));
            root.Attributes.Append(CreateAttribute(doc, "sExitLoadInstruction", strExitLoadInstruction));
            root.Attributes.Append(CreateAttribute(doc, "sDividendDeclareDate", strDividendDeclareDate));
            root.Attributes.Append(CreateAttribute(doc, "sDividendPolicy", strDividendPolicy));
            root.Attributes.Append(CreateAttribute(doc, "sHoldingMode", strHoldingMode));
            root.Attributes.Append(CreateAttribute(doc, "sExpenses", strExpenses));
            root.Attributes.Append(CreateAttribute(doc, "sRemark", strRemark));
            root.Attributes.Append(CreateAttribute(doc, "sLockInPeriod", strLockInPeriod));
            root.Attributes.Append(CreateAttribute(doc, "sBusinessDay", strBusinessDay));
            root.Attributes.Append(CreateAttribute(doc, "sRatingAgency", strRatingAgency));
            root.Attributes.Append(CreateAttribute(doc, "sRating", strRating));
            root.Attributes.Append(CreateAttribute(doc, "dtFMPMaturityDate", strFMPMaturityDate));
            root.Attributes.Append(CreateAttribute(doc, "sPurchaseCutOffTime", strPurchaseCutOffTime));
            root.Attributes.Append(CreateAttribute(doc, "nMinPurchaseAmountForNewInvestors", strMinPurchaseAmountForNewInvestors));
            root.Attributes.Append(CreateAttribute(doc, "nPurchaseMultiplesAmountForNewInvestors", strPurchaseMultiplesAmountForNewInvestors));
            root.Attributes.Append(CreateAttribute(doc, "nAddInInvestmentAmountForExistingInvestors", strAddInInvestmentAmountForExistingInvestors));
            root.Attributes.Append(CreateAttribute(doc, "nAdditionAllInvestmentMultiplesForExistingInvestors", strAdditionAllInvestmentMultiplesForExistingInvestors));
            root.Attributes.Append(CreateAttribute(doc, "sRedeemCutOffTime", strRedeemCutOffTime));
            root.Attributes.Append(CreateAttribute(doc, "nMinRedeemAmount", strMinRedeemAmount));
            root.Attributes.Append(CreateAttribute(doc, "nRedeemMultiplesAmount", strRedeemMultiplesAmount));
            root.Attributes.Append(CreateAttribute(doc, "nMinBalanceAmount", strMinBalanceAmount));
            root.Attributes.Append(CreateAttribute(doc, "nMinRedeemUnits", strMinRedeemUnits));
            root.Attributes.Append(CreateAttribute(doc, "nRedeemMultiplesUnits", strRedeemMultiplesUnits));
            root.Attributes.Append(CreateAttribute(doc, "nMinBalanceUnits", strMinBalanceUnits));
            root.Attributes.Append(CreateAttribute(doc, "nMinRedSettlementDays", strMinRedSettlementDays));
            root.Attributes.Append(CreateAttribute(doc, "nPurchaseFlag", strPurchaseAllowed));
            root.Attributes.Append(CreateAttribute(doc, "nRedeemFlag", strRedeemAllowed));
            root.Attributes.Append(CreateAttribute(doc, "nSIPFlag", strSIPAllowed));
            root.Attributes.Append(CreateAttribute(doc, "nSWPFlag", strSWPAllowed));
            root.Attributes.Append(CreateAttribute(doc, "nSTPFlag", strSTPAllowed));
            root.Attributes.Append(CreateAttribute(doc, "nSwitchFlag", strSwitchAllowed));
            root.Attributes.Append(CreateAttribute(doc, "sSIPFreq", strSIPFreq));
            root.Attributes.Append(CreateAttribute(doc, "sSIPStartDate", strSIPDate));
            root.Attributes.Append(CreateAttribute(doc, "sSIPMinAmount", strSIPMinAmt));
            root.Attributes.Append(CreateAttribute(doc, "sSIPMinDues", strSIPMinDues));
            root.Attributes.Append(CreateAttribute(doc, "sSIPMinEligibleAmount", strSIPMinEliAmt));
            root.Attributes.Append(CreateAttribute(doc, "sSIPWeeklyStartingDate", strSIPWeeklyStartingDate));
            root.Attributes.Append(CreateAttribute(doc, "sSIPFortnightlyStartingDate", strSIPFortnightlyStartingDate));
            root.Attributes.Append(CreateAttribute(doc, "sSIPMonthlyStartingDate", strSIPMonthlyStartingDate));
            root.Attributes.Append(CreateAttribute(doc, "sSIPQuarterlyStartingDate", strSIPQuarterlyStartingDate));
            root.Attributes.Append(CreateAttribute(doc, "sSWPFixedFlag", strSWPFixAppAllowed));
            root.Attributes.Append(CreateAttribute(doc, "sSWPCapAppFlag", strSWPCapAppAllowed));
            root.Attributes.Append(CreateAttribute(doc, "sSWPFreq", strSWPFreq));
            root.Attributes.Append(CreateAttribute(doc, "sSWPAmount", strSWPAmt));
            root.Attributes.Append(CreateAttribute(doc, "sSWPMinMonths", strSWPMinInstall));
            root.Attributes.Append(CreateAttribute(doc, "sSWPMinBalanceAmount", strSWPMinBalAmt));
            root.Attributes.Append(CreateAttribute(doc, "sSWPWeeklyStartingDate", strSWPWeeklyStartingDate));
            root.Attributes.Append(CreateAttribute(doc, "sSWPFortnightlyStartingDate", strSWPFortnightlyStartingDate));
            root.Attributes.Append(CreateAttribute(doc, "sSWPMonthlyStartingDate", strSWPMonthlyStartingDate));
            root.Attributes.Append(CreateAttribute(doc, "sSWPQuarterlyStartingDate", strSWPQuarterlyStartingDate));
            root.Attributes.Append(CreateAttribute(doc, "sSTPOutFixedFlag", strSTPOutFixAppAllowed));
            root.Attributes.Append(CreateAttribute(doc, "sSTPOuCapAppFlag", strSTPOutCapAppAllowed));
            root.Attributes.Append(CreateAttribute(doc, "sSTPInFlag", strSTPInAllowed));
            root.Attributes.Append(CreateAttribute(doc, "sSTPFreq", strSTPFreq));
            root.Attributes.Append(CreateAttribute(doc, "sSTPMinBalanceAmount", strSTPMinBalAmt));
            root.Attributes.Append(CreateAttribute(doc, "sSTPWeeklyStartingDate", strSTPWeeklyStartingDate));
            root.Attributes.Append(CreateAttribute(doc, "sSTPWeeklyMinAmt", strSTPWeeklyMinAmt));
            root.Attributes.Append(CreateAttribute(doc, "sSTPWeeklyMinPeriod", strSTPWeeklyMinPeriod));
            root.Attributes.Append(CreateAttribute(doc, "sSTPFortnightlyStartingDate", strSTPFortnightlyStartingDate));
            root.Attributes.Append(CreateAttribute(doc, "sSTPFortnightlyMinAmt", strSTPFortnightlyMinAmt));
            root.Attributes.Append(CreateAttribute(doc, "sSTPFortnightlyMinPeriod", strSTPFortnightlyMinPeriod));
            root.Attributes.Append(CreateAttribute(doc, "sSTPMonthlyStartingDate", strSTPMonthlyStartingDate));
            root.Attributes.Append(CreateAttribute(doc, "sSTPMonthlyMinAmt", strSTPMonthlyMinAmt));
            root.Attributes.Append(CreateAttribute(doc, "sSTPMonthlyMinPeriod", strSTPMonthlyMinPeriod));
            root.Attributes.Append(CreateAttribute(doc, "sSTPQuarterlyStartingDate", strSTPQuarterlyStartingDate));
            root.Attributes.Append(CreateAttribute(doc, "sSTPQuarterlyMinAmt", strSTPQuarterlyMinAmt));
            root.Attributes.Append(CreateAttribute(doc, "sSTPQuarterlyMinPeriod", strSTPQuarterlyMinPeriod));
            // Switch-in and switch-out use the same true-to-1, false-to-0 mapping as the flags
            // above. They are appended after all the STP attributes, so they appear near the end
            // of the Scheme element.
            int nSwitchIn = 0;
            int nSwitchOut = 0;
            if (bSwitchIn)
            {
                nSwitchIn = 1;
            }
            if (bSwitchOut)
            {
                nSwitchOut = 1;
            }
            root.Attributes.Append(CreateAttribute(doc, "sSwitchIn", nSwitchIn.ToString()));
            root.Attributes.Append(CreateAttribute(doc, "sSwitchOut", nSwitchOut.ToString()));

            root.Attributes.Append(CreateAttribute(doc, "sSwitchCutoff", strSwitchCutoffTime));
            root.Attributes.Append(CreateAttribute(doc, "nSwitchSettlementDays", strMinSwitchSettlementDays));

            // Scheme goes under SchemeDetails before SchemeDetails joins the document, so the
            // document holds the declaration followed by a single element tree.
            n.AppendChild(root);
            doc.AppendChild(n);
            return doc.InnerXml;
        }

        /// <summary>
        /// Creates an attribute owned by doc, with no namespace, that is not yet attached to any
        /// element. The caller appends it to an element. The name is used exactly as given.
        /// </summary>
        XmlAttribute CreateAttribute(XmlDocument doc, string name, string value)
        {
            XmlAttribute attr = doc.CreateAttribute(name);
            attr.Value = value;
            return attr;
        }

        /// <summary>
        /// Imports scheme bank details from a comma-separated file. The first line must split into
        /// exactly 8 values and is then skipped as a header. Each later line is validated and, if
        /// valid, is passed to stp_MFUpdateSchemeBankDetails. strTimeStamp names the upload log
        /// that receives the run header and every rejected row.
        /// </summary>
        public LORVETRO.GenericBL.GenericResponse ImportSchemeBankDetails(string strFileName, string strNodeName, string strMFFormatFile, string strTimeStamp, string strMFConnectionString)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            // FileMode.Open throws if the file does not exist. This happens before the loop and
            // outside its try, so the exception goes to the caller with no counts set.
            StreamReader sr = new StreamReader(new FileStream(strFileName, FileMode.Open));
            string cvsText;
            string[] csvValues = null;

            string strAMCCode = string.Empty;
            string strSchemeCode = string.Empty;
            string strOptionCode = string.Empty;
            string strPlanCode = string.Empty;
            string strBankAccountNo = string.Empty;
            string strIFSCCode = string.Empty;
            int nTotalRecords = 0;
            int nFailedRecords = 0, nSucceesfulRecords = 0;
            bool bValidRow = true;

            StringBuilder sbRow = new StringBuilder();
            // This header is written before any line is read, so the log gets an "IMPORT FAILED
            // FOR" line even when every row later succeeds.
            sbRow.Append(System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") + ":" + System.DateTime.Now.Second.ToString("00") + " : ");
            sbRow.Append("IMPORT FAILED FOR - " + "IMPORT SCHEME BANK DETAILS");
            ErrorLog.WriteUploadFileLog(strTimeStamp, sbRow.ToString());
            // validFile stays false until the header line is accepted. bInvalidRowFormat records
            // that the header was rejected, which forces a failed status at the end.
            bool validFile = false;
            bool bInvalidRowFormat = false;
            StringBuilder sbRowDetails = null;
            while ((cvsText = sr.ReadLine()) != null)
            {
                try
                {
                    bValidRow = true;
                    sbRowDetails = new StringBuilder();
                    // The row number is taken before nTotalRecords is incremented, so it matches
                    // the file line. The header builds "ROW : 2" but discards it, the first data
                    // line is also "ROW : 2" (count still 0), and the second data line is "ROW :
                    // 3".
                    sbRowDetails.Append("\r\n====== FOR ROW : " + (nTotalRecords + 2) + " ========");
                    csvValues = MFCommonMethods.SplitCsv(cvsText);

                    // Only the first line is counted for columns. A later line with fewer than 8
                    // values throws at the index reads below, and the catch counts it as failed.
                    if (!validFile)
                    {
                        if (csvValues.Length != 8)
                        {
                            sbRowDetails.Append("\r\n - Please select a valid file to import");
                            ErrorLog.WriteUploadFileLog(strTimeStamp, sbRowDetails.ToString());
                            bInvalidRowFormat = true;
                            // break stops reading the file, so no data line is processed and
                            // TotalRecords, SucessRecords and FailedRecords all stay 0.
                            break;
                        }
                        validFile = true;
                        // The header line adds nothing to TotalRecords.
                        continue;
                    }
                    nTotalRecords++;

                    // Column layout: 0 AMC code, 1 scheme code (upper-cased), 2 option, 3 plan, 4
                    // account number, 5 bank name, 6 IFSC, 7 branch. Bank name comes before IFSC,
                    // even though it is read after it here.
                    strAMCCode = csvValues[0].Trim();
                    strSchemeCode = csvValues[1].Trim().ToUpper();
                    strOptionCode = csvValues[2].Trim();
                    strPlanCode = csvValues[3].Trim();
                    strBankAccountNo = csvValues[4].Trim();
                    strIFSCCode = csvValues[6].Trim();
                    string strClientBankName = csvValues[5].Trim();
                    // strSchemeBankBranch is an instance field, not a local. It keeps the value
                    // from the last row read after the import returns.
                    strSchemeBankBranch = csvValues[7].Trim();

                    // ValdiateAMCCode returns error text that is empty when the code passes. The
                    // text is appended exactly as returned, so any line break or bullet must come
                    // from it.
                    string strAMCValidation = AMCMaster.ValdiateAMCCode(strAMCCode);
                    if (strAMCValidation.Length != 0)
                    {
                        sbRowDetails.Append(strAMCValidation);
                        bValidRow = false;
                    }
                    // The checks do not stop at the first failure. Every rule runs, so a row logs
                    // all its problems in one block. The scheme code is required and may be at
                    // most 5 characters after trimming.
                    if (strSchemeCode.Length == 0)
                    {
                        sbRowDetails.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF272"));
                        bValidRow = false;
                    }
                    else if (strSchemeCode.Length > 5)
                    {
                        sbRowDetails.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF273"));
                        bValidRow = false;
                    }

                    string strOptionValidation = OptionMaster.ValdiateOptionCode(strOptionCode);
                    if (strOptionValidation.Length != 0)
                    {
                        sbRowDetails.Append(strOptionValidation);
                        bValidRow = false;
                    }
                    // The account number is required and, when present, must be at most 40
                    // characters and pass the alphanumeric check. Both checks run, so an over-long
                    // account with bad characters logs two messages.
                    if (string.IsNullOrEmpty(strBankAccountNo))
                    {
                        bValidRow = false;
                        sbRowDetails.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF136"));
                    }
                    else
                    {
                        if (strBankAccountNo.Length > 40)
                        {
                            bValidRow = false;
                            sbRowDetails.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF299"));
                        }
                        if (!MFCommonMethods.IsValidAlphaNumeric(strBankAccountNo))
                        {
                            sbRowDetails.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF300"));
                            bValidRow = false;
                        }
                    }
                    // The bank name is required and may be at most 50 characters. An empty value
                    // gives one message and skips the other checks.
                    if (string.IsNullOrEmpty(strClientBankName))
                    {
                        bValidRow = false;
                        sbRowDetails.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF301"));
                    }
                    else
                    {
                        if (strClientBankName.Length > 50)
                        {
                            bValidRow = false;
                            sbRowDetails.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF302"));
                        }
                        if (!LORVETRO.GenericBL.GenericMethods.IsValidBankAccountNo(strClientBankName))
                        {
                            bValidRow = false;
                            sbRowDetails.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF469"));
                        }
                    }
                    // IFSC is optional, and an empty value skips its checks. The format check runs
                    // only when the length is at most 11, so an over-long code logs just the
                    // length message.
                    if (!string.IsNullOrEmpty(strIFSCCode))
                    {
                        if (strIFSCCode.Length > 11)
                        {
                            bValidRow = false;
                            sbRowDetails.Append("\r\n - IFSC Code contains more than 11 characters.");
                        }
                        else if (!LORVETRO.GenericBL.GenericMethods.IsValidIFSCCode(strIFSCCode))
                        {
                            bValidRow = false;
                            sbRowDetails.Append("\r\n - IFSC Code contains invalid characters or not in proper format.");
                        }
                    }
                    // The branch name is optional and checked like IFSC: length first (at most
                    // 40), and the character check only when the length passes.
                    if (!string.IsNullOrEmpty(strSchemeBankBranch))
                    {
                        if (strSchemeBankBranch.Length > 40)
                        {
                            bValidRow = false;
                            sbRowDetails.Append("\r\n - Branch Name contains more than 40 characters.");
                        }
                        else if (!LORVETRO.GenericBL.GenericMethods.IsAlphaAndNumericForBankBranchName(strSchemeBankBranch, true))
                        {
                            bValidRow = false;
                            sbRowDetails.Append("\r\n - Branch Name contains invalid characters.");
                        }
                    }
                    // A rejected row is logged and counted as failed without any database call.
                    if (!bValidRow)
                    {
                        ErrorLog.WriteUploadFileLog(strTimeStamp, sbRowDetails.ToString());
                        nFailedRecords++;
                        continue;
                    }

                    // A Database object is created from the connection string for each row that
                    // passes validation.
                    Database objdb = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
                    // The values are passed positionally, in this order, as the stored procedure's
                    // parameters. Its scalar result, converted to int, decides the row's outcome.
                    int nResult = System.Convert.ToInt32(objdb.ExecuteScalar("stp_MFUpdateSchemeBankDetails",
                    strAMCCode, strSchemeCode, strOptionCode, strBankAccountNo,
                    strClientBankName, strIFSCCode, strSchemeBankBranch));
                    // A result of 0 is a success, and -1 is a logged failure. Any other value
                    // counts as neither, so the total can exceed success plus failed and the final
                    // status is false. For example, results 0, 2 and -1 give Total 3, Success 1,
                    // Failed 1.
                    if (nResult != -1)
                    {
                        if (nResult == 0)
                        {
                            nSucceesfulRecords++;
                        }
                    }
                    else
                    {
                        nFailedRecords++;
                        sbRowDetails.Append("\r\nScheme code not found for selected combination in Scheme Master");
                        ErrorLog.WriteUploadFileLog(strTimeStamp, sbRowDetails.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // An exception anywhere in the row, including the column reads, validation
                    // lookups and database call, is logged with its stack-trace setting. It is
                    // then appended to the row's block, counted as failed, and the loop moves to
                    // the next line.
                    ErrorLog.WriteLog("SchemeMaster.cs", "ImportSchemeBankDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    sbRowDetails.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF64"));
                    ErrorLog.WriteUploadFileLog(strTimeStamp, sbRowDetails.ToString());
                    nFailedRecords++;
                }
            }
            // ResponseStatus is only ever set to false in this method. When every row succeeds, or
            // when there are no data lines, it keeps whatever value the new GenericResponse
            // carried.
            if ((nSucceesfulRecords != nTotalRecords))
            {
                objGenericResponse.ResponseStatus = false;
            }
            // A rejected header forces false even though both counts are 0, which the check above
            // would not catch.
            if (bInvalidRowFormat)
            {
                objGenericResponse.ResponseStatus = false;
            }
            objGenericResponse.TotalRecords = nTotalRecords;
            objGenericResponse.SucessRecords = nSucceesfulRecords;
            objGenericResponse.FailedRecords = nFailedRecords;

            // The reader is closed only after the loop and counts are done. Dispose follows Close
            // on the same reader.
            sr.Close();
            sr.Dispose();

            return objGenericResponse;
        }

        /// <summary>
        /// Imports BSE scheme status mappings from a CSV loaded by MFCommonMethods.LoadCsvFile.
        /// Rows are processed only when the first table has exactly 3 columns. For each row, the
        /// ISIN, scheme name and status go into instance fields, are validated, and are then
        /// written with the BSE exchange value.
        /// </summary>
        public LORVETRO.GenericBL.GenericResponse ImportBSESchemeStatusMapping(string strImportFilePath, string strSheetName, string strColumnMappingXMLPath, string strErrorLogFileName, string strConnectionString)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            int nTotalRecords = 0;
            int nSuccessRecords = 0;
            int nFailedRecords = 0;
            bool bInvalidRowFormat = false;
            // The load result replaces the new GenericResponse. The object returned is the one
            // LoadCsvFile produced, with its dataset, and its status and counts are overwritten at
            // the end.
            objGenericResponse = MFCommonMethods.LoadCsvFile(strImportFilePath, ',');
            StringBuilder sbRow = null;
            // The conditions are evaluated left to right and short-circuit. Each one guards the
            // next from a null dataset or a missing table before rows are counted.
            if (objGenericResponse.ResponseStatus && objGenericResponse.ResponseDataset != null && objGenericResponse.ResponseDataset.Tables.Count > 0 && objGenericResponse.ResponseDataset.Tables[0].Rows.Count > 0)
            {
                StringBuilder sbFailedRecords = new StringBuilder();
                sbFailedRecords.Append(System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") + ":" + System.DateTime.Now.Second.ToString("00") + " : ");
                sbFailedRecords.Append("IMPORT FAILED FOR - " + "IMPORT BSE SCHEME STATUS MAPPING");
                // The run header is written only when the file loaded with at least one row. A
                // load failure goes straight to the else branch.
                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbFailedRecords.ToString());
                // The column count is checked once for the whole table. On a mismatch no row is
                // read, and both counts stay 0.
                if (objGenericResponse.ResponseDataset.Tables[0].Columns.Count != 3)
                {
                    sbRow = new System.Text.StringBuilder();
                    sbRow.Append("\r\n - Please select a valid file to import");
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                    bInvalidRowFormat = true;
                }
                if (!bInvalidRowFormat)
                {
                    foreach (DataRow dr in objGenericResponse.ResponseDataset.Tables[0].Rows)
                    {
                        try
                        {
                            nTotalRecords++;
                            // The fields must be assigned before ValidateSchemeStatusDetails and
                            // InsertUpdateSchemeStatusMapping run, because both read these fields,
                            // not parameters.
                            strISIN = MFCommonMethods.GetColumnValue(dr, 0);
                            strSchemeName = MFCommonMethods.GetColumnValue(dr, 1);
                            strDeleteFlag = MFCommonMethods.GetColumnValue(dr, 2);
                            sbRow = new StringBuilder();
                            // The row number is taken after the increment, so the first data row
                            // logs as "ROW : 2" and the second as "ROW : 3".
                            sbRow.Append("\r\n====== FOR ROW : " + (nTotalRecords + 1) + "========");
                            // ValidateSchemeStatusDetails returns true when the row is invalid.
                            // Its messages are already in sbRow, so the row is logged and skipped
                            // without a database call.
                            if (ValidateSchemeStatusDetails(sbRow))
                            {
                                // Write the error to the error log
                                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                                nFailedRecords++;
                                continue;
                            }

                            // The exchange enum is cast to int and sent as the stored procedure's
                            // fourth parameter, after ISIN, scheme name and status.
                            int nResult = InsertUpdateSchemeStatusMapping(strConnectionString, (int)LORVETRO.GenericBL.GenericMethods.Exchange.BSE);
                            // Every non-zero result is a failure: -1 logs message WAMF83, and any
                            // other value logs WAMF64. So here, unlike the bank-details import,
                            // each row adds to exactly one of the two counters.
                            if (nResult == 0)
                            {
                                nSuccessRecords++;
                            }
                            else if (nResult == -1)
                            {
                                nFailedRecords++;
                                sbRow.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF83"));
                                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                            }
                            else
                            {
                                nFailedRecords++;
                                sbRow.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF64"));
                                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception in a row is logged, appended to the row's block,
                            // counted as failed, and the loop continues with the next DataRow.
                            ErrorLog.WriteLog("SchemeMaster.cs", "ImportAMFISchemeMapping", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            sbRow.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF64"));
                            ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                            nFailedRecords++;
                        }
                    }
                }
            }
            else
            {
                // A file that fails to load or has no rows adds one failed record, leaves
                // TotalRecords at 0 and fails the import.
                nFailedRecords++;
                bInvalidRowFormat = true;
                sbRow = new StringBuilder();
                sbRow.Append("\r\n -  - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF49"));
                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
            }
            // With rows processed, the status is true only if every row returned 0. For example, 5
            // rows with 4 successes give false.
            if (nSuccessRecords == nTotalRecords)
            {
                objGenericResponse.ResponseStatus = true;
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
            }
            // A wrong column count, or a file that is empty or can't be read, always ends with
            // false, even though both counters are 0 and the check above would have set true.
            if (bInvalidRowFormat)
            {
                objGenericResponse.ResponseStatus = false;
            }
            objGenericResponse.TotalRecords = nTotalRecords;
            objGenericResponse.SucessRecords = nSuccessRecords;
            objGenericResponse.FailedRecords = nFailedRecords;
            return objGenericResponse;
        }

        /// <summary>
        /// Sends the current strISIN, strSchemeName and strDeleteFlag fields, plus the exchange
        /// value, to stp_MFUpdateSchemeStatusMapping and returns its scalar as an int. A null
        /// scalar converts to 0, which callers count as success. The status text is passed as read,
        /// untrimmed and in its original case.
        /// </summary>
        private int InsertUpdateSchemeStatusMapping(string strConnectionString, int nExchange)
        {
            Database objDB = DatabaseFactory.CreateDatabase(strConnectionString, true);
            int nResult = System.Convert.ToInt32(objDB.ExecuteScalar("stp_MFUpdateSchemeStatusMapping", new object[] { strISIN, strSchemeName, strDeleteFlag, nExchange }));
            return nResult;
        }


        /// <summary>
        /// Checks the current strISIN, strSchemeName and strDeleteFlag fields, appending a message
        /// to sbRow for each broken rule, and returns true when the row is invalid. All three rules
        /// run, so one row can collect up to three messages. Trimming applies only to the checks,
        /// and the fields keep their original text.
        /// </summary>
        private bool ValidateSchemeStatusDetails(System.Text.StringBuilder sbRow)
        {
            bool bInvalidRow = false;
            // The ISIN is required and must be 1 to 12 characters after trimming: 12 passes and 13
            // fails. The length check is skipped when the ISIN is empty.
            if (strISIN.Trim().Length == 0)
            {
                sbRow.Append("\r\n - ISIN is Empty");
                bInvalidRow = true;
            }
            else if (strISIN.Trim().Length > 12)
            {
                sbRow.Append("\r\n - ISIN Should be less than 12 characters");
                bInvalidRow = true;
            }
            // The scheme name may be empty. Only its upper bound of 200 trimmed characters is
            // checked.
            if (strSchemeName.Trim().Length > 200)
            {
                sbRow.Append("\r\n - Scheme Name Should be less than 200 Chars");
                bInvalidRow = true;
            }
            // The status is compared after trimming and upper-casing, so " inactive " and "Active"
            // pass, while an empty value or any other word fails.
            if ((strDeleteFlag.Trim().ToUpper() != "ACTIVE" && strDeleteFlag.Trim().ToUpper() != "INACTIVE"))
            {
                sbRow.Append("\r\n - Status Should be either Active or Inactive");
                bInvalidRow = true;
            }
            return bInvalidRow;
        }
        /// <summary>
        /// Runs the same load, column check, validation and write sequence as the BSE import. It
        /// differs only in the log header text and in passing the NSE exchange value, so a change
        /// made to one path leaves the two out of step unless it is made in both.
        /// </summary>
        public LORVETRO.GenericBL.GenericResponse ImportNSESchemeStatusMapping(string strImportFilePath, string strSheetName, string strColumnMappingXMLPath, string strErrorLogFileName, string strConnectionString)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            int nTotalRecords = 0;
            int nSuccessRecords = 0;
            int nFailedRecords = 0;
            bool bInvalidRowFormat = false;
            objGenericResponse = MFCommonMethods.LoadCsvFile(strImportFilePath, ',');
            StringBuilder sbRow = null;
            if (objGenericResponse.ResponseStatus && objGenericResponse.ResponseDataset != null && objGenericResponse.ResponseDataset.Tables.Count > 0 && objGenericResponse.ResponseDataset.Tables[0].Rows.Count > 0)
            {
                StringBuilder sbFailedRecords = new StringBuilder();
                sbFailedRecords.Append(System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") + ":" + System.DateTime.Now.Second.ToString("00") + " : ");
                sbFailedRecords.Append("IMPORT FAILED FOR - " + "IMPORT NSE SCHEME STATUS MAPPING");
                LORVETRO.GenericBL.ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbFailedRecords.ToString());
                if (objGenericResponse.ResponseDataset.Tables[0].Columns.Count != 3)
                {
                    sbRow = new System.Text.StringBuilder();
                    sbRow.Append("\r\n - Please select a valid file to import");
                    LORVETRO.GenericBL.ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                    bInvalidRowFormat = true;
                }
                if (!bInvalidRowFormat)
                {
                    foreach (DataRow dr in objGenericResponse.ResponseDataset.Tables[0].Rows)
                    {
                        try
                        {
                            nTotalRecords++;
                            strISIN = MFCommonMethods.GetColumnValue(dr, 0);
                            strSchemeName = MFCommonMethods.GetColumnValue(dr, 1);
                            strDeleteFlag = MFCommonMethods.GetColumnValue(dr, 2);
                            sbRow = new StringBuilder();
                            sbRow.Append("\r\n====== FOR ROW : " + (nTotalRecords + 1) + "========");
                            if (ValidateSchemeStatusDetails(sbRow))
                            {
                                LORVETRO.GenericBL.ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                                nFailedRecords++;
                                continue;
                            }

                            // Passing the NSE value here is what separates these rows from the BSE
                            // ones written by the same stored procedure.
                            int nResult = InsertUpdateSchemeStatusMapping(strConnectionString, (int)LORVETRO.GenericBL.GenericMethods.Exchange.NSE);
                            if (nResult == 0)
                            {
                                nSuccessRecords++;
                            }
                            else if (nResult == -1)
                            {
                                nFailedRecords++;
                                sbRow.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF83"));
                                LORVETRO.GenericBL.ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                            }
                            else
                            {
                                nFailedRecords++;
                                sbRow.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF64"));
                                LORVETRO.GenericBL.ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                            }
                        }
                        catch (Exception ex)
                        {
                            LORVETRO.GenericBL.ErrorLog.WriteLog("SchemeMaster.cs", "ImportAMFISchemeMapping", LORVETRO.GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            sbRow.Append("\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF64"));
                            LORVETRO.GenericBL.ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
                            nFailedRecords++;
                        }
                    }
                }
            }
            else
            {
                nFailedRecords++;
                bInvalidRowFormat = true;
                sbRow = new StringBuilder();
                sbRow.Append("\r\n -  - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF49"));
                LORVETRO.GenericBL.ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbRow.ToString());
            }
            // The status is true only when every processed row returned 0. A rejected column
            // count, or a file that failed to load or had no rows, is turned to false by the check
            // that follows.
            if (nSuccessRecords == nTotalRecords)
            {
                objGenericResponse.ResponseStatus = true;
            }
            else
            {
                objGenericResponse.ResponseStatus = false;
            }
            if (bInvalidRowFormat)
            {
                objGenericResponse.ResponseStatus = false;
            }
            objGenericResponse.TotalRecords = nTotalRecords;
            objGenericResponse.SucessRecords = nSuccessRecords;
            objGenericResponse.FailedRecords = nFailedRecords;
            return objGenericResponse;
        }

        #endregion
    }

}
