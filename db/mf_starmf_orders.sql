-- BSE StarMF online, part B: mandates saved from the back office or the REST API (MFManager.SubmitMandate)
-- and how their answer is polled; orders placed on StarMF by the gateways (BSEGateway, the BSEOrder
-- classes), parked after the cutoff, and their order and payment status polls. Loads after
-- db/mf_orders.sql and db/mf_starmf.sql, whose tables it extends.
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

DELIMITER ;
