/*
 * Validates a mutual fund switch order taken from a dynamic request object, builds it as a
 * '|'-separated tag=value string, and writes that string to a queue. Input values containing '|'
 * are rejected before any lookup. The stored procedure stp_WAGetUserUCCDetail then decides whether
 * the order may go ahead and supplies three extra values. The string passes through
 * MFCommonMethods.CalculateMessageLength and then MFCommonMethods.WriteRequestToQueue, whose
 * outcome becomes the RestGenericResponse. Any exception is caught, logged, and reported as a
 * generic error.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using IxtaVel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace LORVETRO.MutualFundBL
{
    public partial class MFDataFetcher
    {
        /// <summary>
        /// Switch Order Entry
        /// </summary>
        /// <param name="queryParameters"></param>
        /// <returns></returns>
        public static RestGenericResponse MFSwitchOrderEntry(dynamic queryParameters)
        {
            // This one response object is returned on every path, including those that leave its
            // status and messages exactly as constructed.
            RestGenericResponse objRestResponse = new RestGenericResponse();
            try
            {
                StringBuilder objrequest = new StringBuilder();
                // Values are read late-bound from the dynamic argument; an exception raised while
                // reading them is handled by the catch block at the end.
                string strOCToken = queryParameters.strOCToken;
                string strUserId = queryParameters.objUserInfo.UserId;
                string strGroupId = queryParameters.objUserInfo.GroupId;
                string strExchangeCode = queryParameters.Request.ExchangeCode;
                string strAMCCode = queryParameters.Request.AMCCode;
                string strSchemeCode = queryParameters.Request.SchemeCode;
                string strSwitchSchemeCode = queryParameters.Request.SwitchSchemeCode;
                string strTransactionMode = queryParameters.Request.TransactionMode;
                // Fixed at "2" for this method and sent as tag 368.
                string strTransactionCode = "2";
                string strAmount = queryParameters.Request.Amount;
                string strUnit = queryParameters.Request.Unit;
                string strAllUnitRedeemFlag = queryParameters.Request.AllUnitRedeemFlag;
                string strFolioNumber = queryParameters.Request.FolioNumber;
                string strClientRefNo = queryParameters.Request.ClientRefNo;
                string strEUINDecl = queryParameters.Request.EUINDecl;
                string strEUINNo = queryParameters.Request.EUINNo;
                string strRemarks = queryParameters.Request.Remarks;
                // These three stay empty unless the procedure's second or third result set has a
                // row; if empty, they are still sent as empty tag values.
                string strNBSEUCCMode = string.Empty;
                string strMFUOptionCode = string.Empty;
                string strSchemeType = string.Empty;
                string strOCMsmqpath = Convert.ToString(queryParameters.objSITemplate.OCMsmqpath);

                // Fields are joined with '|', so a value such as Remarks "a|565=1" would add a tag
                // of its own. Values read from the database and strGroupId, which is never written
                // into the request, are not checked.
                if (ContainsFieldDelimiter(strOCToken, strUserId, strClientRefNo, strExchangeCode, strAMCCode, strSchemeCode,
                    strSwitchSchemeCode, strTransactionMode, strAmount, strUnit, strAllUnitRedeemFlag, strFolioNumber,
                    strEUINDecl, strEUINNo, strRemarks))
                {
                    objRestResponse.ResponseStatus = false;
                    objRestResponse.Messages.Add("Invalid order details");
                    return objRestResponse;
                }

                // Convert.ToInt32 throws FormatException for a non-numeric scheme code, and that
                // reaches the generic error response; a null scheme code converts to 0.
                DataSet dt1 = DatabaseFactory.CreateDatabase(GenericBL.GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_WAGetUserUCCDetail", strUserId, strGroupId, Convert.ToInt32(strSchemeCode));
                if (dt1.Tables.Count > 0)
                {
                    if (dt1.Tables[0].Rows.Count > 0)
                    {
                        // The first row of the first result set carries the procedure's verdict;
                        // the order proceeds only when ErrorFlag is "N" and ErrorMessage is empty.
                        if (Convert.ToString(dt1.Tables[0].Rows[0]["ErrorFlag"]) == "N" && Convert.ToString(dt1.Tables[0].Rows[0]["ErrorMessage"]) == "")
                        {
                            // The table-count checks avoid an index error when the procedure
                            // returns fewer result sets.
                            if(dt1.Tables.Count > 1 && dt1.Tables[1].Rows.Count > 0)
                            {
                                strNBSEUCCMode = Convert.ToString(dt1.Tables[1].Rows[0]["nBSEUCCMode"]);
                            }
                            if(dt1.Tables.Count > 2 && dt1.Tables[2].Rows.Count > 0 )
                            {
                                strMFUOptionCode = Convert.ToString(dt1.Tables[2].Rows[0]["sOptionCode"]);
                                strSchemeType = Convert.ToString(dt1.Tables[2].Rows[0]["sSchemeType"]);
                            }

                            string strSegmentCode = "6";
                            string strSourceCode = "1";
                            // A placeholder token is written as the value of tag 65 instead of a
                            // computed length.
                            string strMsgLen = "#PACKET_LENGTH#";
                            // Tags are appended in a fixed order, each pair ending in '|'; the
                            // client reference is sent twice, as tags 10 and 589.
                            objrequest.Append("63").Append("=").Append("FT3.0").Append("|");
                            objrequest.Append("64").Append("=").Append("621").Append("|");
                            objrequest.Append("65" + "=" + strMsgLen + "|");
                            objrequest.Append("4").Append("=").Append(strOCToken).Append("|");
                            objrequest.Append("1").Append("=").Append("41").Append("|");
                            objrequest.Append("10").Append("=").Append(strClientRefNo).Append("|");
                            objrequest.Append("59").Append("=").Append(strUserId).Append("|");
                            objrequest.Append("368").Append("=").Append(strTransactionCode).Append("|");
                            objrequest.Append("11").Append("=").Append(strSegmentCode).Append("|");
                            objrequest.Append("22").Append("=").Append(strSourceCode).Append("|");
                            objrequest.Append("584").Append("=").Append(strExchangeCode).Append("|");
                            objrequest.Append("588").Append("=").Append(strAMCCode).Append("|");
                            objrequest.Append("563").Append("=").Append(strSchemeCode).Append("|");
                            objrequest.Append("596").Append("=").Append(strSwitchSchemeCode).Append("|");
                            objrequest.Append("564").Append("=").Append(strTransactionMode).Append("|");
                            objrequest.Append("565").Append("=").Append(strAmount).Append("|");
                            objrequest.Append("566").Append("=").Append(strUnit).Append("|");
                            objrequest.Append("591").Append("=").Append(strAllUnitRedeemFlag).Append("|");
                            objrequest.Append("567").Append("=").Append(strFolioNumber).Append("|");
                            objrequest.Append("589").Append("=").Append(strClientRefNo).Append("|");
                            objrequest.Append("574").Append("=").Append(strEUINDecl).Append("|");
                            objrequest.Append("575").Append("=").Append(strEUINNo).Append("|");
                            objrequest.Append("55").Append("=").Append(strRemarks).Append("|");
                            objrequest.Append("586").Append("=").Append(strMFUOptionCode).Append("|");
                            objrequest.Append("587").Append("=").Append(strSchemeType).Append("|");
                            objrequest.Append("590").Append("=").Append(strNBSEUCCMode).Append("|");
                            // TrimEnd drops the final delimiter, so "...590=X|" becomes
                            // "...590=X", and the returned string, not objrequest, is what gets
                            // queued.
                            string strMessageLength = MFCommonMethods.CalculateMessageLength(Convert.ToString(objrequest).TrimEnd('|'));

                            if (GenericBL.MFConfigManager.MFAPI_LOG_ENABLED == "Y")
                            {
                                // When logging is on, the full outgoing string is written,
                                // including the token from tag 4.
                                GenericBL.ErrorLog.WriteLog("MFDataFetcher.cs", "MFSwitchOrderEntry", "OrderEntry Json:" + strMessageLength + "\n");
                            }

                            string strOrderID = string.Empty;
                            string strErrorMessage = string.Empty;
                            Dictionary<string, string> objResponse = new Dictionary<string, string>();
                            // A return of 0 is taken as success, with the order id and error text
                            // coming back through the out parameters.
                            int ret = MFCommonMethods.WriteRequestToQueue(strMessageLength, strOCMsmqpath, out strOrderID, out strErrorMessage);
                            if (ret == 0)
                            {
                                // ResponseObject is set only when an order id came back; otherwise
                                // a successful response carries only the message.
                                if (!string.IsNullOrEmpty(strOrderID))
                                {
                                    objResponse.Add("OrderId", strOrderID);
                                    objRestResponse.ResponseObject = objResponse;
                                }
                                objRestResponse.ResponseStatus = true;
                                objRestResponse.Messages.Add("Request Submitted Successfully");
                            }
                            else
                            {
                                objRestResponse.ResponseStatus = false;
                                // The queue's own error text is preferred, with a fixed fallback
                                // message when none was returned.
                                if (!string.IsNullOrEmpty(strErrorMessage))
                                    objRestResponse.Messages.Add(strErrorMessage);
                                else
                                    objRestResponse.Messages.Add("Error occured, Kindly Place Order Again");
                            }
                        }
                        else
                        {
                            // If the flag is not "N" and ErrorMessage is empty, this branch adds
                            // nothing and the response returns unchanged.
                            if (!string.IsNullOrEmpty(Convert.ToString(dt1.Tables[0].Rows[0]["ErrorMessage"])))
                            {
                                objRestResponse.ResponseStatus = false;
                                objRestResponse.Messages.Add(Convert.ToString(dt1.Tables[0].Rows[0]["ErrorMessage"]));
                            }
                        }
                    }
                    else
                    {
                        // An empty first result set is reported as an unknown user.
                        objRestResponse.ResponseStatus = false;
                        objRestResponse.Messages.Add("User Id not exists");
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers get only a generic message, and the exception details go to the log.
                objRestResponse.ResponseStatus = false;
                objRestResponse.Messages.Add("Error occurred, kindly contact administrator");
                GenericBL.ErrorLog.WriteLog("MFDataFetcher.cs", "MFSwitchOrderEntry", ex.ToString());
            }
            return objRestResponse;
        }

        /// <summary>
        /// Returns true as soon as any non-null value contains '|'; nulls are skipped, so ("A",
        /// "b|c") gives true, (null, "x") gives false, and no arguments gives false.
        /// </summary>
        private static bool ContainsFieldDelimiter(params string[] values)
        {
            return values.Any(v => v != null && v.IndexOf('|') >= 0);
        }
    }
}
