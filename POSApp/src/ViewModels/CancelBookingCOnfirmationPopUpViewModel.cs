/*
 * Backs a yes/no popup asking whether to cancel a booking. Each of the three commands stores a
 * MessageBoxResult in CancelMessgeBoxResult and then closes the window it received through MEF, so
 * a caller reads the choice after the window has closed. Yes stores Yes, while No and the window's
 * close button both store No. NonShared creation gives each import its own instance, so one
 * popup's answer is not carried over into the next.
 */
using Microsoft.Practices.Prism.Commands;
using POSApp.DialogWindows;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(CancelBookingCOnfirmationPopUpViewModel))]
    public class CancelBookingCOnfirmationPopUpViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        // Commands
        #region Commands
        public ICommand CloseCommand { get; set; }
        public ICommand YesCommand { get; set; }
        public ICommand NoCommand { get; set; }
        #endregion

        #region Constructor
        CancelBookingCOnfirmationPopUpWindow cancelBookingCOnfirmationPopUpWindow;
        private string _cancelMessgeText;
        public string CancelMessgeText
        {
            get { return _cancelMessgeText; }
            set
            {
                _cancelMessgeText = value;
                RaisePropertyChanged(nameof(CancelMessgeText));
            }
        }

        /// <summary>
        /// Stored through the base class property store rather than a backing field, and read by
        /// whoever opened the popup.
        /// </summary>
        public MessageBoxResult CancelMessgeBoxResult
        {
            get { return GetPropertyValue<MessageBoxResult>(nameof(CancelMessgeBoxResult)); }
            set
            {
                SetPropertyValue<MessageBoxResult>(value, nameof(CancelMessgeBoxResult));
            }
        }
        ReserveTeeViewModel reserveTeeViewModel = new ReserveTeeViewModel();
        [ImportingConstructor]
        public CancelBookingCOnfirmationPopUpViewModel(CancelBookingCOnfirmationPopUpWindow CancelBookingCOnfirmationPopUpWindow)
        {
            // Commands are created before the window is stored, but none can run until the view is
            // shown.
            InitCommand();
            cancelBookingCOnfirmationPopUpWindow = CancelBookingCOnfirmationPopUpWindow;
        }
        #endregion



        #region Command Methods
        private void InitCommand()
        {
            YesCommand = new DelegateCommand(OnYesCommand);
            NoCommand = new DelegateCommand(OnNoCommand);
            CloseCommand = new DelegateCommand(OnCloseCommand);
        }

        private void OnYesCommand()
        {
            this.CancelMessgeBoxResult = MessageBoxResult.Yes;
            // The result is set before Close so it is in place by the time the window is closed.
            cancelBookingCOnfirmationPopUpWindow.Close();
        }

        private void OnCloseCommand()
        {
            // Dismissing the window through its close control counts the same as choosing No.
            this.CancelMessgeBoxResult = MessageBoxResult.No;
            cancelBookingCOnfirmationPopUpWindow.Close();
        }
        private void OnNoCommand()
        {
            this.CancelMessgeBoxResult = MessageBoxResult.No;
            cancelBookingCOnfirmationPopUpWindow.Close();
        }
        #endregion

        #region IPartImportsSatisfiedNotification
        /// <summary>
        /// Nothing needs to happen once MEF imports are satisfied; the window arrives through the
        /// constructor.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
        #endregion
    }
}
