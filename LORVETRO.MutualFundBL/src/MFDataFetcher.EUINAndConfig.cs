/*
 * Serves two lookups as static calls that each wrap their result in a RestGenericResponse instead
 * of throwing. GetEUINCodeUserWise first confirms the user and group pair through a stored
 * procedure on the web-admin connection. Only when that returns a row does it hand off to
 * MFManager.GetEUINCode, copying its status and messages across. GetMFConfigDetails sends XML
 * content read by MFCommonMethods to a stored procedure on the MF connection, returns its first
 * result table and turns rows of a second table into messages. Both catch any exception, log it
 * and return a generic error message with a false status.
 */
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using IxtaVel;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {        
        public static RestGenericResponse GetEUINCodeUserWise(string UserId, string GroupId)
        {            
            RestGenericResponse oRestGenericResponse = new RestGenericResponse();
            try
            {
                Database objDB = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                // The procedure result serves only as an existence check, and its rows are not
                // returned to the caller. An empty dataset and an empty first table both give the
                // same "User Id not exists" message.
                DataSet oDS = objDB.ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", new object[] { UserId, GroupId });
                if (oDS.Tables.Count > 0)
                {
                    if (oDS.Tables[0].Rows.Count > 0)
                    {
                        GenericResponse oUPCGenericResponse = new GenericResponse();
                        MFManager objMFManager = new MFManager();
                        oUPCGenericResponse = objMFManager.GetEUINCode(UserId, GroupId);
                        // The dataset is attached only when it has at least one table, but status
                        // and messages are copied either way. Whatever status MFManager reports is
                        // passed on even when no ResponseObject is set.
                        if (oUPCGenericResponse.ResponseDataset.Tables.Count > 0)
                        {
                            oRestGenericResponse.ResponseObject = oUPCGenericResponse.ResponseDataset;
                        }
                        oRestGenericResponse.ResponseStatus = oUPCGenericResponse.ResponseStatus;
                        oRestGenericResponse.Messages = oUPCGenericResponse.Messages;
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
                oRestGenericResponse.ResponseStatus = false;
                oRestGenericResponse.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetUserMaster", ex.ToString());
            }            
            return oRestGenericResponse;
        }
        public static RestGenericResponse GetMFConfigDetails()
        {
            RestGenericResponse oRestGenericResponse = new RestGenericResponse();
            try
            {
                string strXMLContent = MFCommonMethods.ReadXML();
                Database objDB = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
                // The XML text read above is passed as the procedure's single parameter.
                DataSet objDS = objDB.ExecuteDataSet("stp_MFGetConfigDetails", new object[] { strXMLContent });
                if (objDS.Tables.Count > 0)
                {
                    // ResponseStatus is set to true only here, so when the first table is empty it
                    // keeps the value it was constructed with.
                    if (objDS.Tables[0] != null && objDS.Tables[0].Rows.Count > 0)
                    {
                        oRestGenericResponse.ResponseStatus = true;
                        oRestGenericResponse.ResponseObject = objDS.Tables[0];
                    }                 
                    // The second table is read as a list of messages, one per row from its
                    // ErrorString column. These are added whether or not the first table had rows.
                    if (objDS.Tables.Count > 1 && objDS.Tables[1] != null && objDS.Tables[1].Rows.Count > 0)
                    {
                        foreach (DataRow dr in objDS.Tables[1].Rows)
                        {
                            oRestGenericResponse.Messages.Add(dr["ErrorString"].ToString());
                        }
                    }                 
                }
                else
                {
                    oRestGenericResponse.ResponseStatus = false;
                    oRestGenericResponse.Messages.Add("Error occurred, kindly contact administrator");
                }
            }
            catch (Exception ex)
            {
                oRestGenericResponse.ResponseStatus = false;
                oRestGenericResponse.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "GetMFConfigDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return oRestGenericResponse;
        }        
    }
}
