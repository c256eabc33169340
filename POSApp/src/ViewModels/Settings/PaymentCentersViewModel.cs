/*
 * Hosts the payment-center sections and switches between them by navigating the PaymentCenter
 * region. The view-loaded command navigates to its parameter's view once per instance, and the
 * section-changed command navigates on every selection; both use the parameter's ToString() as the
 * view name.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(PaymentCentersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PaymentCentersViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        public ICommand SectionChangedCommand
        {
            get;
            set;
        }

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

        public ICommand ViewLoadedCommand
        {
            get;
            set;
        }


        [ImportingConstructor]
        public PaymentCentersViewModel()
        {
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }

        private void SectionChanged(object prm)
        {
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.PaymentCenter.ToString());
        }

        /// <summary>
        /// The flag keeps a repeated loaded event from navigating back to the initial section over
        /// the one the user has since chosen.
        /// </summary>
        private void ViewLoaded(object prm)
        {
            if (!IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.PaymentCenter.ToString());
                IsViewLoaded = true;
            }
        }

        #region IPartImportsSatisfiedNotification implementation

        public void OnImportsSatisfied()
        {

        }

        #endregion


        /// <summary>
        /// Starts false; NonShared creation gives each import a new instance, so every created view
        /// model navigates on its first load.
        /// </summary>
        private bool IsViewLoaded { get; set; }
    }
}
