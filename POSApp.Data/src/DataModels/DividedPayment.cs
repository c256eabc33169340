namespace POSApp.Data.DataModels
{
    /// <summary>
    /// One player's share of an order that is divided between its players, and the tender the
    /// share is paid with. Only the members of the chosen tender are filled.
    /// </summary>
    public class DividedPayment
    {
        public long OrderId { get; set; }
        public int NumberOfPlayers { get; set; }
        public decimal Amount { get; set; }
        public string PaymentType { get; set; }
        public string MemberShipID { get; set; }
        public long? EventId { get; set; }
        public string VoucherNumber { get; set; }
        public long? CustomPaymentTypeId { get; set; }
        public bool IsSelectedCardWithoutConvenienceFees { get; set; }
        public POSApp.Models.CCInformation CCInformation { get; set; }
        public string KSN { get; set; }
        public string MagDataForKSN { get; set; }
    }
}
