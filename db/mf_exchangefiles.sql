-- Exchange files (SchemeMaster.Upload...): each file is loaded by bcp (stubs/bcp stands in for it)
-- into its staging table, whose columns are the file's fields in order; a truncate procedure empties
-- the staging table before, and an upload procedure moves its rows on after: table 0 TotalRecords,
-- InsertedRecords, ErrorRecords; table 1 the rows in error (UniqueCode, SchemeCode, ErrorMessage).
-- The exchange scheme masters map each exchange scheme, by ISIN, onto the scheme master (2 NSE, 3 BSE);
-- the BSE reports are kept in tables of their own, one row per registration, mandate or installment.
CREATE TABLE IF NOT EXISTS tbl_MFtmpMasterSchemeNSE (
  sUniqueCode VARCHAR(20), sSchemeCode VARCHAR(30), sSeries VARCHAR(10), sISIN VARCHAR(12), sSchemeName VARCHAR(200),
  sAMCCode VARCHAR(15), sPurchaseAllowed VARCHAR(1), sRedeemAllowed VARCHAR(1), sMinPurchaseAmount VARCHAR(20), sMinRedeemQty VARCHAR(20)
);

CREATE OR REPLACE TABLE tbl_MFtmpMasterSchemeBSE (
  sUniqueNo VARCHAR(20), sSchemeCode VARCHAR(30), sRTASchemeCode VARCHAR(30), sAMCSchemeCode VARCHAR(30), sISIN VARCHAR(12),
  sAMCCode VARCHAR(50), sSchemeType VARCHAR(50), sSchemePlan VARCHAR(50), sSchemeName VARCHAR(200), sPurchaseAllowed VARCHAR(1),
  sPurchaseTransactionMode VARCHAR(10), sMinPurchaseAmount VARCHAR(20), sAdditionalPurchaseAmount VARCHAR(20), sMaxPurchaseAmount VARCHAR(20),
  sPurchaseAmountMultiplier VARCHAR(20), sPurchaseCutoffTime VARCHAR(20), sRedemptionAllowed VARCHAR(1), sRedemptionTransactionMode VARCHAR(10),
  sMinRedemptionQty VARCHAR(20), sRedemptionQtyMultiplier VARCHAR(20), sMaxRedemptionQty VARCHAR(20), sMinRedemptionAmount VARCHAR(20),
  sMaxRedemptionAmount VARCHAR(20), sRedemptionAmountMultiple VARCHAR(20), sRedemptionCutoffTime VARCHAR(20), sRTAAgentCode VARCHAR(20),
  sAMCActiveFlag VARCHAR(1), sDividendReinvestmentFlag VARCHAR(1), sSIPFlag VARCHAR(1), sSTPFlag VARCHAR(1), sSWPFlag VARCHAR(1),
  sSwitchFlag VARCHAR(1), sSettlementType VARCHAR(10), sAMCInd VARCHAR(10), sFaceValue VARCHAR(20), sStartDate VARCHAR(20),
  sEndDate VARCHAR(20), sExitLoadFlag VARCHAR(1), sExitLoad VARCHAR(20), sLockInPeriodFlag VARCHAR(1), sLockInPeriod VARCHAR(20)
);

-- The newer BSE layout: five fields more.
CREATE OR REPLACE TABLE tbl_MFtmpMasterSchemeBSE_NEW LIKE tbl_MFtmpMasterSchemeBSE;
ALTER TABLE tbl_MFtmpMasterSchemeBSE_NEW ADD COLUMN IF NOT EXISTS sChannelPartnerCode VARCHAR(20), ADD COLUMN IF NOT EXISTS sReOpeningDate VARCHAR(20), ADD COLUMN IF NOT EXISTS sFiller1 VARCHAR(50),
  ADD COLUMN IF NOT EXISTS sFiller2 VARCHAR(50), ADD COLUMN IF NOT EXISTS sFiller3 VARCHAR(50);

