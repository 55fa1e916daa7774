/*
 * Builds XlsModel layouts, runs ExcelClass's exports into fresh temporary folders and reopens the
 * saved .xls files with NPOI to check text, cell types, merged regions, styles, widths and
 * heights. NPOI counts rows and columns from 0, and the title takes sheet row 0, so layout row 1
 * is read at index 1. Each cell's column follows from the spans of the cells before it and above
 * it. Text reads a cell as NPOI formats it, so a numeric 3 reads as "3".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetDiskPRJ.Model;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using Xunit;

namespace NetDiskPRJ.Common.Tests
{
    public class ExcelClassTests
    {
        /// <summary>
        /// Spans default to 1; the style fields keep their defaults, so only what a test sets
        /// afterwards differs between cells.
        /// </summary>
        internal static XlsModel Cell(int row, string title, int rowSpan = 1, int colSpan = 1)
        {
            return new XlsModel { RowIndex = row, RowSpan = rowSpan, ColSpan = colSpan, Title = title };
        }

        internal static HSSFWorkbook Open(Stream stream)
        {
            // The workbook is read in the constructor, and the using then closes the stream so no
            // file handle stays open.
            using (stream)
                return new HSSFWorkbook(stream);
        }

        internal static string NewFolder()
        {
            // A random name under the temp folder keeps each test's exports apart from the
            // others'.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static string Text(ISheet sheet, int row, int col)
        {
            // NPOI gives null for a row or cell that was never written, so a missing cell fails
            // here with a NullReferenceException rather than reading as empty.
            return sheet.GetRow(row).GetCell(col).ToString();
        }

        [Fact]
        public void ExportToExcelReturnByte_WritesTheLayoutWithItsSpansAndStyles()
        {
            XlsModel name = Cell(1, "Name", rowSpan: 2);
            name.UseBorder = true;
            name.TopLineStyle = name.BottomLineStyle = name.LeftLineStyle = name.RightLineStyle = 1;
            XlsModel figures = Cell(1, "Figures", colSpan: 2);
            figures.UserPatternColor = true;
            figures.PColor = XlsModel.PatternColor.Yellow;
            figures.HAlign = XlsModel.HorizontalAlign.Center;
            XlsModel count = Cell(3, "3");
            count.TitleType = XlsModel.ContentType.INT;
            // Name fills column A over layout rows 1 and 2 and Figures fills columns B and C of
            // row 1, so Qty and Price in row 2 start at column B; row 3 holds apple, the numeric 3
            // and x in columns A to C.
            var layout = new List<XlsModel> { name, figures, Cell(2, "Qty"), Cell(2, "Price"), Cell(3, "apple"), count, Cell(3, "x") };
            // 320 twips is 16 points.
            var font = new ExcelTitleFont { FontName = "Courier New", FontSize = 320, Bold = true };
            // Columns 1 and 2 counted from 1 are NPOI indexes 0 and 1, so the width is read back
            // at index 1.
            var columns = new List<XlsModel_Column> { new XlsModel_Column { ColumnIndexStart = 1, ColumnIndexEnd = 2, Width = 5000 } };
            // Row 4 counted from 1 is NPOI row 3, the row holding apple.
            var rows = new List<XlsModel_Row> { new XlsModel_Row { RowIndexStart = 4, RowIndexEnd = 4, RowHeight = 600 } };
            string folder = NewFolder(), saveFileName = "";

            ExcelClass.ExportToExcelReturnByte(folder, "report", "Stock", font, 3, layout, columns, rows, ref saveFileName);

            // The name gets .xls added and comes back joined with the folder.
            Assert.Equal(Path.Combine(folder, "report.xls"), saveFileName);
            HSSFWorkbook book = Open(File.OpenRead(saveFileName));
            ISheet sheet = book.GetSheet("sheet1");
            ICell title = sheet.GetRow(0).GetCell(0);
            Assert.Equal("Stock", title.StringCellValue);
            IFont titleFont = title.CellStyle.GetFont(book);
            // NPOI's FontHeight is a double, hence 320.0; the font size is expected to pass
            // through unchanged in twips.
            Assert.Equal(new object[] { "Courier New", 320.0, true }, new object[] { titleFont.FontName, titleFont.FontHeight, titleFont.IsBold });
            Assert.Equal(new[] { "Name", "Figures", "Qty", "Price", "apple", "3", "x" },
                new[] { Text(sheet, 1, 0), Text(sheet, 1, 1), Text(sheet, 2, 1), Text(sheet, 2, 2), Text(sheet, 3, 0), Text(sheet, 3, 1), Text(sheet, 3, 2) });
            // TitleType INT makes the "3" cell numeric rather than text.
            Assert.Equal(CellType.Numeric, sheet.GetRow(3).GetCell(1).CellType);
            // The title's region comes first, then Name's two rows and Figures' two columns, in
            // that order.
            Assert.Equal(new[] { "A1:C1", "A2:A3", "B2:C2" }, new[] { 0, 1, 2 }.Select(i => sheet.GetMergedRegion(i).FormatAsString()));
            ICellStyle bordered = sheet.GetRow(1).GetCell(0).CellStyle, filled = sheet.GetRow(1).GetCell(1).CellStyle;
            // Line style 1 comes out as BorderStyle.Thin on all four sides.
            Assert.Equal(new[] { BorderStyle.Thin, BorderStyle.Thin, BorderStyle.Thin, BorderStyle.Thin }, new[] { bordered.BorderTop, bordered.BorderBottom, bordered.BorderLeft, bordered.BorderRight });
            // Figures leaves UseBorder unset, so its style has no border.
            Assert.Equal(BorderStyle.None, filled.BorderTop);
            // UserPatternColor with Yellow gives a solid foreground fill in HSSF's yellow.
            Assert.Equal(FillPattern.SolidForeground, filled.FillPattern);
            Assert.Equal(HSSFColor.Yellow.Index, filled.FillForegroundColor);
            Assert.Equal(HorizontalAlignment.Center, filled.Alignment);
            // Name leaves UserPatternColor unset, so its style has no fill.
            Assert.Equal(FillPattern.NoFill, bordered.FillPattern);
            Assert.Equal(5000, sheet.GetColumnWidth(1));
            Assert.Equal(600, sheet.GetRow(3).Height);
        }

        [Fact]
        public void ExportToExcelReturnPathPage_SavesIntoTheFolderUnderTheReturnedName()
        {
            string folder = NewFolder(), saveFileName = "";

            // Rows 1 and 2 of the layout fit in one sheet; the name passed already ends in .xls.
            ExcelClass.ExportToExcelReturnPathPage("list.xls", "Stock", 2, new List<XlsModel> { Cell(1, "Fruit"), Cell(2, "apple") }, null, null, folder, ref saveFileName);

            // The returned name is checked only for its start and end, and it is relative to the
            // folder, which the test joins back on.
            Assert.StartsWith("list", saveFileName);
            Assert.EndsWith(".xls", saveFileName);
            ISheet sheet = Open(File.OpenRead(Path.Combine(folder, saveFileName))).GetSheet("sheet1");
            // The title sits in row 0, then layout rows 1 and 2.
            Assert.Equal(new[] { "Stock", "Fruit", "apple" }, new[] { Text(sheet, 0, 0), Text(sheet, 1, 0), Text(sheet, 2, 0) });
        }

        [Fact]
        public void ExportToExcelReturnPathPage_GoesOnInANewSheetBelowTheTitleAndHeaderAtRow65000()
        {
            string folder = NewFolder(), saveFileName = "";
            // Layout row 1 is the header: Fruit over columns A and B, then Note; row 65000 holds
            // pear over two rows and two columns, then green, and row 65001 holds ripe.
            var layout = new List<XlsModel> { Cell(1, "Fruit", colSpan: 2), Cell(1, "Note"), Cell(2, "apple"), Cell(2, "1"), Cell(2, "red"),
                Cell(65000, "pear", rowSpan: 2, colSpan: 2), Cell(65000, "green"), Cell(65001, "ripe") };

            // Layout rows 1 and 2 stay in sheet1; row 65000 starts sheet2, which opens with the
            // title and layout row 1 written again.
            ExcelClass.ExportToExcelReturnPathPage("long", "Stock", 65001, layout, null, null, folder, ref saveFileName);

            HSSFWorkbook book = Open(File.OpenRead(Path.Combine(folder, saveFileName)));
            Assert.Equal("apple", Text(book.GetSheet("sheet1"), 2, 0));
            ISheet second = book.GetSheet("sheet2");
            // Spanned text is written into each covered cell, so Fruit reads at columns 0 and 1
            // and pear at (2,0) and (3,1); ripe goes to column 2 beside pear's two-row span.
            Assert.Equal(new[] { "Stock", "Fruit", "Fruit", "Note", "pear", "pear", "green", "ripe" },
                new[] { Text(second, 0, 0), Text(second, 1, 0), Text(second, 1, 1), Text(second, 1, 2), Text(second, 2, 0), Text(second, 3, 1), Text(second, 2, 2), Text(second, 3, 2) });
            // Region 0 is not checked; regions 1 and 2 are the repeated header's Fruit and pear,
            // which starts at sheet row 3 counted from 1.
            Assert.Equal(new[] { "A2:B2", "A3:B4" }, new[] { 1, 2 }.Select(i => second.GetMergedRegion(i).FormatAsString()));
        }
    }
}
