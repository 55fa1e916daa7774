/*
 * The font of an exported sheet's title; FontSize is in twips (1/20 point).
 */
namespace NetDiskPRJ.Model
{
    public class ExcelTitleFont
    {
        public string FontName { get; set; }
        public int FontSize { get; set; }
        public bool Bold { get; set; }
    }
}
