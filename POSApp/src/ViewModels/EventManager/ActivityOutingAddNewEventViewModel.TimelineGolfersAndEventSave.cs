/*
 * Handles the activity/outing event editor's actions: saving timeline rows, opening the timeline
 * venue and instruction popups, downloading the event function sheet as a PDF, adding and removing
 * department instructions, editing golfer details, paging communications, editing the two linked
 * customers, and saving or updating the event itself. Most server actions build an anonymous
 * payload, pass it to a POSDataAccess method and handle the reply in a callback. In that callback
 * an Unauthorized status logs the user out, and an OK body is read for a numeric Status and a
 * Message. Status 1 counts as success. Most handlers move onto the UI dispatcher before touching
 * bound state. The methods share Eventobj, IsBusy, the customer fields and the hole-group
 * selection.
 */
using System;
using POSApp.Data.DataModels.CRM;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using RestSharp;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PdfSharp;
using POSApp.Common;
using Microsoft.Practices.Prism.Commands;
using System.Net.Http;
using System.Net.Mail;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Events;
using POSApp.Views;
using POSApp.Views.Settings;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.Data.DataModels.EventManager;
using POSApp.DialogWindows.SpecialEvent;
using WndWindow = System.Windows.Window;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Win32;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows.Customers;
using POSApp.DialogWindows.Settings;
using POSApp.Views.Reports;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Telerik.Windows.Controls.GridView;
using System.Runtime.Remoting.Lifetime;

#pragma warning disable 1824


