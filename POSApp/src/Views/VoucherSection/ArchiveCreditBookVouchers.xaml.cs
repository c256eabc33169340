/*
 * Lists archived credit book vouchers in a Telerik grid bound to an imported view model. The
 * constructor hands the grid to the base control, and the import setter hands it the view model,
 * which is also bound as DataContext. Scrolling to the end pulls further pages, and pressing Enter
 * in the search box runs the filter, both through that view model.
 */
using POSApp.Controls;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.ViewModels.Vouchers;

namespace POSApp.Views.VoucherSection
{
	/// <summary>
	/// Interaction logic for ArchiveCreditBookVouchers.xaml
	/// </summary>
	[Export]
	public partial class ArchiveCreditBookVouchers : DataUserControl
	{
		public ArchiveCreditBookVouchers()
		{
			InitializeComponent();
            // Must follow InitializeComponent, which creates the grid that the base class member
            // now refers to.
            radgridviewBase = radgridview;
        }

        [Import(typeof(ViewModels.Vouchers.ArchiveCreditBookvouchersViewModel))]
        public ViewModels.Vouchers.ArchiveCreditBookvouchersViewModel viewModel
        {
			get
			{
                return DataContext as ViewModels.Vouchers.ArchiveCreditBookvouchersViewModel;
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
            // Goes negative when all rows fit: extent 400 in a viewport of 500 gives -100, which
            // counts as the bottom. With extent 1200 and viewport 500, the next page loads only
            // once VerticalOffset reaches 700.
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
                var txt = sender as TextBox;
                // SearchText is assigned before FilterCommand runs, so the filter works on the
                // text just typed.
                viewModel.SearchText = txt.Text;
                viewModel.FilterCommand.Execute(viewModel);
            }
        }
    }
}
