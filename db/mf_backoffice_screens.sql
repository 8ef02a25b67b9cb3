-- MF back office, its screens (MFManager): scheme search and the start of day's activation of AMCs and
-- schemes, the history screen's maintenance (holdings, dividend options, holding modes, folios' bank
-- accounts, nominees, dividends), the order book and its reports, transfer-in requests, the AMC EUIN
-- client mapping's export and a client's bank accounts. A client is a web admin user
-- (webadmin.tbl_WAUserMaster); an admin (p_Admin 1) sees the clients of the group selected and the
-- client given (every one when none). A filter empty, 0 or A takes any value. A NULL argument, as the
-- stand-in binds for values a call leaves off, counts as not given.

-- A change asked for on the history screen to a unit holding: sChange D its dividend option (sValue Y
-- reinvest, N payout), H its holding mode. nOrderStatus 0 asked, not yet done by the RTA.
CREATE TABLE IF NOT EXISTS tbl_MFUnitHoldingChange (
  nUnitId INT NOT NULL,
  sChange CHAR(1) NOT NULL,
  sValue VARCHAR(5) NOT NULL,
  nOrderStatus INT NOT NULL,
  sModifiedBy VARCHAR(20) NOT NULL DEFAULT '',
  dtModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (nUnitId, sChange)
);

-- The bank account asked for a client's folio; nStatus 0 asked, not yet done.
CREATE TABLE IF NOT EXISTS tbl_MFFolioBankChange (
  sAMCCode VARCHAR(15) NOT NULL,
  sFolioNo VARCHAR(20) NOT NULL,
  sUserId VARCHAR(10) NOT NULL,
  sGroupId VARCHAR(10) NOT NULL,
  sAccountNo VARCHAR(30) NOT NULL,
  sAccountType VARCHAR(20) NOT NULL DEFAULT '',
  sBankName VARCHAR(100) NOT NULL DEFAULT '',
  sBranchName VARCHAR(100) NOT NULL DEFAULT '',
  sBankCity VARCHAR(50) NOT NULL DEFAULT '',
  sBankId VARCHAR(20) NOT NULL DEFAULT '',
  nStatus INT NOT NULL,
  sModifiedBy VARCHAR(20) NOT NULL DEFAULT '',
  dtModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (sAMCCode, sFolioNo)
);

-- A unit holding's nominee (with the guardian of a minor), dates as the screen gives them; nStatus 0
-- asked, not yet done; sExported Y once sent to the RTA.
CREATE TABLE IF NOT EXISTS tbl_MFNominee (
  nUnitId INT NOT NULL PRIMARY KEY,
  sNomineeFName VARCHAR(50) NOT NULL DEFAULT '',
  sNomineeLName VARCHAR(50) NOT NULL DEFAULT '',
  sNomineePAN VARCHAR(10) NOT NULL DEFAULT '',
  sNomineeDOB VARCHAR(20) NOT NULL DEFAULT '',
  sNomineeAddress VARCHAR(255) NOT NULL DEFAULT '',
  sGuardianFName VARCHAR(50) NOT NULL DEFAULT '',
  sGuardianLName VARCHAR(50) NOT NULL DEFAULT '',
  sGuardianPAN VARCHAR(10) NOT NULL DEFAULT '',
  sGuardianDOB VARCHAR(20) NOT NULL DEFAULT '',
  sGuardianAddress VARCHAR(255) NOT NULL DEFAULT '',
  sRelation VARCHAR(30) NOT NULL DEFAULT '',
  sNominationDate VARCHAR(20) NOT NULL DEFAULT '',
  nStatus INT NOT NULL,
  sExported CHAR(1) NOT NULL DEFAULT 'N',
  sModifiedBy VARCHAR(20) NOT NULL DEFAULT '',
  dtModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP
);

-- Transfer-in requests: a client's units of a scheme held in a folio elsewhere, to come into the books
-- (sMergeOnline Y: into folio sOnlineFolioNo); one row a scheme, the rows of one request share nFormNo.
-- nOrderStatus as the orders': 1 placed, 2 done, 5 rejected.
CREATE TABLE IF NOT EXISTS tbl_MFTransferIn (
  nTransNo INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  nFormNo INT NOT NULL,
  nUserUniqueId INT NOT NULL,
  nSchemeCode INT NOT NULL,
  sFolioNo VARCHAR(20) NOT NULL,
  nUnits DECIMAL(18,4) NOT NULL DEFAULT 0,
  sMergeOnline VARCHAR(1) NOT NULL DEFAULT 'N',
  sOnlineFolioNo VARCHAR(20) NOT NULL DEFAULT '',
  nOrderStatus INT NOT NULL DEFAULT 1,
  sRemarks VARCHAR(255) NOT NULL DEFAULT '',
  sAdminWAUserId VARCHAR(20) NOT NULL DEFAULT '',
  dtEntryTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (nFormNo)
);

-- The EUIN (a broker's employee's code) that a client's orders at an AMC carry, as the EUIN client
-- mapping upload gives it (cDefault Y the default one).
CREATE TABLE IF NOT EXISTS tbl_MFEUINClientMapping (
  sGroupId VARCHAR(10) NOT NULL,
  sClientId VARCHAR(10) NOT NULL,
  nExchangeCode INT NOT NULL,
  sAMCCode VARCHAR(15) NOT NULL,
  sEUINCode VARCHAR(10) NOT NULL,
  cDefault CHAR(1) NOT NULL DEFAULT 'N',
  PRIMARY KEY (sGroupId, sClientId, nExchangeCode, sAMCCode, sEUINCode)
);

DELIMITER //

CREATE OR REPLACE FUNCTION fn_MFMatch(p_Filter VARCHAR(200), p_Value VARCHAR(200)) RETURNS BOOLEAN DETERMINISTIC
RETURN IFNULL(p_Filter, '') IN ('', '0', 'A') OR p_Filter = p_Value //

-- Whether a row of client p_RowUser in p_RowGroup is seen by the caller.
CREATE OR REPLACE FUNCTION fn_MFClientSeen(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_SelGroupId VARCHAR(50), p_Admin INT,
  p_RowUser VARCHAR(50), p_RowGroup VARCHAR(50)) RETURNS BOOLEAN DETERMINISTIC
RETURN IF(IFNULL(p_Admin, 0) = 1, fn_MFMatch(p_SelGroupId, p_RowGroup) AND fn_MFMatch(p_UserId, p_RowUser),
  p_RowUser = p_UserId AND p_RowGroup = p_GroupId) //

