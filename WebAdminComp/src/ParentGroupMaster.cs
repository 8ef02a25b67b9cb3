/*
 * Reads and maintains parent group master records through stored procedures run with a
 * DataFetcher. GetParentGroupDetails copies one group into the GroupId, GroupName, GroupDesc and
 * Status properties. InsertParentGroup checks that the group id is absent before writing, and
 * UpdateParentGroup writes without any check; both use the same update procedure. Each method
 * opens a new connection and closes it in a finally block. Results use 0 for success, -1 for
 * errors and -2 for a missing or duplicate row, or a DataTable that is null on failure.
 */
using System;
using System.Data;
using GenericDBManipulation;

namespace WebAdminComp
{
    public class ParentGroupMaster
    {
        private string strConn;
        /// <summary>
        /// Replaced in each method and closed in that method's finally block.
        /// </summary>
        DataFetcher df;


        #region VARIABLE DECLARATIONS

        /// <summary>
        /// These fields are set through the properties or by a successful GetParentGroupDetails.
        /// </summary>
        private string strGroupId = string.Empty;
        private string strGroupName = string.Empty;
        private string strGroupDesc = string.Empty;
        private int intStatus = 0;

        #endregion

        #region PROPERTIES

        public string GroupId
        {
            get
            {
                return this.strGroupId; 
            }
            set
            {
                this.strGroupId = value;
            }
        }
        
        public string GroupName
        {
            get
            {
                return this.strGroupName; 
            }
            set
            {
                this.strGroupName = value;
            }
        }
        
        public string GroupDesc
        {
            get
            {
                return this.strGroupDesc; 
            }
            set
            {
                this.strGroupDesc = value;
            }
        }

        public int Status 
        {
            get
            {
                return this.intStatus; 
            }
            set
            {
                this.intStatus = value;
            }
        }        

        #endregion

        #region Constructor

        public ParentGroupMaster(string strConnectionString)
        {
            strConn = strConnectionString;
        }

        /// <summary>
        /// Doubles single quotes so text can be embedded in a quoted SQL literal; null gives an
        /// empty literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion


        /********************************************/

        #region GetParentGroupMasterDetails

