/*
 * Builds the golf outing event editor's state and loads it, either blank or filled in from the
 * server for an existing event. The constructor stores the event aggregator and, when the passed
 * event has customers, starts an asynchronous fetch of that event's details. It then allocates the
 * view's collections, fills the fixed choice lists and the hole-group options from application
 * settings, binds every command to its handler and composes the online payment link. Property
 * setters do more than store values: choosing a customer copies its contact fields into the
 * slot-one or slot-two fields, and choosing a searched product resets price and quantity and
 * reselects the matching department, category and product lists. The edit callback reads
 * HoleGroupResources, so it depends on the constructor having filled that collection before the
 * queued update runs.
 */
namespace POSApp.ViewModels.EventManager
{
    #region Using

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using POSApp.Common;
    using POSApp.Config;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.EventManager;
    using POSApp.Data.DataModels.Settings;
    using POSApp.Data.Repository;
    using System;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Net;
    using System.Windows;
    using System.Windows.Input;
    using Newtonsoft.Json;
    using POSApp.Data.DataModels.CRM;
    using RestSharp;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Media.Converters;
    using System.Windows.Documents;
    using System.Windows.Controls;

    #endregion Using

    public partial class StarterGolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Details View Properties and Command

        /// <summary>
        /// Choosing a customer for slot one copies its name, IDs, email and mobile number into the
        /// slot-one fields. A null value is stored and announced, but the previously copied fields
        /// are left as they were. The name is first and last name joined by one space, so "Ann" and
        /// "Lee" give "Ann Lee". Null IDs stay null, and any other ID goes through Convert.ToInt64.
        /// </summary>
        public CustomerData SelectedCustomer1
        {
            get => _SelectedCustomer1;
            set
            {
                _SelectedCustomer1 = value;
                RaisePropertyChanged(nameof(SelectedCustomer1));
                if (value != null)
                {
                    this.CustomerName1 = value.FirstName + " " + value.LastName;
                    this.CustomerId1 = value.CustomerId == null ? (long?)null : Convert.ToInt64(value.CustomerId);
                    this.Email1 = value.Email;
                    this.MobileNo1 = value.MobileNo;
                    this.GolferId = value.GolferID == null ? (long?)null : Convert.ToInt64(value.GolferID);
                }
            }
        }

        /// <summary>
        /// Mirrors SelectedCustomer1 for the second slot. Both setters write the same GolferId, so
        /// the golfer ID reflects whichever customer was assigned last.
        /// </summary>
        public CustomerData SelectedCustomer2
        {
            get => _SelectedCustomer2;
            set
            {
                _SelectedCustomer2 = value;
                RaisePropertyChanged(nameof(SelectedCustomer2));
                if (value != null)
                {
                    this.CustomerName2 = value.FirstName + " " + value.LastName;
                    this.CustomerId2 = value.CustomerId == null ? (long?)null : Convert.ToInt64(value.CustomerId);
                    this.Email2 = value.Email;
                    this.MobileNo2 = value.MobileNo;
                    this.GolferId = value.GolferID == null ? (long?)null : Convert.ToInt64(value.GolferID);
                }
            }
        }

        /// <summary>
        /// These enable flags all start true. IsDownloadEnable is driven through its property by
        /// OnDownloadGolfOutingInvoice, which sets it to false while a download runs.
        /// </summary>
        private bool isSendEnable = true;

        private bool isDownloadEnable = true;
        private bool isSaveEnable = true;
        private bool isInstructionSaveEnable = true;
        /// <summary>
        /// Page and hole-group scratch state start at page 1 and an empty list.
        /// </summary>
        private int _currentPage = 1;
        private List<string> selectedHoleGroupTempString = new List<string>();
        public long? CustomerId1
        {
            get => customerId1;
            set
            {
                customerId1 = value;
                RaisePropertyChanged(nameof(CustomerId1));
            }
        }

        public long? CustomerId2
        {
            get => customerId2;
            set
            {
                customerId2 = value;
                RaisePropertyChanged(nameof(CustomerId2));
            }
        }

        public long? GolferId
        {
            get => golferId;
            set
            {
                golferId = value;
                RaisePropertyChanged(nameof(GolferId));
            }
        }

