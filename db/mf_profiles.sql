-- User (watch-list) profiles and their templates (UserProfile). A profile belongs to a user, or to
-- user -1 when it is a system profile, and lists schemes in order; a template lists the columns a
-- user's market watch shows for the profiles linked to it.
CREATE TABLE IF NOT EXISTS tbl_MFUserProfile (
  nProfileId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  nUserId BIGINT NOT NULL,
  sProfileName VARCHAR(50) NOT NULL,
  cIsDefault CHAR(1) NOT NULL DEFAULT 'N',
  cIsSystemProfile CHAR(1) NOT NULL DEFAULT 'N',
  nSequence INT NOT NULL DEFAULT 0,
  dtModifiedOn DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
  KEY (nUserId)
);

CREATE TABLE IF NOT EXISTS tbl_MFUserProfileScheme (
  nProfileId INT NOT NULL,
  nSchemeCode INT NOT NULL,
  sExchangeCode VARCHAR(20) NOT NULL DEFAULT '',
  nSequence INT NOT NULL,
  PRIMARY KEY (nProfileId, nSchemeCode)
);

CREATE TABLE IF NOT EXISTS tbl_MFUserProfileTemplate (
  nTemplateId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  nUserId BIGINT NOT NULL,
  sTemplateName VARCHAR(50) NOT NULL,
  cIsDefault CHAR(1) NOT NULL DEFAULT 'N',
  nSortByColId INT NOT NULL DEFAULT 0,
  KEY (nUserId)
);

CREATE TABLE IF NOT EXISTS tbl_MFUserProfileTemplateColumn (
  nTemplateId INT NOT NULL,
  nColumnId INT NOT NULL,
  nColumnOrder INT NOT NULL,
  PRIMARY KEY (nTemplateId, nColumnId)
);

CREATE TABLE IF NOT EXISTS tbl_MFUserProfileTemplateProfile (
  nTemplateId INT NOT NULL,
  nProfileId INT NOT NULL,
  PRIMARY KEY (nTemplateId, nProfileId)
);

DELIMITER //

-- The value of attribute p_Attribute of the p_Index-th (from 1) element p_Element in the XML the
-- code builds (<Root><Element A="..." B="..."/>...</Root>); MariaDB's XPath takes constant paths only.
CREATE OR REPLACE FUNCTION fn_MFXmlAttribute(p_Xml MEDIUMTEXT, p_Element VARCHAR(50), p_Index INT, p_Attribute VARCHAR(50))
RETURNS VARCHAR(4000) DETERMINISTIC
RETURN SUBSTRING_INDEX(SUBSTRING_INDEX(CONCAT(' ', SUBSTRING_INDEX(SUBSTRING_INDEX(p_Xml, CONCAT('<', p_Element, ' '), p_Index + 1),
  CONCAT('<', p_Element, ' '), -1)), CONCAT(' ', p_Attribute, '="'), -1), '"', 1) //

-- How many elements p_Element the XML holds.
CREATE OR REPLACE FUNCTION fn_MFXmlCount(p_Xml MEDIUMTEXT, p_Element VARCHAR(50))
RETURNS INT DETERMINISTIC
RETURN (LENGTH(IFNULL(p_Xml, '')) - LENGTH(REPLACE(IFNULL(p_Xml, ''), CONCAT('<', p_Element, ' '), ''))) DIV LENGTH(CONCAT('<', p_Element, ' ')) //

-- 1 when the user (user -1 for a system profile) has no profile of that name, else 0.
CREATE OR REPLACE PROCEDURE stp_MFValidateUserProfile(p_UserId BIGINT, p_ProfileName VARCHAR(50), p_IsSystemProfile CHAR(1))
BEGIN
  SELECT NOT EXISTS (SELECT 1 FROM tbl_MFUserProfile WHERE sProfileName = p_ProfileName
    AND nUserId = IF(p_IsSystemProfile = 'Y', -1, p_UserId));
END //

-- Adds the profile (p_ProfileId 0 or less) or renames it, and sets its schemes from the SchemeDetails
-- XML (Scheme Code, ExCode, Sequence). A default profile clears the user's other defaults.
CREATE OR REPLACE PROCEDURE stp_MFSaveUserProfile(p_UserId BIGINT, p_ProfileName VARCHAR(50), p_IsDefault CHAR(1),
  p_SchemeList MEDIUMTEXT, p_IsSystemProfile CHAR(1), p_ProfileId INT)
