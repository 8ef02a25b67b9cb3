-- MF RTA exports, NCT exports and imports (ScheduleExport, ScheduleNCT, ScheduleImport, TransactionDetails,
-- ImportTransaction, the RTA* classes) and the scheduled exchange imports' reject step (ScheduleBSE,
-- ScheduleNSE). The files are written and read through Jet (DBF, Excel), which can't run here; these
-- are the steps around it. An RTA export takes the AMC's placed orders (exchange 1, status 1) and marks
-- each one written exported (2) under the export's id; an import confirms (3) the orders the RTA's
-- file names, and adds the dividends (DR, DP) and maturity redemptions (FMP) it brings. The NCT
-- export sends the history screen's pending requests (db/mf_backoffice_screens.sql). Loads after
-- db/mf_orders.sql and db/mf_backoffice_screens.sql, whose tables it extends. A NULL value is one not given.

-- A registration whose request date went into Karvy's SIP master file.
ALTER TABLE tbl_MFSystematicTransaction ADD COLUMN IF NOT EXISTS bReqDtExportStatus BOOLEAN NOT NULL DEFAULT FALSE;
-- When a request was last sent to the RTA (NULL: never; sent again once changed after).
ALTER TABLE tbl_MFUnitHoldingChange ADD COLUMN IF NOT EXISTS dtExportTime DATETIME NULL;
ALTER TABLE tbl_MFFolioBankChange ADD COLUMN IF NOT EXISTS dtExportTime DATETIME NULL;

-- The orders picked for a manual export, as ScheduleExport bulk-copies them.
CREATE TABLE IF NOT EXISTS tbl_MFTempExportTransaction (
  nTransactionNo INT NOT NULL,
  sBatchNo VARCHAR(20) NOT NULL
);

