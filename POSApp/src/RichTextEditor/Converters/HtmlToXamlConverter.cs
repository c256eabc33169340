/*
 * Splits the HTML with one regular expression into comments, tags and text runs, then streams XAML
 * through an XmlWriter in a single pass. A flag records whether a Paragraph is open, and a stack
 * records the open inline tags. EnsureParagraph opens a Paragraph lazily before any text, break or
 * inline tag. CloseParagraph pops every open inline and ends the Paragraph at each block tag and
 * at the end of input. A depth counter drops everything inside head, style, script and title.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

namespace RichTextEditor.Converters
{
    /// <summary>
    /// Turns the HTML of an e-mail into FlowDocument XAML for the rich text editor. Paragraphs,
    /// line breaks, bold, italic, underline and links keep their form; other tags keep only their
    /// text.
    /// </summary>
    public static class HtmlToXamlConverter
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        /// <summary>
        /// Group 1 is a closing slash, 2 the tag name, 3 the attributes, 4 a self-closing slash and
        /// 5 a text run. For "&lt;a href='x'&gt;", group 2 is "a" and group 3 is " href='x'". For
        /// "&lt;br /&gt;", group 4 is "/".
        /// </summary>
        private static readonly Regex Token = new Regex(@"<!--.*?-->|<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*?)(/?)>|([^<]+)", RegexOptions.Singleline);

        /// <summary>
        /// Takes the href value in single or double quotes, ignoring case, as group 1.
        /// </summary>
        private static readonly Regex Href = new Regex("href\\s*=\\s*[\"']([^\"']*)[\"']", RegexOptions.IgnoreCase);

        private static readonly Dictionary<string, string> InlineTags = new Dictionary<string, string>
        {
            { "b", "Bold" }, { "strong", "Bold" }, { "i", "Italic" }, { "em", "Italic" }, { "u", "Underline" }, { "a", "Hyperlink" }
        };

        /// <summary>
        /// Opening and closing forms of these tags both end the open paragraph, so text on either
        /// side of one lands in separate paragraphs.
        /// </summary>
        private static readonly HashSet<string> BlockTags = new HashSet<string> { "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "tr", "body" };

        /// <summary>
        /// Content between an opening and a closing tag of these names is dropped, nested ones
        /// included.
        /// </summary>
        private static readonly HashSet<string> SkippedTags = new HashSet<string> { "head", "style", "script", "title" };

        public static string ConvertHtmlToXaml(string htmlString, bool asFlowDocument)
        {
            var output = new StringWriter();
            using (var writer = XmlWriter.Create(output, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                // asFlowDocument picks a FlowDocument root; otherwise the root is a Section.
                writer.WriteStartElement(asFlowDocument ? "FlowDocument" : "Section", XamlNamespace);
                // xml:space preserve keeps the leading and trailing spaces of each Run when the
                // XAML is loaded.
                writer.WriteAttributeString("xml", "space", null, "preserve");
                var openInlines = new Stack<string>();
                bool inParagraph = false;
                int skipDepth = 0;
                // A null input is treated as empty and yields only the root element.
                foreach (Match match in Token.Matches(htmlString ?? string.Empty))
                {
                    // A comment matches the first alternative and contributes nothing.
                    if (match.Value.StartsWith("<!--"))
                        continue;
                    string text = match.Groups[5].Value;
                    string tag = match.Groups[2].Value.ToLowerInvariant();
                    bool closing = match.Groups[1].Value == "/";
                    bool selfClosing = match.Groups[4].Value == "/";

                    if (SkippedTags.Contains(tag))
                    {
                        // An opening skipped tag raises the depth and a closing one lowers it. For
                        // <head><title>x</title></head> the depth goes 1, 2, 1, 0, and the text x
                        // is dropped.
                        skipDepth += closing ? -1 : (selfClosing ? 0 : 1);
                        continue;
                    }
                    if (skipDepth > 0)
                        continue;

                    if (text.Length > 0)
                    {
                        var decoded = WebUtility.HtmlDecode(text);
                        // Whitespace-only text outside a paragraph, such as newlines between block
                        // tags, is skipped so that it does not open an empty Paragraph.
                        if (!inParagraph && string.IsNullOrWhiteSpace(decoded))
                            continue;
                        EnsureParagraph(writer, ref inParagraph, openInlines);
                        writer.WriteStartElement("Run", XamlNamespace);
                        writer.WriteString(decoded);
                        writer.WriteEndElement();
                    }
                    else if (tag == "br")
                    {
                        // A br opens a paragraph if needed, so a lone <br> still produces a
                        // Paragraph that holds one LineBreak.
                        EnsureParagraph(writer, ref inParagraph, openInlines);
                        writer.WriteStartElement("LineBreak", XamlNamespace);
                        writer.WriteEndElement();
                    }
                    else if (BlockTags.Contains(tag))
                    {
                        // Tags found in none of the lists, and self-closing inline tags, reach no
                        // branch and write nothing; only their text survives.
                        CloseParagraph(writer, ref inParagraph, openInlines);
                    }
                    else if (InlineTags.ContainsKey(tag) && !selfClosing)
                    {
                        // Inline elements are written unclosed and stay on the stack until their
                        // matching closing tag or the end of the paragraph.
                        if (closing)
                        {
                            // A closing tag pops only when it matches the innermost open inline.
                            // For <b><i>x</b></i>, the </b> is ignored, the </i> closes Italic,
                            // and Bold stays open until the paragraph closes.
                            if (openInlines.Count > 0 && openInlines.Peek() == tag)
                            {
                                openInlines.Pop();
                                writer.WriteEndElement();
                            }
                        }
                        else
                        {
                            EnsureParagraph(writer, ref inParagraph, openInlines);
                            writer.WriteStartElement(InlineTags[tag], XamlNamespace);
                            // Only a tags have their href read. Entities in it are decoded, so
                            // &amp; becomes &.
                            var href = tag == "a" ? Href.Match(match.Groups[3].Value) : Match.Empty;
                            if (href.Success)
                                writer.WriteAttributeString("NavigateUri", WebUtility.HtmlDecode(href.Groups[1].Value));
                            openInlines.Push(tag);
                        }
                    }
                }
                // Closes any paragraph still open so that every element is balanced before the
                // root ends.
                CloseParagraph(writer, ref inParagraph, openInlines);
                writer.WriteEndElement();
            }
            // Disposing the XmlWriter at the end of the using block flushes it, so the
            // StringWriter is read only after that point.
            return output.ToString();
        }

        /// <summary>
        /// Opens a Paragraph only if none is open. Inlines closed by an earlier block tag are not
        /// reopened, so &lt;b&gt;a&lt;p&gt;b&lt;/b&gt; gives a bold a and a plain b.
        /// </summary>
        private static void EnsureParagraph(XmlWriter writer, ref bool inParagraph, Stack<string> openInlines)
        {
            if (inParagraph)
                return;
            writer.WriteStartElement("Paragraph", XamlNamespace);
            inParagraph = true;
        }

        /// <summary>
        /// Each open inline is ended before the Paragraph because XmlWriter ends elements innermost
        /// first.
        /// </summary>
        private static void CloseParagraph(XmlWriter writer, ref bool inParagraph, Stack<string> openInlines)
        {
            if (!inParagraph)
                return;
            while (openInlines.Count > 0)
            {
                openInlines.Pop();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            inParagraph = false;
        }
    }
}
