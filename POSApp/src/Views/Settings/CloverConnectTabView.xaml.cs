/*
 * Code-behind for the Clover Connect settings tab, which shows the same account fields on a main
 * (club) panel and a terminal panel. Each panel's test button copies its text boxes into a
 * CloverConnectAccount and validates the three required fields. It then asks the data-access layer
 * to send Cancel and then Welcome, and writes the result into that panel's status text in green or
 * red. Each panel's OAuth button builds an authorize URL from the same fields and opens it outside
 * the app. The MEF-injected view model lives only in DataContext, and its IsBusy flag is raised
 * around the device calls.
 */
using POSApp.Config;
using POSApp.DataAccessHelper;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for CloverConnectTabView.xaml
    /// </summary>
    [Export]
    public partial class CloverConnectTabView : UserControl
    {
        #region Constructors
        public CloverConnectTabView()
        {
            this.InitializeComponent();
            //Hide Funding Executed InDays
            if (!RestConfig.SupportEdition)
            {
                // Collapsed rather than Hidden, so the four hidden elements also give up their
                // layout space.
                FundingExecutedInDays.Visibility = Visibility.Collapsed;
                FundingExecutedInDaysText.Visibility = Visibility.Collapsed;
                FundingExecutedInDaysTerminal.Visibility = Visibility.Collapsed;
                FundingExecutedInDaysTerminalText.Visibility = Visibility.Collapsed;
            }
         }
        #endregion

        #region Private
        /// <summary>
        /// PreviewKeyDown tunnels before the text box handles the key, so a key marked handled here
        /// never reaches the box as text.
        /// </summary>
        private void FundingExecutedInDays_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            handleKeyPressedForDecimalNumberInput(sender, e);
        }
        /// <summary>
        /// Only number-row and numpad digits, the four arrow keys and Backspace are let through.
        /// Any other key, such as a letter, a minus sign or a decimal point, is swallowed.
        /// </summary>
        private static void handleKeyPressedForDecimalNumberInput(object sender, KeyEventArgs e)
        {
            if ((e.Key >= Key.D0 && e.Key <= Key.D9)
                || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
                || e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Right || e.Key == Key.Left
                || e.Key == Key.Back) // To Support Backspace and arrow keys
                return; //numbers To Be Included
            e.Handled = true; // skip further processing for key press/ other key/ characters not listed
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// MEF sets this after construction. Because the value lives only in DataContext, reading
        /// it gives null until then.
        /// </summary>
        [Import]
        public POSApp.ViewModels.Settings.CloverConnectTabViewModel viewModel
        {
            get
            {
                return this.DataContext as POSApp.ViewModels.Settings.CloverConnectTabViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        #endregion

        /// <summary>
        /// Invoke on Test Connection - Terminal
        /// Checks the device connection with the terminal account details and shows the status.
        /// </summary>
        private void OnTerminalCheckDeviceConnection()
        {
            // The ID is copied only when both the view model and its terminal account exist;
            // otherwise the new account keeps its default ID.
            POSApp.Data.DataModels.CloverConnectAccount cloverConnectBank = new POSApp.Data.DataModels.CloverConnectAccount();
            if (!string.IsNullOrEmpty(viewModel?.cloverConnectTerminal?.ID.ToString()))
            {
                cloverConnectBank.ID = viewModel.cloverConnectTerminal.ID;
            }
            // The account is built from what is typed now rather than from saved values, so
            // unsaved edits are what get tested. MerchantId is left unset here.
            cloverConnectBank.XPOSID = XPOSIDTerminal.Text;
            cloverConnectBank.XCloverDeviceId = XCloverDeviceIdTerminal.Text;
            cloverConnectBank.XCloverAuthorization = XCloverAuthorizationTerminal.Text;
            cloverConnectBank.IsProduction = IsProductionEnvironmentTerminal.IsChecked;
            Models.CloverConnectResponsecustom response = ShowDeviceConnection(cloverConnectBank);
            // A null response and IsSuccess false both go to the failure branch. For example, a
            // blank XPOSID leaves "XPOSID cannot be blank." in red in the terminal status.
            if (response?.IsSuccess == true)
            {
                TerminalDeviceStatus.Text = "Connected";
                TerminalDeviceStatus.Foreground = Brushes.Green;
                TerminalDeviceStatus.ToolTip = "Connected";
            }
            else
            {
                TerminalDeviceStatus.Text = response?.Message;
                TerminalDeviceStatus.ToolTip = response?.Message;
                TerminalDeviceStatus.Foreground = Brushes.Red;
            }
        }
        /// <summary>
        /// Shared by both panels. Every path returns a non-null response: either one from a device
        /// call or the failure default built below.
        /// </summary>
        private Models.CloverConnectResponsecustom
            ShowDeviceConnection(POSApp.Data.DataModels.CloverConnectAccount cloverConnectAccount)
        {
            // This default is returned as is when validation fails or a device call returns null,
            // so callers always get a message to show.
            Models.CloverConnectResponsecustom CloverConnect_Response =
                new Models.CloverConnectResponsecustom()
                {
                    IsSuccess = false,
                    Message = "Please check clover machine connection."
                };
            // Both panels' status texts are cleared, not just the caller's, so testing one panel
            // also wipes the last result shown on the other.
            DeviceStatus.Text = "";
            TerminalDeviceStatus.Text = "";
            // Fields are checked in the order XPOSID, device ID, then authorization. Only the
            // first blank one is reported, both in a message box and in the returned Message, and
            // no device call is made. Text that is only whitespace counts as filled.
            if (cloverConnectAccount.XPOSID == null || cloverConnectAccount.XPOSID == "")
            {
                MessageBox.Show("XPOSID cannot be blank.", "Course Manager", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                CloverConnect_Response.Message = "XPOSID cannot be blank.";
                return CloverConnect_Response;
            }
            if (cloverConnectAccount.XCloverDeviceId == null || cloverConnectAccount.XCloverDeviceId == "")
            {
                MessageBox.Show("XCloverDeviceId cannot be blank.", "Course Manager", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                CloverConnect_Response.Message = "XCloverDeviceId cannot be blank.";
                return CloverConnect_Response;
            }
            if (cloverConnectAccount.XCloverAuthorization == null || cloverConnectAccount.XCloverAuthorization == "")
            {
                MessageBox.Show("XCloverAuthorization cannot be blank.", "Course Manager", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                CloverConnect_Response.Message = "XCloverAuthorization cannot be blank.";
                return CloverConnect_Response;
            }
            // A fresh data-access object is created for each test and dropped when the method
            // returns.
            POSApp.DataAccessHelper.CloverConnectDataAccess _CloverConnectDataAccess =
                new POSApp.DataAccessHelper.CloverConnectDataAccess();
            // IsBusy is raised before the device calls and lowered on both branches below before
            // returning.
            viewModel.IsBusy = true;
            // Cancel is sent first, and Welcome only if Cancel reports success. When Cancel fails,
            // its own response, or the default when it is null, is what the user sees.
            var CloverConnect_Cancel_Response = _CloverConnectDataAccess.Cancel(cloverConnectAccount);
            if (CloverConnect_Cancel_Response?.IsSuccess == true)
            {
                var CloverConnect_Welcome_Response = _CloverConnectDataAccess.Welcome(cloverConnectAccount);
                viewModel.IsBusy = false;
                return CloverConnect_Welcome_Response ?? CloverConnect_Response;
            }
            else
            {
                viewModel.IsBusy = false;
                return CloverConnect_Cancel_Response ?? CloverConnect_Response;
                
            }
        }
        /// <summary>
        /// This follows the same flow as the terminal test, but it reads the main panel's controls
        /// and the view model's main account ID, and writes to DeviceStatus.
        /// </summary>
        private void OnClubCheckDeviceConnection()
        {
            POSApp.Data.DataModels.CloverConnectAccount cloverConnectBank = new POSApp.Data.DataModels.CloverConnectAccount();
            if (!string.IsNullOrEmpty(viewModel?.cloverConnect?.ID.ToString()))
            {
                cloverConnectBank.ID = viewModel.cloverConnect.ID;
            }
            cloverConnectBank.XPOSID = XPOSID.Text;
            cloverConnectBank.XCloverDeviceId = XCloverDeviceId.Text;
            cloverConnectBank.XCloverAuthorization = XCloverAuthorization.Text;
            cloverConnectBank.IsProduction = IsProductionEnvironment.IsChecked;
            Models.CloverConnectResponsecustom response = ShowDeviceConnection(cloverConnectBank);
            if (response?.IsSuccess==true)
            {
                DeviceStatus.Text = "Connected";
                DeviceStatus.ToolTip = "Connected";
                DeviceStatus.Foreground = System.Windows.Media.Brushes.Green;
            }
            else
            {
                DeviceStatus.Text = response?.Message;
                DeviceStatus.ToolTip = response?.Message;
                DeviceStatus.Foreground = System.Windows.Media.Brushes.Red;
            }
        }
        #region Events
        private void ClubConnection_Click(object sender, RoutedEventArgs e)
        {
            OnClubCheckDeviceConnection();
        }
        
        private void TerminalConnection_Click(object sender, RoutedEventArgs e)
        {
            OnTerminalCheckDeviceConnection();
        }

        #endregion
        /// <summary>
        /// IsMainAccount - true get data from  left pan(Main settting) ,  false get data by   right pan(Terminal  settting)
        /// </summary>
        /// <param name="IsMainAccount"></param>
        /// <returns></returns>
        public POSApp.Data.DataModels.CloverConnectAccount GetAccountDetails(bool IsMainAccount)
        {
            // Unlike the test methods, this also copies MerchantId but never sets the account's
            // ID.
            POSApp.Data.DataModels.CloverConnectAccount cloverConnectAccount = new POSApp.Data.DataModels.CloverConnectAccount();
            if (IsMainAccount == true) {
                cloverConnectAccount.XPOSID = XPOSID.Text;
                cloverConnectAccount.XCloverDeviceId = XCloverDeviceId.Text;
                cloverConnectAccount.XCloverAuthorization = XCloverAuthorization.Text;
                cloverConnectAccount.IsProduction = IsProductionEnvironment.IsChecked;
                cloverConnectAccount.MerchantId = MerchantId.Text;
            }
            else {
                cloverConnectAccount.XPOSID = XPOSIDTerminal.Text;
                cloverConnectAccount.XCloverDeviceId = XCloverDeviceIdTerminal.Text;
                cloverConnectAccount.XCloverAuthorization = XCloverAuthorizationTerminal.Text;
                cloverConnectAccount.IsProduction = IsProductionEnvironmentTerminal.IsChecked;
                cloverConnectAccount.MerchantId = MerchantIdTerminal.Text;
            }
            return cloverConnectAccount;
        }
        /// <summary>
        /// Opens the authorize page for the main panel's account. Nothing is validated first, so
        /// blank fields go into the URL as empty values.
        /// </summary>
        private void OAuthCode_Click(object sender, RoutedEventArgs e)
        {
            POSApp.Data.DataModels.CloverConnectAccount cloverConnectAccount = GetAccountDetails(true);
            // The path is joined straight onto the helper's base URL, so any separating slash
            // comes from that base. Example: merchant 123 and XPOSID abc give the base followed by
            // oauth/v2/authorize?merchant_id=123&client_id=abc&redirect_uri= and the configured
            // site URL.
            string cloverConnectAuthorizeCodeUrl =
                POSApp.DataAccessHelper.CloverConnectDataAccess.GetCloverConnectBaseUrl_authorize_GetCode(cloverConnectAccount) +
                "oauth/v2/authorize?merchant_id=" + cloverConnectAccount.MerchantId +
                "&client_id=" + cloverConnectAccount.XPOSID +
                "&redirect_uri=" + POSApp.Config.RestConfig.CloverConnectSiteURLApp;
            // The full URL is logged before it is opened.
            POSApp.ApplicationModules.Logging.ApplicationLogger.Info("Clover Connect - initiated to OAuthCode URL : " + cloverConnectAuthorizeCodeUrl);
            // Process.Start is given the URL so the OAuth page opens outside the app. This method
            // neither waits for nor reads the result.
            System.Diagnostics.Process.Start(cloverConnectAuthorizeCodeUrl);
        }
        /// <summary>
        /// Same as OAuthCode_Click, but it reads the terminal panel's fields and logs under a
        /// terminal label.
        /// </summary>
        private void OAuthTerminal_Click(object sender, RoutedEventArgs e)
        {
            POSApp.Data.DataModels.CloverConnectAccount cloverConnectAccount = GetAccountDetails(false);
            string cloverConnectAuthorizeCodeUrl =
                POSApp.DataAccessHelper.CloverConnectDataAccess.GetCloverConnectBaseUrl_authorize_GetCode(cloverConnectAccount) +
                "oauth/v2/authorize?merchant_id=" + cloverConnectAccount.MerchantId +
                "&client_id=" + cloverConnectAccount.XPOSID +
                "&redirect_uri=" + POSApp.Config.RestConfig.CloverConnectSiteURLApp;
            POSApp.ApplicationModules.Logging.ApplicationLogger.Info("Clover Connect - initiated to Terminal OAuthCode URL : " + cloverConnectAuthorizeCodeUrl);
            System.Diagnostics.Process.Start(cloverConnectAuthorizeCodeUrl);
        }
    }
}
