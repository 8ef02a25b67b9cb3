/*
 * Registers or cancels an AMC systematic transfer from one scheme code to another through a JSON
 * request sent by BSEMandateGateway. The base constructor fills the shared fields, and SetData
 * then normalises the amounts, units, frequency, registration number and start date.
 * SubmitOrderToBSE copies those fields into an AMCSTPOrderParamJSON. For a cancellation, it takes
 * the registration number from RegId and replaces most scheme and schedule fields with those of
 * the stored order from FetchMFOrderDetails. The JSON reply is deserialised into
 * AMCSTPOrderResponseParamJSON and mapped to a BSEOrderResponse holding the registration number;
 * any exception is returned as a rejection with SuccessFlag "1".
 */
using System;
using System.Configuration;
using Newtonsoft.Json;
using System.Linq;
using MutualFundBL.BSEStarMF;
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using LORVETRO.Constants;

namespace LORVETRO.MutualFundBL
{
    internal class BSEOrderSTP : BSEOrder
    {
        public BSEOrderSTP(MFOrderEntryClient bseWebService, TransactionDetails transaction, BSEOrderParams objParams)
            : base(bseWebService, transaction, objParams)
        {
            // SetData reads TransCode, Frequency, AllRedeem and SIPStartDate as the base
            // constructor left them, so it must run after the base.
            SetData(transaction);
        }

        private void SetData(TransactionDetails objtransaction)
        {
            IsReverseFundForFailedOrder = true;
            BuySell = "SWP";
            // This value is computed as in the other order types, but the JSON request below
            // always sends "Fresh" in its place.
            BuySellType = objtransaction.PurchaseType == "F" ? "FRESH" : "ADDITIONAL";
          
            // Zero amounts and zero units become empty strings rather than "0".
            Amount = objtransaction.Amount == 0 ? string.Empty : objtransaction.Amount.ToString();
            Qty = objtransaction.Units == 0 ? string.Empty : objtransaction.Units.ToString();
            EUINVal = objTransaction.EUINDeclaration;
            EUIN = objTransaction.EUINCode;

            FirstOrderFlag = objtransaction.SIPFirstOrderToday ? "Y" : "N";

            // A new registration has no number yet, so RegId is empty for TransCode "NEW". Any
            // other code, such as "CXL", carries the transaction's SIPRegNo, which the
            // cancellation request sends.
            RegId = TransCode == "NEW" ? "" : objtransaction.SIPRegNo;
            // The base value is replaced by its GetFrequencyText form in upper case. A
            // cancellation takes its frequency from the stored order instead.
            Frequency = MFCommonMethods.GetFrequencyText(Frequency).ToUpper();

            // This follows the redeem rule for full redemptions: the amount is cleared, and units
            // are kept only for AllocationMode "D", which also resets AllRedeem to "N".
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

            // Only a non-empty start date is converted with ConvertToSqlDate; an empty one is sent
            // empty.
            if (SIPStartDate.Length > 0)
            {
                SIPStartDate = GenericMethods.ConvertToSqlDate(SIPStartDate, '-', "DD/MM/YYYY");
            }
        }

        private string STPParams()
        {
            return string.Join(
                                "|",
                                ClientCode,
                                SchemeCd,                                
                                InSchemeCd,
                                BuySellType,
                                TransMode,
                                FolioNo,
                                RefNo,
                                SIPStartDate,
                                Frequency,
                                EnrollmentPeriod,
                                Amount,                               
                                FirstOrderFlag,                          
                                SubBrCode,                               
                                EUINVal,                                 
                                EUIN,
                                Remarks,                                
                                Parma1                                
                            );
        }

        private string STPCxlParams()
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
                DataSet dsMFOrders = new DataSet();

