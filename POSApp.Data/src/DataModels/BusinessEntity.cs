/*
 * Empty type that declares no members of its own.
 */
namespace POSApp.Data.DataModels
{
    public class BusinessEntity
    {
    }
}
