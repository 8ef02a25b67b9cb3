-- MF NAVs (NAVDetails): a scheme's NAV, repurchase and sale price for a date, saved row by row
-- (scheme code, AMC scheme code or AMFI scheme code) or from the AMFI file's staging table; the
-- AMFI mapping lists and the NAV-not-received report. Values come in as text; "-1" (or empty)
-- is the import's "not available" and is kept as NULL. Dates are dd-MMM-yyyy (fn_MFToDate).
CREATE TABLE IF NOT EXISTS tbl_MFNAVDetails (
  nSchemeCode INT NOT NULL,
  dtNAVDate DATE NOT NULL,
  nNAV DECIMAL(18,4) NULL,
  nRepurchasePrice DECIMAL(18,4) NULL,
  nSalePrice DECIMAL(18,4) NULL,
  dtModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (nSchemeCode, dtNAVDate)
);

-- The AMFI NAV file's rows as ImportRTAFile bulk-copies them (by column name), one batch per run.
CREATE TABLE IF NOT EXISTS tbl_MFtmpAMFINAVDetails (
  sAMFISchemeCode VARCHAR(15) NOT NULL,
  sISINDivPayoutGrowth VARCHAR(12) NOT NULL DEFAULT '',
  sISINDivReinvestment VARCHAR(12) NOT NULL DEFAULT '',
  sSchemeName VARCHAR(300) NOT NULL DEFAULT '',
  sNAV VARCHAR(20) NOT NULL DEFAULT '',
  dtNAVDate VARCHAR(20) NOT NULL DEFAULT '',
  sImportBatchId VARCHAR(20) NOT NULL,
  KEY (sImportBatchId)
);

DELIMITER //

-- The next batch id of a counter (MFManager.GetUniqueBatchId), as text: the counters of
-- stp_GetNewUniqueId (db/mf_backoffice.sql).
CREATE OR REPLACE PROCEDURE stp_MFGetUniqueId(p_ModuleName VARCHAR(50), p_CounterName VARCHAR(50))
CALL stp_GetNewUniqueId(p_ModuleName, p_CounterName, NULL) //

-- Saves (or, for a scheme and date already there, updates) the NAV of the scheme that a code names,
-- or of every scheme of an AMC's own scheme code, or of every scheme mapped to an AMFI scheme code;
-- 0 when saved, -1 when no scheme is named.
CREATE OR REPLACE PROCEDURE stp_MFSaveNAV(p_SchemeCode VARCHAR(20), p_AMCCode VARCHAR(15), p_AMCSchemeCode VARCHAR(20), p_AMFISchemeCode VARCHAR(15),
  p_NAV VARCHAR(20), p_RepurchasePrice VARCHAR(20), p_SalePrice VARCHAR(20), p_NAVDate VARCHAR(20))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_NAVSchemes SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE nSchemeCode = p_SchemeCode
    OR (sAMCCode = p_AMCCode AND sAMCSchemeCode = p_AMCSchemeCode) OR sAMFISchemeCode = NULLIF(p_AMFISchemeCode, '');
  INSERT INTO tbl_MFNAVDetails (nSchemeCode, dtNAVDate, nNAV, nRepurchasePrice, nSalePrice)
    SELECT nSchemeCode, fn_MFToDate(p_NAVDate), NULLIF(NULLIF(p_NAV, ''), '-1'), NULLIF(NULLIF(p_RepurchasePrice, ''), '-1'),
      NULLIF(NULLIF(p_SalePrice, ''), '-1') FROM t_NAVSchemes
    ON DUPLICATE KEY UPDATE nNAV = VALUES(nNAV), nRepurchasePrice = VALUES(nRepurchasePrice), nSalePrice = VALUES(nSalePrice);
  SELECT IF(EXISTS (SELECT 1 FROM t_NAVSchemes), 0, -1);
END //

CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateNAV(p_SchemeCode VARCHAR(20), p_SchemeName VARCHAR(300), p_NAV VARCHAR(20),
  p_RepurchasePrice VARCHAR(20), p_SalePrice VARCHAR(20), p_NAVDate VARCHAR(20))
CALL stp_MFSaveNAV(p_SchemeCode, NULL, NULL, NULL, p_NAV, p_RepurchasePrice, p_SalePrice, p_NAVDate) //

-- A fund house's file names the scheme by the AMC's own scheme code.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateAMCNAV(p_AMCCode VARCHAR(15), p_AMCSchemeCode VARCHAR(20), p_SchemeName VARCHAR(300),
  p_NAV VARCHAR(20), p_RepurchasePrice VARCHAR(20), p_SalePrice VARCHAR(20), p_NAVDate VARCHAR(20))
CALL stp_MFSaveNAV(NULL, p_AMCCode, p_AMCSchemeCode, NULL, p_NAV, p_RepurchasePrice, p_SalePrice, p_NAVDate) //

-- AMFI's file names the scheme by its AMFI scheme code.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateAMFINAV(p_AMFISchemeCode VARCHAR(15), p_SchemeName VARCHAR(300), p_NAV VARCHAR(20),
  p_RepurchasePrice VARCHAR(20), p_SalePrice VARCHAR(20), p_NAVDate VARCHAR(20), p_ISINDivPayoutGrowth VARCHAR(12), p_ISINDivReinvestment VARCHAR(12))
CALL stp_MFSaveNAV(NULL, NULL, NULL, p_AMFISchemeCode, p_NAV, p_RepurchasePrice, p_SalePrice, p_NAVDate) //

