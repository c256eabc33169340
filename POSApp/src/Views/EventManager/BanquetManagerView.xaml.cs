/*
 * MEF exports this banquet management view, which is built on DataUserControl. Its imported view
 * model is assigned to the base member viewModelbase as well as to DataContext, and the XAML grid
 * radgridview is handed to radgridviewBase.
 */
namespace POSApp.Views.EventManager
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using POSApp.Controls;
    using POSApp.ViewModels.EventManager;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;

    /// <summary>
    /// Interaction logic for BanquetManagerView.xaml
    /// </summary>
    [Export]
    public partial class BanquetManagerView : DataUserControl
    {
        [Import]
        public BanquetManagerViewModel viewModel
        {
            get => DataContext as BanquetManagerViewModel;
            set
            {
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }

        public BanquetManagerView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because radgridview is still null before it
            // runs.
            this.radgridviewBase = this.radgridview;
        }
    }
}
