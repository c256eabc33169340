/*
 * MEF-exported Metro window whose constructor builds its XAML-defined content; MEF calls
 * OnImportsSatisfied once its imports are set.
 */
using System.ComponentModel.Composition;
using System.Windows;
using MahApps.Metro.Controls;

namespace POSApp.Views
{
    [Export]
    public partial class EditTeeBookingView : MetroWindow, IPartImportsSatisfiedNotification
    {
        public EditTeeBookingView()
        {
            InitializeComponent();
        }

        public void OnImportsSatisfied()
        {
        }
    }
}
