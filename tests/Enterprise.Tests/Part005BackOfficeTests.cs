/*
 * Drives the mutual-fund back office against its databases the way its screens and schedulers
 * would, then checks the returned tables, messages and written rows. It calls MFManager,
 * MFCommonMethods, HolidayMaster and the payment gateway. xUnit builds a new instance for each
 * test, so Clean runs before and after every test. Clean deletes the rows this class writes in the
 * MF, PG and web admin databases, matched by key prefix or marker value. Sql is the shared ADO
 * helper: it seeds rows the API under test does not write and reads back what it did write.
 * Settings changed through Part005MastersTests.SetSetting are put back in finally blocks, because
 * that configuration lasts for the whole test process.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MutualFundBL.PG;
using Xunit;

namespace Enterprise.Tests
{
    // The 005 back office on MariaDB (db/mf_backoffice.sql, db/pg_funds.sql, db/webadmin_pgbank.sql),
    // called as its screens and schedulers would; test rows have keys starting I18 (numbers 918...).
    public partial class Part005BackOfficeTests : IDisposable
    {
        /// <summary>
        /// Read once into statics and passed to Sql as its first argument. The web admin connection
        /// is read from GenericConfigManager at each use instead.
        /// </summary>
        static readonly string Conn = GenericConfigManager.MF_CONN_STRING, PGConn = GenericConfigManager.PG_CONN_STRING;

        /// <summary>
        /// Cleaning on construction means rows left by a test that stopped part way in an earlier
        /// run cannot break this one.
        /// </summary>
        public Part005BackOfficeTests() { Clean(); }

        /// <summary>
        /// xUnit calls Dispose after each test, including one that failed, so its rows go before
        /// the next test starts.
        /// </summary>
        public void Dispose() { Clean(); }

        static void Clean()
        {
            CleanScreens();
            // The order matters. History rows are found through the trigger IDs of the test
            // clients' orders, so they must go before the next statement deletes those orders, or
            // the subquery would match nothing. 'TECHPROCESS' is removed by name because the
            // gateway test saves its merchant under that fixed bank id. Segment 918 and year 2093
            // hold the seeded index and holiday rows.
            Sql(Conn, "DELETE FROM tbl_MFTriggerOrderHistory WHERE nTriggerID IN (SELECT nTriggerID FROM tbl_MFTriggerOrders WHERE sClientId LIKE 'I18%');"
                + " DELETE FROM tbl_MFTriggerOrders WHERE sClientId LIKE 'I18%'; DELETE FROM tbl_MFSchemeMaster WHERE sAMCCode LIKE 'I18%';"
                + " DELETE FROM tbl_MFIndexInfo WHERE nMarketSegmentId = 918; DELETE FROM tbl_MFScheduledJobs WHERE sScheduleType LIKE 'I18%';"
                + " DELETE FROM tbl_MFRTAMaster WHERE sRTACode LIKE 'I18%'; DELETE FROM tbl_MFAMCMaster WHERE sAMCCode LIKE 'I18%';"
                + " DELETE FROM tbl_MFPGMerchantDetails WHERE sBankId LIKE 'I18%' OR sBankId = 'TECHPROCESS'; DELETE FROM tbl_MFPGBankMapping WHERE sBankId LIKE 'I18%';"
                + " DELETE FROM tbl_MFNonBusinessDayMaster WHERE YEAR(dtNonBusinessDate) = 2093; DELETE FROM tbl_MFUniqueIdCounter WHERE sModuleName LIKE 'I18%'");
            // Product 9181 is the auto-allocation default that the gateway test seeds. The other
            // two tables are keyed by the test client ids.
            Sql(PGConn, "DELETE FROM tbl_PGFundAllocationRequest WHERE sClientId LIKE 'I18%'; DELETE FROM tbl_PGAutoAllocationDefault WHERE nProductId = 9181;"
                + " DELETE FROM tbl_FundAllocConfigAllowedProducts WHERE sClientId LIKE 'I18%'");
            // The gateway test logs under transaction reference 918001, which the LIKE '918%'
            // match covers.
            Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "DELETE FROM tbl_MFPGBankRequest WHERE sTransactionRefNo LIKE '918%';"
                + " DELETE FROM tbl_MFPGBankResponse WHERE sTransactionRefNo LIKE '918%'");
        }

        static object Sql(string conn, string text, params object[] values)
        {
            using (DbConnection connection = DatabaseFactory.CreateDatabase(conn, true).CreateConnection())
            {
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = text;
                for (int i = 0; i < values.Length; i++)
                {
                    DbParameter parameter = command.CreateParameter();
                    // The name comes from the value's index, so the SQL text must use @p0 for the
                    // first value, @p1 for the second, and so on.
                    parameter.ParameterName = "@p" + i;
                    parameter.Value = values[i];
                    command.Parameters.Add(parameter);
                }
                // Callers depend on the null for no row. KeepsTheTPILConfiguration uses it to tell
                // that no configuration existed before the test.
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Asserts compare against the text MsgManager gives for a code, the same lookup the
        /// messages under test are expected to match.
        /// </summary>
        static string Msg(string code) { return MsgManager.GetMsgCodeValue(code); }

        /// <summary>
        /// Convert.ToString turns DBNull into "", which lets a missing index name compare as "". A
        /// decimal keeps the scale it was read with, for example "25.5000".
        /// </summary>
        static string[] Column(DataTable table, string column) { return table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToArray(); }

        static string[] Codes(DataTable exchanges) { return Column(exchanges, "nExchangeCode"); }

        /// <summary>
        /// The column type comes from the name. A name starting with "n" gets int, anything else
        /// gets string. Row values go in column order, so { 1, "Growth", "G" } fills nExchangeCode,
        /// sOptionName and sOptionCode.
        /// </summary>
        static DataTable Table(string[] columns, params object[][] rows)
        {
            DataTable table = new DataTable();
            foreach (string column in columns) table.Columns.Add(column, column.StartsWith("n") ? typeof(int) : typeof(string));
            foreach (object[] row in rows) table.Rows.Add(row);
            return table;
        }

        /// <summary>
        /// A null value removes the key rather than storing an empty value; see SetSetting.
        /// </summary>
        static void Offline(string bse, string nse, string rtaList)
        {
            Part005MastersTests.SetSetting("MF_BSE_OFFLINE_MODE_STATUS", bse);
            Part005MastersTests.SetSetting("MF_NSE_OFFLINE_MODE_STATUS", nse);
            Part005MastersTests.SetSetting("MF_RTA_ALLOWED_LIST", rtaList);
        }

        [Fact]
        public void ExchangeRulesFollowTheOfflineModesAndTheRTAList()
        {
            // The test expects exactly exchanges 1, 2 and 3 in the master, in that order.
            DataTable master = MFManager.GetExchangeMaster().ResponseDataset.Tables[0];
            Assert.Equal(new[] { "1", "2", "3" }, Codes(master));
            // This row belongs to the table read before the save, so it still holds the old values
            // that the finally block writes back.
            DataRow bse = master.Select("nExchangeCode = 3")[0];
            try
            {
                // Saving exchange 3 should answer with the MF43 text alone. The read-back checks
                // the ids, URL and MFD member. The passwords are not compared.
                GenericResponse saved = MFManager.SaveExchangeMaster("3", 1, "I18C", "I18M", "pw", "http://127.0.0.1/i18", "I18MFD", "I18MFDM", "pw2");
                Assert.Equal(Msg("MF43"), saved.Messages.Single());
                DataRow read = MFManager.GetExchangeMaster().ResponseDataset.Tables[0].Select("nExchangeCode = 3")[0];
                Assert.Equal(new object[] { "I18C", "I18M", "http://127.0.0.1/i18", "I18MFDM" }, new[] { read["sClientId"], read["sMemberId"], read["sServiceURL"], read["sMFDMemberId"] });
                // An exchange code not in the master is refused with response code -1.
                Assert.Equal(-1, MFManager.SaveExchangeMaster("9", 1, "", "", "", "", "", "", "").ResponseCode);

                // BSE offline mode and the RTAs on, NSE off.
                Offline("ON", "OFF", "CAMS");
                // With these settings, exchanges 1 and 3 are expected to pass the filter and
                // exchange 2 is dropped.
                Assert.Equal(new[] { "1", "3" }, Codes(MFManager.FilterExchangeMaster(master)));
                // The second argument and the flag pick different subsets. "0" with true keeps 1
                // and 3, "6" keeps only 3, and "2" keeps none.
                Assert.Equal(new[] { "1", "3" }, Codes(MFManager.GetAllowedExchange(master, "0", true)));
                Assert.Equal(new[] { "3" }, Codes(MFManager.GetAllowedExchange(master, "6", false)));
                Assert.Empty(Codes(MFManager.GetAllowedExchange(master, "2", false)));
                // The filtered table counts as an allowed exchange mode. The one narrowed by "1"
                // does not.
                Assert.True(MFManager.IsExchangeModeAllowed(MFManager.FilterExchangeMaster(master)));
                Assert.False(MFManager.IsExchangeModeAllowed(MFManager.GetAllowedExchange(master, "1", false)));
                Assert.True(MFManager.ValidateExchange("1", master));
                Assert.False(MFManager.ValidateExchange("2", master));
                DataTable options = Table(new[] { "nExchangeCode", "sOptionName", "sOptionCode" }, new object[] { 1, "Growth", "G" }, new object[] { 3, "Growth", "GR" },
                    new object[] { 1, "Dividend", "D" }, new object[] { 2, "Bonus", "B" });
                // Expected format: options of one exchange are joined by $ as name=code, and
                // exchanges are separated by |. Exchange 1 gives Growth=G$Dividend=D and exchange
                // 3 gives Growth=GR. The Bonus row of exchange 2 is left out because 2 is not in
                // the filtered table.
                Assert.Equal("1:Growth=G$Dividend=D|3:Growth=GR", MFManager.CreateExchOptionList(MFManager.FilterExchangeMaster(master), options));

                // BSE off, NSE on, no RTA allowed.
                Offline("OFF", "ON", "");
                Assert.Equal(new[] { "2" }, Codes(MFManager.FilterExchangeMaster(master)));
                Assert.Equal(new[] { "2" }, Codes(MFManager.GetAllowedExchange(master, "7", false)));
                Assert.Empty(Codes(MFManager.GetAllowedExchange(master, "5", false)));
                Assert.True(MFManager.ValidateExchange("2", master));
                Assert.False(MFManager.ValidateExchange("1", master));
                // Now only exchange 2 passes the filter, so only its Bonus option is listed.
                Assert.Equal("2:Bonus=B", MFManager.CreateExchOptionList(MFManager.FilterExchangeMaster(master), options));
            }
            finally
            {
                // The offline keys are removed. The RTA list is set to a value that includes
                // I11RA, which the masters' FilterRTAList test expects to find.
                Offline(null, null, "CAMS,KARVY,I11RA");
                // Writes exchange 3's saved values back. Each text cell is cast straight to
                // string.
                MFManager.SaveExchangeMaster("3", Convert.ToInt32(bse["nStatus"]), (string)bse["sClientId"], (string)bse["sMemberId"], (string)bse["sPassword"],
                    (string)bse["sServiceURL"], (string)bse["sMFDUserId"], (string)bse["sMFDMemberId"], (string)bse["sMFDPassword"]);
            }

            // The two-string overload answers yes or no. The overload with out also gives the
            // message code, MF208 for the refused pair.
            Assert.True(MFManager.IsExchangeAllowed("3", "4"));
            Assert.False(MFManager.IsExchangeAllowed("3", "3"));
            string code;
            Assert.False(MFManager.IsExchangeAllowed("2", "5", out code));
            Assert.Equal("MF208", code);
            Assert.True(MFManager.IsExchangeAllowed("1", "1", out code));

            // Eleven status rows with error codes "1" to "11", used to see which codes each filter
            // keeps.
            DataTable statuses = Table(new[] { "sErrorCode" }, Enumerable.Range(1, 11).Select(i => new object[] { i.ToString() }).ToArray());
            // Filter "R" keeps 6, 7 and 8, and filter "P" keeps 1, 2, 4 and 5.
            Assert.Equal(new[] { "6", "7", "8" }, Column(MFManager.GetOrderStatusList(statuses, "R"), "sErrorCode"));
            Assert.Equal(new[] { "1", "2", "4", "5" }, Column(MFManager.GetOrderStatusList(statuses, "P"), "sErrorCode"));
            // The current value is kept so the finally block can put it back. The direct-transfer
            // key is removed there instead.
            string online = MFConfigManager.MF_BSE_STARMF_ONLINE_MODE;
            try
            {
                Part005MastersTests.SetSetting("MF_BSE_STARMF_ONLINE_MODE", "ON");
                // With online mode ON and an empty filter, codes 1 to 5 and 11 are kept. Once
                // direct transfer is "true", 10 is kept in place of 11.
                Assert.Equal(new[] { "1", "2", "3", "4", "5", "11" }, Column(MFManager.GetOrderStatusList(statuses, ""), "sErrorCode"));
                Part005MastersTests.SetSetting("IS_RTA_PAYMENT_MODE_DIRECT_TRANSFER", "true");
                Assert.Equal(new[] { "1", "2", "3", "4", "5", "10" }, Column(MFManager.GetOrderStatusList(statuses, ""), "sErrorCode"));
            }
            finally
            {
                Part005MastersTests.SetSetting("MF_BSE_STARMF_ONLINE_MODE", online);
                Part005MastersTests.SetSetting("IS_RTA_PAYMENT_MODE_DIRECT_TRANSFER", null);
            }
        }

        /// <summary>
        /// Wraps InsertUpdateScheduleJobs with the fixed test type I18D. id 0 is used with mode "A"
        /// to add, and the job's own id with "E" to edit and "D" to delete.
        /// </summary>
        static GenericResponse ScheduleJob(int id, string time, string mode, string cutoffAmount = "")
        {
            return MFManager.InsertUpdateScheduleJobs(id, "I18D", "AUTO", 23, time, mode, true, Conn, cutoffAmount, false);
        }

        [Fact]
        public void SetsUpScheduledJobsAndWritesTheStartOfDayLogs()
        {
            // Adding again with the same type and time is refused with WAMF415 and a false status.
            Assert.Equal(Msg("MF40"), ScheduleJob(0, "03:17", "A").Messages.Single());
            GenericResponse twice = ScheduleJob(0, "03:17", "A");
            Assert.False(twice.ResponseStatus);
            Assert.Equal(Msg("WAMF415"), twice.Messages.Single());
            // Lists every job (id 0) and takes the I18D one. Single also proves that the refused
            // add wrote no second row.
            int id = MFManager.GetScheduledJobs(0, Conn).ResponseDataset.Tables[0].Select("sScheduleType = 'I18D'").Select(r => Convert.ToInt32(r["nSchedularId"])).Single();
            DataRow job = MFManager.GetScheduledJobs(id, Conn).ResponseDataset.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "Place Trigger Order", "03:17" }, new[] { job["sOperationName"], job["dtScheduleTime"] });
            // The trigger schedule returns times in 12-hour form, so the stored "03:17" should be
            // listed as "03:17 AM".
            Assert.Contains("03:17 AM", Column(MFManager.GetTriggerScheduleTime(Conn, "Place Trigger Order").ResponseDataset.Tables[0], "TriggerTime"));

            // The edit with a 5000 cutoff succeeds with a message of its own rather than a coded
            // text.
            GenericResponse edit = ScheduleJob(id, "04:17", "E", "5000");
            Assert.True(edit.ResponseStatus);
            Assert.StartsWith("Only the un-exported purchase order", edit.Messages.Single());
            job = MFManager.GetScheduledJobs(id, Conn).ResponseDataset.Tables[0].Rows[0];
            // The cutoff comes back as the decimal 5000m and the time as the string "04:17".
            Assert.Equal(new object[] { "04:17", 5000m }, new[] { job["dtScheduleTime"], job["nPurchaseCutoffAmt"] });
            // The first delete gives MF7. Deleting the same id again gives WAMF287.
            Assert.Equal(Msg("MF7"), ScheduleJob(id, "", "D").Messages.Single());
            Assert.Equal(Msg("WAMF287"), ScheduleJob(id, "", "D").Messages.Single());

            // Table 0 holds AMC statuses and table 1 scheme statuses. The scheme name contains a
            // comma, to check CSV quoting.
            DataSet bod = new DataSet();
            bod.Tables.Add(Table(new[] { "sAMCCode", "sStatus" }, new object[] { "I18A", "Activated" }));
            bod.Tables.Add(Table(new[] { "sSchemeName", "sStatus" }, new object[] { "Ieighteen, Growth", "Inactivated" }));
            // The code joins the folder with backslashes; Mono (MONO_IOMAP=all) opens files through them
            // under an absolute folder, but Directory.CreateDirectory takes them as part of a name: the
            // day's folder is made here.
            string root = Path.GetFullPath(MFConfigManager.MF_SCHEDULER_ROOT_FOLDER), folder = Path.Combine(root, "BOD", DateTime.Now.ToString("ddMMMyyyy"));
            // Deleting the day's folder first means the file count below only sees this test's
            // files.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            // Points the scheduler at the absolute folder for the call. The finally block sets it
            // back to "scheduler".
            Part005MastersTests.SetSetting("MF_SCHEDULER_ROOT_FOLDER", root);
            try
            {
                MFManager.WriteBODLogs(bod);
                // Each CSV starts with the column names, and the value with a comma is written in
                // double quotes.
                Assert.Equal(new[] { "sAMCCode,sStatus", "I18A,Activated" }, File.ReadAllLines(Path.Combine(folder, "AMCLog.csv")));
                Assert.Equal(new[] { "sSchemeName,sStatus", "\"Ieighteen, Growth\",Inactivated" }, File.ReadAllLines(Path.Combine(folder, "SchemeLog.csv")));
                // A second run adds two new files instead of overwriting, giving four in the
                // folder.
                MFManager.WriteBODLogs(bod);
                Assert.Equal(4, Directory.GetFiles(folder).Length);
            }
            finally { Part005MastersTests.SetSetting("MF_SCHEDULER_ROOT_FOLDER", "scheduler"); }
        }

        /// <summary>
        /// token 0 makes a NAV trigger with segment 0. A token uses segment 918, which matches the
        /// seeded index row. Type "P" passes an amount of 5000 and type "R" passes 12.5. An empty
        /// triggerId adds, and an existing one is used with mode "EDIT".
        /// </summary>
        static GenericResponse Trigger(string scheme, string type, string triggerType, double value, int token, string mode, string triggerId, string user = "I18U")
        {
            return MFManager.InsertTriggerOrder(Conn, "I18G", user, scheme, type, 1, "P", "I18F1", "FRESH", triggerType, value, "N", type == "P" ? 5000 : 0,
                type == "R" ? 12.5 : 0, token, token == 0 ? 0 : 918, "I18ADMIN", "Ieighteen " + mode, mode, triggerId, 0);
        }

        /// <summary>
        /// Reads the book of one user in group I18G. status, trigger type and scheme name narrow
        /// it, and 0 or "" leaves that filter off.
        /// </summary>
        static DataTable Triggers(int status = 0, string triggerType = "", string schemeName = "", string user = "I18U")
        {
            return MFManager.GetTriggerOrders(Conn, user, "I18G", status, "", schemeName, 0, triggerType, "", false).ResponseDataset.Tables[0];
        }

        [Fact]
        public void KeepsTheTriggerBook()
        {
            // The index row is inserted by position: segment 918, token 91801, name, current value
            // 20150, two further values, high 20200.5, low 20010.25.
            Sql(Conn, "INSERT INTO tbl_MFSchemeMaster (sAMCSchemeCode, sSchemeName, sAMCCode) VALUES ('I18S1', 'Ieighteen Growth Fund', 'I18AMC');"
                + " INSERT INTO tbl_MFIndexInfo VALUES (918, 91801, 'I18 NIFTY', 20150, 35, 1, 20200.5, 20010.25)");
            // The scheme code is assigned by the database, so it is read back and passed on as a
            // string.
            string scheme = Convert.ToString(Sql(Conn, "SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE sAMCSchemeCode = 'I18S1'"));

            Assert.Equal(new[] { "I18 NIFTY" }, Column(MFManager.GetODINIndexList("918", Conn).ResponseDataset.Tables[0], "sIndexName"));
            DataRow index = MFManager.GetODINIndexValue("918", Conn, "91801").ResponseDataset.Tables[0].Rows[0];
            // The current value comes back as an int, while high and low come back as decimals.
            Assert.Equal(new object[] { 20150, 20200.5m, 20010.25m }, new[] { index["nCurrentIndexValue"], index["nHigh"], index["nLow"] });
            Assert.Equal("I18 NIFTY", MFManager.GetTokenIndexName(Conn, "91801").ResponseDataset.Tables[0].Rows[0]["sIndexName"]);

            // The new trigger's id is the nTriggerID of the first row returned by the insert.
            int nav = Convert.ToInt32(Trigger(scheme, "P", "NAV", 25.5, 0, "ADD", "").ResponseDataset.Tables[0].Rows[0]["nTriggerID"]);
            Trigger(scheme, "R", "INDEX", 20500, 91801, "ADD", "");
            DataTable book = Triggers();
            // The INDEX trigger is listed before the NAV trigger, and both show the scheme's name
            // from the scheme master.
            Assert.Equal(new[] { "INDEX", "NAV" }, Column(book, "sTriggerType"));
            Assert.Equal(new[] { "Ieighteen Growth Fund", "Ieighteen Growth Fund" }, Column(book, "sSchemeName"));
            // The NAV trigger has no index, so its DBNull name reads as "" through Column.
            Assert.Equal(new[] { "I18 NIFTY", "" }, Column(book, "sIndexName"));
            Assert.Equal(new[] { nav.ToString() }, Column(Triggers(triggerType: "NAV"), "nTriggerID"));
            // The scheme name filter matches part of a name: "Growth" finds both triggers and
            // "Income" none.
            Assert.Equal(2, Triggers(schemeName: "Growth").Rows.Count);
            Assert.Empty(Triggers(schemeName: "Income").Rows.Cast<DataRow>());
            // Another user sees none of I18U's triggers.
            Assert.Empty(Triggers(user: "I18V").Rows.Cast<DataRow>());

            Trigger(scheme, "P", "NAV", 26, 0, "EDIT", nav.ToString());
            Assert.Equal(26m, Triggers(triggerType: "NAV").Rows[0]["nTriggerVal"]);
            // An edit by another user returns DBNull as the trigger id, and the value stays 26.
            Assert.True(DBNull.Value.Equals(Trigger(scheme, "P", "NAV", 27, 0, "EDIT", nav.ToString(), "I18V").ResponseDataset.Tables[0].Rows[0]["nTriggerID"]));
            // Only the owner can cancel, and a trigger already cancelled cannot be cancelled
            // again.
            Assert.False(MFManager.CancelTriggerOrder(false, Conn, "I18V", "I18G", nav).ResponseStatus);
            Assert.True(MFManager.CancelTriggerOrder(false, Conn, "I18U", "I18G", nav).ResponseStatus);
            Assert.False(MFManager.CancelTriggerOrder(false, Conn, "I18U", "I18G", nav).ResponseStatus);
            // Status 1 now lists only the INDEX trigger, and status 4 lists the cancelled one.
            Assert.Equal(new[] { "INDEX" }, Column(Triggers(status: 1), "sTriggerType"));
            Assert.Equal(new[] { "Cancelled" }, Column(Triggers(status: 4), "sStatus"));
            DataTable history = MFManager.GetTriggerBookHistory(Conn, nav).ResponseDataset.Tables[0];
            // History holds one row per accepted action. The refused edit to 27 left none. Values
            // read back with four decimal places.
            Assert.Equal(new[] { "ADD", "EDIT", "CANCEL" }, Column(history, "sAction"));
            Assert.Equal(new[] { "25.5000", "26.0000", "26.0000" }, Column(history, "nTriggerVal"));
        }

        [Fact]
        public void KeepsTheTPILConfiguration()
        {
            // Null means no configuration row existed; the finally block then deletes the table's
            // rows instead of restoring.
            object before = Sql(Conn, "SELECT sTPILConfig FROM tbl_MFTPILConfig WHERE nId = 1");
            // Two RTAs, one with nDeleteFlag 1 and one with 0, so the list below can be checked to
            // show only I18RA.
            Sql(Conn, "INSERT INTO tbl_MFRTAMaster (sRTACode, sRTAName, nDeleteFlag) VALUES ('I18RA', 'Ieighteen RTA', 1), ('I18RB', 'Ieighteen old RTA', 0);"
                + " INSERT INTO tbl_MFAMCMaster (sAMCCode, sAMCName, sRTACode) VALUES ('I18AM', 'Ieighteen AMC', 'I18RA')");
            try
            {
                // Sections are "number:values" separated by |, and values within a section by $.
                // Section 1 holds RTAs, 2 holds AMCs, 3 holds the plan and 4 holds the NAV choice,
                // going by the getters below.
                Assert.True(MFManager.InsertTPILConfigData("1:CAMS$I18RA|2:I18AM$I18AN|3:DIRECT|4:Y", Conn).ResponseStatus);
                DataTable config = MFManager.GetTPILConfig().ResponseDataset.Tables[0];
                Assert.Equal("1:CAMS$I18RA|2:I18AM$I18AN|3:DIRECT|4:Y", config.Rows[0][0]);
                Assert.Equal("Y", MFManager.TPILNAVSelected(config));
                Assert.Equal("DIRECT", MFManager.TPILPlanSelected(config));
                Assert.Equal(new[] { "CAMS", "I18RA" }, MFManager.GetRTAList((string)config.Rows[0][0]));
                Assert.Equal(new[] { "I18AM", "I18AN" }, MFManager.GetAMCList((string)config.Rows[0][0]));
                // With the plan and NAV under sections 5 and 6, both getters return "". They find
                // a section by its number, not by its position.
                Assert.True(MFManager.InsertTPILConfigData("1:CAMS|2:I18AM|5:DIRECT|6:Y", Conn).ResponseStatus);
                config = MFManager.GetTPILConfig().ResponseDataset.Tables[0];
                Assert.Equal("", MFManager.TPILNAVSelected(config));
                Assert.Equal("", MFManager.TPILPlanSelected(config));

                // Table 0 holds RTAs and table 1 AMCs. Of the seeded RTAs only I18RA, with flag 1,
                // is expected.
                DataSet lists = MFManager.GetTPILAMCRTAList(Conn).ResponseDataset;
                Assert.Equal(new[] { "I18RA" }, Column(lists.Tables[0], "sRTACode").Where(c => c.StartsWith("I18")));
                Assert.Equal(new[] { "I18AM" }, Column(lists.Tables[1], "sAMCCode").Where(c => c.StartsWith("I18")));
            }
            finally
            {
                if (before == null) Sql(Conn, "DELETE FROM tbl_MFTPILConfig");
                else MFManager.InsertTPILConfigData((string)before, Conn);
            }
        }

        /// <summary>
        /// Every argument except bank id, bank URL and merchant id is fixed, so a second call for
        /// the same bank only changes those fields.
        /// </summary>
        static GenericResponse SetMerchant(string bankId, string bankUrl, string merchantId)
        {
            return MFManager.SetMerchantDetails(bankId, "Ieighteen Bank", bankUrl, "http://127.0.0.1/i18return", 1, "WEB", true, false, true,
                "http://127.0.0.1/i18recon", "I18LOGIN", "pw", "MF", merchantId, "I18ADMIN");
        }

        [Fact]
        public void SetsUpThePaymentGatewayAndReadsFunds()
        {
            GenericResponse merchant = SetMerchant("I18BANK", "http://127.0.0.1/i18bank", "I18MERCHANT");
            // The messages hold the code "MF5" itself, not its text through Msg.
            Assert.Equal(new[] { "MF5" }, merchant.Messages);
            // Saving the same bank id again updates it: Single shows one row holding the second
            // URL and merchant.
            Assert.True(SetMerchant("I18BANK", "http://127.0.0.1/i18bank2", "I18MERCHANT2").ResponseStatus);
            DataRow read = MFManager.GetMerchantDetails("I18BANK").ResponseDataset.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "http://127.0.0.1/i18bank2", "I18MERCHANT2", "http://127.0.0.1/i18recon" }, new[] { read["sBankURL"], read["sMerchantId"], read["sReconciliationURL"] });

            // Brokerage is a shared setting, so its current row is kept and written back, or the
            // table emptied when there was none.
            DataTable before = MFManager.GetBrokerageDetails().ResponseDataset.Tables[0];
            try
            {
                Assert.Equal(new[] { "MF5" }, MFManager.SetBrokerageDetails(1, 0.75, 15, "I18ADMIN").Messages);
                DataRow brokerage = MFManager.GetBrokerageDetails().ResponseDataset.Tables[0].Rows.Cast<DataRow>().Single();
                Assert.Equal(new object[] { 1, 0.75m, 15m }, new[] { brokerage["nBrokerageType"], brokerage["nPercentage"], brokerage["nFlatValue"] });
            }
            finally
            {
                if (before.Rows.Count == 0) Sql(Conn, "DELETE FROM tbl_MFBrokerage");
                else MFManager.SetBrokerageDetails(Convert.ToInt32(before.Rows[0]["nBrokerageType"]), Convert.ToDouble(before.Rows[0]["nPercentage"]),
                    Convert.ToDouble(before.Rows[0]["nFlatValue"]), (string)before.Rows[0]["sModifiedBy"]);
            }

            // A product with no default row gives -1. After a row with 0 is inserted it gives 0.
            Assert.Equal(-1, MFManager.GetAutoAllocationDefault(PGConn, 9181));
            Sql(PGConn, "INSERT INTO tbl_PGAutoAllocationDefault VALUES (9181, 0)");
            Assert.Equal(0, MFManager.GetAutoAllocationDefault(PGConn, 9181));

            Assert.Empty(MFManager.GetProducts(PGConn, "I18U").Rows.Cast<DataRow>());
            Sql(PGConn, "INSERT INTO tbl_FundAllocConfigAllowedProducts VALUES ('I18U', 8)");
            // Allowing product 8 for the client makes the "MF" product show up.
            Assert.Equal(new[] { "MF" }, Column(MFManager.GetProducts(PGConn, "I18U"), "sProductName"));

            Assert.Equal(0, MFManager.GetAvailableBalance("I18U", "I18G", 8, PGConn));
            Sql(PGConn, "INSERT INTO tbl_PGFundAllocationRequest (nProductCode, sClientId, sGroupId, nAmount, sTxnRefNo, sSource) VALUES"
                + " (8, 'I18U', 'I18G', 125050, 'I18R1', 'MF'), (8, 'I18U', 'I18G', -25000, 'I18R2', 'MF'), (9, 'I18U', 'I18G', 700, 'I18R3', 'MF')");
            // Only product 8 rows count: 125050 - 25000 = 100050, and the expected 1000.5 is that
            // sum divided by 100. Product 9's 700 is left out.
            Assert.Equal(1000.5, MFManager.GetAvailableBalance("I18U", "I18G", 8, PGConn));
        }

        [Fact]
        public void KeepsTheBusinessCalendar()
        {
            // 2093: Friday 30 January and Monday 2 February are holidays; 31 January and 1 February a weekend.
            foreach (DateTime day in new[] { new DateTime(2093, 1, 30), new DateTime(2093, 2, 2) })
                Assert.True(new HolidayMaster(Conn) { NonBusinessDate = day.ToString("dd-MMM-yyyy"), DateDescription = "Ieighteen" }.InsertUpdateHolidayMaster("A").ResponseStatus);
            // The business days on either side of the four-day gap of holidays and weekend.
            DateTime thursday = new DateTime(2093, 1, 29), tuesday = new DateTime(2093, 2, 3);
            // January's last business day is Thursday the 29th, since the 30th is a holiday and
            // the 31st falls on the weekend.
            Assert.Equal(thursday, MFCommonMethods.GetLBDOfMonth(new DateTime(2093, 1, 15), 0, Conn));
            // February 1 is a Sunday and the 2nd a holiday, so the first business day is Tuesday
            // the 3rd. In March, the 1st is a Sunday, so Monday the 2nd is first.
            Assert.Equal(tuesday, MFCommonMethods.GetFBDOfMonth(new DateTime(2093, 2, 20), true, Conn));
            Assert.Equal(new DateTime(2093, 3, 2), MFCommonMethods.GetFBDOfMonth(new DateTime(2093, 3, 20), true, Conn));
            // One business day after Thursday skips the Friday holiday, the weekend and the Monday
            // holiday, landing on Tuesday.
            Assert.Equal(tuesday, MFCommonMethods.GetNextBusinessDate(thursday, 1, MFCommonMethods.GetNonBusinessDayList(Conn)));
            Assert.Equal(tuesday, MFCommonMethods.GetNextTransactionDate(new DateTime(2093, 1, 2), "D", 5, thursday));
            // Monthly from 2 January gives 2 February, a holiday, unchanged. The BSE variant moves
            // the same case on to Tuesday.
            Assert.Equal(new DateTime(2093, 2, 2), MFCommonMethods.GetNextTransactionDate(new DateTime(2093, 1, 2), "M", 1, thursday));
            Assert.Equal(tuesday, MFCommonMethods.GetNextBSETransactionDate(new DateTime(2093, 1, 2), "M", 1, thursday));
            // The two RTAs get strings with the same numbers, the first two fields swapped.
            Assert.Equal("02/04/2093", MFCommonMethods.CalculateSIPEndDate("CAMS", "D", "3", thursday.ToString()));
            Assert.Equal("04/02/2093", MFCommonMethods.CalculateSIPEndDate("SBFS", "D", "3", thursday.ToString()));
            // Duplicate days are dropped and the rest sorted: "15|5|15" becomes "5|15".
            Assert.Equal("5|15", MFCommonMethods.GetAllowedDatesString("15|5|15", Conn));
            // "LBD" is turned into the day number of this month's last business day.
            Assert.Equal(MFCommonMethods.GetLBDOfMonth(DateTime.Today, 0, Conn).Day, Convert.ToInt32(MFCommonMethods.GetAllowedDatesString("LBD", Conn)));

            try
            {
                Part005MastersTests.SetSetting("MF_EXCHANGE_START_TIME", "12:00 AM");
                // With the exchange start at 12:00 AM and no reserved duration, 11:59 PM is not
                // past cutoff, and neither is an empty time.
                Assert.False(MFCommonMethods.IsPostCutOff("11:59 PM", 2));
                Assert.False(MFCommonMethods.IsPostCutOff("", 2));
                // 1439 minutes is 23 h 59 min, so the reserved window from 12:00 AM reaches 11:59
                // PM and the call answers true.
                Part005MastersTests.SetSetting("MF_RESERVED_NSE_CUTOFF_DURATION", "1439");
                Assert.True(MFCommonMethods.IsPostCutOff("11:59 PM", 2));
                Part005MastersTests.SetSetting("MF_RESERVED_NSE_CUTOFF_DURATION", null);
                Part005MastersTests.SetSetting("MF_EXCHANGE_START_TIME", "11:59 PM");
                Assert.True(MFCommonMethods.IsPostCutOff("11:59 PM", 2));
            }
            finally
            {
                Part005MastersTests.SetSetting("MF_EXCHANGE_START_TIME", null);
                Part005MastersTests.SetSetting("MF_RESERVED_NSE_CUTOFF_DURATION", null);
            }

            // The expected status follows the real calendar: true on a weekend or when today is
            // listed as a holiday.
            bool weekend = DateTime.Today.DayOfWeek == DayOfWeek.Saturday || DateTime.Today.DayOfWeek == DayOfWeek.Sunday;
            bool listed = Convert.ToInt32(Sql(Conn, "SELECT COUNT(*) FROM tbl_MFNonBusinessDayMaster WHERE dtNonBusinessDate = CURDATE()")) > 0;
            Assert.Equal(weekend || listed, MFCommonMethods.GetHolidaysStatus());
            if (!listed)
            {
                // The marker row is added only when today is not listed. The delete matches its
                // description, so a real holiday row for today is left alone.
                Sql(Conn, "INSERT INTO tbl_MFNonBusinessDayMaster VALUES (CURDATE(), 'Ieighteen today')");
                try { Assert.True(MFCommonMethods.GetHolidaysStatus()); }
                finally { Sql(Conn, "DELETE FROM tbl_MFNonBusinessDayMaster WHERE dtNonBusinessDate = CURDATE() AND sDateDescription = 'Ieighteen today'"); }
            }

            // The counter for a new module name starts at 1 and goes up by one per call. Clean
            // removes I18 module rows, so each run starts again from 1.
            string first = MFCommonMethods.GetUniqueId("I18Module", Conn);
            Assert.Equal("1", first);
            Assert.Equal("2", MFCommonMethods.GetUniqueId("I18Module", Conn));
        }

        /// <summary>
        /// Each step takes a new gateway for the same transaction, so a request and the replies do
        /// not share gateway state.
        /// </summary>
        static PaymentGateway Gateway(TransactionDetails transaction)
        {
            PaymentGateway gateway = PaymentGatewayFactory.GetVendor("TECHPROCESS");
            gateway.SetTransactionDetails(transaction);
            return gateway;
        }

        static NameValueCollection Reply(string reference, string amount, string code)
        {
            // A code other than "1" adds failure code E9 and a reason with angle brackets, to
            // check that the reason is HTML-encoded in the message.
            return new NameValueCollection { { "TransactionRefNo", reference }, { "Amount", amount }, { "ResponseCode", code }, { "MerchantRefNo", "I18MR" },
                { "BankRefNo", "I18BR" }, { "FailureCode", code == "1" ? "" : "E9" }, { "FailureReason", code == "1" ? "" : "Declined <by bank>" } };
        }

        // The reply's message goes through HttpUtility, which makes Mono's System.Web swap in a
        // configuration system that no longer reads this assembly's config: the original goes back.
        static void Respond(PaymentGateway gateway, NameValueCollection reply)
        {
            // The private static field is read before the call and set back in finally, so it is
            // restored even when ProcessResponse throws.
            FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object saved = configSystem.GetValue(null);
            try { gateway.ProcessResponse(reply); }
            finally { configSystem.SetValue(null, saved); }
        }

        static long Logged(string table, string reference)
        {
            // The table name is joined into the text, and only the fixed response table name is
            // passed. The reference is bound as @p0.
            return Convert.ToInt64(Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "SELECT COUNT(*) FROM " + table + " WHERE sTransactionRefNo = @p0", reference));
        }

        [Fact]
        public void TheWebPaymentGatewayLogsTheRequestAndTheBanksReply()
        {
            // The merchant is saved under bank id TECHPROCESS, the vendor taken from the factory.
            // The mapping row links the customer's bank I18HDFC to the vendor's id TPHDFC.
            SetMerchant("TECHPROCESS", "http://127.0.0.1/i18bank", "I18MERCHANT");
            Sql(Conn, "INSERT INTO tbl_MFPGBankMapping VALUES ('TECHPROCESS', 'I18HDFC', 'TPHDFC')");
            TransactionDetails transaction = new TransactionDetails { BankId = "I18HDFC", BankAccountNo = "I18ACC1", Amount = 1250.5, TransactionCharges = 10,
                MFTransactionID = 918001, SchemeCode = "5" };

            PaymentGateway request = Gateway(transaction);
            request.ProcessRequest();
            Assert.True(request.isOperationComplete);
            // The request goes to the merchant's bank URL. The query carries the merchant id,
            // MFTransactionID as the reference, the amount with two decimals (1250.5 as
            // "1250.50"), the mapped bank id and the return URL.
            Assert.Equal("http://127.0.0.1/i18bank", request.VendorRequestPageURL);
            NameValueCollection query = request.nvcRequestQueryString;
            Assert.Equal(new[] { "I18MERCHANT", "918001", "1250.50", "TPHDFC", "http://127.0.0.1/i18return" },
                new[] { query["MerchantId"], query["TransactionRefNo"], query["Amount"], query["BankId"], query["ReturnURL"] });
            // The request log keeps the mapped id TPHDFC, not the customer's bank id.
            Assert.Equal("TPHDFC", Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "SELECT sMappedBankId FROM tbl_MFPGBankRequest WHERE sTransactionRefNo = '918001' AND sMerchantId = 'I18MERCHANT'"));

            PaymentGateway reply = Gateway(transaction);
            Respond(reply, Reply("918001", "1250.50", "1"));
            Assert.True(reply.isOperationComplete);
            Assert.Contains("Transaction Completed Successfully", reply.ResponseMessage);
            // A successful reply is logged with response code 1 and the bank's reference.
            Assert.Equal("I18BR", Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "SELECT sBankRefNo FROM tbl_MFPGBankResponse WHERE sTransactionRefNo = '918001' AND nResponseCode = 1"));

            Assert.Equal(1, Logged("tbl_MFPGBankResponse", "918001"));

            // A declined reply for the same reference adds a second response row. Its reason
            // appears encoded as &lt;...&gt; inside bold tags.
            PaymentGateway declined = Gateway(transaction);
            Respond(declined, Reply("918001", "1250.50", "0"));
            Assert.True(declined.isOperationComplete);
            Assert.Contains("Failure Reason : <b>Declined &lt;by bank&gt;</b>", declined.ResponseMessage);
            Assert.Equal(2, Logged("tbl_MFPGBankResponse", "918001"));
        }
    }
}
