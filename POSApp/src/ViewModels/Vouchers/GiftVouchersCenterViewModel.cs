/*
 * Drives the gift vouchers center screen by navigating the GiftVouchersCenter region to the view
 * named by a command parameter and remembering that name in LastSelectedTab. Both commands read
 * the parameter's string form as the view name. On each load it refreshes the club voucher types
 * from the shared application data. It navigates only on the first load of an instance, and marks
 * the gift tab as selected when the remembered tab is the gift vouchers view.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data.DataModels.Settings;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// NonShared gives each import its own instance, so IsViewLoaded and LastSelectedTab are per
    /// instance.
    /// </summary>
    [Export(typeof(GiftVouchersCenterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GiftVouchersCenterViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        public System.Windows.Input.ICommand SectionChangedCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public System.Windows.Input.ICommand ViewLoadedCommand { get; set; }

        private bool isGiftSelected;
        public bool IsGiftSelected
        {
            get { return isGiftSelected; }
            set
            {
                isGiftSelected = value;
                this.RaisePropertyChanged("IsGiftSelected");
            }
        }

        private string lastSelectedTab;
        public string LastSelectedTab
        {
            get { return lastSelectedTab; }
            set
            {
                lastSelectedTab = value;
                this.RaisePropertyChanged("LastSelectedTab");
            }
        }

        /// <summary>
        /// Kept in the base class property store and refilled on every ViewLoaded call.
        /// </summary>
        public ObservableCollection<ClubVoucherType> clubVoucherTypesList
        {
            get
            {
                return GetPropertyValue<ObservableCollection<ClubVoucherType>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }


        [ImportingConstructor]
        public GiftVouchersCenterViewModel()
        {
            this.SectionChangedCommand = new DelegateCommand<object>(this.SectionChanged);

            this.ViewLoadedCommand = new DelegateCommand<object>(this.ViewLoaded);
        }

        /// <summary>
        /// The parameter must be non-null, because its string form is both the navigation target
        /// and the stored tab that ViewLoaded compares later.
        /// </summary>
        private void SectionChanged(object prm)
        {
            this.DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.GiftVouchersCenter.ToString());
            this.LastSelectedTab = prm.ToString();
        }

        private void ViewLoaded(object prm)
        {
            clubVoucherTypesList = ApplicationData.Instance.ClubVoucherTypes;
            // Later loads keep the user's last tab instead of jumping back to the parameter's
            // view.
            if (!IsViewLoaded)
            {
                this.DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.GiftVouchersCenter.ToString());
                this.IsViewLoaded = true;
                this.LastSelectedTab = prm.ToString();
            }
            // This only ever sets the flag to true and never clears it.
            if (this.LastSelectedTab == "Views.VoucherSection.GiftVouchersView")
            {
                IsGiftSelected = true;
            }


        }



        public void OnImportsSatisfied()
        {
        }

        /// <summary>
        /// Starts false, so the first ViewLoaded call navigates.
        /// </summary>
        private bool IsViewLoaded { get; set; }


    }
}