        /// <summary>
        /// To Get ParentGroup Master Details
        /// </summary>
        public DataTable GetParentGroupMasterDetails(string sParentGrpIdLike)
        {
            try
            {
                int nError = 0;
                string strMessage = "";
                string strQuery = "";
                DataTable dtbl = new DataTable();

                df = new DataFetcher(strConn);

                // A % is appended after escaping, so PG is sent as 'PG%' and null or empty text as
                // '%'.
                strQuery = "Exec stp_GetParentGroups '" + SqlText(sParentGrpIdLike) + "%'";
                try
                {
                    dtbl = df.ExecuteTable(strQuery, ref nError, ref strMessage);

                    if (nError != 0)
                    {
                        LogWriter.WriteLog("ParentGroupMaster.cs", "GetParentGroupMasterDetails", strMessage);
                        return null;
                    }
                    else
                    {
                        return dtbl;
                    }
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("ParentGroupMaster.cs", "GetParentGroupMasterDetails", err.Message);
                return null;
            }
        }

        #endregion


        #region InsertParentGroup

        /// <summary>
        /// To Insert a record into Parent Group Master
        /// </summary>
        public int InsertParentGroup(string strGroupId, string strGroupName, string StrGroupDesc, int intStatus, string strUserID)
        {
            try
            {
                int nError = 0;
                string strMessage = "";
                string strQuery = "";
                DataTable dtbl = new DataTable();

                df = new DataFetcher(strConn);

                try
                {
                    // Runs the lookup first, on the same fetcher and connection as the write that
                    // follows.
                    strQuery = "Exec stp_GetParentGroupDetails '" + SqlText(strGroupId) + "'";
                    dtbl = df.ExecuteTable(strQuery, ref nError, ref strMessage);

                    if (nError != 0)
                    {
                        LogWriter.WriteLog("ParentGroupMaster", "InsertParentGroup", strMessage);
                        return -1;
                    }
                    // Any existing row stops the insert with -2 and writes nothing.
                    if (dtbl.Rows.Count > 0)
                    {
                        return -2;
                    }
                    
                    // This is the same procedure and argument list that UpdateParentGroup sends,
                    // with a trailing literal 0. For id PG1, name Gold, desc Top, status 1 and
                    // user U1 the call is: Exec stp_UpdateParentGroupMaster
                    // 'PG1','Gold','Top',1,'U1', 0.
                    strQuery = "Exec stp_UpdateParentGroupMaster '" + SqlText(strGroupId) + "','" + SqlText(strGroupName) + "','" + SqlText(StrGroupDesc) + "'," + intStatus + ",'" + SqlText(strUserID) + "', 0";
                    // The scalar result is ignored; only nError decides the outcome.
                    df.ExecuteScalar(strQuery, ref nError, ref strMessage);
                    
                    if (nError != 0)
                    {
                        LogWriter.WriteLog("ParentGroupMaster.cs", "InsertParentGroup", strMessage);
                        return -1;
                    }

                    return 0;
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("ParentGroupMaster.cs", "InsertParentGroup", err.Message);
                return -1;
            }
        }

        #endregion


        #region GetParentGroupDetails

        /// <summary>
        /// To Get ParentGroup Master Details
        /// </summary>
        public int GetParentGroupDetails(string strGrpId)
        {
            try
            {
                int nError = 0;
                string strMessage = "";
                string strQuery = "";
                DataTable dtbl = new DataTable();

                df = new DataFetcher(strConn);

                try
                {
                    strQuery = "Exec stp_GetParentGroupDetails '" + SqlText(strGrpId) + "'";
                    dtbl = df.ExecuteTable(strQuery, ref nError, ref strMessage);

                    if (nError != 0)
                    {
                        LogWriter.WriteLog("ParentGroupMaster", "GetParentGroupDetails", strMessage);
                        return -1;
                    }
                    // Only the first row is used. With no rows the method returns -2 and the
                    // properties keep their prior values.
                    if (dtbl.Rows.Count > 0)
                    {
                        this.strGroupId = dtbl.Rows[0]["sGroupId"].ToString();
                        this.strGroupName = dtbl.Rows[0]["sGroupName"].ToString();
                        this.strGroupDesc = dtbl.Rows[0]["sGroupDesc"].ToString();
                        // The status is parsed from text. An empty or non-numeric value throws
                        // into the outer catch, which returns -1 after the three text fields have
                        // already changed.
                        this.intStatus    = Convert.ToInt32(dtbl.Rows[0]["nStatus"].ToString());
                        return 0;
                    }
                    else
                        return -2;
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }

            }
            catch (Exception err)
            {
                LogWriter.WriteLog("ParentGroupMaster.cs", "GetParentGroupDetails", err.Message);
                return -1;
            }
        }

        #endregion


        #region UpdateParentGroup

        /// <summary>
        /// To Update a record in Parent Group Master
        /// </summary>
        public int UpdateParentGroup(string strGroupId, string strGroupName, string StrGroupDesc, int intStatus, string strUserID)
        {
            try
            {
                int nError = 0;
                string strMessage = "";
                string strQuery = "";

                df = new DataFetcher(strConn);

                try
                {
                    // Nothing checks whether the group exists; the result depends only on what the
                    // procedure does.
                    strQuery = "Exec stp_UpdateParentGroupMaster '" + SqlText(strGroupId) + "','" + SqlText(strGroupName) + "','" + SqlText(StrGroupDesc) + "'," + intStatus + ",'" + SqlText(strUserID) + "', 0";
                    df.ExecuteScalar(strQuery, ref nError, ref strMessage);

                    if (nError != 0)
                    {
                        LogWriter.WriteLog("ParentGroupMaster.cs", "InsertParentGroup", strMessage);
                        return -1;
                    }
                    return 0;
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("ParentGroupMaster.cs", "UpdateParentGroup", err.Message);
                return -1;
            }
        }

        #endregion


        #region GetActiveParentGroupList

        /// <summary>
        /// To Get Active ParentGroup Master list
        /// </summary>
        public DataTable GetActiveParentGroupList()
        {
            try
            {
                int nError = 0;
                string sMessage = string.Empty;
                string strQuery = string.Empty;
                DataTable dtbl = new DataTable();

                df = new DataFetcher(strConn);

                strQuery = "Exec stp_GetActiveParentGroupList";
                try
                {
                    // The connection is closed before nError is examined.
                    dtbl = df.ExecuteTable(strQuery, ref nError, ref sMessage);
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }

                if (nError != 0)
                {
                    LogWriter.WriteLog("ParentGroupMaster", "GetActiveParentGroupList", sMessage);
                    // Null signals failure; an empty table means no active groups were returned.
                    return null;
                }
                else
                {
                    return dtbl;
                }
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("ParentGroupMaster.cs", "GetParentGroupDetails", err.Message);
                return null;
            }
        }

        #endregion

    }
}
