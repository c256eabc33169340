/*
 * Shows the history list for one membership and view type, with a MembershipListHistoryViewModel
 * as its DataContext. Scrolling the grid to its bottom pulls the next page from the view model
 * until TotalPages is reached. A one-shot flag on the view model can instead send the grid back to
 * the top.
 */
using PusherClient;
using Rh.DateRange.Picker;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.ViewModels.Members;
using POSApp.Common;
using POSApp.Data.DataModels.CRM;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using POSApp.Data.DataModels.Settings;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for MembershipListHistoryPopup.xaml
    /// </summary>

    [Export]
    public partial class MembershipListHistoryPopup : Window
    {
        /// <summary>
        /// The property is backed by DataContext, so an import assignment replaces the view model
        /// the constructor creates.
        /// </summary>
        [Import]
        public MembershipListHistoryViewModel viewModel
        {
            get { return this.DataContext as MembershipListHistoryViewModel; }
            set { this.DataContext = value; }
        }

        int totalpages = 1;
        int currentpage = 1;
        public MembershipListHistoryPopup(POSApp.Data.DataModels.Settings.Membership data,string viewType)
        {
            InitializeComponent();
            this.DataContext = new MembershipListHistoryViewModel(data, viewType);
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void RadGridViewOrder1_ScrollChanged(object sender, RoutedEventArgs e)
        {
            var scrollViewer = GetVisualChild<ScrollViewer>(RadGridViewOrder1);
            // The flag is cleared before scrolling, so the scroll event that ScrollToTop raises
            // falls to the paging branch instead of scrolling to the top again.
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
            }
            else
            {
                var offset = scrollViewer.VerticalOffset;
                // The offset must equal the bottom exactly: with extent 800 and viewport 300,
                // maxOffset is 500, and only an offset of 500 loads more. A negative value means
                // the content is shorter than the viewport, which also counts as the end.
                var maxOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
                if (maxOffset < 0 || offset == maxOffset)
                {
                    // End of scrolling    
                    if (viewModel.currentpage < viewModel.TotalPages)
                    {
                        // The view model's page counter is advanced before GetNextPage, and paging
                        // stops once it reaches TotalPages.
                        viewModel.currentpage++;
                        viewModel.GetNextPage();
                    }
                }
                else if (offset == 0)
                {
                    // Beginning of scrolling
                    if (viewModel.CurrentPage > 1)
                    {
                        currentpage--;
                    }
                }
            }
        }
        /// <summary>
        /// Searches depth-first and returns the first T found. Each child is tested, then its
        /// subtree is searched before the next sibling. It returns null when no T exists.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);
            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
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
