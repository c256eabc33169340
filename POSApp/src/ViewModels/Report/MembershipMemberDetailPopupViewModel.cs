/*
 * Builds a read-only popup model for one membership report record. The constructor copies the
 * record's summary figures and copies each billing detail list into its own observable collection,
 * using an empty collection when the details or a list are null. The late fee total is summed from
 * the copied late fee list. The export command merges the three lists into one table and writes it
 * to Excel on a background task, with IsBusy set during the work and the sheet name cleaned first.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.Commands;
using POSApp.Behaviours;
using POSApp.Data.DataModels.Report;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// NonShared gives each import its own instance, so one popup's state is not shared with
    /// another's.
    /// </summary>
    [Export(typeof(MembershipMemberDetailPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MembershipMemberDetailPopupViewModel : ViewModelBase
    {
        public string PopupTitle { get; private set; }
        public string MemberName { get; private set; }
        public string MembershipID { get; private set; }
        public string AccountStatus { get; private set; }
        public string PrimaryClassStatus { get; private set; }
        public decimal BalancePriorToBilling { get; private set; }
        public decimal NewBillingsGrandTotal { get; private set; }
        public decimal NewTotalBalance { get; private set; }
        public decimal LastPaymentAmount { get; private set; }
        public DateTime? LastPaymentDate { get; private set; }
        public decimal LateFeeTotal { get; private set; }

        public ObservableCollection<BillingDetailItem> ClassBillings { get; private set; }
        public ObservableCollection<BillingDetailItem> MinimumSpendBillings { get; private set; }
        public ObservableCollection<BillingDetailItem> LateFeeBillings { get; private set; }

        public System.Windows.Input.ICommand ExportBillingDetailsCommand { get; private set; }

        private bool _isBusy;
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value; 
                // Raising the notification lets a busy indicator bound to IsBusy show or hide
                // while the export runs.
                RaisePropertyChanged("IsBusy");
            }
        }

        public MembershipMemberDetailPopupViewModel(MembershipReportRecord record)
        {
            MemberName = record.MemberName;
            MembershipID = record.MembershipID;
            AccountStatus = record.AccountStatus;
            PrimaryClassStatus = record.PrimaryClassStatus;
            BalancePriorToBilling = record.BalancePriorToBilling;
            NewBillingsGrandTotal = record.NewBillingsGrandTotal;
            NewTotalBalance = record.NewTotalBalance;
            LastPaymentAmount = record.LastPaymentAmount;
            LastPaymentDate = record.LastPaymentDate;
            // If MemberName is null, the ?. call yields null and the concatenation treats it as
            // empty, so the title ends at the dash.
            PopupTitle = "MEMBER BILLING DETAILS  —  " + record.MemberName?.ToUpper();
            var bd = record.BillingDetails;
            ClassBillings = bd?.ClassBillings != null
                ? new ObservableCollection<BillingDetailItem>(bd.ClassBillings)
                : new ObservableCollection<BillingDetailItem>();
            MinimumSpendBillings = bd?.MinimumSpendBillings != null
                ? new ObservableCollection<BillingDetailItem>(bd.MinimumSpendBillings)
                : new ObservableCollection<BillingDetailItem>();
            LateFeeBillings = bd?.LateFeeBillings != null
                ? new ObservableCollection<BillingDetailItem>(bd.LateFeeBillings)
                : new ObservableCollection<BillingDetailItem>();
            // Sum over an empty collection returns 0, so a member with no late fee lines shows a
            // total of 0.
            LateFeeTotal = LateFeeBillings.Sum(x => x.TotalBillingAmount);
            ExportBillingDetailsCommand = new DelegateCommand(ExportBillingDetails);
        }

        private async void ExportBillingDetails()
        {
            IsBusy = true;
            try
            {
                // The rows are ordered class billings, then minimum spend, then late fees. The
                // projection keeps these nine fields in this order, which sets the table's
                // columns.
                var exportData = ClassBillings
                    .Concat(MinimumSpendBillings)
                    .Concat(LateFeeBillings)
                    .Select(x => new
                    {
                        x.Type,
                        x.Description,
                        x.BillingAmount,
                        x.ServiceCharge,
                        x.TaxAmount,
                        x.DiscountAmount,
                        x.TotalBillingAmount,
                        x.Frequency,
                        x.CycleEndingDate
                    })
                    .ToList();

                DataTable dataTable = ListToDatatableConvertUtility.ConvertToDataTable(exportData);
                string sheetName = GetSafeSheetName(MemberName + " - Billing Details");

                // Writing runs on a thread-pool thread, so the UI thread stays free. IsBusy stays
                // true until the awaited write finishes.
                await Task.Run(() => ExcelUtility.WriteDataTableToExcel(
                    dataTable, sheetName, sheetName,
                    "Member Billing Details", null, null, false, null));
            }
            finally
            {
                // The finally block clears IsBusy even when conversion or writing throws.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Excel sheet names cannot contain these characters and are limited to 31 characters. For
        /// example, a 20-character member name plus the 18-character suffix gives 38 characters,
        /// which is cut to 31.
        /// </summary>
        private static string GetSafeSheetName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return "Billing Details";
            foreach (var c in new char[] { ':', '\\', '/', '?', '*', '[', ']' })
                name = name.Replace(c.ToString(), "");
            return name.Length > 31 ? name.Substring(0, 31) : name;
        }
    }
}
