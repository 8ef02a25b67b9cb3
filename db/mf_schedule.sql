-- MF scheduled jobs (ScheduleBSE, ScheduleNSE, ScheduleExport, ScheduleSysOrders, SystematicOrders,
-- ScheduleTrigger): the exchange export batches, the exchange confirmations and rejections as the
-- bulk copies leave them, systematic instalments (missed, cancelled, stopped, reminded), the first
-- SIP instalment's payment and the trigger orders' matching. Loads after db/mf_orders.sql, whose
-- tables it extends. Dates come as the code writes them; a NULL value is one not given.

-- The export batch an order was sent in.
ALTER TABLE tbl_MFTransaction ADD COLUMN IF NOT EXISTS sExportBatchId VARCHAR(40) NOT NULL DEFAULT '';
-- The last message of a systematic registration's failed instalment or first payment.
ALTER TABLE tbl_MFSystematicTransaction ADD COLUMN IF NOT EXISTS sLastErrMessage VARCHAR(255) NOT NULL DEFAULT '';

-- An instalment missed (M) or cancelled (C), by its registration.
CREATE TABLE IF NOT EXISTS tbl_MFFailedInstallment (
  nTransactionNo INT NOT NULL,
  nInstallmentId INT NOT NULL,
  sMissedOrCancel VARCHAR(1) NOT NULL,
  sEnteredBy VARCHAR(20) NOT NULL DEFAULT '',
  dtEntryTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (nTransactionNo, nInstallmentId)
);

-- The advance reminders sent, one per registration and instalment date.
CREATE TABLE IF NOT EXISTS tbl_MFAdvanceSIPNotification (
  nTransactionNo INT NOT NULL,
  dtSIPDate DATE NOT NULL,
  PRIMARY KEY (nTransactionNo, dtSIPDate)
);

-- The ODIN feed's index values of the run, which the trigger orders are matched against.
CREATE TABLE IF NOT EXISTS tbl_MFTempIndexInfo (
  nToken INT NOT NULL,
  nMarketSegmentId INT NOT NULL,
  nCurrentIndexValue INT NOT NULL,
  nPointsChange INT NOT NULL,
  nPercentageChange INT NOT NULL,
  nHigh DECIMAL(18,2) NOT NULL,
  nLow DECIMAL(18,2) NOT NULL
);

-- The exchanges' files as the bulk copies load them, each row tagged with its file's batch number.
CREATE TABLE IF NOT EXISTS tbl_MFNSEDumpSuccessTran (
  DateofReport VARCHAR(20), OrderNo VARCHAR(20), SettlementType VARCHAR(10), SettlementNo VARCHAR(20), AllotmentMode VARCHAR(10),
  OrderDate VARCHAR(20), OrderTime VARCHAR(20), SchemeCategory VARCHAR(50), AMCcode VARCHAR(50), AMCSchemeCode VARCHAR(30),
  RTACode VARCHAR(20), RTSchemeCode VARCHAR(30), SchemeSymbol VARCHAR(30), SchemeSeries VARCHAR(10), SchemeOptionType VARCHAR(20),
  ISINCode VARCHAR(12), OrderedQuantity VARCHAR(20), OrderedAmount VARCHAR(20), PurchaseType VARCHAR(10), MemberCode VARCHAR(20),
  BranchCode VARCHAR(20), DealerCode VARCHAR(20), FolioNumber VARCHAR(30), PayoutMechanism VARCHAR(10), ApplicationNumber VARCHAR(30),
  ClientCode VARCHAR(20), TaxStatus VARCHAR(10), ModeofHolding VARCHAR(10), ClientName VARCHAR(100), DPOrBankName VARCHAR(100),
  DPIDOrBnkACType VARCHAR(20), DPCltIDOrBnkACNo VARCHAR(30), NAV VARCHAR(20), Quantity VARCHAR(20), Amount VARCHAR(20),
  SIPRegistrationNunber VARCHAR(20), SIPTrancheNumber VARCHAR(20), EntryExitload VARCHAR(20), SecurityTransactionTax VARCHAR(20),
  TDS VARCHAR(20), sTransactionType VARCHAR(2), sTransactionNo VARCHAR(20)
);

CREATE TABLE IF NOT EXISTS tbl_MFNSEDumpRejectionTran (
  DateofReport VARCHAR(20), OrderNo VARCHAR(20), SettlementType VARCHAR(10), SettlementNo VARCHAR(20), AllotmentMode VARCHAR(10),
  OrderDate VARCHAR(20), OrderTime VARCHAR(20), SchemeCategory VARCHAR(50), AMCcode VARCHAR(50), AMCSchemeCode VARCHAR(30),
  RTACode VARCHAR(20), RTSchemeCode VARCHAR(30), SchemeSymbol VARCHAR(30), SchemeSeries VARCHAR(10), SchemeOptionType VARCHAR(20),
  ISINCode VARCHAR(12), OrderedQuantity VARCHAR(20), OrderedAmount VARCHAR(20), PurchaseType VARCHAR(10), MemberCode VARCHAR(20),
  BranchCode VARCHAR(20), DealerCode VARCHAR(20), FolioNumber VARCHAR(30), PayoutMechanism VARCHAR(10), ApplicationNumber VARCHAR(30),
  ClientCode VARCHAR(20), TaxStatus VARCHAR(10), ModeofHolding VARCHAR(10), ClientName VARCHAR(100), RejectionReason VARCHAR(255),
  TransactionType VARCHAR(2), TransactionNo VARCHAR(20)
);

