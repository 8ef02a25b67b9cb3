-- MF folios and unit holdings (UnitHolding, EditHoldings; the orders read them too) and DP (demat)
-- holdings (DPHolding). A folio is an AMC's account number of a client (for demat holdings the
-- beneficiary id, last 8 characters of an NSDL id); a unit holding is a client's units of one
-- scheme in one folio, bought through one exchange (1 AMC/RTA, 2 NSE, 3 BSE); a DP holding is a
-- client's units of an ISIN in a beneficiary account, as the depository reports them.
CREATE TABLE IF NOT EXISTS tbl_MFFolio (
  sAMCCode VARCHAR(15) NOT NULL,
  sFolioNo VARCHAR(20) NOT NULL,
  sUserId VARCHAR(10) NOT NULL,
  sGroupId VARCHAR(10) NOT NULL,
  sFolioType VARCHAR(7) NOT NULL DEFAULT 'OFFLINE',
  sHoldingMode VARCHAR(2) NOT NULL DEFAULT '',
  sTransactionMode CHAR(1) NOT NULL DEFAULT 'P',
  nStatus INT NOT NULL DEFAULT 1,
  sNewFolioNo VARCHAR(20) NOT NULL DEFAULT '',
  sModifiedBy VARCHAR(20) NOT NULL DEFAULT '',
  dtModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (sAMCCode, sFolioNo),
  KEY (sUserId, sGroupId)
);

-- The second and third holders of a joint folio (sApplicantCode MF-2, MF-3).
CREATE TABLE IF NOT EXISTS tbl_MFFolioApplicant (
  sAMCCode VARCHAR(15) NOT NULL,
  sFolioNo VARCHAR(20) NOT NULL,
  sApplicantCode VARCHAR(5) NOT NULL,
  sFirstName VARCHAR(50) NOT NULL DEFAULT '',
  sLastName VARCHAR(50) NOT NULL DEFAULT '',
  sPANNo VARCHAR(10) NOT NULL DEFAULT '',
  PRIMARY KEY (sAMCCode, sFolioNo, sApplicantCode)
);

CREATE TABLE IF NOT EXISTS tbl_MFUnitHolding (
  nUnitId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  sUserId VARCHAR(10) NOT NULL,
  sGroupId VARCHAR(10) NOT NULL,
  nExchangeCode INT NOT NULL,
  sAMCCode VARCHAR(15) NOT NULL,
  nSchemeCode INT NOT NULL,
  sFolioNo VARCHAR(20) NOT NULL,
  sISIN VARCHAR(12) NOT NULL DEFAULT '',
  nBalanceUnits DECIMAL(18,4) NOT NULL DEFAULT 0,
  nAvgPurchasePrice DECIMAL(18,4) NOT NULL DEFAULT 0,
  nCostValue DECIMAL(18,2) NOT NULL DEFAULT 0,
  sFolioType VARCHAR(7) NOT NULL DEFAULT 'OFFLINE',
  sTransactionMode CHAR(1) NOT NULL DEFAULT 'P',
  sRemarks VARCHAR(255) NOT NULL DEFAULT '',
  sEnteredBy VARCHAR(20) NOT NULL DEFAULT '',
  dtModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  UNIQUE KEY (sUserId, sGroupId, nExchangeCode, nSchemeCode, sFolioNo),
  KEY (sAMCCode, sFolioNo)
);

-- nPledgedUnits: units that may not be sold (kept back when units are replaced or subtracted).
CREATE TABLE IF NOT EXISTS tbl_MFDPHolding (
  sGroupId VARCHAR(10) NOT NULL,
  sUserId VARCHAR(10) NOT NULL,
  sBenId VARCHAR(16) NOT NULL,
  sISIN VARCHAR(12) NOT NULL,
  nUnits DECIMAL(18,4) NOT NULL DEFAULT 0,
  nPledgedUnits DECIMAL(18,4) NOT NULL DEFAULT 0,
  sRemarks VARCHAR(200) NOT NULL DEFAULT '',
  sModifiedBy VARCHAR(20) NOT NULL DEFAULT '',
  dtModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (sGroupId, sUserId, sBenId, sISIN)
);

