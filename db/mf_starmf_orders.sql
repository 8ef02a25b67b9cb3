-- BSE StarMF online: mandates saved from the back office or the REST API (MFManager.SubmitMandate)
-- and how their answer is polled; orders placed on StarMF by the gateways (BSEGateway, the BSEOrder
-- classes), parked after the cutoff, and their order and payment status polls. Loads after
-- db/mf_orders.sql and db/mf_starmf.sql, whose tables it extends.
-- An order's exchange side (db/mf_orders.sql's table): the reference of its last request, what StarMF
-- answered, the payment page of an MFD order, when StarMF took it, and the polling reference of the
-- request that the web wrote on the order queue.
ALTER TABLE tbl_MFTransaction ADD COLUMN IF NOT EXISTS sUniqueRefNo VARCHAR(30) NOT NULL DEFAULT '',
  ADD COLUMN IF NOT EXISTS sExchRemarks VARCHAR(1000) NOT NULL DEFAULT '', ADD COLUMN IF NOT EXISTS sPGExchangeURL VARCHAR(500) NOT NULL DEFAULT '',
  ADD COLUMN IF NOT EXISTS dtExchOrderDate DATETIME NULL, ADD COLUMN IF NOT EXISTS sTransPollingRefNo VARCHAR(50) NULL;

-- Parked orders past the cutoff at a gateway's start (BSEGateway.GetAndLoadParkOrders fills it by
-- SqlBulkCopy, which can't run here), and the MFD payment statuses that StarMF gave (the same).
CREATE TABLE IF NOT EXISTS tbl_MFBulkUpdateParkOrderStatus (nTransactionNo INT NOT NULL);
CREATE TABLE IF NOT EXISTS tbl_MFBulkOrderStatus (nExchOrderNo VARCHAR(30) NOT NULL, nOrderStatus INT NOT NULL, sExchRemarks VARCHAR(1000) NOT NULL,
  nLastUpdateTime INT NOT NULL, sManagerIP VARCHAR(50) NOT NULL, sClientAccountCode VARCHAR(30) NOT NULL);

ALTER TABLE tbl_MFMandateDetails ADD COLUMN IF NOT EXISTS sClientIP VARCHAR(50) NOT NULL DEFAULT '',
  ADD COLUMN IF NOT EXISTS sServerIP VARCHAR(50) NOT NULL DEFAULT '', ADD COLUMN IF NOT EXISTS sProductName VARCHAR(50) NOT NULL DEFAULT '';

DELIMITER //

