/*
 * Returns mutual fund holding data to API callers, wrapped in a RestGenericResponse. Each method
 * first runs stp_WAGetUserGroupIdUsingAPI on the web-admin database to check that the user and
 * group resolve. Only then does it query the MF database, passing the admin flag read from
 * GenericConfigManager. The returned tables are renamed so callers can address them by name, and
 * the response succeeds only when the first table has rows. Exceptions are logged and swallowed,
 * so the caller gets a response whose status and messages were never set.
 */
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using IxtaVel;
using System;
using System.Data;
using System.Data.SqlClient;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
        public static RestGenericResponse GetSchemeWiseHolding(dynamic queryParameters)
        {
            RestGenericResponse objScheWiseResponse = new RestGenericResponse();
            // These dynamic member reads sit outside the try, so a missing member throws to the
            // caller instead of being logged.
            string strSID = queryParameters.objUserInfo.UserId;
            string strGroupID = queryParameters.objUserInfo.GroupId;
            bool isadmin = GenericConfigManager.IsAdminUser;
            string StrAMCCode = queryParameters.strAMCCode;
            string StrSchemeType = queryParameters.strSchemeType;
            // A null or empty strProductCode becomes "0", so null gives 0 and "12" gives 12. This
            // conversion also runs before the try, so a value such as "abc" raises FormatException
            // to the caller.
            int intProductCode = Convert.ToInt32(!string.IsNullOrEmpty(Convert.ToString(queryParameters.strProductCode)) ? queryParameters.strProductCode : "0");
            try
            {
                // Only the presence of rows matters here; no column of the lookup result is read.
                DataSet dsScheWise = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING).ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", strSID, strGroupID);
                if (dsScheWise.Tables.Count > 0)
                {
                    if (dsScheWise.Tables[0].Rows.Count > 0)
                    {
                        DataSet dsResult = new DataSet();
                        dsResult = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING).ExecuteDataSet("stp_MFAPIGetSchemeWiseUnitHolding", strSID, strGroupID, isadmin, StrAMCCode, StrSchemeType, intProductCode);

                        // At least two tables are required because both are renamed. The rows of
                        // the totals table are never checked.
                        if (dsResult.Tables.Count > 1)
                        {
                            dsResult.Tables[0].TableName = "SchemeWiseHolding";
                            dsResult.Tables[1].TableName = "SchemeWiseHoldingTotal";

                            // Success depends only on the detail table having rows, even if the
                            // totals table is empty.
                            if (dsResult.Tables[0].Rows.Count > 0)
                            {
                                objScheWiseResponse.ResponseStatus = true;
                                objScheWiseResponse.ResponseObject = dsResult;
                            }
                            else
                            {
                                objScheWiseResponse.ResponseStatus = false;
                                objScheWiseResponse.Messages.Add("No Records Found");
                            }
                        }
                        else
                        {
                            objScheWiseResponse.ResponseStatus = false;
                            objScheWiseResponse.Messages.Add("No Records Found");
                        }
                    }
                    else
                    {
                        objScheWiseResponse.ResponseStatus = false;
                        // An empty first table and a missing table both report the same message.
                        objScheWiseResponse.Messages.Add("User Id not exists");
                    }
                }
                else
                {
                    objScheWiseResponse.ResponseStatus = false;
                    objScheWiseResponse.Messages.Add("User Id not exists");
                }
            }
            catch (Exception ex)
            {
                // Nothing is added to the response here, so the caller sees no message for the
                // failure.
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetSchemeWiseHolding", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return objScheWiseResponse;
        }
        /// <summary>
        /// Works like GetSchemeWiseHolding but takes explicit arguments instead of a dynamic
        /// object, so no conversion can fail before the try.
        /// </summary>
        public static RestGenericResponse GetPortfolioSummary(string strUserId, string strGroupId, int intProductCode)
        {
            RestGenericResponse objPortSummaryResponse = new RestGenericResponse();

            bool isadmin = GenericConfigManager.IsAdminUser;

            try
            {
                DataSet dsPortSummary = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING).ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", strUserId, strGroupId);
                if (dsPortSummary.Tables.Count > 0)
                {
                    if (dsPortSummary.Tables[0].Rows.Count > 0)
                    {
                        DataSet dsResult = new DataSet();
                        // Arguments are passed positionally, so their order must match the
                        // procedure's parameter list, including the fixed "POR" value.
                        dsResult = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING).ExecuteDataSet("stp_MFUnitHoldAndPortfolioSummary", strUserId, strGroupId, "POR", isadmin, intProductCode);

                        // Three tables are required because all three are renamed. With fewer,
                        // this method reports "User Id not exists" rather than "No Records Found".
                        if (dsResult.Tables.Count > 2)
                        {
                            dsResult.Tables[0].TableName = "OverallSummary";
                            dsResult.Tables[1].TableName = "AMCWiseSummary";
                            dsResult.Tables[2].TableName = "SchemeTypeSummary";

                            // As in the scheme-wise lookup, only OverallSummary decides success;
                            // the AMC and scheme-type tables may be empty.
                            if (dsResult.Tables[0].Rows.Count > 0)
                            {
                                objPortSummaryResponse.ResponseStatus = true;
                                objPortSummaryResponse.ResponseObject = dsResult;
                            }
                            else
                            {
                                objPortSummaryResponse.ResponseStatus = false;
                                objPortSummaryResponse.Messages.Add("No Records Found");
                            }
                        }
                        else
                        {
                            objPortSummaryResponse.ResponseStatus = false;
                            objPortSummaryResponse.Messages.Add("User Id not exists");
                        }
                    }
                    else
                    {
                        objPortSummaryResponse.ResponseStatus = false;
                        objPortSummaryResponse.Messages.Add("User Id not exists");
                    }
                }
                else
                {
                    objPortSummaryResponse.ResponseStatus = false;
                    objPortSummaryResponse.Messages.Add("User Id not exists");
                }
            }
            catch (Exception ex)
            {
                // The logged file name differs from this file's name, and the response is returned
                // without any message.
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetPortfolioSummary", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return objPortSummaryResponse;
        }



    }
}
