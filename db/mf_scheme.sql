-- MF scheme master (SchemeMaster, MFManager.GetSchemeDetails/GetMastersList): a scheme and its
-- parts (fund, investment, purchase, redeem, others, SIP/SWP/STP with their frequencies, switch),
-- the transaction types it allows, the per-AMC import, the export, the scheme attribute files
-- (bank details, update enabled, exchange status, AMFI mapping) and their reports. A scheme is
-- known by its code, or by AMC, AMC scheme code and option. nDeleteFlag is the scheme's status as
-- the screens and imports give it (1 active, 0 inactive). Amounts and dates come in as text: an
-- empty one is not given. Dates are dd-MMM-yyyy or MM/dd/yyyy, with an optional HH:mm[:ss].
CREATE TABLE IF NOT EXISTS tbl_MFSchemeMaster (
  nSchemeCode INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  sAMCSchemeCode VARCHAR(20) NOT NULL,
  sSchemeName VARCHAR(200) NOT NULL,
  sAMCCode VARCHAR(15) NOT NULL,
  sPlanCode VARCHAR(15) NOT NULL DEFAULT '',
  sOptionCode VARCHAR(30) NOT NULL DEFAULT '',
  sSubOptionCode VARCHAR(15) NOT NULL DEFAULT '',
  nDeleteFlag INT NOT NULL DEFAULT 1,
  sRTASchemeCode VARCHAR(20) NOT NULL DEFAULT '',
  sAMFISchemeCode VARCHAR(15) NOT NULL DEFAULT '',
  sISIN VARCHAR(12) NOT NULL DEFAULT '',
  sBSEUniqueNo VARCHAR(15) NOT NULL DEFAULT '',
  sNSETokenNo VARCHAR(15) NOT NULL DEFAULT '',
  sURL VARCHAR(500) NOT NULL DEFAULT '',
  bNFO BOOLEAN NOT NULL DEFAULT FALSE,
  bTaxSaving BOOLEAN NOT NULL DEFAULT FALSE,
  bTransferIn BOOLEAN NOT NULL DEFAULT FALSE,
  bNRIAllowed BOOLEAN NOT NULL DEFAULT FALSE,
  bTPILEnable BOOLEAN NOT NULL DEFAULT FALSE,
  UNIQUE KEY (sAMCCode, sAMCSchemeCode, sOptionCode),
  KEY (sISIN)
);

-- sTransType P, R, SIP, SWP, STP or Switch; nFlag 1 when allowed.
CREATE TABLE IF NOT EXISTS tbl_MFSchemeTransactionType (
  nSchemeCode INT NOT NULL,
  sTransType VARCHAR(6) NOT NULL,
  nFlag INT NOT NULL,
  PRIMARY KEY (nSchemeCode, sTransType)
);

CREATE TABLE IF NOT EXISTS tbl_MFSchemeFundDetails (
  nSchemeCode INT NOT NULL PRIMARY KEY,
  dtLaunchDate DATETIME NULL,
  dtEndDate DATETIME NULL,
  dtNFOExecutionDate DATETIME NULL,
  sFundManagerName VARCHAR(100) NOT NULL DEFAULT '',
  sBenchmarkIndex VARCHAR(100) NOT NULL DEFAULT '',
  sAssetAllocationDetails VARCHAR(800) NOT NULL DEFAULT '',
  sSchemeBankName VARCHAR(50) NOT NULL DEFAULT '',
  sSchemeBankAccountNo VARCHAR(40) NOT NULL DEFAULT '',
  sIFSCCode VARCHAR(11) NOT NULL DEFAULT '',
  sSchemeBankBranch VARCHAR(40) NOT NULL DEFAULT '',
  sBankTransferInFavourOf VARCHAR(100) NOT NULL DEFAULT '',
  nUnitFaceValue DECIMAL(13,2) NULL
);

