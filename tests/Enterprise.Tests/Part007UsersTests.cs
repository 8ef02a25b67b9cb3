/*
 * Exercises the web-admin user code against a live webadmin database: user-mapping uploads from
 * CSV, password reset with mail, user records, the web-service path, access rights and ODIN
 * migration settings. Each test first creates its own users with run-unique ids through
 * Part007Data, so tests don't depend on one another or on earlier runs. Results are checked
 * against the returned codes and tables, against direct SQL, and against the log and mail files
 * the code writes. The web-service test compares each call through a hosted service with the same
 * call made directly on the connection.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using GenericDBService;
using WebAdminComp;
using Xunit;
using static Enterprise.Tests.Part007Data;

namespace Enterprise.Tests
{
    /// <summary>007's web-admin users: records, mappings, password reset and mail, ACL, ODIN migration settings.</summary>
    public class Part007UsersTests
    {
        /// <summary>
        /// Flattens each row into its values joined by "|", so two tables compare equal only when
        /// they have the same rows, in the same order, with the same values.
        /// </summary>
        static string[] Rows(DataTable dt)
        {
            return dt.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray.Select(Convert.ToString))).ToArray();
        }

        [Fact]
        public void UploadsUserAdminMappings()
        {
            // The admin, three retail users and the uploader get fresh ids; the uploader's id also
            // names the end-user log that the asserts read.
            string admin = NewId("T19A"), u1 = NewId("T19U"), u2 = NewId("T19U"), u3 = NewId("T19U"), chief = NewId("T19C");
            User(admin, 'A', 1); User(u1, 'Y', 3); User(u2, 'Y', 3); User(u3, 'Y', 3);
            // The map puts User Id in column 1 and Mapped Admin Id in column 2; the data holds a
            // header, a blank line and a last row that maps u3 to u1, which is a retail user
            // rather than an admin.
            string file = Files("<USERMAPPING><USERID INDEX=\"1\"/><MAPPEDADMINID INDEX=\"2\"/></USERMAPPING>",
                "User Id,Mapped Admin Id", u1 + "," + admin, "", u2 + "," + admin, u3 + "," + u1);
            var upload = new FileParserUserMappingUpload(Conn, file, MapOf(file), "T1");
            upload.ParseData(chief);
            // Expected counts are total, success and failed; the blank line is counted as failed
            // but not in the total of 3, and the u3 row is the second failure.
            Assert.Equal(new[] { 3, 2, 2 }, Counts(upload));
            string log = EndUserLog(chief);
            Assert.Contains("- All fields are blank in record.", log);
            // Row 3 is the u3 line, so the blank line is not counted in the row numbers; u1 fails
            // as an admin because it was created with type 'Y'.
            Assert.Contains("====== FOR ROW : 3 ========\r\n- Mapped Admin Id either invalid or inactive.", log);
            // Only u1 and u2 end up mapped to the admin, because the rejected u3 row adds no
            // mapping; the rows come from the second table of the mapping list.
            Assert.Equal(new[] { u1, u2 }.OrderBy(s => s), upload.GetUserMappingList().Tables[1].Select("sMappedUserId = '" + admin + "'").Select(r => (string)r["sUserId"]));
        }

        [Fact]
        public void UploadsTheRowsAfterAShortRow()
        {
            string admin = NewId("T19A"), u1 = NewId("T19U"), chief = NewId("T19C");
            User(admin, 'A', 1); User(u1, 'Y', 3);
            // The first data row holds only a user id, with no admin column, so it is too short;
            // the row after it must still be loaded.
            string file = Files("<USERMAPPING><USERID INDEX=\"1\"/><MAPPEDADMINID INDEX=\"2\"/></USERMAPPING>",
                "User Id,Mapped Admin Id", u1, u1 + "," + admin);
            var upload = new FileParserUserMappingUpload(Conn, file, MapOf(file), "T1");
            upload.ParseData(chief);
            // Totals of 2, 1 and 1: the short row fails as row 1 and parsing goes on to load the
            // full row.
            Assert.Equal(new[] { 2, 1, 1 }, Counts(upload));
            Assert.Contains("====== FOR ROW : 1 ========\r\n- Record does not contain all the required fields.", EndUserLog(chief));
        }

        [Fact]
        public void ResetsPasswordsAndMailsThem()
        {
            string admin = NewId("T19A"), user = NewId("T19U");
            User(admin, 'A', 1); User(user, 'Y', 3);
            // The user is mapped to the admin first, which the later calls to GetMappedUserList
            // and ClientIdIsValid rely on.
            Assert.Equal(0, clsUserList.InsertMappingDetails(Conn, user, admin, admin));
            // The sent mail is expected as .eml files in this folder, and the asserts below read
            // the message back from there.
            string mail = Path.GetFullPath("mail");
            Directory.CreateDirectory(mail);
            var maintenance = new UserMaintance(Conn);
            string err;
            Assert.Equal(0, maintenance.ResetPassword(user, "Pass" + user, admin, "client@example.com", UserMaintance.iSMTP, "127.0.0.1", "25", "", "", "N", "N", "",
                "admin@example.com", "Your password", AppDomain.CurrentDomain.BaseDirectory, out err, "Y"));
            string stored = (string)Query("SELECT sPassword FROM tbl_WAUserMaster WHERE sUserId = @p0", user).Rows[0][0];
            // The stored password must be the encrypted form of the new password and must decrypt
            // back to it, so a plain-text value in the column fails this check.
            Assert.Equal(new[] { Utils.Encryption("Pass" + user), "Pass" + user }, new[] { stored, Utils.Decryption(stored) });
            string eml = Directory.GetFiles(mail, "*.eml").Select(File.ReadAllText).Single(s => s.Contains("Pass" + user));
            Assert.Contains("To: client@example.com", eml);
            Assert.Contains("Subject: Your password", eml);
            Assert.Contains("The password of your user id " + user + " has been reset.", eml);
            // An address that is not an email makes ResetPassword return -2.
            Assert.Equal(-2, maintenance.ResetPassword(user, "Other", admin, "not-an-email", UserMaintance.iSMTP, "127.0.0.1", "25", "", "", "N", "N", "",
                "admin@example.com", "Your password", AppDomain.CurrentDomain.BaseDirectory, out err, "Y"));

            // Leaves exactly one encrypted default password in the table, so GetDefaultPassword
            // must decrypt it back to Welcome1.
            Query("DELETE FROM tbl_WADefaultPassword; INSERT INTO tbl_WADefaultPassword VALUES (@p0)", Utils.Encryption("Welcome1"));
            Assert.Equal("Welcome1", maintenance.GetDefaultPassword());
            // Only the retail user mapped at the start is listed for type "Y", and nothing is
            // listed for type "A".
            Assert.Equal(new[] { user }, Column(maintenance.GetMappedUserList(admin, "Y"), "sUserId"));
            Assert.Empty(maintenance.GetMappedUserList(admin, "A").Rows);
            // Two product rows that differ in the last column; both products 1 and 4 are expected
            // back.
            Query("INSERT INTO tbl_WAUserProducts VALUES (@p0, '', 1, 1), (@p0, '', 4, 0)", user);
            Assert.Equal(new[] { "1", "4" }, Column(maintenance.GetProductsAllowed(user, ""), "nProductCode"));
            // The mapping is valid when asked with user type "Y" and invalid with "A", which
            // matches the retail type the user was created with.
            Assert.True(maintenance.ClientIdIsValid(admin, user, "Y", "Y"));
            Assert.False(maintenance.ClientIdIsValid(admin, user, "A", "Y"));
        }

        [Fact]
        public void KeepsUserRecords()
        {
            string admin = NewId("T19A"), user = NewId("T19U"), user2 = NewId("T19U");
            User(admin, 'A', 1);
            // This overload returns a table whose first row carries an ErrorCode and the new
            // ApplicantId; the applicant id keys the contact and bank rows further down.
            DataTable created = clsUserList.CreateNewUserByAdmin(Conn, user, "secret", 1, "Pune", 3, 1, "ravi@example.com", admin);
            Assert.Equal(0, created.Rows[0]["ErrorCode"]);
            string applicant = (string)created.Rows[0]["ApplicantId"];
            // The same user again: the database's duplicate-key error comes back.
            Assert.Equal(1062, clsUserList.CreateNewUserByAdmin(Conn, user, "secret", 1, "Pune", 3, 1, "ravi@example.com", admin).Rows[0]["ErrorCode"]);
            Assert.Equal(1, clsUserList.GetUserDetails(Conn, user, "").Rows[0]["nStatus"]);
            // The shorter overload returns its code directly as an int rather than in a table.
            Assert.Equal(0, clsUserList.CreateNewUserByAdmin(Conn, user2, "secret", 2, "Blue", admin));
            // The duplicate check answers with the strings "1" for an existing id and "0" for an
            // unused one.
            Assert.Equal(new[] { "1", "0" }, new[] { clsUserList.CheckForDuplicateUserId(Conn, user2), clsUserList.CheckForDuplicateUserId(Conn, NewId("T19X")) });

            Assert.Equal(0, clsUserList.InsertPersonalDetails(Conn, user, applicant, "Ravi", "Kumar", "ABCDE1234F", "01/02/1980", "Service", 3, "", "Mohan", admin));
            // A partial last name ("Kum") together with the first name still finds the user.
            Assert.Equal(new[] { user }, Column(clsUserList.GetUserList(Conn, "A", "Ravi", "Kum", user, "", admin), "sUserId"));
            Assert.Equal(0, clsUserList.InsertIPODetailsMapping(Conn, user, "BR1", "RETAIL", "IND", admin));
            Assert.Equal("BR1", clsUserList.GetIPODetails(Conn, user).Rows[0]["sBranchId"]);
            Assert.Equal(0, clsUserList.UpdateODINUserDetails(Conn, user, "G1", "Ravi", "01/02/1980", "ABCDE1234F", "Service", "1 Main Road", "", "Pune", "411001",
                "020123", "98220", "", "ravi@example.com", 3, 'N'));
            Assert.Equal(0, clsUserList.UpdateODINConnectUserDetails(Conn, user, "G1", "Ravi Kumar", "1 Main Road", "Camp", "", "Pune", "411001", "020123", "", "98221", "ravi@example.com", 'N'));
            Assert.Equal("G1", clsUserList.GetGroupId(Conn, user));
            Assert.Equal("98221", clsUserList.GetUserDetails(Conn, user, "G1").Rows[0]["sMobileNo"]);
            Assert.Equal("ravi@example.com", clsUserList.GetUserDetailsPwd(Conn, user).Rows[0]["sEmailId"]);

            Assert.Equal(0, clsUserList.InsertContactDetails(Conn, applicant, 2, "Office 4", "", "", "India", "MH", "Pune", "411002", "", "020999", "", "", "", "", user, admin));
            Assert.Equal("Office 4", clsUserList.GetAdditionalContactDetails(Conn, user).Rows[0]["sAddress1"]);
            // A random 12-digit account keeps reruns from clashing with accounts stored by earlier
            // runs.
            string account = Digits(12);
            Assert.Equal(0, clsUserList.InsertBankDetails(Conn, applicant, account, "C1", "BB1", "Pune", "HDFC", "Camp", "SB", "MF", 'Y', admin));
            Assert.Equal(account, clsUserList.GetUserBankDetails(Conn, applicant).Rows[0]["sAccountNo"]);
            // The same account under a different applicant counts as a duplicate, while the
            // applicant that owns it gets no rows back.
            Assert.Single(clsUserList.CheckDuplicateBankAccount(Conn, "OTHER", account, "", "HDFC").Rows);
            Assert.Empty(clsUserList.CheckDuplicateBankAccount(Conn, applicant, account, "", "HDFC").Rows);
            Assert.True(clsUserList.GetSecretQuestions(Conn).Rows.Count >= 3);

            Assert.Equal(0, clsUserList.InsertMappingDetails(Conn, user, admin, admin));
            Assert.Equal(admin, clsUserList.GetUserMappingDetails(Conn, user).Rows[0]["sMappedUserId"]);
            Assert.Contains(admin, Column(clsUserList.GetMappedUsers(Conn, 1, admin), "sUserId"));
            Assert.Contains(user, Column(clsUserList.GetRetailUsers(Conn, 3, (int)DBMethod.Normal, "T", admin), "sUserId"));
            // Setting the status to 0 takes the user out of the retail-user list, as the next
            // assert checks.
            Assert.Equal(0, clsUserList.ChangeUserStatus(Conn, user, 0, admin));
            Assert.DoesNotContain(user, Column(clsUserList.GetRetailUsers(Conn, 3, (int)DBMethod.Normal, "T", admin), "sUserId"));
            // DeleteUser returns "Y", and afterwards the duplicate check reports the id as free
            // again.
            Assert.Equal("Y", clsUserList.DeleteUser(Conn, user2, "", admin));
            Assert.Equal("0", clsUserList.CheckForDuplicateUserId(Conn, user2));
        }

        [Fact]
        public void WebServiceGivesTheRowsOfTheDatabase()
        {
            string admin = NewId("T19A"), user = NewId("T19U");
            // Category 7 is used here so that the retail list asked for below includes this new
            // user.
            User(admin, 'A', 1); User(user, 'Y', 7);
            // On the proxy's first call Mono's System.Web swaps in a configuration system that no longer
            // reads this assembly's config (as on a render, see Part004Tests); the original goes back.
            FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            // The configuration system is saved before the service starts, and the finally block
            // puts it back before the host is disposed.
            object saved = configSystem.GetValue(null);
            using (var service = new GenericDBServiceHost())
            try
            {
                // Each pair runs the same query directly on the connection and through the service
                // URL and expects identical rows.
                Assert.Equal(Rows(clsUserList.GetMasterDetails(Conn, "stp_GetSecretQuestions")),
                    Rows(clsUserList.GetMasterDetails(service.Url, "stp_GetSecretQuestions", (int)DBMethod.WebService, admin, "T")));
                Assert.Equal(Rows(clsUserList.GetMappedUsers(Conn, 1, admin)), Rows(clsUserList.GetMappedUsers(service.Url, 1, admin, (int)DBMethod.WebService, "", "T")));
                string[] retail = Rows(clsUserList.GetRetailUsers(service.Url, 7, (int)DBMethod.WebService, "T", admin));
                // Makes sure the retail list is not empty, so the equality check that follows
                // cannot pass on two empty tables.
                Assert.Contains(retail, r => r.StartsWith(user + "|"));
                Assert.Equal(Rows(clsUserList.GetRetailUsers(Conn, 7, (int)DBMethod.Normal, "T", admin)), retail);
                Assert.Equal(Rows(new BranchMaster(Conn).GetBranchMaster("N", "", "", 0)),
                    Rows(new BranchMaster(service.Url, Constants.DB_WEBSERVICE, admin, "T").GetBranchMaster("N", "", "", 0)));
            }
            finally { configSystem.SetValue(null, saved); }
        }

        [Fact]
        public void KeepsAccessRights()
        {
            string chief = NewId("T19C"), admin = NewId("T19A"), user = NewId("T19U");
            // The chief has category 0 and the admin category 1; both the admin and the retail
            // user are mapped to the chief below.
            User(chief, 'A', 0); User(admin, 'A', 1); User(user, 'Y', 3);
            Assert.Equal(0, clsUserList.InsertMappingDetails(Conn, admin, chief, chief));
            Assert.Equal(0, clsUserList.InsertMappingDetails(Conn, user, chief, chief));
            var acl = new WebAdminACLDetails();
            // Each character of the ACL string acts as one flag: the reset-password right reads 1
            // and the modify-user right reads 0.
            Assert.Equal(0, acl.UpdateACLDetails(Conn, admin, "1000010", chief));
            Assert.Equal("1000010", acl.GetACLDetails(Conn, admin));
            Assert.Equal(1, acl.GetACLValue(admin, Constants.C_V_USER_ACL_RESET_PASSWORD, Conn));
            Assert.Equal(0, acl.GetACLValue(admin, Constants.C_V_USER_ACL_MODIFY_USER, Conn));
            // Only the admin is listed for the chief, even though the retail user is mapped to the
            // chief as well.
            Assert.Equal(new[] { admin }, Column(WebAdminACLDetails.GetAdminUserList(Conn, chief), "sUserId"));
            Assert.Equal("1", WebAdminACLDetails.GetUserDetails(Conn, admin).Rows[0]["nCategoryId"].ToString());
        }

        [Fact]
        public void KeepsOdinMigrationSettings()
        {
            string manager = NewId("M"), category = "3";
            // A manager row whose password is stored encrypted; the connection string must come
            // back holding the decrypted password.
            Query("INSERT INTO tbl_WAOdinManagerSettings VALUES (@p0, '127.0.0.1', 'odindb', 'odin', @p1)", manager, Utils.Encryption("OdinPass1"));
            Assert.Equal("Server=127.0.0.1; DATABASE=odindb; UID=odin; PWD=OdinPass1;", MigrateODINUsers.GetODINConnection(manager, "admin", Conn));
            Assert.Equal("odindb", MigrateODINUsers.GetDatabaseName(manager, Conn));
            int id = int.Parse(MigrateODINUsers.GetMigrationId(Conn));
            // Each call hands out a new, larger migration id.
            Assert.True(int.Parse(MigrateODINUsers.GetMigrationId(Conn)) > id);

            // Before any update the last migration time is an empty string, not null.
            Assert.Equal("", MigrateODINUsers.GetLastMigrationTime(manager, category, Conn));
            MigrateODINUsers.UpdateLastMigrationTime(manager, "03/07/2024 02:05:09 PM", category, "odindb", Conn);
            // The 12-hour time 02:05:09 PM is expected back as 14:05:09.
            Assert.Equal(new DateTime(2024, 3, 7, 14, 5, 9), Convert.ToDateTime(MigrateODINUsers.GetLastMigrationTime(manager, category, Conn)));

            MigrateODINUsers.InsertMigratedUserErrorLog(id.ToString(), "U1", "G1", 3, manager, "odindb", "User U1 of GroupID G1 already exists", Conn);
            // The error-log row must carry the user, group and category passed in, and ADMIN in
            // sIP, which is not among the arguments.
            Assert.Equal(new[] { "U1|G1|3|ADMIN" }, Rows(Query("SELECT sUserId, sGroupId, nCategory, sIP FROM tbl_WAMigratedUsersErrorLog WHERE sManagerIP = @p0", manager)));
        }
    }
}
