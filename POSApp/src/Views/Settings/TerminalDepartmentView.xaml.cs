/*
 * Terminal department settings screen that creates its own view model and exposes it through a
 * read-only typed property.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for TerminalDepartmentView.xaml
    /// </summary>
    [Export]
    public partial class TerminalDepartmentView : UserControl
    {
        public TerminalDepartmentView()
        {
            // Assigned before InitializeComponent, so the bindings created while the XAML loads
            // already find this model as their source.
            DataContext = new TerminalDepartmentViewModel();

            InitializeComponent();
        }

        #region MyRegion
        /// <summary>
        /// A cast of DataContext, not a stored field, so it returns null if the context is later
        /// replaced with another type.
        /// </summary>
        public TerminalDepartmentViewModel ViewModel => DataContext as TerminalDepartmentViewModel;
        #endregion
    }
}
