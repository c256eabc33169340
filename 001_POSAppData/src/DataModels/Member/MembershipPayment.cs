namespace POSApp.Data.DataModels.Member
{
    public class MembershipPayment
    {
        public string MembershipId { get; set; }
        public decimal? PaymentAmount { get; set; }
        public decimal? Total { get; set; }
    }
}
