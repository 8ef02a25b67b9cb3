using System;
using GenericDBManipulation;
using System.Data;

namespace WebAdminComp
{
    public class BranchMaster
    {
        #region Private variables
        private string strConn;
        private int intDBMethod;
        private string strUserId;
        private string strSource;     
        private GenericDBWrapper objGenDB;    
        #endregion

        #region Constructor
        public BranchMaster(string strConnectionString)
        {
            strConn = strConnectionString;
            intDBMethod = 1;    //Default value of 1 is taken. We don't want to break any functionality.
            strUserId = "";     //Default value of "" is taken. We don't want to break any functionality.
            strSource = "-WebAdminComp-BranchMaster.cs";
        }
        public BranchMaster(string strConnectionString, int intDBMethod, string strUserId, string strSource)
        {
            strConn = strConnectionString;
            this.intDBMethod = intDBMethod;
            this.strUserId = strUserId;
            this.strSource = "-WebAdminComp-BranchMaster.cs";
        }
        #endregion

        #region GetBranchMaster
        /// <summary>
        /// This function returns a datatable containing the branch list.
        /// </summary>
        public DataTable GetBranchMaster(string strView, string strBranchId, string strBranchNameLike, Int32 intStatus)
        {
            try
            {
                Int32 intErrNo = 0;
                string strErrMsg = string.Empty;
                string strQuery = "Exec stp_GetBranchList '" + SqlText(strView) + "', '" + SqlText(strBranchId.Trim()) + "', '" + SqlText(strBranchNameLike.Trim()) + "', " + intStatus;
                DataTable dt = new DataTable();

                switch (intDBMethod)
                {
                    case Constants.DB_CONNECTION_STRING:
                        DataFetcher df = new DataFetcher(strConn);//the connection string is got here
                        try
                        {
                            dt = df.ExecuteTable(strQuery, ref intErrNo, ref strErrMsg, 0);
                        }
                        finally
                        {
                            if (df != null && df.IsConnected) df.CloseConnection();
                        }

                        if (intErrNo != 0)
                        {
                            LogWriter.WriteLog("BranchMaster.cs", "strQuery", strErrMsg.Trim());
                            return null;
                        }
                        break;
                    
                    case Constants.DB_WEBSERVICE:
                        objGenDB = new GenericDBWrapper(strConn);
                        DataSet ds = objGenDB.ExecuteDataTable(strUserId, objGenDB.get_WEBADMINCon(), strQuery, 0, strSource + "-GetBranchMaster");
                        
                        if (ds == null)
                        {
                            LogWriter.WriteLog("BranchMaster.cs", "GetBranchMaster", "Web Service returns null");
                            return null;
                        }
                        dt = ds.Tables[0];
                        break;
                }
                return dt;
            }
            catch (Exception e)
            {
                LogWriter.WriteLog("BranchMaster.cs", "GetBranchMaster", e.Message);
                return null;
            }
        }

        /// <summary>
        /// This function updates the branc master with the parameters passed.
        /// </summary>
        /// <param name="strBranchId">The branch id to be updated</param>
        /// <param name="strBranchName">The name of branch</param>
        /// <param name="chNSE">Is it a NSE Office</param>
        /// <param name="chBSE">Is the branch a BSE office</param>
        /// <param name="chHO">Is the branch a HO office</param>
        /// <param name="strEnteredBy">The maker information</param>
        /// <returns>Integer value result of the operation</returns>
        public int UpdateBranchMaster(string strBranchId, string strBranchName, char chNSE, char chBSE, char chHO, string strEnteredBy, string strStatus)
        {
            DataFetcher df = new DataFetcher(strConn);
            Int32 intErrNo = 0;
            try
            {
                string strErrMsg = "";
                string strQuery = "";

                int intRes = 0;
                strQuery = "Exec stp_InsertEditBranchDetails '" + SqlText(strBranchId.ToUpper()) + "', '" +
                    SqlText(strBranchName.ToUpper()) + "', '" + chNSE + "', '" + chBSE + "', '" + chHO + "'," + "'"+ SqlText(strEnteredBy) + "', '" + SqlText(strStatus.Trim()) + "'";

                intRes = df.ExecuteQuery(strQuery, ref intErrNo, ref strErrMsg);
                if (intErrNo != 0)
                {
                    LogWriter.WriteLog("BranchMaster.cs", "StrQuery", strErrMsg.Trim());
                }
                return intErrNo;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("BranchMaster.cs", "UpdateBranchMaster", ex.Message);
                return -1;
            }
            finally
            {
                if (df != null && df.IsConnected) df.CloseConnection();
            }
        }