-- Whether a date falls in the period from .. to (dd-MMM-yyyy, MM/dd/yyyy or yyyy-MM-dd; either end open when empty).
CREATE OR REPLACE FUNCTION fn_MFInPeriod(p_Date DATETIME, p_FromDate VARCHAR(40), p_ToDate VARCHAR(40)) RETURNS BOOLEAN DETERMINISTIC
RETURN DATE(p_Date) BETWEEN IFNULL(DATE(fn_MFToDate(p_FromDate)), DATE(p_Date)) AND IFNULL(DATE(fn_MFToDate(p_ToDate)), DATE(p_Date)) //

-- Whether an AMC is one of the group's (any AMC when no group is given).
CREATE OR REPLACE FUNCTION fn_MFGroupAMC(p_XPlazaGroupId VARCHAR(10), p_AMCCode VARCHAR(15)) RETURNS BOOLEAN READS SQL DATA
RETURN IFNULL(p_XPlazaGroupId, '') = '' OR EXISTS (SELECT 1 FROM tbl_MFAMCGroupMapping WHERE sGroupId = p_XPlazaGroupId AND sAMCCode = p_AMCCode) //

CREATE OR REPLACE FUNCTION fn_MFLatestNAV(p_SchemeCode INT) RETURNS DECIMAL(18,4) READS SQL DATA
RETURN (SELECT nNAV FROM tbl_MFNAVDetails WHERE nSchemeCode = p_SchemeCode ORDER BY dtNAVDate DESC LIMIT 1) //

-- The search screen's AMCs: the active ones; those open to orders now (MFManager.GetTransactionAllowedAMCList).
CREATE OR REPLACE PROCEDURE stp_MFGetActiveAMCList(p_XPlazaGroupId VARCHAR(10))
BEGIN
  SELECT sAMCCode, sAMCName, sRTACode FROM tbl_MFAMCMaster WHERE nDeleteFlag = 1 AND fn_MFGroupAMC(p_XPlazaGroupId, sAMCCode) ORDER BY sAMCName;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetTransAllowedAMCList(p_XPlazaGroupId VARCHAR(10))
BEGIN
  SELECT sAMCCode, sAMCName, sRTACode FROM tbl_MFAMCMaster WHERE nDeleteFlag = 1 AND fn_MFGroupAMC(p_XPlazaGroupId, sAMCCode)
    AND NOW() BETWEEN IFNULL(dtActivationStartDate, NOW()) AND IFNULL(dtActivationEndDate, NOW()) ORDER BY sAMCName;
END //

-- Scheme search (MFManager.SearchSchemes): 0 TotalRecords, the schemes found; 1 the page p_PageIndex
-- (from 1) of p_PageSize of them by name. p_ExchangeCode 2 or 3 takes the schemes listed on that
-- exchange, p_SchemeStatus 1 the active ones, 0 the inactive ones (other: both), p_NFOFlag and
-- p_TaxSavingFlag 1 only such schemes, p_Token an NSE token, p_ColorCodeId the plan's colour. The
-- user, rating and scheme-master flags pick the screen's layout: one set of columns serves.
CREATE OR REPLACE PROCEDURE stp_MFSearchSchemes(p_ExchangeCode INT, p_AMCCode VARCHAR(15), p_PlanCode VARCHAR(15), p_OptionCode VARCHAR(30),
  p_SubOptionCode VARCHAR(15), p_TransactionType VARCHAR(6), p_SearchText VARCHAR(200), p_SchemeStatus INT, p_NFOFlag INT, p_TaxSavingFlag INT,
  p_PageIndex INT, p_PageSize INT, p_Token VARCHAR(15), p_XPlazaGroupId VARCHAR(10), p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_Rating INT,
  p_ColorCodeId INT, p_FrmSM INT)
BEGIN
  DECLARE v_Size INT DEFAULT IF(p_PageSize > 0, p_PageSize, 2147483647);
  DECLARE v_Skip INT DEFAULT (GREATEST(IFNULL(p_PageIndex, 1), 1) - 1) * IF(p_PageSize > 0, p_PageSize, 0);
  CREATE OR REPLACE TEMPORARY TABLE t_MFSchemesFound
    SELECT m.nSchemeCode, m.sAMCSchemeCode, m.sSchemeName, m.sAMCCode, a.sAMCName, m.sPlanCode, p.sPlanName, m.sOptionCode, o.sOptionName,
      m.sSubOptionCode, m.nDeleteFlag, m.bNFO, m.bTaxSaving, m.sISIN, fn_MFLatestNAV(m.nSchemeCode) AS nNAV
    FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode LEFT JOIN tbl_MFPlanMaster p ON p.sPlanCode = m.sPlanCode
      LEFT JOIN tbl_MFOptionMaster o ON o.sOptionCode = m.sOptionCode
    WHERE fn_MFMatch(p_AMCCode, m.sAMCCode) AND fn_MFMatch(p_PlanCode, m.sPlanCode) AND fn_MFMatch(p_OptionCode, m.sOptionCode)
      AND fn_MFMatch(p_SubOptionCode, m.sSubOptionCode) AND fn_MFGroupAMC(p_XPlazaGroupId, m.sAMCCode)
      AND (IFNULL(p_SearchText, '') = '' OR m.sSchemeName LIKE CONCAT('%', p_SearchText, '%'))
      AND (IFNULL(p_SchemeStatus, -1) NOT IN (0, 1) OR m.nDeleteFlag = p_SchemeStatus)
      AND (IFNULL(p_NFOFlag, 0) <> 1 OR m.bNFO) AND (IFNULL(p_TaxSavingFlag, 0) <> 1 OR m.bTaxSaving)
      AND (IFNULL(p_Token, '') = '' OR m.sNSETokenNo = p_Token) AND fn_MFMatch(p_ColorCodeId, p.nColorCodeId)
      AND (IFNULL(p_ExchangeCode, 1) <= 1 OR EXISTS (SELECT 1 FROM tbl_MFExchangeSchemeMaster e WHERE e.nSchemeCode = m.nSchemeCode AND e.nExchangeCode = p_ExchangeCode))
      AND (fn_MFMatch(p_TransactionType, '') OR EXISTS (SELECT 1 FROM tbl_MFSchemeTransactionType t WHERE t.nSchemeCode = m.nSchemeCode
        AND t.sTransType = p_TransactionType AND t.nFlag = 1));
  SELECT COUNT(*) AS TotalRecords FROM t_MFSchemesFound;
  SELECT * FROM t_MFSchemesFound ORDER BY sSchemeName, nSchemeCode LIMIT v_Skip, v_Size;
END //

