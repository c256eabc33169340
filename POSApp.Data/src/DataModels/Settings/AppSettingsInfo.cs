/*
 * Holds the club's app settings as typed properties. Update fills them one setting at a time. It
 * finds a property by the setting's name through reflection and converts the value to that
 * property's type. Many flags are kept as strings, while others are bool, decimal or object, so
 * each reader must parse according to the property's type. An unknown name, a read-only property
 * or a failed conversion makes Update return false instead of throwing.
 */
using System;

namespace POSApp.Data.DataModels.Settings
{
    public class AppSettingsInfo
    {
        /// <summary>
        /// Update converts the value to DateTime with the invariant culture. A value it cannot
        /// parse makes Update return false and leaves the date as it was.
        /// </summary>
        public DateTime CurrentClubDate { get; set; }
        public string CustomerReceiptFooterText { get; set; }
        public bool IsTextMessagingEnabled { get; set; }
        public string PrintCartAgreementReceiptText { get; set; }
        public string PrintVoucherBalanceReceiptAfterUsage { get; set; }
        public string ReceiptModifierSettings { get; set; }
        public string ShowDiscountsOnReceipt { get; set; }
        public string SynergyCompanyCode { get; set; }
        public string TerminalSpecificCloverConnectIntegration { get; set; }
        public string EnableOnDemand { get; set; }
        public string ActivitiesDurationAvailableOnline { get; set; }
        public long CourseId { get; set; }
        public string CourseTimeZone { get; set; }
        public string DefaultActivityDuration { get; set; }
        public string EnableDeliveryOrder { get; set; }
        /// <summary>
        /// EnableKDS, LoyaltyApplicable and LoyaltyPointConversion are object-typed, so Update
        /// stores the setting's value here without any conversion.
        /// </summary>
        public object EnableKDS { get; set; }
        public string EnablePickupOrder { get; set; }
        public string FenvoriaPlatformFee { get; set; }
        public string GameAutoCancelledTime { get; set; }
        public string HoleRadius { get; set; }
        public string LoginLockTime { get; set; }
        public object LoyaltyApplicable { get; set; }
        public object LoyaltyPointConversion { get; set; }
        public string LoyaltyPointsEarningStrategy { get; set; }
        public string LoyaltyProgramCustomerInclusionMethodology { get; set; }
        public string OrderAutoCancelledTime { get; set; }
        public string OrderLimit { get; set; }
        public string RequireCreditCardToHoldActivityReservationsForSpecificDays { get; set; }
        public string TeeBookingTermsandConditions { get; set; }
        public string TimeZone { get; set; }
        public long UserId { get; set; }
        public bool AllowDateSpecificEventLedgerAdjustments { get; set; }
        public string AllowDateSpecificLedgerAdjustments { get; set; }
        public bool AllowDebitPinEntry { get; set; }
        public string CardDetailsRequiredforPartiallyPaidActivityBookings { get; set; }
        public string CourseIdentifiers { get; set; }
        public string DayEndClosingTime { get; set; }
        public string DayEndClosingWindow { get; set; }
        public string DefaultDepartmentForEventMenu { get; set; }
        /// <summary>
        /// Nullable decimal. Update converts the value to decimal, and a null setting value clears
        /// it.
        /// </summary>
        public decimal? DefaultReservationsMinimumOnlineDuePercentage { get; set; }
        public bool DisableNonMemberAccessOnCustomerPortal { get; set; }
        public string OnlineActivitiesCancellationWindow { get; set; }
        public string RackRateInventoryCategory { get; set; }
        public bool ShowCashCollectedWhileClosing { get; set; }
        public bool TerminalSpecificCardConnectIntegration { get; set; }
        public bool TerminalSpecificFirstAmericanIntegration { get; set; }

