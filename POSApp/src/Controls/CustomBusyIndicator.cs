using System.Windows;
using System.Windows.Controls;

namespace POSApp.Controls
{
    /// <summary>
    /// An indeterminate progress bar over the screen; screens show it by making it visible.
    /// </summary>
    public class CustomBusyIndicator : UserControl
    {
        public CustomBusyIndicator()
        {
            Content = new ProgressBar
            {
                IsIndeterminate = true,
                Height = 8,
                Width = 200,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
        }
    }
}
