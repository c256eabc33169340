/*
 * Empty request body type that declares no members at all.
 */
namespace POSApp.Data.DataModels
{
    public class AddClientTransactionRequestBody
    {
    }
}