CREATE TABLE IF NOT EXISTS tbl_MFExchangeSchemeMaster (
  nExchangeCode INT NOT NULL,
  sUniqueCode VARCHAR(20) NOT NULL,
  sExchSchemeCode VARCHAR(30) NOT NULL,
  nSchemeCode INT NOT NULL,
  sISIN VARCHAR(12) NOT NULL,
  sSchemeName VARCHAR(200) NOT NULL DEFAULT '',
  sPurchaseAllowed VARCHAR(1) NOT NULL DEFAULT '',
  sRedeemAllowed VARCHAR(1) NOT NULL DEFAULT '',
  sMinPurchaseAmount VARCHAR(20) NOT NULL DEFAULT '',
  PRIMARY KEY (nExchangeCode, sUniqueCode)
);

CREATE TABLE IF NOT EXISTS tbl_MFtmpSchemeSIPBSE (
  sAMCCode VARCHAR(50), sAMCName VARCHAR(200), sSchemeCode VARCHAR(30), sSchemeName VARCHAR(200), sSIPTransactionMode VARCHAR(10),
  sSIPFrequency VARCHAR(20), sSIPDates VARCHAR(200), sSIPMinimumGap VARCHAR(10), sSIPMaximumGap VARCHAR(10), sSIPInstallmentGap VARCHAR(10),
  sSIPStatus VARCHAR(10), sSIPMinInstallmentAmount VARCHAR(20), sSIPMaxInstallmentAmount VARCHAR(20), sSIPMultiplierAmount VARCHAR(20),
  sSIPMinInstallmentNumbers VARCHAR(10), sSIPMaxInstallmentNumbers VARCHAR(10), sSchemeISIN VARCHAR(12), sSchemeType VARCHAR(50)
);
CREATE TABLE IF NOT EXISTS tbl_MFBSESIPMaster (PRIMARY KEY (sSchemeCode, sSIPFrequency)) SELECT * FROM tbl_MFtmpSchemeSIPBSE WHERE 1 = 0;

CREATE TABLE IF NOT EXISTS tbl_MFtempSIPCancellationBSE (
  sRegistrationNo VARCHAR(20), sClientCode VARCHAR(20), sSchemeCode VARCHAR(30), sMemberCode VARCHAR(20), sCancellationDate VARCHAR(20),
  sRemarks VARCHAR(255)
);
CREATE TABLE IF NOT EXISTS tbl_MFBSESIPCancellation (PRIMARY KEY (sRegistrationNo)) SELECT * FROM tbl_MFtempSIPCancellationBSE WHERE 1 = 0;

CREATE TABLE IF NOT EXISTS tbl_MFtmpBSEMandate (
  sMandateCode VARCHAR(20), sClientCode VARCHAR(20), sClientName VARCHAR(100), sBankName VARCHAR(100), sBankBranch VARCHAR(100),
  sAccountNo VARCHAR(40), sIFSCCode VARCHAR(11), sAmount VARCHAR(20), sRegistrationDate VARCHAR(20), sStatus VARCHAR(50),
  sUMRNNo VARCHAR(30), sRemarks VARCHAR(255)
);
CREATE TABLE IF NOT EXISTS tbl_MFBSEMandate (PRIMARY KEY (sMandateCode)) SELECT * FROM tbl_MFtmpBSEMandate WHERE 1 = 0;

CREATE TABLE IF NOT EXISTS tbl_MFtmpSchemeBSESIPProv (
  sRegistrationNo VARCHAR(20), sClientCode VARCHAR(20), sSchemeCode VARCHAR(30), sOrderNo VARCHAR(20), sInstallmentDate VARCHAR(20),
  sAmount VARCHAR(20), sStatus VARCHAR(50), sRemarks VARCHAR(255)
);
CREATE TABLE IF NOT EXISTS tbl_MFBSESIPProvisional (PRIMARY KEY (sRegistrationNo, sInstallmentDate)) SELECT * FROM tbl_MFtmpSchemeBSESIPProv WHERE 1 = 0;

CREATE TABLE IF NOT EXISTS tbl_MFtempSIPRegistrationBSE (
  sRegistrationNo VARCHAR(20), sRegistrationDate VARCHAR(20), sClientCode VARCHAR(20), sMemberCode VARCHAR(20), sSchemeCode VARCHAR(30),
  sFrequency VARCHAR(20), sStartDate VARCHAR(20), sInstallments VARCHAR(10), sAmount VARCHAR(20), sMandateId VARCHAR(20),
  sStatus VARCHAR(50), sRemarks VARCHAR(255)
);
CREATE TABLE IF NOT EXISTS tbl_MFBSESIPRegistration (PRIMARY KEY (sRegistrationNo)) SELECT * FROM tbl_MFtempSIPRegistrationBSE WHERE 1 = 0;

