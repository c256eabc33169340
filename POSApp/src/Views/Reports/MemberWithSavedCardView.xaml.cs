/*
 * Grid report view on the shared data control. The constructor hands its grid to the base. The
 * imported view model goes both into the base's viewModelbase and into DataContext.
 */
using System.ComponentModel.Composition;
using POSApp.ViewModels.Report;


using Telerik.Windows.Controls;
using POSApp.Common;
using POSApp.Data.DataModels.Report;
using System.Windows.Controls;
using POSApp.Data;
using POSApp.Events;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for MemberWithSavedCardView.xaml
    /// </summary>
    [Export]
    public partial class MemberWithSavedCardView : POSApp.Controls.DataUserControl
    {
        public MemberWithSavedCardView()
        {

            InitializeComponent();
            this.radgridviewBase = this.radgridview;
        }
        [Import]
        public MemberWithSavedCardViewModel viewModel
        {
            get
            {
                return this.DataContext as MemberWithSavedCardViewModel;
            }
            set
            {
                // The getter reads DataContext, so both assignments are needed for the base and
                // the bindings to see the same view model.
                this.viewModelbase = value;

                this.DataContext = value;
            }
        }
    }
}
