/*
 * Hosts the add/edit dialog for a promo code. It records the code being edited, which is null when
 * adding, and the window mode. It then makes an AddEditPromoCodeViewModel the data context,
 * passing this window so the view model can close it or set its result through
 * IAddEditPromoCodeWindow.
 */
using System.Windows;
using System.Windows.Controls;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using Telerik.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for AddEditPromoCodeWindow.xaml
    /// </summary>
    public partial class AddEditPromoCodeWindow : Window, IAddEditPromoCodeWindow
    {
        public AddEditPromoCodeWindow(WindowMode mode, PromoCodeInfo promoCode = null)
        {
            InitializeComponent();
            PromoCode = promoCode;
            Mode = mode;
            DataContext = new AddEditPromoCodeViewModel(this);
        }

        public PromoCodeInfo PromoCode { get; set; }
        public WindowMode Mode { get; set; }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #region IWindow implementation
        void IAddEditPromoCodeWindow.Close()
        {
            this.Close();
        }

        bool? IAddEditPromoCodeWindow.DialogResult
        {
            // Setting Window.DialogResult throws InvalidOperationException unless the window was
            // opened with ShowDialog.
            get { return DialogResult; }
            set { DialogResult = value; }
        }
        #endregion
    }
}
