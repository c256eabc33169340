/*
 * MEF-exported settings view that stores the imported BrainTreeSubmerchantAccountIDViewModel as
 * its DataContext so the XAML bindings resolve against it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    [Export]
    /// <summary>
    /// Interaction logic for BrainTreeSubmerchantAccountIDView.xaml
    /// </summary>
    public partial class BrainTreeSubmerchantAccountIDView : UserControl
    {
        public BrainTreeSubmerchantAccountIDView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets View Model Data
        /// </summary>
        [Import]
        public BrainTreeSubmerchantAccountIDViewModel viewModel
        {
            get
            {
                // This yields null if DataContext has since been replaced by an object of another
                // type.
                return this.DataContext as BrainTreeSubmerchantAccountIDViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