-- An AMC's active schemes by name for a group's scheme basket (the basket itself is written through
-- SqlBulkCopy, MFManager.SaveSchemeBasket, which can't run here).
CREATE OR REPLACE PROCEDURE stp_MFGetSchemeList(p_AMCCode VARCHAR(15), p_SchemeName VARCHAR(200), p_GroupId VARCHAR(10))
BEGIN
  SELECT nSchemeCode, sSchemeName, sAMCCode, sAMCSchemeCode, sOptionCode FROM tbl_MFSchemeMaster
    WHERE nDeleteFlag = 1 AND fn_MFMatch(p_AMCCode, sAMCCode) AND (IFNULL(p_SchemeName, '') = '' OR sSchemeName LIKE CONCAT('%', p_SchemeName, '%'))
    ORDER BY sSchemeName;
END //

-- Start of day (MFManager.UpdateAMCScheme; WriteBODLogs writes what comes back): the AMCs whose
-- activation started or ended, and the schemes whose launch or end date came, in the last
-- p_BODTimeRange minutes are activated or inactivated. 0 the AMCs changed, 1 the schemes.
CREATE OR REPLACE PROCEDURE stp_ActivateInactivateAMCScheme(p_BODTimeRange INT)
BEGIN
  DECLARE v_From DATETIME DEFAULT NOW() - INTERVAL IFNULL(p_BODTimeRange, 0) MINUTE;
  CREATE OR REPLACE TEMPORARY TABLE t_MFAMCLog
    SELECT sAMCCode, sAMCName, IF(dtActivationEndDate BETWEEN v_From AND NOW(), 'Inactivated', 'Activated') AS sStatus FROM tbl_MFAMCMaster
    WHERE dtActivationStartDate BETWEEN v_From AND NOW() OR dtActivationEndDate BETWEEN v_From AND NOW();
  UPDATE tbl_MFAMCMaster a JOIN t_MFAMCLog l ON l.sAMCCode = a.sAMCCode SET a.nDeleteFlag = l.sStatus = 'Activated';
  CREATE OR REPLACE TEMPORARY TABLE t_MFSchemeLog
    SELECT m.nSchemeCode, m.sAMCCode, m.sSchemeName, IF(f.dtEndDate BETWEEN v_From AND NOW(), 'Inactivated', 'Activated') AS sStatus
    FROM tbl_MFSchemeMaster m JOIN tbl_MFSchemeFundDetails f ON f.nSchemeCode = m.nSchemeCode
    WHERE f.dtLaunchDate BETWEEN v_From AND NOW() OR f.dtEndDate BETWEEN v_From AND NOW();
  UPDATE tbl_MFSchemeMaster m JOIN t_MFSchemeLog l ON l.nSchemeCode = m.nSchemeCode SET m.nDeleteFlag = l.sStatus = 'Activated';
  SELECT * FROM t_MFAMCLog ORDER BY sAMCCode;
  SELECT * FROM t_MFSchemeLog ORDER BY sAMCCode, sSchemeName;
END //

-- An AMC's schemes with their status on NSE (stp_MFNSESearchSchemes) or BSE (stp_MFBSESearchSchemes) as the
-- exchange's scheme status file gave it by ISIN; p_Status 1 the active ones, 0 the inactive ones, other: all.
CREATE OR REPLACE PROCEDURE stp_MFExchangeSchemeStatus(p_ExchangeCode INT, p_AMCCode VARCHAR(15), p_Status INT)
BEGIN
  SELECT m.nSchemeCode, m.sAMCCode, m.sAMCSchemeCode, m.sSchemeName, m.sISIN, s.sStatus
    FROM tbl_MFSchemeMaster m JOIN tbl_MFSchemeStatusMapping s ON s.sISIN = m.sISIN AND s.nExchangeCode = p_ExchangeCode
    WHERE fn_MFMatch(p_AMCCode, m.sAMCCode) AND (IFNULL(p_Status, -1) NOT IN (0, 1) OR s.sStatus = IF(p_Status = 1, 'Active', 'Inactive'))
    ORDER BY m.sAMCCode, m.sSchemeName;
END //

CREATE OR REPLACE PROCEDURE stp_MFNSESearchSchemes(p_AMCCode VARCHAR(15), p_Status INT)
BEGIN
  CALL stp_MFExchangeSchemeStatus(2, p_AMCCode, p_Status);
END //

CREATE OR REPLACE PROCEDURE stp_MFBSESearchSchemes(p_AMCCode VARCHAR(15), p_Status INT)
BEGIN
  CALL stp_MFExchangeSchemeStatus(3, p_AMCCode, p_Status);
END //

-- The history screen's holdings with their latest NAV and value at it. The view type and colour pick
-- the screen's layout: one set of columns serves.
CREATE OR REPLACE PROCEDURE stp_MFGetUnitHolding(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_AMCCode VARCHAR(15), p_SchemeCode INT,
  p_FolioType VARCHAR(7), p_FolioNo VARCHAR(20), p_SchemeName VARCHAR(200), p_SelGroupId VARCHAR(50), p_Admin INT, p_TransMode VARCHAR(2),
  p_ViewType VARCHAR(10), p_ColorCodeId INT)
BEGIN
  SELECT h.nUnitId, h.sUserId, h.sGroupId, h.nExchangeCode, h.sAMCCode, a.sAMCName, h.nSchemeCode, m.sSchemeName, h.sFolioNo, h.sFolioType,
    h.sTransactionMode, h.nBalanceUnits, h.nAvgPurchasePrice, h.nCostValue, fn_MFLatestNAV(h.nSchemeCode) AS nNAV,
    ROUND(h.nBalanceUnits * fn_MFLatestNAV(h.nSchemeCode), 2) AS nMarketValue
    FROM tbl_MFUnitHolding h JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = h.nSchemeCode LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = h.sAMCCode
    WHERE fn_MFClientSeen(p_UserId, p_GroupId, p_SelGroupId, p_Admin, h.sUserId, h.sGroupId) AND fn_MFMatch(p_AMCCode, h.sAMCCode)
      AND fn_MFMatch(p_SchemeCode, h.nSchemeCode) AND fn_MFMatch(p_FolioType, h.sFolioType) AND fn_MFMatch(p_FolioNo, h.sFolioNo)
      AND fn_MFMatch(p_TransMode, h.sTransactionMode) AND (IFNULL(p_SchemeName, '') = '' OR m.sSchemeName LIKE CONCAT('%', p_SchemeName, '%'))
    ORDER BY h.sUserId, h.sAMCCode, m.sSchemeName, h.sFolioNo;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetUserUnitHoldingsDetails(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_SchemeCode VARCHAR(20), p_AMCCode VARCHAR(15),
  p_FolioNo VARCHAR(20))
BEGIN
  SELECT nUnitId, sFolioNo, nExchangeCode, nBalanceUnits, nAvgPurchasePrice, nCostValue, fn_MFLatestNAV(nSchemeCode) AS nNAV FROM tbl_MFUnitHolding
    WHERE sUserId = p_UserId AND sGroupId = p_GroupId AND nSchemeCode = p_SchemeCode AND fn_MFMatch(p_AMCCode, sAMCCode) AND fn_MFMatch(p_FolioNo, sFolioNo)
    ORDER BY sFolioNo;
END //

-- Removes a client's holding of a scheme in a folio that no order of the client names, and the folio
-- when nothing is held in it any more; the rows removed are counted.
CREATE OR REPLACE PROCEDURE stp_MFDeleteFolioDetails(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_AMCCode VARCHAR(15), p_SchemeCode VARCHAR(20),
  p_FolioNo VARCHAR(20))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tbl_MFTransaction WHERE nUserUniqueId = fn_MFUserUniqueId(p_UserId, p_GroupId) AND nSchemeCode = p_SchemeCode
      AND sClientAccountNo = p_FolioNo) THEN
    DELETE FROM tbl_MFUnitHolding WHERE sUserId = p_UserId AND sGroupId = p_GroupId AND sAMCCode = p_AMCCode AND nSchemeCode = p_SchemeCode AND sFolioNo = p_FolioNo;
    DELETE FROM tbl_MFFolio WHERE sAMCCode = p_AMCCode AND sFolioNo = p_FolioNo AND sUserId = p_UserId AND sGroupId = p_GroupId
      AND NOT EXISTS (SELECT 1 FROM tbl_MFUnitHolding WHERE sAMCCode = p_AMCCode AND sFolioNo = p_FolioNo);
  END IF;
