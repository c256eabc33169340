/*
 * Prism aggregator event carrying an untyped object payload; subscribers decide its meaning.
 */
namespace POSApp.Events
{
    using Microsoft.Practices.Prism.Events;

    public class CardWindowCloseEvents : CompositePresentationEvent<object>
    {
    }
}
