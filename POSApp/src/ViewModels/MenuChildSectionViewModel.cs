/*
 * Backs the register's child menu panel: it turns a chosen department and category into
 * SnackItems, a list of subcategories with their menu items, and filters that list by a search
 * term. Category picks, search requests and rate refreshes arrive as Prism events, subscribed once
 * MEF has set the imports, and each handler rebuilds SnackItems or the rate collections. Item
 * actions call the data layer with callbacks that move UI work onto the WPF dispatcher and set
 * IsBusy around the request. SubCategorylist keeps the last category view so a cleared search can
 * restore it, and an inventory edit ends by refetching the course menus and repeating the search.
 */
namespace POSApp.ViewModels
{
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.ServiceLocation;
    using POSApp;
    using POSApp.Common;
    using POSApp.Config;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.Settings;
    using POSApp.Data.Repository;
    using POSApp.DialogWindows;
    using POSApp.DialogWindows.Settings;
    using POSApp.Events;
    using POSApp.Models;
    using POSApp.Data.DataModels.EventManager;
    using ViewModelBase = POSApp.ViewModelBase;
    using POSApp.ViewModels.Settings;
    using RestSharp;
    using System.Net;
    using System.Windows.Media;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Telerik.Windows.Controls;
    using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
    using ResponseStatus = RestSharp.ResponseStatus;
    using Record = POSApp.Data.DataModels.Record;

