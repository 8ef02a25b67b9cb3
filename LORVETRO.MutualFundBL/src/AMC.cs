/*
 * Validates mutual fund orders for one AMC, saves them and hands them on, and also offers static
 * helpers for checking an upload's date format and for loading master and online-folio datasets.
 * The constructor builds the Scheme, AMCBrokerDetails and FolioDetails lookups from one
 * TransactionDetails and then fills that transaction's PurchaseType and EUIN fields, so these are
 * set before SubmitTransaction runs. SubmitTransaction sends installment-mode orders to
 * ValidateAndSaveInstallmentTransaction and every other mode to ValidateAndSaveTransaction. Both
 * run the user check, the AMC check, ValidateOrder and the scheme's own validation, and they
 * gather every failing message into one GenericResponse. Saving, queueing, exchange forwarding and
 * trigger storage happen only while that response's status is still true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.ServiceModel;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// An instance is tied to the single TransactionDetails given to its constructor, because the
    /// scheme, broker and folio lookups are made with that transaction's codes and the validators
    /// read them later. Build a new AMC for each order rather than reusing one.
    /// </summary>
    public class AMC
    {
        private RTA objRTA;
        /// <summary>
        /// Scheme lookup built from the transaction; the validators use its RTACode, Status,
        /// IsNRIAllowed and IsPostCutOffTime, and it also performs ValidateTransaction,
        /// ValidateInstallmentTransaction and SaveTransaction.
        /// </summary>
        private Scheme objScheme;
        /// <summary>
        /// Folio lookup for the order's user, group, exchange, scheme and AMC. Validation reads it
        /// for folio, mandate, gateway and holding state, the EUIN setup reads its EUINList, and it
        /// is passed to Scheme.SaveTransaction.
        /// </summary>
        private FolioDetails objFolioDetails;
        private string strAMCCode;
        /// <summary>
        /// Broker settings for the AMC; ValidAMC gates most of the validation, and BrokerCode and
        /// IsNRIAllowed feed the NSE and BSE rules in ValidateOrder.
        /// </summary>
        private AMCBrokerDetails objAMCBrokerDetails;
        /// <summary>
        /// When objTransactionDetails is null nothing is built and every field stays null; the
        /// instance methods expect these fields to be set. Order matters: Scheme comes first
        /// because FolioDetails is given objScheme.SchemeCode, and FolioDetails must exist before
        /// the two setters run, because both read it.
        /// </summary>
        public AMC(TransactionDetails objTransactionDetails, string strMFConnectionString)
        {
            if (objTransactionDetails != null)
            {
                objScheme = new Scheme(objTransactionDetails, strMFConnectionString,objTransactionDetails.XPlazaGroupId);
                objAMCBrokerDetails = new AMCBrokerDetails(strMFConnectionString, objTransactionDetails.AMCCode, objTransactionDetails.XPlazaGroupId);
                // The scheme code is taken from the Scheme lookup, not from the transaction, so
                // the folio is matched against the scheme that Scheme resolved.
                objFolioDetails = new FolioDetails(objTransactionDetails.UserId, objTransactionDetails.GroupId,objTransactionDetails.ExchangeCode, objScheme.SchemeCode,objTransactionDetails.AMCCode, objTransactionDetails.TransactionType, objTransactionDetails.TransactionSeqNo,
                    objTransactionDetails.TransactionMode, objTransactionDetails.FolioNo, objTransactionDetails.AllocationMode, strMFConnectionString,objTransactionDetails);
                // PurchaseType is overwritten here whatever the caller sent. ValidateOrder later
                // reads it for the folio rule, and the installment path passes it to
                // ValidateUserMFDetails.
                SetPurchaseTypeForTransaction(objTransactionDetails);
                // EUINDeclaration and EUINCode are settled here, before ValidateOrder checks them
                // and before the mode "S" messages read IsUserDefinedEUIN and EUINDeclaration.
                SetEUINCodeForNOFrontendOption(objTransactionDetails);
            }
        }

        public string AMCCode
        {
            get
            {
                return strAMCCode;
            }
            set
            {
                strAMCCode = value;
            }
        }

        /// <summary>
        /// Any Scheme assigned through this setter is the one used afterwards by the validators and
        /// by SaveTransaction, since they all read objScheme.
        /// </summary>
        public Scheme Scheme
        {
            get
            {
                return objScheme;
            }
            set
            {
                objScheme = value;
            }
        }

        public FolioDetails FolioDetails
        {
            get
            {
                return objFolioDetails;
            }
            set
            {
                objFolioDetails = value;
            }
        }

        public AMCBrokerDetails AMCBrokerDetails
        {
            get
            {
                return objAMCBrokerDetails;
            }
            set
            {
                objAMCBrokerDetails = value;
            }
        }

        public RTA RTA
        {
            get
            {
                return objRTA;
            }
            set
            {
                objRTA = value;
            }
        }

        /// <summary>
        /// TransactionMode is a string holding the numeric value of a TxnType member, so each mode
        /// test converts the enum member to Int16 and then to its decimal text before comparing.
        /// bXPlazaEnabled is not read here; it is only passed on to Scheme.SaveTransaction.
        /// </summary>
        public LORVETRO.GenericBL.GenericResponse SubmitTransaction(TransactionDetails objTransactionDetails, UserBL.User objUserDetails, bool bXPlazaEnabled)
        {
            LORVETRO.GenericBL.GenericResponse objGenericResponse;
            if (objTransactionDetails.TransactionMode == Convert.ToInt16(TxnType.TMODE_INSTALLMENT).ToString())
            {
                objGenericResponse = ValidateAndSaveInstallmentTransaction(objTransactionDetails, objUserDetails,bXPlazaEnabled);
            }
            else
            {
                objGenericResponse = ValidateAndSaveTransaction(objTransactionDetails, objUserDetails,bXPlazaEnabled);
            }
            return objGenericResponse;
        }

        /// <summary>
        /// Checks run in a fixed order and do not stop at the first failure. ResponseStatus is only
        /// ever moved to false, and each failing check appends its message, so the caller receives
        /// every problem at once. Modify and cancel requests first get stored-order checks. All
        /// requests then get the user, AMC and order checks. Non-TRIGGER orders are then validated
        /// by the scheme: mode "S" collects advisory messages, and mode "C" saves and forwards.
        /// TRIGGER orders are validated and then stored through MFManager.InsertTriggerOrder.
        /// </summary>
        private LORVETRO.GenericBL.GenericResponse ValidateAndSaveTransaction(TransactionDetails objTransactionDetails, UserBL.User objUserDetails,bool bXPlazaEnabled)
        {
            LORVETRO.GenericBL.GenericResponse objGenericResponse = new LORVETRO.GenericBL.GenericResponse(), objTmp;
            if (objTransactionDetails.TransactionMode == Convert.ToInt16(TxnType.TMODE_MOD).ToString() || objTransactionDetails.TransactionMode == Convert.ToInt16(TxnType.TMODE_CANCEL).ToString())
            {
                // The saved order is reloaded by TransactionSeqNo and TransactionType, so the
                // request can be compared with what was actually stored.
                TransactionDetails objOldTransactionDetails = new TransactionDetails(objTransactionDetails.TransactionSeqNo, objTransactionDetails.TransactionType, objUserDetails.UserInfo.MFConString);
                // The stored amount and units are copied onto the request before any status check.
                // They are therefore set even when a later check rejects the request, and they are
                // set for TRIGGER orders too.
                objTransactionDetails.OldAmount = objOldTransactionDetails.Amount;
                objTransactionDetails.OldUnits = objOldTransactionDetails.Units;
                objTransactionDetails.LastUpdateTime = "0";
                // TRIGGER orders skip every stored-order status rule below. For them only the
                // reload and the copying of amounts, units and LastUpdateTime apply.
                if (objTransactionDetails.OrderType != "TRIGGER")
                {
                    if (objTransactionDetails.TransactionMode == Convert.ToInt16(TxnType.TMODE_MOD).ToString())
                    {
                        // The detailed modify rules apply only to BSE orders when
                        // MF_BSE_STARMF_ONLINE_MODE is "ON" and the stored order's OrderChannel is
                        // 1. Every other modify goes to the else branch further down, which
                        // accepts only a stored OrderStatus of 1.
                        if (objTransactionDetails.ExchangeCode == (int)ExchangeType.BSE && LORVETRO.GenericBL.MFConfigManager.MF_BSE_STARMF_ONLINE_MODE == "ON" && objOldTransactionDetails.OrderChannel == 1)
                        {
                            // Stored SIP, SWP, TO and STP orders cannot be modified at all. The
                            // remaining checks still run, so one request may collect several
                            // messages.
                            if (objOldTransactionDetails.TransactionType == "SIP" || objOldTransactionDetails.TransactionType == "SWP" || objOldTransactionDetails.TransactionType == "TO" || objOldTransactionDetails.TransactionType == "STP")
                            {
                                objGenericResponse.ResponseStatus = false;
                                objGenericResponse.Messages.Add("Modification Not Allowed in " + objOldTransactionDetails.TransactionType);
                            }
                            // A purchase or redemption request must keep the stored order's type;
                            // changing P to R, or R to P, is refused.
                            if (objTransactionDetails.TransactionType == "P" || objTransactionDetails.TransactionType == "R")
                            {
                                if (objOldTransactionDetails.TransactionType != objTransactionDetails.TransactionType)
                                {
                                    objGenericResponse.ResponseStatus = false;
                                    objGenericResponse.Messages.Add("Order Type MisMatch in Modification Request");
                                }
                            }
                            if (objTransactionDetails.TransactionType == "P")
                            {
                                // For a purchase, the request's BSEUCCMode must match the stored
                                // status: status 2 goes with mode "0" and status 10 with mode "1".
                                // For example, stored status 10 with request mode "0" is rejected.
                                if ((objOldTransactionDetails.OrderStatus == 2 && objTransactionDetails.BSEUCCMode != "0")
                                || (objOldTransactionDetails.OrderStatus == 10 && objTransactionDetails.BSEUCCMode != "1"))
                                {
                                    objGenericResponse.ResponseStatus = false;
                                    objGenericResponse.Messages.Add("Modification Rejected as Order State has been Changed");
                                }
                            }
                            // On this path a modify also needs a connected exchange gateway,
                            // whatever the order type.
                            if (!objFolioDetails.IsExchGatewayConnected)
                            {
                                objGenericResponse.ResponseStatus = false;
                                objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF257"));
                            }
                            if (objTransactionDetails.TransactionType == "P" || objOldTransactionDetails.TransactionType == "R")
                            {
                                if (objOldTransactionDetails.ExchOrderNo != objTransactionDetails.ExchOrderNo)
                                {
                                    objGenericResponse.ResponseStatus = false;
                                    objGenericResponse.Messages.Add("Invalid Exchange Order Number Provided");
                                }
                            }
                            // Only stored statuses 2 and 10 can be modified. When the status is
                            // one of these, it is copied onto the request so that the save carries
                            // the same status.
                            if (objOldTransactionDetails.OrderStatus != 2 && objOldTransactionDetails.OrderStatus != 10)
                            {
                                objGenericResponse.ResponseStatus = false;
                                objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF12"));
                            }
                            else
                            {
                                objTransactionDetails.OrderStatus = objOldTransactionDetails.OrderStatus;
                            }
                            // An order dated on an earlier day can be modified only if it was
                            // flagged PostCutOffOrder. An empty ExchOrderDate skips this check,
                            // and a date string that Convert.ToDateTime cannot parse throws, with
                            // no handler in this method.
                            if (!string.IsNullOrEmpty(objOldTransactionDetails.ExchOrderDate))
                            {
                                if (Convert.ToDateTime(objOldTransactionDetails.ExchOrderDate).Date != DateTime.Now.Date && !objOldTransactionDetails.PostCutOffOrder)
                                {
                                    objGenericResponse.ResponseStatus = false;
                                    objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF247"));
                                }
                            }
                            if (!string.IsNullOrWhiteSpace(objOldTransactionDetails.BSEUCCMode))
                            {
                                // The stored BSEUCCMode is text while the request carries "0" or
                                // "1". "MFI" maps to "0" and every other non-blank value maps to
                                // "1" before the comparison. For example, stored "MFD" with
                                // request "0" is a mismatch.
                                var strOldOrderBSEUCCMode = objOldTransactionDetails.BSEUCCMode == "MFI" ? "0" : "1";
                                if (strOldOrderBSEUCCMode != objTransactionDetails.BSEUCCMode)
                                {
                                    objGenericResponse.ResponseStatus = false;
                                    objGenericResponse.Messages.Add("BSE UCC Mode MisMatch in Modification Request");
                                }
                            }
                        }
                        else if (objOldTransactionDetails.OrderStatus != 1)
                        {
                            // Outside the BSE online path, a modify is accepted only while the
                            // stored OrderStatus is 1.
                            objGenericResponse.ResponseStatus = false;
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF12"));
                        }
                    }
                    else if (objTransactionDetails.TransactionMode == Convert.ToInt16(TxnType.TMODE_CANCEL).ToString())
                    {
                        // Cancellation on the BSE online path uses its own status rules for each
                        // stored type. bOrderStatusValid records whether those rules passed, so
                        // the stored status, and for SO or Switch the BaseTransactionSeqNo, are
                        // copied onto the request only in that case.
                        if (objTransactionDetails.ExchangeCode == (int)ExchangeType.BSE && LORVETRO.GenericBL.MFConfigManager.MF_BSE_STARMF_ONLINE_MODE == "ON" && objOldTransactionDetails.OrderChannel == 1)
                        {
                            bool bOrderStatusValid = true;
                            if (objOldTransactionDetails.TransactionType == "SIP" || objOldTransactionDetails.TransactionType == "SWP")
                            {
                                // Stored SIP and SWP orders can be cancelled in status 2, 10 or 3,
                                // and stored P and R orders only in status 2 or 10. Stored types
                                // outside these four leave bOrderStatusValid true without a status
                                // check.
                                if (objOldTransactionDetails.OrderStatus != 2 && objOldTransactionDetails.OrderStatus != 10 && objOldTransactionDetails.OrderStatus != 3)
                                {
                                    objGenericResponse.ResponseStatus = false;
                                    objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF11"));
                                    bOrderStatusValid = false;
                                }
                            }
                            if (objOldTransactionDetails.TransactionType == "P" || objOldTransactionDetails.TransactionType == "R")
                            {
                                if (objOldTransactionDetails.OrderStatus != 2 && objOldTransactionDetails.OrderStatus != 10)
                                {
                                    objGenericResponse.ResponseStatus = false;
                                    objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF11"));
                                    bOrderStatusValid = false;
                                }
                            }
                            if (bOrderStatusValid)
                            {
                                objTransactionDetails.OrderStatus = objOldTransactionDetails.OrderStatus;
                                // For stored SO and Switch orders the cancel request takes over
                                // the stored BaseTransactionSeqNo, so it refers to the same base
                                // sequence number as the saved order.
                                if (objOldTransactionDetails.TransactionType == "SO" || objOldTransactionDetails.TransactionType == "Switch")
                                {
                                    objTransactionDetails.BaseTransactionSeqNo = objOldTransactionDetails.BaseTransactionSeqNo;
                                }
                            }
                            if (objTransactionDetails.TransactionType == "P" || objTransactionDetails.TransactionType == "R")
                            {
                                if (objOldTransactionDetails.TransactionType != objTransactionDetails.TransactionType)
                                {
                                    objGenericResponse.ResponseStatus = false;
                                    objGenericResponse.Messages.Add("Order Type MisMatch in Modification Request");
                                }
                            }
                            if ((objTransactionDetails.TransactionType == "P" && ((objOldTransactionDetails.OrderStatus == 2 && objTransactionDetails.BSEUCCMode != "0")
                            || (objOldTransactionDetails.OrderStatus == 10 && objTransactionDetails.BSEUCCMode != "1")))
                            || (objTransactionDetails.TransactionType == Constants.MFConstants.TX_SIP && objOldTransactionDetails.OrderStatus == 3 && objTransactionDetails.BSEUCCMode != "0" && (objOldTransactionDetails.OrderStatus == 10 || objOldTransactionDetails.OrderStatus == 3) && objTransactionDetails.BSEUCCMode != "1"))
                            {
                                objGenericResponse.ResponseStatus = false;
                                objGenericResponse.Messages.Add("Cancellation Rejected as Order State has been Changed");
                            }

                            if (!string.IsNullOrEmpty(objOldTransactionDetails.ExchOrderDate))
                            {
                                var oldOrderDate = Convert.ToDateTime(objOldTransactionDetails.ExchOrderDate);
                                // For stored SIP, SWP and TO orders a same-day order date is not
                                // an error. It sets CancelSIPOrderToday instead, and an earlier
                                // date is accepted. Other types follow the modify rule: an order
                                // from an earlier day needs PostCutOffOrder.
                                if (objOldTransactionDetails.TransactionType == "SIP" || objOldTransactionDetails.TransactionType == "SWP" || objOldTransactionDetails.TransactionType == "TO")
                                {
                                    if (oldOrderDate.Date == DateTime.Now.Date)
                                    {
                                        objTransactionDetails.CancelSIPOrderToday = true;
                                    }
                                }
                                else
                                {
                                    if (oldOrderDate.Date != DateTime.Now.Date && !objOldTransactionDetails.PostCutOffOrder)
                                    {
                                        objGenericResponse.ResponseStatus = false;
                                        objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF247"));
                                    }
                                }
                            }
                            if (objTransactionDetails.TransactionType == "SIP" || objOldTransactionDetails.TransactionType == "SWP" || objOldTransactionDetails.TransactionType == "TO")
                            {
                                if (objTransactionDetails.SIPRegNo != objOldTransactionDetails.SIPRegNo)
                                {
                                    objGenericResponse.ResponseStatus = false;
                                    objGenericResponse.Messages.Add("Invalid SIP Registration Number Provided");
                                }
                                objTransactionDetails.StartingDate = objOldTransactionDetails.StartingDate;
                            }
                            else if (objTransactionDetails.TransactionType == "P" || objOldTransactionDetails.TransactionType == "R")
                            {
                                if (objOldTransactionDetails.ExchOrderNo != objTransactionDetails.ExchOrderNo)
                                {
                                    objGenericResponse.ResponseStatus = false;
                                    objGenericResponse.Messages.Add("Invalid Exchange Order Number Provided");
                                }
                            }
                            // This is the same MFI to "0" and other to "1" mapping as in modify,
                            // with a message specific to cancellation.
                            if (!string.IsNullOrWhiteSpace(objOldTransactionDetails.BSEUCCMode))
                            {
                                var strOldOrderBSEUCCMode = objOldTransactionDetails.BSEUCCMode == "MFI" ? "0" : "1";
                                if (strOldOrderBSEUCCMode != objTransactionDetails.BSEUCCMode)
                                {
                                    objGenericResponse.ResponseStatus = false;
                                    objGenericResponse.Messages.Add("BSE UCC Mode MisMatch in Cancellation Request");
                                }
                            }
                        }
                        else if (objOldTransactionDetails.OrderStatus != 1)
                        {
                            objGenericResponse.ResponseStatus = false;
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF12"));
                        }
                    }
                }
            }
            // The user-level check runs for every mode, TRIGGER orders included, and its messages
            // are merged without stopping the flow. TransactionType is passed in the slot where
            // the installment path passes PurchaseType.
            objTmp = objUserDetails.ValidateUserMFDetails(objTransactionDetails.ExchangeCode, objTransactionDetails.BankAccountNo, objTransactionDetails.BankId,
                                                        objTransactionDetails.AllocationMode, objTransactionDetails.FolioNo, objScheme.RTACode, objTransactionDetails.TransactionType, objTransactionDetails.InstallmentId,
                                                        objTransactionDetails.IsRTADirectTransferModePurAndSIP, objTransactionDetails.AdminWAUserId);
            if (!objTmp.ResponseStatus)
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.AddMessages(objTmp.Messages);
            }
            // An invalid AMC skips ValidateOrder and everything after it. Nothing is then
            // validated by the scheme, saved or forwarded, and the response carries only the
            // earlier messages plus this one.
            if (!objAMCBrokerDetails.ValidAMC)
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF149"));
            }
            else
            {
                // ValidateOrder tests ValidAMC again, and on this path that test has already
                // passed. If ValidateOrder fails, the scheme validation, the advisory messages and
                // the save are all skipped.
                objTmp = ValidateOrder(objTransactionDetails, objUserDetails);
                if (!objTmp.ResponseStatus)
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.AddMessages(objTmp.Messages);
                }
                else if (objTransactionDetails.OrderType != "TRIGGER")
                {
                    // When MF_HOLDING_VALIDATION is "ON", the folio's HoldingUnits go to the
                    // scheme's validation; otherwise the overload without holdings is used. The
                    // scheme's messages are always appended, even on success, and its status is
                    // copied only when it is false, so an earlier failure is never cleared.
                    LORVETRO.GenericBL.GenericResponse holdingValidated = new LORVETRO.GenericBL.GenericResponse();
                    if (LORVETRO.GenericBL.MFConfigManager.MF_HOLDING_VALIDATION == "ON")
                    {
                        holdingValidated = objScheme.ValidateTransaction(objTransactionDetails, objFolioDetails.HoldingUnits, objUserDetails.UserInfo.MFConString);
                    }
                    else
                    {
                        holdingValidated = objScheme.ValidateTransaction(objTransactionDetails, objUserDetails.UserInfo.MFConString);
                    }
                    
                    objGenericResponse.AddMessages(holdingValidated.Messages);
                    if (!holdingValidated.ResponseStatus)
                    {
                        objGenericResponse.ResponseStatus = holdingValidated.ResponseStatus; // Setting wrt because in Scheme ValidateTransaction we are having various validations and messages
                    }
                    // Mode "S" only collects messages for display and neither saves nor forwards.
                    // None of the messages added in this block changes ResponseStatus, the RMS
                    // alert included.
                    if (objGenericResponse.ResponseStatus && objTransactionDetails.OEUIMode == "S")
                    {
                        string strAlertMessage = string.Empty;
                        if (!objTransactionDetails.IsRTADirectTransferModePurAndSIP)
                        {
                            // The RMS alert is skipped for RTA direct-transfer purchases and SIPs.
                            // An empty or whitespace-only result adds nothing.
                            strAlertMessage = ValidateODINUserRMSMessage(objTransactionDetails, objUserDetails);
                            if (strAlertMessage.Trim().Length > 0)
                            {
                                objGenericResponse.Messages.Add(strAlertMessage);
                            }
                        }
                        
                        List<string> lstDisclaimers = objScheme.GetDisclaimerMessages(objTransactionDetails.TransactionType);
                        if (lstDisclaimers.Count > 0)
                            objGenericResponse.AddMessages(lstDisclaimers);
                        // A configurable message is added only when its text is not blank, so
                        // clearing a message's text turns it off without any code change.
                        if (LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF203").Trim().Length > 0)
                        {
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF203"));
                        }
                        if (objTransactionDetails.EUINDeclaration == "N" && LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF235").Trim().Length > 0)
                        {
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF235"));
                        }
                        if (objTransactionDetails.IsUserDefinedEUIN && LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF236").Trim().Length > 0)
                        {
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF236"));
                        }
                        // On BSE online, a post-cut-off order adds MF254 when
                        // MF_BSE_PARK_ORDERS_POST_CUTOFF is "ON", or otherwise MF253 when the
                        // gateway is down and MF_BSE_PARK_MF_ORDERS is "ON". Before cut-off only
                        // the MF253 case applies.
                        if (objTransactionDetails.ExchangeCode == (int)ExchangeType.BSE && LORVETRO.GenericBL.MFConfigManager.MF_BSE_STARMF_ONLINE_MODE == "ON")
                        {
                            if (objScheme.IsPostCutOffTime)
                            {
                                if (LORVETRO.GenericBL.MFConfigManager.MF_BSE_PARK_ORDERS_POST_CUTOFF == "ON")
                                    objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF254"));
                                else if (!objFolioDetails.IsExchGatewayConnected && LORVETRO.GenericBL.MFConfigManager.MF_BSE_PARK_MF_ORDERS == "ON")
                                    objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF253"));
                            }
                            else if (!objFolioDetails.IsExchGatewayConnected && LORVETRO.GenericBL.MFConfigManager.MF_BSE_PARK_MF_ORDERS == "ON")
                                objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF253"));
                        }
                        // Exactly one closing message ends the mode "S" list: MF245 for RTA
                        // direct-transfer purchases and SIPs, and MF201 for everything else.
                        if (objTransactionDetails.IsRTADirectTransferModePurAndSIP)
                        {
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF245"));
                        }
                        else
                        {
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF201"));
                        }
                    }
                    // PostCutOffOrder is set in every mode before the save, so both the save and
                    // the forwarding choice below see it. Nothing in this path sets it back to
                    // false.
                    if (objScheme.IsPostCutOffTime)
                    {
                        objTransactionDetails.PostCutOffOrder = true;
                    }
                    // Mode "C" saves only when every earlier check has passed. A failed save sets
                    // the status to false, appends the save's messages and forwards nothing.
                    if (objGenericResponse.ResponseStatus && objTransactionDetails.OEUIMode == "C")
                    {
                        LORVETRO.GenericBL.GenericResponse objSaveResponse = objScheme.SaveTransaction(objTransactionDetails, objFolioDetails, objUserDetails, bXPlazaEnabled);

                        string strMsgCodeValue = string.Empty;

                        if (objSaveResponse.ResponseStatus)
                        {
                            // The success text is MF145 for a modify and MF46 for any other mode.
                            // It is appended only after a successful save, following the scheme
                            // validation messages.
                            if (objTransactionDetails.TransactionMode == Convert.ToInt16(TxnType.TMODE_MOD).ToString())
                                strMsgCodeValue = LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF145");
                            else
                                strMsgCodeValue = LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF46");
                            if (objTransactionDetails.OrderType == "TRIGGER")
                                strMsgCodeValue = LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF230");

                            // For BSE online, the order is forwarded here only when it is
                            // post-cut-off. When the gateway is connected before cut-off, the order
                            // is written on the request queue of its UCC mode, its polling
                            // reference kept with it. Other exchanges always forward after a
                            // successful save.
                            if (objTransactionDetails.ExchangeCode == (int)ExchangeType.BSE && LORVETRO.GenericBL.MFConfigManager.MF_BSE_STARMF_ONLINE_MODE == "ON")
                            {
                                // A connected gateway before cut-off sends the order to the queue.
                                // A post-cut-off order goes to SendNewAndModOrdMsgToeBuzz whatever
                                // the gateway state. A disconnected gateway before cut-off leaves
                                // the order saved with neither call made.
                                if (objFolioDetails.IsExchGatewayConnected && !objTransactionDetails.PostCutOffOrder)
                                {
                                    string strQueueMFD = string.Empty;

                                    // The queue is chosen by comparing BSEUCCMode with the text
                                    // "MFI": a match uses MF_BSE_ORDER_REQUEST_QUEUE and any other
                                    // value uses MF_BSE_ORDER_REQUEST_QUEUE_MFD.
                                    if (objTransactionDetails.BSEUCCMode == "MFI")
                                        strQueueMFD = LORVETRO.GenericBL.MFConfigManager.MF_BSE_ORDER_REQUEST_QUEUE;
                                    else
                                        strQueueMFD = LORVETRO.GenericBL.MFConfigManager.MF_BSE_ORDER_REQUEST_QUEUE_MFD;
                                    // The polling reference is returned through the out parameter
                                    // and set on the transaction object after SaveTransaction has
                                    // already returned.
                                    MFManager.WriteOrderRequestToQueue(objTransactionDetails, objTransactionDetails.TransactionMode, strQueueMFD, out string strTransPollingRefNo);
                                    objTransactionDetails.TransPollingRefNo = strTransPollingRefNo;
                                }
                                else if (objTransactionDetails.PostCutOffOrder)
                                    MFManager.SendNewAndModOrdMsgToeBuzz(objTransactionDetails);
                            }
                            else
                            {
                                MFManager.SendNewAndModOrdMsgToeBuzz(objTransactionDetails);
                            }
                        }
                        if (!objSaveResponse.ResponseStatus)
                        {
                            objGenericResponse.ResponseStatus = false;
                            objGenericResponse.AddMessages(objSaveResponse.Messages);
                        }
                        else
                            objGenericResponse.Messages.Add(strMsgCodeValue);
                    }
                }
                else
                {
                    // For TRIGGER orders this call only validates. Holding units are never passed,
                    // and the order is stored later through InsertTriggerOrder rather than
                    // SaveTransaction.
                    LORVETRO.GenericBL.GenericResponse objSaveResponse = new LORVETRO.GenericBL.GenericResponse();
                    objSaveResponse = objScheme.ValidateTransaction(objTransactionDetails, objUserDetails.UserInfo.MFConString);
                    objGenericResponse.AddMessages(objSaveResponse.Messages);
                    if (!objSaveResponse.ResponseStatus)
                    {
                        objGenericResponse.ResponseStatus = objSaveResponse.ResponseStatus; // Setting wrt because in Scheme ValidateTransaction we are having various validations and messages
                    }
                    if (objGenericResponse.ResponseStatus && objTransactionDetails.OEUIMode == "S")
                    {
                        objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF201"));
                        if (objTransactionDetails.TriggerType == "INDEX")
                        {
                            
                            // For INDEX triggers, the "XX" placeholder in MF214 is replaced with
                            // TriggerTime from the first row of the first table of the schedule
                            // lookup. If the lookup fails, "XX" is replaced with an empty string.
                            // For example, TriggerTime "15:00" turns "... XX ..." into "... 15:00
                            // ...".
                            objTmp = MFManager.GetTriggerScheduleTime(objUserDetails.UserInfo.MFConString, "Place Trigger Order");
                            string triggerTime = "";
                            if (objTmp.ResponseStatus)
                                triggerTime = objTmp.ResponseDataset.Tables[0].Rows[0]["TriggerTime"].ToString();

                            string strMsg = LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF214");

                            strMsg = strMsg.Replace("XX", triggerTime);

                            objGenericResponse.Messages.Add(strMsg);
                            string strMsg1 = LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF215");
                            objGenericResponse.Messages.Add(strMsg1);
                        }
                    }
                    // Any TransactionMode other than modify is sent as "ADD" and modify is sent as
                    // "EDIT", together with the current TransactionSeqNo. The return value of
                    // InsertTriggerOrder is not read, so MF230 is added whenever this block runs.
                    if (objGenericResponse.ResponseStatus && objTransactionDetails.OEUIMode == "C")
                    {
                        string orderType = "";
                        if (objTransactionDetails.TransactionMode != Convert.ToInt16(TxnType.TMODE_MOD).ToString())
                            orderType = "ADD";
                        else
                            orderType = "EDIT";
                        MFManager.InsertTriggerOrder(objUserDetails.UserInfo.MFConString, objTransactionDetails.GroupId.ToString(), objTransactionDetails.UserId, objTransactionDetails.SchemeCode,
                                                    objTransactionDetails.TransactionType, objTransactionDetails.ExchangeCode, objTransactionDetails.AllocationMode, objTransactionDetails.FolioNo, objTransactionDetails.PurchaseType,
                                                    objTransactionDetails.TriggerType, objTransactionDetails.NAVIndex, objTransactionDetails.CloseAccount, objTransactionDetails.Amount,objTransactionDetails.Units, objTransactionDetails.IndexToken,
                                                    objTransactionDetails.ExchCode, objTransactionDetails.AdminWAUserId.ToString(), objTransactionDetails.Remarks.ToString(), orderType,
                                                    objTransactionDetails.TransactionSeqNo, objTransactionDetails.AutoFundAllocation);
                        objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF230"));
                    }
                }
            }
            return objGenericResponse;
        }

        /// <summary>
        /// Returns the first message of a failed fund check, or an empty string. The check runs
        /// only for purchases and for SIPs that are not the initial order, only for ODIN users, and
        /// only when GetAutoAllocationDefault with PG_CONN_STRING and 8 does not return -1. A
        /// failed check that carries no messages also returns empty text.
        /// </summary>
        private string ValidateODINUserRMSMessage(TransactionDetails objTransactionDetails, UserBL.User objUserDetails)
        {
            string ResponseMessage = string.Empty;
            if (objTransactionDetails.TransactionType == Constants.MFConstants.TX_PURCHASE || (objTransactionDetails.TransactionType == Constants.MFConstants.TX_SIP && !objTransactionDetails.SIPInitialOrder))
            {
                if (objUserDetails.OdinUser && (MFManager.GetAutoAllocationDefault(LORVETRO.GenericBL.GenericConfigManager.PG_CONN_STRING, 8) != -1))
                {
                    LORVETRO.GenericBL.GenericResponse rmsValidationResponse = MFManager.ValidateFund(objTransactionDetails, objUserDetails);
                    if (!rmsValidationResponse.ResponseStatus)
                    {
                        if (rmsValidationResponse.Messages.Count > 0)
                        {
                            ResponseMessage = rmsValidationResponse.Messages[0];
                        }                        
                    }
                }
            }
            return ResponseMessage;
        }

        /// <summary>
        /// This runs the same chain as the normal path but without the modify and cancel checks and
        /// without any OEUIMode split. When everything passes, the order is saved at once, with no
        /// advisory message, no success message and no exchange forwarding from this method. The
        /// installment validation always receives the folio HoldingUnits, whatever
        /// MF_HOLDING_VALIDATION says, and it receives the whole user object.
        /// </summary>
        private LORVETRO.GenericBL.GenericResponse ValidateAndSaveInstallmentTransaction(TransactionDetails objTransactionDetails, UserBL.User objUserDetails,bool bXPlazaEnabled)
        {
            LORVETRO.GenericBL.GenericResponse objGenericResponse = new LORVETRO.GenericBL.GenericResponse(), objTmp;
            // PurchaseType is passed in the slot where the normal path passes TransactionType; it
            // was set by SetPurchaseTypeForTransaction in the constructor.
            objTmp = objUserDetails.ValidateUserMFDetails(objTransactionDetails.ExchangeCode, objTransactionDetails.BankAccountNo, objTransactionDetails.BankId,
                                                         objTransactionDetails.AllocationMode, objTransactionDetails.FolioNo, objScheme.RTACode, objTransactionDetails.PurchaseType, objTransactionDetails.InstallmentId,
                                                         objTransactionDetails.IsRTADirectTransferModePurAndSIP, objTransactionDetails.AdminWAUserId);
            if (!objTmp.ResponseStatus)
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.AddMessages(objTmp.Messages);
            }
            if (!objAMCBrokerDetails.ValidAMC)
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF149"));
            }
            else
            {
                objTmp = ValidateOrder(objTransactionDetails, objUserDetails);
                if (!objTmp.ResponseStatus)
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.AddMessages(objTmp.Messages);
                }
                else
                {
                    LORVETRO.GenericBL.GenericResponse objSaveResponse = new LORVETRO.GenericBL.GenericResponse();
                    objSaveResponse = (objScheme.ValidateInstallmentTransaction(objTransactionDetails, objFolioDetails.HoldingUnits,objUserDetails));
                    objGenericResponse.AddMessages(objSaveResponse.Messages);
                    if (!objSaveResponse.ResponseStatus)
                    {
                        objGenericResponse.ResponseStatus = objSaveResponse.ResponseStatus; // Setting wrt because in Scheme ValidateTransaction we are having various validations and messages
                    }
                }
            }
            // The save depends only on the accumulated status. A failed user check or an invalid
            // AMC therefore also blocks it, even though those checks sit outside the else branch
            // above.
            if (objGenericResponse.ResponseStatus)
            {
                LORVETRO.GenericBL.GenericResponse objSaveResponse = objScheme.SaveTransaction(objTransactionDetails, objFolioDetails, objUserDetails, bXPlazaEnabled);
                if (!objSaveResponse.ResponseStatus)
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.AddMessages(objSaveResponse.Messages);
                }
            }
            return objGenericResponse;
        }

        /// <summary>
        /// Collects order-level rule failures without returning early, so one order can receive
        /// several messages. It relies on state prepared in the constructor: PurchaseType, the EUIN
        /// fields, and the folio, broker and scheme lookups. Its own ValidAMC test repeats the one
        /// its callers make before calling it.
        /// </summary>
        private LORVETRO.GenericBL.GenericResponse ValidateOrder(TransactionDetails objTransactionDetails, UserBL.User objUserDetails)
        {
            LORVETRO.GenericBL.GenericResponse objGenericResponse = new LORVETRO.GenericBL.GenericResponse();
            string strOEPanelChoice = LORVETRO.GenericBL.MFConfigManager.MF_OEPANEL_CHOICE;
            // In allocation mode "P", purchases and SIPs need a folio number only for PurchaseType
            // "A", while every other type always needs one. For those other types,
            // MF_OEPANEL_CHOICE decides whether MF147 or MF204 is shown. FolioNo is read with
            // Length, so it must not be null.
            if (objTransactionDetails.AllocationMode == "P")
            {
                if (objTransactionDetails.TransactionType == "P" || objTransactionDetails.TransactionType == "SIP")//As SIP Purchase amount will be deducted from FOLIO fund folio number is mandatory
                {
                    if (objTransactionDetails.FolioNo.Length == 0 && objTransactionDetails.PurchaseType == "A")
                    {
                        objGenericResponse.ResponseStatus = false;
                        objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF147"));
                    }
                }
                else
                {
                    if (objTransactionDetails.FolioNo.Length == 0)
                    {
                        if (strOEPanelChoice == "Panel1")
                        {
                            objGenericResponse.ResponseStatus = false;
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF147"));
                        }
                        else
                        {
                            objGenericResponse.ResponseStatus = false;
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF204"));
                        }
                    }
                }
                if (objTransactionDetails.ExchangeCode == (int)ExchangeType.NSE && objTransactionDetails.AllocationMode == "D")
                {
                    objGenericResponse.ResponseStatus = false;
                    objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF161"));
                }
            }
            if (!objAMCBrokerDetails.ValidAMC)
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF149"));
            }
            else
            {
                // NSE rules: an NRI user needs NRI permission at broker level, and at scheme level
                // when objScheme.Status is true. A broker code must be present, and KYC must be
                // complete.
                if (objTransactionDetails.ExchangeCode == (int)ExchangeType.NSE)
                {
                    if (objUserDetails.IsNRI)
                    {
                        if (!objAMCBrokerDetails.IsNRIAllowed)
                        {
                            objGenericResponse.ResponseStatus = false;
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF172"));
                        }
                        else if (objScheme.Status && !objScheme.IsNRIAllowed)//Added this check becoz if we not providing scheed code in order then as dataset is null this condition is throwing exception
                        {
                            objGenericResponse.ResponseStatus = false;
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF173"));
                        }
                    }
                    if (string.IsNullOrEmpty(objAMCBrokerDetails.BrokerCode))
                    {
                        objGenericResponse.ResponseStatus = false;
                        objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF13"));
                    }
                    // When the folio is mandatory and none was given, any mode other than modify
                    // is blocked if FolioList is not empty (MF162). Failing that, it is blocked if
                    // ExistingOrderCount is above zero (MF156).
                    if (objFolioDetails.MandatoryFolio && objTransactionDetails.FolioNo.Length == 0)
                    {
                        if (objTransactionDetails.TransactionMode != Convert.ToInt16(TxnType.TMODE_MOD).ToString())
                        {
                            if (objFolioDetails.FolioList.Count > 0)
                            {
                                objGenericResponse.ResponseStatus = false;
                                objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF162"));
                            }
                            else if (objFolioDetails.ExistingOrderCount > 0)
                            {
                                objGenericResponse.ResponseStatus = false;
                                objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF156"));
                            }
                        }
                    }
                    if (!objUserDetails.IsKYCCompleted)
                    {
                        objGenericResponse.ResponseStatus = false;
                        objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF146"));
                    }
                }
                // BSE repeats the NRI rules. The next checks apply only when
                // MF_BSE_STARMF_ONLINE_MODE is "ON".
                if (objTransactionDetails.ExchangeCode == (int)ExchangeType.BSE)
                {
                    if (objUserDetails.IsNRI)
                    {
                        if (!objAMCBrokerDetails.IsNRIAllowed)
                        {
                            objGenericResponse.ResponseStatus = false;
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF172"));
                        }
                        else if (objScheme.Status && !objScheme.IsNRIAllowed)//Added this check becoz if we not providing scheed code in order then as dataset is null this condition is throwing exception
                        {
                            objGenericResponse.ResponseStatus = false;
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF173"));
                        }
                    }

                    if (LORVETRO.GenericBL.MFConfigManager.MF_BSE_STARMF_ONLINE_MODE == "ON")
                    {
                        // In allocation mode "P" the transaction type must pass
                        // MFCommonMethods.ValidateBSEPhysicalTransType.
                        if ((objTransactionDetails.AllocationMode == "P") 
                            && !MFCommonMethods.ValidateBSEPhysicalTransType(objTransactionDetails.TransactionType))
                        {
                            objGenericResponse.ResponseStatus = false;
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF249"));
                        }
                        // The request's BSEUCCMode is compared as text with the user's
                        // BSEUCCMode.ToString(), so both must use the same form. A mismatch is
                        // refused only for new orders.
                        if (objTransactionDetails.BSEUCCMode != objUserDetails.BSEUCCMode.ToString())
                        {
                            if (objTransactionDetails.TransactionMode == Convert.ToInt16(TxnType.TMODE_INSERT).ToString())//Throwing while modifying,Added condition to restrict
                            {
                                objGenericResponse.ResponseStatus = false;
                                objGenericResponse.Messages.Add("BSE UCC Mode should Either MFI or MFD");
                            }
                        }
                        // A SIP needs a valid mandate, but this is enforced only for new orders.
                        if (!objFolioDetails.IsValidMandate && objTransactionDetails.TransactionType == Constants.MFConstants.TX_SIP)
                        {
                            if (objTransactionDetails.TransactionMode == Convert.ToInt16(TxnType.TMODE_INSERT).ToString())//Throwing while modifying,Added condition to restrict
                            {
                                objGenericResponse.ResponseStatus = false;
                                objGenericResponse.Messages.Add("Mandate Id Provided is Invalid");
                            }
                        }
                    }                    
                }
                // Folio checks apply to every NSE order and to BSE orders in allocation mode "P",
                // and only when a folio number was given. The folio must belong to the AMC, and
                // for redemptions and additional purchases the scheme must also belong to the
                // folio whenever the scheme lookup succeeded.
                if ((objTransactionDetails.ExchangeCode == (int)ExchangeType.BSE && objTransactionDetails.AllocationMode == "P")
                    || objTransactionDetails.ExchangeCode == (int)ExchangeType.NSE)
                {
                    if (objTransactionDetails.FolioNo.Length != 0)
                    {
                        if (!objFolioDetails.ValidAMCFolio)
                        {
                            objGenericResponse.ResponseStatus = false;
                            objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF158"));
                        }
                        else if (objTransactionDetails.TransactionType == "R" || (objTransactionDetails.TransactionType == "P" && objTransactionDetails.PurchaseType == "A"))
                        {
                            if (objScheme.Status && !objFolioDetails.ValidSchemeFolio)
                            {
                                //Scheme/ISIN does not belong to folio no.
                                if (strOEPanelChoice == "Panel1")
                                {
                                    objGenericResponse.ResponseStatus = false;
                                    objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF159"));
                                }
                                else
                                {
                                    objGenericResponse.ResponseStatus = false;
                                    objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF205"));
                                }
                            }
                        }
                    }
                }
            }
            // An EUINDeclaration of "Y" needs a non-blank code. Otherwise, when MF_EUIN_OPTIONS is
            // "FE", any non-empty code must appear in the folio's EUINList for the same exchange,
            // except on cancel. For example, code "E1" on NSE with "E1" listed only for BSE is
            // rejected.
            if (objTransactionDetails.EUINDeclaration == "Y" && objTransactionDetails.EUINCode.Trim().Length == 0)
            {
                objGenericResponse.ResponseStatus = false;
                objGenericResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF237"));
            }
            else
            {
                if (objTransactionDetails.EUINCode.Length > 0 && LORVETRO.GenericBL.MFConfigManager.MF_EUIN_OPTIONS == "FE")
                {
                    if (objTransactionDetails.TransactionMode != Convert.ToInt16(TxnType.TMODE_CANCEL).ToString() &&
                            objFolioDetails.EUINList.Where(x => x.ExchangeCode == objTransactionDetails.ExchangeCode && x.EUIN == objTransactionDetails.EUINCode).FirstOrDefault() == null)
                    {
                        objGenericResponse.ResponseStatus = false;
                        objGenericResponse.Messages.Add("EUIN Code is not Mapped for User at AMC Level");
                    }
                }
            }
            return objGenericResponse;
        }

        /// <summary>
        /// Checks an upload's configured date format and one date value. Each problem is written to
        /// the upload error log and also returned as a false status. The format must equal the name
        /// of ConfigDateFormat.DDMMYYYY or ConfigDateFormat.MMDDYYYY exactly, and once it does,
        /// ResponseString carries the format back even if the date itself fails.
        /// </summary>
        public static LORVETRO.GenericBL.GenericResponse ValidateDateFormat(string strImportDateFormat, string strAMCCode, string strValueDate, string strErrorLogFileName)
        {
            LORVETRO.GenericBL.GenericResponse objGenericResponse = new LORVETRO.GenericBL.GenericResponse();
            // The builder holds a single message that starts with a line break, so each log write
            // appends one new line to the file.
            StringBuilder objErrLogFileName = new StringBuilder();

            if (strImportDateFormat.Length == 0)
            {
                objErrLogFileName.Append("\r\n" + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF217"));
                LORVETRO.GenericBL.ErrorLog.WriteUploadFileLog(strErrorLogFileName, objErrLogFileName.ToString());
                objGenericResponse.ResponseStatus = false;
            }
            else
            {
                objGenericResponse.ResponseString = strImportDateFormat;
                if (strImportDateFormat != ConfigDateFormat.DDMMYYYY.ToString() && strImportDateFormat != ConfigDateFormat.MMDDYYYY.ToString())
                {
                    objErrLogFileName.Append("\r\n" + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF218"));
                    LORVETRO.GenericBL.ErrorLog.WriteUploadFileLog(strErrorLogFileName, objErrLogFileName.ToString());
                    objGenericResponse.ResponseStatus = false;
                }
                else
                {
                    try
                    {
                        if (strImportDateFormat.ToUpper() == ConfigDateFormat.DDMMYYYY.ToString())
                        {
                            // A DDMMYYYY value first goes through MFCommonMethods.ConvertToNDate
                            // and is then parsed with an en-US culture; an MMDDYYYY value is
                            // parsed with the current culture. The parsed date is discarded,
                            // because only whether parsing throws matters.
                            System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-US", true);
                            strValueDate = MFCommonMethods.ConvertToNDate(strValueDate);
                            Convert.ToDateTime(strValueDate, provider);
                        }
                        else
                            Convert.ToDateTime(strValueDate);
                    }
                    catch (Exception)
                    {
                        // Any exception raised during conversion, including one from
                        // ConvertToNDate, is logged with WAMF448 and turned into a false status
                        // instead of being rethrown.
                        objErrLogFileName.Append("\r\n" + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("WAMF448"));
                        LORVETRO.GenericBL.ErrorLog.WriteUploadFileLog(strErrorLogFileName, objErrLogFileName.ToString());
                        objGenericResponse.ResponseStatus = false;
                    }
                }
            }
            return objGenericResponse;
        }

        /// <summary>
        /// Runs stp_MFGetMastersDetails with the TRANSFER_IN_AMC action value as its only argument
        /// and returns the dataset. Only a null dataset marks failure; a dataset with no rows still
        /// counts as success.
        /// </summary>
        public static LORVETRO.GenericBL.GenericResponse GetTransferInAMCList(string strMFConnectionString)
        {
            LORVETRO.GenericBL.GenericResponse objGenericResponse = new LORVETRO.GenericBL.GenericResponse();
            Database objMFDatabase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            objGenericResponse.ResponseDataset = objMFDatabase.ExecuteDataSet("stp_MFGetMastersDetails", (int)MastersAction.TRANSFER_IN_AMC);
            if (objGenericResponse.ResponseDataset == null)
            {
                objGenericResponse.ResponseStatus = false;
            }
            return objGenericResponse;
        }

        /// <summary>
        /// PurchaseType becomes "A" only for a purchase whose scheme already belongs to the folio,
        /// and every other case becomes "F". For example, a purchase into a scheme not yet in the
        /// folio gets "F", and a redemption always gets "F".
        /// </summary>
        private void SetPurchaseTypeForTransaction(TransactionDetails objTransactionDetails)
        {
            if (objTransactionDetails.TransactionType == "P" && objFolioDetails.ValidSchemeFolio)
            {
                objTransactionDetails.PurchaseType = "A";
            }
            else
            {
                objTransactionDetails.PurchaseType = "F";
            }
        }

        //NOFRONTENDOPTION --> sending default EUIN Code (specific to sending to Exchanges)
        private void SetEUINCodeForNOFrontendOption(TransactionDetails objTransactionDetails)
        {
            // EUIN values are kept only for BFSL and NSE orders other than redemptions and SWPs,
            // and for every BSE order; all other orders have both fields blanked. Within the kept
            // group only InstallmentId 1 is changed, so later installments keep the values they
            // arrived with.
            if (((objTransactionDetails.ExchangeCode == (int)ExchangeType.BFSL || objTransactionDetails.ExchangeCode == (int)ExchangeType.NSE) &&
                        objTransactionDetails.TransactionType != Constants.MFConstants.TX_REDEMPTION && objTransactionDetails.TransactionType != Constants.MFConstants.TX_SWP) ||
                            objTransactionDetails.ExchangeCode == (int)ExchangeType.BSE)
            {
                if (objTransactionDetails.InstallmentId == 1)
                {
                    // Under "NOFE" the declaration starts as "N". A default EUIN listed for the
                    // exchange switches it to "Y" with that code. When there is no default and
                    // Auto_EUIN_Mapping is "ON", a configured code is chosen by exchange.
                    if (LORVETRO.GenericBL.MFConfigManager.MF_EUIN_OPTIONS == "NOFE")
                    {
                        objTransactionDetails.EUINDeclaration = "N";
                        EUINDetails defaultEUIN = objFolioDetails.EUINList.Where(x => x.ExchangeCode == objTransactionDetails.ExchangeCode && x.Default).FirstOrDefault();
                        if (defaultEUIN != null)
                        {
                            objTransactionDetails.EUINDeclaration = "Y";
                            objTransactionDetails.EUINCode = defaultEUIN.EUIN;
                        }
                        else if (LORVETRO.GenericBL.MFConfigManager.Auto_EUIN_Mapping == "ON")
                        {
                            if (objTransactionDetails.ExchangeCode == (int)ExchangeType.NSE && objTransactionDetails.TransactionType != Constants.MFConstants.TX_REDEMPTION)
                            {
                                objTransactionDetails.EUINDeclaration = "Y";
                                objTransactionDetails.EUINCode = LORVETRO.GenericBL.MFConfigManager.RTA_AUTO_EUIN_Code;
                            }
                            else if (objTransactionDetails.ExchangeCode == (int)ExchangeType.BSE)
                            {
                                objTransactionDetails.EUINDeclaration = "Y";
                                objTransactionDetails.EUINCode = LORVETRO.GenericBL.MFConfigManager.BSE_AUTO_EUIN_Code;
                            }
                            else if (objTransactionDetails.ExchangeCode == (int)ExchangeType.BFSL && objTransactionDetails.TransactionType != Constants.MFConstants.TX_REDEMPTION)
                            {
                                objTransactionDetails.EUINDeclaration = "Y";
                                objTransactionDetails.EUINCode = LORVETRO.GenericBL.MFConfigManager.NSE_AUTO_EUIN_Code;
                            }
                        }
                    }
                    else if (LORVETRO.GenericBL.MFConfigManager.MF_EUIN_OPTIONS == "FEWITHENTRY")
                    {
                        // Under "FEWITHENTRY" the code is left as entered. If it is not listed for
                        // the exchange, IsUserDefinedEUIN is set, which later adds MF236 to the
                        // mode "S" messages.
                        if (objFolioDetails.EUINList.Where(x => x.ExchangeCode == objTransactionDetails.ExchangeCode && x.EUIN == objTransactionDetails.EUINCode).FirstOrDefault() == null)
                        {
                            objTransactionDetails.IsUserDefinedEUIN = true;
                        }
                    }
                    else if (LORVETRO.GenericBL.MFConfigManager.MF_EUIN_OPTIONS == "FE" && string.IsNullOrWhiteSpace(objTransactionDetails.EUINDeclaration))
                    {
                        //Setting EUIN Code and Declaration if not set from UI
                        EUINDetails EUIN = objFolioDetails.EUINList.Where(x => x.ExchangeCode == objTransactionDetails.ExchangeCode && x.EUIN == objTransactionDetails.EUINCode).FirstOrDefault();
                        // Under "FE" this applies only when no declaration came in: a code listed
                        // for the exchange sets "Y", and any other code sets "N" but keeps its
                        // value.
                        if (EUIN != null)
                        {
                            objTransactionDetails.EUINCode = EUIN.EUIN;
                            objTransactionDetails.EUINDeclaration = "Y";
                        }
                        else
                        {
                            objTransactionDetails.EUINDeclaration = "N";
                        }
                    }

                    // After any of the options above, when
                    // MF_SEND_EUINCODE_FOR_EXECUTION_ORDERTYPE is "ON" and the declaration is "N",
                    // a code is still filled in. It is the exchange's default EUIN, or else the
                    // first EUIN listed for that exchange, and the declaration stays "N". If
                    // nothing is listed for the exchange, EUINCode is left unchanged.
                    if (LORVETRO.GenericBL.MFConfigManager.MF_SEND_EUINCODE_FOR_EXECUTION_ORDERTYPE == "ON" && objTransactionDetails.EUINDeclaration == "N")
                    {
                        EUINDetails EUIN = objFolioDetails.EUINList.Where(x => x.ExchangeCode == objTransactionDetails.ExchangeCode && x.Default).FirstOrDefault();
                        if (EUIN != null)
                        {
                            objTransactionDetails.EUINCode = EUIN.EUIN;
                        }
                        else
                        {
                            EUIN = objFolioDetails.EUINList.Where(x => x.ExchangeCode == objTransactionDetails.ExchangeCode).FirstOrDefault();
                            if (EUIN != null)
                                objTransactionDetails.EUINCode = EUIN.EUIN;
                        }
                    }
                }
            }
            else
            {
                objTransactionDetails.EUINDeclaration = "";
                objTransactionDetails.EUINCode = "";
            }
        }

        /// <summary>
        /// Runs stp_MFGetOnlineFolio with the user id, group id and AMC as positional arguments. As
        /// with the masters lookup, only a null dataset marks failure.
        /// </summary>
        public static LORVETRO.GenericBL.GenericResponse GetOnlineFolioList(string strUserId, string strGroupId, string strAMC, string strMFConnectionString)
        {
            LORVETRO.GenericBL.GenericResponse objGenericResponse = new LORVETRO.GenericBL.GenericResponse();
            Database objMFDatabase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            objGenericResponse.ResponseDataset = objMFDatabase.ExecuteDataSet("stp_MFGetOnlineFolio", strUserId, strGroupId, strAMC);
            if (objGenericResponse.ResponseDataset == null)
            {
                objGenericResponse.ResponseStatus = false;
            }
            return objGenericResponse;

        }

    }
}
