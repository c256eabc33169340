/*
 * Holds mobile app sections and their wrappers. Each section adds a course, an SVG icon and a data
 * string to the common identifier, title and order fields. Either a list or a single section is
 * delivered under Record, with a status and message.
 */
using System.Collections.Generic;

namespace POSApp.Models
{
    public class MobileAppSectionlist
    {
        public int Id { get; set; }
        public int ClubId { get; set; }
        public string Identifier { get; set; }
        public string Title { get; set; }
        public int? DisplayOrder { get; set; }
        public string CustomFields { get; set; }

        public string Course { get; set; }

        /// <summary>
        /// SVG markup or reference kept as one string. Nothing here reads its contents.
        /// </summary>
        public string SvgIcon { get; set; }

        public string Data { get; set; }
    }
    public class ClubMobileAppSectionList
    {
        public List<MobileAppSectionlist> MobileAppSectionlist { get; set; }
    }
    public class ClubMobileAppSection
    {
        public MobileAppSectionlist MobileAppSectionObject { get; set; }
    }
    public class ClubMobileAppSectionResponse
    {
        public ClubMobileAppSectionList Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class ClubMobileAppSectionObj
    {
        public ClubMobileAppSection Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
}
