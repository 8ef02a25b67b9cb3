/*
 * Integration tests that run mutual-fund holdings through the business layer against the live MF
 * and web-admin databases. They cover CSV holding and edit uploads through MFManager.ImportFiles,
 * folio listing, inactivation and merging, direct holding edits, and demat (DP) holding imports.
 * Most tests start with FreshClient, which clears the client's folios and holdings, and then seed
 * two holdings with ImportTwoHoldings. Results are read back through EditHoldings.GetEditHoldings
 * or direct SQL. Each upload writes a temp CSV with a unique name and then reads the log that the
 * import writes under the upload log path with the same name.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using Xunit;

namespace Enterprise.Tests
{
    public class Part005HoldingsTests
    {
        /// <summary>
        /// Amc is shared with Part005NAVTests, so the schemes that FreshScheme creates belong to
        /// the AMC that the file rows name.
        /// </summary>
        const string Amc = Part005NAVTests.Amc, User = "I13U1", Group = "I13G";
        static readonly string Mf = GenericConfigManager.MF_CONN_STRING;
        static readonly string WebAdmin = GenericConfigManager.WEBADMIN_CONN_STRING;

        // The client (a web-admin user allowed every exchange) and two schemes of these tests, with
        // none of the client's folios and holdings.
        static Tuple<int, int> FreshClient()
        {
            // INSERT IGNORE leaves rows from earlier runs in place, so repeat runs don't fail on
            // duplicate keys. The 7 granted here is the sum of the mask codes 1, 2 and 4 that
            // Lookup gives to AMC, NSE and BSE.
            Part005SchemeTests.Sql(WebAdmin, "INSERT IGNORE INTO tbl_WAUserMaster (sUserId, sGroupId, nExchangeAllowed) VALUES (@p0, @p1, 7);" +
                "INSERT IGNORE INTO tbl_DPMapping (sUserId, sDPId, sClientBeneficiaryId, nExchangeNo, sEnteredBy) VALUES (@p0, 'IN300013', '13000001', 3, 'I13')", User, Group);
            // Holdings, folios and DP holdings are deleted so each test starts from zero units,
            // and counts such as the two folios in the folio test can hold.
            Part005SchemeTests.Sql(Mf, "DELETE FROM tbl_MFUnitHolding WHERE sUserId = @p0; DELETE FROM tbl_MFFolio WHERE sUserId = @p0;" +
                "DELETE FROM tbl_MFDPHolding WHERE sUserId = @p0", User);
            // Item1 and Item2 are the scheme codes. The file rows refer to the schemes by the AMC
            // scheme codes I13H1 and I13H2.
            return Tuple.Create(Part005NAVTests.FreshScheme("I13H1", "", "INF013H00011"), Part005NAVTests.FreshScheme("I13H2", "", "INF013H00021"));
        }

        // The lookup the upload screen hands on: the clients with their products (0) and the exchanges (1).
        static DataSet Lookup()
        {
            // The client columns are untyped, so the row holds strings: product "8" and status
            // "1".
            DataTable clients = new DataTable();
            foreach (string c in new[] { "sUserId", "sGroupId", "nProductCode", "nStatus" }) clients.Columns.Add(c);
            clients.Rows.Add(User, Group, "8", "1");
            DataTable exchanges = new DataTable();
            // BSE has code 3 but mask 4, so the three masks 1, 2 and 4 are distinct and add up to
            // 7.
            exchanges.Columns.Add("nExchangeCode", typeof(int));
            exchanges.Columns.Add("nMaskExchangeCode", typeof(int));
            exchanges.Columns.Add("sExchangeName");
            exchanges.Rows.Add(1, 1, "AMC");
            exchanges.Rows.Add(2, 2, "NSE");
            exchanges.Rows.Add(3, 4, "BSE");
            DataSet lookup = new DataSet();
            lookup.Tables.Add(clients);
            lookup.Tables.Add(exchanges);
            return lookup;
        }

        // Runs an upload of the given type through MFManager.ImportFiles, as the upload screen does;
        // returns the response and the upload log.
        static Tuple<GenericResponse, string> Upload(string type, params string[] lines)
        {
            // The GUID keeps repeated runs from sharing a CSV or a log. The log is found by this
            // name, not by the CSV path.
            string name = "i13" + Guid.NewGuid().ToString("N"), csv = Path.Combine(Path.GetTempPath(), name + ".csv");
            File.WriteAllLines(csv, lines);
            // A fresh Lookup is built for every upload, so the client and exchange rows are always
            // those defined above.
            GenericResponse response = MFManager.ImportFiles(type, csv, "", "", name, Mf, "I13ADMIN", Lookup(), "", "1", false, "", "", "");
            string log = Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH, name + ".txt");
            // The log is read only after ImportFiles returns, so it must exist by then.
            // File.ReadAllText throws if it was not written.
            return Tuple.Create(response, File.ReadAllText(log));
        }

        // One row of the 21-column holdings file (AMC exchange, physical, offline folio, single holder).
        static string HoldingLine(string user, string scheme, string folio, string units, string cost)
        {
            // Units are the 10th field and cost is the 12th. The average price comes out as cost
            // over units, e.g. 1000.00 / 100 = 10, as the first test asserts.
            return string.Join(",", user, Group, "1", Amc, scheme, "GR", "OFFLINE", "P", folio, units, "", cost, "SI", "", "", "", "", "", "", "I13 import", "");
        }

        // One row of the 13-column edit file.
        static string EditLine(string scheme, string folio, string action, string units, string price)
        {
            // Group comes before user here, the reverse of HoldingLine. The action (A, S, AN) is
            // the 9th field, followed by units and price.
            return string.Join(",", Group, User, "1", Amc, scheme, "GR", "", folio, action, units, price, "I13 edit", "P");
        }

        /// <summary>
        /// The third row names a user that is absent from Lookup, so it fails with WAMF407. The log
        /// reports it as row 4 because the header counts as row 1.
        /// </summary>
        static void ImportTwoHoldings()
        {
            Tuple<GenericResponse, string> run = Upload("HOLDINGUPLOAD", string.Join(",", Enumerable.Range(1, 21).Select(i => "Column" + i)),
                HoldingLine(User, "I13H1", "I13F001", "100", "1000.00"), HoldingLine(User, "I13H2", "I13F002", "50", "600.00"),
                HoldingLine("I13NOUSER", "I13H1", "I13F001", "10", "100.00"));
            // Three rows in total: two succeed and only the unknown user's row fails.
            Assert.Equal(new[] { 3, 2, 1 }, new[] { run.Item1.TotalRecords, run.Item1.SucessRecords, run.Item1.FailedRecords });
            Assert.Contains("====== FOR ROW : 4 ========\r\n - " + MsgManager.GetMsgCodeValue("WAMF407"), run.Item2);
        }

        static DataRow Holding(int scheme, string folio)
        {
            // Single throws when no row or several rows match the scheme and folio, so each lookup
            // also checks that exactly one holding exists.
            return EditHoldings.GetEditHoldings(User, Group, "", Mf, "").ResponseDataset.Tables[0].Rows.Cast<DataRow>()
                .Single(r => Convert.ToInt32(r["nSchemeCode"]) == scheme && (string)r["sFolioNo"] == folio);
        }

        [Fact]
        public void HoldingsAreImportedThenAddedToSubtractedAndOpenedFromTheEditFile()
        {
            Tuple<int, int> schemes = FreshClient();
            ImportTwoHoldings();
            DataRow first = Holding(schemes.Item1, "I13F001");
            // After the import: 100 units, average price 1000 / 100 = 10, cost 1000.
            Assert.Equal(new[] { 100m, 10m, 1000m }, new[] { first["nBalanceUnits"], first["nAvgPurchasePrice"], first["nCostValue"] }.Select(Convert.ToDecimal));

            string header = string.Join(",", Enumerable.Range(1, 13).Select(i => "Column" + i));
            // A adds to an existing holding, S subtracts from one, and AN opens the new folio
            // I13F003.
            Tuple<GenericResponse, string> run = Upload("EDITHOLDINGUPLOAD", header, EditLine("I13H1", "I13F001", "A", "20", "12"),
                EditLine("I13H2", "I13F002", "S", "10", "12"), EditLine("I13H1", "I13F003", "AN", "20", "15"));
            Assert.Equal(new[] { 3, 3, 0 }, new[] { run.Item1.TotalRecords, run.Item1.SucessRecords, run.Item1.FailedRecords });
            first = Holding(schemes.Item1, "I13F001");
            // Adding 20 units at 12 takes the units from 100 to 120 and the cost from 1000 to 1000
            // + 20 × 12 = 1240.
            Assert.Equal(new[] { 120m, 1240m }, new[] { first["nBalanceUnits"], first["nCostValue"] }.Select(Convert.ToDecimal));
            // Subtracting 10 units leaves 50 − 10 = 40.
            Assert.Equal(40m, Convert.ToDecimal(Holding(schemes.Item2, "I13F002")["nBalanceUnits"]));
            DataRow opened = Holding(schemes.Item1, "I13F003");
            // The opened folio holds 20 units at 15, a cost of 300. It is ONLINE, while the
            // imported folios are OFFLINE.
            Assert.Equal(new object[] { 20m, 300m, "ONLINE" }, new[] { Convert.ToDecimal(opened["nBalanceUnits"]), Convert.ToDecimal(opened["nCostValue"]), opened["sFolioType"] });

            // The A and S rows go in one batch: a subtraction beyond the units held fails the batch,
            // and both its rows count as failed.
            run = Upload("EDITHOLDINGUPLOAD", header, EditLine("I13H1", "I13F001", "A", "5", "12"), EditLine("I13H2", "I13F002", "S", "1000", "12"));
            Assert.Equal(new[] { 2, 0, 2 }, new[] { run.Item1.TotalRecords, run.Item1.SucessRecords, run.Item1.FailedRecords });
            Assert.False(run.Item1.ResponseStatus);
            // The A row's 5 units were discarded with the failed batch, so the balance stays at
            // 120.
            Assert.Equal(120m, Convert.ToDecimal(Holding(schemes.Item1, "I13F001")["nBalanceUnits"]));

            // For the AMC exchange and physical mode, the scheme's own code comes back as its base
            // scheme code.
            Assert.Equal(schemes.Item1.ToString(), new UnitHolding(Mf).CheckAndGetBaseSchemeCode("1", Amc, schemes.Item1.ToString(), "P", Mf));
        }

        [Fact]
        public void FoliosListTheImportedHoldingsAndAFolioIsInactivatedOrMergedIntoANewNumber()
        {
            Tuple<int, int> schemes = FreshClient();
            // Clearing transactions on the test folios means the scalar query further down finds
            // only the one inserted in this test.
            Part005SchemeTests.Sql(Mf, "DELETE FROM tbl_MFTransaction WHERE sClientAccountNo LIKE 'I13F%'");
            ImportTwoHoldings();
            Func<DataTable> folios = () => EditHoldings.GetFolios(User, Group, Amc, "", Mf, "").ResponseDataset.Tables[0];
            // The sequence comparison also checks the order. The unknown user's row opened no
            // folio.
            Assert.Equal(new[] { "I13F001", "I13F002" }, folios().Rows.Cast<DataRow>().Select(r => (string)r["sFolioNo"]));
            Assert.Equal(2, EditHoldings.GetEditHoldings(User, Group, "", Mf, "").ResponseDataset.Tables[0].Rows.Count);

            // nStatus 0 in the XML marks the folio inactive, and the single returned row carries
            // that status.
            DataRow inactive = EditHoldings.InactivateFolio("<Folios><Folio sAMCCode=\"" + Amc + "\" sFolioNo=\"I13F001\" nStatus=\"0\"/></Folios>", Mf)
                .ResponseDataset.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(0, Convert.ToInt32(inactive["nStatus"]));

            // nUserUniqueId is looked up in the webadmin schema, which gives folio I13F002 one
            // purchase to be moved by the merge.
            Part005SchemeTests.Sql(Mf, "INSERT INTO tbl_MFTransaction (nExchangeCode, nSchemeCode, nUserUniqueId, sTransactionType, sClientAccountNo, dtTransactionDateTime) " +
                "SELECT 1, @p0, nUserUniqueId, 'P', 'I13F002', NOW() FROM webadmin.tbl_WAUserMaster WHERE sUserId = @p1", schemes.Item2, User);
            // Merging I13F002 into I13F009 returns 1. An unknown folio returns 0, as checked
            // below.
            Assert.Equal(1, Convert.ToInt32(EditHoldings.InactiveMergeFolio("I13F002", Amc, 0, "I13F009", "I13ADMIN", Mf).ResponseObject));
            // The one transaction on the old folio is moved to the new number.
            Assert.Equal(1, Convert.ToInt32(EditHoldings.UpdateTransactions(User, Group, "I13F009", "I13F002", Amc, "I13ADMIN", Mf).ResponseObject));
            // The holding moves with its 50 units.
            Assert.Equal(50m, Convert.ToDecimal(Holding(schemes.Item2, "I13F009")["nBalanceUnits"]));
            DataRow merged = folios().Rows.Cast<DataRow>().Single(r => (string)r["sFolioNo"] == "I13F002");
            // The old folio stays listed, inactive, and points to its new number.
            Assert.Equal(new object[] { 0, "I13F009" }, new[] { Convert.ToInt32(merged["nStatus"]), merged["sNewFolioNo"] });
            Assert.Equal("I13F009", Part005SchemeTests.SqlScalar(Mf, "SELECT sClientAccountNo FROM tbl_MFTransaction WHERE nSchemeCode = @p0", schemes.Item2));
            Assert.Equal(0, Convert.ToInt32(EditHoldings.InactiveMergeFolio("I13F404", Amc, 0, "I13F405", "I13ADMIN", Mf).ResponseObject));

            string unitId = Holding(schemes.Item1, "I13F001")["nUnitId"].ToString();
            // With sAction 2, BalUnits is taken off the holding: 100 − 30 = 70, as asserted below.
            // The remark is stored as well.
            GenericResponse edited = EditHoldings.UpdateHoldings("<FolioHoldings><Holdings><UnitId>" + unitId + "</UnitId><BalUnits>30</BalUnits>" +
                "<AvgPurchasePrice>10</AvgPurchasePrice><Remarks>I13 sold</Remarks><sAction>2</sAction></Holdings></FolioHoldings>", Mf, "I13ADMIN");
            Assert.True(Convert.ToBoolean(edited.ResponseObject));
            Assert.Equal(new object[] { 70m, "I13 sold" }, new[] { Convert.ToDecimal(Holding(schemes.Item1, "I13F001")["nBalanceUnits"]), Holding(schemes.Item1, "I13F001")["sRemarks"] });
        }

        /// <summary>
        /// Each account is a DP id followed by a client id from the mappings, e.g. IN300013 +
        /// 13000001. Both are 16 characters long.
        /// </summary>
        const string DPUser = "I13D1", NSEAccount = "IN30001212000001", BSEAccount = "IN30001313000001";

        // 8 columns: group, user, beneficiary id, ISIN, units, action, remarks, average price.
        static string DPFile(params string[] rows)
        {
            string csv = Path.Combine(Path.GetTempPath(), "i13" + Guid.NewGuid().ToString("N") + ".csv");
            // This import counts data rows from 1, so the header is not row 1 in its log.
            File.WriteAllLines(csv, new[] { "GroupId,UserId,BeneficiaryId,ISIN,Units,Action,Remarks,AvgPrice" }.Concat(rows));
            return csv;
        }

        static string DPLine(string account, string isin, string units, string action)
        {
            // Every DP row carries the same remark and an average price of 10.
            return string.Join(",", Group, DPUser, account, isin, units, action, "I13 DP", "10");
        }

        // The lookup for a DP file: its rows' client, beneficiary account and ISIN.
        static DataSet DPLookup(params string[][] rows)
        {
            // Builds one Holding element per account/ISIN pair and returns what
            // GetHoldingsDetailsForUser gives back. The import then uses that as its lookup.
            return DPHolding.GetHoldingsDetailsForUser("<Holdings>" + string.Concat(rows.Select(r => "<Holding GrpID=\"" + Group + "\" UserID=\"" + DPUser +
                "\" BenID=\"" + r[0] + "\" ISIN=\"" + r[1] + "\"/>")) + "</Holdings>", Mf).ResponseDataset;
        }

        static decimal DPUnits(string isin)
        {
            return Convert.ToDecimal(Part005SchemeTests.SqlScalar(Mf, "SELECT nUnits FROM tbl_MFDPHolding WHERE sUserId = @p0 AND sISIN = @p1", DPUser, isin));
        }

        [Fact]
        public void DPHoldingsAreReplacedAddedSubtractedFlushedAndUploadedThroughBcp()
        {
            // A client allowed BSE only, with an NSE and a BSE beneficiary account.
            Tuple<int, int> schemes = FreshClient();
            // DPUser is granted 4, the BSE mask in Lookup. Its two mappings give it an NSE account
            // (exchange 2) and a BSE account (exchange 3).
            Part005SchemeTests.Sql(WebAdmin, "INSERT IGNORE INTO tbl_WAUserMaster (sUserId, sGroupId, nExchangeAllowed) VALUES (@p0, @p1, 4);" +
                "INSERT IGNORE INTO tbl_DPMapping (sUserId, sDPId, sClientBeneficiaryId, nExchangeNo, sEnteredBy) VALUES (@p0, 'IN300012', '12000001', 2, 'I13'), " +
                "(@p0, 'IN300013', '13000001', 3, 'I13')", DPUser, Group);
            // DPUser is not User, so FreshClient's cleanup does not reach it and it is cleaned
            // here.
            Part005SchemeTests.Sql(Mf, "DELETE FROM tbl_MFUnitHolding WHERE sUserId = @p0; DELETE FROM tbl_MFFolio WHERE sUserId = @p0; DELETE FROM tbl_MFDPHolding WHERE sUserId = @p0", DPUser);
            // Each pair is an account and an ISIN. The BSE ISIN belongs to scheme Item1, so the
            // unit holding opens in that scheme.
            string[] nse = { NSEAccount, "INF013H00021" }, bse = { BSEAccount, "INF013H00011" };
            // Every import in this test writes to this one log name.
            string log = "i13" + Guid.NewGuid().ToString("N");

            // New holdings: the NSE account's is refused (exchange not allowed), the BSE account's opens
            // a unit holding and the DP holding; a beneficiary id of the wrong length fails.
            GenericResponse run = new DPHolding(Mf).ImportDPHoldingsCSVFile(DPFile(DPLine(NSEAccount, nse[1], "50", "R"), DPLine(BSEAccount, bse[1], "100", "R"),
                DPLine("IN3000131300", bse[1], "5", "A")), "DPHOLDINGUPLOAD", "", log, "I13ADMIN", DPLookup(nse, bse), "1", "0");
            Assert.Equal(new[] { 3, 1, 2 }, new[] { run.TotalRecords, run.SucessRecords, run.FailedRecords });
            string text = File.ReadAllText(Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH, log + ".txt"));
            Assert.Contains("====== FOR ROW : 1 ========\r\n - NSE orders are not allowed for the client for " + DPUser, text);
            // "IN3000131300" has only 12 characters.
            Assert.Contains("====== FOR ROW : 3 ========\r\n - Beneficiary id should be of 16 Characters", text);
            Assert.Equal(100m, DPUnits(bse[1]));
            // The unit holding uses the beneficiary client id 13000001 as its folio number, on
            // exchange 3.
            Assert.Equal(100m, Convert.ToDecimal(Part005SchemeTests.SqlScalar(Mf, "SELECT nBalanceUnits FROM tbl_MFUnitHolding WHERE sUserId = @p0 AND nSchemeCode = @p1 AND sFolioNo = '13000001' AND nExchangeCode = 3", DPUser, schemes.Item1)));

            // 100 + 20 − 30 = 90. The 500-unit S row exceeds what is held and fails on its own,
            // unlike the edit upload, where one failure fails the whole batch.
            run = new DPHolding(Mf).ImportDPHoldingsCSVFile(DPFile(DPLine(BSEAccount, bse[1], "20", "A"), DPLine(BSEAccount, bse[1], "30", "S"),
                DPLine(BSEAccount, bse[1], "500", "S")), "DPHOLDINGUPLOAD", "", log, "I13ADMIN", DPLookup(bse), "1", "0");
            Assert.Equal(new[] { 3, 2, 1 }, new[] { run.TotalRecords, run.SucessRecords, run.FailedRecords });
            Assert.Equal(90m, DPUnits(bse[1]));

            // The flush for the selected client refuses a file with A or S rows, and empties the client's DP holdings.
            Assert.False(new DPHolding(Mf).ImportDPHoldingsFlushSelectedUser(DPFile(DPLine(BSEAccount, bse[1], "20", "A")), "", "", log, "I13ADMIN", null, "1", "1").ResponseStatus);
            Assert.Equal(90m, DPUnits(bse[1]));
            // An import under another connection string works in that database (the web admin one, which has no DP holdings).
            new DPHolding(WebAdmin).ImportDPHoldingsFlushSelectedUser(DPFile(DPLine(BSEAccount, bse[1], "20", "R")), "", "", log, "I13ADMIN", null, "1", "1");
            Assert.Equal(90m, DPUnits(bse[1]));
            // A file of R rows only is accepted, and afterwards no DP holding row remains for the
            // client.
            Assert.True(new DPHolding(Mf).ImportDPHoldingsFlushSelectedUser(DPFile(DPLine(BSEAccount, bse[1], "20", "R")), "", "", log, "I13ADMIN", null, "1", "1").ResponseStatus);
            Assert.Null(Part005SchemeTests.SqlScalar(Mf, "SELECT nUnits FROM tbl_MFDPHolding WHERE sUserId = @p0", DPUser));

            // The whole file through bcp into VW_MF_TempHolding and stp_MFImportDPHoldings.
            string csv = DPFile(DPLine(BSEAccount, bse[1], "75", "R"), DPLine(BSEAccount, bse[1], "5", "X"));
            // The CSV goes through ImportFiles with no lookup dataset.
            run = MFManager.ImportFiles("DPHOLDINGUPLOAD", csv, "", "", log, Mf, "I13ADMIN", null, "", "1", false, "", "", "0");
            Assert.Equal(new[] { 2, 1, 1 }, new[] { run.TotalRecords, run.SucessRecords, run.FailedRecords });
            // R sets the units to 75, and the X row fails as an invalid action.
            Assert.Equal(75m, DPUnits(bse[1]));
            // Here the log puts the message straight after the row marker, with no line break.
            Assert.Contains("====== FOR ROW : 2 ========Action is not valid", File.ReadAllText(Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH, log + ".txt")));

            // Rows that bcp can't load (a field too many) fail the upload.
            csv = DPFile(DPLine(BSEAccount, bse[1], "75", "R") + ",x", DPLine(BSEAccount, bse[1], "5", "R") + ",x");
            Assert.False(MFManager.ImportFiles("DPHOLDINGUPLOAD", csv, "", "", log, Mf, "I13ADMIN", null, "", "1", false, "", "", "0").ResponseStatus);
        }
    }
}