BEGIN
  DECLARE v_Id INT DEFAULT p_ProfileId;
  DECLARE i INT DEFAULT 1;
  IF v_Id <= 0 THEN
    INSERT INTO tbl_MFUserProfile (nUserId, sProfileName, cIsDefault, cIsSystemProfile, nSequence)
      SELECT p_UserId, p_ProfileName, p_IsDefault, p_IsSystemProfile, IFNULL(MAX(nSequence), 0) + 1 FROM tbl_MFUserProfile WHERE nUserId = p_UserId;
    SET v_Id = LAST_INSERT_ID();
  ELSE
    UPDATE tbl_MFUserProfile SET sProfileName = p_ProfileName, cIsDefault = p_IsDefault WHERE nProfileId = v_Id;
  END IF;
  IF p_IsDefault = 'Y' THEN
    UPDATE tbl_MFUserProfile SET cIsDefault = 'N' WHERE nUserId = p_UserId AND nProfileId <> v_Id;
  END IF;
  DELETE FROM tbl_MFUserProfileScheme WHERE nProfileId = v_Id;
  WHILE i <= fn_MFXmlCount(p_SchemeList, 'Scheme') DO
    INSERT INTO tbl_MFUserProfileScheme VALUES (v_Id, fn_MFXmlAttribute(p_SchemeList, 'Scheme', i, 'Code'),
      fn_MFXmlAttribute(p_SchemeList, 'Scheme', i, 'ExCode'), fn_MFXmlAttribute(p_SchemeList, 'Scheme', i, 'Sequence'));
    SET i = i + 1;
  END WHILE;
  UPDATE tbl_MFUserProfile SET dtModifiedOn = NOW(6) WHERE nProfileId = v_Id;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetUserProfiles(p_UserId BIGINT)
BEGIN
  SELECT nProfileId, sProfileName, cIsDefault, cIsSystemProfile, nSequence FROM tbl_MFUserProfile
    WHERE nUserId = p_UserId ORDER BY nSequence, nProfileId;
END //

-- The market watch also lists the system profiles, after the user's own.
CREATE OR REPLACE PROCEDURE stp_MFGetUserProfilesForMW(p_UserId BIGINT)
BEGIN
  SELECT nProfileId, sProfileName, cIsDefault, cIsSystemProfile, nSequence FROM tbl_MFUserProfile
    WHERE nUserId IN (p_UserId, -1) ORDER BY nUserId = -1, nSequence, nProfileId;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetUserProfileDetails(p_ProfileId INT)
BEGIN
  SELECT nProfileId, nSchemeCode, sExchangeCode, nSequence FROM tbl_MFUserProfileScheme
    WHERE nProfileId = p_ProfileId ORDER BY nSequence;
END //

-- The market watch rows carry the scheme's name, AMC and ISIN from the scheme master.
CREATE OR REPLACE PROCEDURE stp_MFGetUserProfileDetailsForMW(p_ProfileId INT)
BEGIN
  SELECT p.nProfileId, p.nSchemeCode, p.sExchangeCode, p.nSequence, s.sSchemeName, s.sAMCCode, s.sISIN
    FROM tbl_MFUserProfileScheme p LEFT JOIN tbl_MFSchemeMaster s ON s.nSchemeCode = p.nSchemeCode
    WHERE p.nProfileId = p_ProfileId ORDER BY p.nSequence;
END //

CREATE OR REPLACE PROCEDURE stp_MFDeleteUserProfileDetails(p_UserId BIGINT, p_ProfileId INT, p_IsSystemProfile CHAR(1))
BEGIN
  IF EXISTS (SELECT 1 FROM tbl_MFUserProfile WHERE nProfileId = p_ProfileId AND nUserId = IF(p_IsSystemProfile = 'Y', -1, p_UserId)) THEN
    DELETE FROM tbl_MFUserProfileScheme WHERE nProfileId = p_ProfileId;
    DELETE FROM tbl_MFUserProfileTemplateProfile WHERE nProfileId = p_ProfileId;
    DELETE FROM tbl_MFUserProfile WHERE nProfileId = p_ProfileId;
  END IF;
END //

CREATE OR REPLACE PROCEDURE stp_MFDeleteSchemeDetails(p_ProfileId INT, p_SchemeCode INT)
BEGIN
  DELETE FROM tbl_MFUserProfileScheme WHERE nProfileId = p_ProfileId AND nSchemeCode = p_SchemeCode;
END //

