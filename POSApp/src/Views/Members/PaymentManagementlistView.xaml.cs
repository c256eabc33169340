/*
 * Payment management list with scroll paging and a search box, plus a split button whose dropdown
 * holds a list box. Opening the dropdown records the button, so that a selection in the list can
 * close it again. The scroll handler finds the list's ScrollViewer by a depth-first visual-tree
 * search, honours the view model's ShouldScrollToTop flag, and calls GetNextPage at the bottom
 * while more pages remain. Return in the search box copies the text into SearchText and runs
 * SearchCommand.
 */
using POSApp.Extensions;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using POSApp.ViewModels.Members;

namespace POSApp.Views.Members
{
    [Export]
    public partial class PaymentManagementlistView : UserControl
    {
        private int? totalpages = 0;
        private int? currentpage = 1;
        /// <summary>
        /// Set in DropDownOpened and read when the list selection changes.
        /// </summary>
        private RadSplitButton spltBtn = null;

        public PaymentManagementlistView()
        {
            this.InitializeComponent();
        }

        [Import]
        public PaymentManagementViewModel viewModel
        {
            get { return DataContext as PaymentManagementViewModel; }
            set
            {
                this.DataContext = value;
            }
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            spltBtn.IsOpen = false;
            ListBox lb = sender as ListBox;
            // Resetting SelectedIndex to -1 raises SelectionChanged again, and this return ends
            // that second call; the reset lets the same item be picked again later.
            if (lb.SelectedIndex == -1)
                return;
            lb.SelectedIndex = -1;
        }

        private void RadSplitButton_DropDownOpened(object sender, RoutedEventArgs e)
        {
            spltBtn = sender as RadSplitButton;
        }

        private void txtSearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var filter = sender as TextBox;
                viewModel.SearchText = filter.Text;
                viewModel.SearchCommand.Execute(viewModel);
            }
        }

        private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // MembershipList is searched for its inner ScrollViewer each time, since the
            // template's scroll viewer has no name here.
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(MembershipList);
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
                return;
            }
            double verticalOffset = scrollViewer.VerticalOffset;
            // Extent minus viewport is the largest reachable offset; when the content is shorter
            // than the viewport it is negative, which the check below counts as the bottom.
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

            if ((maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset))
            { //end of scroll
                // GetNextPage runs only while currentPage is below TotalPages, so reaching the
                // bottom on the last page loads nothing.
                if (viewModel.currentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage = currentpage + 1;
                }
            }
            else if (verticalOffset == 0) //top of scroll
            {
                if (viewModel.CurrentPage > 1)
                {
                    currentpage = currentpage - 1;
                }
            }
        }
        /// <summary>
        /// Returns the first T met in depth-first child order, or null if none exists below parent.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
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
