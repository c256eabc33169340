/*
 * Code-behind for a popup window that lists orders to reopen. The constructor builds the view
 * model with this window and the event aggregator and uses it as the DataContext. Scrolling the
 * grid to the bottom asks the view model for the next page. Enter in the search box copies the
 * text to the view model and runs its search command.
 */
using POSApp.ViewModels;
using Microsoft.Practices.Prism.Events;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ReopenOrdersPopupView.xaml
    /// </summary>
    public partial class ReopenOrdersPopupView : Window
    {
        [Import]
        public ReopenOrdersPopupViewModel viewModel
        {
            // Backed by DataContext, so this reads as null whenever DataContext holds a different
            // type.
            get { return this.DataContext as ReopenOrdersPopupViewModel; }
            set { this.DataContext = value; }
        }

        private DateTime? selectedFromDate;
        private DateTime? selectedToDate;

        private int currentpage;
        private int totalpages = 1;

        public ReopenOrdersPopupView(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new ReopenOrdersPopupViewModel(this, eventAggregator);
            // The local page counters start from the values of the newly created view model.
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
        }

        private void ReopenOrdersGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {

        }

        private void ReopenOrdersGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Reaches the DataGrid's internal ScrollViewer through its visual tree.
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(ReopenOrdersGrid);
            var offset = scrollViewer.VerticalOffset;
            // A negative value means every row fits in the view, so the next page loads at once;
            // for example, extent 300 and viewport 400 give -100.
            var maxoffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
            if (maxoffset < 0 || offset == maxoffset)
            {
                // No further pages are requested once the last page is reached.
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage++;
                }
            }
            else if (offset == 0)
            {
                if (viewModel.CurrentPage > 1)
                {
                    currentpage--;
                }
            }
        }

        /// <summary>
        /// Depth-first search that checks each child before its descendants and returns the first
        /// match of type T, or null if there is none.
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

        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the Enter key starts a search.
            if (e.Key == Key.Return)
            {
                TextBox textBox = sender as TextBox;
                viewModel.SearchText = textBox.Text;
                viewModel.SearchReopenOrdersCommand.Execute(viewModel);
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
