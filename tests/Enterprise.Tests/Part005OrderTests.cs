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
        const string Amc = "I14AMC", OtherAmc = "I14AMCB", Client = "I14C1", Group = "I14GRP", Folio = "I14F1";
        static readonly string Mf = GenericConfigManager.MF_CONN_STRING, Pg = GenericConfigManager.PG_CONN_STRING, Wa = GenericConfigManager.WEBADMIN_CONN_STRING;
        static readonly string Fund1, Fund2, FundB;

        // Two schemes of an AMC whose RTA is licensed (CAMS), one of another AMC, NAVs, a KYC-complete
        // client with a bank account, and 100 units of the first scheme in the client's folio.
        static Part005OrderTests()
        {
            Sql(Mf, "INSERT IGNORE INTO tbl_MFAMCMaster (sAMCCode, sAMCAMCCode, sAMCName, sRTACode) VALUES (@p0, 'I14', 'I14 Mutual Fund', 'CAMS'), (@p1, 'I1B', 'I14 Other Fund', 'CAMS');" +
                "INSERT IGNORE INTO tbl_MFAMCBrokerMapping (sAMCCode, sBrokerCode, sUserCode) VALUES (@p0, 'ARN-I14', 'I14U');" +
                "INSERT IGNORE INTO tbl_MFOptionMaster (sOptionCode, sOptionName) VALUES ('GR', 'Growth');" +
                "CREATE TEMPORARY TABLE t SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE sAMCCode IN (@p0, @p1);" +
                string.Concat(new[] { "TransactionType", "FundDetails", "InvestmentDetails", "Purchase", "Redeem", "Others", "SIP", "SWP", "STP", "Frequency", "Switch", "Master" }
                    .Select(t => "DELETE FROM tbl_MFScheme" + t + " WHERE nSchemeCode IN (SELECT nSchemeCode FROM t);")), Amc, OtherAmc);
            Fund1 = NewScheme(Amc, "I14S1", "I14 Fund One");
            Fund2 = NewScheme(Amc, "I14S2", "I14 Fund Two");
            FundB = NewScheme(OtherAmc, "I14B1", "I14 Other Fund One");
            Sql(Mf, "INSERT INTO tbl_MFNAVDetails (nSchemeCode, dtNAVDate, nNAV) VALUES (@p0, CURDATE(), 25), (@p1, CURDATE(), 12.5), (@p2, CURDATE(), 10);" +
                "INSERT IGNORE INTO tbl_MFFolio (sAMCCode, sFolioNo, sUserId, sGroupId) VALUES (@p3, @p4, @p5, @p6);" +
                "DELETE FROM tbl_MFUnitHolding WHERE sUserId = @p5;" +
                "INSERT INTO tbl_MFUnitHolding (sUserId, sGroupId, nExchangeCode, sAMCCode, nSchemeCode, sFolioNo, nBalanceUnits) VALUES (@p5, @p6, 1, @p3, @p0, @p4, 100)",
                Fund1, Fund2, FundB, Amc, Folio, Client, Group);
            Sql(Wa, "INSERT INTO tbl_WAUserMaster (sUserId, sGroupId, sApplicantId, sFirstName, sKYC) VALUES (@p0, @p1, 'I14A1', 'I14 Client', 'Y') ON DUPLICATE KEY UPDATE sKYC = 'Y';" +
                "INSERT IGNORE INTO tbl_WAUserBankDetails (sApplicantId, sAccountNo, sBankId, sProduct, cDefaultBank) VALUES ('I14A1', '1400001', 'I14BANK', '8', 'Y')", Client, Group);
        }

        static string NewScheme(string amc, string amcSchemeCode, string name)
        {
            var frequencies = new System.Collections.Generic.List<MFManager.SchemeFrequencyTemplate> { new MFManager.SchemeFrequencyTemplate { Frequency = "M", StartDates = "LBD|5", MinAmount = "500", MinInstallments = "6" } };
            SchemeMaster scheme = new SchemeMaster(Mf)
            {
                AMCSchemeCode = amcSchemeCode, SchemeName = name, AMCCode = amc, OptionCode = "GR", Status = "1", StartDate = "02-Jan-2020 10:00", EndDate = "31-Dec-2097 15:00",
                PurchaseFlag = "1", RedeemFlag = "1", SIPFlag = "1", SWPFlag = "0", STPFlag = "1", SwitchFlag = "1",
                PurchaseCutOffTime = "15:00", MinPurchaseAmountNewInvestors = "5000", MinPurchaseMulAmountNewInvestors = "1",
                MinPurchaseAmountExistingInvestors = "1000", MinPurchaseMulAmountExistingInvestors = "100",
                RedeemCutOffTime = "15:00", MinRedemptionAmount = "500", RedemptionMulAmount = "1", MinBalanceAmount = "0", MinRedSettlementDays = "3",
                SIPMinEligibleAmount = "500", SIPFrequenciesDetails = frequencies, STPOutFixedFlag = "1", STPOutCapAppFlag = "0", STPInFlag = "1", STPFrequenciesDetails = frequencies,
                SwitchIn = true, SwitchOut = true, MinSwitchSettlementDays = "3", SwitchCutoffTime = "15:00"
            };
            Assert.True(scheme.SubmitSchemeDetails("A", 0).ResponseStatus);
            return scheme.SchemeCode;
        }

        // The client's MF funds (rupees) set afresh, and what stands.
        static void SetFunds(double rupees)
        {
            Sql(Pg, "DELETE FROM tbl_PGFundAllocationRequest WHERE sClientId = @p0; CALL stp_PGInsertFundAllocationRequest(8, @p0, @p1, 'I14OPEN', 'MF', '', @p2)", Client, rupees * 100, Group);
        }

        static double Funds() { return new clsFundAllocation().ProductBalance(Pg, Client, 8, Group, Pg, ""); }

        static TransactionDetails Order(string type, string scheme, double amount = 0)
        {
            return new TransactionDetails { UserId = Client, GroupId = Group, ExchangeCode = 1, AMCCode = Amc, SchemeCode = scheme, TransactionType = type,
                TransactionMode = "1", AllocationMode = "P", FolioNo = Folio, Amount = amount, AdminWAUserId = "7", EUINCode = "", EUINDeclaration = "" };
        }

        static TransactionDetails Placed(TransactionDetails order)
        {
            GenericResponse response = MFManager.SubmitTransaction(order, false);
            Assert.True(response.ResponseStatus, string.Join("; ", response.Messages));
            Assert.Contains(MsgManager.GetMsgCodeValue(order.TransactionMode == "2" ? "MF145" : "MF46"), response.Messages);
            return new TransactionDetails(order.TransactionSeqNo, order.TransactionType, Mf);
        }

        static MessageQueue Alerts()
        {
            string path = MFConfigManager.MF_EBUZZ_MSMQ_INBOUND_PATH;
            if (!MessageQueue.Exists(path)) MessageQueue.Create(path);
            return new MessageQueue(path);
        }

        static void DrainAlerts()
        {
            using (MessageQueue queue = Alerts()) while (NextAlert(queue, 100) != null) { }
        }

        // The next alert (label: body) within the time given, null when none comes.
        static string NextAlert(MessageQueue queue = null, int milliseconds = 5000)
        {
            using (MessageQueue own = queue == null ? Alerts() : null)
            {
                try
                {
                    Message message = (queue ?? own).Receive(TimeSpan.FromMilliseconds(milliseconds));
                    message.BodyStream.Position = 0;
                    return message.Label + ": " + new StreamReader(message.BodyStream, System.Text.Encoding.ASCII).ReadToEnd();
                }
                catch (MessageQueueException) { return null; }
            }
        }

        static int OrderCount() { return Convert.ToInt32(SqlScalar(Mf, "SELECT COUNT(*) FROM tbl_MFTransaction WHERE nSchemeCode IN (@p0, @p1)", Fund1, Fund2)); }

        [Fact]
        public void PlacesAPurchaseARedeemASIPAndASwitch()
        {
            SetFunds(10000);
            DrainAlerts();
            TransactionDetails purchase = Placed(Order("P", Fund1, 6000));
            Assert.Equal(new object[] { 6000.0, 1, Folio, "A", "I14 Fund One" }, new object[] { purchase.Amount, purchase.OrderStatus, purchase.FolioNo, purchase.PurchaseType, purchase.SchemeName });
            Assert.Equal(4000, Funds());
            Assert.StartsWith("MFPURCHASE: 1|I14C1|I14GRP|P|I14 Fund One|6000|", NextAlert());

            int before = OrderCount();
            GenericResponse small = MFManager.SubmitTransaction(Order("P", Fund1, 500), false);
            Assert.False(small.ResponseStatus);
            Assert.Contains(MsgManager.GetMsgCodeValue("MF44") + " : " + MFCommonMethods.FormatAmount(1000), small.Messages);
            Assert.Equal(before, OrderCount());
            Assert.Equal(4000, Funds());

            TransactionDetails redeem = Order("R", Fund1);
            redeem.RedeemOption = "1";
            redeem.Units = 40;
            Assert.Equal(40, Placed(redeem).Units);

            // The scheme's SIP dates are the last business day and the 5th: a holiday on the month's
            // last weekday moves the last business day to the weekday before.
            DateTime last = new DateTime(2096, 3, 31);
            while (last.DayOfWeek == DayOfWeek.Saturday || last.DayOfWeek == DayOfWeek.Sunday) last = last.AddDays(-1);
            DateTime before1 = last.AddDays(last.DayOfWeek == DayOfWeek.Monday ? -3 : -1);
            Sql(Mf, "INSERT IGNORE INTO tbl_MFNonBusinessDayMaster VALUES (@p0, 'I14 holiday')", last);
            TransactionDetails sip = Order("SIP", Fund1, 1000);
            sip.SIPInitialOrder = true;
            sip.Frequency = "M";
            sip.EnrolmentPeriod = 12;
            sip.RemainingDues = 11;
            sip.StartingDate = last.ToString("dd/MM/yyyy");
            GenericResponse onHoliday = MFManager.SubmitTransaction(sip, false);
            Assert.False(onHoliday.ResponseStatus);
            Assert.Contains(onHoliday.Messages, m => m.StartsWith(MsgManager.GetMsgCodeValue("MF28")));
            sip.StartingDate = before1.ToString("dd/MM/yyyy");
            TransactionDetails registered = Placed(sip);
            Assert.Equal(new object[] { "M", 12, 11, before1.ToString("dd-MM-yyyy"), before1.AddMonths(1).ToString("dd-MM-yyyy") },
                new object[] { registered.Frequency, registered.EnrolmentPeriod, registered.RemainingDues, registered.StartingDate, registered.InstallmentDate });
            Sql(Mf, "DELETE FROM tbl_MFNonBusinessDayMaster WHERE dtNonBusinessDate = @p0", last);

            TransactionDetails switchOut = Order("SO", Fund1);
            switchOut.InSchemeCode = Fund2;
            switchOut.SwitchOption = "1";
            switchOut.Units = 10;
            TransactionDetails placedSwitch = Placed(switchOut);
            Assert.Equal(new[] { "I14 Fund Two", Fund2 }, new[] { placedSwitch.TargetSchemeName, placedSwitch.InSchemeCode });
            Assert.Equal(4000, Funds());
            Assert.Null(NextAlert(null, 300));
        }

        [Fact]
        public void RefusesAPurchaseThatTheFundsDoNotCover()
        {
            SetFunds(1000);
            int before = OrderCount();
            GenericResponse response = MFManager.SubmitTransaction(Order("P", Fund1, 2000), false);
            Assert.False(response.ResponseStatus);
            Assert.Contains(MsgManager.GetMsgCodeValue("MF39") + " : " + MFCommonMethods.FormatAmount(1000), response.Messages);
            Assert.Equal(before, OrderCount());
            Assert.Equal(1000, Funds());
        }
    }
}
