-- Web-admin users: the user table and what clsUserList, UserMaintance, WebAdminACLDetails and the
-- user-mapping upload call. cUserType is 'Y' for a retail user and 'A' for an admin (the letters
-- stp_GetAllMappedUsers and stp_CheckUserIsActive are given); nStatus 1 is active.
CREATE TABLE IF NOT EXISTS tbl_WAUserMaster (
  nUserUniqueId INT NOT NULL AUTO_INCREMENT UNIQUE,
  sUserId VARCHAR(50) NOT NULL PRIMARY KEY,
  sGroupId VARCHAR(50) NOT NULL DEFAULT '',
  sApplicantId VARCHAR(20) NOT NULL DEFAULT '',
  sPassword VARCHAR(200) NOT NULL DEFAULT '',
  nSecretQuestionCode INT NOT NULL DEFAULT 0,
  sSecretAnswer VARCHAR(200) NOT NULL DEFAULT '',
  cUserType CHAR(1) NOT NULL DEFAULT 'Y',
  nCategoryId INT NOT NULL DEFAULT 0,
  nStatus INT NOT NULL DEFAULT 1,
  sEmailId VARCHAR(100) NOT NULL DEFAULT '',
  sFirstName VARCHAR(100) NOT NULL DEFAULT '',
  sLastName VARCHAR(100) NOT NULL DEFAULT '',
  sFHName VARCHAR(100) NOT NULL DEFAULT '',
  sPANNo VARCHAR(10) NOT NULL DEFAULT '',
  sDOB VARCHAR(20) NOT NULL DEFAULT '',
  sOccupation VARCHAR(50) NOT NULL DEFAULT '',
  sSubBrokerCode VARCHAR(20) NOT NULL DEFAULT '',
  sAddress1 VARCHAR(100) NOT NULL DEFAULT '',
  sAddress2 VARCHAR(100) NOT NULL DEFAULT '',
  sAddress3 VARCHAR(100) NOT NULL DEFAULT '',
  sCity VARCHAR(50) NOT NULL DEFAULT '',
  sPIN VARCHAR(10) NOT NULL DEFAULT '',
  sTelephoneNo VARCHAR(20) NOT NULL DEFAULT '',
  sMobileNo VARCHAR(20) NOT NULL DEFAULT '',
  sFaxNo VARCHAR(20) NOT NULL DEFAULT '',
  sACLDetails VARCHAR(100) NOT NULL DEFAULT '',
  sEnteredBy VARCHAR(50) NOT NULL DEFAULT ''
);

-- A user mapped to an admin.
CREATE TABLE IF NOT EXISTS tbl_WAUserMapping (
  sUserId VARCHAR(50) NOT NULL,
  sMappedUserId VARCHAR(50) NOT NULL,
  sEnteredBy VARCHAR(50) NOT NULL DEFAULT '',
  PRIMARY KEY (sUserId, sMappedUserId)
);

CREATE TABLE IF NOT EXISTS tbl_IPOMapping (
  sUserId VARCHAR(50) NOT NULL PRIMARY KEY,
  sBranchId VARCHAR(20) NOT NULL,
  sClientType VARCHAR(20) NOT NULL,
  sApplicationCategory VARCHAR(20) NOT NULL,
  sEnteredBy VARCHAR(50) NOT NULL
);

CREATE TABLE IF NOT EXISTS tbl_WAContactDetails (
  sApplicantId VARCHAR(20) NOT NULL,
  nAddressType INT NOT NULL,
  sAddress1 VARCHAR(100), sAddress2 VARCHAR(100), sAddress3 VARCHAR(100),
  sCountry VARCHAR(50), sState VARCHAR(50), sCity VARCHAR(50), sPIN VARCHAR(10),
  sPhoneNo VARCHAR(20), sPhoneNoOff VARCHAR(20), sMobileNo VARCHAR(20), sFaxNo VARCHAR(20), sFaxNoOff VARCHAR(20),
  sEmailId VARCHAR(100), sUserId VARCHAR(50) NOT NULL, sEnteredBy VARCHAR(50),
  PRIMARY KEY (sApplicantId, nAddressType)
);

CREATE TABLE IF NOT EXISTS tbl_WAUserBankDetails (
  sApplicantId VARCHAR(20) NOT NULL,
  sAccountNo VARCHAR(30) NOT NULL,
  sCustomerId VARCHAR(30), sBankBranchId VARCHAR(20), sBranchCity VARCHAR(50),
  sBankId VARCHAR(20) NOT NULL,
  sBranchName VARCHAR(100), sAccountType VARCHAR(20), sProduct VARCHAR(20), cDefaultBank CHAR(1), sEnteredBy VARCHAR(50),
  PRIMARY KEY (sApplicantId, sBankId, sAccountNo)
);

