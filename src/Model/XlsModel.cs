/*
 * One cell of an Excel layout: its row, spans, text and type, alignment, borders and fill colour,
 * as ExcelClass reads them.
 */
namespace NetDiskPRJ.Model
{
    public class XlsModel
    {
        public enum ContentType { STR, INT }

        public enum VerticalAlign { VerticalCenter, VerticalBottom, VerticalTop, VerticalNull }

        public enum HorizontalAlign { Left, Center, Right }

        public enum PatternColor { Gray25, Yellow, Red, Blue, Purple, Gray }

        public int RowIndex { get; set; }
        public int RowSpan { get; set; }
        public int ColSpan { get; set; }
        public string Title { get; set; }
        public ContentType TitleType { get; set; }
        public VerticalAlign VAlign { get; set; }
        public HorizontalAlign HAlign { get; set; }
        public bool UseBorder { get; set; }
        public ushort TopLineStyle { get; set; }
        public ushort BottomLineStyle { get; set; }
        public ushort LeftLineStyle { get; set; }
        public ushort RightLineStyle { get; set; }
        public bool UserPatternColor { get; set; }
        public PatternColor PColor { get; set; }
    }
}
