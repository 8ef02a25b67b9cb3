-- Column profiles (ColumnPreference, on the web-admin connection): the columns a grid can show,
-- and each profile's default columns as the comma-separated column ids that the screen sends.
CREATE TABLE IF NOT EXISTS tbl_MFColumnMaster (
  nColumnId INT NOT NULL PRIMARY KEY,
  sColumnName VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS tbl_MFColumnProfile (
  nColumnProfileId INT NOT NULL PRIMARY KEY,
  sDefaultColumns VARCHAR(2000) NOT NULL
);

DELIMITER //

-- Three tables: the profile's default columns; the columns assigned, in the profile's order; the rest.
CREATE OR REPLACE PROCEDURE stp_MFGetDefaultColumnProfileDetails(p_ColumnProfileId INT)
BEGIN
  DECLARE v_Columns VARCHAR(2000) DEFAULT (SELECT sDefaultColumns FROM tbl_MFColumnProfile WHERE nColumnProfileId = p_ColumnProfileId);
  SELECT v_Columns AS sDefaultColumns FROM DUAL WHERE v_Columns IS NOT NULL;
  SELECT nColumnId, sColumnName FROM tbl_MFColumnMaster WHERE FIND_IN_SET(nColumnId, v_Columns) > 0
    ORDER BY FIND_IN_SET(nColumnId, v_Columns);
  SELECT nColumnId, sColumnName FROM tbl_MFColumnMaster WHERE IFNULL(FIND_IN_SET(nColumnId, v_Columns), 0) = 0
    ORDER BY nColumnId;
END //

-- Saves the assigned columns as the profile's default columns; 1 when done.
CREATE OR REPLACE PROCEDURE stp_MFUpdateDefaultColumnProfileDetails(p_ColumnProfileId INT, p_AssignedColumns VARCHAR(2000))
BEGIN
  INSERT INTO tbl_MFColumnProfile VALUES (p_ColumnProfileId, p_AssignedColumns)
    ON DUPLICATE KEY UPDATE sDefaultColumns = p_AssignedColumns;
  SELECT 1;
END //

DELIMITER ;
