/*
 * Lists archived gift vouchers in a Telerik grid bound to an imported view model. It loads further
 * pages as the grid is scrolled to its end and filters on Enter in the search box. Mouse clicks on
 * bound elements are forwarded to the view model's section command. The imported view model is
 * shared with the base control and set as DataContext, which every handler reads back.
 */
using POSApp.ViewModels;
using POSApp.Controls;
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Settings;
using System.Windows.Input;
using POSApp.ViewModels.Vouchers;
using System.Windows.Controls;

namespace POSApp.Views.VoucherSection
{
	/// <summary>
	/// Interaction logic for ArchiveGiftVouchers.xaml
	/// </summary>
	[Export]
	public partial class ArchiveGiftVouchers : DataUserControl
	{
		public ArchiveGiftVouchers()
		{
			InitializeComponent();
            // Set after InitializeComponent, since the grid is created there.
            radgridviewBase = radgridview;
        }

        [Import(typeof(ViewModels.Vouchers.ArchiveGiftVouchersViewModel))]
        public ViewModels.Vouchers.ArchiveGiftVouchersViewModel viewModel
        {
            get
            {
                return DataContext as ViewModels.Vouchers.ArchiveGiftVouchersViewModel;
            }
            set
            {
                // Keeps the base class reference and DataContext on the same instance; the getter
                // yields null if DataContext holds another type.
                viewModelbase = value;
                DataContext = value;
            }
        }

        public ClubVoucherType ClubVoucherType { get; private set; }

        private void radgridview_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
        }

        private void radgridview_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void selection_changed(object sender, MouseButtonEventArgs e)
        {
            // Despite its name, this handles a mouse button event. The clicked element's
            // DataContext becomes the command parameter, and senders that are not
            // FrameworkElements are ignored.
            var _this = sender as FrameworkElement;
            if (_this != null)
            {
                var condataContext = _this.DataContext;
                viewModel.SectionChangedCommand.Execute(condataContext);
            }
        }

        /// <summary>
        /// Loads the next archived page when the grid is scrolled to the bottom, or when all rows
        /// fit without a scrollbar, while pages remain.
        /// </summary>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            // Extent 300 in a viewport of 450 gives -150, so a short list keeps loading; extent
            // 900 in a viewport of 450 waits for offset 450.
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
                viewModel.SearchText = txt.Text;
                viewModel.FilterCommand.Execute(viewModel);
            }
        }
    }
}
