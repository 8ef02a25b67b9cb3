/*
 * Drives the depository-account component through DPMaster, DPUploadCSV and FileParserDPImport
 * against the database behind Conn, with helpers taken in by the static import of Part007Data.
 * Each test makes fresh random DP ids, beneficiary ids and user ids, so runs do not collide with
 * rows left by earlier ones. Writes go through the component's own methods, and results are read
 * back through its query methods, the end-user log and the error log. The three numbers compared
 * against Counts match, in every case traced below, lines read, records imported and records
 * failed.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using WebAdminComp;
using Xunit;
using static Enterprise.Tests.Part007Data;

namespace Enterprise.Tests
{
    /// <summary>007's depository accounts, their user mappings and their uploads.</summary>
    public class Part007DPTests
    {
        /// <summary>
        /// Both CSV upload tests build their column map from this array with INDEX values 1 to 20
        /// in this order, so the order must match the column order of the test files.
        /// </summary>
        static readonly string[] DPColumns = { "DPType", "DPID", "DPName", "Exchange", "ClientBeneficiaryID", "ClientID", "FirstHolderName", "FirstHolderPAN", "FirstHolderDOB",
            "GuardianName", "GuardianPAN", "GuardianDOB", "SecondHolderName", "SecondHolderPAN", "SecondHolderDOB", "ThirdHolderName", "ThirdHolderPAN", "ThirdholderDOB", "Status", "DefaultDP" };

        /// <summary>
        /// Counts the error-log entries written for UpdateDPMaster; comparing a count taken before
        /// the calls with one taken after shows whether those calls logged an error.
        /// </summary>
        static int UpdateLogEntries()
        {
            return Regex.Matches(ErrorLog(), "MethodName:  UpdateDPMaster ").Count;
        }

        [Fact]
        public void MaintainsDPAccountsAndMappings()
        {
            // user is created under admin, which is why GetUserDetails(admin) later returns it.
            string dp = "IN" + Digits(6), ben = Digits(8), ben2 = Digits(8), ben3 = Digits(8), user = NewId("T19U"), admin = NewId("T19A");
            User(user, 'Y', 3, admin);
            var master = new DPMaster(Conn);
            int intLogged = UpdateLogEntries();
            // Adds use the positional form with 'A', and the last argument is the exchange number:
            // ben is added on exchange 1 and ben3 on exchange 2, even with lower-case exchange and
            // PAN input.
            Assert.Equal(1, master.UpdateDPMaster(dp, "Test Dp", "nsdl", ben, "Ravi Kumar", "abcde1234f", "01-02-1980", "", "", "", "", "", "", "N", admin, "1", 'A', "", "", "", "", 1));
            Assert.Equal(1, master.UpdateDPMaster(dp, "Test Dp", "NSDL", ben3, "Asha Rao", "ABCDE1234G", "03-04-1985", "", "", "", "", "", "", "N", admin, "1", 'A', "", "", "", "", 2));
            // Neither add may have written an UpdateDPMaster error.
            Assert.Equal(intLogged, UpdateLogEntries());
            // The named form (no exchange) edits the account under its old beneficiary id.
            Assert.Equal(1, master.UpdateDPMaster(dp, "Test Dp", "NSDL", ben2, "Ravi Kumar", "ABCDE1234F", "01-02-1980", "Sita Devi", "ABCDE1234H", "05-06-1982",
                "", "", "", "N", admin, "1", 'E', ben, "", "", ""));
            // ben no longer appears, because the edit replaced it with ben2; the expected ids are
            // sorted to match the list's order.
            Assert.Equal(new[] { ben2, ben3 }.OrderBy(s => s), Column(master.GetDPList("A", dp, "", ""), "sClientBeneficiaryId"));
            DataRow row = master.GetDPDetails(dp, ben2).Rows.Cast<DataRow>().Single();
            // The DP name comes back upper-cased ("Test Dp" becomes "TEST DP"), while the holder
            // name keeps its case, and the edited account keeps exchange 1.
            Assert.Equal(new object[] { "TEST DP", "ABCDE1234F", "Sita Devi", 1 }, new object[] { row["sDPName"], row["s1PanNo"], row["s2HolderName"], row["nExchangeNo"] });
            // An empty beneficiary id returns every account of the DP, here ben2 and ben3.
            Assert.Equal(2, master.GetDPDetails(dp, "").Rows.Count);
            Assert.Equal("TEST DP", master.GetDPName(dp));
            Assert.Contains(dp, Column(master.GetUniqueDP(), "sDPId"));
            Assert.Equal(new[] { ben3 }, Column(master.GetDPListExchangeWise("C", 2, dp, "", ""), "sClientBeneficiaryId"));

            // Mappings: the positional and the named form, and the one-exchange form.
            Assert.Equal(1, master.InsertDPMappingNew(user, dp, ben2, 1, admin, "A", "", "", 'Y'));
            // Repeating the same mapping returns 3 instead of 1.
            Assert.Equal(3, master.InsertDPMappingNew(user, dp, ben2, 1, admin, "A", "", "", 'Y'));
            Assert.Equal(1, master.InsertDPMapping(user, dp, ben3, 2, admin));
            // A NewId that was never created through User cannot be mapped, and the call returns
            // 20.
            Assert.Equal(20, master.InsertDPMapping(NewId("T19U"), dp, ben3, 2, admin));
            Assert.Equal(new[] { admin, admin }, Column(master.GetClientDPDetails(user), "sEnteredBy"));
            Assert.Equal(1, master.InsertDPMappingNew(user, dp, ben3, admin, "E", dp, ben3, 'N'));
            Assert.Equal(new[] { ben2, ben3 }.OrderBy(s => s), Column(master.GetAllDPMappings(user), "sClientBeneficiaryId"));
            Assert.Equal("2", master.GetSingleClientDPDetails(user, ben3).Rows[0]["nExchangeNo"].ToString());
            Assert.Equal(new[] { ben2 }, Column(master.GetDPDetails(dp, ben2, user), "sClientBeneficiaryId"));
            Assert.Equal(2, master.GetDPDetails(user).Rows.Count);
            // Only ben2 is the default ('Y') mapping on exchange 1.
            Assert.Equal(new[] { ben2 }, Column(master.GetClientDefaultDPDetails(user, 'Y', 1), "sClientBeneficiaryId"));
            Assert.Equal(new[] { user }, Column(master.GetClientForDPDetails(dp, ben2), "sUserId"));
            Assert.Equal(new[] { user }, Column(master.GetUserDetails(admin), "sUserId"));

            // A mapped account stays; an unmapped one is inactivated.
            Assert.Equal(1, master.DeleteFromIPODPMaster(dp, ben2, admin));
            string ben4 = Digits(8);
            Assert.Equal(1, master.UpdateDPMaster(dp, "Test Dp", "NSDL", ben4, "Asha Rao", "ABCDE1234G", "03-04-1985", "", "", "", "", "", "", "N", admin, "1", 'A', "", "", "", "", 1));
            // Deleting the unmapped ben4 returns 0, yet its row is still readable afterwards, with
            // sStatus "0".
            Assert.Equal(0, master.DeleteFromIPODPMaster(dp, ben4, admin));
            Assert.Equal("0", master.GetDPDetails(dp, ben4).Rows[0]["sStatus"]);
        }

        [Fact]
        public void UploadsDPAccountsFromCsv()
        {
            string dp = "IN" + Digits(6), ben1 = Digits(8), ben2 = Digits(8), ben3 = Digits(8), ben4 = Digits(8), admin = NewId("T19A"), u1 = NewId("T19U"), u2 = NewId("T19U"), u4 = NewId("T19U"), missing = NewId("T19X");
            User(u1, 'Y', 3); User(u2, 'Y', 3); User(u4, 'Y', 3);
            // The map is a DP element holding one self-closing element per column, each with a
            // one-based INDEX.
            string map = "<DP>" + string.Concat(DPColumns.Select((c, i) => "<" + c + " INDEX=\"" + (i + 1) + "\"/>")) + "</DP>";
            string file = Files(map, "DP TYPE,DP ID,DP NAME,EXCHANGE,BENEFICIARY,CLIENT,H1,PAN1,DOB1,G,GPAN,GDOB,H2,PAN2,DOB2,H3,PAN3,DOB3,STATUS,DEFAULT",
                "NSDL," + dp + ",Upload DP,NSE," + ben1 + "," + u1 + ",Ravi Kumar,ABCDE1234F,01/02/1980,,,,Sita Devi,ABCDE1234G,1/2/1981,,,,A,N",
                "NSDL," + dp + ",Upload DP,BSE," + ben2 + "," + u2 + ",Asha Rao,ABCDE1234H,12-5-1980,,,,,,,,,,A,Y",
                "NSDL," + dp + ",Upload DP,NSE," + ben3 + "," + missing + ",Mohan Das,ABCDE1234J,01/02/1970,,,,,,,,,,A,N",
                // A minor's date of birth written short, with no guardian; then a row cut short, which stops the import.
                "NSDL," + dp + ",Upload DP,NSE," + ben4 + "," + u4 + ",Baby Rao,ABCDE1234K,1/2/2015,,,,,,,,,,A,N", "NSDL," + dp + ",Upload DP");
            var upload = new DPUploadCSV(Conn, file, MapOf(file), "T1");
            upload.ParseDPUpload(admin);
            // Five data lines are read: ben1 and ben2 import, while ben3 (unknown client), ben4
            // (minor without guardian) and the short last line fail, giving 5, 2 and 3.
            Assert.Equal(new[] { 5, 2, 3 }, Counts(upload));
            Assert.Contains("For First Holder Baby Rao with Client Beneficiary ID " + ben4 + " and with Client ID " + u4 + ": Please enter Guardian's Details, since First Holder is a minor", EndUserLog(admin));
            Assert.Contains("Import stopped: ", EndUserLog(admin));
            Assert.Contains("For First Holder Mohan Das with Client Beneficiary ID " + ben3 + " and with Client ID " + missing + ": The Client ID " + missing + " does not exist in the system.", EndUserLog(admin));
            var master = new DPMaster(Conn);
            // Dates are read month first and stored as day-month-year: 1/2/1981 becomes
            // 02-01-1981, and 12-5-1980 becomes 05-12-1980.
            Assert.Equal("02-01-1981", master.GetDPDetails(dp, ben1).Rows[0]["s2DOB"]);
            Assert.Equal("05-12-1980", master.GetDPDetails(dp, ben2).Rows[0]["s1DOB"]);
            // The upload maps ben2 to the user named in its client column.
            Assert.Equal(new[] { u2 }, Column(master.GetClientForDPDetails(dp, ben2), "sUserId"));

            // A default DP on both exchanges stands against a new default on NSE, though one on BSE does not.
            string u3 = NewId("T19U"), dp2 = "IN" + Digits(6), benB = Digits(8), benBoth = Digits(8);
            Assert.Equal(1, master.UpdateDPMaster(dp2, "Other DP", "NSDL", benB, "Ravi Kumar", "ABCDE1234F", "01-02-1980", "", "", "", "", "", "", "Y", admin, "1", 'A', "", "", "", "", 2));
            Assert.Equal(1, master.UpdateDPMaster(dp2, "Other DP", "NSDL", benBoth, "Ravi Kumar", "ABCDE1234F", "01-02-1980", "", "", "", "", "", "", "Y", admin, "1", 'A', "", "", "", "", 3));
            Assert.Equal(1, master.InsertDPMappingNew(u3, dp2, benB, 2, admin, "A", "", "", 'Y'));
            // This returns true while u3's only default sits on exchange 2, and false once the
            // exchange-3 default is mapped.
            Assert.True(upload.CheckDefaultDP(u3, 1, "Y"));
            Assert.Equal(1, master.InsertDPMappingNew(u3, dp2, benBoth, 3, admin, "A", "", "", 'Y'));
            Assert.False(upload.CheckDefaultDP(u3, 1, "Y"));
        }

        [Fact]
        public void UploadsDPAccountsUnderAHeaderInOtherCase()
        {
            string dp = "IN" + Digits(6), ben = Digits(8), admin = NewId("T19A"), u1 = NewId("T19U");
            User(u1, 'Y', 3);
            // Each column of the map closed by its own end tag.
            string map = "<DP>" + string.Concat(DPColumns.Select((c, i) => "<" + c + " INDEX=\"" + (i + 1) + "\"></" + c + ">")) + "</DP>";
            // The header is in mixed case, unlike the upper-case header above, and the single row
            // still imports, giving 1, 1 and 0.
            string file = Files(map, "Dp Type,Dp Id,Dp Name,Exchange,Beneficiary,Client,H1,PAN1,DOB1,G,GPAN,GDOB,H2,PAN2,DOB2,H3,PAN3,DOB3,Status,Default",
                "NSDL," + dp + ",Upload DP,NSE," + ben + "," + u1 + ",Ravi Kumar,ABCDE1234F,01/02/1980,,,,,,,,,,A,N");
            var upload = new DPUploadCSV(Conn, file, MapOf(file), "T1");
            upload.ParseDPUpload(admin);
            Assert.Equal(new[] { 1, 1, 0 }, Counts(upload));
        }

        /// <summary>
        /// Builds a 774-character fixed-width NSDL line of spaces, with the record type at 0,
        /// beneficiary id at 15, client id at 27, first holder name at 47 and PAN at 684.
        /// </summary>
        static string NsdlLine(string ben, string client, string name, string pan)
        {
            char[] line = new string(' ', 774).ToCharArray();
            Action<int, string> put = (at, s) => s.CopyTo(0, line, at, s.Length);
            put(0, "0"); put(15, ben); put(27, client); put(47, name); put(684, pan);
            return new string(line);
        }

        [Fact]
        public void ImportsNsdlAndCdslFiles()
        {
            string dp = "IN" + Digits(6), ben1 = Digits(8), ben2 = Digits(8), ben3 = Digits(8), admin = NewId("T19A");
            // The second line is trimmed of its trailing spaces and still imports; the third has a
            // three-character PAN and fails.
            string nsdl = Files("", NsdlLine(ben1, "CL" + ben1, "Ravi Kumar", "ABCDE1234F"), NsdlLine(ben2, "CL" + ben2, "Asha Rao", "ABCDE1234G").TrimEnd(),
                NsdlLine(ben3, "CL" + ben3, "Mohan Das", "ABC"));
            var import = new FileParserDPImport(Conn, nsdl, "T1");
            import.ParseNSDLData("NSDL", dp, "Nsdl's Dp", admin, 1);
            // Three lines are read, two import and one fails.
            Assert.Equal(new[] { 3, 2, 1 }, Counts(import));
            Assert.Contains("For First Holder Mohan Das with Client ID CL" + ben3 + ": First holder's PAN No ABC should be of 10 characters. Import failed.", EndUserLog(admin));
            var master = new DPMaster(Conn);
            Assert.Equal(new[] { "CL" + ben2 }, Column(master.GetClientForDPDetails(dp, ben2), "sUserId"));
            // The DP name is stored upper-cased with its apostrophe intact.
            Assert.Equal(new[] { "NSDL'S DP" }, Column(Query("SELECT DISTINCT sDPName FROM tbl_DPMaster WHERE sDPId = @p0", dp), "sDPName"));

            // CDSL: a master line (M) and a detail line (D) a record; the counts take lines.
            string cdp = Digits(8), cben1 = Digits(16), cben2 = Digits(16), cben3 = Digits(16);
            // The map picks the user id, holder name and PAN from pipe-separated fields 2 to 4 of
            // the master lines; each detail line's third field joins the 8-digit cdp to the
            // 16-digit beneficiary id.
            string cdsl = Files("<DPDetails><USER_ID INDEX=\"2\"/><HOLDER_NAME INDEX=\"3\"/><PAN_NO INDEX=\"4\"/></DPDetails>",
                "M|CD" + cben1 + "|Ravi Kumar|ABCDE1234F", "D|x|" + cdp + cben1, "M|CD" + cben2 + "|Asha Rao|ABCDE1234G", "D|x|" + cdp + cben2,
                "M|CD" + cben3 + "|Mohan Das|BAD", "D|x|" + cdp + cben3, "M|CD" + cben1 + "|Ravi Kumar|ABCDE1234F");
            import = new FileParserDPImport(Conn, cdsl, "T2");
            import.ParseCDSLData("CDSL", cdp, "Cdsl's Dp", admin, "|", MapOf(cdsl), 2);
            // All 7 lines are read: the first two records import, the BAD PAN fails, and the last
            // master line, which has no detail line after it, is counted as neither.
            Assert.Equal(new[] { 7, 2, 1 }, Counts(import));
            Assert.Contains("For Holder Mohan Das with Client ID CD" + cben3 + ": First holder's PAN No BAD should be of 10 characters. Import failed.", EndUserLog(admin));
            Assert.Equal(new[] { "CD" + cben2 }, Column(master.GetClientForDPDetails(cdp, cben2), "sUserId"));
            Assert.Equal(new[] { "CDSL'S DP" }, Column(Query("SELECT DISTINCT sDPName FROM tbl_DPMaster WHERE sDPId = @p0", cdp), "sDPName"));

            // The CDSL file ended on a master line: the next NSDL import still checks its beneficiary ids.
            string ben7 = Digits(7);
            import = new FileParserDPImport(Conn, Files("", NsdlLine(ben7, "CL" + ben7, "Gita Sen", "ABCDE1234L")), "T3");
            import.ParseNSDLData("NSDL", dp, "Nsdl's Dp", admin, 1);
            // A 7-digit beneficiary id is refused by the next import, giving 1, 0 and 1.
            Assert.Equal(new[] { 1, 0, 1 }, Counts(import));
        }
    }
}
