/*
 * Builds and submits one mutual fund order to the exchange, then records the outcome and routes
 * follow-up messages. The constructor copies the transaction and order parameters into protected
 * string fields through SetData. Each of the three IExchangeOrder order methods runs the same
 * sequence: mark the order channel in the database, let the subclass submit through
 * SubmitOrderToBSE, then write the response with UpdateResponseInDB. UpdateResponseInDB may first
 * fetch a payment gateway URL into strPGExchUrl. It also sets strRemarks, which NewOrder reads
 * afterwards, so that order of calls matters. The mandate methods do nothing here.
 */
using LORVETRO.GenericBL;
using LORVETRO.Constants;
using LORVETRO.TradingBL;
using LORVETRO.UserBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MutualFundBL.BSEStarMF;
using System;
using System.Data;
using System.Linq;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Base for exchange order requests. Subclasses build and submit the order, and this class
    /// records channel and response state and drives the follow-up message paths.
    /// </summary>
    abstract class BSEOrder:IExchangeOrder
    {
        /// <summary>
        /// Set by SetData from the transaction mode; a mode matching none of NEW, MOD or CXL leaves
        /// it empty.
        /// </summary>
        protected string TransCode = string.Empty;
        protected string TransNo = string.Empty;
        protected string OrderId = string.Empty;
        /// <summary>
        /// Taken from the order parameters (the exchange login), not from the client on the
        /// transaction.
        /// </summary>
        protected string UserID = string.Empty;
        protected string MemberId = string.Empty;
        protected string ClientCode = string.Empty;
        protected string SchemeCd = string.Empty;
        protected string BuySell = string.Empty;
        protected string BuySellType = string.Empty;
        protected string DPTxn = string.Empty;
        protected string Amount = string.Empty;
        protected string Qty = string.Empty;
        protected string AllRedeem = string.Empty;
        protected string FolioNo = string.Empty;
        protected string Remarks = string.Empty;
        protected string KYCStatus = string.Empty;
        protected string RefNo = string.Empty;
        protected string SubBrCode = string.Empty;
        protected string EUIN = string.Empty;
        protected string EUINVal = string.Empty;
        protected string MinRedeem = string.Empty;
        protected string DPC = string.Empty;
        protected string IPAdd = string.Empty;
        /// <summary>
        /// Holds the already encrypted password from the order parameters; nothing here encrypts
        /// it.
        /// </summary>
        protected string Password = string.Empty;
        protected string PassKey = string.Empty;
        protected string Parma1 = string.Empty;
        protected string Param2 = string.Empty;
        protected string Param3 = string.Empty;
        protected string TransMode = string.Empty;
        /// <summary>
        /// Filled only by UpdateResponseInDB, so NewOrder's reject message sees the remark of the
        /// response just written, or an empty string if that method was skipped.
        /// </summary>
        private string strRemarks = string.Empty;
        protected string SIPStartDate = string.Empty;
        protected string InstallmentDate = string.Empty;
        protected string Frequency = string.Empty;
        protected string EnrollmentPeriod = string.Empty;
        /// <summary>
        /// Starts empty and this class never assigns it; it is passed as the second argument of the
        /// order details lookup.
        /// </summary>
        protected string RegId = string.Empty;
        protected string BSEUCCMode = string.Empty;
        protected string MandateId = string.Empty;
        protected string FirstOrderFlag = string.Empty;
        protected string TransMandateId = string.Empty;
        /// <summary>
        /// Split needs a char array, so only the first character of the pipe constant is used.
        /// </summary>
        protected char[] BSEResponseSeperator = new char[] { BSEMFConst.STR_PIPE[0] };
        /// <summary>
        /// Stays empty until GetExchPGURL gets a status-100 reply; it is passed to the response
        /// write and every parse call either way, so an empty value goes through when no URL was
        /// fetched.
        /// </summary>
        protected string strPGExchUrl = string.Empty;
        protected string InSchemeCd = string.Empty;
        protected string MobileNo = string.Empty;
        protected string EmailId = string.Empty;
        protected string BankAccountNo = string.Empty;
        /// <summary>
        /// Assigned only when a fund reversal runs.
        /// </summary>
        private User objUserDetails;
        protected MFOrderEntryClient bseWebService;
        protected TransactionDetails objTransaction;
        protected BSEOrderParams objOrderParams;
        protected bool IsReverseFundForFailedOrder;

        /// <summary>
        /// Keeps the service client, transaction and parameters for the later steps and fills every
        /// request field at once, before any order method can run.
        /// </summary>
        public BSEOrder(MFOrderEntryClient bseWebService, TransactionDetails transaction, BSEOrderParams objParams)
        {
            this.bseWebService = bseWebService;
            objTransaction = transaction;
            objOrderParams = objParams;

            SetData(transaction, objParams);
        }

        private void SetData(TransactionDetails objTransaction, BSEOrderParams objOrderParams)
        {
            // The mode is a string compared with the enum's integer value written as text, so it
            // must match that text exactly.
            if (objTransaction.TransactionMode == ((int)BSEMFConst.TRANSTATUS.NEW).ToString())
            {
                TransCode = BSEMFConst.STR_NEW;
            }
            else if (objTransaction.TransactionMode == ((int)BSEMFConst.TRANSTATUS.MOD).ToString())
            {
                TransCode = BSEMFConst.STR_MOD;
            }
            else if (objTransaction.TransactionMode == ((int)BSEMFConst.TRANSTATUS.CXL).ToString())
            {
                TransCode = BSEMFConst.STR_CXL;
            }
            TransNo = objOrderParams.UniqueRefNo;
            UserID = objOrderParams.UserId;
            MemberId = objOrderParams.MemberId;
            Password = objOrderParams.EncryptedPassword;
            PassKey = objOrderParams.PassKey;
            // A new order has no exchange number yet; modify, cancel and any other mode send the
            // stored one.
            if (objTransaction.TransactionMode == ((int)BSEMFConst.TRANSTATUS.NEW).ToString())
            {
                OrderId = BSEConstants.STR_EMPTY;
            }
            else
            {
                OrderId = objTransaction.ExchOrderNo;
            }
            ClientCode = objTransaction.ClientCode;
            SchemeCd = objTransaction.ExchSchemeCode;
            // Physical allocation sends P with the folio; otherwise a CDSL depository sends C and
            // any other sends N, and the folio is blank.
            DPTxn = objTransaction.AllocationMode == BSEMFConst.STR_P ? BSEConstants.STR_P : objTransaction.DPType == MFConstants.STR_CDSL ? BSEConstants.STR_C : BSEConstants.STR_N;
            FolioNo = objTransaction.AllocationMode == BSEMFConst.STR_P ? objTransaction.FolioNo : BSEConstants.STR_EMPTY;
            // Amount and quantity start empty; subclasses are expected to fill them per order
            // type.
            Amount = BSEConstants.STR_EMPTY;
            Qty = BSEConstants.STR_EMPTY;
            // Full and minimum redemption default to N.
            AllRedeem = "N";
            MinRedeem = "N";
            EUIN = BSEConstants.STR_EMPTY;
            EUINVal = "N";
            // The boolean KYC flag becomes Y or N.
            KYCStatus = objTransaction.KYC ? BSEMFConst.STR_Y : BSEMFConst.STR_N;
            SubBrCode = string.Empty;
            // The transaction sequence number is also the key that the channel and response
            // procedures update.
            RefNo = objTransaction.TransactionSeqNo;
            TransMode = objTransaction.AllocationMode;
            // The DPC flag comes from configuration, not from the transaction.
            DPC = MFConfigManager.MF_DPC_FLAG;
            IPAdd = objTransaction.ClientIPAddress;
            Remarks = string.Empty;
            // The sub-broker code travels in the first spare parameter; the other two are blank.
            Parma1 = objTransaction.SubBrokerCodeMF;
            Param2 = string.Empty;
            Param3 = string.Empty;
            SIPStartDate = objTransaction.StartingDate;
            InstallmentDate = objTransaction.InstallmentDate;
            Frequency = objTransaction.Frequency;
            // Convert.ToString turns a null period into an empty string rather than throwing.
            EnrollmentPeriod = Convert.ToString(objTransaction.EnrolmentPeriod);
            BSEUCCMode = objTransaction.BSEUCCMode;
            InSchemeCd = objTransaction.ExchInSchemeCode;
        }
        #region Interface methods implementation
        /// <summary>
        /// Channel update, submit, then persist. On success a new/modify message goes out; on
        /// failure only MFI-mode orders send a reject message with code 5.
        /// </summary>
        void IExchangeOrder.NewOrder()
        {
            UpdateOrderChannelInDB();
            BSEOrderResponse objBSEResponse = SubmitOrderToBSE();
            // This must run before the failure branch below, because it sets the strRemarks used
            // in the reject message.
            UpdateResponseInDB(objBSEResponse);
            if (objBSEResponse.IsSuccess)
            {
                MFManager.SendNewAndModOrdMsgToeBuzz(objTransaction);
            }
            else
            {
                // Failures in any other UCC mode send no message from here.
                if (objTransaction.BSEUCCMode == MFConstants.BSEUCCMODE.MFI)
                {
                    objTransaction.SendCancelOrRejectOrdMsgToeBuzz(5, strRemarks);
                }
            }
        }
        /// <summary>
        /// Same sequence as NewOrder, but a failed modify sends no message from this method.
        /// </summary>
        void IExchangeOrder.ModifyOrder()
        {
            UpdateOrderChannelInDB();
            BSEOrderResponse objBSEResponse = SubmitOrderToBSE();
            UpdateResponseInDB(objBSEResponse);
            if (objBSEResponse.IsSuccess)
            {
                MFManager.SendNewAndModOrdMsgToeBuzz(objTransaction);
            }
        }
        /// <summary>
        /// Sends no message itself; any follow-up comes only from the parse calls inside
        /// UpdateResponseInDB.
        /// </summary>
        void IExchangeOrder.CancelOrder()
        {
            UpdateOrderChannelInDB();
            BSEOrderResponse objBSEResponse = SubmitOrderToBSE();
            UpdateResponseInDB(objBSEResponse);
        }
        #endregion
        protected void UpdateResponseInDB(BSEOrderResponse objBSEResponse)
        {
            // strRemarks is the 255-character copy saved as the short remark; the full BSERemarks
            // goes as a separate argument.
            strRemarks = (objBSEResponse.BSERemarks.Length > 255) ? objBSEResponse.BSERemarks.Substring(0, 255) : objBSEResponse.BSERemarks;
            // One database object serves the single response write below.
            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
            // For successful non-cancel MFD lumpsum orders, or SIP orders whose first order is
            // today, this fetches a payment gateway URL and stores it in strPGExchUrl before the
            // DB write.
            if (objTransaction.BSEUCCMode == MFConstants.BSEUCCMODE.MFD && objBSEResponse.IsSuccess)
            {
                if (objTransaction.TransactionMode != ((int)BSEMFConst.TRANSTATUS.CXL).ToString())
                {
                    if ((objTransaction.TransactionType == BSEMFConst.STR_SIP && objTransaction.SIPFirstOrderToday) || objTransaction.TransactionType == BSEMFConst.STR_P)
                    {
                        // The request is member id, client code and logout URL joined by pipes, in
                        // that order.
                        string strLogOutRequest = string.Join(BSEConstants.STR_PIPE, MemberId, ClientCode, MFConfigManager.MF_BSE_PG_LOGOUT_URL);
                        GetExchPGURL(strLogOutRequest);
                    }
                }
            }
            // A password-expired reply is reworded into a retry message for the client, replacing
            // both remark values.
            if (objBSEResponse.BSERemarks.Contains("PASSWORD EXPIRED"))
            {
                // The check reads the full remark, so the phrase is still found when it lies past
                // character 255. The chained assignment gives the saved and detailed remarks the
                // same text.
                objBSEResponse.BSERemarks = strRemarks = "Order Rejected due to BSE Gateway Timeout, Kindly Place Order Again.";
            }
            // Cancels of switch orders are recorded under the SO type, and cancels of STP/TO
            // orders under TO, so the stored type matches what follow-up handling expects.
            if (objTransaction.TransactionType == "Switch" || objTransaction.TransactionType == MFConstants.STR_SO)
            {
                if (objTransaction.TransactionMode == ((int)BSEMFConst.TRANSTATUS.CXL).ToString())
                {
                    objTransaction.TransactionType = MFConstants.STR_SO;
                }
            }
            if (objTransaction.TransactionType == MFConstants.STR_STP || objTransaction.TransactionType == MFConstants.STR_TO)
            {
                if (objTransaction.TransactionMode == ((int)BSEMFConst.TRANSTATUS.CXL).ToString())
                {
                    objTransaction.TransactionType = MFConstants.STR_TO;
                }
            }
            // Follow-up parsing runs only when the procedure reports affected rows; zero rows
            // skips every message step.
            int nResult = objDatabase.ExecuteNonQuery(MFSPNames.STP_MFUPDATEEXCHANGERESPONSE, objTransaction.TransactionSeqNo, objTransaction.TransactionMode, objBSEResponse.OrderNumber, objOrderParams.UniqueRefNo, strRemarks, objBSEResponse.BSERemarks, objBSEResponse.IsSuccess, objTransaction.TransPollingRefNo, objBSEResponse.SIPRegNo, objTransaction.TransactionType, strPGExchUrl, objTransaction.ClientAccountCode);
            if (nResult > 0)
            {
                if (objBSEResponse.IsSuccess)
                {
                    // The exchange order number on the transaction is updated only on success and
                    // only when a row was updated.
                    objTransaction.ExchOrderNo = objBSEResponse.OrderNumber;
                    // The message code is remapped to a response code on success and to an error
                    // code on failure before the branch below. The response code 6106 is compared as a raw
                    // value.
                    objTransaction.MessageCode = MFCommonMethods.GetResponseCode(objTransaction.MessageCode);
                    objTransaction.SIPRegNo = objBSEResponse.SIPRegNo;
                    if (objTransaction.MessageCode == 6106)
                    {
                        MFCommonMethods.ParseTransDownloadOrders(objTransaction, string.Empty, strPGExchUrl);
                    }
                    else if (objTransaction.MessageCode == (int)BSEMFConst.SIPORDERPROCESS.CANCELSIP)
                    {
                        // When the cancel is not for today, a successful SIP cancel sends no
                        // message.
                        if (objTransaction.CancelSIPOrderToday)
                        {
                            MFCommonMethods.ParseTransactionResponse(objTransaction, string.Empty, strPGExchUrl);
                        }
                    }
                    else
                    {
                        MFCommonMethods.ParseTransactionResponse(objTransaction, string.Empty, strPGExchUrl);
                    }
                }
                else
                {
                    // Convert.ToInt16 throws OverflowException when the current message code lies
                    // outside the Int16 range.
                    objTransaction.MessageCode = MFCommonMethods.GetErrorMessageCode(Convert.ToInt16(objTransaction.MessageCode));
                    if (objTransaction.MessageCode == (int)BSEMFConst.DOWNLOADORDERRULE.ALREADYDOWNLOADED)
                    {
                        // On failure the saved remark goes to the parse call, while the success
                        // branch passes an empty string.
                        MFCommonMethods.ParseTransDownloadOrders(objTransaction, strRemarks, strPGExchUrl);
                    }
                    else if (objTransaction.MessageCode == (int)MessageCode.ErrorSIPCancel)
                    {
                        if (objTransaction.CancelSIPOrderToday)
                        {
                            MFCommonMethods.ParseTransactionResponse(objTransaction, strRemarks, strPGExchUrl);
                        }
                    }
                    else
                    {
                        MFCommonMethods.ParseTransactionResponse(objTransaction, strRemarks, strPGExchUrl);
                    }
                }
            }
        }
        protected void UpdateOrderChannelInDB()
        {
            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
            // Records the order as sent on channel 11 before submission, tagged with the unique
            // reference number.
            objDatabase.ExecuteNonQuery(MFSPNames.STP_MFUPDATEORDERCHANNEL, objTransaction.TransactionSeqNo, 11, 1, objOrderParams.UniqueRefNo);
        }
        /// <summary>
        /// Reloads the user from the web admin database and asks PGDeleteTransactions to undo the
        /// payment under the transaction's PG reference. A failed reversal is only logged; nothing
        /// is thrown or returned.
        /// </summary>
        protected void ReverseFundForFailedOrder()
        {
		    objUserDetails = new User(objTransaction.UserId, objTransaction.GroupId);
			if (!(MFManager.PGDeleteTransactions(objTransaction.PGRefNo, objTransaction, objUserDetails, "CHIEF", ConfigManager.XPLAZA_STATUS).ResponseStatus))
				ErrorLog.WriteLog("BSEOrder.cs", "ReverseFundForFailedOrder()", "Error occured in fund reversal");
        }

        protected void SendToEbuzz()
        {

        }

        #region Interface methods implementation
        /// <summary>
        /// The mandate methods are empty here, so calling any of them has no effect.
        /// </summary>
        public void NewMandate()
        {
        }

        public void ModifyMandate()
        {
        }

        public void CancelMandate()
        {
        }
        #endregion
        
        /// <summary>
        /// The gateway reply is "status|url"; the URL is kept only when the status equals the
        /// one-hundred constant, and otherwise strPGExchUrl keeps its previous value.
        /// </summary>
        public void GetExchPGURL(string strRequest)
        {
            // Uses the shared gateway instance; the reply is read as pipe-separated text.
            string strExchResponse = BSEMandateGateway.Instance.MFDPGRequestURL(strRequest);
            if (!string.IsNullOrEmpty(strExchResponse) && strExchResponse.Split(BSEResponseSeperator)[0].Equals(BSEMFConst.STR_ONE_HUNDRED))
            {
                // Index 1 is the text between the first and second pipe, so a URL containing a
                // pipe would be cut at that point.
                strPGExchUrl = strExchResponse.Split(BSEResponseSeperator)[1];
            }
        }

        /// <summary>
        /// Subclasses build and send the request; IsSuccess, BSERemarks, OrderNumber and SIPRegNo
        /// of the result drive UpdateResponseInDB.
        /// </summary>
        public abstract BSEOrderResponse SubmitOrderToBSE();

        /// <summary>
        /// Database errors are logged and an empty DataSet is returned, so callers must handle
        /// missing tables.
        /// </summary>
        protected DataSet FetchMFOrderDetails()
        {
            DataSet dsResult = new DataSet();
            // The database object is created outside the try, so a failure there propagates; only
            // the query itself is caught.
            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.MF_CONN_STRING, true);
            try
            {
                // The lookup is keyed by the transaction sequence number and RegId.
                dsResult = objDatabase.ExecuteDataSet(MFSPNames.STP_GETMFTRANSACTIONDETAILS, objTransaction.TransactionSeqNo, RegId);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BSEOrder.cs", "FetchMFOrderDetails", ex.ToString());
            }

            return dsResult;
        }
    }
}
