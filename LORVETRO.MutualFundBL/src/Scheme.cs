using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using MSMQHandler;
using RMSComp;
using LORVETRO.GenericBL;
using LORVETRO.UserBL;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Configuration;

namespace LORVETRO.MutualFundBL
{
    /// <summary>
    /// Some fields act as scratch state between calls. The validators write strUserFrequency,
    /// strUserStartDate and strMFConnString just before the predicate or lookup that reads them,
    /// and CalDisplayCutOffTime sets bPostCutOffTime, so values carry over from one call to the
    /// next on the same instance. If two orders were checked on one instance at the same time, one
    /// order's values could reach the other's checks.
    /// </summary>
    public class Scheme
    {
        /// <summary>
        /// Starts as an empty string rather than null so ValidateBasicDetails can test it with
        /// IsNullOrEmpty. The loading constructors overwrite it with the caller's code, and then
        /// with nSchemeCode from the first master row when one comes back.
        /// </summary>
        private string strSchemeCode = string.Empty;
        private string strAMCCode = null;
        private string strAMCName = null;
        private string strRTACode = null;
        private string strSchemeName = null;
        private string strPlanCode = null;
        private string strPlanName = null;
        private string strOptionCode = null;
        private string strOptionName = null;
        private string strSubOptionCode = null;
        private string strSubOptionName = null;
        private string strPlanOptSubOpt = null;
        private string strAMCSchemeCode = null;
        private string strProductCode = null;
        /// <summary>
        /// Raw NAV text from the sNAV column. No check reads it; the checks all use dblNAV, so
        /// setting the NAV property alone changes no result.
        /// </summary>
        private string strNAV = null;
        /// <summary>
        /// Parsed NAV, rounded to four places. A value of 0 means no usable NAV: the redemption,
        /// STP, SWP and switch checks add MF71, and every holding value worked out as NAV times
        /// units also comes out as 0.
        /// </summary>
        private double dblNAV = 0;
        private string strNAVDate = null;
        /// <summary>
        /// Cut-off times are kept as text and parsed with Convert.ToDateTime only when
        /// CalDisplayCutOffTime or ValidateCutOffTime runs. A value that does not parse as a time
        /// therefore raises a format exception at that point, not while the scheme loads.
        /// </summary>
        private string strPurchaseCutOffTime = null;
        private string strRedeemCutOffTime = null;
        /// <summary>
        /// Launch and end dates default to today. SetSchemeBasicDetails replaces them with
        /// dtLaunchDate and dtEndDate, or with the same fixed fallback date that
        /// ValidateBasicDetails holds in dtMinDate when a column does not parse.
        /// </summary>
        private DateTime dtStartDate = DateTime.Today;
        private DateTime dtEndDate = DateTime.Today;
        private double dblInitialPurchaseAmount = 0;
        private double dblMinInitialMulAmount = 0;
        private double dblMinPurchaseAmountMul = 0;
        /// <summary>
        /// Minimum first purchase. With a value of 0 the less-than comparisons in ValidatePurchase
        /// never fail for a non-negative amount, and a failed parse also leaves 0, so an empty
        /// column means no minimum.
        /// </summary>
        private double dblMinPurchaseAmountNewInvestors = 0;
        /// <summary>
        /// Purchase multiple for new investors. The SIP, STP, SWP and Switch parsers reload it from
        /// their own first row, so it also serves as the amount multiple for those types. A value
        /// of 0 turns every multiple check off, because x % 0 is NaN.
        /// </summary>
        private double dblMinPurchaseMulAmountNewInvestors = 0;
        /// <summary>
        /// Minimum and multiple for additional purchases. ValidatePurchase applies them to every
        /// PurchaseType other than "F".
        /// </summary>
        private double dblMinPurchaseAmountExistingInvestors = 0;
        private double dblMinPurchaseMulAmountExistingInvestors = 0;
        /// <summary>
        /// Upper purchase limit. Only a positive value is enforced.
        /// </summary>
        private double dblMaxPurchaseAmount = 0;
        /// <summary>
        /// Start-date gap limits, in days from today. They are loaded only for exchange 3, from the
        /// matched frequency row, and used by the exchange 3 online checks in ValidateSIP.
        /// </summary>
        private int nMinimumGap = 0;
        private int nMaximumGap = 0;
        private int nInstallmentGap = 0;
        private bool bSIPStatus = false;
        /// <summary>
        /// Redemption minimums and multiples, by amount and by units. ValidateRedeem tests each
        /// multiple only inside the block that requires the matching minimum to be above 0.
        /// </summary>
        private double dblMinRedemptionAmount = 0;
        private double dblRedemptionMulAmount = 0;
        private double dblMinRedemptionUnits = 0;
        private double dblRedemptionMulUnits = 0;
        /// <summary>
        /// Units and value that must remain after a redemption. A value of 0 turns the rule off.
        /// </summary>
        private double dblMinBalanceUnits = 0;
        private double dblMinBalanceAmount = 0;
        private int intDividendReInvestment = 0;
        /// <summary>
        /// Each permission flag starts false and becomes true only when the matching transaction
        /// row has nFlag equal to "1". A scheme loaded for one type therefore reports every other
        /// type as not allowed.
        /// </summary>
        private bool bPurchaseAllowed = false;
        private bool bRedeemAllowed = false;
        private bool bSIPAllowed = false;
        private bool bSWPAllowed = false;
        private bool bSTPAllowed = false;
        private bool bSwitchAllowed = false;
        /// <summary>
        /// Active flag. It is true only when nDeleteFlag is "1". ValidateBasicDetails rejects the
        /// order while it is false, and ValidateSTP and ValidateSwitch read it on the target
        /// through Status.
        /// </summary>
        private bool bStatus = false;
        private bool bIsExist = false;
        /// <summary>
        /// NFO flag from the bNFO column. In ValidateBasicDetails it limits the transaction types
        /// accepted and runs both launch-window checks. A target scheme with it set cannot receive
        /// an STP or a switch.
        /// </summary>
        private bool bNFO = false;
        private bool bTaxSaving = false;
        private bool bNRIAllowed = false;
        /// <summary>
        /// Redemption caps. A value of 0 turns the matching cap off.
        /// </summary>
        private double dblMaxRedeemAmount = 0;
        private double dblMaxRedeemUnits = 0;
        private string strDepositoryBank = null;
        private string strFundManager = null;
        private string strBenchMarkIndex = null;
        private string strAssetAllocDetails = null;
        private string strBankBranch = null;
        private string strBankAcountNo = null;
        private string strUnitFaceValue = null;
        private string strBankTranferInFavourOf = null;
        private string strBankIFSCCode = null;
        private string strRedeemSettlementDays = null;
        private string strSIPFrequency = null;
        /// <summary>
        /// Pipe-separated start days for SIP, such as "1|10|LBD", each checked by DateExists
        /// against the requested start date. The SWP parser also writes here, and an exchange 3
        /// daily SIP replaces the list with today's day number.
        /// </summary>
        private string strSIPStartingDates = null;
        /// <summary>
        /// Requested start date, copied from the order just before Array.Exists runs DateExists,
        /// because the predicate takes only the list entry and reads the date from here.
        /// </summary>
        private string strUserStartDate = null;
        private double dblMinSIPAmount = 0;
        /// <summary>
        /// Lower and upper bounds on the number of SIP installments. A value of 0 on either side
        /// turns that bound off.
        /// </summary>
        private int intSIPMinDues = 0;
        private int intSIPMaxDues = 0;
        /// <summary>
        /// Minimum total SIP commitment, installment amount times installment count, read from
        /// sSIPMinEligibleAmount of the matched frequency row.
        /// </summary>
        private double dblSIPMinAggregateAmount = 0;
        private double dblSIPMinEligibleAmount = 0;
        private bool bSWPFixedAllowed = false;
        private bool bSWPCapAppAllowed = false;
        /// <summary>
        /// SWP limits from the matched frequency row: the balance that must remain after a
        /// withdrawal, and the minimum installment amount.
        /// </summary>
        private double dblSWPMinBalanceAmount = 0;
        private double dblSWPAmount = 0;
        private int intSWPMinMonths = 0;
        private string strSWPFrequency = null;
        /// <summary>
        /// Pipe-separated SWP start days, checked by DateExists in ValidateSWP.
        /// </summary>
        private string strSWPAvailableDates = null;
        /// <summary>
        /// STP direction flags. The two out flags are checked on the source scheme for exchange 1,
        /// according to the order's option; the in flag is checked on the target scheme.
        /// </summary>
        private bool bSTPOutFixedFlag = false;
        private bool bSTPOutCapAppFlag = false;
        private bool bSTPInFlag = false;
        private double dblSTPMinBalanceAmount = 0;
        /// <summary>
        /// Minimum STP installment amount, read from MinInstallmentAmount. ValidateSTP does not
        /// check it on exchange 3.
        /// </summary>
        private double dblSTPOutFixedAmt = 0;
        /// <summary>
        /// Minimum number of STP installments, read from MinNoOfInstallment.
        /// </summary>
        private int intSTPMinPeriod = 0;
        private string strSTPFrequency = null;
        /// <summary>
        /// Pipe-separated STP start days, checked by DateExists in ValidateSTP.
        /// </summary>
        private string strSTPAvailabelDates = null;
        private string strSWPCutOffTime = null;
        private string strSTPCutOffTime = null;
        /// <summary>
        /// Switch direction flags. The source needs switch-out and the target needs switch-in; both
        /// are read from 0 or 1 columns.
        /// </summary>
        private bool bSwitchInAllowed = false;
        private bool bSwitchOutAllowed = false;
        private string strSwitchStartingDate = null;
        private string strEntryLoad = null;
        private string strEntryLoadInst = null;
        private string strExitLoad = null;
        private string strExitLoadInst = null;
        private string strDividendPolicy = null;
        private string dtDividendDeclareDate = null;
        private bool bDivReInvestFlag = false;
        /// <summary>
        /// Switch settlement days, put into the switch disclaimer text.
        /// </summary>
        private string strSwitchSettlementDays = null;
        private string strSwitchCutOffTime = null;
        private string strHoldingMode = null;
        private string strBusinessDay = null;
        private string strOpenClose = null;
        private string strExpenses = null;
        private string strRemark = null;
        private string strLockInPeriod = null;
        /// <summary>
        /// Allocation-mode text from sTransactionMode. ValidateBasicDetails compares it with the
        /// order's AllocationMode, so a value other than "D", "P" or "DP" rejects every order
        /// whatever its mode.
        /// </summary>
        private string strTransactionMode = null;
        private string strSIPCutOffTime = null;
        /// <summary>
        /// Pipe-separated frequency codes the scheme offers for the loaded systematic type. When it
        /// is empty, ValidateSIP, ValidateSTP and ValidateSWP add MF179 and skip the date checks.
        /// </summary>
        private string strAvailableFrequencies = null;
        /// <summary>
        /// Requested frequency, copied from the order so that FrequencyExists, run as an
        /// Array.Exists predicate, can compare against it. It must be non-null when that predicate
        /// runs, because the predicate trims it.
        /// </summary>
        private string strUserFrequency = null;
        /// <summary>
        /// Exchange code. Each loading constructor stores it before parsing, because
        /// SetSchemeTransactionDetails reads it to pick the exchange 3 table layout.
        /// GetDisclaimerMessages reads it too.
        /// </summary>
        private int intExchangeCode = 0;
        /// <summary>
        /// True only after the TransactionDetails constructor finds, on exchange 2 or 3, a filtered
        /// alternate row whose DerivedPlan is "Yes". It controls the plan-change messages in
        /// ValidatePurchase.
        /// </summary>
        private bool IsAlternateSchemeAvailable = false;
        /// <summary>
        /// Purchase side of the alternate plan pair. It is null until the TransactionDetails
        /// constructor fills it from table 2 or sets it to an empty string.
        /// </summary>
        private string strAltPurchaseSchemeCode = null;
        private string strAltPurchaseSchemeName = null;
        private string strAltPurchaseAMCCode = null;
        private string strAltPurchaseOptionCode = null;
        private string strAltPurchasePlanCode = null;
        private string strAltPurchasePlanName = null;
        private string strAltPurchaseSettlementType = null;
        /// <summary>
        /// Base side of the alternate plan pair, filled the same way. ValidatePurchase and
        /// ValidateRedeem compare strAltBaseSchemeCode with the order's scheme code to tell which
        /// side the order is on.
        /// </summary>
        private string strAltBaseSchemeCode = null;
        private string strAltBaseSchemeName = null;
        private string strAltBaseAMCCode = null;
        private string strAltBaseOptionCode = null;
        private string strAltBasePlanCode = null;
        private string strAltBasePlanName = null;
        private string strAltBaseSettlementType = null;
        /// <summary>
        /// Connection string stored by both ValidateTransaction methods and by
        /// ValidateInstallmentTransaction before their specific checks. DateExists reads it for the
        /// business-day lookups, and ValidateSTP and ValidateSwitch read it when they load the
        /// target scheme.
        /// </summary>
        private string strMFConnString = string.Empty;
        /// <summary>
        /// Cut-off time for display, set only by the TransactionDetails constructor. The other
        /// constructors leave it empty, and GetDisclaimerMessages then adds no cut-off line.
        /// </summary>
        private string strDisplayCutOffTime = string.Empty;
        /// <summary>
        /// Post-cut-off marker set by CalDisplayCutOffTime. SaveTransaction reads it through
        /// IsPostCutOffTime to flag or park exchange 3 online orders.
        /// </summary>
        private bool bPostCutOffTime = false;
        private string strSchemePlan = string.Empty;

        /// <summary>
        /// The exchange's own scheme code, from sSchemeCode. The TransactionDetails constructor
        /// copies it onto the order when the order has none.
        /// </summary>
        private string strExchSchemeCode = string.Empty;
        /// <summary>
        /// The scheme's exchange code as a transfer target, from InsSchemeCode. ValidateSTP and
        /// ValidateSwitch copy the target's value onto the order when all checks pass.
        /// </summary>
        private string strInExchSchemeCode = string.Empty;

        public string SchemeCode
        {
            get { return strSchemeCode; }
            set { strSchemeCode = value; }
        }

        public string AMCCode
        {
            get { return strAMCCode; }
            set { strAMCCode = value; }
        }

        public string AMCName
        {
            get { return strAMCName; }
            set { strAMCName = value; }
        }

        public string RTACode
        {
            get { return strRTACode; }
            set { strRTACode = value; }
        }

        public string SchemeName
        {
            get { return strSchemeName; }
            set { strSchemeName = value; }
        }

        public string PlanCode
        {
            get { return strPlanCode; }
            set { strPlanCode = value; }
        }

        public string PlanName
        {
            get { return strPlanName; }
            set { strPlanName = value; }
        }

        public string OptionCode
        {
            get { return strOptionCode; }
            set { strOptionCode = value; }
        }

        public string OptionName
        {
            get { return strOptionName; }
            set { strOptionName = value; }
        }

        public string SubOptionCode
        {
            get { return strSubOptionCode; }
            set { strSubOptionCode = value; }
        }

        public string SubOptionName
        {
            get { return strSubOptionName; }
            set { strSubOptionName = value; }
        }

        public string PlanOptSubOpt
        {
            get { return strPlanOptSubOpt; }
            set { strPlanOptSubOpt = value; }
        }

        public string AMCSchemeCode
        {
            get { return strAMCSchemeCode; }
            set { strAMCSchemeCode = value; }
        }

        public string ProductCode
        {
            get { return strProductCode; }
            set { strProductCode = value; }
        }

        /// <summary>
        /// Setting this text does not update dblNAV, which only SetSchemeBasicDetails fills, so the
        /// checks keep using the loaded NAV.
        /// </summary>
        public string NAV
        {
            get { return strNAV; }
            set { strNAV = value; }
        }

        public string NAVDate
        {
            get { return strNAVDate; }
            set { strNAVDate = value; }
        }

        public string PurchaseCutOffTime
        {
            get { return strPurchaseCutOffTime; }
            set { strPurchaseCutOffTime = value; }
        }

        public string RedeemCutOffTime
        {
            get { return strRedeemCutOffTime; }
            set { strRedeemCutOffTime = value; }
        }

        public DateTime StartDate
        {
            get { return dtStartDate; }
            set { dtStartDate = value; }
        }

        public DateTime EndDate
        {
            get { return dtEndDate; }
            set { dtEndDate = value; }
        }

        public double InitialPurchaseAmount
        {
            get { return dblInitialPurchaseAmount; }
            set { dblInitialPurchaseAmount = value; }
        }

        public double MinInitialMulAmount
        {
            get { return dblMinInitialMulAmount; }
            set { dblMinInitialMulAmount = value; }
        }

        public double MinPurchaseAmountMul
        {
            get { return dblMinPurchaseAmountMul; }
            set { dblMinPurchaseAmountMul = value; }
        }

        public double MinPurchaseAmountNewInvestors
        {
            get { return dblMinPurchaseAmountNewInvestors; }
            set { dblMinPurchaseAmountNewInvestors = value; }
        }

        public double MinPurchaseMulAmountNewInvestors
        {
            get { return dblMinPurchaseMulAmountNewInvestors; }
            set { dblMinPurchaseMulAmountNewInvestors = value; }
        }

        public double MinPurchaseAmountExistingInvestors
        {
            get { return dblMinPurchaseAmountExistingInvestors; }
            set { dblMinPurchaseAmountExistingInvestors = value; }
        }

        public double MinPurchaseMulAmountExistingInvestors
        {
            get { return dblMinPurchaseMulAmountExistingInvestors; }
            set { dblMinPurchaseMulAmountExistingInvestors = value; }
        }

        public int DividendReInvestment
        {
            get { return intDividendReInvestment; }
            set { intDividendReInvestment = value; }
        }

        public double MinRedemptionAmount
        {
            get { return dblMinRedemptionAmount; }
            set { dblMinRedemptionAmount = value; }
        }

        public double RedemptionMulAmount
        {
            get { return dblRedemptionMulAmount; }
            set { dblRedemptionMulAmount = value; }
        }

        public double MinRedemptionUnits
        {
            get { return dblMinRedemptionUnits; }
            set { dblMinRedemptionUnits = value; }
        }

        public double RedemptionMulUnits
        {
            get { return dblRedemptionMulUnits; }
            set { dblRedemptionMulUnits = value; }
        }

        public double MinBalanceUnits
        {
            get { return dblMinBalanceUnits; }
            set { dblMinBalanceUnits = value; }
        }

        public double MinBalanceAmount
        {
            get { return dblMinBalanceAmount; }
            set { dblMinBalanceAmount = value; }
        }

        public bool PurchaseAllowed
        {
            get { return bPurchaseAllowed; }
            set { bPurchaseAllowed = value; }
        }

        public bool RedeemAllowed
        {
            get { return bRedeemAllowed; }
            set { bRedeemAllowed = value; }
        }

        public bool SIPAllowed
        {
            get { return bSIPAllowed; }
            set { bSIPAllowed = value; }
        }

        public bool SWPAllowed
        {
            get { return bSWPAllowed; }
            set { bSWPAllowed = value; }
        }

        public bool STPAllowed
        {
            get { return bSTPAllowed; }
            set { bSTPAllowed = value; }
        }

        public bool SwitchAllowed
        {
            get { return bSwitchAllowed; }
            set { bSwitchAllowed = value; }
        }

        public bool IsExist
        {
            get { return bIsExist; }
            set { bIsExist = value; }
        }

        /// <summary>
        /// The checks read the backing field, so setting this property changes whether
        /// ValidateBasicDetails and the target checks treat the scheme as active.
        /// </summary>
        public bool Status
        {
            get { return bStatus; }
            set { bStatus = value; }
        }

        public string DepositoryBank
        {
            get { return strDepositoryBank; }
            set { strDepositoryBank = value; }
        }

        public string FundManager
        {
            get { return strFundManager; }
            set { strFundManager = value; }
        }

        public string BenchMarkIndex
        {
            get { return strBenchMarkIndex; }
            set { strBenchMarkIndex = value; }
        }

        public string AssetAllocDetails
        {
            get { return strAssetAllocDetails; }
            set { strAssetAllocDetails = value; }
        }

        public string BankBranch
        {
            get { return strBankBranch; }
            set { strBankBranch = value; }
        }

        public string BankAcountNo
        {
            get { return strBankAcountNo; }
            set { strBankAcountNo = value; }
        }

        public string UnitFaceValue
        {
            get { return strUnitFaceValue; }
            set { strUnitFaceValue = value; }
        }

        public string BankTranferInFavourOf
        {
            get { return strBankTranferInFavourOf; }
            set { strBankTranferInFavourOf = value; }
        }

        public string SIPFrequency
        {
            get { return strSIPFrequency; }
            set { strSIPFrequency = value; }
        }

        /// <summary>
        /// Backed by strSIPStartingDates, the day list that DateExists checks for SIP.
        /// </summary>
        public string SIPStartingDate
        {
            get { return strSIPStartingDates; }
            set { strSIPStartingDates = value; }
        }

        public double MinSIPAmount
        {
            get { return dblMinSIPAmount; }
            set { dblMinSIPAmount = value; }
        }

        public double SIPMinAggregateAmount
        {
            get { return dblSIPMinAggregateAmount; }
            set { dblSIPMinAggregateAmount = value; }
        }

        public double SIPMinEligibleAmount
        {
            get { return dblSIPMinEligibleAmount; }
            set { dblSIPMinEligibleAmount = value; }
        }

        public int SIPMinDues
        {
            get { return intSIPMinDues; }
            set { intSIPMinDues = value; }
        }

        public int SIPMaxDues
        {
            get { return intSIPMaxDues; }
            set { intSIPMaxDues = value; }
        }

