// Stand-in for Prism 4 (Microsoft.Practices.Prism): a service locator that answers from a MEF container.
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.MefExtensions
{
    /// <summary>
    /// Returns the single export of the type; a part created per request (NonShared) is new on
    /// every call. No export, or more than one, throws.
    /// </summary>
    internal sealed class MefServiceLocatorAdapter : IServiceLocator
    {
        private readonly CompositionContainer container;

        public MefServiceLocatorAdapter(CompositionContainer container)
        {
            this.container = container;
        }

        public object GetInstance(Type serviceType)
        {
            if (serviceType == null)
                throw new ArgumentNullException(nameof(serviceType));
            var exports = container.GetExports(serviceType, null, null).ToList();
            if (exports.Count != 1)
                throw new InvalidOperationException("Expected one export of " + serviceType.FullName + " but found " + exports.Count + ".");
            return exports[0].Value;
        }

        public TService GetInstance<TService>()
        {
            return (TService)GetInstance(typeof(TService));
        }
    }
}
