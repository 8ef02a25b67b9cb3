/*
 * Runs the scheduled NSE mutual fund file jobs. It builds a folder tree under the configured
 * scheduler root, imports whatever .txt files are waiting in each drop folder, and writes pending
 * transactions to an export file. Scheme master and NAV files are handed whole to SchemeMaster and
 * NAVDetails. The redemption, allotment and transaction-response imports parse the lines
 * themselves, set aside rows whose fields are longer than the limits from dtUploadColumns, and
 * pass the rest on, either by bulk copy plus a stored procedure or by rejecting each order through
 * TransactionDetails. Each file is handled on its own: counts are merged, the file is moved into a
 * dated Success or Failed folder, and a summary mail goes out.
 */
#region References

using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using LORVETRO.GenericBL;
using LORVETRO.UserBL;
using Microsoft.Practices.EnterpriseLibrary.Data;


#endregion

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// The public methods are static and do not depend on one another; an instance only carries the
    /// connection string given to the constructor. State shared between calls lives only in
    /// configuration values and in the folders on disk.
    /// </summary>
    public class ScheduleNSE
    {
        #region Members

        /// <summary>
        /// Connection string kept by the constructor. The static methods below take their
        /// connection string as a parameter rather than reading this field.
        /// </summary>
        private string strConnection = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Keeps strConnString exactly as passed, with no check for null or empty.
        /// </summary>
        public ScheduleNSE(string strConnString)
        {
            strConnection = strConnString;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method to Initially Create the Reqd. Folders , if not already Created
        /// </summary>
        public static void CreateNSEFolder()
        {
            // Any exception, such as an invalid root path or a permissions error, is logged and
            // swallowed, so the caller gets no signal. Folders created before the failure stay in
            // place.
            try
            {
                #region General File Uploading || Downloading Directory Structure
                string strMFSchedulerRootFolder = string.Empty;
                string strNSEFolder = string.Empty;
                string strSchemeFolder = string.Empty;
                string strTranResDownloadFolder = string.Empty;
                string strRedeemRejectFolder = string.Empty;
                string strNAVFolder = string.Empty;
                string strRedeemSuccessFolder = string.Empty;
                string strAllotmentRejFolder = string.Empty;
                string strAllotmentSucessFolder = string.Empty;


                // Makes sure exactly one separator sits between the root and "NSE". For example, a
                // root of D:\Sched becomes D:\Sched\ while D:\Sched\ is kept as it is, so both
                // give D:\Sched\NSE\.
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    strMFSchedulerRootFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";
                }
                else
                {
                    strMFSchedulerRootFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                }

                // Only the drop folders are created here. The dated Success, Failed and Export
                // Transaction folders are made by the import and export methods when they first
                // need them. Directory.CreateDirectory also creates missing parents, so NSE,
                // Redemption and Allotment appear along with their leaf folders.
                strNSEFolder = strMFSchedulerRootFolder + "NSE\\";
                strSchemeFolder = strNSEFolder + "SchemeMaster\\";
                strNAVFolder = strNSEFolder + "NAV\\";
                strTranResDownloadFolder = strNSEFolder + "Transaction Response\\";
                strRedeemSuccessFolder = strNSEFolder + "Redemption\\Success\\";
                strRedeemRejectFolder = strNSEFolder + "Redemption\\Reject\\";
                strAllotmentSucessFolder = strNSEFolder + "Allotment\\Success\\";
                strAllotmentRejFolder = strNSEFolder + "Allotment\\Reject\\";
               
                //Uploads

                if (!Directory.Exists(strSchemeFolder))
                {
                    Directory.CreateDirectory(strSchemeFolder);
                }
                if (!Directory.Exists(strNAVFolder))
                {
                    Directory.CreateDirectory(strNAVFolder);
                }

                //Downloads

                if (!Directory.Exists(strTranResDownloadFolder))
                {
                    Directory.CreateDirectory(strTranResDownloadFolder);
                }
                if (!Directory.Exists(strRedeemSuccessFolder))
                {
                    Directory.CreateDirectory(strRedeemSuccessFolder);
                }
                if (!Directory.Exists(strRedeemRejectFolder))
                {
                    Directory.CreateDirectory(strRedeemRejectFolder);
                }
                if (!Directory.Exists(strAllotmentSucessFolder))
                {
                    Directory.CreateDirectory(strAllotmentSucessFolder);
                }
                if (!Directory.Exists(strAllotmentRejFolder))
                {
                    Directory.CreateDirectory(strAllotmentRejFolder);
                }
              
                #endregion
            }
            catch (Exception e)
            {
                // Logged under this file and method name; the stack trace is written or left out
                // according to GenericConfigManager.EXCEPTION_STACKTRACE_STATUS.
                ErrorLog.WriteLog("ScheduleNSE.cs", "CreateNSEFolder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
            }
        }

        /// <summary>
        /// Imports Scheme File from Folder and Inserts into DB
        /// </summary>
        /// <param name="strMFConnection"> </param>
        public static GenericResponse ImportNSEScheme(string strMFConnection)
        {
            // Returned unchanged when the folder holds no .txt files. When there are files, each
            // one replaces this object, so the caller sees the result of the last file processed
            // only.
            GenericResponse objResponse = new GenericResponse();
            string[] strFiles = null;
            try
            {
                string strNSEFolder = string.Empty;
                string strPathSchemeMaster = string.Empty;
                string strErrorPath = string.Empty;
                // Same root normalisation as CreateNSEFolder, repeated so this method works even
                // if CreateNSEFolder was never called.
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    strNSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";
                }
                else
                {
                    strNSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                }

                strNSEFolder += "NSE\\";
                strPathSchemeMaster = strNSEFolder + "SchemeMaster\\";

                string strSucessPath = string.Empty;
              
                // Creating the folder first keeps Directory.GetFiles from throwing
                // DirectoryNotFoundException on a first run.
                if (!Directory.Exists(strPathSchemeMaster))
                {
                    Directory.CreateDirectory(strPathSchemeMaster);
                }
                

                // One SchemeMaster object, bound to the caller's connection, is reused for every
                // file in the folder.
                SchemeMaster objScheme = new SchemeMaster(strMFConnection);
                // The file list is fixed here, before any processing. A .txt file that appears in
                // the folder during this run is left for the next run.
                strFiles = Directory.GetFiles(strPathSchemeMaster, "*.txt");

                if (strFiles.Length != 0)
                {
                    foreach (string strFilePath in strFiles)
                    {
                        // Day, three-letter month and four-digit year, then HHmmss; at 14:23:10
                        // the time part is 142310. This value keys the upload log written on
                        // failure, and the attachment path at the end of the loop is built from
                        // it.
                        String timestamp = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");
                        // The log name carries only hours and minutes, so two files processed in
                        // the same minute share one error-log name in the SchemeMaster folder.
                        String strNSEErrLogFileName = strPathSchemeMaster + "NSE_" + DateTime.Now.ToString("ddMMMyyyy") + "_" + DateTime.Now.ToString("HHmm") + ".txt";

                        try
                        {                            
                            // The exchange name "NSE" and the error-log path are passed through.
                            // The returned response supplies the counts and status that decide
                            // where the file goes and what the mail reports.
                            objResponse = objScheme.UploadExchSchemeMaster(strFilePath, timestamp, "NSE",strNSEErrLogFileName);
                        }
                        catch (Exception ex)
                        {                            
                            // If the upload throws, the file has no counts of its own: the response
                            // starts afresh, and only the status is forced to false.
                            objResponse = new GenericResponse();
                            objResponse.ResponseStatus = false;
                            ErrorLog.WriteLog("ScheduleNSE.cs", "ImportNSEScheme", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            // Writes the exception message to the upload log keyed by this file's
                            // timestamp, which is the same key used later to build the attachment
                            // path.
                            ErrorLog.WriteUploadFileLog(timestamp, ex.Message);
                        }                      

                        #region SendMail
                        string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string strTo = MFConfigManager.MF_TO_MAILADDR;
                        string strSubject = "Import NSE Scheme ";
                        string strAttachmentFileName = string.Empty;
                        // A scheme file counts as imported if at least one record succeeded,
                        // unlike the other imports, which need every record to succeed. For
                        // example, 10 total and 3 successful still goes to Success; 0 total goes
                        // to Failed.
                        if (objResponse.TotalRecords != 0 && objResponse.SucessRecords > 0)
                        {
                            // The attachment is cleared for a successful move, but it is set again
                            // below if ResponseStatus is false. A partly successful scheme file
                            // can therefore land in Success and still have its log attached.
                            strAttachmentFileName = "";
                            // Layout is Success\<ddMMMyyyy>\SchemeMaster_<HHmm>, so files finished
                            // within the same minute share one folder. File.Move throws if a file
                            // of the same name is already there, and that exception reaches the
                            // outer catch and stops the loop for the remaining files.
                            strSucessPath = strNSEFolder + "Success\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\SchemeMaster_" + DateTime.Now.ToString("HHmm");
                            
                            if (!Directory.Exists(strSucessPath))
                            {
                                Directory.CreateDirectory(strSucessPath);
                            }
                     
                            FileInfo objFile = new FileInfo(strFilePath);
                            string strSourceFile = objFile.Name;

                            File.Move(strFilePath, strSucessPath + "\\" + strSourceFile);
                            // File.Delete does nothing when the file is absent. Removing the error
                            // log also keeps it, as a .txt in the SchemeMaster folder, from being
                            // read as a scheme file on the next run.
                            File.Delete(strNSEErrLogFileName);                          
                        }
                        else
                        {
                            // Zero records or zero successes sends the file to
                            // Failed\<ddMMMyyyy>\SchemeMaster_<HHmm>, again grouped by minute.
                            strErrorPath = strNSEFolder + "Failed\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\SchemeMaster_" + DateTime.Now.ToString("HHmm");
                            
                            if (!Directory.Exists(strErrorPath))
                            {
                                Directory.CreateDirectory(strErrorPath);
                            }
                            
                            FileInfo objFile = new FileInfo(strFilePath);
                            string strSourceFile = objFile.Name;

                            File.Move(strFilePath, strErrorPath + "\\" + strSourceFile);
                            File.Delete(strNSEErrLogFileName);
                           
                        }
                        // The attachment is chosen by status alone, whichever folder the file went
                        // to.
                        if (!objResponse.ResponseStatus)
                        {
                            strAttachmentFileName = AdminConfigManager.UPLOAD_LOG_PATH + "\\" + timestamp + ".txt";
                        }
                        // Builds the mail body from the template file with this file's counts.
                        // When the upload threw, all three counts are those of a fresh response.
                        StringBuilder strMailContent = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH, objResponse.TotalRecords, objResponse.SucessRecords, objResponse.FailedRecords, "Import NSE Scheme Master");

                        // One mail is sent per file, not one per run.
                        GenericMethods.SendMailToUser(strFrom, strTo, strSubject, strMailContent, strAttachmentFileName);
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged here, without the stack trace. An exception that gets
                // this far, for example from File.Move or the mail call, ends processing of every
                // remaining file.
                ErrorLog.WriteLog("ScheduleNSE", "ImportNSEScheme", ex.Message);
                objResponse.ResponseStatus = false;
            }
            return objResponse;

        }

        /// <summary>
        /// Imports NSE Downloads NAV file
        /// </summary>
        /// <param name="strMFConnection"> </param>
        /// <param name="dtUploadColumns"> </param>        
        public static GenericResponse ImportNAVScheme(string strMFConnection, DataTable dtUploadColumns)
        {
            // Returned as is when no files are found; otherwise it holds the last file's result.
            GenericResponse objResponse = new GenericResponse();
            string[] strFiles = null;
            try
            {
                // Starts from the raw root and appends a separator only when one is missing, which
                // gives the same result as the if/else form used in ImportNSEScheme.
                string strNSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string strNSEFilesFolder = string.Empty;

                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    strNSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";
                }

                strNSEFolder += "NSE\\";
                strNSEFilesFolder = strNSEFolder + "NAV\\";

                string strSucessPath = string.Empty;

                if (!Directory.Exists(strNSEFilesFolder))
                {
                    Directory.CreateDirectory(strNSEFilesFolder);
                }

               
                // One NAVDetails object is reused for every file in the NAV folder.
                NAVDetails objNAVDtls = new NAVDetails(strMFConnection);
                strFiles = Directory.GetFiles(strNSEFilesFolder, "*.txt");

                if (strFiles.Length != 0)
                {
                    foreach (string strFilePath in strFiles)
                    {
                        // Same day-month-year-plus-HHmmss shape as the scheme import. This value
                        // identifies the import run to ImportNSEFile and keys the upload log and
                        // the attachment path.
                        String strTransactionNo = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");

                        try
                        {
                            // The column layout in dtUploadColumns is passed straight through;
                            // this method does no parsing or length checking of its own for NAV
                            // files.
                            objResponse = objNAVDtls.ImportNSEFile(strFilePath, strTransactionNo, dtUploadColumns);
                        }
                        catch (Exception ex)
                        {
                            objResponse = new GenericResponse();
                            objResponse.ResponseStatus = false;
                            ErrorLog.WriteLog("ScheduleNSE.cs", "ImportNAVScheme", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strTransactionNo, ex.Message);
                        }

                        #region Send Mail

                        string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string strTo = MFConfigManager.MF_TO_MAILADDR;
                        string strSubject = "Import NSE NAV";
                        string strAttachmentFileName = string.Empty;

                        // A NAV file goes to Success only if it had records and every one
                        // succeeded. For example, 10 of 10 goes to Success; 9 of 10, or an empty
                        // file, goes to Failed.
                        if (objResponse.TotalRecords != 0 && objResponse.TotalRecords == objResponse.SucessRecords)
                        {
                            strAttachmentFileName = "";
                            // Dated folder with an NAV_<HHmm> leaf, shared by files finished
                            // within the same minute.
                            strSucessPath = strNSEFolder + "Success\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\NAV_" + DateTime.Now.ToString("HHmm");

                            if (!Directory.Exists(strSucessPath))
                            {
                                Directory.CreateDirectory(strSucessPath);
                            }
                     
                            FileInfo objFile = new FileInfo(strFilePath);
                            string strSourceFile = objFile.Name;

                            File.Move(strFilePath, strSucessPath + "\\" + strSourceFile);
                        }
                        else
                        {
                            // The failed branch deletes no error log, because this import builds
                            // no separate error-log file name.
                            string strErrorPath = strNSEFolder + "Failed\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\NAV_" + DateTime.Now.ToString("HHmm");
                            
                            if (!Directory.Exists(strErrorPath))
                            {
                                Directory.CreateDirectory(strErrorPath);
                            }                            

                            FileInfo objFile = new FileInfo(strFilePath);
                            string strSourceFile = objFile.Name;

                            File.Move(strFilePath, strErrorPath + "\\" + strSourceFile);                            
                        }

                        if (!objResponse.ResponseStatus)
                        {
                            // The attachment is the upload log named after strTransactionNo, the
                            // key used by WriteUploadFileLog in the catch above.
                            strAttachmentFileName = AdminConfigManager.UPLOAD_LOG_PATH + "\\" + strTransactionNo + ".txt";
                        }
                        StringBuilder strMailContent = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH, objResponse.TotalRecords, objResponse.SucessRecords, objResponse.FailedRecords, "Import NSE NAV");

                        GenericMethods.SendMailToUser(strFrom, strTo, strSubject, strMailContent, strAttachmentFileName);

                        #endregion

                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ScheduleNSE","ImportNAVScheme", ex.Message);
                objResponse.ResponseStatus = false;
            }
            return objResponse;

        }

        /// <summary>
        /// Writes pending NSE transactions to a comma-separated file and mails a summary when any
        /// were written.
        /// </summary>
        public static GenericResponse ExportNSETransaction(string strMFConnection,string strPurchaseCutoffAmt,bool bCutoffAllowed,int intNSECutoffRange,
                                                bool bNFOTransactionsOnly)
        {
            // Locking on the ScheduleNSE Type object lets only one export run at a time in this
            // process. Any other code that locks typeof(ScheduleNSE) shares the same lock.
            lock (typeof(ScheduleNSE)) 
            {
                GenericResponse objResponse = new GenericResponse();
                // NSEExportFile writes one line per row of table 0 and uses table 1 when an error
                // occurs. Both tables must have rows for a file to be written. The literal 2 is
                // also the value NSEExportFile passes to UpdateExportStatus.
                DataSet dsTrans = ScheduleExport.GetTransactionForExport(2, strMFConnection, strPurchaseCutoffAmt,
                                                                           bCutoffAllowed, intNSECutoffRange, bNFOTransactionsOnly,
                                                                           "01-Jan-1980 00:00:00", "", "A", "1", "CHIEF", "", "", true, null, false);
                // An empty folder path makes NSEExportFile write under the root's NSE\Export
                // Transaction folder.
                objResponse = NSEExportFile(dsTrans, "");
                // The same two-table check as in NSEExportFile, so a mail goes out only when there
                // was data to export. An export with no rows returns a response with a false
                // status and sends nothing.
                if (dsTrans.Tables[1].Rows.Count > 0 && dsTrans.Tables[0].Rows.Count > 0)
                {
                    #region SendMail
                    string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                    string strTo = MFConfigManager.MF_TO_MAILADDR;
                    string strSubject = "Export NSE Transaction";

                    StringBuilder strMailContent = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH, objResponse.TotalRecords, objResponse.SucessRecords, objResponse.FailedRecords, "Export NSE Transaction");
                    GenericMethods.SendMailToUser(strFrom, strTo, strSubject, strMailContent, "");

                    #endregion
                }
                // Returning inside the lock block still releases the lock, as it also does when an
                // exception escapes.
                return objResponse;
            }
        }

        /// <summary>
        /// Imports NSE Downloads Redemption success file
        /// </summary>
        /// <param name="strMFConnection"> </param>
        /// <param name="dtUploadColumns"> </param>
        public static GenericResponse ImportNSERedemptionSuccess(string strMFConnection, DataTable dtUploadColumns)
        {
            string[] strFiles = null;
            // Stays null until the first file is read. With an empty folder the method returns
            // null, unlike the scheme and NAV imports, which return an empty response.
            GenericResponse objResponse = null;
            try
            {
                string strNSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string strNSEFilesFolder = string.Empty;                
                string strTimestamp = string.Empty;
                int intInvalidRecords = 0;
                StringBuilder sbErrors = null;

                // The template is looked up by key col + 1 for 0-based column col, so it must have
                // an entry for each file column starting at key 1. A missing key throws
                // KeyNotFoundException inside the per-file try.
                Dictionary<int, MFManager.UploadRowTemplate> dicUploadTemplate = MFManager.GetUploadColumns(dtUploadColumns, 2, 6);
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    strNSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";
                }
                strNSEFolder += "NSE\\";
                strNSEFilesFolder = strNSEFolder + "Redemption\\Success\\";

                string strSucessPath = string.Empty;
                string strErrorPath = string.Empty;

                if (!Directory.Exists(strNSEFilesFolder))
                {
                    Directory.CreateDirectory(strNSEFilesFolder);
                }

                strFiles = Directory.GetFiles(strNSEFilesFolder, "*.txt");
                if (strFiles.Length != 0)
                {
                    foreach (string strFilePath in strFiles)
                    {
                        // Per-file try. A parsing, validation or bulk-copy failure marks only this
                        // file as failed, and the loop still moves it and sends its mail.
                        try
                        {
                            // Reset for each file, so counts and error text never carry over from
                            // the previous file.
                            objResponse = new GenericResponse();
                            intInvalidRecords = 0;
                            sbErrors = new StringBuilder();

                            // The file is read into memory first, so it is not held open while
                            // parsing and the later File.Move is not blocked by it.
                            StreamReader strFilereader = new StreamReader(new MemoryStream(File.ReadAllBytes(strFilePath)));
                            strTimestamp = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");

                            DataRow dtrow = null;
                            string strLine = string.Empty;
                            string[] strNewColumns = null;
                            int intTotalCols = 0;
                            DataTable dtRedemption = new DataTable("Details");
                            bool booleanNewColums = true;

                            // A different format from strTimestamp: numeric month, no separators.
                            // Every staged row is stamped with it, and it is then passed to
                            // ImportNSESuccessTransaction. Two files handled within the same
                            // second get the same number.
                            string strTransactionNo = DateTime.Now.ToString("ddMMyyyyHHmmss");

                            // The first non-empty line is taken as the header and only names the
                            // columns. Every later non-empty line becomes a data row, and blank
                            // lines are skipped.
                            while ((strLine = strFilereader.ReadLine()) != null)
                            {
                                if (strLine.Length > 0)
                                {
                                    // Exactly 38 fields are taken from each line. Extra fields are
                                    // ignored, and a line with fewer than 38 pipe-separated fields
                                    // throws IndexOutOfRangeException, failing the whole file.
                                    // Repeated header names make Columns.Add throw
                                    // DuplicateNameException.
                                    intTotalCols = 38;
                                    strNewColumns = strLine.Split('|');
                                    if (booleanNewColums)
                                    {
                                        for (int intCol = 0; intCol < intTotalCols; intCol++)
                                            dtRedemption.Columns.Add(new DataColumn(strNewColumns[intCol].ToString(), typeof(string)));

                                        // The four added columns sit at positions 38 to 41, which
                                        // are the positions the bulk copy maps to the SIP, type
                                        // and transaction-number columns. ID, at position 42, is
                                        // not mapped and is never sent.
                                        dtRedemption.Columns.Add(new DataColumn("SIPRegistrationNunber", typeof(string)));
                                        dtRedemption.Columns.Add(new DataColumn("SIPTrancheNumber", typeof(string)));
                                        dtRedemption.Columns.Add(new DataColumn("sTransactionType", typeof(string)));
                                        dtRedemption.Columns.Add(new DataColumn("sTransactionNo", typeof(string)));
                                        // The ID column is Int32 and auto-numbered from 1. It
                                        // identifies each row in the copy so that invalid rows can
                                        // be removed.
                                        DataColumn column = new DataColumn("ID", System.Type.GetType("System.Int32"));
                                        column.AutoIncrement = true;
                                        column.AutoIncrementSeed = 1;
                                        dtRedemption.Columns.Add(column);
                                        booleanNewColums = false;
                                    }
                                    else
                                    {
                                        dtrow = dtRedemption.NewRow();

                                        for (int intCol = 0; intCol < intTotalCols; intCol++)
                                            dtrow[intCol] = strNewColumns[intCol];

                                        // The SIP fields are left empty for redemptions, whereas
                                        // the allotment-success file supplies them itself.
                                        dtrow["SIPRegistrationNunber"] = string.Empty;
                                        dtrow["SIPTrancheNumber"] = string.Empty;
                                        // Every data row gets the constant type "2" and this run's
                                        // transaction number.
                                        dtrow["sTransactionType"] = "2";
                                        dtrow["sTransactionNo"] = strTransactionNo;

                                        dtRedemption.Rows.Add(dtrow);
                                    }
                                }

                            }
                            // The reader is over an in-memory copy, so closing it releases no lock
                            // on the source file.
                            strFilereader.Close();
                            strFilereader.Dispose();

                            // Validation reads the original table by index and removes rows only
                            // from this copy. Removing rows therefore never shifts the indexes the
                            // loop is walking.
                            DataTable dtDup = dtRedemption.Copy();
                            bool blnInvalid = false;
                            bool blnInvalidRowAdded = false;

                            for (int row = 0; row < dtRedemption.Rows.Count; row++)
                            {
                                blnInvalid = false;
                                blnInvalidRowAdded = false;
                                // Leaves out the five added columns (four extras plus ID), so only
                                // the 38 file columns are checked: col 0 to 37 against template
                                // keys 1 to 38. Values are trimmed before their length is
                                // compared.
                                for (int col = 0; col < dtRedemption.Columns.Count - 5; col++)
                                {
                                    if (dtRedemption.Rows[row][col].ToString().Trim().Length > dicUploadTemplate[col + 1].MaxLength)
                                    {
                                        blnInvalid = true;

                                        if (!blnInvalidRowAdded)
                                        {
                                            // The second field, which the bulk copy maps to
                                            // OrderNo, labels the row. The label is written once
                                            // per row, however many fields are too long.
                                            sbErrors.Append("For Order No. - " + dtRedemption.Rows[row][1].ToString() + " - ");
                                            blnInvalidRowAdded = true;
                                        }
                                        // For example, a field whose template limit is 10 and
                                        // whose trimmed value has 12 characters adds
                                        // "<DisplayName> should not be more than 10 characters | "
                                        // to this row's line.
                                        sbErrors.Append(dicUploadTemplate[col + 1].DisplayName + " should not be more than " + dicUploadTemplate[col + 1].MaxLength + " characters  | ");
                                    }
                                }
                                if (blnInvalid)
                                {
                                    intInvalidRecords++;
                                    sbErrors.Append("\r\n");
                                    // Copy keeps the ID values, so Select("ID=n") finds this row's
                                    // twin in the copy. The row is counted once as invalid and
                                    // dropped from what gets staged.
                                    string strOrderNo = "ID=" + dtRedemption.Rows[row]["ID"].ToString();
                                    DataRow[] rwParentRow = dtDup.Select(strOrderNo);
                                    dtDup.Rows.Remove(rwParentRow[0]);
                                }
                            }
                            // If every row was invalid, or the file had only a header, nothing is
                            // staged and objResponse keeps its zero counts; the invalid rows are
                            // added to it below.
                            if (dtDup.Rows.Count > 0)
                            {
                                // Mappings are by source ordinal, so they depend on the column
                                // order built above: 38 file columns and then the four extras.
                                // Adding or moving a column there shifts every later mapping.
                                SqlBulkCopy bulkCopy = new SqlBulkCopy(strMFConnection);
                                bulkCopy.DestinationTableName = "dbo.tbl_MFNSEDumpSuccessTran";

                                bulkCopy.ColumnMappings.Add(0, "DateofReport");
                                bulkCopy.ColumnMappings.Add(1, "OrderNo");
                                bulkCopy.ColumnMappings.Add(2, "SettlementType");
                                bulkCopy.ColumnMappings.Add(3, "SettlementNo");
                                bulkCopy.ColumnMappings.Add(4, "AllotmentMode");
                                bulkCopy.ColumnMappings.Add(5, "OrderDate");
                                bulkCopy.ColumnMappings.Add(6, "OrderTime");
                                bulkCopy.ColumnMappings.Add(7, "SchemeCategory");
                                bulkCopy.ColumnMappings.Add(8, "AMCcode");
                                bulkCopy.ColumnMappings.Add(9, "AMCSchemeCode");
                                bulkCopy.ColumnMappings.Add(10, "RTACode");
                                bulkCopy.ColumnMappings.Add(11, "RTSchemeCode");
                                bulkCopy.ColumnMappings.Add(12, "SchemeSymbol");
                                bulkCopy.ColumnMappings.Add(13, "SchemeSeries");
                                bulkCopy.ColumnMappings.Add(14, "SchemeOptionType");
                                bulkCopy.ColumnMappings.Add(15, "ISINCode");
                                bulkCopy.ColumnMappings.Add(16, "OrderedQuantity");
                                bulkCopy.ColumnMappings.Add(17, "OrderedAmount");
                                bulkCopy.ColumnMappings.Add(18, "PurchaseType");
                                bulkCopy.ColumnMappings.Add(19, "MemberCode");
                                bulkCopy.ColumnMappings.Add(20, "BranchCode");
                                bulkCopy.ColumnMappings.Add(21, "DealerCode");
                                bulkCopy.ColumnMappings.Add(22, "FolioNumber");
                                bulkCopy.ColumnMappings.Add(23, "PayoutMechanism");
                                bulkCopy.ColumnMappings.Add(24, "ApplicationNumber");
                                bulkCopy.ColumnMappings.Add(25, "ClientCode");
                                bulkCopy.ColumnMappings.Add(26, "TaxStatus");
                                bulkCopy.ColumnMappings.Add(27, "ModeofHolding");
                                bulkCopy.ColumnMappings.Add(28, "ClientName");
                                bulkCopy.ColumnMappings.Add(29, "DPOrBankName");
                                bulkCopy.ColumnMappings.Add(30, "DPIDOrBnkACType");
                                bulkCopy.ColumnMappings.Add(31, "DPCltIDOrBnkACNo");
                                bulkCopy.ColumnMappings.Add(32, "NAV");
                                bulkCopy.ColumnMappings.Add(33, "Quantity");
                                bulkCopy.ColumnMappings.Add(34, "Amount");
                                bulkCopy.ColumnMappings.Add(35, "EntryExitload");
                                bulkCopy.ColumnMappings.Add(36, "SecurityTransactionTax");
                                bulkCopy.ColumnMappings.Add(37, "TDS");
                                bulkCopy.ColumnMappings.Add(38, "SIPRegistrationNunber");
                                bulkCopy.ColumnMappings.Add(39, "SIPTrancheNumber");
                                bulkCopy.ColumnMappings.Add(40, "sTransactionType");
                                bulkCopy.ColumnMappings.Add(41, "sTransactionNo");

                                // A timeout of 0 means no time limit, and rows are sent in batches
                                // of 5000.
                                bulkCopy.BulkCopyTimeout = 0;
                                bulkCopy.BatchSize = 5000;

                                bulkCopy.WriteToServer(dtDup);
                                bulkCopy.Close();

                                // "R" is passed with this run's transaction number. The stored
                                // procedure's counts replace objResponse and cover only the staged
                                // rows; invalid rows are added after the catch.
                                objResponse = ImportNSESuccessTransaction(strTransactionNo, "R", strMFConnection, strTimestamp);
                            }
                        }
                        catch (Exception ex)
                        {
                            // objResponse is never null here, because it is created as the first
                            // step of the try.
                            objResponse.ResponseStatus = false;
                            ErrorLog.WriteLog("ScheduleNSE.cs", "ImportNSEAllotment", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strTimestamp, ex.Message);
                        }

                        #region SendMail

                        // When the stored procedure reports failure, its per-order messages join
                        // the length errors, so each file gets one upload-log entry with both
                        // kinds of error.
                        if (!objResponse.ResponseStatus)
                        {
                            sbErrors.Append(objResponse.ResponseString);
                        }
                        // Any over-long row forces a failed status, even if every staged row was
                        // processed.
                        if (intInvalidRecords > 0)
                        {
                            objResponse.ResponseStatus = false;
                        }
                        if (sbErrors.ToString().Trim().Length > 0)
                        {
                            ErrorLog.WriteUploadFileLog(strTimestamp, sbErrors.ToString());
                        }

                        // Worked example: 10 data rows, 2 too long, and the procedure reports
                        // total 8, success 8, failed 0. The totals become 10 and failed 2, and
                        // because 10 differs from 8 the file goes to Failed.
                        objResponse.TotalRecords = objResponse.TotalRecords + intInvalidRecords;
                        objResponse.FailedRecords = objResponse.FailedRecords + intInvalidRecords;
                        string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string strTo = MFConfigManager.MF_TO_MAILADDR;
                        string strSubject = "Import NSE Redemption Success";
                        string strAttachmentFileName = string.Empty;
                        // Only a file in which every counted row succeeded goes to Success; an
                        // empty file goes to Failed.
                        if (objResponse.TotalRecords != 0 && objResponse.TotalRecords == objResponse.SucessRecords)
                        {
                            strAttachmentFileName = "";
                            // Shares the Success\<ddMMMyyyy> folder with the other imports, kept
                            // apart by the Redemption_Success_<HHmm> leaf.
                            strSucessPath = strNSEFolder + "Success\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\Redemption_Success_" + DateTime.Now.ToString("HHmm");

                            if (!Directory.Exists(strSucessPath))
                            {
                                Directory.CreateDirectory(strSucessPath);
                            }

                            FileInfo objFile = new FileInfo(strFilePath);
                            string strSourceFile = objFile.Name;

                            File.Move(strFilePath, strSucessPath + "\\" + strSourceFile);
                        }
                        else
                        {
                            strErrorPath = strNSEFolder + "Failed\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\Redemption_Success_" + DateTime.Now.ToString("HHmm");

                            if (!Directory.Exists(strErrorPath))
                            {
                                Directory.CreateDirectory(strErrorPath);
                            }

                            FileInfo objFile = new FileInfo(strFilePath);
                            string strSourceFile = objFile.Name;

                            File.Move(strFilePath, strErrorPath + "\\" + strSourceFile);

                        }
                        // Set after the move, so the attachment depends only on status, including
                        // status forced false by invalid rows.
                        if (!objResponse.ResponseStatus)
                        {
                            strAttachmentFileName = AdminConfigManager.UPLOAD_LOG_PATH + strTimestamp + ".txt";
                        }
                        // The counts in the mail already include the rows rejected for length.
                        StringBuilder strMailContent = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH, objResponse.TotalRecords, objResponse.SucessRecords, objResponse.FailedRecords, "Import NSE Success Redemption");

                        GenericMethods.SendMailToUser(strFrom, strTo, strSubject, strMailContent, strAttachmentFileName);

                        #endregion
                        
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ScheduleNSE","ImportNSERedemptionSuccess", ex.Message);
                // Creates a response if the failure came before the first file, so the caller gets
                // a non-null failed result in that case.
                if (objResponse == null)
                {
                    objResponse = new GenericResponse();
                }
                objResponse.ResponseStatus = false;
            }
            return objResponse;
        }

        /// <summary>
        /// Imports NSE Downloads Redemption Reject file
        /// </summary>
        /// <param name="strMFConnection"> </param>
        /// <param name="dtUploadColumns"> </param>
        public static GenericResponse ImportNSERedemptionReject(string strMFConnection, DataTable dtUploadColumns)
        {
            string[] strFiles = null;
            // As in the redemption-success import, this stays null and is returned null when the
            // folder holds no files.
            GenericResponse objResponse = null;
            try
            {
                string strNSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string strNSEFilesFolder = string.Empty;
                string strTimestamp = string.Empty;
                int intInvalidRecords = 0;
                StringBuilder sbErrors = null;

                // Length template for the reject layout, looked up by column number starting at 1,
                // like the success import.
                Dictionary<int, MFManager.UploadRowTemplate> dicUploadTemplate = MFManager.GetUploadColumns(dtUploadColumns, 2, 7);
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    strNSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";
                }
                strNSEFolder += "NSE\\";
                strNSEFilesFolder = strNSEFolder + "Redemption\\Reject\\";

                string strSucessPath = string.Empty;
                string strErrorPath = string.Empty;

                if (!Directory.Exists(strNSEFilesFolder))
                {
                    Directory.CreateDirectory(strNSEFilesFolder);
                }

                strFiles = Directory.GetFiles(strNSEFilesFolder, "*.txt");
                if (strFiles.Length != 0)
                {
                    foreach (string strFilePath in strFiles)
                    {
                        try
                        {
                            objResponse = new GenericResponse();
                            intInvalidRecords = 0;
                            sbErrors = new StringBuilder();

                            StreamReader strFilereader = new StreamReader(new MemoryStream(File.ReadAllBytes(strFilePath)));
                            strTimestamp = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");

                            DataRow dtrow = null;
                            string strLine = string.Empty;
                            string[] strNewColumns = null;
                            int intTotalCols = 0;
                            DataTable dtRedemption = new DataTable("Details");
                            bool booleanNewColums = true;

                            // Stamped on every staged row and passed to ImportNSERedeemRejTran.
                            // Files handled within the same second share a number.
                            string strTransactionNo = DateTime.Now.ToString("ddMMyyyyHHmmss");

                            while ((strLine = strFilereader.ReadLine()) != null)
                            {
                                if (strLine.Length > 0)
                                {
                                    // Exactly 30 fields are read per line. Extra fields are
                                    // ignored, and a shorter line throws and fails the file.
                                    intTotalCols = 30;
                                    strNewColumns = strLine.Split('|');
                                    if (booleanNewColums)
                                    {
                                        for (int intCol = 0; intCol < intTotalCols; intCol++)
                                            dtRedemption.Columns.Add(new DataColumn(strNewColumns[intCol].ToString(), typeof(string)));

                                        // The two added columns take positions 30 and 31, which
                                        // the bulk copy maps to TransactionType and TransactionNo.
                                        // ID sits at 32 and is not sent.
                                        dtRedemption.Columns.Add(new DataColumn("TransactionType", typeof(string)));
                                        dtRedemption.Columns.Add(new DataColumn("TransactionNo", typeof(string)));
                                        DataColumn column = new DataColumn("ID", System.Type.GetType("System.Int32"));
                                        column.AutoIncrement = true;
                                        column.AutoIncrementSeed = 1;
                                        dtRedemption.Columns.Add(column);

                                        booleanNewColums = false;
                                    }
                                    else
                                    {
                                        dtrow = dtRedemption.NewRow();

                                        for (int intCol = 0; intCol < intTotalCols; intCol++)
                                            dtrow[intCol] = strNewColumns[intCol];

                                        dtrow["TransactionType"] = "2";
                                        dtrow["TransactionNo"] = strTransactionNo;

                                        dtRedemption.Rows.Add(dtrow);
                                    }
                                }

                            }
                            strFilereader.Close();
                            strFilereader.Dispose();

                            DataTable dtDup = dtRedemption.Copy();
                            bool blnInvalid = false;
                            bool blnInvalidRowAdded = false;

                            for (int row = 0; row < dtRedemption.Rows.Count; row++)
                            {
                                blnInvalid = false;
                                blnInvalidRowAdded = false;
                                // Leaves out the two added columns and ID, so file columns 0 to 29
                                // are checked against template keys 1 to 30.
                                for (int col = 0; col < dtRedemption.Columns.Count - 3; col++)
                                {
                                    if (dtRedemption.Rows[row][col].ToString().Trim().Length > dicUploadTemplate[col + 1].MaxLength)
                                    {
                                        blnInvalid = true;

                                        if (!blnInvalidRowAdded)
                                        {
                                            // Column 1, mapped to OrderNo, labels the error line
                                            // once per invalid row.
                                            sbErrors.Append("For Order No. - " + dtRedemption.Rows[row][1].ToString() + " - ");
                                            blnInvalidRowAdded = true;
                                        }
                                        sbErrors.Append(dicUploadTemplate[col + 1].DisplayName + " should not be more than " + dicUploadTemplate[col + 1].MaxLength + " characters  | ");
                                    }
                                }
                                if (blnInvalid)
                                {
                                    intInvalidRecords++;
                                    sbErrors.Append("\r\n");
                                    string strOrderNo = "ID=" + dtRedemption.Rows[row]["ID"].ToString();
                                    DataRow[] rwParentRow = dtDup.Select(strOrderNo);
                                    // Removes the invalid row from the copy only; the loop keeps
                                    // reading the original table.
                                    dtDup.Rows.Remove(rwParentRow[0]);
                                }                                
                            }
                            if (dtDup.Rows.Count > 0)
                            {
                                SqlBulkCopy bulkCopy = new SqlBulkCopy(strMFConnection);
                                // Position 29 of the reject layout is mapped to RejectionReason.
                                // That is where this layout differs from the success layout, which
                                // continues with bank, NAV and amount columns.
                                bulkCopy.DestinationTableName = "dbo.tbl_MFNSEDumpRejectionTran";

                                bulkCopy.ColumnMappings.Add(0, "DateofReport");
                                bulkCopy.ColumnMappings.Add(1, "OrderNo");
                                bulkCopy.ColumnMappings.Add(2, "SettlementType");
                                bulkCopy.ColumnMappings.Add(3, "SettlementNo");
                                bulkCopy.ColumnMappings.Add(4, "AllotmentMode");
                                bulkCopy.ColumnMappings.Add(5, "OrderDate");
                                bulkCopy.ColumnMappings.Add(6, "OrderTime");
                                bulkCopy.ColumnMappings.Add(7, "SchemeCategory");
                                bulkCopy.ColumnMappings.Add(8, "AMCcode");
                                bulkCopy.ColumnMappings.Add(9, "AMCSchemeCode");
                                bulkCopy.ColumnMappings.Add(10, "RTACode");
                                bulkCopy.ColumnMappings.Add(11, "RTSchemeCode");
                                bulkCopy.ColumnMappings.Add(12, "SchemeSymbol");
                                bulkCopy.ColumnMappings.Add(13, "SchemeSeries");
                                bulkCopy.ColumnMappings.Add(14, "SchemeOptionType");
                                bulkCopy.ColumnMappings.Add(15, "ISINCode");
                                bulkCopy.ColumnMappings.Add(16, "OrderedQuantity");
                                bulkCopy.ColumnMappings.Add(17, "OrderedAmount");
                                bulkCopy.ColumnMappings.Add(18, "PurchaseType");
                                bulkCopy.ColumnMappings.Add(19, "MemberCode");
                                bulkCopy.ColumnMappings.Add(20, "BranchCode");
                                bulkCopy.ColumnMappings.Add(21, "DealerCode");
                                bulkCopy.ColumnMappings.Add(22, "FolioNumber");
                                bulkCopy.ColumnMappings.Add(23, "PayoutMechanism");
                                bulkCopy.ColumnMappings.Add(24, "ApplicationNumber");
                                bulkCopy.ColumnMappings.Add(25, "ClientCode");
                                bulkCopy.ColumnMappings.Add(26, "TaxStatus");
                                bulkCopy.ColumnMappings.Add(27, "ModeofHolding");
                                bulkCopy.ColumnMappings.Add(28, "ClientName");
                                bulkCopy.ColumnMappings.Add(29, "RejectionReason");
                                bulkCopy.ColumnMappings.Add(30, "TransactionType");
                                bulkCopy.ColumnMappings.Add(31, "TransactionNo");

                                bulkCopy.BulkCopyTimeout = 0;
                                bulkCopy.BatchSize = 5000;

                                bulkCopy.WriteToServer(dtDup);
                                bulkCopy.Close();

                                // The stored procedure's counts replace objResponse and cover only
                                // the staged rows.
                                objResponse = ImportNSERedeemRejTran(strTransactionNo, strMFConnection, strTimestamp);
                            }
                        }
                        catch (Exception ex)
                        {
                            objResponse.ResponseStatus = false;
                            ErrorLog.WriteLog("ScheduleNSE.cs", "ImportNSEAllotment", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strTimestamp, ex.Message);
                        }

                        #region SendMail

                        if (!objResponse.ResponseStatus)
                        {
                            sbErrors.Append(objResponse.ResponseString);
                        }
                        if (intInvalidRecords > 0)
                        {
                            // Over-long rows force a failed status whatever the stored procedure
                            // reported.
                            objResponse.ResponseStatus = false;
                        }
                        if (sbErrors.ToString().Trim().Length > 0)
                        {
                            ErrorLog.WriteUploadFileLog(strTimestamp, sbErrors.ToString());
                        }

                        // Worked example: 5 data rows, 1 too long, and the procedure reports total
                        // 4, success 3, failed 1. Totals become 5 and failed 2, and the file goes
                        // to Failed.
                        objResponse.TotalRecords = objResponse.TotalRecords + intInvalidRecords;
                        objResponse.FailedRecords = objResponse.FailedRecords + intInvalidRecords;
                        string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string strTo = MFConfigManager.MF_TO_MAILADDR;
                        string strSubject = "Import NSE Redemption Reject";
                        string strAttachmentFileName = string.Empty;
                        if (objResponse.TotalRecords != 0 && objResponse.TotalRecords == objResponse.SucessRecords)
                        {
                            strAttachmentFileName = "";
                            strSucessPath = strNSEFolder + "Success\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\Redemption_Reject_" + DateTime.Now.ToString("HHmm");

                            if (!Directory.Exists(strSucessPath))
                            {
                                Directory.CreateDirectory(strSucessPath);
                            }

                            FileInfo objFile = new FileInfo(strFilePath);
                            string strSourceFile = objFile.Name;

                            File.Move(strFilePath, strSucessPath + "\\" + strSourceFile);
                        }
                        else
                        {
                            strErrorPath = strNSEFolder + "Failed\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\Redemption_Reject_" + DateTime.Now.ToString("HHmm");

                            if (!Directory.Exists(strErrorPath))
                            {
                                Directory.CreateDirectory(strErrorPath);
                            }

                            FileInfo objFile = new FileInfo(strFilePath);
                            string strSourceFile = objFile.Name;

                            File.Move(strFilePath, strErrorPath + "\\" + strSourceFile);
                        }
                        if (!objResponse.ResponseStatus)
                        {
                            // The log is attached only when status is false; a fully successful
                            // file is mailed with no attachment.
                            strAttachmentFileName = AdminConfigManager.UPLOAD_LOG_PATH + strTimestamp + ".txt";
                        }
                        StringBuilder strMailContent = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH, objResponse.TotalRecords, objResponse.SucessRecords, objResponse.FailedRecords, "Import NSE Reject Redemption");

                        GenericMethods.SendMailToUser(strFrom, strTo, strSubject, strMailContent, strAttachmentFileName);

                        #endregion

                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ScheduleNSE","ImportNSERedemptionReject", ex.Message);
                if (objResponse == null)
                {
                    objResponse = new GenericResponse();
                }
                objResponse.ResponseStatus = false;
            }
            return objResponse;
        }

        /// <summary>
        /// Imports NSE Downloads Allotment Success file
        /// </summary>
        /// <param name="strMFConnection"> </param>
        /// <param name="dtUploadColumns"> </param>
        public static GenericResponse ImportNSEAllotmentSuccess(string strMFConnection, DataTable dtUploadColumns)
        {
            string[] strFiles = null;
            // Null until the first file is read, so an empty folder returns null.
            GenericResponse objResponse = null;
            try
            {
                string strNSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string strNSEFilesFolder = string.Empty;                
                string strTimestamp = string.Empty;
                int intInvalidRecords = 0;
                StringBuilder sbErrors = null;

                Dictionary<int, MFManager.UploadRowTemplate> dicUploadTemplate = MFManager.GetUploadColumns(dtUploadColumns, 2, 4);
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    strNSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";
                }
                strNSEFolder += "NSE\\";
                strNSEFilesFolder = strNSEFolder + "Allotment\\Success\\";

                string strSucessPath = string.Empty;
                string strErrorPath = string.Empty;

                if (!Directory.Exists(strNSEFilesFolder))
                {
                    Directory.CreateDirectory(strNSEFilesFolder);
                }

                strFiles = Directory.GetFiles(strNSEFilesFolder, "*.txt");
                if (strFiles.Length != 0)
                {
                    foreach (string strFilePath in strFiles)
                    {
                        try
                        {
                            objResponse = new GenericResponse();
                            intInvalidRecords = 0;
                            sbErrors = new StringBuilder();

                            StreamReader strFilereader = new StreamReader(new MemoryStream(File.ReadAllBytes(strFilePath)));
                            strTimestamp = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");

                            DataRow dtrow = null;
                            string strLine = string.Empty;
                            string[] strNewColumns = null;
                            bool booleanNewColums = true;

                            // Stamped on every staged row and then passed with "P" to
                            // ImportNSESuccessTransaction.
                            string strTransactionNo = DateTime.Now.ToString("ddMMyyyyHHmmss");

                            DataTable dtAllotment = new DataTable();
                            int intTotalCols = 0;

                            while ((strLine = strFilereader.ReadLine()) != null)
                            {
                                if (strLine.Length > 0)
                                {
                                    // 39 fields are read per line. A shorter line throws and fails
                                    // the whole file.
                                    intTotalCols = 39;
                                    strNewColumns = strLine.Split('|');
                                    if (booleanNewColums)
                                    {
                                        for (int intCol = 0; intCol < intTotalCols; intCol++)
                                            dtAllotment.Columns.Add(new DataColumn(strNewColumns[intCol].ToString(), typeof(string)));

                                        // The added columns take positions 39 and 40, matching the
                                        // last two bulk mappings. ID at 41 is not sent.
                                        dtAllotment.Columns.Add(new DataColumn("sTransactionType", typeof(string)));
                                        dtAllotment.Columns.Add(new DataColumn("sTransactionNo", typeof(string)));
                                        DataColumn column = new DataColumn("ID", System.Type.GetType("System.Int32"));
                                        column.AutoIncrement = true;
                                        column.AutoIncrementSeed = 1;
                                        dtAllotment.Columns.Add(column);
                                        booleanNewColums = false;
                                    }
                                    else
                                    {
                                        dtrow = dtAllotment.NewRow();
                                        for (int intCol = 0; intCol < intTotalCols; intCol++)
                                            dtrow[intCol] = strNewColumns[intCol];

                                        // The integer 1 is stored into a string column, so the
                                        // staged value is "1".
                                        dtrow["sTransactionType"] = 1;
                                        dtrow["sTransactionNo"] = strTransactionNo;
                                        dtAllotment.Rows.Add(dtrow);
                                    }
                                }
                            }
                            strFilereader.Close();
                            strFilereader.Dispose();

                            DataTable dtDup = dtAllotment.Copy();
                            bool blnInvalid = false;
                            bool blnInvalidRowAdded = false;

                            for (int row = 0; row < dtAllotment.Rows.Count; row++)
                            {
                                blnInvalid = false;
                                blnInvalidRowAdded = false;
                                // Leaves out the two added columns and ID, so file columns 0 to 38
                                // are checked against template keys 1 to 39.
                                for (int col = 0; col < dtAllotment.Columns.Count - 3; col++)
                                {
                                    if (dtAllotment.Rows[row][col].ToString().Trim().Length > dicUploadTemplate[col + 1].MaxLength)
                                    {
                                        blnInvalid = true;

                                        if (!blnInvalidRowAdded)
                                        {
                                            sbErrors.Append("For Order No. - " + dtAllotment.Rows[row][1].ToString() + " - ");
                                            blnInvalidRowAdded = true;
                                        }
                                        sbErrors.Append(dicUploadTemplate[col + 1].DisplayName + " should not be more than " + dicUploadTemplate[col + 1].MaxLength + " characters  | ");
                                    }
                                }
                                if (blnInvalid)
                                {
                                    intInvalidRecords++;
                                    sbErrors.Append("\r\n");
                                    string strOrderNo = "ID=" + dtAllotment.Rows[row]["ID"].ToString();
                                    DataRow[] rwParentRow = dtDup.Select(strOrderNo);
                                    // The copy keeps the ID values, so this removes exactly the
                                    // row that failed validation.
                                    dtDup.Rows.Remove(rwParentRow[0]);
                                }                                
                            }
                            if (dtDup.Rows.Count > 0)
                            {
                                SqlBulkCopy bulkCopy = new SqlBulkCopy(strMFConnection);
                                // Same staging table as the redemption-success import; the run is
                                // told apart by its own transaction number and the "P" passed
                                // below.
                                bulkCopy.DestinationTableName = "dbo.tbl_MFNSEDumpSuccessTran";

                                bulkCopy.ColumnMappings.Add(0, "DateofReport");
                                bulkCopy.ColumnMappings.Add(1, "OrderNo");
                                bulkCopy.ColumnMappings.Add(2, "SettlementType");
                                bulkCopy.ColumnMappings.Add(3, "SettlementNo");
                                bulkCopy.ColumnMappings.Add(4, "AllotmentMode");
                                bulkCopy.ColumnMappings.Add(5, "OrderDate");
                                bulkCopy.ColumnMappings.Add(6, "OrderTime");
                                bulkCopy.ColumnMappings.Add(7, "SchemeCategory");
                                bulkCopy.ColumnMappings.Add(8, "AMCcode");
                                bulkCopy.ColumnMappings.Add(9, "AMCSchemeCode");
                                bulkCopy.ColumnMappings.Add(10, "RTACode");
                                bulkCopy.ColumnMappings.Add(11, "RTSchemeCode");
                                bulkCopy.ColumnMappings.Add(12, "SchemeSymbol");
                                bulkCopy.ColumnMappings.Add(13, "SchemeSeries");
                                bulkCopy.ColumnMappings.Add(14, "SchemeOptionType");
                                bulkCopy.ColumnMappings.Add(15, "ISINCode");
                                bulkCopy.ColumnMappings.Add(16, "OrderedQuantity");
                                bulkCopy.ColumnMappings.Add(17, "OrderedAmount");
                                bulkCopy.ColumnMappings.Add(18, "PurchaseType");
                                bulkCopy.ColumnMappings.Add(19, "MemberCode");
                                bulkCopy.ColumnMappings.Add(20, "BranchCode");
                                bulkCopy.ColumnMappings.Add(21, "DealerCode");
                                bulkCopy.ColumnMappings.Add(22, "FolioNumber");
                                bulkCopy.ColumnMappings.Add(23, "PayoutMechanism");
                                bulkCopy.ColumnMappings.Add(24, "ApplicationNumber");
                                bulkCopy.ColumnMappings.Add(25, "ClientCode");
                                bulkCopy.ColumnMappings.Add(26, "TaxStatus");
                                bulkCopy.ColumnMappings.Add(27, "ModeofHolding");
                                bulkCopy.ColumnMappings.Add(28, "ClientName");
                                bulkCopy.ColumnMappings.Add(29, "DPOrBankName");
                                bulkCopy.ColumnMappings.Add(30, "DPIDOrBnkACType");
                                bulkCopy.ColumnMappings.Add(31, "DPCltIDOrBnkACNo");
                                bulkCopy.ColumnMappings.Add(32, "NAV");
                                bulkCopy.ColumnMappings.Add(33, "Quantity");
                                bulkCopy.ColumnMappings.Add(34, "Amount");
                                // Here the SIP numbers and the participant IDs come from file
                                // positions 35 to 38, whereas the redemption layout fills the SIP
                                // columns with empty strings.
                                bulkCopy.ColumnMappings.Add(35, "SIPRegistrationNunber");
                                bulkCopy.ColumnMappings.Add(36, "SIPTrancheNumber");
                                bulkCopy.ColumnMappings.Add(37, "DPIdOfParticipant");
                                bulkCopy.ColumnMappings.Add(38, "BeneficiaryIdOfParticipant");
                                bulkCopy.ColumnMappings.Add(39, "sTransactionType");
                                bulkCopy.ColumnMappings.Add(40, "sTransactionNo");

                                bulkCopy.BulkCopyTimeout = 0;
                                bulkCopy.BatchSize = 5000;

                                bulkCopy.WriteToServer(dtDup);
                                bulkCopy.Close();

                                // The procedure's counts replace objResponse for the staged rows;
                                // rows rejected for length are added after the catch.
                                objResponse = ImportNSESuccessTransaction(strTransactionNo, "P", strMFConnection, strTimestamp);
                            }
                        }
                        catch (Exception ex)
                        {
                            objResponse.ResponseStatus = false;
                            ErrorLog.WriteLog("ScheduleNSE.cs", "ImportNSEAllotment", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strTimestamp, ex.Message);
                        }

                        #region SendMail

                        if (!objResponse.ResponseStatus)
                        {
                            sbErrors.Append(objResponse.ResponseString);
                        }
                        // Any invalid row marks the whole file as failed.
                        if (intInvalidRecords > 0)
                        {
                            objResponse.ResponseStatus = false;
                        }
                        if (sbErrors.ToString().Trim().Length > 0)
                        {
                            ErrorLog.WriteUploadFileLog(strTimestamp, sbErrors.ToString());
                        }

                        // Worked example: 20 rows, 0 too long, and the procedure reports 20 total
                        // with 18 processed. The file goes to Failed and its log is attached.
                        objResponse.TotalRecords = objResponse.TotalRecords + intInvalidRecords;
                        objResponse.FailedRecords = objResponse.FailedRecords + intInvalidRecords;
                        string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string strTo = MFConfigManager.MF_TO_MAILADDR;
                        string strSubject = "Import NSE Allotment Success";
                        string strAttachmentFileName = string.Empty;
                        if (objResponse.TotalRecords != 0 && objResponse.TotalRecords == objResponse.SucessRecords)
                        {
                            strAttachmentFileName = "";
                            strSucessPath = strNSEFolder + "Success\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\Allotment_Success_" + DateTime.Now.ToString("HHmm");

                            if (!Directory.Exists(strSucessPath))
                            {
                                Directory.CreateDirectory(strSucessPath);
                            }

                            FileInfo objFile = new FileInfo(strFilePath);
                            string strSourceFile = objFile.Name;

                            File.Move(strFilePath, strSucessPath + "\\" + strSourceFile);
                        }
                        else
                        {
                            strErrorPath = strNSEFolder + "Failed\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\Allotment_Success_" + DateTime.Now.ToString("HHmm");

                            if (!Directory.Exists(strErrorPath))
                            {
                                Directory.CreateDirectory(strErrorPath);
                            }

                            FileInfo objFile = new FileInfo(strFilePath);
                            string strSourceFile = objFile.Name;

                            File.Move(strFilePath, strErrorPath + "\\" + strSourceFile);
                        }
                        if (!objResponse.ResponseStatus)
                        {
                           // The log is attached when the procedure reported a mismatch or any row
                           // was too long.
                           strAttachmentFileName = AdminConfigManager.UPLOAD_LOG_PATH + strTimestamp + ".txt";
                        }
                        StringBuilder strMailContent = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH, objResponse.TotalRecords, objResponse.SucessRecords, objResponse.FailedRecords, "Import NSE Success Allotment");

                        GenericMethods.SendMailToUser(strFrom, strTo, strSubject, strMailContent, strAttachmentFileName);

                        #endregion

                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ScheduleNSE","ImportNSEAllotmentSuccess", ex.Message);
                if (objResponse == null)
                {
                    objResponse = new GenericResponse();
                }
                objResponse.ResponseStatus = false;
            }
            return objResponse;
        }

        /// <summary>
        /// Imports NSE Downloads Allotment Reject file
        /// </summary>
        /// <param name="strMFConnection"> </param>
        /// <param name="dtUploadColumns"> </param>
        public static GenericResponse ImportNSEAllotmentReject(string strMFConnection, DataTable dtUploadColumns)
        {
            string[] strFiles = null;
            GenericResponse objResponse = null;
            try
            {
                string strNSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string strNSEFilesFolder = string.Empty;
                string strTimestamp = string.Empty;
                int intInvalidRecords = 0;
                StringBuilder sbErrors = null;

                // Length template for the allotment-reject layout, looked up by column number
                // starting at 1.
                Dictionary<int, MFManager.UploadRowTemplate> dicUploadTemplate = MFManager.GetUploadColumns(dtUploadColumns, 2, 5);
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    strNSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";
                }
                strNSEFolder += "NSE\\";
                strNSEFilesFolder = strNSEFolder + "Allotment\\Reject\\";

                string strSucessPath = string.Empty;
                string strErrorPath = string.Empty;

                if (!Directory.Exists(strNSEFilesFolder))
                {
                    Directory.CreateDirectory(strNSEFilesFolder);
                }

                // Created for each run of this import, though the reject path below works through
                // AllotmentRejectTransaction.
                SchemeMaster objScheme = new SchemeMaster(strMFConnection);

                strFiles = Directory.GetFiles(strNSEFilesFolder, "*.txt");
                if (strFiles.Length != 0)
                {
                    foreach (string strFilePath in strFiles)
                    {
                        try
                        {
                            objResponse = new GenericResponse();
                            intInvalidRecords = 0;
                            sbErrors = new StringBuilder();

                            StreamReader strFilereader = new StreamReader(new MemoryStream(File.ReadAllBytes(strFilePath)));
                            strTimestamp = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");

                            DataRow dtrow = null;
                            string strLine = string.Empty;
                            string[] strNewColumns = null;
                            bool booleanNewColums = true;

                            string strTransactionNo = DateTime.Now.ToString("ddMMyyyyHHmmss");

                            DataTable dtAllotment = new DataTable();
                            int intTotalCols = 0;

                            while ((strLine = strFilereader.ReadLine()) != null)
                            {
                                if (strLine.Length > 0)
                                {
                                    // 32 fields are read per line. Nothing is appended except ID,
                                    // because these rows are not bulk copied.
                                    intTotalCols = 32;
                                    strNewColumns = strLine.Split('|');
                                    if (booleanNewColums)
                                    {
                                        for (int intCol = 0; intCol < intTotalCols; intCol++)
                                            dtAllotment.Columns.Add(new DataColumn(strNewColumns[intCol].ToString(), typeof(string)));
                                        DataColumn column = new DataColumn("ID", System.Type.GetType("System.Int32"));
                                        column.AutoIncrement = true;
                                        column.AutoIncrementSeed = 1;
                                        dtAllotment.Columns.Add(column);
                                        booleanNewColums = false;
                                    }
                                    else
                                    {
                                        dtrow = dtAllotment.NewRow();
                                        for (int intCol = 0; intCol < intTotalCols; intCol++)
                                            dtrow[intCol] = strNewColumns[intCol];
                                        dtAllotment.Rows.Add(dtrow);
                                    }
                                }
                            }
                            strFilereader.Close();
                            strFilereader.Dispose();

                            DataTable dtDup = dtAllotment.Copy();
                            bool blnInvalid = false;
                            bool blnInvalidRowAdded = false;

                            for (int row = 0; row < dtAllotment.Rows.Count; row++)
                            {
                                blnInvalid = false;
                                blnInvalidRowAdded = false;
                                // Count - 1 leaves out ID alone, so all 32 file columns are
                                // checked against template keys 1 to 32.
                                for (int col = 0; col < dtAllotment.Columns.Count - 1; col++)
                                {
                                    if (dtAllotment.Rows[row][col].ToString().Trim().Length > dicUploadTemplate[col + 1].MaxLength)
                                    {
                                        blnInvalid = true;

                                        if (!blnInvalidRowAdded)
                                        {
                                            sbErrors.Append("For Order No. - " + dtAllotment.Rows[row][1].ToString() + " - ");
                                            blnInvalidRowAdded = true;
                                        }
                                        sbErrors.Append(dicUploadTemplate[col + 1].DisplayName + " should not be more than " + dicUploadTemplate[col + 1].MaxLength + " characters  | ");
                                    }
                                }
                                if (blnInvalid)
                                {
                                    intInvalidRecords++;
                                    sbErrors.Append("\r\n");
                                    string strOrderNo = "ID=" + dtAllotment.Rows[row]["ID"].ToString();
                                    DataRow[] rwParentRow = dtDup.Select(strOrderNo);
                                    // Valid rows stay in the copy, which is then passed whole to
                                    // AllotmentRejectTransaction.
                                    dtDup.Rows.Remove(rwParentRow[0]);
                                }
                            }
                            if (dtDup.Rows.Count > 0)
                            {
                                // Each surviving row is looked up and rejected one at a time, with
                                // no staging table. The response counts only these rows; invalid
                                // rows are added after the catch.
                                objResponse = AllotmentRejectTransaction(dtDup, strMFConnection, strTimestamp);
                            }
                        }
                        catch (Exception ex)
                        {
                            objResponse.ResponseStatus = false;
                            ErrorLog.WriteLog("ScheduleNSE.cs", "ImportNSEAllotment", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strTimestamp, ex.Message);
                        }

                        #region SendMail

                        if (!objResponse.ResponseStatus)
                        {
                            sbErrors.Append(objResponse.ResponseString);
                        }
                        if (intInvalidRecords > 0)
                        {
                            // Rows rejected for length force a failed status even if every lookup
                            // and rejection succeeded.
                            objResponse.ResponseStatus = false;
                        }
                        if (sbErrors.ToString().Trim().Length > 0)
                        {
                            ErrorLog.WriteUploadFileLog(strTimestamp, sbErrors.ToString());
                        }

                        // Worked example: 6 rows, 1 too long, and 4 of the remaining 5 rejected in
                        // the system. Totals become 6 and failed 2, and the file goes to Failed.
                        objResponse.TotalRecords = objResponse.TotalRecords + intInvalidRecords;
                        objResponse.FailedRecords = objResponse.FailedRecords + intInvalidRecords;
                        string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string strTo = MFConfigManager.MF_TO_MAILADDR;
                        string strSubject = "Import NSE Allotment Reject";
                        string strAttachmentFileName = string.Empty;
                        if (objResponse.TotalRecords != 0 && objResponse.TotalRecords == objResponse.SucessRecords)
                        {
                            strAttachmentFileName = "";
                            strSucessPath = strNSEFolder + "Success\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\Allotment_Reject_" + DateTime.Now.ToString("HHmm");

                            if (!Directory.Exists(strSucessPath))
                            {
                                Directory.CreateDirectory(strSucessPath);
                            }
                           
                            FileInfo objFile = new FileInfo(strFilePath);
                            string strSourceFile = objFile.Name;

                            File.Move(strFilePath, strSucessPath + "\\" + strSourceFile);
                        }
                        else
                        {
                            strErrorPath = strNSEFolder + "Failed\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\Allotment_Reject_" + DateTime.Now.ToString("HHmm");

                            if (!Directory.Exists(strErrorPath))
                            {
                                Directory.CreateDirectory(strErrorPath);
                            }

                            FileInfo objFile = new FileInfo(strFilePath);
                            string strSourceFile = objFile.Name;

                            File.Move(strFilePath, strErrorPath + "\\" + strSourceFile);
                        }
                        if (!objResponse.ResponseStatus)
                        {
                            // The log attached here holds the length errors and the per-order
                            // messages from AllotmentRejectTransaction.
                            strAttachmentFileName = AdminConfigManager.UPLOAD_LOG_PATH + strTimestamp + ".txt";
                        }
                        StringBuilder strMailContent = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH, objResponse.TotalRecords, objResponse.SucessRecords, objResponse.FailedRecords, "Import NSE Reject Allotment");

                        GenericMethods.SendMailToUser(strFrom, strTo, strSubject, strMailContent, strAttachmentFileName);

                        #endregion

                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ScheduleNSE","ImportNSEAllotmentReject", ex.Message);
                if (objResponse == null)
                {
                    objResponse = new GenericResponse();
                }
                objResponse.ResponseStatus = false;
            }
            return objResponse;
        }


        /// <summary>
        /// Method to Import NSE Transaction
        /// </summary>
        /// <param name="strMFConnection"></param>
        /// <param name="strTransactionNo"></param>
        /// <param name="strErrLogName"></param>
        /// <returns></returns>
        public static GenericResponse ImportNSETransaction(string strMFConnection,string strTransactionNo, string strErrLogName)
        {
            GenericResponse objResponse = new GenericResponse();
            // The second argument is passed to DatabaseFactory.CreateDatabase with the caller's
            // connection value.
            Database dbCommon = DatabaseFactory.CreateDatabase(strMFConnection, true);

            DataSet dsTranScheme = null;

            // Enterprise Library's ExecuteDataSet matches the values to the stored procedure's
            // parameters by position.
            dsTranScheme = dbCommon.ExecuteDataSet("stp_MFNSEImportTransaction", strTransactionNo);
            // With fewer than two result tables, the response is returned with no counts filled
            // in. An empty table 0 or a DBNull count would throw below; nothing here catches it,
            // so it reaches the caller's per-file catch.
            if (dsTranScheme != null && dsTranScheme.Tables.Count > 1)
            {
                DataTable dtBillBook = dsTranScheme.Tables[1];
                DataTable dtCount = dsTranScheme.Tables[0];

                objResponse.TotalRecords = Convert.ToInt32(dtCount.Rows[0]["TotalCount"]);
                objResponse.FailedRecords = Convert.ToInt32(dtCount.Rows[0]["BadCount"]);
                objResponse.SucessRecords = Convert.ToInt32(dtCount.Rows[0]["ProcessCount"]);

                // Status is true only when every counted row was processed; for example, 12 total
                // with 11 processed gives false.
                if (objResponse.SucessRecords != objResponse.TotalRecords)
                {
                    objResponse.ResponseStatus = false;
                }
                else
                {
                    objResponse.ResponseStatus = true;
                }

                StringBuilder sbErrvalues = new StringBuilder();

                foreach (DataRow dw in dtBillBook.Rows)
                {
                    // One line per failed row, pairing sReferenceNo with sErrorMsg. The callers
                    // add this text to the upload log when status is false.
                    sbErrvalues.Append("Transaction No. - " + Convert.ToString(dw["sReferenceNo"]) + " Error Message - " + Convert.ToString(dw["sErrorMsg"]) + "\r\n");
                }
                objResponse.ResponseString = sbErrvalues.ToString();
            }
            return objResponse;
        }

        /// <summary>
        /// Method to Reject Transaction for Allotment
        /// </summary>
        /// <param name="dtRejectionData"></param>
        /// <param name="strMFConnection"></param>
        /// <param name="strErrLogName"></param>
        /// <returns></returns>
        private static GenericResponse AllotmentRejectTransaction(DataTable dtRejectionData, string strMFConnection, string strErrLogName)
        {
            GenericResponse objResponse = new GenericResponse();
            string strOrderNo = string.Empty;
            string strClientUCC = string.Empty;
            double dblOrderAmount = 0;
            string strTransType = string.Empty;
            string strReason = string.Empty;
            string strSymbol = string.Empty;

            // All rejections are made as the "CHIEF" user, identified by its UserUniqueId.
            User objUser = new User("CHIEF", string.Empty);
            StringBuilder sbErrValues = new StringBuilder();

            string strUserId = objUser.UserUniqueId;

            // The total is the number of rows passed in. Each row ends up counted exactly once as
            // success or failure, unless an exception stops the loop.
            objResponse.TotalRecords = dtRejectionData.Rows.Count;

            int intFailedCount = 0;
            int intSucessCount = 0;

            for (int i = 0; i < dtRejectionData.Rows.Count; i++)
            {
                // Fields are read by position: 1 is the order number, 25 the client code, 17 the
                // amount, 18 the type and 29 the reason. These are the positions the
                // redemption-reject mapping sends to OrderNo, ClientCode, OrderedAmount,
                // PurchaseType and RejectionReason.
                strOrderNo = dtRejectionData.Rows[i][1].ToString();
                strClientUCC = dtRejectionData.Rows[i][25].ToString();
                // A non-numeric amount throws FormatException. That ends the loop and surfaces in
                // ImportNSEAllotmentReject's per-file catch, and the counts from rows already
                // handled are lost.
                dblOrderAmount = Convert.ToDouble(dtRejectionData.Rows[i][17].ToString());
                strTransType = dtRejectionData.Rows[i][18].ToString();
                strReason = dtRejectionData.Rows[i][29].ToString();
                strSymbol = dtRejectionData.Rows[i][1].ToString();


                // Only "1" is turned into "P"; any other value is passed on unchanged to the
                // lookup and the error text.
                if (strTransType == "1")
                {
                    strTransType = "P";
                }

                // A Database object is created for each row.
                Database dbCommon = null;
                if (dbCommon == null)
                {
                    dbCommon = DatabaseFactory.CreateDatabase(strMFConnection, true);
                }

                // Looks up the transaction from order number, client code, amount and type, with
                // the literal 2 as the fifth value. The first column of the first returned row is
                // taken as the transaction key.
                DataSet dsTransaction = dbCommon.ExecuteDataSet("stp_MFGetTransactionDetails", strOrderNo, strClientUCC, dblOrderAmount, strTransType, 2);

                if (dsTransaction.Tables[0].Rows.Count > 0)
                {
                    GenericResponse objGenRes = new GenericResponse();

                    TransactionDetails objTranDetails = new TransactionDetails(dsTransaction.Tables[0].Rows[0][0].ToString(), "P", strMFConnection);

                    // If the details cannot be loaded, objGenRes stays a fresh response and the
                    // row is counted by that object's default ResponseStatus.
                    if (objTranDetails.IsDetailsRetrieved)
                    {
                        objGenRes = objTranDetails.CancelOrRejectTransaction((int)TransactionState.Rejected, strUserId,
                            strReason, strMFConnection, ConfigManager.XPLAZA_STATUS, strSymbol, objTranDetails.BSEUCCMode, true);
                    }

                    if (objGenRes.ResponseStatus)
                    {
                        intSucessCount = intSucessCount + 1;
                    }
                    else
                    {
                        intFailedCount = intFailedCount + 1;
                        sbErrValues.Append("An error occured while processing transaction for Order No. - " + dsTransaction.Tables[0].Rows[0][0].ToString() + "\r\n");
                    }
                }
                else
                {
                    intFailedCount = intFailedCount + 1;
                    // No matching transaction counts the row as failed and records the order,
                    // client and type in the error text.
                    sbErrValues.Append("Transaction for Order No - " + strOrderNo + " ,ClientUCC Code - " + strClientUCC + " ,Transaction type - " + strTransType + " does not exist in the system\r\n");
                }
            }

            objResponse.ResponseString = sbErrValues.ToString();
            objResponse.SucessRecords = intSucessCount;
            objResponse.FailedRecords = intFailedCount;
            // True only when every row was rejected in the system; for example, 5 rows with 4
            // successes gives false.
            if (objResponse.SucessRecords != objResponse.TotalRecords)
            {
                objResponse.ResponseStatus = false;
            }
            else
            {
                objResponse.ResponseStatus = true;
            }
            return objResponse;
        }

        /// <summary>
        /// Imports NSE Transaction Response files
        /// </summary>
        /// <param name="strMFConnection"> </param>
        /// <param name="dtUploadColumns"> </param>
        public static GenericResponse ImportTransactionResponse(string strMFConnection, DataTable dtUploadColumns)
        {
            string[] strFiles = null;
            // Null until the first file is read. It is the only result returned to the caller; the
            // rejection side is reported only in the mail and the log.
            GenericResponse objResponse = null;
            // Holds the result of rejecting the rows that carry an error code, alongside
            // objResponse for the rows that carry an order number.
            GenericResponse objResponseReject = null;
            try
            {
                string strNSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string strNSEFilesFolder = string.Empty;
                string strTimestamp = string.Empty;
                int intInvalidRecords =0;                
                StringBuilder sbErrors = null;

                // Length template for the transaction-response layout, looked up by column number
                // starting at 1.
                Dictionary<int, MFManager.UploadRowTemplate> dicUploadTemplate = MFManager.GetUploadColumns(dtUploadColumns, 2, 8);

                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    strNSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";
                }
                strNSEFolder += "NSE\\";                
                strNSEFilesFolder = strNSEFolder + "Transaction Response\\";
               
                if (!Directory.Exists(strNSEFilesFolder))
                {
                    Directory.CreateDirectory(strNSEFilesFolder);
                }

                strFiles = Directory.GetFiles(strNSEFilesFolder, "*.txt");
                if (strFiles.Length != 0)
                {
                    foreach (string strFilePath in strFiles)
                    {
                        try
                        {
                            objResponse = new GenericResponse();
                            objResponseReject = new GenericResponse();
                            intInvalidRecords = 0;                            
                            sbErrors = new StringBuilder();

                            StreamReader strFilereader = new StreamReader(new MemoryStream(File.ReadAllBytes(strFilePath)));
                            strTimestamp = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");

                            DataRow dtrow = null;
                            string strLine = string.Empty;
                            string[] strNewColumns = null;
                            bool booleanNewColums = true;

                            // Stamped on each row as sTransactionNo and then passed to
                            // ImportNSETransaction to pick up the staged confirmations.
                            string strTransactionNo = DateTime.Now.ToString("ddMMyyyyHHmmss");

                            DataTable dtImportTrans = new DataTable();

                            while ((strLine = strFilereader.ReadLine()) != null)
                            {
                                if (strLine.Length > 0)
                                {
                                    // Fields come from MFCommonMethods.SplitCsv. This file has no
                                    // header: the first line sets the column count and names the
                                    // columns "0", "1" and so on, and it is also stored as a data
                                    // row.
                                    strNewColumns = MFCommonMethods.SplitCsv(strLine);
                                    if (booleanNewColums)
                                    {
                                        for (int intCol = 0; intCol < strNewColumns.Length; intCol++)
                                            dtImportTrans.Columns.Add(new DataColumn(intCol.ToString(), typeof(string)));
                                        dtImportTrans.Columns.Add(new DataColumn("sTransactionNo", typeof(string)));
                                        DataColumn column = new DataColumn("ID", System.Type.GetType("System.Int32"));
                                        column.AutoIncrement = true;
                                        column.AutoIncrementSeed = 1;
                                        dtImportTrans.Columns.Add(column);
                                        booleanNewColums = false;
                                    }
                                    // Runs for every non-empty line, including the first. A later
                                    // line with more fields than the first throws and fails the
                                    // whole file.
                                    dtrow = dtImportTrans.NewRow();
                                    for (int intCol = 0; intCol < strNewColumns.Length; intCol++)
                                        dtrow[intCol] = strNewColumns[intCol];
                                    dtrow["sTransactionNo"] = strTransactionNo;
                                    dtImportTrans.Rows.Add(dtrow);
                                }
                            }

                            strFilereader.Close();
                            strFilereader.Dispose();

                            DataTable dtDup = dtImportTrans.Copy();
                            bool blnInvalid = false;
                            bool blnInvalidRowAdded = false;

                            for (int row = 0; row < dtImportTrans.Rows.Count; row++)
                            {
                                blnInvalid = false;
                                blnInvalidRowAdded = false;
                                // Leaves out sTransactionNo and ID, so every CSV column is checked
                                // against template keys starting at 1.
                                for (int col = 0; col < dtImportTrans.Columns.Count - 2; col++)
                                {
                                    if (dtImportTrans.Rows[row][col].ToString().Trim().Length > dicUploadTemplate[col + 1].MaxLength)
                                    {
                                        blnInvalid = true;

                                        if (!blnInvalidRowAdded)
                                        {
                                            // Column 0, which the confirmation mapping sends to
                                            // sReferenceNo, labels the error line.
                                            sbErrors.Append("Transaction No. - " + dtImportTrans.Rows[row][0].ToString() + " - ");
                                            blnInvalidRowAdded = true;
                                        }
                                        sbErrors.Append(dicUploadTemplate[col + 1].DisplayName + " should not be more than " + dicUploadTemplate[col + 1].MaxLength + " characters  | ");
                                    }
                                }
                                if (blnInvalid)
                                {
                                    intInvalidRecords++;
                                    sbErrors.Append("\r\n");
                                    string strOrderNo = "ID=" + dtImportTrans.Rows[row]["ID"].ToString();
                                    DataRow[] rwParentRow = dtDup.Select(strOrderNo);
                                    dtDup.Rows.Remove(rwParentRow[0]);
                                }
                            }
                            DataTable dtSuccess = new DataTable();
                            DataTable dtReject = new DataTable();
                            // Both variables refer to the same DefaultView. The first filter must
                            // be turned into a table before the second filter replaces it, so
                            // these steps cannot be reordered.
                            DataView dvSuccess = dtDup.DefaultView;
                            DataView dvReject = dtDup.DefaultView;
                            // Rows with something in column 11 (the order number) are
                            // confirmations, and rows with something in column 12 (the error code)
                            // are rejections. A row with both lands in both tables; a row with
                            // neither is counted in neither.
                            dvSuccess.RowFilter = "[" + 11 + "] <> ''";
                            dtSuccess = dvSuccess.ToTable();

                            dvReject.RowFilter = "[" + 12 + "] <> ''";
                            dtReject = dvReject.ToTable();
                            if (dtSuccess.Rows.Count > 0)
                            {
                                SqlBulkCopy bulkCopy = new SqlBulkCopy(strMFConnection);
                                bulkCopy.DestinationTableName = "dbo.tbl_MFBulkExportConfirmation";

                                // These 13 positions follow the line layout that NSEExportFile
                                // writes, with the two trailing positions, left empty on export,
                                // now read as sOrderNo and sErrorCode. Position 13 is
                                // sTransactionNo; ID at 14 is not sent.
                                bulkCopy.ColumnMappings.Add(0, "sReferenceNo");
                                bulkCopy.ColumnMappings.Add(1, "sTransactionType");
                                bulkCopy.ColumnMappings.Add(2, "sSymbol");
                                bulkCopy.ColumnMappings.Add(3, "sSeries");
                                bulkCopy.ColumnMappings.Add(4, "sPurchaseType");
                                bulkCopy.ColumnMappings.Add(5, "sFirstClientID");
                                bulkCopy.ColumnMappings.Add(6, "sDPParticipantId");
                                bulkCopy.ColumnMappings.Add(7, "sDPCode");
                                bulkCopy.ColumnMappings.Add(8, "sBeneficiaryId");
                                bulkCopy.ColumnMappings.Add(9, "sAmount");
                                bulkCopy.ColumnMappings.Add(10, "sUnits");
                                bulkCopy.ColumnMappings.Add(11, "sOrderNo");
                                bulkCopy.ColumnMappings.Add(12, "sErrorCode");
                                bulkCopy.ColumnMappings.Add(13, "sTransactionNo");

                                bulkCopy.BulkCopyTimeout = 0;
                                bulkCopy.BatchSize = 5000;

                                bulkCopy.WriteToServer(dtSuccess);                                
                                bulkCopy.Close();

                                // strTimestamp fills the error-log parameter. The stored
                                // procedure's messages join sbErrors only when it reports failure.
                                objResponse = ImportNSETransaction(strMFConnection, strTransactionNo, strTimestamp); 
                                if (!objResponse.ResponseStatus)
                                {
                                    sbErrors.Append(objResponse.ResponseString);
                                }
                            }

                            if (dtReject.Rows.Count > 0)
                            {
                                // Each row with an error code is rejected in the system one at a
                                // time, with the exchange's code used as the reason.
                                objResponseReject = RejectTransaction(dtReject, strMFConnection, strTimestamp);
                                if (!objResponseReject.ResponseStatus)
                                {
                                    sbErrors.Append(objResponseReject.ResponseString);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Both responses exist here, because they are created as the first
                            // step of the try.
                            objResponse.ResponseStatus = false;
                            objResponseReject.ResponseStatus = false;
                            ErrorLog.WriteLog("ScheduleNSE.cs", "ImportNSEAllotment", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strTimestamp, ex.Message);
                        }

                        #region SendMail

                        // Over-long rows mark the confirmation side as failed; the rejection side
                        // keeps its own status.
                        if (intInvalidRecords > 0)
                        {
                            objResponse.ResponseStatus = false;
                        }
                        if (sbErrors.ToString().Trim().Length > 0)
                        {
                            ErrorLog.WriteUploadFileLog(strTimestamp, sbErrors.ToString());
                        }

                        string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string strTo = MFConfigManager.MF_TO_MAILADDR;
                        string strSubject = "Import NSE Transaction";
                        string strAttachmentFileName = string.Empty;

                        int intTotal = 0;
                        int intFailed = 0;
                        int intSucess = 0;

                        // Worked example: 12 lines, 1 too long, 8 confirmations all processed, and
                        // 3 rejections of which 2 succeed. That gives total 12, success 10 and
                        // failed 2, so the file goes to Failed.
                        intTotal = objResponseReject.TotalRecords + objResponse.TotalRecords + intInvalidRecords;
                        intFailed = objResponseReject.FailedRecords + objResponse.FailedRecords + intInvalidRecords;
                        intSucess = objResponseReject.SucessRecords + objResponse.SucessRecords;

                        if (intTotal != 0 && intTotal == intSucess)
                        {
                            strAttachmentFileName = "";
                            String sSucessFolder = strNSEFolder + "Success\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\Import Transaction_" + DateTime.Now.ToString("HHmm");

                            if (!Directory.Exists(sSucessFolder))
                            {
                                Directory.CreateDirectory(sSucessFolder);
                            }
                         
                            FileInfo objFile = new FileInfo(strFilePath);
                            string strSourceFile = objFile.Name;
                            File.Move(strFilePath, sSucessFolder + "\\" + strSourceFile);
                        }
                        else
                        {

                            string sErrorFolder = strNSEFolder + "Failed\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\Import Transaction_" + DateTime.Now.ToString("HHmm");

                            if (!Directory.Exists(sErrorFolder))
                            {
                                Directory.CreateDirectory(sErrorFolder);
                            }

                            FileInfo objFile = new FileInfo(strFilePath);
                            string strSourceFile = objFile.Name;
                            File.Move(strFilePath, sErrorFolder + "\\" + strSourceFile);
                        }

                        // The log is attached if either side failed.
                        if (!objResponse.ResponseStatus || !objResponseReject.ResponseStatus)
                        {
                            strAttachmentFileName = AdminConfigManager.UPLOAD_LOG_PATH + strTimestamp + ".txt";
                        }

                        // The mail uses the combined totals, not the counts held in objResponse.
                        StringBuilder strMailContent = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH, intTotal, intSucess, intFailed, "Import NSE Transaction");

                        GenericMethods.SendMailToUser(strFrom, strTo, strSubject, strMailContent, strAttachmentFileName);

                        #endregion
                       
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ScheduleNSE","ImportTransactionResponse", ex.Message);
                if (objResponse == null)
                {
                    objResponse = new GenericResponse();
                }
                objResponse.ResponseStatus = false;
            }
            // The caller gets the confirmation side only, after the invalid-row override; with no
            // files this is null.
            return objResponse;
        }

        /// <summary>
        /// Method to Reject Transaction
        /// </summary>
        /// <param name="dtInvalidData"></param>
        /// <param name="strMFConnection"></param>
        /// <param name="strErrLogName"></param>
        /// <returns></returns>
        private static GenericResponse RejectTransaction(DataTable dtInvalidData, string strMFConnection, string strErrLogName)
        {
            GenericResponse objResponseReject = new GenericResponse();
            Database dbCommon = null;
            string strOrderNoReject = string.Empty;
            string strSymbolReject = string.Empty;
            string strErrorReject = string.Empty;
            string strOrdTransType = string.Empty;

            User objUser = new User("CHIEF", string.Empty);
            StringBuilder sbErrValues = new StringBuilder();
            string strUserId = objUser.UserUniqueId;

            objResponseReject.TotalRecords = dtInvalidData.Rows.Count;
            int intFailedCount = 0;
            int intSucessCount = 0;

            for (int i = 0; i < dtInvalidData.Rows.Count; i++)
            {
                dbCommon = DatabaseFactory.CreateDatabase(strMFConnection, true);

                // Column 0 is the reference number that ImportTransactionResponse maps to
                // sReferenceNo, and it is used here to load the transaction.
                strOrderNoReject = dtInvalidData.Rows[i][0].ToString();
                strSymbolReject = dtInvalidData.Rows[i][11].ToString();
                // The reason recorded in the system is "Exchange Rejected - " followed by the code
                // from column 12.
                strErrorReject = "Exchange Rejected - " + dtInvalidData.Rows[i][12].ToString();

                // "1" loads the transaction as type "P"; any other value, including empty, loads
                // it as "R".
                if (dtInvalidData.Rows[i][1].ToString() == "1")
                {
                    strOrdTransType = "P";
                }
                else
                {
                    strOrdTransType = "R";
                }

                GenericResponse objGenericResponse = new GenericResponse();

                TransactionDetails objTransDetails = new TransactionDetails(strOrderNoReject, strOrdTransType, strMFConnection);
                // When the transaction cannot be loaded, the fresh response is tested as is, and
                // the row is counted by its default status.
                if (objTransDetails.IsDetailsRetrieved)
                {
                    objGenericResponse = objTransDetails.CancelOrRejectTransaction((int)TransactionState.Rejected, strUserId,
                        strErrorReject, strMFConnection, ConfigManager.XPLAZA_STATUS, strSymbolReject, objTransDetails.BSEUCCMode, true);
                }

                if (objGenericResponse.ResponseStatus)
                {
                    intSucessCount = intSucessCount + 1;
                }
                else
                {
                    intFailedCount = intFailedCount + 1;
                    sbErrValues.Append("An error occured while processing transaction for Order No. - " + strOrderNoReject + "\r\n");
                }
            }
            objResponseReject.ResponseString = sbErrValues.ToString();

            objResponseReject.SucessRecords = intSucessCount;
            objResponseReject.FailedRecords = intFailedCount;

            // Status is true only when every row passed in was rejected successfully.
            if (objResponseReject.SucessRecords != objResponseReject.TotalRecords)
            {
                objResponseReject.ResponseStatus = false;
            }
            else
            {
                objResponseReject.ResponseStatus = true;
            }
            return objResponseReject;
        }


        /// <summary>
        /// Method to Import NSE Transaction confirmations for Success
        /// </summary>
        /// <param name="strTransactionNo"></param>
        /// <param name="strTransType"></param>
        /// <param name="strMFConnection"></param>
        /// <param name="strErrLogName"></param>
        /// <returns></returns>
        public static GenericResponse ImportNSESuccessTransaction(string strTransactionNo,string strTransType,string strMFConnection, string strErrLogName)
        {
            GenericResponse objResponse = new GenericResponse();
            Database dbCommon = DatabaseFactory.CreateDatabase(strMFConnection, true);

            DataSet dsImpSuccess = null;

            dsImpSuccess = dbCommon.ExecuteDataSet("stp_MFImportNSESuccessTran", strTransactionNo, strTransType, "CHIEF");
            // With fewer than two result tables, the response is returned with no counts filled
            // in; a missing count row would throw to the caller.
            if (dsImpSuccess != null && dsImpSuccess.Tables.Count > 1)
            {
                DataTable dtBillBook = dsImpSuccess.Tables[1];
                DataTable dtCount = dsImpSuccess.Tables[0];

                objResponse.TotalRecords = Convert.ToInt32(dtCount.Rows[0]["TotalCount"]);
                objResponse.FailedRecords = Convert.ToInt32(dtCount.Rows[0]["BadCount"]);
                objResponse.SucessRecords = Convert.ToInt32(dtCount.Rows[0]["ProcessCount"]);

                // For example, TotalCount 8 with ProcessCount 8 gives true, and with ProcessCount
                // 7 gives false.
                if (objResponse.SucessRecords != objResponse.TotalRecords)
                {
                    objResponse.ResponseStatus = false;
                }
                else
                {
                    objResponse.ResponseStatus = true;
                }

                StringBuilder sbErrvalues = new StringBuilder();

                foreach (DataRow dw in dtBillBook.Rows)
                {
                    // Each row of table 1 is reported as an order number that was not found in the
                    // system.
                    sbErrvalues.Append("Order No. - " + Convert.ToString(dw["OrderNo"]) + " does not exist in the system\r\n");
                }
                objResponse.ResponseString = sbErrvalues.ToString();
            }
            return objResponse;
        }

        #region Redemption Reject file

        /// <summary>
        /// Method to Import NSE Transaction Redemption rejections
        /// </summary>
        /// <param name="strTransactionNo"></param>
        /// <param name="strMFConnection"></param>
        /// <param name="strErrLogName"></param>
        /// <returns></returns>
        public static GenericResponse ImportNSERedeemRejTran(string strTransactionNo, string strMFConnection, string strErrLogName)
        {
            GenericResponse objGresp = new GenericResponse();
            Database dbCommon = DatabaseFactory.CreateDatabase(strMFConnection, true);

            DataSet dsImpSuccess = null;

            dsImpSuccess = dbCommon.ExecuteDataSet("stp_MFImportNSERejectedTran", strTransactionNo, "CHIEF");
            // Same result shape as ImportNSESuccessTransaction: a count row first, then one row
            // per unmatched order.
            if (dsImpSuccess != null && dsImpSuccess.Tables.Count > 1)
            {
                DataTable dtBillBook = dsImpSuccess.Tables[1];
                DataTable dtCount = dsImpSuccess.Tables[0];

                objGresp.TotalRecords = Convert.ToInt32(dtCount.Rows[0]["TotalCount"]);
                objGresp.FailedRecords = Convert.ToInt32(dtCount.Rows[0]["BadCount"]);
                objGresp.SucessRecords = Convert.ToInt32(dtCount.Rows[0]["ProcessCount"]);

                // Status is true only when every counted row was processed.
                if (objGresp.SucessRecords != objGresp.TotalRecords)
                {
                    objGresp.ResponseStatus = false;
                }
                else
                {
                    objGresp.ResponseStatus = true;
                }

                StringBuilder sbErrvalues = new StringBuilder();

                foreach (DataRow dw in dtBillBook.Rows)
                {
                    sbErrvalues.Append("Order No. - " + Convert.ToString(dw["OrderNo"]) + " does not exist in the system\r\n");
                }
                objGresp.ResponseString = sbErrvalues.ToString();

            }
            return objGresp;

        }

        #endregion

        #region Export Methods

        /// <summary>
        /// Writes table 0 of dsTrans as comma-separated lines to a new file. It returns the file
        /// name and row counts; when nothing is exported it returns a false status.
        /// </summary>
        public static GenericResponse NSEExportFile(DataSet dsTrans, string strFolderPath)
        {
            GenericResponse objResponse = new GenericResponse();
            // Read from configuration; it is used only in the catch block, for the status update.
            string sSQLConnectionString = GenericConfigManager.MF_CONN_STRING;
            string sOrderNo = string.Empty;
            string sSchemeName = string.Empty;
            string sAmount = string.Empty;
            string sFileName = string.Empty;
            string sFundName = string.Empty;
            string strPath = string.Empty;
            string strOrdTransType = string.Empty;
            string sClientCode = string.Empty;
            string sRTAAccountNo = string.Empty;
            string sInvestorName = string.Empty;
            string strSubBrokCode = string.Empty;
            string strPurchType = string.Empty;
            string strUnits = string.Empty;

            try
            {
                // Named from the current time down to the second. File.CreateText overwrites an
                // existing file, so two exports in the same second write to the same file.
                sFileName = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss") + ".txt";

                // Both tables must have rows; otherwise no folder or file is created and the
                // status is set to false.
                if (dsTrans.Tables[1].Rows.Count > 0 && dsTrans.Tables[0].Rows.Count > 0)
                {
                    // An empty or all-blank path selects the default NSE\Export Transaction folder
                    // under the normalised root.
                    if (strFolderPath.Trim() == "")
                    {
                        if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                        {
                            strPath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";
                        }
                        else
                        {
                            strPath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                        }
                        strPath += "NSE\\";
                        strPath += "Export Transaction" + "\\";
                    }
                    else
                    {
                        // A caller-supplied folder is used exactly as given and joined straight to
                        // the file name, so it has to end with a separator.
                        strPath = strFolderPath;
                    }
                    string filepath = strPath + sFileName;

                    if (!Directory.Exists(strPath))
                    {
                        Directory.CreateDirectory(strPath);

                    }
                    // The writer is closed only at the end of the success path.
                    StreamWriter sw = System.IO.File.CreateText(filepath);
                    String sComma = ','.ToString();
                    if (dsTrans != null)
                    {
                        if (dsTrans.Tables.Count > 0)
                        {
                            for (int j = 0; j < dsTrans.Tables[0].Rows.Count; j++)
                            {
                                sOrderNo = dsTrans.Tables[0].Rows[j]["nTransactionNo"].ToString();
                                strOrdTransType = dsTrans.Tables[0].Rows[j]["TransactionType"].ToString();
                                sFundName = dsTrans.Tables[0].Rows[j]["sSymbol"].ToString();
                                sSchemeName = dsTrans.Tables[0].Rows[j]["Series"].ToString();
                                strPurchType = dsTrans.Tables[0].Rows[j]["PurchaseType"].ToString();
                                sClientCode = dsTrans.Tables[0].Rows[j]["ClientCode"].ToString();
                                sRTAAccountNo = dsTrans.Tables[0].Rows[j]["DPParticipantID"].ToString();
                                sInvestorName = dsTrans.Tables[0].Rows[j]["DepositoryCode"].ToString();
                                strSubBrokCode = dsTrans.Tables[0].Rows[j]["BenficiaryID"].ToString();
                                sAmount = dsTrans.Tables[0].Rows[j]["Amount"].ToString();
                                strUnits = dsTrans.Tables[0].Rows[j]["Units"].ToString();


                                // Each line holds 11 values and two trailing commas, so 13 fields
                                // with the last two empty. Values are written without quoting, so
                                // a comma inside a value adds a field.
                                sw.WriteLine(sOrderNo + sComma + strOrdTransType + sComma + sFundName + sComma + sSchemeName + sComma + strPurchType + sComma + sClientCode + sComma + sRTAAccountNo + sComma + sInvestorName + sComma + strSubBrokCode + sComma + sAmount + sComma + strUnits + sComma + sComma);
                            }
                        }

                    }
                    // Every row of table 0 counts as a success; no row-level failure is tracked
                    // here.
                    objResponse.ResponseStatus = true;
                    objResponse.ResponseString = sFileName;
                    objResponse.SucessRecords = dsTrans.Tables[0].Rows.Count;
                    objResponse.FailedRecords = 0;
                    objResponse.TotalRecords = dsTrans.Tables[0].Rows.Count;
                    // Closing the writer flushes the buffered lines to disk.
                    sw.Close();
                }
                else
                {
                    objResponse.ResponseStatus = false;
                }
            }
            catch (Exception)
            {
                // The exception is swallowed. If data was present, the first value of table 1 and
                // the literal 2 go to ScheduleExport.UpdateExportStatus with the configured
                // connection string, and the response keeps whatever fields were set before the
                // failure.
                if (dsTrans.Tables[1].Rows.Count > 0 && dsTrans.Tables[0].Rows.Count > 0)
                {
                    ScheduleExport.UpdateExportStatus(dsTrans.Tables[1].Rows[0][0].ToString(), 2, sSQLConnectionString);
                }
            }
            return objResponse;
        }

        #endregion
        #endregion
    }
}
