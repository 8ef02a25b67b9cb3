/*
 * Returns one page of a user's mutual fund order history as a RestGenericResponse. It first checks
 * the user and group through a web-admin stored procedure, and only if that returns rows does it
 * run the order book procedure on the mutual fund database. The first result table is handled in
 * one of three ways: an ErrorMsg column with rows becomes failure messages, other rows become the
 * response object, and an empty table reports that no records were found. Exceptions inside the
 * try block are logged and replaced by a generic failure message.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using IxtaVel;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using LORVETRO.GenericBL;
using LORVETRO.TradingBL;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
        public static RestGenericResponse GetHistoricMFOrderBook(dynamic queryParameters)
        {
            RestGenericResponse objResponse = new RestGenericResponse();

            // These reads from the dynamic query object run before the try block, so a missing or
            // mistyped field throws to the caller without being logged.
            string strUserId = queryParameters.objUserInfo.UserId;
            string strGroupId = queryParameters.objUserInfo.GroupId;
            int intExchCode = Convert.ToInt32(queryParameters.strExchCode);
            string strAMCCode = queryParameters.strAMCCode;
            string strTransactionType = queryParameters.Request.TransactionType;
            int intOrderStatus = Convert.ToInt32(queryParameters.Request.OrderStatus);
            string strFromDate = queryParameters.Request.FromDate;
            string strToDate = queryParameters.Request.ToDate;
            string strInternalRefNo = null;
            bool blnIsAdminUser = GenericConfigManager.IsAdminUser;
            int intPageNo = queryParameters.Request.PageNo;
            // When the request omits NoOfRecordPerPage, the configured MF_ORDERBOOK_PAGESIZE is
            // used instead; for example, PageNo 2 with no size asks for the second page at the
            // configured size.
            int intOrderPageSize = queryParameters.Request.NoOfRecordPerPage == null ? LORVETRO.GenericBL.MFConfigManager.MF_ORDERBOOK_PAGESIZE : queryParameters.Request.NoOfRecordPerPage;

            try
            {
                // Both tables and rows must be present; either being empty is reported as an
                // unknown user.
                DataSet dsUserInfo = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", new object[] { strUserId, strGroupId });

                if (dsUserInfo.Tables.Count > 0)
                {
                    if (dsUserInfo.Tables[0].Rows.Count > 0)
                    {
                        DataSet dsResult = new DataSet();

                        // The values are passed by position, so this array must stay in the
                        // procedure's parameter order.
                        dsResult = DatabaseFactory.CreateDatabase(LORVETRO.GenericBL.GenericConfigManager.MF_CONN_STRING, true).ExecuteDataSet("stp_MFAPIGetOrderBook", new object[] { strUserId, strGroupId, intExchCode, strAMCCode, strTransactionType, intOrderStatus, strFromDate, strToDate, strInternalRefNo, blnIsAdminUser, intPageNo, intOrderPageSize });
                        
                        // If no table comes back, the response is returned with no status set and
                        // no message.
                        if (dsResult.Tables.Count > 0)
                        {
                            // The error check runs before the data check because an error table
                            // also has rows.
                            if (dsResult.Tables[0].Columns.Contains("ErrorMsg") && dsResult.Tables[0].Rows.Count > 0)
                            {
                                for (int i = 0; i < dsResult.Tables[0].Rows.Count; i++)
                                {
                                    objResponse.Messages.Add(dsResult.Tables[0].Rows[i]["ErrorMsg"].ToString());
                                }

                                objResponse.ResponseStatus = false;
                                objResponse.ResponseString = MsgManager.GetMsgCodeValue("MF155");
                            }
                            else if (dsResult.Tables[0].Rows.Count > 0)
                            {
                                DataTable data = dsResult.Tables[0];

                                objResponse.ResponseStatus = true;
                                objResponse.ResponseObject = data;
                            }
                            else
                            {
                                objResponse.ResponseStatus = false;
                                objResponse.Messages.Add("No Records Found");
                            }
                        }
                    }
                    else
                    {
                        objResponse.ResponseStatus = false;
                        objResponse.Messages.Add("User Id not exists");
                    }
                }
                else
                {
                    objResponse.ResponseStatus = false;
                    objResponse.Messages.Add("User Id not exists");
                }
            }
            catch (Exception ex)
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add("Error occurred, kindly contact administrator");
                // Whether the stack trace is written depends on the EXCEPTION_STACKTRACE_STATUS
                // setting.
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetHistoricMFOrderBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return objResponse;
        }
    }
}
