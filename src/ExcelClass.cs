/*
 * Builds .xls workbooks with the MyXls library from a flat list of XlsModel cells, placing them
 * the way an HTML table places its cells. Each cell carries a 1-based RowIndex, a RowSpan, a
 * ColSpan, a value and styling. Every export first fills a DataTable with "0" strings as an
 * occupancy grid. Each cell then goes into the leftmost column still "0" in its row, and the slots
 * it covers are set to "1" so later cells skip them. Sheet row 1 holds a merged title, so grid row
 * r lands on sheet row r + 1. The paged exports start a new worksheet every 65000 grid rows and
 * place cells through SetRowCell, and all spans go through MergeRegion.
 */
using System;
using System.Collections.Generic;
using org.in2bits.MyXls;
using System.Data;
using NetDiskPRJ.Model;
using System.Web;
using System.IO;

namespace NetDiskPRJ.Common
{
    /// <summary>
    /// Holds only static methods and no fields, so nothing is shared between calls: each export
    /// builds its own document, grid and styles.
    /// </summary>
    public class ExcelClass
    {
        /// <summary>
        /// Writes the workbook into the directory _mappath and returns the full file path through
        /// saveFileName, or an empty string when xlsModelList is empty. Unlike the other exports,
        /// each cell's borders, fill and vertical alignment come from its own model, and the title
        /// font can be set. rowCount must reach the last grid row covered by any cell, including
        /// its RowSpan, because the grid is indexed by those rows.
        /// </summary>
        public static void ExportToExcelReturnByte(string _mappath,string filename,string excelTitle,ExcelTitleFont excelTitleFont,int rowCount, List<XlsModel> xlsModelList,List<XlsModel_Column> xlsColList,List<XlsModel_Row> xlsRowList,ref string saveFileName)
        {
            if (xlsModelList.Count > 0)
            {
                // The column count is the sum of ColSpan over the cells that share the first
                // listed cell's RowIndex, so the first row in the list sets the width of the whole
                // table. Example: first-row cells with spans 2, 1 and 3 give 6 grid columns.
                int rowIndex = xlsModelList[0].RowIndex;
                int rowTdColCount = 0;
                foreach (XlsModel xlsModel in xlsModelList)
                {
                    if (xlsModel.RowIndex == rowIndex)
                    {
                        rowTdColCount += xlsModel.ColSpan;
                    }
                }

                // The grid has one column per table column and one row per table row, and every
                // slot starts as "0", meaning free.
                DataTable dt = new DataTable();

                for (int i = 0; i < rowTdColCount; i++)
                {
                    dt.Columns.Add(i.ToString());
                }

                for (int i = 0; i < rowCount; i++)
                {
                    DataRow dr = dt.NewRow();
                    for (int j = 0; j < rowTdColCount; j++)
                    {
                        dr[j] = "0";
                    }
                    dt.Rows.Add(dr);
                }


                // The document's FileName is the file name used when Save writes into the target
                // directory.
                XlsDocument doc = new XlsDocument();
                doc.FileName = filename;

                Worksheet sheet = doc.Workbook.Worksheets.Add("sheet1");

                #region Column Row

                // Column widths and row heights are copied exactly as given. A null list just
                // skips that step.
                if (xlsColList != null)
                {
                    foreach (XlsModel_Column xlsColList_Item in xlsColList)
                    {
                        ColumnInfo rowcol = new ColumnInfo(doc, sheet);
                        rowcol.ColumnIndexStart = xlsColList_Item.ColumnIndexStart;
                        rowcol.ColumnIndexEnd = xlsColList_Item.ColumnIndexEnd;
                        rowcol.Width = xlsColList_Item.Width;
                        sheet.AddColumnInfo(rowcol);
                    }
                }

                if (xlsRowList != null)
                {
                    foreach (XlsModel_Row xlsRowList_Item in xlsRowList)
                    {
                        RowInfo rowrow = new RowInfo();
                        rowrow.RowIndexStart = xlsRowList_Item.RowIndexStart;
                        rowrow.RowIndexEnd = xlsRowList_Item.RowIndexEnd;
                        rowrow.RowHeight = xlsRowList_Item.RowHeight;
                        sheet.AddRowInfo(rowrow);
                    } 
                }
                #endregion

                // The title style centres its text. The font is changed only when excelTitleFont
                // is given, and FontSize is cast to ushort for the font height.
                XF titleXF = doc.NewXF();
                titleXF.HorizontalAlignment = HorizontalAlignments.Centered;
                
                if (excelTitleFont!=null)
                {
                    titleXF.Font.FontName = excelTitleFont.FontName;
                    titleXF.Font.Height = (ushort)excelTitleFont.FontSize;
                    titleXF.Font.Bold = excelTitleFont.Bold;
                }

                // The title goes to sheet row 1, column 1 and is merged across all grid columns.
                // That is why titleRowIndex below shifts every cell down one sheet row.
                Cell titleCell = sheet.Cells.Add(1, 1, excelTitle, titleXF);
                MergeArea ma = new MergeArea(1, 1, 1, rowTdColCount);
                sheet.AddMergeArea(ma);

                int titleRowIndex = 1;



                // Cells are placed in list order, so the list has to run row by row and left to
                // right. A cell spanning several rows marks its lower rows only when it is
                // processed, and a lower-row cell placed before that would take the column the
                // span covers.
                foreach (XlsModel xlsModel in xlsModelList)
                {
                    // Finds the first "0" in the cell's grid row, and that zero-based column plus
                    // one becomes the 1-based sheet column. If the row is already full, no zero is
                    // found and the cell falls back to column 1.
                    int currentRowCellIndex = 1;
	                DataRow dr =dt.Rows[xlsModel.RowIndex-1];
	                for(int j=0;j<dr.ItemArray.Length;j++)
	                {
		                if(dr.ItemArray[j].ToString()=="0")
		                {
			                currentRowCellIndex=j+1;
			                break;
		                }
	                }
	                // Each cell gets its own XF, so one cell's style settings never carry over to
	                // another. Text wraps inside the cell.
	                XF cellXF = doc.NewXF();
                    cellXF.TextWrapRight=true;
                    // VerticalNull is treated like VerticalCenter. Any other value keeps the XF's
                    // default vertical alignment.
                    switch (xlsModel.VAlign)
                    {
                        case XlsModel.VerticalAlign.VerticalCenter:
                            cellXF.VerticalAlignment = VerticalAlignments.Centered;
                            break;
                        case XlsModel.VerticalAlign.VerticalBottom:
                            cellXF.VerticalAlignment = VerticalAlignments.Bottom;
                            break;
                        case XlsModel.VerticalAlign.VerticalTop:
                            cellXF.VerticalAlignment = VerticalAlignments.Top;
                            break;
                        case XlsModel.VerticalAlign.VerticalNull:
                            cellXF.VerticalAlignment = VerticalAlignments.Centered;
                            break;
                    }
                    // Borders are set only when UseBorder is true. Each side's line style comes
                    // from the model, and every side is coloured black.
                    if (xlsModel.UseBorder)
                    {
                        cellXF.UseBorder = true;
                        cellXF.TopLineStyle = xlsModel.TopLineStyle;
                        cellXF.TopLineColor = Colors.Black;
                        cellXF.BottomLineStyle = xlsModel.BottomLineStyle;
                        cellXF.BottomLineColor = Colors.Black;
                        cellXF.LeftLineStyle = xlsModel.LeftLineStyle;
                        cellXF.LeftLineColor = Colors.Black;
                        cellXF.RightLineStyle = xlsModel.RightLineStyle;
                        cellXF.RightLineColor = Colors.Black;
                    }

                    // A fill is applied only for the listed colours, with Gray25 mapped to Silver
                    // and Gray to Grey. An unlisted PColor leaves the cell unfilled even when
                    // UserPatternColor is set.
                    if (xlsModel.UserPatternColor)
                    {
                        switch (xlsModel.PColor)
                        {
                            case XlsModel.PatternColor.Gray25:
                                cellXF.Pattern = 1;
                                cellXF.PatternColor = Colors.Silver;
                                break;
                            case XlsModel.PatternColor.Yellow:
                                cellXF.Pattern = 1;
                                cellXF.PatternColor = Colors.Yellow;
                                break;
                            case XlsModel.PatternColor.Red:
                                cellXF.Pattern = 1;
                                cellXF.PatternColor = Colors.Red;
                                break;
                            case XlsModel.PatternColor.Blue:
                                cellXF.Pattern = 1;
                                cellXF.PatternColor = Colors.Blue;
                                break;
                            case XlsModel.PatternColor.Purple:
                                cellXF.Pattern = 1;
                                cellXF.PatternColor = Colors.Purple;
                                break;
                            case XlsModel.PatternColor.Gray:
                                cellXF.Pattern = 1;
                                cellXF.PatternColor = Colors.Grey;
                                break;
                        }
                    }

                    #region 设置对齐方式
                    // An HAlign other than Left, Center or Right leaves the default horizontal
                    // alignment.
                    switch (xlsModel.HAlign)
                    {
                        case XlsModel.HorizontalAlign.Left:
                            cellXF.HorizontalAlignment = HorizontalAlignments.Left;
                            break;
                        case XlsModel.HorizontalAlign.Center:
                            cellXF.HorizontalAlignment = HorizontalAlignments.Centered;
                            break;
                        case XlsModel.HorizontalAlign.Right:
                            cellXF.HorizontalAlignment = HorizontalAlignments.Right;
                            break;
                    }
                    #endregion

                   
                    Cell cell;
                    switch (xlsModel.TitleType)
                    {
                        case XlsModel.ContentType.STR:
                            cell = sheet.Cells.Add(xlsModel.RowIndex + titleRowIndex, currentRowCellIndex, xlsModel.Title, cellXF);
                            break;
                        case XlsModel.ContentType.INT:
                            cell = sheet.Cells.Add(xlsModel.RowIndex + titleRowIndex, currentRowCellIndex, Convert.ToDouble(xlsModel.Title), cellXF);
                            break;
                        default:
                            cell = sheet.Cells.Add(xlsModel.RowIndex + titleRowIndex, currentRowCellIndex, xlsModel.Title, cellXF);
                            break;
                    }
                   
                    // Marks the anchor slot as used before any span handling, so a cell with no
                    // spans still blocks its column.
                    dt.Rows[xlsModel.RowIndex - 1][currentRowCellIndex - 1] = "1";

                    // Example: a cell on grid row 2, found at column 3, with RowSpan 2 and ColSpan
                    // 2 is merged over sheet rows 3 to 4 and columns 3 to 4. Grid slots [1][2],
                    // [1][3], [2][2] and [2][3] become "1".
                    if (xlsModel.RowSpan > 1)
                    {
                        if (xlsModel.ColSpan > 1)
                        {
                            MergeRegion(ref sheet, cellXF, xlsModel.Title,xlsModel.RowIndex + titleRowIndex, currentRowCellIndex, xlsModel.RowIndex + titleRowIndex + xlsModel.RowSpan - 1, xlsModel.ColSpan + currentRowCellIndex - 1,xlsModel.TitleType);
                           
                            // Marks the rest of the span's first row. The loop starts at j = 1
                            // because the anchor slot is already marked.
                            for (int j = 1; j < xlsModel.ColSpan; j++)
                            {
                                dt.Rows[xlsModel.RowIndex - 1][currentRowCellIndex - 1 + j] = "1";
                            }
                        }
                        else
                        {
                            MergeRegion(ref sheet, cellXF,xlsModel.Title,xlsModel.RowIndex + titleRowIndex, currentRowCellIndex, xlsModel.RowIndex + titleRowIndex + xlsModel.RowSpan - 1,currentRowCellIndex, xlsModel.TitleType);
                        }
                        // Marks every column of the span in each lower row, so cells listed for
                        // those rows skip past it. rowCount must cover the span's last row, or the
                        // DataTable row lookup throws.
                        for (int j = 1; j < xlsModel.RowSpan; j++)
                        {
                            for (int k = 0; k < xlsModel.ColSpan; k++)
                            {
                                dt.Rows[xlsModel.RowIndex - 1 + j][currentRowCellIndex - 1 + k] = "1";
                            }
                        }
                    }
                    // A single-row cell with ColSpan 1 needs no merge, because its only slot was
                    // marked above.
                    if (xlsModel.RowSpan == 1)
                    {
                        if (xlsModel.ColSpan > 1)
                        {
                            MergeRegion(ref sheet, cellXF, xlsModel.Title,xlsModel.RowIndex + titleRowIndex, currentRowCellIndex, xlsModel.RowIndex + titleRowIndex, currentRowCellIndex+xlsModel.ColSpan-1, xlsModel.TitleType);
                            for (int j = 1; j < xlsModel.ColSpan; j++)
                            {
                                dt.Rows[xlsModel.RowIndex - 1][currentRowCellIndex - 1 + j] = "1";
                            }
                        }


                    }

                }

               
               
                // Saves with overwriting allowed, then builds the returned path from the directory
                // and the document's file name.
                doc.Save(_mappath,true);
                saveFileName = Path.Combine(_mappath, doc.FileName);


            }
            else
            {
                // An empty model list writes no file and reports an empty path.
                saveFileName = "";
            }

        }

