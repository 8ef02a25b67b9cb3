/*
 * Imports user-to-group mapping rows from a CSV file and sends each valid pair to a stored
 * procedure. The constructor sets the PARENTMAPPING node and the file and layout paths on the base
 * ParserCSV. ParseData loads the column layout and skips rows until the UserId/GroupId header
 * appears. It then upper-cases, validates and submits every later row, counting outcomes in the
 * inherited counters. Each rejection is logged for the end user under the stored timestamp, with
 * strEnteredBy recorded as the person running the import.
 */
namespace WebAdminComp
{
    using GenericDBManipulation;
    using System;
    using System.Collections;
    using System.IO;

    public class FileParserParentGPMappingImport : ParserCSV
    {
        // Fields
        private DataFetcher df;
        private Hashtable htFileData = null;
        private Hashtable htFileFormatData = null;
        private string strConnectionString;

        // Methods
        public FileParserParentGPMappingImport(string strConnString, string strFileName, string strXMLPath, string strTimeStamp)
        {
            this.strConnectionString = strConnString;
            base.FileName = strFileName;
            base.NodeName = "PARENTMAPPING";
            base.AdminFileFormatName = strXMLPath;
            base.TimeStamp = strTimeStamp;
        }

        /// <summary>
        /// strEnteredBy goes into every log entry and into the procedure call. The local strUserId
        /// holds the user id taken from each row. Any exception outside the per-row checks stops
        /// the import in the outer catch.
        /// </summary>
        public void ParseData(string strEnteredBy)
        {
            StreamReader reader = null;
            try
            {
                // The layout must map USERID and GROUPID to 1-based column numbers. A missing key
                // makes ToString throw, which ends the import.
                this.htFileFormatData = base.LoadFormatData();
                FileStream stream = new FileStream(base.FileName, FileMode.Open);
                reader = new StreamReader(stream);
                string strSource = null;
                string[] strSplittedRecord = null;
                // Both flags become true at the header row. From then on, every row goes to the
                // import branch.
                bool blnNextRecord = false;
                bool blnAutoPrefer = false;
                string strUserId = string.Empty;
                string strGroupID = string.Empty;
                base.WrongFile = 0;
                int intFormatSeq = 0;
                while ((strSource = reader.ReadLine()) != null)
                {
                    // Blank lines raise FailedRecords without raising TotalRecords.
                    if (strSource == "")
                    {
                        base.FailedRecords++;
                        LogWriter.WriteLogEndUser(base.TimeStamp, "Import Parent Group Mapping", "All fields are blank in record. Import Failed", strEnteredBy);
                        continue;
                    }
                    strSplittedRecord = Utils.SplitCsv(strSource);
                    this.htFileData = new Hashtable();
                    // A row shorter than the USERID column number throws IndexOutOfRangeException,
                    // which stops the import.
                    string isHeaderRecord = strSplittedRecord[int.Parse(this.htFileFormatData["USERID"].ToString()) - 1].Trim();
                    // Rows before the header are skipped uncounted. For example, a leading title
                    // line is dropped, and the line UserId,GroupId enters the else branch.
                    if ((isHeaderRecord != "UserId") && !(blnNextRecord && blnAutoPrefer))
                    {
                        blnNextRecord = false;
                    }
                    else
                    {
                        blnNextRecord = true;
                        if (blnNextRecord)
                        {
                            intFormatSeq = int.Parse(this.htFileFormatData["USERID"].ToString());
                            strUserId = strSplittedRecord[intFormatSeq - 1].Trim();
                            strUserId = Utils.ReplaceApostrophe(strUserId);
                            intFormatSeq = int.Parse(this.htFileFormatData["GROUPID"].ToString());
                            strGroupID = strSplittedRecord[intFormatSeq - 1];
                            strGroupID = Utils.ReplaceApostrophe(strGroupID);
                            // Both cells must match their header names for importing to start. A
                            // later repeat of the header is ignored.
                            if ((strUserId.Trim() == "UserId") && (strGroupID.Trim() == "GroupId"))
                            {
                                blnAutoPrefer = true;
                            }
                            else if (blnAutoPrefer)
                            {
                                // Counted before validation, so rejected rows are included.
                                base.TotalRecords++;
                                // Values are upper-cased before the checks and the call, so user
                                // u1 and group g1 are sent as U1 and G1.
                                strUserId = strUserId.ToUpper();
                                strGroupID = strGroupID.ToUpper();
                                if (string.IsNullOrEmpty(strUserId.Trim()))
                                {
                                    base.FailedRecords++;
                                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import Parent Group Mapping", "User Id  is not Provided.Import Failed", strEnteredBy);
                                    continue;
                                }
                                // A false result means a listed character was found. With "Y",
                                // spaces inside the id are still allowed.
                                if (!Validation.ContainSpecialCharacters(strUserId.Trim(), "Y"))
                                {
                                    base.FailedRecords++;
                                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import Parent Group Mapping", "User Id " + strUserId + " contains Special Characters.Import Failed", strEnteredBy);
                                    continue;
                                }
                                if (string.IsNullOrEmpty(strGroupID.Trim()))
                                {
                                    base.FailedRecords++;
                                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import Parent Group Mapping", "For User Id " + strUserId + ": Group Id is not Provided.Import Failed", strEnteredBy);
                                    continue;
                                }
                                if (!Validation.ContainSpecialCharacters(strGroupID.Trim(), "Y"))
                                {
                                    base.FailedRecords++;
                                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import Parent Group Mapping", "For User Id " + strUserId + ": Group Id " + strGroupID.Trim() + " contains Special Characters.Import Failed", strEnteredBy);
                                    continue;
                                }
                                int intError = 0;
                                int result = 0;
                                string strCatchMessage = "";
                                string strLogPath = string.Empty;
                                string strSpName = string.Empty;
                                string spParameters = string.Empty;
                                // The finally below closes this row's connection if it reports
                                // open, even when ExecuteScalar throws. Such an exception still
                                // ends the import through the outer catch.
                                this.df = new DataFetcher(this.strConnectionString);
                                // For example, user U1, group G1 and entered-by admin give Exec
                                // stp_ImportParentGroupMapping 'U1', 'G1','admin',0.
                                spParameters = "Exec stp_ImportParentGroupMapping '" + strUserId + "', '" + strGroupID + "','" + Utils.ReplaceApostrophe(strEnteredBy) + "',0";
                                try
                                {
                                    result = Convert.ToInt32(this.df.ExecuteScalar(spParameters, ref intError, ref strCatchMessage));
                                }
                                finally
                                {
                                    if (this.df != null)
                                    {
                                        if (this.df.IsConnected)
                                        {
                                            this.df.CloseConnection();
                                        }
                                    }
                                }
                                // When intError is 0, result 1 means the user is unknown, 2 means
                                // the group is unknown and 6 means the user is inactive. Every
                                // other value, including 0, counts as success.
                                if (intError == 0)
                                {
                                    if (result == 1)
                                    {
                                        base.FailedRecords++;
                                        LogWriter.WriteLogEndUser(base.TimeStamp, "Import Parent Group Mapping", "User Id " + strUserId + " does not exist in the System", strEnteredBy);
                                        LogWriter.WriteLog("FileParserParentGPMappingImport.cs", "stp_InsertUserMappingDetails", base.FileName);
                                    }
                                    else if (result == 2)
                                    {
                                        base.FailedRecords++;
                                        LogWriter.WriteLogEndUser(base.TimeStamp, "Import Parent Group Mapping", "For User Id " + strUserId + ":Group Id " + strGroupID.Trim() + " does not exist in the System.", strEnteredBy);
                                        LogWriter.WriteLog("FileParserUserMappingUpload.cs", "stp_InsertUserMappingDetails", base.FileName);
                                    }
                                    else if (result == 6)
                                    {
                                        base.FailedRecords++;
                                        LogWriter.WriteLogEndUser(base.TimeStamp, "Import Parent Group Mapping", "For User Id " + strUserId + ": User Id " + strUserId.Trim() + " Is not Active", strEnteredBy);
                                        LogWriter.WriteLog("FileParserUserMappingUpload.cs", "stp_InsertUserMappingDetails", base.FileName);
                                    }
                                    else
                                    {
                                        base.SucessRecords++;
                                    }
                                }
                                else
                                {
                                    base.FailedRecords++;
                                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import Parent Group Mapping", "For User Id " + strUserId + ": Import Failed", strEnteredBy);
                                    LogWriter.WriteLog("FileParserParentGPMappingImport.cs", "stp_ImportParentGroupMapping", strCatchMessage);
                                }
                            }
                        }
                    }
                }
                // Zero means no header row was recognised or no data row followed it.
                if (base.TotalRecords == 0)
                {
                    LogWriter.WriteLogEndUser(base.TimeStamp, "User Parent Group Mapping", "The file you are trying to import may not belong to Parent Group Mapping, or it does not contain any record. Import Failed.", strEnteredBy);
                }
                else
                {
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("FileParserParentGPMappingImport.cs", "ParseData", ex.Message);
                LogWriter.WriteLogEndUser(base.TimeStamp, "Import Parent Group Mapping", "Import stopped: " + ex.Message, strEnteredBy);
            }
            finally
            {
                // StreamReader.Close also closes the FileStream it wraps.
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }
    }
}
