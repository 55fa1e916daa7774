/*
 * Stand-in for org.in2bits.MyXls, which no registry serves: only the members that ExcelClass calls,
 * written from those calls. NPOI's HSSF does the real work, so the files are real .xls workbooks.
 * Rows and columns are counted from 1, as in Cells.Add.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace org.in2bits.MyXls
{
    public class XlsDocument
    {
        internal readonly HSSFWorkbook Book = new HSSFWorkbook();
        // One cell style per distinct set of XF settings, as .xls files hold at most 4000 of them.
        internal readonly Dictionary<string, ICellStyle> Styles = new Dictionary<string, ICellStyle>();
        private string fileName;

        public XlsDocument()
        {
            Workbook = new Workbook(this);
        }

        public Workbook Workbook { get; private set; }

        /// <summary>
        /// A name set without ".xls" gets it added.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value.EndsWith(".xls", StringComparison.OrdinalIgnoreCase) ? value : value + ".xls"; }
        }

        public XF NewXF()
        {
            return new XF();
        }

        public void Save(string folder)
        {
            Save(folder, false);
        }

        public void Save(string folder, bool overwrite)
        {
            using (FileStream fs = new FileStream(Path.Combine(folder, FileName), overwrite ? FileMode.Create : FileMode.CreateNew))
                Book.Write(fs);
        }

        /// <summary>
        /// Writes the workbook into the current ASP.NET response as an attachment named FileName.
        /// </summary>
        public void Send()
        {
            MemoryStream ms = new MemoryStream();
            Book.Write(ms);
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "application/vnd.ms-excel";
            response.AddHeader("Content-Disposition", "attachment; filename=" + FileName);
            response.BinaryWrite(ms.ToArray());
        }
    }

    public class Workbook
    {
        internal Workbook(XlsDocument doc)
        {
            Worksheets = new Worksheets(doc);
        }

        public Worksheets Worksheets { get; private set; }
    }

    public class Worksheets
    {
        private readonly XlsDocument doc;

        internal Worksheets(XlsDocument doc)
        {
            this.doc = doc;
        }

        public Worksheet Add(string name)
        {
            return new Worksheet(doc, doc.Book.CreateSheet(name));
        }
    }
}
