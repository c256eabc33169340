/*
 * Code-behind for a MEF-exported member activity report that loads further pages as the user
 * scrolls down. The scroll handler finds the grid's inner ScrollViewer with a depth-first visual
 * tree search. When the bottom is reached, it advances the view model's page counter and then asks
 * the view model to load activities.
 */
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class MemberActivityReportView
    {
        [Import]
        public MemberActivityReportViewModel ViewModel
        {
            get => DataContext as MemberActivityReportViewModel;
            set => DataContext = value;
        }



        private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(TeeDatagrid);

            // A load starts only on a real vertical move, when no load is running, when pages
            // remain, and when the offset equals ScrollableHeight; for example, page 3 of 5
            // scrolled to the bottom moves on to page 4.
            if (e.VerticalChange != 0 && !ViewModel.IsBusy && ViewModel.page < ViewModel.TotalPages && scrollViewer.ScrollableHeight - e.VerticalOffset == 0)
            {
                // The page number is raised before LoadActivities, so the view model loads using
                // the new page number.
                ViewModel.page++;
                ViewModel.LoadActivities();
            }
        }

        /// <summary>
        /// Searches depth-first, testing each child and then that child's subtree, and returns the
        /// first match in that order; it returns null if none exists.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : System.Windows.Media.Visual
        {
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < numVisuals; i++)
            {
                System.Windows.Media.Visual v = (System.Windows.Media.Visual)VisualTreeHelper.GetChild(parent, i);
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

        public MemberActivityReportView()
        {
            InitializeComponent();
        }
    }
}