-- The files exported and imported, with their counts.
CREATE TABLE IF NOT EXISTS tbl_MFExportRecord (
  sExportId VARCHAR(20) NOT NULL,
  sFileName VARCHAR(100) NOT NULL,
  sExportedBy VARCHAR(20) NOT NULL,
  nTotalRecords INT NOT NULL,
  nSuccessRecords INT NOT NULL,
  nFailedRecords INT NOT NULL,
  dtExportTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS tbl_MFImportRecord (
  sImportId VARCHAR(20) NOT NULL,
  sFileName VARCHAR(100) NOT NULL,
  sImportedBy VARCHAR(20) NOT NULL,
  sAMCCode VARCHAR(15) NOT NULL,
  nTotalRecords INT NOT NULL,
  nSuccessRecords INT NOT NULL,
  nFailedRecords INT NOT NULL,
  dtImportTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

DELIMITER //

-- The AMC broker mapping's group that serves a client's group: its own, else the common one ('').
CREATE OR REPLACE FUNCTION fn_MFBrokerGroup(p_AMCCode VARCHAR(15), p_GroupId VARCHAR(50)) RETURNS VARCHAR(10) READS SQL DATA
RETURN IF(EXISTS (SELECT 1 FROM tbl_MFAMCBrokerMapping WHERE sAMCCode = p_AMCCode AND sGroupId = p_GroupId), p_GroupId, '') //

-- The export rows (t_MFRTAExport) of the orders in t_MFRTAOrders, in the columns the RTA classes read: the
-- order with its registration and in-leg, scheme, AMC and broker codes, the client (phone, mobile and
-- e-mail as the web admin keeps them compressed) with the folio's joint holders, the client's bank
-- account of the order. What no table keeps (KYC, FATCA and nominee details) comes empty. KarvyCount 0
-- marks a client without a folio yet (Karvy's annexure).
CREATE OR REPLACE PROCEDURE stp_MFGetRTAExportRows()
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFRTAExport SELECT t.nTransactionNo, t.nBaseTransactionNo, t.nInstallmentId, t.nSchemeCode, t.sTransactionType,
    t.sPurchaseType, t.sCloseAccount, t.nAppUnits, t.nAppAmount, t.sOption, t.sClientAccountNo, t.dtTransactionDateTime, t.sRemarks, t.sEUINCode,
    t.sEUINDeclaration, t.sClientIP AS sClientIPAddress, t.sServerIP AS sServerIPAddress, t.sSubBrokerId AS sSubBrokerCode, s.dtStartDate,
    s.sFrequency, s.nTotalDues, m.sAMCCode, m.sAMCSchemeCode, m.sSchemeName, m.sOptionCode AS sReinvestFlag, a.sAMCAMCCode, b.sBrokerCode,
    b.sUserCode AS sAMCUserCode, b.sRemittanceCode, g.sAMCSchemeCode AS sInAMCSchemeCode, g.sOptionCode AS sInReinvestFlag, g.sSchemeName AS TargetScheme,
    f.sSchemeBankName, f.sSchemeBankAccountNo, u.sUserId, u.sGroupId, u.sFirstName, u.sLastName, u.sDOB, u.sAddress1, u.sAddress2, u.sAddress3,
    u.sCity, u.sPIN AS sPinCode, u.sFaxNo AS sFax, NULL AS sPhoneNo, u.bMobileNo AS sMobileNo, u.bEmailId AS sEmail, u.sKYC, u.sOccupation AS sOccupationCode,
    u.sPANNo AS sFirstHolderPANNo, IF(u.sPANNo = '', 'N', 'Y') AS sFirstHolderValidPAN, fo.sHoldingMode, CONCAT_WS(' ', j1.sFirstName, j1.sLastName) AS sJointName1,
    IFNULL(j1.sPANNo, '') AS sSecondHolderPANNo, IF(IFNULL(j1.sPANNo, '') = '', 'N', 'Y') AS sSecondHolderValidPAN,
    CONCAT_WS(' ', j2.sFirstName, j2.sLastName) AS sJointName2, IFNULL(j2.sPANNo, '') AS sThirdHolderPANNo,
    IF(IFNULL(j2.sPANNo, '') = '', 'N', 'Y') AS sThirdHolderValidPAN, t.sBankId AS sBankName, t.sBankAccountNo AS sAccountNo, k.sAccountType AS sAccountTypeDesc,
    k.sBranchName AS sBankBranchName, k.sBranchCity AS sBankBranchCity, p.sMappedCode AS sAMCPayoutCode, IF(t.sClientAccountNo = '', 0, 1) AS KarvyCount,
    '' AS sState, '' AS sTaxStatus, '' AS sFTTaxStatus, '' AS sIFSC, '' AS sPAYMEC, '' AS sPAYMECCode, '' AS sUSERCAMSPAYMEC, '' AS sLocationCode,
    '' AS sHeadPlanCode, '' AS sFormType, '' AS sCHA4STA, '' AS sNIGOFlag, '' AS sSCFlag, '' AS sForexMCS, '' AS sLSMLPA, '' AS sGameGable,
    '' AS sGuardian, '' AS sGuardianPANNo, '' AS sGuardianValidPAN, '' AS sGDOB, '' AS dtJH1DOB, '' AS dtJH2DOB,
    '' AS sFirstHolderMIN, '' AS sSecondHolderMIN, '' AS sThirdHolderMIN, '' AS sGuardianMIN,
    '' AS sFirstHolderForm6061, '' AS sSecondHolderForm6061, '' AS sThirdHolderForm6061, '' AS sGuardianForm6061,
    '' AS sNomineeName, '' AS sNomineeRelation, '' AS sNomineeDOB, '' AS sAlternateAddress1, '' AS sAlternateAddress2, '' AS sAlternateAddress3,
    '' AS sAlternateCity, '' AS sAlternateState, '' AS sAlternateCountry, '' AS sAlternatePincode,
    '' AS nFHCKYCRefNo, '' AS nJH1CKYCRefNo, '' AS nJH2CKYCRefNo, '' AS nGCKYCRefNo, '' AS sFHExemptCat, '' AS sJH1ExemptCat, '' AS sJH2ExemptCat,
    '' AS sGExemptCat, '' AS sFHKRAExemptNo, '' AS sJH1KRAExemptNo, '' AS sJH2KRAExemptNo, '' AS sGKRAExemptNo,
    '' AS sOCCCOD2, '' AS sOCCCOD3, '' AS sOCCCODG, '' AS sFinStatus1, '' AS sFinStatus2, '' AS sFinStatus3, '' AS sFinStatusG,
    '' AS sNetWorth1, '' AS sNetWorth2, '' AS sNetWorth3, '' AS sNetWorthG, '' AS dtNetDateJ1, '' AS dtNetDateJ2, '' AS dtNetDateJ3, '' AS dtNetDateG,
    '' AS sPEP1, '' AS sPEP2, '' AS sPEP3, '' AS sPEPg, '' AS sPlaceBirth1, '' AS sPlaceBirth2, '' AS sPlaceBirth3,
    '' AS sCountryBirth1, '' AS sCountryBirth2, '' AS sCountryBirth3, '' AS sTaxRes1, '' AS sTaxRes2, '' AS sTaxRes3,
    '' AS sTaxResID1, '' AS sTaxResID2, '' AS sTaxResID3
    FROM t_MFRTAOrders o JOIN tbl_MFTransaction t ON t.nTransactionNo = o.nTransactionNo JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode
    LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode LEFT JOIN tbl_MFSchemeFundDetails f ON f.nSchemeCode = m.nSchemeCode
    LEFT JOIN tbl_MFSystematicTransaction s ON s.nTransactionNo = t.nBaseTransactionNo
    LEFT JOIN tbl_MFTransaction l ON l.nTransactionNo = t.nInTransactionNo LEFT JOIN tbl_MFSchemeMaster g ON g.nSchemeCode = l.nSchemeCode
    LEFT JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
    LEFT JOIN tbl_MFAMCBrokerMapping b ON b.sAMCCode = m.sAMCCode AND b.sGroupId = fn_MFBrokerGroup(m.sAMCCode, u.sGroupId)
    LEFT JOIN tbl_MFFolio fo ON fo.sAMCCode = m.sAMCCode AND fo.sFolioNo = t.sClientAccountNo
    LEFT JOIN tbl_MFFolioApplicant j1 ON j1.sAMCCode = m.sAMCCode AND j1.sFolioNo = t.sClientAccountNo AND j1.sApplicantCode = 'MF-2'
    LEFT JOIN tbl_MFFolioApplicant j2 ON j2.sAMCCode = m.sAMCCode AND j2.sFolioNo = t.sClientAccountNo AND j2.sApplicantCode = 'MF-3'
    LEFT JOIN webadmin.tbl_WAUserBankDetails k ON k.sApplicantId = u.sApplicantId AND k.sBankId = t.sBankId AND k.sAccountNo = t.sBankAccountNo
    LEFT JOIN tbl_MFAMCCodeMapping p ON p.sType = 'P' AND p.sAMCCode = m.sAMCCode AND p.sCode = t.sBankId;
END //

-- The AMCs with orders waiting for the RTA export (ScheduleExport): of the status given (1), NFO or not,
-- of the AMC and RTA given ('0', 'A' or none: any). 1 the branches (the group-wise export's, by the
-- clients' groups).
CREATE OR REPLACE PROCEDURE stp_MFGetAMCListForExportTrans(p_NFO BOOLEAN, p_AMCCode VARCHAR(15), p_RTACode VARCHAR(15), p_OrderStatus INT)
BEGIN
  SELECT DISTINCT a.sAMCCode, a.sRTACode FROM tbl_MFTransaction t JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode
    JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode
    WHERE t.nExchangeCode = 1 AND t.nOrderStatus = IFNULL(p_OrderStatus, 1) AND m.bNFO = IFNULL(p_NFO, FALSE)
      AND fn_MFMatch(p_AMCCode, a.sAMCCode) AND fn_MFMatch(p_RTACode, a.sRTACode)
    ORDER BY a.sAMCCode;
  SELECT sBranchId FROM webadmin.tbl_BranchMaster WHERE sStatus = 'A' ORDER BY sBranchId;
END //

-- An AMC's orders for the RTA export, as export rows: of the status given (1), NFO or not, of the
-- admin's selected group (or the client's own), of the order type (A: any), in the window (from
-- dd-MMM-yyyy HH:mm:ss, to dd-MMM-yyyy hh:mm:ss AM), purchases of at least the cut-off amount. An empty
-- type p_TransactionType takes only the orders staged in tbl_MFTempExportTransaction (and unstages them).
-- One table a file: PRS (P, R, SI, SO), STP (TI, TO), SIP, SWP; for NFOs, 0 the schemes and 1 the orders.
-- The group-wise export's eight-value call passes the purchase cut-off and the RTA cut-off range where
-- the type and the admin flag stand.
CREATE OR REPLACE PROCEDURE stp_MFGetTransListForExport(p_AMCCode VARCHAR(15), p_ClientId VARCHAR(50), p_GroupId VARCHAR(50), p_CutoffAllowed BOOLEAN,
  p_CutoffTime INT, p_NFO BOOLEAN, p_TransactionType VARCHAR(10), p_AdminUser INT, p_SelGroupId VARCHAR(50), p_OrderType VARCHAR(6),
  p_FromDate VARCHAR(40), p_ToDate VARCHAR(40), p_OrderStatus VARCHAR(2), p_PurchaseCutoffAmt VARCHAR(20), p_ExchangeCutoffRange INT)
BEGIN
  DECLARE v_From DATETIME DEFAULT IF(p_FromDate REGEXP '^[0-9]', STR_TO_DATE(p_FromDate, '%d-%b-%Y %H:%i:%s'), NULL);
  DECLARE v_To DATETIME DEFAULT IF(p_ToDate REGEXP '^[0-9]', fn_MFOrderDate(p_ToDate), NULL);
  CREATE OR REPLACE TEMPORARY TABLE t_MFRTAOrders SELECT t.nTransactionNo FROM tbl_MFTransaction t JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode
    LEFT JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
    WHERE t.nExchangeCode = 1 AND m.sAMCCode = p_AMCCode AND t.nOrderStatus = IFNULL(p_OrderStatus, 1) AND m.bNFO = IFNULL(p_NFO, FALSE)
      AND IF(IFNULL(p_AdminUser, TRUE), fn_MFMatch(p_SelGroupId, u.sGroupId), u.sUserId = p_ClientId AND u.sGroupId = p_GroupId)
      AND fn_MFMatch(p_OrderType, t.sTransactionType) AND (v_From IS NULL OR t.dtTransactionDateTime >= v_From)
      AND (v_To IS NULL OR t.dtTransactionDateTime <= v_To)
      AND (IFNULL(p_PurchaseCutoffAmt, '') = '' OR t.sTransactionType <> 'P' OR t.nAppAmount >= p_PurchaseCutoffAmt)
      AND (IFNULL(p_TransactionType, 'All') <> '' OR t.nTransactionNo IN (SELECT nTransactionNo FROM tbl_MFTempExportTransaction));
  DELETE FROM tbl_MFTempExportTransaction WHERE nTransactionNo IN (SELECT nTransactionNo FROM t_MFRTAOrders);
  CALL stp_MFGetRTAExportRows();
  IF IFNULL(p_NFO, FALSE) THEN
    SELECT DISTINCT nSchemeCode, sAMCSchemeCode FROM t_MFRTAExport ORDER BY nSchemeCode;
    SELECT * FROM t_MFRTAExport ORDER BY nTransactionNo;
  ELSE
    SELECT * FROM t_MFRTAExport WHERE sTransactionType IN ('P', 'R', 'SI', 'SO') ORDER BY nTransactionNo;
    SELECT * FROM t_MFRTAExport WHERE sTransactionType IN ('TI', 'TO') ORDER BY nTransactionNo;
    SELECT * FROM t_MFRTAExport WHERE sTransactionType = 'SIP' ORDER BY nTransactionNo;
    SELECT * FROM t_MFRTAExport WHERE sTransactionType = 'SWP' ORDER BY nTransactionNo;
  END IF;
END //

-- The placed orders of an AMC for an export (TransactionDetails.ExportTransaction), as export rows: of
-- the type and scheme given (each '', 0 or A: any), on the exchange given (the export option), in the
-- period (either end open when empty).
CREATE OR REPLACE PROCEDURE stp_MFGetExportTransactionDetails(p_AMCCode VARCHAR(15), p_TransactionType VARCHAR(10), p_FromDate VARCHAR(40),
  p_ToDate VARCHAR(40), p_ExportOption INT, p_SchemeCode VARCHAR(20), p_AdminId VARCHAR(20), p_AdminGroupId VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFRTAOrders SELECT t.nTransactionNo FROM tbl_MFTransaction t JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode
    WHERE m.sAMCCode = p_AMCCode AND t.nOrderStatus = 1 AND t.nExchangeCode = IFNULL(p_ExportOption, 1) AND fn_MFMatch(p_TransactionType, t.sTransactionType)
      AND fn_MFMatch(p_SchemeCode, t.nSchemeCode) AND fn_MFInPeriod(t.dtTransactionDateTime, p_FromDate, p_ToDate);
  CALL stp_MFGetRTAExportRows();
  SELECT * FROM t_MFRTAExport ORDER BY nTransactionNo;
END //

-- An order written to the RTA's file takes the status given (2 exported) under the export's id; the
-- callers read the row count.
CREATE OR REPLACE PROCEDURE stp_MFUpdateOrderStatus(p_TransactionNo INT, p_Status INT, p_AdminId VARCHAR(20), p_ExportId VARCHAR(40))
BEGIN
  UPDATE tbl_MFTransaction SET nOrderStatus = p_Status, sExportBatchId = IFNULL(p_ExportId, '') WHERE nTransactionNo = p_TransactionNo;
END //

CREATE OR REPLACE PROCEDURE stp_MFInsertExportRecord(p_FileName VARCHAR(100), p_ExportedBy VARCHAR(20), p_TotalRecords INT, p_SuccessRecords INT,
  p_FailedRecords INT, p_ExportId VARCHAR(20))
BEGIN
  INSERT INTO tbl_MFExportRecord (sExportId, sFileName, sExportedBy, nTotalRecords, nSuccessRecords, nFailedRecords)
    VALUES (IFNULL(p_ExportId, ''), IFNULL(p_FileName, ''), IFNULL(p_ExportedBy, ''), p_TotalRecords, p_SuccessRecords, p_FailedRecords);
END //

CREATE OR REPLACE PROCEDURE stp_MFInsertImportRecord(p_FileName VARCHAR(100), p_ImportedBy VARCHAR(20), p_ImportId VARCHAR(20), p_AMCCode VARCHAR(15),
  p_TotalRecords INT, p_SuccessRecords INT, p_FailedRecords INT)
BEGIN
  INSERT INTO tbl_MFImportRecord (sImportId, sFileName, sImportedBy, sAMCCode, nTotalRecords, nSuccessRecords, nFailedRecords)
    VALUES (IFNULL(p_ImportId, ''), IFNULL(p_FileName, ''), IFNULL(p_ImportedBy, ''), IFNULL(p_AMCCode, ''), p_TotalRecords, p_SuccessRecords, p_FailedRecords);
END //

-- Karvy's SIP master file took the registration's request date.
CREATE OR REPLACE PROCEDURE stp_MFUpdateSIPReqDtExportStatus(p_RefNo VARCHAR(20))
BEGIN
  UPDATE tbl_MFSystematicTransaction SET bReqDtExportStatus = TRUE WHERE nTransactionNo = p_RefNo;
END //

-- The AMCs the NCT export runs through (active, with their RTA); 1 the branches.
CREATE OR REPLACE PROCEDURE stp_MFGetAMCListForExportNCT()
BEGIN
  SELECT sAMCCode, sRTACode FROM tbl_MFAMCMaster WHERE nDeleteFlag = 1 ORDER BY sAMCCode;
  SELECT sBranchId FROM webadmin.tbl_BranchMaster WHERE sStatus = 'A' ORDER BY sBranchId;
END //

-- The history screen's requests not yet sent to the RTA (status 0), of the clients of the branch given
-- (none: all), in the tables RTA.ExportNCT reads: 0 dividend options (sOptionCode DR reinvest, DP
-- payout), 1 holding modes, 2 folio bank accounts, 3 nominees, 4 addresses (no address request is kept:
-- always empty). nNCTId names the request for stp_MFUpdateNCTExportStatus.
CREATE OR REPLACE PROCEDURE stp_MFGetNCTDetailsForExport(p_ExchangeCode INT, p_TransMode VARCHAR(2), p_AdminId VARCHAR(20), p_GroupId VARCHAR(20),
  p_BranchId VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFNCT SELECT c.sChange, CONCAT(c.sChange, c.nUnitId) AS nNCTId, h.sAMCCode, h.sGroupId, h.sUserId, a.sAMCAMCCode,
    m.sAMCSchemeCode, h.sFolioNo AS sClientAccountNo, u.sFirstName AS sFName, u.sLastName AS sLName, IF(c.sValue = 'Y', 'DR', 'DP') AS sOptionCode,
    c.sValue AS sHoldingMode
    FROM tbl_MFUnitHoldingChange c JOIN tbl_MFUnitHolding h ON h.nUnitId = c.nUnitId JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = h.nSchemeCode
    LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = h.sAMCCode LEFT JOIN webadmin.tbl_WAUserMaster u ON u.sUserId = h.sUserId AND u.sGroupId = h.sGroupId
    WHERE c.nOrderStatus = 0 AND (c.dtExportTime IS NULL OR c.dtExportTime < c.dtModifiedDate) AND fn_MFMatch(p_BranchId, h.sGroupId);
  SELECT nNCTId, sAMCCode, sGroupId, sUserId, sAMCAMCCode, sAMCSchemeCode, sClientAccountNo, sFName, sLName, sOptionCode FROM t_MFNCT WHERE sChange = 'D';
  SELECT nNCTId, sAMCCode, sGroupId, sUserId, sAMCAMCCode, sAMCSchemeCode, sClientAccountNo, sFName, sLName, sHoldingMode FROM t_MFNCT WHERE sChange = 'H';
  SELECT CONCAT('B', b.sAMCCode, '/', b.sFolioNo) AS nNCTId, b.sAMCCode, b.sGroupId, b.sUserId, a.sAMCAMCCode, '' AS sAMCSchemeCode,
    b.sFolioNo AS sClientAccountNo, u.sFirstName AS sFName, u.sLastName AS sLName, b.sAccountNo, b.sAccountType, b.sBankName, b.sBranchName, b.sBankCity
    FROM tbl_MFFolioBankChange b LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = b.sAMCCode
    LEFT JOIN webadmin.tbl_WAUserMaster u ON u.sUserId = b.sUserId AND u.sGroupId = b.sGroupId
    WHERE b.nStatus = 0 AND (b.dtExportTime IS NULL OR b.dtExportTime < b.dtModifiedDate) AND fn_MFMatch(p_BranchId, b.sGroupId);
  SELECT CONCAT('N', n.nUnitId) AS nNCTId, h.sAMCCode, h.sGroupId, h.sUserId, a.sAMCAMCCode, m.sAMCSchemeCode, k.sBrokerCode,
    h.sFolioNo AS sClientAccountNo, u.sFirstName AS sFName, u.sLastName AS sLName, n.sNomineeFName AS sNomineeFirstName,
    n.sNomineeLName AS sNomineeLastName, n.sGuardianFName AS sGuardianFirstName, n.sGuardianLName AS sGuardianLastName, n.sRelation,
    n.sNominationDate AS dtNomDate, n.sNomineeDOB AS dtNomineeDOB
    FROM tbl_MFNominee n JOIN tbl_MFUnitHolding h ON h.nUnitId = n.nUnitId JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = h.nSchemeCode
    LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = h.sAMCCode LEFT JOIN webadmin.tbl_WAUserMaster u ON u.sUserId = h.sUserId AND u.sGroupId = h.sGroupId
    LEFT JOIN tbl_MFAMCBrokerMapping k ON k.sAMCCode = h.sAMCCode AND k.sGroupId = fn_MFBrokerGroup(h.sAMCCode, h.sGroupId)
    WHERE n.nStatus = 0 AND n.sExported = 'N' AND fn_MFMatch(p_BranchId, h.sGroupId);
  SELECT '' AS nNCTId, '' AS sAMCCode, '' AS sGroupId, '' AS sUserId, '' AS sAMCAMCCode, '' AS sAMCSchemeCode, '' AS sBrokerCode,
    '' AS sClientAccountNo, '' AS sFName, '' AS sLName, '' AS sAddress1, '' AS sAddress2, '' AS sAddress3, '' AS sCityDesc, '' AS sStateCode,
    '' AS sCountry, '' AS sPIN, NULL AS sPhoneNo, '' AS sFax, NULL AS sEmail, '' AS sTaxStatusCode, 0 AS bPhoneStatus, 0 AS bEmailStatus,
    0 AS bTaxStatus FROM DUAL WHERE FALSE;
END //

-- An NCT request written to the RTA's file is sent.
CREATE OR REPLACE PROCEDURE stp_MFUpdateNCTExportStatus(p_NCTId VARCHAR(60), p_ExportBatchId VARCHAR(40))
BEGIN
  UPDATE tbl_MFUnitHoldingChange SET dtExportTime = NOW(), dtModifiedDate = dtModifiedDate WHERE CONCAT(sChange, nUnitId) = p_NCTId;
  UPDATE tbl_MFFolioBankChange SET dtExportTime = NOW(), dtModifiedDate = dtModifiedDate WHERE CONCAT('B', sAMCCode, '/', sFolioNo) = p_NCTId;
  UPDATE tbl_MFNominee SET sExported = 'Y' WHERE CONCAT('N', nUnitId) = p_NCTId;
END //

-- A dividend (DR, DP, by p_FMPFlag 0) or maturity (p_FMPFlag 1) row of an RTA's file: 0 the scheme of the
-- AMC, AMC scheme code and option (DR, DP, GR; any when none); 1 1 when that scheme is there, -1 when
-- not; 2 with flag 0 the folio's client and the scheme's name, with flag 1 2 when the scheme's maturity
-- (FMP) date has come, -2 when it has none, -3 when it is still ahead.
CREATE OR REPLACE PROCEDURE stp_MFValidateDivFmpTransaction(p_ClientAccountNo VARCHAR(20), p_AMCCode VARCHAR(15), p_AMCSchemeCode VARCHAR(20),
  p_OptionCode VARCHAR(30), p_FMPFlag INT)
BEGIN
  DECLARE v_Scheme INT DEFAULT (SELECT MIN(nSchemeCode) FROM tbl_MFSchemeMaster WHERE sAMCCode = p_AMCCode AND sAMCSchemeCode = p_AMCSchemeCode
    AND (IFNULL(p_OptionCode, '') = '' OR sOptionCode = p_OptionCode));
  DECLARE v_Maturity DATETIME DEFAULT (SELECT dtFMPMaturityDate FROM tbl_MFSchemeOthers WHERE nSchemeCode = v_Scheme);
  SELECT v_Scheme AS nSchemeCode;
  SELECT IF(v_Scheme IS NULL, -1, 1) AS nStatus;
  IF IFNULL(p_FMPFlag, 0) = 0 THEN
    SELECT f.sUserId AS sLoginUserId, f.sGroupId AS sLoginGroupId, m.sSchemeName FROM tbl_MFFolio f JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = v_Scheme
      WHERE f.sAMCCode = p_AMCCode AND f.sFolioNo = p_ClientAccountNo;
  ELSE
    SELECT CASE WHEN v_Maturity IS NULL THEN -2 WHEN v_Maturity <= NOW() THEN 2 ELSE -3 END AS nStatus;
  END IF;
END //

-- A row of an RTA's file (dates MM/dd/yyyy), confirmed: the order it names takes the status (3), price,
-- units and amount given; a dividend (DR, DP) or maturity redemption (FMP) is added as an order of the
-- folio's client in the scheme given. The callers read the row count (0: not done).
CREATE OR REPLACE PROCEDURE stp_MFImportTransaction(p_UserTransactionNo VARCHAR(20), p_ValueDate VARCHAR(20), p_PostedDate VARCHAR(20),
  p_ReportDate VARCHAR(20), p_Price VARCHAR(20), p_Units VARCHAR(20), p_Amount VARCHAR(20), p_FolioNo VARCHAR(20), p_OrderStatus INT,
  p_PurchaseUnits VARCHAR(20), p_PurchaseAmount VARCHAR(20), p_PurchasePrice VARCHAR(20), p_OtherUnits VARCHAR(20), p_OtherAmount VARCHAR(20),
  p_OtherPrice VARCHAR(20), p_ImportId VARCHAR(20), p_AdminId VARCHAR(20), p_TransactionType VARCHAR(6), p_BaseTransactionNo VARCHAR(20),
  p_SchemeCode VARCHAR(20))
BEGIN
  DECLARE v_Date DATETIME DEFAULT IFNULL(STR_TO_DATE(p_ValueDate, '%m/%d/%Y'), NOW());
  IF p_TransactionType IN ('DR', 'DP', 'FMP') THEN
    INSERT INTO tbl_MFTransaction (nExchangeCode, nSchemeCode, nUserUniqueId, sTransactionType, sClientAccountNo, nAppAmount, nAppUnits, nAppPrice,
        nOrderStatus, dtTransactionDateTime, sAdminWAUserId, sExportBatchId)
      SELECT 1, m.nSchemeCode, u.nUserUniqueId, p_TransactionType, p_FolioNo, IFNULL(NULLIF(p_Amount, ''), 0),
        IFNULL(NULLIF(p_Units, ''), 0), IFNULL(NULLIF(p_Price, ''), 0), p_OrderStatus, v_Date, IFNULL(p_AdminId, ''), IFNULL(p_ImportId, '')
      FROM tbl_MFSchemeMaster m JOIN tbl_MFFolio f ON f.sAMCCode = m.sAMCCode AND f.sFolioNo = p_FolioNo
      JOIN webadmin.tbl_WAUserMaster u ON u.sUserId = f.sUserId AND u.sGroupId = f.sGroupId WHERE m.nSchemeCode = p_SchemeCode;
    UPDATE tbl_MFTransaction SET nBaseTransactionNo = nTransactionNo WHERE nTransactionNo = LAST_INSERT_ID() AND nBaseTransactionNo IS NULL;
  ELSE
    UPDATE tbl_MFTransaction SET nOrderStatus = p_OrderStatus, nAppPrice = IFNULL(NULLIF(p_Price, ''), nAppPrice),
      nAppUnits = IFNULL(NULLIF(p_Units, ''), nAppUnits), nAppAmount = IFNULL(NULLIF(p_Amount, ''), nAppAmount)
      WHERE nTransactionNo = p_UserTransactionNo;
  END IF;
END //

-- The scheduled imports' reject step: the placed or exported order (its number first) of the client
-- (UCC, else user id), amount and type given on the exchange given. The first value is the BSE scheme
-- code on BSE (3), the order number on NSE (2): NSE's own (sExchOrderNo) or the order's.
CREATE OR REPLACE PROCEDURE stp_MFGetTransactionDetails(p_SchemeCodeOrOrderNo VARCHAR(30), p_UCC VARCHAR(20), p_Amount DECIMAL(18,2),
  p_TransactionType VARCHAR(6), p_ExchangeCode INT)
BEGIN
  SELECT t.nTransactionNo FROM tbl_MFTransaction t JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
    WHERE t.nExchangeCode = p_ExchangeCode AND t.nOrderStatus IN (1, 2) AND t.nAppAmount = p_Amount AND t.sTransactionType = p_TransactionType
      AND IFNULL(NULLIF(u.sBSEUCC, ''), u.sUserId) = p_UCC
      AND IF(p_ExchangeCode = 3, EXISTS (SELECT 1 FROM tbl_MFExchangeSchemeMaster e WHERE e.nExchangeCode = 3 AND e.nSchemeCode = t.nSchemeCode
        AND e.sExchSchemeCode = p_SchemeCodeOrOrderNo), p_SchemeCodeOrOrderNo IN (t.sExchOrderNo, t.nTransactionNo))
    ORDER BY t.nTransactionNo;
END //

DELIMITER ;
