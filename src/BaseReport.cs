using System.Collections;
using System.Collections.Generic;
using System.Data;
using WPFExcelReport;

namespace Intex.Reports
{
    /// <summary>
    /// Base of the Excel reports: the columns to write, the source data and the Excel agent.
    /// </summary>
    public class BaseReport
    {
        public ArrayList columns = new ArrayList();
        public DataSet dsSource;
        public string PrintType;
        public ExcelAgent exAgent;

        public BaseReport()
        {
        }

        public BaseReport(Dictionary<string, object> dicParamater)
        {
        }

        /// <summary>
        /// For "OpenExcel", shows Excel with the written report to the user.
        /// </summary>
        public virtual void WriteExcelReport(string fileType)
        {
            if (fileType == "OpenExcel")
            {
                exAgent._app.Visible = true;
            }
        }
    }
}