        /// <summary>
        /// Uses the same layout as ExportToExcelReturnByte, with three differences. Every cell gets
        /// a border on all four sides and centred vertical alignment, whatever its model says. The
        /// title font keeps its default. The file goes into the site's ~/tempfile folder.
        /// saveFileName receives a site-relative URL. With an empty model list, nothing is written
        /// and saveFileName keeps the value passed in.
        /// </summary>
        public static void ExportToExcelReturnPath(string filename,string excelTitle,int rowCount, System.Collections.Generic.List<XlsModel> xlsModelList, System.Collections.Generic.List<XlsModel_Column> xlsColList, System.Collections.Generic.List<XlsModel_Row> xlsRowList, ref string saveFileName)
        {
            // Removes every ".xls" from the name and appends a new GUID, so each call gets a
            // distinct file name. Example: "report.xls" becomes "report" followed by a
            // 36-character GUID with hyphens.
            filename = filename.Replace(".xls", "");
            filename = filename + Guid.NewGuid();


            if (xlsModelList.Count > 0)
            {
                // The width rule is the same as before: the cells of the first listed row define
                // the number of grid columns.
                int rowIndex = xlsModelList[0].RowIndex;
                int rowTdColCount = 0;
                foreach (XlsModel xlsModel in xlsModelList)
                {
                    if (xlsModel.RowIndex == rowIndex)
                    {
                        rowTdColCount += xlsModel.ColSpan;
                    }
                }

                // The grid needs rowCount rows that reach the last row any span covers.
                DataTable dt = new DataTable();

                for (int i = 0; i < rowTdColCount; i++)
                {
                    dt.Columns.Add(i.ToString());
                }

                for (int i = 0; i < rowCount; i++)
                {
                    DataRow dr = dt.NewRow();
                    for (int j = 0; j < rowTdColCount; j++)
                    {
                        dr[j] = "0";
                    }
                    dt.Rows.Add(dr);
                }


                XlsDocument doc = new XlsDocument();
                doc.FileName = filename;

                Worksheet sheet = doc.Workbook.Worksheets.Add("sheet1");

                #region Column Row

                if (xlsColList != null)
                {
                    foreach (XlsModel_Column xlsColList_Item in xlsColList)
                    {
                        ColumnInfo rowcol = new ColumnInfo(doc, sheet);
                        rowcol.ColumnIndexStart = xlsColList_Item.ColumnIndexStart;
                        rowcol.ColumnIndexEnd = xlsColList_Item.ColumnIndexEnd;
                        rowcol.Width = xlsColList_Item.Width;
                        sheet.AddColumnInfo(rowcol);
                    }
                }

                if (xlsRowList != null)
                {
                    foreach (XlsModel_Row xlsRowList_Item in xlsRowList)
                    {
                        RowInfo rowrow = new RowInfo();
                        rowrow.RowIndexStart = xlsRowList_Item.RowIndexStart;
                        rowrow.RowIndexEnd = xlsRowList_Item.RowIndexEnd;
                        rowrow.RowHeight = xlsRowList_Item.RowHeight;
                        sheet.AddRowInfo(rowrow);
                    }
                }
                #endregion

                // The title keeps the library's default font here; only centring is applied.
                XF titleXF = doc.NewXF();
                titleXF.HorizontalAlignment = HorizontalAlignments.Centered;
                Cell titleCell = sheet.Cells.Add(1, 1, excelTitle, titleXF);
                MergeArea ma = new MergeArea(1, 1, 1, rowTdColCount);
                sheet.AddMergeArea(ma);

                int titleRowIndex = 1;



                // The same placement order rule holds: cells must be listed row by row, left to
                // right.
                foreach (XlsModel xlsModel in xlsModelList)
                {
                    int currentRowCellIndex = 1;
                    DataRow dr = dt.Rows[xlsModel.RowIndex - 1];
                    for (int j = 0; j < dr.ItemArray.Length; j++)
                    {
                        if (dr.ItemArray[j].ToString() == "0")
                        {
                            currentRowCellIndex = j + 1;
                            break;
                        }
                    }
                    // Border and vertical alignment are fixed for every cell, instead of being
                    // read from the model.
                    XF cellXF = doc.NewXF();
                    cellXF.TextWrapRight = true;
                    cellXF.VerticalAlignment = VerticalAlignments.Centered;
                    cellXF.UseBorder = true;
                    cellXF.TopLineStyle = 1;
                    cellXF.TopLineColor = Colors.Black;
                    cellXF.BottomLineStyle = 1;
                    cellXF.BottomLineColor = Colors.Black;
                    cellXF.LeftLineStyle = 1;
                    cellXF.LeftLineColor = Colors.Black;
                    cellXF.RightLineStyle = 1;
                    cellXF.RightLineColor = Colors.Black;


                    #region 设置对齐方式
                    switch (xlsModel.HAlign)
                    {
                        case XlsModel.HorizontalAlign.Left:
                            cellXF.HorizontalAlignment = HorizontalAlignments.Left;
                            break;
                        case XlsModel.HorizontalAlign.Center:
                            cellXF.HorizontalAlignment = HorizontalAlignments.Centered;
                            break;
                        case XlsModel.HorizontalAlign.Right:
                            cellXF.HorizontalAlignment = HorizontalAlignments.Right;
                            break;
                    }
                    #endregion


                    Cell cell;
                    switch (xlsModel.TitleType)
                    {
                        case XlsModel.ContentType.STR:
                            cell = sheet.Cells.Add(xlsModel.RowIndex + titleRowIndex, currentRowCellIndex, xlsModel.Title, cellXF);
                            break;
                        case XlsModel.ContentType.INT:
                            cell = sheet.Cells.Add(xlsModel.RowIndex + titleRowIndex, currentRowCellIndex, Convert.ToDouble(xlsModel.Title), cellXF);
                            break;
                        default:
                            cell = sheet.Cells.Add(xlsModel.RowIndex + titleRowIndex, currentRowCellIndex, xlsModel.Title, cellXF);
                            break;
                    }

                    // Occupancy marking matches ExportToExcelReturnByte, slot for slot.
                    dt.Rows[xlsModel.RowIndex - 1][currentRowCellIndex - 1] = "1";

                    if (xlsModel.RowSpan > 1)
                    {
                        if (xlsModel.ColSpan > 1)
                        {
                            MergeRegion(ref sheet, cellXF, xlsModel.Title, xlsModel.RowIndex + titleRowIndex, currentRowCellIndex, xlsModel.RowIndex + titleRowIndex + xlsModel.RowSpan - 1, xlsModel.ColSpan + currentRowCellIndex - 1, xlsModel.TitleType);

                            for (int j = 1; j < xlsModel.ColSpan; j++)
                            {
                                dt.Rows[xlsModel.RowIndex - 1][currentRowCellIndex - 1 + j] = "1";
                            }
                        }
                        else
                        {
                            MergeRegion(ref sheet, cellXF, xlsModel.Title, xlsModel.RowIndex + titleRowIndex, currentRowCellIndex, xlsModel.RowIndex + titleRowIndex + xlsModel.RowSpan - 1, currentRowCellIndex, xlsModel.TitleType);
                        }
                        for (int j = 1; j < xlsModel.RowSpan; j++)
                        {
                            for (int k = 0; k < xlsModel.ColSpan; k++)
                            {
                                dt.Rows[xlsModel.RowIndex - 1 + j][currentRowCellIndex - 1 + k] = "1";
                            }
                        }
                    }
                    if (xlsModel.RowSpan == 1)
                    {
                        if (xlsModel.ColSpan > 1)
                        {
                            MergeRegion(ref sheet, cellXF, xlsModel.Title, xlsModel.RowIndex + titleRowIndex, currentRowCellIndex, xlsModel.RowIndex + titleRowIndex, currentRowCellIndex + xlsModel.ColSpan - 1, xlsModel.TitleType);
                            for (int j = 1; j < xlsModel.ColSpan; j++)
                            {
                                dt.Rows[xlsModel.RowIndex - 1][currentRowCellIndex - 1 + j] = "1";
                            }
                        }


                    }

                }



                // AddFolder creates the folder when it is missing. The physical path from MapPath
                // is what Save writes to, while the caller gets the virtual path.
                AddFolder("~/tempfile");
                // MapPath goes through HttpContext.Current, so this export only works during a web
                // request.
                string realPath=HttpContext.Current.Server.MapPath(@"~/tempfile");
                doc.Save(realPath, true);
                // The returned value is a site-relative URL, not a disk path.
                saveFileName = "/tempfile/" + doc.FileName;
            }
        }



