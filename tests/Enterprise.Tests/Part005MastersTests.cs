/*
 * Saves, edits and reads back the mutual-fund master data through the master classes, and imports
 * the same masters from CSV files. This covers error codes, plans, options, sub-options, RTAs,
 * AMCs and their banks, payouts and broker mappings. Import writes a temporary CSV, runs the given
 * import, then reads the upload log that import writes, so a test can check both the counts and
 * the fault for each row. Clean runs before and after each test and removes rows whose codes start
 * with I11. SetSetting edits the loaded configuration in place and is used by the back-office
 * tests as well.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Xunit;

namespace Enterprise.Tests
{
    // The 005 masters on MariaDB (db/mf_masters.sql); their rows have codes starting I11 (options,
    // whose codes are fixed, use BO, LQ and OT).
    public class Part005MastersTests : IDisposable
    {
        static readonly string Conn = GenericConfigManager.MF_CONN_STRING;

        public Part005MastersTests() { Clean(); }

        public void Dispose() { Clean(); }

        static void Clean()
        {
            // Removes I11 rows from every master table these tests write to, so a test aborted
            // earlier cannot leave duplicates that break an add. Options use fixed codes and are
            // cleaned by their own test.
            Sql("DELETE FROM tbl_MFErrorCodeMaster WHERE sErrorCode LIKE 'I11%'; DELETE FROM tbl_MFPlanMaster WHERE sPlanCode LIKE 'I11%';"
                + " DELETE FROM tbl_MFPlanExchangeMapping WHERE sPlanCode LIKE 'I11%'; DELETE FROM tbl_MFSubOptionMaster WHERE sSubOptionCode LIKE 'I11%';"
                + " DELETE FROM tbl_MFRTAMaster WHERE sRTACode LIKE 'I11%'; DELETE FROM tbl_MFAMCMaster WHERE sAMCCode LIKE 'I11%';"
                + " DELETE FROM tbl_MFAMCExchangeMapping WHERE sAMCCode LIKE 'I11%'; DELETE FROM tbl_MFAMCBankDetails WHERE sAMCCode LIKE 'I11%';"
                + " DELETE FROM tbl_MFPayoutMaster WHERE sAMCCode LIKE 'I11%'; DELETE FROM tbl_MFAMCBrokerMapping WHERE sAMCCode LIKE 'I11%';"
                + " DELETE FROM tbl_MFAMCGroupMapping WHERE sGroupId LIKE 'I11%'");
        }

        /// <summary>
        /// Opens its own connection for each call and returns ExecuteScalar's first column of the
        /// first row. It takes no parameters, so values are written into the text.
        /// </summary>
        static object Sql(string text)
        {
            using (DbConnection connection = DatabaseFactory.CreateDatabase(Conn, true).CreateConnection())
            {
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = text;
                return command.ExecuteScalar();
            }
        }

        static string Msg(string code) { return MsgManager.GetMsgCodeValue(code); }

        /// <summary>
        /// Shared tables also hold other rows, so only values starting with the prefix are kept.
        /// The prefix is "I11" for codes, "Ieleven" for names and "111" for account numbers.
        /// StartsWith is case-sensitive, so a stored lower-case code would not be counted.
        /// </summary>
        static string[] Column(DataTable table, string column, string prefix = "I11")
        {
            return table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).Where(v => v.StartsWith(prefix)).ToArray();
        }

        /// <summary>
        /// Order is total, succeeded, failed, with the header line not counted. {3, 2, 1} means
        /// three data lines, one of them refused.
        /// </summary>
        static int[] Counts(GenericResponse response)
        {
            return new[] { response.TotalRecords, response.SucessRecords, response.FailedRecords };
        }

        // Imports the CSV lines; returns the response and what the upload log holds.
        static Tuple<GenericResponse, string> Import(Func<string, string, GenericResponse> import, params string[] lines)
        {
            // The GUID in "N" form gives a new name each call. The same name names the CSV and is
            // passed to the import as the log name.
            string name = "i11" + Guid.NewGuid().ToString("N"), csv = Path.Combine(Path.GetTempPath(), name + ".csv");
            File.WriteAllLines(csv, lines);
            GenericResponse response = import(csv, name);
            // The log is expected at UPLOAD_LOG_PATH/name.txt, and a null path makes it relative
            // to the current folder. ReadAllText throws when the import wrote no log.
            string log = Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH ?? "", name + ".txt"), text = File.ReadAllText(log);
            File.Delete(csv);
            File.Delete(log);
            return Tuple.Create(response, text);
        }

        static string RowFault(int row, string message)
        {
            // Row numbers count the header as row 1, so RowFault(3, ...) points at the second data
            // line.
            return "====== FOR ROW : " + row + " ========\r\n - " + message;
        }

        // Mono builds AppSettings afresh on each read from the configuration it has loaded: this sets
        // a key (null removes it) in that configuration, for the test that needs it.
        internal static void SetSetting(string key, string value)
        {
            // Reads the private static configSystem field and its non-public Configuration
            // property to reach the AppSettings collection that is in use.
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            KeyValueConfigurationCollection settings = ((Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system)).AppSettings.Settings;
            // Removing first keeps Add from leaving two entries for one key. A null value leaves
            // the key removed. The change lasts for the process, so callers put it back.
            settings.Remove(key);
            if (value != null) settings.Add(key, value);
        }

        static void SaveRTA(string code)
        {
            // The test stops here if the save fails, so later steps never run against a missing
            // RTA.
            Assert.True(new RTAMaster(Conn) { RTACode = code, RTAName = "Ieleven RTA " + code, DeleteFlag = 1 }.InsertUpdateRTAMasterDetails("A").ResponseStatus);
        }

        static AMCMaster NewAMC(string code, string extCode, string rta)
        {
            // NseAmcCode drops the first character of extCode: "I1A" gives "N1A". The activation
            // window runs far enough ahead that the AMC stays active during the tests.
            return new AMCMaster(Conn)
            {
                AMCCode = code, ExtAMCCode = extCode, AMCName = "Ieleven AMC " + code, RTACode = rta, DeleteFlag = 1,
                BseAmcCode = "BSE" + code, NseAmcCode = "N" + extCode.Substring(1), MandatoryFolio = "Y", TransferInFlag = true,
                ActivationStartDate = new DateTime(2024, 4, 1, 9, 0, 0), ActivationEndDate = new DateTime(2098, 12, 31, 15, 0, 0),
                AMCDateFormat = "DDMMYYYY", DisplayInRTA = 1
            };
        }

        // One line of the 33-column AMC import: code, RTA's AMC code, name, RTA, ..., status (18),
        // mandatory folio, BSE and NSE codes, transfer-in and NRI flags, activation dates and times,
        // date format, display in RTA, BSE XSIP, ISIP and SIP flags.
        static string AMCLine(string code, string extCode, string rta)
        {
            // Fields left unset stay null, which string.Join writes as empty, so the line always
            // has 33 fields. The header used in the imports lists 33 columns to match.
            string[] f = new string[33];
            f[0] = code; f[1] = extCode; f[2] = "Ieleven AMC " + code; f[3] = rta; f[18] = "1"; f[19] = "Y"; f[20] = "BSE" + code;
            f[22] = "Y"; f[23] = "N"; f[24] = "01/04/2024"; f[26] = "31/12/2098"; f[28] = "DDMMYYYY"; f[29] = "1"; f[30] = "1";
            return string.Join(",", f);
        }

        [Fact]
        public void MaintainsTheErrorCodeMaster()
        {
            Assert.Equal(Msg("MF40"), new OrderStatusMaster(Conn) { ErrorCode = "I11E1", ErrorDescription = "Ieleven first", DeleteFlag = 1 }.InsertUpdateErrorCode("A").Messages.Single());
            Assert.Equal(Msg("MF40"), new OrderStatusMaster(Conn) { ErrorCode = "I11E2", ErrorDescription = "Ieleven second", DeleteFlag = 1 }.InsertUpdateErrorCode("A").Messages.Single());
            DataTable listed = new OrderStatusMaster(Conn).GetErrorCodeMaster("").ResponseDataset.Tables[0];
            // The listing names its columns for display, "Error Code" and "Error Description", not
            // with database names.
            Assert.Equal(new[] { "I11E1", "I11E2" }, Column(listed, "Error Code"));
            Assert.Equal(new[] { "Ieleven first", "Ieleven second" }, Column(listed, "Error Description", "Ieleven"));

            Assert.Equal(Msg("MF43"), new OrderStatusMaster(Conn) { ErrorCode = "I11E1", ErrorDescription = "Ieleven first, edited", DeleteFlag = 0 }.InsertUpdateErrorCode("E").Messages.Single());
            OrderStatusMaster read = new OrderStatusMaster(Conn);
            // Reading by code fills this object's properties. The DeleteFlag of 0 saved by the
            // edit reads back as Status "0".
            read.GetErrorCodeMaster("I11E1");
            Assert.Equal(new[] { "Ieleven first, edited", "0" }, new[] { read.ErrorDescription, read.Status });
        }

        [Fact]
        public void MaintainsThePlanMaster()
        {
            PlanMaster plan = new PlanMaster(Conn) { PlanCode = "I11PA", PlanName = "Ieleven Plan A", BsePlanCode = "I11BA", BseSettlementCode = "L0", NsePlanCode = "I11NA", MappPlanCode = "", ColorCodeId = 1, DeleteFlag = 1 };
            Assert.Equal(Msg("MF40"), plan.InsertUpdatePlanMaster("A").Messages.Single());
            plan.PlanName = "Ieleven Plan Alpha";
            Assert.Equal(Msg("MF43"), plan.InsertUpdatePlanMaster("E").Messages.Single());
            Assert.Equal(new[] { "Ieleven Plan Alpha" }, Column(new PlanMaster(Conn).GetPlanMasterDetails("", "Ieleven").ResponseDataset.Tables[0], "sPlanName", "Ieleven"));
            PlanMaster read = new PlanMaster(Conn);
            read.GetPlanMasterDetails("I11PA");
            Assert.Equal(new[] { "Ieleven Plan Alpha", "I11BA", "L0", "I11NA" }, new[] { read.PlanName, read.BsePlanCode, read.BseSettlementCode, read.NsePlanCode });

            var import = Import((csv, log) => new PlanMaster(Conn).ImportPlanMaster(csv, "PLAN", "", log),
                "Plan Code,Plan Name,Status,BSE Plan Code,BSE Settlement Type,NSE Plan Code,Mapping Plan Code,Risk",
                "I11PB,Ieleven Plan B,1,I11BB,T1,I11NB,I11PA,2", "I11PC,Ieleven Plan C,7,,,,,3", "i11pd,Ieleven Plan D,0,,,,,4");
            Assert.Equal(new[] { 3, 2, 1 }, Counts(import.Item1));
            Assert.Contains(RowFault(3, Msg("WAMF61")), import.Item2);
            read.GetPlanMasterDetails("I11PB");
            // The mapping code, BSE plan and settlement type all come from the import's columns.
            Assert.Equal(new[] { "I11PA", "I11BB", "T1" }, new[] { read.MappPlanCode, read.BsePlanCode, read.BseSettlementCode });
            // Plans mapped to another plan are no mapping codes themselves.
            Assert.Equal(new[] { "I11PA", "I11PD" }, Column(PlanMaster.GetMappPlanCode(Conn).ResponseDataset.Tables[0], "sPlanCode"));
        }

        [Fact]
        public void MaintainsTheOptionMaster()
        {
            // Options use the fixed codes BO, LQ and OT rather than I11 codes, so this test clears
            // them itself before and after its steps.
            Sql("DELETE FROM tbl_MFOptionMaster WHERE sOptionCode IN ('BO', 'LQ', 'OT'); DELETE FROM tbl_MFOptionExchangeMapping WHERE sOptionCode IN ('BO', 'LQ', 'OT')");
            OptionMaster option = new OptionMaster(Conn) { OptionCode = "BO", OptionName = "Ieleven Bonus", BseOptionCode = "I11BBO", NseOptionCode = "I11NBO", DeleteFlag = 1 };
            Assert.Equal(Msg("MF40"), option.InsertUpdateOptionMaster("A").Messages.Single());
            option.OptionName = "Ieleven Bonus Option";
            Assert.Equal(Msg("MF43"), option.InsertUpdateOptionMaster("E").Messages.Single());
            Assert.Equal(new[] { "Ieleven Bonus Option" }, Column(new OptionMaster(Conn).GetOptionDetails("", "Ieleven").ResponseDataset.Tables[0], "sOptionName", "Ieleven"));

            var import = Import((csv, log) => new OptionMaster(Conn).ImportOptionMaster(csv, "OPTION", "", log),
                "Option Code,Status,BSE Option Code,NSE Option Code", "LQ,1,I11BLQ,I11NLQ", "XX,1,,", "OT,0,,");
            Assert.Equal(new[] { 3, 2, 1 }, Counts(import.Item1));
            Assert.Contains(RowFault(3, Msg("WAMF128")), import.Item2);
            OptionMaster read = new OptionMaster(Conn);
            read.GetOptionDetails("LQ", "");
            // With no name column in the file, the imported option reads back with its code as its
            // name.
            Assert.Equal(new[] { "LQ", "1", "I11BLQ", "I11NLQ" }, new[] { read.OptionName, read.Status, read.BseOptionCode, read.NseOptionCode });
            Sql("DELETE FROM tbl_MFOptionMaster WHERE sOptionCode IN ('BO', 'LQ', 'OT'); DELETE FROM tbl_MFOptionExchangeMapping WHERE sOptionCode IN ('BO', 'LQ', 'OT')");
        }

        [Fact]
        public void MaintainsTheSubOptionMaster()
        {
            SubOptionMaster subOption = new SubOptionMaster(Conn) { SubOptionCode = "I11SA", SubOptionName = "Ieleven Sub A", DeleteFlag = 1 };
            Assert.Equal(Msg("MF40"), subOption.InsertUpdateSubOption("A").Messages.Single());
            subOption.SubOptionName = "Ieleven Sub Alpha";
            Assert.Equal(Msg("MF43"), subOption.InsertUpdateSubOption("E").Messages.Single());
            Assert.Equal(new[] { "Ieleven Sub Alpha" }, Column(new SubOptionMaster(Conn).GetSubOptionDetails("", "Ieleven").ResponseDataset.Tables[0], "sSubOptionName", "Ieleven"));

            var import = Import((csv, log) => new SubOptionMaster(Conn).ImportSubOptionMaster(csv, "SUBOPTION", "", log),
                "Sub Option Code,Sub Option Name,Status", "I11SB,Ieleven Sub B,1", ",Ieleven Sub C,1", "I11SD,Ieleven Sub D,0");
            Assert.Equal(new[] { 3, 2, 1 }, Counts(import.Item1));
            Assert.Contains(RowFault(3, Msg("WAMF43")), import.Item2);
            Assert.Equal(new[] { "I11SA", "I11SB", "I11SD" }, Column(new SubOptionMaster(Conn).GetSubOptionDetails("", "").ResponseDataset.Tables[0], "sSubOptionCode"));
            // A line of one field is a row error, not the end of the import.
            var oneField = Import((csv, log) => new SubOptionMaster(Conn).ImportSubOptionMaster(csv, "SUBOPTION", "", log), "Sub Option Code,Sub Option Name,Status", "I11SE");
            // One line, counted as total 1 and failed 1.
            Assert.Equal(new[] { 1, 0, 1 }, Counts(oneField.Item1));
            Assert.Contains(RowFault(2, Msg("WAMF46")), oneField.Item2);
        }

        [Fact]
        public void MaintainsTheRTAMaster()
        {
            RTAMaster rta = new RTAMaster(Conn) { RTACode = "I11RA", RTAName = "Ieleven RTA A", DeleteFlag = 1, City = "Mumbai", EmailId = "rta@example.com" };
            Assert.Equal(Msg("MF40"), rta.InsertUpdateRTAMasterDetails("A").Messages.Single());
            rta.RTAName = "Ieleven RTA Alpha";
            Assert.Equal(Msg("MF43"), rta.InsertUpdateRTAMasterDetails("E").Messages.Single());
            RTAMaster read = new RTAMaster(Conn);
            read.GetRTAMaster("I11RA", "");
            Assert.Equal(new[] { "Ieleven RTA Alpha", "Mumbai", "rta@example.com" }, new[] { read.RTAName, read.City, read.EmailId });
            // IsRTAExist is static and looks the code up in the database.
            Assert.True(RTAMaster.IsRTAExist("I11RA", Conn));
            Assert.False(RTAMaster.IsRTAExist("I11RZ", Conn));

            var import = Import((csv, log) => new RTAMaster(Conn).ImportRTAMaster(csv, "RTA", "", log),
                "RTA Code,RTA Name,Address 1,Address 2,Address 3,City,State,Pin,Phone,Fax Res,Fax Office,Email,Website,Status",
                "I11RB,Ieleven RTA B,,,,,,,,,,,,1", "I11RC,Ieleven RTA C,,,,,,,,,,,,9", "I11RD,Ieleven RTA D,1 Main Road,,,Pune,,411001,,,,,,0");
            Assert.Equal(new[] { 3, 2, 1 }, Counts(import.Item1));
            Assert.Contains(RowFault(3, Msg("WAMF61")), import.Item2);
            Assert.Equal(new[] { "Ieleven RTA Alpha", "Ieleven RTA B", "Ieleven RTA D" }, Column(new RTAMaster(Conn).GetRTAMaster("", "Ieleven").ResponseDataset.Tables[0], "sRTAName", "Ieleven"));

            DataTable all = RTAMaster.GetRTADetails(Conn).ResponseDataset.Tables[0];
            Assert.Equal(new[] { "I11RA", "I11RB", "I11RD" }, Column(all, "sRTACode"));
            // MF_RTA_ALLOWED_LIST of the tests' App.config names I11RA only of these.
            Assert.Equal(new[] { "I11RA" }, Column(RTAMaster.FilterRTAList(all), "sRTACode"));
        }

        [Fact]
        public void MaintainsTheAMCMasterAndItsBanks()
        {
            SaveRTA("I11RA");
            AMCMaster amc = NewAMC("I11AA", "I1A", "I11RA");
            Assert.Equal(Msg("MF40"), amc.SubmitAMCMasterDetails("A").Messages.Single());
            amc.AMCName = "Ieleven AMC Alpha";
            Assert.Equal(Msg("MF43"), amc.SubmitAMCMasterDetails("E").Messages.Single());
            AMCMaster read = new AMCMaster(Conn);
            read.GetAMCMaster("I11AA", "");
            // The RTA name comes from the RTA saved by SaveRTA, and the NSE code is "N1A" as
            // derived in NewAMC.
            Assert.Equal(new[] { "Ieleven AMC Alpha", "Ieleven RTA I11RA", "BSEI11AA", "N1A" }, new[] { read.AMCName, read.RTAName, read.BseAmcCode, read.NseAmcCode });
            Assert.True(read.TransferInFlag);
            Assert.Equal("I11RA", AMCMaster.GetMappedRTA("I11AA", Conn));

            var import = Import((csv, log) => new AMCMaster(Conn).ImportAMCMaster(csv, "AMC", "", log),
                string.Join(",", Enumerable.Range(1, 33).Select(i => "Column " + i)),
                AMCLine("I11AB", "I1B", "I11RA"), AMCLine("I11AC", "I1C", "I11RZ"), AMCLine("I11AD", "I1D", "I11RA"));
            Assert.Equal(new[] { 3, 2, 1 }, Counts(import.Item1));
            Assert.Contains(RowFault(3, "RTA Code does not exist in RTA Master"), import.Item2);
            Assert.Equal(new[] { "I11AA", "I11AB", "I11AD" }, Column(new AMCMaster(Conn).GetAMCMaster("", "Ieleven").ResponseDataset.Tables[0], "sAMCCode"));
            read.GetAMCMaster("I11AB", "");
            Assert.Equal(new[] { "BSEI11AB", "DDMMYYYY" }, new[] { read.BseAmcCode, read.AMCDateFormat });
            // Folios come in from the AMCs whose transfer-in flag is on.
            Sql("UPDATE tbl_MFAMCMaster SET sTransferFlag = 0 WHERE sAMCCode = 'I11AB'");
            Assert.Equal(new[] { "I11AA", "I11AD" }, Column(AMC.GetTransferInAMCList(Conn).ResponseDataset.Tables[0], "sAMCCode"));

            var banks = Import((csv, log) => new AMCMaster(Conn).ImportAMCBankDetails(csv, "AMCBANKDETAILS", "", log, Conn),
                "AMC Code,Bank Name,Account Type,Account Number,IFSC Code,Branch Name",
                "I11AA,Ieleven Bank,Savings,11100001,HDFC0000123,Fort", "I11AA,Ieleven Other Bank,Current,11100002,,");
            Assert.Equal(new[] { 2, 2, 0 }, Counts(banks.Item1));
            // Bank details come back in ResponseObject as a DataTable rather than in
            // ResponseDataset.
            DataTable listed = (DataTable)AMCMaster.GetAMCBankDetails("I11AA", Conn).ResponseObject;
            Assert.Equal(new[] { "11100001", "11100002" }, Column(listed, "sAccountNo", "111"));
            Assert.Equal(new[] { "Ieleven Bank", "Ieleven Other Bank" }, Column(listed, "sBankName", "Ieleven"));
        }

        // stp_MFGetAMCMaster is called with three values and with two: the RTA left off is not given.
        [Fact]
        public void ValuesACallLeavesOffAreNotGiven()
        {
            SaveRTA("I11RA");
            Assert.True(NewAMC("I11AA", "I1A", "I11RA").SubmitAMCMasterDetails("A").ResponseStatus);
            // Passing I11RA as the third value finds the AMC, while I11RZ filters it out.
            Assert.NotEmpty(Column(new AMCMaster(Conn).GetAMCMaster("I11AA", "", "I11RA").ResponseDataset.Tables[0], "sAMCCode"));
            Assert.Empty(Column(new AMCMaster(Conn).GetAMCMaster("I11AA", "", "I11RZ").ResponseDataset.Tables[0], "sAMCCode"));
            Assert.Equal("I11RA", AMCMaster.GetMappedRTA("I11AA", Conn));
        }

        [Fact]
        public void ImportsThePayoutMaster()
        {
            DataSet banks = new DataSet();
            // Stands in for the bank master: the import checks Bank Id against this set.
            banks.Tables.Add().Columns.AddRange(new[] { new DataColumn("sBankId"), new DataColumn("sBankName") });
            banks.Tables[0].Rows.Add("I11BK1", "Ieleven Bank");
            var import = Import((csv, log) => new PayoutMaster(Conn).ImportPayoutMaster(csv, "PAYOUT", "", log, banks),
                "AMC Code,Pay Mechanism,Description,Bank Id,Default,Pay Mechanism Bank Id",
                "I11AA,NEFT,Ieleven NEFT,i11bk1,N,PB1", "I11AA,CHQ,Ieleven Cheque,I11BK9,N,", "I11AA,RTGS,Ieleven RTGS,,Y,");
            Assert.Equal(new[] { 3, 2, 1 }, Counts(import.Item1));
            Assert.Contains(RowFault(3, Msg("WAMF204")), import.Item2);
            DataRow[] listed = new PayoutMaster(Conn).GetPayoutMaster("").ResponseDataset.Tables[0].Select("sAMCCode = 'I11AA'");
            // The RTGS row has an empty bank id, hence the trailing space after the joining space.
            Assert.Equal(new[] { "NEFT I11BK1", "RTGS " }, listed.Select(r => r["sPayMech"] + " " + r["sBankId"]));
        }

        [Fact]
        public void MaintainsTheAMCBrokerMapping()
        {
            AMCBrokerDetails broker = new AMCBrokerDetails(Conn) { AMCCode = "I11AA", BrokerCode = "ARN-1", UserCode = "U1", RemittanceCode = "", GroupId = "I11G" };
            Assert.Equal(Msg("MF40"), broker.InsertUpdateAMCBrokerDetails("A").Messages.Single());
            broker.AMCCode = "I11AB";
            broker.BrokerCode = "ARN-2";
            // Another AMC under the same group is also an add, so the group lists both.
            Assert.Equal(Msg("MF40"), broker.InsertUpdateAMCBrokerDetails("A").Messages.Single());
            Assert.Equal(new[] { "I11AA", "I11AB" }, Column(new AMCBrokerDetails(Conn).GetAMCBrokerDetails("", "", "I11G").ResponseDataset.Tables[0], "AMC Code"));
            // This constructor loads the mapping for an AMC and group.
            Assert.Equal("ARN-2", new AMCBrokerDetails(Conn, "I11AB", "I11G").BrokerCode);

            var import = Import((csv, log) => new AMCBrokerDetails(Conn).ImportAMCBrokerDetails(csv, "BROKERCODE", "", log, Conn, null),
                "AMC Code,Broker Code,User Code,Remittance Code", "I11AC,ARN-3,U3,", "I11AD,,U4,", "I11AE,ARN-5,U5,12");
            Assert.Equal(new[] { 3, 2, 1 }, Counts(import.Item1));
            Assert.Contains(RowFault(3, Msg("WAMF104")), import.Item2);
            Assert.Equal("12", new AMCBrokerDetails(Conn, "I11AE", "").RemittanceCode);

            // The comma-separated AMC list gives one mapping row per AMC, two here.
            new AMCBrokerDetails(Conn).SaveAmcGrpMapping("I11G", "I11AA,I11AB");
            Assert.Equal(2L, Convert.ToInt64(Sql("SELECT COUNT(*) FROM tbl_MFAMCGroupMapping WHERE sGroupId = 'I11G' AND sAMCCode IN ('I11AA', 'I11AB')")));
        }

        // With XPLAZA_ACTIVE_STATUS ON the file carries the group, which must be one of the caller's groups.
        [Fact]
        public void ImportsBrokerMappingsPerGroupWhenXPlazaIsOn()
        {
            // The caller's groups: only I11G is allowed.
            DataSet groups = new DataSet();
            groups.Tables.Add().Columns.Add("sGroupId");
            groups.Tables[0].Rows.Add("I11G");
            SetSetting("XPLAZA_ACTIVE_STATUS", "ON");
            try
            {
                var import = Import((csv, log) => new AMCBrokerDetails(Conn).ImportAMCBrokerDetails(csv, "BROKERCODE", "", log, Conn, groups),
                    "AMC Code,Broker Code,User Code,Remittance Code,Group Id", "I11AF,ARN-6,U6,,i11g", "I11AG,ARN-7,U7,,I11H");
                Assert.Equal(new[] { 2, 1, 1 }, Counts(import.Item1));
                Assert.Contains(RowFault(3, Msg("WAMF140")), import.Item2);
                Assert.Equal("I11G", new AMCBrokerDetails(Conn, "I11AF", "I11G").GroupId);
            }
            finally { SetSetting("XPLAZA_ACTIVE_STATUS", null); }
        }

        [Fact]
        public void ImportWithAWrongHeaderFailsAsAWhole()
        {
            SaveRTA("I11RA");
            var import = Import((csv, log) => new AMCMaster(Conn).ImportAMCMaster(csv, "AMC", "", log),
                string.Join(",", Enumerable.Range(1, 32).Select(i => "Column " + i)), AMCLine("I11AB", "I1B", "I11RA"));
            Assert.False(import.Item1.ResponseStatus);
            // A wrong header refuses the whole file: all counts 0, the fault reported against row
            // 2, and the AMC not saved, as the empty mapped RTA shows.
            Assert.Equal(new[] { 0, 0, 0 }, Counts(import.Item1));
            Assert.Contains(RowFault(2, "Please select a valid file to import"), import.Item2);
            Assert.Empty(AMCMaster.GetMappedRTA("I11AB", Conn));
        }

        [Fact]
        public void ImportOfAMissingFileFails()
        {
            // A new name, so the file surely does not exist. The import helper is not used here,
            // since no log would be written to read back.
            string missing = Path.Combine(Path.GetTempPath(), "i11" + Guid.NewGuid().ToString("N") + ".csv");
            FileNotFoundException e = Assert.Throws<FileNotFoundException>(() => new RTAMaster(Conn).ImportRTAMaster(missing, "RTA", "", "i11missing"));
            Assert.Contains(Path.GetFileName(missing), e.Message);
        }
    }
}
