-- MF holiday master: the non-business days table and the procedures HolidayMaster and
-- MFCommonMethods.GetNonBusinessDayList call. Dates come in as the code formats them, dd-MMM-yyyy.
CREATE TABLE IF NOT EXISTS tbl_MFNonBusinessDayMaster (
  dtNonBusinessDate DATE NOT NULL PRIMARY KEY,
  sDateDescription VARCHAR(100) NOT NULL
);

DELIMITER //

CREATE OR REPLACE PROCEDURE stp_MFGetNonBusinessDays()
BEGIN
  SELECT dtNonBusinessDate, sDateDescription FROM tbl_MFNonBusinessDayMaster ORDER BY dtNonBusinessDate;
END //

-- Mode A: 0 when added, -1 when the date already stands; E: new description; D: delete. 0 when done.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateNonBusinessDayMaster(p_NonBusinessDate VARCHAR(20), p_DateDescription VARCHAR(100), p_Mode CHAR(1))
BEGIN
  DECLARE d DATE DEFAULT STR_TO_DATE(p_NonBusinessDate, '%d-%b-%Y');
  IF p_Mode = 'A' THEN
    IF EXISTS (SELECT 1 FROM tbl_MFNonBusinessDayMaster WHERE dtNonBusinessDate = d) THEN
      SELECT -1;
    ELSE
      INSERT INTO tbl_MFNonBusinessDayMaster VALUES (d, p_DateDescription);
      SELECT 0;
    END IF;
  ELSEIF p_Mode = 'E' THEN
    UPDATE tbl_MFNonBusinessDayMaster SET sDateDescription = p_DateDescription WHERE dtNonBusinessDate = d;
    SELECT 0;
  ELSEIF p_Mode = 'D' THEN
    DELETE FROM tbl_MFNonBusinessDayMaster WHERE dtNonBusinessDate = d;
    SELECT 0;
  END IF;
END //

-- Import: adds the date, or sets the description of one that stands; 0 when done.
CREATE OR REPLACE PROCEDURE stp_MFImportNonBusinessDayMaster(p_NonBusinessDate VARCHAR(20), p_DateDescription VARCHAR(100))
BEGIN
  INSERT INTO tbl_MFNonBusinessDayMaster VALUES (STR_TO_DATE(p_NonBusinessDate, '%d-%b-%Y'), p_DateDescription)
    ON DUPLICATE KEY UPDATE sDateDescription = p_DateDescription;
  SELECT 0;
END //

DELIMITER ;
