/*
 * Applies the same scroll-driven paging as the email view to a webhook grid backed by
 * ClubWebhookViewModel, and adds a search box. The constructor sets the view model as DataContext,
 * and the imported property may replace it because both go through DataContext. Reaching the
 * bottom of the grid requests the next page, and a pending scroll-to-top request resets the view
 * instead. Row loading keeps Index on the page of the row just realised, and pressing Enter in the
 * search box hands the text to the view model and runs its search.
 */
using POSApp.ViewModels.Settings;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class ClubWebhooksView : UserControl
    {
        public ClubWebhooksView()
        
        {
            InitializeComponent();
            viewModel = new ClubWebhookViewModel();
        }

        [Import]
        public ViewModels.Settings.ClubWebhookViewModel viewModel
        {
            get { return this.DataContext as ViewModels.Settings.ClubWebhookViewModel; }
            set { this.DataContext = value; }
        }

        private void DataGrid_WebhookScrollChanged(object sender, RoutedEventArgs e)
        {

            var scrollViewer = GetVisualChild<ScrollViewer>(radgridview);
            // The flag is cleared before scrolling so the ScrollChanged raised by ScrollToTop
            // falls through to the paging check. When no webhooks are loaded, Index goes back to
            // 0.
            if (viewModel.CustomerShouldScrollToTop)
            {
                viewModel.CustomerShouldScrollToTop = false;
                if (viewModel.CourseCommunicationsWebhookList == null || viewModel.CourseCommunicationsWebhookList.Count == 0)
                {
                    viewModel.Index = 0;
                }
                scrollViewer.ScrollToTop();

               
            }
            else
            {
                var scrollPosition = scrollViewer.VerticalOffset;
                // ExtentHeight minus ViewportHeight is the largest possible VerticalOffset. A
                // negative value means everything fits, which counts as the bottom.
                var scrollableHeight = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

                if (scrollableHeight < 0 || scrollPosition == scrollableHeight) // scrolled to bottom
                {
                    if (!viewModel.IsBusy)
                    {
                        // The page counter is advanced before GetNextPage. Nothing happens while
                        // IsBusy is set or when CurrentPage has reached TotalPages.
                        if (viewModel.CurrentPage < viewModel.TotalPages)
                        {
                            viewModel.currentPage++;
                            viewModel.GetNextPage();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first T found depth-first below parent, or null. A match deep under an
        /// earlier child wins over a later sibling.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);

            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                var v = (Visual)VisualTreeHelper.GetChild(parent, i);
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

        private void DataGrid_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            int index = e.Row.GetIndex();
            // The ceiling of row index over pageSize is the page the row sits on; for example, row
            // 41 with pageSize 20 gives 3.
            viewModel.Index = Convert.ToInt16(Math.Ceiling(Convert.ToDecimal(index) / Convert.ToDecimal(viewModel.pageSize)));

            // Row 0 always divides to 0, so it is mapped to page 1 when the list is not empty.
            if (viewModel.Index == 0 && viewModel.CourseCommunicationsWebhookList.Count > 0)
                viewModel.Index = 1;
        }
        private void txtSearchBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // SearchText is set first so it already holds the typed text when SearchCommand
                // executes, with the view model passed as the parameter.
                var textBox = sender as TextBox;
                this.viewModel.SearchText = textBox.Text;
                viewModel.SearchCommand.Execute(viewModel);
            }
        }
    }
}
