using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using MySqlConnector;

namespace Enterprise.Tests
{
    /// <summary>Test data for the web-admin tests: rows set up in the webadmin database, import files, logs.</summary>
    internal static class Part007Data
    {
        internal static readonly string Conn = ConfigurationManager.AppSettings["WEBADMINCon"];

        /// <summary>A key unique to this run: the prefix and 8 upper-case hex digits.</summary>
        internal static string NewId(string strPrefix)
        {
            return strPrefix + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
        }

        /// <summary>A run-unique string of digits.</summary>
        internal static string Digits(int intLength)
        {
            Random rnd = new Random(Guid.NewGuid().GetHashCode());
            return new string(Enumerable.Range(0, intLength).Select(i => (char)('0' + rnd.Next(10))).ToArray());
        }

        internal static DataTable Query(string strSql, params object[] arrValues)
        {
            using (MySqlConnection conn = new MySqlConnection(Conn))
            using (MySqlCommand cmd = new MySqlCommand(strSql, conn))
            {
                for (int i = 0; i < arrValues.Length; i++) cmd.Parameters.AddWithValue("@p" + i, arrValues[i]);
                DataTable dt = new DataTable();
                new MySqlDataAdapter(cmd).Fill(dt);
                return dt;
            }
        }

        /// <summary>A user as an admin page creates it; cUserType 'A' is an admin, 'Y' a retail user.</summary>
        internal static void User(string strUserId, char cUserType, int intCategory, string strEnteredBy = "T19ADMIN")
        {
            Query("INSERT INTO tbl_WAUserMaster (sUserId, cUserType, nCategoryId, sEnteredBy) VALUES (@p0, @p1, @p2, @p3)", strUserId, cUserType.ToString(), intCategory, strEnteredBy);
        }

        /// <summary>Writes the column map and the lines into a new folder; returns the data file's path.</summary>
        internal static string Files(string strMapXml, params string[] arrLines)
        {
            string strDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            File.WriteAllText(Path.Combine(strDir, "map.xml"), "<Formats>" + strMapXml + "</Formats>");
            File.WriteAllLines(Path.Combine(strDir, "data.csv"), arrLines);
            return Path.Combine(strDir, "data.csv");
        }

        internal static string MapOf(string strFile)
        {
            return Path.Combine(Path.GetDirectoryName(strFile), "map.xml");
        }

        /// <summary>The end-user logs LogWriter wrote for this user.</summary>
        internal static string EndUserLog(string strUserId)
        {
            return string.Concat(Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*" + strUserId + "*.txt", SearchOption.AllDirectories).Select(File.ReadAllText));
        }

        /// <summary>Today's error log of LogWriter.</summary>
        internal static string ErrorLog()
        {
            return string.Concat(Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, DateTime.Now.ToString("yyyyMMdd") + ".txt", SearchOption.AllDirectories).Select(File.ReadAllText));
        }

        internal static int[] Counts(WebAdminComp.ParserCSV objParser)
        {
            return new[] { objParser.TotalRecords, objParser.SucessRecords, objParser.FailedRecords };
        }

        internal static string[] Column(DataTable dt, string strColumn)
        {
            return dt.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[strColumn])).ToArray();
        }
    }
}
