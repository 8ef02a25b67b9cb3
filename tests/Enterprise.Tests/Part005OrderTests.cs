/*
 * Integration tests for placing, refusing, uploading, cancelling, rejecting and exporting
 * mutual-fund orders through MFManager and TransactionDetails. The static constructor sets up the
 * AMCs, three schemes, today's NAVs, a folio holding 100 units and a KYC-complete client with a
 * bank account. Tests then set the client's funds with SetFunds and empty the alert queue before
 * checking the alerts their orders produce. Order builds an order on the client's folio, Placed
 * submits it and reloads it from the database, and Refused checks that a refused order leaves the
 * order count and the funds unchanged. The last tests subclass RTA and override its file steps to
 * observe what the export passes per record.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Messaging;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using RMSComp;
using Xunit;
using static Enterprise.Tests.Part005SchemeTests;

namespace Enterprise.Tests
{
    public class Part005OrderTests
    {
        /// <summary>
        /// These are internal so other test classes can reuse the same AMC, client and folio.
        /// </summary>
        internal const string Amc = "I14AMC", OtherAmc = "I14AMCB", Client = "I14C1", Group = "I14GRP", Folio = "I14F1";
        static readonly string Mf = GenericConfigManager.MF_CONN_STRING, Pg = GenericConfigManager.PG_CONN_STRING, Wa = GenericConfigManager.WEBADMIN_CONN_STRING;
        /// <summary>
        /// Assigned once in the static constructor from the codes that NewScheme returns.
        /// </summary>
        internal static readonly string Fund1, Fund2, FundB;

        // Two schemes of an AMC whose RTA is licensed (CAMS), one of another AMC, NAVs, a KYC-complete
        // client with a bank account, and 100 units of the first scheme in the client's folio.
        static Part005OrderTests()
        {
            // The temporary table keeps the old scheme codes while the tables are cleared. Master
            // is deleted last, so the detail tables can still be matched by code before the master
            // rows go.
            Sql(Mf, "INSERT IGNORE INTO tbl_MFAMCMaster (sAMCCode, sAMCAMCCode, sAMCName, sRTACode) VALUES (@p0, 'J4A', 'I14 Mutual Fund', 'CAMS'), (@p1, 'J4B', 'I14 Other Fund', 'CAMS');" +
                "INSERT IGNORE INTO tbl_MFAMCBrokerMapping (sAMCCode, sBrokerCode, sUserCode) VALUES (@p0, 'ARN-I14', 'I14U');" +
                "INSERT IGNORE INTO tbl_MFOptionMaster (sOptionCode, sOptionName) VALUES ('GR', 'Growth');" +
                "CREATE TEMPORARY TABLE t SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE sAMCCode IN (@p0, @p1);" +
                string.Concat(new[] { "TransactionType", "FundDetails", "InvestmentDetails", "Purchase", "Redeem", "Others", "SIP", "SWP", "STP", "Frequency", "Switch", "Master" }
                    .Select(t => "DELETE FROM tbl_MFScheme" + t + " WHERE nSchemeCode IN (SELECT nSchemeCode FROM t);")), Amc, OtherAmc);
            // Each run submits new schemes, so the codes can differ between runs.
            Fund1 = NewScheme(Amc, "I14S1", "I14 Fund One");
            Fund2 = NewScheme(Amc, "I14S2", "I14 Fund Two");
            FundB = NewScheme(OtherAmc, "I14B1", "I14 Other Fund One");
            // Today's NAVs are 25, 12.5 and 10. Any earlier holdings of the client are replaced by
            // 100 units of Fund1 on exchange 1.
            Sql(Mf, "INSERT INTO tbl_MFNAVDetails (nSchemeCode, dtNAVDate, nNAV) VALUES (@p0, CURDATE(), 25), (@p1, CURDATE(), 12.5), (@p2, CURDATE(), 10);" +
                "INSERT IGNORE INTO tbl_MFFolio (sAMCCode, sFolioNo, sUserId, sGroupId) VALUES (@p3, @p4, @p5, @p6);" +
                "DELETE FROM tbl_MFUnitHolding WHERE sUserId = @p5;" +
                "INSERT INTO tbl_MFUnitHolding (sUserId, sGroupId, nExchangeCode, sAMCCode, nSchemeCode, sFolioNo, nBalanceUnits) VALUES (@p5, @p6, 1, @p3, @p0, @p4, 100)",
                Fund1, Fund2, FundB, Amc, Folio, Client, Group);
            // ON DUPLICATE KEY UPDATE sets KYC back to 'Y' when the client already exists.
            Sql(Wa, "INSERT INTO tbl_WAUserMaster (sUserId, sGroupId, sApplicantId, sFirstName, sKYC) VALUES (@p0, @p1, 'I14A1', 'I14 Client', 'Y') ON DUPLICATE KEY UPDATE sKYC = 'Y';" +
                "INSERT IGNORE INTO tbl_WAUserBankDetails (sApplicantId, sAccountNo, sBankId, sProduct, cDefaultBank) VALUES ('I14A1', '1400001', 'I14BANK', '8', 'Y')", Client, Group);
        }

        internal static string NewScheme(string amc, string amcSchemeCode, string name, string isin = "")
        {
            // A monthly frequency with starting dates "LBD|5", a 500 minimum and 6 installments.
            // It is shared by SIP and STP.
            var frequencies = new System.Collections.Generic.List<MFManager.SchemeFrequencyTemplate> { new MFManager.SchemeFrequencyTemplate { Frequency = "M", StartDates = "LBD|5", MinAmount = "500", MinInstallments = "6" } };
            // Existing investors need at least 1000 in multiples of 100, which the refused 500
            // purchase relies on. STPOutFixedFlag 1 with STPOutCapAppFlag 0 is what the STP
            // refusal test relies on.
            SchemeMaster scheme = new SchemeMaster(Mf)
            {
                AMCSchemeCode = amcSchemeCode, SchemeName = name, AMCCode = amc, OptionCode = "GR", ISIN = isin, Status = "1", StartDate = "02-Jan-2020 10:00", EndDate = "31-Dec-2097 15:00",
                PurchaseFlag = "1", RedeemFlag = "1", SIPFlag = "1", SWPFlag = "0", STPFlag = "1", SwitchFlag = "1",
                PurchaseCutOffTime = "15:00", MinPurchaseAmountNewInvestors = "5000", MinPurchaseMulAmountNewInvestors = "1",
                MinPurchaseAmountExistingInvestors = "1000", MinPurchaseMulAmountExistingInvestors = "100",
                RedeemCutOffTime = "15:00", MinRedemptionAmount = "500", RedemptionMulAmount = "1", MinBalanceAmount = "0", MinRedSettlementDays = "3",
                SIPMinEligibleAmount = "500", SIPFrequenciesDetails = frequencies, STPOutFixedFlag = "1", STPOutCapAppFlag = "0", STPInFlag = "1", STPFrequenciesDetails = frequencies,
                SwitchIn = true, SwitchOut = true, MinSwitchSettlementDays = "3", SwitchCutoffTime = "15:00"
            };
            Assert.True(scheme.SubmitSchemeDetails("A", 0).ResponseStatus);
            // SchemeCode is read only after a successful submit.
            return scheme.SchemeCode;
        }

        // The client's MF funds (rupees) set afresh, and what stands.
        internal static void SetFunds(double rupees, string client = Client, string group = Group)
        {
            // The request is cleared and then inserted with rupees × 100, e.g. 10000 becomes
            // 1000000. Funds reads the balance back in rupees.
            Sql(Pg, "DELETE FROM tbl_PGFundAllocationRequest WHERE sClientId = @p0; CALL stp_PGInsertFundAllocationRequest(8, @p0, @p1, 'I14OPEN', 'MF', '', @p2)", client, rupees * 100, group);
        }

        internal static double Funds(string client = Client, string group = Group) { return new clsFundAllocation().ProductBalance(Pg, client, 8, group, Pg, ""); }

        internal static TransactionDetails Order(string type, string scheme, double amount = 0)
        {
            // TransactionMode "1" places a new order, and Placed expects MF46 for it. Mode "2" is
            // the modification that expects MF145.
            return new TransactionDetails { UserId = Client, GroupId = Group, ExchangeCode = 1, AMCCode = Amc, SchemeCode = scheme, TransactionType = type,
                TransactionMode = "1", AllocationMode = "P", FolioNo = Folio, Amount = amount, AdminWAUserId = "7", EUINCode = "", EUINDeclaration = "" };
        }

        internal static TransactionDetails Placed(TransactionDetails order)
        {
            GenericResponse response = MFManager.SubmitTransaction(order, false);
            Assert.True(response.ResponseStatus, string.Join("; ", response.Messages));
            Assert.Contains(MsgManager.GetMsgCodeValue(order.TransactionMode == "2" ? "MF145" : "MF46"), response.Messages);
            // Reloads the order by the TransactionSeqNo that SubmitTransaction left on the order
            // object.
            return new TransactionDetails(order.TransactionSeqNo, order.TransactionType, Mf);
        }

        static MessageQueue Alerts()
        {
            string path = MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH;
            // Creating a missing queue lets Receive wait for a message instead of failing on an
            // absent queue.
            if (!MessageQueue.Exists(path)) MessageQueue.Create(path);
            return new MessageQueue(path);
        }

        internal static void DrainAlerts()
        {
            // The loop ends at the first 100 ms wait that yields nothing.
            using (MessageQueue queue = Alerts()) while (NextAlert(queue, 100) != null) { }
        }

        // The next alert (label: body) within the time given, null when none comes.
        internal static string NextAlert(MessageQueue queue = null, int milliseconds = 5000)
        {
            // The queue is opened and disposed here only when none is passed in. A queue passed in
            // stays open for the caller.
            using (MessageQueue own = queue == null ? Alerts() : null)
            {
                // Receive throws MessageQueueException when the wait times out, and that becomes
                // null.
                try
                {
                    Message message = (queue ?? own).Receive(TimeSpan.FromMilliseconds(milliseconds));
                    // The position is reset so the body is read from its start, as ASCII.
                    message.BodyStream.Position = 0;
                    return message.Label + ": " + new StreamReader(message.BodyStream, System.Text.Encoding.ASCII).ReadToEnd();
                }
                catch (MessageQueueException) { return null; }
            }
        }

        /// <summary>
        /// Counts only orders in Fund1 and Fund2, which includes both legs of a switch.
        /// </summary>
        static int OrderCount() { return Convert.ToInt32(SqlScalar(Mf, "SELECT COUNT(*) FROM tbl_MFTransaction WHERE nSchemeCode IN (@p0, @p1)", Fund1, Fund2)); }

        // An order refused with the message given: nothing saved, no funds moved.
        static GenericResponse Refused(TransactionDetails order, string message)
        {
            // Snapshots are taken before the submit so the check after it shows that nothing
            // changed.
            int orders = OrderCount();
            double funds = Funds();
            GenericResponse response = MFManager.SubmitTransaction(order, false);
            Assert.False(response.ResponseStatus);
            Assert.Contains(message, response.Messages);
            // Both snapshots are compared as doubles, the order count promoted from int.
            Assert.Equal(new[] { orders, funds }, new[] { OrderCount(), Funds() });
            return response;
        }

        [Fact]
        public void PlacesAPurchaseARedeemASIPAndASwitch()
        {
            SetFunds(10000);
            DrainAlerts();
            // The purchase of 6000 blocks funds: 10000 − 6000 = 4000. It is placed with status 1
            // and purchase type A.
            TransactionDetails purchase = Placed(Order("P", Fund1, 6000));
            Assert.Equal(new object[] { 6000.0, 1, Folio, "A", "I14 Fund One" }, new object[] { purchase.Amount, purchase.OrderStatus, purchase.FolioNo, purchase.PurchaseType, purchase.SchemeName });
            Assert.Equal(4000, Funds());
            // The alert label is MFPURCHASE, and its body starts with pipe-separated fields: the
            // status, client, group, type, scheme name and amount.
            Assert.StartsWith("MFPURCHASE: 1|I14C1|I14GRP|P|I14 Fund One|6000|", NextAlert());

            // 500 is below the 1000 minimum that NewScheme sets for existing investors, and the
            // message names 1000.
            Refused(Order("P", Fund1, 500), MsgManager.GetMsgCodeValue("MF44") + " : " + MFCommonMethods.FormatAmount(1000));

            TransactionDetails redeem = Order("R", Fund1);
            redeem.RedeemOption = "1";
            redeem.Units = 40;
            // A redemption by units (RedeemOption "1") of 40. It does not change the funds, which
            // stay at 4000 below.
            Assert.Equal(40, Placed(redeem).Units);

            // The scheme's SIP dates are the last business day and the 5th: a holiday on the month's
            // last weekday moves the last business day to the weekday before.
            DateTime last = new DateTime(2096, 3, 31);
            while (last.DayOfWeek == DayOfWeek.Saturday || last.DayOfWeek == DayOfWeek.Sunday) last = last.AddDays(-1);
            // before1 is the weekday before last: a Monday steps back 3 days to Friday, any other
            // weekday steps back 1 day.
            DateTime before1 = last.AddDays(last.DayOfWeek == DayOfWeek.Monday ? -3 : -1);
            // With last made a holiday, before1 becomes the month's last business day.
            Sql(Mf, "INSERT IGNORE INTO tbl_MFNonBusinessDayMaster VALUES (@p0, 'I14 holiday')", last);
            TransactionDetails sip = Order("SIP", Fund1, 1000);
            sip.SIPInitialOrder = true;
            sip.Frequency = "M";
            sip.EnrolmentPeriod = 12;
            sip.RemainingDues = 11;
            sip.StartingDate = last.ToString("dd/MM/yyyy");
            // The holiday is no longer an allowed SIP date, and the message spells out the
            // scheme's dates in text form.
            Refused(sip, MsgManager.GetMsgCodeValue("MF28") + " : " + MFCommonMethods.ConvertSchemeDatesToText("LBD|5"));
            sip.StartingDate = before1.ToString("dd/MM/yyyy");
            TransactionDetails registered = Placed(sip);
            // The first installment falls one month after the start, and the dates come back
            // formatted as dd-MM-yyyy.
            Assert.Equal(new object[] { "M", 12, 11, before1.ToString("dd-MM-yyyy"), before1.AddMonths(1).ToString("dd-MM-yyyy") },
                new object[] { registered.Frequency, registered.EnrolmentPeriod, registered.RemainingDues, registered.StartingDate, registered.InstallmentDate });
            // The holiday is removed so it does not stay in tbl_MFNonBusinessDayMaster after the
            // test.
            Sql(Mf, "DELETE FROM tbl_MFNonBusinessDayMaster WHERE dtNonBusinessDate = @p0", last);

            // SO switches 10 units out of Fund1 into Fund2, and the placed order names the target
            // scheme.
            TransactionDetails switchOut = Order("SO", Fund1);
            switchOut.InSchemeCode = Fund2;
            switchOut.SwitchOption = "1";
            switchOut.Units = 10;
            TransactionDetails placedSwitch = Placed(switchOut);
            Assert.Equal(new[] { "I14 Fund Two", Fund2 }, new[] { placedSwitch.TargetSchemeName, placedSwitch.InSchemeCode });
            // The redemption, SIP and switch block no funds.
            Assert.Equal(4000, Funds());
            // No further alert follows the purchase alert that was read above.
            Assert.Null(NextAlert(null, 300));
        }

        [Fact]
        public void RefusesAPurchaseThatTheFundsDoNotCover()
        {
            SetFunds(1000);
            // The 2000 purchase exceeds the 1000 in funds, and the MF39 message names the 1000
            // available.
            Refused(Order("P", Fund1, 2000), MsgManager.GetMsgCodeValue("MF39") + " : " + MFCommonMethods.FormatAmount(1000));
        }

        [Fact]
        public void UploadsOrdersAndLogsTheRowOfAClientThatDoesNotExist()
        {
            SetFunds(10000);
            int before = OrderCount();
            DataSet details = new DataSet();
            DataTable clients = details.Tables.Add();
            foreach (string column in new[] { "sUserId", "sGroupId", "nProductCode", "nStatus" }) clients.Columns.Add(column);
            clients.Rows.Add(Client, Group, 8, 1);
            // This exchange table holds only nExchangeCode, with no mask or name columns.
            details.Tables.Add().Columns.Add("nExchangeCode", typeof(int));
            foreach (int exchange in new[] { 1, 2, 3 }) details.Tables[1].Rows.Add(exchange);
            string name = "i14" + Guid.NewGuid().ToString("N"), file = Path.Combine(Path.GetTempPath(), name + ".csv");
            string log = Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH, name + ".txt");
            // Row 3 is a switch of 5 units into I14S2, and row 4 names a client that is missing
            // from the details.
            File.WriteAllLines(file, new[] {
                "Client,Group,Exchange,AMC,Scheme,Option,Type,PurchaseType,Mode,Folio,RedeemSwitch,Amount,Start,Frequency,Period,STPOption,InScheme,InOption,EUINDeclaration,EUIN",
                "I14C1,I14GRP,1,I14AMC,I14S1,GR,P,A,P,I14F1,,2000,,,,,,,,",
                "I14C1,I14GRP,1,I14AMC,I14S1,GR,Switch,,P,I14F1,1,5,,,,,I14S2,GR,,",
                "I14NOBODY,I14GRP,1,I14AMC,I14S1,GR,P,A,P,I14F1,,2000,,,,,,,," });
            GenericResponse response = MFManager.ImportFiles("ORDERUPLOAD", file, "", "", name, Mf, "I14ADMIN", details, "", "7", false, "127.0.0.1", "127.0.0.1", "");
            string text = File.ReadAllText(log);
            File.Delete(file);
            File.Delete(log);
            Assert.Equal(new[] { 3, 2, 1 }, new[] { response.TotalRecords, response.SucessRecords, response.FailedRecords });
            Assert.Contains("====== FOR ROW : 4 ========\r\n - " + MsgManager.GetMsgCodeValue("WAMF407"), text);
            // Row 2, the first purchase, leaves nothing in the log.
            Assert.DoesNotContain("FOR ROW : 2", text);
            // before + 3: one order for the purchase and two for the switch's out and in legs.
            Assert.Equal(before + 3, OrderCount());
            // Only the 2000 purchase takes funds: 10000 − 2000 = 8000.
            Assert.Equal(8000, Funds());
        }

        [Fact]
        public void LoadsCancelsAndRejectsOrders()
        {
            SetFunds(10000);
            DrainAlerts();
            TransactionDetails purchase = Placed(Order("P", Fund1, 2000));
            Assert.True(purchase.IsDetailsRetrieved);
            Assert.Equal(new object[] { Client, Group, Amc, "P", 2000.0, 1 }, new object[] { purchase.UserId, purchase.GroupId, purchase.AMCCode, purchase.TransactionType, purchase.Amount, purchase.OrderStatus });
            NextAlert();
            Assert.Equal(8000, Funds());
            // Status 3 cancels the order, answering MF9. The reloaded order has status 4 and the
            // 2000 goes back to the funds.
            GenericResponse cancel = purchase.CancelOrRejectTransaction(3, "", "", Mf, false, "", "MFI");
            Assert.Equal(MsgManager.GetMsgCodeValue("MF9"), cancel.Messages.Single());
            Assert.Equal(4, new TransactionDetails(purchase.TransactionSeqNo, "P", Mf).OrderStatus);
            Assert.Equal(10000, Funds());
            Assert.StartsWith("MFPURCHASE: 6|I14C1|I14GRP|P|I14 Fund One|2000|0|", NextAlert());
            // Rejecting (5) the order that was already cancelled answers MF11 instead of MF10.
            Assert.Equal(MsgManager.GetMsgCodeValue("MF11"), purchase.CancelOrRejectTransaction(5, "7", "Late", Mf, false, "").Messages.Single());

            TransactionDetails exported = Placed(Order("P", Fund1, 3000));
            NextAlert();
            // Status 2 is set directly on the order, and the reject that follows answers MF10.
            Sql(Mf, "UPDATE tbl_MFTransaction SET nOrderStatus = 2 WHERE nTransactionNo = @p0", exported.TransactionSeqNo);
            exported = new TransactionDetails(exported.TransactionSeqNo, "P", Mf);
            Assert.Equal(MsgManager.GetMsgCodeValue("MF10"), exported.CancelOrRejectTransaction(5, "7", "Cheque returned", Mf, false, "EX14").Messages.Single());
            Assert.Equal(5, new TransactionDetails(exported.TransactionSeqNo, "P", Mf).OrderStatus);
            // The rejection stores its reason and the exchange order number EX14 on the
            // transaction.
            Assert.Equal("Cheque returned|EX14", SqlScalar(Mf, "SELECT CONCAT(sRejectionReason, '|', sExchOrderNo) FROM tbl_MFTransaction WHERE nTransactionNo = @p0", exported.TransactionSeqNo));
            Assert.Equal(10000, Funds());
            Assert.Equal("MFPURCHASE: 4|I14C1|I14GRP|P|I14 Fund One|3000|I14F1|I14 Mutual Fund|Cheque returned|", NextAlert());

            TransactionDetails switchOut = Order("SO", Fund1);
            switchOut.InSchemeCode = Fund2;
            switchOut.SwitchOption = "1";
            switchOut.Units = 10;
            TransactionDetails placedSwitch = Placed(switchOut);
            Assert.Equal(MsgManager.GetMsgCodeValue("MF9"), placedSwitch.CancelOrRejectTransaction(3, "7", "", Mf, false, "").Messages.Single());
            // Cancelling the switch-out leg also sets its in leg to status 4.
            Assert.Equal(new[] { 4, 4 }, new[] { placedSwitch.TransactionSeqNo, placedSwitch.InTransactionSeqNo }.Select(n => new TransactionDetails(n, "", Mf).OrderStatus));
            Assert.Null(NextAlert(null, 300));
        }

        [Fact]
        public void AlertsAModifiedOrderAndNothingWhenItsFlagIsOff()
        {
            SetFunds(10000);
            DrainAlerts();
            TransactionDetails order = Order("P", Fund1, 2000);
            Placed(order);
            NextAlert();
            // Resubmitting with mode "2" modifies the same order. The funds end at 10000 − 3000 =
            // 7000, so the 3000 replaces the 2000 rather than adding to it.
            order.TransactionMode = "2";
            order.Amount = 3000;
            Assert.Equal(3000, Placed(order).Amount);
            Assert.Equal(7000, Funds());
            // The modification alert carries both the old amount of 2000 and the new amount of
            // 3000.
            Assert.StartsWith("MFPURCHASE: 5|I14C1|I14GRP|P|I14 Fund One|2000|3000|0|0|", NextAlert());
            Part005MastersTests.SetSetting("MF_PURCHASE_ORDER_PLACED", "OFF");
            Part005MastersTests.SetSetting("MF_PURCHASE_ORDER_MODIFIED", "OFF");
            // The finally block turns both settings back on even if an assertion fails.
            try
            {
                MFManager.SendNewAndModOrdMsgToeBuzz(order);
                order.TransactionMode = "1";
                MFManager.SendNewAndModOrdMsgToeBuzz(order);
                Assert.Null(NextAlert(null, 500));
            }
            finally
            {
                Part005MastersTests.SetSetting("MF_PURCHASE_ORDER_PLACED", "ON");
                Part005MastersTests.SetSetting("MF_PURCHASE_ORDER_MODIFIED", "ON");
            }
        }

        // An STP of capital appreciation out of a scheme that offers only fixed STPs, into another AMC's scheme.
        [Fact]
        public void RefusesAnSTPIntoAnotherAMCAndOneOfCapitalAppreciationWhereOnlyFixedIsOffered()
        {
            TransactionDetails stp = Order("TO", Fund1, 1000);
            stp.InSchemeCode = FundB;
            // "C" is converted to the capital appreciation option, which Fund1 does not offer for
            // STPs.
            stp.Option = OrderUpload.ConvertOption("C");
            stp.Frequency = "M";
            stp.EnrolmentPeriod = 12;
            stp.StartingDate = "05/01/2096";
            GenericResponse response = Refused(stp, MsgManager.GetMsgCodeValue("MF87"));
            // Both MF87 and MF149 come back, and the registrar message does not.
            Assert.Contains(MsgManager.GetMsgCodeValue("MF149"), response.Messages);
            Assert.DoesNotContain("RTA Code is either invalid or inActive", response.Messages);
        }

        // Orders of a registrar that has no export file layout are not exported.
        [Fact]
        public void ExportForARegistrarWithoutAFileLayoutFails()
        {
            DataTable orders = new DataTable();
            orders.Columns.Add("nTransactionNo");
            orders.Rows.Add("1");
            // I14RTA has no export file layout, so the export answers false.
            Assert.False(new TransactionDetails().ExportTransaction("I14RTA", "", "I14EXPORT", "", "", "", "", "", 0, "7", "", orders, true, "", Mf, "", "", "", "", "", "").ResponseStatus);
        }

        // A registrar whose file takes every record; it keeps each record's NRI account and guardian birth date.
        class KeepingRTA : RTA
        {
            /// <summary>
            /// Holds one "NRI|guardian DOB" entry for each call to InsertTransaction.
            /// </summary>
            public readonly System.Collections.Generic.List<string> Kept = new System.Collections.Generic.List<string>();
            /// <summary>
            /// ExportTrans is set here because InsertTransaction reads it.
            /// </summary>
            public KeepingRTA() { ExportTrans = new ExportTransaction(); }
            /// <summary>
            /// Returns true without writing any file.
            /// </summary>
            protected override bool CreateExportFiles(string strAMCCode, string strTransactionType, DataTable dtTransList) { return true; }
            protected override GenericResponse InsertTransaction(string strAMCCode, DataRow drExportTransaction, string strConnectionString, string strFileTransactionType)
            {
                // Records the values that ExportTrans holds at the moment each record is inserted.
                Kept.Add(ExportTrans.NRI_SF + "|" + ExportTrans.GuardianDOB);
                return new GenericResponse { ResponseStatus = false };
            }
        }

        // An NRI minor's purchase, then a resident adult's: the second record has no NRI account and no guardian.
        [Fact]
        public void ExportGivesEachRecordOnlyItsOwnNRIAccountAndGuardian()
        {
            // The procedure's result supplies the columns, and the test rows are added to that
            // table.
            DataTable orders = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(Mf).ExecuteDataSet("stp_MFGetExportTransactionDetails", "I14NONE", "P", "", "", 0, "", "", "").Tables[0];
            // Each array gives the tax status, account, birth date and guardian birth date. The
            // second has an empty guardian birth date.
            foreach (string[] row in new[] { new[] { "21", "NRI001", "01/01/2015", "02/02/1980" }, new[] { "01", "RES001", "01/01/1980", "" } })
            {
                DataRow order = orders.NewRow();
                order["sTransactionType"] = "P";
                order["sFTTaxStatus"] = row[0];
                order["sAccountNo"] = row[1];
                order["sDOB"] = row[2];
                order["sGDOB"] = row[3];
                orders.Rows.Add(order);
            }
            KeepingRTA rta = new KeepingRTA();
            rta.ExportTransaction(Amc, orders, "7", "i14" + Guid.NewGuid().ToString("N"), Mf, "1");
            // "|" shows that both fields are empty for the second record.
            Assert.Equal(new[] { "NRI001|02/02/1980", "|" }, rta.Kept);
        }

        // A registrar whose NCT file has none of the five change layouts.
        class NoNCTLayoutsRTA : RTA
        {
            /// <summary>
            /// Returns true without adding any change layout.
            /// </summary>
            protected override bool CreateNCTFile(string strAMCCode) { return true; }
        }

        // Each NCT section that the registrar has no layout for is skipped, not counted as failed rows.
        [Fact]
        public void NCTExportSkipsTheSectionsARegistrarHasNoLayoutFor()
        {
            DataSet changes = new DataSet();
            // Five sections, each with one row for the client.
            for (int i = 0; i < 5; i++)
            {
                DataTable section = changes.Tables.Add();
                section.Columns.Add("sUserId");
                section.Columns.Add("sGroupId");
                section.Rows.Add(Client, Group);
            }
            GenericResponse response = new NoNCTLayoutsRTA().ExportNCT(Amc, changes, "7", "i14" + Guid.NewGuid().ToString("N"), Mf, "1");
            // All three counts stay at zero: no section's rows are counted as passed or failed.
            Assert.Equal(new[] { 0, 0, 0 }, new[] { response.TotalRecords, response.SucessRecords, response.FailedRecords });
        }
    }
}
