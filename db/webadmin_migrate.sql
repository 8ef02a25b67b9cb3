-- ODIN user migration's merge (MigrateODINUsers.MigrateUsers): the users that ODIN's
-- stp_GetAllUserDetailsCategoryWise gives (its own server, not here) are bulk-copied by position into
-- tbl_tmpMigateXMLData (their id, group and name, then the columns the code adds: password, entered by,
-- manager IP twice, migration id), and stp_MigrateUsersFromODINXML merges one migration's rows into the
-- web admin's users (db/webadmin_users.sql, db/webadmin_users_orders.sql). tbl_WAErrorLog holds the last
-- merge's users refused, as user|group|their manager IP.
CREATE TABLE IF NOT EXISTS tbl_tmpMigateXMLData (
  sUserId VARCHAR(50), sGroupId VARCHAR(50), sUserName VARCHAR(100), sPassword VARCHAR(200), sEnteredBy VARCHAR(50), sManagerId VARCHAR(50),
  sManagerId1 VARCHAR(50), sMigrationId VARCHAR(20), KEY (sMigrationId)
);

CREATE TABLE IF NOT EXISTS tbl_WAErrorLog (
  ErrorMsg VARCHAR(500) NOT NULL
);

DELIMITER //

-- A migration's users: one without an id is invalid; a new one is added as an ODIN user of the manager;
-- one already there keeps its record (counted as existing), and moves to this manager when it has none
-- or p_OverWriteIP is 1 (Y, true), else is refused into tbl_WAErrorLog. 0 the counts: migrated, existing,
-- invalid.
CREATE OR REPLACE PROCEDURE stp_MigrateUsersFromODINXML(p_OverWriteIP VARCHAR(10), p_MigrationId VARCHAR(20))
BEGIN
  DECLARE v_OverWrite BOOLEAN DEFAULT UPPER(IFNULL(p_OverWriteIP, '')) IN ('1', 'Y', 'TRUE');
  CREATE OR REPLACE TEMPORARY TABLE t_WAMigrate SELECT x.sUserId, x.sGroupId, x.sUserName, x.sPassword, x.sEnteredBy, x.sManagerId,
    u.nUserUniqueId, u.sManagerIP FROM tbl_tmpMigateXMLData x LEFT JOIN tbl_WAUserMaster u ON u.sUserId = x.sUserId
    WHERE x.sMigrationId = p_MigrationId;
  DELETE FROM tbl_WAErrorLog;
  INSERT INTO tbl_WAErrorLog SELECT CONCAT(sUserId, '|', sGroupId, '|', sManagerIP) FROM t_WAMigrate
    WHERE nUserUniqueId IS NOT NULL AND sManagerIP NOT IN ('', sManagerId) AND NOT v_OverWrite;
  UPDATE tbl_WAUserMaster u JOIN t_WAMigrate m ON m.nUserUniqueId = u.nUserUniqueId SET u.sManagerIP = m.sManagerId, u.bOdinUser = TRUE
    WHERE m.sManagerIP IN ('', m.sManagerId) OR v_OverWrite;
  INSERT IGNORE INTO tbl_WAUserMaster (sUserId, sGroupId, sFirstName, sPassword, sEnteredBy, sManagerIP, bOdinUser)
    SELECT sUserId, IFNULL(sGroupId, ''), IFNULL(sUserName, ''), IFNULL(sPassword, ''), IFNULL(sEnteredBy, ''), IFNULL(sManagerId, ''), TRUE
    FROM t_WAMigrate WHERE nUserUniqueId IS NULL AND IFNULL(sUserId, '') <> '';
  SELECT COUNT(IF(nUserUniqueId IS NULL AND IFNULL(sUserId, '') <> '', 1, NULL)) AS nMigrated, COUNT(nUserUniqueId) AS nExisting,
    COUNT(IF(IFNULL(sUserId, '') = '', 1, NULL)) AS nInvalid FROM t_WAMigrate;
END //

DELIMITER ;
