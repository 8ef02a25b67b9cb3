/*
 * Three static helpers for mutual fund data. GetMandateStatus and GetMFSystematicOrderBookDetail
 * first run stp_WAGetUserGroupIdUsingAPI on the web admin database with the user and group id, and
 * go on only when it returns at least one row. GetMandateStatus then hands off to
 * MFManager.MandateStatus and copies its outcome, while GetMFSystematicOrderBookDetail runs a
 * paged stored procedure on the MF database and returns its two result tables.
 * GetSchemeMasterLookUp filters an in-memory scheme table, where "All" turns a filter off, and
 * returns at most ten rows. Errors inside the try blocks are logged and become a failed response
 * or an empty table.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using IxtaVel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LORVETRO.GenericBL;
using LORVETRO.UserBL;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Provides all Mutual Fund related functionality. Holdings, SIP Orders etc.
    /// </summary>
    public partial class MFDataFetcher
    {
        /*
 * Method Name  : GetMandateStatus
 * Input        : strUserId,
 *              : strGroupId,
 *              : strRootPath,
 *              : strBaseURL,
 *              : dtMandateDetails
 * Output       : Returns details of Mandate Details
 */
        public static RestGenericResponse GetMandateStatus(string strUserId, string strGroupId, string strRootPath, string strBaseURL, DataTable dtMandateDetails)
        {
            // On success only ResponseString is set, so ResponseStatus keeps whatever value a new
            // RestGenericResponse starts with.
            RestGenericResponse objResponse = new RestGenericResponse();
            try
            {
                Database oDB = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                // The lookup serves only as an existence check and none of its columns are read. A
                // missing table and an empty table both give "User Id not exists".
                DataSet ds = (DataSet)oDB.ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", strUserId, strGroupId);
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        GenericResponse objMandateResponse = new GenericResponse();
                        // The GenericResponse built on the line above is replaced by the one the
                        // manager returns.
                        objMandateResponse = MFManager.MandateStatus(strUserId, strGroupId, strRootPath, strBaseURL, dtMandateDetails);
                        if (objMandateResponse.ResponseStatus)
                        {
                            objResponse.ResponseString = objMandateResponse.ResponseString;
                        }
                        else
                        {
                            objResponse.ResponseStatus = false;
                            // The manager's Messages collection is reused as is rather than merged
                            // into this response's list.
                            objResponse.Messages = objMandateResponse.Messages;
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
                ErrorLog.WriteAPIErrorLog("MFDataFetcher.cs", "GetMandateStatus", ex);
                objResponse.ResponseStatus = false;
                // The failure text goes into ResponseString, taken from message code MF155, not
                // into Messages as the other failure paths do.
                objResponse.ResponseString = MsgManager.GetMsgCodeValue("MF155");
            }
            return objResponse;
        }

        /*
* Method Name  : GetMFSystematicOrderBookDetail
* Input        : queryParameters
* Output       : Returns Systematic Order Details
*/
        public static RestGenericResponse GetMFSystematicOrderBookDetail(dynamic queryParameters)
        {
            RestGenericResponse objAdminResponse = new RestGenericResponse();

            // These members are bound at runtime on the dynamic argument. They are read before the
            // try block, so a missing member or a failed conversion here reaches the caller as an
            // exception instead of a failed response.
            string strGroupId = queryParameters.objUserInfo.GroupId;
            string strUserId = queryParameters.objUserInfo.UserId;
            string strSipRegordNo = queryParameters.Request.SIPRegNo;

            // Convert.ToInt32 turns a null PageNo into 0.
            int intPageNo = Convert.ToInt32(queryParameters.Request.PageNo);
            int intPageRecords;
            // A supplied page size must convert implicitly to int at runtime. When it is null, the
            // configured MF_ORDERBOOK_PAGESIZE is used instead.
            if (queryParameters.Request.NoOfRecordPerPage != null)
                intPageRecords = queryParameters.Request.NoOfRecordPerPage;
            else intPageRecords = LORVETRO.GenericBL.MFConfigManager.MF_ORDERBOOK_PAGESIZE;
            try
            {
                Database oDB = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                DataSet dsRes = (DataSet)oDB.ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", strUserId, strGroupId);
                if (dsRes.Tables.Count > 0)
                {
                    if (dsRes.Tables[0].Rows.Count > 0)
                    {
                        DataSet ds = new DataSet();
                        // Arguments are passed by position, so their order (user, group, admin
                        // flag, SIP registration number, page number, page size) must match the
                        // procedure's parameter list.
                        ds = (DataSet)DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true).ExecuteDataSet("stp_MFAPISystematicOrderBookDetail", strUserId, strGroupId, GenericConfigManager.IsAdminUser, strSipRegordNo, intPageNo, intPageRecords);
                        // With fewer than two tables, no branch sets a status or a message, and
                        // the response goes back as constructed.
                        if (ds.Tables.Count > 1)
                        {
                            // The tables are named so that callers of the returned DataSet can
                            // look them up by name instead of by index.
                            ds.Tables[0].TableName = "SIPBaseOrders";
                            ds.Tables[1].TableName = "SIPChildOrders";
                            // Success depends only on the base-order table having rows. The
                            // child-order table may be empty.
                            if (ds.Tables[0].Rows.Count > 0)
                            {
                                objAdminResponse.ResponseStatus = true;
                                objAdminResponse.ResponseObject = ds;
                            }
                            else
                            {
                                objAdminResponse.ResponseStatus = false;
                                objAdminResponse.Messages.Add("No Records Found" );
                            }
                        }
                    }
                    else
                    {
                        // Here an empty user lookup reports "No Records Found", while a missing
                        // table reports "User Id not exists".
                        objAdminResponse.ResponseStatus = false;
                        objAdminResponse.Messages.Add("No Records Found");
                    }
                }
                else
                {
                    objAdminResponse.ResponseStatus = false;
                    objAdminResponse.Messages.Add("User Id not exists");
                }
            }
            catch (Exception ex)
            {
                objAdminResponse.ResponseStatus = false;
                objAdminResponse.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetMFSystematicOrderBookDetail", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return objAdminResponse;
        }

        public static DataTable GetSchemeMasterLookUp(DataTable dtSchemeMaster, string strAMCCode, string strSchemeType, string strSchemeCode, string strOptionCode, string Symbol)
        {
            RestGenericResponse objSchemesResponse = new RestGenericResponse();
            DataTable dtResult = new DataTable();
            try
            {
                IEnumerable<DataRow> result = null;

                if (strAMCCode == "All" && strOptionCode == "All" && strSchemeType == "All")
                {
                    // The query is deferred. It runs at Count() and again at Take(), both inside
                    // the try. A null sSchemeName makes ToUpper throw, which is logged, and the
                    // method then returns the empty table.
                    result = from x in dtSchemeMaster.AsEnumerable()
                             where x.Field<string>("sSchemeName").ToUpper().Contains(Symbol)
                             select x;
                }
                else if (strAMCCode == "All" && strSchemeType == "All")
                {
                    result = from x in dtSchemeMaster.AsEnumerable()
                             where x.Field<string>("sOptionCode").Equals(strOptionCode) &&
                             x.Field<string>("sSchemeName").ToUpper().Contains(Symbol)
                             select x;
                }
                else if (strOptionCode == "All" && strSchemeType == "All")
                {
                    result = from x in dtSchemeMaster.AsEnumerable()
                             where x.Field<string>("sAMCCode").Equals(strAMCCode) &&
                             x.Field<string>("sSchemeName").ToUpper().Contains(Symbol)
                             select x;
                }
                else if (strAMCCode == "All" && strOptionCode == "All")
                {
                    result = from x in dtSchemeMaster.AsEnumerable()
                             where x.Field<string>("sSchemeType").Equals(strSchemeType) &&
                             x.Field<string>("sSchemeName").ToUpper().Contains(Symbol)
                             select x;
                }
                else if (strAMCCode == "All")
                {
                    result = from x in dtSchemeMaster.AsEnumerable()
                             where x.Field<string>("sSchemeType").Equals(strSchemeType) &&
                             x.Field<string>("sOptionCode").Equals(strOptionCode) &&
                             x.Field<string>("sSchemeName").ToUpper().Contains(Symbol)
                             select x;
                }
                else if (strSchemeType == "All")
                {
                    result = from x in dtSchemeMaster.AsEnumerable()
                             where x.Field<string>("sAMCCode").Equals(strAMCCode) &&
                             x.Field<string>("sOptionCode").Equals(strOptionCode) &&
                             x.Field<string>("sSchemeName").ToUpper().Contains(Symbol)
                             select x;
                }
                else if (strOptionCode == "All")
                {
                    result = from x in dtSchemeMaster.AsEnumerable()
                             where x.Field<string>("sAMCCode").Equals(strAMCCode) &&
                             x.Field<string>("sSchemeType").Equals(strSchemeType) &&
                             x.Field<string>("sSchemeName").ToUpper().Contains(Symbol)
                             select x;
                }
                else
                {
                    result = from x in dtSchemeMaster.AsEnumerable()
                             where x.Field<string>("sAMCCode").Equals(strAMCCode) &&
                             x.Field<string>("sSchemeType").Equals(strSchemeType) &&
                             x.Field<string>("sOptionCode").Equals(strOptionCode) &&
                             x.Field<string>("sSchemeName").ToUpper().Contains(Symbol)
                             select x;
                }
                if (result != null)
                {
                    // CopyToDataTable throws on an empty sequence, so the copy happens only when
                    // at least one row matched.
                    if (result.Count() > 0)
                    {
                        // Take(10) keeps the first ten matches in the source table's row order.
                        // For example, 25 matches give 10 rows.
                        dtResult = result.Take(10).CopyToDataTable();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteAPIErrorLog("MFDataFetcher.cs", "GetSchemeMasterLookUp", ex);
            }
            // When nothing matches or an error occurs, the result is a new DataTable with no
            // columns and no rows.
            return dtResult;
        }
    }


}