-- Saves the NAVs of one staged AMFI batch for the schemes mapped to each AMFI code and returns the
-- batch's rows that no scheme is mapped to. There is one scheme row for every transaction mode,
-- so p_UpdateForAllModes (MF_UPDATE_AMFI_NAV_FOR_ALL_MODES) changes nothing here.
CREATE OR REPLACE PROCEDURE stp_MFImportAMFINAV(p_ImportBatchId VARCHAR(20), p_UpdateForAllModes VARCHAR(10))
BEGIN
  INSERT INTO tbl_MFNAVDetails (nSchemeCode, dtNAVDate, nNAV)
    SELECT m.nSchemeCode, fn_MFToDate(t.dtNAVDate), NULLIF(t.sNAV, '-1') FROM tbl_MFtmpAMFINAVDetails t
    JOIN tbl_MFSchemeMaster m ON m.sAMFISchemeCode = t.sAMFISchemeCode WHERE t.sImportBatchId = p_ImportBatchId
    ON DUPLICATE KEY UPDATE nNAV = VALUES(nNAV);
  SELECT t.sAMFISchemeCode, t.sSchemeName FROM tbl_MFtmpAMFINAVDetails t WHERE t.sImportBatchId = p_ImportBatchId
    AND NOT EXISTS (SELECT 1 FROM tbl_MFSchemeMaster m WHERE m.sAMFISchemeCode = t.sAMFISchemeCode);
  DELETE FROM tbl_MFtmpAMFINAVDetails WHERE sImportBatchId = p_ImportBatchId;
END //

-- Active schemes with no AMFI scheme code, of an AMC, option and ISIN (each when given) whose
-- launch date falls between the dates (each when given).
CREATE OR REPLACE PROCEDURE stp_MFGetUnmappedAMFISchemeList(p_AMCCode VARCHAR(15), p_FromDate VARCHAR(20), p_ToDate VARCHAR(20),
  p_OptionCode VARCHAR(30), p_ISIN VARCHAR(12))
BEGIN
  SELECT m.nSchemeCode, m.sAMCCode, a.sAMCName, m.sAMCSchemeCode, m.sSchemeName, m.sOptionCode, m.sISIN, f.dtLaunchDate
    FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode LEFT JOIN tbl_MFSchemeFundDetails f ON f.nSchemeCode = m.nSchemeCode
    WHERE m.sAMFISchemeCode = '' AND m.nDeleteFlag = 1 AND (IFNULL(p_AMCCode, '') = '' OR m.sAMCCode = p_AMCCode)
      AND (IFNULL(p_OptionCode, '') = '' OR m.sOptionCode = p_OptionCode) AND (IFNULL(p_ISIN, '') = '' OR m.sISIN = p_ISIN)
      AND (fn_MFToDate(p_FromDate) IS NULL OR f.dtLaunchDate >= fn_MFToDate(p_FromDate))
      AND (fn_MFToDate(p_ToDate) IS NULL OR f.dtLaunchDate < fn_MFToDate(p_ToDate) + INTERVAL 1 DAY)
    ORDER BY m.sAMCCode, m.sSchemeName;
END //

-- Schemes mapped to an AMFI scheme code, by part of the name and by ISIN (each when given), with
-- their latest NAV.
CREATE OR REPLACE PROCEDURE stp_MFGetAMFISchemeList(p_SchemeName VARCHAR(200), p_ISIN VARCHAR(12))
BEGIN
  SELECT m.nSchemeCode, m.sAMFISchemeCode, m.sSchemeName, m.sAMCCode, m.sAMCSchemeCode, m.sOptionCode, m.sISIN, n.nNAV AS sNAV, n.dtNAVDate
    FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFNAVDetails n ON n.nSchemeCode = m.nSchemeCode
      AND n.dtNAVDate = (SELECT MAX(dtNAVDate) FROM tbl_MFNAVDetails WHERE nSchemeCode = m.nSchemeCode)
    WHERE m.sAMFISchemeCode <> '' AND (IFNULL(p_SchemeName, '') = '' OR m.sSchemeName LIKE CONCAT('%', p_SchemeName, '%'))
      AND (IFNULL(p_ISIN, '') = '' OR m.sISIN = p_ISIN)
    ORDER BY m.sSchemeName;
END //

-- Maps schemes to AMFI scheme codes: <Schemes><Scheme nSchemeCode=".." sAMFISchemeCode=".."/>...</Schemes>.
-- The rows changed come back as the affected count.
CREATE OR REPLACE PROCEDURE stp_MFUpdateSchemeAMFIDetails(p_Xml MEDIUMTEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  WHILE i <= fn_MFXmlCount(p_Xml, 'Scheme') DO
    UPDATE tbl_MFSchemeMaster SET sAMFISchemeCode = fn_MFXmlAttribute(p_Xml, 'Scheme', i, 'sAMFISchemeCode')
      WHERE nSchemeCode = fn_MFXmlAttribute(p_Xml, 'Scheme', i, 'nSchemeCode');
    SET i = i + 1;
  END WHILE;
END //

-- Active schemes that have no NAV for today.
CREATE OR REPLACE PROCEDURE stp_MFGetNAVNotReceivedReport()
BEGIN
  SELECT m.nSchemeCode, m.sAMCCode, a.sAMCName, m.sAMCSchemeCode, m.sAMFISchemeCode, m.sSchemeName, m.sOptionCode, m.sISIN,
    (SELECT MAX(dtNAVDate) FROM tbl_MFNAVDetails WHERE nSchemeCode = m.nSchemeCode) AS dtLastNAVDate
    FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode
    WHERE m.nDeleteFlag = 1 AND NOT EXISTS (SELECT 1 FROM tbl_MFNAVDetails n WHERE n.nSchemeCode = m.nSchemeCode AND n.dtNAVDate = CURDATE())
    ORDER BY m.sAMCCode, m.sSchemeName;
END //

DELIMITER ;
