/*
 * Declares two Prism CompositePresentationEvent types that publishers and subscribers share
 * through an IEventAggregator: one with an object payload and one carrying a MembershipClassSale.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;

namespace POSApp.Events
{
    public class ScrollOrderToBottomEvent : CompositePresentationEvent<object>
    {
        public ScrollOrderToBottomEvent()
        {
        }
    }
    public class MembershipClassSaleEvent : CompositePresentationEvent<MembershipClassSale>
    {
        public MembershipClassSaleEvent()
        {
        }
    }
}
