-- MF masters: error codes, plans, options, sub-options, RTAs, AMCs with their exchange mappings
-- and banks, payouts, AMC-broker and AMC-group mappings, with the procedures that OrderStatusMaster,
-- PlanMaster, OptionMaster, SubOptionMaster, RTAMaster, AMCMaster, PayoutMaster and AMCBrokerDetails
-- call. nDeleteFlag holds a master's status as the imports give it: 1 active, 0 inactive (2 for a
-- plan not shown in the RTA); the procedures return it as Status. Exchange mappings come in as the
-- code's mapping XML (<Root><Item Code="1|2|3" MappedCode=".." [SettlementType=".."]/>...): code 1
-- is the master's own code, 2 NSE, 3 BSE; one row per exchange with a code. A NULL argument, as
-- the stand-in binds for values a call leaves off, counts as not given.
CREATE TABLE IF NOT EXISTS tbl_MFErrorCodeMaster (
  sErrorCode VARCHAR(20) NOT NULL PRIMARY KEY,
  sErrorDescription VARCHAR(255) NOT NULL,
  nDeleteFlag INT NOT NULL DEFAULT 1
);

CREATE TABLE IF NOT EXISTS tbl_MFPlanMaster (
  sPlanCode VARCHAR(15) NOT NULL PRIMARY KEY,
  sPlanName VARCHAR(50) NOT NULL,
  nDeleteFlag INT NOT NULL DEFAULT 1,
  sMappPlanCode VARCHAR(15) NOT NULL DEFAULT '',
  nColorCodeId INT NULL
);

CREATE TABLE IF NOT EXISTS tbl_MFPlanExchangeMapping (
  sPlanCode VARCHAR(15) NOT NULL,
  nExchangeCode INT NOT NULL,
  sMappingCode VARCHAR(20) NOT NULL,
  sSettlementType VARCHAR(2) NOT NULL DEFAULT '',
  PRIMARY KEY (sPlanCode, nExchangeCode)
);

CREATE TABLE IF NOT EXISTS tbl_MFOptionMaster (
  sOptionCode VARCHAR(15) NOT NULL PRIMARY KEY,
  sOptionName VARCHAR(50) NOT NULL,
  nDeleteFlag INT NOT NULL DEFAULT 1
);

CREATE TABLE IF NOT EXISTS tbl_MFOptionExchangeMapping (
  sOptionCode VARCHAR(15) NOT NULL,
  nExchangeCode INT NOT NULL,
  sMappingCode VARCHAR(30) NOT NULL,
  PRIMARY KEY (sOptionCode, nExchangeCode)
);

CREATE TABLE IF NOT EXISTS tbl_MFSubOptionMaster (
  sSubOptionCode VARCHAR(15) NOT NULL PRIMARY KEY,
  sSubOptionName VARCHAR(50) NOT NULL,
  nDeleteFlag INT NOT NULL DEFAULT 1
);

CREATE TABLE IF NOT EXISTS tbl_MFRTAMaster (
  sRTACode VARCHAR(15) NOT NULL PRIMARY KEY,
  sRTAName VARCHAR(100) NOT NULL,
  nDeleteFlag INT NOT NULL DEFAULT 1,
  sAddress1 VARCHAR(40), sAddress2 VARCHAR(40), sAddress3 VARCHAR(40),
  sCity VARCHAR(35), sState VARCHAR(35), sPin VARCHAR(15),
  sPhone VARCHAR(35), sFaxRes VARCHAR(35), sFaxOffice VARCHAR(35),
  sEmail VARCHAR(50), sWebSite VARCHAR(50)
);

