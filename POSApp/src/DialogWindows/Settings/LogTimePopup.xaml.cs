/*
 * Code-behind for a dialog that shows user log times page by page. The constructor builds
 * LogTimePopupViewModel from the given object and copies its paging state. As the list scrolls,
 * the handler finds the ScrollViewer inside UserLogTime and asks the view model for the next page
 * when the bottom is reached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel.Composition;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Windows.Controls.Primitives;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for LogTimePopup.xaml
    /// </summary>
    public partial class LogTimePopup : Window
    {
        private object obj;
        /// <summary>
        /// Local copies of the view model's paging state, taken at construction. The scroll handler
        /// adjusts currentpage, but it makes its decisions from the view model's CurrentPage and
        /// TotalPages.
        /// </summary>
        private int totalpages = 1, currentpage;

        public LogTimePopup(object obj)
        {
            InitializeComponent();
            viewModel = new LogTimePopupViewModel(obj);
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
        }

        [Import]
        public LogTimePopupViewModel viewModel
        {
            get
            {
                return this.DataContext as LogTimePopupViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The ScrollViewer is looked up on every scroll event by walking UserLogTime's visual
            // tree.
            ScrollViewer scr = GetVisualChild<ScrollViewer>(UserLogTime);

            double verticlscrollpos = scr.VerticalOffset;
            // Example: ExtentHeight 1200 and ViewportHeight 400 give 800, so an offset of 800
            // means the last row is in view. A negative value means the content is shorter than
            // the viewport.
            double maxscroll = scr.ExtentHeight - scr.ViewportHeight;

            // With no scrollbar (maxscroll below zero), the next page is also requested, letting a
            // short list keep filling until it scrolls or runs out of pages.
            if (maxscroll == verticlscrollpos || maxscroll < 0)
            {
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage++;
                }
            }
            else if (verticlscrollpos == 0)
            {
                // Scrolling back to the top only decrements the local counter; no page is
                // reloaded.
                if (viewModel.CurrentPage > 1)
                {
                    currentpage--;
                }
            }
        }
        /// <summary>
        /// Depth-first search returning the first visual of type T under parent, checking each
        /// child before its descendants; returns null when none exists.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : System.Windows.Media.Visual
        {
            T child = default(T);
            int numVisuals = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual vchild = (Visual)System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                child = vchild as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(vchild);
                }
                if (child != null)
                    break;
            }
            return child;
        }
    }
}
