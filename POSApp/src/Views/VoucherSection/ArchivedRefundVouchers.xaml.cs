/*
 * Lists archived refund vouchers in a Telerik grid bound to an imported view model. Pages are
 * added as the user scrolls to the end, and the list is filtered when Enter is pressed in the
 * search box. The view model is passed to the base control and bound as DataContext.
 */
using POSApp.ViewModels;
using POSApp.Controls;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.ViewModels.Vouchers;

namespace POSApp.Views.VoucherSection
{
	/// <summary>
	/// Interaction logic for ArchivedRefundVouchers.xaml
	/// </summary>
	[Export]
	public partial class ArchivedRefundVouchers : DataUserControl
	{
		public ArchivedRefundVouchers()
		{
			InitializeComponent();
            radgridviewBase = radgridview;
        }

        [Import(typeof(ViewModels.Vouchers.ArchiveRefundVouchersViewModel))]
        public ViewModels.Vouchers.ArchiveRefundVouchersViewModel viewModel
        {
			get
			{
                return DataContext as ViewModels.Vouchers.ArchiveRefundVouchersViewModel;
            }
			set
			{
                // The base class member and DataContext receive the same instance, and the
                // handlers below read it back through DataContext.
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
            // Equality with the maximum offset means the end is reached: extent 1000 and viewport
            // 400 load at offset 600. The page check stops loading once CurrentPage equals
            // TotalPages.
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
                // The text is copied into SearchText first, so the command filters on what was
                // typed.
                viewModel.SearchText = txt.Text;
                viewModel.FilterCommand.Execute(viewModel);
            }
        }
    }
}