                // Request fields fixed here are sent as they stand: STP type "AMC", buy/sell type
                // "Fresh", and remarks, end date, sub-broker ARN and fillers as
                // empty strings.
                AMCSTPOrderParamJSON objAMCSTPOrderParamJSON = new AMCSTPOrderParamJSON();
                // TransCode goes straight into TransType, so "CXL" selects the cancellation
                // handling below.
                objAMCSTPOrderParamJSON.TransType = TransCode;
                objAMCSTPOrderParamJSON.STPType = "AMC";
                objAMCSTPOrderParamJSON.ClientCode = ClientCode;
                objAMCSTPOrderParamJSON.FromBSESchemeCode = SchemeCd;
                objAMCSTPOrderParamJSON.ToBSESchemeCode = InSchemeCd;
                objAMCSTPOrderParamJSON.BuySellType =  "Fresh";
                objAMCSTPOrderParamJSON.TransactionMode = TransMode;
                objAMCSTPOrderParamJSON.FolioNo = FolioNo;
                objAMCSTPOrderParamJSON.STPRegNo = "";
                objAMCSTPOrderParamJSON.IntRefNo = RefNo;
                objAMCSTPOrderParamJSON.StartDate = SIPStartDate;
                objAMCSTPOrderParamJSON.FrequencyType = Frequency;
                objAMCSTPOrderParamJSON.NoOfTransfers = EnrollmentPeriod;
                objAMCSTPOrderParamJSON.InstAmount = Amount;
                // InstUnit carries Qty, which SetData leaves empty when units are zero or for a
                // full redemption outside allocation mode "D".
                objAMCSTPOrderParamJSON.InstUnit = Qty;
                objAMCSTPOrderParamJSON.FirstOrderToday = FirstOrderFlag;
                objAMCSTPOrderParamJSON.SubBrokerCode = SubBrCode;
                objAMCSTPOrderParamJSON.EUINDeclaration = EUINVal;
                objAMCSTPOrderParamJSON.EUINNumber = EUIN;
                objAMCSTPOrderParamJSON.Remarks = "";
                objAMCSTPOrderParamJSON.EndDate = "";
                objAMCSTPOrderParamJSON.SubBrokerARN = "";
                objAMCSTPOrderParamJSON.Filler1 = "";
                objAMCSTPOrderParamJSON.Filler2 = "";
                objAMCSTPOrderParamJSON.Filler3 = "";
                objAMCSTPOrderParamJSON.Filler4 = "";
                objAMCSTPOrderParamJSON.Filler5 = "";

                // A cancellation sends the stored registration number. When the order is found,
                // the scheme, mode, folio, schedule, amount, first-order and EUIN fields are
                // rebuilt from the first row, so they describe the registered order. ClientCode,
                // IntRefNo, InstUnit and SubBrokerCode keep this transaction's values.
                if (TransCode == "CXL")
                {                    
                    objAMCSTPOrderParamJSON.STPRegNo = RegId;

                    dsMFOrders = FetchMFOrderDetails();

                    // Tables[0] is read without a table-count check, so a DataSet with no tables
                    // throws into the catch. When there are no rows, the request goes out with
                    // this transaction's values after the log entry.
                    if (dsMFOrders != null && dsMFOrders.Tables[0].Rows.Count > 0)
                    {
                        objAMCSTPOrderParamJSON.FromBSESchemeCode = Convert.ToString(dsMFOrders.Tables[0].Rows[0]["SchemeCd"]);
                        objAMCSTPOrderParamJSON.ToBSESchemeCode = Convert.ToString(dsMFOrders.Tables[0].Rows[0]["InSchemeCd"]);
                        objAMCSTPOrderParamJSON.TransactionMode = Convert.ToString(dsMFOrders.Tables[0].Rows[0]["TransMode"]);
                        objAMCSTPOrderParamJSON.FolioNo = Convert.ToString(dsMFOrders.Tables[0].Rows[0]["FolioNo"]);
                        // The stored start date is parsed with Convert.ToDateTime and sent as a
                        // two-digit day, a two-digit month and a four-digit year separated by
                        // slashes. A value that cannot convert throws into the catch.
                        objAMCSTPOrderParamJSON.StartDate = Convert.ToDateTime(dsMFOrders.Tables[0].Rows[0]["SIPStartDate"]).ToString("dd/MM/yyyy");
                        // The stored Frequency goes through getFrequencyName, whereas new
                        // registrations use the upper-case text set in SetData.
                        objAMCSTPOrderParamJSON.FrequencyType = MFCommonMethods.getFrequencyName(Convert.ToString(dsMFOrders.Tables[0].Rows[0]["Frequency"]));
                        objAMCSTPOrderParamJSON.NoOfTransfers = Convert.ToString(dsMFOrders.Tables[0].Rows[0]["EnrollmentPeriod"]);
                        objAMCSTPOrderParamJSON.InstAmount = Convert.ToString(dsMFOrders.Tables[0].Rows[0]["Amount"]);

                        objAMCSTPOrderParamJSON.FirstOrderToday = Convert.ToString(dsMFOrders.Tables[0].Rows[0]["FirstOrderFlag"]);
                        objAMCSTPOrderParamJSON.EUINDeclaration = Convert.ToString(dsMFOrders.Tables[0].Rows[0]["EUINVal"]);
                        objAMCSTPOrderParamJSON.EUINNumber = Convert.ToString(dsMFOrders.Tables[0].Rows[0]["EUIN"]);
                    }
                    else
                    {
                        ErrorLog.WriteLog("BSEOrderSTP.cs", "SubmitOrderToBSE", "FetchMFOrderDetails data not found");
                    }
                }

