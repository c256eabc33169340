/*
 * Tee-time policies screen that builds its own view model instead of importing one, and scrolls to
 * the bottom when a policy is added.
 */
using POSApp.Data;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for TeeTimePoliciesView.xaml
    /// </summary>
    [Export]
    public partial class TeeTimePoliciesView : UserControl
    {
        public TeeTimePoliciesView()
        {
            InitializeComponent();
            // Set after InitializeComponent, so bindings created while loading the XAML switch to
            // this model once it is assigned.
            DataContext = new TeeTimePoliciesViewModel();
        }

        private void BtnAddPolicy_Click(object sender, RoutedEventArgs e)
        {
            // Scrolls the viewer to its end so the area at the bottom of the list is in view after
            // the add-policy click.
            sViewer.ScrollToBottom();
        }
    }
}
