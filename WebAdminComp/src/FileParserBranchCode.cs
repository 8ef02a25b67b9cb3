/*
 * Imports branch records from a CSV file into the database, running one stored-procedure call for
 * each row that passes validation and an existence check. ParseData loads a column map through
 * LoadFormatData and skips lines until one has "BranchId" in its branch-id column. It then
 * requires that row to name all four expected columns, and validates each row after it. Every row
 * is counted in the inherited TotalRecords, FailedRecords and SucessRecords counters, which
 * ParseData never resets. A rejected row is logged for the end user with its reason and skipped,
 * while an exception anywhere stops the whole import and is logged. The constructor only stores
 * settings, so no file or database work happens until ParseData is called.
 */
using System;



namespace WebAdminComp
{
    public class FileParserBranchCode : ParserCSV
    {
        /// <summary>
        /// Replaced with a new instance for every data row at the insert step, and its connection
        /// is closed after each insert.
        /// </summary>
        GenericDBManipulation.DataFetcher df;
        string strConnectionString;

        /// <summary>
        /// Like df, rebuilt for every data row; only its CheckExistingEntries result is used here.
        /// </summary>
        BranchMaster GetBranch;
        System.Collections.Hashtable htFileFormatData = null;
        System.Collections.Hashtable htFileData = null;
        /// <summary>
        /// Only copies the arguments into fields and inherited members; the file is opened later,
        /// in ParseData.
        /// </summary>
        public FileParserBranchCode(string strConnString, string strFileName, string strXMLPath, string strTimeStamp)
        {
            strConnectionString = strConnString;
            FileName = strFileName;
            NodeName = "BRANCHMASTER";
            AdminFileFormatName = strXMLPath;
            TimeStamp = strTimeStamp;
            

        }