        /// <summary>
        /// Streams the workbook to the current HTTP response instead of saving it, then ends the
        /// response, so it has to run inside an ASP.NET request. Grid rows from 65000 on are spread
        /// over extra worksheets. Each new sheet repeats the title and the first row of cells,
        /// which keeps every sheet under the 65,536-row limit of the .xls format.
        /// </summary>
        public static void ExportToExcelReturnPathPage(string filename, string excelTitle, int rowCount, System.Collections.Generic.List<XlsModel> xlsModelList, System.Collections.Generic.List<XlsModel_Column> xlsColList, System.Collections.Generic.List<XlsModel_Row> xlsRowList)
        {
            filename = filename.Replace(".xls", "");
            filename = filename + Guid.NewGuid();


            // With an empty model list nothing is sent and the response is left alone.
            if (xlsModelList.Count > 0)
            {
                int rowIndex = xlsModelList[0].RowIndex;
                int rowTdColCount = 0;
                foreach (XlsModel xlsModel in xlsModelList)
                {
                    if (xlsModel.RowIndex == rowIndex)
                    {
                        rowTdColCount += xlsModel.ColSpan;
                    }
                }

                DataTable dt = new DataTable();

                for (int i = 0; i < rowTdColCount; i++)
                {
                    dt.Columns.Add(i.ToString());
                }

                for (int i = 0; i < rowCount; i++)
                {
                    DataRow dr = dt.NewRow();
                    for (int j = 0; j < rowTdColCount; j++)
                    {
                        dr[j] = "0";
                    }
                    dt.Rows.Add(dr);
                }

                
                XlsDocument doc = new XlsDocument();
                doc.FileName = filename;

                Worksheet sheet = doc.Workbook.Worksheets.Add("sheet1");

                #region Column Row

                if (xlsColList != null)
                {
                    foreach (XlsModel_Column xlsColList_Item in xlsColList)
                    {
                        ColumnInfo rowcol = new ColumnInfo(doc, sheet);
                        rowcol.ColumnIndexStart = xlsColList_Item.ColumnIndexStart;
                        rowcol.ColumnIndexEnd = xlsColList_Item.ColumnIndexEnd;
                        rowcol.Width = xlsColList_Item.Width;
                        sheet.AddColumnInfo(rowcol);
                    }
                }

                if (xlsRowList != null)
                {
                    foreach (XlsModel_Row xlsRowList_Item in xlsRowList)
                    {
                        RowInfo rowrow = new RowInfo();
                        rowrow.RowIndexStart = xlsRowList_Item.RowIndexStart;
                        rowrow.RowIndexEnd = xlsRowList_Item.RowIndexEnd;
                        rowrow.RowHeight = xlsRowList_Item.RowHeight;
                        sheet.AddRowInfo(rowrow);
                    }
                }
                #endregion

                // The title style and the merge area ma are reused on every later sheet.
                XF titleXF = doc.NewXF();
                titleXF.HorizontalAlignment = HorizontalAlignments.Centered;
                Cell titleCell = sheet.Cells.Add(1, 1, excelTitle, titleXF);
                MergeArea ma = new MergeArea(1, 1, 1, rowTdColCount);
                sheet.AddMergeArea(ma);

                // MaxCount is the grid row that triggers the next sheet. CopyCount and sheetCount
                // both count sheets so far. SpaceCount is subtracted from a grid row to get the
                // row on the current sheet.
                bool isNewSheet = false;
                int SpaceCount = 0;
                int MaxCount = 65000;
                int CopyCount = 1;
                int sheetCount = 1;
               
                foreach (XlsModel xlsModel in xlsModelList)
                {
                    // A new sheet starts only when a cell's RowIndex equals MaxCount exactly, and
                    // MaxCount then moves on, so the other cells of that row do not split again.
                    // Example: 65000 / 1 * 2 gives 130000 with CopyCount 2, then 130000 / 2 * 3
                    // gives 195000. The division uses CopyCount before the increment because C#
                    // evaluates operands left to right.
                    if (xlsModel.RowIndex == MaxCount)
                    {
                        MaxCount = MaxCount / CopyCount * (++CopyCount);
                        // New sheets are named sheet2, sheet3 and so on. Each gets the same column
                        // widths and row heights as the first.
                        sheet = doc.Workbook.Worksheets.Add("sheet" + (++sheetCount));
                        #region Column Row

                        if (xlsColList != null)
                        {
                            foreach (XlsModel_Column xlsColList_Item in xlsColList)
                            {
                                ColumnInfo rowcol = new ColumnInfo(doc, sheet);
                                rowcol.ColumnIndexStart = xlsColList_Item.ColumnIndexStart;
                                rowcol.ColumnIndexEnd = xlsColList_Item.ColumnIndexEnd;
                                rowcol.Width = xlsColList_Item.Width;
                                sheet.AddColumnInfo(rowcol);
                            }
                        }

                        if (xlsRowList != null)
                        {
                            foreach (XlsModel_Row xlsRowList_Item in xlsRowList)
                            {
                                RowInfo rowrow = new RowInfo();
                                rowrow.RowIndexStart = xlsRowList_Item.RowIndexStart;
                                rowrow.RowIndexEnd = xlsRowList_Item.RowIndexEnd;
                                rowrow.RowHeight = xlsRowList_Item.RowHeight;
                                sheet.AddRowInfo(rowrow);
                            }
                        }
                        #endregion
                        // Rewrites the title on the new sheet and merges it across the same
                        // columns through the shared MergeArea.
                        sheet.Cells.Add(1, 1, excelTitle, titleXF);
                        sheet.AddMergeArea(ma);
                       
                        // Clears grid row 0 so the header cells can be placed again from column 1
                        // on the new sheet.
                        for (int i = 0; i < rowTdColCount; i++)
                        {
                            dt.Rows[0][i] = "0";
                        }
                        // Rewrites the header. Of the first rowTdColCount list entries, those on
                        // the first row are placed on sheet row 2, with grid row 1 used for
                        // marking. The titleXF and titleCell passed here are reassigned inside
                        // SetRowCell, so they do not affect the result.
                        for (int i = 0; i < rowTdColCount; i++)
                        {
                            if (xlsModelList[i].RowIndex == rowIndex)
                            {
                                SetRowCell(dt, xlsModelList[i], 1, 1, sheet, titleXF, doc, titleCell);
                            }
                        }
                        isNewSheet = true;
                        // Sets the offset that puts the first row after a split on sheet row 3,
                        // below the title and header. Example: after the first split, 130000 / 2 *
                        // 1 - 2 = 64998, so grid row 65000 becomes 2, and SetRowCell adds the
                        // title row to write it on sheet row 3.
                        SpaceCount = MaxCount / CopyCount * (CopyCount - 1)  - 2;
                    }

                    // Only the sheet row is shifted after a split. The grid row passed as dtIndex
                    // stays the model's own RowIndex, so rowCount has to cover the whole table
                    // across all sheets.
                    int sheetRowIndex=xlsModel.RowIndex;

                    if (isNewSheet)
                    {
                        sheetRowIndex -= SpaceCount;
                    }
                    // Before the first split, sheet row and grid row are the same number.
                    SetRowCell(dt, xlsModel, sheetRowIndex, xlsModel.RowIndex, sheet, titleXF, doc, titleCell);
                }
                // Send writes the workbook into the HTTP response. Flush and End then push it out
                // and stop the request, so no further page output follows the file.
                doc.Send();


                HttpContext.Current.Response.Flush();
                HttpContext.Current.Response.End();

            }
        }


