/*
 * Cleans pipe-delimited exchange files, bulk-loads them into staging tables with the bcp utility,
 * and then runs a stored procedure that processes the staged rows and returns counts and row
 * errors. Each upload method uses the same order: truncate its staging table, rewrite the input
 * file line by line into strModifiedFilePath, build a command with CreateBcpCmd, run it through
 * Interaction.Shell, add the bcp rejects counted by GetBCPFailedErrorCount to the procedure's
 * counts, and fill a GenericResponse. The load and the procedure share the staging tables. The
 * truncate must therefore come before the load, and the load must finish before the procedure
 * runs. The remaining methods return lookup datasets and import a CSV that sets a scheme's update
 * flag row by row.
 */
using System;
using System.IO;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.VisualBasic;
using LORVETRO.GenericBL;
using System.Text;
using System.Text.RegularExpressions;

namespace LORVETRO.MutualFundBL
{
    public partial class SchemeMaster
    {
        //#region Exchange Upload

        //#region Scheme Master

        public GenericResponse UploadExchSchemeMaster(string strFilePath, string strErrLogFile, string strExch, string strModifiedFilePath)
        {
            //#region Variable declaration

            GenericResponse response = new GenericResponse();
            // Loads an NSE or BSE scheme master file. Any strExch other than NSE or BSE leaves
            // strCmd empty, so nothing is loaded and the response is returned untouched.
            string strLine = string.Empty;
            string strCmd = string.Empty;
            // bcp writes rejected rows to this path through its -e option, and
            // GetBCPFailedErrorCount later reads the same path to count them.
            string strErrorFilePath = Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH, strErrLogFile + ".txt");
            int bcpFailedRecCount = 0;
            //#endregion Variable declaration

            if (strExch == "NSE")
            {
                Database DB = DatabaseFactory.CreateDatabase(strConnectionString, true);
                // The staging table is emptied before the input file is opened, so if the open
                // fails the table has already been cleared.
                DB.ExecuteNonQuery("stp_MFTrunc_tbl_MFtmpMasterSchemeNSE");

                // FileMode.Open throws if the source file is missing. The StreamWriter creates or
                // overwrites the cleaned copy that bcp reads.
                FileStream fs1 = new FileStream(strFilePath, FileMode.Open);
                StreamReader sr1 = new StreamReader(fs1);
                StreamWriter sw1 = new StreamWriter(strModifiedFilePath);

                while ((strLine = sr1.ReadLine()) != null)
                {
                    // Only lines with more than three fields, that is at least three pipes, are
                    // kept. A blank line splits into one field and is dropped without being
                    // counted anywhere.
                    if (Convert.ToInt32(strLine.Split('|').Length) > 3)
                    {
                        string strModifiedLine = strLine;

                        // Every match of the configured pattern is replaced with the configured
                        // replacement text before the line is written. An empty pattern setting
                        // skips this step.
                        if (MFConfigManager.MF_MS_WORD_CHAR != string.Empty)
                        {
                            strModifiedLine = Regex.Replace(strModifiedLine, MFConfigManager.MF_MS_WORD_CHAR, MFConfigManager.MF_CHAR_TO_REPLACE);
                        }

                        sw1.WriteLine(strModifiedLine);
                    }
                }
                sr1.Close();
                fs1.Close();
                sw1.Close();

                // NSE lines keep their own field count and are not padded or trimmed. bcp splits
                // fields on the pipe and rows on newline.
                strCmd = CreateBcpCmd("tbl_MFtmpMasterSchemeNSE", strModifiedFilePath, "|", strErrorFilePath);
            }
            else if (strExch == "BSE")
            {
                Database DB = DatabaseFactory.CreateDatabase(strConnectionString, true);
                DB.ExecuteNonQuery("stp_MFTrunc_tbl_MFtmpMasterSchemeBSE");

                FileStream fs1 = new FileStream(strFilePath, FileMode.Open);
                StreamReader sr1 = new StreamReader(fs1);
                StreamWriter sw1 = new StreamWriter(strModifiedFilePath);

                // iLen is declared outside the loop, so after reading it still holds the field
                // count of the last line read. That value picks the destination table below.
                int iLen = 0;
                string strDestTable = "tbl_MFtmpMasterSchemeBSE";
                while ((strLine = sr1.ReadLine()) != null)
                {
                    iLen = Convert.ToInt32(strLine.Split('|').Length);

                    // Lines without a trailing pipe are neither padded nor written. They still
                    // update iLen above.
                    if (strLine.EndsWith("|"))
                    {
                        // A 29-field line (28 pipes, trailing pipe included) gets 13 more pipes,
                        // giving 41 pipes; after the last pipe is cut off below, 40 separators
                        // remain, so the row carries 41 fields.
                        if (iLen == 29)
                        {
                            for (int j = 0; j < 13; j++)
                            {
                                strLine = strLine + "|";
                            }
                        }
                        else if (iLen >= 43)
                        {
                            // Lines with 43 or more fields are padded so that, once the trailing
                            // pipe is removed, they have 46 fields. Example: 43 fields (42 pipes)
                            // gives iEnd 3, so 4 pipes are added, making 46; cutting one leaves 45
                            // separators, or 46 fields. At 47 fields iEnd is -1, the loop adds
                            // nothing, and cutting the last pipe still leaves 46 fields. At 48 or
                            // more fields the line keeps more than 46.
                            int iEnd = 46 - iLen;
                            for (int j = 0; j < iEnd + 1; j++)
                            {
                                strLine = strLine + "|";
                            }
                        }

                        // The trailing pipe is cut so that bcp does not see an extra empty field.
                        // Lines with 30 to 42 fields reach here unpadded and only lose this pipe.
                        string strModifiedLine = strLine.Substring(0, strLine.Length - 1);
                        if (MFConfigManager.MF_MS_WORD_CHAR != string.Empty)
                        {
                            strModifiedLine = Regex.Replace(strModifiedLine, MFConfigManager.MF_MS_WORD_CHAR, MFConfigManager.MF_CHAR_TO_REPLACE);
                        }

                        // A line whose trimmed text starts with "Unique" is not written. The check
                        // runs on the padded line, whose start is unchanged by padding.
                        if (!strLine.Trim().StartsWith("Unique"))
                        {
                            sw1.WriteLine(strModifiedLine);
                        }
                    }
                }
                sr1.Close();
                fs1.Close();
                sw1.Close();

                // The table is chosen once for the whole file from the last line read, not per
                // line. A file whose final line has 43 or more fields goes entirely to the _NEW
                // table, even if earlier lines were 29-field rows.
                if (iLen > 42)
                {
                    strDestTable = "tbl_MFtmpMasterSchemeBSE_NEW";
                }

                strCmd = CreateBcpCmd(strDestTable, strModifiedFilePath, "|", strErrorFilePath);
            }

