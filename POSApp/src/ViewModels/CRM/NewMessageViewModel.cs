/*
 * Loads a paged list of message-center conversations for the selected club into the grid's
 * DataSource and keeps that list current from push notifications. ExecuteDataLoad requests a page,
 * appends the returned messages on the UI thread and re-subscribes the push handler. The push
 * handler then moves, replaces or inserts the row for the affected conversation. Opening a row
 * shows the customer popup on its chat tab, and when that popup reports an update the list reloads
 * from the first page. The clubId field is read once, when the instance is created, and decides
 * whether a pushed message counts as read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Windows;
using Microsoft.Practices.Prism;
using Newtonsoft.Json;
using static POSApp.Data.DataModels.ChatData;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Customers;
using POSApp.ViewModels.Report;
using Newtonsoft.Json.Linq;
using RestSharp;
using System.Net;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// NonShared gives each import its own instance, so each instance holds its own DataSource and
    /// its own push subscription.
    /// </summary>
    [Export(typeof(NewMessageViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NewMessageViewModel : DataGridViewModelBase
    {
        public System.Windows.Input.ICommand AddCustomerCommand { get; set; }

        public System.Windows.Input.ICommand DeleteCommand { get; set; }

        private int successCount;

        /// <summary>
        /// Raises change notification on every set, even when the value is unchanged.
        /// </summary>
        public int SuccessCount
        {
            get { return successCount; }
            set
            {
                successCount = value;
                RaisePropertyChanged("SuccessCount");
            }
        }


        private int failedCount;

        public int FailedCount
        {
            get { return failedCount; }
            set
            {
                failedCount = value;
                RaisePropertyChanged("FailedCount");
            }
        }

        /// <summary>
        /// Captured when the instance is created, so a later change of the selected course does not
        /// reach the push handler's read check, while ExecuteDataLoad reads ClubId again on every
        /// load.
        /// </summary>
        public long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

        [ImportingConstructor]
        public NewMessageViewModel()
        {
            InitCommand();
        }

        private void InitCommand()
        {

            isPaged = true;
        }

        /// <summary>
        /// When a column is getting sorted this method will set the reqed variable for 'Sorting' as per API calls
        /// </summary>
        public override void SetSortingAPIParamFromSelectedColumn(string columnName)
        {
            // Maps the grid's column header text to the API's sort field, for example "Email ID"
            // gives "Email"; a header that matches no branch leaves Sorting as it was.
            if (columnName == "CustomerID")
            {
                Sorting = "ID";
            }
            else if (columnName == "First Name")
            {
                Sorting = "FirstName";
            }
            else if (columnName == "Last Name")
            {
                Sorting = "LastName";
            }
            else if (columnName == "Email ID")
            {
                Sorting = "Email";
            }
            else if (columnName == "Contact No")
            {
                Sorting = "MobileNo";
            }
            else if (columnName == "MemberShip")
            {
                Sorting = "MemberShipId";
            }
        }

        public override void ExecuteDataLoad()
        {
            try
            {
                // Subscribes on every load, including each page load; the handler is removed first
                // so a push is handled once.
                PusherHandler.Instance.MessageReceived -= PusherHandler_OnMessagingCenterUpdate2;
                PusherHandler.Instance.MessageReceived += PusherHandler_OnMessagingCenterUpdate2;
                SpinnerVisibility = Visibility.Visible;
                // Every request asks for 25 rows, whatever page size was set before.
                pageSize = 25;

                // With no sort chosen yet, the list is ordered newest first.
                if (Sorting == string.Empty)
                {
                    Sorting = "Date";
                    Order = "Descending";
                }

                long clubGuid = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                // The callback runs when the response arrives, and the handle to the pending
                // request is kept in CurrentDataLoadRequestHandle.
                CurrentDataLoadRequestHandle = POSDataAccess.GetMessageCenterList(clubGuid, "GF_CourseInfo", clubGuid,
                    SearchText, pageToLoad, pageSize, async (x) =>
                    {
                        if (x.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (x.StatusCode == HttpStatusCode.OK)
                        {
                            string responseContent = x.Content;
                            MessagingCenter response = JsonConvert.DeserializeObject<MessagingCenter>(responseContent);

                            // DataSource is changed through the dispatcher so the bound grid is
                            // updated on the UI thread.
                            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // A Status other than 1 leaves the list unchanged, but the spinner
                                // is still hidden.
                                if (response.Status == 1)
                                {
                                    ObservableCollection<object> messages = new ObservableCollection<object>(response.Record.Messages);
                                    if (DataSource == null)
                                    {
                                        DataSource = new ObservableCollection<object>();
                                    }
                                    // Rows are appended, not replaced, so successive pages build
                                    // up in one list.
                                    DataSource.AddRange(messages);


                                    CurrentPage = response.Page;
                                    TotalPages = response.TotalPages;
                                }


                                ShowViewComponents();
                                SpinnerVisibility = Visibility.Collapsed;

                            }));
                        }
                        else
                        {
                            // Any status other than OK or Unauthorized hides the spinner and shows
                            // a generic message.
                            SpinnerVisibility = Visibility.Collapsed;
                            MessageBox.Show("Something went wrong");
                        }
                    });
            }
            catch (Exception exception)
            {
                // Only exceptions raised while issuing the request land here; the callback runs
                // later, outside this try block.
                MessageBox.Show(exception.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public override void OnViewEdit(object obj)
        {
            try
            {
                // The row is round-tripped through JSON so ConversationWithID can be read whatever
                // the row's runtime type is; a missing token makes the cast throw, which the catch
                // below reports.
                long conversationWithId = (long)JObject.Parse(JsonConvert.SerializeObject(obj)).SelectToken("ConversationWithID");
                AddCustomerPopUp customerPopUp = new AddCustomerPopUp(conversationWithId, EventAggregator) { Owner = Application.Current.MainWindow, viewModel = { IsMessageTabSelected = true }, ChatTab = {IsSelected=true} };
                // The handler is attached before ShowDialog so that updates made while the modal
                // popup is open trigger a reload.
                customerPopUp.viewModel.AfterUpdate += After_Update;
                customerPopUp.ShowDialog();



            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void After_Update(object sender, EventArgs e)
        {

            // Reloads from the first page with the current search and sort settings.
            LoadFirstPageWithCurrentParams();

        }


        /// <summary>
        /// Takes the first pushed message, removes the first row with the same ReceiverEntityId and
        /// puts the message at the top of the list.
        /// </summary>
        private void PusherHandler_OnMessagingCenterUpdate(dynamic data)
        {
            dynamic messages = data.payload.Messages;
            if (messages is JArray && messages.Count > 0)
            {
                var jsonString = JsonConvert.SerializeObject(messages[0]);
                Message newMessage = JsonConvert.DeserializeObject<Message>(jsonString);



                long clubGuid = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                // Marks the message unread unless its conversation is with the club itself.
                if (newMessage.ConversationWithID != clubGuid)
                {
                    newMessage.isRead = false;
                }

                // Find the index of the message to be updated
                int indexToUpdate = -1;
                for (int i = 0; i < DataSource.Count; i++)
                {
                    if (((dynamic)DataSource[i]).ReceiverEntityId == newMessage.ReceiverEntityId)
                    {
                        indexToUpdate = i;
                        break;
                    }
                }

                // Remove the old message if found
                if (indexToUpdate != -1)
                {
                    DataSource.RemoveAt(indexToUpdate);
                }

                // Add the new message at the front of the DataSource
                DataSource.Insert(0, newMessage);
            }
        }

        /// <summary>
        /// Merges the first pushed message into the list: one row is kept per ConversationWithID,
        /// and whether the row moves depends on isNewMessage.
        /// </summary>
        private void PusherHandler_OnMessagingCenterUpdate2(dynamic data)
        {
            // Parsing errors are only written to the console; errors inside the dispatcher
            // callback below are not caught by this block.
            try
            {
                dynamic messages = data.payload.Messages;
                if (messages != null)
                {
                    // Only the first element of the pushed Messages array is used.
                    var jsonString = messages[0].ToString();
                    dynamic newMessage = JsonConvert.DeserializeObject<Message>(jsonString);

                    // A message sent by this club is marked read, one from anyone else is marked
                    // unread.
                    if (newMessage.SenderEnitityId == clubId){
                        newMessage.isRead = true;
                    }
                    else{
                        newMessage.isRead = false;
                    }

                    // The list is changed through the dispatcher so the bound grid is updated on
                    // the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        int indexToUpdate = -1;
                        for (int i = 0; i < DataSource.Count; i++)
                        { 
                            // A conversation is matched by ConversationWithID, and only the first
                            // match is replaced.
                            if (((dynamic)DataSource[i]).ConversationWithID == newMessage.ConversationWithID)
                            {
                                indexToUpdate = i;
                                break;
                            }
                        }

                        if (indexToUpdate != -1)
                        {
                            DataSource.RemoveAt(indexToUpdate);

                            // Example: if the matching row is at index 3, a new message moves to
                            // index 0, while any other message replaces the row at index 3 and is
                            // marked unread.
                            if (newMessage.isNewMessage)
                            {
                                DataSource.Insert(0, newMessage);
                            }
                            else
                            {
                                newMessage.isRead = false;
                                DataSource.Insert(indexToUpdate, newMessage);
                            }
                        }
                        else
                        {

                            // A message for a conversation not yet in the list is added only when
                            // it is new; otherwise it is dropped.
                            if (newMessage.isNewMessage)
                            {
                                DataSource.Insert(0, newMessage);
                            }
                        }
                    }),null);
                }
            }    

            catch (Exception ex)
            {
                // Log the error for debugging
                Console.WriteLine("Error updating Message Center List: " + ex.Message);
            }
        }


    }

}
