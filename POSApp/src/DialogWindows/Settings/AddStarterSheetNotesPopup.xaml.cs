/*
 * Hosts the popup for adding a starter sheet note. The constructor loads the XAML and binds it to
 * a view model built from the window, the note and the caller's event handler. The same handler is
 * also kept in a private property on the window.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddStarterSheetNotesPopup.xaml
    /// </summary>
    [Export]
    public partial class AddStarterSheetNotesPopup : Window
    {
        public AddStarterSheetNotesPopup(StarterSheetNote noteObj, EventHandler eventHandler)
        {
            this.InitializeComponent();
            this.DataContext = new AddStarterSheetNotesPopupViewModel(this, noteObj, eventHandler);
            // The handler is stored after the view model has received its own copy of the
            // reference.
            this.eventHandler = eventHandler;
        }

        EventHandler eventHandler { get; set; }

        public AddStarterSheetNotesPopupViewModel viewModel
        {
            // The getter casts DataContext with as, so it returns null if DataContext holds
            // anything else.
            get { return DataContext as AddStarterSheetNotesPopupViewModel; }

            set { this.DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