            // Interaction.Shell runs the command in a hidden window. With wait set and a timeout
            // of -1, it blocks until bcp exits. The procedure step is reached only when a command
            // string was built.
            if (strCmd.Length > 0 && Interaction.Shell(strCmd, AppWinStyle.Hide, true, -1) != -1)
            {
                //#region Get BCP Error Log
                bcpFailedRecCount = GetBCPFailedErrorCount(strErrorFilePath);
                //#endregion Get BCP Error Log

                Database objDb = DatabaseFactory.CreateDatabase(strConnectionString, true);
                DataSet ds = null;
                DbCommand objDBCommand = null;
                if (strExch == "NSE")
                {
                    // CommandTimeout 0 removes the time limit, so the upload procedure can run as
                    // long as it needs. Every upload below sets it the same way.
                    objDBCommand = objDb.GetStoredProcCommand("stp_MFUploadNseSchemeMaster");
                    objDBCommand.CommandTimeout = 0;
                    ds = objDb.ExecuteDataSet(objDBCommand);
                }
                else if (strExch == "BSE")
                {
                    objDBCommand = objDb.GetStoredProcCommand("stp_MFUploadBseSchemeMaster");
                    objDBCommand.CommandTimeout = 0;
                    ds = objDb.ExecuteDataSet(objDBCommand);
                }

                if (ds != null)
                {
                    // The procedure must return both a count table and an error table. With fewer
                    // tables the response keeps its default counts and status.
                    if (ds.Tables.Count > 1)
                    {
                        DataTable dtError = ds.Tables[1];
                        DataTable dtCount = ds.Tables[0];

                        // Rows that bcp rejects never reach the staging table, so they are added
                        // to the total and the failures but not to the successes. Example:
                        // procedure totals of 100, inserted 95 and errors 5, plus 2 bcp rejects,
                        // give TotalRecords 102, SucessRecords 95 and FailedRecords 7.
                        response.TotalRecords = Convert.ToInt32(dtCount.Rows[0]["TotalRecords"]) + bcpFailedRecCount;
                        response.SucessRecords = Convert.ToInt32(dtCount.Rows[0]["InsertedRecords"]);
                        response.FailedRecords = Convert.ToInt32(dtCount.Rows[0]["ErrorRecords"]) + bcpFailedRecCount;

                        // Status is only ever set to false here. When every row succeeds it keeps
                        // whatever default GenericResponse gives it.
                        if (response.SucessRecords != response.TotalRecords)
                        {
                            response.ResponseStatus = false;
                        }

                        // The log is written only when the procedure itself reports errors. If bcp
                        // alone rejected rows, nothing is added here, and those rows appear only
                        // in the bcp error file.
                        if (Convert.ToInt32(dtCount.Rows[0]["ErrorRecords"]) > 0)
                        {
                            StringBuilder strErrLine = new StringBuilder();

                            strErrLine.Append("***********************************************************************\r\n");

                            foreach (DataRow dr in dtError.Rows)
                            {
                                // Each row of the second table becomes one line holding its
                                // UniqueCode, SchemeCode and ErrorMessage columns, under a single
                                // separator line.
                                strErrLine.Append("Token - " + Convert.ToString(dr["UniqueCode"]) + " - Scheme Code - " + Convert.ToString(dr["SchemeCode"]) + " - " + Convert.ToString(dr["ErrorMessage"]) + "\r\n");
                            }
                            ErrorLog.WriteUploadFileLog(strErrLogFile, strErrLine.ToString());
                        }
                    }
                }
            }
            return response;
        }

        //#endregion Scheme Master

        //#region SIP Master

        public GenericResponse UploadSIPMasterBse(string strFilePath, string strErrLogFile, string strExch, string strModifiedFilePath)
        {
            //#region Variable declaration

            GenericResponse response = new GenericResponse();
            // Loads a BSE SIP master file. For any other strExch, strCmd stays empty and an
            // untouched response is returned.
            string strLine = string.Empty;
            string strCmd = string.Empty;
            string strErrorFilePath = Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH, strErrLogFile + ".txt");
            int bcpFailedRecCount = 0;
            //#endregion Variable declaration

