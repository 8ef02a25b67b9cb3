-- BSE StarMF online (GatewayManager, BSEGateway, BSEMandateGateway, the manager protocol of
-- MFCommonMethods). The exchange gateways' connection rows: exchange 3 (BSE), one row per UCC mode
-- (MFI, MFD), the password as GenericMethods.EncryptPassword writes it, sServiceURL the StarMF
-- order service (here the stand-in stubs/StarMF on 127.0.0.1:18516); the mandate service takes the
-- MFI and MFD rows' users. nGatewayStatus is 1 while the gateway runs.
CREATE TABLE IF NOT EXISTS tbl_MFExchangeGateway (
  nExchangeCode INT NOT NULL,
  sBSEUCCMode VARCHAR(3) NOT NULL,
  sUserId VARCHAR(20) NOT NULL,
  sMemberId VARCHAR(20) NOT NULL,
  sPassword VARCHAR(200) NOT NULL,
  sServiceURL VARCHAR(200) NOT NULL,
  nUserKeepAliveTime INT NOT NULL DEFAULT 300,
  sQueuePath VARCHAR(200) NOT NULL DEFAULT '',
  nGatewayStatus INT NOT NULL DEFAULT 0,
  dtStatusTime DATETIME NULL,
  PRIMARY KEY (nExchangeCode, sBSEUCCMode)
);

REPLACE INTO tbl_MFExchangeGateway (nExchangeCode, sBSEUCCMode, sUserId, sMemberId, sPassword, sServiceURL, sQueuePath) VALUES
  (3, 'MFI', 'MFIUSER01', 'MFIMEMBER', 'oIFCiIkBYPec6VFNFdjqLw==', 'http://127.0.0.1:18516/MFOrderEntry/MFOrder.svc', '.\\private$\\mf_bse_order_request'),
  (3, 'MFD', 'MFDUSER01', 'MFDMEMBER', '+JEu4+e1pPsKsIrFF+cvlA==', 'http://127.0.0.1:18516/MFOrderEntry/MFOrder.svc', '.\\private$\\mf_bse_order_request');

-- Users of the manager protocol (logon 6100): the password as GenericMethods.EncryptPassword writes
-- it; nStatus 1 is active. A session is one logged-on user at one manager.
CREATE TABLE IF NOT EXISTS tbl_MFServiceUser (
  sUserId VARCHAR(16) NOT NULL PRIMARY KEY,
  sPassword VARCHAR(200) NOT NULL,
  nStatus INT NOT NULL DEFAULT 1
);

CREATE TABLE IF NOT EXISTS tbl_MFSession (
  sSessionId VARCHAR(51) NOT NULL PRIMARY KEY,
  sLoginUserId VARCHAR(16) NOT NULL,
  sManagerIP VARCHAR(33) NOT NULL,
  dtLoginTime DATETIME NOT NULL
);

-- Mandates: sStatus is PENDING when saved, XMITTED while sent, ACCEPTED once StarMF registered it
-- (sMandateId), REJECTED when it refused; sBSEStatus is the status StarMF last gave (the bank's
-- answer, e.g. APPROVED). Dates are dd/MM/yyyy text, as the packets carry them.
CREATE TABLE IF NOT EXISTS tbl_MFMandateDetails (
  nId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  nUserUniqueId INT NOT NULL DEFAULT 0,
  sClientID VARCHAR(50) NOT NULL DEFAULT '',
  sLoginGroupId VARCHAR(50) NOT NULL DEFAULT '',
  sBSEUCC VARCHAR(20) NOT NULL DEFAULT '',
  nBSEUCCMode INT NOT NULL DEFAULT 0,
  nAmount DECIMAL(18, 2) NOT NULL,
  sMandateType CHAR(1) NOT NULL,
  sBankId VARCHAR(21) NOT NULL DEFAULT '',
  sAccountNo VARCHAR(21) NOT NULL,
  sAccountType VARCHAR(6) NOT NULL,
  sIFSCCode VARCHAR(11) NOT NULL,
  sMICRCode VARCHAR(9) NOT NULL DEFAULT '',
  dtStartDate VARCHAR(10) NOT NULL,
  dtEndDate VARCHAR(10) NOT NULL,
  sStatus VARCHAR(20) NOT NULL DEFAULT 'PENDING',
  sBSEStatus VARCHAR(50) NOT NULL DEFAULT '',
  sPGRefNo VARCHAR(50) NOT NULL DEFAULT '',
  sBSERemarks VARCHAR(255) NOT NULL DEFAULT '',
  nMandateChannel INT NOT NULL DEFAULT 0,
  sMandateId VARCHAR(26) NOT NULL DEFAULT '',
  sUniqueRefNo VARCHAR(30) NOT NULL DEFAULT '',
  sTransPollingRefNo VARCHAR(50) NULL
);

