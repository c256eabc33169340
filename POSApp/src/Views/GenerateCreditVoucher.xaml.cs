/*
 * A user control whose code-behind only builds the layout defined in its XAML through
 * InitializeComponent.
 */
using MahApps.Metro.Controls;
using POSApp.Data;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Data.SqlClient;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels.OnDemand;
using POSApp.Helpers;
using POSApp.Services;

namespace POSApp.Views
{
    public partial class GenerateCreditVoucher : UserControl
    {
        public GenerateCreditVoucher()
        {
            InitializeComponent();
        }
    }
}
