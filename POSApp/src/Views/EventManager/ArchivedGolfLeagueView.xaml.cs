/*
 * Code-behind for an exported view whose imported view model is stored as DataContext and as the
 * base viewModelbase. Its radgridview is passed to the base class after the XAML loads.
 */
using System.Windows.Controls;
using Telerik.Windows.Controls;
using System.Windows;
using POSApp.Controls;
using System.ComponentModel.Composition;
using POSApp.ViewModels.EventManager;

namespace POSApp.Views.EventManager
{
    [Export]
    public partial class ArchivedGolfLeagueView : DataUserControl
    {
        [Import]
        public ArchivedGolfLeagueViewModel viewModel 
        { 
            // The as cast returns null if DataContext is not this view model type.
            get { return this.DataContext as ArchivedGolfLeagueViewModel; }
            set { viewModelbase = value; this.DataContext = value; }
        }

        public ArchivedGolfLeagueView()
        {
            this.InitializeComponent();
            this.radgridviewBase = this.radgridview;
        }
    }
}
