/*
 * Exercises the holiday master through HolidayMaster. Save adds ("A"), edits ("E") or deletes
 * ("D") one non-business date. Listed reads a date's description back from GetNonBusinessDays.
 * Import writes CSV lines to a temporary file, runs ImportHolidayMaster on it and returns the
 * response together with the upload log that the import names after the file. RowFaults builds the
 * log block expected for one failed row. Tests that add dates delete them both before and after,
 * so a rerun meets none of them.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using LORVETRO.GenericBL;
using LORVETRO.MutualFundBL;
using Xunit;

namespace Enterprise.Tests
{
    public class Part005Tests
    {
        static HolidayMaster Holidays() { return new HolidayMaster(GenericConfigManager.MF_CONN_STRING); }

        static GenericResponse Save(string mode, DateTime day, string description)
        {
            HolidayMaster holidays = Holidays();
            holidays.NonBusinessDate = day.ToString("dd-MMM-yyyy");
            holidays.DateDescription = description;
            return holidays.InsertUpdateHolidayMaster(mode);
        }

        static string Listed(DateTime day)
        {
            // SingleOrDefault gives null when the date is not listed, which is how a deletion is
            // checked. It throws if the same date is listed twice.
            return Holidays().GetNonBusinessDays().ResponseDataset.Tables[0].Rows.Cast<DataRow>()
                .Where(r => (DateTime)r["dtNonBusinessDate"] == day).Select(r => (string)r["sDateDescription"]).SingleOrDefault();
        }

        // Imports the CSV lines; returns the response and what the upload log holds.
        static Tuple<GenericResponse, string> Import(params string[] lines)
        {
            // The GUID keeps each call's CSV and log apart. The same name is passed as the
            // import's name so the log can be found as name + ".txt".
            string name = "holiday" + Guid.NewGuid().ToString("N"), csv = Path.Combine(Path.GetTempPath(), name + ".csv");
            File.WriteAllLines(csv, lines);
            GenericResponse response = Holidays().ImportHolidayMaster(csv, "NONBUSINESSDAY", "", name);
            // The log is read before both files are deleted. A null UPLOAD_LOG_PATH makes the log
            // path relative to the working directory.
            string log = Path.Combine(AdminConfigManager.UPLOAD_LOG_PATH ?? "", name + ".txt"), text = File.ReadAllText(log);
            File.Delete(csv);
            File.Delete(log);
            return Tuple.Create(response, text);
        }

        static string RowFaults(int row, params string[] codes)
        {
            // For example, RowFaults(3, "WAMF211") gives "====== FOR ROW : 3 ========" followed by
            // a "\r\n - " line holding that code's message text.
            return "====== FOR ROW : " + row + " ========" + string.Concat(codes.Select(c => "\r\n - " + MsgManager.GetMsgCodeValue(c)));
        }

        [Fact]
        public void MaintainsTheHolidayMaster()
        {
            DateTime a = new DateTime(2097, 1, 2), b = a.AddDays(1), c = a.AddDays(2), d = a.AddDays(3);
            // Clearing the four dates first keeps a rerun's adds from failing as duplicates, as
            // AddingADateThatStandsFails shows.
            foreach (DateTime day in new[] { a, b, c, d }) Save("D", day, "");
            Assert.Equal(MsgManager.GetMsgCodeValue("MF40"), Save("A", a, "Holiday A").Messages.Single());
            Assert.Equal(MsgManager.GetMsgCodeValue("MF40"), Save("A", b, "Holiday B").Messages.Single());
            Assert.Equal("Holiday A", Listed(a));
            Assert.Equal("Holiday B", Listed(b));
            GenericResponse edit = Save("E", a, "Holiday A moved");
            Assert.Equal(MsgManager.GetMsgCodeValue("MF43"), edit.Messages.Single());
            Assert.Equal("Holiday A moved", Listed(a));
            Assert.True(Save("D", b, "").ResponseStatus);
            Assert.Null(Listed(b));

            // The header counts as row 1, so ",No date" is row 3. The three data rows give 3
            // total, 2 saved and 1 failed.
            var import = Import("Date,Description", "1/4/2097,Imported C", ",No date", "1/5/2097,Imported D");
            Assert.False(import.Item1.ResponseStatus);
            Assert.Equal(new[] { 3, 2, 1 }, new[] { import.Item1.TotalRecords, import.Item1.SucessRecords, import.Item1.FailedRecords });
            Assert.Equal("Imported C", Listed(c));
            Assert.Equal("Imported D", Listed(d));
            Assert.Contains(RowFaults(3, "WAMF211"), import.Item2);
            Assert.DoesNotContain("FOR ROW : 2", import.Item2);
            Assert.DoesNotContain("FOR ROW : 4", import.Item2);
            foreach (DateTime day in new[] { a, c, d }) Save("D", day, "");
        }

        [Fact]
        public void AddingADateThatStandsFails()
        {
            DateTime day = new DateTime(2097, 2, 3);
            Save("D", day, "");
            Save("A", day, "First");
            GenericResponse again = Save("A", day, "Second");
            Save("D", day, "");
            Assert.False(again.ResponseStatus);
            Assert.Equal(MsgManager.GetMsgCodeValue("MF80"), again.Messages.Single());
        }

        // Every check runs, so a row logs all its faults; a header without two columns fails the file.
        [Fact]
        public void ImportLogsEveryFaultOfARowAndRejectsAWrongFile()
        {
            var import = Import("Date,Description", "1/2/2001,", "13/45/2097," + new string('x', 101));
            Assert.Equal(2, import.Item1.FailedRecords);
            Assert.Contains(RowFaults(2, "WAMF214", "WAMF215"), import.Item2);
            Assert.Contains(RowFaults(3, "WAMF212", "WAMF216"), import.Item2);

            var wrong = Import("Date", "1/4/2097");
            Assert.False(wrong.Item1.ResponseStatus);
            Assert.Contains(" - Please select a valid file to import", wrong.Item2);
        }
    }
}
