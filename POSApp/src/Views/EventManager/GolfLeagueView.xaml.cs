/*
 * Golf league view: once MEF imports the view model, it becomes the control's DataContext and is
 * also stored in viewModelbase, and the XAML grid is exposed through radgridviewBase.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels;
using POSApp.ViewModels.EventManager;
using POSApp.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Windows.Media.Animation;

namespace POSApp.Views.EventManager
{
    /// <summary>
    /// Interaction logic for GolfLeagueView.xaml
    /// </summary>
    [Export]
    public partial class GolfLeagueView : DataUserControl
    {
        public GolfLeagueView()
        {
            InitializeComponent();
            // This must come after InitializeComponent, since radgridview is null before the XAML
            // loads.
            radgridviewBase = radgridview;
        }


        [Import]
        public GolfLeagueViewModel viewModel
        {
            get
            {
                // The as cast returns null when the DataContext holds a different type.
                return this.DataContext as GolfLeagueViewModel;
            }
            set
            {
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }
    }
}
