using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.ViewModels.Vouchers;
using POSApp.Controls;
using Telerik.Windows.Controls.GridView;
using Xceed.Wpf.Toolkit;

namespace POSApp.Views.VoucherSection
{
    /// <summary>
    /// Interaction logic for ArchivePunchCards.xaml
    /// </summary>
    [Export]
    public partial class ArchivePunchCards : DataUserControl
    {
        public ArchivePunchCards()
        {
            this.InitializeComponent();
            // The card reader opened when the view loads is closed when it unloads.
            this.Unloaded += (s, e) => viewModel?.UnloadedCommand?.Execute(null);
            // Gives the DataUserControl base a reference to this screen's grid through
            // radgridviewBase, which is set right after InitializeComponent creates the grid.
            this.radgridviewBase = this.radgridview;
        }

        /// <summary>
        /// MEF sets this after construction. The setter stores the view model in the base and makes
        /// it the DataContext. The getter reads it back from DataContext, so it returns null if
        /// DataContext holds another type.
        /// </summary>
        [Import]
        public ArchivePunchCardsViewModel viewModel
        {
            get
            {
                return this.DataContext as ArchivePunchCardsViewModel;
            }
            set
            {
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }

        private void radgridview_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
        }

        private void radgridview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Loads the next archived page when the grid is scrolled to the bottom, or when all rows
        /// fit without a scrollbar, while pages remain.
        /// </summary>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
            if ((maxVerticalOffset < 0 || scrollViewer.VerticalOffset == maxVerticalOffset) && viewModel.CurrentPage < viewModel.TotalPages)
            {
                // PopulateRecords fetches the page in CurrentPage and adds its rows to the list.
                viewModel.CurrentPage += 1;
                _ = viewModel.PopulateRecords();
            }
        }

        private void TxtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return starts a search. The box text is copied into SearchText before
            // FilterCommand runs, so the filter uses what is currently typed.
            if (e.Key == Key.Return)
            {
                TextBox senderTextBox = sender as TextBox;
                viewModel.SearchText = senderTextBox.Text;
                viewModel.FilterCommand.Execute(viewModel);
            }
        }
    }
    [Export]
    public partial class ArchiveRaincheckVouchers : DataUserControl
    {
        public ArchiveRaincheckVouchers()
        {
            this.InitializeComponent();
            // Same wiring as ArchivePunchCards: the base gets this grid, and Return copies the
            // search text before filtering.
            this.radgridviewBase = this.radgridview;
        }

        [Import]
        public ArchiveRaincheckVouchersViewModel viewModel
        {
            get
            {
                return this.DataContext as ArchiveRaincheckVouchersViewModel;
            }
            set
            {
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }

        private void radgridview_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
        }

        private void radgridview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Loads the next archived page when the grid is scrolled to the bottom, or when all rows
        /// fit without a scrollbar, while pages remain.
        /// </summary>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
            if ((maxVerticalOffset < 0 || scrollViewer.VerticalOffset == maxVerticalOffset) && viewModel.CurrentPage < viewModel.TotalPages)
            {
                viewModel.GetNextPage();
            }
        }

        private void TxtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox senderTextBox = sender as TextBox;
                viewModel.SearchText = senderTextBox.Text;
                viewModel.FilterCommand.Execute(viewModel);
            }
        }
    }
}
