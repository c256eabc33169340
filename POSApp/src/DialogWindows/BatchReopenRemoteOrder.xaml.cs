/*
 * A WPF dialog that reopens all orders of the lock screen user in the background while showing
 * status text, then closes itself. Once the window has rendered, the work runs off the UI thread.
 * OrderViewModel reports progress strings, and the Progress instance passes them into
 * ActivityProgressMessage, whose change notification updates the bound text. The card field
 * handlers share one static routine that blocks clipboard commands.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for BatchReopenRemoteOrder.xaml
    /// </summary>

    public partial class BatchReopenRemoteOrder : Window, INotifyPropertyChanged
    {
        FirstPayAccount firstPayAccount;
        CardSwipeDialogResult result;
        public string _ActivityPrimaryMessage;
        public string _ActivityProgressMessage;
        private OrderViewModel OrderViewModel;
        private IProgress<string> reportedProgress;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling member's name when no name is passed, but the
        /// setters here pass explicit names. The null check skips raising the event when nothing is
        /// subscribed.
        /// </summary>
        public void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Assigning this property notifies bindings, so anything bound to FirstPayAccount sees the
        /// new value.
        /// </summary>
        public FirstPayAccount FirstPayAccount
        {
            set
            {
                this.firstPayAccount = value;
                this.RaisePropertyChanged("FirstPayAccount");
            }
            get
            {
                return this.firstPayAccount;
            }
        }
        /// <summary>
        /// The setter is private, so only this class can assign Result.
        /// </summary>
        public CardSwipeDialogResult Result
        {
            private set
            {
                this.result = value;
            }
            get
            {
                return this.result;
            }
        }
        /// <summary>
        /// Both message properties raise PropertyChanged on every set, even when the value is
        /// unchanged, so bound text refreshes on each report.
        /// </summary>
        public string ActivityPrimaryMessage
        {
            get
            {
                return _ActivityPrimaryMessage;
            }
            set
            {
                _ActivityPrimaryMessage = value;
                this.RaisePropertyChanged("ActivityPrimaryMessage");
            }
        }
        public string ActivityProgressMessage
        {
            get
            {
                return _ActivityProgressMessage;
            }
            set
            {
                _ActivityProgressMessage = value;
                this.RaisePropertyChanged("ActivityProgressMessage");
            }
        }
        public BatchReopenRemoteOrder(OrderViewModel orderViewModel)
        {
            this.InitializeComponent();
            // refreshLogo is made visible before the work starts.
            refreshLogo.Visibility = Visibility.Visible;
            // These texts are what the dialog shows until the first progress report replaces the
            // progress line.
            ActivityPrimaryMessage = "Hold on while we setup the register";
            ActivityProgressMessage = "Reopening orders";
            // The view model must be set before the window renders, because Executetask reads it
            // once rendering completes.
            OrderViewModel = orderViewModel;
            // Progress<T> captures the context it is created on, so building it in the constructor
            // makes reports raised by background work update the message on the UI thread.
            reportedProgress = new Progress<string>(reportedProgressMessage =>
            {
                ActivityProgressMessage = reportedProgressMessage;
            });
        }

        /// <summary>
        /// Do background work after window is rendered.
        /// </summary>
        /// <param name="sender">Window_ContentRendered event sender.</param>
        /// <param name="e">Event arguments.</param>
        private async void Window_ContentRendered(object sender, EventArgs e)
        {

            // Awaiting from the UI thread resumes on that thread, so Close runs there and only
            // after the reopen finishes. If the task throws, the exception leaves this async void
            // handler and Close is not reached.
            await Task.Run(() => Executetask());

            this.Close();
        }

        /// <summary>
        /// Public and awaitable, so the same reopen can be run without going through the rendered
        /// event.
        /// </summary>
        public async Task Executetask()
        {
            // Throws if no lock screen user is set; the user id is converted to long before all of
            // that user's orders are reopened.
            await Task.Run(() => OrderViewModel.ReopenAllOrdersOfUser(Convert.ToInt64(ApplicationData.Instance.LockScreenUser.Id), reportedProgress));

        }

        /// <summary>
        /// The three card field handlers differ only in their source field and all defer to
        /// handleShortcutCommands.
        /// </summary>
        private void RadWatermarkTextBoxCCName_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            BatchReopenRemoteOrder.handleShortcutCommands(e);
        }

        private void RadWatermarkTextBoxCCNumber_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            BatchReopenRemoteOrder.handleShortcutCommands(e);
        }

        private void RadWatermarkTextBoxCVV2_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            BatchReopenRemoteOrder.handleShortcutCommands(e);
        }

        /// <summary>
        /// Swallows copy, cut and paste so these commands do nothing in the card fields that route
        /// here.
        /// </summary>
        private static void handleShortcutCommands(ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Copy
                || e.Command == ApplicationCommands.Cut
                || e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Closing here does not stop a reopen that is already running in the background.
        /// </summary>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
    }
}
