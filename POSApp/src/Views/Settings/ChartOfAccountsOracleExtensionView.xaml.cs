/*
 * Code-behind for a settings view with no logic of its own. It loads its XAML and exposes its view
 * model as an MEF import. The import's getter and setter go straight through DataContext, so
 * injecting the view model also binds the view.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ChartOfAccountsOracleExtensionView.xaml
    /// </summary>
    [Export]
    public partial class ChartOfAccountsOracleExtensionView : UserControl
    {
        #region Constructors
        public ChartOfAccountsOracleExtensionView()
        {
            this.InitializeComponent();
        }
        #endregion

        #region Public Properties
        [Import]
        public ViewModels.Settings.ChartOfAccountsOracleExtensionViewModel viewModel
        {
            get
            {
                // This returns null until MEF sets the property, or if DataContext holds any other
                // type.
                return this.DataContext as ViewModels.Settings.ChartOfAccountsOracleExtensionViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        #endregion
    }
}