        public bool STPOutFixedFlag
        {
            get { return bSTPOutFixedFlag; }
            set { bSTPOutFixedFlag = value; }
        }

        public bool STPOutCapAppFlag
        {
            get { return bSTPOutCapAppFlag; }
            set { bSTPOutCapAppFlag = value; }
        }

        public bool STPInFlag
        {
            get { return bSTPInFlag; }
            set { bSTPInFlag = value; }
        }

        public string STPFrequency
        {
            get { return strSTPFrequency; }
            set { strSTPFrequency = value; }
        }

        public double STPMinBalanceAmount
        {
            get { return dblSTPMinBalanceAmount; }
            set { dblSTPMinBalanceAmount = value; }
        }

        public double STPOutFixedAmt
        {
            get { return dblSTPOutFixedAmt; }
            set { dblSTPOutFixedAmt = value; }
        }

        public int STPMinPeriod
        {
            get { return intSTPMinPeriod; }
            set { intSTPMinPeriod = value; }
        }

        public string STPAvailabelDates
        {
            get { return strSTPAvailabelDates; }
            set { strSTPAvailabelDates = value; }
        }

        public bool SWPFixedAllowed
        {
            get { return bSWPFixedAllowed; }
            set { bSWPFixedAllowed = value; }
        }

        public bool SWPCapAppAllowed
        {
            get { return bSWPCapAppAllowed; }
            set { bSWPCapAppAllowed = value; }
        }

        public string SWPFrequency
        {
            get { return strSWPFrequency; }
            set { strSWPFrequency = value; }
        }

        public double SWPMinBalanceAmount
        {
            get { return dblSWPMinBalanceAmount; }
            set { dblSWPMinBalanceAmount = value; }
        }

        public double SWPAmount
        {
            get { return dblSWPAmount; }
            set { dblSWPAmount = value; }
        }

        public int SWPMinMonths
        {
            get { return intSWPMinMonths; }
            set { intSWPMinMonths = value; }
        }

        public string SWPAvailableDates
        {
            get { return strSWPAvailableDates; }
            set { strSWPAvailableDates = value; }
        }

        public string EntryLoad
        {
            get { return strEntryLoad; }
            set { strEntryLoad = value; }
        }

        public string EntryLoadInst
        {
            get { return strEntryLoadInst; }
            set { strEntryLoadInst = value; }
        }

        public string ExitLoad
        {
            get { return strExitLoad; }
            set { strExitLoad = value; }
        }

        public string ExitLoadInst
        {
            get { return strExitLoadInst; }
            set { strExitLoadInst = value; }
        }

        public string DividendPolicy
        {
            get { return strDividendPolicy; }
            set { strDividendPolicy = value; }
        }

        public string DividendDeclareDate
        {
            get { return dtDividendDeclareDate; }
            set { dtDividendDeclareDate = value; }
        }

        public bool DivReInvestFlag
        {
            get { return bDivReInvestFlag; }
            set { bDivReInvestFlag = value; }
        }

        public string SwitchStartingDate
        {
            get { return strSwitchStartingDate; }
            set { strSwitchStartingDate = value; }
        }

        public string HoldingMode
        {
            get { return strHoldingMode; }
            set { strHoldingMode = value; }
        }

        public string BusinessDay
        {
            get { return strBusinessDay; }
            set { strBusinessDay = value; }
        }

        public string OpenClose
        {
            get { return strOpenClose; }
            set { strOpenClose = value; }
        }

        public string Expenses
        {
            get { return strExpenses; }
            set { strExpenses = value; }
        }

        public string Remark
        {
            get { return strRemark; }
            set { strRemark = value; }
        }

        /// <summary>
        /// SetSchemeBasicDetails assigns this from sLockInPeriod and clears a value of "0".
        /// GetDisclaimerMessages puts it into the lock-in message.
        /// </summary>
        public string LockInPeriod
        {
            get { return strLockInPeriod; }
            set { strLockInPeriod = value; }
        }

        public string TransactionMode
        {
            get { return strTransactionMode; }
            set { strTransactionMode = value; }
        }

        public double MaxPurchaseAmount
        {
            get { return dblMaxPurchaseAmount; }
            set { dblMaxPurchaseAmount = value; }
        }
        public double MaxRedeemUnits
        {
            get { return dblMaxRedeemUnits; }
            set { dblMaxRedeemUnits = value; }
        }

        public double MaxRedeemAmount
        {
            get { return dblMaxRedeemAmount; }
            set { dblMaxRedeemAmount = value; }
        }

        public bool IsNFO
        {
            get { return bNFO; }
            set { bNFO = value; }
        }

        public bool IsTaxSaving
        {
            get { return bTaxSaving; }
            set { bTaxSaving = value; }
        }
        public bool IsNRIAllowed
        {
            get { return bNRIAllowed; }
            set { bNRIAllowed = value; }
        }

        public string RedeemSettlementDays
        {
            get { return strRedeemSettlementDays; }
            set { strRedeemSettlementDays = value; }
        }

        public string SwitchSettlementDays
        {
            get { return strSwitchSettlementDays; }
            set { strSwitchSettlementDays = value; }
        }

        public string SwitchCutOffTime
        {
            get { return strSwitchCutOffTime; }
            set { strSwitchCutOffTime = value; }
        }

        public string SIPCutOffTime
        {
            get { return strSIPCutOffTime; }
            set { strSIPCutOffTime = value; }
        }

        public string STPCutOffTime
        {
            get { return strSTPCutOffTime; }
            set { strSTPCutOffTime = value; }
        }

        public string SWPCutOffTime
        {
            get { return strSWPCutOffTime; }
            set { strSWPCutOffTime = value; }
        }

        public string AvailableFrequencies
        {
            get { return strAvailableFrequencies; }
            set { strAvailableFrequencies = value; }
        }

        public bool IsPostCutOffTime
        {
            get { return bPostCutOffTime; }
            set { bPostCutOffTime = value; }
        }

        public string SchemePlan
        {
            get { return strSchemePlan; }
            set { strSchemePlan = value; }
        }

        public string ExchSchemeCode
        {
            get { return strExchSchemeCode; }
            set { strExchSchemeCode = value; }
        }

        /// <summary>
        /// Backed by strInExchSchemeCode from the InsSchemeCode column, not by strExchSchemeCode.
        /// </summary>
        public string ExchInSchemeCode
        {
            get { return strInExchSchemeCode; }
            set { strInExchSchemeCode = value; }
        }

        /// <summary>
        /// Leaves every field at its default: flags false, no NAV and an empty scheme code.
        /// ValidateBasicDetails therefore reports MF19 until fields are set through the properties.
        /// </summary>
        public Scheme()
        {

        }

        /// <summary>
        /// Loads the scheme for an order. The order's transaction type decides which rules are
        /// read; the lookup key is the scheme code when one is given, and the AMC, AMC scheme and
        /// option codes otherwise. The resolved codes are written back onto the order. Only this
        /// constructor reads the alternate plan pair and works out the display cut-off.
        /// </summary>
        public Scheme(TransactionDetails objTransactionDetails, string strMFConnectionString, string strXplazaGroupId)
        {
            // The caller's values are stored first because SetSchemeTransactionDetails checks
            // intExchangeCode. When table 0 has a row, its nSchemeCode replaces this scheme code
            // before the transaction rows are matched against it.
            strSchemeCode = objTransactionDetails.SchemeCode;
            intExchangeCode = objTransactionDetails.ExchangeCode;
            strHoldingMode = objTransactionDetails.HoldNature;

            // The one order frequency goes into all three frequency fields, because
            // SetSchemeTransactionDetails picks its matching row using the field of whichever type
            // is loaded.
            strSIPFrequency = objTransactionDetails.Frequency;
            strSTPFrequency = objTransactionDetails.Frequency;
            strSWPFrequency = objTransactionDetails.Frequency;

            // Exchange-side codes are turned into the names that the lookup and the parser switch
            // on. For example "TI" becomes "STP" and "SO" becomes "Switch"; every other code
            // passes through unchanged.
            string strTranType = objTransactionDetails.TransactionType;
            if (strTranType == "TO" || strTranType == "TI")
            {
                strTranType = "STP";
            }
            else if (strTranType == "SI" || strTranType == "SO")
            {
                strTranType = "Switch";
            }

            // This response is replaced by whichever lookup runs below.
            GenericResponse objResponse = new GenericResponse();

            // A non-empty scheme code looks the scheme up directly. Otherwise the order's AMC, AMC
            // scheme and option codes identify it, with "0" passed in the scheme code position. A
            // null SchemeCode is not allowed here, because Length is read.
            if (objTransactionDetails.SchemeCode.Length > 0)
            {
                objResponse = MFManager.GetSchemeDetails(objTransactionDetails.ExchangeCode, objTransactionDetails.SchemeCode, strTranType, strMFConnectionString, strXplazaGroupId);
            }
            else
            {
                objResponse = MFManager.GetSchemeDetails(objTransactionDetails.ExchangeCode, "0", objTransactionDetails.AMCCode, objTransactionDetails.AMCSchemeCode, objTransactionDetails.OptionCode, strTranType, strMFConnectionString, strXplazaGroupId);
            }
            // When the lookup fails or returns no tables, nothing below runs. The fields keep
            // their defaults, bStatus stays false, the order is not updated and no display cut-off
            // is set, so ValidateBasicDetails later adds MF20, or MF19 when the order had no
            // scheme code.
            if (objResponse.ResponseStatus && objResponse.ResponseDataset != null && objResponse.ResponseDataset.Tables.Count > 0)
            {
                // Parsing Scheme basic details
                if (objResponse.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    // Table 0 holds the scheme master row with codes, names, NAV, dates, bank
                    // details and flags.
                    SetSchemeBasicDetails(objResponse.ResponseDataset.Tables[0]);
                }

                // Parsing Transaction Level Details
                if (objResponse.ResponseDataset.Tables.Count > 1 && objResponse.ResponseDataset.Tables[1].Rows.Count > 0)
                {
                    // Table 1 holds the per-type rows. It is parsed with the normalised type so
                    // the parser's case names match.
                    SetSchemeTransactionDetails(objResponse.ResponseDataset.Tables[1], strTranType);
                }

                // An order identified only by AMC codes receives the resolved scheme code here, so
                // the caller and SaveTransaction see the loaded code.
                if (objTransactionDetails.SchemeCode.Trim() == string.Empty)
                {
                    objTransactionDetails.SchemeCode = strSchemeCode;
                }

                // The exchange scheme code is copied only when the order has none, so a value the
                // caller supplied is kept.
                if (string.IsNullOrEmpty(objTransactionDetails.ExchSchemeCode))
                {
                    objTransactionDetails.ExchSchemeCode = ExchSchemeCode;
                }

                #region Parsing Alternate Scheme Details if it Exists
                // Table 2 lists alternate plans across exchanges. The Select call with the same
                // filter only tests that at least one row belongs to this order's exchange before
                // the view is built.
                if ((objResponse.ResponseDataset.Tables.Count > 2) && (objResponse.ResponseDataset.Tables[2].Select("nExchangeCode =" + objTransactionDetails.ExchangeCode).Length > 0))
                {
                    // The table's DefaultView is filtered in place, so dv and the table's default
                    // view now show only this exchange's rows. The indexes used below count
                    // filtered rows only.
                    DataView dv = objResponse.ResponseDataset.Tables[2].DefaultView;
                    dv.RowFilter = "nExchangeCode =" + objTransactionDetails.ExchangeCode;

                    // Two or more filtered rows allow a pair to be formed. With one row, both
                    // sides come from that row.
                    if (dv.Count > 1)
                    {
                        // Default indexes take the base from the first filtered row and the
                        // purchase side from the second.
                        int nBaseIndex = 0;
                        int newPurchaseIndex = 1;

                        // Only exchanges 2 and 3 look for a derived plan. On other exchanges
                        // IsAlternateSchemeAvailable stays false and both sides are built from row
                        // 0.
                        if ((intExchangeCode == 2) || (intExchangeCode == 3))
                        {
                            for (int i = 0; i < dv.Count; i++)
                            {
                                // The indexes set below do not depend on i. Whichever filtered row
                                // carries DerivedPlan "Yes", the purchase side comes from row 0
                                // and the base from row 1; the loop only finds out whether such a
                                // row exists.
                                if (Convert.ToString(dv[i]["DerivedPlan"]) == "Yes".ToString())
                                {
                                    IsAlternateSchemeAvailable = true;
                                    newPurchaseIndex = 0;
                                    nBaseIndex = 1;
                                    break;
                                }
                            }
                        }

                        // Without a derived plan the pair is built from row 0 alone, so the base
                        // and purchase fields hold identical values.
                        if (IsAlternateSchemeAvailable == true)
                        {
                            BuildScheme(dv, nBaseIndex, newPurchaseIndex);
                        }
                        else
                        {
                            BuildScheme(dv, 0, 0);
                        }
                    }
                    else
                    {
                        // A single filtered row gives both sides the same values and leaves the
                        // alternate flag false.
                        IsAlternateSchemeAvailable = false;
                        BuildScheme(dv, 0, 0);
                    }
                }
                else
                {
                    // With no alternate row for this exchange, every pair field is set to an empty
                    // string rather than left null, so the Trim calls in ValidatePurchase and
                    // ValidateRedeem can run on them. An empty base code then matches no real
                    // scheme code.
                    strAltPurchaseSchemeCode = "";
                    strAltPurchaseSchemeName = "";
                    strAltPurchaseAMCCode = "";
                    strAltPurchaseOptionCode = "";
                    strAltPurchasePlanCode = "";
                    strAltPurchasePlanName = "";
                    strAltPurchaseSettlementType = "";
                    strAltBaseSchemeCode = "";
                    strAltBaseSchemeName = "";
                    strAltBaseAMCCode = "";
                    strAltBaseOptionCode = "";
                    strAltBasePlanCode = "";
                    strAltBasePlanName = "";
                    strAltBaseSettlementType = "";
                }
                #endregion Parsing Alternate Scheme Details if it Exists
                // Computed last, from the normalised type and the cut-off fields just loaded. This
                // call can also set bPostCutOffTime, so a scheme loaded outside trading hours is
                // marked post-cut-off from the start.
                strDisplayCutOffTime = CalDisplayCutOffTime(strTranType, objTransactionDetails.ExchangeCode);
            }
        }

        /// <summary>
        /// Copies seven columns for each side of the alternate pair from the filtered view. Both
        /// indexes must be below dv.Count; the constructor passes index 1 only when at least two
        /// rows are present.
        /// </summary>
        private void BuildScheme(DataView dvSchemeDetails, int nBaseIndex, int nPurchaseIndex)
        {
            // The purchase side comes from row nPurchaseIndex. The sAMCSchemeCode column goes into
            // the AMC code field, and nSchemeCode is the code that ValidateRedeem may offer as the
            // tradable scheme.
            strAltPurchaseSchemeCode = Convert.ToString(dvSchemeDetails[nPurchaseIndex]["nSchemeCode"]);
            strAltPurchaseSchemeName = Convert.ToString(dvSchemeDetails[nPurchaseIndex]["sSchemeName"]);
            strAltPurchaseAMCCode = Convert.ToString(dvSchemeDetails[nPurchaseIndex]["sAMCSchemeCode"]);
            strAltPurchaseOptionCode = Convert.ToString(dvSchemeDetails[nPurchaseIndex]["sOptionCode"]);
            strAltPurchasePlanCode = Convert.ToString(dvSchemeDetails[nPurchaseIndex]["sPlanCode"]);
            strAltPurchasePlanName = Convert.ToString(dvSchemeDetails[nPurchaseIndex]["sPlanName"]);
            strAltPurchaseSettlementType = Convert.ToString(dvSchemeDetails[nPurchaseIndex]["sSettlementType"]);

            // The base side comes from row nBaseIndex. When both indexes are 0, these values
            // repeat the purchase side.
            strAltBaseSchemeCode = Convert.ToString(dvSchemeDetails[nBaseIndex]["nSchemeCode"]);
            strAltBaseSchemeName = Convert.ToString(dvSchemeDetails[nBaseIndex]["sSchemeName"]);
            strAltBaseAMCCode = Convert.ToString(dvSchemeDetails[nBaseIndex]["sAMCSchemeCode"]);
            strAltBaseOptionCode = Convert.ToString(dvSchemeDetails[nBaseIndex]["sOptionCode"]);
            strAltBasePlanCode = Convert.ToString(dvSchemeDetails[nBaseIndex]["sPlanCode"]);
            strAltBasePlanName = Convert.ToString(dvSchemeDetails[nBaseIndex]["sPlanName"]);
            strAltBaseSettlementType = Convert.ToString(dvSchemeDetails[nBaseIndex]["sSettlementType"]);
        }

        /// <summary>
        /// Loads a scheme by scheme code for one transaction type; ValidateSTP and ValidateSwitch
        /// use it for the target scheme. It does not normalise the type, read alternate plans or
        /// set the display cut-off, so the type passed must already be one the parser knows: "P",
        /// "R", "SIP", "STP", "SWP" or "Switch".
        /// </summary>
        public Scheme(int intExchangeCode, string strSchemeCode, string strTransactionType, string strFrequency, string strMFConnectionString, string strXplazaGroupId)
        {
            // The exchange code is stored before parsing because SetSchemeTransactionDetails reads
            // it.
            this.intExchangeCode = intExchangeCode;
            this.strSchemeCode = strSchemeCode;

            // The frequency is copied into all three type fields so the matching row is found
            // whichever systematic type is loaded.
            strSTPFrequency = strFrequency;
            strSIPFrequency = strFrequency;
            strSWPFrequency = strFrequency;

            // A failed or empty response leaves every field at its default. Status then reads
            // false and the calling check reports the target as not available.
            GenericResponse objResponse = MFManager.GetSchemeDetails(intExchangeCode, strSchemeCode, strTransactionType, strMFConnectionString, strXplazaGroupId);

            if (objResponse.ResponseStatus && objResponse.ResponseDataset != null && objResponse.ResponseDataset.Tables.Count > 0)
            {
                // Parsing Scheme basic details
                if (objResponse.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    SetSchemeBasicDetails(objResponse.ResponseDataset.Tables[0]);
                }

                // Parsing Transaction Level Details
                if (objResponse.ResponseDataset.Tables.Count > 1 && objResponse.ResponseDataset.Tables[1].Rows.Count > 0)
                {
                    SetSchemeTransactionDetails(objResponse.ResponseDataset.Tables[1], strTransactionType);
                }
            }
        }

        /// <summary>
        /// Loads a scheme from the AMC code, AMC scheme code and option code when no scheme code is
        /// known. strSchemeCode is filled only from the returned master row, so after a failed
        /// lookup SchemeCode stays empty.
        /// </summary>
        public Scheme(int intExchangeCode, string strAMCCode, string strAMCSchemeCode, string strOptionCode, string strTransactionType, string strFrequency, string strMFConnectionString, string strXplazaGroupId)
        {
            this.intExchangeCode = intExchangeCode;

            strSTPFrequency = strFrequency;
            strSIPFrequency = strFrequency;
            strSWPFrequency = strFrequency;

            // Same lookup form as the TransactionDetails constructor uses when the order has no
            // scheme code.
            GenericResponse objResponse = MFManager.GetSchemeDetails(intExchangeCode, "0", strAMCCode, strAMCSchemeCode, strOptionCode, strTransactionType, strMFConnectionString, strXplazaGroupId);

            if (objResponse.ResponseStatus && objResponse.ResponseDataset != null && objResponse.ResponseDataset.Tables.Count > 0)
            {
                // Parsing Scheme basic details
                if (objResponse.ResponseDataset.Tables[0].Rows.Count > 0)
                {
                    SetSchemeBasicDetails(objResponse.ResponseDataset.Tables[0]);
                }

                // Parsing Transaction Level Details
                if (objResponse.ResponseDataset.Tables.Count > 1 && objResponse.ResponseDataset.Tables[1].Rows.Count > 0)
                {
                    SetSchemeTransactionDetails(objResponse.ResponseDataset.Tables[1], strTransactionType);
                }
            }
        }

        /// <summary>
        /// Checks a purchase against the loaded purchase rules. It collects every failure message
        /// instead of stopping at the first, and clears ResponseStatus on each. It reads the
        /// alternate pair fields, so the instance is expected to come from the TransactionDetails
        /// constructor, which always sets them.
        /// </summary>
        private GenericResponse ValidatePurchase(TransactionDetails objTransactionDetails)
        {
            GenericResponse objResponse = new GenericResponse();

            string strTradablePlanName = "";
            // The plan to suggest is always the other one of the pair: when the order is for the
            // base scheme the purchase-side plan is offered, and the base plan otherwise.
            if (strAltBaseSchemeCode == objTransactionDetails.SchemeCode)
            {
                strTradablePlanName = strAltPurchasePlanName.Trim();
            }
            else
            {
                strTradablePlanName = strAltBasePlanName.Trim();
            }

            // A purchase that is not allowed still runs the amount checks below, so the caller
            // receives MF24 together with any limit messages.
            if (bPurchaseAllowed == false)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF24"));
                objResponse.ResponseStatus = false;
            }

