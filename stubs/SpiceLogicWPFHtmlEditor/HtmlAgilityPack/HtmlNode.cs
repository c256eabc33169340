// Stand-in for the HtmlAgilityPack copy bundled with SpiceLogic's editor (HtmlNode): one element of a loaded document.
namespace SpiceLogic.HtmlEditorControl.FrameworkExtensions.HtmlAgilityPack
{
    public class HtmlNode
    {
        internal HtmlNode(HtmlAttributeCollection attributes)
        {
            Attributes = attributes;
        }

        public HtmlAttributeCollection Attributes { get; }
    }
}
