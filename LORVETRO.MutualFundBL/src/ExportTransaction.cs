/*
 * Holds one transaction record as a set of plain, settable values; the class does no validation,
 * formatting, parsing or I/O of its own. Most members in the Properties region are wrapped around
 * private string fields declared at the end of the class, and those fields start as string.Empty,
 * so an untouched value reads as an empty string. The auto-properties after the region start as
 * null instead. Several values exist in two forms kept in separate storage that is never
 * synchronised, such as Units and sUnits or REGDate and REGDate1. No member reads another, so
 * properties can be set in any order.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.ServiceModel.Security;
using System.Configuration.Assemblies;
using System.Security.Cryptography.X509Certificates;

namespace LORVETRO.MutualFundBL
{
	/// <summary>
	/// There is no constructor, so a new instance takes every value from the field initialisers:
	/// empty strings for the backing fields, "N" for the insurance flag, 0 for the two doubles,
	/// false for the two bools, null for the string auto-properties and default(DateTime) for
	/// REGDate1. Copying one record into another means assigning each property, because the class
	/// provides no clone or copy helper.
	/// </summary>
	public class ExportTransaction
	{
		/// <summary>
		/// This is the numeric form of the units value behind Units. It starts at 0.0 and is held
		/// apart from strUnits, so setting one leaves the other unchanged.
		/// </summary>
		private double dblUnits;
		/// <summary>
		/// This is the numeric form of the amount behind Amount. It starts at 0.0, and strAmount
		/// keeps the text form independently.
		/// </summary>
		private double dblAmount;
		/// <summary>
		/// Starts false. Nothing here derives it from NRI_SF, the tax status strings or the NRI
		/// address auto-properties, so the caller must keep these consistent.
		/// </summary>
		private bool bNRIClient;

		#region Properties
		/// <summary>
		/// Like every wrapped property below, the setter stores the value as given, including null,
		/// which replaces the empty-string default. Consumers that rely on reading "" for unset
		/// values must not assign null.
		/// </summary>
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

		public string AlternateAddress1
		{
			get
			{
				return strAlternateAddress1;
			}
			set
			{
				strAlternateAddress1 = value;
			}
		}

		public string AlternateAddress2
		{
			get
			{
				return strAlternateAddress2;
			}
			set
			{
				strAlternateAddress2 = value;
			}
		}

		public string AlternateAddress3
		{
			get
			{
				return strAlternateAddress3;
			}
			set
			{
				strAlternateAddress3 = value;
			}
		}

		public string AlternateCity
		{
			get
			{
				return strAlternateCity;
			}
			set
			{
				strAlternateCity = value;
			}
		}

		public string AlternateState
		{
			get
			{
				return strAlternateState;
			}
			set
			{
				strAlternateState = value;
			}
		}

		public string AlternateCountry
		{
			get
			{
				return strAlternateCountry;
			}
			set
			{
				strAlternateCountry = value;
			}
		}

		public string AlternatePincode
		{
			get
			{
				return strAlternatePincode;
			}
			set
			{
				strAlternatePincode = value;
			}
		}

		/// <summary>
		/// Exposes bNRIClient, the only bool in the wrapped region.
		/// </summary>
		public bool NRIClient
		{
			get
			{
				return bNRIClient;
			}
			set
			{
				bNRIClient = value;
			}
		}

		/// <summary>
		/// Reads and writes strDIVPYMEC. REDPYMEC and PAYMEC are separate strings with their own
		/// fields; none of the three falls back to another when empty.
		/// </summary>
		public string DIVPYMEC
		{
			get
			{
				return strDIVPYMEC;
			}
			set
			{
				strDIVPYMEC = value;
			}
		}

		public string ECSNO
		{
			get
			{
				return strECSNO;
			}
			set
			{
				strECSNO = value;
			}
		}

		public string BANKCODE
		{
			get
			{
				return strBANKCODE;
			}
			set
			{
				strBANKCODE = value;
			}
		}

		public string AltFolio
		{
			get
			{
				return strAltFolio;
			}
			set
			{
				strAltFolio = value;
			}
		}

		/// <summary>
		/// The property and its backing field share the spelling AltBrpkerCode, so any search for
		/// this value must use that spelling.
		/// </summary>
		public string AltBrpkerCode
		{
			get
			{
				return strAltBrpkerCode;
			}
			set
			{
				strAltBrpkerCode = value;
			}
		}

		public string Pricing
		{
			get
			{
				return strPricing;
			}
			set
			{
				strPricing = value;
			}
		}

		public string INSTRMNo
		{
			get
			{
				return strINSTRMNo;
			}
			set
			{
				strINSTRMNo = value;
			}
		}

		public string PANStatus
		{
			get
			{
				return strPANStatus;
			}
			set
			{
				strPANStatus = value;
			}
		}

		public string GSIPCode
		{
			get
			{
				return strGSIPCode;
			}
			set
			{
				strGSIPCode = value;
			}
		}

		public string SoloAppName
		{
			get
			{
				return strSoloAppName;
			}
			set
			{
				strSoloAppName = value;
			}
		}

		/// <summary>
		/// JontAppName1 and JontAppName2 keep this spelling in both the property and the field.
		/// They are independent of SoloAppName, so nothing clears the joint names when a solo name
		/// is set.
		/// </summary>
		public string JontAppName1
		{
			get
			{
				return strJontAppName1;
			}
			set
			{
				strJontAppName1 = value;
			}
		}

		public string JontAppName2
		{
			get
			{
				return strJontAppName2;
			}
			set
			{
				strJontAppName2 = value;
			}
		}

		public string Address1
		{
			get
			{
				return strAddress1;
			}
			set
			{
				strAddress1 = value;
			}
		}

		public string Address2
		{
			get
			{
				return strAddress2;
			}
			set
			{
				strAddress2 = value;
			}
		}

		public string Address3
		{
			get
			{
				return strAddress3;
			}
			set
			{
				strAddress3 = value;
			}
		}

		public string GuardianName
		{
			get
			{
				return strGuardianName;
			}
			set
			{
				strGuardianName = value;
			}
		}

		public string GuardianPAN
		{
			get
			{
				return strGuardianPAN;
			}
			set
			{
				strGuardianPAN = value;
			}
		}

		/// <summary>
		/// The backing field is strGuardianRelat and not strGuardianRelation, so a search by the
		/// property name alone will not find where the value is stored.
		/// </summary>
		public string GuardianRelation
		{
			get
			{
				return strGuardianRelat;
			}
			set
			{
				strGuardianRelat = value;
			}
		}
		
		/// <summary>
		/// Stored in strGuardianDOB. The auto-property Guardian_DOB further down is a different
		/// member with its own storage, and it starts null rather than empty.
		/// </summary>
		public string GuardianDOB
		{
			get
			{
				return strGuardianDOB;
			}
			set
			{
				strGuardianDOB = value;
			}
		}

		public string NomineeName
		{
			get
			{
				return strNomineeName;
			}
			set
			{
				strNomineeName = value;
			}
		}

		public string BankName
		{
			get
			{
				return strBankName;
			}
			set
			{
				strBankName = value;
			}
		}

		public string BranchName
		{
			get
			{
				return strBranchName;
			}
			set
			{
				strBranchName = value;
			}
		}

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

		/// <summary>
		/// Numeric units value. Setting it does not touch sUnits: after Units = 12.5 on a new
		/// instance, sUnits still reads "".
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
		/// Numeric amount value, kept apart from sAmount in the same way. Setting Amount = 5000
		/// leaves sAmount as "".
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
		/// Text form of the units value, held in strUnits. No conversion to or from dblUnits
		/// happens here, so the consumer decides which form it reads and the caller must set that
		/// one.
		/// </summary>
		public string sUnits
		{
			get
			{
				return strUnits;
			}
			set
			{
				strUnits = value;
			}
		}

		/// <summary>
		/// Text form of the amount, held in strAmount, with no link to dblAmount.
		/// </summary>
		public string sAmount
		{
			get
			{
				return strAmount;
			}
			set
			{
				strAmount = value;
			}
		}

		/// <summary>
		/// String registration date. REGDate1 below is a separate DateTime, so setting one never
		/// fills or parses the other.
		/// </summary>
		public string REGDate
		{
			get
			{
				return strREGDate;
			}
			set
			{
				strREGDate = value;
			}
		}

		/// <summary>
		/// Auto-implemented DateTime with no initialiser, so it starts as default(DateTime), which
		/// equals DateTime.MinValue. Code that needs to tell an unset date from a real one has to
		/// compare against that value.
		/// </summary>
		public DateTime REGDate1
		{
			get;
			set;
		}

		public string InstalmentId
		{
			get
			{
				return strInstalmentId;
			}
			set
			{
				strInstalmentId = value;
			}
		}

		public string DEPTBank
		{
			get
			{
				return strDEPTBank;
			}
			set
			{
				strDEPTBank = value;
			}
		}

		public string DEPTAccNo
		{
			get
			{
				return strDEPTAccNo;
			}
			set
			{
				strDEPTAccNo = value;
			}
		}

		public string DEPTDate
		{
			get
			{
				return strDEPTDate;
			}
			set
			{
				strDEPTDate = value;
			}
		}

		public string DEPTRefNo
		{
			get
			{
				return strDEPTRefNo;
			}
			set
			{
				strDEPTRefNo = value;
			}
		}

		public string KYCFlag
		{
			get
			{
				return strKYCFlag;
			}
			set
			{
				strKYCFlag = value;
			}
		}

		/// <summary>
		/// TransDate and TransTime hold date and time as separate strings. TransactionDate further
		/// down is a third, unrelated field.
		/// </summary>
		public string TransDate
		{
			get
			{
				return strTransDate;
			}
			set
			{
				strTransDate = value;
			}
		}

		public string TransTime
		{
			get
			{
				return strTransTime;
			}
			set
			{
				strTransTime = value;
			}
		}

		public string NomineeRelation
		{
			get
			{
				return strNomineeRelation;
			}
			set
			{
				strNomineeRelation = value;
			}
		}

		public string NomineeDOB
		{
			get
			{
				return strNomineeDOB;
			}
			set
			{
				strNomineeDOB = value;
			}
		}

		public string REDPYMEC
		{
			get
			{
				return strREDPYMEC;
			}
			set
			{
				strREDPYMEC = value;
			}
		}

		public string PAYMEC
		{
			get
			{
				return strPAYMEC;
			}
			set
			{
				strPAYMEC = value;
			}
		}

		public string RTGSNO
		{
			get
			{
				return strRTGSNO;
			}
			set
			{
				strRTGSNO = value;
			}
		}

		public string MICRNO
		{
			get
			{
				return strMICRNO;
			}
			set
			{
				strMICRNO = value;
			}
		}

		public string NEFTNO
		{
			get
			{
				return strNEFTNO;
			}
			set
			{
				strNEFTNO = value;
			}
		}

		public string SIPRefNo
		{
			get
			{
				return strSIPRefNo;
			}
			set
			{
				strSIPRefNo = value;
			}
		}

		public string AMCAMCCode
		{
			get
			{
				return strAMCAMCCode;
			}
			set
			{
				strAMCAMCCode = value;
			}
		}

		public string DOB
		{
			get
			{
				return strDOB;
			}
			set
			{
				strDOB = value;
			}
		}

		public string BatchNo
		{
			get
			{
				return strBatchNo;
			}
			set
			{
				strBatchNo = value;
			}
		}

		public string RemittanceDate
		{
			get
			{
				return strRemittanceDate;
			}
			set
			{
				strRemittanceDate = value;
			}
		}

		public string RemittanceCode
		{
			get
			{
				return strRemittanceCode;
			}
			set
			{
				strRemittanceCode = value;
			}
		}

		public string DepositDate
		{
			get
			{
				return strDepositDate;
			}
			set
			{
				strDepositDate = value;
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

		public string FirstHolderMIN
		{
			get
			{
				return strFirstHolderMIN;
			}
			set
			{
				strFirstHolderMIN = value;
			}
		}

		public string SecondHolderMIN
		{
			get
			{
				return strSecondHolderMIN;
			}
			set
			{
				strSecondHolderMIN = value;
			}
		}

		public string ThirdHolderMIN
		{
			get
			{
				return strThirdHolderMIN;
			}
			set
			{
				strThirdHolderMIN = value;
			}
		}

		/// <summary>
		/// The property and field are both spelled GuradianMIN, alongside the FirstHolderMIN,
		/// SecondHolderMIN and ThirdHolderMIN set.
		/// </summary>
		public string GuradianMIN
		{
			get
			{
				return strGuradianMIN;
			}
			set
			{
				strGuradianMIN = value;
			}
		}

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

		public string ChequeDigitNo
		{
			get
			{
				return strChequeDigitNo;
			}
			set
			{
				strChequeDigitNo = value;
			}
		}

		/// <summary>
		/// Frequency, FrequencyVal, NoOfInstalments and EndDate are plain strings. Nothing here
		/// computes EndDate from the other three or checks that they agree with the SIP
		/// auto-properties below.
		/// </summary>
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

		public string FrequencyVal
		{
			get
			{
				return strFrequencyVal;
			}
			set
			{
				strFrequencyVal = value;
			}
		}

		public string NoOfInstalments
		{
			get
			{
				return strNoOfInstalments;
			}
			set
			{
				strNoOfInstalments = value;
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
				strEndDate = value;
			}
		}

		/// <summary>
		/// This is the only wrapped string whose default is not empty: strInsuranceFlag starts as
		/// "N", so a new record reads "N" here even when the caller never sets it.
		/// </summary>
		public string InsuranceFlag
		{
			get
			{
				return strInsuranceFlag;
			}
			set
			{
				strInsuranceFlag = value;
			}
		}

		public string DOCCategory
		{
			get
			{
				return strDOCCategory;
			}
			set
			{
				strDOCCategory = value;
			}
		}

		public string DOCNumber
		{
			get
			{
				return strDOCNumber;
			}
			set
			{
				strDOCNumber = value;
			}
		}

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

		/// <summary>
		/// Held in strInReinvestFlag, separate from ReinvestFlag further down. In the same way,
		/// InAMCSchemeCode is separate from AMCSchemeCode.
		/// </summary>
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

		//Added on 03-Sep-07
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

		public string ApplicationNo
		{
			get
			{
				return strApplicationNo;
			}
			set
			{
				strApplicationNo = value;
			}
		}

		/// <summary>
		/// The three annexure properties (file path, file name and batch number) are strings only.
		/// No file is opened or checked here.
		/// </summary>
		public string KarvyAnnexureFilePath
		{
			get
			{
				return strKarvyAnnexureFilePath;
			}
			set
			{
				strKarvyAnnexureFilePath = value;
			}
		}

		public string KarvyAnnexureFileName
		{
			get
			{
				return strKarvyAnnexureFileName;
			}
			set
			{
				strKarvyAnnexureFileName = value;
			}
		}

		public string KarvyAnnexureBatchNo
		{
			get
			{
				return strKarvyAnnexureBatchNo;
			}
			set
			{
				strKarvyAnnexureBatchNo = value;
			}
		}

		/// <summary>
		/// TaxStatus and FTTaxStatus use separate fields, and neither is derived from NRIClient or
		/// NonIndividualInvestor.
		/// </summary>
		public string TaxStatus
		{
			get
			{
				return strTaxStatus;
			}
			set
			{
				strTaxStatus = value;
			}

		}

		public string FTTaxStatus
		{
			get
			{
				return strFTTaxStatus;
			}
			set
			{
				strFTTaxStatus = value;
			}

		}

		public string NRI_SF
		{
			get
			{
				return strNRI_SF;
			}
			set
			{
				strNRI_SF = value;
			}

		}
		public string LOG_WT
		{
			get
			{
				return strLOG_WT;
			}
			set
			{
				strLOG_WT = value;
			}

		}
		public string LOG_PE
		{
			get
			{
				return strLOG_PE;
			}
			set
			{
				strLOG_PE = value;
			}

		}
		public string ARNCode
		{
			get
			{
				return strARNCode;
			}
			set
			{
				strARNCode = value;
			}

		}
		public string ClientId
		{
			get
			{
				return strClientId;
			}
			set
			{
				strClientId = value;
			}

		}
		public string NonIndividualInvestor
		{
			get
			{
				return strNonIndividualInvestor;
			}
			set
			{
				strNonIndividualInvestor = value;
			}

		}
		/// <summary>
		/// The first holder, joint holder 1 and joint holder 2 PAN numbers each have their own
		/// field. The guardian's PAN is kept in GuardianPAN above.
		/// </summary>
		public string FirstHolderPANNo
		{
			get
			{
				return strFirstHolderPANNo;
			}
			set
			{
				strFirstHolderPANNo = value;
			}

		}
		public string JointHolder1PANNo
		{
			get
			{
				return strJointHolder1PANNo;
			}
			set
			{
				strJointHolder1PANNo = value;
			}

		}

		public string JointHolder2PANNo
		{
			get
			{
				return strJointHolder2PANNo;
			}
			set
			{
				strJointHolder2PANNo = value;
			}

		}

		public string SubBrokerCode
		{
			get
			{
				return strSubBrokerCode;
			}
			set
			{
				strSubBrokerCode = value;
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
		/// The backing field is named strSubTransType. The value is independent of TransactionType.
		/// </summary>
		public string SubTransactionType
		{
			get
			{
				return strSubTransType;
			}
			set
			{
				strSubTransType = value;
			}

		}

		/// <summary>
		/// Backed by strExportId, an empty string until set. Nothing in the class assigns or
		/// generates it.
		/// </summary>
		public string ExportId
		{
			get
			{
				return strExportId;
			}
			set
			{
				strExportId = value;
			}

		}

		public string TransactionDate
		{
			get
			{
				return strTransactionDate;
			}
			set
			{
				strTransactionDate = value;
			}
		}

		public string HeadPlanCode
		{
			get
			{
				return strHeadPlanCode;
			}
			set
			{
				strHeadPlanCode = value;
			}
		}

		public string PhoneNo
		{
			get
			{
				return strPhoneNo;
			}
			set
			{
				strPhoneNo = value;
			}
		}
		public string FaxNo
		{
			get
			{
				return strFaxNo;
			}
			set
			{
				strFaxNo = value;
			}
		}

		public string ThirdPartyPayment
		{
			get
			{
				return strThirdPartyPayment;
			}
			set
			{
				strThirdPartyPayment = value;
			}
		}

		public string KYC
		{
			get
			{
				return strKYC;
			}
			set
			{
				strKYC = value;
			}
		}

		public string FIRC
		{
			get
			{
				return strFIRC;
			}
			set
			{
				strFIRC = value;
			}
		}

		public string IFSC
		{
			get
			{
				return strIFSC;
			}
			set
			{
				strIFSC = value;
			}
		}

		public string Nominee_Minor
		{
			get
			{
				return strNominee_Minor;
			}
			set
			{
				strNominee_Minor = value;
			}
		}

		public string Nominee_Guardian_Name
		{
			get
			{
				return strNominee_Guardian_Name;
			}
			set
			{
				strNominee_Guardian_Name = value;
			}
		}

		/// <summary>
		/// Dummy1 to Dummy6 are wrapped properties that start as "". The lower-case dummy1 to
		/// dummy11 auto-properties below are distinct members, since C# names are case-sensitive,
		/// and those start as null.
		/// </summary>
		public string Dummy1
		{
			get
			{
				return strDummy1;
			}
			set
			{
				strDummy1 = value;
			}
		}

		public string Dummy2
		{
			get
			{
				return strDummy2;
			}
			set
			{
				strDummy2 = value;
			}
		}
		public string Dummy3
		{
			get
			{
				return strDummy3;
			}
			set
			{
				strDummy3 = value;
			}
		}
		public string Dummy4
		{
			get
			{
				return strDummy4;
			}
			set
			{
				strDummy4 = value;
			}
		}
		public string Dummy5
		{
			get
			{
				return strDummy5;
			}
			set
			{
				strDummy5 = value;
			}
		}
		public string Dummy6
		{
			get
			{
				return strDummy6;
			}
			set
			{
				strDummy6 = value;
			}
		}

		/// <summary>
		/// The PAN exemption data repeats one pattern for four parties (first holder, joint holder
		/// 1, joint holder 2 and guardian) across three groups: the exempt flag, the exempt
		/// category and the exempt reference number. All twelve are independent strings, so nothing
		/// ties a category or reference number to its flag.
		/// </summary>
		public string FirstHolder_PAN_Exempt
		{
			get
			{
				return strFirstHolder_PAN_Exempt;
			}
			set
			{
				strFirstHolder_PAN_Exempt = value;
			}
		}

		public string JointHolder1_PAN_Exempt
		{
			get
			{
				return strJointHolder1_PAN_Exempt;
			}
			set
			{
				strJointHolder1_PAN_Exempt = value;
			}
		}
		public string JointHolder2_PAN_Exempt
		{
			get
			{
				return strJointHolder2_PAN_Exempt;
			}
			set
			{
				strJointHolder2_PAN_Exempt = value;
			}
		}
		public string Guardian_PAN_Exempt
		{
			get
			{
				return strGuardian_PAN_Exempt;
			}
			set
			{
				strGuardian_PAN_Exempt = value;
			}
		}
		public string FirstHolder_Exempt_Category
		{
			get
			{
				return strFirstHolder_Exempt_Category;
			}
			set
			{
				strFirstHolder_Exempt_Category = value;
			}
		}
		public string JointHolder1_Exempt_Category
		{
			get
			{
				return strJointHolder1_Exempt_Category;
			}
			set
			{
				strJointHolder1_Exempt_Category = value;
			}
		}
		public string JointHolder2_Exempt_Category
		{
			get
			{
				return strJointHolder2_Exempt_Category;
			}
			set
			{
				strJointHolder2_Exempt_Category = value;
			}
		}
		public string Guardian_Exempt_Category
		{
			get
			{
				return strGuardian_Exempt_Category;
			}
			set
			{
				strGuardian_Exempt_Category = value;
			}
		}
		public string FirstHolder_Exempt_ReferenceNo
		{
			get
			{
				return strFirstHolder_Exempt_ReferenceNo;
			}
			set
			{
				strFirstHolder_Exempt_ReferenceNo = value;
			}
		}

		public string JointHolder1_Exempt_ReferenceNo
		{
			get
			{
				return strJointHolder1_Exempt_ReferenceNo;
			}
			set
			{
				strJointHolder1_Exempt_ReferenceNo = value;
			}
		}
		public string JointHolder2_Exempt_ReferenceNo
		{
			get
			{
				return strJointHolder2_Exempt_ReferenceNo;
			}
			set
			{
				strJointHolder2_Exempt_ReferenceNo = value;
			}
		}
		public string Guardian_Exempt_ReferenceNo
		{
			get
			{
				return strGuardian_Exempt_ReferenceNo;
			}
			set
			{
				strGuardian_Exempt_ReferenceNo = value;
			}
		}
		/// <summary>
		/// EUIN_Opted and EUIN are stored separately, and neither setter clears or fills the other.
		/// </summary>
		public string EUIN_Opted
		{
			get
			{
				return strEUIN_Opted;
			}
			set
			{
				strEUIN_Opted = value;
			}
		}
		public string EUIN
		{
			get
			{
				return strEUIN;
			}
			set
			{
				strEUIN = value;
			}
		}
		#endregion

		/****************************************Start Karvy File Properties****************************************************/

		public string HoldingMode { get; set; }
		/// <summary>
		/// From here on the members are auto-properties with no initialiser, so each starts as null
		/// instead of "". Code that concatenates them or calls string methods on them must allow
		/// for null. Members numbered 1, 2 and 3 follow the first holder, joint holder 1 and joint
		/// holder 2 order of the PAN fields.
		/// </summary>
		public string PlaceBirth1 { get; set; }
		public string CountryBirth1 { get; set; }
		/// <summary>
		/// TaxRes and TaxResID are paired per holder index (1 to 3), alongside the place and
		/// country of birth for that index.
		/// </summary>
		public string TaxRes1 { get; set; }
		public string TaxResID1 { get; set; }
		public string PlaceBirth2 { get; set; }
		public string CountryBirth2 { get; set; }
		public string TaxRes2 { get; set; }
		public string TaxResID2 { get; set; }
		public string PlaceBirth3 { get; set; }
		public string CountryBirth3 { get; set; }
		public string TaxRes3 { get; set; }
		public string TaxResID3 { get; set; }
		public string FormType { get; set; }
		public string CHA4STA { get; set; }
		public string SCFlag { get; set; }
		public string NIGOFlag { get; set; }
		public string Mobile { get; set; }
		/// <summary>
		/// The first holder's set has FinStatus, NetWorth, NetDateJ and PEP. Sets 2 and 3 and the G
		/// set below each add an OCCCOD member.
		/// </summary>
		public string FinStatus1 { get; set; }
		public string NetWorth1 { get; set; }
		public string NetDateJ1 { get; set; }
		public string PEP1 { get; set; }

		// Arguments 2

		public string FinStatus2 { get; set; }
		public string NetWorth2 { get; set; }
		public string NetDateJ2 { get; set; }
		public string PEP2 { get; set; }
		public string OCCCOD2 { get; set; }
		//Argument 3
		public string FinStatus3 { get; set; }
		public string NetWorth3 { get; set; }
		public string NetDateJ3 { get; set; }
		public string PEP3 { get; set; }
		public string OCCCOD3 { get; set; }
		//Argument 4
		public string FinStatusG { get; set; }
		public string NetWorthG { get; set; }
		public string NetDateG { get; set; }
		public string PEPg { get; set; }
		public string OCCCODG { get; set; }
		public string ForexMCS { get; set; }
		public string GameGable { get; set; }
		public string LSMLPA { get; set; }
		/// <summary>
		/// There are four CKYC reference numbers, one per party, in the same order as the PAN
		/// exemption groups. All start null.
		/// </summary>
		public string FirstHolder_CKYCRefNo { get; set; }
		public string JointHolder1_CKYCRefNo { get; set; }
		public string JointHolder2_CKYCRefNo { get; set; }
		public string Guardian_CKYCRefNo { get; set; }
		/// <summary>
		/// Per-holder dates of birth. These are separate from DOB and GuardianDOB in the wrapped
		/// region, so a consumer reading DOB does not see values set here.
		/// </summary>
		public string JointHolder1_DOB { get; set; }
		public string JointHolder2_DOB { get; set; }
		public string Guardian_DOB { get; set; }
		/// <summary>
		/// Starts false. It is not computed from any date of birth or from the guardian fields, so
		/// the caller sets it explicitly.
		/// </summary>
		public bool IsMinor { get; set; }
		/// <summary>
		/// SIP start date, end date, frequency and amount are plain strings with no parsing. They
		/// are separate from Frequency, EndDate and Amount above.
		/// </summary>
		public string SIPSTDT { get; set; }
		public string SIPENDDT { get; set; }
		public string SIPFQ { get; set; }
		public string SIPamt { get; set; }
		/// <summary>
		/// NRI address lines, city, state, country and pin are a third address group. It is
		/// independent of both Address1 to Address3 and the Alternate address properties.
		/// </summary>
		public string NRIADD1 { get; set; }
		public string NRIADD2 { get; set; }
		public string NRIADD3 { get; set; }
		public string NRICITY { get; set; }
		public string NRIState { get; set; }
		public string NRICON { get; set; }
		public string NRIPIN { get; set; }
		/// <summary>
		/// Second and third nominee names and relations sit beside NomineeName and NomineeRelation
		/// above. The share properties NOMPER, NOM2PER and NOM3PER are strings, so nothing here
		/// parses or totals them.
		/// </summary>
		public string NOM2NAME { get; set; }
		public string NOM2REL { get; set; }
		public string NOM3NAME { get; set; }
		public string NOM3REL { get; set; }
		public string NOMPER { get; set; }
		public string NOM2PER { get; set; }
		public string NOM3PER { get; set; }
		public string EMPCODE { get; set; }
		public string SUBARN { get; set; }
		public string FATCAFLAG { get; set; }
		/// <summary>
		/// dummy1 to dummy11 start null. They share no storage with Dummy1 to Dummy6 above, despite
		/// the similar names.
		/// </summary>
		public string dummy1 { get; set; }
		public string dummy2 { get; set; }
		public string dummy3 { get; set; }
		public string dummy4 { get; set; }
		public string dummy5 { get; set; }
		public string dummy6 { get; set; }
		public string dummy7 { get; set; }
		public string dummy8 { get; set; }
		public string dummy9 { get; set; }
		public string dummy10 { get; set; }
		public string dummy11 { get; set; }
		/// <summary>
		/// Despite the str prefix, these three are public auto-properties and not private fields.
		/// They start null and belong with the auto-properties above, not with the member fields
		/// below.
		/// </summary>
		public string strNomination_Not_Opted { get; set; }
		public string strSubBroker_ARN_Code { get; set; }
		public string strBank_Mandate_Proof_Submitted { get; set; }

		#region Member Fields
		/// <summary>
		/// Member fields have default (private) access and are reached only through the wrapped
		/// properties above. Each is initialised to string.Empty except strInsuranceFlag, which is
		/// why those properties never return null unless a caller assigns null.
		/// </summary>
		string strDIVPYMEC = string.Empty;
		string strECSNO = string.Empty;
		string strBANKCODE = string.Empty;
		string strAltFolio = string.Empty;
		string strAltBrpkerCode = string.Empty;
		string strPricing = string.Empty;
		string strINSTRMNo = string.Empty;
		string strPANStatus = string.Empty;
		string strGSIPCode = string.Empty;
		string strSoloAppName = string.Empty;
		string strJontAppName1 = string.Empty;
		string strJontAppName2 = string.Empty;
		string strAddress1 = string.Empty;
		string strAddress2 = string.Empty;
		string strAddress3 = string.Empty;
		string strGuardianName = string.Empty;
		string strGuardianPAN = string.Empty;
		string strGuardianRelat = string.Empty;
		string strGuardianDOB = string.Empty;
		string strNomineeName = string.Empty;
		string strBankName = string.Empty;
		string strBranchName = string.Empty;
		string strSchemeCode = string.Empty;
		string strAMCSchemeCode = string.Empty;
		string strTransactionType = string.Empty;
		string strTransactionSeqNo = string.Empty;
		string strBaseTransactionSeqNo = string.Empty;
		string strCloseAccount = string.Empty;
		string strUnits = string.Empty;
		string strAmount = string.Empty;
		string strREGDate = string.Empty;
		string strInstalmentId = string.Empty;
		string strDEPTBank = string.Empty;
		string strDEPTAccNo = string.Empty;
		string strDEPTDate = string.Empty;
		string strDEPTRefNo = string.Empty;
		string strKYCFlag = string.Empty;
		string strTransDate = string.Empty;
		string strTransTime = string.Empty;
		string strNomineeRelation = string.Empty;
		string strNomineeDOB = string.Empty;
		string strREDPYMEC = string.Empty;
		string strPAYMEC = string.Empty;
		string strRTGSNO = string.Empty;
		string strMICRNO = string.Empty;
		string strNEFTNO = string.Empty;
		string strSIPRefNo = string.Empty;
		string strAMCAMCCode = string.Empty;
		string strDOB = string.Empty;
		string strBatchNo = string.Empty;
		string strRemittanceDate = string.Empty;
		string strRemittanceCode = string.Empty;
		string strDepositDate = string.Empty;
		string strRemark = string.Empty;
		string strFirstHolderMIN = string.Empty;
		string strSecondHolderMIN = string.Empty;
		string strThirdHolderMIN = string.Empty;
		string strGuradianMIN = string.Empty;
		string strAdminId = string.Empty;
		string strFolioNo = string.Empty;
		string strChequeDigitNo = string.Empty;
		string strFrequency = string.Empty;
		string strFrequencyVal = string.Empty;
		string strNoOfInstalments = string.Empty;
		string strEndDate = string.Empty;
		string strOption = string.Empty;
		string strInReinvestFlag = string.Empty;
		string strInAMCSchemeCode = string.Empty;
		/// <summary>
		/// The "N" here is the value InsuranceFlag returns on a new record. Changing it changes the
		/// default for every record that never sets the flag.
		/// </summary>
		string strInsuranceFlag = "N";
		string strDOCCategory = string.Empty;
		string strDOCNumber = string.Empty;
		string strBrokerCode = string.Empty;
		string strApplicationNo = string.Empty;
		string strKarvyAnnexureFilePath = string.Empty;
		string strKarvyAnnexureFileName = string.Empty;
		string strKarvyAnnexureBatchNo = string.Empty;
		string strTaxStatus = string.Empty;
		string strFTTaxStatus = string.Empty;
		string strNRI_SF = string.Empty;
		string strLOG_WT = string.Empty;
		string strLOG_PE = string.Empty;
		string strARNCode = string.Empty;
		string strClientId = string.Empty;
		string strNonIndividualInvestor = string.Empty;
		string strFirstHolderPANNo = string.Empty;
		string strJointHolder1PANNo = string.Empty;
		string strJointHolder2PANNo = string.Empty;
		string strSubBrokerCode = string.Empty;
		string strReinvestFlag = string.Empty;
		string strSubTransType = string.Empty;
		string strExportId = string.Empty;
		string strTransactionDate = string.Empty;
		string strHeadPlanCode = string.Empty;
		string strPhoneNo = string.Empty;
		string strFaxNo = string.Empty;
		string strAlternateAddress1 = string.Empty;
		string strAlternateAddress2 = string.Empty;
		string strAlternateAddress3 = string.Empty;
		string strAlternateCity = string.Empty;
		string strAlternateState = string.Empty;
		string strAlternateCountry = string.Empty;
		string strAlternatePincode = string.Empty;
		string strPurchaseType = string.Empty;
		string strThirdPartyPayment = string.Empty;
		/// <summary>
		/// strKYC is separate from strKYCFlag, so the KYC and KYCFlag properties can hold different
		/// values at the same time.
		/// </summary>
		string strKYC = string.Empty; //Added on 29-04-14
		string strFIRC = string.Empty; //Added on 29-04-14
		string strIFSC = string.Empty; //Added on 29-04-14
		string strNominee_Minor = string.Empty;//Added on 29-04-14
		string strNominee_Guardian_Name = string.Empty;//Added on 29-04-14
		string strDummy1 = string.Empty; //Added on 29-04-14
		string strDummy2 = string.Empty;
		string strDummy3 = string.Empty;
		string strDummy4 = string.Empty;
		string strDummy5 = string.Empty; 
		string strDummy6 = string.Empty;
		/// <summary>
		/// Backs the twelve PAN exemption properties: flag, category and reference number for each
		/// of four parties, all starting as "".
		/// </summary>
		string strFirstHolder_PAN_Exempt = string.Empty;
		string strJointHolder1_PAN_Exempt = string.Empty;
		string strJointHolder2_PAN_Exempt = string.Empty;
		string strGuardian_PAN_Exempt = string.Empty;
		string strFirstHolder_Exempt_Category = string.Empty;
		string strJointHolder1_Exempt_Category = string.Empty;
		string strJointHolder2_Exempt_Category = string.Empty;
		string strGuardian_Exempt_Category = string.Empty;
		string strFirstHolder_Exempt_ReferenceNo = string.Empty;
		string strJointHolder1_Exempt_ReferenceNo = string.Empty;
		string strJointHolder2_Exempt_ReferenceNo = string.Empty;
		string strGuardian_Exempt_ReferenceNo = string.Empty;

		/// <summary>
		/// Backs EUIN_Opted and EUIN. Both start as "", unlike the null-starting auto-properties
		/// above.
		/// </summary>
		string strEUIN_Opted = string.Empty;
		string strEUIN = string.Empty;

		
		#endregion
	}
}