-- The DP holdings file (8 columns, header skipped) as bcp loads it through VW_MF_TempHolding; nRowNo
-- numbers its rows from 1.
CREATE TABLE IF NOT EXISTS tbl_MFTempHolding (
  nRowNo INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  sGroupId VARCHAR(10) NOT NULL DEFAULT '',
  sUserId VARCHAR(10) NOT NULL DEFAULT '',
  sBenId VARCHAR(16) NOT NULL DEFAULT '',
  sISIN VARCHAR(12) NOT NULL DEFAULT '',
  sUnits VARCHAR(20) NOT NULL DEFAULT '',
  sAction VARCHAR(5) NOT NULL DEFAULT '',
  sRemarks VARCHAR(200) NOT NULL DEFAULT '',
  sAvgPurchasePrice VARCHAR(20) NOT NULL DEFAULT ''
);
CREATE OR REPLACE VIEW VW_MF_TempHolding AS
  SELECT sGroupId, sUserId, sBenId, sISIN, sUnits, sAction, sRemarks, sAvgPurchasePrice FROM tbl_MFTempHolding;

DELIMITER //

-- Adds (p_Action ADD) units to a client's holding of a scheme in a folio, opening the folio and the
-- holding when they are new, or takes them away (SUB) from a holding that has them. The cost value
-- is the file's (units times price when empty); the average price follows cost over units.
-- p_Status and p_SchemeMode say which import wrote the row (IH, 3 by ISIN); nothing reads them here.
CREATE OR REPLACE PROCEDURE stp_MFImportUnitHoldings(p_UserId VARCHAR(10), p_GroupId VARCHAR(10), p_ExchCode INT, p_AMCCode VARCHAR(15),
  p_SchemeCode INT, p_FolioNo VARCHAR(20), p_BalanceUnits VARCHAR(20), p_AvgPurchasePrice VARCHAR(20), p_CostValue VARCHAR(20),
  p_FolioType VARCHAR(7), p_TransactionMode CHAR(1), p_Status VARCHAR(5), p_SchemeMode INT, p_EnteredBy VARCHAR(20), p_Remarks VARCHAR(255),
  p_Action VARCHAR(3), p_ISIN VARCHAR(12))
BEGIN
  DECLARE v_Units DECIMAL(18,4) DEFAULT CAST(p_BalanceUnits AS DECIMAL(18,4));
  DECLARE v_Cost DECIMAL(18,2) DEFAULT IF(IFNULL(p_CostValue, '') = '', v_Units * CAST(p_AvgPurchasePrice AS DECIMAL(18,4)), CAST(p_CostValue AS DECIMAL(18,2)));
  DECLARE v_AMCCode VARCHAR(15);
  DECLARE v_ISIN VARCHAR(12);
  SELECT IF(IFNULL(p_AMCCode, '') = '', sAMCCode, p_AMCCode), IF(IFNULL(p_ISIN, '') = '', sISIN, p_ISIN) INTO v_AMCCode, v_ISIN
    FROM tbl_MFSchemeMaster WHERE nSchemeCode = p_SchemeCode;
  IF p_Action = 'SUB' THEN
    UPDATE tbl_MFUnitHolding SET nBalanceUnits = nBalanceUnits - v_Units, nCostValue = nBalanceUnits * nAvgPurchasePrice,
      sRemarks = IFNULL(p_Remarks, ''), sEnteredBy = IFNULL(p_EnteredBy, '')
      WHERE sUserId = p_UserId AND sGroupId = p_GroupId AND nExchangeCode = p_ExchCode AND nSchemeCode = p_SchemeCode
        AND sFolioNo = p_FolioNo AND nBalanceUnits >= v_Units;
  ELSEIF v_AMCCode IS NOT NULL THEN
    INSERT IGNORE INTO tbl_MFFolio (sAMCCode, sFolioNo, sUserId, sGroupId, sFolioType, sTransactionMode, sModifiedBy)
      VALUES (v_AMCCode, p_FolioNo, p_UserId, p_GroupId, p_FolioType, p_TransactionMode, IFNULL(p_EnteredBy, ''));
    INSERT INTO tbl_MFUnitHolding (sUserId, sGroupId, nExchangeCode, sAMCCode, nSchemeCode, sFolioNo, sISIN, nBalanceUnits, nAvgPurchasePrice,
        nCostValue, sFolioType, sTransactionMode, sRemarks, sEnteredBy)
      VALUES (p_UserId, p_GroupId, p_ExchCode, v_AMCCode, p_SchemeCode, p_FolioNo, v_ISIN, v_Units, IF(v_Units = 0, 0, v_Cost / v_Units),
        v_Cost, p_FolioType, p_TransactionMode, IFNULL(p_Remarks, ''), IFNULL(p_EnteredBy, ''))
      ON DUPLICATE KEY UPDATE nBalanceUnits = nBalanceUnits + VALUES(nBalanceUnits), nCostValue = nCostValue + VALUES(nCostValue),
        nAvgPurchasePrice = IF(nBalanceUnits = 0, 0, nCostValue / nBalanceUnits), sRemarks = VALUES(sRemarks), sEnteredBy = VALUES(sEnteredBy);
  END IF;
END //

