/*
 * Exercises the NAV save and import paths against the MF database. FreshScheme recreates one
 * scheme of the AMC in Amc with no NAV rows. The first test fills a NAVDetails object's private
 * fields by reflection, as the file import would, then saves it through three insert/update
 * methods and reads the result back through MFManager.GetSchemeDetails. The second runs the whole
 * ImportNAV job on a prepared feed and mapping schema, then checks the downloaded copy, the totals
 * and the mailed log. The third covers listing and mapping schemes without an AMFI code and
 * reporting schemes without today's NAV.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using Xunit;

namespace Enterprise.Tests
{
    public class Part005NAVTests
    {
        /// <summary>
        /// The AMC code under which every scheme these tests create is saved; FreshScheme adds the
        /// AMC row itself with INSERT IGNORE, so no AMC set-up is needed beforehand.
        /// </summary>
        internal const string Amc = "I13AMC";
        static readonly string Mf = GenericConfigManager.MF_CONN_STRING;

        // A scheme of these tests' AMC (AMC scheme codes I13...), saved afresh with no NAV; returns its code.
        internal static int FreshScheme(string amcSchemeCode, string amfiCode, string isin)
        {
            // Order matters: NAV rows are deleted through the join before their scheme row goes,
            // because once the scheme is deleted the join can no longer reach them. The scheme is
            // then reinserted with option code GR, the value the unmapped-list lookup later
            // filters by.
            Part005SchemeTests.Sql(Mf, "INSERT IGNORE INTO tbl_MFAMCMaster (sAMCCode, sAMCAMCCode, sAMCName, sRTACode) VALUES (@p0, 'I13', 'I13 Mutual Fund', 'CAMS');" +
                "DELETE n FROM tbl_MFNAVDetails n JOIN tbl_MFSchemeMaster m ON m.nSchemeCode = n.nSchemeCode WHERE m.sAMCCode = @p0 AND m.sAMCSchemeCode = @p1;" +
                "DELETE FROM tbl_MFSchemeMaster WHERE sAMCCode = @p0 AND sAMCSchemeCode = @p1;" +
                "INSERT INTO tbl_MFSchemeMaster (sAMCSchemeCode, sSchemeName, sAMCCode, sOptionCode, sAMFISchemeCode, sISIN) VALUES (@p1, CONCAT('I13 Fund ', @p1), @p0, 'GR', @p2, @p3);",
                Amc, amcSchemeCode, amfiCode, isin);
            // The new nSchemeCode is read back by AMC code plus AMC scheme code, the pair the
            // batch above has just made unique.
            return Convert.ToInt32(Part005SchemeTests.SqlScalar(Mf, "SELECT nSchemeCode FROM tbl_MFSchemeMaster WHERE sAMCCode = @p0 AND sAMCSchemeCode = @p1", Amc, amcSchemeCode));
        }

        // The row fields that the import code fills before it saves a row (NAVDetails keeps them private).
        static void Set(NAVDetails nav, string field, string value)
        {
            // GetField returns null for a name NAVDetails doesn't declare, so a misspelt field
            // makes SetValue throw and fails the test instead of being silently skipped.
            typeof(NAVDetails).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(nav, value);
        }

        static DataRow SchemeRow(int schemeCode)
        {
            // Rows[0] is indexed directly, so a scheme the query doesn't return fails with an
            // index exception rather than an assertion.
            return MFManager.GetSchemeDetails(1, schemeCode.ToString(), "P", Mf, "").ResponseDataset.Tables[0].Rows[0];
        }

        [Fact]
        public void NAVOfASchemeIsSavedForADateAndUpdatedBySchemeAMCAndAMFICode()
        {
            int code = FreshScheme("I13N1", "I13AMFI1", "INF013N00011");
            NAVDetails nav = new NAVDetails(Mf);
            // As ImportAMCExcelFile leaves them: ValidateDetails turns "NA" prices into -1, FormatData
            // MM/dd/yyyy into dd-MMM-yyyy.
            foreach (string[] f in new[] { new[] { "strSchemeCode", code.ToString() }, new[] { "strAMCSchemeCode", "I13N1" }, new[] { "strAMFISchemeCode", "I13AMFI1" },
                new[] { "strNAVValue", "10.1234" }, new[] { "strRepurchasePrice", "NA" }, new[] { "strSalePrice", "-" }, new[] { "strNAVDate", "03/02/2026" },
                new[] { "strISINDivPayoutGrowth", "INF013N00011" }, new[] { "strISINDivReinvestment", "" } })
                Set(nav, f[0], f[1]);
            // The assertion expects false from ValidateDetails for these values. It runs before
            // FormatData and the save because it rewrites the price fields they read.
            Assert.False(nav.ValidateDetails(new System.Text.StringBuilder(), "Excel"));
            nav.FormatData();

            // 0 is the success code of each save method; this first save creates the NAV row, and
            // the scheme details then report that NAV and date.
            Assert.Equal(0, nav.InsertUpdateNAVDetails());
            DataRow scheme = SchemeRow(code);
            Assert.Equal(10.1234m, Convert.ToDecimal(scheme["sNAV"]));
            // The feed date's first number is read as the month by FormatData, so this assertion
            // fails if day and month were swapped on the way to the database.
            Assert.Equal(new DateTime(2026, 3, 2), Convert.ToDateTime(scheme["dtNAVDate"]));

            // The same object and date are saved twice more, matched by AMC scheme code and then
            // by AMFI code. Each save updates the one NAV row, which the count of 1 below
            // confirms.
            Set(nav, "strNAVValue", "11.5");
            Assert.Equal(0, nav.InsertUpdateAMCFileNAVDetails(Amc));
            Assert.Equal(11.5m, Convert.ToDecimal(SchemeRow(code)["sNAV"]));
            Set(nav, "strNAVValue", "12.25");
            Assert.Equal(0, nav.InsertUpdateAMFINAV());
            Assert.Equal(12.25m, Convert.ToDecimal(SchemeRow(code)["sNAV"]));
            Assert.Equal(1L, Convert.ToInt64(Part005SchemeTests.SqlScalar(Mf, "SELECT COUNT(*) FROM tbl_MFNAVDetails WHERE nSchemeCode = @p0", code)));

            // A code that names no scheme is refused (the import logs it as an unplaced row).
            Set(nav, "strAMFISchemeCode", "I13NONE");
            // -1 means no scheme carries that AMFI code, so nothing is saved.
            Assert.Equal(-1, nav.InsertUpdateAMFINAV());
        }

        [Fact]
        public void ImportNAVDownloadsTheDaysFileUnderTheSchedulerFolderAndMailsTheRunWithItsLog()
        {
            Directory.CreateDirectory("nav");
            // The configured NAV URL is used as a local path here, so the feed is written straight
            // to it. It holds ';'-separated columns, blank lines, a section header and two data
            // rows, both of which the assertions expect to fail.
            File.WriteAllLines(MFConfigManager.MF_IMPORT_NAV_URL, new[] {
                "Scheme Code;ISIN Div Payout/ ISIN Growth;ISIN Div Reinvestment;Scheme Name;Net Asset Value;Date", "", "Open Ended Schemes(I13 Fund)", "",
                "I13AMFI8;INF013N00081;-;I13 Fund Growth;N.A.X;14-Dec-2026", "I13AMFI9;INF013N00091;-;I13 Fund Dividend;12.5;2026-12-14" });
            string mapping = Path.Combine(Path.GetTempPath(), "i13navmapping.xml");
            // Lists each feed column with its zero-based position, e.g. SchemeCode at 0 and Date
            // at 5; ImportNAV reads this file as its mapping.
            File.WriteAllText(mapping, "<NAVSchema>" + string.Concat(new[] { "SchemeCode", "ISINDivPayoutGrowth", "ISINDivReinvestment", "SchemeName", "NetAssetValue", "Date" }
                .Select((c, i) => "<Column><Position>" + i + "</Position><Name>" + c + "</Name></Column>")) + "</NAVSchema>");
            // The code joins the folder with backslashes; Mono (MONO_IOMAP=all) opens files through them
            // but Directory.CreateDirectory takes them as part of a name: the day's folder is made here.
            string day = Path.Combine(MFConfigManager.MF_SCHEDULER_ROOT_FOLDER, "ImportNAV", "RTA", DateTime.Now.ToString("ddMMMyyyy"));
            Directory.CreateDirectory(day);
            Directory.CreateDirectory("mail");
            // Snapshot of the mail folder, so the run's message is the one new file; Single fails
            // if the run writes none or several.
            string[] before = Directory.GetFiles("mail");

            GenericResponse response = new NAVDetails(Mf).ImportNAV("1", mapping);

            // One failed record is enough to make the overall status false; both data rows are
            // counted and both fail.
            Assert.False(response.ResponseStatus);
            Assert.Equal(2, response.TotalRecords);
            Assert.Equal(2, response.FailedRecords);
            // The newest .txt is taken because earlier runs on the same day leave their copies in
            // the same folder.
            string downloaded = Directory.GetFiles(day, "*.txt").OrderBy(f => File.GetLastWriteTime(f)).Last();
            Assert.Equal(File.ReadAllText(MFConfigManager.MF_IMPORT_NAV_URL), File.ReadAllText(downloaded));
            string mail = File.ReadAllText(Directory.GetFiles("mail").Except(before).Single());
            Assert.Contains("Subject: Import NAV Details", mail);
            Assert.Contains("To: mf-operations@localhost", mail);
            Assert.Contains("<p>Import NAV run of", mail);
            Assert.Contains("<tr><td>Failed records</td><td>2</td></tr>", mail);
            string log = mail.Substring(mail.IndexOf("attachment;"));
            // The log attachment is the base64 text after the blank line ending its part headers,
            // cut at the first '-', where the MIME boundary line starts; the base64 alphabet has
            // no '-'.
            log = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(log.Substring(log.IndexOf("\r\n\r\n")).Split('-')[0].Trim()));
            Assert.Contains("====== For Scheme Code : I13AMFI9 ========\r\n - " + MsgManager.GetMsgCodeValue("WAMF292"), log);
        }

        [Fact]
        public void AnUnmappedSchemeIsMappedToItsAMFICodeAndASchemeWithoutTodaysNAVIsReported()
        {
            // An empty AMFI code leaves the first scheme unmapped. The second gets a NAV dated
            // CURDATE, so the not-received report should skip it.
            int unmapped = FreshScheme("I13M1", "", "INF013M00011");
            int withNav = FreshScheme("I13M2", "I13AMFIM2", "INF013M00021");
            Part005SchemeTests.Sql(Mf, "INSERT INTO tbl_MFNAVDetails (nSchemeCode, dtNAVDate, nNAV) VALUES (@p0, CURDATE(), 10)", withNav);
            // True when any row of the table carries the given nSchemeCode.
            Func<DataTable, int, bool> lists = (table, code) => table.Rows.Cast<DataRow>().Any(r => Convert.ToInt32(r["nSchemeCode"]) == code);

            Assert.True(lists(NAVDetails.GetUnmappedAMFISchemeList(Amc, "", "", "GR", "", Mf).ResponseDataset.Tables[0], unmapped));
            Assert.False(lists(NAVDetails.GetAMFISchemeList("I13 Fund I13M", "", Mf).ResponseDataset.Tables[0], unmapped));
            // The mapping is passed as XML, one Scheme element per scheme with its code and new
            // AMFI code.
            GenericResponse mapped = NAVDetails.UpdateSchemeAMFIDetails("<Schemes><Scheme nSchemeCode=\"" + unmapped + "\" sAMFISchemeCode=\"I13AMFIM1\"/></Schemes>", Mf);
            Assert.True(mapped.ResponseStatus);
            Assert.False(lists(NAVDetails.GetUnmappedAMFISchemeList(Amc, "", "", "", "", Mf).ResponseDataset.Tables[0], unmapped));
            DataRow found = NAVDetails.GetAMFISchemeList("I13 Fund I13M", "INF013M00011", Mf).ResponseDataset.Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal("I13AMFIM1", found["sAMFISchemeCode"]);
            // Scheme code 0 matches no scheme, and the update reports failure.
            Assert.False(NAVDetails.UpdateSchemeAMFIDetails("<Schemes><Scheme nSchemeCode=\"0\" sAMFISchemeCode=\"I13AMFIM0\"/></Schemes>", Mf).ResponseStatus);

            DataTable report = NAVDetails.GetNAVNotReceivedReport(Mf).ResponseDataset.Tables[0];
            // Mapping the scheme gave it no NAV, so it is still reported as not received today.
            Assert.True(lists(report, unmapped));
            Assert.False(lists(report, withNav));
        }
    }
}