        /// <summary>
        /// This function updates the branc master with the parameters passed.
        /// </summary>
        /// <param name="strBranchId">The branch id to be updated</param>
        /// <param name="strEnteredBy">The maker information</param>
        /// <returns>Integer value result of the operation</returns>
        public int DeleteFromIPOBranchMaster(string strBranchId, string strEnteredBy)
        {
            DataFetcher df = new DataFetcher(strConn);
            Int32 intErrNo = 0;
            int result = 0;
            string strErrMsg = "";
            string strQuery = "";
            try
            {                
                {
                    string strData = "Declare @nReturn int Declare @sOutPutMsg varchar";
                    string strData1 = ",@nReturn output,@sOutPutMsg output,1 Select @nReturn  Select @sOutPutMsg";
                    strQuery = strData + " Exec stp_CheckAndInactive '" + SqlText(strBranchId.Trim())
                        + "'," + 1 + ",''," + 2 + ",'" + SqlText(strEnteredBy.Trim()) + "'" + strData1 + "";
                    result = Convert.ToInt32(df.ExecuteScalar(strQuery, ref intErrNo, ref strErrMsg));
                }

                if (intErrNo != 0)
                {
                    LogWriter.WriteLog("BranchMaster.aspx", "StrQuery", strErrMsg.Trim());
                    return -1;
                }
                return result;
            }
            catch (Exception ex)
            {
                df.CloseConnection();
                LogWriter.WriteLog("BranchMaster.cs", "DeleteFromIPOBranchMaster", ex.Message);
                return -1;
            }
            finally
            {
                if (df != null && df.IsConnected) df.CloseConnection();
            }
        }

        /// <summary>
        /// This function checks whether a branchcode to be deleted exists in transactions or not.
        /// </summary>
        /// <param name="strBranchCode">The Branch code to be searched for.</param>
        public int CheckBranchCodeInTransactions(string strBranchCode)
        {
            DataFetcher df = new DataFetcher(strConn);
            Int32 intErrNo = 0;
            try
            {
                string strErrMsg = "";
                string strQuery = "";
                string strData = "declare @nReturn int";
                string strData1 = ",@nReturn output select @nReturn ";

                int result = 0;
                strQuery = strData + " Exec stp_CheckRecord '" + SqlText(strBranchCode) + "',1" + strData1;
                result = Convert.ToInt32(df.ExecuteScalar(strQuery, ref intErrNo, ref strErrMsg));
                if (intErrNo != 0)
                {
                    LogWriter.WriteLog("BranchMaster.cs", "StrQuery", strErrMsg.Trim());
                    return -1;
                }
                return result;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("BranchMaster.cs", "UpdateBranchMaster", ex.Message);
                return -1;
            }
            finally
            {
                if (df != null && df.IsConnected) df.CloseConnection();
            }
        }
        #endregion
        
        /// <summary>
        /// This function checks if there is already an entry in the branch master with the
        /// specified strCode. If Yes then this function returns true
        /// This function was added to add a user with all the details.
        /// If the sBranchId does exist then its details will be taken into consideration while
        /// adding the user with member details.
        /// </summary>
        /// <param name="strCode">The sBranchId</param>
        /// <returns>bool</returns>
        public bool CheckExistingEntries(string strCode)
        {
            bool blCheck = true;
            try
            {
                DataTable dtblBranch = GetBranchMaster("N", strCode, "", 0);               

                for(int intRowNo = 0; intRowNo < dtblBranch.Rows.Count;intRowNo++)
                {
                    if (strCode != dtblBranch.Rows[intRowNo]["sBranchId"].ToString().Trim())
                    {
                    }
                    else
                        if (strCode == dtblBranch.Rows[intRowNo]["sBranchId"].ToString().Trim())
                            blCheck = false;
                        else blCheck = true;
                }
                return blCheck;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("BranchMaster.cs", "CheckExistingEntries", ex.ToString());
                return false;
            }
        }

        private static string SqlText(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }
    }
}
