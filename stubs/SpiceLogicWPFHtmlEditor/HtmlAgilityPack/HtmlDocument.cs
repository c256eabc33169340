// Stand-in for the HtmlAgilityPack copy bundled with SpiceLogic's editor (HtmlDocument): loads HTML and finds elements by id.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SpiceLogic.HtmlEditorControl.FrameworkExtensions.HtmlAgilityPack
{
    /// <summary>
    /// Reads the start tags of the loaded HTML with their attributes; that is all the card
    /// payment windows need, since they look up one element by id and read an attribute value.
    /// </summary>
    public class HtmlDocument
    {
        private static readonly Regex StartTag = new Regex(
            @"<([A-Za-z][\w:.-]*)((?:\s+[^\s=/>""']+(?:\s*=\s*(?:""[^""]*""|'[^']*'|[^\s>""']+))?)*)\s*/?>",
            RegexOptions.Singleline);

        private static readonly Regex AttributePattern = new Regex(
            @"([^\s=/>""']+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>""']+)))?",
            RegexOptions.Singleline);

        private readonly List<HtmlNode> elements = new List<HtmlNode>();

        /// <summary>Replaces the document with the given HTML.</summary>
        public void LoadHtml(string html)
        {
            elements.Clear();
            foreach (Match tag in StartTag.Matches(html ?? string.Empty))
            {
                var attributes = new HtmlAttributeCollection();
                foreach (Match attribute in AttributePattern.Matches(tag.Groups[2].Value))
                {
                    string value = attribute.Groups[2].Success ? attribute.Groups[2].Value
                        : attribute.Groups[3].Success ? attribute.Groups[3].Value
                        : attribute.Groups[4].Value;
                    attributes.Add(new HtmlAttribute(attribute.Groups[1].Value, value));
                }
                elements.Add(new HtmlNode(attributes));
            }
        }

        /// <summary>The first element whose id matches, ignoring case; null when there is none.</summary>
        public HtmlNode GetElementbyId(string id)
        {
            foreach (HtmlNode element in elements)
            {
                HtmlAttribute idAttribute = element.Attributes["id"];
                if (idAttribute != null && string.Equals(idAttribute.Value, id, StringComparison.OrdinalIgnoreCase))
                {
                    return element;
                }
            }
            return null;
        }
    }
}
