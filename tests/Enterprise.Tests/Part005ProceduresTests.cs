/*
 * Exercises the database procedures behind MF orders, fund allocation, folio checks and scheme
 * look-ups, each through the business-layer method that calls it. The static constructor runs once
 * for the class. It deletes what earlier runs left under the AMC and client, then seeds two users,
 * the AMC's three schemes with their switch flags, and four folios that the tests share. Order
 * inserts a transaction row and makes it its own base when no base is given; most tests build
 * their orders through it. Answered records an exchange response for a fresh order, for the
 * polling and response tests to read.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using LORVETRO.UserBL;
using RMSComp;
using Xunit;
using static Enterprise.Tests.Part005SchemeTests;

namespace Enterprise.Tests
{
    // The look-ups a host makes (db/mf_transactions.sql, db/pg_products.sql), through the methods that call
    // them; test rows have codes starting P22 (numbers 922...).
    public class Part005ProceduresTests
    {
        /// <summary>
        /// The P22 prefix marks the rows these tests create, so the static constructor can clear
        /// them by AMC and client.
        /// </summary>
        const string Amc = "P22AMC", Client = "P22C1", Other = "P22C2", Group = "P22G";
        static readonly string Mf = GenericConfigManager.MF_CONN_STRING, Pg = GenericConfigManager.PG_CONN_STRING, Om = new UserInfo().OMConString;
        /// <summary>
        /// Assigned only in the static constructor: both funds are open to switches, while the
        /// third scheme (flag 0) isn't kept in a field.
        /// </summary>
        static readonly int Fund1, Fund2;

        // An ODIN client and another; three schemes of an AMC (the third closed to switches); the
        // client's folios: online, offline, online but inactive, and another client's.
        static Part005ProceduresTests()
        {
            // Client is an ODIN user with a manager IP and Other is not; the ODIN tests read these
            // two rows.
            Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "INSERT IGNORE INTO tbl_WAUserMaster (sUserId, sGroupId, bOdinUser, sManagerIP) VALUES (@p0, @p2, TRUE, '127.0.0.22'), (@p1, @p2, FALSE, '')",
                Client, Other, Group);
            // The AMC's scheme codes are copied into a temporary table first, so transactions and
            // transaction-type rows can be deleted before the schemes themselves. The folios then
            // give Client an active online, an offline and an inactive online folio, and Other one
            // active online folio.
            Sql(Mf, "CREATE TEMPORARY TABLE t SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE sAMCCode = @p0;" +
                "DELETE FROM tbl_MFTransaction WHERE nSchemeCode IN (SELECT nSchemeCode FROM t); DELETE FROM tbl_MFTriggerOrders WHERE sClientId = @p1;" +
                "DELETE FROM tbl_MFSchemeTransactionType WHERE nSchemeCode IN (SELECT nSchemeCode FROM t); DELETE FROM tbl_MFSchemeMaster WHERE sAMCCode = @p0;" +
                "DELETE FROM tbl_MFFolio WHERE sAMCCode = @p0; INSERT IGNORE INTO tbl_MFAMCMaster (sAMCCode, sAMCName, sRTACode) VALUES (@p0, 'P22 Mutual Fund', 'CAMS');" +
                "INSERT INTO tbl_MFFolio (sAMCCode, sFolioNo, sUserId, sGroupId, sFolioType, nStatus) VALUES (@p0, 'P22F1', @p1, @p3, 'ONLINE', 1)," +
                " (@p0, 'P22F2', @p1, @p3, 'OFFLINE', 1), (@p0, 'P22F3', @p1, @p3, 'ONLINE', 0), (@p0, 'P22F4', @p2, @p3, 'ONLINE', 1)", Amc, Client, Other, Group);
            Fund1 = Scheme("P22S1", "P22 Fund One", 1);
            Fund2 = Scheme("P22S2", "P22 Fund Two", 1);
            // Its code isn't kept; it exists so the switch list has a scheme closed to switches to
            // leave out.
            Scheme("P22S3", "P22 Fund Three", 0);
        }

        static int Scheme(string code, string name, int switchFlag)
        {
            // Inserts the scheme and its Switch flag row, then returns LAST_INSERT_ID as the new
            // scheme code.
            return Convert.ToInt32(SqlScalar(Mf, "INSERT INTO tbl_MFSchemeMaster (sAMCSchemeCode, sSchemeName, sAMCCode) VALUES (@p0, @p1, @p2);" +
                "INSERT INTO tbl_MFSchemeTransactionType VALUES (LAST_INSERT_ID(), 'Switch', @p3); SELECT LAST_INSERT_ID()", code, name, Amc, switchFlag));
        }

        // An order of the client's on BSE, its own base unless one is given, with its in-leg when one is given.
        static int Order(string type, int scheme, double amount = 1000, int? baseNo = null, int installment = 1, int? inNo = null)
        {
            // Every order is written with exchange code 3. Afterwards, an order without a base
            // number is given its own transaction number as base, so a registration is its own
            // base and later instalments point back to it. Null optional arguments become
            // DBNull.Value through the boxed ?? check.
            return Convert.ToInt32(SqlScalar(Mf, "INSERT INTO tbl_MFTransaction (nBaseTransactionNo, nInTransactionNo, nInstallmentId, nExchangeCode, nSchemeCode," +
                " nUserUniqueId, sTransactionType, nAppAmount, dtTransactionDateTime) VALUES (@p0, @p1, @p2, 3, @p3, fn_MFUserUniqueId(@p4, @p5), @p6, @p7, NOW());" +
                "UPDATE tbl_MFTransaction SET nBaseTransactionNo = IFNULL(nBaseTransactionNo, nTransactionNo) WHERE nTransactionNo = LAST_INSERT_ID(); SELECT LAST_INSERT_ID()",
                (object)baseNo ?? DBNull.Value, (object)inNo ?? DBNull.Value, installment, scheme, Client, Group, type, amount));
        }

        /// <summary>
        /// Every value of one column as a string, in row order, for comparison with an expected
        /// array.
        /// </summary>
        static string[] Column(DataTable table, string column) { return table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToArray(); }

        // An order that StarMF took, answering its request polled as the order's number and Sent.
        const string Sent = "_220101093000";

        static int Answered()
        {
            int order = Order("P", Fund1);
            // The request key is the order number followed by Sent; the polling test looks up
            // exactly this string.
            Sql(Mf, "CALL stp_MFUpdateExchangeResponse(@p0, '1', 'P22EX1', 'P22U1', '', 'P22 taken', 1, @p1, '', 'P', '', '')", order, order + Sent);
            return order;
        }

        // The MF funds (1000) short of the order (3000): the rest comes from the product the client allows (7).
        [Fact]
        public void TakesAnODINClientsShortfallFromItsOtherProduct()
        {
            // Clears the client's allocation requests, then credits product 8 (the MF funds) with
            // 100000 and product 7 with 500000, which the expected balances show are 1000 and
            // 5000. An order of 3000 takes all 1000 from product 8 and the 2000 shortfall from
            // product 7, leaving 0 and 3000.
            Sql(Om, "DELETE FROM tbl_PGFundAllocationRequest WHERE sClientId = @p0; CALL stp_PGInsertFundAllocationRequest(8, @p0, 100000, 'P22OPEN', 'MF', '', @p1);" +
                "CALL stp_PGInsertFundAllocationRequest(7, @p0, 500000, 'P22OPEN', 'MF', '', @p1)", Client, Group);
            // Registers product 7 and allows it for the client, so the transfer has a permitted
            // product to draw the shortfall from.
            Sql(Pg, "INSERT IGNORE INTO tbl_PGProductMaster VALUES (7, 'Equity'); INSERT IGNORE INTO tbl_FundAllocConfigAllowedProducts VALUES (@p0, 7)", Client);
            TransactionDetails order = new TransactionDetails { AMCCode = Amc, SchemeCode = Fund1.ToString(), Amount = 3000 };
            Assert.True(MFManager.PGRMSFundTransfer("P22REF", order, new User(Client, Group), "7", false).ResponseStatus);
            clsFundAllocation funds = new clsFundAllocation();
            Assert.Equal(new[] { 0.0, 3000 }, new[] { 8, 7 }.Select(p => funds.ProductBalance(Om, Client, p, Group, Pg, "")));
            // The allocation request is described with the product name and the scheme's name.
            Assert.Equal("MF - P22 Fund One", SqlScalar(Om, "SELECT MAX(sDescription) FROM tbl_PGFundAllocationRequest WHERE sTxnRefNo = 'P22REF'"));
        }

        // Product 9 (2500) keeps 500 back: with the MF funds (1000) it can't cover 3400.
        [Fact]
        public void RefusesAShortfallThatOnlyTheReserveWouldCover()
        {
            const string client = "P22C3";
            Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "INSERT IGNORE INTO tbl_WAUserMaster (sUserId, sGroupId, bOdinUser, sManagerIP) VALUES (@p0, @p1, TRUE, '127.0.0.22')", client, Group);
            // Product 8 gets 1000 and product 9 gets 2500, in the same hundredths as above.
            Sql(Om, "DELETE FROM tbl_PGFundAllocationRequest WHERE sClientId = @p0; CALL stp_PGInsertFundAllocationRequest(8, @p0, 100000, 'P22OPEN', 'MF', '', @p1);" +
                "CALL stp_PGInsertFundAllocationRequest(9, @p0, 250000, 'P22OPEN', 'MF', '', @p1)", client, Group);
            Sql(Pg, "INSERT IGNORE INTO tbl_PGProductMaster VALUES (9, 'Currency'); INSERT IGNORE INTO tbl_FundAllocConfigAllowedProducts VALUES (@p0, 9)", client);
            // With a 500 absolute reserve and no percentage, only 2000 of product 9 can be drawn.
            // 1000 plus 2000 falls 400 short of 3400, while the full 2500 would have covered it.
            Part005MastersTests.SetSetting("RESERVE_BLOCK_FROM_ALLOCATION_FUND_SETTINGS_ABSOLUTE", "500");
            Part005MastersTests.SetSetting("RESERVE_BLOCK_FROM_ALLOCATION_FUND_SETTINGS_PERCENTAGE", "");
            TransactionDetails order = new TransactionDetails { AMCCode = Amc, SchemeCode = Fund1.ToString(), Amount = 3400 };
            // The refusal comes back as one message, the text of MF123.
            Assert.Equal(MsgManager.GetMsgCodeValue("MF123"), MFManager.PGRMSFundTransfer("P22RES", order, new User(client, Group), "7", false).Messages.Single());
        }

        [Fact]
        public void ListsAProfileTemplatesColumnsInTheirOrder()
        {
            // The rows are inserted out of order (column 5 with 2 before column 3 with 1). The
            // expected 3 then 5 shows the list is sorted by that last value, not by insertion.
            Sql(Mf, "DELETE FROM tbl_MFUserProfileTemplateColumn WHERE nTemplateId = 92201; INSERT INTO tbl_MFUserProfileTemplateColumn VALUES (92201, 5, 2), (92201, 3, 1)");
            Assert.Equal(new[] { "3", "5" }, Column(new MFManager().GetProfileTemplateColumns(92201, Mf).ResponseDataset.Tables[0], "ColumnId"));
        }

        [Fact]
        public void PollsAnOrderUntilStarMFAnswersItsRequest()
        {
            int order = Order("P", Fund1);
            // Before any response is recorded the key isn't found. Afterwards only the exact key
            // matches; the same order with another suffix still gives false.
            Assert.False(MFManager.CheckTransactionPoolingStatus(order + Sent));
            order = Answered();
            Assert.True(MFManager.CheckTransactionPoolingStatus(order + Sent));
            Assert.False(MFManager.CheckTransactionPoolingStatus(order + "_220101093100"));
        }

        [Fact]
        public void GivesStarMFsAnswerOnAnOrder()
        {
            DataRow answer = MFManager.GetTransactionExchResponse(Answered().ToString()).ResponseDataset.Tables[0].Rows[0];
            // Reads back the exchange order number and remarks that Answered passed in, with the
            // order status stored for the order.
            Assert.Equal(new object[] { 2, "P22EX1", "P22 taken" }, new[] { answer["nOrderStatus"], answer["sExchOrderNo"], answer["sExchRemarks"] });
        }

        [Fact]
        public void GivesAnOrdersAmountBeforeItsModify()
        {
            // A fresh order has no modify, so its previous amount is the amount it was created
            // with, 2500.
            Assert.Equal(2500, MFManager.GetTransactionPrevAmount(Order("P", Fund1, 2500).ToString()));
        }

        [Fact]
        public void ChecksAnODINUser()
        {
            Assert.Equal(new[] { "127.0.0.22" }, Column(MFManager.CheckODINUser(Client, Group, Mf).ResponseDataset.Tables[0], "sManagerIP"));
            // Other isn't an ODIN user, so the lookup returns no rows for it.
            Assert.Empty(MFManager.CheckODINUser(Other, Group, Mf).ResponseDataset.Tables[0].Rows);
        }

        [Fact]
        public void TellsWhetherAUserLogsInThroughODIN()
        {
            // "1" for the ODIN client, "0" for the other one.
            Assert.Equal(new[] { "1", "0" }, new[] { Client, Other }.Select(u => MFManager.GetLoginThruOdin(u, Group, Mf)));
        }

        // An index trigger: a purchase of 4000 when index 26000 of segment 3 reaches 17500.
        [Fact]
        public void LoadsATriggerOrder()
        {
            // The procedure adds the trigger and returns its new id, which is loaded back through
            // the TransactionDetails constructor with type T and INDEX.
            object id = SqlScalar(Mf, "CALL stp_MFAddTriggerOrders(@p0, @p1, @p2, 'P', 1, 'P', 'P22F1', 'A', 'INDEX', 17500, '', 4000, 0, 26000, 3, 'P22', '', 'ADD', '', 1)",
                Group, Client, Fund1);
            TransactionDetails trigger = new TransactionDetails(id.ToString(), "", Mf, "T", "INDEX");
            Assert.True(trigger.IsDetailsRetrieved);
            // Each value from the call comes back in a property: amount 4000, trigger value 17500
            // as NAVIndex, segment 3 as ExchCode, index 26000 as IndexToken.
            Assert.Equal(new object[] { Client, Group, Amc, Fund1.ToString(), "P", 4000.0, 1, "P22F1", 17500.0, 3, 26000, 1 }, new object[] { trigger.UserId,
                trigger.GroupId, trigger.AMCCode, trigger.SchemeCode, trigger.TransactionType, trigger.Amount, trigger.OrderStatus, trigger.FolioNo,
                trigger.NAVIndex, trigger.ExchCode, trigger.IndexToken, trigger.AutoFundAllocation });
        }

        [Fact]
        public void ListsTheClientsActiveOnlineFolios()
        {
            // P22F1 is Client's only folio that is both online and active.
            Assert.Equal(new[] { "P22F1" }, Column(AMC.GetOnlineFolioList(Client, Group, Amc, Mf).ResponseDataset.Tables[0], "sClientAccountNo"));
        }

        // The client's active folio; its inactive one; another client's; none.
        [Fact]
        public void ValidatesAFolioOfAnRTAFeed()
        {
            // Return codes: 1 for the client's active folio, -4 for its inactive one, -3 for
            // another client's, -1 for one that doesn't exist.
            Assert.Equal(new[] { 1, -4, -3, -1 }, new[] { "P22F1", "P22F3", "P22F4", "P22NONE" }.Select(f => FolioDetails.ValidateFolioDetails(Client, Group, Amc, f, Mf)));
        }

        [Fact]
        public void ListsTheAMCsOtherSchemesOpenToTheTransactionType()
        {
            // Fund1 is passed as the scheme to leave out, and the third scheme's switch flag is 0,
            // so only Fund2 remains.
            GenericResponse list = MFCommonMethods.GetAMCWiseSchemeList(Amc, "", Fund1.ToString(), "Switch", Mf);
            Assert.Equal(new[] { Fund2.ToString() }, Column(list.ResponseDataset.Tables[0], "nSchemeCode"));
        }

        [Fact]
        public void FindsTheInLegsOfASwitchAndAnSTP()
        {
            // The in-legs are made first, so their numbers can be stored on the out-legs as
            // nInTransactionNo, which the look-ups return.
            int switchIn = Order("SI", Fund2), stpIn = Order("TI", Fund2);
            Assert.Equal(switchIn.ToString(), MFCommonMethods.GetSwitchInDetails(Order("SO", Fund1, inNo: switchIn).ToString(), "SO", Mf));
            Assert.Equal(stpIn.ToString(), MFCommonMethods.GetSTPInDetails(Order("TO", Fund1, inNo: stpIn).ToString(), "TO", Mf));
        }

        [Fact]
        public void GivesAnOrdersSubTransactionType()
        {
            // A TI in-leg is reported with sub-type "S", an SI in-leg with "Normal".
            Assert.Equal(new[] { "S", "Normal" }, new[] { Order("TI", Fund2), Order("SI", Fund2) }.Select(n => MFCommonMethods.GetTransactionSubTransType(n.ToString(), Mf)));
        }

        [Fact]
        public void NumbersTransactionReferencesInTurn()
        {
            long first = long.Parse(MFCommonMethods.GetNextTransactionRefNo(Mf));
            // Consecutive calls return consecutive numbers.
            Assert.Equal(first + 1, long.Parse(MFCommonMethods.GetNextTransactionRefNo(Mf)));
            // Callers on several threads at once each get a number of their own.
            Task<string[]>[] callers = Enumerable.Range(0, 4).Select(t => Task.Run(() => Enumerable.Range(0, 50).Select(i => MFCommonMethods.GetNextTransactionRefNo(Mf)).ToArray())).ToArray();
            // 4 tasks of 50 calls give 200 numbers, and all 200 must be distinct, so no two
            // concurrent callers got the same one.
            Assert.Equal(200, callers.SelectMany(t => t.Result).Distinct().Count());
        }

        // The registration is instalment 1; the second instalment's in-leg stands before its out-leg.
        [Fact]
        public void GivesAnSTPInstalmentsOutLegForItsInLegsExport()
        {
            int registration = Order("TO", Fund1);
            Order("TI", Fund2, baseNo: registration, installment: 2);
            int second = Order("TO", Fund1, baseNo: registration, installment: 2);
            // The instalment-2 out-leg is found from the registration number, type TO and
            // instalment 2, although its in-leg was inserted first.
            Assert.Equal(second.ToString(), TransactionDetails.GetExportSTPInDetails(registration.ToString(), "TO", "2", Mf));
        }
    }
}
