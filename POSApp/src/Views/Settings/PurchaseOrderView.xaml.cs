/*
 * A purchase order settings view that pages its vendor list on demand: when the dgVendors grid is
 * scrolled to the bottom, or its rows fit without scrolling, the next page is requested from the
 * view model held in DataContext. A recursive visual-tree search finds the grid's inner
 * ScrollViewer for the offset check. Button context menus are opened in code and given the view's
 * DataContext, because menus shown in a popup do not pick it up from the button's tree.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using POSApp.Controls;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for PurchaseOrderView.xaml
    /// </summary>
    [Export]
    public partial class PurchaseOrderView:IPartImportsSatisfiedNotification
    {
        public PurchaseOrderView()
        {
            InitializeComponent();
            
        }

        [Import] 
        
        public PurchaseOrderViewModel viewModel
        {

            get { return DataContext as PurchaseOrderViewModel; }

            set { DataContext = value; }

        }

        public void OnImportsSatisfied()
        {

        }

        private void dgVendors_ScrollChanged(object sender, RoutedEventArgs e)
        {
            // The ScrollViewer is looked up again on every event, taking the first one found
            // depth-first inside dgVendors.
            var datagride = GetVisualChild<ScrollViewer>(dgVendors);
            double offset = datagride.VerticalOffset;
            // Scrollable range: with ExtentHeight 1000 and ViewportHeight 400 it is 600, so an
            // offset of 600 means the bottom is reached; a negative value means all rows already
            // fit.
            double totalHeight = datagride.ExtentHeight - datagride.ViewportHeight;
            // If it's not the scrolltop and at the bottom of data grid
            if (totalHeight < 0 || offset == totalHeight)
            {
              
                    //make sure current page is less than total pages.
                    if (viewModel.CurrentPageVendorList < viewModel.TotalPagesVendorList)
                    {
                        viewModel.LoadNextVendors();
                        // After the final page loads, the view jumps back to the top.
                        if (viewModel.CurrentPageVendorList == viewModel.TotalPagesVendorList)
                        {
                            datagride.ScrollToTop();
                        }
                    }
            }
       }

        /// <summary>
        /// Gets the visual child recursively.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent">The parent.</param>
        /// <returns></returns>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            // Depth-first search: each child is tested, then its subtree before the next sibling,
            // so the first match in that order wins; null is returned when none exists.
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
        
        private void radgridview_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }

        private void radgridview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
           
        }

        private void radgridview_RowLoaded(object sender, RowLoadedEventArgs e)
        {
           
        }

 
        /// <summary>
        /// The Resources indexer looks only in this control's own dictionary; the menu is
        /// reattached to the pressed button on each press.
        /// </summary>
        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
         
     (sender as Button).ContextMenu = (ContextMenu)this.Resources["cmButton"];
     (sender as Button).ContextMenu.IsOpen = true;
            // Handling the preview event keeps the button from also processing the press as a
            // normal click.
            e.Handled = true;
        }

        private void ThreeDotButton_Click(object sender, MouseButtonEventArgs e)
        {
            var button = sender as Button;
            if (button?.ContextMenu != null)
            {
                button.ContextMenu.DataContext = this.DataContext; // Ensures the correct DataSource
                button.ContextMenu.PlacementTarget = button;
                button.ContextMenu.IsOpen = true;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Reassigns DataContext on every opening, so menus opened by any route bind to this view's
        /// model.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            var contextMenu = sender as ContextMenu;
            if (contextMenu != null)
            {
                contextMenu.DataContext = this.DataContext;
            }
        }
    }
}