        /// <summary>
        /// strUserId is used for every end-user log entry and is passed as the last argument of the
        /// insert procedure.
        /// </summary>
        public void ParseData(string strUserId)
        {
            // Declared outside the try so the finally block can close the reader on both normal
            // and exceptional exits.
            System.IO.StreamReader sr = null;
            try
            {
                // Maps field names such as BRANCHID to 1-based column positions kept as text; for
                // example, BRANCHID = "1" makes every lookup below read strArrFields[0].
                htFileFormatData = LoadFormatData();

                // FileMode.Open throws if the file is missing, and the outer catch reports that as
                // "Import stopped".
                System.IO.FileStream BranchCodeFile = new System.IO.FileStream(FileName, System.IO.FileMode.Open);
                sr = new System.IO.StreamReader(BranchCodeFile);
                String strLine;
                string[] strArrFields = null;



                // boolIsRecordsAvailable turns true at the first line whose branch-id column reads
                // "BranchId". boolIsValidFile turns true only if that line also carries the other
                // three header names.
                bool boolIsValidFile = false;
                bool boolIsRecordsAvailable = false;

                string strBranchcode = string.Empty;
                string strBranchName = string.Empty;
                string strNSECHK = string.Empty;
                string strBSECHK = string.Empty;
                int intFieldNo = 0;

                while ((strLine = sr.ReadLine()) != null)
                {

                    // A blank line counts as failed even before the header is found, but it is
                    // never added to TotalRecords.
                    if (strLine == "")
                    {
                        FailedRecords = FailedRecords + 1;
                        LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Master", "All fields are blank in record. Import Failed", strUserId);
                        continue;

                    }

                    strArrFields = Utils.SplitCsv(strLine);
                    htFileData = new System.Collections.Hashtable();

                    // A line with fewer columns than any configured position throws here or below,
                    // which ends the whole import through the outer catch.
                    String strFirst = strArrFields[int.Parse(htFileFormatData["BRANCHID"].ToString()) - 1].Trim();

                    // Lines before the header row, such as titles or notes, are dropped silently.
                    if (strFirst != "BranchId" && boolIsRecordsAvailable == false && boolIsValidFile == false)
                        continue;

                    boolIsRecordsAvailable = true;

                    if (boolIsRecordsAvailable == true)
                    {
                        intFieldNo = int.Parse(htFileFormatData["BRANCHID"].ToString());
                        strBranchcode =  strArrFields[intFieldNo - 1].Trim();
                        strBranchcode = Utils.ReplaceApostrophe(strBranchcode);

                        intFieldNo = int.Parse(htFileFormatData["BRANCHNAME"].ToString());
                        strBranchName = strArrFields[intFieldNo - 1];
                        strBranchName = Utils.ReplaceApostrophe(strBranchName);

                        intFieldNo = int.Parse(htFileFormatData["CHKNSE"].ToString());
                        strNSECHK = strArrFields[intFieldNo - 1].Trim();
                        strNSECHK = Utils.ReplaceApostrophe(strNSECHK);

                        intFieldNo = int.Parse(htFileFormatData["CHKBSE"].ToString());
                        strBSECHK = strArrFields[intFieldNo - 1].Trim();
                        strBSECHK = Utils.ReplaceApostrophe(strBSECHK);

                        



                        // Exact header check on the trimmed values. A row reading
                        // "BranchId,BranchName,CHKNSE,CHKBSE" (with matching positions) marks the
                        // file valid and is not counted as a record.
                        if (strBranchcode.Trim() == "BranchId" && strBranchName.Trim() == "BranchName" && strNSECHK.Trim() == "CHKNSE" && strBSECHK.Trim() == "CHKBSE")
                        {

                            boolIsValidFile = true;
                            continue;
                        }


                        // If the first "BranchId" line failed the header check, boolIsValidFile
                        // stays false, so every later row falls through to the else branch and the
                        // file yields no records.
                        if (boolIsValidFile == true)
                        {
                            TotalRecords = TotalRecords + 1;

                            // The checks run in a fixed order, and only the first failure is
                            // logged for a row, because each one ends with continue.
                            if (strBranchcode.Trim() == string.Empty)
                            {

                                FailedRecords = FailedRecords + 1;
                                LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Code", "Branch Code is not Provided.Import Failed", strUserId);
                                continue;

                            }

                            // A false result rejects the row; the same test is applied to the
                            // branch name and to any non-empty exchange flag.
                            if (!Validation.ContainSpecialCharacters(strBranchcode.Trim(),"N"))
                            {
                                FailedRecords = FailedRecords + 1;
                                LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Code", "Branch Code " + strBranchcode + " contains invalid charaters.Import Failed", strUserId);
                                continue;

                            }

                            if (strBranchName.Trim() == string.Empty)
                            {
                                FailedRecords = FailedRecords + 1;
                                LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Code", "For Branch Code " + strBranchcode + ": Branch Name is not Provided.Import Failed", strUserId);
                                continue;

                            }

                            if (!Validation.ContainSpecialCharacters(strBranchName.Trim(),"N"))
                            {
                                FailedRecords = FailedRecords + 1;
                                LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Code", "For Branch Code " + strBranchcode + ":Branch Name contains invalid charaters.Import Failed", strUserId);
                                continue;

                            }

                                                       

                            // An empty BSE flag passes with no checks and is stored as "0" further
                            // down.
                            if (strBSECHK.Trim() == string.Empty)
                            {
                            }

                            else
                            {

                                if (strBSECHK.Trim() == string.Empty)
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Code", "For Branch Code " + strBranchcode + ":BSE Code not provided.Import Failed", strUserId);
                                    continue;

                                }

                                if (!Validation.ContainSpecialCharacters(strBSECHK.Trim(),"N"))
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Code", "For Branch Code " + strBranchcode + ":BSE code contains invalid charaters.Import Failed", strUserId);
                                    continue;
                                }

                                if (!Validation.IsNumeric(strBSECHK.Trim()))
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Code", "For Branch Code " + strBranchcode + " BSE code:Please enter 1 to select exchange.Import Failed", strUserId);
                                    continue;
                                }

                                // A non-empty flag must be exactly "1" after trimming; for
                                // example, "01" passes IsNumeric but is rejected here.
                                if ((strBSECHK.Trim() != "1"))
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Code", "For Branch Code " + strBranchcode + " BSE code:Please enter 1 to select exchange.Import Failed", strUserId);
                                    continue;
                                }
                            }

                            // The NSE flag follows the same rules as the BSE flag: empty is
                            // allowed, otherwise it must be "1".
                            if (strNSECHK.Trim() == string.Empty)
                            {
                            }

                            else
                            {
                             

                                if (!Validation.ContainSpecialCharacters(strNSECHK.Trim(),"N"))
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Code", "For Branch Code " + strBranchcode + ":NSE code contains invalid charaters.Import Failed", strUserId);
                                    continue;
                                }

                                if (!Validation.IsNumeric(strNSECHK.Trim()))
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Code", "For Branch Code" + strBranchcode + " NSE code:Please enter 1 to select exchange.Import Failed", strUserId);
                                    continue;
                                }

