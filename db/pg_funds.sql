-- Payment-gateway (PGW) database: the fund allocation requests that credit or debit a client's
-- product funds (amounts in paise), their reference numbers, the auto-allocation default per
-- product and the products a client may allocate funds to. The client's balance of a product
-- (RMSComp.clsFundAllocation.ProductBalance, the RMS store in its plainest form) is the sum of
-- its allocation requests.
CREATE TABLE IF NOT EXISTS tbl_PGFundAllocationRequest (
  nRequestId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  nProductCode INT NOT NULL,
  sClientId VARCHAR(50) NOT NULL,
  sGroupId VARCHAR(20) NOT NULL,
  nAmount DECIMAL(18,2) NOT NULL,
  sTxnRefNo VARCHAR(30) NOT NULL,
  sSource VARCHAR(10) NOT NULL,
  sAdminId VARCHAR(50) NOT NULL DEFAULT '',
  sDescription VARCHAR(255) NOT NULL DEFAULT '',
  dtRequestDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (sTxnRefNo),
  KEY (sClientId, sGroupId, nProductCode)
);

CREATE TABLE IF NOT EXISTS tbl_PGRefNo (
  nRefNo INT NOT NULL AUTO_INCREMENT PRIMARY KEY
);

-- nAutoAllocation as the code compares it: 0 account level (AllocationLevel).
CREATE TABLE IF NOT EXISTS tbl_PGAutoAllocationDefault (
  nProductId INT NOT NULL PRIMARY KEY,
  nAutoAllocation INT NOT NULL
);

CREATE TABLE IF NOT EXISTS tbl_PGProductMaster (
  nProductCode INT NOT NULL PRIMARY KEY,
  sProductName VARCHAR(50) NOT NULL
);
INSERT IGNORE INTO tbl_PGProductMaster VALUES (8, 'MF');

CREATE TABLE IF NOT EXISTS tbl_FundAllocConfigAllowedProducts (
  sClientId VARCHAR(50) NOT NULL,
  nProductCode INT NOT NULL,
  PRIMARY KEY (sClientId, nProductCode)
);

DELIMITER //

CREATE OR REPLACE PROCEDURE stp_PGGetUniqueRefNo()
BEGIN
  INSERT INTO tbl_PGRefNo VALUES (NULL);
  SELECT CAST(LAST_INSERT_ID() AS CHAR);
END //

CREATE OR REPLACE PROCEDURE stp_PGInsertFundAllocationRequest(p_ProductCode INT, p_ClientId VARCHAR(50), p_Amount DECIMAL(18,2), p_TxnRefNo VARCHAR(30),
  p_Source VARCHAR(10), p_AdminId VARCHAR(50), p_GroupId VARCHAR(20))
BEGIN
  INSERT INTO tbl_PGFundAllocationRequest (nProductCode, sClientId, sGroupId, nAmount, sTxnRefNo, sSource, sAdminId)
    VALUES (p_ProductCode, p_ClientId, IFNULL(p_GroupId, ''), p_Amount, p_TxnRefNo, p_Source, IFNULL(p_AdminId, ''));
END //

CREATE OR REPLACE PROCEDURE stp_PGUpdateTransactionDesc(p_TxnRefNo VARCHAR(30), p_Description VARCHAR(255))
BEGIN
  UPDATE tbl_PGFundAllocationRequest SET sDescription = p_Description WHERE sTxnRefNo = p_TxnRefNo;
END //

CREATE OR REPLACE PROCEDURE stp_RMSGetProductBalance(p_ClientId VARCHAR(50), p_GroupId VARCHAR(20), p_ProductCode INT)
BEGIN
  SELECT IFNULL(SUM(nAmount), 0) FROM tbl_PGFundAllocationRequest WHERE sClientId = p_ClientId AND sGroupId = IFNULL(p_GroupId, '') AND nProductCode = p_ProductCode;
END //

CREATE OR REPLACE PROCEDURE stp_GetAutoAllocationDefault(p_ProductId INT)
BEGIN
  SELECT nAutoAllocation FROM tbl_PGAutoAllocationDefault WHERE nProductId = p_ProductId;
END //

CREATE OR REPLACE PROCEDURE stp_FundAllocConfigGetAllowedProductsAllocation(p_ClientId VARCHAR(50))
BEGIN
  SELECT p.nProductCode, p.sProductName FROM tbl_FundAllocConfigAllowedProducts a JOIN tbl_PGProductMaster p ON p.nProductCode = a.nProductCode
    WHERE a.sClientId = p_ClientId ORDER BY p.nProductCode;
END //

DELIMITER ;
