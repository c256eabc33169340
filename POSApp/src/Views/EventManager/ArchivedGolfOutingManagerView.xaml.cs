/*
 * MEF exports this DataUserControl-based view of archived golf outings. Setting the imported view
 * model stores it in viewModelbase and in DataContext, while the getter reads only DataContext.
 * The constructor gives radgridviewBase the radgridview grid, which exists only after
 * InitializeComponent has run.
 */
namespace POSApp.Views.EventManager
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using POSApp.Controls;
    using POSApp.ViewModels.EventManager;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;

    /// <summary>
    /// Interaction logic for ArchivedGolfOutingManagerView.xaml
    /// </summary>
    [Export]
    public partial class ArchivedGolfOutingManagerView : DataUserControl
    {
        [Import]
        public ArchivedGolfOutingManagerViewModel viewModel
        {
            get => DataContext as ArchivedGolfOutingManagerViewModel;
            set
            {
                this.viewModelbase = value;
                DataContext = value;
            }
        }

        public ArchivedGolfOutingManagerView()
        {
            this.InitializeComponent();
            this.radgridviewBase = this.radgridview;
        }
    }
}
