-- 005's REST API over the MF orders (db/mf_orders.sql; a client is the web admin's user): the order
-- book, the SIP, SWP and STP registrations (an STP's is its out-leg TO) with their instalments, and the
-- details of a registration that MFManager.SendSIPCancelRequest sends to BSE to cancel it. An exchange,
-- AMC, type, sub-type or status of 0 or none takes all; a type "Switch" takes both legs of a switch,
-- "STP" an STP's registration. The admin flag and the product are not used. Dates are dd-MM-yyyy.
DELIMITER //

-- The user's orders in the date range, newest first, with their count; ErrorMsg for a page that can't be.
CREATE OR REPLACE PROCEDURE stp_MFAPIGetOrderBook(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_ExchangeCode INT, p_AMCCode VARCHAR(15),
  p_TransactionType VARCHAR(10), p_OrderStatus INT, p_FromDate VARCHAR(10), p_ToDate VARCHAR(10), p_TransactionNo VARCHAR(20), p_IsAdmin BOOLEAN,
  p_PageNo INT, p_PageSize INT)
BEGIN
  DECLARE v_Skip INT DEFAULT (IFNULL(p_PageNo, 0) - 1) * IFNULL(p_PageSize, 0);
  IF IFNULL(p_PageNo, 0) < 1 OR IFNULL(p_PageSize, 0) < 1 THEN
    SELECT 'Page No and No Of Record Per Page should be greater than 0' AS ErrorMsg;
  ELSE
    CREATE OR REPLACE TEMPORARY TABLE t_MFBook SELECT t.nTransactionNo, t.nBaseTransactionNo, t.nExchangeCode, m.sAMCCode, a.sAMCName, t.nSchemeCode,
        m.sSchemeName, t.sTransactionType, t.sSubTransactionType, t.sTransactionMode, t.sClientAccountNo, t.nAppAmount, t.nAppUnits, t.nAppPrice,
        t.nOrderStatus, t.dtTransactionDateTime, t.sExchOrderNo, t.sEUINCode, t.sRemarks, t.sRejectionReason
      FROM tbl_MFTransaction t JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
      JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode
      WHERE u.sUserId = p_UserId AND u.sGroupId = p_GroupId AND (IFNULL(p_ExchangeCode, 0) = 0 OR t.nExchangeCode = p_ExchangeCode)
        AND (IFNULL(p_AMCCode, '0') IN ('', '0') OR m.sAMCCode = p_AMCCode) AND (IFNULL(p_OrderStatus, 0) = 0 OR t.nOrderStatus = p_OrderStatus)
        AND (IFNULL(p_TransactionType, 'A') IN ('', 'A') OR t.sTransactionType = p_TransactionType
          OR (p_TransactionType = 'Switch' AND t.sTransactionType IN ('SO', 'SI')))
        AND (IFNULL(p_FromDate, '') = '' OR DATE(t.dtTransactionDateTime) >= STR_TO_DATE(p_FromDate, '%d-%m-%Y'))
        AND (IFNULL(p_ToDate, '') = '' OR DATE(t.dtTransactionDateTime) <= STR_TO_DATE(p_ToDate, '%d-%m-%Y'))
        AND (IFNULL(p_TransactionNo, '') = '' OR t.nTransactionNo = p_TransactionNo);
    SELECT b.*, (SELECT COUNT(*) FROM t_MFBook) AS nTotalCount FROM t_MFBook b ORDER BY b.dtTransactionDateTime DESC, b.nTransactionNo DESC LIMIT v_Skip, p_PageSize;
  END IF;
END //

-- The user's registrations (t_MFRegistration) with their instalment state and, for an STP, its target.
CREATE OR REPLACE PROCEDURE stp_MFAPIUserRegistrations(p_UserId VARCHAR(50), p_GroupId VARCHAR(50))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFRegistration SELECT s.sSIPRegNo, t.nTransactionNo, IF(t.sTransactionType = 'TO', 'STP', t.sTransactionType) AS sTransactionType,
      t.sSubTransactionType, t.nExchangeCode, m.sAMCCode, a.sAMCName, t.nSchemeCode, m.sSchemeName, l.nSchemeCode AS nToSchemeCode,
      g.sSchemeName AS sToSchemeName, s.sFrequency, s.nInstallmentAmount, t.nAppUnits AS nInstallmentUnits, s.nTotalDues, s.nRemainingDues,
      s.dtStartDate, s.dtNextTransactionDate, s.nConsFailedAttempts, s.nSysStatus AS nOrderStatus, t.sTransactionMode, t.sClientAccountNo,
      t.sMandateId, t.sEUINCode, t.dtTransactionDateTime
    FROM tbl_MFTransaction t JOIN tbl_MFSystematicTransaction s ON s.nTransactionNo = t.nTransactionNo
    JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode
    LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode LEFT JOIN tbl_MFTransaction l ON l.nTransactionNo = t.nInTransactionNo
    LEFT JOIN tbl_MFSchemeMaster g ON g.nSchemeCode = l.nSchemeCode
    WHERE u.sUserId = p_UserId AND u.sGroupId = p_GroupId AND t.sTransactionType IN ('SIP', 'SWP', 'STP', 'TO');
END //

-- The user's registrations made in the date range, newest first, with their count.
CREATE OR REPLACE PROCEDURE stp_MFAPISystematicOrderBook(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_IsAdmin BOOLEAN, p_ExchangeCode INT,
  p_AMCCode VARCHAR(15), p_TransactionType VARCHAR(10), p_SubTransactionType VARCHAR(20), p_OrderStatus INT, p_FromDate VARCHAR(10),
  p_ToDate VARCHAR(10), p_PageNo INT, p_PageSize INT)
BEGIN
  DECLARE v_Skip INT DEFAULT GREATEST(IFNULL(p_PageNo, 1) - 1, 0) * IFNULL(p_PageSize, 0);
  CALL stp_MFAPIUserRegistrations(p_UserId, p_GroupId);
  DELETE FROM t_MFRegistration WHERE (IFNULL(p_ExchangeCode, 0) <> 0 AND nExchangeCode <> p_ExchangeCode)
    OR (IFNULL(p_AMCCode, '0') NOT IN ('', '0') AND sAMCCode <> p_AMCCode) OR (IFNULL(p_OrderStatus, 0) <> 0 AND nOrderStatus <> p_OrderStatus)
    OR (IFNULL(p_TransactionType, 'A') NOT IN ('', 'A') AND sTransactionType <> p_TransactionType)
    OR (IFNULL(p_SubTransactionType, '0') NOT IN ('', '0') AND sSubTransactionType <> p_SubTransactionType)
    OR (IFNULL(p_FromDate, '') <> '' AND DATE(dtTransactionDateTime) < STR_TO_DATE(p_FromDate, '%d-%m-%Y'))
    OR (IFNULL(p_ToDate, '') <> '' AND DATE(dtTransactionDateTime) > STR_TO_DATE(p_ToDate, '%d-%m-%Y'));
  SELECT r.*, (SELECT COUNT(*) FROM t_MFRegistration) AS TOTALCOUNT FROM t_MFRegistration r
    ORDER BY r.dtTransactionDateTime DESC, r.nTransactionNo DESC LIMIT v_Skip, p_PageSize;
END //

-- 0 the user's registration with this number; 1 its orders, instalment by instalment.
CREATE OR REPLACE PROCEDURE stp_MFAPISystematicOrderBookDetail(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_IsAdmin BOOLEAN, p_RegNo VARCHAR(30),
  p_PageNo INT, p_PageSize INT)
BEGIN
  DECLARE v_Skip INT DEFAULT GREATEST(IFNULL(p_PageNo, 1) - 1, 0) * IFNULL(p_PageSize, 0);
  CALL stp_MFAPIUserRegistrations(p_UserId, p_GroupId);
  DELETE FROM t_MFRegistration WHERE sSIPRegNo <> IFNULL(p_RegNo, '');
  SELECT * FROM t_MFRegistration;
  SELECT t.nTransactionNo, t.nInstallmentId, t.sTransactionType, t.nSchemeCode, t.nAppAmount, t.nAppUnits, t.nAppPrice, t.nOrderStatus,
      t.dtTransactionDateTime, t.sExchOrderNo, t.sRejectionReason
    FROM tbl_MFTransaction t JOIN t_MFRegistration r ON r.nTransactionNo = t.nBaseTransactionNo
    WHERE t.sTransactionType NOT IN ('SI', 'TI') ORDER BY t.nInstallmentId, t.nTransactionNo LIMIT v_Skip, p_PageSize;
END //

-- The user's (nWAUserId) live registration with this number, as SendSIPCancelRequest packs it (start
-- day, times in seconds from 1980), and the status of the BSE gateways of both UCC modes (MFI, MFD).
CREATE OR REPLACE PROCEDURE stp_MFGetSIPCancelDetailThruAPI(p_UserUniqueId INT, p_RegNo VARCHAR(30), p_ProductCode INT)
BEGIN
  SELECT s.sSIPRegNo, IFNULL(NULLIF(t.sBSEUCCMode, ''), u.nBSEUCCMode) AS sBSEUCCMode, t.nSchemeCode, m.sAMCCode, t.nAppUnits,
      s.nInstallmentAmount AS nAppAmount, t.sTransactionMode, t.sClientAccountNo, t.sClientAccountCode, DAY(s.dtStartDate) AS dtStartDate, s.sFrequency,
      s.nTotalDues, t.bSIPFirstOrderToday AS bSIPFirstOrder, t.sMandateId, NULLIF(t.sExchOrderNo, '') AS nExchOrderNo, t.sEUINDeclaration, t.sEUINCode,
      t.sManagerIP, TIMESTAMPDIFF(SECOND, '1980-01-01', t.dtTransactionDateTime) AS dtTransactionReqTime,
      TIMESTAMPDIFF(SECOND, '1980-01-01', t.dtEntryTime) AS dtModifiedTime, t.nExchangeCode, IFNULL(d.sMandateType, '') AS sMandateType, t.nTransactionNo,
      LEFT(t.sInitiatedFrom, 1) AS IntiatedRemark, LEFT(t.sModifiedFrom, 1) AS ModifiedFromRemark, IFNULL(l.nSchemeCode, 0) AS nInSchemeCode,
      (SELECT nGatewayStatus FROM tbl_MFExchangeGateway WHERE nExchangeCode = t.nExchangeCode AND sBSEUCCMode = 'MFI') AS nGatewayStatus,
      (SELECT nGatewayStatus FROM tbl_MFExchangeGateway WHERE nExchangeCode = t.nExchangeCode AND sBSEUCCMode = 'MFD') AS nMFDGatewayStatus
    FROM tbl_MFSystematicTransaction s JOIN tbl_MFTransaction t ON t.nTransactionNo = s.nTransactionNo
    JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
    LEFT JOIN tbl_MFTransaction l ON l.nTransactionNo = t.nInTransactionNo
    LEFT JOIN tbl_MFMandateDetails d ON d.sMandateId = t.sMandateId AND t.sMandateId <> ''
    WHERE t.nUserUniqueId = p_UserUniqueId AND s.sSIPRegNo = p_RegNo AND s.nSysStatus IN (1, 2);
END //

DELIMITER ;
