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

-- A value not given (NULL) keeps what stands, so the scheme import leaves the bank details as they are.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateSchemeFundDetails(p_SchemeCode INT, p_LaunchDate VARCHAR(40), p_EndDate VARCHAR(40),
  p_FundManagerName VARCHAR(100), p_BenchmarkIndex VARCHAR(100), p_AssetAllocationDetails VARCHAR(800), p_SchemeBankName VARCHAR(50),
  p_SchemeBankAccountNo VARCHAR(40), p_BankTransferInFavourOf VARCHAR(100), p_SchemeBankBranch VARCHAR(40), p_UnitFaceValue VARCHAR(20),
  p_NFOExecutionDate VARCHAR(40), p_NRIAllowed BOOLEAN, p_IFSCCode VARCHAR(11))
BEGIN
  UPDATE tbl_MFSchemeMaster SET bNRIAllowed = IFNULL(p_NRIAllowed, bNRIAllowed) WHERE nSchemeCode = p_SchemeCode;
  INSERT IGNORE INTO tbl_MFSchemeFundDetails (nSchemeCode) VALUES (p_SchemeCode);
  UPDATE tbl_MFSchemeFundDetails SET dtLaunchDate = IFNULL(fn_MFToDate(p_LaunchDate), dtLaunchDate), dtEndDate = IFNULL(fn_MFToDate(p_EndDate), dtEndDate),
    dtNFOExecutionDate = IF(p_NFOExecutionDate IS NULL, dtNFOExecutionDate, fn_MFToDate(p_NFOExecutionDate)),
    sFundManagerName = IFNULL(p_FundManagerName, sFundManagerName), sBenchmarkIndex = IFNULL(p_BenchmarkIndex, sBenchmarkIndex),
    sAssetAllocationDetails = IFNULL(p_AssetAllocationDetails, sAssetAllocationDetails), sSchemeBankName = IFNULL(p_SchemeBankName, sSchemeBankName),
    sSchemeBankAccountNo = IFNULL(p_SchemeBankAccountNo, sSchemeBankAccountNo), sIFSCCode = IFNULL(p_IFSCCode, sIFSCCode),
    sSchemeBankBranch = IFNULL(p_SchemeBankBranch, sSchemeBankBranch), sBankTransferInFavourOf = IFNULL(p_BankTransferInFavourOf, sBankTransferInFavourOf),
    nUnitFaceValue = IF(p_UnitFaceValue IS NULL, nUnitFaceValue, NULLIF(p_UnitFaceValue, ''))
    WHERE nSchemeCode = p_SchemeCode;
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
-- Tables 2 to 13 (but the frequencies) hold one row even where the part was never saved. A type other
-- than A (an order's: P, R, SIP, STP, SWP, Switch) gets the order's tables (db/mf_orders.sql). The NAV is
-- the scheme's latest (db/mf_nav.sql); the scheme's colour (riskometer) is left to the plan data.
CREATE OR REPLACE PROCEDURE stp_MFGetSchemeDetails(p_ExchangeCode INT, p_SchemeCode VARCHAR(20), p_AMCCode VARCHAR(15), p_AMCSchemeCode VARCHAR(20),
  p_OptionCode VARCHAR(30), p_TransactionType VARCHAR(10), p_XPlazaGroupId VARCHAR(10), p_Flag INT, p_CopyNSENFODateToBSE VARCHAR(10))
BEGIN
  DECLARE v_Code INT DEFAULT fn_MFSchemeCode(p_SchemeCode, p_AMCCode, p_AMCSchemeCode, p_OptionCode);
  IF IFNULL(p_TransactionType, 'A') <> 'A' THEN
    CALL stp_MFGetSchemeOrderDetails(p_ExchangeCode, v_Code, p_TransactionType);
  ELSE
  SELECT m.nSchemeCode, m.sSchemeName, a.sAMCName, m.sAMCCode, p.sPlanName, m.sPlanCode, o.sOptionName, m.sOptionCode,
    s.sSubOptionName, m.sSubOptionCode, n.nNAV AS sNAV, n.dtNAVDate, m.sAMCSchemeCode, m.nDeleteFlag,
    CASE p_ExchangeCode WHEN 2 THEN 'NSE' WHEN 3 THEN 'BSE' ELSE '' END AS sExchangeName, m.sISIN, m.sRTASchemeCode,
    '' AS sTransactionMode, a.sRTACode, m.sBSEUniqueNo, m.sNSETokenNo, m.sURL, a.sTransferFlag, m.bTPILEnable, NULL AS sColorDescription
    FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode LEFT JOIN tbl_MFPlanMaster p ON p.sPlanCode = m.sPlanCode
    LEFT JOIN tbl_MFOptionMaster o ON o.sOptionCode = m.sOptionCode LEFT JOIN tbl_MFSubOptionMaster s ON s.sSubOptionCode = m.sSubOptionCode
    LEFT JOIN tbl_MFNAVDetails n ON n.nSchemeCode = m.nSchemeCode AND n.dtNAVDate = (SELECT MAX(dtNAVDate) FROM tbl_MFNAVDetails WHERE nSchemeCode = m.nSchemeCode)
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
  END IF;
END //

-- The AMC's row (MFCommonMethods.GetAMCAMCCode reads sAMCAMCCode; the RTA export reads sRTACode).
CREATE OR REPLACE PROCEDURE stp_MFGetAMCViewDetails(p_AMCCode VARCHAR(15))
BEGIN
  SELECT a.sAMCCode, a.sAMCName, a.sAMCAMCCode, a.sRTACode, r.sRTAName, a.nDeleteFlag AS Status
    FROM tbl_MFAMCMaster a LEFT JOIN tbl_MFRTAMaster r ON r.sRTACode = a.sRTACode WHERE a.sAMCCode = p_AMCCode;
END //

-- The masters lists (MFManager.GetMastersList), read by position: 0 AMCs (those of the group when one
-- is given), 1 plans, 2 options, 3 schemes, 4 RTAs, 5 the AMCs' exchange codes, 6 sub-options. An
-- exchange code above 1 (2 NSE, 3 BSE) keeps the AMCs, plans and options mapped on that exchange.
CREATE OR REPLACE PROCEDURE stp_MFGetSchemeOthers(p_XPlazaGroupId VARCHAR(10), p_ExchangeCode INT)
BEGIN
  DECLARE v_Exchange INT DEFAULT IF(p_ExchangeCode > 1, p_ExchangeCode, NULL);
  SELECT a.sAMCCode, a.sAMCName, a.sAMCAMCCode, a.sRTACode FROM tbl_MFAMCMaster a
    WHERE (IFNULL(p_XPlazaGroupId, '') = '' OR EXISTS (SELECT 1 FROM tbl_MFAMCGroupMapping g WHERE g.sGroupId = p_XPlazaGroupId AND g.sAMCCode = a.sAMCCode))
      AND (v_Exchange IS NULL OR EXISTS (SELECT 1 FROM tbl_MFAMCExchangeMapping e WHERE e.sAMCCode = a.sAMCCode AND e.nExchangeCode = v_Exchange))
    ORDER BY a.sAMCCode;
  SELECT sPlanCode, sPlanName FROM tbl_MFPlanMaster p WHERE v_Exchange IS NULL
    OR EXISTS (SELECT 1 FROM tbl_MFPlanExchangeMapping e WHERE e.sPlanCode = p.sPlanCode AND e.nExchangeCode = v_Exchange) ORDER BY sPlanCode;
  SELECT sOptionCode, sOptionName FROM tbl_MFOptionMaster o WHERE v_Exchange IS NULL
    OR EXISTS (SELECT 1 FROM tbl_MFOptionExchangeMapping e WHERE e.sOptionCode = o.sOptionCode AND e.nExchangeCode = v_Exchange) ORDER BY sOptionCode;
  SELECT nSchemeCode, sSchemeName, sAMCCode, sAMCSchemeCode, sOptionCode FROM tbl_MFSchemeMaster ORDER BY nSchemeCode;
  SELECT sRTACode, sRTAName FROM tbl_MFRTAMaster ORDER BY sRTACode;
  SELECT sAMCCode, nExchangeCode, sMappingCode FROM tbl_MFAMCExchangeMapping WHERE v_Exchange IS NULL OR nExchangeCode = v_Exchange;
  SELECT sSubOptionCode, sSubOptionName FROM tbl_MFSubOptionMaster ORDER BY sSubOptionCode;
END //

-- One frequency row of an imported scheme, when the file gives its starting dates.
CREATE OR REPLACE PROCEDURE stp_MFImportSchemeFrequency(p_SchemeCode INT, p_TransType VARCHAR(3), p_Frequency VARCHAR(2),
  p_StartDates VARCHAR(200), p_MinAmount VARCHAR(20), p_MinInstallments VARCHAR(10))
BEGIN
  IF IFNULL(p_StartDates, '') <> '' THEN
    INSERT INTO tbl_MFSchemeFrequency VALUES (p_SchemeCode, p_TransType, p_Frequency, p_StartDates, IFNULL(p_MinAmount, ''), IFNULL(p_MinInstallments, ''));
  END IF;
END //

-- A dd/MM/yyyy date in the MM/dd/yyyy form that fn_MFToDate reads a slash date in.
CREATE OR REPLACE FUNCTION fn_MFDayFirstDate(p_Date VARCHAR(40)) RETURNS VARCHAR(40) DETERMINISTIC
RETURN REGEXP_REPLACE(p_Date, '^([0-9]+)/([0-9]+)/', '\\2/\\1/') //

-- The per-AMC import: adds or changes the scheme that the SchemeDetails XML (one Scheme element whose
-- attributes hold the fields, SchemeMaster.CreateXML) describes. Its sAMCCode is the AMC's code or
-- the AMC's own code (sAMCAMCCode). Its dates are dd/MM/yyyy. Gives 0 when saved.
CREATE OR REPLACE PROCEDURE stp_MFImportSchemeDetails(p_Xml MEDIUMTEXT)
BEGIN
  DECLARE v_Result INT DEFAULT 0;
  DECLARE v_AMC VARCHAR(15) DEFAULT ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sAMCCode');
  DECLARE v_AMCSchemeCode VARCHAR(20) DEFAULT ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sAMCSchemeCode');
  DECLARE v_Option VARCHAR(30) DEFAULT ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sOptionCode');
  DECLARE v_Code INT;
  SET v_AMC = IFNULL((SELECT sAMCCode FROM tbl_MFAMCMaster WHERE sAMCCode = v_AMC OR sAMCAMCCode = v_AMC ORDER BY sAMCCode = v_AMC DESC LIMIT 1), v_AMC);
  SET v_Code = fn_MFSchemeCode('', v_AMC, v_AMCSchemeCode, v_Option);
  IF v_Code IS NULL THEN
    INSERT INTO tbl_MFSchemeMaster (sAMCSchemeCode, sSchemeName, sAMCCode, sOptionCode) VALUES (v_AMCSchemeCode, '', v_AMC, v_Option);
    SET v_Code = LAST_INSERT_ID();
  END IF;
  UPDATE tbl_MFSchemeMaster SET sSchemeName = ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSchemeName'),
    sRTASchemeCode = ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sRTASchemeCode'), sPlanCode = ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sPlanCode'),
    sSubOptionCode = ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSubOptionCode'), nDeleteFlag = IFNULL(NULLIF(ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nDeleteFlag'), ''), 1),
    bNFO = ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nNFOFlag') = '1', bTaxSaving = ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nTaxSavingFlag') = '1',
    bTransferIn = ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nTransferInFlag') = '1',
    sBSEUniqueNo = ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sBSEUniqueNo'), sNSETokenNo = ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sNSETokenNo'),
    sURL = ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sURL')
    WHERE nSchemeCode = v_Code;
  CALL stp_MFSaveSchemeTransactionTypes(v_Code, ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nPurchaseFlag'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nRedeemFlag'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nSIPFlag'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nSWPFlag'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nSTPFlag'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nSwitchFlag'));
  CALL stp_MFInsertUpdateSchemeFundDetails(v_Code, fn_MFDayFirstDate(ExtractValue(p_Xml, '/SchemeDetails/Scheme/@dtLaunchDate')),
    fn_MFDayFirstDate(ExtractValue(p_Xml, '/SchemeDetails/Scheme/@dtEndDate')),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sFundManagerName'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sBenchmarkIndex'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sAssetAllocationDetails'), NULL, NULL, NULL, NULL, ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nUnitFaceValue'),
    fn_MFDayFirstDate(ExtractValue(p_Xml, '/SchemeDetails/Scheme/@dtNFOExecDate')), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nNRIFlag') = '1', NULL);
  CALL stp_MFInsertUpdateSchemeInvestmentDetails(v_Code, ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nEntryLoad'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sEntryLoadInstruction'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nExitLoad'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sExitLoadInstruction'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sDividendDeclareDate'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sDividendPolicy'));
  CALL stp_MFInsertUpdateSchemePurchase(v_Code, ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sPurchaseCutOffTime'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nMinPurchaseAmountForNewInvestors'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nPurchaseMultiplesAmountForNewInvestors'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nAddInInvestmentAmountForExistingInvestors'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nAdditionAllInvestmentMultiplesForExistingInvestors'));
  CALL stp_MFInsertUpdateSchemeRedeem(v_Code, ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sRedeemCutOffTime'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nMinRedeemAmount'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nRedeemMultiplesAmount'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nMinBalanceAmount'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nMinRedeemUnits'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nRedeemMultiplesUnits'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nMinBalanceUnits'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nMinRedSettlementDays'));
  CALL stp_MFInsertUpdateSchemeOthers(v_Code, ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sHoldingMode'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sExpenses'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sRemark'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sLockInPeriod'), NULL,
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sBusinessDay'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sRatingAgency'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sRating'), fn_MFDayFirstDate(ExtractValue(p_Xml, '/SchemeDetails/Scheme/@dtFMPMaturityDate')));
  DELETE FROM tbl_MFSchemeFrequency WHERE nSchemeCode = v_Code;
  CALL stp_MFInsertUpdateSchemeSIP(v_Code, ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSIPFreq'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSIPMinEligibleAmount'), '');
  CALL stp_MFInsertUpdateSchemeSWP(v_Code, ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPFixedFlag'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPCapAppFlag'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPFreq'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPMinBalanceAmount'), '');
  CALL stp_MFInsertUpdateSchemeSTP(v_Code, ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPOutFixedFlag'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPOuCapAppFlag'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPInFlag'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPFreq'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPMinBalanceAmount'), '');
  CALL stp_MFImportSchemeFrequency(v_Code, 'SIP', 'W', ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSIPWeeklyStartingDate'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSIPMinAmount'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSIPMinDues'));
  CALL stp_MFImportSchemeFrequency(v_Code, 'SIP', 'F', ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSIPFortnightlyStartingDate'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSIPMinAmount'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSIPMinDues'));
  CALL stp_MFImportSchemeFrequency(v_Code, 'SIP', 'M', ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSIPMonthlyStartingDate'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSIPMinAmount'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSIPMinDues'));
  CALL stp_MFImportSchemeFrequency(v_Code, 'SIP', 'Q', ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSIPQuarterlyStartingDate'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSIPMinAmount'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSIPMinDues'));
  CALL stp_MFImportSchemeFrequency(v_Code, 'SWP', 'W', ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPWeeklyStartingDate'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPAmount'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPMinMonths'));
  CALL stp_MFImportSchemeFrequency(v_Code, 'SWP', 'F', ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPFortnightlyStartingDate'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPAmount'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPMinMonths'));
  CALL stp_MFImportSchemeFrequency(v_Code, 'SWP', 'M', ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPMonthlyStartingDate'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPAmount'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPMinMonths'));
  CALL stp_MFImportSchemeFrequency(v_Code, 'SWP', 'Q', ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPQuarterlyStartingDate'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPAmount'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSWPMinMonths'));
  CALL stp_MFImportSchemeFrequency(v_Code, 'STP', 'W', ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPWeeklyStartingDate'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPWeeklyMinAmt'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPWeeklyMinPeriod'));
  CALL stp_MFImportSchemeFrequency(v_Code, 'STP', 'F', ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPFortnightlyStartingDate'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPFortnightlyMinAmt'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPFortnightlyMinPeriod'));
  CALL stp_MFImportSchemeFrequency(v_Code, 'STP', 'M', ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPMonthlyStartingDate'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPMonthlyMinAmt'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPMonthlyMinPeriod'));
  CALL stp_MFImportSchemeFrequency(v_Code, 'STP', 'Q', ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPQuarterlyStartingDate'),
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPQuarterlyMinAmt'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSTPQuarterlyMinPeriod'));
  CALL stp_MFInsertUpdateSchemeSwitch(v_Code, ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSwitchIn') = '1', ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSwitchOut') = '1',
    ExtractValue(p_Xml, '/SchemeDetails/Scheme/@nSwitchSettlementDays'), ExtractValue(p_Xml, '/SchemeDetails/Scheme/@sSwitchCutoff'));
  SELECT v_Result;
END //

-- The schemes the filters keep ('' or NULL keeps all; a status or NFO flag below 0 too; a transaction
-- type keeps the schemes that allow it), in the tables ExportSchemeMaster reads: 0 the schemes with all
-- their parts, 1 their transaction types, 2 SIP, 3 STP and 4 SWP frequencies.
CREATE OR REPLACE PROCEDURE stp_MFExportSchemeMaster(p_AMCCode VARCHAR(15), p_PlanCode VARCHAR(15), p_OptionCode VARCHAR(30),
  p_SubOptionCode VARCHAR(15), p_TransactionType VARCHAR(10), p_SearchText VARCHAR(200), p_Status INT, p_NFO INT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_MFExportScheme AS SELECT m.nSchemeCode FROM tbl_MFSchemeMaster m
    WHERE (IFNULL(p_AMCCode, '') = '' OR m.sAMCCode = p_AMCCode) AND (IFNULL(p_PlanCode, '') = '' OR m.sPlanCode = p_PlanCode)
      AND (IFNULL(p_OptionCode, '') = '' OR m.sOptionCode = p_OptionCode) AND (IFNULL(p_SubOptionCode, '') = '' OR m.sSubOptionCode = p_SubOptionCode)
      AND (IFNULL(p_SearchText, '') = '' OR m.sSchemeName LIKE CONCAT('%', p_SearchText, '%'))
      AND (IFNULL(p_Status, -1) < 0 OR m.nDeleteFlag = p_Status) AND (IFNULL(p_NFO, -1) < 0 OR m.bNFO = p_NFO)
      AND (IFNULL(p_TransactionType, '') = '' OR EXISTS (SELECT 1 FROM tbl_MFSchemeTransactionType t
        WHERE t.nSchemeCode = m.nSchemeCode AND t.sTransType = p_TransactionType AND t.nFlag = 1));
  SELECT m.nSchemeCode, m.sAMCCode, m.sAMCSchemeCode, m.sAMFISchemeCode, m.sSchemeName, m.sPlanCode, m.sOptionCode, m.sSubOptionCode,
    m.nDeleteFlag, m.sRTASchemeCode, m.sISIN, m.sBSEUniqueNo, m.sNSETokenNo, m.sURL, m.bNFO, m.bTaxSaving, m.bTransferIn, m.bNRIAllowed,
    f.nUnitFaceValue, f.dtLaunchDate, f.dtEndDate, f.dtNFOExecutionDate, f.sFundManagerName AS sFundManagername, f.sBenchmarkIndex,
    f.sAssetAllocationDetails, i.nEntryLoad, i.sEntryLoadInstruction, i.nExitLoad, i.sExitLoadInstruction, i.sDividendDeclareDate, i.sDividendPolicy,
    p.sPurchaseCutOffTime, p.nMinPurchaseAmountForNewInvestors, p.nPurchaseMultiplesAmountForNewInvestors, p.nAddInInvestmentAmountForExistingInvestors,
    p.nAdditionAllInvestmentMultiplesForExistingInvestors, r.sRedeemCutOffTime, r.nMinRedeemAmount, r.nRedeemMultiplesAmount, r.nMinBalanceAmount,
    r.nMinRedeemUnits, r.nRedeemMultiplesUnits, r.nMinBalanceUnits, r.nSettlementDays, o.sHoldingMode, o.sExpenses, o.sRemark, o.sLockInPeriod,
    o.sBusinessDay, o.sRatingAgency, o.nRating, o.dtFMPMaturityDate, s.sSIPFreq, s.sSIPMinEligibleAmount, w.sSWPFixedFlag, w.sSWPCapAppFlag,
    w.sSWPFreq, w.sSWPMinBalanceAmount, t.sSTPOutFixedFlag, t.sSTPOuCapAppFlag, t.sSTPInFlag, t.sSTPFreq, t.sSTPMinBalanceAmount,
    x.bSwitchInFlag, x.bSwitchOutFlag, x.nSettlementDays AS nSwitchSettlementDays, x.sSwitchCutoffTime
    FROM tmp_MFExportScheme e JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = e.nSchemeCode
    LEFT JOIN tbl_MFSchemeFundDetails f ON f.nSchemeCode = m.nSchemeCode LEFT JOIN tbl_MFSchemeInvestmentDetails i ON i.nSchemeCode = m.nSchemeCode
    LEFT JOIN tbl_MFSchemePurchase p ON p.nSchemeCode = m.nSchemeCode LEFT JOIN tbl_MFSchemeRedeem r ON r.nSchemeCode = m.nSchemeCode
    LEFT JOIN tbl_MFSchemeOthers o ON o.nSchemeCode = m.nSchemeCode LEFT JOIN tbl_MFSchemeSIP s ON s.nSchemeCode = m.nSchemeCode
    LEFT JOIN tbl_MFSchemeSWP w ON w.nSchemeCode = m.nSchemeCode LEFT JOIN tbl_MFSchemeSTP t ON t.nSchemeCode = m.nSchemeCode
    LEFT JOIN tbl_MFSchemeSwitch x ON x.nSchemeCode = m.nSchemeCode
    ORDER BY m.sAMCCode, m.sAMCSchemeCode;
  SELECT t.sTransType, t.nSchemeCode, t.nFlag FROM tbl_MFSchemeTransactionType t JOIN tmp_MFExportScheme e ON e.nSchemeCode = t.nSchemeCode;
  SELECT q.nSchemeCode, q.sFrequency AS sSIPFreq, q.sStartDates AS sSIPStartDate, q.sMinAmount AS sSIPMinAmount, q.sMinInstallments AS sSIPMinDues
    FROM tbl_MFSchemeFrequency q JOIN tmp_MFExportScheme e ON e.nSchemeCode = q.nSchemeCode WHERE q.sTransType = 'SIP';
  SELECT q.nSchemeCode, q.sFrequency AS sSTPFreq, q.sStartDates AS sSTPStartDate, q.sMinAmount AS sSTPMinAmt, q.sMinInstallments AS sSTPMinPeriod
    FROM tbl_MFSchemeFrequency q JOIN tmp_MFExportScheme e ON e.nSchemeCode = q.nSchemeCode WHERE q.sTransType = 'STP';
  SELECT q.nSchemeCode, q.sFrequency AS sSWPFreq, q.sStartDates AS sSWPStartDate, q.sMinAmount AS sSWPMinAmount, q.sMinInstallments AS sSWPMinMonths
    FROM tbl_MFSchemeFrequency q JOIN tmp_MFExportScheme e ON e.nSchemeCode = q.nSchemeCode WHERE q.sTransType = 'SWP';
  DROP TEMPORARY TABLE tmp_MFExportScheme;
END //

-- Scheme attribute files: each gives -1 when no scheme matches (AMC, AMC scheme code and option, or
-- ISIN), else 0.
CREATE OR REPLACE PROCEDURE stp_MFUpdateSchemeBankDetails(p_AMCCode VARCHAR(15), p_AMCSchemeCode VARCHAR(20), p_OptionCode VARCHAR(30),
  p_AccountNo VARCHAR(40), p_BankName VARCHAR(50), p_IFSCCode VARCHAR(11), p_Branch VARCHAR(40))
BEGIN
  DECLARE v_Code INT DEFAULT fn_MFSchemeCode('', p_AMCCode, p_AMCSchemeCode, p_OptionCode);
  IF v_Code IS NULL THEN
    SELECT -1;
  ELSE
    CALL stp_MFInsertUpdateSchemeFundDetails(v_Code, NULL, NULL, NULL, NULL, NULL, p_BankName, p_AccountNo, NULL, p_Branch, NULL, NULL, NULL, p_IFSCCode);
    SELECT 0;
  END IF;
END //

-- p_Enabled 1 or 0: whether the scheme may be updated by TPIL.
CREATE OR REPLACE PROCEDURE stp_MFSchemeUpdateEnabled(p_AMCCode VARCHAR(15), p_AMCSchemeCode VARCHAR(20), p_OptionCode VARCHAR(30), p_Enabled VARCHAR(1))
BEGIN
  DECLARE v_Code INT DEFAULT fn_MFSchemeCode('', p_AMCCode, p_AMCSchemeCode, p_OptionCode);
  UPDATE tbl_MFSchemeMaster SET bTPILEnable = p_Enabled = '1' WHERE nSchemeCode = v_Code;
  SELECT IF(v_Code IS NULL, -1, 0);
END //

-- p_Status Active or Inactive, p_Exchange 2 NSE or 3 BSE.
CREATE OR REPLACE PROCEDURE stp_MFUpdateSchemeStatusMapping(p_ISIN VARCHAR(12), p_SchemeName VARCHAR(200), p_Status VARCHAR(10), p_Exchange INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tbl_MFSchemeMaster WHERE sISIN = p_ISIN) THEN
    SELECT -1;
  ELSE
    REPLACE INTO tbl_MFSchemeStatusMapping VALUES (p_Exchange, p_ISIN, IFNULL(p_SchemeName, ''), p_Status);
    SELECT 0;
  END IF;
END //

-- Sets the AMFI scheme code and the ISIN that the file gives (an empty one keeps what stands).
CREATE OR REPLACE PROCEDURE stp_MFUpdateAMFISchemeMapping(p_AMCCode VARCHAR(15), p_AMCSchemeCode VARCHAR(20), p_OptionCode VARCHAR(30),
  p_AMFISchemeCode VARCHAR(15), p_ISIN VARCHAR(12))
BEGIN
  DECLARE v_Code INT DEFAULT fn_MFSchemeCode('', p_AMCCode, p_AMCSchemeCode, p_OptionCode);
  UPDATE tbl_MFSchemeMaster SET sAMFISchemeCode = IF(IFNULL(p_AMFISchemeCode, '') = '', sAMFISchemeCode, p_AMFISchemeCode),
    sISIN = IF(IFNULL(p_ISIN, '') = '', sISIN, p_ISIN) WHERE nSchemeCode = v_Code;
  SELECT IF(v_Code IS NULL, -1, 0);
END //

-- The AMC's schemes with their bank details. No caller here says what p_Type and p_Indicator
-- select; they are taken and every scheme of the AMC is listed.
CREATE OR REPLACE PROCEDURE stp_MFGetAMCSchemeBankDetails(p_AMCCode VARCHAR(15), p_Type VARCHAR(10), p_Indicator INT)
BEGIN
  SELECT m.nSchemeCode, m.sAMCCode, m.sAMCSchemeCode, m.sSchemeName, m.sOptionCode, f.sSchemeBankName, f.sSchemeBankAccountNo,
    f.sIFSCCode, f.sSchemeBankBranch
    FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFSchemeFundDetails f ON f.nSchemeCode = m.nSchemeCode
    WHERE m.sAMCCode = p_AMCCode ORDER BY m.sAMCSchemeCode, m.sOptionCode;
END //

-- Schemes with their update-enabled flag (ON/OFF); '' or NULL keeps all, p_Flag 1 or 0 keeps those on or off.
CREATE OR REPLACE PROCEDURE stp_MFGetSchemeUpdateEnabledReport(p_AMCCode VARCHAR(15), p_Flag VARCHAR(1), p_SchemeName VARCHAR(200))
BEGIN
  SELECT m.nSchemeCode, m.sAMCCode, m.sAMCSchemeCode, m.sSchemeName, m.sOptionCode, a.sRTACode, IF(m.bTPILEnable, 'ON', 'OFF') AS sUpdateEnabled
    FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode
    WHERE (IFNULL(p_AMCCode, '') = '' OR m.sAMCCode = p_AMCCode) AND (IFNULL(p_Flag, '') = '' OR m.bTPILEnable = (p_Flag = '1'))
      AND (IFNULL(p_SchemeName, '') = '' OR m.sSchemeName LIKE CONCAT('%', p_SchemeName, '%'))
    ORDER BY m.sAMCCode, m.sAMCSchemeCode;
END //

DELIMITER ;
