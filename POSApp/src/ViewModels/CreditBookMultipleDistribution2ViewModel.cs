/*
 * Builds a batch of credit book vouchers paid from the club's holding account and hands them to
 * the current order. The constructor fills the Auto/Specified number choices and requests the
 * departments for the "Credit books" type. Loading the view fetches the expiration strategy, which
 * sets the default end date for new rows. AddCreditBookDistributionVoucher creates the rows, the
 * customer popups fill them, and UpdateTotalAmount keeps the total.
 * AddMultipleCreditBookDistributionVoucher checks the rows against the holding balance, turns rows
 * that match existing credit books into deposits, and passes the rest to the order view model.
 * IsBusy is shared across these steps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.ViewModels;
using POSApp.Data.DataModels;
using POSApp.Extensions;
using POSApp.Data.Repository;
using RestSharp;
using Newtonsoft.Json;
using System.Net;
using POSApp.Data.DataModels.EventManager;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Customers;
using System.Windows;
using System.Configuration;
using POSApp.ViewModels.Settings;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;

namespace POSApp.ViewModels
{
    /// <summary>
    /// NonShared creation policy makes MEF build a new instance for each import, so each dialog
    /// gets its own rows, totals and department lists.
    /// </summary>
    [Export(typeof(CreditBookMultipleDistribution2ViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CreditBookMultipleDistribution2ViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The dialog this view model drives. AddToOrderMultipleCreditBookDistribution closes it
        /// before passing the batch to the order.
        /// </summary>
        DialogWindows.CreditBookMultipleDistributionWindow2 creditBookMultipleDistributionview;
        private ObservableCollection<Voucher> _vouchers;
        private ObservableCollection<Voucher> _tempvouchers;
        /// <summary>
        /// Number-type choices. The constructor puts "Auto" first and "Specified" second, and
        /// several methods rely on FirstOrDefault returning "Auto".
        /// </summary>
        private ObservableCollection<VoucherNumberTypeValues> _SpecifyVoucherType;
        private int _TotalVouchers;
        /// <summary>
        /// Holding account balance, kept as text. GetCrediBookHoldingAccountVouchrDetails sets it
        /// from the server or to "0", and submission converts it with Convert.ToDecimal. A null
        /// string converts to 0, and non-numeric text throws.
        /// </summary>
        private string _HoldingAccountDeposit;
        /// <summary>
        /// Sum of the rounded row amounts, written only by UpdateTotalAmount. Submission compares
        /// this stored value with the holding balance.
        /// </summary>
        private decimal _VouchersTotalAmount;
        private string _holdingAccountVoucherNumber;
        /// <summary>
        /// Holding account voucher chosen in the dialog. Submission refuses to start while it is
        /// null and passes its Id to the order.
        /// </summary>
        private Voucher selectedVoucher;
        /// <summary>
        /// Set when submission starts. It is cleared on the validation exits, on the server replies
        /// handled below, and when the department list arrives.
        /// </summary>
        private bool _IsBusy;
        private bool _ShouldPrintMerchantReceipt;
        private bool _ShouldPrintCustomerReceipt;
        private bool _ShouldPrintVoucherReceipt;
        /// <summary>
        /// Backing field for the Voucher property. LoadDepartment reads its VoucherDepartments to
        /// split departments into assigned and available.
        /// </summary>
        private Voucher voucher;

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand AddCreditBookDistributionVoucherCommand { get; set; }

        public ICommand ViewCustomerProfileCommand { get; set; }

        public ICommand OpenAddCustomerPopupCommand { get; set; }

        public ICommand ClearCommand { get; set; }
        public ICommand OpenSearchCustomerPopupCommand { get; set; }

        public ICommand AddMultipleCreditBookDistributionVoucherCommand { get; set; }

        /// <summary>
        /// Rows of the batch being built. AddCreditBookDistributionVoucher replaces the whole
        /// collection, and submission removes rows that match existing credit books.
        /// </summary>
        public ObservableCollection<Voucher> VouchersList
        {
            get { return _vouchers; }
            set
            {
                _vouchers = value;
                RaisePropertyChanged("VouchersList");
            }
        }
        public ObservableCollection<Voucher> TempVouchersList
        {
            get { return _tempvouchers; }
            set
            {
                _tempvouchers = value;
                RaisePropertyChanged("TempVouchersList");
            }
        }

        public ObservableCollection<VoucherNumberTypeValues> SpecifyVoucherType
        {
            get { return _SpecifyVoucherType; }
            set
            {
                _SpecifyVoucherType = value;
                RaisePropertyChanged("SpecifyVoucherType");
            }
        }

        public int TotalVouchers
        {
            get { return _TotalVouchers; }
            set
            {
                _TotalVouchers = value;
                RaisePropertyChanged("TotalVouchers");
            }
        }

        public string HoldingAccountDeposit
        {
            get { return _HoldingAccountDeposit; }
            set
            {
                _HoldingAccountDeposit = value;
                this.RaisePropertyChanged("HoldingAccountDeposit");
            }
        }

        public decimal VouchersTotalAmount
        {
            get { return _VouchersTotalAmount; }
            set
            {
                _VouchersTotalAmount = value;
                this.RaisePropertyChanged("VouchersTotalAmount");
            }
        }

        /// <summary>
        /// Passed unchanged to CreditBookMultipleDistributionPayments together with the holding
        /// account Id.
        /// </summary>
        public string HoldingAccountVoucherNumber
        {
            get { return _holdingAccountVoucherNumber; }
            set
            {
                _holdingAccountVoucherNumber = value;
                this.RaisePropertyChanged("HoldingAccountVoucherNumber");
            }
        }

        public Voucher SelectedVoucher
        {
            get
            {
                return selectedVoucher;
            }
            set
            {
                selectedVoucher = value;
                RaisePropertyChanged("SelectedVoucher");
            }
        }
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
        /// This flag and the two below are read at submission time and passed as they stand to the
        /// order's payment call.
        /// </summary>
        public bool ShouldPrintMerchantReceipt
        {
            get
            {
                return _ShouldPrintMerchantReceipt;
            }
            set
            {
                _ShouldPrintMerchantReceipt = value;
                RaisePropertyChanged("ShouldPrintMerchantReceipt");
            }
        }
        public bool ShouldPrintCustomerReceipt
        {
            get
            {
                return _ShouldPrintCustomerReceipt;
            }
            set
            {
                _ShouldPrintCustomerReceipt = value;
                RaisePropertyChanged("ShouldPrintCustomerReceipt");
            }
        }

        public bool ShouldPrintVoucherReceipt
        {
            get
            {
                return _ShouldPrintVoucherReceipt;
            }
            set
            {
                _ShouldPrintVoucherReceipt = value;
                RaisePropertyChanged("ShouldPrintVoucherReceipt");
            }
        }

        /// <summary>
        /// Departments applied to every new row. Each entry becomes one VoucherDepartment with only
        /// DepartmentId set. Values are stored through the base class's
        /// GetPropertyValue/SetPropertyValue.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.EventManager.ManageDepartment> AssignedDepartments
        {
            get { return GetPropertyValue<ObservableCollection<ManageDepartment>>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Departments the server reports as assigned to the "Credit books" type.
        /// GetVoucherTypeDepartmentList copies them into AssignedDepartments.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.EventManager.ManageDepartment> VoucherDepartmentList
        {
            get { return GetPropertyValue<ObservableCollection<ManageDepartment>>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// The server's available departments, minus any that are also assigned.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.EventManager.ManageDepartment> AvailableDepartments
        {
            get { return GetPropertyValue<ObservableCollection<ManageDepartment>>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Unlike the other properties, the setter raises no change notification.
        /// </summary>
        public Voucher Voucher
        {
            get { return voucher; }
            set { voucher = value; }
        }
        /// <summary>
        /// Strategies returned for the credit book type. OnLoadVoucherType applies them in order,
        /// so the last one decides ExpiresOnSpecificDate.
        /// </summary>
        public List<VoucherTypeExpirationStrategy> SelectedExpirationStrategy
        {
            get => GetPropertyValue<List<VoucherTypeExpirationStrategy>>();
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Default ValidityEndDate for rows created afterwards. Null leaves new rows without an end
        /// date, and the date-order check then skips them.
        /// </summary>
        public DateTime? ExpiresOnSpecificDate
        {
            get => GetPropertyValue<DateTime?>();
            set => SetPropertyValue(value);
        }

        /// <summary>
        /// MEF supplies the dialog and the event aggregator. The constructor sets EventAggregator
        /// before the [Import] properties are satisfied.
        /// </summary>
        [ImportingConstructor]
        public CreditBookMultipleDistribution2ViewModel(DialogWindows.CreditBookMultipleDistributionWindow2 creditBookview, IEventAggregator eventAggregator)
        {
            creditBookMultipleDistributionview = creditBookview;
            EventAggregator = eventAggregator;
            // Order matters: "Auto" at index 0 is the default that
            // AddCreditBookDistributionVoucher and CBDistributionForExistingVoucher pick with
            // FirstOrDefault.
            SpecifyVoucherType = new ObservableCollection<VoucherNumberTypeValues>();
            SpecifyVoucherType.Add(new VoucherNumberTypeValues() { SelectedVoucherNumberType = "Auto" });
            SpecifyVoucherType.Add(new VoucherNumberTypeValues() { SelectedVoucherNumberType = "Specified" });
            VouchersTotalAmount = decimal.Zero;
            InitCommand();
            // The department request starts here, before any rows exist. Rows created before its
            // reply arrives get an empty department list, because a null AssignedDepartments is
            // replaced by an empty collection.
            GetVoucherTypeDepartmentList();
        }

        private void InitCommand()
        {
            // Loading the view only fetches the expiration strategy. The departments were already
            // requested in the constructor.
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            AddCreditBookDistributionVoucherCommand = new DelegateCommand(AddCreditBookDistributionVoucher);
            ViewCustomerProfileCommand = new DelegateCommand<object>(OnViewCustomerProfile);
            OpenAddCustomerPopupCommand = new DelegateCommand<object>(OpenAddCustomer);
            // The command parameter is the row to remove, so the binding must pass a Voucher.
            ClearCommand = new DelegateCommand<Voucher>(ClearVoucherData);
            OpenSearchCustomerPopupCommand = new DelegateCommand<object>(OpenSearchCustomerPopup);
            AddMultipleCreditBookDistributionVoucherCommand = new DelegateCommand(AddMultipleCreditBookDistributionVoucher);
        }

        private void ViewLoaded()
        {
            OnLoadVoucherType();
        }
        /// <summary>
        /// Discards any existing rows, with their amounts and customers, and builds TotalVouchers
        /// fresh rows numbered from 1. For example, 3 gives SeqNo 1, 2 and 3, while 0 or a negative
        /// count gives an empty list and a total of 0.
        /// </summary>
        public void AddCreditBookDistributionVoucher()
        {
            VouchersList = new ObservableCollection<Voucher>();
            for (int i = 1; i <= TotalVouchers; i++)
            {
                // Each row takes the club and course of the selected course, an empty club voucher
                // type, "Auto" numbering, today as its start date, the current default end date
                // and a copy of the assigned departments.
                this.VouchersList.Add(new Voucher()
                {
                    SeqNo = i,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    CourseId = ApplicationData.Instance.SelectedCourse.ID,
                    VoucherType = "CreditBook",
                    SelectedClubVoucherType = new ClubVoucherTypeValues()
                    {
                        Id = 0,
                        Name = ""
                    },
                    VoucherNumberType = SpecifyVoucherType.FirstOrDefault().SelectedVoucherNumberType,
                    ValidityStartDate = DateTime.Now.Date,
                    VoucherDepartments = (AssignedDepartments ?? new ObservableCollection<ManageDepartment>())
                    .Select(x =>
                        new VoucherDepartment()
                        {
                            DepartmentId = x.Id
                        }
                     ).ToList(),
                    ValidityEndDate = ExpiresOnSpecificDate
                });
            }
            // Recomputes the total for the new list so the display does not keep the previous
            // batch's sum.
            UpdateTotalAmount();
        }

        /// <summary>
        /// Checks the batch, looks up any specified voucher numbers on the server, and hands new
        /// vouchers and top-up deposits to the order. The checks run in order: holding account, at
        /// least one row, positive amounts, balance, then date order. Each failed check shows a
        /// warning, clears IsBusy and stops.
        /// </summary>
        public void AddMultipleCreditBookDistributionVoucher()
        {
            IsBusy = true;

            if (SelectedVoucher == null)
            {
                MessageBox.Show($"Please select holding account", "Warning",
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                IsBusy = false;
                return;
            }
            else if (VouchersList == null || VouchersList.Count() == 0)
            {
                MessageBox.Show($"Please add atleast one voucher to proceed.", "Warning",
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                IsBusy = false;
                return;
            }
            else if (VouchersList.Any(a => a.VoucherAmount <= Convert.ToDecimal(0)))
            {
                MessageBox.Show($"Voucher amount should be greater than 0.", "Warning",
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                IsBusy = false;
                return;
            }
            // Copies each row's amount into Total before the balance check and the hand-off.
            // ToList is needed because ForEach is a List method.
            VouchersList.ToList().ForEach(s => s.Total = s.VoucherAmount);
            // Uses VouchersTotalAmount as last computed by UpdateTotalAmount, not a fresh sum. For
            // example, a total of 150.00 against a balance of "120" stops here.
            if (VouchersTotalAmount > Convert.ToDecimal(HoldingAccountDeposit))
            {
                MessageBox.Show($"Holding account balance is Insufficient!", "Warning",
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                IsBusy = false;
                return;
            }
            else if (VouchersList.Any(a => a.ValidityStartDate != null && a.ValidityEndDate != null && a.ValidityStartDate >= a.ValidityEndDate))
            {
                MessageBox.Show($"Expiration end date should be greater than start date.", "Warning",
                                    MessageBoxButton.OK, MessageBoxImage.Warning);
                IsBusy = false;
                return;
            }
            // Collects rows marked "Specified" that have a non-blank number; these may refer to
            // existing credit books. The query is deferred, so each Count, ToList or
            // FirstOrDefault rescans VouchersList as it is at that moment, and rows removed below
            // drop out of later lookups.
            var spcifiedVoucherList = VouchersList.Where(s => !string.IsNullOrWhiteSpace(s.voucherNumber) && s.VoucherNumberType == "Specified");
            // Collects top-ups onto existing credit books, one deposit per matched row.
            ObservableCollection<VoucherDeposit> voucherDepositsList = new ObservableCollection<VoucherDeposit>();
            ObservableCollection<Voucher> ExpierdVoucherList = new ObservableCollection<Voucher>();
            if (spcifiedVoucherList != null && spcifiedVoucherList.Count() > 0)
            {
                // Sends the club id and the specified rows themselves. The reply's records are
                // then processed on the UI dispatcher.
                POSDataAccess.SearchMultipleCreditVoucherListData(new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, voucherNumbers = spcifiedVoucherList.ToList() }, (xx =>
                {
                    // An unauthorized reply logs the user out and ends submission without touching
                    // the rows.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The reply is parsed in the callback, and the changes to bound rows and
                        // dialogs are posted to the dispatcher.
                        CreditVoucherResponseBody response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                        App.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (response.Status == 1 && response.Record != null)
                            {
                                // Only records of type "CreditBook" are considered. A specified
                                // number that matches no such record stays in VouchersList and is
                                // sent as a new voucher.
                                var creditBookVouchers = response.Record.Where(x => x.VoucherType == "CreditBook").ToList();

                                if (creditBookVouchers != null && creditBookVouchers.Count > 0)
                                {
                                    foreach (var voucher in creditBookVouchers)
                                    {

                                        // The first expired credit book found stops the whole
                                        // submission, showing its number, and nothing goes to the
                                        // order. A voucher counts as expired when its end date is
                                        // before today, so one ending today still passes.
                                        if (voucher.ValidityEndDate != null && voucher.ValidityEndDate < (DateTime.Now.Date))
                                        {
                                            ExpierdVoucherList.Add(voucher);
                                            IsBusy = false;
                                            MessageBox.Show($"{voucher.voucherNumber} Vouchers Expierd", "Warning",
                                                      MessageBoxButton.OK, MessageBoxImage.Warning); 
                                            return;
                                        }
                                    }
                                    // Numbers are compared case-insensitively through ToLower. For
                                    // example, a row "ab12" with amount 50 that matches server
                                    // voucher "AB12" with Id 9 is removed from VouchersList and
                                    // becomes a deposit with CreditVoucherId 9, DepositAmount 50
                                    // and PaymentAmount 50.
                                    foreach (var voucherd in creditBookVouchers)
                                    {
                                        var matchedVoucher = spcifiedVoucherList.FirstOrDefault(s => s.voucherNumber.ToLower() == voucherd.voucherNumber.ToLower());
                                        if (matchedVoucher != null)
                                        {
                                            VouchersList.Remove(matchedVoucher);
                                            VoucherDeposit voucherDeposits = new VoucherDeposit();
                                            voucherDeposits.CreditVoucherId = voucherd.Id;
                                            voucherDeposits.DepositAmount = matchedVoucher.VoucherAmount;
                                            voucherDeposits.PaymentAmount = matchedVoucher.VoucherAmount;
                                            voucherDepositsList.Add(voucherDeposits);
                                        }
                                    }
                                }
                                // Stops when neither new vouchers nor deposits remain to send.
                                if (VouchersList.Count <= 0 && voucherDepositsList.Count <= 0)
                                {
                                    MessageBox.Show($"Vouchers Expierd", "Warning",
                                                      MessageBoxButton.OK, MessageBoxImage.Warning);
                                    IsBusy = false;
                                    return;
                                }
                                // Rows still in VouchersList become new vouchers, and the matched
                                // ones go as deposits. The live collection is passed, not a copy.
                                AddToOrderMultipleCreditBookDistribution(VouchersList, voucherDepositsList, SelectedVoucher.Id, ShouldPrintMerchantReceipt, ShouldPrintCustomerReceipt, ShouldPrintVoucherReceipt);
                            }
                            else if (response.Status == 0)
                            {
                                // Status 0 shows the server's own message and sends nothing.
                                MessageBox.Show($"{response.Message}", "Warning",
                                              MessageBoxButton.OK, MessageBoxImage.Warning);
                                IsBusy = false;
                                return;
                            }
                        }));
                    }
                    else
                    {
                        // Any other HTTP status shows a generic error. This branch runs in the
                        // callback itself, not through the dispatcher.
                        MessageBox.Show("Something went wrong");
                        IsBusy = false;
                        return;
                    }
                }));
            }
            else
            {
                // With no specified numbers there is nothing to look up, so every row goes as a
                // new voucher and the deposits argument is null.
                AddToOrderMultipleCreditBookDistribution(VouchersList, null, SelectedVoucher.Id, ShouldPrintMerchantReceipt, ShouldPrintCustomerReceipt, ShouldPrintVoucherReceipt);
            }

        }

        /// <summary>
        /// add the multiple credit book distributions to order
        /// </summary>
        public void AddToOrderMultipleCreditBookDistribution(ObservableCollection<Voucher> voucherDataList, ObservableCollection<VoucherDeposit> voucherDeposits, long creditBookHoldingAccountVoucherId, bool shouldPrintMerchantReceipt, bool shouldPrintCustomerReceipt, bool shouldPrintVoucherReceipt)
        {
            // The dialog closes before the hand-off, so every earlier warning must happen before
            // this call.
            creditBookMultipleDistributionview.Close();
            // Takes the customer from the first row with a positive CustomerId. Customers on later
            // rows are not consulted here.
            var Customer = voucherDataList.FirstOrDefault(s => s.CustomerId > 0)?.Customers;
            IsBusy = false;
            POSApp.Data.DataModels.Customer customerdata = new Data.DataModels.Customer();
            if (Customer?.ID > 0)
            {
                customerdata.CustomerId = Customer.ID;
                customerdata.GolferId = 0;
                customerdata.FirstName = Customer.FirstName;
                customerdata.LastName = Customer.LastName;
                customerdata.MobileNo = Customer.MobileNo;
                customerdata.Email = Customer.Email;
            }
            else
            {
                customerdata.CustomerId = 0;
                customerdata.Email = "";
                customerdata.FirstName = "";
                customerdata.LastName = "";
                customerdata.MobileNo = "";
                customerdata.GolferId = 0;
                customerdata.Gender = "M";
            }
            // Empty collections are turned into null before the hand-off. For example, when every
            // row matched an existing credit book, the voucher list goes as null and only the
            // deposits are sent.
            var voucherDataList1 = voucherDataList != null && voucherDataList.Count() > 0 ? voucherDataList : null;
            var voucherDeposits1 = voucherDeposits != null && voucherDeposits.Count() > 0 ? voucherDeposits : null;
            // Passes the new vouchers, the deposits, the holding account number and Id, the event
            // aggregator and the three print flags to the order view model.
            ApplicationData.Instance.OrderViewModel.CreditBookMultipleDistributionPayments(voucherDataList1, voucherDeposits1, HoldingAccountVoucherNumber, creditBookHoldingAccountVoucherId, this.EventAggregator, shouldPrintMerchantReceipt, shouldPrintCustomerReceipt, shouldPrintVoucherReceipt);
        }

        /// <summary>
        /// Opens the add customer popup and assigns the new customer to the voucher
        /// </summary>
        /// <param name="obj"></param>
        private void OpenAddCustomer(object obj)
        {
            try
            {
                // The parameter is the row from the binding. A cast failure or a popup error is
                // caught below and reported through HandleExceptionErrorMessage.
                Voucher EditVoucher = (Voucher)obj;
                POSApp.DialogWindows.Customers.AddCustomerPopUp popup = new POSApp.DialogWindows.Customers.AddCustomerPopUp(this.EventAggregator, false);
                popup.viewModel.ModalTitle = "ADD CUSTOMER";

                popup.viewModel.IsGeneralTabSelected = true;
                // A false result together with a positive CustomerId is treated as a saved
                // customer. Cancelling without saving leaves the row unchanged.
                bool? result = popup.ShowDialog();
                if ((result == false) && (popup.viewModel.CustomerId > 0))
                {
                    // Copies the new customer into both the nested Customers object and the flat
                    // fields on the row, so views bound to either show the same person.
                    EditVoucher.Customers = new GF_Customer();
                    EditVoucher.Customers.Name = popup.viewModel.Customer.FirstName + " " + popup.viewModel.Customer.LastName;
                    EditVoucher.Customers.ID = (int)popup.viewModel.CustomerId;
                    EditVoucher.Customers.FirstName = popup.viewModel.Customer.FirstName;
                    EditVoucher.Customers.LastName = popup.viewModel.Customer.LastName;
                    EditVoucher.Customers.MobileNo = popup.viewModel.Customer.MobileNo;
                    EditVoucher.Customers.Email = popup.viewModel.Customer.Email;
                    EditVoucher.Customers.Address = popup.viewModel.Address.GetFullAddress().ToString();
                    EditVoucher.CustomerId = (int)popup.viewModel.CustomerId;
                    EditVoucher.FirstName = popup.viewModel.Customer.FirstName;
                    EditVoucher.LastName = popup.viewModel.Customer.LastName;
                }
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Removes the voucher from the list
        /// </summary>
        /// <param name="obj"></param>
        private void ClearVoucherData(Voucher obj)
        {
            Voucher voucher = obj as Voucher;
            // Finds the row by the list's equality, so the same row object the binding passed is
            // removed. The total is not recomputed here.
            int index = VouchersList.IndexOf(voucher);
            VouchersList.RemoveAt(index);
        }

        private void OpenSearchCustomerPopup(object obj)
        {
            Voucher EditVoucher = (Voucher)obj;
            POSOrder isGA = null;
            Customer golflinkMems = null;
            POSApp.DialogWindows.AddSelectCustomerPopupView addSelectCustomerPopupView = new AddSelectCustomerPopupView(golflinkMems, isGA, EventAggregator, false, null, false);
            addSelectCustomerPopupView.ShowDialog();
            // After a customer is picked, their details are copied onto the row, and
            // CBDistributionForExistingVoucher then checks whether they already hold credit books.
            if (addSelectCustomerPopupView.Customer != null)
            {
                EditVoucher.Customers = new GF_Customer();
                EditVoucher.Customers.Name = addSelectCustomerPopupView.NewCustomer.FirstName + " " + addSelectCustomerPopupView.NewCustomer.LastName;
                EditVoucher.Customers.ID = (int)addSelectCustomerPopupView.NewCustomer.CustomerId;
                EditVoucher.Customers.FirstName = addSelectCustomerPopupView.NewCustomer.FirstName;
                EditVoucher.Customers.LastName = addSelectCustomerPopupView.NewCustomer.LastName;
                EditVoucher.Customers.MobileNo = addSelectCustomerPopupView.NewCustomer.MobileNo;
                EditVoucher.Customers.Email = addSelectCustomerPopupView.NewCustomer.Email;
                EditVoucher.Customers.Address = addSelectCustomerPopupView.NewCustomer.Address.ToString();
                EditVoucher.CustomerId = (int)addSelectCustomerPopupView.NewCustomer.CustomerId;
                EditVoucher.FirstName = addSelectCustomerPopupView.NewCustomer.FirstName;
                EditVoucher.LastName = addSelectCustomerPopupView.NewCustomer.LastName;
                // This check runs asynchronously and may switch the row to "Specified" with an
                // existing voucher number, which submission later turns into a deposit.
                CBDistributionForExistingVoucher(EditVoucher);
            }
        }

        /// <summary>
        /// Opens the profile of the voucher's customer
        /// </summary>
        /// <param name="obj"></param>
        private void OnViewCustomerProfile(object obj)
        {
            Voucher selectedVoucher = (Voucher)obj;
            // Only a null id counts as anonymous. An id of 0 goes on to OpenCustomerProfilePopup,
            // which then does nothing because it only opens positive ids.
            if (selectedVoucher.CustomerId == null)
            {
                MessageBox.Show("Anonymous customer.");
            }
            else
            {
                OpenCustomerProfilePopup(selectedVoucher);
            }
        }
        private void OpenCustomerProfilePopup(Voucher EditVoucher)
        {
            int customerId = Convert.ToInt32(EditVoucher.CustomerId);
            if (customerId > 0)
            {
                POSApp.DialogWindows.Customers.AddCustomerPopUp popup = new POSApp.DialogWindows.Customers.AddCustomerPopUp(Convert.ToInt64(customerId), this.EventAggregator);
                // Owning the popup by the main window keeps it above the application while the
                // modal dialog is shown.
                popup.Owner = Application.Current.MainWindow;
                bool? result = popup.ShowDialog();

                // Update the voucher if the customer got updated
                if ((result == false) && (popup.viewModel.IsGeneralSaveSuccess))
                {
                    // Updates the existing nested customer object in place, whereas the add flow
                    // creates a new GF_Customer.
                    EditVoucher.Customers.Name = popup.viewModel.Customer.FirstName + " " + popup.viewModel.Customer.LastName;
                    EditVoucher.Customers.ID = (int)popup.viewModel.CustomerId;
                    EditVoucher.Customers.FirstName = popup.viewModel.Customer.FirstName;
                    EditVoucher.Customers.LastName = popup.viewModel.Customer.LastName;
                    EditVoucher.Customers.MobileNo = popup.viewModel.Customer.MobileNo;
                    EditVoucher.Customers.Email = popup.viewModel.Customer.Email;
                    EditVoucher.Customers.Address = popup.viewModel.Address.GetFullAddress().ToString();
                    EditVoucher.CustomerId = (int)popup.viewModel.CustomerId;
                    EditVoucher.FirstName = popup.viewModel.Customer.FirstName;
                    EditVoucher.LastName = popup.viewModel.Customer.LastName;
                }
            }
        }
       
        /// <summary>
        /// Selection changed handler for the voucher number type
        /// </summary>
        /// <param name="voucher"></param>
        public void SpecifyVoucherNoSelectedChange(Voucher voucher)
        {

        }
        /// <summary>
        /// To get the credit book holgind account voucher details
        /// </summary>
        public void GetCrediBookHoldingAccountVouchrDetails()
        {
            // Returns silently when no course is selected, leaving HoldingAccountDeposit
            // unchanged.
            var SelectedCourse = ApplicationData.Instance.SelectedCourse;
            if (SelectedCourse == null)
            {
                return;
            }
            long clubId = SelectedCourse.Club.ClubId;
            // The holding account is looked up by number "CB" followed by the club id, so club 42
            // gives "CB42". The request asks for the first page of up to 10 records.
            POSDataAccess.GetCreditVoucherListData(new
            {
                VoucherNumber = "CB" + clubId,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                VoucherType = "CreditBookHoldingAccount",
                PageNo = 1,
                ResultCount = 10
            }, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    CreditVoucherResponseBody response = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (response.Status == 1)
                        {
                            if (response.Record != null && response.Record.Count > 0)
                            {
                                // Uses the first record's VoucherBalance. No records or status 0
                                // give "0", after which any positive batch total fails the balance
                                // check. A non-OK reply other than unauthorized leaves the
                                // previous value in place.
                                HoldingAccountDeposit = response.Record.FirstOrDefault().VoucherBalance.ToString();
                            }
                            else
                            {
                                HoldingAccountDeposit = "0";
                            }

                        }
                        else if (response.Status == 0)
                        {
                            HoldingAccountDeposit = "0";
                        }
                    }));
                }
                else
                {

                    return;
                }
            }));
        }
        /// <summary>
        /// Cb distribution For existing voucher
        /// </summary>
        /// <param name="voucherDetails"></param>
        public void CBDistributionForExistingVoucher(Voucher voucherDetails)
        {
            // The customer's id as text is the search string, and up to 50 of their credit book
            // vouchers are requested.
            string SearchString = voucherDetails.CustomerId.ToString();
            POSDataAccess.GetCreditVoucherListByCustomer(new
            {
                SearchString,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                PageNo = 1,
                voucherType = "CreditBook",
                ResultCount = 50 
            }, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    CreditVoucherResponseBody record = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (record.Record != null && record.Record.Count > 0)
                        {
                            // Offers to top up an existing credit book, with No as the default
                            // button.
                            if (MessageBox.Show(voucherDetails?.Customers?.FirstName + " " + voucherDetails?.Customers?.LastName + " already has some credit book vouchers.\n Would you like to apply this Credit Book Distribution to an existing Credit Book?", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.YesNo, MessageBoxImage.Information, MessageBoxResult.No) == MessageBoxResult.Yes)
                            {
                                // Lets the user choose one of the customer's returned credit
                                // books. Closing the dialog without a choice leaves the row as it
                                // was.
                                var window = new POSApp.DialogWindows.SelectCreditBookVoucher(SearchString, record);
                                window.Owner = System.Windows.Application.Current.MainWindow;
                                window.ShowDialog();
                                if (window.SelectedVoucher != null)
                                {
                                    // This test compares with the current time, while submission
                                    // compares with today's date. A voucher ending at midnight
                                    // today is refused here but would pass at submission.
                                    if (window.SelectedVoucher.ValidityEndDate != null && window.SelectedVoucher.ValidityEndDate < DateTime.Now)
                                    {
                                        MessageBox.Show("Voucher Expired", ConfigurationManager.AppSettings["AppDisplayName"],
                                                        MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;

                                    }
                                    // Switches the row to "Specified" with the chosen voucher's
                                    // number, so submission will match it and turn it into a
                                    // deposit instead of a new voucher.
                                    voucherDetails.VoucherNumberType = SpecifyVoucherType.Where(x => x.SelectedVoucherNumberType == "Specified").FirstOrDefault().SelectedVoucherNumberType;
                                    voucherDetails.VoucherNumber = window.SelectedVoucher.VoucherNumber;
                                }
                            }
                            else
                            {
                                // Answering No, or a customer with no credit books, resets the row
                                // to "Auto" with an empty number, dropping any existing voucher
                                // chosen before.
                                voucherDetails.VoucherNumberType = SpecifyVoucherType.FirstOrDefault().SelectedVoucherNumberType;
                                voucherDetails.VoucherNumber = string.Empty;
                            }
                        }
                        else
                        {
                            voucherDetails.VoucherNumberType = SpecifyVoucherType.FirstOrDefault().SelectedVoucherNumberType;
                            voucherDetails.VoucherNumber = string.Empty;
                        }

                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    return;
                }
            }));
        }
        /// <summary>
        /// Calculate the Voucher total Amount
        /// </summary>
        public void UpdateTotalAmount()
        {
             // Rounds each amount to two decimals, going through double, with midpoints rounded
             // away from zero. For example, 7.126 and 2.5 become 7.13 and 2.50, for a total of
             // 9.63.
             VouchersList.ForEach(s => s.VoucherAmount = Convert.ToDecimal(Math.Round(Convert.ToDouble(s.VoucherAmount), 2, MidpointRounding.AwayFromZero)));
            VouchersTotalAmount = VouchersList?.Sum(s => s.VoucherAmount) ?? default(decimal);

        }
        /// <summary>
        /// Loads the expiration strategy of the credit book voucher type
        /// </summary>
        public void OnLoadVoucherType()
        {
            // The expiration strategy is requested by type name "Credit books" with id 0.
            var  VoucherType = "Credit books";
            POSDataAccess.SelectedVoucherTypeExpirationStrategy(0,
                    VoucherType, (xx =>
                    {
                        // Non-OK replies are ignored, keeping the previous strategy and default
                        // end date.
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            SelectedExpirationStrategy = new List<VoucherTypeExpirationStrategy>();
                            VoucherTypeExpirationStrategyResponse response = JsonConvert.DeserializeObject<VoucherTypeExpirationStrategyResponse>(xx.Content);
                            if (response.Status == 1)
                            {
                                ObservableCollection<VoucherTypeExpirationStrategy> selectedExpirationStrat = new ObservableCollection<VoucherTypeExpirationStrategy>(response.Record.voucherTypeStrategy);
                                SelectedExpirationStrategy = selectedExpirationStrat.ToList();
                                // Each strategy overwrites ExpiresOnSpecificDate, so with several
                                // strategies the last one wins.
                                foreach (var selectedStrategy in SelectedExpirationStrategy)
                                {
                                    if (selectedStrategy.ExpirationStrategy == "On Specific Date")
                                    {
                                        ExpiresOnSpecificDate = selectedStrategy.ExpiresOnSpecificDate;
                                    }
                                    else if (selectedStrategy.ExpirationStrategy == "Expire After Days")
                                    {
                                        // Adds days, then months, then years to the current date
                                        // and time. For example, 0 days, 6 months and 1 year give
                                        // a date 18 months from now. Because days are added first,
                                        // a start near month end can land differently than adding
                                        // months first would.
                                        var days = Convert.ToInt32(selectedStrategy.ExpiresAfterActivationDateDays);
                                        var months = Convert.ToInt32(selectedStrategy.ExpiresAfterActivationDateMonth);
                                        var years = Convert.ToInt32(selectedStrategy.ExpiresAfterActivationDateYears);
                                        var currentDate = DateTime.Now;
                                        var expireFromactivation = currentDate.AddDays(days).AddMonths(months).AddYears(years);
                                        ExpiresOnSpecificDate = expireFromactivation;
                                    }
                                    else
                                    {
                                        // The yearly strategy needs both a month and a day. If
                                        // either is missing, the default end date becomes null.
                                        DateTime? temp = null;
                                        if (selectedStrategy.ExpiresOnSpecificDateEachYearMonth != null)
                                        {
                                            if (selectedStrategy.ExpiresOnSpecificDateEachYearDay != null)
                                            {
                                                var selExpMonth = selectedStrategy.ExpiresOnSpecificDateEachYearMonth.Value;
                                                var selExpDay = selectedStrategy.ExpiresOnSpecificDateEachYearDay.Value;
                                                var year = DateTime.Now.Year;
                                                // The day is capped at the month's length in the
                                                // current year, so a day of 31 in a 30-day month
                                                // becomes 30.
                                                DateTime customDate = new DateTime(year, selExpMonth, Math.Min(selExpDay, DateTime.DaysInMonth(year, selExpMonth)));

                                                // Reaching the date, including on the day itself,
                                                // pushes expiry to the same date next year, so new
                                                // vouchers never expire today.
                                                if (DateTime.Now.Date >= customDate.Date)
                                                {
                                                    customDate = customDate.AddYears(1);
                                                }

                                                temp = customDate;
                                            }
                                        }
                                        ExpiresOnSpecificDate = temp;
                                    }
                                }
                            }
                        }
                    }));
        }
        public void OnImportsSatisfied()
        {
        }
        /// <summary>
        /// Fetches the club's departments and splits them into assigned and available by matching
        /// each department id against the Voucher property's VoucherDepartments.
        /// </summary>
        private void LoadDepartment()
        {
            try
            {
                POSDataAccess.GetDepartments(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        DepartmentResponseBody response = JsonConvert.DeserializeObject<DepartmentResponseBody>(xx.Content);
                        if (response.Record != null)
                        {
                            AssignedDepartments = new ObservableCollection<ManageDepartment>();
                            AvailableDepartments = new ObservableCollection<ManageDepartment>(response.Record.Departments);
                            // Without existing department links on the voucher, every department
                            // stays available and none are assigned.
                            if (voucher.VoucherDepartments?.Count > 0)
                            {
                                foreach (var item in response.Record.Departments)
                                {
                                    foreach (VoucherDepartment dept in voucher.VoucherDepartments)
                                    {
                                        if (item.Id == dept.DepartmentId)
                                        {
                                            AssignedDepartments.Add(item);
                                            AvailableDepartments.Remove(item);

                                        }
                                    }

                                }
                            }
                        }
                        else
                        {
                            HandleResponseMessage(response.Message);
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                HandleResponseMessage(ex.Message);
            }
        }
        /// <summary>
        /// Service Call To Get the voucher Type Department Voucher Lists
        /// </summary>
        private void GetVoucherTypeDepartmentList()
        {
            // Requests departments by club and type name "Credit books" with no type id. Any
            // previous selection is cleared first.
            long? clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            long? voucherTypeId = null;
            string voucherType = "Credit books";
            if (VoucherDepartmentList != null && VoucherDepartmentList.Count > 0)
            {
                VoucherDepartmentList.Clear();
            }

            if (AssignedDepartments != null && AssignedDepartments.Count > 0)
            {
                AssignedDepartments = new ObservableCollection<ManageDepartment>();
            }

            POSApp.Data.Repository.POSDataAccess.GetVoucherTypeDepartmentLoadList(clubId, voucherTypeId, voucherType, (x =>
            {
                // Any reply clears IsBusy, including unauthorized and failed ones.
                IsBusy = false;

                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<VoucherTypeDepartmentListResponse>(x.Content);

                    if (response.Status == 1)
                    {
                        if (response.Record != null)
                        {
                            App.Current.Dispatcher.BeginInvoke(
                                    new Action(() =>
                                    {
                                        // VoucherDepartmentList and AvailableDepartments are
                                        // replaced just below anyway. Only AssignedDepartments
                                        // keeps its existing collection, which the loop then
                                        // appends to.
                                        if (VoucherDepartmentList == null)
                                        {
                                            VoucherDepartmentList = new ObservableCollection<ManageDepartment>();
                                        }

                                        if (AvailableDepartments == null)
                                        {
                                            AvailableDepartments = new ObservableCollection<ManageDepartment>();
                                        }

                                        if (AssignedDepartments == null)
                                        {
                                            AssignedDepartments = new ObservableCollection<ManageDepartment>();
                                        }

                                        // The department lists sit two Record levels deep in the
                                        // reply.
                                        VoucherDepartmentList = new ObservableCollection<ManageDepartment>(response.Record.Record.assignedvoucherTypeDepartments);
                                        AvailableDepartments = new ObservableCollection<ManageDepartment>(response.Record.Record.availablevoucherTypeDepartments);
                                        foreach (var dept in VoucherDepartmentList)
                                        {
                                            AssignedDepartments.Add(dept);
                                            if (AvailableDepartments.Count > 0)
                                            {
                                                // Moves each assigned department out of the
                                                // available list. Single expects exactly one
                                                // available entry with that id, and an empty
                                                // available list skips the removal.
                                                AvailableDepartments.Remove(AvailableDepartments.Where(i => i.Id.Equals(dept.Id)).Single());
                                            }

                                        }
                                        IsBusy = false;
                                    }));
                        }
                    }
                }
            }));
        }
    }
}
