-- Depository (DP) accounts and their user mappings: DPMaster, DPUploadCSV and FileParserDPImport.
-- nExchangeNo 1 is NSE, 2 BSE, 3 both; an account's sStatus is '1' active, '0' inactive. Dates of
-- birth are kept as the callers send them. stp_GetDPDetails, stp_InsertDPDetails and
-- stp_InsertDPMappingNew are also called with named values, so their parameters carry the callers'
-- names and their bodies qualify every column.
CREATE TABLE IF NOT EXISTS tbl_DPMaster (
  sDPId VARCHAR(20) NOT NULL,
  sClientBeneficiaryId VARCHAR(20) NOT NULL,
  sDPName VARCHAR(150) NOT NULL,
  sDPType VARCHAR(10) NOT NULL,
  s1HolderName VARCHAR(150) NOT NULL DEFAULT '', s1PanNo VARCHAR(10) NOT NULL DEFAULT '', s1DOB VARCHAR(20) NOT NULL DEFAULT '',
  s2HolderName VARCHAR(150) NOT NULL DEFAULT '', s2PanNo VARCHAR(10) NOT NULL DEFAULT '', s2DOB VARCHAR(20) NOT NULL DEFAULT '',
  s3HolderName VARCHAR(150) NOT NULL DEFAULT '', s3PanNo VARCHAR(10) NOT NULL DEFAULT '', s3DOB VARCHAR(20) NOT NULL DEFAULT '',
  sGuardianName VARCHAR(150) NOT NULL DEFAULT '', sGuardianPANNo VARCHAR(10) NOT NULL DEFAULT '', sGuardianDOB VARCHAR(20) NOT NULL DEFAULT '',
  nExchangeNo INT NOT NULL DEFAULT 3,
  sDefault CHAR(1) NOT NULL DEFAULT 'N',
  sStatus VARCHAR(1) NOT NULL DEFAULT '1',
  sEnteredBy VARCHAR(50) NOT NULL,
  PRIMARY KEY (sDPId, sClientBeneficiaryId)
);

CREATE TABLE IF NOT EXISTS tbl_DPMapping (
  sUserId VARCHAR(50) NOT NULL,
  sDPId VARCHAR(20) NOT NULL,
  sClientBeneficiaryId VARCHAR(20) NOT NULL,
  nExchangeNo INT NOT NULL,
  sDefaultDP CHAR(1) NOT NULL DEFAULT 'N',
  sEnteredBy VARCHAR(50) NOT NULL,
  PRIMARY KEY (sUserId, sDPId, sClientBeneficiaryId)
);

DELIMITER //

CREATE OR REPLACE PROCEDURE stp_GetDPList(p_View VARCHAR(10), p_DPId VARCHAR(20), p_DPNameLike VARCHAR(150), p_ClientBenefIdLike VARCHAR(20))
BEGIN
  SELECT * FROM tbl_DPMaster
  WHERE (p_DPId = '' OR sDPId = p_DPId) AND sDPName LIKE CONCAT(p_DPNameLike, '%') AND sClientBeneficiaryId LIKE CONCAT(p_ClientBenefIdLike, '%')
  ORDER BY sDPId, sClientBeneficiaryId;
END //

CREATE OR REPLACE PROCEDURE stp_GetDPListExchangeWise(p_View VARCHAR(10), p_ExchangeNo INT, p_DPId VARCHAR(20), p_DPNameLike VARCHAR(150), p_ClientBenefIdLike VARCHAR(20))
BEGIN
  SELECT * FROM tbl_DPMaster
  WHERE (p_ExchangeNo = 0 OR nExchangeNo = p_ExchangeNo) AND (p_DPId = '' OR sDPId = p_DPId)
    AND sDPName LIKE CONCAT(p_DPNameLike, '%') AND sClientBeneficiaryId LIKE CONCAT(p_ClientBenefIdLike, '%')
  ORDER BY sDPId, sClientBeneficiaryId;
END //

-- The accounts of a DP id, a beneficiary id and a user's mappings, each filter left off when NULL.
CREATE OR REPLACE PROCEDURE stp_GetDPDetails(sDPId VARCHAR(20), sClientBeneficiaryId VARCHAR(20), sUserId VARCHAR(50))
BEGIN
  SELECT d.* FROM tbl_DPMaster d
  WHERE (sDPId IS NULL OR d.sDPId = sDPId) AND (sClientBeneficiaryId IS NULL OR d.sClientBeneficiaryId = sClientBeneficiaryId)
    AND (sUserId IS NULL OR EXISTS (SELECT 1 FROM tbl_DPMapping m WHERE m.sUserId = sUserId AND m.sDPId = d.sDPId AND m.sClientBeneficiaryId = d.sClientBeneficiaryId))
  ORDER BY d.sDPId, d.sClientBeneficiaryId;
