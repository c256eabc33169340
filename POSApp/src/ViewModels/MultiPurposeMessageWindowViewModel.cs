/*
 * Backs a message window that shows a title, a details text and a row of buttons supplied by the
 * caller. The caller constructs it with the window and the two strings, then calls AddAction once
 * per button, giving each a title, a result code and its colors. Choosing a button stores that
 * action on the window's SelectedAction and closes the window, so the caller reads the choice from
 * the window. The close command closes the window without setting a choice.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.DialogWindows;
using POSApp.ViewModels;
using System.ComponentModel;
using System.Windows.Media;

namespace POSApp.ViewModels
{
    /// <summary>
    /// One button of the message window. Its colors are plain fields, and the view binds to the
    /// brush properties built from them.
    /// </summary>
    public class MultiPurposeMessageWindowAction : INotifyPropertyChanged
    {

        /// <summary>
        /// A field, not a property: changing it raises no notification, and the brush properties
        /// only pick up the new color when they are read again.
        /// </summary>
        public Color ButtonColor; //Background Color of the buutton
        public Color ButtonTextColor;

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string ButtonTitle { get; set; }
        public int ResultCode { get; set; }
        /// <summary>
        /// Every read builds a new SolidColorBrush from the current ButtonColor, so it never
        /// returns a cached brush.
        /// </summary>
        public System.Windows.Media.Brush ButtonBackground
        {
            get { return GetButtonBackground(); }

        }

        private Brush GetButtonBackground()
        {
            return new SolidColorBrush(ButtonColor);
        }

        public System.Windows.Media.Brush ButtonTextBrush
        {
            get { return GetButtonTextBrush(); }

        }

        private Brush GetButtonTextBrush()
        {
            return new SolidColorBrush(ButtonTextColor);
        }

    }

    [Export(typeof(MultiPurposeMessageWindowViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MultiPurposeMessageWindowViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        public int ResultCode;
        private MultiPurposeMessageWindow voideNoteWindow;
        private bool isBusy;
        private string title;
        private string details;
        List<MultiPurposeMessageWindowAction> actions;
        private bool isInstructionNote;
        #region Properties

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand UserSelectionCommand { get; set; }

        public ICommand ClearTextCommand { get; set; }

        public ICommand CloseCommand { get; set; }
        public ICommand ActionSelectionCommand { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }


        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        public string Details
        {
            get { return details; }
            set
            {
                details = value;
                RaisePropertyChanged("Details");
            }
        }



        /// <summary>
        /// List&lt;T&gt; raises no collection-change events, so a view that has already read this
        /// list does not show buttons added later by AddAction.
        /// </summary>
        public List<MultiPurposeMessageWindowAction> Actions
        {
            get
            {
                return actions;
            }
            set
            {
                actions = value;
                RaisePropertyChanged("Actions");
            }
        }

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

        /// <summary>
        /// Keeps the window so the command handlers can close it. IsInstructionNote starts true.
        /// </summary>
        [ImportingConstructor]
        public MultiPurposeMessageWindowViewModel(MultiPurposeMessageWindow multiPurposeMessageWindow, string title, string details)
        {
            InitCommand();
            this.voideNoteWindow = multiPurposeMessageWindow;
            IsInstructionNote = true;

            this.Title = title;
            this.Details = details;

            var localActionsList = new List<MultiPurposeMessageWindowAction>();

            // A fresh empty list is assigned here, so AddAction can append to Actions without a
            // null check.
            Actions = localActionsList;

        }

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            CloseCommand = new DelegateCommand(OnCloseCommand);
            ActionSelectionCommand = new DelegateCommand<MultiPurposeMessageWindowAction>(HandleActionSelection);
        }

        #endregion


        /// <summary>
        /// Use this command to add a new button
        /// </summary>
        public void AddAction(string title, int resultCode, System.Windows.Media.Color backgroundColor, System.Windows.Media.Color foregroundColor)
        {
            // For example, AddAction("OK", 1, Colors.Green, Colors.White) appends a green button
            // with white text whose ResultCode is 1; buttons appear in the order they were added.
            var localAction = new MultiPurposeMessageWindowAction();
            localAction.ButtonTitle = title;
            localAction.ButtonColor = backgroundColor;
            localAction.ButtonTextColor = foregroundColor;
            localAction.ResultCode = resultCode;

            Actions.Add(localAction);
        }

        /// <summary>
        /// Handle the selection of an action
        /// </summary>
        private void HandleActionSelection(MultiPurposeMessageWindowAction action)
        {

            // The choice is stored before Close, so it is already on the window when the window
            // finishes closing.
            voideNoteWindow.SelectedAction = action;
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
            // SelectedAction is not touched here, so it keeps whatever value it had before.
            voideNoteWindow.Close();
        }

        /// <summary>
        /// Wire up events.
        /// </summary>
        public void OnImportsSatisfied()
        {

        }
    }
}
