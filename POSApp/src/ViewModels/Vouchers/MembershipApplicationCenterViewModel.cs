/*
 * Hosts a tabbed voucher section: each command parameter is treated as a view name and navigated
 * into the MembershipApplicationVoucherCenter region through DoNavigateToView. ViewLoadedCommand
 * navigates only on its first call per instance, after which SectionChangedCommand drives tab
 * switches. Both record the chosen view name in LastSelectedTab, which ViewLoaded then compares to
 * decide whether to set IsRefundSelected.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.Windows;
using POSApp.Data.Repository;
using Newtonsoft.Json;

namespace POSApp.ViewModels.Vouchers
{
    [Export(typeof(MembershipApplicationCenterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MembershipApplicationCenterViewModel : ViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        #region G/S
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand SectionChangedCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        
        /// <summary>
        /// Becomes true once the membership application vouchers view is the remembered tab at
        /// load; nothing in this class sets it back to false.
        /// </summary>
        private bool isRefundSelected;
        public bool IsRefundSelected { get { return isRefundSelected; } set { isRefundSelected = value; RaisePropertyChanged("IsRefundSelected"); } }
        
        private string lastSelectedTab;
        public string LastSelectedTab { get { return lastSelectedTab; } set { lastSelectedTab = value; RaisePropertyChanged("LastSelectedTab"); } }
        #endregion

        [ImportingConstructor]
        public MembershipApplicationCenterViewModel()
        {
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }

        private void SectionChanged(object prm)
        {
            DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.MembershipApplicationVoucherCenter.ToString());
            LastSelectedTab = prm.ToString();
        }

        private void ViewLoaded(object prm)
        {
            if (!IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.MembershipApplicationVoucherCenter.ToString());
                IsViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }
            // Runs on every load, not only the first, so reloading with that tab last chosen sets
            // IsRefundSelected again.
            if (LastSelectedTab == "Views.VoucherSection.MembershipApplicationVouchersView")
            {
                IsRefundSelected = true;
            }
        }
        public void OnImportsSatisfied() { }
        /// <summary>
        /// Guards ViewLoaded so the initial navigation happens once; the part is NonShared, so each
        /// created instance starts with its own false flag.
        /// </summary>
        private bool IsViewLoaded { get; set; }
    }
}
