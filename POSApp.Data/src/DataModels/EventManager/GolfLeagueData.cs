/*
 * Holds six league settings, all set once through the constructor in the order of its parameters.
 */
namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// The league part of a golf league save request. The selected resources go as JSON text.
    /// </summary>
    public class GolfLeagueData
    {
        public string FirstWeekHoleGroup { get; set; }
        /// <summary>
        /// The only true/false setting here; the other five are text.
        /// </summary>
        public bool RotateFrontAndBack { get; set; }
        public string WeeklyOccurrence { get; set; }
        public string RotateHoleGroup { get; set; }
        /// <summary>
        /// Plain strings, so the caller has to serialize the selection before passing it to the
        /// constructor.
        /// </summary>
        public string FirstInstanceSelectedCourses { get; set; }
        public string RotatationSelectedCourses { get; set; }

        /// <summary>
        /// Copies each argument straight into the matching property without checks, so null or
        /// empty strings are kept as given.
        /// </summary>
        public GolfLeagueData(string firstWeekHoleGroup, bool rotateFrontAndBack, string weeklyOccurrence, string rotateHoleGroup, string firstInstanceSelectedCourses, string rotatationSelectedCourses)
        {
            FirstWeekHoleGroup = firstWeekHoleGroup;
            RotateFrontAndBack = rotateFrontAndBack;
            WeeklyOccurrence = weeklyOccurrence;
            RotateHoleGroup = rotateHoleGroup;
            FirstInstanceSelectedCourses = firstInstanceSelectedCourses;
            RotatationSelectedCourses = rotatationSelectedCourses;
        }
    }
}
