/*
 * Registers or cancels a recurring investment. The constructor lets the base fill the shared
 * request fields, and SetData then adds the SIP-specific values. SubmitOrderToBSE passes those
 * values by position to xsipOrderEntryParam and turns the separated reply into a BSEOrderResponse.
 * SetData reads TransCode and Frequency without assigning them first, so it must run after the
 * base constructor. SubmitOrderToBSE never lets an exception out: a failed call, a short reply or
 * a parse error all come back as SuccessFlag "1" with the gateway-timeout remark.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using MutualFundBL.BSEStarMF;
using LORVETRO.GenericBL;
using LORVETRO.Constants;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Registers or cancels a recurring investment ("SIP") through xsipOrderEntryParam; a new
    /// registration returns a registration number, not an order number.
    /// </summary>
    internal class BSEOrderSIP : BSEOrder
    {
        /// <summary>
        /// The base constructor runs before this body, so SetData sees whatever TransCode and
        /// Frequency the base left, and its own values replace any shared fields the base set.
        /// </summary>
        public BSEOrderSIP(MFOrderEntryClient bseWebService, TransactionDetails transaction, BSEOrderParams objParams)
            : base(bseWebService, transaction, objParams)
        {
            SetData(transaction);
        }

        private void SetData(TransactionDetails objtransaction)
        {
            // Set before any submission and not changed by SubmitOrderToBSE, so the flag stays
            // true even when the order comes back as failed.
            IsReverseFundForFailedOrder = true;
            BuySell = "SIP";
            // Any PurchaseType other than "F" gives "ADDITIONAL", including empty or unknown
            // values.
            BuySellType = objtransaction.PurchaseType == "F" ? "FRESH" : "ADDITIONAL";

            // Unlike redeem, switch and SWP, a zero amount is not blanked; it is sent as its
            // ToString text.
            Amount = objtransaction.Amount.ToString();
            EUINVal = objTransaction.EUINDeclaration;
            EUIN = objTransaction.EUINCode;

            // TransMandateId keeps the raw mandate id; MandateId below is derived from it, and
            // only MandateId is passed to the service.
            TransMandateId = objTransaction.MandateId;
            // "Y" asks for the first instalment to be placed today as well.
            FirstOrderFlag = objtransaction.SIPFirstOrderToday ? "Y" : "N";
            // A NEW registration sends an empty registration id; any other TransCode sends the
            // stored SIPRegNo.
            RegId = TransCode == "NEW" ? "" : objtransaction.SIPRegNo;          
            // A whitespace-only mandate id is sent as empty.
            MandateId = !string.IsNullOrWhiteSpace(TransMandateId) ? TransMandateId : string.Empty;
            // Frequency arrives in internal form and is converted to upper-case text before
            // sending.
            Frequency = MFCommonMethods.GetFrequencyText(Frequency).ToUpper();
        }

        /// <summary>
        /// Builds a masked log line, sends the request, writes request and reply when logging is
        /// on, and parses the reply, all inside one try block.
        /// </summary>
        public override BSEOrderResponse SubmitOrderToBSE()
        {
            try
            {

                // Some labels here have no "=", so those log entries run the name and value
                // together.
                string strLog = string.Join(
                                "|",
                                "TransCode=" + TransCode,
                                "TransNo=" + TransNo,
                                "SchemeCd=" + SchemeCd,
                                "MemberId=" + MemberId,
                                "ClientCode=" + ClientCode,
                                "UserID=" + UserID,
                                "RefNo=" + RefNo,
                                "TransMode=" + TransMode,
                                "DPTxn=" + DPTxn,
                                "SIPStartDate" + SIPStartDate,
                                "Frequency" + Frequency,
                                "FrequencyAllowed= 1",
                                "Amount=" + Amount,
                                "EnrollmentPeriod=" + EnrollmentPeriod,
                                "Remarks=" + Remarks,
                                "FolioNo=" + FolioNo,
                                "FirstOrderFlag=" + FirstOrderFlag,
                                "Brokerage=  ",
                                "MandateId" + MandateId,
                                "SubBrCode=" + SubBrCode,
                                "EUIN=" + EUIN,
                                "EUINVal=" + EUINVal,
                                "MinRedeem=" + MinRedeem,
                                "DPC=" + DPC,
                                "IPAdd=" + IPAdd,
                                "Password=****",
                                "PassKey=****",
                                "Param1=" + Parma1,
                                "Param2=" + Param2,
                                "Param3" + Param3
                            );


                // The literal "1" is FrequencyAllowed and string.Empty is Brokerage; both
                // positions must stay aligned with the service signature.
                string strOrderResponse = bseWebService.xsipOrderEntryParam(
                                                                TransCode,
                                                                TransNo,
                                                                SchemeCd,
                                                                MemberId,
                                                                ClientCode,
                                                                UserID,
                                                                RefNo,
                                                                TransMode,
                                                                DPTxn,
                                                                SIPStartDate,
                                                                Frequency,
                                                                "1",
                                                                Amount,
                                                                EnrollmentPeriod,
                                                                Remarks,
                                                                FolioNo,
                                                                FirstOrderFlag,
                                                                string.Empty,
                                                                MandateId,
                                                                SubBrCode,
                                                                EUIN,
                                                                EUINVal,
                                                                DPC,
                                                                RegId,
                                                                IPAdd,
                                                                Password,
                                                                PassKey,
                                                                Parma1,
                                                                Param2,
                                                                Param3
                                                            );

                // Only the exact app setting "ON" writes the log; a missing key or any other text
                // skips it, and the request line never holds the real Password or PassKey.
                if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    ErrorLog.WriteLog("BSEOrderSIP", "SubmitOrderToBSE", "\r\nBSE Order Request:" + strLog + "\r\nBSE Order Response:" + strOrderResponse);
                }

                // ParseRespose needs at least eight separated fields; a shorter reply throws an
                // index error, which the catch below turns into the timeout response.
                return ParseRespose(strOrderResponse);
            }
            catch (Exception ex)
            {
                // The full exception text is logged whatever the logging setting is.
                ErrorLog.WriteLog("BSEOrderSIP", "SubmitOrderToBSE", ex.ToString());
                // Callers get the timeout message even for parse errors; SuccessFlag "1" marks the
                // failure, and SIPRegNo and OrderNumber are not set here.
                return new BSEOrderResponse
                {
                    BSERemarks = "Order Rejected due to BSE Gateway Timeout, Kindly Place Order Again.",
                    SuccessFlag = "1"
                };
            }
        }

        /// <summary>
        /// A SIP reply carries the registration number in field 5; OrderNumber is always left
        /// empty.
        /// </summary>
        private BSEOrderResponse ParseRespose(string strResponse)
        {
            // For example, a reply whose fields are a, b, c, d, e, "R9", " Accepted ", "0" gives
            // SIPRegNo "R9", remarks "Accepted" and SuccessFlag "0". The split uses
            // BSEResponseSeperator, not a fixed character.
            List<string> ResponseParams = strResponse.Split(BSEResponseSeperator).ToList<String>();

            // Only fields 5, 6 and 7 are read; fields 0 to 4, including the field the other
            // parsers use for the order number, are ignored.
            return new BSEOrderResponse
            {
                SIPRegNo = ResponseParams[5],
                BSERemarks = ResponseParams[6].Trim(),               
                SuccessFlag = ResponseParams[7],
                OrderNumber = string.Empty
            };
        }
    }
}
