/*
 * Places an STP order by turning a dynamic request into a pipe-delimited tag=value message and
 * writing it to a queue, with every outcome reported through a RestGenericResponse. Request and
 * user fields are read first, then checked by ContainsMessageDelimiter so none can break the
 * message format. After that, the stp_WAGetUserUCCDetail procedure must approve the user before
 * anything is queued, and its result sets supply three extra message fields. Any exception, from
 * dynamic binding, number parsing, the database or the queue, ends in the generic catch-all
 * message.
 */
using System;
using System.Web;
using System.Data;
using System.Collections.Generic;

using Microsoft.Practices.EnterpriseLibrary.Data;

using IxtaVel;

using LORVETRO.GenericBL;
using LORVETRO.UserBL;

namespace LORVETRO.MutualFundBL
{
    #region STP Order Entry
    public partial class MFDataFetcher
    {
        /// <summary>
        /// Returns a response whose ResponseStatus and Messages describe the outcome. On a
        /// successful queue write that yields an order id, ResponseObject is a dictionary holding
        /// that id under "OrderId".
        /// </summary>
        public static RestGenericResponse MFSTPOrderEntry(dynamic queryParameters)
        {
            RestGenericResponse oRestGenericResponse = new RestGenericResponse();
            try
            {
                // sSubBrokerCode is never assigned after this, so tag 55 always goes out with an
                // empty value.
                string StrEUINNo = string.Empty, sSubBrokerCode = string.Empty, sEUINDecl = string.Empty, sClientRefNo = string.Empty;
                string sFrequency = string.Empty, sSTPStartDate = string.Empty, sNoOfTransfers = string.Empty, sAmount = string.Empty, sFirstOrderToday = string.Empty, sTransferSchemeCode = string.Empty, sTransactionMode = string.Empty;
                string sFolioNumber = string.Empty;
                // These three fixed values become tags 368, 11 and 22 in every message this method
                // builds.
                string sNoOfInst = "2";
                string sReqSTPEntry = "5";
                string sRequestMode = "1";
                string sSITemplate = string.Empty, sOption = string.Empty, sSchemeType = string.Empty, sBSEUCCMode = string.Empty, sClientCode = string.Empty;

                // The client code comes from the OC token, not from Request, and is sent as tag 4.
                sClientCode = queryParameters.strOCToken;

                string sUserId = queryParameters.objUserInfo.UserId;

                // The group id is passed to the lookup procedure as its second argument.
                string sGroupId = queryParameters.objUserInfo.GroupId;

                string sExchangeCode = queryParameters.Request.ExchangeCode;

                string sAMCCode = queryParameters.Request.AMCCode;

                string sSchemeCode = string.Empty;

                // These are dynamic member reads, so a missing property throws at runtime and is
                // handled by the catch block, not by a null check.
                sSchemeCode = queryParameters.Request.SchemeCode;
                sTransferSchemeCode = queryParameters.Request.TransferSchemeCode;
                sTransactionMode = queryParameters.Request.TransactionMode;
                sFolioNumber = queryParameters.Request.FolioNumber;
                sClientRefNo = queryParameters.Request.ClientRefNo;
                sFrequency = queryParameters.Request.Frequency;
                sSTPStartDate = queryParameters.Request.STPStartDate;
                sNoOfTransfers = queryParameters.Request.NoOfTransfers;
                sAmount = queryParameters.Request.Amount;
                sFirstOrderToday = queryParameters.Request.FirstOrderToday;
                sEUINDecl = queryParameters.Request.EUINDecl;
                StrEUINNo = queryParameters.Request.EUINNo;

                // Each value is written between '=' and '|', so a stray delimiter would split or
                // shift fields. Null values pass this check and are appended as empty text.
                if (ContainsMessageDelimiter(sExchangeCode, sAMCCode, sSchemeCode, sTransferSchemeCode, sTransactionMode,
                                             sFolioNumber, sClientRefNo, sFrequency, sSTPStartDate, sNoOfTransfers,
                                             sAmount, sEUINDecl, StrEUINNo, sClientCode, sUserId))
                {
                    oRestGenericResponse.ResponseStatus = false;
                    oRestGenericResponse.Messages.Add("Invalid request parameters");
                    return oRestGenericResponse;
                }

                // The template's OCMsmqpath is the destination handed to WriteRequestToQueue.
                sSITemplate = Convert.ToString(queryParameters.objSITemplate.OCMsmqpath);

                // Convert.ToInt32 returns 0 for a null scheme code and throws FormatException for
                // non-numeric text, which the catch block turns into the generic error. The
                // procedure's result sets are used as follows: table 0 is the status row, table 1
                // gives the UCC mode and table 2 gives the option code and scheme type.
                DataSet dsDetail = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).
                                    ExecuteDataSet("stp_WAGetUserUCCDetail", sUserId, sGroupId, Convert.ToInt32(sSchemeCode));

                // With no result sets at all, nothing is added to Messages and ResponseStatus
                // keeps its constructor value.
                if (dsDetail.Tables.Count > 0)
                {
                    if (dsDetail.Tables[0].Rows.Count > 0)
                    {
                        // An order is built only when ErrorFlag is exactly "N" and ErrorMessage is
                        // empty. A DBNull ErrorMessage also counts as empty, because
                        // Convert.ToString turns DBNull into "".
                        if (Convert.ToString(dsDetail.Tables[0].Rows[0]["ErrorFlag"]) == "N" &&
                            Convert.ToString(dsDetail.Tables[0].Rows[0]["ErrorMessage"]) == "")
                        {
                            // If table 1 or table 2 is missing or empty, the related fields stay
                            // empty and are still sent as empty tags (590, 586 and 587).
                            if (dsDetail.Tables.Count > 1)
                            {
                                if (dsDetail.Tables[1].Rows.Count > 0)
                                {
                                    sBSEUCCMode = Convert.ToString(dsDetail.Tables[1].Rows[0]["nBSEUCCMode"]);
                                }
                            }

                            if (dsDetail.Tables.Count > 2)
                            {
                                if (dsDetail.Tables[2].Rows.Count > 0)
                                {
                                    sOption = Convert.ToString(dsDetail.Tables[2].Rows[0]["sOptionCode"]);
                                    sSchemeType = Convert.ToString(dsDetail.Tables[2].Rows[0]["sSchemeType"]);
                                }

                            }

                            System.Text.StringBuilder sbSIOrderEntryJSON = new System.Text.StringBuilder();

                            string sPacketlength = string.Empty;
                            // Tag 65 carries this literal placeholder into the text passed to
                            // CalculateMessageLength.
                            string sSITemplateValue = "#PACKET_LENGTH#";

                            // Every field follows the same pattern: tag, EQUAL, value, PIPE, in
                            // this fixed order. The result looks like
                            // "63=FT3.0|64=641|65=#PACKET_LENGTH#|4=...|...|567=<folio>|".
                            sbSIOrderEntryJSON.Append(63).Append(GenericConstants.EQUAL).Append("FT3.0").Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(64).Append(GenericConstants.EQUAL).Append(641).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(65).Append(GenericConstants.EQUAL).Append(sSITemplateValue).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(4).Append(GenericConstants.EQUAL).Append(sClientCode).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(1).Append(GenericConstants.EQUAL).Append("41").Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(10).Append(GenericConstants.EQUAL).Append(sClientRefNo).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(59).Append(GenericConstants.EQUAL).Append(sUserId).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(368).Append(GenericConstants.EQUAL).Append(sNoOfInst).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(11).Append(GenericConstants.EQUAL).Append(sReqSTPEntry).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(22).Append(GenericConstants.EQUAL).Append(sRequestMode).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(584).Append(GenericConstants.EQUAL).Append(sExchangeCode).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(588).Append(GenericConstants.EQUAL).Append(sAMCCode).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(563).Append(GenericConstants.EQUAL).Append(sSchemeCode).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(596).Append(GenericConstants.EQUAL).Append(sTransferSchemeCode).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(564).Append(GenericConstants.EQUAL).Append(sTransactionMode).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(569).Append(GenericConstants.EQUAL).Append(sFrequency).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(568).Append(GenericConstants.EQUAL).Append(sSTPStartDate).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(570).Append(GenericConstants.EQUAL).Append(sNoOfTransfers).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(565).Append(GenericConstants.EQUAL).Append(sAmount).Append(GenericConstants.PIPE);
                            // Only an exact "Y" becomes 1. "y", null and any other value become 0.
                            sbSIOrderEntryJSON.Append(571).Append(GenericConstants.EQUAL).Append((sFirstOrderToday == "Y") ? "1" : "0").Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(574).Append(GenericConstants.EQUAL).Append(sEUINDecl).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(575).Append(GenericConstants.EQUAL).Append(StrEUINNo).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(55).Append(GenericConstants.EQUAL).Append(sSubBrokerCode).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(586).Append(GenericConstants.EQUAL).Append(sOption).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(587).Append(GenericConstants.EQUAL).Append(sSchemeType).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(590).Append(GenericConstants.EQUAL).Append(sBSEUCCMode).Append(GenericConstants.PIPE);
                            sbSIOrderEntryJSON.Append(567).Append(GenericConstants.EQUAL).Append(sFolioNumber).Append(GenericConstants.PIPE);
                            // Trimming removes the single trailing pipe left by the last field.
                            // This is reliable because the delimiter check rules out a folio
                            // number ending in '|'.
                            string sJSON = Convert.ToString(sbSIOrderEntryJSON).TrimEnd('|');

                            // The trim here has no further effect on sJSON. The returned string,
                            // not sJSON, is what gets logged and sent to the queue.
                            sPacketlength = MFCommonMethods.CalculateMessageLength(Convert.ToString(sJSON).TrimEnd('|'));

                            // Logging happens only when the setting is exactly "Y".
                            if (MFConfigManager.MFAPI_LOG_ENABLED == "Y")
                            {
                                ErrorLog.WriteLog("MFDataFetcher.cs", "MFSTPOrderEntry", "STPOrderEntry Json:" + sPacketlength + "\n");
                            }

                            string sErrorFlag = string.Empty;
                            string sErrorMessage = string.Empty;

                            Dictionary<string, string> dicOrderResponse = new Dictionary<string, string>();

                            // A return value of 0 means success. On that path the sErrorFlag out
                            // value is read as the order id, not as an error flag.
                            if (MFCommonMethods.WriteRequestToQueue(sPacketlength, sSITemplate, out sErrorFlag, out sErrorMessage) == 0)
                            {
                                // If the queue call succeeds but gives back no id, ResponseObject
                                // is not set, yet the call is still reported as successful.
                                if (!string.IsNullOrEmpty(sErrorFlag))
                                {
                                    dicOrderResponse.Add("OrderId", sErrorFlag);
                                    oRestGenericResponse.ResponseObject = dicOrderResponse;
                                }

                                oRestGenericResponse.ResponseStatus = true;
                                oRestGenericResponse.Messages.Add("Request Submitted Successfully");
                            }
                            else
                            {
                                // Any non-zero return is a failure. The queue's own message is
                                // shown when it gives one; otherwise a fixed retry message is
                                // used.
                                oRestGenericResponse.ResponseStatus = false;
                                if (!string.IsNullOrEmpty(sErrorMessage))
                                {
                                    oRestGenericResponse.Messages.Add(sErrorMessage);
                                }
                                else
                                {
                                    oRestGenericResponse.Messages.Add("Error occured, Kindly Place Order Again");
                                }
                            }
                        }
                        else
                        {
                            // If ErrorMessage is empty, no message is added and ResponseStatus
                            // keeps the value set by the constructor.
                            if (!string.IsNullOrEmpty(Convert.ToString(dsDetail.Tables[0].Rows[0]["ErrorMessage"])))
                            {
                                oRestGenericResponse.ResponseStatus = false;
                                oRestGenericResponse.Messages.Add(Convert.ToString(dsDetail.Tables[0].Rows[0]["ErrorMessage"]));
                            }
                        }
                    }
                    else
                    {
                        // An empty status table is treated as an unknown user.
                        oRestGenericResponse.ResponseStatus = false;
                        oRestGenericResponse.Messages.Add("User Id not exists");
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception detail goes only to the log. The caller sees just the generic
                // message.
                oRestGenericResponse.ResponseStatus = false;
                oRestGenericResponse.Messages.Add("Error occurred, kindly contact administrator");
                ErrorLog.WriteLog("MFDataFetcher.cs", "MFSTPOrderEntry", ex.ToString());
            }
            return oRestGenericResponse;
        }

        /// <summary>
        /// Returns true as soon as any value contains '|' or '='. Null entries are skipped, and
        /// calling it with no arguments returns false.
        /// </summary>
        private static bool ContainsMessageDelimiter(params string[] values)
        {
            foreach (string value in values)
            {
                if (value != null && value.IndexOfAny(new[] { '|', '=' }) >= 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
    #endregion
}
