/*
 * Hosts the tax-exempt reason dialog and keeps its view model as the window's DataContext, so the
 * viewModel property and the bindings share one object.
 */
using POSApp.ViewModels;
using System.Windows;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for TaxExemptReasonWindow.xaml
    /// </summary>
    public partial class TaxExemptReasonWindow : Window
    {
        [System.ComponentModel.Composition.Import]
        public TaxExemptReasonViewModel viewModel
        {
            get
            {
                return this.DataContext as TaxExemptReasonViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public TaxExemptReasonWindow()
        {
            InitializeComponent();
            // Hands the window to its view model, then makes that model the DataContext through
            // the setter.
            viewModel = new TaxExemptReasonViewModel(this);
        }
    }
}
