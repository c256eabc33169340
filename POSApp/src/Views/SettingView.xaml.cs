/*
 * MEF-exported code-behind for the settings view that only loads its XAML and does no work once
 * imports are satisfied.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using POSApp.ViewModels;

namespace POSApp.Views
{
    [Export]
    public partial class SettingView : UserControl, IPartImportsSatisfiedNotification
    {
        public SettingView()
        {
            InitializeComponent();
        }

        public void OnImportsSatisfied()
        {
        }
    }
}
