/*
 * Code-behind for a tee booking and cancellation report whose view model is supplied by MEF import
 * into DataContext. When the TeeDatagrid scrolls vertically to its very bottom, the handler
 * increments the view model's page number and then calls LoadTee. This is skipped while the view
 * model reports it is busy or once the last page is reached.
 */
using POSApp.ViewModels.Report;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for TeeBookingNCancellationReport.xaml
    /// </summary>
    [Export]
    public partial class TeeBookingNCancellationReport : UserControl
    {
        /// <summary>
        /// Gets and sets TeeBookingNCancellationViewModel View using DataContext
        /// </summary>
        [Import]
        public TeeBookingNCancellationViewModel viewModel
        {
            set
            {
                this.DataContext = value;
            }
            get
            {
                return this.DataContext as TeeBookingNCancellationViewModel;
            }
        }

        public TeeBookingNCancellationReport()
        {
            InitializeComponent();
        }
        private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(this.TeeDatagrid);

            // Events with no vertical change, such as horizontal scrolling or a change in extent
            // after rows load, are ignored, so growing the grid does not by itself start another
            // load.
            if (e.VerticalChange != 0)
            {
                // This is the remaining distance to the bottom; for example, a scrollable height
                // of 600 and an offset of 600 give 0.
                var verticalOffset = scrollViewer.ScrollableHeight - e.VerticalOffset;

                if (verticalOffset == 0)
                {
                    // The busy check stops repeated scroll events from advancing the page again
                    // while a load is running.
                    if (!this.viewModel.IsBusy)
                    {
                        if (viewModel.page < viewModel.TotalPages)
                        {
                            this.viewModel.page++;
                            viewModel.LoadTee();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first lookup of the first descendant of type T, returning null when none is found.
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
    }
}