END //

-- chMode 'E' edits the account sOldBenefId of the DP, anything else adds one: 1 when done, 3 when an
-- added account stands already, 0 when there is none to edit.
CREATE OR REPLACE PROCEDURE stp_InsertDPDetails(sDPId VARCHAR(20), sDPName VARCHAR(150), sDPType VARCHAR(10), sClientBeneficiaryId VARCHAR(20),
  s1HolderName VARCHAR(150), s1PanNo VARCHAR(10), s1DOB VARCHAR(20), s2HolderName VARCHAR(150), s2PanNo VARCHAR(10), s2DOB VARCHAR(20),
  s3HolderName VARCHAR(150), s3PanNo VARCHAR(10), s3DOB VARCHAR(20), sDefault CHAR(1), sEnteredBy VARCHAR(50), sStatus VARCHAR(1), chMode CHAR(1),
  sOldBenefId VARCHAR(20), nExchange INT, sGuardianName VARCHAR(150), sGuardianPANNo VARCHAR(10), sGuardianDOB VARCHAR(20))
BEGIN
  IF chMode = 'E' THEN
    UPDATE tbl_DPMaster d SET d.sDPName = sDPName, d.sDPType = sDPType, d.sClientBeneficiaryId = sClientBeneficiaryId,
      d.s1HolderName = s1HolderName, d.s1PanNo = s1PanNo, d.s1DOB = s1DOB, d.s2HolderName = s2HolderName, d.s2PanNo = s2PanNo, d.s2DOB = s2DOB,
      d.s3HolderName = s3HolderName, d.s3PanNo = s3PanNo, d.s3DOB = s3DOB, d.sGuardianName = sGuardianName, d.sGuardianPANNo = sGuardianPANNo,
      d.sGuardianDOB = sGuardianDOB, d.nExchangeNo = IFNULL(nExchange, d.nExchangeNo), d.sDefault = sDefault, d.sStatus = sStatus, d.sEnteredBy = sEnteredBy
    WHERE d.sDPId = sDPId AND d.sClientBeneficiaryId = sOldBenefId;
    UPDATE tbl_DPMapping m SET m.sClientBeneficiaryId = sClientBeneficiaryId WHERE m.sDPId = sDPId AND m.sClientBeneficiaryId = sOldBenefId;
    SELECT IF(EXISTS (SELECT 1 FROM tbl_DPMaster d WHERE d.sDPId = sDPId AND d.sClientBeneficiaryId = sClientBeneficiaryId), 1, 0);
  ELSEIF EXISTS (SELECT 1 FROM tbl_DPMaster d WHERE d.sDPId = sDPId AND d.sClientBeneficiaryId = sClientBeneficiaryId) THEN
    SELECT 3;
  ELSE
    INSERT INTO tbl_DPMaster VALUES (sDPId, sClientBeneficiaryId, sDPName, sDPType, s1HolderName, s1PanNo, s1DOB, s2HolderName, s2PanNo, s2DOB,
      s3HolderName, s3PanNo, s3DOB, sGuardianName, sGuardianPANNo, sGuardianDOB, IFNULL(nExchange, 3), sDefault, sStatus, sEnteredBy);
    SELECT 1;
  END IF;
END //

-- sMode 'E' moves the user's mapping sOldDPId/sOldClientBeneficiaryId to the account given, anything
-- else adds a mapping: 1 when done, 3 when the user has it already, 20 when another user has the
-- account, -1 when there is no such account. nExchange NULL takes the account's exchange.
CREATE OR REPLACE PROCEDURE stp_InsertDPMappingNew(sUserId VARCHAR(50), sDPId VARCHAR(20), sClientBeneficiaryId VARCHAR(20), nExchange INT,
  sEnteredBy VARCHAR(50), sMode VARCHAR(10), sOldDPId VARCHAR(20), sOldClientBeneficiaryId VARCHAR(20), sDefaultDP CHAR(1))
