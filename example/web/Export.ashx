<%@ WebHandler Language="C#" Class="Export" %>
<%@ Assembly Name="Example" %>
using System.Web;
using NetDiskPRJ.Common;

// The site's export: ?job=path saves into ~/tempfile and answers the file's URL path, ?job=page
// answers with the workbook itself.
public class Export : IHttpHandler
{
    public bool IsReusable
    {
        get { return false; }
    }

    public void ProcessRequest(HttpContext context)
    {
        if (context.Request.QueryString["job"] == "page")
        {
            ExcelClass.ExportToExcelReturnPathPage("page.xls", "Stock", 3, Example.Program.Layout(), null, null);
            return;
        }
        string saveFileName = "";
        ExcelClass.ExportToExcelReturnPath("path.xls", "Stock", 3, Example.Program.Layout(), null, null, ref saveFileName);
        context.Response.Write(saveFileName);
    }
}
