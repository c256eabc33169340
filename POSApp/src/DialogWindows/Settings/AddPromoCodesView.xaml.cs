/*
 * Code-behind for a MEF-exported window that adds or edits a promo code. The constructor wraps the
 * given PromoCodesResponseModel, edit flag and Prism event aggregator in an
 * AddPromoCodesViewModel, which the ViewModel property stores as the DataContext. Save delegates
 * to the view model and closes only when it reports success. Cancel and the close button close
 * without saving.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddPromoCodesView.xaml
    /// </summary>    
    [Export]
    public partial class AddPromoCodesView : Window
    {
        // Export this viewModel object to CompositionContainer
        // The 'Import' will share the same exported instance
        [Import]
        public AddPromoCodesViewModel ViewModel
        {
            get
            {
                return this.DataContext as AddPromoCodesViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public AddPromoCodesView(PromoCodesResponseModel obj, bool isEdit, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.ViewModel = new AddPromoCodesViewModel(this, obj, isEdit, eventAggregator);
            this.DataContext = ViewModel;

        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.OnSave();
            // If saving fails, the window stays open so the user can correct the input.
            if (ViewModel.IsSaveSuccessful)
            {
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
