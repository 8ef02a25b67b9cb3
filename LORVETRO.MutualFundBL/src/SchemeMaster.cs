/*
 * Holds one mutual fund scheme's master data, mostly as strings behind get/set properties, and
 * imports scheme rows from uploaded files into the database. The first ImportSchemeMaster loads a
 * comma-separated file and reads an XML format file to find column positions. For each row it
 * calls AssignValues and then ValidateSchemeDetails; for rows that pass, it calls ProcessData,
 * ProcessAMCData and CreateXML, then runs stp_MFImportSchemeDetails and counts the outcome. Only
 * AssignValues receives the DataRow, so the row's data reaches the later steps through this
 * instance's state, and one instance should not run two imports at once. The second
 * ImportSchemeMaster hands the work to ProcessSchemeMasterImport and turns the returned error
 * table into an upload log entry.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;
using System.Web.Caching;
using System.Security.Cryptography;
using System.Data.SqlClient;
using LORVETRO.Constants;
using LORVETRO.TradingBL;

namespace LORVETRO.MutualFundBL
{
    public partial class SchemeMaster
    {
        private Database dbMF;

        /// <summary>
        /// Set by the string constructor and left empty by the parameterless one. The first
        /// ImportSchemeMaster takes its connection string as an argument instead of reading this
        /// field.
        /// </summary>
        private string strConnectionString = string.Empty;
        /// <summary>
        /// Backing field for SchemeCode, which upper-cases values when they are set through the
        /// property.
        /// </summary>
        private string strSchemeCode;
        private string strRTASchemeCode;
        private string strSchemeName;
        private string strAMCCode;
        private string strPlanCode;
        private string strOptionCode;
        private string strSubOptionCode;
        private string strDeleteFlag;
        private string strCreationDateTime;
        /// <summary>
        /// Starts as an empty string, not null. AMCSchemeCode upper-cases values on assignment, and
        /// ImportSchemeMaster reads this field directly for each row's log heading.
        /// </summary>
        private string strAMCSchemeCode = string.Empty;
        private string strAMCName;
        private string strPlanName;
        private string strOptionName;
        private string strSubOptionName;
        private string strNAV;
        private string strNAVDate;
        private string strRTACode;
        private bool bTransferInFlag;
        private bool bNFO;
        private bool bTaxSaving;
        private string strBSEUniqueNo;
        private string strNSETokenNo;
        private bool bTransferInFlagAMC;
        /// <summary>
        /// Read and written only through the TPILUpdate property, which does not share its name.
        /// </summary>
        private bool bUpdateEnable;
        private string strAMFISchemeCode;

        private string strHoldingMode;
        private string strExpenses;
        private string strRemark;
        private string strLockInPeriod;
        private string strBusinessDay;
        private string strISIN;
        private string strExchangeName;
        private string strTransactionMode;
        private string strTransferInFlag;
        private string strNFO;
        private string strTaxSaving;
        private string strSwitchIn;
        private string strSwitchOut;
        private string strNRI;
        private string strSchemeURL;
        /// <summary>
        /// Holds the literal "Select" until ColorCode is assigned, so a new instance never returns
        /// null here.
        /// </summary>
        private string strColorCode = "Select";
        private string strRatingAgency;
        private string strRating;
        private string strFMPMaturityDate;

        private string strPurchaseCutOffTime;
        private string strMinPurchaseAmountForNewInvestors;
        private string strPurchaseMultiplesAmountForNewInvestors;
        private string strAddInInvestmentAmountForExistingInvestors;
        private string strAdditionAllInvestmentMultiplesForExistingInvestors;
        private string strMaxPurchaseAmount;
        private string strRedeemCutOffTime;
        private string strMinRedeemAmount;
        private string strRedeemMultiplesAmount;
        private string strMinBalanceAmount;
        private string strMinRedeemUnits;
        private string strRedeemMultiplesUnits;
        private string strMinBalanceUnits;
        private string strMaxRedeemAmount;
        private string strMaxRedeemUnits;
        private string strMinRedSettlementDays;
        private string strPurchaseAllowed;
        private string strRedeemAllowed;
        private string strSIPAllowed;
        private string strSWPAllowed;
        private string strSTPAllowed;
        private string strSwitchAllowed;
        private string strEntryLoad;
        private string strEntryLoadInstruction;
        private string strExitLoad;
        private string strExitLoadInstruction;
        private string strDividendDeclareDate;
        private string strDividendPolicy;
        private string strDivReInvestFlag;
        private string strLaunchDate;
        private string strLaunchTime;
        private string strEndDate;
        private string strEndTime;
        /// <summary>
        /// Starts empty rather than null, unlike most neighbouring string fields.
        /// </summary>
        private string strTermsCondition = string.Empty;
        private string strFundManagername;
        private string strBenchMarkIndex;
        private string strAssetAllocationDetails;
        private string strSchemeBankName;
        private string strSchemeBankAccountNo;
        private string strBankTransferInFavourOf;
        private string strSchemeBankBranch;
        private string strUnitFaceValue;
        /// <summary>
        /// Starts empty rather than null; no property in this part of the class sets it.
        /// </summary>
        private string strSwitchStartingDate = string.Empty;
        private string strNFOExecDate;
        private string strNFOExecTime;
        private bool bNRI;
        private string strSIPFreq;
        private string strSIPMonthlyStartingDate;
        private string strSIPQuarterlyStartingDate;
        private string strSIPWeeklyStartingDate;
        private string strSIPFortnightlyStartingDate;
        private string strSIPMinAmt;
        private string strSIPMinDues;
        private string strSIPMinEliAmt;
        private string strSWPFreq;
        private string strSWPMonthlyStartingDate;
        private string strSWPQuarterlyStartingDate;
        private string strSWPWeeklyStartingDate;
        private string strSWPFortnightlyStartingDate;
        private string strSWPFixAppAllowed;
        private string strSWPCapAppAllowed;
        private string strSWPAmt;
        private string strSWPMinInstall;
        private string strSWPMinBalAmt;
        private string strSTPFreq;
        private string strSTPMonthlyStartingDate;
        private string strSTPQuarterlyStartingDate;
        private string strSTPWeeklyStartingDate;
        private string strSTPFortnightlyStartingDate;
        private string strSTPMonthlyMinAmt;
        private string strSTPQuarterlyMinAmt;
        private string strSTPWeeklyMinAmt;
        private string strSTPFortnightlyMinAmt;
        private string strSTPMonthlyMinPeriod;
        private string strSTPQuarterlyMinPeriod;
        private string strSTPWeeklyMinPeriod;
        private string strSTPFortnightlyMinPeriod;
        private string strSTPOutFixAppAllowed;
        private string strSTPOutCapAppAllowed;
        private string strSTPInAllowed;
        private string strSTPMinBalAmt;
        private bool bSwitchIn;
        private bool bSwitchOut;
        private string strSwitchCutoffTime;
        private string strMinSwitchSettlementDays;
        /// <summary>
        /// SIP frequency settings. This field, the SWP list and the STP list all start null, and
        /// their properties return the stored list itself, not a copy.
        /// </summary>
        private List<MFManager.SchemeFrequencyTemplate> lstSIPFrequenciesDetails;
        private List<MFManager.SchemeFrequencyTemplate> lstSWPFrequenciesDetails;
        private List<MFManager.SchemeFrequencyTemplate> lstSTPFrequenciesDetails;
        /// <summary>
        /// Holds row error text across calls; it has no access modifier, so it is private.
        /// ImportSchemeMaster creates it when it is null. It is replaced only on the column-count
        /// failure and the -200 result, so in other cases earlier text stays in it from row to row.
        /// </summary>
        StringBuilder sbRowDetails;

        /// <summary>
        /// Only stores the connection string; no database object is created or opened here.
        /// </summary>
        public SchemeMaster(string strConnString)
        {
            strConnectionString = strConnString;
        }
        /// <summary>
        /// Leaves strConnectionString as the empty string it was initialised with.
        /// </summary>
        public SchemeMaster() { }

        public string SchemeCode
        {
            get
            {
                return strSchemeCode;
            }
            set
            {
                // ToUpper uses the current culture, so "ab12" is stored as "AB12". Assigning null
                // throws NullReferenceException because ToUpper is called on the value.
                strSchemeCode = value.ToUpper();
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

        public string PlanCode
        {
            get
            {
                return strPlanCode;
            }
            set
            {
                strPlanCode = value;
            }
        }

        public string ColorCode
        {
            get
            {
                // Returns "Select" until a value is assigned, because of the field initialiser.
                return strColorCode;
            }
            set
            {
                strColorCode = value;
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

        public string SubOptionCode
        {
            get
            {
                return strSubOptionCode;
            }
            set
            {
                strSubOptionCode = value;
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
                // Upper-cased like SchemeCode, so "x9y" reads back as "X9Y". A null value throws
                // NullReferenceException.
                strAMCSchemeCode = value.ToUpper();
            }
        }

        public string RTASchemeCode
        {
            get
            {
                return strRTASchemeCode;
            }
            set
            {
                strRTASchemeCode = value;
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

        public string PlanName
        {
            get
            {
                return strPlanName;
            }
            set
            {
                strPlanName = value;
            }
        }

        public string OptionName
        {
            get
            {
                return strOptionName;
            }
            set
            {
                strOptionName = value;
            }
        }

        public string SubOptionName
        {
            get
            {
                return strSubOptionName;
            }
            set
            {
                strSubOptionName = value;
            }
        }

        public string NAV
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
      
        public string NAVDate
        {
            get
            {
                return strNAVDate;
            }
            set
            {
                strNAVDate = value;
            }
        }

        /// <summary>
        /// Maps onto bUpdateEnable; no field carries the TPIL name.
        /// </summary>
        public bool TPILUpdate
        {
            get
            {
                return bUpdateEnable;
            }
            set
            {
                bUpdateEnable = value;
            }
        }
        public string PurchaseCutOffTime
        {
            get
            {
                return strPurchaseCutOffTime;
            }
            set
            {
                strPurchaseCutOffTime = value;
            }
        }

        public string MinPurchaseAmountNewInvestors
        {
            get
            {
                return strMinPurchaseAmountForNewInvestors;
            }
            set
            {
                strMinPurchaseAmountForNewInvestors = value;
            }
        }

        public string MinPurchaseMulAmountNewInvestors
        {
            get
            {
                return strPurchaseMultiplesAmountForNewInvestors;
            }
            set
            {
                strPurchaseMultiplesAmountForNewInvestors = value;
            }
        }

        /// <summary>
        /// Backed by strAddInInvestmentAmountForExistingInvestors, whose name differs from the
        /// property's.
        /// </summary>
        public string MinPurchaseAmountExistingInvestors
        {
            get
            {
                return strAddInInvestmentAmountForExistingInvestors;
            }
            set
            {
                strAddInInvestmentAmountForExistingInvestors = value;
            }
        }

        /// <summary>
        /// Backed by strAdditionAllInvestmentMultiplesForExistingInvestors.
        /// </summary>
        public string MinPurchaseMulAmountExistingInvestors
        {
            get
            {
                return strAdditionAllInvestmentMultiplesForExistingInvestors;
            }
            set
            {
                strAdditionAllInvestmentMultiplesForExistingInvestors = value;
            }
        }

        public string RedeemCutOffTime
        {
            get
            {
                return strRedeemCutOffTime;
            }
            set
            {
                strRedeemCutOffTime = value;
            }
        }

        public string MinRedemptionAmount
        {
            get
            {
                return strMinRedeemAmount;
            }
            set
            {
                strMinRedeemAmount = value;
            }
        }

        public string RedemptionMulAmount
        {
            get
            {
                return strRedeemMultiplesAmount;
            }
            set
            {
                strRedeemMultiplesAmount = value;
            }
        }

        public string MinRedemptionUnits
        {
            get
            {
                return strMinRedeemUnits;
            }
            set
            {
                strMinRedeemUnits = value;
            }
        }

        public string RedemptionMulUnits
        {
            get
            {
                return strRedeemMultiplesUnits;
            }
            set
            {
                strRedeemMultiplesUnits = value;
            }
        }

        public string MinBalanceUnits
        {
            get
            {
                return strMinBalanceUnits;
            }
            set
            {
                strMinBalanceUnits = value;
            }
        }

        public string MinBalanceAmount
        {
            get
            {
                return strMinBalanceAmount;
            }
            set
            {
                strMinBalanceAmount = value;
            }
        }
        public string PurchaseFlag
        {
            get
            {
                return strPurchaseAllowed;
            }
            set
            {
                strPurchaseAllowed = value;
            }
        }
        public string RedeemFlag
        {
            get
            {
                return strRedeemAllowed;
            }
            set
            {
                strRedeemAllowed = value;
            }
        }
        public string SIPFlag
        {
            get
            {
                return strSIPAllowed;
            }
            set
            {
                strSIPAllowed = value;
            }
        }

        public string SWPFlag
        {
            get
            {
                return strSWPAllowed;
            }
            set
            {
                strSWPAllowed = value;
            }
        }
        public string STPFlag
        {
            get
            {
                return strSTPAllowed;
            }
            set
            {
                strSTPAllowed = value;
            }
        }
        public string SwitchFlag
        {
            get
            {
                return strSwitchAllowed;
            }
            set
            {
                strSwitchAllowed = value;
            }
        }
        /// <summary>
        /// Status reads and writes strDeleteFlag.
        /// </summary>
        public string Status
        {
            get
            {
                return strDeleteFlag;
            }
            set
            {
                strDeleteFlag = value;
            }
        }
        public string StartDate
        {
            get
            {
                return strLaunchDate;
            }
            set
            {
                // An empty string is replaced by the fixed text "01/01/1980", so assigning "" and
                // then reading StartDate returns "01/01/1980". Whitespace is stored unchanged. A
                // null value throws NullReferenceException when .Length is read.
                if (value.Length == 0)
                {
                    strLaunchDate = "01/01/1980";
                    return;
                }
                strLaunchDate = value;
            }
        }
        public string EndDate
        {
            get
            {
                return strEndDate;
            }
            set
            {
                // Uses the same empty-to-"01/01/1980" substitution as StartDate, applied to
                // strEndDate; null throws.
                if (value.Length == 0)
                {
                    strEndDate = "01/01/1980";
                    return;
                }
                strEndDate = value;
            }
        }
        public string UnitFaceValue
        {
            get
            {
                return strUnitFaceValue;
            }
            set
            {
                // Empty input becomes "0", so setting "" and reading back gives "0". Any other
                // text is stored as given, and null throws NullReferenceException.
                if (value.Length == 0)
                {
                    strUnitFaceValue = "0";
                    return;
                }
                strUnitFaceValue = value;
            }
        }
        public string FundManager
        {
            get
            {
                return strFundManagername;
            }
            set
            {
                strFundManagername = value;
            }
        }
        public string BenchMarkIndex
        {
            get
            {
                return strBenchMarkIndex;
            }
            set
            {
                strBenchMarkIndex = value;
            }
        }
        public string AssetAllocDetails
        {
            get
            {
                return strAssetAllocationDetails;
            }
            set
            {
                strAssetAllocationDetails = value;
            }
        }
        public string SchemeBankName
        {
            get
            {
                return strSchemeBankName;
            }
            set
            {
                strSchemeBankName = value;
            }
        }
        public string SchemeBankBranch
        {
            get
            {
                return strSchemeBankBranch;
            }
            set
            {
                strSchemeBankBranch = value;
            }
        }
        public string SchemeBankAccountNo
        {
            get
            {
                return strSchemeBankAccountNo;
            }
            set
            {
                strSchemeBankAccountNo = value;
            }
        }

        public string BankTranferInFavourOf
        {
            get
            {
                return strBankTransferInFavourOf;
            }
            set
            {
                strBankTransferInFavourOf = value;
            }
        }
        public string EntryLoad
        {
            get
            {
                return strEntryLoad;
            }
            set
            {
                strEntryLoad = value;
            }
        }
        public string EntryLoadInstruction
        {
            get
            {
                return strEntryLoadInstruction;
            }
            set
            {
                strEntryLoadInstruction = value;
            }
        }
        public string ExitLoad
        {
            get
            {
                return strExitLoad;
            }
            set
            {
                strExitLoad = value;
            }
        }
        public string ExitLoadInstruction
        {
            get
            {
                return strExitLoadInstruction;
            }
            set
            {
                strExitLoadInstruction = value;
            }
        }
        public string DividendPolicy
        {
            get
            {
                return strDividendPolicy;
            }
            set
            {
                strDividendPolicy = value;
            }
        }

        public string DividendDeclareDate
        {
            get
            {
                return strDividendDeclareDate;
            }
            set
            {
                strDividendDeclareDate = value;
            }
        }

        public string SIPFrequency
        {
            get
            {
                return strSIPFreq;
            }
            set
            {
                strSIPFreq = value;
            }
        }
        public string SIPMinAmount
        {
            get
            {
                return strSIPMinAmt;
            }
            set
            {
                strSIPMinAmt = value;
            }
        }
        public string SIPMinEligibleAmount
        {
            get
            {
                return strSIPMinEliAmt;
            }
            set
            {
                strSIPMinEliAmt = value;
            }
        }
        public string SIPMinDues
        {
            get
            {
                return strSIPMinDues;
            }
            set
            {
                strSIPMinDues = value;
            }
        }      

        public string STPOutFixedFlag
        {
            get
            {
                return strSTPOutFixAppAllowed;
            }
            set
            {
                strSTPOutFixAppAllowed = value;
            }
        }
        public string STPOutCapAppFlag
        {
            get
            {
                return strSTPOutCapAppAllowed;
            }
            set
            {
                strSTPOutCapAppAllowed = value;
            }
        }
        public string STPInFlag
        {
            get
            {
                return strSTPInAllowed;
            }
            set
            {
                strSTPInAllowed = value;
            }
        }
        public string STPFrequency
        {
            get
            {
                return strSTPFreq;
            }
            set
            {
                strSTPFreq = value;
            }
        }
        public string STPMinBalanceAmount
        {
            get
            {
                return strSTPMinBalAmt;
            }
            set
            {
                strSTPMinBalAmt = value;
            }
        }
        public string SWPFixedFlag
        {
            get
            {
                return strSWPFixAppAllowed;
            }
            set
            {
                strSWPFixAppAllowed = value;
            }
        }
        public string SWPCapAppFlag
        {
            get
            {
                return strSWPCapAppAllowed;
            }
            set
            {
                strSWPCapAppAllowed = value;
            }
        }

        public string SWPFrequency
        {
            get
            {
                return strSWPFreq;
            }
            set
            {
                strSWPFreq = value;
            }
        }
        public string SWPMinBalanceAmount
        {
            get
            {
                return strSWPMinBalAmt;
            }
            set
            {
                strSWPMinBalAmt = value;
            }
        }
        public string SWPAmount
        {
            get
            {
                return strSWPAmt;
            }
            set
            {
                strSWPAmt = value;
            }
        }
        /// <summary>
        /// Backed by strSWPMinInstall, whose name differs from the property's.
        /// </summary>
        public string SWPMinMonths
        {
            get
            {
                return strSWPMinInstall;
            }
            set
            {
                strSWPMinInstall = value;
            }
        }      
        public string HoldingMode
        {
            get
            {
                return strHoldingMode;
            }
            set
            {
                strHoldingMode = value;
            }
        }
        public string BusinessDay
        {
            get
            {
                return strBusinessDay;
            }
            set
            {
                strBusinessDay = value;
            }
        }
        public string Expenses
        {
            get
            {
                return strExpenses;
            }
            set
            {
                strExpenses = value;
            }
        }
       
        public string Remark
        {
            get
            {
                return strRemark;
            }
            set
            {
                strRemark = value;
            }
        }

        public string LockInPeriod
        {
            get
            {
                return strLockInPeriod;
            }
            set
            {
                strLockInPeriod = value;
            }
        }

        /// <summary>
        /// The getter returns the assigned list instance, so changes a caller makes to it are seen
        /// by this object.
        /// </summary>
        public List<MFManager.SchemeFrequencyTemplate> SIPFrequenciesDetails
        {
            get
            {
                return lstSIPFrequenciesDetails;
            }
            set
            {
                lstSIPFrequenciesDetails = value;
            }
        }
        public List<MFManager.SchemeFrequencyTemplate> SWPFrequenciesDetails
        {
            get
            {
                return lstSWPFrequenciesDetails;
            }
            set
            {
                lstSWPFrequenciesDetails = value;
            }
        }
        public List<MFManager.SchemeFrequencyTemplate> STPFrequenciesDetails
        {
            get
            {
                return lstSTPFrequenciesDetails;
            }
            set
            {
                lstSTPFrequenciesDetails = value;
            }
        }
        public string ISIN
        {
            get
            {
                return strISIN;
            }
            set
            {
                strISIN = value;
            }
        }
        public string ExchangeName
        {
            get
            {
                return strExchangeName;
            }
            set
            {
                strExchangeName = value;
            }
        }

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
        public string MaxPurchaseAmount
        {
            get
            {
                return strMaxPurchaseAmount;
            }
            set
            {
                strMaxPurchaseAmount = value;
            }
        }
        public string MaxRedeemUnits
        {
            get
            {
                return strMaxRedeemUnits;
            }
            set
            {
                strMaxRedeemUnits = value;
            }
        }
        public string MaxRedeemAmount
        {
            get
            {
                return strMaxRedeemAmount;
            }
            set
            {
                strMaxRedeemAmount = value;
            }
        }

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
        public bool TransferInFlag
        {
            get
            {
                return bTransferInFlag;
            }
            set
            {
                bTransferInFlag = value;
            }
        }
        public bool NFO
        {
            get
            {
                return bNFO;
            }
            set
            {
                bNFO = value;
            }
        }
        public bool TaxSaving
        {
            get
            {
                return bTaxSaving;
            }
            set
            {
                bTaxSaving = value;
            }
        }

        public string BSEUniqueNo
        {
            get
            {
                return strBSEUniqueNo;
            }
            set
            {
                strBSEUniqueNo = value;
            }
        }

        public string NSETokenNo
        {
            get
            {
                return strNSETokenNo;
            }
            set
            {
                strNSETokenNo = value;
            }
        }
        public string SchemeURL
        {
            get
            {
                return strSchemeURL;
            }
            set
            {
                strSchemeURL = value;
            }
        }
        public string NFOExecutionDate
        {
            get
            {
                return strNFOExecDate;
            }
            set
            {
                // Gets the same empty-to-"01/01/1980" substitution as StartDate and EndDate; null
                // throws.
                if (value.Length == 0)
                {
                    strNFOExecDate = "01/01/1980";
                    return;
                }
                strNFOExecDate = value;
            }
        }
        public string MinRedSettlementDays
        {
            get
            {
                return strMinRedSettlementDays;
            }
            set
            {
                strMinRedSettlementDays = value;
            }
        }
        public bool SwitchIn
        {
            get
            {
                return bSwitchIn;
            }
            set
            {
                bSwitchIn = value;
            }
        }
        public bool SwitchOut
        {
            get
            {
                return bSwitchOut;
            }
            set
            {
                bSwitchOut = value;
            }
        }
        public string SwitchCutoffTime
        {
            get
            {
                return strSwitchCutoffTime;
            }
            set
            {
                strSwitchCutoffTime = value;
            }
        }
        public string MinSwitchSettlementDays
        {
            get
            {
                return strMinSwitchSettlementDays;
            }
            set
            {
                strMinSwitchSettlementDays = value;
            }
        }
        public string RatingAgency
        {
            get
            {
                return strRatingAgency;
            }
            set
            {
                strRatingAgency = value;
            }
        }
        public string Rating
        {
            get
            {
                return strRating;
            }
            set
            {
                strRating = value;
            }
        }
        public string FMPMaturityDate
        {
            get
            {
                return strFMPMaturityDate;
            }
            set
            {
                // Empty input is stored as "01/01/1980", as with the other date setters in this
                // class.
                if (value.Length == 0)
                {
                    strFMPMaturityDate = "01/01/1980";
                    return;
                }
                strFMPMaturityDate = value;
            }
        }
        public bool NRI
        {
            get
            {
                return bNRI;
            }
            set
            {
                bNRI = value;
            }
        }
        /// <summary>
        /// Independent of TransferInFlag; the two bool properties have separate backing fields.
        /// </summary>
        public bool TransferInFlagAMC { 
            get
            {
                return bTransferInFlagAMC;
            }
            set
            {
                bTransferInFlagAMC = value;
            }
        }
        /// <summary>
        /// An auto-property with compiler-generated storage, unlike the other properties here. It
        /// starts null.
        /// </summary>
        public string SchemeBankIFSCCode
        {
            get;
            set;
        }
        /// <summary>
        /// Imports the scheme rows of a comma-separated file and logs problems to the upload log
        /// named by strTimeStamp. The result is the response object from the CSV load, with totals
        /// added. TotalRecords counts rows attempted, SucessRecords counts rows for which the
        /// procedure returned 0, and FailedRecords counts rows that failed validation or returned
        /// any other value. ResponseStatus ends false unless every attempted row succeeded.
        /// </summary>
        public GenericResponse ImportSchemeMaster(string strAMCCode, string strFilePath, string strSheetName, string strFormatFilePath,
            string strTimeStamp, string strMFConnectionString, string strXPlazaGroupId)
        {
            // This object is replaced by the CSV load's response on the next statement, and that
            // response is the one returned.
            GenericResponse objResponse = new GenericResponse();
            string strAMFIAMCCode = string.Empty;
            int uploadCounter = 0;
            int iSchemeImport = 0;
            int iNumberOfFailures = 0;
            int iRecordCount = 0;

            // Splits on commas. Its first table holds the data rows, and the row loop checks that
            // table's column count against 98.
            objResponse = MFCommonMethods.LoadCsvFile(strFilePath, ',');
            // Rows are processed only when the load succeeded and returned at least one row. In
            // every other case the else branch reports message MF128.
            if (objResponse.ResponseStatus && objResponse.ResponseDataset != null && objResponse.ResponseDataset.Tables.Count > 0 && objResponse.ResponseDataset.Tables[0].Rows.Count > 0)
            {
                // The AMC index is passed with the format table to GetColumnIndexes, so column
                // positions depend on which AMC is being imported.
                int iAMCIndex = GetAMCIndex(strAMCCode);

                DataSet ds = new DataSet();
                // ReadXml throws if the format file is missing or malformed, and this method does
                // not catch that exception.
                ds.ReadXml(strFormatFilePath);
                // If the format file gives no rows or no column indexes, no row is processed.
                // iRecordCount then stays 0, and the status from the CSV load is returned
                // unchanged.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {

                    Hashtable htCoumnIndex = GetColumnIndexes(ds.Tables[0], iAMCIndex);

                    // The literal "DEFAULT" skips the lookup, which leaves strAMFIAMCCode empty
                    // for validation and for ProcessAMCData.
                    if (strAMCCode != "DEFAULT")
                    {
                        strAMFIAMCCode = MFCommonMethods.GetAMCAMCCode(strAMCCode, strMFConnectionString);
                    }
                    if (htCoumnIndex != null && htCoumnIndex.Count > 0)
                    {
                        StringBuilder sbHeader = new StringBuilder();
                        // Builds an HH:mm:ss prefix from three separate DateTime.Now reads. The
                        // header goes to the log once, before any row, whether or not a row later
                        // fails.
                        sbHeader.Append(System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") + ":" + System.DateTime.Now.Second.ToString("00") + " : ");
                        sbHeader.Append("IMPORT FAILED FOR - IMPORT SCHEME ");

                        ErrorLog.WriteUploadFileLog(strTimeStamp, sbHeader.ToString());
                        // Tables 0, 1, 2 and 6 of this response feed the AMC, plan, option and
                        // sub-option lists. If the load reports failure, all four lists stay null
                        // and are passed to ValidateSchemeDetails as null.
                        GenericResponse objLoadResponse = MFManager.GetMastersList(strMFConnectionString, strXPlazaGroupId, 1);
                        List<string> lstAmcMaster = null;
                        List<string> lstPlanMaster = null;
                        List<string> lstOptionMaster = null;
                        List<string> lstSubOptionMaster = null;

                        if (objLoadResponse.ResponseStatus)
                        {
                            lstAmcMaster = GetAMCMaster(objLoadResponse.ResponseDataset.Tables[0]);
                            lstPlanMaster = GetPlanMaster(objLoadResponse.ResponseDataset.Tables[1]);
                            lstOptionMaster = GetOptionMaster(objLoadResponse.ResponseDataset.Tables[2]);
                            lstSubOptionMaster = GetSubOptionMaster(objLoadResponse.ResponseDataset.Tables[6]);
                        }

                        foreach (DataRow dr in objResponse.ResponseDataset.Tables[0].Rows)
                        {
                            // The column count belongs to the table, so this test gives the same
                            // answer on every row. When it is not 98, the loop stops on the first
                            // row before the counter moves. TotalRecords is then 0 and
                            // ResponseStatus is false.
                            if( objResponse.ResponseDataset.Tables[0].Columns.Count != 98)
                            {
                                sbRowDetails = new StringBuilder();
                                sbRowDetails.Append("\r\n - Please select a valid file to import");
                                ErrorLog.WriteUploadFileLog(strTimeStamp, sbRowDetails.ToString());
                                objResponse.ResponseStatus = false;
                                break;
                            }
                            // Counted before validation, so rows that fail validation still count
                            // toward TotalRecords.
                            iRecordCount = iRecordCount + 1;

                            AssignValues(dr, htCoumnIndex);
                            
                            // The label uses iRecordCount + 1 after the increment, so the first
                            // data row is logged as Row 2 and the fifth as Row 6. strAMCSchemeCode
                            // is read after AssignValues has run for this row.
                            string strDetails = "\r\n====== For Row " + (iRecordCount + 1) + " and Scheme Code : " + strAMCSchemeCode + " ========";
                            // Creates the builder only when none exists yet; an existing one is
                            // kept with its current content.
                            if (sbRowDetails == null)
                                sbRowDetails = new StringBuilder();
                            // Validation receives the AMFI AMC code, the AMC code and the master
                            // lists. When it fails, the row heading and the current content of
                            // sbRowDetails are written to the log.
                            if (ValidateSchemeDetails(strAMFIAMCCode, strAMCCode, lstAmcMaster, lstPlanMaster, lstOptionMaster, lstSubOptionMaster))
                            {
                                // For a valid row these three calls run in this order. CreateXML's
                                // returned string then becomes the only argument to the stored
                                // procedure.
                                ProcessData();
                                ProcessAMCData(strAMCCode, strAMFIAMCCode);
                                // This local hides the strSchemeCode field for the rest of the
                                // block. It holds CreateXML's result, not the SchemeCode property
                                // value.
                                string strSchemeCode = CreateXML();
                                // A Database is created for each row. The scalar result is cast to
                                // int, so a null result throws NullReferenceException and a DBNull
                                // or non-integer result throws InvalidCastException, which ends
                                // the import.
                                iSchemeImport = (int)DatabaseFactory.CreateDatabase(strMFConnectionString, true).ExecuteScalar("stp_MFImportSchemeDetails", strSchemeCode);
                                // 0 means the row was imported and -200 is the TPIL case. Any
                                // other value counts as a failure and writes no log entry.
                                if (iSchemeImport == 0)
                                {
                                    uploadCounter = uploadCounter + 1;
                                }
                                else if (iSchemeImport == -200)
                                {
                                    iNumberOfFailures = iNumberOfFailures + 1;
                                    // Replaces sbRowDetails so that only the TPIL message is
                                    // logged for this row.
                                    sbRowDetails = new StringBuilder();
                                    sbRowDetails.Append("\r\n - New Scheme can not be added in case of TPIL");
                                    ErrorLog.WriteUploadFileLog(strTimeStamp, strDetails + sbRowDetails.ToString());
                                }
                                else
                                {
                                    iNumberOfFailures = iNumberOfFailures + 1;
                                }
                            }
                            else
                            {
                                ErrorLog.WriteUploadFileLog(strTimeStamp, strDetails + sbRowDetails.ToString());
                                iNumberOfFailures = iNumberOfFailures + 1;
                            }
                        }
                    }
                }
            }
            else
            {
                // Reached when the CSV load failed or returned no rows. MF128's text is both added
                // to the response and written to the log.
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add(LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF128"));
                ErrorLog.WriteUploadFileLog(strTimeStamp, "\r\n - " + LORVETRO.GenericBL.MsgManager.GetMsgCodeValue("MF128"));
            }
            // Any gap between successes and attempted rows marks the whole import as failed. For
            // example, 10 rows with 9 returning 0 give status false, TotalRecords 10,
            // SucessRecords 9 and FailedRecords 1.
            if (uploadCounter != iRecordCount)
            {
                objResponse.ResponseStatus = false;
            }
            objResponse.TotalRecords = iRecordCount;
            objResponse.SucessRecords = uploadCounter;
            objResponse.FailedRecords = iNumberOfFailures;
            return objResponse;
        }

        /// <summary>
        /// Hands parsing and import to ProcessSchemeMasterImport, with an empty third argument and
        /// the connection string from GenericConfigManager.MF_CONN_STRING. It writes to the log
        /// named by strErrorLogFileName only when the returned status is false, and returns that
        /// response unchanged.
        /// </summary>
        public GenericResponse ImportSchemeMaster(string strFileType, string strFilePath, string strErrorLogFileName,
            DataSet dsUploadColumns, string strMFConnectionString)
        {
            GenericResponse objGenericResponse = ProcessSchemeMasterImport(strFileType, strFilePath, "", dsUploadColumns, GenericConfigManager.MF_CONN_STRING);
            StringBuilder sbHeader = new StringBuilder();
            // Uses the same HH:mm:ss header format as the other overload, built here on every
            // call; it is written only on failure.
            sbHeader.Append(System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") + ":" + System.DateTime.Now.Second.ToString("00") + " : ");
            sbHeader.Append("IMPORT FAILED FOR - IMPORT SCHEME ");
            if (!objGenericResponse.ResponseStatus)
            {
                // A non-empty ResponseString is appended straight after the header text, with no
                // separator.
                if (!string.IsNullOrEmpty(objGenericResponse.ResponseString))
                {
                    sbHeader.Append(objGenericResponse.ResponseString);
                }
                DataSet dsResponse = objGenericResponse.ResponseDataset;
                // Per-scheme errors come from the second table, which must have AMC_Scheme_Code
                // and sErrorDesc columns. A missing column throws ArgumentException when it is
                // indexed by name.
                if (dsResponse != null && dsResponse.Tables.Count > 1)
                {
                    if (dsResponse.Tables[1].Rows.Count > 0)
                    {
                        for (int i = 0; i < dsResponse.Tables[1].Rows.Count; i++)
                        {
                            // Each error row adds a heading line with its AMC scheme code,
                            // followed by a line with its description.
                            sbHeader.Append("\r\n====== FOR AMC Scheme Code : " + dsResponse.Tables[1].Rows[i]["AMC_Scheme_Code"].ToString() + " ========");
                            sbHeader.Append("\r\n" + dsResponse.Tables[1].Rows[i]["sErrorDesc"].ToString());
                        }
                    }
                }
                // Written even when there is no ResponseString and no error table; the entry then
                // holds only the header.
                ErrorLog.WriteUploadFileLog(strErrorLogFileName, sbHeader.ToString());
            }
            return objGenericResponse;
        }

        /// <summary>
        /// Reads lines from the stream and joins them, with no separator, until the text ends with
        /// "&lt;/row&gt;" or the stream ends. Each extra line adds one level of recursion, so a
        /// record that spans many lines uses stack in proportion to its line count.
        /// </summary>
        private static string ReadStream(string strData, StreamReader srData)
        {
            string xmlString = strData;
            // "<row>a</row>" is returned at once without reading. "<row>a" followed by the lines
            // "b" and "</row>" returns "<row>ab</row>". A null strData throws
            // NullReferenceException.
            if (!strData.EndsWith("</row>"))
            {
                // When ReadLine returns null, the recursion stops and the text gathered so far is
                // returned, even if it lacks the closing tag.
                string data = srData.ReadLine();
                if (data != null)
                    xmlString = ReadStream(strData + data, srData);
            }
            return xmlString;
        }
      
    }
    
}
