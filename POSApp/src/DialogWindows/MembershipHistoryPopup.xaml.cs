/*
 * Shows one member's membership history in a popup whose MembershipHistoryViewModel is built from
 * the given summary and view type and held as DataContext. Local page counters are seeded from the
 * view model and then moved by the grid's scroll handler. Scrolling the grid to the bottom asks
 * the view model for the next page. The date pickers store the chosen range in fields. The split
 * button is remembered when its dropdown opens, so that picking a list item can close it again.
 */
using Microsoft.Win32;
using POSApp.Common;
using POSApp.Controls;
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using POSApp.ViewModels.Report;
using System;
using System.ComponentModel.Composition;
using System.Printing;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;
using POSApp.Helpers;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for MembershipHistoryPopup.xaml
    /// </summary>
    [Export]
    public partial class MembershipHistoryPopup : Window
    {
        #region "Fields"
       
        /// <summary>
        /// Set only in RadSplitButton_DropDownOpened, so ListBox_SelectionChanged needs that
        /// dropdown to have opened first.
        /// </summary>
        private RadSplitButton spltBtn;
        /// <summary>
        /// Local copy of the view model's page number, seeded in the constructor and moved by the
        /// scroll handler.
        /// </summary>
        private int currentpage=0;
        private DateTime? selectedFromDate;
        private DateTime? selectedToDate;
        # endregion
        private bool IsControlLoaded { get; set; }
        int totalpages = 1;

        #region "Constructors"
        public MembershipHistoryPopup(POSApp.Data.DataModels.Report.MembershipSummary selectedMemberView, string viewType)
        {
            InitializeComponent();
            // DataContext must be set first, because the viewModel property used on the next lines
            // reads it.
            DataContext = new MembershipHistoryViewModel(selectedMemberView , viewType);
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
           
        }


        #endregion

        #region "Properties"

        [Import]
        public MembershipHistoryViewModel viewModel
        {
            get { return (this.DataContext as MembershipHistoryViewModel); }
            set { this.DataContext = value; }
        }

        #endregion

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();

        }

        private void ButtonPrevious_Click(object sender, RoutedEventArgs e)
        {
           

          
        }
        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
           
        }

     

        private void fromDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared picker gives a null string, which Convert.ToDateTime turns into
            // DateTime.MinValue rather than null.
            var fromDateModified = Convert.ToDateTime((sender as DatePicker).SelectedDate?.ToString());
            selectedFromDate = fromDateModified;
        }

        private void toDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            var toDateModified = Convert.ToDateTime((sender as DatePicker).SelectedDate?.ToString());
            selectedToDate = toDateModified;
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

      

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
          
            PrintQueue printQueue = LocalPrintServer.GetDefaultPrintQueue();
            printDialog.PrintQueue = printQueue;            
        }

        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {
        }

        private void RadSplitButton_DropDownOpened(object sender, RoutedEventArgs e)
        {
            spltBtn = sender as RadSplitButton;
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // After closing the dropdown, setting SelectedIndex to -1 fires this handler again,
            // and the -1 check ends that second pass; the reset also lets the same item be chosen
            // again later.
            spltBtn.IsOpen = false;
            ListBox lbx = sender as ListBox;
            if (lbx.SelectedIndex == -1)
                return;
            lbx.SelectedIndex = -1;
        }

        private void ListBoxItem_DropDownChooseStatus(object sender, RoutedEventArgs e)
        {
        }
            private void RadGridViewOrder1_ScrollChanged(object sender, RoutedEventArgs e)
        {
            var scrollViewer = GetVisualChild<ScrollViewer>(RadGridViewOrder1);
            // ShouldScrollToTop works as a one-shot flag: it is cleared, the grid jumps to the
            // top, and no paging happens for this event.
            if (this.viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
                return;
            }

            var currentVerticalOffset = scrollViewer.VerticalOffset;
            // For example, an extent of 1000 and a viewport of 400 give 600, so an offset of 600
            // counts as the bottom; content shorter than the viewport gives a negative value,
            // which is also treated as the bottom.
            var maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

            if (maxVerticalOffset < 0 || currentVerticalOffset == maxVerticalOffset)
            {
                // Scrolled to bottom.

                if (this.viewModel.CurrentPage < this.viewModel.TotalPages)
                {
                    // Runs only while CurrentPage is below TotalPages; for example, page 3 of 3
                    // loads nothing more.
                    this.viewModel.NextPage();
                    currentpage = currentpage + 1;
                }
                return;
            }

            // At the top, only the local counter is lowered, and only when the view model's page
            // is above 1; the view model itself is left unchanged.
            if (currentVerticalOffset == 0)
            {
                // Scrolled to top.
                if (viewModel.CurrentPage > 1)
                {
                    currentpage = currentpage - 1;
                }

            }
        }


        /// <summary>
        /// Searches depth-first, testing each child and then its whole subtree before the next
        /// sibling. It returns the first match, or null when no descendant is of type T.
        /// </summary>
        private static T GetVisualChild<T>(System.Windows.DependencyObject parent) where T : System.Windows.Media.Visual
        {
            T child = default(T);

            var numVisuals = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                var v = (System.Windows.Media.Visual)System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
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

        private void ListBoxItem_DropDownChoosePaymentStatus(object sender, RoutedEventArgs e)
        {
        }
        
    }
}
