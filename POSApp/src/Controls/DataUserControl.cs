using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using POSApp.ViewModels.Report;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Controls
{
    /// <summary>
    /// Base of the grid screens: the view hands its grid to radgridviewBase and its view model to
    /// viewModelbase, and the handlers below, wired in the views' XAML, drive paging, sorting,
    /// search and refresh through the view model.
    /// </summary>
    public class DataUserControl : UserControl
    {
        protected RadGridView radgridviewBase;

        protected DataGridViewModelBase viewModelbase;

        protected void Refersh_Checked(object sender, RoutedEventArgs e)
        {
            viewModelbase?.RefreshRecordsCommand.Execute(null);
        }

        protected void txtSearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && viewModelbase != null)
            {
                viewModelbase.SearchText = (sender as TextBox)?.Text;
                viewModelbase.SearchCommand.Execute(null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keeps the view model's ScrollIndex on the page of the loaded row, as the player grids do.
        /// </summary>
        protected void radgridview_RowLoaded(object sender, RowLoadedEventArgs e)
        {
            if (viewModelbase == null)
                return;
            int index = ((RadGridView)sender).Items.IndexOf(e.Row.Item);
            viewModelbase.ScrollIndex = Convert.ToInt16(Math.Ceiling(Convert.ToDecimal(index + 1) / Convert.ToDecimal(viewModelbase.PageSize)));
            if (viewModelbase.ScrollIndex == 0 && viewModelbase.DataSource?.Count > 0)
                viewModelbase.ScrollIndex = 1;
        }

        protected void radgridview_Sorting_1(object sender, GridViewSortingEventArgs e)
        {
            if (viewModelbase == null)
                return;
            // The server sorts the rows, so the grid's own sort is cancelled.
            e.Cancel = true;
            string order = e.NewSortingState == SortingState.Descending ? "desc" : "asc";
            viewModelbase.OnChangeSortingAndOrder(e.Column.UniqueName, order);
        }

        protected void radgridview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (radgridviewBase?.SelectedItem == null || viewModelbase == null)
                return;
            viewModelbase.ViewEditCommand.Execute(radgridviewBase.SelectedItem);
        }

        protected void Button_Click(object sender, RoutedEventArgs e)
        {
            var item = (sender as FrameworkElement)?.DataContext;
            if (item != null && viewModelbase != null)
                viewModelbase.ViewEditCommand.Execute(item);
        }

        /// <summary>
        /// Reaching the bottom of a paged grid loads the next page while pages remain.
        /// </summary>
        protected void radgridview_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (viewModelbase == null || !viewModelbase.isPaged || e.VerticalChange <= 0)
                return;
            var scrollViewer = e.OriginalSource as ScrollViewer;
            if (scrollViewer == null)
                return;
            if (scrollViewer.VerticalOffset >= scrollViewer.ExtentHeight - scrollViewer.ViewportHeight
                && viewModelbase.CurrentPage.HasValue && viewModelbase.CurrentPage < viewModelbase.TotalPages)
            {
                viewModelbase.LoadNextPage();
            }
        }

        protected void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            GetScrollViewer(radgridviewBase)?.LineUp();
        }

        protected void btnNext_Click(object sender, RoutedEventArgs e)
        {
            GetScrollViewer(radgridviewBase)?.LineDown();
        }

        /// <summary>
        /// Shows the view's upArrow and downArrow only while the grid can scroll that way.
        /// </summary>
        protected void DisplayNavigationArrow()
        {
            var scrollViewer = GetScrollViewer(radgridviewBase);
            if (scrollViewer == null)
                return;
            if (FindName("upArrow") is UIElement upArrow)
                upArrow.Visibility = scrollViewer.VerticalOffset > 0 ? Visibility.Visible : Visibility.Collapsed;
            if (FindName("downArrow") is UIElement downArrow)
                downArrow.Visibility = scrollViewer.VerticalOffset < scrollViewer.ScrollableHeight ? Visibility.Visible : Visibility.Collapsed;
        }

        private static ScrollViewer GetScrollViewer(DependencyObject parent)
        {
            if (parent == null)
                return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var scrollViewer = child as ScrollViewer ?? GetScrollViewer(child);
                if (scrollViewer != null)
                    return scrollViewer;
            }
            return null;
        }
    }
}