-- The holding of a client in a folio through an exchange, of the scheme that the AMC, AMC scheme
-- code and option name (AMC rows) or else of the ISIN's scheme.
CREATE OR REPLACE PROCEDURE stp_MFGetUnitId(p_UserId VARCHAR(10), p_GroupId VARCHAR(10), p_AMCCode VARCHAR(15), p_AMCSchemeCode VARCHAR(20),
  p_OptionCode VARCHAR(30), p_ISIN VARCHAR(12), p_FolioNo VARCHAR(20), p_ExchCode INT)
BEGIN
  SELECT u.nUnitId, u.nSchemeCode, u.nBalanceUnits FROM tbl_MFUnitHolding u JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = u.nSchemeCode
    WHERE u.sUserId = p_UserId AND u.sGroupId = p_GroupId AND u.sFolioNo = p_FolioNo AND u.nExchangeCode = p_ExchCode
      AND IF(IFNULL(p_AMCSchemeCode, '') = '', m.sISIN = p_ISIN,
        m.sAMCCode = p_AMCCode AND m.sAMCSchemeCode = p_AMCSchemeCode AND m.sOptionCode = p_OptionCode);
END //

-- Edits holdings from the batch that UnitHolding.ImportEditHoldingsCSVFile builds:
-- <FolioHoldings><Holdings><UnitId/><BalUnits/><AvgPurchasePrice/><Remarks/><sAction/>...</Holdings>...</FolioHoldings>,
-- sAction 1 adding BalUnits bought at AvgPurchasePrice, 2 taking BalUnits away. All or nothing:
-- 1 when every holding was edited, 0 (nothing changed) when a holding is missing or has fewer units.
CREATE OR REPLACE PROCEDURE stp_MFEditHolding(p_Xml MEDIUMTEXT, p_ModifiedBy VARCHAR(20))
BEGIN
  DECLARE v_Count INT DEFAULT ExtractValue(p_Xml, 'count(/FolioHoldings/Holdings)');
  DECLARE v_Failed INT DEFAULT 0;
  DECLARE v_Units DECIMAL(18,4);
  START TRANSACTION;
  SET @i = 1;
  WHILE @i <= v_Count DO
    SET v_Units = CAST(ExtractValue(p_Xml, '/FolioHoldings/Holdings[$@i]/BalUnits') AS DECIMAL(18,4));
    IF ExtractValue(p_Xml, '/FolioHoldings/Holdings[$@i]/sAction') = '1' THEN
      UPDATE tbl_MFUnitHolding SET nBalanceUnits = nBalanceUnits + v_Units,
        nCostValue = nCostValue + v_Units * CAST(ExtractValue(p_Xml, '/FolioHoldings/Holdings[$@i]/AvgPurchasePrice') AS DECIMAL(18,4)),
        nAvgPurchasePrice = IF(nBalanceUnits = 0, 0, nCostValue / nBalanceUnits),
        sRemarks = ExtractValue(p_Xml, '/FolioHoldings/Holdings[$@i]/Remarks'), sEnteredBy = IFNULL(p_ModifiedBy, '')
        WHERE nUnitId = ExtractValue(p_Xml, '/FolioHoldings/Holdings[$@i]/UnitId');
    ELSE
      UPDATE tbl_MFUnitHolding SET nBalanceUnits = nBalanceUnits - v_Units, nCostValue = nBalanceUnits * nAvgPurchasePrice,
        sRemarks = ExtractValue(p_Xml, '/FolioHoldings/Holdings[$@i]/Remarks'), sEnteredBy = IFNULL(p_ModifiedBy, '')
        WHERE nUnitId = ExtractValue(p_Xml, '/FolioHoldings/Holdings[$@i]/UnitId') AND nBalanceUnits >= v_Units;
    END IF;
    SET v_Failed = v_Failed + (ROW_COUNT() = 0), @i = @i + 1;
  END WHILE;
  IF v_Failed = 0 THEN COMMIT; ELSE ROLLBACK; END IF;
  SELECT IF(v_Failed = 0, 1, 0) AS nResult;
END //

-- A client's holdings with their schemes and folios. No caller here says what p_Mode and p_Flag
-- select; they are taken and every holding of the client is listed.
CREATE OR REPLACE PROCEDURE stp_MFGetEditHoldings(p_UserId VARCHAR(10), p_GroupId VARCHAR(10), p_Mode VARCHAR(10), p_Flag VARCHAR(10))
BEGIN
  SELECT u.nUnitId, u.sUserId, u.sGroupId, u.nExchangeCode, u.sAMCCode, u.nSchemeCode, m.sAMCSchemeCode, m.sOptionCode, m.sSchemeName,
    u.sISIN, u.sFolioNo, u.nBalanceUnits, u.nAvgPurchasePrice, u.nCostValue, u.sFolioType, u.sTransactionMode, u.sRemarks, f.nStatus AS nFolioStatus
    FROM tbl_MFUnitHolding u JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = u.nSchemeCode
    LEFT JOIN tbl_MFFolio f ON f.sAMCCode = u.sAMCCode AND f.sFolioNo = u.sFolioNo
    WHERE u.sUserId = p_UserId AND u.sGroupId = p_GroupId ORDER BY u.sAMCCode, u.sFolioNo, m.sSchemeName;
