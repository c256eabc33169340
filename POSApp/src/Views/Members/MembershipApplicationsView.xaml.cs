/*
 * Exported member-applications view whose constructor hands its grid to the DataUserControl base,
 * and whose imported view model is stored both as the base class's viewModelbase and as
 * DataContext, which the getter casts back.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.Controls;
using POSApp.Data;
using POSApp.ViewModels.Members;
using POSApp.Extensions;

namespace POSApp.Views.Members
{
    [Export]
    public partial class MembershipApplicationsView : DataUserControl
    {
        public MembershipApplicationsView()
        {
            this.InitializeComponent();
            this.radgridviewBase = this.radgridview;
        }
        [Import]
        public MembershipApplicationsViewModel viewModel
        {
            get { return DataContext as MembershipApplicationsViewModel; }
            set
            {
                this.viewModelbase = value;
                DataContext = value;
            }
        }
    }
}
