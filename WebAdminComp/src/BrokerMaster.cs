/*
 * Reads and maintains broker master records through stored procedures called with a DataFetcher.
 * Lookups return a DataTable, or null on failure. GetBrokerDetails copies one broker into the
 * read-only BrokerCode, BrokerName and Status properties. InsertUpdateBrokerDetails turns the
 * procedure's scalar result into a status code, and CheckBrokerCodeInTrans returns an output
 * parameter of stp_CheckRecord. Each method opens its own connection and closes it in a finally
 * block. Errors go to LogWriter.
 */
using System;
using System.Data;
using GenericDBManipulation;


namespace WebAdminComp
{
    public class BrokerMaster
    {
        private string strConn;
        /// <summary>
        /// Reassigned by each method except CheckBrokerCodeInTrans, which uses its own local
        /// fetcher.
        /// </summary>
        DataFetcher df;


        #region VARIABLE DECLARATIONS

        /// <summary>
        /// These three fields are filled only by a successful GetBrokerDetails and otherwise keep
        /// their defaults.
        /// </summary>
        private string strBrokerCode = string.Empty;
        private string strBrokerName = string.Empty;
        /// <summary>
        /// Holds the nDeleteFlag column, exposed as Status.
        /// </summary>
        private int intStatus = 0;
        
        #endregion

        #region PROPERTIES

        public string BrokerCode
        {
            get
            {
                return this.strBrokerCode; 
            }
        }
        
        public string BrokerName
        {
            get
            {
                return this.strBrokerName; 
            }
        }
        
        public int Status 
        {
            get
            {
                return this.intStatus; 
            }
        }        

        #endregion

        #region Constructor

        public BrokerMaster(string strConnectionString)
        {
            strConn = strConnectionString;
        }

        /// <summary>
        /// Doubles single quotes for embedding in quoted SQL literals; null becomes an empty
        /// literal once concatenated.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion


        /********************************************/

        #region GetBrokerMasterDetails

        /// <summary>
        /// To Get Broker Details
        /// </summary>
        public DataTable GetBrokerMasterDetails()
        {
            try
            {
                int nError = 0;
                string strMessage = "";
                string strQuery = "";
                DataTable dtbl = new DataTable();

                df = new DataFetcher(strConn);

                // No arguments, so there is nothing to escape.
                strQuery = "Exec stp_GetBrokerListDetails";
                try
                {
                    dtbl = df.ExecuteTable(strQuery, ref nError, ref strMessage);
                    
                    if (nError != 0)
                    {
                        LogWriter.WriteLog("BrokerMaster.cs", "GetBrokerMasterDetails", strMessage);
                        // Null signals a failure; an empty table means the procedure returned no
                        // rows.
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
                LogWriter.WriteLog("BrokerMaster.cs", "GetBrokerMasterDetails", err.Message);
                return null;
            }
        }

        #endregion


        #region GetBrokerDetails

        /// <summary>
        /// To Get Broker Details
        /// </summary>
        public int GetBrokerDetails(string sBrokerCode)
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
                    // For broker code B1 this sends: Exec stp_GetBrokerDetails 'B1'.
                    strQuery = "Exec stp_GetBrokerDetails '" + SqlText(sBrokerCode) + "'";
                    dtbl = df.ExecuteTable(strQuery, ref nError, ref strMessage);

                    if (nError != 0)
                    {
                        LogWriter.WriteLog("BrokerMaster.cs", "GetBrokerDetails", strMessage);
                        return -1;
                    }
                    // Returns -2 when no broker matches, and the properties keep their earlier
                    // values.
                    if (dtbl.Rows.Count > 0)
                    {
                        this.strBrokerCode = dtbl.Rows[0]["sBrokerCode"].ToString();
                        this.strBrokerName = dtbl.Rows[0]["sBrokerName"].ToString();
                        // The flag is parsed from its text form. A DBNull value gives an empty
                        // string, which throws, so the outer catch returns -1 after code and name
                        // have already been updated.
                        this.intStatus = Convert.ToInt32(dtbl.Rows[0]["nDeleteFlag"].ToString());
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
                LogWriter.WriteLog("BrokerMaster.cs", "GetBrokerDetails", err.Message);
                return -1;
            }
        }

        #endregion


        #region GetActiveBrokerList

        /// <summary>
        /// To Get Active Broker list
        /// </summary>
        public DataTable GetActiveBrokerList()
        {
            try
            {
                int nError = 0;
                string sMessage = string.Empty;
                string strQuery = string.Empty;
                DataTable dtbl = new DataTable();

                df = new DataFetcher(strConn);

                strQuery = "Exec stp_GetActiveBrokerList";
                try
                {
                    // Unlike the methods above, this one closes the connection before inspecting
                    // nError, so the error check runs with the fetcher already closed.
                    dtbl = df.ExecuteTable(strQuery, ref nError, ref sMessage);
                }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }

                if (nError != 0)
                {
                    LogWriter.WriteLog("BrokerMaster.cs", "GetActiveBrokerList", sMessage);
                    return null;
                }
                else
                {
                    return dtbl;
                }
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("BrokerMaster.cs", "GetActiveBrokerList", err.Message);
                return null;
            }
        }
        #endregion