END //

-- The holdings in the folio of unit p_UnitId, each with the dividend option (D) or holding mode (H)
-- last asked for (sValue) and that request's status (NULL: none).
CREATE OR REPLACE PROCEDURE stp_MFUnitHoldingChanges(p_UnitId INT, p_Change CHAR(1))
BEGIN
  SELECT h.nUnitId, h.sAMCCode, h.nSchemeCode, m.sSchemeName, h.sFolioNo, c.sValue, c.nOrderStatus
    FROM tbl_MFUnitHolding u JOIN tbl_MFUnitHolding h ON h.sAMCCode = u.sAMCCode AND h.sFolioNo = u.sFolioNo
    JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = h.nSchemeCode LEFT JOIN tbl_MFUnitHoldingChange c ON c.nUnitId = h.nUnitId AND c.sChange = p_Change
    WHERE u.nUnitId = p_UnitId ORDER BY h.nUnitId;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetModifyDividendDetails(p_UnitId INT)
BEGIN
  CALL stp_MFUnitHoldingChanges(p_UnitId, 'D');
END //

CREATE OR REPLACE PROCEDURE stp_MFGetModifyHoldingDetails(p_UnitId INT)
BEGIN
  CALL stp_MFUnitHoldingChanges(p_UnitId, 'H');
END //

-- Keeps the change asked for a unit holding: one row counted, none for a unit that is not held.
CREATE OR REPLACE PROCEDURE stp_MFSaveUnitHoldingChange(p_UnitId INT, p_Change CHAR(1), p_Value VARCHAR(5), p_Status INT, p_ModifiedBy VARCHAR(20))
BEGIN
  IF EXISTS (SELECT 1 FROM tbl_MFUnitHoldingChange WHERE nUnitId = p_UnitId AND sChange = p_Change) THEN
    UPDATE tbl_MFUnitHoldingChange SET sValue = p_Value, nOrderStatus = p_Status, sModifiedBy = IFNULL(p_ModifiedBy, '')
      WHERE nUnitId = p_UnitId AND sChange = p_Change;
  ELSE
    INSERT INTO tbl_MFUnitHoldingChange (nUnitId, sChange, sValue, nOrderStatus, sModifiedBy)
      SELECT nUnitId, p_Change, p_Value, p_Status, IFNULL(p_ModifiedBy, '') FROM tbl_MFUnitHolding WHERE nUnitId = p_UnitId;
  END IF;
END //

CREATE OR REPLACE PROCEDURE stp_MFInsertModifyDividend(p_UnitId INT, p_ReinvFlag VARCHAR(1), p_Status INT, p_AdminId VARCHAR(20))
BEGIN
  CALL stp_MFSaveUnitHoldingChange(p_UnitId, 'D', p_ReinvFlag, p_Status, p_AdminId);
END //

CREATE OR REPLACE PROCEDURE stp_MFInsertModifyHolding(p_UnitId INT, p_HoldingMode VARCHAR(5), p_Status INT, p_AdminId VARCHAR(20))
BEGIN
  CALL stp_MFSaveUnitHoldingChange(p_UnitId, 'H', p_HoldingMode, p_Status, p_AdminId);
END //

-- A client's folio bank account requests at an AMC, a pending one (0) first.
CREATE OR REPLACE PROCEDURE stp_MFGetModifyFolioDetailsStatus(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_AMCCode VARCHAR(15))
BEGIN
  SELECT sAMCCode, sFolioNo, sAccountNo, sAccountType, sBankName, sBranchName, sBankCity, sBankId, nStatus FROM tbl_MFFolioBankChange
    WHERE sUserId = p_UserId AND sGroupId = p_GroupId AND sAMCCode = p_AMCCode ORDER BY nStatus, sFolioNo;
END //

-- Keeps the bank account asked for a client's folio: one row counted, none for a folio not the client's.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateModifyFolioDetails(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_FolioNo VARCHAR(20), p_AMCCode VARCHAR(15),
  p_AccountNo VARCHAR(30), p_AccountType VARCHAR(20), p_BankName VARCHAR(100), p_BranchName VARCHAR(100), p_BankCity VARCHAR(50), p_BankId VARCHAR(20),
  p_Status INT, p_AdminId VARCHAR(20))
BEGIN
  IF EXISTS (SELECT 1 FROM tbl_MFFolioBankChange WHERE sAMCCode = p_AMCCode AND sFolioNo = p_FolioNo AND sUserId = p_UserId AND sGroupId = p_GroupId) THEN
    UPDATE tbl_MFFolioBankChange SET sAccountNo = p_AccountNo, sAccountType = IFNULL(p_AccountType, ''), sBankName = IFNULL(p_BankName, ''),
      sBranchName = IFNULL(p_BranchName, ''), sBankCity = IFNULL(p_BankCity, ''), sBankId = IFNULL(p_BankId, ''), nStatus = p_Status,
      sModifiedBy = IFNULL(p_AdminId, '') WHERE sAMCCode = p_AMCCode AND sFolioNo = p_FolioNo;
  ELSE
    INSERT INTO tbl_MFFolioBankChange (sAMCCode, sFolioNo, sUserId, sGroupId, sAccountNo, sAccountType, sBankName, sBranchName, sBankCity, sBankId,
        nStatus, sModifiedBy)
      SELECT sAMCCode, sFolioNo, sUserId, sGroupId, p_AccountNo, IFNULL(p_AccountType, ''), IFNULL(p_BankName, ''), IFNULL(p_BranchName, ''),
        IFNULL(p_BankCity, ''), IFNULL(p_BankId, ''), p_Status, IFNULL(p_AdminId, '') FROM tbl_MFFolio
      WHERE sAMCCode = p_AMCCode AND sFolioNo = p_FolioNo AND sUserId = p_UserId AND sGroupId = p_GroupId;
  END IF;
