using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for ReserveTeeView.xaml
    /// </summary>
    public partial class ReserveTeeView : UserControl
    {
        private void radgridview_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            Telerik.Windows.Controls.RadGridView radGridView = (Telerik.Windows.Controls.RadGridView)sender;

            GridViewScrollViewer scrollViewer = radGridView.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();

            double verticalOffset = scrollViewer.VerticalOffset;
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

            // Fires when scrolled to the bottom, to within a pixel. If the extent equals the
            // viewport, both values are zero and a page loads without any scroll.
            if (System.Math.Abs(maxVerticalOffset - verticalOffset) < 1)
            {
                PlayerDetail playerDetailViewModel = (PlayerDetail)radGridView.DataContext;
                int? currentPage = playerDetailViewModel.CurrentPage;
                int? totalPages = playerDetailViewModel.TotalPages;

                // A comparison involving a null page count is false in C#, so unknown paging never
                // loads. It stops once the current page reaches the total.
                if (currentPage < totalPages && (currentPage != null && totalPages != null))
                {
                    // The page number advances before loading.
                    playerDetailViewModel.SetNextPageToLoad();
                    playerDetailViewModel.LoadNextPage();
                }
            }
        }
    }
}