END //

-- A client's folios, of an AMC and by number (each when given). No caller here says what
-- p_AllocationMode and p_Mode select; they are taken and not used.
CREATE OR REPLACE PROCEDURE stp_MFGetFolioDetails(p_UserId VARCHAR(10), p_GroupId VARCHAR(10), p_AMCCode VARCHAR(15), p_FolioNo VARCHAR(20),
  p_AllocationMode VARCHAR(10), p_Mode VARCHAR(10))
BEGIN
  SELECT f.sFolioNo, f.sAMCCode, a.sAMCName, f.sUserId, f.sGroupId, f.sFolioType, f.sHoldingMode, f.sTransactionMode, f.nStatus, f.sNewFolioNo
    FROM tbl_MFFolio f LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = f.sAMCCode
    WHERE f.sUserId = p_UserId AND f.sGroupId = p_GroupId AND (IFNULL(p_AMCCode, '') = '' OR f.sAMCCode = p_AMCCode)
      AND (IFNULL(p_FolioNo, '') = '' OR f.sFolioNo = p_FolioNo)
    ORDER BY f.sAMCCode, f.sFolioNo;
END //

-- Sets folios' status: <Folios><Folio sAMCCode=".." sFolioNo=".." nStatus="0|1"/>...</Folios>; the folios
-- come back as they stand.
CREATE OR REPLACE PROCEDURE stp_MFUpdateFolioStatus(p_Xml MEDIUMTEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  CREATE OR REPLACE TEMPORARY TABLE t_Folios (sAMCCode VARCHAR(15), sFolioNo VARCHAR(20), nStatus INT);
  WHILE i <= fn_MFXmlCount(p_Xml, 'Folio') DO
    INSERT INTO t_Folios VALUES (fn_MFXmlAttribute(p_Xml, 'Folio', i, 'sAMCCode'), fn_MFXmlAttribute(p_Xml, 'Folio', i, 'sFolioNo'),
      fn_MFXmlAttribute(p_Xml, 'Folio', i, 'nStatus'));
    SET i = i + 1;
  END WHILE;
  UPDATE tbl_MFFolio f JOIN t_Folios t ON t.sAMCCode = f.sAMCCode AND t.sFolioNo = f.sFolioNo SET f.nStatus = t.nStatus;
  SELECT f.sAMCCode, f.sFolioNo, f.nStatus FROM tbl_MFFolio f JOIN t_Folios t ON t.sAMCCode = f.sAMCCode AND t.sFolioNo = f.sFolioNo;
END //

-- Gives an AMC's folio the status p_Status and merges it into p_NewFolioNo: the new folio is opened
-- like the old one when it is new, and the old folio's holdings move to it (added to the client's
-- holding of the same scheme there). 1 when done, 0 when there is no such folio.
CREATE OR REPLACE PROCEDURE stp_MFUpdateMergeFolioStatus(p_OldFolioNo VARCHAR(20), p_AMCCode VARCHAR(15), p_Status INT,
  p_NewFolioNo VARCHAR(20), p_ModifiedBy VARCHAR(20))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tbl_MFFolio WHERE sAMCCode = p_AMCCode AND sFolioNo = p_OldFolioNo) THEN
    SELECT 0;
  ELSE
    INSERT IGNORE INTO tbl_MFFolio (sAMCCode, sFolioNo, sUserId, sGroupId, sFolioType, sHoldingMode, sTransactionMode, sModifiedBy)
      SELECT sAMCCode, p_NewFolioNo, sUserId, sGroupId, sFolioType, sHoldingMode, sTransactionMode, IFNULL(p_ModifiedBy, '')
      FROM tbl_MFFolio WHERE sAMCCode = p_AMCCode AND sFolioNo = p_OldFolioNo;
    UPDATE tbl_MFUnitHolding n JOIN tbl_MFUnitHolding o ON o.sUserId = n.sUserId AND o.sGroupId = n.sGroupId
        AND o.nExchangeCode = n.nExchangeCode AND o.nSchemeCode = n.nSchemeCode AND o.sAMCCode = n.sAMCCode AND o.sFolioNo = p_OldFolioNo
      SET n.nBalanceUnits = n.nBalanceUnits + o.nBalanceUnits, n.nCostValue = n.nCostValue + o.nCostValue, o.nBalanceUnits = 0
      WHERE n.sAMCCode = p_AMCCode AND n.sFolioNo = p_NewFolioNo;
    DELETE FROM tbl_MFUnitHolding WHERE sAMCCode = p_AMCCode AND sFolioNo = p_OldFolioNo AND nBalanceUnits = 0
      AND EXISTS (SELECT 1 FROM tbl_MFUnitHolding n WHERE n.sAMCCode = p_AMCCode AND n.sFolioNo = p_NewFolioNo);
    UPDATE tbl_MFUnitHolding SET sFolioNo = p_NewFolioNo, sEnteredBy = IFNULL(p_ModifiedBy, '') WHERE sAMCCode = p_AMCCode AND sFolioNo = p_OldFolioNo;
    UPDATE tbl_MFUnitHolding SET nAvgPurchasePrice = IF(nBalanceUnits = 0, 0, nCostValue / nBalanceUnits)
      WHERE sAMCCode = p_AMCCode AND sFolioNo = p_NewFolioNo;
    UPDATE tbl_MFFolio SET nStatus = p_Status, sNewFolioNo = p_NewFolioNo, sModifiedBy = IFNULL(p_ModifiedBy, '')
      WHERE sAMCCode = p_AMCCode AND sFolioNo = p_OldFolioNo;
    SELECT 1;
  END IF;
