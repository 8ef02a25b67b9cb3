/*
 * Imports client type rows from a CSV file into the database, with one stored procedure call for
 * each valid row. The constructor stores the connection string and fills the base ParserCSV with
 * the file path, the CLIENTTYPEMASTER node name and the XML layout path. ParseData loads that
 * layout to learn which column holds each field. It then skips rows until it meets the header row,
 * and validates and inserts every later row. Outcomes are tallied in the inherited counters, and
 * each rejection is written to the end-user log under the stored timestamp.
 */
namespace WebAdminComp
{
    using GenericDBManipulation;
    using System;
    using System.Collections;
    using System.IO;

    public class FileParserClientType : ParserCSV
    {
        // Fields
        private DataFetcher df;
        private Hashtable htFileData = null;
        private Hashtable htFileFormatData = null;
        /// <summary>
        /// Every data row builds its own DataFetcher from this string.
        /// </summary>
        private string strConnectionString;

        // Methods
        public FileParserClientType(string strConnString, string strFileName, string strXMLPath, string strTimeStamp)
        {
            this.strConnectionString = strConnString;
            base.FileName = strFileName;
            base.NodeName = "CLIENTTYPEMASTER";
            base.AdminFileFormatName = strXMLPath;
            base.TimeStamp = strTimeStamp;
        }