            // PurchaseType "F" is held to the new-investor minimum and "A" to the
            // existing-investor minimum; any other type skips this block. For example, a minimum
            // of 5000 and an "F" order of 1000 enters it.
            if (((objTransactionDetails.Amount < dblMinPurchaseAmountNewInvestors) && (objTransactionDetails.PurchaseType == "F"))
                || ((objTransactionDetails.Amount < dblMinPurchaseAmountExistingInvestors) && (objTransactionDetails.PurchaseType == "A")))
            {
                // A new-investor minimum of exactly 200000 together with an alternate plan for the
                // same scheme makes the message point the client to the other plan on exchanges 2
                // and 3 instead of quoting the minimum.
                if ((dblMinPurchaseAmountNewInvestors == 200000) && (IsAlternateSchemeAvailable == true))
                {
                    if ((objTransactionDetails.ExchangeCode == 3) || (objTransactionDetails.ExchangeCode == 2))
                    {
                        if (objTransactionDetails.ExchangeCode == 3)
                        {
                            objResponse.Messages.Add("To meet the above mentioned purchase criteria kindly change the plan to <b>" + strTradablePlanName + "</b> in the above scheme.");
                        }
                        else
                        {
                            objResponse.Messages.Add("To meet the above mentioned purchase criteria kindly change the plan to <b>" + strTradablePlanName + "</b> in the above scheme.");
                        }
                        objResponse.ResponseStatus = false;
                    }
                    else
                    {
                        // On exchanges other than 2 and 3, the plain minimum message is used even
                        // when an alternate plan exists.
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF44") + " : " + MFCommonMethods.FormatAmount(dblMinPurchaseAmountNewInvestors));
                        objResponse.ResponseStatus = false;
                    }
                }
                else
                {
                    // Quotes the minimum for the order's type: the existing-investor figure for
                    // "A", the new-investor figure otherwise.
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF44") + " : " + MFCommonMethods.FormatAmount(objTransactionDetails.PurchaseType == "A" ? dblMinPurchaseAmountExistingInvestors : dblMinPurchaseAmountNewInvestors));
                    objResponse.ResponseStatus = false;
                }
            }
            // Even when the amount meets the minimum, an order of 200000 or more on a scheme whose
            // own minimum is not 200000 is turned away on exchanges 2 and 3 while an alternate
            // plan exists, and the client is pointed to that plan.
            if (objTransactionDetails.Amount >= 200000 && dblMinPurchaseAmountNewInvestors != 200000 && IsAlternateSchemeAvailable == true)
            {
                if ((objTransactionDetails.ExchangeCode == 3) || (objTransactionDetails.ExchangeCode == 2))
                {
                    if (objTransactionDetails.ExchangeCode == 3)
                    {
                        objResponse.Messages.Add("To meet the above mentioned purchase criteria kindly change the plan to <b>" + strTradablePlanName + "</b> in the above scheme.");
                    }
                    else
                    {
                        objResponse.Messages.Add("To meet the above mentioned purchase criteria kindly change the plan to <b>" + strTradablePlanName + "</b> in the above scheme.");
                    }
                    objResponse.ResponseStatus = false;
                }
            }
            if (objTransactionDetails.PurchaseType == "F")
            {
                // Amounts are scaled by 100 and rounded to two places before the modulo so that
                // binary fractions do not leave a tiny remainder; for example 1500.10 with a
                // multiple of 0.10 becomes 150010 % 10 = 0. When the multiple is 0 the raw modulo
                // is NaN and the check passes, so a zero multiple means no multiple rule.
                if (!((Double.IsNaN(objTransactionDetails.Amount % dblMinPurchaseMulAmountNewInvestors)) || ((Math.Round(objTransactionDetails.Amount * 100, 2) % (dblMinPurchaseMulAmountNewInvestors * 100)) == 0)))
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF25") + " : " + MFCommonMethods.FormatAmount(dblMinPurchaseMulAmountNewInvestors));
                    objResponse.ResponseStatus = false;
                }
            }
            else
            {
                // Every type other than "F" reaches this branch, so an "A" order below its minimum
                // gets both MF44 above and MF139 here.
                if (objTransactionDetails.Amount < dblMinPurchaseAmountExistingInvestors)
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF139") + " : " + MFCommonMethods.FormatAmount(dblMinPurchaseAmountExistingInvestors));
                    objResponse.ResponseStatus = false;
                }
                // Same scaled modulo as the new-investor check, using the existing-investor
                // multiple. For example, 2500 with a multiple of 1000 gives 250000 % 100000 =
                // 50000, which fails with MF140.
                if (!((Double.IsNaN(objTransactionDetails.Amount % dblMinPurchaseMulAmountExistingInvestors)) || ((Math.Round((objTransactionDetails.Amount * 100), 2) % (dblMinPurchaseMulAmountExistingInvestors * 100)) == 0)))
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF140") + " : " + MFCommonMethods.FormatAmount(dblMinPurchaseMulAmountExistingInvestors));
                    objResponse.ResponseStatus = false;
                }
            }

            // For example, a cap of 1000000 rejects an order of 1500000 with MF152. A cap of 0 is
            // never checked.
            if (dblMaxPurchaseAmount > 0 && objTransactionDetails.Amount > dblMaxPurchaseAmount)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF152") + " : " + MFCommonMethods.FormatAmount(dblMaxPurchaseAmount));
                objResponse.ResponseStatus = false;
            }
            return objResponse;
        }

        /// <summary>
        /// Full redemption check using the client's unit holding. The first outcomes are exclusive:
        /// not allowed, no NAV, or an order in the non-tradable plan of the pair each stop further
        /// checks. Only after those are units or amount checked against holding, limits and minimum
        /// balance. The method also sets MinRedeemUnitFlag on the order.
        /// </summary>
        private GenericResponse ValidateRedeem(TransactionDetails objTransactionDetails, double dblUnitHoldings)
        {
            GenericResponse objResponse = new GenericResponse();
            // The tradable and non-tradable sides are read from the alternate pair fields, which
            // the TransactionDetails constructor sets.
            string strTradableSchemeCode = "";
            string strTradableSchemeName = "";
            string strNonTradablePlanCode = "";
            string strNonTradableSettlementType = "";
            // Works out which plan of the alternate pair is tradable and which is not, so that a
            // redemption in the non-tradable one can be sent to the tradable scheme.
            if (strAltBaseSchemeCode == objTransactionDetails.SchemeCode)
            {
                strTradableSchemeCode = strAltPurchaseSchemeCode.Trim();
                strTradableSchemeName = strAltPurchaseSchemeName.Trim();

                strNonTradablePlanCode = strAltBasePlanCode.Trim();
                strNonTradableSettlementType = strAltBaseSettlementType.Trim();
            }
            else
            {
                strTradableSchemeCode = strAltBaseSchemeCode.Trim();
                strTradableSchemeName = strAltBaseSchemeName.Trim();

                strNonTradablePlanCode = strAltPurchasePlanCode.Trim();
                strNonTradableSettlementType = strAltPurchaseSettlementType.Trim();
            }
            // Because this is an else-if chain, only the first of these blocking conditions is
            // reported, and the holding checks run only when none applies.
            if (bRedeemAllowed == false)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF93"));
                objResponse.ResponseStatus = false;
            }
            else if (dblNAV == 0)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF71"));
                objResponse.ResponseStatus = false;
            }
            else if ((objTransactionDetails.ExchangeCode == 3 && (strNonTradableSettlementType.Trim() == "L1")) || (objTransactionDetails.ExchangeCode == 2 && strNonTradablePlanCode.Trim() == "68"))
            {
                // The pieces are joined with "','" so that the whole string lands as the quoted
                // argument list of the PopulateOE call in the link.
                StringBuilder sb = new StringBuilder();
                // The arguments, in order, are the literal "MW", the tradable scheme code and
                // name, the order's AMC code, transaction type and exchange code, and the literal
                // "1".
                sb.Append("MW");
                sb.Append("','");
                sb.Append(strTradableSchemeCode.Trim());
                sb.Append("','");
                sb.Append(strTradableSchemeName.Trim());
                sb.Append("','");
                sb.Append(objTransactionDetails.AMCCode.ToString().Trim());
                sb.Append("','");
                sb.Append(objTransactionDetails.TransactionType.ToString().Trim());
                sb.Append("','");
                sb.Append(objTransactionDetails.ExchangeCode.ToString().Trim());
                sb.Append("','");
                sb.Append("1");
                // The exchange 3 wording refers to a category code and the other wording to a
                // settlement type; both link to the tradable scheme by name.
                if (objTransactionDetails.ExchangeCode == 3)
                {
                    objResponse.Messages.Add("To meet the above mentioned redemption criteria kindly place the order in same scheme but different Category code. The scheme is <a href='#'  onclick='javascript:HideMessageDiv('');return window.PopulateOE('" + sb.ToString() + "');' >" + strTradableSchemeName.Trim() + "</a>");
                }
                else
                {
                    objResponse.Messages.Add("To meet the above mentioned redemption criteria kindly place the order in same scheme but different Settlement Type. The scheme is <a href='#'  onclick='javascript:HideMessageDiv('');return window.PopulateOE('" + sb.ToString() + "');' >" + strTradableSchemeName.Trim() + "</a>");
                }
                // The redirect counts as a failure, so the order is not placed in the non-tradable
                // plan.
                objResponse.ResponseStatus = false;
            }
            else if (objTransactionDetails.TransactionMode != ((int)TransactionModes.FreedomInstructuion).ToString())
            {
                // Holding checks do not apply to instruction-mode orders; all other orders need a
                // non-zero holding.
                if (dblUnitHoldings == 0)
                {
                    // A zero holding is reported, but the option checks below still run, so their
                    // messages are added as well.
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF77"));
                    objResponse.ResponseStatus = false;
                }

                // RedeemOption "1" redeems by units and "2" by amount. Any other value adds no
                // further message here, though the flag at the end is still set.
                switch (objTransactionDetails.RedeemOption)
                {
                    case "1":
                        {
                            #region Partial Redemption by Units
                            // The minimum and its multiple are both skipped when no minimum units
                            // are set, so a unit multiple on its own is not enforced.
                            if (dblMinRedemptionUnits > 0)
                            {
                                // The minimum-units rule is waived when the holding is no larger
                                // than the minimum, so a client can still redeem a small remaining
                                // holding.
                                if (objTransactionDetails.Units < dblMinRedemptionUnits && (dblUnitHoldings > dblMinRedemptionUnits))
                                {
                                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF94") + " : " + MFCommonMethods.FormatUnits(dblMinRedemptionUnits));
                                    objResponse.ResponseStatus = false;
                                }

                                // Units are scaled by 10000 and rounded to four places, one step
                                // finer than amounts, because units carry four decimals; for
                                // example 12.3450 units with a multiple of 0.0010 becomes 123450 %
                                // 10 = 0. A zero multiple gives NaN and skips the check. Exchange
                                // 3 never reports this failure.
                                if (!((Double.IsNaN(objTransactionDetails.Units % dblRedemptionMulUnits)) || ((Math.Round(objTransactionDetails.Units * 10000, 4) % (dblRedemptionMulUnits * 10000)) == 0)))
                                {
                                    if (objTransactionDetails.ExchangeCode != 3)
                                    {
                                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF95") + " : " + MFCommonMethods.FormatUnits(dblRedemptionMulUnits));
                                        objResponse.ResponseStatus = false;
                                    }
                                }
                            }
                            #endregion

                            #region Maximum Redeem Unit check
                            // A unit cap of 0 means no cap. For example, a cap of 500 rejects 600
                            // units with MF153.
                            if (dblMaxRedeemUnits > 0)
                            {
                                if (objTransactionDetails.Units > dblMaxRedeemUnits)
                                {
                                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF153") + " : " + MFCommonMethods.FormatAmount(dblMaxRedeemUnits));
                                    objResponse.ResponseStatus = false;
                                }
                            }
                            #endregion

                            #region Holding and Minimum Balance Units check
                            // Units above the holding fail. For example, holding 100 and redeeming
                            // 120 adds MF74 showing 100.
                            if (objTransactionDetails.Units > dblUnitHoldings)
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF74") + " : " + MFCommonMethods.FormatUnits(dblUnitHoldings));
                                objResponse.ResponseStatus = false;
                            }

                            // For example, holding 100 units, redeeming 95 and a minimum balance
                            // of 10 leaves 5, which is below 10 and adds MF97.
                            if (dblMinBalanceUnits > 0 && ((dblUnitHoldings - objTransactionDetails.Units) < dblMinBalanceUnits))
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF97") + " : " + MFCommonMethods.FormatUnits(dblMinBalanceUnits));
                                objResponse.ResponseStatus = false;
                            }
                            #endregion
                        }
                        break;
                    case "2":
                        {
                            #region Partial Redemption by Amounts
                            // As with units, the amount minimum and amount multiple run only when
                            // a minimum amount is set.
                            if (dblMinRedemptionAmount > 0)
                            {
                                if (objTransactionDetails.Amount < dblMinRedemptionAmount)
                                {
                                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF70") + " : " + MFCommonMethods.FormatAmount(dblMinRedemptionAmount));
                                    objResponse.ResponseStatus = false;
                                }
                                // Scaled by 100, as purchase amounts are. For example, 1050 with a
                                // multiple of 100 gives 105000 % 10000 = 5000, which fails with
                                // MF96.
                                if (!((Double.IsNaN(objTransactionDetails.Amount % dblRedemptionMulAmount)) || ((Math.Round((objTransactionDetails.Amount * 100), 2) % (dblRedemptionMulAmount * 100)) == 0)))
                                {
                                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF96") + " : " + MFCommonMethods.FormatAmount(dblRedemptionMulAmount));
                                    objResponse.ResponseStatus = false;
                                }
                            }
                            #endregion

                            #region Maximum Redeem Amount Check
                            // Amount cap. A value of 0 means no cap.
                            if (dblMaxRedeemAmount > 0)
                            {
                                if (objTransactionDetails.Amount > dblMaxRedeemAmount)
                                {
                                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF154") + " : " + MFCommonMethods.FormatAmount(dblMaxRedeemAmount));
                                    objResponse.ResponseStatus = false;
                                }
                            }
                            #endregion

                            #region Holding and Minimum Balance Amount Check
                            double dblReqdAmt = 0;
                            // Holding value is NAV times held units, rounded to two places; for
                            // example NAV 25.1234 times 100.5 units gives 2524.90. Both the
                            // holding check and the minimum balance check compare against this
                            // figure.
                            dblReqdAmt = Math.Round(dblNAV * dblUnitHoldings, 2);
                            if (dblReqdAmt < objTransactionDetails.Amount)
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF72") + " : " + MFCommonMethods.FormatAmount(dblReqdAmt));
                                objResponse.ResponseStatus = false;
                            }

                            // The balance left after the redemption, 2524.90 - 2000 = 524.90 in
                            // the example above, must stay at or above the scheme minimum balance
                            // when one is set.
                            if (dblMinBalanceAmount > 0 && ((dblReqdAmt - objTransactionDetails.Amount) < dblMinBalanceAmount))
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF73") + " : " + MFCommonMethods.FormatAmount(dblMinBalanceAmount));
                                objResponse.ResponseStatus = false;
                            }
                            #endregion
                        }
                        break;
                }
            }
            // On exchange 3 the minimum-redeem-unit flag is Y only when every check passed. In
            // every other case it is N.
            if (objTransactionDetails.ExchangeCode == 3 && objResponse.ResponseStatus == true)
            {
                objTransactionDetails.MinRedeemUnitFlag = "Y";
            }
            else
            {
                objTransactionDetails.MinRedeemUnitFlag = "N";
            }
            return objResponse;
        }

        /// <summary>
        /// Lighter redemption check used when no holding is known: it covers only the allowed flag,
        /// minimums, multiples and maximums, with no NAV or balance rules.
        /// </summary>
        private GenericResponse ValidateRedeem(TransactionDetails objTransactionDetails)
        {
            GenericResponse objResponse = new GenericResponse();

            // Unlike the version that takes a holding, a redemption that is not allowed does not
            // stop the limit checks here, so their messages are added too.
            if (bRedeemAllowed == false)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF93"));
                objResponse.ResponseStatus = false;
            }

            // Same option codes as the holding version: "1" by units, "2" by amount, and any other
            // value is not checked.
            switch (objTransactionDetails.RedeemOption)
            {
                case "1":
                    {
                        #region Partial Redemption by Units
                        if (dblMinRedemptionUnits > 0)
                        {
                            // No holding is known here, so the minimum-units rule has no
                            // small-holding exception and applies strictly.
                            if (objTransactionDetails.Units < dblMinRedemptionUnits)
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF94") + " : " + MFCommonMethods.FormatUnits(dblMinRedemptionUnits));
                                objResponse.ResponseStatus = false;
                            }

                            // The unit multiple uses the same four-place scaling, and again the
                            // failure is not reported for exchange 3.
                            if (!((Double.IsNaN(objTransactionDetails.Units % dblRedemptionMulUnits)) || ((Math.Round(objTransactionDetails.Units * 10000, 4) % (dblRedemptionMulUnits * 10000)) == 0)))
                            {
                                if (objTransactionDetails.ExchangeCode != 3)
                                {
                                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF95") + " : " + MFCommonMethods.FormatUnits(dblRedemptionMulUnits));
                                    objResponse.ResponseStatus = false;
                                }
                            }
                        }
                        #endregion
                        #region Maximum Redeem Unit check
                        if (dblMaxRedeemUnits > 0)
                        {
                            if (objTransactionDetails.Units > dblMaxRedeemUnits)
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF153") + " : " + MFCommonMethods.FormatAmount(dblMaxRedeemUnits));
                                objResponse.ResponseStatus = false;
                            }
                        }
                        #endregion
                    }
                    break;
                case "2":
                    {
                        #region Partial Redemption by Amounts
                        // The amount minimum and multiple run only when a positive minimum is set,
                        // as in the holding version.
                        if (dblMinRedemptionAmount > 0)
                        {
                            if (objTransactionDetails.Amount < dblMinRedemptionAmount)
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF70") + " : " + MFCommonMethods.FormatAmount(dblMinRedemptionAmount));
                                objResponse.ResponseStatus = false;
                            }
                            if (!((Double.IsNaN(objTransactionDetails.Amount % dblRedemptionMulAmount)) || ((Math.Round((objTransactionDetails.Amount * 100), 2) % (dblRedemptionMulAmount * 100)) == 0)))
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF96") + " : " + MFCommonMethods.FormatAmount(dblRedemptionMulAmount));
                                objResponse.ResponseStatus = false;
                            }
                        }
                        #endregion

                        #region Maximum Redeem Amount Check
                        if (dblMaxRedeemAmount > 0)
                        {
                            if (objTransactionDetails.Amount > dblMaxRedeemAmount)
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF154") + " : " + MFCommonMethods.FormatAmount(dblMaxRedeemAmount));
                                objResponse.ResponseStatus = false;
                            }
                        }
                        #endregion
                    }
                    break;
            }
            return objResponse;
        }

        /// <summary>
        /// Checks a new SIP: permission, start date, installment count, the frequency and start day
        /// against the scheme's lists, the dues and amount limits, and on exchange 3 in online mode
        /// the mandate, sub-type and start-date gap rules. It can change the order: on exchange 3
        /// it may move StartingDate to a later month.
        /// </summary>
        private GenericResponse ValidateSIP(TransactionDetails objTransactionDetails)
        {
            GenericResponse objResponse = new GenericResponse();

            // A SIP that is not allowed is reported, and the remaining checks still run.
            if (bSIPAllowed == false)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF26"));
                objResponse.ResponseStatus = false;
            }
            DateTime dtSystemDate = DateTime.Today;
            // The order's start date text is parsed with MFCommonMethods.ConvertToDateTime. This
            // local value, not the order field, is the one the gap logic later moves.
            DateTime dtStartDate = MFCommonMethods.ConvertToDateTime(objTransactionDetails.StartingDate);
            // Only FreedomSIP orders are held to a start date no earlier than today; orders in
            // other modes pass with a past start date.
            if (dtStartDate < dtSystemDate && objTransactionDetails.TransactionMode == ((int)TransactionModes.FreedomSIP).ToString())
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF27"));
                objResponse.ResponseStatus = false;

            }

            // More than four digits in the installment count means more than 9999 installments.
            if (objTransactionDetails.EnrolmentPeriod.ToString().Length > 4)
            {
                objResponse.Messages.Add("No. of Installments should be Less than or Equal to 9999");
                objResponse.ResponseStatus = false;
            }

            // The frequency and date checks are nested: without a frequency list the date list is
            // not examined, and an unlisted frequency also skips the date check.
            if (string.IsNullOrEmpty(strAvailableFrequencies))
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF179"));
                objResponse.ResponseStatus = false;
            }
            else
            {
                // For example, "M|Q" splits into "M" and "Q", and FrequencyExists compares each of
                // them with the order's frequency, ignoring case.
                string[] arrAvailableFrequencies = strAvailableFrequencies.Split(new char[] { '|' });
                strUserFrequency = objTransactionDetails.Frequency;
                // Array.Exists calls FrequencyExists, which reads strUserFrequency, so that field
                // has to be set on the line before.
                if (!Array.Exists(arrAvailableFrequencies, FrequencyExists))
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF181") + " : " + strAvailableFrequencies);
                    objResponse.ResponseStatus = false;
                }
                else
                {
                    // Daily SIPs on exchange 3 accept only today's day of month as the start date.
                    if (strUserFrequency == "D" && objTransactionDetails.ExchangeCode == 3)
                    {
                        strSIPStartingDates = Convert.ToString(DateTime.Now.Date.ToString("dd"));
                    }
                    // An empty date list adds MF180. The SIP parser fills it with today's day when
                    // the matched row has no dates, so it stays empty when no frequency row
                    // matched.
                    if (string.IsNullOrEmpty(strSIPStartingDates))
                    {
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF180"));
                        objResponse.ResponseStatus = false;
                    }
                    else
                    {
                        string[] arrAvailableDates = strSIPStartingDates.Split(new char[] { '|' });
                        strUserStartDate = objTransactionDetails.StartingDate;
                        // DateExists reads strUserStartDate, which is set just before this call
                        // for the same reason.
                        if (!Array.Exists(arrAvailableDates, DateExists))
                        {
                            // The message lists the allowed days, turned into text through
                            // ConvertSchemeDatesToText.
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF28") + " : " + MFCommonMethods.ConvertSchemeDatesToText(strSIPStartingDates));
                            objResponse.ResponseStatus = false;
                        }
                    }
                }
            }

            // For example, a minimum of 6 dues with an enrolment period of 3 adds MF29. A minimum
            // of 0 is not checked.
            if (intSIPMinDues > 0 && intSIPMinDues > objTransactionDetails.EnrolmentPeriod)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF29") + " : " + intSIPMinDues);
                objResponse.ResponseStatus = false;
            }

            // For example, a maximum of 120 dues with 240 installments adds MF30.
            if (intSIPMaxDues > 0 && intSIPMaxDues < objTransactionDetails.EnrolmentPeriod)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF30") + " : " + intSIPMaxDues);
                objResponse.ResponseStatus = false;
            }

            double dblSIPAmount = objTransactionDetails.Amount;
            // Total commitment is installment times count; for example 500 times 12 gives 6000,
            // which is checked against the minimum eligible amount.
            double dblTotalSIPAmt = dblSIPAmount * objTransactionDetails.EnrolmentPeriod;

            // Each installment must reach the minimum. For example, a minimum of 500 rejects an
            // installment of 400 with MF31.
            if (dblMinSIPAmount > 0 && dblMinSIPAmount > dblSIPAmount)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF31") + " : " + MFCommonMethods.FormatAmount(dblMinSIPAmount));
                objResponse.ResponseStatus = false;
            }

            if (dblSIPMinEligibleAmount > 0 && dblSIPMinEligibleAmount > dblTotalSIPAmt)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF32") + " : " + MFCommonMethods.FormatAmount(dblSIPMinEligibleAmount));
                objResponse.ResponseStatus = false;
            }

            // The installment must be a multiple of the new-investor multiple, which the SIP
            // parser reads from the first transaction row. A multiple of 0 skips the check.
            if (!((Double.IsNaN(objTransactionDetails.Amount % dblMinPurchaseMulAmountNewInvestors)) || ((Math.Round(objTransactionDetails.Amount * 100, 2) % (dblMinPurchaseMulAmountNewInvestors * 100)) == 0)))
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF234") + " : " + MFCommonMethods.FormatAmount(dblMinPurchaseMulAmountNewInvestors));
                objResponse.ResponseStatus = false;
            }

            // The mandate, sub-type and gap rules apply only on exchange 3 while the configured
            // online mode is "ON".
            if (objTransactionDetails.ExchangeCode == 3 && LORVETRO.GenericBL.MFConfigManager.MF_BSE_STARMF_ONLINE_MODE == "ON")
            {
                // A blank mandate is reported but does not stop the FreedomSIP checks below.
                if (string.IsNullOrEmpty(objTransactionDetails.MandateId))
                {
                    objResponse.Messages.Add("Mandate Id Cannot be Blank in BSE");
                    objResponse.ResponseStatus = false;
                }

                if (objTransactionDetails.TransactionMode == ((int)TransactionModes.FreedomSIP).ToString())
                {
                    // The second condition always holds inside this FreedomSIP branch, so the rule
                    // is simply that the amount may not exceed the mandate balance.
                    if (objTransactionDetails.Amount > objTransactionDetails.MandateBalAmount && objTransactionDetails.TransactionMode != ((int)TransactionModes.FreedomInstructuion).ToString())
                    {
                        objResponse.Messages.Add("Mandate Amount is either Completely Utilised or placed order is more than the available Amount");
                        objResponse.ResponseStatus = false;
                    }
                    // Exactly three sub-type values are accepted, compared case-sensitively.
                    if (objTransactionDetails.SubTransactionType != "ISIP"
                        && objTransactionDetails.SubTransactionType != "XSIP"
                        && objTransactionDetails.SubTransactionType != "NSIP")
                    {
                        objResponse.Messages.Add("Sub Transaction Type should be Either ISIP or XSIP or NSIP in BSE : " + objTransactionDetails.SubTransactionType);
                        objResponse.ResponseStatus = false;
                    }

                    // An ISIP needs both the order's flag and the system setting; if either is
                    // false the message is added. XSIP is handled the same way just below.
                    if (objTransactionDetails.SubTransactionType == "ISIP"
                            && (!objTransactionDetails.BSEISIPAllowed || !MFConfigManager.IS_MF_BSE_ISIP_ALLOWED))
                    {
                        objResponse.Messages.Add(objTransactionDetails.SubTransactionType + " Not Allowed either at AMC Level or System Level");
                        objResponse.ResponseStatus = false;
                    }

                    if (objTransactionDetails.SubTransactionType == "XSIP"
                        && (!objTransactionDetails.BSEXSIPAllowed || !MFConfigManager.IS_MF_BSE_XSIP_ALLOWED))
                    {
                        objResponse.Messages.Add(objTransactionDetails.SubTransactionType + " Not Allowed either at AMC Level or System Level");
                        objResponse.ResponseStatus = false;
                    }

                    // The effective minimum gap is the larger of the scheme gap and the configured
                    // gap; for example a scheme gap of 5 and a configured gap of 7 gives 7 days.
                    int nMinTempGap = nMinimumGap;
                    if (Convert.ToInt32(MFConfigManager.MF_BSE_SIPSTARTDATE_MIN_GAP) > nMinimumGap)
                    {
                        nMinTempGap = Convert.ToInt32(MFConfigManager.MF_BSE_SIPSTARTDATE_MIN_GAP);
                    }
                    // These bounds appear only in the out-of-range message; the checks below
                    // compare day counts.
                    DateTime startRange = DateTime.Now.Date.AddDays(Convert.ToDouble(nMinTempGap));
                    DateTime endRange = DateTime.Now.Date.AddDays(Convert.ToDouble(nMaximumGap));
                    // When the effective minimum gap exceeds the maximum gap and the first order
                    // is not today, only this message is added and the start date is not moved.
                    // For example, gaps of 10 and 7 give this result.
                    if (nMinTempGap > nMaximumGap && !objTransactionDetails.SIPFirstOrderToday)
                    {
                        objResponse.Messages.Add("Min Gap cannot be greater than Max Gap Days");
                        objResponse.ResponseStatus = false;
                    }
                    else
                    {
                        // A start date closer than the minimum gap is moved to the same day of a
                        // later month. The loop moves ahead one month at a time while that month
                        // has fewer days than the requested day.
                        if ((dtStartDate.Date - DateTime.Now.Date).Days < nMinTempGap)
                        {
                            // For example: today is the 20th, the requested day is 22 and the
                            // minimum gap is 5. Only 2 days remain, fewer than 5, so the loop
                            // tries next month; that month has at least 22 days, so the start
                            // becomes the 22nd of next month.
                            int day = dtStartDate.Day;
                            for (int i = 1; i <= 12; i++)
                            {
                                // Months are counted from today, not from the requested date, so a
                                // requested day of 31 moves to the first month within the next
                                // twelve that has 31 days.
                                DateTime dtMonth = dtSystemDate.AddMonths(i);
                                if (DateTime.DaysInMonth(dtMonth.Year, dtMonth.Month) >= day)
                                {
                                    dtStartDate = new DateTime(dtMonth.Year, dtMonth.Month, day);
                                    break;
                                }
                            }
                            // The moved date is written back in dd-MM-yyyy form, so the saved
                            // order carries the corrected start date.
                            objTransactionDetails.StartingDate = dtStartDate.ToString("dd-MM-yyyy");
                        }
                    }

                    // When the first installment is placed today, a start date still inside the
                    // gap is pushed one month later. The local date itself stays as it was, so the
                    // maximum-gap check below still uses it.
                    if (objTransactionDetails.SIPFirstOrderToday)
                    {
                        if ((dtStartDate.Date - DateTime.Now.Date).Days < nMinTempGap)
                        {
                            // The one-month push also requires the start to be fewer than
                            // nMaximumGap days away.
                            if ((dtStartDate.Date - DateTime.Now.Date).Days < nMaximumGap)
                            {
                                objTransactionDetails.StartingDate = dtStartDate.AddMonths(1).ToString("dd-MM-yyyy");
                            }
                        }
                    }

                    // A start date further out than the maximum gap is rejected; the message shows
                    // the allowed window from today plus the minimum gap to today plus the maximum
                    // gap.
                    if ((dtStartDate.Date - DateTime.Now.Date).Days > nMaximumGap)
                    {
                        // startRange and endRange are formatted with the default DateTime
                        // ToString, so the message shows times of day as well as dates.
                        objResponse.Messages.Add("Kindly Select day Prior to SIP Start Date Range: " + startRange + " - " + endRange  );
                        objResponse.ResponseStatus = false;
                    }
                }
            }
            return objResponse;
        }

        /// <summary>
        /// Checks an STP from this scheme into a target scheme, which it loads as a second Scheme
        /// instance. Source rules come from this instance and target flags from the loaded one.
        /// When the target is not active, only MF90 is reported. The method may write RTACode and
        /// InSchemeCode onto the order, and it copies the target's exchange code onto the order
        /// when every check passes.
        /// </summary>
        private GenericResponse ValidateSTP(TransactionDetails objTransactionDetails, double dblUnitHoldings)
        {
            GenericResponse objResponse = new GenericResponse();

            // The order's RTACode is overwritten with the source scheme's code only when STP is
            // allowed. The target RTA comparison below uses whatever value the order then holds.
            if (bSTPAllowed == false)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF85"));
                objResponse.ResponseStatus = false;
            }
            else
            {
                objTransactionDetails.RTACode = strRTACode;
            }

            // The FIXED and CAPAPP option flags are checked only on exchange 1. The option is
            // upper-cased, so "Fixed" and "FIXED" both match, and any other option passes.
            if (objTransactionDetails.ExchangeCode == 1)
            {
                switch (objTransactionDetails.Option.ToUpper())
                {
                    case "FIXED":
                        {
                            if (bSTPOutFixedFlag == false)
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF86"));
                                objResponse.ResponseStatus = false;
                            }
                            break;
                        }
                    case "CAPAPP":
                        {
                            if (bSTPOutCapAppFlag == false)
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF87"));
                                objResponse.ResponseStatus = false;
                            }
                            break;
                        }
                }
            }


            // Only TO and TI are turned into STP; the target is loaded with this type so its STP
            // rows are the ones parsed.
            string strTranType = objTransactionDetails.TransactionType;
            if (strTranType == "TO" || strTranType == "TI")
            {
                strTranType = "STP";
            }

            // The target scheme is loaded with the same transaction type, so its STP-in flags and
            // NFO status come from its own transaction table.
            Scheme objToScheme = null;

            // A target given by scheme code is loaded directly. Otherwise it is loaded from the
            // order's AMC code together with the target's AMC scheme and option codes.
            if (objTransactionDetails.InSchemeCode.Length > 0)
            {
                // Uses strMFConnString, which both ValidateTransaction methods set before calling
                // here.
                objToScheme = new Scheme(objTransactionDetails.ExchangeCode, objTransactionDetails.InSchemeCode, strTranType, objTransactionDetails.Frequency, strMFConnString, objTransactionDetails.XPlazaGroupId);
            }
            else
            {
                objToScheme = new Scheme(objTransactionDetails.ExchangeCode, objTransactionDetails.AMCCode, objTransactionDetails.InAMCSchemeCode, objTransactionDetails.InOptionCode, strTranType, objTransactionDetails.Frequency, strMFConnString, objTransactionDetails.XPlazaGroupId);

                // When the target was given by AMC codes, its resolved scheme code is written back
                // onto the order, and the same-scheme check below uses it.
                objTransactionDetails.InSchemeCode = objToScheme.SchemeCode;
            }

            // A target that is inactive or not found skips every later check in this method,
            // including frequency, dates, NAV and holding.
            if (objToScheme.Status == false)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF90"));
                objResponse.ResponseStatus = false;
            }
            else
            {
                // A transfer into the same scheme is refused with MF137.
                if (strSchemeCode == objTransactionDetails.InSchemeCode)
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF137"));
                    objResponse.ResponseStatus = false;
                }

                // Source and target must share an AMC. The target's AMC code is compared with the
                // order's AMC code.
                if (objToScheme.AMCCode != objTransactionDetails.AMCCode)
                {
                    objResponse.ResponseStatus = false;
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF149"));
                }
                // The target's RTA code must equal the order's, which was set to the source
                // scheme's code above when STP is allowed.
                if (objToScheme.RTACode != objTransactionDetails.RTACode)
                {
                    objResponse.ResponseStatus = false;
                    objResponse.Messages.Add("RTA Code is either invalid or inActive");
                }

                // The target permission check is nested: the STP-in flag and the NFO check run
                // only when the target allows STP.
                if (objToScheme.STPAllowed == false)
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF91"));
                    objResponse.ResponseStatus = false;
                }
                else
                {
                    if (objToScheme.STPInFlag == false)
                    {
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF92"));
                        objResponse.ResponseStatus = false;
                    }
                    if (objToScheme.IsNFO)
                    {
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF178"));
                        objResponse.ResponseStatus = false;
                    }
                }

                // The start-date rules below use the source scheme's frequency and date lists, not
                // the target's.
                DateTime dtSystemDate = DateTime.Today;
                DateTime dtStartDate = MFCommonMethods.ConvertToDateTime(objTransactionDetails.StartingDate);

                // A past start date is refused only for FreedomSIP mode orders.
                if (dtStartDate < dtSystemDate)
                {
                    if (objTransactionDetails.TransactionMode == ((int)TransactionModes.FreedomSIP).ToString())
                    {
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF67"));
                        objResponse.ResponseStatus = false;

                    }
                }

                if (objTransactionDetails.EnrolmentPeriod.ToString().Length > 4)
                {
                    objResponse.Messages.Add("No. of Installments should be Less than or Equal to 9999");
                    objResponse.ResponseStatus = false;
                }

                // Same nested frequency and date checks as in ValidateSIP, using the STP date
                // list; here MF68 names the allowed days.
                if (string.IsNullOrEmpty(strAvailableFrequencies))
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF179"));
                    objResponse.ResponseStatus = false;
                }
                else
                {
                    string[] arrAvailableFrequencies = strAvailableFrequencies.Split(new char[] { '|' });
                    strUserFrequency = objTransactionDetails.Frequency;
                    if (!Array.Exists(arrAvailableFrequencies, FrequencyExists))
                    {
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF181") + " : " + strAvailableFrequencies);
                        objResponse.ResponseStatus = false;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(strSTPAvailabelDates))
                        {
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF180"));
                            objResponse.ResponseStatus = false;
                        }
                        else
                        {
                            string[] arrAvailableDates = strSTPAvailabelDates.Split(new char[] { '|' });
                            strUserStartDate = objTransactionDetails.StartingDate;
                            if (!Array.Exists(arrAvailableDates, DateExists))
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF68") + " : " + MFCommonMethods.ConvertSchemeDatesToText(strSTPAvailabelDates));
                                objResponse.ResponseStatus = false;
                            }
                        }
                    }
                }

                // For example, a minimum of 6 with 4 installments adds MF69.
                if (intSTPMinPeriod > 0 && intSTPMinPeriod > objTransactionDetails.EnrolmentPeriod)
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF69") + " : " + intSTPMinPeriod);
                    objResponse.ResponseStatus = false;
                }

                // A zero NAV is reported, but the holding checks below still run, with a holding
                // value of 0.
                if (dblNAV == 0)
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF71"));
                    objResponse.ResponseStatus = false;
                }

                double dblSTPAmount = objTransactionDetails.Amount;
                double dblReqdAmt = 0;
                // Exchange 3 skips the minimum installment amount and the holding-value checks for
                // STP.
                if (dblSTPOutFixedAmt > 0 && dblSTPOutFixedAmt > dblSTPAmount && objTransactionDetails.ExchangeCode != 3)
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF70") + " : " + MFCommonMethods.FormatAmount(dblSTPOutFixedAmt));
                    objResponse.ResponseStatus = false;
                }

                // Instruction-mode orders skip the multiple and holding checks.
                if (objTransactionDetails.TransactionMode != ((int)TransactionModes.FreedomInstructuion).ToString())
                {
                    // Multiple check using the new-investor multiple that the STP parser loads
                    // from the first transaction row.
                    if (!((Double.IsNaN(objTransactionDetails.Amount % dblMinPurchaseMulAmountNewInvestors)) || ((Math.Round(objTransactionDetails.Amount * 100, 2) % (dblMinPurchaseMulAmountNewInvestors * 100)) == 0)))
                    {
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF234") + " : " + MFCommonMethods.FormatAmount(dblMinPurchaseMulAmountNewInvestors));
                        objResponse.ResponseStatus = false;
                    }

                    // DO Nothing if Holding is Zero / Null
                    if (dblUnitHoldings == 0)
                    {
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF151"));
                        objResponse.ResponseStatus = false;
                    }
                    else
                    {
                        // Holding value worked out as in ValidateRedeem. For example, NAV 20 and
                        // 150 units give 3000.
                        dblReqdAmt = Math.Round(dblNAV * dblUnitHoldings, 2);
                        // Exchange 3 does not compare the installment with the holding value.
                        if (dblReqdAmt < dblSTPAmount && objTransactionDetails.ExchangeCode != 3)
                        {
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF72") + " : " + MFCommonMethods.FormatAmount(dblReqdAmt));
                            objResponse.ResponseStatus = false;
                        }

                        // The minimum-balance rule applies on every exchange. For example, 3000
                        // held, 2800 transferred and a minimum of 500 leaves 200, which adds MF73.
                        if (dblSTPMinBalanceAmount > 0 && ((dblReqdAmt - dblSTPAmount) < dblSTPMinBalanceAmount))
                        {
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF73") + " : " + MFCommonMethods.FormatAmount(dblSTPMinBalanceAmount));
                            objResponse.ResponseStatus = false;
                        }
                    }
                }
            }
            // The exchange code of the target scheme is copied onto the order only when every
            // check passed.
            if (objResponse.ResponseStatus)
            {
                objTransactionDetails.ExchInSchemeCode = objToScheme.ExchInSchemeCode;
            }

            return objResponse;
        }

        /// <summary>
        /// Checks an SWP against this scheme's withdrawal rules and the client's unit holding,
        /// collecting every failure. A unit-based SWP is checked against unit limits only on
        /// exchange 3. An amount-based SWP is checked on every exchange, with the minimum, holding
        /// and balance checks left out on exchange 3.
        /// </summary>
        private GenericResponse ValidateSWP(TransactionDetails objTransactionDetails, double dblUnitHoldings)
        {
            GenericResponse objResponse = new GenericResponse();

            // An SWP that is not allowed is reported, and the remaining checks still run.
            if (bSWPAllowed == false)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF62"));
                objResponse.ResponseStatus = false;
            }

            if (objTransactionDetails.ExchangeCode == 1)
            {
                // On exchange 1 only the Fixed option is checked against its flag; on other
                // exchanges only CapApp is checked.
                if (strOptionName == "Fixed" && bSWPFixedAllowed == false)
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF63"));
                    objResponse.ResponseStatus = false;
                }
            }
            else
            {
                if (strOptionName == "CapApp" && bSWPCapAppAllowed == false)
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF64"));
                    objResponse.ResponseStatus = false;
                }
            }

            DateTime dtSystemDate = DateTime.Today;
            DateTime dtStartDate = MFCommonMethods.ConvertToDateTime(objTransactionDetails.StartingDate);

            // As in ValidateSTP, only FreedomSIP orders are held to a start date no earlier than
            // today.
            if (dtStartDate < dtSystemDate)
            {
                if (objTransactionDetails.TransactionMode == ((int)TransactionModes.FreedomSIP).ToString())
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF67"));
                    objResponse.ResponseStatus = false;

                }
            }

            if (objTransactionDetails.EnrolmentPeriod.ToString().Length > 4)
            {
                objResponse.Messages.Add("No. of Installments should be Less than or Equal to 9999");
                objResponse.ResponseStatus = false;
            }

            // The frequency and SWP date checks are nested as in ValidateSIP; MF68 lists the
            // allowed SWP days.
            if (string.IsNullOrEmpty(strAvailableFrequencies))
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF179"));
                objResponse.ResponseStatus = false;
            }
            else
            {
                string[] arrAvailableFrequencies = strAvailableFrequencies.Split(new char[] { '|' });
                strUserFrequency = objTransactionDetails.Frequency;
                if (!Array.Exists(arrAvailableFrequencies, FrequencyExists))
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF181") + " : " + strAvailableFrequencies);
                    objResponse.ResponseStatus = false;
                }
                else
                {
                    if (string.IsNullOrEmpty(strSWPAvailableDates))
                    {
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF180"));
                        objResponse.ResponseStatus = false;
                    }
                    else
                    {
                        string[] arrAvailableDates = strSWPAvailableDates.Split(new char[] { '|' });
                        strUserStartDate = objTransactionDetails.StartingDate;
                        if (!Array.Exists(arrAvailableDates, DateExists))
                        {
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF68") + " : " + MFCommonMethods.ConvertSchemeDatesToText(strSWPAvailableDates));
                            objResponse.ResponseStatus = false;
                        }
                    }
                }
            }

            // For example, a minimum of 6 months with 3 installments adds MF69.
            if (intSWPMinMonths > 0 && intSWPMinMonths > objTransactionDetails.EnrolmentPeriod)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF69") + " : " + intSWPMinMonths);
                objResponse.ResponseStatus = false;
            }
            // RedeemOption "3" is refused for SWP on every exchange.
            if (objTransactionDetails.RedeemOption == "3")
            {
                objResponse.Messages.Add("SWP with All Units not Allowed");
                objResponse.ResponseStatus = false;
            }

            double dblReqdAmt = 0;

            // Instruction-mode orders skip every holding, unit and amount check below.
            if (objTransactionDetails.TransactionMode != ((int)TransactionModes.FreedomInstructuion).ToString())
            {
                // DO Nothing if Holding is Zero / Null
                if (dblUnitHoldings == 0)
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF151"));
                    objResponse.ResponseStatus = false;
                }

                switch (objTransactionDetails.RedeemOption)
                {
                    case "1":
                        {
                            // Unit-based SWP is checked only on exchange 3; on other exchanges a
                            // unit SWP passes with just the common checks.
                            if (objTransactionDetails.ExchangeCode == 3)
                            {
                                // These unit limits come from the redemption columns that the SWP
                                // parser loads only for exchange 3.
                                double dblSWPUnits = objTransactionDetails.Units;
                                if (dblMinRedemptionUnits > 0 && objTransactionDetails.Units < dblMinRedemptionUnits)
                                {
                                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF94") + " : " + MFCommonMethods.FormatUnits(dblMinRedemptionUnits));
                                    objResponse.ResponseStatus = false;
                                }

                                if (dblMaxRedeemUnits > 0 && objTransactionDetails.Units > dblMaxRedeemUnits)
                                {
                                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF153") + " : " + MFCommonMethods.FormatAmount(dblMaxRedeemUnits));
                                    objResponse.ResponseStatus = false;
                                }

                                if (dblNAV == 0)
                                {
                                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF71"));
                                    objResponse.ResponseStatus = false;
                                }
                                // Units above the holding fail. For example, 50 held and 60
                                // requested adds the message.
                                if (dblUnitHoldings < dblSWPUnits)
                                {
                                    objResponse.Messages.Add("Installment Units should be less than Available Units");
                                    objResponse.ResponseStatus = false;
                                }

                            }
                        }
                        break;
                    case "2":
                        {
                            double dblSWPTransAmount = objTransactionDetails.Amount;
                            dblReqdAmt = 0;

                            if (dblUnitHoldings == 0)
                            {
                                objResponse.Messages.Add("Holding not Available");
                                objResponse.ResponseStatus = false;
                            }

                            // The minimum installment check is skipped on exchange 3, and a
                            // minimum of 0 means no minimum.
                            if (dblSWPAmount > 0 && dblSWPAmount > dblSWPTransAmount && objTransactionDetails.ExchangeCode != 3)
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF70") + " : " + MFCommonMethods.FormatAmount(dblSWPAmount));
                                objResponse.ResponseStatus = false;
                            }

                            // Amount multiple check using the new-investor multiple that the SWP
                            // parser loads.
                            if (!((Double.IsNaN(objTransactionDetails.Amount % dblMinPurchaseMulAmountNewInvestors)) || ((Math.Round(objTransactionDetails.Amount * 100, 2) % (dblMinPurchaseMulAmountNewInvestors * 100)) == 0)))
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF234") + " : " + MFCommonMethods.FormatAmount(dblMinPurchaseMulAmountNewInvestors));
                                objResponse.ResponseStatus = false;
                            }

                            if (dblNAV == 0)
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF71"));
                                objResponse.ResponseStatus = false;
                            }
                            else
                            {
                                // Holding value, NAV times units rounded to two places, is
                                // compared with the installment below.
                                dblReqdAmt = Math.Round(dblNAV * dblUnitHoldings, 2);

                                if (dblReqdAmt < dblSWPTransAmount && objTransactionDetails.ExchangeCode != 3)
                                {
                                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF72") + " : " + MFCommonMethods.FormatAmount(dblReqdAmt));
                                    objResponse.ResponseStatus = false;
                                }

                                // The minimum balance rule for amount-based SWP does not apply on
                                // exchange 3.
                                if (dblSWPMinBalanceAmount > 0)
                                {
                                    if (objTransactionDetails.ExchangeCode != 3)
                                    {
                                        if (dblReqdAmt - dblSWPTransAmount < dblSWPMinBalanceAmount)
                                        {
                                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF73") + " : " + MFCommonMethods.FormatAmount(dblSWPMinBalanceAmount));
                                            objResponse.ResponseStatus = false;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            return objResponse;
        }

        /// <summary>
        /// Checks a switch from this scheme into a target loaded as a second Scheme, in the same
        /// order as ValidateSTP: source permission, then target status and flags, then holding
        /// checks by units or by amount. It copies the target's exchange code onto the order when
        /// every check passes.
        /// </summary>
        private GenericResponse ValidateSwitch(TransactionDetails objTransactionDetails, double dblUnitHoldings)
        {
            GenericResponse objResponse = new GenericResponse();

            // A switch must be allowed and switch-out must be enabled on the source. The order's
            // RTACode is overwritten only when both hold.
            if (bSwitchAllowed == false)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF78"));
                objResponse.ResponseStatus = false;
            }
            else if (bSwitchOutAllowed == false)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF176"));
                objResponse.ResponseStatus = false;
            }
            else
            {
                objTransactionDetails.RTACode = strRTACode;
            }

            // Only SI and SO are turned into "Switch", so that the target is loaded with its
            // switch row.
            string strTranType = objTransactionDetails.TransactionType;
            if (strTranType == "SI" || strTranType == "SO")
            {
                strTranType = "Switch";
            }

            Scheme objToScheme = null;

            // The target lookup works as in ValidateSTP, writing the resolved target code back
            // onto the order when AMC codes were used.
            if (objTransactionDetails.InSchemeCode.Length > 0)
            {
                objToScheme = new Scheme(objTransactionDetails.ExchangeCode, objTransactionDetails.InSchemeCode, strTranType, objTransactionDetails.Frequency, strMFConnString, objTransactionDetails.XPlazaGroupId);
            }
            else
            {
                objToScheme = new Scheme(objTransactionDetails.ExchangeCode, objTransactionDetails.AMCCode, objTransactionDetails.InAMCSchemeCode, objTransactionDetails.InOptionCode, strTranType, objTransactionDetails.Frequency, strMFConnString, objTransactionDetails.XPlazaGroupId);

                objTransactionDetails.InSchemeCode = objToScheme.SchemeCode;
            }

            // A target that is inactive or not found skips every later check, including NAV and
            // holding.
            if (objToScheme.Status == false)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF75"));
                objResponse.ResponseStatus = false;
            }
            else
            {
                if (strSchemeCode == objTransactionDetails.InSchemeCode)
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF138"));
                    objResponse.ResponseStatus = false;
                }

                if (objToScheme.AMCCode != objTransactionDetails.AMCCode)
                {
                    objResponse.ResponseStatus = false;
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF149"));
                }

                // Compared with the order's RTACode, which holds the source scheme's code when the
                // source checks passed.
                if (objToScheme.RTACode != objTransactionDetails.RTACode)
                {
                    objResponse.ResponseStatus = false;
                    objResponse.Messages.Add("RTA Code is either invalid or inActive");
                }

                if (objTransactionDetails.EnrolmentPeriod.ToString().Length > 4)
                {
                    objResponse.Messages.Add("No. of Installments should be Less than or Equal to 9999");
                    objResponse.ResponseStatus = false;
                }

                // Switch-in and NFO are checked only when the target allows switches.
                if (objToScheme.SwitchAllowed == false)
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF76"));
                    objResponse.ResponseStatus = false;
                }
                else
                {
                    // The switch-in flag is read straight from the target scheme's private field,
                    // since no property exposes it.
                    if (objToScheme.bSwitchInAllowed == false)
                    {
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF177"));
                        objResponse.ResponseStatus = false;
                    }
                    if (objToScheme.IsNFO)
                    {
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF178"));
                        objResponse.ResponseStatus = false;
                    }
                }

                double dblReqdAmt = 0;

                // A zero NAV is reported but does not stop the method, so the amount check below
                // compares against a holding value of 0.
                if (dblNAV == 0)
                {
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF71"));
                    objResponse.ResponseStatus = false;
                }

                // Instruction-mode orders skip the holding, unit and amount checks.
                if (objTransactionDetails.TransactionMode != ((int)TransactionModes.FreedomInstructuion).ToString())
                {
                    if (dblUnitHoldings == 0)
                    {
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF151"));
                        objResponse.ResponseStatus = false;
                    }

                    // The holding value is worked out for both options, though only the amount
                    // option reads it.
                    dblReqdAmt = Math.Round(dblNAV * dblUnitHoldings, 2);

                    // SwitchOption "1" switches units and "2" switches an amount; any other value
                    // adds nothing here.
                    switch (objTransactionDetails.SwitchOption)
                    {
                        case "1":
                            // For example, 80 units held and 100 requested adds MF74 showing 80.
                            if (objTransactionDetails.Units > dblUnitHoldings)
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF74") + " : " + MFCommonMethods.FormatUnits(dblUnitHoldings));
                                objResponse.ResponseStatus = false;
                            }
                            break;
                        case "2":
                            // An amount above the holding value fails, except on exchange 3.
                            if (dblReqdAmt < objTransactionDetails.Amount && objTransactionDetails.ExchangeCode != 3)
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF72") + " : " + MFCommonMethods.FormatAmount(dblReqdAmt));
                                objResponse.ResponseStatus = false;
                            }

                            // The amount must be a multiple of the new-investor multiple that the
                            // Switch parser reads from the first row.
                            if (!((Double.IsNaN(objTransactionDetails.Amount % dblMinPurchaseMulAmountNewInvestors)) || ((Math.Round(objTransactionDetails.Amount * 100, 2) % (dblMinPurchaseMulAmountNewInvestors * 100)) == 0)))
                            {
                                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF234") + " : " + MFCommonMethods.FormatAmount(dblMinPurchaseMulAmountNewInvestors));
                                objResponse.ResponseStatus = false;
                            }
                            break;
                    }
                }
            }
            if (objResponse.ResponseStatus)
            {
                objTransactionDetails.ExchInSchemeCode = objToScheme.ExchInSchemeCode;
            }

            return objResponse;
        }

        /// <summary>
        /// For a SIP installment the result depends only on the auto-allocation setting and, when
        /// that is "OFF", on MFManager.ValidateFund; no scheme rule is read.
        /// </summary>
        private GenericResponse ValidateSIPInstallment(TransactionDetails objTransactionDetails, User objUserDetails)
        {
            GenericResponse objResponse = new GenericResponse();
            // With SIP auto-allocation at the RTA turned off, funds are validated for each
            // installment; with it on, the installment passes.
            if (MFConfigManager.MF_AUTOALLOCATION_SIP_RTA.ToString() == "OFF")
            {
                objResponse = MFManager.ValidateFund(objTransactionDetails, objUserDetails);
            }
            else
            {
                objResponse = new GenericResponse();
                objResponse.ResponseStatus = true;
            }
            return objResponse;
        }

        /// <summary>
        /// Checks one SWP installment only against the holding value; no frequency, minimum or
        /// multiple rule runs. For example, NAV 10 and 50 units give 500, so an installment of 600
        /// adds MF72 showing 500.
        /// </summary>
        private GenericResponse ValidateSWPInstallment(TransactionDetails objTransactionDetails, double dblUnitHoldings)
        {
            GenericResponse objResponse = new GenericResponse();
            // Same holding value as NAV times units rounded to two places. A zero NAV or a zero
            // holding gives 0, so any positive amount fails.
            double dblReqdAmt = Math.Round(dblNAV * dblUnitHoldings, 2);
            if (objTransactionDetails.Amount > dblReqdAmt)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF72") + " : " + MFCommonMethods.FormatAmount(dblReqdAmt));
                objResponse.ResponseStatus = false;
            }
            return objResponse;
        }

        /// <summary>
        /// Same holding-value rule as ValidateSWPInstallment, applied to one STP installment.
        /// </summary>
        private GenericResponse ValidateSTPInstallment(TransactionDetails objTransactionDetails, double dblUnitHoldings)
        {
            GenericResponse objResponse = new GenericResponse();
            double dblReqdAmt = Math.Round(dblNAV * dblUnitHoldings, 2);
            if (objTransactionDetails.Amount > dblReqdAmt)
            {
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF72") + " : " + MFCommonMethods.FormatAmount(dblReqdAmt));
                objResponse.ResponseStatus = false;
            }
            return objResponse;
        }

        /// <summary>
        /// Saves a purchase with every time set to now and a zero installment amount, remaining
        /// dues and systematic status, the values one-off orders pass for the systematic columns.
        /// </summary>
        private GenericResponse SavePurchase(TransactionDetails objTransactionDetails, string strPGReferenceNo, User objUserDetails)
        {
            return SaveOrder(objTransactionDetails, strPGReferenceNo, objUserDetails, DateTime.Now, 0, DateTime.Now, DateTime.Now, 0, 0);
        }

        /// <summary>
        /// A close-account redemption is saved for the whole holding: the order's units are
        /// replaced with the folio's HoldingUnits before saving.
        /// </summary>
        private GenericResponse SaveRedeem(TransactionDetails objTransactionDetails, string strPGReferenceNo, User objUserDetails, FolioDetails objFolioDetails)
        {
            if (objTransactionDetails.CloseAccount == "Y")
            {
                objTransactionDetails.Units = objFolioDetails.HoldingUnits;
            }
            return SaveOrder(objTransactionDetails, strPGReferenceNo, objUserDetails, DateTime.Now, 0, DateTime.Now, DateTime.Now, 0, 0);
        }

        /// <summary>
        /// Builds the systematic columns for SIP, STP and SWP orders and passes them to SaveOrder.
        /// A FreedomSIP order registers a new plan, a FreedomInstallment order records one
        /// installment of an existing plan, and orders in other modes are timed at the advance time
        /// unless they are exchange 3 instruction orders.
        /// </summary>
        private GenericResponse SaveSystematicOrder(TransactionDetails objTransactionDetails, string strPGReferenceNo, User objUserDetails)
        {
            int intRemainingDues = objTransactionDetails.RemainingDues;
            // The start date text passes through ConvertToNormalDate and then Convert.ToDateTime,
            // so it must be in a form that this conversion accepts.
            DateTime dtStartingDate = Convert.ToDateTime(MFCommonMethods.ConvertToNormalDate(objTransactionDetails.StartingDate));
            // 7 is the deferred status, passed for every systematic order saved here.
            int intSystematicStatus = 7; // Defer
            double dblInstallmentAmount = objTransactionDetails.Amount;
            DateTime dtTransactionDateTime;
            DateTime dtCurrentDateTime = DateTime.Now;
            // Starts as the start date; each branch below replaces it.
            DateTime dtNextTransactionDate = dtStartingDate;

            if (objTransactionDetails.TransactionMode == ((int)TransactionModes.FreedomSIP).ToString())
            {
                // An SIP starting today, or an exchange 3 SIP whose first order is placed today,
                // is timed now. Any other SIP is timed at the configured advance time on its start
                // date.
                if ((DateTime.Today == dtStartingDate) || (objTransactionDetails.SIPFirstOrderToday && objTransactionDetails.ExchangeCode == 3))
                {
                    dtTransactionDateTime = dtCurrentDateTime;
                }
                else
                {
                    dtTransactionDateTime = CalAdvanceSIPTransTime(dtStartingDate);
                }
                // The next date is worked out from the start date, the order's frequency and its
                // installment id.
                dtNextTransactionDate = MFCommonMethods.GetNextTransactionDate(dtStartingDate, objTransactionDetails.Frequency, objTransactionDetails.InstallmentId, dtStartingDate);
                // A new plan is its own base, so its sequence number becomes the base sequence
                // number.
                objTransactionDetails.BaseTransactionSeqNo = objTransactionDetails.TransactionSeqNo;
            }
            else if (objTransactionDetails.TransactionMode == ((int)TransactionModes.FreedomInstallment).ToString())
            {
                // A single installment is saved as a FreedomSIP row with payment already marked
                // successful, one fewer remaining due and the next installment id.
                objTransactionDetails.TransactionMode = ((int)TransactionModes.FreedomSIP).ToString();
                // Switching the mode to FreedomSIP also sends SaveOrder down its SIP path: the
                // entry time is stamped and the returned sequence number is stored as
                // TransactionSeqNo.
                objTransactionDetails.OrderStatus = (int)MFTransactionStatus.PaymentSuccessfull;

                dtTransactionDateTime = DateTime.Now;
                // For example, 12 remaining dues become 11.
                intRemainingDues = intRemainingDues - 1;

                // For example, installment id 3 becomes 4, and this new id is used to work out the
                // next date.
                objTransactionDetails.InstallmentId = objTransactionDetails.InstallmentId + 1;
                // For an installment, the next date is counted from the installment date rather
                // than from the start date.
                dtNextTransactionDate = MFCommonMethods.GetNextTransactionDate(dtStartingDate, objTransactionDetails.Frequency, objTransactionDetails.InstallmentId, MFCommonMethods.ConvertToDateTime(objTransactionDetails.InstallmentDate));
            }
            else
            {
                // Exchange 3 instruction orders are timed now; every other mode that reaches this
                // branch uses the advance time on the start date.
                if (objTransactionDetails.TransactionMode == ((int)TransactionModes.FreedomInstructuion).ToString() && objTransactionDetails.ExchangeCode == 3)
                {
                    dtTransactionDateTime = DateTime.Now;
                }
                else
                {
                    dtTransactionDateTime = CalAdvanceSIPTransTime(dtStartingDate);
                }
                dtNextTransactionDate = MFCommonMethods.GetNextTransactionDate(dtStartingDate, objTransactionDetails.Frequency, objTransactionDetails.InstallmentId, dtStartingDate);
            }

            // The installment amount is the order amount, and the systematic status is the
            // deferred value set above.
            return SaveOrder(objTransactionDetails, strPGReferenceNo, objUserDetails, dtTransactionDateTime, dblInstallmentAmount, dtStartingDate, dtNextTransactionDate, intRemainingDues, intSystematicStatus);
        }

        /// <summary>
        /// Builds the transaction time from the start date's short date text plus the configured
        /// time, then parses the result. For example, a configured "10:30 AM" gives 10:30 on the
        /// start date.
        /// </summary>
        private DateTime CalAdvanceSIPTransTime(DateTime dtStartingDate)
        {
            DateTime dtTest;
            // The configured time is trimmed, and it must parse as a DateTime on its own to be
            // used.
            string strAdvTransTime = MFConfigManager.MF_ADVANCE_SIP_TRANSACTION_TIME.Trim();

            if (!(DateTime.TryParse(strAdvTransTime, out dtTest)))
            {
                // An unparseable configured time falls back to 09:00 AM on the start date.
                strAdvTransTime = "09:00 AM";
            }
            return Convert.ToDateTime(dtStartingDate.ToShortDateString() + " " + strAdvTransTime);
        }

        /// <summary>
        /// Writes an order through one of three stored procedures and returns the procedure's
        /// scalar result as ResponseCode, also stored as MFTransactionID. Instruction-mode switch
        /// and STP orders go to the cancel procedures, and every other order goes to the
        /// insert-update procedure. It first sets either TransEntryTime or LastUpdateTime on the
        /// order.
        /// </summary>
        private GenericResponse SaveOrder(TransactionDetails objTransactionDetails, string strPGReferenceNo, User objUserDetails, DateTime dtTransactionDateTime, double dblInstallmentAmount, DateTime dtStartingDate, DateTime dtNextTransactionDate, int intRemainingDues, int intSysStatus)
        {
            // An empty target scheme is stored as "0"; a target is present only for switch and STP
            // orders.
            if (objTransactionDetails.InSchemeCode.Length == 0)
            {
                objTransactionDetails.InSchemeCode = "0";
            }

            #region Date Setting
            // SIP registrations get an entry time stamp of now; every other order gets
            // LastUpdateTime instead.
            if (objTransactionDetails.TransactionMode == ((int)TransactionModes.FreedomSIP).ToString())
            {
                objTransactionDetails.TransEntryTime = (DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt"));

            }
            else
            {
                long nLastUpdateDate = 0;
                // For orders that are not SIPs, the last-update time is the whole seconds between
                // 1 Jan 1980 and the transaction time; for example 1 Jan 1980 00:01:00 gives 60.
                TimeSpan tsInterval = Convert.ToDateTime(dtTransactionDateTime.ToString("dd-MMM-yyyy hh:mm:ss tt")).Subtract(new DateTime(1980, 1, 1));
                // The cast drops any fraction of a second.
                nLastUpdateDate = (long)tsInterval.TotalSeconds;
                objTransactionDetails.LastUpdateTime = nLastUpdateDate.ToString();
            }
            #endregion

            GenericResponse objResponse = new GenericResponse();

            // The database comes from the user's MF connection string, not from strMFConnString.
            Database db = DatabaseFactory.CreateDatabase(objUserDetails.UserInfo.MFConString, true);

            object objSequenceNo;

            // Instruction-mode switch and STP orders are cancelled through their delete procedures
            // instead of being inserted. The procedure's scalar result takes the place of the
            // sequence number.
            if ((objTransactionDetails.TransactionType == "SO" || objTransactionDetails.TransactionType == "Switch") && objTransactionDetails.TransactionMode == ((int)TransactionModes.FreedomInstructuion).ToString())
            {
                // Only types "SO" and "Switch" reach the switch cancel procedure. It receives
                // BaseTransactionSeqNo together with the literal "CAN" and an empty string.
                objSequenceNo = db.ExecuteScalar("stp_MFDeleteSwitchTransaction", objTransactionDetails.UserId, objTransactionDetails.GroupId, objTransactionDetails.ExchangeCode, objTransactionDetails.BaseTransactionSeqNo, objTransactionDetails.AdminWAUserId, "CAN", "", dtTransactionDateTime.ToString("dd-MMM-yyyy hh:mm:ss tt"));
            }
            else if ((objTransactionDetails.TransactionType == "TO" || objTransactionDetails.TransactionType == "STP") && objTransactionDetails.TransactionMode == ((int)TransactionModes.FreedomInstructuion).ToString())
            {
                // Only types "TO" and "STP" reach the STP cancel procedure, which also receives
                // TransactionSeqNo and ModifiedFrom.
                objSequenceNo = db.ExecuteScalar("stp_MFDeleteSTPTransaction", objTransactionDetails.UserId, objTransactionDetails.GroupId, objTransactionDetails.ExchangeCode, objTransactionDetails.TransactionSeqNo, objTransactionDetails.BaseTransactionSeqNo, objTransactionDetails.AdminWAUserId, "CAN", "", dtTransactionDateTime.ToString("dd-MMM-yyyy hh:mm:ss tt"), objTransactionDetails.ModifiedFrom);
            }

            else
            {
                // The argument order must match the stored procedure's parameter order exactly,
                // because ExecuteScalar maps these values by position.
                objSequenceNo = db.ExecuteScalar("stp_MFInsertUpdateTransaction",
                                        objTransactionDetails.TransactionMode,
                                        objTransactionDetails.TransactionSeqNo,
                                        objTransactionDetails.BaseTransactionSeqNo,
                                        objTransactionDetails.InTransactionSeqNo,
                                        objTransactionDetails.InstallmentId,
                                        objTransactionDetails.SubTransactionId,
                                        strPGReferenceNo,
                                        objTransactionDetails.ExchangeCode,
                                        strSchemeCode,
                                        objUserDetails.UserUniqueId,
                                        objTransactionDetails.TransactionType,
                                        objTransactionDetails.PurchaseType,
                                        objTransactionDetails.AllocationMode,
                                        objTransactionDetails.FolioNo,
                                        objTransactionDetails.Amount,
                                        objTransactionDetails.Units,
                                        dblNAV,
                                        objTransactionDetails.CloseAccount,
                                        objTransactionDetails.OrderStatus,
                                        objTransactionDetails.TransEntryTime,
                                        dtTransactionDateTime.ToString("dd-MMM-yyyy hh:mm:ss tt"),
                                        objTransactionDetails.AdminWAUserId,
                                        objTransactionDetails.Remarks,
                                        objTransactionDetails.ClientIPAddress,
                                        objTransactionDetails.ServerIPAddress,
                                        objTransactionDetails.InSchemeCode,
                                        objTransactionDetails.Option,
                                        dblInstallmentAmount,
                                        objTransactionDetails.Frequency,
                                        dtStartingDate.ToString("dd-MMM-yyyy hh:mm:ss tt"),
                                        dtNextTransactionDate,
                                        objTransactionDetails.EnrolmentPeriod,
                                        intRemainingDues,
                                        intSysStatus,
                                        objUserDetails.MFSubBrokerId,
                                        objTransactionDetails.EUINCode,
                                        objTransactionDetails.EUINDeclaration,
                                        objTransactionDetails.BankId,
                                        objTransactionDetails.BankAccountNo,
                                        objTransactionDetails.TransactionCharges,
                                        objTransactionDetails.OrderChannel,
                                        objTransactionDetails.PostCutOffOrder,
                                        objTransactionDetails.ParkOrder,
                                        objTransactionDetails.OrderSource,
                                        objTransactionDetails.BSEUCCMode,
                                        objTransactionDetails.MandateId,
                                        objTransactionDetails.SubTransactionType,
                                        objTransactionDetails.SIPFirstOrderToday,
                                        objTransactionDetails.ManagerIP,
                                        objTransactionDetails.ClientAccountCode,
                                        objTransactionDetails.InitiatedFrom,
                                        objTransactionDetails.ModifiedFrom
                );
            }
            // Convert.ToInt32 turns a null scalar into 0, which the check below treats as a failed
            // save outside instruction mode.
            objResponse.ResponseCode = Convert.ToInt32(objSequenceNo);
            objTransactionDetails.MFTransactionID = Convert.ToInt32(objSequenceNo);

            if (objTransactionDetails.TransactionMode == ((int)TransactionModes.FreedomSIP).ToString())
            {
                // A new SIP keeps the returned sequence number as its own, and installments later
                // link back to it.
                objTransactionDetails.TransactionSeqNo = Convert.ToString(objSequenceNo);
            }

            // A zero result counts as a failure only outside instruction mode, because the cancel
            // procedures may return 0.
            if (objResponse.ResponseCode == 0)
            {
                if (objTransactionDetails.TransactionMode != ((int)TransactionModes.FreedomInstructuion).ToString())
                {
                    objResponse.ResponseStatus = false;
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF33"));
                }
            }
            return objResponse;
        }

        /// <summary>
        /// Saves a switch with no PG reference. A close-account switch uses the whole folio
        /// holding, and a FreedomSIP switch is made its own base.
        /// </summary>
        private GenericResponse SaveSwitch(TransactionDetails objTransactionDetails, User objUserDetails, FolioDetails objFolioDetails)
        {
            if (objTransactionDetails.CloseAccount == "Y")
            {
                objTransactionDetails.Units = objFolioDetails.HoldingUnits;
            }

            if (objTransactionDetails.TransactionMode == ((int)TransactionModes.FreedomSIP).ToString())
            {
                objTransactionDetails.BaseTransactionSeqNo = objTransactionDetails.TransactionSeqNo;
            }

            return SaveOrder(objTransactionDetails, string.Empty, objUserDetails, DateTime.Now, 0, DateTime.Now, DateTime.Now, 0, 0);
        }

        #region Public Methods

        /// <summary>
        /// Predicate for Array.Exists over a scheme's date list. It returns true when one entry
        /// allows the start date held in strUserStartDate. For example, with the list "5|15|LBD"
        /// and a start on the 15th, the entry "15" matches.
        /// </summary>
        public bool DateExists(string strSIPDate)
        {
            // The start date is parsed again on every call, once for each list entry.
            DateTime dtStartDate = MFCommonMethods.ConvertToDateTime(strUserStartDate);
            bool boolDateExists = false;

            int nSIPDate;

            // Day numbers are normalised, so "05" in the scheme list compares equal to day 5 of
            // the start date.
            if (int.TryParse(strSIPDate, out nSIPDate))
            {
                strSIPDate = nSIPDate.ToString();
            }

            // ABD and ATD accept any start date.
            if (strSIPDate.Equals("ABD") || strSIPDate.Equals("ATD"))
                return true;

            if (strSIPDate.Equals("LBD"))
            {
                // LBD and FBD match only when the start date falls on that month's last or first
                // business day, looked up through the database.
                if (dtStartDate.Day.ToString() == MFCommonMethods.GetLBDOfMonth(dtStartDate, 0, strMFConnString).Day.ToString())
                    boolDateExists = true;

            }
            else if (strSIPDate.Equals("FBD"))
            {
                // The first-business-day lookup passes true where the last-business-day lookup
                // passes 0; both use strMFConnString, so it must be set before the predicate runs.
                if (dtStartDate.Day.ToString() == MFCommonMethods.GetFBDOfMonth(dtStartDate, true, strMFConnString).Day.ToString())
                    boolDateExists = true;
            }
            else if (strSIPDate.Equals(dtStartDate.Day.ToString()))
                boolDateExists = true;

            return boolDateExists;
        }

        /// <summary>
        /// Predicate for Array.Exists over the frequency list. It returns true when the entry
        /// equals strUserFrequency, ignoring case. The user value is trimmed but the entry is not,
        /// so "m" matches "M" while " M" does not.
        /// </summary>
        public bool FrequencyExists(string strFrequency)
        {
            bool boolFrequencyExists = false;
            if (strFrequency.Equals(strUserFrequency.Trim(), StringComparison.InvariantCultureIgnoreCase))
                boolFrequencyExists = true;
            return boolFrequencyExists;
        }

        /// <summary>
        /// Returns true when the current time, to the minute, is later than the given cut-off. For
        /// example, with a 15:00 cut-off the result is false at 15:00 and true at 15:01.
        /// </summary>
        private bool ValidateCutOffTime(string strCutOffTime)
        {
            bool blValidCutOffTime = false;
            // Times are compared to the minute; the result is true only when the current time is
            // strictly past the cut-off. An empty cut-off never counts as past.
            TimeSpan currenttime = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 00);
            if (!string.IsNullOrEmpty(strCutOffTime))
            {
                // The date part of the parsed value is ignored; only hour and minute are compared.
                DateTime dtCutOffTime = Convert.ToDateTime(strCutOffTime);
                TimeSpan cutofftime = new TimeSpan(dtCutOffTime.Hour, dtCutOffTime.Minute, 00);

                if (TimeSpan.Compare(currenttime, cutofftime).Equals(1))
                {
                    blValidCutOffTime = true;
                }
            }
            return blValidCutOffTime;
        }

        /// <summary>
        /// First-stage checks shared by every order type: last-day cut-off, exchange offline
        /// settings, RTA licence, scheme status, AMC match, bank details, allocation mode and
        /// launch window. All failures are collected. It also cuts dtEndDate to its date part and,
        /// through CalDisplayCutOffTime, may set bPostCutOffTime.
        /// </summary>
        public GenericResponse ValidateBasicDetails(TransactionDetails objTransactionDetails)
        {
            GenericResponse objResponse = new GenericResponse();

            // dtSystemDate keeps the time of day and is compared with the start date;
            // dtSystemStrtDate holds only today's date and is compared with the end date.
            DateTime dtSystemDate = DateTime.Now;
            DateTime dtSystemStrtDate = Convert.ToDateTime(DateTime.Now.ToString("dd-MMM-yyyy"));
            // dtMinDate is the fallback that SetSchemeBasicDetails stores for dates that do not
            // parse, so comparisons with it treat such dates as absent.
            DateTime dtMinDate = Convert.ToDateTime("01/01/1980");
            // The end date is cut to its date part so that the equality with today holds on the
            // scheme's last day.
            dtEndDate = Convert.ToDateTime(dtEndDate.ToString("dd-MMM-yyyy"));
            // Uses the order's raw type. CalDisplayCutOffTime knows "TO" and "SO", but "TI" and
            // "SI" fall back to the purchase cut-off.
            string strDisplayCutOffDate = CalDisplayCutOffTime(objTransactionDetails.TransactionType, objTransactionDetails.ExchangeCode);
            // On the scheme's last day, orders after the displayed cut-off are refused. The 1 Jan
            // 1980 end date means no end date and is left out.
            if (ValidateCutOffTime(strDisplayCutOffDate) == true && dtSystemStrtDate == dtEndDate && dtEndDate != dtMinDate)
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF247"));
            }
            // Each exchange can be turned off in configuration: the value "OFF" rejects every
            // order on exchange 3, and the next check does the same for exchange 2.
            if (objTransactionDetails.ExchangeCode == 3 && MFConfigManager.MF_BSE_OFFLINE_MODE_STATUS == "OFF")
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF231"));
            }
            if (objTransactionDetails.ExchangeCode == 2 && MFConfigManager.MF_NSE_OFFLINE_MODE_STATUS == "OFF")
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF232"));
            }
            // Exchange 1 needs the scheme's RTA in the configured licence list. The list is
            // searched with Contains, so a partial match passes.
            if (objTransactionDetails.ExchangeCode == 1 && !MFConfigManager.MF_RTA_ALLOWED_LIST.Contains(strRTACode))
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add("Either license for RTA " + strRTACode + " has been expired or not activated." +
                                        "Kindly contact your Vendor.");
            }

            // An empty scheme code, or an inactive scheme, reports one message and skips every
            // remaining scheme check.
            if (string.IsNullOrEmpty(strSchemeCode))
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF19"));
            }
            else if (bStatus == false)
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF20"));
            }
            else
            {
                // The order's AMC code must equal the scheme's.
                if (strAMCCode != objTransactionDetails.AMCCode)
                {
                    objResponse.ResponseStatus = false;
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF150"));
                }

                // Direct-transfer purchase and SIP orders need the scheme's full bank details.
                // Exchange 1 KARVY schemes need only the bank name and account.
                if (objTransactionDetails.IsRTADirectTransferModePurAndSIP)
                {
                    // All four bank fields are required; any empty one adds MF21.
                    if (string.IsNullOrEmpty(strDepositoryBank) || string.IsNullOrEmpty(strBankAcountNo) ||
                      string.IsNullOrEmpty(strBankBranch) || string.IsNullOrEmpty(strBankIFSCCode))
                    {
                        objResponse.ResponseStatus = false;
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF21"));
                    }
                }
                else if (objTransactionDetails.ExchangeCode == 1 && strRTACode == "KARVY")
                {
                    if (string.IsNullOrEmpty(strDepositoryBank) || string.IsNullOrEmpty(strBankAcountNo))
                    {
                        objResponse.ResponseStatus = false;
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF21"));
                    }
                }

                // Demat allocation needs a scheme transaction mode of D or DP; physical allocation
                // needs P or DP.
                if (objTransactionDetails.AllocationMode == "D")
                {
                    if (strTransactionMode != "D" &&
                        (strTransactionMode != "DP"))
                    {
                        objResponse.ResponseStatus = false;
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF212"));
                    }
                }
                else
                {
                    if (strTransactionMode != "P" &&
                        strTransactionMode != "DP")
                    {
                        objResponse.ResponseStatus = false;
                        objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF213"));
                    }
                }

                // Exchange codes other than 1, 2 and 3 skip the launch-window and NFO checks.
                if (objTransactionDetails.ExchangeCode == 1)
                {
                    // During an NFO only purchases are accepted on exchanges 1 and 2, while
                    // exchange 3 also accepts SIP. Both the too-early and the too-late checks run
                    // for an NFO.
                    if (this.IsNFO)
                    {
                        // Compared including the time of day, so a start date carrying a later
                        // time on today still counts as not yet started.
                        if (dtSystemDate < dtStartDate)
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF168"));
                        }
                        // A date after the end date fails unless the end date is the dtMinDate
                        // fallback.
                        if ((dtSystemStrtDate > dtEndDate) && (dtEndDate != dtMinDate))
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF169"));
                        }
                        if (objTransactionDetails.TransactionType.Trim() != "P")
                        {
                            // The rejected type is logged only when the BSEOnlineOrderLogging app
                            // setting is "ON"; the order is rejected either way.
                            if (System.Configuration.ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                            {
                                string logmessage = "1. TransactionType " + objTransactionDetails.TransactionType;
                                LORVETRO.GenericBL.ErrorLog.WriteLog("Scheme.cs", "ValidateBasicDetails", logmessage);
                            }
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF170"));
                        }
                    }
                    else
                    {
                        // Outside an NFO, the end-date check runs only when the start-date check
                        // passed, so at most one of MF22 and MF23 is added.
                        if (dtSystemDate < dtStartDate)
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF22"));
                        }
                        else if ((dtSystemStrtDate > dtEndDate) && (dtEndDate != dtMinDate))
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF23"));
                        }
                    }
                }
                else if (objTransactionDetails.ExchangeCode == 3)
                {
                    if (this.IsNFO)
                    {
                        if (dtSystemDate < dtStartDate)
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF168"));
                        }
                        if ((dtSystemStrtDate > dtEndDate) && (dtEndDate != dtMinDate))
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF169"));
                        }
                        // During an NFO, exchange 3 orders may also be SIP.
                        if (objTransactionDetails.TransactionType.Trim() != "P" && objTransactionDetails.TransactionType.Trim() != "SIP")
                        {
                            if (System.Configuration.ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                            {
                                string logmessage = "2. TransactionType " + objTransactionDetails.TransactionType;
                                LORVETRO.GenericBL.ErrorLog.WriteLog("Scheme.cs", "ValidateBasicDetails", logmessage);
                            }
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF170"));
                        }
                    }
                    else
                    {
                        if (dtSystemDate < dtStartDate)
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF22"));
                        }
                        else if ((dtSystemStrtDate > dtEndDate) && (dtEndDate != dtMinDate))
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF23"));
                        }
                    }
                }
                else if (objTransactionDetails.ExchangeCode == 2)
                {
                    // Exchange 2 repeats the exchange 1 rules, accepting only purchases during an
                    // NFO.
                    if (this.IsNFO)
                    {
                        if (dtSystemDate < dtStartDate)
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF168"));
                        }
                        if ((dtSystemStrtDate > dtEndDate) && (dtEndDate != dtMinDate))
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF169"));
                        }
                        if (objTransactionDetails.TransactionType.Trim() != "P")
                        {
                            if (System.Configuration.ConfigurationManager.AppSettings["BSEOnlineOrderLogging"] == "ON")
                            {
                                string logmessage = "3. TransactionType " + objTransactionDetails.TransactionType;
                                LORVETRO.GenericBL.ErrorLog.WriteLog("Scheme.cs", "ValidateBasicDetails", logmessage);
                            }
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF170"));
                        }
                    }
                    else
                    {
                        if (dtSystemDate < dtStartDate)
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF22"));
                        }
                        else if ((dtSystemStrtDate > dtEndDate) && (dtEndDate != dtMinDate))
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF23"));
                        }
                    }
                }
            }

            return objResponse;
        }

        /// <summary>
        /// Validation without a holding: the basic checks, then either the purchase check or the
        /// redemption check that takes no holding. Types are not normalised here, so "TO", "SI" and
        /// similar codes get only the basic checks.
        /// </summary>
        public GenericResponse ValidateTransaction(TransactionDetails objTransactionDetails, string strMFConnectionString)
        {
            GenericResponse objBasicValidationStatus = new GenericResponse();
            GenericResponse objSpecificValidationStatus = null;
            GenericResponse objFinalValidationStatus = new GenericResponse();

            // Basic checks run first; when they fail, the specific checks are skipped and only the
            // basic messages are returned.
            objBasicValidationStatus = ValidateBasicDetails(objTransactionDetails);
            // Basic messages are copied first, so they come before any specific ones in the
            // result.
            objFinalValidationStatus.AddMessages(objBasicValidationStatus.Messages);

            if (objBasicValidationStatus.ResponseStatus == false)
            {
                objFinalValidationStatus.ResponseStatus = objBasicValidationStatus.ResponseStatus;
                return objFinalValidationStatus;
            }

            // The connection string is stored on the instance before validating, because
            // DateExists and the target-scheme lookups read it.
            strMFConnString = strMFConnectionString;

            // Only purchase and redemption are handled here, using the redemption check that takes
            // no holding. Other types get only the basic checks.
            switch (objTransactionDetails.TransactionType)
            {
                case "P":
                    objSpecificValidationStatus = ValidatePurchase(objTransactionDetails);
                    break;
                case "R":
                    objSpecificValidationStatus = ValidateRedeem(objTransactionDetails);
                    break;
            }

            // Specific messages are added only when the specific check failed.
            if ((objSpecificValidationStatus != null) && (objSpecificValidationStatus.ResponseStatus == false))
            {
                objFinalValidationStatus.ResponseStatus = false;
                objFinalValidationStatus.AddMessages(objSpecificValidationStatus.Messages);
            }

            return objFinalValidationStatus;
        }

        /// <summary>
        /// Full validation with a holding: the basic checks, then the specific check for P, R, SIP,
        /// STP, SWP or Switch after TO/TI and SI/SO are turned into their type names.
        /// </summary>
        public GenericResponse ValidateTransaction(TransactionDetails objTransactionDetails, double dblUnitHoldings, string strMFConnectionString)
        {
            GenericResponse objBasicValidationStatus = new GenericResponse();
            GenericResponse objSpecificValidationStatus = null;
            GenericResponse objFinalValidationStatus = new GenericResponse();

            objBasicValidationStatus = ValidateBasicDetails(objTransactionDetails);
            objFinalValidationStatus.AddMessages(objBasicValidationStatus.Messages);

            if (objBasicValidationStatus.ResponseStatus == false)
            {
                objFinalValidationStatus.ResponseStatus = objBasicValidationStatus.ResponseStatus;
                return objFinalValidationStatus;
            }

            string strTranType = objTransactionDetails.TransactionType;

            if (strTranType == "TO" || strTranType == "TI")
            {
                strTranType = "STP";
            }
            else if (strTranType == "SI" || strTranType == "SO")
            {
                strTranType = "Switch";
            }

            strMFConnString = strMFConnectionString;

            // Any other type gets only the basic checks.
            switch (strTranType)
            {
                case "P":
                    objSpecificValidationStatus = ValidatePurchase(objTransactionDetails);
                    break;
                case "R":
                    objSpecificValidationStatus = ValidateRedeem(objTransactionDetails, dblUnitHoldings);
                    break;
                case "SIP":
                    objSpecificValidationStatus = ValidateSIP(objTransactionDetails);
                    break;
                case "STP":
                    objSpecificValidationStatus = ValidateSTP(objTransactionDetails, dblUnitHoldings);
                    break;
                case "SWP":
                    objSpecificValidationStatus = ValidateSWP(objTransactionDetails, dblUnitHoldings);
                    break;
                case "Switch":
                    objSpecificValidationStatus = ValidateSwitch(objTransactionDetails, dblUnitHoldings);
                    break;
            }

            if ((objSpecificValidationStatus != null) && (objSpecificValidationStatus.ResponseStatus == false))
            {
                objFinalValidationStatus.ResponseStatus = false;
                objFinalValidationStatus.AddMessages(objSpecificValidationStatus.Messages);
            }

            return objFinalValidationStatus;
        }

        /// <summary>
        /// Validation for a recurring installment: the basic checks, then a funds check for SIP or
        /// a holding-value check for STP and SWP. Other types get only the basic checks.
        /// </summary>
        public GenericResponse ValidateInstallmentTransaction(TransactionDetails objTransactionDetails, double dblUnitHoldings, User objUserDetails)
        {
            GenericResponse objBasicValidationStatus = new GenericResponse();
            GenericResponse objSpecificValidationStatus = null;
            GenericResponse objFinalValidationStatus = new GenericResponse();

            objBasicValidationStatus = ValidateBasicDetails(objTransactionDetails);
            objFinalValidationStatus.AddMessages(objBasicValidationStatus.Messages);

            if (objBasicValidationStatus.ResponseStatus == false)
            {
                objFinalValidationStatus.ResponseStatus = objBasicValidationStatus.ResponseStatus;
                return objFinalValidationStatus;
            }

            string strTranType = objTransactionDetails.TransactionType;

            if (strTranType == "TO" || strTranType == "TI")
            {
                strTranType = "STP";
            }
            else if (strTranType == "SI" || strTranType == "SO")
            {
                strTranType = "Switch";
            }

            // Taken from the user, since this method receives no connection string.
            strMFConnString = objUserDetails.UserInfo.MFConString;

            switch (strTranType)
            {
                case "SIP":
                    objSpecificValidationStatus = ValidateSIPInstallment(objTransactionDetails, objUserDetails);
                    break;
                case "STP":
                    objSpecificValidationStatus = ValidateSTPInstallment(objTransactionDetails, dblUnitHoldings);
                    break;
                case "SWP":
                    objSpecificValidationStatus = ValidateSWPInstallment(objTransactionDetails, dblUnitHoldings);
                    break;
            }

            if ((objSpecificValidationStatus != null) && (objSpecificValidationStatus.ResponseStatus == false))
            {
                objFinalValidationStatus.ResponseStatus = false;
                objFinalValidationStatus.AddMessages(objSpecificValidationStatus.Messages);
            }

            return objFinalValidationStatus;
        }

        /// <summary>
        /// Builds the disclaimer lines for a transaction type from message templates, replacing the
        /// placeholder "XX" with the scheme's value. The lines come in a fixed order: lock-in,
        /// tax-saving, redemption or switch settlement, then cut-off.
        /// </summary>
        public List<string> GetDisclaimerMessages(string strTransactionType)
        {
            List<string> objDisclaimerMessages = new List<string>();
            string strDisclaimerMessage = string.Empty;

            // Sub-option code "C" adds the lock-in message. For example, with a lock-in of "36",
            // the "XX" in MF163 becomes 36.
            if (SubOptionCode == "C")
            {
                strDisclaimerMessage = MsgManager.GetMsgCodeValue("MF163");
                strDisclaimerMessage = strDisclaimerMessage.Replace("XX", LockInPeriod);

                // Added only when both the lock-in and the template are non-empty, so a cleared
                // lock-in adds nothing.
                if (!string.IsNullOrEmpty(LockInPeriod) && !string.IsNullOrEmpty(strDisclaimerMessage))
                {
                    objDisclaimerMessages.Add(strDisclaimerMessage);
                }
            }
            // The tax-saving disclaimer is raised by ELSS in the plan or scheme name on exchange
            // 1, and by ELSS, TAX or FMP in the scheme name on exchanges 2 and 3.
            if (((intExchangeCode == 1) && (strPlanName.ToUpper().Contains("ELSS") || strSchemeName.ToUpper().Contains("ELSS"))) ||
                 (((intExchangeCode == 3) || (intExchangeCode == 2)) && ((strSchemeName.ToUpper().Contains("ELSS")) || (strSchemeName.ToUpper().Contains("TAX")) || (strSchemeName.ToUpper().Contains("FMP")))))
            {
                strDisclaimerMessage = string.Empty;
                strDisclaimerMessage = MsgManager.GetMsgCodeValue("MF233");
                if (!string.IsNullOrEmpty(strDisclaimerMessage))
                {
                    objDisclaimerMessages.Add(strDisclaimerMessage);
                }
            }

            // The redemption settlement disclaimer covers "R", "SWP", "TO" and "STP"; "TI" does
            // not get it.
            if ((strTransactionType == "R") || (strTransactionType == "SWP") || (strTransactionType == "TO") || (strTransactionType == "STP"))
            {
                strDisclaimerMessage = MsgManager.GetMsgCodeValue("MF164");
                // A settlement-days value of "0" suppresses the redemption disclaimer.
                if (strRedeemSettlementDays != "0")
                {
                    strDisclaimerMessage = strDisclaimerMessage.Replace("XX", strRedeemSettlementDays);

                    // An empty settlement-days value also leaves the redemption line out.
                    if (!string.IsNullOrEmpty(strRedeemSettlementDays))
                    {
                        objDisclaimerMessages.Add(strDisclaimerMessage);
                    }
                }
            }

            // The switch settlement disclaimer covers "Switch" and "SO".
            if ((strTransactionType == "Switch") || (strTransactionType == "SO"))
            {
                strDisclaimerMessage = MsgManager.GetMsgCodeValue("MF165");
                strDisclaimerMessage = strDisclaimerMessage.Replace("XX", strSwitchSettlementDays);

                if (!string.IsNullOrEmpty(strSwitchSettlementDays))
                {
                    objDisclaimerMessages.Add(strDisclaimerMessage);
                }
            }
            // The cut-off disclaimer uses the display time worked out in the constructor. It is
            // empty when the scheme has no cut-off for that type.
            if (strDisplayCutOffTime.Trim().Length > 0)
            {
                strDisclaimerMessage = MsgManager.GetMsgCodeValue("MF167");
                strDisclaimerMessage = strDisclaimerMessage.Replace("XX", strDisplayCutOffTime);
                objDisclaimerMessages.Add(strDisclaimerMessage);
            }
            return objDisclaimerMessages;
        }

        /// <summary>
        /// Picks the cut-off for the transaction type and shows it earlier by the exchange's
        /// reserved minutes; for example a cut-off of 3:00 PM with 30 reserved minutes shows 02:30
        /// PM. As a side effect it marks the scheme post-cut-off when the time now is at or before
        /// the exchange start time, or at or after the shown cut-off.
        /// </summary>
        private string CalDisplayCutOffTime(string strTransactionType, int intExchangeCode)
        {
            // Returns an empty string when the chosen cut-off is empty, and bPostCutOffTime is
            // then left as it was.
            string strPlusCutOffTime = string.Empty;
            // Unknown types, such as SIP entered under other codes, fall back to the purchase
            // cut-off.
            string strCutOffTime = strPurchaseCutOffTime;

            // For example, "R" picks the redeem cut-off and "SO" picks the switch cut-off.
            if (strTransactionType == "P")
            {
                strCutOffTime = strPurchaseCutOffTime;
            }
            else if (strTransactionType == "SIP")
            {
                strCutOffTime = strSIPCutOffTime;
            }
            else if (strTransactionType == "R")
            {
                strCutOffTime = strRedeemCutOffTime;
            }
            else if (strTransactionType == "SWP")
            {
                strCutOffTime = strSWPCutOffTime;
            }
            else if ((strTransactionType == "STP") || (strTransactionType == "TO"))
            {
                strCutOffTime = strSTPCutOffTime;
            }
            else if ((strTransactionType == "Switch") || (strTransactionType == "SO"))
            {
                strCutOffTime = strSwitchCutOffTime;
            }
            if (!string.IsNullOrEmpty(strCutOffTime))
            {

                DateTime dtCutOffTime = Convert.ToDateTime(strCutOffTime);

                int nResvCutOff = 0;
                // Reserved minutes come from a separate setting for exchange 1 and for exchange 3,
                // and every other code uses the third setting.
                if (intExchangeCode == 1)
                {
                    nResvCutOff = MFConfigManager.MF_RESERVED_CUTOFF_DURATION;
                }
                else if (intExchangeCode == 3)
                {
                    nResvCutOff = MFConfigManager.MF_RESERVED_BSE_CUTOFF_DURATION;
                }
                else
                {
                    nResvCutOff = MFConfigManager.MF_RESERVED_NSE_CUTOFF_DURATION;
                }

                // Subtract the reserved minutes from the cut-off time for display
                TimeSpan tRsvTimeMinus = TimeSpan.FromMinutes(Convert.ToDouble(nResvCutOff));
                DateTime dtDisplayCutOffTime = dtCutOffTime.Subtract(tRsvTimeMinus);

                // The current time of day is compared with the exchange start time, which defaults
                // to 09:00 AM when the setting is empty, and with the displayed cut-off.
                TimeSpan cutoff = DateTime.Now.TimeOfDay;
                TimeSpan startTime = Convert.ToDateTime(MFConfigManager.MF_EXCHANGE_START_TIME != "" ? MFConfigManager.MF_EXCHANGE_START_TIME : "09:00 AM").TimeOfDay;
                TimeSpan endTime = dtDisplayCutOffTime.TimeOfDay;

                // The post-cut-off flag is only ever set to true here, never cleared.
                if (cutoff <= startTime || cutoff >= endTime)
                    bPostCutOffTime = true;
                // Returned in 12-hour form, for example 02:30 PM.
                strPlusCutOffTime = dtDisplayCutOffTime.ToString("hh:mm tt");
            }
            return strPlusCutOffTime;
        }

        public GenericResponse SaveScheme()
        {

            GenericResponse objResponse = new GenericResponse();
            return objResponse;
        }

        /// <summary>
        /// Prepares and saves an accepted order. It fills the scheme code, folio, bank details and
        /// exchange 3 flags, decides whether funds move, releases the funds of a modified order,
        /// transfers funds, and then calls the Save method for the type. Release, transfer and save
        /// run only while ResponseStatus stays true. The order is changed in place.
        /// </summary>
        public GenericResponse SaveTransaction(TransactionDetails objTransactionDetails, FolioDetails objFolioDetails, User objUserDetails, bool bXPlazaEnabled)
        {
            GenericResponse objResponse = new GenericResponse();

            string strPGReferenceNo = string.Empty;

            // An order given only by AMC codes receives the loaded scheme code before saving.
            if (objTransactionDetails.SchemeCode.Trim() == string.Empty)
            {
                objTransactionDetails.SchemeCode = strSchemeCode;
            }
            // Demat orders use the default DP beneficiary id as the folio number.
            if (objTransactionDetails.AllocationMode == "D")
            {
                objTransactionDetails.FolioNo = objUserDetails.GetDefaultDPDetails().ClientBeneficiaryId;
            }

            // Direct-transfer orders are marked as amount transferred and charged brokerage on the
            // order amount; all other orders take the user's default bank id and account number.
            if (objTransactionDetails.IsRTADirectTransferModePurAndSIP)
            {
                objTransactionDetails.OrderStatus = (int)MFTransactionStatus.AmountTransferred;
                objTransactionDetails.TransactionCharges = objFolioDetails.Brokerage.CalcBrokerage(objTransactionDetails.Amount);
            }
            else
            {
                UserBank objDefaultBank = objUserDetails.GetDefaultBankDetails("8");
                objTransactionDetails.BankId = objDefaultBank.BankId;
                objTransactionDetails.BankAccountNo = objDefaultBank.AccountNo;
            }

            // On exchange 3 online, a post-cut-off order is flagged as post-cut-off when parking
            // after cut-off is on. Otherwise the order is parked when the exchange gateway is not
            // connected.
            if (objTransactionDetails.ExchangeCode == 3 && MFConfigManager.MF_BSE_STARMF_ONLINE_MODE == "ON")
            {
                MFCommonMethods.GetHolidaysStatus();

                if (IsPostCutOffTime)
                {
                    if (MFConfigManager.MF_BSE_PARK_ORDERS_POST_CUTOFF == "ON")
                    {
                        objTransactionDetails.PostCutOffOrder = true;
                    }
                    else if (!objFolioDetails.IsExchGatewayConnected)
                    {
                        objTransactionDetails.ParkOrder = true;
                    }
                }
                else
                {
                    if (!objFolioDetails.IsExchGatewayConnected)
                    {
                        objTransactionDetails.ParkOrder = true;
                    }
                }

                // Exchange 3 online orders carry the user's BSEUCC as their client code.
                objTransactionDetails.ClientCode = objUserDetails.BSEUCC;
            }
            // A BSEUCCMode of "0" becomes MFI, and any other value becomes MFD.
            objTransactionDetails.BSEUCCMode = (objTransactionDetails.BSEUCCMode == "0" ? "MFI" : "MFD");

            bool bFundTransferExecute = false;

            // Funds move only for non-direct purchases, and on exchange 1 also for SIP orders that
            // are not the initial one. On exchange 3 nothing moves while the online mode is on.
            if (objTransactionDetails.ExchangeCode == 1)
            {
                if (objTransactionDetails.IsRTADirectTransferModePurAndSIP == false
                    && (objTransactionDetails.TransactionType == "P" || (objTransactionDetails.TransactionType == "SIP" && objTransactionDetails.SIPInitialOrder == false)))
                {
                    bFundTransferExecute = true;
                }
            }
            else if (objTransactionDetails.ExchangeCode == 2)
            {
                if (objTransactionDetails.IsRTADirectTransferModePurAndSIP == false
                     && (objTransactionDetails.TransactionType == "P"))
                {
                    bFundTransferExecute = true;
                }
            }
            else if (objTransactionDetails.ExchangeCode == 3)
            {
                if (MFConfigManager.MF_BSE_STARMF_ONLINE_MODE == "ON")
                {
                    bFundTransferExecute = false;
                }
                else if (objTransactionDetails.IsRTADirectTransferModePurAndSIP == false)
                {
                    bFundTransferExecute = true;
                }
            }

            // KYC status is copied onto every order before any transfer.
            objTransactionDetails.KYC = objUserDetails.IsKYCCompleted;

            if (bFundTransferExecute == true)
            {
                RMSComp.clsFundAllocation objFundValidation = new RMSComp.clsFundAllocation();

                // The PG reference number is generated from the PG database. An empty result stops
                // the transfer with MF126.
                strPGReferenceNo = objFundValidation.UniqueRefrenceNo(objUserDetails.UserInfo.PGWDBConString);

                // When fund validation is skipped, objResponse is still the fresh response, and
                // its status decides whether the transfer goes ahead.
                if (objUserDetails.OdinUser == false || (objUserDetails.OdinUser == true && MFManager.GetAutoAllocationDefault(GenericConfigManager.PG_CONN_STRING, (int)ProductType.MF) == (int)AllocationLevel.AccountLevel))
                {
                    objResponse = MFManager.ValidateFund(objTransactionDetails, objUserDetails);
                }

                if (strPGReferenceNo.Trim().Length == 0)
                {
                    objResponse.ResponseStatus = false;
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("MF126"));
                }

                if (objResponse.ResponseStatus)
                {
                    string strAdminId = objTransactionDetails.AdminId;
                    // A modification releases the funds held for the original order before the new
                    // transfer. When releasing fails, the transfer and the save are both stopped.
                    if (objTransactionDetails.TransactionMode == ((int)TransactionModes.FreedomModification).ToString())
                    {
                        // The original order's PG reference is looked up from its sequence number;
                        // that reference, not the new one, is what PGDeleteTransactions releases.
                        string strModPGReferenceNo = MFCommonMethods.GetTransactionPGRefNo(objTransactionDetails.TransactionSeqNo, objUserDetails.UserInfo.MFConString);

                        // For OdinUser accounts, the original funds are released only after a
                        // fresh ValidateFund succeeds or, failing that, after IsAmtAvailableForMod
                        // finds enough combined balance. Otherwise the insufficient-funds message
                        // stops the order.
                        if (objUserDetails.OdinUser)
                        {
                            if (MFManager.ValidateFund(objTransactionDetails, objUserDetails).ResponseStatus == true)
                            {
                                GenericResponse objDeleteResponse = MFManager.PGDeleteTransactions(strModPGReferenceNo, objTransactionDetails, objUserDetails, strAdminId, bXPlazaEnabled);
                                if (objDeleteResponse.ResponseStatus == false)
                                {
                                    objResponse.ResponseStatus = false;
                                    objResponse.AddMessages(objDeleteResponse.Messages);
                                }
                            }
                            // RMS is not  having same available balance so check in UM
                            else if (IsAmtAvailableForMod(strPGReferenceNo, objUserDetails, this.SchemeCode, objTransactionDetails.Amount, objTransactionDetails.OldAmount))
                            {
                                // Delete only when Amount is Available
                                GenericResponse objDeleteResponse = MFManager.PGDeleteTransactions(strModPGReferenceNo, objTransactionDetails, objUserDetails, strAdminId, bXPlazaEnabled);
                                if (objDeleteResponse.ResponseStatus == false)
                                {
                                    objResponse.ResponseStatus = false;
                                    objResponse.AddMessages(objDeleteResponse.Messages);
                                }
                            }
                            else
                            {
                                objResponse.ResponseStatus = false;
                                objResponse.Messages.Add("Insufficient Funds in all avilable Products");
                            }
                        }
                        else
                        {
                            // For other users the original funds are released without a further
                            // funds check.
                            GenericResponse objDeleteResponse = MFManager.PGDeleteTransactions(strModPGReferenceNo, objTransactionDetails, objUserDetails, strAdminId, bXPlazaEnabled);
                            if (objDeleteResponse.ResponseStatus == false)
                            {
                                objResponse.ResponseStatus = false;
                                objResponse.AddMessages(objDeleteResponse.Messages);
                            }
                        }
                    }

                    #region Fund Transfer

                    if (objResponse.ResponseStatus)
                    {
                        GenericResponse objGenericResponse = new GenericResponse();

                        // OdinUser orders transfer through PGRMSFundTransfer; all others go
                        // through PGFundTransfer with the order amount.
                        if (objUserDetails.OdinUser)
                        {
                            objGenericResponse = MFManager.PGRMSFundTransfer(strPGReferenceNo, objTransactionDetails, objUserDetails, strAdminId, bXPlazaEnabled);
                        }
                        else
                        {
                            objGenericResponse = MFManager.PGFundTransfer(strPGReferenceNo, objTransactionDetails.Amount, objUserDetails, strAdminId, bXPlazaEnabled, objTransactionDetails);
                        }

                        if (objGenericResponse.ResponseStatus == false)
                        {
                            objResponse.ResponseStatus = false;
                            objResponse.AddMessages(objGenericResponse.Messages);
                        }
                    }

                    #endregion
                }
            }

            // The order is saved only when every earlier step succeeded. An unknown type leaves
            // objTransactionStatus null.
            if (objResponse.ResponseStatus)
            {
                GenericResponse objTransactionStatus = null;

                // The type is changed only in this local variable. The order keeps its original
                // code, which SaveOrder compares with "SO", "Switch", "TO" and "STP".
                string strTranType = objTransactionDetails.TransactionType;
                if (strTranType == "TO" || strTranType == "TI")
                {
                    strTranType = "STP";
                }
                else if (strTranType == "SI" || strTranType == "SO")
                {
                    strTranType = "Switch";
                }

                switch (strTranType)
                {
                    case "P":
                        objTransactionStatus = SavePurchase(objTransactionDetails, strPGReferenceNo, objUserDetails);
                        break;
                    case "R":
                        objTransactionStatus = SaveRedeem(objTransactionDetails, strPGReferenceNo, objUserDetails, objFolioDetails);
                        break;
                    case "SIP":
                        objTransactionStatus = SaveSystematicOrder(objTransactionDetails, strPGReferenceNo, objUserDetails);
                        break;
                    case "STP":
                        // STP and SWP orders are saved with no PG reference, even when one was
                        // generated above.
                        objTransactionStatus = SaveSystematicOrder(objTransactionDetails, string.Empty, objUserDetails);
                        break;
                    case "SWP":
                        objTransactionStatus = SaveSystematicOrder(objTransactionDetails, string.Empty, objUserDetails);
                        break;
                    case "Switch":
                        objTransactionStatus = SaveSwitch(objTransactionDetails, objUserDetails, objFolioDetails);
                        break;
                }
                if (objTransactionStatus.ResponseStatus == false)
                {
                    objResponse.ResponseStatus = false;
                    objResponse.AddMessages(objTransactionStatus.Messages);
                }
            }

            return objResponse;
        }

        /// <summary>
        /// Fills the master fields from the first row of table 0 and ignores any further rows.
        /// Every column named here must exist in the table, because the DataRow indexer throws for
        /// an unknown column name.
        /// </summary>
        private void SetSchemeBasicDetails(DataTable dtSchemeDetails)
        {
            if (dtSchemeDetails != null && dtSchemeDetails.Rows.Count > 0)
            {
                // nSchemeCode replaces whatever scheme code the constructor stored, and
                // SetSchemeTransactionDetails then matches rows against this value.
                this.strSchemeCode = dtSchemeDetails.Rows[0]["nSchemeCode"].ToString().Trim();
                this.strAMCSchemeCode = dtSchemeDetails.Rows[0]["sAMCSchemeCode"].ToString().Trim();
                // sSchemeCode is the exchange's own code; nSchemeCode above is the code SaveOrder
                // saves orders under.
                this.strExchSchemeCode = dtSchemeDetails.Rows[0]["sSchemeCode"].ToString().Trim();
                this.strSchemeName = dtSchemeDetails.Rows[0]["sSchemeName"].ToString().Trim();
                this.strAMCCode = dtSchemeDetails.Rows[0]["sAMCCode"].ToString().Trim();
                this.strAMCName = dtSchemeDetails.Rows[0]["sAMCName"].ToString().Trim();

                this.strPlanCode = dtSchemeDetails.Rows[0]["sPlanCode"].ToString().Trim();
                this.strPlanName = dtSchemeDetails.Rows[0]["sPlanName"].ToString().Trim();

                this.strOptionCode = dtSchemeDetails.Rows[0]["sOptionCode"].ToString().Trim();
                this.strOptionName = dtSchemeDetails.Rows[0]["sOptionName"].ToString().Trim();

                // Sub-option values are not trimmed, unlike the other fields, so the "C"
                // comparison in the disclaimer needs an exact value.
                this.strSubOptionCode = dtSchemeDetails.Rows[0]["sSubOptionCode"].ToString();
                this.strSubOptionName = dtSchemeDetails.Rows[0]["sSubOptionName"].ToString();

                this.strRTACode = dtSchemeDetails.Rows[0]["sRTACode"].ToString().Trim();
                // NAV and NAV date stay as text here; the parsed NAV is set at the end of this
                // method.
                this.strNAV = dtSchemeDetails.Rows[0]["sNAV"].ToString().Trim();
                this.strNAVDate = dtSchemeDetails.Rows[0]["dtNAVDate"].ToString().Trim();
                this.strDepositoryBank = dtSchemeDetails.Rows[0]["sSchemeBankName"].ToString().Trim();
                this.strBankAcountNo = dtSchemeDetails.Rows[0]["sSchemeBankAccountNo"].ToString().Trim();
                this.strTransactionMode = dtSchemeDetails.Rows[0]["sTransactionMode"].ToString().Trim();

                this.strBankIFSCCode = dtSchemeDetails.Rows[0]["sIFSCCode"].ToString().Trim();
                this.strBankBranch = dtSchemeDetails.Rows[0]["sSchemeBankBranch"].ToString().Trim();
                this.strSchemePlan = dtSchemeDetails.Rows[0]["SchemePlan"].ToString().Trim();

                // An unparseable launch or end date becomes 1 Jan 1980, which the date checks
                // treat as no date.
                if (!(DateTime.TryParse(dtSchemeDetails.Rows[0]["dtLaunchDate"].ToString().Trim(), out dtStartDate)))
                {
                    dtStartDate = Convert.ToDateTime("01/01/1980");
                }

                if (!(DateTime.TryParse(dtSchemeDetails.Rows[0]["dtEndDate"].ToString().Trim(), out dtEndDate)))
                {
                    dtEndDate = Convert.ToDateTime("01/01/1980");
                }

                // A delete flag of "1" marks the scheme as active.
                if ((dtSchemeDetails.Rows[0]["nDeleteFlag"].ToString() == "1"))
                {
                    // bStatus is only ever set to true here, so an instance loaded with any other
                    // flag value stays inactive.
                    bStatus = true;
                }

                // bool.TryParse accepts "True" or "False" text and leaves false for anything else,
                // such as "1".
                bool.TryParse(dtSchemeDetails.Rows[0]["bNRIAllowed"].ToString(), out bNRIAllowed);
                bool.TryParse(dtSchemeDetails.Rows[0]["bNFO"].ToString(), out bNFO);
                bool.TryParse(dtSchemeDetails.Rows[0]["bTaxSaving"].ToString(), out bTaxSaving);

                // Assigned through the property and not trimmed.
                LockInPeriod = dtSchemeDetails.Rows[0]["sLockInPeriod"].ToString();
                // An empty InsSchemeCode leaves strInExchSchemeCode at its empty default.
                if(!string.IsNullOrEmpty(dtSchemeDetails.Rows[0]["InsSchemeCode"].ToString()))
                {
                    strInExchSchemeCode = dtSchemeDetails.Rows[0]["InsSchemeCode"].ToString();
                }
                // A lock-in of "0" is cleared so that no lock-in disclaimer is shown.
                if (LockInPeriod == "0")
                {
                    LockInPeriod = string.Empty;
                }

                // An unparseable NAV leaves dblNAV at 0, which later fails the NAV-not-available
                // checks.
                if (double.TryParse(strNAV, out dblNAV))
                {
                    // For example, 12.345678 becomes 12.3457.
                    dblNAV = Math.Round(dblNAV, 4);
                }
            }
        }

        /// <summary>
        /// Fills the rules for one transaction type from table 1. Purchase and redemption search
        /// for this scheme code's row. SIP, STP and SWP take general values from the first row and
        /// frequency rules from the row whose Frequency equals the requested one. Switch reads the
        /// first row only. Any other type changes nothing.
        /// </summary>
        private void SetSchemeTransactionDetails(DataTable dtSchemeDetails, string strTransactionType)
        {
            switch (strTransactionType)
            {
                case "P":
                    for (int i = 0; i < dtSchemeDetails.Rows.Count; i++)
                    {
                        // Only the row for this scheme code is used; when no row matches, the
                        // purchase and redemption limits stay at 0 and the type stays disallowed.
                        if (dtSchemeDetails.Rows[i]["nSchemeCode"].ToString() == this.strSchemeCode)
                        {
                            this.strPurchaseCutOffTime = dtSchemeDetails.Rows[i]["sPurchaseCutOffTime"].ToString().Trim();
                            // double.TryParse sets the limit to 0 when parsing fails, so an empty
                            // or null column means no limit for that rule.
                            double.TryParse(dtSchemeDetails.Rows[i]["nMinPurchaseAmountForNewInvestors"].ToString(), out dblMinPurchaseAmountNewInvestors);
                            double.TryParse(dtSchemeDetails.Rows[i]["nPurchaseMultiplesAmountForNewInvestors"].ToString(), out dblMinPurchaseMulAmountNewInvestors);
                            double.TryParse(dtSchemeDetails.Rows[i]["nAddInInvestmentAmountForExistingInvestors"].ToString(), out dblMinPurchaseAmountExistingInvestors);
                            double.TryParse(dtSchemeDetails.Rows[i]["nAdditionAllInvestmentMultiplesForExistingInvestors"].ToString(), out dblMinPurchaseMulAmountExistingInvestors);
                            double.TryParse(dtSchemeDetails.Rows[i]["nMaxPurchaseAmount"].ToString(), out dblMaxPurchaseAmount);
                            if (dtSchemeDetails.Rows[i]["nFlag"].ToString() == "1")
                            {
                                this.bPurchaseAllowed = true;
                            }
                            // Returns at the first matching row, so later rows for the same scheme
                            // are ignored.
                            return;
                        }
                    }
                    break;
                // Redemption rules use the same first-match lookup as purchase.
                case "R":
                    for (int i = 0; i < dtSchemeDetails.Rows.Count; i++)
                    {
                        if (dtSchemeDetails.Rows[i]["nSchemeCode"].ToString() == this.strSchemeCode)
                        {
                            this.strRedeemCutOffTime = dtSchemeDetails.Rows[i]["sRedeemCutOffTime"].ToString().Trim();
                            double.TryParse(dtSchemeDetails.Rows[i]["nMinRedeemAmount"].ToString(), out dblMinRedemptionAmount);
                            double.TryParse(dtSchemeDetails.Rows[i]["nRedeemMultiplesAmount"].ToString(), out dblRedemptionMulAmount);
                            double.TryParse(dtSchemeDetails.Rows[i]["nMinBalanceAmount"].ToString(), out dblMinBalanceAmount);

                            double.TryParse(dtSchemeDetails.Rows[i]["nMinRedeemUnits"].ToString(), out dblMinRedemptionUnits);
                            double.TryParse(dtSchemeDetails.Rows[i]["nRedeemMultiplesUnits"].ToString(), out dblRedemptionMulUnits);
                            double.TryParse(dtSchemeDetails.Rows[i]["nMinBalanceUnits"].ToString(), out dblMinBalanceUnits);
                            double.TryParse(dtSchemeDetails.Rows[i]["nMaxRedeemUnits"].ToString(), out dblMaxRedeemUnits);
                            double.TryParse(dtSchemeDetails.Rows[i]["nMaxRedeemAmount"].ToString(), out dblMaxRedeemAmount);

                            // Settlement days are kept untrimmed and used only by the redemption
                            // disclaimer.
                            this.strRedeemSettlementDays = dtSchemeDetails.Rows[i]["nSettlementDays"].ToString();

                            if (dtSchemeDetails.Rows[i]["nFlag"].ToString() == "1")
                            {
                                this.bRedeemAllowed = true;
                            }
                            return;
                        }
                    }
                    break;
                // Reads row 0 without its own check, relying on the caller's Rows.Count test.
                case "SIP":
                    if (intExchangeCode == 3)
                    {
                        // Exchange 3 returns one row per frequency, so all of them are joined with
                        // '|'; other exchanges carry the list in the first row.
                        strAvailableFrequencies =
                        string.Join("|",
                        dtSchemeDetails.AsEnumerable().Select(
                        x => x.Field<string>("AvailFreq")));
                    }
                    else
                    {
                        strAvailableFrequencies = Convert.ToString(dtSchemeDetails.Rows[0]["AvailFreq"]).Trim();
                    }

                    // Permission, cut-off and multiple come from the first row, whichever
                    // frequency that row holds.
                    if (dtSchemeDetails.Rows[0]["nFlag"].ToString() == "1")
                    {
                        this.bSIPAllowed = true;
                    }

                    strSIPCutOffTime = dtSchemeDetails.Rows[0]["CutOffTime"].ToString().Trim();

                    // Frequency rules come from the row matching the requested frequency. When no
                    // row matches, the limits stay at 0 and the date list stays empty, which later
                    // fails with MF180.
                    string strSIPCriteria = "Frequency='" + strSIPFrequency + "'";
                    // For example, a requested frequency "M" builds the filter Frequency='M'.
                    DataRow[] dr = dtSchemeDetails.Select(strSIPCriteria);

                    if (dr == null || dr.Length == 0)
                    {
                        break;
                    }
                    double.TryParse(dr[0]["MinInstallmentAmount"].ToString(), out dblMinSIPAmount);
                    int.TryParse(dr[0]["MinNoOfInstallment"].ToString(), out intSIPMinDues);
                    double.TryParse(dr[0]["sSIPMinEligibleAmount"].ToString(), out dblSIPMinEligibleAmount);
                    // The multiple is taken from the first row, not from the matched row.
                    double.TryParse(dtSchemeDetails.Rows[0]["nPurchaseMultiplesAmountForNewInvestors"].ToString(), out dblMinPurchaseMulAmountNewInvestors);

                    // An empty start-date list allows only today's day of month.
                    if (dr[0]["StartDate"].ToString() == string.Empty)
                    {
                        this.strSIPStartingDates = Convert.ToString(DateTime.Now.Date.ToString("dd"));
                    }
                    else
                    {
                        this.strSIPStartingDates = dr[0]["StartDate"].ToString();
                    }
                    // Gap limits are read only on exchange 3, where the online SIP checks use
                    // them.
                    if (intExchangeCode == 3)
                    {
                        int.TryParse(dr[0]["nMinimumGap"].ToString(), out nMinimumGap);
                        int.TryParse(dr[0]["nMaximumGap"].ToString(), out nMaximumGap);
                        int.TryParse(dr[0]["nInstallmentGap"].ToString(), out nInstallmentGap);
                        bool.TryParse(dr[0]["nStatus"].ToString(), out bSIPStatus);
                    }
                    break;

                // STP uses the same first-row and matched-row layout as SIP, plus three direction
                // flags.
                case "STP":
                    if (intExchangeCode == 3)
                    {
                        strAvailableFrequencies =
                        string.Join("|",
                        dtSchemeDetails.AsEnumerable().Select(
                        x => x.Field<string>("AvailFreq")));

                    }
                    else
                    {
                        strAvailableFrequencies = Convert.ToString(dtSchemeDetails.Rows[0]["AvailFreq"]).Trim();
                    }

                    if (dtSchemeDetails.Rows[0]["nFlag"].ToString() == "1")
                    {
                        this.bSTPAllowed = true;
                    }

                    // Each flag is converted only when its column is non-empty, so an empty value
                    // keeps false; Convert.ToBoolean accepts "True" or "False" text or a boolean
                    // column.
                    if (!string.IsNullOrEmpty(dtSchemeDetails.Rows[0]["sSTPOutFixedFlag"].ToString()))
                    {
                        bSTPOutFixedFlag = Convert.ToBoolean(dtSchemeDetails.Rows[0]["sSTPOutFixedFlag"]);
                    }

                    if (!string.IsNullOrEmpty(dtSchemeDetails.Rows[0]["sSTPOuCapAppFlag"].ToString()))
                    {
                        bSTPOutCapAppFlag = Convert.ToBoolean(dtSchemeDetails.Rows[0]["sSTPOuCapAppFlag"]);
                    }

                    if (!string.IsNullOrEmpty(dtSchemeDetails.Rows[0]["sSTPInFlag"].ToString()))
                    {
                        bSTPInFlag = Convert.ToBoolean(dtSchemeDetails.Rows[0]["sSTPInFlag"]);
                    }

                    strSTPCutOffTime = dtSchemeDetails.Rows[0]["CutOffTime"].ToString().Trim();

                    string strSTPCriteria = "Frequency='" + strSTPFrequency + "'";

                    DataRow[] drSTP = dtSchemeDetails.Select(strSTPCriteria);
                    // The multiple is read before the frequency match, so it is set even when no
                    // STP row matches.
                    double.TryParse(dtSchemeDetails.Rows[0]["nPurchaseMultiplesAmountForNewInvestors"].ToString(), out dblMinPurchaseMulAmountNewInvestors);

                    if (drSTP == null || drSTP.Length == 0)
                    {
                        break;
                    }

                    double.TryParse(drSTP[0]["sSTPMinBalanceAmount"].ToString(), out dblSTPMinBalanceAmount);

                    // The frequency field is replaced with the matched row's own value.
                    this.strSTPFrequency = drSTP[0]["Frequency"].ToString();
                    this.strSTPAvailabelDates = drSTP[0]["StartDate"].ToString();

                    int.TryParse(drSTP[0]["MinNoOfInstallment"].ToString(), out intSTPMinPeriod);
                    // MinInstallmentAmount becomes the minimum STP amount that ValidateSTP checks.
                    double.TryParse(drSTP[0]["MinInstallmentAmount"].ToString(), out dblSTPOutFixedAmt);

                    if (intExchangeCode == 3)
                    {
                        int.TryParse(drSTP[0]["nMinimumGap"].ToString(), out nMinimumGap);
                        int.TryParse(drSTP[0]["nMaximumGap"].ToString(), out nMaximumGap);
                        int.TryParse(drSTP[0]["nInstallmentGap"].ToString(), out nInstallmentGap);
                        // The STP and SWP status also lands in the SIP status field.
                        bool.TryParse(drSTP[0]["nStatus"].ToString(), out bSIPStatus);
                    }
                    break;

                // SWP uses the SIP layout, with FIXED and CAPAPP flags and, on exchange 3, the
                // redemption limits that the unit-based SWP check reads.
                case "SWP":
                    if (intExchangeCode == 3)
                    {
                        strAvailableFrequencies =
                        string.Join("|",
                        dtSchemeDetails.AsEnumerable().Select(
                        x => x.Field<string>("AvailFreq")));
                    }
                    else
                    {
                        strAvailableFrequencies = Convert.ToString(dtSchemeDetails.Rows[0]["AvailFreq"]).Trim();
                    }

                    strSWPCutOffTime = dtSchemeDetails.Rows[0]["CutOffTime"].ToString().Trim();

                    if (dtSchemeDetails.Rows[0]["nFlag"].ToString() == "1")
                    {
                        this.bSWPAllowed = true;
                    }

                    if (!string.IsNullOrEmpty(dtSchemeDetails.Rows[0]["sSWPFixedFlag"].ToString()))
                    {
                        bSWPFixedAllowed = Convert.ToBoolean(dtSchemeDetails.Rows[0]["sSWPFixedFlag"]);
                    }

                    if (!string.IsNullOrEmpty(dtSchemeDetails.Rows[0]["sSWPCapAppFlag"].ToString()))
                    {
                        bSWPCapAppAllowed = Convert.ToBoolean(dtSchemeDetails.Rows[0]["sSWPCapAppFlag"]);
                    }
                    // Read before the frequency match, as for STP, so it is set even when no SWP
                    // row matches.
                    double.TryParse(dtSchemeDetails.Rows[0]["nPurchaseMultiplesAmountForNewInvestors"].ToString(), out dblMinPurchaseMulAmountNewInvestors);

                    string strSWPCriteria = "Frequency='" + strSWPFrequency + "'";
                    DataRow[] drSWP = dtSchemeDetails.Select(strSWPCriteria);

                    if (drSWP == null || drSWP.Length == 0)
                    {
                        break;
                    }

                    this.strSWPFrequency = drSWP[0]["Frequency"].ToString();
                    double.TryParse(drSWP[0]["MinInstallmentAmount"].ToString(), out dblSWPAmount);
                    int.TryParse(drSWP[0]["MinNoOfInstallment"].ToString(), out intSWPMinMonths);
                    this.strSWPAvailableDates = drSWP[0]["StartDate"].ToString();
                    double.TryParse(drSWP[0]["sSWPMinBalanceAmount"].ToString(), out dblSWPMinBalanceAmount);

                    // SWP start dates are also copied into the SIP dates field, while the SWP
                    // check reads strSWPAvailableDates.
                    if (drSWP[0]["StartDate"].ToString() == string.Empty)
                    {
                        this.strSIPStartingDates = Convert.ToString(DateTime.Now.Date.ToString("dd"));
                    }
                    else
                    {
                        this.strSIPStartingDates = drSWP[0]["StartDate"].ToString();
                    }

                    // On exchange 3 the redemption minimums, multiples and unit cap are loaded
                    // from the SWP row, so the unit-based SWP checks use SWP-specific limits.
                    if (intExchangeCode == 3)
                    {
                        int.TryParse(drSWP[0]["nMinimumGap"].ToString(), out nMinimumGap);
                        int.TryParse(drSWP[0]["nMaximumGap"].ToString(), out nMaximumGap);
                        int.TryParse(drSWP[0]["nInstallmentGap"].ToString(), out nInstallmentGap);
                        bool.TryParse(drSWP[0]["nStatus"].ToString(), out bSIPStatus);

                        // Parsing Fields from Redeem for Validation.
                        double.TryParse(drSWP[0]["nMinRedeemAmount"].ToString(), out dblMinRedemptionAmount);
                        double.TryParse(drSWP[0]["nRedeemMultiplesAmount"].ToString(), out dblRedemptionMulAmount);
                        double.TryParse(drSWP[0]["nMinRedeemUnits"].ToString(), out dblMinRedemptionUnits);
                        double.TryParse(drSWP[0]["nRedeemMultiplesUnits"].ToString(), out dblRedemptionMulUnits);
                        double.TryParse(drSWP[0]["nMaxRedeemUnits"].ToString(), out dblMaxRedeemUnits);
                    }
                    break;

                // Switch rules come from the first row only, with no frequency or scheme-code
                // match.
                case "Switch":
                    if (dtSchemeDetails.Rows[0]["nFlag"].ToString() == "1")
                    {
                        this.bSwitchAllowed = true;
                    }

                    if (!string.IsNullOrWhiteSpace(dtSchemeDetails.Rows[0]["bSwitchInFlag"].ToString()))
                    {
                        // Switch flags are stored as 0 or 1 and pass through an int before
                        // becoming a bool.
                        bSwitchInAllowed = Convert.ToBoolean(Convert.ToInt32(dtSchemeDetails.Rows[0]["bSwitchInFlag"].ToString()));
                    }

                    if (!string.IsNullOrWhiteSpace(dtSchemeDetails.Rows[0]["bSwitchOutFlag"].ToString()))
                    {
                        bSwitchOutAllowed = Convert.ToBoolean(Convert.ToInt32(dtSchemeDetails.Rows[0]["bSwitchOutFlag"].ToString()));
                    }
                    // The cut-off comes from sSwitchCutOffTime here, not from the CutOffTime
                    // column that the systematic types use.
                    strSwitchCutOffTime = dtSchemeDetails.Rows[0]["sSwitchCutOffTime"].ToString().Trim();
                    // Settlement days are kept untrimmed and used by the switch disclaimer.
                    strSwitchSettlementDays = dtSchemeDetails.Rows[0]["nSettlementDays"].ToString();
                    // The switch amount multiple checked in ValidateSwitch comes from this first
                    // row.
                    double.TryParse(dtSchemeDetails.Rows[0]["nPurchaseMultiplesAmountForNewInvestors"].ToString(), out dblMinPurchaseMulAmountNewInvestors);
                    break;
                default:
                    break;
            }
        }

        #endregion Public Methods

        #region Validation Methods

        /// <summary>
        /// Adds the balances of every product in the user's priority list and checks that, with the
        /// old order amount added back, they cover the new amount. With no priority rows only the
        /// old amount counts.
        /// </summary>
        private bool IsAmtAvailableForMod(string strPGReferenceNo, User objUser, string sIPOCode, double BidAmt, double PrevMargin)
        {
            bool isValid = true;

            int nProductCode = 0;
            string strPGDbConnectionString = objUser.UserInfo.PGWDBConString;
            string strOmDbConnectionString = objUser.UserInfo.OMConString;

            string sGroupId = objUser.GroupId;
            string UserName = objUser.UserId;

            clsFundAllocation objFundAllocation = new clsFundAllocation();
            DataTable dtPrioritySetting;
            double dblAvailableBalance = 0;


            // Each row of the user's priority list names a product whose balance is added below;
            // an empty list leaves the available balance at 0.
            dtPrioritySetting = objFundAllocation.PGPrioritySettings(strPGDbConnectionString, UserName, "Y", sGroupId);

            if (dtPrioritySetting.Rows.Count > 0)
            {
                double dblBalance = 0;
                for (int i = 0; i < dtPrioritySetting.Rows.Count; i++)
                {

                    nProductCode = Convert.ToInt32(dtPrioritySetting.Rows[i]["nProductCode"]);
                    // Each product's balance is read with the OM connection string and the user's
                    // manager version.
                    dblBalance = objFundAllocation.ProductBalance(
                                        strOmDbConnectionString,
                                        UserName,
                                        nProductCode,
                                        sGroupId,
                                        strPGDbConnectionString,
                                        objUser.ManagerVersion);

                    dblAvailableBalance = dblAvailableBalance + dblBalance;
                }
            }

            // For example, balances of 3000 and 2000 plus an old amount of 1000 give 6000, which
            // fails a new amount of 7000. In every other case the method returns true.
            if ((dblAvailableBalance + PrevMargin) < BidAmt)
            {
                isValid = false;
            }
            return isValid;
        }
        #endregion
    }
}
