/*
 * Reads, saves and deletes broker-to-client mappings by running stored procedures through a
 * DataFetcher. Each method creates a new DataFetcher in the df field and builds an Exec string,
 * with text arguments passed through SqlText. The connection is closed in a finally block, and
 * failures are logged through LogWriter. Methods that return int use 0 for success, -1 for a
 * database error or exception and, for lookups, -2 when no row came back; GetBrokerMappedUsers
 * returns null instead. The BrokerCode and ClientId properties hold values only after
 * GetUserMappedBroker has returned 0.
 */
using System;
using System.Data;
using GenericDBManipulation;

namespace WebAdminComp
{
    public class BrokerMapping
    {
        /// <summary>
        /// Connection string given to the constructor; every method passes it to a new DataFetcher.
        /// </summary>
        private string strConn;
        /// <summary>
        /// Replaced at the start of each database method and closed in that method's finally block.
        /// </summary>
        DataFetcher df;


        #region VARIABLE DECLARATIONS

        /// <summary>
        /// Empty until GetUserMappedBroker finds a row.
        /// </summary>
        private string strBrokerCode = string.Empty;
        private string strClientId   = string.Empty;

        #endregion

        #region PROPERTIES

        public string BrokerCode
        {
            get
            {
                return this.strBrokerCode; 
            }
        }
        
        /// <summary>
        /// Settable by callers, but a successful GetUserMappedBroker overwrites it with the sUserId
        /// column.
        /// </summary>
        public string ClientId
        {
            get
            {
                return this.strClientId; 
            }
            set
            {
                this.strClientId = value;
            }
        }
        
        #endregion

        #region Constructor

        public BrokerMapping(string strConnectionString)
        {
            strConn = strConnectionString;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null stays null, and concatenating null yields nothing, so the query
        /// gets ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion


        /********************************************/

        #region GetUserMappedBroker

        /// <summary>
        /// To Get GetUserMappedBroker
        /// </summary>
        public int GetUserMappedBroker(string sClientId)
        {
            // The outer try also catches exceptions from the DataFetcher constructor and from the
            // finally block, logs them and returns -1.
            try
            {
                int nError = 0;
                string strMessage = "";
                string strQuery = "";
                DataTable dtbl = new DataTable();

                df = new DataFetcher(strConn);

                try
                {
                    // For client id AB1 this sends: Exec stp_GetUserMappedBroker 'AB1'.
                    strQuery = "Exec stp_GetUserMappedBroker '" + SqlText(sClientId) + "'";
                    dtbl = df.ExecuteTable(strQuery, ref nError, ref strMessage);

                    // A nonzero nError means the fetcher reported a failure in strMessage; the
                    // fields keep their old values on this path.
                    if (nError != 0)
                    {
                        LogWriter.WriteLog("BrokerMapping.cs", "GetUserMappedBroker", strMessage);
                        return -1;
                    }
                    // Only the first row is read, and both properties are set from it. With no
                    // rows the method returns -2 and leaves the fields unchanged.
                    if (dtbl.Rows.Count > 0)
                    {
                        this.strBrokerCode = dtbl.Rows[0]["sBrokerCode"].ToString();
                        this.strClientId = dtbl.Rows[0]["sUserId"].ToString();
                        return 0;
                    }
                    else
                        return -2;
                }
                finally
                {
                    // Runs on every exit from the inner try, including the early returns, and
                    // closes only a connection that is still open.
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }

            }
            catch (Exception err)
            {
                LogWriter.WriteLog("BrokerMapping.cs", "GetUserMappedBroker", err.Message);
                return -1;
            }
        }

        #endregion


        #region GetBrokerMappedUsers

        /// <summary>
        /// To Get the users mapped to a Broker
        /// </summary>
        public DataTable GetBrokerMappedUsers(string sBrokerCode)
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
                    strQuery = "Exec stp_GetBrokerMappedUser '" + SqlText(sBrokerCode) + "'";
                    // A failed call returns null, while success can return an empty table when the
                    // broker has no mapped users.
                    dtbl = df.ExecuteTable(strQuery, ref nError, ref strMessage);

                    if (nError != 0)
                    {
                        LogWriter.WriteLog("BrokerMapping.cs", "GetBrokerMappedUsers", strMessage);
                        return null;
                    }
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }

                return dtbl;
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("BrokerMapping.cs", "GetBrokerMappedUsers", err.Message);
                return null;
            }
        }

        #endregion


        #region UpdateBrokerMapping

        /// <summary>
        /// To Insert / Update a Broker Mapping
        /// </summary>
        public int UpdateBrokerMapping(string sBrokerCode, string sClientID, string strUserID)
        {
            try
            {
                int nError = 0;
                string strMessage = "";
                string strQuery = "";

                df = new DataFetcher(strConn);

                try
                {
                    // Sends broker code, client id and user id as quoted text, followed by a
                    // literal 0 argument.
                    strQuery = "Exec stp_InsertUpdateBrokerMapping '" + SqlText(sBrokerCode) + "','" + SqlText(sClientID) + "','" + SqlText(strUserID) + "', 0";
                    // The scalar result is discarded; only nError decides between 0 and -1.
                    df.ExecuteScalar(strQuery, ref nError, ref strMessage);

                    if (nError != 0)
                    {
                        LogWriter.WriteLog("BrokerMapping.cs", "UpdateBrokerMapping", strMessage);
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
                LogWriter.WriteLog("BrokerMapping.cs", "DeleteBrokerMapping", err.Message);
                return -1;
            }
        }

        #endregion


        #region DeleteBrokerMapping

        /// <summary>
        /// To Delete a Broker Mapping
        /// </summary>
        public int DeleteBrokerMapping(string sClientID)
        {
            try
            {
                int nError = 0;
                string strMessage = "";
                string strQuery = "";

                df = new DataFetcher(strConn);

                try
                {
                    // The mapping is removed by client id alone, with no broker code.
                    strQuery = "Exec stp_DeleteBrokerMapping '" + SqlText(sClientID) + "'";
                    df.ExecuteScalar(strQuery, ref nError, ref strMessage);

                    if (nError != 0)
                    {
                        LogWriter.WriteLog("BrokerMapping.cs", "DeleteBrokerMapping", strMessage);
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
                LogWriter.WriteLog("BrokerMapping.cs", "UpdateBrokerMapping", err.Message);
                return -1;
            }
        }

        #endregion

    }
}