DELIMITER //

CREATE OR REPLACE PROCEDURE stp_MFTrunc_tbl_MFtmpMasterSchemeNSE() BEGIN TRUNCATE TABLE tbl_MFtmpMasterSchemeNSE; END //
CREATE OR REPLACE PROCEDURE stp_MFTrunc_tbl_MFtmpMasterSchemeBSE()
BEGIN
  TRUNCATE TABLE tbl_MFtmpMasterSchemeBSE;
  TRUNCATE TABLE tbl_MFtmpMasterSchemeBSE_NEW;
END //
CREATE OR REPLACE PROCEDURE stp_MFTrunctmpSchemeSIPBSE() BEGIN TRUNCATE TABLE tbl_MFtmpSchemeSIPBSE; END //
CREATE OR REPLACE PROCEDURE stp_MFTrunctblMFtmpCancReportBSEXSIP() BEGIN TRUNCATE TABLE tbl_MFtempSIPCancellationBSE; END //
CREATE OR REPLACE PROCEDURE stp_MFTrunctmpBSEMandate() BEGIN TRUNCATE TABLE tbl_MFtmpBSEMandate; END //
CREATE OR REPLACE PROCEDURE stp_MFTrunctmpSchemeBSESIPProv() BEGIN TRUNCATE TABLE tbl_MFtmpSchemeBSESIPProv; END //
CREATE OR REPLACE PROCEDURE stp_MFTrunctmpBSESIPRegistration() BEGIN TRUNCATE TABLE tbl_MFtempSIPRegistrationBSE; END //

-- Maps the exchange's schemes in tmp_MFExchScheme onto the scheme master by ISIN: the exchange's
-- code for each, and the token (NSE) or unique number (BSE) on the scheme. A scheme whose ISIN the
-- scheme master lacks is an error row.
CREATE OR REPLACE PROCEDURE stp_MFUploadExchangeSchemes(p_Exchange INT)
BEGIN
  DECLARE v_Total INT DEFAULT (SELECT COUNT(*) FROM tmp_MFExchScheme);
  CREATE OR REPLACE TEMPORARY TABLE tmp_MFExchSchemeError SELECT t.sUniqueCode AS UniqueCode, t.sSchemeCode AS SchemeCode,
    'ISIN not found in the scheme master' AS ErrorMessage FROM tmp_MFExchScheme t
    WHERE NOT EXISTS (SELECT 1 FROM tbl_MFSchemeMaster m WHERE m.sISIN = t.sISIN AND m.sISIN <> '');
  REPLACE INTO tbl_MFExchangeSchemeMaster SELECT p_Exchange, t.sUniqueCode, t.sSchemeCode, m.nSchemeCode, t.sISIN, IFNULL(t.sSchemeName, ''),
    IFNULL(t.sPurchaseAllowed, ''), IFNULL(t.sRedeemAllowed, ''), IFNULL(t.sMinPurchaseAmount, '')
    FROM tmp_MFExchScheme t JOIN tbl_MFSchemeMaster m ON m.sISIN = t.sISIN AND m.sISIN <> '';
  UPDATE tbl_MFSchemeMaster m JOIN tmp_MFExchScheme t ON t.sISIN = m.sISIN AND m.sISIN <> ''
    SET m.sNSETokenNo = IF(p_Exchange = 2, t.sUniqueCode, m.sNSETokenNo), m.sBSEUniqueNo = IF(p_Exchange = 3, t.sUniqueCode, m.sBSEUniqueNo);
  SELECT v_Total AS TotalRecords, v_Total - COUNT(*) AS InsertedRecords, COUNT(*) AS ErrorRecords FROM tmp_MFExchSchemeError;
  SELECT * FROM tmp_MFExchSchemeError;
  DROP TEMPORARY TABLE tmp_MFExchScheme, tmp_MFExchSchemeError;
