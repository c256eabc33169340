/*
 * A MEF-exported course email app settings view. MEF sets the imported
 * CourseEmailAppSettingsViewModel through the viewModel property, which stores it as DataContext
 * for the XAML bindings.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class CourseEmailAppSettingView : UserControl
    {
        [Import]
        public CourseEmailAppSettingsViewModel viewModel
        {
            get { return this.DataContext as CourseEmailAppSettingsViewModel; }
            set { this.DataContext = value; }
        }
        public CourseEmailAppSettingView()
        {
            
            InitializeComponent();
        }
    }
}
