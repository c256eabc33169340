/*
 * Holds one tee type's row in the tee time settings grid: its plan title, season position, cart,
 * weekday, weekend and online flags, and the 9-hole and 18-hole rates for the morning, afternoon
 * and evening. Rates are converted from decimals to text when the row is filled, and each period's
 * pricing plan id and daily period id sit in public fields beside them. The four flags are copied
 * to the Original* properties every time the row is filled. ResetAllValues copies them back, so
 * flag edits can be undone, but plan, season position and rates are not restored.
 */
using System.Collections.Generic;
using System.Linq;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;

namespace POSApp.Controls
{
    /// <summary>
    /// View model for one tee type row of the tee time settings grid. The rates are kept as
    /// text for the grid; ResetAllValues goes back to the Original* flags.
    /// </summary>
    public class TeeTimeSettingInfo : ViewModelBase
    {
        /// <summary>
        /// All values stay at their defaults until the setters or SetNewValues fill them: null
        /// rates, ids of 0 and false flags.
        /// </summary>
        public TeeTimeSettingInfo()
        {
        }

        /// <summary>
        /// Builds a single-period row in which only the morning rates, morningId and
        /// morningDailyPeriodId are set. The afternoon and evening keep null rates and 0 ids, and
        /// the row starts read-only.
        /// </summary>
        public TeeTimeSettingInfo(int id, int? seasonPosition, string plan, bool isWeekDaysOnly, bool isWeekendOnly, bool isCartSelected, bool isAvailableOnline, decimal? holeRate9, decimal? holeRate18, int pricingPlanId, int teeDailyPeriodId)
        {
            Id = id;
            SeasonPosition = seasonPosition;
            Plan = plan;
            // Each flag is written to both the live property and its Original* copy, so
            // ResetAllValues returns to these values.
            IsWeekDaysOnly = OriginalIsWeekDaysOnly = isWeekDaysOnly;
            IsWeekendOnly = OriginalIsWeekendOnly = isWeekendOnly;
            IsCartSelected = OriginalIsCartSelected = isCartSelected;
            IsAvailableOnline = OriginalIsAvailableOnline = isAvailableOnline;
            MorningRateForHole9 = MiscExtensions.ConvertToString(holeRate9);
            MorningRateForHole18 = MiscExtensions.ConvertToString(holeRate18);
            // The single plan id and daily period id are stored as the morning ones.
            morningId = pricingPlanId;
            morningDailyPeriodId = teeDailyPeriodId;
            IsReadOnlyModeRow = true;
        }

        /// <summary>
        /// Builds a row covering all three periods. Its flag parameters come in a different order
        /// from the single-period constructor (cart, weekend, weekdays, online), so arguments must
        /// be matched by position with care. Unlike that constructor, it leaves IsReadOnlyModeRow
        /// false.
        /// </summary>
        public TeeTimeSettingInfo(int id, string plan, bool isCartSelected, bool isWeekendOnly, bool isWeekDaysOnly, bool isAvailableOnline, int morningId, int afterNoonId, int eveningId,
            decimal? morningHoleRate9, decimal? morningHoleRate18, decimal? afterNoonHoleRate9,
            decimal? afterNoonHoleRate18, decimal? eveningHoleRate9, decimal? eveningHoleRate18, int? seasonPosition,
            int morningDailyPeriodId, int afterNoonDailyPeriodId, int eveningDailyPeriodId)
        {
            Id = id;
            Plan = plan;
            IsCartSelected = OriginalIsCartSelected = isCartSelected;
            IsWeekendOnly = OriginalIsWeekendOnly = isWeekendOnly;
            IsWeekDaysOnly = OriginalIsWeekDaysOnly = isWeekDaysOnly;
            IsAvailableOnline = OriginalIsAvailableOnline = isAvailableOnline;
            // this. is needed because these parameters share the fields' names.
            this.morningId = morningId;
            this.afterNoonId = afterNoonId;
            this.eveningId = eveningId;
            MorningRateForHole9 = MiscExtensions.ConvertToString(morningHoleRate9);
            MorningRateForHole18 = MiscExtensions.ConvertToString(morningHoleRate18);
            AfterNoonRateForHole9 = MiscExtensions.ConvertToString(afterNoonHoleRate9);
            AfterNoonRateForHole18 = MiscExtensions.ConvertToString(afterNoonHoleRate18);
            EveningRateForHole9 = MiscExtensions.ConvertToString(eveningHoleRate9);
            EveningRateForHole18 = MiscExtensions.ConvertToString(eveningHoleRate18);
            SeasonPosition = seasonPosition;
            this.morningDailyPeriodId = morningDailyPeriodId;
            this.afterNoonDailyPeriodId = afterNoonDailyPeriodId;
            this.eveningDailyPeriodId = eveningDailyPeriodId;
        }

