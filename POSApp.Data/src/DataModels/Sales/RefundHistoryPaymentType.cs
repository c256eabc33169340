/*
 * Values take the default numbers 0, 1 and 2 in the declared order. Match PaymentType_ text by
 * name.
 */
namespace POSApp.Data.DataModels.Sales
{
    public enum RefundHistoryPaymentType
    {
        Cash,
        CreditCard,
        BankCheck
    }
}
