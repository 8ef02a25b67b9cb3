/*
 * Registers or cancels a systematic withdrawal plan through BSEMandateGateway's systematic order
 * request, which takes a single pipe-joined parameter string. SetData runs after the base
 * constructor and normalises the amount, units, frequency, registration number and start date. It
 * also looks up the bank account from the placed-transaction record when none was supplied.
 * SubmitOrderToBSE sends SWPParams for TransCode "NEW" or SWPCxlParams for "CXL" and optionally
 * logs the request; ParseRespose then turns the reply's leading status into SuccessFlag.
 * Exceptions in SubmitOrderToBSE are logged and returned as a rejection with SuccessFlag "1".
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using MutualFundBL.BSEStarMF;
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using LORVETRO.Constants;

namespace LORVETRO.MutualFundBL
{
    internal class BSEOrderSWP : BSEOrder
    {
        public BSEOrderSWP(MFOrderEntryClient bseWebService, TransactionDetails transaction, BSEOrderParams objParams)
            : base(bseWebService, transaction, objParams)
        {
            SetData(transaction);
        }

        private void SetData(TransactionDetails objtransaction)
        {
            IsReverseFundForFailedOrder = true;
            BuySell = "SWP";
           
            // Zero amounts and zero units become empty strings rather than "0".
            Amount = objtransaction.Amount == 0 ? string.Empty : objtransaction.Amount.ToString();
            Qty = objtransaction.Units == 0 ? string.Empty : objtransaction.Units.ToString();
            EUINVal = objTransaction.EUINDeclaration;
            EUIN = objTransaction.EUINCode;

            FirstOrderFlag = objtransaction.SIPFirstOrderToday ? "Y" : "N";

            // RegId is empty for a new plan; for any other TransCode it is the transaction's
            // SIPRegNo, which the cancellation string and ParseRespose use.
            RegId = TransCode == "NEW" ? "" : objtransaction.SIPRegNo;
            Frequency = MFCommonMethods.GetFrequencyText(Frequency).ToUpper();

            // Unlike STP and redeem, a full withdrawal clears both amount and units whatever the
            // allocation mode, and AllRedeem itself is not part of the request string.
            if (AllRedeem == "Y")
            {
                Amount = string.Empty;
                Qty = string.Empty;
            }

            // This lookup runs during construction, so a database exception here comes out of the
            // constructor rather than reaching SubmitOrderToBSE's catch. With no matching row,
            // BankAccountNo stays empty and is sent as an empty field.
            if (BankAccountNo.Length == 0)
            {
                Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING);
                DataSet getAcResponse = objDatabase.ExecuteDataSet("stp_MFGetPlacedTransactionDetails", RefNo, BuySell, 'A');
                if (getAcResponse != null && getAcResponse.Tables.Count > 0 && getAcResponse.Tables[0].Rows.Count > 0)
                {
                    BankAccountNo = getAcResponse.Tables[0].Rows[0]["sAccountNo"].ToString().Trim();
                }
            }

            if (SIPStartDate.Length > 0)
            {
                SIPStartDate = GenericMethods.ConvertToSqlDate(SIPStartDate, '-', "DD/MM/YYYY");
            }
        }

        /// <summary>
        /// This builds the positional request for a new plan as 19 pipe-joined fields. string.Join
        /// writes null values as empty fields, so the field count stays fixed.
        /// </summary>
        private string SWPParams()
        {
            return string.Join(
                                "|",
                                ClientCode,
                                SchemeCd,                               
                                TransMode,                                
                                FolioNo,
                                RefNo,
                                SIPStartDate,
                                EnrollmentPeriod,
                                Frequency,
                                Amount,
                                Qty,
                                FirstOrderFlag,                           
                                SubBrCode,                               
                                EUINVal,                                 
                                EUIN,
                                Remarks,                           
                                Parma1,
                                MobileNo,
                                EmailId,
                                BankAccountNo
                            );
        }

        /// <summary>
        /// A cancellation needs only RegId|ClientCode|RefNo. RegId holds SIPRegNo here because
        /// TransCode is not "NEW".
        /// </summary>
        private string SWPCxlParams()
        {
            return string.Join(
                                "|",
                                RegId,               
                                ClientCode, 
                                RefNo
                            );
        }

        public override BSEOrderResponse SubmitOrderToBSE()
        {
            try
            {
                string strLog = string.Empty;

                if (TransCode == "NEW")
                {
                    strLog = string.Join(
                                "|",
                                "ClientCode= " + ClientCode,
                                "SchemeCode= " + SchemeCd,                              
                                "TransMode= " + TransMode,
                                "FolioNo=" + FolioNo,
                                "RefNo= " + RefNo,
                                "SIPStartDate= " + SIPStartDate,
                                "EnrollmentPeriod= " + EnrollmentPeriod,
                                "Frequency= " + Frequency,
                                "Amount= " + Amount,
                                "Qty= " + Qty,
                                "FirstOrderFlag=" + FirstOrderFlag,                              
                                "SubBrCode= " + SubBrCode,
                                "EUINVal= " + EUINVal,
                                "EUIN= " + EUIN,
                                "Remarks= " + Remarks,                              
                                "SubBrARN= " + Parma1,
                                "MobileNo=" + MobileNo,
                                "EmailId=" + EmailId,
                                "BankAccountNo=" + BankAccountNo
                            );
                }
                else
                {
                    strLog = string.Join(
                                               "|",
                                               "MemberId= " + MemberId,                                                          
                                               "SWPRegNo= " + RegId,
                                               "ClientCode= " + ClientCode,
                                               "Remarks= " + RefNo
                                           );
                }

                string strOrderResponse = string.Empty;

                // The two request kinds pass different type codes to the gateway. Any TransCode
                // other than "NEW" or "CXL" sends nothing and leaves the reply empty. An empty
                // string splits into one field, so index 1 in ParseRespose throws and the catch
                // returns the rejection response.
                if (TransCode == "NEW")
                {
                    strOrderResponse = BSEMandateGateway.Instance.BSESystematicOrderRequest(SWPParams(), BSEUCCMode, "08");
                }
                else if (TransCode == "CXL")
                {
                    strOrderResponse = BSEMandateGateway.Instance.BSESystematicOrderRequest(SWPCxlParams(), BSEUCCMode, "10");
                }

                if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    ErrorLog.WriteLog("BSEOrderSWP", "SubmitOrderToBSE", "\r\nBSE Order Request:" + strLog + "\r\nBSE Order Response:" + strOrderResponse);

                }

                return ParseRespose(strOrderResponse);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEOrderSWP", "SubmitOrderToBSE", ex.ToString());
                return new BSEOrderResponse
                {
                    BSERemarks = "Order Rejected due to BSE Gateway Timeout, Kindly Place Order Again.",
                    SuccessFlag = "1"
                };
            }
        }

        private BSEOrderResponse ParseRespose(string strResponse)
        {
            // The first field is a status: "100" becomes SuccessFlag "0" (IsSuccess true), and
            // anything else becomes "1". Field 1 is the trimmed remark. A third field, when
            // present, becomes SIPRegNo; otherwise the RegId that was sent is kept. For example, a
            // three-field reply starting "100" with 12345 in the third field gives IsSuccess true
            // and SIPRegNo "12345".
            List<string> ResponseParams = strResponse.Split(BSEResponseSeperator).ToList<String>();

            ResponseParams[0] = ResponseParams[0] == "100" ? "0" : "1";
                                    
            if (ResponseParams.Count > 2)
            {
                return new BSEOrderResponse
                {                    
                    SIPRegNo = ResponseParams[2],
                    BSERemarks = ResponseParams[1].Trim(),
                    SuccessFlag = ResponseParams[0],
                    OrderNumber = string.Empty
                };
            }
            else
            {
                return new BSEOrderResponse
                {
                    SIPRegNo = RegId,
                    BSERemarks = ResponseParams[1].Trim(),
                    SuccessFlag = ResponseParams[0],
                    OrderNumber = string.Empty
                };
            }

          
        }
    }
}
