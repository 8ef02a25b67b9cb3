/*
 * Imports client DP records from an uploaded file into the database, in one of two layouts: NSDL
 * fixed-width lines, or CDSL delimited lines that come in master ("M") and detail pairs whose
 * column positions are read from an XML format file. Each record is checked by ValidateDP, which
 * runs ValidateBeneficiaryId first. The record is then passed to a stored procedure through a
 * DataFetcher, and the procedure's scalar return code picks a message for the end-user log.
 * Results are tallied in the inherited TotalRecords, FailedRecords and SucessRecords counters. The
 * constructor supplies the file name and timestamp that both parse methods read through the base
 * class. The fields chMD, df and strMessage are shared by whichever parse method runs.
 */
using System;
using System.IO;
using System.Collections;
//The below name spaces are added for DB Connections
using GenericDBManipulation;

namespace WebAdminComp
{
    /// <summary>
    /// One instance wraps one uploaded file; the caller picks ParseNSDLData or ParseCDSLData and
    /// reads the counters from the base class afterwards.
    /// </summary>
    public class FileParserDPImport:ParserCSV
    {

        /// <summary>
        /// Used to create a new DataFetcher for each record, so every database call opens its own
        /// connection object.
        /// </summary>
        private string strConnectionString;
        /// <summary>
        /// ParseNSDLData passes the current value straight to ValidateDP, while ParseCDSLData
        /// overwrites it with 'M' or 'D' for each line, so the value left by a CDSL parse carries
        /// into a later NSDL parse on the same instance.
        /// </summary>
        public char chMD = 'D'; //For checking the ValidateDP that whether it is irom File Import or Master 'M'
        /// <summary>
        /// Holds the most recently created DataFetcher; the finally blocks close it if it is still
        /// connected.
        /// </summary>
        private DataFetcher df;
        /// <summary>
        /// Maps the keys USER_ID, HOLDER_NAME and PAN_NO to 1-based column positions in a CDSL
        /// master line; filled by LoadFormatData in ParseCDSLData.
        /// </summary>
        private Hashtable htFileFormatData =null;
        private Hashtable htFileData =null;

