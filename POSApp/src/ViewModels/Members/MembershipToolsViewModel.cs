/*
 * Opens members ledger adjustment dialogs, one for a single member and one for several, each as a
 * modal window owned by the application's main window. MEF creates the view model and fills its
 * imported properties, and each command calls its dialog method directly.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Members
{
    [Export(typeof(MembershipToolsViewModel))]
    public class MembershipToolsViewModel : ViewModelBase
    {
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand OpenMembershipAdjustmentPopupCommand { get; set; }
        public ICommand OpenMultipleMembershipAdjustmentPopupCommand { get; set; }

        [ImportingConstructor]
        public MembershipToolsViewModel()
        {
            // Both commands are built in the constructor so they exist before the view binds to
            // them, and without a CanExecute delegate they stay enabled.
            this.OpenMembershipAdjustmentPopupCommand = new DelegateCommand(OnMembershipAdjustmentPopup);
            this.OpenMultipleMembershipAdjustmentPopupCommand = new DelegateCommand(OnMultipleMembershipAdjustmentPopup);
        }

        public void OnMembershipAdjustmentPopup()
        {
            DialogWindows.Members.MembersLedgerAdjustmentWindow membersLedgerAdjustmentWindow = new DialogWindows.Members.MembersLedgerAdjustmentWindow();
            // Owning the dialog by the main window keeps it above that window, and ShowDialog
            // blocks until it closes while its result is ignored.
            membersLedgerAdjustmentWindow.Owner = System.Windows.Application.Current.MainWindow;
            membersLedgerAdjustmentWindow.ShowDialog();
        }

        public void OnMultipleMembershipAdjustmentPopup()
        {
            DialogWindows.Members.MultipleMembersLedgerAdjustmentWindow multipleMembersLedgerAdjustmentWindow = new DialogWindows.Members.MultipleMembersLedgerAdjustmentWindow();
            multipleMembersLedgerAdjustmentWindow.Owner = System.Windows.Application.Current.MainWindow;
            multipleMembersLedgerAdjustmentWindow.ShowDialog();
        }
    }
}
