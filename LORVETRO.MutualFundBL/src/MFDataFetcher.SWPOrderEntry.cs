/*
 * Places an SWP order by reading fields from a dynamic request object, checking the user and
 * scheme with a stored procedure, and building a pipe-delimited tag=value packet. The packet goes
 * through MFCommonMethods.CalculateMessageLength and is written to a message queue. The queue's
 * reply or error, or any exception, becomes the RestGenericResponse that is returned. PacketValue
 * removes the separator from caller-supplied values so that a value cannot split into extra
 * fields.
 */
#region NameSpaces


using System;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.ServiceModel;
using LORVETRO.TradingBL;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using System.Collections.Generic;
using MSMQHandler;
using IxtaVel;
using System.Net.Mail;
using System.Text;



#endregion

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {

        // SWP order call
        public static RestGenericResponse MFSWPOrderEntry(dynamic queryParameters)
        {
            // One response object is returned on every path. If the procedure returns no tables,
            // nothing below sets a status or a message, so the response goes back exactly as
            // constructed.
            RestGenericResponse objGenricResponce = new RestGenericResponse();
            try
            {
                // These reads bind at runtime on a dynamic object. A missing member, or a value
                // that cannot convert to string, throws here, and the catch at the end handles it.
                string sOCToken = queryParameters.strOCToken;
                string sUserId = queryParameters.objUserInfo.UserId;
                string nGroupId = queryParameters.objUserInfo.GroupId;
                string sExchangeCode = queryParameters.Request.ExchangeCode;
                string nAMCCode = queryParameters.Request.AMCCode;
                string sSchemeCode = queryParameters.Request.SchemeCode;
                string sTxnMode = queryParameters.Request.TransactionMode;
                string sFolioNo = queryParameters.Request.FolioNumber;
                string sClientRefNo = queryParameters.Request.ClientRefNo;
                string sFrequency = queryParameters.Request.Frequency;
                string sSWPDate = queryParameters.Request.SWPStartDate;
                string sNoOftransfer = queryParameters.Request.NOOfInstallment;
                string sAmount = queryParameters.Request.Amount;
                string sUnit = queryParameters.Request.Unit;
                string sFirstOrderToday = queryParameters.Request.FirstOrderToday;
                string sEUINDecl = queryParameters.Request.EUINDecl;
                string sEUIN = queryParameters.Request.EUINNo;
                // Stays empty, so tag 55 is always sent with no value.
                string sRedemptionQty = string.Empty;

                // These keep their empty defaults unless the second or third result set supplies
                // them. When they are not supplied, their tags go out with empty values.
                string nUCCMode = string.Empty;
                string sOptionCode = string.Empty;
                string sSchemeType = string.Empty;

                string sOCMsmqpath = Convert.ToString(queryParameters.objSITemplate.OCMsmqpath);

                // The version, institutional flag and device id are fixed for every packet this
                // method builds.
                string strMFVersion = "FT3.0";

                string sInstitutionalFlag = "N";
                string sDeviceId = "2";

                string strMsg = string.Empty;
                // The literal placeholder is written as tag 65's value. The packet that is queued
                // and logged is the one CalculateMessageLength returns from the assembled text.
                string strMessageLength = "#PACKET_LENGTH#";

                // Convert.ToInt32 throws on a non-numeric scheme code before the database is
                // reached. The user then sees only the generic error from the catch block.
                DataSet ds = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_WAGetUserUCCDetail", sUserId, nGroupId, Convert.ToInt32(sSchemeCode));
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // The order proceeds only when ErrorFlag is exactly "N" and ErrorMessage
                        // is empty. A DBNull ErrorMessage converts to "" and so counts as empty.
                        if ((Convert.ToString(ds.Tables[0].Rows[0]["ErrorFlag"]) == "N")
                            && ((Convert.ToString(ds.Tables[0].Rows[0]["ErrorMessage"])) == ""))
                        {
                            // The second and third result sets are optional, and these count
                            // checks keep a missing set from throwing.
                            if (ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
                            {
                                nUCCMode = Convert.ToString(ds.Tables[1].Rows[0]["nBSEUCCMode"]);
                            }
                            if (ds.Tables.Count > 2 && ds.Tables[2].Rows.Count > 0)
                            {
                                sOptionCode = Convert.ToString(ds.Tables[2].Rows[0]["sOptionCode"]);
                                sSchemeType = Convert.ToString(ds.Tables[2].Rows[0]["sSchemeType"]);
                            }

                            StringBuilder strRequest = new StringBuilder();
                            string sMessageType = "4";
                            string sMessageSubType = "1";

                            // Fields are appended in a fixed order, each as tag=value followed by
                            // a pipe. Caller values pass through PacketValue, while constants and
                            // sRedemptionQty are appended as they are.
                            strRequest.Append(63).Append("=").Append(strMFVersion).Append("|");
                            strRequest.Append(64).Append("=").Append(641).Append("|");
                            strRequest.Append(string.Concat(new object[] { 65, "=", strMessageLength, "|" }));
                            // The token sits after another field, so it is preceded by a pipe, and
                            // the log masking below depends on that. A null token makes
                            // PacketValue return null, and Append(null) adds nothing, which leaves
                            // "4=|".
                            strRequest.Append(4).Append("=").Append(PacketValue(sOCToken)).Append("|");
                            strRequest.Append(1).Append("=").Append("41").Append("|");
                            strRequest.Append(10).Append("=").Append(PacketValue(sClientRefNo)).Append("|");
                            strRequest.Append(59).Append("=").Append(PacketValue(sUserId)).Append("|");
                            strRequest.Append(368).Append("=").Append(sDeviceId).Append("|");
                            strRequest.Append(11).Append("=").Append(sMessageType).Append("|");
                            strRequest.Append(22).Append("=").Append(sMessageSubType).Append("|");
                            strRequest.Append(584).Append("=").Append(PacketValue(sExchangeCode)).Append("|");
                            strRequest.Append(588).Append("=").Append(PacketValue(nAMCCode)).Append("|");
                            strRequest.Append(563).Append("=").Append(PacketValue(sSchemeCode)).Append("|");
                            strRequest.Append(564).Append("=").Append(PacketValue(sTxnMode)).Append("|");
                            strRequest.Append(569).Append("=").Append(PacketValue(sFrequency)).Append("|");
                            strRequest.Append(568).Append("=").Append(PacketValue(sSWPDate)).Append("|");
                            strRequest.Append(570).Append("=").Append(PacketValue(sNoOftransfer)).Append("|");
                            strRequest.Append(565).Append("=").Append(PacketValue(sAmount)).Append("|");
                            strRequest.Append(566).Append("=").Append(PacketValue(sUnit)).Append("|");
                            strRequest.Append(591).Append("=").Append(sInstitutionalFlag).Append("|");
                            // Only an exact "Y" becomes 1. Null, "y" or any other value becomes 0.
                            strRequest.Append(571).Append("=").Append(sFirstOrderToday == "Y" ? "1" : "0").Append("|");
                            strRequest.Append(574).Append("=").Append(PacketValue(sEUINDecl)).Append("|");
                            strRequest.Append(575).Append("=").Append(PacketValue(sEUIN)).Append("|");
                            strRequest.Append(55).Append("=").Append(sRedemptionQty).Append("|");
                            strRequest.Append(586).Append("=").Append(PacketValue(sOptionCode)).Append("|");
                            strRequest.Append(587).Append("=").Append(PacketValue(sSchemeType)).Append("|");
                            strRequest.Append(590).Append("=").Append(PacketValue(nUCCMode)).Append("|");
                            strRequest.Append(567).Append("=").Append(PacketValue(sFolioNo)).Append("|");

                            // TrimEnd removes every trailing pipe, not just the last one. For
                            // example, "...|567=ABC|" becomes "...|567=ABC", and an empty folio
                            // leaves "...|567=".
                            strMsg = MFCommonMethods.CalculateMessageLength(Convert.ToString(strRequest).TrimEnd(new Char[] { '|' }));
                            if (MFConfigManager.MFAPI_LOG_ENABLED == "Y")
                            {
                                // log order request without the token.
                                string strLogMsg = strMsg.Replace("|4=" + PacketValue(sOCToken) + "|", "|4=****|");
                                ErrorLog.WriteLog("MFDataFetcher.cs", "MFSWPOrderEntry", "SWPOrderEntry Json:" + strLogMsg + "\n");
                            }

                            string sReturnJson = string.Empty;
                            string strError = string.Empty;
                            Dictionary<string, string> objDic = new Dictionary<string, string>();

                            // A return of 0 means the write succeeded. The reply is stored under
                            // "OrderId" only when it is non-empty. An empty reply still reports
                            // success, but ResponseObject is left unset.
                            if (MFCommonMethods.WriteRequestToQueue(strMsg, sOCMsmqpath, out sReturnJson, out strError) == 0)
                            {
                                if (!string.IsNullOrEmpty(sReturnJson))
                                {
                                    objDic.Add("OrderId", sReturnJson);
                                    objGenricResponce.ResponseObject = objDic;
                                }
                                objGenricResponce.ResponseStatus = true;
                                objGenricResponce.Messages.Add("Request Submitted Successfully");
                            }
                            else
                            {
                                objGenricResponce.ResponseStatus = false;
                                // The queue's own error text is preferred, and the generic retry
                                // message is used only when that text is empty.
                                if (!string.IsNullOrEmpty(strError))
                                {
                                    objGenricResponce.Messages.Add(strError);
                                }
                                else
                                {
                                    objGenricResponce.Messages.Add("Error occured, Kindly Place Order Again");
                                }
                            }
                        }
                        else if (!string.IsNullOrEmpty(Convert.ToString(ds.Tables[0].Rows[0]["ErrorMessage"])))
                        {
                            objGenricResponce.ResponseStatus = false;
                            objGenricResponce.Messages.Add(Convert.ToString(ds.Tables[0].Rows[0]["ErrorMessage"]));
                        }
                    }
                    else
                    {
                        // A first result set with no rows is reported as an unknown user.
                        objGenricResponce.ResponseStatus = false;
                        objGenricResponce.Messages.Add("User Id not exists");
                    }
                }
            }
            catch (Exception ex)
            {
                // Binder, conversion, database and queue failures all end here. The caller gets a
                // generic message, and the full exception text is written to the log.
                objGenricResponce.ResponseStatus = false;
                objGenricResponce.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "MFSWPOrderEntry", ex.ToString());
            }

            return objGenricResponce;
        }

        // Field values of the order packet must not carry the field separator.
        private static string PacketValue(string value)
        {
            // Null passes through unchanged. Only the pipe is removed, so "12|34" becomes "1234",
            // and an "=" inside a value is kept.
            return value == null ? value : value.Replace("|", string.Empty);
        }

    }
}
