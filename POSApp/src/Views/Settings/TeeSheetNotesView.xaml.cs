/*
 * Tee sheet notes screen that passes its controls to the DataUserControl base: the constructor
 * gives it the grid after the markup loads, and the view model imported by the container becomes
 * both the DataContext and the base's view model.
 */
using POSApp.ViewModels.Settings;
using POSApp.Controls;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using POSApp.Models;
using System.Windows;
using System.Media;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class TeeSheetNotesView : DataUserControl
    {
        public TeeSheetNotesView()
        {
            InitializeComponent();
            radgridviewBase = radgridview;
            
        }
        [Import]
        public TeeSheetNotesViewModel viewModel
        {
            get
            {
                return this.DataContext as TeeSheetNotesViewModel;
            }
            set
            {
                this.DataContext = value;
                viewModelbase = value;
            }
        }
    }
}
