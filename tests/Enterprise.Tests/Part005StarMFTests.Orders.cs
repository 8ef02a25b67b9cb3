using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Messaging;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using Xunit;

namespace Enterprise.Tests
{
    // Orders on BSE StarMF (db/mf_starmf_orders.sql): a manager's order packets through the gateways,
    // parked and post-cutoff orders, the order and payment polls, back-office mandates. Clients I16C1
    // and I16C3 are MFI clients (I16C3's UCC is unknown to StarMF), I16C2 an MFD client, all of manager
    // 127.0.16.1; the schemes' cutoff is 23:59.
    public partial class Part005StarMFTests
    {
        /// <summary>
        /// Every client, folio, holding and order is written under this AMC code and group, so the
        /// cleanup in the static constructor can find all of them through the AMC's schemes.
        /// </summary>
        const string Amc = "I16AMC", Group = "I16GRP";
        /// <summary>
        /// Connection string for every MF table used here, both in the setup and in the Order and
        /// Mandate reads.
        /// </summary>
        static readonly string Mf = GenericConfigManager.MF_CONN_STRING;
        /// <summary>
        /// Scheme codes assigned by NewScheme. Every order places Fund1. Fund2 is the target scheme
        /// at offset 292 for the SIP, switch, SWP and STP packets.
        /// </summary>
        static readonly int Fund1, Fund2;

        /// <summary>
        /// A static constructor runs once, before the first test of the class. Its SQL uses ON
        /// DUPLICATE KEY, INSERT IGNORE and deletes so that a rerun starts from the same rows.
        /// </summary>
        static Part005StarMFTests()
        {
            // The gateways hold pool threads while they run (their loops, the queue listener): enough
            // threads that each test's start gets them at once.
            System.Threading.ThreadPool.SetMinThreads(50, 50);
            // The deletions run in dependency order. Systematic rows that point at the AMC's
            // transactions go first, then the transactions, then one DELETE per scheme table built
            // by the Concat, for example tbl_MFSchemeSIP. Master is last in that list. The scheme
            // codes are copied into the temporary table t first, so later statements can still
            // find them after the master rows are gone.
            Part005SchemeTests.Sql(Mf, "INSERT INTO tbl_MFAMCMaster (sAMCCode, sAMCAMCCode, sAMCName, sRTACode, nBSEXSIP) VALUES (@p0, 'J6A', 'I16 Mutual Fund', 'CAMS', 1)" +
                " ON DUPLICATE KEY UPDATE nBSEXSIP = 1;" +
                "INSERT IGNORE INTO tbl_MFAMCBrokerMapping (sAMCCode, sBrokerCode, sUserCode) VALUES (@p0, 'ARN-I16', 'I16U');" +
                "INSERT IGNORE INTO tbl_MFOptionMaster (sOptionCode, sOptionName) VALUES ('GR', 'Growth');" +
                "CREATE TEMPORARY TABLE t SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE sAMCCode = @p0;" +
                "DELETE FROM tbl_MFSystematicTransaction WHERE nTransactionNo IN (SELECT nBaseTransactionNo FROM tbl_MFTransaction WHERE nSchemeCode IN (SELECT nSchemeCode FROM t));" +
                "DELETE FROM tbl_MFTransaction WHERE nSchemeCode IN (SELECT nSchemeCode FROM t);" +
                string.Concat(new[] { "TransactionType", "FundDetails", "InvestmentDetails", "Purchase", "Redeem", "Others", "SIP", "SWP", "STP", "Frequency", "Switch", "Master" }
                    .Select(t => "DELETE FROM tbl_MFScheme" + t + " WHERE nSchemeCode IN (SELECT nSchemeCode FROM t);")), Amc);
            // Created after the old schemes were deleted, so each run gets fresh scheme codes, and
            // everything below is keyed on them.
            Fund1 = NewScheme("I16S1", "I16 Fund One");
            Fund2 = NewScheme("I16S2", "I16 Fund Two");
            // REPLACE points exchange 3's I16BSE1 at Fund1 and I16BSE2 at Fund2 even when those
            // rows survive from an earlier run. The NAVs are dated today. The LIKE pattern 'I16C_'
            // matches I16C1 to I16C3, whose holdings are re-seeded below.
            Part005SchemeTests.Sql(Mf, "REPLACE INTO tbl_MFExchangeSchemeMaster (nExchangeCode, sUniqueCode, sExchSchemeCode, nSchemeCode, sISIN) VALUES" +
                " (3, 'I16BSE1', 'I16BSE1', @p0, 'INI16A000011'), (3, 'I16BSE2', 'I16BSE2', @p1, 'INI16A000021');" +
                "INSERT INTO tbl_MFNAVDetails (nSchemeCode, dtNAVDate, nNAV) VALUES (@p0, CURDATE(), 20), (@p1, CURDATE(), 10);" +
                "DELETE FROM tbl_MFUnitHolding WHERE sUserId LIKE 'I16C_'", Fund1, Fund2);
            // Each triple is user id, BSE UCC and UCC mode. Only I16C2 gets mode 1.
            foreach (string[] client in new[] { new[] { "I16C1", "I16UCC1", "0" }, new[] { "I16C2", "I16UCC2", "1" }, new[] { "I16C3", "I16UCC3", "0" } })
            {
                // On a rerun the update resets the UCC, the mode and the manager IP. The default
                // bank account 1600001 set here is the one the redeem and SWP checks expect to
                // reach StarMF.
                Part005SchemeTests.Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "INSERT INTO tbl_WAUserMaster (sUserId, sGroupId, sApplicantId, sFirstName, sKYC, sBSEUCC," +
                    " nBSEUCCMode, sManagerIP) VALUES (@p0, @p1, @p0, 'I16 Client', 'Y', @p2, @p3, @p4) ON DUPLICATE KEY UPDATE sBSEUCC = @p2, nBSEUCCMode = @p3, sManagerIP = @p4;" +
                    "INSERT IGNORE INTO tbl_WAUserBankDetails (sApplicantId, sAccountNo, sBankId, sProduct, cDefaultBank) VALUES (@p0, '1600001', 'I16BANK', '8', 'Y')",
                    client[0], Group, client[1], int.Parse(client[2]), ManagerIP);
                // Folio maps I16C1 to I16F1. The 100 units of Fund1 seeded here are what the
                // 10-unit switch and redeem orders draw on.
                Part005SchemeTests.Sql(Mf, "INSERT IGNORE INTO tbl_MFFolio (sAMCCode, sFolioNo, sUserId, sGroupId) VALUES (@p0, @p1, @p2, @p3);" +
                    "INSERT INTO tbl_MFUnitHolding (sUserId, sGroupId, nExchangeCode, sAMCCode, nSchemeCode, sFolioNo, nBalanceUnits) VALUES (@p2, @p3, 3, @p0, @p4, @p1, 100)",
                    Amc, Folio(client[0]), client[0], Group, Fund1);
            }
        }

