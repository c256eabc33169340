/*
 * Declares a type with no members; EventDetail.Customers holds a list of these.
 */
namespace POSApp.Data.DataModels.EventManager
{
    public class UserModel
    {
    }
}
