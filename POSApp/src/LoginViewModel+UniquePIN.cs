/*
 * Provisioning popup, server PIN reply and keypad PIN editing for the lock screen.
 * OpenProvisionPopup compares PinCode with the encryption key and checks the terminal's
 * authentication state. Depending on the result, it shows a ClosePopupPlease window with most key
 * fields hidden, or publishes a null SelectedOrderChanged event. OnUniquePinResponse is the
 * callback SelectUser hands to POSDataAccess.GetUniqueIdentificationPin2. It parses the JSON reply
 * and, on the UI dispatcher, either closes the lock screen and switches user, or enables Login and
 * shows the server message. UpdatePin keeps PinCode in step with the keypad, and each of these
 * methods reads or changes PinCode and Lockscreen.
 */
using Newtonsoft.Json;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Views;
using RestSharp;
using System;
using System.Windows;
using System.Windows.Media;
using Application = System.Windows.Application;

namespace POSApp
{
    public partial class LoginViewModel
    {
        /// <summary>
        /// Shows the provisioning popup unless the PIN equals the encryption key and the terminal
        /// is authenticated; otherwise switches orders.
        /// </summary>
        private void OpenProvisionPopup()
        {
            // Provisioning mode is cleared before any branch runs, so every path leaves it false.
            _isInProvMode = false;

            // First branch hides every key field; the second shows clientHex only when LicCode is
            // empty.
            if (!GlobalSysConfig.EncryptionKey.Equals(PinCode))
            {
                Lockscreen.Topmost = true;
                var close = new ClosePopupPlease();
                close.Height = 500;
                close.Width = 500;
                close.Opacity = 0.9;
                // The runtime type is compared by name, so a subclass of LoginViewModel takes the
                // else branch.
                if (Lockscreen.DataContext.GetType().Name.Equals("LoginViewModel"))
                {

                    // When the window's context is a LoginViewModel, its own Lockscreen's Login
                    // context is used.
                    close.DataContext = (Lockscreen.DataContext as LoginViewModel).Lockscreen.Login.DataContext;
                }
                else
                {
                    close.DataContext = Lockscreen.Login.DataContext;
                }
                close.Visibility = Visibility.Visible;

                close.clientHex.Visibility = Visibility.Collapsed;
                close.userCourseHex.Visibility = Visibility.Collapsed;
                close.clientHexOffline.Visibility = Visibility.Collapsed;
                close.userCourseHexOffline.Visibility = Visibility.Collapsed;
                close.masterClientKey.Visibility = Visibility.Collapsed;
                close.masterClientKeyOffline.Visibility = Visibility.Collapsed;

                close.cKey.Visibility = Visibility.Collapsed;
                close.cKeyOffline.Visibility = Visibility.Collapsed;


                close.tbGalneNorAccountId.Focus();
                // The PIN is cleared so it does not remain after the popup opens.
                PinCode = null;

                // The popup's context was read from the old Lockscreen.DataContext above, so it
                // must be taken before this line replaces that context with this model.
                Lockscreen.DataContext = this;

                // Maintenance hides stackpanel2467 and any other state shows it; a null panel is
                // left alone.
                switch (GlobalSysConfig.IsInMaintenance)
                {
                    case false:
                        if (stackpanel2467 != null) stackpanel2467.Visibility = Visibility.Visible;
                        break;

                    default:
                        if (stackpanel2467 != null) stackpanel2467.Visibility = Visibility.Collapsed;
                        break;
                }

                close.Show();
                return;
            }

            // Reached only when the PIN equals the encryption key; an unauthenticated terminal
            // still gets the popup, with clientHex as the one key field that can appear.
            if (!ApplicationData.Instance.Terminal.IsAuthenticated)
            {
                Lockscreen.Topmost = true;
                var close = new ClosePopupPlease();
                close.Height = 500;
                close.Width = 500;
                close.Opacity = 0.9;

                if (Lockscreen.DataContext.GetType().Name.Equals("LoginViewModel"))
                {
                    close.DataContext = (Lockscreen.DataContext as LoginViewModel).Lockscreen.Login.DataContext;
                }
                else
                {
                    close.DataContext = Lockscreen.Login.DataContext;
                }
                close.Visibility = Visibility.Visible;

                // For example, LicCode "" shows clientHex and any other text hides it; the cast
                // expects the popup's context to be a LoginViewModel.
                if(!(close.DataContext as LoginViewModel).LicCode.Equals(""))
                    close.clientHex.Visibility = Visibility.Collapsed;
                else
                    close.clientHex.Visibility = Visibility.Visible;

                close.cKey.Visibility = Visibility.Collapsed;
                close.userCourseHex.Visibility = Visibility.Collapsed;
                close.clientHexOffline.Visibility = Visibility.Collapsed;
                close.userCourseHexOffline.Visibility = Visibility.Collapsed;
                close.masterClientKey.Visibility = Visibility.Collapsed;
                close.masterClientKeyOffline.Visibility = Visibility.Collapsed;

                
                close.cKeyOffline.Visibility = Visibility.Collapsed;

                close.tbGalneNorAccountId.Focus();
                PinCode = null;

                Lockscreen.DataContext = this;

                switch (GlobalSysConfig.IsInMaintenance)
                {
                    case false:
                        if (stackpanel2467 != null) stackpanel2467.Visibility = Visibility.Visible;
                        break;

                    default:
                        if (stackpanel2467 != null) stackpanel2467.Visibility = Visibility.Collapsed;
                        break;
                }

                close.Show();


                return;
            }
            else if (ApplicationData.Instance.Terminal.TerminalCode != 0)
            {
                // An authenticated terminal with a nonzero TerminalCode only publishes the null
                // order change. A zero code first resets the lock screen user to null.
                EventAggregator.GetEvent<SelectedOrderChanged>().Publish(null);
            }
            else
            {
                ApplicationData.Instance.OrderViewModel.SetAndSwitchLockScreenUser2(null);
                EventAggregator.GetEvent<SelectedOrderChanged>().Publish(null);
            }
        }
        /// <summary>
        /// Deserialisation runs before switching to the UI thread; only status 1 with a valid
        /// record logs the user in.
        /// </summary>
        private async void OnUniquePinResponse(IRestResponse xx)
        {
            UniquePinModel2 Model;
            try
            {
                // A JsonException leaves Model null, which sends the reply to the failure branch
                // below.
                Model = JsonConvert.DeserializeObject<UniquePinModel2>(xx.Content);
            }
            catch (JsonException)
            {
                Model = null;
            }

            // The UI changes are queued on the application dispatcher, which owns the lock screen
            // controls, and the method awaits that operation.
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Model != null && Model.Status == 1)
                {
                    if (Model.record.Valid)
                    {
                        // A valid record closes any open lock screen, makes the returned user the
                        // lock screen user and publishes a null order change.
                        if (Lockscreen != null) Lockscreen.Close();
                        ApplicationData.Instance.OrderViewModel.SetAndSwitchLockScreenUser2(Model.record.User);
                        EventAggregator.GetEvent<SelectedOrderChanged>().Publish(null);
                    }
                    else
                    {
                        // Login is enabled on both failure paths before the message box blocks, so
                        // another PIN can be entered.
                        Lockscreen.Login.IsEnabled = true;
                        System.Windows.Forms.MessageBox.Show(Model.Message, "Greenlink POS", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                }
                else
                {
                    Lockscreen.Login.IsEnabled = true;
                    // A null model still shows the message box, with an empty message.
                    if (System.Windows.Forms.MessageBox.Show(Model?.Message, "Greenlink POS", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.OK)
                    {
                        // The PIN pad is cleared through the lock screen's own handler only after
                        // OK; the invalid-record path leaves the PIN as typed.
                        Lockscreen.ClearBtn_Click(null, null);
                    }
                }
            }));
        }
        /// <summary>
        /// Append adds the digit; otherwise the PIN becomes param without its last character, so
        /// "123" becomes "12" and a single character becomes empty.
        /// </summary>
        private void UpdatePin(string param, bool append = true)
        {
            // The logo background is reapplied to whichever panel is visible on each keypress.
            if (Lockscreen.Admittance.Visibility == Visibility.Visible) Lockscreen.bgAdmittance.Background = new ImageBrush(ImageFromBuffer((Application.Current.FindResource("Logo_Large") as ImageSource)));
            else  Lockscreen.bgBackground.Background = new ImageBrush(ImageFromBuffer((Application.Current.FindResource("Logo_Large") as ImageSource)));

            // A null PinCode starts as empty, so the first digit "5" yields "5".
            if (append)
            {
                if (PinCode == null) PinCode = "";
                PinCode += param;
            }
            else
            {
                // A null param leaves PinCode unchanged. Otherwise the result depends only on
                // param, which is why CancelSelect and AuthenticateUser pass PinCode itself.
                if (param == null) return;
                if (PinCode == null) PinCode = "";
                PinCode = param?.Length > 1 ? param?.Substring(0, param.Length - 1) : "";
            }
        }
    }
}
