/*
 * Backs the dialog that collects a tax-exempt reason. MEF builds a fresh instance for each import
 * and passes in the window it controls. Commands bound from the view end the dialog in one of
 * three ways. Save sets the result to Yes and keeps the typed text. ClearText sets the result to
 * No and discards the text. Close only shuts the window. The caller reads TaxExemptReasonBoxResult
 * and TaxExemptReasonText once the window has closed.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using POSApp.DialogWindows;
using Newtonsoft.Json;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.Properties;
using POSApp.Models;

namespace POSApp.ViewModels
{
    /// <summary>
    /// This class is a view model of the TaxExemptReason window.
    /// </summary>
    [Export(typeof(TaxExemptReasonViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TaxExemptReasonViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region data members
        /// <summary>
        /// The window which displays this view.
        /// </summary>
        TaxExemptReasonWindow taxExemptReasonWindow;
        bool isBusy;
        #endregion data members

        #region public properties

        /// <summary>
        /// Gets or sets the ViewLoadedCommand.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Gets or sets the SaveCommand.
        /// </summary>
        public ICommand SaveCommand { get; set; }       

        /// <summary>
        /// Gets or sets the ClearTextCommand.
        /// </summary>
        public ICommand ClearTextCommand { get; set; }

        /// <summary>
        /// Gets or sets the CloseCommand.
        /// </summary>
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// Gets or sets the EventAggregator.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Busy flag for the view; each assignment raises IsBusy change notification, even if the
        /// value is unchanged.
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

        /// <summary>
        /// Reason text bound to the dialog; Save keeps it, while ClearText resets it to null.
        /// </summary>
        public string TaxExemptReasonText {
            get
            {
                return _TaxExemptReasonText;
            }
            set
            {
                _TaxExemptReasonText = value;
                RaisePropertyChanged("TaxExemptReasonText");
            }
        }

        /// <summary>
        /// Dialog outcome, held in the base class's property store rather than a field: Yes after
        /// Save, No after ClearText, and unchanged after Close.
        /// </summary>
        public MessageBoxResult TaxExemptReasonBoxResult
        {
            get { return GetPropertyValue<MessageBoxResult>(); }
            set { SetPropertyValue<MessageBoxResult>(value); }
        }

        string _TaxExemptReasonText;
        
        bool isInstructionNote;
        /// <summary>
        /// Starts true from the constructor; nothing here changes it afterwards.
        /// </summary>
        public bool IsInstructionNote
        {
            get { return isInstructionNote; }
            set
            {
                isInstructionNote = value;
                RaisePropertyChanged("IsInstructionNote");
            }
        }

        #endregion public properties

        #region constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        [ImportingConstructor]
        public TaxExemptReasonViewModel(TaxExemptReasonWindow taxExemptReasonView)
        {
            // Commands are created first so they exist as soon as the instance is handed to the
            // view.
            InitCommand();
            taxExemptReasonWindow = taxExemptReasonView;
            // Starts null so a dialog that is closed untouched reports no reason.
            TaxExemptReasonText = null;
            IsInstructionNote = true;
        }
        #endregion constructor

        #region private methods
        /// <summary>
        /// To initialize command
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            SaveCommand = new DelegateCommand(OnSaveCommand);
            ClearTextCommand = new DelegateCommand(OnClearTextCommand);
            CloseCommand = new DelegateCommand(OnCloseCommand);
        }

        /// <summary>
        /// To handle view loaded
        /// </summary>
        private void OnViewLoaded()
        {
        }

        private void OnSaveCommand()
        {
            TaxExemptReasonBoxResult = MessageBoxResult.Yes;
            // Writes the field back through the property, which keeps the text as typed and raises
            // its change notification again.
            TaxExemptReasonText = _TaxExemptReasonText;
            // The result is set before closing so a caller reading it after Close sees Yes.
            this.taxExemptReasonWindow.Close();
        }

        private void OnCloseCommand()
        {
            // Leaves the result and text as they were, so the caller sees whatever was set before.
            this.taxExemptReasonWindow.Close();
        }

        private void OnClearTextCommand()
        {
            // No together with null text tells the caller the reason was cleared.
            TaxExemptReasonBoxResult = MessageBoxResult.No;
            TaxExemptReasonText = null;
            this.taxExemptReasonWindow.Close();
        }
        #endregion private methods

        /// <summary>
        /// To handle import satisfied.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
