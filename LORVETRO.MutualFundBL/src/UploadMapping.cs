/*
 * Imports a comma-separated mapping file that links internal state, city, tax status, occupation
 * or bank payout codes to AMC-side codes, and reports an outcome for each row. SaveUploadedData
 * reads the header line as column names and each later line as a row of strings, then passes the
 * table to the upload method chosen by the import type. That method checks every row through
 * ValidateDetails and the type's validator, adding rejects to a result table owned by the caller.
 * It bulk-copies the accepted rows into a staging table and runs a stored procedure for the
 * submitting user. The procedure's counts and error rows are merged with the local rejects into
 * one GenericResponse, and each failure is written to the upload log file.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.IO;
using LORVETRO.UserBL;
using LORVETRO.TradingBL;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Everything the upload path uses is static; the two instance fields below are not read by any
    /// static method here.
    /// </summary>
    public class UploadMapping : BaseUser
    {
        /// <summary>
        /// Not used by the static methods, which create their database handle and connections from
        /// the connection string passed to them.
        /// </summary>
        private Database dbWebAdmin;
        /// <summary>
        /// Set by the constructor. The static upload methods take their connection string as a
        /// parameter instead, so this value never reaches them.
        /// </summary>
        private string strConnection = string.Empty;

        /// <summary>
        /// Column names of the in-memory staging table built before a bulk copy. The bulk copy maps
        /// columns by ordinal, so these names matter only when filling that table, not for matching
        /// destination columns.
        /// </summary>
        private const string DBColAMCCode = "sAMCCode";
        private const string DBColSStateCode = "sStateCode";
        /// <summary>
        /// The city, tax status and occupation AMC-code constants below hold this same value. The
        /// state, city, tax and occupation staging tables all keep the AMC-side code under this one
        /// column name; payout uses sAMCPayoutCode instead.
        /// </summary>
        private const string DBColAMCStateCode = "sAMCStateCode";
        private const string DBColCCityCode = "sCityCode";
        private const string DBColAMCCITYCode = "sAMCStateCode";
        private const string DBColTaxStatusCode = "sTaxStatusCode";
        private const string DBColAMCTaxStatusCode = "sAMCStateCode";
        private const string DBColOccupationCode = "sOccupationCode";
        private const string DBColAMCOccupationCode = "sAMCStateCode";
        /// <summary>
        /// Payout rows keep the bank code under this column name.
        /// </summary>
        private const string DBColBankCode = "sBankId";
        private const string DBColAMCPayoutCode = "sAMCPayoutCode";
        /// <summary>
        /// Every staged row gets the submitting user in this column. The stored procedures receive
        /// the same value as a parameter, which ties the staged rows to that user.
        /// </summary>
        private const string DBColEnteredBy = "sEnteredBy";
        private const string DBErrorMessage = "sErrorMsg";

        //CSV Columns
        private const string CSVColRTAAMCCODE = "AMC Code";
        /// <summary>
        /// Header names the uploaded file must contain for its import type. Rows are read by
        /// DataRow lookups on these names, which DataTable matches regardless of case. If the
        /// header lacks one of them, the lookup throws ArgumentException.
        /// </summary>
        private const string CSVColSTATECODE = "State Code";
        private const string CSVColSTATENAME = "State Name";
        private const string CSVColAMCSTATECODE = "AMC State Code";
        private const string CSVColCITYCODE = "City code";
        private const string CSVColCITYNAME = "City";
        private const string CSVColAMCCITYCODE = "AMC City code";
        private const string CSVColTAXSTATUSCODE = "Tax code";
        private const string CSVColTAXSTATUSNAME = "Tax status";
        private const string CSVColAMCTAXSTATUSCODE = "AMC tax code";
        private const string CSVColOCCUPATIONCODE = "Occupation code";
        private const string CSVColOCCUPATIONNAME = "Occupation";
        private const string CSVColAMCOCCUPATIONCODE = "AMC Occupation code";
        private const string CSVColBANKCODE = "Bank Code";
        private const string CSVColBANKNAME = "Bank Name";
        private const string CSVColAMCPAYOUTCODE = "AMC Payout code";

        /// <summary>
        /// Stores the connection string on the instance; the static upload methods do not read it.
        /// </summary>
        public UploadMapping(string strConnString)
        {
            strConnection = strConnString;
        }

        /// <summary>
        /// Entry point. It reads the file, dispatches on strImportType (STATEUPLOAD,
        /// LOCATIONUPLOAD, TAXSUPLOAD, OCCUPATIONUPLOAD or PAYOUTUPLOAD, compared
        /// case-sensitively), logs every failure to strErrorLogFileName and returns counts plus a
        /// DataSet. An unrecognised type still reads the file but stages nothing.
        /// </summary>
        public static GenericBL.GenericResponse SaveUploadedData(string filepath, string strImportType, string sEnteredBy, string strErrorLogFileName, string strConnectionString)
        {
            // Gets one string column per header field. Data rows are stored into these columns by
            // position.
            DataTable myData = new DataTable("Details");
            DataTable dtMetric = new DataTable();
            string strInput = string.Empty;
            string[] strArr = null;
            // Counts every line after the header, blank ones included. A blank line therefore
            // raises TotalRecords and, because it can never fail, also the success count. For
            // example, a header, three data lines and one blank line give a count of 4.
            int count = 0;
            // True only until the first line is read, so that line is taken as the header even
            // when it is blank. A blank first line leaves the table with no columns.
            bool boolcol = true;
            using (FileStream file = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (StreamReader reader = new StreamReader(file))
            {
                while ((strInput = reader.ReadLine()) != null)
                {
                    if (boolcol)
                    {
                        if (strInput.Length > 0)
                        {
                            // The header is split on every comma with no quote handling, so a
                            // header name cannot contain a comma. Duplicate names make Columns.Add
                            // throw DuplicateNameException.
                            strArr = strInput.Split(',');
                            for (int j = 0; j < strArr.Length; j++)
                            {
                                myData.Columns.Add(new DataColumn(strArr[j], typeof(string)));
                            }
                        }
                        boolcol = false;
                    }
                    else
                    {

                        if (strInput.Length > 0)
                        {
                            // Data lines are split by GenericMethods.SplitCsv rather than the
                            // plain split used for the header.
                            strArr = GenericBL.GenericMethods.SplitCsv(strInput);
                            DataRow dr = myData.NewRow();
                            // Fields are copied by position. A line with more fields than header
                            // columns makes dr[i] throw. A shorter line leaves the trailing
                            // columns as DBNull, which the validators read as empty strings
                            // through ToString.
                            for (int i = 0; i < strArr.Length; i++)
                            {
                                dr[i] = strArr[i];
                            }
                            myData.Rows.Add(dr);
                        }
                        // Incremented after the length check, so blank data lines are counted even
                        // though no row is added for them.
                        count++;
                    }
                }
                reader.Close();
                reader.Dispose();
                file.Close(); file.Dispose();
            }
            // Starts as an empty DataSet, so an unmatched import type leaves a result that is not
            // null but has no tables. Every upload method also returns a DataSet that is not null.
            DataSet dsResult = new DataSet(); GenericBL.GenericResponse objResult = new GenericBL.GenericResponse();
            StringBuilder strIds = new StringBuilder(string.Empty);


            Database dbWebAdmin = DatabaseFactory.CreateDatabase(strConnectionString, true);
            // Passed to the upload method. ValidateDetails appends one row here for each locally
            // rejected line, using the column names added in the branch for the chosen type.
            DataTable dtUploadResult = new DataTable();


            string strZipFileName = sEnteredBy + "_" + DateTime.Now.ToString("ddMMyyyyHHmmss");

            // Each branch first gives the reject table the code column name that ValidateDetails
            // writes for this type, then runs the matching upload.
            if (strImportType.Equals("STATEUPLOAD"))
            {
                dtUploadResult.Columns.Add(new DataColumn("StateCode", typeof(string)));
                dtUploadResult.Columns.Add(new DataColumn("MappingCode", typeof(string)));
                dtUploadResult.Columns.Add(new DataColumn("ErrorMessage", typeof(string)));

                dsResult = UploadAMCStateMapping(strConnectionString, myData, dtUploadResult, strImportType, sEnteredBy);
            }
            else if (strImportType.Equals("LOCATIONUPLOAD"))
            {
                // ValidateDetails writes to "CityCode". DataTable resolves that to this "Citycode"
                // column because column lookup ignores case when no other column differs only by
                // case.
                dtUploadResult.Columns.Add(new DataColumn("Citycode", typeof(string)));
                dtUploadResult.Columns.Add(new DataColumn("MappingCode", typeof(string)));
                dtUploadResult.Columns.Add(new DataColumn("ErrorMessage", typeof(string)));

                dsResult = UploadAMCLocationMapping(strConnectionString, myData, dtUploadResult, strImportType, sEnteredBy);
            }
            else if (strImportType.Equals("TAXSUPLOAD"))
            {
                dtUploadResult.Columns.Add(new DataColumn("TaxCode", typeof(string)));
                dtUploadResult.Columns.Add(new DataColumn("MappingCode", typeof(string)));
                dtUploadResult.Columns.Add(new DataColumn("ErrorMessage", typeof(string)));

                dsResult = UploadAMCTaxStatusMapping(strConnectionString, myData, dtUploadResult, strImportType, sEnteredBy);
            }
            else if (strImportType.Equals("OCCUPATIONUPLOAD"))
            {
                dtUploadResult.Columns.Add(new DataColumn("OccupationCode", typeof(string)));
                dtUploadResult.Columns.Add(new DataColumn("MappingCode", typeof(string)));
                dtUploadResult.Columns.Add(new DataColumn("ErrorMessage", typeof(string)));

                dsResult = UploadAMCOccupationMapping(strConnectionString, myData, dtUploadResult, strImportType, sEnteredBy);
            }

            else if (strImportType.Equals("PAYOUTUPLOAD"))
            {
                dtUploadResult.Columns.Add(new DataColumn("BankCode", typeof(string)));
                dtUploadResult.Columns.Add(new DataColumn("MappingCode", typeof(string)));
                dtUploadResult.Columns.Add(new DataColumn("ErrorMessage", typeof(string)));

                dsResult = UploadAMCPayoutMapping(strConnectionString, myData, dtUploadResult, strImportType, sEnteredBy);
            }

            // Database path: the procedures ran and returned at least one table. The reject table
            // is appended after the procedure's tables, so with two procedure tables it becomes
            // Tables[2].
            if (dsResult != null && dsResult.Tables.Count > 0)
            {
                dsResult.Tables.Add(dtUploadResult);
                DataTable Dt = new DataTable();
                int InsertedRecords = 0;
                int ErrorRecords = 0;

                // The first procedure table is read as a single summary row with InsertedRecords,
                // ModifiedRecords and ErrorRecords. Inserted plus modified rows count as successes
                // at this point.
                if (dsResult.Tables[0].Rows.Count > 0)
                {
                    InsertedRecords = Convert.ToInt32(dsResult.Tables[0].Rows[0]["InsertedRecords"]) + Convert.ToInt32(dsResult.Tables[0].Rows[0]["ModifiedRecords"]);
                    ErrorRecords = Convert.ToInt32(dsResult.Tables[0].Rows[0]["ErrorRecords"]);
                    objResult.SucessRecords = InsertedRecords;
                    objResult.FailedRecords = ErrorRecords;
                }
                GenericBL .GenericResponse newres  = new GenericBL.GenericResponse(); 
                if (dsResult.Tables.Count > 0)
                {
                    DataTable dtErrorResult = new DataTable();
                    // The second procedure table holds the errors found on the server. Each row is
                    // logged as its first three columns joined by " - ".
                    dtErrorResult = dsResult.Tables[1];
                    if (dtErrorResult.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtErrorResult.Rows)
                        {
                            GenericBL.ErrorLog.WriteUploadFileLog(strErrorLogFileName, dr[0].ToString() + " - " + dr[1].ToString() + " - " + dr[2].ToString());
                        }
                    }
                    // Locally rejected rows are logged in the same three-part format: code,
                    // mapping code and message.
                    if (dtUploadResult.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtUploadResult.Rows)
                        {
                            GenericBL.ErrorLog.WriteUploadFileLog(strErrorLogFileName, dr[0].ToString() + " - " + dr[1].ToString() + " - " + dr[2].ToString());
                        }
                    }

                    // Failures combine server errors and local rejects. Example: 10 data lines, 2
                    // rejected locally, and the procedure reports 5 inserted, 1 modified and 2
                    // errors. FailedRecords is then 2 + 2 = 4.
                    objResult.FailedRecords = ErrorRecords + dtUploadResult.Rows.Count;
                    objResult.ResponseStatus = false;
                }

                // The final status depends only on whether any failure was counted, and replaces
                // the false set just above.
                if (objResult.FailedRecords > 0)
                {
                    objResult.ResponseStatus = false;

                }
                else
                {
                    objResult.ResponseStatus = true;
                }
            }

            // This path covers the case where no database result came back: every row failed
            // validation so nothing was staged, or the procedure returned no result set.
            // Only the locally rejected rows are then reported.
            if ((dsResult == null || dsResult.Tables.Count == 0) && (dtUploadResult.Rows.Count > 0))
            {
                // Here the reject table becomes the only table in the returned DataSet, and
                // FailedRecords equals its row count.
                dsResult.Tables.Add(dtUploadResult);
                objResult.FailedRecords = dtUploadResult.Rows.Count;
                if (dtUploadResult.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtUploadResult.Rows)
                    {
                        GenericBL.ErrorLog.WriteUploadFileLog(strErrorLogFileName, dr[0].ToString() + " - " + dr[1].ToString() + " - " + dr[2].ToString());
                    }
                }
                if (objResult.FailedRecords > 0)
                {
                    objResult.ResponseStatus = false;

                }
                else
                {
                    objResult.ResponseStatus = true;
                }
            }
            // Success is derived from the line count rather than from the procedure's inserted and
            // modified figures. Continuing the example above, 10 - 4 gives 6 successes, which
            // agrees with 5 + 1.
            objResult.TotalRecords = count;
            objResult.SucessRecords = (objResult.TotalRecords - objResult.FailedRecords);
            objResult.ResponseDataset = dsResult;
            return objResult;
        }
        /// <summary>
        /// Stages valid payout rows into dbo.tbl_MFBulkAMCPayoutWiseMapping, runs
        /// stp_MFUploadPayoutWiseMapping for the user, then fills the result from
        /// stp_MFGetAMCUploadErrorLogs with flag 'P'. If no row passes validation it returns an
        /// empty DataSet, and the caller sees no tables.
        /// </summary>
        private static DataSet UploadAMCPayoutMapping(string strWAConnection, DataTable dtDetails, DataTable dtUploadResult, string strUploadIdentifier, string strEnteredBy)
        {
            DataSet resultData = new DataSet();
            DataTable dtTemp = new DataTable();
            DataRow drTemp = null;
            DataRow drUploadDetails = null;

            // Column order matters because the bulk copy below maps by ordinal: AMC code is 0,
            // bank code 1, entered-by 2 and payout code 3.
            dtTemp.Columns.Add(new DataColumn(DBColAMCCode, typeof(string)));
            dtTemp.Columns.Add(new DataColumn(DBColBankCode, typeof(string)));
            dtTemp.Columns.Add(new DataColumn(DBColEnteredBy, typeof(string)));
            dtTemp.Columns.Add(new DataColumn(DBColAMCPayoutCode, typeof(string)));

            int iCount = dtDetails.Rows.Count;

            for (int iRow = 0; iRow < iCount; iRow++)
            {
                drUploadDetails = dtDetails.Rows[iRow];

                // ValidateDetails records invalid rows in dtUploadResult, and they are left out of
                // the staging table.
                bool bValidOrNot = ValidateDetails(strEnteredBy, drUploadDetails, strUploadIdentifier, dtUploadResult);

                if (bValidOrNot)
                {
                    drTemp = dtTemp.NewRow();

                    drTemp[DBColAMCCode] = drUploadDetails[CSVColRTAAMCCODE];
                    drTemp[DBColBankCode] = drUploadDetails[CSVColBANKCODE];
                    drTemp[DBColAMCPayoutCode] = drUploadDetails[CSVColAMCPAYOUTCODE];
                    drTemp[DBColEnteredBy] = strEnteredBy;
                    dtTemp.Rows.Add(drTemp);
                }
            }

            // If no row is valid, the database is not contacted at all.
            if (dtTemp.Rows.Count > 0)
            {
                SqlBulkCopy sqlbulk = new SqlBulkCopy(strWAConnection);
                sqlbulk.DestinationTableName = "dbo.tbl_MFBulkAMCPayoutWiseMapping";
                // Source-to-destination ordinals: AMC code goes to column 1, bank code to 2,
                // payout code to 3 and entered-by to 4. Destination column 0 gets no value from
                // this copy.
                sqlbulk.ColumnMappings.Add(0, 1);
                sqlbulk.ColumnMappings.Add(1, 2);
                sqlbulk.ColumnMappings.Add(2, 4);
                sqlbulk.ColumnMappings.Add(3, 3);
                // A timeout of 0 removes the time limit. Rows are sent in batches of 5000, so
                // 12,000 rows go to the server as three batches.
                sqlbulk.BulkCopyTimeout = 0;
                sqlbulk.BatchSize = 5000;
                // The bulk copy uses its own connection built from the string and finishes before
                // the procedure connection below is opened. That order lets the procedure see the
                // staged rows.
                sqlbulk.WriteToServer(dtTemp);
                sqlbulk.Close();

                SqlConnection sqlCon = null;
                SqlDataAdapter sqlAdapter = null;
                try
                {
                    string strSql = "Exec stp_MFUploadPayoutWiseMapping @sEnteredBy";

                    sqlCon = new SqlConnection(strWAConnection);
                    sqlCon.Open();

                    SqlCommand cmd = new SqlCommand(strSql, sqlCon);
                    cmd.CommandTimeout = 0;
                    // A null user is sent as an empty string, so the parameter always carries a
                    // value.
                    cmd.Parameters.AddWithValue("@sEnteredBy", strEnteredBy ?? string.Empty);
                    cmd.ExecuteNonQuery();

                    // The error-log query reuses this command and its @sEnteredBy parameter. The
                    // one-letter flag selects this mapping type.
                    strSql = "Exec stp_MFGetAMCUploadErrorLogs @sEnteredBy ,'P'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = strSql;

                    sqlAdapter = new SqlDataAdapter(cmd);
                    // Fill adds one table per result set. SaveUploadedData reads Tables[0] as the
                    // summary row and Tables[1] as the error rows.
                    sqlAdapter.Fill(resultData);
                }
                catch (Exception ex)
                {
                    GenericBL.ErrorLog.WriteLog("UploadMapping.cs", "UploadTaxStatusMaster", GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    // The exception is logged and rethrown, so SaveUploadedData produces no
                    // response for this upload.
                    throw;
                }
                finally
                {
                    if (sqlAdapter != null)
                        sqlAdapter.Dispose();
                    // The adapter is disposed first. The connection is closed and disposed only if
                    // it is still open.
                    if (sqlCon != null && sqlCon.State != ConnectionState.Closed)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return resultData;
        }

        /// <summary>
        /// Same flow as the payout upload, for occupation mappings. It validates each row,
        /// bulk-copies the valid ones into dbo.tbl_MFBulkAMCOccupationWiseMapping, runs
        /// stp_MFUploadAMCOccupationWiseMapping and reads errors with flag 'O'.
        /// </summary>
        private static DataSet UploadAMCOccupationMapping(string strWAConnection, DataTable dtDetails, DataTable dtUploadResult, string strUploadIdentifier, string strEnteredBy)
        {
            DataSet resultData = new DataSet();
            DataTable dtTemp = new DataTable();
            DataRow drTemp = null;
            DataRow drUploadDetails = null;

            dtTemp.Columns.Add(new DataColumn(DBColAMCCode, typeof(string)));
            dtTemp.Columns.Add(new DataColumn(DBColOccupationCode, typeof(string)));
            dtTemp.Columns.Add(new DataColumn(DBColEnteredBy, typeof(string)));
            // The AMC occupation code goes in the shared sAMCStateCode column at ordinal 3.
            dtTemp.Columns.Add(new DataColumn("sAMCStateCode", typeof(string))); 

            int iCount = dtDetails.Rows.Count;

            for (int iRow = 0; iRow < iCount; iRow++)
            {
                drUploadDetails = dtDetails.Rows[iRow];

                bool bValidOrNot = ValidateDetails(strEnteredBy, drUploadDetails, strUploadIdentifier, dtUploadResult);

                if (bValidOrNot)
                {
                    drTemp = dtTemp.NewRow();

                    drTemp[DBColAMCCode] = drUploadDetails[CSVColRTAAMCCODE];
                    drTemp[DBColOccupationCode] = drUploadDetails[CSVColOCCUPATIONCODE];
                    drTemp["sAMCStateCode"] = drUploadDetails[CSVColAMCOCCUPATIONCODE];
                    drTemp[DBColEnteredBy] = strEnteredBy;
                    dtTemp.Rows.Add(drTemp);
                }
            }

            if (dtTemp.Rows.Count > 0)
            {

                SqlBulkCopy sqlbulk = new SqlBulkCopy(strWAConnection);
                sqlbulk.DestinationTableName = "dbo.tbl_MFBulkAMCOccupationWiseMapping";
                // Same ordinal layout as the other uploads: 0 to 1, 1 to 2, 3 to 3, and entered-by
                // at 2 goes to 4.
                sqlbulk.ColumnMappings.Add(0, 1);
                sqlbulk.ColumnMappings.Add(1, 2);  
                sqlbulk.ColumnMappings.Add(2, 4);
                sqlbulk.ColumnMappings.Add(3, 3);
                sqlbulk.BulkCopyTimeout = 0;
                sqlbulk.BatchSize = 5000;
                sqlbulk.WriteToServer(dtTemp);
                sqlbulk.Close();


                SqlConnection sqlCon = null;
                SqlDataAdapter sqlAdapter = null;
                try
                {
                    string strSql = "Exec stp_MFUploadAMCOccupationWiseMapping @sEnteredBy";

                    sqlCon = new SqlConnection(strWAConnection);
                    sqlCon.Open();

                    SqlCommand cmd = new SqlCommand(strSql, sqlCon);
                    cmd.CommandTimeout = 0;
                    cmd.Parameters.AddWithValue("@sEnteredBy", strEnteredBy ?? string.Empty);
                    // The procedure runs against the rows just bulk-copied, and only then are its
                    // error logs read back on the same connection.
                    cmd.ExecuteNonQuery();


                    // Flag 'O' requests the occupation upload's error rows for this user.
                    strSql = "Exec stp_MFGetAMCUploadErrorLogs @sEnteredBy ,'O'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = strSql;

                    sqlAdapter = new SqlDataAdapter(cmd);
                    sqlAdapter.Fill(resultData);
                }
                catch (Exception ex)
                {
                    GenericBL.ErrorLog.WriteLog("Upload.cs", "UploadTaxStatusMaster", GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    throw;
                }
                finally
                {
                    if (sqlAdapter != null)
                        sqlAdapter.Dispose();

                    if (sqlCon != null && sqlCon.State != ConnectionState.Closed)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return resultData;
        }

        /// <summary>
        /// Tax status version of the same flow. It stages into
        /// dbo.tbl_MFBulkAMTaxStatusWiseMapping, runs stp_MFUploadAMCTaxStatusWiseMapping and reads
        /// errors with flag 'T'.
        /// </summary>
        private static DataSet UploadAMCTaxStatusMapping(string strWAConnection, DataTable dtDetails, DataTable dtUploadResult, string strUploadIdentifier, string strEnteredBy)
        {
            DataSet resultData = new DataSet();
            DataTable dtTemp = new DataTable();
            DataRow drTemp = null;
            DataRow drUploadDetails = null;

            dtTemp.Columns.Add(new DataColumn(DBColAMCCode, typeof(string)));
            dtTemp.Columns.Add(new DataColumn(DBColTaxStatusCode, typeof(string)));
            dtTemp.Columns.Add(new DataColumn(DBColEnteredBy, typeof(string)));
            dtTemp.Columns.Add(new DataColumn("sAMCStateCode", typeof(string))); 

            int iCount = dtDetails.Rows.Count;

            for (int iRow = 0; iRow < iCount; iRow++)
            {
                drUploadDetails = dtDetails.Rows[iRow];

                bool bValidOrNot = ValidateDetails(strEnteredBy, drUploadDetails, strUploadIdentifier, dtUploadResult);

                if (bValidOrNot)
                {
                    drTemp = dtTemp.NewRow();

                    drTemp[DBColAMCCode] = drUploadDetails[CSVColRTAAMCCODE];
                    drTemp[DBColTaxStatusCode] = drUploadDetails[CSVColTAXSTATUSCODE];
                    // The AMC tax code is stored under the shared sAMCStateCode column, which the
                    // bulk copy sends to destination column 3.
                    drTemp["sAMCStateCode"] = drUploadDetails[CSVColAMCTAXSTATUSCODE];
                    drTemp[DBColEnteredBy] = strEnteredBy;
                    dtTemp.Rows.Add(drTemp);
                }
            }

            if (dtTemp.Rows.Count > 0)
            {

                SqlBulkCopy sqlbulk = new SqlBulkCopy(strWAConnection);
                sqlbulk.DestinationTableName = "dbo.tbl_MFBulkAMTaxStatusWiseMapping";
                sqlbulk.ColumnMappings.Add(0, 1);
                sqlbulk.ColumnMappings.Add(1, 2); 
                sqlbulk.ColumnMappings.Add(2, 4);
                sqlbulk.ColumnMappings.Add(3, 3);
                sqlbulk.BulkCopyTimeout = 0;
                sqlbulk.BatchSize = 5000;
                sqlbulk.WriteToServer(dtTemp);
                sqlbulk.Close();


                SqlConnection sqlCon = null;
                SqlDataAdapter sqlAdapter = null;
                try
                {
                    string strSql = "Exec stp_MFUploadAMCTaxStatusWiseMapping @sEnteredBy";

                    sqlCon = new SqlConnection(strWAConnection);
                    sqlCon.Open();

                    SqlCommand cmd = new SqlCommand(strSql, sqlCon);
                    cmd.CommandTimeout = 0;
                    cmd.Parameters.AddWithValue("@sEnteredBy", strEnteredBy ?? string.Empty);
                    cmd.ExecuteNonQuery();


                    // Flag 'T' requests the tax status upload's error rows.
                    strSql = "Exec stp_MFGetAMCUploadErrorLogs @sEnteredBy ,'T'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = strSql;

                    sqlAdapter = new SqlDataAdapter(cmd);
                    sqlAdapter.Fill(resultData);
                }
                catch (Exception ex)
                {
                    GenericBL.ErrorLog.WriteLog("Upload.cs", "UploadTaxStatusMaster", GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    throw;
                }
                finally
                {
                    if (sqlAdapter != null)
                        sqlAdapter.Dispose();

                    if (sqlCon != null && sqlCon.State != ConnectionState.Closed)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return resultData;
        }

        /// <summary>
        /// City version of the same flow. It stages into dbo.tbl_MFBulkAMCCityWiseMapping, runs
        /// stp_MFUploadAMCCityWiseMapping and reads errors with flag 'C'.
        /// </summary>
        private static DataSet UploadAMCLocationMapping(string strWAConnection, DataTable dtDetails, DataTable dtUploadResult, string strUploadIdentifier, string strEnteredBy)
        {
            DataSet resultData = new DataSet();
            DataTable dtTemp = new DataTable();
            DataRow drTemp = null;
            DataRow drUploadDetails = null;

            dtTemp.Columns.Add(new DataColumn(DBColAMCCode, typeof(string)));
            dtTemp.Columns.Add(new DataColumn(DBColCCityCode, typeof(string)));
            dtTemp.Columns.Add(new DataColumn(DBColEnteredBy, typeof(string)));
            dtTemp.Columns.Add(new DataColumn("sAMCStateCode", typeof(string))); 

            int iCount = dtDetails.Rows.Count;

            for (int iRow = 0; iRow < iCount; iRow++)
            {
                drUploadDetails = dtDetails.Rows[iRow];

                bool bValidOrNot = ValidateDetails(strEnteredBy, drUploadDetails, strUploadIdentifier, dtUploadResult);

                if (bValidOrNot)
                {
                    drTemp = dtTemp.NewRow();

                    drTemp[DBColAMCCode] = drUploadDetails[CSVColRTAAMCCODE];
                    drTemp[DBColCCityCode] = drUploadDetails[CSVColCITYCODE];
                    // The AMC city code is stored under the shared sAMCStateCode column at ordinal
                    // 3.
                    drTemp["sAMCStateCode"] = drUploadDetails[CSVColAMCCITYCODE];
                    drTemp[DBColEnteredBy] = strEnteredBy;
                    dtTemp.Rows.Add(drTemp);
                }
            }

            if (dtTemp.Rows.Count > 0)
            {

                SqlBulkCopy sqlbulk = new SqlBulkCopy(strWAConnection);
                sqlbulk.DestinationTableName = "dbo.tbl_MFBulkAMCCityWiseMapping";
                sqlbulk.ColumnMappings.Add(0, 1);
                sqlbulk.ColumnMappings.Add(1, 2); 
                sqlbulk.ColumnMappings.Add(2, 4);
                sqlbulk.ColumnMappings.Add(3, 3);
                sqlbulk.BulkCopyTimeout = 0;
                sqlbulk.BatchSize = 5000;
                sqlbulk.WriteToServer(dtTemp);
                sqlbulk.Close();

                SqlConnection sqlCon = null;
                SqlDataAdapter sqlAdapter = null;
                try
                {
                    string strSql = "Exec stp_MFUploadAMCCityWiseMapping @sEnteredBy";

                    sqlCon = new SqlConnection(strWAConnection);
                    sqlCon.Open();

                    SqlCommand cmd = new SqlCommand(strSql, sqlCon);
                    cmd.CommandTimeout = 0;
                    cmd.Parameters.AddWithValue("@sEnteredBy", strEnteredBy ?? string.Empty);
                    cmd.ExecuteNonQuery();


                    // Flag 'C' requests the city upload's error rows.
                    strSql = "Exec stp_MFGetAMCUploadErrorLogs @sEnteredBy ,'C'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = strSql;

                    sqlAdapter = new SqlDataAdapter(cmd);
                    sqlAdapter.Fill(resultData);
                }
                catch (Exception ex)
                {
                    GenericBL.ErrorLog.WriteLog("Upload.cs", "UploadTaxStatusMaster", GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    throw;
                }
                finally
                {
                    if (sqlAdapter != null)
                        sqlAdapter.Dispose();

                    if (sqlCon != null && sqlCon.State != ConnectionState.Closed)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return resultData;
        }

        /// <summary>
        /// State version of the same flow. It stages into dbo.tbl_MFBulkAMCStateWiseMapping, runs
        /// stp_MFUploadAMCStateWiseMapping and reads errors with flag 'S'.
        /// </summary>
        private static DataSet UploadAMCStateMapping(string strWAConnection, DataTable dtDetails, DataTable dtUploadResult, string strUploadIdentifier, string strEnteredBy)
        {
            DataSet resultData = new DataSet();
            DataTable dtTemp = new DataTable();
            DataRow drTemp = null;
            DataRow drUploadDetails = null;

            dtTemp.Columns.Add(new DataColumn(DBColAMCCode, typeof(string)));
            dtTemp.Columns.Add(new DataColumn(DBColSStateCode, typeof(string)));
            dtTemp.Columns.Add(new DataColumn(DBColEnteredBy, typeof(string)));
            dtTemp.Columns.Add(new DataColumn("sAMCStateCode", typeof(string))); 

            int iCount = dtDetails.Rows.Count;

            for (int iRow = 0; iRow < iCount; iRow++)
            {
                drUploadDetails = dtDetails.Rows[iRow];

                bool bValidOrNot = ValidateDetails(strEnteredBy, drUploadDetails, strUploadIdentifier, dtUploadResult);

                if (bValidOrNot)
                {
                    drTemp = dtTemp.NewRow();

                    drTemp[DBColAMCCode] = drUploadDetails[CSVColRTAAMCCODE];
                    drTemp[DBColSStateCode] = drUploadDetails[CSVColSTATECODE];
                    // The AMC state code goes at ordinal 3, which the bulk copy sends to
                    // destination column 3.
                    drTemp["sAMCStateCode"] = drUploadDetails[CSVColAMCSTATECODE];
                    drTemp[DBColEnteredBy] = strEnteredBy;
                    dtTemp.Rows.Add(drTemp);
                }
            }

            if (dtTemp.Rows.Count > 0)
            {

                SqlBulkCopy sqlbulk = new SqlBulkCopy(strWAConnection);
                sqlbulk.DestinationTableName = "dbo.tbl_MFBulkAMCStateWiseMapping";
                sqlbulk.ColumnMappings.Add(0, 1);
                sqlbulk.ColumnMappings.Add(1, 2);
                sqlbulk.ColumnMappings.Add(2, 4);
                sqlbulk.ColumnMappings.Add(3, 3);
                sqlbulk.BulkCopyTimeout = 0;
                sqlbulk.BatchSize = 5000;
                sqlbulk.WriteToServer(dtTemp);
                sqlbulk.Close();


                SqlConnection sqlCon = null;
                SqlDataAdapter sqlAdapter = null;
                try
                {
                    string strSql = "Exec stp_MFUploadAMCStateWiseMapping @sEnteredBy";

                    sqlCon = new SqlConnection(strWAConnection);
                    sqlCon.Open();

                    SqlCommand cmd = new SqlCommand(strSql, sqlCon);
                    cmd.CommandTimeout = 0;
                    cmd.Parameters.AddWithValue("@sEnteredBy", strEnteredBy ?? string.Empty);
                    cmd.ExecuteNonQuery();


                    // Flag 'S' requests the state upload's error rows.
                    strSql = "Exec stp_MFGetAMCUploadErrorLogs @sEnteredBy ,'S'";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = strSql;

                    sqlAdapter = new SqlDataAdapter(cmd);
                    sqlAdapter.Fill(resultData);
                }
                catch (Exception ex)
                {
                    GenericBL.ErrorLog.WriteLog("Upload.cs", "UploadTaxStatusMaster", GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                    throw;
                }
                finally
                {
                    if (sqlAdapter != null)
                        sqlAdapter.Dispose();

                    if (sqlCon != null && sqlCon.State != ConnectionState.Closed)
                    {
                        sqlCon.Close();
                        sqlCon.Dispose();
                    }
                }
            }

            return resultData;
        }

        /// <summary>
        /// Runs the validator that matches strUploadType. If that validator returns any message, it
        /// appends one reject row and returns false. The type strings differ, so at most one branch
        /// runs, and an unknown type returns true without any checks.
        /// </summary>
        private static bool ValidateDetails(string strEnteredBy, DataRow drUploadDetails, string strUploadType, DataTable dtUploadResult)
        {
            bool bValidate = true;
            string strErrorMsg = string.Empty;

            string strStateName = string.Empty;

            StringBuilder strParams = new StringBuilder(string.Empty);

            DataTable dtConnection = new DataTable();
            if (strUploadType.Equals("STATEUPLOAD".ToString()))
            {
                strErrorMsg = ValidateAMCStateMapping(strEnteredBy, drUploadDetails);

                // Every message a validator builds ends in " | ", so any real error passes this
                // test, while an empty result means the row is valid.
                if (strErrorMsg.Trim().Length != 0)
                {
                    bValidate = false;
                    // The reject row takes columns 0 and 2 of the uploaded row by position, not by
                    // header name, so the reported codes depend on the file's column order. It is
                    // written by column name, so dtUploadResult must already have the "StateCode"
                    // column added for this type.
                    DataRow drErrorResult = dtUploadResult.NewRow();
                    drErrorResult["StateCode"] = drUploadDetails[0];
                    drErrorResult["MappingCode"] = drUploadDetails[2];
                    drErrorResult["ErrorMessage"] = strErrorMsg;

                    dtUploadResult.Rows.Add(drErrorResult);
                }
            }
            if (strUploadType.Equals("LOCATIONUPLOAD".ToString()))
            {
                strErrorMsg = ValidateAMCCityMapping(strEnteredBy, drUploadDetails);

                if (strErrorMsg.Trim().Length != 0)
                {
                    bValidate = false;
                    DataRow drErrorResult = dtUploadResult.NewRow();
                    // Written by name, so the table must have the city code column that
                    // SaveUploadedData added for LOCATIONUPLOAD.
                    drErrorResult["CityCode"] = drUploadDetails[0];
                    drErrorResult["MappingCode"] = drUploadDetails[2];
                    drErrorResult["ErrorMessage"] = strErrorMsg;

                    dtUploadResult.Rows.Add(drErrorResult);
                }
            }

            if (strUploadType.Equals("TAXSUPLOAD".ToString()))
            {
                strErrorMsg = ValidateAMCTaxStatusMapping(strEnteredBy, drUploadDetails);

                if (strErrorMsg.Trim().Length != 0)
                {
                    bValidate = false;
                    DataRow drErrorResult = dtUploadResult.NewRow();
                    // Needs the "TaxCode" column that SaveUploadedData added for TAXSUPLOAD.
                    drErrorResult["TaxCode"] = drUploadDetails[0];
                    drErrorResult["MappingCode"] = drUploadDetails[2];
                    drErrorResult["ErrorMessage"] = strErrorMsg;

                    dtUploadResult.Rows.Add(drErrorResult);
                }
            }

            if (strUploadType.Equals("OCCUPATIONUPLOAD".ToString()))
            {
                strErrorMsg = ValidateAMCOccupationMapping(strEnteredBy, drUploadDetails);
                if (strErrorMsg.Trim().Length != 0)
                {
                    bValidate = false;
                    DataRow drErrorResult = dtUploadResult.NewRow();
                    // Needs the "OccupationCode" column that SaveUploadedData added for
                    // OCCUPATIONUPLOAD.
                    drErrorResult["OccupationCode"] = drUploadDetails[0];
                    drErrorResult["MappingCode"] = drUploadDetails[2];
                    drErrorResult["ErrorMessage"] = strErrorMsg;

                    dtUploadResult.Rows.Add(drErrorResult);
                }
            }

            if (strUploadType.Equals("PAYOUTUPLOAD".ToString()))
            {
                strErrorMsg = ValidateAMCPayoutMapping(strEnteredBy, drUploadDetails);
                if (strErrorMsg.Trim().Length != 0)
                {
                    bValidate = false;
                    DataRow drErrorResult = dtUploadResult.NewRow();
                    // Needs the "BankCode" column that SaveUploadedData added for PAYOUTUPLOAD.
                    drErrorResult["BankCode"] = drUploadDetails[0];
                    drErrorResult["MappingCode"] = drUploadDetails[2];
                    drErrorResult["ErrorMessage"] = strErrorMsg;

                    dtUploadResult.Rows.Add(drErrorResult);
                }
            }
            return bValidate;
        }

        /// <summary>
        /// Gathers every payout error for the row into one string, each ending in " | "; an empty
        /// string means the row is valid. Example: an empty AMC code with a 25-character bank code
        /// gives the WAMF101 text and " | ", then "Bank Code cannot be of more than 20 characters |
        /// ".
        /// </summary>
        private static string ValidateAMCPayoutMapping(string sEnteredBy, DataRow drUploadDetails)
        {
            StringBuilder strErrorMessage = new System.Text.StringBuilder(string.Empty);

            string strTransType = drUploadDetails[CSVColRTAAMCCODE].ToString();
            string strPayout = drUploadDetails[CSVColBANKCODE].ToString();
            string strAMCTransCode = drUploadDetails[CSVColAMCPAYOUTCODE].ToString();

            string strValidateRTA = ValdiateAMCCode(strTransType);

            if (strValidateRTA.Length != 0)
            {
                strErrorMessage.Append(strValidateRTA);
            }

            // The bank code must be 1 to 20 characters long.
            if (strPayout.Length == 0)
            {
                strErrorMessage.Append("Bank Code is not provided" + " | ");
            }
            else if (strPayout.Length > 20)
            {
                strErrorMessage.Append("Bank Code cannot be of more than " + 20 + " characters" + " | ");
            }

            // A false result from ContainSpecialCharacters with "N" counts as a character failure.
            // The 7-character limit is checked only when the characters pass, so this field adds
            // at most one message.
            if (!MFCommonMethods.ContainSpecialCharacters(strAMCTransCode, "N"))
            {
                strErrorMessage.Append("AMC Payout code should be alphanumeric characters only "  + " | ");
            }
            else if (strAMCTransCode.Length > 7)
            {
                strErrorMessage.Append("AMC Payout code cannot be of more than " + 7 + " characters" + " | ");
            }


            return strErrorMessage.ToString();
        }

        /// <summary>
        /// Occupation rules: the occupation code must be 1 to 3 characters. The AMC occupation code
        /// must pass the "N" character check and then be at most 2 characters.
        /// </summary>
        private static string ValidateAMCOccupationMapping(string sEnteredBy, DataRow drUploadDetails)
        {
            StringBuilder strErrorMessage = new System.Text.StringBuilder(string.Empty);

            string strTransType = drUploadDetails[CSVColRTAAMCCODE].ToString();
            string strOccupation = drUploadDetails[CSVColOCCUPATIONCODE].ToString();
            string strAMCTransCode = drUploadDetails[CSVColAMCOCCUPATIONCODE].ToString();

            string strValidateRTA = ValdiateAMCCode(strTransType);

            if (strValidateRTA.Length != 0)
            {
                strErrorMessage.Append(strValidateRTA);
            }

            // An empty occupation code gets the "not provided" message; the length limit is tested
            // only when a value is present.
            if (strOccupation.Length == 0)
            {
                strErrorMessage.Append("Occupation code is not provided" + " | ");
            }
            else if (strOccupation.Length > 3)
            {
                strErrorMessage.Append("Occupation code cannot be of more than " + 3 + " characters" + " | ");
            }

            if (!MFCommonMethods.ContainSpecialCharacters(strAMCTransCode, "N"))
            {
                strErrorMessage.Append("AMC Occupation code should be alphanumeric characters only "  + " | ");
            }
            else if (strAMCTransCode.Length > 2)
            {
                strErrorMessage.Append("AMC Occupation code cannot be of more than " + 2 + " characters" + " | ");
            }


            return strErrorMessage.ToString();
        }

        /// <summary>
        /// Tax status rules: the tax code must be 1 to 3 characters. The AMC tax code must pass the
        /// "N" character check and then be at most 2 characters.
        /// </summary>
        private static string ValidateAMCTaxStatusMapping(string sEnteredBy, DataRow drUploadDetails)
        {
            StringBuilder strErrorMessage = new System.Text.StringBuilder(string.Empty);

            string strTransType = drUploadDetails[CSVColRTAAMCCODE].ToString();
            string strTaxStatus = drUploadDetails[CSVColTAXSTATUSCODE].ToString();
            string strAMCTransCode = drUploadDetails[CSVColAMCTAXSTATUSCODE].ToString();

            string strValidateRTA = ValdiateAMCCode(strTransType);

            if (strValidateRTA.Length != 0)
            {
                strErrorMessage.Append(strValidateRTA);
            }

            if (strTaxStatus.Length == 0)
            {
                strErrorMessage.Append("Tax code is not provided" + " | ");
            }
            else if (strTaxStatus.Length > 3)
            {
                strErrorMessage.Append("Tax code cannot be of more than " + 3 + " characters" + " | ");
            }

            // The length limit of 2 is reached only if the character check succeeds, so the two
            // messages for this field never appear together.
            if (!MFCommonMethods.ContainSpecialCharacters(strAMCTransCode, "N"))
            {
                strErrorMessage.Append("AMC tax code should be alphanumeric characters only " + " | ");
            }
            else if (strAMCTransCode.Length > 2)
            {
                strErrorMessage.Append("AMC tax code cannot be of more than " + 2 + " characters" + " | ");
            }


            return strErrorMessage.ToString();
        }

        /// <summary>
        /// State rules: the state code must be 1 to 3 characters. The AMC state code must pass the
        /// "N" character check and then be at most 2 characters.
        /// </summary>
        private static string ValidateAMCStateMapping(string sEnteredBy, DataRow drUploadDetails)
        {

            StringBuilder strErrorMessage = new System.Text.StringBuilder(string.Empty);

            string strTransType = drUploadDetails[CSVColRTAAMCCODE].ToString();
            string strStateCode = drUploadDetails[CSVColSTATECODE].ToString();
            string strAMCTransCode = drUploadDetails[CSVColAMCSTATECODE].ToString();

            string strValidateRTA = ValdiateAMCCode(strTransType);

            if (strValidateRTA.Length != 0)
            {
                strErrorMessage.Append(strValidateRTA);
            }

            if (strStateCode.Length == 0)
            {
                strErrorMessage.Append("State Code is not provided" + " | ");
            }
            else if (strStateCode.Length > 3)
            {
                strErrorMessage.Append("State Code cannot be of more than " + 3 + " characters" + " | ");
            }

            // As in the other validators, a failed character check hides the length check for the
            // AMC code.
            if (!MFCommonMethods.ContainSpecialCharacters(strAMCTransCode, "N"))
            {
                strErrorMessage.Append("AMC State Code should be alphanumeric characters only " + " | ");
            }
            else if (strAMCTransCode.Length > 2)
            {
                strErrorMessage.Append("AMC State Code cannot be of more than " + 2 + " characters" + " | ");
            }


            return strErrorMessage.ToString();
        }

        /// <summary>
        /// City rules: the city code must be 1 to 4 characters. The AMC city code is checked with
        /// IsValidAMCCityCode, whose failure message allows letters, digits and '_', and then it
        /// must be at most 10 characters.
        /// </summary>
        private static string ValidateAMCCityMapping(string sEnteredBy, DataRow drUploadDetails)
        {

            StringBuilder strErrorMessage = new System.Text.StringBuilder(string.Empty);

            string strTransType = drUploadDetails[CSVColRTAAMCCODE].ToString();
            string strCityCode = drUploadDetails[CSVColCITYCODE].ToString();
            string strAMCTransCode = drUploadDetails[CSVColAMCCITYCODE].ToString();

            string strValidateRTA = ValdiateAMCCode(strTransType);

            if (strValidateRTA.Length != 0)
            {
                strErrorMessage.Append(strValidateRTA);
            }

            if (strCityCode.Length == 0)
            {
                strErrorMessage.Append("City code is not provided" + " | ");
            }
            else if (strCityCode.Length > 4)
            {
                strErrorMessage.Append("City code cannot be of more than " + 4 + " characters" + " | ");
            }

            // Unlike the other AMC codes, this one goes through IsValidAMCCityCode rather than
            // ContainSpecialCharacters. A false result is reported as a character failure and
            // skips the length test.
            if (!MFCommonMethods.IsValidAMCCityCode(strAMCTransCode, true))
            {
                strErrorMessage.Append("AMC City code should be alphanumeric & should contain '_' character only "  + " | ");
            }
            else if (strAMCTransCode.Length > 10)
            {
                strErrorMessage.Append("AMC City code cannot be of more than " + 10 + " characters" + " | ");
            }


            return strErrorMessage.ToString();
        }

        /// <summary>
        /// Checks the AMC code shared by all five mapping types and returns message texts looked up
        /// by code through MsgManager, each followed by " | ". An empty code returns only the
        /// WAMF101 text.
        /// </summary>
        private static string ValdiateAMCCode(string strAMCCode)
        {
            StringBuilder strResult = new StringBuilder();

            if (strAMCCode.Length == 0)
                strResult.Append(GenericBL.MsgManager.GetMsgCodeValue("WAMF101") + " | ");
            else
            {
                // The length and character checks are independent. A 20-character code with a
                // disallowed character therefore gets both the WAMF102 and the WAMF103 texts.
                if (strAMCCode.Length > 15)
                    strResult.Append(GenericBL.MsgManager.GetMsgCodeValue("WAMF102") + " | ");

                if (!MFCommonMethods.ContainSpecialCharacters(strAMCCode, "N"))
                    strResult.Append(GenericBL.MsgManager.GetMsgCodeValue("WAMF103") + " | ");


            }
            return strResult.ToString();
        }
    }
}