DELIMITER //

CREATE OR REPLACE PROCEDURE stp_MFGetExchangeDetails(p_ExchangeCode INT, p_BSEUCCMode VARCHAR(3))
BEGIN
  SELECT sUserId, sMemberId, sPassword, sServiceURL, nUserKeepAliveTime, sQueuePath
    FROM tbl_MFExchangeGateway WHERE nExchangeCode = p_ExchangeCode AND sBSEUCCMode = p_BSEUCCMode;
  SELECT sSessionId FROM tbl_MFSession;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetExchangeMandateDetails(p_ExchangeCode INT)
BEGIN
  SELECT i.sUserId, i.sMemberId, i.sPassword, d.sUserId AS sMFDUserId, d.sMemberId AS sMFDMemberId,
         d.sPassword AS sMFDPassword, i.nUserKeepAliveTime
    FROM tbl_MFExchangeGateway i JOIN tbl_MFExchangeGateway d ON d.nExchangeCode = i.nExchangeCode AND d.sBSEUCCMode = 'MFD'
   WHERE i.nExchangeCode = p_ExchangeCode AND i.sBSEUCCMode = 'MFI';
END //

CREATE OR REPLACE PROCEDURE stp_MFUpdateGatewayStatus(p_ExchangeCode INT, p_Status INT, p_BSEUCCMode VARCHAR(3))
BEGIN
  UPDATE tbl_MFExchangeGateway SET nGatewayStatus = p_Status, dtStatusTime = NOW()
   WHERE nExchangeCode = p_ExchangeCode AND sBSEUCCMode = p_BSEUCCMode;
END //

-- 1 while a gateway of the exchange runs; no row when the exchange has none.
CREATE OR REPLACE PROCEDURE stp_MFGetGatewayStatus(p_ExchangeCode INT)
BEGIN
  DECLARE nStatus INT;
  SET nStatus = (SELECT MAX(nGatewayStatus) FROM tbl_MFExchangeGateway WHERE nExchangeCode = p_ExchangeCode);
  SELECT nStatus FROM DUAL WHERE nStatus IS NOT NULL;
END //

