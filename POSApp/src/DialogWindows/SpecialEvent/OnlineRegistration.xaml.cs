/*
 * Holds one event's online registration setting. On load it fetches the setting for the event id
 * kept in ApplicationData, fills a two-choice strategy combo box and shows a registration link.
 * The save button posts the chosen strategy back to the server. A separate button reads a local
 * image file and uploads it as the event's banner. Each server call goes through POSDataAccess
 * with a callback, and every status branch of those callbacks hides BusyIndicator, which the
 * caller made visible before sending the request. GetData and SaveData share SetValuesToControls,
 * so a loaded record and a saved record update the combo box and link the same way.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace POSApp.DialogWindows.SpecialEvent
{
    using Common;
    using Data;
    using Models;
    using Newtonsoft.Json;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.EventManager;
    using POSApp.Data.Repository;
    using RestSharp;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Interaction logic for OnlineRegistration.xaml
    /// </summary>
    public partial class OnlineRegistration : UserControl
    {
        public OnlineRegistration()
        {
            this.InitializeComponent();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {

          
        }

        /// <summary>
        /// Filters typed characters for a decimal field by testing the text as it would look with
        /// the new characters placed at the caret. For example, with "12" and the caret at the end,
        /// "." gives "12.", which matches the second pattern, so the input is accepted. A second
        /// "." gives "12..", which fails both patterns, so Handled becomes true and WPF drops the
        /// keystroke. The first pattern lets a value such as ".5" start with the point.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        /// <summary>
        /// Same caret-insert check as NumberValidationTextBox, but only digits may appear, so "4a"
        /// or "4." is rejected. At least one digit must be present after the insert.
        /// </summary>
        private void OnlyNumbers(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[0-9]+$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        /// <summary>
        /// Builds the request from the shared ApplicationData selection: the club of the selected
        /// course and the current event id. If no strategy is chosen, the null-conditional chain
        /// leaves RegistrationStartegy null instead of throwing.
        /// </summary>
        private void btnSaveEvent_Click(object sender, RoutedEventArgs e)
        {
            var item = new EventOnlineRegistrationSetting()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                EventId = ApplicationData.Instance.CurrentSelectedEventId,
                RegistrationStartegy = RegistrationStartegy?.SelectedValue?.ToString()
            };
            SaveData(item);
        }

        /// <summary>
        /// Backing list for the strategy combo box; it is replaced by PopulateCombobox on every
        /// load.
        /// </summary>
        ObservableCollection<string> RegistrationStartegyData;

        /// <summary>
        /// GetData only sends the request. Its results reach the controls through
        /// Dispatcher.BeginInvoke, which runs only after this handler returns. So the items from
        /// PopulateCombobox are already in place when SetValuesToControls selects one.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            GetData();
            PopulateCombobox();
        }
        /// <summary>
        /// The strategy stored on the server must equal one of these two strings exactly, or
        /// SetValuesToControls leaves the combo box with no selection.
        /// </summary>
        private void PopulateCombobox()
        {
            RegistrationStartegyData = new ObservableCollection<string>();
            RegistrationStartegyData.Add("Single Fee Online Event");
            RegistrationStartegyData.Add("Multiple Fee Online Event");
            RegistrationStartegy.ItemsSource = RegistrationStartegyData;
        }
        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            // Link.Content is only set once a setting has loaded or saved; before that it is null
            // and nothing is copied.
            if (Link.Content != null)
            {
                Clipboard.SetText(Link.Content.ToString());
            }
        }
        /// <summary>
        /// Reads the chosen file fully into memory, checks its size against the limit in
        /// ApplicationData, then uploads the bytes for the current event. ShowDialog returns a
        /// nullable bool, so only an explicit true continues; cancelling gives false.
        /// </summary>
        private void UploadImageButton_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            Nullable<bool> result = dialog.ShowDialog();

            

            if (result == true)
            {
                string fileName = dialog.FileName;
                try
                {
                    using (System.IO.FileStream fileStream = System.IO.File.OpenRead(fileName))
                    {
                        byte[] fileContent = new byte[fileStream.Length];
                        fileStream.Read(fileContent, 0, System.Convert.ToInt32(fileStream.Length));
                        // Converts the file length and the configured limit with CommonFunctions
                        // before comparing them. An oversized file shows a message and returns,
                        // and the using block still disposes the stream.
                        var downloadSize = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fileStream.Length));
                        var maxAllowedContentLength = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                        if (downloadSize > maxAllowedContentLength)
                        {

                            MessageBox.Show("File size must " + maxAllowedContentLength.ToString() + " MB or below ");
                            return;
                        }
                        fileStream.Close();

                        string fileExtension = System.IO.Path.GetExtension(fileName);
                        // Sends the base name and the extension as separate arguments to the
                        // upload call.
                        string fileNameWithExtension = System.IO.Path.GetFileNameWithoutExtension(fileName);
                        // With no selected course or no positive event id, the method stops
                        // silently after reading the file and sends nothing.
                        if (ApplicationData.Instance.SelectedCourse == null)
                        {
                            return;
                        }
                        if (ApplicationData.Instance.CurrentSelectedEventId > 0)
                        {
                            // The indicator is shown only once an upload actually starts, so none
                            // of the early returns leave it visible.
                            BusyIndicator.Visibility = Visibility.Visible;

                            // The callback may run off the UI thread, so every branch hides
                            // BusyIndicator through the dispatcher.
                            POSDataAccess.UploadEventOnlineRegistrationImage(ApplicationData.Instance.CurrentSelectedEventId, "OnlineRegistrationEventBanner", fileExtension, fileNameWithExtension, fileContent, (xx) =>
                            {
                                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                                {
                                    // This branch shows a message and hides the busy indicator.
                                    MessageBox.Show("Unauthorized access!");
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        BusyIndicator.Visibility = Visibility.Hidden;
                                    }));
                                }
                                else
                                {
                                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            // Status 1 in the response body means success, as in
                                            // GetData and SaveData. A null body or any other
                                            // status is reported as a server-side failure.
                                            RootObject rootObject = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                                            if (rootObject != null && rootObject.Status == 1)
                                            {
                                                AlertManager.ShowAlert("Picture / Logo Uploaded.", null, 2000);
                                                BusyIndicator.Visibility = Visibility.Hidden;
                                            }
                                            else
                                            {
                                                MessageBox.Show("Something went wrong to server end.");
                                                BusyIndicator.Visibility = Visibility.Hidden;
                                            }
                                        }));
                                    }
                                    else
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            MessageBox.Show("Something went wrong");
                                            BusyIndicator.Visibility = Visibility.Hidden;
                                        }));
                                    }
                                }
                            });
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Catches errors from opening or reading the file and from starting the
                    // upload. Work queued on the dispatcher, such as the JSON parsing, runs after
                    // this handler returns and is not covered by this catch.
                    MessageBox.Show(ex.Message);
                }
            }
           
        }

        /// <summary>
        /// Loads the stored setting for CurrentSelectedEventId. Unauthorized, OK and other statuses
        /// each show their own outcome and hide the busy indicator.
        /// </summary>
        private void GetData()
        {
            BusyIndicator.Visibility = Visibility.Visible;
            POSDataAccess.GetEventOnlineRegistrationSetting(ApplicationData.Instance.CurrentSelectedEventId, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("Error in loading data");
                        BusyIndicator.Visibility = Visibility.Hidden;
                    }));
                }
                else
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            EventOnlineRegistrationSettingResponse response = JsonConvert.DeserializeObject<EventOnlineRegistrationSettingResponse>(xx.Content);
                            // Only Status 1 updates the controls, and only when a Record is
                            // present. With no Record, the combo box and link keep their current
                            // values.
                            if (response.Status == 1)
                            {
                                if (response?.Record != null)
                                {
                                    SetValuesToControls(response.Record);
                                }
                            }
                            else
                            {
                                // Called from inside a dispatcher action, this queues the message
                                // behind the current action. The indicator is therefore hidden
                                // before the message box appears.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBox.Show(response.Message);
                                }));
                            }
                            BusyIndicator.Visibility = Visibility.Hidden;
                        }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("Something went wrong while retrieving the setting");
                            BusyIndicator.Visibility = Visibility.Hidden;
                        }));
                    }
                }
            });
        }
        /// <summary>
        /// Shared by GetData and SaveData. The link text combines the configured client key with
        /// the record's EventId; for event 42, the segment before "registration" is 42.
        /// </summary>
        private void SetValuesToControls(EventOnlineRegistrationSetting data)
        {
            string clientKey = Config.RestConfig.ClientKey;
            RegistrationStartegy.SelectedValue = data.RegistrationStartegy;
            Link.Content = string.Format("https://iframes-{0}.clubportal.example/onlineevent/{1}/registration", clientKey, data.EventId);
        }

        /// <summary>
        /// Posts the setting and, on success, refreshes the controls from the returned record, so
        /// the link reflects the saved event.
        /// </summary>
        private void SaveData(EventOnlineRegistrationSetting request)
        {
            BusyIndicator.Visibility = Visibility.Visible;

            POSDataAccess.SaveEventOnlineRegistrationSetting(request, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // This branch hides the busy indicator for an unauthorized reply.
                        MessageBox.Show("Error in setting loading");
                        BusyIndicator.Visibility = Visibility.Hidden;
                    }));
                }
                else
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            EventOnlineRegistrationSettingResponse response = JsonConvert.DeserializeObject<EventOnlineRegistrationSettingResponse>(xx.Content);
                            if (response.Status == 1)
                            {
                                if (response?.Record != null)
                                {
                                    SetValuesToControls(response.Record);
                                }
                                // Queued behind the current dispatcher action, so the alert with
                                // the server's message shows after BusyIndicator is hidden.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    AlertManager.ShowAlert(response.Message, null, 2000);
                                }));
                            }
                            else
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBox.Show(response.Message);
                                }));
                            }
                            BusyIndicator.Visibility = Visibility.Hidden;
                        }));
                    }
                    else
                    {
                        // Marshalled through the dispatcher like the OK branch.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            MessageBox.Show("Something went wrong while the saving setting");
                            BusyIndicator.Visibility = Visibility.Hidden;
                        }));
                    }
                }
            });

        }
    }

}
