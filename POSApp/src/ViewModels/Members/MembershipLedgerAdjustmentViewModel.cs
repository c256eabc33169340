/*
 * Builds a ledger adjustment for one membership and posts it with the course and terminal. An
 * adjustment is an amount plus optional tax, a service charge percentage and tax on that charge.
 * The constructor stamps the current time, selects debit and starts loading the club's tax groups.
 * Each public calculate method stores one derived amount and none calls another, so they must run
 * in order: amount, tax, service charge, then service charge tax; TotalAmount sums the results.
 * OnMembershipLedgerAdjustment2 returns a task that finishes once the reply has been handled, and
 * IsClosePopup then tells the window whether to close.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// Ledger adjustment of one membership: a charge or credit with optional tax and service charge.
    /// </summary>
    [Export(typeof(MembershipLedgerAdjustmentViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MembershipLedgerAdjustmentViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised after the server accepted the adjustment, so the ledger list can reload.
        /// </summary>
        public event EventHandler AfterSave;

        /// <summary>
        /// The window is only stored here; closing is signalled through IsClosePopup.
        /// </summary>
        readonly Window window;
        public IEventAggregator EventAggregator { get; set; }
        public Membership Membership { get; set; }

        public MembershipLedgerAdjustmentViewModel(Window window, IEventAggregator eventAggregator, Membership membership)
        {
            this.window = window;
            EventAggregator = eventAggregator;
            Membership = membership;
            // DateTime.Now includes the time of day, and the value is sent as is unless the view
            // changes it.
            AdjustmentDate = DateTime.Now;
            IsDebitChecked = true;
            // Starts the request and returns at once; TaxGroups stays empty until the reply
            // arrives.
            LoadTaxGroups();
        }

        bool isClosePopup;
        public bool IsClosePopup
        {
            get { return isClosePopup; }
            set { isClosePopup = value; RaisePropertyChanged("IsClosePopup"); }
        }

        bool isCreditChecked;
        public bool IsCreditChecked
        {
            get { return isCreditChecked; }
            set { isCreditChecked = value; RaisePropertyChanged("IsCreditChecked"); }
        }

        bool isDebitChecked;
        public bool IsDebitChecked
        {
            get { return isDebitChecked; }
            set { isDebitChecked = value; RaisePropertyChanged("IsDebitChecked"); }
        }

        DateTime? adjustmentDate;
        public DateTime? AdjustmentDate
        {
            get { return adjustmentDate; }
            set { adjustmentDate = value; RaisePropertyChanged("AdjustmentDate"); }
        }

        decimal amount;
        public decimal Amount
        {
            get { return amount; }
            set { amount = value; RaisePropertyChanged("Amount"); }
        }

        string description;
        public string Description
        {
            get { return description; }
            set { description = value; RaisePropertyChanged("Description"); }
        }

        /// <summary>
        /// Starts empty so the bindings have a list before the tax groups load.
        /// </summary>
        ObservableCollection<TaxGroup> taxGroups = new ObservableCollection<TaxGroup>();
        public ObservableCollection<TaxGroup> TaxGroups
        {
            get { return taxGroups; }
            set { taxGroups = value; RaisePropertyChanged("TaxGroups"); }
        }

        TaxGroup taxGroupSelected;
        public TaxGroup TaxGroupSelected
        {
            get { return taxGroupSelected; }
            set { taxGroupSelected = value; RaisePropertyChanged("TaxGroupSelected"); }
        }

        TaxGroup serviceChargeTaxGroupSelected;
        public TaxGroup ServiceChargeTaxGroupSelected
        {
            get { return serviceChargeTaxGroupSelected; }
            set { serviceChargeTaxGroupSelected = value; RaisePropertyChanged("ServiceChargeTaxGroupSelected"); }
        }

        decimal taxAmount;
        public decimal TaxAmount
        {
            get { return taxAmount; }
            // Each derived amount's setter also raises TotalAmount, because that property is
            // computed and has no setter of its own.
            set { taxAmount = value; RaisePropertyChanged("TaxAmount"); RaisePropertyChanged("TotalAmount"); }
        }

        decimal serviceChargePercentage;
        public decimal ServiceChargePercentage
        {
            get { return serviceChargePercentage; }
            // The percentage is only stored; ServiceChargeAmount changes only through
            // CalculateServiceCharge.
            set { serviceChargePercentage = value; RaisePropertyChanged("ServiceChargePercentage"); }
        }

        decimal serviceChargeAmount;
        public decimal ServiceChargeAmount
        {
            get { return serviceChargeAmount; }
            set { serviceChargeAmount = value; RaisePropertyChanged("ServiceChargeAmount"); RaisePropertyChanged("TotalAmount"); }
        }

        decimal serviceChargeTaxAmount;
        public decimal ServiceChargeTaxAmount
        {
            get { return serviceChargeTaxAmount; }
            set { serviceChargeTaxAmount = value; RaisePropertyChanged("ServiceChargeTaxAmount"); RaisePropertyChanged("TotalAmount"); }
        }

        public decimal TotalAmount
        {
            // Example: 100 + 13.00 tax + 15.00 service charge + 1.95 service charge tax = 129.95.
            get { return Amount + TaxAmount + ServiceChargeAmount + ServiceChargeTaxAmount; }
        }

        void LoadTaxGroups()
        {
            // Without a selected course and club, no request is made and the tax group list stays
            // empty.
            if (ApplicationData.Instance.SelectedCourse?.Club == null)
                return;
            POSDataAccess.GetTaxesGroupLists(ApplicationData.Instance.SelectedCourse.Club.ClubId, x =>
            {
                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<TaxGroupListResponseBody>(x.Content);
                    if (result?.Record?.TaxGroups != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            TaxGroups = new ObservableCollection<TaxGroup>(result.Record.TaxGroups);
                        }));
                    }
                }
            });
        }

        /// <summary>
        /// Sums every tax percentage in the group, counting a null percentage as 0; a null group or
        /// tax list gives 0. For example, taxes of 5 and 8 give 13.
        /// </summary>
        static decimal TaxPercentage(TaxGroup group)
        {
            return group?.Taxes == null ? 0 : group.Taxes.Sum(t => t.Percentage ?? 0);
        }

        /// <summary>
        /// Amount's setter does not raise TotalAmount, so it is raised here; the derived amounts
        /// are not recalculated.
        /// </summary>
        public void OnAmountChange(decimal value)
        {
            Amount = value;
            RaisePropertyChanged("TotalAmount");
        }

        public void CalculateTax()
        {
            // Example: an Amount of 100 with a 13% group gives 13.00; 99.99 gives 12.9987, which
            // rounds to 13.00.
            TaxAmount = Math.Round(Amount * TaxPercentage(TaxGroupSelected) / 100, 2);
        }

        public void CalculateServiceCharge(decimal percentage)
        {
            ServiceChargePercentage = percentage;
            // Example: an Amount of 100 at 15% gives 15.00. The current Amount is used, so a later
            // change to Amount keeps the old charge until this runs again.
            ServiceChargeAmount = Math.Round(Amount * percentage / 100, 2);
        }

        public void CalculateServiceChargeTax()
        {
            // Taxes the rounded service charge, not Amount: 15.00 at 13% gives 1.95.
            ServiceChargeTaxAmount = Math.Round(ServiceChargeAmount * TaxPercentage(ServiceChargeTaxGroupSelected) / 100, 2);
        }

        /// <summary>
        /// Posts the adjustment; IsClosePopup tells the window whether to close afterwards.
        /// </summary>
        public Task OnMembershipLedgerAdjustment2()
        {
            // Cleared first, so an earlier success does not close the window after a refused or
            // failed attempt.
            IsClosePopup = false;
            // A zero or negative amount is refused before any request. The returned task is
            // already complete, so an awaiting caller resumes at once with IsClosePopup false.
            if (Amount <= 0)
            {
                AlertManager.ShowAlert("Please enter an amount");
                return Task.CompletedTask;
            }
            // Completed inside the dispatcher callback, so awaiting the returned task waits until
            // the reply has been handled on the UI thread.
            var done = new TaskCompletionSource<bool>();
            var adjustment = new
            {
                CourseMembershipId = Membership?.ID,
                Amount,
                Description,
                IsCreditChecked,
                IsDebitChecked,
                AdjustmentDate,
                TaxGroupId = TaxGroupSelected?.Id,
                TaxAmount,
                ServiceChargePercentage,
                ServiceChargeAmount,
                ServiceChargeTaxGroupId = ServiceChargeTaxGroupSelected?.Id,
                ServiceChargeTaxAmount,
                NodeId = ApplicationData.Instance.TerminalId,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
            };
            POSDataAccess.MembershipLedgerAdjustment(adjustment, x =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<ObjectResponseBody>(x.Content);
                        if (result != null && result.Status != 0)
                        {
                            // On success, IsClosePopup is set before AfterSave is raised, so
                            // handlers already see it as true.
                            AlertManager.ShowAlert(result.Message, null, 2000);
                            IsClosePopup = true;
                            AfterSave?.Invoke(this, EventArgs.Empty);
                        }
                        else
                        {
                            AlertManager.ShowAlert(result?.Message ?? "Something went wrong");
                        }
                    }
                    else
                    {
                        HandleResponseMessage(null, x);
                    }
                    // Runs for every reply, so the task also completes after Unauthorized replies,
                    // refusals and HTTP errors.
                    done.TrySetResult(true);
                }));
            });
            return done.Task;
        }
    }
}
