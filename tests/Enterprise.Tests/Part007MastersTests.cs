/*
 * Drives the web-admin master classes for client types, brokers, parent groups and branches
 * against the database named by Conn. Most tests build a CSV and its XML column map through Files
 * and MapOf, run a parser's ParseData under a user id, and check the parser's three counts and the
 * text from EndUserLog and ErrorLog. The rows a parser or master class stores are then read back,
 * edited, mapped to users and removed through the same classes. Each later step therefore depends
 * on the rows left by the steps before it in the same test.
 */
using System.Data;
using System.Linq;
using WebAdminComp;
using Xunit;
using static Enterprise.Tests.Part007Data;

namespace Enterprise.Tests
{
    /// <summary>007's client types, brokers and parent groups, as the web-admin pages use them.</summary>
    public class Part007MastersTests
    {
        [Fact]
        public void MaintainsClientTypes()
        {
            // p serves as a prefix, so the three client type codes are p+"A", p+"B" and p+"C".
            string p = NewId("C"), user = NewId("T19U");
            // The header row comes first; the third data row's name holds '#', which the parser
            // rejects as a special character.
            string file = Files("<CLIENTTYPEMASTER><CLIENTTYPEID INDEX=\"1\"/><CLIENTTYPENAME INDEX=\"2\"/><BSECode INDEX=\"3\"/><NSECode INDEX=\"4\"/></CLIENTTYPEMASTER>",
                "ClientTypeId,ClientTypeName,BSECode,NSECode", p + "A,Retail,B1,N1", p + "B,Corporate,B2,N2", p + "C,Bad#Name,B3,N3");
            var parser = new FileParserClientType(Conn, file, MapOf(file), "T1");
            parser.ParseData(user);
            // Three rows are read and two are stored; the p+C row fails, and the next line finds
            // its reason in the user's log.
            Assert.Equal(new[] { 3, 2, 1 }, Counts(parser));
            Assert.Contains("For ClientType Code " + p + "C: ClientType Name contains special characters.Import Failed", EndUserLog(user));

            var master = new ClientTypeMaster(Conn);
            // The name went in as Retail and comes back upper-cased.
            Assert.Equal("RETAIL", master.GetClientTypeMaster("N", p + "A", "").Rows[0]["sClientTypeName"]);
            // A positive count means the edit took; the new name is read back upper-cased as well.
            Assert.True(master.UpdateClientTypeMaster(p + "A", "Retail Plus", "B9", "N9", "admin", "E", "A") > 0);
            Assert.Equal("RETAIL PLUS", master.GetClientTypeMaster("N", p + "A", "").Rows[0]["sClientTypeName"]);

            // A client type that a user's IPO mapping uses stays; another is inactivated.
            Assert.Equal(0, clsUserList.InsertIPODetailsMapping(Conn, NewId("T19U"), "BR1", p + "B", "IND", "admin"));
            // Delete returns 1 for p+B, which the IPO mapping above uses, and 0 for p+A.
            // VerifyClientType then finds no row for p+A but one for p+B, so 0 marks a type that
            // was inactivated and 1 a type that was kept.
            Assert.Equal(1, master.DeleteFromIPOClientTypeMaster(p + "B", "admin"));
            Assert.Equal(0, master.DeleteFromIPOClientTypeMaster(p + "A", "admin"));
            Assert.Empty(master.VerifyClientType(p + "A").Rows);
            Assert.Single(master.VerifyClientType(p + "B").Rows);

            // Importing again: the details stand already, and the error log names the file.
            parser = new FileParserClientType(Conn, file, MapOf(file), "T2");
            // The same file run by a new parser: every row fails, including the p+C row with the
            // bad name, giving 3, 0, 3.
            parser.ParseData(user);
            Assert.Equal(new[] { 3, 0, 3 }, Counts(parser));
            Assert.Contains(file, ErrorLog());
        }

