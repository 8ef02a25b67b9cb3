/*
 * Drives the mutual-fund REST layer end to end against its databases and message queues. Each test
 * builds a request with the shared builders such as Query, OrderQuery, Sip and Purchase, and
 * checks that the matching MFRestAPIValidation method reports no errors. It then calls
 * MFDataFetcher and verifies both the response and what landed in the order-gateway table, the BSE
 * queue or a generated PDF. MFOrders seeds a fixed set of transactions tagged 'I17B' that the book
 * tests read back. Tests that change shared rows, such as the gateway status or the mandate table,
 * restore or clear them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Messaging;
using System.Text;
using IxtaVel;
using iTextSharp.text.pdf;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using Newtonsoft.Json.Linq;
using Xunit;
using static Enterprise.Tests.Part005ApiValidationTests;

namespace Enterprise.Tests
{
    // 005's REST API: systematic orders, cancelling, order books, holdings and mandates, as the host calls them.
    public partial class Part005ApiTests
    {
        /// <summary>
        /// The two scheme codes as text, looked up on each access; OrderSchemes and the SQL
        /// parameters use them, parsing back to int where a number is needed.
        /// </summary>
        static string S1 { get { return Scheme["I17S1"].ToString(); } }
        static string S2 { get { return Scheme["I17S2"].ToString(); } }

        // The host's scheme master with this AMC's two open schemes (both may be bought, sold and switched).
        static DataTable OrderSchemes()
        {
            DataTable master = SchemeMaster();
            // Appends one row per scheme to the table from SchemeMaster, with the AMC and scheme
            // code first and the remaining values in that table's column order.
            foreach (string scheme in new[] { S1, S2 }) master.Rows.Add(Amc, int.Parse(scheme), 3, 1, 1, "DP", "DP", 500m, 100m, 1m, "Y");
            return master;
        }

        /// <summary>
        /// Fails with the joined messages unless the call succeeded with exactly the submission
        /// message, then returns the gateway's order number from the ResponseObject dictionary.
        /// </summary>
        static string OrderId(RestGenericResponse placed)
        {
            Assert.True(placed.ResponseStatus, string.Join("; ", placed.Messages));
            Assert.Equal("Request Submitted Successfully", placed.Messages.Single());
            return ((Dictionary<string, string>)placed.ResponseObject)["OrderId"];
        }

        /// <summary>
        /// Reads back the packet text the order gateway stored for the order, so tests can check
        /// the exact tag=value layout that was sent.
        /// </summary>
        static string OCPacket(string orderId) { return (string)Part005SchemeTests.SqlScalar(Oc, "SELECT sPacket FROM tbl_OCMFOrder WHERE nOrderId = @p0", orderId); }

        /// <summary>
        /// Reads the status the order gateway recorded for an order, which becomes CANCELLED after
        /// a successful cancel.
        /// </summary>
        static string OCStatus(string orderId) { return (string)Part005SchemeTests.SqlScalar(Oc, "SELECT sStatus FROM tbl_OCMFOrder WHERE nOrderId = @p0", orderId); }

        // What waits on the BSE order queue (binary packets), emptied.
        static MessageQueue BseQueue()
        {
            MessageQueue queue = new MessageQueue(MFConfigManager.MF_BSE_ORDER_REQUEST_QUEUE) { Formatter = new BinaryMessageFormatter() };
            // Receives with a zero timeout until the queue throws, emptying it so that a later
            // Receive sees only the packet the test itself causes.
            try { while (true) queue.Receive(TimeSpan.Zero); }
            catch (MessageQueueException) { }
            return queue;
        }

        /// <summary>
        /// Decodes a fixed-width ASCII field and trims the NUL padding after shorter values.
        /// </summary>
        static string Text(byte[] packet, int offset, int length) { return Encoding.ASCII.GetString(packet, offset, length).TrimEnd('\0'); }

        [Fact]
        public void PlacesSIPSWPSTPAndSwitchOrdersThroughTheOrderGateway()
        {
            DataTable master = OrderSchemes(), amcs = AmcMaster();
            MFRestAPIValidation validator = new MFRestAPIValidation();
            // All four requests point at the test's order gateway through Gateway.Url.
            dynamic sip = OrderQuery(Sip("N", "5", "M", S1), Gateway.Url), swp = OrderQuery(Swp("1000", "", S1), Gateway.Url);
            dynamic stp = OrderQuery(Stp("1000", S1, S2), Gateway.Url), change = OrderQuery(Switch("1000", S1, S2), Gateway.Url);
            Assert.Empty(validator.MFSIPOrderValidation(sip, master, amcs));
            Assert.Empty(validator.MFSWPOrderValidation(swp, master, amcs));
            Assert.Empty(validator.MFSTPOrderValidation(stp, master, amcs));
            // Each validator returns an empty collection of errors for a well-formed request, so
            // placement below starts from valid input.
            Assert.Empty(validator.MFSwitchOrderEntryValidation(change, master, amcs));

            string packet = OCPacket(OrderId(MFDataFetcher.MFSIPOrderEntry(sip)));
            // Tag 65 carries the packet's own total length, so the expected prefix is built from
            // packet.Length; the 5 and "M" given to Sip reappear as 568=5 and 569=M, and 570=12
            // appears as the count.
            Assert.StartsWith("63=FT3.0|64=641|65=" + packet.Length + "|4=I17TOKEN|1=41|10=1703|59=I17USER|368=2|11=3|22=1|584=3|588=I17AMC|563=" + S1 + "|564=P|572=123456|569=M|568=5|570=12|565=1000|571=0|", packet);
            Assert.EndsWith("|586=GR|587=I17EQ|590=1|567=1700011|594=2", packet);
            packet = OCPacket(OrderId(MFDataFetcher.MFSWPOrderEntry(swp)));
            // Tag 11 tells the order kinds apart: 3 for the SIP above, 4 for SWP, 5 for STP and 6
            // for the switch below.
            Assert.Contains("|11=4|22=1|584=3|588=I17AMC|563=" + S1 + "|564=P|569=M|568=5|570=6|565=1000|566=|591=N|571=0|", packet);
            packet = OCPacket(OrderId(MFDataFetcher.MFSTPOrderEntry(stp)));
            // An STP carries its source scheme in 563 and its target scheme in 596.
            Assert.Contains("|11=5|22=1|584=3|588=I17AMC|563=" + S1 + "|596=" + S2 + "|564=P|569=M|568=5|570=6|565=1000|", packet);
            packet = OCPacket(OrderId(MFDataFetcher.MFSwitchOrderEntry(change)));
            // A switch uses message type 64=621, where the systematic orders use 641.
            Assert.StartsWith("63=FT3.0|64=621|", packet);
            Assert.Contains("|11=6|22=1|584=3|588=I17AMC|563=" + S1 + "|596=" + S2 + "|564=P|565=1000|566=|591=N|567=1700011|589=1706|", packet);
        }

        // A SIP registered on BSE (1700000001, UCC mode MFD) of three days ago with its second instalment of
        // yesterday, and yesterday's purchase, a rejected redemption of two days ago and a switch.
        static void MFOrders()
        {
            // Earlier 'I17B' rows are deleted first, the systematic rows before the transactions
            // they are joined to. Four base rows are inserted and each becomes its own base. Then
            // each SO gets an SI child (instalment 1, scheme S2) and each SIP an instalment-2
            // child. Only the base SIP, filtered by nInstallmentId = 1, receives the registration
            // row with 12 dues, 10 remaining and registration number 1700000001. Parameters: @p0 =
            // S1, @p1 = S2, @p2 = the user's unique id.
            Sql(Mf, "DELETE s FROM tbl_MFSystematicTransaction s JOIN tbl_MFTransaction t ON t.nTransactionNo = s.nTransactionNo WHERE t.sRemarks = 'I17B';" +
                "DELETE FROM tbl_MFTransaction WHERE sRemarks = 'I17B';" +
                "INSERT INTO tbl_MFTransaction (nExchangeCode, nSchemeCode, nUserUniqueId, sTransactionType, sClientAccountNo, nAppAmount, nAppUnits, nOrderStatus," +
                " dtTransactionDateTime, sRemarks, sBSEUCCMode, sMandateId, sEUINDeclaration, sEUINCode, sManagerIP, sClientAccountCode, sInitiatedFrom) VALUES" +
                " (3, @p0, @p2, 'SIP', '1700011', 1000, 0, 1, CURDATE() - INTERVAL 3 DAY + INTERVAL 10 HOUR, 'I17B', '1', 'I17MANDATE', 'Y', 'E170001', '127.0.17.1', 'I17UCC', 'C')," +
                " (3, @p0, @p2, 'P', '1700011', 5000, 0, 2, CURDATE() - INTERVAL 1 DAY + INTERVAL 11 HOUR, 'I17B', '1', '', 'N', '', '', '', '')," +
                " (3, @p0, @p2, 'R', '1700011', 0, 10, 5, CURDATE() - INTERVAL 2 DAY + INTERVAL 11 HOUR, 'I17B', '1', '', 'N', '', '', '', '')," +
                " (3, @p0, @p2, 'SO', '1700011', 0, 5, 1, CURDATE() - INTERVAL 1 DAY + INTERVAL 12 HOUR, 'I17B', '1', '', 'N', '', '', '', '');" +
                "UPDATE tbl_MFTransaction SET nBaseTransactionNo = nTransactionNo WHERE sRemarks = 'I17B';" +
                "INSERT INTO tbl_MFTransaction (nBaseTransactionNo, nInstallmentId, nExchangeCode, nSchemeCode, nUserUniqueId, sTransactionType, sClientAccountNo, nAppAmount," +
                " nAppUnits, nOrderStatus, dtTransactionDateTime, sRemarks) SELECT nTransactionNo, IF(sTransactionType = 'SO', 1, 2), 3, IF(sTransactionType = 'SO', @p1, @p0)," +
                " nUserUniqueId, IF(sTransactionType = 'SO', 'SI', 'SIP'), '1700011', nAppAmount, nAppUnits, IF(sTransactionType = 'SO', 1, 2)," +
                " CURDATE() - INTERVAL 1 DAY + INTERVAL 12 HOUR, 'I17B' FROM tbl_MFTransaction WHERE sRemarks = 'I17B' AND sTransactionType IN ('SO', 'SIP') ORDER BY nTransactionNo;" +
                "INSERT INTO tbl_MFSystematicTransaction (nTransactionNo, sFrequency, nTotalDues, nInstallmentId, nRemainingDues, dtStartDate, dtNextTransactionDate," +
                " nInstallmentAmount, sSIPRegNo, nSysStatus) SELECT nTransactionNo, 'M', 12, 2, 10, dtTransactionDateTime, CURDATE() + INTERVAL 27 DAY, 1000, '1700000001', 1" +
                " FROM tbl_MFTransaction WHERE sRemarks = 'I17B' AND sTransactionType = 'SIP' AND nInstallmentId = 1", S1, S2, UserUniqueId());
        }

        [Fact]
        public void CancelsOrdersAndRegistrationsThroughTheAPI()
        {
            // Client reference 1707 is reused in the cancel request, which names both it and the
            // gateway order number.
            string purchase = OrderId(MFDataFetcher.MFOrderEntry(OrderQuery(Purchase(S1, "1707"), Gateway.Url)));
            dynamic cancel = OrderQuery(new { ClientRefNo = "1707", GatewayOrderNumber = purchase }, Gateway.Url);
            Assert.Empty(new MFRestAPIValidation().MFOrderCancelValidation(cancel));
            Assert.Equal(purchase, OrderId(MFDataFetcher.MFOrderCancel(cancel)));
            // A cancel is confirmed by the status the order gateway keeps for the original order.
            Assert.Equal("CANCELLED", OCStatus(purchase));

            // A registration the gateway took is cancelled there by its gateway order number.
            string sip = OrderId(MFDataFetcher.MFSIPOrderEntry(OrderQuery(Sip("N", "5", "M", S1), Gateway.Url)));
            dynamic bySipOrder = OrderQuery(new { GatewayOrderNumber = sip }, Gateway.Url);
            Assert.Empty(new MFRestAPIValidation().MFSIPOrderCancelValidation(bySipOrder));
            // With no registration number, the cancel goes by the gateway order number, passed as
            // the last argument.
            Assert.Equal(sip, OrderId(MFDataFetcher.MFSIPSWPSTPCancelDetail(bySipOrder, "SIP", "", sip)));
            Assert.Equal("CANCELLED", OCStatus(sip));

            // One registered on BSE is cancelled there by its registration number, while the gateway of the
            // client's UCC mode (MFD) is open.
            MFOrders();
            dynamic byRegistration = OrderQuery(new { SIPRegistrationNo = "1700000001" }, Gateway.Url);
            Assert.Empty(new MFRestAPIValidation().MFSIPOrderCancelValidation(byRegistration));
            // Saves the current gateway status so the finally block can restore it whatever the
            // asserts do.
            object open = Part005SchemeTests.SqlScalar(Mf, "SELECT nGatewayStatus FROM tbl_MFExchangeGateway WHERE nExchangeCode = 3 AND sBSEUCCMode = 'MFD'");
            // Drained before the cancel so the Receive below gets this cancel's packet.
            MessageQueue bse = BseQueue();
            try
            {
                Sql(Mf, "UPDATE tbl_MFExchangeGateway SET nGatewayStatus = 0 WHERE nExchangeCode = 3 AND sBSEUCCMode = 'MFD'");
                RestGenericResponse closed = MFDataFetcher.MFSIPSWPSTPCancelDetail(byRegistration, "SIP", "1700000001", "");
                // With the MFD gateway closed, the cancel is rejected with this message instead of
                // being queued.
                Assert.Equal("Order Rejected Due to Gateway Closed, Kindly Place Order Again.", closed.Messages.Single());
                Sql(Mf, "UPDATE tbl_MFExchangeGateway SET nGatewayStatus = 1 WHERE nExchangeCode = 3 AND sBSEUCCMode = 'MFD'");
                RestGenericResponse sent = MFDataFetcher.MFSIPSWPSTPCancelDetail(byRegistration, "SIP", "1700000001", "");
                Assert.True(sent.ResponseStatus, string.Join("; ", sent.Messages));
                Assert.Equal("Request Submitted Successfully", sent.Messages.Single());
            }
            finally { Sql(Mf, "UPDATE tbl_MFExchangeGateway SET nGatewayStatus = @p0 WHERE nExchangeCode = 3 AND sBSEUCCMode = 'MFD'", open); }
            // Waits up to 30 seconds for the packet the successful cancel queued.
            byte[] packet = (byte[])bse.Receive(TimeSpan.FromSeconds(30)).Body;
            // The packet has a fixed binary layout: a 16-bit code of 6150 at offset 0 and 1 at
            // offset 10, with text fields at the fixed offsets read below.
            Assert.Equal(new short[] { 6150, 1 }, new[] { BitConverter.ToInt16(packet, 0), BitConverter.ToInt16(packet, 10) });
            // The user, group, AMC and order type are followed by the seeded SIP's client account,
            // UCC, mandate and manager IP from MFOrders.
            Assert.Equal(new[] { User, Group, Amc, "SIP", "1700011", "I17UCC", "I17MANDATE", "127.0.17.1" },
                new[] { Text(packet, 12, 11), Text(packet, 23, 11), Text(packet, 38, 11), Text(packet, 51, 11), Text(packet, 79, 21), Text(packet, 100, 14), Text(packet, 123, 26), Text(packet, 224, 33) });
            Assert.Equal(int.Parse(S1), BitConverter.ToInt32(packet, 34));
            Assert.Equal(1000, BitConverter.ToDouble(packet, 63));
            // The scheme code, the instalment amount 1000 as a double and the registration number
            // as a 64-bit integer sit at offsets 34, 63 and 269.
            Assert.Equal(1700000001, BitConverter.ToInt64(packet, 269));
        }

        // A request for an order book: the host hands the exchange and AMC over at the top as well.
        static dynamic BookQuery(object request)
        {
            // Wraps a request with the host's context: exchange 3, the AMC, and a template giving
            // the order gateway's queue path and connection string.
            return Query(request, new { strExchCode = "3", strAMCCode = Amc, objSITemplate = new { OCMsmqpath = Gateway.Url, OCProfileDBConString = Oc } });
        }

        [Fact]
        public void ShowsTheMFOrdersInTheHistoricAndSystematicBooks()
        {
            MFOrders();
            DataTable amcs = AmcMaster();
            MFRestAPIValidation validator = new MFRestAPIValidation();
            // Days −3 to −1 span every seeded row, from the SIP of three days ago to yesterday's
            // orders; paging values are strings, as the API receives them.
            dynamic historic = BookQuery(new { ExchangeCode = "3", AMCCode = Amc, TransactionType = "A", OrderStatus = "0", FromDate = Day(-3), ToDate = Day(-1), PageNo = "1", NoOfRecordPerPage = "10" });
            Assert.Empty(validator.MFGetOrderBookValidation(historic, amcs, "HISTORIC"));
            RestGenericResponse book = MFDataFetcher.GetHistoricMFOrderBook(historic);
            Assert.True(book.ResponseStatus, string.Join("; ", book.Messages));
            DataTable orders = (DataTable)book.ResponseObject;
            // All six seeded rows are returned: the four base orders plus the SI and SIP children.
            Assert.Equal(new[] { "SI", "SIP", "SO", "P", "R", "SIP" }, orders.Rows.Cast<DataRow>().Select(r => (string)r["sTransactionType"]));
            // The fourth row is yesterday's purchase of 5000 with status 2, and nTotalCount, a
            // long, reports all six matches.
            Assert.Equal(new object[] { "I17 Growth Equity Fund", 5000m, 2, 6L }, new[] { orders.Rows[3]["sSchemeName"], orders.Rows[3]["nAppAmount"], orders.Rows[3]["nOrderStatus"], orders.Rows[3]["nTotalCount"] });
            dynamic switches = BookQuery(new { TransactionType = "Switch", OrderStatus = "0", FromDate = Day(-3), ToDate = Day(-1), PageNo = "1", NoOfRecordPerPage = "10" });
            // The Switch filter returns the SI leg into S2 and the SO leg out of S1, in that
            // order, named from the scheme master.
            Assert.Equal(new[] { "I17 Equity Growth Plus", "I17 Growth Equity Fund" },
                ((DataTable)MFDataFetcher.GetHistoricMFOrderBook(switches).ResponseObject).Rows.Cast<DataRow>().Select(r => (string)r["sSchemeName"]));

            dynamic registrations = BookQuery(new { ExchangeCode = "3", AMCCode = Amc, TransactionType = "SIP", SubTransactionType = "0", OrderStatus = "0",
                FromDate = Day(-10), ToDate = Day(-1), OrderBookType = "H", PageNo = "1", NoOfRecordPerPage = "10" });
            Assert.Empty(validator.MFSystematicOrderBookValidation(registrations, amcs));
            // The historic systematic book is called with no scheme master; the current-day call
            // below passes one.
            RestGenericResponse sips = MFDataFetcher.MFSystematicOrderBook(registrations, null);
            Assert.True(sips.ResponseStatus, string.Join("; ", sips.Messages));
            DataRow sip = ((DataTable)sips.ResponseObject).Rows.Cast<DataRow>().Single();
            // These values match the registration row MFOrders inserted: 1000 per instalment, 12
            // dues, 10 remaining.
            Assert.Equal(new object[] { "1700000001", 1000m, 12, 10 }, new[] { sip["sSIPRegNo"], sip["nInstallmentAmount"], sip["nTotalDues"], sip["nRemainingDues"] });

            // The detail is requested by registration number alone.
            dynamic detail = Query(new { SIPRegNo = "1700000001", PageNo = "1", NoOfRecordPerPage = "10" });
            Assert.Empty(validator.MFSystematicOrderBookDetailValidation(detail, amcs));
            RestGenericResponse instalments = MFDataFetcher.GetMFSystematicOrderBookDetail(detail);
            Assert.True(instalments.ResponseStatus, string.Join("; ", instalments.Messages));
            DataSet registration = (DataSet)instalments.ResponseObject;
            Assert.Equal(sip["nTransactionNo"], registration.Tables["SIPBaseOrders"].Rows.Cast<DataRow>().Single()["nTransactionNo"]);
            // Instalments 1 and 2 are listed; the second is the child row MFOrders inserted
            // yesterday.
            Assert.Equal(new[] { 1, 2 }, registration.Tables["SIPChildOrders"].Rows.Cast<DataRow>().Select(r => (int)r["nInstallmentId"]));
        }

        [Fact]
        public void ShowsTheGatewaysOrdersOfTheDayAndItsRegistrations()
        {
            string purchase = OrderId(MFDataFetcher.MFOrderEntry(OrderQuery(Purchase(S1, "1708"), Gateway.Url)));
            // The cancel's order number is not kept; OrderId is called only to assert that the
            // cancel succeeded.
            OrderId(MFDataFetcher.MFOrderCancel(OrderQuery(new { ClientRefNo = "1708", GatewayOrderNumber = purchase }, Gateway.Url)));
            string sip = OrderId(MFDataFetcher.MFSIPOrderEntry(OrderQuery(Sip("N", "5", "M", S1), Gateway.Url)));
            string stp = OrderId(MFDataFetcher.MFSTPOrderEntry(OrderQuery(Stp("1000", S1, S2), Gateway.Url)));
            // The host's scheme master, the columns the books join.
            DataTable master = Table("nSchemeCode:int sAMCName sSchemeName sSchemeType sOptionCode", new object[] { int.Parse(S1), "I17 Mutual Fund", "I17 Growth Equity Fund", "I17EQ", "GR" },
                new object[] { int.Parse(S2), "I17 Mutual Fund", "I17 Equity Growth Plus", "I17EQ", "GR" });

            // Without dates or OrderBookType, this asks for the gateway's orders of the current
            // day.
            dynamic today = BookQuery(new { ExchangeCode = "3", AMCCode = Amc, TransactionType = "A", OrderStatus = "0", PageNo = "1", NoOfRecordPerPage = "50" });
            Assert.Empty(new MFRestAPIValidation().MFGetOrderBookValidation(today, AmcMaster(), "CURRENT"));
            RestGenericResponse book = MFDataFetcher.GetCurrentDayMFOrderBook(today, master);
            Assert.True(book.ResponseStatus, string.Join("; ", book.Messages));
            JArray orders = JArray.FromObject(book.ResponseObject);
            // Orders are matched by GatewayOrdNo, since the book also holds orders placed by other
            // tests.
            JToken cancelled = orders.Single(o => (string)o["GatewayOrdNo"] == purchase), registered = orders.Single(o => (string)o["GatewayOrdNo"] == sip);
            // The cancelled purchase is listed with status 4 and its client reference 1708 as an
            // integer.
            Assert.Equal(new object[] { 4, "P", "I17 Growth Equity Fund", 5000m, 1708 }, new object[] { (int)cancelled["nOrderStatus"], (string)cancelled["sTransactionType"],
                (string)cancelled["sSchemeName"], (decimal)cancelled["nAppAmount"], (int)cancelled["nClientOrderNumber"] });
            // The SIP shows start day 5, frequency M, 12 periods and the mandate 123456 that also
            // appeared as tag 572 in its packet.
            Assert.Equal(new object[] { 1, "SIP", 5, "M", 12, "123456" }, new object[] { (int)registered["nOrderStatus"], (string)registered["sTransactionType"],
                (int)registered["nSIPStartDate"], (string)registered["sFrequecy"], (int)registered["nEnrollmentPeriod"], (string)registered["sMandateId"] });
            // PageNo 0 is refused by the fetcher itself with this message; no validator is called
            // on this request.
            Assert.Equal("Page No and No Of Record Per Page should be greater than 0",
                ((RestGenericResponse)MFDataFetcher.GetCurrentDayMFOrderBook(BookQuery(new { TransactionType = "A", OrderStatus = "0", PageNo = "0", NoOfRecordPerPage = "50" }), master)).Messages.Single());

            // OrderBookType C asks for the current registrations.
            dynamic systematic = BookQuery(new { ExchangeCode = "3", AMCCode = Amc, TransactionType = "A", OrderStatus = "0", OrderBookType = "C", PageNo = "1", NoOfRecordPerPage = "50" });
            Assert.Empty(new MFRestAPIValidation().MFSystematicOrderBookValidation(systematic, AmcMaster()));
            RestGenericResponse registrations = MFDataFetcher.MFSystematicOrderBook(systematic, master);
            Assert.True(registrations.ResponseStatus, string.Join("; ", registrations.Messages));
            JArray plans = JArray.FromObject(registrations.ResponseObject);
            JToken sipPlan = plans.Single(p => (string)p["nTransactionNo"] == sip), stpPlan = plans.Single(p => (string)p["nTransactionNo"] == stp);
            // TotalAmount is 12000, 1000 for each of the 12 instalments.
            Assert.Equal(new object[] { "SIP", "I17 Growth Equity Fund", 12000m, 12 }, new object[] { (string)sipPlan["sTransactionType"], (string)sipPlan["nToSchemeName"],
                (decimal)sipPlan["TotalAmount"], (int)sipPlan["TotalInstallment"] });
            // In this book nSIPStartDate is a date whose day is 5, not the bare day number the
            // order book returns.
            Assert.Equal(5, ((DateTime)sipPlan["nSIPStartDate"]).Day);
            // The STP is named from both schemes, and its TotalAmount of 6000 is 1000 times the 6
            // of tag 570 in its packet.
            Assert.Equal(new object[] { "STP", "I17 Growth Equity Fund", "I17 Equity Growth Plus", 6000m }, new object[] { (string)stpPlan["sTransactionType"], (string)stpPlan["sSchemeName"],
                (string)stpPlan["nToSchemeName"], (decimal)stpPlan["TotalAmount"] });
        }

        [Fact]
        public void ValuesTheUsersHoldingsByAMCSchemeTypeAndScheme()
        {
            // Seeds two holdings for the user: 100 units of S1 at cost 2000 and 40 units of S2 at
            // cost 400, 2400 in all.
            Sql(Mf, "DELETE FROM tbl_MFUnitHolding WHERE sUserId = @p0; INSERT INTO tbl_MFUnitHolding (sUserId, sGroupId, nExchangeCode, sAMCCode, nSchemeCode, sFolioNo," +
                " nBalanceUnits, nAvgPurchasePrice, nCostValue) VALUES (@p0, @p1, 3, @p2, @p3, '1700011', 100, 20, 2000), (@p0, @p1, 3, @p2, @p4, '1700011', 40, 10, 400)",
                User, Group, Amc, S1, S2);
            dynamic query = Query(new { AMCCode = Amc, SchemeType = "I17EQ" }, new { strAMCCode = Amc, strSchemeType = "I17EQ" });
            Assert.Empty(new MFRestAPIValidation().MFSchemeWiseUnitHoldingValidation(query, AmcMaster(), Table("sSchemeType", new object[] { "I17EQ" })));
            RestGenericResponse schemes = MFDataFetcher.GetSchemeWiseHolding(query);
            Assert.True(schemes.ResponseStatus, string.Join("; ", schemes.Messages));
            DataSet holdings = (DataSet)schemes.ResponseObject;
            // S2 is valued at 0 and S1 at 2512.34, so the portfolio is worth 2512.34.
            Assert.Equal(new object[] { "I17 Equity Growth Plus", 0m, "I17 Growth Equity Fund", 2512.34m },
                holdings.Tables["SchemeWiseHolding"].Rows.Cast<DataRow>().SelectMany(r => new[] { r["sSchemeName"], r["nMarketValue"] }));
            // The total row holds cost 2400, market value 2512.34 and gain 112.34, that is 2512.34
            // − 2400.
            Assert.Equal(new object[] { 2400m, 2512.34m, 112.34m }, holdings.Tables["SchemeWiseHoldingTotal"].Rows[0].ItemArray);

            // Query(null) carries only the user's context; the AMC grouping gives one row with the
            // same totals.
            DataRow amc = ((DataSet)MFDataFetcher.GetAMCUnitHolding(Query(null)).ResponseObject).Tables["AMCWiseUnitHolding"].Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { Amc, "I17 Mutual Fund", 2400m, 2512.34m, 112.34m }, amc.ItemArray);
            DataRow type = ((DataSet)MFDataFetcher.GetSchemeCatHolding(Query(null)).ResponseObject).Tables["SchemeCategoryWiseHolding"].Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "I17EQ", "I17 Equity", 2400m, 2512.34m, 112.34m }, type.ItemArray);
            RestGenericResponse portfolio = MFDataFetcher.GetPortfolioSummary(User, Group, 1);
            Assert.True(portfolio.ResponseStatus, string.Join("; ", portfolio.Messages));
            DataSet summary = (DataSet)portfolio.ResponseObject;
            // The overall summary starts with 2, a long matching the two holdings, followed by the
            // same cost, value and gain.
            Assert.Equal(new object[] { 2L, 2400m, 2512.34m, 112.34m }, summary.Tables["OverallSummary"].Rows[0].ItemArray);
            Assert.Equal(Amc, summary.Tables["AMCWiseSummary"].Rows[0]["sAMCCode"]);
            Assert.Equal("I17EQ", summary.Tables["SchemeTypeSummary"].Rows[0]["sSchemeType"]);
            // An unknown user id yields this message instead of a summary.
            Assert.Equal("User Id not exists", MFDataFetcher.GetPortfolioSummary("I17NOBODY", Group, 1).Messages.Single());
        }

        // The text a PDF shows (its streams' "(...) Tj"), once its form is flattened.
        static List<string> Shown(string path)
        {
            PdfReader reader = new PdfReader(path);
            // An empty field list shows that the form was flattened into page content.
            Assert.Empty(reader.AcroFields.Fields);
            List<string> shown = new List<string>();
            // Walks every indirect object from 1, since object 0 is never a real object; each
            // stream is decoded as ISO-8859-1 and the text of its Tj operators collected. Escaped
            // parentheses stay escaped, which is why the expected text below carries backslashes.
            for (int i = 1; i < reader.XrefSize; i++)
                if (reader.GetPdfObject(i) is PrStream stream)
                    shown.AddRange(System.Text.RegularExpressions.Regex.Matches(Encoding.GetEncoding("ISO-8859-1").GetString(PdfReader.GetStreamBytes(stream)), @"\(((?:[^()\\]|\\.)*)\)\s*Tj").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value));
            return shown;
        }

        [Fact]
        public void RegistersAMandateAndFillsItsFormThroughTheAPI()
        {
            // Gives the user a BSE UCC and a default bank account, both of which the mandate and
            // its form draw on.
            Sql(Wa, "UPDATE tbl_WAUserMaster SET sBSEUCC = 'I17UCC' WHERE sUserId = @p0;" +
                "REPLACE INTO tbl_WAUserBankDetails (sApplicantId, sAccountNo, sBankId, sAccountType, cDefaultBank) VALUES ('I17APP', '1234567890', 'HDFC', 'SB', 'Y')", User);
            // Clears the user's earlier mandates so the master lookups below find exactly one row.
            Sql(Mf, "DELETE FROM tbl_MFMandateDetails WHERE sClientID = @p0", User);
            MFRestAPIValidation validator = new MFRestAPIValidation();
            dynamic request = Query(Mandate("X", "Y", ""), new { strProductCode = "2" });
            Assert.Empty(validator.MFManadateValidation(request));
            // Drained before registration so the Receive below gets this mandate's packet.
            MessageQueue bse = BseQueue();
            RestGenericResponse registered = MFDataFetcher.MFMandateRegistration(request);
            Assert.True(registered.ResponseStatus, string.Join("; ", registered.Messages));
            // Takes the numeric reference from the success text; without a match the group value
            // is empty and the lookups below fail.
            string id = System.Text.RegularExpressions.Regex.Match((string)registered.ResponseObject, @"^Mandate Request Submitted Successfully,your Reference Number is: (\d+)$").Groups[1].Value;
            // Kept with the product of the request (2, the API's web product), and sent to BSE.
            Assert.Equal("APIWEB|PENDING|10000.00|I17UCC|" + DateTime.Today.AddYears(30).AddDays(-1).ToString("dd/MM/yyyy"), Part005SchemeTests.SqlScalar(Mf,
                "SELECT CONCAT_WS('|', sProductName, sStatus, nAmount, sBSEUCC, dtEndDate) FROM tbl_MFMandateDetails WHERE nId = @p0", id));
            byte[] packet = (byte[])bse.Receive(TimeSpan.FromSeconds(30)).Body;
            // The packet carries code 6160, the reference as a 32-bit integer, the UCC, mandate
            // type X, bank id, account number and the amount as a double.
            Assert.Equal(new object[] { (short)6160, int.Parse(id), "I17UCC", "X", "HDFC", "1234567890", 10000.0 }, new object[] { BitConverter.ToInt16(packet, 0),
                BitConverter.ToInt32(packet, 10), Text(packet, 14, 11), Text(packet, 29, 1), Text(packet, 30, 21), Text(packet, 57, 21), BitConverter.ToDouble(packet, 78) });

            // Status 0 matches every mandate and status 2 only registered ones, so before the
            // response only the first query finds it.
            dynamic all = Query(new { MandateStatus = "0", MandateType = "X" }), active = Query(new { MandateStatus = "2", MandateType = "X" });
            Assert.Empty(validator.MFMandateMasterValidation(all));
            Assert.Equal(id, ((DataSet)MFDataFetcher.GetMandateMaster(all).ResponseObject).Tables[0].Rows.Cast<DataRow>().Single()["nId"].ToString());
            Assert.Equal("No Records Found", ((RestGenericResponse)MFDataFetcher.GetMandateMaster(active)).Messages.Single());
            // StarMF registers it (its answer as the gateway keeps it).
            string mandateId = "I17M" + id;
            // Feeds in the registration response for the reference, which records the mandate id
            // and makes it show under status 2.
            Sql(Mf, "CALL stp_MFUpdateMandateResponse(@p0, '1', @p1, 'I17REF', 'MANDATE REGISTRATION DONE SUCCESSFULLY', 1, NULL, 'REGISTERED BY MEMBER')", id, mandateId);
            Assert.Equal(mandateId, ((DataSet)MFDataFetcher.GetMandateMaster(active).ResponseObject).Tables[0].Rows.Cast<DataRow>().Single()["sMandateId"]);

            string root = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            Directory.CreateDirectory(Path.Combine(root, "MF", "MFGenerateNACHPDF"));
            // The PDF generator writes into these folders under the base directory, so they must
            // exist first.
            Directory.CreateDirectory(Path.Combine(root, "MF", "MandateReports"));
            Assert.Empty(validator.MFGetMandateReportPDFValidation(Query(null, new { strMandateId = mandateId })));
            // The result is a URL built from the given base, the relative folder and the file name
            // user_mandate-id.pdf.
            RestGenericResponse form = MFDataFetcher.GetMFAPIMandateReportPDF(User, Group, mandateId, root, "https://mf.example");
            Assert.True(form.ResponseStatus, string.Join("; ", form.Messages));
            Assert.Equal("https://mf.example/MF/MFGenerateNACHPDF/I17USER_" + mandateId + ".pdf", form.ResponseObject);
            List<string> shown = Shown(root + "/MF/MFGenerateNACHPDF/I17USER_" + mandateId + ".pdf");
            DateTime end = DateTime.Today.AddYears(30).AddDays(-1);
            // Includes the amount in words, today's day and month, and the year of the end date.
            foreach (string value in new[] { "HDFC", "1234567890", "HDFC0001234", "400240002", mandateId, "I17UCC", "Ten Thousand Rupees Only", "10000.00", "9876501717",
                "i17@example.com", "Iseventeen Client", DateTime.Today.ToString("dd"), DateTime.Today.ToString("MM"), end.ToString("yyyy"), "Debit mandate form \\(NACH\\)" })
                Assert.Contains(value, shown);

            DataTable details = MFManager.GetMFAPIMandateReport(Wa, User, Group, mandateId).ResponseDataset.Tables[0];
            // Regenerates the form from the report rows into MandateReports and returns its URL in
            // ResponseString.
            RestGenericResponse status = MFDataFetcher.GetMandateStatus(User, Group, root, "https://mf.example", details);
            Assert.Equal("https://mf.example/MF/MandateReports/I17USER_" + mandateId + ".pdf", status.ResponseString);
            Assert.Contains("Ten Thousand Rupees Only", Shown(root + "/MF/MandateReports/I17USER_" + mandateId + ".pdf"));
            // Registered mandates are polled when StarMF's gateways start: none of these is left for them.
            Sql(Mf, "DELETE FROM tbl_MFMandateDetails WHERE sClientID = @p0", User);
        }
    }
}