                string strLog = string.Join(
                                "|",
                                "MemberId= " + MemberId,
                                "ClientCode= " + ClientCode,            
                                "UserID= " + UserID,
                                "RefNo= " + RefNo,
                                "FromSchemeCode= " + SchemeCd,
                                "ToSchemeCode= " + InSchemeCd,                                               
                                "TransMode= " + TransMode,
                                "SIPStartDate " + SIPStartDate,
                                "Frequency " + Frequency,
                                "Amount= " + Amount,
                                "EnrollmentPeriod= " + EnrollmentPeriod,
                                "Remarks= " + Remarks,
                                "FolioNo= " + FolioNo,
                                "FirstOrderFlag= " + FirstOrderFlag,                               
                                "SubBrCode= " + SubBrCode,
                                "EUIN= " + EUIN,
                                "EUINVal= " + EUINVal,
                                "IPAdd= " + IPAdd,
                                "SubBrARN= " + Parma1
                            );

                string strOrderResponse = string.Empty;
                // The gateway returns the raw JSON reply; an exception raised by the gateway goes
                // to the catch below.
                strOrderResponse = BSEMandateGateway.Instance.BSEAMCSTPOrderRequest(objAMCSTPOrderParamJSON);

                

                if (ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                {
                    ErrorLog.WriteLog("BSEOrderSTP", "SubmitOrderToBSE", "\r\nBSE Order Request:" + objAMCSTPOrderParamJSON.ToString() + "\r\nBSE Order Response:" + strOrderResponse);

                }
                return ParseRespose(strOrderResponse);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEOrderSTP", "SubmitOrderToBSE", ex.ToString());
                return new BSEOrderResponse
                {
                    BSERemarks = "Order Rejected due to BSE Gateway Timeout, Kindly Place Order Again.",
                    SuccessFlag = "1"
                };
            }
        }

        private BSEOrderResponse ParseRespose(string strResponse)
        {


            // DeserializeObject matches JSON keys to the response properties, and absent keys stay
            // null. A null result, as from an empty reply, throws on the next line inside the
            // caller's try and yields the rejection response. OrderNumber is left empty because
            // the reply is mapped to a registration number.
            AMCSTPOrderResponseParamJSON objAMCSTPOrderResponseParamJSON = JsonConvert.DeserializeObject<AMCSTPOrderResponseParamJSON>(strResponse);

            return new BSEOrderResponse
            {
                SIPRegNo = objAMCSTPOrderResponseParamJSON.STPRegNo,
                BSERemarks = objAMCSTPOrderResponseParamJSON.BSERemarks,
                SuccessFlag = objAMCSTPOrderResponseParamJSON.SuccessFlag,
                OrderNumber = string.Empty
            };
        }
    }

    /// <summary>
    /// This is the request body for the AMC STP call, with every field a string. SubmitOrderToBSE
    /// assigns all properties except LoginId, MemberCode and Password.
    /// </summary>
    public class AMCSTPOrderParamJSON
    {
        public string LoginId { get; set; }
        public string MemberCode { get; set; }
        public string Password { get; set; }
        public string TransType { get; set; }
        public string STPType { get; set; }
        public string ClientCode { get; set; }
        public string FromBSESchemeCode { get; set; }
        public string ToBSESchemeCode { get; set; }
        public string BuySellType { get; set; }
        public string TransactionMode { get; set; }
        public string FolioNo { get; set; }
        public string STPRegNo { get; set; }
        public string IntRefNo { get; set; }
        public string StartDate { get; set; }
        public string FrequencyType { get; set; }
        public string NoOfTransfers { get; set; }
        public string InstAmount { get; set; }
        public string InstUnit { get; set; }
        public string FirstOrderToday { get; set; }
        public string SubBrokerCode { get; set; }
        public string EUINDeclaration { get; set; }
        public string EUINNumber { get; set; }
        public string Remarks { get; set; }
        public string EndDate { get; set; }
        public string SubBrokerARN { get; set; }
        public string Filler1 { get; set; }
        public string Filler2 { get; set; }
        public string Filler3 { get; set; }
        public string Filler4 { get; set; }
        public string Filler5 { get; set; }
    }

    /// <summary>
    /// This is the shape of the JSON reply. ParseRespose reads only STPRegNo, BSERemarks and
    /// SuccessFlag, and passes the flag on as given, so only "0" makes IsSuccess true.
    /// </summary>
    public class AMCSTPOrderResponseParamJSON
    {
        public string TransactionCode { get; set; }
        public string STPRegNo { get; set; }
        public string BSERemarks { get; set; }
        public string SuccessFlag { get; set; }
        public string STPType { get; set; }
        public string IntRefNo { get; set; }
        public string FromOrderNo { get; set; }
        public string ToOrderNo { get; set; }
        public string Filler1 { get; set; }
        public string Filler2 { get; set; }
        public string Filler3 { get; set; }
        public string Filler4 { get; set; }
        public string Filler5 { get; set; }
    }




}
