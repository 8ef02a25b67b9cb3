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
    public class Part005SchemeTests
    {
        const string Amc = "I12AMC";
        static readonly string Mf = GenericConfigManager.MF_CONN_STRING;

        // Runs SQL of a test's own (setup, cleanup) with its values as parameters @p0, @p1, ...
        internal static void Sql(string connection, string text, params object[] values)
        {
            using (MySqlConnection c = new MySqlConnection(connection))
            using (MySqlCommand command = new MySqlCommand(text, c))
            {
                c.Open();
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                command.ExecuteNonQuery();
            }
        }

        // The masters a scheme of these tests names, and no scheme of the AMC.
        static void FreshAmc(string amc, string amcAmcCode)
        {
            Sql(Mf, "INSERT IGNORE INTO tbl_MFAMCMaster (sAMCCode, sAMCAMCCode, sAMCName, sRTACode, sTransferFlag) VALUES (@p0, @p1, 'I12 Mutual Fund', 'I12RTA', 1);" +
                "INSERT IGNORE INTO tbl_MFPlanMaster (sPlanCode, sPlanName) VALUES ('I12PLAN', 'I12 Plan');" +
                "INSERT IGNORE INTO tbl_MFOptionMaster (sOptionCode, sOptionName) VALUES ('GR', 'Growth');" +
                "INSERT IGNORE INTO tbl_MFSubOptionMaster (sSubOptionCode, sSubOptionName) VALUES ('I12SUB', 'I12 Open ended');" +
                "CREATE TEMPORARY TABLE t SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE sAMCCode = @p0;" +
                string.Concat(new[] { "TransactionType", "FundDetails", "InvestmentDetails", "Purchase", "Redeem", "Others", "SIP", "SWP", "STP", "Frequency", "Switch", "Master" }
                    .Select(t => "DELETE FROM tbl_MFScheme" + t + " WHERE nSchemeCode IN (SELECT nSchemeCode FROM t);")), amc, amcAmcCode);
        }

        static List<MFManager.SchemeFrequencyTemplate> Frequencies(string frequency, string dates, string amount, string installments)
        {
            return new List<MFManager.SchemeFrequencyTemplate> { new MFManager.SchemeFrequencyTemplate { Frequency = frequency, StartDates = dates, MinAmount = amount, MinInstallments = installments } };
        }

        static SchemeMaster NewScheme(string amcSchemeCode, string name, string isin)
        {
            return new SchemeMaster(Mf)
            {
                AMCSchemeCode = amcSchemeCode, SchemeName = name, AMCCode = Amc, PlanCode = "I12PLAN", OptionCode = "GR", SubOptionCode = "I12SUB",
                Status = "1", ISIN = isin, StartDate = "02-Jan-2097 10:00", EndDate = "31-Dec-2097 15:00", UnitFaceValue = "10", FundManager = "I12 Manager",
                PurchaseFlag = "1", RedeemFlag = "1", SIPFlag = "1", SWPFlag = "1", STPFlag = "1", SwitchFlag = "1",
                PurchaseCutOffTime = "15:00", MinPurchaseAmountNewInvestors = "5000", MinPurchaseMulAmountNewInvestors = "1",
                MinPurchaseAmountExistingInvestors = "1000", MinPurchaseMulAmountExistingInvestors = "100",
                RedeemCutOffTime = "15:00", MinRedemptionAmount = "500", RedemptionMulAmount = "1", MinBalanceAmount = "0", MinRedSettlementDays = "3",
                SIPMinEligibleAmount = "500", SIPFrequenciesDetails = Frequencies("M", "1,15", "500", "12"),
                SWPFixedFlag = "1", SWPCapAppFlag = "0", SWPFrequenciesDetails = Frequencies("Q", "5", "1000", "4"),
                STPOutFixedFlag = "1", STPOutCapAppFlag = "0", STPInFlag = "1", STPFrequenciesDetails = Frequencies("W", "2", "1000", "6"),
                SwitchIn = true, SwitchOut = true, MinSwitchSettlementDays = "3", SwitchCutoffTime = "15:00", HoldingMode = "Single"
            };
        }

        static decimal Amount(string value) { return decimal.Parse(value, CultureInfo.InvariantCulture); }

        [Fact]
        public void SavesOneSchemeAndReadsItBack()
        {
            FreshAmc(Amc, "I12");
            SchemeMaster scheme = NewScheme("I12S1", "I12 Equity Fund", "INI12S000011");
            GenericResponse add = scheme.SubmitSchemeDetails("A", 0);
            Assert.Equal(MsgManager.GetMsgCodeValue("MF40"), add.Messages.Single());
            Assert.True(add.ResponseStatus);
            string code = scheme.SchemeCode;

            scheme.SchemeName = "I12 Equity Fund Direct";
            scheme.MinPurchaseAmountExistingInvestors = "2000";
            scheme.SIPFrequenciesDetails = Frequencies("M", "1,10,20", "1000", "6");
            GenericResponse edit = scheme.SubmitSchemeDetails("E", 0);
            Assert.Equal(MsgManager.GetMsgCodeValue("MF43"), edit.Messages.Single());

            SchemeMaster loaded = new SchemeMaster(Mf);
            Assert.True(loaded.GetSchemeDetails(code, "", 2).ResponseStatus);
            Assert.Equal(new[] { "I12 Equity Fund Direct", "I12 Mutual Fund", "I12 Plan", "INI12S000011", "NSE" },
                new[] { loaded.SchemeName, loaded.AMCName, loaded.PlanName, loaded.ISIN, loaded.ExchangeName });
            Assert.Equal(new[] { 2000m, 100m, 5000m }, new[] { loaded.MinPurchaseAmountExistingInvestors, loaded.MinPurchaseMulAmountExistingInvestors, loaded.MinPurchaseAmountNewInvestors }.Select(Amount));
            Assert.Equal(new DateTime(2097, 1, 2, 10, 0, 0), DateTime.Parse(loaded.StartDate));
            Assert.Equal(new[] { "1", "1", "1", "1", "1", "1" }, new[] { loaded.PurchaseFlag, loaded.RedeemFlag, loaded.SIPFlag, loaded.SWPFlag, loaded.STPFlag, loaded.SwitchFlag });
            Assert.Equal(new[] { "1000", "6", "1000", "1" }, new[] { loaded.SIPMinAmount, loaded.SIPMinDues, loaded.SWPAmount, loaded.STPInFlag });
            Assert.True(loaded.SwitchIn && loaded.TransferInFlagAMC);

            GenericResponse again = NewScheme("I12S1", "I12 Equity Fund", "").SubmitSchemeDetails("A", 0);
            Assert.False(again.ResponseStatus);
            Assert.Equal(MsgManager.GetMsgCodeValue("WAMF210"), again.Messages.Single());
        }
    }
}
