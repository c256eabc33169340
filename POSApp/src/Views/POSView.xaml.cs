/*
 * Code-behind for a WPF point-of-sale screen that MEF exports as a part. The imported POSViewModel
 * is stored as the control's DataContext. Most menu handlers read the POSOrder from the clicked
 * MenuItem's Tag and pass it to one view-model method. Two handlers sit on a parent menu item and
 * resolve which generated child was clicked. The tooltip handler builds an order summary each time
 * the tooltip opens.
 */
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using POSApp.Data;
using System;


namespace POSApp.Views
{
    [Export]
    public partial class POSView : UserControl, IPartImportsSatisfiedNotification
    {
        public POSView()
        {
            InitializeComponent();
            
        }
     
        private PinModel Model {get;set;}

        #region syncronization
        /// <summary>
        /// MEF fills this import, and the setter stores it as DataContext so XAML bindings and
        /// code-behind share one instance. The getter reads DataContext back, so it returns null if
        /// DataContext holds anything other than a POSViewModel.
        /// </summary>
        [Import]
        public POSViewModel viewModel
        {
            get { return this.DataContext as POSViewModel; }
            set { this.DataContext = value; }
        }
        #endregion

        /// <summary>
        /// MEF calls this after all imports are set; it does nothing here.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }

        private void POSView_Loaded(object sender, RoutedEventArgs e)
        {
            // The null-conditional skips the command when no view model has been imported yet.
            viewModel?.ViewLoadedCommand.Execute(null);
        }
        private void EditCustomer_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The context menu's Tag carries the order it was opened for; the handlers below rely
            // on the same binding.
            POSOrder order = (sender as MenuItem).Tag as POSOrder;
            (this.DataContext as POSViewModel).EditOrderCustomer(order);

        }
        private void AddCard_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder order = (sender as MenuItem).Tag as POSOrder;
            (this.DataContext as POSViewModel).AddWalletToExistingOrder(order);
        }
        private void ApplyPromoCodes_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder order = (sender as MenuItem).Tag as POSOrder;
            (this.DataContext as POSViewModel).ApplyPromoCodesOrder(order);
        }
        private void SaveOrder_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder order = (sender as MenuItem).Tag as POSOrder;
            (this.DataContext as POSViewModel).SaveOrder(order);
        }
        private void Manage_Seats_Click(object sender, RoutedEventArgs e)
        {
            POSOrder order = (sender as MenuItem).Tag as POSOrder;
            (this.DataContext as POSViewModel).AddSeatsOrder(order);
        }

        private void EditTabTable_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder order = (sender as MenuItem).Tag as POSOrder;
            (this.DataContext as POSViewModel).EditTabTableOrder(order);
        }

        private void Rename_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder order = (sender as MenuItem).Tag as POSOrder;
            (this.DataContext as POSViewModel).RenameTabTableOrder(order);
        }
        private void OrderTab_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            RadioButton rd = sender as RadioButton;
            POSOrder order = rd.DataContext as POSOrder;
            // The position is shown counting from one, so the order at index 0 is labelled "No. :
            // 1".
            int no = ApplicationData.Instance.FindIndexOfOrder(order) + 1;
            String temp = String.Empty;
            // Each "\n" starts a new line in the tooltip, so the six fields are stacked one per
            // line.
            temp += "No. : " + no.ToString();
            temp += "\n ID : " + order.VisibleID;
            temp += "\n Customer : " + order.VisibleCustomerName;
            temp += "\n Tab : " + order.TabName;
            temp += "\n Table : " + order.TableNumber;
            temp += "\n Employee : " + order.VisibleEmployeeName;
            // The text is rebuilt on every opening, so it shows the order's current values rather
            // than those from when the tab was created.
            rd.ToolTip = temp;
        }
        private void DeleteCustomer_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder order = (sender as MenuItem).Tag as POSOrder;
            (this.DataContext as POSViewModel).RemoveOrderFromPOSUIIntentionHandler(order);
        }

      
        private void ViewCustomer_MenuItem_Click(object sender, RoutedEventArgs e)
        {          
            // This handler takes the order from the menu item's DataContext, not its Tag.
            POSOrder order = (sender as MenuItem).DataContext as POSOrder;
            viewModel.viewEditCustomerProfileCommand.Execute(order);
        }

        private void AllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var parentmenuitem = sender as MenuItem;
            var parentorder = parentmenuitem.Tag as POSOrder;

            // Click events bubble from generated child items to this parent handler, so
            // OriginalSource is the child that was clicked.
            var clickedItem = e.OriginalSource as MenuItem;
            // ItemFromContainer maps that child container back to its bound POSOrder. The clicked
            // order and the parent's Tag order are then passed, in that order, to
            // MoveAllToExistingOrder.
            var order = parentmenuitem.ItemContainerGenerator.ItemFromContainer(clickedItem) as POSOrder;

            viewModel.MoveAllToExistingOrder(order, parentorder);
        }

        private void Send_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder order = (sender as MenuItem).Tag as POSOrder;
            (this.DataContext as POSViewModel).SendWholeTableToKitchen(order);
        }

        private void AddChangeUser_Click(object sender, RoutedEventArgs e)
        {
            var parentmenuitem = sender as MenuItem;
            var parentorder = parentmenuitem.Tag as POSOrder;

            var clickedItem = e.OriginalSource as MenuItem;
            // The same lookup as in AllMenuItem_Click applies, except the bound child items are
            // CourseUser objects.
            var courseuser = parentmenuitem.ItemContainerGenerator.ItemFromContainer(clickedItem) as Data.DataModels.Settings.CourseUser;

            viewModel.EditOrderEmployee(parentorder,courseuser);
        }
    }
}
