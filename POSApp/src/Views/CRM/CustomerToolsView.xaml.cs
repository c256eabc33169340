/*
 * Code-behind for the customer tools view. MEF imports its view model, which the property stores
 * in DataContext so the XAML's command bindings resolve against it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.Views.CRM
{
    /// <summary>
    /// Interaction logic for CustomerToolsView.xaml
    /// </summary>
    [Export]
    public partial class CustomerToolsView : UserControl
    {

        [Import]
        public CustomerToolsViewModel viewModel { get { return this.DataContext as CustomerToolsViewModel; } set { this.DataContext = value; } }

        public CustomerToolsView()
        {
            InitializeComponent();
        }
    }
}
