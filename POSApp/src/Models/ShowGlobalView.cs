/*
 * An enum with a single member, No, which is its zero value.
 */
namespace POSApp.Models
{
    public enum ShowGlobalView
    {
        No
    }
}
