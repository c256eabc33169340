/*
 * Hosts the popup for adding a tee sheet note. After loading the XAML, the constructor binds it to
 * a view model made from the window, the note and the caller's event handler. The window also
 * keeps that handler in a private property.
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
    /// Interaction logic for AddTeeSheetNotesPopup.xaml
    /// </summary>
    [Export]
    public partial class AddTeeSheetNotesPopup : Window
    {
        public AddTeeSheetNotesPopup(TeeSheetNote noteObj,EventHandler eventHandler)
        {
            this.InitializeComponent();
            // Passing this lets the view model reach the window it belongs to.
            this.DataContext = new AddTeeSheetNotesPopupViewModel(this, noteObj, eventHandler);
            this.eventHandler = eventHandler;
        }


        EventHandler eventHandler { get; set; }

        public AddTeeSheetNotesPopupViewModel viewModel
        {
            // The getter reads DataContext with an as cast, so any other DataContext type reads as
            // null.
            get { return DataContext as AddTeeSheetNotesPopupViewModel; }

            set { this.DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
