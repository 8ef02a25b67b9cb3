/*
 * Places a scheme switch. The base constructor fills the shared request fields, and SetData sets
 * the switch-specific values. SubmitOrderToBSE passes those values by position to
 * switchOrderEntryParam and reads the order number, remarks and success flag from fields 2, 6 and
 * 7 of the reply. A zero amount or zero units are each sent blank, and a full switch clears the
 * amount and, unless AllocationMode is "D", the units too. Unlike the purchase and SIP orders,
 * IsReverseFundForFailedOrder is not set here. SubmitOrderToBSE never throws; any failure returns
 * SuccessFlag "1" with the gateway-timeout remark.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using MutualFundBL.BSEStarMF;
using LORVETRO.GenericBL;

namespace LORVETRO.MutualFundBL
{    
    /// <summary>
    /// Switches units or an amount from SchemeCd into InSchemeCd through switchOrderEntryParam.
    /// </summary>
    internal class BSEOrderSwitch : BSEOrder
    {
        /// <summary>
        /// SetData runs after the base constructor, so the switch values it assigns replace any the
        /// base set.
        /// </summary>
        public BSEOrderSwitch(MFOrderEntryClient bseWebService, TransactionDetails transaction, BSEOrderParams objParams)
            : base(bseWebService, transaction, objParams)
        {
            SetData(transaction);
        }

        private void SetData(TransactionDetails objtransaction)
        {
            // "SO" is sent as BuySell alongside both scheme codes, with SchemeCd as the source and
            // InSchemeCd as the target.
            BuySell = "SO";
            BuySellType = objtransaction.PurchaseType == "F" ? "FRESH" : "ADDITIONAL";
           
            // For example, Units 25.5 with Amount 0 gives Qty "25.5" and Amount "", so only units
            // are passed; if both are zero, both go out blank.
            Qty = objtransaction.Units == 0 ? string.Empty : objtransaction.Units.ToString();
            Amount = objtransaction.Amount == 0 ? string.Empty : objtransaction.Amount.ToString();
            EUINVal = objTransaction.EUINDeclaration;
            EUIN = objTransaction.EUINCode;

            // AllRedeem must be set before the full-switch block below, which reads it.
            AllRedeem = objtransaction.RedeemAllUnits ? "Y" : "N";
            // MinRedeem is passed through as given, with no default when it is null or empty.
            MinRedeem = objtransaction.MinRedeemUnitFlag;
            // Overrides the declaration set a few lines above so that an empty declaration becomes
            // "N".
            EUINVal = objTransaction.EUINDeclaration == string.Empty ? "N" : objTransaction.EUINDeclaration;
            EUIN = objTransaction.EUINCode;

            // Same rules as redemption: amount cleared on full switch, with units kept only for
            // AllocationMode "D".
            if (AllRedeem == "Y")
            {
                Amount = string.Empty;

                // For example, RedeemAllUnits with 80 units and AllocationMode "P" ends with Qty
                // and Amount both blank and AllRedeem still "Y", so only the all-units flag tells
                // the service how much to switch.
                if (objtransaction.AllocationMode == "D")
                {
                    AllRedeem = "N";
                }
                else
                {
                    Qty = string.Empty;
                }
            }
        }

        /// <summary>
        /// Builds a masked log line, sends the switch, writes request and reply when logging is on,
        /// and parses the reply, all inside one try block.
        /// </summary>
        public override BSEOrderResponse SubmitOrderToBSE()
        {
            try
            {
                // The "Remarks" entry logs RefNo, matching the position where RefNo is passed in
                // the call below.
                string strLog = string.Join(
                                "|",
                                "TransCode=" + TransCode,
                                "TransNo=" + TransNo,
                                "OrderId=" + OrderId,
                                "UserID=" + UserID,
                                "MemberId=" + MemberId,
                                "ClientCode=" + ClientCode,
                                "FromSchemeCd=" + SchemeCd,
                                "ToSchemeCd=" + InSchemeCd,
                                "BuySell=" + BuySell,
                                "BuySellType=" + BuySellType,
                                "DPTxn=" + DPTxn,
                                "Amount=" + Amount,
                                "Qty=" + Qty,
                                "AllRedeem=" + AllRedeem,
                                "FolioNo=" + FolioNo,
                                "Remarks=" + RefNo,
                                "KYCStatus=" + KYCStatus,                               
                                "SubBrCode=" + SubBrCode,
                                "EUIN=" + EUIN,
                                "EUINVal=" + EUINVal,
                                "MinRedeem=" + MinRedeem,
                                "IPAdd=" + IPAdd,
                                "Password=****",
                                "PassKey=****",
                                "Param1=" + Parma1,
                                "Param2=" + Param2,
                                "Param3=" + Param3
                            );

                // This call has no RefNo, Remarks or DPC of its own; RefNo goes in the remarks
                // position between FolioNo and KYCStatus.
                string strOrderResponse = bseWebService.switchOrderEntryParam(
                                                                    TransCode,
                                                                    TransNo,
                                                                    OrderId,
                                                                    UserID,
                                                                    MemberId,
                                                                    ClientCode,
                                                                    SchemeCd,
                                                                    InSchemeCd,
                                                                    BuySell,
                                                                    BuySellType,
                                                                    DPTxn,
                                                                    Amount,
                                                                    Qty,
                                                                    AllRedeem,
                                                                    FolioNo,
                                                                    RefNo,
                                                                    KYCStatus,                                                                   
                                                                    SubBrCode,
                                                                    EUIN,
                                                                    EUINVal,
                                                                    MinRedeem,
                                                                    IPAdd,
                                                                    Password,
                                                                    PassKey,
                                                                    Parma1,
                                                                    Param2,
                                                                    Param3
                                                                    );

                // Only the exact app setting "ON" writes the log; a missing key or any other text
                // skips it.
                if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    // Log entries from this class are written under the "BSEOrderSIP" name.
                    ErrorLog.WriteLog("BSEOrderSIP", "SubmitOrderToBSE", "\r\nBSE Order Request:" + strLog + "\r\nBSE Order Response:" + strOrderResponse);
                }

                // A reply with fewer than eight separated fields throws inside ParseRespose and
                // ends in the catch below.
                return ParseRespose(strOrderResponse);
            }
            catch (Exception ex)
            {
                // The full exception text is logged whatever the logging setting is.
                ErrorLog.WriteLog("BSEOrderSIP", "SubmitOrderToBSE", ex.ToString());
                // Every failure, including parse errors, reaches the caller as the timeout message
                // with SuccessFlag "1"; OrderNumber is not set.
                return new BSEOrderResponse
                {
                    BSERemarks = "Order Rejected due to BSE Gateway Timeout, Kindly Place Order Again.",
                    SuccessFlag = "1"
                };
            }
        }

        /// <summary>
        /// Unlike the SIP and purchase parsers, this one keeps any spaces around the remarks.
        /// </summary>
        private BSEOrderResponse ParseRespose(string strResponse)
        {
            List<string> ResponseParams = strResponse.Split(BSEResponseSeperator).ToList<String>();

            // For example, a reply whose fields are a, b, "ORD7", d, e, f, " Done ", "0" gives
            // OrderNumber "ORD7", remarks " Done " untrimmed and SuccessFlag "0"; fields 0, 1, 3,
            // 4 and 5 are ignored.
            return new BSEOrderResponse
            {
                OrderNumber = ResponseParams[2],
                BSERemarks = ResponseParams[6],
                SuccessFlag = ResponseParams[7]
            };
        }
    }
}