        /// <summary>
        /// Pages exactly like the streaming overload, but saves the workbook under the directory
        /// path. saveFileName receives only the generated file name, not the full path. With an
        /// empty model list nothing is saved and saveFileName keeps the value passed in.
        /// </summary>
        public static void ExportToExcelReturnPathPage(string filename, string excelTitle, int rowCount, System.Collections.Generic.List<XlsModel> xlsModelList, 
            List<NetDiskPRJ.Model.XlsModel_Column> xlsColList, List<NetDiskPRJ.Model.XlsModel_Row> xlsRowList,
            
            string path,ref string saveFileName)
        {
            filename = filename.Replace(".xls", "");
            // As above, a new GUID after the stripped name keeps each saved file distinct.
            filename = filename + Guid.NewGuid();


            if (xlsModelList.Count > 0)
            {
                // The first listed row sets the number of grid columns, as in the other exports.
                int rowIndex = xlsModelList[0].RowIndex;
                int rowTdColCount = 0;
                foreach (XlsModel xlsModel in xlsModelList)
                {
                    if (xlsModel.RowIndex == rowIndex)
                    {
                        rowTdColCount += xlsModel.ColSpan;
                    }
                }

                DataTable dt = new DataTable();

                for (int i = 0; i < rowTdColCount; i++)
                {
                    dt.Columns.Add(i.ToString());
                }

                for (int i = 0; i < rowCount; i++)
                {
                    DataRow dr = dt.NewRow();
                    for (int j = 0; j < rowTdColCount; j++)
                    {
                        dr[j] = "0";
                    }
                    dt.Rows.Add(dr);
                }

                
                XlsDocument doc = new XlsDocument();
                doc.FileName = filename;

                Worksheet sheet = doc.Workbook.Worksheets.Add("sheet1");

                #region Column Row

                if (xlsColList != null)
                {
                    foreach (XlsModel_Column xlsColList_Item in xlsColList)
                    {
                        ColumnInfo rowcol = new ColumnInfo(doc, sheet);
                        rowcol.ColumnIndexStart = xlsColList_Item.ColumnIndexStart;
                        rowcol.ColumnIndexEnd = xlsColList_Item.ColumnIndexEnd;
                        rowcol.Width = xlsColList_Item.Width;
                        sheet.AddColumnInfo(rowcol);
                    }
                }

                if (xlsRowList != null)
                {
                    foreach (XlsModel_Row xlsRowList_Item in xlsRowList)
                    {
                        RowInfo rowrow = new RowInfo();
                        rowrow.RowIndexStart = xlsRowList_Item.RowIndexStart;
                        rowrow.RowIndexEnd = xlsRowList_Item.RowIndexEnd;
                        rowrow.RowHeight = xlsRowList_Item.RowHeight;
                        sheet.AddRowInfo(rowrow);
                    }
                }
                #endregion

                XF titleXF = doc.NewXF();
                titleXF.HorizontalAlignment = HorizontalAlignments.Centered;
                Cell titleCell = sheet.Cells.Add(1, 1, excelTitle, titleXF);
                MergeArea ma = new MergeArea(1, 1, 1, rowTdColCount);
                sheet.AddMergeArea(ma);

                bool isNewSheet = false;
                int SpaceCount = 0;
                int MaxCount = 65000;
                int CopyCount = 1;
                int sheetCount = 1;
               
                foreach (XlsModel xlsModel in xlsModelList)
                {
                    // Same split rule as the streaming overload: it fires only on a RowIndex
                    // exactly equal to MaxCount.
                    if (xlsModel.RowIndex == MaxCount)
                    {
                        MaxCount = MaxCount / CopyCount * (++CopyCount);
                        sheet = doc.Workbook.Worksheets.Add("sheet" + (++sheetCount));
                        #region Column Row

                        if (xlsColList != null)
                        {
                            foreach (XlsModel_Column xlsColList_Item in xlsColList)
                            {
                                ColumnInfo rowcol = new ColumnInfo(doc, sheet);
                                rowcol.ColumnIndexStart = xlsColList_Item.ColumnIndexStart;
                                rowcol.ColumnIndexEnd = xlsColList_Item.ColumnIndexEnd;
                                rowcol.Width = xlsColList_Item.Width;
                                sheet.AddColumnInfo(rowcol);
                            }
                        }

                        if (xlsRowList != null)
                        {
                            foreach (XlsModel_Row xlsRowList_Item in xlsRowList)
                            {
                                RowInfo rowrow = new RowInfo();
                                rowrow.RowIndexStart = xlsRowList_Item.RowIndexStart;
                                rowrow.RowIndexEnd = xlsRowList_Item.RowIndexEnd;
                                rowrow.RowHeight = xlsRowList_Item.RowHeight;
                                sheet.AddRowInfo(rowrow);
                            }
                        }
                        #endregion
                        // Each new sheet gets the title and its merge across all grid columns
                        // again.
                        sheet.Cells.Add(1, 1, excelTitle, titleXF);
                        sheet.AddMergeArea(ma);
                       
                        // Frees grid row 0 before the header cells are placed again.
                        for (int i = 0; i < rowTdColCount; i++)
                        {
                            dt.Rows[0][i] = "0";
                        }
                        // Rewrites the header cells onto sheet row 2 of the new sheet. The XF and
                        // Cell arguments are reassigned inside SetRowCell and do not affect the
                        // result.
                        for (int i = 0; i < rowTdColCount; i++)
                        {
                            if (xlsModelList[i].RowIndex == rowIndex)
                            {
                                SetRowCell(dt, xlsModelList[i], 1, 1, sheet, titleXF, doc, titleCell);
                            }
                        }
                        isNewSheet = true;
                        // Gives the same offsets as the streaming overload: 64998 after the first
                        // split, 129998 after the second.
                        SpaceCount = MaxCount / CopyCount * (CopyCount - 1) -2;
                    }

                    int sheetRowIndex=xlsModel.RowIndex;

                    if (isNewSheet)
                    {
                        sheetRowIndex -= SpaceCount;
                    }
                    SetRowCell(dt, xlsModel, sheetRowIndex, xlsModel.RowIndex, sheet, titleXF, doc, titleCell);
                }
                // The name is read after the GUID was appended, so it matches the file Save
                // writes.
                saveFileName = doc.FileName;
                doc.Save(path);
            }
        } 

