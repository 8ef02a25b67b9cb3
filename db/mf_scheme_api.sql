-- The mf side of 005's REST API (MFDataFetcher, MFManager): SIP schemes, NFOs, the API's configuration,
-- a user's profiles (db/mf_profiles.sql's tables, under the web admin's nUserUniqueId, the API's
-- nWAUserId), folios (db/mf_holdings.sql) and the scheme lists MFDataFetcher filters. A scheme's type is
-- its sub-option (the scheme import's SchemeType), its category the sub-option's name. nLastUpdateTime
-- is the Unix time of the row's last change; the scheme master keeps it in dtLastUpdated (this file
-- loads after db/mf_scheme.sql). Scheme lists come in as UserProfile.CreateProfileSchemesXML writes
-- them (<SchemeDetails><Scheme Code=".." ExCode=".." Sequence=".."/>...).
ALTER TABLE tbl_MFSchemeMaster ADD COLUMN IF NOT EXISTS dtLastUpdated DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP;

DELIMITER //

CREATE OR REPLACE FUNCTION fn_MFUpdateTime(p_Date DATETIME) RETURNS INT DETERMINISTIC
RETURN UNIX_TIMESTAMP(p_Date) //

-- The SIP schemes (SIP allowed), one row per SIP frequency; 0, empty or NULL filters do not restrict.
-- The token is the scheme's NSE token or BSE unique number.
CREATE OR REPLACE PROCEDURE stp_MFGetSIPSchemeDetails(p_SchemeCode INT, p_AMCCode VARCHAR(15), p_SchemeToken VARCHAR(15),
  p_LastUpdateTime INT, p_ProductCode INT)
BEGIN
  SELECT m.nSchemeCode, m.sSchemeName, m.sAMCCode, m.sAMCSchemeCode, m.sOptionCode, m.sISIN, m.sNSETokenNo, m.sBSEUniqueNo,
    f.sFrequency AS sSIPFrequency, f.sStartDates AS sSIPDates, f.sMinAmount AS sSIPMinAmount, f.sMinInstallments AS sSIPMinInstallments,
    fn_MFUpdateTime(m.dtLastUpdated) AS nLastUpdateTime
    FROM tbl_MFSchemeMaster m JOIN tbl_MFSchemeTransactionType t ON t.nSchemeCode = m.nSchemeCode AND t.sTransType = 'SIP' AND t.nFlag = 1
    LEFT JOIN tbl_MFSchemeFrequency f ON f.nSchemeCode = m.nSchemeCode AND f.sTransType = 'SIP'
    WHERE m.nDeleteFlag = 1 AND (IFNULL(p_SchemeCode, 0) = 0 OR m.nSchemeCode = p_SchemeCode)
      AND (IFNULL(p_AMCCode, '') = '' OR m.sAMCCode = p_AMCCode)
      AND (IFNULL(p_SchemeToken, '') = '' OR p_SchemeToken IN (m.sNSETokenNo, m.sBSEUniqueNo))
      AND (IFNULL(p_LastUpdateTime, 0) = 0 OR fn_MFUpdateTime(m.dtLastUpdated) >= p_LastUpdateTime)
    ORDER BY m.nSchemeCode, f.sFrequency;
END //