CREATE TABLE IF NOT EXISTS tbl_MFAMCMaster (
  sAMCCode VARCHAR(15) NOT NULL PRIMARY KEY,
  sAMCAMCCode VARCHAR(3) NOT NULL DEFAULT '',
  sAMCName VARCHAR(100) NOT NULL,
  nDeleteFlag INT NOT NULL DEFAULT 1,
  sRTACode VARCHAR(15) NOT NULL,
  sAddress1 VARCHAR(60), sAddress2 VARCHAR(60), sAddress3 VARCHAR(60),
  sCity VARCHAR(35), sState VARCHAR(35), sPin VARCHAR(15),
  sPhone VARCHAR(35), sFaxRes VARCHAR(35), sFaxOffice VARCHAR(35),
  sEmail VARCHAR(50), sWebSite VARCHAR(50),
  sTrusteeName VARCHAR(100), sChairman VARCHAR(100), sSponsorName VARCHAR(100),
  sMandateFolioNo CHAR(1) NOT NULL DEFAULT 'N',
  sTransferFlag TINYINT(1) NOT NULL DEFAULT 0,
  sNRIFlag TINYINT(1) NOT NULL DEFAULT 0,
  dtActivationStartDate DATETIME NULL,
  dtActivationEndDate DATETIME NULL,
  sAMCDateFormat VARCHAR(8),
  nDisplayInRTA INT NOT NULL DEFAULT 0,
  nBSEXSIP INT NOT NULL DEFAULT 0,
  nBSEISIP INT NOT NULL DEFAULT 0,
  nBSESIP INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS tbl_MFAMCExchangeMapping (
  sAMCCode VARCHAR(15) NOT NULL,
  nExchangeCode INT NOT NULL,
  sMappingCode VARCHAR(50) NOT NULL,
  PRIMARY KEY (sAMCCode, nExchangeCode)
);

CREATE TABLE IF NOT EXISTS tbl_MFAMCBankDetails (
  sAMCCode VARCHAR(15) NOT NULL,
  sBankName VARCHAR(100) NOT NULL,
  sAccountType VARCHAR(40) NOT NULL,
  sAccountNo VARCHAR(50) NOT NULL,
  sIFSCCode VARCHAR(11) NOT NULL DEFAULT '',
  sBranchName VARCHAR(40) NOT NULL DEFAULT '',
  PRIMARY KEY (sAMCCode, sAccountNo)
);

CREATE TABLE IF NOT EXISTS tbl_MFPayoutMaster (
  sAMCCode VARCHAR(15) NOT NULL,
  sPayMech VARCHAR(7) NOT NULL,
  sPayMechDesc VARCHAR(100) NOT NULL,
  sBankId VARCHAR(20) NOT NULL DEFAULT '',
  sDefault CHAR(1) NOT NULL,
  sPayMechBankId VARCHAR(15) NOT NULL DEFAULT '',
  PRIMARY KEY (sAMCCode, sPayMech, sBankId)
);

-- sGroupId is '' where groups are not in use (GenericMethods: XPLAZA_ACTIVE_STATUS not ON).
CREATE TABLE IF NOT EXISTS tbl_MFAMCBrokerMapping (
  sAMCCode VARCHAR(15) NOT NULL,
  sGroupId VARCHAR(10) NOT NULL DEFAULT '',
  sBrokerCode VARCHAR(20) NOT NULL,
  sUserCode VARCHAR(10) NOT NULL,
  sRemittanceCode VARCHAR(2) NOT NULL DEFAULT '',
  PRIMARY KEY (sAMCCode, sGroupId)
);

CREATE TABLE IF NOT EXISTS tbl_MFAMCGroupMapping (
  sGroupId VARCHAR(10) NOT NULL,
  sAMCCode VARCHAR(15) NOT NULL,
  PRIMARY KEY (sGroupId, sAMCCode)
);

DELIMITER //

-- An attribute of the mapping XML's item for exchange p_Code ('' when absent).
CREATE OR REPLACE FUNCTION fn_MFMappingXml(p_Xml TEXT, p_Code INT, p_Attribute VARCHAR(20)) RETURNS VARCHAR(100) DETERMINISTIC
  RETURN ExtractValue(p_Xml, CONCAT('/*/*[@Code="', p_Code, '"]/@', p_Attribute)) //

-- Shared lookups, by the type in the first value: 1 the active AMCs whose folios can be transferred in
-- (MastersAction.TRANSFER_IN_AMC, AMC.GetTransferInAMCList), 2 the AMC p_Value1's active schemes open
-- to transfer in (SchemeMaster.GetTransferInSchemeList), 3 the plans that can serve as a mapping plan
-- (PlanMaster.GetMappPlanCode).
CREATE OR REPLACE PROCEDURE stp_MFGetMastersDetails(p_Type INT, p_Value1 VARCHAR(100), p_Value2 VARCHAR(100),
  p_Value3 VARCHAR(100), p_Value4 VARCHAR(100), p_Value5 VARCHAR(100))
BEGIN
  IF p_Type = 1 THEN
    SELECT sAMCCode, sAMCName FROM tbl_MFAMCMaster WHERE sTransferFlag = 1 AND nDeleteFlag = 1 ORDER BY sAMCName;
  ELSEIF p_Type = 2 THEN
    SELECT nSchemeCode, sAMCSchemeCode, sSchemeName, sOptionCode FROM tbl_MFSchemeMaster
      WHERE sAMCCode = p_Value1 AND bTransferIn AND nDeleteFlag = 1 ORDER BY sSchemeName;
  ELSEIF p_Type = 3 THEN
    SELECT sPlanCode, sPlanName FROM tbl_MFPlanMaster WHERE sMappPlanCode = '' ORDER BY sPlanCode;
  END IF;
END //

-- Error codes (OrderStatusMaster)
CREATE OR REPLACE PROCEDURE stp_MFGetErrorCodeMaster(p_ErrorCode VARCHAR(20))
BEGIN
  SELECT sErrorCode AS `Error Code`, sErrorDescription AS `Error Description`, nDeleteFlag AS Status
    FROM tbl_MFErrorCodeMaster WHERE IFNULL(p_ErrorCode, '') = '' OR sErrorCode = p_ErrorCode ORDER BY sErrorCode;
END //

-- A: -1 code exists, -2 description exists; E: -3 description stands on another code; 0 done.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateErrorCode(p_ErrorCode VARCHAR(20), p_ErrorDescription VARCHAR(255), p_DeleteFlag INT, p_Mode CHAR(1))
BEGIN
  IF p_Mode = 'A' THEN
    IF EXISTS (SELECT 1 FROM tbl_MFErrorCodeMaster WHERE sErrorCode = p_ErrorCode) THEN SELECT -1;
    ELSEIF EXISTS (SELECT 1 FROM tbl_MFErrorCodeMaster WHERE sErrorDescription = p_ErrorDescription) THEN SELECT -2;
    ELSE
      INSERT INTO tbl_MFErrorCodeMaster VALUES (p_ErrorCode, p_ErrorDescription, p_DeleteFlag);
      SELECT 0;
    END IF;
  ELSEIF p_Mode = 'E' THEN
    IF EXISTS (SELECT 1 FROM tbl_MFErrorCodeMaster WHERE sErrorDescription = p_ErrorDescription AND sErrorCode <> p_ErrorCode) THEN SELECT -3;
    ELSE
      UPDATE tbl_MFErrorCodeMaster SET sErrorDescription = p_ErrorDescription, nDeleteFlag = p_DeleteFlag WHERE sErrorCode = p_ErrorCode;
      SELECT 0;
    END IF;
  END IF;
END //

-- Plans (PlanMaster). The exchange rows come only when one plan code is asked for.
CREATE OR REPLACE PROCEDURE stp_MFGetPlanMasterDetails(p_PlanCode VARCHAR(15), p_PlanNameLike VARCHAR(50), p_ColorCodeId INT)
BEGIN
  SELECT p.sPlanCode, p.sPlanName, p.sMappPlanCode, p.nDeleteFlag AS Status,
         CASE WHEN p.nDeleteFlag = 2 THEN 'No' ELSE 'Yes' END AS sDisplayInRTA, p.nColorCodeId,
         m.nExchangeCode, m.sMappingCode, m.sSettlementType
    FROM tbl_MFPlanMaster p
    LEFT JOIN tbl_MFPlanExchangeMapping m ON m.sPlanCode = p.sPlanCode AND IFNULL(p_PlanCode, '') <> ''
   WHERE (IFNULL(p_PlanCode, '') = '' OR p.sPlanCode = p_PlanCode)
     AND (IFNULL(p_PlanNameLike, '') = '' OR p.sPlanName LIKE CONCAT(p_PlanNameLike, '%'))
     AND (IFNULL(p_ColorCodeId, 0) = 0 OR p.nColorCodeId = p_ColorCodeId)
   ORDER BY p.sPlanCode, m.nExchangeCode;
END //

CREATE OR REPLACE PROCEDURE stp_MFSavePlanMapping(p_PlanCode VARCHAR(15), p_Xml TEXT)
BEGIN
  DELETE FROM tbl_MFPlanExchangeMapping WHERE sPlanCode = p_PlanCode;
  INSERT INTO tbl_MFPlanExchangeMapping
    SELECT p_PlanCode, e.n, fn_MFMappingXml(p_Xml, e.n, 'MappedCode'), fn_MFMappingXml(p_Xml, e.n, 'SettlementType')
      FROM (SELECT 1 AS n UNION SELECT 2 UNION SELECT 3) e WHERE fn_MFMappingXml(p_Xml, e.n, 'MappedCode') <> '';
END //

-- 1 when another plan has the mapping's BSE plan code with the same settlement type.
CREATE OR REPLACE FUNCTION fn_MFBsePlanTaken(p_PlanCode VARCHAR(15), p_Xml TEXT) RETURNS INT READS SQL DATA
  RETURN EXISTS (SELECT 1 FROM tbl_MFPlanExchangeMapping WHERE nExchangeCode = 3 AND sPlanCode <> p_PlanCode
                   AND sMappingCode = fn_MFMappingXml(p_Xml, 3, 'MappedCode') AND sSettlementType = fn_MFMappingXml(p_Xml, 3, 'SettlementType')
                   AND fn_MFMappingXml(p_Xml, 3, 'MappedCode') <> '') //

-- A: -1 plan exists; A and E: -2 the BSE plan code and settlement type stand on another plan; 0 done.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdatePlanMaster(p_PlanCode VARCHAR(15), p_Xml TEXT, p_PlanName VARCHAR(50),
  p_DeleteFlag INT, p_Mode CHAR(1), p_MappPlanCode VARCHAR(15), p_ColorCodeId INT)
BEGIN
  IF p_Mode = 'A' AND EXISTS (SELECT 1 FROM tbl_MFPlanMaster WHERE sPlanCode = p_PlanCode) THEN SELECT -1;
  ELSEIF fn_MFBsePlanTaken(p_PlanCode, p_Xml) THEN SELECT -2;
  ELSE
    INSERT INTO tbl_MFPlanMaster VALUES (p_PlanCode, p_PlanName, p_DeleteFlag, IFNULL(p_MappPlanCode, ''), p_ColorCodeId)
      ON DUPLICATE KEY UPDATE sPlanName = p_PlanName, nDeleteFlag = p_DeleteFlag, sMappPlanCode = IFNULL(p_MappPlanCode, ''), nColorCodeId = p_ColorCodeId;
    CALL stp_MFSavePlanMapping(p_PlanCode, p_Xml);
    SELECT 0;
  END IF;
END //

-- -1 plan exists, -2 the mapping plan is itself mapped to another plan, -3 BSE code and settlement taken; 0 added.
CREATE OR REPLACE PROCEDURE stp_MFImportPlanMaster(p_PlanCode VARCHAR(15), p_Xml TEXT, p_PlanName VARCHAR(50),
  p_Status INT, p_MappPlanCode VARCHAR(15), p_ColorCodeId INT)
BEGIN
  IF EXISTS (SELECT 1 FROM tbl_MFPlanMaster WHERE sPlanCode = p_PlanCode) THEN SELECT -1;
  ELSEIF EXISTS (SELECT 1 FROM tbl_MFPlanMaster WHERE sPlanCode = p_MappPlanCode AND sMappPlanCode <> '') THEN SELECT -2;
  ELSEIF fn_MFBsePlanTaken(p_PlanCode, p_Xml) THEN SELECT -3;
  ELSE
    INSERT INTO tbl_MFPlanMaster VALUES (p_PlanCode, p_PlanName, p_Status, IFNULL(p_MappPlanCode, ''), p_ColorCodeId);
    CALL stp_MFSavePlanMapping(p_PlanCode, p_Xml);
    SELECT 0;
  END IF;
END //

-- Options (OptionMaster)
CREATE OR REPLACE PROCEDURE stp_MFGetOptionDetails(p_OptionCode VARCHAR(15), p_OptionNameLike VARCHAR(50))
BEGIN
  SELECT o.sOptionCode, o.sOptionName, o.nDeleteFlag AS Status, m.nExchangeCode, m.sMappingCode
    FROM tbl_MFOptionMaster o
    LEFT JOIN tbl_MFOptionExchangeMapping m ON m.sOptionCode = o.sOptionCode AND IFNULL(p_OptionCode, '') <> ''
   WHERE (IFNULL(p_OptionCode, '') = '' OR o.sOptionCode = p_OptionCode)
     AND (IFNULL(p_OptionNameLike, '') = '' OR o.sOptionName LIKE CONCAT(p_OptionNameLike, '%'))
   ORDER BY o.sOptionCode, m.nExchangeCode;
END //

CREATE OR REPLACE PROCEDURE stp_MFSaveOptionMaster(p_OptionCode VARCHAR(15), p_Xml TEXT, p_OptionName VARCHAR(50), p_DeleteFlag INT)
BEGIN
  INSERT INTO tbl_MFOptionMaster VALUES (p_OptionCode, p_OptionName, p_DeleteFlag)
    ON DUPLICATE KEY UPDATE sOptionName = p_OptionName, nDeleteFlag = p_DeleteFlag;
  DELETE FROM tbl_MFOptionExchangeMapping WHERE sOptionCode = p_OptionCode;
  INSERT INTO tbl_MFOptionExchangeMapping
    SELECT p_OptionCode, e.n, fn_MFMappingXml(p_Xml, e.n, 'MappedCode')
      FROM (SELECT 1 AS n UNION SELECT 2 UNION SELECT 3) e WHERE fn_MFMappingXml(p_Xml, e.n, 'MappedCode') <> '';
END //

-- A: -1 option exists; 0 done.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateOptionMaster(p_OptionCode VARCHAR(15), p_Xml TEXT, p_OptionName VARCHAR(50), p_DeleteFlag INT, p_Mode CHAR(1))
BEGIN
  IF p_Mode = 'A' AND EXISTS (SELECT 1 FROM tbl_MFOptionMaster WHERE sOptionCode = p_OptionCode) THEN SELECT -1;
  ELSE
    CALL stp_MFSaveOptionMaster(p_OptionCode, p_Xml, p_OptionName, p_DeleteFlag);
    SELECT 0;
  END IF;
END //

-- Adds the option or updates the one that stands; 0 done.
CREATE OR REPLACE PROCEDURE stp_MFImportOptionMaster(p_OptionCode VARCHAR(15), p_Xml TEXT, p_OptionName VARCHAR(50), p_Status INT)
BEGIN
  CALL stp_MFSaveOptionMaster(p_OptionCode, p_Xml, p_OptionName, p_Status);
  SELECT 0;
END //

-- Sub-options (SubOptionMaster)
CREATE OR REPLACE PROCEDURE stp_MFGetSubOptionDetails(p_SubOptionCode VARCHAR(15), p_SubOptionNameLike VARCHAR(50))
BEGIN
  SELECT sSubOptionCode, sSubOptionName, nDeleteFlag AS Status FROM tbl_MFSubOptionMaster
   WHERE (IFNULL(p_SubOptionCode, '') = '' OR sSubOptionCode = p_SubOptionCode)
     AND (IFNULL(p_SubOptionNameLike, '') = '' OR sSubOptionName LIKE CONCAT(p_SubOptionNameLike, '%'))
   ORDER BY sSubOptionCode;
END //

-- A: -1 sub-option exists; 0 done.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateSubOption(p_SubOptionCode VARCHAR(15), p_SubOptionName VARCHAR(50), p_DeleteFlag INT, p_Mode CHAR(1))
BEGIN
  IF p_Mode = 'A' AND EXISTS (SELECT 1 FROM tbl_MFSubOptionMaster WHERE sSubOptionCode = p_SubOptionCode) THEN SELECT -1;
  ELSE
    INSERT INTO tbl_MFSubOptionMaster VALUES (p_SubOptionCode, p_SubOptionName, p_DeleteFlag)
      ON DUPLICATE KEY UPDATE sSubOptionName = p_SubOptionName, nDeleteFlag = p_DeleteFlag;
    SELECT 0;
  END IF;
END //

CREATE OR REPLACE PROCEDURE stp_MFImportSubOptionMaster(p_SubOptionCode VARCHAR(15), p_SubOptionName VARCHAR(50), p_Status INT)
BEGIN
  INSERT INTO tbl_MFSubOptionMaster VALUES (p_SubOptionCode, p_SubOptionName, p_Status)
    ON DUPLICATE KEY UPDATE sSubOptionName = p_SubOptionName, nDeleteFlag = p_Status;
  SELECT 0;
END //

-- RTAs (RTAMaster)
CREATE OR REPLACE PROCEDURE stp_MFGetRTADetails()
BEGIN
  SELECT sRTACode, sRTAName FROM tbl_MFRTAMaster ORDER BY sRTACode;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetRTAMasterDetails(p_RTACode VARCHAR(15), p_RTANameLike VARCHAR(100))
BEGIN
  SELECT sRTACode, sRTAName, nDeleteFlag AS Status, sAddress1, sAddress2, sAddress3, sCity, sState, sPin,
         sPhone, sFaxRes, sFaxOffice, sEmail, sWebSite
    FROM tbl_MFRTAMaster
   WHERE (IFNULL(p_RTACode, '') = '' OR sRTACode = p_RTACode)
     AND (IFNULL(p_RTANameLike, '') = '' OR sRTAName LIKE CONCAT(p_RTANameLike, '%'))
   ORDER BY sRTACode;
END //

CREATE OR REPLACE PROCEDURE stp_MFSaveRTA(p_RTACode VARCHAR(15), p_RTAName VARCHAR(100), p_DeleteFlag INT,
  p_Address1 VARCHAR(40), p_Address2 VARCHAR(40), p_Address3 VARCHAR(40), p_City VARCHAR(35), p_State VARCHAR(35), p_Pin VARCHAR(15),
  p_Phone VARCHAR(35), p_FaxRes VARCHAR(35), p_FaxOffice VARCHAR(35), p_Email VARCHAR(50), p_WebSite VARCHAR(50))
BEGIN
  INSERT INTO tbl_MFRTAMaster VALUES (p_RTACode, p_RTAName, p_DeleteFlag, p_Address1, p_Address2, p_Address3, p_City, p_State, p_Pin,
                                      p_Phone, p_FaxRes, p_FaxOffice, p_Email, p_WebSite)
    ON DUPLICATE KEY UPDATE sRTAName = p_RTAName, nDeleteFlag = p_DeleteFlag, sAddress1 = p_Address1, sAddress2 = p_Address2,
      sAddress3 = p_Address3, sCity = p_City, sState = p_State, sPin = p_Pin, sPhone = p_Phone, sFaxRes = p_FaxRes,
      sFaxOffice = p_FaxOffice, sEmail = p_Email, sWebSite = p_WebSite;
END //

-- A: -1 RTA exists; E: -1 no such RTA; 0 done.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateRTADetails(p_RTACode VARCHAR(15), p_RTAName VARCHAR(100), p_DeleteFlag INT,
  p_Address1 VARCHAR(40), p_Address2 VARCHAR(40), p_Address3 VARCHAR(40), p_City VARCHAR(35), p_State VARCHAR(35), p_Pin VARCHAR(15),
  p_Phone VARCHAR(35), p_FaxRes VARCHAR(35), p_FaxOffice VARCHAR(35), p_Email VARCHAR(50), p_WebSite VARCHAR(50), p_Mode CHAR(1))
BEGIN
  IF (p_Mode = 'A') = EXISTS (SELECT 1 FROM tbl_MFRTAMaster WHERE sRTACode = p_RTACode) THEN SELECT -1;
  ELSE
    CALL stp_MFSaveRTA(p_RTACode, p_RTAName, p_DeleteFlag, p_Address1, p_Address2, p_Address3, p_City, p_State, p_Pin,
                       p_Phone, p_FaxRes, p_FaxOffice, p_Email, p_WebSite);
    SELECT 0;
  END IF;
END //

-- Adds the RTA or updates the one that stands; 0 done.
CREATE OR REPLACE PROCEDURE stp_MFImportRTAMaster(p_RTACode VARCHAR(15), p_RTAName VARCHAR(100), p_Status INT,
  p_Address1 VARCHAR(40), p_Address2 VARCHAR(40), p_Address3 VARCHAR(40), p_City VARCHAR(35), p_State VARCHAR(35), p_Pin VARCHAR(15),
  p_Phone VARCHAR(35), p_FaxRes VARCHAR(35), p_FaxOffice VARCHAR(35), p_Email VARCHAR(50), p_WebSite VARCHAR(50))
BEGIN
  CALL stp_MFSaveRTA(p_RTACode, p_RTAName, p_Status, p_Address1, p_Address2, p_Address3, p_City, p_State, p_Pin,
                     p_Phone, p_FaxRes, p_FaxOffice, p_Email, p_WebSite);
  SELECT 0;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetRTACount(p_RTACode VARCHAR(15))
BEGIN
  SELECT COUNT(*) FROM tbl_MFRTAMaster WHERE sRTACode = p_RTACode;
END //

-- AMCs (AMCMaster). Called with two values (no RTA filter) and with three. The exchange rows
-- come only when one AMC code is asked for.
CREATE OR REPLACE PROCEDURE stp_MFGetAMCMaster(p_AMCCode VARCHAR(15), p_AMCNameLike VARCHAR(100), p_RTACode VARCHAR(15))
BEGIN
  SELECT a.sAMCCode, a.sAMCName, a.sAMCAMCCode, a.sRTACode, r.sRTAName, a.nDeleteFlag AS Status, a.nDeleteFlag AS nStatus,
         a.sAddress1, a.sAddress2, a.sAddress3, a.sCity, a.sState, a.sPin, a.sPhone, a.sFaxRes, a.sFaxOffice, a.sEmail, a.sWebSite,
         a.sTrusteeName, a.sChairman, a.sSponsorName, a.sMandateFolioNo, a.sTransferFlag, a.sNRIFlag,
         a.dtActivationStartDate, a.dtActivationEndDate, a.sAMCDateFormat, a.nDisplayInRTA, a.nBSEXSIP, a.nBSEISIP, a.nBSESIP,
         m.nExchangeCode, m.sMappingCode
    FROM tbl_MFAMCMaster a
    LEFT JOIN tbl_MFRTAMaster r ON r.sRTACode = a.sRTACode
    LEFT JOIN tbl_MFAMCExchangeMapping m ON m.sAMCCode = a.sAMCCode AND IFNULL(p_AMCCode, '') <> ''
   WHERE (IFNULL(p_AMCCode, '') = '' OR a.sAMCCode = p_AMCCode)
     AND (IFNULL(p_AMCNameLike, '') = '' OR a.sAMCName LIKE CONCAT(p_AMCNameLike, '%'))
     AND (IFNULL(p_RTACode, '') = '' OR a.sRTACode = p_RTACode)
   ORDER BY a.sAMCCode, m.nExchangeCode;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetAMCCount(p_AMCCode VARCHAR(15))
BEGIN
  SELECT COUNT(*) FROM tbl_MFAMCMaster WHERE sAMCCode = p_AMCCode;
END //

CREATE OR REPLACE PROCEDURE stp_MFSaveAMC(p_AMCCode VARCHAR(15), p_Xml TEXT, p_ExtAMCCode VARCHAR(3), p_AMCName VARCHAR(100),
  p_DeleteFlag INT, p_RTACode VARCHAR(15), p_Address1 VARCHAR(60), p_Address2 VARCHAR(60), p_Address3 VARCHAR(60),
  p_City VARCHAR(35), p_State VARCHAR(35), p_Pin VARCHAR(15), p_Phone VARCHAR(35), p_FaxRes VARCHAR(35), p_FaxOffice VARCHAR(35),
  p_Email VARCHAR(50), p_WebSite VARCHAR(50), p_TrusteeName VARCHAR(100), p_Chairman VARCHAR(100), p_SponsorName VARCHAR(100),
  p_MandateFolioNo CHAR(1), p_TransferFlag INT, p_NRIFlag INT, p_StartDate DATETIME, p_EndDate DATETIME, p_AMCDateFormat VARCHAR(8),
  p_DisplayInRTA INT, p_BSEXSIP INT, p_BSEISIP INT, p_BSESIP INT)
BEGIN
  INSERT INTO tbl_MFAMCMaster VALUES (p_AMCCode, p_ExtAMCCode, p_AMCName, p_DeleteFlag, p_RTACode, p_Address1, p_Address2, p_Address3,
      p_City, p_State, p_Pin, p_Phone, p_FaxRes, p_FaxOffice, p_Email, p_WebSite, p_TrusteeName, p_Chairman, p_SponsorName,
      p_MandateFolioNo, p_TransferFlag, p_NRIFlag, p_StartDate, p_EndDate, p_AMCDateFormat, p_DisplayInRTA, p_BSEXSIP, p_BSEISIP, p_BSESIP)
    ON DUPLICATE KEY UPDATE sAMCAMCCode = p_ExtAMCCode, sAMCName = p_AMCName, nDeleteFlag = p_DeleteFlag, sRTACode = p_RTACode,
      sAddress1 = p_Address1, sAddress2 = p_Address2, sAddress3 = p_Address3, sCity = p_City, sState = p_State, sPin = p_Pin,
      sPhone = p_Phone, sFaxRes = p_FaxRes, sFaxOffice = p_FaxOffice, sEmail = p_Email, sWebSite = p_WebSite,
      sTrusteeName = p_TrusteeName, sChairman = p_Chairman, sSponsorName = p_SponsorName, sMandateFolioNo = p_MandateFolioNo,
      sTransferFlag = p_TransferFlag, sNRIFlag = p_NRIFlag, dtActivationStartDate = p_StartDate, dtActivationEndDate = p_EndDate,
      sAMCDateFormat = p_AMCDateFormat, nDisplayInRTA = p_DisplayInRTA, nBSEXSIP = p_BSEXSIP, nBSEISIP = p_BSEISIP, nBSESIP = p_BSESIP;
  DELETE FROM tbl_MFAMCExchangeMapping WHERE sAMCCode = p_AMCCode;
  INSERT INTO tbl_MFAMCExchangeMapping
    SELECT p_AMCCode, e.n, fn_MFMappingXml(p_Xml, e.n, 'MappedCode')
      FROM (SELECT 1 AS n UNION SELECT 2 UNION SELECT 3) e WHERE fn_MFMappingXml(p_Xml, e.n, 'MappedCode') <> '';
END //

-- A: -1 AMC exists; A and E: -2 the name stands on another AMC, -3 no such RTA; E: -1 no such AMC; 0 done.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateAMCDetails(p_AMCCode VARCHAR(15), p_Xml TEXT, p_ExtAMCCode VARCHAR(3), p_AMCName VARCHAR(100),
  p_DeleteFlag INT, p_RTACode VARCHAR(15), p_Address1 VARCHAR(60), p_Address2 VARCHAR(60), p_Address3 VARCHAR(60),
  p_City VARCHAR(35), p_State VARCHAR(35), p_Pin VARCHAR(15), p_Phone VARCHAR(35), p_FaxRes VARCHAR(35), p_FaxOffice VARCHAR(35),
  p_Email VARCHAR(50), p_WebSite VARCHAR(50), p_TrusteeName VARCHAR(100), p_Chairman VARCHAR(100), p_SponsorName VARCHAR(100),
  p_Mode CHAR(1), p_MandateFolioNo CHAR(1), p_TransferFlag INT, p_NRIFlag INT, p_StartDate DATETIME, p_EndDate DATETIME,
  p_AMCDateFormat VARCHAR(8), p_DisplayInRTA INT, p_BSEXSIP INT, p_BSEISIP INT, p_BSESIP INT)
BEGIN
  IF (p_Mode = 'A') = EXISTS (SELECT 1 FROM tbl_MFAMCMaster WHERE sAMCCode = p_AMCCode) THEN SELECT -1;
  ELSEIF EXISTS (SELECT 1 FROM tbl_MFAMCMaster WHERE sAMCName = p_AMCName AND sAMCCode <> p_AMCCode) THEN SELECT -2;
  ELSEIF NOT EXISTS (SELECT 1 FROM tbl_MFRTAMaster WHERE sRTACode = p_RTACode) THEN SELECT -3;
  ELSE
    CALL stp_MFSaveAMC(p_AMCCode, p_Xml, p_ExtAMCCode, p_AMCName, p_DeleteFlag, p_RTACode, p_Address1, p_Address2, p_Address3,
      p_City, p_State, p_Pin, p_Phone, p_FaxRes, p_FaxOffice, p_Email, p_WebSite, p_TrusteeName, p_Chairman, p_SponsorName,
      p_MandateFolioNo, p_TransferFlag, p_NRIFlag, p_StartDate, p_EndDate, p_AMCDateFormat, p_DisplayInRTA, p_BSEXSIP, p_BSEISIP, p_BSESIP);
    SELECT 0;
  END IF;
END //

-- Adds the AMC or updates the one that stands. -1 no such RTA, -2 the name or -3 the RTA's AMC
-- code stands on another AMC; 0 done.
CREATE OR REPLACE PROCEDURE stp_MFImportAMCMaster(p_AMCCode VARCHAR(15), p_ExtAMCCode VARCHAR(3), p_AMCName VARCHAR(100), p_Status INT,
  p_RTACode VARCHAR(15), p_Address1 VARCHAR(60), p_Address2 VARCHAR(60), p_Address3 VARCHAR(60),
  p_City VARCHAR(35), p_State VARCHAR(35), p_Pin VARCHAR(15), p_Phone VARCHAR(35), p_FaxRes VARCHAR(35), p_FaxOffice VARCHAR(35),
  p_Email VARCHAR(50), p_WebSite VARCHAR(50), p_TrusteeName VARCHAR(100), p_Chairman VARCHAR(100), p_SponsorName VARCHAR(100),
  p_MandateFolioNo CHAR(1), p_TransferFlag INT, p_NRIFlag INT, p_StartDate DATETIME, p_EndDate DATETIME, p_AMCDateFormat VARCHAR(8),
  p_Xml TEXT, p_DisplayInRTA INT, p_BSEXSIP INT, p_BSEISIP INT, p_BSESIP INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tbl_MFRTAMaster WHERE sRTACode = p_RTACode) THEN SELECT -1;
  ELSEIF EXISTS (SELECT 1 FROM tbl_MFAMCMaster WHERE sAMCName = p_AMCName AND sAMCCode <> p_AMCCode) THEN SELECT -2;
  ELSEIF EXISTS (SELECT 1 FROM tbl_MFAMCMaster WHERE sAMCAMCCode = p_ExtAMCCode AND sAMCCode <> p_AMCCode) THEN SELECT -3;
  ELSE
    CALL stp_MFSaveAMC(p_AMCCode, p_Xml, p_ExtAMCCode, p_AMCName, p_Status, p_RTACode, p_Address1, p_Address2, p_Address3,
      p_City, p_State, p_Pin, p_Phone, p_FaxRes, p_FaxOffice, p_Email, p_WebSite, p_TrusteeName, p_Chairman, p_SponsorName,
      p_MandateFolioNo, p_TransferFlag, p_NRIFlag, p_StartDate, p_EndDate, p_AMCDateFormat, p_DisplayInRTA, p_BSEXSIP, p_BSEISIP, p_BSESIP);
    SELECT 0;
  END IF;
END //

-- AMC banks: adds the account or updates the one that stands; -1 no such AMC, 0 done.
CREATE OR REPLACE PROCEDURE stp_MFUpdateAMCBankDetails(p_AMCCode VARCHAR(15), p_BankName VARCHAR(100), p_AccountType VARCHAR(40),
  p_AccountNo VARCHAR(50), p_IFSCCode VARCHAR(11), p_BranchName VARCHAR(40))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tbl_MFAMCMaster WHERE sAMCCode = p_AMCCode) THEN SELECT -1;
  ELSE
    INSERT INTO tbl_MFAMCBankDetails VALUES (p_AMCCode, p_BankName, p_AccountType, p_AccountNo, p_IFSCCode, p_BranchName)
      ON DUPLICATE KEY UPDATE sBankName = p_BankName, sAccountType = p_AccountType, sIFSCCode = p_IFSCCode, sBranchName = p_BranchName;
    SELECT 0;
  END IF;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetAMCBankDetails(p_AMCCode VARCHAR(15))
