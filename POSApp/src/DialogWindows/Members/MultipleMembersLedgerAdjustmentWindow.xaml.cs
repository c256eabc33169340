/*
 * Window for adjusting the ledgers of several members, listing customers in one grid and chosen
 * customers in another. It creates its view model with a reference to itself and keeps it as
 * DataContext. Pressing Enter in the search box runs a search, and checkbox changes pass the row's
 * CourseCustomer to the check or uncheck command. Scrolling either grid to its bottom loads the
 * next page through the view model's shared page counters, unless the view model has raised a
 * scroll-to-top flag. The window re-centres itself in the work area whenever its size changes.
 */
using POSApp.ViewModels.Members;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using Xceed.Wpf.Toolkit;

namespace POSApp.DialogWindows.Members
{
    public partial class MultipleMembersLedgerAdjustmentWindow : Window
    {
        public MultipleMembersLedgerAdjustmentWindow()
        {
            // Created before InitializeComponent, so bindings see the view model when the XAML
            // loads.
            viewModel = new MultipleMembersLedgerAdjustmentViewModel(this);
            InitializeComponent();
        }
        [Import]
        public MultipleMembersLedgerAdjustmentViewModel viewModel
        {
            get { return this.DataContext as MultipleMembersLedgerAdjustmentViewModel; }
            set { this.DataContext = value; }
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
        private void ddlClassTypeGeneral_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Telerik.Windows.Controls.RadComboBox comboBox = sender as Telerik.Windows.Controls.RadComboBox;
            //Opens the dropdown when an arrow key is pressed
            if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Left || e.Key == Key.Right)
            {
                // Handled is left unset, so the arrow key still reaches the combo box after the
                // list opens.
                if (!comboBox.IsDropDownOpen)
                {
                    comboBox.IsDropDownOpen = true;
                }
            }
        }

        #region datagrid scroll and load event
        /// <summary>
        /// To get the row number corresponding with the visible item on the Datagrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            int iRowNo = e.Row.GetIndex();
            // Index becomes the page holding the row, ceil(row / pageSize). With pageSize 20, row
            // 20 gives 1 and row 21 gives 2. pageSize must not be zero, because decimal division
            // by zero throws.
            viewModel.Index = Convert.ToInt16(Math.Ceiling(Convert.ToDecimal(iRowNo) / Convert.ToDecimal(viewModel.pageSize)));
            // Row 0 yields page 0, so it is raised to page 1 whenever the list has items.
            if (viewModel.Index == 0 && viewModel.CourseCustomerList.Count > 0)
            {
                viewModel.Index = 1;
            }
        }

        /// <summary>
        /// To get the last visible child of the datagrid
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
                    // A child that is not T is searched recursively before its next sibling. The
                    // first match in depth-first order is returned, or null if there is none.
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        ///<summary>
        ///To retrieve records when user reaches the end of datagrid.
        ///</summary>       
        private void DataGrid_CustomerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The grid's ScrollViewer is looked up in its visual tree on every scroll event.
            var dataGridDataScrollViewer = GetVisualChild<ScrollViewer>(radgridview);
            if (viewModel.CustomerShouldScrollToTop)
            {
                // The flag is cleared first, so the ScrollChanged raised by ScrollToTop goes on to
                // the normal bottom check. An empty or null list also resets Index to 0.
                viewModel.CustomerShouldScrollToTop = false;
                if (viewModel.CourseCustomerList == null || viewModel.CourseCustomerList.Count == 0)
                {
                    viewModel.Index = 0;
                }
                dataGridDataScrollViewer.ScrollToTop();
                return; // if we just scrolled to the top, then we don't need to do any other work here
            }

            double currentVerticalPosition = dataGridDataScrollViewer.VerticalOffset;
            // The maximum offset is extent minus viewport. With extent 1000 and viewport 400 it is
            // 600, so offset 600 counts as the bottom. A negative value means the rows do not fill
            // the view.
            double maxVerticalPosition = dataGridDataScrollViewer.ExtentHeight - dataGridDataScrollViewer.ViewportHeight;
            if ((maxVerticalPosition < 0 || currentVerticalPosition == maxVerticalPosition))
            {
                // IsBusy stops another page from being requested while one is loading, and no page
                // is requested once the last page is reached.
                if (!viewModel.IsBusy && viewModel.CustomerCurrentPage < viewModel.CustomerTotalPages)
                {
                    viewModel.currentPage += 1;
                    viewModel.GetNextPage();
                }
            }
        }

        private void DataGrid_SelectedCustomerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Same paging logic for the selected-customer grid. It advances the same currentPage
            // and calls the same GetNextPage as the customer grid.
            var dataGridDataScrollViewer = GetVisualChild<ScrollViewer>(radgridview_forSelectedCustomer);
            if (viewModel.SelectedCustomerShouldScrollToTop)
            {
                viewModel.SelectedCustomerShouldScrollToTop = false;
                if (viewModel.CourseCustomerList == null || viewModel.SelectedCourseCustomerList.Count == 0)
                {
                    viewModel.Index = 0;
                }
                dataGridDataScrollViewer.ScrollToTop();
                return; // if we just scrolled to the top, then we don't need to do any other work here
            }

            double currentVerticalPosition = dataGridDataScrollViewer.VerticalOffset;
            double maxVerticalPosition = dataGridDataScrollViewer.ExtentHeight - dataGridDataScrollViewer.ViewportHeight;
            if ((maxVerticalPosition < 0 || currentVerticalPosition == maxVerticalPosition))
            {
                if (!viewModel.IsBusy && viewModel.CustomerCurrentPage < viewModel.CustomerTotalPages)
                {
                    viewModel.currentPage += 1;
                    viewModel.GetNextPage();
                }
            }
        }
        #endregion

        /// <summary>
        /// To set the window to center of the display
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var window = (Window)sender;

            // Manual placement lets Left and Top take effect. For example, a 1920-wide work area
            // at 0 with an 800-wide window gives Left 560.
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = (SystemParameters.WorkArea.Width - window.ActualWidth) / 2 + SystemParameters.WorkArea.Left;
            window.Top = (SystemParameters.WorkArea.Height - window.ActualHeight) / 2 + SystemParameters.WorkArea.Top;
        }

        /// <summary>
        /// To select the checkbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbkSelect_Checked(object sender, RoutedEventArgs e)
        {
            // Tag carries the row's CourseCustomer; the cast throws if Tag holds any other type.
            var selectedCustomer = (CourseCustomer)((CheckBox)sender).Tag;
            viewModel.CheckedCommand.Execute(selectedCustomer);
        }

        /// <summary>
        /// To unselect the checkbox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbkSelect_Unchecked(object sender, RoutedEventArgs e)
        {
            var selectedCustomer = (CourseCustomer)((CheckBox)sender).Tag;
            viewModel.UncheckedCommand.Execute(selectedCustomer);
        }

        private void txtSearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // SearchText is copied from the box just before the command runs, so the search
                // uses the text present when Enter was pressed.
                TextBox text = sender as TextBox;
                viewModel.SearchText = text.Text;
                viewModel.SearchCommand.Execute(viewModel);
            }
        }
    }
}
