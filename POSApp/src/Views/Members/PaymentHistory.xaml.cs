/*
 * Payment history list that loads further pages as the user scrolls. The constructor creates its
 * own PaymentHistoryViewModel and makes it the data context, and a MEF import can later replace it
 * through the setter, which raises PropertyChanged. The scroll handler finds the grid's inner
 * ScrollViewer by searching the visual tree. It scrolls to the top when the view model asks, and
 * it requests the next page at the bottom while CurrentPage is below TotalPages. Pressing Return
 * in the search box copies the text into SearchTerm and runs SearchCommand.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using POSApp.ViewModels.Members;
using POSApp.Extensions;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.ServiceLocation;

namespace POSApp.Views.Members
{
    /// <summary>
    /// Interaction logic for PaymentHistory.xaml
    /// </summary>
    [Export]
    public partial class PaymentHistory : UserControl,INotifyPropertyChanged
    {
        /// <summary>
        /// Local copies of the paging counters, seeded from the view model in the constructor; the
        /// paging checks themselves read the view model's values.
        /// </summary>
        private int? totalpages = 0;
        private int? currentpage = 1;

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public PaymentHistory()
        {
            InitializeComponent();

            viewModel = new PaymentHistoryViewModel();

            DataContext = viewModel;

            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
        }

        [Import]
        public PaymentHistoryViewModel viewModel
        {
            get { return DataContext as PaymentHistoryViewModel; }
            set
            {
                this.DataContext = value;
                RaisePropertyChanged("viewModel");
            }
        }

        private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(DGPaymentHistory);
            // ShouldScrollToTop is a one-shot flag: it is cleared, the list scrolls up, and the
            // method returns so this event is not also treated as reaching an edge.
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
                return;
            }
            double verticalOffset = scrollViewer.VerticalOffset;
            // For example, ExtentHeight 1200 and ViewportHeight 400 give 800, so the bottom is
            // reached at VerticalOffset 800; a negative value also counts as the bottom.
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

            if ((maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset))
            { //end of scroll
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage = currentpage + 1;
                }
            }
            else if (verticalOffset == 0) //top of scroll
            {
                if (viewModel.CurrentPage > 1)
                {
                    currentpage = currentpage - 1;
                }
            }
        }
        /// <summary>
        /// Depth-first search that returns the first T found in child order, or null when the
        /// subtree has none.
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

        private void txtSearchBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var filter = sender as TextBox;
                viewModel.SearchTerm = filter.Text;
                // The view model itself is passed as the command parameter.
                viewModel.SearchCommand.Execute(viewModel);
            }
        }
    }
}