BEGIN
  SELECT sAMCCode, sBankName, sAccountType, sAccountNo, sIFSCCode, sBranchName FROM tbl_MFAMCBankDetails
   WHERE IFNULL(p_AMCCode, '') = '' OR sAMCCode = p_AMCCode ORDER BY sAMCCode, sAccountNo;
END //

-- Payouts (PayoutMaster)
CREATE OR REPLACE PROCEDURE stp_MFGetPayoutMaster(p_AMCNameLike VARCHAR(100))
BEGIN
  SELECT p.sAMCCode, a.sAMCName, p.sPayMech, p.sPayMechDesc, p.sBankId, p.sDefault, p.sPayMechBankId
    FROM tbl_MFPayoutMaster p LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = p.sAMCCode
   WHERE IFNULL(p_AMCNameLike, '') = '' OR a.sAMCName LIKE CONCAT(p_AMCNameLike, '%')
   ORDER BY p.sAMCCode, p.sPayMech, p.sBankId;
END //

-- -1 the AMC's pay mechanism for that bank stands; 0 added.
CREATE OR REPLACE PROCEDURE stp_MFImportPayoutMaster(p_AMCCode VARCHAR(15), p_PayMech VARCHAR(7), p_PayMechDesc VARCHAR(100),
  p_BankId VARCHAR(20), p_Default CHAR(1), p_PayMechBankId VARCHAR(15))
