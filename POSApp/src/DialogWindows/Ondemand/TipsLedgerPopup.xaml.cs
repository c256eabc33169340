/*
 * Shows the tips ledger for a date range, either composed through MEF or built directly from start
 * and end date strings plus an event aggregator. ShowDialog wraps the control in a new borderless
 * window and blocks until that window closes. CloseWindow then finds that host window through the
 * visual tree.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels;
using POSApp.ViewModels.Ondemand;
using POSApp.Data.DataModels.OnDemand;

namespace POSApp.DialogWindows.Ondemand
{
    /// <summary>
    /// Interaction logic for TipsLedgerPopup.xaml
    /// </summary>
    [Export]
    public partial class TipsLedgerPopup
    {
        [Import]
        public TipsLedgerPopupViewModel viewModel
        {
            get
            {
                return this.DataContext as TipsLedgerPopupViewModel;
            }
            set
            {
                // The setter stores the same view model in viewModelbase and in DataContext, so
                // both references stay in step.
                viewModelbase = value;
                this.DataContext = value;
            }
        }
        public TipsLedgerPopup()
        {
            InitializeComponent();
            // Keeps radgridviewBase pointing at the grid from the markup, in both constructors.
            radgridviewBase = radgridview;
        }
        
        public TipsLedgerPopup(string StartDate, string EndDate, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            radgridviewBase = radgridview;
            // Assigning through the property sets both viewModelbase and DataContext.
            viewModel = new TipsLedgerPopupViewModel(StartDate, EndDate, eventAggregator);
        }
        internal void ShowDialog()
        {
            // The host window is fixed-size, has no title bar, sizes itself to this content and
            // opens centred on the screen.
            Window dialogWindow = new Window();
            dialogWindow.Content = this;
            dialogWindow.SizeToContent = SizeToContent.WidthAndHeight;
            dialogWindow.ResizeMode = ResizeMode.NoResize;
            dialogWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            dialogWindow.WindowStyle = WindowStyle.None;
            dialogWindow.ShowDialog();
        }
        public void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }
        public void CloseWindow()
        {
            // The control must already sit inside a window, as ShowDialog arranges, for GetWindow
            // to find one to close.
            Window.GetWindow(this).Close();
        }


    }
}
