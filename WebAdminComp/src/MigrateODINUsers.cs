/*
 * Copies user records from an ODIN source database into the WebAdmin database for one manager IP
 * and category, fetching only the rows selected by the time of the previous migration.
 * MigrateUsers drives the run: it reads the last migration time, pulls users from the source,
 * encrypts their passwords and bulk-copies them into a staging table. It then calls a stored
 * procedure that merges the staged rows, records conflicts and stores the new migration time.
 * Apart from GenerateRandomNo, the helpers each open their own DataFetcher on the WebAdmin
 * connection string, run one stored procedure, close the connection in finally, and log failures
 * rather than throw them.
 */
using System;
using System.Data;
using GenericDBManipulation;
using System.Data.SqlClient;

namespace WebAdminComp
{
    public class MigrateODINUsers
    {
        /// <summary>
        /// Returns "result|migrated|alreadyExist|invalid", where result is "1" unless an exception
        /// was caught inside the try, in which case it is "0". For example, a run whose merge
        /// procedure reports 12, 3 and 0 yields "1|12|3|0". A run with no new source rows yields
        /// "1|0|0|0" and leaves the stored last migration time unchanged. strOdinConnection is the
        /// source and strWAConnString the target. strDBName and strMigrationId are only written to
        /// the error log and the last-migration record.
        /// </summary>
        public static string MigrateUsers(string strManagerIP, string strDBName, string strCategory, string strOverWriteIP, string strEnteredBy, string strWAConnString, string strMigrationId, string strOdinConnection)
        {
            string strQuery = string.Empty;
            string strResult = "1";
            int intUserMigrated = 0;
            int intUserAlreadyExist = 0;
            int intUserInvalid = 0;
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd = new SqlCommand();
            SqlConnection connWA = new SqlConnection();
            SqlCommand cmdWA = new SqlCommand();
            // Called before the try block, so a value Convert.ToDateTime cannot parse throws to
            // the caller instead of producing a "0" result. An empty string, meaning no row was
            // found or the lookup failure was logged, is passed on as is.
            string strLastMigrationTime = GetLastMigrationTime(strManagerIP, strCategory, strWAConnString);
            if (!string.IsNullOrEmpty(strLastMigrationTime.Trim()))
                strLastMigrationTime = Convert.ToDateTime(strLastMigrationTime).ToString("MM/dd/yyyy hh:mm:ss tt");

            string strCurrentMigrationTime = string.Empty;
            string strMigrationID = string.Empty;

            try
            {
                conn.ConnectionString = strOdinConnection;
                conn.Open();
                cmd.Connection = conn;
                // A timeout of 0 removes the time limit; the WebAdmin command gets the same
                // setting, and a BulkCopyTimeout of 0 does the same for the bulk copy.
                cmd.CommandTimeout = 0;

                connWA.ConnectionString = strWAConnString;
                connWA.Open();
                cmdWA.Connection = connWA;
                cmdWA.CommandTimeout = 0;

                // Captured before the source query runs; it is saved as the new last migration
                // time only when this run found rows and reached the end of the try block.
                strCurrentMigrationTime = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt");
                strQuery = " Exec stp_GetAllUserDetailsCategoryWise @Category, @LastMigrationTime";

                cmd.CommandText = strQuery;
                // A null category or last time is sent as an empty string.
                cmd.Parameters.AddWithValue("@Category", strCategory ?? string.Empty);
                cmd.Parameters.AddWithValue("@LastMigrationTime", strLastMigrationTime ?? string.Empty);

                SqlDataAdapter odinDa = new SqlDataAdapter();
                odinDa.SelectCommand = cmd;
                DataSet dsOdinUsers = new DataSet();
                // Only the first table of the result is used, and it must contain the column
                // "Info" alongside the user columns that are copied to staging.
                odinDa.Fill(dsOdinUsers);

                if (dsOdinUsers.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = dsOdinUsers.Tables[0];
                    //Now add new columns (ManagerIP and MigrationId)

                    dt.Columns.Add(new DataColumn("sPassword", System.Type.GetType("System.String")));
                    // A column added with a DefaultValue takes that value in every row already in
                    // the table. This gives each source row the manager IP (twice), the entering
                    // user and this run's migration id without a loop.
                    DataColumn dcManagerIP = new DataColumn("sManagerId", System.Type.GetType("System.String"));
                    dcManagerIP.DefaultValue = strManagerIP.Trim();
                    DataColumn dcEnteredBy = new DataColumn("EnteredBy", System.Type.GetType("System.String"));
                    dcEnteredBy.DefaultValue = strEnteredBy;
                    DataColumn dcManagerIP1 = new DataColumn("sManagerId1", System.Type.GetType("System.String"));
                    dcManagerIP1.DefaultValue = strManagerIP.Trim();
                    // SqlBulkCopy has no column mappings, so it matches columns by position. The
                    // final order (source columns without Info, then sPassword, EnteredBy,
                    // sManagerId, sManagerId1, sMigrationId) must match the layout of
                    // dbo.tbl_tmpMigateXMLData.
                    dt.Columns.Add(dcEnteredBy);
                    dt.Columns.Add(dcManagerIP);
                    dt.Columns.Add(dcManagerIP1);
                    DataColumn dcMigrationId = new DataColumn("sMigrationId", System.Type.GetType("System.String"));
                    // The staging rows and the merge procedure use this freshly generated id,
                    // while the error-log rows written below use the strMigrationId passed in by
                    // the caller.
                    strMigrationID = GenerateRandomNo();
                    dcMigrationId.DefaultValue = strMigrationID;
                    dt.Columns.Add(dcMigrationId);

                    foreach (DataRow row in dt.Rows)
                    {
                        // Each source row holds its password as a compressed byte array in "Info".
                        // It is uncompressed, then encrypted into "sPassword". A row whose "Info"
                        // is DBNull is left with no value in "sPassword".
                        if (row["Info"] != DBNull.Value)
                            row["sPassword"] = Utils.Encryption(Utils.GetUncompressedPassword((Byte[])row["Info"]));
                    }

                    // Info has already been turned into sPassword, and removing it keeps it out of
                    // the positional bulk copy.
                    dt.Columns.Remove("Info");

                    SqlBulkCopy objWABulkCopy = new SqlBulkCopy(connWA);
                    objWABulkCopy.DestinationTableName = "dbo.tbl_tmpMigateXMLData";
                    objWABulkCopy.BulkCopyTimeout = 0;
                    // Rows are sent in batches of 5000 over the already open WebAdmin connection.
                    objWABulkCopy.BatchSize = 5000;
                    objWABulkCopy.WriteToServer(dt);
                    objWABulkCopy.Close();

                    // The procedure receives the overwrite flag and this run's id. Its first
                    // result row supplies the three counts read below in column order: migrated,
                    // already existing, invalid.
                    strQuery = "stp_MigrateUsersFromODINXML @OverWriteIP, @MigrationId ";

                    SqlDataAdapter waDa = new SqlDataAdapter();
                    DataSet dsWAUsers = new DataSet();
                    cmdWA.CommandText = strQuery;
                    cmdWA.Parameters.AddWithValue("@OverWriteIP", strOverWriteIP.ToString());
                    cmdWA.Parameters.AddWithValue("@MigrationId", strMigrationID.ToString());
                    waDa.SelectCommand = cmdWA;
                    waDa.Fill(dsWAUsers);
                    // Clearing the parameters lets cmdWA be reused for the plain select below.
                    cmdWA.Parameters.Clear();

                    // If the procedure returns no row, all three counts stay 0.
                    if (dsWAUsers.Tables[0].Rows.Count > 0)
                    {
                        intUserMigrated += Convert.ToInt32(dsWAUsers.Tables[0].Rows[0][0]);
                        intUserAlreadyExist += Convert.ToInt32(dsWAUsers.Tables[0].Rows[0][1]);
                        intUserInvalid += Convert.ToInt32(dsWAUsers.Tables[0].Rows[0][2]);
                    }

                    dsOdinUsers.Dispose();
                    odinDa.Dispose();

                    // Each row of tbl_WAErrorLog is turned into a message and copied to the error
                    // log table through InsertMigratedUserErrorLog, which opens its own connection
                    // for every row.
                    strQuery = "select * from tbl_WAErrorLog";
                    cmdWA.CommandText = strQuery;
                    SqlDataReader dr = cmdWA.ExecuteReader();
                    string[] strErroMsg;
                    string strUserID = "", strGroupID = "", strIPAlreadyExist = "";
                    string strErrorMsg;
                    string strFinalErrorMsg;
                    while (dr.Read())
                    {
                        strErrorMsg = Convert.ToString(dr["ErrorMsg"]);
                        // ErrorMsg must have the form "user|group|otherManagerIP"; for example,
                        // "u1|g2|ip3" becomes "User u1 of GroupID g2 already exists with another
                        // Manager IP ip3". A message with fewer than three parts throws, and the
                        // outer catch then returns "0" and skips the time update.
                        strErroMsg = strErrorMsg.Split('|');
                        strUserID = strErroMsg[0].Trim().ToString();
                        strGroupID = strErroMsg[1].Trim().ToString();
                        strIPAlreadyExist = strErroMsg[2].Trim().ToString();
                        strFinalErrorMsg = "User " + strUserID + " of GroupID " + strGroupID + " already exists with another Manager IP " + strIPAlreadyExist;
                        LogWriter.WriteLog("MigrateODINUsers", "Failed users List: ", strFinalErrorMsg);
                        // strCategory must parse as an integer here; otherwise the exception also
                        // ends the run with "0".
                        InsertMigratedUserErrorLog(strMigrationId, strUserID, strGroupID, Convert.ToInt32(strCategory), strManagerIP, strDBName, strFinalErrorMsg, strWAConnString);
                    }
                    // Reached only after staging, merging and error logging have succeeded, so a
                    // failed run keeps the old time and the next run asks for the same window
                    // again.
                    UpdateLastMigrationTime(strManagerIP, strCurrentMigrationTime, strCategory, strDBName, strWAConnString);
                }

            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("MigrateODINUsers", "MigrateAllManagerUsers", exp.ToString().Trim());
                // Counts that were already read before the failure are still returned after the
                // "0".
                strResult = "0";
            }
            finally
            {
                cmd.Dispose();
                cmdWA.Dispose();
                // Both connections are closed and disposed whatever happened in the try block;
                // Close is skipped for a connection whose state is already Closed.
                if (conn.State != ConnectionState.Closed)
                    conn.Close();

                conn.Dispose();

                if (connWA.State != ConnectionState.Closed)
                    connWA.Close();

                connWA.Dispose();


            }
            return strResult + "|" + intUserMigrated.ToString() + "|" + intUserAlreadyExist.ToString() + "|" + intUserInvalid.ToString();
        }


