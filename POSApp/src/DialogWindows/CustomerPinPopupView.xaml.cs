/*
 * Collects a customer PIN in a window backed by a CustomerPinPopupViewModel. Escape or the close
 * button closes the window. The text handlers allow only digits with at most one dot and move
 * focus on Enter. A touch starts the Windows touch keyboard, and a sixth PIN character submits
 * automatically.
 */
using POSApp.ViewModels;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for CustomerPinPopupView.xaml
    /// </summary>
    public partial class CustomerPinPopupView : Window
    {
        public CustomerPinPopupView()
        {
            InitializeComponent();
            DataContext = new CustomerPinPopupViewModel();
            // PreviewKeyDown tunnels from the window down, so Escape closes it even while a child
            // control has focus.
            this.PreviewKeyDown += HandleEsc;
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                this.Close();

        }
        private void ClosePinWindow_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        void PasswordBoxPassword_TextInput(object sender, TextCompositionEventArgs e)
        {
            // The text is tested as it would be after the input is inserted at the caret. For
            // example, "12" plus "." passes, but "12." plus "." is blocked.
            Regex re = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !re.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void PasswordBoxPassword_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox txt = sender as TextBox;
            if (txt != null)
            {
                if (e.Key == Key.Return)
                {
                    txt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

            }
        }

        private void PasswordBoxPassword_TouchEnter(object sender, TouchEventArgs e)
        {
            Process proc = System.Diagnostics.Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");

        }

        private void PasswordBoxPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Reaching exactly six characters raises Click on EditSubmit, so its click handlers
            // run without a button press.
            if (PasswordBoxPassword.Password.Length == 6)
            {
                EditSubmit.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }

    }
}
