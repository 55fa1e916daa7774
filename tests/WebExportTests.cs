/*
 * Runs the example site's two export jobs through a web host started once and shared by both
 * tests. Each result is opened as a workbook to check particular cells.
 */
using System;
using System.IO;
using System.Text;
using Example;
using NPOI.SS.UserModel;
using Xunit;

namespace NetDiskPRJ.Common.Tests
{
    /// <summary>
    /// Runs the two exports inside ASP.NET, hosted on the example's web folder, through its Export.ashx.
    /// </summary>
    public class WebExportTests
    {
        /// <summary>
        /// Climbs four directories from the test output folder, so it depends on that build layout.
        /// </summary>
        private static readonly string WebFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../example/web"));
        /// <summary>
        /// Lazy starts the host on first use and reuses it for both tests.
        /// </summary>
        private static readonly Lazy<WebHost> Host = new Lazy<WebHost>(() => WebHost.Start(WebFolder));

        [Fact]
        public void ExportToExcelReturnPath_SavesIntoTheSitesTempfile()
        {
            string contentDisposition;
            // For job=path the body is the saved file's site-relative URL, decoded as UTF-8.
            string url = Encoding.UTF8.GetString(Host.Value.Get("Export.ashx", "job=path", out contentDisposition));

            Assert.Matches("^/tempfile/path.+\\.xls$", url);
            // Appending the rooted URL to WebFolder gives the file's location on disk.
            ISheet sheet = ExcelClassTests.Open(File.OpenRead(WebFolder + url)).GetSheet("sheet1");
            Assert.Equal(new[] { "apple", "5", "12" }, new[] { sheet.GetRow(2).GetCell(0).ToString(), sheet.GetRow(2).GetCell(3).ToString(), sheet.GetRow(3).GetCell(3).ToString() });
        }

        [Fact]
        public void ExportToExcelReturnPathPage_SendsTheWorkbookAsTheResponse()
        {
            string contentDisposition;
            byte[] body = Host.Value.Get("Export.ashx", "job=page", out contentDisposition);

            // The attachment file name must begin with "page" and end in .xls.
            Assert.Matches("^attachment; filename=page.+\\.xls$", contentDisposition);
            ISheet sheet = ExcelClassTests.Open(new MemoryStream(body)).GetSheet("sheet1");
            Assert.Equal(12, sheet.GetRow(3).GetCell(3).NumericCellValue);
        }
    }
}
