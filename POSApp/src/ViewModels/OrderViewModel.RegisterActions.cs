using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Members;
using POSApp.ViewModels.Payment;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using Customer = POSApp.Data.DataModels.Customer;
using CreateOrderRequestBody = POSApp.Data.DataModels.CreateOrderRequestBody;
using POSApp.ApplicationModules.Logging;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Builds a quick payment order for one credit book: either a new voucher for the customer
        /// or a top-up deposit on an existing book (then customer and voucher are null). The order
        /// is put on the register and the payment options open, as for the multiple distribution.
        /// </summary>
        public async void CreditBookDistributionQuickPayment(CreditBookDistributionViewModel distributionViewModel, Customer customer, Voucher voucher, VoucherDeposit voucherDeposit, IEventAggregator eventAggregator)
        {
            try
            {
                EventAggregator = eventAggregator;
                // Fill the blank spaces so the order always has a proper Customer object.
                var customerData = (customer == null) ? new Customer
                {
                    CustomerId = 0,
                    Email = "",
                    FirstName = "",
                    LastName = "",
                    MobileNo = "",
                    GolferId = 0,
                    Gender = "M"
                } : new Customer
                {
                    CustomerId = customer.CustomerId,
                    Email = customer.Email,
                    FirstName = customer.FirstName,
                    LastName = customer.LastName,
                    MobileNo = customer.MobileNo,
                    GolferId = 0,
                    Gender = customer.Gender
                };
                var postOrderResult = await CreateNewOrderWithoutAdding2(customerData, null, null, null, true);
                if (!postOrderResult.Status)
                {
                    AlertManager.ShowAlert(postOrderResult.ErrorMessage());
                    return;
                }
                var posOrder = (POSOrder)postOrderResult.ReturnObject;
                if (voucher != null)
                {
                    posOrder.CreditVouchers.Add(voucher);
                }
                if (voucherDeposit != null)
                {
                    posOrder.VoucherDeposits.Add(voucherDeposit);
                }
                posOrder.IsCreditBookDistributionPayment = true;
                ApplicationData.Instance.AddOrder(posOrder);
                RefreshSelectedOrder();
                LaunchPaymentMethodOptionsWindow(openPaymentScreen: false);
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error("CreditBookDistributionQuickPayment: " + ex);
            }
        }

        /// <summary>
        /// What follows a successful sale on this register: receipts, vouchers, follow-up events
        /// and the tip and signature flow for the selected order.
        /// </summary>
        public Task HandleAfterPaymentResponse2(CreateOrderRequestBody orderRequestBody, CreateOrderResponseBody orderResponse, bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt, bool? isIntendedAsAPartialPayment, List<PaymentMethods2> alreadyAppliedPayments)
        {
            // An unticked "print receipt" prints neither copy.
            return ProcessCreateOrderResponseOnTransactionComplete(alreadyAppliedPayments, orderResponse, isIntendedAsAPartialPayment, shouldPrintReceipt && shouldPrintMarchantReceipt, shouldPrintReceipt && shouldPrintCustomerReceipt, POSOrder);
        }

        /// <summary>
        /// The same follow-up for a sale paid from another screen's payment window, for the order
        /// that screen paid.
        /// </summary>
        public Task HandleAfterPaymentResponseExternal(POSOrder order, CreateOrderRequestBody orderRequestBody, CreateOrderResponseBody orderResponse, bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt, bool isIntendedAsAPartialPayment, List<PaymentMethods2> alreadyAppliedPayments)
        {
            return PlacOrder(order ?? POSOrder, EventAggregator, orderResponse, alreadyAppliedPayments, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt, isIntendedAsAPartialPayment);
        }

        /// <summary>
        /// Server answer to a whole-order payment: the payments applied before this one are kept so
        /// only the new ones are printed and offered for tip.
        /// </summary>
        private void HandleAfterOrderPaymentResponse(IRestResponse response, CreateOrderRequestBody orderRequestBody, bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt, List<PaymentMethods2> alreadyAppliedPayments)
        {
            if (alreadyAppliedPayments != null)
            {
                AlreadyAppliedPayments = alreadyAppliedPayments;
            }
            HandleResponse(response, orderRequestBody, shouldPrintReceipt, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt);
        }

        /// <summary>
        /// Server answer to a split payment.
        /// </summary>
        private void HandleAfterSplitOrderPaymentResponse(IRestResponse response, CreateOrderRequestBody createOrderRequestBody, bool shouldPrintReceipt, bool shouldPrintMarchantReceipt, bool shouldPrintCustomerReceipt, bool? isIntendedAsAPartialPayment)
        {
            HandleSplitPayResponse(response, createOrderRequestBody, shouldPrintReceipt, shouldPrintMarchantReceipt, shouldPrintCustomerReceipt, isIntendedAsAPartialPayment);
        }

        /// <summary>
        /// Shows the flag alert when any of the memberships or customers has an active flag; the
        /// task ends when the alert is closed (or at once when there is nothing to show).
        /// </summary>
        public Task CheckIfMemberHasActiveFlags(List<string> membershipIds, List<string> customerIds)
        {
            var completion = new TaskCompletionSource<bool>();
            var memberships = membershipIds ?? new List<string>();
            var customers = (customerIds ?? new List<string>()).Where(x => !string.IsNullOrWhiteSpace(x) && x != "0").ToList();
            if (memberships.Count == 0 && customers.Count == 0)
            {
                completion.SetResult(false);
                return completion.Task;
            }
            POSDataAccess.GetActiveCustomerFlags(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, GrandTotal = 0m, MembershipsIds = memberships, CustomerIds = customers }, response =>
            {
                FlagMemberResponse flags = null;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        flags = JsonConvert.DeserializeObject<FlagMemberResponse>(response.Content);
                    }
                    catch (JsonException ex)
                    {
                        ApplicationLogger.Error("CheckIfMemberHasActiveFlags: " + ex.Message);
                    }
                }
                if (flags?.Status != 1 || flags.Record?.MembershipFlags == null || flags.Record.MembershipFlags.Count == 0)
                {
                    completion.TrySetResult(false);
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        var alert = new CustomerFlagAlertPopup(memberships, customers, 0);
                        if (!ApplicationData.Instance.CanDeleteFlags())
                        {
                            alert.DeactivateAllBtn.Visibility = Visibility.Collapsed;
                        }
                        alert.Owner = Application.Current.MainWindow;
                        alert.ShowDialog();
                    }
                    finally
                    {
                        completion.TrySetResult(true);
                    }
                }));
            });
            return completion.Task;
        }

        /// <summary>
        /// Refreshes whether this terminal's location has events that orders can be tracked with
        /// (asked on a timer); the register asks for an event on pay only when there are some.
        /// </summary>
        public void GetActiveEvents()
        {
            var course = ApplicationData.Instance.SelectedCourse;
            var terminal = ApplicationData.Instance.CurrentTerminal;
            if (course?.Club == null || terminal == null)
            {
                return;
            }
            var request = new EventSerachRequestModel
            {
                SearchTerm = "",
                ClubId = course.Club.ClubId,
                Page = 1,
                PageSize = 1,
                StartDate = DateTime.Today,
                EndDate = DateTime.Today,
                TerminalLocationId = terminal.TerminalLocationId
            };
            POSDataAccess.GetNonFinalizeEventForTracking(request, response =>
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                try
                {
                    var events = JsonConvert.DeserializeObject<BanquetEventResponse>(response.Content);
                    ApplicationData.Instance.AreEventsAvailableForEventTrackingWithOrders = events?.Record?.Events != null && events.Record.Events.Any();
                }
                catch (JsonException ex)
                {
                    ApplicationLogger.Error("GetActiveEvents: " + ex.Message);
                }
            });
        }

        /// <summary>
        /// Asks why the order is tax exempt and keeps the answer on the order; closing the window
        /// without saving leaves the reason empty.
        /// </summary>
        private void AddTaxExemptReasonInToExistingOrder()
        {
            if (POSOrder == null)
            {
                return;
            }
            var reasonWindow = new POSApp.DialogWindows.TaxExemptReasonWindow { Owner = Application.Current.MainWindow };
            reasonWindow.ShowDialog();
            if (reasonWindow.viewModel?.TaxExemptReasonBoxResult == MessageBoxResult.Yes)
            {
                POSOrder.TaxExemptReason = reasonWindow.viewModel.TaxExemptReasonText;
            }
        }

        /// <summary>
        /// Applies the selected discount's department rules line by line: each line of a
        /// department (or sub-department) with a percentage rule gets that percentage. A discount
        /// without rules goes onto the menu lines, group check-ins and gift vouchers as one
        /// percentage: a percentage type as it is, an amount as its share of the order's total
        /// before discount; a cost-plus discount takes nothing off.
        /// </summary>
        private void ApplyDiscountsToItems()
        {
            var rules = SelectedDiscount?.DepartmentRules;
            if (rules == null || rules.Count == 0)
            {
                decimal percentage = DiscountType == "Percentage" || (DiscountType?.Contains("%") ?? false) ? Discount
                    : DiscountType == "CostPlusPercent" ? 0 : Discount / (DefaultTotalAmount != 0 ? DefaultTotalAmount : 1) * 100;
                MenuCollection.ToList().ForEach(item => ApplyDiscountToTeeTimeInventory(item, percentage));
                TeeGroupBookingCheckins.ToList().ForEach(ApplyGroupBookingDiscount);
                Vouchers.ToList().ForEach(ApplyGiftVoucherDiscount);
                UpdateTotal();
                return;
            }
            foreach (var item in MenuCollection.ToList())
            {
                var rule = rules.FirstOrDefault(r => r.ValuePercentage != null
                    && !string.IsNullOrEmpty(item.DepartmentName)
                    && (string.Equals(r.SelectedDepartment?.Name, item.DepartmentName, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(r.SelectedDepartment?.DepartmentName, item.DepartmentName, StringComparison.OrdinalIgnoreCase)));
                if (rule != null)
                {
                    ApplyDiscountRuleToItem(rule.ValuePercentage.Value, item);
                }
            }
            UpdateTotal();
        }

        /// <summary>
        /// The request that saves or pays the selected order as it stands.
        /// </summary>
        private CreateOrderRequestBody CreateOrder()
        {
            return POSOrder?.CreateOrderRequest();
        }

        /// <summary>
        /// Records who opened the cash drawer without a sale, when and on which terminal. There is
        /// no server route for this, so the record goes to the application log.
        /// </summary>
        public void SaveOpenRegisterData()
        {
            var user = ApplicationData.Instance.LockScreenUser ?? ApplicationData.Instance.CurrentUser;
            ApplicationLogger.Info("Open register (no sale): user " + user?.Id + " " + user?.FirstName + " " + user?.LastName
                + ", terminal " + ApplicationData.Instance.TerminalId + ", at " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// Takes one line (an item, tee booking, check-in, voucher, deposit, membership, punch
        /// card, tip or other line) off the selected order and recomputes the totals.
        /// </summary>
        public void RemoveItem(object item)
        {
            if (POSOrder == null || item == null)
            {
                return;
            }
            switch (item)
            {
                case POSApp.Models.OrderDetails line:
                    POSOrder.Items?.Remove(line);
                    MenuCollection.Remove(line);
                    break;
                case TeeBooking teeBooking:
                    POSOrder.TeeBookings?.Remove(teeBooking);
                    TeeBookings.Remove(teeBooking);
                    break;
                case TeeGroupBookingCheckin checkin:
                    POSOrder.TeeGroupBookingCheckins?.Remove(checkin);
                    TeeGroupBookingCheckins.Remove(checkin);
                    break;
                case Voucher voucher:
                    POSOrder.CreditVouchers?.Remove(voucher);
                    Vouchers.Remove(voucher);
                    break;
                case VoucherDeposit deposit:
                    POSOrder.VoucherDeposits?.Remove(deposit);
                    break;
                case MembershipPayment membership:
                    POSOrder.MembershipIds?.Remove(membership);
                    MembershipIds.Remove(membership);
                    break;
                case PunchCard punchCard:
                    POSOrder.PunchCards?.Remove(punchCard);
                    PunchCards.Remove(punchCard);
                    break;
                case Tip tip:
                    POSOrder.Tips?.Remove(tip);
                    break;
                case OrderLineItem orderLineItem:
                    POSOrder.OrderLineItems?.Remove(orderLineItem);
                    break;
                default:
                    return;
            }
            UpdateTotal();
            UpdateOrder();
        }

        /// <summary>
        /// Puts the selected order, as the panel now holds it, back in the register's lists and
        /// the offline copy.
        /// </summary>
        public void UpdateOrder()
        {
            if (POSOrder != null)
            {
                ApplicationData.Instance.UpdatePOSOrder(POSOrder);
            }
        }

        /// <summary>
        /// After lines were moved into another order, that order's tab (or its table's tab when
        /// it is a seat) becomes the selected one, with no intended seat picked.
        /// </summary>
        public void UpdateSeatsForMoveToExistingOrder()
        {
            if (POSOrder == null)
            {
                return;
            }
            var tab = POSOrder.PrimaryOrderId == null
                ? POSOrder
                : ApplicationData.Instance.POSOrders.FirstOrDefault(o => o.ID == POSOrder.PrimaryOrderId) ?? POSOrder;
            var index = ApplicationData.Instance.POSOrders.IndexOf(tab);
            if (index >= 0)
            {
                ApplicationData.Instance.SelectedPOSOrderIndex = index;
            }
            ApplicationData.Instance.SelectedIntendedOrderSeatIndex = -1;
            UpdateOrder();
        }

        /// <summary>
        /// Starter sheet, one booking still to pay: opens an order for it and goes straight to
        /// payment. The line prices come from the booking's pricing plans, as for a quick book.
        /// </summary>
        public void StarterTeeBookingQuickCheckinPayment(StarterViewModel starterViewModel, Customer customer, TeeBooking teeBooking, decimal organiserPrice, IEventAggregator eventAggregator)
        {
            QuickBookfromTeeSHeet(starterViewModel, eventAggregator, customer, teeBooking);
        }

        /// <summary>
        /// Starter sheet, several bookings checked in together: one order for all of them, paid at
        /// once.
        /// </summary>
        public void StarterTeeBookingMultipleQuickCheckinPayment(StarterViewModel starterViewModel, Customer customer, List<TeeBooking> teeBookings, IEventAggregator eventAggregator)
        {
            LaunchOrderWizardAsQuickPayment(starterViewModel, eventAggregator, customer, teeBookings);
        }

        /// <summary>
        /// Starter sheet, group check-in without paying now: the bookings go on an order at their
        /// rack-rule rates and the register shows it.
        /// </summary>
        public void StarterGroupCheckinTeeBookingFillRackRuleRate(StarterViewModel starterViewModel, Customer customer, List<TeeBooking> teeBookings, IEventAggregator eventAggregator)
        {
            LaunchOrderWizard(starterViewModel, eventAggregator, customer, teeBookings);
        }

        /// <summary>
        /// Puts back on this register every order of the user that the server still lists for
        /// reopening (open tabs left on other registers), page by page, reporting progress as it
        /// goes. Orders already open here are skipped.
        /// </summary>
        public async Task ReopenAllOrdersOfUser(long userId, IProgress<string> progress)
        {
            var orders = new List<CustomerOrder>();
            var page = 1;
            var totalPages = 1;
            do
            {
                progress?.Report("Looking for open orders (page " + page + ")");
                var response = await ListReopenOrdersAsync(userId, page);
                if (response?.Status != 1 || response.Record == null)
                {
                    break;
                }
                orders.AddRange(response.Record.Where(o => o.ID != null && o.PaymentStatus == "Pending"));
                totalPages = response.TotalPages;
                page++;
            }
            while (page <= totalPages);

            var toReopen = orders.Where(o => ApplicationData.Instance.AllPOSOrders.All(p => p.ID != o.ID)).ToList();
            for (var i = 0; i < toReopen.Count; i++)
            {
                progress?.Report("Reopening order " + (i + 1) + " of " + toReopen.Count);
                await Application.Current.Dispatcher.InvokeAsync(() => ReopenOrder(toReopen[i]));
            }
            progress?.Report(toReopen.Count == 0 ? "No orders to reopen" : "Orders reopened");
        }

        private static Task<POSApp.Models.ListOfCourseOrderResponseModel> ListReopenOrdersAsync(long userId, int page)
        {
            var completion = new TaskCompletionSource<POSApp.Models.ListOfCourseOrderResponseModel>();
            var args = new
            {
                courseid = ApplicationData.Instance.SelectedCourse.ID,
                startdate = (string)null,
                searchtext = string.Empty,
                enddate = (string)null,
                itemsPerPage = 50,
                page,
                applicationUser = userId
            };
            POSDataAccess.GetReoprnOrdersList(args, response =>
            {
                POSApp.Models.ListOfCourseOrderResponseModel body = null;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        body = JsonConvert.DeserializeObject<POSApp.Models.ListOfCourseOrderResponseModel>(response.Content);
                    }
                    catch (JsonException ex)
                    {
                        ApplicationLogger.Error("ReopenAllOrdersOfUser: " + ex.Message);
                    }
                }
                completion.TrySetResult(body);
            });
            return completion.Task;
        }

        /// <summary>
        /// After a save, orders the server reports as completed, deleted or archived can no longer
        /// be edited on the register, so their tabs (and seats) are taken off.
        /// </summary>
        private void RemoveOrdersWhichAreNoLongerEditable()
        {
            var closed = ApplicationData.Instance.AllPOSOrders
                .Where(o => o.IsCompleted || o.IsDeleted || o.IsArchived)
                .ToList();
            foreach (var order in closed)
            {
                ApplicationData.Instance.DeletePOSOrderWithSeats(order);
            }
        }

        /// <summary>
        /// Adds a tapped menu item to the order: a plain repeat raises the quantity of the matching
        /// line, anything else becomes a new line.
        /// </summary>
        private void AddItemsToNewOrder(POSApp.Models.MenuItem menuItem, POSOrder order)
        {
            if (menuItem == null || order == null)
            {
                return;
            }
            AddMenuItemInOrderAsNewLineEx(menuItem, order);
        }

        /// <summary>
        /// First item tapped with no tab open on a lock-screen terminal: a new tab is opened for
        /// the employee working the screen (and the customer, when there is one) with the item on
        /// it.
        /// </summary>
        private async void GenerateNewOrderForSelectedUser(POSApp.Models.MenuItem menuItem, Customer customer, User user)
        {
            var result = await CreateNewOrderWithoutAdding2(customer, PrepareSelectedEmployeForOrder(user), null, null, true);
            if (!result.Status)
            {
                AlertManager.ShowAlert(result.ErrorMessage());
                return;
            }
            var posOrder = (POSOrder)result.ReturnObject;
            ApplicationData.Instance.AddOrder(posOrder);
            AddItemsToNewOrder(menuItem, posOrder);
            RefreshSelectedOrder();
            OpenModifierPopup();
        }

        /// <summary>
        /// First item tapped with no tab open on a terminal that wants a PIN for quick tabs: the
        /// employee enters a PIN, and a valid one opens the tab for that employee with the item.
        /// </summary>
        private void EnterPinPopUp(POSApp.Models.MenuItem menuItem, Customer customer)
        {
            var view = new POSApp.DialogWindows.AdminUserPinPopup { Owner = Application.Current.MainWindow };
            view.Login.Click += (s, e) =>
            {
                view.Login.IsEnabled = false;
                long? clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                POSDataAccess.GetUniqueIdentificationPin2(clubId, view.Pin, response =>
                {
                    POSApp.Views.UniquePinModel2 model = null;
                    try
                    {
                        model = JsonConvert.DeserializeObject<POSApp.Views.UniquePinModel2>(response.Content);
                    }
                    catch (JsonException ex)
                    {
                        ApplicationLogger.Error("EnterPinPopUp: " + ex.Message);
                    }
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (model != null && model.Status == 1 && model.record != null && model.record.Valid)
                        {
                            view.Close();
                            GenerateNewOrderForSelectedUser(menuItem, customer, model.record.User);
                        }
                        else
                        {
                            view.Login.IsEnabled = true;
                            MessageBox.Show(model?.Message ?? "The PIN could not be checked.", System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            view.ClearBtn_Click(null, null);
                        }
                    }));
                });
            };
            view.ShowDialog();
        }

        /// <summary>
        /// Lets the cashier pick the options (modifiers) of the line just added, when its item has
        /// any. The options applied by default start ticked; the chosen ones replace the line's
        /// options and the totals are recomputed.
        /// </summary>
        private void OpenModifierPopup()
        {
            var line = POSOrder?.Items?.LastOrDefault();
            if (line?.MenuOption == null || line.MenuOption.Count == 0)
            {
                return;
            }
            var chosenIds = new HashSet<long>((line.SelectedOptions ?? new System.Collections.ObjectModel.ObservableCollection<MenuOption>())
                .Where(o => o.CourseFoodItemOptionID != null)
                .Select(o => o.CourseFoodItemOptionID.Value));

            var boxes = new List<System.Windows.Controls.CheckBox>();
            var list = new System.Windows.Controls.StackPanel { Margin = new Thickness(10) };
            foreach (var option in line.MenuOption.OrderBy(o => o.DisplaySequence))
            {
                var box = new System.Windows.Controls.CheckBox
                {
                    Content = option.Name + (option.Price.GetValueOrDefault() != 0 ? "  (" + option.Price.GetValueOrDefault().ToString("C") + ")" : string.Empty),
                    IsChecked = chosenIds.Contains(option.ID),
                    Tag = option,
                    Margin = new Thickness(4),
                    FontSize = 16
                };
                boxes.Add(box);
                list.Children.Add(box);
            }
            var window = new Window
            {
                Title = line.Name + " - options",
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                MinWidth = 300
            };
            var ok = new System.Windows.Controls.Button { Content = "OK", IsDefault = true, MinWidth = 90, Margin = new Thickness(4) };
            var cancel = new System.Windows.Controls.Button { Content = "Cancel", IsCancel = true, MinWidth = 90, Margin = new Thickness(4) };
            ok.Click += (s, e) => window.DialogResult = true;
            var buttons = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(10, 0, 10, 10) };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var root = new System.Windows.Controls.DockPanel();
            System.Windows.Controls.DockPanel.SetDock(buttons, System.Windows.Controls.Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(new System.Windows.Controls.ScrollViewer { Content = list, MaxHeight = 500 });
            window.Content = root;
            if (window.ShowDialog() != true)
            {
                return;
            }

            var selected = new System.Collections.ObjectModel.ObservableCollection<MenuOption>();
            foreach (var option in boxes.Where(b => b.IsChecked == true).Select(b => (MenuOption)b.Tag))
            {
                selected.Add(new MenuOption
                {
                    ID = 0,
                    CourseFoodItemOptionID = option.ID,
                    Name = option.Name,
                    Price = option.Price,
                    UnitPrice = option.UnitPrice,
                    TotalPrice = option.Price,
                    ShouldApplyByDefault = option.ShouldApplyByDefault,
                    IsUpcharged = option.IsUpcharged,
                    UpchargeAmount = option.UpchargeAmount,
                    IsExtra = option.IsExtra,
                    ExtraAmount = option.ExtraAmount,
                    PriceIfExtra = option.PriceIfExtra,
                    MealCourse = option.MealCourse,
                    SelectedMealCourse = option.SelectedMealCourse,
                    MealCourseTypeList = option.MealCourseTypeList
                });
            }
            line.SelectedOptions = selected;
            line.UpdateMenuOptions();
            UpdateTotal();
            UpdateOrder();
            RefreshSelectedOrder();
        }
    }
}
