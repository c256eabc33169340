/*
 * Card-storing body for CardConnect that uses the base CreditCardDetail and is marked as an
 * ICardConnectRequest.
 */
namespace POSApp.Data.DataModels.CardConnect
{
    public class CardConnectCreditRequestBody : CreditRequestBody<CreditCardDetail>, ICardConnectRequest
    {
    }
}
