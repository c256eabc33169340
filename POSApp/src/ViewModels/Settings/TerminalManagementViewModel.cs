/*
 * Manages terminal locations through two roles of one view model. An instance built with the
 * parameterless constructor opens ManageTerminalWindow modally, subscribes to the AfterAdd,
 * AfterEdit and AfterDelete events of that window's view model, and keeps its TabItems and
 * Terminals in step with those events. An instance built with a location list, a location id and a
 * window runs the add, inline edit, cancel, save and delete commands against POSDataAccess. Each
 * request callback handles 401 first, parses an AddLocationResponseBody on 200, and goes through
 * the UI dispatcher before raising those events. Receipt options picked as display labels are
 * mapped into shared fields in API spelling just before each add or save request.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.DialogWindows.Settings;
using POSApp.Views.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Application = System.Windows.Application;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;


namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// MEF creates a new instance for each import rather than reusing one, so instances do not
    /// share state or event subscribers.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(TerminalManagementViewModel))]
    public class TerminalManagementViewModel : ViewModelBase
    {
        /// <summary>
        /// The dialog that hosts this instance when the three-argument constructor builds it; used
        /// only as the owner of the tip suggestion window. It stays null in instances from the
        /// parameterless constructor.
        /// </summary>
        ManageTerminalWindow manageTerminalWindow;
        /// <summary>
        /// Backing value for the add form's name box. AddLocation requires non-whitespace text here
        /// and sends it trimmed.
        /// </summary>
        private string locationName;
       

        #region Bindable properties
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

       
        /// <summary>
        /// Plain property with no change notification, so the view is not told when code sets it.
        /// </summary>
        public TabItem SelectedTabItem { get; set; }

        public string LocationName
        {
            get => locationName;
            set
            {
                locationName = value;
                this.RaisePropertyChanged("LocationName");
            }
        }

        /// <summary>
        /// Raised on the UI thread after a successful add, with the server's TerminalLocation as
        /// sender and null event args. OpenLocationPopup attaches the opener's handler.
        /// </summary>
        public event EventHandler AfterAdd;
        /// <summary>
        /// Raised after a successful save with the returned record as sender, before the success
        /// alert and the TerminalLocations update are queued.
        /// </summary>
        public event EventHandler AfterEdit;
        /// <summary>
        /// Raised after a confirmed delete with the row that was deleted as sender, not a record
        /// from the server.
        /// </summary>
        public event EventHandler AfterDelete;

        
        #endregion

        /// <summary>
        /// Bound flag for the add location popup; set false at construction and by
        /// CloseAddLocationPopup.
        /// </summary>
        bool isLocationPopUp;

        public bool IsLocationPopUp
        {
            get => isLocationPopUp;
            set
            {
                isLocationPopUp = value;
                this.RaisePropertyChanged("IsLocationPopUp");
            }
        }

        /// <summary>
        /// Location id passed to ManageTerminalWindow by OpenLocationPopup; the setter raises no
        /// change notification.
        /// </summary>
        long _locationId;
        public long LocationId
        {
            get => _locationId;
            set
            {
                _locationId = value;
            }
        }

        #region Command Properties

        /// <summary>
        /// Commands bound from the view. Each constructor assigns only its own subset, so the rest
        /// stay null on that instance.
        /// </summary>
        public ICommand OpenLocationPopupCommand { get; set; }
        public ICommand AddLocationCommand { get; set; }
        public ICommand CloseAddLocationPopup { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand TipSuggestionCommand { get; set; }

        public ICommand CancelLocationEditCommand { get; set; }
        public ICommand SaveLocationCommand { get; set; }

        /// <summary>
        /// The opener's tabs, one per location, each with Tag holding the location Id as a boxed
        /// long. The add, edit and delete handlers find tabs by that Tag. Only the three-argument
        /// constructor creates this collection.
        /// </summary>
        ObservableCollection<TabItem> tabItems;
        public ObservableCollection<TabItem> TabItems
        {
            get
            {
                return tabItems;
            }
            set
            {
                tabItems = value;
                this.RaisePropertyChanged("TabItems");
            }
        }

        /// <summary>
        /// Rows of the location grid. Rows are added through the opener's AfterAdd handler, and
        /// removed when an unsaved row is cancelled or a row is deleted.
        /// </summary>
        ObservableCollection<TerminalLocation> terminals;
        public ObservableCollection<TerminalLocation> Terminals
        {
            get
            {
                return terminals;
            }
            set
            {
                terminals = value;
                this.RaisePropertyChanged("Terminals");
            }
        }

        TerminalLocation _Selectedterminal;
        public TerminalLocation Selectedterminal
        {
            get { return _Selectedterminal; }
            set
            {
                _Selectedterminal = value;
                this.RaisePropertyChanged("Selectedterminal");
            }
        }

        /// <summary>
        /// Each receipt option has two fields. The underscore field holds the bound display text,
        /// such as "Do Not Print". The other holds the API spelling, such as "DoNotPrint", which
        /// goes into the request body. AddLocation and OnSaveLocation share these API fields and
        /// rewrite them before every request.
        /// </summary>
        string _addMerchantReceiptPrintBehaviour;
        string addMerchantReceiptPrintBehaviour = "";
        public string AddMerchantReceiptPrintBehaviour
        {
            get
            {
                return _addMerchantReceiptPrintBehaviour;
            }
            set
            {
                _addMerchantReceiptPrintBehaviour = value;
                this.RaisePropertyChanged("AddMerchantReceiptPrintBehaviour");
            }
        }

        string _addCustomerReceiptPrintBehaviour;
        string addCustomerReceiptPrintBehaviour = "";
        public string AddCustomerReceiptPrintBehaviour
        {
            get
            {
                return _addCustomerReceiptPrintBehaviour;
            }
            set
            {
                _addCustomerReceiptPrintBehaviour = value;
                this.RaisePropertyChanged("AddCustomerReceiptPrintBehaviour");
            }
        }

        string _addMerchantReceiptType;
        string addMerchantReceiptType = "";
        public string AddMerchantReceiptType
        {
            get
            {
                return _addMerchantReceiptType;
            }
            set
            {
                _addMerchantReceiptType = value;
                this.RaisePropertyChanged("AddMerchantReceiptType");
            }
        }

        string _addCustomerReceiptType;
        string addCustomerReceiptType = "";
        public string AddCustomerReceiptType
        {
            get
            {
                return _addCustomerReceiptType;
            }
            set
            {
                _addCustomerReceiptType = value;
                this.RaisePropertyChanged("AddCustomerReceiptType");
            }
        }
        #endregion
        //constructor 
        public TerminalManagementViewModel()
        {
            // Opener role: only the popup commands are created here, so the add, edit, save,
            // delete and tip commands stay null on this instance.
            IsLocationPopUp = false;
            Terminals = new ObservableCollection<TerminalLocation>();
            OpenLocationPopupCommand = new DelegateCommand(OpenLocationPopup);
            CloseAddLocationPopup = new DelegateCommand(OnCloseAddLocationPopup);
        }
        /// <summary>
        /// Dialog role: takes the rows to edit, the location id and the hosting window. It creates
        /// only the row and add commands, so the popup commands stay null.
        /// </summary>
        public TerminalManagementViewModel(ObservableCollection<TerminalLocation> terminals, long locationId, ManageTerminalWindow manageTerminalWindow)
        {
            // The reference is stored, not copied, so removals made here change the caller's
            // collection.
            Terminals = terminals;
            LocationId = locationId;
            this.manageTerminalWindow = manageTerminalWindow;
            TabItems = new ObservableCollection<TabItem>();
            AddLocationCommand = new DelegateCommand(AddLocation);
            // Edit, tip, cancel and save receive the row's TerminalLocation as the command
            // parameter; delete takes an object and casts it.
            EditCommand = new DelegateCommand<TerminalLocation>(OnEditLocation);
            DeleteCommand = new DelegateCommand<object>(OnDeleteLocation);
            TipSuggestionCommand = new DelegateCommand<TerminalLocation>(TipSuggestion);
            CancelLocationEditCommand = new DelegateCommand<TerminalLocation>(OnCancelLocationEdit);
            SaveLocationCommand = new DelegateCommand<TerminalLocation>(OnSaveLocation);

        }

        #region Methods

        /// <summary>
        /// Creates a location from the add form and does nothing when the name is empty or
        /// whitespace. It maps the four labels to API values and sends them with the selected
        /// course's club id and the trimmed name. On success it raises AfterAdd, then clears the
        /// form.
        /// </summary>
        private void AddLocation()
        {
            if (!string.IsNullOrWhiteSpace(LocationName) && !string.IsNullOrEmpty(LocationName))
            {
                // For example, "Do Not Print" becomes "DoNotPrint", "Print" stays "Print", and an
                // empty selection is sent as null.
                if (string.IsNullOrEmpty(AddMerchantReceiptPrintBehaviour))
                {
                    addMerchantReceiptPrintBehaviour = null;
                }
                else if (AddMerchantReceiptPrintBehaviour == "Print")
                {
                    addMerchantReceiptPrintBehaviour = "Print";
                }
                else if (AddMerchantReceiptPrintBehaviour == "Do Not Print")
                {
                    addMerchantReceiptPrintBehaviour = "DoNotPrint";
                }

                if (string.IsNullOrEmpty(AddCustomerReceiptPrintBehaviour))
                {
                    addCustomerReceiptPrintBehaviour = null;
                }
                else if (AddCustomerReceiptPrintBehaviour == "Print")
                {
                    addCustomerReceiptPrintBehaviour = "Print";
                }
                else if (AddCustomerReceiptPrintBehaviour == "Do Not Print")
                {
                    addCustomerReceiptPrintBehaviour = "DoNotPrint";
                }

                // Receipt types map the same way: "Full Receipt" becomes "FullReceipt", "Compact
                // Receipt" becomes "CompactReceipt", and empty becomes null.
                if (string.IsNullOrEmpty(AddMerchantReceiptType))
                {
                    addMerchantReceiptType = null;
                }
                else if (AddMerchantReceiptType == "Full Receipt")
                {
                    addMerchantReceiptType = "FullReceipt";
                }
                else if (AddMerchantReceiptType == "Compact Receipt")
                {
                    addMerchantReceiptType = "CompactReceipt";
                }

                if (string.IsNullOrEmpty(AddCustomerReceiptType))
                {
                    addCustomerReceiptType = null;
                }
                else if (AddCustomerReceiptType == "Full Receipt")
                {
                    addCustomerReceiptType = "FullReceipt";
                }
                else if (AddCustomerReceiptType == "Compact Receipt")
                {
                    addCustomerReceiptType = "CompactReceipt";
                }

                // ClubId is read through ApplicationData.Instance.SelectedCourse.Club, so a course
                // with its club must be selected before adding.
                POSDataAccess.AddTerminalLocation
                    (
                        new
                        {
                            ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                            DefaultMerchantReceiptPrintBehaviour = addMerchantReceiptPrintBehaviour,
                            DefaultCustomerReceiptPrintBehaviour = addCustomerReceiptPrintBehaviour,
                            DefaultMerchantReceiptType = addMerchantReceiptType,
                            DefaultCustomerReceiptType = addCustomerReceiptType,
                            Title = LocationName.Trim()
                        },
                        xx =>
                        {
                            // A 401 logs the user out and stops without parsing the body.
                            if (xx.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                                return;
                            }

                            // As in edit, only Status 1 with a returned record counts as added;
                            // otherwise the server's message is shown and the form is kept.
                            if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                // The body is parsed where the callback runs; only the UI work
                                // below is queued to the dispatcher.
                                AddLocationResponseBody record =
                                JsonConvert.DeserializeObject<AddLocationResponseBody>(xx.Content);
                                // The status check, the alert and the AfterAdd handlers, which
                                // change TabItems and Terminals, all run on the application
                                // dispatcher.
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    if (record.Status != 1 || record.Record == null)
                                    {
                                        RadWindow.Alert(record.Message);
                                        return;
                                    }
                                    if (AfterAdd != null)
                                    {
                                        AfterAdd.Invoke(record.Record, null);
                                    }
                                    // This item is queued behind the current dispatcher item, so
                                    // the alert and the form reset run after every AfterAdd
                                    // handler has returned.
                                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        AlertManager.ShowAlert("Location Added successfully");
                                        LocationName = "";
                                        AddMerchantReceiptPrintBehaviour = "";
                                        AddCustomerReceiptPrintBehaviour = "";
                                        AddMerchantReceiptType = "";
                                        AddCustomerReceiptType = "";
                                    }));
                                }));

                            }
                            else
                            {
                                // Any status other than 200 or 401 goes to the shared error
                                // handler.
                                HandleUnprocessableResponseErrorMessage(true);
                            }
                        }
                    );
            }
        }

        /// <summary>
        /// Puts a row into inline edit. It first copies the six editable values into
        /// CloneTerminalLocation so OnCancelLocationEdit can restore them; the Id is not copied.
        /// This must run before cancelling a saved row, because cancel reads the clone.
        /// </summary>
        private void OnEditLocation(TerminalLocation terminalLocation)
        {
            terminalLocation.CloneTerminalLocation = new TerminalLocation
            {
                Title = terminalLocation.Title,
                DefaultMerchantReceiptPrintBehaviour = terminalLocation.DefaultMerchantReceiptPrintBehaviour,
                DefaultMerchantReceiptType = terminalLocation.DefaultMerchantReceiptType,
                DefaultCustomerReceiptPrintBehaviour = terminalLocation.DefaultCustomerReceiptPrintBehaviour,
                DefaultCustomerReceiptType = terminalLocation.DefaultCustomerReceiptType,
                IsTipsApplicableOnOrder = terminalLocation.IsTipsApplicableOnOrder
            };

            // Clearing the read-only flag puts the row into edit mode; cancel and a successful
            // save set it back.
            terminalLocation.IsReadOnlyModeRow = false;
        }

        private void OnCancelLocationEdit(TerminalLocation terminalLocation)
        {
            // An Id of zero or less marks a row that was never saved, so cancelling drops it from
            // the grid instead of restoring values.
            if (terminalLocation.Id <= 0)
            {
                Terminals.Remove(terminalLocation);
            }
            else
            {
                // For a saved row, every value captured by OnEditLocation is copied back,
                // discarding the user's changes.
                terminalLocation.Title = terminalLocation.CloneTerminalLocation.Title;
                terminalLocation.DefaultMerchantReceiptPrintBehaviour = terminalLocation.CloneTerminalLocation.DefaultMerchantReceiptPrintBehaviour;
                terminalLocation.DefaultMerchantReceiptType = terminalLocation.CloneTerminalLocation.DefaultMerchantReceiptType;
                terminalLocation.DefaultCustomerReceiptPrintBehaviour = terminalLocation.CloneTerminalLocation.DefaultCustomerReceiptPrintBehaviour;
                terminalLocation.DefaultCustomerReceiptType = terminalLocation.CloneTerminalLocation.DefaultCustomerReceiptType;
                terminalLocation.IsTipsApplicableOnOrder = terminalLocation.CloneTerminalLocation.IsTipsApplicableOnOrder;

            }

            terminalLocation.IsReadOnlyModeRow = true;
        }

        /// <summary>
        /// Saves an edited row. The parameter is typed object so the type pattern can skip an
        /// argument that is not a TerminalLocation. The title is sent as typed, without trimming,
        /// along with the tips flag. On a 200 with Status 1 and a record, AfterEdit is raised and
        /// the row returns to read-only. Any other 200 body leaves the row in edit mode and shows
        /// no message.
        /// </summary>
        private void OnSaveLocation(object obj)
        {
            if (obj is TerminalLocation TerminalLocationDetail)
            {
                // Same mapping as AddLocation, written into the same shared fields before each
                // request. Text other than the display labels is sent as the row holds it.
                addMerchantReceiptPrintBehaviour = TerminalLocationDetail.DefaultMerchantReceiptPrintBehaviour;
                if (string.IsNullOrEmpty(TerminalLocationDetail.DefaultMerchantReceiptPrintBehaviour))
                {
                    addMerchantReceiptPrintBehaviour = null;
                }
                else if (TerminalLocationDetail.DefaultMerchantReceiptPrintBehaviour == "Print")
                {
                    addMerchantReceiptPrintBehaviour = "Print";
                }
                else if (TerminalLocationDetail.DefaultMerchantReceiptPrintBehaviour == "Do Not Print")
                {
                    addMerchantReceiptPrintBehaviour = "DoNotPrint";
                }

                addCustomerReceiptPrintBehaviour = TerminalLocationDetail.DefaultCustomerReceiptPrintBehaviour;
                if (string.IsNullOrEmpty(TerminalLocationDetail.DefaultCustomerReceiptPrintBehaviour))
                {
                    addCustomerReceiptPrintBehaviour = null;
                }
                else if (TerminalLocationDetail.DefaultCustomerReceiptPrintBehaviour == "Print")
                {
                    addCustomerReceiptPrintBehaviour = "Print";
                }
                else if (TerminalLocationDetail.DefaultCustomerReceiptPrintBehaviour == "Do Not Print")
                {
                    addCustomerReceiptPrintBehaviour = "DoNotPrint";
                }

                addMerchantReceiptType = TerminalLocationDetail.DefaultMerchantReceiptType;
                if (string.IsNullOrEmpty(TerminalLocationDetail.DefaultMerchantReceiptType))
                {
                    addMerchantReceiptType = null;
                }
                else if (TerminalLocationDetail.DefaultMerchantReceiptType == "Full Receipt")
                {
                    addMerchantReceiptType = "FullReceipt";
                }
                else if (TerminalLocationDetail.DefaultMerchantReceiptType == "Compact Receipt")
                {
                    addMerchantReceiptType = "CompactReceipt";
                }

                addCustomerReceiptType = TerminalLocationDetail.DefaultCustomerReceiptType;
                if (string.IsNullOrEmpty(TerminalLocationDetail.DefaultCustomerReceiptType))
                {
                    addCustomerReceiptType = null;
                }
                else if (TerminalLocationDetail.DefaultCustomerReceiptType == "Full Receipt")
                {
                    addCustomerReceiptType = "FullReceipt";
                }
                else if (TerminalLocationDetail.DefaultCustomerReceiptType == "Compact Receipt")
                {
                    addCustomerReceiptType = "CompactReceipt";
                }

                POSDataAccess.EditLocation(
                    new
                    {
                        Id = TerminalLocationDetail.Id,
                        Title = TerminalLocationDetail.Title,
                        DefaultMerchantReceiptPrintBehaviour = addMerchantReceiptPrintBehaviour,
                        DefaultCustomerReceiptPrintBehaviour = addCustomerReceiptPrintBehaviour,
                        DefaultMerchantReceiptType = addMerchantReceiptType,
                        DefaultCustomerReceiptType = addCustomerReceiptType,
                        IsTipsApplicableOnOrder = TerminalLocationDetail.IsTipsApplicableOnOrder

                    },
                    xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }

                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            AddLocationResponseBody Record =
                            JsonConvert.DeserializeObject<AddLocationResponseBody>(xx.Content);

                            // Both checks run where the callback runs, before anything is queued.
                            if (Record.Status == 1 && Record.Record != null)
                            {
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    if (AfterEdit != null)
                                    {
                                        AfterEdit.Invoke(Record.Record, null);
                                    }
                                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        AlertManager.ShowAlert("Location Saved successfully");
                                        // When the opener's AfterEdit handler is attached, it has
                                        // already removed the old entry with this Id in the
                                        // earlier dispatcher item. Adding here leaves one entry
                                        // holding the returned record. For example, when location
                                        // 7 is retitled, the handler removes the old 7 and this
                                        // line adds the new 7.
                                        ApplicationData.Instance.TerminalLocations.Add(Record.Record);
                                        //if Selected terminal is edited then Selected terminal location is edited in  reflection to update other list.
                                        if (ApplicationData.Instance.CurrentTerminal.TerminalLocation.Id == Record.Record.Id)
                                        {
                                            ApplicationData.Instance.CurrentTerminal.TerminalLocation = Record.Record;
                                        }

                                    }));

                                }));
                                // Set where the callback runs rather than through the dispatcher,
                                // and only on success.
                                TerminalLocationDetail.IsReadOnlyModeRow = true;
                            }
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                );
            }

        }

        /// <summary>
        /// Deletes a row after a Yes/No confirmation; answering No does nothing. The parameter is
        /// cast directly, so an argument that is not a TerminalLocation throws InvalidCastException
        /// before any request is made.
        /// </summary>
        private void OnDeleteLocation(object obj)
        {
            if (MessageBox.Show("Are you sure you would like to delete?", "Delete", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                TerminalLocation TerminalLocationDetail = (TerminalLocation)obj;
                POSDataAccess.DeleteTerminalLocation(
                    TerminalLocationDetail.Id,
                    xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }

                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            AddLocationResponseBody Record =
                            JsonConvert.DeserializeObject<AddLocationResponseBody>(xx.Content);
                            // Only Status is checked here; a delete does not need a returned
                            // record to count as done.
                            if (Record.Status == 1)
                            {
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    if (AfterDelete != null)
                                    {
                                        // The deleted row is passed as sender so the opener can
                                        // drop its tab by Id.
                                        AfterDelete.Invoke(TerminalLocationDetail, null);

                                        // The row is found by Id rather than by reference. This
                                        // removal sits inside the subscriber check, so with no
                                        // AfterDelete handler the row stays in Terminals. If no
                                        // row matches, FirstOrDefault gives null and Remove(null)
                                        // returns false without throwing.
                                        var c = Terminals.Where(x => x.Id == TerminalLocationDetail.Id).FirstOrDefault();
                                        Terminals.Remove(c);

                                    }
                                    AlertManager.ShowAlert("Location deleted successfully");
                                }));
                            }
                            else
                            {
                                // A delete the server refuses shows the server's message on the UI
                                // thread.
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    RadWindow.Alert(Record.Message);
                                }));
                            }

                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                );
                    
            }
        }

       

        /// <summary>
        /// Opens the tip suggestion dialog for one location, owned by the hosting
        /// ManageTerminalWindow; ShowDialog blocks until it closes.
        /// </summary>
        private void TipSuggestion(TerminalLocation terminalLocationObj)
        {
            TipSuggestionWindow tipSuggestionWindow = new TipSuggestionWindow(terminalLocationObj.Id);
            tipSuggestionWindow.Owner = manageTerminalWindow;
            tipSuggestionWindow.ShowDialog();
        }

        private void OnCloseAddLocationPopup()
        {
            IsLocationPopUp = false;
        }

        /// <summary>
        /// Opens the dialog with this instance's Terminals and LocationId, then subscribes the
        /// three handlers on the view model the window uses as DataContext. If that DataContext is
        /// not a TerminalManagementViewModel, the cast gives null and the += throws. Each call
        /// builds a new window, so handlers attach to a fresh view model every time.
        /// </summary>
        private void OpenLocationPopup()
        {
            ManageTerminalWindow manageTerminalWindow = new ManageTerminalWindow(Terminals, LocationId);
            manageTerminalWindow.Owner = Application.Current.MainWindow;
            (manageTerminalWindow.DataContext as TerminalManagementViewModel).AfterEdit += new EventHandler(TerminalManagementViewModel_AfterEdit);
            (manageTerminalWindow.DataContext as TerminalManagementViewModel).AfterAdd += new EventHandler(TerminalManagementViewModel_AfterAdd);
            (manageTerminalWindow.DataContext as TerminalManagementViewModel).AfterDelete += new EventHandler(TerminalManagementViewModel_AfterDelete);
            // Modal: control returns here only after the dialog closes, and the handlers run while
            // it is open.
            manageTerminalWindow.ShowDialog();
        }

        /// <summary>
        /// Removes the tab whose Tag equals the deleted location's Id.
        /// </summary>
        private void TerminalManagementViewModel_AfterDelete(object sender, EventArgs e)
        {
            if (sender is TerminalLocation tLocation)
            {
                // Convert.ToInt32 turns the boxed long Tag into an int for the comparison, so Tag
                // 42L matches Id 42. A null Tag converts to 0, and a Tag outside the Int32 range
                // throws OverflowException. If no tab matches, Remove(null) returns false.
                var contentTab = TabItems.Where(p => Convert.ToInt32(p.Tag) == tLocation.Id).FirstOrDefault();
                TabItems.Remove(contentTab);
            }
        }

        /// <summary>
        /// Appends the new location to Terminals and opens a tab for it.
        /// </summary>
        private void TerminalManagementViewModel_AfterAdd(object sender, EventArgs e)
        {
            //add in tab items
            if (sender is TerminalLocation Tlocation)
            {
                Terminals.Add(Tlocation);

                TabItem tlc = new TabItem();
                tlc.Header = Tlocation.Title;
                // The Id is stored as a boxed long; the delete and edit handlers match tabs on
                // this Tag.
                tlc.Tag = Tlocation.Id;
                // FindResource throws if no resource keyed TabHeader can be found.
                tlc.HeaderTemplate = Application.Current.FindResource("TabHeader") as DataTemplate;
                // The new location's tab starts with an empty terminal list.
                tlc.Content = new TerminalManagementLocationsView(new List<Terminal>(), Tlocation.ClubId, Tlocation.Id,Tlocation.Title);
                TabItems.Add(tlc);
            }

        }

        /// <summary>
        /// Updates the tab header and removes the cached entry for the edited location, which
        /// OnSaveLocation then adds back with the new values.
        /// </summary>
        private void TerminalManagementViewModel_AfterEdit(object sender, EventArgs e)
        {
            if (sender is TerminalLocation tb)
            {
                //update header title
                var tabcon = TabItems.Where(t => t.Tag.ToString() == tb.Id.ToString()).FirstOrDefault();
                // Tags are compared as strings, so the long 42 matches the string "42". A tab for
                // the Id must exist; otherwise tabcon is null and this assignment throws
                // NullReferenceException.
                tabcon.Header = tb.Title;

                //HandleEditItems
                var itemToRemove = ApplicationData.Instance?.TerminalLocations?.FirstOrDefault(x => x.Id == tb.Id);
                // The null-conditional operators make this do nothing when
                // ApplicationData.Instance or its TerminalLocations list is null.
                ApplicationData.Instance?.TerminalLocations?.Remove(itemToRemove);
            }
        }

        #endregion
    }
}
