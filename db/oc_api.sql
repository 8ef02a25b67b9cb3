-- The order gateway's (OC's) profile database (objSITemplate.OCProfileDBConString, the host's
-- OCProfileDBConString setting): the MF orders the gateway took (stubs/OCGateway saves each packet it
-- numbers here; nOrderId is the order id it answers with, the gateway order number of later requests)
-- and the payment link the exchange gave for an order. sStatus PLACED, MODIFIED or CANCELLED.
CREATE TABLE IF NOT EXISTS tbl_OCMFOrder (
  nOrderId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  nMessageCode INT NOT NULL,
  sUserId VARCHAR(20) NOT NULL,
  sClientRefNo VARCHAR(20) NOT NULL DEFAULT '',
  sStatus VARCHAR(10) NOT NULL,
  sPacket TEXT NOT NULL,
  sBSEUrl VARCHAR(500) NOT NULL DEFAULT '',
  dtOrderTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  dtModifiedTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  KEY (sUserId)
);

DELIMITER //

-- The payment link of the user's order, by client reference number (0: not given) or gateway order
-- number. The gateway's orders carry the user id only, so the group is not matched.
CREATE OR REPLACE PROCEDURE stp_GetMFPGUrlForMFDUser(p_UserId VARCHAR(20), p_GroupId VARCHAR(20), p_ClientRefNo INT, p_GatewayOrderNo VARCHAR(30))
BEGIN
  SELECT CAST(nOrderId AS CHAR) AS sGatewayOrderNo, sClientRefNo, sBSEUrl FROM tbl_OCMFOrder
    WHERE sUserId = p_UserId AND (CAST(nOrderId AS CHAR) = IFNULL(p_GatewayOrderNo, '') OR (IFNULL(p_ClientRefNo, 0) <> 0 AND sClientRefNo = CAST(p_ClientRefNo AS CHAR)))
    ORDER BY nOrderId DESC;
END //

DELIMITER ;