BEGIN
  IF EXISTS (SELECT 1 FROM tbl_MFPayoutMaster WHERE sAMCCode = p_AMCCode AND sPayMech = p_PayMech AND sBankId = p_BankId) THEN SELECT -1;
  ELSE
    INSERT INTO tbl_MFPayoutMaster VALUES (p_AMCCode, p_PayMech, p_PayMechDesc, p_BankId, p_Default, p_PayMechBankId);
    SELECT 0;
  END IF;
END //

-- AMC-broker mappings (AMCBrokerDetails): the mappings, then the AMC's NRI flag when the AMC stands.
CREATE OR REPLACE PROCEDURE stp_MFGetAMCBrokerMapping(p_AMCCode VARCHAR(15), p_AMCNameLike VARCHAR(100), p_GroupId VARCHAR(10))
BEGIN
  SELECT b.sAMCCode AS `AMC Code`, a.sAMCName AS `AMC Name`, b.sBrokerCode AS `Broker code`, b.sUserCode AS `User Code`,
         b.sRemittanceCode AS `Remittance Code`, b.sGroupId AS `Group Id`
    FROM tbl_MFAMCBrokerMapping b LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = b.sAMCCode
   WHERE (IFNULL(p_AMCCode, '') = '' OR b.sAMCCode = p_AMCCode)
     AND (IFNULL(p_AMCNameLike, '') = '' OR a.sAMCName LIKE CONCAT(p_AMCNameLike, '%'))
     AND (IFNULL(p_GroupId, '') = '' OR b.sGroupId = p_GroupId)
   ORDER BY b.sAMCCode, b.sGroupId;
  SELECT sNRIFlag, sAMCCode FROM tbl_MFAMCMaster WHERE sAMCCode = p_AMCCode;
