/*
 * Builds a toolbar with a font family picker and a font size picker above a RichTextBox. Choosing
 * an entry applies that font or size to the current selection only.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace POSApp.Controls
{
    /// <summary>
    /// A rich text box with a font and a font size picker that apply to the selected text.
    /// </summary>
    public class RichTextEditor : UserControl
    {
        /// <summary>
        /// These are the fixed sizes FontSizeCombo offers, in the device-independent units that WPF
        /// FontSize uses.
        /// </summary>
        private static readonly double[] FontSizes = { 8, 10, 12, 14, 16, 18, 20, 24, 28, 32, 36, 48 };

        public RichTextEditor()
        {
            // System fonts are sorted by their Source name, so the list is alphabetical.
            FontFamilyCombo = new ComboBox { Width = 180, ItemsSource = Fonts.SystemFontFamilies.OrderBy(f => f.Source).ToList() };
            FontSizeCombo = new ComboBox { Width = 60, ItemsSource = FontSizes };
            TextBox = new RichTextBox { AcceptsTab = true, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            FontFamilyCombo.SelectionChanged += (s, e) => ApplyToSelection(TextElement.FontFamilyProperty, FontFamilyCombo.SelectedItem);
            FontSizeCombo.SelectionChanged += (s, e) => ApplyToSelection(TextElement.FontSizeProperty, FontSizeCombo.SelectedItem);

            var toolbar = new StackPanel { Orientation = Orientation.Horizontal };
            toolbar.Children.Add(FontFamilyCombo);
            toolbar.Children.Add(FontSizeCombo);
            var panel = new DockPanel();
            // Docking the toolbar to the top lets the text box, added last, fill the remaining
            // space.
            DockPanel.SetDock(toolbar, Dock.Top);
            panel.Children.Add(toolbar);
            panel.Children.Add(TextBox);
            Content = panel;
        }

        public ComboBox FontFamilyCombo { get; }

        public ComboBox FontSizeCombo { get; }

        public RichTextBox TextBox { get; }

        private void ApplyToSelection(DependencyProperty property, object value)
        {
            // When the selection is empty or the combo has no item, nothing changes. A font picked
            // with no text selected is therefore not applied.
            if (value != null && !TextBox.Selection.IsEmpty)
                TextBox.Selection.ApplyPropertyValue(property, value);
        }
    }
}
