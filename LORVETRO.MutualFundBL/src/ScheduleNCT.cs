/*
 * Exports pending NCT records to per-fund spreadsheet files under the scheduler root's ExportNCT
 * folder and mails a summary for each file. Both entry points store the connection string in a
 * static field, create the shared Database on first need, take one batch id and run
 * stp_MFGetNCTDetailsForExport once. They then cut that five-table result down in memory.
 * ExportNCTDetails filters by fund code only; ExportNCTDetailsGroupWise filters by fund code and
 * then by each branch id, matched against sGroupId. The two CheckFormatAvailability overloads skip
 * RTAs and CAMS sets that have no format, and ExportNCT hands each remaining set to the RTA object
 * built for its code.
 */
#region USING DIRECTIVES

using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using LORVETRO.GenericBL;
using System.Security.Cryptography;
using System.IO;
using System.Text;
#endregion

namespace LORVETRO.MutualFundBL
{
    public class ScheduleNCT
    {
        /// <summary>
        /// Created once, from whatever is in strMFConnectionString at first use. Every method
        /// reuses it afterwards, even if a later call passes a different string.
        /// </summary>
        static Database dbMutualFund = null;
        /// <summary>
        /// Set by both entry methods before any database call. GetAMCListForExportTrans,
        /// GetAMCBranchListForExportTrans and ExportNCT read it, so they depend on an entry method
        /// having set it first.
        /// </summary>
        static string strMFConnectionString = string.Empty;

