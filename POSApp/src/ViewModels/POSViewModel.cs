/*
 * Runs the register screen. It builds the department and category menus from
 * ApplicationData.Instance.SelectedCourse, opens quick, restaurant and card tabs after a
 * lock-screen user or PIN check, and edits, reprices, renames and deletes orders. Most state is
 * shared through ApplicationData.Instance: POSOrders, AllPOSOrders, SeatOrders,
 * SelectedPOSOrderIndex and OrderViewModel. Changes usually end by republishing the selection. MEF
 * builds the class, then sets the [Import] properties and calls OnImportsSatisfied, so the
 * constructor cannot use them. The first ViewLoaded must come before the order paths, since it
 * sets OrderViewModel.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels.EventManager;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.Spreedly;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Customers;
using POSApp.DialogWindows.Members;
using POSApp.Events;
using POSApp.Extensions;
using POSApp.Models;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Customer = POSApp.Data.DataModels.Customer;
using Record = POSApp.Data.DataModels.Record;
using DataFormat = RestSharp.DataFormat;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Exported under its own type with a NonShared policy, so every import gets a fresh instance
    /// and the static Instance points at whichever was built last. Through
    /// IPartImportsSatisfiedNotification, MEF calls OnImportsSatisfied once RegionManager,
    /// ServiceLocator and EventAggregator are set, and that is where every event subscription is
    /// made.
    /// </summary>
    [Export(typeof(POSViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class POSViewModel: ViewModelBase, IPartImportsSatisfiedNotification
	{
		/// <summary>
		/// Highest N found in a "Quick N" tab name. GetquickTabCountOnly seeds it from the
		/// constructor and OpenNewQuickTab raises it, so new quick tabs number upward from it
		/// instead of from 1.
		/// </summary>
		private int heighestValueOfQuick = 0;
		/// <summary>
		/// Makes ViewLoaded build the menus and load the order view only once per instance; later
		/// loads only refresh the selected order.
		/// </summary>
		private bool hasViewLoadedPreviously;
		/// <summary>
		/// These fields hold the tokens returned by the Subscribe calls in OnImportsSatisfied, one
		/// per event; the names do not always match the event they came from.
		/// </summary>
		private SubscriptionToken EditCustomerToken;
		private SubscriptionToken OrderPlacedSuccessfullyToken;
		private SubscriptionToken AddOrderToken;
		private SubscriptionToken EventRefreshInventoryMenuItems;
		private SubscriptionToken EventEditMenuItemsRefreshed;
		private SubscriptionToken CustomerAssign;
		private SubscriptionToken RenameTabEvent;
		private SubscriptionToken AddCardEvent;
		private SubscriptionToken ApplyPromoCodeEvent;
		private SubscriptionToken ViewCustomerProfileEvent;
		private SubscriptionToken TabTableEditEvent;
		private SubscriptionToken EventRegisterMenuItemsRefreshed;

		/// <summary>
		/// Set by the UpdateCustomerEvent handler just before RefreshAllOrder runs, which reads it
		/// to rewrite the customer on every order whose CustomerId equals its ID.
		/// </summary>
		private CustomerProfile customerProfileDetails;

        public CustomerProfile CustomerProfileDetails
        {
            get { return customerProfileDetails; }
            set { customerProfileDetails = value; RaisePropertyChanged("CustomerProfileDetails"); }
        }

		private Discount discountDetails;

		public Discount DiscountDetails
		{
			get { return discountDetails; }
			set { discountDetails = value; RaisePropertyChanged("DiscountDetails"); }
		}

		/// <summary>
		/// Menu search text. SelectMenuItemsBasedOnTypedText publishes it, and while it holds a
		/// non-blank value RefreshUIMenuItemsForSchedule reruns the search instead of rebuilding
		/// the department tree.
		/// </summary>
		private string searchTerm;
        /// <summary>
        /// Token for the UpdateCustomerEvent subscription made in OnImportsSatisfied.
        /// </summary>
        private SubscriptionToken UpdateCustomerEvent;

        public string SearchTerm
        {
            get { return searchTerm; }
            set { searchTerm = value; RaisePropertyChanged("SearchTerm"); }
        }

		/// <summary>
		/// All commands are built by InitCommand from the constructor, so the bindings find them
		/// set before the view attaches.
		/// </summary>
		public ICommand ViewLoadedCommand { get; set; }
		/// <summary>
		/// The parameter of MenuSelectetionCommand is a view Type, which MenuSelected passes to
		/// NavigateToView.
		/// </summary>
		public ICommand MenuSelectetionCommand { get; set; }
		public ICommand OrderSelectedCommand { get; set; }
		public ICommand InitiateToAddOrderCommand { get; set; }
		public ICommand DeleteOrderCommand { get; set; }
		public ICommand DeleteCustomerCommand { get; set; }
		public ICommand viewEditCustomerProfileCommand { get; set; }
        public ICommand OpenOrderNewTabCommand { get; set; }
        public ICommand SelectMenuItemsBasedOnTypedTextCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand RestaurantPinCommand { get; set; }
        public ICommand CreditCardPinCommand { get; set; }
		public ICommand OnViewAllOrderCommand { get; set; }
		/// <summary>
		/// MEF sets these imported services after the constructor returns. The constructor and
		/// anything it calls must not touch them, and OnImportsSatisfied is the first place they
		/// can be used.
		/// </summary>
		[Import]
        public IRegionManager RegionManager { get; set; }
		[Import]
		public IServiceLocator ServiceLocator { get; set; }

		[Import]
		public IEventAggregator EventAggregator { get; set; }

		/// <summary>
		/// Stored through the base class property helpers. Like the three flags below, it is set
		/// once in the constructor from ValidateMenuRole for the "Register" screen and the matching
		/// menu name, and is not recomputed later.
		/// </summary>
		public bool QuickMenuVisible
		{
			get
			{
				return GetPropertyValue<bool>();
			}
			set
			{
				SetPropertyValue<bool>(value);
			}
		}

		public bool TableManagementMenuVisible
		{
			get
			{
				return GetPropertyValue<bool>();
			}
			set
			{
				SetPropertyValue<bool>(value);
			}
		}

		/// <summary>
		/// Gate for the quick tab feature, from the "Quick Tab" role entry of the "Register"
		/// screen.
		/// </summary>
		public bool QuickTabVisible
		{
			get
			{
				return GetPropertyValue<bool>();
			}
			set
			{
				SetPropertyValue<bool>(value);
			}
		}

		public bool CreditCardMenuVisible
		{
			get
			{
				return GetPropertyValue<bool>();
			}
			set
			{
				SetPropertyValue<bool>(value);
			}
		}

		/// <summary>
		/// Department tree shown in the menu strip, rebuilt in full by
		/// RefreshUIMenuItemsForSchedule. It stays null until the first build. Code that reads it
		/// through SingleOrDefault expects at most one department checked at a time, and a second
		/// checked one makes those calls throw.
		/// </summary>
		public List<Department> Departments { get; set; }

		/// <summary>
		/// The register's view model most recently built.
		/// </summary>
		public static POSViewModel Instance { get; private set; }

		public List<POSLineItemModifier> AllModifierOptionsInfo { get; set; }

		/// <summary>
		/// Runs before MEF sets the imports, so it only sets Instance, reads role visibility,
		/// builds the commands and seeds the quick tab counter; EventAggregator is still unset
		/// here.
		/// </summary>
		[ImportingConstructor]
		public POSViewModel()
		{
			Instance = this;
			this.QuickMenuVisible = this.ValidateMenuRole("Register", "Quick Menu");
			this.TableManagementMenuVisible = this.ValidateMenuRole("Register", "Table Management");
			this.CreditCardMenuVisible = this.ValidateMenuRole("Register", "Credit Card");
            // Orders that already exist get the new table management flag. The list is copied with
            // ToList so List.ForEach can be used over POSOrders.
            ApplicationData.Instance.POSOrders.ToList().ForEach(x => x.TableManagementMenuVisible = this.TableManagementMenuVisible);


			// Checked after the table flag has been pushed to the orders; the order of these role
			// lookups does not matter otherwise.
			this.QuickTabVisible = this.ValidateMenuRole("Register", "Quick Tab");
			InitCommand();
			// Must run before any OpenNewQuickTab call, or the first new quick tab would start its
			// search at "Quick 1" even when higher numbers are in use.
			GetquickTabCountOnly();
			
		}

		private void InitCommand()
		{
			this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
			// Typed DelegateCommand<Type>, so the view binds the command parameter to the view
			// type to show.
			this.MenuSelectetionCommand = new DelegateCommand<Type>(MenuSelected);
            // Built with DelegateCommand<object>, so the object overload of OrderSelected, which
            // takes a tab index, is bound here rather than the POSOrder overload.
            this.OrderSelectedCommand = new DelegateCommand<object>(OrderSelected);
            this.InitiateToAddOrderCommand = new DelegateCommand(InitiateNewOrder);
            this.DeleteOrderCommand = new DelegateCommand(DeleteOrderCommandHandler);
            this.DeleteCustomerCommand = new DelegateCommand(DeleteCustomerCommandHandler);
            // Bound to a POSOrder parameter, the order whose customer profile the popup opens for.
            this.viewEditCustomerProfileCommand = new DelegateCommand<POSOrder>(viewEditCustomerProfile);
            this.OpenOrderNewTabCommand = new DelegateCommand(OpenNewQuickTab);
            this.SelectMenuItemsBasedOnTypedTextCommand = new DelegateCommand(SelectMenuItemsBasedOnTypedText);
            this.ClearSearchCommand = new DelegateCommand(OnClearSearch);
            this.RestaurantPinCommand = new DelegateCommand(OpenNewRestaurantTab);
            this.CreditCardPinCommand = new DelegateCommand(OpenNewCardTab);
			this.OnViewAllOrderCommand = new DelegateCommand(ViewAllOrder);
		}

        // Clear Search
        private void OnClearSearch()
        {
            this.SearchTerm = "";
            this.SelectMenuItemsBasedOnTypedText();
        }


        private void DeleteCustomerCommandHandler()
        {
            var passCode = new CustomerPinPopupView();
        }

		/// <summary>
		/// The first load fills the menus into SubRegions and loads OrderView into SubRegionsRight,
		/// and NavigateToDefaultView also sets ApplicationData.Instance.OrderViewModel. Each load
		/// then runs RefreshSelectedOrder3, which relies on OrderViewModel, so the one-time block
		/// has to come first.
		/// </summary>
		private void ViewLoaded()
		{
			if (!hasViewLoadedPreviously)
			{
                this.PopulateMenus();
				// The type name is built from the executing assembly's name. For an assembly named
				// POSApp this gives "POSApp.Views.OrderView", which resolves only while the views
				// namespace starts with the assembly name.
				this.NavigateToDefaultView(Type.GetType(Assembly.GetExecutingAssembly().
                    GetName().Name + ".Views" + ".OrderView"));

				hasViewLoadedPreviously = true;
			}
            RefreshSelectedOrder3();
        }

        /// <summary>
        /// Rebuilds Departments from the course menus and the user's role, then restores the
        /// department and category the cashier had checked. It is async void, so callers get no
        /// completion signal. It returns early without a course, menus or user, and while a search
        /// is active it reruns the search and keeps the tree as it is.
        /// </summary>
        public async void RefreshUIMenuItemsForSchedule()
        {
            if (ApplicationData.Instance.SelectedCourse == null)
                return;
            if (ApplicationData.Instance.SelectedCourse.Menus == null)
                return;
            if (ApplicationData.Instance.CurrentUser == null)
                return;
            // Taken together these checks pass only when SearchTerm holds at least one
            // non-whitespace character, for example "bur" but not "  ".
            if (!string.IsNullOrEmpty(SearchTerm) && !string.IsNullOrEmpty(SearchTerm)
                && !string.IsNullOrWhiteSpace(SearchTerm))
            {
                SelectMenuItemsBasedOnTypedText();
                return;
            }

            // The old selection is captured before the rebuild, because the rebuild replaces every
            // Department and Category object and their IsChecked flags with new ones.
            Department oldDepartment = null;
            Category oldCategories = null;
            if (Departments != null)
            {
                // SingleOrDefault throws if two departments are checked, so the tree must keep at
                // most one checked department and, within it, at most one checked category.
                oldDepartment = Departments.SingleOrDefault(x => x.IsChecked);
                if (oldDepartment != null)
                {
                    oldCategories = oldDepartment.Categories.SingleOrDefault(y => y.IsChecked);
                }
            }
            // The rebuild runs on the UI dispatcher because Departments is bound to the view.
            // Awaiting the DispatcherOperation makes this method finish only after the action has
            // run.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {

                var menuItemList = new List<Menu>();
                // A role whose CourseUserId differs from the club id sees all menus. Otherwise
                // only menus whose CategoryID and CategoryName both match one of the role's
                // sub-departments are kept. For example, a sub-department (5, "Beer") admits only
                // menus with CategoryID 5 and CategoryName "Beer".
                if (ApplicationData.Instance.CurrentUser.Role.CourseUserId != ApplicationData.Instance.SelectedCourse.Club.ClubId)
                {
                    menuItemList.AddRange(ApplicationData.Instance.SelectedCourse.Menus.ToList());
                }
                else
                {
                    foreach (var sd in ApplicationData.Instance.CurrentUser.Role.RoleSubDepartment)
                    {
                        menuItemList.AddRange(ApplicationData.Instance.SelectedCourse.Menus.Where(x => x.CategoryID == sd.SubdepartmentId
                            && x.CategoryName == sd.Name).ToList());
                    }
                }

                // Menus are sorted by DisplayOrder and then grouped by Department, ignoring case,
                // so departments appear in order of their lowest DisplayOrder. Each group takes
                // its key and Icon from its first menu, and each menu becomes one Category. Rows
                // Kitchen/Burgers(1), kitchen/Drinks(2), Proshop/Balls(3) give "Kitchen" shown as
                // "FOOD/DRINKS" with two categories, then "Proshop" shown as "PRO-SHOP".
                Departments = menuItemList.OrderBy(x => x.DisplayOrder).GroupBy(x => x.Department, StringComparer.OrdinalIgnoreCase).Select(g => new Department
                {
                    Name = g.Key,
                    DisplayName = this.GetDepartmentName(g.Key),
                    Icon = g.First().Icon,
                    Categories = g.Select(x => new Category { ID = x.CategoryID, Name = x.CategoryName }).ToList(),
                }).ToList();


                // Every department starts with its first category checked, so a department opened
                // later already shows a category. First cannot fail here because each group holds
                // at least one menu. Departments themselves start unchecked.
                Departments.ForEach(x =>
                {
                    var firstCategory = x.Categories.First();
                    firstCategory.IsChecked = true;
                });

                if (oldDepartment != null)
                {
                    // The old department is matched with == on Name, which is case-sensitive even
                    // though grouping was not. If no name matches, no department ends up checked.
                    Departments.Where(x => x.Name == oldDepartment.Name).ForEach(x => x.IsChecked = true);
                }

                if (oldCategories != null)
                {
                    // A category named like the old one is checked and the other categories of the
                    // same department are cleared. This runs in every department, so one name
                    // shared by two departments checks a category in both. Departments with no
                    // match keep their first category checked.
                    foreach (var dept in Departments)
                    {
                        foreach (var cat in dept.Categories)
                        {
                            if (cat.Name == oldCategories.Name)
                            {
                                cat.IsChecked = true;

                                var cto = dept.Categories.Where(x => x.Name != oldCategories.Name).ToList();
                                foreach (var catto in cto)
                                {
                                    catto.IsChecked = false;
                                }
                            }
                        }
                    }
                }

                // Departments is a plain auto-property, so the view only learns of the new list
                // from this explicit notification.
                this.RaisePropertyChanged("Departments");

                // Only a restored department is checked at this point, so on the very first build,
                // or when the old department has vanished, no DepartmentSelectedEvent is
                // published.
                var department = Departments.SingleOrDefault(x => x.IsChecked);
                if (department != null)
                {
                    this.RefreshDepartmentMenus(department);
                }
            }));
        }

        /// <summary>
        /// Fetches fresh course details for the current course, cashier and till, replaces
        /// SelectedCourse.Menus, attaches the pricing schedules, then rebuilds the menu tree on the
        /// UI thread. It is started with Task.Run from the EventMenuItemUpdated handler, so
        /// everything before the dispatcher call runs on a pool thread.
        /// </summary>
        public async Task RefreshMenuItemsFromRemote2()
        {
            var tillID = ApplicationData.Instance.CurrentTerminal.Id;
            var cashierId = ApplicationData.Instance.CurrentUser.Id;
            var CourseId = ApplicationData.Instance.SelectedCourse.ID.ToString();
            // Endpoint, path and header names and values all come from RestConfig; the body is
            // serialized as JSON because RequestFormat is Json.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CourseDetails, Method.POST);
            request.RequestFormat = DataFormat.Json;
            request.AddBody(new
            {
                CourseId = CourseId,
                CashierId = cashierId,
                TillID = tillID
            });
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            // This token source is passed to ExecuteTaskAsync and is not cancelled anywhere in
            // this class.
            var cts = new System.Threading.CancellationTokenSource();
            var response = await client.ExecuteTaskAsync(request, cts.Token);
            // Content that deserializes to null, such as an empty body, skips the whole update and
            // leaves the current menus in place.
            POSApp.Data.DataModels.RootObject courseDetails = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(response.Content);
            if (courseDetails != null)
            {
                Department department = Departments.SingleOrDefault(x => x.IsChecked);
                Category category = new Category();
                if (department != null)
                {
                    category = department.Categories.SingleOrDefault(y => y.IsChecked);
                }
                var newCourseDetails = courseDetails;
                // Menus must be replaced before the schedule update, because
                // UpdateMenuItemWithMultipleInventoryPricingScheduleList walks
                // SelectedCourse.Menus and would otherwise tag the old items.
                ApplicationData.Instance.SelectedCourse.Menus = newCourseDetails.Record.Menus;
                UpdateMenuItemWithMultipleInventoryPricingScheduleList(newCourseDetails.Record);

                // Both the tree rebuild and the EventApplicationMenusRefreshedFromRemote notice
                // must run on the UI thread. This dispatch is not awaited, so the task completes
                // before they run.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    RefreshUIMenuItemsForSchedule();
                    EventAggregator.GetEvent<EventApplicationMenusRefreshedFromRemote>().Publish(true);

                }));

            }
        }


        /// <summary>
        /// Builds the menu tree, then shows QuickMenuView in the SubRegions region. Called only
        /// from the first ViewLoaded.
        /// </summary>
        private void PopulateMenus()
        {
            this.RefreshUIMenuItemsForSchedule();
			this.NavigateToView(typeof(QuickMenuView));
		}

        /// <summary>
        /// Does no filtering itself. It publishes SearchTerm through EventSearchMenuItem, but only
        /// once a course with menus and a current user exist.
        /// </summary>
        private void SelectMenuItemsBasedOnTypedText()
        {
            if (ApplicationData.Instance.SelectedCourse == null)
                return;
            if (ApplicationData.Instance.SelectedCourse.Menus == null)
                return;
            if (ApplicationData.Instance.CurrentUser == null)
                return;
            this.EventAggregator.GetEvent<EventSearchMenuItem>().Publish(this.SearchTerm);
        }

        /// <summary>
        /// Maps department keys to their display captions. The switch is case-sensitive: "Kitchen"
        /// gives "FOOD/DRINKS" and "Proshop" gives "PRO-SHOP", while "kitchen" falls to the default
        /// and gives "KITCHEN".
        /// </summary>
        private string GetDepartmentName(string key)
		{
			switch (key)
			{
				case "Kitchen":
					return "FOOD/DRINKS";
				case "Proshop":
					return "PRO-SHOP";
				default:
					return key.ToUpper();
			}
		}

		/// <summary>
		/// Shows the chosen panel, clears the search, asks voucher and punch card types to reload,
		/// then republishes the checked department so the new panel loads its items.
		/// </summary>
		private void MenuSelected(Type view)
		{
			this.NavigateToView(view);

			// The checked department is read before the search is cleared, and it is published
			// last, after the empty search term, so subscribers see the unfiltered term first.
			var department = Departments.SingleOrDefault(x => x.IsChecked);
			OnClearSearch();
            this.RefreshClubVoucherTypes();
            this.RefreshClubPunchCardTypes();

			if (department != null)
			{
				this.RefreshDepartmentMenus(department);
			}
		}

        public void RefreshClubVoucherTypes()
        {
            this.EventAggregator.GetEvent<EventClubVoucherTypeRefresh>().Publish(true);
        }
        public void RefreshClubPunchCardTypes()
        {
            this.EventAggregator.GetEvent<EventClubPunchCardTypesRefresh>().Publish(true);
        }

        /// <summary>
        /// Subscribers to DepartmentSelectedEvent load the items of the given department.
        /// </summary>
        private void RefreshDepartmentMenus(Department department)
		{
			this.EventAggregator.GetEvent<DepartmentSelectedEvent>().Publish(department);
		}

        

		/// <summary>
		/// Tab selection by position. The command parameter goes through Convert.ToInt32, so a
		/// boxed 2 or the string "2" both select index 2. Seat selection resets to the first seat
		/// (0) and the intended seat to -1 before the register is restructured and refreshed.
		/// </summary>
		private void OrderSelected(object prm)
		{
            ApplicationData.Instance.SelectedPOSOrderIndex = Convert.ToInt32(prm);
            ApplicationData.Instance.SelectedSeatIndex = 0;
            ApplicationData.Instance.SelectedIntendedOrderSeatIndex = -1;
            this.RefreshSelectedOrder3();
		}
        /// <summary>
        /// Selection by order object. RestructureForOrder2 locates the order, and
        /// RefreshSelectedOrder2 only repaints through OrderViewModel. Calls with a POSOrder
        /// argument bind to this overload rather than the index one.
        /// </summary>
        private void OrderSelected(POSOrder order)
        {
            ApplicationData.Instance.RestructureForOrder2(order);
            this.RefreshSelectedOrder2();
        }


        /// <summary>
        /// An active lock-screen user skips the PIN prompt and gets the order at once. Otherwise
        /// the PIN popup opens, and both values of RequiresPinOnQuickTab lead to the same call.
        /// </summary>
        private void InitiateNewOrder()
		{
            if(ApplicationData.Instance.CurrentTerminal.LockScreen.GetValueOrDefault()
                && ApplicationData.Instance.LockScreenUser != null)
            {
                CreateNewOrderForUser(ApplicationData.Instance.LockScreenUser);
                return;
            }
			if (ApplicationData.Instance.CurrentTerminal.RequiresPinOnQuickTab.GetValueOrDefault())
            {
                EnterPinForNewOrder();
			}
			else
			{
                EnterPinForNewOrder();
			}
		}

        /// <summary>
        /// Modal PIN prompt for a new order. A click disables Login and sends the PIN with the club
        /// id; the response is parsed in the callback and handled on the UI thread. Status 1 with a
        /// valid record closes the popup and starts the order for the returned user. An invalid PIN
        /// re-enables Login and shows the server message, and any other status also clears the
        /// entry once OK is pressed.
        /// </summary>
        private void EnterPinForNewOrder()
        {
            var view = new POSApp.DialogWindows.AdminUserPinPopup();
            view.Login.Click += ((s, ewg) =>
            {

                // Disabling Login first stops repeat clicks from sending a second PIN check while
                // one is pending; every failure branch turns it back on.
                view.Login.IsEnabled = false;
                long? CourseID = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string Pin = view.Pin;
                try
                {
                    POSDataAccess.GetUniqueIdentificationPin2(CourseID, Pin, xx =>
                    {
                        var apiResponse = xx.Content;

                        UniquePinModel2 Model;
                        Model = JsonConvert.DeserializeObject<UniquePinModel2>(apiResponse);
                        // The callback can run off the UI thread, so all window and dialog work is
                        // moved to the dispatcher.
                        Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                        {
                            if (Model != null && Model.Status == 1)
                            {
                                if (Model.record.Valid)
                                {
                                    view.Close();
                                    var selectedUser = Model.record.User;

                                    CreateNewOrderForUser(selectedUser);
                                }
                                else
                                {
                                    view.Login.IsEnabled = true;
                                    System.Windows.Forms.MessageBox.Show(Model.Message, "EllaRex", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                                }
                            }
                            else
                            {
                                view.Login.IsEnabled = true;
                                // A response that does not parse leaves Model null; the message
                                // box then shows no text, and OK still clears the entry.
                                if (System.Windows.Forms.MessageBox.Show(Model?.Message, "EllaRex", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.OK)
                                {
                                    view.ClearBtn_Click(null, null);
                                }
                            }
                        }));
                    });
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            });
            view.ShowDialog();
        }


        /// <summary>
        /// Switches the lock-screen user if the terminal uses one, asks for a customer with the
        /// user preset as tip employee, and creates the order if a customer was picked. The
        /// register is refreshed either way, so cancelling the dialog still repaints the selection.
        /// </summary>
        private async void CreateNewOrderForUser(User aSelectedUser)
        {
            var ordersVm = ApplicationData.Instance.OrderViewModel;
            if (ApplicationData.Instance.CurrentTerminal.LockScreen.GetValueOrDefault())
            {
                ordersVm.SetAndSwitchLockScreenUser2(aSelectedUser);
            }

            // Both null arguments mean no existing customer or order is being edited. The same
            // dialog is used with real values by EditOrderCustomer.
            var customerWindow = new SelectCustomerForOrderSeatDialog(null, null, EventAggregator);
            customerWindow.Owner = Application.Current.MainWindow;
            var courseUser = new CourseUser
            {
                ID = Convert.ToInt32(aSelectedUser.Id),
                UserName = aSelectedUser.UserName,
                FirstName = aSelectedUser.FirstName,
                LastName = aSelectedUser.LastName,
                Email = aSelectedUser.Email,
                EmployeeColor = aSelectedUser.EmployeeColor
            };
            customerWindow.SelectedUserForTip = courseUser;
            customerWindow.ShowDialog();
            var customer = customerWindow.Customer;
            if (customer != null)
            {
                // CreateNewOrderWithoutAdding2 returns a result with Status and ReturnObject.
                // ApplicationData.Instance.AddOrder is what makes the new order part of the shared
                // order lists.
                var result = await ordersVm.CreateNewOrderWithoutAdding2(customer, customerWindow.OrderCourseUsers, customerWindow.TabName, customerWindow.TableNumber);
                if (result.Status)
                {
                    var order = (POSOrder)result.ReturnObject;
                    ApplicationData.Instance.AddOrder(order);
                }
                else
                {
                    AlertManager.ShowAlert(result.ErrorMessage(), null, 2000);
                }
            }
            this.RefreshSelectedOrder2();
        }

        /// <summary>
        /// Asks how many seats to add and creates them under the order. The entered text goes
        /// through int.TryParse, and non-numeric input leaves the popup open.
        /// </summary>
        public void AddSeatsOrder(POSOrder primaryOrder)
        {
            // Selecting the order first makes it the current one before the popup opens and before
            // the seats are created.
            this.OrderSelected(primaryOrder);
            var view = new ManageSeatsPopup();
            view.Login.Click += (async (s, ewg) =>
            {
                int intendedSeatCount;
                if (!int.TryParse(view.Pin, out intendedSeatCount))
                    return;
                // CreateSeatsOrder ignores counts of zero or below, so entering "0" closes the
                // popup without adding seats.
                this.CreateSeatsOrder(primaryOrder, intendedSeatCount);
                view.Close();
            });
            view.ShowDialog();
        }

        /// <summary>
        /// Adds seats only for a positive count. The order is selected again before
        /// AddSeatsInOrder, because callers such as CreateNewRestaurantTabForUser do not select it.
        /// A count of 3 is handed to OrderViewModel.AddSeatsInOrder unchanged.
        /// </summary>
        public async void CreateSeatsOrder(POSOrder primaryOrder, int intendedSeatCount)
        {
            if (intendedSeatCount > 0)
            {
                this.OrderSelected(primaryOrder);
                ApplicationData.Instance.OrderViewModel.AddSeatsInOrder(primaryOrder, intendedSeatCount);
            }
        }



        /// <summary>
        /// Picks the next free "Quick N" name, then creates the tab for the lock-screen user,
        /// through the PIN popup, or with no employee, depending on the terminal. With the counter
        /// at 2 and a "Quick 3" already open, the loop tries 3, finds it taken and settles on
        /// "Quick 4". The counter becomes 4 before creation, even if creation then fails or the PIN
        /// is cancelled.
        /// </summary>
        public async void OpenNewQuickTab()
        {
            int lowestIndex = heighestValueOfQuick;
            lowestIndex++;
            string potentialQuickName = "Quick " + lowestIndex.ToString();
            // Names are compared exactly, so a tab renamed "quick 3" does not block "Quick 3".
            while (ApplicationData.Instance.POSOrders.Where(x => x.TabName == potentialQuickName).Count() > 0)
            {
                lowestIndex++;
                potentialQuickName = "Quick " + lowestIndex.ToString();
            }
            heighestValueOfQuick = lowestIndex;
            var setting = ApplicationData.Instance.Settings;
            if (ApplicationData.Instance.CurrentTerminal.LockScreen.GetValueOrDefault()
                && ApplicationData.Instance.LockScreenUser != null)
            {
                // The tab is tied to the lock-screen user as its only employee.
                var selecteCourseUsers = this.PrepareSelectedEmployeForOrder2(ApplicationData.Instance.LockScreenUser);
                var result = await ApplicationData.Instance.OrderViewModel.CreateNewOrderWithoutAdding2(null, selecteCourseUsers, potentialQuickName, "");
                if (result.Status)
                {
                    var order = (POSOrder)result.ReturnObject;
                    ApplicationData.Instance.AddOrder(order);
                }
                else
                {
                    // Returning here skips the selection refresh at the end, unlike the failure in
                    // the no-employee branch below.
                    AlertManager.ShowAlert(result.ErrorMessage(), null, 2000);
                    return;
                }
            }
            else if (ApplicationData.Instance.CurrentTerminal.RequiresPinOnQuickTab.GetValueOrDefault())
            {
                // The PIN path ends here because the popup creates the tab and refreshes the
                // selection itself once the PIN is accepted.
                this.EnterPinPopUpForNewQuickTab(potentialQuickName);
                return;
            }
            else
            {
                // Null employees and an empty table number: the tab belongs to nobody until one is
                // assigned.
                var result = await ApplicationData.Instance.OrderViewModel.CreateNewOrderWithoutAdding2(null, null, potentialQuickName, "");
                if (result.Status)
                {
                    var order = (POSOrder)result.ReturnObject;

                    ApplicationData.Instance.AddOrder(order);
                }
                else
                {
                    AlertManager.ShowAlert(result.ErrorMessage(), null, 2000);
                }
            }



            this.RefreshSelectedOrder2();
        }

        /// <summary>
        /// Same PIN flow as EnterPinForNewOrder, but a valid PIN creates the quick tab directly
        /// under the given name, tied to the returned user. The table number is null here, where
        /// the other quick tab paths pass "". The lock-screen user is switched first when the
        /// terminal uses one.
        /// </summary>
        private void EnterPinPopUpForNewQuickTab(string tabname)
        {
            var view = new POSApp.DialogWindows.AdminUserPinPopup();
            view.Login.Click += ((s, ewg) =>
            {

                view.Login.IsEnabled = false;
                long? CourseID = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string Pin = view.Pin;
                try
                {
                    POSDataAccess.GetUniqueIdentificationPin2(CourseID, Pin, xx =>
                    {
                        var apiResponse = xx.Content;

                        UniquePinModel2 Model;
                        Model = JsonConvert.DeserializeObject<UniquePinModel2>(apiResponse);
                        Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                        {
                            if (Model != null && Model.Status == 1)
                            {
                                if (Model.record.Valid)
                                {
                                    view.Close();
                                    var selectedUser = Model.record.User;

                                    var ordersVm = ApplicationData.Instance.OrderViewModel;
                                    if (ApplicationData.Instance.CurrentTerminal.LockScreen.GetValueOrDefault())
                                    {
                                        ordersVm.SetAndSwitchLockScreenUser2(selectedUser);
                                    }

                                    var selecteCourseUsers = this.PrepareSelectedEmployeForOrder2(selectedUser);

                                    var result = await ordersVm.CreateNewOrderWithoutAdding2(null, selecteCourseUsers, tabname, null);
                                    if (result.Status)
                                    {
                                        var order = (POSOrder)result.ReturnObject;
                                        ApplicationData.Instance.AddOrder(order);
                                    }
                                    else
                                    {
                                        AlertManager.ShowAlert(result.ErrorMessage(), null, 2000);
                                    }
                                    this.RefreshSelectedOrder2();
                                }
                                else
                                {
                                    view.Login.IsEnabled = true;
                                    System.Windows.Forms.MessageBox.Show(Model.Message, "EllaRex", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                                }
                            }
                            else
                            {
                                view.Login.IsEnabled = true;
                                if (System.Windows.Forms.MessageBox.Show(Model?.Message, "EllaRex", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.OK)
                                {
                                    view.ClearBtn_Click(null, null);
                                }
                            }
                        }));
                    });
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            });
            view.ShowDialog();
        }
        /// <summary>
        /// Wraps one user as the employee list of a new order. Id 0 marks a link that is not saved
        /// yet, and AdminUserId carries the user's Id. A null user gives null rather than an empty
        /// collection, which callers pass on as "no employee".
        /// </summary>
        private ObservableCollection<OrderCourseUser> PrepareSelectedEmployeForOrder2(User aSelectedUser)
        {
            ObservableCollection<OrderCourseUser> selecteCourseUsers = null;
            if (aSelectedUser != null)
            {
                selecteCourseUsers = new ObservableCollection<OrderCourseUser>();
                selecteCourseUsers.Add(new OrderCourseUser()
                {
                    Id = 0,
                    AdminUserId = Convert.ToInt64(aSelectedUser.Id),
                    UserName = aSelectedUser.UserName,
                    EmployeeColor = aSelectedUser.EmployeeColor
                });
            }

            return selecteCourseUsers;
        }
        /// <summary>
        /// Builds a POSOrder with both exemptions set to "None" and the given customer. It is not
        /// added to ApplicationData, so the caller must do that.
        /// </summary>
        public static POSOrder CreateNewOrder(Customer customer)
        {
            return new POSOrder()
            {
                TaxExempt = "None",
                ServiceChargeExempt = "None",
                IsChecked = false,
                Customer = customer               
            };
        }

        /// <summary>
        /// Used by the CustomeEditEvent handler. The selected index must be below POSOrders.Count
        /// as well as non-negative, or ElementAt throws.
        /// </summary>
        public void EditSelectedOrderCustomer()
        {
            if (ApplicationData.Instance.SelectedPOSOrderIndex >= 0)
            {
                var order = ApplicationData.Instance.POSOrders.ElementAt(ApplicationData.Instance.SelectedPOSOrderIndex);
                this.EditOrderCustomer(order);
            }
        }

        /// <summary>
        /// Opens the customer dialog for an order and, on Done with a customer, stores the
        /// customer, employees, tab name and table number. For a saved customer it links the
        /// customer on the server and reprices the items from the reply. Last, it swaps in a JSON
        /// clone of the order and saves the primary and its seats if the employee set changed.
        /// </summary>
        public void EditOrderCustomer(POSOrder order)
        {
            // Positions in the three order lists are captured, POSOrders before OrderSelected and
            // the other two after it, and later passed to
            // RefreshUIOFSelectedOrderTabAtIndexWithOrder, which uses the AllPOSOrders one to
            // replace the stored order.
            var editingOrderIndex = ApplicationData.Instance.POSOrders.IndexOf(order);
            OrderSelected(order);
            var editingOrderIndexInAllOrders = ApplicationData.Instance.AllPOSOrders.IndexOf(order);
            var editingIndexInPOSOrdersForMoveOrdersList = ApplicationData.Instance.POSOrdersForMoveOrdersList.IndexOf(order);
            
            List<long> employeeIdsInOrder = new List<long>();
            if (order.OrderCourseUsers != null)
            {
                // A null AdminUserId counts as 0 in these comparisons.
                employeeIdsInOrder = order.OrderCourseUsers.Select(x => x.AdminUserId.GetValueOrDefault()).ToList();
            }

            var view = new SelectCustomerForOrderSeatDialog(order.Customer, order, EventAggregator);
            // The dialog is prefilled with the current table and tab so Done keeps them unless the
            // cashier edits them.
            view.textTableNo.Text = order.TableNumber;
            view.textTabName.Text = order.TabName;
            view.ShowDialog();
            // Cancelling the dialog or finishing without a customer leaves the order untouched and
            // does not refresh.
            if (view.IsDonePressed)
            {
                Customer editedCustomer = view.Customer;

                if (editedCustomer != null)
                {
                    order.Customer = editedCustomer;
                    List<long> employeeIdsInOrderForPrmaryAndSeats = new List<long>();
                    if (view.OrderCourseUsers != null)
                    {
                        employeeIdsInOrderForPrmaryAndSeats = view.OrderCourseUsers.Select(x => x.AdminUserId.GetValueOrDefault()).ToList();
                        // A new list is made so the order does not share the dialog's collection.
                        order.OrderCourseUsers = new List<POSApp.Data.DataModels.OrderCourseUser>(view.OrderCourseUsers);

                        // A null PrimaryOrderId marks a primary tab, and each seat in SeatOrders
                        // gets its own copy of the new employee list. Editing a seat changes only
                        // that seat.
                        if (order.PrimaryOrderId == null)
                        {
                            foreach (var seat in ApplicationData.Instance.SeatOrders)
                            {
                                seat.OrderCourseUsers = new List<POSApp.Data.DataModels.OrderCourseUser>(view.OrderCourseUsers);
                            }
                        }
                    }
                    bool employeeHasChangedInOrder = false;
                    // Symmetric difference of the old and new employee ids. Old {4, 7} and new {7,
                    // 9} give {4} and {9}, a count of 2, so the set changed. The same ids in
                    // another order give nothing. If the dialog returns no employee list, the new
                    // set is empty, and any old employee counts as a change.
                    var disJointOldEmployees = employeeIdsInOrder.Except(employeeIdsInOrderForPrmaryAndSeats);
                    var disJointNewEmployees = employeeIdsInOrderForPrmaryAndSeats.Except(employeeIdsInOrder);
                    if (disJointOldEmployees.Union(disJointNewEmployees).Count() > 0)
                    {
                        employeeHasChangedInOrder = true;
                    }


                    // The search box text wins unless it is empty and the tab name box is filled.
                    // Search "" with tab "Patio" gives "Patio", search "Bob" gives "Bob", and both
                    // empty give "".
                    order.TabName = string.IsNullOrEmpty(view.txtSearchBox.Text) && !string.IsNullOrEmpty(view.textTabName.Text)
                            ? view.textTabName.Text : view.txtSearchBox.Text;
                    order.TableNumber = view.textTableNo.Text;



                    // A CustomerId above 0 is a saved profile that must be linked to the order on
                    // the server. StartTransactionProcessing2 is matched by
                    // TransactionProcessingFinished2 in each of the three status branches below.
                    if (editedCustomer.CustomerId > 0)
                    {

                        ApplicationData.Instance.OrderViewModel.StartTransactionProcessing2();
                        POSDataAccess.GetAssociateCustomerToOrder(editedCustomer.CustomerId,
                                                        ApplicationData.Instance.SelectedCourse.ID,
                                                        order.ID,
                                                        xx =>
                                                        {
                                                            // A 401 finishes processing and logs out. The local
                                                            // order changes made above are not cloned or saved
                                                            // on this path.
                                                            if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                                                            {
                                                                ApplicationData.Instance.OrderViewModel.TransactionProcessingFinished2();
                                                                LogoutonUnAuthorizedAccess();
                                                            }
                                                            else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                                                            {
                                                                
                                                                // The reply is handled on the UI thread because the
                                                                // flag popup, message boxes and bound items are
                                                                // touched.
                                                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                {
                                                                    ApplicationData.Instance.OrderViewModel.TransactionProcessingFinished2();
                                                                    //add a changed customer to the order
                                                                    var response = JsonConvert.DeserializeObject<AssociateCustomerToOrderResponse>(xx.Content);
                                                                    // A null Record skips every customer-based change
                                                                    // below, but the order is still refreshed and, if
                                                                    // needed, saved.
                                                                    if (response.Record != null)
                                                                    {
                                                                        #region Customer Alert Pop Up
                                                                        //Handle Customer Flag Actions
                                                                        if (response.Record.ActiveFlagsCount > 0)
                                                                        {
                                                                            // The flag popup gets the membership id and customer
                                                                            // id. Without permission to delete flags, its
                                                                            // deactivate-all button is hidden.
                                                                            List<string> customerIds = new List<string>();
                                                                            customerIds.Add(editedCustomer.CustomerId.ToString());
                                                                            var customerFlagAlertView = new CustomerFlagAlertPopup(new List<string> { response.Record.MembershipId }, customerIds, 0);
                                                                            if (!ApplicationData.Instance.CanDeleteFlags())
                                                                            {
                                                                                customerFlagAlertView.DeactivateAllBtn.Visibility = System.Windows.Visibility.Collapsed;
                                                                            }
                                                                            customerFlagAlertView.Owner = Application.Current.MainWindow;
                                                                            customerFlagAlertView.ShowDialog();
                                                                        }
                                                                        #endregion

                                                                        #region Add Customer Discounted Rule on Order and Order Details
                                                                        //Handle Customer Discount Rules
                                                                        if (response?.Record?.CustomerDiscountRuleList == null || response?.Record?.CustomerDiscountRuleList?.Count == 0)
                                                                        {
                                                                            // No rules from the server clears any rules held on
                                                                            // the customer. Item prices are reset only when the
                                                                            // order has no order-level discount (0 or null), so
                                                                            // a manual order discount is left in place.
                                                                            order.Customer.CustomerDiscountRule.Clear();
                                                                            if (order.Discount == 0 || order.Discount == null)
                                                                            {
                                                                                order.Items.ForEach(x =>
                                                                                {
                                                                                    x.ResetPrice();
                                                                                   
                                                                                });
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            foreach (var rule in response.Record.CustomerDiscountRuleList)
                                                                            {
                                                                                // Server rules are added to the customer's existing
                                                                                // list, not replacing it.
                                                                                order.Customer.CustomerDiscountRule.Add(rule);
                                                                            }
                                                                        }
                                                                        #endregion

                                                                        #region Customer Wallet Details against Spreely info of customer against Order
                                                                        //Handle Order Payments related Properties
                                                                        order.Customer.CustomerWallets = response?.Record?.CustomerWallets;
                                                                        #endregion

                                                                        #region Customer Credit Vouchers against Order attached Customer
                                                                        order.Customer.CustomerCreditVouchers = response?.Record?.CustomerCreditVouchers;
                                                                        #endregion

                                                                        order.Customer.MembershipId = response?.Record?.MembershipId;
                                                                        // True sets ServiceChargeExempt to "All", while
                                                                        // false or null leaves the order's existing value.
                                                                        if (response.Record.ServiceChargeExempt.GetValueOrDefault())
                                                                            order.ServiceChargeExempt = "All";

                                                                        #region Add Customer Wise Multiple Inventory List Items on Order and Order Details
                                                                        //Handle MPI
                                                                        if (response?.Record?.MultipleInventoryPricingSchedule != null && response?.Record?.MultipleInventoryPricingSchedule?.Count > 0)
                                                                        {
                                                                            foreach (var rule in response.Record.MultipleInventoryPricingSchedule)
                                                                            {
                                                                                // Pricing schedules are added to the customer's
                                                                                // existing list.
                                                                                order.Customer.MultipleInventoryPricingSchedule.Add(rule);
                                                                            }
                                                                        }
                                                                        #endregion
                                                                        #region Customer Membership Discount Calculations on Order Details Items
                                                                        // Every item is repriced. An item that already
                                                                        // carries a discount is reset first, so discounts do
                                                                        // not stack. A rule matching both department and
                                                                        // sub-department (CategoryID) wins. Without one,
                                                                        // rules for the whole department (no
                                                                        // SubDepartmentId) apply. Among the matches the
                                                                        // highest percentage counts.
                                                                        foreach (var item in order.Items)
                                                                        {
                                                                            List<CustomerDiscountRule> discountedItemsin2;
                                                                            if (item.DiscountAmount > 0)
                                                                            {
                                                                                item.ResetPrice();
                                                                            }
                                                                            // Given rules Bar/sub 5 at 10% and Bar/no sub at
                                                                            // 15%, an item in Bar category 5 gets 10%, since the
                                                                            // specific match is found first, and an item in Bar
                                                                            // category 6 falls back to 15%.
                                                                            discountedItemsin2 = order.Customer.CustomerDiscountRule.Where(x => x.DepartmentName == item.DepartmentName && x.SubDepartmentId == item.CategoryID).ToList();
                                                                            if (discountedItemsin2.Count <= 0)
                                                                            {
                                                                                discountedItemsin2 = order.Customer.CustomerDiscountRule.Where(x => x.DepartmentName == item.DepartmentName && !x.SubDepartmentId.HasValue).ToList();
                                                                            }
                                                                            if (discountedItemsin2.Count > 0)
                                                                            {
                                                                                decimal percentageDiscount = discountedItemsin2.Max(x => x.DiscountPercentage);
                                                                                decimal? discountAmount2 = 0;
                                                                                decimal? sellingPrice = 0;
                                                                                // Combo items are repriced per component by
                                                                                // ApplyDiscountRuleToComboItem, which then sums the
                                                                                // totals onto the combo.
                                                                                if (item.ComboOrderDetails != null && item.ComboOrderDetails.Count > 0)
                                                                                {
                                                                                    ApplyDiscountRuleToComboItem(percentageDiscount, item);
                                                                                }
                                                                                else
                                                                                {
                                                                                    // Options, both loose ones and those under option
                                                                                    // categories, get the same percentage, with each
                                                                                    // TotalPrice scaled by the item's quantity.
                                                                                    discountAmount2 = item.GetPercentageDiscount(percentageDiscount);

                                                                                    item.SelectedOptions.ForEach(x =>
                                                                                    {
                                                                                        x.UnitPrice = x.GetDiscountedPrice(percentageDiscount);
                                                                                        x.TotalPrice = x.GetDiscountedPrice(percentageDiscount) * item.ItemQuantity;
                                                                                        x.Discount = x.GetPercentageDiscount(percentageDiscount);
                                                                                    });
                                                                                    item.SelectedOptionCategories.ForEach(m =>
                                                                                    {
                                                                                        m.MenuOption.ForEach(x =>
                                                                                        {
                                                                                            x.UnitPrice = x.GetDiscountedPrice(percentageDiscount);
                                                                                            x.TotalPrice = x.GetDiscountedPrice(percentageDiscount) * item.ItemQuantity;
                                                                                            x.Discount = x.GetPercentageDiscount(percentageDiscount);
                                                                                        });
                                                                                    });
                                                                                    // With a floor price, the discounted line total may
                                                                                    // not fall below floor × quantity. With unit 10,
                                                                                    // quantity 2 and discount 6, the selling price would
                                                                                    // be 14; a floor of 8 means 16, so SellingPrice
                                                                                    // becomes 16 and a message names the item.
                                                                                    // DiscountAmount below still records the computed 6.
                                                                                    if (item.DiscountedFloorPrice != null)
                                                                                    {
                                                                                        sellingPrice = item.IndivisualUnitPrice * item.ItemQuantity - discountAmount2.GetValueOrDefault();
                                                                                        if (sellingPrice >= (item.DiscountedFloorPrice * item.ItemQuantity))
                                                                                        {
                                                                                            item.SellingPrice = Math.Round(sellingPrice.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero);
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            string message = "Discount cannot be applied on following items:\n";
                                                                                            item.SellingPrice = Math.Round(((item.DiscountedFloorPrice.GetValueOrDefault()) * item.ItemQuantity), 2, MidpointRounding.AwayFromZero);
                                                                                            message = message + item.Name + " has floor price of " + item.SellingPrice + "\n";
                                                                                            MessageBox.Show(message);
                                                                                        }
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        // Without a floor, the discount is capped at the
                                                                                        // line total, so SellingPrice never goes negative.
                                                                                        // With unit 5, quantity 1 and discount 7, the
                                                                                        // discount becomes 5 and the selling price 0.
                                                                                        if (discountAmount2 > (item.IndivisualUnitPrice * item.ItemQuantity))
                                                                                        {
                                                                                            discountAmount2 = item.IndivisualUnitPrice * item.ItemQuantity;
                                                                                        }
                                                                                        item.SellingPrice = Math.Round(((item.IndivisualUnitPrice * item.ItemQuantity) - discountAmount2.GetValueOrDefault()), 2, MidpointRounding.AwayFromZero);
                                                                                    }
                                                                                    // UnitListPrice holds the undiscounted line total.
                                                                                    // All money values are rounded to 2 places with
                                                                                    // midpoint away from zero, so 2.345 becomes 2.35.
                                                                                    item.UnitListPrice = Math.Round(((item.IndivisualUnitPrice) * item.ItemQuantity), 2, MidpointRounding.AwayFromZero);
                                                                                    item.DiscountAmount = Math.Round(discountAmount2.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero);
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                // With no matching rule, the item goes back to its
                                                                                // undiscounted price, removing any earlier customer
                                                                                // discount.
                                                                                item.ResetPrice();
                                                                            }
                                                                        }
                                                                        #endregion
                                                                    }
                                                                    // The clone swap and refresh run only after the
                                                                    // repricing above, so the stored copy carries the
                                                                    // new prices.
                                                                    RefreshUIOFSelectedOrderTabAtIndexWithOrder(editingOrderIndex, editingOrderIndexInAllOrders, editingIndexInPOSOrdersForMoveOrdersList, order);
                                                                    if (employeeHasChangedInOrder)
                                                                    {
                                                                        // Saves the clone now stored in AllPOSOrders at the
                                                                        // captured position. That position must be valid,
                                                                        // which requires the order to be in AllPOSOrders
                                                                        // when the employees change.
                                                                        var editingUIOrderObject = ApplicationData.Instance.AllPOSOrders[editingOrderIndexInAllOrders];
                                                                        ApplicationData.Instance.OrderViewModel.SavePrimaryAndSeats(editingUIOrderObject);
                                                                    }

                                                                }));
                                                            }
                                                            else
                                                            {
                                                                // Any status other than 401 or OK still keeps the
                                                                // local edits: processing ends, the order is
                                                                // refreshed and employee changes are saved, but no
                                                                // customer data from the server is applied.
                                                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                {
                                                                    ApplicationData.Instance.OrderViewModel.TransactionProcessingFinished2();
                                                                    RefreshUIOFSelectedOrderTabAtIndexWithOrder(editingOrderIndex, editingOrderIndexInAllOrders, editingIndexInPOSOrdersForMoveOrdersList, order);
                                                                    if (employeeHasChangedInOrder)
                                                                    {
                                                                        var editingUIOrderObject = ApplicationData.Instance.AllPOSOrders[editingOrderIndexInAllOrders];
                                                                        ApplicationData.Instance.OrderViewModel.SavePrimaryAndSeats(editingUIOrderObject);
                                                                    }

                                                                }));
                                                            }
                                                        });
                    }
                    else
                    { // when there is no profile
                        // A customer without a saved profile needs no server link, so the refresh
                        // and optional save run at once.
                        RefreshUIOFSelectedOrderTabAtIndexWithOrder(editingOrderIndex, editingOrderIndexInAllOrders, editingIndexInPOSOrdersForMoveOrdersList, order);

                        if (employeeHasChangedInOrder)
                        {
                            var editingUIOrderObject = ApplicationData.Instance.AllPOSOrders[editingOrderIndexInAllOrders];
                            ApplicationData.Instance.OrderViewModel.SavePrimaryAndSeats(editingUIOrderObject);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Replaces the AllPOSOrders entry at the given position with a JSON round-trip copy of the
        /// order, so only its JSON-serialized members carry over, then restructures and refreshes
        /// the register. Only the AllPOSOrders position is read here, and a position of -1 skips
        /// the swap.
        /// </summary>
        public void RefreshUIOFSelectedOrderTabAtIndexWithOrder(int editingOrderIndex, int editingOrderIndexInAllOrders, int editingIndexInPOSOrdersForMoveOrdersList, POSOrder order)
        {
            POSOrder tempClonedObject = JsonConvert.DeserializeObject<POSOrder>(JsonConvert.SerializeObject(order));

            if (editingOrderIndexInAllOrders >= 0)
            {
                ApplicationData.Instance.AllPOSOrders[editingOrderIndexInAllOrders] = tempClonedObject; // so it doesnt get overwritten after get full from remote
            }

            this.RefreshSelectedOrder3();
        }

        /// <summary>
        /// Applies one percentage to every component of a combo, using each component's Quantity.
        /// The floor, cap and rounding rules are those used for single items in EditOrderCustomer.
        /// The combo's own SellingPrice, UnitListPrice and DiscountAmount become sums over its
        /// components, so components selling at 4.50 and 3.00 give a combo price of 7.50.
        /// </summary>
        public void ApplyDiscountRuleToComboItem(decimal percentageDiscount, OrderDetails menuComboItemObj)
        {
            decimal? discountAmount2 = 0;
            decimal? sellingPrice = 0;
            foreach (var menuItemObj in menuComboItemObj.ComboOrderDetails)
            {
                discountAmount2 = menuItemObj.GetPercentageDiscount(percentageDiscount);
                menuItemObj.SelectedOptions.ForEach(x =>
                {
                    x.UnitPrice = x.GetDiscountedPrice(percentageDiscount);
                    x.TotalPrice = x.GetDiscountedPrice(percentageDiscount) * menuItemObj.Quantity;
                    x.Discount = x.GetPercentageDiscount(percentageDiscount);
                });
                menuItemObj.SelectedOptionCategories.ForEach(m =>
                {
                    m.MenuOption.ForEach(x =>
                    {
                        x.UnitPrice = x.GetDiscountedPrice(percentageDiscount);
                        x.TotalPrice = x.GetDiscountedPrice(percentageDiscount) * menuItemObj.Quantity;
                        x.Discount = x.GetPercentageDiscount(percentageDiscount);
                    });
                });
                if (menuItemObj.DiscountedFloorPrice != null)
                {
                    sellingPrice = menuItemObj.IndivisualUnitPrice * menuItemObj.Quantity - discountAmount2.GetValueOrDefault();
                    if (sellingPrice >= (menuItemObj.DiscountedFloorPrice * menuItemObj.Quantity))
                    {
                        menuItemObj.SellingPrice = Math.Round(sellingPrice.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        string message = "Discount cannot be applied on following items:\n";
                        menuItemObj.SellingPrice = Math.Round(((menuItemObj.DiscountedFloorPrice.GetValueOrDefault()) * menuItemObj.Quantity), 2, MidpointRounding.AwayFromZero);
                        message = message + menuItemObj.Name + " has floor price of " + menuItemObj.SellingPrice + "\n";
                        MessageBox.Show(message);
                    }
                }
                else
                {
                    if (discountAmount2 > (menuItemObj.IndivisualUnitPrice * menuItemObj.Quantity))
                    {
                        discountAmount2 = menuItemObj.IndivisualUnitPrice * menuItemObj.Quantity;
                    }
                    menuItemObj.SellingPrice = Math.Round(((menuItemObj.IndivisualUnitPrice * menuItemObj.Quantity) - discountAmount2.GetValueOrDefault()), 2, MidpointRounding.AwayFromZero);
                }
                menuItemObj.UnitListPrice = Math.Round(((menuItemObj.IndivisualUnitPrice) * menuItemObj.Quantity), 2, MidpointRounding.AwayFromZero);
                menuItemObj.DiscountAmount = Math.Round(discountAmount2.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero);
            }
            menuComboItemObj.SellingPrice = menuComboItemObj.ComboOrderDetails.Sum(s => s.SellingPrice);
            menuComboItemObj.UnitListPrice = menuComboItemObj.ComboOrderDetails.Sum(s => s.UnitListPrice);
            menuComboItemObj.DiscountAmount = menuComboItemObj.ComboOrderDetails.Sum(s => s.DiscountAmount);
        }



        /// <summary>
        /// Replaces an order's employees with the one given user, copies that list to its seats
        /// when the order is a primary tab, refreshes it through a clone, and saves the primary and
        /// seats only if the employee set changed. Old {4, 7} against new {7} leaves {4}, a change;
        /// old {7} against new {7} is no change and nothing is saved.
        /// </summary>
        public void EditOrderEmployee(POSOrder order, CourseUser courseUser)
        {
            var editingOrderIndex = ApplicationData.Instance.POSOrders.IndexOf(order);
            OrderSelected(order);
            var editingOrderIndexInAllOrders = ApplicationData.Instance.AllPOSOrders.IndexOf(order);
            var editingIndexInPOSOrdersForMoveOrdersList = ApplicationData.Instance.POSOrdersForMoveOrdersList.IndexOf(order);

            List<long> employeeIdsInOrder = new List<long>();
            if (order.OrderCourseUsers != null)
            {
                employeeIdsInOrder = order.OrderCourseUsers.Select(x => x.AdminUserId.GetValueOrDefault()).ToList();
            }
            List<OrderCourseUser> orderCoursesUsers = new List<OrderCourseUser>();
            var OrderCourseUser = new OrderCourseUser()
            {
                Id = 0,
                AdminUserId = Convert.ToInt32(courseUser.ID),
                UserName = courseUser.UserName,
                EmployeeColor = courseUser.EmployeeColor
            };
            orderCoursesUsers.Add(OrderCourseUser);

            List<long> selectedEmployeeIdsInOrder = new List<long>();
            selectedEmployeeIdsInOrder.Add(OrderCourseUser.AdminUserId.GetValueOrDefault());

            // Unlike EditOrderCustomer, the primary and every seat share this one list instance
            // rather than separate copies.
            order.OrderCourseUsers = orderCoursesUsers;



            if (order.OrderCourseUsers != null)
            {
                if (order.PrimaryOrderId == null)
                {
                    foreach (var seat in ApplicationData.Instance.SeatOrders)
                    {
                        seat.OrderCourseUsers = orderCoursesUsers;
                    }
                }

            }
            bool employeeHasChangedInOrder = false;
            var disJointOldEmployees = employeeIdsInOrder.Except(selectedEmployeeIdsInOrder);
            var disJointNewEmployees = selectedEmployeeIdsInOrder.Except(employeeIdsInOrder);
            if (disJointOldEmployees.Union(disJointNewEmployees).Count() > 0)
            {
                employeeHasChangedInOrder = true;
            }
            // The clone swap must come before the save, because the save reads the new object from
            // AllPOSOrders at the captured position.
            RefreshUIOFSelectedOrderTabAtIndexWithOrder(editingOrderIndex, editingOrderIndexInAllOrders, editingIndexInPOSOrdersForMoveOrdersList, order);

            if (employeeHasChangedInOrder)
            {
                var editingUIOrderObject = ApplicationData.Instance.AllPOSOrders[editingOrderIndexInAllOrders];
                ApplicationData.Instance.OrderViewModel.SavePrimaryAndSeats(editingUIOrderObject);
            }
        }

        /// <summary>
        /// Opens the wallet window for an order with no tab position. The window is its own
        /// DataContext, which the other wallet and promo windows here also use.
        /// </summary>
        public void AddWalletToNewOrder(POSOrder order)
        {
            AddCardConnectWalletWindowV1 window = new AddCardConnectWalletWindowV1(null, null, null, order)
            {
                Owner = Application.Current.MainWindow
            };
            window.DataContext = window;
            window.ShowDialog();
        }
        /// <summary>
        /// The window gets a 1-based position: among POSOrders for a primary tab, or among
        /// SeatOrders for a seat. The second seat, for example, is passed as 2. An order not found
        /// in its list (-1) opens no window.
        /// </summary>
        public void AddWalletToExistingOrder(POSOrder order)
        {
            OrderSelected(order);
            int orderPosition;
            if (order.PrimaryOrderId == null)
            {
                orderPosition = ApplicationData.Instance.POSOrders.IndexOf(order);
            }
            else
            {
                orderPosition = ApplicationData.Instance.SeatOrders.IndexOf(order);
            }
            if (orderPosition > -1)
            {
                int orderNo = orderPosition + 1;
                AddCardConnectWalletWindowV1 window = new AddCardConnectWalletWindowV1(null, orderNo, null, order)
                {
                    Owner = Application.Current.MainWindow
                };
                window.DataContext = window;
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Uses the same position check as the wallet path, but only to decide whether to open the
        /// window. A chosen discount is stored on the order with its Title as DiscountType, the
        /// selection is refreshed, and ApplyPromoCodeDiscountToOrder is published; closing without
        /// a choice changes nothing.
        /// </summary>
        public void ApplyPromoCodesOrder(POSOrder order)
        {
            OrderSelected(order);
            int orderPosition;
            if (order.PrimaryOrderId == null)
            {
                orderPosition = ApplicationData.Instance.POSOrders.IndexOf(order);
            }
            else
            {
                orderPosition = ApplicationData.Instance.SeatOrders.IndexOf(order);
            }
            if (orderPosition > -1)
            {
                ApplyPromoCodes window = new ApplyPromoCodes(order)
                {
                    Owner = Application.Current.MainWindow
                };
                window.DataContext = window;
                window.ShowDialog();
                Discount SelectedDiscount = window.PromoCodeDiscount;
                if (SelectedDiscount != null)
                {
                    order.SelectedDiscount = SelectedDiscount;
                    order.DiscountType = SelectedDiscount.Title;
                    this.RefreshSelectedOrder();
                    EventAggregator.GetEvent<ApplyPromoCodeDiscountToOrder>().Publish(order);
                }


            }
        }

        /// <summary>
        /// Selects the order first so that SaveOrderEvent subscribers find it as the current order.
        /// </summary>
        public void SaveOrder(POSOrder order)
        {
            this.OrderSelected(order);
            EventAggregator.GetEvent<SaveOrderEvent>().Publish(order);
        }

        /// <summary>
        /// Runs after POSOrderPlacedSuccessfullyEvent. It removes the order at the selected index
        /// through OrderViewModel.DeleteOrder and does not look at the order the event carried.
        /// </summary>
        private void DeleteSelectedOrder()
        {
            if (ApplicationData.Instance.SelectedPOSOrderIndex < 0) return;
            var order = ApplicationData.Instance.POSOrders.ElementAt(ApplicationData.Instance.SelectedPOSOrderIndex);
            ApplicationData.Instance.OrderViewModel.DeleteOrder(order);
        }


        /// <summary>
        /// Seeds the quick tab counter from tabs whose names contain "Quick". The text after the
        /// first space is parsed, so "Quick 3" and "Quick 12" give 12. The counter is reset to 0
        /// before parsing. Because the query is lazy, a name like "Quick Bar" throws inside Count
        /// or Max, is swallowed, and leaves the counter at 0.
        /// </summary>
        private void GetquickTabCountOnly()
        {
            if (ApplicationData.Instance.POSOrders != null)
            {
                if (ApplicationData.Instance.POSOrders.Count > 0)
                {
                    var qOrder = ApplicationData.Instance.POSOrders.Where(x => !string.IsNullOrEmpty(x.TabName) && x.TabName.Contains("Quick")).ToList();
                    heighestValueOfQuick = 0;
                    try
                    {
                        var quickNumber = qOrder.Select(x => Convert.ToInt32(x.TabName.Substring(x.TabName.IndexOf(" ") + 1)));
                        heighestValueOfQuick = quickNumber.Count() > 0 ? quickNumber.Max() : 0;
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Same gate as new orders: a lock-screen user gets the tab at once, and otherwise the PIN
        /// popup opens whatever RequiresPinOnQuickTab holds.
        /// </summary>
        private void OpenNewRestaurantTab()
		{
            if (ApplicationData.Instance.CurrentTerminal.LockScreen.GetValueOrDefault()
                    && ApplicationData.Instance.LockScreenUser != null)
            {
                this.CreateNewRestaurantTabForUser(ApplicationData.Instance.LockScreenUser);
                return;
            }
            if (ApplicationData.Instance.CurrentTerminal.RequiresPinOnQuickTab.GetValueOrDefault())
            {
                this.EnterPinPopUpForNewRestaurantTab();
            }
            else
            {
                this.EnterPinPopUpForNewRestaurantTab();
            }
        }

        /// <summary>
        /// PIN popup for restaurant tabs. Unlike the other PIN flows, a valid PIN starts the tab
        /// before the popup closes. The customer and table dialogs therefore open while the PIN
        /// popup is still open, and Close runs once CreateNewRestaurantTabForUser reaches its first
        /// await or returns.
        /// </summary>
        private void EnterPinPopUpForNewRestaurantTab()
		{

            var view = new POSApp.DialogWindows.AdminUserPinPopup();
            view.Login.Click += ((s, ewg) =>
            {

                view.Login.IsEnabled = false;
                long? CourseID = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string Pin = view.Pin;
                try
                {
                    POSDataAccess.GetUniqueIdentificationPin2(CourseID, Pin, xx =>
                    {
                        var apiResponse = xx.Content;

                        UniquePinModel2 Model;
                        Model = JsonConvert.DeserializeObject<UniquePinModel2>(apiResponse);
                        Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                        {
                            if (Model != null && Model.Status == 1)
                            {
                                if (Model.record.Valid)
                                {
                                    var selectedUser = Model.record.User;
                                    this.CreateNewRestaurantTabForUser(selectedUser);
                                    view.Close();

                                }
                                else
                                {
                                    view.Login.IsEnabled = true;
                                    System.Windows.Forms.MessageBox.Show(Model.Message, "EllaRex", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                                }
                            }
                            else
                            {
                                view.Login.IsEnabled = true;
                                if (System.Windows.Forms.MessageBox.Show(Model?.Message, "EllaRex", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.OK)
                                {
                                    view.ClearBtn_Click(null, null);
                                }
                            }
                        }));
                    });
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            });
            view.ShowDialog();
        }


        /// <summary>
        /// Builds a restaurant tab. It optionally asks for a customer, then shows the tab/table
        /// popup, then creates the order with a suffixed table number, adds it, and adds the seats
        /// chosen in the popup. Closing either popup with its cross ends the flow with only a
        /// selection refresh.
        /// </summary>
        private async void CreateNewRestaurantTabForUser(User aSelectedUser)
        {
            var ordersVm = ApplicationData.Instance.OrderViewModel;
            if (ApplicationData.Instance.CurrentTerminal.LockScreen.GetValueOrDefault())
            {
                ordersVm.SetAndSwitchLockScreenUser2(aSelectedUser);
            }
            var courseUser = new CourseUser
            {
                ID = Convert.ToInt32(aSelectedUser.Id),
                UserName = aSelectedUser.UserName,
                FirstName = aSelectedUser.FirstName,
                LastName = aSelectedUser.LastName,
                Email = aSelectedUser.Email,
                EmployeeColor = aSelectedUser.EmployeeColor
            };


            AddSelectCustomerPopupView newSelectCustomer = null;
            // Terminals with RequiresCustomerWhileReservingTables must pick a customer before the
            // table popup opens. The chosen customer is passed into that popup.
            if (ApplicationData.Instance.CurrentTerminal.RequiresCustomerWhileReservingTables.GetValueOrDefault())
            {
                newSelectCustomer = new AddSelectCustomerPopupView(null, null, EventAggregator, false, 
                                                                    null, true);
                newSelectCustomer.SelectedUserForTip = courseUser;
                newSelectCustomer.ShowDialog();
                if (newSelectCustomer.crossClickedToClose)
                {
                    this.RefreshSelectedOrder2();
                    return;
                }
            }


            TabTableManagementPopup view;
           
                if (newSelectCustomer != null)
                {
                    view = new TabTableManagementPopup(newSelectCustomer.Customer, null, EventAggregator	, null, true);
                }
                else
                {
                    view = new TabTableManagementPopup(null, null, EventAggregator,	null, true);
                }
                
            
            view.SelectedUserForTip = courseUser;
            view.ShowDialog();
            if (view.CrossClickedToClose)
            {
                // pressed cross button to close
                this.RefreshSelectedOrder2();
                return;
            }
            var customerResult = view.SelectedCustomer;
            string normalOrderTableNumber = "";
            // With a table chosen on the floor plan, the order gets a table number suffixed with
            // the next free letter, such as "T5-B". Without one it gets "".
            if (!string.IsNullOrEmpty(ApplicationData.Instance.RegisterFloorPlanView.TableNumber))
            {
                normalOrderTableNumber = GetMaxTableNumber();
            }
            var result = await ordersVm.CreateNewOrderWithoutAdding2(customerResult, view.OrderCourseUsers, view.TabName, normalOrderTableNumber);
            if (result.Status)
            {
                var order = (POSOrder)result.ReturnObject;
                ApplicationData.Instance.AddOrder(order);

                // Convert.ToInt32 turns a null selection into 0, and CreateSeatsOrder skips counts
                // below 1, so no seat is added then.
                var seatCount = Convert.ToInt32(view.SeatNumersListDropDown.SelectedValue);
                this.CreateSeatsOrder(order, seatCount);
            }
            else
            {
                AlertManager.ShowAlert(result.ErrorMessage(), null, 2000);
            }
            this.RefreshSelectedOrder2();
        }


        /// <summary>
        /// Opens the list of reopenable orders as a modal window.
        /// </summary>
        private void ViewAllOrder()
        {
            var view = new ReopenOrdersPopupView2(EventAggregator);
            view.ShowDialog();
        }

        /// <summary>
        /// Same lock-screen and PIN gate as the other tab types, leading to a card tab.
        /// </summary>
        private void OpenNewCardTab()
        {
            if (ApplicationData.Instance.CurrentTerminal.LockScreen.GetValueOrDefault()
                && ApplicationData.Instance.LockScreenUser != null)
            {
                this.CreateNewCardTabForUser(ApplicationData.Instance.LockScreenUser);
                return;
            }
            if (ApplicationData.Instance.CurrentTerminal.RequiresPinOnQuickTab.GetValueOrDefault())
            {
                this.EnterPinPopUpForNewCardTab();
            }
            else
            {
                this.EnterPinPopUpForNewCardTab();
            }
        }

        /// <summary>
        /// Same PIN flow as the other tab types. Here the popup closes before the card tab is
        /// created for the returned user.
        /// </summary>
        private void EnterPinPopUpForNewCardTab()
        {
            var view = new POSApp.DialogWindows.AdminUserPinPopup();
            view.Login.Click += ((s, ewg) =>
            {

                view.Login.IsEnabled = false;
                long? CourseID = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string Pin = view.Pin;
                try
                {
                    POSDataAccess.GetUniqueIdentificationPin2(CourseID, Pin, xx =>
                    {
                        var apiResponse = xx.Content;

                        UniquePinModel2 Model;
                        Model = JsonConvert.DeserializeObject<UniquePinModel2>(apiResponse);
                        Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                        {
                            if (Model != null && Model.Status == 1)
                            {
                                if (Model.record.Valid)
                                {
                                    view.Close();
                                    var selectedUser = Model.record.User;

                                    this.CreateNewCardTabForUser(selectedUser);

                                }
                                else
                                {
                                    view.Login.IsEnabled = true;
                                    System.Windows.Forms.MessageBox.Show(Model.Message, "EllaRex", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                                }
                            }
                            else
                            {
                                view.Login.IsEnabled = true;
                                if (System.Windows.Forms.MessageBox.Show(Model?.Message, "EllaRex", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.OK)
                                {
                                    view.ClearBtn_Click(null, null);
                                }
                            }
                        }));
                    });
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            });
            view.ShowDialog();
        }


        /// <summary>
        /// Creates an order with no customer, tab name or table, tied to the user, and passes it to
        /// the wallet window. This path does not call ApplicationData.Instance.AddOrder or refresh
        /// the selection itself.
        /// </summary>
        private async void CreateNewCardTabForUser(User aSelectedUser)
        {
            var ordersVm = ApplicationData.Instance.OrderViewModel;
            if (ApplicationData.Instance.CurrentTerminal.LockScreen.GetValueOrDefault())
            {
                ordersVm.SetAndSwitchLockScreenUser2(aSelectedUser);
            }
            var selecteCourseUsers = this.PrepareSelectedEmployeForOrder2(aSelectedUser);

            var result = await ordersVm.CreateNewOrderWithoutAdding2(null, selecteCourseUsers, null, null);
            if (result.Status)
            {
                var order = (POSOrder)result.ReturnObject;
                this.AddWalletToNewOrder(order);
            }
            else
            {
                AlertManager.ShowAlert(result.ErrorMessage(), null, 2000);
            }
        }


        /// <summary>
        /// Opens the rename dialog, stores the dialog's customer on the live order, then builds a
        /// JSON clone. A non-empty name from the dialog goes onto the clone, an empty one keeps the
        /// old name, and the clone replaces the AllPOSOrders entry before the register is
        /// restructured and refreshed.
        /// </summary>
        public void RenameTabTableOrder(POSOrder order)
        {
            
            ApplicationData.Instance.POSOrders.IndexOf(order);
            var editingOrderIndexInAllOrders = ApplicationData.Instance.AllPOSOrders.IndexOf(order);
            ApplicationData.Instance.POSOrdersForMoveOrdersList.IndexOf(order);
            OrderSelected(order);

            var view = new DialogWindows.RenameTabTable(order.Customer, order.TabName);
            view.TabName = order.TabName;
            view.ShowDialog();
            order.Customer = view.Customer;
            // The clone is taken after the customer is assigned, so it carries the new customer
            // too.
            POSOrder tempClonedObject = JsonConvert.DeserializeObject<POSOrder>(JsonConvert.SerializeObject(order));
            if (view.TabName != "")
            {
                tempClonedObject.TabName = view.TabName;
            }

            if (editingOrderIndexInAllOrders >= 0)
            {
                ApplicationData.Instance.AllPOSOrders[editingOrderIndexInAllOrders] = tempClonedObject; // so it doesnt get overwritten after get full from remote
            }

            this.RefreshSelectedOrder3();
        }

        /// <summary>
        /// Appends the next letter to the floor plan table. With table "T5" and tabs "T5-A" and
        /// "T5-B", the last match in AllPOSOrders order is "T5-B", which gives "T5-C"; with no
        /// match the result is "T5-A". The letter follows list order rather than the highest
        /// letter, and the prefix is split at the last dash, so "T-5-A" belongs to table "T-5".
        /// </summary>
        private string GetMaxTableNumber()
        {
			string tableNoNew = ApplicationData.Instance.RegisterFloorPlanView.TableNumber;
            var initialLetter = 'A';

			var tabsWithSameTableName = ApplicationData.Instance.AllPOSOrders.Where(x => !string.IsNullOrEmpty(x.TableNumber) &&
				 x.TableNumber.Contains("-") &&
				x.TableNumber.Substring(0, x.TableNumber.LastIndexOf("-")) == tableNoNew).ToList();
			if (tabsWithSameTableName.Count() > 0)
			{
				var lastTable = tabsWithSameTableName.LastOrDefault();
				if (lastTable != null)
				{
					initialLetter = Convert.ToChar(lastTable.TableNumber.Substring(lastTable.TableNumber.LastIndexOf('-') + 1));
					initialLetter = (Char)(Convert.ToChar(initialLetter) + 1);
				}
			}
            return tableNoNew + "-" + initialLetter.ToString();
        }

        /// <summary>
        /// Edits the tab name, table and customer of an existing tab. A customer is asked for first
        /// only when the terminal requires one and the order has no saved customer. The customer
        /// from the popup is linked on the server and used to reprice the items, following the same
        /// steps as EditOrderCustomer, but no employee save is done.
        /// </summary>
        public void EditTabTableOrder(POSOrder order)
        {
            
            var editingOrderIndex = ApplicationData.Instance.POSOrders.IndexOf(order);
            var editingOrderIndexAllOrders = ApplicationData.Instance.AllPOSOrders.IndexOf(order);
            var editingIndexInPOSOrdersForMoveOrdersList = ApplicationData.Instance.POSOrdersForMoveOrdersList.IndexOf(order);
            OrderSelected(order);
            AddSelectCustomerPopupView newSelectCustomer = null;
            if (ApplicationData.Instance.CurrentTerminal.RequiresCustomerWhileReservingTables.GetValueOrDefault())
            {
                if (order.Customer == null || order.Customer.CustomerId == 0)
                {
                    newSelectCustomer = new AddSelectCustomerPopupView(null, null, EventAggregator, false,
                                                                        null, true);
                    newSelectCustomer.ShowDialog();

                    if (newSelectCustomer.crossClickedToClose)
                    {
                        this.RefreshSelectedOrder2();
                        return;
                    }
                }
            }
            
            TabTableManagementPopup view;
            if (newSelectCustomer != null)
            {
                view = new TabTableManagementPopup(newSelectCustomer.Customer, order, EventAggregator, null, false);
            }
            else
            {
                view = new TabTableManagementPopup(order.Customer, order, EventAggregator, null, false);
            }
            string oldTableNumber = order.TableNumber;
            view.TableNumber = order.TableNumber;
            view.textTabName.Text = order.TabName;
            view.ShowDialog();
            if (view.CrossClickedToClose)
            {
                this.RefreshSelectedOrder3();
                return;
            }
            // The tab name from the popup is taken as is, including an empty one.
            order.TabName = view.TabName;
            string tableNo = ApplicationData.Instance.RegisterFloorPlanView.TableNumber;
            if (!string.IsNullOrEmpty(tableNo))
            {
                // A new lettered table number is assigned when a floor plan table is chosen and
                // either the order had no table or its old prefix, cut at the first dash, differs.
                // Old "T5-A" with "T7" chosen becomes "T7-A" if free. Old "T5-A" with "T5" is
                // kept, and a non-empty old number without a dash is kept as well.
                if (string.IsNullOrEmpty(oldTableNumber) || 
                    !string.IsNullOrEmpty(oldTableNumber) && oldTableNumber.Contains("-") && oldTableNumber.Substring(0,oldTableNumber.IndexOf("-")) != tableNo)
                {
                    var orderNewTableNo = GetMaxTableNumber();
                    order.TableNumber = orderNewTableNo;
                }
            }

            order.Customer = view.SelectedCustomer;
            // The popup's customer may be null or unsaved; only a saved customer triggers the
            // server link and repricing.
            if (order.Customer != null && order.Customer.CustomerId > 0)
            {

            ApplicationData.Instance.OrderViewModel.StartTransactionProcessing2();
            POSDataAccess.GetAssociateCustomerToOrder(order.Customer.CustomerId,
                                            ApplicationData.Instance.SelectedCourse.ID,
                                            order.ID,
                                            xx =>
                                            {
                                                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                                                {
                                                    ApplicationData.Instance.OrderViewModel.TransactionProcessingFinished2();
                                                    LogoutonUnAuthorizedAccess();
                                                }
                                                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                                                {
                                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        ApplicationData.Instance.OrderViewModel.TransactionProcessingFinished2();
                                                        //add a changed customer to the order
                                                        var response = JsonConvert.DeserializeObject<AssociateCustomerToOrderResponse>(xx.Content);
                                                        // Same flag popup, rule, wallet, voucher,
                                                        // membership, exemption, schedule and repricing
                                                        // steps as EditOrderCustomer, applied to
                                                        // order.Customer.
                                                        if (response.Record != null)
                                                        {
                                                            #region Customer Alert Pop Up
                                                            //Handle Customer Flag Actions
                                                            if (response.Record.ActiveFlagsCount > 0)
                                                            {
                                                                List<string> customerIds = new List<string>();
                                                                customerIds.Add(order.Customer.CustomerId.ToString());
                                                                var customerFlagAlertView = new CustomerFlagAlertPopup(new List<string> { response.Record.MembershipId }, customerIds, 0);
                                                                if (!ApplicationData.Instance.CanDeleteFlags())
                                                                {
                                                                    customerFlagAlertView.DeactivateAllBtn.Visibility = System.Windows.Visibility.Collapsed;
                                                                }
                                                                customerFlagAlertView.Owner = Application.Current.MainWindow;
                                                                customerFlagAlertView.ShowDialog();
                                                            }
                                                            #endregion

                                                            #region Add Customer Discounted Rule on Order and Order Details
                                                            //Handle Customer Discount Rules
                                                            if (response?.Record?.CustomerDiscountRuleList == null || response?.Record?.CustomerDiscountRuleList?.Count == 0)
                                                            {
                                                                order.Customer.CustomerDiscountRule.Clear();
                                                                if (order.Discount == 0 || order.Discount == null)
                                                                {
                                                                    order.Items.ForEach(x =>
                                                                    {
                                                                        x.ResetPrice();
                                                                        
                                                                    });
                                                                }
                                                            }
                                                            else
                                                            {
                                                                foreach (var rule in response.Record.CustomerDiscountRuleList)
                                                                {
                                                                    order.Customer.CustomerDiscountRule.Add(rule);
                                                                }
                                                            }
                                                            #endregion

                                                            #region Customer Wallet Details against Spreely info of customer against Order
                                                            //Handle Order Payments related Properties
                                                            order.Customer.CustomerWallets = response?.Record?.CustomerWallets;
                                                            #endregion

                                                            #region Customer Credit Vouchers against Order attached Customer
                                                            order.Customer.CustomerCreditVouchers = response?.Record?.CustomerCreditVouchers;
                                                            #endregion

                                                            order.Customer.MembershipId = response?.Record?.MembershipId;
                                                            if (response.Record.ServiceChargeExempt.GetValueOrDefault())
                                                                order.ServiceChargeExempt = "All";

                                                            #region Add Customer Wise Multiple Inventory List Items on Order and Order Details
                                                            //Handle MPI
                                                            if (response?.Record?.MultipleInventoryPricingSchedule != null && response?.Record?.MultipleInventoryPricingSchedule?.Count > 0)
                                                            {
                                                                foreach (var rule in response.Record.MultipleInventoryPricingSchedule)
                                                                {
                                                                    order.Customer.MultipleInventoryPricingSchedule.Add(rule);
                                                                }
                                                            }
                                                            #endregion
                                                            #region Customer Membership Discount Calculations on Order Details Items
                                                            foreach (var item in order.Items)
                                                            {
                                                                List<CustomerDiscountRule> discountedItemsin2;
                                                                if (item.DiscountAmount > 0)
                                                                {
                                                                    item.ResetPrice();
                                                                }
                                                                discountedItemsin2= order.Customer.CustomerDiscountRule.Where(x => x.DepartmentName == item.DepartmentName && x.SubDepartmentId == item.CategoryID).ToList();
                                                                if(discountedItemsin2.Count <= 0)
                                                                {
                                                                    discountedItemsin2 = order.Customer.CustomerDiscountRule.Where(x => x.DepartmentName == item.DepartmentName && !x.SubDepartmentId.HasValue).ToList();
                                                                }
                                                                if (discountedItemsin2.Count > 0)
                                                                {
                                                                    decimal percentageDiscount = discountedItemsin2.Max(x => x.DiscountPercentage);
                                                                    decimal? discountAmount2 = 0;
                                                                    decimal? sellingPrice = 0;
                                                                    if (item.ComboOrderDetails != null && item.ComboOrderDetails.Count > 0)
                                                                    {
                                                                        ApplyDiscountRuleToComboItem(percentageDiscount, item);
                                                                    }
                                                                    else
                                                                    {
                                                                        discountAmount2 = item.GetPercentageDiscount(percentageDiscount);

                                                                        item.SelectedOptions.ForEach(x =>
                                                                        {
                                                                            x.UnitPrice = x.GetDiscountedPrice(percentageDiscount);
                                                                            x.TotalPrice = x.GetDiscountedPrice(percentageDiscount) * item.ItemQuantity;
                                                                            x.Discount = x.GetPercentageDiscount(percentageDiscount);
                                                                        });
                                                                        item.SelectedOptionCategories.ForEach(m =>
                                                                        {
                                                                            m.MenuOption.ForEach(x =>
                                                                            {
                                                                                x.UnitPrice = x.GetDiscountedPrice(percentageDiscount);
                                                                                x.TotalPrice = x.GetDiscountedPrice(percentageDiscount) * item.ItemQuantity;
                                                                                x.Discount = x.GetPercentageDiscount(percentageDiscount);
                                                                            });
                                                                        });
                                                                        if (item.DiscountedFloorPrice != null)
                                                                        {
                                                                            sellingPrice = item.IndivisualUnitPrice * item.ItemQuantity - discountAmount2.GetValueOrDefault();
                                                                            if (sellingPrice >= (item.DiscountedFloorPrice * item.ItemQuantity))
                                                                            {
                                                                                item.SellingPrice = Math.Round(sellingPrice.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero);
                                                                            }
                                                                            else
                                                                            {
                                                                                string message = "Discount cannot be applied on following items:\n";
                                                                                item.SellingPrice = Math.Round(((item.DiscountedFloorPrice.GetValueOrDefault()) * item.ItemQuantity), 2, MidpointRounding.AwayFromZero);
                                                                                message = message + item.Name + " has floor price of " + item.SellingPrice + "\n";
                                                                                MessageBox.Show(message);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            if (discountAmount2 > (item.IndivisualUnitPrice * item.ItemQuantity))
                                                                            {
                                                                                discountAmount2 = item.IndivisualUnitPrice * item.ItemQuantity;
                                                                            }
                                                                            item.SellingPrice = Math.Round(((item.IndivisualUnitPrice * item.ItemQuantity) - discountAmount2.GetValueOrDefault()), 2, MidpointRounding.AwayFromZero);
                                                                        }
                                                                        item.UnitListPrice = Math.Round(((item.IndivisualUnitPrice) * item.ItemQuantity), 2, MidpointRounding.AwayFromZero);
                                                                        item.DiscountAmount = Math.Round(discountAmount2.GetValueOrDefault(), 2, MidpointRounding.AwayFromZero);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    item.ResetPrice();
                                                                }
                                                            }
                                                            #endregion
                                                        }
                                                        RefreshUIOFSelectedOrderTabAtIndexWithOrder(editingOrderIndex, editingOrderIndexAllOrders, editingIndexInPOSOrdersForMoveOrdersList, order);

                                                    }));
                                                }
                                                else
                                                {
                                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                    {
                                                        ApplicationData.Instance.OrderViewModel.TransactionProcessingFinished2();
                                                        RefreshUIOFSelectedOrderTabAtIndexWithOrder(editingOrderIndex, editingOrderIndexAllOrders, editingIndexInPOSOrdersForMoveOrdersList, order);

                                                    }));
                                                }
                                            });
            }

            // Runs at once, before any server reply. When a reply comes, the callback refreshes
            // again through RefreshUIOFSelectedOrderTabAtIndexWithOrder.
            this.RefreshSelectedOrder3();
        }

        /// <summary>
        /// Command entry point that acts on the selected tab; a negative index does nothing.
        /// </summary>
        void DeleteOrderCommandHandler()
		{
            if (ApplicationData.Instance.SelectedPOSOrderIndex < 0) return;
            var order = ApplicationData.Instance.POSOrders.ElementAt(ApplicationData.Instance.SelectedPOSOrderIndex);
			RemoveOrderFromPOSUIIntentionHandler(order);
		}

		/// <summary>
		/// Confirms removing a tab and acts on the choice. Code 0, "Move to Pull Tabs", saves the
		/// order and its seats. Code 1, "Permanently Delete", archives them. Code 2 or closing the
		/// window does nothing. A permanent delete of a tab holding items needs a manager override
		/// or a valid user PIN.
		/// </summary>
		public void RemoveOrderFromPOSUIIntentionHandler(POSOrder selectedOrder)
		{
			if (selectedOrder != null)
			{
                this.OrderSelected(selectedOrder);
				var intentionIsToArchivePermanently = false;
				// FindIndexOfOrder is zero-based, so the dialog shows tab 1 for index 0.
				var indexOfOrder = ApplicationData.Instance.FindIndexOfOrder(selectedOrder) + 1;

				var message = string.Empty;
				string payMessage = string.Empty;
				
				// SeatOrders here reflects the order just selected above. With no seats, the
				// message lists the order's details; with seats, it warns that they go too.
				if (ApplicationData.Instance.SeatOrders.Count <= 0)
				{

					List<PaymentDetails> paymentListParital = new List<PaymentDetails>();
					decimal? paymentAmount2 = 0;
					// A tab counts as partly charged when it is not completed and has a "success"
					// entry in PaymentList, or when its "success" PaymentMethods2 amounts add up
					// above 0. Two successful payments of 5 and 0 give 5 and trigger the warning.
					if (selectedOrder.PaymentList != null && selectedOrder.PaymentList.Count > 0 && !selectedOrder.IsCompleted)
						paymentListParital = selectedOrder.PaymentList?.Where(x => x.PaymentStatus== "success")?.ToList();
					if (selectedOrder.PaymentMethods2 != null && selectedOrder.PaymentMethods2.Count > 0)
						paymentAmount2 = selectedOrder.PaymentMethods2?.Where(s => s.Status == "success")?.Sum(x => x.Amount);

					if (paymentListParital.Count > 0 || paymentAmount2 > 0)
						payMessage += "WARNING!  THIS ORDER ALREADY HAS BEEN PARTIALLY CHARGED, YOU MUST GO TO THE SALES HISTORY AND VOID THE PARTIAL CHARGE.\n";
					message += payMessage;
					message += "\n ID : " + selectedOrder.VisibleID;
					message += "\n Customer : " + selectedOrder.VisibleCustomerName;
					message += "\n Tab : " + selectedOrder.TabName;
					message += "\n Table : " + selectedOrder.TableNumber;
					message += "\n Employee : " + selectedOrder.VisibleEmployeeName;
				}
				else
				{
					bool partialsForseats = false;
					// Any one charged seat is enough to add the seat warning; the loop still
					// checks every seat.
					foreach (var seatObj in ApplicationData.Instance.SeatOrders)
					{
                        List<PaymentDetails> paymentListParitalSeat = new List<PaymentDetails>();
                        decimal? paymentAmountSeat2 = 0;
						if (seatObj.PaymentList != null && seatObj.PaymentList.Count > 0 && !seatObj.IsCompleted)
							paymentListParitalSeat = seatObj.PaymentList?.Where(x => x.PaymentStatus== "success")?.ToList();
						if (seatObj.PaymentMethods2 != null && seatObj.PaymentMethods2.Count > 0)
                            paymentAmountSeat2 = seatObj.PaymentMethods2?.Where(s => s.Status == "success")?.Sum(x => x.Amount);
                        if (paymentListParitalSeat.Count > 0 || paymentAmountSeat2 > 0)
							partialsForseats = true;
					}
					if (partialsForseats)
						payMessage += "WARNING! SEATS UNDER THIS ORDER HAVE BEEN PARTIALLY CHARGED, YOU MUST GO TO THE SALES HISTORY AND VOID THE PARTIAL CHARGE.\n";

					message += payMessage + "\n WARNING! DELETING THIS TAB WILL ALSO DELETE ALL SEATS UNDER THIS TAB. \n ";
				}

				POSApp.DialogWindows.MultiPurposeMessageWindow window = new POSApp.DialogWindows.MultiPurposeMessageWindow("\nAre you sure, you want to remove order at tab " + indexOfOrder.ToString() + " ?", message);
				window.AddAction("Move to Pull Tabs", 0, System.Windows.Media.Colors.Orange, System.Windows.Media.Colors.Black);
				window.AddAction("Permanently Delete", 1, System.Windows.Media.Colors.Red, System.Windows.Media.Colors.White);
				window.AddAction("Close", 2, System.Windows.Media.Colors.Gray, System.Windows.Media.Colors.Black);
				window.ShowDialog();
				MultiPurposeMessageWindowAction res = window.SelectedAction;
				if (res != null)
				{
					if ((res.ResultCode == 0) || (res.ResultCode == 1))
					{
						bool hasItems = this.HasItemsInTableorAnySeat(selectedOrder);
						bool userHasManagerOverride = false;
						// On a lock-screen terminal the override comes from the lock-screen user,
						// and no user means no override. Otherwise CanOrderDelete is converted to
						// a bool.
						if (ApplicationData.Instance.CurrentTerminal.LockScreen.GetValueOrDefault())
                        {
                            userHasManagerOverride = ApplicationData.Instance.LockScreenUser?.HasManagerOvrride() == true;
                        }
                        else
                        {
                            userHasManagerOverride = Convert.ToBoolean(ApplicationData.Instance.CanOrderDelete);
                        }
						if (res.ResultCode == 1)
						{
							intentionIsToArchivePermanently = true;
						}

						// Only a permanent delete of a tab with items by a user without the
						// override asks for a PIN. Moving to pull tabs and deleting empty tabs go
						// straight through.
						if (intentionIsToArchivePermanently && hasItems && !userHasManagerOverride)
						{
							var pinview = new CustomerPinPopupView();
							pinview.EditSubmit.IsEnabled = true;
							pinview.EditSubmit.Click +=
								((s, ewg) =>
								{
									pinview.EditSubmit.IsEnabled = false;
									long? CourseID = ApplicationData.Instance.SelectedCourse.Club.ClubId;
									string Pin = pinview.PasswordBoxPassword.Password;
									try
									{
										// A PIN check through GetUserPin. Its callback may run off
										// the UI thread, so each branch moves window work onto the
										// dispatcher.
										POSDataAccess.GetUserPin(CourseID, Pin, xx =>
										{
											var apiResponse = xx.Content;

											PinModel Model;
											Model = JsonConvert.DeserializeObject<PinModel>(apiResponse);
											// A valid PIN deletes and closes the popup. An invalid
											// one re-enables the submit button. Both return, so the
											// OK-status branch below runs only when Status is not
											// 1 or the model is null.
											if (Model != null && Model.Status == 1)
											{
												if (Model.record.Valid)
												{
													Application.Current.Dispatcher.BeginInvoke(new Action(() =>
													{
														DeleteMainTabOrder(selectedOrder, intentionIsToArchivePermanently);
														pinview.Close();
													}));
													return;
												}
												else
												{
													Application.Current.Dispatcher.BeginInvoke(new Action(() =>
													{
														pinview.EditSubmit.IsEnabled = true;
														System.Windows.Forms.MessageBox.Show(Model.Message, "EllaRex", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
													}));
													return;
												}
											}
											// A null model or a Status other than 1 ends here: an
											// HTTP OK shows the server message from the response
											// body, any other status shows a generic message, and
											// both re-enable submit.
											if (xx.StatusCode == HttpStatusCode.OK)
											{
												Application.Current.Dispatcher.BeginInvoke(new Action(() =>
												{
													var result = (BaseResponseBody)JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
													MessageBox.Show(result.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Information);
													pinview.EditSubmit.IsEnabled = true;
												}));
											}
											else
											{
												Application.Current.Dispatcher.BeginInvoke(new Action(() =>
												{
													MessageBox.Show("Something went wrong", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Information);
													pinview.EditSubmit.IsEnabled = true;
												}));
											}
										});
									}
									catch (Exception ex)
									{
										// Covers exceptions raised while starting the PIN request,
										// and turns the submit button back on.
										System.Windows.Forms.MessageBox.Show(ex.Message);
										pinview.EditSubmit.IsEnabled = true;
									}

								});
							pinview.Owner = Application.Current.MainWindow;
							pinview.ShowDialog();
						}
						else
						{
							DeleteMainTabOrder(selectedOrder, intentionIsToArchivePermanently);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sends the order, and for a saved primary (ID not 0) every AllPOSOrders entry whose
		/// PrimaryOrderId equals its ID, to ArchiveMultipleAsync when archiving or
		/// SaveMultipleNGAsync otherwise. It then drops the order and its seats from the local
		/// lists and refreshes the selection.
		/// </summary>
		public void DeleteMainTabOrder(POSOrder order, bool archive)
		{
			if (archive)
			{
				/* primary gets the seats */
				List<POSOrder> ordersToArchive = new List<POSOrder>();
				ordersToArchive.Add(order);
				// An unsaved primary (ID 0) has no server id for seats to point at, so only the
				// order itself is sent.
				if (order.PrimaryOrderId == null && order.ID != 0)
				{
					var seatsInPrimary = (from item in ApplicationData.Instance.AllPOSOrders where item.PrimaryOrderId == order.ID select item).ToList();
					ordersToArchive.AddRange(seatsInPrimary);
				}

				POSOrder.ArchiveMultipleAsync(ordersToArchive);
			}
			else
			{
				List<POSOrder> ordersToArchive = new List<POSOrder>();
				ordersToArchive.Add(order);
				if (order.PrimaryOrderId == null && order.ID != 0)
				{

					var seatsInPrimary = (from item in ApplicationData.Instance.AllPOSOrders where item.PrimaryOrderId == order.ID select item).ToList();
					ordersToArchive.AddRange(seatsInPrimary);
				}
				POSOrder.SaveMultipleNGAsync(ordersToArchive);
			}

			ApplicationData.Instance.DeletePOSOrderWithSeats(order);
			RefreshSelectedOrder2();
		}

		/// <summary>
		/// Looks for items in the order itself and, for a saved primary, in each of its seats. It
		/// stops at the first order that reports items, so a tab with an empty primary and one seat
		/// holding items returns true.
		/// </summary>
		public bool HasItemsInTableorAnySeat(POSOrder order)
		{
			List<POSOrder> ordersToArchive = new List<POSOrder>();
			ordersToArchive.Add(order);
			if (order.PrimaryOrderId == null && order.ID != 0)
			{
				var seatsInPrimary = (from item in ApplicationData.Instance.AllPOSOrders where item.PrimaryOrderId == order.ID select item).ToList();
				ordersToArchive.AddRange(seatsInPrimary);
			}
			bool hasItems = false;
			foreach (var snglOrder in ordersToArchive)
			{
				bool hs = snglOrder.HasItems();
				hasItems |= hs;
				if (hasItems) break;
			}
			return hasItems;
		}

		/// <summary>
		/// Publishes only the first argument through MoveAllItemsInOrderToAnotherEvent; the
		/// subscribers do the move.
		/// </summary>
		public void MoveAllToExistingOrder(POSOrder itemObj, POSOrder orderedDetails)
		{
			this.EventAggregator.GetEvent<MoveAllItemsInOrderToAnotherEvent>().Publish(itemObj);
		}


        /// <summary>
        /// Clears every tab's selection and seat marks, then marks the selected tab. With
        /// AssociateEmpToOrders on, a selected tab with no employees gets the current user. Both
        /// steps check SelectedPOSOrderIndex against the range, and the later step publishes null
        /// when it is out of range.
        /// </summary>
        public void RefreshSelectedOrder()
        {
            // Both loops clear the marks on every open tab before the selected one is marked
            // again, so at most one tab stays checked.
            ApplicationData.Instance.POSOrders.ToList().ForEach(x => x.IsChecked = false);
            ApplicationData.Instance.POSOrders.ToList().ForEach(x => x.IsCheckedSeat = false);

            if (Convert.ToBoolean(ApplicationData.Instance.Settings.AssociateEmpToOrders))
            {
                // The selected order's OrderCourseUsers must be non-null for this check. An empty
                // list gets the current user as its only employee, with Id 0 marking it unsaved.
                if (ApplicationData.Instance.POSOrders.Count > 0 && ApplicationData.Instance.SelectedPOSOrderIndex >= 0 && ApplicationData.Instance.SelectedPOSOrderIndex < ApplicationData.Instance.POSOrders.Count && ApplicationData.Instance.POSOrders.ElementAt(ApplicationData.Instance.SelectedPOSOrderIndex).OrderCourseUsers.Count == 0)
                {
                    var courseUser = ApplicationData.Instance.CurrentUser;
                    var oderCourseUsers = new List<OrderCourseUser>();
                    var orderCourseUser = new OrderCourseUser
                    {
                        Id = 0,
                        AdminUserId = Convert.ToInt32(courseUser.Id),
                        UserName = courseUser.UserName,
                        EmployeeColor = courseUser.EmployeeColor
                    };
                    oderCourseUsers.Add(orderCourseUser);
                    ApplicationData.Instance.POSOrders.ElementAt(ApplicationData.Instance.SelectedPOSOrderIndex).OrderCourseUsers = oderCourseUsers;
                }
            }

            POSOrder selectedOrder = null;
            if (Enumerable.Range(0, ApplicationData.Instance.POSOrders.Count).Contains(ApplicationData.Instance.SelectedPOSOrderIndex))
            {
                selectedOrder = ApplicationData.Instance.POSOrders.ElementAt(ApplicationData.Instance.SelectedPOSOrderIndex);
                selectedOrder.IsChecked = true;
                // Table management visibility is recomputed from the role each time a tab is
                // selected, so the selected tab follows the current role.
                selectedOrder.TableManagementMenuVisible = ValidateMenuRole("Register", "Table Management");
            }
            this.EventAggregator.GetEvent<POSOrderSelectedEvent>().Publish(selectedOrder);
        }
        /// <summary>
        /// Repaints the selection through OrderViewModel without restructuring. Used after an order
        /// object has been selected with OrderSelected(POSOrder) or after orders are added or
        /// removed.
        /// </summary>
        public void RefreshSelectedOrder2()
        {
            ApplicationData.Instance.OrderViewModel.RefreshSelectedOrder();
        }

        /// <summary>
        /// Restructures the register around SelectedPOSOrderIndex, then repaints. Used after the
        /// selected index changes or a stored order is replaced with a clone.
        /// </summary>
        public void RefreshSelectedOrder3()
        {
            ApplicationData.Instance.RestructureRegisterForCurrentIndex();
            ApplicationData.Instance.OrderViewModel.RefreshSelectedOrder();
        }

        /// <summary>
        /// Runs when a customer profile is updated. Each order whose customer id matches gets a new
        /// Customer with the profile's name, contact and address fields, keeping the old discount
        /// rules, pricing schedules, wallets, vouchers and membership id, and its matching tee
        /// booking members are renamed. Every order in AllPOSOrders, matching or not, is then
        /// replaced by a JSON clone in all three order lists.
        /// </summary>
        void RefreshAllOrder()
		{
			ApplicationData.Instance.POSOrders.ToList().ForEach(x => x.IsChecked = false);
			if (ApplicationData.Instance.AllPOSOrders.Count() > 0)
			{
				if (CustomerProfileDetails != null)
				{
					for (int i = 0; i < ApplicationData.Instance.AllPOSOrders.Count(); i++)
					{
						// Orders without a customer are skipped here.
						if (ApplicationData.Instance.AllPOSOrders[i].Customer != null && ApplicationData.Instance.AllPOSOrders[i].Customer.CustomerId == CustomerProfileDetails.ID)
						{
							Customer customerObj = new Customer()
							{
								CustomerId = CustomerProfileDetails.ID,
								FirstName = CustomerProfileDetails.FirstName,
								LastName = CustomerProfileDetails.LastName,
								MobileNo = CustomerProfileDetails.MobileNo,
								Gender = CustomerProfileDetails.Gender,
								Email = CustomerProfileDetails.Email,
								Address = CustomerProfileDetails.Address?.FullAddress
							};
                            customerObj.CustomerDiscountRule = ApplicationData.Instance.AllPOSOrders[i].Customer.CustomerDiscountRule;
                            customerObj.MultipleInventoryPricingSchedule = ApplicationData.Instance.AllPOSOrders[i].Customer.MultipleInventoryPricingSchedule;
                            customerObj.CustomerWallets = ApplicationData.Instance.AllPOSOrders[i].Customer.CustomerWallets;
                            customerObj.CustomerCreditVouchers = ApplicationData.Instance.AllPOSOrders[i].Customer.CustomerCreditVouchers;
							customerObj.MembershipId = ApplicationData.Instance.AllPOSOrders[i].Customer.MembershipId;
							ApplicationData.Instance.AllPOSOrders[i].Customer = customerObj;
						}
						// Every order's TeeBookings must be non-null, and each booking's
						// TeeBookingGroupMember as well.
						if (ApplicationData.Instance.AllPOSOrders[i].TeeBookings.Count > 0)
						{
							foreach (var bookingObj in ApplicationData.Instance.AllPOSOrders[i].TeeBookings)
							{
								if (bookingObj.TeeBookingGroupMember.Count > 0)
								{
									foreach (var bookingGrpMember in bookingObj.TeeBookingGroupMember)
									{
										if (bookingGrpMember.CustomerId == CustomerProfileDetails.ID)
										{
                                            bookingGrpMember.FirstName = CustomerProfileDetails.FirstName;
                                            bookingGrpMember.LastName = CustomerProfileDetails.LastName;
											bookingGrpMember.Email = CustomerProfileDetails.Email;
											bookingGrpMember.MobileNo = CustomerProfileDetails.MobileNo;
										}
									}
								}

							}
						}

						// The same clone goes into AllPOSOrders, POSOrders and
						// POSOrdersForMoveOrdersList, so the three lists keep pointing at one
						// object; a list that does not hold the order is skipped.
						POSOrder tempClonedObject = JsonConvert.DeserializeObject<POSOrder>(JsonConvert.SerializeObject(ApplicationData.Instance.AllPOSOrders[i]));

                        var editingOrderIndexInAllOrders = ApplicationData.Instance.AllPOSOrders.IndexOf(ApplicationData.Instance.AllPOSOrders[i]);
                        var editingOrderIndex = ApplicationData.Instance.POSOrders.IndexOf(ApplicationData.Instance.AllPOSOrders[i]);
                        var editingIndexInPOSOrdersForMoveOrdersList = ApplicationData.Instance.POSOrdersForMoveOrdersList.IndexOf(ApplicationData.Instance.AllPOSOrders[i]);

                        if (editingOrderIndexInAllOrders >= 0)
                        {
                            ApplicationData.Instance.AllPOSOrders[editingOrderIndexInAllOrders] = tempClonedObject;
                        }
                        if (editingOrderIndex >= 0)
                        {
                            ApplicationData.Instance.POSOrders[editingOrderIndex] = tempClonedObject;
                        }
                        if (editingIndexInPOSOrdersForMoveOrdersList >= 0)
                            ApplicationData.Instance.POSOrdersForMoveOrdersList[editingIndexInPOSOrdersForMoveOrdersList] = tempClonedObject;
                    }
				}
			}

			// After every order has been swapped, the selected tab is marked again and
			// republished.
			RefreshSelectedOrder();
		}

		/// <summary>
		/// The order must have a Customer, since its CustomerId is read directly. The profile popup
		/// opens modally with the title "CUSTOMER PROFILE".
		/// </summary>
		public void viewEditCustomerProfile(POSOrder orderObj)
		{
			var customerId = orderObj.Customer.CustomerId;
			var popUpWindow = new AddCustomerPopUp(customerId, EventAggregator)
			{
				viewModel = { ModalTitle = "CUSTOMER PROFILE" }
			};
			popUpWindow.ShowDialog();
		}

		/*
		 * NAVIGATION
		 * 
		 * */
		private void NavigateToView(Type view)
		{
			// Views in SubRegions are registered under the type's full name, so the first call for
			// a type creates it through the service locator and later calls activate the same
			// instance.
			var region = this.RegionManager.Regions[RegionEnums.SubRegions.ToString()];
			var panelView = region.GetView(view.FullName);

			if (panelView == null)
			{
				panelView = this.ServiceLocator.GetInstance(view);
				region.Add(panelView, view.FullName);
			}

			region.Activate(panelView);
		}

		/// <summary>
		/// Creates the order view, sets ApplicationData.Instance.OrderViewModel from its
		/// DataContext if none is set yet, and puts the view into SubRegionsRight in place of
		/// whatever was active there. It then publishes any pending tee sheet switch.
		/// </summary>
		private void NavigateToDefaultView(Type T)
		{
			var view = this.ServiceLocator.GetInstance(T);
			// GetInstance returns an object, so DataContext is read through reflection; a view of
			// another class leaves OrderViewModel unset because the cast gives null.
			var dataContext = view.GetType().GetProperty("DataContext").GetValue(view); // Load Actual View's DataContext

			if (ApplicationData.Instance.OrderViewModel == null)
				ApplicationData.Instance.OrderViewModel = dataContext as OrderViewModel;

			var region = this.RegionManager.Regions[RegionEnums.SubRegionsRight.ToString()];
			// The active views are copied with ToList first, because removing views from the
			// region while enumerating ActiveViews directly would change the collection during the
			// loop.
			foreach (var v in region.ActiveViews.ToList())
				this.RegionManager.Regions[RegionEnums.SubRegionsRight.ToString()].Remove(v);

			region.Add(view); // Add a booked view to region
			region.Activate(view); // Show in the booked region

            // Each flag is cleared before its event is published, so the switch happens once. If
            // both are set, SwitchToTeeSheet goes out first and SwitchToStarterTeeSheet second.
            if (ApplicationData.Instance.CourseSwitchFromTeesheet)
            {
                ApplicationData.Instance.CourseSwitchFromTeesheet = false;
                this.EventAggregator.GetEvent<SwitchToTeeSheet>().Publish(null);
            }
            if (ApplicationData.Instance.StarterCourseSwitchFromTeesheet)
            {
                ApplicationData.Instance.StarterCourseSwitchFromTeesheet = false;
                this.EventAggregator.GetEvent<SwitchToStarterTeeSheet>().Publish(null);
                return;
            }
        }

		/// <summary>
		/// Called by MEF once the imports are set; every subscription here needs EventAggregator.
		/// Most handlers pass the published order to the matching method in this class. The
		/// customer edit and placed order handlers ignore their payload and act on the selected
		/// tab.
		/// </summary>
		public void OnImportsSatisfied()
		{
			this.EditCustomerToken = this.EventAggregator.GetEvent<CustomeEditEvent>().Subscribe((object customeId) =>
			{
				this.EditSelectedOrderCustomer();
			});
			this.OrderPlacedSuccessfullyToken = this.EventAggregator.GetEvent<POSOrderPlacedSuccessfullyEvent>().Subscribe((POSOrder POSOrder) =>
			{
				// The placed order handler moves to the UI thread before deleting, since the order
				// lists are bound to the view.
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					this.DeleteSelectedOrder();
				}));

			});

			this.AddOrderToken = this.EventAggregator.GetEvent<SelectedOrderChanged>().Subscribe((object parm) =>
			{
				this.RefreshSelectedOrder();
			});
            // The profile is stored before RefreshAllOrder runs, because that method reads
            // CustomerProfileDetails.
            this.UpdateCustomerEvent = this.EventAggregator.GetEvent<UpdateCustomerEvent>().Subscribe((CustomerProfile customerProfile) =>
            {
                this.CustomerProfileDetails = customerProfile;
                RefreshAllOrder();
            });
            this.EventEditMenuItemsRefreshed = this.EventAggregator.GetEvent<EventMenuItemUpdated>().Subscribe((x) =>
			{
				if (x == true)
				{
					// The remote menu reload runs on a pool thread so the publisher is not held up
					// by the HTTP call. Only its final UI update goes back to the dispatcher.
					Task.Run(async () =>
					{
						await RefreshMenuItemsFromRemote2();
					});
				}
			});
			this.CustomerAssign = this.EventAggregator.GetEvent<CustomerAssignEvent>().Subscribe((POSOrder pOSOrder) =>
			{
				this.EditOrderCustomer(pOSOrder);
			});
			this.RenameTabEvent = this.EventAggregator.GetEvent<RenameTabEvent>().Subscribe((POSOrder pOSOrder) =>
			{
				this.RenameTabTableOrder(pOSOrder);
			});
			this.AddCardEvent = this.EventAggregator.GetEvent<AddCardEvent>().Subscribe((POSOrder pOSOrder) =>
			{
				
				this.AddWalletToExistingOrder(pOSOrder);
			});
			this.ApplyPromoCodeEvent = this.EventAggregator.GetEvent<ApplyPromoCodeEvent>().Subscribe((POSOrder pOSOrder) =>
			{
				
				this.ApplyPromoCodesOrder(pOSOrder);
			});

			this.ViewCustomerProfileEvent = this.EventAggregator.GetEvent<ViewCustomerProfileEvent>().Subscribe((POSOrder pOSOrder) =>
			{
				this.viewEditCustomerProfile(pOSOrder);
			});

			this.TabTableEditEvent = this.EventAggregator.GetEvent<EditTabTableEvent>().Subscribe((POSOrder pOSOrder) =>
			{
				this.EditTabTableOrder(pOSOrder);
			});

			// Rebuilds the menu tree from the menus already loaded, with no server call.
			this.EventRegisterMenuItemsRefreshed = this.EventAggregator.GetEvent<RegisterMenuItemRefresh>().Subscribe((x) =>
			{
				if (x == true)
				{
                    this.RefreshUIMenuItemsForSchedule();
				}
			});

		}
		
		/// <summary>
		/// Passes the whole table to OrderViewModel, which does the send.
		/// </summary>
		public void SendWholeTableToKitchen(POSOrder order)
		{
			ApplicationData.Instance.OrderViewModel.SendWholeTableToKitchen(order);
		}

        /// <summary>
        /// Keeps only the pricing schedules whose InventorySelectionCriteria JSON has an empty
        /// ClassTypes list. With three schedules of which one has ClassTypes [], only that one is
        /// kept. Every menu item under every sub-category of SelectedCourse.Menus then gets that
        /// same list instance, so changing it through one item affects all.
        /// </summary>
        private void UpdateMenuItemWithMultipleInventoryPricingScheduleList(Record recordObj)
        {
            var multipleInventoryPricingScheduleWithoutClassTypes = new List<MultipleInventoryPricingSchedule>();
            foreach (var MultipleInventoryPricingSchedule in recordObj.MultipleInventoryPricingSchedules)
            {
                CombinedInventoryWithClassType configObj
                        = JsonConvert.DeserializeObject<CombinedInventoryWithClassType>(MultipleInventoryPricingSchedule.InventorySelectionCriteria);
                if (configObj.ClassTypes.Count == 0)
                {
                    multipleInventoryPricingScheduleWithoutClassTypes.Add(MultipleInventoryPricingSchedule);
                }
            }
            foreach (var departmentItemObj in ApplicationData.Instance.SelectedCourse.Menus)
            {
                foreach (var categoryItemObj in departmentItemObj.SubCategory)
                {
                    foreach (var menuItemObj in categoryItemObj.MenuItems)
                    {
                        menuItemObj.MultipleInventoryPricingSchedule = multipleInventoryPricingScheduleWithoutClassTypes;
                    }
                }
            }
        }
    }
}
