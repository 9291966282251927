using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Windows;
using WPFExcelReport;

namespace Host
{
    /// <summary>
    /// The host's part: builds the parameters, sets up the sales-order delivery screen and shows it in a window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Dictionary<string, object> dicParamater = new Dictionary<string, object>();
            dicParamater["OracleDB"] = new OracleConnection();
            dicParamater["dsParamaters"] = new DataSet();
            dicParamater["proxy"] = new IntexReptServBLClient();
            dicParamater["DocType"] = "SELVOMEX";
            dicParamater["Company"] = "ITX";
            dicParamater["ExcelFile"] = "VALNOTO\\VALNOTOStandard.xls";
            SELVOMEX screen = new SELVOMEX();
            screen.SetUp(dicParamater);
            new Application().Run(new Window { Title = screen.Name, Content = screen });
        }
    }
}
