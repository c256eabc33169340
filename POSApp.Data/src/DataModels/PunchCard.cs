/*
 * Holds punch-card data shapes that are exchanged with the REST API and bound to views, along with
 * response envelopes for punch cards, usages, rate maps, repetition rules, report options and a
 * purchase-order invoice. PunchCard.Details and PunchCard.DetailsForRate are the only members that
 * make network calls. Each sends a synchronous GET carrying the API key, user token and POS
 * version headers from RestConfig, then unwraps a PunchcardDetails envelope. PunchCardRate keeps
 * at most one of a rack rate or a class rule selected for a rate row. Several classes raise change
 * notifications for only some of their properties, so bindings refresh only for those.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;
using Newtonsoft.Json;
using POSApp.Config;
using POSApp.Data.DataModels.Settings;
using RestSharp;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Punch card as returned by the API. Of its properties, only PunchcardNumber raises
    /// PropertyChanged, so a bound view refreshes on its own only when that value is replaced.
    /// </summary>
    public class PunchCard : System.ComponentModel.INotifyPropertyChanged
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public long PunchCardTypeId { get; set; }
        public long? CustomerId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string PunchcardNumberType { get; set; }
        public int AvailableRound { get; set; }
        public string punchcardNumber;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check makes a raise with no subscribers do nothing. The name passed must match
        /// the property name exactly, or bindings will not react.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        public string PunchcardNumber
        {
            get { return punchcardNumber; }
            set
            {
                punchcardNumber = value;
                RaisePropertyChanged("PunchcardNumber");
            }
        }

        public string Description { get; set; }
        public long? OrderId { get; set; }
        public decimal? Amount { get; set; }
        public decimal? Total { get; set; }
        /// <summary>
        /// Copies Amount into Total and falls back to zero when Amount is null: Amount 25.50 gives
        /// Total 25.50, and a null Amount gives Total 0. Total is otherwise set separately from
        /// Amount, so this is how a changed total goes back to the amount.
        /// </summary>
        public void ResetPrice()
        {
            Total = Amount ?? Convert.ToDecimal(0);
        }
        public string PunchCardTypeName { get; set; }
        public string CustomerName { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public DataModels.Settings.PunchCardType PunchCardType { get; set; }
        public List<PunchCardRate> PunchCardRates { get; set; }
        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// Fetches one card by its Id. It builds a GET on RestConfig.GetPunchCard with Id as a
        /// parameter, adds the key, user token, POS version and JSON content-type headers, and runs
        /// the request synchronously on a new RestClient for RestConfig.EndPoint. It then returns
        /// the Record of the PunchcardDetails envelope. The calling thread blocks until the
        /// response arrives.
        /// </summary>
        public static PunchCard Details(long Id)
        {
            var request = new RestRequest(RestConfig.GetPunchCard, Method.GET);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var response = new RestClient(RestConfig.EndPoint).Execute(request);
            var retval = JsonConvert.DeserializeObject<PunchcardDetails>(response.Content);
            return retval.Record;

        }

        /// <summary>
        /// Uses the same request shape as Details, but asks RestConfig.GetPunchCardForRate for the
        /// card tied to the given rate id, which it passes as punchCardRateId.
        /// </summary>
        public static PunchCard DetailsForRate(long punchCardRateId)
        {
            var request = new RestRequest(RestConfig.GetPunchCardForRate, Method.GET);
            request.AddParameter("punchCardRateId", punchCardRateId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var response = new RestClient(RestConfig.EndPoint).Execute(request);
            var retval = JsonConvert.DeserializeObject<PunchcardDetails>(response.Content);
            return retval.Record;

        }
    }    
    /// <summary>
    /// Paged list envelope that declares its own Status and Message rather than deriving from
    /// BaseResponseBody. Page, PageSize and TotalPages place Record within the full result.
    /// </summary>
    public class PunchCardListResponseBody
    {
        public List<PunchCard> Record { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// One rate row of a card, priced against either a rack rate or a class rule. The two Selected
    /// setters keep that choice exclusive, while ReservationResourcesTypes and
    /// SelectReservationResourceType hold the resource-type options and the current pick.
    /// </summary>
    public class PunchCardRate : Bindable
    {
        public long Id { get; set; }
        [JsonIgnore]
        private POSApp.Data.DataModels.Settings.RACKRate _SelectedRackRateItem;
        [JsonIgnore]
        private POSApp.Data.DataModels.Settings.ClassRuleInfo _SelectedClassRateItem;
        public long ClubId { get; set; }
        public long CourseID { get; set; }
        public string CourseName { get; set; }
        public long PunchCardId { get; set; }
        public long? CustomerId { get; set; }
        public long? RackRateID { get; set; }
        public int? Quantity { get; set; }
        public decimal? Rate { get; set; }
        public decimal? TaxAmount { get; set; }
        public long? ClassRuleId { get; set; }
        public long? CourseFoodItemId { get; set; }
        public POSApp.Models.OrderDetails TeeTimeInventory { get; set; }
        public int? RoundUsed { get; set; }
        public int? RoundReserved { get; set; }
        public long? PunchCardRateUsageStrategyId { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// A non-null rack rate clears SelectedClassRateItem. Trace for rack rate R: the setter
        /// stores R and raises, then the class setter stores null and raises. Because its value is
        /// null, the class setter leaves the rack rate alone, so the chain stops after one hop.
        /// Assigning null clears only this selection.
        /// </summary>
        public POSApp.Data.DataModels.Settings.RACKRate SelectedRackRateItem
        {
            get { return _SelectedRackRateItem; }
            set
            {
                _SelectedRackRateItem = value;
                RaisePropertyChanged("SelectedRackRateItem");
                if (SelectedRackRateItem != null)
                {
                    this.SelectedClassRateItem = null;
                }
            }
        }
        /// <summary>
        /// Mirrors SelectedRackRateItem: a non-null class rule clears the rack rate through that
        /// property's setter, which raises SelectedRackRateItem too. Assigning null leaves the rack
        /// rate untouched.
        /// </summary>
        public POSApp.Data.DataModels.Settings.ClassRuleInfo SelectedClassRateItem
        {
            get { return _SelectedClassRateItem; }
            set
            {
                _SelectedClassRateItem = value;
                RaisePropertyChanged("SelectedClassRateItem");
                if (SelectedClassRateItem != null)
                {
                    this.SelectedRackRateItem = null;
                }
            }
        }
        /// <summary>
        /// The value is kept in Bindable's store through GetPropertyValue and SetPropertyValue,
        /// keyed by a string that must match the property name. The value is left out of JSON.
        /// </summary>
        [JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>("IsReadOnlyModeRow"); }
            set { SetPropertyValue(value, "IsReadOnlyModeRow"); }
        }
        /// <summary>
        /// This is a public field, not a property, so replacing the list raises no PropertyChanged.
        /// </summary>
        public List<POSApp.Data.DataModels.Settings.ReservationResourceType> ReservationResourcesTypes;
        [JsonIgnore]
        private POSApp.Data.DataModels.Settings.ReservationResourceType _SelectReservationResourceType;
        public POSApp.Data.DataModels.Settings.ReservationResourceType SelectReservationResourceType
        {
            get { return this._SelectReservationResourceType; }
            set
            {
                _SelectReservationResourceType = value;
                RaisePropertyChanged("SelectReservationResourceType");
            }
        }
    }

    /// <summary>
    /// Rate row with added display state. IsVisibility starts true, and both it and showId raise on
    /// every assignment, even when the value is unchanged.
    /// </summary>
    public class DataToDisplayUsageStrategyRates : PunchCardRate
    {
        private bool isVisibility = true;
        public bool IsVisibility
        {
            get { return isVisibility; }
            set { isVisibility = value; RaisePropertyChanged("IsVisibility"); }
        }

        private string _showId = "";
        public string showId
        {
            get { return _showId; }
            set { _showId = value; RaisePropertyChanged("showId"); }
        }
    }

    /// <summary>
    /// Envelope for a list of rate rows, carrying the shared BaseResponseBody fields.
    /// </summary>
    public class PunchCardRateListResponseBody : BaseResponseBody
    {
        public List<PunchCardRate> Record { get; set; }
    }

    public class PunchCardRackClassRateResponseBody : BaseResponseBody
    {
        public ClassRuleRackRate Record { get; set; }
    }

    /// <summary>
    /// Options for a rate row. The element types match PunchCardRate's SelectedRackRateItem,
    /// SelectedClassRateItem and ReservationResourcesTypes.
    /// </summary>
    public class ClassRuleRackRate
    {
        public List<POSApp.Data.DataModels.Settings.RACKRate> RackRate { get; set; }
        public List<POSApp.Data.DataModels.Settings.ClassRuleInfo> ClassRule { get; set; }
        public List<POSApp.Data.DataModels.Settings.ReservationResourceType> ReservationResourceTypes { get; set; }
    }

    /// <summary>
    /// Envelope that Details and DetailsForRate deserialize into; the card is read from Record.
    /// </summary>
    public class PunchcardDetails : BaseResponseBody
    {
        public PunchCard Record { get; set; }
    }
    /// <summary>
    /// Bulk import result that separates rows reported as succeeded (Success) from rows reported as
    /// failed (Failure), with Status and Message alongside.
    /// </summary>
    public class PunchcardBulkImportModel
    {
        public Import Record { get; set; }
        public class Import
        {
            public List<PunchcardImport> Success { get; set; }
            public List<POSApp.Data.DataModels.Settings.FailedToUpload> Failure { get; set; }
        }

        /// <summary>
        /// This row shape differs from PunchCard: the dates arrive as strings rather than DateTime,
        /// and the round count is named AvailableRounds rather than AvailableRound, so the values
        /// need conversion before copying.
        /// </summary>
        public class PunchcardImport
        {
            public long Id { get; set; }
            public string VoucherType { get; set; }
            public long PunchCardTypeId { get; set; }
            public string Title { get; set; }
            public long? CustomerId { get; set; }
            public string CustomerName { get; set; }
            public string PunchcardNumber { get; set; }
            public string DateIssued { get; set; }
            public string ExpirationDate { get; set; }
            public decimal? Total { get; set; }
            public int? AvailableRounds { get; set; }
        }

        public int Status { get; set; }
        public string Message { get; set; }
    }
    /// <summary>
    /// One use of a card against an order. RoundUsed counts the rounds taken, PunchCardRateId names
    /// the rate row they came from, and TeeBookingMemberOrderLineId is optional.
    /// </summary>
    public class PunchCardUsage
    {
        public long Id { get; set; }
        public long PunchCardId { get; set; }
        public long PunchCardRateId { get; set; }
        public long OrderId { get; set; }
        public long? TeeBookingMemberOrderLineId { get; set; }
        public int RoundUsed { get; set; }
        public string Description { get; set; }
        public DateTime? CreatedAt { get; set; }
        public PunchCard PunchCard { get; set; }
    }
    public class PunchCardUsageItemList
    {
        public List<PunchCardUsage> PunchCardUsages { get; set; }
    }
    /// <summary>
    /// Paged envelope whose Record is an object wrapping the list, so the JSON nests as
    /// Record.PunchCardUsages.
    /// </summary>
    public class PunchCardUsageListResponseBody
    {
        public PunchCardUsageItemList Record { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class RateMapResponse : BaseResponseBody
    {
        public RateMapList Record { get; set; }
    }

    /// <summary>
    /// ObservableCollection lets views bound to these lists see items being added or removed,
    /// unlike the List properties elsewhere in this file.
    /// </summary>
    public class RateMapList
    {
        public System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.RACKRate> RackRatesList { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.ClassRuleInfo> ClassRatesList { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.ReservationRateOverrideRules> ReservationOverrideRatesList { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.ClassType> ClassTypesList { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.RackRateSchedule> RackScheduleRatemapList { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.ClassRateSchedule> ClassScheduleRatemapList { get; set; }
    }
    public class CustomListofRateMap
    {
        public long? RateID { get; set; }
        public decimal Rate { get; set; }
    }

    /// <summary>
    /// Event registration with balances. Only DepositedBalance, RemainBalance and TotalAmount raise
    /// PropertyChanged. None of the three is computed from the others here, so each must be set on
    /// its own.
    /// </summary>
    public class RegisterOtherEvent : System.ComponentModel.INotifyPropertyChanged
    {
        private decimal depositedBalance;
        private decimal remainBalance;
        private decimal totalAmount;
        public long Id { get; set; }
        public decimal Amount { get; set; }
        public string TitleWithDate { get; set; }
        public string Title { get; set; }
        public DataModels.EventManager.GF_Customer Customer { get; set; }
        public decimal DepositedBalance
        {
            get { return depositedBalance; }
            set { this.depositedBalance = value; OnPropertyChanged("DepositedBalance"); }
        }

        public decimal RemainBalance
        {
            get { return remainBalance; }
            set { this.remainBalance = value; OnPropertyChanged("RemainBalance"); }
        }

        /// <summary>
        /// The null-conditional invoke makes a raise with no subscribers do nothing.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public decimal TotalAmount
        {
            get { return totalAmount; }
            set { this.totalAmount = value; OnPropertyChanged("TotalAmount"); }
        }
    }

    /// <summary>
    /// Per-golfer price and taxes are nullable, which keeps an unset value distinct from zero.
    /// </summary>
    public class EventRoster
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public int TotalGolfers { get; set; }
        public decimal? PricePerGolfer { get; set; }
        public decimal? TaxPerGolfer { get; set; }
        public decimal? TaxPercentage { get; set; }
        public DataModels.EventManager.EventDetail GF_CourseEvents { get; set; }
        public DataModels.EventManager.GF_Customer GF_Customer { get; set; }
        public DataModels.EventManager.GolfLeagueEditResponse.GolfleagueFeeType GF_GolfleagueFeeType { get; set; }
    }

    /// <summary>
    /// Recurrence described only as strings, counts and dates; nothing here expands it into
    /// occurrences. EndDate and MaximumOccurances are both nullable beside EndType, and no code
    /// here ties them together.
    /// </summary>
    public class RepetitionRule
    {
        public long Id { get; set; }
        public string RepeatableType { get; set; }
        public long? RepeatableId { get; set; }
        public string Frequency { get; set; }
        public int Interval { get; set; }
        public string IntervalUnit { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string EndType { get; set; }
        public int? MaximumOccurances { get; set; }
        public string DaysOfWeek { get; set; }
        public string MonthlyRepetitionType { get; set; }
        public string Summary { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public long? RepetitionId { get; set; }
        public long? ReservationResourceId { get; set; }
    }
    public class GETRepetitionRuleResponse
    {
        public RepetitionRule Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Unlike GETRepetitionRuleResponse, Record here wraps the rule in RepetitionRuleRecordResponse
    /// together with a separate Id, so readers reach the rule through Record.RepetitionRule.
    /// </summary>
    public class RepetitionRuleResponse
    {
        public RepetitionRuleRecordResponse Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class RepetitionRuleRecordResponse
    {
        public long Id { get; set; }
        public RepetitionRule RepetitionRule { get; set; }
    }

    public class GetReportOptionsResponse : BaseResponseBody
    {
        public List<ReportOption> Record { get; set; }
    }

    public class ReportOption
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Purchase invoice with its line items; RaisePropertyChanged is inherited from
    /// PurchaseInvoice.
    /// </summary>
    public class PurchaseOrderInvoice : POSApp.Data.DataModels.Settings.PurchaseInvoice
    {
        private string _emailId;
        private decimal? receiptTotal;

        public List<PurchaseOrderInvoiceItem> Items { get; set; }
        /// <summary>
        /// Raises only when the value actually changes, using ordinal string comparison, so setting
        /// the same addresses twice raises once.
        /// </summary>
        public string PONotificationEmails
        {
            get => this._emailId;
            set
            {
                if (this._emailId != value)
                {
                    this._emailId = value;
                    this.RaisePropertyChanged(nameof(PONotificationEmails));
                }
            }
        }
        public decimal? Total { get; set; }
        /// <summary>
        /// Unlike PONotificationEmails, this raises on every set, even when the value is unchanged;
        /// the Total property beside it raises nothing.
        /// </summary>
        public decimal? ReceiptTotal { get => receiptTotal;
            set
            {
                receiptTotal = value;
                this.RaisePropertyChanged(nameof(ReceiptTotal));
            }
        }
        /// <summary>
        /// Asks each item to recompute its own totals, in list order, but does not sum them into
        /// Total or ReceiptTotal. Items must be set before calling, because foreach over a null
        /// list throws NullReferenceException; an empty list does nothing.
        /// </summary>
        public void CalculateTotals()
        {
            foreach (PurchaseOrderInvoiceItem item in this.Items)
            {
                item.Calculate_PO_Totals();
            }
        }

    }
}
