using System.Windows.Input;
using System.ComponentModel.Composition;
using POSApp.DialogWindows.Members;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// The members ledger adjustment window of the membership tools: the same member list, search and
    /// selection as MultipleMembersLedgerAdjustmentViewModel, with the header check box selecting or
    /// clearing every loaded member.
    /// </summary>
    [Export(typeof(MembersLedgerAdjustmentViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MembersLedgerAdjustmentViewModel : MultipleMembersLedgerAdjustmentViewModel
    {
        public MembersLedgerAdjustmentViewModel(MembersLedgerAdjustmentWindow membersLedgerAdjustmentWindow)
            : base(membersLedgerAdjustmentWindow)
        {
            SelectedAllMemberCommand = SelectAllCommand;
            UnSelectedAllMemberCommand = ClearSelectionCommand;
            OnViewLoaded();
        }

        public ICommand SelectedAllMemberCommand { get; set; }
        public ICommand UnSelectedAllMemberCommand { get; set; }
    }
}
