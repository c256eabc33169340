/*
 * A MEF-exported SMTP tab for course email, bound to the imported CourseEmailSmtpTabViewModel held
 * as its DataContext. Its OnImportsSatisfied hook runs after composition but does nothing.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for CourseEmailSmtpTabView.xaml
    /// </summary>
    [Export]
    public partial class CourseEmailSmtpTabView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public CourseEmailSmtpTabViewModel viewModel
        {
            // Returns null if DataContext holds anything other than this view model type.
            get { return this.DataContext as CourseEmailSmtpTabViewModel; }
            set { this.DataContext = value; }
        }
        public void OnImportsSatisfied()
        {

        }
        public CourseEmailSmtpTabView()
        {
            InitializeComponent();
        }
    }
}
