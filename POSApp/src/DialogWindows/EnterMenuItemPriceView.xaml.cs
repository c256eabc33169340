/*
 * Modal dialog that shows a menu item name with an editable price, prefilled from its arguments.
 * Escape and the close button both set DialogResult to false, which closes the dialog.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for EnterMenuItemPriceView.xaml
    /// </summary>
    public partial class EnterMenuItemPriceView : Window
    {
        public EnterMenuItemPriceView(string price , string menuItemNam)
        {
            this.InitializeComponent();
            this.MenuItemName.Text = menuItemNam;
            this.txtPrice.Text = price;
            // PreviewKeyDown on the window sees Escape before the focused price box does.
            this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(HandleEsc);
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
        }

        private void CloseWindow_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void TxtPrice_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Allows digits with at most one dot section, so "", ".5" and "3." match; typing "."
            // after "3.5" gives "3.5.", which fails.
            Regex regex = new Regex(@"^[0-9]*(\.[0-9]*)?$");
            var currentText = (sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text);
            e.Handled = !regex.IsMatch(currentText);
        }
    }
}
