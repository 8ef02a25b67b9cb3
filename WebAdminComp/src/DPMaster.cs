/*
 * Wraps a set of stored procedures for depository account records and user-to-account mappings
 * behind methods that take strings and return a DataTable, a name or an integer status. Each
 * public method builds one T-SQL batch around an Exec by splicing its arguments into the text,
 * passing each string through EscapeSql, then runs it on a new DataFetcher made from the stored
 * connection string. Table methods call ExecuteTable and return null when the fetcher reports a
 * nonzero error code or the query step throws; write methods call ExecuteScalar and return the
 * converted scalar, or -1 after an exception. Failures are logged through LogWriter, and every
 * method closes its fetcher's connection before returning if it is still open. The only state
 * shared between calls is the connection string, so methods can be called in any order.
 */
using System;
using System.Web;
using System.Data;

using GenericDBManipulation;

namespace WebAdminComp
{
    /// <summary>
    /// Instances hold only the connection string, so one instance can serve many calls; each call
    /// creates and closes its own fetcher.
    /// </summary>
    public class DPMaster
    {
        /// <summary>
        /// Connection string handed to every DataFetcher this class creates; it is set once in the
        /// constructor and never reassigned.
        /// </summary>
        private string strConn;

        /// <summary>
        /// Stores the connection string as given; nothing is validated or opened here.
        /// </summary>
        public DPMaster(string strConnectionString)
        {
            strConn = strConnectionString;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit between the single quotes of a T-SQL
        /// string literal, for example O'Neil becomes O''Neil. A null input returns null, and
        /// because C# string concatenation treats null as empty, a null argument ends up in the
        /// query as the empty literal ''.
        /// </summary>
        private static string EscapeSql(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        #region Get AAA.DPMaster DETAILS

        /// <summary>
        /// Looks up depository accounts through stp_GetDPList, passing the view code, an account id
        /// and two partial-match filters as four positional string literals; returns the resulting
        /// table, or null on a reported error or exception.
        /// </summary>
        public DataTable GetDPList(string strView, string strDPId, string strDPNameLike, string strClientBenefIdLike)
        {
            // The fetcher is created before the try, so it is in scope for the finally that closes
            // it.
            DataFetcher dfFetcher = new DataFetcher(strConn);
            try
            {
                int nError = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dbDPMaster = new DataTable();

                // Id and name filter are trimmed and upper-cased, the beneficiary filter only
                // trimmed, the view code passed untouched. For example view "A", id " in12 ", name
                // "o'neil" and beneficiary " 123 " give: Exec stp_GetDPList 'A', 'IN12',
                // 'O''NEIL','123'. A null id, name or beneficiary throws at ToUpper or Trim and
                // ends in the outer catch, returning null.
                strQuery = "Exec stp_GetDPList '" + EscapeSql(strView) + "', '" + EscapeSql(strDPId.ToUpper().Trim()) + "', '"
                                    + EscapeSql(strDPNameLike.ToUpper().Trim()) + "','" + EscapeSql(strClientBenefIdLike.Trim()) + "'";

                // The inner try/finally releases the connection straight after the query, even if
                // ExecuteTable throws; that exception then reaches the outer catch, which logs it
                // and returns null.
                try
                {
                    dbDPMaster = dfFetcher.ExecuteTable(strQuery, ref nError, ref strErrMsg);
                }
                finally
                {
                    if (dfFetcher != null && dfFetcher.IsConnected)
                        dfFetcher.CloseConnection();

                }

                // The fetcher signals failure through the ref error code rather than by throwing,
                // so the table is only returned while nError is still zero.
                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "strQuery", strErrMsg.Trim());
                    return null;
                }
                else return dbDPMaster;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "GetDPMaster", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads one account via stp_GetDPDetails, adding the beneficiary id as a second positional
        /// argument only when it is not blank; returns the table, or null on failure.
        /// </summary>
        public DataTable GetDPDetails(string strDPId, string strDPBeneId)
        {
            DataFetcher dfFetcher = new DataFetcher(strConn);
            try
            {
                int nError = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dbDPMaster = new DataTable();

                // A whitespace-only beneficiary id trims to empty and takes the one-argument form;
                // a null one throws at Trim and the method returns null from the catch.
                if (!string.IsNullOrEmpty(strDPBeneId.Trim()))
                {
                    // Both ids are trimmed and upper-cased before quoting, so " ab12 " is sent as
                    // 'AB12'.
                    strQuery = "Exec stp_GetDPDetails '" + EscapeSql(strDPId.Trim().ToUpper()) + "','" 
                        + EscapeSql(strDPBeneId.Trim().ToUpper()) + "'";
                }
                else
                    strQuery = "Exec stp_GetDPDetails '" + EscapeSql(strDPId.Trim().ToUpper()) + "'";

                try
                {
                    dbDPMaster = dfFetcher.ExecuteTable(strQuery, ref nError, ref strErrMsg);
                }
                finally
                {
                    if (dfFetcher != null && dfFetcher.IsConnected)
                        dfFetcher.CloseConnection();

                }

                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "GetDPDetails", strErrMsg.Trim());
                    return null;
                }
                else return dbDPMaster;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "GetDPMaster", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Same lookup as the two-argument overload but also passes the user id, using named
        /// procedure parameters so the beneficiary id can be left out without shifting the later
        /// argument.
        /// </summary>
        public DataTable GetDPDetails(string strDPId, string strDPBeneId, string strUserId)
        {
            DataFetcher dfFetcher = new DataFetcher(strConn);
            try
            {
                int nError = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dbDPMaster = new DataTable();

                // An empty or whitespace beneficiary id drops @sClientBeneficiaryId from the call,
                // leaving only @sDPId and @sUserId.
                if (strDPBeneId.Trim() != "")
                {
                    // All three values are trimmed and upper-cased; for id "x1", beneficiary "b2"
                    // and user "u3" the statement is Exec stp_GetDPDetails
                    // @sDPId='X1',@sClientBeneficiaryId='B2',@sUserId='U3'.
                    strQuery = "Exec stp_GetDPDetails @sDPId='" + EscapeSql(strDPId.Trim().ToUpper()) + "',@sClientBeneficiaryId='"
                        + EscapeSql(strDPBeneId.Trim().ToUpper()) + "',@sUserId='" + EscapeSql(strUserId.ToUpper().Trim()) + "'";
                }
                else
                    strQuery = "Exec stp_GetDPDetails @sDPId='" + EscapeSql(strDPId.Trim().ToUpper()) + "',@sUserId='" + EscapeSql(strUserId.ToUpper().Trim()) + "'";

                try
                {
                    dbDPMaster = dfFetcher.ExecuteTable(strQuery, ref nError, ref strErrMsg);
                }
                finally
                {
                    if (dfFetcher != null && dfFetcher.IsConnected)
                        dfFetcher.CloseConnection();

                }

                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "GetDPDetails", strErrMsg.Trim());
                    return null;
                }
                else return dbDPMaster;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "GetDPMaster", ex.Message);
                return null;
            }
        }