BEGIN
  DECLARE nAccountExchange INT DEFAULT NULL;
  SELECT d.nExchangeNo INTO nAccountExchange FROM tbl_DPMaster d WHERE d.sDPId = sDPId AND d.sClientBeneficiaryId = sClientBeneficiaryId;
  IF nAccountExchange IS NULL THEN
    SELECT -1;
  ELSEIF EXISTS (SELECT 1 FROM tbl_DPMapping m WHERE m.sDPId = sDPId AND m.sClientBeneficiaryId = sClientBeneficiaryId AND m.sUserId <> sUserId) THEN
    SELECT 20;
  ELSEIF sMode = 'E' THEN
    UPDATE tbl_DPMapping m SET m.sDPId = sDPId, m.sClientBeneficiaryId = sClientBeneficiaryId, m.nExchangeNo = IFNULL(nExchange, nAccountExchange),
      m.sDefaultDP = sDefaultDP, m.sEnteredBy = sEnteredBy
    WHERE m.sUserId = sUserId AND m.sDPId = sOldDPId AND m.sClientBeneficiaryId = sOldClientBeneficiaryId;
    SELECT 1;
  ELSEIF EXISTS (SELECT 1 FROM tbl_DPMapping m WHERE m.sUserId = sUserId AND m.sDPId = sDPId AND m.sClientBeneficiaryId = sClientBeneficiaryId) THEN
    SELECT 3;
  ELSE
    INSERT INTO tbl_DPMapping VALUES (sUserId, sDPId, sClientBeneficiaryId, IFNULL(nExchange, nAccountExchange), sDefaultDP, sEnteredBy);
    SELECT 1;
  END IF;
END //

CREATE OR REPLACE PROCEDURE stp_InsertDPMapping(p_UserId VARCHAR(50), p_DPId VARCHAR(20), p_ClientBeneficiaryId VARCHAR(20), p_Exchange INT, p_EnteredBy VARCHAR(50))
BEGIN
  CALL stp_InsertDPMappingNew(p_UserId, p_DPId, p_ClientBeneficiaryId, p_Exchange, p_EnteredBy, 'A', '', '', 'N');
END //

CREATE OR REPLACE PROCEDURE stp_GetALLDPMapping(p_UserId VARCHAR(50))
BEGIN
  SELECT m.sUserId, m.sDPId, d.sDPName, d.sDPType, m.sClientBeneficiaryId, m.nExchangeNo, m.sDefaultDP, d.sStatus, m.sEnteredBy
  FROM tbl_DPMapping m JOIN tbl_DPMaster d ON d.sDPId = m.sDPId AND d.sClientBeneficiaryId = m.sClientBeneficiaryId
  WHERE p_UserId = '' OR m.sUserId = p_UserId
  ORDER BY m.sUserId, m.sDPId, m.sClientBeneficiaryId;
END //

CREATE OR REPLACE PROCEDURE stp_GetDPMapping(p_UserId VARCHAR(50))
BEGIN
  SELECT m.sUserId, m.sDPId, d.sDPName, d.sDPType, m.sClientBeneficiaryId, m.nExchangeNo, m.sDefaultDP, d.sStatus, m.sEnteredBy
  FROM tbl_DPMapping m JOIN tbl_DPMaster d ON d.sDPId = m.sDPId AND d.sClientBeneficiaryId = m.sClientBeneficiaryId
  WHERE m.sUserId = p_UserId
  ORDER BY m.sDPId, m.sClientBeneficiaryId;
END //

CREATE OR REPLACE PROCEDURE stp_GetDPMappingNew(p_UserId VARCHAR(50), p_ClientBeneficiaryId VARCHAR(20))
BEGIN
  SELECT m.sUserId, m.sDPId, d.sDPName, d.sDPType, m.sClientBeneficiaryId, m.nExchangeNo, m.sDefaultDP, d.sStatus, m.sEnteredBy
  FROM tbl_DPMapping m JOIN tbl_DPMaster d ON d.sDPId = m.sDPId AND d.sClientBeneficiaryId = m.sClientBeneficiaryId
  WHERE m.sUserId = p_UserId AND m.sClientBeneficiaryId = p_ClientBeneficiaryId;
END //

CREATE OR REPLACE PROCEDURE stp_GetUniqueDPList()
BEGIN
  SELECT sDPId, MAX(sDPName) AS sDPName, MAX(sDPType) AS sDPType FROM tbl_DPMaster GROUP BY sDPId ORDER BY sDPId;
END //

