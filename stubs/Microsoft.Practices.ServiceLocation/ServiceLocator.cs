// Stand-in for Microsoft.Practices.ServiceLocation (Common Service Locator): the application-wide locator that a bootstrapper sets.
using System;

namespace Microsoft.Practices.ServiceLocation
{
    public static class ServiceLocator
    {
        private static ServiceLocatorProvider currentProvider;

        /// <summary>The locator the provider returns; throws until SetLocatorProvider has been called.</summary>
        public static IServiceLocator Current
        {
            get
            {
                if (currentProvider == null)
                    throw new InvalidOperationException("ServiceLocator.SetLocatorProvider must be called before ServiceLocator.Current is used.");
                return currentProvider();
            }
        }

        public static void SetLocatorProvider(ServiceLocatorProvider newProvider)
        {
            currentProvider = newProvider;
        }
    }
}
