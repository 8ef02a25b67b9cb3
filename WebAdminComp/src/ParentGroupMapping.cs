/*
 * Reads, writes and removes the link between a client and a parent group through stored
 * procedures, and lists the users of a group that an administrator can see. Each public method
 * builds a fresh DataFetcher into the shared df field, runs quote-escaped SQL text, and closes the
 * connection in finally when it is still open. GetParentGroupMappingDetails is the only method
 * that fills GroupId and ClientId; the others take their values as parameters and ignore those
 * properties. Failures are logged and reported as -1 or null rather than thrown.
 */
using System;
using GenericDBManipulation;
using System.Data;
using WebAdminComp;

namespace WebAdminComp
{
    public class ParentGroupMapping
    {
        #region Constructor
        /// <summary>
        /// Connection string given at construction; every call opens its own DataFetcher from it.
        /// </summary>
        private string strConn;
        /// <summary>
        /// Overwritten by each public method, so it carries nothing from one call into the next.
        /// </summary>
        private DataFetcher df;
        public ParentGroupMapping(string strConnectionString)
        {
            strConn = strConnectionString;
        }
        #endregion
        #region User Defined Variables
        /// <summary>
        /// Set only by a successful GetParentGroupMappingDetails; they keep their previous values
        /// when that call returns -2 or -1.
        /// </summary>
        private string strGroupId = string.Empty;
        private string strClientId = string.Empty;
        
        public string GroupId
        {
            get { return strGroupId; }
            set { strGroupId = value; }
        }
        public string ClientId
        {
            get { return strClientId; }
            set { strClientId = value; }
        }
        #endregion