CREATE TABLE IF NOT EXISTS tbl_WAUserProducts (
  sUserId VARCHAR(50) NOT NULL,
  sGroupId VARCHAR(50) NOT NULL DEFAULT '',
  nProductCode INT NOT NULL,
  nStatus INT NOT NULL DEFAULT 1,
  PRIMARY KEY (sUserId, nProductCode)
);

CREATE TABLE IF NOT EXISTS tbl_WASecretQuestions (
  nQuestionCode INT NOT NULL PRIMARY KEY,
  sQuestion VARCHAR(200) NOT NULL
);
INSERT IGNORE INTO tbl_WASecretQuestions VALUES (1, 'What is the name of your first school?'), (2, 'In which city were you born?'), (3, 'What is your favourite book?');

-- The default password given to new users, DES-encrypted as Utils.Encryption writes it.
CREATE TABLE IF NOT EXISTS tbl_WADefaultPassword (
  sPassword VARCHAR(200) NOT NULL
);

DELIMITER //

CREATE OR REPLACE PROCEDURE stp_GetUserList(p_View VARCHAR(10), p_FName VARCHAR(100), p_LName VARCHAR(100), p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_EnteredBy VARCHAR(50))
BEGIN
  SELECT u.sUserId, u.sGroupId, u.sApplicantId, u.sFirstName, u.sLastName, u.cUserType, u.nCategoryId, u.nStatus, u.sEmailId, u.sEnteredBy
  FROM tbl_WAUserMaster u
  WHERE u.sFirstName LIKE CONCAT(p_FName, '%') AND u.sLastName LIKE CONCAT(p_LName, '%')
    AND u.sUserId LIKE CONCAT(p_UserId, '%') AND u.sGroupId LIKE CONCAT(p_GroupId, '%')
    AND (p_EnteredBy = '' OR u.sEnteredBy = p_EnteredBy
         OR EXISTS (SELECT 1 FROM tbl_WAUserMapping m WHERE m.sUserId = u.sUserId AND m.sMappedUserId = p_EnteredBy))
  ORDER BY u.sUserId;
END //

CREATE OR REPLACE PROCEDURE stp_GetUserDetails(p_UserId VARCHAR(50), p_GroupId VARCHAR(50))
BEGIN
  SELECT * FROM tbl_WAUserMaster WHERE sUserId = p_UserId AND (IFNULL(p_GroupId, '') = '' OR sGroupId = p_GroupId);
END //

CREATE OR REPLACE PROCEDURE stp_GetUserDetailsforResetPwd(p_UserId VARCHAR(50))
BEGIN
  SELECT sUserId, sGroupId, sFirstName, sLastName, sEmailId, nStatus FROM tbl_WAUserMaster WHERE sUserId = p_UserId;
END //

CREATE OR REPLACE PROCEDURE stp_GetIPOMapping(p_UserId VARCHAR(50))
BEGIN
  SELECT sUserId, sBranchId, sClientType, sApplicationCategory, sEnteredBy FROM tbl_IPOMapping WHERE sUserId = p_UserId;
END //

CREATE OR REPLACE PROCEDURE stp_InsertIPODetailsMapping(p_UserId VARCHAR(50), p_BranchId VARCHAR(20), p_ClientType VARCHAR(20), p_ApplicationCategory VARCHAR(20), p_EnteredBy VARCHAR(50))
BEGIN
  INSERT INTO tbl_IPOMapping VALUES (p_UserId, p_BranchId, p_ClientType, p_ApplicationCategory, p_EnteredBy)
  ON DUPLICATE KEY UPDATE sBranchId = p_BranchId, sClientType = p_ClientType, sApplicationCategory = p_ApplicationCategory, sEnteredBy = p_EnteredBy;
END //

-- The two '' the caller sends (after the last name and after the occupation) hold slots it leaves blank.
CREATE OR REPLACE PROCEDURE stp_ModifyPersonalDetails(p_UserId VARCHAR(50), p_ApplicantId VARCHAR(20), p_FName VARCHAR(100), p_LName VARCHAR(100), p_Blank1 VARCHAR(100),
  p_PANNo VARCHAR(10), p_DOB VARCHAR(20), p_Occupation VARCHAR(50), p_Blank2 VARCHAR(100), p_CategoryId INT, p_SubBrokerCode VARCHAR(20), p_FHName VARCHAR(100), p_EnteredBy VARCHAR(50))
