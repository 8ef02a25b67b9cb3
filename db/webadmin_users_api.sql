-- The web admin's side of 005's REST API (MFDataFetcher, MFManager): the user check that nearly every
-- call runs first (nWAUserId is the user's nUserUniqueId, the id MF profiles are kept under), the user's
-- UCC details for an order, the user's details for the MF service, the EUINs of the user's broker, a
-- profile's schemes and scheme NAVs. The users are db/webadmin_users.sql's (this file loads after it);
-- schemes, AMCs, profiles and NAVs are read from the mf database. A user's mobile number and e-mail are
-- kept GZip-compressed for the MF service (bMobileNo, bEmailId), as it reads them back.
ALTER TABLE tbl_WAUserMaster ADD COLUMN IF NOT EXISTS bMobileNo BLOB NULL, ADD COLUMN IF NOT EXISTS bEmailId BLOB NULL;

-- The EUINs (employee unique ids) of a broker's staff; cDefault 'Y' the one used by default.
CREATE TABLE IF NOT EXISTS tbl_WAEUINMaster (
  sBrokerCode VARCHAR(20) NOT NULL,
  sEUINCode VARCHAR(10) NOT NULL,
  sEmployeeName VARCHAR(100) NOT NULL DEFAULT '',
  cDefault CHAR(1) NOT NULL DEFAULT 'N',
  PRIMARY KEY (sBrokerCode, sEUINCode)
);

DELIMITER //

CREATE OR REPLACE PROCEDURE stp_WAGetUserGroupIdUsingAPI(p_UserId VARCHAR(50), p_GroupId VARCHAR(50))
BEGIN
  SELECT nUserUniqueId AS nWAUserId, sUserId, sGroupId FROM tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId;
END //

-- 0 ErrorFlag (N, or Y with ErrorMessage: unknown user or scheme); 1 the user's BSE UCC mode; 2 the
-- scheme's option and type (its sub-option, the import's SchemeType).
CREATE OR REPLACE PROCEDURE stp_WAGetUserUCCDetail(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_SchemeCode INT)
BEGIN
  DECLARE v_Error VARCHAR(100) DEFAULT CASE
    WHEN NOT EXISTS (SELECT 1 FROM tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId) THEN 'User Id not exists'
    WHEN NOT EXISTS (SELECT 1 FROM mf.tbl_MFSchemeMaster WHERE nSchemeCode = p_SchemeCode) THEN 'Scheme Code is invalid'
    ELSE '' END;
  SELECT IF(v_Error = '', 'N', 'Y') AS ErrorFlag, v_Error AS ErrorMessage;
  SELECT nBSEUCCMode FROM tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId;
  SELECT sOptionCode, sSubOptionCode AS sSchemeType FROM mf.tbl_MFSchemeMaster WHERE nSchemeCode = p_SchemeCode;
END //

-- 0 the user (ErrorFlag Y for an inactive one); 1 personal details with the compressed MobileNo and
-- Email; 2 bank accounts; 3 DP accounts; 4 the MF UCC settings.
CREATE OR REPLACE PROCEDURE stp_WAGetUserListForMFservice(p_UserId VARCHAR(50), p_GroupId VARCHAR(50))
BEGIN
  SELECT sUserId, sGroupId, sApplicantId, sFirstName, sLastName, sPANNo, sDOB, cUserType, nStatus,
    IF(nStatus = 1, 'N', 'Y') AS ErrorFlag, IF(nStatus = 1, '', 'User is not active') AS ErrorMessage
    FROM tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId;
  SELECT sFirstName, sLastName, sFHName, sOccupation, sAddress1, sAddress2, sAddress3, sCity, sPIN, bMobileNo AS MobileNo, bEmailId AS Email
    FROM tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId;
  SELECT b.sBankId, b.sAccountNo, b.sAccountType, b.sBranchName, b.sBranchCity, b.cDefaultBank
    FROM tbl_WAUserBankDetails b JOIN tbl_WAUserMaster u ON u.sApplicantId = b.sApplicantId
    WHERE u.sUserId = p_UserId AND u.sGroupId = p_GroupId ORDER BY b.cDefaultBank = 'Y' DESC, b.sBankId;
  SELECT d.sDPId, d.sClientBeneficiaryId, d.nExchangeNo, d.sDefaultDP
    FROM tbl_DPMapping d JOIN tbl_WAUserMaster u ON u.sUserId = d.sUserId
    WHERE u.sUserId = p_UserId AND u.sGroupId = p_GroupId ORDER BY d.sDefaultDP = 'Y' DESC, d.sDPId;
  SELECT nBSEUCCMode, nExchangeAllowed FROM tbl_WAUserMaster WHERE sUserId = p_UserId AND sGroupId = p_GroupId;
END //

-- The EUINs of the user's broker (tbl_BrokerMapping), the default one first.
CREATE OR REPLACE PROCEDURE stp_WAGetEUINBrokerDetail(p_UserId VARCHAR(50), p_GroupId VARCHAR(50))
BEGIN
  SELECT e.sBrokerCode, e.sEUINCode, e.sEmployeeName, e.cDefault
    FROM tbl_WAEUINMaster e JOIN tbl_BrokerMapping b ON b.sBrokerCode = e.sBrokerCode
    JOIN tbl_WAUserMaster u ON u.sUserId = b.sUserId AND u.sGroupId = p_GroupId
    WHERE b.sUserId = p_UserId ORDER BY e.cDefault = 'Y' DESC, e.sEUINCode;
