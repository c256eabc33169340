/*
 * A WPF user control, exported through MEF, that backs the register's "other" sub-menu. It sets
 * the two deposit button labels by environment, switches the quick-menu context items between add
 * and delete, and turns clicks into commands on the RegisterOtherSubMenuViewModel held as
 * DataContext. Other clicks open modal dialogs owned by the main window. Several handlers read or
 * write shared state on ApplicationData.Instance, such as the selected course, the order view
 * model, the signed-in or lock-screen user and the floor plan. Dialogs that yield a result change
 * the order only when the popup reports success or Ok.
 */
using System.Linq;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels;
using POSApp.Models;
using Telerik.Windows;
using Telerik.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Helpers;
using CommonFunctions = POSApp.Data.DataModels.Helpers.CommonFunctions;

namespace POSApp.Views
{
    [Export]
    public partial class RegisterOtherSuvMenuView : UserControl
    {
        /// <summary>
        /// MEF fills property imports after the constructor returns, so the constructor must not
        /// use these three properties.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [ImportingConstructor]
        public RegisterOtherSuvMenuView()
        {
            InitializeComponent();
            // Only the "CC25" environment gets the shorter labels; any other value, including
            // null, takes the else branch.
            if (CommonFunctions.GetEnvironment() == "CC25")
            {
                ActivityLeagueDeposit.Content = "League Deposit";
                ActivityOutingDeposit.Content = "Private Events Deposit";
            }
            else{
                ActivityLeagueDeposit.Content="Activity League Deposit";
                ActivityOutingDeposit.Content="Activity Outing Deposit";
            }
            
        }

        /// <summary>
        /// The setter stores the imported view model as DataContext, so the XAML bindings and the
        /// click handlers that cast DataContext all use the same instance. The getter returns null
        /// if DataContext is later set to another type.
        /// </summary>
        [Import]
        public RegisterOtherSubMenuViewModel viewModel
        {
            get { return DataContext as RegisterOtherSubMenuViewModel; }
            set { DataContext = value; }
        }

        private void RadContextMenu_Opening(object sender, RadRoutedEventArgs e)
        {
            RadContextMenu radContextMenu = sender as RadContextMenu;
            // Items 1 and 2 are disabled by position, so reordering the menu in XAML changes which
            // entries this affects.
            if (!viewModel.AddInventoryVisible)
            {
                ((radContextMenu.Items[1] as RadMenuItem)).IsEnabled = false;
                ((radContextMenu.Items[2] as RadMenuItem)).IsEnabled = false;
            }
            // Both items are found by exact header text, so the XAML headers must match these
            // strings character for character.
            var addItemMenu = radContextMenu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Add To Quick Menu");
            var deleteItemMenu = radContextMenu.Items.OfType<RadMenuItem>().FirstOrDefault(x => x.Header.ToString() == "Delete from Quick Menu");
            // The context menu's DataContext is the menu item the user right-clicked.
            var selectedmenuItem = radContextMenu.DataContext as POSApp.Models.MenuItem;
              // For every menu of the selected course, this builds a copy of each subcategory that
              // keeps only entries with the clicked item's Id and IsQuickMenu set, then drops
              // empty copies. For example, if item 12 is flagged in one subcategory, the list
              // holds one subcategory.
              var item = ApplicationData.Instance.SelectedCourse.Menus
                .SelectMany(menu => menu.SubCategory
                    .Select(s => new SubCategory
                    {
                        ID = s.ID,
                        Name = s.Name,
                        CategoryID=s.CategoryID,
                        MenuItems = s.MenuItems.FindAll(m => m.Id == selectedmenuItem.Id && m.IsQuickMenu).ToList(),
                    }).Where(subCategory => subCategory.MenuItems.Count > 0).ToList()
                )
                .Where(subCategories => subCategories.MenuItems.Count > 0)
                .ToList();
            // A match means the item is already on the quick menu, so only delete is offered; no
            // match offers only add.
            if (item.Count>0)
            {
                addItemMenu.Visibility = Visibility.Collapsed;
                deleteItemMenu.Visibility = Visibility.Visible;
            }
            else
            {
                addItemMenu.Visibility = Visibility.Visible;
                deleteItemMenu.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Each command handler passes the clicked element's Tag, which carries the bound item, as
        /// the command parameter.
        /// </summary>
        private void MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            (this.DataContext as RegisterOtherSubMenuViewModel).AddToQuickMenuCommand.Execute((sender as FrameworkElement).Tag);
        }
        private void EditInventoryItem_Click(object sender, RadRoutedEventArgs e)
        {
            (this.DataContext as RegisterOtherSubMenuViewModel).EditInventoryItemCommand.Execute((sender as FrameworkElement).Tag);
        }

        private void RadButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as RegisterOtherSubMenuViewModel).ItemSelectionCommand.Execute((sender as FrameworkElement).Tag);
        }

