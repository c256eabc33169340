namespace POSApp.Data.DataModels.Member
{
    /// <summary>
    /// A membership id and the course membership that used it.
    /// </summary>
    public class MembershipIdUsage
    {
        public long? ID { get; set; }
        public long? UsageOfCourseMembershipId { get; set; }
    }
}
