/*
 * Popup window for one register note. The constructor binds a view model built from itself, the
 * note and the caller's event handler, and also keeps that handler in a private property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using POSApp.Models;
using Telerik.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddRegisterNotesPopup.xaml
    /// </summary>
    public partial class AddRegisterNotesPopup : Window
    {
        public AddRegisterNotesPopup(RegisterNote noteObj,System.EventHandler eventHandler)
        {
            InitializeComponent();
            this.DataContext = new AddRegisterNotesPopupViewModel(this, noteObj,eventHandler);
            this.eventHandler = eventHandler;
        }
        /// <summary>
        /// Backed by DataContext, so reading it gives null if the context holds another type.
        /// </summary>
        public AddRegisterNotesPopupViewModel viewModel { get => DataContext as AddRegisterNotesPopupViewModel; set => DataContext = value; }
        private System.EventHandler eventHandler { get; set; } = null;
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
