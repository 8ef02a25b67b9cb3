/*
 * Loads NAV rows from downloaded or uploaded files into the database and reports how many rows
 * succeeded. Pipe-delimited and comma-delimited exchange files are parsed into DataTables and
 * length-checked against an upload schema. Their valid rows are then bulk-copied into staging
 * tables and matched by a stored procedure that receives a per-run id. Semicolon-delimited text
 * files and Excel sheets are instead checked row by row by ValidateDetails; the text rows are then
 * bulk-copied, while the Excel rows are written one at a time. ValidateDetails, FormatData and the
 * InsertUpdate methods take no row arguments and read the instance's string fields, so each row's
 * values must be put into those fields before these methods run. Rejected rows and database
 * mismatches go to an upload error log, each import returns a GenericResponse with total, success
 * and failed counts, and ImportNAV downloads a file, imports it and mails those counts.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

using LORVETRO.GenericBL;

using LORVETRO.Constants;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Its methods pass the current row through private fields rather than parameters, so rows must
    /// be handled one after another on an instance; the static members at the end need no instance
    /// and take their own connection string.
    /// </summary>
    public class NAVDetails
    {
        /// <summary>
        /// Created from strConnection on the first call that needs it and reused afterwards;
        /// ImportRTAFile and the static methods build their own Database objects instead.
        /// </summary>
        Database dbWebAdmin;
        /// <summary>
        /// Used by the BSE and NSE bulk copies, the AMC-to-RTA lookup and dbWebAdmin; the RTA text
        /// import uses GenericConfigManager.MF_CONN_STRING instead.
        /// </summary>
        string strConnection = string.Empty;

        /// <summary>
        /// Values of the row currently being processed. Import loops or AssignValues write them,
        /// ValidateDetails may rewrite the NAV and price fields to "-1", FormatData rewrites the
        /// NAV value, date and scheme name, and the InsertUpdate methods send them to stored
        /// procedures. A field that a path does not set keeps what an earlier call on the instance
        /// left, or null on a new instance.
        /// </summary>
        string strSchemeCode;
        string strSchemeName;
        string strNAVDate;
        string strNAVValue;
        string strRepurchasePrice;
        string strSalePrice;
        string strAMCSchemeCode;
        string strAMFISchemeCode;
        string strISINDivPayoutGrowth;
        string strISINDivReinvestment;

        /// <summary>
        /// Parameterised constructor of class NAVDetails
        /// </summary>
        /// <param name="strConnString"></param>
        public NAVDetails(string strConnString)
        {
            // Only stores the string; no connection is opened until an import or insert method
            // needs one.
            strConnection = strConnString;
        }


        /// <summary>
        /// To import AMFI's Text file
        /// </summary>
        /// <param name="strImportFilePath"></param>
        /// <param name="strColumnMappingXMLPath"></param>
        /// <param name="strExchangeCode"></param>
        /// <param name="strErrorLogFileName"></param>
        /// <returns></returns>
        public GenericResponse ImportAMFITxtFile(string strImportFilePath, string strColumnMappingXMLPath, string strExchangeCode, string strErrorLogFileName)
        {
            GenericResponse objGenRes = new GenericResponse();
            // Only code "1" is imported, through ImportRTAFile, which uses the mapping XML path to
            // build its row schema; codes "2" and "3" and any other value return the new response
            // untouched without opening the file.
            switch (strExchangeCode)
            {
                case "1":
                    objGenRes = ImportRTAFile(strImportFilePath, strColumnMappingXMLPath, strErrorLogFileName);
                    break;
                case "2":
                    break;
                case "3":
                    break;
            }
            return objGenRes;
        }

        /// <summary>
        /// Reads a pipe-delimited file and rejects rows with an over-long field. It bulk-copies the
        /// rest into dbo.tbl_MFtmpBSENAV tagged with a per-run id, then runs stp_MFImportNAVBSE,
        /// whose first result table lists unmatched rows. dtUploadColumns supplies each field's
        /// maximum length and display name, and both kinds of rejection go to the error log and
        /// into the counts.
        /// </summary>
        public GenericResponse ImportBSEFile(string strImportFilePath, string strErrorLogFileName, DataTable dtUploadColumns)
        {
            GenericResponse objGenRes = new GenericResponse();

            // Nine text columns in file order followed by ID; the length check and the bulk-copy
            // mappings both depend on this position order.
            DataTable dtBSEColumns = new DataTable("Details");

            dtBSEColumns.Columns.Add("NavDate", typeof(String));
            dtBSEColumns.Columns.Add("sSchemeCode", typeof(String));
            dtBSEColumns.Columns.Add("sSchemeName", typeof(String));
            dtBSEColumns.Columns.Add("RTASchemeCode", typeof(String));
            dtBSEColumns.Columns.Add("DividendReinvestFlag", typeof(String));
            dtBSEColumns.Columns.Add("ISIN", typeof(String));
            dtBSEColumns.Columns.Add("NavValue", typeof(String));
            dtBSEColumns.Columns.Add("RTACode", typeof(String));
            dtBSEColumns.Columns.Add("TransactionId", typeof(String));

            // Numbers rows 1, 2, 3 in the order they are added, giving each parsed row a key for
            // finding its copy in dtImportData when it fails validation.
            DataColumn colID = new DataColumn("ID", System.Type.GetType("System.Int32"));
            colID.AutoIncrement = true;
            colID.AutoIncrementSeed = 1;
            dtBSEColumns.Columns.Add(colID);

            string strLineRead = string.Empty;
            string[] strNavColumns = null;
            // Opened read-only with FileShare.Read, so other readers may hold the file open at the
            // same time.
            FileStream fsNfff = new FileStream(strImportFilePath, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read);
            StreamReader srNfffData = new System.IO.StreamReader(fsNfff);


            int intRowNo = 0;
            // Stamped on every row and passed as the only argument to stp_MFImportNAVBSE; the
            // value has second precision.
            string strIDForImport = DateTime.Now.ToString("ddMMyyyyHHmmss");

            while ((strLineRead = srNfffData.ReadLine()) != null)
            {
                // Blank lines add no row but still increase intRowNo below, so they count toward
                // TotalRecords.
                if (strLineRead.Length > 0)
                {
                    strNavColumns = strLineRead.Split('|');
                    DataRow drNew = dtBSEColumns.NewRow();
                    // Every split field except the last is copied by position, and the last
                    // field's slot then receives the import id. A line that splits into 9 parts
                    // fills NavDate through RTACode (columns 0-7) and puts the id into
                    // TransactionId (column 8).
                    for (int i = 0; i < strNavColumns.Length - 1; i++)
                    {
                        drNew[i] = strNavColumns[i];
                    }
                    drNew[strNavColumns.Length - 1] = strIDForImport;

                    dtBSEColumns.Rows.Add(drNew);

                }
                // Counts every line read, blank or not; a header line, if the file has one, is
                // parsed and length-checked like any other row.
                intRowNo++;
            }
            srNfffData.Close();
            srNfffData.Dispose();
            fsNfff.Close();
            fsNfff.Dispose();

            // Maps 1-based field positions to MaxLength and DisplayName, and entry j + 1 describes
            // column j. The schema needs an entry for each of the first eight columns, or the
            // lookup below throws KeyNotFoundException.
            Dictionary<int, MFManager.UploadRowTemplate> dctUploadSchema = MFManager.GetUploadColumns(dtUploadColumns, 3, 3);

            // remove invalid records from import data 
            DataTable dtImportData = dtBSEColumns.Copy();
            //validate the filedata for max length validation
            bool blnIsInvalid = false;
            bool blnIsExceeding = false;
            int intInvbalidEntries = 0;
            System.Text.StringBuilder stbErrorMsg = new System.Text.StringBuilder();
            // Checks each parsed row against the schema and collects all over-long fields of a row
            // into one log line that starts with the row's 1-based number.
            for (int i = 0; i < dtBSEColumns.Rows.Count; i++)
            {
                blnIsInvalid = false;
                blnIsExceeding = false;
                // With 10 columns this visits columns 0-7 (NavDate to RTACode), leaving out
                // TransactionId, which holds the import id, and ID.
                for (int j = 0; j < dtBSEColumns.Columns.Count - 2; j++)//consider only imported data columns
                {
                    // Length is measured after trimming. With MaxLength 12, a 13-character value
                    // fails, while 12 characters padded with spaces pass.
                    if (dtBSEColumns.Rows[i][j].ToString().Trim().Length > dctUploadSchema[j + 1].MaxLength)
                    {
                        blnIsInvalid = true;
                        if (!blnIsExceeding)
                        {
                            stbErrorMsg.Append("For Row No. - " + (i + 1) + " - ");
                            blnIsExceeding = true;
                        }
                        stbErrorMsg.Append(dctUploadSchema[j + 1].DisplayName + " should not be more than " + dctUploadSchema[j + 1].MaxLength + " characters  | ");
                    }
                }
                if (blnIsInvalid)
                {
                    intInvbalidEntries++;
                    stbErrorMsg.Append("\r\n");
                    // The row is found in the copy by its ID rather than its index, because
                    // earlier removals shift the copy's indexes; after the row with ID 2 is
                    // removed, the row with ID 5 sits at index 3.
                    string strFilter = "ID=" + dtBSEColumns.Rows[i]["ID"].ToString();
                    DataRow[] drToRemove = dtImportData.Select(strFilter);
                    dtImportData.Rows.Remove(drToRemove[0]);//!!! Watch for the number of columns in DT

                }
            }
            // When every row failed validation, nothing is copied or matched and TotalRecords is
            // not set here; only the rejected count is added to it at the end.
            if (dtImportData.Rows.Count > 0)
            {

                // CheckConstraints makes the server check the staging table's constraints during
                // the copy; the NSE path opens its copy without this option.
                SqlBulkCopy objSQLBulkCopy = new SqlBulkCopy(strConnection, SqlBulkCopyOptions.CheckConstraints);
                objSQLBulkCopy.DestinationTableName = "dbo.tbl_MFtmpBSENAV";
                // Source columns map by position: 0 and 1 go to the same positions, then 2-8 go to
                // destination columns 3-9. Destination column 2 gets no value from the file, and
                // source column 9 (ID) is not sent.
                objSQLBulkCopy.ColumnMappings.Add(0, 0);
                objSQLBulkCopy.ColumnMappings.Add(1, 1);
                objSQLBulkCopy.ColumnMappings.Add(2, 3);
                objSQLBulkCopy.ColumnMappings.Add(3, 4);
                objSQLBulkCopy.ColumnMappings.Add(4, 5);
                objSQLBulkCopy.ColumnMappings.Add(5, 6);
                objSQLBulkCopy.ColumnMappings.Add(6, 7);
                objSQLBulkCopy.ColumnMappings.Add(7, 8);
                objSQLBulkCopy.ColumnMappings.Add(8, 9);
                // A timeout of 0 lets the copy run without a time limit, and rows are sent in
                // batches of 5000.
                objSQLBulkCopy.BulkCopyTimeout = 0;
                objSQLBulkCopy.BatchSize = 5000;
                objSQLBulkCopy.WriteToServer(dtImportData);
                objSQLBulkCopy.Close();

                if (dbWebAdmin == null)
                {
                    dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection);
                }

                // The import id matches the TransactionId written into each staged row. Each row
                // of the first result table is logged by sSchemeCode and sISIN as not present in
                // the Scheme Master.
                DataSet dsData = dbWebAdmin.ExecuteDataSet("stp_MFImportNAVBSE", strIDForImport);

                // Line count minus rejected rows; the rejected count is added back at the end, so
                // on this path TotalRecords ends equal to intRowNo.
                objGenRes.TotalRecords = intRowNo - intInvbalidEntries;
                if (dsData != null && dsData.Tables.Count > 0)
                {
                    foreach (DataRow drDetails in dsData.Tables[0].Rows)
                    {
                        stbErrorMsg.Append("SchemeCode - " + drDetails["sSchemeCode"].ToString() + " ISIN - " + drDetails["sISIN"].ToString() + " not present in Scheme Master\r\n");
                    }
                    // Holds only the unmatched count here; it is not assigned when the procedure
                    // returns no table.
                    objGenRes.FailedRecords = dsData.Tables[0].Rows.Count;

                }
            }

            if (intInvbalidEntries > 0)
                objGenRes.ResponseStatus = false;

            // The log is written once per import with all collected messages, and only when there
            // is at least one.
            if (stbErrorMsg.ToString().Trim().Length > 0)
            {
                //Write in error log
                ErrorLog.WriteUploadFileLog(strErrorLogFileName, stbErrorMsg.ToString());
            }

            // Rows rejected for length are added to both totals. For example, 100 counted lines, 3
            // rejected rows and 2 unmatched rows give Total 100, Failed 5 and Success 95.
            objGenRes.TotalRecords = objGenRes.TotalRecords + intInvbalidEntries;
            objGenRes.FailedRecords = objGenRes.FailedRecords + intInvbalidEntries;
            objGenRes.SucessRecords = objGenRes.TotalRecords - objGenRes.FailedRecords;
            // Any rejected or unmatched row marks the whole import as failed.
            if (objGenRes.SucessRecords != objGenRes.TotalRecords)
                objGenRes.ResponseStatus = false;

            return objGenRes;
        }


        /// <summary>
        /// Same flow as ImportBSEFile for a comma-delimited file, staging into dbo.tbl_MFtmpNSENAV
        /// and matching through stp_MFImportNAVNSE. It differs in delimiter, column layout, where
        /// the import id is placed and the bulk-copy options.
        /// </summary>
        public GenericResponse ImportNSEFile(string strImportFilePath, string strErrorLogFileName, System.Data.DataTable dtUploadColumns)
        {
            GenericResponse objGenRes = new GenericResponse();

            // Eight text columns in file order, then TransactionId for the import id and the
            // auto-numbered ID; validation and mappings rely on these positions.
            System.Data.DataTable dtNSEColumns = new DataTable();

            dtNSEColumns.Columns.Add("NavDate", typeof(String));
            dtNSEColumns.Columns.Add("Symbol", typeof(String));
            dtNSEColumns.Columns.Add("Option", typeof(String));
            dtNSEColumns.Columns.Add("SchemeName", typeof(String));
            dtNSEColumns.Columns.Add("PlanCode", typeof(String));
            dtNSEColumns.Columns.Add("PlanName", typeof(String));
            dtNSEColumns.Columns.Add("ISIN", typeof(String));
            dtNSEColumns.Columns.Add("NAVvalue", typeof(String));
            dtNSEColumns.Columns.Add("TransactionId", typeof(String));

            DataColumn colID = new DataColumn("ID", System.Type.GetType("System.Int32"));
            colID.AutoIncrement = true;
            colID.AutoIncrementSeed = 1;
            dtNSEColumns.Columns.Add(colID);

            string strLineRead = string.Empty;
            string[] strNavColumns = null;
            FileStream fsNfff = new FileStream(strImportFilePath, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read);
            StreamReader srNfffData = new System.IO.StreamReader(fsNfff);


            int intRowNo = 0; // headers present, helps to track the invalid entries
            string strIDForImport = DateTime.Now.ToString("ddMMyyyyHHmmss");

            while ((strLineRead = srNfffData.ReadLine()) != null)
            {
                if (strLineRead.Length > 0)
                {
                    // A plain split on commas, with each field going into the column at the same
                    // position.
                    strNavColumns = strLineRead.Split(',');
                    DataRow drNew = dtNSEColumns.NewRow();
                    // Unlike the BSE loop, every field is copied and the import id goes one past
                    // the last field. A line of 8 fields fills NavDate to NAVvalue and puts the id
                    // into TransactionId (column 8).
                    for (int i = 0; i < strNavColumns.Length; i++)
                    {
                        drNew[i] = strNavColumns[i];
                    }
                    drNew[strNavColumns.Length] = strIDForImport;

                    dtNSEColumns.Rows.Add(drNew);

                }
                intRowNo++;
            }
            srNfffData.Close();
            srNfffData.Dispose();
            fsNfff.Close();
            fsNfff.Dispose();

            // Entry j + 1 again describes column j, so the schema must hold entries for the eight
            // data columns NavDate through NAVvalue.
            Dictionary<int, MFManager.UploadRowTemplate> dctUploadSchema = MFManager.GetUploadColumns(dtUploadColumns, 2, 9);

            // remove invalid records from import data 
            DataTable dtImportData = dtNSEColumns.Copy();
            //validate the filedata for max length validation
            bool blnIsInvalid = false;
            bool blnIsExceeding = false;
            int intInvbalidEntries = 0;
            System.Text.StringBuilder stbErrorMsg = new System.Text.StringBuilder();
            for (int i = 0; i < dtNSEColumns.Rows.Count; i++)
            {
                blnIsInvalid = false;
                blnIsExceeding = false;
                // Count - 2 is 8 with these 10 columns, which skips TransactionId and ID.
                for (int j = 0; j < dtNSEColumns.Columns.Count - 2; j++)//consider only imported data columns
                {

                    if (dtNSEColumns.Rows[i][j].ToString().Trim().Length > dctUploadSchema[j + 1].MaxLength)
                    {
                        blnIsInvalid = true;
                        if (!blnIsExceeding)
                        {
                            stbErrorMsg.Append("For Row No. - " + (i + 1) + " - ");
                            blnIsExceeding = true;
                        }
                        stbErrorMsg.Append(dctUploadSchema[j + 1].DisplayName + " should not be more than " + dctUploadSchema[j + 1].MaxLength + " characters  | ");
                    }
                }
                if (blnIsInvalid)
                {
                    intInvbalidEntries++;
                    stbErrorMsg.Append("\r\n");
                    // Removed from the copy by ID for the same reason as in the BSE import:
                    // indexes in the copy shift after each removal.
                    string strFilter = "ID=" + dtNSEColumns.Rows[i]["ID"].ToString();
                    DataRow[] drToRemove = dtImportData.Select(strFilter);
                    dtImportData.Rows.Remove(drToRemove[0]);//!!! Watch for the number of columns in DT

                }
            }
            if (dtImportData.Rows.Count > 0)
            {
                // Opened without the CheckConstraints option that the BSE copy uses.
                SqlBulkCopy objSQLBulkCopy = new SqlBulkCopy(strConnection);
                objSQLBulkCopy.DestinationTableName = "dbo.tbl_MFtmpNSENAV";
                // Source columns 0-2 map to 0-2 and source 3-8 map to 4-9, so destination column 3
                // receives nothing from the file and ID is not sent.
                objSQLBulkCopy.ColumnMappings.Add(0, 0);
                objSQLBulkCopy.ColumnMappings.Add(1, 1);
                objSQLBulkCopy.ColumnMappings.Add(2, 2);
                objSQLBulkCopy.ColumnMappings.Add(3, 4);
                objSQLBulkCopy.ColumnMappings.Add(4, 5);
                objSQLBulkCopy.ColumnMappings.Add(5, 6);
                objSQLBulkCopy.ColumnMappings.Add(6, 7);
                objSQLBulkCopy.ColumnMappings.Add(7, 8);
                objSQLBulkCopy.ColumnMappings.Add(8, 9);
                objSQLBulkCopy.BulkCopyTimeout = 0;
                objSQLBulkCopy.BatchSize = 5000;
                objSQLBulkCopy.WriteToServer(dtImportData);
                objSQLBulkCopy.Close();
                if (dbWebAdmin == null)
                {
                    dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection);
                }
                // Going by the log text built below, the first result table lists rows whose ISIN,
                // Option and Symbol combination is missing from the scheme master.
                DataSet dsData = dbWebAdmin.ExecuteDataSet("stp_MFImportNAVNSE", strIDForImport);

                objGenRes.TotalRecords = intRowNo - intInvbalidEntries;
                if (dsData != null && dsData.Tables.Count > 0)
                {
                    foreach (DataRow drDetails in dsData.Tables[0].Rows)
                    {
                        stbErrorMsg.Append("The matching combination of ISIN - " + drDetails["sISIN"].ToString() + " ,Option " + drDetails["sOption"].ToString() + " ,Symbol " + drDetails["sSymbol"].ToString() + " is not present in Scheme Master\r\n");
                    }
                    objGenRes.FailedRecords = dsData.Tables[0].Rows.Count;

                }
            }

            if (intInvbalidEntries > 0)
                objGenRes.ResponseStatus = false;

            if (stbErrorMsg.ToString().Trim().Length > 0)
            {
                //Write in error log
                ErrorLog.WriteUploadFileLog(strErrorLogFileName, stbErrorMsg.ToString());
            }

            // Rejected rows are added to both totals here as well, and any failure clears
            // ResponseStatus.
            objGenRes.TotalRecords = objGenRes.TotalRecords + intInvbalidEntries;
            objGenRes.FailedRecords = objGenRes.FailedRecords + intInvbalidEntries;
            objGenRes.SucessRecords = objGenRes.TotalRecords - objGenRes.FailedRecords;
            if (objGenRes.SucessRecords != objGenRes.TotalRecords)
                objGenRes.ResponseStatus = false;

            return objGenRes;
        }


        /// <summary>
        /// To get the .txt content from the NAV file 
        /// </summary>
        /// <param name="strImportFilePath"></param>
        /// <param name="strColumnMappingXMLPath"></param>
        private GenericResponse ImportRTAFile(string strImportFilePath, string strColumnMappingXMLPath, string strErrorLogFileName)
        {
            // Reads a semicolon-delimited text file into a schema built from the mapping XML and
            // checks each row through the instance fields and ValidateDetails. Valid rows are
            // bulk-copied into dbo.tbl_MFtmpAMFINAVDetails under a new batch id. It then runs
            // stp_MFImportAMFINAV, whose first result table lists staged rows that were not
            // imported.
            GenericResponse objGenRes = new GenericResponse();

            #region Import the NAV file details

            // Later code reads cells by positions 0-5, so the XML must list at least six columns
            // in file order. It must also include SchemeCode, SchemeName, NetAssetValue and Date
            // for the header check.
            DataTable dtNAVColumns = GetNAVSchema(strColumnMappingXMLPath);

            // Stamped on every staged row and passed to stp_MFImportAMFINAV, so both refer to this
            // run's rows.
            string strImportBatchId = MFManager.GetUniqueBatchId("Imports", "ImportId", GenericConfigManager.MF_CONN_STRING);
            //Open the file
            StreamReader srNfffData = new StreamReader(strImportFilePath);
            string strLineRead = null;
            string[] strNavColumns = null;
            DataRow drNAV = null;
            char colSplitSymbol = Convert.ToChar(";");
            while ((strLineRead = srNfffData.ReadLine()) != null)
            {
                // Blank lines and any line without a semicolon are skipped and are not counted.
                if (strLineRead.IndexOf(";") != -1)
                {
                    strNavColumns = strLineRead.Split(colSplitSymbol);
                    drNAV = dtNAVColumns.NewRow();
                    // Each field goes into the column at the same position, so a line needs no
                    // more fields than the schema has columns.
                    for (int i = 0; i < strNavColumns.Length; i++)
                    {
                        drNAV[i] = strNavColumns[i].ToString();
                    }

                    //Logic for Header Row Checking
                    if (!(drNAV[dtNAVColumns.Columns.IndexOf("SchemeCode")].ToString().Trim() == "Scheme Code" && drNAV[dtNAVColumns.Columns.IndexOf("SchemeName")].ToString().Trim() == "Scheme Name" && drNAV[dtNAVColumns.Columns.IndexOf("NetAssetValue")].ToString().Trim() == "Net Asset Value" && drNAV[dtNAVColumns.Columns.IndexOf("Date")].ToString().Trim() == "Date"))
                    {
                        // A row is kept unless all four named cells hold the header captions. A
                        // header line is therefore dropped wherever it appears, while a line
                        // matching only some of the captions is kept.
                        dtNAVColumns.Rows.Add(drNAV);
                    }
                }
            }

            int intTotalRows = 0;
            int intSuccessRows = 0, intFailedRows = 0;

            StringBuilder strExcepDtl = new StringBuilder();
            // This heading, time-stamped as HH:mm:ss, is written before any row is checked, so the
            // log gets it even when every row succeeds.
            strExcepDtl.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
            strExcepDtl.Append("IMPORT FAILED FOR - IMPORT NAV");

            //// Write log file detail...
            ErrorLog.WriteUploadFileLog(strErrorLogFileName, strExcepDtl.ToString());

            StringBuilder sbValidate = null;

            // Clone copies the structure without rows. The added ImportBatchId column takes its
            // value from DefaultValue, so each new row gets the batch id without setting it.
            DataTable dtNavInsert = dtNAVColumns.Clone();
            DataColumn BatchIdColumn = new DataColumn("ImportBatchId", System.Type.GetType("System.String"));
            BatchIdColumn.DefaultValue = strImportBatchId;
            dtNavInsert.Columns.Add(BatchIdColumn);
            // The batch id column is the last one, and its index is used for its bulk-copy
            // mapping.
            int intBatchIdIndex = dtNavInsert.Columns.Count - 1;

            DataRow drDatarow = null;

            // Puts each row's first six cells into the instance fields that ValidateDetails reads:
            // scheme code (upper-cased), payout/growth ISIN, reinvestment ISIN, scheme name, NAV
            // and date.
            foreach (DataRow drNAVDtl in dtNAVColumns.Rows)
            {
                ++intTotalRows;
                strAMFISchemeCode = drNAVDtl[0].ToString().ToUpper().Trim();
                strISINDivPayoutGrowth = drNAVDtl[1].ToString().Trim();
                strISINDivReinvestment = drNAVDtl[2].ToString().Trim();
                strSchemeName = drNAVDtl[3].ToString().Trim();
                strNAVValue = drNAVDtl[4].ToString().Trim();
                strNAVDate = drNAVDtl[5].ToString().Trim();

                // The placeholders "-", "#N/A" and "---" become empty strings, which
                // ValidateDetails does not check and which are staged as empty.
                if (strISINDivPayoutGrowth == "-" || strISINDivPayoutGrowth == "#N/A"||strISINDivPayoutGrowth == "---")
                {
                    strISINDivPayoutGrowth = "";
                }
                if (strISINDivReinvestment == "-" || strISINDivReinvestment == "#N/A" || strISINDivReinvestment == "---")
                {
                    strISINDivReinvestment = "";
                }
                sbValidate = new StringBuilder();
                sbValidate.Append("\r\n====== For Scheme Code : " + strAMFISchemeCode + " ========");
                // ValidateDetails returns true when it finds a problem. The row's messages are
                // then logged under its scheme code, and the row is counted as failed and not
                // staged.
                if (ValidateDetails(sbValidate, "TXT"))
                {
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbValidate.ToString());

                    ++intFailedRows;
                    continue;
                }
                else
                {
                    // The staged NAV is the field after ValidateDetails ran, so a value of "NA",
                    // "N.A", "N.A." or "-" is stored as "-1".
                    drDatarow = dtNavInsert.NewRow();
                    drDatarow[0] = strAMFISchemeCode;
                    drDatarow[1] = strISINDivPayoutGrowth;
                    drDatarow[2] = strISINDivReinvestment;
                    drDatarow[3] = strSchemeName.Trim();
                    drDatarow[4] = strNAVValue;
                    drDatarow[5] = strNAVDate;
                    dtNavInsert.Rows.Add(drDatarow);
                }

            }

            // With no valid rows nothing is copied, and intSuccessRows stays 0.
            if (dtNavInsert.Rows.Count > 0)
            {
                // Mappings are by destination column name, except the batch id column, which is
                // mapped from its index.
                SqlBulkCopy objSQLBulkCopy = new SqlBulkCopy(GenericConfigManager.MF_CONN_STRING);
                objSQLBulkCopy.DestinationTableName = "dbo.tbl_MFtmpAMFINAVDetails";
                objSQLBulkCopy.ColumnMappings.Add(0, "sAMFISchemeCode");
                objSQLBulkCopy.ColumnMappings.Add(1, "sISINDivPayoutGrowth");
                objSQLBulkCopy.ColumnMappings.Add(2, "sISINDivReinvestment");
                objSQLBulkCopy.ColumnMappings.Add(3, "sSchemeName");
                objSQLBulkCopy.ColumnMappings.Add(4, "sNAV");
                objSQLBulkCopy.ColumnMappings.Add(5, "dtNAVDate");
                objSQLBulkCopy.ColumnMappings.Add(intBatchIdIndex, "sImportBatchId");
                objSQLBulkCopy.BulkCopyTimeout = 0;
                objSQLBulkCopy.BatchSize = 5000;
                objSQLBulkCopy.WriteToServer(dtNavInsert);
                objSQLBulkCopy.Close();

                Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING);
                // Called with the batch id and MFConfigManager.MF_UPDATE_AMFI_NAV_FOR_ALL_MODES;
                // CommandTimeout 0 removes the time limit.
                DbCommand dbCmd = db.GetStoredProcCommand("stp_MFImportAMFINAV", strImportBatchId, MFConfigManager.MF_UPDATE_AMFI_NAV_FOR_ALL_MODES);
                dbCmd.CommandTimeout = 0;
                DataSet dsData = db.ExecuteDataSet(dbCmd);
                // If the procedure returns no table, intSuccessRows stays 0 and the import reports
                // no successes even though rows were staged.
                if (dsData != null && dsData.Tables.Count > 0)
                {
                    DataTable dtInvalidImport = dsData.Tables[0];
                    // Rows returned here are staged rows that were not imported. For example, 50
                    // parsed rows with 4 failing validation stage 46; a returned table of 2 rows
                    // then gives 44 successes and 6 failures.
                    intSuccessRows = dtNavInsert.Rows.Count - dtInvalidImport.Rows.Count;
                    intFailedRows = intFailedRows + dtInvalidImport.Rows.Count;

                    for (int intCount = 0; intCount < dtInvalidImport.Rows.Count; intCount++)
                    {
                        sbValidate = new StringBuilder();
                        sbValidate.Append("\r\n====== For Scheme Code : " + dtInvalidImport.Rows[intCount]["sAMFISchemeCode"].ToString() + " ========");
                        sbValidate.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF83"));
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbValidate.ToString());
                    }
                }
            }


            dtNAVColumns.Dispose();
            srNfffData.Close();
            srNfffData.Dispose();

            #endregion

            // Both branches set the same success count; only the status differs. An empty file
            // gives 0 of 0 and a true status.
            if (intSuccessRows == intTotalRows)
            {
                objGenRes.ResponseStatus = true;
                objGenRes.SucessRecords = intSuccessRows;
            }
            else
            {
                objGenRes.ResponseStatus = false;
                objGenRes.SucessRecords = intSuccessRows;
            }

            objGenRes.TotalRecords = intTotalRows;
            objGenRes.FailedRecords = intFailedRows;

            return objGenRes;

        }

        /// <summary>
        /// Checks the row held in the instance fields and appends one message line per problem to
        /// sbRow; it returns true when any problem was found and false when the row passed. "TXT"
        /// checks the AMFI scheme code and a dd-MMM-yyyy date, while any other value checks the AMC
        /// scheme code and MM/dd/yyyy. It also rewrites NAV and price placeholders to "-1" in the
        /// fields.
        /// </summary>
        public bool ValidateDetails(StringBuilder sbRow, string strFileType)
        {
            bool blnIsValid = false;
            string strScheme = string.Empty;
            if (strFileType == "TXT")
                strScheme = strAMFISchemeCode;
            else
                strScheme = strAMCSchemeCode;

            #region Validation for SchemeCode
            // The scheme code must be non-empty and at most 15 characters. The length check and
            // the special-character check both run, so a long code with bad characters gets two
            // messages.
            if (strScheme.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF85"));
                blnIsValid = true;
            }
            else
            {
                if (strScheme.Length > 15)
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF87"));
                    blnIsValid = true;
                }

                if (!MFCommonMethods.ContainSpecialCharacters(strScheme, "N"))
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF86"));
                    blnIsValid = true;
                }
            }
            #endregion

            #region Validation for ISIN Div Payout/ ISIN Growth

            // An empty ISIN passes. Otherwise only the first failing rule is reported: longer than
            // 12 characters, or else not alphanumeric.
            if (strISINDivPayoutGrowth.Length > 0)
            {
                if (strISINDivPayoutGrowth.Length > 12)
                {
                    sbRow.Append("\r\n - ISIN Div Payout/ ISIN Growth contains more than 12 characters.");
                    blnIsValid = true;
                }
                else if (!MFCommonMethods.IsAlphaNumeric(strISINDivPayoutGrowth))
                {
                    sbRow.Append("\r\n - ISIN Div Payout/ ISIN Growth contains invalid characters.ISIN Div Payout/ ISIN Growth should be alphanumeric.");
                    blnIsValid = true;
                }
            }

            #endregion

            #region Validation for ISIN Div Reinvestment

            if (strISINDivReinvestment.Length > 0)
            {
                if (strISINDivReinvestment.Length > 12)
                {
                    sbRow.Append("\r\n - ISIN Div Reinvestment contains more than 12 characters.");
                    blnIsValid = true;
                }
                else if (!MFCommonMethods.IsAlphaNumeric(strISINDivReinvestment))
                {
                    sbRow.Append("\r\n - ISIN Div Reinvestment contains invalid characters.ISIN Div Reinvestment should be alphanumeric.");
                    blnIsValid = true;
                }
            }

            #endregion

            #region Validation for NAV Value

            // An empty NAV is an error, placeholder values become "-1" without further checks, and
            // any other value must parse as a double.
            double dblNAVValue = 0;
            if (strNAVValue.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF88"));
                blnIsValid = true;
            }
            else if (strNAVValue == "NA" || strNAVValue == "N.A" || strNAVValue == "N.A." || strNAVValue == "-")
            {
                strNAVValue = "-1";
            }
            else
            {
                //---------Start Validation for NAV Value ----------------
                if (double.TryParse(strNAVValue, out dblNAVValue))
                {
                    // A parsed value of exactly 0 gets no message here; positive values go through
                    // IsDecimalDigits with 4, and negative values are rejected. IsValidAmount with
                    // 9 then runs on the text whether or not it parsed, so an unparsable value can
                    // get two messages.
                    if (dblNAVValue > 0)
                    {
                        if (!MFCommonMethods.IsDecimalDigits(dblNAVValue, 4))
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF89"));
                            blnIsValid = true;
                        }
                    }
                    else if (dblNAVValue < 0)
                    {
                        sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF90"));
                        blnIsValid = true;
                    }
                }
                else
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF91"));
                    blnIsValid = true;
                }
                //---------End Validation for NAV Value ----------------

                //---------Start Validation for NAV Value ----------------
                if (!MFCommonMethods.IsValidAmount(strNAVValue, 9))
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF92"));
                    blnIsValid = true;
                }
                //---------End Validation for NAV Value ----------------
            }

            #endregion

            #region Validation for Repurchase Price

            double dblRepurchasePrice = 0;
            // A null field skips the check, which is how it stands on an instance that has run no
            // Excel import. Empty or placeholder text becomes "-1". Other text goes through the
            // same parse, sign, decimal and amount checks as the NAV, with messages WAMF460-463.
            if (strRepurchasePrice != null)
            {
                if (strRepurchasePrice.Length == 0)
                {
                    strRepurchasePrice = "-1";
                }
                else if (strRepurchasePrice == "NA" || strRepurchasePrice == "N.A" || strRepurchasePrice == "N.A." || strRepurchasePrice == "-")
                {
                    strRepurchasePrice = "-1";
                }
                else
                {
                    //---------Start Validation for Repurchase Price ----------------
                    if (double.TryParse(strRepurchasePrice, out dblRepurchasePrice))
                    {
                        if (dblRepurchasePrice > 0)
                        {
                            if (!MFCommonMethods.IsDecimalDigits(dblRepurchasePrice, 4))
                            {
                                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF460"));
                                blnIsValid = true;
                            }
                        }
                        else if (dblRepurchasePrice < 0)
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF461"));
                            blnIsValid = true;
                        }
                    }
                    else
                    {
                        sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF462"));
                        blnIsValid = true;
                    }
                    //---------End Validation for Repurchase Price ----------------

                    //---------Start Validation for Repurchase Price ----------------
                    if (!MFCommonMethods.IsValidAmount(strRepurchasePrice, 9))
                    {
                        sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF463"));
                        blnIsValid = true;
                    }
                    //---------End Validation for Repurchase Price ----------------
                }

            }

            #endregion

            #region Validation for Sale Price

            // Same rules as the repurchase price, with messages WAMF465-468; a placeholder is left
            // as "-1" in strSalePrice for the insert that follows.
            double dblSalePrice = 0;
            if (strSalePrice != null)
            {
                if (strSalePrice.Length == 0)
                {
                    strSalePrice = "-1";
                }
                else if (strSalePrice == "NA" || strSalePrice == "N.A" || strSalePrice == "N.A." || strSalePrice == "-")
                {
                    strSalePrice = "-1";
                }
                else
                {
                    //---------Start Validation for Sale Price ----------------
                    if (double.TryParse(strSalePrice, out dblSalePrice))
                    {
                        if (dblSalePrice > 0)
                        {
                            if (!MFCommonMethods.IsDecimalDigits(dblSalePrice, 4))
                            {
                                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF465"));
                                blnIsValid = true;
                            }
                        }
                        else if (dblSalePrice < 0)
                        {
                            sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF466"));
                            blnIsValid = true;
                        }
                    }
                    else
                    {
                        sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF467"));
                        blnIsValid = true;
                    }
                    //---------End Validation for Sale Price ----------------

                    //---------Start Validation for Sale Price ----------------
                    if (!MFCommonMethods.IsValidAmount(strSalePrice, 9))
                    {
                        sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF468"));
                        blnIsValid = true;
                    }
                    //---------End Validation for Sale Price ----------------
                }

            }

            #endregion

            #region Validation for NAV Date
            // An empty date fails for both file types; TXT dates are checked against dd-MMM-yyyy
            // with '-' as separator.
            if (strNAVDate.Length == 0)
            {
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF82"));
                blnIsValid = true;
            }
            else if (strFileType == "TXT")
            {
                if (!MFCommonMethods.IsValidDateFormat(strNAVDate, "dd-MMM-yyyy", '-'))
                {
                    sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF292"));
                    blnIsValid = true;
                }
            }
            else if (!MFCommonMethods.IsValidDateFormat(strNAVDate, "MM/dd/yyyy", '/'))
            {
                // Non-TXT dates must be MM/dd/yyyy, and FormatData later relies on this
                // month/day/year order.
                sbRow.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF293"));
                blnIsValid = true;
            }

            #endregion
            return blnIsValid;

        }

        /// <summary>
        /// To get NAV schema
        /// </summary>
        /// <param name="strColumnMappingFilePath"></param>
        /// <returns></returns>
        private DataTable GetNAVSchema(string strColumnMappingFilePath)
        {
            // Builds an empty table of string columns, one per row in the XML's first table, in
            // document order. Each column is named from that row's second field, upper-cased and
            // trimmed, and a repeated name throws DuplicateNameException.
            DataSet dsTemp = new DataSet();
            DataTable dtNAV = new DataTable();
            dsTemp.ReadXml(strColumnMappingFilePath);
            foreach (DataRow dr in dsTemp.Tables[0].Rows)
            {
                dtNAV.Columns.Add(dr[1].ToString().ToUpper().Trim(), typeof(string));
            }
            return dtNAV;
        }

        /// <summary>
        /// To Insert/Update the NAV details information to database.
        /// </summary>
        /// <returns>Returns integer</returns>
        public int InsertUpdateNAVDetails()
        {
            // Reads the current-row fields and converts the procedure's scalar result with
            // Convert.ToInt32.
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection);
            }
            return Convert.ToInt32(dbWebAdmin.ExecuteScalar("stp_MFInsertUpdateNAV", strSchemeCode, strSchemeName
                                                    , strNAVValue, strRepurchasePrice, strSalePrice, strNAVDate));
        }


        /// <summary>
        /// To Insert/Update the NAV details information to database.
        /// </summary>
        /// <returns>Returns integer</returns>
        public int InsertUpdateAMCFileNAVDetails(string strAMCCode)
        {
            // ImportAMCExcelFile reads the result this way: 0 is success, -1 is logged with
            // WAMF83, and anything else with WAMF64.
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection);
            }
            return Convert.ToInt32(dbWebAdmin.ExecuteScalar("stp_MFInsertUpdateAMCNAV", strAMCCode, strAMCSchemeCode, strSchemeName, strNAVValue, strRepurchasePrice, strSalePrice, strNAVDate));
        }

        /// <summary>
        /// To Insert/Update the NAV details information to database.
        /// </summary>
        /// <returns>Returns integer</returns>
        public int InsertUpdateAMFINAV()
        {
            // Same pattern for AMFI rows, also passing the two ISIN fields; ImportRTAFile does not
            // call it and bulk-copies instead.
            if (dbWebAdmin == null)
            {
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection);
            }
            return Convert.ToInt32(dbWebAdmin.ExecuteScalar("stp_MFInsertUpdateAMFINAV", strAMFISchemeCode, strSchemeName
                                                    , strNAVValue, strRepurchasePrice, strSalePrice, strNAVDate, strISINDivPayoutGrowth,
                                                    strISINDivReinvestment));
        }

        /// <summary>
        /// To import AMC Excel file
        /// </summary>
        /// <param name="strAMCCode"></param>
        /// <param name="strImportFilePath"></param>
        /// <returns></returns>
        public GenericResponse ImportAMCExcelFile(string strAMCCode, string strImportFilePath, string strColumnMappingXMLPath, string strSheetName, string strErrorLogFileName)
        {
            // Loads the sheet through MFCommonMethods.LoadExcelFile and finds each field's column
            // in the mapping XML using the AMC's RTA. Each sheet row is then assigned, validated,
            // formatted and written through stp_MFInsertUpdateAMCNAV one at a time. The response
            // from LoadExcelFile becomes the result, so its dataset stays attached.
            GenericResponse objGenRes = new GenericResponse();

            // The RTA code mapped to the AMC decides which column of the mapping XML holds this
            // file's column positions.
            string strRTACode = AMCMaster.GetMappedRTA(strAMCCode, strConnection);
            int intTotalRows = 0, intSuccessRows = 0, intFailedRows = 0;

            // Load the RTA file
            objGenRes = MFCommonMethods.LoadExcelFile(strImportFilePath, strSheetName);

            // Write log file detail
            StringBuilder sbImportLog = null;

            // Proceeds only when the sheet loaded and has at least one row. Otherwise one failure
            // with WAMF84 is logged and the totals stay 0, giving a false status.
            if (objGenRes.ResponseStatus && objGenRes.ResponseDataset != null && objGenRes.ResponseDataset.Tables.Count > 0 && objGenRes.ResponseDataset.Tables[0].Rows.Count > 0)
            {
                // An unknown RTA code gives 0, which selects the mapping table's key column
                // instead of a position column.
                int intRTAIndex = GetRTAIndex(strRTACode);

                DataSet dsNAVFormat = new DataSet();
                dsNAVFormat.ReadXml(strColumnMappingXMLPath);

                if (dsNAVFormat.Tables.Count > 0 && dsNAVFormat.Tables[0].Rows.Count > 0)
                {
                    // Maps each field name to a column position. If the XML has no rows or the map
                    // is empty, no sheet row is processed and the result reports 0 of 0 with a
                    // true status.
                    Hashtable htColumnIndexes = GetColumnIndexes(dsNAVFormat.Tables[0], intRTAIndex);

                    if (htColumnIndexes != null && htColumnIndexes.Count > 0)
                    {
                        StringBuilder strExcepDtl = new StringBuilder();
                        strExcepDtl.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");
                        strExcepDtl.Append("IMPORT FAILED FOR - IMPORT NAV");

                        // Write log file detail...
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, strExcepDtl.ToString());

                        foreach (DataRow drNAVDetails in objGenRes.ResponseDataset.Tables[0].Rows)
                        {
                            intTotalRows++;

                            // Fills the AMC scheme code, date, NAV and prices for this row; these
                            // must be in the fields before ValidateDetails and FormatData run.
                            AssignValues(drNAVDetails, htColumnIndexes, strAMCCode);

                            sbImportLog = new StringBuilder();
                            // intTotalRows has already been incremented, so the first sheet row is
                            // reported as row 2 and the second as row 3.
                            sbImportLog.Append("\r\n====== FOR ROW : " + (intTotalRows + 1) + " and Scheme Code : " + strAMCSchemeCode + "========");

                            // A row that fails validation is logged and never reaches FormatData
                            // or the database.
                            if (ValidateDetails(sbImportLog, "Excel"))
                            {
                                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbImportLog.ToString());

                                intFailedRows++;
                                continue;
                            }


                            // FormatData clears the scheme name and turns the MM/dd/yyyy date into
                            // dd-MMM-yyyy before the values go to the procedure.
                            FormatData();
                            int intResult = InsertUpdateAMCFileNAVDetails(strAMCCode);
                            if (intResult == 0)
                            {
                                intSuccessRows++;
                            }
                            else if (intResult == -1)
                            {
                                intFailedRows++;
                                sbImportLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF83"));
                                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbImportLog.ToString());
                            }
                            else
                            {
                                intFailedRows++;
                                sbImportLog.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF64"));
                                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbImportLog.ToString());
                            }

                        }
                    }
                }
            }
            else
            {
                intFailedRows++;
                sbImportLog = new StringBuilder();
                sbImportLog.Append("\r\n -  - " + MsgManager.GetMsgCodeValue("WAMF84"));
                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbImportLog.ToString());
            }
            // Success needs every processed row to succeed and no failure from the load branch.
            if (intSuccessRows == intTotalRows && intFailedRows == 0)
            {
                objGenRes.ResponseStatus = true;
            }
            else
            {
                objGenRes.ResponseStatus = false;
            }
            objGenRes.TotalRecords = intTotalRows;
            objGenRes.SucessRecords = intSuccessRows;
            objGenRes.FailedRecords = intFailedRows;
            return objGenRes;
        }

        /// <summary>
        /// To get the RTA index
        /// </summary>
        /// <param name="strRTACode"></param>
        /// <returns></returns>
        private static int GetRTAIndex(string strRTACode)
        {
            // Maps the RTA name, upper-cased, to a column position in the mapping XML: 1 to 4 for
            // the four listed names and 0 otherwise.
            int intRTAIndex = 0;
            switch (strRTACode.ToUpper())
            {
                case "KARVY":
                    intRTAIndex = 1;
                    break;
                case "FRANKLIN":
                    intRTAIndex = 2;
                    break;
                case "CAMS":
                    intRTAIndex = 3;
                    break;
                case "DISPL":
                    intRTAIndex = 4;
                    break;

            }
            return intRTAIndex;
        }

        /// <summary>
        /// To get the column indexes
        /// </summary>
        /// <param name="dtNAVFormat"></param>
        /// <param name="intRTAIndex"></param>
        /// <returns></returns>
        private static Hashtable GetColumnIndexes(DataTable dtNAVFormat, int intRTAIndex)
        {
            // Each XML row adds its first column as the field name and the RTA's column as the
            // value; a repeated field name throws ArgumentException from Hashtable.Add.
            Hashtable htColumnIndexes = new Hashtable();
            if (dtNAVFormat != null && dtNAVFormat.Rows.Count > 0)
            {
                foreach (DataRow dr in dtNAVFormat.Rows)
                {
                    htColumnIndexes.Add(dr[0], dr[intRTAIndex]);
                }
            }
            return htColumnIndexes;
        }

        /// <summary>
        /// To get column value
        /// </summary>
        /// <param name="drNAVDetails"></param>
        /// <param name="intColIndex"></param>
        /// <returns></returns>
        public static string GetColumnValue(DataRow drNAVDetails, int intColIndex)
        {
            // A position of -1 marks a field the file lacks and yields an empty string; any other
            // position is read from the row and must exist in it.
            string strResult = string.Empty;
            if (intColIndex != -1)
            {
                strResult = drNAVDetails[intColIndex].ToString();
            }
            return strResult;
        }

        /// <summary>
        /// To assign values to fields from data row
        /// </summary>
        /// <param name="drNAVDetails"></param>
        /// <param name="htColumnIndexes"></param>
        private void AssignValues(DataRow drNAVDetails, Hashtable htColumnIndexes, string strAMCCode)
        {
            // Convert.ToInt32 turns a missing key's null into 0, so a field absent from the
            // mapping reads the sheet's first column; positions stored as text are converted the
            // same way.
            strAMCSchemeCode = GetColumnValue(drNAVDetails, Convert.ToInt32(htColumnIndexes["SchemeCode"]));
            strNAVDate = GetColumnValue(drNAVDetails, Convert.ToInt32(htColumnIndexes["NAVDate"]));
            strNAVValue = GetColumnValue(drNAVDetails, Convert.ToInt32(htColumnIndexes["NAVValue"]));
            strRepurchasePrice = GetColumnValue(drNAVDetails, Convert.ToInt32(htColumnIndexes["RepurchasePrice"]));
            strSalePrice = GetColumnValue(drNAVDetails, Convert.ToInt32(htColumnIndexes["SalePrice"]));
        }

        /// <summary>
        /// To format the data into sp values
        /// </summary>
        public void FormatData()
        {
            // Cleared because the Excel path reads no scheme name, so the procedure receives an
            // empty name.
            strSchemeName = string.Empty;
            if (strNAVValue.Length == 0 || strNAVValue == "NA" || strNAVValue == "N.A" || strNAVValue == "-")
            {
                strNAVValue = "-1";
            }
            // An "NA" or empty date is replaced by a fixed default before conversion.
            if (strNAVDate.ToUpper() == "NA" || strNAVDate.Length == 0)
            {
                strNAVDate = "01/01/1980";
            }

            try
            {
                // Dashes become slashes so both separators are accepted. The first part is then
                // taken as the month, the second as the day and the third as the year, and the
                // result is written as dd-MMM-yyyy.
                strNAVDate = strNAVDate.Replace("-", "/");
                string[] date = strNAVDate.Trim().Split('/');
                DateTime dtNAVDate = new DateTime(Convert.ToInt16(date[2]), Convert.ToInt16(date[0]), Convert.ToInt16(date[1]));
                strNAVDate = dtNAVDate.ToString("dd-MMM-yyyy");
            }
            catch (Exception ex1)
            {
                // On any parse or range error, such as a day-first date or fewer than three parts,
                // the error is logged and strNAVDate keeps its slash-separated text.
                ErrorLog.WriteLog("NAVDetails.cs", "FormatData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex1);
            }
        }

        /// <summary>
        /// To import mutual fund NAV from NSE and BSE website 
        /// </summary>
        /// <param name="strExchangeCode"></param>
        public GenericResponse ImportNAV(string strExchangeCode, string strNavMappingFile)
        {
            // Builds a dated download folder for the exchange and downloads its file through an
            // optional proxy. It then imports the file with ImportAMFITxtFile and mails the
            // counts, attaching the upload log when the import failed.
            GenericResponse objGenRes = new GenericResponse();
            try
            {
                string strFilePath = string.Empty;
                // Appends a backslash only when the configured root lacks one, so both forms give
                // the same path.
                if (!MFConfigManager.MF_SCHEDULER_ROOT_FOLDER.EndsWith("\\"))
                {
                    strFilePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER + "\\";
                }
                else
                {
                    strFilePath = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER;
                }

                strFilePath += "ImportNAV\\";

                string strImportUrl = string.Empty;
                // Codes "1", "2" and "3" pick the RTA, NSE and BSE subfolders and URLs; any other
                // code leaves strImportUrl empty.
                switch (strExchangeCode)
                {
                    case "1":
                        strFilePath += "RTA\\";
                        strImportUrl = MFConfigManager.MF_IMPORT_NAV_URL;
                        break;
                    case "2":
                        strFilePath += "NSE\\";
                        strImportUrl = MFConfigManager.MF_IMPORT_NSE_NAV_URL;
                        break;
                    case "3":
                        strFilePath += "BSE\\";
                        strImportUrl = MFConfigManager.MF_IMPORT_BSE_NAV_URL;
                        break;
                }

                // Day, abbreviated month, year and time to the second; used as the upload log name
                // and in the attachment path.
                string strYYYYMMDD = DateTime.Now.ToString("ddMMMyyyy") + DateTime.Now.ToString("HHmmss");

                //Create WebClient
                WebClient objWbClient = new WebClient();

                //Create Directory
                strFilePath = strFilePath + DateTime.Now.ToString("ddMMMyyyy");

                if (!Directory.Exists(strFilePath))
                {
                    Directory.CreateDirectory(strFilePath);
                }

                // The final path is root\ImportNAV\<exchange>\<ddMMMyyyy>\<HHmmss>.txt, and the
                // day folder is created when missing.
                strFilePath = strFilePath + "\\" + DateTime.Now.ToString("HHmmss") + ".txt";

                // A proxy with the configured credentials is used only when a proxy address is
                // set, and the configured port must parse as an int.
                if (MFConfigManager.MF_PROXY_IP.Trim() != string.Empty)
                {
                    NetworkCredential objNetCredential = new NetworkCredential(MFConfigManager.MF_PROXY_USERNAME, MFConfigManager.MF_PROXY_PWD);
                    WebProxy objWebProxy = new WebProxy(MFConfigManager.MF_PROXY_IP, Convert.ToInt32(MFConfigManager.MF_PROXY_PORT));
                    objWebProxy.Credentials = objNetCredential;
                    objWbClient.Proxy = objWebProxy;
                }
                objWbClient.DownloadFile(strImportUrl, strFilePath);

                // ImportAMFITxtFile imports only code "1"; for "2" and "3" the file is downloaded,
                // but the mail reports the counts of an unfilled response.
                objGenRes = ImportAMFITxtFile(strFilePath, strNavMappingFile, strExchangeCode, strYYYYMMDD);

                #region SendMailToUser
                string mailFrom = GenericConfigManager.SMTP_RESETPASSMAIL_FROM;
                string mailTo = MFConfigManager.MF_TO_MAILADDR;
                string subject = "Import NAV Details";
                string attachment = string.Empty;
                // The log is attached only on failure; its path joins
                // AdminConfigManager.UPLOAD_LOG_PATH with the same name passed as
                // strErrorLogFileName.
                if (!objGenRes.ResponseStatus)
                {
                    attachment = AdminConfigManager.UPLOAD_LOG_PATH + "\\" + strYYYYMMDD + ".txt";
                }
                StringBuilder strMailBody = GenericMethods.MailBody(MFConfigManager.MF_SENDMAIL_TEMPLATEFILE_PATH, objGenRes.TotalRecords, objGenRes.SucessRecords, objGenRes.FailedRecords, "Import NAV");

                GenericMethods.SendMailToUser(mailFrom, mailTo, subject, strMailBody, attachment);
                #endregion SendMailToUser

            }
            catch (Exception ex1)
            {
                // Any failure in download, import or mail is logged with its message and returned
                // as a false status; no mail is sent when the exception comes before
                // SendMailToUser.
                ErrorLog.WriteLog("NAVDetails", "ImportNAV", ex1.Message);
                objGenRes.ResponseStatus = false;
            }

            return objGenRes;
        }

        /// <summary>
        /// Gets the un mapped AMFI scheme list
        /// </summary>
        /// <param name="strAMCCode"></param>
        /// <param name="strFromDate"></param>
        /// <param name="strToDate"></param>
        /// <param name="strOption"></param>
        /// <param name="strISIN"></param>
        /// <param name="strMFConnectionString"></param>
        /// <returns>Returns datatable</returns>
        public static GenericResponse GetUnmappedAMFISchemeList(string strAMCCode, string strFromDate, string strToDate, string strOption, string strISIN, string strMFConnectionString)
        {
            // The status is true whenever the procedure returned a dataset, even an empty one.
            GenericResponse objGenRes = new GenericResponse();
            Database objDB = DatabaseFactory.CreateDatabase(strMFConnectionString);
            objGenRes.ResponseDataset = objDB.ExecuteDataSet("stp_MFGetUnmappedAMFISchemeList", strAMCCode, strFromDate, strToDate, strOption, strISIN);
            if (objGenRes.ResponseDataset != null)
            {
                objGenRes.ResponseStatus = true;
            }
            return objGenRes;
        }

        /// <summary>
        /// Gets the AMFI scheme list
        /// </summary>
        /// <param name="strSchemeName"></param>
        /// <param name="strISIN"></param>
        /// <param name="strMFConnectionString"></param>
        /// <returns></returns>
        public static GenericResponse GetAMFISchemeList(string strSchemeName, string strISIN, string strMFConnectionString)
        {
            // Same pattern: a non-null dataset sets the status to true, whatever its row count.
            GenericResponse objGenRes = new GenericResponse();
            Database objDB = DatabaseFactory.CreateDatabase(strMFConnectionString);
            objGenRes.ResponseDataset = objDB.ExecuteDataSet("stp_MFGetAMFISchemeList", strSchemeName, strISIN);
            if (objGenRes.ResponseDataset != null)
            {
                objGenRes.ResponseStatus = true;
            }
            return objGenRes;
        }

        /// <summary>
        /// Update AMFI Scheme code.
        /// </summary>
        /// <param name="strAMFIDetails"></param>
        /// <param name="strMFConnectionString"></param>
        /// <returns>Returns bool value</returns>
        public static GenericResponse UpdateSchemeAMFIDetails(string strAMFIDetails, string strMFConnectionString)
        {
            GenericResponse objRes = new GenericResponse();
            Database objDB = DatabaseFactory.CreateDatabase(strMFConnectionString);
            // Success means the procedure reported at least one affected row; the matching message
            // code is added to Messages either way.
            if (objDB.ExecuteNonQuery("stp_MFUpdateSchemeAMFIDetails", strAMFIDetails) > 0)
            {
                objRes.ResponseStatus = true;
                objRes.Messages.Add(MsgManager.GetMsgCodeValue("MF3"));
            }
            else
            {
                objRes.ResponseStatus = false;
                objRes.Messages.Add(MsgManager.GetMsgCodeValue("MF126"));
            }
            return objRes;
        }

        /// <summary>
        /// To get NAV not received report
        /// </summary>
        /// <param name="strMFConnectionString"></param>
        /// <returns></returns>
        public static GenericResponse GetNAVNotReceivedReport(string strMFConnectionString)
        {
            // A non-null dataset sets the status to true; the report's content is left to the
            // caller.
            GenericResponse objGenRes = new GenericResponse();
            Database objDB = DatabaseFactory.CreateDatabase(strMFConnectionString);
            objGenRes.ResponseDataset = objDB.ExecuteDataSet("stp_MFGetNAVNotReceivedReport");
            if (objGenRes.ResponseDataset != null)
            {
                objGenRes.ResponseStatus = true;
            }
            return objGenRes;
        }
    }
}
