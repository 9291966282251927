/*
 * Exports hand-built VKEK rows through SELVOMEXReport into an Excel sheet and reads the sheet
 * back. Export makes one table column for each entry of the report's column list and fills each
 * cell with its own column name. It then sets only DD and LSLIEFNA from the given pairs, so each
 * written cell shows which column it came from. The tests check where rows land and in what order,
 * which rows get a font colour, and that a DD that is not a number stops the export part-way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using WPFExcelReport;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Kept in a field so a test can still reach the source data and the Excel agent after
        /// Export returns or throws.
        /// </summary>
        private SELVOMEXReport report;

        /// <summary>
        /// Exports rows of (DD, supplier) as the Excel button does and returns the sheet written.
        /// </summary>
        private Excel.Worksheet Export(params string[][] rows)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>
            {
                { "DocType", "SELVOMEX" }, { "Company", "ITX" }, { "ExcelFile", "VALNOTO\\VALNOTOStandard.xls" }
            };
            report = new SELVOMEXReport(dic);
            DataTable table = new DataTable("VKEK");
            foreach (string col in report.columns)
            {
                table.Columns.Add(col);
            }
            foreach (string[] row in rows)
            {
                DataRow dr = table.NewRow();
                foreach (string col in report.columns)
                {
                    dr[col] = col;
                }
                dr["DD"] = row[0];
                dr["LSLIEFNA"] = row[1];
                table.Rows.Add(dr);
            }
            report.dsSource = new DataSet();
            report.dsSource.Tables.Add(table);
            report.PrintType = "OpenExcel";
            // The report writes through the agent of a SELVOMEXData made from the same parameters,
            // and WorkSheet is read back from that agent afterwards.
            report.exAgent = new SELVOMEXData(dic).exAgent;
            report.WriteExcelReport("EXCEL");
            return report.exAgent.WorkSheet;
        }

        private static object Cell(Excel.Worksheet sheet, int row, int col)
        {
            return ((Excel.Range)sheet.Cells[row, col]).Value2;
        }

        private static object Colour(Excel.Worksheet sheet, int row)
        {
            return ((Excel.Range)sheet.Rows[row, Missing.Value]).Font.Color;
        }

        [Fact]
        public void ExportWritesRowsFromRowThreeInColumnOrderAndShowsExcel()
        {
            Excel.Worksheet sheet = Export(new[] { "20", "SUPA" });

            Assert.Equal("订单跟踪" + DateTime.Now.ToString("yyyyMd") + ".xls", sheet.Name);
            // Row 2 stays empty because data starts at row 3, so the first table row lands on
            // sheet row 3.
            Assert.Null(Cell(sheet, 2, 1));
            Assert.Equal("20", Cell(sheet, 3, 1));
            DataRow dr = report.dsSource.Tables["VKEK"].Rows[0];
            for (int i = 0; i < report.columns.Count; i++)
            {
                Assert.Equal(dr[(string)report.columns[i]], Cell(sheet, 3, i + 1));
            }
            Assert.True(report.exAgent._app.Visible);
        }

        [Fact]
        public void RowsAreColouredByDaysToDeliveryWhenASupplierIsSet()
        {
            Excel.Worksheet sheet = Export(new[] { "20", "SUPA" }, new[] { "15", "SUPA" }, new[] { "3", "SUPA" },
                new[] { "0", "SUPA" }, new[] { "20", "" });

            // DD values 20, 15 and 3 with a supplier each give a different colour, while DD 0 and
            // DD 20 with a blank supplier give none.
            Assert.Equal(50000, Colour(sheet, 3));
            Assert.Equal(900000, Colour(sheet, 4));
            Assert.Equal(999900, Colour(sheet, 5));
            Assert.Null(Colour(sheet, 6));
            Assert.Null(Colour(sheet, 7));
        }

        [Fact]
        public void ADaysValueThatIsNoNumberStopsTheWritingAndExcelStaysHidden()
        {
            // The second row's DD "x" throws. By then the first row is fully written and coloured,
            // the second row has no colour and the third row is never written.
            Assert.Throws<FormatException>(() => Export(new[] { "5", "SUPA" }, new[] { "x", "SUPA" }, new[] { "5", "SUPA" }));

            Excel.Worksheet sheet = report.exAgent.WorkSheet;
            Assert.Equal("5", Cell(sheet, 3, 1));
            Assert.Equal(999900, Colour(sheet, 3));
            Assert.Null(Colour(sheet, 4));
            Assert.Null(Cell(sheet, 5, 1));
            // Excel is not shown when the writing throws, unlike after a completed export.
            Assert.False(report.exAgent._app.Visible);
        }
    }
}
