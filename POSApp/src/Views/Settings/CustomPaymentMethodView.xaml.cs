/*
 * Sets a new CustomPaymentMethodViewModel as DataContext before InitializeComponent, so the
 * markup's bindings see it from the start.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class CustomPaymentMethodView : UserControl
    {
        public CustomPaymentMethodView()
        {
            this.DataContext = new CustomPaymentMethodViewModel();
            InitializeComponent();
        }
    }
}
