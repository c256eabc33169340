/*
 * Prism event that passes a POSOrder payload to its subscribers when published.
 */
namespace POSApp.Events
{
    using Microsoft.Practices.Prism.Events;
    using POSApp.Data.DataModels;

    public class SaveOrderOnAddCardEvent : CompositePresentationEvent<POSOrder>
    {
    }
}
