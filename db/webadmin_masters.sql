-- Client types, brokers and their user mappings, parent groups and their mappings, and the checks
-- before a master record is inactivated or deleted (ClientTypeMaster, BrokerMaster, BrokerMapping,
-- ParentGroupMaster, ParentGroupMapping, BranchMaster, DPMaster and their CSV imports).
CREATE TABLE IF NOT EXISTS tbl_ClientTypeMaster (
  sClientTypeId VARCHAR(20) NOT NULL PRIMARY KEY,
  sClientTypeName VARCHAR(100) NOT NULL,
  sBSECode VARCHAR(20) NOT NULL,
  sNSECode VARCHAR(20) NOT NULL,
  sEnteredBy VARCHAR(50) NOT NULL,
  sStatus VARCHAR(10) NOT NULL DEFAULT 'A'
);

-- nDeleteFlag 0 is an active broker.
CREATE TABLE IF NOT EXISTS tbl_BrokerMaster (
  sBrokerCode VARCHAR(20) NOT NULL PRIMARY KEY,
  sBrokerName VARCHAR(100) NOT NULL,
  nDeleteFlag INT NOT NULL DEFAULT 0,
  sEnteredBy VARCHAR(50) NOT NULL
);

-- A user's broker and sub-broker; a sub-broker is a user mapped to the broker.
CREATE TABLE IF NOT EXISTS tbl_BrokerMapping (
  sUserId VARCHAR(50) NOT NULL PRIMARY KEY,
  sBrokerCode VARCHAR(20) NOT NULL,
  sSubBrokerCode VARCHAR(50) NOT NULL DEFAULT '',
  sEnteredBy VARCHAR(50) NOT NULL
);

