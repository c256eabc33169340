/*
 * Code-behind for an order history grid that loads further pages as the user scrolls to the
 * bottom. It runs the view model's SearchCommand from a button click or the Return key, and opens
 * a receipt for a double-clicked order when receipts are shown. The constructor creates the view
 * model and copies its paging counters, and the view model can also be set by import. Date picker
 * choices are kept in private fields, and a digit-only filter blocks other typed characters.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using POSApp.Data.DataModels;
using System.ComponentModel.Composition;
using POSApp.ViewModels.Members;

namespace POSApp.Views.Members
{
    [Export]
    public partial class PurchaseHistory
    {
        /// <summary>
        /// Captured when the split button's drop-down opens so the list selection handler can close
        /// it.
        /// </summary>
        private RadSplitButton spltBtn;
        private DateTime? selectedFromDate = null;
        private DateTime? selectedToDate = null;
        private int totalpages = 1;
        /// <summary>
        /// Local page counter seeded from the view model and moved up or down by scrolling.
        /// </summary>
        private int currentpage = 0;

        private bool IsControlLoaded { get; set; }

        [Import]
        public PurchaseHistoryViewModel  viewModel
        {
            get { return this.DataContext as PurchaseHistoryViewModel; }
            set { this.DataContext = value; }
        }

        public PurchaseHistory()
        {
            InitializeComponent();
            // Setting this assigns DataContext, which the getter reads, so the counters below are
            // taken from this new instance.
            viewModel = new PurchaseHistoryViewModel();
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
        }

        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Depth-first search inside the grid's template for its first ScrollViewer.
            var scroll = GetVisualChild<ScrollViewer>(RadGridViewOrder);
            double currentVerticalOffset = scroll.VerticalOffset;
            // For example, extent 1000 and viewport 400 give 600. A negative value means the rows
            // do not fill the view, which also counts as the end.
            double maximumVerticalOffset = scroll.ExtentHeight - scroll.ViewportHeight;

            // Exact equality, so the next page loads only when the scroll reaches the bottom
            // offset exactly.
            if (maximumVerticalOffset < 0 || currentVerticalOffset == maximumVerticalOffset)
            {
                // End of vertical scroll
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    // Requested only while the view model reports more pages, so scrolling at the
                    // last page does nothing.
                    viewModel.GetNextPage();
                    currentpage = currentpage + 1;
                }
            }
            else if (currentVerticalOffset == 0)
            {
                // Top of vertical scroll
                if (viewModel.CurrentPage > 1)
                {
                    // At the top only the local counter moves back; the view model is not asked
                    // for a page.
                    currentpage = currentpage - 1;
                }
            }
        }

        private static T GetVisualChild<T>(System.Windows.DependencyObject parent)
           where T : System.Windows.Media.Visual
        {
            // Stays null when no descendant of type T is found.
            T child = default(T);

            int numVisuals = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                System.Windows.Media.Visual v = (System.Windows.Media.Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    // Recurses into each child before moving to its next sibling, so the first
                    // match in depth-first order wins.
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        public void OnImportsSatisfied()
        {

        }

        private void ButtonPrevious_Click(object sender, RoutedEventArgs e)
        {

        }

        private void RadGridViewOrder_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks are ignored unless receipts are shown, and also when no row is
            // selected.
            if (ApplicationData.Instance.ShowReceipts == Visibility.Visible)
            {
                var selectedorder = (CustomerOrder)this.RadGridViewOrder.SelectedItem;
                if (selectedorder == null)
                    return;

                viewModel.OpenReceiptCommand.Execute(selectedorder);
            }
        }

        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            // The view model itself is passed as the command parameter.
            this.viewModel.SearchCommand.Execute(viewModel);
        }

        private void fromDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Takes the nullable date as is, so a cleared picker stores null.
            DateTime? from = (sender as System.Windows.Controls.DatePicker).SelectedDate;
            selectedFromDate = from;
        }

        private void toDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            DateTime? to = (sender as System.Windows.Controls.DatePicker).SelectedDate;
            selectedToDate = to;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {

        }

        private void ListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The drop-down is closed before the selection is examined.
            spltBtn.IsOpen = false;
            var listBox = sender as System.Windows.Controls.ListBox;
            if (listBox.SelectedIndex == -1)
            {
                return;
            }
            // Clearing the selection raises this handler again with index -1, and the early return
            // above ends that second pass.
            listBox.SelectedIndex = -1;
        }

        private void RadSplitButton_DropDownOpened(object sender, RoutedEventArgs e)
        {
            spltBtn = sender as RadSplitButton;
        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var textBox = sender as TextBox;
                // The typed text is copied into the view model before the search runs, so Return
                // searches on exactly what is in the box.
                viewModel.SearchText = textBox.Text;
                viewModel.SearchCommand.Execute(viewModel);
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+"); //regex that matches disallowed text
            // Marking the input handled drops any typed text that contains a non-digit, such as
            // "a" or "-".
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