namespace POSApp.ViewModels.EventManager
{
    public partial class ActivityOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Checks the row's dates and times, posts it, and on success writes the new Id back, locks
        /// the row and reloads the timeline. The checks run in a fixed order and stop at the first
        /// failure: start date, start time, end date, end time, then time order on a single day,
        /// then date order.
        /// </summary>
        void OnSaveEventTimeLine(object obj)
        {
            // The argument must be an EventTimeLineDetails. Anything else leaves model null, and
            // the first property access below throws.
            EventTimeLineDetails model = obj as EventTimeLineDetails;
            if (!model.StartDate.HasValue)
            {
                MessageBox.Show("Please select start date");
                return;
            }
            else if (!model.StartTime.HasValue)
            {
                MessageBox.Show("Please select start time");
                return;
            }

            else if (!model.EndDate.HasValue)
            {
                MessageBox.Show("Please select end date");
                return;
            }
            else if (!model.EndTime.HasValue)
            {
                MessageBox.Show("Please select end time");
                return;
            }
            else if (model.StartDate == model.EndDate && (model.StartTime >= model.EndTime))
            {
                MessageBox.Show("It cannot be allowed! Start Time should be less than End Time.");
                return;
            }
            else if(model.StartDate > model.EndDate)
            {
                MessageBox.Show("It cannot be allowed! The Start Date should be less than or equal to the End Date.");
                return;
            }
            var id = model.Id;
            var eventId = Eventobj.ID;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            var title = model.Title;
            // Dates go out as year-month-day text, while the times are sent as their own values.
            // The null-conditional never yields null here, because the checks above already
            // require both dates.
            var startDate = model.StartDate?.ToString("yyyy-MM-dd");
            var startTime = model.StartTime;
            var endDate = model.EndDate?.ToString("yyyy-MM-dd");
            var endTime = model.EndTime;
            var description = model.Description;

            // An anonymous type takes its property names from these local variables, so renaming a
            // variable renames the field in the payload.
            var response = new
            {
                id,
                eventId,
                clubId,
                title,
                startDate,
                startTime,
                endDate,
                endTime,
                description


            };
            IsBusy = true;
            // IsBusy is raised before the request and lowered on every reply path: Unauthorized,
            // OK inside the dispatcher, and any other status.
            POSDataAccess.SaveEventTimeline(response, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The OK reply is handled through the dispatcher because it updates the row
                    // and bound properties and shows alerts on the UI.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                       
                        var contents = JObject.Parse(xx.Content);
                        // Status is read as text and parsed as a long. A missing token makes the
                        // cast yield null, and ToString then throws. A non-numeric value makes
                        // Parse throw.
                        var logCode = long.Parse(((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Status")).ToString());
                        var logMessage = ((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Message")).ToString();
                        if (logCode == 1)
                        {
                            // Only a Status of 1 deserializes the full body, and only for the Id
                            // of the saved timeline record.
                            var result = Newtonsoft.Json.JsonConvert.DeserializeObject<BanquetEventTimeLinesResponseBody>(xx.Content);
                            // With the server Id stored on the row, the next save of this same row
                            // sends that Id.
                            model.Id = result.Record.EventTimeLineData.Id;
                            AlertManager.ShowAlert(logMessage);
                            // RefreshActivities is published with a null payload, so its
                            // subscribers reload without any data passed in.
                            EventAggregator.GetEvent<RefreshActivities>().Publish(null);
                            model.IsReadOnlyModeRow = true;
                            OnViewLoadEventTimeLine();
                        }
                        else
                        {
                            MessageBox.Show(logMessage);

                        }
                        IsBusy = false;
                    }));
                }
                else
                {
                    // Any status other than OK or Unauthorized shows a generic message. This runs
                    // on the callback's thread, not through the dispatcher.
                    MessageBox.Show("Something went wrong");
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Opens the venue popup for one timeline row as a modal dialog owned by the editor window.
        /// </summary>
        public void OnVenueTimeLine(object obj)
        {
            EventTimeLineDetails model = obj as EventTimeLineDetails;

            eventVenueTimelinePopup = new EventVenueTimelinePopup(EventAggregator,Eventobj, model);

            eventVenueTimelinePopup.Owner = (Window)activityOutingAddNewEventWindow;
            // The handler must be attached before ShowDialog, because ShowDialog blocks until the
            // popup closes and any save inside it raises AfterSave during that time.
            eventVenueTimelinePopup.viewModel.AfterSave += EventAdjustment_AfterSave;
            eventVenueTimelinePopup.ShowDialog();
        }

        /// <summary>
        /// Same pattern as the venue popup, for the row's instructions. Its saves are routed to the
        /// same EventAdjustment_AfterSave handler.
        /// </summary>
        public void OnInstructionTimeLine(object obj)
        {
            EventTimeLineDetails model = obj as EventTimeLineDetails;

            timeLineInstructionsPopup = new TimeLineInstructionsPopup(EventAggregator,Eventobj, model);

            timeLineInstructionsPopup.Owner = (Window)activityOutingAddNewEventWindow;
            timeLineInstructionsPopup.viewModel.AfterSave += EventAdjustment_AfterSave;
            timeLineInstructionsPopup.ShowDialog();
        }

        /// <summary>
        /// Downloads the event's function sheet to the user's Downloads folder and opens it when
        /// the download finishes. The download button stays disabled from the start until the
        /// completion handler runs.
        /// </summary>
        void OnDownloadBEO()
        {
            IsDownloadEnable = false;
            try
            {
                string pathUser = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string pathDownload = Path.Combine(pathUser, "Downloads");
                // The file name adds a timestamp to the fixed prefix. The timestamp is two digits
                // each for day, month, year, 12-hour clock hour, minute and second, followed by
                // .pdf.
                pathDownload = pathDownload + @"\Event Function Sheet Download" + DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";
                // The event id goes as the only query parameter on the configured endpoint and
                // function-sheet path.
                var url = $"{RestConfig.EndPoint}{RestConfig.BEOdownloadFunctionSheet}" + $"?id={Eventobj.ID.ToString()}";
                IsBusy = true;
                // The WebClient is created and started on the UI thread, so its completion event
                // is raised back on that thread. That lets the handler set bound properties and
                // show dialogs directly.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var client = new WebClient();
                    // The request carries three headers from RestConfig: the API key, the user
                    // token and the POS version.
                    client.Headers.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                    client.Headers.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                    client.Headers.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
                    // This handler runs once the transfer ends. On success it opens the saved file
                    // with whatever program the shell associates with .pdf.
                    client.DownloadFileCompleted += (sender, e) =>
                    {
                        IsBusy = false;
                        // A transfer counts as successful only when it neither failed nor was
                        // cancelled. Only then is the file handed to the shell to open.
                        if (e.Error == null && !e.Cancelled)
                        {
                            AlertManager.ShowAlert("download complete");
                            Process.Start(pathDownload);
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }
                        // The button is re-enabled on both the success and failure paths.
                        IsDownloadEnable = true;
                    };
                    // DownloadFileAsync returns at once and writes the response body straight to
                    // the timestamped path.
                    client.DownloadFileAsync(new Uri(url), pathDownload);
                }));
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Opens the department manager as a modal popup over the main window. The instruction list
        /// reloads after each edit inside it, and once more when the dialog closes with IsSuccess
        /// set.
        /// </summary>
        void OpenManageDepartment()
        {
            var viewModel = new ManageDepartmentPopup( Eventobj, EventTypeDepartment)
            {
                Owner = Application.Current.MainWindow
            };
            viewModel.viewModel.AfterEdit += ViewModel_AfterEdit; ;
            viewModel.ShowDialog();
            if (viewModel.viewModel.IsSuccess)
            {
                InstructionListPopulate();
            }
        }

        /// <summary>
        /// Reloads the instruction list each time the department popup reports an edit, so the list
        /// is current while the dialog is still open.
        /// </summary>
        private void ViewModel_AfterEdit(object sender, EventArgs e)
        {
            InstructionListPopulate();
        }

        /// <summary>
        /// Deletes the instruction record whose department matches the selected department, then
        /// reloads the list and calls Reset.
        /// </summary>
        private void OnRemoveDepartment()
        {


            var courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // The record is found by department name (trimmed, case-insensitive). If nothing
            // matches, nothing is deleted.
            var id = EventInstructionList.Where(x => x.Department.Equals(SelectedDepartmentInstruction.DeprtmentName.Trim(), StringComparison.OrdinalIgnoreCase)).Select(s => s.Id).FirstOrDefault();
            // A default of 0 from FirstOrDefault means no instruction matched, so no request is
            // made.
            if (id == 0)
            {
                return;
            }

            var eventId = InstructionId;
            // The delete uses the record id found above, not the event id.
            POSDataAccess.DeleteInstruction(id, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        InstructionListPopulate();
                        Reset();
                    }));
                }
                else
                {
                    HandleResponseMessage("Something went wrong", null);
                }
            });
        }

        /// <summary>
        /// Posts a new instruction: id 0, the current event, the selected department name trimmed
        /// of spaces, and the entered Instruction text.
        /// </summary>
        private void OnAddNewDepartment()
        {
            IsBusy = true;
            var courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.AddEventInstructionData(new { id = 0, eventId = Eventobj.ID, department = SelectedDepartmentInstruction.DeprtmentName.Trim(), Instructions = Instruction }, (IRestResponse xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;

                    }));
                }
                else
                {
                    HandleResponseMessage("Something went wrong", null);
                }
                // The list reloads after any reply except Unauthorized. This runs in the callback
                // itself, outside the dispatcher.
                InstructionListPopulate();
            });
        }

        /// <summary>
        /// Sends the current golfer-detail fields for this event to the edit endpoint. The payload
        /// is the same as the save call's, and the server Message is shown as an alert.
        /// </summary>
        void OnEditGolflerDetail()
        {
            POSDataAccess.EditGolfOutingGolfersDetail(new
            {
                eventId = Eventobj.ID,
                totalGolfers = GolfOutingGolfer.TotalGolfers,
                pricePerGolfer = GolfOutingGolfer.PricePerGolfer,
                includeCart = GolfOutingGolfer.IncludeCart,
                totalCarts = GolfOutingGolfer.TotalCarts,
                pricePerCart = GolfOutingGolfer.PricePerCart,
                gratuityAmountGolfer = GolfOutingGolfer.GratuityAmountGolfer,
                remarks = GolfOutingGolfer.Remarks


            }, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfOutingGolfersDetailResponseBody>(xx.Content);
                        var contents = JObject.Parse(xx.Content);
                        var logCode = long.Parse(((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Status")).ToString());
                        // The Message is shown whatever the Status value. Status must still parse
                        // as a number, or the handler throws before the alert.
                        var logMessage = ((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Message")).ToString();

                        AlertManager.ShowAlert(logMessage);


                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        /// <summary>
        /// Posts the golfer details as a new save with the same fields as the edit call. On OK it
        /// shows the server Message and clears IsBusy.
        /// </summary>
        void OnSaveGolflerDetail()
        {
            POSDataAccess.SaveGolfOutingGolfersDetail(new
            {
                eventId = Eventobj.ID,
                totalGolfers = GolfOutingGolfer.TotalGolfers,
                pricePerGolfer = GolfOutingGolfer.PricePerGolfer,
                includeCart = GolfOutingGolfer.IncludeCart,
                totalCarts = GolfOutingGolfer.TotalCarts,
                pricePerCart = GolfOutingGolfer.PricePerCart,
                gratuityAmountGolfer = GolfOutingGolfer.GratuityAmountGolfer,
                remarks = GolfOutingGolfer.Remarks


            }, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfOutingGolfersDetailResponseBody>(xx.Content);
                        var contents = JObject.Parse(xx.Content);
                        var logCode = long.Parse(((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Status")).ToString());
                        var logMessage = ((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Message")).ToString();

                        AlertManager.ShowAlert(logMessage);

                        IsBusy = false;


                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        /// <summary>
        /// Deletes the golfer-detail record by GolfOutingGolfer.Id and shows the server Message in
        /// a message box.
        /// </summary>
        void OnDeleteGolflerDetail()
        {
            POSDataAccess.DeleteGolfOutingGolfersDetail(GolfOutingGolfer.Id, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfOutingGolfersDetailResponseBody>(xx.Content);
                        var contents = JObject.Parse(xx.Content);
                        var logCode = long.Parse(((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Status")).ToString());
                        var logMessage = ((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Message")).ToString();
                        MessageBox.Show(logMessage);

                        IsBusy = false;


                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        #region Communication

        /// <summary>
        /// The page number is raised before repopulating, so the communication list loads the next
        /// page. Calling this repeatedly moves forward one page per call.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage += 1;
            CommunicationListPopulate();
        }


        #endregion

        #region Customer

        /// <summary>
        /// A null first-customer id marks an anonymous customer, so no profile opens. Otherwise the
        /// id is converted to int for the popup.
        /// </summary>
        public void ViewCustomerProfile(object obj)
        {
            if (CustomerId1 == null)//Anonymous Customer
            {
                MessageBox.Show("Anonymous customer.");
            }
            else
            {
                OpenCustomerProfilePopup(Convert.ToInt32(CustomerId1));

            }
        }
        /// <summary>
        /// Same as the first-customer version, but for the second customer slot and its fields.
        /// </summary>
        public void ViewCustomerProfileSecond(object obj)
        {
            if (CustomerId2 == null)//Anonymous Customer
            {
                MessageBox.Show("Anonymous customer.");
            }
            else
            {
                OpenSecondCustomerProlfilePopup(Convert.ToInt32(CustomerId2));

            }
        }
        /// <summary>
        /// Only positive ids open the profile popup. Fields are copied back only when the dialog
        /// returns false and the popup reports a successful general save.
        /// </summary>
        void OpenCustomerProfilePopup(int customerId)
        {
            if (customerId > 0)
            {

                AddCustomerPopUp addCustomerWindow = new AddCustomerPopUp(Convert.ToInt64(customerId), EventAggregator);
                addCustomerWindow.Owner = Application.Current.MainWindow;
                if (addCustomerWindow.ShowDialog() == false && addCustomerWindow.viewModel.IsGeneralSaveSuccess)
                {
                    var model = new CustomerData();
                    CustomerName1 = addCustomerWindow.viewModel.Customer.FirstName + " " + addCustomerWindow.viewModel.Customer.LastName;
                    CustomerId1 = addCustomerWindow.viewModel.CustomerId;
                    // FirstName and LastName are shared with the second-customer popup, so
                    // whichever popup saved last decides their values.
                    FirstName = addCustomerWindow.viewModel.Customer.FirstName;
                    LastName = addCustomerWindow.viewModel.Customer.LastName;
                    MobileNo1 = addCustomerWindow.viewModel.Customer.MobileNo;
                    Email1 = addCustomerWindow.viewModel.Customer.Email;
                    // The address is stored as the single string built by GetFullAddress.
                    Address1 = addCustomerWindow.viewModel.Address.GetFullAddress().ToString();
                    model.GolferID = 0;
                    model.CustomerId = (int?)addCustomerWindow.viewModel.CustomerId;
                    model.CourseMemberShip = addCustomerWindow.viewModel.CourseMemberShip;
                }


            }
        }
        /// <summary>
        /// Mirrors OpenCustomerProfilePopup but writes to the second customer's id, name, mobile,
        /// email and address fields.
        /// </summary>
        void OpenSecondCustomerProlfilePopup(int customerId)
        {
            if (customerId > 0)
            {
                AddCustomerPopUp addCustomerWindow = new AddCustomerPopUp(Convert.ToInt64(customerId), EventAggregator);
                addCustomerWindow.Owner = Application.Current.MainWindow;
                if (addCustomerWindow.ShowDialog() == false && addCustomerWindow.viewModel.IsGeneralSaveSuccess)
                {
                    var model = new CustomerData();
                    CustomerId2 = addCustomerWindow.viewModel.CustomerId;
                    CustomerName2 = addCustomerWindow.viewModel.Customer.FirstName + " " + addCustomerWindow.viewModel.Customer.LastName;
                    FirstName = addCustomerWindow.viewModel.Customer.FirstName;
                    LastName = addCustomerWindow.viewModel.Customer.LastName;
                    MobileNo2 = addCustomerWindow.viewModel.Customer.MobileNo;
                    Email2 = addCustomerWindow.viewModel.Customer.Email;
                    Address2 = addCustomerWindow.viewModel.Address.GetFullAddress().ToString();
                    model.GolferID = 0;
                    model.CustomerId = (int?)addCustomerWindow.viewModel.CustomerId;
                    model.CourseMemberShip = addCustomerWindow.viewModel.CourseMemberShip;
                }


            }
        }
        #endregion

        #region "Private Methods"

        /// <summary>
        /// Re-prices the player selected in the edit-appointment dialog, but only when both that
        /// dialog's view model and its selected player exist.
        /// </summary>
        private void After_Update(object sender, EventArgs args)
        {
            if (editAppointmentDialogVm != null && editAppointmentDialogVm.SelectedPlayer != null)
            {
                editAppointmentDialogVm.GetCustomerPrice(editAppointmentDialogVm.SelectedPlayer, false, false);
            }
        }

        /// <summary>
        /// Loads membership details for a positive customer id at the selected club. On OK it
        /// stores Record.MembershipId. Other statuses are ignored, and this callback does not go
        /// through the dispatcher.
        /// </summary>
        public void GetUpdatedMembershipDetails(int? customerId)
        {
            if (customerId != null && customerId > 0)
            {
                POSDataAccess.GetMembershipDetails(Convert.ToInt64(customerId), ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var contents = JObject.Parse(xx.Content);
                        MembershipId = ((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Record.MembershipId")).ToString();
                        var isBlackListed = ((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Record.IsBlackListed")).ToString();
                    }
                });
            }
        }
        /// <summary>
        /// Brings selectedHoleGroupTempString in line with the IsSelected flags: selected keys are
        /// added once, and unselected keys are removed. For example, with the list holding "front",
        /// "front" cleared and "back" checked, the list ends as just "back".
        /// </summary>
        private void CheckedHolesSelection()
        {
            foreach (var record in HoleGroupResources)
            {
                if (record.IsSelected)
                {

                    if (!selectedHoleGroupTempString.Contains(record.Key))
                    {
                        selectedHoleGroupTempString.Add(record.Key);
                    }
                }

                if (!record.IsSelected)
                {
                    if (selectedHoleGroupTempString.Contains(record.Key))
                    {
                        selectedHoleGroupTempString.Remove(record.Key);
                    }

                }


            }
        }
        #endregion

        #region GolfOuting Event

        /// <summary>
        /// Posts the event header, both customers, the guest counts with deposit and balance, and
        /// BEO through AddNewBanquetEvent. On a Status of 1 it raises AfterEdit with null
        /// arguments.
        /// </summary>
        public void OnSaveGolfOutingEventDetails()
        {
            POSDataAccess.AddNewBanquetEvent(new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                Id = Eventobj.ID,
                EventTitle = EventTitle,
                StartDateTime = EventStartDate,
                EndDateTime = EventEndDate,
                EventStartTime = EventStartTime,
                EventEndTime = EventEndTime,
                EventType = EventType,
                EventStatus = EventStatus,
                ConfirmationStatus = confirmationstatus,
                EventVenue = EventVenue,
                Gratuity = Gratuity,

                CustomerList = LoadCustomers(),
                GuestDescription = new { PreliminaryGuestCount, FinalGuestCount, GuestCountVerified, GuestDescription = "", DepositAmount = DepositedAmount, BalanceAmount, AccountManager },
                BEO = BEO
            }, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    // This reply is handled on the callback's thread, and IsBusy is cleared before
                    // the body is parsed.
                    var contents = JObject.Parse(xx.Content);
                    var logCode = long.Parse(((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Status")).ToString());
                    var logMessage = ((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Message")).ToString();

                    MessageBox.Show(logMessage);
                    if (logCode == 1 && AfterEdit != null)
                    {
                        AfterEdit(null, null);
                    }
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        /// <summary>
        /// Sends the full event, with activities, reservation choices and tax-exempt data, through
        /// UpdateActivityOutingEvent. On success it notifies the editor and tee-sheet listeners and
        /// refreshes.
        /// </summary>
        public void OnUpdateGolfOutingEventDetails()
        {

            var holeString = String.Empty;
            foreach (var selectedresource in HoleGroupResources)
            {
                if (selectedresource.IsSelected)
                {
                    // The check is a substring test on the text built so far, so a key already
                    // contained in it is not appended again. Selecting "front" then "back" builds
                    // "front,back,".
                    if (!holeString.Contains(selectedresource.Key))
                        holeString += selectedresource.Key + ",";

                }
            }

            // Only the last comma is removed, so the example becomes "front,back". An empty string
            // is left as it is.
            if (!string.IsNullOrEmpty(holeString))
                holeString = holeString.Remove(holeString.LastIndexOf(','), 1);

            CheckedHolesSelection();
            // After the sync, the list is replaced by a new one, so the HoleGroup sent below holds
            // just "front".
            selectedHoleGroupTempString = new List<string>();
            selectedHoleGroupTempString.Add("front");

            // When the event fails validation, the method returns before Save is disabled or any
            // request is made.
            if (!isEventValid())
                return;

            var club = DataAccess.GetClub();
            var courseId = club.ClubId;

            // A null collection is replaced with an empty one, so the SelectedTypes filter below
            // cannot throw and sends an empty list.
            if (ReservationResources == null)
                ReservationResources = new ObservableCollection<ReservationResource>();
            
            // Save stays disabled until a response arrives. On OK both branches re-enable it, as
            // does any other status except Unauthorized.
            IsSaveEnable = false;
            // LoadCustomers clears and refills CustomerList as it builds the payload.
            // ReservationType and ReservationResource are null when nothing is selected.
            POSDataAccess.UpdateActivityOutingEvent(new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                Id = Eventobj.ID,
                EventTitle = EventTitle,
                StartDateTime = EventStartDate,
                EndDateTime = EventEndDate,
                EventStartTime = EventStartTime,
                EventEndTime = EventEndTime,
                EventType = EventType,
                EventStatus = EventStatus,
                ConfirmationStatus = ConfirmationStatus,
                EventVenue = EventVenue,
                Gratuity = Gratuity,

                CustomerList = LoadCustomers(),
                HoleGroup= selectedHoleGroupTempString,
                GuestDescription = new { PreliminaryGuestCount, FinalGuestCount, GuestCountVerified, GuestDescription = "", DepositAmount = DepositedAmount, BalanceAmount, AccountManager },
                HoleString = new { frontHoleGroupString = "front" },
                Activities = LoadEventActivities(),
                TaxExempt = TaxExempt,
                BEO,
                UseItemLevelServiceFee = UseItemLevelServiceFee,
                ReservationType = SelectedReservationResourceType?.ID,
                ReservationResource = SelectedReservationResource?.ID,
                SelectedTypes = ReservationResources.Where(x=> x.IsSelected).ToList(),
                TaxExemptReason = TaxExemptReason,
            }, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        var contents = JObject.Parse(xx.Content);
                        var logCode = long.Parse(((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Status")).ToString());
                        var logMessage = ((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Message")).ToString();
                        AlertManager.ShowAlert(logMessage);
                        // The body is deserialized whatever the Status. Its Record.Event is used
                        // only on success, when it is passed to AfterEdit as the sender.
                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfOutingEditResponseBody>(xx.Content);
                        if (logCode == 1)
                        {
                            if (AfterEdit != null)
                                AfterEdit(result.Record.Event, null);
                            // The tee-sheet listener gets no data. It is only told that an edit
                            // finished, before Save is re-enabled and Refresh runs.
                            if (AfterEditOnTeeSheet != null)
                                AfterEditOnTeeSheet(null, null);

                            IsSaveEnable = true;
                            Refresh();
                        }
                        else
                        {
                            IsSaveEnable = true;
                        }
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    IsSaveEnable = true;
                }
            });
        }


        #endregion


        #region LoadModel

        /// <summary>
        /// Rebuilds CustomerList with exactly two entries, first customer then second, even for
        /// anonymous slots. Convert.ToInt32 turns a null id into 0. It returns the same
        /// CustomerList instance, typed as object for the payload.
        /// </summary>
        object LoadCustomers()
        {
            CustomerList.Clear();
            // FirstName, LastName and Gender are sent as null. The display name goes in Name,
            // along with the slot's sequence and remark.
            CustomerList.Add(new GF_Customer()
            {
                ID = Convert.ToInt32(CustomerId1),
                FirstName = null,
                LastName = null,
                Email = Email1,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                MobileNo = MobileNo1,
                Gender = null,
                Address = Address1,
                Name = CustomerName1,
                Sequence = Sequence1,
                Remark = Remarks1,
            });

            CustomerList.Add(new GF_Customer()
            {
                ID = Convert.ToInt32(CustomerId2),
                FirstName = null,
                LastName = null,
                Email = Email2,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                MobileNo = MobileNo2,
                Gender = null,
                Address = Address2,
                Name = CustomerName2,
                Sequence = Sequence2,
                Remark = Remarks2
            });
            return CustomerList;
        }
        #endregion
    }
}