    /// <summary>
    /// With the NonShared policy MEF creates a new instance for each import, sets the [Import]
    /// properties after the constructor has run, and then calls OnImportsSatisfied.
    /// </summary>
    [Export(typeof(MenuChildSectionViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class MenuChildSectionViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region variable and property

        /// <summary>
        /// Popup opened by EditInventoryItem; kept in a field so that Vm_AfterEditInventory can
        /// close it after an update.
        /// </summary>
        EditInventoryItemPopup objEditInventoryItemPopup;
        /// <summary>
        /// Tokens returned by the three Subscribe calls in OnImportsSatisfied.
        /// </summary>
        private SubscriptionToken AddItemeventToken;
        private SubscriptionToken EventSearchMenuItems;
        private SubscriptionToken EventRatesRefreshed;
        private bool isCustomerInOrder;
        private ObservableCollection<OrderCourseUser> orderCourseUsers;
        private Data.DataModels.Settings.CourseUser selectedUserForTip;
        private ObservableCollection<OrderCourseUser> selectedEmployeeList;

        /// <summary>
        /// Visibility of the add and delete buttons on search results; ViewLoaded and each search
        /// set add to Visible and delete to Collapsed.
        /// </summary>
        private System.Windows.Visibility onSearchAddEbabled;

        private System.Windows.Visibility onSearchDeleteEbabled;

        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Set by MEF after construction, so it is still null inside the constructor; for that
        /// reason the subscriptions start in OnImportsSatisfied.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [Import]
        public IEventAggregator eventAggregator { get; set; }

        /// <summary>
        /// Created in InitCommand; each parameterised command passes its object argument to a
        /// handler that casts it to the type it needs.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand MenuSelectetionCommand { get; set; }

        public ICommand SelectMenuItemsBasedOnSearchCommand { get; set; }

        public ICommand AddToQuickMenuCommand { get; set; }

        public ICommand EditInventoryItemCommand { get; set; }

        public ICommand DeleteFromQuickMenuCommand { get; set; }

        public ICommand AddTeebookingCommand { get; set; }

        public ICommand EditRateItemCommand { get; set; }

        public bool IsCustomerInOrder
        {
            get
            {
                return isCustomerInOrder;
            }
            set
            {
                isCustomerInOrder = value;
                RaisePropertyChanged(nameof(IsCustomerInOrder));
            }
        }
        public ObservableCollection<OrderCourseUser> OrderCourseUsers
        {
            get { return orderCourseUsers; }
            set
            {
                orderCourseUsers = value;
                RaisePropertyChanged(nameof(OrderCourseUsers));
            }
        }
        public Data.DataModels.Settings.CourseUser SelectedUserForTip
        {
            get { return selectedUserForTip; }
            set
            {
                selectedUserForTip = value;
                RaisePropertyChanged("SelectedUserForTip");

            }
        }
        public ObservableCollection<OrderCourseUser> SelectedEmployeeList
        {
            get { return selectedEmployeeList; }
            set
            {
                selectedEmployeeList = value;
                RaisePropertyChanged("SelectedEmployeeList");
            }
        }

        public Visibility OnSearchAddEbabled
        {
            get
            {
                return this.onSearchAddEbabled;
            }

            set
            {
                this.onSearchAddEbabled = value;
                RaisePropertyChanged("OnSearchAddEbabled");
            }
        }

        public Visibility OnSearchDeleteEbabled
        {
            get
            {
                return this.onSearchDeleteEbabled;
            }

            set
            {
                this.onSearchDeleteEbabled = value;
                RaisePropertyChanged("OnSearchDeleteEbabled");
            }
        }

        /// <summary>
        /// Product loaded by EditInventoryItem; Vm_AfterEditInventory copies edited fields back
        /// onto this same object.
        /// </summary>
        private InventoryProducts product;
        public Data.DataModels.Settings.InventoryProducts Product
        {
            get { return product; }
            set
            {
                product = value;
                RaisePropertyChanged("Product");
            }
        }

        private bool _IsBusy;

        /// <summary>
        /// SnackItems starts as an empty collection, so the view binds to a non-null list before
        /// any category is picked.
        /// </summary>
        public MenuChildSectionViewModel()
        {
            SnackItems = new ObservableCollection<SubCategory>();
            InitCommand();
        }
        /// <summary>
        /// Department name from the last PopulateMenus payload; null or empty means menus are not
        /// filtered by department.
        /// </summary>
        string selectedDepartment1 = string.Empty;
        /// <summary>
        /// Wires each command to one handler.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            MenuSelectetionCommand = new DelegateCommand<object>(MenuSelected);
            SelectMenuItemsBasedOnSearchCommand = new DelegateCommand(SelectMenuItemsBasedOnSearchTerm);
            AddToQuickMenuCommand = new DelegateCommand<object>(AddToQuickMenu);
            EditInventoryItemCommand = new DelegateCommand<object>(EditInventoryItem);
            DeleteFromQuickMenuCommand = new DelegateCommand<object>(DeleteMenuFromQuickMenu);
            AddTeebookingCommand = new DelegateCommand<object>(InitiateTeeBooking);
            EditRateItemCommand = new DelegateCommand<object>(OnEditRateItem);
        }
        /// <summary>
        /// Runs when the view loads. It shows the add-inventory option only when the role check
        /// passes and resets the search buttons so that add is shown and delete is hidden.
        /// </summary>
        private void ViewLoaded()
        {
            AddInventoryVisible = ValidateMenuRole("Settings", "Inventory Center");
            OnSearchAddEbabled = System.Windows.Visibility.Visible;
            OnSearchDeleteEbabled = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Marks a menu item as a quick-menu entry on the server for the current course and the
        /// logged-in user. The id sent is the item's CourseFoodItemDetailID, or 0 when the item has
        /// none or prm is not a MenuItem.
        /// </summary>
        void AddToQuickMenu(object prm)
        {
            long csuserId = 0;
            var user = POSApp.Data.Repository.DataAccess.GetLoggedInUser();
            if (prm is MenuItem)
            {
                csuserId = (prm as MenuItem).CourseFoodItemDetailID.HasValue ? (prm as MenuItem).CourseFoodItemDetailID.Value : 0;
            }
            // Set before the request. The callback clears it through the dispatcher as its first
            // step, so it resets on every outcome, including the unauthorized one.
            IsBusy = true;
            POSApp.Data.Repository.POSDataAccess.AddToQuickMenu(Convert.ToInt64(App.CourseId)
                 , csuserId
                 , Convert.ToInt64(user.Id)
                , (x) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        IsBusy = false;
                    }));
                    // A 401 ends the session through LogoutonUnAuthorizedAccess and skips all
                    // further handling.
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    // The body is read only when the transport completed and the status is HTTP
                    // 200; any other outcome shows the generic message.
                    if (x.ResponseStatus == ResponseStatus.Completed && x.StatusCode == HttpStatusCode.OK)
                    {
                        BaseResponseBody response = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);
                        // A body Status of 1 means success; any other value shows the server's own
                        // message.
                        if (response.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                RadWindow.Alert("Item added successfully.");
                            }));
                            // The same MenuItem instance is flagged and published, so
                            // NotifyToQuickMenuView subscribers receive the object the register
                            // shows.
                            MenuItem objItem = prm as MenuItem;
                            objItem.IsQuickMenu = true;
                            EventAggregator.GetEvent<NotifyToQuickMenuView>().Publish(objItem);
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                RadWindow.Alert(response.Message);
                            }));
                        }

                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("Something went wrong");
                        }));
                    }
                });
        }

        /// <summary>
        /// Removes a menu item from the quick menu for the logged-in user, keyed by its
        /// CourseFoodItemDetailID. There is no separate 401 branch here, so an unauthorized reply
        /// takes the generic error path.
        /// </summary>
        void DeleteMenuFromQuickMenu(object prm)
        {
            long csuserId = 0;
            var user = POSApp.Data.Repository.DataAccess.GetLoggedInUser();
            if (prm is MenuItem)
            {
                csuserId = (prm as MenuItem).CourseFoodItemDetailID.Value;
            }
            IsBusy = true;

            POSApp.Data.Repository.POSDataAccess.DeleteFromQuickMenu(csuserId
                 , Convert.ToInt64(user.Id)
                , (x) =>
                {


                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        IsBusy = false;
                    }));
                    if (x.ResponseStatus == ResponseStatus.Completed && x.StatusCode == HttpStatusCode.OK)
                    {
                        BaseResponseBody response = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);
                        if (response.Status == 1)
                        {
                            // On success the flag reset and the publish run inside one dispatcher
                            // call. The alert is queued again from within that call, so it is
                            // shown after the publish.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    RadWindow.Alert("Item removed successfully.");
                                }));


                                MenuItem objItem = prm as MenuItem;
                                objItem.IsQuickMenu = false;
                                EventAggregator.GetEvent<NotifyToQuickMenuView>().Publish(objItem);
                            }));
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                RadWindow.Alert(response.Message);
                            }));
                        }

                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("Something went wrong");
                        }));
                    }
                });
        }

        /// <summary>
        /// Passes the item straight to OpenRegisterAction on the shared OrderViewModel; the event
        /// aggregator is not involved.
        /// </summary>
        void PublishMenuSelectedEvent(object prm)
        {
            ApplicationData.Instance.OrderViewModel.OpenRegisterAction(prm);
        }

        /// <summary>
        /// Target of MenuSelectetionCommand.
        /// </summary>
        void MenuSelected(object prm)
        {
            PublishMenuSelectedEvent(prm);
        }

        /// <summary>
        /// Called by MEF once EventAggregator is set. It wires the three subscriptions that drive
        /// this view model.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // Picking a category clears SearchTerm and the last search after the menus are
            // rebuilt, so the search box empties but the category list stays on screen, also
            // after an item edit.
            AddItemeventToken = EventAggregator.GetEvent<CategorySelectedEvent>().Subscribe((item) =>
            {
                PopulateMenus(item);
                SearchTerm = "";
                SearchTermString = "";
            });

            // A search request stores its text in SearchTerm before filtering, because
            // SelectMenuItemsBasedOnSearchTerm reads SearchTerm instead of taking a parameter.
            EventSearchMenuItems = EventAggregator.GetEvent<POSApp.Events.EventSearchMenuItem>().Subscribe((x) =>
            {
                SearchTerm = x;
                SelectMenuItemsBasedOnSearchTerm();
            });

            // Only a true payload reloads the rack rates and the class settings; false is ignored.
            EventRatesRefreshed = EventAggregator.GetEvent<EventRateRefresh>().Subscribe((x) =>
            {
                if (x == true)
                {
                    GetRackRate();
                    GetClassRateSetting();
                }
            });
        }

        public List<Department> Departments { get; set; }
        /// <summary>
        /// Bound busy flag; it is set before server calls and cleared in their callbacks.
        /// </summary>
        public bool IsBusy { get { return _IsBusy; } set { _IsBusy = value; RaisePropertyChanged("IsBusy"); } }
        private string searchTerm;
        public string SearchTerm { get { return this.searchTerm; } set { this.searchTerm = value; RaisePropertyChanged("SearchTerm"); } }

        /// <summary>
        /// Stored in the base class property store, not in a field; set by ViewLoaded.
        /// </summary>
        public bool AddInventoryVisible
        {
            get { return this.GetPropertyValue<bool>("AddInventoryVisible"); }
            set { this.SetPropertyValue<bool>(value, "AddInventoryVisible"); }
        }

        ObservableCollection<SubCategory> snackItems;
        public ObservableCollection<SubCategory> SnackItems
        {
            get
            {
                return this.snackItems;
            }
            set
            {
                this.snackItems = value;
                RaisePropertyChanged("SnackItems");
            }
        }

        FoodCategoryItems selectedSnackItem;
        public FoodCategoryItems SelectedSnackItem
        {
            get
            {
                return this.selectedSnackItem;
            }
            set
            {
                this.selectedSnackItem = value;
                RaisePropertyChanged("SelectedSnackItem");
            }
        }

        ObservableCollection<InventoryProducts> products;
        public ObservableCollection<InventoryProducts> Products
        {
            get { return this.products; }
            set
            {
                this.products = value;
                RaisePropertyChanged(nameof(Products));
            }
        }
        bool isSearch;
        public bool IsSearch
        {
            get { return this.isSearch; }
            set
            {
                this.isSearch = value;
                RaisePropertyChanged(nameof(IsSearch));
            }
        }
        /// <summary>
        /// Setting a subdepartment rebuilds Categories from that subdepartment's own list, inserts
        /// an "All" entry first and selects it. A null subdepartment, or one without categories,
        /// leaves only "All".
        /// </summary>
        InventorySubDepartment selectedSubDepartment;
        public InventorySubDepartment SelectedSubDepartment
        {
            get { return this.selectedSubDepartment; }
            set
            {
                this.selectedSubDepartment = value;
                IsEnabledCategory = true;
                Categories = new ObservableCollection<InventoryCategory>();
                if (selectedSubDepartment != null)
                {
                    if (selectedSubDepartment.Categories != null)
                    {
                        Categories = new ObservableCollection<InventoryCategory>(selectedSubDepartment.Categories);
                    }
                }
                Categories.Insert(0, new InventoryCategory() { Name = "All" });
                SelectedCategory = Categories.First();
                RaisePropertyChanged(nameof(SelectedSubDepartment));
            }
        }
        InventoryCategory selectedCategory;
        public InventoryCategory SelectedCategory
        {
            get { return this.selectedCategory; }
            set
            {
                this.selectedCategory = value;
                RaisePropertyChanged(nameof(SelectedCategory));
            }
        }
        ObservableCollection<InventoryCategory> categories;
        public ObservableCollection<InventoryCategory> Categories
        {
            get { return this.categories; }
            set
            {
                this.categories = value;
                RaisePropertyChanged(nameof(Categories));
            }
        }
        /// <summary>
        /// Setting a department cascades. SubDepartments is rebuilt with "All" first and that entry
        /// is selected, and the SelectedSubDepartment setter then rebuilds Categories and selects
        /// its "All" entry. After any department pick, both lower filters therefore read "All".
        /// </summary>
        InventoryDepartment selectedDepartment;
        public InventoryDepartment SelectedDepartment
        {
            get { return this.selectedDepartment; }
            set
            {
                this.selectedDepartment = value;
                IsEnabledSubDepartment = true;
                SubDepartments = new ObservableCollection<InventorySubDepartment>();
                if (selectedDepartment != null)
                {
                    if (selectedDepartment.SubDepartments != null)
                    {
                        SubDepartments = new ObservableCollection<InventorySubDepartment>(selectedDepartment.SubDepartments);
                    }
                }
                // The "All" placeholder carries no ID; OnSearchInventoryItem recognises it by name
                // and sends no filter for it.
                SubDepartments.Insert(0, new InventorySubDepartment() { Name = "All" });
                SelectedSubDepartment = SubDepartments.First();
                RaisePropertyChanged(nameof(SelectedDepartment));
            }
        }
        bool isEnabledCategory;
        public bool IsEnabledCategory
        {
            get { return this.isEnabledCategory; }
            set
            {
                this.isEnabledCategory = value;
                RaisePropertyChanged(nameof(IsEnabledCategory));
            }
        }
        bool isEnabledSubDepartment;
        public bool IsEnabledSubDepartment
        {
            get { return this.isEnabledSubDepartment; }
            set
            {
                this.isEnabledSubDepartment = value;
                RaisePropertyChanged(nameof(IsEnabledSubDepartment));
            }
        }
        ObservableCollection<InventorySubDepartment> subDepartments;
        public ObservableCollection<InventorySubDepartment> SubDepartments
        {
            get { return this.subDepartments; }
            set
            {
                this.subDepartments = value;
                RaisePropertyChanged(nameof(SubDepartments));
            }
        }

        /// <summary>
        /// GetRackRate fills these by the Holes value. The rate, class and interval collections
        /// below are kept in the base property store.
        /// </summary>
        public ObservableCollection<RACKRate> RACKRates9Holes
        {
            get { return this.GetPropertyValue<ObservableCollection<RACKRate>>("RACKRates9Holes"); }
            set
            {
                this.SetPropertyValue(value, "RACKRates9Holes");
            }
        }
        public ObservableCollection<RACKRate> RACKRates18Holes
        {
            get { return this.GetPropertyValue<ObservableCollection<RACKRate>>("RACKRates18Holes"); }
            set
            {
                this.SetPropertyValue(value, "RACKRates18Holes");
            }
        }
        public ObservableCollection<ClassType> GolferClassTypes
        {
            get { return this.GetPropertyValue<ObservableCollection<ClassType>>("GolferClassTypes"); }
            set
            {
                this.SetPropertyValue(value, "GolferClassTypes");
            }
        }
        public ObservableCollection<ClassRuleInfo> ClassRules9Holes
        {
            get { return this.GetPropertyValue<ObservableCollection<ClassRuleInfo>>("ClassRules9Holes"); }
            set
            {
                this.SetPropertyValue(value, "ClassRules9Holes");
            }
        }
        public ObservableCollection<ClassRuleInfo> ClassRules18Holes
        {
            get { return this.GetPropertyValue<ObservableCollection<ClassRuleInfo>>("ClassRules18Holes"); }
            set
            {
                this.SetPropertyValue(value, "ClassRules18Holes");
            }
        }
        public ObservableCollection<TeeTimeInterval> TeeTimeIntervals
        {
            get { return this.GetPropertyValue<ObservableCollection<TeeTimeInterval>>("TeeTimeIntervals"); }
            set
            {
                this.SetPropertyValue(value, "TeeTimeIntervals");
            }
        }
        /// <summary>
        /// Filled by GetRotationSchedule and passed to the tee booking popup.
        /// </summary>
        public TeeRotationSchedule TeeRotationSchedule { get; set; }

        private string searchTermString;

        /// <summary>
        /// Copy of SearchTerm taken when a search runs. The item filters compare against this copy,
        /// and RefreshSearchMenuItems uses it to repeat the last search.
        /// </summary>
        public string SearchTermString
        {
            get { return this.searchTermString; }
            set { this.searchTermString = value; RaisePropertyChanged("SearchTermString"); }
        }

        /// <summary>
        /// Set at the end of PopulateMenus; true only when the selected menu's CategoryID equals
        /// the configured rack-rate inventory category.
        /// </summary>
        private bool isRatelVisible;
        public bool IsRatelVisible
        {
            get { return isRatelVisible; }
            set
            {
                isRatelVisible = value;
                RaisePropertyChanged("IsRatelVisible");
            }
        }
        #endregion

        public string categoryVar;
        /// <summary>
        /// Snapshot of the subcategories shown by the last category pick, including Plays for Green
        /// Fees; a cleared or short search restores SnackItems from it.
        /// </summary>
        List<SubCategory> SubCategorylist;
        string selectedCategory1;

        /// <summary>
        /// Builds SnackItems for a category pick. The payload is read dynamically and must expose
        /// Department and Category properties, either of which may be null. Menus are matched on
        /// category name and, when a department is given, also on department name, and only the
        /// first match is used. Example: Category "Drinks" with Department "Bar" picks the first
        /// Drinks menu in Bar; with no department it picks the first Drinks menu in any department.
        /// </summary>
        public void PopulateMenus(object publishPayload)
        {
            string teeRackRateCategory = ApplicationData.Instance.Settings.RackRateInventoryCategory;
            IsRatelVisible = false;
            selectedDepartment1 = "";
            Department department = ((dynamic)publishPayload).Department;
            POSApp.Data.DataModels.EventManager.Category category = ((dynamic)publishPayload).Category;
            selectedDepartment1 = department?.Name;
            selectedCategory1 = category?.Name;
            Record record = ApplicationData.Instance.SelectedCourse;
            List<SubCategory> subcategoryList = new List<SubCategory>();
            // When selectedCategory1 is null, only menus whose CategoryName is also null match.
            var menu = record.Menus.Where(x => x.CategoryName == selectedCategory1);
            if (!string.IsNullOrEmpty(selectedDepartment1))
            {
                menu = menu.Where(x => x.Department == selectedDepartment1);
            }
            var selectedMenu = menu.FirstOrDefault();
            SnackItems = new ObservableCollection<SubCategory>();
            // With no matching menu the list is empty; SnackItems was already replaced above, so
            // the previous category's items disappear.
            subcategoryList = selectedMenu != null ? selectedMenu.SubCategory : new List<SubCategory>();
            foreach (var subcategory in subcategoryList)
            {
                foreach (var menuitem in subcategory.MenuItems)
                {
                    // Items without a register colour get the ChildMenuBgColor brush from
                    // application resources, stored as a colour string. Each item is also stamped
                    // with its parent subcategory's CategoryID and ID as CategoryID and
                    // CourseFoodItemID.
                    if (string.IsNullOrEmpty(menuitem.PosRegisterColor) == true)
                    {
                        menuitem.PosRegisterColor = (Application.Current.FindResource("ChildMenuBgColor") as SolidColorBrush).ToString();
                    }
                    menuitem.CategoryID = (long)subcategory.CategoryID;
                    menuitem.CourseFoodItemID = (long)subcategory.ID;
                }
            }
            SnackItems.AddRange(subcategoryList);
            // A new list that holds the same SubCategory objects as SnackItems, so changes to
            // their MenuItems below reach the displayed subcategories too.
            SubCategorylist = new List<SubCategory>(subcategoryList);
            // The Green Fees category also shows the subcategories of the Plays menu, under the
            // same department filter, appended after its own.
            if (selectedCategory1 == "Green Fees")
            {
                List<SubCategory> subcategoryList1 = new List<SubCategory>();

                var menu1 = record.Menus.Where(x => x.CategoryName == "Plays" && (string.IsNullOrEmpty(selectedDepartment1) || x.Department == selectedDepartment1)).FirstOrDefault();
                subcategoryList1 = menu1 != null ? menu1.SubCategory : new List<SubCategory>();
                foreach (var subcategory in subcategoryList1)
                {
                    foreach (var menuitem in subcategory.MenuItems)
                    {
                        if (string.IsNullOrEmpty(menuitem.PosRegisterColor) == true)
                        {
                            menuitem.PosRegisterColor = (Application.Current.FindResource("ChildMenuBgColor") as SolidColorBrush).ToString();
                        }
                        menuitem.CategoryID = (long)subcategory.CategoryID;
                        menuitem.CourseFoodItemID = (long)subcategory.ID;
                    }
                }
                SnackItems.AddRange(subcategoryList1);
                SubCategorylist.AddRange(subcategoryList1);
            }

            // Assigns each subcategory a new MenuItems list sorted by item name; because the
            // objects are shared, SnackItems holds the sorted lists as well.
            SubCategorylist.ToList().ForEach(x => x.MenuItems = x.MenuItems.OrderBy(y => y.Name).ToList());

            // The setting is a string, and Convert.ToInt32 turns null into 0; a null selectedMenu
            // compares unequal to any number. Example: setting "12" and a chosen menu with
            // CategoryID 12 show the rate panel, and any other id hides it.
            IsRatelVisible = selectedMenu?.CategoryID == Convert.ToInt32((teeRackRateCategory != null ? teeRackRateCategory.ToString() : null)) ? true : false;
        }

        #region SelectMenuItemsBasedOnSearchTerm
        /// <summary>
        /// Filters the course menus by SearchTerm into SnackItems. The term must be longer than two
        /// characters and not made only of white space; otherwise the category snapshot is shown.
        /// Subcategories with matching items come first, then subcategories whose own name matches,
        /// with all their items, skipping ids already listed.
        /// </summary>
        void SelectMenuItemsBasedOnSearchTerm()
        {
            OnSearchAddEbabled = Visibility.Visible;
            OnSearchDeleteEbabled = Visibility.Collapsed;
            // Must run before the filters below, which read the searchTermString field that this
            // setter fills.
            SearchTermString = SearchTerm;
            SnackItems = new ObservableCollection<SubCategory>();
            if (!string.IsNullOrEmpty(SearchTerm) &&
          !string.IsNullOrWhiteSpace(SearchTerm) && SearchTerm.Length > 2)
            {

                List<Menu> selectedmenuList = new List<Menu>();
                // When the role's CourseUserId differs from the club id, every menu of the course
                // is searched. When they are equal, only menus whose CategoryID and CategoryName
                // both match one of the role's subdepartments are searched.
                if (ApplicationData.Instance.CurrentUser.Role.CourseUserId != ApplicationData.Instance.SelectedCourse.Club.ClubId)
                {
                    selectedmenuList.AddRange(ApplicationData.Instance.SelectedCourse.Menus.ToList());
                }
                else
                {
                    foreach (var sd in ApplicationData.Instance.CurrentUser.Role.RoleSubDepartment)
                    {
                        selectedmenuList.AddRange(ApplicationData.Instance.SelectedCourse.Menus.Where(x => x.CategoryID == sd.SubdepartmentId && x.CategoryName == sd.Name).ToList());
                    }
                }

                List<SubCategory> subcategoryList1 = new List<SubCategory>();
                // Creates new SubCategory objects that hold only matching items, while the items
                // themselves are the shared menu objects. An item matches when its name, PLU or
                // SKU contains the term ignoring case, or when its Id as text contains the term.
                // Example: "cok" matches an item named "Diet Coke", and "104" matches Id 21045.
                List<SubCategory> subcategoryList = selectedmenuList.SelectMany(y => y.SubCategory).ToList().
                Select(z => new SubCategory
                {
                    ID = z.ID,
                    CategoryID = z.CategoryID,
                    Name = z.Name,
                    MenuItems = z.MenuItems.FindAll(item =>
                    {

                        if (item.Name.ToLower().Contains(searchTermString.ToLower()) ||
                        (!string.IsNullOrEmpty(item.PLU) && item.PLU.ToLower().Contains(searchTermString.ToLower())) ||
                        (!string.IsNullOrEmpty(item.SKU) && item.SKU.ToLower().Contains(searchTermString.ToLower())) ||
                        item.Id.ToString().Contains(searchTermString))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    })
                }
                ).Where(y => y.MenuItems.Count > 0).OrderBy(y => y.DisplayOrder).ToList();

                if (subcategoryList.Count != 0)
                {
                    subcategoryList1.AddRange(subcategoryList);
                }

                // Second pass: a subcategory whose own name contains the term is listed with all
                // of its items, even if no single item matches.
                List<SubCategory> subcategoryList2 = selectedmenuList.SelectMany(y => y.SubCategory).ToList().
               Where(z => z.Name.ToLower().Contains(searchTermString.ToLower()))
               .Select(z => new SubCategory
               {
                   ID = z.ID,
                   CategoryID = z.CategoryID,
                   Name = z.Name,
                   MenuItems = z.MenuItems
               }
               ).Where(y => y.MenuItems.Count > 0).OrderBy(y => y.DisplayOrder).ToList();

                if (subcategoryList2.Count != 0)
                {
                    foreach (var menu in subcategoryList2)
                    {
                        // Checked by subcategory ID, so a subcategory found by both passes appears
                        // once, keeping only the items found by the first pass.
                        var exists = subcategoryList1.Where(x => x.ID == menu.ID).FirstOrDefault();
                        if (exists == null)
                        {
                            subcategoryList1.Add(menu);
                        }
                    }
                }

                // Stamping changes the shared menu item objects, so the category view sees the
                // same colours and ids.
                foreach (var subcategory in subcategoryList1)
                {
                    foreach (var menuitem in subcategory.MenuItems)
                    {
                        if (string.IsNullOrEmpty(menuitem.PosRegisterColor) == true)
                        {
                            menuitem.PosRegisterColor = (Application.Current.FindResource("ChildMenuBgColor") as SolidColorBrush).ToString();
                        }
                        menuitem.CategoryID = (long)subcategory.CategoryID;
                        menuitem.CourseFoodItemID = (long)subcategory.ID;
                    }
                }
                SnackItems.AddRange(subcategoryList1);
            }
            else
            {
                // Short or empty term: show the last category snapshot, or nothing when no
                // category has been picked yet.
                if (SubCategorylist != null && SubCategorylist.Count > 0)
                {
                    SnackItems.AddRange(SubCategorylist);
                }
            }
        }

        /// <summary>
        /// Refetches the course record for the current course, user and terminal, replaces the
        /// course's Menus with the fresh ones, and then repeats the last search on the dispatcher.
        /// Vm_AfterEditInventory calls it, so edited items appear with their new data.
        /// </summary>
        private void RefreshSearchMenuItems()
        {
            var id = ApplicationData.Instance.CurrentTerminal.Id;
            var userId = ApplicationData.Instance.CurrentUser.Id;
            Data.Repository.DataAccess.GetCourseInformationWithTerminalId(ApplicationData.Instance.SelectedCourse.ID.ToString(), userId, id, async (xx) =>
            {
                POSApp.Data.DataModels.RootObject record = Newtonsoft.Json.JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(xx.Content);
                ApplicationData.Instance.SelectedCourse.Menus = record.Record.Menus;
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Applies the same role rule as SelectMenuItemsBasedOnSearchTerm in a single
                    // query: all menus when the role's CourseUserId differs from the club id,
                    // otherwise only menus that match a role subdepartment.
                    List<SubCategory> itemsCategoriesList = ApplicationData.Instance.SelectedCourse.Menus.Where(y => ApplicationData.Instance.CurrentUser.Role.CourseUserId != ApplicationData.Instance.SelectedCourse.Club.ClubId
                        || ApplicationData.Instance.CurrentUser.Role.RoleSubDepartment.Any(sd => y.CategoryID == sd.SubdepartmentId && y.CategoryName == sd.Name)).SelectMany(y => y.SubCategory).ToList();

                    // Uses the same rule of at least 3 characters as
                    // SelectMenuItemsBasedOnSearchTerm, and like it restores the category view on a
                    // short term.
                    if (!string.IsNullOrEmpty(SearchTermString) &&
                        !string.IsNullOrWhiteSpace(SearchTermString) && SearchTermString.Length > 2)
                    {
                        // Only the item-level match runs here; subcategory names are not matched,
                        // and DisplayOrder is copied but no ordering is applied.
                        List<SubCategory> subcategoryList = itemsCategoriesList.Select(z => new SubCategory
                        {
                            ID = z.ID,
                            CategoryID = z.CategoryID,
                            Name = z.Name,
                            DisplayOrder = z.DisplayOrder,
                            MenuItems = z.MenuItems.FindAll(item =>
                            {

                                if (item.Name.ToLower().Contains(searchTermString.ToLower()) ||
                                (!string.IsNullOrEmpty(item.PLU) && item.PLU.ToLower().Contains(searchTermString.ToLower())) ||
                                (!string.IsNullOrEmpty(item.SKU) && item.SKU.ToLower().Contains(searchTermString.ToLower())) ||
                                item.Id.ToString().Contains(searchTermString))
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }

                            })
                        }

                       ).Where(x => x.MenuItems.Count > 0).ToList();
                        foreach (var subcategory in subcategoryList)
                        {
                            foreach (var menuitem in subcategory.MenuItems)
                            {
                                if (string.IsNullOrEmpty(menuitem.PosRegisterColor) == true)
                                {
                                    menuitem.PosRegisterColor = (Application.Current.FindResource("ChildMenuBgColor") as SolidColorBrush).ToString();
                                }
                                menuitem.CategoryID = (long)subcategory.CategoryID;
                                menuitem.CourseFoodItemID = (long)subcategory.ID;
                            }
                        }
                        SnackItems = new ObservableCollection<SubCategory>();
                        SnackItems.AddRange(subcategoryList);
                    }
                    else
                    {
                        // SubCategorylist is not rebuilt from the fresh menus, so this branch
                        // restores the lists captured by the last PopulateMenus.
                        SnackItems = new ObservableCollection<SubCategory>();
                        if (SubCategorylist != null && SubCategorylist.Count > 0)
                        {
                            SnackItems.AddRange(SubCategorylist);
                        }
                    }

                }));
            });
        }
        #endregion SelectMenuItemsBasedOnSearchTerm

        /// <summary>
        /// Loads the full inventory product for a menu item by club id and the item's Id, then
        /// opens the edit popup modally on the dispatcher. The popup's view model raises
        /// AfterEditInventory, which Vm_AfterEditInventory handles.
        /// </summary>
        private void EditInventoryItem(object obj)
        {
            IsBusy = true;
            // Expects obj to be a MenuItem.
            long id = Convert.ToInt64((obj as MenuItem).Id);
            POSApp.Data.Repository.POSDataAccess.GetProduct(ApplicationData.Instance.SelectedCourse.Club.ClubId, id,

                (xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    // Any status other than 401 and 200 goes to
                    // HandleUnprocessableResponseErrorMessage.
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var response = Newtonsoft.Json.JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
                            if (response.Record != null)
                            {
                                Product = response.Record.Product;
                                IsBusy = false;
                                if (product != null)
                                {
                                    objEditInventoryItemPopup = new EditInventoryItemPopup(product, EventAggregator);
                                    objEditInventoryItemPopup.Owner = Application.Current.MainWindow;
                                    (objEditInventoryItemPopup.DataContext as EditInventoryItemPopupViewModel).AfterEditInventory += Vm_AfterEditInventory;
                                    // Blocks until the popup closes, so the publish below runs
                                    // only after editing has ended.
                                    objEditInventoryItemPopup.ShowDialog();
                                    // True only when SearchTerm is null or empty; any other term
                                    // skips the EventMenuItemUpdated publish.
                                    if (string.IsNullOrEmpty(SearchTerm) && string.IsNullOrWhiteSpace(SearchTerm) == true)
                                    {
                                        EventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);

                                    }


                                }
                            }
                            IsBusy = false;
                        }));
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                });
        }
        /// <summary>
        /// Copies edited fields from the popup onto Product; the sender is the edited
        /// InventoryProducts. When IsUpdate is false, only category, department and subdepartment
        /// are copied, and at once. When it is true, account, tax, vendor, colour and preparation
        /// fields are also copied on the dispatcher, and the popup is closed, which lets ShowDialog
        /// in EditInventoryItem return. In both cases an active product search is rerun and the
        /// register menus are refetched.
        /// </summary>
        private void Vm_AfterEditInventory(object sender, EventArgs e)
        {
            InventoryProducts prod = sender as InventoryProducts;
            if (prod.IsUpdate == false)
            {
                Product.Category = prod.Category;
                Product.Department = prod.Department;
                Product.SubDepartmentName = prod.SubDepartmentName;
                if (IsSearch == true)
                {
                    OnSearchInventoryItem();
                }
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Product.Category = prod.Category;
                    Product.Department = prod.Department;
                    Product.SubDepartmentName = prod.SubDepartmentName;
                    Product.IncomeAccountId = prod.IncomeAccountId;
                    Product.COGSAccountId = prod.COGSAccountId;
                    Product.ChartOfAccountId = prod.ChartOfAccountId;
                    Product.ChartOfAccountClassificationId = prod.ChartOfAccountClassificationId;
                    Product.TaxGroupId = prod.TaxGroupId;
                    Product.TaxGroup = prod.TaxGroup;
                    Product.Vendor = prod.Vendor;
                    Product.PosRegisterColor = prod.PosRegisterColor;
                    Product.PreprationTime = prod.PreprationTime;
                    if (IsSearch == true)
                    {
                        OnSearchInventoryItem();
                    }
                    objEditInventoryItemPopup.Close();
                }));
            }
            // Starts the menu refetch after either branch.
            RefreshSearchMenuItems();
        }
        /// <summary>
        /// Searches products on the server by SearchTerm and the department, subdepartment and
        /// category filters. An "All" selection sends no filter: an empty department name, or a
        /// null subdepartment or category id. Expects SelectedDepartment, SelectedSubDepartment and
        /// SelectedCategory to be set; the department setter's cascade fills the lower two with
        /// "All".
        /// </summary>
        private void OnSearchInventoryItem()
        {
            IsBusy = true;
            IsSearch = true;
            object SubdepartmentId = SelectedSubDepartment.Name == "All" ? null : (object)SelectedSubDepartment.ID;
            object CategoryId = SelectedCategory.Name == "All" ? null : (object)selectedCategory.ID;
            POSApp.Data.Repository.POSDataAccess.SearchProducts(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Name = SearchTerm, DepartmentName = SelectedDepartment.Name == "All" ? string.Empty : SelectedDepartment.Name, SubdepartmentId = SubdepartmentId, CategoryId = CategoryId }, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
                    Products = new ObservableCollection<InventoryProducts>(response.Record.Products);
                    IsBusy = false;
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }

        /// <summary>
        /// Loads the course's rack rates and splits them into RACKRates9Holes and RACKRates18Holes
        /// by hole count; rates with any other hole count are dropped. Both collections are
        /// replaced before the status check, so a failed status shows the server message and leaves
        /// them empty.
        /// </summary>
        public void GetRackRate()
        {
            IsBusy = true;
            POSApp.Data.Repository.POSDataAccess.GetRACKRates(ApplicationData.Instance.SelectedCourse.ID,

                (xx) =>
                {
                    // Cleared as soon as the reply arrives, whatever its status.
                    IsBusy = false;

                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {

                        RACKRates9Holes = new ObservableCollection<RACKRate>();
                        RACKRates18Holes = new ObservableCollection<RACKRate>();
                        RACKRateResponse response = Newtonsoft.Json.JsonConvert.DeserializeObject<RACKRateResponse>(xx.Content);
                        if (response.Status != 1)
                        {
                            AlertManager.ShowAlert(response.Message);
                            return;
                        }
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ((IEnumerable<RACKRate>)response.Record.Settings).AsEnumerable().ToList().ForEach(item =>
                            {
                                if (item.Holes == 9)
                                {
                                    RACKRates9Holes.Add(item);
                                }
                                else if (item.Holes == 18)
                                {
                                    RACKRates18Holes.Add(item);
                                }
                            });
                        }));
                    }
                });
        }

        /// <summary>
        /// Loads golfer class types and then calls GetClassRate. The order matters: GetClassRate
        /// looks up each rule's ClassTypeID in GolferClassTypes, so the types must be in place
        /// first. An exception while reading the reply shows its message and clears IsBusy.
        /// </summary>
        public void GetClassRateSetting()
        {
            IsBusy = true;
            POSApp.Data.Repository.POSDataAccess.GetClassTypeSettings(ApplicationData.Instance.SelectedCourse.ID, true,

                (xx) =>
                {
                    try
                    {
                        if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    ClassTypeResponse response = Newtonsoft.Json.JsonConvert.DeserializeObject<ClassTypeResponse>(xx.Content);
                                    GolferClassTypes = new ObservableCollection<ClassType>(response.Record.Settings);
                                    GetClassRate();
                                }
                                catch (Exception e)
                                {
                                    System.Windows.Forms.MessageBox.Show(e.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                                    IsBusy = false;
                                }
                            }));

                        }
                    }
                    catch (Exception e)
                    {
                        System.Windows.Forms.MessageBox.Show(e.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        IsBusy = false;
                    }
                });
        }
        /// <summary>
        /// Loads the class rules for the course and sorts them into ClassRules9Holes and
        /// ClassRules18Holes. A status other than 1 returns with both collections empty.
        /// </summary>
        public void GetClassRate()
        {
            IsBusy = true;
            POSApp.Data.Repository.POSDataAccess.GetClassRuleSettings(ApplicationData.Instance.SelectedCourse.ID, false,

                (xx) =>
                {
                    IsBusy = false;
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        ClassRules9Holes = new ObservableCollection<ClassRuleInfo>();
                        ClassRules18Holes = new ObservableCollection<ClassRuleInfo>();
                      var response = Newtonsoft.Json.JsonConvert.DeserializeObject<GetClassRuleSettingsResModel>(xx.Content);
                        if (response.Status != 1)
                        {
                            return;
                        }
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ((IEnumerable<ClassRuleInfo>)response.Record.Settings).AsEnumerable().ToList().ForEach(item =>
                            {
                                // SingleOrDefault returns null when no type has the id and throws
                                // when more than one does.
                                item.SelectClassType = GolferClassTypes.SingleOrDefault(t => t.ID == item.ClassTypeID);
                                // A blank Title falls back to the class type name. Example: an
                                // empty Title with class type "Senior" shows "Senior".
                                item.SelectedClassTypeNameOrTitle = string.IsNullOrWhiteSpace(item.Title) ? item.SelectClassType.ClassTypeName : item.Title;
                                // Rules whose class type is archived are left out of both lists,
                                // as are rules for any hole count other than 9 or 18.
                                if (item.Holes == 9 && item.SelectClassType.IsArchived == false)
                                {
                                    ClassRules9Holes.Add(item);
                                }
                                else if (item.Holes == 18 && item.SelectClassType.IsArchived == false)
                                {
                                    ClassRules18Holes.Add(item);
                                }
                            });
                        }));
                    }
                });
        }

        /// <summary>
        /// Loads the tee-time interval for the given day. The date is sent as yyyy/MM/dd with "/"
        /// as the separator whatever the machine culture.
        /// </summary>
        public async Task LoadIntervalsData(DateTime dateTime)
        {
            // Builds a GET request with the date and course id and the API key and user token
            // headers from RestConfig, then awaits the reply.
            int courseId = ApplicationData.Instance.SelectedCourse.ID;
            RestClient restClient = new RestClient(RestConfig.EndPoint);
            RestRequest restRequest = new RestRequest(RestConfig.TeeTimeConfigration, Method.GET);
            restRequest.AddParameter("date", dateTime.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));            
            restRequest.AddParameter("courseId", courseId);
            restRequest.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            restRequest.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            restRequest.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            var intervalsResponse = await restClient.ExecuteTaskAsync(restRequest, cancellationTokenSource.Token);
            var record = Newtonsoft.Json.JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(intervalsResponse.Content);
            // A reply without a Record reports an empty tee schedule. With a Record, status 0
            // clears TeeTimeIntervals and shows the server message. Status 1 puts the single
            // returned TeeTimeInterval into a new collection, or clears it and reports an empty
            // schedule when none was returned.
            if (record.Record != null)
            {
                try
                {
                    if (record.Status == 0)
                    {
                        TeeTimeIntervals = null;
                        AlertManager.ShowAlert(record.Message);
                        return;
                    }
                    else if (record.Status == 1)
                    {
                        TeeTimeIntervals = new ObservableCollection<TeeTimeInterval>();
                        if (record.Record?.TeeTimeInterval == null)
                        {
                            TeeTimeIntervals = null;
                            AlertManager.ShowAlert("Tee schedule is empty");
                            IsBusy = false;
                            return;
                        }

                        TeeTimeIntervals.Add(record.Record.TeeTimeInterval);
                    }
                }
                catch (Exception e)
                {
                    TeeTimeIntervals = null;
                    IsBusy = false;
                    MessageBox.Show(e.ToString());
                }

            }
            else
            {
                IsBusy = false;
                TeeTimeIntervals = null;
                AlertManager.ShowAlert("Tee schedule is empty");
            }
        }

        /// <summary>
        /// Loads the course's tee rotation schedule and keeps the first, tenth and nineteenth tee
        /// values of the first returned entry in TeeRotationSchedule. A reply without a Record
        /// clears it and shows a message; an empty record list leaves the previous value in place.
        /// </summary>
        public async Task GetRotationSchedule()
        {
            int courseId = ApplicationData.Instance.SelectedCourse.ID;
            RestClient restClient = new RestClient(RestConfig.EndPoint);

            RestRequest restRequest = new RestRequest(RestConfig.GetTeeRotationSchedule, Method.GET);
            restRequest.AddParameter("courseId", courseId);
            restRequest.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            restRequest.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            restRequest.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            var intervalsResponse = await restClient.ExecuteTaskAsync(restRequest, cancellationTokenSource.Token);
            var record = Newtonsoft.Json.JsonConvert.DeserializeObject<DailyRotationScheduleResponse>(intervalsResponse.Content);
            if (record.Record != null)
            {
                try
                {
                    if (record.Status == 0)
                    {
                        TeeTimeIntervals = null;
                        AlertManager.ShowAlert(record.Message);
                        return;
                    }
                    else if (record.Status == 1)
                    {
                        // Only the first entry of the returned list is used.
                        DailyRotationSchedule dailyRotationScheduleRecord = record.Record.FirstOrDefault();
                        if (dailyRotationScheduleRecord != null)
                        {
                            TeeRotationSchedule = new TeeRotationSchedule();
                            TeeRotationSchedule.FirstTee = dailyRotationScheduleRecord.FirstTee;
                            TeeRotationSchedule.TenthTee = dailyRotationScheduleRecord.TenthTee;
                            TeeRotationSchedule.NineteenthTee = dailyRotationScheduleRecord.NineteenthTee;
                        }
                    }
                }
                catch (Exception e)
                {
                    TeeRotationSchedule = null;
                    IsBusy = false;
                    MessageBox.Show(e.ToString());
                }

            }
            else
            {
                IsBusy = false;
                TeeRotationSchedule = null;
                AlertManager.ShowAlert("TeeRotationSchedule is empty");
            }
        }
        /// <summary>
        /// Opens the tee booking popup for a register menu item. The two loads are awaited one
        /// after the other, so TeeTimeIntervals and TeeRotationSchedule hold this call's results
        /// when the popup is built; the clicked item prm is passed along.
        /// </summary>
        public async void InitiateTeeBooking(object prm)
        {
            await LoadIntervalsData(DateTime.Now);
            await GetRotationSchedule();

            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {

                // TeeTimeIntervals may be null after a failed load and is passed to the popup as
                // it stands, together with the current time for both dates.
                var tee = new POSApp.DialogWindows.AddEditTeeBookingPopupView("RegisterMenuItem"
                    , null
                    , null
                    , EventAggregator
                    , 1
                    , DateTime.Now
                    , DateTime.Now
                    , TeeTimeIntervals, TeeRotationSchedule
                    , null
                    , prm
                    , null);

                tee.Owner = Application.Current.MainWindow;
                tee.ShowDialog();

            }));
        }

        /// <summary>
        /// Opens the rack-rate edit dialog modally for the given rate; obj is expected to be a
        /// RACKRate.
        /// </summary>
        private void OnEditRateItem(object obj)
        {
            EditRackRateView popUp = new EditRackRateView(obj as RACKRate, EventAggregator);
            popUp.Owner = Application.Current.MainWindow;
            popUp.ShowDialog();
        }
    }
}
