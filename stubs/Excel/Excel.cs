// Stand-in for Excel's interop assembly: Excel does not run here. Workbooks hold cell values and row font
// colours in memory; a visible Excel shows its active sheet on standard output.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Excel itself; made visible, it prints the active sheet, one tab-separated line a row.
    /// </summary>
    public class Application
    {
        public Workbooks Workbooks = new Workbooks();
        private bool visible;

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (visible && Workbooks.Active != null)
                {
                    Workbooks.Active.Worksheets.Active.Show();
                }
            }
        }
    }

    /// <summary>
    /// The open workbooks; the last one opened is active.
    /// </summary>
    public class Workbooks
    {
        public Workbook Active;

        /// <summary>
        /// There are no template files here: every path opens as an empty workbook.
        /// </summary>
        public Workbook Open(string Filename)
        {
            Active = new Workbook();
            return Active;
        }
    }

    public class Workbook
    {
        public Sheets Worksheets = new Sheets();
    }

    /// <summary>
    /// The sheets of a workbook; a sheet just added is active.
    /// </summary>
    public class Sheets
    {
        public Worksheet Active;

        public object Add()
        {
            Active = new Worksheet();
            return Active;
        }
    }

    public class Worksheet
    {
        public string Name;
        public Range Cells;
        public Range Rows;
        internal SortedDictionary<int, Range> rowList = new SortedDictionary<int, Range>();

        public Worksheet()
        {
            Cells = new Range(this);
            Rows = Cells;
        }

        internal void Show()
        {
            Console.WriteLine(Name);
            foreach (KeyValuePair<int, Range> row in rowList)
            {
                List<string> values = new List<string>();
                foreach (Range cell in row.Value.cells.Values)
                {
                    values.Add(Convert.ToString(cell.Value2));
                }
                string colour = row.Value.Font.Color == null ? "" : "\tcolour " + row.Value.Font.Color;
                Console.WriteLine(string.Join("\t", values) + colour);
            }
        }
    }

    /// <summary>
    /// A cell, a row or all cells of a sheet. [row, column] gives a cell; [row, Missing.Value] gives the row.
    /// </summary>
    public class Range
    {
        public Font Font = new Font();
        public object Value2;
        private Worksheet sheet;
        internal SortedDictionary<int, Range> cells = new SortedDictionary<int, Range>();

        public Range(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                Range row = Find(sheet.rowList, Convert.ToInt32(RowIndex));
                return ColumnIndex == Missing.Value ? row : Find(row.cells, Convert.ToInt32(ColumnIndex));
            }
            set { ((Range)this[RowIndex, ColumnIndex]).Value2 = value; }
        }

        private Range Find(SortedDictionary<int, Range> list, int index)
        {
            Range range;
            if (!list.TryGetValue(index, out range))
            {
                range = new Range(sheet);
                list[index] = range;
            }
            return range;
        }
    }

    public class Font
    {
        public object Color;
    }
}
