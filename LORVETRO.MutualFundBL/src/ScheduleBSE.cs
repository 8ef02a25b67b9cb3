/*
 * Runs the scheduled file exchange with BSE for mutual fund orders. It picks up pipe-delimited
 * text files dropped into subfolders of the BSE folder under the configured scheduler root, loads
 * them into the database, and writes outgoing order, SIP and mandate files into export folders.
 * Seven of the nine imports hand each file to SchemeMaster or NAVDetails. The redemption and
 * allotment imports parse the file themselves, drop rows that break the configured column lengths,
 * bulk-copy the rest into dbo.tbl_MFBulkBSETransaction and let a stored procedure process that
 * batch through ImportBSETransaction. After each imported file, its result counts decide whether
 * it moves to a dated Success or Failed folder, and a summary mail built from the same counts goes
 * to the configured address.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.IO;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.UserBL;
using LORVETRO.GenericBL;
using System.Net.Mail;
using LORVETRO.TradingBL;
namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Holds static entry points that a scheduler calls independently. None of them reads the
    /// instance fields; each rebuilds its folder paths from
    /// MFConfigManager.MF_SCHEDULER_ROOT_FOLDER and receives the mutual fund connection string as
    /// an argument or reads it from GenericConfigManager.
    /// </summary>
    public class ScheduleBSE
    {
        private Database dbWebAdmin;
        private string strConnection = string.Empty;

        /// <summary>
        /// Only stores the connection string. The import and export methods are static and take
        /// their connection string as a parameter, so they do not need an instance to run.
        /// </summary>
        public ScheduleBSE(string strConnString)
        {
            strConnection = strConnString;
        }

        #region Create BSE Folder
        /// <summary>
        /// Prepares the four input folders that the scheme, NAV, redemption and allotment imports
        /// scan. The other import folders (SIP master, mandate, provisional, cancellation and
        /// registration) are not created here; their own methods create them on demand.
        /// </summary>
        public static void CreateBSEFolder()
        {
            try
            {
                string schedulerBSEFolder = string.Empty;
                string schemeFolder = string.Empty;
                string navFolder = string.Empty;
                string redemptionFolder = string.Empty;
                string allotmentFolder = string.Empty;
                // Normalises the root so exactly one separator precedes "BSE". For example, a root
                // of "Root" becomes "Root\BSE\", and a root of "Root\" also becomes "Root\BSE\"
                // rather than "Root\\BSE\".
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\BSE\\";

                }
                else
                {
                    schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "BSE\\";
                }

                schemeFolder = schedulerBSEFolder + "SchemeMaster\\";
                navFolder = schedulerBSEFolder + "NAV\\";
                redemptionFolder = schedulerBSEFolder + "Redemption\\";
                allotmentFolder = schedulerBSEFolder + "Allotment\\";

                // Directory.CreateDirectory also creates any missing parent, so the first call
                // builds the BSE folder too. The Exists checks make repeated scheduler runs no-ops
                // once the folders are there.
                if (!Directory.Exists(schemeFolder))
                    Directory.CreateDirectory(schemeFolder);

                if (!Directory.Exists(navFolder))
                    Directory.CreateDirectory(navFolder);

                if (!Directory.Exists(redemptionFolder))
                    Directory.CreateDirectory(redemptionFolder);

                if (!Directory.Exists(allotmentFolder))
                    Directory.CreateDirectory(allotmentFolder);


            }
            catch (Exception ex)
            {
                // Failures are only logged and the method returns void, so a caller cannot tell
                // whether the folders exist. Each import method repeats its own folder check
                // before scanning for this reason.
                ErrorLog.WriteLog("ScheduleBSE.cs", "CreateBSEFolder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }
        #endregion

        #region Import BSE Scheme Master
        /// <summary>
        /// Imports every .txt file waiting in BSE\SchemeMaster one at a time through
        /// SchemeMaster.UploadExchSchemeMaster, archives each file and mails a summary per file.
        /// The value returned is the response for the last file handled, or a fresh response when
        /// the folder held no .txt files.
        /// </summary>
        public static GenericResponse ImportBSEScheme(string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            string[] fileNames = null;
            try
            {
                string schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string schemeFolder = string.Empty;
                // Same root normalisation as CreateBSEFolder, written in two steps: a separator is
                // added only when missing, and "BSE\" is appended in every case.
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";

                }
                schedulerBSEFolder += "BSE\\";
                schemeFolder = schedulerBSEFolder + "SchemeMaster\\";
                string strFileLine = string.Empty;


                // Creating the folder before the scan keeps Directory.GetFiles from throwing on a
                // first run where the folder does not exist yet.
                if (!Directory.Exists(schemeFolder))
                    Directory.CreateDirectory(schemeFolder);

                SchemeMaster objScheme = new SchemeMaster(strMFConnection);


                // The file list is a snapshot taken once. Files copied in while the loop runs wait
                // for the next scheduled run, and only top-level files are returned, not files in
                // subfolders.
                fileNames = Directory.GetFiles(schemeFolder, "*.txt");
                if (fileNames.Length > 0)
                {

                    foreach (string fileName in fileNames)
                    {
                        // The upload name is the current time down to the second. It names the log
                        // that ErrorLog.WriteUploadFileLog writes and the attachment picked
                        // further down, so two files handled within the same second share one log
                        // name.
                        string strUploadFileName = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");
                        // This log path sits inside the watched folder and ends in .txt, so it
                        // would match the next run's *.txt search if it were left behind. It is
                        // deleted right after the input file is moved, in both the success and the
                        // failed branch.
                        string strInputUploadLogFile = schemeFolder + "BSE_" + DateTime.Now.ToString("ddMMMyyyy") + "_" + DateTime.Now.ToString("HHmm") + ".txt";
                        try
                        {

                            // The whole file is handed to SchemeMaster with exchange name "BSE".
                            // The returned counts (TotalRecords, SucessRecords, FailedRecords)
                            // drive the folder choice, the attachment and the mail body below.
                            objGenericResponse = objScheme.UploadExchSchemeMaster(fileName, strUploadFileName, "BSE", strInputUploadLogFile);

                        }
                        catch (Exception ex)
                        {
                            // A new response replaces whatever the previous iteration left in
                            // objGenericResponse, so the folder choice and the mail for this file
                            // never reuse another file's counts.
                            objGenericResponse = new GenericResponse();
                            objGenericResponse.ResponseStatus = false;
                            ErrorLog.WriteLog("ScheduleBSE.cs", "ImportBSEScheme", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strUploadFileName, ex.Message);
                        }


                        string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string stTo = MFConfigManager.MF_TO_MAILADDR;
                        string strSubject = "Import BSE Scheme ";
                        string strAttachment = string.Empty;
                        // This rule is looser than in most other imports. Since a success count is
                        // never negative, any file with a non-zero total goes to Success. For
                        // example, Total 10 and Success 3 still moves to Success, while a file
                        // that reports Total 0, or whose upload threw, moves to Failed.
                        if (objGenericResponse.TotalRecords != 0 && objGenericResponse.SucessRecords >= 0)
                        {
                            strAttachment = "";
                            // The archive path is BSE\Success\<ddMMMyyyy>\SchemeMaster_<HHmm>, so
                            // files finished within the same minute share one folder. File.Move
                            // throws if that folder already holds a file with the same name; here
                            // that exception reaches the outer catch and ends the loop for the
                            // remaining files.
                            string destinationFolder = schedulerBSEFolder + @"Success\" + DateTime.Now.ToString("ddMMMyyyy") + @"\SchemeMaster_" + DateTime.Now.ToString("HHmm");
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                            string filenameMove = new FileInfo(fileName).Name;
                            File.Move(fileName, destinationFolder + "\\" + filenameMove);
                            File.Delete(strInputUploadLogFile);
                        }
                        else
                        {
                            string destinationFolder = schedulerBSEFolder + @"Failed\" + DateTime.Now.ToString("ddMMMyyyy") + @"\SchemeMaster_" + DateTime.Now.ToString("HHmm");
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                            string filenameMove = new FileInfo(fileName).Name;
                            File.Move(fileName, destinationFolder + "\\" + filenameMove);
                            File.Delete(strInputUploadLogFile);
                        }

                        // The attachment is chosen by ResponseStatus, not by the folder branch. A
                        // file can be archived as Success and still carry the upload log when the
                        // upload reported a false status.
                        if (!objGenericResponse.ResponseStatus)
                        {
                            strAttachment = AdminConfigManager.UPLOAD_LOG_PATH + @"\" + strUploadFileName + ".txt";
                        }



                        // MailBody fills the template at MF_SENDMAIL_TEMPLATEFILE_PATH with the
                        // three counts and a label. One mail is sent per input file, not one per
                        // run.
                        StringBuilder sbMailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH,
                           objGenericResponse.TotalRecords, objGenericResponse.SucessRecords, objGenericResponse.FailedRecords
                           , "Import BSE Scheme Master");

                        GenericMethods.SendMailToUser(strFrom, stTo, strSubject,
                            sbMailBody, strAttachment);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only by failures outside the per-file upload call, such as folder
                // creation, the scan, or a File.Move. The files already processed keep their
                // archive location and mail.
                ErrorLog.WriteLog("ScheduleBSE.cs", "ImportBSEScheme", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                objGenericResponse.ResponseStatus = false;
            }
            return objGenericResponse;
        }
        #endregion

        #region Import BSE SIP Master
        /// <summary>
        /// Imports SIP master files from BSE\SIPMaster through SchemeMaster.UploadSIPMasterBse. It
        /// follows the same per-file steps as ImportBSEScheme, including the loose success rule,
        /// the SchemeMaster_ archive folder name, the subject and the mail label, so mails and
        /// archive folders from both imports look alike.
        /// </summary>
        public static void ImportBSESIP(string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            string[] fileNames = null;
            try
            {
                string schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string schemeFolder = string.Empty;
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";

                }
                schedulerBSEFolder += "BSE\\";
                schemeFolder = schedulerBSEFolder + "SIPMaster\\";
                string strFileLine = string.Empty;


                if (!Directory.Exists(schemeFolder))
                    Directory.CreateDirectory(schemeFolder);

                SchemeMaster objScheme = new SchemeMaster(strMFConnection);



                fileNames = Directory.GetFiles(schemeFolder, "*.txt");
                if (fileNames.Length > 0)
                {

                    // Every iteration takes fresh timestamps, so each file gets its own upload log
                    // name and input log path unless two files finish within the same second or
                    // minute.
                    foreach (string fileName in fileNames)
                    {
                        string strUploadFileName = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");
                        string strInputUploadLogFile = schemeFolder + "BSE_" + DateTime.Now.ToString("ddMMMyyyy") + "_" + DateTime.Now.ToString("HHmm") + ".txt";
                        try
                        {

                            // The response from the SIP master upload drives the folder choice,
                            // the attachment and the mail exactly as in the scheme master import.
                            objGenericResponse = objScheme.UploadSIPMasterBse(fileName, strUploadFileName, "BSE", strInputUploadLogFile);

                        }
                        catch (Exception ex)
                        {
                            objGenericResponse = new GenericResponse();
                            objGenericResponse.ResponseStatus = false;
                            ErrorLog.WriteLog("ScheduleBSE.cs", "ImportBSEScheme", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strUploadFileName, ex.Message);
                        }


                        string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string stTo = MFConfigManager.MF_TO_MAILADDR;
                        string strSubject = "Import BSE Scheme ";
                        string strAttachment = string.Empty;
                        // Any non-zero total counts as success here too. For example, Total 4 with
                        // Success 0 still moves to the Success folder, while the false
                        // ResponseStatus (if the upload reports one) still attaches the log.
                        if (objGenericResponse.TotalRecords != 0 && objGenericResponse.SucessRecords >= 0)
                        {
                            if (objGenericResponse.SucessRecords == 0)
                                strAttachment = "";
                            string destinationFolder = schedulerBSEFolder + @"Success\" + DateTime.Now.ToString("ddMMMyyyy") + @"\SchemeMaster_" + DateTime.Now.ToString("HHmm");
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                            string filenameMove = new FileInfo(fileName).Name;
                            File.Move(fileName, destinationFolder + "\\" + filenameMove);
                            File.Delete(strInputUploadLogFile);
                        }
                        else
                        {
                            string destinationFolder = schedulerBSEFolder + @"Failed\" + DateTime.Now.ToString("ddMMMyyyy") + @"\SchemeMaster_" + DateTime.Now.ToString("HHmm");
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                            string filenameMove = new FileInfo(fileName).Name;
                            File.Move(fileName, destinationFolder + "\\" + filenameMove);
                            File.Delete(strInputUploadLogFile);
                        }

                        // The upload log path is rebuilt from the same strUploadFileName that
                        // ErrorLog.WriteUploadFileLog used in the catch, so the attachment names
                        // the log of this file.
                        if (!objGenericResponse.ResponseStatus)
                        {
                            strAttachment = AdminConfigManager.UPLOAD_LOG_PATH + @"\" + strUploadFileName + ".txt";
                        }



                        StringBuilder sbMailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH,
                           objGenericResponse.TotalRecords, objGenericResponse.SucessRecords, objGenericResponse.FailedRecords
                           , "Import BSE Scheme Master");

                        GenericMethods.SendMailToUser(strFrom, stTo, strSubject,
                            sbMailBody, strAttachment);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ScheduleBSE.cs", "ImportBSEScheme", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                objGenericResponse.ResponseStatus = false;
            }
        }

        #endregion

        #region ImportBSEMandate
        /// <summary>
        /// Imports mandate files from the "Import BSEMandate File" folder through
        /// SchemeMaster.UploadBSEMandateFile. It uses the strict success rule, archives under
        /// Mandate_&lt;HHmm&gt; and mails with the subject "Mandate Import BSE".
        /// </summary>
        public static void ImportBSEMandate(string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            string[] fileNames = null;
            try
            {
                string schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string schemeFolder = string.Empty;
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";

                }
                schedulerBSEFolder += "BSE\\";
                schemeFolder = schedulerBSEFolder + "Import BSEMandate File\\";
                string strFileLine = string.Empty;


                if (!Directory.Exists(schemeFolder))
                    Directory.CreateDirectory(schemeFolder);

                SchemeMaster objScheme = new SchemeMaster(strMFConnection);


                fileNames = Directory.GetFiles(schemeFolder, "*.txt");
                if (fileNames.Length > 0)
                {

                    foreach (string fileName in fileNames)
                    {
                        string strUploadFileName = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");
                        string strInputUploadLogFile = schemeFolder + "BSE_" + DateTime.Now.ToString("ddMMMyyyy") + "_" + DateTime.Now.ToString("HHmm") + ".txt";
                        try
                        {

                            // The mandate upload receives the same four arguments as the other
                            // SchemeMaster uploads: the input path, the upload log name, the
                            // exchange name and the input log path.
                            objGenericResponse = objScheme.UploadBSEMandateFile(fileName, strUploadFileName, "BSE", strInputUploadLogFile);

                        }
                        catch (Exception ex)
                        {
                            objGenericResponse = new GenericResponse();
                            objGenericResponse.ResponseStatus = false;
                            ErrorLog.WriteLog("ScheduleBSE.cs", "ImportBSESMandate", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strUploadFileName, ex.Message);
                        }


                        string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string stTo = MFConfigManager.MF_TO_MAILADDR;
                        string strSubject = "Mandate Import BSE";
                        string strAttachment = string.Empty;
                        // A file counts as successful only when every record was processed. For
                        // example, Total 10 and Success 10 goes to Success, but Total 10 and
                        // Success 9 goes to Failed, and so does Total 0.
                        if (objGenericResponse.TotalRecords != 0 && objGenericResponse.TotalRecords == objGenericResponse.SucessRecords)
                        {
                            strAttachment = "";
                            string destinationFolder = schedulerBSEFolder + @"Success\" + DateTime.Now.ToString("ddMMMyyyy") + @"\Mandate_" + DateTime.Now.ToString("HHmm");
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                            string filenameMove = new FileInfo(fileName).Name;
                            File.Move(fileName, destinationFolder + "\\" + filenameMove);
                            File.Delete(strInputUploadLogFile);
                        }
                        else
                        {
                            string destinationFolder = schedulerBSEFolder + @"Failed\" + DateTime.Now.ToString("ddMMMyyyy") + @"\Mandate_" + DateTime.Now.ToString("HHmm");
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                            string filenameMove = new FileInfo(fileName).Name;
                            File.Move(fileName, destinationFolder + "\\" + filenameMove);
                            File.Delete(strInputUploadLogFile);
                        }

                        if (!objGenericResponse.ResponseStatus)
                        {
                            strAttachment = AdminConfigManager.UPLOAD_LOG_PATH + @"\" + strUploadFileName + ".txt";
                        }



                        // The mail body label here is the same "Provisional Import BSE" text that
                        // the provisional SIP import uses, while the subject differs.
                        StringBuilder sbMailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH,
                           objGenericResponse.TotalRecords, objGenericResponse.SucessRecords, objGenericResponse.FailedRecords
                           , "Provisional Import BSE");

                        GenericMethods.SendMailToUser(strFrom, stTo, strSubject,
                            sbMailBody, strAttachment);

                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ScheduleBSE.cs", "ImportBSESMandate", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                objGenericResponse.ResponseStatus = false;
            }
        }
        #endregion

        #region ImportBSESIPPROVISIONAL
        /// <summary>
        /// Imports provisional SIP files from BSE\BSEPROVISIONAL through
        /// SchemeMaster.UploadBSESIPProvisionalFile. It uses the strict all-records rule and
        /// archives under BSEPROVISIONAL_&lt;HHmm&gt; in the dated Success or Failed folder.
        /// </summary>
        public static void ImportBSESIPProvisional(string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            string[] fileNames = null;
            try
            {
                string schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string schemeFolder = string.Empty;
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";

                }
                schedulerBSEFolder += "BSE\\";
                schemeFolder = schedulerBSEFolder + "BSEPROVISIONAL\\";
                string strFileLine = string.Empty;


                if (!Directory.Exists(schemeFolder))
                    Directory.CreateDirectory(schemeFolder);

                SchemeMaster objScheme = new SchemeMaster(strMFConnection);


                fileNames = Directory.GetFiles(schemeFolder, "*.txt");
                if (fileNames.Length > 0)
                {

                    foreach (string fileName in fileNames)
                    {
                        string strUploadFileName = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");
                        string strInputUploadLogFile = schemeFolder + "BSE_" + DateTime.Now.ToString("ddMMMyyyy") + "_" + DateTime.Now.ToString("HHmm") + ".txt";
                        try
                        {


                            // Exceptions from the provisional upload are logged under this
                            // method's name and to the upload log, and the file still gets
                            // archived and mailed below.
                            objGenericResponse = objScheme.UploadBSESIPProvisionalFile(fileName, strUploadFileName, "BSE", strInputUploadLogFile);

                        }
                        catch (Exception ex)
                        {
                            objGenericResponse = new GenericResponse();
                            objGenericResponse.ResponseStatus = false;
                            ErrorLog.WriteLog("ScheduleBSE.cs", "ImportBSESIPProvisional", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strUploadFileName, ex.Message);
                        }


                        string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string stTo = MFConfigManager.MF_TO_MAILADDR;
                        string strSubject = "Import BSE Scheme ";
                        string strAttachment = string.Empty;
                        // Total must equal Success and be non-zero. For example, 0 of 0 or 5 of 6
                        // lands in Failed.
                        if (objGenericResponse.TotalRecords != 0 && objGenericResponse.TotalRecords == objGenericResponse.SucessRecords )
                        {
                            strAttachment = "";
                            string destinationFolder = schedulerBSEFolder + @"Success\" + DateTime.Now.ToString("ddMMMyyyy") + @"\BSEPROVISIONAL_" + DateTime.Now.ToString("HHmm");
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                            string filenameMove = new FileInfo(fileName).Name;
                            File.Move(fileName, destinationFolder + "\\" + filenameMove);
                            File.Delete(strInputUploadLogFile);
                        }
                        else
                        {
                            string destinationFolder = schedulerBSEFolder + @"Failed\" + DateTime.Now.ToString("ddMMMyyyy") + @"\BSEPROVISIONAL_" + DateTime.Now.ToString("HHmm");
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                            string filenameMove = new FileInfo(fileName).Name;
                            File.Move(fileName, destinationFolder + "\\" + filenameMove);
                            File.Delete(strInputUploadLogFile);
                        }

                        if (!objGenericResponse.ResponseStatus)
                        {
                            strAttachment = AdminConfigManager.UPLOAD_LOG_PATH + @"\" + strUploadFileName + ".txt";
                        }



                        StringBuilder sbMailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH,
                           objGenericResponse.TotalRecords, objGenericResponse.SucessRecords, objGenericResponse.FailedRecords
                           , "Provisional Import BSE");

                        GenericMethods.SendMailToUser(strFrom, stTo, strSubject,
                            sbMailBody, strAttachment);

                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ScheduleBSE.cs", "ImportBSESIPProvisional", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                objGenericResponse.ResponseStatus = false;
            }
        }
        #endregion

        #region Import NAV Scheme
        /// <summary>
        /// Imports NAV files from BSE\NAV through NAVDetails.ImportBSEFile. The caller's
        /// dtUploadColumns describes the expected columns. Unlike the SchemeMaster imports it
        /// creates no input log file, so nothing is deleted after the move. It returns the last
        /// file's response.
        /// </summary>
        public static GenericResponse ImportNAVScheme(string strMFConnection, DataTable dtUploadColumns)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            string[] fileNames = null;
            try
            {
                string schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string navFolder = string.Empty;
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";

                }
                schedulerBSEFolder += "BSE\\";
                navFolder = schedulerBSEFolder + "NAV\\";
                string strFileLine = string.Empty;


                if (!Directory.Exists(navFolder))
                    Directory.CreateDirectory(navFolder);

                NAVDetails objScheme = new NAVDetails(strMFConnection);



                fileNames = Directory.GetFiles(navFolder, "*.txt");
                if (fileNames.Length > 0)
                {

                    foreach (string fileName in fileNames)
                    {


                        // Only the upload log name is needed here, because
                        // NAVDetails.ImportBSEFile takes no separate input log path.
                        string strUploadFileName = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");
                        try
                        {
                            // The column definitions are passed straight through; this method does
                            // no parsing of its own.
                            objGenericResponse = objScheme.ImportBSEFile(fileName, strUploadFileName, dtUploadColumns);

                        }
                        catch (Exception ex)
                        {
                            objGenericResponse = new GenericResponse();
                            objGenericResponse.ResponseStatus = false;
                            ErrorLog.WriteLog("ScheduleBSE.cs", "ImportNAVScheme", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strUploadFileName, ex.Message);
                        }


                        string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string stTo = MFConfigManager.MF_TO_MAILADDR;
                        string strSubject = "Import BSE NAV";
                        string strAttachment = string.Empty;
                        // The strict rule applies: a NAV file is archived as Success only if every
                        // record was imported, for example 250 of 250.
                        if (objGenericResponse.TotalRecords != 0 && objGenericResponse.TotalRecords == objGenericResponse.SucessRecords)
                        {
                            strAttachment = "";
                            string destinationFolder = schedulerBSEFolder + @"Success\" + DateTime.Now.ToString("ddMMMyyyy") + @"\NAV_" + DateTime.Now.ToString("HHmm");
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                            string filenameMove = new FileInfo(fileName).Name;
                            File.Move(fileName, destinationFolder + "\\" + filenameMove);
                        }
                        else
                        {
                            string destinationFolder = schedulerBSEFolder + @"Failed\" + DateTime.Now.ToString("ddMMMyyyy") + @"\NAV_" + DateTime.Now.ToString("HHmm");
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                            string filenameMove = new FileInfo(fileName).Name;
                            File.Move(fileName, destinationFolder + "\\" + filenameMove);
                        }

                        if (!objGenericResponse.ResponseStatus)
                        {
                            strAttachment = AdminConfigManager.UPLOAD_LOG_PATH + @"\" + strUploadFileName + ".txt";
                        }
                        StringBuilder sbMailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH,
                            objGenericResponse.TotalRecords, objGenericResponse.SucessRecords, objGenericResponse.FailedRecords
                            , "Import BSE NAV");

                        GenericMethods.SendMailToUser(strFrom, stTo, strSubject,
                            sbMailBody, strAttachment);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ScheduleBSE.cs", "ImportNAVScheme", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                objGenericResponse.ResponseStatus = false;
            }
            return objGenericResponse;
        }

        #endregion

        #region Export BSE Transaction

        /// <summary>
        /// Fetches pending BSE orders through ScheduleExport.GetTransactionForExport and writes
        /// them to an export file, either in the lump-sum layout or, when IsXSIP is true, in the
        /// XSIP layout. A summary mail follows when there was something to export.
        /// </summary>
        public static GenericResponse ExportBSETransaction(string strMFConnection, string strPurchaseCutoffAmt, Boolean bCutoffAllowed, Int32 intBSECutoffRange, Boolean bNFOTransactionsOnly, bool IsXSIP = false)
        {
            // ExportBSETransaction and ExportMandateReport both lock on the ScheduleBSE type
            // object, so within one process the two exports never run at the same time and two
            // overlapping scheduler ticks cannot write files concurrently.
            lock (typeof(ScheduleBSE))
            {
                GenericResponse objResponse = new GenericResponse();
                DataSet dsTrans = null;

                // The two branches pass the same arguments to GetTransactionForExport except the
                // final boolean, which equals IsXSIP, and they hand the dataset to the matching
                // writer.
                if (IsXSIP == true)
                {
                    dsTrans = ScheduleExport.GetTransactionForExport(Convert.ToInt32("3"), strMFConnection, strPurchaseCutoffAmt, bCutoffAllowed,
                            intBSECutoffRange, bNFOTransactionsOnly, "01-Jan-1980 00:00:00", "", "A", "1", "CHIEF", "", "", true, null, true);
                    objResponse = BSEExportFileXSIP(dsTrans, "");
                }

                else
                {
                    dsTrans = ScheduleExport.GetTransactionForExport(Convert.ToInt32("3"), strMFConnection, strPurchaseCutoffAmt, bCutoffAllowed,
                     intBSECutoffRange, bNFOTransactionsOnly, "01-Jan-1980 00:00:00", "", "A", "1", "CHIEF", "", "", true, null, false);
                    objResponse = BSEExportFile(dsTrans, "");

                }
                // The mail condition mirrors the writers' own check on both tables. When either
                // table is empty, no file is written and no mail is sent, and the writer's false
                // response is returned.
                if (dsTrans.Tables[1].Rows.Count > 0 && dsTrans.Tables[0].Rows.Count > 0)
                {

                    string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                    string stTo = MFConfigManager.MF_TO_MAILADDR;
                    string strSubject = "Export BSE Transaction";


                    // The counts come from the writer, which reports every row of Tables[0] as a
                    // success once the file has been written.
                    StringBuilder sbMailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH,
                      objResponse.TotalRecords, objResponse.SucessRecords, objResponse.FailedRecords
                      , "Export BSE Transaction");

                    GenericMethods.SendMailToUser(strFrom, stTo, strSubject,
                        sbMailBody
                        , "");

                }
                return objResponse;

            }
        }


        #endregion

        #region Export Mandate Report
        /// <summary>
        /// Fetches mandates through ScheduleExport.GetMandateReport, writes them with
        /// BSEMandateFile and sends a summary mail if any row was found. It shares the type-level
        /// lock with ExportBSETransaction.
        /// </summary>
        public static GenericResponse ExportMandateReport(string strMFConnection)
        {
            lock (typeof(ScheduleBSE))
            {
                GenericResponse objResponse = new GenericResponse();
                DataSet dsTrans = null;

                dsTrans = ScheduleExport.GetMandateReport(strMFConnection);
                // The empty string tells BSEMandateFile to use its default export folder under the
                // scheduler root.
                objResponse = BSEMandateFile(dsTrans, "");

                // Only Tables[0] is checked, which is the same condition BSEMandateFile uses
                // before writing. The mail subject reuses the transaction export text, while the
                // body label reads "Mandate Report".
                if (dsTrans.Tables[0].Rows.Count > 0 && dsTrans.Tables[0].Rows.Count > 0)
                {

                    string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                    string stTo = MFConfigManager.MF_TO_MAILADDR;
                    string strSubject = "Export BSE Transaction";


                    StringBuilder sbMailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH,
                      objResponse.TotalRecords, objResponse.SucessRecords, objResponse.FailedRecords
                      , "Mandate Report");

                    GenericMethods.SendMailToUser(strFrom, stTo, strSubject,
                        sbMailBody
                        , "");

                }
                return objResponse;

            }
        }
        #endregion

        #region Import BSE Redemption
        /// <summary>
        /// Parses redemption files from BSE\Redemption line by line. It drops rows whose fields
        /// exceed the configured lengths, bulk-copies the rest into dbo.tbl_MFBulkBSETransaction
        /// tagged with type "R" and a batch number, and then lets ImportBSETransaction process that
        /// batch. Dropped rows are added to the total and failed counts before the file is archived
        /// and mailed.
        /// </summary>
        public static GenericResponse ImportBSERedemption(string strMFConnection, DataTable dtUploadColumns)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            GenericResponse objGenericResponse1 = null;

            string[] fileNames = null;
            string strUploadFileName = string.Empty;

            string schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
            string redemptionFolder = string.Empty;
            int totalCount = 0;
            StringBuilder strErrorMsg = null;
            // The lookups below use col + 1, so this dictionary is keyed from 1 for the first data
            // column. Each entry supplies the MaxLength and DisplayName used in the length check.
            Dictionary<int, MFManager.UploadRowTemplate> arrColumn = MFManager.GetUploadColumns(dtUploadColumns, 3, 1);

            if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
            {
                schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";
            }
            schedulerBSEFolder += "BSE\\";
            redemptionFolder = schedulerBSEFolder + "Redemption\\";
            string strExceptionMessage = string.Empty;

            Int32 ncount = 0, nTotalCount = 0;

            if (!Directory.Exists(redemptionFolder))
                Directory.CreateDirectory(redemptionFolder);

            ScheduleBSE objScheme = new ScheduleBSE(strMFConnection);



            // Each file is handled in its own try block, so a parse or database error in one file
            // does not stop the others. Only the archive and mail steps after the try can end the
            // loop.
            fileNames = Directory.GetFiles(redemptionFolder, "*.txt");
            if (fileNames.Length > 0)
            {

                foreach (string fileName in fileNames)
                {
                    StreamReader sr = null;
                    try
                    {
                        // Both the response and the error text are reset per file, so counts and
                        // messages never carry over from the previous file.
                        objGenericResponse1 = new GenericResponse();
                        totalCount = 0;

                        strErrorMsg = new StringBuilder();

                        // The reader is closed before the file is moved, by the catch when reading
                        // throws.
                        sr = new StreamReader(fileName);
                        strUploadFileName = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");

                        DataRow aRow = null;
                        string strLine = string.Empty;
                        string[] strFields = null;
                        DataTable dtUpload = new DataTable("Details");
                        bool bRowCreateFlag = true;
                        // This number, taken once per file and down to the second, is written into
                        // every row of the file and passed to ImportBSETransaction, so the
                        // procedure can pick out exactly this batch from the shared bulk table.
                        string strTransactionNo = DateTime.Now.ToString("ddMMyyyyHHmmss");

                        while ((strLine = sr.ReadLine()) != null)
                        {
                            if (strLine.Length > 0)
                            {

                                // Dropping one trailing pipe stops Split from producing an extra
                                // empty field. For example, "a|b|" becomes "a|b" and gives 2
                                // fields, not 3.
                                if (strLine.EndsWith("|"))
                                {
                                    strLine = strLine.Substring(0, strLine.Length - 1);
                                }
                                strFields = strLine.Split('|');

                                // The first non-empty line fixes the column layout. With 24
                                // fields, data columns are "0" to "23", sTransactionType is
                                // ordinal 24 (nTotalCount), sTransactionNo is ordinal 25 (ncount),
                                // and ID is ordinal 26.
                                if (bRowCreateFlag)
                                {
                                    for (int i = 0; i < strFields.Length; i++)
                                    {
                                        dtUpload.Columns.Add(new DataColumn(i.ToString(), typeof(string)));
                                    }
                                    dtUpload.Columns.Add(new DataColumn("sTransactionType", typeof(string)));
                                    dtUpload.Columns.Add(new DataColumn("sTransactionNo", typeof(string)));
                                    // The auto-increment ID is the only stable key that ties a row
                                    // in dtUpload to the same row in the copy dtTemp once removals
                                    // have shifted the copy's indexes.
                                    DataColumn Col = new DataColumn("ID", System.Type.GetType("System.Int32"));
                                    Col.AutoIncrement = true;
                                    Col.AutoIncrementSeed = 1;
                                    dtUpload.Columns.Add(Col);
                                    nTotalCount = strFields.Length;
                                    ncount = strFields.Length + 1;
                                    bRowCreateFlag = false;
                                }
                                // Later lines fill the same layout by position. A line with fewer
                                // fields than the first leaves its trailing data columns null.
                                aRow = dtUpload.NewRow();
                                for (int i = 0; i < strFields.Length; i++)
                                {
                                    aRow[i] = strFields[i].Trim();
                                }
                                // "R" marks these rows as redemptions; the allotment import writes
                                // "P". The same letter is passed to ImportBSETransaction with the
                                // batch number.
                                aRow["sTransactionType"] = "R";
                                aRow["sTransactionNo"] = strTransactionNo;
                                dtUpload.Rows.Add(aRow);
                            }
                        }
                        sr.Close();
                        sr.Dispose();

                        // The checks walk dtUpload by index while rejected rows are removed from
                        // this copy, so removals never shift the rows still being checked. Only
                        // the copy is written to the server.
                        DataTable dtTemp = dtUpload.Copy();
                        bool bRowMandatoryFlag = false;
                        bool bRowLengthFlag = false;
                        // The last three columns (type, batch number and ID) are not
                        // length-checked. With the 24-field example above, the table has 27
                        // columns, dataCount is 27, and the loop checks columns 0 to 23 against
                        // dictionary keys 1 to 24. The cap of 31 limits the check to 28 data
                        // columns.
                        int dataCount = dtUpload.Columns.Count > 31 ? 31 : dtUpload.Columns.Count;
                        for (int row = 0; row < dtUpload.Rows.Count; row++)
                        {
                            bRowMandatoryFlag = false;
                            bRowLengthFlag = false;
                            for (int col = 0; col < (dataCount - 3); col++)
                            {
                                // A null field's ToString is empty, so missing fields always pass
                                // this check. Only over-long values reject a row.
                                if (dtUpload.Rows[row][col].ToString().Trim().Length > arrColumn[col + 1].MaxLength)
                                {
                                    bRowMandatoryFlag = true;
                                    if (!bRowLengthFlag)
                                    {
                                        // Column 1 is the field mapped to sOrderNo, so each
                                        // rejected row's message starts with its order number and
                                        // then lists every over-long column on the same line.
                                        strErrorMsg.Append("For Order No. - " + dtUpload.Rows[row][1].ToString() + " - ");
                                        bRowLengthFlag = true;
                                    }
                                    strErrorMsg.Append(arrColumn[col + 1].DisplayName + " should not be more than " + arrColumn[col + 1].MaxLength + " characters  | ");
                                }
                            }
                            // A rejected row is counted once in totalCount however many of its
                            // columns are too long, and it is removed from the copy by its ID.
                            if (bRowMandatoryFlag)
                            {
                                totalCount++;
                                strErrorMsg.Append("\r\n");
                                string filterFlag = "ID=" + dtUpload.Rows[row]["ID"].ToString() ?? "";
                                DataRow[] dr = dtTemp.Select(filterFlag);
                                dtTemp.Rows.Remove(dr[0]);
                            }

                        }

                        // When every row was rejected or the file had no non-empty lines, nothing
                        // is written and the procedure is not called. In that case
                        // objGenericResponse1 stays the fresh response created for this file.
                        if (dtTemp.Rows.Count > 0)
                        {
                            // Mappings go by ordinal. Ordinals 0 to 23 map to fixed destination
                            // columns, and nTotalCount and ncount point at the two added columns
                            // wherever the first line put them. The ID column is not mapped, so it
                            // is not sent. A BulkCopyTimeout of 0 means no time limit, and rows go
                            // out in batches of 5000.
                            SqlBulkCopy objBulkCopy = new SqlBulkCopy(strMFConnection)
                            {
                                DestinationTableName = "dbo.tbl_MFBulkBSETransaction",
                                ColumnMappings = {
                            { 0, "sReportDate" },
                            { 1, "sOrderNo" },
                            { 2, "sSettType" },
                            { 3, "sSettNo" },
                            { 4, "sOrderDate" },
                            { 5, "sSchemeCode" },
                            { 6, "sISIN" },
                            { 7, "sAmount" },
                            { 8, "sQty" },
                            { 9, "sMemberId" },
                            { 10, "sBranchCode" },
                            { 11, "sUserId" },
                            { 12, "sFolioNo" },
                            { 13, "sRTASchemeCode" },
                            { 14, "sRTATranNo" },
                            { 15, "sClientCode" },
                            { 16, "sClientName" },
                            { 17, "sBeneficiaryId" },
                            { 18, "sAllottedNAV" },
                            { 19, "sAllottedUnit" },
                            { 20, "sAllotmentAMT" },
                            { 21, "sValidFlag" },
                            { 22, "sRemarks" },
                            { 23, "sSTT" },
                            { nTotalCount,"sTransactionType" },{ncount, "sTransactionNo"}, },
  
                                BulkCopyTimeout = 0,
                                BatchSize = 5000
                            };
                            objBulkCopy.WriteToServer(dtTemp);
                            objBulkCopy.Close();
                            // The procedure reads back the rows carrying this batch number and
                            // type "R" and reports total, bad and processed counts plus any orders
                            // it could not match.
                            objGenericResponse1 = ImportBSETransaction(Convert.ToInt32("3"), strTransactionNo, "R", dtTemp.Rows.Count,
                                strMFConnection, strUploadFileName);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The reader is closed here when the exception happened while reading. The
                        // file's status is set to false so the log is attached, and the exception
                        // message goes to the upload log under this file's name.
                        if (sr != null)
                            sr.Close();
                        objGenericResponse1.ResponseStatus = false;
                        ErrorLog.WriteLog("ScheduleBSE.cs", "ImportBSEAllotment", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                        ErrorLog.WriteUploadFileLog(strUploadFileName, ex.Message);
                    }

                    // The procedure's list of unmatched order numbers is appended after the length
                    // errors, so one upload log holds both kinds of problem for this file.
                    if (!objGenericResponse1.ResponseStatus)
                    {
                        strErrorMsg.Append(objGenericResponse1.ResponseString);
                    }

                    // Any rejected row forces a false status even when the procedure processed
                    // every row it received, which makes the mail attach the upload log.
                    if (totalCount > 0)
                    {
                        objGenericResponse1.ResponseStatus = false;
                    }

                    if (strErrorMsg.ToString().Trim().Length > 0)
                    {
                        ErrorLog.WriteUploadFileLog(strUploadFileName, strErrorMsg.ToString());
                    }
                    // For example, a file of 10 rows with 2 over-long rows sends 8 rows. If the
                    // procedure reports Total 8, Success 8 and Failed 0, the response becomes
                    // Total 10, Success 8, Failed 2, and the file goes to the Failed folder.
                    objGenericResponse1.TotalRecords = objGenericResponse1.TotalRecords + totalCount;
                    objGenericResponse1.FailedRecords = objGenericResponse1.FailedRecords + totalCount;




                    string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                    string stTo = MFConfigManager.MF_TO_MAILADDR;
                    string strSubject = "Import BSE Redemption ";
                    string strAttachment = string.Empty;
                    // A redemption file is archived as Success only when every line, including any
                    // rejected by length, was processed by the procedure.
                    if (objGenericResponse1.TotalRecords != 0 && objGenericResponse1.TotalRecords == objGenericResponse1.SucessRecords)
                    {
                        strAttachment = "";
                        string destinationFolder = schedulerBSEFolder + @"Success\" + DateTime.Now.ToString("ddMMMyyyy") + @"\Redemption_" + DateTime.Now.ToString("HHmm");
                        if (!Directory.Exists(destinationFolder))
                        {
                            Directory.CreateDirectory(destinationFolder);
                        }
                        string filenameMove = new FileInfo(fileName).Name;
                        // The move runs outside the per-file try, so an exception here (such as a
                        // file with the same name already in this minute's folder) leaves the
                        // method and the remaining files wait for the next run.
                        File.Move(fileName, destinationFolder + "\\" + filenameMove);
                    }
                    else
                    {
                        string destinationFolder = schedulerBSEFolder + @"Failed\" + DateTime.Now.ToString("ddMMMyyyy") + @"\Redemption_" + DateTime.Now.ToString("HHmm");
                        if (!Directory.Exists(destinationFolder))
                        {
                            Directory.CreateDirectory(destinationFolder);
                        }
                        string filenameMove = new FileInfo(fileName).Name;
                        File.Move(fileName, destinationFolder + "\\" + filenameMove);
                    }

                    // The attachment path is built from the same upload name that
                    // ErrorLog.WriteUploadFileLog used above.
                    if (!objGenericResponse1.ResponseStatus)
                    {
                        strAttachment = AdminConfigManager.UPLOAD_LOG_PATH + strUploadFileName + ".txt";
                    }



                    StringBuilder sbMailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH,
                       objGenericResponse1.TotalRecords, objGenericResponse1.SucessRecords, objGenericResponse1.FailedRecords
                       , "Import BSE Redemption");

                    GenericMethods.SendMailToUser(strFrom, stTo, strSubject,
                        sbMailBody, strAttachment);
                }
            }

            return objGenericResponse;

        }
        #endregion

        #region Import BSE Allotment
        /// <summary>
        /// Parses allotment files from BSE\Allotment into a fixed 28-column layout and drops
        /// over-long rows. It then splits the rest on the valid flag in column 21: "Y" rows are
        /// bulk-copied as type "P" and processed by ImportBSETransaction, and "N" rows are
        /// cancelled or rejected through RejectTransaction. The counts from all three paths decide
        /// the archive folder and fill the mail.
        /// </summary>
        public static GenericResponse ImportBSEAllotment(string strMFConnection, DataTable dtUploadColumns)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            GenericResponse objGenericResponse1 = null;
            GenericResponse objGenericResponse2 = null;

            string strUploadFileName = string.Empty;

            string[] fileNames = null;

            string schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
            string allotmentFolder = string.Empty;
            if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
            {
                schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";

            }
            schedulerBSEFolder += "BSE\\";
            allotmentFolder = schedulerBSEFolder + "Allotment\\";

            int nTotalCount = 0, ncount = 0;


            string strFileLine = string.Empty;

            if (!Directory.Exists(allotmentFolder))
                Directory.CreateDirectory(allotmentFolder);

            StringBuilder strErrorMsg = null;
            // The dictionary is built the same way as in the redemption import but with different
            // arguments to GetUploadColumns. It is keyed from 1 here too.
            Dictionary<int, MFManager.UploadRowTemplate> arrColumn = MFManager.GetUploadColumns(dtUploadColumns, 3, 2);

            int totalCount = 0;

            SchemeMaster objScheme = new SchemeMaster(strMFConnection);



            fileNames = Directory.GetFiles(allotmentFolder, "*.txt");
            if (fileNames.Length > 0)
            {

                foreach (string fileName in fileNames)
                {

                    StreamReader sr = null;
                    try
                    {
                        // objGenericResponse2 holds the result for the "Y" rows sent to the
                        // procedure, and objGenericResponse1 holds the result for the "N" rows
                        // sent to RejectTransaction. Both start fresh for each file, so a file
                        // with no rows of one kind contributes that response's initial counts.
                        objGenericResponse1 = new GenericResponse(); objGenericResponse2 = new GenericResponse();
                        totalCount = 0;
                        strErrorMsg = new StringBuilder();

                        sr = new StreamReader(fileName);
                        strUploadFileName = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");

                            DataRow aRow = null;
                            string strLine = string.Empty;
                            string[] strFields = null;
                            DataTable dtUpload = new DataTable("Details");
                            bool bRowCreateFlag = true;
                            string strTransactionNo = DateTime.Now.ToString("ddMMyyyyHHmmss");

                            while ((strLine = sr.ReadLine()) != null)
                            {
                                if (strLine.Length > 0)
                                {

                                    if (strLine.EndsWith("|"))
                                    {
                                        strLine = strLine.Substring(0, strLine.Length - 1);
                                    }
                                    // Unlike the redemption import, the layout is fixed at 28
                                    // fields whatever the first line holds. Extra fields are
                                    // ignored, and a line with fewer than 28 fields throws
                                    // IndexOutOfRangeException, which the catch below logs for the
                                    // whole file.
                                    Int32 nFieldLength = 28;
                                    strFields = strLine.Split('|');

                                    if (bRowCreateFlag)
                                    {
                                        for (int i = 0; i < nFieldLength; i++)
                                        {
                                            dtUpload.Columns.Add(new DataColumn(i.ToString(), typeof(string)));
                                        }
                                        // With 28 data columns, sTransactionType is ordinal 28,
                                        // sTransactionNo is ordinal 29, and the ID column added
                                        // next is ordinal 30, giving 31 columns in all.
                                        nTotalCount = nFieldLength;
                                        ncount = nFieldLength + 1;
                                        dtUpload.Columns.Add(new DataColumn("sTransactionType", typeof(string)));
                                        dtUpload.Columns.Add(new DataColumn("sTransactionNo", typeof(string)));
                                        DataColumn Col = new DataColumn("ID", System.Type.GetType("System.Int32"));
                                        Col.AutoIncrement = true;
                                        Col.AutoIncrementSeed = 1;
                                        dtUpload.Columns.Add(Col);
                                        bRowCreateFlag = false;
                                    }
                                    aRow = dtUpload.NewRow();
                                    for (int i = 0; i < nFieldLength; i++)
                                    {
                                        aRow[i] = strFields[i].Trim();
                                    }
                                    // "P" is the type passed to ImportBSETransaction for the valid
                                    // rows. RejectTransaction also reads it back from ordinal 28
                                    // as the transaction type for the lookup.
                                    aRow["sTransactionType"] = "P";
                                    aRow["sTransactionNo"] = strTransactionNo;
                                    dtUpload.Rows.Add(aRow);
                                }
                            }
                            sr.Close();
                            sr.Dispose();

                            DataTable dtTemp = dtUpload.Copy();
                            bool bRowMandatoryFlag = false;
                            bool bRowLengthFlag = false;
                            // With 31 columns, dataCount is 31 and the loop checks ordinals 0 to
                            // 27, one for each data field, against dictionary keys 1 to 28.
                            int dataCount = dtUpload.Columns.Count > 31 ? 31 : dtUpload.Columns.Count;
                            for (int row = 0; row < dtUpload.Rows.Count; row++)
                            {
                                bRowMandatoryFlag = false;
                                bRowLengthFlag = false;
                                for (int col = 0; col < (dataCount - 3); col++)
                                {
                                    if (dtUpload.Rows[row][col].ToString().Trim().Length > arrColumn[col + 1].MaxLength)
                                    {
                                        bRowMandatoryFlag = true;
                                        if (!bRowLengthFlag)
                                        {
                                            strErrorMsg.Append("For Order No. - " + dtUpload.Rows[row][1].ToString() + " - ");
                                            bRowLengthFlag = true;
                                        }
                                        strErrorMsg.Append(arrColumn[col + 1].DisplayName + " should not be more than " + arrColumn[col + 1].MaxLength + " characters  | ");
                                    }
                                }
                                if (bRowMandatoryFlag)
                                {
                                    totalCount++;
                                    strErrorMsg.Append("\r\n");
                                    string filterFlag = "ID=" + dtUpload.Rows[row]["ID"].ToString() ?? "";
                                    DataRow[] dr = dtTemp.Select(filterFlag);
                                    dtTemp.Rows.Remove(dr[0]);
                                }

                            }

                            DataTable dtSuccess = new DataTable();
                            DataTable dtFailed = new DataTable();
                            // DefaultView returns the same DataView instance both times, so
                            // dvSuccess and dvFailed are one object. The success table must be
                            // copied with ToTable before the filter is changed for the failed
                            // rows, or both tables would hold the "N" rows.
                            DataView dvSuccess = dtTemp.DefaultView;
                            DataView dvFailed = dtTemp.DefaultView;

                            // Ordinal 21 is the field the bulk copy maps to sValidFlag. Rows
                            // holding any value other than "Y" or "N" land in neither table and
                            // are not counted in any total.
                            string strFilter = "21";
                            dvSuccess.RowFilter = "[" + strFilter + "] = 'Y'";
                            dtSuccess = dvSuccess.ToTable();

                            dvFailed.RowFilter = "[" + strFilter + "] = 'N'";
                            dtFailed = dvFailed.ToTable();

                            if (dtSuccess.Rows.Count > 0)
                            {


                                // The mapping matches the redemption import for ordinals 0 to 23
                                // and adds ordinals 24 to 27. The two added columns sit at fixed
                                // ordinals 28 and 29 here.
                                SqlBulkCopy objBulkCopy = new SqlBulkCopy(strMFConnection)
                                {
                                    DestinationTableName = "dbo.tbl_MFBulkBSETransaction",
                                    ColumnMappings = {
                            { 0, "sReportDate" },
                            { 1, "sOrderNo" },
                            { 2, "sSettType" },
                            { 3, "sSettNo" },
                            { 4, "sOrderDate" },
                            { 5, "sSchemeCode" },
                            { 6, "sISIN" },
                            { 7, "sAmount" },
                            { 8, "sQty" },
                            { 9, "sMemberId" },
                            { 10, "sBranchCode" },
                            { 11, "sUserId" },
                            { 12, "sFolioNo" },
                            { 13, "sRTASchemeCode" },
                            { 14, "sRTATranNo" },
                            { 15, "sClientCode" },
                            { 16, "sClientName" },
                            { 17, "sBeneficiaryId" },
                            { 18, "sAllottedNAV" },
                            { 19, "sAllottedUnit" },
                            { 20, "sAllotmentAMT" },
                            { 21, "sValidFlag" },
                            { 22, "sRemarks" },
                            { 23, "sSTT" },
                            { 24, "sInternalRefNo" },
                            { 25, "sOrderType" },
                            { 26, "sSIPRegNo" },
                            { 27, "sSIPRegDate" },
                            { nTotalCount,"sTransactionType" },{ncount, "sTransactionNo"}, },
  
                                    BulkCopyTimeout = 0,
                                    BatchSize = 5000
                                };
                                objBulkCopy.WriteToServer(dtSuccess);
                                objBulkCopy.Close();
                                // Only the "Y" rows are counted and processed, under this file's
                                // batch number and type "P".
                                objGenericResponse2 = ImportBSETransaction(Convert.ToInt32("3"), strTransactionNo, "P", dtSuccess.Rows.Count,
                                    strMFConnection, strUploadFileName);

                                if (!objGenericResponse2.ResponseStatus)
                                {
                                    strErrorMsg.Append(objGenericResponse2.ResponseString);
                                }

                            }

                            if (dtFailed.Rows.Count > 0)
                            {

                                // Each "N" row is looked up and cancelled or rejected
                                // individually. The returned counts cover only those rows.
                                objGenericResponse1 = RejectTransaction(dtFailed, strMFConnection, strUploadFileName);
                                if (!objGenericResponse1.ResponseStatus)
                                {
                                    strErrorMsg.Append(objGenericResponse1.ResponseString);
                                }

                            }

                    }
                    catch (Exception ex)
                    {
                        // A failure anywhere in parsing, bulk copy or rejection marks the reject
                        // response false, which is enough to attach the upload log below.
                        if (sr != null)
                            sr.Close();
                        objGenericResponse1.ResponseStatus = false;
                        ErrorLog.WriteLog("ScheduleBSE.cs", "ImportBSEAllotment", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                        ErrorLog.WriteUploadFileLog(strUploadFileName, ex.Message);
                    }

                    // Rows rejected for length force the procedure response false, so the log is
                    // attached even when both other paths fully succeeded.
                    if (totalCount > 0)
                    {
                        objGenericResponse2.ResponseStatus = false;
                    }

                    if (strErrorMsg.ToString().Trim().Length > 0)
                    {
                        ErrorLog.WriteUploadFileLog(strUploadFileName, strErrorMsg.ToString());
                    }

                    string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                    string stTo = MFConfigManager.MF_TO_MAILADDR;
                    string strSubject = "Import BSE Allotment ";
                    string strAttachment = string.Empty;
                    int nAllTotalCount = 0, nAllFailedCount = 0, nAllSuccessCount = 0;
                    // For example, 10 lines with 1 over-long, 7 "Y" rows all processed and 2 "N"
                    // rows both rejected give Total 2 + 7 + 1 = 10, Success 2 + 7 = 9 and Failed 0
                    // + 0 + 1 = 1, so the file goes to Failed.
                    nAllTotalCount = objGenericResponse1.TotalRecords + objGenericResponse2.TotalRecords + totalCount;
                    nAllFailedCount = objGenericResponse1.FailedRecords + objGenericResponse2.FailedRecords + totalCount;
                    nAllSuccessCount = objGenericResponse1.SucessRecords + objGenericResponse2.SucessRecords;

                    if (nAllTotalCount != 0 && nAllTotalCount == nAllSuccessCount)
                    {
                        strAttachment = "";
                        string destinationFolder = schedulerBSEFolder + @"Success\" + DateTime.Now.ToString("ddMMMyyyy") + @"\Allotment_" + DateTime.Now.ToString("HHmm");
                        if (!Directory.Exists(destinationFolder))
                        {
                            Directory.CreateDirectory(destinationFolder);
                        }
                        string filenameMove = new FileInfo(fileName).Name;
                        // As in the redemption import, this move runs outside the per-file try, so
                        // an exception here ends the method before the remaining files are
                        // handled.
                        File.Move(fileName, destinationFolder + "\\" + filenameMove);
                    }
                    else
                    {
                        string destinationFolder = schedulerBSEFolder + @"Failed\" + DateTime.Now.ToString("ddMMMyyyy") + @"\Allotment_" + DateTime.Now.ToString("HHmm");
                        if (!Directory.Exists(destinationFolder))
                        {
                            Directory.CreateDirectory(destinationFolder);
                        }
                        string filenameMove = new FileInfo(fileName).Name;
                        File.Move(fileName, destinationFolder + "\\" + filenameMove);
                    }

                    if (!objGenericResponse1.ResponseStatus || !objGenericResponse2.ResponseStatus)
                    {
                        strAttachment = AdminConfigManager.UPLOAD_LOG_PATH + strUploadFileName + ".txt";
                    }
                    StringBuilder sbMailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH,
                        nAllTotalCount, nAllSuccessCount, nAllFailedCount
                        , "Import BSE Allotment");

                    GenericMethods.SendMailToUser(strFrom, stTo, strSubject,
                        sbMailBody, strAttachment);
                }
            }

            return objGenericResponse;

        }

        /// <summary>
        /// Runs stp_MFImportBSETransaction on the batch that a bulk copy just loaded, identified by
        /// the transaction number and type, and turns its result sets into a response. The status
        /// is true only when the processed count equals the total.
        /// </summary>
        public static GenericResponse ImportBSETransaction(Int32 iExchangeCode, string strTransactionNo, string strTransactionType, Int32 iCount, string strMFConnection, string strErrLogName)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            Database ftDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            DataSet dsReturn = null;


            // Codes "2" and "3" run the identical call. Any other code leaves dsReturn null, and
            // the response comes back as newly constructed.
            if (iExchangeCode.ToString() == "2")
            {
                dsReturn = ftDatabase.ExecuteDataSet("stp_MFImportBSETransaction", iExchangeCode, strTransactionNo, strTransactionType, "CHIEF");

            }
            else if (iExchangeCode.ToString() == "3")
            {
                dsReturn = ftDatabase.ExecuteDataSet("stp_MFImportBSETransaction", iExchangeCode, strTransactionNo, strTransactionType, "CHIEF");
            }
            if (dsReturn != null)
            {
                // The procedure must return at least two tables. Row 0 of the first holds
                // TotalCount, BadCount and ProcessCount, and the second lists sOrderNo values it
                // could not match. With fewer tables the counts stay unset.
                if (dsReturn.Tables.Count > 1)
                {
                    DataTable dtTempResult = dsReturn.Tables[1];
                    DataTable dtResult = dsReturn.Tables[0];

                    objGenericResponse.TotalRecords = Convert.ToInt32(dtResult.Rows[0]["TotalCount"]);
                    objGenericResponse.FailedRecords = Convert.ToInt32(dtResult.Rows[0]["BadCount"]);
                    objGenericResponse.SucessRecords = Convert.ToInt32(dtResult.Rows[0]["ProcessCount"]);

                    // For example, TotalCount 8 with ProcessCount 7 gives false, and TotalCount 8
                    // with ProcessCount 8 gives true, whatever BadCount says.
                    if (objGenericResponse.SucessRecords != objGenericResponse.TotalRecords)
                    {
                        objGenericResponse.ResponseStatus = false;
                    }
                    else
                    {
                        objGenericResponse.ResponseStatus = true;
                    }

                    StringBuilder strErrorMsg = new StringBuilder();

                    // One line per unmatched order goes into ResponseString. The callers append
                    // this text to the file's upload log when the status is false.
                    foreach (DataRow drTemp in dtTempResult.Rows)
                    {
                        strErrorMsg.Append("Details for Order No. - " + Convert.ToString(drTemp["sOrderNo"]) + " - does not exist in the system or Invalid transaction\r\n");

                    }

                    objGenericResponse.ResponseString = strErrorMsg.ToString();
                }
            }
            return objGenericResponse;


        }


        /// <summary>
        /// Cancels or rejects, one by one, the allotment rows that BSE flagged "N". It finds each
        /// matching order with stp_MFGetTransactionDetails, loads it as a TransactionDetails, and
        /// calls CancelOrRejectTransaction under the "CHIEF" user's unique id. The status is true
        /// only when every row succeeded.
        /// </summary>
        private static GenericResponse RejectTransaction(DataTable dtInvalidData, string strMFConnection, string strErrLogName)
        {
            GenericResponse objResponse = new GenericResponse();
            string strSchemeCode = string.Empty;
            string strUCC = string.Empty;
            string strTransactionType = string.Empty;
            string strCutOffTime = string.Empty;
            string strOrderNo = string.Empty;
            // The UserUniqueId of the "CHIEF" user is passed to CancelOrRejectTransaction as the
            // acting code for every row.
            User objUser = new User("CHIEF", string.Empty);
            StringBuilder sbErrorMessage = new StringBuilder();
            string strUCCCode = objUser.UserUniqueId;
            // The total is the number of rows received, so a row that is never found still counts
            // toward the total and the failures.
            objResponse.TotalRecords = dtInvalidData.Rows.Count;
            Int32 nFailedCount = 0;

            Int32 nSuccessCount = 0;
            for (int iCount = 0; iCount < dtInvalidData.Rows.Count; iCount++)
            {
                // The ordinals follow the allotment layout: 5 is the scheme code, 15 the client
                // code, 7 the amount and 1 the order number. Column 22, read into strCutOffTime,
                // is the field the bulk copy maps to sRemarks.
                strSchemeCode = dtInvalidData.Rows[iCount][5].ToString();
                strUCC = dtInvalidData.Rows[iCount][15].ToString();
                double dAmount = Convert.ToDouble(dtInvalidData.Rows[iCount][7].ToString());
                // Ordinal 28 is the sTransactionType column the allotment import filled, so this
                // value is "P" for every row.
                strTransactionType = dtInvalidData.Rows[iCount][28].ToString();
                strCutOffTime = dtInvalidData.Rows[iCount][22].ToString();
                strOrderNo = dtInvalidData.Rows[iCount][1].ToString();

                Database ftDatabase = null;
                if (ftDatabase == null)
                {
                    ftDatabase = DatabaseFactory.CreateDatabase(strMFConnection, true);
                }

                // The amount is passed as the raw text from the file, not as the parsed double,
                // along with the scheme code, client code, type and exchange code.
                DataSet dsTransDetails = ftDatabase.ExecuteDataSet("stp_MFGetTransactionDetails", strSchemeCode, strUCC,
                                                                             dtInvalidData.Rows[iCount][7].ToString(),strTransactionType, Convert.ToInt32("3"));

                if (dsTransDetails.Tables[0].Rows.Count > 0)
                {
                    GenericResponse objGenericResponse = new GenericResponse();
                    // The first cell of the first matching row identifies the order to load. If
                    // several rows match, only the first is acted on.
                    TransactionDetails objTransactionDetails = new TransactionDetails(dsTransDetails.Tables[0].Rows[0][0].ToString(), "P", strMFConnection);
                    if (objTransactionDetails.IsDetailsRetrieved)
                    {

                        // The file's order number and the cut-off text from column 22 go along
                        // with the loaded order's BSEUCCMode.
                        objGenericResponse = objTransactionDetails.CancelOrRejectTransaction(5, strUCCCode
                            , strCutOffTime, strMFConnection, ConfigManager.XPLAZA_STATUS, strOrderNo, objTransactionDetails.BSEUCCMode, true);
                    }
                    // A row counts as a success only when CancelOrRejectTransaction returned a
                    // true status. Otherwise its order id is logged as an error.
                    if (objGenericResponse.ResponseStatus)
                    {
                        nSuccessCount++;
                    }
                    else
                    {
                        nFailedCount++;
                        sbErrorMessage.Append("An error occured while processing transaction for Order No. - " + dsTransDetails.Tables[0].Rows[0][0].ToString() + "\r\n");
                    }
                    
                }
                else
                {
                    // No match for this scheme, client and type combination: the row fails and the
                    // message names all three values.
                    nFailedCount++;
                    sbErrorMessage.Append("Transaction for Scheme Code - " + strSchemeCode + " ,ClientUCC Code - " + strUCC + " ,Transaction type - " + strTransactionType + " does not exist in the system\r\n");
                }
            }
            objResponse.ResponseString = sbErrorMessage.ToString();
            objResponse.SucessRecords = nSuccessCount;
            objResponse.FailedRecords = nFailedCount;
            // For example, 3 rows with 2 cancelled and 1 not found give Success 2 and Failed 1, so
            // the status is false.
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
        #endregion

        #region BseExportFile
        /// <summary>
        /// Writes one pipe-separated line per row of Tables[0] into a new timestamped file under
        /// BSE\Export Transaction, or under strFolderPath when that is not blank. The layout is
        /// chosen by BSE_EXPORT_TRANSACTION_NEWFORMAT, and ResponseString returns the file name.
        /// </summary>
        public static GenericResponse BSEExportFile(DataSet dsTrans, string strFolderPath)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            // This connection string is used only in the catch, to call
            // ScheduleExport.UpdateExportStatus.
            string strMFConnection = GenericConfigManager.MF_CONN_STRING;
            try
            {

                string strSchemeCode = string.Empty;
                string strPurchaseType = string.Empty;
                string strTransactionType = string.Empty;
                string strClientCode = string.Empty;
                string strDPTxn = string.Empty;
                double dAmount = 0;
                string strFolioNo = string.Empty;
                string strRemarks = string.Empty;
                string strKYCStatus = string.Empty;
                string strArnCode = string.Empty;
                string strEUIN = string.Empty;
                string strEUINDeclaration = string.Empty;
                string strMinRedeemFlag = string.Empty;
                string strFileName = string.Empty;
                string strFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string strDPCFlag = string.Empty;
                strDPCFlag = MFConfigManager.MF_DPC_FLAG;

                string isPhysicalAllowed = String.Empty;
                // A value of "OFF" selects the 14-field layout. Any other value selects the
                // 17-field layout that also carries MF_ALLUNITS and a unit quantity.
                isPhysicalAllowed = MFConfigManager.BSE_EXPORT_TRANSACTION_NEWFORMAT;
                string sIsPanPurchaseAllowed = string.Empty;
                sIsPanPurchaseAllowed = MFConfigManager.MF_ALLUNITS;
                string Unitsellvalue = String.Empty;
                string purchasevalue = String.Empty;
                string blankval = "";
                double duniyquantity = 0.00;
                string sXsellflag = string.Empty;
                // The name is the current date as ddMMMyyyy followed by HHmmss with a .txt
                // extension, so two exports in the same second target the same file.
                strFileName = "" + DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss") + ".txt";

                // Tables[1] must hold at least one row as well as Tables[0]. Otherwise no file is
                // created and the status is false.
                if (dsTrans.Tables[1].Rows.Count > 0 && dsTrans.Tables[0].Rows.Count > 0)
                {
                    if (strFolderPath.Trim() == "")
                    {

                        if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                        {
                            strFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";

                        }
                        strFolder += "BSE\\";
                        strFolder += "Export Transaction\\";
                    }
                    else
                    { strFolder = strFolderPath; }

                    string exportFile = strFolder + @strFileName;

                    if (!Directory.Exists(strFolder))
                        Directory.CreateDirectory(strFolder);

                    // File.CreateText overwrites an existing file of the same name.
                    StreamWriter objWriter = File.CreateText(exportFile);
                    string strPipe = '|'.ToString();
                    if (dsTrans != null)
                    {
                        if (dsTrans.Tables.Count > 0)
                        {
                            for (int dsCount = 0; dsCount < dsTrans.Tables[0].Rows.Count; dsCount++)
                            {
                                strSchemeCode = dsTrans.Tables[0].Rows[dsCount]["sSchemeCode"].ToString();
                                strPurchaseType = dsTrans.Tables[0].Rows[dsCount]["PurchaseType"].ToString();
                                strTransactionType = dsTrans.Tables[0].Rows[dsCount]["BuySellType"].ToString();
                                strClientCode = dsTrans.Tables[0].Rows[dsCount]["ClientCode"].ToString();
                                strDPTxn = dsTrans.Tables[0].Rows[dsCount]["DematType"].ToString();
                                dAmount = Convert.ToDouble(dsTrans.Tables[0].Rows[dsCount]["OrderValues"].ToString());
                                strFolioNo = dsTrans.Tables[0].Rows[dsCount]["FolioNo"].ToString();
                                strRemarks = dsTrans.Tables[0].Rows[dsCount]["Remarks"].ToString();
                                strKYCStatus = dsTrans.Tables[0].Rows[dsCount]["KYCFlag"].ToString();
                                strArnCode = dsTrans.Tables[0].Rows[dsCount]["Sub Broker ARN Code"].ToString();
                                strEUIN = dsTrans.Tables[0].Rows[dsCount]["EUIN Number"].ToString();
                                strEUINDeclaration = dsTrans.Tables[0].Rows[dsCount]["EUIN Declaration"].ToString();
                                strMinRedeemFlag = dsTrans.Tables[0].Rows[dsCount]["Min redemption flag"].ToString();
                                duniyquantity = Convert.ToDouble(dsTrans.Tables[0].Rows[dsCount]["RedeemValues"].ToString());

                                if (isPhysicalAllowed == "OFF")
                                {

                                    // In the 14-field layout the amount field carries the redeem
                                    // quantity for purchase type "R". For example, OrderValues 0
                                    // with RedeemValues 12.5 writes 12.5.
                                    if (strPurchaseType == "R")
                                    {
                                        dAmount = duniyquantity;
                                    }
                                    // Field order: scheme, purchase type, buy/sell type, client,
                                    // demat type, amount, folio, remarks, KYC flag, sub-broker
                                    // ARN, EUIN, EUIN declaration, minimum redemption flag, DPC
                                    // flag.
                                    objWriter.WriteLine(strSchemeCode + strPipe + strPurchaseType + strPipe + strTransactionType + strPipe + strClientCode + strPipe + strDPTxn + strPipe + dAmount.ToString() + strPipe + strFolioNo + strPipe + strRemarks + strPipe + strKYCStatus + strPipe + strArnCode + strPipe + strEUIN + strPipe + strEUINDeclaration + strPipe + strMinRedeemFlag + strPipe + strDPCFlag);
                                }
                                else
                                {
                                    // In the 17-field layout a zero amount or quantity is written
                                    // as an empty field rather than "0". For example, amount 5000
                                    // with quantity 0 writes "5000" and "".
                                    Unitsellvalue = (duniyquantity.ToString() == "0") ? blankval : duniyquantity.ToString();
                                    purchasevalue = (dAmount.ToString() == "0") ? blankval : dAmount.ToString();

                                    // Here field 10 is always empty (sXsellflag is never set),
                                    // fields 15 and 16 carry MF_ALLUNITS and the unit quantity,
                                    // and the sub-broker ARN moves to the last position.
                                    objWriter.WriteLine(strSchemeCode + strPipe + strPurchaseType + strPipe + strTransactionType + strPipe + strClientCode + strPipe + strDPTxn + strPipe + purchasevalue + strPipe + strFolioNo + strPipe + strRemarks + strPipe + strKYCStatus + strPipe + sXsellflag + strPipe + strEUIN + strPipe + strEUINDeclaration + strPipe + strMinRedeemFlag + strPipe + strDPCFlag + strPipe + sIsPanPurchaseAllowed + strPipe + Unitsellvalue + strPipe + strArnCode);

                                }
                            }
                        }

                    }
                    objGenericResponse.ResponseStatus = true;
                    objGenericResponse.ResponseString = strFileName;
                    // Every row is reported as a success once written. No row can fail on its own.
                    objGenericResponse.SucessRecords = dsTrans.Tables[0].Rows.Count;
                    objGenericResponse.FailedRecords = 0;
                    objGenericResponse.TotalRecords = dsTrans.Tables[0].Rows.Count;
                    objWriter.Close();
                }
                else
                {
                    objGenericResponse.ResponseStatus = false;
                }
            }
            catch (Exception ex)
            {
                // On failure the export status is updated for the id in the first cell of
                // Tables[1], and the total still reports the row count of Tables[0].
                if (dsTrans.Tables[1].Rows.Count > 0 && dsTrans.Tables[0].Rows.Count > 0)
                {
                    ScheduleExport.UpdateExportStatus(dsTrans.Tables[1].Rows[0][0].ToString(), Convert.ToInt32("3"), strMFConnection);
                }

                objGenericResponse.ResponseStatus = false;
                objGenericResponse.SucessRecords = 0;
                objGenericResponse.FailedRecords = 0;
                objGenericResponse.TotalRecords = dsTrans.Tables[0].Rows.Count;
            }
            return objGenericResponse;
        }
        #endregion

        #region BSEMandateFile
        /// <summary>
        /// Writes one pipe-separated mandate line per row of Tables[0] into a timestamped
        /// BSEMandate_ file under BSE\Export BSE MandateFile, or under strFolderPath when that is
        /// not blank. ResponseString returns the file name.
        /// </summary>
        public static GenericResponse BSEMandateFile(DataSet dsTrans, string strFolderPath)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            string strMFConnection = GenericConfigManager.MF_CONN_STRING;
            try
            {

                string strUserCode = string.Empty;
                string strAmount = string.Empty;
                string strMandateType = string.Empty;
                string strBankAccountNo = string.Empty;
                string strAcountType = string.Empty;
                string strIFSCCode = string.Empty;
                string strMICRCode = string.Empty;
                string strStartDate = string.Empty;
                string strEndDate = string.Empty;
                string strFileName = string.Empty;
                string strFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                // The name carries the date as ddMMMyyyy, then HHmmss, after the BSEMandate_
                // prefix.
                strFileName = "BSEMandate_" + DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss") + ".txt";

                // Only Tables[0] is checked here. An empty first table gives a false status and no
                // file.
                if (dsTrans.Tables[0].Rows.Count > 0 && dsTrans.Tables[0].Rows.Count > 0)
                {
                    if (strFolderPath.Trim() == "")
                    {

                        if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                        {
                            strFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";

                        }
                        strFolder += "BSE\\";
                        strFolder += "Export BSE MandateFile\\";
                    }
                    else
                    { strFolder = strFolderPath; }

                    string exportFile = strFolder + @strFileName;

                    if (!Directory.Exists(strFolder))
                        Directory.CreateDirectory(strFolder);

                    StreamWriter objWriter = File.CreateText(exportFile);
                    string strPipe = '|'.ToString();
                    if (dsTrans != null)
                    {
                        if (dsTrans.Tables.Count > 0)
                        {
                            for (int dsCount = 0; dsCount < dsTrans.Tables[0].Rows.Count; dsCount++)
                            {
                                strUserCode = dsTrans.Tables[0].Rows[dsCount]["UserCode"].ToString();
                                strAmount = dsTrans.Tables[0].Rows[dsCount]["Amount"].ToString();
                                strMandateType = dsTrans.Tables[0].Rows[dsCount]["MandateType"].ToString();
                                strBankAccountNo = dsTrans.Tables[0].Rows[dsCount]["BankAccountNo"].ToString();
                                strAcountType = dsTrans.Tables[0].Rows[dsCount]["AccountType"].ToString();
                                strIFSCCode = dsTrans.Tables[0].Rows[dsCount]["IFSCCode"].ToString();
                                strMICRCode = dsTrans.Tables[0].Rows[dsCount]["MICRCode"].ToString();
                                strStartDate = dsTrans.Tables[0].Rows[dsCount]["StartDate"].ToString();
                                strEndDate = dsTrans.Tables[0].Rows[dsCount]["EndDate"].ToString();
                                // Nine fields per line: user code, amount, mandate type, bank
                                // account number, account type, IFSC, MICR, start date and end
                                // date, each as the column's ToString text.
                                objWriter.WriteLine(strUserCode + strPipe + strAmount + strPipe + strMandateType + strPipe + strBankAccountNo + strPipe + strAcountType + strPipe + strIFSCCode + strPipe + strMICRCode + strPipe + strStartDate + strPipe + strEndDate);
                            }
                        }
                    }
                    objGenericResponse.ResponseStatus = true;
                    objGenericResponse.ResponseString = strFileName;
                    objGenericResponse.SucessRecords = dsTrans.Tables[0].Rows.Count;
                    objGenericResponse.FailedRecords = 0;
                    objGenericResponse.TotalRecords = dsTrans.Tables[0].Rows.Count;
                    objWriter.Close();
                }
                else
                {
                    objGenericResponse.ResponseStatus = false;
                }
            }
            catch (Exception ex)
            {
                // The catch follows the same pattern as BSEExportFile, keyed on the first cell of
                // Tables[1].
                if (dsTrans.Tables[1].Rows.Count > 0 && dsTrans.Tables[0].Rows.Count > 0)
                {
                    ScheduleExport.UpdateExportStatus(dsTrans.Tables[1].Rows[0][0].ToString(), Convert.ToInt32("3"), strMFConnection);
                }

                objGenericResponse.ResponseStatus = false;
                objGenericResponse.SucessRecords = 0;
                objGenericResponse.FailedRecords = 0;
                objGenericResponse.TotalRecords = dsTrans.Tables[0].Rows.Count;
            }
            return objGenericResponse;
        }
        #endregion

        #region BseExportFile XSIP
        /// <summary>
        /// Writes the XSIP export, one 24-field pipe-separated line per row of Tables[0], into a
        /// timestamped BSESIP_ file under BSE\Export Transaction, or under strFolderPath when that
        /// is not blank. ResponseString returns the file name.
        /// </summary>
        public static GenericResponse BSEExportFileXSIP(DataSet dsTrans, string strFolderPath)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            string strMFConnection = GenericConfigManager.MF_CONN_STRING;
            try
            {
                string strSchemeCode = string.Empty;
                string nsubbrokerId = string.Empty;
                string strClientCode = string.Empty;
                int strTransactionNo = 0;
                string strTransactionMode = string.Empty;
                string strDPTxn = string.Empty;
                string strStartDate = string.Empty;
                string strFrequencyType = string.Empty;
                string strFrequencyAllowed = string.Empty;
                int Installmentamt = 0;
                int nstatus = 0;
                string membercode = string.Empty;
                long strFolioNo = 0;
                string strremarks = string.Empty;
                int sInstallmentNo = 0;
                decimal Brokerage = 0.00M;
                long nMandateId = 0;
                string isSubbrokerA_C_No = string.Empty;
                string sEUINCode = string.Empty;
                string sEUINDeclaration = string.Empty;
                string strDPCFlag = string.Empty;
                string isFOT = string.Empty;
                string sISIPMandateId = string.Empty;
                string sSubARNHolder = string.Empty;
                string sAMCCode = string.Empty;
                strDPCFlag = MFConfigManager.MF_DPC_FLAG;

                string isPhysicalAllowed = String.Empty;
                isPhysicalAllowed = MFConfigManager.BSE_EXPORT_TRANSACTION_NEWFORMAT;
                string sIsPanPurchaseAllowed = string.Empty;
                sIsPanPurchaseAllowed = MFConfigManager.MF_ALLUNITS;
                string strFileName = string.Empty;
                string strFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                // The BSESIP_ prefix keeps these files apart from the lump-sum exports written
                // into the same folder.
                strFileName = "BSESIP_" + DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss") + ".txt";
          
                // As with BSEExportFile, both tables must have rows before any file is written.
                if (dsTrans.Tables[1].Rows.Count > 0 && dsTrans.Tables[0].Rows.Count > 0)
                {
                    if (strFolderPath.Trim() == "")
                    {

                        if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                        {
                            strFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";

                        }
                        strFolder += "BSE\\";
                        strFolder += "Export Transaction\\";
                    }
                    else
                    { strFolder = strFolderPath; }

                    string exportFile = strFolder + @strFileName;

                    if (!Directory.Exists(strFolder))
                        Directory.CreateDirectory(strFolder);

                    StreamWriter objWriter = File.CreateText(exportFile);
                    string strPipe = '|'.ToString();
             

                    if (dsTrans != null)
                    {
                        if (dsTrans.Tables.Count > 0)
                        {
                            for (int dsCount = 0; dsCount < dsTrans.Tables[0].Rows.Count; dsCount++)
                            {
                                sAMCCode = dsTrans.Tables[0].Rows[dsCount]["sAMCCode"].ToString();
                                strSchemeCode = dsTrans.Tables[0].Rows[dsCount]["nSchemeCode"].ToString();
                                strClientCode = dsTrans.Tables[0].Rows[dsCount]["ClientCode"].ToString();
                                strTransactionNo = Convert.ToInt32(dsTrans.Tables[0].Rows[dsCount]["nTransactionNo"].ToString());
                                strTransactionMode = dsTrans.Tables[0].Rows[dsCount]["sTransactionMode"].ToString();
                                strDPTxn = dsTrans.Tables[0].Rows[dsCount]["DPTXNMode"].ToString();
                                // The start date is parsed from its text and rewritten as
                                // dd/MM/yyyy, so a value that DateTime cannot parse throws and
                                // sends the method to the catch.
                                strStartDate = Convert.ToDateTime(dsTrans.Tables[0].Rows[dsCount]["dtStartDate"].ToString()).ToString("dd/MM/yyyy");
                                strFrequencyType = dsTrans.Tables[0].Rows[dsCount]["FrequencyType"].ToString();
                                strFrequencyAllowed = dsTrans.Tables[0].Rows[dsCount]["FreqAllowed"].ToString();
                                Installmentamt = Convert.ToInt32(dsTrans.Tables[0].Rows[dsCount]["nInstallmentAmount"]);
                                nstatus = Convert.ToInt32(dsTrans.Tables[0].Rows[dsCount]["nOrderStatus"].ToString());
                                membercode = dsTrans.Tables[0].Rows[dsCount]["MemberCode"].ToString();

                                // An empty folio is written as 0. A non-empty one must parse as a
                                // 64-bit integer.
                                if (!string.IsNullOrEmpty(dsTrans.Tables[0].Rows[dsCount]["FolioNo"].ToString()))
                                    strFolioNo = Convert.ToInt64(dsTrans.Tables[0].Rows[dsCount]["FolioNo"].ToString());
                                else
                                    strFolioNo = 0;

                                strremarks = dsTrans.Tables[0].Rows[dsCount]["SIPRemarks"].ToString();
                                sInstallmentNo = Convert.ToInt32(dsTrans.Tables[0].Rows[dsCount]["nInstallmentId"].ToString());
                                Brokerage = Convert.ToDecimal(dsTrans.Tables[0].Rows[dsCount]["Brokerage"]);
                                // An empty XSIP mandate id is written as 0, as with the folio.
                                if (!string.IsNullOrEmpty(dsTrans.Tables[0].Rows[dsCount]["XSIPMandateId"].ToString()))
                                    nMandateId = Convert.ToInt64(dsTrans.Tables[0].Rows[dsCount]["XSIPMandateId"].ToString());
                                else
                                    nMandateId = 0;
                                isSubbrokerA_C_No = dsTrans.Tables[0].Rows[dsCount]["nSubBrokerId"].ToString();
                                sEUINCode = dsTrans.Tables[0].Rows[dsCount]["sEUINCode"].ToString();

                                sEUINDeclaration = dsTrans.Tables[0].Rows[dsCount]["sEUINDeclaration"].ToString();
                                // Each row's DPCFlag column replaces the MF_DPC_FLAG value read
                                // above before the line is written.
                                strDPCFlag = dsTrans.Tables[0].Rows[dsCount]["DPCFlag"].ToString();
                                
                                // Only the text "1" gives "Y". Any other value, including empty,
                                // gives "N".
                                if (dsTrans.Tables[0].Rows[dsCount]["FOT"].ToString() == "1")
                                    isFOT = "Y";
                                else
                                    isFOT = "N";

                                if (!string.IsNullOrEmpty(dsTrans.Tables[0].Rows[dsCount]["ISIPMandateId"].ToString()))
                                {
                                    sISIPMandateId = dsTrans.Tables[0].Rows[dsCount]["ISIPMandateId"].ToString();
                                }
                                else
                                    sISIPMandateId = string.Empty;

                                sSubARNHolder = dsTrans.Tables[0].Rows[dsCount]["SubBrokerARN"].ToString();

                                // Field order: AMC, scheme, client, transaction number, mode, DP
                                // mode, start date, frequency type, frequency allowed, installment
                                // amount, status, member code, folio, remarks, installment number,
                                // brokerage, XSIP mandate id, sub-broker id, EUIN, EUIN
                                // declaration, DPC flag, FOT, ISIP mandate id, sub-broker ARN.
                                objWriter.WriteLine(sAMCCode + strPipe + strSchemeCode + strPipe + strClientCode + strPipe + strTransactionNo
                                  + strPipe + strTransactionMode + strPipe + strDPTxn + strPipe + strStartDate + strPipe + strFrequencyType + strPipe +
                                  strFrequencyAllowed + strPipe + Installmentamt + strPipe + nstatus + strPipe + membercode + strPipe + strFolioNo + strPipe +
                                  strremarks + strPipe + sInstallmentNo + strPipe + Brokerage + strPipe + nMandateId + strPipe + isSubbrokerA_C_No + strPipe + sEUINCode +
                                  strPipe + sEUINDeclaration + strPipe + strDPCFlag + strPipe + isFOT + strPipe + sISIPMandateId + strPipe + sSubARNHolder);
                            }
                        }
                    }
                    objGenericResponse.ResponseStatus = true;
                    objGenericResponse.ResponseString = strFileName;
                    objGenericResponse.SucessRecords = dsTrans.Tables[0].Rows.Count;
                    objGenericResponse.FailedRecords = 0;
                    objGenericResponse.TotalRecords = dsTrans.Tables[0].Rows.Count;
                    objWriter.Close();
                }
                else
                {
                    objGenericResponse.ResponseStatus = false;
                }
            }
            catch (Exception ex)
            {
                // As in the other writers, the export status is updated for the first cell of
                // Tables[1] when the failure happened after both tables were found with rows.
                if (dsTrans.Tables[1].Rows.Count > 0 && dsTrans.Tables[0].Rows.Count > 0)
                {
                    ScheduleExport.UpdateExportStatus(dsTrans.Tables[1].Rows[0][0].ToString(), Convert.ToInt32("3"), strMFConnection);
                }

                objGenericResponse.ResponseStatus = false;
                objGenericResponse.SucessRecords = 0;
                objGenericResponse.FailedRecords = 0;
                objGenericResponse.TotalRecords = dsTrans.Tables[0].Rows.Count;
            }
            return objGenericResponse;
        }
        #endregion

        #region Cancellations

        #region ImportCancellationReport BSE
        /// <summary>
        /// Imports BSE SIP cancellation reports from BSE\BseCancellationReport through
        /// SchemeMaster.UploadCancReportBSEXSIP. It uses the strict success rule and archives under
        /// SIPCancellation_&lt;HHmm&gt;, while the mail subject and label are the scheme master
        /// texts.
        /// </summary>
        public static void ImportCancellationReportBse(string strMFConnection)
        {

            GenericResponse objGenericResponse = new GenericResponse();

            string[] fileNames = null;
            try
            {
                string schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string schemeFolder = string.Empty;
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";

                }
                schedulerBSEFolder += "BSE\\";
                schemeFolder = schedulerBSEFolder + "BseCancellationReport\\";
                string strFileLine = string.Empty;


                if (!Directory.Exists(schemeFolder))
                    Directory.CreateDirectory(schemeFolder);

                SchemeMaster objScheme = new SchemeMaster(strMFConnection);


                fileNames = Directory.GetFiles(schemeFolder, "*.txt");
                if (fileNames.Length > 0)
                {

                    foreach (string fileName in fileNames)
                    {
                        string strUploadFileName = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");
                        string strInputUploadLogFile = schemeFolder + "BSE_" + DateTime.Now.ToString("ddMMMyyyy") + "_" + DateTime.Now.ToString("HHmm") + ".txt";
                        try
                        {

                            // The same four arguments are passed as for the other SchemeMaster
                            // uploads, and any exception is logged under the name
                            // ImportCancellationReportBSEXSIP.
                            objGenericResponse = objScheme.UploadCancReportBSEXSIP(fileName, strUploadFileName, "BSE", strInputUploadLogFile);

                        }
                        catch (Exception ex)
                        {
                            objGenericResponse = new GenericResponse();
                            objGenericResponse.ResponseStatus = false;
                            ErrorLog.WriteLog("ScheduleBSE.cs", "ImportCancellationReportBSEXSIP", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strUploadFileName, ex.Message);
                        }


                        string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string stTo = MFConfigManager.MF_TO_MAILADDR;
                        string strSubject = "Import BSE Scheme ";
                        string strAttachment = string.Empty;
                        // For example, a report with 5 cancellations all processed goes to
                        // Success, while 5 with 4 processed goes to Failed.
                        if (objGenericResponse.TotalRecords != 0 && objGenericResponse.TotalRecords == objGenericResponse.SucessRecords)
                        {
                            strAttachment = "";
                            string destinationFolder = schedulerBSEFolder + @"Success\" + DateTime.Now.ToString("ddMMMyyyy") + @"\SIPCancellation_" + DateTime.Now.ToString("HHmm");
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                            string filenameMove = new FileInfo(fileName).Name;
                            File.Move(fileName, destinationFolder + "\\" + filenameMove);
                            File.Delete(strInputUploadLogFile);
                        }
                        else
                        {
                            string destinationFolder = schedulerBSEFolder + @"Failed\" + DateTime.Now.ToString("ddMMMyyyy") + @"\SIPCancellation_" + DateTime.Now.ToString("HHmm");
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                            string filenameMove = new FileInfo(fileName).Name;
                            File.Move(fileName, destinationFolder + "\\" + filenameMove);
                            File.Delete(strInputUploadLogFile);
                        }

                        if (!objGenericResponse.ResponseStatus)
                        {
                            strAttachment = AdminConfigManager.UPLOAD_LOG_PATH + @"\" + strUploadFileName + ".txt";
                        }



                        StringBuilder sbMailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH,
                           objGenericResponse.TotalRecords, objGenericResponse.SucessRecords, objGenericResponse.FailedRecords
                           , "Import BSE Scheme Master");

                        GenericMethods.SendMailToUser(strFrom, stTo, strSubject,
                            sbMailBody, strAttachment);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ScheduleBSE.cs", "ImportCancellationReportBSEXSIP", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                objGenericResponse.ResponseStatus = false;
            }
        }
        #endregion


        #region ExportCancellationBse
        /// <summary>
        /// Reads the pending SIP cancellations with stp_MFSIPGetCancellationReport and hands the
        /// dataset to ScheduleExport.ExportCancellationFileBse with an empty folder path. On any
        /// exception it logs and returns the response as newly constructed.
        /// </summary>
        public static GenericResponse ExportCancellationsBse(string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();

            try
            {
                Database objDB = DatabaseFactory.CreateDatabase(strMFConnection, true);
                DataSet objDs = null;

                objDs = objDB.ExecuteDataSet("stp_MFSIPGetCancellationReport");
                // The export helper's response, including its status and counts, is returned
                // unchanged.
                objGenericResponse = ScheduleExport.ExportCancellationFileBse(objDs, "");
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ScheduleBSE.cs", "ImportCancellationReportBSEXSIP", ex.ToString());
            }
            return objGenericResponse;

        }
        #endregion
        #endregion

        #region Import BSE SIP Registration Details
        /// <summary>
        /// Imports BSE SIP registration reports from BSE\BSESIPRegistrationReport through
        /// SchemeMaster.UploadBSESIPRegistrationFile. It uses the strict success rule, archives
        /// under SIPRegistration_&lt;HHmm&gt;, and returns the last file's response.
        /// </summary>
        public static GenericResponse ImportBSESIPRegistrationReport(string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            string[] fileNames = null;
            try
            {
                string schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string schemeFolder = string.Empty;
                int ncount = 0;
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    schedulerBSEFolder = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";

                }
                schedulerBSEFolder += "BSE\\";
                schemeFolder = schedulerBSEFolder + "BSESIPRegistrationReport\\";
                string strFileLine = string.Empty;


                if (!Directory.Exists(schemeFolder))
                    Directory.CreateDirectory(schemeFolder);

                SchemeMaster objScheme = new SchemeMaster(strMFConnection);


                fileNames = Directory.GetFiles(schemeFolder, "*.txt");
                if (fileNames.Length > 0)
                {

                    foreach (string fileName in fileNames)
                    {
                        string strUploadFileName = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");
                        string strInputUploadLogFile = schemeFolder + "BSE_" + DateTime.Now.ToString("ddMMMyyyy") + "_" + DateTime.Now.ToString("HHmm") + ".txt";
                        try
                        {
                            // The registration upload receives the input path, the upload log
                            // name, "BSE" and the input log path, like the other SchemeMaster
                            // uploads.
                            objGenericResponse = objScheme.UploadBSESIPRegistrationFile(fileName, strUploadFileName, "BSE", strInputUploadLogFile);
                        }
                        catch (Exception ex)
                        {
                            objGenericResponse = new GenericResponse();
                            objGenericResponse.ResponseStatus = false;
                            ErrorLog.WriteLog("ScheduleBSE.cs", "ImportBSESIPRegistrationReport", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                            ErrorLog.WriteUploadFileLog(strUploadFileName, ex.Message);
                        }

                        string strFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                        string stTo = MFConfigManager.MF_TO_MAILADDR;
                        string strSubject = "Import BSE Scheme ";
                        string strAttachment = string.Empty;
                        objGenericResponse.TotalRecords = objGenericResponse.TotalRecords + ncount;
                        objGenericResponse.FailedRecords = objGenericResponse.FailedRecords + ncount;
                        // For example, 20 registrations with 20 inserted goes to Success, and 20
                        // with 18 goes to Failed.
                        if (objGenericResponse.TotalRecords != 0 && objGenericResponse.TotalRecords == objGenericResponse.SucessRecords )
                        {
                            strAttachment = "";
                            string destinationFolder = schedulerBSEFolder + @"Success\" + DateTime.Now.ToString("ddMMMyyyy") + @"\SIPRegistration_" + DateTime.Now.ToString("HHmm");
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                            string filenameMove = new FileInfo(fileName).Name;
                            File.Move(fileName, destinationFolder + "\\" + filenameMove);
                        }
                        else
                        {
                            string destinationFolder = schedulerBSEFolder + @"Failed\" + DateTime.Now.ToString("ddMMMyyyy") + @"\SIPRegistration_" + DateTime.Now.ToString("HHmm");
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                            string filenameMove = new FileInfo(fileName).Name;
                            File.Move(fileName, destinationFolder + "\\" + filenameMove);
                        }
                        // Unlike the other imports, the input log is deleted once after the folder
                        // choice rather than inside each branch, with the same effect for both
                        // outcomes.
                        File.Delete(strInputUploadLogFile);
                        if (!objGenericResponse.ResponseStatus)
                        {
                            strAttachment = AdminConfigManager.UPLOAD_LOG_PATH + strUploadFileName + ".txt";
                        }



                        StringBuilder sbMailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH,
                           objGenericResponse.TotalRecords, objGenericResponse.SucessRecords, objGenericResponse.FailedRecords
                           , "Import BSE Redemption");

                        GenericMethods.SendMailToUser(strFrom, stTo, strSubject,
                            sbMailBody, strAttachment);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ScheduleBSE.cs", "ImportBSESIPRegistrationReport", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                objGenericResponse.ResponseStatus = false;
            }

            return objGenericResponse;
        }

        /// <summary>
        /// Runs stp_MFUploadBSESIPRegisReport and turns its result sets into a response. Row 0 of
        /// the first table supplies TotalRecords, ErrorRecords and InsertedRecords, and the second
        /// table lists order numbers the procedure could not match.
        /// </summary>
        public static GenericResponse BSEUpdateRegistrationReport(string strMFConnection)
        {
            GenericResponse objGenericResponse = new GenericResponse();
            
            Database objDB = DatabaseFactory.CreateDatabase(strMFConnection, true); 
             DataSet objDs = null;
            // No parameters are passed. The procedure works on whatever data it finds, and an
            // exception from it leaves this method, which has no catch.
            objDs = objDB.ExecuteDataSet("stp_MFUploadBSESIPRegisReport");

            if (objDs != null)
            {
                // With fewer than two tables the response comes back as newly constructed, with no
                // counts set.
                if (objDs.Tables.Count > 1)
                {
                    DataTable dtTempResult = objDs.Tables[1];
                    DataTable dtResult = objDs.Tables[0];

                    objGenericResponse.TotalRecords = Convert.ToInt32(dtResult.Rows[0]["TotalRecords"]);
                    objGenericResponse.FailedRecords = Convert.ToInt32(dtResult.Rows[0]["ErrorRecords"]);
                    objGenericResponse.SucessRecords = Convert.ToInt32(dtResult.Rows[0]["InsertedRecords"]);

                    // The status is true only when InsertedRecords equals TotalRecords. For
                    // example, 12 of 12 gives true and 11 of 12 gives false.
                    if (objGenericResponse.SucessRecords != objGenericResponse.TotalRecords)
                    {
                        objGenericResponse.ResponseStatus = false;
                    }
                    else
                    {
                        objGenericResponse.ResponseStatus = true;
                    }

                    StringBuilder strErrorMsg = new StringBuilder();

                    foreach (DataRow drTemp in dtTempResult.Rows)
                    {
                        strErrorMsg.Append("Details for Order No. - " + Convert.ToString(drTemp["sOrderNo"]) + " - does not exist in the system or Invalid transaction\r\n");

                    }

                    objGenericResponse.ResponseString = strErrorMsg.ToString();
                }
            }
            return objGenericResponse;
        }
        #endregion
    }
}
