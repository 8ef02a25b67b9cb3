-- ODIN managers that the BSE StarMF service answers (MFCommonMethods.WriteResponseToManagerQueue,
-- through GenericMethods.GetODINManagerDetails): nReadWriteMode 2 is Kafka (the answer goes to
-- MF_BSE_ORDER_RESPONSE_KAFKA_QUEUE), any other the manager's own MSMQ queue.
CREATE TABLE IF NOT EXISTS tbl_WAODINManagerDetails (
  sManagerIP VARCHAR(33) NOT NULL PRIMARY KEY,
  nReadWriteMode INT NOT NULL DEFAULT 0
);

DELIMITER //

CREATE OR REPLACE PROCEDURE stp_WAGetODINManagerDetails()
BEGIN
  SELECT sManagerIP, nReadWriteMode FROM tbl_WAODINManagerDetails;
END //

DELIMITER ;