        /// <summary>
        /// Builds a 10-character id by picking each character independently from valid. NextDouble
        /// returns a value in [0,1), so valid.Length * NextDouble() truncates to an index from 0 to
        /// Length - 1. Characters that appear more than once in valid are picked more often.
        /// </summary>
        public static string GenerateRandomNo()
        {
            const string valid = "A1a2B3b41C5c6D7d82E9e0F1f24G3g4H5h65I7i8J9j06K1k2L3l47M5m6N7n8OoP1p2Q3q9R4r5Ss6Tt7Uu8V9v0W1w2X3x4Y5y6Z7z0";

            char[] chars = new char[10];
            Random rnd = new Random();
            int length = valid.Length;

            for (int i = 0; i < 10; i++)
            {
                chars[i] = valid[(int)(valid.Length * rnd.NextDouble())];
            }

            return new string(chars);

        }
        /// <summary>
        /// Returns the scalar from stp_GetNewMigrationId as text. It returns an empty string when
        /// the scalar is null, when a non-zero error code comes back or when the call throws;
        /// errors are logged rather than rethrown.
        /// </summary>
        public static string GetMigrationId(string strWAConnString)
        {
            string strMigrationId = string.Empty;
            DataFetcher df = null;
            try
            {
                string strQuery = string.Empty;
                string strErrorMsg = string.Empty;
                int intErrCode = 0;
                df = new DataFetcher(strWAConnString);
                strQuery = " Exec stp_GetNewMigrationId";
                object objResult = df.ExecuteScalar(strQuery, ref intErrCode, ref strErrorMsg);
                if (intErrCode == 0)
                {
                    if (objResult != null)
                        strMigrationId = objResult.ToString();
                }
                else
                {
                    LogWriter.WriteLog("MigrateODINUsers", "GetMigrationId", strErrorMsg);
                    strMigrationId = "";
                }
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("MigrateODINUsers", "GetMigrationId", exp.ToString());
                strMigrationId = "";
            }
            finally
            {
                if (df != null && df.IsConnected)
                    df.CloseConnection();
            }
            return strMigrationId;
        }