        /// <summary>
        /// Receives the validation message that ValidateDP returns, for use in the failure log
        /// lines.
        /// </summary>
        private string strMessage = "";
        /// <summary>
        /// Only stores values; the file is not opened until a parse method runs, and the timestamp
        /// given here tags every log entry written during the import.
        /// </summary>
        public FileParserDPImport(string strConnString, string strFileName, string strTimeStamp)
        {

            strConnectionString = strConnString;
            base.FileName = strFileName;
            base.TimeStamp = strTimeStamp;
        }
        /// <summary>
        /// Reads the file line by line as NSDL fixed-width records. Each valid line is inserted
        /// with stp_InsertClientDpDetailsNSDL, and every outcome is recorded in the base counters
        /// and the end-user log under strUserId.
        /// </summary>
        public void ParseNSDLData(string strDPType, string strDPId, string strDPName, string strUserId, int intExchangeNo)
        {
            
            //To Read File 
            
            string strData;
            
            //strData Variable to Get Content of File
            //strUserId --> Login Id
            //intExchangeNo -->Exchange No
            
            //Variable To select SubFie
            string strSubData = string.Empty;
            //Variables to Store data from SubFiles
            string strBranchCode = string.Empty;
            string strH1Name = string.Empty;
            string strH2Name = string.Empty;
            string strH3Name = string.Empty;
            string strH1PAN = string.Empty;
            string strH2PAN = string.Empty;
            string strH3PAN = string.Empty;
            string strPin = string.Empty;

            //Variables re Required To Manpulate with the Stored Procedure
            int intRowsAffected = 0;
            string strErrorMessage = string.Empty;
            string strSqlCommand = string.Empty;
            int intRetValue = 0;

            // Declared outside the try so the finally block can close the reader even when opening
            // or reading fails.
            StreamReader sr = null;
            try
            {
                // FileMode.Open throws if the file does not exist; the catch below then logs it
                // with an empty holder name and client ID, and no counters change.
                FileStream fs = new FileStream(base.FileName, FileMode.Open);
                sr = new StreamReader(fs);
                // An empty line makes the Substring(0, 1) check below throw, which jumps to the
                // outer catch and ends the whole import.
                while ((strData = sr.ReadLine()) != null)
                {
                    //Validate the First Character in FileName. If it 
                    //is not "0", then it is not a proper NSDL Account.

                    if (strData.Substring(0, 1) != "0")
                    {
                        //there are some problems with the file that has been uploaded.
                        base.FailedRecords = base.FailedRecords + 1;
                        // The first line that does not start with "0" counts as one failure and
                        // stops reading; records already processed stay imported.
                        LogWriter.WriteLogEndUser(base.TimeStamp, "Import NSDL DP Import", "Wrong File Imported. Import Failed", strUserId);
                        break;
                    }
                    else
                    {
                        // Lines of 48 characters or fewer are skipped without touching
                        // TotalRecords or FailedRecords.
                        if (strData.Length > 48)  //Modified to remove index out of bounds for  the 48 length only
                        {
                            // Counts every line that reaches this point, including ones later
                            // rejected by validation or by the procedure.
                            base.TotalRecords = base.TotalRecords + 1;
                            // For any other strDPType the extraction and validation are skipped,
                            // and the procedure below runs with the field variables still holding
                            // their initial empty values.
                            if (strDPType == "NSDL")
                            {
                                strSubData = "";
                                
                                // Padding to 774 keeps every Substring below in range, because the
                                // last PAN field ends at 744 + 30 = 774; the added trailing spaces
                                // are removed by Trim.
                                strSubData = strData.PadRight(774);
                                
                                //Storing Substrings into Variables
                                strBranchCode = strSubData.Substring(15, 8).Trim();

                                // The name is split on single spaces and rejoined to collapse runs
                                // of spaces. For example, "RAM   KUMAR" splits into "RAM", "", "",
                                // "KUMAR". The loop builds " RAM", then "RAM ", then "RAM ", then
                                // "RAM KUMAR". A one-word name keeps a leading space, which later
                                // Trim calls remove.
                                strH1Name = strSubData.Substring(47, 135).Trim();
                                string[] strName1 = strH1Name.Trim().Split(' ');
                                strH1Name = string.Empty;
                                for (int intName1 = 0; intName1 < strName1.Length; intName1++)
                                {
                                    strH1Name = strH1Name.Trim() + " " + strName1[intName1].Trim();
                                }
                                
                                // Second holder name: 45 characters starting at offset 426,
                                // normalized the same way as the first holder.
                                strH2Name = strSubData.Substring(426, 45).Trim();
                                string[] strName2 = strH2Name.Trim().Split(' ');
                                strH2Name = string.Empty;
                                for (int intName2 = 0; intName2 < strName2.Length; intName2++)
                                {
                                    strH2Name = strH2Name.Trim() + " " + strName2[intName2].Trim();
                                }
                                
                                // Third holder name: 45 characters starting at offset 516,
                                // normalized the same way.
                                strH3Name = strSubData.Substring(516, 45).Trim();
                                string[] strName3 = strH3Name.Trim().Split(' ');
                                strH3Name = string.Empty;
                                for (int intName3 = 0; intName3 < strName3.Length; intName3++)
                                {
                                    strH3Name = strH3Name.Trim() + " " + strName3[intName3].Trim();
                                }

                                // Three 30-character PAN fields at 684, 714 and 744. Trimming here
                                // lets the exact 10-character length check in ValidateDP work on
                                // the real value.
                                strH1PAN = strSubData.Substring(684, 30).Trim();
                                strH2PAN = strSubData.Substring(714, 30).Trim();
                                strH3PAN = strSubData.Substring(744, 30).Trim();

                                // Characters 27 to 42 identify the client in every log message and
                                // are sent to the procedure as its tenth argument.
                                strPin = strSubData.Substring(27, 16).Trim();
                                
                                // On failure the record is counted as failed and logged with the
                                // first rule that broke, and continue skips the database call.
                                if (!ValidateDP(strDPType, strBranchCode, strH1Name, strH2Name, strH3Name, strH1PAN, strH2PAN, strH3PAN, chMD, out strMessage))
                                {
                                    //Invalid Data For Client

                                    base.FailedRecords = base.FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseNSDLData", "For First Holder " + strH1Name.Trim() + " with Client ID " + strPin.Trim() + ": " + strMessage.Trim() + ". Import failed.", strUserId);
                                    continue;

                                }
                                

                            }
                            
                            // A new DataFetcher is created for every record that reaches the
                            // insert.
                            df = new DataFetcher(strConnectionString);
                            
                            //Execute Procedure 

                            strSqlCommand = "Exec stp_InsertClientDpDetailsNSDL '" + Utils.ReplaceApostrophe(strDPId.ToUpper().Trim()) + "','" + Utils.ReplaceApostrophe(strDPName.ToUpper().Trim()) + "','" + Utils.ReplaceApostrophe(strBranchCode.Trim()) +
                                "','" + Utils.ReplaceApostrophe(strH1Name.Trim()) + "','" + Utils.ReplaceApostrophe(strH1PAN.ToUpper().Trim()) + "','" + Utils.ReplaceApostrophe(strH2Name.Trim()) + "','" + Utils.ReplaceApostrophe(strH2PAN.ToUpper().Trim()) +
                                "','" + Utils.ReplaceApostrophe(strH3Name.Trim()) + "','" + Utils.ReplaceApostrophe(strH3PAN.ToUpper().Trim()) + "','" + Utils.ReplaceApostrophe(strPin.Trim()) +
                                "','" + Utils.ReplaceApostrophe(strUserId.Trim()) + "'," + intExchangeNo + "," + "''";

                            // The command string embeds each text value after
                            // Utils.ReplaceApostrophe. The DP id, DP name and PANs are
                            // upper-cased, the exchange number is unquoted, and the last argument
                            // is an empty string literal.
                            intRetValue = Convert.ToInt32(df.ExecuteScalar(strSqlCommand, ref intRowsAffected, ref strErrorMessage));


                            // The procedure's scalar return code decides the outcome. The codes 3,
                            // 4, 5, 20, 10 and -1 each count one failure with their own message,
                            // and any other value counts as a success.
                            if (intRetValue==3)                            
                            {
                                //Client with Same DP exists
                                base.FailedRecords = base.FailedRecords + 1;
                                LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseNSDLData", "For First Holder " + strH1Name.Trim() + " with Client ID " + strPin.Trim() + ": This record already exists.", strUserId);
                            }
                            else
                                if (intRetValue==4)
                                {
                                    //Client with Same BenfId exists
                                    base.FailedRecords = base.FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseNSDLData", "For First Holder " + strH1Name.Trim() + " with Client ID " + strPin.Trim() + ": Client Beneficiary Id " + strBranchCode.Trim() + " is already mapped.", strUserId);
                                }
                                else
                                    if (intRetValue==5)
                                    {
                                        //If Already Mapped
                                        base.FailedRecords = base.FailedRecords + 1;
                                        LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseNSDLData", "For First Holder " + strH1Name.Trim() + " with Client ID " + strPin.Trim() + ": Client Beneficiary Id " + strBranchCode.Trim() + " already exist in the system", strUserId);
                                    }
                                    else
                                        if (intRetValue == 20)
                                        {
                                            //If Already Mapped
                                            base.FailedRecords = base.FailedRecords + 1;
                                            LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseNSDLData", "For First Holder " + strH1Name.Trim() + " with Client ID " + strPin.Trim() + ": Client Beneficiary Id " + strBranchCode.Trim() + " already mapped to other user ", strUserId);
                                        }
                                        else if (intRetValue==10)
                                        {
                                            //Client with Same DP exists
                                            base.FailedRecords = base.FailedRecords + 1;
                                            LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseNSDLData", "For First Holder " + strH1Name.Trim() + " with Client ID " + strPin.Trim() + ": Client Beneficiary Id " + strBranchCode.Trim() + " already exist with other DP", strUserId);
                                        }
                                        else
                                            if (intRetValue==-1)
                                            {
                                                //Invalid Data
                                                base.FailedRecords = base.FailedRecords + 1;
                                                LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseNSDLData", "For First Holder " + strH1Name.Trim() + " with Client ID " + strPin.Trim() + ": Error occurred while importing the record.", strUserId);
                                            }
                                            else
                                            {
                                                //Successful Row
                                                base.SucessRecords = base.SucessRecords + 1;
                                            }
                            // Checked separately from the return code, so one line can raise
                            // SucessRecords and FailedRecords, or FailedRecords twice; the
                            // DataFetcher's error text is logged as-is.
                            if (intRowsAffected != 0)
                            {
                                //Imported record count error
                                base.FailedRecords = base.FailedRecords + 1;
                                LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseNSDLData", strErrorMessage, strUserId);
                            }
                        }
                    }
                }
                // Closes on normal completion; the finally block closing it again does no harm,
                // because closing a StreamReader twice is allowed.
                sr.Close();
            }
            catch (Exception excep)
            {
                //Invalid Data

                LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseNSDLData", "For Client " + strH1Name.Trim() + " with Client ID " + strPin.Trim() + ": " + excep.Message, strUserId);
            }
            finally
            {
                // Runs on every exit path; only the DataFetcher held in df at this point is
                // checked and closed.
                if (sr != null)
                    sr.Close();
                if (df != null)
                    if (df.IsConnected)
                        df.CloseConnection();

            }

        }

