/*
 * Fetches a golf league event's check-ins, event golfers, messages, attachments and ledger entries
 * from the server and fills the ObservableCollections the view binds to. It also handles adding,
 * editing and deleting golfers and attachments, file downloads, a roster export to Excel and
 * voucher adjustments. Server calls go through POSDataAccess with callbacks that check for 401 and
 * call LogoutonUnAuthorizedAccess, and on 200 deserialize the JSON and mostly update the UI
 * through Application.Current.Dispatcher.BeginInvoke. Paging state lives in shared members:
 * CurrentPage1/TotalPages1 for check-ins, CurrentPage2/TotalPages2 for golfers, and
 * CurrentPage/TotalPages for messages, with IsAllDataLoaded shared by check-ins and golfers. Each
 * Load method resets that state and empties its collection first, because the Get and Next methods
 * only append.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using POSApp.Behaviours;
using POSApp.Events;
using POSApp.Models;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.DialogWindows;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Views;
using PusherClient;
using RestSharp;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.EventManager
{
    public partial class AddGolfLeaguePopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {

        /// <summary>
        /// Starts the check-in list over at page 1 with empty collections and then fetches.
        /// GetGolfLeagueCheckins only appends, so without this reset rows from an earlier load
        /// would stay in the list.
        /// </summary>
        private void LoadGolfLeagueCheckins()
        {
            _currentPage1 = 1;
            // Clearing the flag lets LoadNextGolfLeagueCheckins send requests again after an
            // earlier load reached the last page.
            IsAllDataLoaded = false;
            ColumnHeaderFeeTypes = new ObservableCollection<GolfLeagueEditResponse.GolfleagueFeeType>();
            GolfLeagueCheckinsData = new ObservableCollection<GolfLeagueCheckinsResponse.GolfLeagueCheckinsDetails>();
            GetGolfLeagueCheckins();
        }

        /// <summary>
        /// Gets the list of GolfLeagueCheckins in the current course on each scroll
        /// </summary>
        public void GetGolfLeagueCheckins()
        {
            // Sends the club of the selected course, the event ID, pageSize1 and CurrentPage1 as
            // the query. The callback may run off the UI thread, which is why the collection work
            // below goes through the dispatcher.
            POSDataAccess.GetGolfLeagueCheckinsList(new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, golfLeagueId = Eventobj.ID, pageSize = pageSize1, page = CurrentPage1 },
                 response =>
                 {
                     // On 401 the user is logged out and the rest of the callback, including the
                     // IsBusy reset, is skipped.
                     if (response.StatusCode == HttpStatusCode.Unauthorized)
                     {
                         LogoutonUnAuthorizedAccess();
                         return;
                     }

                     if (response.StatusCode == HttpStatusCode.OK)
                     {
                         // GolfLeagueCheckinsData is bound to the view, so rows are added on the
                         // dispatcher thread rather than on the thread the callback runs on.
                         Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                         {
                             IsBusy = false;
                             GolfLeagueCheckinsResponse result = JsonConvert.DeserializeObject<GolfLeagueCheckinsResponse>(response.Content);
                             if (result.Record.GolfLeagueCheckins != null)
                             {

                                 foreach (var x in result.Record.GolfLeagueCheckins)
                                 {
                                     // Total is filled from GetCheckinTotal as a string.
                                     // CheckinDate is parsed and rewritten in place as a two-digit
                                     // day, the full month name, a space and comma, and a
                                     // four-digit year. Each row's date is parsed only once, when
                                     // it arrives from the server.
                                     x.Total = x.GetCheckinTotal().ToString();
                                     x.CheckinDate = Convert.ToDateTime(x.CheckinDate).ToString("dd MMMM , yyyy");
                                     GolfLeagueCheckinsData.Add(x);
                                 }

                             }
                             // The page count and page number come back from the server, and the
                             // page number is written to both currentPage1 and CurrentPage1. The
                             // next scroll request uses whatever CurrentPage1 then holds.
                             TotalPages1 = result.Record.TotalPages;
                             this.currentPage1 = CurrentPage1 = result.Record.Page;
                             this.GolfLeagueCheckinsCount = "Total Checkin : " + result.Record.TotalCheckins.ToString();
                             // The not-found text is set only when no rows have been loaded at
                             // all, and nothing here clears it again.
                             if (GolfLeagueCheckinsData.Count() == 0)
                             {
                                 GolfLeagueCheckinsCountzero = "Record Not Found......";
                             }
                         }));
                     }
                     else
                     {
                         // Any status other than 200 or 401 shows the transport's ErrorMessage.
                         MessageBox.Show(response.ErrorMessage);
                     }
                 });
        }

        /// <summary>
        /// Load next Page Call when GolfLeagueCheckins list scroll bar reaches the end
        /// </summary>
        public void LoadNextGolfLeagueCheckins()
        {
            // Once IsAllDataLoaded is true, further scroll calls do nothing until
            // LoadGolfLeagueCheckins clears the flag. The request is the same as in
            // GetGolfLeagueCheckins and uses CurrentPage1 as it stands.
            if (!IsAllDataLoaded)
                POSDataAccess.GetGolfLeagueCheckinsList(new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, golfLeagueId = Eventobj.ID, pageSize = pageSize1, page = CurrentPage1 },
               response =>
               {
                   if (response.StatusCode == HttpStatusCode.Unauthorized)
                   {
                       LogoutonUnAuthorizedAccess();
                       return;
                   }

                   if (response.StatusCode == HttpStatusCode.OK)
                   {
                       Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                       {
                           IsBusy = false;
                           GolfLeagueCheckinsResponse result = JsonConvert.DeserializeObject<GolfLeagueCheckinsResponse>(response.Content);
                           if (result.Record.GolfLeagueCheckins != null)
                           {

                               foreach (var x in result.Record.GolfLeagueCheckins)
                               {
                                   x.Total = x.GetCheckinTotal().ToString();
                                   x.CheckinDate = Convert.ToDateTime(x.CheckinDate).ToString("dd MMMM , yyyy");
                                   GolfLeagueCheckinsData.Add(x);
                               }

                           }
                           TotalPages1 = result.Record.TotalPages;
                           this.currentPage1 = CurrentPage1 = result.Record.Page;
                           this.GolfLeagueCheckinsCount = "Total Checkin : " + result.Record.TotalCheckins.ToString();
                           if (GolfLeagueCheckinsData.Count() == 0)
                           {
                               GolfLeagueCheckinsCountzero = "Record Not Found......";
                           }
                           // The last page is detected when the server's page number equals its
                           // page count. For example, with TotalPages 3 and Page 3 the flag is set
                           // and scrolling stops fetching.
                           if (result.Record.TotalPages == result.Record.Page)
                           {
                               IsAllDataLoaded = true;

                           }
                       }));
                   }
                   else
                   {
                       MessageBox.Show(response.ErrorMessage);
                   }
               });
        }
        /// <summary>
        /// Restarts the golfer list at page 1 with an empty collection. It clears the same
        /// IsAllDataLoaded flag that the check-in list uses.
        /// </summary>
        public void LoadEventGolfers()
        {
            CurrentPage2 = 1;
            IsAllDataLoaded = false;
            EventGolfersData = new ObservableCollection<EventGolfer>();
            GetEventGolfers();
        }

        /// <summary>
        /// To get list of event Golfers and invoke appropriate functions to render elements
        /// </summary>
        public void GetEventGolfers()
        {
            // The call takes positional arguments: the selected course's ID (not the club ID), the
            // event ID, CurrentPage2, and pageSize1, which is the same page size the check-ins
            // use.
            POSDataAccess.GetEventGolfersList(ApplicationData.Instance.SelectedCourse.ID, Eventobj.ID, CurrentPage2, pageSize1,
                 response =>
                 {
                     if (response.StatusCode == HttpStatusCode.Unauthorized)
                     {
                         LogoutonUnAuthorizedAccess();
                         return;
                     }

                     if (response.StatusCode == HttpStatusCode.OK)
                     {
                         Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                         {
                             IsBusy = false;
                             EventGolfersResponseBody result = JsonConvert.DeserializeObject<EventGolfersResponseBody>(response.Content);
                             // Rows are appended only when the page has records. An empty page
                             // leaves the existing list as it is.
                             if (result.Record.Count != 0)
                             {
                                 EventGolfersData.AddRange(result.Record);
                             }
                             TotalPages2 = result.TotalPages;
                             CurrentPage2 = result.Page;
                             this.EventGolfersCount = "Total Event Golfer : " + result.TotalRecords.ToString();
                             // With no rows loaded, the status text says nothing was found and the
                             // callback returns with IsAllDataLoaded still false. Otherwise the
                             // status is cleared.
                             if (EventGolfersData.Count() == 0)
                             {
                                 EventGolfersDataStatus = "Record Not Found......";
                                 return;
                             }
                             EventGolfersDataStatus = "";
                             // The flag is set after any response that leaves rows in the list,
                             // whatever TotalPages2 holds.
                             IsAllDataLoaded = true;
                         }));
                     }
                     else
                     {
                         MessageBox.Show(response.ErrorMessage);
                     }
                 });
        }


        /// <summary>
        /// Event triggers when Add Event Golfer button is clicked in Event Golfers details
        /// Opens add Event Golfers window and refreshes the list after adding new Event Golfer
        /// </summary>
        /// <param name="eventGolfer"></param>
        private void OnAddNewEventGolfer(EventGolfer eventGolfer)
        {
            try
            {
                // Opens the golfer dialog modally with the event, the golfer passed in and the
                // shared EventAggregator. Only the title differs from the edit path.
                AddEventGolferPopupView AddEventGolferPopupView = new AddEventGolferPopupView(Eventobj, eventGolfer, EventAggregator);
                AddEventGolferPopupView.viewModel.ScreenTitle = "ADD EVENT GOLFER";
                bool? result = AddEventGolferPopupView.ShowDialog();
                // A true dialog result skips the refresh. On false, the list reloads from page 1
                // when the dialog's own view model reports IsAllDataLoaded as anything but false.
                if (result == false)
                {
                    if (AddEventGolferPopupView.viewModel.IsAllDataLoaded != false)
                    {
                        LoadEventGolfers();
                    }
                }

            }
            catch (Exception ex)
            {

                // Exceptions raised while building or showing the dialog are passed to
                // HandleExceptionErrorMessage with true as its first argument.
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Opens AddEventGolferPopup with selected Event Golfer to edit and refreshes the list after editing
        /// </summary>
        /// <param name="eventGolfer"></param>
        private void OnEditEventGolfer(EventGolfer eventGolfer)
        {
            try
            {
                // Uses the same dialog and the same refresh rule as OnAddNewEventGolfer. The
                // golfer being edited is passed in, and the title changes to the edit text.
                AddEventGolferPopupView AddEventGolferPopupView = new AddEventGolferPopupView(Eventobj, eventGolfer, EventAggregator);
                AddEventGolferPopupView.viewModel.ScreenTitle = "EDIT EVENT GOLFER";
                bool? result = AddEventGolferPopupView.ShowDialog();
                if (result == false)
                {
                    if (AddEventGolferPopupView.viewModel.IsAllDataLoaded != false)
                    {
                        LoadEventGolfers();
                    }
                }
            }
            catch (Exception ex)
            {

                HandleExceptionErrorMessage(true, ex);
            }


        }


        /// <summary>
        /// To delete event Golfer and refresh Event Golfer  list
        /// </summary>
        /// <param name="eventGolfer"></param>
        private void OnDeleteEventGolfer(EventGolfer eventGolfer)
        {
            try
            {
                // The confirmation box defaults to No, so pressing Enter does not delete.
                MessageBoxResult result = MessageBox.Show("Are you sure you want to delete Golfer?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                if (result == MessageBoxResult.Yes)
                {

                    // Deletes by the selected course's ID and the golfer's Id. A 401 logs the user
                    // out, and any other status other than 200 shows the transport's ErrorMessage.
                    POSDataAccess.DeleteEventGolfer(ApplicationData.Instance.SelectedCourse.ID, eventGolfer.Id,
                    response =>
                    {

                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }

                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            IsBusy = false;
                            EventGolfersResponseBody deleteResult = JsonConvert.DeserializeObject<EventGolfersResponseBody>(response.Content);
                            // A Status of 1 reloads the golfer list from page 1. The server's
                            // Message is shown whether or not the delete succeeded.
                            if (deleteResult.Status == 1)
                            {
                                LoadEventGolfers();
                            }
                            AlertManager.ShowAlert(deleteResult.Message);
                        }
                        else
                        {
                            MessageBox.Show(response.ErrorMessage);
                        }

                    });

                }
            }
            catch (Exception ex)
            {

                HandleExceptionErrorMessage(true, ex);
            }
        }
        #region Event  Message Section 
        /// <summary>
        /// To add new comment for an event, sending user Id, commoment id and the comment
        /// </summary>
        public void OnAddComment()
        {
            // Send is disabled at the start so a second click cannot post the comment twice. Every
            // exit path below turns it back on.
            IsSendEnable = false;
            // Empty or whitespace-only comments are rejected before any server call, and leading
            // and trailing spaces are trimmed from the text that is sent.
            if (string.IsNullOrWhiteSpace(CommentForCommunication))
            {
                MessageBox.Show("Please enter your comment");
                IsSendEnable = true;
                return;
            }
            IsBusy = true;
            // The sender is the logged-in user's Id. The payload pairs it with the event ID under
            // the key createrUserId.
            User user = DataAccess.GetLoggedInUser();
            POSDataAccess.AddCommunicationMessageData(new { eventId = Eventobj.ID, createrUserId = user.Id, attribute = CommentForCommunication.Trim() },
                                            response =>
                                            {
                                                IsBusy = false;
                                                if (response.StatusCode == HttpStatusCode.Unauthorized)
                                                {
                                                    LogoutonUnAuthorizedAccess();
                                                    IsSendEnable = true;
                                                    return;
                                                }
                                                if (response.StatusCode == HttpStatusCode.OK)
                                                {                                                                                                                               
                                                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                                    {
                                                        // After a successful post the messages restart at
                                                        // page 1 with a new empty list. Because
                                                        // CommunicationListPopulate replaces an empty list
                                                        // instead of appending, the reload shows the new
                                                        // comment without duplicates.
                                                        CurrentPage = 1;
                                                        CommunicationList = new ObservableCollection<EventMessages>();
                                                        CommunicationListPopulate();
                                                        IsSendEnable = true;
                                                        CommentForCommunication = string.Empty;
                                                    }));

                                                }
                                                else
                                                {
                                                    // Failures other than 401 show a generic message,
                                                    // and the typed comment is kept so it can be sent
                                                    // again.
                                                    MessageBox.Show("Something went wrong");
                                                    IsSendEnable = true;
                                                }
                                            });
        }

        /// <summary>
        /// To get communication list for all available comments associated to an event
        /// </summary>
        public void CommunicationListPopulate()
        {
            // Requests page CurrentPage of the event's messages, 10 per page.
            IsBusy = true;
            POSDataAccess.GetEventCommunicationList(Eventobj.ID, CurrentPage, 10,
                            response =>
                            {
                                if (response.StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    LogoutonUnAuthorizedAccess();
                                    return;
                                }
                                if (response.StatusCode == HttpStatusCode.OK)
                                {

                                    // The JSON is deserialized on the callback's thread, and only
                                    // the collection work is handed to the dispatcher.
                                    CommunicationResponseBody result = JsonConvert.DeserializeObject<CommunicationResponseBody>(response.Content);                                    
                                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        IsBusy = false;
                                        // A null or empty list is replaced by this page. Otherwise
                                        // the page is appended, which is how GetNextPage builds up
                                        // a longer list.
                                        if (CommunicationList == null || CommunicationList.Count == 0)
                                            CommunicationList = new ObservableCollection<EventMessages>(result.Record.Communications);
                                        else
                                            CommunicationList.AddRange(result.Record.Communications);

                                        // Messages whose AdminUserId, as a string, equals the
                                        // logged-in user's Id are flagged IsUserLoginId. In the
                                        // second pass their CreatedAt is also converted with
                                        // TimeZone.CurrentTimeZone.ToLocalTime, while other users'
                                        // messages keep the time they arrived with.
                                        var userLoginId = DataAccess.GetLoggedInUser().Id;
                                        CommunicationList.Where(x => x.AdminUserId.ToString() == userLoginId).ToList().ForEach(x => x.IsUserLoginId = true);
                                        CommunicationList.Where(x => x.AdminUserId.ToString() == userLoginId).ToList().ForEach(x =>
                                        {
                                            x.IsUserLoginId = true;
                                            x.CreatedAt = TimeZone.CurrentTimeZone.ToLocalTime(Convert.ToDateTime(x.CreatedAt));
                                        });
                                    }));

                                    // TotalPages is set on the callback's thread, possibly before
                                    // the dispatched list update has run.
                                    TotalPages = result.TotalPages;
                                }
                                else
                                {
                                    MessageBox.Show("Something went wrong");
                                }
                            });
        }

        /// <summary>
        /// To Increment current page and get next sessiosn
        /// </summary>
        public void GetNextPage()
        {
            // Moves to the next page and appends it. For example, going from page 2 to page 3 adds
            // messages 21 to 30 to the list.
            CurrentPage += 1;
            CommunicationListPopulate();
        }
        #endregion Event Message Section End

        #region Event-Attachment-Section 

        /// <summary>
        /// Loading Attachments List
        /// </summary>
        public void LoadAttachmentsCollection()
        {
            // Attachments are not paged. Each call replaces EventAttachmentList with the full list
            // from the server, and nothing happens while Eventobj is null.
            try
            {
                if (Eventobj != null)
                {
                    IsBusy = true;
                    POSDataAccess.GetAttachmentEvent(Eventobj.ID,
                                                     response =>
                                                     {
                                                         if (response.StatusCode == HttpStatusCode.Unauthorized)
                                                         {
                                                             LogoutonUnAuthorizedAccess();
                                                             // On 401 the busy flag is also cleared, because the
                                                             // user is being logged out.
                                                             IsBusy = false;
                                                             return;
                                                         }

                                                         if (response.StatusCode == HttpStatusCode.OK)
                                                         {
                                                             EventAttachmentResponceBody Attachmentobj = JsonConvert.DeserializeObject<EventAttachmentResponceBody>(response.Content);
                                                             // A null parse result leaves the current list
                                                             // untouched.
                                                             if (Attachmentobj != null)
                                                             {
                                                                 EventAttachmentList = new ObservableCollection<EventAttachment>(Attachmentobj.Record);
                                                             }
                                                             IsBusy = false;
                                                         }
                                                         else
                                                         {
                                                             MessageBox.Show("Something went wrong");
                                                         }
                                                     });
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions thrown while starting the request and shows their message.
                MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Lets the user pick a file and uploads its bytes with the file extension and name as an attachment of the event
        /// </summary>
        private void OnAddAttachment()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // If the file dialog is cancelled, nothing happens.
            if (openFileDialog.ShowDialog() == true)
            {
                string selectedFilePath = openFileDialog.FileName;
                // SelectedPath shows the chosen file right away. It is cleared only after an
                // upload whose response parses successfully.
                SelectedPath = selectedFilePath;
                try
                {
                    using (FileStream fileStream = System.IO.File.OpenRead(selectedFilePath))
                    {

                        // The whole file is read into memory in one Read call. Convert.ToInt32
                        // throws for files longer than int.MaxValue bytes, and the catch below
                        // reports that error.
                        byte[] bytes = new byte[fileStream.Length];
                        fileStream.Read(bytes, 0, Convert.ToInt32(fileStream.Length));

                        // The file length goes through ConvertToMegaBytes and
                        // MaxAllowedContentLength through ConvertTokiloBytes. When the first is
                        // larger, the user gets a message and the method returns, and the using
                        // block still closes the stream.
                        decimal fileSize = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fileStream.Length));
                        decimal MaxSize = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                        if (fileSize > MaxSize)
                        {
                            MessageBox.Show("File size must " + MaxSize.ToString() + " MB or below ");
                            return;
                        }
                        // The stream is closed before the upload because the bytes are already in
                        // memory.
                        fileStream.Close();
                        string extension = Path.GetExtension(selectedFilePath);
                        POSApp.Data.DataModels.Record selectedRecord = ApplicationData.Instance.SelectedCourse;
                        // Without a selected course there is no club ID to upload under, so the
                        // method stops without a message.
                        if (selectedRecord == null)
                        {
                            return;
                        }
                        if (Eventobj != null)
                        {
                            // Busy is shown and Add is disabled for the length of the upload. Each
                            // response path below turns them back.
                            IsBusy = true;
                            IsEnabledAdd = false;
                            // Sends the club ID, the event ID, Eventobj.GolflerEventType and the
                            // file bytes. The extension comes from Path.GetExtension and includes
                            // the leading dot, and SafeFileName is the name without its directory.
                            POSDataAccess.AddEventAttachment(selectedRecord.Club.ClubId, Eventobj.ID, Eventobj.GolflerEventType, bytes,
                                  extension, openFileDialog.SafeFileName, response =>
                                  {
                                      if (response.StatusCode == HttpStatusCode.Unauthorized)
                                      {
                                          LogoutonUnAuthorizedAccess();
                                          IsEnabledAdd = true;
                                          IsBusy = false;
                                          return;
                                      }
                                      if (response.StatusCode == HttpStatusCode.OK)
                                      {
                                          Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                          {
                                              var r = JsonConvert.DeserializeObject<RootObject>(response.Content);
                                              // Only a parsed response refreshes the list;
                                              // otherwise the Add button is re-enabled and busy
                                              // is cleared.
                                              if (r != null)
                                              {
                                                  // The list is reloaded from the server rather than
                                                  // edited locally, so it shows whatever the server
                                                  // stored.
                                                  LoadAttachmentsCollection();
                                                  SelectedPath = string.Empty;
                                                  IsEnabledAdd = true;
                                                  IsBusy = false;
                                                  AlertManager.ShowAlert(r.Message);
                                              }
                                              else
                                              {
                                                  IsEnabledAdd = true;
                                                  IsBusy = false;
                                              }
                                          }));
                                      }
                                      else
                                      {
                                          MessageBox.Show("Something went wrong");
                                          IsEnabledAdd = true;
                                          IsBusy = false;
                                      }
                                  });
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }

            }
        }

        private void OnDeleteAttachment(object obj)
        {
            // The command parameter is cast with as, and its Id is read at once. An attachment
            // with Id 0 is skipped without asking.
            EventAttachment selectedAttachment = obj as EventAttachment;
            long attachmentId = selectedAttachment.Id;

            if (attachmentId != 0)
            {
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                // The club ID is read before the confirmation. Nothing is sent unless the user
                // answers Yes.
                if (MessageBox.Show("Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    try
                    {

                        IsBusy = true;

                        // The attachment ID comes first and the club ID second.
                        POSDataAccess.DeleteAttachmentEvent(attachmentId, clubId,
                        response =>
                        {
                            if (response.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                                isBusy = false;
                                return;
                            }

                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                // The response is parsed as a JObject, and its Message is shown
                                // after the attachment list reloads on the dispatcher.
                                var content = JObject.Parse(response.Content);
                                if (content != null)
                                {
                                    long status = long.Parse(content.SelectToken("Status").Value<JValue>().ToString());
                                    string Message = content.SelectToken("Message").Value<JValue>().ToString();
                                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        LoadAttachmentsCollection();
                                        AlertManager.ShowAlert(Message);
                                        IsBusy = false;
                                    }));
                                }
                            }
                            else
                            {
                                MessageBox.Show("Something went wrong");
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        private void OnDownloadAttachment(object obj)
        {
            // A parameter that is not an EventAttachment is ignored. An empty URL reports that the
            // download failed and does not open the save dialog.
            EventAttachment selectedAttachment = obj as EventAttachment;

            if (selectedAttachment != null)
            {
                if (String.IsNullOrEmpty(selectedAttachment.URL))
                {
                    HandleResponseMessage("Download not Successful...!");
                    return;
                }
                WebClient Client = new WebClient();
                Uri Download = new Uri(selectedAttachment.URL);
                // The save dialog suggests the stored file name and uses the attachment's
                // ContentType as the default extension, with a filter that shows all files.
                using (System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog())
                {
                    saveFileDialog.FileName = selectedAttachment.FileName;
                    saveFileDialog.DefaultExt = selectedAttachment.ContentType;
                    saveFileDialog.Filter = "All Files|*.*"; // Filter files
                    saveFileDialog.FilterIndex = 1;

                    if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        try
                        {
                            IsBusy = true;
                            int i = 1;
                            string originalFilePath = saveFileDialog.FileName;
                            string filenameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(originalFilePath);
                            string extension = System.IO.Path.GetExtension(originalFilePath);
                            string directory = System.IO.Path.GetDirectoryName(originalFilePath);

                            string newFilePath = originalFilePath;

                            // The chosen file is never overwritten. If report.pdf exists, the loop
                            // tries report(1).pdf, then report(2).pdf, and so on until it finds a
                            // free name in the same folder.
                            while (File.Exists(newFilePath))
                            {
                                string tempFileName = string.Format("{0}({1})", filenameWithoutExtension, i++);
                                newFilePath = System.IO.Path.Combine(directory, tempFileName + extension);
                            }

                            //Now newFilePath contains the new path name
                            Client.DownloadFileCompleted += (s, e) =>
                            {
                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    IsBusy = false;
                                    if (e.Error != null)
                                        MessageBox.Show(e.Error.Message);
                                    else if (!e.Cancelled)
                                        AlertManager.ShowAlert("File Downloaded Successfully ...!");
                                }));
                            };
                            // The download runs in the background and the method returns at once.
                            // IsBusy stays true until the completion handler clears it.
                            Client.DownloadFileAsync(Download, newFilePath);

                        }
                        catch (Exception msg)
                        {

                            MessageBox.Show(msg.Message);
                        }
                    }
                }

            }
        }

        #endregion Event Attachemnt Section End

        #region event  Emails Section
        /// <summary>
        /// MEF calls this once the imports are in place, so EventAggregator is available here. The
        /// subscription token is kept in UpdateCustomerSubscribeToken, and each profile published
        /// through UpdateCustomerEvent replaces CustomerProfileDetails.
        /// </summary>
        public void OnImportsSatisfied()
        {
            UpdateCustomerSubscribeToken = EventAggregator.GetEvent<UpdateCustomerEvent>().Subscribe((customerProfile) =>
            {
                CustomerProfileDetails = customerProfile;
            });
        }

        private void OnLeagueRosterExport()
        {
            // Shows the spinner and requests the roster for the selected course and the event.
            SpinnerVisibility = Visibility.Visible;
            //Get EventGolfers List
            POSDataAccess.GetLeagueRosterExport(ApplicationData.Instance.SelectedCourse.ID, Eventobj.ID,
                                        response =>
                                        {
                                            if (response.StatusCode == HttpStatusCode.Unauthorized)
                                            {
                                                LogoutonUnAuthorizedAccess();
                                                return;
                                            }

                                            if (response.StatusCode == HttpStatusCode.OK)
                                            {
                                                EventGolfersResponseBody respones = JsonConvert.DeserializeObject<EventGolfersResponseBody>(response.Content);
                                                // Only a Status of 1 leads to an export. Other
                                                // statuses in a 200 response end silently.
                                                if (respones.Status == 1)
                                                {
                                                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                                    {
                                                        SpinnerVisibility = Visibility.Visible;
                                                        if (respones.Record != null)
                                                        {
                                                            // Each golfer becomes one row, and the column order
                                                            // follows the anonymous type. GolferName comes from
                                                            // GF_Customer.FullName and FeeTypeTitle from
                                                            // GF_GolfleagueFeeType.Title, and the rows go
                                                            // through ConvertToDataTable into
                                                            // WriteDataTableToExcel.
                                                            ExcelUtility.WriteDataTableToExcel(respones.Record.Select(x => new { x.Id, x.EventId, x.CustomerID, x.FeeTypeID, GolferName = x.GF_Customer.FullName, FeeTypeTitle = x.GF_GolfleagueFeeType.Title, x.TaxPerGolfer, x.FeePrice, x.Total, x.Deposit, x.Applied, x.Liability, x.Outstandig }).ToList().ConvertToDataTable(), "Golf League Roster", "GolfLeagueRoster", "GolfLeagueRoster");

                                                        }
                                                        SpinnerVisibility = Visibility.Collapsed;
                                                    }));
                                                }

                                            }
                                            else
                                            {
                                                MessageBox.Show("Something went wrong");
                                            }
                                        });
            // This runs as soon as the request has been issued, not when the response arrives. The
            // dispatched callback shows the spinner again and collapses it once the workbook is
            // written.
            SpinnerVisibility = Visibility.Collapsed;
        }
        #endregion

        #region Ledger related methods

       
        private void OpenLedgerReceiptDetails(EventLedgerData eventLedger)
        {
            // Receipts open only when the application is set to show them. Otherwise the click
            // does nothing.
            if (ApplicationData.Instance.ShowReceipts != Visibility.Visible)
                return;

            // A ledger entry with an OrderId of 0 or less has no receipt to show, so the user gets
            // a message instead.
            if (eventLedger.OrderId > 0)
            {
                //View/Print Receipt window
                ReceiptPopupView receiptPopupView = new ReceiptPopupView(eventLedger.OrderId, EventAggregator);
                // The receipt window is owned by the league popup and shown modally, so it stays
                // above that popup.
                receiptPopupView.Owner = addgolfleaguepopview;
                receiptPopupView.ShowDialog();
            }
            else
            {
                MessageBox.Show("This Order does not associate Ledger.");
            }
        }

        

        /// <summary>
        /// Fetches the event's ledger entries and replaces EventLedgerList on the dispatcher. A
        /// null Record gives an empty list rather than keeping old entries.
        /// </summary>
        private void LoadEventLedgers()
        {
            POSDataAccess.GetEventLedgerDetails(Eventobj.ID,
                                        response =>
                                        {
                                            if (response.StatusCode == HttpStatusCode.Unauthorized)
                                            {
                                                LogoutonUnAuthorizedAccess();
                                                return;
                                            }

                                            if (response.StatusCode == HttpStatusCode.OK)
                                            {
                                                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                                {
                                                    EventLedgerResponseBody result = JsonConvert.DeserializeObject<EventLedgerResponseBody>(response.Content);
                                                    if (result.Record != null)
                                                    {
                                                        result.Record.ForEach(e =>
                                                        {
                                                            // A missing PaidAt is filled with DateTime.UtcNow
                                                            // before conversion, so an unpaid entry shows the
                                                            // current local time.
                                                            e.PaidAt = TimeZone.CurrentTimeZone.ToLocalTime(e.PaidAt ?? DateTime.UtcNow);
                                                        });
                                                        EventLedgerList = new ObservableCollection<EventLedgerData>(result.Record);
                                                    }
                                                    else
                                                        EventLedgerList = new ObservableCollection<EventLedgerData>();
                                                }));
                                            }
                                            else
                                            {
                                                // Statuses other than 200 and 401 are passed to
                                                // HandleResponseMessage with the transport's
                                                // ErrorMessage.
                                                this.HandleResponseMessage(response.ErrorMessage);
                                            }
                                        });
        }

        public void OnMakeVoucherAdjustment(object obj)
        {
            // Each call builds a new adjustment window owned by addGolfLeague. AfterSave is
            // subscribed before ShowDialog, so a save made while the dialog is open reloads the
            // ledger.
            this.eventAdjustmentWindow = new EventAdjustmentDialogWindow(EventAggregator, this.Eventobj);
            eventAdjustmentWindow.Owner = addGolfLeague;
            this.eventAdjustmentWindow.viewModel.AfterSave += EventAdjustment_AfterSave;
            this.eventAdjustmentWindow.ShowDialog();
        }

        public void EventAdjustment_AfterSave(object sender, EventArgs e)
        {
            // The ledger is fetched again after an adjustment is saved, so the list includes the
            // new entry.
            LoadEventLedgers();
        }

        #endregion
    }
}
