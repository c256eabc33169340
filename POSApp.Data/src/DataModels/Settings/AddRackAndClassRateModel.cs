/*
 * Holds the data for one rack rate and the small types sent with it. RACKRate keeps most of its
 * values in the keyed store it inherits from Bindable, reading and writing each value under its
 * own name string. IDs, audit fields and a few others are plain auto-properties. Start and end
 * dates are stored as separate month and day numbers, and the date properties rebuild a
 * current-year date from them. Backup copies the editable values into a private RACKRate, and
 * Reset writes that copy back, so a caller must run Backup before Reset.
 */
using POSApp.Data.DataModels.Helpers;
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// The name string passed to each GetPropertyValue and SetPropertyValue call picks the slot in
    /// the store, so two properties given the same string would share one value, and a new property
    /// needs a name of its own.
    /// </summary>
    public class RACKRate : Bindable
    {
        /// <summary>
        /// Copy made by Backup and read by Reset; it is null until Backup runs, and each later
        /// Backup call replaces it.
        /// </summary>
        private RACKRate _backup;
        public long ID
        {
            get;
            set;
        }
        public long CourseID
        {
            get;
            set;
        }

        public string CourseName { get; set; }

        public string RACKName
        {
            get
            {
                return this.GetPropertyValue<string>("RACKName");
            }
            set
            {
                this.SetPropertyValue<string>(value, "RACKName");
            }
        }
        public int Duration
        {
            get
            {
                return this.GetPropertyValue<int>("Duration");
            }
            set
            {
                this.SetPropertyValue<int>(value, "Duration");
            }
        }
        public string Title
        {
            get
            {
                return this.GetPropertyValue<string>("Title");
            }
            set
            {
                this.SetPropertyValue<string>(value, "Title");
            }
        }
        public ReservationResourceType ReservationResourceType
        {
            get
            {
                return this.GetPropertyValue<ReservationResourceType>("ReservationResourceType");
            }
            set
            {
                this.SetPropertyValue<ReservationResourceType>(value, "ReservationResourceType");
            }
        }
        public decimal? Rate
        {
            get
            {
                return this.GetPropertyValue<decimal?>("Rate");
            }
            set
            {
                this.SetPropertyValue<decimal?>(value, "Rate");
            }
        }
        /// <summary>
        /// Holes is a plain number kept apart from SelectedHoles; nothing in this class copies one
        /// into the other, so both must be set wherever they are meant to agree.
        /// </summary>
        public int Holes
        {
            get
            {
                return this.GetPropertyValue<int>("Holes");
            }
            set
            {
                this.SetPropertyValue<int>(value, "Holes");
            }
        }
        /// <summary>
        /// JsonIgnore keeps this out of Newtonsoft.Json serialization, so only Holes travels in the
        /// JSON.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public HolesValues SelectedHoles
        {
            get
            {
                return this.GetPropertyValue<HolesValues>("SelectedHoles");
            }
            set
            {
                this.SetPropertyValue<HolesValues>(value, "SelectedHoles");
            }
        }
        public int? DisplaySequence
        {
            get
            {
                return this.GetPropertyValue<int?>("DisplaySequence");
            }
            set
            {
                this.SetPropertyValue<int?>(value, "DisplaySequence");
            }
        }
        public int? DisplaySequenceInDistEngine
        {
            get
            {
                return this.GetPropertyValue<int?>("DisplaySequenceInDistEngine");
            }
            set
            {
                this.SetPropertyValue<int?>(value, "DisplaySequenceInDistEngine");
            }
        }

        public bool ShowInDistEngine
        {
            get
            {
                return this.GetPropertyValue<bool>("ShowInDistEngine");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "ShowInDistEngine");
            }
        }

        /// <summary>
        /// The Notify attribute names TransportationDisplayText as the value derived from IsCart.
        /// </summary>
        [Notify("TransportationDisplayText")]
        public bool IsCart
        {
            get 
            {
                return this.GetPropertyValue<bool>("IsCart");
            }
            set 
            {
                this.SetPropertyValue<bool>(value, "IsCart");
            }
        }
        /// <summary>
        /// Computed from IsCart on each read and never stored, so it has no setter and is left out
        /// of the JSON.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string TransportationDisplayText
        {
            get
            {
                // True gives "Cart" and false gives "Walk"; there is no third case.
                if (IsCart) return "Cart"; else return "Walk";
            }
        }
        /// <summary>
        /// Each weekday flag carries Notify("WeekDisplayText") because that text is built from all
        /// seven flags.
        /// </summary>
        [Notify("WeekDisplayText")]
        public bool Monday
        {
            get
            {
                return this.GetPropertyValue<bool>("Monday");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "Monday");
            }
        }
        [Notify("WeekDisplayText")]
        public bool Tuesday
        {
            get
            {
                return this.GetPropertyValue<bool>("Tuesday");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "Tuesday");
            }
        }
        [Notify("WeekDisplayText")]
        public bool Wednesday
        {
            get
            {
                return this.GetPropertyValue<bool>("Wednesday");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "Wednesday");
            }
        }
        [Notify("WeekDisplayText")]
        public bool Thursday
        {
            get
            {
                return this.GetPropertyValue<bool>("Thursday");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "Thursday");
            }
        }
        [Notify("WeekDisplayText")]
        public bool Friday
        {
            get
            {
                return this.GetPropertyValue<bool>("Friday");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "Friday");
            }
        }
        [Notify("WeekDisplayText")]
        public bool Saturday
        {
            get
            {
                return this.GetPropertyValue<bool>("Saturday");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "Saturday");
            }
        }
        [Notify("WeekDisplayText")]
        public bool Sunday
        {
            get
            {
                return this.GetPropertyValue<bool>("Sunday");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "Sunday");
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public string WeekDisplayText
        {
            get 
            {
                // Each selected day adds a space, its short name and a comma, always in Monday to
                // Sunday order, whatever order the flags were set in.
                string value = string.Empty;
                if (Monday) value += " M,";
                if (Tuesday) value += " Tu,";
                if (Wednesday) value += " W,";
                if (Thursday) value += " Th,";
                if (Friday) value += " F,";
                if (Saturday) value += " Sa,";
                if (Sunday) value += " Su,";
                // Trim strips the leading space and the trailing comma. Monday, Wednesday and
                // Sunday build " M, W, Su," and come out as "M, W, Su". With no day set, the text
                // stays empty and is returned as is.
                if (value.Length > 0)
                    value = value.Trim(new char[] { ' ', ',' });

                return value;
            }
        }
        /// <summary>
        /// StartMonth and StartDay are the stored form of the start date; StartDate is ignored by
        /// JSON and rebuilt from these two.
        /// </summary>
        public int? StartMonth
        {
            get
            {
                return this.GetPropertyValue<int?>("StartMonth");
            }
            set
            {
                this.SetPropertyValue<int?>(value, "StartMonth");
            }
        }
        public int? StartDay
        {
            get
            {
                return this.GetPropertyValue<int?>("StartDay");
            }
            set
            {
                this.SetPropertyValue<int?>(value, "StartDay");
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public DateTime? StartDate
        {
            get
            {
                // A null month or day compares as false against 0, so a missing or zero part gives
                // a null date and skips the call.
                if (StartMonth > 0)
                {
                    // The year always comes from DateTime.Today, so no year is kept: month 3 and
                    // day 15 read as 15 March of the current year.
                    if (StartDay > 0)
                        return CommonFunctions.GenerateDateFromYearandDay(DateTime.Today.Year, (int)StartMonth, (int)StartDay);
                }
                return null;
            }
            set
            {
                // Only month and day are kept, and a null value clears both, so the getter then
                // returns null. The value is also written to the store under StartDate, but the
                // getter never reads that slot.
                StartMonth = value?.Month;
                StartDay = value?.Day;
                this.SetPropertyValue<DateTime?>(value, "StartDate");
            }
        }
        /// <summary>
        /// EndMonth and EndDay pair up in the same way for EndDate.
        /// </summary>
        public int? EndMonth
        {
            get
            {
                return this.GetPropertyValue<int?>("EndMonth");
            }
            set
            {
                this.SetPropertyValue<int?>(value, "EndMonth");
            }
        }
        public int? EndDay
        {
            get
            {
                return this.GetPropertyValue<int?>("EndDay");
            }
            set
            {
                this.SetPropertyValue<int?>(value, "EndDay");
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public DateTime? EndDate
        {
            get
            {
                // Same rule as StartDate: both parts must be above zero, and the current year is
                // used.
                if (EndMonth > 0)
                {
                    if (EndDay > 0)
                        return CommonFunctions.GenerateDateFromYearandDay(DateTime.Today.Year, (int)EndMonth, (int)EndDay);
                }
                return null;
            }
            set
            {
                // Splits the date into month and day just as the StartDate setter does.
                EndMonth = value?.Month;
                EndDay = value?.Day;
                this.SetPropertyValue<DateTime?>(value, "EndDate");
            }
        }
        public TimeSpan StartTime
        {
            get
            {
                return this.GetPropertyValue<TimeSpan>("StartTime");
            }
            set
            {
                this.SetPropertyValue<TimeSpan>(value, "StartTime");
            }
        }
        public TimeSpan EndTime
        {
            get
            {
                return this.GetPropertyValue<TimeSpan>("EndTime");
            }
            set
            {
                this.SetPropertyValue<TimeSpan>(value, "EndTime");
            }
        }
        public bool IsThirdParty
        {
            get
            {
                return this.GetPropertyValue<bool>("IsThirdParty");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "IsThirdParty");
            }
        }
        public bool IsActive
        {
            get
            {
                return this.GetPropertyValue<bool>("IsActive");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "IsActive");
            }
        }
        /// <summary>
        /// The audit fields are plain auto-properties outside the store and are not part of Backup.
        /// </summary>
        public DateTime CreatedDate
        {
            get;
            set;
        }
        public long CreatedBy
        {
            get;
            set;
        }
        public DateTime ModifiedDate
        {
            get;
            set;
        }
        public long ModifiedBy
        {
            get;
            set;
        }
        public bool AvailableOnline
        {
            get
            {
                return this.GetPropertyValue<bool>("AvailableOnline");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "AvailableOnline");
            }
        }
        public bool OverrideAllRackRates
        {
            get
            {
                return this.GetPropertyValue<bool>("OverrideAllRackRates");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "OverrideAllRackRates");
            }
        }
        public bool OverrideAllClassRates
        {
            get
            {
                return this.GetPropertyValue<bool>("OverrideAllClassRates");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "OverrideAllClassRates");
            }
        }
        public long? CourseFoodItemId
        {
            get { return this.GetPropertyValue<long?>("CourseFoodItemId"); }
            set { this.SetPropertyValue<long?>(value, "CourseFoodItemId"); }
        }

        /// <summary>
        /// Identifies the readonly row
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            // DefaultValue(true) is metadata only and assigns nothing, so the attribute alone does
            // not make a row start in read-only mode; this getter returns whatever the store
            // holds.
            get
            {
                return this.GetPropertyValue<bool>("IsReadOnlyModeRow");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "IsReadOnlyModeRow");
            }
        }
        public bool NewRackRateInventory
        {
            get
            {
                return this.GetPropertyValue<bool>("NewRackRateInventory");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "NewRackRateInventory");
            }
        }

        public bool NewRateToExistingInventory
        {
            get
            {
                return this.GetPropertyValue<bool>("NewRateToExistingInventory");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "NewRateToExistingInventory");
            }
        }

        public int? BookingWindow
        {
            get
            {
                return this.GetPropertyValue<int?>("BookingWindow");
            }
            set
            {
                this.SetPropertyValue<int?>(value, "BookingWindow");
            }
        }

        public int? OnlineBookingWindow
        {
            get
            {
                return this.GetPropertyValue<int?>("OnlineBookingWindow");
            }
            set
            {
                this.SetPropertyValue<int?>(value, "OnlineBookingWindow");
            }
        }

        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// CourseFoodItem is a class, so Backup and Reset pass the same object reference around,
        /// and edits made inside that object after Backup are not undone by Reset.
        /// </summary>
        public CourseFoodItem CourseFoodItem { get; set; }

        public long? ReservationResourceTypeId { get; set; }

        public bool HasRackRateSchedule
        {
            get;
            set;
        }

        /// <summary>
        /// Builds the copy with an object initializer, so each value goes through the normal
        /// setters. StartDate and EndDate are read through their getters, so a date with a missing
        /// or zero part is copied as null, and after Reset its month and day come back as null. ID,
        /// CourseID, CourseName, Title, ReservationResourceType, ReservationResourceTypeId,
        /// IsThirdParty, HasRackRateSchedule, IsReadOnlyModeRow and the audit fields are not
        /// copied.
        /// </summary>
        public void Backup()
        {
            _backup = new RACKRate() {RACKName = RACKName,Duration = Duration,Rate = Rate,Holes = Holes,IsCart = IsCart,Monday = Monday,Tuesday=Tuesday,Wednesday=Wednesday,Thursday =Thursday,Friday=Friday,Saturday=Saturday,Sunday = Sunday,StartDate=StartDate,EndDate=EndDate,StartTime=StartTime,EndTime=EndTime,IsActive=IsActive,AvailableOnline = AvailableOnline,OverrideAllRackRates = OverrideAllRackRates,OverrideAllClassRates = OverrideAllClassRates,DisplaySequence = DisplaySequence,SelectedHoles = SelectedHoles,CourseFoodItemId = CourseFoodItemId,NewRackRateInventory=NewRackRateInventory,NewRateToExistingInventory=NewRateToExistingInventory,CourseFoodItem=CourseFoodItem,BookingWindow=BookingWindow,OnlineBookingWindow=OnlineBookingWindow,Description=Description,ShowInDistEngine=ShowInDistEngine,DisplaySequenceInDistEngine = DisplaySequenceInDistEngine};
        }

        /// <summary>
        /// Writes each backed-up value back through its setter, and values left out of the copy
        /// keep their current state. It needs a prior Backup, because reading Duration from a null
        /// copy throws NullReferenceException.
        /// </summary>
        public void Reset()
        {
            RACKName =_backup?.RACKName;
            Rate   =_backup?.Rate;
            Duration = _backup.Duration;
            Holes  = _backup.Holes;
            IsCart = _backup.IsCart;
            Monday = _backup.Monday;
            Tuesday = _backup.Tuesday;
            Wednesday = _backup.Wednesday;
            Thursday = _backup.Thursday;
            Friday = _backup.Friday;
            Saturday = _backup.Saturday;
            Sunday = _backup.Sunday;
            // Goes through the StartDate setter, which sets StartMonth and StartDay from the copy;
            // a null copy value clears both.
            StartDate = _backup.StartDate;
            EndDate = _backup.EndDate;
            StartTime = _backup.StartTime;
            EndTime = _backup.EndTime;
            IsActive = _backup.IsActive;
            AvailableOnline = _backup.AvailableOnline;
            OverrideAllRackRates = _backup.OverrideAllRackRates;
            OverrideAllClassRates = _backup.OverrideAllClassRates;
            DisplaySequence = _backup.DisplaySequence;
            SelectedHoles = _backup.SelectedHoles;
            CourseFoodItemId = _backup.CourseFoodItemId;
            NewRackRateInventory = _backup.NewRackRateInventory;
            NewRateToExistingInventory = _backup.NewRateToExistingInventory;
            this.CourseFoodItem = _backup.CourseFoodItem;
            BookingWindow = _backup.BookingWindow;
            OnlineBookingWindow = _backup.OnlineBookingWindow;
            Description = _backup.Description;
            ShowInDistEngine = _backup.ShowInDistEngine;
            DisplaySequenceInDistEngine = _backup.DisplaySequenceInDistEngine;
        }
    }

    /// <summary>
    /// One choice for SelectedHoles: an ID paired with its display value.
    /// </summary>
    public class HolesValues
    {
        public long ID { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Search response whose Record brings rack rates and class rules back together.
    /// </summary>
    public class SearchRACKRateClassRuleResponseBody: BaseResponseBody
    {
        public RackRateClassRule Record { get; set; }
    }

    public class RackRateClassRule
    {
        public List<RACKRate> rackRate { get; set; }
        public List<ClassRuleInfo> classRule { get; set; }
    }

    /// <summary>
    /// An item with its list of combo inventory lines, each line carrying its own type, name and
    /// price.
    /// </summary>
    public class CourseFoodItem
    {
        public long Id { get; set; }
        public List<ComboInventoryDetail> ComboInventoryDetails { get; set; }
    }

    public class ComboInventoryDetail 
    {
        public long Id { get; set; }
        public long? CourseFoodItemDetailId { get; set; }
        public string InventoryType { get; set; }
        public string InventorySubType { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>
    /// Option row that pairs a bool Value with a display Name, in the same true or false shape as
    /// IsCart.
    /// </summary>
    public class CartWalkValues
    {
        public long ID { get; set; }
        public bool Value { get; set; }
        public string Name { get; set; }
    }
}
