/*
 * Handles a cancellation request for a user and returns a RestGenericResponse whose status and
 * messages report the outcome. It first resolves the caller's user and group through a stored
 * procedure, then takes one of two paths. If the request carries a gateway order number, it builds
 * a pipe-delimited tag=value message and writes it to a message queue. Otherwise, if a
 * registration number is given, it loads that record, checks the gateway status columns and passes
 * the row to MFManager.SendSIPCancelRequest. Any exception is logged and turned into a generic
 * failure message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using LORVETRO.GenericBL;
using IxtaVel;
namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
        public static IxtaVel.RestGenericResponse MFSIPSWPSTPCancelDetail(dynamic queryParameters, string strTransactionType, string strRegistrationNo, string strGatwayOrderNo)
        {
            // Starts with default status and an empty message list; paths that add nothing return
            // it in this state.
            IxtaVel.RestGenericResponse TLResponse = new IxtaVel.RestGenericResponse();
            try
            {
                string strUserId = string.Empty;
                string strGroupId = string.Empty;
                string strOCToken = string.Empty;
                // queryParameters is dynamic, so a missing member here fails at run time and lands
                // in the catch block.
                strOCToken = queryParameters.strOCToken;
                strUserId = queryParameters.objUserInfo.UserId;
                strGroupId = queryParameters.objUserInfo.GroupId;
                // The strGatwayOrderNo parameter is not used, so the branch choice below rests
                // only on queryParameters.Request.GatewayOrderNumber.
                string strSIReference = queryParameters.Request.GatewayOrderNumber;
                // A null or empty product code becomes 0; a non-numeric value makes
                // Convert.ToInt32 throw, which ends in the catch block.
                int intProductCode = Convert.ToInt32(string.IsNullOrEmpty(Convert.ToString(queryParameters.strProductCode)) ? "0" : queryParameters.strProductCode);
                Database databaseObj = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);
                // Only the first row of the first table is read; nWAUserId from it is used only on
                // the registration-number path.
                DataSet dsDetails = databaseObj.ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", strUserId, strGroupId);
                // If the procedure returns no tables at all, no message is added and the default
                // response is returned.
                if (dsDetails.Tables.Count > 0)
                {
                    if (dsDetails.Tables[0].Rows.Count > 0)
                    {
                        int nUserId = Convert.ToInt32(dsDetails.Tables[0].Rows[0]["nWAUserId"]);
                        // The gateway order number takes precedence; the registration number is
                        // consulted only when it is null or empty, and if both are empty nothing
                        // is added.
                        if (!string.IsNullOrEmpty(strSIReference))
                        {
                            string strOCMSMQPath = Convert.ToString(queryParameters.objSITemplate.OCMsmqpath);
                            StringBuilder sbOCString = new StringBuilder();
                            string strOCMSMQMessageLabel = "3";
                            string strPacketLength = "#PACKET_LENGTH#";
                            // Each field is written as tag=value followed by '|', and the order of
                            // appends is the order of fields in the message.
                            sbOCString.Append(63).Append("=").Append("FT3.0").Append("|");
                            sbOCString.Append(64).Append("=").Append(641).Append("|");
                            // This field holds the literal #PACKET_LENGTH# text rather than a
                            // computed length.
                            sbOCString.Append(65).Append("=").Append(strPacketLength).Append("|");
                            sbOCString.Append(4).Append("=").Append(strOCToken).Append("|");
                            sbOCString.Append(1).Append("=").Append("41").Append("|");
                            sbOCString.Append(59).Append("=").Append(strUserId).Append("|");
                            sbOCString.Append(22).Append("=").Append(strOCMSMQMessageLabel).Append("|");
                            sbOCString.Append(28).Append("=").Append(strSIReference).Append("|");
                            string strOCRequest_Proper_Padded;
                            // The trailing '|' is trimmed so the last field has no separator. The
                            // string returned by CalculateMessageLength, not sbOCString, is what
                            // gets logged and queued.
                            strOCRequest_Proper_Padded = MFCommonMethods.CalculateMessageLength(Convert.ToString(sbOCString).TrimEnd('|'));
                            // The request is logged only when the flag is exactly "Y".
                            if (LORVETRO.GenericBL.MFConfigManager.MFAPI_LOG_ENABLED == "Y")
                            {
                                ErrorLog.WriteLog("MFDataFetcher.cs", "MFSIPSWPSTPCancelDetail", strTransactionType + " OC Request:" + strOCRequest_Proper_Padded + "\n");
                            }
                            string strOutMSMQTransactionID = string.Empty;
                            string strOUtResponse = string.Empty;
                            Dictionary<string, string> dictSIResponse = new Dictionary<string, string>();
                            // A return value of 0 is treated as success; any other value is
                            // treated as failure, and the out parameters supply the transaction id
                            // or the error text.
                            if (MFCommonMethods.WriteRequestToQueue(strOCRequest_Proper_Padded, strOCMSMQPath, out strOutMSMQTransactionID, out strOUtResponse) == 0)
                            {
                                // Success with an empty transaction id still reports true, but
                                // ResponseObject is left unset, so callers may see no OrderId.
                                if (!string.IsNullOrEmpty(strOutMSMQTransactionID))
                                {
                                    dictSIResponse.Add("OrderId", strOutMSMQTransactionID);
                                    TLResponse.ResponseObject = dictSIResponse;
                                }
                                TLResponse.ResponseStatus = true;
                                TLResponse.Messages.Add("Request Submitted Successfully");
                            }
                            else
                            {
                                TLResponse.ResponseStatus = false;
                                // The queue's own error text is preferred; the fixed message is
                                // used only when none came back.
                                if (!string.IsNullOrEmpty(strOUtResponse))
                                {
                                    TLResponse.Messages.Add(strOUtResponse);
                                }
                                else
                                {
                                    TLResponse.Messages.Add("Error occured, Kindly Place Order Again");
                                }
                            }
                        }
                        else if (!string.IsNullOrEmpty(strRegistrationNo))
                        {
                            // This lookup goes to the MF connection, not the web-admin one, and is
                            // keyed by the resolved numeric user id.
                            DataSet dsResult = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING).ExecuteDataSet("stp_MFGetSIPCancelDetailThruAPI", nUserId, strRegistrationNo, intProductCode);
                            if (dsResult.Tables.Count > 0)
                            {
                                if (dsResult.Tables[0].Rows.Count > 0)
                                {
                                    // Each column is read as text, with empty mapped to "0". For
                                    // example, if sBSEUCCMode is empty, the mode is 0 and
                                    // nGatewayStatus decides; if it is "1", nMFDGatewayStatus
                                    // decides instead.
                                    int intNMFDGatewayStatus = Convert.ToInt32(string.IsNullOrEmpty(Convert.ToString(dsResult.Tables[0].Rows[0]["sBSEUCCMode"])) ? "0" : Convert.ToString(dsResult.Tables[0].Rows[0]["sBSEUCCMode"]));
                                    int intDGatewayStatus = Convert.ToInt32(string.IsNullOrEmpty(Convert.ToString(dsResult.Tables[0].Rows[0]["nMFDGatewayStatus"])) ? "0" : Convert.ToString(dsResult.Tables[0].Rows[0]["nMFDGatewayStatus"]));
                                    int intGatewayStatus = Convert.ToInt32(string.IsNullOrEmpty(Convert.ToString(dsResult.Tables[0].Rows[0]["nGatewayStatus"])) ? "0" : Convert.ToString(dsResult.Tables[0].Rows[0]["nGatewayStatus"]));
                                    // Mode values other than 0 or 1 skip both checks and go
                                    // straight to sending.
                                    if (intNMFDGatewayStatus == 0)
                                    {
                                        // A status of 0 on the checked column returns early with a
                                        // rejection, and no cancel request is sent.
                                        if (intGatewayStatus == 0)
                                        {
                                            TLResponse.ResponseStatus = false;
                                            TLResponse.Messages.Add("Order Rejected Due to Gateway Closed, Kindly Place Order Again.");
                                            return TLResponse;
                                        }
                                    }
                                    else if (intNMFDGatewayStatus == 1)
                                    {
                                        if (intDGatewayStatus == 0)
                                        {
                                            TLResponse.ResponseStatus = false;
                                            TLResponse.Messages.Add("Order Rejected Due to Gateway Closed, Kindly Place Order Again.");
                                            return TLResponse;
                                        }
                                    }
                                    GenericResponse response = new GenericResponse();
                                    response = MFManager.SendSIPCancelRequest(dsResult.Tables[0], strUserId, strGroupId, strTransactionType);
                                    // When SendSIPCancelRequest reports failure, no status or
                                    // message is added here, so the default response is returned.
                                    if (response.ResponseStatus)
                                    {
                                        TLResponse.ResponseStatus = response.ResponseStatus;
                                        TLResponse.Messages.Add(response.ResponseString);
                                    }
                                }
                            }
                            else
                            {
                                TLResponse.ResponseStatus = false;
                                TLResponse.Messages.Add("No Records Found");
                            }
                        }
                    }
                    else
                    {
                        TLResponse.ResponseStatus = false;
                        TLResponse.Messages.Add("User Id not exists");
                    }
                }
            }
            catch (Exception Ex)
            {
                // Conversion errors, database failures and dynamic binding errors all end here.
                // The caller gets only the generic text, while the full exception goes to the log.
                TLResponse.ResponseStatus = false;
                TLResponse.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "MFSIPSWPSTPCancelDetail", Ex.ToString());
            }
            return TLResponse;
        }
    }
}