        /// <summary>
        /// Reads a delimited CDSL file in which a master line starting with "M" supplies client id,
        /// holder name and PAN, and the detail line after it supplies the beneficiary id. Once the
        /// pair is counted in intCount2, the pair is inserted with stp_InsertClientDpDetailsCDSL.
        /// The strXMLPath argument selects the format file that gives the master column positions.
        /// </summary>
        public void ParseCDSLData(string strDPType, string strDPId, string strDPName, string strEnteredBy, string strSeperator, string strXMLPath, int intExchangeNo)
        {

            //To Read File 
            string strData = string.Empty;
            
            //To Get Files Format And Loads it in Hashtable
            
            int intIndex = 0;

            //Variables to Select SubFile And To Store data selected from subfile
            
            string strClientId = string.Empty;
            string strH1Name = string.Empty;
            string strPAN = string.Empty;
            string strBenID = string.Empty;
            
            //Variables re Required To Manpulate with the Stored Procedure

            int intRowsAffected = 0;
            int intRetValue = 0;
            string strSqlCommand = string.Empty;
            string strErrorMessage = string.Empty;
            string strMessages = string.Empty;
            string str = string.Empty;

            StreamReader sr = null;
            try
            {
                // These inherited properties are set before LoadFormatData, which takes no
                // arguments and returns the field-name to column-position table.
                AdminFileFormatName = strXMLPath;
                NodeName = "DPDetails";
                NodeName1 = "DPMaster";
                htFileFormatData = LoadFormatData();

                FileStream fs = new FileStream(base.FileName, FileMode.Open);
                sr = new StreamReader(fs);

               
                string[] strFileData = null;
                // Each character of strSeperator acts as a separator on its own, because
                // String.Split receives them as a char array.
                char[] charSeperator = strSeperator.ToCharArray();
                string strUserId = strEnteredBy;
                // Set to '1' when a master line fails ValidateDP, so the detail line that follows
                // is dropped instead of being paired with it.
                char SETFLAG = '0';

                //intCount2 counts the master and detail rows of a record
                int intCount2 = 0;
                int flag_temp = 0;
                
                #region cdsl_client_import

                // Reading stops when flag_temp reaches 2. Each pass that ends, by a break or at
                // end of file, adds one, and each detail line that passes the beneficiary-id
                // extraction resets it to 0. So a break is followed by another pass that resumes
                // at the next line, and at end of file the extra pass reads nothing.
                for (flag_temp = 0; flag_temp < 2; flag_temp++)
                {
                    while ((strData = sr.ReadLine()) != null)
                    {
                        // A blank line counts one failure, and then the total is adjusted. An odd
                        // total loses one and an even total is halved: 0 becomes 1 then 0, 2
                        // becomes 3 then 2, and 3 becomes 4 then 2.
                        if (strData == "")
                        {
                            base.FailedRecords = base.FailedRecords + 1;
                            LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "Import CDSL DP Import", "All fields are blank in record. Import Failed", strUserId);
                            if (FailedRecords % 2 != 0)
                            {
                                FailedRecords = FailedRecords - 1;
                            }
                            else
                            {
                                FailedRecords = FailedRecords / 2;
                            }
                            continue;
                        }

                        //Validate the Second Character in the line. If it 
                        //is not "|", then it is not a proper CDSL file.
                        if (strData.Substring(1, 1) != "|")
                        {
                            //there are some problems with the file that has been uploaded.
                            base.FailedRecords = base.FailedRecords + 1;
                            // A line whose second character is not "|" counts as a failure, gets
                            // the same odd/even adjustment, and breaks the inner loop. A
                            // one-character line instead makes Substring throw, which ends the
                            // import through the outer catch.
                            LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "Import CDSL DP Import", "Wrong File Imported. Import Failed", strUserId);

                            if (FailedRecords % 2 != 0)
                            {
                                FailedRecords = FailedRecords - 1;
                            }
                            else
                            {
                                FailedRecords = FailedRecords / 2;
                            }
                            break;
                        }
                        else
                        {
                            // Master and detail lines are both counted, so a complete pair adds 2.
                            base.TotalRecords = base.TotalRecords + 1;
                            strFileData = strData.Split(charSeperator);

                            htFileData = new Hashtable();

                            // Positions from the format table are 1-based, hence the "- 1". A
                            // missing key makes ToString throw on null, and a position past the
                            // last field throws as well; either one ends the import through the
                            // outer catch.
                            if (strData.StartsWith("M"))
                            {
                                //USER_ID
                                intIndex = int.Parse(htFileFormatData["USER_ID"].ToString());
                                strClientId = strFileData[intIndex - 1];
                                strClientId = Utils.ReplaceApostrophe(strClientId.Trim());

                                //HOLDER_NAME
                                intIndex = int.Parse(htFileFormatData["HOLDER_NAME"].ToString());
                                strH1Name = strFileData[intIndex - 1];
                                // The apostrophes are replaced before the name is normalized and
                                // stored. That is why the insert command below uses strH1Name,
                                // strClientId and strPAN without calling ReplaceApostrophe again.
                                strH1Name = Utils.ReplaceApostrophe(strH1Name);

                                string[] strName = strH1Name.Trim().Split(' ');

                                strH1Name = string.Empty;

                                for (int intName = 0; intName < strName.Length; intName++)
                                {
                                    strH1Name = strH1Name.Trim() + " " + strName[intName].Trim();
                                }

                                //PAN_NO
                                intIndex = int.Parse(htFileFormatData["PAN_NO"].ToString());
                                strPAN = strFileData[intIndex - 1].Trim();
                                strPAN = Utils.ReplaceApostrophe(strPAN);

                                // The master line makes the count 1; the matching detail line
                                // brings it to 2, which triggers the insert.
                                intCount2 = intCount2 + 1;
                            }
                            else
                                if (!strData.StartsWith("M"))
                                {
                                    // The third field holds the beneficiary value, and a line with
                                    // fewer than three fields throws here, outside the inner try,
                                    // ending the import. Substring(8, 16) keeps characters 8 to
                                    // 23, so a 24-character field yields its last 16 characters. A
                                    // shorter field throws and is caught below as "not provided".
                                    strBenID = (strFileData[2]).Trim();
                                    try
                                    {
                                        if (!string.IsNullOrEmpty(strBenID.Trim()))
                                        {
                                            try
                                            {
                                                strBenID = strBenID.Substring(8, 16);
                                                strBenID = Utils.ReplaceApostrophe(strBenID);
                                            }
                                            catch
                                            {
                                                base.FailedRecords = base.FailedRecords + 1;
                                                LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseCDSLData", "For Holder " + strH1Name.Trim() + " with Client ID " + strClientId.Trim() + ": Client Beneficiary Id is not provided. Import failed.", strUserId);
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            base.FailedRecords = base.FailedRecords + 1;
                                            LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseCDSLData", "For Holder " + strH1Name.Trim() + " with Client ID " + strClientId.Trim() + ": Client Beneficiary Id is not provided. Import failed.", strUserId);
                                            continue;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        //Row Invalid
                                        base.FailedRecords = base.FailedRecords + 1;
                                        LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseCDSLData", "For Holder " + strH1Name.Trim() + " with Client ID " + strClientId.Trim() + ": Either the Client Beneficiary Id is not provided, or does not have 16 characters." +
                                        "Client Beneficiary Id should be preceded with other 8 numeric characters. Import failed.", strUserId);
                                        LogWriter.WriteLog("FileParserDPImport", "ParseCDSLData", ex.Message);
                                        continue;
                                    }
                                    // Resets the outer pass counter; see the rule described at the
                                    // for loop.
                                    flag_temp = 0;
                                    intCount2 = intCount2 + 1;
                                }

                            // Master lines are validated with chMD 'M', which makes every check in
                            // ValidateBeneficiaryId pass. The strBenID passed here is whatever the
                            // previous detail line left, or empty for the first record.
                            if (strData.StartsWith("M"))
                            {
                                strMessage = "";
                                chMD = 'M'; //For importing from file
                                if (!this.ValidateDP(strDPType, strBenID, strH1Name, "", "", strPAN, "", "", chMD, out strMessage))
                                {
                                    //Invalid Set Data
                                    base.FailedRecords = base.FailedRecords + 1;
                                    LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseCDSLData", "For Holder " + strH1Name.Trim() + " with Client ID " + strClientId.Trim() + ": " + strMessage.Trim() + ". Import failed.", strUserId);
                                    // The count already incremented for this master is left as is;
                                    // the next detail line sees SETFLAG and resets it to 0.
                                    SETFLAG = '1';
                                    continue;
                                }

                                else
                                {
                                    SETFLAG = '0';
                                }
                            }
                            else
                                if (!strData.StartsWith("M"))
                                {
                                    strMessage = "";
                                    // Detail lines always use 'D', so the beneficiary id gets the
                                    // blank, character, numeric and length checks below.
                                    chMD = 'D';

                                    if (chMD == 'D')
                                    {
                                        //Validation to fill row if beneficiary Id is wrong
                                        //irrespective of detail or master in case of import
                                        if (!ValidateBeneficiaryId(strDPType, strBenID, strH1Name, chMD, out strMessage))
                                        {
                                            //Invalid Benificiary ID Data
                                            base.FailedRecords = base.FailedRecords + 1;
                                            LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseCDSLData", "For Holder " + strH1Name.Trim() + " with Client ID " + strClientId.Trim() + ": " + strMessage.Trim() + ". Import failed.", strUserId);
                                            continue;
                                        }
                                    }

                                    // Drops the detail line that belongs to a rejected master and
                                    // restarts the pair count, so the next master begins a fresh
                                    // pair.
                                    if (SETFLAG == '1')
                                    {
                                        intCount2 = 0;
                                        continue;
                                    }
                                }

                            
                            // Created for every line that gets this far, even when intCount2 is
                            // not 2 and no command runs.
                            df = new DataFetcher(strConnectionString);

                           
                            //Execute Procedure

                            bool boolRecord = false;
                           
                            // The insert runs only once a master and its detail have both been
                            // counted.
                            if (intCount2 == 2)
                            {
                                // Only the DP id, DP name and entered-by values are escaped here;
                                // the other values were escaped when they were read from the file.
                                strSqlCommand = "Exec stp_InsertClientDpDetailsCDSL '" + Utils.ReplaceApostrophe(strDPId.ToUpper().Trim()) + "', '" + Utils.ReplaceApostrophe(strDPName.ToUpper().Trim()) + "', '" + strBenID.Trim() +
                                "', '" + strH1Name.Trim() + "','" + strPAN.ToUpper().Trim() + "','" + strClientId.Trim() + "','" + Utils.ReplaceApostrophe(strEnteredBy.Trim()) + "'," + intExchangeNo + "," + "''";

                                try
                                {
                                    // The try has no catch, so a failing call still closes the
                                    // connection in finally, but the exception then reaches the
                                    // outer catch and ends the import.
                                    intRetValue = Convert.ToInt32(df.ExecuteScalar(strSqlCommand, ref intRowsAffected, ref strErrorMessage));
                                    intCount2 = 0;
                                }
                                finally
                                {
                                    if (df != null)
                                        if (df.IsConnected)
                                            df.CloseConnection();

                                }
                                // Marks that a command ran for this line; lines that only update
                                // the pair count skip the result handling below.
                                boolRecord = true;

                            }



                            // A non-zero intRowsAffected is treated as a database error. It is
                            // logged to the internal log, not the end-user log, and the return
                            // code is not examined.
                            if (intRowsAffected != 0 && boolRecord == true)
                            {
                                base.FailedRecords = base.FailedRecords + 1;
                                LogWriter.WriteLog("FileParserDPImport.cs", "ParseCDSLData", strErrorMessage);
                            }
                            else
                                if (boolRecord == true)
                                {
                                    // Return codes 3, 4, 5 and -1 each count one failure with
                                    // their own message; any other value counts the pair as one
                                    // success.
                                    if (intRetValue == 3)                                    
                                    {
                                        //Client with Same DP exists
                                        base.FailedRecords = base.FailedRecords + 1;
                                        LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseCDSLData", "For Holder " + strH1Name.Trim() + " with Client ID " + strClientId.Trim() + ": This record already exists.", strUserId);
                                    }
                                    else
                                        if (intRetValue == 4)
                                        {
                                            //Client with Same BenfId exists
                                            base.FailedRecords = base.FailedRecords + 1;
                                            LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseCDSLData", "For Holder " + strH1Name.Trim() + " with Client ID " + strClientId.Trim() + ": Client Beneficiary Id " + strBenID.Trim() + " is already mapped.", strUserId);
                                        }
                                        else
                                            if (intRetValue==5)
                                            {
                                                //If Already Mapped
                                                base.FailedRecords = base.FailedRecords + 1;
                                                LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseCDSLData", "For Holder " + strH1Name.Trim() + " with Client ID " + strClientId.Trim() + ": Client Beneficiary Id " + strBenID.Trim() + " already exist in the system", strUserId);
                                            }
                                            else
                                                if (intRetValue == -1)
                                                {
                                                    //Invalid Data
                                                    base.FailedRecords = base.FailedRecords + 1;
                                                    LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseCDSLData", "For Holder " + strH1Name.Trim() + " with Client ID " + strClientId.Trim() + ": Error occurred while importing the record.", strUserId);
                                                }
                                                else
                                                {
                                                    //Successful Row
                                                    base.SucessRecords = base.SucessRecords + 1;
                                                }
                                    if (intRowsAffected != 0)
                                    {
                                        //Error occurred while inserting into the database
                                        base.FailedRecords = base.FailedRecords + 1;
                                        LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseCDSLData", strErrorMessage, strUserId);
                                    }
                                }
                        }
                    }


                }

                 
                
                #endregion cdsl_client_import
                
                // Closes on normal completion; the finally block closing it again does no harm.
                sr.Close();
            }
                
            
            
