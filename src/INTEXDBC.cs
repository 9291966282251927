using System.Data.OracleClient;
using WPFExcelReport;

namespace INTEX.DataBase.Tools
{
    /// <summary>
    /// Database tools of a screen, bound to its connection and report-service client.
    /// </summary>
    public class INTEXDBC
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;

        public INTEXDBC(OracleConnection OracleDB, IntexReptServBLClient proxy)
        {
            this.OracleDB = OracleDB;
            this.proxy = proxy;
        }
    }
}
