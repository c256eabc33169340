/*
 * Turns a XAML string into a WPF FlowDocument and turns a FlowDocument back into XAML, for use in
 * data bindings. Convert removes every "px" substring from the input, then parses the rest with
 * XamlReader. ConvertBack serializes with XamlWriter. Two private helpers walk a document's
 * logical tree to find hyperlinks and open their targets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Navigation;

namespace RichTextEditor.Converters
{
    /// <summary>
    /// Declares string as the source type and FlowDocument as the target type, which matches what
    /// Convert accepts and returns.
    /// </summary>
    [ValueConversion(typeof(string), typeof(FlowDocument))]
    public class FlowDocumentToXamlConverter : IValueConverter
    {
        #region Instance Data

        /// <summary>
        /// Public instance state that each Convert call overwrites, so a shared converter instance
        /// keeps only the XAML from its most recent call.
        /// </summary>
        public string fullxaml;

        public string[] resultAboutHtmlToXaml;
        /// <summary>
        /// Splitting on "px" and joining with an empty string deletes every occurrence, wherever it
        /// appears in the text. For example, FontSize="12px" becomes FontSize="12".
        /// </summary>
        public string[] stringSeparators = new string[] { "px" };
        #endregion // Instance Data
        #region IValueConverter Members

        public string[] stringSeparators1 = new string[] { "pt" };
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            FlowDocument doc = new FlowDocument();
            // A null value produces a new empty FlowDocument rather than null.
            if (value != null)
            {
                string xamlx = (string)value;
                resultAboutHtmlToXaml = xamlx.Split(stringSeparators, StringSplitOptions.None);
                fullxaml = string.Join("", resultAboutHtmlToXaml);

                // XamlReader.Parse throws on malformed XAML, and the cast throws if the root
                // element is not a FlowDocument.
                doc = (FlowDocument)XamlReader.Parse(fullxaml);
            }
            return doc;
        }
        private void SubscribeToAllHyperlinks(FlowDocument flowDocument)
        {
            foreach (Hyperlink hyperlink in GetVisuals(flowDocument).OfType<Hyperlink>())
            {
                hyperlink.RequestNavigate += LinkRequestNavigate;
            }
        }

        /// <summary>
        /// Lazily yields the logical tree depth-first, each child before its descendants. Children
        /// that are not DependencyObjects, such as plain strings, are skipped.
        /// </summary>
        private static IEnumerable<DependencyObject> GetVisuals(DependencyObject root)
        {
            foreach (DependencyObject child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
            {
                yield return child;
                foreach (DependencyObject descendants in GetVisuals(child))
                    yield return descendants;
            }
        }
        private void LinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Hands the absolute URI to the operating system's default handler, then marks the
            // event handled so it stops routing.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null document becomes an empty string instead of going to XamlWriter.
            if (value == null) {
                   return string.Empty;
            } 
            return (XamlWriter.Save((FlowDocument)value));
        }
        #endregion // IValueConverter Members
    }
}
