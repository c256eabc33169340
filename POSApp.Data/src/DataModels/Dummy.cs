namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The payment data of a membership ID payment: the payment type and the membership ID,
    /// serialized under the same names as the anonymous object the other membership paths send.
    /// </summary>
    public class Dummy<TPaymentType, TMembershipId>
    {
        public Dummy(TPaymentType paymentType, TMembershipId membershipId)
        {
            PaymentType = paymentType;
            MembershipId = membershipId;
        }

        public TPaymentType PaymentType { get; set; }
        public TMembershipId MembershipId { get; set; }
    }
}