CREATE TABLE IF NOT EXISTS tbl_MFBulkExportConfirmation (
  sReferenceNo VARCHAR(20), sTransactionType VARCHAR(10), sSymbol VARCHAR(30), sSeries VARCHAR(10), sPurchaseType VARCHAR(10),
  sFirstClientID VARCHAR(20), sDPParticipantId VARCHAR(30), sDPCode VARCHAR(20), sBeneficiaryId VARCHAR(30), sAmount VARCHAR(20),
  sUnits VARCHAR(20), sOrderNo VARCHAR(30), sErrorCode VARCHAR(255), sTransactionNo VARCHAR(20)
);

CREATE TABLE IF NOT EXISTS tbl_MFBulkBSETransaction (
  sReportDate VARCHAR(20), sOrderNo VARCHAR(30), sSettType VARCHAR(10), sSettNo VARCHAR(20), sOrderDate VARCHAR(20), sSchemeCode VARCHAR(30),
  sISIN VARCHAR(12), sAmount VARCHAR(20), sQty VARCHAR(20), sMemberId VARCHAR(20), sBranchCode VARCHAR(20), sUserId VARCHAR(20),
  sFolioNo VARCHAR(30), sRTASchemeCode VARCHAR(30), sRTATranNo VARCHAR(30), sClientCode VARCHAR(20), sClientName VARCHAR(100),
  sBeneficiaryId VARCHAR(30), sAllottedNAV VARCHAR(20), sAllottedUnit VARCHAR(20), sAllotmentAMT VARCHAR(20), sValidFlag VARCHAR(1),
  sRemarks VARCHAR(255), sSTT VARCHAR(20), sTransactionType VARCHAR(2), sTransactionNo VARCHAR(20)
);

DELIMITER //

-- The orders of an exchange waiting for its file (ScheduleExport.GetTransactionForExport): of the
-- status given (1 placed), not sent online nor in a batch, in the time window, of the type given (A
-- all), purchases of at least the cut-off amount, NFOs only when asked; registrations (SIP, SWP, STP)
-- go in the XSIP file instead. They are exported (2) in a new batch: 0 the orders in both exchanges'
-- layouts, 1 the batch's id. The seven-value call passes its filter type where the from-date stands:
-- a value that is no date sets no window.
CREATE OR REPLACE PROCEDURE stp_MFExportTransactions(p_ExchangeCode INT, p_CutoffAmt VARCHAR(20), p_ExchangeCutoff INT, p_CutoffAllowed BOOLEAN,
  p_CutoffRange INT, p_NFOOnly BOOLEAN, p_FromDate VARCHAR(40), p_ToDate VARCHAR(40), p_TransactionType VARCHAR(6), p_OrderStatus VARCHAR(2),
  p_ClientId VARCHAR(50), p_GroupId VARCHAR(50), p_SelGroupId VARCHAR(50), p_AdminUser BOOLEAN, p_FltType VARCHAR(10))
BEGIN
  DECLARE v_Batch VARCHAR(40) DEFAULT CONCAT(IFNULL(p_ClientId, 'CHIEF'), '_', DATE_FORMAT(NOW(6), '%d%m%Y%H%i%s%f'));
  DECLARE v_From DATETIME DEFAULT IF(p_FromDate REGEXP '^[0-9]', STR_TO_DATE(p_FromDate, '%d-%b-%Y %H:%i:%s'), NULL);
  UPDATE tbl_MFTransaction t JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode SET t.sExportBatchId = v_Batch, t.nOrderStatus = 2
    WHERE t.nExchangeCode = p_ExchangeCode AND t.nOrderStatus = IFNULL(p_OrderStatus, 1) AND t.nOrderChannel = 0
      AND NOT (t.nTransactionNo = t.nBaseTransactionNo AND t.sTransactionType IN ('SIP', 'SWP', 'TO'))
      AND (v_From IS NULL OR t.dtTransactionDateTime >= v_From)
      AND (fn_MFOrderDate(p_ToDate) IS NULL OR t.dtTransactionDateTime <= fn_MFOrderDate(p_ToDate))
      AND (IFNULL(p_TransactionType, 'A') = 'A' OR t.sTransactionType = p_TransactionType)
      AND (IFNULL(p_CutoffAmt, '') = '' OR t.sTransactionType <> 'P' OR t.nAppAmount >= p_CutoffAmt)
      AND (NOT IFNULL(p_NFOOnly, FALSE) OR m.bNFO);
  SELECT t.nTransactionNo, IFNULL(x.sExchSchemeCode, m.sAMCSchemeCode) AS sSchemeCode, IFNULL(x.sExchSchemeCode, m.sAMCSchemeCode) AS sSymbol,
    '' AS Series, IF(t.sTransactionType IN ('P', 'SIP', 'SI', 'TI'), 'P', 'R') AS PurchaseType, IF(t.sTransactionType IN ('P', 'SIP', 'SI', 'TI'), 'P', 'R') AS TransactionType,
    IF(t.sPurchaseType = 'F', 'FRESH', 'ADDITIONAL') AS BuySellType, IFNULL(NULLIF(u.sBSEUCC, ''), u.sUserId) AS ClientCode,
    IF(t.sTransactionMode = 'P', 'P', 'C') AS DematType, t.nAppAmount AS OrderValues, t.nAppAmount AS Amount, t.nAppUnits AS RedeemValues,
    t.nAppUnits AS Units, t.sClientAccountNo AS FolioNo, t.sClientAccountNo AS DPParticipantID, u.sFirstName AS DepositoryCode,
    t.sSubBrokerId AS BenficiaryID, t.sRemarks AS Remarks, IF(u.sKYC = 'Y', 'Y', 'N') AS KYCFlag, t.sSubBrokerId AS `Sub Broker ARN Code`,
    t.sEUINCode AS `EUIN Number`, t.sEUINDeclaration AS `EUIN Declaration`, IF(t.sCloseAccount = 'Y', 'Y', 'N') AS `Min redemption flag`
    FROM tbl_MFTransaction t JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode
    LEFT JOIN (SELECT nSchemeCode, MIN(sExchSchemeCode) AS sExchSchemeCode FROM tbl_MFExchangeSchemeMaster WHERE nExchangeCode = p_ExchangeCode
      GROUP BY nSchemeCode) x ON x.nSchemeCode = t.nSchemeCode
    LEFT JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
    WHERE t.sExportBatchId = v_Batch ORDER BY t.nTransactionNo;
  SELECT v_Batch AS sExportBatchId;
