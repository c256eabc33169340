/*
 * Code-behind for the order screen. The constructor builds an OrderViewModel, makes it the
 * DataContext, gives it a back-reference to the view, and sizes the action buttons from the view
 * model's flags. MEF then injects the EventAggregator and may replace the view model through the
 * imported property, after which OnImportsSatisfied subscribes the view model to the detail
 * container's clear request. Price and quantity text boxes filter keystrokes, normalise text and
 * push quantity changes to the view model. Context-menu handlers read a POSOrder from the menu
 * item's Tag and either call the view model or publish a Prism event. Seat radio buttons share the
 * ApplicationData singleton's selection indexes, coordinated through the isToggling flag.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Events;
using POSApp.Models;
using POSApp.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.Windows.Input;
using POSApp.Data.DataModels.Register;
using MenuItem = System.Windows.Controls.MenuItem;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for OrderView.xaml
    /// </summary>
    [Export]
    public partial class OrderView : System.Windows.Controls.UserControl, IPartImportsSatisfiedNotification, IBaseOrderView
    {
        /// <summary>
        /// Used only by the context-menu handlers that publish events. They depend on MEF having
        /// filled it in.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// The property is backed by the DataContext, so assigning it rebinds the whole view. MEF's
        /// import runs through this setter after the constructor, replacing the instance the
        /// constructor created.
        /// </summary>
        [Import]
        public OrderViewModel viewModel
        {
            get
            {
                return this.DataContext as OrderViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        /// <summary>
        /// Set when an already-checked seat is clicked and unchecked. The next RadioButton_Checked
        /// call then returns at once and clears it.
        /// </summary>
        bool isToggling = false;
        public OrderView()
        {
            // The view model must exist before InitializeComponent so that the size and column
            // checks below can read its flags.
            viewModel = new OrderViewModel();
            viewModel._view = this;
            InitializeComponent();

            // With divide-pay shown, split pay and pay shrink to 80 and 50 so three buttons fit.
            // Otherwise both get 115.
            if (viewModel.DividePayVisible)
            {
                SpliPayButton.MinWidth = 80;
                PayButton.MinWidth = 50;
            }
            else
            {
                SpliPayButton.MinWidth = 115;
                PayButton.MinWidth = 115;
            }
            // OpenButton takes column 0 when there is no tip receipt and moves to column 1 when
            // there is one.
            if (viewModel.IsTipReceipt == false)
            {
                Grid.SetColumn(OpenButton, 0);
            }
            else
            {
                Grid.SetColumn(OpenButton, 1);
            }
            // These buttons grow to a height of 70 only when neither the tip receipt nor Open is
            // on.
            if (viewModel.IsTipReceipt == false && viewModel.Open == false)
            {
                SpliPayButton.MinHeight = 70;
                PayButton.MinHeight = 70;
                SaveButton.MinHeight = 70;
                CancelButton.MinHeight = 70;
                DividePayButton.MinHeight = 70;
                SendButton.MinHeight = 70;
            }
        }

        /// <summary>
        /// Clear empties the cart of the view model MEF hands the view.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // Routes the order detail container's clear-items request to the view model's handler.
            // The subscription goes to whichever view model the property holds once imports are
            // satisfied.
            orderDetailContainerView.orderDetailContainerViewModel.ClearItemsRequest += viewModel.OrderDetailContainerViewModel_ClearItemsRequest;
        }

        private void TextBoxMenuItemPrice_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            handleKeyPressedForDecimalNumberInput(sender, e);
        }

        /// <summary>
        /// Shared PreviewKeyDown filter for all price boxes. It first locks rows whose amount is
        /// fixed, then lets through only keys that can build a non-negative decimal.
        /// </summary>
        private static void handleKeyPressedForDecimalNumberInput(object sender, KeyEventArgs e)
        {
            var currentSender = sender as TextBox;
           
            // Each check compares exact runtime types, so a subclass of these models does not
            // match.
            if (typeof(OrderLineItem) == currentSender.DataContext.GetType())
            {
                OrderLineItem orderLineItem = currentSender.DataContext as OrderLineItem;

                //This is done because OrderLineItems are coming from two ViewModels Register View Model and DayPlanner view ViewModel
                if (orderLineItem != null)
                {
                    // The null-conditional means a line with no Item stays editable. Only the two
                    // listed payment types lock the box.
                    if (orderLineItem.Item?.PaymentType == "Deposite" || orderLineItem.Item?.PaymentType == "Final Payment")
                    {
                        currentSender.IsReadOnly = true;
                    }
                }

            }
            // A membership payment is locked once it carries a MembershipId. A voucher deposit or
            // punch card is locked once its amount is set.
            if (typeof(MembershipPayment) == currentSender.DataContext.GetType() && (currentSender.DataContext as MembershipPayment).MembershipId != null)
            {
                currentSender.IsReadOnly = true;
            }
            if (typeof(VoucherDeposit) == currentSender.DataContext.GetType())
            {
                if ((currentSender.DataContext as VoucherDeposit).PaymentAmount != null)
                {
                    currentSender.IsReadOnly = true;
                }
            }
            if (typeof(PunchCard) == currentSender.DataContext.GetType())
            {
                if ((currentSender.DataContext as PunchCard).Amount != null)
                {
                    currentSender.IsReadOnly = true;
                }
            }

            // A decimal point passes only while the text has none. For example, with "12.5" a
            // further "." is swallowed.
            if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
            {
                if (((TextBox)sender).Text.Contains('.'))
                {
                    e.Handled = true;
                }
            }
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Right || e.Key == Key.Left || e.Key == Key.Back)
            {
                // Top-row and numpad digits, the four arrows and Backspace reach the box
                // unchanged.
                return;
            }
            else
            {
                // Every other key is marked handled, including Tab, Delete, Enter and minus, so
                // none of them reach the box.
                e.Handled = true;
            }
        }

        private void TextBoxTeeBookingGroupMemberPrice_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            handleKeyPressedForDecimalNumberInput(sender, e);
        }

        private void TextBoxMenuItemPrice_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            handleTextOnFocusLost(sender);
        }

        /// <summary>
        /// Normalises the price on focus loss: empty becomes "0", anything else is rounded to two
        /// places, for example "12.345" becomes "12.35" under the current culture's formatting.
        /// Text that is not a number, such as a lone ".", becomes "0".
        /// </summary>
        private static void handleTextOnFocusLost(object sender)
        {
            if (((TextBox)sender).Text == String.Empty)
            {
                ((TextBox)sender).Text = "0";
            }
            else
            {
                // Parsing happens only here, on focus loss. While typing, the key filter alone
                // shapes the text.
                double value;
                ((TextBox)sender).Text = Double.TryParse(((TextBox)sender).Text, out value) ? Math.Round(value, 2).ToString() : "0";
            }
        }

        private void TextBoxTeeBookingGroupMemberPrice_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            handleTextOnFocusLost(sender);
        }

        private void TextBoxTeeBookingCartPrice_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            handleKeyPressedForDecimalNumberInput(sender, e);
        }

        private void TextBoxTeeBookingCartPrice_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            handleTextOnFocusLost(sender);
        }

        private void TextBoxTeeGroupBookingCheckinTotal_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            handleKeyPressedForDecimalNumberInput(sender, e);
        }

        private void TextBoxTeeGroupBookingCheckinTotal_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            handleTextOnFocusLost(sender);
        }

		/// <summary>
		///Reason : Added method to Enter the default value "0.00" when the text in the textbox is empty.
		/// </summary>      
		private void RadWatermarkTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // When a keystroke empties the box, it is refilled with "0.00" and fully selected, so
            // the next digit replaces it.
            var box = sender as TextBox;
            if (box.Text == String.Empty)
            {
                box.Text = "0.00";
                box.SelectAll();
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // First pass: text that is not a number, or is zero or below, resets the line quantity
            // to 1. For example, "0" or "abc" both become 1.
            try
            {
                double val;

                if (double.TryParse((sender as TextBox).Text, out val))
                {
                    if (Convert.ToDouble((sender as TextBox).Text) <= 0)
                        ((sender as TextBox).DataContext as OrderDetails).ItemQuantity = 1;
                }
                else
                {
                    ((sender as TextBox).DataContext as OrderDetails).ItemQuantity = 1;
                }
            }
            catch (Exception ex)
            {
                ((sender as TextBox).DataContext as OrderDetails).ItemQuantity = 1;
            }
            // A typed quantity other than the line's goes to the register: a lower one after a
            // PIN check, a higher one at once.
            var line = (sender as TextBox).DataContext as OrderDetails;
            // Second pass uses int parsing, so "2.5" goes nowhere. With quantity 3, typing "5"
            // sets 5 and applies it. Typing "2" leaves 3 and asks for a PIN with 2.
            int typed;
            if (line != null && int.TryParse((sender as TextBox).Text, out typed) && typed > 0 && typed != line.ItemQuantity)
            {
                if (typed < line.ItemQuantity)
                {
                    viewModel.PromptPinCheckForMenuItemQuantityDecrease(line, typed);
                }
                else
                {
                    line.ItemQuantity = typed;
                    viewModel.ApplyMenuItemQuantityTextChanged(line);
                }
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The parent menu item's Tag carries the entry being moved. Its sub-items are
            // generated from the open orders.
            var menuItem = sender as MenuItem;
            Object objectToBeMoved = menuItem.Tag;

            MenuItem clickedMenuItem = e.OriginalSource as MenuItem;
            // ItemFromContainer maps the clicked sub-item back to the POSOrder it was generated
            // for, which is the destination order.
            POSOrder Order = menuItem.ItemContainerGenerator.ItemFromContainer(clickedMenuItem) as POSOrder;

            // The exact runtime type selects the matching MoveToExistingOrder overload. Any type
            // not listed here is ignored.
            if (typeof(OrderDetails) == objectToBeMoved.GetType())
            {
                viewModel.MoveToExistingOrder(Order, objectToBeMoved as OrderDetails);
            }
            else if (typeof(Voucher) == objectToBeMoved.GetType())
            {
                viewModel.MoveToExistingOrder(Order, objectToBeMoved as Voucher);
            }
            else if (typeof(MembershipPayment) == objectToBeMoved.GetType())
            {
                viewModel.MoveToExistingOrder(Order, objectToBeMoved as MembershipPayment);
            }
            else if (typeof(Tip) == objectToBeMoved.GetType())
            {
                viewModel.MoveToExistingOrder(Order, objectToBeMoved as Tip);
            }            
            else if (typeof(OrderLineItem) == objectToBeMoved.GetType())
            {
                viewModel.MoveToExistingOrder(Order, objectToBeMoved as OrderLineItem);
            }
            else if (typeof(TeeBooking) == objectToBeMoved.GetType())
            {
                viewModel.MoveToExistingOrder(Order, objectToBeMoved as TeeBooking);
            }
            else if (typeof(TeeGroupBookingCheckin) == objectToBeMoved.GetType())
            {
                viewModel.MoveToExistingOrder(Order, objectToBeMoved as TeeGroupBookingCheckin);
            }
            else if (typeof(VoucherDeposit) == objectToBeMoved.GetType())
            {
                viewModel.MoveToExistingOrder(Order, objectToBeMoved as VoucherDeposit);
            }
        }

        /// <summary>
        /// Same destination lookup as MenuItem_Click, but the whole current order is moved instead
        /// of a single entry.
        /// </summary>
        private void AllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            MenuItem clickedMenuItem = e.OriginalSource as MenuItem;
            POSOrder Order = menuItem.ItemContainerGenerator.ItemFromContainer(clickedMenuItem) as POSOrder;

            viewModel.MoveAllToExistingOrder(Order);
        }

        private void RadComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs only when the combo has items. Its Tag holds the group member whose unit price
            // is recalculated from the selected rack rate.
            if ((sender as Telerik.Windows.Controls.RadComboBox).Items.Count > 0)
            {
                TeeBookingGroupMember teeBookingGroupMember = (TeeBookingGroupMember)((Telerik.Windows.Controls.RadComboBox)sender).Tag;
                ((OrderViewModel)this.DataContext).ChangeUnitPriceAfterSelectingRackRates(teeBookingGroupMember);
            }
        }

        /// <summary>
        /// On GotFocus the item quantity is kept before the text changes.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Convert.ToInt32 needs the box to hold a whole number when focus arrives.
            viewModel.ItemQuantityAlreadyPresentBeforeTextChange = Convert.ToInt32((sender as TextBox).Text);  
        }

        private void EditCustomer_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // These right-click handlers cast the Tag directly, so it must be a POSOrder. The
            // customer, rename, card, profile and tab-table actions are published as events rather
            // than handled here.
            POSOrder Order = (POSOrder)((MenuItem)sender).Tag;
            EventAggregator.GetEvent<CustomerAssignEvent>().Publish(Order);
        }

        private void Rename_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder Order = (POSOrder)((MenuItem)sender).Tag;
            EventAggregator.GetEvent<RenameTabEvent>().Publish(Order);
        }

        private void DeleteCustomer_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Deletion and the seat actions below go straight to the view model with the tagged
            // order.
            POSOrder Order = (POSOrder)((MenuItem)sender).Tag;
            viewModel.DeleteOrderOnRightClick(Order);
        }

        private void DeleteOrderSeat_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder orderseat = (POSOrder)((MenuItem)sender).Tag;
            viewModel.DeleteIntendedOrderSeatOnRightClick(orderseat);
        }

        private void AddCustomerInOrderSeat_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder orderseat = (POSOrder)((MenuItem)sender).Tag;
            viewModel.AddCustomerInIntendedOrderSeat(orderseat);
        }

        private void Rename_OrderSeat_Click(object sender, RoutedEventArgs e)
        {
            POSOrder orderseat = (POSOrder)((MenuItem)sender).Tag;
            viewModel.RenameIntendedOrderSeat(orderseat);
        }
        private void rb_Click(object sender, RoutedEventArgs e)
        {
            // Click reuses the Checked logic, so a selection also runs when Click is raised.
            RadioButton_Checked(sender, e);
        }
        private void RadioButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var clickedRadioButton = sender as RadioButton;

            if (clickedRadioButton != null)
            {
                // Clicking a seat that is already checked deselects it. Both indexes become -1 and
                // the order is refreshed. Handled stops the default click from checking it again.
                if (clickedRadioButton.IsChecked == true)
                {
                    isToggling = true;
                    clickedRadioButton.IsChecked = false;
                    ApplicationData.Instance.SelectedIntendedOrderSeatIndex = -1;
                    ApplicationData.Instance.SelectedSeatIndex = -1;
                    viewModel.RefreshSelectedOrder();
                    e.Handled = true;
                }
            }
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Swallows one call after a deselect so it is not treated as a new selection.
            if (isToggling)
            {
                isToggling = false;
                return;
            }

            var clickedRadioButton = sender as RadioButton;

            if (clickedRadioButton != null)
            {
                if (clickedRadioButton.IsChecked == true)
                {
                    // The checked seat's order is the one the register shows.
                    ApplicationData.Instance.SelectedSeatIndex = Orderseats.Items.IndexOf(clickedRadioButton.DataContext);
                    // IndexOf gives -1 if the DataContext is not among the seats' items.
                    viewModel.RefreshSelectedOrder();
                    // Unchecks the radio button inside every other seat container. Containers not
                    // yet generated come back null and are skipped.
                    foreach (var item in Orderseats.Items)
                    {
                        var container = Orderseats.ItemContainerGenerator.ContainerFromItem(item) as ContentPresenter;

                        if (container != null)
                        {
                            var radioButton = FindVisualChild<RadioButton>(container);

                            if (radioButton != null && radioButton != clickedRadioButton)
                            {
                                radioButton.IsChecked = false;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Depth-first, pre-order search of the parent's descendants, excluding the parent itself.
        /// It returns the first T found, or null if there is none.
        /// </summary>
        private T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                if (child is T)
                {
                    return (T)child;
                }
                else
                {
                    T childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }
            return null;
        }
        private void SaveOrder_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder Order = (POSOrder)((MenuItem)sender).Tag;
            viewModel.SaveSeatsOrderOnRighClick(Order);
        }

        private void AddCard_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder Order = (POSOrder)((MenuItem)sender).Tag;
            EventAggregator.GetEvent<AddCardEvent>().Publish(Order);
        }

        private void ViewCustomer_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder Order = (POSOrder)((MenuItem)sender).Tag;
            EventAggregator.GetEvent<ViewCustomerProfileEvent>().Publish(Order);
        }

        private void OrderTab_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            var clickedTabRadioButton = sender as RadioButton;
            POSOrder Order = clickedTabRadioButton.DataContext as POSOrder;
            if (Order != null)
            {
                // The position is one-based, so the third order shows "No. : 3". An order missing
                // from SeatOrders shows 0.
                int index = ApplicationData.Instance.SeatOrders.IndexOf(Order) + 1;
                string ToolTip = String.Empty;

                // The text is rebuilt each time the tooltip opens, so it reflects the order's
                // current customer, tab, table and employee.
                ToolTip = "No. : " + index.ToString();
                ToolTip += "\n ID : " + Order.VisibleID;
                ToolTip += "\n Customer : " + Order.VisibleCustomerName;
                ToolTip += "\n Tab : " + Order.TabName;
                ToolTip += "\n Table : " + Order.TableNumber;
                ToolTip += "\n Employee : " + Order.VisibleEmployeeName;

                clickedTabRadioButton.ToolTip = ToolTip;
            }
        }

        private void EditTabTable_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder Order = (POSOrder)((MenuItem)sender).Tag;
            EventAggregator.GetEvent<EditTabTableEvent>().Publish(Order);
        }

        private void Send_Whole_Table_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // These two use 'as', so a Tag that is not a POSOrder reaches the view model as null.
            POSOrder Order = (sender as MenuItem).Tag as POSOrder;
            viewModel.SendWholeTableToKitchen(Order);
        }

        private void Send_Tab_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            POSOrder Order = (sender as MenuItem).Tag as POSOrder;
            viewModel.SendTabToKichen(Order);
        }



        private void TxtIntendedSeat_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Each input chunk must parse as an int. "7" passes, while "a", "." and a lone "-" are
            // rejected.
            e.Handled = !IsTextAllowed(e.Text);
        }

        private static bool IsTextAllowed(string text)
        {
            int result;
            return int.TryParse(text, out result);
        }


    }
}