        /// <summary>
        /// Unlike most setters here, first and last name also mark the view model dirty, so editing
        /// them counts as an unsaved change.
        /// </summary>
        public string FirstName { get => _FirstName; set { _FirstName = value; RaisePropertyChanged(nameof(FirstName)); isDirty = true; } }

        public string LastName { get => _LastName; set { _LastName = value; RaisePropertyChanged(nameof(LastName)); isDirty = true; } }

        public int? Sequence1
        {
            get => sequence1;
            set
            {
                sequence1 = value;
                RaisePropertyChanged(nameof(Sequence1));
            }
        }

        public int? Sequence2
        {
            get => sequence2;
            set
            {
                sequence2 = value;
                RaisePropertyChanged(nameof(Sequence2));
            }
        }


        /// <summary>
        /// Starts true, so a new view model reports the event as finalized until something sets it
        /// otherwise.
        /// </summary>
        private bool isEventFinalize = true;
        public bool IsEventFinalize
        {
            get => isEventFinalize;
            set
            {
                isEventFinalize = value;
                RaisePropertyChanged(nameof(IsEventFinalize));
            }
        }

        public CustomerProfile CustomerProfileDetails
        {
            get => customerProfileDetails;
            set
            {
                customerProfileDetails = value;
                RaisePropertyChanged(nameof(CustomerProfileDetails));
            }
        }

        public int? TypeOfGolfers
        {
            get
            {
                return typeOfGolfers;
            }
            set
            {
                this.typeOfGolfers = value;
                RaisePropertyChanged(nameof(TypeOfGolfers));
            }
        }

        public ObservableCollection<GolfleagueFeeType> GolfleagueFeeTypesList { get => golfleagueFeeTypesList; set { golfleagueFeeTypesList = value; RaisePropertyChanged(nameof(GolfleagueFeeTypesList)); } }

        public GolferDetailRootObject GolfLeagueGolfer { get => golfLeagueGolfer; set { golfLeagueGolfer = value; RaisePropertyChanged(nameof(GolfLeagueGolfer)); } }

        public decimal Applied { get => _Applied; set { _Applied = value; RaisePropertyChanged(nameof(Applied)); } }

        public decimal Liability { get => _Liability; set { _Liability = value; RaisePropertyChanged(nameof(Liability)); } }

        public string GolfOutingEventTitle { get => _GolfOutingEventTitle; set { _GolfOutingEventTitle = value; RaisePropertyChanged(nameof(GolfOutingEventTitle)); } }

        public ObservableCollection<TeesheetResourceTypes> HoleGroupResources { get => _HoleGroupResources; set { _HoleGroupResources = value; RaisePropertyChanged(nameof(HoleGroupResources)); } }

        public ObservableCollection<TeesheetResourceTypes> SelectedHole { get => _selectedHole; set { _selectedHole = value; RaisePropertyChanged(nameof(SelectedHole)); } }

        #endregion

        #region Schedule and Waitlist Tab

        /// <summary>
        /// Selecting the schedule tab triggers LoadSchedule before the change is announced.
        /// Deselecting it only stores and announces the value, so the schedule loads again each
        /// time the tab becomes selected.
        /// </summary>
        public bool IsScheduleSelected1
        {
            get => _isScheduleSelected1;

            set
            {
                _isScheduleSelected1 = value;


                if (_isScheduleSelected1)
                {
                    LoadSchedule();
                }
                RaisePropertyChanged(nameof(IsScheduleSelected1));
            }
        }

        public ObservableCollection<GolfLeagueScheduleData> SchedulesList
        {
            get => _schedulesList;
            set
            {
                _schedulesList = value;
                RaisePropertyChanged(nameof(SchedulesList));
            }
        }

        #endregion
        #region Menu Payment

