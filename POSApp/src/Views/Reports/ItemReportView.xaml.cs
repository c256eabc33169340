/*
 * Item report grid that loads more pages as the user scrolls. The constructor creates the view
 * model and makes it the DataContext. Scroll events find the grid's inner ScrollViewer, carry out
 * a one-shot scroll-to-top request from the view model, and ask it for the next page when the
 * bottom is reached. Pressing Enter in the search box pushes the typed text to the view model and
 * runs its filter command.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using POSApp.ViewModels.Report;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for ItemReportView.xaml
    /// </summary>
    [Export]
    public partial class ItemReportView : UserControl
    {
        public ItemReportView()
        {
            InitializeComponent();
            // Gives the control a DataContext at construction; if MEF later sets the import, the
            // composed instance replaces this one.
            viewModel=new  ItemReportViewModel();
            this.currentpage = viewModel.CurrentPage;
            this.totalpages = viewModel.TotalPages;
        }

        [Import]
        public ItemReportViewModel viewModel
        {
            get => DataContext as ItemReportViewModel;
            set => DataContext = value;
        }
        private int currentpage;
        private int totalpages = 1;

        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(SalesReportDG);

            // The flag is cleared before scrolling so that the ScrollChanged raised by ScrollToTop
            // does not run this branch again.
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
                return;
            }

            double verticalOffset = scrollViewer.VerticalOffset;

            // Example: an extent of 1200 and a viewport of 400 give 800, so a page loads once the
            // offset is exactly 800. A negative value means the rows do not fill the viewport, and
            // that also loads the next page.
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

            if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
            {
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage++;
                }
            }
            else if (verticalOffset == 0)
            {
                if (viewModel.CurrentPage > 1)
                {
                    currentpage--;
                }
            }
        }

        /// <summary>
        /// Depth-first search that returns the first descendant of type T, or null when there is
        /// none.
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
            if (e.Key == Key.Return)
            {
                var watermarkTextBox = sender as Xceed.Wpf.Toolkit.WatermarkTextBox;

                // Update ViewModel's SearchText property with the current text in the text box
                viewModel.SearchText = watermarkTextBox.Text;

                // Perform the search logic here
                viewModel.FilterCommand.Execute(viewModel);
            }
        }
    }
}
