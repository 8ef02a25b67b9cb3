-- MF uploads behind a bulk copy (SqlBulkCopy, which can't run here; the steps after it): the exchanges'
-- NAV files (NAVDetails.ImportBSEFile, ImportNSEFile), the bulk RTA/TPIL scheme import
-- (SchemeMaster.ProcessSchemeMasterImport), the group scheme mapping (AMCBrokerDetails.ImportSchemeMapping)
-- and scheme basket (MFManager.SaveSchemeBasket), the EUIN client mapping (EUINClientMappingUpload) and the
-- AMC code mappings of UploadMapping. Each bulk copy fills a staging table, whose columns are the copy's
-- in order; the procedure after it moves the rows of its batch (or of its user) on. A NULL value is one
-- not given.

-- The NAV files' rows, tagged with the import's id; the copies leave the fourth (BSE: third) column empty.
CREATE TABLE IF NOT EXISTS tbl_MFtmpBSENAV (
  dtNAVDate VARCHAR(20), sSchemeCode VARCHAR(30), sFiller VARCHAR(50), sSchemeName VARCHAR(300), sRTASchemeCode VARCHAR(30),
  sDividendReinvestFlag VARCHAR(5), sISIN VARCHAR(12), sNAV VARCHAR(20), sRTACode VARCHAR(20), sTransactionId VARCHAR(20), KEY (sTransactionId)
);

CREATE TABLE IF NOT EXISTS tbl_MFtmpNSENAV (
  dtNAVDate VARCHAR(20), sSymbol VARCHAR(30), sOption VARCHAR(30), sFiller VARCHAR(50), sSchemeName VARCHAR(300), sPlanCode VARCHAR(30),
  sPlanName VARCHAR(100), sISIN VARCHAR(12), sNAV VARCHAR(20), sTransactionId VARCHAR(20), KEY (sTransactionId)
);

-- The scheme master file's rows (RTA CSV or TPIL), by the copy's column names, tagged with the import's batch.
CREATE TABLE IF NOT EXISTS tbl_MFtmpMasterScheme (
  Scheme_Code TEXT, AMC_Code TEXT, AMC_Scheme_Code TEXT, AMFI_Code TEXT, Scheme_Name TEXT, UnitFace_Value TEXT, Business_Day TEXT,
  PlanCode TEXT, OptionCode TEXT, Dividend_DeclareDate TEXT, NFO_Flag TEXT, Start_Date TEXT, Start_Time TEXT, End_Date TEXT, End_Time TEXT,
  NFO_Execution_Date TEXT, NFO_Execution_Time TEXT, MinPurchaseAmt_ForNewInv TEXT, MultiplesPurchaseAmt_ForNewInv TEXT,
  AddInInvAmtFor_ExistingInv TEXT, AddAllInv_Multiples_For_ExistingInv TEXT, EntryLoad_Percent TEXT, EntryLoad_Remark TEXT,
  ExitLoad_Percent TEXT, ExitLoad_Remark TEXT, Min_Redemption_Amount TEXT, Redemption_Multiples_Amount TEXT, Min_Balance_Amount TEXT,
  Min_Redemption_Units TEXT, Redemption_Multiples_Units TEXT, Min_Balance_Units TEXT, sCutoffTimePurchase TEXT, sCutoffTimeRedemption TEXT,
  MinRedemptionPayoutDays TEXT, PurchaseFlag TEXT, RedemptionFlag TEXT, Switch_Flag TEXT, SwitchSettlementDays TEXT, SwitchInflag TEXT,
  SwitchOutFlag TEXT, SwitchCutoffTime TEXT, SIP_Flag TEXT, SIP_Frequency TEXT, SIP_Avaliable_Dt_Daily TEXT, SIP_Avaliable_Dt_Weekly TEXT,
  SIP_Avaliable_Dt_Fortnightly TEXT, SIP_Avaliable_Dt_Monthly TEXT, SIP_Avaliable_Dt_Quarterly TEXT, SIP_Avaliable_Dt_HalfYearly TEXT,
  SIP_Min_Eligible_Amt TEXT, SIP_MinAmt_Daily TEXT, SIP_MinAmt_Weekly TEXT, SIP_MinAmt_Fortnightly TEXT, SIP_MinAmt_Monthly TEXT,
  SIP_MinAmt_Quarterly TEXT, SIP_MinAmt_HalfYearly TEXT, SIP_Min_Inst_Daily TEXT, SIP_Min_Inst_Weekly TEXT, SIP_Min_Inst_Fortnightly TEXT,
  SIP_Min_Inst_Monthly TEXT, SIP_Min_Inst_Quarterly TEXT, SIP_Min_Inst_HalfYearly TEXT, STP_Flag TEXT, STP_Out_Fixed_Available TEXT,
  STP_Out_Cap_App_Available TEXT, STP_In_Available TEXT, STP_Frequency TEXT, STP_Avaliable_Dt_Daily TEXT, STP_Avaliable_Dt_Weekly TEXT,
  STP_Avaliable_Dt_Fortnightly TEXT, STP_Avaliable_Dt_Monthly TEXT, STP_Avaliable_Dt_Quarterly TEXT, STP_Avaliable_Dt_HalfYearly TEXT,
  STP_Amt_Daily TEXT, STP_Amt_Weekly TEXT, STP_Amt_Fortnightly TEXT, STP_Amt_Monthly TEXT, STP_Amt_Quarterly TEXT, STP_Amt_HalfYearly TEXT,
  STP_Min_Inst_Daily TEXT, STP_Min_Inst_Weekly TEXT, STP_Min_Inst_Fortnightly TEXT, STP_Min_Inst_Monthly TEXT, STP_Min_Inst_Quarterly TEXT,
  STP_Min_Inst_HalfYearly TEXT, STP_Min_Balance_Amount TEXT, SWP_Flag TEXT, SWP_Fixed_Available TEXT, SWPCap_App_Available TEXT,
  SWP_Frequency TEXT, SWP_Avaliable_Dt_Daily TEXT, SWP_Avaliable_Dt_Weekly TEXT, SWP_Avaliable_Dt_Fortnightly TEXT,
  SWP_Avaliable_Dt_Monthly TEXT, SWP_Avaliable_Dt_Quarterly TEXT, SWP_Avaliable_Dt_HalfYearly TEXT, SWP_MinAmt_Daily TEXT,
  SWP_MinAmt_Weekly TEXT, SWP_MinAmt_Fortnightly TEXT, SWP_MinAmt_Monthly TEXT, SWP_MinAmt_Quarterly TEXT, SWP_MinAmt_HalfYearly TEXT,
  SWP_Min_Inst_Daily TEXT, SWP_Min_Inst_Weekly TEXT, SWP_Min_Inst_Fortnightly TEXT, SWP_Min_Inst_Monthly TEXT, SWP_Min_Inst_Quarterly TEXT,
  SWP_Min_Inst_HalfYearly TEXT, SWP_Min_Balance_Amount TEXT, Holding_Mode TEXT, Remarks TEXT, Status TEXT, LockInPeriod TEXT,
  Expenses TEXT, DividendPolicy TEXT, FundManager TEXT, BenchMarkIndex TEXT, AssetAllocationDetails TEXT, sRTASchemeCode TEXT,
  dtProcessDate TEXT, TaxsavingFlag TEXT, RatingAgency TEXT, Rating TEXT, FMPMaturityDays TEXT, TransferINFlag TEXT, NRIFlag TEXT,
  BSEUniqueNumber TEXT, NSETokenNumber TEXT, SchemeType TEXT, SchemeURL TEXT, ISINCode TEXT,
  ImportBatchId VARCHAR(20), KEY (ImportBatchId)
);

-- A group's scheme basket: the schemes its clients are offered.
CREATE TABLE IF NOT EXISTS tbl_MFSchemeBasket (
  sGroupId VARCHAR(10) NOT NULL,
  nSchemeCode INT NOT NULL,
  PRIMARY KEY (sGroupId, nSchemeCode)
);

CREATE TABLE IF NOT EXISTS tbl_MFBulkSchemeMapping (
  nId INT NOT NULL AUTO_INCREMENT PRIMARY KEY, sTransactionId VARCHAR(40), sSchemeCode VARCHAR(15), sGroupId VARCHAR(10), sEnteredBy VARCHAR(20)
);

CREATE TABLE IF NOT EXISTS tbl_MFBulkEUINClientMapping (
  nId INT NOT NULL AUTO_INCREMENT PRIMARY KEY, sGroupId VARCHAR(10), sClientId VARCHAR(10), nExchangeCode VARCHAR(5), sAMCCode VARCHAR(15),
  sEUINCode VARCHAR(10), nDefault VARCHAR(1), sAction VARCHAR(1), sEnteredBy VARCHAR(20)
);

-- The AMC code mappings' uploads, by the user who uploads them.
CREATE TABLE IF NOT EXISTS tbl_MFBulkAMCStateWiseMapping (
  nId INT NOT NULL AUTO_INCREMENT PRIMARY KEY, sAMCCode VARCHAR(15), sStateCode VARCHAR(20), sAMCStateCode VARCHAR(20), sEnteredBy VARCHAR(20)
);
CREATE TABLE IF NOT EXISTS tbl_MFBulkAMCCityWiseMapping (
  nId INT NOT NULL AUTO_INCREMENT PRIMARY KEY, sAMCCode VARCHAR(15), sCityCode VARCHAR(20), sAMCStateCode VARCHAR(20), sEnteredBy VARCHAR(20)
);
CREATE TABLE IF NOT EXISTS tbl_MFBulkAMTaxStatusWiseMapping (
  nId INT NOT NULL AUTO_INCREMENT PRIMARY KEY, sAMCCode VARCHAR(15), sTaxStatusCode VARCHAR(20), sAMCStateCode VARCHAR(20), sEnteredBy VARCHAR(20)
);
CREATE TABLE IF NOT EXISTS tbl_MFBulkAMCOccupationWiseMapping (
  nId INT NOT NULL AUTO_INCREMENT PRIMARY KEY, sAMCCode VARCHAR(15), sOccupationCode VARCHAR(20), sAMCStateCode VARCHAR(20), sEnteredBy VARCHAR(20)
);
CREATE TABLE IF NOT EXISTS tbl_MFBulkAMCPayoutWiseMapping (
  nId INT NOT NULL AUTO_INCREMENT PRIMARY KEY, sAMCCode VARCHAR(15), sBankId VARCHAR(20), sAMCPayoutCode VARCHAR(20), sEnteredBy VARCHAR(20)
);

-- An AMC's own code for one of ours: sType S state, C city, T tax status, O occupation, P payout (by bank
-- id; the RTA export's sAMCPayoutCode, db/mf_rta.sql).
CREATE TABLE IF NOT EXISTS tbl_MFAMCCodeMapping (
  sType CHAR(1) NOT NULL,
  sAMCCode VARCHAR(15) NOT NULL,
  sCode VARCHAR(20) NOT NULL,
  sMappedCode VARCHAR(20) NOT NULL,
  PRIMARY KEY (sType, sAMCCode, sCode)
);

-- A user's last upload of a mapping type: each row inserted (I), modified (M) or refused (E).
CREATE TABLE IF NOT EXISTS tbl_MFAMCUploadLog (
  sEnteredBy VARCHAR(20) NOT NULL,
  sType CHAR(1) NOT NULL,
  sCode VARCHAR(20),
  sMappedCode VARCHAR(20),
  sStatus CHAR(1) NOT NULL,
  sErrorMessage VARCHAR(100) NOT NULL,
  KEY (sEnteredBy, sType)
);

DELIMITER //

-- The BSE NAV file of an import: each row's NAV goes to the schemes its BSE scheme code or ISIN names;
-- 0 the rows that name none.
CREATE OR REPLACE PROCEDURE stp_MFImportNAVBSE(p_ImportId VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFNAV SELECT n.sSchemeCode, n.sISIN, n.sNAV, n.dtNAVDate, m.nSchemeCode FROM tbl_MFtmpBSENAV n
    LEFT JOIN tbl_MFSchemeMaster m ON (n.sISIN <> '' AND m.sISIN = n.sISIN) OR m.nSchemeCode IN (SELECT nSchemeCode FROM tbl_MFExchangeSchemeMaster
      WHERE nExchangeCode = 3 AND sExchSchemeCode = n.sSchemeCode)
    WHERE n.sTransactionId = p_ImportId;
  INSERT INTO tbl_MFNAVDetails (nSchemeCode, dtNAVDate, nNAV) SELECT nSchemeCode, fn_MFToDate(dtNAVDate), NULLIF(NULLIF(sNAV, ''), '-1')
    FROM t_MFNAV WHERE nSchemeCode IS NOT NULL ON DUPLICATE KEY UPDATE nNAV = VALUES(nNAV);
  SELECT sSchemeCode, sISIN FROM t_MFNAV WHERE nSchemeCode IS NULL;
END //

-- The NSE NAV file of an import: by NSE symbol or ISIN; 0 the rows that name no scheme.
CREATE OR REPLACE PROCEDURE stp_MFImportNAVNSE(p_ImportId VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFNAV SELECT n.sISIN, n.sOption, n.sSymbol, n.sNAV, n.dtNAVDate, m.nSchemeCode FROM tbl_MFtmpNSENAV n
    LEFT JOIN tbl_MFSchemeMaster m ON (n.sISIN <> '' AND m.sISIN = n.sISIN) OR m.nSchemeCode IN (SELECT nSchemeCode FROM tbl_MFExchangeSchemeMaster
      WHERE nExchangeCode = 2 AND sExchSchemeCode = n.sSymbol)
    WHERE n.sTransactionId = p_ImportId;
  INSERT INTO tbl_MFNAVDetails (nSchemeCode, dtNAVDate, nNAV) SELECT nSchemeCode, fn_MFToDate(dtNAVDate), NULLIF(NULLIF(sNAV, ''), '-1')
    FROM t_MFNAV WHERE nSchemeCode IS NOT NULL ON DUPLICATE KEY UPDATE nNAV = VALUES(nNAV);
  SELECT sISIN, sOption, sSymbol FROM t_MFNAV WHERE nSchemeCode IS NULL;
END //

-- The scheme master file of a batch: each row whose AMC is in the master adds or changes its scheme (by
-- AMC, AMC scheme code and option) and the transaction types it allows (flags 1 or Y); 0 the counts, 1
-- the rows refused. The only caller passes no list of allowed AMCs (p_AllowedAMCXML).
CREATE OR REPLACE PROCEDURE stp_MFTPILImportSchemeDetails(p_AllowedAMCXML MEDIUMTEXT, p_BatchId VARCHAR(20), p_FileType VARCHAR(10))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFImport SELECT s.*, IF(a.sAMCCode IS NULL, 'AMC code does not exist',
      IF(IFNULL(s.AMC_Scheme_Code, '') = '' OR IFNULL(s.Scheme_Name, '') = '', 'AMC scheme code or scheme name is not provided', '')) AS sErrorDesc
    FROM tbl_MFtmpMasterScheme s LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = s.AMC_Code WHERE s.ImportBatchId = p_BatchId;
  INSERT INTO tbl_MFSchemeMaster (sAMCSchemeCode, sSchemeName, sAMCCode, sPlanCode, sOptionCode, nDeleteFlag, sRTASchemeCode, sAMFISchemeCode, sISIN,
      sBSEUniqueNo, sNSETokenNo, sURL, bNFO, bTaxSaving, bTransferIn, bNRIAllowed)
    SELECT AMC_Scheme_Code, Scheme_Name, AMC_Code, IFNULL(PlanCode, ''), IFNULL(OptionCode, ''), IF(Status IN ('0', 'I'), 0, 1), IFNULL(sRTASchemeCode, ''),
      IFNULL(AMFI_Code, ''), IFNULL(ISINCode, ''), IFNULL(BSEUniqueNumber, ''), IFNULL(NSETokenNumber, ''), IFNULL(SchemeURL, ''), IFNULL(NFO_Flag, '') IN ('1', 'Y'),
      IFNULL(TaxsavingFlag, '') IN ('1', 'Y'), IFNULL(TransferINFlag, '') IN ('1', 'Y'), IFNULL(NRIFlag, '') IN ('1', 'Y')
    FROM t_MFImport WHERE sErrorDesc = ''
    ON DUPLICATE KEY UPDATE sSchemeName = VALUES(sSchemeName), sPlanCode = VALUES(sPlanCode), nDeleteFlag = VALUES(nDeleteFlag),
      sRTASchemeCode = VALUES(sRTASchemeCode), sAMFISchemeCode = VALUES(sAMFISchemeCode), sISIN = VALUES(sISIN), sBSEUniqueNo = VALUES(sBSEUniqueNo),
      sNSETokenNo = VALUES(sNSETokenNo), sURL = VALUES(sURL), bNFO = VALUES(bNFO), bTaxSaving = VALUES(bTaxSaving), bTransferIn = VALUES(bTransferIn),
      bNRIAllowed = VALUES(bNRIAllowed);
  REPLACE INTO tbl_MFSchemeTransactionType SELECT m.nSchemeCode, x.sTransType, IF(x.sFlag IN ('1', 'Y'), 1, 0)
    FROM (SELECT AMC_Code, AMC_Scheme_Code, OptionCode, 'P' AS sTransType, PurchaseFlag AS sFlag FROM t_MFImport WHERE sErrorDesc = ''
      UNION ALL SELECT AMC_Code, AMC_Scheme_Code, OptionCode, 'R', RedemptionFlag FROM t_MFImport WHERE sErrorDesc = ''
      UNION ALL SELECT AMC_Code, AMC_Scheme_Code, OptionCode, 'SIP', SIP_Flag FROM t_MFImport WHERE sErrorDesc = ''
      UNION ALL SELECT AMC_Code, AMC_Scheme_Code, OptionCode, 'SWP', SWP_Flag FROM t_MFImport WHERE sErrorDesc = ''
      UNION ALL SELECT AMC_Code, AMC_Scheme_Code, OptionCode, 'STP', STP_Flag FROM t_MFImport WHERE sErrorDesc = ''
      UNION ALL SELECT AMC_Code, AMC_Scheme_Code, OptionCode, 'Switch', Switch_Flag FROM t_MFImport WHERE sErrorDesc = '') x
    JOIN tbl_MFSchemeMaster m ON m.sAMCCode = x.AMC_Code AND m.sAMCSchemeCode = x.AMC_Scheme_Code AND m.sOptionCode = IFNULL(x.OptionCode, '');
  SELECT COUNT(*) AS ReceivedCount, COUNT(IF(sErrorDesc = '', NULL, 1)) AS BadCount, COUNT(IF(sErrorDesc = '', 1, NULL)) AS ProcessedCount FROM t_MFImport;
  SELECT AMC_Scheme_Code, sErrorDesc FROM t_MFImport WHERE sErrorDesc <> '';
END //

CREATE OR REPLACE PROCEDURE stp_MFDeleteMappedScheme(p_GroupId VARCHAR(10))
BEGIN
  DELETE FROM tbl_MFSchemeBasket WHERE sGroupId = p_GroupId;
END //

-- The group scheme mapping upload of a transaction id: each scheme (by code) goes into its group's
-- basket; 0 the counts, 1 the rows refused (SchemeCode, GroupId, ErrorMessage).
CREATE OR REPLACE PROCEDURE stp_MFUploadSchemeMapping(p_TransactionId VARCHAR(40), p_EnteredBy VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFUpload SELECT b.sSchemeCode, b.sGroupId, m.nSchemeCode FROM tbl_MFBulkSchemeMapping b
    LEFT JOIN tbl_MFSchemeMaster m ON CAST(m.nSchemeCode AS CHAR) = b.sSchemeCode WHERE b.sTransactionId = p_TransactionId;
  INSERT IGNORE INTO tbl_MFSchemeBasket SELECT sGroupId, nSchemeCode FROM t_MFUpload WHERE nSchemeCode IS NOT NULL;
  SELECT COUNT(*) AS TotalRecords, COUNT(nSchemeCode) AS InsertedRecords, COUNT(*) - COUNT(nSchemeCode) AS ErrorRecords FROM t_MFUpload;
  SELECT sSchemeCode AS SchemeCode, sGroupId AS GroupId, 'Scheme code does not exist' AS ErrorMessage FROM t_MFUpload WHERE nSchemeCode IS NULL;
END //

-- The EUIN client mapping upload of a user: action 1 maps the client's EUIN at the AMC on the exchange
-- (Y the default), 0 removes it; 0 the rows refused (the file's seven columns and ErrorMessage).
CREATE OR REPLACE PROCEDURE stp_MFEUINClientMappingUpload(p_EnteredBy VARCHAR(20), p_EnteredByGroupId VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFUpload SELECT b.*, a.sAMCCode IS NOT NULL AS bValid FROM tbl_MFBulkEUINClientMapping b
    LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = b.sAMCCode WHERE b.sEnteredBy = p_EnteredBy;
  DELETE FROM tbl_MFBulkEUINClientMapping WHERE sEnteredBy = p_EnteredBy;
  DELETE m FROM tbl_MFEUINClientMapping m JOIN t_MFUpload u ON u.sGroupId = m.sGroupId AND u.sClientId = m.sClientId
    AND u.nExchangeCode = m.nExchangeCode AND u.sAMCCode = m.sAMCCode AND u.sEUINCode = m.sEUINCode WHERE u.sAction = '0';
  REPLACE INTO tbl_MFEUINClientMapping SELECT sGroupId, sClientId, nExchangeCode, sAMCCode, sEUINCode, nDefault FROM t_MFUpload
    WHERE sAction = '1' AND bValid;
  SELECT sGroupId AS GroupId, sClientId AS ClientId, nExchangeCode AS ExchangeCode, sAMCCode AS AMCCode, sEUINCode AS EUINCode, nDefault AS `Default`,
    sAction AS Action, 'AMC code does not exist' AS ErrorMessage FROM t_MFUpload WHERE NOT bValid;
END //

-- An AMC code mapping upload (t_MFUpload: sAMCCode, sCode, sMappedCode) of type p_Type: rows of an AMC in
-- the master add or change the mapping, the others are refused; the user's upload log keeps the outcome.
CREATE OR REPLACE PROCEDURE stp_MFSaveAMCCodeMapping(p_Type CHAR(1), p_EnteredBy VARCHAR(20))
BEGIN
  DELETE FROM tbl_MFAMCUploadLog WHERE sEnteredBy = p_EnteredBy AND sType = p_Type;
  INSERT INTO tbl_MFAMCUploadLog SELECT p_EnteredBy, p_Type, u.sCode, u.sMappedCode,
      IF(a.sAMCCode IS NULL, 'E', IF(m.sCode IS NULL, 'I', 'M')), IF(a.sAMCCode IS NULL, 'AMC code does not exist', '')
    FROM t_MFUpload u LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = u.sAMCCode
    LEFT JOIN tbl_MFAMCCodeMapping m ON m.sType = p_Type AND m.sAMCCode = u.sAMCCode AND m.sCode = u.sCode;
  INSERT INTO tbl_MFAMCCodeMapping SELECT p_Type, u.sAMCCode, u.sCode, u.sMappedCode FROM t_MFUpload u JOIN tbl_MFAMCMaster a ON a.sAMCCode = u.sAMCCode
    ON DUPLICATE KEY UPDATE sMappedCode = VALUES(sMappedCode);
END //

CREATE OR REPLACE PROCEDURE stp_MFUploadAMCStateWiseMapping(p_EnteredBy VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFUpload SELECT sAMCCode, sStateCode AS sCode, sAMCStateCode AS sMappedCode FROM tbl_MFBulkAMCStateWiseMapping
    WHERE sEnteredBy = p_EnteredBy;
  DELETE FROM tbl_MFBulkAMCStateWiseMapping WHERE sEnteredBy = p_EnteredBy;
  CALL stp_MFSaveAMCCodeMapping('S', p_EnteredBy);
END //

CREATE OR REPLACE PROCEDURE stp_MFUploadAMCCityWiseMapping(p_EnteredBy VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFUpload SELECT sAMCCode, sCityCode AS sCode, sAMCStateCode AS sMappedCode FROM tbl_MFBulkAMCCityWiseMapping
    WHERE sEnteredBy = p_EnteredBy;
  DELETE FROM tbl_MFBulkAMCCityWiseMapping WHERE sEnteredBy = p_EnteredBy;
  CALL stp_MFSaveAMCCodeMapping('C', p_EnteredBy);
END //

CREATE OR REPLACE PROCEDURE stp_MFUploadAMCTaxStatusWiseMapping(p_EnteredBy VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFUpload SELECT sAMCCode, sTaxStatusCode AS sCode, sAMCStateCode AS sMappedCode FROM tbl_MFBulkAMTaxStatusWiseMapping
    WHERE sEnteredBy = p_EnteredBy;
  DELETE FROM tbl_MFBulkAMTaxStatusWiseMapping WHERE sEnteredBy = p_EnteredBy;
  CALL stp_MFSaveAMCCodeMapping('T', p_EnteredBy);
END //

CREATE OR REPLACE PROCEDURE stp_MFUploadAMCOccupationWiseMapping(p_EnteredBy VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFUpload SELECT sAMCCode, sOccupationCode AS sCode, sAMCStateCode AS sMappedCode FROM tbl_MFBulkAMCOccupationWiseMapping
    WHERE sEnteredBy = p_EnteredBy;
  DELETE FROM tbl_MFBulkAMCOccupationWiseMapping WHERE sEnteredBy = p_EnteredBy;
  CALL stp_MFSaveAMCCodeMapping('O', p_EnteredBy);
END //

CREATE OR REPLACE PROCEDURE stp_MFUploadPayoutWiseMapping(p_EnteredBy VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFUpload SELECT sAMCCode, sBankId AS sCode, sAMCPayoutCode AS sMappedCode FROM tbl_MFBulkAMCPayoutWiseMapping
    WHERE sEnteredBy = p_EnteredBy;
  DELETE FROM tbl_MFBulkAMCPayoutWiseMapping WHERE sEnteredBy = p_EnteredBy;
  CALL stp_MFSaveAMCCodeMapping('P', p_EnteredBy);
END //

-- A user's last upload of a mapping type: 0 the counts, 1 the rows refused.
CREATE OR REPLACE PROCEDURE stp_MFGetAMCUploadErrorLogs(p_EnteredBy VARCHAR(20), p_Type CHAR(1))
BEGIN
  SELECT COUNT(IF(sStatus = 'I', 1, NULL)) AS InsertedRecords, COUNT(IF(sStatus = 'M', 1, NULL)) AS ModifiedRecords,
    COUNT(IF(sStatus = 'E', 1, NULL)) AS ErrorRecords FROM tbl_MFAMCUploadLog WHERE sEnteredBy = p_EnteredBy AND sType = p_Type;
  SELECT sCode, sMappedCode, sErrorMessage FROM tbl_MFAMCUploadLog WHERE sEnteredBy = p_EnteredBy AND sType = p_Type AND sStatus = 'E';
END //

DELIMITER ;
