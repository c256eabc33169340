/*
 * Parses a XAML string into an XmlDocument and walks it recursively, appending HTML to one
 * StringBuilder that is wrapped in html and body tags. WriteChildren copies text and whitespace
 * nodes HTML-encoded and passes elements to WriteElement. WriteElement maps known FlowDocument
 * elements to HTML tags and recurses back into WriteChildren. Run elements go to WriteRun, which
 * turns their FontWeight and FontStyle attributes into b and i tags.
 */
using System.Net;
using System.Text;
using System.Xml;

namespace RichTextEditor.Converters
{
    /// <summary>
    /// Turns the FlowDocument XAML of the rich text editor into HTML for an e-mail: blocks become
    /// p, div and list tags, and bold, italic, underline, links and line breaks keep their form.
    /// </summary>
    public static class HtmlFromXamlConverter
    {
        public static string ConvertXamlToHtml(string xamlString)
        {
            var document = new XmlDocument();
            // LoadXml throws an XmlException on malformed XAML, and nothing here catches it, so
            // the caller receives the exception.
            document.LoadXml(xamlString);
            var html = new StringBuilder();
            html.Append("<html><body>");
            // The root element itself emits no tag; only its children are written.
            WriteChildren(document.DocumentElement, html);
            html.Append("</body></html>");
            return html.ToString();
        }

        private static void WriteChildren(XmlNode node, StringBuilder html)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                // Comments and processing instructions match neither branch and are dropped from
                // the output.
                if (child.NodeType == XmlNodeType.Text || child.NodeType == XmlNodeType.SignificantWhitespace || child.NodeType == XmlNodeType.Whitespace)
                    html.Append(WebUtility.HtmlEncode(child.Value));
                else if (child.NodeType == XmlNodeType.Element)
                    WriteElement((XmlElement)child, html);
            }
        }

        private static void WriteElement(XmlElement element, StringBuilder html)
        {
            string tag;
            switch (element.LocalName)
            {
                case "Paragraph": tag = "p"; break;
                case "Section": tag = "div"; break;
                case "List": tag = "ul"; break;
                case "ListItem": tag = "li"; break;
                case "Bold": tag = "b"; break;
                case "Italic": tag = "i"; break;
                case "Underline": tag = "u"; break;
                case "Hyperlink": tag = "a"; break;
                case "Span": tag = "span"; break;
                case "LineBreak":
                    html.Append("<br />");
                    return;
                case "Run":
                    WriteRun(element, html);
                    return;
                // Any element not listed adds no tag of its own, but its text and children are
                // still written.
                default:
                    WriteChildren(element, html);
                    return;
            }
            html.Append('<').Append(tag);
            // Only a Hyperlink's NavigateUri becomes an href, and it is HTML-encoded, so a quote
            // in it is written as &quot;.
            if (tag == "a" && element.HasAttribute("NavigateUri"))
                html.Append(" href=\"").Append(WebUtility.HtmlEncode(element.GetAttribute("NavigateUri"))).Append('"');
            html.Append('>');
            // A Text attribute is written before the children, so an element that has both shows
            // both.
            if (element.HasAttribute("Text"))
                html.Append(WebUtility.HtmlEncode(element.GetAttribute("Text")));
            WriteChildren(element, html);
            html.Append("</").Append(tag).Append('>');
        }

        private static void WriteRun(XmlElement run, StringBuilder html)
        {
            bool bold = run.GetAttribute("FontWeight") == "Bold";
            bool italic = run.GetAttribute("FontStyle") == "Italic";
            if (bold) html.Append("<b>");
            if (italic) html.Append("<i>");
            // A Text attribute wins over the inner text, and bold wraps italic: a bold italic Run
            // "x" gives <b><i>x</i></b>.
            html.Append(WebUtility.HtmlEncode(run.HasAttribute("Text") ? run.GetAttribute("Text") : run.InnerText));
            if (italic) html.Append("</i>");
            if (bold) html.Append("</b>");
        }
    }
}
