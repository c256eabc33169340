/*
 * A MEF-exported tab for course email app settings with no logic beyond loading its XAML. It
 * imports no view model, so its DataContext comes from its parent.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for CourseEmailAppSettingTabView.xaml
    /// </summary>
    [Export]
    public partial class CourseEmailAppSettingTabView : UserControl
    {
        public CourseEmailAppSettingTabView()
        {
            InitializeComponent();
        }
    }
}
