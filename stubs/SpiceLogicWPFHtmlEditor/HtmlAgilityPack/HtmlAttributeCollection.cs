// Stand-in for the HtmlAgilityPack copy bundled with SpiceLogic's editor (HtmlAttributeCollection): an element's attributes by name.
using System;
using System.Collections.Generic;

namespace SpiceLogic.HtmlEditorControl.FrameworkExtensions.HtmlAgilityPack
{
    public class HtmlAttributeCollection
    {
        private readonly List<HtmlAttribute> attributes = new List<HtmlAttribute>();

        internal HtmlAttributeCollection()
        {
        }

        /// <summary>The first attribute with this name, ignoring case; null when there is none.</summary>
        public HtmlAttribute this[string name]
        {
            get { return attributes.Find(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        internal void Add(HtmlAttribute attribute)
        {
            attributes.Add(attribute);
        }
    }
}
