/*
 * Runs the scheduled mutual fund jobs end to end against the MF and web-admin databases, a
 * scheduler folder on disk, a mail folder and an alert queue. The static constructor seeds the
 * shared masters once for the test process. The instance constructor gives each test a fresh root
 * folder, points the scheduler and alert settings at it, and clears orders whose remarks start
 * with I15; Dispose restores the two settings. Tests place orders through helpers that fill in the
 * seeded client, group, AMC and folio, run one job, then read its effects back from table columns,
 * exported files, new mail files and queued alerts. Any other setting a job reads is changed
 * around the call and restored in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using Xunit;
using static Enterprise.Tests.Part005OrderTests;
using static Enterprise.Tests.Part005SchemeTests;

namespace Enterprise.Tests
{
    // 005's scheduled jobs (db/mf_schedule.sql) as a scheduler host calls them, on orders placed as
    // Part005OrderTests places them, for a client, AMC and schemes of their own (I15...); alerts go to
    // an eBuzz queue of these tests.
    public class Part005ScheduleTests : IDisposable
    {
        /// <summary>
        /// The seeded rows and every order share these codes; cleanup finds test orders by their
        /// I15 remarks, not by these codes.
        /// </summary>
        const string Amc = "I15AMC", Client = "I15C1", Group = "I15GRP", Folio = "I15F1", Systematic = "tbl_MFSystematicTransaction";
        /// <summary>
        /// Root is made absolute once, from the working directory at the time the type is loaded.
        /// </summary>
        static readonly string Mf = GenericConfigManager.MF_CONN_STRING, Root = Path.GetFullPath("i15scheduler");
        /// <summary>
        /// The two scheme codes, read or created by the static constructor and kept as strings.
        /// </summary>
        static readonly string Fund1, Fund2;
        /// <summary>
        /// Field initialisers run before the constructor body, so these hold the configured values
        /// before this test overrides them, ready for Dispose to restore.
        /// </summary>
        readonly string rootSetting = MFConfigManager.MF_SCHEDULER_ROOT_FOLDER, alertSetting = MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH;

        // Two schemes (the first with an ISIN), today's NAVs, a KYC-complete client with a bank account
        // and 100 units of the first scheme, and the scheduler's own user, CHIEF.
        static Part005ScheduleTests()
        {
            // INSERT IGNORE lets every run reuse the AMC, broker mapping and option rows that an
            // earlier run left.
            Sql(Mf, "INSERT IGNORE INTO tbl_MFAMCMaster (sAMCCode, sAMCAMCCode, sAMCName, sRTACode) VALUES (@p0, 'J5A', 'I15 Mutual Fund', 'CAMS');"
                + "INSERT IGNORE INTO tbl_MFAMCBrokerMapping (sAMCCode, sBrokerCode, sUserCode) VALUES (@p0, 'ARN-I15', 'I15U');"
                + "INSERT IGNORE INTO tbl_MFOptionMaster (sOptionCode, sOptionName) VALUES ('GR', 'Growth')", Amc);
            // Only Fund1 has an ISIN, and the BSE scheme import later matches on it.
            Fund1 = Scheme("I15S1", "I15 Fund One", "INI15S000011");
            Fund2 = Scheme("I15S2", "I15 Fund Two", "");
            // Today's NAVs are replaced on every run, and the client's holdings are deleted and
            // reinserted, so each run starts with exactly 100 units of Fund1 on exchange 1.
            Sql(Mf, "REPLACE INTO tbl_MFNAVDetails (nSchemeCode, dtNAVDate, nNAV) VALUES (@p0, CURDATE(), 25), (@p1, CURDATE(), 12.5);"
                + "INSERT IGNORE INTO tbl_MFFolio (sAMCCode, sFolioNo, sUserId, sGroupId) VALUES (@p2, @p3, @p4, @p5);"
                + "DELETE FROM tbl_MFUnitHolding WHERE sUserId = @p4;"
                + "INSERT INTO tbl_MFUnitHolding (sUserId, sGroupId, nExchangeCode, sAMCCode, nSchemeCode, sFolioNo, nBalanceUnits) VALUES (@p4, @p5, 1, @p2, @p0, @p3, 100)",
                Fund1, Fund2, Amc, Folio, Client, Group);
            // ON DUPLICATE KEY UPDATE sets KYC back to 'Y' on a client row left by an earlier run;
            // CHIEF's unique id is later expected on the instalment orders that the scheduler
            // places.
            Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "INSERT INTO tbl_WAUserMaster (sUserId, sGroupId, sApplicantId, sFirstName, sKYC) VALUES (@p0, @p1, 'I15A1', 'I15 Client', 'Y')"
                + " ON DUPLICATE KEY UPDATE sKYC = 'Y'; INSERT IGNORE INTO tbl_WAUserMaster (sUserId, sGroupId, sFirstName) VALUES ('CHIEF', '', 'Scheduler');"
                + "INSERT IGNORE INTO tbl_WAUserBankDetails (sApplicantId, sAccountNo, sBankId, sProduct, cDefaultBank) VALUES ('I15A1', '1500001', 'I15BANK', '8', 'Y')", Client, Group);
        }

        static string Scheme(string code, string name, string isin)
        {
            // Convert.ToString turns a missing scalar into "", which sends an unknown scheme code
            // to NewScheme; a known code reuses the saved scheme.
            string saved = Convert.ToString(SqlScalar(Mf, "SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE sAMCSchemeCode = @p0", code));
            return saved != "" ? saved : NewScheme(Amc, code, name, isin);
        }

        // Each test works in a scheduler folder of its own (absolute: Mono opens the code's backslash
        // paths under it), without the orders that earlier runs of these tests left.
        public Part005ScheduleTests()
        {
            // The recursive delete removes earlier output, so the Success, Failed and export
            // folder checks see only this test's files.
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
            Directory.CreateDirectory(Root);
            // The mail folder is relative and never emptied; tests compare against a snapshot of
            // its files instead.
            Directory.CreateDirectory("mail");
            Directory.CreateDirectory(AdminConfigManager.UPLOAD_LOG_PATH);
            Part005MastersTests.SetSetting("MF_SCHEDULER_ROOT_FOLDER", Root);
            Part005MastersTests.SetSetting("MF_EBUZZ_MSMQ_INBOUND_PATH", @".\private$\mfebuzzinboundi15");
            // Draining the queue first means Alerts and NextAlert return only this test's
            // messages.
            DrainAlerts();
            // Systematic rows are deleted first, through a join on their transactions, because the
            // join needs those transactions to still exist.
            Sql(Mf, "DELETE s FROM tbl_MFSystematicTransaction s JOIN tbl_MFTransaction t ON t.nTransactionNo = s.nTransactionNo WHERE t.sRemarks LIKE 'I15%';"
                + " DELETE FROM tbl_MFTransaction WHERE sRemarks LIKE 'I15%'");
        }

        public void Dispose()
        {
            Part005MastersTests.SetSetting("MF_SCHEDULER_ROOT_FOLDER", rootSetting);
            Part005MastersTests.SetSetting("MF_EBUZZ_MSMQ_INBOUND_PATH", alertSetting);
        }

        /// <summary>
        /// Starts from Order's defaults and overrides the party fields with this class's seeded
        /// client; the exchange defaults to 1.
        /// </summary>
        static TransactionDetails NewOrder(string type, string scheme, double amount = 0, int exchange = 1)
        {
            TransactionDetails order = Order(type, scheme, amount);
            order.UserId = Client;
            order.GroupId = Group;
            order.AMCCode = Amc;
            order.FolioNo = Folio;
            order.ExchangeCode = exchange;
            return order;
        }

        /// <summary>
        /// Remarks must start with I15 for the constructor's cleanup to find the order; the placed
        /// sequence number is used as the transaction number everywhere below.
        /// </summary>
        static int Place(TransactionDetails order, string remarks)
        {
            order.Remarks = remarks;
            return Convert.ToInt32(Placed(order).TransactionSeqNo);
        }

        // A monthly SIP of 1000 from the 5th of March 2096 (a SIP date of these schemes).
        static int Sip(string scheme, string remarks, int exchange = 1, string folio = Folio)
        {
            // Twelve enrolments with 11 remaining dues: the scheduler tests expect 2 and 10 after
            // one instalment.
            TransactionDetails sip = NewOrder("SIP", scheme, 1000, exchange);
            // The BSE SIPs pass an empty folio here.
            sip.FolioNo = folio;
            sip.SIPInitialOrder = true;
            sip.Frequency = "M";
            sip.EnrolmentPeriod = 12;
            sip.RemainingDues = 11;
            sip.StartingDate = "05/03/2096";
            return Place(sip, remarks);
        }

        // Placed as BSE's offline (file) mode takes orders.
        static int Offline(Func<int> place)
        {
            // The old mode is captured first and restored in finally, so the setting goes back
            // even when place throws.
            string online = MFConfigManager.MF_BSE_STARMF_ONLINE_MODE;
            Part005MastersTests.SetSetting("MF_BSE_STARMF_ONLINE_MODE", "OFF");
            try { return place(); }
            finally { Part005MastersTests.SetSetting("MF_BSE_STARMF_ONLINE_MODE", online); }
        }

        static object Value(string column, int transactionNo, string table = "tbl_MFTransaction")
        {
            // Reads one column of the row for a transaction number, from tbl_MFTransaction unless
            // Systematic or another table is passed.
            return SqlScalar(Mf, "SELECT " + column + " FROM " + table + " WHERE nTransactionNo = @p0", transactionNo);
        }

        /// <summary>
        /// Joins the parts under Root; callers pass a job's ResponseString as the file name.
        /// </summary>
        static string[] Lines(params string[] path) { return File.ReadAllLines(Path.Combine(new[] { Root }.Concat(path).ToArray())); }

        static string[] Mails() { return Directory.GetFiles("mail"); }

        /// <summary>
        /// Single throws unless exactly one new mail has the subject, so a job that mails twice or
        /// not at all fails the test.
        /// </summary>
        static string NewMail(string[] before, string subject)
        {
            return Directory.GetFiles("mail").Except(before).Select(File.ReadAllText).Single(m => m.Contains("Subject: " + subject));
        }

        /// <summary>
        /// This format matches the dates in alerts and in the SIP registration report.
        /// </summary>
        static string Today { get { return DateTime.Now.ToString("dd/MM/yyyy"); } }

        // The alerts on the queue, in order.
        static List<string> Alerts()
        {
            List<string> alerts = new List<string>();
            // NextAlert is called with 1000 first and then 300 for each further alert; the first
            // null ends the list.
            for (string alert = NextAlert(null, 1000); alert != null; alert = NextAlert(null, 300)) alerts.Add(alert);
            return alerts;
        }

        [Fact]
        public void ExportsTheExchangesPendingOrdersSipRegistrationsMandatesAndSipCancellationsToFiles()
        {
            SetFunds(100000, Client, Group);
            // The BSE purchase goes to exchange 3 in offline mode, the NSE one to exchange 2 in
            // online mode.
            int bse = Offline(() => Place(NewOrder("P", Fund2, 6000, 3), "I15 BSE")), nse = Place(NewOrder("P", Fund2, 7000, 2), "I15 NSE");
            int sip = Offline(() => Sip(Fund2, "I15 XSIP", 3, ""));
            Sql(Mf, "DELETE FROM tbl_MFMandateDetails WHERE sBSEUCC = 'I15UCC'; INSERT INTO tbl_MFMandateDetails (sClientID, sLoginGroupId, sBSEUCC, nAmount,"
                + " sMandateType, sAccountNo, sAccountType, sIFSCCode, dtStartDate, dtEndDate) VALUES (@p0, @p1, 'I15UCC', 25000, 'X', '1500001', 'SB', 'I15B0000001', '01/01/2096', '31/12/2099')", Client, Group);
            // A file that can't be written leaves its orders to the next export.
            File.WriteAllText(Path.Combine(Root, "BSE"), "");
            // A plain file named BSE takes the place of the export folder; the order must keep
            // status 1 and an empty batch id.
            Assert.False(ScheduleBSE.ExportBSETransaction(Mf, "", false, 0, false).ResponseStatus);
            Assert.Equal(new object[] { 1, "" }, new[] { Value("nOrderStatus", bse), Value("sExportBatchId", bse) });
            File.Delete(Path.Combine(Root, "BSE"));
            // The snapshot is taken after the failed run, so NewMail finds only the successful
            // export's mail.
            string[] mails = Mails();

            // ResponseString names the written file inside BSE/Export Transaction.
            GenericResponse file = ScheduleBSE.ExportBSETransaction(Mf, "", false, 0, false);
            Assert.Contains(string.Join("|", "I15S2", "P", "FRESH", Client, "P", "6000", Folio, "I15 BSE", "Y", "", "", "", "N", "", "", "", ""),
                Lines("BSE", "Export Transaction", file.ResponseString));
            Assert.Contains("<p>Export BSE Transaction run of", NewMail(mails, "Export BSE Transaction"));
            Assert.Equal(2, Value("nOrderStatus", bse));
            Assert.StartsWith("CHIEF_", (string)Value("sExportBatchId", bse));
            // With the extra true argument, the file holds the XSIP registration, found by the
            // transaction number in its fourth field.
            file = ScheduleBSE.ExportBSETransaction(Mf, "", false, 0, false, true);
            string[] registration = Lines("BSE", "Export Transaction", file.ResponseString).Single(l => l.Split('|')[3] == sip.ToString()).Split('|');
            // The first eleven fields: AMC, scheme, client, order number, the start date
            // 05/03/2096, MONTHLY and 1000 as Sip placed it.
            Assert.Equal(new[] { Amc, "I15S2", Client, sip.ToString(), "P", "P", "05/03/2096", "MONTHLY", "1", "1000", "2" }, registration.Take(11));
            Assert.Equal(new[] { "0", "I15 XSIP", "1", "0", "0" }, registration.Skip(12).Take(5));
            file = ScheduleNSE.ExportNSETransaction(Mf, "", false, 0, false);
            // NSE lines are comma-separated, with the amount to two decimals and units to four.
            Assert.Contains(string.Join(",", nse, "P", "I15S2", "", "P", Client, Folio, "I15 Client", "", "7000.00", "0.0000", "", ""),
                Lines("NSE", "Export Transaction", file.ResponseString));
            // Both exports move their orders to status 2, as the BSE purchase moved above.
            Assert.Equal(new object[] { 2, 2 }, new[] { Value("nOrderStatus", nse), Value("nOrderStatus", sip) });

            file = ScheduleBSE.ExportMandateReport(Mf);
            Assert.Contains("I15UCC|25000.00|X|1500001|SB|I15B0000001||01/01/2096|31/12/2099", Lines("BSE", "Export BSE MandateFile", file.ResponseString));

            // BSE registers the SIP (its registration report) and the client cancels it: the day's cancellations go to BSE.
            BcpOnPath();
            Directory.CreateDirectory(Path.Combine(Root, "BSE", "BSESIPRegistrationReport"));
            // One registration row for the SIP's client and scheme, dated today, carrying
            // registration number 915000001.
            File.WriteAllLines(Path.Combine(Root, "BSE", "BSESIPRegistrationReport", "i15registrations.txt"),
                new[] { "915000001|" + Today + "|I15C1|I15M|I15S2|MONTHLY|05/03/2096|12|1000||ACTIVE|" });
            Assert.True(ScheduleBSE.ImportBSESIPRegistrationReport(Mf).ResponseStatus);
            // The import is expected to write the registration number into the SIP's systematic
            // row.
            Assert.Equal("915000001", Value("sSIPRegNo", sip, Systematic));
            // Cancelling the registered SIP must give MF9 among its messages before the day's
            // cancellation export runs.
            Assert.Contains(MsgManager.GetMsgCodeValue("MF9"), new TransactionDetails(sip.ToString(), "SIP", Mf).CancelOrRejectTransaction(4, "7", "", Mf, false, "").Messages);
            file = ScheduleBSE.ExportCancellationsBse(Mf);
            // Each cancellation line starts with the client and registration number.
            Assert.Contains(Client + "|915000001|", Lines("BSE", "Export Transaction", file.ResponseString));
        }

        [Fact]
        public void ExportsNseOrdersUnderASchedulerRootThatEndsWithABackslash()
        {
            SetFunds(100000, Client, Group);
            int nse = Place(NewOrder("P", Fund2, 7000, 2), "I15 NSE root");
            // Lines still reads under Root without the backslash, so the export must land in the
            // same NSE folder.
            Part005MastersTests.SetSetting("MF_SCHEDULER_ROOT_FOLDER", Root + "\\");
            GenericResponse file = ScheduleNSE.ExportNSETransaction(Mf, "", false, 0, false);
            Assert.Contains(Lines("NSE", "Export Transaction", file.ResponseString), l => l.StartsWith(nse + ","));
        }

        [Fact]
        public void ImportsABseSchemeFileDroppedInItsFolderAndMailsTheResult()
        {
            BcpOnPath();
            ScheduleBSE.CreateBSEFolder();
            // CreateBSEFolder must create each listed subfolder under Root/BSE.
            Assert.All(new[] { "SchemeMaster", "NAV", "Redemption", "Allotment" }, f => Assert.True(Directory.Exists(Path.Combine(Root, "BSE", f))));
            // The first line is a header; the data row carries I15S1 and Fund1's ISIN, and the
            // test expects the import to map BSE code I15BSE1 to Fund1 on exchange 3.
            File.WriteAllLines(Path.Combine(Root, "BSE", "SchemeMaster", "i15schemes.txt"), new[] { "Unique No|Scheme Code|" + new string('|', 26),
                "I15U1|I15BSE1|I15R1|I15S1|INI15S000011|I15AMC|EQUITY|GROWTH|I15 Fund One|Y|DP|5000|1000|99999999|1|15:00|Y|DP|0.001|0.001|99999999|1000|99999999|1|15:00|CAMS|Y|N|"
                + "Y|N|N|Y|T3||10|Jan 02 2020|Dec 31 2097|N||N||I15CP|" });
            string[] mails = Mails();

            GenericResponse response = ScheduleBSE.ImportBSEScheme(Mf);

            Assert.Equal(new[] { 1, 1, 0 }, new[] { response.TotalRecords, response.SucessRecords, response.FailedRecords });
            // The file is moved to a Success folder, searched recursively because it may sit in a
            // subfolder; the source folder must be left empty.
            Assert.Equal(new[] { "i15schemes.txt" }, Directory.GetFiles(Path.Combine(Root, "BSE", "Success"), "*.txt", SearchOption.AllDirectories).Select(Path.GetFileName));
            Assert.Empty(Directory.GetFiles(Path.Combine(Root, "BSE", "SchemeMaster")));
            Assert.Equal("I15BSE1", SqlScalar(Mf, "SELECT sExchSchemeCode FROM tbl_MFExchangeSchemeMaster WHERE nExchangeCode = 3 AND nSchemeCode = @p0", Fund1));
            Assert.Contains("<tr><td>Successful records</td><td>1</td></tr>", NewMail(mails, "Import BSE Scheme"));
        }

        // Two BSE NAV files: one whose row has a field too long, then one whose line has too many fields,
        // which throws. Each file is filed and mailed with its own counts.
        [Fact]
        public void FilesAndMailsEachFailedBseFileWithItsOwnCounts()
        {
            DataTable columns = new DataTable();
            // Layout rows for exchange 3, upload 3: eight fields of length 10, numbered 1 to 8.
            foreach (string column in new[] { "nExchangeCode", "nUploadId", "nSequence", "nLength" }) columns.Columns.Add(column, typeof(int));
            columns.Columns.Add("sColumnName");
            for (int i = 1; i <= 8; i++) columns.Rows.Add(3, 3, i, 10, "Field " + i);
            string nav = Path.Combine(Root, "BSE", "NAV");
            Directory.CreateDirectory(nav);
            // The scheme name is 26 characters, against a layout length of 10.
            File.WriteAllText(Path.Combine(nav, "i15long.txt"), "17-12-2026|I15BSE1|A scheme name far too long|R1|N|INI15S000011|25|CAMS|x\r\n");
            // Twelve fields against a layout of eight.
            File.WriteAllText(Path.Combine(nav, "i15wide.txt"), string.Join("|", Enumerable.Repeat("x", 12)) + "\r\n");
            string[] mails = Mails();

            ScheduleBSE.ImportNAVScheme(Mf, columns);

            string[] sent = Directory.GetFiles("mail").Except(mails).Select(File.ReadAllText).Where(m => m.Contains("Subject: Import BSE NAV")).ToArray();
            // The Total records cell is cut from each NAV mail and sorted, so the check holds
            // whichever file runs first.
            Assert.Equal(new[] { "0", "1" }, sent.Select(m => m.Split(new[] { "<tr><td>Total records</td><td>" }, StringSplitOptions.None)[1].Split('<')[0]).OrderBy(t => t));
            Assert.Equal(2, Directory.GetFiles(Path.Combine(Root, "BSE", "Failed"), "*.txt", SearchOption.AllDirectories).Length);

            // An allotment file with a line shorter than its layout fails, is filed and let go.
            Directory.CreateDirectory(Path.Combine(Root, "BSE", "Allotment"));
            File.WriteAllText(Path.Combine(Root, "BSE", "Allotment", "i15short.txt"), "x|y|z\r\n");
            ScheduleBSE.ImportBSEAllotment(Mf, columns);
            // Single requires the file to have been filed exactly once, and the write succeeds
            // only once the import has let the file go.
            File.WriteAllText(Directory.GetFiles(Path.Combine(Root, "BSE", "Failed"), "i15short.txt", SearchOption.AllDirectories).Single(), "");
        }

        [Fact]
        public void ConfirmsAndRejectsNseOrdersFromTheExchangesFiles()
        {
            SetFunds(100000, Client, Group);
            int purchase = Place(NewOrder("P", Fund1, 6000, 2), "I15 NSE P");
            TransactionDetails redeem = NewOrder("R", Fund1, 0, 2);
            redeem.RedeemOption = "1";
            redeem.Units = 10;
            int redemption = Place(redeem, "I15 NSE R");
            // A time-based batch id keeps each run's bulk rows apart; the I15 prefix marks them as
            // test data.
            string batch = "I15" + DateTime.Now.ToString("ddHHmmssfff");
            // Confirmation of NSE order NSE15001 for the purchase, two success rows (the purchase
            // and an unknown order 999999999), and a rejection of the redemption.
            Sql(Mf, "INSERT INTO tbl_MFBulkExportConfirmation (sReferenceNo, sOrderNo, sErrorCode, sTransactionNo) VALUES (@p0, 'NSE15001', '', @p2);"
                + " INSERT INTO tbl_MFNSEDumpSuccessTran (OrderNo, NAV, Quantity, Amount, sTransactionType, sTransactionNo) VALUES (@p0, '25', '240', '6000', '2', @p2), ('999999999', '25', '1', '25', '2', @p2);"
                + " INSERT INTO tbl_MFNSEDumpRejectionTran (OrderNo, RejectionReason, TransactionType, TransactionNo) VALUES (@p1, 'I15 units not free', '2', @p2)", purchase, redemption, batch);

            Assert.True(ScheduleNSE.ImportNSETransaction(Mf, batch, "").ResponseStatus);
            Assert.Equal("NSE15001", Value("sExchOrderNo", purchase));
            GenericResponse confirmed = ScheduleNSE.ImportNSESuccessTransaction(batch, "P", Mf, "");
            // Two success rows: the purchase is confirmed and the unknown order fails, with its
            // message ending in CRLF.
            Assert.Equal(new[] { 2, 1, 1 }, new[] { confirmed.TotalRecords, confirmed.SucessRecords, confirmed.FailedRecords });
            Assert.Equal("Order No. - 999999999 does not exist in the system\r\n", confirmed.ResponseString);
            // 6000 at a NAV of 25 gives the 240 units recorded, with status 3.
            Assert.Equal(new object[] { 3, 25m, 240m }, new[] { Value("nOrderStatus", purchase), Value("nAppPrice", purchase), Value("nAppUnits", purchase) });
            Assert.True(ScheduleNSE.ImportNSERedeemRejTran(batch, Mf, "").ResponseStatus);
            Assert.Equal(new object[] { 5, "I15 units not free" }, new[] { Value("nOrderStatus", redemption), Value("sRejectionReason", redemption) });
        }

        [Fact]
        public void PlacesTheSipInstalmentsDueTodayKeepsAndMailsAFailureAndRemindsOfTheComingOnes()
        {
            // Three online SIPs on exchange 1 and one on BSE; funds are set afterwards, so
            // placement does not use them.
            int paid = Sip(Fund1, "I15 SIP paid"), unpaid = Sip(Fund2, "I15 SIP unpaid"), reminded = Sip(Fund2, "I15 SIP reminded");
            int bse = Offline(() => Sip(Fund1, "I15 SIP BSE", 3, ""));
            // 1000 covers exactly one instalment.
            SetFunds(1000, Client, Group);
            // The reminded SIP falls due in two days, and the other three today.
            Sql(Mf, "UPDATE tbl_MFSystematicTransaction SET dtNextTransactionDate = CURDATE() + INTERVAL IF(nTransactionNo = @p2, 2, 0) DAY"
                + " WHERE nTransactionNo IN (@p0, @p1, @p2, @p3)", paid, unpaid, reminded, bse);
            string[] mails = Mails();

            // With funds for one instalment, paid's instalment is expected to be placed and
            // unpaid's to fail with MF39.
            ScheduleSysOrders.ScheduleSystematicOrders(Mf, false);
            // BSE places its SIPs' instalments itself: the due one is only counted off.
            Assert.Equal(1, Value("nInstallmentId", bse, Systematic));
            ScheduleSysOrders.ScheduleBSESystematicOrder(Mf, false);
            // For the BSE SIP, instalment 1 becomes 2 and 11 dues become 10, with 1 in the
            // consecutive-failure count.
            Assert.Equal("2|10|1", SqlScalar(Mf, "SELECT CONCAT_WS('|', nInstallmentId, nRemainingDues, nConsFailedAttempts) FROM tbl_MFSystematicTransaction WHERE nTransactionNo = @p0", bse));

            Assert.Equal(new object[] { 2, 10 }, new[] { Value("nInstallmentId", paid, Systematic), Value("nRemainingDues", paid, Systematic) });
            object chief = SqlScalar(GenericConfigManager.WEBADMIN_CONN_STRING, "SELECT nUserUniqueId FROM tbl_WAUserMaster WHERE sUserId = 'CHIEF'");
            // The instalment is the child order with the SIP as base, excluding the SIP's own row;
            // it carries CHIEF's unique id.
            Assert.Equal("2|1|1000.00|" + chief, SqlScalar(Mf, "SELECT CONCAT_WS('|', nInstallmentId, nOrderStatus, nAppAmount, sAdminWAUserId) FROM tbl_MFTransaction"
                + " WHERE nBaseTransactionNo = @p0 AND nTransactionNo <> @p0", paid));
            // The single 1000 instalment used up all the funds.
            Assert.Equal(0, Funds(Client, Group));
            Assert.Equal(1, Value("nInstallmentId", unpaid, Systematic));
            Assert.StartsWith(MsgManager.GetMsgCodeValue("MF39"), (string)Value("sLastErrMessage", unpaid, Systematic));
            string mail = NewMail(mails, MFConfigManager.MF_SCHEDULER_MAIL_SUBJECT);
            Assert.Contains("<tr><td>Failed records</td><td>1</td></tr>", mail);
            // The failure mail carries an attachment.
            Assert.Contains("attachment; filename=", mail);
            // The reminder names the SIP that falls due in two days.
            Assert.Contains("MFSIP: 20|I15C1|I15GRP|SIP|I15 Fund Two|" + DateTime.Today.AddDays(2).ToString("dd/MM/yyyy") + "|", Alerts());
        }

        // A BSE SIP's last instalment doesn't hold up the next SIP's due one.
        [Fact]
        public void CountsOffTheBseInstalmentsDueAfterASipsLastOne()
        {
            SetFunds(100000, Client, Group);
            int ending = Offline(() => Sip(Fund1, "I15 BSE ending", 3, "")), next = Offline(() => Sip(Fund1, "I15 BSE next", 3, ""));
            // The ending SIP has one due left and the next one 11; both fall due today.
            Sql(Mf, "UPDATE tbl_MFSystematicTransaction SET dtNextTransactionDate = CURDATE(), nRemainingDues = IF(nTransactionNo = @p0, 1, 11)"
                + " WHERE nTransactionNo IN (@p0, @p1)", ending, next);
            ScheduleSysOrders.ScheduleBSESystematicOrder(Mf, false);
            // One run takes each down by one: 1 to 0 and 11 to 10.
            Assert.Equal(new object[] { 0, 10 }, new[] { Value("nRemainingDues", ending, Systematic), Value("nRemainingDues", next, Systematic) });
        }

        [Fact]
        public void ShowsARegisteredSipCancelsOneInstalmentAndStopsIt()
        {
            int sip = Sip(Fund1, "I15 SIP book"), other = Sip(Fund2, "I15 SIP other");
            // Keeps only these two SIPs, in listed order, because the lists may hold other rows.
            Func<GenericResponse, int[]> listed = r => r.ResponseDataset.Tables[0].Rows.Cast<DataRow>().Select(row => Convert.ToInt32(row["nTransactionNo"])).Where(n => n == sip || n == other).ToArray();
            Assert.Equal(new[] { sip, other }, listed(SystematicOrders.GetSysOrdersList(Client, Group, "", "", "", "", "", Mf, false)));
            // Filtered by AMC, a part of the name and type, only Fund One's SIP remains.
            Assert.Equal(new[] { sip }, listed(SystematicOrders.GetSystematicOrderBook(Mf, Client, Group, "", false, 1, Amc, "Fund One", "SIP", "", "", 7, "", "", "")));
            // An unknown client gets an empty list.
            Assert.Empty(listed(SystematicOrders.GetSystematicOrderBook(Mf, "I15NOBODY", Group, "", false, 0, "", "", "", "", "", 0, "", "", "")));
            // Only a registration its RTA confirmed (3) has instalments to cancel.
            Assert.Equal(MsgManager.GetMsgCodeValue("MF243"), SystematicOrders.CancelSystematicInstallment(Mf, sip.ToString(), "SIP", "7", "7").Messages.Single());
            Sql(Mf, "UPDATE tbl_MFTransaction SET nOrderStatus = 3 WHERE nTransactionNo = @p0", sip);

            Assert.Equal(MsgManager.GetMsgCodeValue("MF125"), SystematicOrders.CancelSystematicInstallment(Mf, sip.ToString(), "SIP", "7", "7").Messages.Single());
            DataSet details = SystematicOrders.GetSystematicOrderDetails(sip.ToString(), Mf).ResponseDataset;
            // The cancelled instalment moves the SIP to instalment 2 with 10 dues left, one
            // failure and status 7.
            Assert.Equal(new object[] { 2, 10, 1, 7 }, new[] { "nInstallmentId", "nRemainingDues", "nConsFailedAttempts", "nSysStatus" }.Select(c => details.Tables[0].Rows[0][c]));
            // The second table records instalment 1 with "C".
            Assert.Equal(new object[] { 1, "C" }, new[] { details.Tables[1].Rows[0]["nInstallmentId"], details.Tables[1].Rows[0]["sMissedOrCancel"] });
            Assert.Equal("MFSIP: 19|I15C1|I15GRP|SIP|I15 Fund One|1000|" + Today + "|2|", NextAlert());

            Assert.Equal(MsgManager.GetMsgCodeValue("MF124"), SystematicOrders.StopSystematicInstallment(Mf, sip.ToString()).Messages.Single());
            // Stopping sets the systematic status to 6.
            Assert.Equal(6, Value("nSysStatus", sip, Systematic));
            Assert.Equal("MFSIP: 21|I15C1|I15GRP|SIP|I15 Fund One|" + Today + "|", NextAlert());

            Assert.True(SystematicOrders.UpdateSysLastTransactionErrorMessage(Mf, sip.ToString(), new List<string> { "I15 first", "I15 second" }).ResponseStatus);
            // Each message is stored followed by CRLF.
            Assert.Equal("I15 first\r\nI15 second\r\n", Value("sLastErrMessage", sip, Systematic));
            // Transaction "-1" gives the MF126 message.
            Assert.Equal(MsgManager.GetMsgCodeValue("MF126"), SystematicOrders.InsertUpdateFailedInstallment(Mf, "-1", 1, "05-Apr-2096 12:00:00 AM", 7, 1, "SIP", 2, "M", "7", "7").Messages.Single());
        }

        [Fact]
        public void PaysTheFirstInstalmentOfADueSipFromTheClientsFundsAndLeavesOneTheyDoNotCover()
        {
            // 1500 covers one 1000 SIP but not two.
            SetFunds(1500, Client, Group);
            int paid = Sip(Fund1, "I15 first paid"), unpaid = Sip(Fund2, "I15 first unpaid"), later = Sip(Fund2, "I15 first later");
            // Only paid and unpaid are backdated; later keeps the current time and is expected to
            // stay unpaid.
            Sql(Mf, "UPDATE tbl_MFTransaction SET dtTransactionDateTime = NOW() - INTERVAL 1 MINUTE WHERE nTransactionNo IN (@p0, @p1)", paid, unpaid);

            Assert.True(SystematicOrders.ValidateAndDeductFirstSIPAmount(Mf));

            Assert.NotEqual("", Value("sPGRefNo", paid));
            // 1500 less the one 1000 instalment leaves 500.
            Assert.Equal(500, Funds(Client, Group));
            // Neither SIP left unpaid gets a payment reference.
            Assert.Equal(new object[] { "", "" }, new[] { Value("sPGRefNo", unpaid), Value("sPGRefNo", later) });
            Assert.StartsWith(MsgManager.GetMsgCodeValue("MF39"), (string)Value("sLastErrMessage", unpaid, Systematic));
        }

        [Fact]
        public void PlacesATriggerOrderWhenTheFeedsIndexCrossesItsLevel()
        {
            SetFunds(10000, Client, Group);
            // The index row is replaced on every run and the client's earlier trigger orders are
            // deleted.
            Sql(Mf, "REPLACE INTO tbl_MFIndexInfo VALUES (15, 91501, 'I15 INDEX', 18050, 50, 0, 18100, 17900); DELETE FROM tbl_MFTriggerOrders WHERE sClientId = @p0", Client);
            // Adds a trigger on Fund1 against index 91501 and returns its nTriggerID.
            Func<string, double, double, double, int> trigger = (type, level, amount, units) => Convert.ToInt32(MFManager.InsertTriggerOrder(Mf, Group, Client, Fund1, type, 1, "P", Folio,
                "", "INDEX", level, "N", amount, units, 91501, 15, "7", "I15 trigger", "ADD", "", 0).ResponseDataset.Tables[0].Rows[0]["nTriggerID"]);
            // A purchase of 2000 at level 18000 and a redemption of 5 units at level 19000.
            int buy = trigger("P", 18000, 2000, 0), sell = trigger("R", 19000, 0, 5);

            // The job's orders carry no EUIN: the RTA's is given them (as the host's settings do). The
            // ODIN feed's index data is kept in the MF database (tbl_MFIndexInfo): its connection is the MF one.
            string[] keys = { "MF_EUIN_OPTIONS", "Auto_EUIN_Mapping", "RTA_AUTO_EUIN_Code" };
            string[] settings = { MFConfigManager.MF_EUIN_OPTIONS, MFConfigManager.Auto_EUIN_Mapping, MFConfigManager.RTA_AUTO_EUIN_Code };
            try
            {
                // Each key at index i gets the value at the same index: NOFE, ON and E150001.
                for (int i = 0; i < keys.Length; i++) Part005MastersTests.SetSetting(keys[i], new[] { "NOFE", "ON", "E150001" }[i]);
                ScheduleTrigger.GetTriggerMatchingOrders(Mf, Mf);
            }
            finally { for (int i = 0; i < keys.Length; i++) Part005MastersTests.SetSetting(keys[i], settings[i]); }

            object order = SqlScalar(Mf, "SELECT nTransactionID FROM tbl_MFTriggerOrders WHERE nTriggerID = @p0", buy);
            // The buy trigger reaches status 2 and records 17900.00 as its processed value.
            Assert.Equal(new object[] { 2, "17900.00" }, new[] { SqlScalar(Mf, "SELECT nStatus FROM tbl_MFTriggerOrders WHERE nTriggerID = @p0", buy), SqlScalar(Mf, "SELECT sProcessedVal FROM tbl_MFTriggerOrders WHERE nTriggerID = @p0", buy) });
            // The placed order takes Fund1, the amount of 2000 and the remarks from the trigger.
            Assert.Equal(new object[] { Convert.ToInt32(Fund1), 2000m, "I15 trigger" }, new[] { Value("nSchemeCode", (int)order), Value("nAppAmount", (int)order), Value("sRemarks", (int)order) });
            // The sell trigger stays at status 1.
            Assert.Equal(1, SqlScalar(Mf, "SELECT nStatus FROM tbl_MFTriggerOrders WHERE nTriggerID = @p0", sell));
            Assert.Contains("MFTRIGGER: 52|I15C1|I15GRP|P|I15 Fund One|2000.0000|0.0000|18000.0000|17900.00|I15 INDEX|" + Today + "|", Alerts());
        }
    }
}