-- NFO schemes of an exchange (2 NSE and 3 BSE: those listed in its scheme master; 1 the AMC: all) and
-- AMC ('0' or empty: all) whose offer is open today (p_Current) or opens later. A scheme keeps one set
-- of offer dates, so NSE's dates are BSE's whatever MF_COPY_NSE_NFO_DATE_TO_BSE says.
CREATE OR REPLACE PROCEDURE stp_MFGetNFOSchemes(p_ExchCode INT, p_AMCCode VARCHAR(15), p_Current BOOLEAN)
BEGIN
  SELECT m.sAMCCode, a.sAMCName, m.nSchemeCode, m.sAMCSchemeCode AS sSchemeCode, m.sSchemeName, m.sSubOptionCode AS sSchemeType,
    o.sOptionName, m.sISIN, i.nExitLoad AS sExitLoad, IF(IFNULL(i.nExitLoad, '') = '', 'N', 'Y') AS sExitLoadFlag, f.nUnitFaceValue AS nFaceValue,
    f.dtLaunchDate, f.dtEndDate, pu.sPurchaseCutOffTime, pu.nPurchaseMultiplesAmountForNewInvestors, pu.nMinPurchaseAmountForNewInvestors,
    pu.nMaxPurchaseAmount AS nMaximum_Purchase_Amount, pu.nAddInInvestmentAmountForExistingInvestors, p_ExchCode AS nExchangeCode, n.nNAV AS sNAV
    FROM tbl_MFSchemeMaster m JOIN tbl_MFSchemeFundDetails f ON f.nSchemeCode = m.nSchemeCode
    LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode LEFT JOIN tbl_MFOptionMaster o ON o.sOptionCode = m.sOptionCode
    LEFT JOIN tbl_MFSchemeInvestmentDetails i ON i.nSchemeCode = m.nSchemeCode LEFT JOIN tbl_MFSchemePurchase pu ON pu.nSchemeCode = m.nSchemeCode
    LEFT JOIN tbl_MFNAVDetails n ON n.nSchemeCode = m.nSchemeCode AND n.dtNAVDate = (SELECT MAX(dtNAVDate) FROM tbl_MFNAVDetails WHERE nSchemeCode = m.nSchemeCode)
    WHERE m.bNFO AND m.nDeleteFlag = 1 AND IFNULL(p_AMCCode, '') IN ('', '0', m.sAMCCode)
      AND (p_ExchCode NOT IN (2, 3) OR EXISTS (SELECT 1 FROM tbl_MFExchangeSchemeMaster x WHERE x.nSchemeCode = m.nSchemeCode AND x.nExchangeCode = p_ExchCode))
      AND IF(p_Current, CURDATE() BETWEEN DATE(f.dtLaunchDate) AND DATE(f.dtEndDate), DATE(f.dtLaunchDate) > CURDATE())
    ORDER BY f.dtLaunchDate, m.sSchemeName;
END //

CREATE OR REPLACE PROCEDURE stp_MFSearchCurrentNFO(p_ExchCode INT, p_AMCCode VARCHAR(15), p_CopyNSENFODateToBSE VARCHAR(10), p_ProductCode INT)
BEGIN
  CALL stp_MFGetNFOSchemes(p_ExchCode, p_AMCCode, TRUE);
END //

CREATE OR REPLACE PROCEDURE stp_MFOForthcomingNFO(p_ExchCode INT, p_AMCCode VARCHAR(15), p_CopyNSENFODateToBSE VARCHAR(10), p_ProductCode INT)
BEGIN
  CALL stp_MFGetNFOSchemes(p_ExchCode, p_AMCCode, FALSE);
END //

