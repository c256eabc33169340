/*
 * Shapes a response made of a status, a message and one record of tee-sheet resource settings. The
 * record holds a single club-level settings entry plus a list of per-course entries. Each entry
 * carries a course id and name, a setting string and a string-to-string resource map.
 */
using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace POSApp.ViewModels.EventManager
{
    public class TeeSheetCourseResourceResponce
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public TeeSheetCourseResource Record { get; set; }
    }

    public class TeeSheetCourseResource
    {
        public TeeSheetCourseResourceSettings ClubTeeSheetResourceSettings { get; set; }
        public List<TeeSheetCourseResourceSettings> CourseTeeSheetResourceSettings { get; set; }
    }

    public class TeeSheetCourseResourceSettings
    {
        public long CourseId { get; set; }
        public string CourseName { get; set; }

        public string TeeSheetResourceSetting { get; set; }
        public Dictionary<string, string> TeeSheetResource { get; set; }
    }
}