        #region GetParentGroupMappingDetails
        /// <summary>This function fetches the Client Id and Parent Group Id mapped.</summary>
        /// <returns>if it returns 0 , all the arguments are set with the values fetched from the database.If
        /// it returns -2, there is no mapping done, if it returns -1, an exception has occured</returns>
        /// <remarks>The properties have to be passed appropriately,as per the condition specified in the above summary
        /// before calling this function</remarks>
        /// <example>none</example>
        public int GetParentGroupMappingDetails(string sClientId)
        {
            // The outer catch covers the DataFetcher constructor and any exception that passes
            // through the inner finally, mapping both to -1.
            try
            {
                int intErr = 0;
                string strErrMsg = "";
                string strQuery = "";
                DataTable dtblData = new DataTable();

                df = new DataFetcher(strConn);
                try
                {
                    // SqlText doubles single quotes so the client id stays inside one SQL string
                    // literal, as in ab'c becoming 'ab''c'.
                    strQuery = "Exec stp_GetParentGrpMappingDetails '" + SqlText(sClientId) + "'";
                    dtblData = df.ExecuteTable(strQuery, ref intErr, ref strErrMsg, 0);
                    if (intErr != 0)
                    {
                        LogWriter.WriteLog("ParentGroupMapping", "GetParentGroupMappingDetails", strErrMsg);
                        return -1;
                    }
                    // Only the first row is read; if the procedure returns several mappings, the
                    // rest are ignored.
                    if (dtblData.Rows.Count > 0)
                    {
                        // Both columns come back as strings; a DBNull value becomes an empty
                        // string through ToString.
                        strGroupId = dtblData.Rows[0]["sGroupId"].ToString();
                        strClientId = dtblData.Rows[0]["sUserId"].ToString();
                        return 0;
                    }
                    else
                    {
                        // -2 separates no mapping found from a failed query, which returns -1.
                        return -2;
                    }

                }
                finally
                {
                    if (df != null && df.IsConnected) df.CloseConnection();
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("ParentGroupMapping", "GetParentGroupMappingDetails", ex.Message);
                return -1;
            }
        }
        #endregion

        #region UpdateParentGroupMapping
        /// <summary>This function updates the mapping.</summary>
        /// <returns>0 on complete success,else -1.</returns>
        /// <remarks>None</remarks>
        /// <example>none</example>
        public int UpdateParentGroupMapping(string sClientID, string sGroupID, string strUserID)
        {
            try
            {
                int intErrNo = 0;
                string strErrMsg = "";
                string strQuery = "";
                df = new DataFetcher(strConn);
                try
                {
                    // The fourth procedure argument is the literal 0 on every call from here.
                    strQuery = "Exec stp_UpdateParentGroupMapping " + "'" + SqlText(sClientID) + "','" + SqlText(sGroupID) + "','" + SqlText(strUserID) + "', 0";                    
                    // Any scalar the procedure returns is discarded; success depends only on
                    // intErrNo staying 0.
                    df.ExecuteScalar(strQuery, ref intErrNo, ref strErrMsg);
                    if (intErrNo != 0)
                    {
                        LogWriter.WriteLog("ParentGroupMapping", "UpdateParentGroupMapping", strErrMsg);
                        return -1;
                    }
                    return 0;
                }
                finally
                {
                    if (df != null && df.IsConnected) df.CloseConnection();
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("ParentGroupMapping", "UpdateParentGroupMapping", ex.Message);
                return -1;
            }
        }
        #endregion

        #region DeleteParentGroupMapping
        /// <summary>This function deletes the parent group mapped.</summary>
        /// <remarks>None</remarks>
        /// <example>none</example>
        public int DeleteParentGroupMapping(string sClientID)
        {
            try
            {
                int intErr = 0;
                string strErrMsg = "";
                string strQuery = "";
                df = new DataFetcher(strConn);
                try
                {
                    strQuery = "Exec stp_DeleteParentGroupMapping " + "'" + SqlText(sClientID) + "'";
                    // As in the update, the scalar result is ignored and only intErrNo decides
                    // between 0 and -1.
                    df.ExecuteScalar(strQuery, ref intErr, ref strErrMsg);
                    if (intErr != 0)
                    {
                        LogWriter.WriteLog("ParentGroupMapping", "DeleteParentGroupMapping", strErrMsg);
                        return -1;
                    }
                    return 0;
                }
                finally
                {
                    if (df != null && df.IsConnected) df.CloseConnection();
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("ParentGroupMapping", "DeleteParentGroupMapping", ex.Message);
                return -1;
            }
        }
        #endregion


        #region GetParentGroupMappedUsers
        /// <summary>This function fetches the mapped parent group users.</summary>
        /// <returns>Table containing details of mapped parent group users 
        /// else null if an exception occurs.</returns>
        /// <remarks>none</remarks>
        /// <example>none</example>
        public DataTable GetParentGroupMappedUsers(string sGroupID, string strAdminId)
        {
            try
            {
                int intErr = 0, intErrNo = 0;
                string strErrMsg = "";
                string strQuery = "";
                DataTable dtblRetail = new DataTable();
                DataTable dtblMapped = new DataTable();
                df = new DataFetcher(strConn);
                DataTable dtblRMU = new DataTable();
                try
                {
                    // The first query lists the administrator's users with type 'Y', the same
                    // value UserMaintance names strRETAIL.
                    strQuery = "Exec stp_GetAllMappedUsers '" + SqlText(strAdminId) + "','Y'";

                    dtblRetail = df.ExecuteTable(strQuery, ref intErrNo, ref strErrMsg, 0);
                    if (intErrNo != 0)
                    {
                        LogWriter.WriteLog("ParentGroupMapping", "GetParentGroupMappingDetails", strErrMsg);
                        return null;
                    }
                    // A group id of "0", after trimming, skips the group filter and returns the
                    // whole administrator list; a null sGroupID throws here and ends in the catch,
                    // returning null.
                    if (sGroupID.Trim() == "0")
                    {
                        return dtblRetail;
                    }
                    else
                    {
                        strQuery = "Exec stp_GetParentGroupUsers '" + SqlText(sGroupID) + "'";
                        dtblMapped = df.ExecuteTable(strQuery, ref intErr, ref strErrMsg, 0);
                        if (intErr != 0)
                        {
                            LogWriter.WriteLog("ParentGroupMapping", "GetParentGroupMappingDetails", strErrMsg);
                            return null;
                        }
                        // The result has a single sUserId column holding the first column of each
                        // matching group row, in the order of the administrator's rows. Example:
                        // administrator rows U1, U2, U3 and group rows U2, U3, U4 give U2, U3; a
                        // user listed twice in the group appears twice.
                        DataTable dtblTemp = new DataTable();
                        dtblTemp.Columns.Add("sUserId", typeof(string));
                        DataRow[] dtrows;
                        foreach (DataRow dr in dtblRetail.Rows)
                        {
                            // The filter is a DataTable expression, which also escapes a single
                            // quote by doubling it, so SqlText serves here as well as in SQL.
                            dtrows = dtblMapped.Select("sUserId= '" + SqlText(dr["sUserId"].ToString()) + "'");

                            for (int intCount = 0; intCount < dtrows.Length; intCount++)
                            {
                                DataRow drCopy = dtblTemp.NewRow();
                                drCopy[0] = dtrows[intCount][0];
                                dtblTemp.Rows.Add(drCopy);
                            }
                        }
                        return dtblTemp;
                    }
                }
                finally
                {
                    if (df != null && df.IsConnected) df.CloseConnection();
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("ParentGroupMapping", "GetParentGroupMappingDetails", ex.Message);
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Doubles every single quote for use inside a quoted literal; null is returned as null,
        /// and concatenating null into the query adds nothing, leaving an empty literal ''.
        /// </summary>
        private static string SqlText(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }
    }
}