        #region InsertUpdateBrokerDetails

        /// <summary>
        /// To Insert / To Update a Record In the BrokerMaster
        /// </summary>
        /// <param name="sBrokerCode"></param>
        /// <param name="sBrokerName"></param>
        /// <param name="iStatus"></param>
        /// <param name="sUserId"></param>
        /// <param name="sMode"></param>
        /// <returns></returns>
        public int InsertUpdateBrokerDetails(string sBrokerCode, string sBrokerName, int iStatus, string sUserId, string sMode)
        {
            try
            {
                int nError = 0;
                int nMode = 0;
                int ReturnValue = 0;

                // E selects 0 and A selects 1. Any other mode leaves nMode at 0, the same value as
                // E.
                if (sMode == "E")
                {
                    nMode = 0;//For Update
                }
                else if (sMode == "A")
                {
                    nMode = 1;//For Insert
                }

                string strMessage = "";
                string strQuery = "";

                df = new DataFetcher(strConn);

                // With code B1, name North, status 1, user U1 and mode A, this gives: exec
                // stp_InsertUpdateBrokerDetails 'B1','North',1,'U1',1. The status and mode are
                // inserted as bare numbers.
                strQuery = "exec stp_InsertUpdateBrokerDetails '" + SqlText(sBrokerCode) + "','" + SqlText(sBrokerName) + "'," + iStatus + ",'" + SqlText(sUserId) + "'," + nMode;
                // A null scalar converts to 0. A non-numeric scalar throws and is handled by the
                // outer catch.
                try { ReturnValue = Convert.ToInt32(df.ExecuteScalar(strQuery, ref nError, ref strMessage)); }
                finally
                {
                    if (df != null && df.IsConnected)
                        df.CloseConnection();
                }

                if (nError != 0)
                {
                    LogWriter.WriteLog("BrokerMaster.cs", "InsertUpdateBrokerDetails", strMessage);
                    return -1;
                }
                else
                {
                    // In add mode, a procedure result of -1 becomes -2, -2 becomes -3 and anything
                    // else becomes 0. In edit mode only -2 is mapped, to -3, so -1 gives 0.
                    if (sMode == "A")
                    {
                        if (ReturnValue == -1)
                            return -2;

                        if (ReturnValue == -2)
                            return -3;
                        else
                            return 0;
                    }
                    else if (sMode == "E")
                    {
                        if (ReturnValue == -2)
                            return -3;
                        
                        else
                            return 0;
                    }
                }
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("BrokerMaster.cs", "InsertUpdateBrokerDetails", err.Message);
                return -1;
            }
            // Reached only without a database error when sMode is neither A nor E, so such calls
            // report 0.
            return 0;
        }

        #endregion


        #region CheckInTransaction

        /// <summary>
        /// Returns the integer that stp_CheckRecord writes to its output parameter for this broker
        /// code, or -1 when the call fails or throws.
        /// </summary>
        public int CheckBrokerCodeInTrans(string strBrokerCode)
        {
            // This local fetcher hides the df field, so the field is not touched here.
            DataFetcher df = new DataFetcher(strConn);

            int nError = 0;
            
            try
            {
                string strMessage   = "";
                // The batch declares @nReturn, passes it as the output argument after the code and
                // the number 2, then selects it so that ExecuteScalar receives the value.
                string strQuery     = "declare @nReturn int Exec stp_CheckRecord '" + SqlText(strBrokerCode) + "',2,@nReturn output select @nReturn ";
                int nResult = Convert.ToInt32(df.ExecuteScalar(strQuery, ref nError, ref strMessage));

                if (nError != 0)
                {
                    LogWriter.WriteLog("BrokerMaster.cs", "StrQuery", strMessage.Trim());
                    return -1;
                }
                else
                {
                    return nResult;
                }
            }
            catch (Exception err)
            {
                LogWriter.WriteLog("BrokerMaster.cs", "UpdateBranchMaster", err.Message);
                return -1;
            }
            finally
            {
                // This finally belongs to the same try as the catch, so it also runs after an
                // exception has been logged.
                if (df != null && df.IsConnected)
                    df.CloseConnection();
            }
        }
        #endregion

    }
}
