/*
 * Builds a batch of credit book vouchers funded from a selected holding account and hands them to
 * the order screen for payment. On construction it copies the passed voucher's club voucher type,
 * requests that type's expiration strategies to work out an expiry date, and loads the type's
 * assigned departments. Rows generated later copy the expiry and departments at the moment they
 * are generated. The user sets a count, edits amounts and customers per row, and submits.
 * Submission checks the rows against HoldingAccountDeposit, turns rows whose specified numbers
 * match existing credit books on the server into deposits, closes the window and calls
 * OrderViewModel with the remaining new vouchers and the deposits.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Customers;
using POSApp.Extensions;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using Newtonsoft.Json;
using RestSharp;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Web.Script.Serialization;
using System;
using System.Configuration;
using Telerik.Windows.Controls;
using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels.Settings;
using POSApp.Data.DataModels.Settings;
using System.Windows.Input;

using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
namespace POSApp.ViewModels
{
    /// <summary>
    /// MEF exports the view model as NonShared, so each import gets its own instance, with its own
    /// window, voucher and row list.
    /// </summary>
    [Export(typeof(CreditBookMultipleDistributionViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CreditBookMultipleDistributionViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Local Variable

        /// <summary>
        /// Rows being distributed. AddCreditBookDistributionVoucher replaces the whole list;
        /// ClearVoucherData and the deposit matching in AddMultipleCreditBookDistributionVoucher
        /// remove rows from it.
        /// </summary>
        private ObservableCollection<Voucher> _vouchers;
        private ObservableCollection<Voucher> _tempvouchers;
        /// <summary>
        /// Number type choices. The constructor adds "Auto" first and "Specified" second, and
        /// FirstOrDefault on this list is used elsewhere to pick "Auto".
        /// </summary>
        private ObservableCollection<VoucherNumberTypeValues> _SpecifyVoucherType;
        private int _TotalVouchers;
        /// <summary>
        /// Holding account balance kept as text. AddMultipleCreditBookDistributionVoucher parses it
        /// with Convert.ToDecimal, so a null value counts as 0 and any positive total is then
        /// rejected as insufficient.
        /// </summary>
        private string _HoldingAccountDeposit;
        /// <summary>
        /// Sum of the rounded row amounts, recomputed only by UpdateTotalAmount. The submit check
        /// compares against this stored value rather than summing the rows again.
        /// </summary>
        private decimal _VouchersTotalAmount;
        private string _holdingAccountVoucherNumber;
        /// <summary>
        /// Holding account picked in the dialog. Submission refuses to run without it and passes
        /// its Id as the funding voucher.
        /// </summary>
        private Voucher selectedVoucher;
        /// <summary>
        /// Owning dialog, closed by AddToOrderMultipleCreditBookDistribution before the order
        /// screen takes over.
        /// </summary>
        private CreditBookMultipleDistributionWindow creditBookMultipleDistributionview;
        /// <summary>
        /// Voucher supplied to the constructor. Its SelectedClubVoucherType drives the expiration
        /// and department requests, and OnLoadVoucherType writes computed validity dates back into
        /// it.
        /// </summary>
        private Voucher voucher;
        /// <summary>
        /// Copy of the club voucher type in expiration-strategy form, built in the constructor.
        /// </summary>
        POSApp.Data.DataModels.Settings.VoucherTypeExpirationStrategy selectedVoucherTypeExpiration;
        private string voucherType;

        #endregion
        #region Common Service Property Import

        /// <summary>
        /// MEF sets imported properties after the importing constructor returns, so RegionManager
        /// and ServiceLocator are still null inside the constructor. EventAggregator is assigned
        /// there from the constructor argument.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #endregion

        #region Common Command Handler

        /// <summary>
        /// Runs ViewLoaded, which has no body.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Regenerates the row list from TotalVouchers.
        /// </summary>
        public ICommand AddCreditBookDistributionVoucherCommand { get; set; }

        /// <summary>
        /// The customer commands take a row's Voucher as an untyped parameter and cast it.
        /// </summary>
        public ICommand ViewCustomerProfileCommand { get; set; }

        public ICommand OpenAddCustomerPopupCommand { get; set; }

        /// <summary>
        /// Typed to Voucher; removes that row.
        /// </summary>
        public ICommand ClearCommand { get; set; }

        public ICommand OpenSearchCustomerPopupCommand { get; set; }

        /// <summary>
        /// Validates and submits the batch.
        /// </summary>
        public ICommand AddMultipleCreditBookDistributionVoucherCommand { get; set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Replacing the collection raises a change for the whole list. Edits to individual rows
        /// are not reported through this property.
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

        /// <summary>
        /// Number of rows AddCreditBookDistributionVoucher creates. Zero or a negative value yields
        /// an empty list.
        /// </summary>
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
                RaisePropertyChanged("HoldingAccountDeposit");
            }
        }

        public decimal VouchersTotalAmount
        {
            get { return _VouchersTotalAmount; }
            set
            {
                _VouchersTotalAmount = value;
                RaisePropertyChanged("VouchersTotalAmount");
            }
        }

        /// <summary>
        /// Passed unchanged to the order screen together with the holding account Id.
        /// </summary>
        public string HoldingAccountVoucherNumber
        {
            get { return _holdingAccountVoucherNumber; }
            set
            {
                _holdingAccountVoucherNumber = value;
                RaisePropertyChanged("HoldingAccountVoucherNumber");
            }
        }
        public Voucher SelectedVoucher
        {
            get { return this.selectedVoucher; }
            set
            {
                selectedVoucher = value;
                RaisePropertyChanged("SelectedVoucher");
            }
        }
        /// <summary>
        /// Unlike most properties here, the setter raises no change notification. The shown code
        /// sets it only in the constructor.
        /// </summary>
        public Voucher Voucher
        {
            get { return this.voucher; }
            set
            {
                this.voucher = value;
            }
        }
        
        /// <summary>
        /// Source of the Id and Name that OnLoadVoucherType sends to the server.
        /// </summary>
        public VoucherTypeExpirationStrategy SelectedVoucherTypeExpiration
        {
            get { return selectedVoucherTypeExpiration; }
            set
            {
                selectedVoucherTypeExpiration = value;
                RaisePropertyChanged("SelectedVoucherTypeExpiration");
            }
        }

        public ObservableCollection<VoucherTypeExpirationStrategy> VoucherTypeExpirationStrategyList
        {
            get
            {
                return this.GetPropertyValue<ObservableCollection<VoucherTypeExpirationStrategy>>("VoucherTypeExpirationStrategyList");
            }
            set
            {
                this.SetPropertyValue(value, "VoucherTypeExpirationStrategyList");
            }
        }
        /// <summary>
        /// Strategies returned for the voucher type. It is reset to an empty list at the start of
        /// each OK response and filled only when the response's Status is 1.
        /// </summary>
        public List<VoucherTypeExpirationStrategy> SelectedExpirationStrategy
        {
            get
            {
                return this.GetPropertyValue<List<VoucherTypeExpirationStrategy>>("SelectedExpirationStrategy");
            }
            set
            {
                this.SetPropertyValue(value, "SelectedExpirationStrategy");
            }
        }

        /// <summary>
        /// Expiry computed by OnLoadVoucherType. It is copied into each generated row as that row's
        /// ValidityEndDate.
        /// </summary>
        public DateTime? ExpiresOnSpecificDate
        {
            get
            {
                return this.GetPropertyValue<DateTime?>("ExpiresOnSpecificDate");
            }
            set
            {
                this.SetPropertyValue(value, "ExpiresOnSpecificDate");
            }
        }

        /// <summary>
        /// Written only by the "Expire After Days" branch, as the moment the offsets are counted
        /// from.
        /// </summary>
        public DateTime? ValidityStartDate
        {
            get
            {
                return this.GetPropertyValue<DateTime?>("ValidityStartDate");
            }
            set
            {
                this.SetPropertyValue(value, "ValidityStartDate");
            }
        }

        /// <summary>
        /// Sent with VoucherType as the key of the expiration-strategy request.
        /// </summary>
        public long? ClubVoucherTypeId
        {
            get
            {
                return this.GetPropertyValue<long?>("ClubVoucherTypeId");
            }
            set
            {
                this.SetPropertyValue(value, "ClubVoucherTypeId");
            }
        }

        public string VoucherType
        {
            get
            {
                return voucherType;
            }
            set
            {
                voucherType = value;
                RaisePropertyChanged("VoucherType");
            }
        }
        /// <summary>
        /// Departments the server reports as assigned to this voucher type.
        /// </summary>
        public ObservableCollection<ManageDepartment> VoucherDepartmentList
        {
            get { return this.GetPropertyValue<ObservableCollection<ManageDepartment>>("VoucherDepartmentList"); }
            set { this.SetPropertyValue(value, "VoucherDepartmentList"); }
        }
        /// <summary>
        /// Departments not assigned to the type. After loading, each assigned department is removed
        /// from here by Id.
        /// </summary>
        public ObservableCollection<ManageDepartment> AvailableDepartments
        {
            get { return this.GetPropertyValue<ObservableCollection<ManageDepartment>>("AvailableDepartments"); }
            set { this.SetPropertyValue(value, "AvailableDepartments"); }
        }
        /// <summary>
        /// Each generated row gets one VoucherDepartment per entry here. Rows carry departments
        /// only if this list has loaded before they are generated.
        /// </summary>
        public ObservableCollection<ManageDepartment> AssignedDepartments
        {
            get { return this.GetPropertyValue<ObservableCollection<ManageDepartment>>("AssignedDepartments"); }
            set { this.SetPropertyValue(value, "AssignedDepartments"); }
        }
        #endregion

        private bool _IsBusy;
        /// <summary>
        /// Cleared when the department request answers.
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
        #region Constructor

        /// <summary>
        /// MEF resolves all three arguments from its exports. The steps are ordered: Voucher must
        /// be set before its club voucher type is copied and before GetVoucherTypeDepartmentList
        /// reads its name, and SpecifyVoucherType must exist before any row is generated.
        /// </summary>
        [ImportingConstructor]
        public CreditBookMultipleDistributionViewModel(CreditBookMultipleDistributionWindow creditBookview, Voucher voucher, IEventAggregator eventAggregator)
        {
            this.creditBookMultipleDistributionview = creditBookview;
            this.Voucher = voucher;
            // Serializing and then deserializing through JavaScriptSerializer copies the club
            // voucher type into a VoucherTypeExpirationStrategy by matching property names.
            // Properties with no counterpart keep their defaults.
            var js = new JavaScriptSerializer();
            var jsonString = js.Serialize(Voucher.SelectedClubVoucherType);
            SelectedVoucherTypeExpiration = js.Deserialize<VoucherTypeExpirationStrategy>(jsonString);
            // Starts the expiration lookup. Its response later sets the expiry that generated rows
            // take.
            OnLoadVoucherType(SelectedVoucherTypeExpiration);
            this.EventAggregator = eventAggregator;
            this.SpecifyVoucherType = new ObservableCollection<VoucherNumberTypeValues>();
            // Order matters: the first entry, Auto, is the default number type for new rows and
            // for rows reset by CBDistributionForExistingVoucher.
            this.SpecifyVoucherType.Add(new VoucherNumberTypeValues { SelectedVoucherNumberType = "Auto" });
            this.SpecifyVoucherType.Add(new VoucherNumberTypeValues { SelectedVoucherNumberType = "Specified" });
            this.VouchersTotalAmount = decimal.Zero;
            InitCommand();
            GetVoucherTypeDepartmentList();
        }

        #endregion

        private void InitCommand()
        {
            this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            this.AddCreditBookDistributionVoucherCommand = new DelegateCommand(AddCreditBookDistributionVoucher);
            this.ViewCustomerProfileCommand = new DelegateCommand<object>(OnViewCustomerProfile);
            this.OpenAddCustomerPopupCommand = new DelegateCommand<object>(OpenAddCustomer);
            this.ClearCommand = new DelegateCommand<Voucher>(ClearVoucherData);
            this.OpenSearchCustomerPopupCommand = new DelegateCommand<object>(OpenSearchCustomerPopup);
            this.AddMultipleCreditBookDistributionVoucherCommand = new DelegateCommand(AddMultipleCreditBookDistributionVoucher);

        }

        private void ViewLoaded()
        {

        }

        /// <summary>
        /// Asks the server for the expiration strategies of the given voucher type. For each
        /// returned strategy it derives an expiry into ExpiresOnSpecificDate and, in most branches,
        /// into Voucher.ValidityEndDate. Nothing changes on a non-OK status. On OK with a Status
        /// other than 1, only SelectedExpirationStrategy is reset to empty.
        /// </summary>
        public void OnLoadVoucherType(VoucherTypeExpirationStrategy cvt)
        {
            ClubVoucherTypeId = cvt.Id;
            VoucherType = cvt.Name;
            POSDataAccess.SelectedVoucherTypeExpirationStrategy(ClubVoucherTypeId, VoucherType,
            new Action<IRestResponse>
           (x =>
           {
               if (x.StatusCode == HttpStatusCode.OK)
               {
                   SelectedExpirationStrategy = new List<VoucherTypeExpirationStrategy>();
                   var response = JsonConvert.DeserializeObject<VoucherTypeExpirationStrategyResponse>(x.Content);
                   if (response.Status == 1)
                   {
                       VoucherTypeExpirationStrategyList = new ObservableCollection<VoucherTypeExpirationStrategy>(response.Record.voucherTypeStrategy);
                       SelectedExpirationStrategy = VoucherTypeExpirationStrategyList.ToList();
                       foreach (VoucherTypeExpirationStrategy et in SelectedExpirationStrategy)
                       {
                           // Once a strategy has set Voucher.ValidityEndDate, later strategies in
                           // the loop take the else branch and only echo that date. The first
                           // strategy that sets a date therefore wins.
                           if (Voucher.ValidityEndDate == null)
                           {
                               // Strategies are told apart by exact string comparison. A name
                               // matching neither text falls into the each-year branch.
                               if (et.ExpirationStrategy == "On Specific Date")
                               {
                                   ExpiresOnSpecificDate = et.ExpiresOnSpecificDate;
                                   Voucher.ValidityEndDate = ExpiresOnSpecificDate;
                               }

                               else if (et.ExpirationStrategy == "Expire After Days")
                               {
                                   // Convert.ToInt32 turns a null offset into 0. Offsets are
                                   // applied as days, then months, then years from now. For
                                   // example, 10 days and 1 month from the 1st of a month give the
                                   // 11th of the next month.
                                   int ExpireAfterActivationDateDays = Convert.ToInt32(et.ExpiresAfterActivationDateDays);
                                   int ExpireAfterActivationDateMonth = Convert.ToInt32(et.ExpiresAfterActivationDateMonth);
                                   int ExpireAfterActivationDateYears = Convert.ToInt32(et.ExpiresAfterActivationDateYears);
                                   ValidityStartDate = DateTime.Now;
                                   ExpiresOnSpecificDate = ((DateTime)ValidityStartDate).AddDays(ExpireAfterActivationDateDays).AddMonths(ExpireAfterActivationDateMonth).AddYears(ExpireAfterActivationDateYears);
                                   Voucher.ValidityEndDate = ExpiresOnSpecificDate;
                               }
                               else
                               {
                                   // Each-year branch: the day is clamped to the month's length in
                                   // the current year, so month 2 day 30 becomes day 28 in a
                                   // non-leap year. A date on or before today moves to next year.
                                   // If month or day is missing, the expiry becomes null. This
                                   // branch sets the voucher's start date but not
                                   // Voucher.ValidityEndDate, so later strategies still see the
                                   // end date as null.
                                   DateTime? ExpiresOnSpecificDateEachYear = null;
                                   if (et.ExpiresOnSpecificDateEachYearMonth != null && et.ExpiresOnSpecificDateEachYearDay != null)
                                   {
                                       int? month = et.ExpiresOnSpecificDateEachYearMonth;
                                       int? day = et.ExpiresOnSpecificDateEachYearDay;
                                       int currentYear = DateTime.Now.Year;
                                       DateTime date = new DateTime(currentYear, month.Value, Math.Min(day.Value, DateTime.DaysInMonth(currentYear, month.Value)));
                                       if (date.Date <= DateTime.Now.Date)
                                           date = date.AddYears(1);
                                       ExpiresOnSpecificDateEachYear = date;
                                   }
                                   ExpiresOnSpecificDate = ExpiresOnSpecificDateEachYear;
                                   Voucher.ValidityStartDate = DateTime.Now;
                               }
                           }
                           else
                           {
                               // An existing end date is kept and mirrored into
                               // ExpiresOnSpecificDate; it may have been set before the call or by
                               // an earlier strategy in this loop. voucher here is the field
                               // behind Voucher.
                               ExpiresOnSpecificDate = voucher.ValidityEndDate;
                               Voucher.ValidityEndDate = ExpiresOnSpecificDate;
                           }
                       }
                       // With no strategies, the voucher is left without an end date.
                       if (SelectedExpirationStrategy.Count == 0)
                       {
                           Voucher.ValidityEndDate = null;
                       }
                   }
               }
           }));
        }
        /// <summary>
        /// Discards the current rows and creates TotalVouchers fresh ones numbered from 1; for
        /// example, 3 gives SeqNo 1, 2 and 3. Each row takes the current club, the Auto number
        /// type, today as start, the current ExpiresOnSpecificDate as end, and one
        /// VoucherDepartment per assigned department. Values loaded after this call therefore do
        /// not reach rows that already exist. The total is recomputed afterwards.
        /// </summary>
        public void AddCreditBookDistributionVoucher()
        {
            VouchersList = new ObservableCollection<Voucher>();
            for (int i = 1; i <= TotalVouchers; i++)
            {
                // SelectedClubVoucherType is a placeholder with Id 0 and an empty name. A null
                // AssignedDepartments gives the row no departments.
                VouchersList.Add(new Voucher { SeqNo = i, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, VoucherType = "CreditBook", SelectedClubVoucherType = new ClubVoucherTypeValues { Id = 0, Name = "" }, VoucherNumberType = SpecifyVoucherType.FirstOrDefault().SelectedVoucherNumberType, ValidityStartDate = DateTime.Now.Date, ValidityEndDate = ExpiresOnSpecificDate, VoucherDepartments = (AssignedDepartments ?? new ObservableCollection<ManageDepartment>()).Select(x => new VoucherDepartment { DepartmentId = x.Id }).ToList() });
            }
            UpdateTotalAmount();
        }
        /// <summary>
        /// Validation runs in a fixed order and stops at the first failure with a warning. It
        /// checks that a holding account is chosen, that there is at least one row, that every
        /// amount is above 0, that the stored total is within the holding balance, and that start
        /// comes before end where both dates exist. Rows marked Specified with a non-blank
        /// voucherNumber are first looked up on the server. Otherwise all rows go straight to
        /// AddToOrderMultipleCreditBookDistribution with no deposits.
        /// </summary>
        public void AddMultipleCreditBookDistributionVoucher()
        {
            if (SelectedVoucher == null)
            {
                MessageBox.Show("Please select holding account", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (VouchersList == null || VouchersList.Count() == 0)
            {
                MessageBox.Show("Please add atleast one voucher to proceed.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (VouchersList.Any(a => a.VoucherAmount <= Convert.ToDecimal(0)))
            {
                MessageBox.Show("Voucher amount should be greater than 0.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Total is set from VoucherAmount on every row object before the balance check, so
            // even a rejected submission leaves Total updated. ToList copies the references, not
            // the vouchers.
            VouchersList.ToList().ForEach(s => s.Total = s.VoucherAmount);
            // Example: rows of 30 and 25 against a balance of "50" give a stored total of 55,
            // which is rejected.
            if (VouchersTotalAmount > Convert.ToDecimal(HoldingAccountDeposit))
            {
                MessageBox.Show("Holding account balance is Insufficient!", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // A row with either date missing passes this check.
            if (VouchersList.Any(a => a.ValidityStartDate >= a.ValidityEndDate && a.ValidityStartDate != null && a.ValidityEndDate != null))
            {
                MessageBox.Show("Expiration end date should be greater than start date.", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // This is a deferred query over VouchersList, so each later enumeration reflects any
            // rows removed in the meantime.
            IEnumerable<Voucher> spcifiedVoucherList = VouchersList.Where(s => !string.IsNullOrWhiteSpace(s.voucherNumber) && s.VoucherNumberType == "Specified");
            ObservableCollection<VoucherDeposit> voucherDepositsList = new ObservableCollection<VoucherDeposit>();
            ObservableCollection<Voucher> ExpierdVoucherList = new ObservableCollection<Voucher>();
            if (spcifiedVoucherList != null && spcifiedVoucherList.Count() > 0)
            {
                var voucherList = spcifiedVoucherList.ToList();
                // The request sends the club and the specified rows. The OK response is handled
                // through the UI dispatcher, where VouchersList is changed and dialogs are shown.
                POSDataAccess.SearchMultipleCreditVoucherListData(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, search = voucherList }, (IRestResponse xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<Data.DataModels.Report.CreditVoucherResponseBody>(xx.Content);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (response.Status == 1 && response.Record != null)
                            {
                                // Only CreditBook records count; other voucher types in the
                                // response are ignored.
                                var dataList = response.Record.Where(x => x.VoucherType == "CreditBook").ToList();
                                if (dataList != null && dataList.Count > 0)
                                {
                                    // A single expired record ends the whole submission after
                                    // naming its number. No rows have been removed at this point,
                                    // and nothing is submitted.
                                    foreach (Voucher voucherd in dataList)
                                    {
                                        if (voucherd.ValidityEndDate != null && voucherd.ValidityEndDate < DateTime.Now.Date)
                                        {
                                            ExpierdVoucherList.Add(voucherd);
                                            MessageBox.Show(voucherd.voucherNumber + " Vouchers Expierd", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                                            return;
                                        }
                                    }
                                    // Numbers are matched ignoring case, and ClubId must be equal.
                                    // Each matched row leaves VouchersList, so it is not also
                                    // created as a new voucher, and becomes a deposit of its
                                    // amount into the existing voucher's Id. Because the query is
                                    // deferred, a removed row cannot match a second server record
                                    // with the same number. Specified rows with no match stay as
                                    // new vouchers.
                                    foreach (Voucher voucherd in dataList)
                                    {
                                        var specVoucher = spcifiedVoucherList.FirstOrDefault(s => s.voucherNumber.ToLower() == voucherd.voucherNumber.ToLower() && s.ClubId == voucherd.ClubId);
                                        if (specVoucher != null)
                                        {
                                            VouchersList.Remove(specVoucher);
                                            VoucherDeposit voucherDeposit = new VoucherDeposit();
                                            voucherDeposit.CreditVoucherId = voucherd.Id;
                                            voucherDeposit.DepositAmount = specVoucher.VoucherAmount;
                                            voucherDeposit.PaymentAmount = specVoucher.VoucherAmount;
                                            voucherDepositsList.Add(voucherDeposit);
                                        }
                                    }
                                }

                                // Reaching the order screen needs at least one new voucher or one
                                // deposit.
                                if (VouchersList.Count <= 0 && voucherDepositsList.Count <= 0)
                                {
                                    MessageBox.Show("Vouchers Expierd", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                                    return;
                                }
                                AddToOrderMultipleCreditBookDistribution(VouchersList, voucherDepositsList, SelectedVoucher.Id);
                            }
                            else if (response.Status == 0)
                            {
                                MessageBox.Show(response.Message, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                                return;
                            }
                        }));

                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                        return;
                    }
                });
                // Returning here keeps the direct submission below from also running.
                return;
            }
            AddToOrderMultipleCreditBookDistribution(VouchersList, null, SelectedVoucher.Id);
        }

        /// <summary>
        /// Closes the dialog, then builds one order customer from the first row that has a positive
        /// CustomerId. If no row has one, the order customer is anonymous. Empty voucher or deposit
        /// collections are passed as null. The holding account number and Id are passed on to
        /// OrderViewModel unchanged.
        /// </summary>
        public void AddToOrderMultipleCreditBookDistribution(ObservableCollection<POSApp.Data.DataModels.Voucher> voucherDataList, ObservableCollection<POSApp.Data.DataModels.VoucherDeposit> voucherDeposits, long creditBookHoldingAccountVoucherId)
        {
            creditBookMultipleDistributionview.Close();
            // CustomerId > 0 is false for a null CustomerId, so such rows are skipped.
            var customers = voucherDataList.FirstOrDefault(s => s.CustomerId > 0)?.Customers;
            Customer customer = new Customer();
            if (customers?.ID > 0)
            {
                customer.CustomerId = customers.ID;
                customer.GolferId = 0;
                customer.FirstName = customers.FirstName;
                customer.LastName = customers.LastName;
                customer.MobileNo = customers.MobileNo;
                customer.Email = customers.Email;
            }
            else
            {
                customer.CustomerId = 0;
                customer.Email = "";
                customer.FirstName = "";
                customer.LastName = "";
                customer.MobileNo = "";
                customer.GolferId = 0;
                // The anonymous customer carries Id 0, empty fields and Gender "M".
                customer.Gender = "M";
            }
            ObservableCollection<Voucher> selectedVouchers = voucherDataList != null && voucherDataList.Count() > 0 ? voucherDataList : null;
            ObservableCollection<VoucherDeposit> selectedVouchersDeposits = voucherDeposits != null && voucherDeposits.Count() > 0 ? voucherDeposits : null;
            ApplicationData.Instance.OrderViewModel.CreditBookMultipleDistributionQuickPayment(this, customer, selectedVouchers, selectedVouchersDeposits, HoldingAccountVoucherNumber, creditBookHoldingAccountVoucherId, EventAggregator);
        }

        /// <summary>
        /// Opens the add-customer dialog for one row. When it closes with a false result and a
        /// saved CustomerId above 0, the new customer is copied onto the row, both as a GF_Customer
        /// and into the row's own Id and name fields. Any exception, including a failed cast of the
        /// parameter, is reported through HandleExceptionErrorMessage.
        /// </summary>
        private void OpenAddCustomer(object obj)
        {
            try
            {
                var editVoucher = (Voucher)obj;
                AddCustomerPopUp addCustomerPopup = new AddCustomerPopUp(EventAggregator, false);
                addCustomerPopup.viewModel.ModalTitle = "ADD CUSTOMER";
                addCustomerPopup.viewModel.IsGeneralTabSelected = true;
                bool? val = addCustomerPopup.ShowDialog();
                if (val == false && addCustomerPopup.viewModel.CustomerId > 0)
                {
                    editVoucher.Customers = new GF_Customer();
                    editVoucher.Customers.Name = addCustomerPopup.viewModel.Customer.FirstName + " " + addCustomerPopup.viewModel.Customer.LastName;
                    editVoucher.Customers.ID = (int)addCustomerPopup.viewModel.CustomerId;
                    editVoucher.Customers.FirstName = addCustomerPopup.viewModel.Customer.FirstName;
                    editVoucher.Customers.LastName = addCustomerPopup.viewModel.Customer.LastName;
                    editVoucher.Customers.MobileNo = addCustomerPopup.viewModel.Customer.MobileNo;
                    editVoucher.Customers.Email = addCustomerPopup.viewModel.Customer.Email;
                    editVoucher.Customers.Address = addCustomerPopup.viewModel.Address.GetFullAddress().ToString();
                    editVoucher.CustomerId = (int)addCustomerPopup.viewModel.CustomerId;
                    editVoucher.FirstName = addCustomerPopup.viewModel.Customer.FirstName;
                    editVoucher.LastName = addCustomerPopup.viewModel.Customer.LastName;
                }
            }
            catch (Exception ex)
            {
                this.HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Removes the row at the position IndexOf finds for the passed instance. For an instance
        /// not in the list, IndexOf returns -1 and RemoveAt throws ArgumentOutOfRangeException.
        /// </summary>
        private void ClearVoucherData(Voucher obj)
        {
            var val = obj;
            var row = VouchersList.IndexOf(val);
            VouchersList.RemoveAt(row);
        }

        /// <summary>
        /// Lets the user pick an existing customer for a row. The copy runs when the dialog's
        /// Customer is set, and its values are read from NewCustomer. Afterwards
        /// CBDistributionForExistingVoucher checks whether that customer already owns credit books
        /// and may switch the row to a Specified number.
        /// </summary>
        private void OpenSearchCustomerPopup(object obj)
        {
            var editVoucher = (Voucher)obj;
            AddSelectCustomerPopupView view = new AddSelectCustomerPopupView(null, null, EventAggregator, false, null, false);
            view.ShowDialog();
            if (view.Customer != null)
            {
                editVoucher.Customers = new GF_Customer();
                editVoucher.Customers.Name = view.NewCustomer.FirstName + " " + view.NewCustomer.LastName;
                // CustomerId.Value throws InvalidOperationException if NewCustomer has no Id.
                editVoucher.Customers.ID = (long)view.NewCustomer.CustomerId.Value;
                editVoucher.Customers.FirstName = view.NewCustomer.FirstName;
                editVoucher.Customers.LastName = view.NewCustomer.LastName;
                editVoucher.Customers.MobileNo = view.NewCustomer.MobileNo;
                editVoucher.Customers.Email = view.NewCustomer.Email;
                editVoucher.Customers.Address = view.NewCustomer.Address.ToString();
                editVoucher.CustomerId = (long)view.NewCustomer.CustomerId.Value;
                editVoucher.FirstName = view.NewCustomer.FirstName;
                editVoucher.LastName = view.NewCustomer.LastName;
                CBDistributionForExistingVoucher(editVoucher);
            }
        }

        /// <summary>
        /// A row with no CustomerId is treated as anonymous and gets only a message.
        /// </summary>
        private void OnViewCustomerProfile(object obj)
        {
            var ediVoucher = (Voucher)obj;
            if (!ediVoucher.CustomerId.HasValue)
            {
                MessageBox.Show("Anonymous customer.");
                return;
            }
            OpenCustomerProfilePopup(ediVoucher);
        }
        /// <summary>
        /// Opens the customer editor, owned by the main window, only for an Id above 0. Edits are
        /// copied back to the row only when the dialog returns false and reports
        /// IsGeneralSaveSuccess.
        /// </summary>
        private void OpenCustomerProfilePopup(Voucher EditVoucher)
        {
            var custId = Convert.ToInt32(EditVoucher.CustomerId);
            if (custId > 0)
            {
                var view = new AddCustomerPopUp(Convert.ToInt64(custId), EventAggregator);
                view.Owner = Application.Current.MainWindow;
                var ret = view.ShowDialog();
                if (ret == false)
                {
                    if (view.viewModel.IsGeneralSaveSuccess)
                    {
                        EditVoucher.Customers.Name = view.viewModel.Customer.FirstName + " " + view.viewModel.Customer.LastName;
                        EditVoucher.Customers.ID = (int)view.viewModel.CustomerId;
                        EditVoucher.Customers.FirstName = view.viewModel.Customer.FirstName;
                        EditVoucher.Customers.LastName = view.viewModel.Customer.LastName;
                        EditVoucher.Customers.MobileNo = view.viewModel.Customer.MobileNo;
                        EditVoucher.Customers.Email = view.viewModel.Customer.Email;
                        EditVoucher.Customers.Address = view.viewModel.Address.GetFullAddress().ToString();
                        EditVoucher.CustomerId = (int)view.viewModel.CustomerId;
                        EditVoucher.FirstName = view.viewModel.Customer.FirstName;
                        EditVoucher.LastName = view.viewModel.Customer.LastName;
                    }
                }
            }
        }

        public void SpecifyVoucherNoSelectedChange(Voucher voucher)
        {

        }

        /// <summary>
        /// Looks up the club's holding account by searching "CB" followed by the club Id, for
        /// example "CB42" for club 42, among CreditBookHoldingAccount vouchers on the first page of
        /// 10. The first record's VoucherBalance becomes HoldingAccountDeposit, and an empty result
        /// or Status 0 sets "0". An unauthorized response logs out. Other non-OK responses leave
        /// the previous value in place.
        /// </summary>
        public void GetCrediBookHoldingAccountVouchrDetails()
        {
            var selectedCourse = ApplicationData.Instance.SelectedCourse;
            // Returns without a request when no course is selected.
            if (selectedCourse == null) return;
            long clubId = selectedCourse.Club.ClubId;
            POSDataAccess.GetCreditVoucherListData(new { search = "CB" + clubId, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, searchLst = "CreditBookHoldingAccount", page = 1, pageSize = 10 }, (IRestResponse xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<Data.DataModels.Report.CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (response.Status == 1)
                        {
                            if (response.Record != null && response.Record.Count > 0)
                            {
                                // Only the first record is used if several match.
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
            });
        }

        /// <summary>
        /// Searches up to 50 CreditBook vouchers belonging to the row's customer. If any exist, the
        /// user is asked, with No as the default, whether to add this distribution to one of them.
        /// Picking one that has not expired marks the row Specified with that voucher's number;
        /// AddMultipleCreditBookDistributionVoucher later matches such rows on the server and turns
        /// them into deposits. Answering No, or having no vouchers, resets the row to Auto with an
        /// empty number.
        /// </summary>
        public void CBDistributionForExistingVoucher(Voucher voucherDetails)
        {
            // A null CustomerId gives an empty search string.
            var SearchString1 = voucherDetails.CustomerId.ToString();

            POSDataAccess.GetCreditVoucherListByCustomer(new { search1 = SearchString1, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, page = 1, searchLst = "CreditBook", pageSize = 50 }, (IRestResponse xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var record = JsonConvert.DeserializeObject<Data.DataModels.Report.CreditVoucherResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (record.Record != null && record.Record.Count > 0)
                        {
                            if (MessageBox.Show(voucherDetails?.Customers?.FirstName + " " + voucherDetails?.Customers?.LastName + " already has some credit book vouchers.\n Would you like to apply this Credit Book Distribution to an existing Credit Book?", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.YesNo, MessageBoxImage.Information, MessageBoxResult.No) == MessageBoxResult.Yes)
                            {
                                SelectCreditBookVoucher window = new SelectCreditBookVoucher(SearchString1, record);
                                window.Owner = Application.Current.MainWindow;
                                window.ShowDialog();
                                if (window.SelectedVoucher != null)
                                {
                                    // Expiry here is compared with the current time, not today's
                                    // date. Closing the picker without a selection leaves the row
                                    // unchanged.
                                    if (window.SelectedVoucher.ValidityEndDate != null && window.SelectedVoucher.ValidityEndDate < DateTime.Now)
                                    {
                                        MessageBox.Show("Voucher Expired", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Warning);
                                        return;
                                    }
                                    // "Specified" is looked up by value, so this does not depend
                                    // on the list's order.
                                    voucherDetails.VoucherNumberType = SpecifyVoucherType.Where(x => x.SelectedVoucherNumberType == "Specified").FirstOrDefault().SelectedVoucherNumberType;
                                    voucherDetails.VoucherNumber = window.SelectedVoucher.VoucherNumber;
                                }
                            }
                            else
                            {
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
            });
        }
        /// <summary>
        /// Rounds every row amount to 2 decimals, with midpoints away from zero, by way of double,
        /// then stores the sum. For example, amounts 10.125 and 5 become 10.13 and 5, giving 15.13.
        /// </summary>
        public void UpdateTotalAmount()
        {
            VouchersList.ForEach(s => s.VoucherAmount = Convert.ToDecimal(Math.Round(Convert.ToDouble(s.VoucherAmount), 2, MidpointRounding.AwayFromZero)));
            VouchersTotalAmount = VouchersList?.Sum(s => s.VoucherAmount) ?? 0;
        }

        public void OnImportsSatisfied()
        {

        }
        /// <summary>
        /// Loads the departments assigned to the voucher type for the current club and splits the
        /// club's departments into assigned and available. Existing lists are emptied first. On an
        /// OK response with Status 1 and a Record, the server's lists replace VoucherDepartmentList
        /// and AvailableDepartments through the UI dispatcher. Each assigned department is then
        /// appended to AssignedDepartments and removed from AvailableDepartments.
        /// </summary>
        private void GetVoucherTypeDepartmentList()
        {
            var vClubId = (long?)ApplicationData.Instance.SelectedCourse.Club.ClubId;
            string vVoucherType = Voucher.SelectedClubVoucherType.Name;
            if (VoucherDepartmentList != null && VoucherDepartmentList.Count > 0)
            {
                VoucherDepartmentList.Clear();
            }
            if (AssignedDepartments != null && AssignedDepartments.Count > 0)
            {
                AssignedDepartments = new ObservableCollection<ManageDepartment>();
            }
            POSDataAccess.GetVoucherTypeDepartmentLoadList(vClubId, null, vVoucherType,
                             new Action<IRestResponse>(x =>
                             {
                                 // IsBusy is cleared as soon as any response arrives, whatever its
                                 // status.
                                 IsBusy = false;
                                 if (x.StatusCode == HttpStatusCode.Unauthorized)
                                 {
                                     LogoutonUnAuthorizedAccess();
                                     return;
                                 }

                                 if (x.StatusCode == HttpStatusCode.OK)
                                 {
                                     var response = JsonConvert.DeserializeObject<VoucherTypeDepartmentListResponse>(x.Content);
                                     if (response.Status == 1)
                                     {
                                         if (response.Record != null)
                                         {
                                             Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                             {
                                                 // Only AssignedDepartments depends on these null
                                                 // guards, since the other two lists are replaced
                                                 // just below.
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

                                                 VoucherDepartmentList = new ObservableCollection<ManageDepartment>(response.Record.Record.assignedvoucherTypeDepartments);
                                                 AvailableDepartments = new ObservableCollection<ManageDepartment>(response.Record.Record.availablevoucherTypeDepartments);
                                                 foreach (ManageDepartment dept in VoucherDepartmentList)
                                                 {
                                                     AssignedDepartments.Add(dept);
                                                     if (AvailableDepartments.Count > 0)
                                                     {
                                                         // Single needs exactly one available department with
                                                         // the same Id while AvailableDepartments is
                                                         // non-empty. Finding none or several throws
                                                         // InvalidOperationException.
                                                         AvailableDepartments.Remove(AvailableDepartments.Where((i) => i.Id.Equals(dept.Id)).Single());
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
