/*
 * Part of the org.in2bits.MyXls stand-in (see XlsDocument.cs): a cell format and its font, with
 * the alignment, line style (1 = thin) and pattern (1 = solid) codes of the .xls format.
 */
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;

namespace org.in2bits.MyXls
{
    public enum HorizontalAlignments { Left = 1, Centered = 2, Right = 3 }

    public enum VerticalAlignments { Top = 0, Centered = 1, Bottom = 2 }

    public class Color
    {
        internal readonly short Index;

        internal Color(short index)
        {
            Index = index;
        }
    }

    public static class Colors
    {
        public static readonly Color Black = new Color(HSSFColor.Black.Index);
        public static readonly Color Silver = new Color(HSSFColor.Grey25Percent.Index);
        public static readonly Color Yellow = new Color(HSSFColor.Yellow.Index);
        public static readonly Color Red = new Color(HSSFColor.Red.Index);
        public static readonly Color Blue = new Color(HSSFColor.Blue.Index);
        public static readonly Color Purple = new Color(HSSFColor.Violet.Index);
        public static readonly Color Grey = new Color(HSSFColor.Grey50Percent.Index);
        internal static readonly Color Automatic = new Color(HSSFColor.Automatic.Index);
    }

    public class Font
    {
        public string FontName { get; set; } = "Arial";
        /// <summary>
        /// In twips (1/20 point).
        /// </summary>
        public ushort Height { get; set; } = 200;
        public bool Bold { get; set; }
    }

    public class XF
    {
        public HorizontalAlignments HorizontalAlignment { get; set; }
        public VerticalAlignments VerticalAlignment { get; set; } = VerticalAlignments.Bottom;
        public Font Font { get; } = new Font();
        public bool TextWrapRight { get; set; }
        public bool UseBorder { get; set; }
        public ushort TopLineStyle { get; set; }
        public ushort BottomLineStyle { get; set; }
        public ushort LeftLineStyle { get; set; }
        public ushort RightLineStyle { get; set; }
        public Color TopLineColor { get; set; } = Colors.Automatic;
        public Color BottomLineColor { get; set; } = Colors.Automatic;
        public Color LeftLineColor { get; set; } = Colors.Automatic;
        public Color RightLineColor { get; set; } = Colors.Automatic;
        public ushort Pattern { get; set; }
        public Color PatternColor { get; set; } = Colors.Automatic;

        internal ICellStyle Style(XlsDocument doc)
        {
            string key = string.Join("|", HorizontalAlignment, VerticalAlignment, Font.FontName, Font.Height, Font.Bold,
                TextWrapRight, UseBorder, TopLineStyle, BottomLineStyle, LeftLineStyle, RightLineStyle, TopLineColor.Index,
                BottomLineColor.Index, LeftLineColor.Index, RightLineColor.Index, Pattern, PatternColor.Index);
            ICellStyle style;
            if (doc.Styles.TryGetValue(key, out style))
                return style;
            style = doc.Book.CreateCellStyle();
            style.Alignment = (HorizontalAlignment)HorizontalAlignment;
            style.VerticalAlignment = (VerticalAlignment)VerticalAlignment;
            style.WrapText = TextWrapRight;
            IFont font = doc.Book.CreateFont();
            font.FontName = Font.FontName;
            font.FontHeight = Font.Height;
            font.IsBold = Font.Bold;
            style.SetFont(font);
            if (UseBorder)
            {
                style.BorderTop = (BorderStyle)TopLineStyle;
                style.BorderBottom = (BorderStyle)BottomLineStyle;
                style.BorderLeft = (BorderStyle)LeftLineStyle;
                style.BorderRight = (BorderStyle)RightLineStyle;
                style.TopBorderColor = TopLineColor.Index;
                style.BottomBorderColor = BottomLineColor.Index;
                style.LeftBorderColor = LeftLineColor.Index;
                style.RightBorderColor = RightLineColor.Index;
            }
            style.FillPattern = (FillPattern)Pattern;
            style.FillForegroundColor = PatternColor.Index;
            doc.Styles[key] = style;
            return style;
        }
    }
}
