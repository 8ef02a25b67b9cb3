/*
 * Imports EUIN-to-client mapping rows from a comma-separated file into the MF database and reports
 * how many succeeded. SaveUploadedData reads the file into a DataTable whose columns come from the
 * header line. EUINClientMapping then checks each row through ValidateDetails and
 * ValidateEUINClientMapping, collecting rejected rows and their messages in a shared result table.
 * Accepted rows are normalized, bulk-copied into a staging table and processed by a stored
 * procedure, whose first returned table lists further failures. Both failure sets are written to
 * the upload log and counted against the total to build a GenericResponse.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.UserBL;
using LORVETRO.GenericBL;
using System.IO;
using LORVETRO.TradingBL;
using LORVETRO.MutualFundBL;

namespace MutualFundBL
{
    class EUINClientMappingUpload : BaseUser
    {
        # region Constants
        /// <summary>
        /// Column names of the staging DataTable built in EUINClientMapping. The bulk copy maps
        /// these by position, so the order they are added in matters more than their names.
        /// </summary>
        private const string DBColEnteredBy = "sEnteredBy";
        private const string DBErrorMessage = "sErrorMsg";

        private const string DBColGROUPID = "sGroupId";
        private const string DBColCLIENTID = "sClientId";
        private const string DBColExchangeCode = "nExchangeCode";
        private const string DBColAMCCode = "sAMCCode";
        private const string DBColEUINCode = "sEUINCode";
        private const string DBColDefault = "nDefault";
        private const string DBColAction = "sAction ";

        /// <summary>
        /// Header names the uploaded file must use. DataTable name lookup falls back to a
        /// case-insensitive match, so a header like 'groupid' still resolves, but a missing header
        /// makes the row lookup throw.
        /// </summary>
        private const string CSVColGROUPID = "Groupid";
        private const string CSVColCLIENTID = "Clientid";
        private const string CSVColExchangeCode = "EXCHANGECODE";
        private const string CSVColAMCCode = "AMCCODE";
        private const string CSVColEUINCode = "EUIN";
        private const string CSVColDefault = "DEFAULT";
        private const string CSVColAction = "ACTION";

        # endregion

        #region private variables
        Database dbWebAdmin;
        string strConnection = string.Empty;
        #endregion

        #region Constructor
        public EUINClientMappingUpload(string strConnString)
        {
            this.strConnection = strConnString;
        }
        # endregion

        #region Upload Data
        /// <summary>
        /// Builds its counts from three sources: data lines read, rows rejected before the
        /// database, and rows the procedure returns as failed. Example: 10 data lines, 2 rejected
        /// by validation and 1 returned by the procedure give TotalRecords 10, FailedRecords 3,
        /// SucessRecords 7 and ResponseStatus false.
        /// </summary>
        public static GenericResponse SaveUploadedData(string filepath, string strImportType, string sEnteredBy, string strEnteredByGroupId, string strErrorLogFileName, string strConnectionString, DataSet dsAdditionalDetails)
        {
            DataTable dtTemp = new DataTable("Details");
            string line = string.Empty;
            string[] strArray = null;


            FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read);
            StreamReader sr = new StreamReader(fs);
            int iTotalRecords = 0;

            // True only until the first line is read. That line is taken as the header even when
            // it is blank.
            bool flag = true;

            while ((line = sr.ReadLine()) != null)
            {
                if (flag)
                {
                    if (line.Length > 0)
                    {
                        // The header is split on every comma with no quote handling, while data
                        // lines go through SplitCsv below.
                        strArray = line.Split(',');

                        //Add the headings
                        for (int iCount = 0; iCount < strArray.Length; iCount++)
                        {
                            dtTemp.Columns.Add(new DataColumn(strArray[iCount], typeof(string)));
                        }
                    }
                    flag = false;

                }
                else
                {
                    if (line.Length > 0)
                    {
                        strArray = GenericMethods.SplitCsv(line);

                        //Add the data
                        DataRow dr = dtTemp.NewRow();

                        // Fields are copied by position. A line with fewer fields than headers
                        // leaves the rest DBNull, which Convert.ToString later turns into an empty
                        // string that fails the 'not provided' checks. A line with more fields
                        // makes the row indexer throw.
                        for (int j = 0; j < strArray.Length; j++)
                        {
                            dr[j] = strArray[j];
                        }
                        dtTemp.Rows.Add(dr);
                    }
                    // Incremented for every line after the header, including blank ones, and used
                    // as TotalRecords.
                    iTotalRecords++;
                }
            }
            sr.Close();
            sr.Dispose();
            fs.Close();
            fs.Dispose();

            DataSet dsResponse = new DataSet();
            GenericResponse objGenericResponse = new GenericResponse();
            DatabaseFactory.CreateDatabase(strConnectionString, true);
            // Collects every rejected row with its message. Helpers add rows using the column
            // names set here, and the log loop below reads the eight columns by position.
            DataTable dtUploadResult = new DataTable();

            dtUploadResult.Columns.Add(new DataColumn("GroupId", typeof(string)));
            dtUploadResult.Columns.Add(new DataColumn("ClientId", typeof(string)));
            dtUploadResult.Columns.Add(new DataColumn("ExchangeCode", typeof(string)));
            dtUploadResult.Columns.Add(new DataColumn("AMCCode", typeof(string)));
            dtUploadResult.Columns.Add(new DataColumn("EUINCode", typeof(string)));
            dtUploadResult.Columns.Add(new DataColumn("Default", typeof(string)));
            dtUploadResult.Columns.Add(new DataColumn("Action", typeof(string)));
            dtUploadResult.Columns.Add(new DataColumn("ErrorMessage", typeof(string)));


            dsResponse = EUINClientMapping(strConnectionString, dtTemp, dtUploadResult, strImportType, sEnteredBy, strEnteredByGroupId, dsAdditionalDetails);

            int iFailCount = 0;

            if (dtUploadResult.Rows.Count > 0)
            {
                foreach (DataRow dr in dtUploadResult.Rows)
                {
                    // Each log line joins the seven input values and the error message with ' - '.
                    ErrorLog.WriteUploadFileLog(strErrorLogFileName, dr[0].ToString() + " - " + dr[1].ToString() + " - " + dr[2].ToString() + " - " + dr[3].ToString() + " - " + dr[4].ToString() + " - " + dr[5].ToString() + " - " + dr[6].ToString() + " - " + dr[7].ToString());
                }
                iFailCount = dtUploadResult.Rows.Count;
            }
            if (dsResponse != null && dsResponse.Tables.Count > 0)
            {
                if (dsResponse.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dsResponse.Tables[0].Rows)
                    {
                        // Rows from the procedure's first table are logged the same way, so each
                        // must have at least eight columns or this indexing throws.
                        ErrorLog.WriteUploadFileLog(strErrorLogFileName, dr[0].ToString() + " - " + dr[1].ToString() + " - " + dr[2].ToString() + " - " + dr[3].ToString() + " - " + dr[4].ToString() + " - " + dr[5].ToString() + " - " + dr[6].ToString() + " - " + dr[7].ToString());
                    }
                }

                iFailCount = iFailCount + dsResponse.Tables[0].Rows.Count;
            }

            if (iFailCount > 0)
            {
                objGenericResponse.ResponseStatus = false;
            }
            else
            {
                objGenericResponse.ResponseStatus = true;
            }

            objGenericResponse.TotalRecords = iTotalRecords;
            objGenericResponse.SucessRecords = objGenericResponse.TotalRecords - iFailCount;
            objGenericResponse.FailedRecords = iFailCount;


            return objGenericResponse;
        }

        /// <summary>
        /// Returns the procedure's result set. It returns an empty DataSet when no row passes
        /// validation or the procedure fails, and in the failure case the staged rows go into
        /// dtUploadResult instead.
        /// </summary>
        private static DataSet EUINClientMapping(string strWAConnection, DataTable dtDetails, DataTable dtUploadResult, string strUploadIdentifier, string strEnteredBy, string strEnteredByGroupId, DataSet dsAdditionalDetails)
        {
            DataSet dsResponse = new DataSet();
            DataTable dtTest = new DataTable();
            DataRow drTest = null;
            DataRow dr = null;

            dtTest.Columns.Add(new DataColumn(DBColGROUPID, typeof(string)));
            dtTest.Columns.Add(new DataColumn(DBColCLIENTID, typeof(string)));
            dtTest.Columns.Add(new DataColumn(DBColExchangeCode, typeof(string)));
            dtTest.Columns.Add(new DataColumn(DBColAMCCode, typeof(string)));
            dtTest.Columns.Add(new DataColumn(DBColEUINCode, typeof(string)));
            dtTest.Columns.Add(new DataColumn(DBColDefault, typeof(string)));
            dtTest.Columns.Add(new DataColumn(DBColAction, typeof(string)));
            dtTest.Columns.Add(new DataColumn(DBColEnteredBy, typeof(string)));

            // Each row is validated on its own, so one file can yield both rejected and accepted
            // rows; only accepted rows reach the staging table.
            int iCount = dtDetails.Rows.Count;
            for (int intTemp = 0; intTemp < iCount; intTemp++)
            {
                dr = dtDetails.Rows[intTemp];
                if (ValidateDetails(strEnteredBy, dr, strUploadIdentifier, dtUploadResult, dsAdditionalDetails))
                {
                    drTest = dtTest.NewRow();
                    // Values are stored after the same trimming and upper-casing that validation
                    // applied, so the inserted value is the one that was checked. ExchangeCode,
                    // EUINCode and Action are trimmed but keep their case.
                    drTest[DBColGROUPID] = Convert.ToString(dr[CSVColGROUPID]).Trim().ToUpper();
                    drTest[DBColCLIENTID] = Convert.ToString(dr[CSVColCLIENTID]).Trim().ToUpper();
                    drTest[DBColExchangeCode] = Convert.ToString(dr[CSVColExchangeCode]).Trim();
                    drTest[DBColAMCCode] = Convert.ToString(dr[CSVColAMCCode]).Trim().ToUpper();
                    drTest[DBColEUINCode] = Convert.ToString(dr[CSVColEUINCode]).Trim();
                    drTest[DBColDefault] = Convert.ToString(dr[CSVColDefault]).Trim().ToUpper();
                    drTest[DBColAction] = Convert.ToString(dr[CSVColAction]).Trim();
                    drTest[DBColEnteredBy] = strEnteredBy;
                    dtTest.Rows.Add(drTest);
                }
            }

            if (dtTest.Rows.Count > 0)
            {
                // Source ordinals 0 to 7 go to destination ordinals 1 to 8, so the staging table's
                // first column is not written by this copy.
                SqlBulkCopy sqlBC = new SqlBulkCopy(strWAConnection);
                sqlBC.DestinationTableName = "dbo.tbl_MFBulkEUINClientMapping";

                sqlBC.ColumnMappings.Add(new SqlBulkCopyColumnMapping(0, 1));
                sqlBC.ColumnMappings.Add(new SqlBulkCopyColumnMapping(1, 2));
                sqlBC.ColumnMappings.Add(new SqlBulkCopyColumnMapping(2, 3));
                sqlBC.ColumnMappings.Add(new SqlBulkCopyColumnMapping(3, 4));
                sqlBC.ColumnMappings.Add(new SqlBulkCopyColumnMapping(4, 5));
                sqlBC.ColumnMappings.Add(new SqlBulkCopyColumnMapping(5, 6));
                sqlBC.ColumnMappings.Add(new SqlBulkCopyColumnMapping(6, 7));
                sqlBC.ColumnMappings.Add(new SqlBulkCopyColumnMapping(7, 8));

                // A timeout of 0 removes the time limit on the copy, and rows are sent to the
                // server in batches of 5000.
                sqlBC.BulkCopyTimeout = 0;
                sqlBC.BatchSize = 5000;

                // The bulk copy sits outside the try block below, so an exception here reaches the
                // caller instead of being turned into per-row failures.
                sqlBC.WriteToServer(dtTest);
                sqlBC.Close();

                try
                {

                    DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
                    Database dataBase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);

                    // Only the uploader's id and group id are passed, and each staged row carries
                    // that same id in sEnteredBy.
                    DbCommand storedProcCommand = dataBase.GetStoredProcCommand("stp_MFEUINClientMappingUpload", strEnteredBy, strEnteredByGroupId);
                    storedProcCommand.CommandTimeout = 0;
                    dsResponse = dataBase.ExecuteDataSet(storedProcCommand);
                }
                catch (Exception Ex)
                {
                    // The exception is logged and every row sent to the procedure is added to
                    // dtUploadResult, so the caller counts them as failures.
                    ErrorLog.WriteLog("EUINClientMappingUpload.cs", "EUINClientMapping", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, Ex);
                    foreach (DataRow drFailed in dtTest.Rows)
                    {
                        DataRow drResult = dtUploadResult.NewRow();
                        // Only the first seven columns are copied, matching GroupId through Action
                        // in both tables; sEnteredBy, the eighth staging column, is left out.
                        for (int i = 0; i < 7; i++)
                        {
                            drResult[i] = drFailed[i];
                        }
                        drResult["ErrorMessage"] = MsgManager.GetMsgCodeValue("WAMF64");
                        dtUploadResult.Rows.Add(drResult);
                    }
                }
            }
            return dsResponse;
        }

        /// <summary>
        /// Returns false and adds one row to dtUploadResult when the validator returns any
        /// non-blank text; an empty or whitespace-only result accepts the row.
        /// </summary>
        private static bool ValidateDetails(string strEnteredBy, DataRow drUploadDetails, string strUploadType, DataTable dtUploadResult, DataSet dsAdditionalDetails)
        {
            bool bValidate = true;

            string result = string.Empty;
            result = ValidateEUINClientMapping(strEnteredBy, drUploadDetails, dsAdditionalDetails);


            if (result.Trim().Length != 0)
            {
                bValidate = false;
                DataRow dr = dtUploadResult.NewRow();
                // The rejected row is copied by position, which assumes the file's columns run
                // Groupid, Clientid, EXCHANGECODE, AMCCODE, EUIN, DEFAULT, ACTION, although the
                // validator reads them by name.
                dr["GroupId"] = drUploadDetails[0];
                dr["ClientId"] = drUploadDetails[1];
                dr["ExchangeCode"] = drUploadDetails[2];
                dr["AMCCode"] = drUploadDetails[3];
                dr["EUINCode"] = drUploadDetails[4];
                dr["Default"] = drUploadDetails[5];
                dr["Action"] = drUploadDetails[6];
                dr["ErrorMessage"] = result;
                dtUploadResult.Rows.Add(dr);
            }
            return bValidate;
        }
        # endregion

        #region Validation
        /// <summary>
        /// Runs every check even after one fails and concatenates all messages, so one row can
        /// report several problems. Example: a row with an empty Groupid and DEFAULT 'x' yields
        /// text beginning 'Group Id is not provided | ' and also containing 'Default should contain
        /// only Y/N characters | '.
        /// </summary>
        private static string ValidateEUINClientMapping(string sEnteredBy, DataRow drUploadDetails, DataSet dsAdditionalDetails)
        {
            StringBuilder strResult = new StringBuilder(string.Empty);
            string strClientId = Convert.ToString(drUploadDetails[CSVColCLIENTID]).Trim().ToUpper();
            string strGroupId = Convert.ToString(drUploadDetails[CSVColGROUPID]).Trim().ToUpper();
            string strExchangeCode = Convert.ToString(drUploadDetails[CSVColExchangeCode]).Trim();
            string strAMCCode = Convert.ToString(drUploadDetails[CSVColAMCCode]).Trim().ToUpper();
            string strEUINCode = Convert.ToString(drUploadDetails[CSVColEUINCode]).Trim();
            string strDefault = Convert.ToString(drUploadDetails[CSVColDefault]).Trim().ToUpper();
            string strAction = Convert.ToString(drUploadDetails[CSVColAction]).Trim();


            // Group Id checks stop at the first level that fails: presence, then at most 10
            // characters, then alphanumeric content, then a match in the second table of
            // dsAdditionalDetails.
            if (strGroupId.Length == 0)
            {
                strResult.Append("Group Id is not provided | ");
            }
            else
            {
                if (strGroupId.Length > 10)
                {
                    strResult.Append("Group Id cannot be of more than " + 10 + " characters | ");
                }
                else
                {

                    if (!GenericMethods.IsAlphaAndNumeric(strGroupId))
                    {
                        strResult.Append("Group Id should contain only alphanumeric characters | ");
                    }
                    else
                    {
                        bool Isexists = false;
                        // Looks up the upper-cased id in the sGroupId column of
                        // dsAdditionalDetails.Tables[1]; finding no row adds the 'invalid or
                        // inactive' message.
                        DataRow[] drResult = dsAdditionalDetails.Tables[1].Select("sGroupId ='" + strGroupId + "'");
                        if (drResult.Length != 0 && drResult != null)
                            Isexists = true;
                        if (!Isexists)
                            strResult.Append("Group Id is either invalid or inactive  | ");
                    }
                }
            }

            // User Id gets the same presence, length and character checks as Group Id, but no
            // lookup against dsAdditionalDetails.
            if (strClientId.Length == 0)
            {
                strResult.Append("User Id is not provided | ");
            }
            else
            {
                if (strClientId.Length > 10)
                {
                    strResult.Append("User Id cannot be of more than " + 10 + " characters | ");
                }
                else
                {

                    if (!GenericMethods.IsAlphaAndNumeric(strClientId))
                    {
                        strResult.Append("User Id should contain only alphanumeric characters | ");
                    }

                }
            }

            if (strExchangeCode.Length == 0)
            {
                // Exchange messages come from the message catalogue and start with a line break
                // and dash, unlike the ' | ' separated messages around them.
                strResult.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF158"));
            }
            else
            {
                // The exchange code is judged against the first table of dsAdditionalDetails.
                if (!MFManager.ValidateExchange(strExchangeCode, dsAdditionalDetails.Tables[0]))
                {
                    strResult.Append("\r\n - " + MsgManager.GetMsgCodeValue("WAMF159"));
                }
            }

            // The AMC validator returns an empty string for an acceptable code; any other text it
            // returns is appended as it stands.
            string strError = AMCMaster.ValdiateAMCCode(strAMCCode);
            if (strError.Length != 0)
            {
                strResult.Append(strError);
            }

            if (strEUINCode.Length == 0)
            {
                strResult.Append("EUIN Code is not provided | ");
            }
            else
            {
                if (strEUINCode.Length > 10)
                {
                    strResult.Append("EUIN Code cannot be of more than " + 10 + " characters | ");
                }
                else
                {

                    if (!GenericMethods.IsAlphaAndNumeric(strEUINCode))
                    {
                        strResult.Append("EUIN Code should contain only alphanumeric characters | ");
                    }

                }
            }

            // Compared after upper-casing, so 'y' and 'n' pass and are stored as 'Y' and 'N'.
            if (strDefault != "Y" && strDefault != "N")
            {
                strResult.Append("Default should contain only Y/N characters | ");
            }

            // Action is only trimmed, so it must be exactly '0' or '1'.
            if (strAction != "0" && strAction != "1")
            {
                strResult.Append("Action should contain only 0 or 1 | ");
            }

            return strResult.ToString();
        }
        #endregion

    }
}
