/*
 * Backs a note-entry dialog. The note text is bound to VoideNoteText, and the outcome is reported
 * through VodeNoteBoxResult, which the caller reads with the text once the window has closed. Save
 * sets Yes and keeps the typed text before closing. Close sets No and clears the text before
 * closing. Clear empties the text but leaves the window open and the result unchanged. The window
 * is passed to the constructor so that the handlers can close it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.DialogWindows;
using POSApp.ViewModels;
using POSApp.Services;

namespace POSApp.ViewModels
{
    [Export(typeof(VodeNoteViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VodeNoteViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The dialog that the save and close handlers shut; it is set once in the constructor.
        /// </summary>
        private VoideNoteWindow voideNoteWindow;
        private bool isBusy;
        private string voideNoteText;
        private bool isInstructionNote;
        #region Properties

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand SaveCommand { get; set; }

        public ICommand ClearTextCommand { get; set; }

        public ICommand CloseCommand { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Raises PropertyChanged on every set so a bound busy indicator follows it.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public string VoideNoteText
        {
            get { return voideNoteText; }
            set
            {
                voideNoteText = value;
                RaisePropertyChanged("VoideNoteText");
            }
        }

        /// <summary>
        /// Yes after save and No after close. If the window is closed any other way, neither
        /// handler runs and this class never sets the value.
        /// </summary>
        public MessageBoxResult VodeNoteBoxResult
        {
            get { return GetPropertyValue<MessageBoxResult>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsInstructionNote
        {
            get { return isInstructionNote; }
            set
            {
                isInstructionNote = value;
                RaisePropertyChanged("IsInstructionNote");
            }
        }
        #endregion

        #region Constructors

        [ImportingConstructor]
        public VodeNoteViewModel(VoideNoteWindow VoideNoteWindow)
        {
            InitCommand();
            this.voideNoteWindow = VoideNoteWindow;
            // The dialog opens with no text and as an instruction note.
            VoideNoteText = null;
            IsInstructionNote = true;
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            SaveCommand = new DelegateCommand(OnSaveCommand);
            ClearTextCommand = new DelegateCommand(OnClearTextCommand);
            CloseCommand = new DelegateCommand(OnCloseCommand);

        }

        #endregion

        /// <summary>
        /// Handle the voide note saving
        /// </summary>
        private void OnSaveCommand()
        {
            // The result is set before Close, so Yes is in place when the caller regains control.
            VodeNoteBoxResult = MessageBoxResult.Yes;
            VoideNoteText = voideNoteText;
            voideNoteWindow.Close();
        }
        /// <summary>
        /// Handle the init loading of the controll
        /// </summary>
        private void OnViewLoaded()
        {

        }

        /// <summary>
        /// Handle the view closing command
        /// </summary>
        private void OnCloseCommand()
        {
            // The text is cleared along with the No result, so after a cancel the caller reads
            // null rather than the partly typed note.
            VodeNoteBoxResult = MessageBoxResult.No;
            VoideNoteText = null;
            voideNoteWindow.Close();
        }

        private void OnClearTextCommand()
        {
            // This only resets the text; the window stays open and VodeNoteBoxResult is left as it
            // was.
            VoideNoteText = null;
        }


        /// <summary>
        /// Wire up events.
        /// </summary>
        public void OnImportsSatisfied()
        {

        }
    }
}
