/*
 * Backs a voucher-deposit popup. The constructor keeps the deposit it receives in VoucherDeposit
 * and edits either that deposit or, when none is given, a new one through VoucherDepositObj. The
 * deposit command copies DepositAmount into PaymentAmount and sets CreditVoucherId to the Id of
 * the selected voucher, and it does nothing when no voucher is selected. UseVoucherNumber is
 * empty.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Extensions;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Dynamic;
using Newtonsoft.Json;
using System.Web;
using POSApp.DialogWindows;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data;
using POSApp.Data.DataModels;
using log4net;
using POSApp.Services;
using POSApp.Helpers;

namespace POSApp.ViewModels
{
    /// <summary>
    /// No PartCreationPolicy is given, so MEF's Any policy applies.
    /// </summary>
    [Export(typeof(VoucherDepositPopupViewModel))]
    public class VoucherDepositPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the constructor argument as given, which may be null.
        /// </summary>
        private VoucherDeposit voucherDeposit;
        /// <summary>
        /// Never null once construction has finished.
        /// </summary>
        private VoucherDeposit voucherDepositObj;
        public VoucherDeposit VoucherDeposit
        {
            get { return voucherDeposit; }
            // The setter raises no change notification.
            set { voucherDeposit = value; }
        }

        public ICommand VoucherDepositCommand { get; set; }

        public VoucherDeposit VoucherDepositObj
        {
            get { return voucherDepositObj; }
            set
            {
                voucherDepositObj = value;
                RaisePropertyChanged("VoucherPaymentObj");
            }
        }

        private Voucher selectedVoucher;
        public Voucher SelectedVoucher
        {
            get { return selectedVoucher; }
            set
            {
                selectedVoucher = value;
                RaisePropertyChanged("SelectedVoucher");
            }
        }

        public ICommand UseVoucherNumberCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [ImportingConstructor]
        public VoucherDepositPopupViewModel(VoucherDeposit voucherDeposit)
        {
            this.VoucherDeposit = voucherDeposit;

            VoucherDepositCommand = new DelegateCommand(OnRechargeVoucher);
            // VoucherDeposit is a reference type. Passing null leaves VoucherDeposit null and
            // gives VoucherDepositObj a new instance; passing an instance makes both properties
            // refer to the same object, so edits through one show in the other.
            VoucherDepositObj = voucherDeposit == null ? new VoucherDeposit() : voucherDeposit;
            UseVoucherNumberCommand = new DelegateCommand(UseVoucherNumber);
        }

        public void OnRechargeVoucher()
        {
            // Without a selected voucher the deposit is left exactly as it was.
            if (SelectedVoucher == null)
                return;
            // For example, a DepositAmount of 50 makes PaymentAmount 50, and CreditVoucherId takes
            // the selected voucher's Id.
            VoucherDepositObj.PaymentAmount = VoucherDepositObj.DepositAmount;
            // Reached only when a voucher is selected, so no field is changed without the other.
            VoucherDepositObj.CreditVoucherId = SelectedVoucher.Id;
        }
        public void UseVoucherNumber()
        {
        }



    }



}
