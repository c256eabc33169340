namespace POSApp.Data.DataModels.Member
{
    public class MembershipPayment
    {
        public string MembershipId { get; set; }
        public decimal? PaymentAmount { get; set; }
        public decimal? Total { get; set; }

        /// <summary>
        /// Drops any discount: the line total goes back to the amount paid for the membership.
        /// </summary>
        public void ResetPrice()
        {
            Total = PaymentAmount;
        }
    }
}
