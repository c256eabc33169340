/*
 * Shows a paged grid of customer orders bound to OnDemandOnlineOrderingViewModel, which serves as
 * the DataContext. Scrolling the grid to its bottom asks the view model for the next page.
 * Double-clicking a row, clicking a row's button or pressing Enter in the search box passes the
 * chosen order or text to view model commands. A numeric text box is limited to a decimal number.
 * The split button is remembered when its drop-down opens, so a list selection can later close it.
 */
using POSApp.Data;
using POSApp.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.Views
{
    [Export]
    public partial class OnDemandOnlineOrderingView : System.Windows.Controls.UserControl, IPartImportsSatisfiedNotification
    {
        private RadSplitButton spltBtn;
        private bool IsControlLoaded { get; set; }

        /// <summary>
        /// The DataContext is the only store, so each assignment replaces what the bindings see,
        /// whether it comes from the constructor or from an import.
        /// </summary>
        [Import]
        public OnDemandOnlineOrderingViewModel viewModel
        {
            get { return this.DataContext as OnDemandOnlineOrderingViewModel; }
            set
            {
                this.DataContext = value;
            }
        }

        private DateTime? selectedFromDate;
        private DateTime? selectedToDate;

        int totalpages = 1;
        int currentpage;
        public OnDemandOnlineOrderingView()
        {
            InitializeComponent();
            viewModel = new OnDemandOnlineOrderingViewModel();
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
        }

        void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollview = GetVisualChild<ScrollViewer>(RadGridViewOrder);
            double verticalOffset = Math.Ceiling(scrollview.VerticalOffset);
            // Both offsets are rounded up so fractional pixels still count as the bottom. For
            // example, an extent of 1000 and a viewport of 399.2 give a limit of 600, and an
            // offset of 599.6 rounds to 600, which loads the next page. A negative limit means the
            // content fits without scrolling.
            double verticalmaxval = scrollview.ExtentHeight - Math.Ceiling(scrollview.ViewportHeight);
            if (verticalmaxval < 0 || verticalOffset >= verticalmaxval)
            {
                // No more pages are requested once the last one has been loaded.
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage++;
                }
            }
            else
            {

                if (verticalOffset == 0)
                {
                    if (viewModel.CurrentPage > 1)
                    {
                        currentpage--;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search: each child is tested, then its own subtree, before the next sibling
        /// is tried, so a match deep inside an earlier child wins over a later direct child.
        /// Returns null when nothing matches.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : System.Windows.Media.Visual
        {
            T child = null;
            int TotalnoOfChild = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < TotalnoOfChild; i++)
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

        private void ButtonPrevious_Click(object sender, RoutedEventArgs e)
        {
        }

        private void RadGridViewOrder_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on empty panel space, rather than on a row, is ignored.
            if (e.OriginalSource.GetType() == typeof(VirtualizingStackPanel))
                return;

            var selectedItem = (POSApp.Data.DataModels.CustomerOrder)RadGridViewOrder.SelectedItem;
            if (selectedItem == null)
                return;
            // Receipts open only when the ShowReceipts setting is Visible.
            if (ApplicationData.Instance.ShowReceipts == Visibility.Visible)
            {
                viewModel.OpenReceiptCommand.Execute(selectedItem);
            }
        }

        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {

        }

        private void fromDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared picker gives a null date, which is stored as null.
            DateTime? selectedDateFrom = (sender as DatePicker).SelectedDate;
            selectedFromDate = selectedDateFrom;
        }

        private void toDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {

            DateTime? selectedDateTo = (sender as DatePicker).SelectedDate;
            selectedToDate = selectedDateTo;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // spltBtn is set only by RadSplitButton_DropDownOpened, so this relies on the
            // drop-down having opened first.
            spltBtn.IsOpen = false;
            var selectedItem = sender as ListBox;
            if (selectedItem.SelectedIndex == -1)
                return;

            // Clearing the selection raises this handler again, which then returns at the -1
            // check; clearing it lets the same entry be chosen again next time.
            selectedItem.SelectedIndex = -1;
        }

        private void RadSplitButton_DropDownOpened(object sender, RoutedEventArgs e)
        {
            spltBtn = sender as RadSplitButton;
        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var tb = sender as TextBox;
                // SearchText is set before the command runs, so the search uses the text just
                // typed.
                viewModel.SearchText = tb.Text;
                viewModel.SearchCommand.Execute(viewModel);
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
                // The text is tested as it would read with the new characters inserted at the
                // caret, and input is blocked when it fails. For example, "12" plus "." gives
                // "12." and is allowed, while "1.2" plus "." gives "1.2." and is rejected.
                e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));

        }

        protected void Button_Click(object sender, RoutedEventArgs e)
        {
            // Marking the click handled stops it from bubbling further up, for example to the grid
            // row.
            e.Handled = true;
            var button = sender as System.Windows.Controls.Button;
            // The button's DataContext is its row's order, which becomes the target of the menu's
            // commands.
            viewModel.SelectedOrder = button.DataContext as POSApp.Data.DataModels.CustomerOrder;
            ContextMenu contextMenu = this.FindResource("cmButton") as ContextMenu;
            // A context menu sits outside the visual tree and does not inherit the view's
            // DataContext, so it is set here.
            contextMenu.DataContext = viewModel;
            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }
    }
}
