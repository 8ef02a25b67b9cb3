-- The order gateway's (OC's) order books for 005's REST API (MFDataFetcher.GetCurrentDayMFOrderBook,
-- MFSystematicOrderBook type C): the orders the gateway took (tbl_OCMFOrder, db/oc_api.sql), read from
-- the tags of their packets. Tag 11 is the kind of order (1 purchase, 2 redeem, 3 SIP, 4 SWP, 5 STP,
-- 6 switch), given here as the MF database's transaction types; a cancelled order has status 4, any
-- other 1. The gateway keeps the user id only, so the group is not matched; an exchange code, AMC code,
-- type, sub-type or status of 0 or none takes all. The columns carry the types the callers read.
DELIMITER //

-- A tag's value in a "tag=value|tag=value" packet; NULL when the packet has no such tag.
CREATE OR REPLACE FUNCTION fn_OCTag(p_Packet TEXT, p_Tag VARCHAR(5)) RETURNS VARCHAR(500) DETERMINISTIC
RETURN IF(LOCATE(CONCAT('|', p_Tag, '='), CONCAT('|', p_Packet)) = 0, NULL,
  SUBSTRING_INDEX(SUBSTRING_INDEX(CONCAT('|', p_Packet), CONCAT('|', p_Tag, '='), -1), '|', 1)) //

