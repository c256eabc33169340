/*
 * Hosts the club expiration strategy dialog for a class type. The constructor loads the XAML, then
 * creates the view model from the class type and makes it the DataContext. Keystrokes in numeric
 * boxes are checked against a pattern of digits with at most one dot. A box that becomes empty is
 * refilled with 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using POSApp.ViewModels.Settings;
using POSApp.Data.DataModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ClassTypeClubExpirationStrategy.xaml
    /// </summary>
    [Export]
    public partial class ClassTypeClubExpirationStrategy : Window
    {
        public ClassTypeClubExpirationStrategy(ClassType classType)
        {

            InitializeComponent();
            viewModel = new ClassTypeClubExpirationStrategyViewModel(classType);
            this.DataContext = viewModel;
        }

        #region Properties

        public ClassTypeClubExpirationStrategyViewModel viewModel { get; set; }

        #endregion


        #region Events
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// The text is tested after the typed characters are inserted at the caret. For example,
        /// typing 5 into .2 with the caret at the end gives .25, which matches the first
        /// alternative and is kept. Typing a letter gives a failed match, so Handled is set true
        /// and the character never appears.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txtAmt = sender as TextBox;
            // Writing 0 triggers this handler once more, and the non-empty text ends that second
            // pass.
            if(string.IsNullOrEmpty(txtAmt.Text))
            {
                txtAmt.Text = "0";
            }
        }
        #endregion
    }
}
