-- What the MF orders read of a web admin user (LORVETRO.UserBL.User, MFManager): the user's record
-- with its DP accounts, and its bank accounts. The user tables are those of db/webadmin_users.sql and
-- db/webadmin_dp.sql (loaded before this file); the ODIN, BSE, KYC and NRI details of a user are columns added here.
ALTER TABLE tbl_WAUserMaster ADD COLUMN IF NOT EXISTS bOdinUser BOOLEAN NOT NULL DEFAULT FALSE,
  ADD COLUMN IF NOT EXISTS sManagerIP VARCHAR(50) NOT NULL DEFAULT '', ADD COLUMN IF NOT EXISTS sManagerVersion VARCHAR(20) NOT NULL DEFAULT '',
  ADD COLUMN IF NOT EXISTS sBSEUCC VARCHAR(20) NOT NULL DEFAULT '', ADD COLUMN IF NOT EXISTS nBSEUCCMode INT NOT NULL DEFAULT 0,
  ADD COLUMN IF NOT EXISTS sKYC CHAR(1) NOT NULL DEFAULT 'N', ADD COLUMN IF NOT EXISTS sNRIFlag CHAR(1) NOT NULL DEFAULT 'N';

DELIMITER //

-- 0 the user (nSubBrokerId its sub-broker code); 1 its DP accounts, bDefault the default one.
CREATE OR REPLACE PROCEDURE stp_WAGetUser(p_UserId VARCHAR(50), p_GroupId VARCHAR(50))
BEGIN
  SELECT u.*, u.sSubBrokerCode AS nSubBrokerId FROM tbl_WAUserMaster u WHERE u.sUserId = p_UserId AND u.sGroupId = p_GroupId;
  SELECT m.sDPId, m.sClientBeneficiaryId, d.sDPType, m.nExchangeNo, m.sDefaultDP = 'Y' AS bDefault
    FROM tbl_DPMapping m JOIN tbl_WAUserMaster u ON u.sUserId = m.sUserId AND u.sGroupId = p_GroupId
    LEFT JOIN tbl_DPMaster d ON d.sDPId = m.sDPId AND d.sClientBeneficiaryId = m.sClientBeneficiaryId
    WHERE m.sUserId = p_UserId ORDER BY m.sDefaultDP DESC, m.sDPId;
END //

-- A user's bank accounts for a product (sProduct a list of product codes, empty: every product), the
-- default one first. User.GetDefaultBankDetails passes the user id, MFManager.GetBankDetails the
-- applicant id: either names the user.
CREATE OR REPLACE PROCEDURE stp_GetUserBankDetailsProductWise(p_UserOrApplicantId VARCHAR(50), p_ProductCode INT, p_AccountNo VARCHAR(30), p_BankId VARCHAR(20))
BEGIN
  SELECT b.* FROM tbl_WAUserBankDetails b
    WHERE (b.sApplicantId = p_UserOrApplicantId OR b.sApplicantId IN (SELECT sApplicantId FROM tbl_WAUserMaster WHERE sUserId = p_UserOrApplicantId))
      AND (IFNULL(b.sProduct, '') = '' OR FIND_IN_SET(p_ProductCode, b.sProduct))
      AND (IFNULL(p_AccountNo, '') = '' OR b.sAccountNo = p_AccountNo) AND (IFNULL(p_BankId, '') = '' OR b.sBankId = p_BankId)
    ORDER BY b.cDefaultBank = 'Y' DESC, b.sBankId, b.sAccountNo;
END //

-- The user's account at that bank with that number (none when it is not the user's).
CREATE OR REPLACE PROCEDURE stp_WAGetUserBankDetails(p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_BankId VARCHAR(20), p_AccountNo VARCHAR(30))
BEGIN
  SELECT b.* FROM tbl_WAUserBankDetails b JOIN tbl_WAUserMaster u ON u.sApplicantId = b.sApplicantId
    WHERE u.sUserId = p_UserId AND u.sGroupId = p_GroupId AND b.sBankId = p_BankId AND b.sAccountNo = p_AccountNo;
END //

DELIMITER ;
