/*
 * Code-behind for a MEF-exported membership type change report that offers scroll paging and an
 * Enter-key search. The constructor sets a new view model as DataContext and seeds a local page
 * counter from it. The scroll handler finds the grid's ScrollViewer, honours a one-shot
 * scroll-to-top request, and fetches the next page from the view model at the bottom. The key
 * handler copies the search box text into the view model and runs its search command.
 */
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class MembershipTypeChangeView
    {
        [Import]
        public MembershipTypeChangeViewModel ViewModel
        {
            get => DataContext as MembershipTypeChangeViewModel;
            set => DataContext = value;
        }

        /// <summary>
        /// A local copy of the page position, seeded from the view model and moved by scrolling,
        /// while the paging decisions use the view model's own CurrentPage.
        /// </summary>
        private long currentpage = 0;
        public MembershipTypeChangeView()
        {
            InitializeComponent();
            ViewModel = new MembershipTypeChangeViewModel();
            currentpage=ViewModel.CurrentPage;
        }

        private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(Datagrid);
            // The flag is cleared before ScrollToTop, so the request is consumed once and paging
            // is skipped for this event.
            if (ViewModel.ShouldScrollToTop)
            {
                ViewModel.ShouldScrollToTop = false;
                scrollViewer.ScrollToTop(); 
                return;
            }

            double verticalOffset = scrollViewer.VerticalOffset;
            // The value goes negative when the rows do not fill the viewport; for example, an
            // extent of 200 in a viewport of 400 gives -200, so a short page still pulls in the
            // next one.
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
        

            // This is an exact comparison of doubles; for example, at CurrentPage 2 of TotalPages
            // 4, landing exactly at the end requests the next page.
            if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
            {
                if (ViewModel.CurrentPage < ViewModel.TotalPages)
                {
                   
                    ViewModel.GetNextPage();
                    currentpage = currentpage + 1;
                }
                // Scrolled to bottom
            }
            else if (verticalOffset == 0)
            {
               
                // Scrolling to the top lowers only the local counter, and no earlier page is
                // loaded.
                if (ViewModel.CurrentPage > 1)
                {
                    currentpage = currentpage - 1;
                }
                // Scrolled to top
            }
        }

        /// <summary>
        /// Searches depth-first and returns the first T found in child order, or null.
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



        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter triggers a search, and the text is copied first so the command runs with
            // the latest input.
            if (e.Key == Key.Return)
            {
                var textBox = sender as TextBox;
                ViewModel.SearchText= textBox.Text;
                // The view model itself is passed as the command parameter.
                ViewModel.SearchCommand.Execute(ViewModel);
            }
        }

    }
}
