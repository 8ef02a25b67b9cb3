/*
 * Exercises FileParserBranchCode and BranchMaster against the database named by the WEBADMINCon
 * app setting. Import clears branches with a given id prefix, writes a four-column map and a CSV
 * into a fresh temp folder, and parses them under a user id. The tests then check the parser's
 * total, success and failed counts, the per-user log file, and the rows GetBranchMaster returns.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using GenericDBManipulation;
using WebAdminComp;
using Xunit;

namespace Enterprise.Tests
{
    public class Part007Tests
    {
        static readonly string Conn = ConfigurationManager.AppSettings["WEBADMINCon"];

        // Imports a branch CSV with its column map; returns the parser after the run.
        static FileParserBranchCode Import(string prefix, string user, params string[] rows)
        {
            int e = 0; string m = "";
            // Deleting by prefix first means a rerun starts without these branches; rows under
            // other prefixes stay.
            new DataFetcher(Conn).ExecuteQuery("DELETE FROM tbl_BranchMaster WHERE sBranchId LIKE '" + prefix + "%'", ref e, ref m);
            // A new folder for each call keeps one import's map.xml and branches.csv apart from
            // another's.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "map.xml"), "<Formats><BRANCHMASTER><BRANCHID INDEX=\"1\"/><BRANCHNAME INDEX=\"2\"/><CHKNSE INDEX=\"3\"/><CHKBSE INDEX=\"4\"/></BRANCHMASTER></Formats>");
            File.WriteAllLines(Path.Combine(dir, "branches.csv"), new[] { "BranchId,BranchName,CHKNSE,CHKBSE" }.Concat(rows));
            var parser = new FileParserBranchCode(Conn, Path.Combine(dir, "branches.csv"), Path.Combine(dir, "map.xml"), "T1");
            parser.ParseData(user);
            return parser;
        }

        /// <summary>
        /// Returns the branch ids in dt that start with prefix, in the table's row order.
        /// </summary>
        static string[] Ids(DataTable dt, string prefix)
        {
            return dt.Rows.Cast<DataRow>().Select(r => r["sBranchId"].ToString()).Where(s => s.StartsWith(prefix)).ToArray();
        }

        [Fact]
        public void MaintainsTheBranchMaster()
        {
            string user = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // tstmum, with BSE empty, and TSTDEL, with NSE empty, both pass; TSTPUN fails because
            // its NSE value is 2 and not 1.
            var parser = Import("TST", user, "tstmum,Mumbai,1,", "TSTDEL,DELHI,,1", "TSTPUN,PUNE,2,1");
            Assert.Equal(new[] { 3, 2, 1 }, new[] { parser.TotalRecords, parser.SucessRecords, parser.FailedRecords });
            // The log is the one file under the base directory whose name holds the user id;
            // Single fails if there is none or more than one.
            string log = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*" + user + "*", SearchOption.AllDirectories).Select(File.ReadAllText).Single();
            Assert.Contains("For Branch Code TSTPUN NSE code:Please enter 1 to select exchange", log);

            var master = new BranchMaster(Conn);
            DataTable dt = master.GetBranchMaster("N", "", "", 0);
            // Ids are stored upper-cased, so tstmum appears as TSTMUM.
            Assert.Equal(new[] { "TSTDEL", "TSTMUM" }, Ids(dt, "TST"));
            Assert.Equal("MUMBAI", dt.Select("sBranchId = 'TSTMUM'")[0]["sBranchName"]);

            // The apostrophe must survive the update; the name is read back upper-cased with both
            // flags at 1.
            Assert.Equal(0, master.UpdateBranchMaster("TSTDEL", "New Delhi's", '1', '1', '0', "admin", "A"));
            DataRow row = master.GetBranchMaster("N", "TSTDEL", "", 0).Rows[0];
            Assert.Equal(new object[] { "NEW DELHI'S", "1", "1" }, new[] { row["sBranchName"], row["cNSE"], row["cBSE"] });
        }

        [Fact]
        public void ReimportCountsExistingBranchesAsFailed()
        {
            Import("TSX", "admin", "TSXA,ALPHA,1,1");
            // This Import clears only TSY rows, so TSXA from the line above stays and fails as
            // existing: 2 read, 1 stored, 1 failed.
            var parser = Import("TSY", "admin", "TSXA,ALPHA,1,1", "TSYB,BETA,1,1");
            Assert.Equal(new[] { 2, 1, 1 }, new[] { parser.TotalRecords, parser.SucessRecords, parser.FailedRecords });
        }
    }
}
