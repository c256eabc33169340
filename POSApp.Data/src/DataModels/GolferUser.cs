/*
 * Plain contact record for a golfer: ID, first and last name, email, two phone fields and gender,
 * all stored as strings.
 */
namespace POSApp.Data.DataModels
{
    public class GolferUser
    {
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public string Phone { get; set; }
        public string Gender { get; set; }
    }
}