            if (strExch == "BSE")
            {
                Database DB = DatabaseFactory.CreateDatabase(strConnectionString, true);
                DB.ExecuteNonQuery("stp_MFTrunctmpSchemeSIPBSE");

                FileStream fs1 = new FileStream(strFilePath, FileMode.Open);
                StreamReader sr1 = new StreamReader(fs1);
                StreamWriter sw1 = new StreamWriter(strModifiedFilePath);

                string strDestTable = "tbl_MFtmpSchemeSIPBSE";
                // blnHeader makes the loop drop exactly the first line of the file, whatever it
                // contains.
                bool blnHeader = true;
                while ((strLine = sr1.ReadLine()) != null)
                {
                    if (blnHeader)
                    {
                        blnHeader = false;
                    }
                    else
                    {

                        // The last character of every data line is removed without checking what
                        // it is.
                        string strModifiedLine = strLine.Substring(0, strLine.Length - 1);
                        if (MFConfigManager.MF_MS_WORD_CHAR != string.Empty)
                        {
                            strModifiedLine = Regex.Replace(strModifiedLine, MFConfigManager.MF_MS_WORD_CHAR, MFConfigManager.MF_CHAR_TO_REPLACE);
                        }

                        sw1.WriteLine(strModifiedLine);
                    }
                }
                sr1.Close();
                fs1.Close();
                sw1.Close();

                strCmd = CreateBcpCmd(strDestTable, strModifiedFilePath, "|", strErrorFilePath);
            }

