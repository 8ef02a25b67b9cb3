/*
 * Integration tests that drive the back office's MFManager calls against live databases and check
 * the tables, messages and counts they return. Each test seeds its own rows keyed with the I18
 * prefix, either directly through Sql or through helpers such as NewClient and the order tests'
 * Orders. The LIKE 'I18%' filters in CleanScreens then find and remove those rows again across the
 * main, web admin and OM connections. Rows, Column and Mine flatten result tables into strings so
 * that a whole result can be compared in one Assert.Equal, and AMCs and Mine drop rows that other
 * data puts into shared lists.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using LORVETRO.UserBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Xunit;
using Orders = Enterprise.Tests.Part005OrderTests;

namespace Enterprise.Tests
{
    // The back office's screens (db/mf_backoffice_screens.sql): scheme search, the history screen, the
    // order book and its reports, transfer-in, the import dispatcher, a client's funds and banks. The
    // client is web admin user I18C1 of group I18G; its AMC I18AM1.
    public partial class Part005BackOfficeTests
    {
        /// <summary>
        /// Every key seeded in this file starts with I18, and the deletes in CleanScreens rely on
        /// that prefix rather than on exact values.
        /// </summary>
        const string ClientId = "I18C1", ClientGroup = "I18G", ClientAmc = "I18AM1";
        /// <summary>
        /// Wa reaches the web admin database, which holds users and their bank accounts, and OMConn
        /// reaches the database where fund allocation requests are mirrored; both are read once,
        /// when the class is first used.
        /// </summary>
        static readonly string Wa = GenericConfigManager.WEBADMIN_CONN_STRING, OMConn = ConfigurationManager.AppSettings["OMConString"];

        static void CleanScreens()
        {
            // Child rows that find their holdings through nUnitId are deleted before
            // tbl_MFUnitHolding, because the subqueries need the holdings to still exist. The
            // scheme codes of I18 AMCs are captured once in a temporary table, and each of the
            // thirteen per-scheme tables then deletes against it. For example, "MFSchemeSIP"
            // becomes " DELETE FROM tbl_MFSchemeSIP WHERE nSchemeCode IN (SELECT nSchemeCode FROM
            // t_I18Schemes);".
            Sql(Conn, "DELETE FROM tbl_MFUnitHoldingChange WHERE nUnitId IN (SELECT nUnitId FROM tbl_MFUnitHolding WHERE sUserId LIKE 'I18%');"
                + " DELETE FROM tbl_MFNominee WHERE nUnitId IN (SELECT nUnitId FROM tbl_MFUnitHolding WHERE sUserId LIKE 'I18%');"
                + " DELETE FROM tbl_MFUnitHolding WHERE sUserId LIKE 'I18%'; DELETE FROM tbl_MFFolio WHERE sUserId LIKE 'I18%';"
                + " DELETE FROM tbl_MFFolioBankChange WHERE sUserId LIKE 'I18%'; DELETE FROM tbl_MFEUINClientMapping WHERE sClientId LIKE 'I18%';"
                + " CREATE OR REPLACE TEMPORARY TABLE t_I18Schemes SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE sAMCCode LIKE 'I18%';"
                + string.Concat(new[] { "MFTransaction", "MFTransferIn", "MFSchemeTransactionType", "MFSchemeFundDetails", "MFSchemeInvestmentDetails", "MFSchemePurchase",
                    "MFSchemeRedeem", "MFSchemeOthers", "MFSchemeSIP", "MFSchemeSWP", "MFSchemeSTP", "MFSchemeFrequency", "MFSchemeSwitch" }
                    .Select(t => " DELETE FROM tbl_" + t + " WHERE nSchemeCode IN (SELECT nSchemeCode FROM t_I18Schemes);"))
                + " DELETE FROM tbl_MFSchemeStatusMapping WHERE sISIN LIKE 'I18%'; DELETE FROM tbl_MFAMCGroupMapping WHERE sGroupId LIKE 'I18%';"
                + " DELETE FROM tbl_MFPlanMaster WHERE sPlanCode LIKE 'I18%'; DELETE FROM tbl_MFPlanExchangeMapping WHERE sPlanCode LIKE 'I18%';"
                + " DELETE FROM tbl_MFErrorCodeMaster WHERE sErrorCode LIKE 'I18%'");
            // The client's bank rows are matched by applicant id and its user row by user id, both
            // within the web admin database.
            Sql(Wa, "DELETE FROM tbl_WAUserBankDetails WHERE sApplicantId LIKE 'I18%'; DELETE FROM tbl_WAUserMaster WHERE sUserId LIKE 'I18%'");
            // Fund allocation requests written for the client to the OM database are cleared
            // through their client id.
            Sql(OMConn, "DELETE FROM tbl_PGFundAllocationRequest WHERE sClientId LIKE 'I18%'");
        }

        /// <summary>
        /// Each row becomes the chosen columns' values joined by ":" in the given order, and the
        /// row order of the table is kept. Convert.ToString turns DBNull into an empty string, so a
        /// row holding unit 7 with no value and no status reads "7::". Decimals keep their stored
        /// scale, which is why 100 units read "100.0000".
        /// </summary>
        static string[] Rows(DataTable table, params string[] columns)
        {
            return table.Rows.Cast<DataRow>().Select(r => string.Join(":", columns.Select(c => Convert.ToString(r[c])))).ToArray();
        }

        // The client (web admin unique id comes back) with an MF bank account and another product's, and
        // two schemes of its AMC held in folio I18F1 (units of the first scheme first).
        static string NewClient(out string[] schemes)
        {
            // The applicant I18A1 gets two accounts: I18ACC1 for product '8', marked as the
            // default, and I18ACC2 for product '2'. The bank tests later filter on exactly these
            // values.
            Sql(Wa, "INSERT INTO tbl_WAUserMaster (sUserId, sGroupId, sApplicantId, sPANNo) VALUES (@p0, @p1, 'I18A1', 'AAAPI1818A');"
                + " INSERT INTO tbl_WAUserBankDetails (sApplicantId, sAccountNo, sBankId, sProduct, cDefaultBank) VALUES ('I18A1', 'I18ACC1', 'I18BK1', '8', 'Y'),"
                + " ('I18A1', 'I18ACC2', 'I18BK2', '2', 'N')", ClientId, ClientGroup);
            // Scheme codes are not given here, so the database assigns them. The holdings are then
            // built from the schemes just inserted, with 100 units each in folio I18F1 on exchange
            // code 1.
            Sql(Conn, "INSERT INTO tbl_MFAMCMaster (sAMCCode, sAMCName, sRTACode) VALUES (@p0, 'Ieighteen Mutual Fund', 'CAMS');"
                + " INSERT INTO tbl_MFSchemeMaster (sAMCSchemeCode, sSchemeName, sAMCCode) VALUES ('I18S1', 'Ieighteen Equity Fund', @p0), ('I18S2', 'Ieighteen Debt Fund', @p0);"
                + " INSERT INTO tbl_MFFolio (sAMCCode, sFolioNo, sUserId, sGroupId) VALUES (@p0, 'I18F1', @p1, @p2);"
                + " INSERT INTO tbl_MFUnitHolding (sUserId, sGroupId, nExchangeCode, sAMCCode, nSchemeCode, sFolioNo, nBalanceUnits)"
                + " SELECT @p1, @p2, 1, @p0, nSchemeCode, 'I18F1', 100 FROM tbl_MFSchemeMaster WHERE sAMCCode = @p0 ORDER BY nSchemeCode", ClientAmc, ClientId, ClientGroup);
            // The codes come back in ascending order, which is the same order the holdings were
            // inserted in; the tests take schemes[0] as the equity fund and schemes[1] as the debt
            // fund.
            schemes = Column(Query(Conn, "SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE sAMCCode = 'I18AM1' ORDER BY nSchemeCode"), "nSchemeCode");
            // The client's unique id is read back from the web admin database, since the
            // transfer-in calls take this id rather than the user id.
            return Convert.ToString(Sql(Wa, "SELECT nUserUniqueId FROM tbl_WAUserMaster WHERE sUserId = @p0", ClientId));
        }

        static DataTable Query(string conn, string text)
        {
            // The using block disposes the connection. DataTable.Load has already read the whole
            // reader by then, so the returned table stays usable afterwards.
            using (DbConnection connection = DatabaseFactory.CreateDatabase(conn, true).CreateConnection())
            {
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = text;
                DataTable table = new DataTable();
                table.Load(command.ExecuteReader());
                return table;
            }
        }

        static DataTable Search(string text, int index, int size)
        {
            // The AMC is fixed to the client's, and only the name text, the index and the page
            // size vary. Results are sorted by name, so with a page size of 1, index 1 yields the
            // second name, the equity fund.
            return MFManager.SearchSchemes(index, size, 1, ClientAmc, "", "", "", 0, 0, "", text, 1, "", Conn, "", "", "", 0, 0, 0);
        }

        static int RecordCount()
        {
            // No search text is passed, yet the test gets 2 after an empty search and 1 after
            // searching "equity", so the count follows the search made just before it.
            return MFManager.GetRecordCount(1, ClientAmc, "", "", 0, 0, "", "", "", 1, "", Conn, "", "", "", 0, 0, 0);
        }

        /// <summary>
        /// Only I18 AMC codes are kept, so AMCs belonging to other data in the shared master cannot
        /// change the compared arrays.
        /// </summary>
        static string[] AMCs(GenericResponse list) { return Column(list.ResponseDataset.Tables[0], "sAMCCode").Where(c => c.StartsWith("I18")).ToArray(); }

        [Fact]
        public void SearchesSchemesByAMCAndNameAndDropsAnInactivatedOne()
        {
            // I18AM2 is inactive and starts now; I18AM3's activation ended two days ago.
            Sql(Conn, "INSERT INTO tbl_MFAMCMaster (sAMCCode, sAMCName, sRTACode, nDeleteFlag, dtActivationStartDate, dtActivationEndDate) VALUES"
                + " ('I18AM1', 'Ieighteen Mutual Fund', 'CAMS', 1, NULL, NULL), ('I18AM2', 'Ieighteen New Fund', 'CAMS', 0, NOW() - INTERVAL 1 MINUTE, NULL),"
                + " ('I18AM3', 'Ieighteen Old Fund', 'CAMS', 1, NULL, NOW() - INTERVAL 2 DAY); INSERT INTO tbl_MFAMCGroupMapping VALUES ('I18X', 'I18AM1')");
            // NewScheme comes from the order tests and returns the database code of the scheme it
            // creates.
            string equity = Orders.NewScheme(ClientAmc, "I18S1", "Ieighteen Equity Fund"), debt = Orders.NewScheme(ClientAmc, "I18S2", "Ieighteen Debt Fund");

            // I18AM3 still appears here although its activation has ended, while I18AM2, whose
            // delete flag is 0, does not.
            Assert.Equal(new[] { "I18AM1", "I18AM3" }, AMCs(MFManager.GetActiveAMCList(Conn, "")));
            Assert.Equal(new[] { "I18AM1" }, AMCs(MFManager.GetActiveAMCList(Conn, "I18X")));
            // The transaction-allowed list leaves out I18AM3, whose activation end date has
            // passed, as well as I18AM2.
            Assert.Equal(new[] { "I18AM1" }, AMCs(MFManager.GetTransactionAllowedAMCList(Conn, "")));
            Assert.Equal(new[] { "I18AM1" }, AMCs(MFManager.GetMastersList(Conn, "I18X", 1)));

            // Names sort alphabetically, so "Debt" comes before "Equity".
            Assert.Equal(new[] { "Ieighteen Debt Fund", "Ieighteen Equity Fund" }, Column(Search("", 0, 10), "sSchemeName"));
            Assert.Equal(new[] { "Ieighteen Equity Fund" }, Column(Search("", 1, 1), "sSchemeName"));
            Assert.Equal(2, RecordCount());
            Assert.Equal(new[] { "Ieighteen Equity Fund" }, Column(Search("equity", 0, 10), "sSchemeName"));
            Assert.Equal(1, RecordCount());
            Assert.Equal(new[] { equity }, Column(MFManager.GetSchemeList(ClientAmc, "Equity", ClientGroup, Conn).ResponseDataset.Tables[0], "nSchemeCode"));
            Assert.Equal("Ieighteen Debt Fund", MFManager.GetSchemeDetails(1, debt, "P", Conn, "").ResponseDataset.Tables[0].Rows[0]["sSchemeName"]);
            Assert.Equal(debt, Convert.ToString(MFManager.GetSchemeDetails(1, "0", ClientAmc, "I18S2", "GR", "P", Conn, "").ResponseDataset.Tables[0].Rows[0]["nSchemeCode"]));

            // Each scheme's ISIN becomes I18IN followed by its AMC scheme code, giving I18INI18S1
            // and I18INI18S2. The debt fund gets two status mapping calls with different last
            // arguments, and the NSE and BSE reports below each read their own.
            Sql(Conn, "UPDATE tbl_MFSchemeMaster SET sISIN = CONCAT('I18IN', sAMCSchemeCode) WHERE sAMCCode = 'I18AM1';"
                + " CALL stp_MFUpdateSchemeStatusMapping('I18INI18S1', '', 'Active', 2); CALL stp_MFUpdateSchemeStatusMapping('I18INI18S2', '', 'Inactive', 2);"
                + " CALL stp_MFUpdateSchemeStatusMapping('I18INI18S2', '', 'Active', 3)");
            // Filter 1 returns the schemes marked Active and filter 0 those marked Inactive.
            Assert.Equal(new[] { "Ieighteen Equity Fund:Active" }, Rows(MFManager.GetNSESchemeStatusReport(ClientAmc, 1, Conn).ResponseDataset.Tables[0], "sSchemeName", "sStatus"));
            Assert.Equal(new[] { "Ieighteen Debt Fund:Inactive" }, Rows(MFManager.GetNSESchemeStatusReport(ClientAmc, 0, Conn).ResponseDataset.Tables[0], "sSchemeName", "sStatus"));
            Assert.Equal(new[] { "Ieighteen Debt Fund:Active" }, Rows(MFManager.GetBSESchemeStatusReport(ClientAmc, 2, Conn).ResponseDataset.Tables[0], "sSchemeName", "sStatus"));

            // The start of day: the debt fund ended a minute ago, I18AM2 started.
            Sql(Conn, "UPDATE tbl_MFSchemeFundDetails SET dtEndDate = NOW() - INTERVAL 1 MINUTE WHERE nSchemeCode = @p0", debt);
            // The call returns two logs: the first table lists AMCs and the second lists schemes,
            // each with the status change that was applied.
            DataSet log = MFManager.UpdateAMCScheme(Conn, 5).ResponseDataset;
            Assert.Equal(new[] { "I18AM2:Activated" }, Rows(log.Tables[0], "sAMCCode", "sStatus").Where(r => r.StartsWith("I18")));
            Assert.Equal(new[] { "Ieighteen Debt Fund:Inactivated" }, Rows(log.Tables[1], "sSchemeName", "sStatus").Where(r => r.StartsWith("Ieighteen")));
            // Once the debt fund is inactivated, the scheme search no longer returns it.
            Assert.Equal(new[] { "Ieighteen Equity Fund" }, Column(Search("", 0, 10), "sSchemeName"));
            // I18AM2, whose start time has passed, is now transaction-allowed; I18AM3 stays out.
            Assert.Equal(new[] { "I18AM1", "I18AM2" }, AMCs(MFManager.GetTransactionAllowedAMCList(Conn, "")));
        }

        [Fact]
        public void TheHistoryScreenKeepsWhatItSaves()
        {
            string[] schemes;
            NewClient(out schemes);
            string equity = schemes[0], debt = schemes[1];
            // Looking holdings up by the client returns both of its folio's holdings, sorted by
            // scheme name.
            DataTable holdings = MFManager.GetUnitHolding(ClientId, ClientGroup, "", 0, "", "", "", "", Conn, false, "", "", 0).ResponseDataset.Tables[0];
            Assert.Equal(new[] { "Ieighteen Debt Fund:100.0000", "Ieighteen Equity Fund:100.0000" }, Rows(holdings, "sSchemeName", "nBalanceUnits"));
            // With an empty client and the flag set to true, the lookup runs across clients,
            // narrowed by scheme text and by group.
            Assert.Equal(new[] { "Ieighteen Equity Fund" }, Column(MFManager.GetUnitHolding("", "", "", 0, "", "", "Equity", ClientGroup, Conn, true, "", "", 0).ResponseDataset.Tables[0], "sSchemeName"));
            Assert.Empty(MFManager.GetUnitHolding("", "", "", 0, "", "", "", "I18H", Conn, true, "", "", 0).ResponseDataset.Tables[0].Rows.Cast<DataRow>());
            // DataTable.Select filters the holdings by scheme code to pick out the unit id of each
            // holding.
            int first = Convert.ToInt32(holdings.Select("nSchemeCode = " + equity)[0]["nUnitId"]), second = Convert.ToInt32(holdings.Select("nSchemeCode = " + debt)[0]["nUnitId"]);
            Assert.Equal(new[] { second.ToString() }, Column(MFManager.GetUserUnitHoldingsDetails(ClientId, ClientGroup, debt, ClientAmc, "I18F1", Conn).ResponseDataset.Tables[0], "nUnitId"));

            // A change asked for the folio's second holding blocks that holding, not the first.
            Assert.True(MFManager.GetModifyDividend(second, Conn).ResponseStatus);
            // Saving the change returns MF3, and from then on the reads return MF2 for that
            // holding.
            Assert.Equal(Msg("MF3"), MFManager.InsertModifyDividend(second, "Y", 0, "I18ADMIN", Conn).Messages.Single());
            GenericResponse dividend = MFManager.GetModifyDividend(second, Conn);
            Assert.Equal(Msg("MF2"), dividend.Messages.Single());
            // Both of the folio's holdings are listed. The first has no saved change, so its value
            // and status come back as DBNull and read as empty.
            Assert.Equal(new[] { first + "::", second + ":Y:0" }, Rows(dividend.ResponseDataset.Tables[0], "nUnitId", "sValue", "nOrderStatus"));
            Assert.True(MFManager.GetModifyDividend(first, Conn).ResponseStatus);
            // A unit id of 0 matches no holding and returns MF4.
            Assert.Equal(Msg("MF4"), MFManager.InsertModifyDividend(0, "Y", 0, "I18ADMIN", Conn).Messages.Single());
            Assert.Equal(Msg("MF3"), MFManager.InsertModifyHolding(second, "AS", 0, "I18ADMIN", Conn).Messages.Single());
            Assert.Equal(Msg("MF2"), MFManager.GetModifyHolding(second, Conn).Messages.Single());
            // Saving the holding change again with a status argument of 1 lifts the block, as the
            // read after it shows.
            Assert.Equal(Msg("MF3"), MFManager.InsertModifyHolding(second, "AS", 1, "I18ADMIN", Conn).Messages.Single());
            Assert.True(MFManager.GetModifyHolding(second, Conn).ResponseStatus);

            Assert.True(MFManager.GetModifyFolioDetailsStatus(ClientId, ClientGroup, ClientAmc, Conn).ResponseStatus);
            Assert.Equal(Msg("MF5"), MFManager.InsertFolioDetailsStatus(ClientId, ClientGroup, "I18F1", ClientAmc, "I18ACC9", "SB", "Ieighteen Bank", "Fort", "Mumbai", "I18BK9", 0, "I18ADMIN", Conn).Messages.Single());
            Assert.Equal(Msg("MF2"), MFManager.GetModifyFolioDetailsStatus(ClientId, ClientGroup, ClientAmc, Conn).Messages.Single());
            // The folio I18F9 does not exist, so the save returns MF6 instead of MF5.
            Assert.Equal(Msg("MF6"), MFManager.InsertFolioDetailsStatus(ClientId, ClientGroup, "I18F9", ClientAmc, "I18ACC9", "SB", "", "", "", "", 0, "I18ADMIN", Conn).Messages.Single());
            Assert.Equal(new[] { "I18F1:I18ACC9:Ieighteen Bank" }, Rows(MFManager.GetUserAMCBankList(ClientId, ClientGroup, "", Conn, false).ResponseDataset.Tables[0], "sFolioNo", "sAccountNo", "sBankName"));

            Assert.Equal(Msg("MF5"), MFManager.InsertUpdateNomineeDetails(second, "Ieighteen", "Nominee", "", "01-Jan-2012", "Mumbai", "Ieighteen", "Guardian", "AAAPG1818A",
                "01-Jan-1980", "Mumbai", "Son", "01-Jan-2024", 0, "I18ADMIN", Conn).Messages.Single());
            // The nominee can still be read for change while unexported. Once tbl_MFNominee is
            // marked as exported, the read returns MF2 instead.
            Assert.True(MFManager.GetNomineeDetails(ClientId, ClientGroup, ClientAmc, debt, Conn).ResponseStatus);
            Sql(Conn, "UPDATE tbl_MFNominee SET sExported = 'Y' WHERE nUnitId = @p0", second);
            Assert.Equal(Msg("MF2"), MFManager.GetNomineeDetails(ClientId, ClientGroup, ClientAmc, debt, Conn).Messages.Single());
            Assert.Equal(new[] { "Ieighteen Debt Fund:Nominee:Guardian" }, Rows(MFManager.GetNomination(ClientId, ClientGroup, "", Conn, false).ResponseDataset.Tables[0], "sSchemeName", "sNomineeLName", "sGuardianLName"));

            Assert.Equal(new[] { "I18F1" }, Column(MFManager.GetFolioDetails(ClientId, ClientGroup, ClientAmc, "I18F1", Conn).ResponseDataset.Tables[0], "sFolioNo"));
            Assert.Equal(new[] { "I18F1" }, Column(MFManager.GetUserFolioDetails(ClientId, ClientGroup, ClientAmc, Conn).ResponseDataset.Tables[0], "sFolioNo"));
            // All three overloads are expected to put the same folio line into their fourth table,
            // index 3, with the holding's 100 units.
            foreach (GenericResponse amc in new[] { MFManager.GetUserAMCDetails(ClientId, ClientGroup, 1, equity, ClientAmc, "I18F1", Conn),
                MFManager.GetUserAMCDetails(ClientId, ClientGroup, 1, equity, ClientAmc, "I18F1", "P", "", "R", Conn),
                MFManager.GetUserAMCDetails(ClientId, ClientGroup, 1, equity, ClientAmc, "I18F1", "P", "", "R", "", Conn) })
                Assert.Equal(new[] { "I18F1:A:100.0000" }, Rows(amc.ResponseDataset.Tables[3], "sClientAccountNo", "nFreshOrAddln", "nUnits"));
            Assert.Equal(new[] { "I18F1:Ieighteen Debt Fund", "I18F1:Ieighteen Equity Fund" }, Rows(MFManager.GetRedeemTrigScheme(ClientId, ClientGroup, "", Conn, false).ResponseDataset.Tables[0], "sFolioNo", "sSchemeName"));

            // Dividends come with the RTA's transactions (DR reinvested, DP paid out).
            Sql(Conn, "INSERT INTO tbl_MFTransaction (nExchangeCode, nSchemeCode, nUserUniqueId, sTransactionType, sClientAccountNo, nAppAmount, nOrderStatus, dtTransactionDateTime)"
                + " SELECT 1, @p0, nUserUniqueId, 'DR', 'I18F1', 150, 2, NOW() - INTERVAL 1 DAY FROM webadmin.tbl_WAUserMaster WHERE sUserId = @p1 UNION ALL"
                + " SELECT 1, @p0, nUserUniqueId, 'DP', 'I18F1', 90, 2, NOW() FROM webadmin.tbl_WAUserMaster WHERE sUserId = @p1", debt, ClientId);
            // The history lists the newest transaction first, so DP, made now, comes before DR,
            // made yesterday.
            Assert.Equal(new[] { "DP:90.00", "DR:150.00" }, Rows(MFManager.GetDividendHistory(ClientId, ClientGroup, "", ClientAmc, "", "", "", false, Conn).ResponseDataset.Tables[0], "sTransactionType", "nAppAmount"));
            // The dd-MMM-yyyy text uses the current culture's month abbreviations. Passing
            // yesterday as both the start and the end of the range, together with the text "Debt",
            // leaves only the DR row.
            string yesterday = DateTime.Today.AddDays(-1).ToString("dd-MMM-yyyy");
            Assert.Equal(new[] { "DR" }, Column(MFManager.GetDividendHistory(ClientId, ClientGroup, "", ClientAmc, yesterday, yesterday, "Debt", false, Conn).ResponseDataset.Tables[0], "sTransactionType"));

            // A holding that an order names stays; the other goes, the folio with the last one.
            Assert.Equal(Msg("MF126"), MFManager.DeleteFolioDetails(ClientId, ClientGroup, ClientAmc, debt, "I18F1", Conn).Messages.Single());
            // The equity holding has no transactions naming it and is deleted with MF134; deleting
            // it a second time returns MF126.
            Assert.Equal(Msg("MF134"), MFManager.DeleteFolioDetails(ClientId, ClientGroup, ClientAmc, equity, "I18F1", Conn).Messages.Single());
            Assert.Equal(new[] { "Ieighteen Debt Fund" }, Column(MFManager.GetUnitHolding(ClientId, ClientGroup, "", 0, "", "", "", "", Conn, false, "", "", 0).ResponseDataset.Tables[0], "sSchemeName"));
            Assert.Equal(Msg("MF126"), MFManager.DeleteFolioDetails(ClientId, ClientGroup, ClientAmc, equity, "I18F1", Conn).Messages.Single());
        }

        static DataTable Book(int status, string transactionNo)
        {
            // The order book is fetched for the order tests' client. A status of 0 lists orders of
            // every status, and a transaction number narrows the list to that one order.
            return MFManager.GetOrderBook(Orders.Client, Orders.Group, 0, "", "", "", status, "", "", "", 0, "", Conn, false, transactionNo, "", 0, 0, "").ResponseDataset.Tables[0];
        }

        static string[] Mine(DataTable orders, params string[] numbers)
        {
            // Only the listed transaction numbers survive, taken from the text before the first
            // ":", so orders placed by other tests cannot change the compared arrays.
            return Rows(orders, "nTransactionNo", "nOrderStatus").Where(r => numbers.Contains(r.Split(':')[0])).ToArray();
        }

        [Fact]
        public void TheOrderBookAndReportsShowTheOrdersPlacedWithTheirStatuses()
        {
            Orders.SetFunds(10000);
            TransactionDetails order = Orders.Order("P", Orders.Fund1, 2000);
            string purchase = Orders.Placed(order).TransactionSeqNo;
            // A switch-out of 10 units from Fund1 into Fund2, with switch option "1".
            TransactionDetails switchOut = Orders.Order("SO", Orders.Fund1);
            switchOut.InSchemeCode = Orders.Fund2;
            switchOut.SwitchOption = "1";
            switchOut.Units = 10;
            TransactionDetails placedSwitch = Orders.Placed(switchOut);
            string switched = placedSwitch.TransactionSeqNo;

            // The book lists the newest order first, and both orders are still at status 1.
            Assert.Equal(new[] { switched + ":1", purchase + ":1" }, Mine(Book(0, ""), purchase, switched));
            Assert.Equal(new[] { "I14 Fund One:P:2000.00" }, Rows(Book(0, purchase), "sSchemeName", "sTransactionType", "nAppAmount"));
            // Placing the same details again with mode "2" modifies the existing order: the
            // transaction number stays the same and the amount becomes 3000.
            order.TransactionMode = "2";
            order.Amount = 3000;
            Orders.Placed(order);
            Assert.Equal(3000m, MFManager.GetModifedOrder(Conn, int.Parse(purchase)).ResponseDataset.Tables[0].Rows[0]["nAppAmount"]);
            Assert.Equal(3000m, MFManager.GetTransactionDetails(purchase, "P", Conn).ResponseDataset.Tables[0].Rows[0]["nAppAmount"]);
            Assert.Equal("Z", MFCommonMethods.GetTransactionMappedDivReinvest(purchase, "P", Conn));
            Assert.Equal("I14 Fund One", MFManager.GetProcessedOrderDetail(Conn, int.Parse(purchase)).ResponseDataset.Tables[0].Rows[0]["sSchemeName"]);
            Assert.Equal("I14 Fund Two", MFManager.GetSwitchTargetSchemeName(Conn, int.Parse(switched)).ResponseDataset.Tables[0].Rows[0]["sSchemeName"]);
            // The modified target scheme read returns two rows, and both name Fund Two.
            Assert.Equal(new[] { "I14 Fund Two", "I14 Fund Two" }, Column(MFManager.GetModifedTargetScheme(Conn, int.Parse(switched)).ResponseDataset.Tables[0], "sSchemeName"));

            // The purchase exported, the switch cancelled.
            Sql(Conn, "UPDATE tbl_MFTransaction SET nOrderStatus = 2 WHERE nTransactionNo = @p0", purchase);
            Assert.Equal(new[] { purchase + ":2" }, Mine(Book(2, ""), purchase, switched));
            // Manual export with status 1 lists only the switch, which has not been exported. The
            // second overload narrows by type "SO".
            Assert.Equal(new[] { switched + ":1" }, Mine(MFManager.GetManualExport(Orders.Client, Orders.Group, 1, "", "", "", 1, "", "", "", 0, "", Conn, false, "", "", 0, 0, "", 0, 0, 0).ResponseDataset.Tables[0], purchase, switched));
            Assert.Equal(new[] { switched + ":1" }, Mine(MFManager.GetManualExport(Orders.Client, Orders.Group, 1, "SO", "", "", 0, "", "", "", 0, "", Conn, false, "", "", 0, 0, "", 0, 0, 0, "A", true).ResponseDataset.Tables[0], purchase, switched));
            Assert.Equal(new[] { switched + ":1", purchase + ":2" }, Mine(MFManager.GetOrdersForRejection(1, "", "", "", "", "", Orders.Client, Orders.Group, "", Conn, false, 0, "", "").ResponseDataset.Tables[0], purchase, switched));
            // Cancelling returns MF9 and takes the switch out of the rejection list. Its status
            // then reads 4.
            Assert.Equal(Msg("MF9"), placedSwitch.CancelOrRejectTransaction(3, "7", "", Conn, false, "").Messages.Single());
            Assert.Equal(new[] { purchase + ":2" }, Mine(MFManager.GetOrdersForRejection(1, "", "", "", "", "", Orders.Client, Orders.Group, "", Conn, false, 0, "", "").ResponseDataset.Tables[0], purchase, switched));
            Assert.Equal(4, MFManager.GetTransactionStatus(switched, Conn).ResponseCode);
            Assert.Equal(new[] { purchase + ":2" }, Mine(MFManager.GetDirectTransactionReport(Orders.Client, Orders.Group, "", 0, "", "", "", "", Conn, false, purchase, "").ResponseDataset.Tables[0], purchase));

            // Reconciling the exported purchase returns MF134 and puts it back to status 1. The
            // cancelled switch returns MF126 instead.
            Assert.Equal(Msg("MF134"), MFManager.ManualReconciliation(purchase, 1, "7").Messages.Single());
            Assert.Equal(1, MFManager.GetTransactionStatus(purchase, Conn).ResponseCode);
            Assert.Equal(Msg("MF126"), MFManager.ManualReconciliation(switched, 1, "7").Messages.Single());

            Assert.True(new OrderStatusMaster(Conn) { ErrorCode = "I18E1", ErrorDescription = "Ieighteen status", DeleteFlag = 1 }.InsertUpdateErrorCode("A").ResponseStatus);
            Assert.Equal(new[] { "I18E1:Ieighteen status" }, Rows(MFManager.GetOrderStatusList(Conn, "I18E1", 1).ResponseDataset.Tables[0], "sErrorCode", "sErrorDescription"));
            // The client has two EUIN mappings, one for its own AMC and one for I18AM9.
            Sql(Conn, "INSERT INTO tbl_MFEUINClientMapping VALUES ('I18G', 'I18C1', 1, 'I18AM1', 'E180001', 'Y'), ('I18G', 'I18C1', 1, 'I18AM9', 'E180002', 'N')");
            // The mapping comes back in ResponseObject rather than in ResponseDataset, and only
            // the row of the requested AMC is returned.
            DataTable euins = (DataTable)MFManager.GetAMCEUINClientMappingDetails(ClientId, ClientGroup, ClientAmc, Conn).ResponseObject;
            Assert.Equal(new[] { "I18G:I18C1:1:I18AM1:E180001:Y" }, Rows(euins, "GroupId", "ClientId", "ExchangeCode", "AMCCode", "EUINCode", "Default"));
        }

        [Fact]
        public void KeepsTransferInRequests()
        {
            string[] schemes;
            string client = NewClient(out schemes);
            // There are two folios to transfer: the first merges into the online folio I18F1 with
            // 25.5 units, and the second stays separate with 10 units.
            DataTable folios = Table(new[] { "Code", "FolioNo", "Units", "MergeOnline", "OnlineFolioNo" },
                new object[] { schemes[0], "I18OLD1", "25.5", "Y", "I18F1" }, new object[] { schemes[1], "I18OLD2", "10", "N", "" });
            GenericResponse saved = MFManager.SaveTransferInRequest(Conn, client, folios);
            Assert.True(saved.ResponseStatus);
            // When the save succeeds, its only message is the new form number, and every read
            // after this one uses that number.
            string form = saved.Messages.Single();
            DataTable lines = MFManager.GetTransferInDetails(Conn, form).ResponseDataset.Tables[0];
            // Both lines start at status 1. Units read with four decimals, and the online folio
            // left blank reads empty.
            Assert.Equal(new[] { "I18C1:Ieighteen Equity Fund:I18OLD1:25.5000:Y:I18F1:1", "I18C1:Ieighteen Debt Fund:I18OLD2:10.0000:N::1" },
                Rows(lines, "sUserId", "sSchemeName", "FolioNo", "Units", "MergeOnline", "OnlineFolioNo", "nOrderStatus"));
            Assert.Equal(new[] { "I18OLD1", "I18OLD2" }, Column(MFManager.GetTransferInList(Conn, ClientId, ClientGroup, 1, "", "", "", false, false).ResponseDataset.Tables[0], "FolioNo"));
            string today = DateTime.Today.ToString("dd-MMM-yyyy");
            // With both flags set, a range of today to today returns the two lines; a range
            // starting tomorrow returns none.
            Assert.Equal(2, MFManager.GetTransferInList(Conn, "", "", 0, today, today, ClientGroup, true, true).ResponseDataset.Tables[0].Rows.Count);
            Assert.Empty(MFManager.GetTransferInList(Conn, "", "", 0, DateTime.Today.AddDays(1).ToString("dd-MMM-yyyy"), "", ClientGroup, true, true).ResponseDataset.Tables[0].Rows.Cast<DataRow>());

            // The copy without its first row makes only the second line, I18OLD2, the one that
            // gets rejected with status 5 and the remark.
            DataTable rejected = lines.Copy();
            rejected.Rows.RemoveAt(0);
            Assert.True(MFManager.UpdateTransferInRequest(Conn, 5, "Folio not found", rejected, true, "I18ADMIN").ResponseStatus);
            Assert.Equal(new[] { "I18OLD1:1:" }, Rows(MFManager.FetchPlacedTI(Conn, int.Parse(form)).ResponseDataset.Tables[0], "FolioNo", "nOrderStatus", "sRemarks"));
            Assert.Equal(new[] { "I18OLD2:5:Folio not found" }, Rows(MFManager.FetchRejectedTI(Conn, int.Parse(form)).ResponseDataset.Tables[0], "FolioNo", "nOrderStatus", "sRemarks"));
            Assert.Equal(new[] { "I18OLD2" }, Column(MFManager.GetTransferInList(Conn, ClientId, ClientGroup, 5, "", "", "", false, true).ResponseDataset.Tables[0], "FolioNo"));

            // Transaction number 0 matches no line, so the update fails. Here the messages are raw
            // codes such as MF6, not the text that Msg gives back.
            DataTable unknown = Table(new[] { "FormNo", "TransNo" }, new object[] { form, "0" });
            Assert.Equal(new[] { "MF6" }, MFManager.UpdateTransferInRequest(Conn, 2, "", unknown, false, "I18ADMIN").Messages);
            // DataTable.Clone copies the columns but no rows, so an empty request is refused with
            // MF6.
            GenericResponse empty = MFManager.SaveTransferInRequest(Conn, client, folios.Clone());
            Assert.False(empty.ResponseStatus);
            Assert.Equal(new[] { "MF6" }, empty.Messages);
        }

        static GenericResponse ImportFile(string type, params string[] lines)
        {
            // A fresh GUID in the name keeps the CSV and its log from clashing with other runs.
            string name = "i18" + Guid.NewGuid().ToString("N"), csv = Path.Combine(Path.GetTempPath(), name + ".csv");
            File.WriteAllLines(csv, lines);
            // The finally block removes the CSV and the upload log named after it even if the
            // import throws. File.Delete does not throw when a file is already missing.
            try { return MFManager.ImportFiles(type, csv, "", "", name, Conn, "I18ADMIN", null, "", "7", false, "127.0.0.1", "127.0.0.1", ""); }
            finally
            {
                File.Delete(csv);
                File.Delete(Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH, name + ".txt"));
            }
        }

        /// <summary>
        /// The counts come out in the order total, succeeded, failed.
        /// </summary>
        static int[] Counts(GenericResponse response) { return new[] { response.TotalRecords, response.SucessRecords, response.FailedRecords }; }

        [Fact]
        public void ImportFilesHandsEachTypeToItsImporter()
        {
            // Of the two data lines, the one with an empty date fails and the other succeeds,
            // giving 2, 1 and 1. The database check shows that 1/6/2093 is stored as 6 January.
            Assert.Equal(new[] { 2, 1, 1 }, Counts(ImportFile("NONBUSINESSDAY", "Date,Description", "1/6/2093,Ieighteen import", ",No date")));
            Assert.Equal("Ieighteen import", Sql(Conn, "SELECT sDateDescription FROM tbl_MFNonBusinessDayMaster WHERE dtNonBusinessDate = '2093-01-06'"));
            Assert.Equal(new[] { 1, 1, 0 }, Counts(ImportFile("PLAN", "Plan Code,Plan Name,Status,BSE Plan Code,BSE Settlement Type,NSE Plan Code,Mapping Plan Code,Risk",
                "I18PA,Ieighteen Plan A,1,,,,,1")));
            Assert.Equal("Ieighteen Plan A", Sql(Conn, "SELECT sPlanName FROM tbl_MFPlanMaster WHERE sPlanCode = 'I18PA'"));
            // A type that no importer handles is counted as nothing and adds no messages.
            GenericResponse unknown = ImportFile("I18NOTHING", "Anything");
            Assert.Equal(new[] { 0, 0, 0 }, Counts(unknown));
            Assert.Empty(unknown.Messages);
            // The exchange scheme master upload: a row whose ISIN no scheme has fails.
            Part005SchemeTests.BcpOnPath();
            // This line is pipe-separated with no header. Its ISIN matches no scheme, so the
            // single row fails.
            Assert.Equal(new[] { 1, 0, 1 }, Counts(ImportFile("NSESMUPLOAD", "I18T1|I18SYM1|MF|INI18X999999|Ieighteen Fund|I18AMC|Y|Y|1000|1")));
            // The AMC group mapping reaches its importer, which checks the rows and copies them through
            // SqlBulkCopy: that step can't run here.
            Exception bulkCopy = Assert.ThrowsAny<Exception>(() => ImportFile("AMCGROUPMAPPING", "Group,AMC", "I18G,I18AM1"));
            Assert.Contains("AMCBrokerDetails.UploadAmcGrpMapping", bulkCopy.StackTrace);
            // A line of one cell is flagged, not read past its end: the import still gets to the bulk copy.
            Assert.Contains("AMCBrokerDetails.UploadAmcGrpMapping", Assert.ThrowsAny<Exception>(() => ImportFile("AMCGROUPMAPPING", "Group,AMC", "I18G")).StackTrace);
        }

        [Fact]
        public void CreditsFundsAndReadsTheClientsBankAccounts()
        {
            string[] schemes;
            NewClient(out schemes);
            // Marking the client as an ODIN user makes the credit below be written to the OM
            // database as well.
            Sql(Wa, "UPDATE tbl_WAUserMaster SET bOdinUser = TRUE WHERE sUserId = @p0", ClientId);
            User user = new User(ClientId, ClientGroup);
            // The second credit of 0 adds no row: each database below holds exactly one request.
            MFManager.PGCreditFund(user, 12.5, "I18ADMIN", ClientAmc, schemes[1]);
            MFManager.PGCreditFund(user, 0, "I18ADMIN", ClientAmc, schemes[1]);
            // An ODIN user's funds are kept in the OM database too.
            foreach (string conn in new[] { PGConn, OMConn })
                Assert.Equal(new[] { "1250.00:MF - Ieighteen Debt Fund:I18ADMIN:I18G" },
                    Rows(Query(conn, "SELECT nAmount, sDescription, sAdminId, sGroupId FROM tbl_PGFundAllocationRequest WHERE sClientId = 'I18C1'"), "nAmount", "sDescription", "sAdminId", "sGroupId"));
            // The available balance for product 8 reads back as 12.5 from the PG database.
            Assert.Equal(12.5, MFManager.GetAvailableBalance(ClientId, ClientGroup, 8, PGConn));

            // Looking up applicant I18A1 with blank filters returns only I18ACC1.
            Assert.Equal(new[] { "I18ACC1" }, Column(MFManager.GetBankDetails("I18A1", "", "", Wa).ResponseDataset.Tables[0], "sAccountNo"));
            Assert.Equal(new[] { "I18ACC2" }, Column(MFManager.GetBankDetailsUserWise(ClientId, ClientGroup, 8, "I18ACC2", "I18BK2", Wa).ResponseDataset.Tables[0], "sAccountNo"));
            // The lookup needs both the account and the bank id to match. I18ACC2 paired with
            // I18BK1 returns nothing.
            Assert.Empty(MFManager.GetBankDetailsUserWise(ClientId, ClientGroup, 8, "I18ACC2", "I18BK1", Wa).ResponseDataset.Tables[0].Rows.Cast<DataRow>());
            // Without a bank id, only the default bank I18BK1 is returned; asking for I18BK2
            // returns nothing.
            Assert.Equal(new[] { "I18BK1:I18ACC1:Y" }, Rows(MFManager.GetUserBankDetails(ClientId, ClientGroup).Tables[0], "sBankId", "sAccountNo", "cDefaultBank"));
            Assert.Empty(MFManager.GetUserBankDetails(ClientId, ClientGroup, "I18BK2").Tables[0].Rows.Cast<DataRow>());
        }
    }
}