        /// <summary>
        /// Saves a scheme with every transaction type enabled and a 23:59 cutoff, and returns the
        /// code the save assigned. One monthly frequency list (minimum 500, at least 6
        /// installments) serves SIP, SWP and STP.
        /// </summary>
        static int NewScheme(string amcSchemeCode, string name)
        {
            var frequencies = new List<MFManager.SchemeFrequencyTemplate> { new MFManager.SchemeFrequencyTemplate { Frequency = "M", StartDates = "ATD", MinAmount = "500", MinInstallments = "6" } };
            SchemeMaster scheme = new SchemeMaster(Mf)
            {
                AMCSchemeCode = amcSchemeCode, SchemeName = name, AMCCode = Amc, OptionCode = "GR", Status = "1", StartDate = "02-Jan-2020 10:00", EndDate = "31-Dec-2097 15:00",
                PurchaseFlag = "1", RedeemFlag = "1", SIPFlag = "1", SWPFlag = "1", STPFlag = "1", SwitchFlag = "1",
                PurchaseCutOffTime = "23:59", MinPurchaseAmountNewInvestors = "5000", MinPurchaseMulAmountNewInvestors = "1",
                MinPurchaseAmountExistingInvestors = "1000", MinPurchaseMulAmountExistingInvestors = "100",
                RedeemCutOffTime = "23:59", MinRedemptionAmount = "500", RedemptionMulAmount = "1", MinBalanceAmount = "0", MinRedSettlementDays = "3",
                SIPMinEligibleAmount = "500", SIPFrequenciesDetails = frequencies, SWPFixedFlag = "1", SWPCapAppFlag = "0", SWPFrequenciesDetails = frequencies,
                STPOutFixedFlag = "1", STPOutCapAppFlag = "0", STPInFlag = "1", STPFrequenciesDetails = frequencies,
                SwitchIn = true, SwitchOut = true, MinSwitchSettlementDays = "3", SwitchCutoffTime = "23:59"
            };
            // An assertion failing here fails the static constructor, which makes every test in
            // the class fail with a type initialization error.
            Assert.True(scheme.SubmitSchemeDetails("A", 0).ResponseStatus);
            return int.Parse(scheme.SchemeCode);
        }