        /// <summary>
        /// Writes one file per listed fund that has rows and a usable format, all under the same
        /// batch id.
        /// </summary>
        public static void ExportNCTDetails(string strMFConnString)
        {
            // Locks on the type so overlapping calls of this method run one at a time.
            // ExportNCTDetailsGroupWise takes no lock and shares the same static fields.
            lock(typeof(ScheduleNCT))
            {
                string strTransMode = "N";
                strMFConnectionString = strMFConnString;
                string strAMCCode = "CHIEF";
                string strRTACode = string.Empty;
                string strBranchId = string.Empty;
                string strExcelFilePath = string.Empty;
                string strExcelFileName = string.Empty;
                string strReportFile = string.Empty;

                //Get AMC List
                DataTable dtAMC = GetAMCListForExportTrans();
                // A null or empty list ends the call before any batch id, query or file.
                if (dtAMC != null && dtAMC.Rows.Count > 0)
                {
                    if (dbMutualFund == null)
                    {
                        dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
                    }
                    // One batch id covers every file written in this run.
                    string exportBatchId = MFManager.GetUniqueBatchId("ExportNCT", "ExportId", strMFConnectionString);
                    
                    //Get NCT Details
                    DataSet dsExportNCT = dbMutualFund.ExecuteDataSet("stp_MFGetNCTDetailsForExport", new object[] { 1, strTransMode, strAMCCode, string.Empty, strBranchId });
                    // The procedure above runs once for all funds, with strBranchId still empty
                    // because it is assigned only inside the loop. FilterNCTDataset and the checks
                    // below read tables 0 to 4, so the result needs at least five tables.
                    if (dsExportNCT != null && dsExportNCT.Tables.Count > 0)
                    {
                        foreach (DataRow dr1 in dtAMC.Rows)
                        {
                            strRTACode = dr1["sRTACode"].ToString().Trim();
                            strBranchId = dr1["sAMCCode"].ToString().Trim();                            
                            // The log base name, e.g. fund ABC at 09:05:07 gives ABC, then the
                            // date as dd-MMM-yyyy, then 090507.
                            string outputFileName = strBranchId + DateTime.Now.ToString("dd-MMM-yyyy") + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00");
                            
                            //Check format availability
                            if (CheckFormatAvailability(strRTACode) == true)
                            {
                                DataSet dsFilterNCT = ScheduleNCT.FilterNCTDataset(dsExportNCT, strBranchId);
                                
                                if (dsFilterNCT != null && dsFilterNCT.Tables.Count > 0)
                                {
                                    // A fund with no rows in any of the five filtered tables gets
                                    // no folder and no file.
                                    if (dsFilterNCT.Tables[0].Rows.Count > 0 || dsFilterNCT.Tables[1].Rows.Count > 0 || dsFilterNCT.Tables[2].Rows.Count > 0 || dsFilterNCT.Tables[3].Rows.Count > 0 || dsFilterNCT.Tables[4].Rows.Count > 0)
                                    {
                                        // The format check runs against this fund house's filtered
                                        // rows only.
                                        if (CheckFormatAvailability(strRTACode, dsFilterNCT) == true)
                                        {
                                            strExcelFilePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                                            if (MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\") == false)
                                            {
                                                strExcelFilePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";
                                            }
                                            strExcelFilePath += "ExportNCT\\";
                                            // Example: root C:\Sched and fund ABC give
                                            // C:\Sched\ExportNCT\<ddMMMyyyy>\ABC, which will hold
                                            // NCT_<HHmmss>.xls.
                                            string strFilePathToExport = strExcelFilePath + DateTime.Now.ToString("ddMMMyyyy") + "\\" + strBranchId;
                                            if (Directory.Exists(strFilePathToExport) == false)
                                            {
                                                Directory.CreateDirectory(strFilePathToExport);
                                            }
                                            strExcelFileName = "NCT_" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00");
                                            strReportFile = strFilePathToExport + "\\" + strExcelFileName + ".xls";

                                            // Arguments are positional. The full .xls path fills
                                            // ExportNCT's strExcelFilePath, outputFileName fills
                                            // its strReportFile (the log name used in the mail),
                                            // and the fixed strAMCCode value "CHIEF" fills
                                            // strAdminId.
                                            ExportNCT(dsFilterNCT, strRTACode, strBranchId, strReportFile, strExcelFileName, outputFileName, strAMCCode, exportBatchId);
                                            // Pauses one second so the next fund's HHmmss-based
                                            // file and log names differ from this one's.
                                            System.Threading.Thread.Sleep(1000);
                                        }
                                    }
                                }                                
                            }                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new five-table set with copies of the rows whose sAMCCode equals the given
        /// code, e.g. the filter sAMCCode='ABC'. Table order is kept, so indexes 0 to 4 mean the
        /// same as in the input. The input needs at least five tables, each with an sAMCCode
        /// column.
        /// </summary>
        private static DataSet FilterNCTDataset(DataSet dsExportNCT, string strAMCCode)
        {
            DataSet dsExportNCTDetails = new DataSet();            
            DataView dvMainForm = new DataView(dsExportNCT.Tables[0]);
            dvMainForm.RowFilter = "sAMCCode='" + strAMCCode + "'";
            dsExportNCTDetails.Tables.Add(dvMainForm.ToTable());
            DataView dvAppln1 = new DataView(dsExportNCT.Tables[1]);
            dvAppln1.RowFilter = "sAMCCode='" + strAMCCode + "'";
            dsExportNCTDetails.Tables.Add(dvAppln1.ToTable());
            DataView dvHolding = new DataView(dsExportNCT.Tables[2]);
            dvHolding.RowFilter = "sAMCCode='" + strAMCCode + "'";
            dsExportNCTDetails.Tables.Add(dvHolding.ToTable());
            DataView dvModifyDividend = new DataView(dsExportNCT.Tables[3]);
            dvModifyDividend.RowFilter = "sAMCCode='" + strAMCCode + "'";
            dsExportNCTDetails.Tables.Add(dvModifyDividend.ToTable());
            DataView dvModifyBank = new DataView(dsExportNCT.Tables[4]);
            dvModifyBank.RowFilter = "sAMCCode='" + strAMCCode + "'";
            dsExportNCTDetails.Tables.Add(dvModifyBank.ToTable());
            return dsExportNCTDetails;
        }

        /// <summary>
        /// Splits the export one level further: one file per fund and branch, written in a
        /// subfolder named by the branch id under the fund's folder. This method takes no lock, and
        /// it gets the batch id before reading the lists, so a batch id is taken even when the
        /// lists are empty.
        /// </summary>
        public static void ExportNCTDetailsGroupWise(string strMFConnString)
        {
            string strTransMode = "N";
            strMFConnectionString = strMFConnString;
            string strAMCCode = "CHIEF";
            string strAdminId = "CHIEF";
            string strRTACode = string.Empty;
            string strBranchId = string.Empty;
            string strExcelFilePath = string.Empty;
            string strExcelFileName = string.Empty;
            string strReportFile = string.Empty;
            string strFilePathToExport = string.Empty;            
            string exportBatchId = MFManager.GetUniqueBatchId("ExportNCT", "ExportId", strMFConnectionString);
            // Table 0 supplies the fund rows (sRTACode, sAMCCode) and table 1 the branch rows
            // (sBranchId); both tables must have rows or nothing is exported.
            DataSet dsAMCBranchList = GetAMCBranchListForExportTrans();
            if (dsAMCBranchList != null && dsAMCBranchList.Tables.Count > 0 && dsAMCBranchList.Tables[0].Rows.Count > 0 && dsAMCBranchList.Tables[1].Rows.Count > 0)
            {
                if (dbMutualFund == null)
                {
                    dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
                }
                //Get NCT Details
                DataSet dsExportNCT = dbMutualFund.ExecuteDataSet("stp_MFGetNCTDetailsForExport", new object[] { 1, strTransMode, strAMCCode, string.Empty, strRTACode });
                // The query just above ran with strAMCCode still "CHIEF" and strRTACode still
                // empty, because both are reassigned only inside this loop.
                foreach (DataRow dr1 in dsAMCBranchList.Tables[0].Rows)
                {
                    strRTACode = dr1["sRTACode"].ToString().Trim();
                    strAMCCode = dr1["sAMCCode"].ToString().Trim();                    
                    // Built once per fund, so every branch file of that fund is mailed with the
                    // same log name.
                    var outputFileName = strAMCCode + DateTime.Now.ToString("dd-MMM-yyyy") + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00");

                    //Check format availability
                    if (CheckFormatAvailability(strRTACode) == true)
                    {
                        strExcelFilePath = string.Empty;
                        DataSet dsFinalNCTDetails;
                        if (dsExportNCT != null && dsExportNCT.Tables.Count > 0)
                        {
                            // This test is on the unfiltered result, so it passes for every fund
                            // once any fund has rows. The real per-branch test comes after
                            // filtering.
                            if (dsExportNCT.Tables[0].Rows.Count > 0 || dsExportNCT.Tables[1].Rows.Count > 0 || dsExportNCT.Tables[2].Rows.Count > 0 || dsExportNCT.Tables[3].Rows.Count > 0 || dsExportNCT.Tables[4].Rows.Count > 0)
                            {
                                strExcelFilePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                                if (MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\") == false)
                                {
                                    strExcelFilePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";
                                }
                                strExcelFilePath += "ExportNCT\\";
                                string strFullExcelPath = strExcelFilePath + DateTime.Now.ToString("ddMMMyyyy") + "\\" + strAMCCode;
                                // Filtered once per fund and reused for every branch row.
                                DataSet dsFilterNCT = ScheduleNCT.FilterNCTDataset(dsExportNCT,strAMCCode);
                                // Every branch in table 1 is tried against every fund, with the
                                // branch id matched against sGroupId.
                                foreach (DataRow dr in dsAMCBranchList.Tables[1].Rows)
                                {
                                    strBranchId = dr["sBranchId"].ToString().Trim();                                    
                                    dsFinalNCTDetails = GetNCTDatasetGroupWise(dsFilterNCT, strBranchId);
                                    if (dsFinalNCTDetails != null && dsFinalNCTDetails.Tables.Count > 0)
                                    {
                                        // Only branches that still have rows in at least one of
                                        // the five tables after both filters get a folder and a
                                        // file.
                                        if (dsFinalNCTDetails.Tables[0].Rows.Count > 0 || dsFinalNCTDetails.Tables[1].Rows.Count > 0 || dsFinalNCTDetails.Tables[2].Rows.Count > 0 || dsFinalNCTDetails.Tables[3].Rows.Count > 0 || dsFinalNCTDetails.Tables[4].Rows.Count > 0)
                                        {
                                            if (CheckFormatAvailability(strRTACode, dsFinalNCTDetails) == true)
                                            {
                                                // Example: fund ABC and branch B01 give
                                                // ...\ExportNCT\<ddMMMyyyy>\ABC\B01\NCT_<HHmmss>.xls.
                                                strFilePathToExport = strFullExcelPath + "\\" + strBranchId;
                                                if (Directory.Exists(strFilePathToExport) == false)
                                                {
                                                    Directory.CreateDirectory(strFilePathToExport);
                                                }
                                                strExcelFileName = "NCT_" + System.DateTime.Now.Hour.ToString("00") + System.DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00");
                                                strReportFile = strFilePathToExport + "\\" + strExcelFileName + ".xls";

                                                // strAdminId ("CHIEF") fills the admin argument
                                                // here, because strAMCCode now holds the fund code.
                                                ExportNCT(dsFinalNCTDetails, strRTACode, strAMCCode, strReportFile, strExcelFileName, outputFileName, strAdminId, exportBatchId);

                                                System.Threading.Thread.Sleep(1000);
                                           }
                                        }
                                    }
                                }

                            }

                        }                        

                    }                    
                }

            }
        }

        /// <summary>
        /// Works like FilterNCTDataset but keys on sGroupId. Returns a new five-table set of
        /// matching rows in the same table order; the input needs five tables that each have that
        /// column.
        /// </summary>
        private static DataSet GetNCTDatasetGroupWise(DataSet dsExportNCT, string strGroupId)
        {
            DataSet dsExportNCTDetails = new DataSet();            
            DataView dvMainForm = new DataView(dsExportNCT.Tables[0]);
            dvMainForm.RowFilter = "sGroupId='" + strGroupId + "'";
            dsExportNCTDetails.Tables.Add(dvMainForm.ToTable());
            DataView dvAppln1 = new DataView(dsExportNCT.Tables[1]);
            dvAppln1.RowFilter = "sGroupId='" + strGroupId + "'";
            dsExportNCTDetails.Tables.Add(dvAppln1.ToTable());
            DataView dvHolding = new DataView(dsExportNCT.Tables[2]);
            dvHolding.RowFilter = "sGroupId='" + strGroupId + "'";
            dsExportNCTDetails.Tables.Add(dvHolding.ToTable());
            DataView dvModifyDividend = new DataView(dsExportNCT.Tables[3]);
            dvModifyDividend.RowFilter = "sGroupId='" + strGroupId + "'";
            dsExportNCTDetails.Tables.Add(dvModifyDividend.ToTable());
            DataView dvModifyBank = new DataView(dsExportNCT.Tables[4]);
            dvModifyBank.RowFilter = "sGroupId='" + strGroupId + "'";
            dsExportNCTDetails.Tables.Add(dvModifyBank.ToTable());
            return dsExportNCTDetails;
        }

        
        /// <summary>
        /// Method used to Export NCT
        /// </summary>
        /// <param name="dsNCTDetails">Dataset of NCT details</param>
        /// <param name="strRTACode">RTA Code of AMC</param>
        /// <param name="strAMCCode">AMC Code of AMC</param>
        /// <param name="strExcelFilePath">Absolute Excel file name</param>
        /// <param name="strExcelFileName">Excel file name</param>
        /// <param name="strReportFile">Report file name</param>
        /// <param name="strAdminId">strAdminId</param>
        /// <returns>GenericResponse</returns>
        static GenericResponse ExportNCT(DataSet dsNCTDetails, string strRTACode, string strAMCCode, string strExcelFilePath, string strExcelFileName, string strReportFile, string strAdminId, string strExportBatchId)
        {
           //This class response 
            GenericResponse objGenericResponse = new GenericResponse();
            //Create the RTA object
            RTA objRTA = RTA.CreateRTAObject(strRTACode);
            // The RTA code is set only once the object has been created.
            if (objRTA != null)
            {
                objRTA.RTACode = strRTACode;
                objRTA.NCTFileName = strExcelFileName;
                // NCTFilePath receives the full .xls path that callers pass as strExcelFilePath.
                // The RTA object's ExportNCT separately gets strReportFile, the log base name.
                objRTA.NCTFilePath = strExcelFilePath;
                objGenericResponse = objRTA.ExportNCT(strAMCCode,dsNCTDetails, strAdminId, strReportFile, strMFConnectionString, strExportBatchId);
            }
            else
            {
                // With no RTA object for this code only the status is set, and the mail below is
                // still sent.
                objGenericResponse.ResponseStatus = false; //Object creation NOT SUCCESSFUL
            }

            string fromAddress = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
            string toAddress = MFConfigManager.MF_TO_MAILADDR;
            string subject = MFConfigManager.MF_SCHEDULER_MAIL_SUBJECT;
            // The log base name is appended straight onto UPLOAD_LOG_PATH with no separator added
            // between them.
            string fullReportFilePath = AdminConfigManager.UPLOAD_LOG_PATH + strReportFile + ".txt";

            // Sent on every call, whether or not the RTA object was created or the export
            // succeeded.
            StringBuilder strBuilder = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH, objGenericResponse.TotalRecords, objGenericResponse.SucessRecords, objGenericResponse.FailedRecords, "Export NCT");
            GenericMethods.SendMailToUser(fromAddress, toAddress, subject, strBuilder, fullReportFilePath);
            
            return objGenericResponse;
        }

        /// <summary>
        /// Returns the first table from stp_MFGetAMCListForExportNCT, or null when the call returns
        /// no tables.
        /// </summary>
        static DataTable GetAMCListForExportTrans()
        {
            DataTable dt = null;
            if (dbMutualFund == null)
            {
                dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            }

            DataSet ds = dbMutualFund.ExecuteDataSet("stp_MFGetAMCListForExportNCT", new object[] { });
            if (ds != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }
            return dt;
        }

        /// <summary>
        /// Runs the same procedure as GetAMCListForExportTrans but returns the whole data set, so
        /// the group-wise export can also read its second table.
        /// </summary>
        static DataSet GetAMCBranchListForExportTrans()
        {
            if (dbMutualFund == null)
            {
                dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            }
            return dbMutualFund.ExecuteDataSet("stp_MFGetAMCListForExportNCT", new object[] { });
        }
      

        /// <summary>
        /// Rejects the RTA codes FRANKLIN and DISPL and logs a line each time one is rejected.
        /// Every other code passes, including an empty one, and matching is exact and
        /// case-sensitive.
        /// </summary>
        private static bool CheckFormatAvailability(string strRTACode)
        {
            bool isFormatAvailable;
            if (strRTACode == "FRANKLIN" || strRTACode == "DISPL")
            {
                isFormatAvailable = false;
                ErrorLog.WriteLog("ScheduleNCT", "ExportNCTDetails", "NCT file formats are not available for RTA Franklin and Deutsche.");
            }
            else
            {
                isFormatAvailable = true;
            }
            return isFormatAvailable;
        }

        /// <summary>
        /// Only CAMS is checked against the data: it passes when table 3 or 4 has rows. A CAMS set
        /// with rows only in tables 0 to 2 is rejected and logged, and every other code passes.
        /// </summary>
        private static bool CheckFormatAvailability(string strRTACode, DataSet dsExportNCTDetails)
        {
            bool isFormatAvailable;
            if (strRTACode == "CAMS")
            {
                if (dsExportNCTDetails.Tables[3].Rows.Count > 0 || dsExportNCTDetails.Tables[4].Rows.Count > 0)
                {
                    isFormatAvailable = true;
                }
                else
                {
                    isFormatAvailable = false;
                    ErrorLog.WriteLog("ScheduleNCT", "ExportNCTDetails", "NCT file formats for Modify Dividend,Modify Holding Mode and Modify Bank Details are not available for RTA CAMS.");
                }
            }
            else
            {
                isFormatAvailable = true;
            }
            return isFormatAvailable;
        }
    }
   
}
