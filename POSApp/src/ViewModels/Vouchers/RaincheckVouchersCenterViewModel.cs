/*
 * Hosts the raincheck vouchers center and switches which view its region shows. Both commands pass
 * a view name to DoNavigateToView against the RaincheckVouchersCenter region and store that name
 * in LastSelectedTab. The load command navigates only on its first call, which IsViewLoaded
 * guards. After that it sets IsRaincheckSelected when the stored tab is the raincheck vouchers
 * view. RegionManager and ServiceLocator are injected after construction, so the commands depend
 * on MEF composition having finished.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using System.ComponentModel.Composition;
using System.IO.Compression;
using System.Windows;
using System.Windows.Input;
using POSApp.Views.VoucherSection;
using POSApp.Data;
using Telerik.Windows.Controls;
using POSLink;
using POSApp.Common;

using MvvmValidation;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// NonShared gives every import its own instance, so the loaded flag and the last tab are kept
    /// per instance.
    /// </summary>
    [Export(typeof(RaincheckVouchersCenterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RaincheckVouchersCenterViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Constructor 
        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public RaincheckVouchersCenterViewModel()
        {
            // The commands exist from construction, but their handlers use imported properties
            // that MEF sets only afterwards.
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }
        #endregion

        #region Private Variables
        private bool isRaincheckSelected;
        private string lastSelectedTab;
       
        #endregion

        #region ICommand Methods

        public ICommand SectionChangedCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        
        public bool IsRaincheckSelected
        {
            get
            {
                return isRaincheckSelected;
            }
            set
            {
                isRaincheckSelected = value;
                RaisePropertyChanged("IsRaincheckSelected");
            }
        }
        public string LastSelectedTab
        {
            get
            {
                return lastSelectedTab;
            }
            set
            {
                lastSelectedTab = value;
                RaisePropertyChanged("LastSelectedTab");
            }
        }
        #endregion

        #region ICommand Handlers

        private void SectionChanged(object prm)
        {
            // Navigation happens before the tab is recorded; a null parameter throws at ToString.
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.RaincheckVouchersCenter.ToString());
            LastSelectedTab = prm.ToString();
        }

        private void ViewLoaded(object prm)
        {
            // Later Loaded events skip navigation, so the view that is showing stays in place
            // rather than reverting to the parameter's view.
            if (!IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.RaincheckVouchersCenter.ToString());
                IsViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }
            // This check runs on every load, and the match is exact and case-sensitive.
            if (LastSelectedTab == "Views.VoucherSection.RaincheckVouchersView")
            {
                IsRaincheckSelected = true;
            }
        }
        #endregion

        #region IPartImportsSatisfiedNotification Methods
        public void OnImportsSatisfied()
        {
        }
        #endregion

        #region IfNavigation Implementation
        /// <summary>
        /// Starts false, so the first ViewLoaded call always navigates.
        /// </summary>
        private bool IsViewLoaded { get; set; }
        #endregion
    }
}
