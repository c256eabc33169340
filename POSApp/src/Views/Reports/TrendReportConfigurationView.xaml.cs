/*
 * Window for configuring a trend report; its code-behind only initializes the XAML and closes the
 * window on the close button.
 */
using System.Windows;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for TrendReportConfigurationView.xaml
    /// </summary>
    public partial class TrendReportConfigurationView : Window
    {
        public TrendReportConfigurationView()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