        /// <summary>
        /// Call once after construction. strUserId appears in every end-user log entry and is
        /// passed to the insert procedure. Any exception that escapes the per-row checks ends the
        /// whole import in the outer catch, leaving the counters where they stopped. Examples are a
        /// missing file, a missing layout key, or a row with too few columns.
        /// </summary>
        public void ParseData(string strUserId)
        {
            FileStream stream = null;
            StreamReader reader = null;
            try
            {
                // The layout must contain the keys CLIENTTYPEID, CLIENTTYPENAME, BSECode and
                // NSECode. Each value is read as a 1-based column number, so a value of 1 selects
                // strSplittedRecord[0].
                this.htFileFormatData = base.LoadFormatData();
                stream = new FileStream(base.FileName, FileMode.Open);
                reader = new StreamReader(stream);
                string strSource = null;
                string[] strSplittedRecord = null;
                // These two flags hold the header state. After a row matching all four header
                // names is read, both are true, and every later row takes the import branch.
                bool blnNextRecord = false;
                bool blnAutoPrefer = false;
                string strClientTypeId = string.Empty;
                string strClientTypeName = string.Empty;
                string strBseCode = string.Empty;
                string strNseCode = string.Empty;
                // Only WrongFile is reset here. The other counters keep whatever values the
                // instance already holds.
                base.WrongFile = 0;
                int intFormatSeq = 0;
                while ((strSource = reader.ReadLine()) != null)
                {
                    // An empty line raises FailedRecords but not TotalRecords, even when it comes
                    // before the header.
                    if (strSource == "")
                    {
                        base.FailedRecords++;
                        LogWriter.WriteLogEndUser(base.TimeStamp, "Import ClientType Master", "All fields are blank in record. Import Failed", strUserId);
                        continue;
                    }
                    strSplittedRecord = Utils.SplitCsv(strSource);
                    this.htFileData = new Hashtable();
                    // The id column is read first to spot the header. A row with fewer cells than
                    // this column number throws IndexOutOfRangeException, which stops the import.
                    string isHeaderRecord = strSplittedRecord[int.Parse(this.htFileFormatData["CLIENTTYPEID"].ToString()) - 1].Trim();
                    // Rows before the header are dropped without being counted. For example, a
                    // title line is skipped, while the line
                    // ClientTypeId,ClientTypeName,BSECode,NSECode enters the else branch because
                    // its id cell matches.
                    if ((isHeaderRecord != "ClientTypeId") && !(blnNextRecord && blnAutoPrefer))
                    {
                        blnNextRecord = false;
                    }
                    else
                    {
                        blnNextRecord = true;
                        if (blnNextRecord)
                        {
                            intFormatSeq = int.Parse(this.htFileFormatData["CLIENTTYPEID"].ToString());
                            strClientTypeId = strSplittedRecord[intFormatSeq - 1].Trim();
                            strClientTypeId = Utils.ReplaceApostrophe(strClientTypeId);
                            intFormatSeq = int.Parse(this.htFileFormatData["CLIENTTYPENAME"].ToString());
                            strClientTypeName = strSplittedRecord[intFormatSeq - 1];
                            strClientTypeName = Utils.ReplaceApostrophe(strClientTypeName);
                            intFormatSeq = int.Parse(this.htFileFormatData["BSECode"].ToString());
                            strBseCode = strSplittedRecord[intFormatSeq - 1].Trim();
                            strBseCode = Utils.ReplaceApostrophe(strBseCode);
                            intFormatSeq = int.Parse(this.htFileFormatData["NSECode"].ToString());
                            strNseCode = strSplittedRecord[intFormatSeq - 1].Trim();
                            strNseCode = Utils.ReplaceApostrophe(strNseCode);
                            // All four cells must equal the header names before importing starts.
                            // A row with ClientTypeId only in the id column reaches this test but
                            // imports nothing. The next row is then skipped again, because
                            // blnAutoPrefer is still false. A repeated header after the first is
                            // ignored and not counted.
                            if ((((strClientTypeId.Trim() == "ClientTypeId") && (strClientTypeName.Trim() == "ClientTypeName")) && (strBseCode.Trim() == "BSECode")) && (strNseCode.Trim() == "NSECode"))
                            {
                                blnAutoPrefer = true;
                            }
                            else if (blnAutoPrefer)
                            {
                                // The row is counted before validation, so rows rejected below are
                                // included in TotalRecords.
                                base.TotalRecords++;
                                if (string.IsNullOrEmpty(strClientTypeId.Trim()))
                                {
                                    base.FailedRecords++;
                                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import ClientType Code", "ClientType Code is not Provided.Import Failed", strUserId);
                                    continue;
                                }
                                // ContainSpecialCharacters returns true when none of its listed
                                // characters appear. With "Y" a space is allowed; with "N" a space
                                // is rejected as well. So the id and name may contain spaces, but
                                // the two codes may not.
                                if (!Validation.ContainSpecialCharacters(strClientTypeId.Trim(), "Y"))
                                {
                                    base.FailedRecords++;
                                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import ClientType Code", "ClientType Code " + strClientTypeId + " contains special characters.Import Failed", strUserId);
                                    continue;
                                }
                                if (string.IsNullOrEmpty(strClientTypeName.Trim()))
                                {
                                    base.FailedRecords++;
                                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import ClientType Code", "For ClientType Code " + strClientTypeId + ": ClientType Name is not Provided.Import Failed", strUserId);
                                    continue;
                                }
                                if (!Validation.ContainSpecialCharacters(strClientTypeName.Trim(), "Y"))
                                {
                                    base.FailedRecords++;
                                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import ClientType Name", "For ClientType Code " + strClientTypeId + ": ClientType Name contains special characters.Import Failed", strUserId);
                                    continue;
                                }
                                if (string.IsNullOrEmpty(strBseCode.Trim()))
                                {
                                    base.FailedRecords++;
                                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import ClientType Code", "For ClientType Code " + strClientTypeId + ": BSE Code is not Provided.Import Failed", strUserId);
                                    continue;
                                }
                                if (!Validation.ContainSpecialCharacters(strBseCode.Trim(), "N"))
                                {
                                    base.FailedRecords++;
                                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import ClientType Code", "For ClientType Code " + strClientTypeId + ": BSE Code contains special characters.Import Failed", strUserId);
                                    continue;
                                }
                                // The NSE code has no blank check, and an empty string passes this
                                // test, so an empty NSE code goes on to the procedure.
                                if (!Validation.ContainSpecialCharacters(strNseCode.Trim(), "N"))
                                {
                                    base.FailedRecords++;
                                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import ClientType Code", "For ClientType Code " + strClientTypeId + ": NSE Code contains special characters.Import Failed", strUserId);
                                    continue;
                                }
                                int intError = 0;
                                int result = 0;
                                string strCatchMessage = "";
                                string strLogPath = string.Empty;
                                string strSpName = string.Empty;
                                string spParameters = string.Empty;
                                // The finally below closes this row's connection if IsConnected
                                // reports it open, even when ExecuteScalar throws. Such an
                                // exception still reaches the outer catch and ends the import.
                                this.df = new DataFetcher(this.strConnectionString);
                                // For example, with cells C1, Retail, B1, N1 and user admin, the
                                // text becomes Exec stp_InsertClientTypeDetails 'C1','RETAIL',
                                // 'B1', 'N1','admin',1.
                                spParameters = "Exec stp_InsertClientTypeDetails '" + strClientTypeId.ToUpper() + "','" + strClientTypeName.ToUpper() + "', '" + strBseCode.ToUpper() + "', ";
                                spParameters = spParameters + "'" + strNseCode + "','" + Utils.ReplaceApostrophe(strUserId) + "',1";
                                try
                                {
                                    // ExecuteScalar reports database errors through intError and
                                    // strCatchMessage. The returned scalar is converted to the
                                    // status code tested below.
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
                                // When intError is 0, the codes mean the following. Both -1 and -2
                                // mean the code already exists, 1 means the details are already
                                // present, and 2 means the row was inserted. Any other code
                                // changes neither FailedRecords nor SucessRecords, even though
                                // TotalRecords was raised.
                                if (intError == 0)
                                {
                                    if (result == -1)
                                    {
                                        base.FailedRecords++;
                                        LogWriter.WriteLogEndUser(base.TimeStamp, "Import ClientType", "For ClientType Code " + strClientTypeId + " : Record for this ClientType code already exists.Import Failed", strUserId);
                                    }
                                    else if (result == -2)
                                    {
                                        base.FailedRecords++;
                                        LogWriter.WriteLogEndUser(base.TimeStamp, "Import ClientType", "For ClientType Code : Record for this ClientType code already exists.Import Failed", strUserId);
                                    }
                                }
                                else
                                {
                                    base.FailedRecords++;
                                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import ClientType", "For ClientType Code " + strClientTypeId + " : " + strCatchMessage + ".Import Failed", strUserId);
                                }
                                if (result == 1)
                                {
                                    base.FailedRecords++;
                                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import ClientType Code", "For ClientType Code " + strClientTypeId + ": The details are already available", strUserId);
                                    LogWriter.WriteLog("FileParserClientTypeCode.cs", "stp_UpdateClientTypeCodeMaster", base.FileName);
                                }
                                else if (result == 2)
                                {
                                    base.SucessRecords++;
                                }
                            }
                        }
                    }
                }
                // TotalRecords grows only for rows after a recognised header. Zero therefore means
                // no header was found, or nothing followed it.
                if (base.TotalRecords == 0)
                {
                    LogWriter.WriteLogEndUser(base.TimeStamp, "Import ClientType Master", "The file you are trying to import may not belong to Client Type Master, or it does not contain any record. Import Failed.", strUserId);
                }
                else
                {
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("FileParserClientTypeCode.cs", "ParseData", ex.Message);
                LogWriter.WriteLogEndUser(base.TimeStamp, "Import ClientType Master", "Import stopped: " + ex.Message, strUserId);
            }
            finally
            {
                // StreamReader.Close also closes its FileStream. The stream is closed directly
                // only when the reader was never created.
                if (reader != null)
                {
                    reader.Close();
                }
                else if (stream != null)
                {
                    stream.Close();
                }
            }
        }
    }
}