-- The user's mappings whose default flag is p_Default. Return is -1 where a mapping on the other
-- exchange overlaps p_Exchange through "both" (3); the overlapping mappings come last.
CREATE OR REPLACE PROCEDURE stp_GetDefaultDPMapping(p_UserId VARCHAR(50), p_Default CHAR(1), p_Exchange INT)
BEGIN
  SELECT sUserId, sDPId, sClientBeneficiaryId, nExchangeNo AS sExchange, sDefaultDP AS sDefault,
    IF(nExchangeNo <> p_Exchange AND (nExchangeNo = 3 OR p_Exchange = 3), -1, 0) AS `Return`
  FROM tbl_DPMapping
  WHERE sUserId = p_UserId AND sDefaultDP = p_Default
  ORDER BY (nExchangeNo = p_Exchange OR nExchangeNo = 3 OR p_Exchange = 3), sDPId;
END //

CREATE OR REPLACE PROCEDURE stp_GetUserForDP(p_DPId VARCHAR(20), p_ClientBeneficiaryId VARCHAR(20))
BEGIN
  SELECT m.sUserId, u.sFirstName, m.sDPId, m.sClientBeneficiaryId, m.nExchangeNo, m.sDefaultDP
  FROM tbl_DPMapping m LEFT JOIN tbl_WAUserMaster u ON u.sUserId = m.sUserId
  WHERE m.sDPId = p_DPId AND m.sClientBeneficiaryId = p_ClientBeneficiaryId
  ORDER BY m.sUserId;
END //

-- Adds the account and maps it to the client: 7 no such client, -3 the DP id stands under another
-- name, -4 under another type, 10 the beneficiary id stands under another DP, 20 another user has the
-- account, 3 the client has it already, 6 the client has a default DP on an overlapping exchange;
-- else 1.
CREATE OR REPLACE PROCEDURE stp_UploadDPDetails(p_DPType VARCHAR(10), p_DPId VARCHAR(20), p_DPName VARCHAR(150), p_ClientBeneficiaryId VARCHAR(20),
  p_1HolderName VARCHAR(150), p_1PanNo VARCHAR(10), p_1DOB VARCHAR(20), p_2HolderName VARCHAR(150), p_2PanNo VARCHAR(10), p_2DOB VARCHAR(20),
  p_3HolderName VARCHAR(150), p_3PanNo VARCHAR(10), p_3DOB VARCHAR(20), p_ClientId VARCHAR(50), p_EnteredBy VARCHAR(50), p_Exchange INT,
  p_Status VARCHAR(1), p_DefaultDP VARCHAR(3), p_GuardianName VARCHAR(150), p_GuardianPANNo VARCHAR(10), p_GuardianDOB VARCHAR(20))
BEGIN
  DECLARE cDefault CHAR(1) DEFAULT IF(p_DefaultDP IN ('Y', 'YES'), 'Y', 'N');
  IF NOT EXISTS (SELECT 1 FROM tbl_WAUserMaster WHERE sUserId = p_ClientId) THEN
    SELECT 7;
  ELSEIF EXISTS (SELECT 1 FROM tbl_DPMaster WHERE sDPId = p_DPId AND sDPName <> p_DPName) THEN
    SELECT -3;
  ELSEIF EXISTS (SELECT 1 FROM tbl_DPMaster WHERE sDPId = p_DPId AND sDPType <> p_DPType) THEN
    SELECT -4;
  ELSEIF EXISTS (SELECT 1 FROM tbl_DPMaster WHERE sClientBeneficiaryId = p_ClientBeneficiaryId AND sDPId <> p_DPId) THEN
    SELECT 10;
  ELSEIF EXISTS (SELECT 1 FROM tbl_DPMapping WHERE sDPId = p_DPId AND sClientBeneficiaryId = p_ClientBeneficiaryId AND sUserId <> p_ClientId) THEN
    SELECT 20;
  ELSEIF EXISTS (SELECT 1 FROM tbl_DPMapping WHERE sDPId = p_DPId AND sClientBeneficiaryId = p_ClientBeneficiaryId AND sUserId = p_ClientId) THEN
    SELECT 3;
  ELSEIF cDefault = 'Y' AND EXISTS (SELECT 1 FROM tbl_DPMapping WHERE sUserId = p_ClientId AND sDefaultDP = 'Y'
      AND (nExchangeNo = p_Exchange OR nExchangeNo = 3 OR p_Exchange = 3)) THEN
    SELECT 6;
  ELSE
    INSERT INTO tbl_DPMaster VALUES (p_DPId, p_ClientBeneficiaryId, p_DPName, p_DPType, p_1HolderName, p_1PanNo, p_1DOB, p_2HolderName, p_2PanNo, p_2DOB,
      p_3HolderName, p_3PanNo, p_3DOB, p_GuardianName, p_GuardianPANNo, p_GuardianDOB, p_Exchange, cDefault, p_Status, p_EnteredBy)
    ON DUPLICATE KEY UPDATE sEnteredBy = p_EnteredBy;
    INSERT INTO tbl_DPMapping VALUES (p_ClientId, p_DPId, p_ClientBeneficiaryId, p_Exchange, cDefault, p_EnteredBy);
    SELECT 1;
  END IF;
