-- The MF payment gateway's log (MutualFundBL.PG.PaymentGateway): each request sent to a vendor's
-- bank and each reply it gave.
CREATE TABLE IF NOT EXISTS tbl_MFPGBankRequest (
  nRequestId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  sTransactionRefNo VARCHAR(30) NOT NULL,
  sMerchantId VARCHAR(50) NOT NULL,
  sCurrency VARCHAR(5) NOT NULL,
  sVendorId VARCHAR(20) NOT NULL,
  sMappedBankId VARCHAR(20) NULL,
  dtRequestDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (sTransactionRefNo)
);

CREATE TABLE IF NOT EXISTS tbl_MFPGBankResponse (
  nResponseId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  sTransactionRefNo VARCHAR(30) NOT NULL,
  nResponseCode INT NOT NULL,
  sFailureCode VARCHAR(20) NULL,
  sFailureReason VARCHAR(255) NULL,
  nAmount DECIMAL(18,2) NOT NULL,
  sMerchantId VARCHAR(50) NULL,
  sMerchantRefNo VARCHAR(50) NULL,
  sBankRefNo VARCHAR(50) NULL,
  dtResponseDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (sTransactionRefNo)
);

DELIMITER //

CREATE OR REPLACE PROCEDURE stp_MFPGInsertBankRequest(p_TransactionRefNo VARCHAR(30), p_MerchantId VARCHAR(50), p_Currency VARCHAR(5),
  p_VendorId VARCHAR(20), p_MappedBankId VARCHAR(20))
BEGIN
  INSERT INTO tbl_MFPGBankRequest (sTransactionRefNo, sMerchantId, sCurrency, sVendorId, sMappedBankId)
    VALUES (p_TransactionRefNo, p_MerchantId, p_Currency, p_VendorId, p_MappedBankId);
END //

CREATE OR REPLACE PROCEDURE stp_MFPGInsertBankResponse(p_TransactionRefNo VARCHAR(30), p_ResponseCode INT, p_FailureCode VARCHAR(20),
  p_FailureReason VARCHAR(255), p_Amount DECIMAL(18,2), p_MerchantId VARCHAR(50), p_MerchantRefNo VARCHAR(50), p_BankRefNo VARCHAR(50))
BEGIN
  INSERT INTO tbl_MFPGBankResponse (sTransactionRefNo, nResponseCode, sFailureCode, sFailureReason, nAmount, sMerchantId, sMerchantRefNo, sBankRefNo)
    VALUES (p_TransactionRefNo, p_ResponseCode, p_FailureCode, p_FailureReason, p_Amount, p_MerchantId, p_MerchantRefNo, p_BankRefNo);
END //

DELIMITER ;
