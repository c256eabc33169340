/*
 * Lists a member's invoices in a grid backed by an InvoiceViewModel and loads more pages as the
 * grid is scrolled to its end. The scroll handler finds the grid's inner ScrollViewer through a
 * recursive visual-tree search. It carries out a one-shot scroll-to-top request from the view
 * model, and otherwise asks for the next page while pages remain. Each row's split button is
 * remembered when its drop-down opens. A choice from its list then closes that drop-down, and only
 * the download action is passed to the view model.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Members;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;
namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for InvoicesPopup.xaml
    /// </summary>
    public partial class InvoicesPopup : Window
    {
        #region Private variables

        Membership selectedMember;
        private int totalpages = 1;
        public Membership SelectedMember { get => selectedMember; set => selectedMember = value; }
        int currentpage;
        #endregion
        public InvoicesPopup(Membership selectedMember)
        {
            InitializeComponent();
            SelectedMember = selectedMember;
            viewModel = new InvoiceViewModel(SelectedMember);
            // Paging state is copied from the view model once here; afterwards only currentpage
            // changes, in the scroll handler.
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
            this.DataContext = viewModel;
        }



        #region Properties

        /// <summary>
        /// Specifies the view model for this view
        /// </summary>
        public InvoiceViewModel viewModel { get; set; }

        #endregion

        #region Event Handlers

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }



        #endregion
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {


            ScrollViewer scr = GetVisualChild<ScrollViewer>(this.InvoiceDataGrid);
            // A pending scroll-to-top request is used only once: the flag is cleared, the viewer
            // moves to the top, and the handler returns without paging.
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scr.ScrollToTop();
                return;
            }
            var verticalOffset = scr.VerticalOffset;
            var maxVerticalOffset = scr.ExtentHeight - scr.ViewportHeight;


            // A negative maximum means all rows fit without scrolling, so this counts as the end.
            // For example, with CurrentPage 1 and TotalPages 3, reaching the bottom requests page
            // 2.
            if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
            {
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage++;
                }
                return;
            }

            if (verticalOffset == 0)
            {
                if (viewModel.CurrentPage > 1)
                {
                    currentpage--;
                }
            }
        }
        /// <summary>
        /// Searches the visual tree below parent depth-first and returns the first descendant of
        /// type T, or null when there is none.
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
        RadSplitButton spltBtn;
        private void RadSplitButton_DropDownOpened(object sender, RoutedEventArgs e)
        {
            spltBtn = sender as RadSplitButton;
        }
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            spltBtn.IsOpen = false;
            ListBox lb = sender as ListBox;
            if (lb.SelectedIndex == -1)
            {
                return;
            }
            else
            {
                object selectedItem = lb.SelectedItem;
                // Selection is reset to -1 so the same action can be chosen again. The reset
                // raises this handler again, which then returns at the -1 check.
                lb.SelectedIndex = -1;
                // Only the action with Id 1 (Download) is forwarded to the view model; other
                // actions just close the drop-down.
                if (selectedItem != null && ((ActionStatus)selectedItem).Id == 1)
                {
                    viewModel.SelectedActionItem = (ActionStatus)selectedItem;
                }
            }
        }
    }
}
