/*
 * Code-behind for a window that only loads its XAML and sets no data context.
 */
using POSApp.ViewModels.Settings;
using System.Windows;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for AddEditMembership.xaml
    /// </summary>
    public partial class AddEditMembership : Window
    {
        public AddEditMembership()
        {
            InitializeComponent();
        }
    }
}
