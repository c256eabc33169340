/*
 * Settings popup for a promo code schedule. The parameterless constructor leaves the DataContext
 * unset.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for PromoCodeScheduleView.xaml
    /// </summary>
    [Export]
    public partial class PromoCodeScheduleView : Window
    {
        PromoCodeScheduleViewModel objPromoCodeScheduleViewModel;

        public PromoCodeScheduleView()
        {
            InitializeComponent();
        }

        public PromoCodeScheduleView(object promoCodeScheduleViewModel)
        {
            InitializeComponent();
            // The view model is built from whatever object the caller passes, then stored in the
            // field and bound.
            objPromoCodeScheduleViewModel = new PromoCodeScheduleViewModel(promoCodeScheduleViewModel);
            DataContext = objPromoCodeScheduleViewModel;
        }

        /// <summary>
        /// Reads and writes DataContext directly. An import that sets this property replaces the
        /// binding but leaves the private field pointing at the earlier view model.
        /// </summary>
        [Import]
        public PromoCodeScheduleViewModel viewModel
        {
            get
            {
                return this.DataContext as PromoCodeScheduleViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
