/*
 * Card entry dialog whose caller reads the typed card details through read-only properties after
 * Submit fires. The constructor sets the title, the message text and the message colour, and fills
 * the name boxes from a customer when one is given. The click handlers only raise Submit or Cancel
 * with empty arguments, so what follows a click is up to the caller's handlers.
 */
using POSApp.Data.DataModels;
using System;
using System.Windows;
using System.Windows.Media;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Card entry dialog: raises Submit with the entered card, or Cancel.
    /// </summary>
    public partial class PaymentCardSwipe2 : Window
    {
        public event EventHandler Submit;
        public event EventHandler Cancel;

        /// <summary>
        /// Each of these reads its text box at the moment it is called, so a caller sees the
        /// current text rather than a copy taken when Submit fired.
        /// </summary>
        public string CardNo { get { return TextBoxCardNo.Text; } }
        public string FirstName { get { return TextBoxFirstName.Text; } }
        public string LastName { get { return TextBoxLastName.Text; } }
        public string ExpiryMonth { get { return TextBoxExpiryMonth.Text; } }
        public string ExpiryYear { get { return TextBoxExpiryYear.Text; } }
        public string Cvv { get { return TextBoxCvv.Text; } }
        public string ZipCode { get { return TextBoxZipCode.Text; } }
        public string State { get { return TextBoxState.Text; } }
        /// <summary>
        /// Unlike the properties above, these three are not tied to any text box; a caller sets and
        /// reads them.
        /// </summary>
        public string CardType { get; set; }
        public string CardToken { get; set; }
        public string CardCountryCode { get; set; }

        public PaymentCardSwipe2(Customer customer, string title, string message, string color)
        {
            InitializeComponent();
            Title = title;
            TextBlockMessage.Text = message;
            // color is any string BrushConverter accepts, such as a colour name or "#FF0000"; a
            // string it cannot parse throws here, inside the constructor.
            TextBlockMessage.Foreground = (Brush)new BrushConverter().ConvertFromString(color);
            // A null customer leaves the name boxes as they are.
            if (customer != null)
            {
                TextBoxFirstName.Text = customer.FirstName;
                TextBoxLastName.Text = customer.LastName;
            }
        }

        private void ButtonSubmit_Click(object sender, RoutedEventArgs e)
        {
            // The ?. skips the call when no handler is subscribed, so the click then does nothing.
            Submit?.Invoke(this, EventArgs.Empty);
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }
    }
}