BEGIN
  UPDATE tbl_WAUserMaster SET sApplicantId = p_ApplicantId, sFirstName = p_FName, sLastName = p_LName, sPANNo = p_PANNo, sDOB = p_DOB,
    sOccupation = p_Occupation, nCategoryId = p_CategoryId, sSubBrokerCode = p_SubBrokerCode, sFHName = p_FHName
  WHERE sUserId = p_UserId;
END //

CREATE OR REPLACE PROCEDURE stp_UpdateOdinUserDetails(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_FName VARCHAR(100), p_DOB VARCHAR(20), p_PANNo VARCHAR(10), p_Occupation VARCHAR(50),
  p_Address1 VARCHAR(100), p_Address2 VARCHAR(100), p_City VARCHAR(50), p_PIN VARCHAR(10), p_TelephoneNo VARCHAR(20), p_MobileNo VARCHAR(20), p_FaxNo VARCHAR(20),
  p_EmailId VARCHAR(100), p_ODINCategory INT, p_ModifyFlag CHAR(1))
BEGIN
  INSERT INTO tbl_WAUserMaster (sUserId, sGroupId, sFirstName, sDOB, sPANNo, sOccupation, sAddress1, sAddress2, sCity, sPIN, sTelephoneNo, sMobileNo, sFaxNo, sEmailId, nCategoryId)
  VALUES (p_UserId, p_GroupId, p_FName, p_DOB, p_PANNo, p_Occupation, p_Address1, p_Address2, p_City, p_PIN, p_TelephoneNo, p_MobileNo, p_FaxNo, p_EmailId, p_ODINCategory)
  ON DUPLICATE KEY UPDATE sGroupId = p_GroupId, sFirstName = p_FName, sDOB = p_DOB, sPANNo = p_PANNo, sOccupation = p_Occupation, sAddress1 = p_Address1,
    sAddress2 = p_Address2, sCity = p_City, sPIN = p_PIN, sTelephoneNo = p_TelephoneNo, sMobileNo = p_MobileNo, sFaxNo = p_FaxNo, sEmailId = p_EmailId, nCategoryId = p_ODINCategory;
END //

CREATE OR REPLACE PROCEDURE stp_UpdateOdinConnectUserDetails(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_Name VARCHAR(100), p_Address1 VARCHAR(100), p_Address2 VARCHAR(100),
  p_Address3 VARCHAR(100), p_City VARCHAR(50), p_PIN VARCHAR(10), p_TelephoneNo VARCHAR(20), p_FaxNo VARCHAR(20), p_MobileNo VARCHAR(20), p_EmailId VARCHAR(100), p_ModifyFlag CHAR(1))
BEGIN
  INSERT INTO tbl_WAUserMaster (sUserId, sGroupId, sFirstName, sAddress1, sAddress2, sAddress3, sCity, sPIN, sTelephoneNo, sFaxNo, sMobileNo, sEmailId)
  VALUES (p_UserId, p_GroupId, p_Name, p_Address1, p_Address2, p_Address3, p_City, p_PIN, p_TelephoneNo, p_FaxNo, p_MobileNo, p_EmailId)
  ON DUPLICATE KEY UPDATE sGroupId = p_GroupId, sFirstName = p_Name, sAddress1 = p_Address1, sAddress2 = p_Address2, sAddress3 = p_Address3, sCity = p_City,
    sPIN = p_PIN, sTelephoneNo = p_TelephoneNo, sFaxNo = p_FaxNo, sMobileNo = p_MobileNo, sEmailId = p_EmailId;
END //

CREATE OR REPLACE PROCEDURE stp_GetAdditionalContactDetails(p_UserId VARCHAR(50))
BEGIN
  SELECT * FROM tbl_WAContactDetails WHERE sUserId = p_UserId ORDER BY nAddressType;
END //

CREATE OR REPLACE PROCEDURE stp_ModifyContactDetails(p_ApplicantId VARCHAR(20), p_AddressType INT, p_Address1 VARCHAR(100), p_Address2 VARCHAR(100), p_Address3 VARCHAR(100),
  p_Country VARCHAR(50), p_State VARCHAR(50), p_City VARCHAR(50), p_PIN VARCHAR(10), p_PhoneNo VARCHAR(20), p_PhoneNoOff VARCHAR(20), p_MobileNo VARCHAR(20),
  p_FaxNo VARCHAR(20), p_FaxNoOff VARCHAR(20), p_EmailId VARCHAR(100), p_UserId VARCHAR(50), p_EnteredBy VARCHAR(50))
