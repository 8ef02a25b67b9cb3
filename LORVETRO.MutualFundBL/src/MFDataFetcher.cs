/*
 * Three static lookups that query the mutual fund data and wrap the result in a
 * RestGenericResponse, either as a data object or as a false status with messages. The methods
 * share no state; each opens its own database handle from a configured connection string. The
 * mandate lookup runs two queries in order: it first checks the user and group against the web
 * admin database, and only if that check finds a row does it query mandates from the mutual fund
 * database. Exceptions raised inside each try block are logged and turned into a false status
 * instead of reaching the caller.
 */
using System;
using System.Data;
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using IxtaVel;
using Newtonsoft.Json;
namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
        public static RestGenericResponse GetAMCMaster(string strAMCCode, string AMCCodeLike = "", string strRTACode = "")
        {
            RestGenericResponse objRestGenericResponse = new RestGenericResponse();
            try
            {
                AMCMaster objAMCMaster = new AMCMaster(GenericConfigManager.MF_CONN_STRING);
                GenericResponse objGenericResonse = objAMCMaster.GetAMCMaster(strAMCCode, AMCCodeLike, strRTACode);
                // Table 0 must exist. An empty first table is reported as an error rather than as
                // an empty result. On success ResponseStatus is left as the response object set
                // it.
                if (objGenericResonse.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    // Only these five columns are kept, in this order. Passing false to ToTable
                    // keeps duplicate rows, and a column name missing from the result throws into
                    // the catch below.
                    string[] columns = new string[] { "sAMCCode", "sAMCName", "nBSEXSIP", "nBSEISIP", "nStatus" };
                    DataTable dtbl = objGenericResonse.ResponseDataset.Tables[0].DefaultView.ToTable(false, columns);
                    objRestGenericResponse.ResponseObject = dtbl;
                }
                else
                {
                    objRestGenericResponse.ResponseStatus = false;
                    objRestGenericResponse.Messages.Add("Error occurred, kindly contact administrator");
                }
            }
            catch (Exception ex)
            {
                objRestGenericResponse.ResponseStatus = false;
                objRestGenericResponse.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetAMCMaster", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return objRestGenericResponse;
        }


        public static RestGenericResponse GetSIPSchemeMaster(int intProductCode, string nSchemeCode = "", string strAMCCode = "", string strSchemeToken = "", string strLastUpdateTime = "")
        {
            RestGenericResponse objResponse = new RestGenericResponse();
            try
            {
                // Converting blank scheme code to 0.
                if (nSchemeCode.Trim() == "")
                {
                    // Because of Trim, a whitespace-only code also counts as blank, so
                    // Convert.ToInt32 receives "0".
                    nSchemeCode = "0";
                }
                Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
                // Arguments are passed by position, so their order must match the procedure's
                // parameter list. An empty or null last update time becomes 0. Non-numeric text,
                // or a null AMC code or scheme token (through Trim), throws into the catch, which
                // leaves ResponseString unset.
                DataSet dss = db.ExecuteDataSet("stp_MFGetSIPSchemeDetails", Convert.ToInt32(nSchemeCode.Trim()), strAMCCode.Trim(), strSchemeToken.Trim(), string.IsNullOrEmpty(strLastUpdateTime) ? 0 : Convert.ToInt32(strLastUpdateTime)
                    , intProductCode);

                // Any non-null dataset counts as success, even one with no rows, unlike the row
                // check in GetAMCMaster.
                if (dss != null)
                {
                    objResponse.ResponseObject = dss;
                    objResponse.ResponseStatus = true;
                }
                else
                {
                    objResponse.ResponseStatus = false;
                    objResponse.ResponseString = MsgManager.GetMsgCodeValue("MF155");
                }

            }
            catch (Exception ex)
            {
                objResponse.ResponseStatus = false;
                ErrorLog.WriteAPIErrorLog("MFDataFetcher.cs", "GetSIPSchemeDetails", ex);
            }

            return objResponse;
        }

        public static RestGenericResponse GetMandateMaster(dynamic strRequest)
        {
            RestGenericResponse objRestGenericResponse = new RestGenericResponse();

            // These members are resolved at run time from the dynamic request. A missing member,
            // or a null status or type reaching Trim, throws here, outside the try, so the
            // exception reaches the caller.
            string UserID = strRequest.objUserInfo.UserId;
            string GroupID = strRequest.objUserInfo.GroupId;

            string MandateStatus = strRequest.Request.MandateStatus;
            string MandateType = strRequest.Request.MandateType;
            MandateStatus = MandateStatus.Trim();
            MandateType = MandateType.Trim();
            try
            {
                Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                // Any row in the first table means the user and group pair exists. No column
                // values are read.
                DataSet dss = db.ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", UserID, GroupID);
                if (dss.Tables.Count > 0)
                {
                    if (dss.Tables[0].Rows.Count > 0)
                    {
                        Database db1 = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
                        // The remaining procedure arguments are fixed blanks and zeros. Only four
                        // values are bound as parameters, and null user or group IDs are sent as
                        // empty strings.
                        System.Data.SqlClient.SqlCommand dbCommand = new System.Data.SqlClient.SqlCommand("exec stp_MFGetMandateDetails '',@MandateType,'','','0',@UserId,@GroupId,@MandateStatus,'',0,''");
                        dbCommand.Parameters.AddWithValue("@MandateType", MandateType);
                        dbCommand.Parameters.AddWithValue("@UserId", (object)UserID ?? string.Empty);
                        dbCommand.Parameters.AddWithValue("@GroupId", (object)GroupID ?? string.Empty);
                        dbCommand.Parameters.AddWithValue("@MandateStatus", MandateStatus);
                        // The command is built without a connection; the Enterprise Library
                        // Database object supplies one when it executes the command.
                        DataSet dss1 = db1.ExecuteDataSet(dbCommand);
                        // A missing table and an empty table both produce the same "No Records
                        // Found" message.
                        if (dss1.Tables.Count > 0)
                        {
                            if (dss1.Tables[0].Rows.Count > 0)
                            {
                                objRestGenericResponse.ResponseStatus = true;
                                objRestGenericResponse.ResponseObject = dss1;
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
                // No message is added here, so callers see only the false status.
                objRestGenericResponse.ResponseStatus = false;
                ErrorLog.WriteAPIErrorLog("MFDataFetcher.cs", "GetMandateMaster", ex);
            }

            return objRestGenericResponse;
        }
    }
}