-- A mandate of the client p_UserUniqueId (user, group and BSE UCC from the web admin's user record);
-- the dates come as dd-MMM-yyyy and are kept as dd/MM/yyyy. Gives its number, 0 when nothing was saved.
CREATE OR REPLACE PROCEDURE stp_MFAddMandateDetails(p_UserUniqueId INT, p_Amount DECIMAL(18, 2), p_MandateType VARCHAR(1), p_AccountNo VARCHAR(21),
  p_AccountType VARCHAR(6), p_IFSCCode VARCHAR(11), p_MICRCode VARCHAR(9), p_StartDate VARCHAR(20), p_EndDate VARCHAR(20), p_Status VARCHAR(20),
  p_BSEStatus VARCHAR(50), p_ClientIP VARCHAR(50), p_ServerIP VARCHAR(50), p_BSEUCCMode INT, p_BankId VARCHAR(21), p_ProductName VARCHAR(50))
BEGIN
  INSERT INTO tbl_MFMandateDetails (nUserUniqueId, sClientID, sLoginGroupId, sBSEUCC, nBSEUCCMode, nAmount, sMandateType, sBankId, sAccountNo,
    sAccountType, sIFSCCode, sMICRCode, dtStartDate, dtEndDate, sStatus, sBSEStatus, sClientIP, sServerIP, sProductName)
    SELECT u.nUserUniqueId, u.sUserId, u.sGroupId, u.sBSEUCC, p_BSEUCCMode, p_Amount, p_MandateType, IFNULL(p_BankId, ''), p_AccountNo, p_AccountType,
      p_IFSCCode, IFNULL(p_MICRCode, ''), DATE_FORMAT(STR_TO_DATE(p_StartDate, '%d-%b-%Y'), '%d/%m/%Y'),
      DATE_FORMAT(STR_TO_DATE(p_EndDate, '%d-%b-%Y'), '%d/%m/%Y'), p_Status, IFNULL(p_BSEStatus, ''), IFNULL(p_ClientIP, ''), IFNULL(p_ServerIP, ''),
      IFNULL(p_ProductName, '')
      FROM webadmin.tbl_WAUserMaster u WHERE u.nUserUniqueId = p_UserUniqueId;
  SELECT IF(ROW_COUNT() > 0, LAST_INSERT_ID(), 0);
END //

-- 1 once StarMF has answered the request whose polling reference is given (MFManager writes it as
-- the mandate's number, '_' and the time), else 0.
CREATE OR REPLACE PROCEDURE stp_MFCheckMandatePoolingStatus(p_PollingRefNo VARCHAR(50))
BEGIN
  SELECT IF(EXISTS (SELECT 1 FROM tbl_MFMandateDetails WHERE nId = SUBSTRING_INDEX(p_PollingRefNo, '_', 1)
    AND IFNULL(sTransPollingRefNo, p_PollingRefNo) = p_PollingRefNo AND sStatus IN ('ACCEPTED', 'REJECTED')), 1, 0);
END //

-- What StarMF answered on a mandate.
CREATE OR REPLACE PROCEDURE stp_MFGetMandateExchResponse(p_MandateNo VARCHAR(20))
BEGIN
  SELECT nId, sStatus, sMandateId, sBSEStatus, sBSERemarks FROM tbl_MFMandateDetails WHERE nId = p_MandateNo;
END //

-- An order sent to StarMF (nOrderStatus 11 while it is there, channel 1: the online gateway).
CREATE OR REPLACE PROCEDURE stp_MFUpdateOrderChannel(p_TransactionNo INT, p_OrderStatus INT, p_OrderChannel INT, p_UniqueRefNo VARCHAR(30))
BEGIN
  UPDATE tbl_MFTransaction SET nOrderStatus = p_OrderStatus, nOrderChannel = p_OrderChannel, sUniqueRefNo = p_UniqueRefNo WHERE nTransactionNo = p_TransactionNo;
END //

-- StarMF's answer on an order (mode 1 new, 2 modify, 3 cancel). Taken by StarMF, an order is accepted:
-- 3 a SIP, SWP or STP registration, 10 an MFD order (its payment awaited), else 2; a cancel taken ends
-- it (4); a new order refused is rejected (5) with StarMF's remark; a modify or cancel refused leaves
-- it accepted. A switch's or STP's in-leg and a registration follow their order. Ends with the order's
-- own change, whose row count the caller reads.
CREATE OR REPLACE PROCEDURE stp_MFUpdateExchangeResponse(p_TransactionNo INT, p_TransactionMode VARCHAR(2), p_ExchOrderNo VARCHAR(30),
  p_UniqueRefNo VARCHAR(30), p_Remarks VARCHAR(255), p_BSERemarks VARCHAR(1000), p_IsSuccess TINYINT, p_TransPollingRefNo VARCHAR(50),
  p_SIPRegNo VARCHAR(30), p_TransactionType VARCHAR(6), p_PGExchangeURL VARCHAR(500), p_ClientAccountCode VARCHAR(30))
BEGIN
  DECLARE v_Base INT;
  DECLARE v_In INT;
  DECLARE v_Status INT;
  SELECT nBaseTransactionNo, nInTransactionNo, IF(sTransactionType IN ('SIP', 'SWP', 'STP', 'TO'), 3, IF(sBSEUCCMode = 'MFD', 10, 2))
    INTO v_Base, v_In, v_Status FROM tbl_MFTransaction WHERE nTransactionNo = p_TransactionNo;
  SET v_Status = IF(p_IsSuccess AND p_TransactionMode = '3', 4, IF(NOT p_IsSuccess AND p_TransactionMode = '1', 5, v_Status));
  UPDATE tbl_MFSystematicTransaction SET sSIPRegNo = IFNULL(NULLIF(p_SIPRegNo, ''), sSIPRegNo), nSysStatus = IF(v_Status IN (4, 5), v_Status, nSysStatus)
    WHERE nTransactionNo = v_Base AND v_Base = p_TransactionNo;
  UPDATE tbl_MFTransaction SET nOrderStatus = v_Status WHERE nTransactionNo = v_In;
  UPDATE tbl_MFTransaction SET nOrderStatus = v_Status, sExchOrderNo = IFNULL(NULLIF(p_ExchOrderNo, ''), sExchOrderNo), sUniqueRefNo = p_UniqueRefNo,
      sExchRemarks = IFNULL(p_BSERemarks, ''), sRejectionReason = IF(v_Status = 5, IFNULL(p_Remarks, ''), sRejectionReason),
      dtCancelledTime = IF(v_Status = 4, NOW(), dtCancelledTime), sPGExchangeURL = IFNULL(NULLIF(p_PGExchangeURL, ''), sPGExchangeURL),
      dtExchOrderDate = IF(p_TransactionMode = '1', NOW(), dtExchOrderDate), sTransPollingRefNo = IFNULL(p_TransPollingRefNo, sTransPollingRefNo)
    WHERE nTransactionNo = p_TransactionNo;
END //

-- What an STP registration was sent with, for its cancel (BSEOrder.FetchMFOrderDetails).
CREATE OR REPLACE PROCEDURE stp_GetMFTransactionDetails(p_TransactionNo INT, p_RegNo VARCHAR(30))
BEGIN
  SELECT (SELECT MIN(sExchSchemeCode) FROM tbl_MFExchangeSchemeMaster WHERE nExchangeCode = t.nExchangeCode AND nSchemeCode = t.nSchemeCode) AS SchemeCd,
    (SELECT MIN(sExchSchemeCode) FROM tbl_MFExchangeSchemeMaster WHERE nExchangeCode = t.nExchangeCode AND nSchemeCode = l.nSchemeCode) AS InSchemeCd,
    t.sTransactionMode AS TransMode, t.sClientAccountNo AS FolioNo, s.dtStartDate AS SIPStartDate, s.sFrequency AS Frequency,
    s.nTotalDues AS EnrollmentPeriod, s.nInstallmentAmount AS Amount, IF(t.bSIPFirstOrderToday, 'Y', 'N') AS FirstOrderFlag,
    IF(t.sEUINDeclaration = '', 'N', t.sEUINDeclaration) AS EUINVal, t.sEUINCode AS EUIN
    FROM tbl_MFTransaction t JOIN tbl_MFSystematicTransaction s ON s.nTransactionNo = t.nBaseTransactionNo
    LEFT JOIN tbl_MFTransaction l ON l.nTransactionNo = t.nInTransactionNo
    WHERE t.nTransactionNo = p_TransactionNo OR (IFNULL(p_RegNo, '') <> '' AND s.sSIPRegNo = p_RegNo AND t.nTransactionNo = t.nBaseTransactionNo);
END //

-- The parked orders of a UCC mode still waiting for StarMF (p_RecordStatus 0: pending), with the cutoff
-- of their scheme.
CREATE OR REPLACE PROCEDURE stp_MFGetParkedOrder(p_RecordStatus INT, p_BSEUCCMode VARCHAR(3))
BEGIN
  SELECT t.nTransactionNo, t.sTransactionType, t.nExchangeCode, IF(t.sTransactionType IN ('P', 'SIP'), p.sPurchaseCutOffTime, r.sRedeemCutOffTime) AS CUTOFFTIME
    FROM tbl_MFTransaction t LEFT JOIN tbl_MFSchemePurchase p ON p.nSchemeCode = t.nSchemeCode LEFT JOIN tbl_MFSchemeRedeem r ON r.nSchemeCode = t.nSchemeCode
    WHERE t.bParkOrder AND t.nOrderStatus = 1 AND t.nExchangeCode = 3 AND t.sBSEUCCMode = p_BSEUCCMode AND t.sTransactionType NOT IN ('SI', 'TI')
    ORDER BY t.nTransactionNo;
END //

-- The parked orders that the cutoff passed wait for the next download as post-cutoff orders.
CREATE OR REPLACE PROCEDURE stp_MFUpdateParkOrderStatus()
BEGIN
  UPDATE tbl_MFTransaction SET bParkOrder = FALSE, bPostCutOffOrder = TRUE WHERE nTransactionNo IN (SELECT nTransactionNo FROM tbl_MFBulkUpdateParkOrderStatus);
  DELETE FROM tbl_MFBulkUpdateParkOrderStatus;
END //

-- The post-cutoff orders of a UCC mode for the clients of a manager at its download: those not yet on
-- StarMF (status 1) and those StarMF answered today.
CREATE OR REPLACE PROCEDURE stp_MFGetDownloadOrder(p_BSEUCCMode VARCHAR(3), p_ManagerIP VARCHAR(50))
BEGIN
  SELECT t.nTransactionNo, t.nBaseTransactionNo, u.sUserId, u.sGroupId, t.nAppAmount, t.nAppPrice, t.nAppUnits, m.sAMCCode, t.nExchangeCode,
    t.nSchemeCode, m.sAMCSchemeCode, t.sTransactionType, t.sPGRefNo, t.nOrderStatus, t.sCloseAccount, a.sRTACode, t.sClientAccountNo,
    t.sPurchaseType, t.sTransactionMode, TIMESTAMPDIFF(SECOND, '1980-01-01', t.dtTransactionDateTime) AS nOrderTime, t.sRemarks, m.sSchemeName,
    g.sSchemeName AS TargetScheme, a.sAMCName, t.nAppPrice AS sNAV, t.sEUINCode, t.sEUINDeclaration, '' AS sDPType, IFNULL(u.sKYC = 'Y', FALSE) AS bKYC,
    t.nOrderChannel, t.sExchOrderNo AS nExchOrderNo, u.sBSEUCC AS ClientCode,
    (SELECT MIN(sExchSchemeCode) FROM tbl_MFExchangeSchemeMaster WHERE nExchangeCode = t.nExchangeCode AND nSchemeCode = t.nSchemeCode) AS `Exch Scheme Code`,
    t.sSubBrokerId AS `Sub Broker ARN Code`, t.dtExchOrderDate AS `Exch Order Date`, '' AS `Min Redemption Flag`, t.sBSEUCCMode AS `BSE UCC Mode`,
    t.sMandateId AS `Manedate Id`, t.sSubTransactionType AS `Sub Transaction Type`, t.bSIPFirstOrderToday AS `SIP First Order`,
    a.nBSEXSIP AS `BSE XSIP Allowed`, a.nBSEISIP AS `BSE ISIP Allowed`, IFNULL(NULLIF(t.sManagerIP, ''), u.sManagerIP) AS sManagerIP,
    t.sClientAccountCode, t.sExchRemarks, TIMESTAMPDIFF(SECOND, '1980-01-01', t.dtEntryTime) AS nOrderEntryTime, t.sInitiatedFrom, t.sModifiedFrom,
    l.nSchemeCode AS nInSchemeCode, s.sFrequency, s.nTotalDues, s.nInstallmentId AS SIPInstallmentId, s.nRemainingDues, s.dtStartDate AS StartDate,
    s.dtNextTransactionDate, s.nConsFailedAttempts, s.sSIPRegNo, t.sPGExchangeURL
    FROM tbl_MFTransaction t JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode
    JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
    LEFT JOIN tbl_MFTransaction l ON l.nTransactionNo = t.nInTransactionNo LEFT JOIN tbl_MFSchemeMaster g ON g.nSchemeCode = l.nSchemeCode
    LEFT JOIN tbl_MFSystematicTransaction s ON s.nTransactionNo = t.nBaseTransactionNo
    WHERE t.nExchangeCode = 3 AND t.bPostCutOffOrder AND t.sBSEUCCMode = p_BSEUCCMode AND IFNULL(NULLIF(t.sManagerIP, ''), u.sManagerIP) = p_ManagerIP
      AND t.sTransactionType NOT IN ('SI', 'TI') AND (t.nOrderStatus = 1 OR DATE(t.dtExchOrderDate) = CURDATE() OR DATE(t.dtCancelledTime) = CURDATE())
    ORDER BY t.nTransactionNo;
END //

-- The MFD orders whose payment StarMF has not confirmed yet (status 10).
CREATE OR REPLACE PROCEDURE stp_MFGetMFDPGOrders()
BEGIN
  SELECT t.sExchOrderNo AS nExchOrderNo, u.sBSEUCC, t.sClientAccountCode, t.sManagerIP
    FROM tbl_MFTransaction t JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
    WHERE t.nExchangeCode = 3 AND t.sBSEUCCMode = 'MFD' AND t.nOrderStatus = 10 AND t.sExchOrderNo <> '' ORDER BY t.nTransactionNo;
END //

-- The payment statuses StarMF gave (tbl_MFBulkOrderStatus, nOrderStatus as OrderStatus: 1 paid, 2
-- refused, 0 pending): a paid order is accepted (2), a refused one rejected (5). Gives them for the
-- managers' answers.
CREATE OR REPLACE PROCEDURE stp_MFUpdatePGOrderStatusResponse()
BEGIN
  UPDATE tbl_MFTransaction t JOIN tbl_MFBulkOrderStatus b ON b.nExchOrderNo = t.sExchOrderNo
    SET t.nOrderStatus = CASE b.nOrderStatus WHEN 1 THEN 2 WHEN 2 THEN 5 ELSE t.nOrderStatus END, t.sExchRemarks = b.sExchRemarks
    WHERE t.nExchangeCode = 3 AND t.nOrderStatus = 10;
  SELECT nExchOrderNo, nOrderStatus, sExchRemarks, nLastUpdateTime, sManagerIP, sClientAccountCode FROM tbl_MFBulkOrderStatus;
  DELETE FROM tbl_MFBulkOrderStatus;
END //

-- Today's orders as StarMF lists them (<Details><OrderDetails nExchOrderNo bExchRespStatus sRemarks/>...):
-- StarMF's remark is kept; an order StarMF holds invalid (1 valid, 0 not) that is still live here is
-- rejected with that remark.
CREATE OR REPLACE PROCEDURE stp_UpdateMFTransactionStatus(p_OrdersXML TEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  DECLARE n INT DEFAULT ExtractValue(p_OrdersXML, 'count(//OrderDetails)');
  DECLARE v_No VARCHAR(30);
  DECLARE v_Valid VARCHAR(1);
  DECLARE v_Remarks VARCHAR(1000);
  WHILE i <= n DO
    SET v_No = ExtractValue(p_OrdersXML, '//OrderDetails[$i]/@nExchOrderNo'), v_Valid = ExtractValue(p_OrdersXML, '//OrderDetails[$i]/@bExchRespStatus'),
      v_Remarks = ExtractValue(p_OrdersXML, '//OrderDetails[$i]/@sRemarks');
    UPDATE tbl_MFTransaction SET sExchRemarks = v_Remarks, nOrderStatus = IF(v_Valid = '0' AND nOrderStatus NOT IN (4, 5), 5, nOrderStatus),
        sRejectionReason = IF(v_Valid = '0' AND nOrderStatus NOT IN (4, 5), v_Remarks, sRejectionReason)
      WHERE nExchangeCode = 3 AND sExchOrderNo = v_No AND sExchOrderNo <> '' AND sTransactionType NOT IN ('SI', 'TI');
    SET i = i + 1;
  END WHILE;
END //

DELIMITER ;
