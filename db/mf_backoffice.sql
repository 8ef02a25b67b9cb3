-- MF back office (MFManager, MFCommonMethods): the exchange rules master, the scheduled jobs, the
-- trigger book with the index data, the TPIL configuration, the payment-gateway merchants, their
-- mapped banks and the brokerage, unique ids, the master cache and a scheme's name. A NULL
-- argument, as the stand-in binds for values a call leaves off, counts as not given.

-- Exchanges: 1 AMC (RTA), 2 NSE, 3 BSE; nMaskExchangeCode is the exchange's bit in a user's
-- allowed-exchange mask (1, 2, 4).
CREATE TABLE IF NOT EXISTS tbl_MFExchangeMaster (
  nExchangeCode INT NOT NULL PRIMARY KEY,
  nMaskExchangeCode INT NOT NULL,
  sExchangeName VARCHAR(20) NOT NULL,
  nStatus INT NOT NULL DEFAULT 1,
  sClientId VARCHAR(50) NOT NULL DEFAULT '',
  sMemberId VARCHAR(50) NOT NULL DEFAULT '',
  sPassword VARCHAR(100) NOT NULL DEFAULT '',
  sServiceURL VARCHAR(500) NOT NULL DEFAULT '',
  sMFDUserId VARCHAR(50) NOT NULL DEFAULT '',
  sMFDMemberId VARCHAR(50) NOT NULL DEFAULT '',
  sMFDPassword VARCHAR(100) NOT NULL DEFAULT ''
);
INSERT IGNORE INTO tbl_MFExchangeMaster (nExchangeCode, nMaskExchangeCode, sExchangeName) VALUES (1, 1, 'AMC'), (2, 2, 'NSE'), (3, 4, 'BSE');

