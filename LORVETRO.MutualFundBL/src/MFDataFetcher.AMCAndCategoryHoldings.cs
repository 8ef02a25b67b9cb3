/*
 * Looks up a caller's mutual fund holdings summary and wraps it in a RestGenericResponse, grouped
 * either by AMC or by scheme category. Each method first checks the user and group id pair against
 * the web admin database with stp_WAGetUserGroupIdUsingAPI. Only when that check returns a row
 * does it query the MF database with stp_MFUnitHoldAndPortfolioSummary, passing a grouping code,
 * the admin flag and a product type. It then renames the first two result tables so the serialized
 * response carries named detail and total tables. Exceptions raised inside the try are logged and
 * the partly filled response is still returned.
 */
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Data;
using System.Reflection;
using IxtaVel;
using LORVETRO.TradingBL;
using System.Data.SqlClient;
using System.Messaging;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {

        /// <summary>
        /// Reads UserId and GroupId from queryParameters.objUserInfo and the product code from
        /// strProductCode. Because queryParameters is dynamic, a missing member fails at runtime
        /// here, before the try block.
        /// </summary>
        public static RestGenericResponse GetAMCUnitHolding(dynamic queryParameters)
        {
            RestGenericResponse oRestGenericResponse = new RestGenericResponse();

            string strMFSystemUserId = queryParameters.objUserInfo.UserId;
            string strMFwuid = queryParameters.objUserInfo.GroupId;
            // The admin flag comes from configuration rather than from the query, and it is passed
            // through to the procedure unchanged.
            bool bIsAdminUser = GenericConfigManager.IsAdminUser;
            // A null or empty product code becomes 0, and "12" becomes 12. A non-numeric code
            // makes Convert.ToInt32 throw outside the try, so that error reaches the caller
            // instead of ErrorLog.
            int iProductType = Convert.ToInt32(string.IsNullOrEmpty(Convert.ToString(queryParameters.strProductCode)) ? "0" : queryParameters.strProductCode);

            try
            {

                // Only the presence of rows is checked; the returned values themselves are never
                // read.
                DataSet oDataset = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING).ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", strMFSystemUserId, strMFwuid);

                if (oDataset.Tables.Count > 0)
                {
                    if (oDataset.Tables[0].Rows.Count > 0)
                    {
                        DataSet oUnitHoldingDataset = new DataSet();
                        // Enterprise Library maps these values to the procedure's parameters by
                        // position, so their order must match the procedure signature. "AMC"
                        // selects grouping by AMC.
                        oUnitHoldingDataset = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING).ExecuteDataSet("stp_MFUnitHoldAndPortfolioSummary", strMFSystemUserId, strMFwuid, "AMC", bIsAdminUser, iProductType);
                        
                        // Two tables are required, one for details and one for totals. With fewer
                        // tables this method reports "User Id not exists", even though the user
                        // check above passed.
                        if (oUnitHoldingDataset.Tables.Count > 1)
                        {
                            oUnitHoldingDataset.Tables[0].TableName = "AMCWiseUnitHolding";
                            oUnitHoldingDataset.Tables[1].TableName = "AMCWiseUnitHoldingTotal";

                            // Success depends only on the detail table having rows. The whole
                            // DataSet, including any further tables, becomes the ResponseObject.
                            if (oUnitHoldingDataset.Tables[0].Rows.Count > 0)
                            {
                                oRestGenericResponse.ResponseStatus = true;
                                oRestGenericResponse.ResponseObject = oUnitHoldingDataset;
                            }
                            else
                            {
                                oRestGenericResponse.ResponseStatus = false;
                                oRestGenericResponse.Messages.Add("No Records Found");
                            }
                        }
                        else
                        {
                            oRestGenericResponse.ResponseStatus = false;
                            oRestGenericResponse.Messages.Add("User Id not exists");
                        }
                    }
                    else
                    {
                        oRestGenericResponse.ResponseStatus = false;
                        oRestGenericResponse.Messages.Add("User Id not exists");
                    }
                }
                else
                {
                    oRestGenericResponse.ResponseStatus = false;
                    oRestGenericResponse.Messages.Add("User Id not exists");
                }


            }
            catch (Exception ex)
            {
                // No status or message is set here, so the caller gets the response exactly as it
                // stood when the exception was thrown.
                ErrorLog.WriteLog("MFDataFetcher.cs", System.Reflection.MethodInfo.GetCurrentMethod().Name, GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return oRestGenericResponse;
        }

        /// <summary>
        /// Follows the same flow as GetAMCUnitHolding but with grouping code "SC" and
        /// scheme-category table names.
        /// </summary>
        public static RestGenericResponse GetSchemeCatHolding(dynamic queryParameters)
        {
            RestGenericResponse oRestGenericResponse = new RestGenericResponse();

            string strMFSystemUserId = queryParameters.objUserInfo.UserId;
            string strMFwuid = queryParameters.objUserInfo.GroupId;
            bool bIsAdminUser = GenericConfigManager.IsAdminUser;

            // Works the same way as in GetAMCUnitHolding: an empty code becomes 0, and a
            // non-numeric code throws before the try.
            int iProductType = Convert.ToInt32(string.IsNullOrEmpty(Convert.ToString(queryParameters.strProductCode)) ? "0" : queryParameters.strProductCode);

            try
            {

                DataSet oDataset = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING).ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", strMFSystemUserId, strMFwuid);

                if (oDataset.Tables.Count > 0)
                {
                    if (oDataset.Tables[0].Rows.Count > 0)
                    {
                        DataSet oUnitHoldingDataset = new DataSet();
                        oUnitHoldingDataset = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING).ExecuteDataSet("stp_MFUnitHoldAndPortfolioSummary", strMFSystemUserId, strMFwuid, "SC", bIsAdminUser, iProductType);

                        // Unlike GetAMCUnitHolding, fewer than two tables here is reported as "No
                        // Records Found".
                        if (oUnitHoldingDataset.Tables.Count > 1)
                        {
                            oUnitHoldingDataset.Tables[0].TableName = "SchemeCategoryWiseHolding";
                            oUnitHoldingDataset.Tables[1].TableName = "SchemeCategoryWiseHoldingTotal";

                            if (oUnitHoldingDataset.Tables[0].Rows.Count > 0)
                            {
                                oRestGenericResponse.ResponseStatus = true;
                                oRestGenericResponse.ResponseObject = oUnitHoldingDataset;
                            }
                            else
                            {
                                oRestGenericResponse.ResponseStatus = false;
                                oRestGenericResponse.Messages.Add("No Records Found");
                            }
                        }
                        else
                        {
                            oRestGenericResponse.ResponseStatus = false;
                            oRestGenericResponse.Messages.Add("No Records Found");
                        }
                    }
                    else
                    {
                        oRestGenericResponse.ResponseStatus = false;
                        oRestGenericResponse.Messages.Add("User Id not exists");
                    }
                }
                else
                {
                    oRestGenericResponse.ResponseStatus = false;
                    oRestGenericResponse.Messages.Add("User Id not exists");
                }


            }
            catch (Exception ex)
            {
                // As above, the exception is logged and the response is returned unchanged.
                ErrorLog.WriteLog("MFDataFetcher.cs", System.Reflection.MethodInfo.GetCurrentMethod().Name, GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return oRestGenericResponse;
        }

    }
}
