/*
 * Builds the current-day mutual fund order book for a user as a REST response. The single method
 * reads filters from a dynamic parameter object and confirms the user and group through a stored
 * procedure on the admin database. It then calls an order-book procedure on a connection string
 * taken from the parameters. The rows that come back are either error messages, which are copied
 * into the response, or orders, which are joined to the caller's scheme master table on scheme
 * code and sorted. Outcomes inside the try block are reported through the response's status flag
 * and messages rather than thrown.
 */
using System;
using System.Linq;
using System.Data;
using LORVETRO.GenericBL;
using IxtaVel;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
        /// <summary>
        /// dtSchemeMaster must hold nSchemeCode, sSchemeName and sSchemeType columns. It supplies
        /// the scheme name and type, and orders whose scheme code has no match in it are left out
        /// of the result.
        /// </summary>
        public static RestGenericResponse GetCurrentDayMFOrderBook(dynamic queryParameters, DataTable dtSchemeMaster)
        {
            RestGenericResponse objRestResponce = new RestGenericResponse();
           
            string strUserId = queryParameters.objUserInfo.UserId;
            string strGroupId = queryParameters.objUserInfo.GroupId;
            
            // The exchange code argument is read from strExchCode. A null
            // string converts to 0, and non-numeric text throws into the catch.
            int nExchangeCode = Convert.ToInt32(queryParameters.strExchCode);

            string strAMCcode = queryParameters.strAMCCode;
            string strTransactionType = queryParameters.Request.TransactionType;
            string strOrderStatus = queryParameters.Request.OrderStatus;
            // PageNo is assigned straight to int, so a null or non-integer value fails here. Like
            // every read above the try block, such a failure reaches the caller instead of the
            // catch.
            int nPageNo = queryParameters.Request.PageNo;
            // When the request omits NoOfRecordPerPage, the page size falls back to
            // MF_ORDERBOOK_PAGESIZE; with that setting at 20, a null request value sends 20 to the
            // procedure.
            int nNoOfRecordPerPage = queryParameters.Request.NoOfRecordPerPage != null ? queryParameters.Request.NoOfRecordPerPage : MFConfigManager.MF_ORDERBOOK_PAGESIZE;

            try
            {
                // The user must resolve from both the user id and the group id before any order
                // data is read.
                DataSet dsUserDetails = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", strUserId, strGroupId);

                // An empty result set and a table with no rows both mean the user and group pair
                // did not resolve, and both lead to the same message.
                if (dsUserDetails.Tables.Count > 0)
                {
                    if (dsUserDetails.Tables[0].Rows.Count > 0)
                    {
                        DataSet dsOrderBook = new DataSet();
                    
                        // Enterprise Library matches these values to the procedure's parameters by
                        // position, so their order must follow the procedure's signature. Order
                        // status is converted inside the try, so a null becomes 0 and non-numeric
                        // text ends in the catch.
                        dsOrderBook = ((Database)DatabaseFactory.CreateDatabase(Convert.ToString(queryParameters.objSITemplate.OCProfileDBConString), true)).ExecuteDataSet("stp_MFOCCurrentDayOrderBook", strUserId, strGroupId, nExchangeCode, strAMCcode, strTransactionType, Convert.ToInt32(strOrderStatus), nPageNo, nNoOfRecordPerPage);

                        // If the procedure returns no table at all, none of the branches below run
                        // and the response is returned as constructed.
                        if (dsOrderBook.Tables.Count > 0)
                        {
                            // An ErrorMsg column in the first table marks a procedure-side
                            // failure, and each of its rows becomes one message. With that column
                            // but no rows, control drops to the else branch and reports no
                            // records.
                            if (dsOrderBook.Tables[0].Columns.Contains("ErrorMsg") && dsOrderBook.Tables[0].Rows.Count > 0)
                            {
                                for (int nErrRowIdx = 0; nErrRowIdx < dsOrderBook.Tables[0].Rows.Count; nErrRowIdx++)
                                {
                                    objRestResponce.Messages.Add(Convert.ToString(dsOrderBook.Tables[0].Rows[nErrRowIdx]["ErrorMsg"]));
                                }
                                objRestResponce.ResponseStatus = false;
                                // Besides the per-row messages, a summary string is looked up by
                                // message code.
                                objRestResponce.ResponseString = MsgManager.GetMsgCodeValue("MF155");
                            }
                            else
                            {
                                if (dsOrderBook.Tables[0].Rows.Count > 0)
                                {
                                
                                        DataTable dtOrderBook;
                                        dtOrderBook= dsOrderBook.Tables[0];
                                        // This is an inner join, so an order appears once per
                                        // matching scheme row, and a scheme code repeated in the
                                        // master repeats the order. nTermAllUnits and
                                        // nSubTransType are read as non-nullable bytes, so a
                                        // DBNull in either throws InvalidCastException and ends in
                                        // the catch. bSIPFirstOrder becomes false for null or 0
                                        // and true for any other value, and dtLastUpdateTime is
                                        // taken from the nLastUpdateTime column.
                                        var responses = dtSchemeMaster.AsEnumerable().Join(dtOrderBook.AsEnumerable(),dtScheme => dtScheme.Field<int?>("nSchemeCode"),dtOCOrder => dtOCOrder.Field<int?>("nSchemeCode"),(dtScheme, dtOCOrder) => new
                                        {
                                            nOrderStatus = dtOCOrder.Field<short?>("nOrderStatus"),
                                            sExchangeName =  dtOCOrder.Field<string>("sExchangeName"),
                                            sAMCCode =  dtOCOrder.Field<string>("sAMCCode"),
                                            nSchemeCode =  dtOCOrder.Field<int?>("nSchemeCode"),
                                            sSchemeName = dtScheme.Field<string>("sSchemeName"),
                                            sSchemeType = dtScheme.Field<string>("sSchemeType"),
                                            sTransactionType = dtOCOrder.Field<string>("sTransactionType"),
                                            sSubTransactionType = dtOCOrder.Field<string>("sSubTransactionType"),
                                            nAppAmount = dtOCOrder.Field<decimal?>("nAppAmount"),
                                            nAppUnits = dtOCOrder.Field<decimal?>("nAppUnits"),
                                            bSIPFirstOrder = Convert.ToBoolean(dtOCOrder.Field<int?>("bSIPFirstOrder")),
                                            dtTransactionReqTime = dtOCOrder.Field<DateTime?>("dtTransactionReqTime"),
                                            sClientAccountNo = dtOCOrder.Field<string>("sClientAccountNo"),
                                            nTransactionNo = dtOCOrder.Field<string>("nTransactionNo"),
                                            nExchOrderNo = dtOCOrder.Field<Int64?>("nExchOrderNo"),
                                            sEUINCode = dtOCOrder.Field<string>("sEUINCode"),
                                            sInitiatedFrom = dtOCOrder.Field<string>("sInitiatedFrom"),
                                            sModifiedFrom = dtOCOrder.Field<string>("sModifiedFrom"),
                                            nTotalCount = dtOCOrder.Field<int?>("nTotalCount"),
                                            sPGExchangeURL = dtOCOrder.Field<string>("sPGExchangeURL"),
                                            GatewayOrdNo = dtOCOrder.Field<string>("GatewayOrdNo"),
                                            nClientOrderNumber = dtOCOrder.Field<int?>("nClientOrderNumber"),
                                            sOptionCode = dtOCOrder.Field<string>("sOptionCode"),
                                            nTermAllUnits = dtOCOrder.Field<byte>("nTermAllUnits"),
                                            sTransMode = dtOCOrder.Field<string>("sTransMode"),
                                            dtLastUpdateTime = dtOCOrder.Field<DateTime?>("nLastUpdateTime"),
                                            sErrorString = dtOCOrder.Field<string>("sErrorString"),
                                            nSIPStartDate = dtOCOrder.Field<int?>("nSIPStartDate"),
                                            sFrequecy = dtOCOrder.Field<string>("sFrequecy"),
                                            nEnrollmentPeriod = dtOCOrder.Field<Int16?>("nEnrollmentPeriod"),
                                            sMandateId = dtOCOrder.Field<string>("sMandateId"),
                                            sEUINFlag = dtOCOrder.Field<string>("sEUINFlag"),
                                            sRemarks = dtOCOrder.Field<string>("sRemarks"),
                                            nSIPRegistrationNumber = dtOCOrder.Field<Int64?>("nSIPRegistrationNumber"),
                                            nSequenceNumber = dtOCOrder.Field<int?>("nSequenceNumber"),
                                            nSubTransType = dtOCOrder.Field<byte>("nSubTransType"),
                                        }).ToList();


                                        // Status is set before sorting, but nothing between here
                                        // and the return can reset it.
                                        objRestResponce.ResponseStatus = true;
                                        // The last OrderByDescending becomes the primary sort key.
                                        // Because LINQ ordering is stable, rows with equal
                                        // dtLastUpdateTime keep transaction number descending,
                                        // then sub type ascending. Transaction numbers are strings
                                        // and compare as text, so among equal times "9" comes
                                        // before "10".
                                        responses = responses.OrderByDescending(x => x.nTransactionNo).ThenBy(x => x.nSubTransType).OrderByDescending(x => x.dtLastUpdateTime).ToList();
                                        // The list elements are an anonymous type, so no named
                                        // type describes their shape outside this method.
                                        objRestResponce.ResponseObject = responses;
                                }
                                else
                                {
                                    // Reached when the first table has no rows, whether or not it
                                    // has an ErrorMsg column.
                                    objRestResponce.ResponseStatus = false;
                                    objRestResponce.Messages.Add("No Records Found");
                                }
                            }
                        }
                    }
                    else
                    {
                        objRestResponce.ResponseStatus = false;
                        objRestResponce.Messages.Add("User Id not exists");
                    }
                }
                else
                {
                    objRestResponce.ResponseStatus = false;
                    objRestResponce.Messages.Add("User Id not exists");
                }
            }
            catch (Exception ex)
            {
                objRestResponce.ResponseStatus = false;
                // Callers get only this generic text, while the exception details go to the error
                // log below.
                objRestResponce.Messages.Add("Error occurred, kindly contact administrator");
                // The log entry records this file and method name and passes the configured
                // EXCEPTION_STACKTRACE_STATUS setting along with the exception.
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetCurrentDayMFOrderBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);


            }
            // Every path that enters the try reaches this return, so callers must check
            // ResponseStatus and Messages rather than wait for an exception.
            return objRestResponce;

        }
    }
}
