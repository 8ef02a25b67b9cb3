-- Payment-gateway side of MF orders, on the fund allocation requests of db/pg_funds.sql (amounts in
-- paise): an order's payment rows by reference (a purchase's debit, which a cancel credits back), the
-- RMS transfer between a client's products (RMSComp.clsFundAllocation.FundAllocation) and the
-- products a client lets fund others (PGPrioritySettings: those allowed to allocate, by product code).
DELIMITER //

CREATE OR REPLACE PROCEDURE stp_GetOrderTxnDetails(p_ClientId VARCHAR(50), p_TxnRefNo VARCHAR(30), p_GroupId VARCHAR(20))
BEGIN
  SELECT sClientId, sTxnRefNo, sGroupId, nAmount, nProductCode FROM tbl_PGFundAllocationRequest
    WHERE sClientId = p_ClientId AND sTxnRefNo = p_TxnRefNo AND sGroupId = IFNULL(p_GroupId, '') ORDER BY nRequestId;
END //

-- From one product to another the amount moves (the from product debited); within one product it is
-- credited, or debited when negative. 'N' when the debited product's balance is short, else 'Y'.
CREATE OR REPLACE PROCEDURE stp_RMSFundAllocation(p_TxnRefNo VARCHAR(30), p_ClientId VARCHAR(50), p_GroupId VARCHAR(20), p_FromProduct INT,
  p_ToProduct INT, p_Amount DECIMAL(18,2), p_Description VARCHAR(10), p_ManagerIP VARCHAR(50))
BEGIN
  DECLARE v_Debit DECIMAL(18,2) DEFAULT IF(p_FromProduct = p_ToProduct, -p_Amount, p_Amount);
  IF v_Debit > 0 AND (SELECT IFNULL(SUM(nAmount), 0) FROM tbl_PGFundAllocationRequest WHERE sClientId = p_ClientId
      AND sGroupId = IFNULL(p_GroupId, '') AND nProductCode = p_FromProduct) < v_Debit THEN
    SELECT 'N';
  ELSE
    IF p_FromProduct <> p_ToProduct THEN
      CALL stp_PGInsertFundAllocationRequest(p_FromProduct, p_ClientId, -p_Amount, p_TxnRefNo, p_Description, '', p_GroupId);
    END IF;
    CALL stp_PGInsertFundAllocationRequest(p_ToProduct, p_ClientId, p_Amount, p_TxnRefNo, p_Description, '', p_GroupId);
    SELECT 'Y';
  END IF;
END //

CREATE OR REPLACE PROCEDURE stp_PGGetPrioritySettings(p_ClientId VARCHAR(50), p_GroupId VARCHAR(20), p_Allowed VARCHAR(1))
BEGIN
  SELECT nProductCode FROM tbl_FundAllocConfigAllowedProducts WHERE sClientId = p_ClientId AND p_Allowed = 'Y' ORDER BY nProductCode;
END //

DELIMITER ;
