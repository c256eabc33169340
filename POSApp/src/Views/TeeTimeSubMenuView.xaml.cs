/*
 * MEF-exported code-behind for the tee time submenu that only loads its XAML and takes no action
 * on import.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels;

namespace POSApp.Views
{
    [Export]
    public partial class TeeTimeSubMenuView : UserControl, IPartImportsSatisfiedNotification
    {
        public TeeTimeSubMenuView()
        {
            InitializeComponent();
        }

        public void OnImportsSatisfied()
        {
        }
    }
}
