/*
 * Exercises two per-user preference stores against a live database. One is a column preference
 * saved as a comma-separated string and read back split into assigned and unassigned column
 * tables. The other is a user's watch-list profiles with their schemes, display order and
 * templates. Each test overwrites or clears user 912001's earlier rows before it starts, so reruns
 * begin from the same state. The profile test is one long sequence in which later calls use the
 * profile and template ids read back from earlier steps.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using Xunit;

namespace Enterprise.Tests
{
    public class Part005ProfilesTests
    {
        /// <summary>
        /// Both tests write under this user id, and clean up at their start rather than at their
        /// end.
        /// </summary>
        const int User = 912001;

        /// <summary>
        /// Converts one column of every row with Convert.ToInt32, so numeric or numeric-string
        /// cells both work; an empty table gives an empty array.
        /// </summary>
        static int[] Ints(DataTable table, string column)
        {
            return table.Rows.Cast<DataRow>().Select(r => System.Convert.ToInt32(r[column])).ToArray();
        }

        [Fact]
        public void SavesAndLoadsTheColumnProfile()
        {
            string connection = GenericConfigManager.WEBADMIN_CONN_STRING;
            // REPLACE lets reruns reseed the same three columns; 912002 is left out of the saved
            // list so that it can be checked among the unassigned ones.
            Part005SchemeTests.Sql(connection, "REPLACE INTO tbl_MFColumnMaster VALUES (912001, 'I12 NAV'), (912002, 'I12 Returns'), (912003, 'I12 Rating')");
            // The saved order, 912003 before 912001, is not sorted, so the assigned-list assertion
            // also shows that loading keeps the stored order.
            ColumnPreference save = new ColumnPreference { AssignedColumns = "912003,912001" };
            Assert.Equal(1, save.SaveDefaultColumnPreference(connection, User));

            ColumnPreference load = new ColumnPreference();
            Assert.Equal(1, load.GetDefaultColumnPreference(connection, User));
            Assert.Equal("912003,912001", load.DefaultColumns);
            Assert.Equal(new[] { 912003, 912001 }, Ints(load.AssignedColumnList, "nColumnId"));
            Assert.Contains(912002, Ints(load.UnAssignedColumnList, "nColumnId"));
            Assert.DoesNotContain(912001, Ints(load.UnAssignedColumnList, "nColumnId"));
        }

        [Fact]
        public void KeepsAUsersWatchListProfilesAndTemplates()
        {
            UserProfile profiles = new UserProfile(GenericConfigManager.MF_CONN_STRING);
            // Templates are removed by SQL and any earlier profiles through DeleteUserProfile, so
            // the name starts free and the listing below holds only this run's two profiles.
            Part005SchemeTests.Sql(GenericConfigManager.MF_CONN_STRING, "DELETE FROM tbl_MFUserProfileTemplate WHERE nUserId = @p0", User);
            foreach (int id in Ints(profiles.GetUserProfiles(User).ResponseDataset.Tables[0], "nProfileId"))
                profiles.DeleteUserProfile(User, id, "N");

            Assert.True(profiles.ValidateUserProfileName(User, "I12 Growth", "N").ResponseStatus);
            // Entries are code$exchange separated by '|'; the next assertion expects an entry
            // without the exchange part to give an empty XML string.
            string schemes = profiles.CreateProfileSchemesXML(profiles.GetSchemeList("912101$NSE|912102$BSE|"));
            Assert.Equal("", profiles.CreateProfileSchemesXML(profiles.GetSchemeList("912101|")));
            Assert.True(profiles.SaveUserProfile(User, "I12 Growth", 'Y', 'N', schemes, 0).ResponseStatus);
            Assert.True(profiles.SaveUserProfile(User, "I12 Debt", 'N', 'N', "", 0).ResponseStatus);
            // After the save the same name fails validation, so the check runs against the user's
            // existing profiles.
            Assert.False(profiles.ValidateUserProfileName(User, "I12 Growth", "N").ResponseStatus);

            GenericResponse list = profiles.GetUserProfiles(User);
            Assert.True(list.ResponseStatus);
            DataRow[] rows = list.ResponseDataset.Tables[0].Rows.Cast<DataRow>().ToArray();
            Assert.Equal(new[] { "I12 Growth", "I12 Debt" }, rows.Select(r => r["sProfileName"]));
            // The listing returns rows in creation order here, so the first row is Growth; these
            // two ids drive every later call.
            int growth = (int)rows[0]["nProfileId"], debt = (int)rows[1]["nProfileId"];
            Assert.Equal("I12 Debt", profiles.GetProfileName(User, debt));
            // The market-watch list is filtered to the two ids before their order is checked.
            Assert.Equal(new[] { growth, debt }, Ints(profiles.GetUserProfilesForMW(User).ResponseDataset.Tables[0], "nProfileId").Where(i => i == growth || i == debt));

            GenericResponse details = profiles.GetUserProfileDetails(growth);
            Assert.True(details.ResponseStatus);
            Assert.Equal(new[] { 912101, 912102 }, Ints(details.ResponseDataset.Tables[0], "nSchemeCode"));
            Assert.Equal("BSE", details.ResponseDataset.Tables[0].Rows[1]["sExchangeCode"]);
            Assert.Equal(new[] { 912101, 912102 }, Ints(profiles.GetUserProfileDetailsForMW(growth).ResponseDataset.Tables[0], "nSchemeCode"));
            Assert.True(profiles.DeleteSchemeDetail(growth, 912101).ResponseStatus);
            Assert.Equal(new[] { 912102 }, Ints(profiles.GetUserProfileDetails(growth).ResponseDataset.Tables[0], "nSchemeCode"));
            // Debt was saved with an empty scheme XML, and its market-watch details are expected
            // to report failure rather than an empty success.
            Assert.False(profiles.GetUserProfileDetailsForMW(debt).ResponseStatus);

            // The sequence lists debt before growth, and the next listing must follow that order
            // instead of creation order.
            Assert.True(profiles.SaveUserProfileSequence(User, profiles.CreateProfileSequenceXML(new List<string> { debt.ToString(), growth.ToString() })).ResponseStatus);
            Assert.Equal(new[] { debt, growth }, Ints(profiles.GetUserProfiles(User).ResponseDataset.Tables[0], "nProfileId"));

            string columns = profiles.CreateTemplateColumnsXML(new Dictionary<int, string> { { 0, "15" }, { 1, "4" } });
            // With 0 passed as the template id, ResponseCode is read as the id of the new template
            // and must be positive.
            int template = profiles.SaveUserProfileTemplates(User, 0, "I12 Template", 'Y', columns, 15, growth.ToString()).ResponseCode;
            Assert.True(template > 0);
            DataRow saved = profiles.GetUserProfileTemplates(User).ResponseDataset.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { template, "I12 Template", growth.ToString() }, new[] { saved["nTemplateId"], saved["sTemplateName"], saved["sProfileList"] });
            GenericResponse templateColumns = profiles.GetUserProfileTemplateColumns(User, growth, 0);
            Assert.True(templateColumns.ResponseStatus);
            // The columns come back in dictionary key order, 15 then 4.
            Assert.Equal(new[] { 15, 4 }, Ints(templateColumns.ResponseDataset.Tables[0], "ColumnId"));
            // A figure that a scheme lacks is shown blank, as a figure that is not positive is.
            DataTable watch = Part005ApiValidationTests.Table("4 8 11 12", new object[] { "I12 Fund", "12.5", "", null }, new object[] { "I12 Debt", "0", "-1", "3" });
            // Traced: row one keeps 12.5 while "" and null become blank, giving "12.5||"; row two
            // blanks 0 and -1 and keeps 3, giving "||3".
            Assert.Equal(new[] { "12.5||", "||3" }, profiles.FillMWTable(watch.Clone(), watch).Rows.Cast<DataRow>().Select(r => r["8"] + "|" + r["11"] + "|" + r["12"]));

            Assert.True(profiles.DeleteUserProfile(User, growth, "N").ResponseStatus);
            Assert.True(profiles.DeleteUserProfile(User, debt, "N").ResponseStatus);
            // A second delete of the same profile fails, and with none left GetUserProfiles
            // reports failure rather than an empty list.
            Assert.False(profiles.DeleteUserProfile(User, debt, "N").ResponseStatus);
            Assert.False(profiles.GetUserProfiles(User).ResponseStatus);
        }
    }
}