CREATE TABLE IF NOT EXISTS tbl_MFSchemeInvestmentDetails (
  nSchemeCode INT NOT NULL PRIMARY KEY,
  nEntryLoad VARCHAR(50) NOT NULL DEFAULT '',
  sEntryLoadInstruction VARCHAR(255) NOT NULL DEFAULT '',
  nExitLoad VARCHAR(50) NOT NULL DEFAULT '',
  sExitLoadInstruction VARCHAR(255) NOT NULL DEFAULT '',
  sDividendDeclareDate VARCHAR(100) NOT NULL DEFAULT '',
  sDividendPolicy VARCHAR(100) NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS tbl_MFSchemePurchase (
  nSchemeCode INT NOT NULL PRIMARY KEY,
  sPurchaseCutOffTime VARCHAR(50) NOT NULL DEFAULT '',
  nMinPurchaseAmountForNewInvestors DECIMAL(13,2) NULL,
  nPurchaseMultiplesAmountForNewInvestors DECIMAL(13,2) NULL,
  nAddInInvestmentAmountForExistingInvestors DECIMAL(13,2) NULL,
  nAdditionAllInvestmentMultiplesForExistingInvestors DECIMAL(13,2) NULL,
  nMaxPurchaseAmount DECIMAL(13,2) NULL
);

CREATE TABLE IF NOT EXISTS tbl_MFSchemeRedeem (
  nSchemeCode INT NOT NULL PRIMARY KEY,
  sRedeemCutOffTime VARCHAR(50) NOT NULL DEFAULT '',
  nMinRedeemAmount DECIMAL(13,2) NULL,
  nRedeemMultiplesAmount DECIMAL(13,2) NULL,
  nMinBalanceAmount DECIMAL(13,2) NULL,
  nMinRedeemUnits DECIMAL(13,4) NULL,
  nRedeemMultiplesUnits DECIMAL(13,4) NULL,
  nMinBalanceUnits DECIMAL(13,4) NULL,
  nMaxRedeemAmount DECIMAL(13,2) NULL,
  nMaxRedeemUnits DECIMAL(13,4) NULL,
  nSettlementDays INT NULL
);

CREATE TABLE IF NOT EXISTS tbl_MFSchemeOthers (
  nSchemeCode INT NOT NULL PRIMARY KEY,
  sHoldingMode VARCHAR(100) NOT NULL DEFAULT '',
  sExpenses VARCHAR(800) NOT NULL DEFAULT '',
  sRemark VARCHAR(255) NOT NULL DEFAULT '',
  sLockInPeriod VARCHAR(5) NOT NULL DEFAULT '',
  sTermsCondition TEXT NULL,
  sBusinessDay VARCHAR(255) NOT NULL DEFAULT '',
  sRatingAgency VARCHAR(100) NOT NULL DEFAULT '',
  nRating INT NULL,
  dtFMPMaturityDate DATETIME NULL
);

-- The SIP, SWP and STP rules of a scheme; the frequencies offered are in tbl_MFSchemeFrequency.
CREATE TABLE IF NOT EXISTS tbl_MFSchemeSIP (
  nSchemeCode INT NOT NULL PRIMARY KEY,
  sSIPFreq VARCHAR(100) NOT NULL DEFAULT '',
  sSIPMinEligibleAmount VARCHAR(20) NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS tbl_MFSchemeSWP (
  nSchemeCode INT NOT NULL PRIMARY KEY,
  sSWPFixedFlag VARCHAR(1) NOT NULL DEFAULT '',
  sSWPCapAppFlag VARCHAR(1) NOT NULL DEFAULT '',
  sSWPFreq VARCHAR(100) NOT NULL DEFAULT '',
  sSWPMinBalanceAmount VARCHAR(20) NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS tbl_MFSchemeSTP (
  nSchemeCode INT NOT NULL PRIMARY KEY,
  sSTPOutFixedFlag VARCHAR(1) NOT NULL DEFAULT '',
  sSTPOuCapAppFlag VARCHAR(1) NOT NULL DEFAULT '',
  sSTPInFlag VARCHAR(1) NOT NULL DEFAULT '',
  sSTPFreq VARCHAR(100) NOT NULL DEFAULT '',
  sSTPMinBalanceAmount VARCHAR(20) NOT NULL DEFAULT ''
);

-- One row per frequency (D, W, F, M, Q, H) a scheme offers for SIP, SWP or STP.
CREATE TABLE IF NOT EXISTS tbl_MFSchemeFrequency (
  nSchemeCode INT NOT NULL,
  sTransType VARCHAR(3) NOT NULL,
  sFrequency VARCHAR(2) NOT NULL,
  sStartDates VARCHAR(200) NOT NULL DEFAULT '',
  sMinAmount VARCHAR(20) NOT NULL DEFAULT '',
  sMinInstallments VARCHAR(10) NOT NULL DEFAULT '',
  PRIMARY KEY (nSchemeCode, sTransType, sFrequency)
);

CREATE TABLE IF NOT EXISTS tbl_MFSchemeSwitch (
  nSchemeCode INT NOT NULL PRIMARY KEY,
  bSwitchInFlag BOOLEAN NOT NULL DEFAULT FALSE,
  bSwitchOutFlag BOOLEAN NOT NULL DEFAULT FALSE,
  nSettlementDays INT NULL,
  sSwitchCutoffTime VARCHAR(50) NOT NULL DEFAULT ''
);

-- A scheme's status on an exchange (2 NSE, 3 BSE), by ISIN, as the exchange status files give it.
CREATE TABLE IF NOT EXISTS tbl_MFSchemeStatusMapping (
  nExchangeCode INT NOT NULL,
  sISIN VARCHAR(12) NOT NULL,
  sSchemeName VARCHAR(200) NOT NULL DEFAULT '',
  sStatus VARCHAR(10) NOT NULL,
  PRIMARY KEY (nExchangeCode, sISIN)
);

DELIMITER //

-- A date as the screens and imports send it, NULL when empty.
CREATE OR REPLACE FUNCTION fn_MFToDate(p_Date VARCHAR(40)) RETURNS DATETIME DETERMINISTIC
RETURN CASE WHEN TRIM(IFNULL(p_Date, '')) = '' THEN NULL
  ELSE STR_TO_DATE(TRIM(p_Date), CONCAT(IF(p_Date LIKE '%/%', '%m/%d/%Y', IF(p_Date REGEXP '[A-Za-z]', '%d-%b-%Y', '%Y-%m-%d')),
    CASE (LENGTH(TRIM(p_Date)) - LENGTH(REPLACE(TRIM(p_Date), ':', ''))) WHEN 1 THEN ' %H:%i' WHEN 2 THEN ' %H:%i:%s' ELSE '' END)) END //

-- The scheme that a code, or else an AMC, AMC scheme code and option, names (NULL when none).
CREATE OR REPLACE FUNCTION fn_MFSchemeCode(p_SchemeCode VARCHAR(20), p_AMCCode VARCHAR(15), p_AMCSchemeCode VARCHAR(20), p_OptionCode VARCHAR(30))
RETURNS INT DETERMINISTIC
RETURN IF(IFNULL(p_SchemeCode, '') NOT IN ('', '0'), (SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE nSchemeCode = p_SchemeCode),
  (SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE sAMCCode = p_AMCCode AND sAMCSchemeCode = p_AMCSchemeCode AND sOptionCode = p_OptionCode)) //

CREATE OR REPLACE PROCEDURE stp_MFSaveSchemeTransactionTypes(p_SchemeCode INT, p_Purchase VARCHAR(1), p_Redeem VARCHAR(1),
  p_SIP VARCHAR(1), p_SWP VARCHAR(1), p_STP VARCHAR(1), p_Switch VARCHAR(1))
BEGIN
  REPLACE INTO tbl_MFSchemeTransactionType VALUES (p_SchemeCode, 'P', p_Purchase = '1'), (p_SchemeCode, 'R', p_Redeem = '1'),
    (p_SchemeCode, 'SIP', p_SIP = '1'), (p_SchemeCode, 'SWP', p_SWP = '1'), (p_SchemeCode, 'STP', p_STP = '1'), (p_SchemeCode, 'Switch', p_Switch = '1');
END //

-- Sets a scheme's SIP, SWP or STP frequencies from the SchemeDetails XML that SubmitSchemeDetails
-- builds (SysOthers Freq, StartDate, MinAmount, MinInsts).
CREATE OR REPLACE PROCEDURE stp_MFSaveSchemeFrequencies(p_SchemeCode INT, p_TransType VARCHAR(3), p_Xml MEDIUMTEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  DELETE FROM tbl_MFSchemeFrequency WHERE nSchemeCode = p_SchemeCode AND sTransType = p_TransType;
  WHILE i <= fn_MFXmlCount(p_Xml, 'SysOthers') DO
    INSERT INTO tbl_MFSchemeFrequency VALUES (p_SchemeCode, p_TransType, fn_MFXmlAttribute(p_Xml, 'SysOthers', i, 'Freq'),
      fn_MFXmlAttribute(p_Xml, 'SysOthers', i, 'StartDate'), fn_MFXmlAttribute(p_Xml, 'SysOthers', i, 'MinAmount'),
      fn_MFXmlAttribute(p_Xml, 'SysOthers', i, 'MinInsts'));
    SET i = i + 1;
  END WHILE;
END //

-- Mode A adds the scheme (-1 when its AMC, AMC scheme code and option stand already), E changes it.
-- Gives ResponseCode 0 and the SchemeCode.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateSchemeMaster(p_SchemeCode VARCHAR(20), p_AMCSchemeCode VARCHAR(20), p_SchemeName VARCHAR(200),
  p_AMCCode VARCHAR(15), p_PlanCode VARCHAR(15), p_OptionCode VARCHAR(30), p_SubOptionCode VARCHAR(15), p_DeleteFlag VARCHAR(2),
  p_Mode CHAR(1), p_Purchase VARCHAR(1), p_Redeem VARCHAR(1), p_SIP VARCHAR(1), p_SWP VARCHAR(1), p_STP VARCHAR(1), p_Switch VARCHAR(1),
  p_NFO BOOLEAN, p_TaxSaving BOOLEAN, p_BSEUniqueNo VARCHAR(15), p_NSETokenNo VARCHAR(15), p_TransferIn BOOLEAN, p_ISIN VARCHAR(12))
BEGIN
  DECLARE v_Code INT DEFAULT NULLIF(p_SchemeCode, '');
  IF p_Mode = 'A' AND fn_MFSchemeCode('', p_AMCCode, p_AMCSchemeCode, p_OptionCode) IS NOT NULL THEN
    SELECT -1 AS ResponseCode, '' AS SchemeCode;
  ELSE
    IF p_Mode = 'A' THEN
      INSERT INTO tbl_MFSchemeMaster (sAMCSchemeCode, sSchemeName, sAMCCode) VALUES (p_AMCSchemeCode, p_SchemeName, p_AMCCode);
      SET v_Code = LAST_INSERT_ID();
    END IF;
    UPDATE tbl_MFSchemeMaster SET sAMCSchemeCode = p_AMCSchemeCode, sSchemeName = p_SchemeName, sAMCCode = p_AMCCode,
      sPlanCode = IFNULL(p_PlanCode, ''), sOptionCode = IFNULL(p_OptionCode, ''), sSubOptionCode = IFNULL(p_SubOptionCode, ''),
      nDeleteFlag = IFNULL(NULLIF(p_DeleteFlag, ''), 1), bNFO = p_NFO, bTaxSaving = p_TaxSaving, sBSEUniqueNo = IFNULL(p_BSEUniqueNo, ''),
      sNSETokenNo = IFNULL(p_NSETokenNo, ''), bTransferIn = p_TransferIn, sISIN = IFNULL(p_ISIN, '')
      WHERE nSchemeCode = v_Code;
    CALL stp_MFSaveSchemeTransactionTypes(v_Code, p_Purchase, p_Redeem, p_SIP, p_SWP, p_STP, p_Switch);
    SELECT 0 AS ResponseCode, v_Code AS SchemeCode;
  END IF;
END //

CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateSchemeFundDetails(p_SchemeCode INT, p_LaunchDate VARCHAR(40), p_EndDate VARCHAR(40),
  p_FundManagerName VARCHAR(100), p_BenchmarkIndex VARCHAR(100), p_AssetAllocationDetails VARCHAR(800), p_SchemeBankName VARCHAR(50),
  p_SchemeBankAccountNo VARCHAR(40), p_BankTransferInFavourOf VARCHAR(100), p_SchemeBankBranch VARCHAR(40), p_UnitFaceValue VARCHAR(20),
  p_NFOExecutionDate VARCHAR(40), p_NRIAllowed BOOLEAN, p_IFSCCode VARCHAR(11))
BEGIN
  UPDATE tbl_MFSchemeMaster SET bNRIAllowed = p_NRIAllowed WHERE nSchemeCode = p_SchemeCode;
  REPLACE INTO tbl_MFSchemeFundDetails VALUES (p_SchemeCode, fn_MFToDate(p_LaunchDate), fn_MFToDate(p_EndDate), fn_MFToDate(p_NFOExecutionDate),
    IFNULL(p_FundManagerName, ''), IFNULL(p_BenchmarkIndex, ''), IFNULL(p_AssetAllocationDetails, ''), IFNULL(p_SchemeBankName, ''),
    IFNULL(p_SchemeBankAccountNo, ''), IFNULL(p_IFSCCode, ''), IFNULL(p_SchemeBankBranch, ''), IFNULL(p_BankTransferInFavourOf, ''),
    NULLIF(p_UnitFaceValue, ''));
END //

CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateSchemeInvestmentDetails(p_SchemeCode INT, p_EntryLoad VARCHAR(50), p_EntryLoadInstruction VARCHAR(255),
  p_ExitLoad VARCHAR(50), p_ExitLoadInstruction VARCHAR(255), p_DividendDeclareDate VARCHAR(100), p_DividendPolicy VARCHAR(100))
BEGIN
  REPLACE INTO tbl_MFSchemeInvestmentDetails VALUES (p_SchemeCode, IFNULL(p_EntryLoad, ''), IFNULL(p_EntryLoadInstruction, ''),
    IFNULL(p_ExitLoad, ''), IFNULL(p_ExitLoadInstruction, ''), IFNULL(p_DividendDeclareDate, ''), IFNULL(p_DividendPolicy, ''));
END //

CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateSchemePurchase(p_SchemeCode INT, p_CutOffTime VARCHAR(50), p_MinAmountNew VARCHAR(20),
  p_MultiplesNew VARCHAR(20), p_AmountExisting VARCHAR(20), p_MultiplesExisting VARCHAR(20))
BEGIN
  REPLACE INTO tbl_MFSchemePurchase VALUES (p_SchemeCode, IFNULL(p_CutOffTime, ''), NULLIF(p_MinAmountNew, ''), NULLIF(p_MultiplesNew, ''),
    NULLIF(p_AmountExisting, ''), NULLIF(p_MultiplesExisting, ''), NULL);
END //

CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateSchemeRedeem(p_SchemeCode INT, p_CutOffTime VARCHAR(50), p_MinAmount VARCHAR(20),
  p_MultiplesAmount VARCHAR(20), p_MinBalanceAmount VARCHAR(20), p_MinUnits VARCHAR(20), p_MultiplesUnits VARCHAR(20),
  p_MinBalanceUnits VARCHAR(20), p_SettlementDays VARCHAR(5))
BEGIN
  REPLACE INTO tbl_MFSchemeRedeem VALUES (p_SchemeCode, IFNULL(p_CutOffTime, ''), NULLIF(p_MinAmount, ''), NULLIF(p_MultiplesAmount, ''),
    NULLIF(p_MinBalanceAmount, ''), NULLIF(p_MinUnits, ''), NULLIF(p_MultiplesUnits, ''), NULLIF(p_MinBalanceUnits, ''), NULL, NULL,
    NULLIF(p_SettlementDays, ''));
END //

CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateSchemeOthers(p_SchemeCode INT, p_HoldingMode VARCHAR(100), p_Expenses VARCHAR(800),
  p_Remark VARCHAR(255), p_LockInPeriod VARCHAR(5), p_TermsCondition TEXT, p_BusinessDay VARCHAR(255), p_RatingAgency VARCHAR(100),
  p_Rating VARCHAR(5), p_FMPMaturityDate VARCHAR(40))
BEGIN
  REPLACE INTO tbl_MFSchemeOthers VALUES (p_SchemeCode, IFNULL(p_HoldingMode, ''), IFNULL(p_Expenses, ''), IFNULL(p_Remark, ''),
    IFNULL(p_LockInPeriod, ''), p_TermsCondition, IFNULL(p_BusinessDay, ''), IFNULL(p_RatingAgency, ''), NULLIF(p_Rating, ''),
    fn_MFToDate(p_FMPMaturityDate));
END //

-- p_Frequencies is the frequency codes joined by '|'; p_Xml gives each frequency's dates and minimums.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateSchemeSIP(p_SchemeCode INT, p_Frequencies VARCHAR(100), p_MinEligibleAmount VARCHAR(20), p_Xml MEDIUMTEXT)
BEGIN
  CALL stp_MFSaveSchemeFrequencies(p_SchemeCode, 'SIP', p_Xml);
  REPLACE INTO tbl_MFSchemeSIP VALUES (p_SchemeCode, IFNULL(p_Frequencies, ''), IFNULL(p_MinEligibleAmount, ''));
END //

CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateSchemeSWP(p_SchemeCode INT, p_FixedFlag VARCHAR(1), p_CapAppFlag VARCHAR(1),
  p_Frequencies VARCHAR(100), p_MinBalanceAmount VARCHAR(20), p_Xml MEDIUMTEXT)
BEGIN
  CALL stp_MFSaveSchemeFrequencies(p_SchemeCode, 'SWP', p_Xml);
  REPLACE INTO tbl_MFSchemeSWP VALUES (p_SchemeCode, IFNULL(p_FixedFlag, ''), IFNULL(p_CapAppFlag, ''), IFNULL(p_Frequencies, ''),
    IFNULL(p_MinBalanceAmount, ''));
END //

CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateSchemeSTP(p_SchemeCode INT, p_OutFixedFlag VARCHAR(1), p_OutCapAppFlag VARCHAR(1),
  p_InFlag VARCHAR(1), p_Frequencies VARCHAR(100), p_MinBalanceAmount VARCHAR(20), p_Xml MEDIUMTEXT)
BEGIN
  CALL stp_MFSaveSchemeFrequencies(p_SchemeCode, 'STP', p_Xml);
  REPLACE INTO tbl_MFSchemeSTP VALUES (p_SchemeCode, IFNULL(p_OutFixedFlag, ''), IFNULL(p_OutCapAppFlag, ''), IFNULL(p_InFlag, ''),
    IFNULL(p_Frequencies, ''), IFNULL(p_MinBalanceAmount, ''));
END //

CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateSchemeSwitch(p_SchemeCode INT, p_SwitchIn BOOLEAN, p_SwitchOut BOOLEAN,
  p_SettlementDays VARCHAR(5), p_CutoffTime VARCHAR(50))
BEGIN
  REPLACE INTO tbl_MFSchemeSwitch VALUES (p_SchemeCode, p_SwitchIn, p_SwitchOut, NULLIF(p_SettlementDays, ''), IFNULL(p_CutoffTime, ''));
END //

-- One scheme, by code or by AMC, AMC scheme code and option, in the tables SchemeMaster.GetSchemeDetails
-- reads by position: 0 the scheme, 1 its transaction types, 2 fund, 3 investment, 4 others, 5 purchase,
-- 6 redeem, 7 SIP, 8 SIP frequencies, 9 SWP, 10 SWP frequencies, 11 STP, 12 STP frequencies, 13 switch.
-- Tables 2 to 13 (but the frequencies) hold one row even where the part was never saved. The NAV and
-- the scheme's colour (riskometer) are left to the NAV and plan data; none is joined here.
CREATE OR REPLACE PROCEDURE stp_MFGetSchemeDetails(p_ExchangeCode INT, p_SchemeCode VARCHAR(20), p_AMCCode VARCHAR(15), p_AMCSchemeCode VARCHAR(20),
  p_OptionCode VARCHAR(30), p_TransactionType VARCHAR(10), p_XPlazaGroupId VARCHAR(10), p_Flag INT, p_CopyNSENFODateToBSE VARCHAR(10))
BEGIN
  DECLARE v_Code INT DEFAULT fn_MFSchemeCode(p_SchemeCode, p_AMCCode, p_AMCSchemeCode, p_OptionCode);
  SELECT m.nSchemeCode, m.sSchemeName, a.sAMCName, m.sAMCCode, p.sPlanName, m.sPlanCode, o.sOptionName, m.sOptionCode,
    s.sSubOptionName, m.sSubOptionCode, NULL AS sNAV, NULL AS dtNAVDate, m.sAMCSchemeCode, m.nDeleteFlag,
    CASE p_ExchangeCode WHEN 2 THEN 'NSE' WHEN 3 THEN 'BSE' ELSE '' END AS sExchangeName, m.sISIN, m.sRTASchemeCode,
    '' AS sTransactionMode, a.sRTACode, m.sBSEUniqueNo, m.sNSETokenNo, m.sURL, a.sTransferFlag, m.bTPILEnable, NULL AS sColorDescription
    FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode LEFT JOIN tbl_MFPlanMaster p ON p.sPlanCode = m.sPlanCode
    LEFT JOIN tbl_MFOptionMaster o ON o.sOptionCode = m.sOptionCode LEFT JOIN tbl_MFSubOptionMaster s ON s.sSubOptionCode = m.sSubOptionCode
    WHERE m.nSchemeCode = v_Code;
  SELECT sTransType, nFlag FROM tbl_MFSchemeTransactionType WHERE nSchemeCode = v_Code;
  SELECT f.dtLaunchDate, f.dtEndDate, f.dtNFOExecutionDate, f.sFundManagerName, f.sBenchmarkIndex, f.sAssetAllocationDetails,
    f.sSchemeBankName, f.sSchemeBankBranch, f.sSchemeBankAccountNo, f.sIFSCCode, f.nUnitFaceValue, f.sBankTransferInFavourOf,
    m.bTransferIn, m.bNFO, m.bTaxSaving, m.bNRIAllowed
    FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFSchemeFundDetails f ON f.nSchemeCode = m.nSchemeCode WHERE m.nSchemeCode = v_Code;
  SELECT i.* FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFSchemeInvestmentDetails i ON i.nSchemeCode = m.nSchemeCode WHERE m.nSchemeCode = v_Code;
  SELECT o.* FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFSchemeOthers o ON o.nSchemeCode = m.nSchemeCode WHERE m.nSchemeCode = v_Code;
  SELECT p.* FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFSchemePurchase p ON p.nSchemeCode = m.nSchemeCode WHERE m.nSchemeCode = v_Code;
  SELECT r.* FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFSchemeRedeem r ON r.nSchemeCode = m.nSchemeCode WHERE m.nSchemeCode = v_Code;
  SELECT s.sSIPFreq, s.sSIPMinEligibleAmount,
    (SELECT MIN(sMinAmount + 0) FROM tbl_MFSchemeFrequency WHERE nSchemeCode = v_Code AND sTransType = 'SIP') AS sSIPMinAmount,
    (SELECT MIN(sMinInstallments + 0) FROM tbl_MFSchemeFrequency WHERE nSchemeCode = v_Code AND sTransType = 'SIP') AS sSIPMinDues
    FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFSchemeSIP s ON s.nSchemeCode = m.nSchemeCode WHERE m.nSchemeCode = v_Code;
  SELECT nSchemeCode, sFrequency AS sSIPFreq, sStartDates AS sSIPStartDate, sMinAmount AS sSIPMinAmount, sMinInstallments AS sSIPMinDues
    FROM tbl_MFSchemeFrequency WHERE nSchemeCode = v_Code AND sTransType = 'SIP';
  SELECT w.sSWPFixedFlag, w.sSWPCapAppFlag, w.sSWPFreq, w.sSWPMinBalanceAmount,
    (SELECT MIN(sMinAmount + 0) FROM tbl_MFSchemeFrequency WHERE nSchemeCode = v_Code AND sTransType = 'SWP') AS sSWPAmount,
    (SELECT MIN(sMinInstallments + 0) FROM tbl_MFSchemeFrequency WHERE nSchemeCode = v_Code AND sTransType = 'SWP') AS sSWPMinMonths
    FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFSchemeSWP w ON w.nSchemeCode = m.nSchemeCode WHERE m.nSchemeCode = v_Code;
  SELECT nSchemeCode, sFrequency AS sSWPFreq, sStartDates AS sSWPStartDate, sMinAmount AS sSWPMinAmount, sMinInstallments AS sSWPMinMonths
    FROM tbl_MFSchemeFrequency WHERE nSchemeCode = v_Code AND sTransType = 'SWP';
  SELECT t.* FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFSchemeSTP t ON t.nSchemeCode = m.nSchemeCode WHERE m.nSchemeCode = v_Code;
  SELECT nSchemeCode, sFrequency AS sSTPFreq, sStartDates AS sSTPStartDate, sMinAmount AS sSTPMinAmt, sMinInstallments AS sSTPMinPeriod
    FROM tbl_MFSchemeFrequency WHERE nSchemeCode = v_Code AND sTransType = 'STP';
  SELECT w.* FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFSchemeSwitch w ON w.nSchemeCode = m.nSchemeCode WHERE m.nSchemeCode = v_Code;
END //

DELIMITER ;