        // A manager user logged on at 127.0.16.1: its session.
        static string Trader()
        {
            // The service user row has to exist before the logon packet is processed. The session
            // text is taken from the 6101 reply, 51 bytes at offset 59, and goes into each order
            // packet at offset 173.
            Sql(Mf, "INSERT INTO tbl_MFServiceUser VALUES ('I16TRADER', '" + GenericMethods.EncryptPassword("trade16") + "', 1)");
            GatewayManager.ProcessOdinMessage(Logon("i16trader", "trade16"));
            return Text(Answer(6101), 59, 51);
        }

        // An order packet of the manager (ParseTransactionRequest's layout), client of UCC mode 0 (MFI)
        // or 1 (MFD), in its folio (I16F1 of I16C1), placed and changed by the manager ("C"); more: offset and value pairs.
        static byte[] OrderPacket(short code, string client, string type, int scheme, double amount, string session, params object[] more)
        {
            // Offset and value pairs: the code at 0, UCC mode at 10 (1 only for I16C2), client at
            // 12, scheme at 34, type at 51, amount as a double at 63, folio at 79, session at 173,
            // manager IP at 224, exchange 3 at 277. The extra pairs in more come after these.
            object[] fields = { 0, code, 8, (short)390, 10, (short)(client == "I16C2" ? 1 : 0), 12, client, 23, Group, 34, scheme, 38, Amc, 51, type, 62, "P",
                63, amount, 79, Folio(client), 100, client + "ACC", 173, session, 224, ManagerIP, 277, (short)3, 290, "C", 291, "C" };
            // The pairs are written into a 396-byte packet.
            return Packet(396, fields.Concat(more).ToArray());
        }

        /// <summary>
        /// Replaces every C. For example, I16C3 becomes I16F3, the folio the static constructor
        /// created.
        /// </summary>
        static string Folio(string client) { return client.Replace('C', 'F'); }

        // The next eBuzz alert of the client (the queue is shared with other tests' clients).
        static string Alert(string client)
        {
            // Alerts of other clients are read and dropped until this client's alert arrives. The
            // result is null once the queue runs out. Matching on the pipe-delimited field means
            // I16C1 cannot match a longer id that starts with it.
            string alert = Part005OrderTests.NextAlert();
            while (alert != null && !alert.Contains("|" + client + "|")) alert = Part005OrderTests.NextAlert();
            return alert;
        }

        /// <summary>
        /// Reads one column of one transaction row as text. For example, Order(n, "nOrderStatus")
        /// gives "2" once the order is placed.
        /// </summary>
        static string Order(int number, string column) { return MF("SELECT " + column + " FROM tbl_MFTransaction WHERE nTransactionNo = " + number); }