END //

-- The SIP registrations of an exchange waiting for its XSIP file, exported in a new batch as above:
-- 0 the registrations (the mandate in the XSIP or ISIP column as its type is), 1 the batch's id.
CREATE OR REPLACE PROCEDURE stp_MFExportTransactionsXSIP(p_ExchangeCode INT, p_CutoffAmt VARCHAR(20), p_ExchangeCutoff INT, p_CutoffAllowed BOOLEAN,
  p_CutoffRange INT, p_NFOOnly BOOLEAN, p_FromDate VARCHAR(40), p_ToDate VARCHAR(40), p_TransactionType VARCHAR(6), p_OrderStatus VARCHAR(2),
  p_ClientId VARCHAR(50), p_GroupId VARCHAR(50), p_SelGroupId VARCHAR(50), p_AdminUser BOOLEAN, p_FltType VARCHAR(10))
BEGIN
  DECLARE v_Batch VARCHAR(40) DEFAULT CONCAT(IFNULL(p_ClientId, 'CHIEF'), '_', DATE_FORMAT(NOW(6), '%d%m%Y%H%i%s%f'));
  UPDATE tbl_MFTransaction t SET t.sExportBatchId = v_Batch, t.nOrderStatus = 2
    WHERE t.nExchangeCode = p_ExchangeCode AND t.nOrderStatus = IFNULL(p_OrderStatus, 1) AND t.nOrderChannel = 0
      AND t.nTransactionNo = t.nBaseTransactionNo AND t.sTransactionType = 'SIP'
      AND (fn_MFOrderDate(p_ToDate) IS NULL OR t.dtEntryTime <= fn_MFOrderDate(p_ToDate));
  SELECT a.sAMCCode, IFNULL(x.sExchSchemeCode, m.sAMCSchemeCode) AS nSchemeCode, IFNULL(NULLIF(u.sBSEUCC, ''), u.sUserId) AS ClientCode,
    t.nTransactionNo, t.sTransactionMode, IF(t.sTransactionMode = 'P', 'P', 'C') AS DPTXNMode, s.dtStartDate,
    CASE s.sFrequency WHEN 'D' THEN 'DAILY' WHEN 'W' THEN 'WEEKLY' WHEN 'F' THEN 'FORTNIGHTLY' WHEN 'Q' THEN 'QUARTERLY' ELSE 'MONTHLY' END AS FrequencyType,
    1 AS FreqAllowed, s.nInstallmentAmount, t.nOrderStatus, e.sMemberId AS MemberCode, t.sClientAccountNo AS FolioNo, t.sRemarks AS SIPRemarks,
    s.nInstallmentId, 0 AS Brokerage, IF(d.sMandateType = 'X', t.sMandateId, '') AS XSIPMandateId, t.sSubBrokerId AS nSubBrokerId, t.sEUINCode,
    t.sEUINDeclaration, '' AS DPCFlag, CAST(t.bSIPFirstOrderToday AS SIGNED) AS FOT, IF(d.sMandateType = 'I', t.sMandateId, '') AS ISIPMandateId,
    t.sSubBrokerId AS SubBrokerARN
    FROM tbl_MFTransaction t JOIN tbl_MFSystematicTransaction s ON s.nTransactionNo = t.nTransactionNo
    JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode
    LEFT JOIN (SELECT nSchemeCode, MIN(sExchSchemeCode) AS sExchSchemeCode FROM tbl_MFExchangeSchemeMaster WHERE nExchangeCode = p_ExchangeCode
      GROUP BY nSchemeCode) x ON x.nSchemeCode = t.nSchemeCode
    LEFT JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
    LEFT JOIN tbl_MFExchangeMaster e ON e.nExchangeCode = p_ExchangeCode
    LEFT JOIN (SELECT sMandateId, MAX(sMandateType) AS sMandateType FROM tbl_MFMandateDetails GROUP BY sMandateId) d ON d.sMandateId = t.sMandateId
    WHERE t.sExportBatchId = v_Batch ORDER BY t.nTransactionNo;
  SELECT v_Batch AS sExportBatchId;
END //

-- A batch whose file could not be written (ScheduleExport.UpdateExportStatus): its orders still at the
-- status given (2 exported) leave it and wait for the next export again (1).
CREATE OR REPLACE PROCEDURE stp_MFRemoveExportId(p_ExportBatchId VARCHAR(40), p_Status INT)
BEGIN
  UPDATE tbl_MFTransaction SET nOrderStatus = 1, sExportBatchId = '' WHERE sExportBatchId = p_ExportBatchId AND nOrderStatus = p_Status;
