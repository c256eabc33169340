/*
 * Lists archived credit book holding account vouchers in a Telerik grid bound to an imported view
 * model. More rows page in as the grid reaches its end, and the list is filtered when Enter is
 * pressed in the search box. The view model is stored both in the base class member and as
 * DataContext, and the handlers reach it through the DataContext getter.
 */
using POSApp.Controls;
using POSApp.ViewModels;
using POSApp.ViewModels.Vouchers;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Views.VoucherSection
{
    /// <summary>
    /// Interaction logic for ArchiveCreditBooksHolding.xaml
    /// </summary>
    [Export]
    public partial class ArchiveCreditBooksHolding : DataUserControl
    {
        public ArchiveCreditBooksHolding()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the grid exists when the base class member takes
            // it.
            radgridviewBase = radgridview;
        }

        [Import(typeof(ViewModels.Vouchers.ArchiveCreditBookHoldingAccountVouchersViewModel))]
        public ViewModels.Vouchers.ArchiveCreditBookHoldingAccountVouchersViewModel viewModel
        {
            get
            {
                return DataContext as ViewModels.Vouchers.ArchiveCreditBookHoldingAccountVouchersViewModel;
            }
            set
            {
                viewModelbase = value;
                DataContext = value;
            }
        }

        private void radgridview_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
        }

        private void radgridview_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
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
            // Stops at the last page, for example page 5 of 5. A loaded page changes the extent
            // and raises ScrollChanged again, so pages keep coming while the rows still fit in the
            // viewport.
            if ((maxVerticalOffset < 0 || scrollViewer.VerticalOffset == maxVerticalOffset) && viewModel.CurrentPage < viewModel.TotalPages)
            {
                viewModel.GetNextPage();
            }
        }

        private void TxtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var txt = sender as TextBox;
                // Only Return triggers a filter, and the box's text is copied into the view model
                // before the command runs.
                viewModel.SearchText = txt.Text;
                viewModel.FilterCommand.Execute(viewModel);
            }
        }
    }
}
