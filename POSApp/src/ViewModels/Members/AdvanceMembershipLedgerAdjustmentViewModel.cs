/*
 * Gives the advance ledger adjustment window its own exported view model type. It adds no members,
 * so every field, calculation and save step is those of MembershipLedgerAdjustmentViewModel.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows.Members;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// Ledger adjustment for the advance ledger window; same adjustment as MembershipLedgerAdjustmentViewModel.
    /// </summary>
    [Export(typeof(AdvanceMembershipLedgerAdjustmentViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AdvanceMembershipLedgerAdjustmentViewModel : MembershipLedgerAdjustmentViewModel
    {
        /// <summary>
        /// Only the window type differs; the base keeps it as a plain Window.
        /// </summary>
        public AdvanceMembershipLedgerAdjustmentViewModel(AdvanceLedgerAdjustmentWindow window, IEventAggregator eventAggregator, Membership membership)
            : base(window, eventAggregator, membership)
        {
        }
    }
}