END //

-- Replaces (R), adds to (A) or subtracts from (S) a client's DP holding of an ISIN in a beneficiary
-- account: row by row (DPHolding.InsertUpdateDPHoldings, 8 values), or, given only the first two
-- values (DPHolding.DPHoldingUpload: the import selection type and who entered the file), every
-- row of the file that bcp loaded into tbl_MFTempHolding that passes its checks, in file order;
-- the file's counts (TotalRecords, Success, Failed) and each failed row's number and reason come
-- back. The flush that a selection type asks for is stp_MFFlushDPHoldings' own.
CREATE OR REPLACE PROCEDURE stp_MFImportDPHoldings(p_UserId VARCHAR(20), p_GroupId VARCHAR(20), p_ISIN VARCHAR(12), p_BenId VARCHAR(16),
  p_Units VARCHAR(20), p_Action VARCHAR(5), p_Remarks VARCHAR(200), p_ModifiedBy VARCHAR(20))
BEGIN
  DECLARE v_Row INT DEFAULT 0;
  DECLARE v_Action VARCHAR(5);
  DECLARE v_Units DECIMAL(18,4);
  IF p_ISIN IS NOT NULL THEN
    CREATE OR REPLACE TEMPORARY TABLE t_DPRows SELECT 1 AS nRowNo, p_GroupId AS sGroupId, p_UserId AS sUserId, p_BenId AS sBenId, p_ISIN AS sISIN,
      p_Units AS sUnits, p_Action AS sAction, IFNULL(p_Remarks, '') AS sRemarks, p_ModifiedBy AS sModifiedBy, CAST(NULL AS CHAR(100)) AS sError;
  ELSE
    CREATE OR REPLACE TEMPORARY TABLE t_DPRows SELECT nRowNo, UPPER(TRIM(sGroupId)) AS sGroupId, UPPER(TRIM(sUserId)) AS sUserId,
      IF(LENGTH(TRIM(sBenId)) = 16 AND TRIM(sBenId) LIKE 'IN%', SUBSTRING(TRIM(sBenId), 9), TRIM(sBenId)) AS sBenId, TRIM(sISIN) AS sISIN,
      TRIM(sUnits) AS sUnits, UPPER(TRIM(sAction)) AS sAction, TRIM(sRemarks) AS sRemarks, p_GroupId AS sModifiedBy,
      CAST(NULL AS CHAR(100)) AS sError FROM tbl_MFTempHolding;
    UPDATE t_DPRows t LEFT JOIN tbl_MFDPHolding d ON d.sGroupId = t.sGroupId AND d.sUserId = t.sUserId AND d.sBenId = t.sBenId AND d.sISIN = t.sISIN
      SET t.sError = CASE
        WHEN t.sAction NOT IN ('R', 'A', 'S') THEN 'Action is not valid'
        WHEN t.sUnits NOT REGEXP '^[0-9]{1,9}([.][0-9]{1,4})?$' THEN 'Units are not valid'
        WHEN d.sISIN IS NULL AND NOT EXISTS (SELECT 1 FROM tbl_MFSchemeMaster m WHERE m.sISIN = t.sISIN AND m.nDeleteFlag = 1) THEN 'Holding does not exist'
        WHEN t.sAction = 'R' AND t.sUnits < IFNULL(d.nPledgedUnits, 0) THEN 'Units cannot be less than the units pledged'
        WHEN t.sAction = 'S' AND t.sUnits > IFNULL(d.nUnits - d.nPledgedUnits, 0) THEN 'Units exceed the free units' END;
  END IF;
  WHILE EXISTS (SELECT 1 FROM t_DPRows WHERE nRowNo > v_Row AND sError IS NULL) DO
    SELECT MIN(nRowNo) INTO v_Row FROM t_DPRows WHERE nRowNo > v_Row AND sError IS NULL;
    SELECT sAction, CAST(sUnits AS DECIMAL(18,4)) INTO v_Action, v_Units FROM t_DPRows WHERE nRowNo = v_Row;
    INSERT INTO tbl_MFDPHolding (sGroupId, sUserId, sBenId, sISIN, nUnits, sRemarks, sModifiedBy)
      SELECT sGroupId, sUserId, sBenId, sISIN, IF(sAction = 'S', 0, sUnits), sRemarks, sModifiedBy FROM t_DPRows WHERE nRowNo = v_Row
      ON DUPLICATE KEY UPDATE nUnits = CASE v_Action WHEN 'A' THEN nUnits + v_Units WHEN 'S' THEN nUnits - v_Units ELSE v_Units END,
        sRemarks = VALUES(sRemarks), sModifiedBy = VALUES(sModifiedBy);
  END WHILE;
  IF p_ISIN IS NULL THEN
    SELECT COUNT(*) AS TotalRecords, IFNULL(SUM(sError IS NULL), 0) AS Success, IFNULL(SUM(sError IS NOT NULL), 0) AS Failed FROM t_DPRows;
    SELECT nRowNo, sError FROM t_DPRows WHERE sError IS NOT NULL ORDER BY nRowNo;
  END IF;
