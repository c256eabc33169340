/*
 * A user control that MEF can export, whose view is bound to an imported MembershipToolsViewModel
 * stored entirely in DataContext.
 */
using POSApp.ViewModels.Members;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Members
{
    [Export]
    public partial class MembershipToolsPopup : UserControl
    {
        [Import]
        public MembershipToolsViewModel viewModel
        {
            get { return DataContext as MembershipToolsViewModel; }
            set { DataContext = value; }
        }
        public MembershipToolsPopup()
        {
            InitializeComponent();
        }
    }
}
