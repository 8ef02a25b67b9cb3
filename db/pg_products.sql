-- A product's name from the payment gateway's product master (tbl_PGProductMaster, db/pg_funds.sql), for
-- the products MFManager.PGRMSFundTransfer takes an order's shortfall from.
DELIMITER //

CREATE OR REPLACE PROCEDURE stp_GetPGProductName(p_ProductCode INT)
BEGIN
  SELECT sProductName FROM tbl_PGProductMaster WHERE nProductCode = p_ProductCode;
END //

DELIMITER ;
