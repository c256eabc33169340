/*
 * Shapes the register settings response for one course: a BaseResponseBody whose Record lists that
 * course's settings. Apart from CourseId and DefaultTeeTimeTax, every setting arrives as a string.
 * Flags, times, limits and fees must therefore be parsed by the code that reads them, and a
 * setting missing from the payload stays null.
 */
using System;

namespace POSApp.Data.DataModels.Settings
{
    public class RegisterSettingsResponseBody : BaseResponseBody
    {
        public RegisterSettingsResponse Record { get; set; }
    }

    public class RegisterSettingsResponse
    {
        /// <summary>
        /// CourseId is a non-null long, so it reads 0 when the payload has no value for it.
        /// </summary>
        public long CourseId { get; set; }
        /// <summary>
        /// There are two time zone fields, CourseTimeZone and TimeZone, and nothing here ties one
        /// to the other.
        /// </summary>
        public string CourseTimeZone { get; set; }
        public string EnablePickupOrder { get; set; }
        public string GameAutoCancelledTime { get; set; }
        public string FenvoriaPlatformFee { get; set; }
        public string HoleRadius { get; set; }
        public string LoginLockTime { get; set; }
        public string OrderAutoCancelledTime { get; set; }
        public string OrderLimit { get; set; }
        public string TeeBookingTermsandConditions { get; set; }
        public string TimeZone { get; set; }
        /// <summary>
        /// This is the only decimal setting; null means no default tax was sent, which is not the
        /// same as 0.
        /// </summary>
        public decimal? DefaultTeeTimeTax { get; set; }
        public string PrintStarterReceipts { get; set; }
        public string AddTipsAsLineItems { get; set; }
        public string PrintTipReceipts { get; set; }
        public string AllowSaleEvenIfAvailableInventoryIsFewerThanItemsInCart { get; set; }
        /// <summary>
        /// Closing time and closing window are strings, so any format check happens where they are
        /// read.
        /// </summary>
        public string DayEndClosingTime { get; set; }
        public string PrintReceiptDefault { get; set; }
        public string CashPayouts { get; set; }
        public string PerUserQuickMenu { get; set; }
        public string RecordRefundVouchersAsLiability { get; set; }
        public string ReceiptModifierSettings { get; set; }
        public string AnonymousTab { get; set; }
        public string AssociateEmpToOrders { get; set; }
        public string RecognizeExpiredVouchersAsIncomeSetting { get; set; }
        /// <summary>
        /// VoidWindow is a string here, while RoleResponse keeps its own VoidWindow as int?.
        /// </summary>
        public string VoidWindow { get; set; }
        public string OrderPreprationTime { get; set; }
        public string DefaultActivityDuration { get; set; }
        public string ActivitiesDurationAvailableOnline { get; set; }
        public string PrintMinimumsReceipts { get; set; }
        public string EnableOnDemand { get; set; }
        public string EnableKDS { get; set; }
        public string OrderItemDeletionBehaviour { get; set; }
        public string PopUpModifiersByDefault { get; set; }
        public string ShowCashCollectedWhileClosing { get; set; }
        public string EnableTaxOnServiceCharge { get; set; }
        public string PrintVoucherBalanceReceiptAfterUsage { get; set; }
        public string DayEndClosingWindow { get; set; }
        public string CourseIdentifiers { get; set; }
        public string VoucherDeletionBehaviour { get; set; }
        public string AddingNewMenuItemsToOrderBehaviour { get; set; }
        public string ShowDiscountsOnReceipt { get; set; }
        public string RequireChartofAccountforEventAdjustment { get; set; }
        public string RequireCreditCardToHoldActivityReservationsForSpecificDays { get; set; }
        public string ShowEventChargeDetailsInEventStatement { get; set; }
        public string CurrentOnlineOrderingAvailability { get; set; }
        public string OnDemandOrdering { get; set; }
        public string PickUpOnDemandOrdering { get; set; }
        public string EnableOnDemandSound { get; set; }
        public string ShowNotesOnReceipts { get; set; }
    }
}