END //

-- A: -1 the AMC has a mapping in that group; 0 done.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateAMCBrokerMapping(p_AMCCode VARCHAR(15), p_BrokerCode VARCHAR(20), p_UserCode VARCHAR(10),
  p_RemittanceCode VARCHAR(2), p_Mode CHAR(1), p_GroupId VARCHAR(10))
BEGIN
  IF p_Mode = 'A' AND EXISTS (SELECT 1 FROM tbl_MFAMCBrokerMapping WHERE sAMCCode = p_AMCCode AND sGroupId = IFNULL(p_GroupId, '')) THEN SELECT -1;
  ELSE
    INSERT INTO tbl_MFAMCBrokerMapping VALUES (p_AMCCode, IFNULL(p_GroupId, ''), p_BrokerCode, p_UserCode, IFNULL(p_RemittanceCode, ''))
      ON DUPLICATE KEY UPDATE sBrokerCode = p_BrokerCode, sUserCode = p_UserCode, sRemittanceCode = IFNULL(p_RemittanceCode, '');
    SELECT 0;
  END IF;
END //

-- -1 the AMC has a mapping in that group; 0 added.
CREATE OR REPLACE PROCEDURE stp_MFImportAMCBrokerDetails(p_AMCCode VARCHAR(15), p_BrokerCode VARCHAR(20), p_UserCode VARCHAR(10),
  p_RemittanceCode VARCHAR(2), p_GroupId VARCHAR(10))
