-- Branch master: the table and the procedures BranchMaster and FileParserBranchCode call.
CREATE TABLE IF NOT EXISTS tbl_BranchMaster (
  sBranchId VARCHAR(20) NOT NULL PRIMARY KEY,
  sBranchName VARCHAR(100) NOT NULL,
  cNSE CHAR(1) NOT NULL,
  cBSE CHAR(1) NOT NULL,
  cHO CHAR(1) NOT NULL,
  sEnteredBy VARCHAR(50) NOT NULL,
  sStatus VARCHAR(10) NOT NULL DEFAULT 'A'
);

DELIMITER //

-- The branches whose id is p_BranchId ('' for all) and whose name starts with p_BranchNameLike.
CREATE OR REPLACE PROCEDURE stp_GetBranchList(p_View VARCHAR(10), p_BranchId VARCHAR(20), p_BranchNameLike VARCHAR(100), p_Status INT)
BEGIN
  SELECT sBranchId, sBranchName, cNSE, cBSE, cHO, sEnteredBy, sStatus FROM tbl_BranchMaster
  WHERE (p_BranchId = '' OR sBranchId = p_BranchId) AND sBranchName LIKE CONCAT(p_BranchNameLike, '%')
  ORDER BY sBranchId;
END //

-- Adds a branch; an existing id fails (duplicate key).
CREATE OR REPLACE PROCEDURE stp_InsertBranchDetails(p_BranchId VARCHAR(20), p_BranchName VARCHAR(100), p_NSE CHAR(1), p_BSE CHAR(1), p_HO CHAR(1), p_EnteredBy VARCHAR(50))
BEGIN
  INSERT INTO tbl_BranchMaster (sBranchId, sBranchName, cNSE, cBSE, cHO, sEnteredBy) VALUES (p_BranchId, p_BranchName, p_NSE, p_BSE, p_HO, p_EnteredBy);
END //

-- Adds the branch, or updates it when the id stands.
CREATE OR REPLACE PROCEDURE stp_InsertEditBranchDetails(p_BranchId VARCHAR(20), p_BranchName VARCHAR(100), p_NSE CHAR(1), p_BSE CHAR(1), p_HO CHAR(1), p_EnteredBy VARCHAR(50), p_Status VARCHAR(10))
BEGIN
  INSERT INTO tbl_BranchMaster VALUES (p_BranchId, p_BranchName, p_NSE, p_BSE, p_HO, p_EnteredBy, p_Status)
  ON DUPLICATE KEY UPDATE sBranchName = p_BranchName, cNSE = p_NSE, cBSE = p_BSE, cHO = p_HO, sEnteredBy = p_EnteredBy, sStatus = p_Status;
END //

DELIMITER ;