        /// <summary>
        /// Looks up the manager's settings row and returns its trimmed sDBName, or an empty string
        /// when no row is found or the lookup fails.
        /// </summary>
        public static string GetDatabaseName(string strManagerIP, string strWAConnString)
        {
            string strDBName = string.Empty;
            DataFetcher df = null;
            try
            {
                string strQuery = string.Empty;
                string strErrorMsg = string.Empty;
                int intErrCode = 0;
                df = new DataFetcher(strWAConnString);

                DataTable dt = new DataTable();
                // The manager IP is embedded as a quoted literal, with its quotes doubled by
                // EscapeSql.
                strQuery = "Exec stp_ViewOdinManagerSettings '" + EscapeSql(strManagerIP) + "'";
                dt = df.ExecuteTable(strQuery, ref intErrCode, ref strErrorMsg, 0);

                if (intErrCode == 0)
                {
                    if (dt.Rows.Count > 0)
                        strDBName = dt.Rows[0]["sDBName"].ToString().Trim();
                }
                else
                {
                    LogWriter.WriteLog("MigrateODINUsers", "GetDatabaseName", strErrorMsg);
                    strDBName = "";
                }
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("MigrateODINUsers", "GetDatabaseName", exp.ToString());
                strDBName = "";
            }
            finally
            {
                if (df != null && df.IsConnected)
                    df.CloseConnection();
            }
            return strDBName;
        }

