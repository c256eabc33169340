/*
 * Holds one membership payment for a popup and lets a command settle it. The constructor keeps the
 * supplied payment and, when none is supplied, creates an empty one so the bound object is never
 * null. The command copies the entered payment amount into the total. MEF exports the class and
 * fills the region manager, service locator and event aggregator imports after construction.
 */
using POSApp.Common;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views.Members;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using POSApp.Models;

using System.Dynamic;
using POSApp.Views;
using Microsoft.Win32;
using System.Printing;
using System.Windows.Controls;

namespace POSApp.ViewModels.Members
{
    [Export(typeof(MembershipPaymentPopupViewModel))]
    public class MembershipPaymentPopupViewModel : ViewModelBase
    {
        MembershipPayment membershipPayments;

        /// <summary>
        /// The setter raises no PropertyChanged, so replacing this object later is not seen by
        /// bindings.
        /// </summary>
        public MembershipPayment MembershipPayments
        {
            get { return membershipPayments; }
            set
            {
                membershipPayments = value;
            }

        }
         

        public ICommand MembershipPaymentCommand { get; set; }
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Nothing in this class assigns the balance; it starts null.
        /// </summary>
        decimal? closingBalance;

        public decimal? ClosingBalance
        {
            get { return closingBalance; }
            set
            {
                closingBalance = value;
                this.RaisePropertyChanged("ClosingBalance");
            }
        }
        MembershipPayment membershipIdObj;

        /// <summary>
        /// When the constructor receives a payment, this is that same instance as
        /// MembershipPayments, so edits through either are shared; when it receives null,
        /// MembershipPayments stays null while this holds a fresh object.
        /// </summary>
        public MembershipPayment MembershipIdObj
        {
            get { return membershipIdObj; }
            set
            {
                membershipIdObj = value;
                this.RaisePropertyChanged("MembershipIdObj");
            }
        }
        [ImportingConstructor]
        public MembershipPaymentPopupViewModel(MembershipPayment membershipPayments)
        {
            this.MembershipPayments = membershipPayments;
            this.MembershipPaymentCommand = new DelegateCommand(this.OnMembershipPayment);
            this.MembershipIdObj = membershipPayments == null ? new MembershipPayment() : membershipPayments;
        }

        public void OnMembershipPayment()
        {
            // Total is overwritten, not added to: a PaymentAmount of 50 leaves Total at 50
            // whatever it held before.
            MembershipIdObj.Total = MembershipIdObj.PaymentAmount;
            
            
        }
    }
}