        public DataTable GetDPDetails(string strUserId)
        {
            DataFetcher dfFetcher = new DataFetcher(strConn);
            try
            {
                int nError = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dbDPMaster = new DataTable();

                // A user id of " abc " is sent as @sUserId='ABC'; a null one throws at ToUpper and
                // the catch returns null.
                strQuery = "Exec stp_GetDPDetails @sUserId='" + EscapeSql(strUserId.ToUpper().Trim()) + "'";

                try
                {
                    dbDPMaster = dfFetcher.ExecuteTable(strQuery, ref nError, ref strErrMsg);
                }
                finally
                {
                    if (dfFetcher != null && dfFetcher.IsConnected)
                        dfFetcher.CloseConnection();

                }

                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "GetDPDetails", strErrMsg.Trim());
                    return null;
                }
                else return dbDPMaster;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "GetDPMaster", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the trimmed sDPName value from the first row that stp_GetDPDetails yields for
        /// the given id, or an empty string on any failure.
        /// </summary>
        public string GetDPName(string strDPId)
        {
            DataFetcher dfFetcher = new DataFetcher(strConn);
            try
            {
                int nError = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dbDPMaster = new DataTable();


                // Same positional one-argument call that GetDPDetails makes when the beneficiary
                // id is blank.
                strQuery = "Exec stp_GetDPDetails '" + EscapeSql(strDPId.Trim().ToUpper()) + "'";

                try
                {
                    dbDPMaster = dfFetcher.ExecuteTable(strQuery, ref nError, ref strErrMsg);
                }
                finally
                {
                    if (dfFetcher != null && dfFetcher.IsConnected)
                        dfFetcher.CloseConnection();

                }

                // Only the first row is read. If the procedure returns no rows, Rows[0] throws and
                // the outer catch logs the message and returns an empty string; a missing sDPName
                // column ends the same way. A DBNull name becomes an empty string through
                // ToString.
                if (nError == 0 && dbDPMaster != null)
                    return dbDPMaster.Rows[0]["sDPName"].ToString().Trim();
                else
                {
                    // Reached when nError is nonzero or the table is null; the error text is
                    // logged and the caller gets an empty string rather than null.
                    LogWriter.WriteLog("DPMaster.cs", "GetDPDetails", strErrMsg.Trim());
                    return "";
                }

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "GetDPMaster", ex.Message);
                return "";
            }
        }

        #endregion

        #region Update AAA.DPMaster DETAILS
        /// <summary>
        /// Writes an account record through stp_InsertDPDetails with every value positional,
        /// covering three holders, a guardian and an exchange number; chMode is sent as a
        /// one-character string. Returns the procedure's scalar, or -1 after an exception.
        /// </summary>
        public int UpdateDPMaster(string strDPId, string strDPName, string strDPType, string strClientBeneId,
                                                                    string s1HolderName, string s1PAN, string s1DOB,
                                                                    string s2HolderName, string s2PAN, string s2DOB,
                                                                    string s3HolderName, string s3PAN, string s3DOB,
                                                                    string strDefault, string strEnteredBy, string strStatus,
                                                                    char chMode, string strOldBenefId,
                                                                    string strGuardName, string strGuardPAN, string strGuardDOB,
                                                                    int intExchange)
        {

            DataFetcher dfFetcher = new DataFetcher(strConn);
            int nError = 0;
            try
            {
                string strErrMsg = string.Empty;
                string strQuery = "";
                int nReturn = 0;

                // The argument order here must match the procedure's parameter order, since
                // nothing is named: id, name, type, beneficiary id, three holder triples of name,
                // PAN and date of birth, default flag, entered-by, status, mode, old beneficiary
                // id, exchange, then the guardian triple. Id, DP name, type and every PAN are
                // upper-cased; holder names, dates and the other text are only trimmed.
                strQuery = "Exec stp_InsertDPDetails '" + EscapeSql(strDPId.ToUpper().Trim()) + "','" + EscapeSql(strDPName.ToUpper().Trim()) + "', '"
                    + EscapeSql(strDPType.ToUpper().Trim()) + "', ";
                strQuery += "'" + EscapeSql(strClientBeneId.Trim()) + "',";
                strQuery += "'" + EscapeSql(s1HolderName.Trim()) + "','" + EscapeSql(s1PAN.ToUpper().Trim()) + "','" + EscapeSql(s1DOB.Trim()) + "',";
                strQuery += "'" + EscapeSql(s2HolderName.Trim()) + "','" + EscapeSql(s2PAN.ToUpper().Trim()) + "','" + EscapeSql(s2DOB.Trim()) + "',";
                strQuery += "'" + EscapeSql(s3HolderName.Trim()) + "','" + EscapeSql(s3PAN.ToUpper().Trim()) + "','" + EscapeSql(s3DOB.Trim()) + "',";
                strQuery += "'" + EscapeSql(strDefault.Trim()) + "','" + EscapeSql(strEnteredBy.Trim()) + "','" + EscapeSql(strStatus.Trim()) + "','"
                            + EscapeSql(chMode.ToString()) + "','" + EscapeSql(strOldBenefId.Trim()) + "',";
                // The exchange number goes in unquoted as a numeric literal, so intExchange 2
                // produces " 2," ahead of the guardian values.
                strQuery += " " + intExchange + ",'" + EscapeSql(strGuardName.Trim()) + "','" + EscapeSql(strGuardPAN.ToUpper().Trim())
                            + "','" + EscapeSql(strGuardDOB.Trim()) + "'";

                // Convert.ToInt32 turns a null scalar into 0 but throws on DBNull or non-numeric
                // text; such a throw is caught below and yields -1.
                nReturn = Convert.ToInt32(dfFetcher.ExecuteScalar(strQuery, ref nError, ref strErrMsg));

                // Error codes 0 and 1 are not logged and any other code is; in each case the
                // scalar read above is still what the method returns.
                if (nError != 0 && nError != 1)
                {
                    LogWriter.WriteLog("DPMaster.cs", "UpdateDPMaster", strErrMsg.Trim());
                }

                return nReturn;
                

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "UpdateDPMaster", ex.Message);
                return -1;
            }
            finally
            {
                // Runs on every path, after the return value has been computed in the try or -1
                // chosen in the catch.
                if (dfFetcher != null && dfFetcher.IsConnected)
                    dfFetcher.CloseConnection();
            }

        }

        /// <summary>
        /// Same write as the overload above but with named parameters and no exchange number, so no
        /// exchange value is sent to the procedure.
        /// </summary>
        public int UpdateDPMaster(string strDPId, string strDPName, string strDPType, string strClientBeneId,
                                                                   string s1HolderName, string s1PAN, string s1DOB,
                                                                   string s2HolderName, string s2PAN, string s2DOB,
                                                                   string s3HolderName, string s3PAN, string s3DOB,
                                                                   string strDefault, string strEnteredBy, string strStatus,
                                                                   char chMode, string strOldBenefId,
                                                                   string strGuardName, string strGuardPAN, string strGuardDOB)
        {

            DataFetcher dfFetcher = new DataFetcher(strConn);
            int nError = 0;
            try
            {
                string strErrMsg = string.Empty;
                string strQuery = "";
                int nReturn = 0;

                // Because every argument is named, their order in this string need not follow the
                // procedure's declaration; the trimming and upper-casing rules match the
                // positional overload, giving for example @sDPId='IN12',@sDPName='XYZ'.
                strQuery = "Exec stp_InsertDPDetails @sDPId='" + EscapeSql(strDPId.ToUpper().Trim()) + "',@sDPName='" + EscapeSql(strDPName.ToUpper().Trim())
                    + "', @sDPType='" + EscapeSql(strDPType.ToUpper().Trim()) + "', ";
                strQuery += "@sClientBeneficiaryId='" + EscapeSql(strClientBeneId.Trim()) + "',";
                strQuery += "@s1HolderName='" + EscapeSql(s1HolderName.Trim()) + "',@s1PanNo='" + EscapeSql(s1PAN.ToUpper().Trim())
                            + "',@s1DOB='" + EscapeSql(s1DOB.Trim()) + "',";
                strQuery += "@s2HolderName='" + EscapeSql(s2HolderName.Trim()) + "',@s2PanNo='" + EscapeSql(s2PAN.ToUpper().Trim())
                            + "',@s2DOB='" + EscapeSql(s2DOB.Trim()) + "',";
                strQuery += "@s3HolderName='" + EscapeSql(s3HolderName.Trim()) + "',@s3PanNo='" + EscapeSql(s3PAN.ToUpper().Trim())
                            + "',@s3DOB='" + EscapeSql(s3DOB.Trim()) + "',";
                strQuery += "@sDefault='" + EscapeSql(strDefault.Trim()) + "',@sEnteredBy='" + EscapeSql(strEnteredBy.Trim())
                            + "',@sStatus='" + EscapeSql(strStatus.Trim()) + "',@chMode='" + EscapeSql(chMode.ToString()) + "',@sOldBenefId='" + EscapeSql(strOldBenefId.Trim())
                            + "',";
                strQuery += "@sGuardianName='" + EscapeSql(strGuardName.Trim()) + "',@sGuardianPANNo='" + EscapeSql(strGuardPAN.ToUpper().Trim())
                            + "',@sGuardianDOB='" + EscapeSql(strGuardDOB.Trim()) + "'";

                // As in the other overload, a null scalar becomes 0 and a DBNull or non-numeric
                // one throws into the catch, which returns -1.
                nReturn = Convert.ToInt32(dfFetcher.ExecuteScalar(strQuery, ref nError, ref strErrMsg));

                if (nError != 0 && nError != 1)
                {
                    LogWriter.WriteLog("DPMaster.cs", "UpdateDPMaster", strErrMsg.Trim());
                }

                return nReturn;


            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "UpdateDPMaster", ex.Message);
                return -1;
            }
            finally
            {
                if (dfFetcher != null && dfFetcher.IsConnected)
                    dfFetcher.CloseConnection();
            }

        }
        #endregion

        #region Delete AAA.DPMaster Details

        /// <summary>
        /// Deactivates a depository account through stp_CheckAndInactive rather than deleting rows.
        /// strDPId is accepted but not sent. Returns the procedure's return value, or -1 on a
        /// database error or exception.
        /// </summary>
        public int DeleteFromIPODPMaster(string strDPId, string strBeneId, string strEnteredBy)
        {
            DataFetcher dfFetcher = new DataFetcher(strConn);
            try
            {
                int iRetVal = 0;
                int iErr = 0;
                string strErrMsg = "";
                // Declares the two variables that receive the procedure's output values; this
                // prefix has to come before the Exec in the same batch so the output arguments can
                // refer to them.
                string strQuery = "Declare @nReturn int Declare @sOutPutMsg varchar";
                // Appended after the spliced arguments: passes both variables as output arguments
                // plus a final literal 1, then selects each so their values come back as result
                // sets.
                string strExecQuery = ",@nReturn output,@sOutPutMsg output,1  Select @nReturn  Select @sOutPutMsg";
                string strFinalQuery;

                // The beneficiary id and entered-by user are trimmed and quoted; the fixed
                // literals 4, an empty string and 1 fill the other positions. For beneficiary "b9"
                // and user "u1" the batch reads Declare @nReturn int Declare @sOutPutMsg varchar
                // Exec stp_CheckAndInactive 'b9',4,'',1,'u1',@nReturn output,@sOutPutMsg output,1
                // followed by the two Selects.
                strFinalQuery = strQuery + " Exec stp_CheckAndInactive '" + EscapeSql(strBeneId.Trim()) + "'," + 4 + ",'',"
                    + 1 + ",'" + EscapeSql(strEnteredBy.Trim()) + "'" + strExecQuery + "";

                
                // The whole batch goes out as one command; the single scalar the fetcher returns
                // is converted to int, with null becoming 0.
                iRetVal = Convert.ToInt32(dfFetcher.ExecuteScalar(strFinalQuery, ref iErr, ref strErrMsg));

                // Unlike UpdateDPMaster, error code 1 is not tolerated here; it is logged and
                // replaces the scalar like any other nonzero code.
                if (iErr != 0)
                {
                    LogWriter.WriteLog("IPOError.aspx", "StrQuery ", strErrMsg.Trim());
                    return -1;
                }

                return iRetVal;

            }
            catch (Exception ex)
            {
                // Closes the connection before logging; the finally below still runs afterwards
                // and calls CloseConnection again only if IsConnected is still true.
                dfFetcher.CloseConnection();
                LogWriter.WriteLog("DPMaster.cs", "DeleteFromIPODPMaster", ex.Message);
                return -1;
            }
            finally
            {
                if (dfFetcher != null && dfFetcher.IsConnected)
                    dfFetcher.CloseConnection();
            }

        }
        #endregion

        #region Get User Details

        /// <summary>
        /// Fetches a user's record through stp_GetUserList with view code 'A' and four empty
        /// filters, the user id in the sixth position; returns the table, or null on failure.
        /// </summary>
        public DataTable GetUserDetails(string strUserId)
        {
            DataFetcher dfFetcher = new DataFetcher(strConn);
            try
            {
                int nError = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dbUserMaster = new DataTable();


                // The user id is neither trimmed nor upper-cased, so surrounding spaces reach the
                // procedure; a null id is sent as ''.
                strQuery = "Exec stp_GetUserList 'A', '', '', '', '', '" + EscapeSql(strUserId) + "'";
                try
                {
                    dbUserMaster = dfFetcher.ExecuteTable(strQuery, ref nError, ref strErrMsg);
                }
                finally
                {
                    if (dfFetcher != null && dfFetcher.IsConnected)
                        dfFetcher.CloseConnection();

                }

                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "GetUserDetails", strErrMsg.Trim());
                    return null;
                }
                else return dbUserMaster;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "GetUserDetails", ex.Message);
                return null;
            }
        }
        #endregion

        #region Insert into AAA.DPMapping

        /// <summary>
        /// Adds or changes a user-to-account mapping through stp_InsertDPMappingNew with positional
        /// arguments, including the exchange, mode, previous account and beneficiary ids and a
        /// default-account flag; returns the scalar, or -1 after an exception.
        /// </summary>
        public int InsertDPMappingNew(string strUserId, string strDPId, string strBeneficiaryId, int iExchange,
            string strEnteredBy, string intMode, string strDPOld, string strClientBeniOld, char chDefalutDP)
        {

            DataFetcher dfFetcher = new DataFetcher(strConn);
            int nError = 0;
            try
            {
                string strErrMsg = string.Empty;
                string strQuery = "";
                int nReturn = 0;

                // Only strDPId is trimmed and upper-cased; the other strings are sent as given
                // apart from quote doubling. iExchange is quoted like the strings, so 2 is sent as
                // '2', and chDefalutDP becomes a one-character literal.
                strQuery = "Exec stp_InsertDPMappingNew '" + EscapeSql(strUserId) + "','" + EscapeSql(strDPId.ToUpper().Trim()) + "','"
                    + EscapeSql(strBeneficiaryId) + "','" + iExchange + "','" + EscapeSql(strEnteredBy) + "','" + EscapeSql(intMode) + "','" + EscapeSql(strDPOld) + "','"
                    + EscapeSql(strClientBeniOld) + "','" + EscapeSql(chDefalutDP.ToString()) + "'" +"";


                // A nonzero error code is logged, but the converted scalar is still returned; a
                // null scalar converts to 0.
                nReturn = Convert.ToInt32(dfFetcher.ExecuteScalar(strQuery, ref nError, ref strErrMsg));

                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "InsertDPMapping", strErrMsg.Trim());
                }

                return nReturn;


            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "InsertDPMapping", ex.Message);
                return -1;
            }
            finally
            {
                if (dfFetcher != null && dfFetcher.IsConnected)
                    dfFetcher.CloseConnection();
            }
        }

        /// <summary>
        /// Same mapping write as the overload above but with named parameters and no exchange
        /// number, so each value is matched to its procedure parameter by name.
        /// </summary>
        public int InsertDPMappingNew(string strUserId, string strDPId, string strBeneficiaryId,
            string strEnteredBy, string strMode, string strDPOld, string strClientBeniOld, char chDefalutDP)
        {

            DataFetcher dfFetcher = new DataFetcher(strConn);
            int nError = 0;
            try
            {
                string strErrMsg = string.Empty;
                string strQuery = "";
                int nReturn = 0;

                // Named arguments send the mode to @sMode and the old pair to @sOldDPId and
                // @sOldClientBeneficiaryId regardless of their order here; as before only the
                // account id is trimmed and upper-cased.
                strQuery = "Exec stp_InsertDPMappingNew @sUserId='" + EscapeSql(strUserId) + "',@sDPId='" + EscapeSql(strDPId.ToUpper().Trim())
                    + "',@sClientBeneficiaryId='" + EscapeSql(strBeneficiaryId) + "',@sEnteredBy='" + EscapeSql(strEnteredBy) + "',@sMode='"
                    + EscapeSql(strMode) + "',@sOldDPId='" + EscapeSql(strDPOld) + "',@sOldClientBeneficiaryId='"
                    + EscapeSql(strClientBeniOld) + "',@sDefaultDP='" + EscapeSql(chDefalutDP.ToString()) + "'" + ""; 

                nReturn = Convert.ToInt32(dfFetcher.ExecuteScalar(strQuery, ref nError, ref strErrMsg));

                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "InsertDPMapping", strErrMsg.Trim());
                }

                return nReturn;


            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "InsertDPMapping", ex.Message);
                return -1;
            }
            finally
            {
                if (dfFetcher != null && dfFetcher.IsConnected)
                    dfFetcher.CloseConnection();
            }
        }

        /// <summary>
        /// Simpler mapping insert through stp_InsertDPMapping taking only user, account,
        /// beneficiary, exchange and entered-by, all positional; returns the scalar, or -1 after an
        /// exception.
        /// </summary>
        public int InsertDPMapping(string strUserId, string strDPId, string strBeneficiaryId, int iExchange , 
            string strEnteredBy)
        {

            DataFetcher dfFetcher = new DataFetcher(strConn);
            int nError = 0;
            try
            {
                string strErrMsg = string.Empty;
                string strQuery = "";
                int nReturn = 0;

                // For user "u1", account " in12 ", beneficiary "b9", exchange 1 and entered-by
                // "adm" the statement is Exec stp_InsertDPMapping 'u1','IN12','b9','1','adm'.
                strQuery = "Exec stp_InsertDPMapping '" + EscapeSql(strUserId) + "','" + EscapeSql(strDPId.ToUpper().Trim()) + "','"
                    + EscapeSql(strBeneficiaryId) + "','" + iExchange + "','" + EscapeSql(strEnteredBy) + "'";

                nReturn = Convert.ToInt32(dfFetcher.ExecuteScalar(strQuery, ref nError, ref strErrMsg));

                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "InsertDPMapping", strErrMsg.Trim());
                }

                return nReturn;


            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "InsertDPMapping", ex.Message);
                return -1;
            }
            finally
            {
                if (dfFetcher != null && dfFetcher.IsConnected)
                    dfFetcher.CloseConnection();
            }
        }
        #endregion

        #region Get DPMapping Details
        /// <summary>
        /// Lists a user's account mappings via stp_GetDPMapping, passing the user id untrimmed;
        /// returns the table, or null on failure.
        /// </summary>
        public DataTable GetClientDPDetails(string strUserId)
        {
            DataFetcher dfFetcher = new DataFetcher(strConn);
            try
            {
                int nError = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dbUserDPMaster = new DataTable();


                strQuery = "Exec stp_GetDPMapping '" + EscapeSql(strUserId) + "'";
                try
                {
                    dbUserDPMaster = dfFetcher.ExecuteTable(strQuery, ref nError, ref strErrMsg);
                }
                finally
                {
                    if (dfFetcher != null && dfFetcher.IsConnected)
                        dfFetcher.CloseConnection();

                }

                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "GetClientDPDetails", strErrMsg.Trim());
                    return null;
                }
                else return dbUserDPMaster;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "GetClientDPDetails", ex.Message);
                return null;
            }

          
        }

        /// <summary>
        /// Reads the mapping for one user and beneficiary id through stp_GetDPMappingNew; both
        /// values are sent untrimmed, and a null one becomes ''.
        /// </summary>
        public DataTable GetSingleClientDPDetails(string strUserId, string strBeneficiaryId)
        {
            DataFetcher dfFetcher = new DataFetcher(strConn);
            try
            {
                int nError = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dbUserDPMaster = new DataTable();


                strQuery = "Exec stp_GetDPMappingNew '" + EscapeSql(strUserId) + "','" + EscapeSql(strBeneficiaryId) + "'";
                try
                {
                    dbUserDPMaster = dfFetcher.ExecuteTable(strQuery, ref nError, ref strErrMsg);
                }
                finally
                {
                    if (dfFetcher != null && dfFetcher.IsConnected)
                        dfFetcher.CloseConnection();

                }

                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "GetSingleClientDPDetails", strErrMsg.Trim());
                    return null;
                }
                else return dbUserDPMaster;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "GetSingleClientDPDetails", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Runs stp_GetUniqueDPList with no arguments, so nothing is spliced or escaped; returns
        /// the table, or null on failure.
        /// </summary>
        public DataTable GetUniqueDP()
        {
            DataFetcher dfFetcher = new DataFetcher(strConn);
            try
            {
                int nError = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dbUserDPMaster = new DataTable();

                strQuery = "Exec stp_GetUniqueDPList";

                try
                {
                    dbUserDPMaster = dfFetcher.ExecuteTable(strQuery, ref nError, ref strErrMsg);
                }
                finally
                {
                    if (dfFetcher != null && dfFetcher.IsConnected)
                        dfFetcher.CloseConnection();

                }

                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "GetUniqueDP", strErrMsg.Trim());
                    return null;
                }
                else return dbUserDPMaster;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "GetUniqueDP", ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Returns the table stp_GetALLDPMapping yields for the given user id, sent untrimmed, or
        /// null on failure.
        /// </summary>
        public DataTable GetAllDPMappings(string strUserId)
        {
            DataFetcher dfFetcher = new DataFetcher(strConn);
            try
            {
                int nError = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dbUserDPMaster = new DataTable();


                strQuery = "Exec stp_GetALLDPMapping '" + EscapeSql(strUserId) + "'";
                try
                {
                    dbUserDPMaster = dfFetcher.ExecuteTable(strQuery, ref nError, ref strErrMsg);
                }
                finally
                {
                    if (dfFetcher != null && dfFetcher.IsConnected)
                        dfFetcher.CloseConnection();

                }

                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "GetAllDPMappings", strErrMsg.Trim());
                    return null;
                }
                else return dbUserDPMaster;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "GetUniqueDP", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Exchange-filtered form of GetDPList: the same view, id, name and beneficiary filters,
        /// with the exchange number inserted unquoted as the second argument.
        /// </summary>
        public  DataTable GetDPListExchangeWise(string strView, int intExchgNo, string strDPId, 
            string strDPNameLike, string strClientBenefIdLike)
        {
            DataFetcher dfFetcher = new DataFetcher(strConn);
            try
            {
                int nError = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dbDPMaster = new DataTable();

                // For view "A", exchange 3, id " in12 ", name "ab" and beneficiary "" the
                // statement is Exec stp_GetDPListExchangeWise 'A',3,'IN12', 'AB',''.
                strQuery = "Exec stp_GetDPListExchangeWise '" + EscapeSql(strView) + "'," + intExchgNo + ",'" + EscapeSql(strDPId.ToUpper().Trim()) + "', '"
                                    + EscapeSql(strDPNameLike.ToUpper().Trim()) + "','" + EscapeSql(strClientBenefIdLike.Trim()) + "'";

                try
                {
                    dbDPMaster = dfFetcher.ExecuteTable(strQuery, ref nError, ref strErrMsg);
                }
                finally
                {
                    if (dfFetcher != null && dfFetcher.IsConnected)
                        dfFetcher.CloseConnection();

                }

                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "strQuery", "Error occurred thru stp_GetDPListExchangeWise: " + strErrMsg.Trim());
                    return null;
                }
                else return dbDPMaster;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "GetDPMaster", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reads a user's mappings filtered by the default flag and an exchange number through
        /// stp_GetDefaultDPMapping; returns the table, or null on failure.
        /// </summary>
        public DataTable GetClientDefaultDPDetails(string strUserId, char chDefaultDP, int intExchange)
        {
            DataFetcher dfFetcher = new DataFetcher(strConn);
            try
            {
                int nError = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dbUserDPMaster = new DataTable();

                // The user id is trimmed, the flag quoted as one character and the exchange
                // appended unquoted, so user " u1 ", flag 'Y' and exchange 1 give Exec
                // stp_GetDefaultDPMapping 'u1','Y',1.
                strQuery = "Exec stp_GetDefaultDPMapping '" + EscapeSql(strUserId.Trim()) + "','"
                    + EscapeSql(chDefaultDP.ToString()) + "'," + intExchange  + "";

                try
                {
                    dbUserDPMaster = dfFetcher.ExecuteTable(strQuery, ref nError, ref strErrMsg);
                }
                finally
                {
                    if (dfFetcher != null && dfFetcher.IsConnected)
                        dfFetcher.CloseConnection();

                }

                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "GetClientDefaultDPDetails", strErrMsg.Trim());
                    return null;
                }
                else return dbUserDPMaster;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "GetClientDefaultDPDetails", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Finds the users mapped to an account and beneficiary id through stp_GetUserForDP;
        /// returns the table, or null on failure.
        /// </summary>
        public DataTable GetClientForDPDetails(string strDPId, string strClientBanId)
        {
            DataFetcher dfFetcher = new DataFetcher(strConn);
            try
            {
                int nError = 0;
                string strErrMsg = string.Empty;
                string strQuery = string.Empty;
                DataTable dbUserDPMaster = new DataTable();


                // The account id is trimmed but keeps its case, unlike most lookups here, and the
                // beneficiary id is passed as given; a null beneficiary id becomes ''.
                strQuery = "Exec stp_GetUserForDP '" + EscapeSql(strDPId.Trim()) + "','" + EscapeSql(strClientBanId) + "'";

                try
                {
                    dbUserDPMaster = dfFetcher.ExecuteTable(strQuery, ref nError, ref strErrMsg);
                }
                finally
                {
                    if (dfFetcher != null && dfFetcher.IsConnected)
                        dfFetcher.CloseConnection();

                }

                if (nError != 0)
                {
                    LogWriter.WriteLog("DPMaster.cs", "GetClientForDPDetails", strErrMsg.Trim());
                    return null;
                }
                else return dbUserDPMaster;

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPMaster.cs", "GetClientForDPDetails", ex.Message);
                return null;
            }
        }
        #endregion
    }
}
