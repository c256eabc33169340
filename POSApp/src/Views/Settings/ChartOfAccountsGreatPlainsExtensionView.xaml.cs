using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ChartOfAccountsGreatPlainsExtensionView.xaml
    /// </summary>
    [Export]
    public partial class ChartOfAccountsGreatPlainsExtensionView : UserControl
    {
        /// <summary>
        /// The import used to initialize the DataContext for the view.
        /// </summary>
        [Import]
        public ChartOfAccountsGreatPlainsExtensionViewModel viewModel
        {
            // Setting this property replaces the DataContext, so all XAML bindings follow the
            // imported view model.
            get { return DataContext as ChartOfAccountsGreatPlainsExtensionViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ChartOfAccountsGreatPlainsExtensionView()
        {
            // DataContext stays empty until MEF satisfies the import above.
            this.InitializeComponent();
        }
    }
}
