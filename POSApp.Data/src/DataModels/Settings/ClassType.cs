/*
 * Defines bindable models for class rules and class types, small lookup rows, and the response
 * envelopes that carry them. ClassRuleInfo holds one rule's schedule, weekday flags, pricing and
 * booking limits. It builds WeekDisplayText and TransportationDisplayText from those flags, and
 * its Backup and Reset pair saves a snapshot and later restores it. ClassType holds sales, fee,
 * award, expiration and credit-card settings, and points to FrequencyStatus, TaxGroupStatus,
 * AccountTypeStatus, ProcessFeeStatus and LSEntities rows. Response classes extend
 * BaseResponseBody and nest a list, or a single ClassType, under Record. Members marked JsonIgnore
 * hold UI selections and display text, which Newtonsoft.Json neither writes nor reads.
 */
using POSApp.Data.DataModels.LightSpeed;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A class rule for a course: the dates, times and weekdays it covers, its rate, capacity and
    /// booking windows, and the class type it applies to.
    /// </summary>
    public class ClassRuleInfo : Bindable
    {
        /// <summary>
        /// Snapshot written by Backup and read by Reset. It stays null until Backup has run, so
        /// call Backup before Reset.
        /// </summary>
        private ClassRuleInfo _backup;

        public long ID { get; set; }
        public long? classRuleIDToCopy { get; set; }
        public long CourseID { get; set; }
        public string CourseName { get; set; }

        [Notify]
        public string Title { get; set; }

        [Notify]
        [Newtonsoft.Json.JsonIgnore]
        public string SelectedClassTypeNameOrTitle { get; set; }
        [Notify]
        public long ClassTypeID { get; set; }
        [Notify]
        public string ClassTypeName { get; set; }

        /// <summary>
        /// The selected ClassType object is JsonIgnore and never leaves the client. Only
        /// ClassTypeID and ClassTypeName are serialized to stand for the chosen type.
        /// </summary>
        [Notify]
        [Newtonsoft.Json.JsonIgnore]
        public ClassType SelectClassType { get; set; }

        [Notify]
        [Newtonsoft.Json.JsonIgnore]
        public Item SelectedLsItem { get; set; }

        [Notify]
        public DateTime StartDate { get; set; }

        [Notify]
        public DateTime EndDate { get; set; }

        [Notify]
        public TimeSpan StartTime { get; set; }

        [Notify]
        public TimeSpan EndTime { get; set; }

        [Notify]
        public decimal? Rate { get; set; }

        [Notify]
        public decimal? Occupancy { get; set; }

        [Notify]
        public int? ClassCapacity { get; set; }

        [Notify]
        public int Holes { get; set; }

        [Notify]
        public int Duration { get; set; }

        [Notify]
        public ReservationResourceType ReservationResourceType { get; set; }
        /// <summary>
        /// The selected HolesValues object is JsonIgnore. The plain Holes count is the value that
        /// is serialized.
        /// </summary>
        [Notify]
        [Newtonsoft.Json.JsonIgnore]
        public HolesValues SelectedHoles { get; set; }
        [Notify]
        public string LSEntityId { get; set; }

        [Notify]
        public bool AvailableOnline { get; set; }

        /// <summary>
        /// The Notify argument names TransportationDisplayText, the computed property that depends
        /// on this flag.
        /// </summary>
        [Notify("TransportationDisplayText")]
        public bool IsCart { get; set; }
        /// <summary>
        /// Holds no value of its own. It gives "Cart" when IsCart is true and "Walk" otherwise, so
        /// it cannot get out of step with IsCart.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string TransportationDisplayText
        {
            get {
                if (IsCart)
                    return "Cart";
                return "Walk";
            }
        }

        [Notify]
        public int? BookingWindow { get; set; }
        [Notify]
        public int? OnlineBookingWindow { get; set; }

        public long? ReservationResourceTypeId { get; set; }

        [Notify]
        public bool IsActive { get; set; }
        [Notify]
        public bool IsThirdParty { get; set; }

        [Notify]
        public List<long> AdditionalClassTypes { get; set; }

        [Notify]
        public string ClassTypes { get; set; }

        /// <summary>
        /// Builds a short list of the checked days, in Monday-to-Sunday order, whatever order the
        /// flags were set in. With Monday and Wednesday set, day becomes " M, W,", and trimming
        /// gives "M, W". With no day set, the result is an empty string.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string WeekDisplayText
        {
            get
            {
                var day = String.Empty;
                if (Monday)
                    day = day + " M,";
                if (Tuesday)
                    day = day + " Tu,";
                if (Wednesday)
                    day = day + " W,";
                if (Thursday)
                    day = day + " Th,";
                if (Friday)
                    day = day + " F,";
                if (Saturday)
                    day = day + " Sa,";
                if (Sunday)
                    day = day + " Su,";
                // Trim only removes spaces and commas at the ends, so the inner ", " separators
                // stay. The length check skips trimming when no day was added.
                if(day.Length > 0)
                    day = day.Trim(new Char[] { ' ', ',' });
                return day;
            }
        }

        /// <summary>
        /// Each day flag's Notify attribute names WeekDisplayText, the one property computed from
        /// these seven flags.
        /// </summary>
        [Notify("WeekDisplayText")]
        public bool Monday { get; set; }
        [Notify("WeekDisplayText")]
        public bool Tuesday { get; set; }
        [Notify("WeekDisplayText")]
        public bool Wednesday { get; set; }
        [Notify("WeekDisplayText")]
        public bool Thursday { get; set; }
        [Notify("WeekDisplayText")]
        public bool Friday { get; set; }
        [Notify("WeekDisplayText")]
        public bool Saturday { get; set; }
        [Notify("WeekDisplayText")]
        public bool Sunday { get; set; }
        /// <summary>
        /// DefaultValue(true) is metadata for code that reads it. The auto-property itself starts
        /// false unless something assigns it.
        /// </summary>
        [Notify]
        [Newtonsoft.Json.JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow { get; set; }

        /// <summary>
        /// Unlike the auto-properties, this value goes through Bindable's GetPropertyValue and
        /// SetPropertyValue, with a lambda naming the property.
        /// </summary>
        [Notify]
        public long? CourseFoodItemId
        {
            get
            {
                return GetPropertyValue<long>(() => CourseFoodItemId);
            }
            set
            {
                SetPropertyValue(value, () => CourseFoodItemId);
            }
        }
        public DateTime CreatedDate { get; set; }
        public long CreatedBy { get; set; }
        public DateTime ModifiedDate { get; set; }
        public long ModifiedBy { get; set; }
        [Notify]
        public int? DisplaySequence { get; set; }

        public bool HasClassGuestRateSchedule { get; set; }

        /// <summary>
        /// A second ClassRuleInfo kept on this instance and excluded from JSON.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ClassRuleInfo Clone { get; set; }
        public CourseFoodItem CourseFoodItem { get; set; }

        /// <summary>
        /// Copies only the editable fields listed here. ID, CourseID, ClassTypeID, ClassTypeName,
        /// Duration, ReservationResourceType, the audit fields and the flags outside the list are
        /// not saved. Reference members such as SelectClassType, CourseFoodItem and
        /// AdditionalClassTypes are copied as references. If the list is changed in place after
        /// Backup, Reset does not undo that change.
        /// </summary>
        public void Backup()
        {
            _backup = new ClassRuleInfo()
            {
                SelectClassType = SelectClassType,
                Rate = Rate,
                Holes = Holes,
                IsCart = IsCart,
                Monday = Monday,
                Tuesday = Tuesday,
                Wednesday = Wednesday,
                Thursday = Thursday,
                Friday = Friday,
                Saturday = Saturday,
                Sunday = Sunday,
                StartDate = StartDate,
                EndDate = EndDate,
                StartTime = StartTime,
                EndTime = EndTime,
                IsActive = IsActive,
                AvailableOnline = AvailableOnline,
                DisplaySequence = DisplaySequence,
                SelectedHoles = SelectedHoles,
                CourseFoodItemId = CourseFoodItemId,
                CourseFoodItem = CourseFoodItem,
                BookingWindow = BookingWindow,
                OnlineBookingWindow = OnlineBookingWindow,
                Occupancy = Occupancy,
                ClassCapacity = ClassCapacity,
                Title = Title,
                AdditionalClassTypes = AdditionalClassTypes,
                ClassTypes = ClassTypes
            };
        }

        /// <summary>
        /// Writes each saved field back through its setter. Fields that Backup does not save keep
        /// their current values. Calling Backup again replaces the snapshot, so Reset only goes
        /// back to the latest Backup.
        /// </summary>
        public void Reset()
        {
            SelectClassType = _backup?.SelectClassType;
            Rate = _backup?.Rate;
            Holes = _backup.Holes;
            IsCart = _backup.IsCart;
            Monday = _backup.Monday;
            Tuesday = _backup.Tuesday;
            Wednesday = _backup.Wednesday;
            Thursday = _backup.Thursday;
            Friday = _backup.Friday;
            Saturday = _backup.Saturday;
            Sunday = _backup.Sunday;
            StartDate = _backup.StartDate;
            EndDate = _backup.EndDate;
            StartTime = _backup.StartTime;
            EndTime = _backup.EndTime;
            IsActive = _backup.IsActive;
            AvailableOnline = _backup.AvailableOnline;
            DisplaySequence = _backup.DisplaySequence;
            SelectedHoles = _backup.SelectedHoles;
            CourseFoodItemId = _backup.CourseFoodItemId;
            CourseFoodItem = _backup.CourseFoodItem;
            BookingWindow = _backup.BookingWindow;
            OnlineBookingWindow = _backup.OnlineBookingWindow;
            Occupancy = _backup.Occupancy;
            ClassCapacity = _backup.ClassCapacity;
            Title = _backup.Title;
            // Restores the list reference saved by Backup, not a separate copy of its items.
            AdditionalClassTypes = _backup.AdditionalClassTypes;
            ClassTypes = _backup.ClassTypes;
        }
    }

    /// <summary>
    /// Settings for one class type, covering online sales, processing fees, awards, loyalty,
    /// expiration rules and credit-card hold requirements, plus the LS entity ids linked to it.
    /// </summary>
    public class ClassType : Bindable
    {
        private bool isSelected;

        [Notify]
        public long ID { get; set; }
        public long CourseID { get; set; }

        [Notify]
        public string ClassTypeName { get; set; }
        [Notify]
        public string LSEntityId { get; set; }

        [Notify]
        [Newtonsoft.Json.JsonIgnore]
        public Item SelectedLsItem { get; set; }

        [Notify]
        public string CashClassLSEntityId { get; set; }

        [Notify]
        public string TeeSheetColor { get; set; }

        /// <summary>
        /// Stored through Bindable's GetPropertyValue and SetPropertyValue, keyed by the property
        /// named in the lambda, rather than as an auto-property.
        /// </summary>
        [Notify]
        public int? MinimumGroupSizeForOnlineBookings
        {
            get
            {
                return GetPropertyValue<int?>(() => MinimumGroupSizeForOnlineBookings);
            }
            set
            {
                SetPropertyValue(value, () => MinimumGroupSizeForOnlineBookings);
            }
        }
        [Notify]
        public string RequireCreditCardToHoldActivityReservations { get; set; }
        [Notify]
        public string TermsAndConditions { get; set; }
        [Notify]
        public string CancellationPolicy { get; set; }
        [Notify]
        public string RequireCreditCardToHoldTeeTimeReservations { get; set; }
        [Notify]
        public string ChargeConvenienceFeeMembershipPayments { get; set; }
        [Notify]
        public List<LSEntities> LSEntities { get; set; }
        [Notify]
        public string RequireCreditCardToHoldTeeTimeReservationsForSpecificDays { get; set; }
        [Notify]
        public string RequireCreditCardToHoldActivityReservationsForSpecificDays { get; set; }
        [Notify]
        [Newtonsoft.Json.JsonIgnore]
        public Item CashClassLsItem { get; set; }
        [Notify]
        public FrequencyStatus SelectedFrequency { get; set; }
        [Notify]
        public TaxGroupStatus SelectedTaxGroup { get; set; }
        [Notify]
        [Newtonsoft.Json.JsonIgnore]
        public AccountTypeStatus SelectedAccountType { get; set; }
        [Notify]
        public string Description { get; set; }
        [Notify]
        public long? AccountType { get; set; }
        [Notify]
        public decimal? DueAmount { get; set; }
        [Notify]
        public decimal? ProcessFeeRate { get; set; }
        [Notify]
        public decimal? ProcessFeeAmount { get; set; }
        [Notify]
        public bool IsMember { get; set; }
        [Notify]
        public bool EligibleForAwards { get; set; }
        [Notify]
        public bool? EnableOnlineSale { get; set; }
        [Notify]
        public bool? ProrateOnSale { get; set; }
        [Notify]
        public int DisplaySequence { get; set; }
        [Notify]
        public int? ClubDisplaySequence { get; set; }
        public bool IsActive { get; set; }
        public bool ApplyChangesToExistingClassMembers { get; set; }
        [Notify]
        public bool IsThirdParty { get; set; }
        public DateTime CreatedDate { get; set; }
        public long CreatedBy { get; set; }
        public DateTime ModifiedDate { get; set; }
        public long ModifiedBy { get; set; }

        [Notify]
        [Newtonsoft.Json.JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow { get; set; }

        /// <summary>
        /// The selected fee type, display text and raw input are JsonIgnore form state.
        /// ProcessFeeRate and ProcessFeeAmount are the fee values that are serialized.
        /// </summary>
        [Notify]
        [Newtonsoft.Json.JsonIgnore]
        public ProcessFeeStatus SelectedProcessFeeType { get; set; }
        [Notify]
        [Newtonsoft.Json.JsonIgnore]
        public string ProcessFeeDisplayAmount { get; set; }
        [Notify]
        [Newtonsoft.Json.JsonIgnore]
        public decimal? ProcessFeeInputValue { get; set; }
        /// <summary>
        /// The serialized award value. AwardsDisplayPercentage below is its JsonIgnore text form
        /// for display.
        /// </summary>
        [Notify]
        public decimal? AwardsPercentage
        {
            get
            {
                return GetPropertyValue<decimal?>(() => AwardsPercentage);
            }
            set
            {
                SetPropertyValue(value, () => AwardsPercentage);
            }
        }
        [Notify]
        [Newtonsoft.Json.JsonIgnore]
        public string AwardsDisplayPercentage { get; set; }
        [Notify]
        public bool? AvailableInDistributionEngine { get; set; }
        /// <summary>
        /// A second ClassType held on this instance and excluded from JSON.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ClassType CloneClassType { get; set; }

        /// <summary>
        /// The strategy string sits beside three groups of expiry values: a specific date, and
        /// years, months and days after activation.
        /// </summary>
        [Notify]
        public string ExpirationStrategy { get; set; }

        [Notify]
        public DateTime? ExpiresOnSpecificDate { get; set; }

        [Notify]
        public int? ExpiresAfterActivationDateYears { get; set; }

        [Notify]
        public int? ExpiresAfterActivationDateMonth { get; set; }

        [Notify]
        public int? ExpiresAfterActivationDateDays { get; set; }

        public bool IsArchived { get; set; }

        [Notify]
        public int? MaximumAssignments { get; set; }

        public string BannerImage { get; set; }

        [Notify]
        public bool? EligibleForLoyalty
        {
            get
            {
                return GetPropertyValue<bool?>(() => EligibleForLoyalty);
            }
            set
            {
                SetPropertyValue(value, () => EligibleForLoyalty);
            }
        }

        [Notify]
        public string EligibleZipCodes { get; set; }

        /// <summary>
        /// Uses a private backing field. Every set raises PropertyChanged for IsSelected, even when
        /// the value does not change.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; RaisePropertyChanged(nameof(IsSelected)); }
        }
    }

    /// <summary>
    /// One linked LS entity: its id, an association type string, and a JSON payload kept as raw
    /// text.
    /// </summary>
    public class LSEntities : Bindable
    {
        [Notify]
        public string LSEntityId { get; set; }

        [Notify]
        public string AssociationType { get; set; }
        [Notify]
        public string JsonObject { get; set; }
    }

    public class FrequencyStatus : Bindable
    {
        [Notify]
        public long ID { get; set; }
        [Notify]
        public string Name { get; set; }
        public bool IsActive { get; set; }

    }

    public class AccountTypeStatus : Bindable
    {
        [Notify]
        public long ID { get; set; }
        [Notify]
        public string Name { get; set; }
    }
    public class TaxGroupStatus : Bindable
    {
        [Notify]
        public long ID { get; set; }
        [Notify]
        public string Title { get; set; }
    }
    public class ProcessFeeStatus : Bindable
    {
        [Notify]
        public long ID { get; set; }
        [Notify]
        public string Title { get; set; }
    }

    /// <summary>
    /// Envelope for a list of class types, read from Record.Settings.
    /// </summary>
    public class ClassTypeResponse : BaseResponseBody
    {
        public GetSettings Record { get; set; }
    }

    public class GetSettings
    {
        public List<ClassType> Settings { get; set; }
    }
    /// <summary>
    /// Envelope for one class type, read from Record.Settings.
    /// </summary>
    public class UpdateClassTypeResponse : BaseResponseBody
    {
        public UpdateSetting Record { get; set; }
    }

    public class UpdateSetting
    {
        public ClassType Settings { get; set; }
    }

    /// <summary>
    /// Here Record is the list itself, with no wrapper object.
    /// </summary>
    public class GetFrequencyResponse : BaseResponseBody
    {
        public List<FrequencyStatus> Record { get; set; }
    }
    public class GetTaxGroupResponse : BaseResponseBody
    {
        public List<TaxGroupStatus> Record { get; set; }
    }

    /// <summary>
    /// Envelope whose Record.ClassRule list holds ClassType objects.
    /// </summary>
    public class ClassRuleResponse : BaseResponseBody
    {
        public GetClassRuleSettings Record { get; set; }
    }

    public class GetClassRuleSettings
    {
        public List<ClassType> ClassRule { get; set; }
    }
}
