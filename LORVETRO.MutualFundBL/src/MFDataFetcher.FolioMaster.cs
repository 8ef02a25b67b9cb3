/*
 * Two static helpers on the partial MFDataFetcher class, each building a RestGenericResponse. The
 * folio lookup first checks that the caller's user and group exist through a web-admin stored
 * procedure. It then calls a mutual fund procedure with the user, group and AMC code, and maps its
 * two result tables onto a status plus either data or a message. The validator checks optional
 * AMC, scheme type, scheme code and option code values against in-memory scheme tables and records
 * one message for each supplied value that is not found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaVel;
using LORVETRO.GenericBL;

using Microsoft.Practices.EnterpriseLibrary.Data;

using System.Data;
using System.Data.SqlClient;

using System.Net.Mail;
using System.ServiceModel;


using LORVETRO.UserBL;

using System.Web;

using LORVETRO.TradingBL;

using System.Xml.Serialization;
using Newtonsoft.Json;

using LORVETRO.MutualFundBL;


namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
        /// <summary>
        /// queryParameters is dynamic, so objUserInfo.UserId, objUserInfo.GroupId and strAMCCode
        /// are resolved at runtime; a missing member throws inside the try and ends in the generic
        /// error message.
        /// </summary>
        public static RestGenericResponse GetMFFolioMaster(dynamic queryParameters)
        {
            RestGenericResponse objRestGenericResponse = new RestGenericResponse();
            try
            {

                // Any row in the first table counts as proof that the user exists; the row's
                // columns are never read.
                Database oDbAdmin = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);

                DataSet dsUser = oDbAdmin.ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", Convert.ToString(queryParameters.objUserInfo.UserId), Convert.ToString(queryParameters.objUserInfo.GroupId));

                if (dsUser.Tables.Count > 0)
                {
                    if (dsUser.Tables[0].Rows.Count > 0)
                    {
                        List<String> lstOfMessages = new List<String>();
                        DataSet dsMFAPIGetFolioDetails = new DataSet();
                        Database oDbMF = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
                        // Expected result shape: table 0 row 0 carries an IsError flag, and table
                        // 1 holds either the error text or the folio rows.
                        dsMFAPIGetFolioDetails = oDbMF.ExecuteDataSet("stp_MFAPIGetFolioDetails"
                                                                   , Convert.ToString(queryParameters.objUserInfo.UserId)
                                                                   , Convert.ToString(queryParameters.objUserInfo.GroupId)
                                                                   , Convert.ToString(queryParameters.strAMCCode));

                        if (dsMFAPIGetFolioDetails != null && dsMFAPIGetFolioDetails.Tables.Count > 0)
                        {
                            if (dsMFAPIGetFolioDetails.Tables[0] != null && dsMFAPIGetFolioDetails.Tables[0].Rows.Count > 0)
                            {
                                if (Convert.ToInt32(dsMFAPIGetFolioDetails.Tables[0].Rows[0]["IsError"]) == 1)
                                {
                                    // Unlike the other failure branches, this one replaces
                                    // Messages with a fresh list holding only the procedure's
                                    // ErrorString.
                                    lstOfMessages.Add(dsMFAPIGetFolioDetails.Tables[1].Rows[0]["ErrorString"].ToString());
                                    objRestGenericResponse.ResponseStatus = false;
                                    objRestGenericResponse.Messages = lstOfMessages;
                                }
                                else if (dsMFAPIGetFolioDetails.Tables[1] != null && dsMFAPIGetFolioDetails.Tables[1].Rows.Count > 0)
                                {
                                    objRestGenericResponse.ResponseStatus = true;
                                    // The DataTable itself becomes the response object, with its
                                    // rows and columns exactly as the procedure returned them.
                                    objRestGenericResponse.ResponseObject = dsMFAPIGetFolioDetails.Tables[1];
                                }
                                else
                                {
                                    objRestGenericResponse.ResponseStatus = false;

                                    objRestGenericResponse.Messages.Add("No Records Found");
                                }
                            }
                            else
                            {
                                objRestGenericResponse.ResponseStatus = false;

                                objRestGenericResponse.Messages.Add("No Records Found");
                            }
                        }
                        else
                        {
                            objRestGenericResponse.ResponseStatus = false;

                            objRestGenericResponse.Messages.Add("No Records Found");
                        }
                        
                    }
                    else
                    {
                        objRestGenericResponse.ResponseStatus = false;

                        objRestGenericResponse.Messages.Add("User Id not exists");

                    }

                }
                else
                {
                    objRestGenericResponse.ResponseStatus = false;

                    objRestGenericResponse.Messages.Add("User Id not exists");

                }
            }
            catch (Exception ex)
            {
                // The exception is logged with its file and method name, and the caller gets only
                // a fixed message, not the exception text.
                ErrorLog.WriteAPIErrorLog("MFDataFetcher.cs", "GetMFFolioMaster", ex);
                objRestGenericResponse.ResponseStatus = false;
                objRestGenericResponse.Messages.Add("Error occurred, kindly contact administrator");
            }

            return objRestGenericResponse;
        }

        /// <summary>
        /// ResponseStatus is never set here, so callers must judge the outcome by Messages. An
        /// empty dtCompleteSchemeMaster skips every check, including the scheme type check against
        /// dtSchemeCategory. Each non-empty argument is checked on its own, so up to four messages
        /// can accumulate.
        /// </summary>
        public static RestGenericResponse validateFieldValues(DataTable dtCompleteSchemeMaster, DataTable dtSchemeCategory, string strAMCCode,
                                                              string strSchemeType, string strSchemeCode, string strOptionCode)
        {
            RestGenericResponse objRestGenericResponse = new RestGenericResponse();

            if (dtCompleteSchemeMaster.Rows.Count > 0)
            {


                string strConditionForselect = string.Empty;


                if (!string.IsNullOrEmpty(strAMCCode))
                {
                    // Single quotes are doubled to keep the DataTable.Select filter well formed;
                    // for example, the AMC code O'X becomes the filter sAMCCode='O''X'.
                    strConditionForselect = "sAMCCode='" + strAMCCode.Replace("'", "''") + "'";
                    if (dtCompleteSchemeMaster.Select(strConditionForselect).Length == 0)
                    {
                        objRestGenericResponse.Messages.Add("Provided AMC Code does not exists in System");
                    }
                }

                if (!string.IsNullOrEmpty(strSchemeType))
                {
                    strConditionForselect = string.Empty;
                    strConditionForselect = "sSchemeType='" + strSchemeType.Replace("'", "''") + "'";
                    // Scheme type is looked up in dtSchemeCategory, not in the scheme master.
                    if (dtSchemeCategory.Select(strConditionForselect).Length == 0)
                    {
                        objRestGenericResponse.Messages.Add("Provided Scheme Type does not exists in System");
                    }
                }

                if (!string.IsNullOrEmpty(strSchemeCode))
                {
                    strConditionForselect = string.Empty;
                    // Scheme code is compared as a number. "0042" becomes 42, giving
                    // nSchemeCode=42. Non-numeric input such as "12A" makes Convert.ToInt64 throw,
                    // and there is no try block here to catch it.
                    strConditionForselect = "nSchemeCode=" + Convert.ToInt64(strSchemeCode);
                    if (dtCompleteSchemeMaster.Select(strConditionForselect).Length == 0)
                    {
                        objRestGenericResponse.Messages.Add("System Scheme Code does not exist in system.");
                    }
                }

                if (!string.IsNullOrEmpty(strOptionCode))
                {
                    strConditionForselect = string.Empty;
                    strConditionForselect = "sOptionCode='" + strOptionCode.Replace("'", "''") + "'";
                    if (dtCompleteSchemeMaster.Select(strConditionForselect).Length == 0)
                    {
                        objRestGenericResponse.Messages.Add("Provided Option Code does not exists in System");
                    }
                }

            }

            // Empty Messages means every supplied value was found, or that no value was supplied
            // at all.
            return objRestGenericResponse;
        }
    }
}
