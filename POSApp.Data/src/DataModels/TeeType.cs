/*
 * Tee type with its title, season position, cart inclusion, and weekday, weekend and online
 * availability flags, plus its pricing plans.
 */
using POSApp.Data.DataModels.Settings;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class TeeType
    {
        public int ID { get; set; }

        public string Title { get; set; }

        public int? SeasonPosition { get; set; }

        public bool IncludesCart { get; set; }

        public bool ValidOnWeekends { get; set; }

        public bool ValidOnWeekdays { get; set; }

        public bool IsAvailableOnline { get; set; }

        /// <summary>
        /// The items are TeePricingPlan, a different type from TeePricingPlans.
        /// </summary>
        public List<TeePricingPlan> TeePricingPlans { get; set; }
    }
}