        [Fact]
        public void PurchaseIsPlacedModifiedAndCancelledOnStarMFAndEachAnswerReachesTheManager()
        {
            // Only I16UCC1 is registered with the member. I16C3's UCC is left out, and that
            // absence causes the refusal checked at the end of the test.
            Bse.AddClient("MFIMEMBER", "I16UCC1");
            string session = Trader();
            // Old alerts are drained first, so Alert finds the ones this test produces.
            Part005OrderTests.DrainAlerts();
            GatewayManager.StartGateways();
            try
            {
                // The manager's purchase is saved and acknowledged (6114), placed on StarMF
                // (orderEntryParam) and its order number answered (6112).
                GatewayManager.ProcessOdinMessage(OrderPacket(6110, "I16C1", "P", Fund1, 6000, session));
                // A zero at offset 2 means accepted. Offset 291 carries the transaction number,
                // which the 6112 answer and StarMF's RefNo have to repeat.
                byte[] ack = Answer(6114);
                Assert.Equal(0, BitConverter.ToInt16(ack, 2));
                int number = BitConverter.ToInt32(ack, 291);
                byte[] placed = Answer(6112);
                Assert.Equal(0, BitConverter.ToInt16(placed, 2));
                Assert.Equal("I16C1ACC", Text(placed, 10, 14));
                Assert.Equal(number, BitConverter.ToInt32(placed, 291));
                // StarMF's order number is a long at offset 24. It is the key into Bse.Orders and
                // is kept as sExchOrderNo.
                string orderNo = BitConverter.ToInt64(placed, 24).ToString();
                Dictionary<string, string> order = Bse.Orders[orderNo];
                Assert.Equal(new[] { "NEW", "MFIUSER01", "MFIMEMBER", "I16UCC1", "I16BSE1", "P", "6000", "P", "I16F1", number.ToString(), "Y" },
                    new[] { order["TransCode"], order["UserID"], order["MemberId"], order["ClientCode"], order["SchemeCd"], order["BuySell"], order["OrderVal"],
                        order["DPTxn"], order["FolioNo"], order["RefNo"], order["KYCStatus"] });
                // Status 2 is placed and channel 1 is the gateway. The stored remark is StarMF's
                // confirmation naming the same order number.
                Assert.Equal(new[] { "2", "1", orderNo, "ORDER CONFIRMED: ORDER NO " + orderNo }, new[] { Order(number, "nOrderStatus"), Order(number, "nOrderChannel"),
                    Order(number, "sExchOrderNo"), Order(number, "sExchRemarks") });
                Assert.StartsWith("MFPURCHASE: 1|I16C1|I16GRP|P|I16 Fund One|6000|", Alert("I16C1"));

                // Modified (6120: ack 6124, answer 6122) and cancelled (6130: 6134, 6132) under its
                // exchange order number: StarMF's order follows, the order ends cancelled.
                object[] placedOrder = { 149, long.Parse(orderNo), 265, number };
                GatewayManager.ProcessOdinMessage(OrderPacket(6120, "I16C1", "P", Fund1, 7000, session, placedOrder));
                Assert.Equal(0, BitConverter.ToInt16(Answer(6124), 2));
                Assert.Equal(long.Parse(orderNo), BitConverter.ToInt64(Answer(6122), 24));
                Assert.Equal(new[] { "MOD", "7000", "ORDER MODIFIED: ORDER NO " + orderNo }, new[] { order["TransCode"], order["OrderVal"], order["OrderRemarks"] });
                // The stored amount follows the modification to 7000.00 while the status stays at
                // placed.
                Assert.Equal(new[] { "2", "7000.00" }, new[] { Order(number, "nOrderStatus"), Order(number, "nAppAmount") });
                GatewayManager.ProcessOdinMessage(OrderPacket(6130, "I16C1", "P", Fund1, 7000, session, placedOrder));
                Assert.Equal(0, BitConverter.ToInt16(Answer(6134), 2));
                Assert.Equal(0, BitConverter.ToInt16(Answer(6132), 2));
                // After the cancel, StarMF lists the order INVALID and the transaction ends at
                // status 4.
                Assert.Equal("INVALID", order["OrderStatus"]);
                Assert.Equal("4", Order(number, "nOrderStatus"));

                // StarMF refuses a client it does not know: the order is rejected with its remark,
                // which the manager's answer (6113) and the client's alert carry.
                GatewayManager.ProcessOdinMessage(OrderPacket(6110, "I16C3", "P", Fund1, 6000, session));
                // The refused order is still saved and acknowledged with a number before StarMF
                // answers.
                int refused = BitConverter.ToInt32(Answer(6114), 291);
                byte[] rejected = Answer(6113);
                // 101 at offset 2 marks the refusal. StarMF's remark is the 251 bytes at offset
                // 40.
                Assert.Equal(101, BitConverter.ToInt16(rejected, 2));
                Assert.Equal("FAILED: CLIENT NOT REGISTERED", Text(rejected, 40, 251));
                Assert.Equal(new[] { "5", "FAILED: CLIENT NOT REGISTERED" }, new[] { Order(refused, "nOrderStatus"), Order(refused, "sRejectionReason") });
                string alert = Alert("I16C3");
                Assert.StartsWith("MFPURCHASE: 4|I16C3|I16GRP|P|", alert);
                Assert.Contains("|FAILED: CLIENT NOT REGISTERED|", alert);
            }
            finally
            {
                StopGateways();
            }
        }

