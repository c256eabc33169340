/*
 * Dialog for adding or editing a club email entry. The constructor builds an
 * AddEditClubEmailViewModel from the given CommunicationsEmail and event aggregator, passes the
 * window itself along, and installs the view model as DataContext through the viewModel property.
 * The code-behind only closes the window and filters what can be typed into the watermark text
 * box.
 */
using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddClubEmail.xaml
    /// </summary>
    [Export]
    public partial class AddClubEmail : Window
    {
        #region Constructors

        public AddClubEmail(CommunicationsEmail communicationsEmail, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new AddEditClubEmailViewModel(this, communicationsEmail, eventAggregator);
        }
        #endregion

        #region Properties

        [Import]
        public AddEditClubEmailViewModel viewModel
        {
            // The property keeps no field of its own; it reads and writes DataContext, so the
            // getter returns null whenever DataContext holds anything other than an
            // AddEditClubEmailViewModel.
            set { DataContext = value; }
            get { return DataContext as AddEditClubEmailViewModel; }
        }

        #endregion

        #region Event Treeglers
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void RadWatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Text.Replace(" ", "");
            Regex regex = new Regex("[^A-Za-z0-9\\-_@.]");
            e.Handled = regex.IsMatch(e.Text);
        }

        #endregion

    }
}
