/*
 * Window that creates its own AddFloorPlanTemplateViewModel with no arguments after
 * InitializeComponent, keeps it in an auto-property and sets it as DataContext. Because the
 * property is a plain auto-property, assigning viewModel later does not change what the bindings
 * use. The close button closes the window.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddFloorPlanTemplatePopupView.xaml
    /// </summary>
    [Export]
    public partial class AddFloorPlanTemplatePopupView : Window
    {
        public AddFloorPlanTemplatePopupView()
        {
            InitializeComponent();
            viewModel = new AddFloorPlanTemplateViewModel();
            DataContext = viewModel;
        }

        /// <summary>
        /// Gets or sets the AddFloorPlanTemplateViewModel
        /// </summary>
        public AddFloorPlanTemplateViewModel viewModel { get; set; }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
