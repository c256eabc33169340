/*
 * Loads an SVG file and joins the d attributes of its SVG-namespace path elements, in document
 * order, into one path data string. A path without d adds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace POSApp.Common
{
    public static class SvgHelper
    {
        public static string MergePaths(string svgIcon)
        {
            IEnumerable<string> paths = XDocument.Load(svgIcon).Descendants(DefaultSvgNamespace + "path")
            .Select(p => p.Attribute("d")?.Value);
            return string.Join(string.Empty, paths);
        }

        static System.Xml.Linq.XNamespace DefaultSvgNamespace = "http://www.w3.org/2000/svg";
    }
}