        public ObservableCollection<InventoryProducts> ListOfSearchItem { get => _ListOfSearchItem; set { _ListOfSearchItem = value; RaisePropertyChanged(nameof(ListOfSearchItem)); } }
        /// <summary>
        /// Picking a searched menu item first clears the price and quantity. It then syncs the menu
        /// cascades to the item by sub-department, category and product ID, and replaces
        /// SelectedMenuItem with a fresh empty entry. Any lookup with no matching ID yields null
        /// through FirstOrDefault. When the value is null, price stays null and quantity stays 0.
        /// </summary>
        public InventoryProducts SelectedSearchedMenuItem
        {
            get => _SelectedSearchedMenuItem;
            set
            {
                _SelectedSearchedMenuItem = value;
                SellingPrice = null;
                Quantity = 0;
                if (_SelectedSearchedMenuItem != null)
                {

                    SelectedMenuSubDepartment = MenuSubDepartment.FirstOrDefault(x => x.ID == _SelectedSearchedMenuItem.SubDepartmentId);
                    SelectedMenuCategory = MenuCategory.FirstOrDefault(x => x.ID == _SelectedSearchedMenuItem.CategoryId);
                    SelectedMenuItem = new EventProductsClass { };
                    SellingPrice = _SelectedSearchedMenuItem.SellingPrice;
                    Quantity = 0;
                    // The product is selected last, after the price has been taken from the
                    // searched item.
                    SelectedMenuProduct = MenuProduct.FirstOrDefault(x => x.ID == _SelectedSearchedMenuItem.ID);
                }
                else
                {
                    SellingPrice = null;
                    Quantity = 0;
                }
                RaisePropertyChanged(nameof(SelectedSearchedMenuItem));
            }
        }

        /// <summary>
        /// Add-on counterpart of SelectedSearchedMenuItem. The department is matched by its Name
        /// string, while sub-department, category and product are matched by ID. The setter also
        /// starts SelectedEvent as a fresh empty entry.
        /// </summary>
        public InventoryProducts SelectedSearchedAddOnsMenuItem
        {
            get => _SelectedSearchedAddOnsMenuItem;
            set
            {
                _SelectedSearchedAddOnsMenuItem = value;
                SellingPriceAddOns = null;
                QuantityAddOns = 0;
                if (_SelectedSearchedAddOnsMenuItem != null)
                {
                    SelectedAddOnsDepartment = Department.FirstOrDefault(x => x.Name == _SelectedSearchedAddOnsMenuItem.Department);
                    SelectedAddOnsSubDepartment = SubDepartment.FirstOrDefault(x => x.ID == _SelectedSearchedAddOnsMenuItem.SubDepartmentId);
                    SelectedAddOnsCategory = Category.FirstOrDefault(x => x.ID == _SelectedSearchedAddOnsMenuItem.CategoryId);
                    SelectedEvent = new EventProductsClass { };
                    SellingPriceAddOns = _SelectedSearchedAddOnsMenuItem.SellingPrice;
                    QuantityAddOns = 0;
                    SelectedAddOnsProduct = Product.FirstOrDefault(x => x.ID == _SelectedSearchedAddOnsMenuItem.ID);
                }
                else
                {
                    SellingPriceAddOns = null;
                    QuantityAddOns = 0;
                }
                RaisePropertyChanged(nameof(SelectedSearchedAddOnsMenuItem));
            }
        }
        #endregion
        #region Constructor

        /// <summary>
        /// MEF calls this constructor with the event to edit and the event aggregator. When the
        /// event has customers, the edit load is started and the title switches to edit mode.
        /// Otherwise the form stays in add mode.
        /// </summary>
        [ImportingConstructor]
        public StarterGolfOutingAddNewEventViewModel(BanquetEvent eventobj, IEventAggregator EventAggregator)
        {
            this.EventAggregator = EventAggregator;
            if (eventobj != null)
            {
                Eventobj = eventobj;
                if (Eventobj.Customers != null)
                {

                    // LoadOnEdit only issues the request here. Its fields are filled later, when
                    // the response arrives.
                    LoadOnEdit(Eventobj);
                    GolfOutingEventTitle = "EDIT GOLF OUTING EVENT";
                }

            }

            // Import hooks are run by hand here, before the collections below are created and
            // before eventobj.Gratuity is copied.
            this.OnImportsSatisfied();
            this.Gratuity = eventobj.Gratuity;

            // The collections must exist before Load runs, because Load adds entries to MealType
            // and both gratuity lists.
            this.BanquetInstructions = new ObservableCollection<BanquetInstruction>();
            this.BanquetMenus = new ObservableCollection<BanquetMenu>();
            this.MenuItems = new ObservableCollection<MenuItem>();
            this.MenuItems1 = new ObservableCollection<MenuItem>();
            this.MenuItems2 = new ObservableCollection<MenuItem>();
            this.MenuItems3 = new ObservableCollection<MenuItem>();
            this.BanquetAmenities = new ObservableCollection<BanquetAmenities>();
            this.CustomerList = new ObservableCollection<GF_Customer>();
            this.EventActivities = new ObservableCollection<EventActivity>();
            this.MealType = new ObservableCollection<string>();
            this.GratuityApplicable = new ObservableCollection<string>();
            this.GratuityApplicableAddOns = new ObservableCollection<string>();
            this.InstructionsCollection = new ObservableCollection<string>();


            this.Load();
            this.InitCommand();
            DeleteInstructionVisibility = Visibility.Collapsed;


            IsValidInputForMenuRate = true;
            IsValidInputForAddonRate = true;
            // Hole options are built after the edit request is issued. The edit callback queues
            // its UI update with BeginInvoke, so when construction runs on the dispatcher thread,
            // that update runs only after this constructor finishes and can see the filled list.
            this.LoadHolesSelection();
            GenerateOnlinePaymentLink();
        }

