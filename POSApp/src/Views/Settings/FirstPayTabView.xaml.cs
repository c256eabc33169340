/*
 * A settings tab view that loads its XAML, and whose MEF-imported view model becomes the
 * DataContext for its bindings.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    /// <summary>
    /// Interaction logic for FirstPayTabView.xaml
    /// </summary>

    public partial class FirstPayTabView : UserControl, IPartImportsSatisfiedNotification
    {

        /// <summary>
        /// The view model lives only in DataContext, so the getter returns null when DataContext
        /// holds another type.
        /// </summary>
        [Import]
        public FirstPayTabViewModel viewModel
        {

            get
            {
                return this.DataContext as FirstPayTabViewModel;
            }
            set
            {

                this.DataContext = value;
            }
        }
        public FirstPayTabView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF calls this after the imports are set; nothing here depends on it.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
