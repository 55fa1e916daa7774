/*
 * The library's example: exports a small layout to the folder named on the command line, then
 * hosts ASP.NET on web/ and asks web/Export.ashx for the two exports that run inside a web site.
 * Run it with mono from web/bin.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using NetDiskPRJ.Common;
using NetDiskPRJ.Model;

namespace Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string saveFileName = "";
            ExcelClass.ExportToExcelReturnByte(args[0], "example", "Stock", new ExcelTitleFont { FontName = "Arial", FontSize = 280, Bold = true }, 3, Layout(), null, null, ref saveFileName);
            Console.WriteLine("ExportToExcelReturnByte: " + saveFileName);

            WebHost host = WebHost.Start(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')));
            string contentDisposition;
            byte[] body = host.Get("Export.ashx", "job=path", out contentDisposition);
            Console.WriteLine("ExportToExcelReturnPath: " + Encoding.UTF8.GetString(body));

            string file = Path.Combine(args[0], "response.xls");
            File.WriteAllBytes(file, host.Get("Export.ashx", "job=page", out contentDisposition));
            Console.WriteLine("ExportToExcelReturnPathPage: " + file + " (Content-Disposition: " + contentDisposition + ")");
        }

        /// <summary>
        /// A header row of Fruit over three columns and Count, then apple over two rows and three
        /// columns beside its two counts.
        /// </summary>
        public static List<XlsModel> Layout()
        {
            List<XlsModel> layout = new List<XlsModel>();
            string[] titles = { "Fruit", "Count", "apple", "5", "12" };
            int[] rows = { 1, 1, 2, 2, 3 }, rowSpans = { 1, 1, 2, 1, 1 }, colSpans = { 3, 1, 3, 1, 1 };
            for (int i = 0; i < titles.Length; i++)
            {
                layout.Add(new XlsModel { RowIndex = rows[i], RowSpan = rowSpans[i], ColSpan = colSpans[i], Title = titles[i], UseBorder = true, TopLineStyle = 1, BottomLineStyle = 1, LeftLineStyle = 1, RightLineStyle = 1 });
            }
            layout[4].TitleType = XlsModel.ContentType.INT;
            return layout;
        }
    }

    /// <summary>
    /// Runs inside the ASP.NET application domain that Start makes on a web folder, and answers
    /// requests there with the response's body kept whole.
    /// </summary>
    public class WebHost : MarshalByRefObject
    {
        public static WebHost Start(string webFolder)
        {
            return (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/", webFolder);
        }

        public byte[] Get(string page, string query, out string contentDisposition)
        {
            Request request = new Request(page, query);
            HttpRuntime.ProcessRequest(request);
            request.Ended.WaitOne();
            contentDisposition = request.ContentDisposition;
            return request.Body.ToArray();
        }

        private class Request : SimpleWorkerRequest
        {
            internal readonly MemoryStream Body = new MemoryStream();
            internal readonly ManualResetEvent Ended = new ManualResetEvent(false);
            internal string ContentDisposition;

            public Request(string page, string query) : base(page, query, TextWriter.Null)
            {
            }

            public override void SendResponseFromMemory(byte[] data, int length)
            {
                Body.Write(data, 0, length);
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (name == "Content-Disposition")
                    ContentDisposition = value;
            }

            public override void EndOfRequest()
            {
                Ended.Set();
            }
        }
    }
}
