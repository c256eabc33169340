/*
 * A WPF settings tab whose code-behind only loads its XAML and receives its view model through
 * MEF, storing it as the DataContext that the XAML bindings read.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    [Export]
    /// <summary>
    /// Interaction logic for BasysTabView.xaml
    /// </summary>
    public partial class BasysTabView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The property has no backing field: the getter casts DataContext back, so it returns null
        /// if anything else has replaced the DataContext.
        /// </summary>
        [Import]
        public BasysTabViewModel viewModel
        {
            get
            {
                return this.DataContext as BasysTabViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public void OnImportsSatisfied()
        {

        }

        public BasysTabView()
        {
            InitializeComponent();
        }
    }
}
