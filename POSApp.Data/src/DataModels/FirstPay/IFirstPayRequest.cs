/*
 * Marker interface with no members; FirstPayCreditRequestBody implements it.
 */
namespace POSApp.Data.DataModels.FirstPay
{
    public interface IFirstPayRequest
    {
    }
}
