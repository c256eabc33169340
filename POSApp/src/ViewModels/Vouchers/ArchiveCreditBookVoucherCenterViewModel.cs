/*
 * Switches one region between two archive voucher views, credit-book vouchers and holding
 * accounts, through commands the view binds to. On first load with neither flag set, it marks the
 * credit-book option and shows that view. Both targets use the same region name, so each
 * navigation replaces the other view.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.Windows.Input;
using System.ComponentModel.Composition;
using POSApp.Views.VoucherSection;
namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// NonShared makes MEF build a new instance for every import, so both selection flags start
    /// false each time.
    /// </summary>
    [Export(typeof(ArchiveCreditBookVoucherCenterViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]

    public class ArchiveCreditBookVoucherCenterViewModel : ViewModelBase
    {
        /// <summary>
        /// Imports are set after the constructor runs, so these services are read only when a
        /// command executes.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        public bool IsCreditBookSelected
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        public bool IsHoldingAccountSelected
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand HoldingAccountCommand { get; set; }
        public ICommand CreditBookCommand { get; set; }
        public ArchiveCreditBookVoucherCenterViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            CreditBookCommand = new DelegateCommand(OnCreditBook);
            HoldingAccountCommand = new DelegateCommand(OnHoldingAccount);
        }
        void ViewLoaded()
        {
            // Once either flag is set, loading again does not reset the region to the credit-book
            // view.
            if (!IsCreditBookSelected && !IsHoldingAccountSelected)
            {
                IsCreditBookSelected = true;
                OnCreditBook();
            }
        }
        void OnCreditBook()
        {
            DoNavigateToView("Views.VoucherSection.ArchiveCreditBookVouchers", RegionManager, ServiceLocator, RegionEnums.ArchiveCreditBookVouchersCenter.ToString());
        }
        void OnHoldingAccount()
        {
            DoNavigateToView("Views.VoucherSection.ArchiveCreditBooksHolding", RegionManager, ServiceLocator, RegionEnums.ArchiveCreditBookVouchersCenter.ToString());
        }
    }
}