        [Fact]
        public void MaintainsBrokersAndTheirMappings()
        {
            string code = NewId("B"), other = NewId("B"), user = NewId("T19U"), sub = NewId("T19S"), admin = NewId("T19A");
            var brokers = new BrokerMaster(Conn);
            // Return codes are 0 when a broker is stored or edited, -2 when the code already
            // exists, and -3 when a different code already holds the name "Broker "+code.
            Assert.Equal(0, brokers.InsertUpdateBrokerDetails(code, "Broker " + code, 0, admin, "A"));
            Assert.Equal(-2, brokers.InsertUpdateBrokerDetails(code, "Broker " + code, 0, admin, "A"));
            Assert.Equal(-3, brokers.InsertUpdateBrokerDetails(other, "Broker " + code, 0, admin, "A"));
            // other gets status 1 and code gets status 0; the active list below holds code but not
            // other.
            Assert.Equal(0, brokers.InsertUpdateBrokerDetails(other, "Broker " + other, 1, admin, "A"));
            // Mode E edits the name of code. GetBrokerDetails then fills BrokerCode, BrokerName
            // and Status, and it returns -2 for an unknown code.
            Assert.Equal(0, brokers.InsertUpdateBrokerDetails(code, "First " + code, 0, admin, "E"));
            Assert.Equal(0, brokers.GetBrokerDetails(code));
            Assert.Equal(new object[] { code, "First " + code, 0 }, new object[] { brokers.BrokerCode, brokers.BrokerName, brokers.Status });
            Assert.Equal(-2, brokers.GetBrokerDetails(NewId("B")));
            Assert.Contains(other, Column(brokers.GetBrokerMasterDetails(), "sBrokerCode"));
            string[] active = Column(brokers.GetActiveBrokerList(), "sBrokerCode");
            Assert.Contains(code, active);
            Assert.DoesNotContain(other, active);

            var mapping = new BrokerMapping(Conn);
            // CheckBrokerCodeInTrans turns from 0 to 1 once a user is mapped to the broker.
            Assert.Equal(0, brokers.CheckBrokerCodeInTrans(code));
            Assert.Equal(0, mapping.UpdateBrokerMapping(code, user, admin));
            Assert.Equal(1, brokers.CheckBrokerCodeInTrans(code));
            // A return of 0 fills BrokerCode and ClientId from the user's mapping; after
            // DeleteBrokerMapping, the same call returns -2.
            Assert.Equal(0, mapping.GetUserMappedBroker(user));
            Assert.Equal(new[] { code, user }, new[] { mapping.BrokerCode, mapping.ClientId });
            Assert.Equal(new[] { user }, Column(mapping.GetBrokerMappedUsers(code), "sUserId"));
            Assert.Equal(0, mapping.DeleteBrokerMapping(user));
            Assert.Equal(-2, mapping.GetUserMappedBroker(user));

            // The upload: a user with a sub-broker (a user mapped to the broker), one without, one unknown.
            string user2 = NewId("T19U"), missing = NewId("T19X");
            User(user, 'Y', 3); User(user2, 'Y', 3); User(sub, 'Y', 2);
            // Mapping sub to the broker lets the first upload row name sub as its sub-broker.
            Assert.Equal(0, mapping.UpdateBrokerMapping(code, sub, admin));
            string file = Files("<USERMAPPING><USERID INDEX=\"1\"/><BROKERCODE INDEX=\"2\"/><SUBBROKERCODE INDEX=\"3\"/></USERMAPPING>",
                "UserId,BrokerCode,SubBrokerCode", user + "," + code + "," + sub, user2 + "," + code + ",", missing + "," + code + ",");
            var upload = new FileParsBrokerSubBrokerMappingUpload(Conn, file, MapOf(file), "T1");
            upload.ParseData(admin);
            // Three rows are read and two are stored; the row for missing fails, and the admin's
            // log names it.
            Assert.Equal(new[] { 3, 2, 1 }, Counts(upload));
            Assert.Contains("User Id " + missing + " does not exist in the System", EndUserLog(admin));
            // The filter string is built from user's id, and Single fails the test unless exactly
            // one row matches.
            DataRow row = upload.GetUserMappingList().Tables[0].Select("sUserId = '" + user + "'").Single();
            Assert.Equal(new[] { code, sub }, new[] { row["sBrokerCode"], row["sSubBrokerCode"] });
        }

