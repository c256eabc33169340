/*
 * Builds and refreshes the quick-menu panel of a WPF/Prism point-of-sale screen. It turns the
 * menus of ApplicationData.Instance.SelectedCourse into copied subcategories and exposes them as
 * QuickMenus for binding. PopulateMenus2 is the central rebuild: it keeps only items flagged
 * IsQuickMenu, and hands off to SelectMenuItemsBasedOnTypedText whenever SearchTerm is not blank.
 * It runs on first view load, on aggregator events subscribed in OnImportsSatisfied, and after
 * items are added, removed or edited through POSDataAccess callbacks, whose UI work is marshalled
 * with Dispatcher.BeginInvoke. SubCategorylist keeps the last quick-menu result so a search with
 * too short a term can fall back to it.
 */
namespace POSApp.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.ServiceLocation;

    using Newtonsoft.Json;
    using POSApp.DialogWindows.Settings;
    using POSApp.ViewModels.Settings;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.Settings;
    using POSApp.Data.Repository;
    using POSApp.Events;
    using POSApp.Models;

    using RestSharp;

    using Telerik.Windows.Controls;

    using ResponseStatus = RestSharp.ResponseStatus;
    using System.Net;
    using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
    using ViewModelBase = POSApp.ViewModelBase;

    /// <summary>
    /// NonShared makes MEF build a new instance for each import, so every instance makes its own
    /// event subscriptions in OnImportsSatisfied.
    /// </summary>
    [Export(typeof(QuickMenuViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class QuickMenuViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        SubscriptionToken EventRefreshInventoryMenuItems;
        /// <summary>
        /// Tokens returned by the Subscribe calls in OnImportsSatisfied for the menus-refreshed,
        /// search and register-refresh events.
        /// </summary>
        private SubscriptionToken EventEditMenuItemsRefreshed;
        private SubscriptionToken EventSearchMenuItems;
        SubscriptionToken EventRegisterMenuItemsRefreshed;
        /// <summary>
        /// Kept so Vm_AfterEditInventory can close the dialog after an update that arrives from its
        /// view model.
        /// </summary>
        private EditInventoryItemPopup objEditInventoryItemPopup;
        /// <summary>
        /// Backing fields for the add and delete button states that ViewLoaded sets to the
        /// non-search layout.
        /// </summary>
        private Visibility onSearchAddEbabled;
        private Visibility onSearchDeleteEbabled;
        private bool addIsEnabled;
        private bool _IsBusy;

        /// <summary>
        /// Bound commands; InitCommand wires each one to a private handler, and the generic ones
        /// receive the CommandParameter, normally a MenuItem.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand ItemSelectionCommand { get; set; }
        public ICommand DeleteFromQuickMenuCommand { get; set; }
        public ICommand SelectMenuItemsBasedOnTypedTextCommand { get; set; }
        public ICommand AddItemCommand { get; set; }
        public ICommand EditInventoryItemCommand { get; set; }
        public ICommand AddItemToQuickMenueCommand { get; set; }

        /// <summary>
        /// MEF sets these imports after the constructor has run, so they are still null inside it;
        /// that is why event subscriptions wait for OnImportsSatisfied.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public Visibility OnSearchAddEbabled
        {
            get { return onSearchAddEbabled; }
            set
            {
                onSearchAddEbabled = value;
                RaisePropertyChanged("OnSearchAddEbabled");
            }
        }

        public Visibility OnSearchDeleteEbabled
        {
            get { return onSearchDeleteEbabled; }
            set
            {
                onSearchDeleteEbabled = value;
                RaisePropertyChanged("OnSearchDeleteEbabled");
            }
        }

        public bool AddIsEnabled
        {
            get
            {
                return addIsEnabled;
            }
            set
            {
                addIsEnabled = value;
                RaisePropertyChanged("AddIsEnabled");
            }
        }
        /// <summary>
        /// MEF uses this parameterless constructor to create the part.
        /// </summary>
        [ImportingConstructor]

        public QuickMenuViewModel()
        {
            // QuickMenus starts as an empty collection so bindings have a target before the first
            // rebuild, and SearchTerm starts blank so PopulateMenus2 takes the quick-menu path
            // rather than the search path.
            QuickMenus = new ObservableCollection<SubCategory>();
            SearchTerm = "";
            InitCommand();
        }

        void InitCommand()
        {
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.ItemSelectionCommand = new DelegateCommand<object>(this.ItemSelected);
            AddItemCommand = new DelegateCommand(AddItem);
            EditInventoryItemCommand = new DelegateCommand<object>(this.EditInventoryItem);
            SelectMenuItemsBasedOnTypedTextCommand = new DelegateCommand(this.SelectMenuItemsBasedOnTypedText);
            AddItemToQuickMenueCommand = new DelegateCommand<object>(this.AddItemToQuickMenue);
            DeleteFromQuickMenuCommand = new DelegateCommand<object>(this.DeleteMenuFromQuickMenu);
        }
        /// <summary>
        /// Only the first load of this instance populates the panel. The flag is set before the
        /// call, so later Loaded events skip it and rely on the aggregator events for refreshes.
        /// </summary>
        private void ViewLoaded()
        {
            if (IsInvokedFromOtherModule == false)
            {
                IsInvokedFromOtherModule = true;
                this.PopulateMenus2();
            }
            // The inventory option follows the user's rights on the Settings / Inventory Center
            // menu, checked by the base class helper.
            AddInventoryVisible = ValidateMenuRole("Settings", "Inventory Center");
            OnSearchAddEbabled = Visibility.Collapsed;
            OnSearchDeleteEbabled = Visibility.Visible;
            AddIsEnabled = false;

        }
        void AddItem()
        {

        }
        /// <summary>
        /// Marks an item as a quick-menu item on the server. It sends the item's
        /// CourseFoodItemDetailID, using 0 when the id is absent or prm is not a MenuItem, together
        /// with the course id and the logged-in user id.
        /// </summary>
        private void AddItemToQuickMenue(object prm)
        {
            long couseFoodItemDetailId = 0;
            var user = DataAccess.GetLoggedInUser();
            if (prm is MenuItem)
            {
                couseFoodItemDetailId = (prm as MenuItem).CourseFoodItemDetailID.HasValue ? (prm as MenuItem).CourseFoodItemDetailID.Value : 0;
            }
            IsBusy = true;
            // The response callback does all its UI work, including clearing IsBusy and showing
            // alerts, through the dispatcher.
            POSDataAccess.AddToQuickMenu(Convert.ToInt64(App.CourseId), couseFoodItemDetailId, Convert.ToInt64(user.Id), (x) =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate
                {
                    IsBusy = false;
                });

                // A 401 logs the user out before anything is parsed. Any response that is not both
                // completed and 200 ends in the generic message.
                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (x.ResponseStatus == ResponseStatus.Completed && x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);
                    // A body Status of 1 is treated as success; any other status shows the
                    // server's Message.
                    if (response.Status == 1)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate
                        {
                            RadWindow.Alert("Item added successfully.");
                        });

                        // Setting IsQuickMenu is what makes the item pass PopulateMenus2's filter.
                        // The publish reaches the NotifyToQuickMenuView subscriber, which rebuilds
                        // on the UI thread, so the new item then appears in the panel.
                        var menu = prm as MenuItem;
                        menu.IsQuickMenu = true;
                        EventAggregator.GetEvent<NotifyToQuickMenuView>().Publish(menu);
                    }
                    else
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate
                        {
                            RadWindow.Alert(response.Message);
                        });
                    }
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                    });
                }
            });
        }
        /// <summary>
        /// Selecting an item hands it to the order view model's register action.
        /// </summary>
        private void ItemSelected(object prm)
        {
            ApplicationData.Instance.OrderViewModel.OpenRegisterAction(prm);
        }

        /// <summary>
        /// MEF calls this once every import is set. It wires the aggregator events that trigger
        /// PopulateMenus2.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // This subscriber rebuilds through the dispatcher because the add callback publishes
            // from the response thread.
            this.EventAggregator.GetEvent<NotifyToQuickMenuView>().Subscribe((x) =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate
                {
                    this.PopulateMenus2();
                });

            });

            EventEditMenuItemsRefreshed =
                EventAggregator.GetEvent<EventApplicationMenusRefreshedFromRemote>().Subscribe(
                    b =>
                    {
                        // The payload must be non-null and convert to true. A false payload skips
                        // the rebuild.
                        if (b !=null && Convert.ToBoolean(b))
                        { PopulateMenus2(); }
                    });

            EventSearchMenuItems =
            EventAggregator.GetEvent<EventSearchMenuItem>().Subscribe(x =>
            {
                // Storing the text before rebuilding decides the path: non-blank text goes to the
                // typed search, and blank text rebuilds the quick-menu list.
                SearchTerm = x;

                this.PopulateMenus2();

            });


            EventRegisterMenuItemsRefreshed =

            EventAggregator.GetEvent<RegisterMenuItemRefresh>().Subscribe(
            b =>
            {
                if (b !=null && Convert.ToBoolean(b))
                {
                    PopulateMenus2();
                }
            });

        }
        /// <summary>
        /// Searches every menu item the role may see, not only quick-menu items. It returns early
        /// when there is no course, no menus or no user. Items are matched by id, name, PLU or SKU,
        /// and subcategories by name. A term of two characters or fewer shows the last quick-menu
        /// snapshot instead.
        /// </summary>
        private void SelectMenuItemsBasedOnTypedText()
        {
            if (ApplicationData.Instance.SelectedCourse == null) { return; }
            if (ApplicationData.Instance.SelectedCourse.Menus == null) { return; }
            if (ApplicationData.Instance.CurrentUser == null) { return; }


            string searchTermString = SearchTerm;
            // Snapshot of the last quick-menu list from PopulateMenus2, shown again when the term
            // is too short.
            QuickMenuItems = new List<SubCategory>(SubCategorylist);
            var menus = new List<Menu>();
            // When the role's CourseUserId differs from the club id, every menu is visible.
            // Otherwise only menus whose CategoryID and CategoryName both match one of the role's
            // sub-departments are used, and a menu matched by two entries is added twice.
            if (ApplicationData.Instance.CurrentUser.Role.CourseUserId != ApplicationData.Instance.SelectedCourse.Club.ClubId)
            {
                menus.AddRange(ApplicationData.Instance.SelectedCourse.Menus.ToList());
            }
            else
            {
                foreach (var sd in ApplicationData.Instance.CurrentUser.Role.RoleSubDepartment)
                {
                    menus.AddRange(
                         ApplicationData.Instance.SelectedCourse.Menus.Where(x => x.CategoryID == sd.SubdepartmentId
                         && x.CategoryName == sd.Name).ToList());
                }
            }
           
            // At least three non-blank characters are needed. For example, "lat" searches, while
            // "la" or three spaces restore the snapshot.
            if (!string.IsNullOrEmpty(SearchTerm) && !string.IsNullOrWhiteSpace(SearchTerm) && SearchTerm.Length > 2)
            {
                List<SubCategory> lst = new List<SubCategory>();

                // First pass: each subcategory is copied with only its matching items. Ids are
                // matched as raw text, while name, PLU and SKU are matched case-insensitively.
                // Copies with no match are dropped. FindAll builds new lists, but the MenuItem
                // objects are the course's own, so the writes further down change them.
                var subCatList = menus.SelectMany(y => y.SubCategory).ToList().Select(z => new SubCategory()
                {
                    ID = z.ID,
                    CategoryID = z.CategoryID,
                    Name = z.Name,
                    DisplayOrder=z.DisplayOrder,
                    MenuItems = z.MenuItems.FindAll(item => ((item.Id.ToString().Contains(searchTermString) || item.Name.ToLower().Contains(searchTermString.ToLower()))
                                       || (!string.IsNullOrEmpty(item.PLU) && item.PLU.ToLower().Contains(searchTermString.ToLower()))
                                       || (!string.IsNullOrEmpty(item.SKU) && item.SKU.ToLower().Contains(searchTermString.ToLower())))),
                }).Where(x => x.MenuItems.Count > 0).ToList();

                if (subCatList.Count != 0)
                {
                    lst.AddRange(subCatList);

                }
                // Second pass: subcategories whose own name contains the term are copied with all
                // of their items.
                var subCatWithName = menus.SelectMany(y => y.SubCategory).ToList().Where(z => z.Name.ToLower().Contains(searchTermString.ToLower())).Select(z =>
                    new SubCategory()
                    {
                        ID = z.ID,
                        CategoryID = z.CategoryID,
                        DisplayOrder=z.DisplayOrder,
                        Name = z.Name,
                        MenuItems = z.MenuItems

                    }).Where(x => x.MenuItems.Count > 0).ToList();

                if (subCatWithName.Count != 0)
                {
                    // A name match is added only if the first pass has not already kept that
                    // subcategory ID. So if "Coffee" is found both ways, only the matching items
                    // from the first pass stay, not the whole subcategory.
                    foreach (var menu in subCatWithName)
                    {
                        var menusubcat = lst.Where(x => x.ID == menu.ID).FirstOrDefault();
                        if (menusubcat == null)
                            lst.Add(menu);
                    }
                }

                // Every shown item gets a default colour from the ChildMenuBgColor brush resource
                // when it has none. It also gets its subcategory's CategoryID and ID as
                // CourseFoodItemID, which are written onto the shared MenuItem objects.
                foreach (var option in lst)
                {
                    foreach (var item in option.MenuItems)
                    {
                        if (string.IsNullOrEmpty(item.PosRegisterColor))
                        {
                            var defaultBGWhite = System.Windows.Application.Current.FindResource("ChildMenuBgColor") as System.Windows.Media.SolidColorBrush;
                            item.PosRegisterColor = defaultBGWhite.ToString();
                        }
                        item.CategoryID = option.CategoryID;
                        item.CourseFoodItemID = option.ID;
                    }
                }


                // A new collection is assigned so the QuickMenus setter raises PropertyChanged for
                // the binding.
                QuickMenus = new ObservableCollection<SubCategory>();
                QuickMenus.AddRange(lst);
            }
            else
            {
                QuickMenus = new ObservableCollection<SubCategory>(QuickMenuItems);
            }
        }

        /// <summary>
        /// Rebuilds the quick-menu list. With a non-blank SearchTerm it delegates to the typed
        /// search and returns. The list itself is built inside BeginInvoke, so QuickMenus and
        /// SubCategorylist change after this method returns, not during it.
        /// </summary>
        public void PopulateMenus2()
        {

            if (ApplicationData.Instance.SelectedCourse == null) { return; }
            if (ApplicationData.Instance.SelectedCourse.Menus == null) { return; }
            if (ApplicationData.Instance.CurrentUser == null) { return; }

            if (!String.IsNullOrWhiteSpace(SearchTerm))
            {
                SelectMenuItemsBasedOnTypedText();
                return;
            }

            var menus = new List<Menu>();
            // Same role rule as the typed search: all menus, or only menus matching the role's
            // sub-departments.
            if (ApplicationData.Instance.CurrentUser.Role.CourseUserId != ApplicationData.Instance.SelectedCourse.Club.ClubId)
            {
                menus.AddRange(ApplicationData.Instance.SelectedCourse.Menus.ToList());
            }
            else
            {
                foreach (var sd in ApplicationData.Instance.CurrentUser.Role.RoleSubDepartment)
                {
                    menus.AddRange(
                         ApplicationData.Instance.SelectedCourse.Menus.Where(x =>
                            x.CategoryID == sd.SubdepartmentId
                         && x.CategoryName == sd.Name).ToList());
                }
           }
            Application.Current.Dispatcher.BeginInvoke((Action)delegate
            {
                // Each subcategory is copied with only its IsQuickMenu items, and empty copies are
                // dropped. The ordering by DisplayOrder runs across all menus together, so a
                // subcategory with order 1 in one menu comes before one with order 2 in another
                // menu, and ties keep their menu order.
                var list = menus.SelectMany(menu => menu.SubCategory.ToList().Select(s => new SubCategory()
                {
                    ID = s.ID,
                    Name = s.Name,
                    CategoryID = s.CategoryID,
                    DisplayOrder = s.DisplayOrder,
                    MenuItems = s.MenuItems.FindAll(m => m.IsQuickMenu).ToList()
                })
                .Where(subCategory => subCategory.MenuItems.Count > 0))
                      .Where(subCategories => subCategories.MenuItems.Count > 0)
                      .OrderBy(x => x.DisplayOrder)
                      .ToList();

                // Same default colour and id stamping as in the typed search, applied to the
                // shared MenuItem objects.
                foreach (var cat in list)
                {
                    foreach (var option in cat.MenuItems)
                    {
                        if (string.IsNullOrEmpty(option.PosRegisterColor))
                        {
                            var defaultBGWhite = System.Windows.Application.Current.FindResource("ChildMenuBgColor") as System.Windows.Media.SolidColorBrush;
                            option.PosRegisterColor = defaultBGWhite.ToString();
                        }
                        option.CategoryID = cat.CategoryID;
                        option.CourseFoodItemID = cat.ID;
                    }
                }
                this.QuickMenus = new ObservableCollection<SubCategory>(list);
                // Saved as the fallback the typed search shows when the term is too short.
                SubCategorylist = list;
            });


        }
        /// <summary>
        /// Reloads the whole course from the server for the current terminal and user, then
        /// rebuilds the panel on the UI thread. It runs after an inventory edit so changed item
        /// data is shown.
        /// </summary>
        private void RefreshSearchMenuItems()
        {
            var termimnalID = ApplicationData.Instance.CurrentTerminal.Id;
            var loggedInUser = ApplicationData.Instance.CurrentUser.Id;

            DataAccess.GetCourseInformationWithTerminalId(ApplicationData.Instance.SelectedCourse.ID.ToString(),
                loggedInUser, termimnalID,
                async (xx) =>
                {
                    var wholeMenu = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(xx.Content);
                    // The course menus are replaced before the rebuild is dispatched, so this
                    // rebuild and any later PopulateMenus2 call read the fresh data.
                    ApplicationData.Instance.SelectedCourse.Menus = wholeMenu.Record.Menus;

                    await Application.Current.Dispatcher.BeginInvoke((Action)delegate
                    {
                        // This rebuild uses the menus the role may see, as the typed search does,
                        // with no quick-menu filter. With a short or empty term it rebuilds the
                        // quick list instead.
                        var subCategoryList = ApplicationData.Instance.SelectedCourse.Menus.Where(y => ApplicationData.Instance.CurrentUser.Role.CourseUserId != ApplicationData.Instance.SelectedCourse.Club.ClubId
                            || ApplicationData.Instance.CurrentUser.Role.RoleSubDepartment.Any(sd => y.CategoryID == sd.SubdepartmentId && y.CategoryName == sd.Name)).SelectMany(y => y.SubCategory)
                    .ToList();

                        if (!string.IsNullOrEmpty(SearchTerm)
                            && !string.IsNullOrWhiteSpace(SearchTerm)
                            && SearchTerm.Length > 2)
                        {
                            // Items are matched with the same id, name, PLU and SKU rule as the
                            // typed search. There is no subcategory-name pass here.
                            var menu = subCategoryList.Select(z => new SubCategory()
                            {
                                ID = z.ID,
                                CategoryID = z.CategoryID,
                                Name = z.Name,
                                MenuItems = z.MenuItems.FindAll(item => ((item.Id.ToString().Contains(SearchTerm)
                                || item.Name.ToLower().Contains(SearchTerm.ToLower()))
                                        || (!string.IsNullOrEmpty(item.PLU) && item.PLU.ToLower().Contains(SearchTerm.ToLower()))
                                       || (!string.IsNullOrEmpty(item.SKU) && item.SKU.ToLower().Contains(SearchTerm.ToLower()))))
                            }).Where(x => x.MenuItems.Count > 0).ToList();

                            foreach (var subctgry in menu)
                            {
                                foreach (var option in subctgry.MenuItems)
                                {
                                    if (string.IsNullOrEmpty(option.PosRegisterColor))
                                    {
                                        var defaultBGWhite = System.Windows.Application.Current.FindResource("ChildMenuBgColor") as System.Windows.Media.SolidColorBrush;
                                        option.PosRegisterColor = defaultBGWhite.ToString();
                                    }
                                    option.CategoryID = subctgry.CategoryID;
                                    option.CourseFoodItemID = subctgry.ID;
                                }
                            }


                            QuickMenus = new ObservableCollection<SubCategory>();
                            QuickMenus.AddRange(menu);
                        }
                        else { PopulateMenus2(); }
                    });

                });
        }
        /// <summary>
        /// Removes an item from the quick menu on the server using its CourseFoodItemDetailID and
        /// the user id. Any response that is not a completed 200 shows the generic message.
        /// </summary>
        private void DeleteMenuFromQuickMenu(object prm)
        {
            long couseFoodItemDetailId = 0;
            var user = DataAccess.GetLoggedInUser();
            if (prm is MenuItem)
            {
                couseFoodItemDetailId = (prm as MenuItem).CourseFoodItemDetailID.Value;
            }
            IsBusy = true;
            POSDataAccess.DeleteFromQuickMenu(couseFoodItemDetailId, Convert.ToInt64(user.Id), (x) =>
            {
                Application.Current.Dispatcher.BeginInvoke((Action)delegate
                {
                    IsBusy = false;
                });

                if (x.ResponseStatus == ResponseStatus.Completed && x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);
                    if (response.Status == 1)
                    {
                        // Clearing IsQuickMenu before PopulateMenus2 makes the quick-menu filter
                        // drop the item. While a search term is set, the rebuild takes the search
                        // path, so the item still shows there.
                        Application.Current.Dispatcher.BeginInvoke((Action)delegate
                        {
                            (prm as MenuItem).IsQuickMenu = false;

                            this.PopulateMenus2();
                            RadWindow.Alert("Item removed successfully.");
                        });
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)delegate
                        {
                            RadWindow.Alert(response.Message);
                        });
                    }
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)delegate
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                    });
                }
            });
        }
        /// <summary>
        /// Fetches the full product for the item's Id within the selected course's club. On a 200
        /// it opens the edit dialog on the UI thread.
        /// </summary>
        private void EditInventoryItem(object obj)
        {
            IsBusy = true;
            long productId = Convert.ToInt64((obj as MenuItem).Id);
            POSDataAccess.GetProduct(ApplicationData.Instance.SelectedCourse.Club.ClubId, productId, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate
                    {

                        var response = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
                        if (response.Record != null)
                        {
                            Product = response.Record.Product;
                            IsBusy = false;
                            if (Product != null)
                            {
                                // The dialog's view model raises AfterEditInventory, and
                                // Vm_AfterEditInventory copies the edited values back into
                                // Product.
                                objEditInventoryItemPopup = new EditInventoryItemPopup(Product, EventAggregator);
                                objEditInventoryItemPopup.Owner = Application.Current.MainWindow;
                                (objEditInventoryItemPopup.DataContext as EditInventoryItemPopupViewModel).AfterEditInventory += Vm_AfterEditInventory;
                                // ShowDialog blocks until the dialog closes, so the publish below
                                // runs only after editing ends.
                                objEditInventoryItemPopup.ShowDialog();

                                // EventMenuItemUpdated is published only when SearchTerm is null
                                // or empty.
                                if (string.IsNullOrEmpty(SearchTerm) && string.IsNullOrWhiteSpace(SearchTerm))
                                {
                                    EventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);
                                }

                            }
                        }
                        IsBusy = false;
                    });
                }
                else
                {
                    this.HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }
        /// <summary>
        /// The sender carries the edited product. When IsUpdate is false, only the category and
        /// department fields are copied. When it is true, the wider set is copied on the UI thread
        /// and the dialog is closed there. In both cases the menus are then reloaded from the
        /// server.
        /// </summary>
        void Vm_AfterEditInventory(object sender, EventArgs e)
        {
            InventoryProducts prod = sender as InventoryProducts;

            if (prod.IsUpdate == false)
            {
                Product.Category = prod.Category;
                Product.Department = prod.Department;
                Product.SubDepartmentName = prod.SubDepartmentName;
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate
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
                    Product.PosRegisterColor =prod.PosRegisterColor;
                     Product.PreprationTime =prod.PreprationTime;
                    objEditInventoryItemPopup.Close();
                });
            }
            RefreshSearchMenuItems();

        }
        /// <summary>
        /// Asks for confirmation, then deletes the category by sending the subcategory's ID as
        /// CourseFoodItemID. On a 200 it removes that subcategory from QuickMenus on the UI thread.
        /// </summary>
        private void OnCategoryRemove(object obj)
        {
            if (MessageBox.Show("Are you sure you want to delete category?", "Delete Category", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                var subCategory = obj as SubCategory;
                int categoryId = subCategory.ID;

                POSDataAccess.DeleteCategory(new { CourseFoodItemID = categoryId }, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)delegate
                        {
                            QuickMenus.Remove(subCategory);
                            MessageBox.Show("Category deleted successfully");
                        });
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }

                });

            }
        }


        /// <summary>
        /// Set by the first ViewLoaded so the initial populate happens once per instance.
        /// </summary>
        private bool IsInvokedFromOtherModule { get; set; }

        /// <summary>
        /// Raised while a server call is in progress and cleared from the callbacks through the
        /// dispatcher.
        /// </summary>
        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Bound list of subcategory copies. Rebuilds replace it whole rather than editing it in
        /// place.
        /// </summary>
        private ObservableCollection<SubCategory> quickMenus;

        public ObservableCollection<SubCategory> QuickMenus
        {
            get { return quickMenus; }
            set
            {
                quickMenus = value;
                RaisePropertyChanged("QuickMenus");
            }
        }

        /// <summary>
        /// Snapshot taken at the start of each typed search.
        /// </summary>
        List<SubCategory> quickMenuItems;

        public List<SubCategory> QuickMenuItems
        {
            get { return quickMenuItems; }
            set
            {
                quickMenuItems = value;
                RaisePropertyChanged("QuickMenuItems");
            }
        }

        private ObservableCollection<InventoryProducts> products;

        public ObservableCollection<InventoryProducts> Products
        {
            get { return products; }
            set
            {
                products = value;
                RaisePropertyChanged("Products");
            }
        }
        /// <summary>
        /// Last quick-menu result of PopulateMenus2. It is null until that method's dispatched
        /// build has run.
        /// </summary>
        List<SubCategory> SubCategorylist { get; set; }
        string searchTerm;
        /// <summary>
        /// Set by EventSearchMenuItem. A non-blank value switches PopulateMenus2 to the typed
        /// search.
        /// </summary>
        public string SearchTerm
        {
            get { return searchTerm; }
            set
            {
                searchTerm = value;
                RaisePropertyChanged("SearchTerm");
            }
        }
        /// <summary>
        /// Stored through the base class property bag and set from the role check in ViewLoaded.
        /// </summary>
        public bool AddInventoryVisible { get { return this.GetPropertyValue<bool>("AddInventoryVisible"); } set { this.SetPropertyValue<bool>(value, "AddInventoryVisible"); } }

        /// <summary>
        /// Product last fetched by EditInventoryItem and updated in place by Vm_AfterEditInventory.
        /// </summary>
        private InventoryProducts product;
        public InventoryProducts Product
        {
            get { return product; }
            set
            {
                product = value;
                RaisePropertyChanged("Product");
            }
        }
    }

}
