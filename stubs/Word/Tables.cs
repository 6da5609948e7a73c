// Stand-in for Microsoft Word's interop assembly (Microsoft.Office.Interop.Word), which is not
// served: tables, rows and cells, with Word's 1-based indexes; an index out of range throws.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    public class Tables
    {
        internal readonly List<Table> lstTables = new List<Table>();

        internal Tables()
        {
        }

        public Table this[int Index]
        {
            get { return lstTables[Index - 1]; }
        }
    }

    public class Table
    {
        private readonly Range rngRange = new Range();
        private readonly Rows rowRows;

        /// <summary>
        /// A table of one row (the header) with the given number of cells.
        /// </summary>
        internal Table(int intCells)
        {
            rowRows = new Rows(intCells);
        }

        public Range Range
        {
            get { return rngRange; }
        }

        public Rows Rows
        {
            get { return rowRows; }
        }
    }

    public class Rows
    {
        internal readonly List<Row> lstRows = new List<Row>();

        internal Rows(int intCells)
        {
            lstRows.Add(new Row(intCells));
        }

        public Row this[int Index]
        {
            get { return lstRows[Index - 1]; }
        }

        /// <summary>
        /// Appends a row with as many cells as the last row. BeforeRow is not used.
        /// </summary>
        public Row Add(ref object BeforeRow)
        {
            Row rowNew = new Row(lstRows[lstRows.Count - 1].Cells.lstCells.Count);
            lstRows.Add(rowNew);
            return rowNew;
        }
    }

    public class Row
    {
        private readonly Range rngRange = new Range();
        private readonly Cells celCells;

        internal Row(int intCells)
        {
            celCells = new Cells(intCells);
        }

        public Range Range
        {
            get { return rngRange; }
        }

        public Cells Cells
        {
            get { return celCells; }
        }
    }

    public class Cells
    {
        internal readonly List<Cell> lstCells = new List<Cell>();

        internal Cells(int intCells)
        {
            for (int intCell = 0; intCell < intCells; intCell++)
                lstCells.Add(new Cell());
        }

        public Cell this[int Index]
        {
            get { return lstCells[Index - 1]; }
        }

        internal string[] CellTexts()
        {
            return lstCells.ConvertAll(cell => cell.Range.Text).ToArray();
        }
    }

    public class Cell
    {
        private readonly Range rngRange = new Range();

        internal Cell()
        {
        }

        public Range Range
        {
            get { return rngRange; }
        }
    }
}
