/*
 * A settings tab that MEF exports; its imported view model is stored only as DataContext, so the
 * property and the XAML bindings read from one place.
 */
namespace POSApp.Views.Settings
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using POSApp.ViewModels.Settings;

    /// <summary>
    /// Interaction logic for EventSettingsTabView.xaml
    /// </summary>
    [Export]
    public partial class EventSettingsTabView : UserControl
    {
        [Import]
        public EventSettingsTabViewModel viewModel
        {
            // Returns null if DataContext is not this view model type.
            get { return DataContext as EventSettingsTabViewModel; }
            set { DataContext = value; }
        }


        public EventSettingsTabView()
        {
            InitializeComponent();
        }
    }
}
