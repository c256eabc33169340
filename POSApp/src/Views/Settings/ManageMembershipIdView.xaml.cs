/*
 * Exported through MEF as a membership-ID view that only loads its XAML, importing no view model
 * and setting no DataContext.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ManageMembershipIdView.xaml
    /// </summary>
    [Export]
    public partial class ManageMembershipIdView : UserControl
    {
        public ManageMembershipIdView()
        {
            InitializeComponent();
        }
    }
}
