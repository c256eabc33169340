/*
 * Holds the bindable state behind the event editor's tabs: meals, menus, add-ons, customers,
 * balances, schedules, timeline items and close, reopen and revenue flags. Each setter stores its
 * value and then raises a change notification with the property's name as a string, so a renamed
 * property must have its string updated too or bound views stop refreshing. A few setters do more
 * than store. Setting a tab flag such as attachments, communication, function sheet or schedule to
 * true triggers a load before that flag's notification is raised. Choosing a customer copies its
 * contact fields into separate properties, and choosing a searched menu or add-on item resets the
 * price and quantity and then re-aligns the department, category and product selections. FirstName
 * and LastName also mark the form dirty.
 */
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Events;
using Microsoft.Win32;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using POSApp.Views;
using POSApp.Views.EventManager;
using POSApp.Views.Settings;
using PusherClient;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Drawing.Printing;
using System.Linq;
using System.Transactions;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;

using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;


namespace POSApp.ViewModels.EventManager
{
    public partial class ActivityOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Properties

        #region ADD NEW Tab
        /// <summary>
        /// Free-text instruction. Like most properties here it raises a notification on every
        /// assignment, even when the new value equals the old one.
        /// </summary>
        public string Instruction
        {
            get
            {
                return instruction;
            }
            set
            {
                instruction = value;
                RaisePropertyChanged("Instruction");
            }
        }
        /// <summary>
        /// Tab flag for attachments. Assigning true calls LoadAttachmentsCollection on every
        /// assignment, even if the flag was already true, so each reselection reloads. Assigning
        /// false only notifies and leaves the last loaded attachments in place.
        /// </summary>
        public bool IsAttachmentSelected
        {
            get
            {
                return isAttachmentSelected;
            }
            set
            {
                isAttachmentSelected = value;
                if (isAttachmentSelected)
                {
                    // The load runs before the notification, so handlers of IsAttachmentSelected
                    // see the refreshed attachments rather than the old ones.
                    LoadAttachmentsCollection();
                }

                RaisePropertyChanged("IsAttachmentSelected");
            }
        }
        public string SelectedPath
        {
            get { return _selectedPath; }
            set
            {
                _selectedPath = value;
                RaisePropertyChanged("SelectedPath");
            }
        }
        /// <summary>
        /// Tab flag for communication. When set to true, the page is reset to 1 and the list is
        /// replaced with a new empty collection before CommunicationListPopulate runs. The populate
        /// call therefore starts from the first page with nothing left over from an earlier visit.
        /// </summary>
        public bool IsCommunicationSelected
        {
            get
            {
                return isCommunicationSelected;
            }
            set
            {
                isCommunicationSelected = value;
                if (isCommunicationSelected)
                {
                    // Must come before the populate call, which runs with whatever CurrentPage
                    // holds at that point.
                    CurrentPage = 1;
                    CommunicationList = new ObservableCollection<EventMessages>();
                    CommunicationListPopulate();
                }
                RaisePropertyChanged("IsCommunicationSelected");
            }
        }
        /// <summary>
        /// Replacing the whole collection raises this notification so bindings switch to the new
        /// instance. Adding items to an existing instance is reported by ObservableCollection
        /// itself.
        /// </summary>
        public ObservableCollection<EventMessages> CommunicationList
        {
            get { return communicationList; }
            set
            {
                communicationList = value;
                RaisePropertyChanged("CommunicationList");
            }
        }
        public string CommentForCommunication
        {
            get { return commentForCommunication; }
            set
            {
                commentForCommunication = value;
                RaisePropertyChanged("CommentForCommunication");
            }
        }
        /// <summary>
        /// Stored as given, with no check against CurrentPage. Keeping the two consistent is up to
        /// whoever assigns them.
        /// </summary>
        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;

