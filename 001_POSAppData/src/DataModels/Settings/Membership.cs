namespace POSApp.Data.DataModels.Settings
{
    public class Membership
    {
        public string ConfirmPassword { get; set; }
        public long? CourseId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public long ID { get; set; }
        public string LastName { get; set; }
        public string MemberShipId { get; set; }
        public string Password { get; set; }
        public string UserId { get; set; }
    }
}