        /// <summary>
        /// These are the pricing plan ids for each period. Because they are public fields,
        /// assigning them raises no change notification.
        /// </summary>
        public int morningId;
        public int afterNoonId;
        public int eveningId;
        /// <summary>
        /// These are the daily period ids that the three rate pairs belong to; each stays 0 for a
        /// period that was never filled.
        /// </summary>
        public int morningDailyPeriodId;
        public int afterNoonDailyPeriodId;
        public int eveningDailyPeriodId;

        public int Id { get; set; }

        /// <summary>
        /// These hold the flag values as last loaded; within this class only ResetAllValues reads
        /// them.
        /// </summary>
        public bool OriginalIsCartSelected { get; set; }
        public bool OriginalIsWeekendOnly { get; set; }
        public bool OriginalIsWeekDaysOnly { get; set; }
        public bool OriginalIsAvailableOnline { get; set; }

        private string plan;
        public string Plan
        {
            get { return plan; }
            // Every setter raises PropertyChanged with its property name, even when the value does
            // not change.
            set { plan = value; RaisePropertyChanged("Plan"); }
        }

        private int? seasonPosition;
        public int? SeasonPosition
        {
            get { return seasonPosition; }
            set { seasonPosition = value; RaisePropertyChanged("SeasonPosition"); }
        }

        private bool isCartSelected;
        public bool IsCartSelected
        {
            get { return isCartSelected; }
            set { isCartSelected = value; RaisePropertyChanged("IsCartSelected"); }
        }

        private bool isWeekendOnly;
        public bool IsWeekendOnly
        {
            get { return isWeekendOnly; }
            set { isWeekendOnly = value; RaisePropertyChanged("IsWeekendOnly"); }
        }

        private bool isWeekDaysOnly;
        public bool IsWeekDaysOnly
        {
            get { return isWeekDaysOnly; }
            set { isWeekDaysOnly = value; RaisePropertyChanged("IsWeekDaysOnly"); }
        }

        private bool isAvailableOnline;
        public bool IsAvailableOnline
        {
            get { return isAvailableOnline; }
            set { isAvailableOnline = value; RaisePropertyChanged("IsAvailableOnline"); }
        }

        private bool isReadOnlyModeRow;
        /// <summary>
        /// This is set true by the single-period constructor and by SetNewValues; nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool IsReadOnlyModeRow
        {
            get { return isReadOnlyModeRow; }
            set { isReadOnlyModeRow = value; RaisePropertyChanged("IsReadOnlyModeRow"); }
        }

        private string morningRateForHole9;
        /// <summary>
        /// Rates are held as text, and nothing in this class parses them back to numbers.
        /// </summary>
        public string MorningRateForHole9
        {
            get { return morningRateForHole9; }
            set { morningRateForHole9 = value; RaisePropertyChanged("MorningRateForHole9"); }
        }

        private string morningRateForHole18;
        public string MorningRateForHole18
        {
            get { return morningRateForHole18; }
            set { morningRateForHole18 = value; RaisePropertyChanged("MorningRateForHole18"); }
        }

        private string afterNoonRateForHole9;
        public string AfterNoonRateForHole9
        {
            get { return afterNoonRateForHole9; }
            set { afterNoonRateForHole9 = value; RaisePropertyChanged("AfterNoonRateForHole9"); }
        }

        private string afterNoonRateForHole18;
        public string AfterNoonRateForHole18
        {
            get { return afterNoonRateForHole18; }
            set { afterNoonRateForHole18 = value; RaisePropertyChanged("AfterNoonRateForHole18"); }
        }