                                if ((strNSECHK.Trim() != "1"))
                                {
                                    FailedRecords = FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Code", "For Branch Code " + strBranchcode + " NSE code:Please enter 1 to select exchange.Import Failed", strUserId);
                                    continue;
                                }

                            }
                            // Normalizes each flag to "1" or "0". Validation has already limited
                            // the value to "" or "1", so "" becomes "0" and "1" stays "1".
                            if (strNSECHK == "0")
                                strNSECHK = "0";
                            if (strNSECHK == "1")
                                strNSECHK = "1";
                            else
                                strNSECHK = "0";

                            if (strBSECHK == "0")
                                strBSECHK = "0";
                            if (strBSECHK == "1")
                                strBSECHK = "1";
                            else
                                strBSECHK = "0";
                            


                            int intError = 0;

                            int intCount = 0;
                            string strErrorMsg = "";
                            string strSP = string.Empty; 

                            string strSQL = string.Empty;
                            df = new GenericDBManipulation.DataFetcher(strConnectionString);
                            GetBranch = new BranchMaster(strConnectionString);

                            // When CheckExistingEntries returns false, the row is counted as
                            // failed with an "already available" message, and no insert is
                            // attempted.
                            if (!GetBranch.CheckExistingEntries(strBranchcode))
                            {
                                FailedRecords = FailedRecords + 1;
                                LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Code", "For Branch Code " + strBranchcode.ToUpper() + ": The details are already available.", strUserId);

                                LogWriter.WriteLog("FileParserBranchCode.cs", "CheckExistingBranch", "For Branch Code " + strBranchcode + ": The details are already available.");
                                continue;
                            }

                           


                           
                            // The branch code and name are upper-cased and passed with the flags,
                            // a literal 0, and the user id with its apostrophes doubled. The other
                            // values have already been through Utils.ReplaceApostrophe.
                            strSQL = "Exec stp_InsertBranchDetails " +
                            "'" +
                            strBranchcode.ToUpper() + "', " +
                            "'" + strBranchName.ToUpper() + "', " +
                            "'" + strNSECHK + "', " +
                            "'" + strBSECHK + "',"+
                            "0,'" +
                            (strUserId ?? string.Empty).Replace("'", "''") + "'" + "";



                            try
                            {
                                // Success is decided by intError, which ExecuteScalar sets through
                                // its ref parameter, not by the scalar result.
                                intCount = System.Convert.ToInt32(df.ExecuteScalar(strSQL, ref intError, ref strErrorMsg));
                            }
                            finally
                            {
                                // The connection is closed even when ExecuteScalar throws. The
                                // exception still reaches the outer catch and stops the import.
                                if (df != null)
                                    if (df.IsConnected)
                                        df.CloseConnection();
                            }
                            // A non-zero intError counts the row as failed and logs strErrorMsg to
                            // both the end-user log and the technical log.
                            if (intError != 0)
                            {
                                FailedRecords = FailedRecords + 1;
                                LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Code", "For Branch Code " + strBranchcode + ": " + strErrorMsg, strUserId);
                                LogWriter.WriteLog("FileParserBranchCode.cs", "stp_UpdateBranchCodeMaster", strErrorMsg);

                            }
                            else
                            {
                                SucessRecords = SucessRecords + 1;
                            }

                        }
                        else
                        {

                            continue;
                        }

                    }

                }

                // Zero records means either no header row was found, the header did not match, or
                // no data rows followed it.
                if (TotalRecords == 0)
                {
                    LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Master", "The file you are trying to import may not belong to Branch Master, or it does not contain any record. Import Failed.", strUserId);
                    sr.Close();
                    return;
                }
                sr.Close();
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("FileParserBranchCode.cs", "ParseData", err.Message);
                LogWriter.WriteLogEndUser(TimeStamp, "Import Branch Master", "Import stopped: " + err.Message, strUserId);
            }
            finally
            {
                // Closing again after the earlier sr.Close() calls is harmless, and this call also
                // covers the exception path.
                if (sr != null)
                    sr.Close();
            }
        }
    }
}
