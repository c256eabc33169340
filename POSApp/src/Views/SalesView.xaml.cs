/*
 * Code-behind for a sales list that creates its own SalesViewModel as DataContext and requests
 * further pages when the order grid is scrolled to its end. Double-clicking an order opens its
 * receipt, and searches start from a button or the Return key. Each row's button first records
 * that row's order as the selected one, then opens a shared context menu resource bound to the
 * view model. Picking an action in that menu closes it and clears the list's selection. A text
 * input handler rejects keystrokes that would leave anything but digits with at most one decimal
 * point.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels;
using MahApps.Metro.SimpleChildWindow;
using Telerik.Windows.Controls;
using POSApp.Data.DataModels;
using System.Windows.Input;
using System.Drawing.Printing;
using POSLink;


namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for SalesView
    /// </summary>
    [Export]
    public partial class SalesView : IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Holds the last split button whose drop-down opened, or null if that sender was of
        /// another type.
        /// </summary>
        RadSplitButton spltBtn;
        private bool IsControlLoaded { get; set; }
        public SalesView()
        {
            InitializeComponent();
            
            // Created here after InitializeComponent; the local page counters copy the view
            // model's starting values.
            viewModel = new SalesViewModel();
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
            
        }

        [Import]
        public SalesViewModel viewModel
        {
            get { return DataContext as SalesViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Requests the next page when the grid's scroll viewer reaches its bottom. Offsets are
        /// rounded up so fractional pixels still count as the end: with ExtentHeight 1000 and
        /// ViewportHeight 399.6 the limit is 1000 - 400 = 600, and an offset of 599.2 rounds to 600
        /// and loads a page. A negative limit means all rows fit in view, which also asks for more
        /// rows.
        /// </summary>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = GetVisualChild<ScrollViewer>(RadGridViewOrder);
            double currentVerticalOffset = Math.Ceiling(scrollViewer.VerticalOffset);
            double changeVerticalOffset = scrollViewer.ExtentHeight - Math.Ceiling(scrollViewer.ViewportHeight);
            if (changeVerticalOffset < 0 || currentVerticalOffset >= changeVerticalOffset)
            {
                // Stops once the last page is loaded, so further scrolling at the bottom requests
                // nothing.
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage++;
                }

            }
            else if (currentVerticalOffset == 0)
            {
                // At the top only the local counter drops; no page is requested or removed.
                if (viewModel.CurrentPage > 1)
                {
                    currentpage--;
                }
            }
        }

        /// <summary>
        /// Depth-first search in which each child is tested itself, then its whole subtree, before
        /// the next sibling; the first match in that order is returned, or null when none exists.
        /// </summary>
        private static T GetVisualChild<T>(System.Windows.DependencyObject parent) where T : System.Windows.Media.Visual
        {
            T child = default(T);
            int numVisuals = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                System.Windows.Media.Visual v = (System.Windows.Media.Visual)System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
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


        public void OnImportsSatisfied()
        {
        }

        private void ButtonPrevious_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void RadGridViewOrder_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

            // Double-clicks whose original source is exactly a VirtualizingStackPanel, not a
            // subclass, are ignored.
            if (e.OriginalSource.GetType() == typeof(System.Windows.Controls.VirtualizingStackPanel))

                return;

            var CustomerOrder = RadGridViewOrder.SelectedItem as CustomerOrder;
            if (CustomerOrder == null)
                return;
            // Receipts open only while the shared ShowReceipts setting is Visible.
            if (ApplicationData.Instance.ShowReceipts == System.Windows.Visibility.Visible)
            {
                viewModel.OpenReceiptCommand.Execute(CustomerOrder);
            }
        }

        private void ButtonSearch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.viewModel.SearchCommand.Execute(viewModel);
        }

        private void fromDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            DateTime? selectedDate = (sender as DatePicker).SelectedDate;
            // Null when the picker is cleared.
            selectedFromDate = selectedDate;
        }

        private void toDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            DateTime? selectedDate = (sender as DatePicker).SelectedDate;
            selectedToDate = selectedDate;
        }
        DateTime? selectedFromDate;
        DateTime? selectedToDate;
        int currentpage;
        /// <summary>
        /// Starts at 1 but is replaced by the view model's total in the constructor.
        /// </summary>
        int totalpages = 1;
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void ButtonNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The actions list sits in the row button's menu, which closes once an action is picked.
            (this.FindResource("cmButton") as ContextMenu).IsOpen = false;
            ListBox item = sender as ListBox;
            // Resetting SelectedIndex below raises this handler again, and this check ends that
            // second call; the reset lets the same action be picked twice in a row.
            if (item.SelectedIndex == -1)
                return;
            item.SelectedIndex = -1;
        }

        private void RadSplitButton_DropDownOpened(object sender, System.Windows.RoutedEventArgs e)
        {
            spltBtn = sender as RadSplitButton;
        }





        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox TextBox = sender as TextBox;
                // Copies the text first so the search runs on the text as typed.
                this.viewModel.SearchText = TextBox.Text;
                this.viewModel.SearchCommand.Execute(viewModel);
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Checks the text as it would read after the keystroke, built by inserting the typed
            // characters at the caret. Accepted examples: "", "12", "12.", ".5" and "12.34";
            // rejected: "1.2.3" or "1a". Setting Handled to true drops the keystroke.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
        protected void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Marks the click handled so it does not bubble on to parent elements.
            e.Handled = true;
            Button button = sender as Button;
            // The picked action works on the row's order, and the menu reads the view model's actions.
            viewModel.SelectedOrder = button.DataContext as CustomerOrder;
            // The menu is one shared resource, so its DataContext and PlacementTarget are reset on
            // every click to show it at this button.
            ContextMenu cm = this.FindResource("cmButton") as ContextMenu;
            cm.DataContext = viewModel;
            cm.PlacementTarget = button;
            cm.IsOpen = true;
        }

    }
}