        private string eveningRateForHole9;
        public string EveningRateForHole9
        {
            get { return eveningRateForHole9; }
            set { eveningRateForHole9 = value; RaisePropertyChanged("EveningRateForHole9"); }
        }

        private string eveningRateForHole18;
        public string EveningRateForHole18
        {
            get { return eveningRateForHole18; }
            set { eveningRateForHole18 = value; RaisePropertyChanged("EveningRateForHole18"); }
        }

        /// <summary>
        /// Fills the row from a saved tee type: its plans for the first three daily periods give
        /// the morning, afternoon and evening rates.
        /// </summary>
        public void SetNewValues(TeeType teeType, List<TeePricingPlanInfo> teePricingPlan, int? morningDailyPeriodId, int? afterNoonDailyPeriodId, int? eveningDailyPeriodId)
        {
            // Id, title, season position and flags are overwritten whatever teePricingPlan holds.
            Id = teeType.ID;
            Plan = teeType.Title;
            SeasonPosition = teeType.SeasonPosition;
            IsCartSelected = OriginalIsCartSelected = teeType.IncludesCart;
            IsWeekendOnly = OriginalIsWeekendOnly = teeType.ValidOnWeekends;
            IsWeekDaysOnly = OriginalIsWeekDaysOnly = teeType.ValidOnWeekdays;
            IsAvailableOnline = OriginalIsAvailableOnline = teeType.IsAvailableOnline;

            // Takes the first plan whose TeeDailyPeriodId equals the morning period id. For
            // example, with plans for periods 4, 5 and 6 and morningDailyPeriodId 5, the period 5
            // plan fills the morning rates. A null list or a null period id finds no plan, because
            // a null int? never equals a plan's id. In that case the morning fields keep their
            // previous values rather than being cleared.
            var morning = teePricingPlan?.FirstOrDefault(p => p.TeeDailyPeriodId == morningDailyPeriodId);
            if (morning != null)
            {
                morningId = morning.ID;
                // The period id comes from the matched plan, so it equals the argument that was
                // passed.
                this.morningDailyPeriodId = morning.TeeDailyPeriodId;
                MorningRateForHole9 = MiscExtensions.ConvertToString(morning.HoleRate_9);
                MorningRateForHole18 = MiscExtensions.ConvertToString(morning.HoleRate_18);
            }
            // The afternoon and evening use the same lookup. If two periods are passed the same
            // id, both get the same plan.
            var afterNoon = teePricingPlan?.FirstOrDefault(p => p.TeeDailyPeriodId == afterNoonDailyPeriodId);
            if (afterNoon != null)
            {
                afterNoonId = afterNoon.ID;
                this.afterNoonDailyPeriodId = afterNoon.TeeDailyPeriodId;
                AfterNoonRateForHole9 = MiscExtensions.ConvertToString(afterNoon.HoleRate_9);
                AfterNoonRateForHole18 = MiscExtensions.ConvertToString(afterNoon.HoleRate_18);
            }
            var evening = teePricingPlan?.FirstOrDefault(p => p.TeeDailyPeriodId == eveningDailyPeriodId);
            if (evening != null)
            {
                eveningId = evening.ID;
                this.eveningDailyPeriodId = evening.TeeDailyPeriodId;
                EveningRateForHole9 = MiscExtensions.ConvertToString(evening.HoleRate_9);
                EveningRateForHole18 = MiscExtensions.ConvertToString(evening.HoleRate_18);
            }
            // After loading, the row is read-only, as with the single-period constructor.
            IsReadOnlyModeRow = true;
        }

        /// <summary>
        /// Restores only the four flags from their Original* copies; plan, season position, rates
        /// and ids keep their edited values.
        /// </summary>
        public void ResetAllValues()
        {
            IsCartSelected = OriginalIsCartSelected;
            IsWeekendOnly = OriginalIsWeekendOnly;
            IsWeekDaysOnly = OriginalIsWeekDaysOnly;
            IsAvailableOnline = OriginalIsAvailableOnline;
        }
    }
}