END //

-- Empties the DP holdings of one client (p_SelectionType 1) or of every client.
CREATE OR REPLACE PROCEDURE stp_MFFlushDPHoldings(p_UserId VARCHAR(10), p_GroupId VARCHAR(10), p_ModifiedBy INT, p_SelectionType VARCHAR(5))
BEGIN
  DELETE FROM tbl_MFDPHolding WHERE p_SelectionType <> '1' OR (sUserId = p_UserId AND sGroupId = p_GroupId);
END //

CREATE OR REPLACE PROCEDURE stp_MFTrunc_tbl_MFTempHolding()
BEGIN
  TRUNCATE TABLE tbl_MFTempHolding;
END //

-- The checks of one unit-holdings row (UnitHolding.ValidateFolioDetails), in the tables it reads by
-- position: 0 the client (1, or -1 when the web-admin user master has no such user and group), 1 the
-- active scheme (by AMC, AMC scheme code and option for exchange 1, else the base scheme of the ISIN)
-- with its AMC and transaction mode, 2 the folio's status (-4 inactive, -2 online, -3 offline; no
-- row for a new folio), 3 the folio's holding mode ('' for a new folio), 4 its joint holders, 5 the
-- beneficiary account (1 when it is one of the client's DP accounts, else -1), 6 the client's user id
-- ('' when none), 7 the client's holding of the scheme in the folio, 8 the exchanges the client may
-- use (bit mask 1 AMC, 2 NSE, 4 BSE) and its BSE transaction mode, 9 a holding of the scheme in the
-- folio already there (-2 through BSE, else -1). Clients and their DP accounts are the web admin's.
CREATE OR REPLACE PROCEDURE stp_MFValidateHoldings(p_UserId VARCHAR(10), p_GroupId VARCHAR(10), p_ExchCode INT, p_AMCCode VARCHAR(15),
  p_AMCSchemeCode VARCHAR(20), p_OptionCode VARCHAR(30), p_FolioNo VARCHAR(20), p_ISIN VARCHAR(12))
BEGIN
  DECLARE v_Client INT DEFAULT (SELECT COUNT(*) FROM webadmin.tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId);
  DECLARE v_Scheme INT;
  DECLARE v_AMCCode VARCHAR(15);
  SELECT nSchemeCode, sAMCCode INTO v_Scheme, v_AMCCode FROM tbl_MFSchemeMaster WHERE nDeleteFlag = 1
    AND IF(p_ExchCode = 1, sAMCCode = p_AMCCode AND sAMCSchemeCode = p_AMCSchemeCode AND sOptionCode = p_OptionCode, sISIN = p_ISIN)
    ORDER BY nSchemeCode LIMIT 1;
  SELECT IF(v_Client = 0, -1, v_Client) AS nClientCount;
  SELECT nSchemeCode, sAMCCode, '' AS sTransactionMode FROM tbl_MFSchemeMaster WHERE nSchemeCode = v_Scheme;
  SELECT CASE WHEN nStatus = 0 THEN -4 WHEN sFolioType = 'ONLINE' THEN -2 ELSE -3 END AS nFolioStatus
    FROM tbl_MFFolio WHERE sAMCCode = v_AMCCode AND sFolioNo = p_FolioNo;
  SELECT IFNULL((SELECT sHoldingMode FROM tbl_MFFolio WHERE sAMCCode = v_AMCCode AND sFolioNo = p_FolioNo), '') AS sHoldingMode;
  SELECT sApplicantCode, sFirstName, sLastName, sPANNo FROM tbl_MFFolioApplicant WHERE sAMCCode = v_AMCCode AND sFolioNo = p_FolioNo;
  SELECT IF(EXISTS (SELECT 1 FROM webadmin.tbl_DPMapping WHERE sUserId = p_UserId
    AND p_FolioNo IN (sClientBeneficiaryId, CONCAT(sDPId, sClientBeneficiaryId))), 1, -1) AS nValidFolio;
  SELECT IFNULL((SELECT sUserId FROM webadmin.tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId), '') AS sUserId;
  SELECT nUnitId, nBalanceUnits FROM tbl_MFUnitHolding WHERE sUserId = p_UserId AND sGroupId = p_GroupId AND nExchangeCode = p_ExchCode
    AND nSchemeCode = v_Scheme AND sFolioNo = p_FolioNo;
  SELECT nExchangeAllowed, nBSEUCCMode AS BSETransactionMode FROM webadmin.tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId;
  SELECT IF(nExchangeCode = 3, -2, -1) AS nFolioExists FROM tbl_MFUnitHolding WHERE nSchemeCode = v_Scheme AND sFolioNo = p_FolioNo
    ORDER BY nExchangeCode DESC LIMIT 1;
END //

-- What DPHolding.ImportDPHoldingsCSVFile checks a DP holdings file against, for the rows that the
-- caller lists: <Holdings><Holding GrpID=".." UserID=".." BenID=".." ISIN=".."/>...</Holdings> (BenID
-- as the file gives it). 0 the DP holdings there are (units, pledged units, the exchanges the client
-- may use, the DP account's exchange), 1 the new ones that may be opened (the client's DP account
-- and the ISIN's active base scheme: scheme, exchange, AMC, latest NAV as the price), 2 each client's
-- beneficiary account (1 its own, -1 not), 3 why a row that is in neither 0 nor 1 can't be loaded
-- (a message code).
CREATE OR REPLACE PROCEDURE stp_MFGetHoldingsDetailsForUser(p_Xml MEDIUMTEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  CREATE OR REPLACE TEMPORARY TABLE t_DPUsers (GrpID VARCHAR(10), UserID VARCHAR(10), BenID VARCHAR(16), ISIN VARCHAR(12));
  WHILE i <= fn_MFXmlCount(p_Xml, 'Holding') DO
    INSERT INTO t_DPUsers SELECT UPPER(fn_MFXmlAttribute(p_Xml, 'Holding', i, 'GrpID')), UPPER(fn_MFXmlAttribute(p_Xml, 'Holding', i, 'UserID')),
      IF(LENGTH(@b := fn_MFXmlAttribute(p_Xml, 'Holding', i, 'BenID')) = 16 AND @b LIKE 'IN%', SUBSTRING(@b, 9), @b),
      fn_MFXmlAttribute(p_Xml, 'Holding', i, 'ISIN');
    SET i = i + 1;
  END WHILE;
  CREATE OR REPLACE TEMPORARY TABLE t_DPAccounts SELECT DISTINCT t.GrpID, t.UserID, t.BenID, u.nExchangeAllowed, p.nExchangeNo
    FROM t_DPUsers t JOIN webadmin.tbl_WAUserMaster u ON u.sUserId = t.UserID AND u.sGroupId = t.GrpID
    JOIN webadmin.tbl_DPMapping p ON p.sUserId = t.UserID AND t.BenID IN (p.sClientBeneficiaryId, CONCAT(p.sDPId, p.sClientBeneficiaryId));
  CREATE OR REPLACE TEMPORARY TABLE t_DPHeld SELECT DISTINCT d.sGroupId AS GrpID, d.sUserId AS UserID, d.sBenId AS BenID, d.sISIN AS ISIN,
    d.nUnits, d.nPledgedUnits, a.nExchangeAllowed, a.nExchangeCode
    FROM t_DPUsers t JOIN tbl_MFDPHolding d ON d.sGroupId = t.GrpID AND d.sUserId = t.UserID AND d.sBenId = t.BenID AND d.sISIN = t.ISIN
    LEFT JOIN (SELECT GrpID, UserID, BenID, MAX(nExchangeAllowed) AS nExchangeAllowed, MIN(nExchangeNo) AS nExchangeCode FROM t_DPAccounts
      GROUP BY GrpID, UserID, BenID) a ON a.GrpID = t.GrpID AND a.UserID = t.UserID AND a.BenID = t.BenID;
  CREATE OR REPLACE TEMPORARY TABLE t_DPNew SELECT DISTINCT t.GrpID, t.UserID, t.ISIN, t.BenID, m.nSchemeCode, a.nExchangeNo AS nExchangeCode,
    m.sAMCCode, (SELECT nNAV FROM tbl_MFNAVDetails WHERE nSchemeCode = m.nSchemeCode ORDER BY dtNAVDate DESC LIMIT 1) AS nAvgPurchasePrice, a.nExchangeAllowed
    FROM t_DPUsers t JOIN t_DPAccounts a ON a.GrpID = t.GrpID AND a.UserID = t.UserID AND a.BenID = t.BenID
    JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = (SELECT MIN(nSchemeCode) FROM tbl_MFSchemeMaster WHERE sISIN = t.ISIN AND nDeleteFlag = 1)
    WHERE NOT EXISTS (SELECT 1 FROM t_DPHeld h WHERE h.GrpID = t.GrpID AND h.UserID = t.UserID AND h.BenID = t.BenID AND h.ISIN = t.ISIN);
  SELECT * FROM t_DPHeld ORDER BY GrpID, UserID, BenID, ISIN;
  SELECT * FROM t_DPNew ORDER BY GrpID, UserID, BenID, ISIN;
  SELECT DISTINCT t.GrpID, t.UserID, IF(EXISTS (SELECT 1 FROM t_DPAccounts a WHERE a.GrpID = t.GrpID AND a.UserID = t.UserID AND a.BenID = t.BenID), 1, -1)
    AS nStatus, t.BenID FROM t_DPUsers t;
  SELECT DISTINCT t.UserID AS nWAUserID, t.GrpID AS sGrpID, t.ISIN AS sISIN,
    CASE WHEN NOT EXISTS (SELECT 1 FROM webadmin.tbl_WAUserMaster u WHERE u.sUserId = t.UserID AND u.sGroupId = t.GrpID) THEN 'WAMF511'
      WHEN NOT EXISTS (SELECT 1 FROM t_DPAccounts a WHERE a.GrpID = t.GrpID AND a.UserID = t.UserID AND a.BenID = t.BenID) THEN 'MF160'
      ELSE 'MF238' END AS sErrorMsg
    FROM t_DPUsers t WHERE NOT EXISTS (SELECT 1 FROM t_DPHeld h WHERE h.GrpID = t.GrpID AND h.UserID = t.UserID AND h.BenID = t.BenID AND h.ISIN = t.ISIN)
      AND NOT EXISTS (SELECT 1 FROM t_DPNew n WHERE n.GrpID = t.GrpID AND n.UserID = t.UserID AND n.BenID = t.BenID AND n.ISIN = t.ISIN);
END //

-- Moves a client's orders in an AMC's folio to its new folio number (after
-- stp_MFUpdateMergeFolioStatus); 1 when done. Orders are those of db/mf_orders.sql.
CREATE OR REPLACE PROCEDURE stp_MFUpdateMergeFolioTransactions(p_UserId VARCHAR(10), p_GroupId VARCHAR(10), p_NewFolioNo VARCHAR(20),
  p_OldFolioNo VARCHAR(20), p_AMCCode VARCHAR(15), p_ModifiedBy VARCHAR(20))
BEGIN
  UPDATE tbl_MFTransaction t JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode SET t.sClientAccountNo = p_NewFolioNo
    WHERE t.nUserUniqueId = (SELECT nUserUniqueId FROM webadmin.tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId)
      AND t.sClientAccountNo = p_OldFolioNo AND m.sAMCCode = p_AMCCode;
  SELECT 1;
END //

-- How many of a client's orders in schemes of the ISIN are still in process (placed or exported).
CREATE OR REPLACE PROCEDURE stp_MFGetInProcessOrderCount(p_UserId VARCHAR(10), p_GroupId VARCHAR(10), p_ISIN VARCHAR(12))
BEGIN
  DECLARE v_Count INT;
  SELECT COUNT(*) INTO v_Count FROM tbl_MFTransaction t JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode
    WHERE t.nUserUniqueId = (SELECT nUserUniqueId FROM webadmin.tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId)
      AND m.sISIN = p_ISIN AND t.nOrderStatus IN (1, 2);
  SELECT v_Count;
END //

DELIMITER ;