        private void ClubVoucherRadButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as RegisterOtherSubMenuViewModel).InitiateClubVoucherTypeCommand.Execute((sender as FrameworkElement).Tag);
        }

        /// <summary>
        /// The delete counterpart of MenuItem_Click, shown by RadContextMenu_Opening only when the
        /// item is already a quick-menu entry.
        /// </summary>
        private void RadMenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            (this.DataContext as RegisterOtherSubMenuViewModel).DeleteFromQuickMenuCommand.Execute((sender as FrameworkElement).Tag);
        }
        private void ClubPunchCard_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as RegisterOtherSubMenuViewModel).InitiateClubPunchCardCommand.Execute((sender as FrameworkElement).Tag);
        }

        private void CashPayouts_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the popup closes; the main window as Owner keeps it above
            // the register.
            new POSApp.DialogWindows.CashpayoutsPopupView { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        /// <summary>
        /// The new item reaches the register's menus the way an edited one does.
        /// </summary>
        private void addInventory_Click(object sender, RoutedEventArgs e)
        {
            new POSApp.DialogWindows.Settings.AddInventoryItemPopup(EventAggregator) { Owner = Application.Current.MainWindow }.ShowDialog();
            // This is published after the dialog closes however it was closed, so subscribers
            // reload menus even when nothing was added.
            EventAggregator.GetEvent<POSApp.Events.EventMenuItemUpdated>().Publish(true);
        }

        /// <summary>
        /// Adds a tip to the selected order; its totals are refreshed after OK.
        /// </summary>
        private void AddTip_Click(object sender, RoutedEventArgs e)
        {
            var orderViewModel = ApplicationData.Instance.OrderViewModel;
            // With no order view model or no current order, the tip dialog is not opened.
            if (orderViewModel?.POSOrder == null)
                return;
            var popup = new POSApp.DialogWindows.AddTipPopup(orderViewModel.POSOrder, ApplicationData.Instance.SelectedPOSOrderIndex, null, false) { Owner = Application.Current.MainWindow };
            popup.ShowDialog();
            // Totals are refreshed only when the popup's view model reports success; cancelling
            // leaves the order untouched.
            if (popup.viewModel.Issuccess)
                orderViewModel.RefreshSelectedOrder();
        }

        private void btnDayendclosing_Click(object sender, RoutedEventArgs e)
        {
            new POSApp.DialogWindows.DayEndClosingPopupView { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        private void GiftvoucherCheck_Click(object sender, RoutedEventArgs e)
        {
            new POSApp.DialogWindows.CheckGiftVoucherBalancePopupView { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        /// <summary>
        /// The employee on the register: the PIN-lock user when the screen is locked, else the
        /// signed-in user.
        /// </summary>
        private POSApp.Data.DataModels.Settings.CourseUser CurrentEmployee()
        {
            var user = ApplicationData.Instance.LockScreenUser ?? ApplicationData.Instance.CurrentUser;
            // Ids are matched as strings against the user's Id. The result is null when the list
            // is null, no user is set or nothing matches, and the callers below pass that null on.
            return ApplicationData.Instance.CourseUserList?.FirstOrDefault(u => u.ID.ToString() == user?.Id);
        }

        private void ShareTipsTool_Click(object sender, RoutedEventArgs e)
        {
            new POSApp.DialogWindows.TipsSharingPopupView(CurrentEmployee(), EventAggregator) { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        private void TransferTabs_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other dialogs, this one is opened without an Owner.
            new POSApp.DialogWindows.TransferTabsPopupView(CurrentEmployee()).ShowDialog();
        }

        /// <summary>
        /// A deposit taken on a gift voucher goes onto the selected order.
        /// </summary>
        private void RechargeGiftvoucher_Click(object sender, RoutedEventArgs e)
        {
            var popup = new POSApp.DialogWindows.VoucherDepositPopup(null) { Owner = Application.Current.MainWindow };
            popup.ShowDialog();
            // The deposit is added only when the popup closes with Ok.
            if (popup.Result == CreditVoucherPopup.Ok)
                ApplicationData.Instance.OrderViewModel.AddVoucherDepositToOrder(popup.vm.VoucherDepositObj, null);
        }

        /// <summary>
        /// Goes to the Customers section through the top menu, when the user's role shows it there.
        /// </summary>
        private void Customer_Lookup_Click(object sender, RoutedEventArgs e)
        {
            // The top menu view is resolved from the service locator, so this acts on the same
            // view model the top menu uses.
            var topMenu = ServiceLocator.GetInstance<TopMenuView>().viewModel;
            // When the CRM entry is hidden for the user's role, the click does nothing.
            if (topMenu.IsCRM != Visibility.Visible)
                return;
            // IsCrm is set before the navigation command runs, so the top menu shows the CRM
            // section as selected.
            topMenu.IsCrm = true;
            topMenu.MenuSelectetionCommand.Execute("Views.CRMView");
        }

        /// <summary>
        /// The terminal location's floor plan, kept in ApplicationData where the table dialog and
        /// the plan's tables read it.
        /// </summary>
        private void Floorplan_Click(object sender, RoutedEventArgs e)
        {
            // A null TerminalLocationId becomes 0 through GetValueOrDefault.
            var floorPlan = new RegisterFloorPlanView(ApplicationData.Instance.TerminalLocationId.GetValueOrDefault(), null, viewModel);
            // Stored before the window opens, so code that reads ApplicationData during the dialog
            // finds this instance.
            ApplicationData.Instance.RegisterFloorPlanView = floorPlan;
            var window = new Window { Content = floorPlan, Owner = Application.Current.MainWindow, Width = 900, Height = 650, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            window.ShowDialog();
            // Clearing Content after the dialog returns detaches the floor plan view from the
            // closed window; ApplicationData still references the view.
            window.Content = null;
        }

        private void CreditBookDistributionBtn_Click(object sender, RoutedEventArgs e)
        {
            // A fresh voucher typed "CreditBook" seeds the distribution window.
            new POSApp.DialogWindows.CreditBookDistributionWindow(new Voucher { VoucherType = "CreditBook" }, EventAggregator) { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        /// <summary>
        /// A deposit into the chosen holding account goes onto a new order, as a new holding
        /// account voucher does.
        /// </summary>
        private void CreditBookDepositbtn_Click(object sender, RoutedEventArgs e)
        {
            var popup = new POSApp.DialogWindows.CreditBookDepositsView(new Voucher { VoucherType = "CreditBookHoldingAccount" }, EventAggregator) { Owner = Application.Current.MainWindow };
            popup.ShowDialog();
            // Any result other than Ok ends the handler without touching an order.
            if (popup.Result != CreditVoucherPopup.Ok)
                return;
            var deposit = popup.vm.Voucher;
            // A customer is built only when CustomerId is above zero; a null or zero Id gives a
            // null customer. Email and MobileNo are empty and Gender is fixed to "M".
            var customer = deposit.CustomerId > 0 ? new POSApp.Data.DataModels.Customer { CustomerId = deposit.CustomerId.GetValueOrDefault(), Email = "", FirstName = deposit.FirstName, LastName = deposit.LastName, MobileNo = "", Gender = "M" } : null;
            // The single deposit is wrapped in a one-item list together with the number of the
            // voucher chosen in the popup.
            ApplicationData.Instance.OrderViewModel.CreditBookHoldingBookQuickPayment(customer, new System.Collections.Generic.List<Voucher> { deposit }, popup.vm.SelectedVoucher.VoucherNumber, EventAggregator);
        }

        private void CreditBookHoldingAccountVoucher_Click(object sender, RoutedEventArgs e)
        {
            // Runs the holding-account view model's add command with a null parameter, so that
            // view model's own dialog handles the new voucher.
            ServiceLocator.GetInstance<POSApp.ViewModels.Vouchers.CreditBookHoldingAccountVouchersViewModel>().AddHoldingAccountCommand.Execute(null);
        }

        /// <summary>
        /// The final payment of an event of the given kind goes onto the register; the popup
        /// closes once it is taken.
        /// </summary>
        private void OpenEventFinalPayment(EventsOption eventOption)
        {
            var popup = new POSApp.DialogWindows.EventPaymentsPopup2(eventOption, PaymentsOption.FinalPayment, EventAggregator, null) { Owner = Application.Current.MainWindow };
            // The close handler is attached before ShowDialog, which blocks, so a successful final
            // payment closes the popup.
            popup.viewModel.AfterFinalPaymentSuccessfull += (s, args) => popup.Close();
            popup.ShowDialog();
        }

        /// <summary>
        /// Each of the three final payment buttons differs only in the event kind it passes.
        /// </summary>
        private void banquetfinalpayment_Click(object sender, RoutedEventArgs e)
        {
            OpenEventFinalPayment(EventsOption.Banquet);
        }

        private void golfoutingfinalpayment_Click(object sender, RoutedEventArgs e)
        {
            OpenEventFinalPayment(EventsOption.GolfOuting);
        }

        private void activityoutingfinalpayment_Click(object sender, RoutedEventArgs e)
        {
            OpenEventFinalPayment(EventsOption.ActivityOuting);
        }

        /// <summary>
        /// Today's shift summary of the employee on the register, with its print.
        /// </summary>
        private void ShiftCloseOut_Click(object sender, RoutedEventArgs e)
        {
            // The summary view gets the employee from CurrentEmployee, which may be null.
            new POSApp.Views.Settings.EmployeeShiftSummaryView(CurrentEmployee()) { Owner = Application.Current.MainWindow }.ShowDialog();
        }

    }
}
