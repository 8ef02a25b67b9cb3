-- ODIN user migration settings (MigrateODINUsers): each manager's ODIN database, with its password
-- DES-encrypted as Utils.Encryption writes it; the last migration time per manager and category;
-- the migration ids; the users a migration refused.
CREATE TABLE IF NOT EXISTS tbl_WAOdinManagerSettings (
  sManagerIP VARCHAR(50) NOT NULL PRIMARY KEY,
  sDBIP VARCHAR(50) NOT NULL,
  sDBName VARCHAR(100) NOT NULL,
  sDBLoginId VARCHAR(50) NOT NULL,
  sDBPassword VARCHAR(200) NOT NULL
);

CREATE TABLE IF NOT EXISTS tbl_WAMigrationDetails (
  sManagerIP VARCHAR(50) NOT NULL,
  sCategory VARCHAR(20) NOT NULL,
  sOdinDB VARCHAR(100) NOT NULL,
  dtLastMigrationTime DATETIME NOT NULL,
  PRIMARY KEY (sManagerIP, sCategory)
);

CREATE SEQUENCE IF NOT EXISTS seq_WAMigrationId;

CREATE TABLE IF NOT EXISTS tbl_WAMigratedUsersErrorLog (
  sMigrationId VARCHAR(20) NOT NULL,
  sUserId VARCHAR(50) NOT NULL,
  sGroupId VARCHAR(50) NOT NULL,
  nCategory INT NOT NULL,
  sManagerIP VARCHAR(50) NOT NULL,
  sOdinDBName VARCHAR(100) NOT NULL,
  sErrorMsg VARCHAR(500) NOT NULL,
  sIP VARCHAR(50) NOT NULL
);

DELIMITER //

CREATE OR REPLACE PROCEDURE stp_ViewOdinManagerSettings(p_ManagerIP VARCHAR(50))
BEGIN
  SELECT sManagerIP, sDBIP, sDBName, sDBLoginId, sDBPassword FROM tbl_WAOdinManagerSettings WHERE sManagerIP = p_ManagerIP;
END //

CREATE OR REPLACE PROCEDURE stp_GetNewMigrationId()
BEGIN
  SELECT NEXTVAL(seq_WAMigrationId);
END //

CREATE OR REPLACE PROCEDURE stp_ViewLastMigrationDetails(p_ManagerIP VARCHAR(50), p_Category VARCHAR(20))
BEGIN
  SELECT sManagerIP, sCategory, sOdinDB, dtLastMigrationTime FROM tbl_WAMigrationDetails WHERE sManagerIP = p_ManagerIP AND sCategory = p_Category;
END //

-- The time comes as MigrateUsers writes it, e.g. 03/07/2024 02:05:09 PM.
CREATE OR REPLACE PROCEDURE stp_UpdateLastMigrationTime(p_ManagerIP VARCHAR(50), p_Category VARCHAR(20), p_OdinDB VARCHAR(100), p_LastMigrationTime VARCHAR(30))
BEGIN
  REPLACE INTO tbl_WAMigrationDetails VALUES (p_ManagerIP, p_Category, p_OdinDB, STR_TO_DATE(p_LastMigrationTime, '%m/%d/%Y %r'));
END //

CREATE OR REPLACE PROCEDURE stp_InsertMigratedUsersErrorLog(p_MigrationId VARCHAR(20), p_UserId VARCHAR(50), p_GroupId VARCHAR(50), p_Category INT,
  p_ManagerIP VARCHAR(50), p_OdinDBName VARCHAR(100), p_ErrorMsg VARCHAR(500), p_IP VARCHAR(50))
BEGIN
  INSERT INTO tbl_WAMigratedUsersErrorLog VALUES (p_MigrationId, p_UserId, p_GroupId, p_Category, p_ManagerIP, p_OdinDBName, p_ErrorMsg, p_IP);
END //

DELIMITER ;