-- Operations a job can run, by MFConstants.OperationType, named as MFCommonMethods.GetOperationText names them.
CREATE TABLE IF NOT EXISTS tbl_MFScheduleOperation (
  nOperationType INT NOT NULL PRIMARY KEY,
  sOperationName VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO tbl_MFScheduleOperation VALUES (1, 'Export Transaction'), (2, 'Import Transaction'), (3, 'Place Systematic Orders'),
  (4, 'Import NAV'), (5, 'Import NSE NAV'), (6, 'Export NCT'), (7, 'Export NFO Transaction'), (8, 'EOD Process'), (9, 'TPIL Uploads'),
  (10, 'Import BSE Scheme Master'), (11, 'Import BSE NAV'), (12, 'Export BSE Transaction'), (13, 'Import BSE Redemption'),
  (14, 'Import BSE Allotment'), (15, 'Import NSE Scheme Master'), (16, 'Import NSE Success Allotment'), (17, 'Import NSE Success Redemption'),
  (18, 'Import NSE NAV'), (19, 'Export NSE Transaction'), (20, 'Import NSE Transaction'), (21, 'Import NSE Reject Allotment'),
  (22, 'Import NSE Reject Redemption'), (23, 'Place Trigger Order'), (24, 'Place Post Cutoff Park Order'),
  (25, 'Update Mandate Status Online'), (26, 'Mandate Report'), (27, 'Place BSE Systematic Orders'), (28, 'Provisional Import BSE');

-- A job: an operation run at a time of day; a purchase cut-off amount limits an export to the
-- purchases of at least that amount (NULL: all).
CREATE TABLE IF NOT EXISTS tbl_MFScheduledJobs (
  nSchedularId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  sScheduleType VARCHAR(20) NOT NULL,
  sScheduleMode VARCHAR(20) NOT NULL,
  nOperationType INT NOT NULL,
  dtScheduleTime TIME NOT NULL,
  bCutoffAllowed BOOLEAN NOT NULL DEFAULT FALSE,
  nPurchaseCutoffAmt DECIMAL(15,2) NULL,
  bNFOTransactionsOnly BOOLEAN NOT NULL DEFAULT FALSE
);

-- Trigger orders: a purchase or redemption placed when a scheme's NAV (sTriggerType NAV) or an
-- index (INDEX: nToken in segment nMarketSegmentId) reaches nTriggerVal. nStatus 1 pending,
-- 2 placed, 3 failed, 4 cancelled.
CREATE TABLE IF NOT EXISTS tbl_MFTriggerOrders (
  nTriggerID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  sGroupId VARCHAR(20) NOT NULL,
  sClientId VARCHAR(50) NOT NULL,
  nSchemeCode INT NOT NULL,
  sTransactionType VARCHAR(6) NOT NULL,
  nExchangeCode INT NOT NULL,
  sTransactionMode VARCHAR(5) NOT NULL DEFAULT '',
  sClientAccountNo VARCHAR(30) NOT NULL DEFAULT '',
  sPurchaseType VARCHAR(5) NOT NULL DEFAULT '',
  sTriggerType VARCHAR(10) NOT NULL,
  nTriggerVal DECIMAL(18,4) NOT NULL,
  sCloseAccount VARCHAR(5) NOT NULL DEFAULT '',
  nAmount DECIMAL(18,4) NOT NULL DEFAULT 0,
  nRedeemUnits DECIMAL(18,4) NOT NULL DEFAULT 0,
  nToken INT NOT NULL DEFAULT 0,
  nMarketSegmentId INT NOT NULL DEFAULT 0,
  sCreatedBy VARCHAR(50) NOT NULL DEFAULT '',
  sRemarks VARCHAR(255) NOT NULL DEFAULT '',
  nAutoFundAllocation INT NOT NULL DEFAULT 0,
  nStatus INT NOT NULL DEFAULT 1,
  sProcessedVal VARCHAR(30) NOT NULL DEFAULT '',
  nTransactionID INT NULL,
  dRegistrationDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- What happened to a trigger order: added, modified, cancelled, placed or failed.
CREATE TABLE IF NOT EXISTS tbl_MFTriggerOrderHistory (
  nHistoryId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  nTriggerID INT NOT NULL,
  sAction VARCHAR(10) NOT NULL,
  nStatus INT NOT NULL,
  nTriggerVal DECIMAL(18,4) NOT NULL,
  nAmount DECIMAL(18,4) NOT NULL,
  nRedeemUnits DECIMAL(18,4) NOT NULL,
  sRemarks VARCHAR(255) NOT NULL,
  dtActionDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (nTriggerID)
);

-- The ODIN feed's indices and their last values, by market segment and token.
CREATE TABLE IF NOT EXISTS tbl_MFIndexInfo (
  nMarketSegmentId INT NOT NULL,
  nToken INT NOT NULL,
  sIndexName VARCHAR(50) NOT NULL,
  nCurrentIndexValue INT NOT NULL DEFAULT 0,
  nPointsChange INT NOT NULL DEFAULT 0,
  nPercentageChange INT NOT NULL DEFAULT 0,
  nHigh DECIMAL(18,2) NOT NULL DEFAULT 0,
  nLow DECIMAL(18,2) NOT NULL DEFAULT 0,
  PRIMARY KEY (nMarketSegmentId, nToken)
);

-- The TPIL configuration: one row, "1:rta$rta|2:amc$amc|3:plan|4:nav".
CREATE TABLE IF NOT EXISTS tbl_MFTPILConfig (
  nId INT NOT NULL PRIMARY KEY,
  sTPILConfig TEXT NOT NULL
);

-- Payment-gateway vendors (merchants), by bank (vendor) id.
CREATE TABLE IF NOT EXISTS tbl_MFPGMerchantDetails (
  sBankId VARCHAR(20) NOT NULL PRIMARY KEY,
  sBankName VARCHAR(100) NOT NULL,
  sBankURL VARCHAR(500) NOT NULL,
  sReturnURL VARCHAR(500) NOT NULL,
  nGroupId INT NOT NULL DEFAULT 0,
  sInterfaceType VARCHAR(20) NOT NULL DEFAULT '',
  bStatus BOOLEAN NOT NULL DEFAULT TRUE,
  bBlockThirdParty BOOLEAN NOT NULL DEFAULT FALSE,
  bReconciliation BOOLEAN NOT NULL DEFAULT FALSE,
  sReconciliationURL VARCHAR(500) NOT NULL DEFAULT '',
  sMemberLoginId VARCHAR(50) NOT NULL DEFAULT '',
  sMemberPassword VARCHAR(100) NOT NULL DEFAULT '',
  sProductName VARCHAR(50) NOT NULL DEFAULT '',
  sMerchantId VARCHAR(50) NOT NULL DEFAULT '',
  sModifiedBy VARCHAR(50) NOT NULL DEFAULT ''
);

-- A bank's id at a vendor.
CREATE TABLE IF NOT EXISTS tbl_MFPGBankMapping (
  sVendorId VARCHAR(20) NOT NULL,
  sBankId VARCHAR(20) NOT NULL,
  sMappedBankId VARCHAR(20) NOT NULL,
  PRIMARY KEY (sVendorId, sBankId)
);

-- The brokerage charged on a payment: one row; nBrokerageType 1 percentage, 2 flat value.
CREATE TABLE IF NOT EXISTS tbl_MFBrokerage (
  nId INT NOT NULL PRIMARY KEY,
  nBrokerageType INT NOT NULL,
  nPercentage DECIMAL(9,4) NOT NULL,
  nFlatValue DECIMAL(15,2) NOT NULL,
  sModifiedBy VARCHAR(50) NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS tbl_MFUniqueIdCounter (
  sModuleName VARCHAR(50) NOT NULL,
  sCounterName VARCHAR(50) NOT NULL,
  nValue BIGINT NOT NULL,
  PRIMARY KEY (sModuleName, sCounterName)
);

DELIMITER //

-- Exchange rules (MFManager.GetExchangeMaster, SaveExchangeMaster: 0 saved, -1 no such exchange).
CREATE OR REPLACE PROCEDURE stp_MFGetExchangeMaster()
BEGIN
  SELECT * FROM tbl_MFExchangeMaster ORDER BY nExchangeCode;
END //

CREATE OR REPLACE PROCEDURE stp_MFSaveExchangeMaster(p_ExchangeCode INT, p_Status INT, p_ClientId VARCHAR(50), p_MemberId VARCHAR(50),
  p_Password VARCHAR(100), p_ServiceURL VARCHAR(500), p_MFDUserId VARCHAR(50), p_MFDMemberId VARCHAR(50), p_MFDPassword VARCHAR(100))
BEGIN
  IF EXISTS (SELECT 1 FROM tbl_MFExchangeMaster WHERE nExchangeCode = p_ExchangeCode) THEN
    UPDATE tbl_MFExchangeMaster SET nStatus = p_Status, sClientId = IFNULL(p_ClientId, ''), sMemberId = IFNULL(p_MemberId, ''),
      sPassword = IFNULL(p_Password, ''), sServiceURL = IFNULL(p_ServiceURL, ''), sMFDUserId = IFNULL(p_MFDUserId, ''),
      sMFDMemberId = IFNULL(p_MFDMemberId, ''), sMFDPassword = IFNULL(p_MFDPassword, '')
      WHERE nExchangeCode = p_ExchangeCode;
    SELECT 0;
  ELSE
    SELECT -1;
  END IF;
END //

-- Scheduled jobs (MFManager.GetScheduledJobs: 0 or NULL lists all; InsertUpdateScheduleJobs).
-- The time comes in as HH:mm[:ss]. A: 0 added, -3 the operation stands at that time already;
-- E: 0 saved, -3 as for A; D: 0 deleted, -1 no such job.
CREATE OR REPLACE PROCEDURE stp_MFGetScheduledJobs(p_SchedularId INT)
BEGIN
  SELECT j.nSchedularId, j.sScheduleType, j.sScheduleMode, j.nOperationType, o.sOperationName, TIME_FORMAT(j.dtScheduleTime, '%H:%i') AS dtScheduleTime,
    j.bCutoffAllowed, j.nPurchaseCutoffAmt, j.bNFOTransactionsOnly
    FROM tbl_MFScheduledJobs j LEFT JOIN tbl_MFScheduleOperation o ON o.nOperationType = j.nOperationType
    WHERE IFNULL(p_SchedularId, 0) = 0 OR j.nSchedularId = p_SchedularId ORDER BY j.dtScheduleTime, j.nSchedularId;
END //

CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateScheduleJobs(p_SchedularId INT, p_ScheduleType VARCHAR(20), p_ScheduleMode VARCHAR(20), p_OperationType INT,
  p_ScheduleTime VARCHAR(20), p_Mode CHAR(1), p_CutoffAllowed BOOLEAN, p_PurchaseCutoffAmt VARCHAR(20), p_NFOTransactionsOnly BOOLEAN)
BEGIN
  DECLARE v_Time TIME DEFAULT CAST(NULLIF(p_ScheduleTime, '') AS TIME);
  IF p_Mode = 'D' THEN
    DELETE FROM tbl_MFScheduledJobs WHERE nSchedularId = p_SchedularId;
    SELECT IF(ROW_COUNT() > 0, 0, -1);
  ELSEIF EXISTS (SELECT 1 FROM tbl_MFScheduledJobs WHERE nOperationType = p_OperationType AND dtScheduleTime = v_Time
      AND (p_Mode = 'A' OR nSchedularId <> p_SchedularId)) THEN
    SELECT -3;
  ELSEIF p_Mode = 'A' THEN
    INSERT INTO tbl_MFScheduledJobs (sScheduleType, sScheduleMode, nOperationType, dtScheduleTime, bCutoffAllowed, nPurchaseCutoffAmt, bNFOTransactionsOnly)
      VALUES (p_ScheduleType, p_ScheduleMode, p_OperationType, v_Time, p_CutoffAllowed, NULLIF(p_PurchaseCutoffAmt, ''), p_NFOTransactionsOnly);
    SELECT 0;
  ELSE
    UPDATE tbl_MFScheduledJobs SET sScheduleType = p_ScheduleType, sScheduleMode = p_ScheduleMode, nOperationType = p_OperationType, dtScheduleTime = v_Time,
      bCutoffAllowed = p_CutoffAllowed, nPurchaseCutoffAmt = NULLIF(p_PurchaseCutoffAmt, ''), bNFOTransactionsOnly = p_NFOTransactionsOnly
      WHERE nSchedularId = p_SchedularId;
    SELECT 0;
  END IF;
END //

-- The times an operation, given by its name, is scheduled at (MFManager.GetTriggerScheduleTime).
CREATE OR REPLACE PROCEDURE stp_MFGetScheduleTriggerTime(p_OperationName VARCHAR(50))
BEGIN
  SELECT TIME_FORMAT(j.dtScheduleTime, '%h:%i %p') AS TriggerTime
    FROM tbl_MFScheduledJobs j JOIN tbl_MFScheduleOperation o ON o.nOperationType = j.nOperationType
    WHERE o.sOperationName = p_OperationName ORDER BY j.dtScheduleTime;
END //

-- Trigger book (MFManager.InsertTriggerOrder, GetTriggerOrders, CancelTriggerOrder,
-- GetTriggerBookHistory). ADD adds an order, EDIT changes the client's pending order p_TriggerId;
-- both return its id (NULL when there is no such order). Cancel touches only the client's pending order: no row when there is none.
CREATE OR REPLACE PROCEDURE stp_MFAddTriggerOrders(p_GroupId VARCHAR(20), p_ClientId VARCHAR(50), p_SchemeCode INT, p_TransactionType VARCHAR(6),
  p_ExchangeCode INT, p_TransactionMode VARCHAR(5), p_FolioNo VARCHAR(30), p_PurchaseType VARCHAR(5), p_TriggerType VARCHAR(10), p_TriggerVal DECIMAL(18,4),
  p_CloseAccount VARCHAR(5), p_Amount DECIMAL(18,4), p_RedeemUnits DECIMAL(18,4), p_Token INT, p_MarketSegmentId INT, p_CreatedBy VARCHAR(50),
  p_Remarks VARCHAR(255), p_UpdateFlag VARCHAR(5), p_TriggerId VARCHAR(20), p_AutoFundAllocation INT)
BEGIN
  DECLARE v_Id INT;
  DECLARE v_Rows INT;
  IF p_UpdateFlag = 'EDIT' THEN
    SET v_Id = p_TriggerId;
    UPDATE tbl_MFTriggerOrders SET nSchemeCode = p_SchemeCode, sTransactionType = p_TransactionType, nExchangeCode = p_ExchangeCode,
      sTransactionMode = IFNULL(p_TransactionMode, ''), sClientAccountNo = IFNULL(p_FolioNo, ''), sPurchaseType = IFNULL(p_PurchaseType, ''),
      sTriggerType = p_TriggerType, nTriggerVal = p_TriggerVal, sCloseAccount = IFNULL(p_CloseAccount, ''), nAmount = p_Amount,
      nRedeemUnits = p_RedeemUnits, nToken = p_Token, nMarketSegmentId = p_MarketSegmentId, sRemarks = IFNULL(p_Remarks, ''),
      nAutoFundAllocation = p_AutoFundAllocation
      WHERE nTriggerID = v_Id AND sClientId = p_ClientId AND sGroupId = p_GroupId AND nStatus = 1;
    SET v_Rows = ROW_COUNT();
  ELSE
    INSERT INTO tbl_MFTriggerOrders (sGroupId, sClientId, nSchemeCode, sTransactionType, nExchangeCode, sTransactionMode, sClientAccountNo, sPurchaseType,
      sTriggerType, nTriggerVal, sCloseAccount, nAmount, nRedeemUnits, nToken, nMarketSegmentId, sCreatedBy, sRemarks, nAutoFundAllocation)
      VALUES (p_GroupId, p_ClientId, p_SchemeCode, p_TransactionType, p_ExchangeCode, IFNULL(p_TransactionMode, ''), IFNULL(p_FolioNo, ''),
      IFNULL(p_PurchaseType, ''), p_TriggerType, p_TriggerVal, IFNULL(p_CloseAccount, ''), p_Amount, p_RedeemUnits, p_Token, p_MarketSegmentId,
      IFNULL(p_CreatedBy, ''), IFNULL(p_Remarks, ''), p_AutoFundAllocation);
    SET v_Id = LAST_INSERT_ID(), v_Rows = 1;
  END IF;
  INSERT INTO tbl_MFTriggerOrderHistory (nTriggerID, sAction, nStatus, nTriggerVal, nAmount, nRedeemUnits, sRemarks)
    SELECT nTriggerID, p_UpdateFlag, nStatus, nTriggerVal, nAmount, nRedeemUnits, sRemarks FROM tbl_MFTriggerOrders WHERE nTriggerID = v_Id AND v_Rows > 0;
  SELECT IF(v_Rows > 0, v_Id, NULL) AS nTriggerID;
END //

-- Filters: status 0, an empty type, scheme name, trigger type or AMC ('' or '0'), exchange 0 mean
-- all; an admin with no client id sees every client's orders.
CREATE OR REPLACE PROCEDURE stp_MFFetchTriggerOrder(p_ClientId VARCHAR(50), p_GroupId VARCHAR(20), p_Status INT, p_TransactionType VARCHAR(6),
  p_SchemeName VARCHAR(200), p_ExchangeCode INT, p_TriggerType VARCHAR(10), p_AMCCode VARCHAR(15), p_AdminUser INT)
BEGIN
  SELECT t.nTriggerID, t.sClientId, t.sGroupId, t.nSchemeCode, s.sSchemeName, s.sAMCCode, s.sAMCSchemeCode, t.sTransactionType, t.nExchangeCode,
    t.sTransactionMode, t.sClientAccountNo, t.sPurchaseType, t.sTriggerType, t.nTriggerVal, t.sCloseAccount, t.nAmount, t.nRedeemUnits,
    t.nToken, t.nMarketSegmentId, i.sIndexName, t.sRemarks, t.nAutoFundAllocation, t.nStatus,
    CASE t.nStatus WHEN 1 THEN 'Pending' WHEN 2 THEN 'Placed' WHEN 3 THEN 'Failed' WHEN 4 THEN 'Cancelled' END AS sStatus,
    t.sProcessedVal, t.nTransactionID, t.dRegistrationDate
    FROM tbl_MFTriggerOrders t LEFT JOIN tbl_MFSchemeMaster s ON s.nSchemeCode = t.nSchemeCode
    LEFT JOIN tbl_MFIndexInfo i ON i.nToken = t.nToken AND i.nMarketSegmentId = t.nMarketSegmentId
    WHERE ((p_AdminUser = 1 AND IFNULL(p_ClientId, '') = '') OR (t.sClientId = p_ClientId AND t.sGroupId = p_GroupId))
      AND (IFNULL(p_Status, 0) = 0 OR t.nStatus = p_Status) AND (IFNULL(p_TransactionType, '') = '' OR t.sTransactionType = p_TransactionType)
      AND (IFNULL(p_SchemeName, '') = '' OR s.sSchemeName LIKE CONCAT('%', p_SchemeName, '%')) AND (IFNULL(p_ExchangeCode, 0) = 0 OR t.nExchangeCode = p_ExchangeCode)
      AND (IFNULL(p_TriggerType, '') = '' OR t.sTriggerType = p_TriggerType) AND (IFNULL(p_AMCCode, '') IN ('', '0') OR s.sAMCCode = p_AMCCode)
    ORDER BY t.nTriggerID DESC;
END //

CREATE OR REPLACE PROCEDURE stp_MFCancelTriggerOrder(p_TriggerId INT, p_ClientId VARCHAR(50), p_GroupId VARCHAR(20))
BEGIN
  INSERT INTO tbl_MFTriggerOrderHistory (nTriggerID, sAction, nStatus, nTriggerVal, nAmount, nRedeemUnits, sRemarks)
    SELECT nTriggerID, 'CANCEL', 4, nTriggerVal, nAmount, nRedeemUnits, sRemarks FROM tbl_MFTriggerOrders
    WHERE nTriggerID = p_TriggerId AND sClientId = p_ClientId AND sGroupId = p_GroupId AND nStatus = 1;
  UPDATE tbl_MFTriggerOrders SET nStatus = 4 WHERE nTriggerID = p_TriggerId AND sClientId = p_ClientId AND sGroupId = p_GroupId AND nStatus = 1;
END //

CREATE OR REPLACE PROCEDURE stp_MFTriggerBookHistory(p_TriggerId INT)
BEGIN
  SELECT h.nTriggerID, h.sAction, h.nStatus, CASE h.nStatus WHEN 1 THEN 'Pending' WHEN 2 THEN 'Placed' WHEN 3 THEN 'Failed' WHEN 4 THEN 'Cancelled' END AS sStatus,
    h.nTriggerVal, h.nAmount, h.nRedeemUnits, h.sRemarks, h.dtActionDate
    FROM tbl_MFTriggerOrderHistory h WHERE h.nTriggerID = p_TriggerId ORDER BY h.nHistoryId;
END //

-- The ODIN feed's indices (MFManager.GetODINIndexList, GetODINIndexValue, GetTokenIndexName), by
-- market segment.
CREATE OR REPLACE PROCEDURE stp_MFGetODINIndexList(p_MarketSegmentId INT)
BEGIN
  SELECT nToken, sIndexName FROM tbl_MFIndexInfo WHERE nMarketSegmentId = p_MarketSegmentId ORDER BY sIndexName;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetODINIndexValue(p_MarketSegmentId INT, p_Token INT)
BEGIN
  SELECT nToken, sIndexName, nCurrentIndexValue, nPointsChange, nPercentageChange, nHigh, nLow
    FROM tbl_MFIndexInfo WHERE nMarketSegmentId = p_MarketSegmentId AND nToken = p_Token;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetTokenIndexName(p_Token INT)
BEGIN
  SELECT sIndexName FROM tbl_MFIndexInfo WHERE nToken = p_Token;
END //

-- TPIL configuration (MFManager.InsertTPILConfigData, GetTPILConfig, GetTPILAMCRTAList: the RTAs,
-- then the AMCs, active ones).
CREATE OR REPLACE PROCEDURE stp_MFUpdateTPILConf(p_Config TEXT)
BEGIN
  INSERT INTO tbl_MFTPILConfig VALUES (1, p_Config) ON DUPLICATE KEY UPDATE sTPILConfig = p_Config;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetTPILConf()
BEGIN
  SELECT sTPILConfig FROM tbl_MFTPILConfig WHERE nId = 1;
END //

CREATE OR REPLACE PROCEDURE stp_MFRTAAMCForTPILConf()
BEGIN
  SELECT sRTACode, sRTAName FROM tbl_MFRTAMaster WHERE nDeleteFlag = 1 ORDER BY sRTACode;
  SELECT sAMCCode, sAMCName, sRTACode FROM tbl_MFAMCMaster WHERE nDeleteFlag = 1 ORDER BY sAMCCode;
END //

-- Payment-gateway merchants (MFManager.GetMerchantDetails, SetMerchantDetails; PaymentGateway
-- loads its vendor's row and mapped bank) and the brokerage (GetBrokerageDetails, SetBrokerageDetails).
-- The setters change one row, in one statement.
CREATE OR REPLACE PROCEDURE stp_MFPGGetBankDetails(p_BankId VARCHAR(20))
BEGIN
  SELECT * FROM tbl_MFPGMerchantDetails WHERE IFNULL(p_BankId, '') = '' OR sBankId = p_BankId ORDER BY sBankId;
END //

CREATE OR REPLACE PROCEDURE stp_MFPGSetMerchantDetails(p_BankId VARCHAR(20), p_BankName VARCHAR(100), p_BankURL VARCHAR(500), p_ReturnURL VARCHAR(500),
  p_GroupId INT, p_InterfaceType VARCHAR(20), p_Status BOOLEAN, p_BlockThirdParty BOOLEAN, p_Reconciliation BOOLEAN, p_ReconciliationURL VARCHAR(500),
  p_MemberLoginId VARCHAR(50), p_MemberPassword VARCHAR(100), p_ProductName VARCHAR(50), p_MerchantId VARCHAR(50), p_ModifiedBy VARCHAR(50))
BEGIN
  IF EXISTS (SELECT 1 FROM tbl_MFPGMerchantDetails WHERE sBankId = p_BankId) THEN
    UPDATE tbl_MFPGMerchantDetails SET sBankName = p_BankName, sBankURL = p_BankURL, sReturnURL = p_ReturnURL, nGroupId = IFNULL(p_GroupId, 0),
      sInterfaceType = IFNULL(p_InterfaceType, ''), bStatus = p_Status, bBlockThirdParty = p_BlockThirdParty, bReconciliation = p_Reconciliation,
      sReconciliationURL = IFNULL(p_ReconciliationURL, ''), sMemberLoginId = IFNULL(p_MemberLoginId, ''), sMemberPassword = IFNULL(p_MemberPassword, ''),
      sProductName = IFNULL(p_ProductName, ''), sMerchantId = IFNULL(p_MerchantId, ''), sModifiedBy = IFNULL(p_ModifiedBy, '')
      WHERE sBankId = p_BankId;
  ELSE
    INSERT INTO tbl_MFPGMerchantDetails VALUES (p_BankId, p_BankName, p_BankURL, p_ReturnURL, IFNULL(p_GroupId, 0), IFNULL(p_InterfaceType, ''), p_Status,
      p_BlockThirdParty, p_Reconciliation, IFNULL(p_ReconciliationURL, ''), IFNULL(p_MemberLoginId, ''), IFNULL(p_MemberPassword, ''),
      IFNULL(p_ProductName, ''), IFNULL(p_MerchantId, ''), IFNULL(p_ModifiedBy, ''));
  END IF;
END //

CREATE OR REPLACE PROCEDURE stp_MFPGGetMappedBank(p_VendorId VARCHAR(20), p_BankId VARCHAR(20))
BEGIN
  SELECT sMappedBankId FROM tbl_MFPGBankMapping WHERE sVendorId = p_VendorId AND sBankId = p_BankId;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetBrokerage()
BEGIN
  SELECT nBrokerageType, nPercentage, nFlatValue, sModifiedBy FROM tbl_MFBrokerage WHERE nId = 1;
END //

CREATE OR REPLACE PROCEDURE stp_MFSetBrokerage(p_BrokerageType INT, p_Percentage DECIMAL(9,4), p_FlatValue DECIMAL(15,2), p_ModifiedBy VARCHAR(50))
BEGIN
  IF EXISTS (SELECT 1 FROM tbl_MFBrokerage WHERE nId = 1) THEN
    UPDATE tbl_MFBrokerage SET nBrokerageType = p_BrokerageType, nPercentage = p_Percentage, nFlatValue = p_FlatValue, sModifiedBy = IFNULL(p_ModifiedBy, '')
      WHERE nId = 1;
  ELSE
    INSERT INTO tbl_MFBrokerage VALUES (1, p_BrokerageType, p_Percentage, p_FlatValue, IFNULL(p_ModifiedBy, ''));
  END IF;
END //

-- The next id of a module's counter (MFCommonMethods.GetUniqueId); p_UniqueId is the place the
-- caller passes for it.
CREATE OR REPLACE PROCEDURE stp_GetNewUniqueId(p_ModuleName VARCHAR(50), p_CounterName VARCHAR(50), p_UniqueId VARCHAR(50))
BEGIN
  INSERT INTO tbl_MFUniqueIdCounter VALUES (p_ModuleName, p_CounterName, LAST_INSERT_ID(1)) ON DUPLICATE KEY UPDATE nValue = LAST_INSERT_ID(nValue + 1);
  SELECT CAST(LAST_INSERT_ID() AS CHAR);
END //

-- The master cache (MFManager.CreateMasterCache) by item: 13 the non-business days.
CREATE OR REPLACE PROCEDURE stp_MFGetMasters(p_CacheItemId INT)
BEGIN
  IF p_CacheItemId = 13 THEN
    SELECT dtNonBusinessDate, sDateDescription FROM tbl_MFNonBusinessDayMaster ORDER BY dtNonBusinessDate;
  END IF;
END //

-- A scheme's name (MFManager.GetAMCSchemeName).
CREATE OR REPLACE PROCEDURE stp_MFGetAMCSchemeName(p_AMCCode VARCHAR(15), p_SchemeCode INT)
BEGIN
  SELECT sSchemeName FROM tbl_MFSchemeMaster WHERE sAMCCode = p_AMCCode AND nSchemeCode = p_SchemeCode;
END //

DELIMITER ;