-- The API's configuration from MFConfig.xml (<MFConfig><Config Name=".." Value=".."/>...): 0 each entry
-- with a value; 1 an ErrorString for each entry without one.
CREATE OR REPLACE PROCEDURE stp_MFGetConfigDetails(p_Xml MEDIUMTEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  DECLARE n INT DEFAULT ExtractValue(IFNULL(p_Xml, ''), 'count(/MFConfig/Config)');
  CREATE OR REPLACE TEMPORARY TABLE t_MFConfig (sConfigName VARCHAR(100), sConfigValue VARCHAR(1000));
  WHILE i <= n DO
    INSERT INTO t_MFConfig VALUES (ExtractValue(p_Xml, '/MFConfig/Config[$i]/@Name'), ExtractValue(p_Xml, '/MFConfig/Config[$i]/@Value'));
    SET i = i + 1;
  END WHILE;
  SELECT sConfigName, sConfigValue FROM t_MFConfig WHERE sConfigValue <> '';
  SELECT CONCAT('No value configured for ', sConfigName) AS ErrorString FROM t_MFConfig WHERE sConfigValue = '';
  DROP TEMPORARY TABLE t_MFConfig;
END //

-- 0 IsError; 1 the user's own profiles (or ErrorString); 2 the system profiles.
CREATE OR REPLACE PROCEDURE stp_MFAPIFetchUserProfiles(p_UserId VARCHAR(50), p_GroupId VARCHAR(50))
BEGIN
  DECLARE v_User INT DEFAULT (SELECT nUserUniqueId FROM webadmin.tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId);
  SELECT IF(v_User IS NULL, 1, 0) AS IsError;
  IF v_User IS NULL THEN
    SELECT 'User Id not exists' AS ErrorString;
  ELSE
    SELECT p.nProfileId, p.sProfileName, p.cIsDefault, (SELECT COUNT(*) FROM tbl_MFUserProfileScheme s WHERE s.nProfileId = p.nProfileId) AS nSchemeCount
      FROM tbl_MFUserProfile p WHERE p.nUserId = v_User ORDER BY p.nSequence, p.nProfileId;
    SELECT p.nProfileId, p.sProfileName, p.cIsDefault, (SELECT COUNT(*) FROM tbl_MFUserProfileScheme s WHERE s.nProfileId = p.nProfileId) AS nSchemeCount
      FROM tbl_MFUserProfile p WHERE p.nUserId = -1 ORDER BY p.nSequence, p.nProfileId;
  END IF;
END //

-- Error '0', or '1' with ErrorMsg: the messages, each after a '$' (a new profile's name taken, a
-- profile that is not the user's, a scheme not in the scheme master).
CREATE OR REPLACE PROCEDURE stp_MFProfileValidation(p_UserId BIGINT, p_ProfileName VARCHAR(50), p_SchemeList MEDIUMTEXT,
  p_ProfileId INT, p_UpdateType VARCHAR(1))
BEGIN
  DECLARE v_Msg VARCHAR(4000) DEFAULT '';
  DECLARE v_Code VARCHAR(20);
  DECLARE i INT DEFAULT 1;
  DECLARE n INT DEFAULT ExtractValue(IFNULL(p_SchemeList, ''), 'count(//Scheme)');
  IF p_ProfileId = -1 AND EXISTS (SELECT 1 FROM tbl_MFUserProfile WHERE nUserId = p_UserId AND sProfileName = p_ProfileName) THEN
    SET v_Msg = '$Profile Name already exists';
  ELSEIF p_ProfileId <> -1 AND NOT EXISTS (SELECT 1 FROM tbl_MFUserProfile WHERE nUserId = p_UserId AND nProfileId = p_ProfileId) THEN
    SET v_Msg = '$Invalid Profile Id';
  END IF;
  WHILE i <= n DO
    SET v_Code = ExtractValue(p_SchemeList, '//Scheme[$i]/@Code');
    IF NOT EXISTS (SELECT 1 FROM tbl_MFSchemeMaster WHERE CAST(nSchemeCode AS CHAR) = v_Code) THEN
      SET v_Msg = CONCAT(v_Msg, '$Scheme Code ', v_Code, ' does not exist');
    END IF;
    SET i = i + 1;
  END WHILE;
  SELECT IF(v_Msg = '', '0', '1') AS Error, v_Msg AS ErrorMsg;
END //

-- Adds the profile (p_ProfileId -1) or renames it, and with p_UpdateType A adds the schemes after the
-- others, R replaces its schemes by them, D deletes them from it. Error '0'; a new profile's id and name
-- (1).
CREATE OR REPLACE PROCEDURE stp_MFSaveUserProfileDetail(p_UserId BIGINT, p_ProfileName VARCHAR(50), p_IsDefault CHAR(1),
  p_SchemeList MEDIUMTEXT, p_IsSystemProfile CHAR(1), p_ProfileId INT, p_UpdateType VARCHAR(1))
BEGIN
  DECLARE v_Id INT DEFAULT p_ProfileId;
  DECLARE v_Code VARCHAR(20);
  DECLARE i INT DEFAULT 1;
  DECLARE n INT DEFAULT ExtractValue(IFNULL(p_SchemeList, ''), 'count(//Scheme)');
  IF v_Id = -1 THEN
    INSERT INTO tbl_MFUserProfile (nUserId, sProfileName, cIsDefault, cIsSystemProfile, nSequence)
      SELECT p_UserId, p_ProfileName, p_IsDefault, p_IsSystemProfile, IFNULL(MAX(nSequence), 0) + 1 FROM tbl_MFUserProfile WHERE nUserId = p_UserId;
    SET v_Id = LAST_INSERT_ID();
  ELSE
    UPDATE tbl_MFUserProfile SET sProfileName = p_ProfileName, cIsDefault = p_IsDefault, dtModifiedOn = NOW(6) WHERE nProfileId = v_Id;
  END IF;
  IF p_IsDefault = 'Y' THEN
    UPDATE tbl_MFUserProfile SET cIsDefault = 'N' WHERE nUserId = p_UserId AND nProfileId <> v_Id;
  END IF;
  IF p_UpdateType = 'R' THEN
    DELETE FROM tbl_MFUserProfileScheme WHERE nProfileId = v_Id;
  END IF;
  WHILE i <= n DO
    SET v_Code = ExtractValue(p_SchemeList, '//Scheme[$i]/@Code');
    IF p_UpdateType = 'D' THEN
      DELETE FROM tbl_MFUserProfileScheme WHERE nProfileId = v_Id AND nSchemeCode = v_Code;
    ELSE
      INSERT IGNORE INTO tbl_MFUserProfileScheme SELECT v_Id, v_Code, ExtractValue(p_SchemeList, '//Scheme[$i]/@ExCode'), IFNULL(MAX(nSequence), 0) + 1
        FROM tbl_MFUserProfileScheme WHERE nProfileId = v_Id;
    END IF;
    SET i = i + 1;
  END WHILE;
  SELECT '0' AS Error;
  IF p_ProfileId = -1 THEN
    SELECT v_Id AS nProfileId, p_ProfileName AS sProfileName;
  END IF;
END //

-- Error '0', or '1' with ErrorMsg for a system profile or one that is not the user's.
CREATE OR REPLACE PROCEDURE stp_MFCheckSysProfile(p_UserId BIGINT, p_ProfileId INT)
BEGIN
  DECLARE v_Msg VARCHAR(100) DEFAULT CASE
    WHEN EXISTS (SELECT 1 FROM tbl_MFUserProfile WHERE nProfileId = p_ProfileId AND nUserId = -1) THEN 'System defined profile cannot be deleted'
    WHEN NOT EXISTS (SELECT 1 FROM tbl_MFUserProfile WHERE nProfileId = p_ProfileId AND nUserId = p_UserId) THEN 'Invalid Profile Id'
    ELSE '' END;
  SELECT IF(v_Msg = '', '0', '1') AS Error, v_Msg AS ErrorMsg;
END //

-- 0 IsError (1 for an AMC code not in the AMC master); 1 the user's active folios (at that AMC), or
-- ErrorString.
CREATE OR REPLACE PROCEDURE stp_MFAPIGetFolioDetails(p_UserId VARCHAR(10), p_GroupId VARCHAR(10), p_AMCCode VARCHAR(15))
BEGIN
  IF IFNULL(p_AMCCode, '') <> '' AND NOT EXISTS (SELECT 1 FROM tbl_MFAMCMaster WHERE sAMCCode = p_AMCCode) THEN
    SELECT 1 AS IsError;
    SELECT 'AMC Code is invalid' AS ErrorString;
  ELSE
    SELECT 0 AS IsError;
    SELECT f.sAMCCode, a.sAMCName, f.sFolioNo, f.sHoldingMode, f.sTransactionMode, f.sFolioType
      FROM tbl_MFFolio f LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = f.sAMCCode
      WHERE f.sUserId = p_UserId AND f.sGroupId = p_GroupId AND f.nStatus = 1 AND (IFNULL(p_AMCCode, '') = '' OR f.sAMCCode = p_AMCCode)
      ORDER BY f.sAMCCode, f.sFolioNo;
  END IF;
END //

-- The active schemes of an AMC (empty: all) for MFDataFetcher's filters. The vendors' scheme lists
-- are the CDS's (MFDataFetcher.GetCDSVendorSchemeData), not kept here: every caller passes no vendor.
CREATE OR REPLACE PROCEDURE stp_MFFetchSchemeMaster(p_AMCCode VARCHAR(15), p_VendorCode VARCHAR(20))
BEGIN
  SELECT m.sAMCCode, m.nSchemeCode, m.sSchemeName, m.sAMCSchemeCode, m.sOptionCode, m.sSubOptionCode AS sSchemeType,
    s.sSubOptionName AS sSchemeCategory, m.sISIN, fn_MFUpdateTime(m.dtLastUpdated) AS nLastUpdateTime
    FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFSubOptionMaster s ON s.sSubOptionCode = m.sSubOptionCode
    WHERE m.nDeleteFlag = 1 AND (IFNULL(p_AMCCode, '') = '' OR m.sAMCCode = p_AMCCode)
    ORDER BY m.sAMCCode, m.nSchemeCode;
END //

-- The unit holdings of an AMC's schemes (empty: all), one row per client, scheme and folio.
CREATE OR REPLACE PROCEDURE stp_MFFetchSchemeWiseFolios(p_AMCCode VARCHAR(15))
BEGIN
  SELECT m.sAMCCode, m.nSchemeCode, m.sSchemeName, m.sOptionCode, m.sSubOptionCode AS sSchemeType, h.sFolioNo, h.sUserId, h.sGroupId,
    h.nBalanceUnits, fn_MFUpdateTime(h.dtModifiedDate) AS nLastUpdateTime
    FROM tbl_MFUnitHolding h JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = h.nSchemeCode
    WHERE IFNULL(p_AMCCode, '') = '' OR m.sAMCCode = p_AMCCode
    ORDER BY m.sAMCCode, m.nSchemeCode, h.sFolioNo;
END //

DELIMITER ;
