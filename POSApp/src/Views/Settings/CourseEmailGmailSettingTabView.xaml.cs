/*
 * A MEF-exported Gmail settings tab for course email that only loads its XAML and imports no view
 * model of its own.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for CourseEmailGmailSettingTabView.xaml
    /// </summary>
    [Export]
    public partial class CourseEmailGmailSettingTabView : UserControl
    {
        public CourseEmailGmailSettingTabView()
        {
            InitializeComponent();
        }
    }
}
