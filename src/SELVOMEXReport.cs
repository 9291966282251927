/*
 * Builds an order-tracking Excel report from the "VKEK" table of the inherited data set. The
 * dictionary constructor must run first, because it reads the parameters and fills the inherited
 * column list. That list fixes which fields are written and their left-to-right order.
 * WriteExcelReport then opens a fixed template, adds a sheet named from the current date and time,
 * and writes one sheet row per data row from row 3. It colours qualifying rows by their DD value,
 * then hands over to the base class with "OpenExcel".
 */
using System;
using Intex.Reports;
using ReflectionStudio.Core.Events;
using System.Data;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Collections;


namespace WPFExcelReport
{
    class SELVOMEXReport : Intex.Reports.BaseReport
    {
        public OracleConnection OracleDB;
        public OracleCommand orlReadCommand = new OracleCommand();
        public DataSet setUI = new DataSet();
        public IntexReptServBLClient proxy;
        private Dictionary<string, object> dicParamater;
        public DataSet dsResult;
        private string CellName = "";
        private string CellValue = "";
        #region variables

        private string ABPAUFFKRS;
        private string ABPAUFFLFD;
        private string ABPAUFFPOS;
        private string DocType;
        private string strCompany;
        private string strExcelFile;
        #endregion

        #region constructors
        public SELVOMEXReport()
            : base()
        {

        }

        /// <summary>
        /// Each of the three keys must be present and non-null, or the indexer or ToString throws
        /// before any column is added.
        /// </summary>
        public SELVOMEXReport(Dictionary<string, object> dicParamater)
            : base(dicParamater)
        {
            this.DocType = dicParamater["DocType"].ToString().Trim();
            this.strCompany = dicParamater["Company"].ToString().Trim();
            this.strExcelFile = dicParamater["ExcelFile"].ToString().Trim();

            // Every name added here must be a column of the "VKEK" table, or dr[col] throws while
            // filling the sheet.
            this.columns.Add("DD");
            this.columns.Add("KUNDNR");
            this.columns.Add("PI");
            this.columns.Add("VKPAUFPOS");
            this.columns.Add("VKPKDKOMM");
            this.columns.Add("VKPART");
            this.columns.Add("VKPFARBE");
            this.columns.Add("VKQTY");
            this.columns.Add("VKPMEEH");
            this.columns.Add("VKPLIEFTERM");
            this.columns.Add("LSLIEFNA");
            this.columns.Add("EKPLSART");
            this.columns.Add("EKPLSFB");
            this.columns.Add("EKQTY");
            this.columns.Add("EKPMEEH");
            this.columns.Add("EKPWUTERM");
            this.columns.Add("EKPLTERM");
            this.columns.Add("EKPNEUD");
            this.columns.Add("VKKANSPZUS");
            this.columns.Add("VKKNEUBEN");
            this.columns.Add("VKKSACHBE");
        }
        #endregion


        /// <summary>
        /// Despite their names, xStart is the first sheet row and yStart the first sheet column.
        /// With xStart 3, yStart 1 and 21 columns, the first data row fills row 3, columns 1 to 21.
        /// </summary>
        public void FillInExcelData(ArrayList columns, DataSet setSource, int xStart = 2, int yStart = 1)
        {
            try
            {
                int intRowStart = xStart;
                int intColStart = yStart;
                string LSLIEFNA = "";
                int DD = 0;

                // An absent table gives null and throws on the loop, while an empty table writes
                // nothing.
                DataTable sourceTable = setSource.Tables["VKEK"];
                foreach (DataRow dr in sourceTable.Rows)
                {
                    // The column resets for each data row, so every row starts at the same left
                    // edge.
                    intColStart = yStart;
                    foreach (string col in columns)
                    {
                        exAgent.SetCellValue(intRowStart, intColStart, dr[col].ToString());
                        intColStart++;
                    }

                    //DD大于15且LSLIEFNA列不为空时，设置该行字体颜色
                    LSLIEFNA = dr["LSLIEFNA"].ToString().Trim();
                    // DD must hold an integer; an empty or non-numeric value throws, and the catch
                    // below logs it and passes it on, so the partly written report is not shown.
                    DD = Convert.ToInt32(dr["DD"].ToString().Trim());

                    // The three ranges do not overlap, so at most one colour applies per row. For
                    // example, DD 10 with a non-empty LSLIEFNA matches only the second test. DD of
                    // 0 or below leaves the default font.
                    if (DD > 15 && LSLIEFNA != "")
                    {
                        ((Excel.Range)exAgent.WorkSheet.Rows[intRowStart, System.Reflection.Missing.Value]).Font.Color = 50000;
                    }

                    //DD在8到15之间且LSLIEFNA列不为空时，设置该行字体颜色
                    if (DD <= 15 && DD > 7 && LSLIEFNA != "")
                    {
                        ((Excel.Range)exAgent.WorkSheet.Rows[intRowStart, System.Reflection.Missing.Value]).Font.Color = 900000;
                    }

                    //DD在1到7之间且LSLIEFNA列不为空时，设置该行字体颜色
                    if (DD <= 7 && DD > 0 && LSLIEFNA != "")
                    {
                        ((Excel.Range)exAgent.WorkSheet.Rows[intRowStart, System.Reflection.Missing.Value]).Font.Color = 999900;
                    }
                    // The row advances for every data row, coloured or not.
                    intRowStart++;
                }
            }
            catch (Exception ex)
            {
                // The bare throw keeps the original stack trace for callers.
                Tracer.Error(ex.StackTrace, ex);
                throw;
            }
        }



        #region 写Excel相关处理方法


        /// <summary>
        /// 打开相应Excel文件，然后往已经打开的Excel文件里储存已经处理过数据
        /// </summary>

        public override void WriteExcelReport(string fileType)
        {
            string sheet = "";
            string time = "";
            string reportKeyword = "SELVOMEX";
            // The template path is fixed here and replaces the ExcelFile value read by the
            // constructor.
            this.strExcelFile = "VALNOTO\\VALNOTOStandard.xls";  //Excel模板

            // The template must exist under this fixed directory for Open to find it.
            string strReportsPath = "C:\\intex.w\\Report\\" + this.strExcelFile;
            exAgent.Open(strReportsPath);
            exAgent.strExcelFile = this.strExcelFile;

            //Excel Sheet的名字以年月日命名
            string timeSign = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString();
            // Month and day are not zero-padded, so month 1 day 12 and month 11 day 2 both yield
            // "112" after the year.
            sheet = "订单跟踪" + timeSign + ".xls";
            // For example, "14:05" becomes "1405". The exact text follows the current culture's
            // short time format.
            time = DateTime.Now.ToShortTimeString().Replace(":", "");

            exAgent.CreateNewSheet(sheet, reportKeyword, time, "", "");

            //以下为调用Excel调取数据的方法 - 表格从第三行开始填入
            FillInExcelData(this.columns, this.dsSource, 3, 1); //表格是3而不是2是因为前2行是标题与表头

            // This runs only after FillInExcelData returns, so a row that throws skips it.
            base.WriteExcelReport("OpenExcel");



        }

        #endregion

    }


}
