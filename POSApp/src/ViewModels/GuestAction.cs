/*
 * Defines GuestAction, an enum whose only value is Submit.
 */
namespace POSApp.ViewModels
{
    public enum GuestAction
    {
        Submit
    }
}
