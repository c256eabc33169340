/*
 * Popup for adding or editing an event note. The view model gets this window, the note, the edit
 * flag and the aggregator. The email button has the view model add the notes, then closes.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows
{
    [Export]
    /// <summary>
    /// Interaction logic for eventNotesPopup.xaml
    /// </summary>
    public partial class EventNotesPopup : Window
    {

        [Import]
        public EventNotesPopupViewModel viewModel
        {
            get { return DataContext as EventNotesPopupViewModel; }
            set { DataContext = value; }
        }

        public EventNotesPopup(EventNotesList obj, bool isEdit, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new EventNotesPopupViewModel(this, obj, isEdit, eventAggregator);
            DataContext = viewModel;
        }




        private void CloseEditEmailPopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }



        /// <summary>
        /// Lets the view model, which holds this window, close it.
        /// </summary>
        public void ClosePopup()
        {
            this.Close();
        }

        private void EmailButton_Click(object sender, RoutedEventArgs e)
        {
            // The notes are added before the window closes, while the view model still holds the
            // entered data.
            viewModel.OnAddNotes();
            this.Close();
        }

    }
}
