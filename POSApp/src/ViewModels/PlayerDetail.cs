/*
 * Backs a player entry form: editable contact fields that mark the appointment dialog as dirty,
 * plus an incremental customer search. Typing into Search copies the text into LastName and resets
 * paging. For two or more characters it schedules a debounced request that aborts any pending one
 * and asks POSDataAccess.SearchCustomerV3 for one page. The JSON reply is deserialized into
 * RootObject on the application dispatcher, and its records replace CustomerItems for page 1 or
 * are appended for later pages. Choosing a result through SelectedCustomer fills the form fields,
 * and paging state is shared through pageToLoad, LastSearchLength, CurrentPage and TotalPages.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.Sales;
using POSApp.Models;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows.Threading;
namespace POSApp.ViewModels
{
    #region CourseMemberShip Model
    /// <summary>
    /// Shape of the JSON search reply; GetCustomerSearchDataFromAPIV3 reads only Record, Page and
    /// TotalPages from it.
    /// </summary>
    public class RootObject
    {
        public List<CustomerData> CustomerData { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
        public List<CustomerData> Record { get; set; }
        public int TotalRecords { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
        public List<MenuItem> MenuItems { get; set; }
    }
    #endregion

    /// <summary>
    /// One player of an appointment. The contact setters set
    /// EditAppointmentDialogViewModel.isDirty, so values filled in by SelectedCustomer or by typing
    /// into Search also flag the dialog as changed.
    /// </summary>
    public class PlayerDetail : ViewModelBase
    {
        /// <summary>
        /// One instance receives every scheduled search from GetCustomerSearchData.
        /// </summary>
        private readonly DebounceDispatcher filterDebouncer = new DebounceDispatcher();
        private int _gId;
        private string _Search;
        private string _FirstName;
        private string _LastName;
        private string _EmalAddress;
        private string _MemberNum;
        private string _MobileNum;
        /// <summary>
        /// Minimum Search length, 2, before any request is scheduled; shorter text clears the
        /// results instead.
        /// </summary>
        private int SearchLenght = 2;
        private bool _IsChecked;
        /// <summary>
        /// The validation brushes are colour names held as strings, all starting as LightGray.
        /// </summary>
        private string _validationFirstNameBrush = "LightGray";
        private string _validationLastNameBrush = "LightGray";
        private string _validationEmailBrush = "LightGray";
        private string _validationPhoneBrush = "LightGray";
        private long? _punchCardRateId;
        private string _notes;
        private CustomerData _SelectedCustomer;
        private bool _isSearchStarted;

        public PlayerDetail() { }

        public int Id { get; set; }
        public bool IsFirstTime { get; set; }
        public int GId
        {
            get => _gId;
            set
            {
                _gId = value;
                RaisePropertyChanged("GId");
            }
        }
        public string Search
        {
            get => _Search;
            set
            {
                _Search = value;
                RaisePropertyChanged("Search");
                // Typed search text also becomes LastName, which marks the dialog dirty, so a
                // search with no selection still leaves that text as the player's last name.
                LastName = value;
                // Text shorter than SearchLenght is passed on as empty. GetCustomerSearchData
                // reads Search again and does not use its parameter. A typed change always starts
                // from page 1.
                pageToLoad = 1;
                GetCustomerSearchData(!string.IsNullOrEmpty(value) && value.Length >= SearchLenght ? value : string.Empty);

            }
        }

        public string FirstName
        {
            get => _FirstName;
            set
            {
                _FirstName = value; RaisePropertyChanged("FirstName");
                EditAppointmentDialogViewModel.isDirty = true;
            }
        }

        public string LastName
        {
            get => _LastName; 
            set
            {
                _LastName = value; RaisePropertyChanged("LastName");
                EditAppointmentDialogViewModel.isDirty = true;
            }
        }

        public string PlayerNum { get; set; }
        public string EmalAddress
        {
            get => _EmalAddress; 
            set
            {
                _EmalAddress = value;
                RaisePropertyChanged("EmalAddress");
                EditAppointmentDialogViewModel.isDirty = true;
            }
        }

        public string MemberNum
        {
            get => _MemberNum; 
            set
            {
                _MemberNum = value;
                RaisePropertyChanged("MemberNum");
                EditAppointmentDialogViewModel.isDirty = true;
            }
        }

        public string MobileNum
        {
            get { return _MobileNum; }
            set { _MobileNum = value;
                RaisePropertyChanged("MobileNum");
                EditAppointmentDialogViewModel.isDirty = true;
            }
        }
        public PriceInfo SelectPricePlan
        {
            get => GetPropertyValue<PriceInfo>(); set
            {
                // A null assignment is ignored: the previous plan stays and the dialog is not
                // marked dirty.
                if (value != null)
                {
                    SetPropertyValue(value);
                    EditAppointmentDialogViewModel.isDirty = true;
                }
            }
        }
        public ObservableCollection<PriceInfo> CustomerPricingPlans { get => GetPropertyValue<ObservableCollection<PriceInfo>>(); set => SetPropertyValue(value); }
        public bool IsChecked
        {
            get => _IsChecked;
            set
            {
                _IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }
        public long? PunchCardRateId
        {
            get => _punchCardRateId;
            set
            {
                _punchCardRateId = value;
                RaisePropertyChanged("PunchCardRateId");
            }
        }
        public string Notes
        {
            get => _notes;
            set
            {
                _notes = value;
                RaisePropertyChanged("Notes");
            }
        }
        public CustomerData SelectedCustomer
        {
            get => _SelectedCustomer;
            set
            {
                _SelectedCustomer = value;
                RaisePropertyChanged("SelectedCustomer");
                // Setting null leaves the form fields as they are. Each assignment below goes
                // through a setter that marks the dialog dirty.
                if (value != null)
                {
                    FirstName = value.FirstName;
                    CustomerId = value.CustomerId;
                    EmalAddress = value.Email;
                    LastName = value.LastName;
                    MobileNum = value.MobileNo;
                    GolferId = (int?)value.GolferID;
                    CustomerId = value.CustomerId;
                    MemberNum = value.CourseMemberShip?.MembershipId;
                }
            }
        }

        public int? scrollIndex = null;

        /// <summary>
        /// Busy flag: set true when a request is sent and false on every callback outcome, whether
        /// aborted, unauthorized, OK once the records are applied, or any other status.
        /// </summary>
        public bool isSearchStarted
        {
            get => _isSearchStarted;
            set
            {
                _isSearchStarted = value;
                RaisePropertyChanged("isSearchStarted");
            }
        }
        /// <summary>
        /// Get customer search data
        /// </summary>
        /// <param name="searchText"></param>
        private void GetCustomerSearchData(string searchText)
        {
            // Searches only when Search has at least SearchLenght characters and differs from the
            // selected customer's last name, so typing exactly the chosen customer's last name
            // empties the list rather than searching again.
            if (!string.IsNullOrEmpty(Search) && Search.Length >= SearchLenght && (SelectedCustomer == null || SelectedCustomer.LastName != Search))
            {
                // A longer query starts again from page 1, and the Search setter resets paging for
                // any typed change. Otherwise pageToLoad is kept, which is how LoadNextPage fetches
                // the next page of the same query after SetNextPageToLoad.
                if (Search.Length > LastSearchLength)
                {
                    pageToLoad = 1;
                }
                // The current Search, not searchText, is what GetSearchfilterDebouncer receives,
                // with a debounce interval of 500.
                filterDebouncer.Debounce(500, GetSearchfilterDebouncer, Search);
            }
            else
            {
                // Too short, or matching the selection: paging and the length marker go back to
                // their start values and the result list is dropped.
                pageToLoad = 1;
                LastSearchLength = 0;
                CustomerItems = null;
            }
        }

        ObservableCollection<CustomerData> customerItems;
        public ObservableCollection<CustomerData> CustomerItems
        {
            get => customerItems;
            set
            {
                customerItems = value;
                RaisePropertyChanged("CustomerItems");

            }
        }

        List<CustomerData> searchCustomerdata;
        public List<CustomerData> SearchCustomerdata
        {
            get => searchCustomerdata;
            set
            {
                searchCustomerdata = value;
                RaisePropertyChanged("SearchCustomerdata");

            }
        }


        public bool IsOrganiser { get; set; }
        public int? GolferId { get; set; }
        public int? CustomerId { get; set; }
        /// <summary>
        /// True only when first name, last name, email and mobile are all null, empty or
        /// whitespace; notes, member number and cart number are not considered.
        /// </summary>
        public bool IsAnonymous => string.IsNullOrWhiteSpace(FirstName) && string.IsNullOrWhiteSpace(LastName)
                                    && string.IsNullOrWhiteSpace(EmalAddress) && string.IsNullOrWhiteSpace(MobileNum);
        public string CartNumber
        {
            get => GetPropertyValue<string>(); 
            set
            {
                SetPropertyValue(value);
                EditAppointmentDialogViewModel.isDirty = true;
            }
        }
        public string ValidationFirstNameBrush
        {
            get => _validationFirstNameBrush;
            set
            {
                _validationFirstNameBrush = value;
                RaisePropertyChanged("ValidationFirstNameBrush");
            }
        }
        public string ValidationLastNameBrush
        {
            get => _validationLastNameBrush;
            set
            {
                _validationLastNameBrush = value;
                RaisePropertyChanged("ValidationLastNameBrush");
            }
        }
        public string ValidationEmailBrush
        {
            get => _validationEmailBrush;
            set
            {
                _validationEmailBrush = value;
                RaisePropertyChanged("ValidationEmailBrush");
            }
        }
        public string ValidationPhoneBrush
        {
            get => _validationPhoneBrush;
            set
            {
                _validationPhoneBrush = value;
                RaisePropertyChanged("ValidationPhoneBrush");
            }
        }

        public bool IsPricePlanDialogOpen
        {
            get => GetPropertyValue<bool>();
            set => SetPropertyValue(value);
        }
        public bool IsHistoryBooking { get; set; }
        public string MemberType { get; set; }
        /// <summary>
        /// The player's membership card as last fetched: emboss number and status of a "Number"
        /// card, cart and trolley, the first date restriction; IsMembershipDetailsRetrieved is set
        /// once all of them are written.
        /// </summary>
        public string EmbossNo { get; set; }
        public string CurrentStatus { get; set; }
        public bool? Cart { get; set; }
        public bool? Trolley { get; set; }
        public string DateRestrictions { get; set; }
        public bool IsMembershipDetailsRetrieved { get; set; }

        public int? ScrollIndex
        {
            get => scrollIndex;
            set
            {
                scrollIndex = value;
                RaisePropertyChanged("ScrollIndex");
            }
        }

        /// <summary>
        /// Rows asked for per request; 50 unless changed.
        /// </summary>
        public int pageSize = 50;

        public int PageSize
        {
            get => pageSize;
            set
            {
                pageSize = value;
                RaisePropertyChanged(nameof(pageSize));
            }
        }

        /// <summary>
        /// Page number last reported by the server; SetNextPageToLoad builds the next request from
        /// it.
        /// </summary>
        public int? currentPage = 0;
        public int? CurrentPage
        {
            get =>currentPage;
            set
            {
                currentPage = value;              
                RaisePropertyChanged("CurrentPage");
            }
        }

        public int? totalPages = 0;
        public int? TotalPages
        {
            get => totalPages;
            set
            {
                totalPages = value;
                RaisePropertyChanged("TotalPages");

            }
        }
        /// <summary>
        /// Debounce callback: the boxed Search text is turned back into a string and sent to the
        /// API.
        /// </summary>
        private void GetSearchfilterDebouncer(object objectData)
        {
            GetCustomerSearchDataFromAPIV3(objectData.ToString());
        }

        /// <summary>
        /// Page sent with the next request. It is read when the request is built and again when the
        /// OK reply is applied, where 1 means replace the list rather than append.
        /// </summary>
        public int pageToLoad = 1;

        public bool isPaged = false;

        /// <summary>
        /// Example: after page 2 of 5 arrives, CurrentPage is 2 and this sets pageToLoad to 3; with
        /// no page value it falls back to 1. TotalPages is not checked here.
        /// </summary>
        public void SetNextPageToLoad()
        {
            pageToLoad = 1;
            if (currentPage.HasValue)
            {
                pageToLoad = CurrentPage.Value + 1;
            }
        }

        /// <summary>
        /// Meant to follow SetNextPageToLoad. With Search unchanged its length is not greater than
        /// LastSearchLength, so pageToLoad is kept. For example, "smi" loaded at page 1 leaves
        /// LastSearchLength at 3, and the next call asks for page 2 and appends its rows.
        /// </summary>
        public void LoadNextPage()
        {
            GetCustomerSearchData(Search);
        }

        /// <summary>
        /// Length of the text behind the last applied reply; a Search longer than this restarts at
        /// page 1. It is 0 after a reset.
        /// </summary>
        public int LastSearchLength = 0;

        private void GetCustomerSearchDataFromAPIV3(string searchText)
        {
            // A pending request is cancelled first; its callback then arrives as Aborted and only
            // clears the busy flag.
            AbortCustomerSearchRequest();
            isSearchStarted = true;
            CustomerDataLoadRequestHandle = POSDataAccess.SearchCustomerV3(searchText, App.CourseId, pageToLoad, PageSize, async x =>
            {
                if (x.ResponseStatus == ResponseStatus.Aborted) 
                { 
                    isSearchStarted = false;
                    return;
                }
                // Unauthorized logs the user out and leaves the list untouched.
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    isSearchStarted = false;
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    // The collection and the properties that raise change notifications are
                    // updated on the application dispatcher, not on the thread running the
                    // callback.
                    await App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        RootObject customerDataRoot = Newtonsoft.Json.JsonConvert.DeserializeObject<RootObject>(x.Content);
                        // When pageToLoad is 1 a fresh collection replaces the old list; for later
                        // pages the records are appended to the existing one.
                        if (CustomerItems == null && CustomerItems?.Count == 0 || pageToLoad == 1)
                            CustomerItems = new ObservableCollection<CustomerData>();
                        foreach (var customer in customerDataRoot.Record)
                        {
                            var customerVm = new CustomerData();
                            // Null or empty text becomes an empty string, email is also blanked
                            // when only whitespace, and a missing gender becomes "M"; only these
                            // fields, the ids and the membership are copied.
                            customerVm.FirstName = string.IsNullOrEmpty(customer.FirstName) ? string.Empty : customer.FirstName;
                            customerVm.LastName = string.IsNullOrEmpty(customer.LastName) ? string.Empty : customer.LastName;
                            customerVm.MobileNo = string.IsNullOrEmpty(customer.MobileNo) ? string.Empty : customer.MobileNo;
                            customerVm.Email = string.IsNullOrWhiteSpace(customer.Email) ? string.Empty : customer.Email;
                            customerVm.GolferID = customer.GolferID;
                            customerVm.Gender = string.IsNullOrEmpty(customer.Gender) ? "M" : customer.Gender;
                            customerVm.CustomerId = customer.CustomerId;
                            customerVm.CourseMemberShip = customer.CourseMemberShip;
                            CustomerItems.Add(customerVm);
                        }
                        // Stores the searched length and the page counts so the next call can tell
                        // a longer query from a request for another page.
                        LastSearchLength = searchText.Length;                            
                        CurrentPage = customerDataRoot.Page;
                        TotalPages = customerDataRoot.TotalPages;

                        isSearchStarted = false;
                    }));

                }
                else
                {
                    // Any other status goes to the shared error handler with true.
                    HandleUnprocessableResponseErrorMessage(true);
                    isSearchStarted = false;
                }
            });
        }

        /// <summary>
        /// Aborts the request in flight and drops its handle; does nothing when no handle is
        /// stored.
        /// </summary>
        private void AbortCustomerSearchRequest()
        {
            if (CustomerDataLoadRequestHandle != null)
            {
                CustomerDataLoadRequestHandle.Abort();
                CustomerDataLoadRequestHandle = null;
            }
        }
        /// <summary>
        /// Handle of the last search request, kept so that a newer search can abort it.
        /// </summary>
        public RestRequestAsyncHandle CustomerDataLoadRequestHandle = null;
    }
}
