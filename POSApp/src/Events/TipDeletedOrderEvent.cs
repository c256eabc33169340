/*
 * Prism aggregator event whose payload is the affected CustomerOrder.
 */
namespace POSApp.Events
{
    using Microsoft.Practices.Prism.Events;
    using POSApp.Data.DataModels;

    public class TipDeletedOrderEvent : CompositePresentationEvent<CustomerOrder>
    {
    }
}
