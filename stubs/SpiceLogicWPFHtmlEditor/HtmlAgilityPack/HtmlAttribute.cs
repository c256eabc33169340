// Stand-in for the HtmlAgilityPack copy bundled with SpiceLogic's editor (HtmlAttribute): one attribute, its value as written in the HTML.
namespace SpiceLogic.HtmlEditorControl.FrameworkExtensions.HtmlAgilityPack
{
    public class HtmlAttribute
    {
        internal HtmlAttribute(string name, string value)
        {
            Name = name;
            Value = value;
        }

        internal string Name { get; }

        /// <summary>The value as it stands in the HTML; entities are not decoded.</summary>
        public string Value { get; }
    }
}