END //

-- The mandates not sent online and still pending (the BSE mandate file), registered in the window when
-- one is given.
CREATE OR REPLACE PROCEDURE stp_MFGetOFFLineMandate(p_FromDate VARCHAR(40), p_ToDate VARCHAR(40))
BEGIN
  SELECT IFNULL(NULLIF(sBSEUCC, ''), sClientID) AS UserCode, nAmount AS Amount, sMandateType AS MandateType, sAccountNo AS BankAccountNo,
    sAccountType AS AccountType, sIFSCCode AS IFSCCode, sMICRCode AS MICRCode, dtStartDate AS StartDate, dtEndDate AS EndDate
    FROM tbl_MFMandateDetails WHERE nMandateChannel = 0 AND sStatus = 'PENDING'
      AND (p_FromDate IS NULL OR STR_TO_DATE(dtStartDate, '%d/%m/%Y') >= STR_TO_DATE(p_FromDate, '%d-%b-%Y %H:%i:%s'))
      AND (p_ToDate IS NULL OR STR_TO_DATE(dtStartDate, '%d/%m/%Y') <= fn_MFOrderDate(p_ToDate))
    ORDER BY nId;
END //

-- The BSE SIP registrations cancelled today (the cancellation file).
CREATE OR REPLACE PROCEDURE stp_MFSIPGetCancellationReport()
BEGIN
  SELECT IFNULL(NULLIF(u.sBSEUCC, ''), u.sUserId) AS ClientCode, s.sSIPRegNo AS SipRegNo, t.sRejectionReason AS Remarks
    FROM tbl_MFTransaction t JOIN tbl_MFSystematicTransaction s ON s.nTransactionNo = t.nTransactionNo
    LEFT JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
    WHERE t.nExchangeCode = 3 AND t.sTransactionType = 'SIP' AND t.nOrderStatus = 4 AND s.sSIPRegNo <> '' AND DATE(t.dtCancelledTime) = CURDATE()
    ORDER BY t.nTransactionNo;
END //

