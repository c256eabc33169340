/*
 * Prism event whose subscribers receive a nullable bool payload when it is published.
 */
namespace POSApp.Events
{
    using Microsoft.Practices.Prism.Events;
    using System;

    public class EventMenuItemRefresh : CompositePresentationEvent<Nullable<bool>>
    {
    }
}
