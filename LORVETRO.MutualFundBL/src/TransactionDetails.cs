/*
 * Holds one mutual fund order as private fields behind properties, and moves that order between
 * stored procedures, the exchange checks, client notices and registrar files. A loading
 * constructor or SetTransactionDownLoadDetails fills the fields. Placed orders arrive as a common
 * table followed by a type-specific table, and trigger orders arrive as a single row. The cancel
 * and message methods then read those same fields, so the object must be loaded before
 * CancelOnlineTransaction, CancelOrRejectTransaction or SendCancelOrRejectOrdMsgToeBuzz is called.
 * ExportTransaction and ImportTransaction pass batches of rows to registrar-specific objects and
 * log each run under a reserved batch id.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data.Common;
using System.Text;
using LORVETRO.GenericBL;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Almost every property reads and writes one private field from the Variables region, so a
    /// value set by a caller is what the loaders, cancel and message methods later read. String
    /// fields start empty, with these exceptions: strLastUpdateTime, strOrderType, strTriggerType,
    /// strExchOrderDate and strTransEntryTime start as null, the auto-implemented string properties
    /// also start as null, and strOEUIMode starts as "C". RedeemOption and
    /// IsRTADirectTransferModePurAndSIP are computed, and IsDetailsRetrieved has no setter.
    /// </summary>
    public class TransactionDetails
    {
        /// <summary>
        /// This is the client id. The cancel and reject procedures all receive it. The refund path
        /// also uses it, together with GroupId, to build the user record and to match payment rows.
        /// The placed-order loaders fill it from sUserId and the trigger loader fills it from
        /// Clientid, and both trim the value.
        /// </summary>
        public string UserId
        {
            get
            {
                return strUserId;
            }
            set
            {
                strUserId = value;
            }
        }

        /// <summary>
        /// This stores the text of the "Exch Order Date" column. CancelOnlineTransaction parses it
        /// with the current culture, so the stored text must be in a form that culture accepts. It
        /// starts as null, and a null or empty value skips the same-day check.
        /// </summary>
        public string ExchOrderDate
        {
            get
            {
                return strExchOrderDate;
            }
            set
            {
                strExchOrderDate = value;
            }

        }

        /// <summary>
        /// This is paired with UserId in every cancel procedure and in the user lookup. In the
        /// payment-row match, both sides are trimmed before the comparison.
        /// </summary>
        public string GroupId
        {
            get
            {
                return strGroupId;
            }
            set
            {
                strGroupId = value;
            }
        }

        /// <summary>
        /// No loader in this class fills this. The cancel methods take the administrator id as a
        /// parameter instead, so this property does not affect them.
        /// </summary>
        public string AdminId
        {
            get
            {
                return strAdminId;
            }
            set
            {
                strAdminId = value;
            }
        }

        public string ClientWAUserId
        {
            get
            {
                return strClientWAUserId;
            }
            set
            {
                strClientWAUserId = value;
            }
        }

        public string AdminWAUserId
        {
            get
            {
                return strAdminWAUserId;
            }
            set
            {
                strAdminWAUserId = value;
            }

        }

        /// <summary>
        /// Placed orders fill this from nAppAmount and trigger orders fill it from nAmount. For TO,
        /// STP and SWP orders, SetTransactionOtherDetails later replaces it with the instalment
        /// amount. The message methods turn it into text with ToString, so a zero amount becomes
        /// "0", which they test for.
        /// </summary>
        public double Amount
        {
            get
            {
                return dblAmount;
            }
            set
            {
                dblAmount = value;
            }
        }

        /// <summary>
        /// No loader here fills this. It holds only what a caller assigns.
        /// </summary>
        public double OldAmount
        {
            get
            {
                return dblOldAmount;
            }
            set
            {
                dblOldAmount = value;
            }
        }
        /// <summary>
        /// Like OldAmount, this is set only by callers. No method in this class reads it.
        /// </summary>
        public double OldUnits
        {
            get
            {
                return dblOldUnits;
            }
            set
            {
                dblOldUnits = value;
            }
        }

        /// <summary>
        /// This is read from nAppPrice only when that column is non-empty. Otherwise it keeps its
        /// earlier value, which is 0 on a new object.
        /// </summary>
        public double Price
        {
            get
            {
                return dblPrice;
            }
            set
            {
                dblPrice = value;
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

        public string Frequency
        {
            get
            {
                return strFrequency;
            }
            set
            {
                strFrequency = value;
            }
        }

        /// <summary>
        /// Only the two-table loader fills this, from sOption, and only for TO, STP and SWP orders.
        /// </summary>
        public string Option
        {
            get
            {
                return strOption;
            }
            set
            {
                strOption = value;
            }
        }

        public string ReinvestFlag
        {
            get
            {
                return strReinvestFlag;
            }
            set
            {
                strReinvestFlag = value;
            }
        }

        /// <summary>
        /// This is kept as text. CancelPurchaseOrSIPTransaction converts it with Convert.ToInt32 to
        /// look up the scheme name, so a non-numeric value makes the refund path fail there.
        /// ExportTransaction passes it unchanged as an export filter.
        /// </summary>
        public string SchemeCode
        {
            get
            {
                return strSchemeCode;
            }
            set
            {
                strSchemeCode = value;
            }
        }

        /// <summary>
        /// This is used only as message text. It comes from sSchemeName and no procedure in this
        /// class receives it.
        /// </summary>
        public string SchemeName
        {
            get
            {
                return strSchemeName;
            }
            set
            {
                strSchemeName = value;
            }
        }

        /// <summary>
        /// This is filled from the TargetScheme column and is not used elsewhere in this class.
        /// </summary>
        public string TargetSchemeName
        {
            get
            {
                return strTargetSchemeName;
            }
            set
            {
                strTargetSchemeName = value;
            }

        }

        public string AMCName
        {

            get
            {
                return strAMCName;
            }
            set
            {
                strAMCName = value;
            }
        }

        public double NAV
        {
            get
            {
                return strNAV;
            }
            set
            {
                strNAV = value;
            }
        }

        /// <summary>
        /// Most branching depends on this type code: which fields the second table fills, which
        /// cancel procedure runs, whether a refund is tried, and which message format is queued.
        /// The comparisons are exact and case-sensitive, so "Switch" and "SO" are different codes,
        /// and only some methods test for both.
        /// </summary>
        public string TransactionType
        {
            get
            {
                return strTransactionType;
            }
            set
            {
                strTransactionType = value;
            }
        }

        /// <summary>
        /// For a placed order this holds nTransactionNo. For an order loaded through the trigger
        /// constructor it holds nTriggerID.
        /// </summary>
        public string TransactionSeqNo
        {
            get
            {
                return strTransactionSeqNo;
            }
            set
            {
                strTransactionSeqNo = value;
            }
        }

        /// <summary>
        /// This is set only when the "Sub Transaction Type" column is non-empty, so a NULL keeps
        /// the earlier value.
        /// </summary>
        public string SubTransactionType
        {
            get
            {
                return strSubTransactionType;
            }
            set
            {
                strSubTransactionType = value;
            }
        }

        /// <summary>
        /// After loading, this is text in dd-MM-yyyy form, not a DateTime, so parsing it back needs
        /// that exact format.
        /// </summary>
        public string StartingDate
        {
            get
            {
                return strStartingDate;
            }
            set
            {
                strStartingDate = value;
            }
        }


        /// <summary>
        /// This comes from dtNextTransactionDate and uses the same dd-MM-yyyy text form as
        /// StartingDate.
        /// </summary>
        public string InstallmentDate
        {
            get
            {
                return strInstallmentDate;
            }
            set
            {
                strInstallmentDate = value;
            }
        }

        public string HoldNature
        {
            get
            {
                return strHoldNature;
            }
            set
            {
                strHoldNature = value;
            }
        }

        /// <summary>
        /// This feeds RedeemOption: any positive value gives "1" unless CloseAccount is "Y". For
        /// trigger orders it comes from nRedeemUnits. Zero units are sent as an empty field in R
        /// and switch cancellation messages.
        /// </summary>
        public double Units
        {
            get
            {
                return dblUnits;
            }
            set
            {
                dblUnits = value;
            }
        }



        /// <summary>
        /// This is separate from AllocationMode, which holds the sTransactionMode column. Inside
        /// this class only the four-argument constructor and CancelOnlineTransaction write it, and
        /// the latter writes "3" when its checks pass. SetTransactionOtherDetails reads it to
        /// decide where the scheme code comes from.
        /// </summary>
        public string TransactionMode
        {
            get
            {
                return strTransactionMode;
            }
            set
            {
                strTransactionMode = value;
            }
        }

        public bool IsExistingUser
        {
            get
            {
                return bIsExistingUser;
            }
            set
            {
                bIsExistingUser = value;
            }
        }

        /// <summary>
        /// This is compared with "Y" exactly, so "y" does not select redeem option "3". The loaders
        /// trim it before storing, so surrounding spaces in the column do not matter.
        /// </summary>
        public string CloseAccount
        {

            get
            {
                return strCloseAccount;
            }
            set
            {
                strCloseAccount = value;
            }
        }

        /// <summary>
        /// This is filled from nTotalDues for SIP, TO, STP and SWP orders. The backing field is
        /// intEnrollmentPeriod.
        /// </summary>
        public int EnrolmentPeriod
        {
            get
            {
                return intEnrollmentPeriod;
            }
            set
            {
                intEnrollmentPeriod = value;
            }
        }

        /// <summary>
        /// This starts at 1 and keeps that value unless a type-specific row supplies
        /// nInstallmentId, or SIPInstallmentId in the download row. Several rules test for 1: the
        /// direct-transfer property, the plain cancel path for a SIP with no gateway reference, and
        /// the SIP, SWP and STP cancellation notices.
        /// </summary>
        public int InstallmentId
        {

            get
            {
                return intInstallmentId;
            }
            set
            {
                intInstallmentId = value;
            }
        }

        /// <summary>
        /// This is filled from nRemainingDues for SIP, TO, STP and SWP orders. A DBNull there
        /// throws InvalidCastException, because the column is converted as an object.
        /// </summary>
        public int RemainingDues
        {
            get
            {
                return intRemainingDues;
            }
            set
            {
                intRemainingDues = value;
            }
        }

        /// <summary>
        /// Each constructor sets this to 1 and no loader changes it.
        /// </summary>
        public int SubTransactionId
        {
            get
            {
                return intSubTransactionId;
            }
            set
            {
                intSubTransactionId = value;
            }
        }

        /// <summary>
        /// This is the target scheme of a two-leg order. It comes from nInSchemeCode for TO and STP
        /// rows, but from the second table's nSchemeCode for Switch and SO rows.
        /// </summary>
        public string InSchemeCode
        {
            get
            {
                return strInSchemeCode;
            }
            set
            {
                strInSchemeCode = value;
            }
        }

        public string InReinvestFlag
        {
            get
            {
                return strInReinvestFlag;
            }
            set
            {
                strInReinvestFlag = value;
            }
        }

        public string InTransactionType
        {
            get
            {
                return strInTransactionType;
            }
            set
            {
                strInTransactionType = value;
            }
        }

        /// <summary>
        /// This is filled from nInTransactionNo for TO, STP, Switch and SO orders.
        /// </summary>
        public string InTransactionSeqNo
        {
            get
            {
                return strInTransactionSeqNo;
            }
            set
            {
                strInTransactionSeqNo = value;
            }
        }

        /// <summary>
        /// This starts at 1 and is replaced by nOrderStatus, or by nstatus for trigger orders. The
        /// cancel methods test the values 1, 2, 3, 10 and 11, and any other status makes
        /// CancelOnlineTransaction answer MF8.
        /// </summary>
        public int OrderStatus
        {
            get
            {
                return intOrderStatus;
            }
            set
            {
                intOrderStatus = value;
            }
        }

        /// <summary>
        /// The returned value comes only from CloseAccount and Units; a value set through the
        /// setter is stored separately. For example, CloseAccount "Y" gives "3" whatever the units
        /// are. Units of 12.5 with CloseAccount "N" give "1". Units of 0 give "2".
        /// </summary>
        public string RedeemOption
        {
            get
            {
                string strOption = string.Empty;
                if (strCloseAccount == "Y")
                    strOption = "3";
                else if (dblUnits > 0)
                    strOption = "1";
                else
                    strOption = "2";
                return strOption;
            }
            set
            {
                strRedeemOption = value;
            }
        }

        /// <summary>
        /// This is read from "Min Redemption Flag" after IsDetailsRetrieved is set, so a failure in
        /// that column leaves it unset while the flag is already true.
        /// </summary>
        public string MinRedeemUnitFlag
        {
            get
            {
                return strMinRedeemUnitFlag;
            }
            set
            {
                strMinRedeemUnitFlag = value;
            }
        }



        public string SwitchOption
        {

            get
            {
                return strSwitchOption;
            }
            set
            {
                strSwitchOption = value;
            }
        }


        /// <summary>
        /// An empty or whitespace-only reference sends a cancel down the plain path. For types P
        /// and SIP, a non-empty reference starts the refund path, where it also selects and matches
        /// the payment rows. Trim is called on it there, so a null value assigned by a caller
        /// throws.
        /// </summary>
        public string PGRefNo
        {
            get
            {
                return strPGRefNo;
            }
            set
            {
                strPGRefNo = value;
            }
        }


        /// <summary>
        /// Only the loaders set the field to true, and nothing here resets it. A true value shows
        /// that the columns before the flag were read, not that every column was.
        /// </summary>
        public bool IsDetailsRetrieved
        {
            get
            {
                return bDetailsRetrieved;
            }
        }


        public string BankAccountNo
        {
            get
            {
                return strBankAccountNo;
            }
            set
            {
                strBankAccountNo = value;
            }
        }


        public string BankId
        {
            get
            {
                return strBankId;
            }
            set
            {
                strBankId = value;
            }
        }

        /// <summary>
        /// This is passed together with TransactionSeqNo to the reject, delete and STP procedures.
        /// </summary>
        public string BaseTransactionSeqNo
        {
            get
            {
                return strBaseTransactionSeqNo;
            }
            set
            {
                strBaseTransactionSeqNo = value;
            }
        }

        /// <summary>
        /// This is filled from sRTACode. ExportTransaction takes the registrar code as a parameter,
        /// and ImportTransaction takes it from the AMC master, so neither reads this property.
        /// </summary>
        public string RTACode
        {
            get
            {
                return strRTACode;
            }
            set
            {
                strRTACode = value;
            }
        }

        /// <summary>
        /// This is filled from nConsFailedAttempts for SIP, TO, STP and SWP rows. Nothing in this
        /// class updates it.
        /// </summary>
        public int ConsFailedAttempts
        {
            get
            {
                return intConsFailedAttempts;
            }
            set
            {
                intConsFailedAttempts = value;
            }
        }

        /// <summary>
        /// This is loaded from sClientAccountNo and is included in rejection messages, but not in
        /// cancellation messages.
        /// </summary>
        public string FolioNo
        {
            get
            {
                return strFolioNo;
            }
            set
            {
                strFolioNo = value;
            }
        }

        public string DPType
        {
            get
            {
                return strDPType;
            }
            set
            {
                strDPType = value;
            }
        }

        public string DPId
        {
            get
            {
                return strDPId;
            }
            set
            {
                strDPId = value;
            }
        }

        /// <summary>
        /// This holds the sTransactionMode column. It is not the TransactionMode property, which
        /// the loaders leave as it is.
        /// </summary>
        public string AllocationMode
        {
            get
            {
                return strAllocationMode;
            }
            set
            {
                strAllocationMode = value;
            }
        }

        public string OrderSource
        {
            get
            {
                return strOrderSource;
            }
            set
            {
                strOrderSource = value;
            }

        }

        public string XPlazaGroupId
        {
            get
            {
                return strXplazaGroupId;
            }
            set
            {
                strXplazaGroupId = value;
            }
        }

        public string BrokerCode
        {
            get
            {
                return strBrokerCode;
            }
            set
            {
                strBrokerCode = value;
            }
        }

        /// <summary>
        /// The loaders here do not fill this. Import confirmations read UserCode from the
        /// ImportTransaction object instead.
        /// </summary>
        public string UserCode
        {
            get
            {
                return strUserCode;
            }
            set
            {
                strUserCode = value;
            }

        }

        public string PurchaseType
        {
            get
            {
                return strPurchaseType;
            }
            set
            {
                strPurchaseType = value;
            }
        }


        public string AMCSchemeCode
        {
            get
            {
                return strAMCSchemeCode;
            }
            set
            {
                strAMCSchemeCode = value;
            }
        }

        public string OptionCode
        {
            get
            {
                return strOptionCode;
            }
            set
            {
                strOptionCode = value;
            }

        }

        /// <summary>
        /// Every loader fills this from nExchangeCode. It is passed to the cancel procedures and to
        /// the gateway status check, and IsRTADirectTransferModePurAndSIP tests it for 1. ExchCode
        /// is a different field.
        /// </summary>
        public int ExchangeCode
        {
            get
            {
                return intExchangeCode;
            }
            set
            {
                intExchangeCode = value;
            }
        }

        /// <summary>
        /// This is read with Convert.ToBoolean with no empty check, and nothing in this class
        /// branches on it.
        /// </summary>
        public bool KYC
        {
            get
            {
                return bKYC;
            }
            set
            {
                bKYC = value;
            }
        }

        public string Remarks
        {
            get
            {
                return strRemarks;
            }
            set
            {
                strRemarks = value;
            }
        }

        /// <summary>
        /// This is a text copy of nOrderTime for placed orders and of dRegistrationDate for trigger
        /// orders.
        /// </summary>
        public string LastUpdateTime
        {
            get
            {
                return strLastUpdateTime;
            }
            set
            {
                strLastUpdateTime = value;
            }
        }

        public string InAMCSchemeCode
        {
            get
            {
                return strInAMCSchemeCode;
            }
            set
            {
                strInAMCSchemeCode = value;
            }
        }

        public string InOptionCode
        {
            get
            {
                return strInOptionCode;
            }
            set
            {
                strInOptionCode = value;
            }
        }

        public string ClientIPAddress
        {
            get
            {
                return strClientIPAddress;
            }
            set
            {
                strClientIPAddress = value;
            }
        }

        public string ServerIPAddress
        {
            get
            {
                return strServerIPAddress;
            }
            set
            {
                strServerIPAddress = value;
            }
        }

        /// <summary>
        /// This is the only string field with a non-empty starting value, "C". No loader changes
        /// it.
        /// </summary>
        public string OEUIMode
        {
            get
            {
                return strOEUIMode;
            }
            set
            {
                strOEUIMode = value;
            }
        }

        /// <summary>
        /// Only the trigger loader fills this, from nMarketSegmentId. Placed orders leave it at 0.
        /// </summary>
        public int ExchCode
        {
            get
            {
                return intExchCode;
            }
            set
            {
                intExchCode = value;
            }
        }

        /// <summary>
        /// This is filled from nAutoFundAllocation by the trigger loader only.
        /// </summary>
        public int AutoFundAllocation
        {
            get
            {
                return intAutoFundAllocation;
            }
            set
            {
                intAutoFundAllocation = value;
            }
        }

        /// <summary>
        /// This is filled from nToken by the trigger loader only.
        /// </summary>
        public int IndexToken
        {
            get
            {
                return intIndexToken;
            }
            set
            {
                intIndexToken = value;
            }

        }

        public string OrderType
        {
            get
            {
                return strOrderType;
            }
            set
            {
                strOrderType = value;
            }

        }

        /// <summary>
        /// The trigger loader stores nTriggerVal here. Placed orders leave it at 0.
        /// </summary>
        public double NAVIndex
        {
            get
            {
                return dblNAVIndex;
            }
            set
            {
                dblNAVIndex = value;
            }

        }

        public string TriggerType
        {
            get
            {
                return strTriggerType;
            }
            set
            {
                strTriggerType = value;
            }

        }

        public int MFTransactionID
        {
            get
            {
                return intMFTransactionID;
            }
            set
            {
                intMFTransactionID = value;
            }
        }

        public bool SIPInitialOrder
        {
            get
            {
                return bSIPInitialOrder;
            }
            set
            {
                bSIPInitialOrder = value;
            }

        }

        public string EUINCode { get; set; }

        public string EUINDeclaration { get; set; }

        public bool IsUserDefinedEUIN { get; set; }

        public double TransactionCharges { get; set; }

        public string PGResponseMessage { get; set; }

        public bool PGTransactionStatus { get; set; }

        /// <summary>
        /// This is backed by an explicit field that starts false. No loader sets it.
        /// </summary>
        public bool PacketDwnComplete { get { return bPacketDwnComplete; } set { bPacketDwnComplete = value; } }

        public bool CancelSIPOrderToday { get; set; }

        /// <summary>
        /// This is a single character. Only SetTransactionDownLoadDetails fills it, and until then
        /// it holds the null character.
        /// </summary>
        public char InitiatedFrom { get; set; }

        public char ModifiedFrom { get; set; }

        public bool IsRTADirectTransferModePurAndSIP
        {
            get
            {
                // This is true only for exchange code 1, with the direct-transfer config flag on,
                // and only for a purchase or the first SIP instalment. Later SIP instalments never
                // qualify.
                return ExchangeCode == 1 && GenericBL.MFConfigManager.IS_RTA_PAYMENT_MODE_DIRECT_TRANSFER && (strTransactionType == "P" || (strTransactionType == "SIP" && InstallmentId == 1));
            }
        }

        /// <summary>
        /// This is loaded from nExchOrderNo. The reject procedure on the refund path is given the
        /// strExchOrderNo parameter, not this property.
        /// </summary>
        public string ExchOrderNo { get; set; }

        public string ClientCode { get; set; }

        public string ExchSchemeCode { get; set; }

        public string ExchInSchemeCode { get; set; }

        public string SubBrokerCodeMF { get; set; }

        public string TransPollingRefNo { get; set; }

        /// <summary>
        /// The default constructor sets this to 0. The loading constructors do not set it, so it
        /// also starts at 0 there until nOrderChannel is read.
        /// </summary>
        public int OrderChannel { get; set; }

        /// <summary>
        /// Only SetTransactionDetails fills this, from "Post CutOff Order". The download loader
        /// does not read that column.
        /// </summary>
        public bool PostCutOffOrder { get; set; }

        public bool ParkOrder { get; set; }

        /// <summary>
        /// This is set from "SIP First Order" only when that column is non-empty. Otherwise it
        /// keeps the false value set by the constructor or the type default.
        /// </summary>
        public bool SIPFirstOrderToday { get; set; }

        public bool BSEXSIPAllowed { get; set; }

        public bool BSEISIPAllowed { get; set; }

        /// <summary>
        /// No loader sets this, so it holds only what a caller assigns and starts false.
        /// </summary>
        public bool RedeemAllUnits
        {
            get { return bRedeemAllunits; }
            set { bRedeemAllunits = value; }
        }

        /// <summary>
        /// This is copied only when sSIPRegNo is non-empty, so it stays empty for an unregistered
        /// order. CancelOnlineTransaction then adds "SIP Not Registered" for a SIP.
        /// </summary>
        public string SIPRegNo
        {
            get { return strSIPRegNo; }
            set { strSIPRegNo = value; }
        }

        /// <summary>
        /// This is loaded from "BSE UCC Mode". CancelOrRejectTransaction instead uses its own
        /// strBSEUCCMode parameter, which defaults to an empty string, to choose the description
        /// path after a refund.
        /// </summary>
        public string BSEUCCMode
        {
            get
            {
                return strBSEUCCMode;
            }
            set
            {
                strBSEUCCMode = value;
            }
        }

        /// <summary>
        /// This is read from the column spelt "Manedate Id", so the result set must use that exact
        /// name or loading stops there.
        /// </summary>
        public string MandateId
        {
            get
            {
                return strMandateId;
            }
            set
            {
                strMandateId = value;
            }
        }

        public double MandateBalAmount
        {
            get
            {
                return dblMandateBalAmount;
            }
            set
            {
                dblMandateBalAmount = value;
            }
        }


        /// <summary>
        /// Nothing in this class reads or fills this.
        /// </summary>
        public string ManagerSessionId
        {
            get
            {
                return sManagerSessionId;
            }
            set
            {
                sManagerSessionId = value;
            }
        }

        /// <summary>
        /// Only the download loader fills this, from sClientAccountCode. FolioNo holds
        /// sClientAccountNo.
        /// </summary>
        public string ClientAccountCode
        {
            get
            {
                return sClientAccountCode;
            }
            set
            {
                sClientAccountCode = value;
            }
        }


        /// <summary>
        /// Only the download loader fills this, from sManagerIP, through Convert.ToString.
        /// </summary>
        public string ManagerIP
        {
            get
            {
                return sManagerIP;
            }
            set
            {
                sManagerIP = value;
            }
        }


        public string Reserved
        {
            get
            {
                return sReserved;
            }
            set
            {
                sReserved = value;
            }
        }

        public int MessageCode { get; set; }

        public int Timestamp
        {
            get
            {
                return intTimestamp;
            }
            set
            {
                intTimestamp = value;
            }
        }
        public int EntryTime
        {
            get
            {
                return intEntryTime;
            }
            set
            {
                intEntryTime = value;
            }
        }

        /// <summary>
        /// Only the download loader fills this, from sExchRemarks. A NULL there gives an empty
        /// string.
        /// </summary>
        public string ExchRemarks
        {
            get
            {
                return strExchRemarks;
            }
            set
            {
                strExchRemarks = value;
            }
        }
        /// <summary>
        /// Only the download loader fills this, from nOrderEntryTime, trimmed.
        /// </summary>
        public string TransEntryTime
        {
            get
            {
                return strTransEntryTime;
            }
            set
            {
                strTransEntryTime = value;
            }
        }

        #region "Variables"

        /// <summary>
        /// The numeric fields start at zero, so an order whose amount, price or units columns are
        /// empty reports 0 for them.
        /// </summary>
        private double dblAmount = 0;
        private double dblOldAmount = 0;
        private double dblOldUnits = 0;
        private double dblPrice = 0;
        /// <summary>
        /// Despite its prefix, this is a double. The NAV property reads and writes it.
        /// </summary>
        private double strNAV = 0;
        private double dblUnits = 0;

        private bool bIsExistingUser = false;
        private int intEnrollmentPeriod = 0;
        private int intInstallmentId = 0;
        private int intRemainingDues = 0;
        private int intSubTransactionId = 0;

        private int intOrderStatus = 0;
        /// <summary>
        /// No setter writes this, so only the loaders can make IsDetailsRetrieved true.
        /// </summary>
        private bool bDetailsRetrieved = false;
        private int intConsFailedAttempts = 0;
        private bool bKYC = false;
        private int intExchangeCode = 0;

        private string strUserId = string.Empty;
        private string strGroupId = string.Empty;
        private string strAdminId = string.Empty;
        private string strClientWAUserId = string.Empty;
        private string strAdminWAUserId = string.Empty;
        private string strAMCCode = string.Empty;
        private string strFrequency = string.Empty;
        private string strOption = string.Empty;
        private string strReinvestFlag = string.Empty;
        private string strSchemeCode = string.Empty;
        private string strSchemeName = string.Empty;
        private string strTargetSchemeName = string.Empty;
        private string strAMCName = string.Empty;
        private string strTransactionType = string.Empty;
        private string strTransactionSeqNo = string.Empty;
        private string strSubTransactionType = string.Empty;
        private string strStartingDate = string.Empty;
        private string strInstallmentDate = string.Empty;
        private string strHoldNature = string.Empty;
        private string strTransactionMode = string.Empty;
        /// <summary>
        /// This starts empty, so RedeemOption falls through to the units test unless a loader
        /// stores "Y".
        /// </summary>
        private string strCloseAccount = string.Empty;
        private string strInSchemeCode = string.Empty;
        private string strInReinvestFlag = string.Empty;
        private string strInTransactionType = string.Empty;
        private string strInTransactionSeqNo = string.Empty;
        private string strRedeemOption = string.Empty;
        private string strMinRedeemUnitFlag = string.Empty;
        private string strSwitchOption = string.Empty;
        private string strPGRefNo = string.Empty;
        private string strBaseTransactionSeqNo = string.Empty;
        private string strBankAccountNo = string.Empty;
        private string strBankId = string.Empty;
        private string strRTACode = string.Empty;
        private string strFolioNo = string.Empty;
        private string strPurchaseType = string.Empty;
        private string strDPType = string.Empty;
        private string strDPId = string.Empty;
        private string strAllocationMode = string.Empty;
        private string strOrderSource = string.Empty;
        private string strXplazaGroupId = string.Empty;
        private string strBrokerCode = string.Empty;
        private string strUserCode = string.Empty;
        private string strAMCSchemeCode = string.Empty;
        private string strOptionCode = string.Empty;
        private string strRemarks = string.Empty;
        private string strLastUpdateTime;
        private string strInAMCSchemeCode = string.Empty;
        private string strInOptionCode = string.Empty;
        private string strClientIPAddress = string.Empty;
        private string strServerIPAddress = string.Empty;
        private string strOEUIMode = "C";

        private int intExchCode = 0;
        private int intIndexToken = 0;
        private int intAutoFundAllocation = 0;
        private string strOrderType;
        private double dblNAVIndex = 0;
        private string strTriggerType;
        private int intMFTransactionID = 0;
        private string strExchOrderDate;

        private bool bSIPInitialOrder = false;

        private string strBSEUCCMode = string.Empty;

        private string strMandateId = string.Empty;

        private string strSIPRegNo = string.Empty;

        private double dblMandateBalAmount = 0d;

        private string sManagerSessionId = string.Empty;
        private string sClientAccountCode = string.Empty;
        private string sManagerIP = string.Empty;
        private string sReserved = string.Empty;
        private int intTimestamp;
        private int intEntryTime;
        private bool bRedeemAllunits;

        private string strExchRemarks = string.Empty;

        private string strTransEntryTime;

        private bool bPacketDwnComplete = false;

        #endregion

        /// <summary>
        /// New orders start at instalment 1, sub-transaction 1 and status 1. The cancel checks
        /// compare against these values.
        /// </summary>
        public TransactionDetails()
        {
            intInstallmentId = 1;
            intSubTransactionId = 1;
            intOrderStatus = 1;

            // The loading constructors do not set these four, but their type defaults are the same
            // values.
            OrderChannel = 0;
            PostCutOffOrder = false;
            ParkOrder = false;
            SIPFirstOrderToday = false;
        }

        /// <summary>
        /// Table 0 holds the common order fields and table 1 holds the type-specific fields. Table
        /// 0 must be applied first, because SetTransactionOtherDetails switches on the transaction
        /// type that table 0 sets.
        /// </summary>
        public TransactionDetails(string strTransactionNo, string strTransactionType, string strMFConnectionString)
        {
            // The query runs first, then the defaults, then the loaders. Because of this order,
            // loaded values replace the defaults and not the other way round.
            GenericResponse objTransDetails = GetTransactionDetails(strTransactionNo, strTransactionType, strMFConnectionString);
            intInstallmentId = 1;
            intSubTransactionId = 1;
            intOrderStatus = 1;
            // A missing dataset or an empty table leaves the defaults in place. These are
            // instalment 1, sub-transaction 1 and status 1, with IsDetailsRetrieved false.
            if (objTransDetails.ResponseStatus && objTransDetails.ResponseDataset != null && objTransDetails.ResponseDataset.Tables.Count > 0)
            {
                // The tables are handled separately. If table 0 has no rows but table 1 has one,
                // SetTransactionOtherDetails still runs with an empty type. It then matches no
                // case but still sets IsDetailsRetrieved.
                if (objTransDetails.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    SetTransactionDetails(objTransDetails.ResponseDataset.Tables[0]);
                }
                if (objTransDetails.ResponseDataset.Tables.Count > 1)
                {
                    SetTransactionOtherDetails(objTransDetails.ResponseDataset.Tables[1]);
                }
            }
        }


        /// <summary>
        /// The transaction mode is set before the details are loaded. SetTransactionOtherDetails
        /// reads it, and mode "4" takes the scheme code from table 1 instead of table 0.
        /// </summary>
        public TransactionDetails(string strTransactionNo, string strTransactionType, string strTransactionMode, string strMFConnectionString)
        {
            GenericResponse objTransDetails = GetTransactionDetails(strTransactionNo, strTransactionType, strMFConnectionString);
            intInstallmentId = 1;
            intSubTransactionId = 1;
            intOrderStatus = 1;
            this.strTransactionMode = strTransactionMode;

            // The guards match the three-argument constructor, so a failed query leaves the mode
            // set and nothing else loaded.
            if (objTransDetails.ResponseStatus && objTransDetails.ResponseDataset != null && objTransDetails.ResponseDataset.Tables.Count > 0)
            {
                if (objTransDetails.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    SetTransactionDetails(objTransDetails.ResponseDataset.Tables[0]);
                }

                if (objTransDetails.ResponseDataset.Tables.Count > 1)
                {
                    SetTransactionOtherDetails(objTransDetails.ResponseDataset.Tables[1]);
                }
            }
        }

        /// <summary>
        /// This instance overload passes an empty transaction type, so the stored procedure is
        /// asked for the order regardless of its type.
        /// </summary>
        public GenericResponse GetTransactionDetails(string strTransactionNo, string strMFConnectionString)
        {
            // A new Database is created from the named connection on each call, and no connection
            // is kept between calls.
            GenericResponse objResponse = new GenericResponse();
            Database objMFDataBase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            // The arguments are matched to the procedure's parameters by position, so their order
            // must follow the procedure's parameter list. Both overloads send the same final 'A'.
            objResponse.ResponseDataset = objMFDataBase.ExecuteDataSet("stp_MFGetPlacedTransactionDetails", strTransactionNo, "", 'A');

            // Only a null dataset counts as failure. An exception from the call is not caught here
            // and reaches the caller, for example the constructors.
            if (null == objResponse.ResponseDataset)
            {
                objResponse.ResponseStatus = false;
            }
            else
            {
                objResponse.ResponseStatus = true;
            }

            return objResponse;
        }

        /// <summary>
        /// ResponseStatus only reports that a dataset came back. An empty dataset still counts as
        /// true, so callers must check tables and rows.
        /// </summary>
        public static GenericResponse GetTransactionDetails(string strTransactionNo, string strTransactionType, string strMFConnectionString)
        {
            GenericResponse objResponse = new GenericResponse();
            Database objMFDataBase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            // The loading constructors call this overload. Because it is static, it reads nothing
            // from the object.
            objResponse.ResponseDataset = objMFDataBase.ExecuteDataSet("stp_MFGetPlacedTransactionDetails", strTransactionNo, strTransactionType, 'A');

            if (null == objResponse.ResponseDataset)
            {
                objResponse.ResponseStatus = false;
            }
            else
            {
                objResponse.ResponseStatus = true;
            }


            return objResponse;
        }
        /// <summary>
        /// This method fills the common fields from the first row only. Any conversion or
        /// missing-column error is logged and swallowed, which leaves the fields set so far in
        /// place. IsDetailsRetrieved becomes true only if the row is read at least up to that
        /// point.
        /// </summary>
        private void SetTransactionDetails(DataTable dtTransactionDetails)
        {
            try
            {
                // A null table, or one with no rows, leaves every field as it was, and
                // IsDetailsRetrieved stays false.
                if (dtTransactionDetails != null && dtTransactionDetails.Rows.Count > 0)
                {
                    // Only row 0 is read and any further rows are ignored. ToString on a DBNull
                    // column gives an empty string, so these text columns never store null.
                    strTransactionSeqNo = dtTransactionDetails.Rows[0]["nTransactionNo"].ToString().Trim();
                    strBaseTransactionSeqNo = dtTransactionDetails.Rows[0]["nBaseTransactionNo"].ToString().Trim();
                    strUserId = dtTransactionDetails.Rows[0]["sUserId"].ToString().Trim();
                    strGroupId = dtTransactionDetails.Rows[0]["sGroupId"].ToString().Trim();
                    // Empty amount, price and units columns leave the earlier value, 0 on a new
                    // object, rather than throwing.
                    if (!string.IsNullOrEmpty(dtTransactionDetails.Rows[0]["nAppAmount"].ToString()))
                    {
                        dblAmount = Convert.ToDouble(dtTransactionDetails.Rows[0]["nAppAmount"]);
                    }
                    if (!string.IsNullOrEmpty(dtTransactionDetails.Rows[0]["nAppPrice"].ToString()))
                    {
                        dblPrice = Convert.ToDouble(dtTransactionDetails.Rows[0]["nAppPrice"]);
                    }
                    if (!string.IsNullOrEmpty(dtTransactionDetails.Rows[0]["nAppUnits"].ToString()))
                    {
                        dblUnits = Convert.ToDouble(dtTransactionDetails.Rows[0]["nAppUnits"].ToString());
                    }
                    strAMCCode = dtTransactionDetails.Rows[0]["sAMCCode"].ToString().Trim();
                    // Convert.ToInt32 of an empty string throws FormatException, so a NULL
                    // nExchangeCode stops loading here and the catch block logs it.
                    intExchangeCode = Convert.ToInt32(dtTransactionDetails.Rows[0]["nExchangeCode"].ToString());
                    strSchemeCode = dtTransactionDetails.Rows[0]["nSchemeCode"].ToString().Trim();
                    strAMCSchemeCode = dtTransactionDetails.Rows[0]["sAMCSchemeCode"].ToString().Trim();
                    strTransactionType = dtTransactionDetails.Rows[0]["sTransactionType"].ToString().Trim();
                    strPGRefNo = dtTransactionDetails.Rows[0]["sPGRefNo"].ToString().Trim();
                    // nOrderStatus replaces the constructor's default of 1. A NULL here throws for
                    // the same reason as nExchangeCode, so the status then stays 1.
                    intOrderStatus = Convert.ToInt32(dtTransactionDetails.Rows[0]["nOrderStatus"].ToString());
                    strCloseAccount = dtTransactionDetails.Rows[0]["sCloseAccount"].ToString().Trim();
                    strRTACode = dtTransactionDetails.Rows[0]["sRTACode"].ToString().Trim();
                    strFolioNo = dtTransactionDetails.Rows[0]["sClientAccountNo"].ToString().Trim();
                    strPurchaseType = dtTransactionDetails.Rows[0]["sPurchaseType"].ToString().Trim();
                    strAllocationMode = dtTransactionDetails.Rows[0]["sTransactionMode"].ToString().Trim();
                    strLastUpdateTime = dtTransactionDetails.Rows[0]["nOrderTime"].ToString().Trim();
                    strRemarks = dtTransactionDetails.Rows[0]["sRemarks"].ToString().Trim();
                    strSchemeName = dtTransactionDetails.Rows[0]["sSchemeName"].ToString().Trim();
                    strTargetSchemeName = dtTransactionDetails.Rows[0]["TargetScheme"].ToString().Trim();
                    strAMCName = dtTransactionDetails.Rows[0]["sAMCName"].ToString().Trim();
                    // A DBNull NAV gives an empty string from ToString, so it is stored as 0.
                    if (dtTransactionDetails.Rows[0]["sNAV"].ToString() == "" || dtTransactionDetails.Rows[0]["sNAV"] == null)
                    {
                        strNAV = 0;
                    }
                    else
                    {
                        strNAV = Convert.ToDouble(dtTransactionDetails.Rows[0]["sNAV"]);
                    }

                    EUINCode = dtTransactionDetails.Rows[0]["sEUINCode"].ToString().Trim();
                    EUINDeclaration = dtTransactionDetails.Rows[0]["sEUINDeclaration"].ToString().Trim();
                    strDPType = dtTransactionDetails.Rows[0]["sDPType"].ToString().Trim();
                    // bKYC and nOrderChannel have no empty check. A DBNull there throws, and the
                    // fields after this point are not loaded.
                    bKYC = Convert.ToBoolean(dtTransactionDetails.Rows[0]["bKYC"]);

                    OrderChannel = Convert.ToInt32(dtTransactionDetails.Rows[0]["nOrderChannel"]);
                    // The column names from here on contain spaces and must match the procedure's
                    // result exactly. A missing column throws ArgumentException, which the catch
                    // block logs.
                    ExchOrderNo = dtTransactionDetails.Rows[0]["nExchOrderNo"].ToString().Trim();
                    ClientCode = dtTransactionDetails.Rows[0]["ClientCode"].ToString().Trim();
                    ExchSchemeCode = dtTransactionDetails.Rows[0]["Exch Scheme Code"].ToString().Trim();
                    SubBrokerCodeMF = dtTransactionDetails.Rows[0]["Sub Broker ARN Code"].ToString().Trim();
                    strExchOrderDate = dtTransactionDetails.Rows[0]["Exch Order Date"].ToString().Trim();

                    // The flag is set before the remaining columns, so a failure in them still
                    // leaves IsDetailsRetrieved true.
                    bDetailsRetrieved = true;
                    MinRedeemUnitFlag = dtTransactionDetails.Rows[0]["Min Redemption Flag"].ToString().Trim();

                    // The optional columns are read only when they are non-empty, so the defaults
                    // set in the constructor and field initialisers survive a NULL.
                    if (!string.IsNullOrEmpty(dtTransactionDetails.Rows[0]["BSE UCC Mode"].ToString()))
                    {
                        BSEUCCMode = dtTransactionDetails.Rows[0]["BSE UCC Mode"].ToString().Trim();
                    }
                    if (!string.IsNullOrEmpty(dtTransactionDetails.Rows[0]["Manedate Id"].ToString()))
                    {
                        MandateId = dtTransactionDetails.Rows[0]["Manedate Id"].ToString().Trim();
                    }
                    if (!string.IsNullOrEmpty(dtTransactionDetails.Rows[0]["Sub Transaction Type"].ToString()))
                    {
                        strSubTransactionType = dtTransactionDetails.Rows[0]["Sub Transaction Type"].ToString().Trim();
                    }

                    if (!string.IsNullOrEmpty(dtTransactionDetails.Rows[0]["SIP First Order"].ToString()))
                    {
                        // Convert.ToBoolean accepts a bool directly, and a number counts as true
                        // when it is non-zero. Text must read "True" or "False", ignoring case, or
                        // it throws.
                        SIPFirstOrderToday = Convert.ToBoolean(dtTransactionDetails.Rows[0]["SIP First Order"]);
                    }
                    if (!string.IsNullOrEmpty(dtTransactionDetails.Rows[0]["BSE XSIP Allowed"].ToString()))
                    {
                        BSEXSIPAllowed = Convert.ToBoolean(dtTransactionDetails.Rows[0]["BSE XSIP Allowed"]);
                    }
                    if (!string.IsNullOrEmpty(dtTransactionDetails.Rows[0]["BSE ISIP Allowed"].ToString()))
                    {
                        BSEISIPAllowed = Convert.ToBoolean(dtTransactionDetails.Rows[0]["BSE ISIP Allowed"]);
                    }
                    if (!string.IsNullOrEmpty(dtTransactionDetails.Rows[0]["Post CutOff Order"].ToString()))
                    {
                        PostCutOffOrder = Convert.ToBoolean(dtTransactionDetails.Rows[0]["Post CutOff Order"]);
                    }
                }
            }
            catch (Exception objException)
            {
                // The error is logged with the stack-trace setting from configuration and is not
                // rethrown, so the constructor still returns a partly filled object.
                LORVETRO.GenericBL.ErrorLog.WriteLog("TransactionDetails.cs", "SetTransactionDetails", LORVETRO.GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, objException);
            }
        }

        /// <summary>
        /// This method fills the fields specific to SIP, STP, SWP and switch orders from the first
        /// row of the second table. There is no try block here, so a bad date or number throws to
        /// the constructor's caller.
        /// </summary>
        private void SetTransactionOtherDetails(DataTable dtTransactionDetails)
        {
            if (dtTransactionDetails != null && dtTransactionDetails.Rows.Count > 0)
            {
                // Types that no case names, such as "P" or "R", read nothing from this table but
                // still end with IsDetailsRetrieved set.
                switch (strTransactionType)
                {
                    case "SIP":
                        // In mode "4" the scheme code is taken from this table and overrides the
                        // one from table 0.
                        if (strTransactionMode == "4")
                        {
                            strSchemeCode = dtTransactionDetails.Rows[0]["nSchemeCode"].ToString().Trim();
                        }
                        strFrequency = dtTransactionDetails.Rows[0]["sFrequency"].ToString().Trim();
                        // nTotalDues is converted as an object here. A DBNull value throws
                        // InvalidCastException, unlike the FormatException an empty string would
                        // give.
                        intEnrollmentPeriod = Convert.ToInt32(dtTransactionDetails.Rows[0]["nTotalDues"]);
                        // This replaces the constructor's default of 1, which the cancel routing
                        // and the notice rules later test.
                        intInstallmentId = Convert.ToInt32(dtTransactionDetails.Rows[0]["nInstallmentId"].ToString());
                        intRemainingDues = Convert.ToInt32(dtTransactionDetails.Rows[0]["nRemainingDues"]);
                        // Dates are parsed with the current culture and stored as dd-MM-yyyy text.
                        // For example, a start date of 5 March 2024 is stored as "05-03-2024".
                        strStartingDate = Convert.ToDateTime(dtTransactionDetails.Rows[0]["StartDate"].ToString()).ToString("dd-MM-yyyy");
                        strInstallmentDate = Convert.ToDateTime(dtTransactionDetails.Rows[0]["dtNextTransactionDate"].ToString()).ToString("dd-MM-yyyy");
                        intConsFailedAttempts = Convert.ToInt32(dtTransactionDetails.Rows[0]["nConsFailedAttempts"]);
                        // The registration number is copied only when present, so an earlier value
                        // survives a NULL.
                        if (!string.IsNullOrEmpty(dtTransactionDetails.Rows[0]["sSIPRegNo"].ToString()))
                        {
                            strSIPRegNo = dtTransactionDetails.Rows[0]["sSIPRegNo"].ToString().Trim();
                        }
                        break;
                    // TO and STP share one branch, which also reads the in-leg transaction number
                    // and the in-scheme.
                    case "TO":
                    case "STP":

                        if (strTransactionMode == "4")
                        {
                            strSchemeCode = dtTransactionDetails.Rows[0]["nSchemeCode"].ToString().Trim();

                        }
                        strInTransactionSeqNo = dtTransactionDetails.Rows[0]["nInTransactionNo"].ToString().Trim();
                        strOption = dtTransactionDetails.Rows[0]["sOption"].ToString().Trim();
                        strFrequency = dtTransactionDetails.Rows[0]["sFrequency"].ToString().Trim();
                        intEnrollmentPeriod = Convert.ToInt32(dtTransactionDetails.Rows[0]["nTotalDues"].ToString());
                        strStartingDate = Convert.ToDateTime(dtTransactionDetails.Rows[0]["StartDate"].ToString()).ToString("dd-MM-yyyy");
                        strInstallmentDate = Convert.ToDateTime(dtTransactionDetails.Rows[0]["dtNextTransactionDate"].ToString()).ToString("dd-MM-yyyy");
                        // For STP and SWP, the instalment amount replaces the amount read from
                        // table 0.
                        dblAmount = Convert.ToDouble(dtTransactionDetails.Rows[0]["nInstallmentAmount"].ToString());
                        intInstallmentId = Convert.ToInt32(dtTransactionDetails.Rows[0]["nInstallmentId"].ToString());
                        // For TO and STP the in-scheme comes from nInSchemeCode. The switch branch
                        // below uses nSchemeCode instead.
                        strInSchemeCode = dtTransactionDetails.Rows[0]["nInSchemeCode"].ToString().Trim();
                        intRemainingDues = Convert.ToInt32(dtTransactionDetails.Rows[0]["nRemainingDues"]);
                        intConsFailedAttempts = Convert.ToInt32(dtTransactionDetails.Rows[0]["nConsFailedAttempts"]);
                        if (!string.IsNullOrEmpty(dtTransactionDetails.Rows[0]["sSIPRegNo"].ToString()))
                        {
                            strSIPRegNo = dtTransactionDetails.Rows[0]["sSIPRegNo"].ToString().Trim();
                        }

                        break;


                    // SWP reads the same schedule columns as STP but has no in-leg, so
                    // InTransactionSeqNo and InSchemeCode keep their earlier values.
                    case "SWP":
                        if (strTransactionMode == "4")
                        {
                            strSchemeCode = dtTransactionDetails.Rows[0]["nSchemeCode"].ToString().Trim();

                        }
                        strOption = dtTransactionDetails.Rows[0]["sOption"].ToString().Trim();
                        strFrequency = dtTransactionDetails.Rows[0]["sFrequency"].ToString().Trim();
                        intEnrollmentPeriod = Convert.ToInt32(dtTransactionDetails.Rows[0]["nTotalDues"].ToString());
                        strStartingDate = Convert.ToDateTime(dtTransactionDetails.Rows[0]["StartDate"].ToString()).ToString("dd-MM-yyyy");
                        strInstallmentDate = Convert.ToDateTime(dtTransactionDetails.Rows[0]["dtNextTransactionDate"].ToString()).ToString("dd-MM-yyyy");
                        dblAmount = Convert.ToDouble(dtTransactionDetails.Rows[0]["nInstallmentAmount"].ToString());
                        intInstallmentId = Convert.ToInt32(dtTransactionDetails.Rows[0]["nInstallmentId"].ToString());
                        intRemainingDues = Convert.ToInt32(dtTransactionDetails.Rows[0]["nRemainingDues"]);
                        intConsFailedAttempts = Convert.ToInt32(dtTransactionDetails.Rows[0]["nConsFailedAttempts"]);
                        if (!string.IsNullOrEmpty(dtTransactionDetails.Rows[0]["sSIPRegNo"].ToString()))
                        {
                            strSIPRegNo = dtTransactionDetails.Rows[0]["sSIPRegNo"].ToString().Trim();
                        }
                        break;

                    case "Switch":
                    // For a switch, table 1 holds the other leg. Its scheme code becomes the
                    // in-scheme, and the out scheme from table 0 is kept.
                    case "SO":
                        // Only the in-leg number and scheme are read, and the schedule fields keep
                        // their defaults for switch orders.
                        strInTransactionSeqNo = dtTransactionDetails.Rows[0]["nInTransactionNo"].ToString().Trim();
                        strInSchemeCode = dtTransactionDetails.Rows[0]["nSchemeCode"].ToString().Trim();
                        break;
                }
                // This is set whenever table 1 has a row, even for types that no case handles.
                bDetailsRetrieved = true;
            }
        }

        /// <summary>
        /// This method cancels or rejects a loaded order and, on success, queues a client notice.
        /// Mode 5 means reject. Any other mode means cancel.
        /// </summary>
        public GenericResponse CancelOrRejectTransaction(int intMode, string strAdminWAUserId, string strRejectionReason, string strMFConnString, bool bXPlazaEnabled, string strExchOrderNo, string strBSEUCCMode = "", bool bCheckStatus = true)
        {
            // Messages is created here so that every branch below can add to it without a null
            // check.
            GenericResponse objResponse = new GenericResponse();
            objResponse.Messages = new List<string>();
            int intStatusCheck;
            // Mode 3 acts only on orders with status 1. Every other mode, including reject, needs
            // status 2. Passing bCheckStatus as false skips this guard, and
            // CancelOnlineTransaction relies on that default being true.
            if (intMode == 3)
                intStatusCheck = 1;
            else
                intStatusCheck = 2;

            // For example, mode 3 on an order with status 2 returns MF11 at once and changes no
            // data. Mode 5 on the same order passes the guard.
            if (bCheckStatus && intOrderStatus != intStatusCheck)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF11"));
                objResponse.ResponseStatus = false;
                return objResponse;
            }

            bool isSuccess = false;

            // Routing rules. Anything that is not a purchase or SIP goes through the plain path. A
            // first SIP instalment with no gateway reference also goes through the plain path. Any
            // other order with no gateway reference likewise uses the plain path. Only purchases
            // and SIPs that carry a gateway reference go through the refund path.
            if ((strTransactionType != "P") && (strTransactionType != "SIP"))
            {
                // Types other than P and SIP, such as R, SWP, SO or TO, take this path whatever
                // their gateway reference.
                isSuccess = CancelNormalTransaction(intMode, strAdminWAUserId, strRejectionReason, strMFConnString);
            }
            else if (strTransactionType == "SIP" && InstallmentId == 1 && strPGRefNo.Trim().Length == 0)
            {
                isSuccess = CancelNormalTransaction(intMode, strAdminWAUserId, strRejectionReason, strMFConnString);
            }
            else if (strPGRefNo.Trim().Length == 0)
            {
                isSuccess = CancelNormalTransaction(intMode, strAdminWAUserId, strRejectionReason, strMFConnString);
            }
            else
            {
                // The refund path builds its connections from the user record, so strMFConnString
                // is not used on this branch.
                isSuccess = CancelPurchaseOrSIPTransaction(intMode, strAdminWAUserId, strRejectionReason, bXPlazaEnabled, strExchOrderNo, strBSEUCCMode);
            }



            // Client notices are queued only after the database work succeeded, so a failed
            // cancellation never tells the client it was cancelled.
            if (isSuccess)
            {
                // Mode 5 adds MF10 and any other mode adds MF9. The same mode rule chooses between
                // the rejection and cancellation formats in SendCancelOrRejectOrdMsgToeBuzz.
                if (intMode == 5)
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF10"));
                }
                else
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF9"));
                }
                // The notice uses this object's loaded fields, such as type, scheme, amount and
                // units. The details must be loaded before this call.
                SendCancelOrRejectOrdMsgToeBuzz(intMode, strRejectionReason);
            }
            else
            {
                // A false result from either path adds MF8, including a plain procedure that
                // reported zero affected rows.
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF8"));
            }

            // ResponseStatus is not assigned on the success or failure branches of this method, so
            // the outcome shows through Messages.
            return objResponse;
        }

        /// <summary>
        /// This method handles a cancel request placed online. Status 11 is refused. Status 1 is
        /// cancelled at once. Status 2, or a SIP at status 3 or 10, is only validated here. When it
        /// passes, TransactionMode is set to "3" and no cancellation is done in this method.
        /// </summary>
        public GenericResponse CancelOnlineTransaction(int intMode, string strAdminWAUserId, string strRejectionReason, string strMFConnString, bool bXPlazaEnabled, string strExchOrderNo, string strBSEUCCMode = "")
        {
            GenericResponse objResponse = new GenericResponse();
            objResponse.Messages = new List<string>();

            // Holiday status is refreshed before the Scheme object below evaluates cut-off time.
            MFCommonMethods.GetHolidaysStatus();

            if (intOrderStatus == 11)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF11"));
                objResponse.ResponseStatus = false;
            }
            else if (intOrderStatus == 1)//Cancel or Reject not allowed on confirmed transactions
            {
                // bCheckStatus is true through its default, so at status 1 only mode 3 passes the
                // guard. For example, mode 5 at status 1 gets MF11 from CancelOrRejectTransaction.
                objResponse = CancelOrRejectTransaction(intMode, strAdminWAUserId, strRejectionReason, strMFConnString, bXPlazaEnabled, strExchOrderNo, strBSEUCCMode);
            }
            else if (intOrderStatus == 2 || ((intOrderStatus == 3 || intOrderStatus == 10) && strTransactionType == "SIP"))
            {
                // Only order channel 1 goes through the exchange checks. Other channels at these
                // statuses fall to the branch below.
                if (OrderChannel == 1)
                {
                    // The gateway is checked per exchange code. A closed gateway blocks the cancel
                    // only when the order is not past cut-off, because the cut-off message takes
                    // precedence.
                    bool bGatewayStatus = MFManager.CheckGatewayStatus(intExchangeCode);

                    // The Scheme object receives this order and configuration values rather than
                    // strMFConnString. Only its IsPostCutOffTime is read below.
                    Scheme objScheme = new Scheme(this, LORVETRO.GenericBL.GenericConfigManager.MF_CONN_STRING, LORVETRO.GenericBL.ConfigManager.XPLAZA_ACTIVE_STATUS);

                    // bValid controls only the mode change. ResponseStatus and Messages can record
                    // failures that still leave it true.
                    bool bValid = true;
                    if (strTransactionType == "SIP")
                    {
                        if (intOrderStatus != 2 && intOrderStatus != 3 && intOrderStatus != 10)
                        {
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF11"));
                            objResponse.ResponseStatus = false;
                            bValid = false;
                        }
                        // An unregistered SIP adds a message and marks the response as failed. It
                        // does not clear bValid, so TransactionMode can still be set to "3".
                        if (string.IsNullOrEmpty(SIPRegNo))
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add("SIP Not Registered");
                        }
                    }
                    else if (intOrderStatus != 2)
                    {
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF11"));
                        objResponse.ResponseStatus = false;
                        bValid = false;
                    }

                    // The exchange order date is parsed with the current culture. An order placed
                    // on any day other than today cannot be cancelled. This check also leaves
                    // bValid unchanged.
                    if (!string.IsNullOrEmpty(ExchOrderDate))
                    {
                        // Convert.ToDateTime throws on text the current culture cannot parse, and
                        // nothing in this method catches it.
                        if (Convert.ToDateTime(ExchOrderDate).Date != DateTime.Now.Date)
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF247"));
                        }
                    }
                    // Past cut-off, and a closed gateway, both stop the mode change. Messages
                    // build up, so the caller can receive several reasons at once.
                    if (objScheme.IsPostCutOffTime)
                    {
                        objResponse.ResponseStatus = false;
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF256"));
                        bValid = false;
                    }
                    else if (!bGatewayStatus)
                    {
                        objResponse.ResponseStatus = false;
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF257"));
                        bValid = false;
                    }

                    if (bValid)
                    {
                        // Mode "3" is the marker the caller reads to send the cancellation on to
                        // the exchange.
                        TransactionMode = "3";
                    }
                }
                else if (intOrderStatus != 1)
                {
                    // Transaction Id Already Updated by Someone. So Can not Cancel the Transaction Now.
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF11"));
                    objResponse.ResponseStatus = false;
                    return objResponse;
                }
            }
            else
            {
                //Invalid Order Status.
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF8"));
            }

            return objResponse;
        }

        /// <summary>
        /// This method reverses an order that was paid through the gateway. It cancels or rejects
        /// the order, then writes refund requests for the amount the client paid. All writes inside
        /// the try block run under per-database transactions. On any exception those not yet
        /// committed are rolled back, the error is logged and false is returned.
        /// </summary>
        public bool CancelPurchaseOrSIPTransaction(int intMode, string strAdminWAUserId, string strRejectionReason, bool bXPlazaEnabled, string strExchOrderNo, string strBSEUCCMode)
        {
            // This is true only for users where OdinUser is set. It controls every broking step,
            // including the commit, rollback and dispose.
            bool bBrokerClient = false;
            bool bSuccess = false;
            Database objPGWDataBase = null;
            Database objMFDataBase = null;
            Database objBrokingDataBase = null;
            DbCommand objCancelTransactionCommand = null;
            DbCommand objBalanceUpdateCommand = null;
            DbCommand objBalanceUpdateCommandBroking = null;
            DbConnection objCancelTransConn = null;
            DbTransaction objCancelTransTran = null;

            DbConnection objPGWConn = null;
            DbTransaction objPGWTran = null;

            DbConnection objBrokingConn = null;
            DbTransaction objBrokingTran = null;

            // The user record decides which connection strings are used. Only users where OdinUser
            // is true get a third, broking database connection and transaction.
            UserBL.User objUser = new UserBL.User(strUserId, strGroupId);

            // The order and gateway databases come from the user record. This method takes no
            // connection string parameter.
            objMFDataBase = DatabaseFactory.CreateDatabase(objUser.UserInfo.MFConString, true);
            objPGWDataBase = DatabaseFactory.CreateDatabase(objUser.UserInfo.PGWDBConString, true);

            if (objUser.OdinUser)
            {
                bBrokerClient = true;
                objBrokingDataBase = DatabaseFactory.CreateDatabase(objUser.UserInfo.OMConString, true);
            }
            try
            {
                // This is created inside the try block and used here only to produce the refund
                // reference number.
                RMSComp.clsFundAllocation objFundAllocation = new RMSComp.clsFundAllocation();

                // The connections are opened in a fixed order: order database, payment gateway,
                // then broking. The finally block closes and disposes them in the same order.
                objCancelTransConn = objMFDataBase.CreateConnection();
                objCancelTransConn.Open();
                // The transactions are opened before any write, so the cancel row and the refund
                // rows stay uncommitted until the commit block.
                objCancelTransTran = objCancelTransConn.BeginTransaction();

                objPGWConn = objPGWDataBase.CreateConnection();
                objPGWConn.Open();
                objPGWTran = objPGWConn.BeginTransaction();

                if (bBrokerClient)
                {
                    objBrokingConn = objBrokingDataBase.CreateConnection();
                    objBrokingConn.Open();
                    objBrokingTran = objBrokingConn.BeginTransaction();
                }

                // Mode 5 rejects the order and records the reason and exchange order number. Every
                // other mode deletes, or cancels, the order without a reason.
                if (intMode == 5)
                {
                    // The reject call carries the reason and the exchange order number. Its
                    // arguments must follow the procedure's parameter order.
                    objCancelTransactionCommand = objMFDataBase.GetStoredProcCommand("stp_MFRejectTransaction", strUserId, strGroupId, strTransactionSeqNo, strBaseTransactionSeqNo, intExchangeCode, strSchemeCode, strTransactionType, strAdminWAUserId, strRejectionReason, strExchOrderNo);
                }
                else
                {
                    objCancelTransactionCommand = objMFDataBase.GetStoredProcCommand("stp_MFDeleteTransaction", strUserId, strGroupId, strTransactionSeqNo, strBaseTransactionSeqNo, intExchangeCode, strSchemeCode, strTransactionType, strAdminWAUserId);
                }

                // Passing the transaction runs the command on that transaction's connection, so
                // the change stays uncommitted until objCancelTransTran commits.
                objMFDataBase.ExecuteNonQuery(objCancelTransactionCommand, objCancelTransTran);

                DataSet dsAmountCredit = null;

                // This read uses its own command outside the gateway transaction, so it sees only
                // committed payment rows.
                dsAmountCredit = objPGWDataBase.ExecuteDataSet("stp_GetOrderTxnDetails", strUserId, strPGRefNo, strGroupId);

                string ConnectionStringParam = objUser.UserInfo.PGWDBConString;
                string omConnection = objUser.UserInfo.OMConString;
                string webConnection = objUser.UserInfo.WEBADMINConString;
                // One reference number is made per call. Every refund row written below and the
                // description update after the commits share it, so they all point to the same
                // fund allocation.
                string strPGTxnRefNo = objFundAllocation.UniqueRefrenceNo(ConnectionStringParam);

                DataRow drwFundResults = null;

                // If no payment rows are found, no refund is written. The order cancellation still
                // commits and the call reports success.
                int intDataSetCount = dsAmountCredit.Tables[0].Rows.Count;
                if (intDataSetCount > 0)
                {
                    // Every returned row is examined, so a client with several payment rows under
                    // one reference can receive several refund rows.
                    for (int intSetLength = 0; intSetLength < intDataSetCount; intSetLength++)
                    {
                        drwFundResults = dsAmountCredit.Tables[0].Rows[intSetLength];
                        // The stored procedure is already filtered by user, payment reference and
                        // group. Each row is still checked against this order's own values after
                        // trimming, so a row from another client or payment is never credited
                        // back.
                        if (drwFundResults["sClientId"].ToString().Trim() == strUserId.Trim() && drwFundResults["sTxnRefNo"].ToString().Trim() == strPGRefNo.Trim() && drwFundResults["sGroupId"].ToString().Trim() == strGroupId.Trim())
                        {

                            string strAmt = string.Empty;
                            string strPaymentType = string.Empty;
                            // This local hides the dblAmount field, so working out the refund
                            // never changes the order's Amount.
                            double dblAmount = 0;

                            strAmt = drwFundResults["nAmount"].ToString();
                            if (!string.IsNullOrEmpty(strAmt))
                            {
                                dblAmount = Convert.ToDouble(strAmt);
                            }

                            // The gateway record holds the paid amount with the opposite sign, so
                            // the value is negated before use. For example, an nAmount of -5000
                            // becomes a refund of 5000, and an nAmount of 5000 becomes -5000,
                            // which the check below skips. An empty nAmount stays 0 and is also
                            // skipped.
                            dblAmount = -1 * dblAmount;

                            // nProductCode is turned into text and compared as a string. It is
                            // also passed on as the payment type of the refund row.
                            strPaymentType = drwFundResults["nProductCode"].ToString();
                            if (dblAmount > 0)
                            {
                                // Payment product codes 1 and 3 are never refunded by this method.
                                // Any other code gets a fund allocation request in the gateway
                                // database, and for broker clients the same request goes to the
                                // broking database.
                                if (strPaymentType != "1" && strPaymentType != "3" && strBSEUCCMode == "MFI")
                                {
                                    double dblPayAmount = dblAmount;
                                    objBalanceUpdateCommand = objPGWDataBase.GetStoredProcCommand("stp_PGInsertFundAllocationRequest", strPaymentType, strUserId, dblPayAmount, strPGTxnRefNo, "MF", strAdminWAUserId, strGroupId);
                                    objPGWDataBase.ExecuteNonQuery(objBalanceUpdateCommand, objPGWTran);
                                    if (bBrokerClient)
                                    {

                                        // The broking copy uses the same amount and reference
                                        // number as the gateway row, so the two systems can be
                                        // matched.
                                        objBalanceUpdateCommandBroking = objBrokingDataBase.GetStoredProcCommand("stp_PGInsertFundAllocationRequest", strPaymentType, strUserId, dblPayAmount, strPGTxnRefNo, "MF", strAdminWAUserId, strGroupId);
                                        objBrokingDataBase.ExecuteNonQuery(objBalanceUpdateCommandBroking, objBrokingTran);
                                    }
                                }
                                else if (strPaymentType != "1" && strPaymentType != "3")
                                {
                                    double dblPayAmount = dblAmount;
                                    objBalanceUpdateCommand = objPGWDataBase.GetStoredProcCommand("stp_PGInsertFundAllocationRequest", strPaymentType, strUserId, dblPayAmount, strPGTxnRefNo, "MF", strAdminWAUserId, strGroupId);
                                    objPGWDataBase.ExecuteNonQuery(objBalanceUpdateCommand, objPGWTran);
                                    if (bBrokerClient)
                                    {
                                        objBalanceUpdateCommandBroking = objBrokingDataBase.GetStoredProcCommand("stp_PGInsertFundAllocationRequest", strPaymentType, strUserId, dblPayAmount, strPGTxnRefNo, "MF", strAdminWAUserId, strGroupId);
                                        objBrokingDataBase.ExecuteNonQuery(objBalanceUpdateCommandBroking, objBrokingTran);
                                    }
                                }
                            }
                        }
                    }
                }

                // Each database has its own connection and transaction, and each commits on its
                // own. The order is the order database, then the payment gateway, then broking for
                // broker clients. The refund rows become visible only after the order itself has
                // been cancelled or rejected.
                objCancelTransTran.Commit();
                // Clearing each variable after its commit keeps the catch block from rolling that
                // transaction back. If the gateway commit then fails, the order cancellation stays
                // committed while the refund rows are rolled back.
                objCancelTransTran = null;
                objPGWTran.Commit();
                objPGWTran = null;

                if (bBrokerClient)
                {
                    objBrokingTran.Commit();
                    objBrokingTran = null;
                }

                // This runs after all commits and outside any transaction. It only labels the
                // refund already written under strPGTxnRefNo. Convert.ToInt32 throws if the scheme
                // code is not numeric.
                string strSchemeNameGet = MFManager.GetAMCSchemeName(strAMCCode, Convert.ToInt32(strSchemeCode), objUser.UserInfo.MFConString);


                string strDesc = "MF - " + strSchemeNameGet;

                // With "MFI", an OdinUser gets the description on both the gateway and the broking
                // rows. Any other mode updates only the gateway row, even for an OdinUser whose
                // broking rows were written.
                if (strBSEUCCMode == "MFI")
                {
                    if (objUser.OdinUser)
                    {
                        objPGWDataBase.ExecuteNonQuery("stp_PGUpdateTransactionDesc", strPGTxnRefNo, strDesc);
                        objBrokingDataBase.ExecuteNonQuery("stp_PGUpdateTransactionDesc", strPGTxnRefNo, strDesc);
                    }
                    else
                    {
                        objPGWDataBase.ExecuteNonQuery("stp_PGUpdateTransactionDesc", strPGTxnRefNo, strDesc);
                    }
                }
                else
                {
                    objPGWDataBase.ExecuteNonQuery("stp_PGUpdateTransactionDesc", strPGTxnRefNo, strDesc);
                }
                bSuccess = true;

            }
            catch (Exception objException)
            {
                bSuccess = false;
                LORVETRO.GenericBL.ErrorLog.WriteLog("TransactionDetails.cs", "CancelOrRejectTransaction()", LORVETRO.GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, objException);
                if (objCancelTransTran != null)
                    objCancelTransTran.Rollback();
                if (objPGWTran != null)
                    objPGWTran.Rollback();

                if (bBrokerClient && objBrokingTran != null)
                {
                    objBrokingTran.Rollback();
                }
            }
            finally
            {
                // The finally block runs on both success and failure and closes and disposes each
                // connection. The broking connection exists only for broker clients, which is why
                // it is guarded.
                if (objCancelTransConn.State != System.Data.ConnectionState.Closed)
                {
                    objCancelTransConn.Close();
                }
                objCancelTransConn.Dispose();

                if (objPGWConn.State != System.Data.ConnectionState.Closed)
                {
                    objPGWConn.Close();
                }
                objPGWConn.Dispose();

                if (bBrokerClient)
                {
                    if (objBrokingConn.State != System.Data.ConnectionState.Closed)
                    {
                        objBrokingConn.Close();
                    }
                    objBrokingConn.Dispose();
                }
            }

            return bSuccess;
        }
        /// <summary>
        /// This method cancels or rejects an order that needs no refund. It runs a single stored
        /// procedure outside any explicit transaction.
        /// </summary>
        public bool CancelNormalTransaction(int intMode, string strAdminId, string strRejectionReason, string strMFConnection)
        {
            bool bSuccess = false;
            Database objMFDataBase = DatabaseFactory.CreateDatabase(strMFConnection, true);
            int intResults = 0;
            // For example, type "TO" in mode 5 calls stp_MFDeleteSTPTransaction with "REC" and the
            // reason. Type "R" in mode 3 calls stp_MFDeleteTransaction, which takes no reason.
            if (intMode == 5)
            {
                switch (strTransactionType)
                {
                    // Switch legs are addressed by the base transaction number only, so both the
                    // in and out legs share one call.
                    case "SI":
                    case "SO":
                        // "REC" marks a rejection and "CAN" marks a cancellation for the switch
                        // and STP procedures. The reason text is passed in both cases.
                        intResults = objMFDataBase.ExecuteNonQuery("stp_MFDeleteSwitchTransaction", strUserId, strGroupId, intExchangeCode, strBaseTransactionSeqNo, strAdminId, "REC", strRejectionReason);
                        break;
                    // STP legs need both the leg number and the base number.
                    case "TI":
                    case "TO":
                        intResults = objMFDataBase.ExecuteNonQuery("stp_MFDeleteSTPTransaction", strUserId, strGroupId, intExchangeCode, strTransactionSeqNo, strBaseTransactionSeqNo, strAdminId, "REC", strRejectionReason);
                        break;
                    default:
                        // All other types, including P, R, SIP and SWP, use the general reject
                        // procedure, keyed by the transaction and base numbers.
                        intResults = objMFDataBase.ExecuteNonQuery("stp_MFRejectTransaction", strUserId, strGroupId, strTransactionSeqNo, strBaseTransactionSeqNo, intExchangeCode, strSchemeCode, strTransactionType, strAdminId, strRejectionReason);
                        break;
                }
            }
            else
            {
                switch (strTransactionType)
                {
                    case "SI":
                    case "SO":
                        intResults = objMFDataBase.ExecuteNonQuery("stp_MFDeleteSwitchTransaction", strUserId, strGroupId, intExchangeCode, strBaseTransactionSeqNo, strAdminId, "CAN", strRejectionReason);
                        break;
                    case "TI":
                    case "TO":
                        intResults = objMFDataBase.ExecuteNonQuery("stp_MFDeleteSTPTransaction", strUserId, strGroupId, intExchangeCode, strTransactionSeqNo, strBaseTransactionSeqNo, strAdminId, "CAN", strRejectionReason);
                        break;
                    default:
                        // The general delete procedure receives no reason, so strRejectionReason
                        // is dropped for these types when cancelling.
                        intResults = objMFDataBase.ExecuteNonQuery("stp_MFDeleteTransaction", strUserId, strGroupId, strTransactionSeqNo, strBaseTransactionSeqNo, intExchangeCode, strSchemeCode, strTransactionType, strAdminId);
                        break;
                }

            }

            // Success means the procedure reported at least one affected row. A return of 0,
            // meaning nothing was changed, is treated as failure.
            if (intResults == 0)
            {
                bSuccess = false;
            }
            else
            {
                // ExecuteNonQuery returns the affected-row count, so any non-zero value, including
                // a negative one, counts as success.
                bSuccess = true;
            }
            return bSuccess;
        }

        /// <summary>
        /// This method queues a client message for a cancelled or rejected order. Mode 5 sends
        /// rejection formats and every other mode sends cancellation formats. Each type is sent
        /// only when its config switch is "ON".
        /// </summary>
        public void SendCancelOrRejectOrdMsgToeBuzz(int intMode, string strRejectionReason)
        {
            if (intMode == 5)
            {
                // The format object is created on each call and is used only to build the message
                // text.
                MsgFormats objMsgFormats = new MsgFormats();
                // ToString on these strings throws if the field is null. The initialisers and
                // loaders store empty strings rather than null, but a caller that assigns null
                // stops the message.
                string Type = TransactionType.ToString();
                string Scheme = SchemeName.ToString();
                string Amt = Amount.ToString();
                string Unit = Units.ToString();
                string FolioNo = this.FolioNo.ToString();
                string Mutual = AMCName.ToString();
                // strRejectionReason must not be null, because ToString is called on it before any
                // type check.
                string RejectReason = strRejectionReason.ToString();
                string UserId = this.UserId.ToString();
                string GroupId = this.GroupId.ToString();
                // The type checks are separate if statements, but each tests a different code, so
                // at most one rejection message is queued.
                if (Type == "P" && MFConfigManager.MF_PURCHASE_ORDER_REJECTED == "ON")
                {
                    // Messages go to the queue path from configuration, with a label for each
                    // type, such as MFPURCHASE here.
                    MFCommonMethods.WriteRequestToQueue(objMsgFormats.RejectedMsgFormat("4", UserId, GroupId, Type, Scheme, Amt, FolioNo, Mutual, RejectReason), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFPURCHASE");
                }
                if (Type == "R" && MFConfigManager.MF_REDEEM_ORDER_REJECTED == "ON")
                {
                    // Amount is a double, so a zero amount prints as "0". In that case the units
                    // are sent instead. A redemption by units, for example 12.5 units with amount
                    // 0, reports "12.5".
                    if (Amt == "" || Amt == null || Amt == "0")
                    {
                        MFCommonMethods.WriteRequestToQueue(objMsgFormats.RejectedMsgFormat("10", UserId, GroupId, Type, Scheme, Unit, FolioNo, Mutual, RejectReason), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFREDEEM");
                    }
                    else
                    {
                        MFCommonMethods.WriteRequestToQueue(objMsgFormats.RejectedMsgFormat("10", UserId, GroupId, Type, Scheme, Amt, FolioNo, Mutual, RejectReason), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFREDEEM");
                    }
                }
                // SIP rejection notices go out for any instalment. Only the cancellation notices
                // check InstallmentId.
                if (Type == "SIP" && MFConfigManager.MF_SIP_ORDER_REJECTED == "ON")
                {
                    MFCommonMethods.WriteRequestToQueue(objMsgFormats.RejectedMsgFormat("16", UserId, GroupId, Type, Scheme, Amt, FolioNo, Mutual, RejectReason), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSIP");
                }
                if (Type == "SWP" && MFConfigManager.MF_SWP_ORDER_REJECTED == "ON")
                {
                    MFCommonMethods.WriteRequestToQueue(objMsgFormats.RejectedMsgFormat("25", UserId, GroupId, Type, Scheme, Amt, FolioNo, Mutual, RejectReason), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWP");
                }
                // Only TO is matched for STP rejections, so a TI order gets no rejection notice.
                if (Type == "TO" && MFConfigManager.MF_STP_ORDER_REJECTED == "ON")
                {
                    MFCommonMethods.WriteRequestToQueue(objMsgFormats.RejectedMsgFormat("33", UserId, GroupId, Type, Scheme, Amt, FolioNo, Mutual, RejectReason), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSTP");
                }
                // Only SO is matched for switch rejections, so an SI order gets no rejection
                // notice. The cancellation branch accepts both.
                if (Type == "SO" && MFConfigManager.MF_SWITCH_ORDER_REJECTED == "ON")
                {
                    if (Amt == "" || Amt == null || Amt == "0")
                    {
                        MFCommonMethods.WriteRequestToQueue(objMsgFormats.RejectedMsgFormat("42", UserId, GroupId, Type, Scheme, Unit, FolioNo, Mutual, RejectReason), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWITCH");
                    }
                    else
                    {
                        MFCommonMethods.WriteRequestToQueue(objMsgFormats.RejectedMsgFormat("42", UserId, GroupId, Type, Scheme, Amt, FolioNo, Mutual, RejectReason), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWITCH");
                    }
                }
            }
            else
            {
                // Cancellation messages carry the amount, units and time, but no folio or AMC
                // name.
                MsgFormats objMsgFormats = new MsgFormats();
                string Type = TransactionType.ToString();
                string Scheme = SchemeName.ToString();
                string Amt = Amount.ToString();
                string Unit = Units.ToString();
                string UserId = this.UserId.ToString();
                string GroupId = this.GroupId.ToString();
                // The cancel time is taken when the message is built, in 12-hour format with AM or
                // PM.
                string Time = System.DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss tt");
                if (Type == "P" && MFConfigManager.MF_PURCHASE_ORDER_CANCELLED == "ON")
                {
                    // A purchase cancellation sends the amount and units as printed, zeros
                    // included. Only R and switch orders blank out zero values.
                    MFCommonMethods.WriteRequestToQueue(objMsgFormats.CancelMsgFormat("6", UserId, GroupId, Type, Scheme, Amt, Unit, Time), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFPURCHASE");
                }
                if (Type == "R" && MFConfigManager.MF_REDEEM_ORDER_CANCELLED == "ON")
                {
                    // Amount and units are converted back from strings made with the same culture.
                    // A zero or negative value is sent as an empty field, so the message shows
                    // only the part that was entered.
                    if (Convert.ToDouble(Amt) <= 0)
                    {
                        Amt = "";
                    }
                    if (Convert.ToDouble(Unit) <= 0)
                    {
                        Unit = "";
                    }
                    MFCommonMethods.WriteRequestToQueue(objMsgFormats.CancelMsgFormat("12", UserId, GroupId, Type, Scheme, Amt, Unit, Time), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFREDEEM");
                }
                // Cancellation notices for SIP, SWP and STP go out only for the first instalment.
                // Cancelling a later instalment is silent.
                if (Convert.ToInt32(InstallmentId) == 1 && Type == "SIP" && MFConfigManager.MF_SIP_ORDER_CANCELLED == "ON")
                {
                    MFCommonMethods.WriteRequestToQueue(objMsgFormats.CancelMsgFormat("18", UserId, GroupId, Type, Scheme, Amt, Unit, Time), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSIP");
                }

                if (Convert.ToInt32(InstallmentId) == 1 && Type == "SWP" && MFConfigManager.MF_SWP_ORDER_CANCELLED == "ON")
                {
                    MFCommonMethods.WriteRequestToQueue(objMsgFormats.CancelMsgFormat("27", UserId, GroupId, Type, Scheme, Amt, Unit, Time), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWP");
                }
                // Unlike rejections, STP cancellations match both TI and TO.
                if (Convert.ToInt32(InstallmentId) == 1)
                {
                    if ((strTransactionType == "TI" || strTransactionType == "TO") && MFConfigManager.MF_STP_ORDER_CANCELLED == "ON")
                    {
                        MFCommonMethods.WriteRequestToQueue(objMsgFormats.CancelMsgFormat("35", UserId, GroupId, Type, Scheme, Amt, Unit, Time), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSTP");
                    }
                }

                // Switch cancellations go out for SO and SI at any instalment, with zero amount or
                // units blanked as for R. For example, amount 0 with 12.5 units sends an empty
                // amount and "12.5".
                if ((strTransactionType == "SO" || strTransactionType == "SI") && MFConfigManager.MF_SWITCH_ORDER_CANCELLED == "ON")
                {
                    if (Convert.ToDouble(Amt) <= 0)
                    {
                        Amt = "";
                    }
                    if (Convert.ToDouble(Unit) <= 0)
                    {
                        Unit = "";
                    }
                    MFCommonMethods.WriteRequestToQueue(objMsgFormats.CancelMsgFormat("44", UserId, GroupId, Type, Scheme, Amt, Unit, Time), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWITCH");
                }
            }
        }
        /// <summary>
        /// This method exports orders for one registrar. Rows come either from the caller, when
        /// bListFetched is true, or from the database using this object's AMC, type and scheme
        /// fields as filters. A batch id is reserved first, even when no rows are found.
        /// </summary>
        public GenericResponse ExportTransaction(string strRTACode, string strDBFFilepath, string strDBFFileName, string strFundFilePath, string strFundFileName, string strCAMSFilePath, string strFromDate, string strToDate, int intExportOption, string strAdminId, string strAdminGroupId, DataTable dtTransList, bool bListFetched, string strReportFile, string strMFConnectionString, string strMISFilePath, string strMISFileName, string strKarvyAnnexureFilePath, string strRemittPath, string strRemittName, string strMFServiceExecutionPath)
        {
            GenericResponse objResponse = new GenericResponse();

            DataTable dtTransactionList = null;
            // The same id is passed to the registrar export and to the export record, which ties
            // the file to its log row.
            string exportId = MFManager.GetUniqueBatchId("ExportTransaction", "ExportId", strMFConnectionString);

            if (!bListFetched)
            {

                Database objBrokingDataBase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
                // The object must already carry AMCCode, TransactionType and SchemeCode, because
                // they act as the export filters.
                DataSet dsTransList = objBrokingDataBase.ExecuteDataSet("stp_MFGetExportTransactionDetails", strAMCCode, strTransactionType, strFromDate, strToDate, intExportOption, strSchemeCode, strAdminId, strAdminGroupId);

                // When the query returns no tables, ResponseStatus is set to false, and the empty
                // check below then adds "No Records Found".
                if ((dsTransList != null) && (dsTransList.Tables.Count > 0))
                {
                    dtTransactionList = dsTransList.Tables[0];
                }
                else
                {
                    objResponse.ResponseStatus = false;
                }
            }
            else
            {
                // A caller-supplied table is used as it is, and the AMC, type and scheme filters
                // are not applied to it.
                dtTransactionList = dtTransList;
            }

            if (dtTransactionList != null && dtTransactionList.Rows.Count > 0)
            {
                // The registrar code picks which file layout RTA builds.
                RTA objRTA = RTA.CreateRTAObject(strRTACode);
                // A null registrar object marks the response as failed, and no file is built.
                if (objRTA != null)
                {
                    objRTA.RTACode = strRTACode;
                    objRTA.DBFFileName = strDBFFileName;
                    objRTA.DBFFilePath = strDBFFilepath;
                    objRTA.FundFileName = strFundFileName;
                    objRTA.FundFilePath = strFundFilePath;
                    objRTA.CAMSFilePath = strCAMSFilePath;
                    objRTA.MISFileName = strMISFileName;
                    objRTA.MISFilePath = strMISFilePath;
                    objRTA.KarvyAnnexureFilePath = strKarvyAnnexureFilePath;
                    objRTA.RemittName = strRemittName;
                    objRTA.RemittPath = strRemittPath;
                    objRTA.MFServiceExecutionPath = strMFServiceExecutionPath;

                    // The registrar object returns its own response, which replaces the one built
                    // so far, together with its counts and messages.
                    objResponse = objRTA.ExportTransaction(strAMCCode, dtTransactionList, strAdminId, strReportFile,
                                                                strMFConnectionString, exportId);
                }
                else
                {
                    objResponse.ResponseStatus = false;
                }
                // An export record is written whenever rows existed. It uses the counts in the
                // response, which are zero if the registrar step did not run.
                InsertExportRecord(strDBFFileName, strAdminId, objResponse.TotalRecords, objResponse.SucessRecords, objResponse.FailedRecords,strMFConnectionString, exportId);
            }
            else
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add("No Records Found");
            }
            return objResponse;
        }
        /// <summary>
        /// This method writes one log row for an export run: the file name, who ran it, the total,
        /// success and failure counts, and the batch id.
        /// </summary>
        private void InsertExportRecord(string strFileName, string strExportedBy, int intTotRecords, int intSuccess, int intFailed, string strMFConnString, string strExportId)
        {
            Database objMFDataBase = DatabaseFactory.CreateDatabase(strMFConnString, true);
            objMFDataBase.ExecuteNonQuery("stp_MFInsertExportRecord", strFileName, strExportedBy, intTotRecords, intSuccess, intFailed, strExportId);
        }

        /// <summary>
        /// This method returns the in-leg transaction number of an STP order for the given
        /// instalment. If no row is found, it returns an empty string.
        /// </summary>
        public static string GetExportSTPInDetails(string strTransactionNo, string strTransactionType, string strInstallmentId, string strMFConnectionString)
        {
            Database objMFDataBase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            string strInTransactionNo = string.Empty;
            DataTable dtTransactionList = null;
            // The instalment id is sent as text, and only the first row's nTransactionNo is read.
            DataSet dsTransList = objMFDataBase.ExecuteDataSet("stp_MFGetExportSTPInDetails", strTransactionNo, strTransactionType, strInstallmentId);

            if ((dsTransList != null) && (dsTransList.Tables.Count > 0) && (dsTransList.Tables[0].Rows.Count > 0))
            {
                strInTransactionNo = dsTransList.Tables[0].Rows[0]["nTransactionNo"].ToString().Trim();
            }

            return strInTransactionNo;

        }

        /// <summary>
        /// This method writes the import log row. Unlike the export record, it also stores the AMC
        /// code, and its argument order puts the batch id before the counts.
        /// </summary>
        private void InsertImportRecord(string strFileName, string strImportedBy, string strImportId, string strAmcCode, int intTotRecords, int intSuccess, int intFailed, string strMFConnString)
        {
            Database objMFDataBase = DatabaseFactory.CreateDatabase(strMFConnString, true);
            objMFDataBase.ExecuteNonQuery("stp_MFInsertImportRecord", strFileName, strImportedBy, strImportId, strAmcCode, intTotRecords, intSuccess, intFailed);

        }

        /// <summary>
        /// This method imports a registrar confirmation file. The AMC comes from this object's
        /// AMCCode. Each row is validated and inserted on its own, so one bad row is counted as
        /// failed and the import carries on. A client confirmation is queued for every row that
        /// succeeds.
        /// </summary>
        public GenericResponse ImportTransaction(string strFilePath, string strFileName, string strAdminId, string strFileTransactionType, string strTimeStamp, string strImportXmlFilePath, string strMFConnectionString)
        {
            GenericResponse objResponse = new GenericResponse();

            string strRTACode = string.Empty;
            string strDateFormat = string.Empty;
            Hashtable htColumnIndexes = null;
            try
            {
                // The file-load response becomes the method's result, so the row counts and
                // messages added later build up on it.
                objResponse = MFCommonMethods.LoadDBFFile(strFilePath, strFileName);
                // An empty or unreadable file returns the load response unchanged, and nothing is
                // written to the upload log.
                if (objResponse.ResponseStatus && objResponse.ResponseDataset.Tables.Count > 0 && objResponse.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    StringBuilder strImportFailedForTransactions = new StringBuilder();
                    // A timed header line goes to the upload log before any row is processed, so
                    // row errors written later fall under it.
                    strImportFailedForTransactions.Append(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : ");

                    strImportFailedForTransactions.Append("IMPORT FAILED FOR - IMPORT TRANSACTION");
                    LORVETRO.GenericBL.ErrorLog.WriteUploadFileLog(strTimeStamp, strImportFailedForTransactions.ToString());

                    AMCMaster objAMCMaster = new AMCMaster(strMFConnectionString);
                    // Only the AMC code is used as a key. The registrar code and date format from
                    // the result drive the rest of the import.
                    objAMCMaster.GetAMCMaster(strAMCCode, String.Empty, String.Empty);
                    strRTACode = objAMCMaster.RTACode;
                    strDateFormat = objAMCMaster.AMCDateFormat;
                    // The import id is reserved before the rows are read and is stored both on
                    // each inserted row and on the import record.
                    string strImportId = MFManager.GetUniqueBatchId("ImportTrans", "ImportId", strMFConnectionString);

                    int intRTAIndex = RTA.GetRTAIndex(strRTACode);


                    DataSet dsImportFile = new DataSet();
                    // The XML file maps logical column names to positions for each registrar. The
                    // RTA index chooses which mapping is used.
                    dsImportFile.ReadXml(strImportXmlFilePath);

                    if (dsImportFile.Tables.Count > 0 && dsImportFile.Tables[0].Rows.Count > 0)
                    {
                        // The hashtable maps logical names, such as TRADDATE, to column positions
                        // in the file.
                        htColumnIndexes = RTA.GetColumnIndexes(dsImportFile.Tables[0], intRTAIndex);

                        // The date format is validated against the first row's trade date only.
                        // Every row is then parsed with the format that this check returns.
                        string strTradeDate = MFCommonMethods.GetColumnValue(objResponse.ResponseDataset.Tables[0].Rows[0], Convert.ToInt32(htColumnIndexes["TRADDATE"]));
                        // The validator returns the format to use in ResponseString, and that
                        // format is passed to each row's ProcessData call.
                        GenericResponse objDateFormat = AMC.ValidateDateFormat(strDateFormat, strAMCCode, strTradeDate, strTimeStamp);

                        // If the first trade date does not match, no rows are imported and no
                        // import record is written.
                        if (objDateFormat.ResponseStatus)
                        {
                            // One ImportTransaction object is reused for all rows. ClearFields
                            // must run first so values from the previous row do not carry over.
                            ImportTransaction objImportTransaction = new ImportTransaction();

                            foreach (DataRow drImportTransaction in objResponse.ResponseDataset.Tables[0].Rows)
                            {

                                try
                                {
                                    objImportTransaction.ClearFields();
                                    // The count rises before processing, so the row numbers in the
                                    // log start at 1 and match the file. A row that fails
                                    // validation is counted here but not in the success count;
                                    // only the validation call can add it to the failures.
                                    objResponse.TotalRecords = objResponse.TotalRecords + 1;

                                    // AssignValues reads the row by the mapped positions. AdminId
                                    // is then set, and ProcessData converts the values using the
                                    // registrar code and date format. Every row goes through these
                                    // steps in this order.
                                    objImportTransaction.AssignValues(drImportTransaction, htColumnIndexes);
                                    objImportTransaction.AdminId = strAdminId;
                                    objImportTransaction.ProcessData(strRTACode, objDateFormat.ResponseString, strMFConnectionString);

                                    // The shared response is passed in so that validation can add
                                    // its own messages and failure counts to it.
                                    if (objImportTransaction.ValidateTransactionDetails(strRTACode, strFileTransactionType, strTimeStamp, strMFConnectionString, objResponse))
                                    {
                                        // Each row is inserted in its own call, carrying the
                                        // import id shared by the whole file.
                                        GenericResponse objImportDetails = objImportTransaction.InsertTransactionDetails(strImportId, strFileTransactionType, strMFConnectionString);
                                        if (objImportDetails.ResponseStatus)
                                        {

                                            // For example, a 5-row file where every row validates,
                                            // one insert reports failure and one row throws gives
                                            // TotalRecords 5, SucessRecords 3 and FailedRecords 2.
                                            objResponse.SucessRecords = objResponse.SucessRecords + 1;
                                            MsgFormats objMsgFormats = new MsgFormats();
                                            string Type = objImportTransaction.TransactionType.ToString();
                                            string Scheme = objImportTransaction.SchemeName.ToString();
                                            string Amt = objImportTransaction.Amount.ToString();
                                            // The confirmation date is the import day, not the
                                            // trade date in the file.
                                            string Time = System.DateTime.Now.ToString("dd/MM/yyyy");
                                            string Unit = objImportTransaction.Units.ToString();
                                            string ToScheme = objImportTransaction.TargetSchemeName.ToString();
                                            string FolioNo = objImportTransaction.FolioNo.ToString();
                                            string Mutual = objImportTransaction.AMCName.ToString();
                                            string NAV = objImportTransaction.NAV.ToString();
                                            // The confirmation is addressed by the import row's
                                            // UserCode and GroupId, not by this object's UserId.
                                            string UserCode = objImportTransaction.UserCode.ToString();
                                            string GroupId = objImportTransaction.GroupId.ToString();

                                            // Each type code is checked against its own
                                            // configuration switch, and at most one of them
                                            // matches a given row.
                                            if (Type == "P" && MFConfigManager.MF_PURCHASE_ORDER_CONFIRMED == "ON")
                                            {
                                                MFCommonMethods.WriteRequestToQueue(objMsgFormats.ConfirmedMsgFormat("3", UserCode, GroupId, Type, Scheme, Amt, Time, ToScheme, FolioNo, Mutual, NAV), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFPURCHASE");
                                            }
                                            if (Type == "R" && MFConfigManager.MF_REDEEM_ORDER_CONFIRMED == "ON")
                                            {
                                                // A zero amount prints as "0", so a redemption or
                                                // switch by units reports the units instead.
                                                if (Amt == "" || Amt == null || Amt == "0")
                                                {
                                                    MFCommonMethods.WriteRequestToQueue(objMsgFormats.ConfirmedMsgFormat("9", UserCode, GroupId, Type, Scheme, Unit, Time, ToScheme, FolioNo, Mutual, NAV), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFREDEEM");
                                                }
                                                else
                                                {
                                                    MFCommonMethods.WriteRequestToQueue(objMsgFormats.ConfirmedMsgFormat("9", UserCode, GroupId, Type, Scheme, Amt, Time, ToScheme, FolioNo, Mutual, NAV), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFREDEEM");
                                                }
                                            }
                                            if (Type == "SIP" && MFConfigManager.MF_SIP_ORDER_CONFIRMED == "ON")
                                            {
                                                MFCommonMethods.WriteRequestToQueue(objMsgFormats.ConfirmedMsgFormat("15", UserCode, GroupId, Type, Scheme, Amt, Time, ToScheme, FolioNo, Mutual, NAV), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSIP");
                                            }
                                            if (Type == "SWP" && MFConfigManager.MF_SWP_ORDER_CONFIRMED == "ON")
                                            {
                                                MFCommonMethods.WriteRequestToQueue(objMsgFormats.ConfirmedMsgFormat("24", UserCode, GroupId, Type, Scheme, Amt, Time, ToScheme, FolioNo, Mutual, NAV), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWP");
                                            }
                                            if (Type == "TO" && MFConfigManager.MF_STP_ORDER_CONFIRMED == "ON")
                                            {
                                                MFCommonMethods.WriteRequestToQueue(objMsgFormats.ConfirmedMsgFormat("32", UserCode, GroupId, Type, Scheme, Amt, Time, ToScheme, FolioNo, Mutual, NAV), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSTP");
                                            }
                                            if (Type == "SO" && MFConfigManager.MF_SWITCH_ORDER_CONFIRMED == "ON")
                                            {
                                                if (Amt == "" || Amt == null || Amt == "0")
                                                {
                                                    MFCommonMethods.WriteRequestToQueue(objMsgFormats.ConfirmedMsgFormat("41", UserCode, GroupId, Type, Scheme, Unit, Time, ToScheme, FolioNo, Mutual, NAV), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWITCH");
                                                }
                                                else
                                                {
                                                    MFCommonMethods.WriteRequestToQueue(objMsgFormats.ConfirmedMsgFormat("41", UserCode, GroupId, Type, Scheme, Amt, Time, ToScheme, FolioNo, Mutual, NAV), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFSWITCH");
                                                }
                                            }
                                            if (Type == "DP" && MFConfigManager.MF_DIVIDEND_ORDER_CONFIRMED == "ON")
                                            {
                                                MFCommonMethods.WriteRequestToQueue(objMsgFormats.ConfirmedMsgFormat("49", UserCode, GroupId, Type, Scheme, Amt, Time, ToScheme, FolioNo, Mutual, NAV), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFDIVIDEND");
                                            }
                                            // A dividend reinvestment reports units, while a
                                            // dividend payout reports the amount. Both use the
                                            // same dividend switch.
                                            if (Type == "DR" && MFConfigManager.MF_DIVIDEND_ORDER_CONFIRMED == "ON")
                                            {
                                                MFCommonMethods.WriteRequestToQueue(objMsgFormats.ConfirmedMsgFormat("54", UserCode, GroupId, Type, Scheme, Unit, Time, ToScheme, FolioNo, Mutual, NAV), MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH, "MFDIVIDEND");
                                            }
                                        }
                                        else
                                        {
                                            // An insert that reports failure is counted and logged
                                            // with its row number, and processing moves on to the
                                            // next row.
                                            objResponse.FailedRecords = objResponse.FailedRecords + 1;

                                            StringBuilder strImportFailedForThisRow = new StringBuilder();
                                            strImportFailedForThisRow.Append("\r\n====== FOR ROW : " + objResponse.TotalRecords + " and User Transaction No : " + objImportTransaction.UserTransactionNo + " ========");
                                            strImportFailedForThisRow.Append("\r\n- An Error occurred while processing Import.");
                                            LORVETRO.GenericBL.ErrorLog.WriteUploadFileLog(strTimeStamp, strImportFailedForThisRow.ToString());
                                        }
                                    }
                                }

                                catch (Exception objException)
                                {
                                    // An exception in any step of a row is caught here, so the
                                    // rows after it still run.
                                    objResponse.FailedRecords = objResponse.FailedRecords + 1;

                                    StringBuilder strImportFailedForThisRow = new StringBuilder();
                                    strImportFailedForThisRow.Append("\r\n====== FOR ROW : " + objResponse.TotalRecords + " and User Transaction No : " + objImportTransaction.UserTransactionNo + " ========");
                                    strImportFailedForThisRow.Append("\r\n- An Error occurred while processing Import.");
                                    LORVETRO.GenericBL.ErrorLog.WriteUploadFileLog(strTimeStamp, strImportFailedForThisRow.ToString());
                                    LORVETRO.GenericBL.ErrorLog.WriteLog("TransactionDetails.cs", "ImportTransaction", LORVETRO.GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, objException);
                                }
                            }
                            // The totals cover every row read from the file. Failures logged in
                            // the per-row catch are included.
                            InsertImportRecord(strFileName, strAdminId, strImportId, strAMCCode, objResponse.TotalRecords, objResponse.SucessRecords, objResponse.FailedRecords,strMFConnectionString);
                        }
                        else
                        {
                            objResponse.ResponseStatus = false;
                            // A date format mismatch copies the validator's messages into the
                            // response.
                            objResponse.AddMessages(objDateFormat.Messages);
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                // An exception outside the row loop, for example while reading the mapping XML or
                // the AMC master, ends the import here with ResponseStatus false.
                LORVETRO.GenericBL.ErrorLog.WriteLog("TransactionDetails.cs", "ImportTransaction", LORVETRO.GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, objException);
                objResponse.ResponseStatus = false;
            }
            return objResponse;
        }


        #region UMS Methods


        /// <summary>
        /// This constructor loads a trigger order rather than a placed order. The transaction
        /// number field receives the trigger id. The type, order type and trigger type arguments
        /// are not sent to the procedure.
        /// </summary>
        public TransactionDetails(string intTransactionNo, string strTransactionType, string strMFConnectionString, string strOrderType, string strTriggerType)
        {
            // This calls the five-argument static overload, which queries
            // stp_MFFetchTriggerDetails with the id alone.
            GenericResponse objTransDetails = GetTransactionDetails(intTransactionNo, strTransactionType, strMFConnectionString, strOrderType, strTriggerType);
            intInstallmentId = 1;
            intSubTransactionId = 1;
            intOrderStatus = 1;
            // A trigger row is read only when table 0 has rows. No second table is read for
            // trigger orders.
            if (objTransDetails.ResponseStatus && objTransDetails.ResponseDataset != null && objTransDetails.ResponseDataset.Tables.Count > 0 && objTransDetails.ResponseDataset.Tables[0].Rows.Count > 0)
            {
                SetTriggerDetails(objTransDetails.ResponseDataset.Tables[0]);
            }
        }

        public static GenericResponse GetTransactionDetails(string intTransactionNo, string strTransactionType, string strMFConnectionString, string strOrderType, string strTriggerType)
        {
            GenericResponse objResponse = new GenericResponse();
            Database objMFDataBase = DatabaseFactory.CreateDatabase(strMFConnectionString, true);
            objResponse.ResponseDataset = objMFDataBase.ExecuteDataSet("stp_MFFetchTriggerDetails", intTransactionNo);

            // As with the placed-order query, only a null dataset counts as failure.
            if (null == objResponse.ResponseDataset)
            {
                objResponse.ResponseStatus = false;
            }
            else
            {
                objResponse.ResponseStatus = true;
            }

            return objResponse;
        }

        /// <summary>
        /// This method fills the fields from the trigger row. Unlike the placed-order loader it has
        /// no try block or empty checks, so a DBNull amount or units value throws to the caller.
        /// </summary>
        private void SetTriggerDetails(DataTable dtTransactionDetails)
        {

            if (dtTransactionDetails != null && dtTransactionDetails.Rows.Count > 0)
            {
                // nTriggerID is stored as the transaction number, so the cancel and message
                // methods see the trigger id there.
                strTransactionSeqNo = dtTransactionDetails.Rows[0]["nTriggerID"].ToString().Trim();
                strUserId = dtTransactionDetails.Rows[0]["Clientid"].ToString().Trim();
                strGroupId = dtTransactionDetails.Rows[0]["Groupid"].ToString().Trim();
                // nAmount is converted as an object, so a DBNull throws InvalidCastException.
                // nRedeemUnits is converted from text, so a DBNull gives an empty string and a
                // FormatException.
                dblAmount = Convert.ToDouble(dtTransactionDetails.Rows[0]["nAmount"]);
                dblUnits = Convert.ToDouble(dtTransactionDetails.Rows[0]["nRedeemUnits"].ToString());
                strAMCCode = dtTransactionDetails.Rows[0]["sAMCCode"].ToString().Trim();
                intExchangeCode = Convert.ToInt32(dtTransactionDetails.Rows[0]["nExchangeCode"].ToString());
                strSchemeCode = dtTransactionDetails.Rows[0]["nSchemeCode"].ToString().Trim();
                strAMCSchemeCode = dtTransactionDetails.Rows[0]["sAMCSchemeCode"].ToString().Trim();
                strTransactionType = dtTransactionDetails.Rows[0]["sTransactionType"].ToString().Trim();
                // The status comes from nstatus here, not from nOrderStatus.
                intOrderStatus = Convert.ToInt32(dtTransactionDetails.Rows[0]["nstatus"].ToString());
                strCloseAccount = dtTransactionDetails.Rows[0]["sCloseAccount"].ToString().Trim();
                strFolioNo = dtTransactionDetails.Rows[0]["sClientAccountNo"].ToString().Trim();
                strPurchaseType = dtTransactionDetails.Rows[0]["sPurchaseType"].ToString().Trim();
                strAllocationMode = dtTransactionDetails.Rows[0]["sTransactionMode"].ToString().Trim();
                strLastUpdateTime = dtTransactionDetails.Rows[0]["dRegistrationDate"].ToString().Trim();
                strRemarks = dtTransactionDetails.Rows[0]["sRemarks"].ToString().Trim();
                // The trigger value is stored in NAVIndex, and the market segment and token are
                // stored in ExchCode and IndexToken.
                dblNAVIndex = Convert.ToDouble(dtTransactionDetails.Rows[0]["nTriggerVal"].ToString());
                intExchCode = Convert.ToInt32(dtTransactionDetails.Rows[0]["nMarketSegmentId"].ToString());
                intIndexToken = Convert.ToInt32(dtTransactionDetails.Rows[0]["nToken"].ToString());
                intAutoFundAllocation = Convert.ToInt32(dtTransactionDetails.Rows[0]["nAutoFundAllocation"].ToString());
                // The flag is set only after every column has converted, so any throw leaves it
                // false on a new object.
                bDetailsRetrieved = true;
            }
        }

        /// <summary>
        /// This method fills the object from a single download row that merges the common and
        /// type-specific columns. Errors are logged and swallowed, so fields after a failing column
        /// keep their previous values.
        /// </summary>
        public void SetTransactionDownLoadDetails(DataRow drTransactionDetails)
        {
            try
            {
                // A null row changes nothing and raises no error.
                if (drTransactionDetails != null)
                {
                    strTransactionSeqNo = drTransactionDetails["nTransactionNo"].ToString().Trim();
                    strBaseTransactionSeqNo = drTransactionDetails["nBaseTransactionNo"].ToString().Trim();
                    strUserId = drTransactionDetails["sUserId"].ToString().Trim();
                    strGroupId = drTransactionDetails["sGroupId"].ToString().Trim();
                    if (!string.IsNullOrEmpty(drTransactionDetails["nAppAmount"].ToString()))
                    {
                        dblAmount = Convert.ToDouble(drTransactionDetails["nAppAmount"]);
                    }
                    if (!string.IsNullOrEmpty(drTransactionDetails["nAppPrice"].ToString()))
                    {
                        dblPrice = Convert.ToDouble(drTransactionDetails["nAppPrice"]);
                    }
                    if (!string.IsNullOrEmpty(drTransactionDetails["nAppUnits"].ToString()))
                    {
                        dblUnits = Convert.ToDouble(drTransactionDetails["nAppUnits"].ToString());
                    }
                    strAMCCode = drTransactionDetails["sAMCCode"].ToString().Trim();
                    intExchangeCode = Convert.ToInt32(drTransactionDetails["nExchangeCode"].ToString());
                    strSchemeCode = drTransactionDetails["nSchemeCode"].ToString().Trim();
                    strAMCSchemeCode = drTransactionDetails["sAMCSchemeCode"].ToString().Trim();
                    strTransactionType = drTransactionDetails["sTransactionType"].ToString().Trim();
                    strPGRefNo = drTransactionDetails["sPGRefNo"].ToString().Trim();
                    intOrderStatus = Convert.ToInt32(drTransactionDetails["nOrderStatus"].ToString());
                    strCloseAccount = drTransactionDetails["sCloseAccount"].ToString().Trim();
                    strRTACode = drTransactionDetails["sRTACode"].ToString().Trim();
                    strFolioNo = drTransactionDetails["sClientAccountNo"].ToString().Trim();
                    strPurchaseType = drTransactionDetails["sPurchaseType"].ToString().Trim();
                    strAllocationMode = drTransactionDetails["sTransactionMode"].ToString().Trim();
                    strLastUpdateTime = drTransactionDetails["nOrderTime"].ToString().Trim();
                    strRemarks = drTransactionDetails["sRemarks"].ToString().Trim();
                    strSchemeName = drTransactionDetails["sSchemeName"].ToString().Trim();
                    strTargetSchemeName = drTransactionDetails["TargetScheme"].ToString().Trim();
                    strAMCName = drTransactionDetails["sAMCName"].ToString().Trim();
                    if (drTransactionDetails["sNAV"].ToString() == "" || drTransactionDetails["sNAV"] == null)
                    {
                        strNAV = 0;
                    }
                    else
                    {
                        strNAV = Convert.ToDouble(drTransactionDetails["sNAV"]);
                    }

                    EUINCode = drTransactionDetails["sEUINCode"].ToString().Trim();
                    EUINDeclaration = drTransactionDetails["sEUINDeclaration"].ToString().Trim();
                    strDPType = drTransactionDetails["sDPType"].ToString().Trim();
                    bKYC = Convert.ToBoolean(drTransactionDetails["bKYC"]);

                    OrderChannel = Convert.ToInt32(drTransactionDetails["nOrderChannel"]);
                    ExchOrderNo = drTransactionDetails["nExchOrderNo"].ToString().Trim();
                    ClientCode = drTransactionDetails["ClientCode"].ToString().Trim();
                    ExchSchemeCode = drTransactionDetails["Exch Scheme Code"].ToString().Trim();
                    SubBrokerCodeMF = drTransactionDetails["Sub Broker ARN Code"].ToString().Trim();
                    strExchOrderDate = drTransactionDetails["Exch Order Date"].ToString().Trim();

                    // As in SetTransactionDetails, the flag is set before the optional columns.
                    bDetailsRetrieved = true;
                    MinRedeemUnitFlag = drTransactionDetails["Min Redemption Flag"].ToString().Trim();

                    if (!string.IsNullOrEmpty(drTransactionDetails["BSE UCC Mode"].ToString()))
                    {
                        BSEUCCMode = drTransactionDetails["BSE UCC Mode"].ToString().Trim();
                    }
                    if (!string.IsNullOrEmpty(drTransactionDetails["Manedate Id"].ToString()))
                    {
                        MandateId = drTransactionDetails["Manedate Id"].ToString().Trim();
                    }
                    if (!string.IsNullOrEmpty(drTransactionDetails["Sub Transaction Type"].ToString()))
                    {
                        strSubTransactionType = drTransactionDetails["Sub Transaction Type"].ToString().Trim();
                    }
                    if (!string.IsNullOrEmpty(drTransactionDetails["SIP First Order"].ToString()))
                    {
                        SIPFirstOrderToday = Convert.ToBoolean(drTransactionDetails["SIP First Order"]);
                    }
                    if (!string.IsNullOrEmpty(drTransactionDetails["BSE XSIP Allowed"].ToString()))
                    {
                        BSEXSIPAllowed = Convert.ToBoolean(drTransactionDetails["BSE XSIP Allowed"]);
                    }
                    if (!string.IsNullOrEmpty(drTransactionDetails["BSE ISIP Allowed"].ToString()))
                    {
                        BSEISIPAllowed = Convert.ToBoolean(drTransactionDetails["BSE ISIP Allowed"]);
                    }

                    // Convert.ToString turns DBNull into an empty string, so these three columns
                    // need no empty check.
                    sManagerIP = Convert.ToString(drTransactionDetails["sManagerIP"]);
                    sClientAccountCode = Convert.ToString(drTransactionDetails["sClientAccountCode"]);
                    strExchRemarks = Convert.ToString(drTransactionDetails["sExchRemarks"]);
                    strTransEntryTime = drTransactionDetails["nOrderEntryTime"].ToString().Trim();
                    // Convert.ToChar on a string needs exactly one character. An empty or longer
                    // value throws, which leaves the fields below unset.
                    InitiatedFrom = Convert.ToChar(drTransactionDetails["sInitiatedFrom"].ToString());
                    ModifiedFrom = Convert.ToChar(drTransactionDetails["sModifiedFrom"].ToString());


                    // The in-scheme is copied only when it is present, so a NULL does not wipe a
                    // value that is already set.
                    if (strTransactionType == "STP" || strTransactionType == "SO" || strTransactionType == "Switch" || strTransactionType == "TO")
                    {
                        if (!string.IsNullOrEmpty(drTransactionDetails["nInSchemeCode"].ToString()))
                        {
                            strInSchemeCode = drTransactionDetails["nInSchemeCode"].ToString().Trim();
                        }
                    }
                    // Only SIP, TO and STP rows read the schedule here. SWP rows, which the
                    // two-table loader does fill, keep their defaults.
                    if (strTransactionType == "SIP" || strTransactionType == "TO" || strTransactionType == "STP")
                    {
                        strFrequency = drTransactionDetails["sFrequency"].ToString().Trim();
                        // nTotalDues is converted as an object, so a DBNull throws
                        // InvalidCastException and ends loading of the schedule fields.
                        intEnrollmentPeriod = Convert.ToInt32(drTransactionDetails["nTotalDues"]);
                        // In this row the instalment number comes from the SIPInstallmentId
                        // column, not nInstallmentId.
                        intInstallmentId = Convert.ToInt32(drTransactionDetails["SIPInstallmentId"].ToString());
                        intRemainingDues = Convert.ToInt32(drTransactionDetails["nRemainingDues"]);
                        strStartingDate = Convert.ToDateTime(drTransactionDetails["StartDate"].ToString()).ToString("dd-MM-yyyy");
                        strInstallmentDate = Convert.ToDateTime(drTransactionDetails["dtNextTransactionDate"].ToString()).ToString("dd-MM-yyyy");
                        intConsFailedAttempts = Convert.ToInt32(drTransactionDetails["nConsFailedAttempts"]);
                        if (!string.IsNullOrEmpty(drTransactionDetails["sSIPRegNo"].ToString()))
                        {
                            strSIPRegNo = drTransactionDetails["sSIPRegNo"].ToString().Trim();
                        }
                    }

                }

            }
            catch (Exception objException)
            {
                // The error is logged and not rethrown, so the caller sees the failure only in the
                // log and in the fields left unset.
                LORVETRO.GenericBL.ErrorLog.WriteLog("TransactionDetails.cs", "SetTransactionDownLoadDetails", LORVETRO.GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, objException);
            }
        }
        #endregion
    }
}
