/*
 * Imports rows of depository participant account details from the first sheet of an uploaded Excel
 * file into the database, one row at a time. ParseExcel has the inherited ParseFile read the
 * sheet, loads the column-mapping XML, and for each row reads every field by its header name and
 * normalizes it. It then runs the row through ValidateDP, which calls ValidateDPId,
 * ValidateBeneficiaryId, GuardianValidation and CheckDefaultDP in turn, and then through the
 * CheckExistingEntries duplicate check. A row that passes becomes a call to stp_UploadDPDetails,
 * and the scalar code that comes back decides whether the row counts as a success. The inherited
 * counters TotalRecords, FailedRecords and SucessRecords, plus per-row messages in the end-user
 * log keyed by TimeStamp, carry the outcome, so the constructor must run before ParseExcel to set
 * FileName, TimeStamp and the XML path.
 */
using System;
using System.Data;
using GenericDBManipulation;

namespace WebAdminComp
{
    /// <summary>
    /// Upload parser for the "DP" node: it holds the connection string, mapping path and uploading
    /// user, and uses ParserExcel's file parsing and record counters.
    /// </summary>
    public class DPUploadExcel : ParserExcel
    {
        /// <summary>
        /// Mapping DataSet read from strXML in ParseExcel and passed to every Utils.GetColumnIndex
        /// lookup, so column positions come from this file rather than from fixed indexes.
        /// </summary>
        DataSet dsXMLData;
        /// <summary>
        /// Created in ParseExcel for each row that passes validation, used for the stored-procedure
        /// call, and closed in ParseExcel's finally block if it is still connected.
        /// </summary>
        DataFetcher df;

        /// <summary>
        /// Connection string shared by the DataFetcher and by the DPMaster instances in
        /// CheckExistingEntries and CheckDefaultDP.
        /// </summary>
        string strConnectionString = string.Empty;
        /// <summary>
        /// Trimmed user id from the constructor, passed to every column-index lookup.
        /// </summary>
        string strLastModfBy = string.Empty;
        /// <summary>
        /// Path of the mapping XML, kept so ParseExcel can read it after construction.
        /// </summary>
        string strXML = string.Empty;

        /// <summary>
        /// Stores everything ParseExcel needs, so it must run first; the same XML path goes both to
        /// strXML and to the inherited ImportAllocationTransaction, and a null strUserId throws
        /// here because of the Trim call.
        /// </summary>
        public DPUploadExcel(string strConnString, string strFileName, string strXMLPath, string strTimeStamp, string strUserId)
        {
            strConnectionString = strConnString;
            FileName = strFileName;
            NodeName = "DP";
            strXML = strXMLPath;
            ImportAllocationTransaction = strXMLPath;
            TimeStamp = strTimeStamp;
            strLastModfBy = strUserId.Trim();
        }