        /// <summary>
        /// Sets the property named like the setting to the setting's value; false when there is
        /// no such property or the value does not fit it.
        /// </summary>
        public bool Update(Setting setting)
        {
            // Looks for a public property whose name matches exactly, with case counting. A null
            // setting, or a null name as a lookup key, yields no property and so a false result.
            var property = setting == null ? null : GetType().GetProperty(setting.Name ?? string.Empty);
            // Rejects unknown and read-only names before any conversion is tried.
            if (property == null || !property.CanWrite)
                return false;
            try
            {
                // Unwraps Nullable<T> so that, for example, decimal? converts as decimal.
                // Convert.ChangeType cannot target a nullable type directly.
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                // A null value goes straight to SetValue. It clears nullable and reference
                // properties, while bool, long and decimal properties get their default value.
                object value = setting.Value == null ? null
                    : type == typeof(object) ? setting.Value
                    : Convert.ChangeType(setting.Value, type, System.Globalization.CultureInfo.InvariantCulture);
                // Reached only after conversion succeeds, so a failed setting leaves the old value
                // in place.
                property.SetValue(this, value);
                return true;
            }
            catch (Exception)
            {
                // Swallows every conversion and assignment error. The caller only learns that this
                // setting was not applied.
                return false;
            }
        }
        /// <summary>
        /// String flags like these keep the raw text. Code that reads them decides how to interpret
        /// it.
        /// </summary>
        public string AssociateEmpToOrders { get; set; }
        public string RequireChartofAccountforMembership { get; set; }
        public string EnableTaxableMembershipProcessingFee { get; set; }
        public string VoucherDeletionBehaviour { get; set; }
        public string IsFirstName { get; set; }
        public string IsLastName { get; set; }
        public string IsAddress { get; set; }
        public string IsEmailId { get; set; }
        public string IsMobileNo { get; set; }
        public string AllowMobileCheckIn { get; set; }
        public string CurrentOnlineOrderingAvailability { get; set; }
        public decimal? DefaultTeeTimeTax { get; set; }
        public string EnableCOGSJournalEntry { get; set; }
        public string EnableOnDemandSound { get; set; }
        public string EnableSeparateJournalEntrySetupbyTerminalLocation { get; set; }
        public string EnableSynergyAccounting { get; set; }
        public string LotterySettingEnabled { get; set; }
        public string OnDemandOrdering { get; set; }
        public string PickUpOnDemandOrdering { get; set; }
        public string ShowMemberPricesonInventoryLabels { get; set; }
        public string SynergyCompanyName { get; set; }
        public string SynergySubledgerCode { get; set; }
        public string Front { get; set; }
        public string Middle { get; set; }
        public string Back { get; set; }
        public string TeeSheetResource { get; set; }
        public string RequireEmployeesToClockInBeforeOrderCreation { get; set; }
        public string RequireChartofAccountforEventAdjustment { get; set; }
        public string ChargeConvenienceFee { get; set; }
        public string ChargeConvenienceFeeOnDebitCard { get; set; }
        public string PrintReceiptDefault { get; set; }
        public string AllowPartialPaymentsforOrders { get; set; }
        public string RestrictRefundsToOriginalPayment { get; set; }
        public string MakeTeeTimeDepositNonRefundalbe { get; set; }
        public string ShowNotesOnReceipts { get; set; }
        public string FrontImplementation { get; set; }
        public string BackImplementation { get; set; }
        public string MiddleImplementation { get; set; }
        public string TeeSheetResourceImplementation { get; set; }
        public string BlockTurnTimes { get; set; }
        public string CanCreateBookingsInPast { get; set; }
        public string TeeTimesSqueeze { get; set; }
        public string DefaultBlockTurnTime { get; set; }
        public string DefaultHolesSelectionForCourse { get; set; }
        public string DefaultSelectHoles { get; set; }
        public string SendConfirmationTextByDefaultForPOSTeeTimeBookings { get; set; }
        public string SendConfirmationEmailsByDefaultForPOSTeeTimeBookings { get; set; }
        public string SendCancellationEmailDefault { get; set; }
        /// <summary>
        /// Plain bool flags. Update accepts only values that Convert can turn into bool, such as
        /// "True" or "false".
        /// </summary>
        public bool ApplyDiscountOnPrice { get; set; }
        public bool UseModifyTaxEditor { get; set; }
        public bool StatusBasedTax { get; set; }
        public bool ServiceChargeOnOrderSummary { get; set; }
        public bool SaturdayWeekEnd { get; set; }
        public bool RoundingToNearestPennyForCashPayment { get; set; }
        public decimal? PennyAdjustmentRate { get; set; }
        public bool ReceivedTotalAppliedOnPayment { get; set; }
        public bool BulkTaxCalculations { get; set; }
        /// <summary>
        /// Non-nullable, unlike PennyAdjustmentRate, so a null setting value leaves it at 0.
        /// </summary>
        public decimal AboveRoundLimit { get; set; }
    }
}
