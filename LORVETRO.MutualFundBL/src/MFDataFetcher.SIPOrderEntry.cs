/*
 * Places a mutual fund SIP order by checking the request, looking up the user and scheme in the
 * web admin database, and turning the result into a pipe-delimited tag=value packet that is
 * written to a message queue. MFSIPOrderEntry drives the whole flow and calls HasPacketDelimiter
 * before any lookup, so that no request field can break the packet format. Values from the
 * database lookup are added to the packet next to the request fields. The queue write's return
 * code and output values decide the response. Any exception is caught and turned into a failed
 * response with a generic message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using LORVETRO.GenericBL;
using LORVETRO.Constants;
using System.Messaging;
using System.Data.SqlClient;
using IxtaVel;
using Newtonsoft.Json;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlTypes;
using MSMQHandler;
using System.Data.OleDb;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
        #region Mutual Fund
        /// <summary>
        /// Builds the result in one RestGenericResponse that every path returns, whether it ends in
        /// success, rejection, a lookup failure or an exception. The ResponseStatus and Messages
        /// fields carry the outcome, and on success the order id from the queue goes in
        /// ResponseObject.
        /// </summary>
        public static RestGenericResponse MFSIPOrderEntry(dynamic queryParameters)
        {
            RestGenericResponse objRestResponseMF = new RestGenericResponse();
            try
            {


                string OCToken = string.Empty;
                string eUINNo = string.Empty;
                string UCC = string.Empty;
                string GroupCode = string.Empty;
                string ExchangeCode = string.Empty;
                string AMCCode = string.Empty;
                string SchemeCode = string.Empty;
                string Scheme = string.Empty;
                string EUINDecl = string.Empty;
                string ClientRefNo = string.Empty;
                string FirstOrderFlag = string.Empty;
                string NoOfInstallment = string.Empty;
                string Frequency = string.Empty;
                string StartDate = string.Empty;
                string TransactionAmt = string.Empty;
                string TransactionMode = string.Empty;
                string FolioNumber = string.Empty;
                string SchemeOptionCode = string.Empty;
                string SchemeSchemeType = string.Empty;
                string BSEUSERMode = string.Empty;
                // A fixed value that goes into the packet unchanged, whatever the request holds.
                string BrokerTypeValue = "2";
                #region A. read request
                // The request fields are resolved on the dynamic object at runtime. If one of them
                // can't be bound, the failure falls into the catch below and the caller gets the
                // generic error.
                OCToken = Convert.ToString(queryParameters.strOCToken);
                UCC = Convert.ToString(queryParameters.objUserInfo.UserId);
                GroupCode = Convert.ToString(queryParameters.objUserInfo.GroupId);
                string MandateType = Convert.ToString(queryParameters.Request.MandateType);
                ExchangeCode = Convert.ToString(queryParameters.Request.ExchangeCode);
                AMCCode = Convert.ToString(queryParameters.Request.AMCCode);
                SchemeCode = Convert.ToString(queryParameters.Request.SchemeCode);
                TransactionMode = Convert.ToString(queryParameters.Request.TransactionMode);
                FolioNumber = Convert.ToString(queryParameters.Request.FolioNumber);
                ClientRefNo = Convert.ToString(queryParameters.Request.ClientRefNo);
                string MandateId = Convert.ToString(queryParameters.Request.MandateID);
                Frequency = Convert.ToString(queryParameters.Request.Frequency);
                StartDate = Convert.ToString(queryParameters.Request.SIPStartDate);
                NoOfInstallment = Convert.ToString(queryParameters.Request.NOOfInstallment);
                TransactionAmt = Convert.ToString(queryParameters.Request.Amount);
                FirstOrderFlag = Convert.ToString(queryParameters.Request.FirstOrderToday);
                EUINDecl = Convert.ToString(queryParameters.Request.EUINDecl);
                eUINNo = Convert.ToString(queryParameters.Request.EUINNo);
                #endregion
                // A value holding '|' or '=' would split into extra fields once it is placed in
                // the tag=value packet. FirstOrderFlag and MandateType are left out of this check
                // because they are mapped to fixed digits before they reach the packet.
                if (HasPacketDelimiter(OCToken, UCC, GroupCode, ExchangeCode, AMCCode, SchemeCode, TransactionMode, FolioNumber, ClientRefNo, MandateId, Frequency, StartDate, NoOfInstallment, TransactionAmt, EUINDecl, eUINNo))
                {
                    objRestResponseMF.ResponseStatus = false;
                    objRestResponseMF.Messages.Add("Invalid order details");
                    return objRestResponseMF;
                }
                string OCMsmqPath = Convert.ToString(queryParameters.objSITemplate.OCMsmqpath);
                DataSet dsUser = new DataSet();

                // SchemeCode is converted to an int here. Non-numeric text throws, which ends in
                // the catch's generic message rather than a validation message. From the result,
                // table 0 is read for the error flag and message, table 1 for the UCC mode and
                // table 2 for the option code and scheme type.
                dsUser = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_WAGetUserUCCDetail", UCC, GroupCode, Convert.ToInt32(SchemeCode));
                // When the procedure returns no tables, no branch sets a status or message, so the
                // response goes back as it was created.
                if (dsUser.Tables.Count > 0)
                {
                    if (dsUser.Tables[0].Rows.Count > 0)
                    {
                        // The order goes ahead only if both checks pass: the flag is exactly "N"
                        // and the message is empty. A row with flag "N" and some message text
                        // still goes to the else branch, which reports that text.
                        if (Convert.ToString(dsUser.Tables[0].Rows[0]["ErrorFlag"]) == "N" && Convert.ToString(dsUser.Tables[0].Rows[0]["ErrorMessage"]) == "")
                        {

                            // Tables 1 and 2 are optional. If either is missing or empty, its
                            // fields stay empty and the packet still carries their tags with no
                            // value.
                            if (dsUser.Tables.Count > 1 && dsUser.Tables[1].Rows.Count > 0)
                            {
                                BSEUSERMode = Convert.ToString(dsUser.Tables[1].Rows[0]["nBSEUCCMode"]);

                            }
                            if (dsUser.Tables.Count > 2 && dsUser.Tables[2].Rows.Count > 0)
                            {
                                SchemeOptionCode = Convert.ToString(dsUser.Tables[2].Rows[0]["sOptionCode"]);
                                SchemeSchemeType = Convert.ToString(dsUser.Tables[2].Rows[0]["sSchemeType"]);
                            }
                            StringBuilder sbRequest = new StringBuilder();
                            string checkSum = "3";
                            string TokenSequence = "1";

                            // The placeholder goes into the packet as literal text. The finished
                            // string is then passed to CalculateMessageLength, and it is that
                            // method's result that is logged and queued.
                            string packetLength = "#PACKET_LENGTH#";
                            short MandateType_value = 0;
                            // The match is case-sensitive. Any other value, such as an empty
                            // string or a lowercase "n", leaves 0. For example, "N" gives 2 and
                            // ends up in the packet as 594=2.
                            switch (MandateType)
                            {
                                case "X":
                                    MandateType_value = 1;
                                    break;
                                case "N":
                                    MandateType_value = 2;
                                    break;
                                case "E":
                                    MandateType_value = 3;
                                    break;
                            }

                            // Each field is written as tag=value followed by a pipe. The header
                            // fields come first, and the third of them carries the length
                            // placeholder.
                            sbRequest.Append("63").Append("=").Append("FT3.0").Append("|");
                            sbRequest.Append("64").Append("=").Append("641").Append("|");
                            sbRequest.Append("65").Append("=").Append(packetLength).Append("|");

                            sbRequest.Append("4").Append("=").Append(OCToken).Append("|");
                            sbRequest.Append("1").Append("=").Append("41").Append("|");
                            sbRequest.Append("10").Append("=").Append(ClientRefNo).Append("|");
                            sbRequest.Append("59").Append("=").Append(UCC).Append("|");
                            sbRequest.Append("368").Append("=").Append(BrokerTypeValue).Append("|");
                            sbRequest.Append("11").Append("=").Append(checkSum).Append("|");
                            sbRequest.Append("22").Append("=").Append(TokenSequence).Append("|");
                            sbRequest.Append("584").Append("=").Append(ExchangeCode).Append("|");
                            sbRequest.Append("588").Append("=").Append(AMCCode).Append("|");
                            sbRequest.Append("563").Append("=").Append(SchemeCode).Append("|");
                            sbRequest.Append("564").Append("=").Append(TransactionMode).Append("|");
                            sbRequest.Append("572").Append("=").Append(MandateId).Append("|");
                            sbRequest.Append("569").Append("=").Append(Frequency).Append("|");
                            sbRequest.Append("568").Append("=").Append(StartDate).Append("|");
                            sbRequest.Append("570").Append("=").Append(NoOfInstallment).Append("|");
                            sbRequest.Append("565").Append("=").Append(TransactionAmt).Append("|");
                            // Only an exact "Y" sends 1. Values such as "y", "Yes" or an empty
                            // string all send 0.
                            sbRequest.Append("571").Append("=").Append(FirstOrderFlag == "Y" ? "1" : "0").Append("|");
                            sbRequest.Append("574").Append("=").Append(EUINDecl).Append("|");
                            sbRequest.Append("575").Append("=").Append(eUINNo).Append("|");
                            sbRequest.Append("55").Append("=").Append(Scheme).Append("|");
                            sbRequest.Append("586").Append("=").Append(SchemeOptionCode).Append("|");
                            sbRequest.Append("587").Append("=").Append(SchemeSchemeType).Append("|");
                            sbRequest.Append("590").Append("=").Append(BSEUSERMode).Append("|");
                            sbRequest.Append("567").Append("=").Append(FolioNumber).Append("|");
                            sbRequest.Append("594").Append("=").Append(Convert.ToString(MandateType_value)).Append("|");

                            // TrimEnd drops only the final pipe, because the last field always has
                            // a numeric value. For example, "...|567=F1|594=2|" becomes
                            // "...|567=F1|594=2".
                            string sbRequestData = MFCommonMethods.CalculateMessageLength(Convert.ToString(sbRequest).TrimEnd('|'));
                            // Logging turns on only for the exact config value "Y".
                            if (MFConfigManager.MFAPI_LOG_ENABLED == "Y")
                            {
                                ErrorLog.WriteLog("MFDataFetcher.cs", "MFSIPOrderEntry", "SIPOrderEntry Json:" + sbRequestData + "\n");
                            }

                            // 3. write request to queue
                            string OrderId = string.Empty;
                            string PacketData = string.Empty;
                            Dictionary<string, string> dictResp = new Dictionary<string, string>();
                            // A return of 0 is treated as success. The two out values give the
                            // order id on success and the error text on failure.
                            if (MFCommonMethods.WriteRequestToQueue(sbRequestData, OCMsmqPath, out OrderId, out PacketData) == 0)
                            {
                                // If the order id is empty, the status is still true but
                                // ResponseObject is never set. Callers must allow for a successful
                                // response that has no order id.
                                if (!string.IsNullOrEmpty(OrderId))
                                {
                                    dictResp.Add("OrderId", OrderId);
                                    objRestResponseMF.ResponseObject = dictResp;
                                }
                                objRestResponseMF.ResponseStatus = true;
                                objRestResponseMF.Messages.Add("Request Submitted Successfully");
                            }
                            else
                            {
                                objRestResponseMF.ResponseStatus = false;
                                // The failure text comes from the queue write's PacketData output
                                // when there is one. Otherwise a fixed retry message is used.
                                if (!string.IsNullOrEmpty(PacketData))
                                {
                                    objRestResponseMF.Messages.Add(PacketData);
                                }
                                else
                                {
                                    objRestResponseMF.Messages.Add("Error occured, Kindly Place Order Again");
                                }

                            }
                        }
                        else
                        {
                            // When ErrorMessage is empty, no message is added and the status
                            // stays at the default it had when the response was created.
                            if (!string.IsNullOrEmpty(Convert.ToString(dsUser.Tables[0].Rows[0]["ErrorMessage"])))
                            {
                                objRestResponseMF.ResponseStatus = false;
                                objRestResponseMF.Messages.Add(Convert.ToString(dsUser.Tables[0].Rows[0]["ErrorMessage"]));
                            }
                        }                           
                                
                                
                    }
                    else
                    {
                        // This branch is reached when table 0 exists but has no rows, so the user
                        // lookup found nothing.
                        objRestResponseMF.ResponseStatus = false;
                        objRestResponseMF.Messages.Add("User Id not exists");
                    }

                }
               
            }
            catch (Exception ex)
            {
                // The catch covers failures in dynamic binding, number conversion, the database
                // call and the queue write. The exception detail goes only to the log, and the
                // caller sees one fixed message.
                objRestResponseMF.ResponseStatus = false;
                objRestResponseMF.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "MFSIPOrderEntry", ex.ToString());
            }
            return objRestResponseMF;
        }

        /// <summary>
        /// Returns true as soon as any value that is not null or empty contains '|' or '='. Null
        /// and empty values pass, so an empty argument list gives false. For example, ("12",
        /// "AB|C") gives true and ("12", null) gives false.
        /// </summary>
        private static bool HasPacketDelimiter(params string[] values)
        {
            char[] delimiters = new[] { '|', '=' };
            return values.Any(v => !string.IsNullOrEmpty(v) && v.IndexOfAny(delimiters) >= 0);
        }
        #endregion
    }
}
