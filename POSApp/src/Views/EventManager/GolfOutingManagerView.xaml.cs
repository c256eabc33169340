/*
 * Golf outing manager view: MEF supplies its view model through the imported property, whose
 * setter stores the instance in viewModelbase and as DataContext, while the constructor hands the
 * loaded XAML grid to radgridviewBase.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels;
using Telerik.Windows.Controls;
using POSApp.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.ViewModels.EventManager;
using FileHelpers;
using System.Windows.Threading;
using MahApps.Metro.SimpleChildWindow;
using System.Data.SqlClient;
using Telerik.Windows;


namespace POSApp.Views.EventManager
{
    /// <summary>
    /// Interaction logic for GolfOutingManagerView.xaml
    /// </summary>
    
    [Export]
    public partial class GolfOutingManagerView : DataUserControl
    {
        public GolfOutingManagerView()
        {
            this.InitializeComponent();
            // This has to follow InitializeComponent, since the named radgridview field is
            // assigned during XAML loading.
            radgridviewBase = radgridview;
        }
        [Import]
        public GolfOutingManagerViewModel viewModel
        {
            get
            {
                // The as cast yields null when DataContext is unset or of a different type, so
                // callers should check the result.
                return this.DataContext as GolfOutingManagerViewModel;
            }
            set
            {
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }

    }
}