-- The user's orders of the gateway (t_OCOrder) with their tags and kind.
CREATE OR REPLACE PROCEDURE stp_MFOCUserOrders(p_UserId VARCHAR(20), p_ExchangeCode INT, p_AMCCode VARCHAR(15), p_TransactionType VARCHAR(10),
  p_SubTransactionType VARCHAR(10), p_OrderStatus INT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_OCOrder SELECT o.*, IF(o.sStatus = 'CANCELLED', 4, 1) AS nStatus,
      ELT(fn_OCTag(o.sPacket, '11'), 'P', 'R', 'SIP', 'SWP', 'STP', 'SO') AS sType, CAST(NULLIF(fn_OCTag(o.sPacket, '568'), '') AS INT) AS nStartDay
    FROM tbl_OCMFOrder o WHERE o.sUserId = p_UserId;
  DELETE FROM t_OCOrder WHERE (IFNULL(p_ExchangeCode, 0) <> 0 AND IFNULL(fn_OCTag(sPacket, '584'), '') <> p_ExchangeCode)
    OR (IFNULL(p_AMCCode, '0') NOT IN ('', '0') AND IFNULL(fn_OCTag(sPacket, '588'), '') <> p_AMCCode)
    OR (IFNULL(p_TransactionType, 'A') NOT IN ('', 'A') AND IFNULL(sType, '') <> IF(p_TransactionType = 'Switch', 'SO', p_TransactionType))
    OR (IFNULL(p_SubTransactionType, '0') NOT IN ('', '0'))
    OR (IFNULL(p_OrderStatus, 0) <> 0 AND nStatus <> p_OrderStatus);
END //

-- The day's orders, newest first; with ErrorMsg for a page that can't be.
CREATE OR REPLACE PROCEDURE stp_MFOCCurrentDayOrderBook(p_UserId VARCHAR(20), p_GroupId VARCHAR(20), p_ExchangeCode INT, p_AMCCode VARCHAR(15),
  p_TransactionType VARCHAR(10), p_OrderStatus INT, p_PageNo INT, p_PageSize INT)
BEGIN
  DECLARE v_Skip INT DEFAULT (IFNULL(p_PageNo, 0) - 1) * IFNULL(p_PageSize, 0);
  IF IFNULL(p_PageNo, 0) < 1 OR IFNULL(p_PageSize, 0) < 1 THEN
    SELECT 'Page No and No Of Record Per Page should be greater than 0' AS ErrorMsg;
  ELSE
    CALL stp_MFOCUserOrders(p_UserId, p_ExchangeCode, p_AMCCode, p_TransactionType, NULL, p_OrderStatus);
    DELETE FROM t_OCOrder WHERE DATE(dtOrderTime) <> CURDATE();
    CREATE OR REPLACE TEMPORARY TABLE t_OCBook (nOrderStatus SMALLINT, sExchangeName VARCHAR(10), sAMCCode VARCHAR(15), nSchemeCode INT,
      sTransactionType VARCHAR(6), sSubTransactionType VARCHAR(20), nAppAmount DECIMAL(18,2), nAppUnits DECIMAL(18,4), bSIPFirstOrder INT,
      dtTransactionReqTime DATETIME, sClientAccountNo VARCHAR(20), nTransactionNo VARCHAR(20), nExchOrderNo BIGINT, sEUINCode VARCHAR(10),
      sInitiatedFrom VARCHAR(20), sModifiedFrom VARCHAR(20), nTotalCount INT, sPGExchangeURL VARCHAR(500), GatewayOrdNo VARCHAR(20),
      nClientOrderNumber INT, sOptionCode VARCHAR(10), nTermAllUnits TINYINT UNSIGNED, sTransMode VARCHAR(2), nLastUpdateTime DATETIME,
      sErrorString VARCHAR(255), nSIPStartDate INT, sFrequecy VARCHAR(2), nEnrollmentPeriod SMALLINT, sMandateId VARCHAR(30), sEUINFlag VARCHAR(1),
      sRemarks VARCHAR(255), nSIPRegistrationNumber BIGINT, nSequenceNumber INT, nSubTransType TINYINT UNSIGNED);
    INSERT INTO t_OCBook SELECT nStatus, ELT(NULLIF(fn_OCTag(sPacket, '584'), ''), 'AMC', 'NSE', 'BSE'), fn_OCTag(sPacket, '588'),
        NULLIF(fn_OCTag(sPacket, '563'), ''), sType, '', NULLIF(fn_OCTag(sPacket, '565'), ''), NULLIF(fn_OCTag(sPacket, '566'), ''),
        fn_OCTag(sPacket, '571') = '1', dtOrderTime, IFNULL(fn_OCTag(sPacket, '567'), ''), nOrderId, NULL, IFNULL(fn_OCTag(sPacket, '575'), ''),
        'API', IF(sStatus = 'PLACED', '', 'API'), (SELECT COUNT(*) FROM t_OCOrder), sBSEUrl, nOrderId, NULLIF(sClientRefNo, ''),
        fn_OCTag(sPacket, '586'), IFNULL(fn_OCTag(sPacket, '591') = 'Y', 0), fn_OCTag(sPacket, '564'), dtModifiedTime, '', nStartDay, fn_OCTag(sPacket, '569'),
        NULLIF(fn_OCTag(sPacket, '570'), ''), IFNULL(fn_OCTag(sPacket, '572'), ''), IFNULL(fn_OCTag(sPacket, '574'), ''), IFNULL(fn_OCTag(sPacket, '55'), ''),
        NULL, nOrderId, 0
      FROM t_OCOrder;
    SELECT * FROM t_OCBook ORDER BY nLastUpdateTime DESC, nSequenceNumber DESC LIMIT v_Skip, p_PageSize;
  END IF;
END //

-- The user's SIP, SWP and STP registrations, newest first: the first instalment falls on the start day
-- (tag 568) of this month, or of the next when that day is past; the target scheme of a SIP or SWP is
-- its own.
CREATE OR REPLACE PROCEDURE stp_MFOCSystematicOrderBook(p_UserId VARCHAR(20), p_GroupId VARCHAR(20), p_IsAdmin BOOLEAN, p_ExchangeCode INT,
  p_AMCCode VARCHAR(15), p_TransactionType VARCHAR(10), p_SubTransactionType VARCHAR(10), p_OrderStatus INT, p_PageNo INT, p_PageSize INT)
BEGIN
  DECLARE v_Skip INT DEFAULT GREATEST(IFNULL(p_PageNo, 1) - 1, 0) * IFNULL(p_PageSize, 0);
  CALL stp_MFOCUserOrders(p_UserId, p_ExchangeCode, p_AMCCode, p_TransactionType, p_SubTransactionType, p_OrderStatus);
  DELETE FROM t_OCOrder WHERE IFNULL(sType, '') NOT IN ('SIP', 'SWP', 'STP');
  CREATE OR REPLACE TEMPORARY TABLE t_OCBook (nExchangeCode SMALLINT, sAMCCode VARCHAR(15), nSchemeCode INT, sTransactionType VARCHAR(6),
    sSubTransactionType VARCHAR(20), sSIPRegNo BIGINT, nExchOrderNo BIGINT, sFrequency VARCHAR(2), nInstallmentAmount DECIMAL(18,2),
    TotalAmount DECIMAL(18,2), TotalInstallment SMALLINT, RemainingAmount DECIMAL(18,2), nFailedAttempts INT, dtNextTransactionDate VARCHAR(10),
    nOrderStatus SMALLINT, sTransactionMode VARCHAR(2), FolioNumber VARCHAR(20), bSIPFirstOrder VARCHAR(1), nSIPStartDate DATETIME,
    dtTransactionReqTime DATETIME, sMandateId VARCHAR(30), dtTransactionDateTime DATETIME, LastModifiedDate DATETIME, sInitiatedFrom VARCHAR(20),
    sModifiedFrom VARCHAR(20), EUINOption VARCHAR(1), sEUINCode VARCHAR(10), sRemarks VARCHAR(255), sExchRemarks VARCHAR(255),
    nTransactionNo VARCHAR(20), nBaseTransactionNo VARCHAR(20), sPGExchangeURL VARCHAR(500), nClientOrderNumber INT, TOTALCOUNT INT,
    nSequenceNumber INT, nInstallmentUnit DECIMAL(18,4), TotalUnits DECIMAL(18,4), nToSchemeCode INT);
  INSERT INTO t_OCBook SELECT o.nExchangeCode, o.sAMCCode, o.nSchemeCode, o.sType, '', NULL, NULL, o.sFrequency, o.nInstallmentAmount,
      o.nInstallmentAmount * o.nInstallments, o.nInstallments, o.nInstallmentAmount * o.nInstallments, 0, DATE_FORMAT(o.dtFirst, '%d-%m-%Y'),
      o.nStatus, o.sTransactionMode, o.sFolioNo, o.sFirstOrder, o.dtFirst, o.dtOrderTime, o.sMandateId, o.dtOrderTime, o.dtModifiedTime, 'API',
      IF(o.sStatus = 'PLACED', '', 'API'), o.sEUINDecl, o.sEUINCode, o.sRemarks, '', o.nOrderId, o.nOrderId, o.sBSEUrl, NULLIF(o.sClientRefNo, ''),
      (SELECT COUNT(*) FROM t_OCOrder), o.nOrderId, o.nInstallmentUnits, o.nInstallmentUnits * o.nInstallments, IFNULL(o.nToSchemeCode, o.nSchemeCode)
    FROM (SELECT t.*, NULLIF(fn_OCTag(sPacket, '584'), '') AS nExchangeCode, fn_OCTag(sPacket, '588') AS sAMCCode,
        NULLIF(fn_OCTag(sPacket, '563'), '') AS nSchemeCode, NULLIF(fn_OCTag(sPacket, '596'), '') AS nToSchemeCode, fn_OCTag(sPacket, '569') AS sFrequency,
        NULLIF(fn_OCTag(sPacket, '565'), '') AS nInstallmentAmount, NULLIF(fn_OCTag(sPacket, '566'), '') AS nInstallmentUnits,
        NULLIF(fn_OCTag(sPacket, '570'), '') AS nInstallments, fn_OCTag(sPacket, '564') AS sTransactionMode, IFNULL(fn_OCTag(sPacket, '567'), '') AS sFolioNo,
        fn_OCTag(sPacket, '571') AS sFirstOrder, IFNULL(fn_OCTag(sPacket, '572'), '') AS sMandateId, IFNULL(fn_OCTag(sPacket, '574'), '') AS sEUINDecl,
        IFNULL(fn_OCTag(sPacket, '575'), '') AS sEUINCode, IFNULL(fn_OCTag(sPacket, '55'), '') AS sRemarks,
        IF(nStartDay >= DAY(dtOrderTime), DATE(dtOrderTime) + INTERVAL (nStartDay - DAY(dtOrderTime)) DAY, LAST_DAY(dtOrderTime) + INTERVAL nStartDay DAY) AS dtFirst
      FROM t_OCOrder t) o;
  SELECT * FROM t_OCBook ORDER BY LastModifiedDate DESC, nSequenceNumber DESC LIMIT v_Skip, p_PageSize;
END //

DELIMITER ;