        /// <summary>
        /// Records the event ID as BEO_NO, resets GolfEvent and asks the server for the outing's
        /// golfer detail data. The callback treats the response three ways: Unauthorized logs the
        /// user out, OK deserializes the body and fills the form on the UI thread, and any other
        /// status shows a generic error. Only the OK path clears IsBusy.
        /// </summary>
        private void LoadOnEdit(BanquetEvent eventObj)
        {
            BEO_NO = eventObj.ID;

            GolfEvent = new BanquetEvent();
            POSDataAccess.GetGolfOutingGolfersDetailData(eventObj.ID, (responseOnEdit) =>
            {
                if (responseOnEdit.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }

                if (responseOnEdit.StatusCode == HttpStatusCode.OK)
                {
                    // The response may arrive off the UI thread, so every bound property is
                    // assigned inside a dispatcher callback.
                    Application.Current.Dispatcher.BeginInvoke(
                  new Action(() =>
                  {
                      GolfOutingEditResponseBody GE = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfOutingEditResponseBody>(responseOnEdit.Content);
                      GolfEvent = GE.Record.Event;
                      this.Booking_Date = GolfEvent.StartDate;
                      EditCustomerList = new ObservableCollection<GF_Customer>(GolfEvent.Customers);
                      EditBanquetProfile = GolfEvent.EventBanquetProfile;
                      EventTitle = GolfEvent.Title;
                      EventStartDate = GolfEvent.StartDate;
                      EventEndDate = GolfEvent.EndDate;
                      EventStartTime = GolfEvent.StartTime;
                      EventEndTime = GolfEvent.EndTime;
                      EventType = GolfEvent.Type;
                      EventStatus = GolfEvent.Status;
                      ConfirmationStatus = GolfEvent.ConfirmationStatus;
                      EventVenue = GolfEvent.Venue;
                      Gratuity = GolfEvent.Gratuity;
                      TaxExempt = GolfEvent.IsTaxExempt;

                      // A hole group is ticked when the saved HoleGroups text, lowercased,
                      // contains its key. For example, "Front,Back" becomes "front,back", which
                      // ticks both the "front" and "back" options. A missing profile or null
                      // HoleGroups leaves every option unticked.
                      foreach (var item in HoleGroupResources)
                      {
                          if (GE.Record.Event?.GolfOutingProfile?.HoleGroups != null && GE.Record.Event.GolfOutingProfile.HoleGroups.ToLower().Contains(item.Key))
                          {
                              item.IsSelected = true;
                          }

                      }
                      // Guest counts, amounts and account manager are copied only when the event
                      // has a banquet profile. Otherwise those fields keep their current values.
                      if (EditBanquetProfile != null)
                      {
                          this.PreliminaryGuestCount = EditBanquetProfile.PreliminaryGuestCount;
                          this.FinalGuestCount = EditBanquetProfile.FinalGuestCount;
                          this.GuestCountVerified = EditBanquetProfile.GuestCountVerified;
                          this.DepositedAmount = EditBanquetProfile.DepositedAmount;
                          this.BalanceAmount = EditBanquetProfile.BalanceAmount;
                          this.AccountManager = EditBanquetProfile.AccountManager;
                      }

                      // Activity titles are matched case-sensitively against four fixed names. Any
                      // other title, including an unexpected one, fills the dinner location and
                      // amount. If several activities share a title, the later one overwrites the
                      // earlier.
                      foreach (var item in GolfEvent.EventActivities)
                      {
                          if (item.Title == "REGISTRATION")
                          {
                              RegistrationLocation = item.Location;
                              RegistrationAmount = item.Amount;
                          }
                          else if (item.Title == "PRIZE")
                          {
                              PrizeLocation = item.Location;
                              PrizeAmount = item.Amount;
                          }
                          else if (item.Title == "BREAKFAST")
                          {
                              BreakFastLocation = item.Location;
                              BreakFastAmount = item.Amount;
                          }
                          else if (item.Title == "LUNCH")
                          {
                              LunchLocation = item.Location;
                              LunchAmount = item.Amount;
                          }
                          else
                          {
                              DinnerLocation = item.Location;
                              DinnerAmount = item.Amount;
                          }
                      }

                      // Distributes the event's customers between the two slots. The first
                      // customer with Sequence 1 (a null Sequence counts as 0) takes slot one.
                      // Every other customer is written to slot two, so the last one wins. For
                      // example, sequences [2, 1] put the first customer in slot two and the
                      // second in slot one. Sequences [1, 2, 3] put the first in slot one and the
                      // third in slot two.
                      foreach (var item in EditCustomerList)
                      {
                          if (EditCustomer1 == null)
                          {
                              if (item.Sequence.GetValueOrDefault() == 1)
                              {
                                  EditCustomer1 = item;
                                  // Slot-one and slot-two IDs come from Convert.ToInt64 on the
                                  // customer's ID, which throws if the ID is not numeric.
                                  this.CustomerId1 = Convert.ToInt64(EditCustomer1.ID);
                                  this.CustomerName1 = EditCustomer1.Name;
                                  this.Address1 = EditCustomer1.Address;
                                  this.Email1 = EditCustomer1.Email;
                                  this.MobileNo1 = EditCustomer1.MobileNo;
                                  this.Sequence1 = EditCustomer1.Sequence;
                              }
                              else
                              {
                                  EditCustomer2 = item;
                                  this.CustomerId2 = Convert.ToInt64(EditCustomer2.ID);
                                  this.CustomerName2 = EditCustomer2.Name;
                                  this.Address2 = EditCustomer2.Address;
                                  this.Email2 = EditCustomer2.Email;
                                  this.MobileNo2 = EditCustomer2.MobileNo;
                                  this.Sequence2 = EditCustomer2.Sequence;
                              }

                          }
                          else
                          {
                              EditCustomer2 = item;
                              this.CustomerId2 = Convert.ToInt64(EditCustomer2.ID);
                              this.CustomerName2 = EditCustomer2.Name;
                              this.Address2 = EditCustomer2.Address;
                              this.Email2 = EditCustomer2.Email;
                              this.MobileNo2 = EditCustomer2.MobileNo;
                              this.Sequence2 = EditCustomer2.Sequence;
                          }
                      }

                      this.IsBusy = false;
                  }), new object[0]);
                    return;
                }


                // Reached for any status other than OK or Unauthorized.
                MessageBox.Show("Something went wrong");
            });
        }
        #endregion

