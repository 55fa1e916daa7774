/*
 * Part of the org.in2bits.MyXls stand-in (see XlsDocument.cs): a sheet, its cells, merged areas,
 * column widths (1/256 of a character) and row heights (twips).
 */
using System;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace org.in2bits.MyXls
{
    public class Worksheet
    {
        internal readonly ISheet Sheet;

        internal Worksheet(XlsDocument doc, ISheet sheet)
        {
            Sheet = sheet;
            Cells = new Cells(doc, this);
        }

        public Cells Cells { get; private set; }

        public void AddMergeArea(MergeArea area)
        {
            Cells.Merge(area.RowMin, area.RowMax, area.ColMin, area.ColMax);
        }

        public void AddColumnInfo(ColumnInfo info)
        {
            for (int col = info.ColumnIndexStart; col <= info.ColumnIndexEnd; col++)
                Sheet.SetColumnWidth(col - 1, info.Width);
        }

        public void AddRowInfo(RowInfo info)
        {
            for (int row = info.RowIndexStart; row <= info.RowIndexEnd; row++)
                Row(row).Height = (short)info.RowHeight;
        }

        internal IRow Row(int row)
        {
            return Sheet.GetRow(row - 1) ?? Sheet.CreateRow(row - 1);
        }
    }

    public class Cells
    {
        private readonly XlsDocument doc;
        private readonly Worksheet sheet;

        internal Cells(XlsDocument doc, Worksheet sheet)
        {
            this.doc = doc;
            this.sheet = sheet;
        }

        /// <summary>
        /// A double is written as a number, anything else as text.
        /// </summary>
        public Cell Add(int row, int col, object value, XF xf)
        {
            ICell cell = sheet.Row(row).CreateCell(col - 1);
            if (value is double)
                cell.SetCellValue((double)value);
            else
                cell.SetCellValue(Convert.ToString(value));
            cell.CellStyle = xf.Style(doc);
            // Returns a new empty Cell that is not tied to the cell just written; MyXls returns
            // the added cell itself.
            return new Cell();
        }

        public void Merge(int rowMin, int rowMax, int colMin, int colMax)
        {
            // A single cell is no merged region to Excel.
            if (rowMin != rowMax || colMin != colMax)
                sheet.Sheet.AddMergedRegion(new CellRangeAddress(rowMin - 1, rowMax - 1, colMin - 1, colMax - 1));
        }
    }

    public class Cell
    {
    }

    public class MergeArea
    {
        internal readonly int RowMin, RowMax, ColMin, ColMax;

        public MergeArea(int rowMin, int rowMax, int colMin, int colMax)
        {
            RowMin = rowMin;
            RowMax = rowMax;
            ColMin = colMin;
            ColMax = colMax;
        }
    }

    public class ColumnInfo
    {
        public ColumnInfo(XlsDocument doc, Worksheet sheet)
        {
        }

        public ushort ColumnIndexStart { get; set; }
        public ushort ColumnIndexEnd { get; set; }
        public ushort Width { get; set; }
    }

    public class RowInfo
    {
        public ushort RowIndexStart { get; set; }
        public ushort RowIndexEnd { get; set; }
        public ushort RowHeight { get; set; }
    }
}
