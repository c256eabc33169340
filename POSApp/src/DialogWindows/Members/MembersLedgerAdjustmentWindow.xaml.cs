/*
 * A member-selection window for ledger adjustments, showing a paged, searchable grid of
 * CourseCustomer rows from a MembersLedgerAdjustmentViewModel. Scrolling to the bottom asks the
 * view model for the next page. Row loading keeps the view model's page Index in step with the
 * rows being realised. Checkbox, search and header events are translated into view-model commands.
 */
using Microsoft.Practices.ServiceLocation;
using POSApp.ViewModels.Members;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.Events;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for MembersLedgerAdjustmentWindow.xaml
    /// </summary>
    public partial class MembersLedgerAdjustmentWindow : Window
    {
        public MembersLedgerAdjustmentWindow()
        {
            this.viewModel = new MembersLedgerAdjustmentViewModel(this);
            InitializeComponent();
        }


        [Import]
        public MembersLedgerAdjustmentViewModel viewModel
        {
            get { return DataContext as MembersLedgerAdjustmentViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void SaveLedgerAdjustmentBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Arrow keys open a closed drop-down; the event is not marked handled, so the combo box
        /// still processes the key.
        /// </summary>
        private void ddlClassTypeGeneral_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var comboBox = sender as Telerik.Windows.Controls.RadComboBox;

            if (e.Key == Key.Down
                || e.Key == Key.Up
                || e.Key == Key.Left
                || e.Key == Key.Right)
            {
                if (!comboBox.IsDropDownOpen)
                {
                    // Open DropDown
                    comboBox.IsDropDownOpen = true;
                }
            }
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var rowId = e.Row.GetIndex();
            // Index is the row index divided by pageSize and rounded up. With pageSize 20, row 0
            // gives 0, row 20 gives 1 and row 21 gives 2. Convert.ToInt16 throws OverflowException
            // above 32767.
            viewModel.Index = (Convert.ToInt16(Math.Ceiling(Convert.ToDecimal(rowId) / Convert.ToDecimal(viewModel.pageSize))));
            // Row 0 would otherwise report page 0 while data is present.
            if (viewModel.Index == 0 && viewModel.CourseCustomerList.Count > 0)
            {
                viewModel.Index = 1;
            }
        }

        /// <summary>
        /// Depth-first search that descends into each child before trying its next sibling. It
        /// returns the first visual of type T, or null when there is none.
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

        private void DataGrid_CustomerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = GetVisualChild<ScrollViewer>(radgridview);

            // A one-shot flag set by the view model; clearing it first means the scroll caused by
            // ScrollToTop does not trigger it again.
            if (viewModel.CustomerShouldScrollToTop)
            {
                viewModel.CustomerShouldScrollToTop = false;
                if (viewModel.CourseCustomerList == null || viewModel.CourseCustomerList.Count == 0)
                {
                    viewModel.Index = 0;
                }
                scrollViewer.ScrollToTop();
            }
            else
            {
                var verticalOffset = scrollViewer.VerticalOffset;
                var maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

                // A negative maximum means the content is shorter than the viewport, so no scroll
                // can ever reach the bottom; that case also loads the next page.
                if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
                {
                    if (!viewModel.IsBusy)
                    {
                        // A null total page count counts as 0, which blocks paging. IsBusy
                        // prevents a second request while one is in flight.
                        if (viewModel.CustomerCurrentPage < (viewModel.CustomerTotalPages ?? 0))
                        {
                            viewModel.currentPage = viewModel.currentPage + 1;
                            viewModel.GetNextPage();
                        }
                    }
                }
            }

        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Window win = (Window)sender;
            win.WindowStartupLocation = WindowStartupLocation.Manual;
            // Re-centres the window in the work area on each resize. For example, a work area 1920
            // wide at left 0 with an 800-wide window gives Left = 560.
            win.Left = ((SystemParameters.WorkArea.Width - win.ActualWidth) / 2) + SystemParameters.WorkArea.Left;
            win.Top = ((SystemParameters.WorkArea.Height - win.ActualHeight) / 2) + SystemParameters.WorkArea.Top;
        }
        private void cbkSelect_Checked(object sender, RoutedEventArgs e)
        {
            // Each row checkbox carries its CourseCustomer in Tag, and that object is passed to
            // the command.
            var model = (CourseCustomer)((CheckBox)sender).Tag;
            viewModel.CheckedCommand.Execute(model);
        }

        private void cbkSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            var model = (CourseCustomer)((CheckBox)sender).Tag;
            viewModel.UncheckedCommand.Execute(model);
        }


        private void txtSearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var textBox = sender as TextBox;
                // SearchText is copied from the box before the command runs, so the search uses
                // exactly the text present when Return was pressed.
                viewModel.SearchText = textBox.Text;
                viewModel.SearchCommand.Execute(viewModel);
            }
        }

        private void cbkSelect_HeaderChecked(object sender, RoutedEventArgs e)
        {
            viewModel.SelectedAllMemberCommand.Execute(viewModel);
        }

        private void cbkSelect_HeaderUnChecked(object sender, RoutedEventArgs e)
        {
            viewModel.UnSelectedAllMemberCommand.Execute(viewModel);
        }
    }
}