        #region View Loaded

        /// <summary>
        /// Bound to ViewLoadedCommand but does nothing when the view loads.
        /// </summary>
        private void ViewLoaded() { }

        #endregion View Loaded

        #region Implement Event Interface

        /// <summary>
        /// Fills the fixed meal and gratuity choices. It appends without clearing, so it relies on
        /// the constructor having just created empty collections.
        /// </summary>
        private void Load()
        {
            MealType.Add("Breakfast");
            MealType.Add("Lunch");
            MealType.Add("Dinner");
            GratuityApplicable.Add("Yes");
            GratuityApplicable.Add("No");
            GratuityApplicableAddOns.Add("Yes");
            GratuityApplicableAddOns.Add("No");

        }

        /// <summary>
        /// Rebuilds the hole-group options from the TeeSheetResource setting, using the configured
        /// display names for front, middle and back. Only the three exact strings "Front", "Front
        /// and Back" and "Front Middle and Back" add options. Any other non-null value leaves the
        /// list empty. A null setting defaults to front and back.
        /// </summary>
        private void LoadHolesSelection()
        {
            // Assigning a new collection replaces any previous one and raises the change
            // notification for bindings.
            this.HoleGroupResources = new ObservableCollection<TeesheetResourceTypes>();
            if (ApplicationData.Instance.Settings.TeeSheetResource != null)
            {
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front")
                {
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "front", Value = ApplicationData.Instance.Settings.Front });
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front and Back")
                {
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "front", Value = ApplicationData.Instance.Settings.Front });
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "back", Value = ApplicationData.Instance.Settings.Back });
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front Middle and Back")
                {
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "front", Value = ApplicationData.Instance.Settings.Front });
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "middle", Value = ApplicationData.Instance.Settings.Middle });
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "back", Value = ApplicationData.Instance.Settings.Back });
                }
            }
            else
            {
                HoleGroupResources.Add(new TeesheetResourceTypes { Key = "front", Value = ApplicationData.Instance.Settings.Front });
                HoleGroupResources.Add(new TeesheetResourceTypes { Key = "back", Value = ApplicationData.Instance.Settings.Back });
            }


        }



        #region Command Method

        /// <summary>
        /// Binds every view command to its handler. Parameterized commands take the clicked row or
        /// view element as object, or as GolfLeagueScheduleData for schedule edit and cancel. It
        /// finishes by filling the status choices.
        /// </summary>
        private void InitCommand()
        {
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.SaveGolfOutingEventDetailsCommand = new DelegateCommand(this.OnSaveGolfOutingEventDetails);
            this.SaveGolflerDetailCommand = new DelegateCommand(this.OnSaveGolflerDetail);
            this.EditGolflerDetailCommand = new DelegateCommand(this.OnEditGolflerDetail);
            this.DeleteGolflerDetailCommand = new DelegateCommand(this.OnDeleteGolflerDetail);
            this.SaveFunctionSheetCommand = new DelegateCommand<object>(this.OnSaveFunctionSheet);
            TextChangedCommand = new DelegateCommand(OnTextChanged);
            TextChangedMenuCommand = new DelegateCommand(OnTextMenuChanged);
            AddToSheetCommand = new DelegateCommand(OnAddToSheet);
            EditEventItemCommand = new DelegateCommand<object>(OnEditEventItem);
            DeleteEventItemCommand = new DelegateCommand<object>(OnDeleteEventItem);
            AddToSheetAddOnsCommand = new DelegateCommand(OnAddToSheetAddOns);
            TextChangedAddOnsCommand = new DelegateCommand(OnTextAddOnsChanged);
            TextChangedTotalCostAddOnsCommand = new DelegateCommand(OnTextTextChangedTotalCostAddOnsChanged);
            EditAddOnsEventItemCommand = new DelegateCommand<object>(OnEditAddOnsEventItem);
            DeleteAddOnsEventItemCommand = new DelegateCommand<object>(OnDeleteAddOnsEventItem);
            AddAttachmentCommand = new DelegateCommand(OnAddAttachment);
            SaveInstructionCommand = new DelegateCommand(OnSaveInstruction);
            AddCommentCommand = new DelegateCommand(OnAddComment);
            DownloadFunctionSheetCommand = new DelegateCommand(OnDownloadFunctionSheet);
            OpenManageDepartmentCommand = new DelegateCommand(OnOpenManageDepartment);
            this.AddNewDepartmentCommand = new DelegateCommand(OnAddNewDepartment);
            this.RemoveDepartmentCommand = new DelegateCommand(OnRemoveDepartment);
            UpdateGolfOutingEventDetailsCommand = new DelegateCommand(OnUpdateGolfOutingEventDetails);
            DeleteAttachmentCommand = new DelegateCommand<object>(OnDeleteAttachment);
            DownloadAttachmentCommand = new DelegateCommand<object>(OnDownloadAttachment);
            DownloadGolfOutingEventCommand = new DelegateCommand(OnDownloadGolfOutingEvent);
            EventPaymentCommand = new DelegateCommand(OnEventPayment);
            FinalPaymentCommand = new DelegateCommand(OnFinalPayment);
            OpenSearchFirstCustomerPopupCommand = new DelegateCommand(OpenFirstSearchCustomerPopup);
            OpenSearchSecondCustomerPopupCommand = new DelegateCommand(OpenSecondSearchCustomerPopup);
            DeletedSecondCustomerCommand = new DelegateCommand(DeletedSecondCustomer);
            OpenAddFirstCustomerPopupCommand = new DelegateCommand(OpenFirstAddCustomer);
            OpenAddSecondCustomerPopupCommand = new DelegateCommand(OpenSecondAddCustomer);
            this.SubmitCommand = new DelegateCommand(OnSubmit);
            this.SaveGolflerCommand = new DelegateCommand(OnSaveGolfler);
            this.ClearCommand = new DelegateCommand<object>(OnClear);
            this.DownloadBanquetManagerEventInvocieCommand = new DelegateCommand(OnDownloadGolfOutingInvoice);
            this.ViewCustomerProfileCommand = new DelegateCommand<object>(ViewCustomerProfile);
            ViewCustomerProfileCommandSecond = new DelegateCommand<object>(ViewCustomerProfileSecond);
            EmailGolfOutingEventInvoiceCommand = new DelegateCommand(EmailGolfOutingEventInvoice);
            CheckedHolesSelectionCommand = new DelegateCommand(CheckedHolesSelection);

            RestcEventScheduleCommand = new DelegateCommand(OnResetEventSchedule);
            EditEventScheduleCommand = new DelegateCommand<GolfLeagueScheduleData>(OnEditEventSchedule);
            SaveEventScheduleCommand = new DelegateCommand<object>(OnSaveEventSchedule);
            CancelEventScheduleCommand = new DelegateCommand<GolfLeagueScheduleData>(OnCancelEventSchedule);

            this.StatusGet();



        }
        /// <summary>
        /// Recreates the status choices as "Tentative" and "Confirmed", replacing any previous
        /// list.
        /// </summary>
        public void StatusGet()
        {
            Status = new ObservableCollection<string>();
            Status.Add("Tentative");
            Status.Add("Confirmed");
        }
        #endregion


        /// <summary>
        /// Downloads the current event's invoice as a PDF into the Downloads folder under the user
        /// profile and opens it when finished. The download button is disabled until the completion
        /// handler runs. The web request is started through the dispatcher, with the API key, user
        /// token and POS version headers attached.
        /// </summary>
        private void OnDownloadGolfOutingInvoice()
        {
            string pathDownload;
            string url;
            IsDownloadEnable = false;
            try
            {
                string downloadsPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                pathDownload = Path.Combine(downloadsPath, "Downloads");
                // The file name gets a timestamp suffix (day, month, two-digit year, 12-hour hour,
                // minutes, seconds), so repeated downloads get distinct names. Because the hour
                // has no AM/PM marker, two downloads twelve hours apart within the same day
                // produce the same name.
                pathDownload = pathDownload + "\\Event Invoice Download" + DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";
                // The invoice is requested by the event's ID as a query parameter.
                url = RestConfig.EndPoint + RestConfig.BanquetEventsdownloadInvoice + "?id=" + this.Eventobj.ID;
                IsBusy = true;
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        using (WebClient webClient = new WebClient())
                        {
                            webClient.Headers.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                            webClient.Headers.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                            webClient.Headers.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
                            // The handler clears the busy flag and, on success, alerts the user and
                            // opens the saved PDF with the system's default handler for that file type.
                            webClient.DownloadFileCompleted += new AsyncCompletedEventHandler((object sender, AsyncCompletedEventArgs e) =>
                            {
                                IsBusy = false;
                                if (e.Error == null && !e.Cancelled)
                                {
                                    AlertManager.ShowAlert("download complete");
                                    System.Diagnostics.Process.Start(pathDownload);
                                }
                                else
                                {
                                    MessageBox.Show("Something went wrong");
                                }
                                // Runs after both success and failure, so the download button is
                                // always re-enabled once the transfer ends.
                                IsDownloadEnable = true;
                            });

                            webClient.DownloadFileAsync(new Uri(url), pathDownload);

                        }
                    }), new object[] { });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Composes the online payment link from the configured client key and the event's ID. It
        /// reads Eventobj.ID, so it needs the event set by the constructor.
        /// </summary>
        public void GenerateOnlinePaymentLink()
        {
            // The lowercased current version is split on '@' into Client, but only the client key
            // below is used in building the link.
            string[] Client = ApplicationData.Instance.CurrentVersion.ToLower().Split('@');
            string stagingOrProduction = RestConfig.ClientKey;

            OnlinePaymentLink = @"https://iframes-" + stagingOrProduction + ".paymentportal.example/eventpayment/" + this.Eventobj.ID;
        }
        #endregion
    }
}
