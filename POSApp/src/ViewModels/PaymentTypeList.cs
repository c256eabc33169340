/*
 * Payment type record: string Id, optional numeric custom id, and type name.
 */
namespace POSApp.ViewModels
{
    public class PaymentTypeList
    {
        public string Id { get; set; }
        public long? CustomPaymentTypeId { get; set; }
        public string PaymentType { get; set; }
    }
}