        [Fact]
        public void MaintainsParentGroupsAndTheirMappings()
        {
            string group = NewId("G"), admin = NewId("T19A"), user = NewId("T19U"), user2 = NewId("T19U");
            User(admin, 'A', 1); User(user, 'Y', 3); User(user2, 'Y', 3);
            var groups = new ParentGroupMaster(Conn);
            // InsertParentGroup returns 0 the first time and -2 for the same group id again.
            Assert.Equal(0, groups.InsertParentGroup(group, "Family", "Family accounts", 1, admin));
            Assert.Equal(-2, groups.InsertParentGroup(group, "Family", "Family accounts", 1, admin));
            Assert.Equal(0, groups.GetParentGroupDetails(group));
            Assert.Equal(new object[] { group, "Family", "Family accounts", 1 }, new object[] { groups.GroupId, groups.GroupName, groups.GroupDesc, groups.Status });
            Assert.Equal(new[] { group }, Column(groups.GetParentGroupMasterDetails(group), "sGroupId"));
            Assert.Contains(group, Column(groups.GetActiveParentGroupList(), "sGroupId"));
            // Status 0 takes the group out of the active list, while status 1 put it in, which is
            // the reverse of the broker statuses.
            Assert.Equal(0, groups.UpdateParentGroup(group, "Family", "Closed", 0, admin));
            Assert.DoesNotContain(group, Column(groups.GetActiveParentGroupList(), "sGroupId"));

            var mapping = new ParentGroupMapping(Conn);
            // A user-list mapping row for user under admin is made before the group mapping is
            // set.
            Assert.Equal(0, clsUserList.InsertMappingDetails(Conn, user, admin, admin));
            Assert.Equal(0, mapping.UpdateParentGroupMapping(user, group, admin));
            Assert.Equal(0, mapping.GetParentGroupMappingDetails(user));
            Assert.Equal(new[] { group, user }, new[] { mapping.GroupId, mapping.ClientId });
            Assert.Equal(new[] { user }, Column(mapping.GetParentGroupMappedUsers(group, admin), "sUserId"));
            // After the delete, the details lookup returns -2, as it does for brokers.
            Assert.Equal(0, mapping.DeleteParentGroupMapping(user));
            Assert.Equal(-2, mapping.GetParentGroupMappingDetails(user));

            // user maps to group, user2 maps to group, and user appears again with NOGROUP, which
            // no group has.
            string file = Files("<PARENTMAPPING><USERID INDEX=\"1\"/><GROUPID INDEX=\"2\"/></PARENTMAPPING>",
                "UserId,GroupId", user + "," + group, user2 + "," + group, user + ",NOGROUP");
            var import = new FileParserParentGPMappingImport(Conn, file, MapOf(file), "T1");
            import.ParseData(admin);
            // Three rows are read and two are stored; the NOGROUP row fails, the end-user log
            // gives its reason and the error log holds the file path.
            Assert.Equal(new[] { 3, 2, 1 }, Counts(import));
            Assert.Contains("For User Id " + user + ":Group Id NOGROUP does not exist in the System.", EndUserLog(admin));
            Assert.Contains(file, ErrorLog());
            // Only the import mapped user2, so its details now read back group.
            Assert.Equal(0, mapping.GetParentGroupMappingDetails(user2));
            Assert.Equal(group, mapping.GroupId);
        }

        [Fact]
        public void InactivatesOnlyBranchesNoUserHas()
        {
            // TSB rows left from earlier runs are removed so the checks see only this test's
            // branches.
            Query("DELETE FROM tbl_BranchMaster WHERE sBranchId LIKE 'TSB%'");
            string used = NewId("TSB"), free = NewId("TSB");
            var master = new BranchMaster(Conn);
            Assert.Equal(0, master.UpdateBranchMaster(used, "Used", '1', '1', '0', "admin", "A"));
            Assert.Equal(0, master.UpdateBranchMaster(free, "Free", '1', '1', '0', "admin", "A"));
            // The IPO mapping ties a user to used, so only used counts as appearing in
            // transactions.
            Assert.Equal(0, clsUserList.InsertIPODetailsMapping(Conn, NewId("T19U"), used, "RETAIL", "IND", "admin"));
            Assert.Equal(new[] { 1, 0 }, new[] { master.CheckBranchCodeInTransactions(used), master.CheckBranchCodeInTransactions(free) });
            // Delete returns 1 for used and leaves it at status A; for free it returns 0 and sets
            // status I.
            Assert.Equal(new[] { 1, 0 }, new[] { master.DeleteFromIPOBranchMaster(used, "admin"), master.DeleteFromIPOBranchMaster(free, "admin") });
            Assert.Equal(new[] { "A", "I" }, new[] { used, free }.Select(b => master.GetBranchMaster("N", b, "", 0).Rows[0]["sStatus"]));
        }

        [Fact]
        public void BranchImportLogsTheDatabaseError()
        {
            string user = NewId("T19U"), branch = NewId("TSL");
            // The branch name is 120 X characters, which the database refuses, so the single row
            // fails with counts 1, 0, 1.
            string file = Files("<BRANCHMASTER><BRANCHID INDEX=\"1\"/><BRANCHNAME INDEX=\"2\"/><CHKNSE INDEX=\"3\"/><CHKBSE INDEX=\"4\"/></BRANCHMASTER>",
                "BranchId,BranchName,CHKNSE,CHKBSE", branch + "," + new string('X', 120) + ",1,1");
            var parser = new FileParserBranchCode(Conn, file, MapOf(file), "T1");
            parser.ParseData(user);
            Assert.Equal(new[] { 1, 0, 1 }, Counts(parser));
            string log = EndUserLog(user);
            // The log carries the database error text for this branch and not the message for a
            // branch that already exists.
            Assert.Contains("For Branch Code " + branch + ": Data too long", log);
            Assert.DoesNotContain("already available", log);
        }
    }
}
