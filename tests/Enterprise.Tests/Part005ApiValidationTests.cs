/*
 * Checks the REST request validators of MFRestAPIValidation against requests built here. Each test
 * builds a JSON query with Query, which holds the session fields, any extra top-level fields and a
 * Request body. It passes that query, plus small DataTables built by Table where a validator needs
 * them, to one validator method. Errors runs the call on a new validator and checks its isValid
 * flag against the expected outcome. Good then requires an empty error list. Bad requires each
 * listed message to be among the errors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LORVETRO.MutualFundBL;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests
{
    // 005's REST API validators (MFRestAPIValidation), group by group: a good request gives no errors,
    // one with the mistakes each checks gives their messages. The master tables are the host's.
    public class Part005ApiValidationTests
    {
        /// <summary>
        /// User and Group fill the session fields of every query. Amc is the only AMC code in
        /// SchemeMaster and AmcMaster, and the order bodies use it, so their AMC and scheme lookups
        /// find a row.
        /// </summary>
        internal const string User = "I17USER", Group = "I17GRP", Amc = "I17AMC";

        // The request the API's host hands over: the caller's session and user, and its Request part.
        internal static dynamic Query(object request, object extra = null, string token = "I17TOKEN")
        {
            // JObject.FromObject turns the anonymous object into JSON, so a request of null still
            // yields a Request property, set to a JSON null value.
            JObject query = JObject.FromObject(new
            {
                strOCToken = token, strOCTransactionId = "1", strUserId = User, strGroupId = Group, strUCCUserId = "", strUCCGroupId = "",
                strProductCode = "1", objUserInfo = new { UserId = User, GroupId = Group }, Request = request
            });
            // Merge adds extra's properties at the top level and replaces same-named ones. For
            // example, strUserId = "" replaces User, which the missing-user test needs. strAMCCode
            // and similar fields sit beside Request, not inside it.
            if (extra != null) query.Merge(JObject.FromObject(extra));
            // Returned as dynamic, so callers can reach members as query.Request.SchemeList, as
            // the NAV test does after validation.
            return query;
        }

        // A table whose columns are given as "name" (text) or "name:int", "name:decimal".
        internal static DataTable Table(string columns, params object[][] rows)
        {
            DataTable table = new DataTable();
            // Columns are separated by single spaces. "nSchemeCode:int" gives column nSchemeCode
            // of type int. Any suffix other than "int" gives decimal, and no suffix gives string.
            foreach (string column in columns.Split(' '))
            {
                string[] parts = column.Split(':');
                table.Columns.Add(parts[0], parts.Length == 1 ? typeof(string) : parts[1] == "int" ? typeof(int) : typeof(decimal));
            }
            // Each row's values fill the columns by position, so their order and types must match
            // the column list.
            foreach (object[] row in rows) table.Rows.Add(row);
            return table;
        }

        // The host's complete scheme master: 101 buys and sells, 102 only sells, 103 only buys (and switches out).
        internal static DataTable SchemeMaster()
        {
            // All three schemes have exchange code 3, which matches the bodies' ExchangeCode "3".
            // Their minimum purchase is 500, below the 5000 that Purchase orders. The allowed
            // flags are 1 or 0, and the redemption tests on 103 and purchase tests on 102 rely on
            // the zeros.
            return Table("sAMCCode nSchemeCode:int nExchangeCode:int nPurchaseAllowed:int nRedemptionAllowed:int sPurchase_Transaction_mode " +
                "sRedemption_Transaction_Mode nMinimum_Purchase_Amount:decimal nMinRedeemAmount:decimal nMinRedeemUnits:decimal sSwitchFlag",
                new object[] { Amc, 101, 3, 1, 1, "DP", "DP", 500m, 100m, 1m, "Y" },
                new object[] { Amc, 102, 3, 0, 1, "DP", "DP", 500m, 100m, 1m, "N" },
                new object[] { Amc, 103, 3, 1, 0, "DP", "DP", 500m, 100m, 1m, "Y" });
        }

        /// <summary>
        /// A single AMC row keyed by Amc, so a request with "NOAMC" finds no match.
        /// </summary>
        internal static DataTable AmcMaster() { return Table("sAMCCode sAMCName", new object[] { Amc, "I17 Mutual Fund" }); }

        /// <summary>
        /// Each call gets a new validator, so isValid and errors from one check cannot carry into
        /// the next. The flag is asserted before the list is returned.
        /// </summary>
        static List<string> Errors(Func<MFRestAPIValidation, List<string>> validate, bool valid)
        {
            MFRestAPIValidation validator = new MFRestAPIValidation();
            List<string> errors = validate(validator);
            Assert.Equal(valid, validator.isValid);
            return errors;
        }

        /// <summary>
        /// A request passes only when isValid is true and no error message came back.
        /// </summary>
        static void Good(Func<MFRestAPIValidation, List<string>> validate) { Assert.Empty(Errors(validate, true)); }

        /// <summary>
        /// Extra messages beyond the expected ones do not fail the test.
        /// </summary>
        static void Bad(Func<MFRestAPIValidation, List<string>> validate, params string[] expected)
        {
            List<string> errors = Errors(validate, false);
            // Assert.Contains needs an exact match with a list entry, so case and trailing spaces
            // in the expected text matter, as in "Incorrect Date Format in From Date ".
            foreach (string error in expected) Assert.Contains(error, errors);
        }

        /// <summary>
        /// Dates are relative to today in dd-MM-yyyy, so Day(-1) is yesterday and the tests give
        /// the same outcome on any run date.
        /// </summary>
        internal static string Day(int days) { return DateTime.Today.AddDays(days).ToString("dd-MM-yyyy"); }

        /// <summary>
        /// A new purchase by amount: Amount is 5000 and Unit is blank. The caller picks the scheme
        /// and client reference.
        /// </summary>
        internal static object Purchase(string scheme, string clientRef)
        {
            return new { OrderType = "P", TransactionType = "NEW", ExchangeCode = "3", AMCCode = Amc, SchemeCode = scheme, TransactionMode = "P", Amount = "5000",
                Unit = "", AllUnitRedeemFlag = "", FolioNumber = "", ClientRefNo = clientRef, GatewayOrderNumber = "", EUINDecl = "N", EUINNo = "", Remarks = "I17 order" };
        }

        /// <summary>
        /// A redemption by units: Amount is blank, Unit is 10, and a folio is given.
        /// </summary>
        static object Redeem(string scheme)
        {
            return new { OrderType = "R", TransactionType = "NEW", ExchangeCode = "3", AMCCode = Amc, SchemeCode = scheme, TransactionMode = "P", Amount = "",
                Unit = "10", AllUnitRedeemFlag = "N", FolioNumber = "1700011", ClientRefNo = "1702", EUINDecl = "N" };
        }

        /// <summary>
        /// startDate is a day of the month as text, so "5" passes and "40" fails the 1 to 31 check.
        /// </summary>
        internal static object Sip(string mandateType, string startDate, string frequency, string scheme = "101")
        {
            return new { MandateType = mandateType, ExchangeCode = "3", AMCCode = Amc, SchemeCode = scheme, TransactionMode = "P", FolioNumber = "1700011", ClientRefNo = "1703",
                MandateID = "123456", Frequency = frequency, SIPStartDate = startDate, NOOfInstallment = "12", Amount = "1000", FirstOrderToday = "N", EUINDecl = "N" };
        }

        /// <summary>
        /// The caller sets amount and unit. ("1000", "") passes, while giving both "1000" and "10"
        /// yields the either-amount-or-unit error.
        /// </summary>
        internal static object Swp(string amount, string unit, string scheme = "101")
        {
            return new { ExchangeCode = "3", AMCCode = Amc, SchemeCode = scheme, TransactionMode = "P", FolioNumber = "1700011", ClientRefNo = "1704", Frequency = "M",
                SWPStartDate = "5", NOOfInstallment = "6", Amount = amount, Unit = unit, FirstOrderToday = "N", EUINDecl = "N" };
        }

        /// <summary>
        /// Transfers from scheme 101 to 103 by default. Only the amount varies between the good and
        /// bad cases.
        /// </summary>
        internal static object Stp(string amount, string scheme = "101", string target = "103")
        {
            return new { ExchangeCode = "3", AMCCode = Amc, SchemeCode = scheme, TransferSchemeCode = target, TransactionMode = "P", FolioNumber = "1700011", ClientRefNo = "1705",
                Frequency = "M", STPStartDate = "5", NoOfTransfers = "6", Amount = amount, FirstOrderToday = "N", EUINDecl = "N" };
        }

        /// <summary>
        /// Switches from 101 to 103 by default. Unit is blank, so the amount alone drives the
        /// amount checks.
        /// </summary>
        internal static object Switch(string amount, string scheme = "101", string target = "103")
        {
            return new { ExchangeCode = "3", AMCCode = Amc, SchemeCode = scheme, SwitchSchemeCode = target, TransactionMode = "P", Amount = amount, Unit = "",
                AllUnitRedeemFlag = "N", FolioNumber = "1700011", ClientRefNo = "1706", EUINDecl = "N" };
        }

        [Fact]
        public void OrderEntryValidatorsPassGoodOrders()
        {
            DataTable schemes = SchemeMaster(), amcs = AmcMaster();
            // Each order validator gets one well-formed request and the two master tables.
            Good(v => v.MFOrderEntryValidation(Query(Purchase("101", "1701")), schemes, amcs));
            // Scheme 102 allows redemption, so a redeem order on it has no errors.
            Good(v => v.MFOrderEntryValidation(Query(Redeem("102")), schemes, amcs));
            Good(v => v.MFSIPOrderValidation(Query(Sip("N", "5", "M")), schemes, amcs));
            Good(v => v.MFSWPOrderValidation(Query(Swp("1000", "")), schemes, amcs));
            Good(v => v.MFSTPOrderValidation(Query(Stp("1000")), schemes, amcs));
            Good(v => v.MFSwitchOrderEntryValidation(Query(Switch("1000")), schemes, amcs));
        }

        [Fact]
        public void OrderEntryValidatorsReportMistakes()
        {
            DataTable schemes = SchemeMaster(), amcs = AmcMaster();
            // One request carries five mistakes: type Q, an AMC missing from AmcMaster, a
            // non-numeric scheme, mode X and a blank client reference. All five messages must come
            // from this single call.
            Bad(v => v.MFOrderEntryValidation(Query(new { OrderType = "Q", TransactionType = "NEW", ExchangeCode = "3", AMCCode = "NOAMC", SchemeCode = "12A",
                TransactionMode = "X", Amount = "", ClientRefNo = "" }), schemes, amcs),
                "Order type should be P or R", "AMC Code is Invalid", "Scheme Code should be numeric", "Transaction mode should be D or P", "Client Reference Number is not provided");
            // The extra object blanks the user id and makes the product code non-numeric, while
            // the order body stays valid.
            Bad(v => v.MFOrderEntryValidation(Query(Purchase("101", "1701"), new { strUserId = "", strProductCode = "P1" }), schemes, amcs),
                "User Id is not provided", "Product Code should be numeric");
            // Scheme 103 has nRedemptionAllowed 0 and 102 has nPurchaseAllowed 0, so each order is
            // refused on the flag alone.
            Bad(v => v.MFOrderEntryValidation(Query(Redeem("103")), schemes, amcs), "Redeem not allowed to Given Scheme code");
            Bad(v => v.MFOrderEntryValidation(Query(Purchase("102", "1701")), schemes, amcs), "Purchase not allowed to Given Scheme code");
            // Mandate type X, start day 40 and frequency Z each break a separate SIP rule.
            Bad(v => v.MFSIPOrderValidation(Query(Sip("X", "40", "Z")), schemes, amcs),
                "Mandate type should be N", "SIP Start Date should be between 1 to 31", "Frequency should be F or W or M or Q or H or A");
            Bad(v => v.MFSWPOrderValidation(Query(Swp("1000", "10")), schemes, amcs), "Either Amount or Unit is Required if order type SWP");
            // "0" fails the greater-than-zero rule, while a blank amount gives the separate
            // not-provided message.
            Bad(v => v.MFSTPOrderValidation(Query(Stp("0")), schemes, amcs), "Amount should be greater than 0");
            Bad(v => v.MFSTPOrderValidation(Query(Stp("")), schemes, amcs), "Amount is not provided");
            Bad(v => v.MFSwitchOrderEntryValidation(Query(Switch("abc")), schemes, amcs), "Amount should be Numeric");
        }

        [Fact]
        public void CancelValidatorsPassGoodRequests()
        {
            // The cancel validators take only the query and need no master tables.
            Good(v => v.MFOrderCancelValidation(Query(new { ClientRefNo = "1701", GatewayOrderNumber = "1234" })));
            Good(v => v.MFSIPOrderCancelValidation(Query(new { SIPRegistrationNo = "R1234" })));
            Good(v => v.MFSWPOrderCancelValidation(Query(new { GatewayOrderNumber = "1234" })));
            Good(v => v.MFSTPOrderCancelValidation(Query(new { STPRegistrationNo = "R1234" })));
        }

        [Fact]
        public void CancelValidatorsReportMistakes()
        {
            Bad(v => v.MFOrderCancelValidation(Query(new { ClientRefNo = "A1", GatewayOrderNumber = "" })),
                "Client Reference Number should be Numeric", "Gateway Order Number is not provided");
            // A registration number and a gateway order number are both given. The hyphen in
            // "12-34" also fails the alphanumeric rule.
            Bad(v => v.MFSIPOrderCancelValidation(Query(new { SIPRegistrationNo = "R1234", GatewayOrderNumber = "12-34" })),
                "Gateway Order Number should be blank if SIP Registration Number Provide", "Gateway Order should be Alphanumeric");
            // An empty Request object lacks both identifiers.
            Bad(v => v.MFSWPOrderCancelValidation(Query(new { })), "either SWP Registration Number or Gateway Order Number Required");
            // "R12345678901" has 12 characters, over the 10-character limit that "R1234" stays
            // within.
            Bad(v => v.MFSTPOrderCancelValidation(Query(new { STPRegistrationNo = "R12345678901" })), "STP Registration No contains more than 10 characters.");
        }

        [Fact]
        public void OrderBookValidatorsPassGoodRequests()
        {
            DataTable amcs = AmcMaster();
            // "0" is accepted as the exchange code and as the AMC code. The last argument
            // "HISTORIC" is passed as given.
            Good(v => v.MFGetOrderBookValidation(Query(new { ExchangeCode = "0", AMCCode = "0", TransactionType = "P", OrderStatus = "0",
                FromDate = Day(-10), ToDate = Day(-1), PageNo = "1", NoOfRecordPerPage = "10" }), amcs, "HISTORIC"));
            Good(v => v.MFSystematicOrderBookValidation(Query(new { ExchangeCode = "3", AMCCode = Amc, TransactionType = "SIP", SubTransactionType = "1",
                OrderStatus = "1", FromDate = Day(-10), ToDate = Day(-1), OrderBookType = "H", PageNo = "1" }), amcs));
            Good(v => v.MFSystematicOrderBookDetailValidation(Query(new { SIPRegNo = "12345", PageNo = "1" }), amcs));
        }

        [Fact]
        public void OrderBookValidatorsReportMistakes()
        {
            DataTable amcs = AmcMaster();
            // "2024-01-01" is in yyyy-MM-dd, not dd-MM-yyyy, so its format is rejected. ToDate is
            // absent and PageNo "0" is not above zero.
            Bad(v => v.MFGetOrderBookValidation(Query(new { ExchangeCode = "5", AMCCode = "NOAMC", TransactionType = "Z", OrderStatus = "12",
                FromDate = "2024-01-01", PageNo = "0" }), amcs, "HISTORIC"),
                "Exchange Code should be 0 or 1 or 2 or 3", "AMC Code is invalid", "Transaction Type is Invalid", "Order Status is invalid",
                "Incorrect Date Format in From Date ", "ToDate is not provided", "Page No should be greater than 0");
            // FromDate is yesterday and ToDate is ten days ago, so the range is reversed.
            Bad(v => v.MFSystematicOrderBookValidation(Query(new { ExchangeCode = "3", AMCCode = Amc, TransactionType = "SIP", FromDate = Day(-1),
                ToDate = Day(-10), OrderBookType = "H", PageNo = "1" }), amcs), "From Date should not be greater than To Date");
            // FromDate five days ahead lies after today, and PageNo is left out.
            Bad(v => v.MFSystematicOrderBookValidation(Query(new { ExchangeCode = "3", TransactionType = "SIP", FromDate = Day(5), OrderBookType = "H" }), amcs),
                "From Date should not be greater than Current Date", "Page No is not provided");
            Bad(v => v.MFSystematicOrderBookDetailValidation(Query(new { SIPRegNo = "AB", PageNo = "x" }), amcs),
                "SIP Registration No should be numeric", "Page No should be numeric");
            // 3000000000 exceeds int.MaxValue (2147483647) but is still numeric, so it gives the
            // out-of-value message rather than the numeric one.
            Bad(v => v.MFSystematicOrderBookDetailValidation(Query(new { SIPRegNo = "12345", PageNo = "3000000000", NoOfRecordPerPage = "3000000000" }), amcs),
                "Page No out of Value", "No.Of record Per Page out of Value");
            Bad(v => v.MFGetOrderBookValidation(Query(new { ExchangeCode = "0", AMCCode = "0", TransactionType = "P", OrderStatus = "0", FromDate = Day(-10), ToDate = Day(-1),
                PageNo = "3000000000" }), amcs, "HISTORIC"), "Page No out of Value");
            Bad(v => v.MFSystematicOrderBookValidation(Query(new { ExchangeCode = "3", TransactionType = "SIP", FromDate = Day(5), OrderBookType = "H", PageNo = "3000000000" }), amcs),
                "Page No out of Value");
        }

        [Fact]
        public void MasterValidatorsPassGoodRequests()
        {
            // Single-row tables of the accepted scheme type I17EQ and exchange code 3.
            DataTable amcs = AmcMaster(), types = Table("sSchemeType", new object[] { "I17EQ" }), exchanges = Table("nExchangeCode:int", new object[] { 3 });
            // Paging goes in Request, while the scheme filters go at the top level through extra.
            Good(v => v.MFSchemeMasterValidation(Query(new { PageNo = "1", NoOfRecordPerPage = "10" },
                new { strAMCCode = Amc, strSchemeType = "I17EQ", strSchemeCode = "101", strOptionCode = "GR", strSchemeToken = "I17T1" })));
            Good(v => v.MFGetFolioMasterValidation(Query(null, new { strAMCCode = Amc }), amcs));
            Good(v => v.MFSchemeWiseUnitHoldingValidation(Query(new { AMCCode = Amc, SchemeType = "I17EQ" }), amcs, types));
            // MFNAVDetailsValidation takes the query by ref, so the lambda first needs a local
            // variable to pass.
            Good(v => { dynamic query = Query(new { SchemeList = new[] { new { SchemeCode = "101" } } }); return v.MFNAVDetailsValidation(ref query); });
            Good(v => v.MFGetNFOWatchListValidation(Query(null, new { strExchCode = "3" }), exchanges));
        }

        [Fact]
        public void MasterValidatorsReportMistakes()
        {
            DataTable amcs = AmcMaster(), types = Table("sSchemeType", new object[] { "I17EQ" }), exchanges = Table("nExchangeCode:int", new object[] { 3 });
            // Each field breaks a separate rule: a non-integer scheme code, option code XX, a
            // non-numeric update time and page 0.
            Bad(v => v.MFSchemeMasterValidation(Query(new { PageNo = "0" }, new { strAMCCode = Amc, strSchemeType = "I17EQ", strSchemeCode = "12A", strOptionCode = "XX", strLastUpdateTime = "abc" })),
                "Scheme Code should be integer only", "Last Update Time should be Numeric only", "Page No should be greater than 0",
                "Option Code should be DR (Dividend Reinvestment), DP (Dividend Payout), GR (Growth), Bonus (BO),Liquid (LQ) and Others (OT).");
            Bad(v => v.MFGetFolioMasterValidation(Query(null, new { strAMCCode = "NOAMC" }), amcs), "AMC Code is invalid");
            // The "!" in "I17!" is an invalid character, and DEBT is not in the scheme type table.
            Bad(v => v.MFSchemeWiseUnitHoldingValidation(Query(new { AMCCode = "I17!", SchemeType = "DEBT" }), amcs, types),
                "AMC Code contains invalid characters.", "Scheme Type is invalid");
            // nav is declared outside the lambda, so the validator's changes through ref stay
            // visible to the assertion below.
            dynamic nav = Query(new { SchemeList = new[] { new { SchemeCode = "101" }, new { SchemeCode = "12A" }, new { SchemeCode = "" } } });
            // Positions count from 1, so the blank third entry is reported at Position: 3.
            Bad(v => v.MFNAVDetailsValidation(ref nav), "12A: Scheme Code Should be Numeric Only", "Scheme Code Cannot be Empty at Position: 3");
            // After validation the failed entries ("12A" and blank) have a null SchemeCode, while
            // the valid "101" keeps its value.
            Assert.Equal(new[] { "101", null, null }, ((JArray)nav.Request.SchemeList).Select(s => (string)s["SchemeCode"]));
            Bad(v => v.MFGetNFOWatchListValidation(Query(null, new { strExchCode = "9" }), exchanges), "Invalid Exchange Code.");
        }

        /// <summary>
        /// Every listed scheme is paired with exchange code 3, which the exchange table accepts.
        /// </summary>
        static object Profile(string profileId, string name, params string[] schemes)
        {
            return new { ProfileId = profileId, ProfileName = name, Default = "Y", UpdateType = "A", SchemeList = schemes.Select(s => new { ExchangeCode = "3", SchemeCode = s }) };
        }

        [Fact]
        public void ProfileValidatorsPassGoodRequests()
        {
            DataTable exchanges = Table("nExchangeCode:int", new object[] { 3 });
            Good(v => v.MFCreateProfileValidation(Query(Profile("-1", "I17Watch", "101", "102")), exchanges, SchemeMaster()));
            Good(v => v.MFDeleteProfileValidation(Query(new { ProfileId = "7" })));
            Good(v => v.MFGetProfileListValidation(Query(null)));
            Good(v => v.MFGetProfileDetailsValidation(Query(null, new { strProfileId = "7" })));
        }

        [Fact]
        public void ProfileValidatorsReportMistakes()
        {
            DataTable exchanges = Table("nExchangeCode:int", new object[] { 3 });
            // The space and "!" break the name rule. Record 2 repeats 101, and record 3 (999) is
            // not in SchemeMaster. Record numbers count from 1.
            Bad(v => v.MFCreateProfileValidation(Query(Profile("-1", "I17 Watch!", "101", "101", "999")), exchanges, SchemeMaster()),
                "Profile Name should contain only alphanumeric characters", "Record No:2 Scheme Code already exists", "Record no:3 Scheme Code is invalid");
            Bad(v => v.MFDeleteProfileValidation(Query(new { ProfileId = "seven" })), "Profile Id should be numeric");
            // A blank session token gives the Jsession message.
            Bad(v => v.MFGetProfileListValidation(Query(null, token: "")), "Jsession Id is not provided");
            // Query(null) has no strProfileId field at all.
            Bad(v => v.MFGetProfileDetailsValidation(Query(null)), "Profile Id is not provided");
        }

        internal static object Mandate(string type, string untilCancel, string endDate)
        {
            // UntilCancel and EndDate are the caller's, so the tests can pair them in allowed and
            // disallowed ways.
            return new { ExchangeCode = "3", MandateType = type, BankId = "HDFC", BankAccountNo = "1234567890", BankAccountType = "SB", Amount = "10000",
                IFSCcode = "HDFC0001234", MICRcode = "400240002", UntilCancel = untilCancel, EndDate = endDate };
        }

        [Fact]
        public void MandateValidatorsPassGoodRequests()
        {
            // An end date 13 months ahead clears the 12-month minimum. The next case has
            // UntilCancel Y with a blank end date.
            Good(v => v.MFManadateValidation(Query(Mandate("X", "N", DateTime.Today.AddMonths(13).ToString("dd-MM-yyyy")))));
            Good(v => v.MFManadateValidation(Query(Mandate("I", "Y", ""))));
            Good(v => v.MFMandateMasterValidation(Query(new { MandateStatus = "1", MandateType = "X" })));
            Good(v => v.MandateStatusValidation(Query(new { IntRefNo = "17" })));
            Good(v => v.MFGetMandateReportPDFValidation(Query(null, new { strMandateId = "1700001" })));
        }

        [Fact]
        public void MandateValidatorsReportMistakes()
        {
            // Yesterday's end date breaks two rules at once. The expected message is built from
            // today plus 12 months, the same way the limit is written in the error.
            Bad(v => v.MFManadateValidation(Query(Mandate("E", "N", Day(-1)))), "Mandate type should be either I, X or N", "EndDate should not be less than Current Date",
                "Mandate End Date should be greater than or equal to " + DateTime.Today.AddMonths(12).ToString("dd-MM-yyyy"));
            // With UntilCancel Y any end date is refused, even one 30 days ahead.
            Bad(v => v.MFManadateValidation(Query(Mandate("N", "Y", Day(30)))), "End Date should be blank for Until Cancel Value Y");
            // Status 3 is outside 0 to 2, and MandateType is absent.
            Bad(v => v.MFMandateMasterValidation(Query(new { MandateStatus = "3" })), "Mandate status should be 0 for ALL or 1 for APPROVED or 2 for ACTIVE", "Mandate Type is not provided");
            Bad(v => v.MandateStatusValidation(Query(new { IntRefNo = "X17" })), "Internal References number should be Numeric only");
            Bad(v => v.MFGetMandateReportPDFValidation(Query(null, new { strMandateId = "17#1" })), "Mandate Id contains invalid characters.");
        }

        [Fact]
        public void TheMandateEndDateRuleComparesTheSecondDateToTheFirst()
        {
            // The result is true when the second date is later than the first. 2030 after 2020
            // gives true, and equal dates give false.
            Assert.True(MFCommonMethods.CompareDatebyOperator("01-01-2020", "01-01-2030", ">"));
            Assert.False(MFCommonMethods.CompareDatebyOperator("01-01-2020", "01-01-2020", ">"));
        }

        [Fact]
        public void PaymentLinkValidatorWantsOneOfClientReferenceAndGatewayOrder()
        {
            // Either identifier alone is enough. Giving both, or a client reference of "0", which
            // is not above zero, is refused.
            Good(v => v.MFExchangePGURLValidation(Query(new { ClientRefNo = "1701" })));
            Good(v => v.MFExchangePGURLValidation(Query(new { GatewayOrderNumber = "1234" })));
            Bad(v => v.MFExchangePGURLValidation(Query(new { ClientRefNo = "1701", GatewayOrderNumber = "1234" })), "Client Reference Number or Gateway Order should be blank");
            Bad(v => v.MFExchangePGURLValidation(Query(new { ClientRefNo = "0" })), "Client Reference Number Should be Greater then 0");
        }
    }
}
