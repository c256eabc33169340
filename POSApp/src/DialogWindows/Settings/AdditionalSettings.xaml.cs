/*
 * Hosts the additional settings dialog for a class type. The constructor loads the XAML and binds
 * it to a view model built from the class type. Two handlers guard the numeric text boxes. One
 * rejects keystrokes that would leave anything other than digits and at most one dot. The other
 * writes 0 back into a box that has been emptied.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AdditionalSettings.xaml
    /// </summary>
    [Export]
    public partial class AdditionalSettings : Window
    {
       


        public AdditionalSettings(ClassType classType)
        {
            
            InitializeComponent();
            viewModel = new AdditionalSettingsViewModel( classType);
            this.DataContext = viewModel;
        }

        
        #region Properties

        /// <summary>
        /// DataContext receives this value once in the constructor, so replacing the property later
        /// does not rebind the window.
        /// </summary>
        public AdditionalSettingsViewModel viewModel { get; set; }

        

        #endregion
        #region Events
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// The handler builds the text as it would look with the typed characters inserted at the
        /// caret and cancels the input when that text fails the pattern. For example, typing a dot
        /// after 12 gives 12., which passes. Typing a dot after 1.2 gives 1.2., which fails, so
        /// Handled is set true and the keystroke is dropped.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txtAmt = sender as TextBox;
            // Setting Text to 0 fires TextChanged again, but the text is no longer empty, so the
            // handler stops there.
            if (string.IsNullOrEmpty(txtAmt.Text))
            {
                txtAmt.Text = "0";
            }
        }
        #endregion

    }
}
