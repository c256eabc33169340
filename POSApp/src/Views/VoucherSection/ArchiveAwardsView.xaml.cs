/*
 * Code-behind for the archived awards grid. It hands its grid and imported view model to the
 * DataUserControl base, loads more pages as the user scrolls, and filters when Enter is pressed in
 * the search box. Paging and searching are left to the view model, which tracks the current and
 * total page counts.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.Controls;
using POSApp.ViewModels;

namespace POSApp.Views.VoucherSection
{
    [Export]
    public partial class ArchiveAwardsView : DataUserControl
    {
        public ArchiveAwardsView()
        {
            InitializeComponent();
            // Puts this view's XAML grid in radgridviewBase, so code that uses that field works on
            // this grid.
            radgridviewBase = radgridview;
        }

        [Import]
        public ViewModels.Vouchers.ArchiveAwardsViewModel viewModel
        {
            get { return DataContext as ViewModels.Vouchers.ArchiveAwardsViewModel; }
            set {
                // The same instance is kept in viewModelbase and used as the DataContext.
                viewModelbase = value;
                this.DataContext = value; 
            }
        }

        private void radgridview_SelectionChanged(object sender, SelectionChangeEventArgs e)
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
            // For example, an extent of 1200 and a viewport of 400 put the bottom at offset 800. A
            // negative result means the content is shorter than the viewport.
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
            // Paging stops once CurrentPage reaches TotalPages, so scrolling on the last page
            // loads nothing.
            if ((maxVerticalOffset < 0 || scrollViewer.VerticalOffset == maxVerticalOffset) && viewModel.CurrentPage < viewModel.TotalPages)
            {
                viewModel.GetNextPage();
            }
        }

        private void TxtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the Return key searches. The box text is copied into SearchText before
            // FilterCommand runs, so the filter uses the new term.
            if (e.Key == Key.Return)
            {
                TextBox txtSearch = sender as TextBox;
                viewModel.SearchText = txtSearch.Text;
                viewModel.FilterCommand.Execute(viewModel);
            }
        }

    }
}
