/*
 * Carries one bundle of point-of-sale data as plain settable properties: catalog items, menus,
 * payment-processor accounts, settings, tee-booking lists and counters, and the user and club. The
 * class holds no logic, validation or constructor, so every collection and object starts as null,
 * every int and decimal as zero and every bool as false until a caller assigns it. Code that reads
 * a member must check it for null unless it knows which members the producer filled in.
 */
using POSApp.Data.DataModels.LightSpeed;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Sales;
using POSApp.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// No base class or interface is declared, so a change to a property's value raises no change
    /// notification.
    /// </summary>
    public class Record
    {
        #region Variables & Properties

        public int ID { get; set; }
        public string COURSE_NAME { get; set; }
        /// <summary>
        /// The element type is qualified with the LightSpeed namespace rather than left to the
        /// using directives.
        /// </summary>
        public List<LightSpeed.Item> LsItems { get; set; }

        public List<Menu> Menus { get; set; }
        public List<Hole> Holes { get; set; }

        /// <summary>
        /// ObservableCollection reports items added or removed to bound listeners, but assigning a
        /// new collection to this property notifies no one.
        /// </summary>
        public ObservableCollection<ClubVoucherType> ClubVoucherTypes { get; set; }
        public ObservableCollection<ClubVoucherType> HqClubVoucherTypes { get; set; }

        public ObservableCollection<PunchCardType> ClubPunchCardTypes { get; set; }
        public List<MealCourse> MealCourseTypes { get; set; }
        public bool IsBackAvailable { get; set; }
        /// <summary>
        /// With the default comparer, keys are case-sensitive, and adding a key that already exists
        /// throws.
        /// </summary>
        public Dictionary<string, string> TeeSheetResource { get; set; }
        public Dictionary<string, string> TeeSheetResourceForCourse { get; set; }

        public List<CustomPaymentTypes> CustomPaymentTypes { get; set; }

        public List<CharityContribution> CharityContribution { get; set; }

        public List<Discount> CustomDiscounts { get; set; }
        public List<HolesInformation> HolesInformations { get; set; }
        public CourseTimeZone CourseTimeZone { get; set; }
        /// <summary>
        /// The single account properties hold one instance each, while the list properties beside
        /// them can hold several accounts of a type.
        /// </summary>
        public BluePayAccount BluePayAccount { get; set; }
        public AuthorizeNetAccount AuthorizeNetAccount { get; set; }
        public List<FirstPayAccount> FirstPayAccounts { get; set; }
        public FileStorage FileStorage { get; set; }
        public List<SoundPaymentAccounts> SoundPaymentAccounts { get; set; }
        public List<POSLinkAccounts> POSLinkPaymentAccounts { get; set; }
        public List<AuthorizeNetAccount> AuthorizeNetAccounts { get; set; }
        public List<CardConnectAccount> CardConnectAccounts { get; set; }
        public List<CloverConnectAccount> CloverConnectAccounts { get; set; }
        public BasysAccount BasysAccount { get; set; }
        public AzureAccount AzureAccount { get; set; }
        public List<Setting> Setting { get; set; }
        public SettingsV2 SettingsV2 { get; set; }
        public List<PromoCodeInfo> PromoCodes { get; set; }
        public List<IDNamePair> MenuItemList { get; set; }
        public List<IDNamePair> CategoryList { get; set; }
        public SmtpSetting SMTPSetting { get; set; }
        public BraintreeAccount BraintreeAccount { get; set; }
        public List<ManagementCompany> ManagementCompany { get; set; }
        /// <summary>
        /// Nullable, so null can mean the count was never supplied, as distinct from a real count
        /// of zero.
        /// </summary>
        public long? AllTeeBookings { get; set; }
        public long? AllReservedTeeBookings { get; set; }
        public long? AllCancelledTeeBookings { get; set; }
        public long? AllCheckedInTeeBookings { get; set; }
        public long? AllGolfLeagueCheckins { get; set; }
        /// <summary>
        /// Not nullable, so an unset revenue reads as 0 and looks the same as a real zero total.
        /// </summary>
        public decimal EstimatedTeeTimeRevenue { get; set; }
        public List<TeeCategory> TeeCategories { get; set; }
        public TeeTimeInterval TeeTimeInterval { get; set; }
        public TeeRotationSchedule TeeRotationSchedule { get; set; }
        public List<TeeBooking> TeeBookings { get; set; }
        public List<TeeBlockedSlot> TeeBlockedSlots { get; set; }
        public List<TeeGroupBooking> TeeGroupBookings { get; set; }
        public List<TeeGroupBookingSlot> TeeGroupBookingSlots { get; set; }
        public List<CourseTimeZone> TimeZones { get; set; }
        public Terminal Terminal { get; set; }
        public MailChimp MailChimp { get; set; }
        public CourseUserConfiguration CourseUserConfiguration { get; set; }
        /// <summary>
        /// The name is spelled as declared; serializers and bindings that match by name must use
        /// this spelling.
        /// </summary>
        public CustomerOrder TeeBokingOrder { get; set; }

        public long? MaxAllowedContentLength { get; set; }
        public bool IsErangeAvailable { get; set; }
        public List<DepartmentNode> Departments { get; set; }
        public bool IsMinimumAvailable { get; set; }
        public TaxGroup InventoryServiceChargeTaxGroup { get; set; }
        public List<TswIntegration> TSWPayOptions { get; set; }
        public FennotraChorumIntegrationSetting FennotraChorumIntegration { get; set; }
        public ObservableCollection<PaymentTypeConfig> PaymentTypeConfig { get; set; }
        
        public List<OrderDetail> OrderList { get; set; }
        public LotterySystemInfo LotterySchedule { get; set; }
        public List<TeeShotGunBooking> TeeShotGunBookings { get; set; }
        public List<TeeShotGunBookingSlot> TeeShotGunBookingSlots { get; set; }
        public List<MultipleInventoryPricingSchedule> MultipleInventoryPricingSchedules { get; set; }
        public List<ActivityEventSchedule> ActivityEventSchedules { get; set; }
        public RACKRateInfo RackRates { get; set; }
        #region Tee Booking Variables
        /// <summary>
        /// These booking fields sit directly on the record with no validation, so values such as
        /// Players or Carts can be zero or negative.
        /// </summary>
        public int CourseId { get; set; }
        /// <summary>
        /// Coordinates are stored as strings, and nothing here parses them or checks their range.
        /// </summary>
        public string latitude { get; set; }
        public string longitude { get; set; }
        public int Players { get; set; }
        public int Hole { get; set; }
        public int Carts { get; set; }
        /// <summary>
        /// The date and timestamp are free-form strings, so their format depends entirely on
        /// whoever fills them in.
        /// </summary>
        public string TeeDate { get; set; }
        public string CreatedAt { get; set; }
        public string CheckInStatus { get; set; }
        public List<TeeBookingSlot> TeeBookingSlots { get; set; }
        public List<TeeBookingSlot> ConfirmedLotterySlots { get; set; }
        public List<EventSchedule> EventSchedules { get; set; }

        public List<TeeBookingGroupMember> TeeBookingGroupMember { get; set; }

        #endregion
        /// <summary>
        /// User and Club are plain references that stay null until assigned, like every other
        /// object here.
        /// </summary>
        public User User { get; set; }
        public Club Club { get; set; }

        #endregion Variables & Properties Ends Here
    }
}
