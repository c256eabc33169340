/*
 * Shows archived events in one of two grids, BanquetManager or OnlineEvent, chosen by the view
 * model's Iscolmn flag, and loads further pages when the visible grid is scrolled to its bottom.
 * The constructor sets a fresh ArchiveEventViewModel so the XAML has a DataContext while it loads,
 * and the MEF import later replaces it through the viewModel setter. Delete clicks pass the
 * button's Tag to the view model's DeleteEventCommand.
 */
namespace POSApp.Views.EventManager
{
    using POSApp.Controls;
    using POSApp.ViewModels.EventManager;
    using Microsoft.Practices.Prism.Events;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Interaction logic for ArchiveEventView.xaml
    /// </summary>
    [Export]
    public partial class ArchiveEventView : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Copy of viewModel.Iscolmn, refreshed on each scroll event; true selects the
        /// BanquetManager grid.
        /// </summary>
        bool Iscolmn;
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public ArchiveEventView()
        {
            this.DataContext = new ArchiveEventViewModel();
            this.InitializeComponent();
        }
        [Import]
        public ArchiveEventViewModel viewModel
        {
            get => DataContext as ArchiveEventViewModel;
            set
            {
                this.DataContext = value;
            }
        }
        private void DataGrid_ScrollChanged(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(BanquetManager);
            Iscolmn = viewModel.Iscolmn;
            // When Iscolmn is false, OnlineEvent is shown; when it is true, BanquetManager is
            // shown. The scroll position is then read from whichever grid is now visible.
            if (Iscolmn != true)
            {
                BanquetManager.Visibility = Visibility.Collapsed;
                OnlineEvent.Visibility = Visibility.Visible;
            }
            else
            {
                BanquetManager.Visibility = Visibility.Visible;
                OnlineEvent.Visibility = Visibility.Collapsed;
            }
            if (BanquetManager.Visibility == Visibility.Visible)
            {
                scrollViewer = GetVisualChild<ScrollViewer>(BanquetManager);
            }
            else
            {
                scrollViewer = GetVisualChild<ScrollViewer>(OnlineEvent);
            }

            double verticalOffset = scrollViewer.VerticalOffset;
            // Furthest offset the viewport can reach: with ExtentHeight 1200 and ViewportHeight
            // 400, the bottom is at 800.
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;


            // Asks for the next page when the grid is scrolled exactly to the bottom, or when the
            // content is shorter than the viewport (a negative maximum), and only while
            // CurrentPage is below TotalPages.
            if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
            {
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                }
            }
        }

        /// <summary> 
        /// Finds a Child of a given item in the visual tree.  
        /// </summary> 
        /// <param name="parent">A direct parent of the queried item.</param> 
        /// <typeparam name="T">The type of the queried item.</typeparam>  
        /// <returns>The first child item that matches the submitted type parameter. 
        /// If no matching item can be found, null is returned.</returns> 
        private static T GetVisualChild<T>(DependencyObject parent) where T : System.Windows.Media.Visual
        {
            // Depth-first search: each child is tested, then its subtree, and the first match ends
            // the loop. The search returns default(T), which is null, when nothing matches.
            T child = default(T);
            int numVisuals = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                System.Windows.Media.Visual v = (System.Windows.Media.Visual)System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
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
         

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            RadButton button = sender as RadButton;
            if (button != null)
            {
                // The button's Tag becomes the command parameter; senders that are not RadButtons
                // are ignored.
                viewModel.DeleteEventCommand.Execute(button.Tag);
            }
        }
    }
}