            if (strCmd.Length > 0 && Interaction.Shell(strCmd, AppWinStyle.Hide, true, -1) != -1)
            {

                //#region Get BCP Error Log
                bcpFailedRecCount = GetBCPFailedErrorCount(strErrorFilePath);
                //#endregion Get BCP Error Log

                Database objDb = DatabaseFactory.CreateDatabase(strConnectionString, true);
                DataSet ds = null;
                DbCommand objDBCommand = null;
                if (strExch == "BSE")
                {
                    objDBCommand = objDb.GetStoredProcCommand("stp_MFUploadBseSIPMaster");
                    objDBCommand.CommandTimeout = 0;
                    ds = objDb.ExecuteDataSet(objDBCommand);
                    if (ds != null)
                    {
                        // Only totals and successes are filled. FailedRecords and ResponseStatus
                        // keep their defaults, and no row errors are logged. Example: 50 total, 48
                        // inserted and 1 bcp reject give TotalRecords 51 and SucessRecords 48.
                        if (ds.Tables.Count > 0)
                        {
                            DataTable dtCount = ds.Tables[0];
                            response.TotalRecords = Convert.ToInt32(dtCount.Rows[0]["TotalRecords"]) + bcpFailedRecCount;
                            response.SucessRecords = Convert.ToInt32(dtCount.Rows[0]["InsertedRecords"]);
                        }
                    }
                }
            }
            return response;
        }

        //#endregion SIP Master

        //#region SIP Cancellation Report

        public GenericResponse UploadCancReportBSEXSIP(string strFilePath, string strErrLogFile, string strExch, string strModifiedFilePath)
        {
            //#region Variable declaration

            GenericResponse response = new GenericResponse();
            // Loads a BSE SIP cancellation report. The truncate, file rewrite and bcp load run for
            // any strExch, and only the procedure call is limited to BSE. For other values the
            // staging table is loaded, but the response keeps its defaults.
            string strLine = string.Empty;
            string strCmd = string.Empty;
            string strErrorFilePath = Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH, strErrLogFile + ".txt");
            int bcpFailedRecCount = 0;
            //#endregion Variable declaration

            Database DB1 = DatabaseFactory.CreateDatabase(strConnectionString, true);
            DB1.ExecuteNonQuery("stp_MFTrunctblMFtmpCancReportBSEXSIP");

            FileStream fs1 = new FileStream(strFilePath, FileMode.Open);
            StreamReader sr1 = new StreamReader(fs1);
            StreamWriter sw1 = new StreamWriter(strModifiedFilePath);

            string strDestTable = "tbl_MFtempSIPCancellationBSE";
            while ((strLine = sr1.ReadLine()) != null)
            {
                // No header line is skipped. Every line, including the first, loses its last
                // character.
                string strModifiedLine = strLine.Substring(0, strLine.Length - 1);
                if (MFConfigManager.MF_MS_WORD_CHAR != string.Empty)
                {
                    strModifiedLine = Regex.Replace(strModifiedLine, MFConfigManager.MF_MS_WORD_CHAR, MFConfigManager.MF_CHAR_TO_REPLACE);
                }

                sw1.WriteLine(strModifiedLine);
            }
            sr1.Close();
            fs1.Close();
            sw1.Close();

            strCmd = CreateBcpCmd(strDestTable, strModifiedFilePath, "|", strErrorFilePath);

            if (strCmd.Length > 0 && Interaction.Shell(strCmd, AppWinStyle.Hide, true, -1) != -1)
            {

                //#region Get BCP Error Log
                bcpFailedRecCount = GetBCPFailedErrorCount(strErrorFilePath);
                //#endregion Get BCP Error Log

                Database objDb = DatabaseFactory.CreateDatabase(strConnectionString, true);
                DataSet ds = null;
                DbCommand objDBCommand = null;
                if (strExch == "BSE")
                {
                    objDBCommand = objDb.GetStoredProcCommand("stp_MFUploadBSESIPCancellationReport");
                    objDBCommand.CommandTimeout = 0;
                    ds = objDb.ExecuteDataSet(objDBCommand);
                }
                if (ds != null)
                {
                    // Counts and error lines are built as for the scheme master. bcp rejects are
                    // added to the total and the failures, and status turns false when successes
                    // fall short of the total.
                    if (ds.Tables.Count > 1)
                    {
                        DataTable dtError = ds.Tables[1];
                        DataTable dtCount = ds.Tables[0];

                        response.TotalRecords = Convert.ToInt32(dtCount.Rows[0]["TotalRecords"]) + bcpFailedRecCount;
                        response.SucessRecords = Convert.ToInt32(dtCount.Rows[0]["InsertedRecords"]);
                        response.FailedRecords = Convert.ToInt32(dtCount.Rows[0]["ErrorRecords"]) + bcpFailedRecCount;

                        if (response.SucessRecords != response.TotalRecords)
                        {
                            response.ResponseStatus = false;
                        }

                        if (Convert.ToInt32(dtCount.Rows[0]["ErrorRecords"]) > 0)
                        {
                            StringBuilder strErrLine = new StringBuilder();

                            strErrLine.Append("***********************************************************************\r\n");

                            foreach (DataRow dr in dtError.Rows)
                            {
                                strErrLine.Append("Token - " + Convert.ToString(dr["UniqueCode"]) + " - Scheme Code - " + Convert.ToString(dr["SchemeCode"]) + " - " + Convert.ToString(dr["ErrorMessage"]) + "\r\n");
                            }
                            ErrorLog.WriteUploadFileLog(strErrLogFile, strErrLine.ToString());
                        }
                    }
                }
            }
            return response;
        }

        //#endregion SIP Cancellation Report

        //#region BSE Mandate File

        public GenericResponse UploadBSEMandateFile(string strFilePath, string strErrLogFile, string strExch, string strModifiedFilePath)
        {
            //#region Variable declaration

            GenericResponse response = new GenericResponse();
            // Loads a BSE mandate file after dropping its first line. Input for any exchange other
            // than BSE returns an untouched response.
            string strLine = string.Empty;
            string strCmd = string.Empty;
            string strErrorFilePath = Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH, strErrLogFile + ".txt");
            int bcpFailedRecCount = 0;
            //#endregion Variable declaration

            if (strExch == "BSE")
            {
                Database DB = DatabaseFactory.CreateDatabase(strConnectionString, true);
                DB.ExecuteNonQuery("stp_MFTrunctmpBSEMandate");

                FileStream fs1 = new FileStream(strFilePath, FileMode.Open);
                StreamReader sr1 = new StreamReader(fs1);
                StreamWriter sw1 = new StreamWriter(strModifiedFilePath);

                string strDestTable = "tbl_MFtmpBSEMandate";
                bool blnHeader = true;
                while ((strLine = sr1.ReadLine()) != null)
                {
                    if (blnHeader)
                    {
                        blnHeader = false;
                    }
                    else
                    {

                        // A substring over the full length keeps the whole line, so no trailing
                        // character is removed here, unlike the SIP master.
                        string strModifiedLine = strLine.Substring(0, strLine.Length);
                        if (MFConfigManager.MF_MS_WORD_CHAR != string.Empty)
                        {
                            strModifiedLine = Regex.Replace(strModifiedLine, MFConfigManager.MF_MS_WORD_CHAR, MFConfigManager.MF_CHAR_TO_REPLACE);
                        }

                        sw1.WriteLine(strModifiedLine);
                    }
                }
                sr1.Close();
                fs1.Close();
                sw1.Close();

                strCmd = CreateBcpCmd(strDestTable, strModifiedFilePath, "|", strErrorFilePath);
            }

            if (strCmd.Length > 0 && Interaction.Shell(strCmd, AppWinStyle.Hide, true, -1) != -1)
            {

                //#region Get BCP Error Log
                bcpFailedRecCount = GetBCPFailedErrorCount(strErrorFilePath);
                //#endregion Get BCP Error Log

                Database objDb = DatabaseFactory.CreateDatabase(strConnectionString, true);
                DataSet ds = null;
                DbCommand objDBCommand = null;
                if (strExch == "BSE")
                {
                    objDBCommand = objDb.GetStoredProcCommand("stp_MFUploadBSEMandate");
                    objDBCommand.CommandTimeout = 0;
                    ds = objDb.ExecuteDataSet(objDBCommand);
                }
                if (ds != null)
                {
                    // Table 0 is read without a table-count check, and no error table is read, so
                    // no row errors are logged for mandates.
                    DataTable dtCount = ds.Tables[0];
                    response.TotalRecords = Convert.ToInt32(dtCount.Rows[0]["TotalRecords"]) + bcpFailedRecCount;
                    response.SucessRecords = Convert.ToInt32(dtCount.Rows[0]["InsertedRecords"]);
                    response.FailedRecords = Convert.ToInt32(dtCount.Rows[0]["ErrorRecords"]) + bcpFailedRecCount;
                    if (response.SucessRecords != response.TotalRecords)
                    {
                        response.ResponseStatus = false;
                    }
                }
            }
            return response;
        }

        //#endregion BSE Mandate File

        //#region BSE SIP Provisional File

        public GenericResponse UploadBSESIPProvisionalFile(string strFilePath, string strErrLogFile, string strExch, string strModifiedFilePath)
        {
            //#region Variable declaration

            GenericResponse response = new GenericResponse();
            // Loads a BSE SIP provisional file with every line kept whole, the first line
            // included.
            string strLine = string.Empty;
            string strCmd = string.Empty;
            string strErrorFilePath = Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH, strErrLogFile + ".txt");
            int bcpFailedRecCount = 0;
            //#endregion Variable declaration

            if (strExch == "BSE")
            {
                Database DB = DatabaseFactory.CreateDatabase(strConnectionString, true);
                DB.ExecuteNonQuery("stp_MFTrunctmpSchemeBSESIPProv");

                FileStream fs1 = new FileStream(strFilePath, FileMode.Open);
                StreamReader sr1 = new StreamReader(fs1);
                StreamWriter sw1 = new StreamWriter(strModifiedFilePath);

                string strDestTable = "tbl_MFtmpSchemeBSESIPProv";
                while ((strLine = sr1.ReadLine()) != null)
                {
                    string strModifiedLine = strLine.Substring(0, strLine.Length);
                    if (MFConfigManager.MF_MS_WORD_CHAR != string.Empty)
                    {
                        strModifiedLine = Regex.Replace(strModifiedLine, MFConfigManager.MF_MS_WORD_CHAR, MFConfigManager.MF_CHAR_TO_REPLACE);
                    }

                    sw1.WriteLine(strModifiedLine);
                }
                sr1.Close();
                fs1.Close();
                sw1.Close();

                strCmd = CreateBcpCmd(strDestTable, strModifiedFilePath, "|", strErrorFilePath);
            }

            if (strCmd.Length > 0 && Interaction.Shell(strCmd, AppWinStyle.Hide, true, -1) != -1)
            {

                //#region Get BCP Error Log
                bcpFailedRecCount = GetBCPFailedErrorCount(strErrorFilePath);
                //#endregion Get BCP Error Log

                Database objDb = DatabaseFactory.CreateDatabase(strConnectionString, true);
                DataSet ds = null;
                DbCommand objDBCommand = null;
                if (strExch == "BSE")
                {
                    objDBCommand = objDb.GetStoredProcCommand("stp_MFUploadBSESIPPROV");
                    objDBCommand.CommandTimeout = 0;
                    ds = objDb.ExecuteDataSet(objDBCommand);
                }
                if (ds != null)
                {
                    // Both tables are read without checking the table count. The code relies on
                    // the procedure returning the count table first and the error table second.
                    DataTable dtCount = ds.Tables[0];
                    DataTable dtError = ds.Tables[1];
                    response.TotalRecords = Convert.ToInt32(dtCount.Rows[0]["TotalRecords"]) + bcpFailedRecCount;
                    response.SucessRecords = Convert.ToInt32(dtCount.Rows[0]["InsertedRecords"]);
                    response.FailedRecords = Convert.ToInt32(dtCount.Rows[0]["ErrorRecords"]) + bcpFailedRecCount;

                    if (response.SucessRecords != response.TotalRecords)
                    {
                        response.ResponseStatus = false;
                    }

                    if (Convert.ToInt32(dtCount.Rows[0]["ErrorRecords"]) > 0)
                    {
                        StringBuilder strErrLine = new StringBuilder();

                        strErrLine.Append("***********************************************************************\r\n");

                        foreach (DataRow dr in dtError.Rows)
                        {
                            // Each error row contributes only its ErrorMessage column, with no
                            // token or scheme code.
                            strErrLine.Append(Convert.ToString(dr["ErrorMessage"]) + "\r\n");
                        }
                        ErrorLog.WriteUploadFileLog(strErrLogFile, strErrLine.ToString());
                    }
                }
            }
            return response;
        }

        //#endregion BSE SIP Provisional File

        //#region BSE SIP Registration File

        public GenericResponse UploadBSESIPRegistrationFile(string strFilePath, string strErrLogFile, string strExch, string strModifiedFilePath)
        {
            //#region Variable declaration

            GenericResponse response = new GenericResponse();
            // Follows the same steps as the provisional upload with its own staging table and
            // procedure: no header skip, whole lines, two result tables read without a count
            // check, and log lines holding only ErrorMessage.
            string strLine = string.Empty;
            string strCmd = string.Empty;
            string strErrorFilePath = Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH, strErrLogFile + ".txt");
            int bcpFailedRecCount = 0;
            //#endregion Variable declaration

            if (strExch == "BSE")
            {
                Database DB = DatabaseFactory.CreateDatabase(strConnectionString, true);
                DB.ExecuteNonQuery("stp_MFTrunctmpBSESIPRegistration");

                FileStream fs1 = new FileStream(strFilePath, FileMode.Open);
                StreamReader sr1 = new StreamReader(fs1);
                StreamWriter sw1 = new StreamWriter(strModifiedFilePath);

                string strDestTable = "tbl_MFtempSIPRegistrationBSE";
                while ((strLine = sr1.ReadLine()) != null)
                {
                    string strModifiedLine = strLine.Substring(0, strLine.Length);
                    if (MFConfigManager.MF_MS_WORD_CHAR != string.Empty)
                    {
                        strModifiedLine = Regex.Replace(strModifiedLine, MFConfigManager.MF_MS_WORD_CHAR, MFConfigManager.MF_CHAR_TO_REPLACE);
                    }

                    sw1.WriteLine(strModifiedLine);
                }
                sr1.Close();
                fs1.Close();
                sw1.Close();

                strCmd = CreateBcpCmd(strDestTable, strModifiedFilePath, "|", strErrorFilePath);
            }

            if (strCmd.Length > 0 && Interaction.Shell(strCmd, AppWinStyle.Hide, true, -1) != -1)
            {

                //#region Get BCP Error Log
                bcpFailedRecCount = GetBCPFailedErrorCount(strErrorFilePath);
                //#endregion Get BCP Error Log

                Database objDb = DatabaseFactory.CreateDatabase(strConnectionString, true);
                DataSet ds = null;
                DbCommand objDBCommand = null;
                if (strExch == "BSE")
                {
                    objDBCommand = objDb.GetStoredProcCommand("stp_MFUploadBSESIPRegisReport");
                    objDBCommand.CommandTimeout = 0;
                    ds = objDb.ExecuteDataSet(objDBCommand);
                }
                if (ds != null)
                {
                    DataTable dtCount = ds.Tables[0];
                    DataTable dtError = ds.Tables[1];
                    response.TotalRecords = Convert.ToInt32(dtCount.Rows[0]["TotalRecords"]) + bcpFailedRecCount;
                    response.SucessRecords = Convert.ToInt32(dtCount.Rows[0]["InsertedRecords"]);
                    response.FailedRecords = Convert.ToInt32(dtCount.Rows[0]["ErrorRecords"]) + bcpFailedRecCount;

                    if (response.SucessRecords != response.TotalRecords)
                    {
                        response.ResponseStatus = false;
                    }

                    if (Convert.ToInt32(dtCount.Rows[0]["ErrorRecords"]) > 0)
                    {
                        StringBuilder strErrLine = new StringBuilder();

                        strErrLine.Append("***********************************************************************\r\n");

                        foreach (DataRow dr in dtError.Rows)
                        {
                            strErrLine.Append(Convert.ToString(dr["ErrorMessage"]) + "\r\n");
                        }
                        ErrorLog.WriteUploadFileLog(strErrLogFile, strErrLine.ToString());
                    }
                }
            }
            return response;
        }

        //#endregion BSE SIP Registration File

        //#region Get BCP Error Log

        public int GetBCPFailedErrorCount(string strErrorFilePath)
        {
            // Counts the lines of a bcp error file that begin with "#@" once trimmed, taking each
            // such line as one rejected row, and ignores every other line. A missing file gives 0.
            int bcpErrCount = 0;
            if (File.Exists(strErrorFilePath))
            {
                string strLine = string.Empty;
                FileStream fs1 = new FileStream(strErrorFilePath, FileMode.Open);
                StreamReader sr1 = new StreamReader(fs1);
                while ((strLine = sr1.ReadLine()) != null)
                {
                    if (strLine.Trim().StartsWith("#@"))
                    {
                        bcpErrCount++;
                    }
                }
                sr1.Close();
                fs1.Close();

            }
            return bcpErrCount;
        }

        //#endregion Get BCP Error Log

        //#region Create BCP command

        public string CreateBcpCmd(string strDestTbl, string strFilePath, string strFieldTerm, string strErrorLogPath, bool IsDpUpload = false)
        {
            // Builds a bcp import command from strConnectionString. If the string has four or
            // fewer ';' segments, the empty string is returned, and callers then skip both the
            // load and the procedure.
            string strBcpCmd = string.Empty;

            string[] stringSeparators = null;

            if (strConnectionString.Length > 0)
            {
                stringSeparators = strConnectionString.Split(Convert.ToChar(";"));
            }

            if (stringSeparators.Length > 3)
            {
                string strServerName = string.Empty;
                string strDatabaseName = string.Empty;
                string strUserName = string.Empty;
                string strPassowrd = string.Empty;

                // The first four segments are read by position, not by key, as server, database,
                // user and password. Each value is the text between the first and second '=' in
                // its segment, so a value that contains '=' is cut there. Example:
                // "Server=srv;Database=mf;User ID=u;Password=p" yields srv, mf, u and p.
                strServerName = (stringSeparators[0].Split('='))[1];
                strDatabaseName = (stringSeparators[1].Split('='))[1];
                strUserName = (stringSeparators[2].Split('='))[1];
                strPassowrd = (stringSeparators[3].Split('='))[1];

                // The database..table form uses the default schema of the destination table.
                // Example: table T, file f.txt and terminator '|' give bcp mf..T in "f.txt" -Uu
                // -Pp -Ssrv -c -e "err.txt" -r"\n" -t"|" -b5000.
                strBcpCmd = "bcp " + strDatabaseName + ".." + strDestTbl + " ";
                strBcpCmd = strBcpCmd + "in ";
                strBcpCmd = strBcpCmd + "\"" + strFilePath + "\" ";
                strBcpCmd = strBcpCmd + "-U" + strUserName + " ";
                strBcpCmd = strBcpCmd + "-P" + strPassowrd + " ";
                strBcpCmd = strBcpCmd + "-S" + strServerName + " ";
                // For DP uploads, -F2 starts the load at the second row of the file, and -m1 sets
                // the maximum error count to one.
                if (IsDpUpload)
                {
                    strBcpCmd = strBcpCmd + "-F2 ";
                    strBcpCmd = strBcpCmd + "-m1 ";
                }
                // -c loads character data and -e names the reject file. -r sets newline as the row
                // terminator and -t sets the field terminator. -b5000 commits every 5000 rows as a
                // separate batch, so a later failure can leave earlier batches loaded.
                strBcpCmd = strBcpCmd + "-c ";
                strBcpCmd = strBcpCmd + "-e ";
                strBcpCmd = strBcpCmd + "\"" + strErrorLogPath + "\" ";
                strBcpCmd = strBcpCmd + "-r\"\\n\" ";
                strBcpCmd = strBcpCmd + "-t\"" + strFieldTerm + "\" ";
                strBcpCmd = strBcpCmd + "-b5000";
            }
            return strBcpCmd;
        }

        //#endregion Create BCP command

        //#endregion Exchange Upload

        //#region Transfer In

        public static GenericResponse GetTransferInSchemeList(string strMFConnectionString, string strAMCCode)
        {
            // Runs the masters-details procedure with the fixed first argument 2 and the AMC code,
            // passing values by position. The dataset is returned as it comes back, and status is
            // set false only when it is null.
            GenericResponse response = new GenericResponse();
            Database DB = DatabaseFactory.CreateDatabase(strMFConnectionString, true);

            response.ResponseDataset = DB.ExecuteDataSet("stp_MFGetMastersDetails", 2, strAMCCode);

            if (response.ResponseDataset == null)
            {
                response.ResponseStatus = false;
            }
            return response;
        }

        //#endregion Transfer In

        //#region Get AMC Scheme Bank Details

        public static GenericResponse GetAMCSchemeBankDetails(string strAMCCode, string strType, int iIndicator, string strMFConnectionString)
        {
            // Returns the first table of the procedure's result as ResponseObject with status
            // true. A null dataset, or one with no tables, sets status false and leaves
            // ResponseObject unset.
            GenericResponse response = new GenericResponse();
            Database DB = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            DataSet ds = DB.ExecuteDataSet("stp_MFGetAMCSchemeBankDetails", strAMCCode, strType, iIndicator);
            if (ds == null)
            {
                response.ResponseStatus = false;
            }
            else if (ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                response.ResponseStatus = true;
                response.ResponseObject = dt;
            }
            else
            {
                response.ResponseStatus = false;
            }
            return response;
        }

        //#endregion Get AMC Scheme Bank Details

        //#region Scheme UpdateEnabled

        public GenericResponse ImportSchemeUpdateEnabled(string strFileName, string strNodeName, string strMFFormatFile, string strTimeStamp, string strMFConnectionString)
        {
            // Reads a CSV of AMC, scheme, option, RTA and update-flag columns. Each valid row's
            // flag is set through a stored procedure one row at a time, and each rejected row's
            // reasons are written to the upload log named by strTimeStamp.
            GenericResponse response = new GenericResponse();
            StreamReader sr1 = new StreamReader(new FileStream(strFileName, FileMode.Open));
            string strLine;
            string[] strArrCell = null;

            string strAMCCode = string.Empty;
            string strSchemeCode = string.Empty;
            string strOptionCode = string.Empty;
            string strRTA = string.Empty;
            string strUpdateEnabled = string.Empty;

            int iRecordCnt = 0;
            int iFailedCnt = 0;
            int iSucessRecords = 0;
            bool blnFlag = true;

            StringBuilder strErrLine = new StringBuilder();
            // A heading line with the current time as HH:mm:ss is written to the log before any
            // row is read, so it appears even when every row succeeds.
            strErrLine.Append(System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") + ":" + System.DateTime.Now.Second.ToString("00") + " : ");
            strErrLine.Append("IMPORT FAILED FOR - IMPORT UPDATE ENABLED");
            ErrorLog.WriteUploadFileLog(strTimeStamp, strErrLine.ToString());

            bool blnHeaderFound = false;
            bool blnErrStatus = false;
            StringBuilder strImportReport = null;
            // Each row gets a fresh report builder and validity flag, so messages never carry over
            // from one row to the next.
            while ((strLine = sr1.ReadLine()) != null)
            {
                try
                {
                    blnFlag = true;
                    strImportReport = new StringBuilder();
                    // The row number is taken before iRecordCnt is incremented. The first data row
                    // after the header is therefore reported as row 2 and the second as row 3.
                    strImportReport.Append("\r\n====== FOR ROW : " + (iRecordCnt + 2) + " ========");
                    strArrCell = MFCommonMethods.SplitCsv(strLine);


                    // The first line must split into exactly five cells, and it is then skipped as
                    // the header without checking its text. Any other cell count logs an
                    // invalid-file message, sets blnErrStatus and stops reading the file.
                    if (!blnHeaderFound)
                    {
                        if (strArrCell.Length != 5)
                        {
                            strImportReport.Append("\r\n - Please select a valid file to import");
                            ErrorLog.WriteUploadFileLog(strTimeStamp, strImportReport.ToString());
                            blnErrStatus = true;
                            break;
                        }
                        else
                        {
                            blnHeaderFound = true;
                            continue;
                        }
                    }

                    // Only data rows are counted; the header is excluded. A row with fewer than
                    // five cells throws on the indexing below and is counted as failed in the
                    // catch.
                    iRecordCnt++;

                    strAMCCode = strArrCell[0].Trim();
                    strSchemeCode = strArrCell[1].Trim().ToUpper();
                    strOptionCode = strArrCell[2].Trim();
                    strRTA = strArrCell[3].Trim();
                    strUpdateEnabled = strArrCell[4].Trim();

                    // Every check runs before the row is rejected, so one row's report can list
                    // several messages.
                    string strValidateAMCMsg = AMCMaster.ValdiateAMCCode(strAMCCode);
                    if (strValidateAMCMsg.Length != 0)
                    {
                        strImportReport.Append(strValidateAMCMsg);
                        blnFlag = false;
                    }



                    // The scheme code is upper-cased and trimmed before the length check, and it
                    // must be 1 to 5 characters long.
                    if (strSchemeCode.Length == 0)
                    {
                        strImportReport.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF272"));
                        blnFlag = false;
                    }
                    else if (strSchemeCode.Length > 5)
                    {
                        strImportReport.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF273"));
                        blnFlag = false;
                    }

                    string strValidateOptionMsg = OptionMaster.ValdiateOptionCode(strOptionCode);
                    if (strValidateOptionMsg.Length != 0)
                    {
                        strImportReport.Append(strValidateOptionMsg);
                        blnFlag = false;
                    }

                    // The flag must be exactly "ON" or "OFF" after trimming. The comparison is
                    // case-sensitive, so "on" is rejected with WAMF503.
                    if (string.IsNullOrEmpty(strUpdateEnabled))
                    {
                        blnFlag = false;
                        strImportReport.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF502"));
                    }
                    else if (strUpdateEnabled != "ON" && strUpdateEnabled != "OFF")
                    {
                        blnFlag = false;
                        strImportReport.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF503"));
                    }

                    // An invalid row is logged and counted as failed without touching the
                    // database.
                    if (!blnFlag)
                    {
                        ErrorLog.WriteUploadFileLog(strTimeStamp, strImportReport.ToString());
                        iFailedCnt++;
                        continue;
                    }

                    // After validation the flag can only be ON or OFF, so the else branch maps OFF
                    // to "0".
                    if (strUpdateEnabled == "ON")
                    {
                        strUpdateEnabled = "1";
                    }
                    else
                    {
                        strUpdateEnabled = "0";
                    }

                    Database DB = DatabaseFactory.CreateDatabase(strMFConnectionString, true);

                    // The procedure's scalar decides the outcome: -1 logs a not-found message and
                    // counts a failure, and 0 counts a success. Any other value counts as neither,
                    // which still makes the final status false through the mismatch check.
                    int Result = Convert.ToInt32(DB.ExecuteScalar("stp_MFSchemeUpdateEnabled", strAMCCode, strSchemeCode, strOptionCode, strUpdateEnabled));
                    if (Result == -1)
                    {
                        iFailedCnt++;
                        strImportReport.Append("\r\nScheme code not found for selected combination in Scheme Master");
                        ErrorLog.WriteUploadFileLog(strTimeStamp, strImportReport.ToString());
                    }
                    if (Result == 0)
                    {
                        iSucessRecords++;
                    }

                }
                catch (System.Exception ex)
                {
                    // An exception in any row is logged with its stack trace and reported with
                    // message WAMF64 under that row's heading. The row is counted as failed, and
                    // reading continues with the next line.
                    ErrorLog.WriteLog("SchemeMaster.cs", "ImportSchemeUpdateEnabled", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    strImportReport.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                    ErrorLog.WriteUploadFileLog(strTimeStamp, strImportReport.ToString());
                    iFailedCnt++;
                    continue;
                }
            }

            // A mismatch between successes and data rows sets status false. An invalid header
            // leaves both counts at 0, so blnErrStatus is needed to report that case. An empty
            // file passes both checks and keeps the default status.
            if (iSucessRecords != iRecordCnt)
            {
                response.ResponseStatus = false;
            }

            if (blnErrStatus)
            {
                response.ResponseStatus = false;
            }

            // Example: 10 data rows, of which 7 return 0, 2 fail validation and 1 returns -1, give
            // TotalRecords 10, SucessRecords 7, FailedRecords 3 and status false.
            response.TotalRecords = iRecordCnt;
            response.SucessRecords = iSucessRecords;
            response.FailedRecords = iFailedCnt;

            sr1.Close();
            sr1.Dispose();
            return response;
        }



        public static GenericResponse GetSchemeUpdateEnabledReport(string strAMCCode, string strFlag, string strSchemeName, string strMFConnectionString)
        {
            // Runs the report procedure with the AMC code, flag and scheme name passed by
            // position, and returns its first table in ResponseObject with status true. A null
            // dataset, or one with no tables, gives status false.
            GenericResponse response = new GenericResponse();
            Database DB = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            DataSet ds = DB.ExecuteDataSet("stp_MFGetSchemeUpdateEnabledReport", strAMCCode, strFlag, strSchemeName);
            if (ds == null)
            {
                response.ResponseStatus = false;
            }
            else if (ds.Tables.Count > 0)
            {
                DataTable dt = ds.Tables[0];
                response.ResponseStatus = true;
                response.ResponseObject = dt;
            }
            else
            {
                response.ResponseStatus = false;
            }
            return response;
        }
        //#endregion Scheme UpdateEnabled
    }
}
