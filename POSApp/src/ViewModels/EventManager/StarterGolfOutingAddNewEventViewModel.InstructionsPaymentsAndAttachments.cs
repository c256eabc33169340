/*
 * Manages the instructions, payments, attachments and communication messages of one golf outing
 * event, mostly keyed by Eventobj.ID. Each operation sends a request through POSDataAccess and
 * handles the reply in a callback. An Unauthorized reply calls LogoutonUnAuthorizedAccess and
 * stops; an OK reply is parsed from JSON into the bound properties; any other status shows an
 * error. Several callbacks move their work onto the UI dispatcher with BeginInvoke, while others
 * set properties directly. The payment handlers build an order line, publish it through the
 * EventAggregator, switch the top menu to the POS tab and then raise AfterEdit.
 */
using Microsoft.Practices.Prism;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using RestSharp;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Events;
using System.Windows.Controls;

namespace POSApp.ViewModels.EventManager
{
    public partial class StarterGolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {

        #region [Instruction CRUD Operation]
        /// <summary>
        /// Validates the two inputs, then saves the instruction as new or as an update of the
        /// department's existing entry. After the reply it refreshes the list and clears the
        /// inputs.
        /// </summary>
        private void OnSaveInstruction()
        {

            // Save stays disabled and IsBusy stays set until a path below restores them. Each
            // validation failure restores both flags before it returns.
            IsInstructionSaveEnable = false;
            IsBusy = true;
            if (string.IsNullOrWhiteSpace(DepartmentName))
            {
                MessageBox.Show("Please enter Department Name");
                IsBusy = false; IsInstructionSaveEnable = true;
                return;
            }
            if (string.IsNullOrWhiteSpace(Instruction)) { MessageBox.Show("Please enter Instruction");
                IsBusy = false; IsInstructionSaveEnable = true; return; }

            // A department not yet in the list is sent with Id 0 and so added as new. A department
            // already listed is sent as an update, using the id of the typed department.
            if (FunctionSheetInstructionsList.Count(a => a.Department == DepartmentName.Trim()) == 0)
            {
                // InstructionListPopulate and Reset run directly in the callback, not through the
                // dispatcher, for both OK and failed replies. So the list refresh is requested
                // before the queued alert is shown.
                POSDataAccess.AddEventInstructionData(new { Id = 0, EventId = Eventobj.ID, department = DepartmentName.Trim(), instruction = Instruction.Trim() }, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        App.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            JObject objects = JObject.Parse(xx.Content);
                            var response = long.Parse(objects.SelectToken("Status").Value<JValue>().ToString());

                            // The reply is expected to carry Status and Message tokens. long.Parse
                            // throws if Status is not a whole number. Message is what the user
                            // sees.
                            AlertManager.ShowAlert(objects.SelectToken("Message").Value<JValue>().ToString());


                            IsBusy = false;
                            IsInstructionSaveEnable = true;
                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                        IsInstructionSaveEnable = true;

                    }
                    InstructionListPopulate();
                    Reset();

                }));
            }
            else
            {

                // Count was non-zero, so at least one entry matches and InstructionId is set here.
                // If the same department appears more than once, the last match wins.
                foreach (var item in FunctionSheetInstructionsList)
                {
                    if (item.Department == DepartmentName.Trim())
                    {
                        InstructionId = item.Id;
                    }
                }
                POSDataAccess.AddEventInstructionData(new { Id = InstructionId , EventId = Eventobj.ID, department = DepartmentName.Trim(), instruction = Instruction.Trim() }, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Unlike the add branch, this reply is parsed and the flags are set
                        // directly in the callback, without going through the dispatcher.
                        JObject objects = JObject.Parse(xx.Content);
                        var response = long.Parse(objects.SelectToken("Status").Value<JValue>().ToString());

                        AlertManager.ShowAlert(objects.SelectToken("Message").Value<JValue>().ToString());
                        IsBusy = false;
                        IsInstructionSaveEnable = true;
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                        IsInstructionSaveEnable = true;

                    }
                    // The refresh and the clearing of the inputs happen whether or not the update
                    // returned OK.
                    InstructionListPopulate();
                    Reset();
                    IsInstructionSaveEnable = true;
                }));
            }
        }

        /// <summary>
        /// Clears both inputs after every save reply that is not Unauthorized, so the next save
        /// starts from empty fields.
        /// </summary>
        public void Reset()
        {
            DepartmentName = string.Empty;
            Instruction = string.Empty;
        }

        /// <summary>
        /// Fetches the event's instructions and departments and replaces both bound values with the
        /// server's copy.
        /// </summary>
        public void InstructionListPopulate()
        {
            // IsBusy is cleared on an OK or a failed response; it stays on after an Unauthorized
            // response.
            IsBusy = true;
            POSDataAccess.GetEventInstructionList(new { EventId = Eventobj.ID }, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var hresp = JsonConvert.DeserializeObject<EventInstructionsResponseBody>(xx.Content);
                    // A new collection replaces the old one instead of changing it in place. If
                    // EventInstructions comes back null, the ObservableCollection constructor
                    // throws.
                    EventInstructionList = new ObservableCollection<EventInstructions>(hresp.Record.Instruction.EventInstructions);
                    var d = hresp.Record.Instruction.Departments;
                    DepartmentsInstruction = d;
                    
                    IsBusy = false;
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    IsBusy = false;


                }

            }));
        }
        #endregion



        #region [Payment]
        /// <summary>
        /// Fetches the event's payment summary and transactions. Only an OK reply with a non-null
        /// transaction list updates the totals.
        /// </summary>
        private void LoadPayments()
        {
            POSDataAccess.GetEventTransactionsDetails(Eventobj.ID, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    App.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var hresp = JsonConvert.DeserializeObject<EventTransactionResponseBody>(xx.Content);
                        // When EventTransactions is null, only the list is emptied. Balance,
                        // RemainBalance, IsEventFinalize and the other totals keep their earlier
                        // values.
                        if (hresp.Record.EventTransactions != null)
                        { 
                            Balance = hresp.Record.TotalAmount;
                            DepositedBalance = hresp.Record.DepositedAmount;
                            Applied = hresp.Record.Applied;
                            Liability = hresp.Record.Liability;
                            RemainBalance = hresp.Record.RemainAmount;
                            FinalPaymentDate = hresp.Record.FinalPaymentDate;
                            IsEventFinalize = hresp.Record.IsEventFinalize;
                            hresp.Record.EventTransactions.ForEach(e =>
                            {
                                // TimeZone.ToLocalTime returns Local-kind values unchanged and
                                // treats other values as UTC. For example, 14:00 UTC shows as
                                // 09:00 on a UTC-5 machine.
                                e.CreatedAt = TimeZone.CurrentTimeZone.ToLocalTime(e.CreatedAt);
                                e.UpdatedAt = TimeZone.CurrentTimeZone.ToLocalTime(e.UpdatedAt);
                            });
                            EventTransactionsList = new ObservableCollection<EventTransaction>(hresp.Record.EventTransactions);
                        }
                        else
                        {
                            EventTransactionsList = new ObservableCollection<EventTransaction>();
                        }
                    }));
                }
                else
                {
                    // Only non-OK, non-Unauthorized replies reach this, and they show the
                    // transport's ErrorMessage rather than a fixed text.
                    MessageBox.Show(xx.ErrorMessage);
                }
            }));
        }
        /// <summary>
        /// Sends a deposit of EventAmount to the POS screen as a single order line. The two checks
        /// together pass only for positive amounts, so 0 or -5 shows the prompt instead.
        /// </summary>
        private void OnEventPayment()
        {
            if (EventAmount != 0 && EventAmount > 0)
            {
                // Quantity is 1 and every price field equals the amount, with no discount or tax.
                // For EventAmount 250: CostPrice, UnitListPrice, UnitPrice and Amount are all 250.
                OrderLineItemObj = new OrderLineItem();
                OrderLineItemObj.Id = 0;
                OrderLineItemObj.Title = this.Eventobj.Title;
                OrderLineItemObj.ItemType = "GF_EventTransaction";
                OrderLineItemObj.Quantity = 1;
                OrderLineItemObj.CostPrice = EventAmount;
                OrderLineItemObj.UnitListPrice = EventAmount;
                OrderLineItemObj.UnitPrice = EventAmount;
                OrderLineItemObj.DiscountAmount = 0;
                OrderLineItemObj.Amount = EventAmount;
                OrderLineItemObj.TaxAmount = 0;
                // The EventItem ties the line to the event with the PaymentType "Deposite" and
                // carries the event's tax-exempt flag, so the receiver can tell a deposit from a
                // final payment.
                OrderLineItemObj.Item = new EventItem
                {
                    Id = 0,
                    CourseEventId = eventobj.ID,
                    PaymentType = "Deposite",
                    Amount = EventAmount,
                    IsTaxExempt = eventobj.IsTaxExempt
                };
                // Customer is set on the event object before Publish, so subscribers can read it
                // while handling the line. It is null when the event has no customers.
                var e = EventAggregator.GetEvent<GolfEventPayment>();
                e.Customer = eventobj.Customers.FirstOrDefault();
                e.Publish(OrderLineItemObj);
                // After publishing, the top menu switches to the POS tab. AfterEdit is invoked
                // directly, so it needs at least one handler by this point.
                EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                AfterEdit.Invoke(null, null);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Please enter amount");
            }
        }

        /// <summary>
        /// Sends the remaining balance to the POS screen as the final payment. It relies on
        /// IsEventFinalize and RemainBalance, which LoadPayments sets from the server.
        /// </summary>
        private void OnFinalPayment()
        {
            if (IsEventFinalize)
            {
                HandleResponseMessage("This event is already finalize.");
            }
            else if(RemainBalance >= 0)
            {
                OrderLineItemObj = new OrderLineItem();
                OrderLineItemObj.Id = 0;
                OrderLineItemObj.Title = this.Eventobj.Title;
                OrderLineItemObj.ItemType = "GF_EventTransaction";
                OrderLineItemObj.Quantity = 1;
                OrderLineItemObj.CostPrice = RemainBalance;
                OrderLineItemObj.UnitListPrice = RemainBalance;
                OrderLineItemObj.UnitPrice = RemainBalance;
                OrderLineItemObj.DiscountAmount = 0;
                OrderLineItemObj.Amount = RemainBalance;
                OrderLineItemObj.TaxAmount = 0;
                // This differs from the deposit item by its PaymentType and by FinalizationDate,
                // which comes from SelectedFinalizationDate.
                OrderLineItemObj.Item = new EventItem
                {
                    Id = 0,
                    CourseEventId = eventobj.ID,
                    PaymentType = "Final Payment",
                    Amount = RemainBalance,
                    FinalizationDate = SelectedFinalizationDate,
                    IsTaxExempt = eventobj.IsTaxExempt
                };
                var e = EventAggregator.GetEvent<GolfEventPayment>();
                e.Customer = eventobj.Customers.FirstOrDefault();
                e.Publish(OrderLineItemObj);
                EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                AfterEdit.Invoke(null, null);
            }
        }
        #endregion

        #region Attachment
        /// <summary>
        /// Reloads the event's attachment list. Without an Eventobj it does nothing. It is also
        /// called after each successful upload or delete.
        /// </summary>
        public void LoadAttachmentsCollection()
        {
            try
            {
                if (Eventobj != null)
                {
                    IsBusy = true;
                    POSDataAccess.GetAttachmentEvent(Eventobj.ID, (xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            IsBusy = false;
                            return;
                        }
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            // DeserializeObject returns null for empty content. In that case the
                            // current list is kept and only IsBusy is cleared.
                            var response = JsonConvert.DeserializeObject<EventAttachmentResponceBody>(xx.Content);
                            if (response != null)
                            {
                                EventAttachmentList = new ObservableCollection<EventAttachment>(response.Record);
                            }
                            IsBusy = false;
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Something went wrong");
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Lets the user pick a file, checks its size, and uploads its bytes with the file name and
        /// extension. On success it reloads the attachment list. Cancelling the dialog does
        /// nothing.
        /// </summary>
        private void OnAddAttachment()
        {
            OpenFileDialog fileDlg = new OpenFileDialog();
            if (fileDlg.ShowDialog() == true)
            {
                string filepath = fileDlg.FileName;
                SelectedPath = filepath;

                try
                {
                    // The whole file is read into memory before its size is checked. Errors from
                    // opening or reading it are shown by the catch below.
                    FileStream fileStream = File.OpenRead(filepath);

                    //convert file into bytes
                    byte[] bytes = new byte[fileStream.Length];
                    fileStream.Read(bytes, 0, Convert.ToInt32(fileStream.Length));

                    decimal tempFileSize = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fileStream.Length));
                    decimal CompareWith = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    // Files over the limit are rejected before any request is made. The stream is
                    // closed on both the reject path and the continue path.
                    if (tempFileSize > CompareWith)
                    {
                        fileStream.Close();
                        System.Windows.MessageBox.Show("File size must " + CompareWith.ToString() + " MB or below ");
                        return;
                    }
                    //close the filestream
                    fileStream.Close();
                    //get the file extension

                    string ext = Path.GetExtension(filepath);
                    // With no selected course the method ends silently. No request is sent and
                    // IsBusy has not been set yet.
                    var course = ApplicationData.Instance.SelectedCourse;
                    if (course == null)
                    {
                        return;
                    }
                    if (Eventobj != null)
                    {
                        IsBusy = true;

                        // SafeFileName is the picked file's name without its directory. The club
                        // comes from the selected course, and the event id and type come from
                        // Eventobj.
                        POSDataAccess.AddEventAttachment(course.Club.ClubId, Eventobj.ID, Eventobj.FenvoriaEventType, bytes, ext, fileDlg.SafeFileName,
                               (xx =>
                               {
                                   if (xx.StatusCode == HttpStatusCode.Unauthorized)
                                   {
                                       LogoutonUnAuthorizedAccess();
                                       return;
                                   }
                                   if (xx.StatusCode == HttpStatusCode.OK)
                                   {
                                       App.Current.Dispatcher.BeginInvoke((Action)(() =>
                                       {
                                           // After a non-null reply the list is reloaded, the
                                           // chosen path is cleared and the server's Message is
                                           // shown as an alert.
                                           var response = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                                           if (response != null)
                                           {
                                               LoadAttachmentsCollection();
                                               SelectedPath = string.Empty;
                                               IsBusy = false;
                                               AlertManager.ShowAlert(response.Message);
                                           }
                                           else
                                           {
                                               IsBusy = false;
                                           }
                                       }));
                                   }
                                   else
                                   {
                                       IsBusy = false;
                                       System.Windows.MessageBox.Show("Something went wrong");
                                   }
                               }));
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Deletes an attachment after a Yes/No confirmation, then reloads the list. An Id of 0
        /// means nothing is sent, and no prompt is shown.
        /// </summary>
        private void OnDeleteAttachment(object obj)
        {
            var deleteitem = (obj as EventAttachment);
            var deleteitemId = deleteitem.Id;

            if (deleteitemId != 0)
            {
                // The club id is read before the prompt and passed as the course id of the delete
                // request.
                var courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                var confrm = System.Windows.MessageBox.Show("Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo);
                if (confrm == MessageBoxResult.Yes)
                {
                    try
                    {
                        IsBusy = true;
                        POSDataAccess.DeleteAttachmentEvent(deleteitemId, courseId, (xx =>
                        {
                            if (xx.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                                IsBusy = false;
                                return;
                            }
                            if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                // Status and Message are read in the callback. The list reload and
                                // the alert are then queued on the dispatcher together.
                                JObject objects = JObject.Parse(xx.Content);
                                if (objects != null)
                                {
                                    var response = long.Parse(objects.SelectToken("Status").Value<JValue>().ToString());
                                    var msg = objects.SelectToken("Message").Value<JValue>().ToString();
                                    App.Current.Dispatcher.BeginInvoke((Action)(() =>
                                    {
                                        LoadAttachmentsCollection();
                                        AlertManager.ShowAlert(msg);
                                        IsBusy = false;
                                    }));
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Something went wrong");
                            }

                        }));
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Saves an attachment's URL to a file the user picks. A null item does nothing, and an
        /// empty URL shows a failure message.
        /// </summary>
        private void OnDownloadAttachment(object obj)
        {
            var downloadItem = obj as EventAttachment;
            if (downloadItem != null)
            {
                if (String.IsNullOrEmpty(downloadItem.URL))
                {
                    HandleResponseMessage("Download not Successful...!");
                    return;
                }
                //Create WebClient to download file
                System.Net.WebClient webClient = new System.Net.WebClient();
                Uri uri = new Uri(downloadItem.URL);
                //Save File As 

                using (System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog())
                {
                    // The dialog suggests the attachment's stored file name and allows any file
                    // type.
                    sfd.FileName = downloadItem.FileName;
                    sfd.DefaultExt = downloadItem.ContentType;
                    sfd.Filter = "All Files|*.*";
                    sfd.FilterIndex = 1;

                    if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        try
                        {
                            IsBusy = true;
                            int i = 1;
                            string filePath = sfd.FileName;
                            string fileNameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(filePath);
                            string ext = System.IO.Path.GetExtension(filePath);
                            string path = System.IO.Path.GetDirectoryName(filePath);
                            string newFullPath = filePath;

                            // An existing file is never replaced: numbered names are tried until
                            // one is free. If report.pdf exists, report(1).pdf is tried, then
                            // report(2).pdf, and so on. This applies even when the user confirmed
                            // overwriting in the dialog.
                            while (System.IO.File.Exists(newFullPath))
                            {
                                string tempFileName = string.Format("{0}({1})", fileNameWithoutExt, i++);
                                newFullPath = System.IO.Path.Combine(path, tempFileName + ext);
                            }
                            // DownloadFileAsync only starts the transfer. The busy flag is cleared
                            // and the result is reported once the transfer completes.
                            webClient.DownloadFileCompleted += (s, args) =>
                            {
                                App.Current.Dispatcher.BeginInvoke((Action)(() =>
                                 {
                                     IsBusy = false;
                                     // An error shows its message. A cancelled transfer shows
                                     // nothing, and only a completed one shows the success alert.
                                     if (args.Error != null)
                                     {
                                         System.Windows.MessageBox.Show(args.Error.Message);
                                     }
                                     else if (!args.Cancelled)
                                     {
                                         AlertManager.ShowAlert("File Downloaded Successfully ...!");
                                     }
                                 }));
                            };
                            webClient.DownloadFileAsync(uri, newFullPath);
                        }
                        catch(Exception ex)
                        {
                            System.Windows.MessageBox.Show(ex.Message);
                        }
                    }
                }
            }
        }
        #endregion


        #region [Communication CRUD Operation]
        /// <summary>
        /// Posts the typed comment as the logged-in user, then reloads the message list from page
        /// 1. Send is disabled until the reply arrives or validation fails.
        /// </summary>
        public void OnAddComment()
        {
            IsSendEnable = false;
            if (string.IsNullOrWhiteSpace(CommentForCommunication)) { MessageBox.Show("Please enter your comment"); IsSendEnable = true; return; }
            IsBusy = true;
            var alluserdata = DataAccess.GetLoggedInUser();
            POSDataAccess.AddCommunicationMessageData(new { EventId = this.Eventobj.ID, AdminUserId = alluserdata.Id, Messages = CommentForCommunication.Trim() }, (xx =>
            {
                // IsBusy is cleared first, for every reply status, including Unauthorized.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsSendEnable = true;
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    App.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // Resetting the page and emptying the list makes CommunicationListPopulate
                        // replace the list with page 1, instead of appending to the old pages.
                        CurrentPage = 1;
                        CommunicationList = new ObservableCollection<EventMessages>();
                        CommunicationListPopulate();
                        IsSendEnable = true;
                        //comment added succesfully
                        CommentForCommunication = string.Empty;
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    IsSendEnable = true;
                }
            }));
        }

        /// <summary>
        /// Fetches one page of ten messages for the event, using CurrentPage. An empty or null list
        /// is replaced, and otherwise the page is appended after the pages already loaded.
        /// </summary>
        public void CommunicationListPopulate()
        {
            IsBusy = true;
            POSDataAccess.GetEventCommunicationList(this.Eventobj.ID, this.CurrentPage, 10, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    CommunicationResponseBody record = JsonConvert.DeserializeObject<CommunicationResponseBody>(xx.Content);
                    App.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        IsBusy = false;
                        // Replacing the list only when it is empty keeps page 1 from being
                        // appended to a stale list after OnAddComment clears it.
                        if (CommunicationList == null || CommunicationList.Count == 0)
                        {
                            CommunicationList = new ObservableCollection<EventMessages>(record.Record.Communications);
                        }
                        else
                        {
                            CommunicationList.AddRange(record.Record.Communications);
                        }
                        var userdata = DataAccess.GetLoggedInUser();
                        var loginedUserId = userdata.Id;
                        // Messages are matched to the logged-in user by comparing AdminUserId as a
                        // string with the user's Id. Matches are flagged with IsUserLoginId.
                        CommunicationList.Where(x => x.AdminUserId.ToString() == loginedUserId).ToList().ForEach(x => x.IsUserLoginId = true);
                        CommunicationList.Where(x => x.AdminUserId.ToString() == loginedUserId).ToList().ForEach(x =>
                        { x.IsUserLoginId = true;
                            // Only messages by the logged-in user have CreatedAt converted to
                            // local time. Other messages keep the value as received.
                            x.CreatedAt = TimeZone.CurrentTimeZone.ToLocalTime(Convert.ToDateTime((x.CreatedAt)));
                        });
                    }));
                    // TotalPages is set directly in the callback and can change before the queued
                    // list update runs on the dispatcher.
                    TotalPages = record.TotalPages;
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            }));
        }

        #endregion
    }
}
