/*
 * Popup showing department settings for one club voucher type. The constructor builds a
 * ClubVoucherTypeDepartmentViewModel from the window and the given ClubVoucherType, keeps it in
 * viewModel and makes it the DataContext for the XAML bindings. The close button shuts the window.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Microsoft.Practices.Prism.Events;

using System.Windows.Threading;
using POSApp.Data.DataModels;

using POSApp.Properties;
using POSApp.Data;
using POSApp.ViewModels;
using System.Drawing.Printing;
using Telerik.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ClubVoucherTypesDepartment.xaml
    /// </summary>
    [Export]
    public partial class ClubVoucherTypesDepartment : Window
    {
        public ClubVoucherTypeDepartmentViewModel viewModel { get; set; }       

        public ClubVoucherTypesDepartment(ClubVoucherType obj)
        {
            InitializeComponent();
            this.viewModel = new ClubVoucherTypeDepartmentViewModel(this, obj);
            // This is assigned after InitializeComponent, so bindings declared in XAML re-evaluate
            // against the view model once it is set.
            DataContext = this.viewModel;
        }

        private void btnPopUpClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
