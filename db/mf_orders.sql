-- MF orders (AMC.SubmitTransaction, Scheme.SaveTransaction, TransactionDetails, MFManager's tracking and
-- eBuzz alerts): an order is one row of tbl_MFTransaction; a switch or STP out-leg (SO, TO) has its
-- in-leg (SI, TI) beside it under the same base number; a SIP, SWP or STP registration keeps its
-- instalment state in tbl_MFSystematicTransaction under its base number. A client is known by the web
-- admin's user record (nUserUniqueId; user and group id from webadmin.tbl_WAUserMaster); folios and unit
-- holdings are those of db/mf_holdings.sql. nOrderStatus: 1 placed, 2 exported, 4 cancelled, 5 rejected.
-- Dates come in as the code writes them, dd-MMM-yyyy hh:mm:ss AM/PM. A NULL value is one not given.
CREATE TABLE IF NOT EXISTS tbl_MFTransaction (
  nTransactionNo INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  nBaseTransactionNo INT NULL,
  nInTransactionNo INT NULL,
  nInstallmentId INT NOT NULL DEFAULT 1,
  nSubTransactionId INT NOT NULL DEFAULT 1,
  sPGRefNo VARCHAR(30) NOT NULL DEFAULT '',
  nExchangeCode INT NOT NULL,
  nSchemeCode INT NOT NULL,
  nPrevSchemeCode INT NULL,
  nUserUniqueId INT NOT NULL,
  sTransactionType VARCHAR(6) NOT NULL,
  sSubTransactionType VARCHAR(20) NOT NULL DEFAULT '',
  sPurchaseType VARCHAR(1) NOT NULL DEFAULT '',
  sTransactionMode VARCHAR(2) NOT NULL DEFAULT 'P',
  sClientAccountNo VARCHAR(20) NOT NULL DEFAULT '',
  nAppAmount DECIMAL(18,2) NOT NULL DEFAULT 0,
  nAppUnits DECIMAL(18,4) NOT NULL DEFAULT 0,
  nAppPrice DECIMAL(18,4) NOT NULL DEFAULT 0,
  sCloseAccount VARCHAR(1) NOT NULL DEFAULT '',
  sOption VARCHAR(10) NOT NULL DEFAULT '',
  nOrderStatus INT NOT NULL DEFAULT 1,
  dtEntryTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  dtTransactionDateTime DATETIME NOT NULL,
  sAdminWAUserId VARCHAR(20) NOT NULL DEFAULT '',
  sRemarks VARCHAR(255) NOT NULL DEFAULT '',
  sClientIP VARCHAR(50) NOT NULL DEFAULT '',
  sServerIP VARCHAR(50) NOT NULL DEFAULT '',
  sSubBrokerId VARCHAR(20) NOT NULL DEFAULT '',
  sEUINCode VARCHAR(10) NOT NULL DEFAULT '',
  sEUINDeclaration VARCHAR(1) NOT NULL DEFAULT '',
  sBankId VARCHAR(20) NOT NULL DEFAULT '',
  sBankAccountNo VARCHAR(30) NOT NULL DEFAULT '',
  nTransactionCharges DECIMAL(18,2) NOT NULL DEFAULT 0,
  nOrderChannel INT NOT NULL DEFAULT 0,
  bPostCutOffOrder BOOLEAN NOT NULL DEFAULT FALSE,
  bParkOrder BOOLEAN NOT NULL DEFAULT FALSE,
  sOrderSource VARCHAR(20) NOT NULL DEFAULT '',
  sBSEUCCMode VARCHAR(3) NOT NULL DEFAULT '',
  sMandateId VARCHAR(30) NOT NULL DEFAULT '',
  bSIPFirstOrderToday BOOLEAN NOT NULL DEFAULT FALSE,
  sManagerIP VARCHAR(50) NOT NULL DEFAULT '',
  sClientAccountCode VARCHAR(30) NOT NULL DEFAULT '',
  sInitiatedFrom VARCHAR(20) NOT NULL DEFAULT '',
  sModifiedFrom VARCHAR(20) NOT NULL DEFAULT '',
  sRejectionReason VARCHAR(255) NOT NULL DEFAULT '',
  sExchOrderNo VARCHAR(30) NOT NULL DEFAULT '',
  sCancelledBy VARCHAR(20) NOT NULL DEFAULT '',
  dtCancelledTime DATETIME NULL,
  KEY (nBaseTransactionNo),
  KEY (nUserUniqueId)
);