        /// <summary>
        /// Places one cell with the fixed border style. It searches grid row _xlsModel.RowIndex for
        /// the first free column and writes the value at sheet row _rowindex + 1. It marks covered
        /// slots starting at grid row dtIndex. The searched row and the marked row coincide only
        /// when dtIndex equals the model's RowIndex. The cellXF and cell arguments are reassigned
        /// before use, so the values passed in are not read.
        /// </summary>
        public static void SetRowCell(DataTable dt,XlsModel _xlsModel,int _rowindex,int dtIndex,Worksheet sheet,XF cellXF,XlsDocument doc,Cell cell)
        {
            int titleRowIndex=1;
            int currentRowCellIndex = 1;
            // The free-column search falls back to column 1 when the row has no "0" left.
            DataRow dr = dt.Rows[_xlsModel.RowIndex - 1];
            for (int j = 0; j < dr.ItemArray.Length; j++)
            {
                if (dr.ItemArray[j].ToString() == "0")
                {
                    currentRowCellIndex = j + 1;
                    break;
                }
            }
            // A fresh XF for each cell keeps the cells' styles independent.
            cellXF = doc.NewXF();
            cellXF.TextWrapRight = true;
            cellXF.VerticalAlignment = VerticalAlignments.Centered;
            cellXF.UseBorder = true;
            cellXF.TopLineStyle = 1;
            cellXF.TopLineColor = Colors.Black;
            cellXF.BottomLineStyle = 1;
            cellXF.BottomLineColor = Colors.Black;
            cellXF.LeftLineStyle = 1;
            cellXF.LeftLineColor = Colors.Black;
            cellXF.RightLineStyle = 1;
            cellXF.RightLineColor = Colors.Black;

            #region 设置对齐方式
            switch (_xlsModel.HAlign)
            {
                case XlsModel.HorizontalAlign.Left:
                    cellXF.HorizontalAlignment = HorizontalAlignments.Left;
                    break;
                case XlsModel.HorizontalAlign.Center:
                    cellXF.HorizontalAlignment = HorizontalAlignments.Centered;
                    break;
                case XlsModel.HorizontalAlign.Right:
                    cellXF.HorizontalAlignment = HorizontalAlignments.Right;
                    break;
            }
            #endregion


            switch (_xlsModel.TitleType)
            {
                case XlsModel.ContentType.STR:
                    cell = sheet.Cells.Add(_rowindex + titleRowIndex, currentRowCellIndex, _xlsModel.Title, cellXF);
                    break;
                case XlsModel.ContentType.INT:
                    cell = sheet.Cells.Add(_rowindex + titleRowIndex, currentRowCellIndex, Convert.ToDouble(_xlsModel.Title), cellXF);
                    break;
                default:
                    cell = sheet.Cells.Add(_rowindex + titleRowIndex, currentRowCellIndex, _xlsModel.Title, cellXF);
                    break;
            }

            // Marks by dtIndex, so occupancy follows table rows rather than rows on the current
            // sheet.
            dt.Rows[dtIndex - 1][currentRowCellIndex - 1] = "1";

            if (_xlsModel.RowSpan > 1)
            {
                if (_xlsModel.ColSpan > 1)
                {
                    // Example: with _rowindex 2, a found column of 1, RowSpan 2 and ColSpan 3, the
                    // merge covers sheet rows 3 to 4 and columns 1 to 3.
                    MergeRegion(ref sheet, cellXF, _xlsModel.Title, _rowindex + titleRowIndex, currentRowCellIndex, _rowindex + titleRowIndex + _xlsModel.RowSpan - 1, _xlsModel.ColSpan + currentRowCellIndex - 1, _xlsModel.TitleType);

                    for (int j = 1; j < _xlsModel.ColSpan; j++)
                    {
                        dt.Rows[dtIndex - 1][currentRowCellIndex - 1 + j] = "1";
                    }
                }
                else
                {
                    MergeRegion(ref sheet, cellXF, _xlsModel.Title, _rowindex + titleRowIndex, currentRowCellIndex, _rowindex + titleRowIndex + _xlsModel.RowSpan - 1, currentRowCellIndex, _xlsModel.TitleType);
                }
                // Lower rows of a span are marked relative to dtIndex, so the grid must have rows
                // up to dtIndex + RowSpan - 1.
                for (int j = 1; j < _xlsModel.RowSpan; j++)
                {
                    for (int k = 0; k < _xlsModel.ColSpan; k++)
                    {
                        dt.Rows[dtIndex - 1 + j][currentRowCellIndex - 1 + k] = "1";
                    }
                }
            }
            if (_xlsModel.RowSpan == 1)
            {
                if (_xlsModel.ColSpan > 1)
                {
                    MergeRegion(ref sheet, cellXF, _xlsModel.Title, _rowindex + titleRowIndex, currentRowCellIndex, _rowindex + titleRowIndex, currentRowCellIndex + _xlsModel.ColSpan - 1, _xlsModel.TitleType);
                    for (int j = 1; j < _xlsModel.ColSpan; j++)
                    {
                        dt.Rows[dtIndex - 1][currentRowCellIndex - 1 + j] = "1";
                    }
                }


            }
        }

