/*
 * Shared enums for navigation, views, weather icons, report periods and dialog modes. Members
 * without explicit values count up from 0. RegionEnums, ViewEnums and WeatherIcon start at 1
 * instead, so their default value of 0 has no name.
 */
namespace POSApp
{
    public enum ManageSubDepartmentSettingPopupView
    {
        Ok, Cancel
    }

    public enum PeriodicReportType
    {
        Today,
        Month,
        Year
    }

    /// <summary>
    /// Region ids are assigned by hand from 1 to 62 without gaps, so any new member needs its own
    /// explicit number, such as 63, rather than relying on implicit numbering.
    /// </summary>
    public enum RegionEnums
    {
        TopRegion = 1,
        LeftRegion = 2,
        RightRegion = 3,
        BottomRegion = 4,
        LayOutRegion = 5,
        SubRegions = 6,
        SubRegionTeeTimes = 7,
        SubRegionFood = 8,
        SubRegionProShop = 9,
        SubRegionOther = 10,
        SubRegionsRight = 11,
        FoodAndBrevRegion = 12,
        LandingRegion = 13,
        EditAppointmetRegion = 14,
        ReportNavigationRegion = 15,
        SettingsRegion = 16,
        CourseAppSetting = 17,
        PaymentCenter = 18,
        BrainTree = 19,
        TeeTimeInfo = 20,
        FoodAndBeverageSetting = 21,
        DashBoardRegion = 22,
        ProShopRegion = 23,
        GolfRegion = 24,
        ThirdParty = 25,
        EventNavigationRegion = 26,
        CRMNavigationRegion = 27,
        MembersNavigationRegion = 28,
        MembershipSettingRegion = 29,
        TeeTimeInformation = 30,
        ClubSettingCenter = 31,
        MenuItemRegion = 32,
        MemberCenter = 33,
        CustomerCenter = 34,
        CRMCenter = 35,
        QuickBookIntegration = 36,
        InventoryCenter = 37,
        PayrollCentre = 38,
        CommunicationCenter = 39,
        VoucherNavigationRegion = 40,
        GiftVouchersCenter = 41,
        RefundVouchersCenter = 42,
        RaincheckVouchersCenter = 43,
        CreditBookVouchersCenter = 44,
        MembershipManagement = 45,
        ManageClass = 46,
        PostsCenter = 47,
        ManageReservationCenter = 48,
        VenueCenter = 49,
        RotationSchedule = 50,
        PunchCardTypeCenter = 51,
        PunchCardCenter = 52,
        AwardVouchersCenter = 53,
        ArchiveCenter = 54,
        CloverPaymentReport = 55,
        MembershipApplicationVoucherCenter = 56,
        ArchiveVoucherCenter = 57,
        ArchiveCreditBookVouchersCenter = 58,
        EventSettingsCenter = 59,
        ManageRate = 60,
        MessagingCenter = 61,
        SynergyIntegration = 62
    }

    public enum TopMenuTab
    {
        POS,
        ReserveTee,
        Customer,
        SalesView,
        ReportView,
        CRMView
    }

    /// <summary>
    /// Numbered from 1, while TopMenuTab counts from 0. POS is 2 here but 0 in TopMenuTab, so
    /// casting between the two by number pairs up different members.
    /// </summary>
    public enum ViewEnums
    {
        ReserveTee = 1,
        POS = 2,
        Customer = 3,
        Sale = 4,
        Report = 5,
        SyncData = 6
    }

    /// <summary>
    /// Member names contain underscores, for example partly_cloudy_day, and ToString() returns
    /// exactly that lowercase text, so renaming a member changes the string it produces.
    /// </summary>
    public enum WeatherIcon
    {
        clear_day = 1,
        clear_night = 2,
        rain = 3,
        snow = 4,
        sleet = 5,
        wind = 6,
        fog = 7,
        cloudy = 8,
        partly_cloudy_day = 9,
        partly_cloudy_night = 10
    }

    /// <summary>
    /// Add is 0, so a default WindowMode value is Add.
    /// </summary>
    public enum WindowMode
    {
        Add, Edit
    }
}
