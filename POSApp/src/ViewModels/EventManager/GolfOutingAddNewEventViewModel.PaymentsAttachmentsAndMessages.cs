/*
 * Backs the payments, attachments and messages parts of the golf outing event editor, working on
 * the event held in Eventobj. Each action calls a POSDataAccess method with a callback that
 * handles 401 first by logging out, then treats OK as success, and does most of its UI updates
 * through the WPF dispatcher. Both payment actions build a one-quantity OrderLineItem and publish
 * it with the event's first customer, then switch to the POS tab and close this window. Closing,
 * posting revenue and reopening all end by calling LoadPayments, which works out again which of
 * those three buttons is enabled. Adding or deleting an attachment reloads the attachment list,
 * and sending a comment reloads messages from page one.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Events;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Web.UI.WebControls;
using System.Windows;
using System.Windows.Forms;
using WebSocket4Net;
using Application = System.Windows.Application;
using DialogResult = System.Windows.Forms.DialogResult;
using FileStream = System.IO.FileStream;
using MessageBoxButton = System.Windows.MessageBoxButton;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using Path = System.IO.Path;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using WebClient = System.Net.WebClient;

namespace POSApp.ViewModels.EventManager;

public partial class GolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
{
    /// <summary>
    /// Fetches the transaction summary for Eventobj.ID and copies it into the balance properties
    /// and EventTransactionsList. It does not set IsBusy; callers that show a busy state clear it
    /// themselves after calling this. A failure other than 401 shows the response's ErrorMessage.
    /// </summary>
    private void LoadPayments()
    {
        POSDataAccess.GetEventTransactionsDetails(Eventobj.ID, xx =>
        {
            if (xx.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return;
            }

            if (xx.StatusCode == HttpStatusCode.OK)
            {

                // Deserializing and assigning both happen inside the dispatcher call, so every
                // bound property is set on the UI thread.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    var eventDetailModel = JsonConvert.DeserializeObject<EventTransactionResponseBody>(xx.Content);
                    // The summary fields are copied only when EventTransactions is non-null;
                    // otherwise just the list is emptied, and Balance, RemainBalance and the
                    // button flags keep their earlier values.
                    if (eventDetailModel.Record.EventTransactions != null)
                    {
                        Balance = eventDetailModel.Record.TotalAmount;
                        DepositedBalance = eventDetailModel.Record.DepositedAmount;
                        Applied = eventDetailModel.Record.Applied;
                        Liability = eventDetailModel.Record.Liability;
                        RemainBalance = eventDetailModel.Record.RemainAmount;
                        FinalPaymentDate = eventDetailModel.Record.FinalPaymentDate;
                        IsEventFinalize = eventDetailModel.Record.IsEventFinalize;
                        // All three flags are reset before the checks below, and the three
                        // conditions can never hold together. For example, posted and not
                        // finalized with RemainBalance 25 enables none; the same with 0 enables
                        // only Close.
                        PostRevenueEnable = false;
                        CloseEventEnable = false;
                        ReOpenEventEnable = false;
                        if (!eventDetailModel.Record.RevenuePosted && !IsEventFinalize)
                        {
                            PostRevenueEnable = true;
                        }
                        if (eventDetailModel.Record.RevenuePosted && !IsEventFinalize && RemainBalance == 0)
                        {
                            CloseEventEnable = true;
                        }
                        if (IsEventFinalize && eventDetailModel.Record.RevenuePosted)
                        {
                            ReOpenEventEnable = true;
                        }
                        eventDetailModel.Record.EventTransactions.ForEach(e =>
                        {
                            // Server timestamps are converted to local time on each transaction
                            // before the collection is built, so the grid shows local times.
                            e.CreatedAt = TimeZone.CurrentTimeZone.ToLocalTime(e.CreatedAt);
                            e.UpdatedAt = TimeZone.CurrentTimeZone.ToLocalTime(e.UpdatedAt);
                        });
                        EventTransactionsList = new ObservableCollection<EventTransaction>(eventDetailModel.Record.EventTransactions);

                    }
                    else
                    {
                        EventTransactionsList = new ObservableCollection<EventTransaction>();
                    }
                }, null);
            }
            else
            {
                System.Windows.MessageBox.Show(xx.ErrorMessage);
            }
        });
    }
    /// <summary>
    /// Sends a deposit of EventAmount to the POS screen. The condition passes only for amounts
    /// above zero; zero or a negative value shows a prompt and nothing is published.
    /// </summary>
    private void OnEventPayment()
    {
        if (EventAmount != 0 & EventAmount > 0)
        {
            // Every price field and Amount equal EventAmount, with zero tax and discount, so an
            // entry of 150 yields one item whose UnitPrice and Amount are both 150.
            OrderLineItemObj = new OrderLineItem();
            OrderLineItemObj.Id = 0;
            OrderLineItemObj.Title = Eventobj.Title;
            OrderLineItemObj.ItemType = "GF_EventTransaction";
            OrderLineItemObj.Quantity = 1;
            OrderLineItemObj.CostPrice = EventAmount;
            OrderLineItemObj.UnitListPrice = EventAmount;
            OrderLineItemObj.UnitPrice = EventAmount;
            OrderLineItemObj.DiscountAmount = 0;
            OrderLineItemObj.Amount = EventAmount;
            OrderLineItemObj.TaxAmount = 0;
            // The nested EventItem ties the line to this event by CourseEventId and carries the
            // event's tax-exempt flag, so the POS side can tell it from a normal item.
            OrderLineItemObj.Item = new EventItem()
            {
                Id = 0,
                CourseEventId = eventobj.ID,
                PaymentType = "Deposite",
                Amount = EventAmount,
                IsTaxExempt = eventobj.IsTaxExempt
            };

            // Customer is set on the event object before Publish so that subscribers can read it;
            // FirstOrDefault gives null when the event has no customers.
            var paymentEvent = EventAggregator.GetEvent<GolfEventPayment>();
            paymentEvent.Customer = eventobj.Customers.FirstOrDefault();
            paymentEvent.Publish(OrderLineItemObj);
            // The line item is published before the window closes, and AfterEdit is raised with
            // null arguments so the owner can refresh.
            EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
            AfterEdit?.Invoke(null, null);
            golfOutingAddNewEventWindow.Close();
        }
        else
        {
            System.Windows.Forms.MessageBox.Show("Please enter amount");
        }
    }
    /// <summary>
    /// Charges the whole RemainBalance as one line item, adding the chosen finalization date. For
    /// example, RemainBalance 320 publishes an item of 320 whose EventItem carries
    /// SelectedFinalizationDate.
    /// </summary>
    private void OnFinalPayment()
    {
        // A finalized event with nothing left gets its own message; the next check catches a zero
        // balance on an event that is not yet finalized.
        if (IsEventFinalize && RemainBalance == 0)
        {
            HandleResponseMessage("This event is already finalize.");
            return;
        }

        if (RemainBalance == 0)
        {
            HandleResponseMessage("Outstanding balance should be greater than $ 0");
            return;
        }

        // The payment type is the same value that OnEventPayment uses; what sets this apart is
        // FinalizationDate on the item.
        string paymentType = "Deposite";

        // A negative balance returns without any message, so no item is built for credits.
        if (RemainBalance < 0)
            return;

        OrderLineItemObj = new OrderLineItem();
        OrderLineItemObj.Id = 0;
        OrderLineItemObj.Title = Eventobj.Title;
        OrderLineItemObj.ItemType = "GF_EventTransaction";
        OrderLineItemObj.Quantity = 1;
        OrderLineItemObj.CostPrice = RemainBalance;
        OrderLineItemObj.UnitListPrice = RemainBalance;
        OrderLineItemObj.UnitPrice = RemainBalance;
        OrderLineItemObj.DiscountAmount = 0;
        OrderLineItemObj.Amount = RemainBalance;
        OrderLineItemObj.TaxAmount = 0;
        OrderLineItemObj.Item = new EventItem()
        {
            Id = 0,
            CourseEventId = eventobj.ID,
            PaymentType = paymentType,
            Amount = RemainBalance,
            FinalizationDate = SelectedFinalizationDate,
            IsTaxExempt = eventobj.IsTaxExempt
        };

        var paymentEvent = EventAggregator.GetEvent<GolfEventPayment>();
        paymentEvent.Customer = eventobj.Customers.FirstOrDefault();
        paymentEvent.Publish(OrderLineItemObj);
        EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
        AfterEdit?.Invoke(null, null);
        golfOutingAddNewEventWindow.Close();
    }

    /// <summary>
    /// Asks the server to close the event as of SelectedFinalizationDate from the current terminal,
    /// after an optional clock-in check and a yes/no confirmation.
    /// </summary>
    private async void OnCloseEvent()
    {
        // The clock-in check runs only when the setting converts to true; the lock-screen user is
        // checked first, and the logged-in user only when there is none.
        if (Convert.ToBoolean(ApplicationData.Instance.Settings.RequireEmployeesToClockInBeforeOrderCreation))
        {
            var selUser = ApplicationData.Instance.LockScreenUser;
            var courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            selUser = selUser ?? ApplicationData.Instance.CurrentUser;

            // An OrderViewModel is created here only to reuse its CheckIfUserHasClockedIn check;
            // awaiting it is why the method is async void.
            var _orderView = new OrderViewModel();

            var userClockInKeyAssigned = await _orderView.CheckIfUserHasClockedIn(Convert.ToInt64(selUser.Id), courseId);
            if (!userClockInKeyAssigned)
            {
                AlertManager.ShowAlert("Please Clock In");
                return;
            }
        }
        long id = eventobj.ID;
        var result = System.Windows.MessageBox.Show("Are you sure, you want close event?", "Close Confirmation", MessageBoxButton.YesNo);
        if (result == MessageBoxResult.Yes)
        {
            // IsBusy is cleared on 401, on any other failure, and after the reload on success.
            IsBusy = true;
            POSDataAccess.CloseBanquetEvent(id, SelectedFinalizationDate, ApplicationData.Instance.CurrentTerminal.Id, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The response must hold Status and Message tokens; Status has to parse as an
                    // integer or Int64.Parse throws inside the callback, and Message is what the
                    // user sees.
                    var jsonString = JObject.Parse(xx.Content);
                    var id = Int64.Parse(jsonString.SelectToken("Status").Value<JValue>().ToString());
                    var message = jsonString.SelectToken("Message").Value<JValue>().ToString();

                    // Reloading payments refreshes RemainBalance, IsEventFinalize and the button
                    // flags. LoadPayments returns before its own request finishes, so IsBusy
                    // clears before the new values arrive.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        LoadPayments();
                        AlertManager.ShowAlert(message);
                        IsBusy = false;
                    }, null);
                }
                else
                {
                    IsBusy = false;
                    System.Windows.MessageBox.Show("Something went wrong");
                }
            });
        }

    }
    /// <summary>
    /// Posts the event's revenue for the current terminal, behind the same clock-in check and
    /// confirmation as closing. No finalization date is sent.
    /// </summary>
    private async void OnPostRevenue()
    {
        if (Convert.ToBoolean(ApplicationData.Instance.Settings.RequireEmployeesToClockInBeforeOrderCreation))
        {
            var selUser = ApplicationData.Instance.LockScreenUser;
            var courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            selUser = selUser ?? ApplicationData.Instance.CurrentUser;

            var _orderView = new OrderViewModel();

            var userClockInKeyAssigned = await _orderView.CheckIfUserHasClockedIn(Convert.ToInt64(selUser.Id), courseId);
            if (!userClockInKeyAssigned)
            {
                AlertManager.ShowAlert("Please Clock In");
                return;
            }
        }
        long id = eventobj.ID;
        var result = System.Windows.MessageBox.Show("Are you sure, you want post event revenue?", "Close Confirmation", MessageBoxButton.YesNo);
        if (result == MessageBoxResult.Yes)
        {
            // As when closing, IsBusy is cleared on 401, on any other failure, and after the
            // reload on success.
            IsBusy = true;
            POSDataAccess.PostEventRevenue(id, ApplicationData.Instance.CurrentTerminal.Id, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var jsonString = JObject.Parse(xx.Content);
                    var id = Int64.Parse(jsonString.SelectToken("Status").Value<JValue>().ToString());
                    var message = jsonString.SelectToken("Message").Value<JValue>().ToString();

                    // After success LoadPayments is called again; with revenue posted,
                    // PostRevenueEnable turns off and Close may turn on if nothing remains unpaid.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        LoadPayments();
                        AlertManager.ShowAlert(message);
                        IsBusy = false;
                    }, null);
                }
                else
                {
                    IsBusy = false;
                    System.Windows.MessageBox.Show("Something went wrong");
                }
            });
        }

    }

    /// <summary>
    /// Reopens a closed event, sending only its id. There is no clock-in check here, and the method
    /// does not await anything despite being async.
    /// </summary>
    private async void ReOpenEvent()
    {

        long id = eventobj.ID;
        var result = System.Windows.MessageBox.Show("Are you sure, you want un-close event?", "Close Confirmation", MessageBoxButton.YesNo);
        if (result == MessageBoxResult.Yes)
        {
            IsBusy = true;
            POSDataAccess.ReOpenBanquetEvent(id, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var jsonString = JObject.Parse(xx.Content);
                    var id = Int64.Parse(jsonString.SelectToken("Status").Value<JValue>().ToString());
                    var message = jsonString.SelectToken("Message").Value<JValue>().ToString();

                    // The reload shows the reopened state; LoadPayments enables Post Revenue or
                    // Close depending on the returned flags.
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        LoadPayments();
                        AlertManager.ShowAlert(message);
                        IsBusy = false;
                    }, null);
                }
                else
                {
                    IsBusy = false;
                    System.Windows.MessageBox.Show("Something went wrong");
                }
            });
        }

    }

    /// <summary>
    /// Replaces EventAttachmentList with the server's attachments for Eventobj, and does nothing
    /// when no event is loaded. Adding and deleting an attachment both call it to refresh the list.
    /// </summary>
    public void LoadAttachmentsCollection()
    {
        try
        {
            if (Eventobj != null)
            {
                IsBusy = true;
                POSDataAccess.GetAttachmentEvent(Eventobj.ID, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var responseBody = JsonConvert.DeserializeObject<EventAttachmentResponceBody>(xx.Content);
                        // A null body leaves the current list unchanged but still clears IsBusy.
                        if (responseBody != null)
                        {
                            EventAttachmentList = new ObservableCollection<EventAttachment>(responseBody.Record);
                        }
                        IsBusy = false;
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                    }
                });
            }
        }
        catch (Exception e)
        {
            System.Windows.MessageBox.Show(e.Message);
        }
    }

    /// <summary>
    /// Lets the user pick a file, reads it fully into memory, checks its size against the
    /// configured limit, then uploads the bytes with the file's extension and short name.
    /// </summary>
    private void OnAddAttachment()
    {
        var openFileDialog = new OpenFileDialog();
        if (openFileDialog.ShowDialog() == true)
        {
            var filename = openFileDialog.FileName;
            SelectedPath = filename;
            try
            {
                var _filestream = System.IO.File.OpenRead(filename);
                byte[] _data = new byte[_filestream.Length];
                _filestream.Read(_data, 0, Convert.ToInt32(_filestream.Length));
                // The file length goes through ConvertToMegaBytes and the configured limit through
                // ConvertTokiloBytes; the two results are compared directly, and the message shows
                // the limit as MB.
                var FileSize = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(_filestream.Length));
                var MaxFileSize = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));

                if (FileSize > MaxFileSize)
                {
                    // The stream is closed on both the too-large path and the normal path before
                    // any upload begins.
                    _filestream.Close();
                    System.Windows.MessageBox.Show($"File size must {MaxFileSize} MB or below ");
                    return;
                }

                _filestream.Close();
                // The extension, such as ".pdf", is what is passed as the content type argument.
                string ContentType = System.IO.Path.GetExtension(filename);
                var course = ApplicationData.Instance.SelectedCourse;
                // With no course selected the method returns silently after reading the file, and
                // SelectedPath still shows the chosen file.
                if (course == null)
                {
                    return;
                }
                if (Eventobj != null)
                {
                    IsBusy = true;
                    POSDataAccess.AddEventAttachment(course.Club.ClubId, Eventobj.ID, Eventobj.FenvoriaEventType, _data,
                        ContentType, openFileDialog.SafeFileName, xx =>
                        {
                            if (xx.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                                IsBusy = false;
                                return;
                            }

                            if (xx.StatusCode == HttpStatusCode.OK)
                            {


                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    // A non-null reply reloads the list, clears the chosen path
                                    // and shows the server's message; a null reply only clears
                                    // IsBusy.
                                    var CreatedObj = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                                    if (CreatedObj != null)
                                    {
                                        LoadAttachmentsCollection();
                                        SelectedPath = string.Empty;
                                        IsBusy = false;
                                        AlertManager.ShowAlert(CreatedObj.Message);
                                    }
                                    else
                                    {
                                        IsBusy = false;
                                    }
                                }, null);
                            }
                            else
                            {
                                IsBusy = false;
                                System.Windows.MessageBox.Show("Something went wrong");
                            }
                        });
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
    }
    /// <summary>
    /// Deletes the clicked attachment after confirmation, using the selected course's club id. An
    /// attachment with Id 0 is ignored with no prompt.
    /// </summary>
    private void OnDeleteAttachment(object obj)
    {
        long id = (obj as EventAttachment).Id;
        if (id != 0)
        {
            long clubid = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            var result = System.Windows.MessageBox.Show("Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                try
                {
                    IsBusy = true;
                    POSDataAccess.DeleteAttachmentEvent(id, clubid, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            isBusy = false;
                            return;
                        }
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            // On success the list is reloaded and the server's Message is shown,
                            // both on the UI thread, with IsBusy cleared last.
                            var jsonObject = JObject.Parse(xx.Content);
                            if (jsonObject != null)
                            {
                                var id = Int64.Parse(jsonObject.SelectToken("Status").Value<JValue>().ToString());
                                var message = jsonObject.SelectToken("Message").Value<JValue>().ToString();


                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    LoadAttachmentsCollection();
                                    AlertManager.ShowAlert(message);
                                    IsBusy = false;
                                }, null);
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Something went wrong");
                        }
                    });
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
        }
    }
    /// <summary>
    /// Downloads an attachment's URL to a path the user picks, without ever overwriting an existing
    /// file. An empty URL reports failure before any dialog opens.
    /// </summary>
    private void OnDownloadAttachment(object obj)
    {
        if (obj is EventAttachment eventAttachment)
        {
            if (string.IsNullOrEmpty(eventAttachment.URL))
            {
                HandleResponseMessage("Download not Successful...!", null);
                return;
            }
            WebClient webClient = new WebClient();
            Uri uri = new Uri(eventAttachment.URL);

            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.FileName = eventAttachment.FileName;
                // The attachment's ContentType is used as the dialog's default extension, and the
                // filter allows any file.
                saveFileDialog.DefaultExt = eventAttachment.ContentType;
                saveFileDialog.Filter = "All Files|*.*";
                saveFileDialog.FilterIndex = 1;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        IsBusy = true;
                        int counter = 1;
                        string originalPath = saveFileDialog.FileName;
                        string directory = System.IO.Path.GetDirectoryName(originalPath);
                        string filenameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(originalPath);
                        string extension = System.IO.Path.GetExtension(originalPath);

                        string path = originalPath;
                        // When the chosen name exists a counter is added until the name is free:
                        // if report.pdf and report(1).pdf both exist, the file is saved as
                        // report(2).pdf.
                        while (System.IO.File.Exists(path))
                        {
                            string tempFileName = string.Format("{0}({1})", filenameWithoutExtension, counter++);
                            path = System.IO.Path.Combine(directory, tempFileName + extension);
                        }
                        // The completion handler is attached before DownloadFileAsync starts, so
                        // the download cannot finish unseen; it clears IsBusy and reports errors
                        // or cancellation on the UI thread.
                        webClient.DownloadFileCompleted += (s, e) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(() =>
                            {
                                IsBusy = false;
                                if (e.Error != null || e.Cancelled)
                                {
                                    HandleResponseMessage("Download not Successful...!", null);
                                    return;
                                }
                                AlertManager.ShowAlert("File Downloaded Successfully ...!");
                            }, null);
                        };
                        webClient.DownloadFileAsync(uri, path);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sends CommentForCommunication as a new message on the event from the logged-in user.
    /// IsSendEnable is turned off at once to block repeat sends and turned back on in every
    /// outcome.
    /// </summary>
    public void OnAddComment()
    {
        IsSendEnable = false;
        if (string.IsNullOrWhiteSpace(CommentForCommunication))
        {
            System.Windows.MessageBox.Show("Please enter your comment");
            IsSendEnable = true;
            return;
        }
        IsBusy = true;
        var data = DataAccess.GetLoggedInUser();
        // The tuple holds the event id, the user's Id and the trimmed comment.
        POSDataAccess.AddCommunicationMessageData(new Tuple<long, string, string>(Eventobj.ID, data.Id, CommentForCommunication.Trim()), xx =>
        {
            // IsBusy is cleared as soon as the callback runs, before the status is checked.
            IsBusy = false;
            if (xx.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                IsSendEnable = true;
                return;
            }

            if (xx.StatusCode == HttpStatusCode.OK)
            {
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    // Going back to page 1 with an empty list makes CommunicationListPopulate take
                    // its rebuild branch, so the new message appears in a freshly loaded first
                    // page.
                    CurrentPage = 1;
                    CommunicationList = new ObservableCollection<EventMessages>();
                    CommunicationListPopulate();
                    IsSendEnable = true;
                    CommentForCommunication = string.Empty;
                }, null);
            }
            else
            {
                System.Windows.MessageBox.Show("Something went wrong");
                IsSendEnable = true;
            }
        });
    }
    /// <summary>
    /// Loads page CurrentPage of the event's messages, 10 per page. An empty or null list is
    /// replaced, and a list with items has the page appended, so callers step CurrentPage forward
    /// to load more and reset the list to reload.
    /// </summary>
    public void CommunicationListPopulate()
    {
        IsBusy = true;
        var Id = Eventobj.ID;
        var Pagenumber = CurrentPage;
        var Pagesize = 10;
        POSDataAccess.GetEventCommunicationList(Id, Pagenumber, Pagesize, xx =>
        {
            if (xx.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return;
            }


            if (xx.StatusCode == HttpStatusCode.OK)
            {
                var CustomerdataList = JsonConvert.DeserializeObject<CommunicationResponseBody>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    IsBusy = false;
                    // AddRange on the existing ObservableCollection comes from the Prism
                    // extensions imported above.
                    if (CommunicationList == null || CommunicationList.Count == 0)
                    {
                        CommunicationList = new ObservableCollection<EventMessages>(CustomerdataList.Record.Communications);
                    }
                    else
                    {
                        CommunicationList.AddRange(CustomerdataList.Record.Communications);
                    }
                    var userLoginId = DataAccess.GetLoggedInUser().Id;
                    // A message counts as the user's own when its AdminUserId, as a string, equals
                    // the logged-in user's Id; this sets IsUserLoginId on such messages.
                    CommunicationList.Where(x => userLoginId == x.AdminUserId.ToString()).ToList().ForEach(x => x.IsUserLoginId = true);
                    // Only the user's own messages, on every page loaded so far, have CreatedAt
                    // converted to local time; other messages keep the server value.
                    CommunicationList.Where(x => userLoginId == x.AdminUserId.ToString()).ToList().ForEach(x => x.CreatedAt = TimeZone.CurrentTimeZone.ToLocalTime(Convert.ToDateTime(x.CreatedAt)));
                });
                // TotalPages is set in the callback itself, outside the dispatcher call, so it may
                // change before the list does.
                TotalPages = CustomerdataList.TotalPages;
            }
            else
            {
                System.Windows.MessageBox.Show("Something went wrong");
            }

        });
    }
}
