-- 005's REST API over a client's unit holdings (tbl_MFUnitHolding, db/mf_holdings.sql): valued at the
-- scheme's latest NAV, grouped by AMC, by scheme type (the scheme's sub-option, as the order packets
-- carry it) or scheme by scheme, each with its total. The admin flag and the product are not used.
DELIMITER //

-- The user's holdings with units left (t_MFHolding), at cost and at the latest NAV.
CREATE OR REPLACE PROCEDURE stp_MFAPIUserHoldings(p_UserId VARCHAR(10), p_GroupId VARCHAR(10))
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE t_MFHolding SELECT h.sAMCCode, a.sAMCName, h.nSchemeCode, m.sSchemeName, m.sSubOptionCode AS sSchemeType,
      o.sSubOptionName AS sSchemeTypeName, h.sFolioNo, h.nBalanceUnits, h.nAvgPurchasePrice, h.nCostValue, n.nNAV, n.dtNAVDate,
      ROUND(h.nBalanceUnits * IFNULL(n.nNAV, 0), 2) AS nMarketValue
    FROM tbl_MFUnitHolding h JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = h.nSchemeCode LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = h.sAMCCode
    LEFT JOIN tbl_MFSubOptionMaster o ON o.sSubOptionCode = m.sSubOptionCode
    LEFT JOIN tbl_MFNAVDetails n ON n.nSchemeCode = h.nSchemeCode AND n.dtNAVDate = (SELECT MAX(dtNAVDate) FROM tbl_MFNAVDetails WHERE nSchemeCode = h.nSchemeCode)
    WHERE h.sUserId = p_UserId AND h.sGroupId = p_GroupId AND h.nBalanceUnits > 0;
END //

-- AMC: 0 by AMC, 1 the total; SC: 0 by scheme type, 1 the total; POR: 0 the total, 1 by AMC, 2 by scheme type.
CREATE OR REPLACE PROCEDURE stp_MFUnitHoldAndPortfolioSummary(p_UserId VARCHAR(10), p_GroupId VARCHAR(10), p_Type VARCHAR(3), p_IsAdmin BOOLEAN,
  p_ProductCode INT)
BEGIN
  CALL stp_MFAPIUserHoldings(p_UserId, p_GroupId);
  IF p_Type = 'POR' THEN
    SELECT COUNT(DISTINCT nSchemeCode) AS nSchemeCount, SUM(nCostValue) AS nCostValue, SUM(nMarketValue) AS nMarketValue,
      SUM(nMarketValue) - SUM(nCostValue) AS nGainLoss FROM t_MFHolding HAVING COUNT(*) > 0;
  END IF;
  IF p_Type IN ('AMC', 'POR') THEN
    SELECT sAMCCode, sAMCName, SUM(nCostValue) AS nCostValue, SUM(nMarketValue) AS nMarketValue, SUM(nMarketValue) - SUM(nCostValue) AS nGainLoss
      FROM t_MFHolding GROUP BY sAMCCode, sAMCName ORDER BY sAMCCode;
  END IF;
  IF p_Type IN ('SC', 'POR') THEN
    SELECT sSchemeType, sSchemeTypeName, SUM(nCostValue) AS nCostValue, SUM(nMarketValue) AS nMarketValue, SUM(nMarketValue) - SUM(nCostValue) AS nGainLoss
      FROM t_MFHolding GROUP BY sSchemeType, sSchemeTypeName ORDER BY sSchemeType;
  END IF;
  IF p_Type IN ('AMC', 'SC') THEN
    SELECT SUM(nCostValue) AS nCostValue, SUM(nMarketValue) AS nMarketValue, SUM(nMarketValue) - SUM(nCostValue) AS nGainLoss FROM t_MFHolding HAVING COUNT(*) > 0;
  END IF;
END //

-- 0 the user's holdings scheme by scheme (of an AMC and scheme type, when given); 1 their total.
CREATE OR REPLACE PROCEDURE stp_MFAPIGetSchemeWiseUnitHolding(p_UserId VARCHAR(10), p_GroupId VARCHAR(10), p_IsAdmin BOOLEAN, p_AMCCode VARCHAR(15),
  p_SchemeType VARCHAR(20), p_ProductCode INT)
BEGIN
  CALL stp_MFAPIUserHoldings(p_UserId, p_GroupId);
  DELETE FROM t_MFHolding WHERE (IFNULL(p_AMCCode, '0') NOT IN ('', '0') AND sAMCCode <> p_AMCCode)
    OR (IFNULL(p_SchemeType, '0') NOT IN ('', '0') AND IFNULL(sSchemeType, '') <> p_SchemeType);
  SELECT * FROM t_MFHolding ORDER BY sAMCCode, sSchemeName, sFolioNo;
  SELECT SUM(nCostValue) AS nCostValue, SUM(nMarketValue) AS nMarketValue, SUM(nMarketValue) - SUM(nCostValue) AS nGainLoss FROM t_MFHolding HAVING COUNT(*) > 0;
END //

DELIMITER ;
