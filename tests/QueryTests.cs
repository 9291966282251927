/*
 * Loads a fixed set of rows into the database named by INTEX_DB once for the test class. It then
 * runs SELVOMEXData.BuildSELVOMEXData through the report-service client and checks the VKEK table
 * that comes back. QueryData clears six tables and inserts the order, production, purchase,
 * customer and supplier rows, and Query turns pairs of column name and value into a filter row.
 * The tests cover which lines are listed, how their fields are formed, how filters narrow the
 * list, and that a failing connection gives an empty result rather than an exception.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using System.Text;
using MySqlConnector;
using WPFExcelReport;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rows of the database stand-in: two orders of ACME, a linked 'PO' line and a closed one and an 'AJ' one,
    /// and an order of O'Neil with one line that has no production order.
    /// </summary>
    public class QueryData
    {
        /// <summary>
        /// The delivery date of the linked purchase lines lies this many days after today, and the
        /// listed DD must equal it.
        /// </summary>
        public static readonly int Days = 40;

        public QueryData()
        {
            // The article and colour of the purchase lines are stored as GB2312 bytes, and the
            // query test expects them back as the same text.
            Encoding gb2312 = Encoding.GetEncoding("gb2312");
            string delivery = DateTime.Today.AddDays(Days).ToString("yyyyMMdd");
            using (MySqlConnection connection = new MySqlConnection(Environment.GetEnvironmentVariable("INTEX_DB")))
            {
                connection.Open();
                // Each run starts from only the rows below, whatever earlier runs left.
                foreach (string table in new[] { "VKPOS", "ABAUFM", "EKPOS", "KDSTAMM", "VKKOPF", "LIEFDAT" })
                {
                    new MySqlCommand("DELETE FROM " + table, connection).ExecuteNonQuery();
                }
                Insert(connection, "KDSTAMM", "00", "1001", "ACME");
                Insert(connection, "KDSTAMM", "00", "1002", "O'Neil");
                Insert(connection, "VKKOPF", "00", "VK", "000123", "OP", "ZUS1", "NB1", "SB1");
                Insert(connection, "VKKOPF", "00", "VK", "000124", "OP", "ZUS2", "NB2", "SB2");
                // Quantity 12345 is expected back as 123.45 in VKQTY.
                Insert(connection, "VKPOS", "00", "VK", "000123", "001", "OP", "N", "1001", "K1", "ART1", "F1", 12345, "M", 20270101);
                Insert(connection, "VKPOS", "00", "VK", "000123", "002", "OP", "J", "1001", "K2", "ART1", "F1", 100, "M", 20270101);
                Insert(connection, "VKPOS", "00", "VK", "000123", "003", "AJ", "N", "1001", "K3", "ART1", "F1", 100, "M", 20270101);
                // No ABAUFM row links this line, so it is listed with DD 0 and blank supplier and
                // purchase fields.
                Insert(connection, "VKPOS", "00", "VK", "000124", "001", "OP", "N", "1002", "K4", "ART2", "F2", 500, "M", 20270201);
                Insert(connection, "ABAUFM", "00", "PA", "000500", "001", "VK", "000123", "001");
                Insert(connection, "ABAUFM", "00", "PA", "000500", "002", "VK", "000123", "002");
                foreach (string pos in new[] { "001", "002" })
                {
                    Insert(connection, "EKPOS", "00", "PA", "000500", pos, "PO", "2001", gb2312.GetBytes("纯棉"),
                        gb2312.GetBytes("红"), 20000, "M", 20261201, 20261115, delivery);
                }
                Insert(connection, "LIEFDAT", "00", "2001", "SUPA");
            }
        }

        private static void Insert(MySqlConnection connection, string table, params object[] values)
        {
            // Values go in as parameters @p0, @p1 and so on, so the apostrophe in O'Neil is stored
            // as it is.
            MySqlCommand command = new MySqlCommand("INSERT INTO " + table + " VALUES (" +
                string.Join(",", values.Select((v, i) => "@p" + i)) + ")", connection);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            command.ExecuteNonQuery();
        }
    }

    public class QueryTests : IClassFixture<QueryData>
    {
        /// <summary>
        /// Runs the query with a filter row laid out as the screen's SetUp lays it, open where no filter is given.
        /// </summary>
        private static DataSet Query(IntexReptServBLClient proxy, params string[] filters)
        {
            DataTable tableUI = new DataTable("UIData");
            foreach (string col in new[] { "ARTICLE", "PI", "SUP", "KUNDNR", "NEUBEN", "SACHBE" })
            {
                tableUI.Columns.Add(col).DefaultValue = "AAA";
            }
            foreach (string col in new[] { "FROMDATE", "ENDDATE", "FROMDNDATE", "ENDDNDATE", "FROMEKDATE", "ENDEKDATE" })
            {
                // A range of 20000000 to 99999999 takes in every eight-digit yyyyMMdd date.
                tableUI.Columns.Add(col).DefaultValue = col.StartsWith("FROM") ? "20000000" : "99999999";
            }
            DataRow dwUI = tableUI.NewRow();
            // Filters come as column and value pairs, so an odd count fails on the missing value.
            for (int i = 0; i < filters.Length; i += 2)
            {
                dwUI[filters[i]] = filters[i + 1];
            }
            SELVOMEXData data = new SELVOMEXData { OracleDB = new OracleConnection(), proxy = proxy };
            return data.BuildSELVOMEXData(dwUI);
        }

        [Fact]
        public void MatchAllListsOpenLinkedAndUnlinkedLinesByCustomer()
        {
            DataRowCollection rows = Query(new IntexReptServBLClient()).Tables["VKEK"].Rows;

            Assert.Equal(2, rows.Count);
            // PI joins the order kind, the order number without leading zeros and the customer
            // name, so VK, 000123 and ACME give VK-123-ACME.
            Assert.Equal("VK-123-ACME", rows[0]["PI"]);
            Assert.Equal("001", rows[0]["VKPAUFPOS"]);
            Assert.Equal(123.45m, Convert.ToDecimal(rows[0]["VKQTY"]));
            Assert.Equal("SUPA", rows[0]["LSLIEFNA"]);
            Assert.Equal("纯棉", rows[0]["EKPLSART"]);
            Assert.Equal("红", rows[0]["EKPLSFB"]);
            Assert.Equal(QueryData.Days, Convert.ToInt32(rows[0]["DD"]));
            Assert.Equal("VK-124-O'Neil", rows[1]["PI"]);
            Assert.Equal("O'Neil", rows[1]["KUNDNR"]);
            Assert.Equal(0, Convert.ToInt32(rows[1]["DD"]));
            Assert.Equal("", rows[1]["LSLIEFNA"].ToString());
            Assert.Equal("", rows[1]["EKPLSART"].ToString());
        }

        [Theory]
        [InlineData("O'Neil", "KUNDNR", "O'Neil")]
        [InlineData("O'Neil", "SUP", "OTHER", "FROMEKDATE", "20000000", "ENDEKDATE", "20000001")]
        [InlineData("ACME", "ENDDATE", "2027-01-05")]
        public void FiltersKeepTheMatchingLines(string customer, params string[] filters)
        {
            DataTable table = Query(new IntexReptServBLClient(), filters).Tables["VKEK"];

            // Supplier OTHER with a purchase-date range that no purchase line meets drops ACME's
            // linked line but keeps O'Neil's unlinked one. An end date of 2027-01-05 keeps ACME's
            // delivery of 20270101 but not O'Neil's of 20270201.
            Assert.Equal(new[] { customer }, table.Rows.Cast<DataRow>().Select(r => r["KUNDNR"]));
        }

        [Fact]
        public void AFailedQueryGivesAnEmptyDataSet()
        {
            // Nothing listens on port 1, so the connection fails, yet the query still returns,
            // with a DataSet that holds no tables.
            IntexReptServBLClient proxy = new IntexReptServBLClient { ConnectionString = "Server=127.0.0.1;Port=1" };

            Assert.Empty(Query(proxy).Tables);
        }
    }
}