            catch (Exception excep)
            {
                //Invalid Data

                LogWriter.WriteLogEndUser(base.TimeStamp.ToString(), "ParseCDSLData", "For Holder " + strH1Name.Trim() + " with Client ID " + strClientId.Trim() + ": " + excep.Message, strEnteredBy);

                
            }
            finally
            {
                // Runs on every exit path and closes only the DataFetcher still held in df.
                if (sr != null)
                    sr.Close();
                if (df != null)
                    if (df.IsConnected)
                        df.CloseConnection();
            }
        }

        //Check for blank
        
        //Check For Data Type numeric and special characters
        //Check for length
        // In NSDL, 2nd and 3rd h1name and pan should be checked to null if not blank

        private bool ValidateBeneficiaryId(string strDPType, string strBenId, string strH1Name, char CH_MD, out string strMsg)
        {
            // Every rule here applies only when CH_MD is 'D'; with 'M' the method always returns
            // true and leaves the message empty. The rules run in order: not blank, no special
            // characters (mode "N"), numeric, then the length rule for the DP type. The first rule
            // that fails sets the message and returns false.
            strMsg = "";
            try
            {
                if (Validation.IsBlank(strBenId.Trim()) && CH_MD == 'D')
                {
                    strMsg = "Please enter Client Beneficiary Id ";
                    return false;
                }


                if (!Validation.ContainSpecialCharacters(strBenId.Trim(), "N") && CH_MD == 'D')
                {
                    strMsg = "Client Beneficiary Id " + strBenId.Trim() + " contains special characters";
                    return false;
                }

                if (!Validation.IsNumeric(strBenId.Trim()) && CH_MD == 'D')
                {
                    strMsg = "Client Beneficiary Id " + strBenId.Trim() + " should be Numeric only";
                    return false;
                }


                string strBenfId = strBenId.Trim();

                
                // NSDL ids must be exactly 8 characters, checked as two rules: for example,
                // "1234567" fails this one and "123456789" fails the next.
                if (strBenfId.Length < 8 && strDPType == "NSDL" && CH_MD == 'D')
                {
                    strMsg = "Client Beneficiary Id " + strBenId.Trim() + " should be equal to 8 characters for NSDL";
                    return false;
                }
                
                if (strBenfId.Length > 8 && strDPType == "NSDL" && CH_MD == 'D')
                {
                    strMsg = "Client Beneficiary Id " + strBenId.Trim() + " should not be greater than 8 characters for NSDL";
                    return false;
                }

                // CDSL ids taken with Substring(8, 16) are 16 characters unless trimming removes
                // spaces, so this rule catches ids padded with spaces. There is no upper limit for
                // CDSL.
                if (strBenfId.Length < 16 && strDPType == "CDSL" && CH_MD == 'D')
                {
                    strMsg = "Client Beneficiary Id " + strBenId.Trim() + " should not be less than 16 characters for CDSL";
                    return false;
                }
                
            }
            catch (Exception excep)
            {
                // On an exception the message stays empty, so the caller's log line shows no
                // reason after the colon.
                LogWriter.WriteLog("frmImportDPClientMaster.cs", "ValidateBeneficiaryId", excep.Message);
                return false;
            }
            return true;

        }
        
