/*
 * Forwards section choices on the BrainTree tab to region navigation. SectionChangedCommand passes
 * the chosen section's name to the inherited DoNavigateToView, which shows that view in the
 * BrainTree region using the imported region manager and service locator.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Models;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Telerik.Windows.Controls;
using POSApp.Views.Settings;
using POSApp.Data.Repository;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using Newtonsoft.Json;
using System.Windows;
using POSApp.Data.DataModels.Helpers;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(PaymentCenterBrainTreeTabViewModel))]
    public class PaymentCenterBrainTreeTabViewModel : ViewModelBase
    {
        public ICommand SectionChangedCommand
        {
            get;
            set;
        }

        #region Ioc

        [Import]
        public IRegionManager RegionManager
        {
            get;
            set;
        }

        [Import]
        public IServiceLocator ServiceLocator
        {
            get;
            set;
        }

        [Import]
        public IEventAggregator EventAggregator
        {
            get;
            set;
        }
        #endregion

        [ImportingConstructor]
        public PaymentCenterBrainTreeTabViewModel()
        {
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
        }

        /// <summary>
        /// The parameter's ToString() is the view name, so a null parameter throws
        /// NullReferenceException; the imports must be set before the command runs.
        /// </summary>
        private void SectionChanged(object prm)
        {
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.BrainTree.ToString());
        }
    }
}