END //

CREATE OR REPLACE PROCEDURE stp_MFUploadNseSchemeMaster()
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_MFExchScheme SELECT sUniqueCode, sSchemeCode, sISIN, sSchemeName, sPurchaseAllowed, sRedeemAllowed,
    sMinPurchaseAmount FROM tbl_MFtmpMasterSchemeNSE;
  CALL stp_MFUploadExchangeSchemes(2);
END //

CREATE OR REPLACE PROCEDURE stp_MFUploadBseSchemeMaster()
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_MFExchScheme SELECT sUniqueNo AS sUniqueCode, sSchemeCode, sISIN, sSchemeName, sPurchaseAllowed,
    sRedemptionAllowed AS sRedeemAllowed, sMinPurchaseAmount FROM tbl_MFtmpMasterSchemeBSE
    UNION ALL SELECT sUniqueNo, sSchemeCode, sISIN, sSchemeName, sPurchaseAllowed, sRedemptionAllowed, sMinPurchaseAmount FROM tbl_MFtmpMasterSchemeBSE_NEW;
  CALL stp_MFUploadExchangeSchemes(3);
END //

-- BSE reports: a row with its key keeps (or replaces) its row in the report's table; one without is an error row.
CREATE OR REPLACE PROCEDURE stp_MFUploadBseSIPMaster()
BEGIN
  DECLARE v_Total INT DEFAULT (SELECT COUNT(*) FROM tbl_MFtmpSchemeSIPBSE);
  DECLARE v_Errors INT DEFAULT (SELECT COUNT(*) FROM tbl_MFtmpSchemeSIPBSE WHERE IFNULL(sSchemeCode, '') = '' OR IFNULL(sSIPFrequency, '') = '');
  REPLACE INTO tbl_MFBSESIPMaster SELECT * FROM tbl_MFtmpSchemeSIPBSE WHERE sSchemeCode <> '' AND sSIPFrequency <> '';
  SELECT v_Total AS TotalRecords, v_Total - v_Errors AS InsertedRecords, v_Errors AS ErrorRecords;
  SELECT '' AS UniqueCode, sSchemeCode AS SchemeCode, 'Scheme code or SIP frequency is blank' AS ErrorMessage FROM tbl_MFtmpSchemeSIPBSE
    WHERE IFNULL(sSchemeCode, '') = '' OR IFNULL(sSIPFrequency, '') = '';
END //

CREATE OR REPLACE PROCEDURE stp_MFUploadBSESIPCancellationReport()
BEGIN
  DECLARE v_Total INT DEFAULT (SELECT COUNT(*) FROM tbl_MFtempSIPCancellationBSE);
  DECLARE v_Errors INT DEFAULT (SELECT COUNT(*) FROM tbl_MFtempSIPCancellationBSE WHERE NOT IFNULL(sRegistrationNo, '') REGEXP '^[0-9]+$');
  REPLACE INTO tbl_MFBSESIPCancellation SELECT * FROM tbl_MFtempSIPCancellationBSE WHERE sRegistrationNo REGEXP '^[0-9]+$';
  SELECT v_Total AS TotalRecords, v_Total - v_Errors AS InsertedRecords, v_Errors AS ErrorRecords;
  SELECT sRegistrationNo AS UniqueCode, sSchemeCode AS SchemeCode, 'XSIP registration number is not valid' AS ErrorMessage
    FROM tbl_MFtempSIPCancellationBSE WHERE NOT IFNULL(sRegistrationNo, '') REGEXP '^[0-9]+$';
END //

CREATE OR REPLACE PROCEDURE stp_MFUploadBSEMandate()
BEGIN
  DECLARE v_Total INT DEFAULT (SELECT COUNT(*) FROM tbl_MFtmpBSEMandate);
  DECLARE v_Errors INT DEFAULT (SELECT COUNT(*) FROM tbl_MFtmpBSEMandate WHERE IFNULL(sMandateCode, '') = '');
  REPLACE INTO tbl_MFBSEMandate SELECT * FROM tbl_MFtmpBSEMandate WHERE sMandateCode <> '';
  SELECT v_Total AS TotalRecords, v_Total - v_Errors AS InsertedRecords, v_Errors AS ErrorRecords;
  SELECT sClientCode AS UniqueCode, '' AS SchemeCode, 'Mandate code is blank' AS ErrorMessage FROM tbl_MFtmpBSEMandate WHERE IFNULL(sMandateCode, '') = '';
