/*
 * Runs the MFDataFetcher executors end to end against the MF, web admin and OC profile databases,
 * with validation called first where the host would call it. Static initialisation starts an
 * OCGatewayHost on a loopback port and a CDSServiceHost, then Setup seeds one AMC with four
 * schemes, two folios, a user with broker and EUIN rows and two CDS vendor schemes, and returns
 * the scheme codes the database assigned. Order tests pass the gateway's Url as the OC path, so
 * packets go over HTTP into tbl_OCMFOrder, where the tests read them back. One test passes a
 * private message queue path instead.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Messaging;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Hosting;
using CDS;
using IxtaVel;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using Newtonsoft.Json.Linq;
using OCGateway;
using Xunit;
using static Enterprise.Tests.Part005ApiValidationTests;

namespace Enterprise.Tests
{
    // 005's REST API executors (MFDataFetcher) as the host calls them, validator first, on MariaDB, the
    // order gateway stand-in (stubs/OCGateway) and the CDS stand-in (stubs/CDS).
    public partial class Part005ApiTests
    {
        static readonly string Mf = GenericConfigManager.MF_CONN_STRING, Wa = GenericConfigManager.WEBADMIN_CONN_STRING;
        static readonly string Oc = ConfigurationManager.AppSettings["OCProfileDBConString"];
        /// <summary>
        /// The gateway is created once during static initialisation and serves every order test.
        /// Its listener runs on a background thread, so it does not hold the test process open.
        /// </summary>
        static readonly OCGatewayHost Gateway = new OCGatewayHost(Oc);
        /// <summary>
        /// Cds is declared before Scheme because static initialisers run in textual order and Setup
        /// calls Cds.AddVendorScheme. With the order swapped, Cds would still be null at that call.
        /// </summary>
        static readonly CDSServiceHost Cds = new CDSServiceHost(MFConfigManager.MF_CDS_URL, MFConfigManager.MF_CDS_jTenantID, MFConfigManager.MF_TENANT_AUTH_KEY);
        // Scheme codes of this AMC's schemes by AMC scheme code: I17S1 and I17S2 open, I17N1 an NFO open now, I17N2 a later one.
        static readonly Dictionary<string, int> Scheme = Setup();

        static void Sql(string connection, string text, params object[] values) { Part005SchemeTests.Sql(connection, text, values); }

        /// <summary>
        /// Gives the gzip bytes of the UTF-8 text. The user's mobile number and email are stored in
        /// this form, and GivesTheUsersDetailsAndEUINs expects them back as plain text.
        /// </summary>
        static byte[] Compressed(string text)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // The inner using must end before ToArray: GZipStream writes its last block and
                // footer only when disposed, so reading the stream earlier would give a truncated
                // archive.
                using (GZipStream zip = new GZipStream(stream, CompressionMode.Compress))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    zip.Write(bytes, 0, bytes.Length);
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Setup rebuilds the fixture from scratch on each run, so it ends in the same rows however
        /// often the tests are run.
        /// </summary>
        static Dictionary<string, int> Setup()
        {
            // INSERT IGNORE keeps any existing AMC, option and sub-option rows. The old scheme
            // codes are copied into temporary table t first, so every child table can be cleared
            // before the scheme rows themselves are deleted. Folio 1700011 is active (status 1)
            // and 1700012 is not (status 0), which ListsTheUsersActiveFolios relies on.
            Sql(Mf, "INSERT IGNORE INTO tbl_MFAMCMaster (sAMCCode, sAMCAMCCode, sAMCName, sRTACode, nBSEXSIP) VALUES (@p0, 'I17', 'I17 Mutual Fund', 'CAMS', 1);" +
                "INSERT IGNORE INTO tbl_MFOptionMaster (sOptionCode, sOptionName) VALUES ('GR', 'Growth');" +
                "INSERT IGNORE INTO tbl_MFSubOptionMaster (sSubOptionCode, sSubOptionName) VALUES ('I17EQ', 'I17 Equity');" +
                "CREATE TEMPORARY TABLE t SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE sAMCCode = @p0;" +
                "DELETE FROM tbl_MFSchemeTransactionType WHERE nSchemeCode IN (SELECT nSchemeCode FROM t); DELETE FROM tbl_MFSchemePurchase WHERE nSchemeCode IN (SELECT nSchemeCode FROM t);" +
                "DELETE FROM tbl_MFSchemeRedeem WHERE nSchemeCode IN (SELECT nSchemeCode FROM t); DELETE FROM tbl_MFSchemeFrequency WHERE nSchemeCode IN (SELECT nSchemeCode FROM t);" +
                "DELETE FROM tbl_MFSchemeFundDetails WHERE nSchemeCode IN (SELECT nSchemeCode FROM t); DELETE FROM tbl_MFSchemeInvestmentDetails WHERE nSchemeCode IN (SELECT nSchemeCode FROM t);" +
                "DELETE FROM tbl_MFNAVDetails WHERE nSchemeCode IN (SELECT nSchemeCode FROM t); DELETE FROM tbl_MFExchangeSchemeMaster WHERE nSchemeCode IN (SELECT nSchemeCode FROM t);" +
                "DELETE FROM tbl_MFSchemeMaster WHERE sAMCCode = @p0; DROP TEMPORARY TABLE t;" +
                "INSERT INTO tbl_MFSchemeMaster (sAMCSchemeCode, sSchemeName, sAMCCode, sOptionCode, sSubOptionCode, sISIN, sNSETokenNo, bNFO) VALUES" +
                " ('I17S1', 'I17 Growth Equity Fund', @p0, 'GR', 'I17EQ', 'INI17S000011', 'I17T1', FALSE), ('I17S2', 'I17 Equity Growth Plus', @p0, 'GR', 'I17EQ', 'INI17S000021', 'I17T2', FALSE)," +
                " ('I17N1', 'I17 Open Offer', @p0, 'GR', 'I17EQ', 'INI17N000011', '', TRUE), ('I17N2', 'I17 Later Offer', @p0, 'GR', 'I17EQ', 'INI17N000021', '', TRUE);" +
                "DELETE FROM tbl_MFFolio WHERE sUserId = @p1; INSERT INTO tbl_MFFolio (sAMCCode, sFolioNo, sUserId, sGroupId, nStatus) VALUES (@p0, '1700011', @p1, @p2, 1), (@p0, '1700012', @p1, @p2, 0);",
                Amc, User, Group);
            // Scheme codes are assigned by the database, so they are read back and keyed by AMC
            // scheme code. The inserts below and every test reach them through this map.
            Dictionary<string, int> schemes = new MFDataFetcher().FetchSchemeMaster(Amc).Rows.Cast<DataRow>().ToDictionary(r => (string)r["sAMCSchemeCode"], r => (int)r["nSchemeCode"]);
            // With @p0..@p3 being I17S1, I17S2, I17N1 and I17N2: I17S1 allows purchase, redemption
            // and SIP, and has a monthly SIP on dates 1, 5 and 10. I17S2 allows purchase but has
            // redemption 0. I17S1 has two NAV rows, so 25.1234 from yesterday is the latest, while
            // I17S2 has none. I17N1 launched yesterday and ends in five days, making it a current
            // NFO. I17N2 launches in ten days, making it a forthcoming one.
            Sql(Mf, "INSERT INTO tbl_MFSchemeTransactionType VALUES (@p0, 'P', 1), (@p0, 'R', 1), (@p0, 'SIP', 1), (@p1, 'P', 1), (@p1, 'R', 0);" +
                "INSERT INTO tbl_MFSchemePurchase (nSchemeCode, nMinPurchaseAmountForNewInvestors, nAddInInvestmentAmountForExistingInvestors, nMaxPurchaseAmount) VALUES (@p0, 500, 100, NULL), (@p2, 5000, 1000, 100000);" +
                "INSERT INTO tbl_MFSchemeRedeem (nSchemeCode, nMinRedeemUnits) VALUES (@p0, 1);" +
                "INSERT INTO tbl_MFSchemeFrequency VALUES (@p0, 'SIP', 'M', '1,5,10', '500', '6');" +
                "INSERT INTO tbl_MFNAVDetails (nSchemeCode, dtNAVDate, nNAV) VALUES (@p0, CURDATE() - INTERVAL 2 DAY, 24.5), (@p0, CURDATE() - INTERVAL 1 DAY, 25.1234);" +
                "INSERT INTO tbl_MFSchemeFundDetails (nSchemeCode, dtLaunchDate, dtEndDate, nUnitFaceValue) VALUES (@p2, CURDATE() - INTERVAL 1 DAY, CURDATE() + INTERVAL 5 DAY, 10)," +
                " (@p3, CURDATE() + INTERVAL 10 DAY, CURDATE() + INTERVAL 20 DAY, 10);" +
                "INSERT INTO tbl_MFSchemeInvestmentDetails (nSchemeCode, nExitLoad) VALUES (@p2, '1%');" +
                "REPLACE INTO tbl_MFExchangeSchemeMaster (nExchangeCode, sUniqueCode, sExchSchemeCode, nSchemeCode, sISIN) VALUES (3, 'I17N1', 'I17N1', @p2, 'INI17N000011'), (3, 'I17N2', 'I17N2', @p3, 'INI17N000021');",
                schemes["I17S1"], schemes["I17S2"], schemes["I17N1"], schemes["I17N2"]);
            // The user row carries the compressed mobile number and email. Broker I17BRK is mapped
            // to the user and has two EUINs, E170001 flagged N and E170002 flagged Y.
            Sql(Wa, "DELETE FROM tbl_WAUserMaster WHERE sUserId = @p0;" +
                "INSERT INTO tbl_WAUserMaster (sUserId, sGroupId, sApplicantId, sFirstName, sLastName, nBSEUCCMode, bMobileNo, bEmailId) VALUES (@p0, @p1, 'I17APP', 'Iseventeen', 'Client', 1, @p2, @p3);" +
                "REPLACE INTO tbl_BrokerMapping (sUserId, sBrokerCode, sEnteredBy) VALUES (@p0, 'I17BRK', 'I17');" +
                "REPLACE INTO tbl_WAEUINMaster VALUES ('I17BRK', 'E170001', 'I17 Agent One', 'N'), ('I17BRK', 'E170002', 'I17 Agent Two', 'Y');",
                User, Group, Compressed("9876501717"), Compressed("i17@example.com"));
            // Profile schemes are deleted through a join before the profiles, because they are
            // found by the profile ids. Both deletes are keyed by the numeric nUserUniqueId, not
            // by sUserId.
            Sql(Mf, "DELETE s FROM tbl_MFUserProfileScheme s JOIN tbl_MFUserProfile p ON p.nProfileId = s.nProfileId WHERE p.nUserId = @p0; DELETE FROM tbl_MFUserProfile WHERE nUserId = @p0",
                UserUniqueId());
            // Both vendors map BSE scheme I17BSE1. BseSchemes lists I17BSE1 and I17BSE2, so only
            // one BSE row can pick up vendor fields.
            Cds.AddVendorScheme("I17V", Amc, "I17BSE1", "V-101", "LC", "Large Cap");
            Cds.AddVendorScheme("I17W", Amc, "I17BSE1", "W-201", "EQ", "Equity");
            return schemes;
        }

        static int UserUniqueId() { return Convert.ToInt32(Part005SchemeTests.SqlScalar(Wa, "SELECT nUserUniqueId FROM tbl_WAUserMaster WHERE sUserId = @p0", User)); }

        /// <summary>
        /// Wraps the request with an objSITemplate that carries the OC path and the OC profile
        /// database string. The refusal case passes an empty token to override the default.
        /// </summary>
        static dynamic OrderQuery(object request, string ocPath, string token = "I17TOKEN")
        {
            return Query(request, new { objSITemplate = new { OCMsmqpath = ocPath, OCProfileDBConString = Oc } }, token);
        }

        [Fact]
        public void PlacesAPurchaseThroughTheOrderGateway()
        {
            string scheme = Scheme["I17S1"].ToString();
            dynamic query = OrderQuery(Purchase(scheme, "1701"), Gateway.Url);
            DataTable master = SchemeMaster();
            // The row's values follow SchemeMaster's column order: this scheme with minimums of
            // 500 and 100. The validator is expected to find nothing wrong with the purchase.
            master.Rows.Add(Amc, Scheme["I17S1"], 3, 1, 1, "DP", "DP", 500m, 100m, 1m, "Y");
            Assert.Empty(new MFRestAPIValidation().MFOrderEntryValidation(query, master, AmcMaster()));

            RestGenericResponse placed = MFDataFetcher.MFOrderEntry(query);
            Assert.True(placed.ResponseStatus, string.Join("; ", placed.Messages));
            Assert.Equal("Request Submitted Successfully", placed.Messages.Single());
            // The returned OrderId is looked up as nOrderId of a PLACED row for this user, so it
            // must be the id the gateway inserted and answered with.
            string orderId = ((Dictionary<string, string>)placed.ResponseObject)["OrderId"];
            string packet = (string)Part005SchemeTests.SqlScalar(Oc, "SELECT sPacket FROM tbl_OCMFOrder WHERE nOrderId = @p0 AND sUserId = @p1 AND sStatus = 'PLACED'", orderId, User);
            // Tag 65 is expected to hold the length of the whole stored packet, e.g. a
            // 300-character packet starts "63=FT3.0|64=621|65=300|". Tag 10 carries the client
            // reference 1701 given to Purchase.
            Assert.StartsWith("63=FT3.0|64=621|65=" + packet.Length + "|4=I17TOKEN|1=41|10=1701|59=I17USER|", packet);
            Assert.Contains("|584=3|588=I17AMC|563=" + scheme + "|564=P|565=5000|", packet);
            Assert.EndsWith("|55=I17 order|586=GR|587=I17EQ|590=1", packet);

            // With an empty token, the gateway answers "64=603|". The executor is expected to
            // report the A5 and WA361 message texts joined by a dot.
            RestGenericResponse refused = MFDataFetcher.MFOrderEntry(OrderQuery(Purchase(scheme, "1702"), Gateway.Url, ""));
            Assert.False(refused.ResponseStatus);
            Assert.Equal(MsgManager.GetMsgCodeValue("A5") + "." + MsgManager.GetMsgCodeValue("WA361"), refused.Messages.Single());
            // A scheme code with no scheme behind it is expected to be refused as invalid.
            RestGenericResponse unknown = MFDataFetcher.MFOrderEntry(OrderQuery(Purchase("999999999", "1703"), Gateway.Url));
            Assert.Equal("Scheme Code is invalid", unknown.Messages.Single());
        }

        [Fact]
        public void PlacesAPurchaseOnTheOrderQueue()
        {
            // The loop drains messages left by earlier runs. Receive with a zero timeout throws
            // MessageQueueException once the queue is empty, which ends the loop, so the next
            // message received is this test's.
            const string path = @".\private$\i17ocorders";
            MessageQueue queue = new MessageQueue(path);
            try { while (true) queue.Receive(TimeSpan.Zero); }
            catch (MessageQueueException) { }

            RestGenericResponse placed = MFDataFetcher.MFOrderEntry(OrderQuery(Purchase(Scheme["I17S1"].ToString(), "1704"), path));
            Assert.True(placed.ResponseStatus, string.Join("; ", placed.Messages));
            // On the queue path, no order id comes back, so ResponseObject is expected to be null.
            Assert.Null(placed.ResponseObject);
            Stream body = queue.Receive(TimeSpan.FromSeconds(10)).BodyStream;
            // The body stream is rewound before it is read, and its bytes are read as ASCII.
            body.Position = 0;
            string packet = new StreamReader(body, Encoding.ASCII).ReadToEnd();
            Assert.StartsWith("63=FT3.0|64=621|65=" + packet.Length + "|4=I17TOKEN|1=41|10=1704|59=I17USER|", packet);
        }

        [Fact]
        public void SystematicOrdersPassOnTheUsersUCCError()
        {
            dynamic query = OrderQuery(new { ExchangeCode = "3", AMCCode = Amc, SchemeCode = "999999999", TransactionMode = "P", ClientRefNo = "1705" }, Gateway.Url);
            // The same query with an unknown scheme code goes through the SIP, SWP and STP
            // executors, and each is expected to fail with the same single message.
            foreach (RestGenericResponse response in new[] { MFDataFetcher.MFSIPOrderEntry(query), MFDataFetcher.MFSWPOrderEntry(query), MFDataFetcher.MFSTPOrderEntry(query) })
            {
                Assert.False(response.ResponseStatus);
                Assert.Equal("Scheme Code is invalid", response.Messages.Single());
            }
        }

        [Fact]
        public void ListsAMCsAndSIPSchemes()
        {
            DataTable amc = (DataTable)MFDataFetcher.GetAMCMaster(Amc).ResponseObject;
            // Both the column order and the values are checked, e.g. nBSEXSIP 1 as seeded and
            // nBSEISIP 0.
            Assert.Equal(new[] { "sAMCCode", "sAMCName", "nBSEXSIP", "nBSEISIP", "nStatus" }, amc.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { Amc, "I17 Mutual Fund", 1, 0, 1 }, amc.Rows[0].ItemArray);

            RestGenericResponse sip = MFDataFetcher.GetSIPSchemeMaster(1, "", Amc);
            Assert.True(sip.ResponseStatus, string.Join("; ", sip.Messages));
            // Only I17S1 has an SIP frequency row, so exactly one SIP scheme is expected.
            DataRow row = ((DataSet)sip.ResponseObject).Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { Scheme["I17S1"], "M", "1,5,10" }, new[] { row["nSchemeCode"], row["sSIPFrequency"], row["sSIPDates"] });
            // Filtering by token I17T2, which belongs to I17S2 and has no SIP row, is expected to
            // give no rows. Filtering by a scheme code that does not exist gives none either.
            Assert.Empty(((DataSet)MFDataFetcher.GetSIPSchemeMaster(1, "", Amc, "I17T2").ResponseObject).Tables[0].Rows);
            Assert.Empty(((DataSet)MFDataFetcher.GetSIPSchemeMaster(1, "", Amc, "", "2000000000").ResponseObject).Tables[0].Rows);
        }

        [Fact]
        public void GivesTheLatestNAVOfTheSchemesThatPassValidation()
        {
            // The middle code, 12A, is not numeric. The list is built from the non-null
            // SchemeCodes left in the request after validation, e.g. the two seeded codes joined
            // as "n1,n2".
            dynamic query = Query(new { SchemeList = new[] { new { SchemeCode = Scheme["I17S1"].ToString() }, new { SchemeCode = "12A" }, new { SchemeCode = Scheme["I17S2"].ToString() } } });
            List<string> errors = new MFRestAPIValidation().MFNAVDetailsValidation(ref query);
            Assert.Equal("12A: Scheme Code Should be Numeric Only", errors.Single());
            string list = string.Join(",", ((JArray)query.Request.SchemeList).Select(s => (string)s["SchemeCode"]).Where(s => s != null));

            RestGenericResponse nav = MFDataFetcher.GetNAvDetails(list);
            Assert.True(nav.ResponseStatus, string.Join("; ", nav.Messages));
            DataRow row = ((DataTable)nav.ResponseObject).Rows.Cast<DataRow>().Single();
            // Of I17S1's two NAV rows, only the one from yesterday (25.1234) is expected.
            Assert.Equal(new object[] { Scheme["I17S1"], 25.1234m, DateTime.Today.AddDays(-1) }, new[] { row["nSchemeCode"], row["nNAV"], row["dtNAVDate"] });
            // I17S2 has no NAV row, so it is expected as a message rather than a row.
            Assert.Equal("NAV not available for Scheme Code: " + Scheme["I17S2"], nav.Messages.Single());
        }

        [Fact]
        public void ListsCurrentAndForthcomingNFOs()
        {
            RestGenericResponse nfo = MFDataFetcher.GetMFOForthcomingNFO(1, "3");
            Assert.True(nfo.ResponseStatus, string.Join("; ", nfo.Messages));
            DataSet offers = (DataSet)nfo.ResponseObject;
            // Rows are picked by Amc so that NFOs of other AMCs in the same tables do not affect
            // the checks. The values are Setup's: exit load 1%, minimum 5000, maximum 100000,
            // exchange 3.
            DataRow open = offers.Tables["CurrentNFO"].Rows.Cast<DataRow>().Single(r => (string)r["sAMCCode"] == Amc);
            Assert.Equal(new object[] { "I17 Open Offer", "1%", "Y", 5000m, 100000m, 3 }, new[] { open["sSchemeName"], open["sExitLoad"], open["sExitLoadFlag"],
                open["nMinPurchaseAmountForNewInvestors"], open["nMaximum_Purchase_Amount"], Convert.ToInt32(open["nExchangeCode"]) });
            Assert.Equal("I17 Later Offer", offers.Tables["ForthComingNFO"].Rows.Cast<DataRow>().Single(r => (string)r["sAMCCode"] == Amc)["sSchemeName"]);
            Assert.DoesNotContain(offers.Tables["CurrentNFO"].Rows.Cast<DataRow>(), r => (string)r["sSchemeName"] == "I17 Later Offer");
        }

        // The host's BSE scheme list, the columns GetMFSchemeMaster reads; I17BSE1 is mapped by the CDS's vendors, I17BSE2 is not.
        static DataTable BseSchemes()
        {
            DataTable table = new DataTable();
            foreach (string column in ("sSchemeCode sName sDivFlag sAMCShortName sProductTypeCategory sCategoryTypes sSchemeTypes sTaxFlag sFaceCurrency sRiskDescription " +
                "sBenchmarkIndex sResidencyTypes sSchemePlanCode sSchemeOptionCode sPlanName sSchemeOptionName sWeburl sISIN sAMCSchemeCode sNFOMessage isdividendenabled").Split(' '))
                table.Columns.Add(column, typeof(string));
            foreach (string column in "nSchemeMasterId nAMCCode dDisPriceFre nInvestOption nTEMinHoldDays nSchemeLaunchFlag".Split(' '))
                table.Columns.Add(column, typeof(int));
            foreach (string column in "dClosingBalNav dMinInitial dMinAdditional dMultiple dNav1 dEntryLoad dExitLoad dDynSipAmount dDynSwpAmount dDynSTPAmount dMinRedamount dEFDNavGainValue".Split(' '))
                table.Columns.Add(column, typeof(decimal));
            table.Columns.Add("dCutOffTime", typeof(TimeSpan));
            table.Columns.Add("dCutOffTimeEnd", typeof(TimeSpan));
            foreach (string column in "dOpenDate dTermBenefitEndDate dLastUpdatedDate".Split(' ')) table.Columns.Add(column, typeof(DateTime));
            // Two rows fill only the columns the checks need, with a 15:00 cut-off on both. All
            // other columns are left as DBNull.
            foreach (string code in new[] { "I17BSE1", "I17BSE2" })
            {
                DataRow row = table.NewRow();
                row["sSchemeCode"] = code;
                row["sName"] = "I17 Fund " + code;
                row["sSchemeTypes"] = "EQUITY";
                row["isdividendenabled"] = "-1";
                row["nAMCCode"] = 17;
                row["dCutOffTime"] = row["dCutOffTimeEnd"] = new TimeSpan(15, 0, 0);
                row["dLastUpdatedDate"] = DateTime.Today;
                table.Rows.Add(row);
            }
            return table;
        }

        [Fact]
        public void MergesTheCDSVendorsSchemesAndCategoriesIntoTheSchemeMaster()
        {
            DataTable vendor = MFDataFetcher.GetCDSVendorSchemeData("I17V");
            Assert.Equal(new object[] { "I17BSE1", "V-101", "LC", "Large Cap" }, vendor.Rows.Cast<DataRow>().Single().ItemArray);
            DataTable merged = MFDataFetcher.GetVendorSchemeData(BseSchemes(), vendor);
            // Product 21 has no vendor code, and product 2 is mapped to vendor I17V.
            DataTable mapping = Table("nProductId:int sVendorCode", new object[] { 21, "" }, new object[] { 2, "I17V" });

            // A full page of a name search counts only the schemes of that name.
            Assert.Equal(1, ((DataTable)MFDataFetcher.GetMFSchemeMaster(BseSchemes(), mapping, 21, 1, 1, strSchemName: "BSE1").ResponseObject).Rows[0]["nTotalCount"]);
            // For product 2, only the I17BSE1 row carries I17V's vendor scheme and category, so a
            // single record with those fields is expected.
            RestGenericResponse master = MFDataFetcher.GetMFSchemeMaster(merged, mapping, 2, 1, 10);
            Assert.True(master.ResponseStatus, string.Join("; ", master.Messages));
            JObject record = (JObject)JArray.FromObject(master.ResponseObject).Single();
            Assert.Equal(new[] { "I17 Fund I17BSE1", "V-101", "LC", "Large Cap" },
                new[] { "sName", "sVendorSchemeCode", "sVendorCatId", "sVendorCatName" }.Select(f => (string)record[f]));

            // Vendor categories of both I17V and I17W are expected before the host's own I17EQ
            // row. Filtering on "I17" drops rows left by other data.
            DataTable categories = MFDataFetcher.GetMFSchemeCategoryMaster(mapping, Table("sCategoryCode sSchemeType sVendorCode", new object[] { "I17EQ", "I17 Equity", "BSE" }), 2);
            Assert.Equal(new[] { "LC|Large Cap|I17V", "EQ|Equity|I17W", "I17EQ|I17 Equity|BSE" },
                categories.Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).Where(s => s.Contains("I17")));
        }

        // The host's request context: its root is the folder the program runs from. Mono's System.Web swaps
        // in a configuration system that no longer reads this assembly's config when it starts: the
        // original goes back.
        [Fact]
        public void GivesTheConfigurationFileTheHostServes()
        {
            FieldInfo configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object saved = configSystem.GetValue(null);
            // The application path is normalised to one trailing slash, and the virtual path is
            // set to "/". This lets HttpRuntime see an application rooted in the base directory.
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/");
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            // The context is cleared in the finally, so later tests do not run inside this
            // request.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("default.aspx", "", TextWriter.Null));
            Assert.Equal("/", HttpRuntime.AppDomainAppVirtualPath);
            configSystem.SetValue(null, saved);
            try
            {
                RestGenericResponse config = MFDataFetcher.GetMFConfigDetails();
                Assert.True(config.ResponseStatus, string.Join("; ", config.Messages));
                Dictionary<string, string> values = ((DataTable)config.ResponseObject).Rows.Cast<DataRow>().ToDictionary(r => (string)r["sConfigName"], r => (string)r["sConfigValue"]);
                Assert.Equal("P,R", values["OrderTypes"]);
                Assert.Equal("F,W,M,Q,H,A", values["Frequencies"]);
                Assert.Empty(config.Messages);
            }
            finally { HttpContext.Current = null; }
        }

        [Fact]
        public void FiltersRanksAndLooksUpTheSchemeMaster()
        {
            MFDataFetcher fetcher = new MFDataFetcher();
            DataTable master = fetcher.FetchSchemeMaster(Amc);
            DataTable types = Table("sSchemeType", new object[] { "I17EQ" });
            // A matching AMC, scheme type, scheme and option give no messages. Four wrong values
            // give four messages, one for each.
            Assert.Empty(MFDataFetcher.validateFieldValues(master, types, Amc, "I17EQ", Scheme["I17S1"].ToString(), "GR").Messages);
            Assert.Equal(4, MFDataFetcher.validateFieldValues(master, types, "NOAMC", "DEBT", "999999999", "XX").Messages.Count);

            // The lookup with EQUITY is expected to return the two open schemes in insertion
            // order, leaving out the NFOs.
            Assert.Equal(new[] { "I17 Growth Equity Fund", "I17 Equity Growth Plus" },
                MFDataFetcher.GetSchemeMasterLookUp(master, Amc, "All", "", "All", "EQUITY").Rows.Cast<DataRow>().Select(r => r["sSchemeName"]));
            Assert.Equal(new[] { "I17 Growth Equity Fund", "I17 Equity Growth Plus" },
                fetcher.FetchSchemeMasterDataByAMCSchemeOptionLastUpdateTimeOR(Amc, "EQUITY GROWTH", "", "", "EQUITY GROWTH").Rows.Cast<DataRow>().Select(r => r["sSchemeName"]));
            // Searching "I17 EQUITY" is expected to rank I17 Equity Growth Plus first.
            Assert.Equal("I17 Equity Growth Plus", fetcher.newRelevanceRanking(master, "I17 EQUITY").Rows[0]["sSchemeName"]);
            // With an empty search, a row whose scheme name is null is still expected to be kept
            // beside the named one.
            Assert.Equal(2, fetcher.RelevanceRanking(Table("sSchemeName", new object[] { null }, new object[] { "I17 Equity" }), "").Rows.Count);
            Assert.Equal(new[] { "I17 Open Offer" }, fetcher.FetchSchemeMasterDatawithAMCSchemeCode(Amc, Scheme["I17N1"].ToString(), "GR", "").Rows.Cast<DataRow>().Select(r => r["sSchemeName"]));
        }

        [Fact]
        public void GivesTheUsersDetailsAndEUINs()
        {
            RestGenericResponse user = MFDataFetcher.GetUserMaster(User, Group);
            Assert.True(user.ResponseStatus, string.Join("; ", user.Messages));
            DataSet details = (DataSet)user.ResponseObject;
            DataRow personal = details.Tables["PersonalDetail"].Rows[0];
            // The compressed mobile number and email are expected back as plain text under
            // sMobileNo and sEmail.
            Assert.Equal(new object[] { "9876501717", "i17@example.com" }, new[] { personal["sMobileNo"], personal["sEmail"] });
            Assert.False(details.Tables["PersonalDetail"].Columns.Contains("MobileNo"));
            Assert.False(details.Tables["UserDetail"].Columns.Contains("ErrorFlag"));
            Assert.Equal(1, Convert.ToInt32(details.Tables["MFUCCDetail"].Rows[0]["nBSEUCCMode"]));
            Assert.Equal("User Id not exists", MFDataFetcher.GetUserMaster("I17NOBODY", Group).Messages.Single());

            RestGenericResponse euin = MFDataFetcher.GetEUINCodeUserWise(User, Group);
            // The two EUINs of broker I17BRK are expected with E170002, the one flagged Y, first.
            Assert.Equal(new[] { "E170002", "E170001" }, ((DataSet)euin.ResponseObject).Tables["EUINBrokerDetail"].Rows.Cast<DataRow>().Select(r => r["sEUINCode"]));
        }

        [Fact]
        public void KeepsTheUsersProfilesThroughTheAPI()
        {
            string s1 = Scheme["I17S1"].ToString(), s2 = Scheme["I17S2"].ToString();
            DataTable exchanges = Table("nExchangeCode:int", new object[] { 3 }), master = new MFDataFetcher().FetchSchemeMaster(Amc);
            dynamic create = Query(new { ProfileId = "-1", ProfileName = "I17Watch", Default = "Y", UpdateType = "A", SchemeList = new[] { new { ExchangeCode = "3", SchemeCode = s1 } } });
            Assert.Empty(new MFRestAPIValidation().MFCreateProfileValidation(create, exchanges, master));
            UserProfile profiles = new UserProfile(Mf);
            // Scheme lists use the format "code$exchange|". Id -1 creates the profile, and the
            // returned id is used to add I17S2 to it, so the list later counts 2 schemes.
            RestGenericResponse saved = MFDataFetcher.SaveUserProfile(User, Group, -1, "I17Watch", profiles.CreateProfileSchemesXML(profiles.GetSchemeList(s1 + "$3|")), "Y", "A", "1");
            Assert.True(saved.ResponseStatus, string.Join("; ", saved.Messages));
            int profile = Convert.ToInt32(((DataTable)saved.ResponseObject).Rows[0]["nProfileId"]);
            Assert.True(MFDataFetcher.SaveUserProfile(User, Group, profile, "I17Watch", profiles.CreateProfileSchemesXML(profiles.GetSchemeList(s2 + "$3|")), "Y", "A", "1").ResponseStatus);
            // A repeated name and an unknown scheme code are both expected to be reported in one
            // response.
            Assert.Equal(new[] { "Profile Name already exists", "Scheme Code 999999999 does not exist" },
                MFDataFetcher.SaveUserProfile(User, Group, -1, "I17Watch", profiles.CreateProfileSchemesXML(profiles.GetSchemeList("999999999$3|")), "N", "A", "1").Messages);

            Assert.Empty(new MFRestAPIValidation().MFGetProfileListValidation(Query(null)));
            DataTable own = ((DataSet)MFDataFetcher.GetMFProfileList(Query(null)).ResponseObject).Tables["UserDefinedProfiles"];
            Assert.Equal(new object[] { profile, "I17Watch", 2 }, new[] { Convert.ToInt32(own.Rows[0]["nProfileId"]), own.Rows[0]["sProfileName"], Convert.ToInt32(own.Rows[0]["nSchemeCount"]) });

            Assert.Empty(new MFRestAPIValidation().MFGetProfileDetailsValidation(Query(null, new { strProfileId = profile.ToString() })));
            RestGenericResponse details = MFDataFetcher.GetUserProfileDetails(User, Group, profile.ToString(), 1);
            Assert.True(details.ResponseStatus, string.Join("; ", details.Messages));
            DataRow[] rows = ((DataTable)details.ResponseObject).Rows.Cast<DataRow>().ToArray();
            // I17S1 comes first with its latest NAV, purchase minimum 500, and purchase,
            // redemption and SIP all allowed. I17S2 follows with redemption not allowed.
            Assert.Equal(new object[] { Scheme["I17S1"], 25.1234m, 500m, 1, 1, 1 }, new[] { rows[0]["nSchemeCode"], rows[0]["sNAV"], rows[0]["nMinPurchaseAmountForNewInvestors"],
                Convert.ToInt32(rows[0]["nPurchaseAllowed"]), Convert.ToInt32(rows[0]["nRedemptionAllowed"]), Convert.ToInt32(rows[0]["nSIPAllowed"]) });
            Assert.Equal(new object[] { Scheme["I17S2"], 0 }, new[] { rows[1]["nSchemeCode"], Convert.ToInt32(rows[1]["nRedemptionAllowed"]) });

            Assert.Empty(new MFRestAPIValidation().MFDeleteProfileValidation(Query(new { ProfileId = profile.ToString() })));
            // After the delete, both a lookup and a second delete of the same id are expected to
            // report an invalid profile.
            Assert.True(MFDataFetcher.DeleteUserProfile(User, Group, profile, "N").ResponseStatus);
            Assert.Equal("Invalid Profile Id", MFDataFetcher.GetUserProfileDetails(User, Group, profile.ToString(), 1).Messages.Single());
            Assert.Equal("Invalid Profile Id", MFDataFetcher.DeleteUserProfile(User, Group, profile, "N").Messages.Single());
        }

        [Fact]
        public void ListsTheUsersActiveFolios()
        {
            dynamic query = Query(null, new { strAMCCode = Amc });
            Assert.Empty(new MFRestAPIValidation().MFGetFolioMasterValidation(query, AmcMaster()));
            RestGenericResponse folios = MFDataFetcher.GetMFFolioMaster(query);
            Assert.True(folios.ResponseStatus, string.Join("; ", folios.Messages));
            // Folio 1700012 has status 0, so only 1700011 is expected.
            Assert.Equal(new[] { "1700011" }, ((DataTable)folios.ResponseObject).Rows.Cast<DataRow>().Select(r => r["sFolioNo"]));
            Assert.Equal("AMC Code is invalid", ((RestGenericResponse)MFDataFetcher.GetMFFolioMaster(Query(null, new { strAMCCode = "I17NOAMC" }))).Messages.Single());
        }

        [Fact]
        public void GivesThePaymentLinkOfAnOrder()
        {
            RestGenericResponse placed = MFDataFetcher.MFOrderEntry(OrderQuery(Purchase(Scheme["I17S1"].ToString(), "1706"), Gateway.Url));
            string orderId = ((Dictionary<string, string>)placed.ResponseObject)["OrderId"];
            // The gateway's insert leaves sBSEUrl unset, so the payment address is written
            // directly into the order's row before it is asked for.
            Sql(Oc, "UPDATE tbl_OCMFOrder SET sBSEUrl = CONCAT('https://pg.example/I17/', nOrderId) WHERE nOrderId = @p0", orderId);

            dynamic query = OrderQuery(new { GatewayOrderNumber = orderId }, Gateway.Url);
            Assert.Empty(new MFRestAPIValidation().MFExchangePGURLValidation(query));
            RestGenericResponse link = MFDataFetcher.GetExchangePGURLForMFDUser(query, User, Group, 0, orderId);
            Assert.True(link.ResponseStatus, string.Join("; ", link.Messages));
            Assert.Equal("https://pg.example/I17/" + orderId, ((DataTable)link.ResponseObject).Rows[0]["sBSEUrl"]);
        }
    }
}
