-- MF folios and unit holdings (UnitHolding, EditHoldings; the orders read them too) and DP (demat)
-- holdings (DPHolding). A folio is an AMC's account number of a client (for demat holdings the
-- beneficiary id, last 8 characters of an NSDL id); a unit holding is a client's units of one
-- scheme in one folio, bought through one exchange (1 AMC/RTA, 2 NSE, 3 BSE); a DP holding is a
-- client's units of an ISIN in a beneficiary account, as the depository reports them.
CREATE TABLE IF NOT EXISTS tbl_MFFolio (
  sAMCCode VARCHAR(15) NOT NULL,
  sFolioNo VARCHAR(20) NOT NULL,
  sUserId VARCHAR(10) NOT NULL,
  sGroupId VARCHAR(10) NOT NULL,
  sFolioType VARCHAR(7) NOT NULL DEFAULT 'OFFLINE',
  sHoldingMode VARCHAR(2) NOT NULL DEFAULT '',
  sTransactionMode CHAR(1) NOT NULL DEFAULT 'P',
  nStatus INT NOT NULL DEFAULT 1,
  sNewFolioNo VARCHAR(20) NOT NULL DEFAULT '',
  sModifiedBy VARCHAR(20) NOT NULL DEFAULT '',
  dtModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (sAMCCode, sFolioNo),
  KEY (sUserId, sGroupId)
);

-- The second and third holders of a joint folio (sApplicantCode MF-2, MF-3).
CREATE TABLE IF NOT EXISTS tbl_MFFolioApplicant (
  sAMCCode VARCHAR(15) NOT NULL,
  sFolioNo VARCHAR(20) NOT NULL,
  sApplicantCode VARCHAR(5) NOT NULL,
  sFirstName VARCHAR(50) NOT NULL DEFAULT '',
  sLastName VARCHAR(50) NOT NULL DEFAULT '',
  sPANNo VARCHAR(10) NOT NULL DEFAULT '',
  PRIMARY KEY (sAMCCode, sFolioNo, sApplicantCode)
);

CREATE TABLE IF NOT EXISTS tbl_MFUnitHolding (
  nUnitId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  sUserId VARCHAR(10) NOT NULL,
  sGroupId VARCHAR(10) NOT NULL,
  nExchangeCode INT NOT NULL,
  sAMCCode VARCHAR(15) NOT NULL,
  nSchemeCode INT NOT NULL,
  sFolioNo VARCHAR(20) NOT NULL,
  sISIN VARCHAR(12) NOT NULL DEFAULT '',
  nBalanceUnits DECIMAL(18,4) NOT NULL DEFAULT 0,
  nAvgPurchasePrice DECIMAL(18,4) NOT NULL DEFAULT 0,
  nCostValue DECIMAL(18,2) NOT NULL DEFAULT 0,
  sFolioType VARCHAR(7) NOT NULL DEFAULT 'OFFLINE',
  sTransactionMode CHAR(1) NOT NULL DEFAULT 'P',
  sRemarks VARCHAR(255) NOT NULL DEFAULT '',
  sEnteredBy VARCHAR(20) NOT NULL DEFAULT '',
  dtModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  UNIQUE KEY (sUserId, sGroupId, nExchangeCode, nSchemeCode, sFolioNo),
  KEY (sAMCCode, sFolioNo)
);

-- nPledgedUnits: units that may not be sold (kept back when units are replaced or subtracted).
CREATE TABLE IF NOT EXISTS tbl_MFDPHolding (
  sGroupId VARCHAR(10) NOT NULL,
  sUserId VARCHAR(10) NOT NULL,
  sBenId VARCHAR(16) NOT NULL,
  sISIN VARCHAR(12) NOT NULL,
  nUnits DECIMAL(18,4) NOT NULL DEFAULT 0,
  nPledgedUnits DECIMAL(18,4) NOT NULL DEFAULT 0,
  sRemarks VARCHAR(200) NOT NULL DEFAULT '',
  nModifiedBy INT NULL,
  dtModifiedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (sGroupId, sUserId, sBenId, sISIN)
);

-- The DP holdings file (8 columns, header skipped) as bcp loads it through VW_MF_TempHolding; nRowNo
-- numbers its rows from 1.
CREATE TABLE IF NOT EXISTS tbl_MFTempHolding (
  nRowNo INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  sGroupId VARCHAR(10) NOT NULL DEFAULT '',
  sUserId VARCHAR(10) NOT NULL DEFAULT '',
  sBenId VARCHAR(16) NOT NULL DEFAULT '',
  sISIN VARCHAR(12) NOT NULL DEFAULT '',
  sUnits VARCHAR(20) NOT NULL DEFAULT '',
  sAction VARCHAR(5) NOT NULL DEFAULT '',
  sRemarks VARCHAR(200) NOT NULL DEFAULT '',
  sAvgPurchasePrice VARCHAR(20) NOT NULL DEFAULT ''
);
CREATE OR REPLACE VIEW VW_MF_TempHolding AS
  SELECT sGroupId, sUserId, sBenId, sISIN, sUnits, sAction, sRemarks, sAvgPurchasePrice FROM tbl_MFTempHolding;
