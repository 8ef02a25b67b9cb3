/*
 * Integration tests that drive SchemeMaster, MFManager and MFCommonMethods against the mutual-fund
 * MySQL database named by GenericConfigManager.MF_CONN_STRING, then check the results through the
 * library's own read methods or through direct SQL. Most tests first call FreshAmc, which inserts
 * the shared master rows and deletes every I12-prefixed scheme of the AMC, so fixed scheme codes
 * can be saved again on each run. File imports go through Run, which writes a temporary CSV, calls
 * the import with a fresh log name and returns the log text. The exchange upload tests first call
 * BcpOnPath so that the bcp program is found under the stubs folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using MySqlConnector;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The tests share one database and reuse fixed codes such as I12AMC and I12PLAN, so each test
    /// sets up its own rows rather than relying on another test's.
    /// </summary>
    public class Part005SchemeTests
    {
        /// <summary>
        /// AMC code that NewScheme puts on every scheme it builds; FreshAmc is called with it
        /// before schemes are saved.
        /// </summary>
        const string Amc = "I12AMC";
        static readonly string Mf = GenericConfigManager.MF_CONN_STRING;

        // Runs SQL of a test's own (setup, cleanup) with its values as parameters @p0, @p1, ...
        internal static void Sql(string connection, string text, params object[] values)
        {
            using (MySqlConnection c = new MySqlConnection(connection))
            using (MySqlCommand command = new MySqlCommand(text, c))
            {
                c.Open();
                // Parameters are named by position, so values[0] is @p0; FreshAmc sends several
                // statements in one text and uses @p0 in more than one of them.
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Same parameter binding as Sql, but returns the first column of the first row; with no
        /// rows ExecuteScalar gives null, so an equality assertion against a string then fails.
        /// </summary>
        internal static object SqlScalar(string connection, string text, params object[] values)
        {
            using (MySqlConnection c = new MySqlConnection(connection))
            using (MySqlCommand command = new MySqlCommand(text, c))
            {
                c.Open();
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                return command.ExecuteScalar();
            }
        }

        // The masters a scheme of these tests names, and none of these tests' schemes (codes I12...) of the AMC.
        static void FreshAmc(string amc, string amcAmcCode)
        {
            // INSERT IGNORE leaves master rows that are already present, so repeated runs don't
            // stop on duplicate keys. The temporary table t is a snapshot of the AMC's I12 scheme
            // codes taken before any delete, so every DELETE sees the same codes. For "SIP" the
            // generated statement is "DELETE FROM tbl_MFSchemeSIP WHERE nSchemeCode IN (SELECT
            // nSchemeCode FROM t);", and Master comes last in the list.
            Sql(Mf, "INSERT IGNORE INTO tbl_MFAMCMaster (sAMCCode, sAMCAMCCode, sAMCName, sRTACode, sTransferFlag) VALUES (@p0, @p1, 'I12 Mutual Fund', 'I12RTA', 1);" +
                "INSERT IGNORE INTO tbl_MFPlanMaster (sPlanCode, sPlanName) VALUES ('I12PLAN', 'I12 Plan');" +
                "INSERT IGNORE INTO tbl_MFOptionMaster (sOptionCode, sOptionName) VALUES ('GR', 'Growth');" +
                "INSERT IGNORE INTO tbl_MFSubOptionMaster (sSubOptionCode, sSubOptionName) VALUES ('I12SUB', 'I12 Open ended');" +
                "CREATE TEMPORARY TABLE t SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE sAMCCode = @p0 AND sAMCSchemeCode LIKE 'I12%';" +
                string.Concat(new[] { "TransactionType", "FundDetails", "InvestmentDetails", "Purchase", "Redeem", "Others", "SIP", "SWP", "STP", "Frequency", "Switch", "Master" }
                    .Select(t => "DELETE FROM tbl_MFScheme" + t + " WHERE nSchemeCode IN (SELECT nSchemeCode FROM t);")), amc, amcAmcCode);
        }

        /// <summary>
        /// Builds a one-entry frequency list; several start days are joined with pipes, as in
        /// "1|15" for the 1st and 15th.
        /// </summary>
        static List<MFManager.SchemeFrequencyTemplate> Frequencies(string frequency, string dates, string amount, string installments)
        {
            return new List<MFManager.SchemeFrequencyTemplate> { new MFManager.SchemeFrequencyTemplate { Frequency = frequency, StartDates = dates, MinAmount = amount, MinInstallments = installments } };
        }

        /// <summary>
        /// All values are strings, as SchemeMaster takes them. Dates fall in 2097. The optional
        /// connection lets the pool check pass a connection string with a smaller pool; it defaults
        /// to Mf.
        /// </summary>
        static SchemeMaster NewScheme(string amcSchemeCode, string name, string isin, string connection = null)
        {
            return new SchemeMaster(connection ?? Mf)
            {
                AMCSchemeCode = amcSchemeCode, SchemeName = name, AMCCode = Amc, PlanCode = "I12PLAN", OptionCode = "GR", SubOptionCode = "I12SUB",
                Status = "1", ISIN = isin, StartDate = "02-Jan-2097 10:00", EndDate = "31-Dec-2097 15:00", UnitFaceValue = "10", FundManager = "I12 Manager",
                PurchaseFlag = "1", RedeemFlag = "1", SIPFlag = "1", SWPFlag = "1", STPFlag = "1", SwitchFlag = "1",
                PurchaseCutOffTime = "15:00", MinPurchaseAmountNewInvestors = "5000", MinPurchaseMulAmountNewInvestors = "1",
                MinPurchaseAmountExistingInvestors = "1000", MinPurchaseMulAmountExistingInvestors = "100",
                RedeemCutOffTime = "15:00", MinRedemptionAmount = "500", RedemptionMulAmount = "1", MinBalanceAmount = "0", MinRedSettlementDays = "3",
                SIPMinEligibleAmount = "500", SIPFrequenciesDetails = Frequencies("M", "1|15", "500", "12"),
                SWPFixedFlag = "1", SWPCapAppFlag = "0", SWPFrequenciesDetails = Frequencies("Q", "5", "1000", "4"),
                STPOutFixedFlag = "1", STPOutCapAppFlag = "0", STPInFlag = "1", STPFrequenciesDetails = Frequencies("W", "2", "1000", "6"),
                SwitchIn = true, SwitchOut = true, MinSwitchSettlementDays = "3", SwitchCutoffTime = "15:00", HoldingMode = "Single", TransferInFlag = true
            };
        }

        /// <summary>
        /// Invariant culture makes a stored "2000.00" parse the same on any machine, and 2000.00m
        /// equals 2000m, so the tests compare amounts as numbers rather than as text.
        /// </summary>
        static decimal Amount(string value) { return decimal.Parse(value, CultureInfo.InvariantCulture); }

        /// <summary>
        /// Adds the scheme in mode "A" and fails the test unless the save succeeds; the save fills
        /// SchemeCode, which callers use to read the scheme back.
        /// </summary>
        static string SaveScheme(string amcSchemeCode, string isin)
        {
            SchemeMaster scheme = NewScheme(amcSchemeCode, "I12 Fund " + amcSchemeCode, isin);
            Assert.True(scheme.SubmitSchemeDetails("A", 0).ResponseStatus);
            return scheme.SchemeCode;
        }

        // A file of the lines given, a fresh log name, and what the log holds after the call.
        static string Run(string[] lines, Func<string, string, GenericResponse> import, out GenericResponse response)
        {
            // A GUID in "N" form gives 32 hex digits, so each call's CSV and log names differ from
            // those of other calls and runs.
            string name = "i12" + Guid.NewGuid().ToString("N"), file = Path.Combine(Path.GetTempPath(), name + ".csv");
            string log = Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH, name + ".txt");
            // CreateDirectory does nothing if the folder exists; the import writes its log under
            // this folder.
            Directory.CreateDirectory(AdminConfigManager.UPLOAD_LOG_PATH);
            File.WriteAllLines(file, lines);
            response = import(file, name);
            // When the import wrote no log, the text is empty, so DoesNotContain checks still pass
            // and Contains checks fail.
            string text = File.Exists(log) ? File.ReadAllText(log) : "";
            // File.Delete does not throw for a missing file, so both deletes are harmless when the
            // log was never written.
            File.Delete(file);
            File.Delete(log);
            return text;
        }

        /// <summary>
        /// Order is total, succeeded, failed; for example {3, 2, 1} means three data rows, two
        /// saved and one rejected.
        /// </summary>
        static int[] Counts(GenericResponse response) { return new[] { response.TotalRecords, response.SucessRecords, response.FailedRecords }; }

        [Fact]
        public void SavesOneSchemeAndReadsItBack()
        {
            // Clears earlier I12 schemes, so the add of I12S1 below is not refused as a duplicate.
            FreshAmc(Amc, "I12");
            SchemeMaster scheme = NewScheme("I12S1", "I12 Equity Fund", "INI12S000011");
            GenericResponse add = scheme.SubmitSchemeDetails("A", 0);
            // An add reports MF40 and an edit reports MF43, each as the single message of its
            // response.
            Assert.Equal(MsgManager.GetMsgCodeValue("MF40"), add.Messages.Single());
            Assert.True(add.ResponseStatus);
            string code = scheme.SchemeCode;

            // The edit changes the name, one amount and the SIP frequency on the same object,
            // which keeps the SchemeCode the add set.
            scheme.SchemeName = "I12 Equity Fund Direct";
            scheme.MinPurchaseAmountExistingInvestors = "2000";
            scheme.SIPFrequenciesDetails = Frequencies("M", "1|10|20", "1000", "6");
            GenericResponse edit = scheme.SubmitSchemeDetails("E", 0);
            Assert.Equal(MsgManager.GetMsgCodeValue("MF43"), edit.Messages.Single());

            SchemeMaster loaded = new SchemeMaster(Mf);
            // AMCName and PlanName come back from the masters FreshAmc inserted: I12 Mutual Fund
            // and I12 Plan.
            Assert.True(loaded.GetSchemeDetails(code, "", 2).ResponseStatus);
            Assert.Equal(new[] { "I12 Equity Fund Direct", "I12 Mutual Fund", "I12 Plan", "INI12S000011", "NSE" },
                new[] { loaded.SchemeName, loaded.AMCName, loaded.PlanName, loaded.ISIN, loaded.ExchangeName });
            // 2000 is the edited value; 100 and 5000 are the add's values and are left unchanged
            // by the edit.
            Assert.Equal(new[] { 2000m, 100m, 5000m }, new[] { loaded.MinPurchaseAmountExistingInvestors, loaded.MinPurchaseMulAmountExistingInvestors, loaded.MinPurchaseAmountNewInvestors }.Select(Amount));
            Assert.Equal(new DateTime(2097, 1, 2, 10, 0, 0), DateTime.Parse(loaded.StartDate));
            Assert.Equal(new[] { "1", "1", "1", "1", "1", "1" }, new[] { loaded.PurchaseFlag, loaded.RedeemFlag, loaded.SIPFlag, loaded.SWPFlag, loaded.STPFlag, loaded.SwitchFlag });
            // SIPMinAmount 1000 and SIPMinDues 6 follow the edited SIP entry ("M", "1|10|20",
            // "1000", "6"), and SWPAmount 1000 comes from the SWP entry set in NewScheme.
            Assert.Equal(new[] { "1000", "6", "1000", "1" }, new[] { loaded.SIPMinAmount, loaded.SIPMinDues, loaded.SWPAmount, loaded.STPInFlag });
            Assert.True(loaded.SwitchIn && loaded.TransferInFlagAMC);

            // A second add with the same AMC scheme code is refused with WAMF210, even though its
            // ISIN is empty.
            GenericResponse again = NewScheme("I12S1", "I12 Equity Fund", "").SubmitSchemeDetails("A", 0);
            Assert.False(again.ResponseStatus);
            Assert.Equal(MsgManager.GetMsgCodeValue("WAMF210"), again.Messages.Single());

            // Each save gives its connection back: three saves through a pool of two connections.
            for (int i = 1; i <= 3; i++)
                Assert.True(NewScheme("I12P" + i, "I12 Pool Fund " + i, "INI12P00000" + i, Mf + ";Maximum Pool Size=2;Connection Timeout=3").SubmitSchemeDetails("A", 0).ResponseStatus);
        }
        // The fields of the 98-column scheme file, in the order SchemeMaster.AssignValues reads them.
        static readonly string[] SchemeFields = ("AMCSchemeCode RTASchemeCode SchemeName AMCCode PlanCode OptionCode SchemeType Status CreationDateTime " +
            "BSEUniqueNo NSETokenNo URL NFOFlag TaxSavingFlag TransferInFlag NRIFlag HoldingMode Expenses Remark LockInPeriod BusinessDay RatingAgency " +
            "Rating FMPMaturityDate PurchaseCutOffTime MinPurchaseAmountForNewInvestors PurchaseMultiplesAmountForNewInvestors " +
            "AddInInvestmentAmountForExistingInvestors AdditionAllInvestmentMultiplesForExistingInvestors RedeemCutOffTime MinRedeemAmount " +
            "RedeemMultiplesAmount MinBalanceAmount MinRedeemUnits RedeemMultiplesUnits MinBalanceUnits MinRedeemSettlementDays PurchaseFlag RedeemFlag " +
            "SIPFlag SWPFlag STPFlag SwitchFlag EntryLoad EntryLoadInstruction ExitLoad ExitLoadInstruction DividendDeclareDate DividendPolicy LaunchDate " +
            "StartTime EndDate EndTime NFOExecutionDate NFOExecutionTime FundManagerName BenchMarkIndex AssetAllocationDetails UnitFaceValue SIPFreq " +
            "SIPMinAmt SIPMinDues SIPMonthlyStartingDate SIPQuarterlyStartingDate SIPWeeklyStartingDate SIPFortnightlyStartingDate SIPMinEliAmt SWPFreq " +
            "SWPFixAppFlag SWPCapAppFlag SWPMonthlyStartingDate SWPQuarterlyStartingDate SWPWeeklyStartingDate SWPFortnightlyStartingDate SWPAmt " +
            "SWPMinInstall SWPMinBalAmt STPFreq STPOutFixAppFlag STPOutCapAppFlag STPInFlag STPMonthlyStartingDate STPQuarterlyStartingDate " +
            "STPWeeklyStartingDate STPFortnightlyStartingDate STPMonthlyMinAmt STPQuarterlyMinAmt STPWeeklyMinAmt STPFortnightlyMinAmt " +
            "STPMonthlyMinPeriod STPQuarterlyMinPeriod STPWeeklyMinPeriod STPFortnightlyMinPeriod STPMinBalAmt SwitchSettlementDays SwitchInFlag " +
            "SwitchOutFlag SwitchCutoffTime").Split(' ');

        // A UTI-format row: the dividend-reinvest flag stands where the creation time would.
        static string UtiRow(string amcSchemeCode, string name, string amcAmcCode, params string[] more)
        {
            // Defaults for one row: CreationDateTime holds "Y" because the format written by the
            // test maps DivReInvestFlag to that column's position. Launch and end dates use
            // dd/MM/yyyy.
            var values = new Dictionary<string, string> { { "AMCSchemeCode", amcSchemeCode }, { "SchemeName", name }, { "AMCCode", amcAmcCode },
                { "PlanCode", "I12PLAN" }, { "OptionCode", "GR" }, { "SchemeType", "I12SUB" }, { "Status", "1" }, { "CreationDateTime", "Y" },
                { "LaunchDate", "01/01/2097" }, { "EndDate", "30/11/2097" }, { "TaxSavingFlag", "N" } };
            // The six transaction flags start as "N"; the extra name-value pairs below can turn
            // one on.
            foreach (string flag in new[] { "PurchaseFlag", "RedeemFlag", "SIPFlag", "SWPFlag", "STPFlag", "SwitchFlag" }) values[flag] = "N";
            // Extra arguments are read in pairs of field name and value, for example ("StartTime",
            // "01/01/2097 09:00"); an odd count throws IndexOutOfRangeException.
            for (int i = 0; i < more.Length; i += 2) values[more[i]] = more[i + 1];
            // Every field name gets a slot, filled with an empty string unless a value was set, so
            // each row has as many fields as the header.
            return string.Join(",", SchemeFields.Select(f => values.ContainsKey(f) ? values[f] : ""));
        }

        [Fact]
        public void ImportsASchemeFileInAnAmcsFormat()
        {
            FreshAmc("UTI", "UTI");
            // Reads back the AMC's own code for UTI, which FreshAmc set to "UTI", since rows give
            // the AMC by that code.
            string utiCode = MFCommonMethods.GetAMCAMCCode("UTI", Mf);
            string format = Path.Combine(Path.GetTempPath(), "i12format.xml");
            // Each column gets C1 to C14 set to -1 and a UTI element holding its position in
            // SchemeFields. CreationDateTime is at position 8, so DivReInvestFlag gets 8,
            // CreationDateTime gets -1 and, for example, SchemeName gets 2.
            File.WriteAllText(format, "<Format>" + string.Concat(SchemeFields.Concat(new[] { "DivReInvestFlag" }).Select(f => "<Column><Name>" + f + "</Name>" +
                string.Concat(Enumerable.Range(1, 14).Select(i => "<C" + i + ">-1</C" + i + ">")) + "<UTI>" +
                (f == "CreationDateTime" ? -1 : Array.IndexOf(SchemeFields, f == "DivReInvestFlag" ? "CreationDateTime" : f)) + "</UTI></Column>")) + "</Format>");
            GenericResponse import;
            // The header is row 1, so the three data rows are rows 2 to 4; the third has an empty
            // scheme name.
            string log = Run(new[] { string.Join(",", SchemeFields), UtiRow("I12U1", "I12 UTI Fund One", utiCode), UtiRow("I12U2", "I12 UTI Fund Two", utiCode),
                UtiRow("I12U3", "", utiCode) }, (file, name) => new SchemeMaster(Mf).ImportSchemeMaster("UTI", file, "", format, name, Mf, ""), out import);
            Assert.Equal(new[] { 3, 2, 1 }, Counts(import));
            Assert.False(import.ResponseStatus);
            // The blank name of I12U3 is logged as WAMF278 under row 4, and the other two rows
            // still count as successes.
            Assert.Contains("====== For Row 4 and Scheme Code : I12U3 ========\r\n - " + MsgManager.GetMsgCodeValue("WAMF278"), log);
            // Rows that save write nothing to the log.
            Assert.DoesNotContain("I12U1", log);
            DataSet saved = MFManager.GetSchemeDetails(2, "0", "UTI", "I12U2", "GR", "A", Mf, "").ResponseDataset;
            Assert.Equal("I12 UTI Fund Two", saved.Tables[0].Rows[0]["sSchemeName"]);
            // The file gives only the end date 30/11/2097 and no end time, yet the stored end is
            // 15:00 on that day; the end date is read from the third table of the dataset.
            Assert.Equal(new DateTime(2097, 11, 30, 15, 0, 0), saved.Tables[2].Rows[0]["dtEndDate"]);
            // A time that holds a date too is a row error, not the end of the import.
            log = Run(new[] { string.Join(",", SchemeFields), UtiRow("I12U4", "I12 UTI Fund Four", utiCode, "StartTime", "01/01/2097 09:00"),
                UtiRow("I12U5", "I12 UTI Fund Five", utiCode, "NFOFlag", "Y", "NFOExecutionDate", "01/12/2097", "NFOExecutionTime", "01/12/2097 10:00") },
                (file, name) => new SchemeMaster(Mf).ImportSchemeMaster("UTI", file, "", format, name, Mf, ""), out import);
            // Both rows fail and both errors are logged, so the first bad time does not stop the
            // second row from being read.
            Assert.Equal(new[] { 2, 0, 2 }, Counts(import));
            Assert.Contains("Please Enter Start Time in HH:mm format", log);
            Assert.Contains("Please Enter NFO Execution Time in HH:mm format", log);
            // STP start dates are stored in the form that SIP and SWP dates are, also for a house whose branch leaves them.
            FreshAmc("TATA", "TATA");
            // Moves each column's UTI position into C14: "<C14>-1</C14><UTI>8</UTI>" becomes
            // "<C14>8</C14>", and the file is then imported as TATA.
            File.WriteAllText(format, File.ReadAllText(format).Replace("<C14>-1</C14><UTI>", "<C14>").Replace("</UTI>", "</C14>"));
            Run(new[] { string.Join(",", SchemeFields), UtiRow("I12T1", "I12 Tata Fund", MFCommonMethods.GetAMCAMCCode("TATA", Mf), "STPFlag", "Y", "STPOutFixAppFlag", "Y", "STPOutCapAppFlag", "N",
                "STPInFlag", "N", "STPFreq", "M", "STPMonthlyStartingDate", "5 and 20", "STPMonthlyMinAmt", "1000", "STPMonthlyMinPeriod", "6", "STPMinBalAmt", "0") },
                (file, name) => new SchemeMaster(Mf).ImportSchemeMaster("TATA", file, "", format, name, Mf, ""), out import);
            // "5 and 20" in the file is stored as "5|20", the pipe form NewScheme uses for SIP
            // days.
            Assert.Equal("5|20", SqlScalar(Mf, "SELECT f.sStartDates FROM tbl_MFSchemeFrequency f JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = f.nSchemeCode" +
                " WHERE m.sAMCCode = 'TATA' AND m.sAMCSchemeCode = 'I12T1' AND f.sTransType = 'STP'"));
        }

        [Fact]
        public void ExportsTheSchemesSaved()
        {
            FreshAmc(Amc, "I12");
            SaveScheme("I12E1", "INI12S000041");
            string file = Path.Combine(Path.GetTempPath(), "i12export.csv");
            // Exports only the Amc house; the empty strings and the two -1 values are the
            // remaining arguments of the export.
            new SchemeMaster(Mf).ExportSchemeMaster(Mf, file, "i12export", Amc, "", "", "", "", "", -1, -1);
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            // One header and one scheme, since FreshAmc removed the house's other I12 schemes.
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("AMC_Code,AMC_Scheme_Code,AMFI_Code,Scheme_Name,", lines[0]);
            // Face value 10 is written as 10.00, dates as yyyy/MM/dd and times as HH:mm, from the
            // 2097 start and end values NewScheme set.
            Assert.StartsWith("I12AMC,I12E1,,I12 Fund I12E1,10.00,,I12PLAN,GR,,N,2097/01/02,10:00,2097/12/31,15:00,", lines[1]);
            // Each data line has as many fields as the header, so the ISIN checked next sits in
            // the last column.
            Assert.Equal(lines[0].Split(',').Length, lines[1].Split(',').Length);
            Assert.EndsWith(",INI12S000041", lines[1]);
        }

        [Fact]
        public void ImportsSchemeAttributeFilesAndReportsThem()
        {
            FreshAmc(Amc, "I12");
            SaveScheme("I12B1", "INI12S000031");
            SchemeMaster schemes = new SchemeMaster(Mf);
            GenericResponse bank, enabled, bse, nse, amfi;
            // Option XX on the second data row is rejected; the log names it row 3, counting the
            // header as row 1.
            string bankLog = Run(new[] { "AMC,Scheme,Option,Plan,Account,Bank,IFSC,Branch", "I12AMC,I12B1,GR,I12PLAN,123456789,HDFCBANK,HDFC0000001,Fort",
                "I12AMC,I12B1,XX,I12PLAN,123456789,HDFCBANK,HDFC0000001,Fort" }, (f, n) => schemes.ImportSchemeBankDetails(f, "SCHEMEBANKDETAILS", "", n, Mf), out bank);
            // ON is accepted; MAYBE is rejected.
            Run(new[] { "AMC,Scheme,Option,RTA,Enabled", "I12AMC,I12B1,GR,I12RTA,ON", "I12AMC,I12B1,GR,I12RTA,MAYBE" },
                (f, n) => schemes.ImportSchemeUpdateEnabled(f, "TPILUPLOAD", "", n, Mf), out enabled);
            Run(new[] { "ISIN,Scheme Name,Status", "INI12S000031,I12 Fund,Active", "INI12S000031,I12 Fund,Closed" },
                (f, n) => schemes.ImportBSESchemeStatusMapping(f, "", "", n, Mf), out bse);
            // The first row marks the saved ISIN Inactive; the second names an ISIN that no scheme
            // has and fails.
            Run(new[] { "ISIN,Scheme Name,Status", "INI12S000031,I12 Fund,Inactive", "INI12S999999,I12 Fund,Active" },
                (f, n) => schemes.ImportNSESchemeStatusMapping(f, "", "", n, Mf), out nse);
            // The second data row has empty AMFI and ISIN values and is rejected with WAMF515.
            string amfiLog = Run(new[] { "AMC,Scheme,Option,Name,AMFI,ISIN", "I12AMC,I12B1,GR,I12 Fund,I12AMFI01,INI12S000032", "I12AMC,I12B1,GR,I12 Fund,," },
                (f, n) => schemes.ImportAMFISchemeMapping(f, "", "", n, Mf), out amfi);
            foreach (GenericResponse response in new[] { bank, enabled, bse, nse, amfi })
            {
                // Every one of the five files holds one good row and one bad row, and any failed
                // row makes ResponseStatus false.
                Assert.Equal(new[] { 2, 1, 1 }, Counts(response));
                Assert.False(response.ResponseStatus);
            }
            // The bank log heading has a space before the closing equals signs and the AMFI one
            // has none, so each is checked in its own form.
            Assert.Contains("====== FOR ROW : 3 ========\r\n - " + MsgManager.GetMsgCodeValue("WAMF128"), bankLog);
            Assert.Contains("====== FOR ROW : 3========\r\n - " + MsgManager.GetMsgCodeValue("WAMF515"), amfiLog);
            // Exchange code 2 holds the NSE import's status, which is why the Inactive row from
            // the NSE file is looked for there.
            Assert.Equal("INI12S000031", SqlScalar(Mf, "SELECT sISIN FROM tbl_MFSchemeStatusMapping WHERE nExchangeCode = 2 AND sStatus = 'Inactive' AND sISIN = 'INI12S000031'"));

            DataRow bankRow = ((DataTable)SchemeMaster.GetAMCSchemeBankDetails(Amc, "", 0, Mf).ResponseObject).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "I12B1", "HDFCBANK", "123456789", "HDFC0000001", "Fort" },
                new[] { bankRow["sAMCSchemeCode"], bankRow["sSchemeBankName"], bankRow["sSchemeBankAccountNo"], bankRow["sIFSCCode"], bankRow["sSchemeBankBranch"] });
            DataRow enabledRow = ((DataTable)SchemeMaster.GetSchemeUpdateEnabledReport(Amc, "1", "", Mf).ResponseObject).Rows.Cast<DataRow>().Single();
            Assert.Equal("ON", enabledRow["sUpdateEnabled"]);
            // The scheme is in the transfer-in list because NewScheme sets TransferInFlag.
            DataRow transferIn = SchemeMaster.GetTransferInSchemeList(Mf, Amc).ResponseDataset.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal("I12B1", transferIn["sAMCSchemeCode"]);
            SchemeMaster mapped = new SchemeMaster(Mf);
            mapped.GetSchemeDetails(transferIn["nSchemeCode"].ToString(), "", 2);
            // The AMFI file replaced the saved ISIN INI12S000031 with INI12S000032.
            Assert.Equal("INI12S000032", mapped.ISIN);
        }

        [Fact]
        public void AnEmptyStatusOrAmfiFileFails()
        {
            SchemeMaster schemes = new SchemeMaster(Mf);
            GenericResponse bse, nse, amfi;
            // Empty files fail for each of the three imports; only the AMFI log text is kept.
            Run(new string[0], (f, n) => schemes.ImportBSESchemeStatusMapping(f, "", "", n, Mf), out bse);
            Run(new string[0], (f, n) => schemes.ImportNSESchemeStatusMapping(f, "", "", n, Mf), out nse);
            string log = Run(new string[0], (f, n) => schemes.ImportAMFISchemeMapping(f, "", "", n, Mf), out amfi);
            Assert.Equal(new[] { false, false, false }, new[] { bse.ResponseStatus, nse.ResponseStatus, amfi.ResponseStatus });
            Assert.Contains(MsgManager.GetMsgCodeValue("WAMF49"), log);

            // A row with more fields than the header stops the load, which lets the file go.
            string wide = Path.Combine(Path.GetTempPath(), "i12wide.csv");
            File.WriteAllLines(wide, new[] { "AMC,Scheme", "I12AMC,I12B1,GR" });
            // The row has three fields under a two-field header, and the call throws instead of
            // returning a response.
            Assert.ThrowsAny<Exception>(() => schemes.ImportAMFISchemeMapping(wide, "", "", "i12wide", Mf));
            File.WriteAllText(wide, "");
            File.Delete(wide);
        }

        // bcp runs as the program runs it, from the PATH: the stand-in's folder goes first.
        internal static void BcpOnPath()
        {
            // Walks up from the test output folder until one holds stubs/bcp/bcp. TrimEnd drops a
            // trailing slash so that GetDirectoryName moves up a level: "/a/b/" becomes "/a/b" and
            // then "/a". If no folder holds the file, GetDirectoryName finally gives null and
            // Path.Combine throws.
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "stubs", "bcp", "bcp"))) folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            string bcp = Path.Combine(folder, "stubs", "bcp");
            // Prepends only once, so calling this from each test does not keep lengthening PATH.
            if (!Environment.GetEnvironmentVariable("PATH").StartsWith(bcp))
                Environment.SetEnvironmentVariable("PATH", bcp + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        [Fact]
        public void UploadsAnExchangeSchemeMasterFile()
        {
            BcpOnPath();
            // Scheme rows are saved first, because each upload row is matched to a scheme by ISIN.
            FreshAmc(Amc, "I12");
            string good = SaveScheme("I12N1", "INI12S000021");
            SaveScheme("I12N2", "INI12S000022");
            GenericResponse upload;
            string rewritten = Path.Combine(Path.GetTempPath(), "i12nse.txt");
            // Fields are pipe-separated, with the token first and the ISIN fourth; the TRAILER
            // line is not counted, which gives three rows, and only the third row's ISIN is
            // missing from the scheme master.
            string log = Run(new[] { "I12T1|I12SYM1|MF|INI12S000021|I12 Fund A|I12AMC|Y|Y|5000|1", "I12T2|I12SYM2|MF|INI12S000022|I12 Fund B|I12AMC|Y|N|1000|1",
                "I12T3|I12SYM3|MF|INI12S999999|I12 Fund C|I12AMC|Y|Y|1000|1", "TRAILER|3" },
                (f, n) => new SchemeMaster(Mf).UploadExchSchemeMaster(f, n, "NSE", rewritten), out upload);
            Assert.Equal(new[] { 3, 2, 1 }, Counts(upload));
            Assert.False(upload.ResponseStatus);
            Assert.Contains("Token - I12T3 - Scheme Code - I12SYM3 - ISIN not found in the scheme master", log);
            // Matched rows are not logged.
            Assert.DoesNotContain("I12T1", log);
            SchemeMaster scheme = new SchemeMaster(Mf);
            scheme.GetSchemeDetails(good, "", 2);
            // The token of the first row is stored on scheme I12N1 as its NSE token number.
            Assert.Equal("I12T1", scheme.NSETokenNo);
        }

        // The older BSE layout: 28 fields and a closing pipe, which the code pads to 41 fields.
        [Fact]
        public void UploadsTheOlderBseSchemeMasterLayout()
        {
            BcpOnPath();
            FreshAmc(Amc, "I12");
            string scheme = SaveScheme("I12X1", "INI12S000051");
            // Twelve values and sixteen empty fields make 28 fields, and the trailing pipe closes
            // the line.
            string line = string.Join("|", new[] { "912051", "I12BSE1", "I12R1", "I12X1", "INI12S000051", "I12AMC", "EQUITY", "GROWTH", "I12 Fund X", "Y", "P", "5000" }
                .Concat(Enumerable.Repeat("", 16))) + "|";
            GenericResponse upload;
            Run(new[] { line }, (f, n) => new SchemeMaster(Mf).UploadExchSchemeMaster(f, n, "BSE", Path.Combine(Path.GetTempPath(), "i12bse.txt")), out upload);
            Assert.Equal(new[] { 1, 1, 0 }, Counts(upload));
            // Exchange code 3 holds the BSE row: unique code 912051 is linked to the scheme whose
            // ISIN matched.
            Assert.Equal(scheme, SqlScalar(Mf, "SELECT nSchemeCode FROM tbl_MFExchangeSchemeMaster WHERE nExchangeCode = 3 AND sUniqueCode = '912051'").ToString());
        }

        [Fact]
        public void UploadsTheBseSipRegistrationFile()
        {
            BcpOnPath();
            GenericResponse upload;
            // Each line ends with a pipe; the registration number is the first field and the
            // client code the third.
            Run(new[] { "912001001|01/02/2097|I12C1|I12M|I12SYM1|MONTHLY|05/02/2097|12|1000|I12MD1|ACTIVE|", "912001002|01/02/2097|I12C2|I12M|I12SYM2|MONTHLY|10/02/2097|6|500|I12MD2|ACTIVE|" },
                (f, n) => new SchemeMaster(Mf).UploadBSESIPRegistrationFile(f, n, "BSE", Path.Combine(Path.GetTempPath(), "i12sipreg.txt")), out upload);
            Assert.Equal(new[] { 2, 2, 0 }, Counts(upload));
            Assert.True(upload.ResponseStatus);
            // The second row's client code is read back by its registration number, 912001002.
            Assert.Equal("I12C2", SqlScalar(Mf, "SELECT sClientCode FROM tbl_MFBSESIPRegistration WHERE sRegistrationNo = '912001002'"));
        }
    }
}
