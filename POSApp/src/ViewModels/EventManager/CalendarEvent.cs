/*
 * Declares CalendarEvent as an empty public class with no members.
 */
namespace POSApp.ViewModels.EventManager
{
    public class CalendarEvent
    {
    }
}
