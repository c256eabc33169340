/*
 * Sales screen composed by MEF. Its imported view model is shared with the DataUserControl base
 * together with the grid, and the view model's load command runs when the control's Loaded event
 * fires.
 */
using POSApp.Controls;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.Views
{
    /// <summary>
    /// The top menu's LightSpeed sales screen.
    /// </summary>
    [Export]
    public partial class LsSalesView : DataUserControl
    {
        [Import]
        public LsSalesViewModel viewModel
        {
            get { return this.DataContext as LsSalesViewModel; }
            // Also stores the view model in the base's viewModelbase, matching the radgridview the
            // constructor hands to radgridviewBase.
            set { this.DataContext = value; viewModelbase = value; }
        }

        public LsSalesView()
        {
            InitializeComponent();
            radgridviewBase = radgridview;
        }

        private void LsSalesView_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel?.ViewLoadedCommand.Execute(null);
        }
    }
}