CREATE TABLE IF NOT EXISTS tbl_MFSystematicTransaction (
  nTransactionNo INT NOT NULL PRIMARY KEY,
  sFrequency VARCHAR(2) NOT NULL,
  nTotalDues INT NOT NULL,
  nInstallmentId INT NOT NULL,
  nRemainingDues INT NOT NULL,
  dtStartDate DATETIME NOT NULL,
  dtNextTransactionDate DATETIME NOT NULL,
  nInstallmentAmount DECIMAL(18,2) NOT NULL,
  nConsFailedAttempts INT NOT NULL DEFAULT 0,
  sSIPRegNo VARCHAR(30) NOT NULL DEFAULT '',
  nSysStatus INT NOT NULL
);

DELIMITER //

CREATE OR REPLACE FUNCTION fn_MFOrderDate(p_Date VARCHAR(40)) RETURNS DATETIME DETERMINISTIC
RETURN STR_TO_DATE(p_Date, '%d-%b-%Y %h:%i:%s %p') //

-- A client's unique id in the web admin's user records.
CREATE OR REPLACE FUNCTION fn_MFUserUniqueId(p_UserId VARCHAR(50), p_GroupId VARCHAR(50)) RETURNS INT DETERMINISTIC
RETURN (SELECT nUserUniqueId FROM webadmin.tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId) //