        [Fact]
        public void SIPSwitchRedeemSWPAndSTPEachGoToStarMFInTheirOwnCall()
        {
            // The STP registration is made with the MFD member's login, so the client is known to both.
            Bse.AddClient("MFIMEMBER", "I16UCC1");
            Bse.AddClient("MFDMEMBER", "I16UCC1");
            Bse.ApiKey = MFConfigManager.MF_TENANT_API_KEY;
            // The mandate is known to Bse and, through the row inserted next, to the database as
            // ACCEPTED. The SIP packets name it at offset 123.
            Bse.Mandates["I16MANDATE1"] = new Dictionary<string, string> { ["MandateId"] = "I16MANDATE1", ["MemberCode"] = "MFIMEMBER", ["ClientCode"] = "I16UCC1" };
            Sql(Mf, "INSERT INTO tbl_MFMandateDetails (sClientID, sLoginGroupId, sBSEUCC, nAmount, sMandateType, sAccountNo, sAccountType, sIFSCCode, dtStartDate,"
                + " dtEndDate, sStatus, sMandateId) VALUES ('I16C1', 'I16GRP', 'I16UCC1', 50000, 'X', '1600001', 'SB', 'HDFC0001600', '01/04/2025', '31/12/2099',"
                + " 'ACCEPTED', 'I16MANDATE1')");
            string session = Trader();
            GatewayManager.StartGateways();
            try
            {
                // Each one is acknowledged (6114), then answered (6112) with its order or registration number.
                Dictionary<string, int> placed = new Dictionary<string, int>();
                // Switch and redeem go by units, so their amount is 0. The others send 1000. The
                // answer's number must match the acknowledgement. Orders carry their number at 24
                // and registrations at 295, so the larger of the two is used as the key. For
                // example, an SIP with 0 at 24 and its registration number at 295 is keyed by the
                // registration number, mapped to its transaction for the final query.
                Func<string, object[], byte[]> place = (type, more) =>
                {
                    GatewayManager.ProcessOdinMessage(OrderPacket(6110, "I16C1", type, Fund1, type == "Switch" || type == "R" ? 0 : 1000, session, more));
                    int seq = BitConverter.ToInt32(Answer(6114), 291);
                    byte[] answer = Answer(6112);
                    Assert.Equal(seq, BitConverter.ToInt32(answer, 291));
                    placed[Math.Max(BitConverter.ToInt64(answer, 24), BitConverter.ToInt64(answer, 295)).ToString()] = seq;
                    return answer;
                };
                // The day of month at 114 is today's, so the start day is always a valid calendar
                // day. Frequency M is at 118, 12 installments at 119, the mandate at 123, sub-type
                // X at 279 and Fund2 at 292. The STP uses Fund2 as its target.
                object[] monthly = { 114, DateTime.Today.Day, 118, "M", 119, (short)12, 123, "I16MANDATE1", 279, "X", 292, Fund2 };

                string sip = BitConverter.ToInt64(place("SIP", monthly), 295).ToString();
                Dictionary<string, string> registered = Bse.Registrations[sip];
                Assert.Equal(new[] { "NEW", "I16UCC1", "I16BSE1", "1000", "MONTHLY", "12", "I16MANDATE1", "MFIMEMBER" }, new[] { registered["TransactionCode"],
                    registered["ClientCode"], registered["SchemeCode"], registered["InstallmentAmount"], registered["FrequencyType"], registered["NoOfInstallment"],
                    registered["MandateID"], registered["MemberCode"] });

                // 10.0 units at offset 71 and Fund2 at 292. Each order draws on the 100 seeded
                // units, so both fit.
                object[] tenUnits = { 49, (short)2, 71, 10.0, 292, Fund2 };
                string switchNo = BitConverter.ToInt64(place("Switch", tenUnits), 24).ToString();
                Dictionary<string, string> switched = Bse.Orders[switchNo];
                Assert.Equal(new[] { "SO", "I16BSE1", "I16BSE2", "10", "I16UCC1" }, new[] { switched["BuySell"], switched["FromSchemeCd"], switched["ToSchemeCd"],
                    switched["SwitchUnits"], switched["ClientCode"] });
                string redeemNo = BitConverter.ToInt64(place("R", tenUnits), 24).ToString();
                Dictionary<string, string> redeemed = Bse.Orders[redeemNo];
                // Param3 carries the client's default bank account, seeded as 1600001.
                Assert.Equal(new[] { "R", "I16BSE1", "10", "1600001" }, new[] { redeemed["BuySell"], redeemed["SchemeCd"], redeemed["Qty"], redeemed["Param3"] });

                string swp = BitConverter.ToInt64(place("SWP", monthly), 295).ToString();
                Assert.Equal(new[] { "SWP", "I16UCC1", "I16BSE1", "1000", "MONTHLY" }, new[] { Bse.Registrations[swp]["Type"], Bse.Registrations[swp]["ClientCode"],
                    Bse.Registrations[swp]["SchemeCode"], Bse.Registrations[swp]["Amount"], Bse.Registrations[swp]["Frequency"] });
                // The last MFAPI 08 call is the SWP's, and its parameter ends with the same bank
                // account.
                Assert.EndsWith("|1600001", Bse.Calls("MFAPI 08").Last()["param"]);

                string stp = BitConverter.ToInt64(place("STP", monthly), 295).ToString();
                Dictionary<string, string> transfer = Bse.Registrations[stp];
                // The login is the MFD user's, which is why I16UCC1 was also added under
                // MFDMEMBER.
                Assert.Equal(new[] { "STP", "MFDUSER01", "I16UCC1", "I16BSE1", "I16BSE2", "1000", "12" }, new[] { transfer["Type"], transfer["LoginId"], transfer["ClientCode"],
                    transfer["FromBSESchemeCode"], transfer["ToBSESchemeCode"], transfer["InstAmount"], transfer["NoOfTransfers"] });

                // Registrations are taken (3, their numbers kept), switch and redeem orders wait for
                // the exchange's day (2).
                Assert.Equal(new[] { "3", "3", "3", "2", "2" }, new[] { sip, swp, stp, switchNo, redeemNo }.Select(no => MF("SELECT t.nOrderStatus FROM"
                    + " tbl_MFTransaction t LEFT JOIN tbl_MFSystematicTransaction s ON s.nTransactionNo = t.nTransactionNo WHERE t.nTransactionNo = "
                    + placed[no] + " AND IFNULL(s.sSIPRegNo, t.sExchOrderNo) = '" + no + "'")));
            }
            finally
            {
                StopGateways();
            }
        }

