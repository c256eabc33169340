/*
 * Code-behind for the charity summary report view, which creates its view model as DataContext and
 * opens a context menu from a button.
 */
using log4net;
using POSApp.Common;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for CharitySummaryReport.xaml
    /// </summary>
    [Export]
    public partial class CharitySummaryReport : UserControl
    {
        private RadSplitButton spltBtn;

        public CharitySummaryReport()
        {
            InitializeComponent();

            viewModel = new CharityReportViewModel();
           
        }

        [Import]
        public CharityReportViewModel viewModel
        {
            get { return this.DataContext as CharityReportViewModel; }
            set { this.DataContext = value; }
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the sender only when it is a RadSplitButton; any other sender leaves the
            // field null.
            var tappedRadSplitButton = sender as RadSplitButton;
            spltBtn = tappedRadSplitButton;
        }

        protected void Button_Click(object sender, RoutedEventArgs e)
        {
            // Marking the event handled stops further routing; the menu resource is then anchored
            // to the clicked button and opened.
            e.Handled = true;
            Button button = sender as Button;
            // FindResource throws if no resource keyed cmButton is found up the element tree.
            ContextMenu cm = this.FindResource("cmButton") as ContextMenu;
            cm.PlacementTarget = button;
            cm.IsOpen = true;
        }
    }
}
