/*
 * Backs a popup for managing the members of one customer group, using POSDataAccess calls whose
 * results come back in callbacks. It loads the group's members and a server-paged list of all
 * customers. It ticks each customer row that matches a current member, and adds or removes members
 * as those ticks change. It also filters members locally or searches customers on the server, and
 * exports the shown members to Excel. SelectedCustomers carries the current membership into every
 * customer-page load. currentPage and totalPage drive the paging buttons, and every request needs
 * SelectedCustGroup set by the constructor.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.Repository;
using POSApp.Views.CRM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// Each server reply is handled the same way: Unauthorized logs the user out, OK is
    /// deserialized with Json.NET and copied into the bound collections, and the paging flags are
    /// recomputed from the page numbers in the reply.
    /// </summary>
    public class ManageGroupPopupViewModel : ViewModelBase
    {
        #region commands
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand RemoveCustomerCommand { get; set; }
        public ICommand AddGroupMemberCommand { get; set; }
        public ICommand SelectedCustomerCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand PrevPageCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }

        public ICommand ExportGroupMembersCommand { get; set; }        
        #endregion


        #region properties

        /// <summary>
        /// Number of customers requested per page by the paged loads; the server search passes its
        /// own literal 100 instead.
        /// </summary>
        private int pageSize = 100;
        /// <summary>
        /// Last page number reported by the server; 0 means the next forward load starts at page 1.
        /// </summary>
        private int currentPage;

        /// <summary>
        /// Total page count from the most recent customer reply, compared with currentPage to
        /// decide whether Next is shown.
        /// </summary>
        private int totalPage;
        private CustomersGroup selectedCustGroup;

        /// <summary>
        /// Group whose members are managed; every request reads its Id, so it must be set before
        /// any command runs.
        /// </summary>
        public CustomersGroup SelectedCustGroup
        {
            get { return selectedCustGroup; }
            set 
            { 
                selectedCustGroup = value;
                RaisePropertyChanged("SelectedCustGroup");
            
            }
        }


        private CustomerForExcel selectedCustomer;

        public CustomerForExcel SelectedCustomer
        {
            get { return selectedCustomer; }
            set
            {
                selectedCustomer = value;
                RaisePropertyChanged("SelectedCustomer");
            }
        }



        private string customerIdValue;

        public string CustomerIdValue
        {
            get { return customerIdValue; }
            set
            {
                customerIdValue = value;
                RaisePropertyChanged("CustomerIdValue");
            }
        }



        private bool isPrevPageVisible;

        public bool IsPrevPageVisible
        {
            get { return isPrevPageVisible; }
            set
            {
                isPrevPageVisible = value;
                RaisePropertyChanged("IsPrevPageVisible");
            }
        }


        private bool isNextPageVisible;

        public bool IsNextPageVisible
        {
            get { return isNextPageVisible; }
            set
            {
                isNextPageVisible = value;
                RaisePropertyChanged("IsNextPageVisible");
            }
        }


        private bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        private bool isCustomerTabSelected;

        public bool IsCustomerTabSelected
        {
            get { return isCustomerTabSelected; }
            set
            {
                isCustomerTabSelected = value;
                RaisePropertyChanged("IsCustomerTabSelected");
            }
        }




        /// <summary>
        /// Staging list of Cust payload entries (Id 0 plus the customer id as a string) sent to
        /// AddCustomerToGroupMember; it is replaced with an empty collection after each
        /// single-customer add.
        /// </summary>
        private ObservableCollection<Cust> customersGroupMembers;

        public ObservableCollection<Cust> CustomersGroupMembers
        {
            get { return customersGroupMembers; }
            set
            {
                customersGroupMembers = value;
                RaisePropertyChanged("CustomersGroupMembers");
            }
        }


        /// <summary>
        /// Running record of Cust entries staged so far, read by CustomerCheckUncheck to tick
        /// matching customers.
        /// </summary>
        private ObservableCollection<Cust> tempCustomersGroupMembers;

        public ObservableCollection<Cust> TempCustomersGroupMembers
        {
            get { return tempCustomersGroupMembers; }
            set
            {
                tempCustomersGroupMembers = value;
                RaisePropertyChanged("TempCustomersGroupMembers");
            }
        }



        private Cust selectedcust;

        public Cust Selectedcust
        {
            get { return selectedcust; }
            set
            {
                selectedcust = value;
                RaisePropertyChanged("Selectedcust");
            }
        }










        /// <summary>
        /// Member row found by customer id before a removal; it is not read again in this class.
        /// </summary>
        private CustomersGroupMember selectedcustomer;

        public CustomersGroupMember Selectedcustomer
        {
            get { return selectedcustomer; }
            set
            {
                selectedcustomer = value;
                RaisePropertyChanged("Selectedcustomer");
            }
        }


        /// <summary>
        /// Members shown in the members tab, possibly narrowed by OnSearch; this is also the list
        /// that is exported.
        /// </summary>
        private ObservableCollection<CustomersGroupMember> groupMembers;

        public ObservableCollection<CustomersGroupMember> GroupMembers
        {
            get { return groupMembers; }
            set
            {
                groupMembers = value;
                RaisePropertyChanged("GroupMembers");
            }
        }



        /// <summary>
        /// Unfiltered copy of the last member list from the server, so successive searches always
        /// start from the full set and do not narrow each other.
        /// </summary>
        private ObservableCollection<CustomersGroupMember> tempGroupMembers;

        public ObservableCollection<CustomersGroupMember> TempGroupMembers
        {
            get { return tempGroupMembers; }
            set
            {
                tempGroupMembers = value;
                RaisePropertyChanged("TempGroupMembers");
            }
        }


        /// <summary>
        /// Declared and bindable, but no method here assigns or reads it.
        /// </summary>
        private ObservableCollection<CustomersGroupMember> allCustomers;

        public ObservableCollection<CustomersGroupMember> AllCustomers
        {
            get { return allCustomers; }
            set
            {
                allCustomers = value;
                RaisePropertyChanged("AllCustomers");
            }
        }


        /// <summary>
        /// Current page of customers; each item's IsSelected drives its checkbox and IsEditable is
        /// cleared for some rows that are already members.
        /// </summary>
        private ObservableCollection<CustomersGroupMember> customers;

        public ObservableCollection<CustomersGroupMember> Customers
        {
            get { return customers; }
            set
            {
                customers = value;
                RaisePropertyChanged("Customers");
            }
        }


        /// <summary>
        /// Current members used to tick rows on every customer page; rebuilt from each member reply
        /// and also extended directly when a customer is ticked.
        /// </summary>
        private ObservableCollection<CustomersGroupMember> selectedCustomers;

        public ObservableCollection<CustomersGroupMember> SelectedCustomers
        {
            get { return selectedCustomers; }
            set
            {
                selectedCustomers = value;
                RaisePropertyChanged("SelectedCustomers");
            }
        }



        /// <summary>
        /// Declared and bindable, but no method here assigns or reads it.
        /// </summary>
        private ObservableCollection<long> deletedIds;

        public ObservableCollection<long> DeletedIds
        {
            get { return deletedIds; }
            set
            {
                deletedIds = value;
                RaisePropertyChanged("DeletedIds");
            }
        }

        /// <summary>
        /// Rows whose customers OnDeletCustomer unticks on the current customer page.
        /// </summary>
        private ObservableCollection<CustomersGroupMember> deletedCustomers;

        public ObservableCollection<CustomersGroupMember> DeletedCustomers
        {
            get { return deletedCustomers; }
            set
            {
                deletedCustomers = value;
                RaisePropertyChanged("DeletedCustomers");
            }
        }


        private ObservableCollection<CustomersGroupMember> prevDeletedCustomers;

        public ObservableCollection<CustomersGroupMember> PrevDeletedCustomers
        {
            get { return prevDeletedCustomers; }
            set
            {
                prevDeletedCustomers = value;
                RaisePropertyChanged("PrevDeletedCustomers");
            }
        }


        private bool isCustomerSelected;

        public bool IsCustomerSelected
        {
            get { return isCustomerSelected; }
            set
            {
                isCustomerSelected = value;
                RaisePropertyChanged("IsCustomerSelected");
            }
        }


        /// <summary>
        /// True when the members tab is active; OnSearch and OnClearSearch use it to choose between
        /// the local member filter and the server customer search.
        /// </summary>
        private bool isTabSelected;

        public bool IsTabSelected
        {
            get { return isTabSelected; }
            set
            {
                isTabSelected = value;
                RaisePropertyChanged("IsTabSelected");
            }
        }




        private string searchText;

        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                RaisePropertyChanged("SearchText");
            }
        }




        #endregion



        #region intialization
        /// <summary>
        /// Creates no commands or collections, so a view model built this way has nothing bound to
        /// act on.
        /// </summary>
        public ManageGroupPopupViewModel()
        {

        }
        /// <summary>
        /// Expects a CustomersGroup; any other argument leaves SelectedCustGroup null, and the
        /// loads that read its Id would then throw.
        /// </summary>
        public ManageGroupPopupViewModel(object obj)
        {
            // Starts on the members tab, so the first search filters members locally.
            IsTabSelected = true;
            SelectedCustGroup = obj as CustomersGroup;
            SelectedCustomer = new CustomerForExcel();



            // Collections are created before the commands so that the handlers can add to them
            // without null checks.
            CustomersGroupMembers = new ObservableCollection<Cust>();
            TempCustomersGroupMembers = new ObservableCollection<Cust>();

            DeletedCustomers = new ObservableCollection<CustomersGroupMember>();
            PrevDeletedCustomers = new ObservableCollection<CustomersGroupMember>();
            SelectedCustomers = new ObservableCollection<CustomersGroupMember>();
            // Nothing is fetched in the constructor; the view raises ViewLoadedCommand to trigger
            // the first loads.
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            AddGroupMemberCommand = new DelegateCommand(OnAddGroupMember);
            SelectedCustomerCommand = new DelegateCommand<object>(OnAddCustomerToGroup);
            RemoveCustomerCommand = new DelegateCommand<object>(this.OnRemoveCustomerFromGroup);
            IsPrevPageVisible = false;
            //*** Paging
            NextPageCommand = new DelegateCommand(OnNextPage);
            PrevPageCommand = new DelegateCommand(OnPrevPage);
            SearchCommand = new DelegateCommand(OnSearch);
            ClearSearchCommand = new DelegateCommand(OnClearSearch);

            ExportGroupMembersCommand = new DelegateCommand(OnExportGroupMembers);
        }

        /// <summary>
        /// Exports only GroupMembers, which is the filtered list after a search, so a narrowed view
        /// exports only the matching members.
        /// </summary>
        private void OnExportGroupMembers()
        {
            if (GroupMembers != null)
            {
                // Projects each member to an anonymous row with just first name, last name and
                // email, so the sheet gets exactly those three columns.
                var dataTable = ListToDatatableConvertUtility.ConvertToDataTable(GroupMembers.Select(x => new { FirstName = x.FirstName, LastName = x.LastName, Email = x.Email }).ToList());

                // The file name ends with a timestamp in day, month, two-digit year, 12-hour hour,
                // minute and second order; with no AM/PM part, a morning export and an evening
                // export at the same clock time get the same name.
                ExcelUtility.WriteDataTableToExcel(dataTable, "Group Members List", "group_members_list_" + DateTime.Now.ToString("ddMMyyhhmmss"), "group_members_list");
            }
        }


        /// <summary>
        /// Goes back one page relative to currentPage, as LoadPrevCustomers computes it.
        /// </summary>
        private void OnPrevPage()
        {
            this.LoadPrevCustomers();
        }

        /// <summary>
        /// Moving forward reuses LoadCustomers, which always requests currentPage + 1.
        /// </summary>
        private void OnNextPage()
        {
            this.LoadCustomers();
        }

        /// <summary>
        /// Starts both requests one after the other; each reply lands in its own callback, and
        /// LoadGroupMembers empties SelectedCustomers before its reply arrives.
        /// </summary>
        private void OnViewLoaded()
        {
            this.LoadGroupMembers();
            this.LoadCustomers();
        }

        #endregion

        /// <summary>
        /// clears search seach conditions and loads all customers
        /// </summary>
        private void OnClearSearch()
        {
            // Resetting currentPage to 0 makes the following LoadCustomers call request page 1.
            this.SearchText = "";
            this.currentPage = 0;
            // The members tab reloads the full member list from the server rather than reusing
            // TempGroupMembers.
            if (IsTabSelected)
            {
                LoadGroupMembers();
            }
            else
            {
                this.LoadCustomers();
            }
        }

        /// <summary>
        /// searches customers as per search text 
        /// </summary>
        private void OnSearch()
        {
            // The local filter runs only on the members tab with non-blank text; on the customers
            // tab, or with blank text on either tab, the else branch asks the server instead.
            if (IsTabSelected && !string.IsNullOrWhiteSpace(SearchText))
            {
                // Matching ignores case, and entries with a null FirstName are skipped rather than
                // throwing on ToLower.
                var listQ = TempGroupMembers.Where(x => x.FirstName != null && x.FirstName.ToLower().Contains(this.SearchText.ToLower()))
                            .Select(s => s).ToList();

                // Last names are tried only when no first name matches. Example: with members Anna
                // Smith and Bob Evans, "an" matches Anna by first name and shows only her, even
                // though "Evans" also contains "an"; "ev" matches no first name and so shows Bob
                // Evans.
                if (listQ.Count == 0)
                {
                    var listl = TempGroupMembers.Where(x => x.LastName != null && x.LastName.ToLower().Contains(this.SearchText.ToLower()))
                                .Select(s => s).ToList();

                    GroupMembers = new ObservableCollection<CustomersGroupMember>();

                    foreach (var item in listl)
                    {
                        GroupMembers.Add(item);
                    }
                }
                else
                {
                    GroupMembers = new ObservableCollection<CustomersGroupMember>();

                    foreach (var item in listQ)
                    {
                        GroupMembers.Add(item);
                    }
                }
            }
            else
            {
                // The server search always asks for page 1 with 100 rows, ignoring currentPage and
                // pageSize; the page number in the reply then resets the paging state.
                IsBusy = true;
                var id = SelectedCustGroup.Id;
                var searchText = this.SearchText;
                var pageNumber = 1;
                var pSize = 100;
                POSDataAccess.GetAllCustomers(id, searchText, pageNumber, pSize, (xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        CourseCustomerResponseBody cust = JsonConvert.DeserializeObject<CourseCustomerResponseBody>(xx.Content);
                        // The reply replaces the whole customer page before the rows are ticked
                        // against SelectedCustomers.
                        Customers = new ObservableCollection<CustomersGroupMember>(cust.Record.Customers);
                        foreach (var item in Customers)
                        {
                            var cm =
                                 SelectedCustomers.Where(x => x.CustomerId == item.ID).FirstOrDefault();
                            if (cm != null)
                            {
                                // A matching member entry with a null or zero ID is marked not
                                // editable.
                                if (cm.ID == null || cm.ID == 0)
                                {
                                    item.IsEditable = false;
                                }
                                item.IsSelected = true;
                            }
                            else
                            {
                                item.IsSelected = false;
                            }
                        }

                        // Paging state is taken from the server reply rather than from the page
                        // that was requested.
                        this.totalPage = cust.TotalPages;
                        this.currentPage = cust.Page;

                        // Example: Page 1 of TotalPages 3 hides Prev and shows Next; Page 3 of 3
                        // shows Prev and hides Next.
                        if (this.currentPage > 1)
                        {
                            this.IsPrevPageVisible = true;
                        }
                        else
                        {
                            this.IsPrevPageVisible = false;
                        }

                        if (this.currentPage < this.totalPage)
                        {
                            this.IsNextPageVisible = true;
                        }
                        else
                        {
                            this.IsNextPageVisible = false;
                        }
                        this.IsBusy = false;
                    }
                    else
                    {
                        // Only this server search reports responses other than OK and
                        // Unauthorized; the other loads ignore them.
                        this.HandleUnprocessableResponseErrorMessage();
                    }
                });
            }
        }




        #region Methods

        /// <summary>
        /// check all customers that are in group
        /// </summary>
        public void CustomerCheckUncheck()
        {
            // Unlike the loaders, this only ticks rows and never clears a tick.
            try
            {

                // Cust keeps CustomerId as a string, so each numeric customer ID is converted to
                // text before comparing.
                foreach (var item in TempCustomersGroupMembers)
                {
                    var cm =
                              Customers.Where(x => x.ID.ToString() == item.CustomerId).Select(s => s).FirstOrDefault();
                    if (cm != null)
                    {
                        cm.IsSelected = true;
                    }
                }


                // Any customer row carrying a group-member id is treated as already in the group.
                foreach (var item in Customers)
                {
                    if (item.CustomersGroupMemberId != null)
                        item.IsSelected = true;
                }


            }
            catch (Exception e)
            {
                // Any exception in the matching is shown to the user instead of being thrown
                // further.
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Remove Member from Group
        /// </summary>
        /// <param name="obj"></param>
        private void OnRemoveCustomerFromGroup(object obj)
        {
            // The delete uses the member-row ID (cgMemId), not the customer's ID; the customer id
            // is used only to find rows in the lists.
            CustomersGroupMember cGM = obj as CustomersGroupMember;
            var cgMemId = cGM.ID;
          
            // Nothing changes, locally or on the server, unless the user confirms with Yes.
            if (MessageBox.Show("Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                try
                {
                    Selectedcustomer =
                                  GroupMembers.Where(x => x.CustomerId == cGM.CustomerId).Select(s => s).FirstOrDefault();

                    // The reply to the delete call is handled in the callback; the try block
                    // surrounds only the lookup and the call that sends the request.
                    POSDataAccess.DeleteCustomerFromGroup(cgMemId, (xx) =>
                    {
                        if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            
                            CustomersGroupMemberResponseBody cGMD = JsonConvert.DeserializeObject<CustomersGroupMemberResponseBody>(xx.Content);
                            // After a delete succeeds, the member list is fetched again instead of
                            // removing the row locally.
                            this.LoadGroupMembers();

                            // The removed customer is unticked only if that customer is on the
                            // currently loaded page.
                            if (Customers != null)
                            {
                                var check =
                                Customers.Where(x => x.ID == cGM.CustomerId).Select(s => s).FirstOrDefault();
                                if (check != null)
                                {
                                    check.IsSelected = false;
                                }
                            }
                            // The alert is posted to the application dispatcher, so it runs on the
                            // UI thread.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert(cGMD.Message);
                            }), null);
                        }
                    }) ;


                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }

        /// <summary>
        /// Matches each deleted row's CustomerId against customer IDs on the current page; rows on
        /// other pages are not affected.
        /// </summary>
        public void OnDeletCustomer()
        {
            if (DeletedCustomers != null)
            {
                long? id = null;


                foreach (var dcust in DeletedCustomers)
                {
                    id = dcust.CustomerId;
                    // on delete check for un check
                    var deleted = Customers.Where(x => x.ID == id).Select(s => s).FirstOrDefault();
                    if (deleted != null)
                    {
                        deleted.IsSelected = false;
                    }
                }
            }
        }




        /// <summary>
        /// Add Customer to Group
        /// </summary>
        /// <param name="obj"></param>
        private void OnAddCustomerToGroup(object obj)
        {
            // Called after a customer checkbox has toggled, so IsSelected already holds the new
            // state: true adds the customer to the group and false removes it.
            var customer = obj as CustomersGroupMember;
            if (customer.IsSelected)
            {
                // The customer is counted as a member right away, before the server replies.
                SelectedCustomers.Add(customer);
                // The payload entry uses Id 0 and the customer ID as a string, which is the Cust
                // shape the add request sends.
                CustomersGroupMembers.Add(new Cust()
                {
                    Id = 0,
                    CustomerId = customer.ID.ToString()
                });

                // When the running record is null it takes the staging collection itself;
                // otherwise the staged entry is appended, and because staging is reset after every
                // add, each add appends only the one new entry.
                if (TempCustomersGroupMembers == null)
                {
                    TempCustomersGroupMembers = this.CustomersGroupMembers;
                }
                else
                {
                    foreach (var item in CustomersGroupMembers)
                    {
                        TempCustomersGroupMembers.Add(item);
                    }
                }

                // ToList takes a copy of the staging list when the request object is built, so
                // replacing CustomersGroupMembers afterwards does not change what is sent.
                POSDataAccess.AddCustomerToGroupMember(new { Id = SelectedCustGroup.Id, Customers = CustomersGroupMembers.ToList() }, (xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        CustomersGroupMemberResponseBody cgMem = JsonConvert.DeserializeObject<CustomersGroupMemberResponseBody>(xx.Content);

                        // The reply carries the full member list, which replaces both the shown
                        // list and the unfiltered copy, and so clears any active search filter.
                        GroupMembers = new ObservableCollection<CustomersGroupMember>(cgMem.Record.CustomersGroupMembers);

                        TempGroupMembers = new ObservableCollection<CustomersGroupMember>(cgMem.Record.CustomersGroupMembers);

                        // SelectedCustomers is rebuilt from the reply, replacing the entries added
                        // locally.
                        SelectedCustomers = new ObservableCollection<CustomersGroupMember>();

                        foreach (var item in GroupMembers)
                        {
                            SelectedCustomers.Add(item);
                        }

                        // Reloads the same customer page so the ticks match the new membership,
                        // and forces the added customer's row to stay ticked.
                        this.LoadAfterAddCustomers(obj as CustomersGroupMember);

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert(cgMem.Message);
                        }), null);
                    }
                });



                // Staging is cleared right after the request is sent, not when the reply arrives.
                CustomersGroupMembers = new ObservableCollection<Cust>();
            }
            else
            {
                // On untick the member row is removed from both local lists before the server is
                // asked, so the members tab updates at once.
                Selectedcustomer =
                           GroupMembers.Where(x => x.CustomerId == customer.ID).Select(s => s).FirstOrDefault();
                GroupMembers.Remove(Selectedcustomer);
                if (TempGroupMembers != null)
                {
                    // Removing the result of FirstOrDefault leaves the list unchanged when no
                    // entry matches, because Remove of a missing item does nothing.
                    TempGroupMembers.Remove(TempGroupMembers.Where(x => x.CustomerId == customer.ID).FirstOrDefault());
                }

                // Deletion uses the group-member id stored on the customer row. Only an OK reply
                // is handled here; an Unauthorized reply does not log the user out.
                POSDataAccess.DeleteCustomerFromGroup(customer.CustomersGroupMemberId, (xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        CustomersGroupMemberResponseBody cgMem = JsonConvert.DeserializeObject<CustomersGroupMemberResponseBody>(xx.Content);

                        // With currentPage set to 0, the following LoadAfterAddCustomers call
                        // requests page 0; the Page value in the reply then sets currentPage
                        // again.
                        currentPage = 0;
                        // When the reply has no Record, the locally trimmed lists are kept and
                        // SelectedCustomers is rebuilt from them.
                        if (cgMem.Record != null)
                        {
                            GroupMembers = new ObservableCollection<CustomersGroupMember>(cgMem.Record.CustomersGroupMembers);
                            TempGroupMembers = new ObservableCollection<CustomersGroupMember>(cgMem.Record.CustomersGroupMembers);
                        }
                        SelectedCustomers = new ObservableCollection<CustomersGroupMember>();
                        foreach (var item in GroupMembers)
                        {
                            SelectedCustomers.Add(item);
                        }
                        // Passes null because there is no row that must be forced ticked after a
                        // removal.
                        this.LoadAfterAddCustomers(null);

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert(cgMem.Message);
                        }), null);
                    }
                });
            }
        }


        /// <summary>
        /// Add New Group Members that are not already added
        /// </summary>
        private void OnAddGroupMember()
        {
            // Sends every staged entry in one request; on success the message box appears and the
            // member list is fetched again, while any other status is ignored.
            POSDataAccess.AddCustomerToGroupMember(new { Id = SelectedCustGroup.Id, Customers = CustomersGroupMembers.ToList() }, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    MessageBox.Show("Customers added to group");
                    this.LoadGroupMembers();
                }
            });
        }
        /// <summary>
        /// Load Group Members
        /// </summary>
        private void LoadGroupMembers()
        {
            // Both membership lists are emptied before the request, so the view shows no members
            // and no ticks until the reply fills them.
            SelectedCustomers = new ObservableCollection<CustomersGroupMember>();
            IsBusy = true;
            var id = SelectedCustGroup.Id;
            GroupMembers = new ObservableCollection<CustomersGroupMember>();
            // Only an OK reply clears IsBusy here.
            POSDataAccess.GetCustomer(id, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    CustomersGroupMemberResponseBody cGMM = JsonConvert.DeserializeObject<CustomersGroupMemberResponseBody>(xx.Content);
                    // The reply fills the shown list and, as a separate collection over the same
                    // items, the unfiltered copy used by OnSearch.
                    GroupMembers = new ObservableCollection<CustomersGroupMember>(cGMM.Record.CustomersGroupMembers);

                    TempGroupMembers = new ObservableCollection<CustomersGroupMember>(cGMM.Record.CustomersGroupMembers);

                    foreach (var item in GroupMembers)
                    {
                        SelectedCustomers.Add(item);
                    }
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// load customers 
        /// </summary>
        private void LoadCustomers()
        {
            // Always sends an empty search text, so paging shows the unfiltered customer list even
            // after a server search.
            IsBusy = true;
            var id = SelectedCustGroup.Id;
            var searchText = "";
            // Requests the page after the last one the server reported. Example: after page 2,
            // this asks for page 3; after a clear, which sets currentPage to 0, it asks for page
            // 1.
            var pageNumber = this.currentPage + 1;
            
            POSDataAccess.GetAllCustomers(id, searchText, pageNumber, this.pageSize, (xx) =>
            {
                // IsBusy is cleared as soon as any reply arrives, whatever its status.
                IsBusy = false;
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    
                    CourseCustomerResponseBody cust = JsonConvert.DeserializeObject<CourseCustomerResponseBody>(xx.Content);
                    // A reply without a Record leaves the current page and the paging state as
                    // they were.
                    if (cust.Record == null)
                    {
                        IsBusy = false;
                        return;
                    }
                    // Each customer on the new page is ticked only if SelectedCustomers holds a
                    // member with that customer id; every other row is explicitly unticked.
                    Customers = new ObservableCollection<CustomersGroupMember>(cust.Record.Customers);
                    foreach (var item in Customers)
                    {
                        var cm =
                             SelectedCustomers.Where(x => x.CustomerId == item.ID).FirstOrDefault();
                        if (cm != null)
                        {
                            item.IsSelected = true;
                            // Only members whose ID is null or 0 lock the row from editing.
                            if (cm.ID == null || cm.ID == 0)
                            {
                                item.IsEditable = false;
                            }                            
                        }
                        else
                        {
                            item.IsSelected = false;
                        }
                    }

                    // currentPage takes the page number from the reply, so the next Next or Prev
                    // is computed from what the server returned.
                    this.totalPage = cust.TotalPages;
                    this.currentPage = cust.Page;

                    // Prev is shown only when the reply's page number is above 1.
                    if (this.currentPage > 1)
                    {
                        this.IsPrevPageVisible = true;
                    }
                    else
                    {
                        this.IsPrevPageVisible = false;
                    }

                    if (this.currentPage < this.totalPage)
                    {
                        this.IsNextPageVisible = true;
                    }
                    else
                    {
                        this.IsNextPageVisible = false;
                    }
                    this.IsBusy = false;
                }

            });
        }

        /// <summary>
        /// Reloads the customer page after a membership change, requesting currentPage itself
        /// rather than the next page. When obj is given, that customer's row is ticked again after
        /// the usual matching. Unlike the other loads it never touches IsBusy.
        /// </summary>
        private void LoadAfterAddCustomers(CustomersGroupMember obj)
        {
            var id = SelectedCustGroup.Id;
            var searchText = "";
            // Uses currentPage unchanged, so after an add the same page is shown again.
            var pageNumber = this.currentPage;
            POSDataAccess.GetAllCustomers(id, searchText, pageNumber, this.pageSize, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    CourseCustomerResponseBody cust = JsonConvert.DeserializeObject<CourseCustomerResponseBody>(xx.Content);
                    Customers = new ObservableCollection<CustomersGroupMember>(cust.Record.Customers);
                    foreach (var item in Customers)
                    {
                        var cm =
                             SelectedCustomers.Where(x => x.CustomerId == item.ID).FirstOrDefault();
                        if (cm != null)
                        {
                            item.IsSelected = true;
                            if (cm.ID == null || cm.ID == 0)
                            {
                                item.IsEditable = false;
                            }
                            
                        }
                        else
                        {
                            item.IsSelected = false;
                        }
                    }

                    // Re-ticks the customer just added, matched by customer ID, in case
                    // SelectedCustomers from the reply holds no entry that matches it.
                    if (obj != null)
                    {
                        var c =
                            Customers.Where(x => x.ID == obj.ID).Select(s => s).FirstOrDefault();
                        if (c != null)
                        {
                            c.IsSelected = true;
                        }
                    }


                    this.totalPage = cust.TotalPages;
                    this.currentPage = cust.Page;

                    if (this.currentPage > 1)
                    {
                        this.IsPrevPageVisible = true;
                    }
                    else
                    {
                        this.IsPrevPageVisible = false;
                    }

                    if (this.currentPage < this.totalPage)
                    {
                        this.IsNextPageVisible = true;
                    }
                    else
                    {
                        this.IsNextPageVisible = false;
                    }
                }

            });
        }

        /// <summary>
        /// load previous page of customers 
        /// </summary>
        private void LoadPrevCustomers()
        {

            // Goes back using the same reply handling as LoadCustomers, but IsBusy is cleared only
            // when the reply is OK.
            IsBusy = true;
            var id = SelectedCustGroup.Id;
            var searchText = "";
            // Example: when currentPage is 3 this asks for page 2; Prev is hidden on page 1, so it
            // is normally not reached from there.
            var pageNumber = this.currentPage - 1;
            POSDataAccess.GetAllCustomers(id, searchText, pageNumber, this.pageSize, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    CourseCustomerResponseBody cust = JsonConvert.DeserializeObject<CourseCustomerResponseBody>(xx.Content);
                    Customers = new ObservableCollection<CustomersGroupMember>(cust.Record.Customers);
                    foreach (var item in Customers)
                    {
                        var cm =
                             SelectedCustomers.Where(x => x.CustomerId == item.ID).FirstOrDefault();
                        if (cm != null)
                        {
                            item.IsSelected = true;
                            if (cm.ID == null || cm.ID == 0)
                            {
                                item.IsEditable = false;
                            }

                        }
                        else
                        {
                            item.IsSelected = false;
                        }
                    }

                    this.totalPage = cust.TotalPages;
                    this.currentPage = cust.Page;

                    if (this.currentPage > 1)
                    {
                        this.IsPrevPageVisible = true;
                    }
                    else
                    {
                        this.IsPrevPageVisible = false;
                    }

                    if (this.currentPage < this.totalPage)
                    {
                        this.IsNextPageVisible = true;
                    }
                    else
                    {
                        this.IsNextPageVisible = false;
                    }
                    this.IsBusy = false;
                }

            });
        }


        #endregion
    }
}
