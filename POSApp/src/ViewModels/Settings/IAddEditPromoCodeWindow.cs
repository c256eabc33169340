/*
 * Declares what a promo code add/edit window exposes: the code, the window mode, closing and the
 * dialog result.
 */
using POSApp.Data.DataModels.Settings;

namespace POSApp.ViewModels.Settings
{
    public interface IAddEditPromoCodeWindow
    {
        PromoCodeInfo PromoCode { get; set; }
        WindowMode Mode { get; set; }
        void Close();
        bool? DialogResult { get; set; }
    }
}