END //

-- The NSDL and CDSL file imports: 10 the beneficiary id stands under another DP, 20 another user has
-- the account, 3 the client has it already; else the account is added, mapped to the client, and 1.
CREATE OR REPLACE PROCEDURE stp_InsertClientDpDetailsNSDL(p_DPId VARCHAR(20), p_DPName VARCHAR(150), p_ClientBeneficiaryId VARCHAR(20),
  p_1HolderName VARCHAR(150), p_1PanNo VARCHAR(10), p_2HolderName VARCHAR(150), p_2PanNo VARCHAR(10), p_3HolderName VARCHAR(150), p_3PanNo VARCHAR(10),
  p_ClientId VARCHAR(50), p_EnteredBy VARCHAR(50), p_Exchange INT, p_Blank VARCHAR(10))
BEGIN
  CALL stp_ImportClientDpDetails('NSDL', p_DPId, p_DPName, p_ClientBeneficiaryId, p_1HolderName, p_1PanNo, p_2HolderName, p_2PanNo, p_3HolderName, p_3PanNo,
    p_ClientId, p_EnteredBy, p_Exchange);
END //

CREATE OR REPLACE PROCEDURE stp_InsertClientDpDetailsCDSL(p_DPId VARCHAR(20), p_DPName VARCHAR(150), p_ClientBeneficiaryId VARCHAR(20),
  p_1HolderName VARCHAR(150), p_1PanNo VARCHAR(10), p_ClientId VARCHAR(50), p_EnteredBy VARCHAR(50), p_Exchange INT, p_Blank VARCHAR(10))
BEGIN
  CALL stp_ImportClientDpDetails('CDSL', p_DPId, p_DPName, p_ClientBeneficiaryId, p_1HolderName, p_1PanNo, '', '', '', '', p_ClientId, p_EnteredBy, p_Exchange);
END //

CREATE OR REPLACE PROCEDURE stp_ImportClientDpDetails(p_DPType VARCHAR(10), p_DPId VARCHAR(20), p_DPName VARCHAR(150), p_ClientBeneficiaryId VARCHAR(20),
  p_1HolderName VARCHAR(150), p_1PanNo VARCHAR(10), p_2HolderName VARCHAR(150), p_2PanNo VARCHAR(10), p_3HolderName VARCHAR(150), p_3PanNo VARCHAR(10),
  p_ClientId VARCHAR(50), p_EnteredBy VARCHAR(50), p_Exchange INT)
BEGIN
  IF EXISTS (SELECT 1 FROM tbl_DPMaster WHERE sClientBeneficiaryId = p_ClientBeneficiaryId AND sDPId <> p_DPId) THEN
    SELECT 10;
  ELSEIF EXISTS (SELECT 1 FROM tbl_DPMapping WHERE sDPId = p_DPId AND sClientBeneficiaryId = p_ClientBeneficiaryId AND sUserId <> p_ClientId) THEN
    SELECT 20;
  ELSEIF EXISTS (SELECT 1 FROM tbl_DPMapping WHERE sDPId = p_DPId AND sClientBeneficiaryId = p_ClientBeneficiaryId) THEN
    SELECT 3;
  ELSE
    INSERT INTO tbl_DPMaster (sDPId, sClientBeneficiaryId, sDPName, sDPType, s1HolderName, s1PanNo, s2HolderName, s2PanNo, s3HolderName, s3PanNo, nExchangeNo, sEnteredBy)
    VALUES (p_DPId, p_ClientBeneficiaryId, p_DPName, p_DPType, p_1HolderName, p_1PanNo, p_2HolderName, p_2PanNo, p_3HolderName, p_3PanNo, p_Exchange, p_EnteredBy)
    ON DUPLICATE KEY UPDATE sEnteredBy = p_EnteredBy;
    INSERT INTO tbl_DPMapping (sUserId, sDPId, sClientBeneficiaryId, nExchangeNo, sEnteredBy) VALUES (p_ClientId, p_DPId, p_ClientBeneficiaryId, p_Exchange, p_EnteredBy);
    SELECT 1;
  END IF;
END //

DELIMITER ;
