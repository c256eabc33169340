/*
 * Backs a WPF screen that manages shared menu options, called modifiers, grouped under modifier
 * categories for the selected club. LoadModifiers fetches the categories with their options
 * through POSDataAccess and rebuilds ModifierCategoryList on the UI thread. It runs once at
 * construction and is called again from the save, delete, category-dialog and import paths. Adding
 * from the form and saving an edited grid row both end in OnSaveModifierData, which checks the
 * option and posts it. Four import/export command pairs move .tsv files between the user's
 * Downloads folder and the server. They share IsBusy, the counts, BulkImportFailureData and the
 * results popup flag.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Views.Settings;
using POSApp.Common;
using POSApp.Config;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Data.Repository;
using POSApp.ViewModels.Settings;
using Rh.DateRange.Picker;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using POSApp.Data.DataModels.Settings;
using System.IO;
using System.Net;


namespace POSApp.ViewModels
{
    /// <summary>
    /// MEF exports this class under its own type. NonShared gives every import a new instance, so
    /// each screen that pulls it in gets its own list, form values and import results.
    /// </summary>
    [Export(typeof(AddInventoryModifierViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddInventoryModifierViewModel : ViewModelBase
    {
        /// <summary>
        /// MEF fills this property import after the constructor has run. The constructor's
        /// LoadModifiers call never touches it. Later it is used to publish EventMenuItemUpdated,
        /// and it is handed to the category and item-selection dialogs so they use the same
        /// aggregator.
        /// </summary>
        [Import]
        public IEventAggregator eventAggregator { get; set; }

        //MenuOption
        private ObservableCollection<MenuOptionCategory> modifierCategoryList;
        /// <summary>
        /// This is the grid's data: one entry per category, each carrying its options in
        /// MenuOption. LoadModifiers and GetModifierCategoryList swap in a whole new collection
        /// rather than editing the old one, so the setter's change notice is what makes the view
        /// rebind.
        /// </summary>
        public ObservableCollection<MenuOptionCategory> ModifierCategoryList
        {
            get { return modifierCategoryList; }
            set { modifierCategoryList = value; RaisePropertyChanged("ModifierCategoryList"); }
        }
        
        private MenuOptionCategory selectedModifierCategory;
        /// <summary>
        /// This is the category picked in the add form. OnSaveModifier reads its Id into
        /// CourseFoodItemOptionCategoryId, and OnClearCommand sets it back to null after any OK
        /// save.
        /// </summary>
        public MenuOptionCategory SelectedModifierCategory
        {
            get { return selectedModifierCategory; }
            set { selectedModifierCategory = value; RaisePropertyChanged("SelectedModifierCategory"); }

        }
        private string menuOptions;
        /// <summary>
        /// Despite the plural name, this holds the single option name typed into the add form.
        /// OnSaveModifierData rejects it when it is null, empty or only whitespace.
        /// </summary>
        public string MenuOptions
        {
            get { return menuOptions; }
            set { menuOptions = value; RaisePropertyChanged("MenuOptions"); }
        }

        private decimal? sellingCost;
        /// <summary>
        /// Null means no price was entered, and OnSaveModifierData refuses to save in that case. A
        /// price of 0 has a value, so it passes the check and is sent.
        /// </summary>
        public decimal? SellingCost
        {
            get { return sellingCost; }
            set { sellingCost = value; RaisePropertyChanged("SellingCost"); }
        }

        private decimal? extraprice;
        /// <summary>
        /// This value is sent as PriceIfExtra without any check, so null goes to the server as it
        /// is. OnClearCommand resets it to null.
        /// </summary>
        public decimal? ExtraPrice
        {
            get { return extraprice; }
            set { extraprice = value; RaisePropertyChanged("ExtraPrice"); }
        }

        private int displaySequence;
        /// <summary>
        /// This is sent unchanged as the option's DisplaySequence. It starts at 0 and
        /// OnClearCommand puts it back to 0, so an option saved without touching the field goes out
        /// with sequence 0.
        /// </summary>
        public int DisplaySequence
        {
            get { return displaySequence; }
            set { displaySequence = value; RaisePropertyChanged("DisplaySequence"); }
        }

        //ShouldApplyByDefault
        public Boolean ShouldApplyByDefaultSelected
        {
            // Unlike the other form fields, this flag has no backing field. It goes through
            // GetPropertyValue and SetPropertyValue keyed by a string, and both accessors must use
            // the same string. It is copied into ShouldApplyByDefault on save and reset to false
            // by OnClearCommand.
            get { return GetPropertyValue<bool>("ShouldApplyByDefaultSelected"); }
            set { SetPropertyValue<bool>(value, "ShouldApplyByDefaultSelected"); }
        }
        //HighlightsAvailable
        public Boolean HighlightsAvailableSelected
        {
            // This is stored the same way as ShouldApplyByDefaultSelected. It is sent as
            // HighlightsAvailable and reset to false after each OK save.
            get { return GetPropertyValue<bool>("HighlightsAvailableSelected"); }
            set { SetPropertyValue<bool>(value, "HighlightsAvailableSelected"); }
        }

        /// <summary>
        /// This field holds the product whose state drives IsGenerateBarcodeEnabled through the
        /// property accessors below.
        /// </summary>
        private Data.DataModels.Settings.InventoryProducts itemProduct;
        public Data.DataModels.Settings.InventoryProducts ItemProduct
        {
            get
            {
                // Reading the product turns barcode generation on when it has a name. The getter
                // never turns it off.
                if ((itemProduct != null) && (itemProduct.Name != null))
                {
                    IsGenerateBarcodeEnabled = true;
                }
                return itemProduct;
            }
            set
            {

                // Barcode generation is worked out from the product held before the assignment.
                // The BarcodeType test runs last, so it overrides the Name test.
                if (itemProduct != null)
                {
                    if (itemProduct.Name != null)
                    {
                        IsGenerateBarcodeEnabled = true;
                    }
                    else
                    {
                        IsGenerateBarcodeEnabled = false;
                    }

                    // For example, if the old product has Name "Cola" and BarcodeType "Manual",
                    // the Name test sets the flag true and this test then sets it false. With
                    // BarcodeType "System" the flag ends true whatever the name.
                    if (itemProduct.BarcodeType == "System")
                    {
                        IsGenerateBarcodeEnabled = true;
                    }
                    else
                    {
                        IsGenerateBarcodeEnabled = false;
                    }
                }
               

                // The new value is stored only after the flag has been worked out from the old
                // one, so the incoming product's own BarcodeType plays no part in this assignment.
                // A later read of the getter can still turn the flag on if the new product has a
                // name.
                itemProduct = value;
                RaisePropertyChanged("ItemProduct");
            }
        }

        private bool _IsGenerateBarcodeEnabled;

        /// <summary>
        /// This flag is written only from the ItemProduct accessors. Because the setter raises a
        /// change on every write, one ItemProduct assignment can raise this notice twice. Reading
        /// ItemProduct can also raise it from inside that getter.
        /// </summary>
        public bool IsGenerateBarcodeEnabled
        {
            get { return _IsGenerateBarcodeEnabled; }
            set { _IsGenerateBarcodeEnabled = value; RaisePropertyChanged("IsGenerateBarcodeEnabled"); }
        }



        //==============================================
        // Commands
        //==============================================

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand ManageModifierCategoryCommand { get; set; }

        /// <summary>
        /// RowSaveEditCommand and DeleteModifierDataCommand take the grid row's MenuOption as their
        /// parameter. RowEditCommand and SelectItemsCommand take a plain object and cast it in
        /// their handlers.
        /// </summary>
        public ICommand RowSaveEditCommand { get; set; }
        public ICommand SaveModifierCommand { get; set; }
        public ICommand RowEditCommand { get; set; }
        public ICommand DeleteModifierDataCommand { get; set; }
        public ICommand SelectItemsCommand { get; set; }
        /// <summary>
        /// These two commands work on the modifier-category export and import format. Each command
        /// pair below covers one other server format, with its own endpoint and file-name prefix.
        /// </summary>
        public ICommand BulkImportCommand { get; set; }
        public ICommand BulkExportCommand { get; set; }
        public ICommand BulkImportModifierCategorywithInventoryCommand { get; set; }
        public ICommand BulkExportModifierCategorywithInventoryCommand { get; set; }

        public ICommand BulkExportInventoryModifierCategoryMapperCommand { get; set; }
        public ICommand BulkImportInventoryModifierCategoryMapperCommand { get; set; }

        public ICommand BulkImportModifierCategoryWithCategoryNameCommand { get; set; }
        public ICommand BulkExportModifierCategoryWithCategoryNameCommand { get; set; }

        /// <summary>
        /// Creating this view model starts a server call right away, and LoadModifiers reads
        /// SelectedCourse.Club.ClubId with no null check. So a course with a club must already be
        /// selected when the instance is built.
        /// </summary>
        public AddInventoryModifierViewModel()
        {
            // Modifiers start loading during construction, before the view is shown.
            LoadModifiers();

            // Each DelegateCommand here is built without a can-execute test, so every command is
            // always enabled. Each handler does its own checks and shows its own alerts.
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            ManageModifierCategoryCommand = new DelegateCommand(OnManageModifierCategory);
            // The row save and the form save both end in OnSaveModifierData. The row save passes
            // the grid's own object, with its real ID. The form save passes a new object with ID
            // 0.
            RowSaveEditCommand = new DelegateCommand<Data.DataModels.MenuOption>(OnSaveModifierData);
            SaveModifierCommand = new DelegateCommand(OnSaveModifier);
            RowEditCommand = new DelegateCommand<object>(OnEditRowHandler);
            DeleteModifierDataCommand = new DelegateCommand<Data.DataModels.MenuOption>(OnDeleteModifier);
            SelectItemsCommand = new DelegateCommand<object>(SelectItemsPopUp);

            // These two commands are backed by the BulkExportCommonModifierCategory and
            // BulkImportCommonModifierCategory calls. The export file is prefixed
            // "InventoryModifierCategory_".
            BulkImportCommand = new DelegateCommand(OnBulkImport);
            BulkExportCommand = new DelegateCommand(OnBulkExport);

            // This pair uses the ...WithInventory endpoints. Its import writes into the same
            // BulkImportSuccessData as the plain modifier-category import.
            BulkImportModifierCategorywithInventoryCommand = new DelegateCommand(OnBulkImportModifierCategorywithInventory);
            BulkExportModifierCategorywithInventoryCommand = new DelegateCommand(OnBulkExportModifierCategorywithInventory);

            // This pair moves inventory-to-modifier-category mappings. Its import fills
            // BulkImportInventoryWithCategorySuccessData and sets IsInventoryCalled.
            BulkImportInventoryModifierCategoryMapperCommand = new DelegateCommand(OnBulkImportInventoryModifierCategoryMapper);
            BulkExportInventoryModifierCategoryMapperCommand = new DelegateCommand(OnBulkExportInventoryModifierCategoryMapper);

            // This pair works on modifier categories keyed by item category name. Its import fills
            // BulkImportModifierWithCategoryNameSuccessData and sets IsModifierCalled.
            BulkImportModifierCategoryWithCategoryNameCommand = new DelegateCommand(OnBulkImportModifierCategoryWithCategory);
            BulkExportModifierCategoryWithCategoryNameCommand = new DelegateCommand(OnBulkExportModifierCategoryWithCategoryName);
        }

        private void OnViewLoaded()
        {

        }

        /// <summary>
        /// The first constructor argument is passed as null, and the aggregator is shared so the
        /// dialog can publish on the same events as this screen.
        /// </summary>
        private void OnManageModifierCategory()
        {
            // The dialog is owned by the main window, so it stays on top of it and is modal to it.
            CommonModifierCategoryView objCommonModifierCategory = new CommonModifierCategoryView(null, eventAggregator) { Owner = Application.Current.MainWindow };
            // The handler refreshes this screen after the category dialog saves.
            objCommonModifierCategory.viewModel.AfterSave += ObjAddModifierCategoryViewModel_AfterSave;
            // ShowDialog blocks this command until the category dialog closes. Any reload from
            // AfterSave is queued through the dispatcher inside LoadModifiers.
            objCommonModifierCategory.ShowDialog();

            
        }

        /// <summary>
        /// The sender must be a boxed bool. Any other object, or null, makes the cast below throw.
        /// The update event is published before that cast, so other screens are told to refresh
        /// even then.
        /// </summary>
        private void ObjAddModifierCategoryViewModel_AfterSave(object sender, EventArgs e)
        {
            eventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);

            // The sender carries a bool from the category dialog; the list is reloaded only when
            // it is true, while the menu-item update event is published either way.
            if ((bool)sender)
            {
                LoadModifiers();
            }


        }

        /// <summary>
        /// This replaces the list straight from the deserialized Record. Unlike LoadModifiers, it
        /// does not copy each item or set IsReadOnlyModeRow and IsShow, so the items keep whatever
        /// deserialization gave them.
        /// </summary>
        private void GetModifierCategoryList()
        {
            POSDataAccess.GetComonModifierCategories(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                // An Unauthorized response logs the user out instead of showing an error.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The response arrives off the UI thread. The collection bound to the view is
                    // replaced through the dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Deserialization happens inside the dispatched action, so a malformed
                        // body raises its error on the UI thread, not in the network callback.
                        var categoryList = JsonConvert.DeserializeObject<ModifierCategoryListResponseBody>(xx.Content);
                        ModifierCategoryList = new ObservableCollection<MenuOptionCategory>(categoryList.Record);
                    }));
                }
                else
                {
                    // Any status other than Unauthorized or OK, such as a server error, goes to
                    // the shared error handler with no list change.
                    HandleUnprocessableResponseErrorMessage(true, null);
                }

            });
        }

        private void OnSaveModifier()
        {
            // This check only covers the form's category. Saving an edited grid row goes straight
            // to OnSaveModifierData.
            if (selectedModifierCategory == null)
            {
                AlertManager.ShowAlert("Please Select Category", null, 2000);
                return;
            }

            // The new modifier has ID 0, so the same add call is used for creating and for saving
            // edited rows, which keep their own ID.
            MenuOption Modifier = new MenuOption
            {
                Name = MenuOptions,
                Price = SellingCost,
                CourseFoodItemOptionCategoryId = selectedModifierCategory.Id,
                ShouldApplyByDefault = ShouldApplyByDefaultSelected,
                PriceIfExtra = ExtraPrice,
                HighlightsAvailable = HighlightsAvailableSelected,
                DisplaySequence = DisplaySequence
            };
            

            // Only the category is checked here. The name and price checks happen in
            // OnSaveModifierData, so a chosen category with an empty name passes this method and
            // is stopped there.
            OnSaveModifierData(Modifier);

        }

        /// <summary>
        /// The checks run in a fixed order: category, then name, then price. Only the first one
        /// that fails shows its alert. For example, a row with category id 0 and an empty name
        /// shows only "Please Select Category".
        /// </summary>
        private void OnSaveModifierData(Data.DataModels.MenuOption menuOption)
        {
            // A category id of zero or less means no category was picked in the row. A null id
            // passes this check and is left for the server to handle.
            if (menuOption.CourseFoodItemOptionCategoryId.HasValue && menuOption.CourseFoodItemOptionCategoryId <= 0)
            {
                AlertManager.ShowAlert("Please Select Category", null, 2000);
                return;
            }
            //If Menu Option is there, check whether selling cost and menu options are empty
            else if (string.IsNullOrWhiteSpace(menuOption.Name))
            {
                AlertManager.ShowAlert("Please Enter MenuOption", null, 2000);
                return;
            }
            else if (!menuOption.Price.HasValue)
            {
                AlertManager.ShowAlert("Please Enter SellingCost", null, 2000);
                return;
            }
            else
            {
                // The ID is copied into a local so the anonymous object gets a lowercase "id"
                // property. The other members keep their own names as JSON keys.
                int id = menuOption.ID;
                // Besides the option's own fields, only the club id of the selected course is
                // added. The row's IsShow, IsReadOnlyModeRow and Clone values are not part of the
                // request body.
                POSDataAccess.AddModifier(new { id, ApplicationData.Instance.SelectedCourse.Club.ClubId, menuOption.Name, menuOption.Price, menuOption.CourseFoodItemOptionCategoryId, menuOption.ShouldApplyByDefault, menuOption.PriceIfExtra, menuOption.HighlightsAvailable, menuOption.DisplaySequence }, xx =>
                {
                    // Only an OK status is handled. Any other status, Unauthorized included,
                    // leaves the form and the list as they were and shows no message. After an OK
                    // save, the reload swaps in new row objects, so an edited row's Clone and edit
                    // mode go away with the old objects.
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // This callback does not go through the dispatcher. LoadModifiers queues
                        // its own UI work, but OnClearCommand raises its property changes on
                        // whatever thread delivers the response.
                        var modifierResult = JsonConvert.DeserializeObject<ModifiersListResponseBody>(xx.Content);
                        // The list is reloaded and the form cleared on any OK response, even when
                        // Status is false. Only the success alert and the update event depend on
                        // Status.
                        LoadModifiers();
                        // The add form is cleared even when the save came from a grid row. Saving
                        // an edited row therefore also empties any half-filled values in the form
                        // above the grid.
                        OnClearCommand();
                        if (!modifierResult.Status) return;
                        eventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);
                        AlertManager.ShowAlert("Modifier Added Successfully!!!", null, 2000);

                    }
                });
            }
        }

        private void LoadModifiers()
        {
            // The reply is read as a category list in which each category carries its options.
            // Every category and option is copied into a new object, not used as deserialized, so
            // the UI flags can be set to known starting values.
            POSDataAccess.GetCommonModifiers(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var modifierResult = JsonConvert.DeserializeObject<ModifierCategoryListResponseBody>(xx.Content);

                        // The list is rebuilt as a new collection rather than cleared, so bound
                        // views get one property change before the items are added.
                        ModifierCategoryList = new ObservableCollection<MenuOptionCategory>();
                        // A null Record or a null MenuOption list on a category would make these
                        // loops throw inside the dispatched action. An empty list just gives no
                        // rows.
                        foreach (var mop in modifierResult.Record)
                        {
                            // Categories start read-only and shown. Their options start hidden, so
                            // each row opens collapsed after a reload.
                            MenuOptionCategory cat = new MenuOptionCategory
                            {
                                Id = mop.Id,
                                Name = mop.Name,
                                CourseFoodItemDetailId = mop.CourseFoodItemDetailId,
                                MaxSelectableOptionsLimit = mop.MaxSelectableOptionsLimit,
                                MinSelectableOptionsLimit = mop.MinSelectableOptionsLimit,
                                MenuOption = new List<MenuOption>(),
                                IsReadOnlyModeRow = true,
                                IsShow = true

                            };
                            // An empty MenuOption list from the server just gives a category with
                            // no options.
                            foreach (var menuOption in mop.MenuOption)
                            {
                                // CourseFoodItemOptionCategoryId is taken from the parent
                                // category's Id, not from the option's own data. This way each
                                // option points at the category it is listed under, and a row save
                                // sends that id.
                                cat.MenuOption.Add(new MenuOption
                                {
                                    ID = menuOption.ID,
                                    CourseFoodItemOptionCategoryId = mop.Id,
                                    ItemDetailID = menuOption.ItemDetailID,
                                    Name = menuOption.Name,
                                    Price = menuOption.Price,
                                    ShouldApplyByDefault = menuOption.ShouldApplyByDefault,
                                    IsShow = false,
                                    IsReadOnlyModeRow = true,
                                    PriceIfExtra = menuOption.PriceIfExtra,
                                    HighlightsAvailable = menuOption.HighlightsAvailable,
                                    DisplaySequence = menuOption.DisplaySequence

                                });
                            }
                           
                            // Each Add raises a collection change on the new collection, so the
                            // bound grid fills in one category at a time after the single
                            // ModifierCategoryList change above.
                            ModifierCategoryList.Add(cat);
                        }
                    }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true, null);
                }

            });
        }

        /// <summary>
        /// The form goes back to its starting state: no category, empty name, no prices, both flags
        /// off and sequence 0.
        /// </summary>
        private void OnClearCommand()
        {
            // The values are set through the properties, not the backing fields, so each one
            // raises a change notice and the bound form controls clear themselves.
            SelectedModifierCategory = null;
            MenuOptions = string.Empty;
            SellingCost = null;
            ShouldApplyByDefaultSelected = false;
            ExtraPrice = null;
            HighlightsAvailableSelected = false;
            DisplaySequence = 0;
            
        }

        /// <summary>
        /// If the command parameter is not a MenuOption, the cast gives null and the press does
        /// nothing. Rows built by LoadModifiers start read-only, so the first press on a fresh row
        /// always enters edit mode.
        /// </summary>
        private void OnEditRowHandler(object item)
        {
            var modifier = item as MenuOption;
            if (modifier != null)
            {
                // The first press stores a snapshot of ID, Name and Price in Clone and makes the
                // row editable. A second press on the same row restores that snapshot.
                if (modifier.IsReadOnlyModeRow)
                {
                    // Clone is a new MenuOption holding just three fields, not a full copy. Fields
                    // such as PriceIfExtra or DisplaySequence have no snapshot and cannot be
                    // restored.
                    modifier.Clone = new MenuOption();
                    modifier.Clone.ID = modifier.ID;
                    modifier.Clone.Name = modifier.Name;
                    modifier.Clone.Price = modifier.Price;
                    modifier.IsReadOnlyModeRow = false;
                }
                else
                {
                    // For example, a row with Name "Cheese" and Price 1.50 is pressed, edited to
                    // "Bacon" and 2.00, then pressed again. RowCancelEdit puts back "Cheese" and
                    // 1.50 and makes the row read-only again.
                    RowCancelEdit(modifier);
                }
            }
        }

        /// <summary>
        /// This needs the Clone set by OnEditRowHandler, so it may only run on a row that is in
        /// edit mode. Only ID, Name and Price are restored; other fields edited in the row are
        /// kept.
        /// </summary>
        private void RowCancelEdit(MenuOption modifier)
        {
            modifier.ID = modifier.Clone.ID;
            modifier.Name = modifier.Clone.Name;
            modifier.Price = modifier.Clone.Price;
            // Clearing Clone means the next edit press takes a fresh snapshot instead of reusing
            // an old one.
            modifier.Clone = null;
            modifier.IsReadOnlyModeRow = true;

        }

        /// <summary>
        /// The confirmation blocks until answered. Only the row's ID is sent to the server, and no
        /// other field of the option takes part in the delete.
        /// </summary>
        private void OnDeleteModifier(Data.DataModels.MenuOption menuOption)
        {
            // A Windows Forms message box is used for the Yes/No confirmation. Any answer other
            // than Yes does nothing.
            var result = System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the Modifier? ", "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                POSDataAccess.DeleteModifier(menuOption.ID, xx =>
                {
                    // Only an OK status is handled. Any other status shows nothing and leaves the
                    // list unchanged.
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var deletedInventype = JsonConvert.DeserializeObject<ModifiersListResponseBody>(xx.Content);
                        // An OK response can still be refused by the server. In that case its
                        // Message is shown and the list is not reloaded.
                        if (deletedInventype.Status)
                        {
                            AlertManager.ShowAlert("Modifier Deleted Successfully!!!", null, 2000);
                            // The reload runs only when the server reports success, so a refused
                            // delete leaves the row visible alongside the server's message.
                            LoadModifiers();
                        }
                        else
                        {
                            AlertManager.ShowAlert(deletedInventype.Message, null, 2000);
                        }
                    }
                });
            }
        }

        public void SelectItemsPopUp(object obj)
        {
            // The popup gets the row as a MenuOptionCategory; for any other object type it
            // receives null.
            SelectInventoryItemsPopUp selectInventoryItemsPopUp = new SelectInventoryItemsPopUp(obj as MenuOptionCategory, eventAggregator) {Owner = Application.Current.MainWindow };
            // The popup runs modally over the main window. This screen does not reload its list
            // when the popup closes.
            selectInventoryItemsPopUp.ShowDialog();
        }

        private void OnBulkExport()
        {
            try
            {
                // Every export reads SelectedCourse once and checks it for null before building
                // the URL. The import handlers, by contrast, read it without that check.
                var clubData = ApplicationData.Instance.SelectedCourse;
                // With no selected course there is no club id for the URL, so the export is
                // skipped without a message.
                if (clubData == null) return;

                var homeFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                // The Downloads folder under the user's profile is not created here, so it must
                // already exist. Otherwise the download fails and its error is shown by the
                // completed handler.
                string pathDownload = Path.Combine(homeFolder, "Downloads");

                // The timestamp in the name keeps repeated exports from overwriting each other.
                // For example, an export at 14:05:09 on 3 March 2024 gives "030324020509", because
                // hh is the 12-hour clock.
                pathDownload = pathDownload + @"\" + "InventoryModifierCategory_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".tsv";

                // The club id goes in as a query string, and the three headers are read from
                // RestConfig when the client is built. These are the same three headers used by
                // all four exports.
                var url = RestConfig.EndPoint + RestConfig.BulkExportCommonModifierCategory + "?clubId=" + clubData.Club.ClubId.ToString();
                // IsBusy is set before the dispatch so the busy state shows at once. It stays true
                // until DownloadFileCompleted runs, whether the download succeeded or failed.
                this.IsBusy = true;
                // The WebClient is created on the UI thread, so its completion event is raised
                // back on that thread. This lets the handler set IsBusy and open Excel directly.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {

                    WebClient client = new WebClient
                    {
                        Headers = {
                    { RestConfig.ApiKey, RestConfig.ApiKeyValue },
                    { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue },
                    { RestConfig.POSVersionKey, RestConfig.POSVersionValue }
                }
                    };
                    // IsBusy is cleared when the download ends. A failed download shows its error;
                    // otherwise "Export complete" is shown.
                    client.DownloadFileCompleted += (sender, e) =>
                    {
                        this.IsBusy = false;
                        if (e.Error != null || e.Cancelled)
                        {
                            // A failed download shows the exception's message. A cancelled one
                            // with no error shows a fixed text. In both cases Excel is not
                            // started.
                            MessageBox.Show(e.Error != null ? e.Error.Message : "Export was cancelled.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        AlertManager.ShowAlert("Export complete", null, 2000);
                        try
                        {
                            // Starting Excel needs it to be installed. Any failure from here on is
                            // caught below, and the user is told where the downloaded file was
                            // saved.
                            Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.Application();
                            // Excel stays hidden with alerts off while the .tsv opens, so no
                            // prompts appear. It is made visible only after the workbook has
                            // loaded.
                            xlApp.Visible = false;
                            xlApp.DisplayAlerts = false;
                            // The workbook reference is not used again. Excel is left open with
                            // the file for the user after this handler returns.
                            var workbook = xlApp.Workbooks.Open(pathDownload);

                            xlApp.Visible = true;
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }

                    };
                    // The download runs asynchronously, so the outer try/catch only covers setting
                    // it up. Errors during the transfer are not caught there.
                    client.DownloadFileAsync(new Uri(url), pathDownload);
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Each of the four imports follows the same steps: pick a file, read it into memory, check
        /// its size, upload the bytes with the club id, then show the results popup or the server's
        /// message.
        /// </summary>
        private void OnBulkImport()
        {
            try
            {
                
                Microsoft.Win32.OpenFileDialog file = new Microsoft.Win32.OpenFileDialog();
                
                // DefaultExt only adds ".tsv" to a name typed without an extension. With no Filter
                // set, a file of any type can still be picked.
                file.DefaultExt = ".tsv";              

                // ShowDialog returns a nullable bool; only an explicit true counts as a chosen
                // file, and cancel or close does nothing.
                Nullable<bool> result = file.ShowDialog();

                if (result == true)
                {
                    string filename = file.FileName;
                    // SelectedPath is set before the size check, so the path of a file that is
                    // then rejected as too large still shows as selected.
                    SelectedPath = filename;

                    // The whole file is read into memory before the size check, because the bytes
                    // are sent as the request body.
                    FileStream fs = File.OpenRead(filename);
                    // The length is a long. Convert.ToInt32 throws an OverflowException for files
                    // over int.MaxValue bytes, and the outer catch shows that message.
                    byte[] data = new byte[fs.Length];
                    fs.Read(data, 0, Convert.ToInt32(fs.Length));

                    //  Checking File Size
                    decimal fileSize;
                    fileSize = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fs.Length));
                    decimal maxAllowedSize;
                    maxAllowedSize = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    // The stream is closed on both paths: here before returning, and below before
                    // uploading.
                    if (fileSize > maxAllowedSize) { fs.Close(); MessageBox.Show("File size must " + maxAllowedSize.ToString() + " MB or below "); return; }

                    fs.Close();

                    // SelectedCourse is dereferenced here without a null check. With no course
                    // selected, the NullReferenceException is caught below and shown in a message
                    // box, before IsBusy is set.
                    long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

                    // IsBusy is set just before the call and cleared at the end of its callback.
                    // An exception thrown before the call leaves it untouched.
                    IsBusy = true;
                    // Both the file path and the bytes go to POSDataAccess. The callback then
                    // turns the reply into the results popup, the server's message, or the shared
                    // error handler.
                    POSDataAccess.BulkImportCommonModifierCategory(clubId, SelectedPath, data, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // A reply that cannot be parsed throws here, on the UI thread,
                                // after IsBusy has already been cleared by the callback.
                                ModifierCategoryListImportResponseBody modifierCatResult = JsonConvert.DeserializeObject<ModifierCategoryListImportResponseBody>(xx.Content);

                                if (modifierCatResult.Status)
                                {
                                    // Success and Failure are both copied into new collections.
                                    // The counts are taken from those copies, so they match what
                                    // the results popup lists.
                                    BulkImportSuccessData = new ObservableCollection<MenuOptionCategory>(modifierCatResult.Record.Success);
                                    BulkImportFailureData = new ObservableCollection<FailedToUpload>(modifierCatResult.Record.Failure);
                                    // Count() returns an int that is stored in the long
                                    // properties. For example, 12 successes and 3 failures show as
                                    // 12 and 3 in the popup.
                                    SuccessCount = BulkImportSuccessData.Count();
                                    FailedCount = BulkImportFailureData.Count();
                                    // Opening the results popup comes before the reload, so it
                                    // shows this import's outcome even while the list is still
                                    // refreshing.
                                    IsImportResponseOpen = true;
                                    LoadModifiers();
                                    // Other screens are told that menu items changed only on a
                                    // successful import. A refused import publishes nothing.
                                    eventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);
                                }
                                else
                                {
                                    // When Status is false, the server's "Message" field is read
                                    // straight from the raw JSON and shown as the error text.
                                    MessageBox.Show(JObject.Parse(xx.Content).SelectToken("Message").Value<JValue>().ToString(), "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                                }

                            }));
                        }
                        else
                        {
                            // Any status other than OK, including Unauthorized, goes to the shared
                            // error handler. Import does not call the logout path.
                            HandleUnprocessableResponseErrorMessage(true);
                        }

                        // This runs on the response thread as soon as the callback returns. It
                        // does not wait for the dispatched UI work above.
                        this.IsBusy = false;
                    });
                }
               
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// This follows OnBulkImport step for step and differs only in the POSDataAccess call. Its
        /// successes overwrite BulkImportSuccessData, and the two IsInventoryCalled and
        /// IsModifierCalled flags are left as they were.
        /// </summary>
        private void OnBulkImportModifierCategorywithInventory()
        {
            try
            {

                Microsoft.Win32.OpenFileDialog file = new Microsoft.Win32.OpenFileDialog();

                file.DefaultExt = ".tsv";

                Nullable<bool> result = file.ShowDialog();

                if (result == true)
                {
                    string filename = file.FileName;
                    SelectedPath = filename;

                    FileStream fs = File.OpenRead(filename);
                    byte[] data = new byte[fs.Length];
                    fs.Read(data, 0, Convert.ToInt32(fs.Length));

                    //  Checking File Size
                    decimal fileSize;
                    fileSize = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fs.Length));
                    decimal maxAllowedSize;
                    maxAllowedSize = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    // The file is closed before the message box so it is not held open while the
                    // user reads the message.
                    if (fileSize > maxAllowedSize) { fs.Close(); MessageBox.Show("File size must " + maxAllowedSize.ToString() + " MB or below "); return; }

                    fs.Close();

                    long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

                    IsBusy = true;
                    POSDataAccess.BulkImportCommonModifierCategoryWithInventory(clubId, SelectedPath, data, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ModifierCategoryListImportResponseBody modifierCatResult = JsonConvert.DeserializeObject<ModifierCategoryListImportResponseBody>(xx.Content);

                                if (modifierCatResult.Status)
                                {
                                    BulkImportSuccessData = new ObservableCollection<MenuOptionCategory>(modifierCatResult.Record.Success);
                                    BulkImportFailureData = new ObservableCollection<FailedToUpload>(modifierCatResult.Record.Failure);
                                    SuccessCount = BulkImportSuccessData.Count();
                                    FailedCount = BulkImportFailureData.Count();
                                    // The popup flag is raised before the reload, the same way as
                                    // in OnBulkImport.
                                    IsImportResponseOpen = true;
                                    LoadModifiers();
                                    eventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);
                                }
                                else
                                {
                                    MessageBox.Show(JObject.Parse(xx.Content).SelectToken("Message").Value<JValue>().ToString(), "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                                }

                            }));
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }

                        this.IsBusy = false;
                    });
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// This follows OnBulkExport with its own endpoint and the "ModifierCategorywithInventory_"
        /// prefix. It uses the same Downloads path, headers and Excel opening.
        /// </summary>
        private void OnBulkExportModifierCategorywithInventory()
        {
            try
            {
                var clubData = ApplicationData.Instance.SelectedCourse;
                if (clubData == null) return;

                var homeFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string pathDownload = Path.Combine(homeFolder, "Downloads");

                pathDownload = pathDownload + @"\" + "ModifierCategorywithInventory_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".tsv";

                var url = RestConfig.EndPoint + RestConfig.BulkExportCommonModifierCategoryWithInventory + "?clubId=" + clubData.Club.ClubId.ToString();
                this.IsBusy = true;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {

                    WebClient client = new WebClient
                    {
                        Headers = {
                    { RestConfig.ApiKey, RestConfig.ApiKeyValue },
                    { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue },
                    { RestConfig.POSVersionKey, RestConfig.POSVersionValue }
                }
                    };
                    client.DownloadFileCompleted += (sender, e) =>
                    {
                        this.IsBusy = false;
                        if (e.Error != null || e.Cancelled)
                        {
                            MessageBox.Show(e.Error != null ? e.Error.Message : "Export was cancelled.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        AlertManager.ShowAlert("Export complete", null, 2000);
                        try
                        {
                            Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.Application();
                            xlApp.Visible = false;
                            xlApp.DisplayAlerts = false;
                            var workbook = xlApp.Workbooks.Open(pathDownload);

                            xlApp.Visible = true;
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }

                    };
                    client.DownloadFileAsync(new Uri(url), pathDownload);
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// This follows the other imports but calls BulkImportInventoryWithModifierCategory. Unlike
        /// the first two imports, it also shows an "Import complete" alert before the results
        /// popup.
        /// </summary>
        private void OnBulkImportInventoryModifierCategoryMapper()
        {
            try
            {

                Microsoft.Win32.OpenFileDialog file = new Microsoft.Win32.OpenFileDialog();

                file.DefaultExt = ".tsv";

                Nullable<bool> result = file.ShowDialog();

                if (result == true)
                {
                    string filename = file.FileName;
                    SelectedPath = filename;

                    FileStream fs = File.OpenRead(filename);
                    byte[] data = new byte[fs.Length];
                    fs.Read(data, 0, Convert.ToInt32(fs.Length));

                    //  Checking File Size
                    decimal fileSize;
                    fileSize = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fs.Length));
                    decimal maxAllowedSize;
                    maxAllowedSize = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    if (fileSize > maxAllowedSize) { fs.Close(); MessageBox.Show("File size must " + maxAllowedSize.ToString() + " MB or below "); return; }

                    fs.Close();

                    long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

                    IsBusy = true;
                    // The same SelectedPath and bytes read above are sent. IsBusy is cleared at
                    // the end of the callback, as in the other imports.
                    POSDataAccess.BulkImportInventoryWithModifierCategory(clubId, SelectedPath, data, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ModifierCategoryListImportResponseBody modifierCatResult = JsonConvert.DeserializeObject<ModifierCategoryListImportResponseBody>(xx.Content);

                                if (modifierCatResult.Status)
                                {
                                    AlertManager.ShowAlert("Import complete", null, 2000);
                                    // The two import result sets are exclusive. Clearing the
                                    // category-name set and flipping the two flags tells the view
                                    // which success grid to show.
                                    BulkImportModifierWithCategoryNameSuccessData = null;
                                    IsInventoryCalled = true;
                                    IsModifierCalled = false;
                                    BulkImportInventoryWithCategorySuccessData = new ObservableCollection<MenuOptionCategory>(modifierCatResult.Record.Success);
                                    // Failures still go to the shared BulkImportFailureData.
                                    // FailedCount counts them the same way as in the other
                                    // imports.
                                    BulkImportFailureData = new ObservableCollection<FailedToUpload>(modifierCatResult.Record.Failure);
                                    SuccessCount = BulkImportInventoryWithCategorySuccessData.Count();
                                    FailedCount = BulkImportFailureData.Count();
                                    IsImportResponseOpen = true;

                                    LoadModifiers();
                                    eventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);
                                }
                                else
                                {
                                    MessageBox.Show(JObject.Parse(xx.Content).SelectToken("Message").Value<JValue>().ToString(), "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                                }

                            }));
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }

                        this.IsBusy = false;
                    });
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// This follows OnBulkExport with the BulkExportInventoryWithModifierCategory endpoint. The
        /// file is named with the "InventoryWithModifierCategory_" prefix.
        /// </summary>
        private void OnBulkExportInventoryModifierCategoryMapper()
        {
            try
            {
                var clubData = ApplicationData.Instance.SelectedCourse;
                if (clubData == null) return;

                var homeFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string pathDownload = Path.Combine(homeFolder, "Downloads");

                pathDownload = pathDownload + @"\" + "InventoryWithModifierCategory_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".tsv";

                var url = RestConfig.EndPoint + RestConfig.BulkExportInventoryWithModifierCategory + "?clubId=" + clubData.Club.ClubId.ToString();
                this.IsBusy = true;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {

                    WebClient client = new WebClient
                    {
                        Headers = {
                    { RestConfig.ApiKey, RestConfig.ApiKeyValue },
                    { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue },
                    { RestConfig.POSVersionKey, RestConfig.POSVersionValue }
                }
                    };
                    client.DownloadFileCompleted += (sender, e) =>
                    {
                        this.IsBusy = false;
                        if (e.Error != null || e.Cancelled)
                        {
                            MessageBox.Show(e.Error != null ? e.Error.Message : "Export was cancelled.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        AlertManager.ShowAlert("Export complete", null, 2000);
                        try
                        {
                            Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.Application();
                            xlApp.Visible = false;
                            xlApp.DisplayAlerts = false;
                            var workbook = xlApp.Workbooks.Open(pathDownload);

                            xlApp.Visible = true;
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }

                    };
                    client.DownloadFileAsync(new Uri(url), pathDownload);
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// This mirrors OnBulkImportInventoryModifierCategoryMapper. It calls
        /// BulkImportModifierCategoryWithCategoryName and fills the category-name success set
        /// instead.
        /// </summary>
        private void OnBulkImportModifierCategoryWithCategory()
        {
            try
            {

                Microsoft.Win32.OpenFileDialog file = new Microsoft.Win32.OpenFileDialog();

                file.DefaultExt = ".tsv";

                Nullable<bool> result = file.ShowDialog();

                if (result == true)
                {
                    string filename = file.FileName;
                    SelectedPath = filename;

                    FileStream fs = File.OpenRead(filename);
                    byte[] data = new byte[fs.Length];
                    fs.Read(data, 0, Convert.ToInt32(fs.Length));

                    //  Checking File Size
                    decimal fileSize;
                    fileSize = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fs.Length));
                    decimal maxAllowedSize;
                    maxAllowedSize = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    if (fileSize > maxAllowedSize) { fs.Close(); MessageBox.Show("File size must " + maxAllowedSize.ToString() + " MB or below "); return; }

                    fs.Close();

                    long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

                    IsBusy = true;
                    // The club id is read from SelectedCourse only after the file has passed the
                    // size check, so a file that is too large never reaches this point.
                    POSDataAccess.BulkImportModifierCategoryWithCategoryName(clubId, SelectedPath, data, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ModifierCategoryListImportResponseBody modifierCatResult = JsonConvert.DeserializeObject<ModifierCategoryListImportResponseBody>(xx.Content);

                                if (modifierCatResult.Status)
                                {
                                    AlertManager.ShowAlert("Import complete", null, 2000);
                                    // This mirrors the inventory mapper import: clear the other
                                    // success set and flip the flags so only the category-name
                                    // results are bound.
                                    BulkImportInventoryWithCategorySuccessData = null;
                                    IsInventoryCalled = false;
                                    IsModifierCalled = true;
                                    BulkImportModifierWithCategoryNameSuccessData = new ObservableCollection<MenuOptionCategory>(modifierCatResult.Record.Success);
                                    BulkImportFailureData = new ObservableCollection<FailedToUpload>(modifierCatResult.Record.Failure);
                                    SuccessCount = BulkImportModifierWithCategoryNameSuccessData.Count();
                                    FailedCount = BulkImportFailureData.Count();
                                    IsImportResponseOpen = true;

                                    LoadModifiers();
                                    eventAggregator.GetEvent<EventMenuItemUpdated>().Publish(true);
                                }
                                else
                                {
                                    MessageBox.Show(JObject.Parse(xx.Content).SelectToken("Message").Value<JValue>().ToString(), "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                                }

                            }));
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }

                        this.IsBusy = false;
                    });
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// This follows OnBulkExport with the BulkExportModifierCategoryWithCategoryName endpoint.
        /// The file is named with the "ItemCategoryWithModifierCategory_" prefix.
        /// </summary>
        private void OnBulkExportModifierCategoryWithCategoryName()
        {
            try
            {
                var clubData = ApplicationData.Instance.SelectedCourse;
                if (clubData == null) return;

                var homeFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string pathDownload = Path.Combine(homeFolder, "Downloads");

                pathDownload = pathDownload + @"\" + "ItemCategoryWithModifierCategory_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".tsv";

                var url = RestConfig.EndPoint + RestConfig.BulkExportModifierCategoryWithCategoryName + "?clubId=" + clubData.Club.ClubId.ToString();
                this.IsBusy = true;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {

                    WebClient client = new WebClient
                    {
                        Headers = {
                    { RestConfig.ApiKey, RestConfig.ApiKeyValue },
                    { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue },
                    { RestConfig.POSVersionKey, RestConfig.POSVersionValue }
                }
                    };
                    client.DownloadFileCompleted += (sender, e) =>
                    {
                        this.IsBusy = false;
                        if (e.Error != null || e.Cancelled)
                        {
                            MessageBox.Show(e.Error != null ? e.Error.Message : "Export was cancelled.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        AlertManager.ShowAlert("Export complete", null, 2000);
                        try
                        {
                            Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.Application();
                            xlApp.Visible = false;
                            xlApp.DisplayAlerts = false;
                            var workbook = xlApp.Workbooks.Open(pathDownload);

                            xlApp.Visible = true;
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }

                    };
                    client.DownloadFileAsync(new Uri(url), pathDownload);
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        //Import Variables
        private string _selectedPath;

        /// <summary>
        /// This controls the import results popup. It is set to true after each successful import
        /// and never reset here.
        /// </summary>
        bool isImportResponseOpen = false;
        public bool IsImportResponseOpen
        {
            get { return isImportResponseOpen; }
            set { isImportResponseOpen = value; RaisePropertyChanged("IsImportResponseOpen"); }
        }

        private bool isBusy = false;
        /// <summary>
        /// All eight import and export handlers share this one flag. If two run at once, whichever
        /// finishes first clears it while the other is still running.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        /// <summary>
        /// The counts are of the last import only; each import overwrites them.
        /// </summary>
        long successCount = 0;
        public long SuccessCount
        {
            get { return successCount; }
            set { successCount = value; RaisePropertyChanged("SuccessCount"); }
        }
        long failedCount = 0;
        /// <summary>
        /// This is written only together with SuccessCount, from the same import reply. The two
        /// always describe the same import.
        /// </summary>
        public long FailedCount
        {
            get { return failedCount; }
            set { failedCount = value; RaisePropertyChanged("FailedCount"); }
        }

        ObservableCollection<MenuOptionCategory> bulkImportSuccessData;
        /// <summary>
        /// Only the first two imports write this set. The mapper imports do not clear it, so
        /// results from an earlier import can stay bound.
        /// </summary>
        public ObservableCollection<MenuOptionCategory> BulkImportSuccessData
        {
            get { return bulkImportSuccessData; }
            set { bulkImportSuccessData = value; RaisePropertyChanged("BulkImportSuccessData"); }
        }

        ObservableCollection<MenuOptionCategory> bulkImportInventoryWithCategorySuccessData;
        /// <summary>
        /// Only the inventory mapper import fills this set. The category-name import sets it to
        /// null, so at most one of the two mapper sets holds data.
        /// </summary>
        public ObservableCollection<MenuOptionCategory> BulkImportInventoryWithCategorySuccessData
        {
            get { return bulkImportInventoryWithCategorySuccessData; }
            set { bulkImportInventoryWithCategorySuccessData = value; RaisePropertyChanged("BulkImportInventoryWithCategorySuccessData"); }
        }

        ObservableCollection<MenuOptionCategory> bulkImportModifierWithCategoryNameSuccessData;
        /// <summary>
        /// Only the category-name import fills this set. The inventory mapper import sets it back
        /// to null.
        /// </summary>
        public ObservableCollection<MenuOptionCategory> BulkImportModifierWithCategoryNameSuccessData
        {
            get { return bulkImportModifierWithCategoryNameSuccessData; }
            set { bulkImportModifierWithCategoryNameSuccessData = value; RaisePropertyChanged("BulkImportModifierWithCategoryNameSuccessData"); }
        }

        /// <summary>
        /// This holds the last file chosen for any import, including one rejected for size. It is
        /// also the path passed to POSDataAccess with the bytes.
        /// </summary>
        public string SelectedPath
        {
            get { return _selectedPath; }
            set { _selectedPath = value; RaisePropertyChanged("SelectedPath"); }
        }
        /// <summary>
        /// IsInventoryCalled and IsModifierCalled are set by the two mapper imports and are never
        /// both true.
        /// </summary>
        private bool _isInventoryCalled;

        public bool IsInventoryCalled
        {
            get { return _isInventoryCalled; }
            set { _isInventoryCalled = value; RaisePropertyChanged("IsInventoryCalled"); }
        }

        private bool _isModifierCalled;

        /// <summary>
        /// This is true only after a successful category-name import. The inventory mapper import
        /// sets it to false.
        /// </summary>
        public bool IsModifierCalled
        {
            get { return _isModifierCalled; }
            set { _isModifierCalled = value; RaisePropertyChanged("IsModifierCalled"); }
        }

        ObservableCollection<Data.DataModels.Settings.FailedToUpload> bulkImportFailureData;
        /// <summary>
        /// All four imports share this failure list. Each successful import replaces it with the
        /// latest reply's Failure rows.
        /// </summary>
        public ObservableCollection<Data.DataModels.Settings.FailedToUpload> BulkImportFailureData
        {
            get { return bulkImportFailureData; }
            set { bulkImportFailureData = value; RaisePropertyChanged("BulkImportFailureData"); }
        }

    }
}
