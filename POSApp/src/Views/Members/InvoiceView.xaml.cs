/*
 * Pages an invoice list: reaching the bottom of the invoice grid asks the view model for the next
 * page while CurrentPage is below TotalPages, and a one-shot view model flag scrolls the grid back
 * to the top. A split button is captured when its drop-down opens so that a selection in its list
 * can close it again.
 */
using POSApp.ViewModels;
using POSApp.ViewModels.Members;
using log4net;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using MahApps.Metro.Controls;
using System.Windows.Threading;
using System.Windows.Forms.Integration;
using Microsoft.Practices.ServiceLocation;
using POSApp.Controls;

namespace POSApp.Views.Members
{
    /// <summary>
    /// Interaction logic for InvoiceView.xaml
    /// </summary>
    [Export]
    public partial class InvoiceView : UserControl
    {
        private int totalpages = 1;
        int currentpage;

        private Telerik.Windows.Controls.RadSplitButton spltBtn;

        public InvoiceView()
        {
            InitializeComponent();
            // Assigning through the property sets the DataContext; when the container later fills
            // the [Import], the setter replaces it with the imported instance.
            viewModel = new InvoicesListViewModel();
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
        }

        [Import]
        public POSApp.ViewModels.Members.InvoicesListViewModel viewModel
        {
            get
            {
                return this.DataContext as POSApp.ViewModels.Members.InvoicesListViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            spltBtn.IsOpen = false;
            ListBox lstbox = sender as ListBox;
            // Resetting to -1 lets the same item be picked again; the reset raises
            // SelectionChanged once more, and this check keeps that second call from resetting
            // again.
            if (lstbox.SelectedIndex != -1)
            {
                lstbox.SelectedIndex = -1;
            }
        }

        private void RadSplitButton_DropDownOpened(object sender, RoutedEventArgs e)
        {
            spltBtn = sender as Telerik.Windows.Controls.RadSplitButton;
        }

        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(InvoiceListDataGrid);
            #region To scroll to top
            // The flag is cleared before scrolling so the request is acted on only once, and
            // returning skips the paging checks for this event.
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
                return;
            }
            #endregion
            #region ScrollDown
            double oldvalue = scrollViewer.VerticalOffset;
            double maxvalue = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

            // A maxvalue below zero means the content is shorter than the viewport; for example,
            // ExtentHeight 1200 and ViewportHeight 400 give 800, so an offset of 800 is the bottom
            // and loads the next page.
            if (maxvalue < 0 || oldvalue == maxvalue)
            {
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage = currentpage + 1;
                }
                return;
            }
            #endregion

            #region ScrollUp
            if (oldvalue == 0)
            {
                if (viewModel.CurrentPage > 1)
                {
                    currentpage = currentpage - 1;
                }
            }
            #endregion
        }

        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            // Depth-first, pre-order search: the first T met is returned, and default (null) is
            // returned when the subtree holds none.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
    }
}
