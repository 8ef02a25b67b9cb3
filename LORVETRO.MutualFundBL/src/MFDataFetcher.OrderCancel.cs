/*
 * Cancels a mutual fund order. It rejects order references that contain packet delimiters and
 * checks through a stored procedure that the user and group resolve to a row. It then builds a
 * pipe-separated tag=value packet, writes it to a queue and maps the queue result into a
 * RestGenericResponse. Any exception is logged and becomes a generic failure message.
 */
using LORVETRO.GenericBL;
using IxtaVel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
        public static RestGenericResponse MFOrderCancel(dynamic queryParameters)
        {
            RestGenericResponse response = new RestGenericResponse();
            try
            {
                string strOCToken = Convert.ToString(queryParameters.strOCToken);

                string strUserId = Convert.ToString(queryParameters.objUserInfo.UserId);
                string strGroupId = Convert.ToString(queryParameters.objUserInfo.GroupId);
                string strGWRefNo = Convert.ToString(queryParameters.Request.GatewayOrderNumber);
                string strRefNo = Convert.ToString(queryParameters.Request.ClientRefNo);

                // The packet is split on '|' and '=', so a reference such as "A|59=X" would add an
                // extra field. Both references are rejected before any database or queue call.
                if (HasMFPacketDelimiter(strGWRefNo) || HasMFPacketDelimiter(strRefNo))
                {
                    response.ResponseStatus = false;
                    response.Messages.Add("Invalid order reference");
                    return response;
                }

                // The stored procedure receives the user and group ids positionally. Only a first
                // table with at least one row lets the cancel proceed.
                DataSet dsData = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING).ExecuteDataSet("stp_WAGetUserGroupIdUsingAPI", strUserId, strGroupId);
                if (dsData.Tables.Count > 0)
                {
                    if (dsData.Tables[0].Rows.Count > 0)
                    {
                        string messageTo = Convert.ToString(queryParameters.objSITemplate.OCMsmqpath);
                        StringBuilder sb = new StringBuilder();
                        string SINewLine = "3";
                        // The placeholder goes into the packet as literal text and is handed to
                        // CalculateMessageLength along with the rest of the string.
                        string strPacketLengthKey = "#PACKET_LENGTH#";
                        sb.Append(63).Append("=").Append("FT3.0").Append("|");
                        sb.Append(64).Append("=").Append(621).Append("|");
                        sb.Append(65).Append("=").Append(strPacketLengthKey).Append("|");
                        sb.Append(4).Append("=").Append(strOCToken).Append("|");
                        sb.Append(1).Append("=").Append("41").Append("|");
                        sb.Append(59).Append("=").Append(strUserId).Append("|");
                        sb.Append(22).Append("=").Append(SINewLine).Append("|");
                        sb.Append(28).Append("=").Append(strGWRefNo).Append("|");
                        sb.Append(10).Append("=").Append(strRefNo).Append("|");
                        // TrimEnd removes trailing pipes, so "…|10=R1|" becomes "…|10=R1" before
                        // the length step.
                        string finalStr = LORVETRO.MutualFundBL.MFCommonMethods.CalculateMessageLength(Convert.ToString(sb).TrimEnd('|'));
                        // The packet is logged only when the flag is exactly "Y".
                        if (MFConfigManager.MFAPI_LOG_ENABLED == "Y")
                        {
                            ErrorLog.WriteLog("MFDataFetcher.cs", "MFOrderCancel", "OrderCancel Json:" + finalStr + "\n");
                        }
                        string strResponseSeqNo = string.Empty;
                        string serverMessage = string.Empty;
                        Dictionary<string, string> Oresponse = new Dictionary<string, string>();


                        // A return of 0 counts as accepted, and the out values carry the sequence
                        // number or the server's text.
                        if (MFCommonMethods.WriteRequestToQueue(finalStr, messageTo, out strResponseSeqNo, out serverMessage) == 0)
                        {
                            // An OrderId entry is added only for a non-empty sequence number, so a
                            // successful response can lack a ResponseObject.
                            if (string.IsNullOrEmpty(strResponseSeqNo) == false)
                            {
                                Oresponse.Add("OrderId", strResponseSeqNo);
                                response.ResponseObject = Oresponse;
                            }
                            response.ResponseStatus = true;
                            response.Messages.Add("Request Submitted Successfully");
                        }
                        else
                        {
                            response.ResponseStatus = false;
                            // The server's own message is preferred, with a fixed retry message as
                            // the fallback.
                            if (string.IsNullOrEmpty(serverMessage) == false)
                            {
                                response.Messages.Add(serverMessage);
                            }
                            else
                            {
                                response.Messages.Add("Error occured, Kindly Place Order Again");
                            }

                        }
                    }
                    else
                    {
                        response.ResponseStatus = false;
                        response.Messages.Add("User Id not exists");
                    }
                }

            }

            catch (Exception objException)
            {
                // The caller gets only a generic message, while the full exception text goes to
                // the log.
                response.ResponseStatus = false;
                response.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "MFOrderCancel", objException.ToString());
            }
            return response;
        }

        private static bool HasMFPacketDelimiter(string value)
        {
            // A null value counts as having no delimiter, so it passes the check.
            return value != null && value.IndexOfAny(new[] { '|', '=' }) >= 0;
        }
    }
}
