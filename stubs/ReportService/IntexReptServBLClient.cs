// Stand-in for the client of the report server, which cannot be had here: it runs the command text on the
// database stand-in (MariaDB in sql_mode=ORACLE) named by the environment variable INTEX_DB.
using System;
using System.Data;
using MySqlConnector;

namespace WPFExcelReport
{
    /// <summary>
    /// Report-service client: sends a query and hands back its result.
    /// </summary>
    public class IntexReptServBLClient
    {
        public string ConnectionString = Environment.GetEnvironmentVariable("INTEX_DB");

        public DataSet GetDataSet(string commandText)
        {
            DataSet ds = new DataSet();
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                new MySqlDataAdapter(commandText, connection).Fill(ds);
            }
            return ds;
        }
    }
}
