/*
 * Shows a Registration's notes in a window: the same object serves as the DataContext for bindings
 * and is exposed as NotesEvent, and the close button just closes the window.
 */
using POSApp.Data.DataModels.Settings;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.NotesSection
{
    /// <summary>
    /// Interaction logic for NotesPopup.xaml
    /// </summary>
    public partial class NotesPopup : Window
    {
        private Registration notesEvent;

        public NotesPopup(Registration notes) : base()
        {
            InitializeComponent();
            this.DataContext = notes;
            NotesEvent = notes;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region NotesEvent

        public Registration NotesEvent
        {
            get { return notesEvent; }
            set { notesEvent = value; }
        }

        #endregion
    }
}