        [Fact]
        public void MFDPurchaseIsQueuedForItsModeAndItsPaymentAndStatusArePolled()
        {
            Bse.AddClient("MFDMEMBER", "I16UCC2");
            string session = Trader();
            // Leftover messages are drained first. A Receive with a zero timeout throws
            // MessageQueueException once the queue is empty, which ends the loop, so the next
            // Receive gets this test's request.
            MessageQueue mfdQueue = new MessageQueue(MFConfigManager.MF_BSE_ORDER_REQUEST_QUEUE_MFD);
            try { while (true) mfdQueue.Receive(TimeSpan.Zero); }
            catch (MessageQueueException) { }
            GatewayManager.StartGateways();
            try
            {
                GatewayManager.ProcessOdinMessage(OrderPacket(6110, "I16C2", "P", Fund1, 6000, session));
                int number = BitConverter.ToInt32(Answer(6114), 291);
                byte[] placed = Answer(6112);
                string orderNo = BitConverter.ToInt64(placed, 24).ToString();

                // Saved while the gateway is connected, the order is written on the MFD clients' order
                // queue with its polling reference, which StarMF's answer keeps.
                Message request = mfdQueue.Receive(TimeSpan.FromSeconds(30));
                // The position is set back to 0 before the body is read as text.
                request.BodyStream.Position = 0;
                string polling = Order(number, "sTransPollingRefNo");
                // The polling reference starts with the transaction number and an underscore. The
                // queued body has to carry the same reference.
                Assert.StartsWith(number + "_", polling);
                Assert.Equal("14=" + number + "|8=P|5=3|12=1|33=" + polling, new System.IO.StreamReader(request.BodyStream).ReadToEnd());

                // StarMF's payment page for the client (MFAPI 03) goes to the manager and stays with
                // the order, which awaits the payment (10).
                Assert.Equal("MFDMEMBER|I16UCC2|" + MFConfigManager.MF_BSE_PG_LOGOUT_URL, Bse.Calls("MFAPI 03").Last()["param"]);
                // The payment page text is 251 bytes at offset 303 of the 6112 answer, and the
                // same text is stored on the order.
                string page = Text(placed, 303, 251);
                Assert.StartsWith("http://127.0.0.1:18516/ClientOrderPayment?MemberCode=MFDMEMBER&ClientCode=I16UCC2", page);
                Assert.Equal(new[] { "10", page }, new[] { Order(number, "nOrderStatus"), Order(number, "sPGExchangeURL") });

                // The payment poll asks StarMF (MFAPI 11) about each order awaiting its payment; what
                // it answers is kept by SqlBulkCopy, which can't run here.
                GatewayManager.UpdateMFDPGStatusOnline();
                Assert.Contains(Bse.Calls("MFAPI 11"), call => call["param"] == "I16UCC2|" + orderNo + "|BSEMF");

                // StarMF lists the order invalid now: the order poll rejects it with StarMF's remark.
                Bse.Orders[orderNo]["OrderStatus"] = "INVALID";
                Bse.Orders[orderNo]["OrderRemarks"] = "PAYMENT NOT RECEIVED TILL CUTOFF";
                GatewayManager.UpdateMFOrderStatusOnline();
                // Status 5 is rejected, with StarMF's remark copied to sExchRemarks.
                Assert.Equal(new[] { "5", "PAYMENT NOT RECEIVED TILL CUTOFF" }, new[] { Order(number, "nOrderStatus"), Order(number, "sExchRemarks") });
            }
            finally
            {
                StopGateways();
            }
        }

        // A purchase of an MFI client saved from the web (OEUIMode C): its number.
        static int WebPurchase(string client, double amount)
        {
            // BSEUCCMode 0 saves the order on the MFI path. The submit call fills in
            // TransactionSeqNo, which is returned as the order's number.
            TransactionDetails order = new TransactionDetails { UserId = client, GroupId = Group, ExchangeCode = 3, AMCCode = Amc, SchemeCode = Fund1.ToString(),
                TransactionType = "P", TransactionMode = "1", AllocationMode = "P", FolioNo = Folio(client), Amount = amount, BSEUCCMode = "0", AdminWAUserId = "7",
                EUINCode = "", EUINDeclaration = "" };
            GenericResponse saved = MFManager.SubmitTransaction(order, false);
            // The joined messages become the failure text, so a refused save shows why.
            Assert.True(saved.ResponseStatus, string.Join("; ", saved.Messages));
            return int.Parse(order.TransactionSeqNo);
        }