-- The order-shaped scheme details (Scheme's constructors, through stp_MFGetSchemeDetails for a type
-- other than A): 0 the scheme with its fund details, latest NAV and the allocation modes the exchange
-- takes (1, the AMC's RTA: physical only); 1 the rules of the type (P, R, SIP, STP, SWP or Switch),
-- one row per frequency for SIP, STP and SWP, AvailFreq the frequencies ('|'-joined but on BSE).
-- InsSchemeCode is the exchange code again: read where the scheme is a switch's or STP's target.
CREATE OR REPLACE PROCEDURE stp_MFGetSchemeOrderDetails(p_ExchangeCode INT, p_SchemeCode INT, p_TransactionType VARCHAR(10))
BEGIN
  DECLARE v_ExchSchemeCode VARCHAR(30) DEFAULT (SELECT MIN(sExchSchemeCode) FROM tbl_MFExchangeSchemeMaster WHERE nExchangeCode = p_ExchangeCode
    AND nSchemeCode = p_SchemeCode);
  SELECT m.nSchemeCode, m.sAMCSchemeCode, v_ExchSchemeCode AS sSchemeCode, m.sSchemeName, m.sAMCCode, a.sAMCName, m.sPlanCode, p.sPlanName, m.sOptionCode,
    o.sOptionName, m.sSubOptionCode, s.sSubOptionName, a.sRTACode, n.nNAV AS sNAV, n.dtNAVDate, f.sSchemeBankName, f.sSchemeBankAccountNo,
    IF(p_ExchangeCode = 1, 'P', 'DP') AS sTransactionMode, f.sIFSCCode, f.sSchemeBankBranch, NULL AS SchemePlan, f.dtLaunchDate, f.dtEndDate,
    m.nDeleteFlag, m.bNRIAllowed, m.bNFO, m.bTaxSaving, x.sLockInPeriod, v_ExchSchemeCode AS InsSchemeCode
    FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode LEFT JOIN tbl_MFPlanMaster p ON p.sPlanCode = m.sPlanCode
    LEFT JOIN tbl_MFOptionMaster o ON o.sOptionCode = m.sOptionCode LEFT JOIN tbl_MFSubOptionMaster s ON s.sSubOptionCode = m.sSubOptionCode
    LEFT JOIN tbl_MFSchemeFundDetails f ON f.nSchemeCode = m.nSchemeCode LEFT JOIN tbl_MFSchemeOthers x ON x.nSchemeCode = m.nSchemeCode
    LEFT JOIN tbl_MFNAVDetails n ON n.nSchemeCode = m.nSchemeCode AND n.dtNAVDate = (SELECT MAX(dtNAVDate) FROM tbl_MFNAVDetails WHERE nSchemeCode = m.nSchemeCode)
    WHERE m.nSchemeCode = p_SchemeCode;
  SELECT m.nSchemeCode, t.nFlag, u.sPurchaseCutOffTime, u.nMinPurchaseAmountForNewInvestors, u.nPurchaseMultiplesAmountForNewInvestors,
    u.nAddInInvestmentAmountForExistingInvestors, u.nAdditionAllInvestmentMultiplesForExistingInvestors, u.nMaxPurchaseAmount,
    r.sRedeemCutOffTime, r.nMinRedeemAmount, r.nRedeemMultiplesAmount, r.nMinBalanceAmount, r.nMinRedeemUnits, r.nRedeemMultiplesUnits,
    r.nMinBalanceUnits, r.nMaxRedeemUnits, r.nMaxRedeemAmount, IF(p_TransactionType = 'Switch', w.nSettlementDays, r.nSettlementDays) AS nSettlementDays,
    IF(p_ExchangeCode = 3, q.sFrequency, (SELECT GROUP_CONCAT(sFrequency ORDER BY sFrequency SEPARATOR '|') FROM tbl_MFSchemeFrequency
      WHERE nSchemeCode = m.nSchemeCode AND sTransType = p_TransactionType)) AS AvailFreq,
    IF(p_TransactionType = 'SIP', u.sPurchaseCutOffTime, r.sRedeemCutOffTime) AS CutOffTime, q.sFrequency AS Frequency,
    q.sMinAmount AS MinInstallmentAmount, q.sMinInstallments AS MinNoOfInstallment, q.sStartDates AS StartDate, i.sSIPMinEligibleAmount,
    CAST(NULLIF(v.sSTPOutFixedFlag, '') AS SIGNED) AS sSTPOutFixedFlag, CAST(NULLIF(v.sSTPOuCapAppFlag, '') AS SIGNED) AS sSTPOuCapAppFlag,
    CAST(NULLIF(v.sSTPInFlag, '') AS SIGNED) AS sSTPInFlag, v.sSTPMinBalanceAmount, CAST(NULLIF(d.sSWPFixedFlag, '') AS SIGNED) AS sSWPFixedFlag,
    CAST(NULLIF(d.sSWPCapAppFlag, '') AS SIGNED) AS sSWPCapAppFlag, d.sSWPMinBalanceAmount, CAST(w.bSwitchInFlag AS SIGNED) AS bSwitchInFlag,
    CAST(w.bSwitchOutFlag AS SIGNED) AS bSwitchOutFlag, w.sSwitchCutoffTime AS sSwitchCutOffTime,
    NULL AS nMinimumGap, NULL AS nMaximumGap, NULL AS nInstallmentGap, NULL AS nStatus
    FROM tbl_MFSchemeMaster m LEFT JOIN tbl_MFSchemeTransactionType t ON t.nSchemeCode = m.nSchemeCode AND t.sTransType = p_TransactionType
    LEFT JOIN tbl_MFSchemePurchase u ON u.nSchemeCode = m.nSchemeCode LEFT JOIN tbl_MFSchemeRedeem r ON r.nSchemeCode = m.nSchemeCode
    LEFT JOIN tbl_MFSchemeFrequency q ON q.nSchemeCode = m.nSchemeCode AND q.sTransType = p_TransactionType
    LEFT JOIN tbl_MFSchemeSIP i ON i.nSchemeCode = m.nSchemeCode LEFT JOIN tbl_MFSchemeSTP v ON v.nSchemeCode = m.nSchemeCode
    LEFT JOIN tbl_MFSchemeSWP d ON d.nSchemeCode = m.nSchemeCode LEFT JOIN tbl_MFSchemeSwitch w ON w.nSchemeCode = m.nSchemeCode
    WHERE m.nSchemeCode = p_SchemeCode ORDER BY q.sFrequency;
END //

-- A client's folio context for an order (FolioDetails, through MFManager.GetUserAMCDetails), read by
-- position: 0 the folio given when it is the client's at the AMC; 1 nOrderCount, the client's orders
-- at the AMC not yet done (placed or exported); 2 the AMC's folio and BSE SIP flags; 3 the client's
-- units of the scheme per folio; 4 the client's folios at the AMC; 9 EUINs (none are kept: empty),
-- 11 the brokerage, 12 the exchange gateway's status (db/mf_starmf.sql), 13 the client's registered
-- mandates, nBalAmount what the SIPs not cancelled or rejected leave of each. 5 to 8 and 10 are not
-- read by the order path.
CREATE OR REPLACE PROCEDURE stp_MFGetUserAMCDetails(p_ExchangeCode INT, p_SchemeCode VARCHAR(20), p_UserId VARCHAR(50), p_GroupId VARCHAR(50),
  p_AMCCode VARCHAR(15), p_FolioNo VARCHAR(20), p_XPlazaGroupId VARCHAR(10), p_AllocationMode VARCHAR(2), p_SchemeFlag VARCHAR(1),
  p_TransactionType VARCHAR(6), p_TransactionNo VARCHAR(20))
BEGIN
  SELECT sFolioNo AS sClientAccountNo FROM tbl_MFFolio
    WHERE sUserId = p_UserId AND sGroupId = p_GroupId AND sAMCCode = p_AMCCode AND sFolioNo = p_FolioNo AND nStatus = 1;
  SELECT COUNT(*) AS nOrderCount FROM tbl_MFTransaction t JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode
    WHERE t.nUserUniqueId = fn_MFUserUniqueId(p_UserId, p_GroupId) AND m.sAMCCode = p_AMCCode AND t.nOrderStatus IN (1, 2);
  SELECT sMandateFolioNo, nBSEXSIP, nBSEISIP FROM tbl_MFAMCMaster WHERE sAMCCode = p_AMCCode;
  SELECT sFolioNo AS sClientAccountNo, 'A' AS nFreshOrAddln, SUM(nBalanceUnits) AS nUnits FROM tbl_MFUnitHolding
    WHERE sUserId = p_UserId AND sGroupId = p_GroupId AND sAMCCode = p_AMCCode AND nSchemeCode = p_SchemeCode GROUP BY sFolioNo;
  SELECT sFolioNo AS sClientAccountNo FROM tbl_MFFolio WHERE sUserId = p_UserId AND sGroupId = p_GroupId AND sAMCCode = p_AMCCode AND nStatus = 1;
  SELECT 1 FROM DUAL WHERE FALSE;
  SELECT 1 FROM DUAL WHERE FALSE;
  SELECT 1 FROM DUAL WHERE FALSE;
  SELECT 1 FROM DUAL WHERE FALSE;
  SELECT 0 AS nExchangeCode, '' AS sEUINCode, 0 AS nDefault FROM DUAL WHERE FALSE;
  SELECT 1 FROM DUAL WHERE FALSE;
  SELECT nBrokerageType, nFlatValue, nPercentage FROM tbl_MFBrokerage;
  SELECT nGatewayStatus FROM tbl_MFExchangeGateway WHERE nExchangeCode = p_ExchangeCode ORDER BY nGatewayStatus DESC LIMIT 1;
  SELECT d.sMandateId, d.sMandateType, d.nAmount - IFNULL((SELECT SUM(nAppAmount) FROM tbl_MFTransaction WHERE sMandateId = d.sMandateId
      AND sTransactionType = 'SIP' AND nOrderStatus NOT IN (4, 5)), 0) AS nBalAmount
    FROM tbl_MFMandateDetails d WHERE d.sClientID = p_UserId AND d.sLoginGroupId = p_GroupId AND d.sMandateId <> '';
END //

-- Mode 2 changes the order p_TransactionSeqNo (a switch's or STP's new target goes to its in-leg, the
-- old one kept in nPrevSchemeCode); mode 3 cancels it (a StarMF order: db/mf_starmf_orders.sql keeps
-- what StarMF then answers); any other mode adds an order (an instalment of a registration when a
-- base number other than 0 is given: a manager's new order carries 0), with the in-leg of a switch or
-- STP and the registration of a SIP, SWP or STP. Gives the order's number.
CREATE OR REPLACE PROCEDURE stp_MFInsertUpdateTransaction(p_TransactionMode VARCHAR(2), p_TransactionSeqNo VARCHAR(20), p_BaseTransactionSeqNo VARCHAR(20),
  p_InTransactionSeqNo VARCHAR(20), p_InstallmentId INT, p_SubTransactionId INT, p_PGRefNo VARCHAR(30), p_ExchangeCode INT, p_SchemeCode VARCHAR(20),
  p_UserUniqueId VARCHAR(20), p_TransactionType VARCHAR(6), p_PurchaseType VARCHAR(1), p_AllocationMode VARCHAR(2), p_FolioNo VARCHAR(20),
  p_Amount DECIMAL(18,2), p_Units DECIMAL(18,4), p_NAV DECIMAL(18,4), p_CloseAccount VARCHAR(1), p_OrderStatus INT, p_EntryTime VARCHAR(40),
  p_TransactionDateTime VARCHAR(40), p_AdminWAUserId VARCHAR(20), p_Remarks VARCHAR(255), p_ClientIP VARCHAR(50), p_ServerIP VARCHAR(50),
  p_InSchemeCode VARCHAR(20), p_Option VARCHAR(10), p_InstallmentAmount DECIMAL(18,2), p_Frequency VARCHAR(2), p_StartingDate VARCHAR(40),
  p_NextTransactionDate DATETIME, p_EnrolmentPeriod INT, p_RemainingDues INT, p_SysStatus INT, p_SubBrokerId VARCHAR(20), p_EUINCode VARCHAR(10),
  p_EUINDeclaration VARCHAR(1), p_BankId VARCHAR(20), p_BankAccountNo VARCHAR(30), p_TransactionCharges DECIMAL(18,2), p_OrderChannel INT,
  p_PostCutOffOrder BOOLEAN, p_ParkOrder BOOLEAN, p_OrderSource VARCHAR(20), p_BSEUCCMode VARCHAR(3), p_MandateId VARCHAR(30),
  p_SubTransactionType VARCHAR(20), p_SIPFirstOrderToday BOOLEAN, p_ManagerIP VARCHAR(50), p_ClientAccountCode VARCHAR(30),
  p_InitiatedFrom VARCHAR(20), p_ModifiedFrom VARCHAR(20))
BEGIN
  DECLARE v_No INT DEFAULT NULLIF(p_TransactionSeqNo, '');
  DECLARE v_Base INT;
  IF p_TransactionMode = '2' THEN
    UPDATE tbl_MFTransaction SET sPGRefNo = IFNULL(p_PGRefNo, ''), sClientAccountNo = IFNULL(p_FolioNo, ''), nAppAmount = p_Amount, nAppUnits = p_Units,
      nAppPrice = p_NAV, sCloseAccount = IFNULL(p_CloseAccount, ''), sOption = IFNULL(p_Option, ''), nOrderStatus = p_OrderStatus,
      dtTransactionDateTime = fn_MFOrderDate(p_TransactionDateTime), sRemarks = IFNULL(p_Remarks, ''), sEUINCode = IFNULL(p_EUINCode, ''),
      sEUINDeclaration = IFNULL(p_EUINDeclaration, ''), sBankId = IFNULL(p_BankId, ''), sBankAccountNo = IFNULL(p_BankAccountNo, ''),
      sModifiedFrom = IFNULL(p_ModifiedFrom, '') WHERE nTransactionNo = v_No;
    UPDATE tbl_MFTransaction SET nPrevSchemeCode = nSchemeCode, nSchemeCode = p_InSchemeCode
      WHERE nBaseTransactionNo = (SELECT nBaseTransactionNo FROM tbl_MFTransaction WHERE nTransactionNo = v_No) AND sTransactionType IN ('SI', 'TI')
        AND IFNULL(p_InSchemeCode, '0') <> '0';
    UPDATE tbl_MFSystematicTransaction SET sFrequency = p_Frequency, nTotalDues = p_EnrolmentPeriod, nRemainingDues = p_RemainingDues,
      nInstallmentAmount = p_InstallmentAmount WHERE nTransactionNo = v_No;
  ELSEIF p_TransactionMode = '3' THEN
    CALL stp_MFSetOrderStatus(v_No, NULLIF(p_BaseTransactionSeqNo, ''), 4, p_AdminWAUserId, NULL, NULL);
  ELSE
    INSERT INTO tbl_MFTransaction (nInstallmentId, nSubTransactionId, sPGRefNo, nExchangeCode, nSchemeCode, nUserUniqueId, sTransactionType,
      sSubTransactionType, sPurchaseType, sTransactionMode, sClientAccountNo, nAppAmount, nAppUnits, nAppPrice, sCloseAccount, sOption, nOrderStatus,
      dtEntryTime, dtTransactionDateTime, sAdminWAUserId, sRemarks, sClientIP, sServerIP, sSubBrokerId, sEUINCode, sEUINDeclaration, sBankId,
      sBankAccountNo, nTransactionCharges, nOrderChannel, bPostCutOffOrder, bParkOrder, sOrderSource, sBSEUCCMode, sMandateId,
      bSIPFirstOrderToday, sManagerIP, sClientAccountCode, sInitiatedFrom, sModifiedFrom)
    VALUES (p_InstallmentId, p_SubTransactionId, IFNULL(p_PGRefNo, ''), p_ExchangeCode, p_SchemeCode, p_UserUniqueId, p_TransactionType,
      IFNULL(p_SubTransactionType, ''), IFNULL(p_PurchaseType, ''), IFNULL(p_AllocationMode, 'P'), IFNULL(p_FolioNo, ''), p_Amount, p_Units, p_NAV,
      IFNULL(p_CloseAccount, ''), IFNULL(p_Option, ''), p_OrderStatus, IFNULL(fn_MFOrderDate(p_EntryTime), NOW()), fn_MFOrderDate(p_TransactionDateTime),
      IFNULL(p_AdminWAUserId, ''), IFNULL(p_Remarks, ''), IFNULL(p_ClientIP, ''), IFNULL(p_ServerIP, ''), IFNULL(p_SubBrokerId, ''),
      IFNULL(p_EUINCode, ''), IFNULL(p_EUINDeclaration, ''), IFNULL(p_BankId, ''), IFNULL(p_BankAccountNo, ''), IFNULL(p_TransactionCharges, 0),
      IFNULL(p_OrderChannel, 0), IFNULL(p_PostCutOffOrder, FALSE), IFNULL(p_ParkOrder, FALSE), IFNULL(p_OrderSource, ''), IFNULL(p_BSEUCCMode, ''),
      IFNULL(p_MandateId, ''), IFNULL(p_SIPFirstOrderToday, FALSE), IFNULL(p_ManagerIP, ''), IFNULL(p_ClientAccountCode, ''),
      IFNULL(p_InitiatedFrom, ''), IFNULL(p_ModifiedFrom, ''));
    SET v_No = LAST_INSERT_ID(), v_Base = IFNULL(NULLIF(NULLIF(p_BaseTransactionSeqNo, ''), '0'), LAST_INSERT_ID());
    UPDATE tbl_MFTransaction SET nBaseTransactionNo = v_Base WHERE nTransactionNo = v_No;
    IF p_TransactionType IN ('SO', 'TO') AND IFNULL(p_InSchemeCode, '0') <> '0' THEN
      INSERT INTO tbl_MFTransaction (nBaseTransactionNo, nInstallmentId, nSubTransactionId, nExchangeCode, nSchemeCode, nUserUniqueId, sTransactionType,
        sSubTransactionType, sTransactionMode, sClientAccountNo, nAppAmount, nAppUnits, sCloseAccount, sOption, nOrderStatus, dtTransactionDateTime,
        sAdminWAUserId, sRemarks, sClientIP, sServerIP)
        SELECT v_Base, nInstallmentId, nSubTransactionId, nExchangeCode, p_InSchemeCode, nUserUniqueId, IF(p_TransactionType = 'SO', 'SI', 'TI'),
          sSubTransactionType, sTransactionMode, sClientAccountNo, nAppAmount, nAppUnits, sCloseAccount, sOption, nOrderStatus, dtTransactionDateTime,
          sAdminWAUserId, sRemarks, sClientIP, sServerIP FROM tbl_MFTransaction WHERE nTransactionNo = v_No;
      UPDATE tbl_MFTransaction SET nInTransactionNo = LAST_INSERT_ID() WHERE nTransactionNo = v_No;
    END IF;
    IF p_TransactionType IN ('SIP', 'SWP', 'STP', 'TO') THEN
      INSERT INTO tbl_MFSystematicTransaction (nTransactionNo, sFrequency, nTotalDues, nInstallmentId, nRemainingDues, dtStartDate,
        dtNextTransactionDate, nInstallmentAmount, nSysStatus)
      VALUES (v_Base, p_Frequency, p_EnrolmentPeriod, p_InstallmentId, p_RemainingDues, fn_MFOrderDate(p_StartingDate), p_NextTransactionDate,
        p_InstallmentAmount, p_SysStatus)
      ON DUPLICATE KEY UPDATE nInstallmentId = p_InstallmentId, nRemainingDues = p_RemainingDues, dtNextTransactionDate = p_NextTransactionDate;
    END IF;
  END IF;
  SELECT v_No;
END //

-- An order by number (and type, when given). Flag A: 0 the order (ClientCode its BSE UCC, sAccountNo
-- its bank account; nReinvestFlag its scheme's option as MFCommonMethods.GetDividendReinvestFlag maps
-- it; the exchange's side from db/mf_starmf_orders.sql), 1 its registration or, for a
-- switch, its in-leg (for SO, nSchemeCode is the in-leg's); P its payment reference; T its status;
-- O its order time (seconds from 1980).
CREATE OR REPLACE PROCEDURE stp_MFGetPlacedTransactionDetails(p_TransactionNo VARCHAR(20), p_TransactionType VARCHAR(6), p_Flag VARCHAR(1))
BEGIN
  DECLARE v_Time INT;
  IF p_Flag = 'P' THEN
    SELECT sPGRefNo FROM tbl_MFTransaction WHERE nTransactionNo = p_TransactionNo;
  ELSEIF p_Flag = 'T' THEN
    SELECT nOrderStatus FROM tbl_MFTransaction WHERE nTransactionNo = p_TransactionNo;
  ELSEIF p_Flag = 'O' THEN
    SELECT TIMESTAMPDIFF(SECOND, '1980-01-01', dtTransactionDateTime) INTO v_Time FROM tbl_MFTransaction WHERE nTransactionNo = p_TransactionNo;
    SELECT v_Time;
  ELSE
    CREATE OR REPLACE TEMPORARY TABLE t_MFOrder SELECT * FROM tbl_MFTransaction
      WHERE nTransactionNo = p_TransactionNo AND (IFNULL(p_TransactionType, '') = '' OR sTransactionType = p_TransactionType);
    SELECT t.nTransactionNo, t.nBaseTransactionNo, u.sUserId, u.sGroupId, t.nAppAmount, t.nAppPrice, t.nAppUnits, m.sAMCCode, t.nExchangeCode,
      t.nSchemeCode, m.sAMCSchemeCode, t.sTransactionType, t.sPGRefNo, t.nOrderStatus, t.sCloseAccount, a.sRTACode, t.sClientAccountNo,
      t.sPurchaseType, t.sTransactionMode, TIMESTAMPDIFF(SECOND, '1980-01-01', t.dtTransactionDateTime) AS nOrderTime, t.sRemarks, m.sSchemeName,
      g.sSchemeName AS TargetScheme, a.sAMCName, t.nAppPrice AS sNAV, t.sEUINCode, t.sEUINDeclaration, '' AS sDPType, IFNULL(u.sKYC = 'Y', FALSE) AS bKYC,
      t.nOrderChannel, t.sExchOrderNo AS nExchOrderNo, u.sBSEUCC AS ClientCode,
      (SELECT MIN(sExchSchemeCode) FROM tbl_MFExchangeSchemeMaster WHERE nExchangeCode = t.nExchangeCode AND nSchemeCode = t.nSchemeCode) AS `Exch Scheme Code`,
      t.sSubBrokerId AS `Sub Broker ARN Code`, t.dtExchOrderDate AS `Exch Order Date`, t.sBankAccountNo AS sAccountNo, '' AS `Min Redemption Flag`, t.sBSEUCCMode AS `BSE UCC Mode`, t.sMandateId AS `Manedate Id`,
      t.sSubTransactionType AS `Sub Transaction Type`, t.bSIPFirstOrderToday AS `SIP First Order`, a.nBSEXSIP AS `BSE XSIP Allowed`,
      a.nBSEISIP AS `BSE ISIP Allowed`, t.bPostCutOffOrder AS `Post CutOff Order`,
      CASE m.sOptionCode WHEN 'DR' THEN 'Y' WHEN 'DP' THEN 'N' WHEN 'GR' THEN 'Z' WHEN 'BO' THEN 'Z' ELSE '' END AS nReinvestFlag
      FROM t_MFOrder t JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode
      LEFT JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
      LEFT JOIN tbl_MFTransaction l ON l.nTransactionNo = t.nInTransactionNo LEFT JOIN tbl_MFSchemeMaster g ON g.nSchemeCode = l.nSchemeCode;
    SELECT s.sFrequency, s.nTotalDues, s.nInstallmentId, s.nRemainingDues, s.dtStartDate AS StartDate, s.dtNextTransactionDate,
      s.nConsFailedAttempts, s.sSIPRegNo, l.nTransactionNo AS nInTransactionNo, t.sOption, s.nInstallmentAmount, l.nSchemeCode AS nInSchemeCode,
      IF(t.sTransactionType = 'SO', l.nSchemeCode, t.nSchemeCode) AS nSchemeCode
      FROM t_MFOrder t LEFT JOIN tbl_MFSystematicTransaction s ON s.nTransactionNo = t.nBaseTransactionNo
      LEFT JOIN tbl_MFTransaction l ON l.nTransactionNo = t.nInTransactionNo
      WHERE s.nTransactionNo IS NOT NULL OR l.nTransactionNo IS NOT NULL;
  END IF;
END //

-- The placed order that an eBuzz alert tells of (MFManager.SendNewAndModOrdMsgToeBuzz).
CREATE OR REPLACE PROCEDURE stp_MFGetPlacedOrderDetails(p_TransactionNo INT)
BEGIN
  SELECT m.sSchemeName, t.dtTransactionDateTime, a.sAMCName, u.sUserId AS sLoginUserId, u.sGroupId AS sLoginGroupId, g.sSchemeName AS TargetScheme,
    t.sSubTransactionType
    FROM tbl_MFTransaction t JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode LEFT JOIN tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode
    LEFT JOIN webadmin.tbl_WAUserMaster u ON u.nUserUniqueId = t.nUserUniqueId
    LEFT JOIN tbl_MFTransaction l ON l.nTransactionNo = t.nInTransactionNo LEFT JOIN tbl_MFSchemeMaster g ON g.nSchemeCode = l.nSchemeCode
    WHERE t.nTransactionNo = p_TransactionNo;
END //

-- A switch-out's target scheme.
CREATE OR REPLACE PROCEDURE stp_MFSwitchTargetScheme(p_TransactionNo INT)
BEGIN
  SELECT g.sSchemeName FROM tbl_MFTransaction t JOIN tbl_MFTransaction l ON l.nTransactionNo = t.nInTransactionNo
    JOIN tbl_MFSchemeMaster g ON g.nSchemeCode = l.nSchemeCode WHERE t.nTransactionNo = p_TransactionNo;
END //

-- A modified switch's or STP's target: the old scheme, then the current one.
CREATE OR REPLACE PROCEDURE stp_MFModifiedTargetScheme(p_TransactionNo INT)
BEGIN
  SELECT g.nSchemeCode, g.sSchemeName FROM tbl_MFTransaction t JOIN tbl_MFTransaction l ON l.nTransactionNo = t.nInTransactionNo
    JOIN tbl_MFSchemeMaster g ON g.nSchemeCode = IFNULL(l.nPrevSchemeCode, l.nSchemeCode) WHERE t.nTransactionNo = p_TransactionNo
  UNION ALL
  SELECT g.nSchemeCode, g.sSchemeName FROM tbl_MFTransaction t JOIN tbl_MFTransaction l ON l.nTransactionNo = t.nInTransactionNo
    JOIN tbl_MFSchemeMaster g ON g.nSchemeCode = l.nSchemeCode WHERE t.nTransactionNo = p_TransactionNo;
END //

-- Cancels (4) or rejects (5, with its reason and exchange order number) an order with its in-leg and
-- registration. Ends with the order's own change, whose row count the callers read.
CREATE OR REPLACE PROCEDURE stp_MFSetOrderStatus(p_TransactionNo INT, p_BaseTransactionNo INT, p_Status INT, p_AdminId VARCHAR(20),
  p_Reason VARCHAR(255), p_ExchOrderNo VARCHAR(30))
BEGIN
  UPDATE tbl_MFSystematicTransaction SET nSysStatus = p_Status WHERE nTransactionNo = p_BaseTransactionNo
    AND (p_TransactionNo IS NULL OR p_TransactionNo = p_BaseTransactionNo);
  UPDATE tbl_MFTransaction SET nOrderStatus = p_Status, sCancelledBy = IFNULL(p_AdminId, ''), dtCancelledTime = NOW(),
    sRejectionReason = IFNULL(p_Reason, ''), sExchOrderNo = IFNULL(NULLIF(p_ExchOrderNo, ''), sExchOrderNo)
    WHERE nOrderStatus IN (1, 2) AND (nTransactionNo = p_TransactionNo OR (p_TransactionNo IS NULL AND nBaseTransactionNo = p_BaseTransactionNo)
      OR nTransactionNo = (SELECT nInTransactionNo FROM (SELECT nInTransactionNo FROM tbl_MFTransaction WHERE nTransactionNo = p_TransactionNo) o));
END //

CREATE OR REPLACE PROCEDURE stp_MFDeleteTransaction(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_TransactionNo INT, p_BaseTransactionNo VARCHAR(20),
  p_ExchangeCode INT, p_SchemeCode INT, p_TransactionType VARCHAR(6), p_AdminId VARCHAR(20))
BEGIN
  CALL stp_MFSetOrderStatus(p_TransactionNo, NULLIF(p_BaseTransactionNo, ''), 4, p_AdminId, NULL, NULL);
END //

-- TransactionDetails.CancelNormalTransaction passes 9 values, CancelPurchaseOrSIPTransaction 10
-- (the exchange order number last).
CREATE OR REPLACE PROCEDURE stp_MFRejectTransaction(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_TransactionNo INT, p_BaseTransactionNo VARCHAR(20),
  p_ExchangeCode INT, p_SchemeCode INT, p_TransactionType VARCHAR(6), p_AdminId VARCHAR(20), p_Reason VARCHAR(255), p_ExchOrderNo VARCHAR(30))
BEGIN
  CALL stp_MFSetOrderStatus(p_TransactionNo, NULLIF(p_BaseTransactionNo, ''), 5, p_AdminId, p_Reason, p_ExchOrderNo);
END //

-- Both legs of a switch, by its base number; p_Action CAN cancels, REC rejects. Scheme.SaveOrder
-- passes the time of the cancel as an eighth value, TransactionDetails 7 values.
CREATE OR REPLACE PROCEDURE stp_MFDeleteSwitchTransaction(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_ExchangeCode INT, p_BaseTransactionNo INT,
  p_AdminId VARCHAR(20), p_Action VARCHAR(3), p_Reason VARCHAR(255), p_Time VARCHAR(40))
BEGIN
  CALL stp_MFSetOrderStatus(NULL, p_BaseTransactionNo, IF(p_Action = 'REC', 5, 4), p_AdminId, p_Reason, NULL);
END //

-- An STP's instalment (its out-leg and in-leg), or, for the registration itself, the registration.
-- Scheme.SaveOrder passes 10 values (the time and where the change came from last), TransactionDetails 8.
CREATE OR REPLACE PROCEDURE stp_MFDeleteSTPTransaction(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_ExchangeCode INT, p_TransactionNo INT,
  p_BaseTransactionNo INT, p_AdminId VARCHAR(20), p_Action VARCHAR(3), p_Reason VARCHAR(255), p_Time VARCHAR(40), p_ModifiedFrom VARCHAR(20))
BEGIN
  CALL stp_MFSetOrderStatus(p_TransactionNo, p_BaseTransactionNo, IF(p_Action = 'REC', 5, 4), p_AdminId, p_Reason, NULL);
END //

DELIMITER ;