        /// <summary>
        /// Function to parse excel file by mapping columns
        /// </summary>
        public void ParseExcel(string strDPFile, string strEnteredBy)
        {
            // Any exception inside the loop ends the whole import; the catch below records the row
            // being processed as failed and leaves the remaining rows unprocessed.
            try
            {
                // ParseFile comes from ParserExcel and is given the file name, the sheet name
                // "Sheet1", "DEFAULT" and the uploaded path; when it returns false the loop is
                // skipped and no row is counted.
                Boolean blnSelect = ParseFile(FileName, "Sheet1", "DEFAULT", strDPFile);//function defined under ParserExcel class to parse excel file based on given column mapping
                string strExcelFilePath = strDPFile;
                // The same field name "FTIndex" is passed to every GetColumnIndex call below.
                string strFelxiFieldName = "FTIndex";
                dsXMLData = new DataSet();

                // Receives the error text from ExecuteScalar, which is written to the end-user log
                // when the call reports a nonzero error code.
                string strResult = string.Empty;//variable used to hold the results of validation
                int intQryRes = 0;

                //variables to hold data values
                string strDPType = string.Empty;
                string strDPId = string.Empty;
                string strDPName = string.Empty;
                string strExchange = string.Empty;
                string strClientBenfID = string.Empty;
                string strClientID = string.Empty;
                string strAccHolderName = string.Empty;
                string strAccHolderPAN = string.Empty;
                string strAccHolderDOB = string.Empty;
                string strGuardian_Name = string.Empty;
                string strGuardian_PAN = string.Empty;
                string strGuardian_DOB = string.Empty;
                string strHolder2Name = string.Empty;
                string strHolder2PAN = string.Empty;
                string strHolder2DOB = string.Empty;
                string strHolder3Name = string.Empty;
                string strHolder3PAN = string.Empty;
                string strHolder3DOB = string.Empty;
                string strStatus = string.Empty;
                string strDefaultDP = string.Empty;
                string strValidate = string.Empty;
                string strQuery = string.Empty;
                string strQueryResult = string.Empty;
                // Set by reference in ExecuteScalar; a nonzero value marks the row as failed
                // whatever scalar came back.
                int intErrorCode = 0;

                // Exchange code sent to the stored procedure: 1 for NSE, 2 for BSE, 3 for both, 0
                // for anything else.
                int intExchgNo = 0;
                if (blnSelect == true)
                {
                    // A fresh DataSet is filled from the mapping XML here, and a missing or
                    // malformed file throws into the catch before any row is read.
                    dsXMLData = new DataSet();
                    dsXMLData.ReadXml(strXML);//read the XML/Stamped file
                    // Rows come from table 0 of the inherited dsExcelData; each row is handled on
                    // its own, so one bad row does not stop the next one unless it throws.
                    foreach (DataRow dRow in dsExcelData.Tables[0].Rows)
                    {
                        // Counted before any checks, so every row that is reached adds to
                        // TotalRecords, and without an exception TotalRecords equals SucessRecords
                        // plus FailedRecords.
                        TotalRecords++;
                        // Each field is found by looking up its header text in the mapping DataSet
                        // and then read from the current row; the header strings must match the
                        // mapping file exactly.
                        strDPType = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("DP TYPE", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));
                        strDPId = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("DP ID", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));
                        strDPName = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("DP NAME", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));
                        // Names go through Utils.ReplaceApostrophe here; the query below adds the
                        // DP name and holder names as they are, while it doubles single quotes in
                        // most other fields.
                        strDPName = Utils.ReplaceApostrophe(strDPName);
                        strExchange = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("EXCHANGE", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));
                        strClientBenfID = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("CLIENT BENEFICIARY ID", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));//Client Benf ID
                        strClientID = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("CLIENT ID", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));
                        strAccHolderName = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("FIRST HOLDER NAME", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));//H1Name
                        strAccHolderName = Utils.ReplaceApostrophe(strAccHolderName);
                        strAccHolderPAN = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("FIRST HOLDER PAN", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));//H1PAN
                        strAccHolderDOB = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("FIRST HOLDER DOB", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));//H1Bday
                        strGuardian_Name = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("GUARDIAN NAME", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));
                        strGuardian_Name = Utils.ReplaceApostrophe(strGuardian_Name);
                        strGuardian_PAN = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("GUARDIAN PAN", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));
                        strGuardian_DOB = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("GUARDIAN DOB", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));
                        strHolder2Name = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("SECOND HOLDER NAME", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));//H2Name
                        strHolder2Name = Utils.ReplaceApostrophe(strHolder2Name);
                        strHolder2PAN = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("SECOND HOLDER PAN", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));//H2PAN
                        strHolder2DOB = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("SECOND HOLDER DOB", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));//H2Bday
                        strHolder3Name = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("THIRD HOLDER NAME", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));//H3Name
                        strHolder3Name = Utils.ReplaceApostrophe(strHolder3Name);
                        strHolder3PAN = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("THIRD HOLDER PAN", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));//H3PAN
                        strHolder3DOB = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("THIRD HOLDER DOB", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));//H3Bday
                        strStatus = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("STATUS", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));
                        strDefaultDP = Utils.GetColumnValue(dRow, Utils.GetColumnIndex("DEFAULT DP", strFelxiFieldName, strExcelFilePath, dsXMLData, strLastModfBy, 0, TimeStamp));
                        // Maps the status spellings to the codes the validator accepts: "I" or "0"
                        // become "0", and "A" or "1" become "1", in any letter case, so "a"
                        // becomes "1"; any other value stays as typed and ValidateDP rejects it as
                        // an invalid status.
                        if (strStatus.ToUpper() == "I" || strStatus.ToUpper() == "0")
                            strStatus = "0";
                        else if (strStatus.ToUpper() == "A" || strStatus.ToUpper() == "1")
                            strStatus = "1";


                        // Cleared so a message from the previous row cannot show up for this one.
                        strValidate = string.Empty;

                        // Passed by ref, so whatever Utils.RemoveExtraSpacesOrChar changes in the
                        // names is what validation, the log text and the query all use.
                        Utils.RemoveExtraSpacesOrChar(ref strDPName, " ", true);
                        Utils.RemoveExtraSpacesOrChar(ref strAccHolderName, " ", true);
                        Utils.RemoveExtraSpacesOrChar(ref strGuardian_Name, " ", true);
                        Utils.RemoveExtraSpacesOrChar(ref strHolder2Name, " ", true);
                        Utils.RemoveExtraSpacesOrChar(ref strHolder3Name, " ", true);


                        // Every value is trimmed only for validation; the untrimmed variables
                        // remain and are trimmed again where the query is built. ValidateDP stops
                        // at the first rule a row breaks and returns that message in strValidate.
                        if (ValidateDP(strDPType.Trim(), strDPId.Trim(), strDPName.Trim(), strExchange.Trim(), strClientBenfID.Trim(), strClientID.Trim(), strAccHolderName.Trim(), strAccHolderPAN.Trim(), strAccHolderDOB.Trim(), strGuardian_Name.Trim(), strGuardian_PAN.Trim(), strGuardian_DOB.Trim(), strHolder2Name.Trim(), strHolder2PAN.Trim(), strHolder2DOB.Trim(), strHolder3Name.Trim(), strHolder3PAN.Trim(), strHolder3DOB.Trim(), strStatus.Trim(), strDefaultDP.Trim(), out strValidate) == false)
                        {
                            // A validation failure is logged to the end-user log with the first
                            // holder name, beneficiary id and client id so the user can find the
                            // row.
                            FailedRecords = FailedRecords + 1;
                            LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strAccHolderName.Trim() + "  with Client Beneficiary ID " + strClientBenfID.Trim() + " and with Client ID " + strClientID.Trim() + ": " + strValidate.Trim() + ". Import Failed.", strEnteredBy.Trim());
                        }
                        else
                        {
                            // Same mapping as in ValidateDP, worked out again because ValidateDP
                            // does not return it; for example "nse and bse" upper-cases to "NSE
                            // AND BSE" and gives 3, while an unlisted exchange such as "MCX"
                            // passes validation and stays 0.
                            intExchgNo = 0;
                            if (strExchange.ToUpper().Trim() == "NSE")
                                intExchgNo = 1;
                            else if (strExchange.ToUpper().Trim() == "BSE")
                                intExchgNo = 2;
                            else if (strExchange.ToUpper().Trim() == "BOTH" || strExchange.ToUpper().Trim() == "NSE & BSE" || strExchange.ToUpper().Trim() == "NSE AND BSE" || strExchange.ToUpper().Trim() == "BSE & NSE" || strExchange.ToUpper().Trim() == "BSE AND NSE")
                                intExchgNo = 3;

                            // A new DataFetcher is created only for rows that passed validation,
                            // just before the database is used.
                            df = new DataFetcher(strConnectionString);

                            // False means a row with the same DP id and exchange already exists
                            // for this beneficiary id; an exception inside the check also returns
                            // false, so the row is then counted as failed.
                            if (CheckExistingEntries(strDPId.Trim(), strClientBenfID.Trim(), intExchgNo) == false)
                            {
                                FailedRecords = FailedRecords + 1;
                                string strExchange1 = string.Empty;
                                // Only the exact upper-case "BOTH" is reworded to "NSE & BSE" for
                                // display; any other value, including "both", is shown upper-cased
                                // and trimmed.
                                if (strExchange == "BOTH")
                                    strExchange1 = "NSE & BSE";
                                else
                                    strExchange1 = strExchange.ToUpper().Trim();

                                // The same message goes to the end-user log for the uploader and
                                // to the general log for support.
                                LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For Exchange '" + strExchange1.Trim() + "': This Beneficiary ID '" + strClientBenfID.Trim() + "' already exists for the DP ID '" + strDPId.Trim() + "'.", strEnteredBy.Trim());
                                LogWriter.WriteLog("DPUploadCSV.cs", "CheckExistingEntries", "For Exchange '" + strExchange1.Trim() + "': This Beneficiary ID '" + strClientBenfID.Trim() + "' already exists for the DP ID '" + strDPId.Trim() + "'.");
                            }
                            else
                            {
                                // Dates are normalized before the insert: slashes become dashes,
                                // anything after the first space such as a time part is dropped,
                                // and the result goes through Utils.ConvertToNormalDate. For
                                // example "05/03/1990 00:00:00" becomes "05-03-1990" before
                                // conversion. This one has no else branch because validation
                                // requires the first holder's date of birth.
                                if (!string.IsNullOrEmpty(strAccHolderDOB.Trim()))
                                {
                                    strAccHolderDOB = strAccHolderDOB.Replace('/', '-');
                                    strAccHolderDOB = Utils.ConvertToNormalDate(strAccHolderDOB.Split(' ')[0].Trim());
                                }

                                // Optional dates follow the same conversion; a blank or
                                // whitespace-only value is replaced by an empty string so the
                                // procedure receives ''.
                                if (!string.IsNullOrEmpty(strGuardian_DOB.Trim()))
                                {
                                    strGuardian_DOB = strGuardian_DOB.Replace('/', '-');
                                    strGuardian_DOB = Utils.ConvertToNormalDate(strGuardian_DOB.Split(' ')[0].Trim());
                                }
                                else
                                {
                                    strGuardian_DOB = "";
                                }

                                if (!string.IsNullOrEmpty(strHolder2DOB.Trim()))
                                {
                                    strHolder2DOB = strHolder2DOB.Replace('/', '-');
                                    strHolder2DOB = Utils.ConvertToNormalDate(strHolder2DOB.Split(' ')[0].Trim());
                                }
                                else
                                {
                                    strHolder2DOB = "";
                                }

                                if (!string.IsNullOrEmpty(strHolder3DOB.Trim()))
                                {
                                    strHolder3DOB = strHolder3DOB.Replace('/', '-');
                                    strHolder3DOB = Utils.ConvertToNormalDate(strHolder3DOB.Split(' ')[0].Trim());
                                }
                                else
                                {
                                    strHolder3DOB = "";
                                }

                                // Arguments are positional, so their order must match
                                // stp_UploadDPDetails: type, DP id, DP name, beneficiary id, first
                                // holder name, PAN and date of birth, second and third holder
                                // details, client id, entered-by, exchange number (the only
                                // unquoted value), status, default DP, then the guardian's name,
                                // PAN and date of birth. The default DP sent is the row's own
                                // text, such as "YES", because ValidateDP only rewrites its own
                                // parameter copy.
                                strQuery = "EXEC stp_UploadDPDetails '" +
                                strDPType.ToUpper().Trim().Replace("'", "''") + "', '" +
                                strDPId.ToUpper().Trim().Replace("'", "''") + "' ,'" +
                                strDPName.ToUpper().Trim() + "'  , '" +
                                strClientBenfID.Trim().Replace("'", "''") + "','" +
                                strAccHolderName.Trim() + "' ,'" +
                                strAccHolderPAN.ToUpper().Trim().Replace("'", "''") + "' , '" +
                                strAccHolderDOB.Trim().Replace("'", "''") + "' ,'" +
                                strHolder2Name + "' ,'" +
                                strHolder2PAN.ToUpper().Trim().Replace("'", "''") + "','" +
                                strHolder2DOB.Trim().Replace("'", "''") + "' , '" +
                                strHolder3Name.Trim() + "' ,'" +
                                strHolder3PAN.ToUpper().Trim().Replace("'", "''") + "','" +
                                strHolder3DOB.Trim().Replace("'", "''") + "' ,'" +
                                strClientID.ToUpper().Trim().Replace("'", "''") + "' ,'" +
                                strEnteredBy.Trim().Replace("'", "''") + "' ," +
                                intExchgNo + "  ,'" +
                                strStatus.Trim().Replace("'", "''") + "' , '" +
                                strDefaultDP.ToUpper().Trim().Replace("'", "''") + "','" +
                                strGuardian_Name.Trim() + "'  ,'" +
                                strGuardian_PAN.ToUpper().Trim().Replace("'", "''") + "' ,'" +
                                strGuardian_DOB.Trim().Replace("'", "''") + "'";

                                // The scalar result is converted to an int; a null scalar converts
                                // to 0 and counts as success below, while a non-numeric result
                                // throws and ends the import through the catch.
                                intQryRes = Convert.ToInt32(df.ExecuteScalar(strQuery, ref intErrorCode, ref strResult));

                                // A database error reported through intErrorCode takes priority
                                // over the returned code, and its text is written to the end-user
                                // log as it came back.
                                if (intErrorCode != 0)
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", strResult.Trim(), strEnteredBy.Trim());
                                }
                                else if (intQryRes == 3)
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strAccHolderName.Trim() + " with Client Beneficiary ID " + strClientBenfID.Trim() + " and with Client ID " + strClientID.Trim() + ": This record already exists.", strEnteredBy.Trim());
                                }
                                else if (intQryRes == 4)
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strAccHolderName.Trim() + " with Client Beneficiary ID " + strClientBenfID.Trim() + " and with Client ID " + strClientID.Trim() + ": Client Beneficiary Id " + strClientBenfID.Trim() + " is already mapped.", strEnteredBy.Trim());
                                }
                                else if (intQryRes == 5)
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strAccHolderName.Trim() + " with Client Beneficiary ID " + strClientBenfID.Trim() + " and with Client ID " + strClientID.Trim() + ": Client Beneficiary Id " + strClientBenfID.Trim() + " already exists in the system.", strEnteredBy.Trim());
                                }
                                else if (intQryRes == 6)
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strAccHolderName.Trim() + " with Client Beneficiary ID " + strClientBenfID.Trim() + " and with Client ID " + strClientID.Trim() + ": Other DP ID already exists as default DP for this Client in the system.", strEnteredBy.Trim());
                                }
                                else if (intQryRes == 7)
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strAccHolderName.Trim() + " with Client Beneficiary ID " + strClientBenfID.Trim() + " and with Client ID " + strClientID.Trim() + ": The Client ID " + strClientID.Trim() + " does not exist in the system.", strEnteredBy.Trim());
                                }
                                else if (intQryRes == 20)
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strAccHolderName.Trim() + " with Client Beneficiary ID " + strClientBenfID.Trim() + "  and with Client ID " + strClientID.Trim() + ": Client Beneficiary Id " + strClientBenfID.Trim() + " is already mapped to other user. ", strEnteredBy.Trim());
                                }
                                else if (intQryRes == 10)
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strAccHolderName.Trim() + " with Client Beneficiary ID " + strClientBenfID.Trim() + " and with Client ID " + strClientID.Trim() + ": Client Beneficiary Id " + strClientBenfID.Trim() + " already exists with other DP.", strEnteredBy.Trim());
                                }
                                else if (intQryRes == -1)
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strAccHolderName.Trim() + " with Client Beneficiary ID " + strClientBenfID.Trim() + " and with Client ID " + strClientID.Trim() + ": Error occurred while importing the record.", strEnteredBy.Trim());
                                }
                                else if (intQryRes == -3)
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strAccHolderName.Trim() + " with Client Beneficiary ID " + strClientBenfID.Trim() + " and with Client ID " + strClientID.Trim() + ": DP Name '" + strDPName.Trim() + "'" +
                                        " does not match with existing DP name for DP Id '" + strDPId.ToUpper().Trim() + "'", strEnteredBy.Trim());
                                }
                                else if (intQryRes == -4)
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strAccHolderName.Trim() + " with Client Beneficiary ID " + strClientBenfID.Trim() + " and with Client ID " + strClientID.Trim() + ": DP Type '" + strDPType.ToUpper().Trim() + "'" +
                                        " is invalid for the DP Id '" + strDPId.ToUpper().Trim() + "'", strEnteredBy.Trim());
                                }
                                else if (intQryRes == 21)
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strAccHolderName.Trim() + " with Client Beneficiary ID " + strClientBenfID.Trim() + " and with Client ID " + strClientID.Trim() + ": The registration for this Client ID is still pending, therefore it's DP Details can not be uploaded until this has been accepted. ", strEnteredBy.Trim());
                                }
                                else if (intQryRes == 22)
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "For First Holder " + strAccHolderName.Trim() + " with Client Beneficiary ID " + strClientBenfID.Trim() + " and with Client ID " + strClientID.Trim() + ": The registration for this Client ID is rejected, therefore it's DP Details can not be uploaded now ", strEnteredBy.Trim());
                                }
                                else
                                {
                                    // Any code not listed above, including 0, counts the row as a
                                    // success.
                                    SucessRecords = SucessRecords + 1;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception text goes to both the general log and the end-user log, marked as
                // stopping the import.
                LogWriter.WriteLog("DPUploadExcel.cs", "Parse DP Upload", e.Message);
                LogWriter.WriteLogEndUser(TimeStamp, "Parse DP Upload", "Import stopped: " + e.Message, strEnteredBy.Trim());
                // the row that stopped the import counts as failed
                FailedRecords = FailedRecords + 1;
                // TotalRecords is rebuilt from the two outcome counters so that rows never reached
                // are left out; for example, if the fourth of ten rows throws after two successes
                // and one failure, FailedRecords becomes 2 and TotalRecords becomes 4.
                TotalRecords = SucessRecords + FailedRecords;
            }
            finally
            {
                // Closes the connection of the DataFetcher the field refers to when the method
                // ends; df stays null when no row reached the database step, and the null check
                // covers that case.
                if (df != null)
                    if (df.IsConnected == true)
                        df.CloseConnection();
            }
        }

        /// <summary>
        /// Function to validate DP ID
        /// </summary>
        private Boolean ValidateDPId(string strDPId, string strDPType, out string strMsg)
        {
            // Checks a trimmed DP id against the trimmed DP type and returns false with the reason
            // in strMsg at the first failed rule, returning true only when all pass.
            strMsg = "";
            try
            {
                // Any length other than 8 is rejected first, which also keeps the Substring(0, 2)
                // and Substring(2, 6) calls below in range.
                if (strDPId.Length != 8)
                {
                    strMsg = "DP Id should be of 8 characters";
                    return false;
                }
                else if (strDPId.Length < 8 && strDPType.Trim() == "CDSL")
                {
                    strMsg = "DP Id should be numeric and of 8 characters in CDSL";
                    return false;
                }


                else if (strDPId.Length < 8 && strDPType.Trim() == "NSDL")
                {
                    strMsg = "DP Id must start with IN(Eg:IN00897) followed by digits and of 8 characters in NSDL";
                    return false;
                }

                else if (Validation.ContainSpecialCharacters(strDPId.Trim(), "N") == false)
                {
                    strMsg = "DP Id contains invalid characters";
                    return false;
                }

                else if (strDPId.Length == 1 && strDPId.Substring(0, 1) == "I" && strDPType.Trim() == "NSDL")
                {
                    strMsg = "DP Id must start with IN(Eg:IN00897) for NSDL";
                    return false;
                }

                // Splits the 8-character id into a 2-character prefix and a 6-character remainder
                // for the depository-specific rules; the type is compared with exact upper-case
                // strings.
                string strSub1 = strDPId.Substring(0, 2);
                string strSub2 = strDPId.Substring(2, 6);
                // NSDL ids must start with "IN" and, as checked below, end in six digits, so
                // "IN300123" passes while "12300123" fails here.
                if (strSub1 != "IN" && strDPType.Trim() == "NSDL")
                {
                    strMsg = "DP Id must start with IN(Eg:IN00897) for NSDL";
                    return false;
                }
                else if ((strDPId.Trim() == "I" || strSub1 == "IN") && strDPType.Trim() == "CDSL")
                {
                    strMsg = "DP Id for CDSL should be numeric only";
                    return false;
                }
                else if (Validation.IsAllNumbers(strDPId.Trim()) == false && strDPType.Trim() == "CDSL")
                {
                    strMsg = "DP Id for CDSL should be numeric only";
                    return false;
                }
                else if (strSub1 == "IN" && (Validation.IsAllNumbers(strSub2.Trim()) == false && strDPType.Trim() == "NSDL"))
                {
                    strMsg = "Last 6 characters in DP Id for NSDL should be numeric only";
                    return false;
                }
            }
            catch (Exception e)
            {
                // On an exception the method returns false with strMsg still empty, so ValidateDP
                // passes an empty message on to the log.
                LogWriter.WriteLog("DPUploadExcel", "ValidateDPId", e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Function to validate Beneficiary ID
        /// </summary>
        private Boolean ValidateBeneficiaryId(string strDPType, string strBenId, out string strMsg)
        {
            // Checks the beneficiary id in order: present, allowed characters, numeric, then a
            // length that depends on the DP type. The first failed rule sets strMsg and returns
            // false.
            strMsg = "";
            try
            {
                if (Validation.IsBlank(strBenId.Trim()) == true)
                {
                    strMsg = "Please enter Client Beneficiary Id ";
                    return false;
                }
                else if (Validation.ContainSpecialCharacters(strBenId.Trim(), "N") == false)
                {
                    strMsg = "Client Beneficiary Id " + strBenId.Trim() + " contains special characters";
                    return false;
                }
                else if (Validation.IsNumeric(strBenId.Trim()) == false)
                {
                    strMsg = "Client Beneficiary Id " + strBenId.Trim() + " should be Numeric only";
                    return false;
                }
                else
                {
                    // NSDL needs exactly 8 characters and CDSL at least 16, with no upper limit
                    // checked here; for example "1234567890123456" passes for CDSL, while
                    // "1234567" fails for NSDL.
                    string strSubstr = strBenId.Trim();
                    if (strSubstr.Length < 8 && strDPType == "NSDL")
                    {
                        strMsg = "Client Beneficiary Id " + strBenId.Trim() + " should be equal to 8 characters for NSDL";
                        return false;
                    }
                    else if (strSubstr.Length > 8 && strDPType == "NSDL")
                    {
                        strMsg = "Client Beneficiary Id " + strBenId.Trim() + " should not be greater than 8 characters for NSDL";
                        return false;
                    }
                    else if (strSubstr.Length < 16 && strDPType == "CDSL")
                    {
                        strMsg = "Client Beneficiary Id " + strBenId.Trim() + " should not be less than 16 characters for CDSL";
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception returns false with an empty message, which the caller logs as the
                // row's reason.
                LogWriter.WriteLog("DPUploadExcxel.cs", "ValidateBeneficiaryId", e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Function to validate DP details
        /// </summary>
        private Boolean ValidateDP(string strDPType, string strDPID, string strDPName, string strExchange, string strBenId, string strClientID, string strH1Name, string strH1PAN, string strH1DOB,
            string strGuardian_Name, string strGuardian_PAN, string strGuardian_DOB, string strH2Name, string strH2PAN, string strH2DOB, string strH3Name, string strH3PAN, string strH3DOB,
            string strStatus, string strDefaultDP, out string strMessage)
        {
            // Checks one row's fields in a fixed order: type, DP id, DP name, exchange,
            // beneficiary id, client id, the three holders with the guardian checked after the
            // first, PAN uniqueness, status, and default DP. It returns false with one message at
            // the first rule broken, so a row with several problems reports only the earliest.
            string strDPIdMsg = string.Empty;
            strMessage = string.Empty;
            string strCurrentDate = System.DateTime.Now.ToShortDateString();
            // Exchange code used only for the default-DP lookup at the end of this method.
            Int32 intExchNo;
            try
            {
                //validate DPType
                if (Validation.IsBlank(strDPType.Trim()) == true)
                {
                    strMessage = "Please enter DP Type";
                    return false;
                }
                else if (Validation.ContainSpecialCharacters(strDPType.Trim(), "Y") == false)
                {
                    strMessage = "DP Type contains invalid characters";
                    return false;
                }
                else if (strDPType.ToUpper().Trim() != "NSDL" && strDPType.ToUpper().Trim() != "CDSL")
                {
                    strMessage = "Please mention DP Type as NSDL or CDSL.";
                    return false;
                }

                //validate DPId
                if (Validation.IsBlank(strDPID.Trim()) == true)
                {
                    strMessage = "Please enter DP Id";
                    return false;
                }
                else if (ValidateDPId(strDPID.Trim(), strDPType.Trim(), out strDPIdMsg) == false)
                {
                    strMessage = strDPIdMsg.Trim();
                    return false;
                }

                //validate DPName

                if (Validation.IsBlank(strDPName.Trim()) == true)
                {
                    strMessage = "Please enter DP Name";
                    return false;
                }
                else if (Validation.ContainSpecialCharacters(strDPName.Trim(), "Y") == false)
                {
                    strMessage = "DP Name contains invalid characters";
                    return false;
                }
                else if (strDPName.Length > 150)
                {
                    strMessage = "DP Name contains more than 150 characters";
                    return false;
                }

                //validate Exchange

                if (Validation.IsBlank(strExchange.Trim()) == true)
                {
                    strMessage = "Please enter Exchange";
                    return false;
                }
                else if (Validation.ContainSpecialCharacters(strExchange.Trim(), "Y") == false)
                {
                    strMessage = "Exchange contains invalid characters";
                    return false;
                }

                //validate BenfID

                strDPIdMsg = string.Empty;
                // The type passed here is the trimmed row value and is not upper-cased.
                if (ValidateBeneficiaryId(strDPType, strBenId, out strDPIdMsg) == false)
                {
                    strMessage = strDPIdMsg.Trim();
                    return false;
                }

                //validate sClientID
                if (string.IsNullOrEmpty(strClientID.Trim()))
                {
                    strMessage = "Client Id  is not Provided.";
                    return false;
                }
                else if (Validation.ContainSpecialCharacters(strClientID.Trim(), "Y") == false)
                {
                    strMessage = "Client Id " + strClientID + " contains Special Characters.";
                    return false;
                }

                //Validate Holder 1 Name
                if (Validation.IsBlank(strH1Name.Trim()))
                {
                    strMessage = "Please enter First Holder Name";
                    return false;
                }
                else if (Validation.IsNumeric(strH1Name.Trim()) == true)
                {
                    strMessage = "First Holder Name " + strH1Name.Trim() + " should not contains numeric characters";
                    return false;
                }
                else if (Validation.ContainSpecialCharacters(strH1Name.Trim(), "Y") == false)
                {
                    strMessage = "First Holder Name " + strH1Name.Trim() + " contains invalid characters";
                    return false;
                }
                else if (strH1Name.Length > 150)
                {
                    strMessage = "First Holder Name contains more than 150 characters";
                    return false;
                }

                //Validate Holder 1 PAN
                if (Validation.IsBlank(strH1PAN.Trim()))
                {
                    strMessage = "Please enter First holder's PAN no";
                    return false;
                }
                else if (strH1PAN != "")
                {
                    // A PAN must be exactly 10 characters, pass the character check, and pass
                    // Validation.IsAlphaAndNumeric.
                    if (strH1PAN.Length != 10)
                    {
                        strMessage = "First holder's PAN No " + strH1PAN.Trim() + " should be of 10 characters";
                        return false;
                    }
                    else if (Validation.ContainSpecialCharacters(strH1PAN.Trim(), "") == false)
                    {
                        strMessage = "First holder's PAN No " + strH1PAN.Trim() + " contains invalid characters";
                        return false;
                    }
                    else if (Validation.IsAlphaAndNumeric(strH1PAN.Trim()) == false)
                    {
                        strMessage = "First holder's PAN No " + strH1PAN.Trim() + " is not alphanumeric";
                        return false;
                    }
                }

                //Validate Holder 1 DOB
                if (Validation.IsBlank(strH1DOB.Trim()))
                {
                    strMessage = "1st Holder's Date Of Birth cannot be left blank.";
                    return false;
                }
                else if (Validation.IsDate(strH1DOB.Trim()) == false)
                {
                    strMessage = "1st Holder's Date Of Birth is not in DD/MM/YYYY format";
                    return false;
                }
                else if (Validation.IsLessThanCurrentDate(strH1DOB.Trim()) == false)
                {
                    strMessage = "1st Holder's Date Of Birth cannot be greater than current date";
                    return false;
                }

                //Validate Guardian's Details Against 1st Holder DOB
                strDPIdMsg = string.Empty;
                // Guardian details are checked against the first holder's age only when a date of
                // birth is present, which the check above already requires.
                if (!String.IsNullOrEmpty(strH1DOB.Trim()))
                {
                    if (GuardianValidation(strH1DOB.Trim(), strGuardian_Name.Trim(), strGuardian_PAN.Trim(), strGuardian_DOB.Trim(), out strDPIdMsg) == false)
                    {
                        strMessage = strDPIdMsg.Trim();
                        return false;
                    }
                }

                //Validate Holder 2 Name
                if (Validation.IsBlank(strH2Name.Trim()) == false)
                {
                    if (Validation.ContainSpecialCharacters(strH2Name.Trim(), "Y") == false)
                    {
                        strMessage = "Second Holder Name " + strH2Name.Trim() + " contains invalid characters";
                        return false;
                    }
                    else if (Validation.IsNumeric(strH2Name.Trim()) == true)
                    {
                        strMessage = "Second Holder Name " + strH2Name.Trim() + " should not contains numeric characters";
                        return false;
                    }
                    else if (strH2Name.Length > 150)
                    {
                        strMessage = "Second Holder Name contains more than 150 characters";
                        return false;
                    }
                    else if (Validation.IsBlank(strH2PAN.Trim()))
                    {
                        strMessage = "Please enter Second holder's PAN no";
                        return false;
                    }
                }
                else if (Validation.IsBlank(strH2Name.Trim()) && strH2PAN.Trim() != "")
                {
                    strMessage = "Please enter 2nd Holder Name";
                    return false;
                }

                //Validate Holder 2 PAN
                if (strH2PAN != "")
                {
                    if (strH2PAN.Length != 10)
                    {
                        strMessage = "Second holder's PAN No " + strH2PAN.Trim() + " should be of 10 characters";
                        return false;
                    }
                    else if (Validation.ContainSpecialCharacters(strH2PAN.Trim(), "") == false)
                    {
                        strMessage = "Second holder's PAN No " + strH2PAN.Trim() + " contains invalid characters";
                        return false;
                    }
                    else if (Validation.IsAlphaAndNumeric(strH2PAN.Trim()) == false)
                    {
                        strMessage = "Second holder's PAN No " + strH2PAN.Trim() + " is not alphanumeric";
                        return false;
                    }

                    //Validate Holder 2 DOB
                    if (Validation.IsBlank(strH2DOB.Trim()))
                    {
                        strMessage = "Second Holder's Date Of Birth cannot be left blank.";
                        return false;
                    }
                    else if (Validation.IsDate(strH2DOB.Trim()) == false)
                    {
                        strMessage = "Second Holder's Date Of Birth is not in DD/MM/YYYY format";
                        return false;
                    }
                    else if (Validation.IsLessThanCurrentDate(strH2DOB.Trim()) == false)
                    {
                        strMessage = "Second Holder's Date Of Birth cannot be greater than current date";
                        return false;
                    }
                }

                //Validate Holder 3 Name
                if (Validation.IsBlank(strH3Name.Trim()) == false)
                {
                    if (Validation.ContainSpecialCharacters(strH3Name.Trim(), "Y") == false)
                    {
                        strMessage = "Third Holder Name " + strH3Name.Trim() + " contains invalid characters";
                        return false;
                    }
                    else if (Validation.IsNumeric(strH3Name.Trim()) == true)
                    {
                        strMessage = "Third Holder Name " + strH3Name.Trim() + " should not contains numeric characters";
                        return false;
                    }
                    else if (strH3Name.Length > 150)
                    {
                        strMessage = "Third Holder Name contains more than 150 characters";
                        return false;
                    }
                    else if (Validation.IsBlank(strH3PAN.Trim()))
                    {
                        strMessage = "Please enter Third holder's PAN no";
                        return false;
                    }
                }
                else if (Validation.IsBlank(strH3Name.Trim()) && strH3PAN.Trim() != "")
                {
                    strMessage = "Please enter 3rd Holder Name";
                    return false;
                }

                //Validate Holder 3 PAN
                if (strH3PAN != "")
                {
                    if (strH3PAN.Length != 10)
                    {
                        strMessage = "Third holder's PAN No " + strH3PAN.Trim() + " should be of 10 characters";
                        return false;
                    }
                    else if (Validation.ContainSpecialCharacters(strH3PAN.Trim(), "") == false)
                    {
                        strMessage = "Third holder's PAN No " + strH3PAN.Trim() + " contains invalid characters";
                        return false;
                    }
                    else if (Validation.IsAlphaAndNumeric(strH3PAN.Trim()) == false)
                    {
                        strMessage = "Third holder's PAN No " + strH3PAN.Trim() + " is not alphanumeric";
                        return false;
                    }

                    //Validate Holder 3 DOB
                    if (Validation.IsBlank(strH3DOB.Trim()))
                    {
                        strMessage = "Third Holder's Date Of Birth cannot be left blank.";
                        return false;
                    }
                    else if (Validation.IsDate(strH3DOB.Trim()) == false)
                    {
                        strMessage = "Third Holder's Date Of Birth is not in DD/MM/YYYY format";
                        return false;
                    }
                    else if (Validation.IsLessThanCurrentDate(strH3DOB.Trim()) == false)
                    {
                        strMessage = "Third Holder's Date Of Birth cannot be greater than current date";
                        return false;
                    }
                }

                //Verify PANs not same
                if (strH1PAN.Trim() != "")
                {
                    if (strH1PAN.Trim() == strH2PAN.Trim() && strH2PAN != "")
                    {
                        strMessage = "PAN Nos. for First Holder(" + strH1PAN.Trim() + ") & Second Holder(" + strH2PAN.Trim() + ") cannot be same  ";
                        return false;
                    }
                    else if (strH1PAN.Trim() == strH3PAN.Trim() && strH3PAN != "")
                    {
                        strMessage = "PAN Nos. for First Holder(" + strH1PAN.Trim() + ") & Third Holder(" + strH3PAN.Trim() + ") cannot be same  ";
                        return false;
                    }
                }

                if (strH2PAN.Trim() != "")
                {
                    if (strH2PAN.Trim() == strH3PAN.Trim() && strH3PAN != "")
                    {
                        strMessage = "PAN Nos. for Second Holder(" + strH2PAN.Trim() + ") & Third Holder(" + strH3PAN.Trim() + ") cannot be same  ";
                        return false;
                    }
                }

                // By this point ParseExcel has mapped "I"/"A" to "0"/"1", so only those two codes
                // are accepted.
                if (String.IsNullOrEmpty(strStatus.Trim()))
                {
                    strMessage = "For DP Id '" + strDPID + "': Status is not provided.";
                    return false;
                }
                else if (strStatus.Trim() != "0" && strStatus.Trim() != "1")
                {
                    strMessage = "For DP Id '" + strDPID + "': Invalid Status '" + strStatus.Trim() + "'.";
                    return false;
                }

                // Default DP accepts Y, N, YES or NO in any letter case; anything else, including
                // blank, fails the row.
                if (strDefaultDP.ToUpper().Trim() != "Y" && strDefaultDP.ToUpper().Trim() != "N"
                    && strDefaultDP.ToUpper().Trim() != "NO" && strDefaultDP.ToUpper().Trim() != "YES")
                {
                    strMessage = "Default DP does not have valid values Y/N";

                    return false;
                }

                // Mapping for the default-DP lookup: for example "BSE" gives 2 and "BOTH" gives 3.
                intExchNo = 0;
                if (strExchange.ToUpper().Trim() == "NSE")
                    intExchNo = 1;
                else if (strExchange.ToUpper().Trim() == "BSE")
                    intExchNo = 2;
                else if (strExchange.ToUpper().Trim() == "BOTH" || strExchange.ToUpper().Trim() == "NSE & BSE" || strExchange.ToUpper().Trim() == "NSE AND BSE" || strExchange.ToUpper().Trim() == "BSE & NSE" || strExchange.ToUpper().Trim() == "BSE AND NSE")
                    intExchNo = 3;

                // YES and NO become Y and N only in this method's copy of the value.
                if (strDefaultDP.ToUpper().Trim() == "YES")
                    strDefaultDP = "Y";
                else
                    if (strDefaultDP.ToUpper().Trim() == "NO")
                        strDefaultDP = "N";

                // CHECK THE DEFAULT DP DETAILS ARE PARTICULAR DP AND EXCHANGE IFONLY DEFAULTDP = Y
                if (strDefaultDP.ToUpper().Trim() == "Y")
                {
                    if (CheckDefaultDP(strClientID.Trim(), intExchNo, strDefaultDP.ToUpper().Trim()) == false)
                    {
                        strMessage = "Default DP already exists for this Client Id '" + strClientID.Trim() + "'";
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends validation for the row with false; strMessage holds whatever
                // was set before, usually empty.
                LogWriter.WriteLog("DPUploadExcel.cs", "ValidateDP", e.Message);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Funtion to validate Guardian's details against 1st Holder DOB
        /// </summary>
        private Boolean GuardianValidation(string strH1DOB, string strGuardian_Name, string strGuardian_PAN, string strGuardian_DOB, out string strMsg)
        {
            // Guardian details are required only when Utils.IsMinor reports the first holder as a
            // minor; for an adult holder the guardian fields are not checked, even when filled.
            strMsg = "";
            try
            {
                // Only the text before the first space is passed to Utils.IsMinor, so a trailing
                // time part does not affect the check.
                if (Utils.IsMinor(strH1DOB.Split(' ')[0].Trim()) == true)
                {
                    // When all three guardian fields are blank, one combined message is given
                    // instead of asking for the name first.
                    if (Validation.IsBlank(strGuardian_Name.Trim()) && Validation.IsBlank(strGuardian_PAN.Trim()) && Validation.IsBlank(strGuardian_DOB.Trim()))
                    {
                        strMsg = "Please enter Guardian's Details, since First Holder is a minor";
                        return false;
                    }
                    else if (Validation.IsBlank(strGuardian_Name.Trim()))
                    {
                        strMsg = "Please enter Guardian's Name. ";
                        return false;
                    }
                    else if (Validation.IsNumeric(strGuardian_Name.Trim()) == true)
                    {
                        strMsg = "Guardian's Name " + strGuardian_Name.Trim() + " should not contains numeric characters";
                        return false;
                    }
                    else if (Validation.ContainSpecialCharacters(strGuardian_Name.Trim(), "Y") == false)
                    {
                        strMsg = "Guardian's Name " + strGuardian_Name.Trim() + " contains invalid characters";
                        return false;
                    }
                    else if (strGuardian_Name.Length > 150)
                    {
                        strMsg = "Guardian's Name contains more than 150 characters";
                        return false;
                    }
                    else if (Validation.IsBlank(strGuardian_PAN.Trim()))
                    {
                        strMsg = "Please enter Guardian's PAN No";
                        return false;
                    }
                    else if (strGuardian_PAN != "")
                    {

                        if (strGuardian_PAN.Length != 10)
                        {
                            strMsg = "Guardian's PAN No " + strGuardian_PAN.Trim() + " should be of 10 characters";
                            return false;
                        }
                        else if (Validation.ContainSpecialCharacters(strGuardian_PAN.Trim(), "") == false)
                        {
                            strMsg = "Guardian's PAN No " + strGuardian_PAN.Trim() + " contains invalid characters";
                            return false;
                        }
                        else if (Validation.IsAlphaAndNumeric(strGuardian_PAN.Trim()) == false)
                        {
                            strMsg = "Guardian's PAN No " + strGuardian_PAN.Trim() + " is not alphanumeric";
                            return false;
                        }
                    }
                    // The guardian's date of birth must be valid, not later than today, and must
                    // not make the guardian a minor.
                    if (Validation.IsBlank(strGuardian_DOB.Trim()))
                    {
                        strMsg = "Guardian's Date Of Birth cannot be left blank.";
                        return false;
                    }
                    else if (Validation.IsDate(strGuardian_DOB.Trim()) == false)
                    {
                        strMsg = "Guardian's Date Of Birth is not in DD/MM/YYYY format";
                        return false;
                    }
                    else if (Validation.IsLessThanCurrentDate(strGuardian_DOB.Split(' ')[0].Trim()) == false)
                    {
                        strMsg = "Guardian's Date Of Birth cannot be greater than current date";
                        return false;
                    }
                    else if (Utils.IsMinor(strGuardian_DOB.Split(' ')[0].Trim()) == true)
                    {
                        strMsg = "Guardian can not be a minor";
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception returns false with an empty message, which ValidateDP passes on.
                LogWriter.WriteLog("DPUploadExcel.cs", "GuardianValidation", e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false when a record already links this beneficiary id to the same DP id on the
        /// same exchange; the ParseExcel caller then logs the row as a duplicate.
        /// </summary>
        public Boolean CheckExistingEntries(string strDPId, string strBenefId, int intExchgNo)
        {
            bool blnResult = true;
            DataTable dtCheckExisting = new DataTable();
            try
            {
                DPMaster ObjDP = new DPMaster(strConnectionString);

                // Lists existing entries for this exchange, DP id and beneficiary id through
                // DPMaster.GetDPListExchangeWise with mode "C"; the caller's exchange number 0, 1,
                // 2 or 3 is passed as is.
                dtCheckExisting = ObjDP.GetDPListExchangeWise("C", intExchgNo, strDPId, "", strBenefId);

                // Rows for other DP ids are ignored; for each row with the same DP id the result
                // is set by whether its nExchangeNo equals intExchgNo, so the last such row
                // decides the result. For example, one row (IN300123, 1) checked against exchange
                // 1 gives false.
                for (int i = 0; i < dtCheckExisting.Rows.Count; i++)
                {
                    if (strDPId.Trim() != dtCheckExisting.Rows[i]["sDPId"].ToString().Trim())//has to be checked whether DpId and exhnage is combinationally unique
                    { }
                    else if (strDPId.Trim() == dtCheckExisting.Rows[i]["sDPId"].ToString().Trim() && intExchgNo == Convert.ToInt32(dtCheckExisting.Rows[i]["nExchangeNo"].ToString().Trim()))
                        blnResult = false;
                    else
                        blnResult = true;
                }
                return blnResult;
            }
            catch (Exception e)
            {
                // Any exception, such as a failed query or a non-numeric nExchangeNo, returns
                // false, so the row is logged as already existing.
                LogWriter.WriteLog("DPUploadExcel.cs", "CheckExistingEntries", e.Message);
                return false;
            }

        }

        /// <summary>
        /// Returns false when the client already has a default DP on the same exchange, and true
        /// when the lookup returns no rows; ValidateDP calls it only when strDefaultDP is "Y".
        /// </summary>
        public Boolean CheckDefaultDP(string strUserId, int intExchgNo, string strDefaultDP)
        {
            bool blnResult = true;
            DataTable dtCheckExisting = new DataTable();
            try
            {
                DPMaster ObjDP = new DPMaster(strConnectionString);

                // Convert.ToChar needs a one-character string, which holds because the only caller
                // passes "Y"; a longer value would throw into the catch.
                dtCheckExisting = ObjDP.GetClientDefaultDPDetails(strUserId.Trim(), Convert.ToChar(strDefaultDP.ToUpper().Trim()), intExchgNo);

                if (dtCheckExisting.Rows.Count == 0)//No default DP exists
                    blnResult = true;
                else
                {
                    // Only rows whose sUserId matches the client id affect the result; a -1 in the
                    // Return column of the first row makes it false, otherwise a row with the same
                    // exchange and default flag makes it false.
                    for (int i = 0; i < dtCheckExisting.Rows.Count; i++)
                    {
                        if (strUserId.Trim() != dtCheckExisting.Rows[i]["sUserId"].ToString().Trim())//has to be checked whether userId and exhnage is combinationally unique
                        { }
                        else if (strUserId.Trim() == dtCheckExisting.Rows[i]["sUserId"].ToString().Trim())
                        {
                            if (Convert.ToInt32(dtCheckExisting.Rows[0]["Return"].ToString().Trim()) == -1)
                                blnResult = false;
                            else
                            {
                                // Both sExchange and sDefault must match; for example, an existing
                                // row with exchange 1 and "Y" blocks a new default on exchange 1
                                // but not on exchange 2.
                                if (intExchgNo == Convert.ToInt32(dtCheckExisting.Rows[i]["sExchange"].ToString().Trim()) && strDefaultDP == dtCheckExisting.Rows[i]["sDefault"].ToString().Trim())
                                    blnResult = false;
                                else
                                    blnResult = true;
                            }
                        }
                    }
                }
                return blnResult;
            }
            catch (Exception e)
            {
                // An exception returns false, which ValidateDP reports as an existing default DP
                // for the client.
                LogWriter.WriteLog("DPUploadExcel.cs", "CheckDefaultDP", e.Message);
                return false;
            }
        }
    }
}
