/*
 * Code-behind whose POSLinksTabViewModel comes from MEF through the imported viewModel property,
 * which stores it as the DataContext for the XAML bindings. The imports-satisfied callback does
 * nothing.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for POSLinksTabView.xaml
    /// </summary>
    [Export]
    public partial class POSLinksTabView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public POSLinksTabViewModel viewModel
        {
            get
            {
                // Yields null until MEF assigns the import, or if the DataContext holds another
                // type.
                return this.DataContext as POSLinksTabViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public POSLinksTabView()
        {
            InitializeComponent();
        }

        public void OnImportsSatisfied()
        {
            
        }
    }
}