                RaisePropertyChanged("TotalPages");
            }
        }
        /// <summary>
        /// Not clamped to the 1..TotalPages range. The communication tab flag resets it to 1 each
        /// time that tab is selected.
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;

                RaisePropertyChanged("CurrentPage");
            }
        }
        /// <summary>
        /// Tab flag for the function sheet. Setting it to true gives the lunch, dinner and
        /// breakfast collections fresh empty instances and then calls LoadFunctionSheet, so the
        /// loader always fills new lists. Each of the three replacements raises its own
        /// notification before the load starts.
        /// </summary>
        public bool IsFunctionSheetSelected
        {
            get
            {
                return isFunctionSheetSelected;
            }
            set
            {
                isFunctionSheetSelected = value;
                if (isFunctionSheetSelected)
                {
                    FunctionSheetLunchCollection = new ObservableCollection<EventProductsClass>();
                    FunctionSheetDinnerCollection = new ObservableCollection<EventProductsClass>();
                    FunctionSheetBreakfastCollection = new ObservableCollection<EventProductsClass>();
                    LoadFunctionSheet();
                }

                RaisePropertyChanged("IsFunctionSheetSelected");
            }
        }
        /// <summary>
        /// Meal-type groupings of products for the event menu. The setter swaps the whole
        /// collection.
        /// </summary>
        public ObservableCollection<MealTypeProducts> EventMenuList
        {
            get { return eventMenuList; }
            set
            {
                eventMenuList = value;
                RaisePropertyChanged("EventMenuList");
            }
        }
        /// <summary>
        /// Function-sheet menu lines. Their element type is the same as the per-meal collections
        /// below.
        /// </summary>
        public ObservableCollection<EventProductsClass> FunctionSheetMenuItemList
        {
            get { return functionSheetMenuItemList; }
            set
            {
                functionSheetMenuItemList = value;
                RaisePropertyChanged("FunctionSheetMenuItemList");
            }
        }
        /// <summary>
        /// Instructions shown on the function sheet. They are kept separately from the single
        /// Instruction string above.
        /// </summary>
        public ObservableCollection<EventInstructions> FunctionSheetInstructionsList
        {
            get { return functionSheetInstructionsList; }
            set
            {
                functionSheetInstructionsList = value;
                RaisePropertyChanged("FunctionSheetInstructionsList");
            }
        }
        /// <summary>
        /// Meal-type groupings for the function sheet. They use the same element type as
        /// EventMenuList but are held in a separate field, so setting one does not change the
        /// other.
        /// </summary>
        public ObservableCollection<MealTypeProducts> FunctionSheetMeals
        {
            get { return functionSheetMeals; }
            set
            {
                functionSheetMeals = value;
                RaisePropertyChanged("FunctionSheetMeals");
            }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetMenus
        {
            get { return functionSheetMenus; }
            set
            {
                functionSheetMenus = value;
                RaisePropertyChanged("FunctionSheetMenus");
            }
        }
        /// <summary>
        /// One of three per-meal collections that IsFunctionSheetSelected recreates before loading.
        /// An instance held elsewhere goes stale after that recreation.
        /// </summary>
        public ObservableCollection<EventProductsClass> FunctionSheetLunchCollection
        {
            get { return functionSheetLunchCollection; }
            set
            {
                functionSheetLunchCollection = value;
                RaisePropertyChanged("FunctionSheetLunchCollection");
            }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetDinnerCollection
        {
            get { return functionSheetDinnerCollection; }
            set
            {
                functionSheetDinnerCollection = value;
                RaisePropertyChanged("FunctionSheetDinnerCollection");
            }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetBreakfastCollection
        {
            get { return functionSheetBreakfastCollection; }
            set
            {
                functionSheetBreakfastCollection = value;
                RaisePropertyChanged("FunctionSheetBreakfastCollection");
            }
        }
        /// <summary>
        /// Add-on groupings for the function sheet, typed by add-on type rather than by meal type.
        /// </summary>
        public ObservableCollection<AddOnTypeProducts> FunctionSheetAddOns
        {
            get { return functionSheetAddOns; }
            set
            {
                functionSheetAddOns = value;
                RaisePropertyChanged("FunctionSheetAddOns");
            }
        }
        public Clubhouse CourseDetails
        {
            get { return courseDetails; }
            set
            {
                courseDetails = value;
                RaisePropertyChanged("CourseDetails");
            }
        }
        /// <summary>
        /// Banquet profile shown on the function sheet. It is independent of EditBanquetProfile
        /// further down, although both have the same type.
        /// </summary>
        public GF_EventBanquetProfile FunctionSheetBanquetProfile
        {
            get { return functionSheetBanquetProfile; }
            set
            {
                functionSheetBanquetProfile = value;
                RaisePropertyChanged("FunctionSheetBanquetProfile");
            }
        }
        public EventDetail FunctionSheetEventDetail
        {
            get
            {
                return functionSheetEventDetail;
            }
            set
            {
                functionSheetEventDetail = value;
                RaisePropertyChanged("FunctionSheetEventDetail");
            }
        }
        /// <summary>
        /// GolfEvent and Eventobj have the same type but separate fields. Assigning one never
        /// updates the other.
        /// </summary>
        public BanquetEvent GolfEvent
        {
            get { return golfEvent; }
            set
            {
                golfEvent = value;
                RaisePropertyChanged("GolfEvent");
            }
        }
        /// <summary>
        /// Collection form of the function-sheet customer. FunctionSheetSingleCustomer holds a
        /// single UserModel and is not derived from this list.
        /// </summary>
        public ObservableCollection<UserModel> FunctionSheetCustomer
        {
            get { return functionSheetCustomer; }
            set
            {
                functionSheetCustomer = value;
                RaisePropertyChanged("FunctionSheetCustomer");
            }
        }
        public UserModel FunctionSheetSingleCustomer
        {
            get { return functionSheetSingleCustomer; }
            set
            {
                functionSheetSingleCustomer = value;
                RaisePropertyChanged("FunctionSheetSingleCustomer");
            }
        }
        public BanquetEvent Eventobj
        {
            get
            {
                return eventobj;
            }
            set
            {
                eventobj = value;
                RaisePropertyChanged("Eventobj");
            }
        }
        /// <summary>
        /// Customer list for the edit path. EditCustomer1 and EditCustomer2 are separate holders
        /// and are not drawn from this collection by any code here.
        /// </summary>
        public ObservableCollection<GF_Customer> EditCustomerList
        {
            get
            {
                return editCustomerList;
            }
            set
            {
                editCustomerList = value;
                RaisePropertyChanged("EditCustomerList");
            }
        }
        public GF_EventBanquetProfile EditBanquetProfile
        {
            get
            {
                return editBanquetProfile;
            }
            set
            {
                editBanquetProfile = value;
                RaisePropertyChanged("EditBanquetProfile");
            }
        }
        public GF_Customer EditCustomer1
        {
            get
            {
                return editCustomer1;
            }
            set
            {
                editCustomer1 = value;
                RaisePropertyChanged("EditCustomer1");
            }
        }
        public GF_Customer EditCustomer2
        {
            get
            {
                return editCustomer2;
            }
            set
            {
                editCustomer2 = value;
                RaisePropertyChanged("EditCustomer2");
            }
        }

        /// <summary>
        /// Registration and the three meal strings below are plain text holders with no parsing or
        /// validation in their setters.
        /// </summary>
        public string Registration
        {
            get
            {
                return registration;
            }
            set
            {
                registration = value;
                RaisePropertyChanged("Registration");
            }
        }
        public string Breakfast
        {
            get
            {
                return breakfast;
            }
            set
            {
                breakfast = value;
                RaisePropertyChanged("Breakfast");
            }
        }
        public string Lunch
        {
            get
            {
                return lunch;
            }
            set
            {
                lunch = value;
                RaisePropertyChanged("Lunch");
            }
        }
        public string Dinner
        {
            get
            {
                return dinner;
            }
            set
            {
                dinner = value;
                RaisePropertyChanged("Dinner");
            }
        }

        /// <summary>
        /// Declared here but not raised by any setter in this part of the class.
        /// </summary>
        public event EventHandler AfterEdit;
        /// <summary>
        /// A Visibility value that a view can bind directly. The close, reopen and post-revenue
        /// visibility properties further down are bool instead.
        /// </summary>
        public Visibility DeleteInstructionVisibility
        {
            get { return deleteInstructionVisibility; }
            set { deleteInstructionVisibility = value; RaisePropertyChanged("DeleteInstructionVisibility"); }
        }
        /// <summary>
        /// Attachments shown on the attachments tab. This is presumably the collection that
        /// IsAttachmentSelected causes to be reloaded.
        /// </summary>
        public ObservableCollection<EventAttachment> EventAttachmentList
        {
            get { return eventAttachmentList; }
            set { eventAttachmentList = value; RaisePropertyChanged("EventAttachmentList"); }
        }
        public OrderLineItem OrderLineItemObj
        {
            get { return orderLineItemObj; }
            set { orderLineItemObj = value; RaisePropertyChanged("OrderLineItemObj"); }
        }
        /// <summary>
        /// EventAmount, Balance, DepositedBalance and RemainBalance are stored independently. None
        /// of these setters recomputes the others, so whoever changes one must update the rest.
        /// </summary>
        public decimal EventAmount
        {
            get { return eventAmount; }
            set { eventAmount = value; RaisePropertyChanged("EventAmount"); }
        }
        public ObservableCollection<EventTransaction> EventTransactionsList
        {
            get { return eventTransactionsList; }
            set { eventTransactionsList = value; RaisePropertyChanged("EventTransactionsList"); }
        }
        public decimal Balance
        {
            get { return balance; }
            set { balance = value; RaisePropertyChanged("Balance"); }
        }
        public decimal DepositedBalance
        {
            get { return depositedBalance; }
            set { depositedBalance = value; RaisePropertyChanged("DepositedBalance"); }
        }
        /// <summary>
        /// Nullable, so null means no final payment date has been set.
        /// </summary>
        public DateTime? FinalPaymentDate
        {
            get { return finalPaymentDate; }
            set { finalPaymentDate = value; RaisePropertyChanged("FinalPaymentDate"); }
        }
        /// <summary>
        /// Stored as assigned. For example, setting EventAmount to 500 and DepositedBalance to 200
        /// leaves RemainBalance unchanged until something assigns it 300.
        /// </summary>
        public decimal RemainBalance
        {
            get
            {
                return remainBalance;
            }
            set
            {
                remainBalance = value;
                RaisePropertyChanged("RemainBalance");
            }
        }
        /// <summary>
        /// Validation flags for the menu and add-on rate inputs. They are only stored and reported
        /// here, and nothing in these setters blocks a save.
        /// </summary>
        public bool IsValidInputForMenuRate
        {
            get { return isValidInputForMenuRate; }
            set
            {
                isValidInputForMenuRate = value;
                RaisePropertyChanged("IsValidInputForMenuRate");
            }
        }

        public bool IsValidInputForAddonRate
        {
            get { return isValidInputForAddonRate; }
            set
            {
                isValidInputForAddonRate = value;
                RaisePropertyChanged("IsValidInputForAddonRate");
            }
        }

        /// <summary>
        /// Selecting the first customer copies its name, id, email, mobile number and golfer id
        /// into separate bound properties. The notification for SelectedCustomer1 fires before
        /// those copies, so its handlers still see the previous CustomerName1 and related values.
        /// Assigning null stores null but leaves the copied fields untouched.
        /// </summary>
        public CustomerData SelectedCustomer1
        {
            get { return _SelectedCustomer1; }
            set
            {
                _SelectedCustomer1 = value;
                RaisePropertyChanged("SelectedCustomer1");

                if (value != null)
                {
                    // Joined with a single space. A null part concatenates as empty, so FirstName
                    // "Ann" with LastName null gives "Ann ".
                    CustomerName1 = value.FirstName + " " + value.LastName;
                    // A null id stays null. Any other value goes through Convert.ToInt64, so a
                    // value that cannot convert to a long throws here, after SelectedCustomer1 has
                    // already changed.
                    CustomerId1 = value.CustomerId != null ? System.Convert.ToInt64(value.CustomerId) : (long?)null;
                    Email1 = value.Email;
                    MobileNo1 = value.MobileNo;
                    // GolferId is a single property shared with SelectedCustomer2. Whichever
                    // customer is selected last determines its value.
                    GolferId = value.GolferID != null ? System.Convert.ToInt64(value.GolferID) : (long?)null;

                }
            }
        }

        /// <summary>
        /// Mirror of SelectedCustomer1, writing to the "2" fields instead. The exception is
        /// GolferId, which both selections overwrite.
        /// </summary>
        public CustomerData SelectedCustomer2
        {
            get { return _SelectedCustomer2; }
            set
            {
                _SelectedCustomer2 = value;
                RaisePropertyChanged("SelectedCustomer2");

                if (value != null)
                {
                    CustomerName2 = value.FirstName + " " + value.LastName;
                    CustomerId2 = value.CustomerId != null ? System.Convert.ToInt64(value.CustomerId) : (long?)null;
                    Email2 = value.Email;
                    MobileNo2 = value.MobileNo;
                    // Overwrites any golfer id set by SelectedCustomer1. For example, selecting
                    // customer 1 with golfer 10 and then customer 2 with golfer 20 leaves GolferId
                    // at 20.
                    GolferId = value.GolferID != null ? System.Convert.ToInt64(value.GolferID) : (long?)null;
                }
            }
        }

        public long? CustomerId1
        {
            get
            {
                return customerId1;
            }
            set
            {
                customerId1 = value;
                RaisePropertyChanged("CustomerId1");
            }
        }
        public long? CustomerId2
        {
            get
            {
                return customerId2;
            }
            set
            {
                customerId2 = value;
                RaisePropertyChanged("CustomerId2");
            }
        }

        /// <summary>
        /// Single golfer id fed by both customer selections and settable directly. A null assigned
        /// here means no golfer.
        /// </summary>
        public long? GolferId
        {
            get
            {
                return golferId;
            }
            set
            {
                golferId = value;
                RaisePropertyChanged("GolferId");
            }
        }

        /// <summary>
        /// Unlike most setters here, this one also sets isDirty, which happens after the
        /// notification and on every assignment, including an unchanged value.
        /// </summary>
        public string FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                _FirstName = value;
                RaisePropertyChanged("FirstName");
                isDirty = true;
            }
        }

        /// <summary>
        /// Same dirty marking as FirstName. Only these two setters in this part of the class set
        /// isDirty.
        /// </summary>
        public string LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                _LastName = value;
                RaisePropertyChanged("LastName");
                isDirty = true;
            }
        }
        /// <summary>
        /// Sequence1 and Sequence2 are nullable, so an unset order is null rather than 0.
        /// DisplaySequence below is a non-nullable int.
        /// </summary>
        public int? Sequence1
        {
            get
            {
                return sequence1;
            }
            set
            {
                sequence1 = value;
                RaisePropertyChanged("Sequence1");
            }
        }

        public string Remarks1
        {
            get
            {
                return remarks1;
            }
            set
            {
                remarks1 = value;
                RaisePropertyChanged("Remarks1");
            }
        }

        public string Remarks2
        {
            get
            {
                return remarks2;
            }
            set
            {
                remarks2 = value;
                RaisePropertyChanged("Remarks2");
            }
        }

        public int? Sequence2
        {
            get
            {
                return sequence2;
            }
            set
            {
                sequence2 = value;
                RaisePropertyChanged("Sequence2");
            }
        }
        /// <summary>
        /// Flag for whether the event is finalised. It is stored and notified here without changing
        /// any other property.
        /// </summary>
        public bool IsEventFinalize
        {
            get
            {
                return isEventFinalize;
            }
            set
            {
                isEventFinalize = value;
                RaisePropertyChanged("IsEventFinalize");
            }
        }
        /// <summary>
        /// Gratuity amounts are nullable decimals, while the matching gratuity tax values are
        /// non-nullable and default to 0.
        /// </summary>
        public decimal? GratuityAmountForAddOnProduct
        {
            get
            {
                return gratuityAmountForAddOnProduct;
            }
            set
            {
                gratuityAmountForAddOnProduct = value;
                RaisePropertyChanged("GratuityAmountForAddOnProduct");
            }
        }
        public CustomerProfile CustomerProfileDetails
        {
            get
            {
                return customerProfileDetails;
            }
            set
            {
                customerProfileDetails = value;
                RaisePropertyChanged("CustomerProfileDetails");
            }
        }
        /// <summary>
        /// Nullable int holding the golfer type. No mapping of its values is made here.
        /// </summary>
        public int? TypeOfGolfers
        {
            get
            {
                return typeOfGolfers;
            }
            set
            {
                typeOfGolfers = value;
                RaisePropertyChanged("TypeOfGolfers");
            }
        }
        public decimal GratuityTaxForAddOnProduct
        {
            get
            {
                return gratuityTaxForAddOnProduct;
            }
            set
            {
                gratuityTaxForAddOnProduct = value;
                RaisePropertyChanged("GratuityTaxForAddOnProduct");
            }
        }
        public decimal? GratuityAmountForMenuProduct
        {
            get
            {
                return gratuityAmountForMenuProduct;
            }
            set
            {
                gratuityAmountForMenuProduct = value;
                RaisePropertyChanged("GratuityAmountForMenuProduct");
            }
        }
        public decimal GratuityTaxForMenuProduct
        {
            get
            {
                return gratuityTaxForMenuProduct;
            }
            set
            {
                gratuityTaxForMenuProduct = value;
                RaisePropertyChanged("GratuityTaxForMenuProduct");
            }
        }
        /// <summary>
        /// Nullable total. Null stands apart from a total of 0.
        /// </summary>
        public decimal? ItemTotalCost
        {
            get
            {
                return itemTotalCost;
            }
            set
            {
                itemTotalCost = value;
                RaisePropertyChanged("ItemTotalCost");
            }
        }

        /// <summary>
        /// Fee types available for selection. The collection is swapped as a whole.
        /// </summary>
        public ObservableCollection<GolfleagueFeeType> GolfleagueFeeTypesList
        {
            get
            {
                return golfleagueFeeTypesList;
            }
            set
            {
                golfleagueFeeTypesList = value;
                RaisePropertyChanged("GolfleagueFeeTypesList");
            }
        }
        public GolferDetailRootObject GolfLeagueGolfer
        {
            get { return golfLeagueGolfer; }
            set { golfLeagueGolfer = value; RaisePropertyChanged("GolfLeagueGolfer"); }
        }
        /// <summary>
        /// Applied and Liability are plain stored amounts that no setter here derives from the
        /// balance fields above.
        /// </summary>
        public decimal Applied
        {
            get
            {
                return _Applied;
            }
            set
            {
                _Applied = value;
                RaisePropertyChanged("Applied");
            }
        }
        public decimal Liability
        {
            get
            {
                return _Liability;
            }
            set
            {
                _Liability = value;
                RaisePropertyChanged("Liability");
            }
        }
        /// <summary>
        /// Title for the golf outing, written as a one-line property with the same
        /// store-then-notify pattern.
        /// </summary>
        public string GolfOutingEventTitle { get { return _GolfOutingEventTitle; } set { _GolfOutingEventTitle = value; RaisePropertyChanged("GolfOutingEventTitle"); } }
        public ObservableCollection<TeesheetResourceTypes> HoleGroupResources
        {
            get { return _HoleGroupResources; }
            set { _HoleGroupResources = value; RaisePropertyChanged("HoleGroupResources"); }
        }
        /// <summary>
        /// Despite its singular name, this holds a collection of teesheet resources, so several
        /// holes can be held at once.
        /// </summary>
        public ObservableCollection<TeesheetResourceTypes> SelectedHole
        {
            get { return _selectedHole; }
            set { _selectedHole = value; RaisePropertyChanged("SelectedHole"); }
        }
        /// <summary>
        /// Schedule tab flag. Each assignment of true calls LoadSchedules before notifying, and
        /// false leaves SchedulesList as it was.
        /// </summary>
        public bool IsScheduleSelected1
        {
            get
            {
                return _isScheduleSelected1;
            }
            set
            {
                _isScheduleSelected1 = value;
                if (_isScheduleSelected1)
                {
                    LoadSchedules();
                }

                RaisePropertyChanged("IsScheduleSelected1");
            }
        }
        public ObservableCollection<GolfLeagueScheduleData> SchedulesList
        {
            get
            {
                return _schedulesList;
            }
            set
            {
                _schedulesList = value;
                RaisePropertyChanged("SchedulesList");
            }
        }
        /// <summary>
        /// Inventory search results. The two selection properties below pick from items of this
        /// type.
        /// </summary>
        public ObservableCollection<InventoryProducts> ListOfSearchItem
        {
            get
            {
                return _ListOfSearchItem;
            }
            set
            {
                _ListOfSearchItem = value;
                RaisePropertyChanged("ListOfSearchItem");
            }
        }
        /// <summary>
        /// Picking a searched menu item resets SellingPrice to null and Quantity to 0 first, so no
        /// stale price survives a new pick or a cleared one. For a non-null item, it finds the
        /// sub-department, category and product whose ID matches the item's ids, starts a new
        /// SelectedMenuItem, and copies the selling price and event description into SellingPrice
        /// and Remarks.
        /// </summary>
        public InventoryProducts SelectedSearchedMenuItem
        {
            get
            {
                return _SelectedSearchedMenuItem;
            }
            set
            {
                _SelectedSearchedMenuItem = value;
                SellingPrice = null;
                Quantity = 0;
                if (_SelectedSearchedMenuItem != null)
                {

                    // FirstOrDefault yields null when no entry has a matching ID, so an item from
                    // an unknown sub-department or category clears that selection instead of
                    // failing.
                    SelectedMenuSubDepartment = MenuSubDepartment.FirstOrDefault(x => x.ID == _SelectedSearchedMenuItem.SubDepartmentId);
                    SelectedMenuCategory = MenuCategory.FirstOrDefault(x => x.ID == _SelectedSearchedMenuItem.CategoryId);
                    // A fresh EventProductsClass is created for each pick, so edits to the
                    // previous selection are not carried into the new one.
                    SelectedMenuItem = new EventProductsClass();
                    SellingPrice = _SelectedSearchedMenuItem.SellingPrice;
                    Remarks = _SelectedSearchedMenuItem.EventDescription;
                    Quantity = 0;
                    // The product is chosen last, after the sub-department, category, price and
                    // remarks have been set, by matching the product ID against MenuProduct.
                    SelectedMenuProduct = MenuProduct.FirstOrDefault(x => x.ID == _SelectedSearchedMenuItem.ID);
                }
                else
                {
                    SellingPrice = null;
                    Quantity = 0;
                }

                RaisePropertyChanged("SelectedSearchedMenuItem");
            }
        }
        /// <summary>
        /// Add-on counterpart of SelectedSearchedMenuItem. It resets SellingPriceAddOns and
        /// QuantityAddOns, and then, for a non-null item, re-aligns department, sub-department,
        /// category and product and starts a new SelectedEvent.
        /// </summary>
        public InventoryProducts SelectedSearchedAddOnsMenuItem
        {
            get
            {
                return _SelectedSearchedAddOnsMenuItem;
            }
            set
            {
                _SelectedSearchedAddOnsMenuItem = value;
                SellingPriceAddOns = null;
                QuantityAddOns = 0;
                if (_SelectedSearchedAddOnsMenuItem != null)
                {
                    // The department is matched by Name, while the sub-department, category and
                    // product are matched by ID. If two departments share a name, the first one in
                    // the list is chosen.
                    SelectedAddOnsDepartment = Department.FirstOrDefault(x => x.Name == _SelectedSearchedAddOnsMenuItem.Department);
                    SelectedAddOnsSubDepartment = SubDepartment.FirstOrDefault(x => x.ID == _SelectedSearchedAddOnsMenuItem.SubDepartmentId);
                    SelectedAddOnsCategory = Category.FirstOrDefault(x => x.ID == _SelectedSearchedAddOnsMenuItem.CategoryId);
                    SelectedEvent = new EventProductsClass();
                    SellingPriceAddOns = _SelectedSearchedAddOnsMenuItem.SellingPrice;
                    QuantityAddOns = 0;
                    // Picked from Product by ID. A missing match leaves SelectedAddOnsProduct
                    // null.
                    SelectedAddOnsProduct = Product.FirstOrDefault(x => x.ID == _SelectedSearchedAddOnsMenuItem.ID);
                }
                else
                {
                    SellingPriceAddOns = null;
                    QuantityAddOns = 0;
                }

                RaisePropertyChanged("SelectedSearchedAddOnsMenuItem");
            }
        }

        /// <summary>
        /// Timeline selections for menu lines and for add-ons are kept apart, so choosing one does
        /// not change the other.
        /// </summary>
        public EventTimeLineDetails SelectedTimelineItem
        {
            get { return selectedTimelineItem; }
            set
            {
                selectedTimelineItem = value;
                RaisePropertyChanged("SelectedTimelineItem");
            }
        }

        public EventTimeLineDetails SelectedAddOnsTimelineItem
        {
            get { return selectedAddOnsTimelineItem; }
            set
            {
                selectedAddOnsTimelineItem = value;
                RaisePropertyChanged("SelectedAddOnsTimelineItem");
            }
        }

        public ObservableCollection<EventTimeLineDetails> TimelineItem
        {
            get { return timelineItem; }
            set { timelineItem = value; RaisePropertyChanged("TimelineItem"); }
        }

        /// <summary>
        /// CloseEventVisibility and the other bool visibility flags below need a bool-to-Visibility
        /// conversion in any binding that targets a Visibility.
        /// </summary>
        public bool CloseEventVisibility
        {
            get
            {
                return closeEventVisibility;
            }
            set
            {
                closeEventVisibility = value;
                RaisePropertyChanged("CloseEventVisibility");
            }
        }

        /// <summary>
        /// Stored as a plain string and notified under the name "BEO".
        /// </summary>
        public string BEO
        {
            get { return beo; }
            set
            {
                beo = value;
                RaisePropertyChanged("BEO");
            }
        }

        /// <summary>
        /// Despite its name, this holds the template collection itself rather than a number.
        /// </summary>
        public ObservableCollection<FloorPlanTemplate> FloorPlanTemplateCount
        {
            get { return floorPlanTemplateCount; }
            set
            {
                floorPlanTemplateCount = value;
                RaisePropertyChanged("FloorPlanTemplateCount");
            }
        }
        /// <summary>
        /// Enable and visibility flags for the close, reopen and post-revenue actions are each set
        /// independently. No setter here ties one to another.
        /// </summary>
        public bool CloseEventEnable
        {
            get { return closeEventEnable; }
            set
            {
                closeEventEnable = value;
                RaisePropertyChanged("CloseEventEnable");
            }
        }
        public bool ReOpenEventEnable
        {
            get { return reOpenEventEnable; }
            set
            {
                reOpenEventEnable = value;
                RaisePropertyChanged("ReOpenEventEnable");
            }
        }
        public bool PostRevenueEnable
        {
            get { return postRevenueEnable; }
            set
            {
                postRevenueEnable = value;
                RaisePropertyChanged("PostRevenueEnable");
            }
        }
        public bool PostRevenueVisibility
        {
            get { return postRevenueVisibility; }
            set
            {
                postRevenueVisibility = value;
                RaisePropertyChanged("PostRevenueVisibility");
            }
        }
        public bool ReOpenEventVisibility
        {
            get { return reOpenEventVisibility; }
            set
            {
                reOpenEventVisibility = value;
                RaisePropertyChanged("ReOpenEventVisibility");
            }
        }

        /// <summary>
        /// Display order values for menu lines and add-ons. They are non-nullable ints, so they
        /// default to 0.
        /// </summary>
        public int DisplaySequence
        {
            get { return displaySequence; }
            set { displaySequence = value; RaisePropertyChanged("DisplaySequence"); }
        }
        public int DisplaySequenceAddOns
        {
            get { return displaySequenceAddOns; }
            set { displaySequenceAddOns = value; RaisePropertyChanged("DisplaySequenceAddOns"); }
        }
        /// <summary>
        /// String options for tax exemption on menu and add-on lines. The Selected... properties
        /// below hold the chosen string without checking that it is in the list.
        /// </summary>
        public ObservableCollection<string> TaxExemptMenu
        {
            get { return taxExemptMenu; }
            set { taxExemptMenu = value; RaisePropertyChanged("TaxExemptMenu"); }
        }
        public ObservableCollection<string> TaxExemptAddOns
        {
            get { return taxExemptAddOns; }
            set { taxExemptAddOns = value; RaisePropertyChanged("TaxExemptAddOns"); }
        }
        public string SelectedTaxExemptMenu
        {
            get { return selectedTaxExemptMenu; }
            set { selectedTaxExemptMenu = value; RaisePropertyChanged("SelectedTaxExemptMenu"); }
        }
        public string SelectedTaxExemptAddOns
        {
            get { return selectedTaxExemptAddOns; }
            set { selectedTaxExemptAddOns = value; RaisePropertyChanged("SelectedTaxExemptAddOns"); }
        }

        /// <summary>
        /// The property shares its name with its element type. C# resolves each use from context,
        /// so EventTypeMeal inside the generic argument still refers to the type.
        /// </summary>
        public ObservableCollection<EventTypeMeal> EventTypeMeal
        {
            get
            {
                return eventTypeMeal;
            }
            set
            {
                eventTypeMeal = value;
                RaisePropertyChanged("EventTypeMeal");
            }
        }
        /// <summary>
        /// Same name-and-type pattern as EventTypeMeal, here for department-level entries of an
        /// event type.
        /// </summary>
        public ObservableCollection<EventTypeDepartment> EventTypeDepartment
        {
            get
            {
                return eventTypeDepartment;
            }
            set
            {
                eventTypeDepartment = value;
                RaisePropertyChanged("EventTypeDepartment");
            }
        }
        #endregion

        #endregion
    }
}
