/*
 * A QuickBooks settings tab that loads its XAML and exposes an MEF-imported view model as the
 * DataContext for its bindings.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    [Export]
    /// <summary>
    /// Interaction logic for QuickBookTabView.xaml
    /// </summary>
    public partial class QuickBookTabView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Reading goes through DataContext, so the getter yields null if DataContext was set to
        /// something other than this view model type.
        /// </summary>
        [Import]
        public QuickBookTabViewModel viewModel
        {
            get
            {
                return this.DataContext as QuickBookTabViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// The MEF composition callback; it currently does nothing.
        /// </summary>
        public void OnImportsSatisfied()
        {

        }
        public QuickBookTabView()
        {
            InitializeComponent();
        }

    }
}
