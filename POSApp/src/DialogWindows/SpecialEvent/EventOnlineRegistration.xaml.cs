/*
 * A user control that loads, edits and saves an event's online-registration settings and uploads
 * the event's banner image through POSDataAccess REST calls. On load, GetData fetches the settings
 * for ApplicationData.Instance.CurrentSelectedEventId, and SetValuesToControls fills the check
 * boxes, the limit, the image and the signup link. Saving gathers the same controls into an
 * EventOnlineRegistrationSetting, posts it, then refreshes the controls from the record returned.
 * Each call shows BusyIndicator first and hides it in the response callback, which routes its UI
 * work through the application dispatcher. The text-input handlers accept or reject typed
 * characters by checking what the whole text would become.
 */
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using POSApp.Models;
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Interaction logic for EventOnlineRegistration.xaml
    /// </summary>
    public partial class EventOnlineRegistration : UserControl
    {
        public EventOnlineRegistration()
        {
            InitializeComponent();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Checks the text as it would be after the typed characters are inserted at the caret, and
        /// cancels the input when that fails. Both alternatives allow at most one decimal point.
        /// Typing "." into "12" gives "12.", which matches, and ".5" matches too, while a second
        /// point as in "1.2." or any letter does not.
        /// </summary>
        private void NumberValidationTextBox(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        /// <summary>
        /// Uses the same caret-insertion check, but only digits pass, so a decimal point or a minus
        /// sign is rejected.
        /// </summary>
        private void OnlyNumbers(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[0-9]+$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void btnSaveEvent_Click(object sender, RoutedEventArgs e)
        {
            // A blank or non-numeric entry leaves maxRegistrant at 0, so the setting is saved with
            // a limit of 0 instead of being refused.
            int.TryParse(MaxRegistrantPerPlayer.Text, out int maxRegistrant);
            // The club comes from the selected course and the event from the current selection in
            // ApplicationData, so SelectedCourse must be set here or building the request throws.
            // The image is sent as the string form of EventImage.Source, or as null when no source
            // is set.
            EventOnlineRegistrationSetting request = new EventOnlineRegistrationSetting()
            {
                AvailableOnline = AvailableOnline.IsChecked.GetValueOrDefault(),
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                EventId = ApplicationData.Instance.CurrentSelectedEventId,
                EventImage = EventImage.Source?.ToString(),
                MaxRegistrantPerPlayer = maxRegistrant,
                OnlineSignupLink = OnlineSignupLink.IsChecked.GetValueOrDefault(),
                RequiresEmail = RequiresEmail.IsChecked.GetValueOrDefault(),
                RequiresFirstName = RequiresFirstName.IsChecked.GetValueOrDefault(),
                RequiresLastName = RequiresLastName.IsChecked.GetValueOrDefault(),
                RequiresPhoneNumber = RequiresPhoneNumber.IsChecked.GetValueOrDefault()
            };

            SaveData(request);
        }

        /// <summary>
        /// The settings are fetched each time the control is loaded, so showing it again reloads
        /// them from the server and replaces any unsaved edits.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            GetData();
        }

        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            // Link has no content until GetData has filled it in; nothing is copied before then.
            if (Link.Content != null)
            {
                Clipboard.SetText(Link.Content.ToString());
            }
        }

        private void UploadImageButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            
            // ShowDialog returns a nullable bool, and cancelling or closing the dialog gives
            // false, so nothing happens.
            if (dialog.ShowDialog() == true)
            {
                string fileName = dialog.FileName;
                try
                {
                    // Reads the whole file into memory with a single Read call sized to the file
                    // length, before any size check.
                    System.IO.FileStream fs = System.IO.File.OpenRead(fileName);
                    byte[] bytearray = new byte[fs.Length];
                    fs.Read(bytearray, 0, Convert.ToInt32(fs.Length));
                    decimal fileMBs = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fs.Length));
                    // The limit comes from ApplicationData.Instance.MaxAllowedContentLength
                    // through CommonFunctions.ConvertTokiloBytes, while the file size goes through
                    // ConvertToMegaBytes; the check below compares those two results.
                    decimal maxMBAllowed = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));

                    // A file over the limit is rejected with a message before any upload, and the
                    // stream is closed on this path as well.
                    if (fileMBs > maxMBAllowed)
                    {
                        fs.Close();
                        MessageBox.Show("File size must " + maxMBAllowed.ToString() + " MB or below ");
                        return;
                    }

                    fs.Close();

                    string fileExtension = System.IO.Path.GetExtension(fileName);
                    string fileNameWOExt = System.IO.Path.GetFileNameWithoutExtension(fileName);

                    // With no selected course, or with an event id of 0 or below, the method ends
                    // after validation and nothing is uploaded, without any message.
                    if (ApplicationData.Instance.SelectedCourse == null)
                        return;

                    if (ApplicationData.Instance.CurrentSelectedEventId > 0)
                    {
                        BusyIndicator.Visibility = Visibility.Visible;
                        // Uploads the bytes under the fixed category name
                        // "OnlineRegistrationEventBanner", with the file's name and extension sent
                        // separately. The callback handles Unauthorized, OK and every other
                        // status, and each status branch hides BusyIndicator.
                        POSDataAccess.UploadEventOnlineRegistrationImage
                            (
                                ApplicationData.Instance.CurrentSelectedEventId,
                                "OnlineRegistrationEventBanner",
                                fileExtension,
                                fileNameWOExt,
                                bytearray,
                                delegate (RestSharp.IRestResponse xx)
                                {
                                    // The callback is not marshalled here, so MessageBox runs on
                                    // whatever thread RestSharp calls back on; the busy indicator
                                    // is hidden through the dispatcher.
                                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                                    {
                                        // you are not allowed.
                                        MessageBox.Show("Unauthorized access!");
                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            BusyIndicator.Visibility = Visibility.Hidden;
                                        }));
                                        return;
                                    }
                                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                                    {
                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            var result = JsonConvert.DeserializeObject<RootObject>(xx.Content);

                                            // A Status of 1 means success: the storage URL in the
                                            // returned record becomes the new image, and a missing
                                            // Record or URL yields an empty image through
                                            // GetBitmapImageFromUrl.
                                            if (result != null && result.Status == 1)
                                            {
                                                // update the event image.
                                                EventImage.Source = GetBitmapImageFromUrl(result.Record?.FileStorage?.URL);
                                                AlertManager.ShowAlert("Picture / Logo Uploaded.");
                                                BusyIndicator.Visibility = Visibility.Hidden;
                                            }
                                            else
                                            {
                                                //Error
                                                MessageBox.Show("Something went wrong to server end.");
                                                BusyIndicator.Visibility = Visibility.Hidden;
                                            }
                                        }));
                                    }
                                    else
                                    {
                                        // These are marshalled to the UI thread through the dispatcher.
                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            MessageBox.Show("Something went wrong");
                                            BusyIndicator.Visibility = Visibility.Hidden;
                                        }));
                                    }
                                }
                            );
                    }
                }
                catch (Exception ed)
                {
                    // Shows the message of any exception raised while opening or reading the file,
                    // checking its size or starting the upload.
                    MessageBox.Show(ed.Message);
                }
            }
        }
        
        private void GetData()
        {
            // Fetches the settings for the current event. Every status branch of the callback
            // posts its work through the dispatcher and hides BusyIndicator there.
            BusyIndicator.Visibility = Visibility.Visible;
            POSDataAccess.GetEventOnlineRegistrationSetting
                (
                    ApplicationData.Instance.CurrentSelectedEventId,
                    delegate (RestSharp.IRestResponse xx)
                    {
                        if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBox.Show("Error in loading data");
                                BusyIndicator.Visibility = Visibility.Hidden;
                            }));
                        }
                        else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var response = JsonConvert.DeserializeObject<EventOnlineRegistrationSettingResponse>(xx.Content);
                             
                                if (response.Status == 1)
                                {
                                    // A success with no record leaves the controls as they are and
                                    // Link empty, which stops CopyButton_Click from copying
                                    // anything.
                                    if(response?.Record != null)
                                    {
                                        SetValuesToControls(response.Record);
                                    }
                                }
                                else
                                {
                                    // This runs while already inside a dispatcher action, so
                                    // BeginInvoke queues the message box behind the current
                                    // action: BusyIndicator is hidden first, and then the server's
                                    // message is shown.
                                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        MessageBox.Show(response.Message);
                                    }));
                                }
                                BusyIndicator.Visibility = Visibility.Hidden;
                            }));
                        }
                        else
                        {
                            // This is the callback thread, so BusyIndicator is touched through the
                            // dispatcher.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBox.Show("Something went wrong while retrieving the setting");
                                BusyIndicator.Visibility = Visibility.Hidden;
                            }));
                        }
                    }
                );
        }

        private void SetValuesToControls(EventOnlineRegistrationSetting data)
        {
            // Copies each setting onto its control and builds the signup link from
            // RestConfig.ClientKey and the record's own EventId, not from the current selection.
            var clubKey = RestConfig.ClientKey;
            AvailableOnline.IsChecked = data.AvailableOnline;
            MaxRegistrantPerPlayer.Text = data.MaxRegistrantPerPlayer.ToString();
            EventImage.Source = GetBitmapImageFromUrl(data.EventImage);
            RequiresFirstName.IsChecked = data.RequiresFirstName;
            RequiresLastName.IsChecked = data.RequiresLastName;
            RequiresEmail.IsChecked = data.RequiresEmail;
            RequiresPhoneNumber.IsChecked = data.RequiresPhoneNumber;
            OnlineSignupLink.IsChecked = data.OnlineSignupLink;
            // For example, client key "abc" and event 42 give a host beginning "iframes-abc" and
            // the path "/league/42/registration".
            Link.Content = $"https://iframes-{clubKey}.clubportal.example/league/{data.EventId}/registration";
        }

        private void SaveData(EventOnlineRegistrationSetting request)
        {
            BusyIndicator.Visibility = Visibility.Visible;
            // Posts the request. On OK with Status 1 the controls are refreshed and the server's
            // message is shown as an alert, on any other Status that message goes to a message
            // box, and any other HTTP status shows a generic error.
            POSDataAccess.SaveEventOnlineRegistrationSetting
                (
                    request,
                    delegate (RestSharp.IRestResponse xx)
                    {
                        if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBox.Show("Error in setting loading");
                                BusyIndicator.Visibility = Visibility.Hidden;
                            }));
                        }
                        else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var response = JsonConvert.DeserializeObject<EventOnlineRegistrationSettingResponse>(xx.Content);

                                if (response.Status == 1)
                                {
                                    if (response?.Record != null)
                                    {
                                        // After a successful save the controls are refilled from
                                        // the record the server returns, so they show the stored
                                        // values rather than only what was typed.
                                        SetValuesToControls(response.Record);
                                    }

                                    // Queued behind the current dispatcher action, so the alert
                                    // appears after BusyIndicator is hidden at the end of that
                                    // action.
                                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        AlertManager.ShowAlert(response.Message);
                                    }));
                                }
                                else
                                {
                                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        MessageBox.Show(response.Message);
                                    }));
                                }

                                BusyIndicator.Visibility = Visibility.Hidden;
                            }));
                        }
                        else
                        {
                            // This is marshalled from the callback thread through the dispatcher.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBox.Show("Something went wrong while the saving setting");
                                BusyIndicator.Visibility = Visibility.Hidden;
                            }));
                        }
                    }
                );
        }

        /// <summary>
        /// For a null, empty or whitespace URL, returns a BitmapImage with no source, so callers
        /// can assign the result straight to Image.Source. Otherwise the URL must be absolute, or
        /// the Uri constructor throws UriFormatException.
        /// </summary>
        private BitmapImage GetBitmapImageFromUrl(string url)
        {
            var bi = new BitmapImage();

            if (!string.IsNullOrWhiteSpace(url))
            {
                bi.BeginInit();
                bi.UriSource = new Uri(url, UriKind.Absolute);
                bi.EndInit();
            }

            return bi;
        }
    }
}
