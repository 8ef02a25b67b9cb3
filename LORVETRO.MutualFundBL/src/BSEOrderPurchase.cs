/*
 * Places a mutual fund purchase order through the order-entry web service client. The base
 * constructor first fills the shared order fields from the transaction and parameters, and SetData
 * then marks the order as a purchase and copies the amount and EUIN details. SubmitOrderToBSE
 * passes every field positionally to orderEntryParam, optionally logs the request with the
 * password and passkey masked, and decodes the delimited reply through ParseRespose. Any exception
 * on that path is logged and reported as a rejected order whose SuccessFlag is "1".
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MutualFundBL.BSEStarMF;
using LORVETRO.GenericBL;

namespace LORVETRO.MutualFundBL
{
    internal class BSEOrderPurchase : BSEOrder
    {
        /// <summary>
        /// SetData runs only after the base constructor has finished, so the values it assigns
        /// replace any the base set for the same fields.
        /// </summary>
        public BSEOrderPurchase(MFOrderEntryClient bseWebService, TransactionDetails transaction, BSEOrderParams objParams)
            :base(bseWebService, transaction, objParams)
        {
            SetData(transaction);
        }

        private void SetData(TransactionDetails objtransaction)
        {
            // Purchases, STP and SWP orders set the fund-reversal flag for failed orders; the
            // redeem SetData does not set it.
            IsReverseFundForFailedOrder = true;
            BuySell = "P";
            // Only PurchaseType "F" gives "FRESH"; any other value, null included, is sent as
            // "ADDITIONAL".
            BuySellType = objtransaction.PurchaseType == "F" ? "FRESH" : "ADDITIONAL";

            // Unlike the redeem, STP and SWP paths, a zero amount is not blanked here; it is sent
            // in its string form.
            Amount = objtransaction.Amount.ToString();
            EUINVal = objTransaction.EUINDeclaration;
            EUIN = objTransaction.EUINCode;
        }

        public override BSEOrderResponse SubmitOrderToBSE()
        {
            try
            {

                // Log text follows the same field order as the call below, with Password and
                // PassKey written as asterisks instead of their values.
                string strLog = string.Join(
                                "|",
                                "TransCode=" + TransCode,
                                "TransNo=" + TransNo,
                                "OrderId=" + OrderId,
                                "UserID=" + UserID,
                                "MemberId=" + MemberId,
                                "ClientCode=" + ClientCode,
                                "SchemeCd=" + SchemeCd,
                                "BuySell=" + BuySell,
                                "BuySellType=" + BuySellType,
                                "DPTxn=" + DPTxn,
                                "Amount=" + Amount,
                                "Qty=" + Qty,
                                "AllRedeem=" + AllRedeem,
                                "FolioNo=" + FolioNo,
                                "Remarks=" + Remarks,
                                "KYCStatus=" + KYCStatus,
                                "RefNo=" + RefNo,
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
                                "Param3="
                            );

                // orderEntryParam takes its arguments by position, so this order is what ties each
                // value to its field; the reply is a single delimited string.
                string strOrderResponse = bseWebService.orderEntryParam(
                                                                 TransCode,
                                                                 TransNo,
                                                                 OrderId,
                                                                 UserID,
                                                                 MemberId,
                                                                 ClientCode,
                                                                 SchemeCd,
                                                                 BuySell,
                                                                 BuySellType,
                                                                 DPTxn,
                                                                 Amount,
                                                                 Qty,
                                                                 AllRedeem,
                                                                 FolioNo,
                                                                 Remarks,
                                                                 KYCStatus,
                                                                 RefNo,
                                                                 SubBrCode,
                                                                 EUIN,
                                                                 EUINVal,
                                                                 MinRedeem,
                                                                 DPC,
                                                                 IPAdd,
                                                                 Password,
                                                                 PassKey,
                                                                 Parma1,
                                                                 Param2,
                                                                 Param3
                                                                 );

                // The request is logged only when the app setting is exactly "ON"; a missing key
                // returns null and skips the log.
                if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    ErrorLog.WriteLog("BSEOrderPurchase", "SubmitOrderToBSE", "\r\nBSE Order Request:" + strLog + "\r\nBSE Order Response:" + strOrderResponse);
                }


                return ParseRespose(strOrderResponse);

            }
            catch (Exception ex)
            {
                // Every exception ends here, including one from parsing a short reply. The remark
                // is fixed, and SuccessFlag "1" leaves IsSuccess false.
                ErrorLog.WriteLog("BSEOrderPurchase", "SubmitOrderToBSE", ex.ToString());
                return new BSEOrderResponse
                {
                  BSERemarks = "Order Rejected due to BSE Gateway Timeout, Kindly Place Order Again.",
                  SuccessFlag = "1"
                };
            }
        }

        private BSEOrderResponse ParseRespose(string strResponse)
        {
            // Fields are read by position: index 2 is the order number, 6 the trimmed remarks and
            // 7 the success flag. A reply with fewer than eight fields throws
            // ArgumentOutOfRangeException, which the caller's catch turns into the rejection
            // response; an eighth field of "0" makes IsSuccess true.
            List<string> ResponseParams = strResponse.Split(BSEResponseSeperator).ToList<String>();

            return new BSEOrderResponse
            {
                OrderNumber = ResponseParams[2],
                BSERemarks = ResponseParams[6].Trim(),               
                SuccessFlag = ResponseParams[7],
            };
        }
    }
}
