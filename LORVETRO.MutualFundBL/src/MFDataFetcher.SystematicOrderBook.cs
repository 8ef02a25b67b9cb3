/*
 * Builds the systematic order book for one user as a RestGenericResponse. It first checks the user
 * and group with a web-admin stored procedure, then runs one of two order-book procedures
 * depending on the requested book type. The "C" book's rows are joined in memory against the
 * supplied scheme master table to add scheme and AMC details, while the other book returns the
 * procedure's table as it is. Every outcome, whether success, empty result, unknown user or
 * exception, is reported through ResponseStatus and Messages instead of being thrown to the
 * caller.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json;
using IxtaVel;
using LORVETRO.UserBL;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
        /// <summary>
        /// Reads user, filter and paging values from the dynamic request, checks the user, and
        /// fills the response from the chosen procedure. dtSchemeMaster must contain nSchemeCode,
        /// sSchemeName, sAMCName, sSchemeType and sOptionCode, because the "C" path reads those
        /// columns from it.
        /// </summary>
        public static RestGenericResponse MFSystematicOrderBook(dynamic queryParameters, DataTable dtSchemeMaster)
        {
            // The same response object is filled on every path and returned at the end, so unset
            // fields keep their constructed values.
            RestGenericResponse oRestResp = new RestGenericResponse();
            // These members are resolved at run time on the dynamic object, so a missing or
            // wrongly typed member fails here, before the try block, and is not caught below.
            string userId = queryParameters.objUserInfo.UserId;
            string groupId = queryParameters.objUserInfo.GroupId;
            int exchCode = Convert.ToInt32(queryParameters.strExchCode);
            string amcCode = queryParameters.strAMCCode;
            string orderTransactionType = queryParameters.Request.TransactionType;
            string orderTransactionSubType = queryParameters.Request.SubTransactionType;
            int nOrderStatus = Convert.ToInt32(queryParameters.Request.OrderStatus);
            string fromDate = queryParameters.Request.FromDate;
            string toDate = queryParameters.Request.ToDate;
            string orderBookType = queryParameters.Request.OrderBookType;
            int pageNumber = Convert.ToInt32(queryParameters.Request.PageNo);

            // When the caller gives no page size, the configured MF_ORDERBOOK_PAGESIZE is used. A
            // supplied value is converted to int at run time.
            int recordPerPage = queryParameters.Request.NoOfRecordPerPage != null ? queryParameters.Request.NoOfRecordPerPage : LORVETRO.GenericBL.MFConfigManager.MF_ORDERBOOK_PAGESIZE;

            try
            {
                // Looks up the user and group pair in the web-admin database. Only whether rows
                // come back matters; the data itself is not read.
                DataSet dsUserInfo = DatabaseFactory.CreateDatabase(LORVETRO.GenericBL.GenericConfigManager.WEBADMIN_CONN_STRING, true)
                    .ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", new object[] { userId, groupId });

                // Both a result with no tables and a table with no rows produce the same "User Id
                // not exists" message.
                if (dsUserInfo.Tables.Count > 0)
                {   //check userid is active or not
                    if (dsUserInfo.Tables[0].Rows.Count > 0)
                    {
                        DataSet dsResult = new DataSet();

                        // Only the exact string "C" takes the OC profile route. Any other value,
                        // including null, queries the MF database instead.
                        if (orderBookType == "C")
                        {
                            // The connection string comes from the request's template object, not
                            // from static configuration, so each request can point at its own
                            // database.
                            Database dbOCProfile = DatabaseFactory.CreateDatabase(Convert.ToString(queryParameters.objSITemplate.OCProfileDBConString), true);
                            // Unlike the other procedure, this call does not pass fromDate and
                            // toDate, so the date filters are ignored for the "C" book.
                            dsResult = dbOCProfile
                                .ExecuteDataSet("stp_MFOCSystematicOrderBook", new object[]
                                       { userId , groupId ,LORVETRO.GenericBL.GenericConfigManager.IsAdminUser, exchCode, amcCode,
                                orderTransactionType,orderTransactionSubType,nOrderStatus, pageNumber, recordPerPage });
                            // If the procedure returns no tables at all, neither branch runs, and
                            // the response goes back with no status set and no message.
                            if (dsResult.Tables.Count > 0)
                            {
                                if (dsResult.Tables[0].Rows.Count > 0)
                                {
                                    DataTable dtSIPOCorderList = dsResult.Tables[0];
                                   

                                    // Two inner joins against the scheme master: the first on the
                                    // order's nSchemeCode, the second on its nToSchemeCode to get
                                    // the target scheme name. Enumerable.Join never matches null
                                    // keys, so an order with a null nToSchemeCode, or a code
                                    // missing from the master, drops out. For example, a page of
                                    // 10 rows with 2 null target codes yields 8 items. A scheme
                                    // code listed twice in the master duplicates the order.
                                    // Field<T> throws if a column's type differs from the one
                                    // requested, and that exception lands in the catch below.
                                    var result = dtSchemeMaster.AsEnumerable().Join(dtSIPOCorderList.AsEnumerable(), 
                                                dtScheme => dtScheme.Field<Int32?>("nSchemeCode"),
                                                                dtSIPOCOrder => dtSIPOCOrder.Field<Int32?>("nSchemeCode"),
                                                                (dtScheme, dtSIPOCOrder) => new { dtScheme, dtSIPOCOrder }).Join(dtSchemeMaster.AsEnumerable(),
                                                                    o => o.dtSIPOCOrder.Field<Int32?>("nToSchemeCode"),
                                                                    dtToScheme => dtToScheme.Field<Int32?>("nSchemeCode"),

                                                                        (o, dtToScheme) => new

                                                                        {
                                                                            nExchangeCode = o.dtSIPOCOrder.Field<Int16?>("nExchangeCode"),
                                                                            sAMCCode = o.dtSIPOCOrder.Field<string>("sAMCCode"),
                                                                            sAMCName = o.dtScheme.Field<string>("sAMCName"),
                                                                            nSchemeCode = o.dtSIPOCOrder.Field<Int32?>("nSchemeCode"),
                                                                            sSchemeName = o.dtScheme.Field<string>("sSchemeName"),
                                                                            sTransactionType = o.dtSIPOCOrder.Field<string>("sTransactionType"),
                                                                            sSubTransactionType = o.dtSIPOCOrder.Field<string>("sSubTransactionType"),
                                                                            sSIPRegNo = o.dtSIPOCOrder.Field<Int64?>("sSIPRegNo"),
                                                                            nExchOrderNo = o.dtSIPOCOrder.Field<Int64?>("nExchOrderNo"),
                                                                            sFrequency = o.dtSIPOCOrder.Field<string>("sFrequency"),
                                                                            nInstallmentAmount = o.dtSIPOCOrder.Field<decimal?>("nInstallmentAmount"),
                                                                            TotalAmount = o.dtSIPOCOrder.Field<decimal?>("TotalAmount"),
                                                                            TotalInstallment = o.dtSIPOCOrder.Field<Int16?>("TotalInstallment"),
                                                                            RemainingAmount = o.dtSIPOCOrder.Field<decimal?>("RemainingAmount"),
                                                                            nFailedAttempts = o.dtSIPOCOrder.Field<Int32?>("nFailedAttempts"),
                                                                            dtNextTransactionDate = o.dtSIPOCOrder.Field<string>("dtNextTransactionDate"),
                                                                            nOrderStatus = o.dtSIPOCOrder.Field<Int16?>("nOrderStatus"),
                                                                            sTransactionMode = o.dtSIPOCOrder.Field<string>("sTransactionMode"),
                                                                            FolioNumber = o.dtSIPOCOrder.Field<string>("FolioNumber"),
                                                                            bSIPFirstOrder = o.dtSIPOCOrder.Field<string>("bSIPFirstOrder"),
                                                                            nSIPStartDate = o.dtSIPOCOrder.Field<DateTime?>("nSIPStartDate"),
                                                                            dtTransactionReqTime = o.dtSIPOCOrder.Field<DateTime?>("dtTransactionReqTime"),
                                                                            sMandateId = o.dtSIPOCOrder.Field<string>("sMandateId"),
                                                                            dtTransactionDateTime = o.dtSIPOCOrder.Field<DateTime?>("dtTransactionDateTime"),
                                                                            LastModifiedDate = o.dtSIPOCOrder.Field<DateTime?>("LastModifiedDate"),
                                                                            sInitiatedFrom= o.dtSIPOCOrder.Field<string>("sInitiatedFrom"),
                                                                            sModifiedFrom = o.dtSIPOCOrder.Field<string>("sModifiedFrom"),
                                                                            EUINOption = o.dtSIPOCOrder.Field<string>("EUINOption"),
                                                                            sEUINCode = o.dtSIPOCOrder.Field<string>("sEUINCode"),
                                                                            sRemarks = o.dtSIPOCOrder.Field<string>("sRemarks"),
                                                                            sExchRemarks = o.dtSIPOCOrder.Field<string>("sExchRemarks"),
                                                                            nTransactionNo = o.dtSIPOCOrder.Field<string>("nTransactionNo"),
                                                                            nBaseTransactionNo = o.dtSIPOCOrder.Field<string>("nBaseTransactionNo"),
                                                                            sPGExchangeURL = o.dtSIPOCOrder.Field<string>("sPGExchangeURL"),
                                                                            sSchemeType = o.dtScheme.Field<string>("sSchemeType"),
                                                                            sOptionCode = o.dtScheme.Field<string>("sOptionCode"),
                                                                            nClientOrderNumber = o.dtSIPOCOrder.Field<Int32?>("nClientOrderNumber"),
                                                                            TOTALCOUNT = o.dtSIPOCOrder.Field<Int32?>("TOTALCOUNT"),
                                                                            nSequenceNumber = o.dtSIPOCOrder.Field<Int32?>("nSequenceNumber"),
                                                                            nInstallmentUnit = o.dtSIPOCOrder.Field<decimal?>("nInstallmentUnit"),
                                                                            TotalUnits=o.dtSIPOCOrder.Field<decimal?>("TotalUnits"),
                                                                            nToSchemeCode = o.dtSIPOCOrder.Field<Int32?>("nToSchemeCode"),
                                                                            nToSchemeName = dtToScheme.Field<string>("sSchemeName"),
                                                                        }).ToList().OrderByDescending(x => x.LastModifiedDate);
                                   
                                    // The sort by LastModifiedDate, newest first, runs on the
                                    // already paged rows, so it orders only within this page. Null
                                    // dates sort last.
                                    oRestResp.ResponseStatus = true;
                                    // The list holds anonymous objects, so the serialized field
                                    // names are the property names declared in the projection
                                    // above.
                                    oRestResp.ResponseObject = result.ToList();
                                }
                                else
                                {
                                    oRestResp.ResponseStatus = false;
                                    // Reached when the procedure returns a table with no rows. The
                                    // status is false, but this is not treated as an error.
                                    oRestResp.Messages.Add("No Records Found");
                                }
                            }
                        }
                        else
                        {
                            // The MF database procedure also receives the from and to dates, in
                            // the slot between the order status and the page number.
                            dsResult = DatabaseFactory.CreateDatabase(LORVETRO.GenericBL.GenericConfigManager.MF_CONN_STRING, true)
                                .ExecuteDataSet("stp_MFAPISystematicOrderBook", new object[]
                                       { userId , groupId ,LORVETRO.GenericBL.GenericConfigManager.IsAdminUser, exchCode, amcCode,
                                orderTransactionType,orderTransactionSubType,nOrderStatus,fromDate,toDate, pageNumber, recordPerPage });
                            if (dsResult.Tables.Count > 0)
                            {
                                if (dsResult.Tables[0].Rows.Count > 0)
                                {
                                    oRestResp.ResponseStatus = true;
                                    // The raw DataTable is returned, so its column names and order
                                    // come straight from the stored procedure.
                                    oRestResp.ResponseObject = dsResult.Tables[0];
                                }
                                else
                                {
                                    oRestResp.ResponseStatus = false;
                                    oRestResp.Messages.Add("No Records Found");
                                }
                            }
                        }
                    }
                    else   //if inactive then display message
                    {
                        // The user and group pair returned no rows.
                        oRestResp.ResponseStatus = false;
                        oRestResp.Messages.Add("User Id not exists");
                    }
                }
                else
                {
                    oRestResp.ResponseStatus = false;
                    oRestResp.Messages.Add("User Id not exists");
                }

            }
            catch (Exception ex)
            {
                // Any exception, whether from the database calls, the Field casts or the joins,
                // ends here. The caller gets only a generic message, and the details go to the
                // error log.
                oRestResp.ResponseStatus = false;
                oRestResp.Messages.Add("Error occurred, kindly contact administrator");
                // The log call names "MFDataFetcher.cs" as the source file. Whether a stack trace
                // is written depends on EXCEPTION_STACKTRACE_STATUS.
                LORVETRO.GenericBL.ErrorLog.WriteLog("MFDataFetcher.cs", "MFSystematicOrderBook", LORVETRO.GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return oRestResp;
            }
            // Returns the response filled by whichever branch ran. An early return in the catch
            // block gives the same object.
            return oRestResp;
        }
    }
}
