/*
 * A member choice: number, name, guest flag and an optional club number.
 */
namespace POSApp.Models
{
    public class MemberNoOptions
    {
        public string MemberNumber { get; set; }
        public string MemberName { get; set; }
        public bool IsGuest { get; set; }
        public long? ClubNo { get; set; }
    }
}
