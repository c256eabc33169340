/*
 * Models a banquet or golf event record and the objects attached to it: attendees, a financial
 * profile, activity rows, menu, add-ons, instructions and golf outing settings. BanquetEvent,
 * GF_Customer and GF_EventBanquetProfile each implement INotifyPropertyChanged with the same
 * RaisePropertyChanged helper, but only properties backed by an explicit private field call it;
 * auto-properties change without any notification. Child objects are held by reference, so editing
 * a customer or the profile notifies listeners on that child, not on the parent event. The other
 * classes are plain property bags with no behavior.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace POSApp.Data.DataModels.EventManager
{
    public class BanquetEvent : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires PropertyChanged with the given name when at least one handler is attached and does
        /// nothing otherwise; the name is passed as typed, so it has to match the property name
        /// exactly for a binding to react.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Auto-property, so setting Gratuity raises nothing; of this class only ID, Title, Remark,
        /// StartDate, Customers and EventBanquetProfile notify.
        /// </summary>
        public decimal? Gratuity { get; set; }

        public long CourseId { get; set; }

        private long iD;
        public long ID { get { return this.iD; } set { this.iD = value; this.RaisePropertyChanged("ID"); } }

        private string title;
        public string Title { get { return this.title; } set { this.title = value; this.RaisePropertyChanged("Title"); } }

        private string remark;
        public string Remark { get { return this.remark; } set { this.remark = value; this.RaisePropertyChanged("Remark"); } }

        public string Type { get; set; }
        /// <summary>
        /// The event type as the tee sheet and archive screens read it ("GolfOuting", "GolfLeague", ...).
        /// </summary>
        public string FenvoriaEventType { get; set; }

        public string Status { get; set; }
        public string ConfirmationStatus { get; set; }

        public string Venue { get; set; }

        private DateTime? startDate;
        public DateTime? StartDate { get { return this.startDate; } set { this.startDate = value; this.RaisePropertyChanged("StartDate"); } }

        public System.DateTime? CreatedAt { get; set; }

        public System.DateTime? EndDate { get; set; }

        /// <summary>
        /// Day and time of day are held apart: StartDate and EndDate carry the day, StartTime and
        /// EndTime a TimeSpan, and any of the four may be null.
        /// </summary>
        public TimeSpan? StartTime { get; set; }

        public TimeSpan? EndTime { get; set; }


        public decimal? SignUpFee { get; set; }

        public string BannerImage { get; set; }

        public string EventDescription { get; set; }

        public string GolflerEventType { get; set; }

        /// <summary>
        /// A list of names here, while GolfOutingProfile.HoleGroups holds hole groups as a single
        /// string.
        /// </summary>
        public List<string> HoleGroup { get; set; }

        public bool IsTaxExempt { get; set; }

        public string BEO { get; set; }
        public string TaxExemptReason { get; set; }

        public bool UseItemLevelServiceFee { get; set; }

        private List<GF_Customer> customers;
        /// <summary>
        /// Assigning a new list raises Customers; adding or removing entries in the existing List
        /// raises nothing, since List&lt;T&gt; has no change events.
        /// </summary>
        public List<GF_Customer> Customers { get { return this.customers; } set { this.customers = value; this.RaisePropertyChanged("Customers"); } }

        private GF_EventBanquetProfile eventBanquetProfile;
        public GF_EventBanquetProfile EventBanquetProfile { get { return this.eventBanquetProfile; } set { this.eventBanquetProfile = value; this.RaisePropertyChanged("EventBanquetProfile"); } }


        /// <summary>
        /// The ObservableCollection reports its own adds and removals, but assigning a new
        /// collection to this property raises nothing.
        /// </summary>
        public ObservableCollection<GolfOutingActivity> EventActivities { get; set; }

        /// <summary>
        /// A public field rather than a property; Json.NET still reads and writes it by default,
        /// and it raises no change notification.
        /// </summary>
        public List<EventTrackingOrderData> OrdersData;

        public EventMenu Menu { get; set; }

        public EventAddOn AddOn { get; set; }

        public EventInstruction Instruction { get; set; }

        public GolfOutingProfile GolfOutingProfile { get; set; }

        public string CustomerName { get; set; }
    }


    /// <summary>
    /// Course and hole group selections held as plain strings; the class does not parse or split
    /// them.
    /// </summary>
    public class GolfOutingProfile
    {
        public string Courses { get; set; }

        public string HoleGroups { get; set; }

        public string SelectedCoursess { get; set; }
    }

    /// <summary>
    /// Attendee record; FirstName, Email, MobileNo, Address, Name, Sequence and Remark notify on
    /// change, while ID, LastName, CourseId and Gender do not.
    /// </summary>
    public class GF_Customer : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public long ID { get; set; }

        private string firstName;
        public string FirstName { get { return this.firstName; } set { this.firstName = value; this.RaisePropertyChanged("FirstName"); } }
        public string LastName { get; set; }

        private string email;
        public string Email { get { return this.email; } set { this.email = value; this.RaisePropertyChanged("Email"); } }

        public long? CourseId { get; set; }

        private string mobileNo;
        public string MobileNo { get { return this.mobileNo; } set { this.mobileNo = value; this.RaisePropertyChanged("MobileNo"); } }

        public string Gender { get; set; }

        private string address;
        public string Address { get { return this.address; } set { this.address = value; this.RaisePropertyChanged("Address"); } }

        private string name;
        public string Name { get { return this.name; } set { this.name = value; this.RaisePropertyChanged("Name"); } }

        private int? sequence;
        public int? Sequence { get { return this.sequence; } set { this.sequence = value; this.RaisePropertyChanged("Sequence"); } }

        private string remark;
        public string Remark { get { return this.remark; } set { this.remark = value; this.RaisePropertyChanged("Remark"); } }

        public string FullName
        {
            // Joins FirstName and LastName with one space, a null part counting as empty:
            // FirstName "Ann" with a null LastName gives "Ann ", and both null give " ".
            get { return this.FirstName + ' ' + this.LastName; }
        }
    }
    /// <summary>
    /// Financial and head-count summary for one event, linked back by EventId. Only
    /// ServicesProvidedAmount, DepositedAmount and BalanceAmount notify, and the amounts are stored
    /// as given; no member keeps BalanceAmount in step with the totals or payments.
    /// </summary>
    public class GF_EventBanquetProfile : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public long Id { get; set; }

        public long EventId { get; set; }

        public int? PreliminaryGuestCount { get; set; }

        public int? FinalGuestCount { get; set; }

        public bool? GuestCountVerified { get; set; }

        public decimal? TotalAmount { get; set; }

        public decimal? TotalPayments { get; set; }

        private decimal? servicesProvidedAmount;
        public decimal? ServicesProvidedAmount { get { return this.servicesProvidedAmount; } set { this.servicesProvidedAmount = value; this.RaisePropertyChanged("ServicesProvidedAmount"); } }

        private decimal? depositedAmount;
        public decimal? DepositedAmount { get { return this.depositedAmount; } set { this.depositedAmount = value; this.RaisePropertyChanged("DepositedAmount"); } }

        private decimal? balanceAmount;
        public decimal? BalanceAmount { get { return this.balanceAmount; } set { this.balanceAmount = value; this.RaisePropertyChanged("BalanceAmount"); } }

        public string AccountManager { get; set; }

        /// <summary>
        /// A separate value from BanquetEvent.IsTaxExempt; nothing here keeps the two flags the
        /// same.
        /// </summary>
        public bool IsTaxExempt { get; set; }
    }
    /// <summary>
    /// Flat form of event activities: a general Title, Location and Amount plus one such triple
    /// each for registration, prize, breakfast, lunch and dinner. BanquetEvent.EventActivities uses
    /// GolfOutingActivity rows, not this type.
    /// </summary>
    public class EventActivity
    {
        public string Title { get; set; }

        public string Location { get; set; }

        public decimal? Amount { get; set; }

        public string RegistrationTitle { get; set; }
        public string RegistrationLocation { get; set; }
        public decimal? RegistrationAmount { get; set; }

        public string PrizeTitle { get; set; }
        public string PrizeLocation { get; set; }
        public decimal? PrizeAmount { get; set; }

        public string BreakFastTitle { get; set; }
        public string BreakFastLocation { get; set; }
        public decimal? BreakFastAmount { get; set; }

        public string LunchTitle { get; set; }
        public string LunchLocation { get; set; }
        public decimal? LunchAmount { get; set; }

        public string DinnerTitle { get; set; }
        public string DinnerLocation { get; set; }
        public decimal? DinnerAmount { get; set; }
    }
    /// <summary>
    /// Row form of one activity with its own Id and an optional EventId; this is the element type
    /// of BanquetEvent.EventActivities.
    /// </summary>
    public class GolfOutingActivity
    {
        public long Id { get; set; }

        public long? EventId { get; set; }

        public string Title { get; set; }

        public string Location { get; set; }

        public decimal? Amount { get; set; }
    }
}
