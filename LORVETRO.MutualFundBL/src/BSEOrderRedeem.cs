/*
 * Places a redemption order through the same order-entry web service that purchases use. SetData
 * turns the transaction into the amount, quantity and all-units fields; a full redemption sends
 * either the stated units or neither amount nor units, depending on the allocation mode.
 * SubmitOrderToBSE first fills Param3 from the placed-transaction record when Param3 is empty,
 * then sends the positional request, optionally logs it, and parses the delimited reply by field
 * position. Any exception, a database failure during the Param3 lookup included, is logged and
 * returned as a rejected order with SuccessFlag "1".
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using LORVETRO.GenericBL;
using MutualFundBL.BSEStarMF;
using LORVETRO.MutualFundBL;
using LORVETRO.Constants;

namespace LORVETRO.MutualFundBL
{
    internal class BSEOrderRedeem : BSEOrder
    {
        /// <summary>
        /// SetData runs after the base constructor, so its values replace any the base assigned to
        /// the same fields.
        /// </summary>
        public BSEOrderRedeem(MFOrderEntryClient bseWebService, TransactionDetails transaction, BSEOrderParams objParams)
            : base(bseWebService, transaction, objParams)
        {
            SetData(transaction);
        }

        private void SetData(TransactionDetails objtransaction)
        {
            BuySell = "R";
            BuySellType = objtransaction.PurchaseType == "F" ? "FRESH" : "ADDITIONAL";

            // A zero value becomes an empty string rather than "0", so only the non-zero side is
            // sent. For example, Units 0 with a non-zero Amount gives an empty Qty and the amount
            // in its string form.
            Qty = objtransaction.Units == 0 ? string.Empty : objtransaction.Units.ToString();
            Amount = objtransaction.Amount == 0 ? string.Empty : objtransaction.Amount.ToString();

            AllRedeem = objtransaction.RedeemAllUnits ? "Y" : "N";
            MinRedeem = objtransaction.MinRedeemUnitFlag;
            // An empty declaration is sent as "N". A null declaration is not equal to
            // string.Empty, so it passes through unchanged.
            EUINVal = objTransaction.EUINDeclaration == string.Empty ? "N" : objTransaction.EUINDeclaration;
            EUIN = objTransaction.EUINCode;

            // A full redemption always clears the amount. With AllocationMode "D" it is sent as a
            // unit redemption instead: RedeemAllUnits true with Units 150 gives AllRedeem "N" and
            // Qty "150". With any other mode, AllRedeem stays "Y" and Qty is cleared as well.
            if (AllRedeem == "Y")
            {
                Amount = string.Empty;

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

        public override BSEOrderResponse SubmitOrderToBSE()
        {
            try
            {
                // The lookup runs only when Param3 is empty, so a value already set is never
                // overwritten. Param3 takes the trimmed sAccountNo of the first row returned for
                // this RefNo and BuySell; when no row comes back it stays empty and the order is
                // still sent.
                if (Param3.Length == 0)
                {
                    Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING);
                    DataSet getAcResponse = objDatabase.ExecuteDataSet("stp_MFGetPlacedTransactionDetails", RefNo, BuySell, 'A');
                    if (getAcResponse != null && getAcResponse.Tables.Count > 0 && getAcResponse.Tables[0].Rows.Count > 0)
                    {
                        Param3 = getAcResponse.Tables[0].Rows[0]["sAccountNo"].ToString().Trim();
                    }
                }


                // Log text with Password and PassKey masked; Param3 here shows the value after the
                // account lookup.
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
                                "Param3=" + Param3,
                                "MobileNo=", 
                                "EmailID=",
                                "MandateID=" + MandateId,
                                "Filler1=",
                                "Filler2=",
                                "Filler3=",
                                "Filler4=",
                                "Filler5=",
                                "Filler6="
                            );

                // This is the same positional call as a purchase. BuySell "R" and the AllRedeem,
                // Qty and MinRedeem values from SetData are what mark it as a redemption.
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

                // The log uses the same exact-"ON" switch as the other order types; a missing
                // setting disables it.
                if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    ErrorLog.WriteLog("BSEOrderRedeem", "SubmitOrderToBSE", "\r\nBSE Order Request:" + strLog + "\r\nBSE Order Response:" + strOrderResponse);
                }

                return ParseRespose(strOrderResponse);
            }
            catch (Exception ex)
            {
                // Any failure, including a reply too short to parse, is logged and reported with
                // SuccessFlag "1", so IsSuccess is false.
                ErrorLog.WriteLog("BSEOrderRedeem", "SubmitOrderToBSE", ex.ToString());
                return new BSEOrderResponse
                {
                    BSERemarks = "Order Rejected due to BSE Gateway Timeout, Kindly Place Order Again.",
                    SuccessFlag = "1"
                };
            }
        }

        private BSEOrderResponse ParseRespose(string strResponse)
        {
            // The field positions match the purchase reply (2 order number, 6 remarks, 7 flag),
            // but the remarks are not trimmed here. A reply with fewer than eight fields throws
            // inside the caller's try and yields the rejection response.
            List<string> ResponseParams = strResponse.Split(BSEResponseSeperator).ToList<String>();

            return new BSEOrderResponse
            {
                OrderNumber = ResponseParams[2],
                BSERemarks = ResponseParams[6],
                SuccessFlag = ResponseParams[7]
            };
        }
    }
}