        private static void MergeRegion(ref Worksheet ws, XF xf,string title, int startRow, int startCol, int endRow, int endCol,XlsModel.ContentType ModelType)
        { 

          // Walks the rectangle column by column, filling every row of each column.
          for(int col=startCol; col<=endCol; col++)
          {  
            for(int row=startRow; row<=endRow; row++)
            {
                if(ModelType==XlsModel.ContentType.INT)
                {
                    ws.Cells.Add(row,col,Convert.ToDouble(title), xf);
                }
                else
                {
                    ws.Cells.Add(row,col,title, xf);
                }
            }
          }

          // Merge takes the row range first and then the column range, unlike the row-then-column
          // order used by Cells.Add.
          ws.Cells.Merge(startRow,endRow,startCol,endCol);
 
        }

       

        /// <summary>
        /// Maps a virtual folder to a disk path and creates it when missing. Any exception,
        /// including one from a missing HttpContext, is discarded. A problem here therefore shows
        /// up only later, when something tries to write into the folder.
        /// </summary>
        private static void AddFolder(string foldername)
        {
            try
            {
                string realPath = HttpContext.Current.Server.MapPath(foldername);

                if (!Directory.Exists(realPath))
                {
                    System.IO.Directory.CreateDirectory(realPath);
                }
            }
            catch (Exception)
            {
            }

        }

    }
}