END //

-- The folio bank account requests of the clients seen, with their AMC (MFManager.GetUserAMCBankList).
CREATE OR REPLACE PROCEDURE stp_MFGetModifyFolioDetails(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_SelGroupId VARCHAR(50), p_Admin INT)
BEGIN
  SELECT b.sUserId, b.sGroupId, b.sAMCCode, a.sAMCName, b.sFolioNo, b.sAccountNo, b.sAccountType, b.sBankName, b.sBranchName, b.sBankCity, b.sBankId, b.nStatus
    FROM tbl_MFFolioBankChange b LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = b.sAMCCode
    WHERE fn_MFClientSeen(p_UserId, p_GroupId, p_SelGroupId, p_Admin, b.sUserId, b.sGroupId) ORDER BY b.sUserId, b.sAMCCode, b.sFolioNo;
END //

-- The nominees of the holdings of the clients seen.
CREATE OR REPLACE PROCEDURE stp_MFGetNomination(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_SelGroupId VARCHAR(50), p_Admin INT)
BEGIN
  SELECT h.sUserId, h.sGroupId, h.sAMCCode, m.sSchemeName, h.sFolioNo, n.*
    FROM tbl_MFNominee n JOIN tbl_MFUnitHolding h ON h.nUnitId = n.nUnitId JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = h.nSchemeCode
    WHERE fn_MFClientSeen(p_UserId, p_GroupId, p_SelGroupId, p_Admin, h.sUserId, h.sGroupId) ORDER BY h.sUserId, h.sAMCCode, m.sSchemeName, h.sFolioNo;
END //

-- The nominees of a client's holdings of a scheme.
CREATE OR REPLACE PROCEDURE stp_MFGetNomineeDetails(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_AMCCode VARCHAR(15), p_SchemeCode VARCHAR(20))
BEGIN
  SELECT h.sAMCCode, h.sFolioNo, n.* FROM tbl_MFNominee n JOIN tbl_MFUnitHolding h ON h.nUnitId = n.nUnitId
    WHERE h.sUserId = p_UserId AND h.sGroupId = p_GroupId AND h.sAMCCode = p_AMCCode AND h.nSchemeCode = p_SchemeCode ORDER BY h.sFolioNo;
END //

-- Keeps a holding's nominee, to be sent to the RTA: one row counted, none for a unit that is not held.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateNomineeDetails(p_UnitId INT, p_NomineeFName VARCHAR(50), p_NomineeLName VARCHAR(50), p_NomineePAN VARCHAR(10),
  p_NomineeDOB VARCHAR(20), p_NomineeAddress VARCHAR(255), p_GuardianFName VARCHAR(50), p_GuardianLName VARCHAR(50), p_GuardianPAN VARCHAR(10),
  p_GuardianDOB VARCHAR(20), p_GuardianAddress VARCHAR(255), p_Relation VARCHAR(30), p_NominationDate VARCHAR(20), p_Status INT, p_AdminId VARCHAR(20))
BEGIN
  IF EXISTS (SELECT 1 FROM tbl_MFNominee WHERE nUnitId = p_UnitId) THEN
    UPDATE tbl_MFNominee SET sNomineeFName = IFNULL(p_NomineeFName, ''), sNomineeLName = IFNULL(p_NomineeLName, ''), sNomineePAN = IFNULL(p_NomineePAN, ''),
      sNomineeDOB = IFNULL(p_NomineeDOB, ''), sNomineeAddress = IFNULL(p_NomineeAddress, ''), sGuardianFName = IFNULL(p_GuardianFName, ''),
      sGuardianLName = IFNULL(p_GuardianLName, ''), sGuardianPAN = IFNULL(p_GuardianPAN, ''), sGuardianDOB = IFNULL(p_GuardianDOB, ''),
      sGuardianAddress = IFNULL(p_GuardianAddress, ''), sRelation = IFNULL(p_Relation, ''), sNominationDate = IFNULL(p_NominationDate, ''),
      nStatus = p_Status, sExported = 'N', sModifiedBy = IFNULL(p_AdminId, '') WHERE nUnitId = p_UnitId;
  ELSE
    INSERT INTO tbl_MFNominee (nUnitId, sNomineeFName, sNomineeLName, sNomineePAN, sNomineeDOB, sNomineeAddress, sGuardianFName, sGuardianLName,
        sGuardianPAN, sGuardianDOB, sGuardianAddress, sRelation, sNominationDate, nStatus, sModifiedBy)
      SELECT nUnitId, IFNULL(p_NomineeFName, ''), IFNULL(p_NomineeLName, ''), IFNULL(p_NomineePAN, ''), IFNULL(p_NomineeDOB, ''),
        IFNULL(p_NomineeAddress, ''), IFNULL(p_GuardianFName, ''), IFNULL(p_GuardianLName, ''), IFNULL(p_GuardianPAN, ''), IFNULL(p_GuardianDOB, ''),
        IFNULL(p_GuardianAddress, ''), IFNULL(p_Relation, ''), IFNULL(p_NominationDate, ''), p_Status, IFNULL(p_AdminId, '')
      FROM tbl_MFUnitHolding WHERE nUnitId = p_UnitId;
  END IF;
END //

-- A client's active folios (at an AMC, when given).
CREATE OR REPLACE PROCEDURE stp_MFGetUserFolioDetails(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_AMCCode VARCHAR(15))
BEGIN
  SELECT f.sAMCCode, a.sAMCName, f.sFolioNo, f.sFolioType, f.sHoldingMode, f.sTransactionMode FROM tbl_MFFolio f LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = f.sAMCCode
    WHERE f.sUserId = p_UserId AND f.sGroupId = p_GroupId AND fn_MFMatch(p_AMCCode, f.sAMCCode) AND f.nStatus = 1 ORDER BY f.sAMCCode, f.sFolioNo;
END //

