/*
 * Settings tab that binds the imported CardConnectTabViewModel as its DataContext. It hides the
 * four funding-days controls when Config.RestConfig.SupportEdition is false. It also limits
 * keyboard input in the funding-days box to digits, arrow keys and Backspace.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for CardConnectTabView.xaml
    /// </summary>
    [Export]
    public partial class CardConnectTabView : UserControl
    {
        [Import]
        public CardConnectTabViewModel viewModel
        {
            get
            {
                return this.DataContext as CardConnectTabViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public CardConnectTabView()
        {
            InitializeComponent();
            // The check runs once in the constructor, so a later change to SupportEdition does not
            // show or hide these controls again.
            if (!Config.RestConfig.SupportEdition)
            {
                FundingExecutedInDays.Visibility = Visibility.Collapsed;
                FundingExecutedInDaysText.Visibility = Visibility.Collapsed;
                FundingExecutedInDaysTerminal.Visibility = Visibility.Collapsed;
                FundingExecutedInDaysTerminalText.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// PreviewKeyDown fires before the control acts on the key, so marking the event handled
        /// here keeps the key from reaching the box.
        /// </summary>
        private void FundingExecutedInDays_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            handleKeyPressedForDecimalNumberInput(sender, e);
        }


        private static void handleKeyPressedForDecimalNumberInput(object sender, KeyEventArgs e)
        {
            // Top-row digits, numpad digits, the four arrows and Backspace return early and pass
            // through. For example, NumPad5 is accepted, while the letter A falls through and is
            // marked handled.
            if (((e.Key >= Key.D0) && (e.Key <= Key.D9)) || ((e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9)) || (e.Key == Key.Down) || (e.Key == Key.Up) || (e.Key == Key.Right) || (e.Key == Key.Left) || (e.Key == Key.Back)) { return; }
            e.Handled = true;

        }
    }
}