        /// <summary>
        /// To Validate the DP Detail And Master File Values
        /// </summary>
        /// <param name="strDPType">DP Type like NSDL or CSDL</param>
        /// <param name="strBenId">DP Benificairy Id</param>
        /// <param name="strH1Name">First Holder's Name</param>
        /// <param name="strH2Name">Second Holder's Name</param>
        /// <param name="strH3Name">Third Holder's Name</param>
        /// <param name="strH1PAN">First Holders PAN Number</param>
        /// <param name="strH2PAN">Seconf Holder's PAN Number</param>
        /// <param name="strH3PAN">Third Holders PAN Number</param>
        /// <param name="CH_MD">M is Master and D is Detail flag. Master data from Detail File</param>
        /// <param name="strMessage">Out Message</param>
        /// <returns>Boolean Value true or false</returns>
        private bool ValidateDP(string strDPType, string strBenId, string strH1Name, string strH2Name, string strH3Name, string strH1PAN, string strH2PAN, string strH3PAN, char CH_MD, out string strMessage)
        {
            // Checks run in a fixed order and stop at the first failure, whose text goes to
            // strMessage. The beneficiary id is checked first, then the first holder's name and
            // PAN, then the second and third holders, and finally the pairwise PAN uniqueness.
            // ParseCDSLData passes empty second and third holder values, so for CDSL only the
            // first holder and the uniqueness checks can fail.
            string strMsg1 = string.Empty;
            strMessage = string.Empty;
            try
            {
                // The beneficiary-id message is passed on trimmed, so the caller's log sees
                // exactly what ValidateBeneficiaryId reported.
                if (!ValidateBeneficiaryId(strDPType, strBenId, strH1Name, CH_MD, out strMsg1))
                {
                    strMessage = strMsg1.Trim();
                    return false;
                }


                //Validate First Holder Data
                if (Validation.IsBlank(strH1Name.Trim()))
                {
                    strMessage = "Please enter First Holder Name";
                    return false;
                }


                // Rejects a name only when the whole name counts as numeric by
                // Validation.IsNumeric; the character check after this applies mode "Y" to names.
                if (Validation.IsNumeric(strH1Name.Trim()))
                {
                    strMessage = "First Holder Name " + strH1Name.Trim() + " should not contains numeric characters";
                    return false;

                }

                if (!Validation.ContainSpecialCharacters(strH1Name.Trim(), "Y"))
                {
                    strMessage = "First Holder Name " + strH1Name.Trim() + " contains invalid characters";
                    return false;
                }

                
                // A first holder PAN is required, while the second and third PANs are required
                // only when that holder's name is present.
                if (Validation.IsBlank(strH1PAN.Trim()))
                {
                    strMessage = "Please enter First holder's PAN no";
                    return false;
                }

                
                
                if (strH1PAN != "")
                {

                    //PAN No Length should be always 10 characters;
                    if (((strH1PAN.Length) != 10))
                    {
                        // The length is measured without trimming, so it relies on both parsers
                        // trimming PANs when they extract them; for example, a 9-character value
                        // fails here.
                        strMessage = "First holder's PAN No " + strH1PAN.Trim() + " should be of 10 characters";
                        return false;
                    }

                    //PAN No ContainSpecialCharacters

                    if (!Validation.ContainSpecialCharacters(strH1PAN.Trim(), ""))
                    {
                        strMessage = "First holder's PAN No " + strH1PAN.Trim() + " contains invalid characters";
                        return false;
                    }

                    if (!Validation.IsAlphaAndNumeric(strH1PAN.Trim()))
                    {
                        strMessage = "First holder's PAN No " + strH1PAN.Trim() + " is not alphanumeric";
                        return false;
                    }

                }

                //Validate Second Holder Data
                if (!Validation.IsBlank(strH2Name.Trim()))
                {

                    // Second holder checks run only when a name is present: no invalid characters,
                    // not numeric, and a PAN must be given.
                    if (!Validation.ContainSpecialCharacters(strH2Name.Trim(), "Y"))
                    {
                        strMessage = "Second Holder Name " + strH2Name.Trim() + " contains invalid characters";
                        return false;
                    }

                    if (Validation.IsNumeric(strH2Name.Trim()))
                    {
                        strMessage = "Second Holder Name " + strH2Name.Trim() + " should not contains numeric characters";
                        return false;
                    }
                    if (Validation.IsBlank(strH2PAN.Trim()))
                    {
                        strMessage = "Please enter Second holder's PAN no";
                        return false;
                    }

                }
                else
                    if (Validation.IsBlank(strH2Name.Trim()) && strH2PAN.Trim() != "")
                    {
                        strMessage = "Please enter 2nd Holder Name";
                        return false;
                    }

                // Any non-empty second holder PAN gets the same 10-character, character-set and
                // alphanumeric checks as the first holder's.
                if (strH2PAN != "")
                {
                    if (((strH2PAN.Length) != 10))
                    {
                        strMessage = "Second holder's PAN No " + strH2PAN.Trim() + " should be of 10 characters";
                        return false;
                    }

                    if (!Validation.ContainSpecialCharacters(strH2PAN.Trim(), ""))
                    {
                        strMessage = "Second holder's PAN No " + strH2PAN.Trim() + " contains invalid characters";
                        return false;
                    }

                    
                    if (!Validation.IsAlphaAndNumeric(strH2PAN.Trim()))
                    {
                        strMessage = "Second holder's PAN No " + strH2PAN.Trim() + " is not alphanumeric";
                        return false;
                    }
                }

                //Validate Third Holder Datat

                if (!Validation.IsBlank(strH3Name.Trim()))
                {
                    if (!Validation.ContainSpecialCharacters(strH3Name.Trim(), "Y"))
                    {
                        strMessage = "Third Holder Name " + strH3Name.Trim() + " contains invalid characters";
                        return false;
                    }

                    if (Validation.IsNumeric(strH3Name.Trim()))
                    {
                        strMessage = "Third Holder Name " + strH3Name.Trim() + " should not contains numeric characters";
                        return false;
                    }
                    
                    if (Validation.IsBlank(strH3PAN.Trim()))
                    {
                        strMessage = "Please enter Third holder's PAN no";
                        return false;
                    }
                }
                else
                    if (Validation.IsBlank(strH3Name.Trim()) && strH3PAN.Trim() != "")
                    {
                        strMessage = "Please enter 3rd Holder Name";
                        return false;
                    }

                // Any non-empty third holder PAN gets the same length and character checks as the
                // other PANs.
                if (strH3PAN != "")
                {
                    if (((strH3PAN.Length) != 10))
                    {
                        strMessage = "Third holder's PAN No " + strH3PAN.Trim() + " should be of 10 characters";
                        return false;
                    }

                    if (!Validation.ContainSpecialCharacters(strH3PAN.Trim(), ""))
                    {
                        strMessage = "Third holder's PAN No " + strH3PAN.Trim() + " contains invalid characters";
                        return false;
                    }

                    
                    if (!Validation.IsAlphaAndNumeric(strH3PAN.Trim()))
                    {
                        strMessage = "Third holder's PAN No " + strH3PAN.Trim() + " is not alphanumeric";
                        return false;
                    }
                }

                //Check For First Holder PAN No and Second Holder PAN No or Third Holder PAN No
                if (strH1PAN.Trim() != "")
                {
                    if (strH1PAN.Trim() == strH2PAN.Trim() && strH2PAN != "")
                    {
                        strMessage = "PAN Nos. for First Holder(" + strH1PAN.Trim() + ") & Second Holder(" + strH2PAN.Trim() + ") cannot be same  ";
                        return false;
                    }
                    if (strH1PAN.Trim() == strH3PAN.Trim() && strH3PAN != "")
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
            }
            catch (Exception excep)
            {
                // An unexpected exception is logged and reported as a failure with an empty
                // message.
                LogWriter.WriteLog("frmImportDPClientMaster.cs", "ValidateDP", excep.Message);
                return false;
            }

            // Reached only when every rule above has passed for all three holders.
            return true;


        }
    }

}