-- 10000 logged on (the session replaces the user's earlier one at the same manager), 10001 wrong
-- user or password, 10002 user not active, 10003 user logged on at another manager.
CREATE OR REPLACE PROCEDURE stp_MFAuthenticateUser(p_UserId VARCHAR(16), p_Password VARCHAR(200), p_ManagerIP VARCHAR(33), p_SessionId VARCHAR(51))
BEGIN
  DECLARE nResult INT;
  DECLARE nStatus INT;
  SET nStatus = (SELECT u.nStatus FROM tbl_MFServiceUser u WHERE u.sUserId = p_UserId AND u.sPassword = p_Password);
  IF nStatus IS NULL THEN
    SET nResult = 10001;
  ELSEIF nStatus <> 1 THEN
    SET nResult = 10002;
  ELSEIF EXISTS (SELECT 1 FROM tbl_MFSession WHERE sLoginUserId = p_UserId AND sManagerIP <> p_ManagerIP) THEN
    SET nResult = 10003;
  ELSE
    DELETE FROM tbl_MFSession WHERE sLoginUserId = p_UserId;
    INSERT INTO tbl_MFSession (sSessionId, sLoginUserId, sManagerIP, dtLoginTime) VALUES (p_SessionId, p_UserId, p_ManagerIP, NOW());
    SET nResult = 10000;
  END IF;
  SELECT nResult;
END //

-- Ends the sessions named in <SessionDetails><WASession><sSession>id</sSession></WASession>...;
-- returns them (user, manager, session) first.
CREATE OR REPLACE PROCEDURE stp_MFdeleteSession(p_SessionXML TEXT)
BEGIN
  DECLARE sIds TEXT DEFAULT REPLACE(TRIM(ExtractValue(IFNULL(p_SessionXML, ''), '//sSession')), ' ', ',');
  SELECT sLoginUserId, sManagerIP, sSessionId FROM tbl_MFSession WHERE FIND_IN_SET(sSessionId, sIds);
  DELETE FROM tbl_MFSession WHERE FIND_IN_SET(sSessionId, sIds);
END //

-- A mandate by its number, or those of a client (type, status, group) when the number is blank or 0
-- (GetMandateReport). The remaining filters (dates, bank, admin view, product) are not applied. The
-- REST API's status is 0 (all), 1 (approved by the bank) or 2 (active: registered on StarMF).
CREATE OR REPLACE PROCEDURE stp_MFGetMandateDetails(p_Id VARCHAR(20), p_MandateType VARCHAR(1), p_FromDate VARCHAR(30), p_ToDate VARCHAR(30),
  p_BankName VARCHAR(50), p_ClientId VARCHAR(50), p_GroupId VARCHAR(50), p_MandateStatus VARCHAR(20), p_SelGroupId VARCHAR(50),
  p_AdminUser VARCHAR(5), p_ProductName VARCHAR(50))
BEGIN
  SELECT nId, sClientID, sLoginGroupId, nAmount, sPGRefNo, sStatus, sBSEStatus, sBSERemarks, nMandateChannel, sIFSCCode, sMICRCode,
         sAccountNo, dtStartDate, dtEndDate, sMandateId, sBSEUCC, sMandateType, sAccountType, nBSEUCCMode, sBankId
    FROM tbl_MFMandateDetails
   WHERE (IFNULL(p_Id, '') IN ('', '0') OR nId = p_Id)
     AND (IFNULL(p_MandateType, '') = '' OR sMandateType = p_MandateType)
     AND (IFNULL(p_ClientId, '') IN ('', '0') OR sClientID = p_ClientId)
     AND (IFNULL(p_GroupId, '') IN ('', '0') OR sLoginGroupId = p_GroupId)
     AND (IFNULL(p_MandateStatus, '') IN ('', '0') OR sStatus = p_MandateStatus OR (p_MandateStatus = '1' AND sBSEStatus = 'APPROVED')
       OR (p_MandateStatus = '2' AND sStatus = 'ACCEPTED'))
   ORDER BY nId;
END //

CREATE OR REPLACE PROCEDURE stp_MFUpdateMandateChannel(p_Id INT, p_Status VARCHAR(20), p_Channel INT, p_UniqueRefNo VARCHAR(30))
BEGIN
  UPDATE tbl_MFMandateDetails SET sStatus = p_Status, nMandateChannel = p_Channel, sUniqueRefNo = p_UniqueRefNo WHERE nId = p_Id;
END //

-- A registration (mode 1) accepted by StarMF keeps its mandate id and becomes ACCEPTED, a refused
-- one REJECTED; a status query (mode 2) keeps the status StarMF gives (p_RespStatus).
CREATE OR REPLACE PROCEDURE stp_MFUpdateMandateResponse(p_Id INT, p_Mode VARCHAR(2), p_MandateId VARCHAR(26), p_UniqueRefNo VARCHAR(30),
  p_Remarks VARCHAR(1000), p_IsSuccess TINYINT, p_TransPollingRefNo VARCHAR(50), p_RespStatus VARCHAR(50))
BEGIN
  UPDATE tbl_MFMandateDetails
     SET sMandateId = IF(p_IsSuccess AND IFNULL(p_MandateId, '') <> '', p_MandateId, sMandateId),
         sStatus = IF(p_Mode = '1', IF(p_IsSuccess, 'ACCEPTED', 'REJECTED'), sStatus),
         sBSEStatus = IF(p_IsSuccess AND IFNULL(p_RespStatus, '') <> '', p_RespStatus, sBSEStatus),
         sBSERemarks = LEFT(IFNULL(p_Remarks, ''), 255), sUniqueRefNo = p_UniqueRefNo,
         sTransPollingRefNo = IFNULL(p_TransPollingRefNo, sTransPollingRefNo)
   WHERE nId = p_Id;
END //

-- Mandates registered on StarMF whose bank answer is not final yet.
CREATE OR REPLACE PROCEDURE stp_MFGetParkedMandate()
BEGIN
  SELECT nId FROM tbl_MFMandateDetails
   WHERE sStatus = 'ACCEPTED' AND sMandateId <> '' AND sBSEStatus NOT IN ('APPROVED', 'REJECTED') ORDER BY nId;
END //

DELIMITER ;
