namespace POSApp.Data.DataModels.CRM
{
    /// <summary>
    /// The group a course membership belongs to; PrimaryMembershipId names the group's primary member.
    /// </summary>
    public class MembershipGroup
    {
        public string PrimaryMembershipId { get; set; }
    }
}