BEGIN
  IF EXISTS (SELECT 1 FROM tbl_MFAMCBrokerMapping WHERE sAMCCode = p_AMCCode AND sGroupId = IFNULL(p_GroupId, '')) THEN SELECT -1;
  ELSE
    INSERT INTO tbl_MFAMCBrokerMapping VALUES (p_AMCCode, IFNULL(p_GroupId, ''), p_BrokerCode, p_UserCode, IFNULL(p_RemittanceCode, ''));
    SELECT 0;
  END IF;
END //

-- A group's AMCs become those of the comma-separated list.
CREATE OR REPLACE PROCEDURE stp_MFSaveAMCGrpMapping(p_GroupId VARCHAR(10), p_AMCList TEXT)
BEGIN
  DECLARE v_Rest TEXT DEFAULT CONCAT(IFNULL(p_AMCList, ''), ',');
  DELETE FROM tbl_MFAMCGroupMapping WHERE sGroupId = p_GroupId;
  WHILE v_Rest <> '' DO
    INSERT IGNORE INTO tbl_MFAMCGroupMapping
      SELECT p_GroupId, TRIM(SUBSTRING_INDEX(v_Rest, ',', 1)) FROM DUAL WHERE TRIM(SUBSTRING_INDEX(v_Rest, ',', 1)) <> '';
    SET v_Rest = SUBSTRING(v_Rest, LOCATE(',', v_Rest) + 1);
  END WHILE;
END //

DELIMITER ;