END //

CREATE OR REPLACE PROCEDURE stp_MFUploadBSESIPPROV()
BEGIN
  DECLARE v_Total INT DEFAULT (SELECT COUNT(*) FROM tbl_MFtmpSchemeBSESIPProv);
  DECLARE v_Errors INT DEFAULT (SELECT COUNT(*) FROM tbl_MFtmpSchemeBSESIPProv WHERE NOT IFNULL(sRegistrationNo, '') REGEXP '^[0-9]+$' OR IFNULL(sInstallmentDate, '') = '');
  REPLACE INTO tbl_MFBSESIPProvisional SELECT * FROM tbl_MFtmpSchemeBSESIPProv WHERE sRegistrationNo REGEXP '^[0-9]+$' AND sInstallmentDate <> '';
  SELECT v_Total AS TotalRecords, v_Total - v_Errors AS InsertedRecords, v_Errors AS ErrorRecords;
  SELECT sRegistrationNo AS UniqueCode, sSchemeCode AS SchemeCode,
    CONCAT('Registration ', IFNULL(sRegistrationNo, ''), ': registration number or installment date is not valid') AS ErrorMessage
    FROM tbl_MFtmpSchemeBSESIPProv WHERE NOT IFNULL(sRegistrationNo, '') REGEXP '^[0-9]+$' OR IFNULL(sInstallmentDate, '') = '';
END //

CREATE OR REPLACE PROCEDURE stp_MFUploadBSESIPRegisReport()
BEGIN
  DECLARE v_Total INT DEFAULT (SELECT COUNT(*) FROM tbl_MFtempSIPRegistrationBSE);
  DECLARE v_Errors INT DEFAULT (SELECT COUNT(*) FROM tbl_MFtempSIPRegistrationBSE WHERE NOT IFNULL(sRegistrationNo, '') REGEXP '^[0-9]+$');
  REPLACE INTO tbl_MFBSESIPRegistration SELECT * FROM tbl_MFtempSIPRegistrationBSE WHERE sRegistrationNo REGEXP '^[0-9]+$';
  -- The BSE SIP registration of the client, scheme, amount and start date (dd/MM/yyyy) takes its number.
  UPDATE tbl_MFSystematicTransaction s JOIN tbl_MFTransaction t ON t.nTransactionNo = s.nTransactionNo
    JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode LEFT JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
    JOIN tbl_MFtempSIPRegistrationBSE r ON r.sRegistrationNo REGEXP '^[0-9]+$' AND r.sClientCode = IFNULL(NULLIF(u.sBSEUCC, ''), u.sUserId)
      AND (r.sSchemeCode = m.sAMCSchemeCode OR r.sSchemeCode IN (SELECT sExchSchemeCode FROM tbl_MFExchangeSchemeMaster WHERE nExchangeCode = 3 AND nSchemeCode = m.nSchemeCode))
      AND r.sAmount = s.nInstallmentAmount AND STR_TO_DATE(r.sStartDate, '%d/%m/%Y') = DATE(s.dtStartDate)
    SET s.sSIPRegNo = r.sRegistrationNo
    WHERE t.nExchangeCode = 3 AND t.sTransactionType = 'SIP' AND t.nOrderStatus IN (1, 2) AND s.sSIPRegNo = '';
  SELECT v_Total AS TotalRecords, v_Total - v_Errors AS InsertedRecords, v_Errors AS ErrorRecords;
  SELECT sRegistrationNo AS UniqueCode, sRegistrationNo AS sOrderNo, sSchemeCode AS SchemeCode,
    CONCAT('Registration ', IFNULL(sRegistrationNo, ''), ': registration number is not valid') AS ErrorMessage
    FROM tbl_MFtempSIPRegistrationBSE WHERE NOT IFNULL(sRegistrationNo, '') REGEXP '^[0-9]+$';
END //

DELIMITER ;
