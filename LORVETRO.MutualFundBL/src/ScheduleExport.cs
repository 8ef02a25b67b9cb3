/*
 * Builds export files for mutual fund orders on disk, grouped by AMC, then by transaction type,
 * scheme or branch, and returns per-file success and failure counts. It also has helpers that
 * fetch export and report data sets, write a BSE SIP cancellation text file and clear an export
 * batch. ExportTransaction, ExportNFOTransaction and ExportTransactionGroupWise each load an AMC
 * list and run stp_MFGetTransListForExport for every AMC. For every non-empty result table they
 * create a folder and call ExportTrans, which passes the file writing to
 * TransactionDetails.ExportTransaction and mails a summary. These methods share the static fields
 * dbMutualFund, strMFConnectionString and strCAMSFilePath, so an entry method must set the
 * connection string before the AMC-list helpers or ExportTrans read it.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Text;

using LORVETRO.Constants;
using System.IO;
using LORVETRO.MutualFundBL;
using LORVETRO.GenericBL;
using System.Threading;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Every member is static. The export methods coordinate through the static fields below, and
    /// the two locked entry methods use the class's Type object as their lock.
    /// </summary>
    public class ScheduleExport
    {
        #region declaration
        /// <summary>
        /// Created on first use by whichever method finds it null, from strMFConnectionString at
        /// that moment. Later calls that pass a different connection string keep using this first
        /// database.
        /// </summary>
        private static Database dbMutualFund = null;
        /// <summary>
        /// Column name for the batch identifier that every row of one bulk copy shares, e.g. a
        /// ddMMyyyyHHmmss stamp or a client_ddMMyyyyHHmmss value.
        /// </summary>
        private const string DBColUniqueBatchId = "sBatchNo";
        /// <summary>
        /// Column name for the transaction number that callers pass as strings; each one is parsed
        /// to an int before it is copied.
        /// </summary>
        private const string DBColApplicationNo = "nTransactionNo";
        /// <summary>
        /// Assigned by each export entry method before use. GetAMCListForExportTrans,
        /// GetAMCBranchListForExportTrans and ExportTrans read it, so they only work after an entry
        /// method has set it.
        /// </summary>
        private static string strMFConnectionString = string.Empty;
        /// <summary>
        /// Passed through ExportTrans to TransactionDetails.ExportTransaction. Only
        /// ExportTransaction and ExportNFOTransaction assign it, so ExportTransactionGroupWise sees
        /// whatever value the last of those runs left, or the empty string.
        /// </summary>
        private static string strCAMSFilePath = string.Empty;
        #endregion

        #region ExportTransaction
        /// <summary>
        /// This method is used to export transactions in dbf file format.
        /// </summary>
        /// <returns>GenericResponse</returns>
        public static GenericResponse ExportTransaction(string strMFConnString, bool bCutoffAllowed, int iCutoffTime,
                                                        string strCAMSDbfFilePath, string strPurchaseCutoffAmt, string strMFServiceExecutionPath, 
                                                        string strRTA = "", string strAMC = "", bool bNFO = false, string strClientId = "CHIEF", string strGroupId = "", string strSelGroupId = "",
                                                        bool bAdminUser = true, string[] arrExportTrans = null, bool bManualExport = false, string strFromDate = "01-Jan-1980 00:00:00",
                                                        string strToDate = "", string strOrderType = "A", string strOrderstatus = "1", string strFileName = "")
        {
            
            // Locking on the type runs this method and ExportNFOTransaction one at a time. This
            // keeps one run from replacing the shared static connection string and CAMS path while
            // another run is still using them.
            lock (typeof(ScheduleExport))
            {
                // Called once per run, before the AMC list or any transaction data is read.
                GenericMethods.SetSpecialPANs();

                string strExportRelativePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                // Makes sure the root ends with a backslash, so a root "X" becomes "X\" and a
                // scheduled run then uses "X\Export\".
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith(@"\"))
                {
                    strExportRelativePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + @"\";
                }

                if (bManualExport)
                {
                    // Manual runs go under ManualExport\ followed by strFileName with no trailing
                    // separator. Each AMC folder later adds "\RTA\AMC", so strFileName "Run1" with
                    // RTA "R1" and AMC "A1" gives X\ManualExport\Run1\R1\A1.
                    strExportRelativePath = strExportRelativePath + @"ManualExport" + @"\" + strFileName;
                }
                else
                {
                    strExportRelativePath += "Export" + @"\";
                }
                // Both static fields must be set before the AMC-list query below, because
                // GetAMCListForExportTrans and ExportTrans read them instead of taking parameters.
                strCAMSFilePath = strCAMSDbfFilePath;
                strMFConnectionString = strMFConnString;
                // The response table gets one row per exported file set: AMC code, base file name,
                // and total, success and failed counts stored as strings.
                DataSet dsExport = new DataSet("dsExport");
                DataTable dtResponse = new DataTable("ExportResponse");
                dtResponse.Columns.Add(new DataColumn("Amc Code", typeof(string)));
                dtResponse.Columns.Add(new DataColumn("Export File Name", typeof(string)));
                dtResponse.Columns.Add(new DataColumn("Total", typeof(string)));
                dtResponse.Columns.Add(new DataColumn("Success", typeof(string)));
                dtResponse.Columns.Add(new DataColumn("Failed", typeof(string)));

                // "All" means the caller selected no specific transactions. It becomes empty once
                // arrExportTrans rows are bulk-copied, and it stays empty for the later AMCs of
                // this run.
                string strTransactionType = "All";

                DataRow drResponse = null;
                GenericResponse genResponse = new GenericResponse();
                DataTable dtAmcList = new DataTable();
                // Manual runs filter the AMC list by the caller's NFO flag, RTA, AMC and order
                // status. The status string must parse as an integer, otherwise Convert.ToInt32
                // throws before anything is exported.
                if (bManualExport)
                {
                    // Scheduled runs instead use RTA "A", AMC "0" and status 1 with the caller's
                    // NFO flag.
                    dtAmcList = GetAMCListForExportTrans(bNFO, strRTA, strAMC, Convert.ToInt32(strOrderstatus));
                }
                else
                    dtAmcList = GetAMCListForExportTrans(bNFO, "A", "0", 1);

                // A null or empty AMC list sets ResponseStatus to false and leaves ResponseDataset
                // unset. ResponseString is still filled with the export root below.
                if (dtAmcList != null && dtAmcList.Rows.Count > 0)
                {
                    // Created lazily from the connection string just stored; if a database already
                    // exists from an earlier call, it is reused.
                    if (dbMutualFund == null)
                    {
                        dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
                    }

                    string strAmcCode = string.Empty;
                    string strRTACode = string.Empty;
                    foreach (DataRow dr in dtAmcList.Rows)
                    {
                        strAmcCode = dr["sAMCCode"].ToString().Trim();
                        strRTACode = dr["sRTACode"].ToString().Trim();
                        // Report name for this AMC, e.g. AMC "A1" at 14:05:09 gives "A1_" plus the
                        // day in dd-MMM-yyyy plus "_140509". ExportTrans uses it as the name of
                        // the mailed log attachment.
                        string strExportFolder = strAmcCode + "_" + DateTime.Now.ToString("dd-MMM-yyyy") + "_" + DateTime.Now.Hour.ToString("00") + "" + DateTime.Now.Minute.ToString("00") + "" + DateTime.Now.Second.ToString("00");
                        string strFolderPath = string.Empty;
                        // Manual folders are relative path + "\" + RTA + "\" + AMC. Scheduled
                        // folders add a ddMMMyyyy day folder and an AMC_HHmmss stamp, e.g.
                        // X\Export\{day}\R1\A1_140509, so repeated runs on one day get separate
                        // folders.
                        if(bManualExport)
                        {
                            strFolderPath = strExportRelativePath + "\\" + strRTACode + "\\" + strAmcCode;
                        }
                        else
                        { 
                            strFolderPath = strExportRelativePath + DateTime.Now.ToString("ddMMMyyyy") + @"\" + strRTACode + @"\" + strAmcCode + "_" + DateTime.Now.ToString("HHmmss");
                        }
                        // Removes the colon from the configured RTA cutoff, so "15:00" becomes
                        // 1500. Any other non-digit character makes Convert.ToInt32 throw. The
                        // value is sent to the procedure only when a purchase cutoff amount is
                        // given.
                        int intExchangeCutoffRange = Convert.ToInt32(MFConfigManager.MF_RTA_CUTOFF_TIME.ToString().Replace(":", ""));

                        // When the caller selects transactions, their numbers are bulk-copied into
                        // dbo.tbl_MFTempExportTransaction. This block is inside the AMC loop, so
                        // the same numbers are inserted again for each AMC row, each time under
                        // the identifier of that moment.
                        if (arrExportTrans != null && arrExportTrans.Length > 0)
                        {
                            // The identifier has one-second resolution, e.g. ddMMyyyy followed by
                            // 140509, and carries no client prefix.
                            string strExtIdentifier = DateTime.Now.ToString("ddMMyyyyHHmmss");
                            strTransactionType = string.Empty;
                            DataTable dt = new DataTable();
                            DataRow dr1 = null;
                            dt.Columns.Add(new DataColumn(DBColApplicationNo, typeof(int)));
                            dt.Columns.Add(new DataColumn(DBColUniqueBatchId, typeof(string)));
                            for (int i = 0; i < arrExportTrans.Length; i++)
                            {
                                dr1 = dt.NewRow();
                                // Each entry must parse as an int. A non-numeric entry throws a
                                // FormatException that nothing here catches, which ends the whole
                                // run.
                                dr1[DBColApplicationNo] = Convert.ToInt32(arrExportTrans[i].ToString());
                                dr1[DBColUniqueBatchId] = strExtIdentifier;
                                dt.Rows.Add(dr1);
                            }
                            // A timeout of 0 means no time limit, and rows are sent in batches of
                            // 5000. The two mappings copy the columns by name into the table's
                            // columns of the same names.
                            SqlBulkCopy bulkCopy = new SqlBulkCopy(strMFConnString)
                            {
                                DestinationTableName = "dbo.tbl_MFTempExportTransaction",
                                ColumnMappings = {
                                    new SqlBulkCopyColumnMapping(DBColApplicationNo, DBColApplicationNo),
                                    new SqlBulkCopyColumnMapping(DBColUniqueBatchId, DBColUniqueBatchId),
                                },
                                BulkCopyTimeout = 0,
                                BatchSize = 5000
                            };

                            // Rows are written before the procedure call below, within the same
                            // AMC iteration.
                            bulkCopy.WriteToServer(dt);
                            bulkCopy.Close();
                        }
                        // With no explicit selection, the upper date bound is set to the current
                        // time, with a 12-hour clock and AM/PM. With a selection, the caller's
                        // strToDate is kept.
                        if (strTransactionType == "All")
                        {
                            // The new value carries over, and each later AMC iteration overwrites
                            // it again with the current time.
                            strToDate = DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt");
                        }

                        // Only for RTA code "KARVY" is the pending SIP master file written first,
                        // before the transaction list is fetched. It receives the per-AMC folder
                        // text just built and adds its own subfolders to it.
                        if (strRTACode == "KARVY")
                        {
                            ExportKarvySIPMasterFile(strRTACode, strAmcCode, strFolderPath, strClientId, strGroupId, strSelGroupId, bAdminUser,"", strToDate, strFromDate);
                        }
                        
                        DbCommand dbCommand = null;
                        // An empty purchase cutoff amount selects the 13-value call. Otherwise the
                        // amount and the exchange cutoff computed above are appended as two more
                        // values.
                        if (strPurchaseCutoffAmt == "")
                        {
                            // GetStoredProcCommand with a value array discovers the procedure's
                            // parameters and assigns these values by position. The order here must
                            // therefore match the procedure's parameter order exactly.
                            dbCommand = dbMutualFund.GetStoredProcCommand("stp_MFGetTransListForExport", new object[] { strAmcCode, strClientId, strGroupId, bCutoffAllowed, iCutoffTime, bNFO,
                                                                                                                            strTransactionType, bAdminUser, strSelGroupId, strOrderType, strFromDate, strToDate, strOrderstatus });
                        }
                        else
                        {
                            dbCommand = dbMutualFund.GetStoredProcCommand("stp_MFGetTransListForExport", new object[] { strAmcCode, strClientId, strGroupId, bCutoffAllowed, iCutoffTime, bNFO,
                                                                                                                              strTransactionType, bAdminUser, strSelGroupId, strOrderType, strFromDate,
                                                                                                                              strToDate, strOrderstatus, strPurchaseCutoffAmt, intExchangeCutoffRange});
                        }
                        // A timeout of 0 lets the procedure run without a time limit.
                        dbCommand.CommandTimeout = 0;
                        DataSet dsTrans = dbMutualFund.ExecuteDataSet(dbCommand);
                        
                        // Every table returned is treated as its own transaction group with its
                        // own file set. Empty tables are skipped and create no folder.
                        if (dsTrans != null && dsTrans.Tables.Count > 0)
                        {
                            foreach (DataTable dtTransList in dsTrans.Tables)
                            {
                                if (dtTransList.Rows.Count > 0)
                                {
                                    // The folder is created only when a table has rows, so an AMC
                                    // with nothing to export leaves no folder behind.
                                    if (!(Directory.Exists(strFolderPath)))
                                    {
                                        Directory.CreateDirectory(strFolderPath);
                                    }
                                    // The base name comes only from the first row's
                                    // sTransactionType. The whole table is written under the name
                                    // that this one row maps to.
                                    string strExportFileName = MFCommonMethods.GetExportFileName(dtTransList.Rows[0]["sTransactionType"].ToString());
                                    // With base name "P" the files are P.dbf, P_FUND.dbf and
                                    // P_MIS.dbf. REMITT.dbf keeps the same fixed name for every
                                    // table of the AMC.
                                    string strDBFFileName = strExportFileName + ".dbf";
                                    string strDBFFilePath = strFolderPath;
                                    string strFundFilePath = strFolderPath;
                                    string strFundFileName = strExportFileName + "_FUND.dbf";
                                    string strMISFileName = strExportFileName + "_MIS" + ".dbf";
                                    string strAnnexureFilePath = strFolderPath;
                                    string strRemittPath = strFolderPath;
                                    // The DBF, fund, annexure and remittance paths all hold the
                                    // same per-AMC folder.
                                    string strRemittName = "REMITT.dbf";
                                    // Arguments bind by position. strFolderPath fills
                                    // ExportTrans's DBF path, strDBFFilePath its fund path and
                                    // strFundFilePath its MIS path, all the same folder.
                                    // strExportFolder becomes the report and log name.
                                    GenericResponse genEResponse = ExportTrans(dtTransList, strAmcCode, strRTACode, strFolderPath, strDBFFileName, strDBFFilePath, strFundFileName, strExportFolder,
                                                     strFundFilePath, strMISFileName, strAnnexureFilePath, strRemittPath, strRemittName, strMFServiceExecutionPath);

                                    // One response row per file set, with counts copied from the
                                    // GenericResponse returned by ExportTrans.
                                    drResponse = dtResponse.NewRow();
                                    drResponse["Amc Code"] = strAmcCode;
                                    drResponse["Export File Name"] = strExportFileName;
                                    drResponse["Total"] = genEResponse.TotalRecords.ToString();
                                    drResponse["Success"] = genEResponse.SucessRecords.ToString();
                                    drResponse["Failed"] = genEResponse.FailedRecords.ToString();
                                    dtResponse.Rows.Add(drResponse);
                                    // A one-second pause after each exported table, so a run takes
                                    // at least one second per file set.
                                    Thread.Sleep(1000);
                                }
                            }
                        }
                    }
                    // The data set is attached even when no table had rows; the response table is
                    // then empty.
                    dsExport.Tables.Add(dtResponse);
                    genResponse.ResponseDataset = dsExport;
                }
                else
                {
                    // ResponseStatus is set to false only in this branch.
                    genResponse.ResponseStatus = false;
                }
                // Returns the export root (for manual runs, including ManualExport and
                // strFileName), not the per-AMC folder.
                genResponse.ResponseString = strExportRelativePath;
                return genResponse;
            }
        }
        #endregion

        #region ExportKarvySIPMasterFile
        /// <summary>
        /// This method is used to export the SIP master file for registrations whose request date is not yet exported.
        /// </summary>
        private static void ExportKarvySIPMasterFile(string strRTACode, string strAMCCode, string strExportFolderPath, string strClientId, string strGroupId,
                                                     string strSelGroupId, bool bAdminUser, string strSchemeName, string strToDate, string strFromDate)
        {
            // Uses the connection string from GenericConfigManager rather than the one the export
            // caller passed.
            string strMFConn = GenericConfigManager.MF_CONN_STRING;
            int iExchangeCode = 1;
            string strSystematicType = "SIP";
            string strOrderStatus = "P";
            string strRegistrationStatus = "P";
            int iPageNo = 1;
            string strOrderMode = "R";
            // Requests page 1 of SIP orders on exchange code 1 with order status "P", registration
            // status "P" and mode "R", for this AMC and date range. The dates are passed to-date
            // first, as this method receives them.
            GenericResponse genResponse = SystematicOrders.GetSystematicOrderBook(strMFConn, strClientId, strGroupId, strSelGroupId, bAdminUser, iExchangeCode, strAMCCode, strSchemeName,
                                                                                  strSystematicType, strOrderStatus, strRegistrationStatus, iPageNo, strOrderMode, strToDate, strFromDate, 0);
            // Only the first table is read, and nothing is written unless it has rows.
            if (genResponse.ResponseDataset != null && genResponse.ResponseDataset.Tables[0].Rows.Count > 0)
            {
                DataView dvPending = genResponse.ResponseDataset.Tables[0].DefaultView;
                // Keeps rows whose bReqDtExportStatus is 0. The filter is set on the DefaultView,
                // so ToTable copies only the matching rows into a new table.
                dvPending.RowFilter = "bReqDtExportStatus = 0";
                DataTable dtPending = dvPending.ToTable();
                if (dtPending.Rows.Count > 0)
                {
                    // Appends a ddMMMyyyy day, the RTA code and an AMC_HHmmss stamp to the folder
                    // text it was given. The export methods pass their per-AMC folder here.
                    string strSIPFolderPath = strExportFolderPath + DateTime.Now.ToString("ddMMMyyyy") + @"\" + strRTACode + @"\" + strAMCCode + "_" + DateTime.Now.ToString("HHmmss");
                    if (!(Directory.Exists(strSIPFolderPath)))
                    {
                        Directory.CreateDirectory(strSIPFolderPath);
                    }
                    // Writes SIPMASTE.dbf from the pending rows and marks the export as a
                    // scheduled SIP master export.
                    RTAKarvy.GenerateSIPMasterFile("SIPMASTE.dbf", strSIPFolderPath, dtPending, MFConstants.SIPMasterExportType.Scheduled);
                }
            }
        }
        #endregion

        #region ExportNFOTransaction
        /// <summary>
        /// Works like ExportTransaction, but for NFO orders. The procedure must return a scheme
        /// table and a transaction table, and one file set is written per scheme row into a folder
        /// named by its scheme code. There is no purchase cutoff amount, so the 13-value procedure
        /// call is always used.
        /// </summary>
        public static GenericResponse ExportNFOTransaction(string strMFConnString, bool bCutoffAllowed, int iCutoffTime, bool bNFO,
                                                        string strCAMSDbfFilePath, string strMFServiceExecutionPath,
                                                        string strRTA = "", string strAMC = "", string strClientId = "CHIEF", string strGroupId = "", string strSelGroupId = "",
                                                        bool bAdminUser = true, string[] arrExportTrans = null, bool bManualExport = false, string strFromDate = "01-Jan-1980 00:00:00",
                                                        string strToDate = "", string strOrderType = "A", string strOrderstatus = "1", string strFileName = "")
        {

            // Shares the type lock with ExportTransaction, so the two methods never run at the
            // same time, and neither replaces the shared static fields while the other is using
            // them.
            lock (typeof(ScheduleExport))
            {
                GenericMethods.SetSpecialPANs();

                string strExportRelativePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith(@"\"))
                {
                    strExportRelativePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + @"\";
                }

                if (bManualExport)
                {
                    // Manual NFO exports go under ManualExport\NFO\ followed by strFileName.
                    strExportRelativePath = strExportRelativePath + @"ManualExport" + @"\NFO\" + strFileName;
                }
                else
                {
                    strExportRelativePath += "Export" + @"\";
                }
                strCAMSFilePath = strCAMSDbfFilePath;
                strMFConnectionString = strMFConnString;

                DataTable dtAmcList = new DataTable();
                if (bManualExport)
                {
                    // Manual runs use the caller's NFO flag, RTA, AMC and integer-parsable order
                    // status.
                    dtAmcList = GetAMCListForExportTrans(bNFO, strRTA, strAMC, Convert.ToInt32(strOrderstatus));
                }
                else
                    dtAmcList = GetAMCListForExportTrans(true, "A", "0", 1);

                DataSet dsExport = new DataSet("dsExportNFO");
                DataTable dtResponse = new DataTable("ExportResponse");
                dtResponse.Columns.Add(new DataColumn("Amc Code", typeof(string)));
                dtResponse.Columns.Add(new DataColumn("Export File Name", typeof(string)));
                dtResponse.Columns.Add(new DataColumn("Total", typeof(string)));
                dtResponse.Columns.Add(new DataColumn("Success", typeof(string)));
                dtResponse.Columns.Add(new DataColumn("Failed", typeof(string)));

                string strTransactionType = "All";

                DataRow drResponse = null;
                GenericResponse genResponse = new GenericResponse();

                // Unlike ExportTransaction, an empty AMC list here leaves ResponseStatus untouched
                // and ResponseDataset unset.
                if (dtAmcList != null && dtAmcList.Rows.Count > 0)
                {
                    if (dbMutualFund == null)
                    {
                        dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
                    }

                    string strAmcCode = string.Empty;
                    string strRTACode = string.Empty;
                    foreach (DataRow dr in dtAmcList.Rows)
                    {
                        strAmcCode = dr["sAMCCode"].ToString().Trim();
                        strRTACode = dr["sRTACode"].ToString().Trim();
                        // Same report name format as in ExportTransaction, e.g. A1_ plus day plus
                        // _140509.
                        string strExportFolder = strAmcCode + "_" + DateTime.Now.ToString("dd-MMM-yyyy") + "_" + DateTime.Now.Hour.ToString("00") + "" + DateTime.Now.Minute.ToString("00") + "" + DateTime.Now.Second.ToString("00");


                        // Same bulk copy as in ExportTransaction. It is repeated for each AMC row,
                        // under an identifier of the current second.
                        if (arrExportTrans != null && arrExportTrans.Length > 0)
                        {
                            string strExtIdentifier = DateTime.Now.ToString("ddMMyyyyHHmmss");
                            strTransactionType = string.Empty;
                            DataTable dt = new DataTable();
                            DataRow dr1 = null;
                            dt.Columns.Add(new DataColumn(DBColApplicationNo, typeof(int)));
                            dt.Columns.Add(new DataColumn(DBColUniqueBatchId, typeof(string)));
                            for (int i = 0; i < arrExportTrans.Length; i++)
                            {
                                dr1 = dt.NewRow();
                                dr1[DBColApplicationNo] = Convert.ToInt32(arrExportTrans[i].ToString());
                                dr1[DBColUniqueBatchId] = strExtIdentifier;
                                dt.Rows.Add(dr1);
                            }
                            SqlBulkCopy bulkCopy = new SqlBulkCopy(strMFConnString)
                            {
                                DestinationTableName = "dbo.tbl_MFTempExportTransaction",
                                ColumnMappings = {
                                    new SqlBulkCopyColumnMapping(DBColApplicationNo, DBColApplicationNo),
                                    new SqlBulkCopyColumnMapping(DBColUniqueBatchId, DBColUniqueBatchId),
                                },
                                BulkCopyTimeout = 0,
                                BatchSize = 5000
                            };

                            bulkCopy.WriteToServer(dt);
                            bulkCopy.Close();
                        }
                        // Without an explicit selection, the upper date bound is set to now before
                        // the procedure call.
                        if (strTransactionType == "All")
                        {
                            strToDate = DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt");
                        }

                        DbCommand dbCommand = null;
                        dbCommand = dbMutualFund.GetStoredProcCommand("stp_MFGetTransListForExport", new object[] { strAmcCode, strClientId, strGroupId, bCutoffAllowed, iCutoffTime, bNFO,
                                                                                                                                strTransactionType, bAdminUser, strSelGroupId, strOrderType, strFromDate,
                                                                                                                                strToDate, strOrderstatus });
                        dbCommand.CommandTimeout = 0;
                        DataSet dsTrans = dbMutualFund.ExecuteDataSet(dbCommand);

                        // Needs at least two tables. Table 0 has one row per scheme with
                        // sAMCSchemeCode and nSchemeCode, and table 1 holds the AMC's
                        // transactions. A result with a single table writes nothing.
                        if (dsTrans != null && dsTrans.Tables.Count > 1)
                        {
                            DataTable dtTranctionNFOGrp = dsTrans.Tables[0];
                            if (dtTranctionNFOGrp != null && dtTranctionNFOGrp.Rows.Count > 0)
                            {
                                DataTable dtTransList = dsTrans.Tables[1];
                                if (dtTransList.Rows.Count > 0)
                                {
                                    foreach (DataRow drTc in dtTranctionNFOGrp.Rows)
                                    {
                                        string strFolderPath = string.Empty;

                                        if (bManualExport)
                                        {
                                            // Manual layout: export root\RTA\AMC\scheme code.
                                            strFolderPath = strExportRelativePath + "\\" + strRTACode + "\\" + strAmcCode + "\\" + Convert.ToString(drTc["sAMCSchemeCode"] );
                                        }
                                        else
                                        {
                                            // Scheduled layout:
                                            // root\Export\NFO\{day}\RTA\AMC_HHmmss\scheme code.
                                            // The time is read again for each scheme row, and each
                                            // row ends with a one-second sleep, so the schemes of
                                            // one AMC land in different AMC_HHmmss folders.
                                            strFolderPath = strExportRelativePath + @"NFO\" + DateTime.Now.ToString("ddMMMyyyy") + @"\" + strRTACode + @"\" + strAmcCode + "_" + DateTime.Now.ToString("HHmmss") + @"\" + Convert.ToString(drTc["sAMCSchemeCode"]);
                                        }
                                        if (!(Directory.Exists(strFolderPath)))
                                        {
                                            Directory.CreateDirectory(strFolderPath);
                                        }
                                        // The base name comes from the first row of the whole
                                        // transaction table, not of the scheme's filtered rows, so
                                        // every scheme of the AMC gets the same name.
                                        string strExportFileName = MFCommonMethods.GetExportFileName(dtTransList.Rows[0]["sTransactionType"].ToString());
                                        string strDBFFileName = strExportFileName + ".dbf";
                                        string strDBFFilePath = strFolderPath;
                                        // Scheduled NFO files use the fixed names FUND.dbf and
                                        // MIS.dbf, because each scheme already has its own folder.
                                        // Manual runs prefix these names with the base name
                                        // instead.
                                        string strFundFileName = "FUND.dbf";
                                        string strAnnexureFilePath = strFolderPath;
                                        string strMISFilePath = strFolderPath;
                                        string strMISFileName = "MIS.dbf";
                                        if (bManualExport)
                                        {
                                            strFundFileName = strExportFileName + "_FUND.dbf";
                                            strMISFileName = strExportFileName + "_MIS.dbf";
                                        }
                                        string strRemittPath = strFolderPath;
                                        string strRemittName = "REMITT.dbf";
                                        DataView dvFilter = dtTransList.DefaultView;
                                        // Reuses the table's DefaultView and replaces its filter
                                        // for each scheme. nSchemeCode 123 gives the filter
                                        // "nSchemeCode = '123'", and DataView converts the quoted
                                        // value to the column's type. ToTable copies the matching
                                        // rows, so later filter changes do not affect the exported
                                        // table.
                                        dvFilter.RowFilter = "nSchemeCode = '" + Convert.ToString(drTc["nSchemeCode"]) + "'";
                                       
                                        // Binds by position: strDBFFilePath fills the fund path
                                        // and strMISFilePath the MIS path, all pointing to the
                                        // scheme folder.
                                        GenericResponse genEResponse = ExportTrans(dvFilter.ToTable(), strAmcCode, strRTACode, strFolderPath, strDBFFileName, strDBFFilePath, strFundFileName, strExportFolder,
                                                         strMISFilePath, strMISFileName, strAnnexureFilePath, strRemittPath, strRemittName, strMFServiceExecutionPath);

                                        // One response row per scheme, all sharing the same AMC
                                        // code and base file name.
                                        drResponse = dtResponse.NewRow();
                                        drResponse["Amc Code"] = strAmcCode;
                                        drResponse["Export File Name"] = strExportFileName;
                                        drResponse["Total"] = genEResponse.TotalRecords.ToString();
                                        drResponse["Success"] = genEResponse.SucessRecords.ToString();
                                        drResponse["Failed"] = genEResponse.FailedRecords.ToString();
                                        dtResponse.Rows.Add(drResponse);
                                        Thread.Sleep(1000);
                                    }
                                }
                            }

                        }
                    }
                    dsExport.Tables.Add(dtResponse);
                    genResponse.ResponseDataset = dsExport;
                }

                genResponse.ResponseString = strExportRelativePath;
                return genResponse;
            }

        }
        #endregion

        #region ExportTransactionGroupWise
        /// <summary>
        /// This method is used to export transactions in dbf file format, branch-wise.
        /// </summary>
        /// <returns>GenericResponse</returns>
        public static GenericResponse ExportTransactionGroupWise(string strMFConnString, bool bCutoffAllowed, int intCutoffRange,
                                                                 string strPurchaseCutoffAmt, string strMFServiceExecutionPath)
        {
            // This method neither takes the type lock nor assigns strCAMSFilePath, so ExportTrans
            // uses the CAMS path left by an earlier run of the other export methods.
            GenericMethods.SetSpecialPANs();
            
            string strExportRelativePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
            if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith(@"\"))
            {
                strExportRelativePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + @"\";
            }
            // Always uses the scheduled Export\ layout; there is no manual mode.
            strExportRelativePath += "Export" + @"\";
            string strExportFolderPath = string.Empty;
            strMFConnectionString = strMFConnString;
            // Expects two tables: table 0 lists AMCs (sAMCCode, sRTACode) and table 1 lists
            // branches (sBranchId). It relies on strMFConnectionString, which is assigned just
            // above.
            DataSet dsAMCBranchList = GetAMCBranchListForExportTrans();
            DataSet dsExport = new DataSet("dsExport");
            DataTable dtResponse = new DataTable("ExportResponse");
            dtResponse.Columns.Add(new DataColumn("Amc Code", typeof(string)));
            dtResponse.Columns.Add(new DataColumn("Export File Name", typeof(string)));
            dtResponse.Columns.Add(new DataColumn("Total", typeof(string)));
            dtResponse.Columns.Add(new DataColumn("Success", typeof(string)));
            dtResponse.Columns.Add(new DataColumn("Failed", typeof(string)));

            

            DataRow drResponse = null;
            GenericResponse genResponse = new GenericResponse();
            // Both tables must have rows; otherwise the response has no data set and no status
            // set.
            if (dsAMCBranchList != null && dsAMCBranchList.Tables.Count > 0 && dsAMCBranchList.Tables[0].Rows.Count > 0 && dsAMCBranchList.Tables[1].Rows.Count > 0)
            {
                if (dbMutualFund == null)
                {
                    dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
                }

                string strAmcCode = string.Empty;
                string strRTACode = string.Empty;
                foreach (DataRow dr in dsAMCBranchList.Tables[0].Rows)
                {
                    strAmcCode = dr["sAMCCode"].ToString().Trim();
                    strRTACode = dr["sRTACode"].ToString().Trim();
                    string strExportFolder = strAmcCode + "_" + DateTime.Now.ToString("dd-MMM-yyyy") + "_" + DateTime.Now.Hour.ToString("00") + "" + DateTime.Now.Minute.ToString("00") + "" + DateTime.Now.Second.ToString("00");
                    // "15:00" becomes 1500, the same conversion as in ExportTransaction.
                    int intExchangeCutoffRange = Convert.ToInt32(MFConfigManager.MF_RTA_CUTOFF_TIME.ToString().Replace(":", ""));
                    DataSet dsTrans = new DataSet();
                    // Passes client "CHIEF", an empty group, the caller's cutoff range and NFO
                    // false as 6 values. With a purchase amount, the amount and the exchange
                    // cutoff follow as 8 values. No command timeout is set in this call.
                    if (strPurchaseCutoffAmt == "")
                    {
                        dsTrans = dbMutualFund.ExecuteDataSet("stp_MFGetTransListForExport", new object[] { strAmcCode, "CHIEF", string.Empty, bCutoffAllowed,
                                                                                                             intCutoffRange, false });
                    }
                    else
                    {
                        dsTrans = dbMutualFund.ExecuteDataSet("stp_MFGetTransListForExport", new object[] { strAmcCode, "CHIEF", string.Empty, bCutoffAllowed,
                                                                                                             intCutoffRange, false, strPurchaseCutoffAmt,
                                                                                                             intExchangeCutoffRange });
                    }
                    if (dsTrans != null && dsTrans.Tables.Count > 0)
                    {
                        // The AMC folder has no RTA level: root\Export\{day}\AMC_HHmmss. It is
                        // computed once per AMC, so every branch and table of that AMC shares it.
                        string strAMCFolderPath = strExportRelativePath + DateTime.Now.ToString("ddMMMyyyy") + @"\" + strAmcCode + "_" + DateTime.Now.ToString("HHmmss");
                        foreach (DataTable dtTransList in dsTrans.Tables)
                        {
                            if (dtTransList.Rows.Count > 0)
                            {
                                // Each table is split by branch into the rows whose sGroupId
                                // equals the trimmed branch id. A branch with no rows gets no
                                // folder and no file.
                                foreach (DataRow drBranch in dsAMCBranchList.Tables[1].Rows)
                                {
                                    DataView dvbranch = new DataView(dtTransList);
                                    string strBranch = drBranch["sBranchId"].ToString().Trim();
                                    dvbranch.RowFilter = "sGroupId='" + strBranch + "'";
                                    DataTable dtBranchFlrBased = dvbranch.ToTable();
                                    if (dtBranchFlrBased.Rows.Count > 0)
                                    {
                                        // One subfolder per branch, e.g. ...\A1_140509\B01.
                                        strExportFolderPath = strAMCFolderPath + @"\" + strBranch;
                                        if (!(Directory.Exists(strExportFolderPath)))
                                        {
                                            Directory.CreateDirectory(strExportFolderPath);
                                        }
                                        // The base name comes from the unfiltered table's first
                                        // row, so all branches get the same name for this table.
                                        string strExportFileName = MFCommonMethods.GetExportFileName(dtTransList.Rows[0]["sTransactionType"].ToString());
                                        string strDBFFileName = strExportFileName + ".dbf";
                                        string strDBFFilePath = strExportFolderPath;
                                        // Fund, MIS and remittance files use the fixed names
                                        // FUND.dbf, MIS.dbf and REMITT.dbf inside each branch
                                        // folder.
                                        string strFundFileName = "FUND.dbf";
                                        string strMISFilePath = strExportFolderPath;
                                        string strMISFileName = "MIS.dbf";
                                        string strRemittPath = strExportFolderPath;
                                        string strRemittName = "REMITT.dbf";
                                        string strAnnexureFilePath = strExportFolderPath;

                                        // Passes the branch's filtered rows. The DBF, fund, MIS,
                                        // annexure and remittance paths all point to the branch
                                        // folder.
                                        GenericResponse genEResponse = ExportTrans(dtBranchFlrBased, strAmcCode, strRTACode, strExportFolderPath, strDBFFileName, strDBFFilePath, strFundFileName, strExportFolder,
                                                                                   strMISFilePath, strMISFileName, strAnnexureFilePath, strRemittPath, strRemittName, strMFServiceExecutionPath);

                                        drResponse = dtResponse.NewRow();
                                        drResponse["Amc Code"] = strAmcCode;
                                        drResponse["Export File Name"] = strExportFileName;
                                        drResponse["Total"] = genEResponse.TotalRecords.ToString();
                                        drResponse["Success"] = genEResponse.SucessRecords.ToString();
                                        drResponse["Failed"] = genEResponse.FailedRecords.ToString();
                                        dtResponse.Rows.Add(drResponse);
                                        // A one-second pause after every branch file set.
                                        Thread.Sleep(1000);
                                    }
                                }
                            }
                        }
                    }
                }
                dsExport.Tables.Add(dtResponse);
                genResponse.ResponseDataset = dsExport;
            }
            // ResponseString is not set here, unlike the two locked export methods.
            return genResponse;
        }
        #endregion

        #region ExportTrans
        /// <summary>
        /// This method is used to export transaction for particular amc
        /// </summary>
        /// <returns>GenericResponse</returns>
        private static GenericResponse ExportTrans(DataTable dtTransList, string strAmcCode, string strRTACode, string strDBFFilePath,
                                                        string strDBFFileName, string strFundFilePath, string strFundFileName, string strReportFile,
                                                        string strMISFilePath, string strMISFileName, string strKarvyAnnexureFilePath,
                                                        string strRemittPath, string strRemittName, string strMFServiceExecutionPath)
        {
            // When the table is null or empty, a fresh response is returned unchanged and no mail
            // is sent.
            GenericResponse genEResponse = new GenericResponse();
            if (dtTransList != null && dtTransList.Rows.Count > 0)
            {
                TransactionDetails objTransaction = new TransactionDetails();
                objTransaction.AMCCode = strAmcCode;
                int exchangeCode = 1;
                // File writing is handed to TransactionDetails.ExportTransaction with exchange
                // code 1, client "CHIEF" and an empty group. The shared static CAMS path and
                // connection string are read at this point.
                genEResponse = objTransaction.ExportTransaction(strRTACode, strDBFFilePath, strDBFFileName, strFundFilePath, strFundFileName, strCAMSFilePath, string.Empty, string.Empty, exchangeCode, "CHIEF", string.Empty, dtTransList, true, strReportFile,
                                                                strMFConnectionString, strMISFilePath, strMISFileName, strKarvyAnnexureFilePath, strRemittPath, strRemittName, strMFServiceExecutionPath);
                string strMailFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                string strMailTo = MFConfigManager.MF_TO_MAILADDR;
                string strSubject = MFConfigManager.MF_SCHEDULER_MAIL_SUBJECT;
                // The attachment path is UPLOAD_LOG_PATH + "\" + the report name + ".txt", where
                // the report name is the caller's AMC_day_time value.
                string strFileNameAttch = AdminConfigManager.UPLOAD_LOG_PATH + @"\" + strReportFile + ".txt";

                // The mail body is filled from the template with the total, success and failed
                // counts and the label "Export Transaction". One mail is sent for each file set
                // exported.
                StringBuilder strMailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH, genEResponse.TotalRecords, genEResponse.SucessRecords, genEResponse.FailedRecords, "Export Transaction");

                GenericMethods.SendMailToUser(strMailFrom, strMailTo, strSubject, strMailBody, strFileNameAttch);

            }
            return genEResponse;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// This method is used to fetch amc detail for export tranasction
        /// </summary>
        /// <returns>DataTable</returns>
        private static DataTable GetAMCListForExportTrans(bool bNFO, string strRTA = "A", string strAMc = "0", int nOrderStatus =1)
        {
            // Returns null when the procedure returns no tables; callers then take their
            // empty-list branch.
            DataTable dt = null;
            if (dbMutualFund == null)
            {
                dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            }
            // Values go in the order NFO flag, AMC, RTA, status, which puts AMC before RTA, unlike
            // this method's own parameter order. The defaults "A", "0" and 1 are what scheduled
            // runs pass.
            DataSet ds = dbMutualFund.ExecuteDataSet("stp_MFGetAMCListForExportTrans", new object[] { bNFO, strAMc, strRTA, nOrderStatus });
            if (ds != null && ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
            }
            return dt;
        }

        /// <summary>
        /// This method is used to fetch amc detail for export tranasction
        /// </summary>
        /// <returns>DataSet</returns>
        private static DataSet GetAMCBranchListForExportTrans()
        {
            if (dbMutualFund == null)
            {
                dbMutualFund = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            }
            // Same procedure as GetAMCListForExportTrans, but called with no values and returned
            // as a whole data set. ExportTransactionGroupWise reads its first two tables.
            return dbMutualFund.ExecuteDataSet("stp_MFGetAMCListForExportTrans");
        }
        #endregion

        #region "Methods"



        /// <summary>
        /// Returns exchange export data instead of writing files. Each call creates its own
        /// Database from the given connection string and leaves the static fields unchanged.
        /// </summary>
        public static DataSet GetTransactionForExport(int iExchangeCode, string strMFConnection, string strPurchaseCutoffAmt,
                                                      bool bCutoffAllowed, int intExchangeCutoffRange, bool bNFOTransactionsOnly,
                                                        string strFromDate = "01-Jan-1980 00:00:00",
                                                        string strToDate = "", string strTransactionType = "A", string OrderStatus = "1",
                                                        string strClientId = "CHIEF", string strGroupId = "", string strSelGroupId = "",
                                                        bool bAdminUser = true, string[] arrExportTrans = null, bool IsXSIP = false)
        {
            Database dbMF = null;
            string strFltType = "All";
            if (dbMF == null)
            {
                dbMF = DatabaseFactory.CreateDatabase(strMFConnection, true);
            }
            int intExchange;
            // Batch id for the temp table, e.g. client "CHIEF" gives "CHIEF_" followed by
            // ddMMyyyyHHmmss.
            string strExportBatchNo = strClientId + "_" + DateTime.Now.ToString("ddMMyyyyHHmmss");
            // Exchange code 3 uses the BSE cutoff and every other code the NSE cutoff, e.g.
            // "15:30" becomes 1530. The result is sent only in the purchase-amount call below.
            if (iExchangeCode.ToString() == "3")
            {
                intExchange = Convert.ToInt32(MFConfigManager.MF_BSE_CUTOFF_TIME.ToString().Replace(":", ""));
            }
            else
            {
                intExchange = Convert.ToInt32(MFConfigManager.MF_NSE_CUTOFF_TIME.ToString().Replace(":", ""));
            }

            // A selection is bulk-copied once under this method's client-prefixed batch id, and
            // strFltType is set to empty.
            if (arrExportTrans != null && arrExportTrans.Length > 0)
            {
                strFltType = string.Empty;
                DataTable dt = new DataTable();
                DataRow dr = null;
                dt.Columns.Add(new DataColumn(DBColApplicationNo, typeof(int)));
                dt.Columns.Add(new DataColumn(DBColUniqueBatchId, typeof(string)));
                for (int i = 0; i < arrExportTrans.Length; i++)
                {
                    dr = dt.NewRow();
                    dr[DBColApplicationNo] = Convert.ToInt32(arrExportTrans[i].ToString());
                    dr[DBColUniqueBatchId] = strExportBatchNo;
                    dt.Rows.Add(dr);
                }
                SqlBulkCopy bulkCopy = new SqlBulkCopy(strMFConnection)
                {
                    DestinationTableName = "dbo.tbl_MFTempExportTransaction",
                    ColumnMappings = {
                        new SqlBulkCopyColumnMapping(DBColApplicationNo, DBColApplicationNo),
                        new SqlBulkCopyColumnMapping(DBColUniqueBatchId, DBColUniqueBatchId),
                    },
                    BulkCopyTimeout = 0,
                    BatchSize = 5000
                };

                bulkCopy.WriteToServer(dt);
                bulkCopy.Close();
            }
            // Without a selection, the upper date bound is set to now, with a 12-hour clock and
            // AM/PM.
            if (strFltType == "All")
            {
                strToDate = DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt");
            }

            DataSet dsExportTransList;
            // IsXSIP takes precedence over the purchase amount. Both full calls pass null and 0 as
            // the second and third values, followed by the date range, status, client and filter
            // values, 15 values in all.
            if(IsXSIP)
            {
                dsExportTransList = dbMF.ExecuteDataSet("stp_MFExportTransactionsXSIP", new object[] { iExchangeCode, null, 0, bCutoffAllowed, intExchangeCutoffRange, bNFOTransactionsOnly,
                                                                                                    strFromDate, strToDate, strTransactionType, OrderStatus, strClientId, strGroupId, strSelGroupId, bAdminUser, strFltType });
            }
            else if (strPurchaseCutoffAmt == "")
            {
                dsExportTransList = dbMF.ExecuteDataSet("stp_MFExportTransactions", new object[] { iExchangeCode, null, 0, bCutoffAllowed, intExchangeCutoffRange, bNFOTransactionsOnly,
                                                                                                    strFromDate, strToDate, strTransactionType, OrderStatus, strClientId, strGroupId, strSelGroupId, bAdminUser, strFltType });
            }
            else
            {
                // With a purchase amount, only 7 values are sent: exchange, amount, exchange
                // cutoff, caller's cutoff range, NFO flag and filter type. The date range, status
                // and client values are not passed.
                dsExportTransList = dbMF.ExecuteDataSet("stp_MFExportTransactions", new object[] { iExchangeCode, strPurchaseCutoffAmt, intExchange, bCutoffAllowed, intExchangeCutoffRange, bNFOTransactionsOnly, strFltType });
            }
            return dsExportTransList;
        }

        /// <summary>
        /// Returns the offline mandate data set from stp_MFGetOFFLineMandate, using a Database
        /// created from the given connection string.
        /// </summary>
        public static DataSet GetMandateReport(string strMFConnection)
        {
            Database dbMF = null;           
            if (dbMF == null)
            {
                dbMF = DatabaseFactory.CreateDatabase(strMFConnection, true);
            }
            
            DataSet dsReport = dbMF.ExecuteDataSet("stp_MFGetOFFLineMandate");

           
            return dsReport;
        }

        public static DataSet GetBSESIPDueReport(string strMFConnection, string strFromDate = "01-Jan-1980 00:00:00", string strToDate = "")
        {
            Database dbMF = null;
            // strFltType is fixed at "All", so the caller's strToDate is always replaced by the
            // current time.
            string strFltType = "All";
            if (dbMF == null)
            {
                dbMF = DatabaseFactory.CreateDatabase(strMFConnection, true);
            }
            if (strFltType == "All")
            {
                strToDate = DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt");
            }

            // Calls the same procedure as GetMandateReport, but passes the from and to dates as
            // positional values.
            DataSet dsReport = dbMF.ExecuteDataSet("stp_MFGetOFFLineMandate", strFromDate, strToDate);


            return dsReport;
        }

        #region ExportCancellationFileBse
        /// <summary>
        /// Writes a pipe-delimited cancellation file from the first table of dsTrans and returns
        /// the file name and row counts.
        /// </summary>
        public static GenericResponse ExportCancellationFileBse(DataSet dsTrans, string strFolderPath = "")
        {
            GenericResponse Response = new GenericResponse();
            string strMFCon = GenericConfigManager.MF_CONN_STRING;
            try
            {
                string strClientCode = string.Empty;
                string strSipRegNo = string.Empty;
                string strRemarks = string.Empty;
                string strfullPAth = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                string strfilename = string.Empty;
                // The file name runs the ddMMMyyyy day and HHmmss time together, e.g.
                // "BSECancellation_" + day + "140509" + ".txt". Two calls within the same second
                // produce the same name.
                strfilename = "BSECancellation_" + DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss") + ".txt";

                // The first table is read here, so dsTrans must have at least one table. An empty
                // first table sets ResponseStatus false and writes no file.
                if (dsTrans.Tables[0].Rows.Count > 0)
                {
                    // A blank folder selects root\BSE\Export Transaction\. A given folder is used
                    // as it is, and the file name is appended directly, so the folder must end
                    // with a separator for the file to land inside it.
                    if (strFolderPath.Trim()=="")
                    {
                        if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith(@"\"))
                        {
                            strfullPAth = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + @"\";
                        }
                        strfullPAth += @"BSE" + @"\";
                        strfullPAth += @"Export Transaction" + @"\";
                    }
                    else
                    {
                        strfullPAth = strFolderPath;                        
                    }

                    string strCancelExportFilePath = strfullPAth + strfilename;
                    if (!(Directory.Exists(strfullPAth)))
                    {
                        Directory.CreateDirectory(strfullPAth);
                    }
                    // File.CreateText overwrites any existing file with the same name.
                    StreamWriter strmWriter = File.CreateText(strCancelExportFilePath);

                    string _delimiter = '|'.ToString();

                    if (dsTrans != null && dsTrans.Tables.Count > 0)
                    {
                        for (int i = 0; i < dsTrans.Tables[0].Rows.Count; i++)
                        {
                            // Each row becomes one line ClientCode|SipRegNo|Remarks, e.g.
                            // "C1|S9|Cancelled", in the table's row order.
                            strClientCode = dsTrans.Tables[0].Rows[i]["ClientCode"].ToString();
                            strSipRegNo = dsTrans.Tables[0].Rows[i]["SipRegNo"].ToString();
                            strRemarks = dsTrans.Tables[0].Rows[i]["Remarks"].ToString();

                            strmWriter.WriteLine(strClientCode + _delimiter + strSipRegNo + _delimiter + strRemarks);
                        }
                    }
                    // Every row is counted as a success and none as failed; ResponseString holds
                    // only the file name, not its folder.
                    Response.ResponseStatus = true;
                    Response.ResponseString = strfilename;
                    Response.SucessRecords = dsTrans.Tables[0].Rows.Count;
                    Response.FailedRecords = 0;
                    Response.TotalRecords = dsTrans.Tables[0].Rows.Count;

                    strmWriter.Close();
                }
                else
                {
                    Response.ResponseStatus = false;
                }
            }
            catch (Exception)
            {
                // Any exception sets the status false and the success and failed counts to zero,
                // while the total is read again from the first table.
                Response.ResponseStatus = false;
                Response.SucessRecords = 0;
                Response.FailedRecords = 0;
                Response.TotalRecords = dsTrans.Tables[0].Rows.Count;
            }
            return Response;
        }
        #endregion

        /// <summary>
        /// Clears an export batch by running stp_MFRemoveExportId with the batch id and the value
        /// 2. The success count is the affected-row count that ExecuteNonQuery returns.
        /// </summary>
        public static GenericResponse UpdateExportStatus(string strExportBatchId, int iExchangeCode, string strMFConnection)
        {
            DatabaseFactory.CreateDatabase(strMFConnection, true);
            GenericResponse genResponse = new GenericResponse();
            Database dbMF = DatabaseFactory.CreateDatabase(strMFConnection, true);
            genResponse.SucessRecords = dbMF.ExecuteNonQuery("stp_MFRemoveExportId", strExportBatchId,Convert.ToInt32("2"));

            // The status is true only when at least one row is reported as affected.
            if (genResponse.SucessRecords > 0)
            {
                genResponse.ResponseStatus = true;
            }
            else
            {
                genResponse.ResponseStatus = false;
            }
            return genResponse;
        }
        #endregion

    }
}