-- Sets the order of the user's profiles from the ProfileSeqDetails XML (ProfileSequence ProfileId, Sequence).
CREATE OR REPLACE PROCEDURE stp_MFSaveUserProfileSequence(p_UserId BIGINT, p_SequenceList MEDIUMTEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  WHILE i <= fn_MFXmlCount(p_SequenceList, 'ProfileSequence') DO
    UPDATE tbl_MFUserProfile SET nSequence = fn_MFXmlAttribute(p_SequenceList, 'ProfileSequence', i, 'Sequence')
      WHERE nUserId = p_UserId AND nProfileId = fn_MFXmlAttribute(p_SequenceList, 'ProfileSequence', i, 'ProfileId');
    SET i = i + 1;
  END WHILE;
  UPDATE tbl_MFUserProfile SET dtModifiedOn = NOW(6) WHERE nUserId = p_UserId;
END //

-- Adds (p_TemplateId 0) or changes a template: its columns from the ProfileTemplateDetails XML
-- (ColumnDetail ColumnId, ColumnName = position) and the comma-separated profile ids it serves.
-- Gives the template id.
CREATE OR REPLACE PROCEDURE stp_MFSaveUserProfileTemplate(p_UserId BIGINT, p_TemplateId INT, p_TemplateName VARCHAR(50),
  p_IsDefault CHAR(1), p_ColumnList MEDIUMTEXT, p_SortByColId INT, p_ProfileList VARCHAR(2000))
BEGIN
  DECLARE v_Id INT DEFAULT p_TemplateId;
  DECLARE i INT DEFAULT 1;
  IF v_Id <= 0 THEN
    INSERT INTO tbl_MFUserProfileTemplate (nUserId, sTemplateName, cIsDefault, nSortByColId)
      VALUES (p_UserId, p_TemplateName, p_IsDefault, p_SortByColId);
    SET v_Id = LAST_INSERT_ID();
  ELSE
    UPDATE tbl_MFUserProfileTemplate SET sTemplateName = p_TemplateName, cIsDefault = p_IsDefault, nSortByColId = p_SortByColId
      WHERE nTemplateId = v_Id;
  END IF;
  IF p_IsDefault = 'Y' THEN
    UPDATE tbl_MFUserProfileTemplate SET cIsDefault = 'N' WHERE nUserId = p_UserId AND nTemplateId <> v_Id;
  END IF;
  DELETE FROM tbl_MFUserProfileTemplateColumn WHERE nTemplateId = v_Id;
  WHILE i <= fn_MFXmlCount(p_ColumnList, 'ColumnDetail') DO
    INSERT INTO tbl_MFUserProfileTemplateColumn VALUES (v_Id, fn_MFXmlAttribute(p_ColumnList, 'ColumnDetail', i, 'ColumnId'),
      fn_MFXmlAttribute(p_ColumnList, 'ColumnDetail', i, 'ColumnName'));
    SET i = i + 1;
  END WHILE;
  DELETE FROM tbl_MFUserProfileTemplateProfile WHERE nTemplateId = v_Id;
  INSERT INTO tbl_MFUserProfileTemplateProfile SELECT v_Id, nProfileId FROM tbl_MFUserProfile
    WHERE FIND_IN_SET(nProfileId, p_ProfileList) > 0;
  SELECT v_Id;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetUserProfileTemplates(p_UserId BIGINT)
BEGIN
  SELECT t.nTemplateId, t.sTemplateName, t.cIsDefault, t.nSortByColId,
    (SELECT GROUP_CONCAT(nProfileId ORDER BY nProfileId) FROM tbl_MFUserProfileTemplateProfile p WHERE p.nTemplateId = t.nTemplateId) AS sProfileList
    FROM tbl_MFUserProfileTemplate t WHERE t.nUserId = p_UserId ORDER BY t.nTemplateId;
END //

-- The columns of the template asked for; with none (0), of the user's template for the profile,
-- else of the user's default template.
CREATE OR REPLACE PROCEDURE stp_GetUserProfileTempColumns(p_UserId BIGINT, p_ProfileId INT, p_TemplateId INT)
BEGIN
  DECLARE v_Id INT DEFAULT IF(p_TemplateId > 0, p_TemplateId, NULL);
  IF v_Id IS NULL THEN
    SET v_Id = (SELECT t.nTemplateId FROM tbl_MFUserProfileTemplate t JOIN tbl_MFUserProfileTemplateProfile p ON p.nTemplateId = t.nTemplateId
      WHERE t.nUserId = p_UserId AND p.nProfileId = p_ProfileId ORDER BY t.nTemplateId LIMIT 1);
  END IF;
  IF v_Id IS NULL THEN
    SET v_Id = (SELECT nTemplateId FROM tbl_MFUserProfileTemplate WHERE nUserId = p_UserId AND cIsDefault = 'Y' LIMIT 1);
  END IF;
  SELECT c.nTemplateId, c.nColumnId AS ColumnId, c.nColumnOrder, t.nSortByColId
    FROM tbl_MFUserProfileTemplateColumn c JOIN tbl_MFUserProfileTemplate t ON t.nTemplateId = c.nTemplateId
    WHERE c.nTemplateId = v_Id ORDER BY c.nColumnOrder;
END //

DELIMITER ;
