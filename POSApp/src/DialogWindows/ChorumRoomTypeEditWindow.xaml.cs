/*
 * Edits the room type object that is passed in as the window's DataContext. Save sends that
 * object's Id and Description to the server and closes the window with a true DialogResult when
 * the reply reports Status 1. The upload handler reads a chosen image file and posts its bytes for
 * the same room type. Both server calls answer through callbacks, and their OK and error branches
 * do their UI work on the dispatcher. A successful upload only stores the returned URL on the
 * in-memory room type, and Save never sends that URL.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ChorumRoomTypeEditWindow.xaml
    /// </summary>
    public partial class ChorumRoomTypeEditWindow : Window
    {
        public ChorumRoomTypeEditWindow(object roomType)
        {
            InitializeComponent();
            // Save_Click and UploadImageButton_Click both read this back as RoomTypeInfo, so
            // callers should pass that type.
            this.DataContext = roomType;
        }

        public void Save_Click(object sender, RoutedEventArgs e)
        {
            // Null-conditional chain, so a missing course or club sends a null club id rather than
            // throwing here.
            long? clubId = ApplicationData.Instance?.SelectedCourse?.Club?.ClubId;
            RoomTypeInfo editedRoomType = this.DataContext as RoomTypeInfo;
            POSDataAccess.UpdateRoomTypeDesc(clubId, editedRoomType.Id, editedRoomType.Description, (xx) =>
            {
                // A 401 reply shows an alert and leaves the window open, without parsing any body.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    AlertManager.ShowAlert("UnAutherized", null, 2000);
                    return;
                }

                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Expects a JSON body with Status and Message tokens. Status is parsed
                        // from its string form, so a reply such as Status 1 becomes 1L.
                        var jsonObject = JObject.Parse(xx.Content);
                        var status = long.Parse(((JValue)jsonObject.SelectToken("Status")).ToString());
                        var message = ((JValue)jsonObject.SelectToken("Message")).ToString();
                        // Status 1 gives a short self-closing alert. Any other value shows a
                        // blocking box with the server's message and keeps the dialog open for
                        // another try.
                        if (status == 1)
                        {
                            AlertManager.ShowAlert(message, null, 2000);
                        }
                        else
                        {
                            MessageBox.Show(message, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                        // Only on success does the dialog close with true, which tells the opener
                        // the description was saved.
                        if (status == 1)
                        {
                            this.DialogResult = true;
                            Close();
                        }
                    }));
                }
                else
                {
                    // Every other status, such as 500, shows a generic failure and keeps the edits
                    // in the window.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("Save failed. Please try again.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }));
                }
            });
        }

        /// <summary>
        /// Handles the click event of the Cancel button
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void UploadImageButton_Click(object sender, RoutedEventArgs e)
        {
            var roomType = this.DataContext as RoomTypeInfo;
            if (roomType == null) return;

            long? clubId = ApplicationData.Instance?.SelectedCourse?.Club?.ClubId;
            // Stops before the file picker opens when no club is selected or its id is 0.
            if (!clubId.HasValue || clubId.Value == 0)
            {
                MessageBox.Show("No club selected.", "Upload Image", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            var dlg = new OpenFileDialog
            {
                Filter = "Image files (*.jpg;*.jpeg;*.png;*.gif;*.bmp)|*.jpg;*.jpeg;*.png;*.gif;*.bmp|All files (*.*)|*.*",
                Title = "Select image to upload"
            };

            // ShowDialog returns a nullable bool, so both cancel (false) and null count as no file
            // chosen.
            if (dlg.ShowDialog() != true)
                return;

            string filePath = dlg.FileName;
            byte[] fileBytes;
            try
            {
                // Reads the whole file into memory. Read errors such as a locked or missing file
                // are reported, and the upload is never started.
                fileBytes = System.IO.File.ReadAllBytes(filePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not read file: " + ex.Message, "Upload Image", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Disable button while uploading
            UploadImageButton.IsEnabled = false;

            POSApp.Data.Repository.POSDataAccess.UploadRoomTypeImage(clubId, roomType.Id, fileBytes, (response) =>
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Re-enables the button first, so every reply path, including 401 and
                    // failures, leaves it usable again.
                    UploadImageButton.IsEnabled = true;

                    if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        MessageBox.Show("Unauthorized access.", "Upload Image", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(response.Content);
                        // Success needs Status 1 and a Record with FileStorage. Status 1 without
                        // FileStorage falls to the warning below.
                        if (obj != null && obj.Status == 1)
                        {
                            // Extract URL from record.FileStorage.URL and set roomType.ImageUrl.
                            if (obj.Record != null && obj.Record.FileStorage != null)
                            {
                                roomType.ImageUrl = obj.Record.FileStorage.URL;
                                POSApp.Common.AlertManager.ShowAlert("Image uploaded successfully.", null, 2000);
                            }
                            else
                            {
                                MessageBox.Show(obj.Message ?? "Upload failed.", "Upload Image", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                        else
                        {
                            // obj may be null when the body does not deserialize, hence the
                            // null-conditional and the fallback text.
                            MessageBox.Show(obj?.Message ?? "Upload failed.", "Upload Image", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Upload failed. Please try again.", "Upload Image", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }));
            });
        }
    }
}
