-- The mutual-fund settings of a web-admin user (tbl_WAUserMaster, db/webadmin_users.sql) that the MF
-- holdings read (stp_MFValidateHoldings, stp_MFGetHoldingsDetailsForUser): the exchanges the client
-- may use (bit mask: 1 AMC, 2 NSE, 4 BSE) and its BSE transaction mode (0 demat, 1 physical, 2 both;
-- the orders' column too).
ALTER TABLE IF EXISTS tbl_WAUserMaster ADD COLUMN IF NOT EXISTS nExchangeAllowed INT NOT NULL DEFAULT 7,
  ADD COLUMN IF NOT EXISTS nBSEUCCMode INT NOT NULL DEFAULT 0;
