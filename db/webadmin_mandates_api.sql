-- The web admin's side of 005's REST API mandates (MFManager.GetMFAPIMandateReport, GetMFAPIMandateStatus,
-- GenerateMandateReportPDF, MandateStatus): a client's mandate (mf.tbl_MFMandateDetails, db/mf_starmf.sql)
-- with what its paper form (NACH debit mandate) shows: the bank code (the IFSC's first four letters), the
-- account holder's name to sign, the client's compressed mobile number and e-mail (db/webadmin_users_api.sql),
-- the amount in words, and the form's, start and end dates as yyyyMMdd. The UMRN is left for the bank.
DELIMITER //

-- 0 to 99 in words ('' for 0).
CREATE OR REPLACE FUNCTION fn_MFTwoDigitsInWords(p_Number INT) RETURNS VARCHAR(30) DETERMINISTIC
RETURN IF(p_Number < 20, IFNULL(ELT(p_Number, 'One', 'Two', 'Three', 'Four', 'Five', 'Six', 'Seven', 'Eight', 'Nine', 'Ten', 'Eleven', 'Twelve',
    'Thirteen', 'Fourteen', 'Fifteen', 'Sixteen', 'Seventeen', 'Eighteen', 'Nineteen'), ''),
  CONCAT_WS(' ', ELT(p_Number DIV 10 - 1, 'Twenty', 'Thirty', 'Forty', 'Fifty', 'Sixty', 'Seventy', 'Eighty', 'Ninety'),
    ELT(p_Number MOD 10, 'One', 'Two', 'Three', 'Four', 'Five', 'Six', 'Seven', 'Eight', 'Nine'))) //

-- Whole rupees in words, in crores, lakhs, thousands and hundreds.
CREATE OR REPLACE FUNCTION fn_MFAmountInWords(p_Amount DECIMAL(18, 2)) RETURNS VARCHAR(300) DETERMINISTIC
BEGIN
  DECLARE v_Left BIGINT DEFAULT FLOOR(p_Amount);
  DECLARE v_Words VARCHAR(300) DEFAULT NULL;
  DECLARE v_Step INT DEFAULT 1;
  DECLARE v_Part INT;
  WHILE v_Step <= 4 DO
    SET v_Part = v_Left DIV ELT(v_Step, 10000000, 100000, 1000, 100), v_Left = v_Left MOD ELT(v_Step, 10000000, 100000, 1000, 100);
    IF v_Part > 0 THEN
      SET v_Words = CONCAT_WS(' ', v_Words, fn_MFTwoDigitsInWords(v_Part), ELT(v_Step, 'Crore', 'Lakh', 'Thousand', 'Hundred'));
    END IF;
    SET v_Step = v_Step + 1;
  END WHILE;
  RETURN CONCAT_WS(' ', v_Words, NULLIF(fn_MFTwoDigitsInWords(v_Left), ''), 'Rupees Only');
END //

-- The user's mandate by StarMF's mandate id or by its number (the reference the registration gave).
CREATE OR REPLACE PROCEDURE stp_MFAPIGetMandateDetails(p_MandateId VARCHAR(26), p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_IntRefNo INT)
BEGIN
  SELECT d.nId, d.sMandateId, d.sMandateType, d.sStatus, d.sBSEStatus, d.sBSERemarks, '' AS UMRN, d.sAccountNo, LEFT(d.sIFSCCode, 4) AS BANKCODE,
      d.sClientID, TRIM(CONCAT_WS(' ', u.sFirstName, u.sLastName)) AS Authorize, d.sBankId AS sBankName, d.sIFSCCode, d.sMICRCode, d.sBSEUCC,
      u.bMobileNo AS sMobileNo, u.bEmailId AS sEmail, d.nAmount, fn_MFAmountInWords(d.nAmount) AS sAmountInWords, DATE_FORMAT(CURDATE(), '%Y%m%d') AS `Date`,
      DATE_FORMAT(STR_TO_DATE(d.dtStartDate, '%d/%m/%Y'), '%Y%m%d') AS StartDate, DATE_FORMAT(STR_TO_DATE(d.dtEndDate, '%d/%m/%Y'), '%Y%m%d') AS EndDate
    FROM mf.tbl_MFMandateDetails d LEFT JOIN tbl_WAUserMaster u ON u.sUserId = d.sClientID AND u.sGroupId = d.sLoginGroupId
    WHERE d.sClientID = p_UserId AND d.sLoginGroupId = p_GroupId
      AND ((IFNULL(p_MandateId, '') <> '' AND d.sMandateId = p_MandateId) OR d.nId = p_IntRefNo);
END //

DELIMITER ;
