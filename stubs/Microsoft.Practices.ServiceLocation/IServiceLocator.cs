// Stand-in for Microsoft.Practices.ServiceLocation (Common Service Locator): the interface views and view models resolve parts through.
using System;

namespace Microsoft.Practices.ServiceLocation
{
    public interface IServiceLocator
    {
        /// <summary>Returns the instance registered for the type; throws when there is none.</summary>
        object GetInstance(Type serviceType);

        TService GetInstance<TService>();
    }
}
