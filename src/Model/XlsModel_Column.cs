/*
 * A width for a range of columns of an Excel layout.
 */
namespace NetDiskPRJ.Model
{
    public class XlsModel_Column
    {
        public ushort ColumnIndexStart { get; set; }
        public ushort ColumnIndexEnd { get; set; }
        public ushort Width { get; set; }
    }
}
