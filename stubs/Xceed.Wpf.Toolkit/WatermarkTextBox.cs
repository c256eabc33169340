// Stand-in for Xceed.Wpf.Toolkit's WatermarkTextBox: a WPF TextBox that carries a Watermark hint.
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Behaves as a plain TextBox; the Watermark (a hint such as "Search" or "0.00") is only
    /// stored, not drawn.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            nameof(Watermark), typeof(object), typeof(WatermarkTextBox), new PropertyMetadata(null));

        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }
    }
}
