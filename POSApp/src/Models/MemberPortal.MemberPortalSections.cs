/*
 * Holds member portal sections and their wrappers. A section has an identifier, a title, an
 * optional display order and custom fields kept as one string. The wrappers carry either a list or
 * a single section next to a status and message. MemberPortalSectionlistResponse puts the list
 * directly beside Status with no Record level.
 */
using System.Collections.Generic;

namespace POSApp.Models
{
    public class MemberPortalSectionlist
    {
        public int Id { get; set; }
        public int ClubId { get; set; }
        public string Identifier { get; set; }
        public string Title { get; set; }
        public int? DisplayOrder { get; set; }
        /// <summary>
        /// Custom section settings kept as one raw string. Nothing here parses it.
        /// </summary>
        public string CustomFields { get; set; }
    }
    public class ClubMemberPortalSectionList
    {
        public List<MemberPortalSectionlist> MemberPortalSectionlist { get; set; }
    }
    public class ClubMemberPortalSection
    {
        public MemberPortalSectionlist MemberPortalSectionObject { get; set; }
    }
    public class ClubMemberPortalSectionResponse
    {
        public ClubMemberPortalSectionList Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class ClubMemberPortalSectionObj
    {
        public ClubMemberPortalSection Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

	public class MemberPortalSectionlistResponse
	{
		public int Status { get; set; }

		public string Message { get; set; }
		public List<MemberPortalSectionlist> MemberPortalSectionObject { get; set; }
	}

}