BEGIN
  REPLACE INTO tbl_WAContactDetails VALUES (p_ApplicantId, p_AddressType, p_Address1, p_Address2, p_Address3, p_Country, p_State, p_City, p_PIN,
    p_PhoneNo, p_PhoneNoOff, p_MobileNo, p_FaxNo, p_FaxNoOff, p_EmailId, p_UserId, p_EnteredBy);
END //

CREATE OR REPLACE PROCEDURE stp_GetUserBankDetails(p_ApplicantId VARCHAR(20))
BEGIN
  SELECT * FROM tbl_WAUserBankDetails WHERE sApplicantId = p_ApplicantId;
END //

-- The same account number at the same bank held by another applicant.
CREATE OR REPLACE PROCEDURE stp_CheckDuplicateBankAccount(p_ApplicantId VARCHAR(20), p_AccountNo VARCHAR(30), p_CustomerId VARCHAR(30), p_BankId VARCHAR(20))
BEGIN
  SELECT * FROM tbl_WAUserBankDetails WHERE sAccountNo = p_AccountNo AND sBankId = p_BankId AND sApplicantId <> p_ApplicantId;
END //

CREATE OR REPLACE PROCEDURE stp_InsertBankDetails(p_ApplicantId VARCHAR(20), p_AccountNo VARCHAR(30), p_CustomerId VARCHAR(30), p_BankBranchId VARCHAR(20), p_BranchCity VARCHAR(50),
  p_BankId VARCHAR(20), p_BranchName VARCHAR(100), p_AccountType VARCHAR(20), p_Product VARCHAR(20), p_DefaultBank CHAR(1), p_EnteredBy VARCHAR(50))
BEGIN
  REPLACE INTO tbl_WAUserBankDetails VALUES (p_ApplicantId, p_AccountNo, p_CustomerId, p_BankBranchId, p_BranchCity, p_BankId, p_BranchName, p_AccountType, p_Product, p_DefaultBank, p_EnteredBy);
END //

CREATE OR REPLACE PROCEDURE stp_DeleteWAUser(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_EnteredBy VARCHAR(50))
BEGIN
  DELETE FROM tbl_WAUserMapping WHERE sUserId = p_UserId OR sMappedUserId = p_UserId;
  DELETE FROM tbl_WAUserMaster WHERE sUserId = p_UserId AND (p_GroupId = '' OR sGroupId = p_GroupId);
END //

CREATE OR REPLACE PROCEDURE stp_GetSecretQuestions()
BEGIN
  SELECT nQuestionCode, sQuestion FROM tbl_WASecretQuestions ORDER BY nQuestionCode;
END //

-- 1 when the user id is taken, else 0.
CREATE OR REPLACE PROCEDURE stp_CheckForDuplicateUserId(p_UserId VARCHAR(50))
BEGIN
  SELECT COUNT(*) FROM tbl_WAUserMaster WHERE sUserId = p_UserId;
END //

-- Adds the user (one form of the call sends no category, status or email) and returns its applicant id.
CREATE OR REPLACE PROCEDURE stp_CreateNewUserByAdmin(p_UserId VARCHAR(50), p_Password VARCHAR(200), p_GroupId VARCHAR(50), p_SecretQuestionCode INT, p_SecretAnswer VARCHAR(200),
  p_EnteredBy VARCHAR(50), p_CategoryId INT, p_Status INT, p_EmailId VARCHAR(100))
BEGIN
  INSERT INTO tbl_WAUserMaster (sUserId, sPassword, sGroupId, nSecretQuestionCode, sSecretAnswer, sEnteredBy, nCategoryId, nStatus, sEmailId)
  VALUES (p_UserId, p_Password, p_GroupId, p_SecretQuestionCode, p_SecretAnswer, p_EnteredBy, IFNULL(p_CategoryId, 0), IFNULL(p_Status, 1), IFNULL(p_EmailId, ''));
  UPDATE tbl_WAUserMaster SET sApplicantId = CAST(LAST_INSERT_ID() AS CHAR) WHERE sUserId = p_UserId;
  SELECT sApplicantId FROM tbl_WAUserMaster WHERE sUserId = p_UserId;
END //

CREATE OR REPLACE PROCEDURE stp_SetUserStatus(p_UserId VARCHAR(50), p_Status INT, p_EnteredBy VARCHAR(50))
BEGIN
  UPDATE tbl_WAUserMaster SET nStatus = p_Status WHERE sUserId = p_UserId;
