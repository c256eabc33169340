/*
 * Code-behind for an exported view that receives its view model by composition import. It keeps
 * that view model in both DataContext and the base viewModelbase, then passes the loaded grid to
 * radgridviewBase.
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
    public partial class ArchivedBanquetManagerView : DataUserControl
    {
        [Import]
        public ArchivedBanquetManagerViewModel viewModel 
        { 
            get { return this.DataContext as ArchivedBanquetManagerViewModel; }
            set { viewModelbase = value; this.DataContext = value; }
        }

        public ArchivedBanquetManagerView()
        {
            this.InitializeComponent();
            // InitializeComponent must run first so that radgridview is not null here.
            this.radgridviewBase = this.radgridview;
        }
    }
}
