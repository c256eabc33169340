/*
 * Code-behind for an exported grid view whose imported view model becomes the DataContext and the
 * base class's viewModelbase. The grid is handed to the base class once the XAML has loaded.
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
    public partial class ArchivedActivityOutingManagerView : DataUserControl
    {
        [Import]
        public ArchivedActivityOutingManagerViewModel viewModel 
        { 
            // Reads the view model back from DataContext, so this yields null if DataContext holds
            // another type.
            get { return this.DataContext as ArchivedActivityOutingManagerViewModel; }
            set { viewModelbase = value; this.DataContext = value; }
        }

        public ArchivedActivityOutingManagerView()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because the radgridview field exists only after the
            // XAML is loaded.
            this.radgridviewBase = this.radgridview;
        }
    }
}