END //

-- The active admins and retail users of a category.
CREATE OR REPLACE PROCEDURE stp_GetValidAdminUsers(p_CategoryId INT, p_EnteredBy VARCHAR(50))
BEGIN
  SELECT sUserId, sGroupId, sFirstName, nCategoryId FROM tbl_WAUserMaster WHERE cUserType = 'A' AND nStatus = 1 AND nCategoryId = p_CategoryId ORDER BY sUserId;
END //

CREATE OR REPLACE PROCEDURE stp_GetValidRetailUsers(p_CategoryId INT)
BEGIN
  SELECT sUserId, sGroupId, sFirstName, nCategoryId FROM tbl_WAUserMaster WHERE cUserType = 'Y' AND nStatus = 1 AND nCategoryId = p_CategoryId ORDER BY sUserId;
END //

CREATE OR REPLACE PROCEDURE stp_GetUserMappingDetails(p_UserId VARCHAR(50))
BEGIN
  SELECT sUserId, sMappedUserId, sEnteredBy FROM tbl_WAUserMapping WHERE sUserId = p_UserId ORDER BY sMappedUserId;
END //

CREATE OR REPLACE PROCEDURE stp_InsertUserMappingDetails(p_UserId VARCHAR(50), p_MappedUserId VARCHAR(50), p_EnteredBy VARCHAR(50))
BEGIN
  INSERT INTO tbl_WAUserMapping VALUES (p_UserId, p_MappedUserId, p_EnteredBy) ON DUPLICATE KEY UPDATE sEnteredBy = p_EnteredBy;
END //

-- The users mapped to an admin: p_Type 'Y' retail, 'A' admins, 'N' all.
CREATE OR REPLACE PROCEDURE stp_GetAllMappedUsers(p_AdminId VARCHAR(50), p_Type CHAR(1))
BEGIN
  SELECT u.sUserId, u.sGroupId, u.sFirstName, u.cUserType, u.nCategoryId, u.nStatus
  FROM tbl_WAUserMapping m JOIN tbl_WAUserMaster u ON u.sUserId = m.sUserId
  WHERE m.sMappedUserId = p_AdminId AND (p_Type = 'N' OR u.cUserType = p_Type)
  ORDER BY u.sUserId;
END //

-- '0' when the client exists, is of the type asked ('N' any, 'Y' retail, 'A' admin) and, with
-- p_Status 'Y', is active; else '1'.
CREATE OR REPLACE PROCEDURE stp_CheckUserIsActive(p_ClientId VARCHAR(50), p_UserId VARCHAR(50), p_ClientType CHAR(1), p_Status CHAR(1))
BEGIN
  SELECT IF(EXISTS (SELECT 1 FROM tbl_WAUserMaster WHERE sUserId = p_ClientId AND (p_ClientType = 'N' OR cUserType = p_ClientType)
    AND (p_Status = 'N' OR nStatus = 1)), '0', '1');
END //

CREATE OR REPLACE PROCEDURE stp_ResetPassword(p_ClientId VARCHAR(50), p_Password VARCHAR(200), p_EnteredBy VARCHAR(50))
BEGIN
  UPDATE tbl_WAUserMaster SET sPassword = p_Password WHERE sUserId = p_ClientId;
END //

CREATE OR REPLACE PROCEDURE stp_GetDefaultPassword()
BEGIN
  SELECT sPassword FROM tbl_WADefaultPassword LIMIT 1;
END //

CREATE OR REPLACE PROCEDURE stp_GetUserProductsAllowed(p_View CHAR(1), p_Blank1 VARCHAR(50), p_Blank2 VARCHAR(50), p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_AdminId VARCHAR(50))
BEGIN
  SELECT sUserId, sGroupId, nProductCode, nStatus FROM tbl_WAUserProducts
  WHERE sUserId = p_UserId AND (p_GroupId = '' OR sGroupId = p_GroupId) ORDER BY nProductCode;
END //

CREATE OR REPLACE PROCEDURE stp_GetACLDetails(p_UserId VARCHAR(50))
BEGIN
  SELECT sACLDetails FROM tbl_WAUserMaster WHERE sUserId = p_UserId;
END //

CREATE OR REPLACE PROCEDURE stp_UpdateACLDetails(p_UserId VARCHAR(50), p_ACLDetails VARCHAR(100), p_ModifiedBy VARCHAR(50))
BEGIN
  UPDATE tbl_WAUserMaster SET sACLDetails = p_ACLDetails WHERE sUserId = p_UserId;
END //

DELIMITER ;