-- The dividends (orders DR reinvested, DP paid out, as the RTA's transaction files bring them) of the
-- clients seen in a period.
CREATE OR REPLACE PROCEDURE stp_MFGetClientWiseDividendHistory(p_ClientId VARCHAR(50), p_GroupId VARCHAR(50), p_TransactionType VARCHAR(6), p_AMCCode VARCHAR(15),
  p_FromDate VARCHAR(40), p_ToDate VARCHAR(40), p_SchemeName VARCHAR(200), p_Admin INT)
BEGIN
  SELECT t.nTransactionNo, u.sUserId, u.sGroupId, m.sAMCCode, m.sSchemeName, t.sClientAccountNo, t.sTransactionType, t.nAppAmount, t.nAppUnits, t.nAppPrice,
    t.dtTransactionDateTime
    FROM tbl_MFTransaction t JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode
    WHERE t.sTransactionType IN ('DR', 'DP') AND fn_MFMatch(p_TransactionType, t.sTransactionType) AND fn_MFMatch(p_AMCCode, m.sAMCCode)
      AND fn_MFClientSeen(p_ClientId, p_GroupId, NULL, p_Admin, u.sUserId, u.sGroupId) AND fn_MFInPeriod(t.dtTransactionDateTime, p_FromDate, p_ToDate)
      AND (IFNULL(p_SchemeName, '') = '' OR m.sSchemeName LIKE CONCAT('%', p_SchemeName, '%'))
    ORDER BY t.dtTransactionDateTime DESC, t.nTransactionNo DESC;
END //

-- The holdings a redemption trigger may be set on: the schemes the clients seen hold units of.
CREATE OR REPLACE PROCEDURE stp_MFGetTriggerRedeemSchemes(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_SelGroupId VARCHAR(50), p_Admin INT)
BEGIN
  SELECT h.sUserId, h.sGroupId, h.sAMCCode, h.nSchemeCode, m.sSchemeName, h.sFolioNo, h.nBalanceUnits
    FROM tbl_MFUnitHolding h JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = h.nSchemeCode
    WHERE h.nBalanceUnits > 0 AND fn_MFClientSeen(p_UserId, p_GroupId, p_SelGroupId, p_Admin, h.sUserId, h.sGroupId)
    ORDER BY h.sUserId, m.sSchemeName, h.sFolioNo;
END //

-- The orders of the back office's books (order book, rejection, manual export, direct transfers), the
-- latest first; p_Statuses the statuses taken ('': any), p_NFO 1 the NFO schemes' only. sOrderStatus
-- names the status as the error code master does.
CREATE OR REPLACE PROCEDURE stp_MFBackOfficeOrders(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_SelGroupId VARCHAR(50), p_Admin INT, p_ExchangeCode INT,
  p_TransactionType VARCHAR(6), p_SubTransactionType VARCHAR(20), p_AMCCode VARCHAR(15), p_RTACode VARCHAR(15), p_Statuses VARCHAR(20),
  p_TransMode VARCHAR(2), p_FromDate VARCHAR(40), p_ToDate VARCHAR(40), p_SchemeName VARCHAR(200), p_NFO INT, p_TransactionNo VARCHAR(20), p_BankId VARCHAR(20))
BEGIN
  SELECT t.nTransactionNo, t.nBaseTransactionNo, u.sUserId, u.sGroupId, t.nExchangeCode, m.sAMCCode, a.sAMCName, a.sRTACode, t.nSchemeCode, m.sSchemeName,
    t.sTransactionType, t.sSubTransactionType, t.sTransactionMode, t.sClientAccountNo, t.nAppAmount, t.nAppUnits, t.nOrderStatus,
    e.sErrorDescription AS sOrderStatus, t.dtTransactionDateTime, t.sPGRefNo, t.sBankId, t.sBankAccountNo, t.sRemarks, t.sRejectionReason
    FROM tbl_MFTransaction t JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode
      LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode LEFT JOIN tbl_MFErrorCodeMaster e ON e.sErrorCode = CAST(t.nOrderStatus AS CHAR)
    WHERE fn_MFClientSeen(p_UserId, p_GroupId, p_SelGroupId, p_Admin, u.sUserId, u.sGroupId) AND fn_MFMatch(p_ExchangeCode, t.nExchangeCode)
      AND fn_MFMatch(p_TransactionType, t.sTransactionType) AND fn_MFMatch(p_SubTransactionType, t.sSubTransactionType) AND fn_MFMatch(p_AMCCode, m.sAMCCode)
      AND fn_MFMatch(p_RTACode, a.sRTACode) AND (IFNULL(p_Statuses, '') = '' OR FIND_IN_SET(t.nOrderStatus, p_Statuses))
      AND fn_MFMatch(p_TransMode, t.sTransactionMode) AND fn_MFInPeriod(t.dtTransactionDateTime, p_FromDate, p_ToDate)
      AND (IFNULL(p_SchemeName, '') = '' OR m.sSchemeName LIKE CONCAT('%', p_SchemeName, '%')) AND (IFNULL(p_NFO, 0) <> 1 OR m.bNFO)
      AND fn_MFMatch(p_TransactionNo, t.nTransactionNo) AND fn_MFMatch(p_BankId, t.sBankId)
    ORDER BY t.nTransactionNo DESC;
END //

-- The order book (p_OrderStatus 0: any). The sub-broker, column profile and colour filters pick the
-- screen's layout: one set of columns serves.
CREATE OR REPLACE PROCEDURE stp_MFGetOrderBook(p_ClientId VARCHAR(50), p_GroupId VARCHAR(50), p_ExchCode INT, p_TransactionType VARCHAR(6), p_AMCCode VARCHAR(15),
  p_OrderStatus INT, p_TransMode VARCHAR(2), p_FromDate VARCHAR(40), p_ToDate VARCHAR(40), p_SchemeName VARCHAR(200), p_NFOStatus INT,
  p_SelGroupId VARCHAR(50), p_Admin INT, p_TransactionNo VARCHAR(20), p_SubBrokerUId VARCHAR(20), p_SubBrokerFilter INT, p_ColumnProfId INT,
  p_SubBrokerCode VARCHAR(20), p_ColorCodeId INT, p_RTA VARCHAR(15), p_SubTransactionType VARCHAR(20))
BEGIN
  CALL stp_MFBackOfficeOrders(p_ClientId, p_GroupId, p_SelGroupId, p_Admin, p_ExchCode, p_TransactionType, p_SubTransactionType, p_AMCCode, p_RTA,
    NULLIF(p_OrderStatus, 0), p_TransMode, p_FromDate, p_ToDate, p_SchemeName, p_NFOStatus, p_TransactionNo, NULL);
END //

-- The orders that can still be rejected: placed (1) or exported (2).
CREATE OR REPLACE PROCEDURE stp_MFGetOrdersForRejection(p_ExchCode INT, p_AMCCode VARCHAR(15), p_TransactionType VARCHAR(6), p_TransMode VARCHAR(2),
  p_FromDate VARCHAR(40), p_ToDate VARCHAR(40), p_ClientId VARCHAR(50), p_GroupId VARCHAR(50), p_SelGroupId VARCHAR(50), p_Admin INT, p_NFO INT,
  p_SchemeName VARCHAR(200), p_TransactionNo VARCHAR(20))
BEGIN
  CALL stp_MFBackOfficeOrders(p_ClientId, p_GroupId, p_SelGroupId, p_Admin, p_ExchCode, p_TransactionType, NULL, p_AMCCode, NULL, '1,2', p_TransMode,
    p_FromDate, p_ToDate, p_SchemeName, p_NFO, p_TransactionNo, NULL);
END //

-- The orders picked for a manual export (p_OrderStatus 0: any; p_RTA one RTA's). The cut-off values
-- and the sub-broker, column profile and colour filters are the screen's: every order picked is listed.
CREATE OR REPLACE PROCEDURE stp_MFGetSelectedManualExport(p_ClientId VARCHAR(50), p_GroupId VARCHAR(50), p_ExchCode INT, p_TransactionType VARCHAR(6),
  p_AMCCode VARCHAR(15), p_OrderStatus INT, p_TransMode VARCHAR(2), p_FromDate VARCHAR(40), p_ToDate VARCHAR(40), p_SchemeName VARCHAR(200),
  p_NFOStatus INT, p_SelGroupId VARCHAR(50), p_Admin INT, p_CutoffAllowed INT, p_CutoffRange INT, p_ExchangeCutOffTime INT, p_TransactionNo VARCHAR(20),
  p_SubBrokerUId VARCHAR(20), p_SubBrokerFilter INT, p_ColumnProfId INT, p_SubBrokerCode VARCHAR(20), p_ColorCodeId INT, p_RTA VARCHAR(15))
BEGIN
  CALL stp_MFBackOfficeOrders(p_ClientId, p_GroupId, p_SelGroupId, p_Admin, p_ExchCode, p_TransactionType, NULL, p_AMCCode, p_RTA,
    NULLIF(p_OrderStatus, 0), p_TransMode, p_FromDate, p_ToDate, p_SchemeName, p_NFOStatus, p_TransactionNo, NULL);
END //

-- The same for BSE's XSIPs, p_SubOrderType the orders' sub-type ('0': any).
CREATE OR REPLACE PROCEDURE stp_MFGetSelectedManualExportXSIP(p_ClientId VARCHAR(50), p_GroupId VARCHAR(50), p_ExchCode INT, p_TransactionType VARCHAR(6),
  p_AMCCode VARCHAR(15), p_OrderStatus INT, p_TransMode VARCHAR(2), p_FromDate VARCHAR(40), p_ToDate VARCHAR(40), p_SchemeName VARCHAR(200),
  p_NFOStatus INT, p_SelGroupId VARCHAR(50), p_Admin INT, p_CutoffAllowed INT, p_CutoffRange INT, p_ExchangeCutOffTime INT, p_TransactionNo VARCHAR(20),
  p_SubBrokerUId VARCHAR(20), p_SubBrokerFilter INT, p_ColumnProfId INT, p_SubBrokerCode VARCHAR(20), p_ColorCodeId INT, p_SubOrderType VARCHAR(20))
BEGIN
  CALL stp_MFBackOfficeOrders(p_ClientId, p_GroupId, p_SelGroupId, p_Admin, p_ExchCode, p_TransactionType, p_SubOrderType, p_AMCCode, NULL,
    NULLIF(p_OrderStatus, 0), p_TransMode, p_FromDate, p_ToDate, p_SchemeName, p_NFOStatus, p_TransactionNo, NULL);
END //

-- The orders placed with the AMC's RTA (exchange 1), whose payment goes to the AMC's bank directly, by bank.
CREATE OR REPLACE PROCEDURE stp_MFGetDirectTransactionReport(p_ClientId VARCHAR(50), p_GroupId VARCHAR(50), p_AMCCode VARCHAR(15), p_OrderStatus INT,
  p_FromDate VARCHAR(40), p_ToDate VARCHAR(40), p_SchemeName VARCHAR(200), p_SelGroupId VARCHAR(50), p_Admin INT, p_TransactionNo VARCHAR(20),
  p_BankId VARCHAR(20))
BEGIN
  CALL stp_MFBackOfficeOrders(p_ClientId, p_GroupId, p_SelGroupId, p_Admin, 1, NULL, NULL, p_AMCCode, NULL, NULLIF(p_OrderStatus, 0), NULL,
    p_FromDate, p_ToDate, p_SchemeName, NULL, p_TransactionNo, p_BankId);
END //

-- Sets an order's status by hand once its payment is known; a cancelled or rejected order is left (no row).
CREATE OR REPLACE PROCEDURE stp_MFPGManualReconciliation(p_TransactionNo VARCHAR(20), p_Status INT, p_UserUniqueId VARCHAR(20))
BEGIN
  UPDATE tbl_MFTransaction SET nOrderStatus = p_Status WHERE nTransactionNo = p_TransactionNo AND nOrderStatus NOT IN (4, 5);
END //

-- The order statuses: the error code master's codes (1, 2, ... as the orders' nOrderStatus); p_Status the code's status.
CREATE OR REPLACE PROCEDURE stp_MFGetOrderStatus(p_Code VARCHAR(20), p_Status INT)
BEGIN
  SELECT sErrorCode, sErrorDescription FROM tbl_MFErrorCodeMaster WHERE fn_MFMatch(p_Code, sErrorCode) AND (p_Status IS NULL OR nDeleteFlag = p_Status)
    ORDER BY CAST(sErrorCode AS UNSIGNED), sErrorCode;
END //

-- A modified order as it now stands.
CREATE OR REPLACE PROCEDURE stp_MFModifiedOrderDetail(p_TransactionNo INT)
BEGIN
  SELECT t.nTransactionNo, u.sUserId AS sLoginUserId, u.sGroupId AS sLoginGroupId, m.sSchemeName, a.sAMCName, t.sTransactionType, t.sClientAccountNo,
    t.nAppAmount, t.nAppUnits, t.sModifiedFrom, t.dtTransactionDateTime
    FROM tbl_MFTransaction t JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode
    LEFT JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId WHERE t.nTransactionNo = p_TransactionNo;
END //

-- The EUIN client mapping in the upload's columns.
CREATE OR REPLACE PROCEDURE stp_MFGetEUINExport(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_AMCCode VARCHAR(15))
BEGIN
  SELECT sGroupId AS GroupId, sClientId AS ClientId, nExchangeCode AS ExchangeCode, sAMCCode AS AMCCode, sEUINCode AS EUINCode, cDefault AS `Default`
    FROM tbl_MFEUINClientMapping WHERE fn_MFMatch(p_UserId, sClientId) AND fn_MFMatch(p_GroupId, sGroupId) AND fn_MFMatch(p_AMCCode, sAMCCode)
    ORDER BY sGroupId, sClientId, sAMCCode, nExchangeCode;
END //

-- Keeps a client's (p_WAUserId: the web admin unique id) transfer-in request, <TranferInReq><OrderScheme Code=".."
-- FolioNo=".." Units=".." MergeOnline=".." OnlineFolioNo=".."/>...</TranferInReq>, under a new form
-- number, which comes back (-1 when it names no scheme).
CREATE OR REPLACE PROCEDURE stp_MFInsertTranferInReq(p_WAUserId VARCHAR(20), p_Xml MEDIUMTEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  DECLARE v_Form INT DEFAULT (SELECT IFNULL(MAX(nFormNo), 0) + 1 FROM tbl_MFTransferIn);
  WHILE i <= fn_MFXmlCount(p_Xml, 'OrderScheme') DO
    INSERT INTO tbl_MFTransferIn (nFormNo, nUserUniqueId, nSchemeCode, sFolioNo, nUnits, sMergeOnline, sOnlineFolioNo)
      VALUES (v_Form, p_WAUserId, fn_MFXmlAttribute(p_Xml, 'OrderScheme', i, 'Code'), fn_MFXmlAttribute(p_Xml, 'OrderScheme', i, 'FolioNo'),
        CAST(NULLIF(fn_MFXmlAttribute(p_Xml, 'OrderScheme', i, 'Units'), '') AS DECIMAL(18,4)), fn_MFXmlAttribute(p_Xml, 'OrderScheme', i, 'MergeOnline'),
        fn_MFXmlAttribute(p_Xml, 'OrderScheme', i, 'OnlineFolioNo'));
    SET i = i + 1;
  END WHILE;
  SELECT IF(i > 1, v_Form, -1);
END //

-- Transfer-in request lines in the request's columns (FormNo, TransNo, Code, FolioNo, ...): p_SearchType 1
-- and 2 (the screens by PAN and scheme, by form and folio) those of the clients seen in a period, 3
-- those of form p_FormNo; p_Status one status's (0: any).
CREATE OR REPLACE PROCEDURE stp_MFGetTransferInBook(p_SearchType INT, p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_Status INT, p_FromDate VARCHAR(40),
  p_ToDate VARCHAR(40), p_SelGroupId VARCHAR(50), p_Admin INT, p_FormNo VARCHAR(20))
BEGIN
  SELECT r.nFormNo AS FormNo, r.nTransNo AS TransNo, u.sUserId, u.sGroupId, u.sPANNo, r.nSchemeCode AS Code, m.sSchemeName, m.sAMCCode,
    r.sFolioNo AS FolioNo, r.nUnits AS Units, r.sMergeOnline AS MergeOnline, r.sOnlineFolioNo AS OnlineFolioNo, r.nOrderStatus, r.sRemarks, r.dtEntryTime
    FROM tbl_MFTransferIn r JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = r.nUserUniqueId LEFT JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = r.nSchemeCode
    WHERE fn_MFMatch(p_Status, r.nOrderStatus) AND IF(p_SearchType = 3, r.nFormNo = p_FormNo,
      fn_MFClientSeen(p_UserId, p_GroupId, p_SelGroupId, p_Admin, u.sUserId, u.sGroupId) AND fn_MFInPeriod(r.dtEntryTime, p_FromDate, p_ToDate))
    ORDER BY r.nFormNo, r.nTransNo;
END //

-- Sets the status and remark of the request lines listed, <TranferInReq><OrderScheme FormNo=".." TransNo=".."/>...</TranferInReq>
-- (p_UpdateType 1 and 2, the two screens', name them alike): 0, or -1 when no line was found.
CREATE OR REPLACE PROCEDURE stp_MFUpdateTranferInReq(p_UpdateType INT, p_Status INT, p_Remark VARCHAR(255), p_Xml MEDIUMTEXT, p_AdminWAUserId VARCHAR(20))
BEGIN
  DECLARE i INT DEFAULT 1;
  DECLARE v_Rows INT DEFAULT 0;
  WHILE i <= fn_MFXmlCount(p_Xml, 'OrderScheme') DO
    UPDATE tbl_MFTransferIn SET nOrderStatus = p_Status, sRemarks = IFNULL(p_Remark, ''), sAdminWAUserId = IFNULL(p_AdminWAUserId, '')
      WHERE nFormNo = fn_MFXmlAttribute(p_Xml, 'OrderScheme', i, 'FormNo') AND nTransNo = fn_MFXmlAttribute(p_Xml, 'OrderScheme', i, 'TransNo');
    SET v_Rows = v_Rows + ROW_COUNT(), i = i + 1;
  END WHILE;
  SELECT IF(v_Rows > 0, 0, -1);
END //

-- A form's lines still placed (MFManager.FetchPlacedTI), and its rejected ones (FetchRejectedTI).
CREATE OR REPLACE PROCEDURE stp_MFFetchPlacedTI(p_FormNo INT)
BEGIN
  CALL stp_MFGetTransferInBook(3, NULL, NULL, 1, NULL, NULL, NULL, NULL, p_FormNo);
END //

CREATE OR REPLACE PROCEDURE stp_MFTIDetail(p_FormNo INT)
BEGIN
  CALL stp_MFGetTransferInBook(3, NULL, NULL, 5, NULL, NULL, NULL, NULL, p_FormNo);
END //

-- A client's bank accounts kept for MF (product 8; an account for no product in particular counts), the
-- default one first; p_BankId one bank's.
CREATE OR REPLACE PROCEDURE stp_MFGetUserBankDetails(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_BankId VARCHAR(20))
BEGIN
  SELECT b.sBankId, b.sAccountNo, b.sAccountType, b.sBranchName, b.sBranchCity, b.cDefaultBank
    FROM webadmin.tbl_WAUserBankDetails b JOIN webadmin.tbl_WAUserMaster u ON u.sApplicantId = b.sApplicantId
    WHERE u.sUserId = p_UserId AND u.sGroupId = p_GroupId AND fn_MFMatch(p_BankId, b.sBankId) AND (IFNULL(b.sProduct, '') = '' OR FIND_IN_SET(8, b.sProduct))
    ORDER BY b.cDefaultBank = 'Y' DESC, b.sBankId, b.sAccountNo;
END //

DELIMITER ;