        // A SIP under a mandate id that is not among the client's mandates is refused.
        [Fact]
        public void SIPUnderAMandateTheClientLacksIsRefused()
        {
            // The delete first keeps a rerun from adding a second I16MANDATE2 row. I16C1 then
            // holds a valid mandate, but none named I16NOMANDATE.
            Sql(Mf, "DELETE FROM tbl_MFMandateDetails WHERE sMandateId = 'I16MANDATE2'; INSERT INTO tbl_MFMandateDetails (sClientID, sLoginGroupId, sBSEUCC, nAmount,"
                + " sMandateType, sAccountNo, sAccountType, sIFSCCode, dtStartDate, dtEndDate, sStatus, sMandateId) VALUES ('I16C1', 'I16GRP', 'I16UCC1', 50000, 'X',"
                + " '1600001', 'SB', 'HDFC0001600', '01/04/2025', '31/12/2099', 'ACCEPTED', 'I16MANDATE2')");
            TransactionDetails sip = new TransactionDetails { UserId = "I16C1", GroupId = Group, ExchangeCode = 3, AMCCode = Amc, SchemeCode = Fund1.ToString(),
                TransactionType = "SIP", TransactionMode = "1", AllocationMode = "P", FolioNo = Folio("I16C1"), Amount = 1000, BSEUCCMode = "0", AdminWAUserId = "7",
                EUINCode = "", EUINDeclaration = "", MandateId = "I16NOMANDATE", SubTransactionType = "X", Frequency = "M", EnrolmentPeriod = 12, StartingDate = "05-03-2096" };
            // The check is an exact match against one entry of the returned Messages.
            Assert.Contains("Mandate Id Provided is Invalid", MFManager.SubmitTransaction(sip, false).Messages);
        }

        [Fact]
        public void ParkedOrdersArePlacedAtTheGatewaysStartAndPostCutOffOnesAtTheManagersDownload()
        {
            Bse.AddClient("MFIMEMBER", "I16UCC1");
            // Saved while the gateways are down, an order is parked; the MFI gateway places it as it starts.
            int parked = WebPurchase("I16C1", 5000);
            Assert.Equal(new[] { "True", "1" }, new[] { Order(parked, "bParkOrder"), Order(parked, "nOrderStatus") });
            GatewayManager.StartGateways();
            try
            {
                // Waits until the starting gateway has placed the parked order. StarMF's RefNo is
                // then the transaction number.
                WaitFor(() => Order(parked, "nOrderStatus") == "2");
                Assert.Equal(parked.ToString(), Bse.Orders[Order(parked, "sExchOrderNo")]["RefNo"]);

                // Saved after the cutoff, orders wait for the manager's download, which places them
                // and answers each (6106), refused ones with StarMF's remark.
                Part005MastersTests.SetSetting("MF_EXCHANGE_START_TIME", "11:59 PM");
                int late, refused;
                try
                {
                    late = WebPurchase("I16C1", 7000);
                    refused = WebPurchase("I16C3", 8000);
                }
                finally
                {
                    Part005MastersTests.SetSetting("MF_EXCHANGE_START_TIME", null);
                }
                // Both post-cutoff orders wait at status 1, including the one StarMF will refuse.
                Assert.Equal(new[] { "True", "1", "1" }, new[] { Order(late, "bPostCutOffOrder"), Order(late, "nOrderStatus"), Order(refused, "nOrderStatus") });
                GatewayManager.PlacePostCutOffParkOrders(ManagerIP);
                // The two 6106 answers come in save order, late then refused, each with its
                // transaction number at offset 179.
                byte[] placed = Answer(6106), rejected = Answer(6106);
                Assert.Equal(new[] { late, refused }, new[] { BitConverter.ToInt32(placed, 179), BitConverter.ToInt32(rejected, 179) });
                Assert.Equal(new[] { "2", "5" }, new[] { Order(late, "nOrderStatus"), Order(refused, "nOrderStatus") });
                string orderNo = Order(late, "sExchOrderNo");
                // Offset 2 holds 0 for success, 151 the exchange order number, 14 the client for
                // 11 bytes, and 65 the amount as a double.
                Assert.Equal(new object[] { (short)0, long.Parse(orderNo), "I16C1", 7000.0 },
                    new object[] { BitConverter.ToInt16(placed, 2), BitConverter.ToInt64(placed, 151), Text(placed, 14, 11), BitConverter.ToDouble(placed, 65) });
                // The refusal's remark is 251 bytes at offset 210.
                Assert.Equal(new object[] { (short)101, "FAILED: CLIENT NOT REGISTERED" }, new object[] { BitConverter.ToInt16(rejected, 2), Text(rejected, 210, 251) });

                // The next download answers them as they stand (6105).
                GatewayManager.PlacePostCutOffParkOrders(ManagerIP);
                placed = Answer(6105);
                rejected = Answer(6105);
                Assert.Equal(new short[] { 2, 5 }, new[] { BitConverter.ToInt16(placed, 10), BitConverter.ToInt16(rejected, 10) });
                Assert.Equal(long.Parse(orderNo), BitConverter.ToInt64(placed, 151));
                Assert.Equal("FAILED: CLIENT NOT REGISTERED", Text(rejected, 210, 251));
            }
            finally
            {
                StopGateways();
            }
        }