        /// <summary>
        /// Returns the first row's dtLastMigrationTime as trimmed text, or an empty string.
        /// MigrateUsers passes an empty result straight to the source query and parses anything
        /// else with Convert.ToDateTime.
        /// </summary>
        public static string GetLastMigrationTime(string strManagerIP, string strCategory, string strWAConnString)
        {
            string strLastMigratioTime = "";
            DataFetcher df = null;
            try
            {
                string strQuery = "";
                string strErrorMsg = "";
                int intErrCode = 0;
                df = new DataFetcher(strWAConnString);


                DataTable dt = new DataTable();
                strQuery = "Exec stp_ViewLastMigrationDetails '" + EscapeSql(strManagerIP) + "','" + EscapeSql(strCategory) + "'";
                dt = df.ExecuteTable(strQuery, ref intErrCode, ref strErrorMsg, 0);

                if (intErrCode == 0)
                {
                    if (dt.Rows.Count > 0)
                        strLastMigratioTime = dt.Rows[0]["dtLastMigrationTime"].ToString().Trim();
                }
                else
                {
                    LogWriter.WriteLog("ADMIN/frmMigrateUsers.aspx", "GetLastMigrationTime", strErrorMsg);
                    strLastMigratioTime = "";
                }
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("ADMIN/frmMigrateUsers.aspx", "GetLastMigrationTime", exp.ToString());
                strLastMigratioTime = "";
            }
            finally
            {
                if (df != null && df.IsConnected)
                    df.CloseConnection();
            }
            return strLastMigratioTime;
        }

        /// <summary>
        /// Builds a SQL Server connection string for the manager's source database from its
        /// settings row, decrypting the stored password with Utils.Decryption first. Returns an
        /// empty string when no row is found, when the error code is non-zero or when anything
        /// throws.
        /// </summary>
        public static string GetODINConnection(string strManagerIP, string strUserId, string strWAConnString)
        {
            string odinConnectionString = "";
            DataFetcher df = null;
            try
            {
                string strQuery = "";
                int intErrCode = 0;
                string strErrorMsg = "";

                // strManagerIP is trimmed before the lookup; a null value throws here and is
                // caught, giving an empty result.
                strQuery = " Exec stp_ViewOdinManagerSettings '" + EscapeSql(strManagerIP.Trim()) + "' ";
                df = new DataFetcher(strWAConnString);

                DataTable dt = new DataTable();
                dt = df.ExecuteTable(strQuery, ref intErrCode, ref strErrorMsg, 0);
                if (intErrCode == 0)
                {
                    if (dt != null)
                    {
                        if (dt.Rows.Count > 0)
                        {
                            string strDBIP = dt.Rows[0]["sDBIP"].ToString().Trim();
                            string strDBName = dt.Rows[0]["sDBName"].ToString().Trim();
                            string strDBLoginId = dt.Rows[0]["sDBLoginId"].ToString().Trim();
                            string strDBPassword = dt.Rows[0]["sDBPassword"].ToString().Trim();
                            strDBPassword = Utils.Decryption(strDBPassword);
                            // The result has the form "Server=ip; DATABASE=name; UID=login;
                            // PWD=password;".
                            odinConnectionString = "Server=" + strDBIP.Trim() + "; DATABASE=" + strDBName + "; UID=" + strDBLoginId + "; PWD=" + strDBPassword + ";";
                        }
                    }
                }
                else
                {
                    LogWriter.WriteLog("frmMigrateUsers.cs", "GetODINConnection", strErrorMsg);
                }
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("frmMigrateUsers.cs", "GetODINConnection", exp.ToString().Trim());
                odinConnectionString = "";
            }
            finally
            {
                if (df != null && df.IsConnected)
                    df.CloseConnection();
            }
            return odinConnectionString;
        }

