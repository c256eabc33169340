/*
 * A window for the terminal variance report popup; its code-behind only builds the XAML content
 * and closes the window when the close button is clicked.
 */
using MahApps.Metro.Controls;
using Microsoft.Reporting.WinForms;
using POSApp.Config;
using POSApp.Controls;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for TerminalVarianceReportPopup.xaml
    /// </summary>
    public partial class TerminalVarianceReportPopup : System.Windows.Window
    {
        public TerminalVarianceReportPopup()
        {
            InitializeComponent();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