        [Fact]
        public void MandateSavedInTheBackOfficeIsQueuedAndStarMFsAnswerPolled()
        {
            Bse.AddClient("MFIMEMBER", "I16UCC1");
            MandateDetails mandate = new MandateDetails { UserId = "I16C1", GroupId = Group, ExchangeCode = 3, MandateMode = "1", MandateType = 'X', BankId = "I16BANK",
                BankAccountNo = "1600001", BankAccountType = "SB", IFSCCode = "HDFC0001600", Amount = 25000, StartDate = "01/04/2026", EndDate = "31/03/2056" };
            GenericResponse saved = null;
            // The packet of code 6160 produced while SubmitMandate runs is captured. The saved
            // row's id comes back as ResponseCode.
            byte[] packet = Request(6160, () => saved = MFManager.SubmitMandate(mandate, "NETNET"));
            Assert.True(saved.ResponseStatus, string.Join("; ", saved.Messages));
            string id = saved.ResponseCode.ToString();
            // The space-separated column names are split and each is read from the mandate row in
            // order.
            Assert.Equal(new[] { "I16C1", "I16GRP", "I16UCC1", "PENDING", "01/04/2026", "31/03/2056", "NETNET" }, "sClientID sLoginGroupId sBSEUCC sStatus dtStartDate dtEndDate sProductName"
                .Split(' ').Select(column => Mandate(id, column)));

            // Its 130-byte request, where ParseMandateData reads it.
            Assert.Equal(130, packet.Length);
            // The code is at 0, the mandate id at 10 and a zero int at 25.
            Assert.Equal(new[] { 6160, int.Parse(id), 0 }, new int[] { BitConverter.ToInt16(packet, 0), BitConverter.ToInt32(packet, 10), BitConverter.ToInt32(packet, 25) });
            Assert.Equal(new[] { "I16UCC1", "X", "I16BANK", "SB", "1600001", "HDFC0001600", "0", "01/04/2026", "31/03/2056" }, new[] { Text(packet, 14, 11), Text(packet, 29, 1),
                Text(packet, 30, 21), Text(packet, 51, 6), Text(packet, 57, 21), Text(packet, 86, 11), Text(packet, 97, 9), Text(packet, 106, 12), Text(packet, 118, 12) });
            // The amount is a double at offset 78, between the account number and the IFSC code.
            Assert.Equal(25000, BitConverter.ToDouble(packet, 78));

            // Polled before StarMF answers and after the gateway registered it.
            string polling = id + "_" + DateTime.Now.ToString("yyMMddHHmmss");
            Assert.False(MFManager.CheckMandatePoolingStatus(polling));
            GatewayManager.StartGateways();
            try
            {
                // The captured packet is fed to the running gateway by hand. WaitFor then polls
                // until StarMF's answer marks the row ACCEPTED.
                GatewayManager.ProcessOdinMessage(packet);
                WaitFor(() => Mandate(id, "sStatus") == "ACCEPTED");
            }
            finally
            {
                StopGateways();
            }
            Assert.True(MFManager.CheckMandatePoolingStatus(polling));
            DataRow answer = MFManager.GetMandateExchResponse(id).ResponseDataset.Tables[0].Rows[0];
            // Each DataRow value is converted to text so it can be compared with the expected
            // strings. The stored mandate id must be one Bse knows for the same UCC.
            Assert.Equal(new[] { "ACCEPTED", Mandate(id, "sMandateId"), "MANDATE REGISTRATION DONE SUCCESSFULLY" },
                new[] { answer["sStatus"], answer["sMandateId"], answer["sBSERemarks"] }.Select(Convert.ToString));
            Assert.Equal("I16UCC1", Bse.Mandates[Mandate(id, "sMandateId")]["ClientCode"]);

            // The back office's report of the client's mandates lists it.
            DataTable report = MFManager.GetMandateReport(0, Mf, strClientId: "I16C1", strGroupId: Group).ResponseDataset.Tables[0];
            // Select filters the report by the new row's id, and the first match must be ACCEPTED.
            Assert.Equal("ACCEPTED", report.Select("nId = " + id)[0]["sStatus"]);
        }
    }
}
