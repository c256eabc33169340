/*
 * A piece of text together with its font name, size, style and font embedding flag.
 */
namespace POSApp.ViewModels.Settings.SharpPDFLabel
{
    class TextChunk
    {
        public string Text { get; set; }
        public string FontName { get; set; }
        public int FontSize { get; set; }
        public int FontStyle { get; set; }
        public bool EmbedFont { get; set; }
    }
}
