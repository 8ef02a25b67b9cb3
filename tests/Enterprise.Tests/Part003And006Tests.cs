/*
 * Checks that the service result types survive a DataContractSerializer round trip: a
 * WebGenericResponse carrying a nested data set of tables, columns and rows, and a
 * RestGenericResponse with only a few fields set.
 */
using System.IO;
using System.Runtime.Serialization;
using IxtaVel;
using Xunit;

namespace Enterprise.Tests
{
    public class Part003And006Tests
    {
        /// <summary>
        /// Serializes the value to an in-memory stream and deserializes it into a new instance, so
        /// every asserted value must have been written and read back through the data contract.
        /// </summary>
        static T RoundTrip<T>(T value)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                // Rewinds the stream after writing; without this, ReadObject would start at the
                // end of the stream and fail.
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }

        [Fact]
        public void CarriesServiceResultToClient()
        {
            var table = new SLDataTable("Holidays");
            table.Columns["Date"] = new SLDataColumn { ColumnName = "Date", Caption = "Holiday" };
            // Rows are keyed by string and filled through collection initializers that map a
            // column name to a value.
            table.Rows["1"] = new SLDataRow { { "Date", "2024-01-26" } };
            table.Rows["2"] = new SLDataRow { { "Date", "2024-08-15" } };
            var set = new SLDataSet("Result");
            set.Tables[table.Name] = table;
            // ResponseStatus is set to false so the assert below shows that the serialized value
            // wins over any default.
            var sent = new WebGenericResponse { ResponseSLDataSet = set, ResponseStatus = false, SucessRecords = 2 };
            sent.Messages.Add("done");

            var got = RoundTrip(sent);

            Assert.False(got.ResponseStatus);
            Assert.Equal(2, got.SucessRecords);
            Assert.Equal(new[] { "done" }, got.Messages);
            var gotTable = got.ResponseSLDataSet.Tables["Holidays"];
            Assert.Equal("Holiday", gotTable.Columns["Date"].Caption);
            Assert.Equal(2, gotTable.Rows.Count);
            Assert.Equal("2024-08-15", gotTable.Rows["2"]["Date"]);

            var rest = RoundTrip(new RestGenericResponse { ResponseString = "ok", TotalRecords = 2 });
            // ResponseStatus was never set on this object, so true is the type's default and has
            // to survive the round trip.
            Assert.True(rest.ResponseStatus);
            Assert.Equal("ok", rest.ResponseString);
            Assert.Equal(2, rest.TotalRecords);
        }
    }
}
