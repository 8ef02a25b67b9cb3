/*
 * Runs a scheduled import of .dbf transaction files that sit in one subfolder per fund code under
 * the scheduler root's Import folder, and creates those subfolders. ImportTransaction copies each
 * file into a dated Temp working folder and passes the copy to
 * TransactionDetails.ImportTransaction. It then moves the source file into a Success or Failed
 * tree, depending on whether every record went in, mails the counts and adds one result row per
 * file. CreateAMCFolder reads the masters list and makes an Import subfolder for each sAMCCode;
 * ImportTransaction later uses that folder name as the AMC code. Both methods read the root from
 * MFConfigManager.MF_SCHEDULER_ROOT_FOLDER and add a trailing backslash when it lacks one.
 */
#region USING DIRECTIVES

using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.IO;
using LORVETRO.GenericBL;
#endregion

namespace LORVETRO.MutualFundBL
{
    public class ScheduleImport
    {
        /// <summary>
        /// Returns a response whose ResponseDataset holds an ImportResponse table with one row per
        /// processed file. The table is empty when the Import folder is missing or has no
        /// subfolders. strFormatFile and strMFConnString are passed unchanged to each
        /// TransactionDetails.ImportTransaction call.
        /// </summary>
        public static GenericResponse ImportTransaction(string strMFConnString, string strFormatFile)
        {
            // Locks on the class type so that concurrent calls in the same process run one at a
            // time, since they share the Import and Temp folders and the per-second file names
            // built below.
            lock(typeof(ScheduleImport))
            {
                GenericResponse objGenericResponse = new GenericResponse(); 
                try
                {
                    string strSourcePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                    string strDestPath = string.Empty;
                    // Example: root C:\Sched gives the source C:\Sched\Import\ and, after the Temp
                    // step, C:\Sched\Temp\.
                    if (MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\") == false) { strSourcePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\"; }
                    strDestPath = strSourcePath;
                    strSourcePath = strSourcePath + "Import\\";
                    // strDestPath starts at the scheduler root, so the working copies land under a
                    // Temp folder there.
                    strDestPath = strDestPath + "Temp\\";
                    

                    DataSet dsRpt = new DataSet("dsImport");
                    DataTable dt = new DataTable("ImportResponse");
                    // All count columns are typed as strings, so the counts are stored through
                    // ToString.
                    dt.Columns.Add(new DataColumn("Amc Code", typeof(string)));
                    dt.Columns.Add(new DataColumn("Import File Name", typeof(string)));
                    dt.Columns.Add(new DataColumn("Total", typeof(string)));
                    dt.Columns.Add(new DataColumn("Success", typeof(string)));
                    dt.Columns.Add(new DataColumn("Failed", typeof(string)));
                    DataRow dr = null;

                    if (Directory.Exists(strSourcePath))
                    {
                        // Each immediate subfolder is taken as one fund code. The Success and
                        // Failed folders created below Import are listed too, but their .dbf files
                        // sit in nested folders and GetFiles searches only the top level, so they
                        // yield no files.
                        string[] subdirectoryEntries = Directory.GetDirectories(strSourcePath);                        
                        string destFile = strFormatFile;
                        string destLocation = string.Empty;
                        string fileName = string.Empty;
                        int lastIndex = 0;
                        if (subdirectoryEntries.Length > 0)
                        {
                            // The date is added once here. From this point, only the last path
                            // segment is swapped for each fund folder, e.g.
                            // C:\Sched\Temp\<ddMMMyyyy>\.
                            strDestPath = strDestPath + DateTime.Now.ToString("ddMMMyyyy") + "\\";
                            foreach (string subDir in subdirectoryEntries)
                            {
                                try
                                {
                                    string[] files = Directory.GetFiles(subDir, "*.dbf");
                                    lastIndex = subDir.LastIndexOf("\\");
                                    // Takes the text after the last backslash, which is the
                                    // subfolder's own name.
                                    string amcFolderName = subDir.Substring(lastIndex + 1);
                                    if (files.Length > 0)
                                    {
                                        // Cuts from the last backslash and then appends the new
                                        // folder. For the first fund this drops only the trailing
                                        // backslash of Temp\<date>\. For later funds it drops the
                                        // previous fund's segment, so Temp\<date>\A_1230 becomes
                                        // Temp\<date>\B_1230 instead of nesting.
                                        strDestPath = strDestPath.Remove(strDestPath.LastIndexOf("\\"));
                                        if (strDestPath.EndsWith("\\") == false) { strDestPath = strDestPath + "\\"; }
                                        strDestPath = strDestPath + amcFolderName + "_" + DateTime.Now.ToString("HHmm");
                                        if (Directory.Exists(strDestPath) == false)
                                        {
                                            Directory.CreateDirectory(strDestPath);
                                        }

                                        foreach (string file in files)
                                        {
                                            // Names the per-file log: fund code, then the date as
                                            // dd-MMM-yyyy, then zero-padded HHmmss; it is also
                                            // passed to the import call.
                                            string outputFileName = amcFolderName + DateTime.Now.ToString("dd-MMM-yyyy") + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00");
                                            TransactionDetails objTransaction = new TransactionDetails();
                                            objTransaction.AMCCode = amcFolderName;
                                            // The working-copy name uses unpadded hour, minute and
                                            // second, so 9:05:07 gives 957.dbf. The same name is
                                            // reused when the source file is moved to Success or
                                            // Failed.
                                            fileName = DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + ".dbf";
                                            destLocation = strDestPath;

                                            // File.Copy without overwrite throws when this name
                                            // already exists in the working folder. That exception
                                            // goes to the per-fund catch, which abandons the
                                            // remaining files of this fund.
                                            File.Copy(file, strDestPath + "\\" + fileName);
                                            // The import reads the copy by folder and file name,
                                            // not the original; "CHIEF" and the empty string are
                                            // passed as they stand.
                                            GenericResponse getGenericResponse = objTransaction.ImportTransaction(destLocation, fileName, "CHIEF", string.Empty, outputFileName, destFile, strMFConnString);

                                            string logFilePath = AdminConfigManager.UPLOAD_LOG_PATH + "\\" + outputFileName + ".txt";
                                            // Success needs a nonzero total that equals the
                                            // success count: 10 of 10 goes to Success, while 0 of
                                            // 0 or 9 of 10 goes to Failed.
                                            if (getGenericResponse.TotalRecords != 0 && getGenericResponse.TotalRecords == getGenericResponse.SucessRecords)
                                            {
                                                // On full success the log path is cleared, so the
                                                // mail below is sent with an empty path instead of
                                                // this file's log.
                                                logFilePath = "";
                                                // Example: fund ABC at 12:30 is moved to
                                                // Import\Success\<ddMMMyyyy>\ABC_1230\<fileName>.
                                                // The time is read again here, so it can differ from
                                                // the Temp folder's HHmm if the minute has changed.
                                                string destinationFilePath = strSourcePath + "Success\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\" + amcFolderName + "_" + DateTime.Now.ToString("HHmm");
                                                if (Directory.Exists(destinationFilePath) == false)
                                                {
                                                    Directory.CreateDirectory(destinationFilePath);
                                                }

                                                File.Move(file, destinationFilePath + "\\" + fileName);                                                
                                            }
                                            else
                                            {
                                                // Uses the same layout as the Success branch, under
                                                // Failed\.
                                                string destinationFilePath = strSourcePath + "Failed\\" + DateTime.Now.ToString("ddMMMyyyy") + "\\" + amcFolderName + "_" + DateTime.Now.ToString("HHmm");
                                                if (Directory.Exists(destinationFilePath) == false)
                                                {
                                                    Directory.CreateDirectory(destinationFilePath);
                                                }
                                                File.Move(file, destinationFilePath + "\\" + fileName);
                                                
                                            }

                                            string fromAddress = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                                            string toAddress = MFConfigManager.MF_TO_MAILADDR;
                                            string subject = MFConfigManager.MF_SCHEDULER_MAIL_SUBJECT;                                            
                                            // One mail per file, built from the template with this
                                            // file's total, success and failed counts.
                                            StringBuilder strBuilder = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH, getGenericResponse.TotalRecords, getGenericResponse.SucessRecords, getGenericResponse.FailedRecords, "Import Transaction");
                                            GenericMethods.SendMailToUser(fromAddress, toAddress, subject, strBuilder, logFilePath);

                                            dr = dt.NewRow();
                                            dr["Amc Code"] = amcFolderName;
                                            // Records the working-copy name, not the name of the
                                            // source file.
                                            dr["Import File Name"] = fileName;
                                            dr["Total"] = getGenericResponse.TotalRecords.ToString();
                                            dr["Success"] = getGenericResponse.SucessRecords.ToString();
                                            dr["Failed"] = getGenericResponse.FailedRecords.ToString();
                                            dt.Rows.Add(dr);
                                            // Waits one second before the next file so that the
                                            // second-based names built for it differ from this
                                            // file's.
                                            System.Threading.Thread.Sleep(1000);
                                        }
                                    }                                    
                                }
                                catch (Exception ex)
                                {
                                    // An error in one fund folder is logged and the loop goes on
                                    // to the next folder; rows already added stay in the table.
                                    ErrorLog.WriteLog("ScheduleImport.cs", "Import Transacton for each AMC", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                                }
                            }                            
                        } 

                    }                    
                    // Reached only when nothing above threw. If the outer catch runs, the response
                    // is returned without a dataset.
                    dsRpt.Tables.Add(dt);
                    objGenericResponse.ResponseDataset = dsRpt;
                }
                catch (Exception ex)
                {
                    ErrorLog.WriteLog("ScheduleImport.cs", "Import Transacton", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                }

                return objGenericResponse;
            }
        }

        /// <summary>
        /// Makes sure every fund code in the masters list has a folder under Import; folders that
        /// already exist are left as they are.
        /// </summary>
        public static void CreateAMCFolder()
        {
            try
            {
                int j = 0;
                GenericResponse objGenericResponse = MFManager.GetMastersList(GenericConfigManager.MF_CONN_STRING, "", 0);
                DataTable dtAMCList = null;
                if (objGenericResponse.ResponseStatus == true)
                {
                    dtAMCList = objGenericResponse.ResponseDataset.Tables[0];
                }
                else
                {
                    // On failure only the first message is logged and dtAMCList stays null, so the
                    // loop below throws on it and the catch logs that as well.
                    ErrorLog.WriteLog("ScheduleImport.cs", "CreateAMCFolder", objGenericResponse.Messages[0].ToString());
                }
                for (j = 0; j < dtAMCList.Rows.Count; j++)
                {
                    string folderName = string.Empty;
                    string strSourceFolderPath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                    if (MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\") == false)
                    {
                        strSourceFolderPath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";
                    }
                    strSourceFolderPath = strSourceFolderPath + "Import";
                    string strFullFolderPath = strSourceFolderPath + "\\";
                    // Example: root C:\Sched and code ABC give C:\Sched\Import\ABC. A DBNull code
                    // converts to an empty string, so the path ends at Import\ and only Import
                    // itself is created.
                    folderName = Convert.ToString(dtAMCList.Rows[j]["sAMCCode"]);
                    strFullFolderPath = strFullFolderPath + folderName;
                    if (Directory.Exists(strFullFolderPath) == false)
                    {
                        Directory.CreateDirectory(strFullFolderPath);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("ScheduleImport.cs", "CreateAMCFolder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }
    }
}