-- nStatus 1 is an active group.
CREATE TABLE IF NOT EXISTS tbl_ParentGroupMaster (
  sGroupId VARCHAR(20) NOT NULL PRIMARY KEY,
  sGroupName VARCHAR(100) NOT NULL,
  sGroupDesc VARCHAR(200) NOT NULL,
  nStatus INT NOT NULL,
  sEnteredBy VARCHAR(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS tbl_ParentGroupMapping (
  sUserId VARCHAR(50) NOT NULL PRIMARY KEY,
  sGroupId VARCHAR(20) NOT NULL,
  sEnteredBy VARCHAR(50) NOT NULL
);

DELIMITER //

CREATE OR REPLACE PROCEDURE stp_GetClientTypeList(p_View VARCHAR(10), p_ClientTypeId VARCHAR(20), p_ClientTypeName VARCHAR(100))
BEGIN
  SELECT sClientTypeId, sClientTypeName, sBSECode, sNSECode, sEnteredBy, sStatus FROM tbl_ClientTypeMaster
  WHERE (p_ClientTypeId = '' OR sClientTypeId = p_ClientTypeId) AND sClientTypeName LIKE CONCAT(p_ClientTypeName, '%')
  ORDER BY sClientTypeId;
END //

CREATE OR REPLACE PROCEDURE stp_InsertNewClientTypeDetails(p_ClientTypeId VARCHAR(20), p_ClientTypeName VARCHAR(100), p_BSECode VARCHAR(20), p_NSECode VARCHAR(20),
  p_EnteredBy VARCHAR(50), p_Flag VARCHAR(10), p_Status VARCHAR(10))
BEGIN
  INSERT INTO tbl_ClientTypeMaster VALUES (p_ClientTypeId, p_ClientTypeName, p_BSECode, p_NSECode, p_EnteredBy, p_Status)
  ON DUPLICATE KEY UPDATE sClientTypeName = p_ClientTypeName, sBSECode = p_BSECode, sNSECode = p_NSECode, sEnteredBy = p_EnteredBy, sStatus = p_Status;
END //

-- The import's add: 2 when added, 1 when the client type stands already.
CREATE OR REPLACE PROCEDURE stp_InsertClientTypeDetails(p_ClientTypeId VARCHAR(20), p_ClientTypeName VARCHAR(100), p_BSECode VARCHAR(20), p_NSECode VARCHAR(20),
  p_EnteredBy VARCHAR(50), p_Flag INT)
BEGIN
  IF EXISTS (SELECT 1 FROM tbl_ClientTypeMaster WHERE sClientTypeId = p_ClientTypeId) THEN
    SELECT 1;
  ELSE
    INSERT INTO tbl_ClientTypeMaster (sClientTypeId, sClientTypeName, sBSECode, sNSECode, sEnteredBy) VALUES (p_ClientTypeId, p_ClientTypeName, p_BSECode, p_NSECode, p_EnteredBy);
    SELECT 2;
  END IF;
END //

CREATE OR REPLACE PROCEDURE stp_VerifyClientType(p_ClientTypeId VARCHAR(20))
BEGIN
  SELECT sClientTypeId, sClientTypeName, sBSECode, sNSECode, sStatus FROM tbl_ClientTypeMaster WHERE sClientTypeId = p_ClientTypeId AND sStatus = 'A';
END //

-- Inactivates the client type unless a user's IPO mapping uses it: p_Return 0 when inactivated, 1 when in use.
CREATE OR REPLACE PROCEDURE stp_CheckClientTypeRecordExists(p_Code VARCHAR(50), p_Type INT, p_Code2 VARCHAR(50), p_Action INT, p_EnteredBy VARCHAR(50),
  OUT p_Return INT, OUT p_OutPutMsg VARCHAR(200), p_Flag INT)
BEGIN
  IF EXISTS (SELECT 1 FROM tbl_IPOMapping WHERE sClientType = p_Code) THEN
    SET p_Return = 1, p_OutPutMsg = CONCAT('Client type ', p_Code, ' is in use');
  ELSE
    UPDATE tbl_ClientTypeMaster SET sStatus = 'I', sEnteredBy = p_EnteredBy WHERE sClientTypeId = p_Code;
    SET p_Return = 0, p_OutPutMsg = '';
  END IF;
END //

-- Inactivates a branch (p_Type 1) or a DP account (p_Type 4, by its beneficiary id) unless a user uses
-- it: p_Return 0 when inactivated, 1 when in use.
CREATE OR REPLACE PROCEDURE stp_CheckAndInactive(p_Code VARCHAR(50), p_Type INT, p_Code2 VARCHAR(50), p_Action INT, p_EnteredBy VARCHAR(50),
  OUT p_Return INT, OUT p_OutPutMsg VARCHAR(200), p_Flag INT)
BEGIN
  IF (p_Type = 1 AND EXISTS (SELECT 1 FROM tbl_IPOMapping WHERE sBranchId = p_Code))
     OR (p_Type = 4 AND EXISTS (SELECT 1 FROM tbl_DPMapping WHERE sClientBeneficiaryId = p_Code)) THEN
    SET p_Return = 1, p_OutPutMsg = CONCAT(p_Code, ' is in use');
  ELSE
    IF p_Type = 1 THEN UPDATE tbl_BranchMaster SET sStatus = 'I', sEnteredBy = p_EnteredBy WHERE sBranchId = p_Code; END IF;
    IF p_Type = 4 THEN UPDATE tbl_DPMaster SET sStatus = '0', sEnteredBy = p_EnteredBy WHERE sClientBeneficiaryId = p_Code; END IF;
    SET p_Return = 0, p_OutPutMsg = '';
  END IF;
END //

-- Whether a branch (p_Type 1) or a broker (p_Type 2) is used by a user: p_Return 1 when used, else 0.
CREATE OR REPLACE PROCEDURE stp_CheckRecord(p_Code VARCHAR(50), p_Type INT, OUT p_Return INT)
BEGIN
  SET p_Return = IF((p_Type = 1 AND EXISTS (SELECT 1 FROM tbl_IPOMapping WHERE sBranchId = p_Code))
    OR (p_Type = 2 AND EXISTS (SELECT 1 FROM tbl_BrokerMapping WHERE sBrokerCode = p_Code)), 1, 0);
END //

CREATE OR REPLACE PROCEDURE stp_GetBrokerListDetails()
BEGIN
  SELECT sBrokerCode, sBrokerName, nDeleteFlag, sEnteredBy FROM tbl_BrokerMaster ORDER BY sBrokerCode;
END //

CREATE OR REPLACE PROCEDURE stp_GetBrokerDetails(p_BrokerCode VARCHAR(20))
BEGIN
  SELECT sBrokerCode, sBrokerName, nDeleteFlag, sEnteredBy FROM tbl_BrokerMaster WHERE sBrokerCode = p_BrokerCode;
END //

CREATE OR REPLACE PROCEDURE stp_GetActiveBrokerList()
BEGIN
  SELECT sBrokerCode, sBrokerName FROM tbl_BrokerMaster WHERE nDeleteFlag = 0 ORDER BY sBrokerCode;
END //

-- p_Mode 1 adds, 0 updates: -1 when an added code stands already, -2 when another broker has the name, else 1.
CREATE OR REPLACE PROCEDURE stp_InsertUpdateBrokerDetails(p_BrokerCode VARCHAR(20), p_BrokerName VARCHAR(100), p_Status INT, p_UserId VARCHAR(50), p_Mode INT)
BEGIN
  IF p_Mode = 1 AND EXISTS (SELECT 1 FROM tbl_BrokerMaster WHERE sBrokerCode = p_BrokerCode) THEN
    SELECT -1;
  ELSEIF EXISTS (SELECT 1 FROM tbl_BrokerMaster WHERE sBrokerName = p_BrokerName AND sBrokerCode <> p_BrokerCode) THEN
    SELECT -2;
  ELSE
    INSERT INTO tbl_BrokerMaster VALUES (p_BrokerCode, p_BrokerName, p_Status, p_UserId)
    ON DUPLICATE KEY UPDATE sBrokerName = p_BrokerName, nDeleteFlag = p_Status, sEnteredBy = p_UserId;
    SELECT 1;
  END IF;
END //

CREATE OR REPLACE PROCEDURE stp_GetUserMappedBroker(p_UserId VARCHAR(50))
BEGIN
  SELECT sBrokerCode, sUserId, sSubBrokerCode FROM tbl_BrokerMapping WHERE sUserId = p_UserId;
END //

CREATE OR REPLACE PROCEDURE stp_GetBrokerMappedUser(p_BrokerCode VARCHAR(20))
BEGIN
  SELECT sUserId, sBrokerCode, sSubBrokerCode FROM tbl_BrokerMapping WHERE sBrokerCode = p_BrokerCode ORDER BY sUserId;
END //

CREATE OR REPLACE PROCEDURE stp_InsertUpdateBrokerMapping(p_BrokerCode VARCHAR(20), p_UserId VARCHAR(50), p_EnteredBy VARCHAR(50), p_Flag INT)
BEGIN
  INSERT INTO tbl_BrokerMapping (sUserId, sBrokerCode, sEnteredBy) VALUES (p_UserId, p_BrokerCode, p_EnteredBy)
  ON DUPLICATE KEY UPDATE sBrokerCode = p_BrokerCode, sEnteredBy = p_EnteredBy;
END //

CREATE OR REPLACE PROCEDURE stp_DeleteBrokerMapping(p_UserId VARCHAR(50))
BEGIN
  DELETE FROM tbl_BrokerMapping WHERE sUserId = p_UserId;
END //

-- The upload's mapping: 1 no such user, 2 no such broker, 3 no such sub-broker, 33 the sub-broker
-- is not mapped to the broker; else mapped and 0.
CREATE OR REPLACE PROCEDURE stp_InsertUserMappingUploadDetails(p_UserId VARCHAR(50), p_BrokerCode VARCHAR(20), p_SubBrokerCode VARCHAR(50), p_EnteredBy VARCHAR(50))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tbl_WAUserMaster WHERE sUserId = p_UserId) THEN
    SELECT 1;
  ELSEIF NOT EXISTS (SELECT 1 FROM tbl_BrokerMaster WHERE sBrokerCode = p_BrokerCode) THEN
    SELECT 2;
  ELSEIF p_SubBrokerCode <> '' AND NOT EXISTS (SELECT 1 FROM tbl_WAUserMaster WHERE sUserId = p_SubBrokerCode) THEN
    SELECT 3;
  ELSEIF p_SubBrokerCode <> '' AND NOT EXISTS (SELECT 1 FROM tbl_BrokerMapping WHERE sUserId = p_SubBrokerCode AND sBrokerCode = p_BrokerCode) THEN
    SELECT 33;
  ELSE
    INSERT INTO tbl_BrokerMapping VALUES (p_UserId, p_BrokerCode, p_SubBrokerCode, p_EnteredBy)
    ON DUPLICATE KEY UPDATE sBrokerCode = p_BrokerCode, sSubBrokerCode = p_SubBrokerCode, sEnteredBy = p_EnteredBy;
    SELECT 0;
  END IF;
END //

-- The users' brokers (table 0) and the users' admins (table 1).
CREATE OR REPLACE PROCEDURE stp_GetUserMappingList()
BEGIN
  SELECT sUserId, sBrokerCode, sSubBrokerCode, sEnteredBy FROM tbl_BrokerMapping ORDER BY sUserId;
  SELECT sUserId, sMappedUserId, sEnteredBy FROM tbl_WAUserMapping ORDER BY sUserId, sMappedUserId;
END //

CREATE OR REPLACE PROCEDURE stp_GetParentGroups(p_GroupIdLike VARCHAR(50))
BEGIN
  SELECT sGroupId, sGroupName, sGroupDesc, nStatus FROM tbl_ParentGroupMaster WHERE sGroupId LIKE p_GroupIdLike ORDER BY sGroupId;
END //

CREATE OR REPLACE PROCEDURE stp_GetParentGroupDetails(p_GroupId VARCHAR(20))
BEGIN
  SELECT sGroupId, sGroupName, sGroupDesc, nStatus FROM tbl_ParentGroupMaster WHERE sGroupId = p_GroupId;
END //

CREATE OR REPLACE PROCEDURE stp_UpdateParentGroupMaster(p_GroupId VARCHAR(20), p_GroupName VARCHAR(100), p_GroupDesc VARCHAR(200), p_Status INT, p_UserId VARCHAR(50), p_Flag INT)
BEGIN
  INSERT INTO tbl_ParentGroupMaster VALUES (p_GroupId, p_GroupName, p_GroupDesc, p_Status, p_UserId)
  ON DUPLICATE KEY UPDATE sGroupName = p_GroupName, sGroupDesc = p_GroupDesc, nStatus = p_Status, sEnteredBy = p_UserId;
END //

CREATE OR REPLACE PROCEDURE stp_GetActiveParentGroupList()
BEGIN
  SELECT sGroupId, sGroupName FROM tbl_ParentGroupMaster WHERE nStatus = 1 ORDER BY sGroupId;
END //

CREATE OR REPLACE PROCEDURE stp_GetParentGrpMappingDetails(p_UserId VARCHAR(50))
BEGIN
  SELECT sGroupId, sUserId FROM tbl_ParentGroupMapping WHERE sUserId = p_UserId;
END //

CREATE OR REPLACE PROCEDURE stp_UpdateParentGroupMapping(p_UserId VARCHAR(50), p_GroupId VARCHAR(20), p_EnteredBy VARCHAR(50), p_Flag INT)
BEGIN
  INSERT INTO tbl_ParentGroupMapping VALUES (p_UserId, p_GroupId, p_EnteredBy) ON DUPLICATE KEY UPDATE sGroupId = p_GroupId, sEnteredBy = p_EnteredBy;
END //

CREATE OR REPLACE PROCEDURE stp_DeleteParentGroupMapping(p_UserId VARCHAR(50))
BEGIN
  DELETE FROM tbl_ParentGroupMapping WHERE sUserId = p_UserId;
END //

CREATE OR REPLACE PROCEDURE stp_GetParentGroupUsers(p_GroupId VARCHAR(20))
BEGIN
  SELECT sUserId, sGroupId FROM tbl_ParentGroupMapping WHERE sGroupId = p_GroupId ORDER BY sUserId;
END //

-- The import's mapping: 1 no such user, 2 no such group, 6 the user is inactive; else mapped and 0.
CREATE OR REPLACE PROCEDURE stp_ImportParentGroupMapping(p_UserId VARCHAR(50), p_GroupId VARCHAR(20), p_EnteredBy VARCHAR(50), p_Flag INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM tbl_WAUserMaster WHERE sUserId = p_UserId) THEN
    SELECT 1;
  ELSEIF NOT EXISTS (SELECT 1 FROM tbl_ParentGroupMaster WHERE sGroupId = p_GroupId) THEN
    SELECT 2;
  ELSEIF NOT EXISTS (SELECT 1 FROM tbl_WAUserMaster WHERE sUserId = p_UserId AND nStatus = 1) THEN
    SELECT 6;
  ELSE
    INSERT INTO tbl_ParentGroupMapping VALUES (p_UserId, p_GroupId, p_EnteredBy) ON DUPLICATE KEY UPDATE sGroupId = p_GroupId, sEnteredBy = p_EnteredBy;
    SELECT 0;
  END IF;
END //

DELIMITER ;