        /// <summary>
        /// Writes one row through stp_InsertMigratedUsersErrorLog. intCategory goes in unquoted as
        /// a number, and the last argument is always the literal ADMIN. Failures are logged and not
        /// passed to the caller, so one failed row does not stop the error loop in MigrateUsers.
        /// </summary>
        public static void InsertMigratedUserErrorLog(string strMigrationId, string strUserId, string strGroupId, int intCategory, string strManagerIP, string strOdinDBName, string strErrorMsg, string strWAConnString)
        {
            DataFetcher df = null;
            try
            {
                string strIp = "ADMIN";
                string strQuery = "";
                int delResult;
                int intErrCode = 0;
                string strErrorMessage = "";
                strQuery = " Exec stp_InsertMigratedUsersErrorLog '" + EscapeSql(strMigrationId) + "', '" + EscapeSql(strUserId) + "', '" + EscapeSql(strGroupId) + "', " +
                            "" + intCategory + ", '" + EscapeSql(strManagerIP) + "', '" + EscapeSql(strOdinDBName) + "', '" + EscapeSql(strErrorMsg) + "', '" + strIp + "' ";
                df = new DataFetcher(strWAConnString);
                delResult = df.ExecuteQuery(strQuery, ref intErrCode, ref strErrorMessage);
                if (intErrCode != 0)
                {
                    LogWriter.WriteLog("frmMigrateUsers.cs", "InsertMigratedUserErrorLog", strErrorMessage);
                }
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("frmMigrateUsers.cs", "InsertMigratedUserErrorLog", exp.ToString().Trim());
            }
            finally
            {
                if (df != null && df.IsConnected)
                    df.CloseConnection();
            }
        }

        /// <summary>
        /// The procedure takes its arguments in the order manager IP, category, database name, then
        /// time, which differs from this method's parameter order. When called from MigrateUsers,
        /// the time arrives already formatted as MM/dd/yyyy hh:mm:ss tt.
        /// </summary>
        public static void UpdateLastMigrationTime(string strManagerIP, string strLastMigrationTime, string strCategory, string strOdinDB, string strWAConnString)
        {
            DataFetcher df = null;
            try
            {
                string strQuery = "";
                int intErrCode = 0;
                string strErrorMsg = "";
                int intResult;
                strQuery = " Exec stp_UpdateLastMigrationTime '" + EscapeSql(strManagerIP) + "','" + EscapeSql(strCategory) + "','" + EscapeSql(strOdinDB) + "', '" + EscapeSql(strLastMigrationTime) + "'";
                df = new DataFetcher(strWAConnString);
                intResult = df.ExecuteQuery(strQuery, ref intErrCode, ref strErrorMsg);
                if (intErrCode != 0)
                {
                    LogWriter.WriteLog("frmMigrateUsers.cs", "UpdateLastMigrationTime", strErrorMsg);
                }
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("frmMigrateUsers.cs", "UpdateLastMigrationTime", exp.ToString().Trim());
            }
            finally
            {
                if (df != null && df.IsConnected)
                    df.CloseConnection();
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside its quoted literal; for example, a'b
        /// becomes a''b. A null value is returned as null, and string concatenation then puts '' in
        /// the query.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
