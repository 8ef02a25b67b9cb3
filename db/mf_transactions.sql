-- Small look-ups a host makes on the MF database (MFManager, MFCommonMethods, AMC, FolioDetails,
-- TransactionDetails): on the orders of db/mf_orders.sql (their exchange side in db/mf_starmf_orders.sql),
-- the trigger book of db/mf_backoffice.sql, the folios of db/mf_holdings.sql, the schemes of
-- db/mf_scheme.sql, the profile templates of db/mf_profiles.sql and the web admin's user record. A NULL
-- value is one not given.
DELIMITER //

-- A profile template's columns, in their order.
CREATE OR REPLACE PROCEDURE stp_GetTemplateColumns(p_TemplateId INT)
BEGIN
  SELECT nTemplateId, nColumnId AS ColumnId, nColumnOrder FROM tbl_MFUserProfileTemplateColumn WHERE nTemplateId = p_TemplateId ORDER BY nColumnOrder;
END //

-- 1 once StarMF has answered the order request whose polling reference is given (MFManager writes it as
-- the order's number, '_' and the time; stp_MFUpdateExchangeResponse keeps it with the answer), else 0.
CREATE OR REPLACE PROCEDURE stp_MFCheckTransactionPoolingStatus(p_PollingRefNo VARCHAR(50))
BEGIN
  SELECT IF(EXISTS (SELECT 1 FROM tbl_MFTransaction WHERE nTransactionNo = SUBSTRING_INDEX(p_PollingRefNo, '_', 1)
    AND sTransPollingRefNo = p_PollingRefNo), 1, 0);
END //

-- What StarMF answered on an order.
CREATE OR REPLACE PROCEDURE stp_MFGetTransactionExchResponse(p_TransactionNo VARCHAR(20))
BEGIN
  SELECT nTransactionNo, nOrderStatus, sExchOrderNo, sExchRemarks, sRejectionReason, sPGExchangeURL FROM tbl_MFTransaction WHERE nTransactionNo = p_TransactionNo;
END //

-- An order's amount as it stands, before the change a modify brings.
CREATE OR REPLACE PROCEDURE stp_MFGetTransactionPrevAmount(p_TransactionNo VARCHAR(20))
BEGIN
  SELECT nAppAmount FROM tbl_MFTransaction WHERE nTransactionNo = p_TransactionNo;
END //

-- The web admin's user when it is an ODIN user (no row otherwise); whether it is one.
CREATE OR REPLACE PROCEDURE stp_MFChkODINUser(p_UserId VARCHAR(50), p_GroupId VARCHAR(50))
BEGIN
  SELECT sUserId, sGroupId, sManagerIP, sManagerVersion FROM webadmin.tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId AND bOdinUser;
END //

CREATE OR REPLACE PROCEDURE stp_MFGetLoginThruOdin(p_UserId VARCHAR(50), p_GroupId VARCHAR(50))
BEGIN
  SELECT bOdinUser FROM webadmin.tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId;
END //

-- A trigger order by its id, as TransactionDetails loads it.
CREATE OR REPLACE PROCEDURE stp_MFFetchTriggerDetails(p_TriggerId VARCHAR(20))
BEGIN
  SELECT t.nTriggerID, t.sClientId AS Clientid, t.sGroupId AS Groupid, t.nAmount, t.nRedeemUnits, m.sAMCCode, t.nExchangeCode, t.nSchemeCode,
    m.sAMCSchemeCode, t.sTransactionType, t.nStatus, t.sCloseAccount, t.sClientAccountNo, t.sPurchaseType, t.sTransactionMode, t.dRegistrationDate,
    t.sRemarks, t.nTriggerVal, t.nMarketSegmentId, t.nToken, t.nAutoFundAllocation
    FROM tbl_MFTriggerOrders t JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = t.nSchemeCode WHERE t.nTriggerID = p_TriggerId;
END //

-- The client's active online folios at the AMC.
CREATE OR REPLACE PROCEDURE stp_MFGetOnlineFolio(p_UserId VARCHAR(10), p_GroupId VARCHAR(10), p_AMCCode VARCHAR(15))
BEGIN
  SELECT sFolioNo AS sClientAccountNo FROM tbl_MFFolio
    WHERE sUserId = p_UserId AND sGroupId = p_GroupId AND sAMCCode = p_AMCCode AND sFolioType = 'ONLINE' AND nStatus = 1 ORDER BY sFolioNo;
END //

-- A folio named in an RTA feed: -1 no such folio at the AMC, -3 another client's, -4 inactive, else 1.
CREATE OR REPLACE PROCEDURE stp_MFValidateFolio(p_UserId VARCHAR(10), p_GroupId VARCHAR(10), p_AMCCode VARCHAR(15), p_FolioNo VARCHAR(20))
BEGIN
  DECLARE v_Result INT DEFAULT -1;
  SELECT IF(sUserId <> p_UserId OR sGroupId <> p_GroupId, -3, IF(nStatus <> 1, -4, 1)) INTO v_Result FROM tbl_MFFolio
    WHERE sAMCCode = p_AMCCode AND sFolioNo = p_FolioNo;
  SELECT v_Result;
END //

-- The AMC's active schemes of the group's AMCs that allow the transaction type, but the one excluded.
CREATE OR REPLACE PROCEDURE stp_MFGetSchemeListAMCWise(p_AMCCode VARCHAR(15), p_XPlazaGroupId VARCHAR(10), p_ExcludeSchemeCode VARCHAR(20),
  p_TransactionType VARCHAR(6))
BEGIN
  SELECT m.nSchemeCode, m.sSchemeName, m.sAMCSchemeCode FROM tbl_MFSchemeMaster m
    WHERE m.sAMCCode = p_AMCCode AND m.nDeleteFlag = 1 AND fn_MFGroupAMC(p_XPlazaGroupId, m.sAMCCode)
      AND m.nSchemeCode <> IFNULL(NULLIF(p_ExcludeSchemeCode, ''), 0)
      AND (IFNULL(p_TransactionType, '') = '' OR EXISTS (SELECT 1 FROM tbl_MFSchemeTransactionType t WHERE t.nSchemeCode = m.nSchemeCode
        AND t.sTransType = p_TransactionType AND t.nFlag = 1))
    ORDER BY m.sSchemeName;
END //

-- The in-leg of an STP's or a switch's out-leg (of that type, when given).
CREATE OR REPLACE PROCEDURE stp_MFGetTransactionMappedSTPInDetails(p_TransactionNo VARCHAR(20), p_TransactionType VARCHAR(6))
BEGIN
  SELECT l.nTransactionNo FROM tbl_MFTransaction t JOIN tbl_MFTransaction l ON l.nTransactionNo = t.nInTransactionNo
    WHERE t.nTransactionNo = p_TransactionNo AND (IFNULL(p_TransactionType, '') = '' OR t.sTransactionType = p_TransactionType);
END //

CREATE OR REPLACE PROCEDURE stp_MFGetTransactionMappedSwitchInDetails(p_TransactionNo VARCHAR(20), p_TransactionType VARCHAR(6))
CALL stp_MFGetTransactionMappedSTPInDetails(p_TransactionNo, p_TransactionType) //

CREATE OR REPLACE PROCEDURE stp_MFGetTransactionSubTransType(p_TransactionNo VARCHAR(20))
BEGIN
  SELECT sTransactionType FROM tbl_MFTransaction WHERE nTransactionNo = p_TransactionNo;
END //

-- The order of that type and instalment under a base number (an STP instalment's out-leg, whose number
-- the RTA files give its in-leg).
CREATE OR REPLACE PROCEDURE stp_MFGetExportSTPInDetails(p_BaseTransactionNo VARCHAR(20), p_TransactionType VARCHAR(6), p_InstallmentId VARCHAR(10))
BEGIN
  SELECT nTransactionNo FROM tbl_MFTransaction WHERE nBaseTransactionNo = p_BaseTransactionNo AND sTransactionType = p_TransactionType
    AND nInstallmentId = p_InstallmentId ORDER BY nTransactionNo;
END //

-- The next transaction reference number, from the counters of stp_GetNewUniqueId (db/mf_backoffice.sql).
CREATE OR REPLACE PROCEDURE stp_MFGetUniqueTransactionNo()
CALL stp_GetNewUniqueId('MF', 'TransactionNo', NULL) //

DELIMITER ;
