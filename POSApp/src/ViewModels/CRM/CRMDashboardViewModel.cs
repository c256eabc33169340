/*
 * MEF exports this view model and sets its region manager and service locator by property import
 * after construction, so both are null inside the constructor.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.ViewModels.CRM
{
    [Export(typeof(CRMDashboardViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CRMDashboardViewModel
    {
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public CRMDashboardViewModel()
        {
        }
    }
}
