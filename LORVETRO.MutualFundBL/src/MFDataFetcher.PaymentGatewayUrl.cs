/*
 * Looks up a payment gateway URL for a user and group and wraps the outcome in a REST response
 * object. The user and group pair is first checked against the web admin database. Only if that
 * check finds a row does the code pause, ask MFManager for the URL rows using a connection string
 * read from the query parameters, and return the first table.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
        
        public static IxtaVel.RestGenericResponse GetExchangePGURLForMFDUser(object queryParameters, string UserId, string GroupId, int intClientRefNo, string GatewayOrderNo)
        {
            IxtaVel.RestGenericResponse RestOutput = new IxtaVel.RestGenericResponse();

            try
            {
                Database DBWebAdmin = DatabaseFactory.CreateDatabase(LORVETRO.GenericBL.GenericConfigManager.WEBADMIN_CONN_STRING);
                // The stored procedure receives UserId and GroupId as positional parameters, in
                // that order.
                DataSet dsWAGetUserGroupIdUsingAPI = DBWebAdmin.ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", UserId, GroupId);
                // Both an empty result and a first table with no rows produce the same "User Id
                // not exists" message.
                if (dsWAGetUserGroupIdUsingAPI.Tables.Count > 0)
                {
                    if (dsWAGetUserGroupIdUsingAPI.Tables[0].Rows.Count > 0)
                    {
                        LORVETRO.GenericBL.GenericResponse objSIMapResponse = new LORVETRO.GenericBL.GenericResponse();

                        MFManager objMFManager = new MFManager();

                        // Every call that passes the user check blocks the calling thread for 7000
                        // ms before the fetch.
                        System.Threading.Thread.Sleep(7000);

                        // The connection string is read through dynamic binding, so if
                        // objSITemplate or OCProfileDBConString is missing, a runtime binder
                        // exception is thrown and handled by the catch below.
                        objSIMapResponse = objMFManager.GetExchangePGUrlfromOC(UserId, GroupId, intClientRefNo, GatewayOrderNo, Convert.ToString(((dynamic)queryParameters).objSITemplate.OCProfileDBConString));

                        if (objSIMapResponse.ResponseDataset.Tables.Count > 0)
                        {
                            // A non-blank sBSEUrl in the first row is needed to succeed; the whole
                            // table is then returned and ResponseStatus is left unchanged.
                            if (objSIMapResponse.ResponseDataset.Tables[0].Rows.Count > 0 && !string.IsNullOrWhiteSpace(objSIMapResponse.ResponseDataset.Tables[0].Rows[0]["sBSEUrl"].ToString()))
                            {
                                RestOutput.ResponseObject = objSIMapResponse.ResponseDataset.Tables[0];
                            }
                            else
                            {
                                RestOutput.ResponseStatus = false;
                                RestOutput.Messages.Add("No Records Found");
                            }
                        }
                        else
                        {
                            // With no tables, the manager's own status and message list are passed
                            // through.
                            RestOutput.ResponseStatus = objSIMapResponse.ResponseStatus;
                            RestOutput.Messages = objSIMapResponse.Messages;
                        }
                    }
                    else
                    {
                        RestOutput.ResponseStatus = false;
                        RestOutput.Messages.Add("User Id not exists");
                    }
                }
                else
                {
                    RestOutput.ResponseStatus = false;
                    RestOutput.Messages.Add("User Id not exists");
                }

            }
            catch (Exception ex)
            {
                // Any exception returns a generic message, and the full exception text goes to the
                // error log.
                RestOutput.ResponseStatus = false;
                RestOutput.Messages.Add("Error occurred, kindly contact administrator");
                GenericBL.ErrorLog.WriteLog("MFDataFetcher.cs", "GetExchangePGURLForMFDUser", ex.ToString());
            }

            return RestOutput;
        }
        
    }
}