END //

-- The schemes of a profile of the user's own or a system profile, in order, with their AMC, option,
-- latest NAV, purchase and redeem minimums and the transactions they allow; no table at all for
-- another profile. Every product sees the same schemes.
CREATE OR REPLACE PROCEDURE stp_MFAPIGetUserProfileDetails(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_ProfileId VARCHAR(20), p_ProductCode INT)
BEGIN
  IF EXISTS (SELECT 1 FROM mf.tbl_MFUserProfile p LEFT JOIN tbl_WAUserMaster u ON u.nUserUniqueId = p.nUserId
             WHERE p.nProfileId = p_ProfileId AND (p.nUserId = -1 OR (u.sUserId = p_UserId AND u.sGroupId = p_GroupId))) THEN
    SELECT CAST(ps.sExchangeCode AS INT) AS nExchangeCode, m.sAMCCode, a.sAMCName, o.sOptionName, m.sOptionCode, m.nSchemeCode,
      m.sAMCSchemeCode AS sSchemeCode, m.sSubOptionCode AS sSchemeType, m.sSchemeName, n.nNAV AS sNAV, n.dtNAVDate, m.sISIN,
      pu.nMinPurchaseAmountForNewInvestors, pu.nAddInInvestmentAmountForExistingInvestors, r.nMinRedeemUnits, m.bNFO, m.bTaxSaving,
      IFNULL((SELECT nFlag FROM mf.tbl_MFSchemeTransactionType WHERE nSchemeCode = m.nSchemeCode AND sTransType = 'P'), 0) AS nPurchaseAllowed,
      IFNULL((SELECT nFlag FROM mf.tbl_MFSchemeTransactionType WHERE nSchemeCode = m.nSchemeCode AND sTransType = 'R'), 0) AS nRedemptionAllowed,
      IFNULL((SELECT nFlag FROM mf.tbl_MFSchemeTransactionType WHERE nSchemeCode = m.nSchemeCode AND sTransType = 'SIP'), 0) AS nSIPAllowed
      FROM mf.tbl_MFUserProfileScheme ps JOIN mf.tbl_MFSchemeMaster m ON m.nSchemeCode = ps.nSchemeCode
      LEFT JOIN mf.tbl_MFAMCMaster a ON a.sAMCCode = m.sAMCCode LEFT JOIN mf.tbl_MFOptionMaster o ON o.sOptionCode = m.sOptionCode
      LEFT JOIN mf.tbl_MFSchemePurchase pu ON pu.nSchemeCode = m.nSchemeCode LEFT JOIN mf.tbl_MFSchemeRedeem r ON r.nSchemeCode = m.nSchemeCode
      LEFT JOIN mf.tbl_MFNAVDetails n ON n.nSchemeCode = m.nSchemeCode
        AND n.dtNAVDate = (SELECT MAX(dtNAVDate) FROM mf.tbl_MFNAVDetails WHERE nSchemeCode = m.nSchemeCode)
      WHERE ps.nProfileId = p_ProfileId ORDER BY ps.nSequence;
  END IF;
END //

-- The latest NAV of each scheme of a comma-separated list of scheme codes (0); one ErrorString (1) for
-- each code without a scheme or a NAV.
CREATE OR REPLACE PROCEDURE stp_MFGetNAVDetails(p_SchemeList VARCHAR(4000))
BEGIN
  DECLARE v_List VARCHAR(4000) DEFAULT REPLACE(IFNULL(p_SchemeList, ''), ' ', '');
  DECLARE v_Code VARCHAR(20);
  CREATE OR REPLACE TEMPORARY TABLE t_NAVErrors (ErrorString VARCHAR(200));
  SELECT m.nSchemeCode, m.sSchemeName, m.sAMCCode, m.sISIN, n.nNAV, n.nRepurchasePrice, n.nSalePrice, n.dtNAVDate
    FROM mf.tbl_MFSchemeMaster m JOIN mf.tbl_MFNAVDetails n ON n.nSchemeCode = m.nSchemeCode
      AND n.dtNAVDate = (SELECT MAX(dtNAVDate) FROM mf.tbl_MFNAVDetails WHERE nSchemeCode = m.nSchemeCode)
    WHERE FIND_IN_SET(m.nSchemeCode, v_List) > 0 ORDER BY m.nSchemeCode;
  WHILE v_List <> '' DO
    SET v_Code = SUBSTRING_INDEX(v_List, ',', 1);
    SET v_List = IF(LOCATE(',', v_List) > 0, SUBSTRING(v_List, LOCATE(',', v_List) + 1), '');
    IF v_Code <> '' AND NOT EXISTS (SELECT 1 FROM mf.tbl_MFNAVDetails WHERE CAST(nSchemeCode AS CHAR) = v_Code) THEN
      INSERT INTO t_NAVErrors VALUES (CONCAT('NAV not available for Scheme Code: ', v_Code));
    END IF;
  END WHILE;
  SELECT ErrorString FROM t_NAVErrors;
  DROP TEMPORARY TABLE t_NAVErrors;
END //

DELIMITER ;
