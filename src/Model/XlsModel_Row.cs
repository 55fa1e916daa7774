/*
 * A height for a range of rows of an Excel layout.
 */
namespace NetDiskPRJ.Model
{
    public class XlsModel_Row
    {
        public ushort RowIndexStart { get; set; }
        public ushort RowIndexEnd { get; set; }
        public ushort RowHeight { get; set; }
    }
}