-- NSE's allotment or redemption confirmations of a file (ScheduleNSE.ImportNSESuccessTransaction): the
-- placed or exported NSE order of each order number is confirmed (3) at the NAV, units and amount
-- given. 0 the counts, 1 the order numbers not found.
CREATE OR REPLACE PROCEDURE stp_MFImportNSESuccessTran(p_TransactionNo VARCHAR(20), p_TransactionType VARCHAR(2), p_UserId VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFImport SELECT d.OrderNo, d.NAV, d.Quantity, d.Amount, t.nTransactionNo
    FROM tbl_MFNSEDumpSuccessTran d LEFT JOIN tbl_MFTransaction t ON t.nTransactionNo = d.OrderNo AND t.nExchangeCode = 2 AND t.nOrderStatus IN (1, 2)
    WHERE d.sTransactionNo = p_TransactionNo;
  UPDATE tbl_MFTransaction t JOIN t_MFImport i ON i.nTransactionNo = t.nTransactionNo SET t.nOrderStatus = 3,
    t.nAppPrice = IFNULL(NULLIF(i.NAV, ''), t.nAppPrice), t.nAppUnits = IFNULL(NULLIF(i.Quantity, ''), t.nAppUnits),
    t.nAppAmount = IFNULL(NULLIF(i.Amount, ''), t.nAppAmount);
  SELECT COUNT(*) AS TotalCount, COUNT(*) - COUNT(nTransactionNo) AS BadCount, COUNT(nTransactionNo) AS ProcessCount FROM t_MFImport;
  SELECT OrderNo FROM t_MFImport WHERE nTransactionNo IS NULL;
END //

-- NSE's redemption rejections of a file: the order of each order number is rejected (5) with the
-- reason given. 0 the counts, 1 the order numbers not found.
CREATE OR REPLACE PROCEDURE stp_MFImportNSERejectedTran(p_TransactionNo VARCHAR(20), p_UserId VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFImport SELECT d.OrderNo, d.RejectionReason, t.nTransactionNo
    FROM tbl_MFNSEDumpRejectionTran d LEFT JOIN tbl_MFTransaction t ON t.nTransactionNo = d.OrderNo AND t.nExchangeCode = 2 AND t.nOrderStatus IN (1, 2)
    WHERE d.TransactionNo = p_TransactionNo;
  UPDATE tbl_MFTransaction t JOIN t_MFImport i ON i.nTransactionNo = t.nTransactionNo SET t.nOrderStatus = 5,
    t.sRejectionReason = IFNULL(i.RejectionReason, ''), t.sCancelledBy = IFNULL(p_UserId, ''), t.dtCancelledTime = NOW();
  SELECT COUNT(*) AS TotalCount, COUNT(*) - COUNT(nTransactionNo) AS BadCount, COUNT(nTransactionNo) AS ProcessCount FROM t_MFImport;
  SELECT OrderNo FROM t_MFImport WHERE nTransactionNo IS NULL;
END //

-- NSE's answer to an export file (ScheduleNSE.ImportNSETransaction): an order without an error code
-- keeps NSE's order number, one with an error code is rejected with it. 0 the counts, 1 the rows not
-- taken (order not found, or refused) with their message.
CREATE OR REPLACE PROCEDURE stp_MFNSEImportTransaction(p_TransactionNo VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFImport SELECT b.sReferenceNo, b.sOrderNo, NULLIF(NULLIF(TRIM(b.sErrorCode), ''), '0') AS sErrorCode, t.nTransactionNo
    FROM tbl_MFBulkExportConfirmation b LEFT JOIN tbl_MFTransaction t ON t.nTransactionNo = b.sReferenceNo AND t.nExchangeCode = 2 AND t.nOrderStatus IN (1, 2)
    WHERE b.sTransactionNo = p_TransactionNo;
  UPDATE tbl_MFTransaction t JOIN t_MFImport i ON i.nTransactionNo = t.nTransactionNo
    SET t.sExchOrderNo = IFNULL(i.sOrderNo, ''), t.nOrderStatus = IF(i.sErrorCode IS NULL, t.nOrderStatus, 5), t.sRejectionReason = IFNULL(i.sErrorCode, '');
  SELECT COUNT(*) AS TotalCount, COUNT(*) - COUNT(nTransactionNo) + COUNT(sErrorCode) AS BadCount, COUNT(nTransactionNo) - COUNT(sErrorCode) AS ProcessCount
    FROM t_MFImport;
  SELECT sReferenceNo, IF(nTransactionNo IS NULL, 'Order not found', sErrorCode) AS sErrorMsg FROM t_MFImport WHERE nTransactionNo IS NULL OR sErrorCode IS NOT NULL;
END //

-- BSE's redemption (R) or allotment (P) report of a file (ScheduleBSE.ImportBSETransaction): each valid
-- row's order, by the exchange's order number, is confirmed (3) at the NAV, units and amount allotted.
-- 0 the counts, 1 the order numbers not found.
CREATE OR REPLACE PROCEDURE stp_MFImportBSETransaction(p_ExchangeCode INT, p_TransactionNo VARCHAR(20), p_TransactionType VARCHAR(2), p_UserId VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFImport SELECT b.sOrderNo, b.sAllottedNAV, b.sAllottedUnit, b.sAllotmentAMT, t.nTransactionNo
    FROM tbl_MFBulkBSETransaction b LEFT JOIN tbl_MFTransaction t ON t.sExchOrderNo = b.sOrderNo AND b.sOrderNo <> '' AND t.nExchangeCode = p_ExchangeCode
      AND t.nOrderStatus IN (1, 2)
    WHERE b.sTransactionNo = p_TransactionNo AND b.sTransactionType = p_TransactionType AND IFNULL(b.sValidFlag, 'Y') <> 'N';
  UPDATE tbl_MFTransaction t JOIN t_MFImport i ON i.nTransactionNo = t.nTransactionNo SET t.nOrderStatus = 3,
    t.nAppPrice = IFNULL(NULLIF(i.sAllottedNAV, ''), t.nAppPrice), t.nAppUnits = IFNULL(NULLIF(i.sAllottedUnit, ''), t.nAppUnits),
    t.nAppAmount = IFNULL(NULLIF(i.sAllotmentAMT, ''), t.nAppAmount);
  SELECT COUNT(*) AS TotalCount, COUNT(*) - COUNT(nTransactionNo) AS BadCount, COUNT(nTransactionNo) AS ProcessCount FROM t_MFImport;
  SELECT sOrderNo FROM t_MFImport WHERE nTransactionNo IS NULL;
END //

-- The systematic registrations (SIP, SWP, STP out-leg) whose next instalment is due on the date
-- (dd-MMM-yyyy) or before: active (7), dues left, not cancelled or rejected; of the exchange given, or,
-- with 0, of every exchange but BSE, whose instalments the exchange itself places.
CREATE OR REPLACE PROCEDURE stp_MFGetSysInstallmentOrders(p_Date VARCHAR(20), p_AdminId VARCHAR(20), p_AdminGroupId VARCHAR(20), p_ExchangeCode INT)
BEGIN
  SELECT t.nTransactionNo, t.sTransactionType, m.sAMCCode, a.sRTACode, s.sFrequency, s.dtNextTransactionDate, s.dtStartDate, s.nInstallmentId,
    s.nConsFailedAttempts, s.nRemainingDues, t.nExchangeCode, u.sUserId, u.sGroupId, t.sBSEUCCMode, t.sMandateId, t.sSubTransactionType
    FROM tbl_MFSystematicTransaction s JOIN tbl_MFTransaction t ON t.nTransactionNo = s.nTransactionNo
    JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode
    LEFT JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
    WHERE s.nSysStatus = 7 AND s.nRemainingDues > 0 AND t.nOrderStatus NOT IN (4, 5)
      AND s.dtNextTransactionDate < STR_TO_DATE(p_Date, '%d-%b-%Y') + INTERVAL 1 DAY
      AND IF(IFNULL(p_ExchangeCode, 0) = 0, t.nExchangeCode <> 3, t.nExchangeCode = p_ExchangeCode)
    ORDER BY t.nTransactionNo;
END //

-- When the scheduler (its user CHIEF) last placed an instalment.
CREATE OR REPLACE PROCEDURE stp_MFGetPlaceSysOrderLog()
BEGIN
  SELECT MAX(dtEntryTime) FROM tbl_MFTransaction WHERE nTransactionNo <> nBaseTransactionNo AND sTransactionType IN ('SIP', 'SWP', 'TO')
    AND sAdminWAUserId = (SELECT nUserUniqueId FROM webadmin.tbl_WAUserMaster WHERE sUserId = 'CHIEF' AND sGroupId = '');
END //

-- An instalment missed (M) or cancelled (C): the registration moves on to the next one with its dues,
-- date (dd-MMM-yyyy hh:mm:ss AM), status (7, 6 stopped, 8 completed) and failed attempts. Ends with the
-- registration's change, whose row count the callers read.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateFailedInstallment(p_BaseTransactionNo INT, p_RemainingDues INT, p_NextTransactionDate VARCHAR(40),
  p_Status INT, p_ConsFailedAttempts INT, p_TransactionType VARCHAR(6), p_InstallmentId INT, p_MissedOrCancel VARCHAR(1),
  p_EnteredWAUserId VARCHAR(20), p_ModifiedWAUserId VARCHAR(20))
BEGIN
  INSERT IGNORE INTO tbl_MFFailedInstallment (nTransactionNo, nInstallmentId, sMissedOrCancel, sEnteredBy)
    SELECT nTransactionNo, nInstallmentId, p_MissedOrCancel, IFNULL(p_EnteredWAUserId, '') FROM tbl_MFSystematicTransaction WHERE nTransactionNo = p_BaseTransactionNo;
  UPDATE tbl_MFSystematicTransaction SET nRemainingDues = p_RemainingDues, dtNextTransactionDate = fn_MFOrderDate(p_NextTransactionDate),
    nSysStatus = p_Status, nConsFailedAttempts = p_ConsFailedAttempts, nInstallmentId = p_InstallmentId WHERE nTransactionNo = p_BaseTransactionNo;
END //

-- The BSE form: the UCC mode, mandate and sub-type given are those of the registration.
CREATE OR REPLACE PROCEDURE stp_MFBSEInsertUpdateFailedInstallment(p_BaseTransactionNo INT, p_RemainingDues INT, p_NextTransactionDate VARCHAR(40),
  p_Status INT, p_ConsFailedAttempts INT, p_TransactionType VARCHAR(6), p_InstallmentId INT, p_MissedOrCancel VARCHAR(1),
  p_EnteredWAUserId VARCHAR(20), p_ModifiedWAUserId VARCHAR(20), p_BSEUCCMode VARCHAR(3), p_MandateId VARCHAR(30), p_SubTransactionType VARCHAR(20))
BEGIN
  CALL stp_MFInsertUpdateFailedInstallment(p_BaseTransactionNo, p_RemainingDues, p_NextTransactionDate, p_Status, p_ConsFailedAttempts,
    p_TransactionType, p_InstallmentId, p_MissedOrCancel, p_EnteredWAUserId, p_ModifiedWAUserId);
END //

CREATE OR REPLACE PROCEDURE stp_UpdateSysLastTransErrMessage(p_BaseTransactionNo INT, p_ErrMessage VARCHAR(255))
BEGIN
  UPDATE tbl_MFSystematicTransaction SET sLastErrMessage = IFNULL(p_ErrMessage, '') WHERE nTransactionNo = p_BaseTransactionNo;
END //

-- The active registrations whose next instalment falls in the window (dd-MMM-yyyy) and whose reminder
-- for it was not sent yet (MFManager.GetAdvanceSip).
CREATE OR REPLACE PROCEDURE stp_MFGetAdvanceSIP(p_FromDate VARCHAR(20), p_ToDate VARCHAR(20))
BEGIN
  SELECT t.sTransactionType, m.sSchemeName, u.sUserId AS sLoginUserId, u.sGroupId AS sLoginGroupId, s.dtNextTransactionDate AS SIP_date, t.nTransactionNo
    FROM tbl_MFSystematicTransaction s JOIN tbl_MFTransaction t ON t.nTransactionNo = s.nTransactionNo
    JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode LEFT JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
    WHERE s.nSysStatus = 7 AND t.nOrderStatus NOT IN (4, 5)
      AND DATE(s.dtNextTransactionDate) BETWEEN STR_TO_DATE(p_FromDate, '%d-%b-%Y') AND STR_TO_DATE(p_ToDate, '%d-%b-%Y')
      AND NOT EXISTS (SELECT 1 FROM tbl_MFAdvanceSIPNotification n WHERE n.nTransactionNo = t.nTransactionNo AND n.dtSIPDate = DATE(s.dtNextTransactionDate))
    ORDER BY t.nTransactionNo;
END //

-- The reminder of a registration's instalment date (dd-MMM-yyyy) was sent.
CREATE OR REPLACE PROCEDURE stp_MFInsertSIPTransaction(p_TransactionNo INT, p_SIPDate VARCHAR(20))
BEGIN
  INSERT IGNORE INTO tbl_MFAdvanceSIPNotification VALUES (p_TransactionNo, STR_TO_DATE(p_SIPDate, '%d-%b-%Y'));
END //

-- The systematic order book's common part: registrations with their scheme, client and instalment state.
CREATE OR REPLACE PROCEDURE stp_MFGetSystematicRegistrations()
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFSystematic SELECT t.nTransactionNo, u.sUserId, u.sGroupId, t.nExchangeCode, m.sAMCCode, a.sAMCName,
    t.nSchemeCode, m.sSchemeName, t.sTransactionType, t.sTransactionMode, t.sClientAccountNo, s.sFrequency, s.nInstallmentAmount, s.dtStartDate,
    s.dtNextTransactionDate, s.nTotalDues, s.nRemainingDues, s.nInstallmentId, s.nConsFailedAttempts, s.nSysStatus, s.sSIPRegNo, s.sLastErrMessage,
    t.nOrderStatus, t.dtEntryTime, t.dtTransactionDateTime, s.bReqDtExportStatus
    FROM tbl_MFSystematicTransaction s JOIN tbl_MFTransaction t ON t.nTransactionNo = s.nTransactionNo
    JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode
    LEFT JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId;
END //

-- The registrations whose next instalment falls between the dates (dd/MM/yyyy) (SystematicOrders.GetSysOrdersList):
-- the user's own, or an admin's (of the group selected, when one is).
CREATE OR REPLACE PROCEDURE stp_MFGetSystematicOrdersList(p_FromDate VARCHAR(20), p_ToDate VARCHAR(20), p_UserId VARCHAR(50), p_GroupId VARCHAR(50),
  p_ToBePlaced VARCHAR(5), p_ToBeExported VARCHAR(5), p_SelGroupId VARCHAR(50), p_AdminUser INT)
BEGIN
  CALL stp_MFGetSystematicRegistrations();
  SELECT * FROM t_MFSystematic WHERE DATE(dtNextTransactionDate) BETWEEN STR_TO_DATE(p_FromDate, '%d/%m/%Y') AND STR_TO_DATE(p_ToDate, '%d/%m/%Y')
    AND IF(p_AdminUser = 1, IFNULL(p_SelGroupId, '') IN ('', '0') OR sGroupId = p_SelGroupId, sUserId = p_UserId AND sGroupId = p_GroupId)
    ORDER BY dtNextTransactionDate, nTransactionNo;
END //

-- The systematic order book (SystematicOrders.GetSystematicOrderBook): the user's registrations, or an
-- admin's, of the type, exchange, AMC, scheme name and status given (each '', '0' or 0: any).
CREATE OR REPLACE PROCEDURE stp_MFGetSystematicOrderBook(p_ClientId VARCHAR(50), p_GroupId VARCHAR(50), p_SelGroupId VARCHAR(50), p_AdminUser INT,
  p_TransactionType VARCHAR(6), p_ExchangeCode INT, p_AMCCode VARCHAR(15), p_SchemeName VARCHAR(200), p_TransMode VARCHAR(5), p_Type VARCHAR(5),
  p_Status INT, p_Date VARCHAR(20), p_FromDate VARCHAR(20), p_ToDate VARCHAR(20), p_ColorCodeId INT)
BEGIN
  CALL stp_MFGetSystematicRegistrations();
  SELECT * FROM t_MFSystematic
    WHERE IF(p_AdminUser = 1, IFNULL(p_SelGroupId, '') IN ('', '0') OR sGroupId = p_SelGroupId, sUserId = p_ClientId AND sGroupId = p_GroupId)
      AND (IFNULL(p_TransactionType, '') IN ('', '0') OR sTransactionType = p_TransactionType)
      AND (IFNULL(p_ExchangeCode, 0) = 0 OR nExchangeCode = p_ExchangeCode) AND (IFNULL(p_AMCCode, '') IN ('', '0') OR sAMCCode = p_AMCCode)
      AND (IFNULL(p_SchemeName, '') = '' OR sSchemeName LIKE CONCAT('%', p_SchemeName, '%')) AND (IFNULL(p_Status, 0) = 0 OR nSysStatus = p_Status)
    ORDER BY nTransactionNo DESC;
END //

-- A registration (0) and its instalments (1): those placed and those missed or cancelled.
CREATE OR REPLACE PROCEDURE stp_MFGetSystematicOrderDetails(p_BaseTransactionNo INT)
BEGIN
  CALL stp_MFGetSystematicRegistrations();
  SELECT * FROM t_MFSystematic WHERE nTransactionNo = p_BaseTransactionNo;
  SELECT nInstallmentId, nTransactionNo, nAppAmount, nOrderStatus, dtTransactionDateTime, '' AS sMissedOrCancel FROM tbl_MFTransaction
    WHERE nBaseTransactionNo = p_BaseTransactionNo AND nTransactionNo <> p_BaseTransactionNo AND sTransactionType <> 'TI'
  UNION ALL SELECT nInstallmentId, NULL, NULL, NULL, dtEntryTime, sMissedOrCancel FROM tbl_MFFailedInstallment WHERE nTransactionNo = p_BaseTransactionNo
    ORDER BY nInstallmentId;
END //

CREATE OR REPLACE PROCEDURE stp_MFStopInstallmentOrder(p_BaseTransactionNo INT, p_Status INT)
BEGIN
  UPDATE tbl_MFSystematicTransaction SET nSysStatus = p_Status WHERE nTransactionNo = p_BaseTransactionNo;
END //

-- A stopped registration as its stop notice tells of it (MFManager.FetchStoppedOrder).
CREATE OR REPLACE PROCEDURE stp_MFStopDetails(p_BaseTransactionNo INT)
BEGIN
  SELECT t.sTransactionType, m.sSchemeName, u.sUserId AS sLoginUserId, u.sGroupId AS sLoginGroupId
    FROM tbl_MFTransaction t JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode
    LEFT JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId WHERE t.nTransactionNo = p_BaseTransactionNo;
END //

-- SIP registrations whose first instalment is due and not paid yet (no payment reference)
-- (SystematicOrders.ValidateAndDeductFirstSIPAmount).
CREATE OR REPLACE PROCEDURE stp_MFGetFirstSIPOrders()
BEGIN
  SELECT u.sUserId AS sLoginUserId, u.sGroupId AS sLoginGroupId, t.nTransactionNo
    FROM tbl_MFTransaction t JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
    WHERE t.sTransactionType = 'SIP' AND t.nTransactionNo = t.nBaseTransactionNo AND t.nInstallmentId = 1 AND t.nOrderStatus IN (1, 2)
      AND t.sPGRefNo = '' AND t.dtTransactionDateTime <= NOW()
    ORDER BY t.nTransactionNo;
END //

-- A first instalment paid keeps its payment reference; one not paid keeps the message why.
CREATE OR REPLACE PROCEDURE stp_UpdateFirstSIPOrderStatus(p_TransactionNo INT, p_Success BOOLEAN, p_UniqueRefNo VARCHAR(30), p_Message VARCHAR(255))
BEGIN
  UPDATE tbl_MFSystematicTransaction SET sLastErrMessage = IF(p_Success, '', IFNULL(p_Message, '')) WHERE nTransactionNo = p_TransactionNo;
  UPDATE tbl_MFTransaction SET sPGRefNo = IF(p_Success, IFNULL(p_UniqueRefNo, ''), sPGRefNo) WHERE nTransactionNo = p_TransactionNo;
END //

-- The ODIN feed's index values (MFManager.FetchIndexInfo, on the feed's connection): the feed's data
-- is kept in tbl_MFIndexInfo (db/mf_backoffice.sql).
CREATE OR REPLACE PROCEDURE stp_MFFetchIndexInfo()
BEGIN
  SELECT nToken, nMarketSegmentId, nCurrentIndexValue, nPointsChange, nPercentageChange, nHigh, nLow FROM tbl_MFIndexInfo;
END //

CREATE OR REPLACE PROCEDURE stp_MFTruncateTable()
BEGIN
  DELETE FROM tbl_MFTempIndexInfo;
END //

CREATE OR REPLACE PROCEDURE stp_MFFillIndexToTempTbl(p_Token INT, p_MarketSegmentId INT, p_CurrentIndexValue INT, p_PointsChange INT,
  p_PercentageChange INT, p_High DECIMAL(18,2), p_Low DECIMAL(18,2))
BEGIN
  INSERT INTO tbl_MFTempIndexInfo VALUES (p_Token, p_MarketSegmentId, p_CurrentIndexValue, p_PointsChange, p_PercentageChange, p_High, p_Low);
END //

-- The pending trigger orders whose level is reached: a purchase when the scheme's latest NAV, or the
-- index's low of the run, is at or below it; a redemption when the NAV, or the index's high, is at or
-- above it.
CREATE OR REPLACE PROCEDURE stp_MFNAVTriggerMatching()
BEGIN
  SELECT o.nTriggerID, o.sClientId AS Clientid, o.sGroupId AS Groupid, o.sTransactionMode, o.sClientAccountNo, o.nExchangeCode, o.nSchemeCode,
    m.sAMCCode, m.sSchemeName, o.sTransactionType, o.sRemarks, o.sCloseAccount, o.nRedeemUnits, o.nAmount, n.nNAV AS NAV, o.nAutoFundAllocation,
    o.sTriggerType, o.nTriggerVal, o.nToken, i.nLow, i.nHigh
    FROM tbl_MFTriggerOrders o JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = o.nSchemeCode
    LEFT JOIN tbl_MFNAVDetails n ON n.nSchemeCode = o.nSchemeCode AND n.dtNAVDate = (SELECT MAX(dtNAVDate) FROM tbl_MFNAVDetails WHERE nSchemeCode = o.nSchemeCode)
    LEFT JOIN tbl_MFTempIndexInfo i ON o.sTriggerType = 'INDEX' AND i.nToken = o.nToken AND i.nMarketSegmentId = o.nMarketSegmentId
    WHERE o.nStatus = 1 AND IF(o.sTriggerType = 'NAV', IF(o.sTransactionType = 'P', n.nNAV <= o.nTriggerVal, n.nNAV >= o.nTriggerVal),
      IF(o.sTransactionType = 'P', i.nLow <= o.nTriggerVal, i.nHigh >= o.nTriggerVal))
    ORDER BY o.nTriggerID;
END //

CREATE OR REPLACE PROCEDURE stp_MFUpdateTransactionID(p_TransactionId INT, p_TriggerId INT)
BEGIN
  UPDATE tbl_MFTriggerOrders SET nTransactionID = NULLIF(p_TransactionId, 0) WHERE nTriggerID = p_TriggerId;
END //

-- A matched trigger order placed (S: 2) or failed (F: 3) at the value given, the outcome kept in its
-- history. Ends with the order's change, whose row count the caller reads.
CREATE OR REPLACE PROCEDURE stp_MFUpdateTriggerStatus(p_TriggerId INT, p_Remarks VARCHAR(255), p_StatusFlag VARCHAR(1), p_ProcessedVal VARCHAR(30))
BEGIN
  INSERT INTO tbl_MFTriggerOrderHistory (nTriggerID, sAction, nStatus, nTriggerVal, nAmount, nRedeemUnits, sRemarks)
    SELECT nTriggerID, IF(p_StatusFlag = 'S', 'PLACED', 'FAILED'), IF(p_StatusFlag = 'S', 2, 3), nTriggerVal, nAmount, nRedeemUnits, IFNULL(p_Remarks, '')
    FROM tbl_MFTriggerOrders WHERE nTriggerID = p_TriggerId;
  UPDATE tbl_MFTriggerOrders SET nStatus = IF(p_StatusFlag = 'S', 2, 3), sProcessedVal = IFNULL(p_ProcessedVal, '') WHERE nTriggerID = p_TriggerId;
END //

DELIMITER ;
