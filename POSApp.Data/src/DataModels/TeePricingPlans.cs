/*
 * Pricing plan for a course. It ties a tee category, season and type to a date and time range,
 * with rates for 9 and 18 holes, a general Rate and the membership classes it applies to.
 */
using POSApp.Data.DataModels.Settings;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class TeePricingPlans
    {
        public int Id { get; set; }

        public int TeeCategoryId { get; set; }

        public int TeeSeasonId { get; set; }

        public string StartDate { get; set; }

        public string EndDate { get; set; }

        public int TeeTypeId { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public double? HoleRate_9 { get; set; }
        public double? HoleRate_18 { get; set; }

        public int CourseId { get; set; }

        public string TitleCategory { get; set; }

        public string TitleType { get; set; }

        public string TitleSeason { get; set; }

        public double? Rate { get; set; }
        public List<MembershipClass> MembershipClassTypes { get; set; }

        /// <summary>
        /// Gives a display key such as "Weekday-Member-45.5"; a null Rate adds nothing after the
        /// last dash.
        /// </summary>
        public string CompoundedProperty { get { return TitleType + "-" + TitleCategory + "-" + Rate.ToString(); } }
    }
}
