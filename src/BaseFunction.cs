using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Windows.Controls;

namespace WPFExcelReport
{
    /// <summary>
    /// Base of the screens' data objects: the database connection, the report-service client and the Excel agent.
    /// </summary>
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        public OracleCommand orlReadCommand = new OracleCommand();
        public ExcelAgent exAgent;

        public BaseFunction()
        {
        }

        /// <summary>
        /// Starts the Excel agent for a report.
        /// </summary>
        public BaseFunction(Dictionary<string, object> DicGlobalPara)
        {
            exAgent = new ExcelAgent();
        }

        /// <summary>
        /// Sends the command to the report service and returns its result.
        /// </summary>
        public DataSet Connect2Proxy(OracleCommand command)
        {
            return proxy.GetDataSet(command.CommandText);
        }

        /// <summary>
        /// The date picked in the DatePicker as yyyyMMdd; blank when none is picked.
        /// </summary>
        public string GetDate(object sender)
        {
            DateTime? date = ((DatePicker)sender).SelectedDate;
            return date.HasValue ? date.Value.ToString("yyyyMMdd") : "";
        }
    }
}
