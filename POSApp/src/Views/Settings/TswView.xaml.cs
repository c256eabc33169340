/*
 * A tower-setting view whose MEF-imported view model becomes its DataContext. The import
 * notification hook does no work.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for TswView.xaml
    /// </summary>
    [Export]
    public partial class TswView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Getter and setter share DataContext, so bindings and code always see the same instance;
        /// the getter returns null until the import has been set.
        /// </summary>
        [Import]
        public TswViewModel viewModel
        {
            set
            {
                DataContext = value;
            }
            get
            {
                return DataContext as TswViewModel;
            }
        }

        public TswView()
        {
            InitializeComponent();
        }

        public void OnImportsSatisfied()
        {
        }
    }
}
