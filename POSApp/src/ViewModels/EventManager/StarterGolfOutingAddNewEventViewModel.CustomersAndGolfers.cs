/*
 * Manages the two customer slots of a golf outing event and the event's server calls: emailing the
 * invoice, downloading the function sheet, managing department instructions, saving, editing and
 * deleting golfer pricing, and saving or updating the event itself. Slots one and two each hold an
 * id, name, mobile, email, address and sequence. The add, search and profile popups fill a slot,
 * refreshCustomers can overwrite it from CustomerProfileDetails, and LoadCustomers packs both
 * slots for the save and update requests. FirstName and LastName are shared by both slots, so they
 * always reflect whichever slot was filled last. Each POSDataAccess callback first checks for 401
 * and logs out, then on 200 reads Status and Message from the JSON body, mostly on the UI
 * dispatcher.
 */
using POSApp.Common;
using POSApp.Data.DataModels.CRM;
using POSApp.Config;

using POSApp.Data.DataModels;

using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using RestSharp;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;

using POSApp.DialogWindows.SpecialEvent;
using POSApp.DialogWindows.Customers;
using System.Linq.Expressions;
using System.Resources;
using System.Windows.Resources;

using System.Dynamic;
using static POSApp.Data.DataModels.Customer;
using POSApp.DialogWindows;
using System.IO;
using System.Net;
using DataModels = POSApp.Data.DataModels;
using System.Net.Mail;

using System.Windows.Controls;


using System.Xml.Linq;

using Newtonsoft.Json;

using System.Data;
using System.Diagnostics;
using POSLink;
using System.Windows.Threading;
using System.Timers;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Diagnostics.Eventing.Reader;
using Newtonsoft.Json.Linq;
using log4net;
using System.Net.Sockets;
using AuthorizeNet.Api.Controllers.Bases;


namespace POSApp.ViewModels.EventManager
{
    public partial class StarterGolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Sends the event ID and OnlinePaymentLink to the invoice email endpoint. For any Status
        /// in an OK body, the server's Message is shown for two seconds and IsBusy is cleared. Any
        /// other non-401 status is passed to HandleUnprocessableResponseErrorMessage.
        /// </summary>
        private void EmailGolfOutingEventInvoice()
        {
            IsBusy = true;

            POSDataAccess.EmailInvoice(Eventobj.ID, OnlinePaymentLink, response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Json.NET reads JSON integers as Int64, which is why the boxed Status value
                    // is unboxed with a long cast. A Status sent as a string or a decimal would
                    // make that cast throw.
                    JContainer Jdata = (JContainer)JsonConvert.DeserializeObject(response.Content);
                    long statusCode = (long)(((JValue)Jdata.SelectToken(@"Status")).Value);
                    if (statusCode == 0)
                    {
                        // Clearing IsBusy and showing the alert go through the application
                        // dispatcher, so the UI-bound work runs on the UI thread whichever thread
                        // the callback arrives on.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {

                            IsBusy = false;
                            AlertManager.ShowAlert(((JValue)Jdata.SelectToken(@"Message")).ToString(), null, 2000);

                        }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {

                            IsBusy = false;
                            AlertManager.ShowAlert(((JValue)Jdata.SelectToken(@"Message")).ToString(), null, 2000);

                        }));
                    }
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true, null);
                }
            }); 
        }


        /// <summary>
        /// Opens AddCustomerPopUp as a modal dialog on its general tab to create a customer for
        /// slot one. The slot is filled only when ShowDialog returns false and the popup's view
        /// model holds a positive CustomerId, so closing without saving leaves the slot unchanged.
        /// </summary>
        private void OpenFirstAddCustomer()
        {
            try
            {

                AddCustomerPopUp window = new AddCustomerPopUp(EventAggregator, false);
                window.viewModel.ModalTitle = "ADD CUSTOMER";
                window.viewModel.IsGeneralTabSelected = true;

                bool? dialogResult = window.ShowDialog();
                if (dialogResult == false && window.viewModel.CustomerId > 0)
                {
                    // The char separator joins the parts into one string, so "Ann" and "Lee"
                    // become "Ann Lee".
                    CustomerName1 = window.viewModel.Customer.FirstName + ' ' + window.viewModel.Customer.LastName;

                    CustomerId1 = (int)window.viewModel.CustomerId;
                    FirstName = window.viewModel.Customer.FirstName;
                    LastName = window.viewModel.Customer.LastName;

                    MobileNo1 = window.viewModel.Customer.MobileNo;
                    Email1 = window.viewModel.Customer.Email;

                    Address1 = window.viewModel.Address.GetFullAddress().ToString();
                    // Sequence 1 marks this entry as the first customer when LoadCustomers sends
                    // it to the server.
                    Sequence1 = 1;
                   
                }
               
            }
            catch (Exception ex)
            {
                // Any exception from building or showing the popup, or from copying its data, is
                // reported here and the slot may be left partly filled.
                HandleExceptionErrorMessage(true, ex);
            }

        }
        /// <summary>
        /// Works like OpenFirstAddCustomer but writes slot two and Sequence 2. It also overwrites
        /// the shared FirstName and LastName that slot one may have set.
        /// </summary>
        private void OpenSecondAddCustomer()
        {
            try
            {

                AddCustomerPopUp window = new AddCustomerPopUp(EventAggregator, false);
                window.viewModel.ModalTitle = "ADD CUSTOMER";
                window.viewModel.IsGeneralTabSelected = true;

                bool? dialogResult = window.ShowDialog();
                if (dialogResult == false && window.viewModel.CustomerId > 0)
                {
                    CustomerName2 = window.viewModel.Customer.FirstName + ' ' + window.viewModel.Customer.LastName;

                    CustomerId2 = (int)window.viewModel.CustomerId;
                    FirstName = window.viewModel.Customer.FirstName;
                    LastName = window.viewModel.Customer.LastName;

                    MobileNo2 = window.viewModel.Customer.MobileNo;
                    Email2 = window.viewModel.Customer.Email;

                    Address2 = window.viewModel.Address.GetFullAddress().ToString();
                    Sequence2 = 2;
                    
                }

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }

        }
        /// <summary>
        /// Shows the customer search popup for slot one. A non-null Customer on the window means a
        /// selection was made, while the copied values come from NewCustomer. refreshCustomers then
        /// runs, so CustomerProfileDetails wins if it describes the same id.
        /// </summary>
        private void OpenFirstSearchCustomerPopup()
        {
            var window = new AddSelectCustomerPopupView(null, null, EventAggregator);
            window.ShowDialog();
            if (window.Customer != null)
            {
                CustomerName1 = window.NewCustomer.FirstName + ' ' + window.NewCustomer.LastName;


                CustomerId1 = window.NewCustomer.CustomerId;
                FirstName = window.NewCustomer.FirstName;
                LastName = window.NewCustomer.LastName;

                MobileNo1 = window.NewCustomer.MobileNo;
                Email1 = window.NewCustomer.Email;

                Address1 = window.NewCustomer.Address;
                Sequence1 = 1;
                refreshCustomers();
            }
        }
        /// <summary>
        /// Same flow as OpenFirstSearchCustomerPopup, applied to slot two with Sequence 2.
        /// </summary>
        private void OpenSecondSearchCustomerPopup()
        {
            var window = new AddSelectCustomerPopupView(null, null, EventAggregator);
            window.ShowDialog();
            if (window.Customer != null)
            {
                CustomerName2 = window.NewCustomer.FirstName + ' ' + window.NewCustomer.LastName;


                CustomerId2 = window.NewCustomer.CustomerId;
                FirstName = window.NewCustomer.FirstName;
                LastName = window.NewCustomer.LastName;

                MobileNo2 = window.NewCustomer.MobileNo;
                Email2 = window.NewCustomer.Email;

                Address2 = window.NewCustomer.Address;
                Sequence2 = 2;
                refreshCustomers();
            }
        }
        /// <summary>
        /// Reapplies CustomerProfileDetails to whichever slot holds its ID and does nothing when it
        /// is null. An empty slot id never matches because the lifted comparison with null is
        /// false. If both slots hold the same id, both are rewritten, and FirstName and LastName
        /// end up as the profile's.
        /// </summary>
        public void refreshCustomers()
        {
            if (CustomerProfileDetails != null)
            {
                var customerId = CustomerId1;
                if (customerId == CustomerProfileDetails.ID)
                {

                    CustomerName1 = CustomerProfileDetails.FirstName + ' ' + CustomerProfileDetails.LastName;
                    CustomerId1 = Convert.ToInt32(CustomerProfileDetails.ID);
                    FirstName = CustomerProfileDetails.FirstName;
                    LastName = CustomerProfileDetails.LastName;

                    MobileNo1 = CustomerProfileDetails.MobileNo;
                    Email1 = CustomerProfileDetails.Email;

                    // Here the address string comes straight from GetFullAddress, with no further
                    // ToString call as in the popup paths.
                    Address1 = CustomerProfileDetails.Address.GetFullAddress();
                    Sequence1 = 1;
                   
                }
                customerId = CustomerId2;
                if (customerId == CustomerProfileDetails.ID)
                {

                    CustomerName2 = CustomerProfileDetails.FirstName + ' ' + CustomerProfileDetails.LastName;
                    CustomerId2 = Convert.ToInt32(CustomerProfileDetails.ID);
                    FirstName = CustomerProfileDetails.FirstName;
                    LastName = CustomerProfileDetails.LastName;

                    MobileNo2 = CustomerProfileDetails.MobileNo;
                    Email2 = CustomerProfileDetails.Email;

                    Address2 = CustomerProfileDetails.Address.GetFullAddress();
                    Sequence2 =2;
                   
                }
            }
        }
        /// <summary>
        /// Empties slot two and sets its id and sequence to null, leaving slot one's fields alone.
        /// It also blanks the shared FirstName and LastName even when slot one is still set.
        /// LoadCustomers still sends a second entry afterwards, with ID 0.
        /// </summary>
        public void DeletedSecondCustomer()
        {
            CustomerId2 = null;
            CustomerName2 = string.Empty;
            FirstName = string.Empty;
            LastName = string.Empty;
            MobileNo2 = string.Empty;
            Email2 = string.Empty;
            Address2 = string.Empty;
            Sequence2 = null;
        }
        /// <summary>
        /// Downloads the event's function sheet PDF into the user's Downloads folder and opens it
        /// when the download finishes. IsDownloadEnable stays false from the start until the
        /// completion handler sets it back.
        /// </summary>
        private void OnDownloadGolfOutingEvent()
        {
            string pathDownload;
            string url;
            IsDownloadEnable = false;
            try
            {
                string UserName = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                pathDownload = Path.Combine(UserName, "Downloads");

                // The stamp is day, month, two-digit year, then hour on a 12-hour clock, minutes
                // and seconds, with no AM/PM marker. Each download therefore gets a twelve-digit
                // suffix that changes every second.
                pathDownload = pathDownload + "\\Event Function Sheet Download" + DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";
                // The event id is passed as the "id" query parameter on the function sheet
                // endpoint.
                url = RestConfig.EndPoint + RestConfig.EventsdownloadFunctionSheet + "?id=" + Eventobj.ID.ToString();

                IsBusy = true;
                // The WebClient is created and started on the UI dispatcher. Because the
                // event-based async pattern raises DownloadFileCompleted on the context that
                // started it, the handler can set bound properties and show dialogs directly.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {

                    // Each request carries the API key, the user token and the POS version headers
                    // configured in RestConfig.
                    WebClient webClient = new WebClient { Headers = { { RestConfig.ApiKey, RestConfig.ApiKeyValue }, { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue }, { RestConfig.POSVersionKey, RestConfig.POSVersionValue } } };
                    // The handler runs whether the download succeeded, failed or was cancelled. On
                    // success it announces completion and opens the file path; either way it turns
                    // Download back on.
                    webClient.DownloadFileCompleted += new AsyncCompletedEventHandler((object sender, AsyncCompletedEventArgs e) =>
                    {
                        IsBusy = false;
                        if (e.Error == null && !e.Cancelled)
                        {
                            AlertManager.ShowAlert("download complete", null, 2000);
                            System.Diagnostics.Process.Start(pathDownload);
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }

                        IsDownloadEnable = true;
                        return;
                    });


                    webClient.DownloadFileAsync(new Uri(url), pathDownload);
                }));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Opens the department manager for this event as a modal dialog over the main window.
        /// Every AfterEdit the popup raises reloads the instruction list while it is open. After a
        /// successful close, the DepartmentName input is cleared and the list is reloaded once
        /// more.
        /// </summary>
        private void OnOpenManageDepartment()
        {
            ManageDepartmentPopup window = new ManageDepartmentPopup(Eventobj,null);
            window.viewModel.AfterEdit += ViewModel_AfterEdit;
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
            if (window.viewModel.IsSuccess)
            {
                DepartmentName = string.Empty;
            InstructionListPopulate();
            }
        }
        private void ViewModel_AfterEdit(object sender, EventArgs e)
        {
            InstructionListPopulate();
        }
        /// <summary>
        /// Deletes the first instruction whose Department equals SelectedDepartmentInstruction and
        /// whose text equals Instruction. With no match, FirstOrDefault yields the default of the
        /// Id type and that value is sent. After a 200 response, both the instruction list and the
        /// function sheet are reloaded on the UI thread.
        /// </summary>
        private void OnRemoveDepartment()
        {
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // This local shadows the DepartmentName property inside this method only.
            var DepartmentName = SelectedDepartmentInstruction;
            var obj = FunctionSheetInstructionsList.Where(x => x.Department == SelectedDepartmentInstruction && x.Instructions == Instruction)
                        .Select(s => s.Id).FirstOrDefault();

            POSDataAccess.DeleteInstruction(obj, response => {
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

                        InstructionListPopulate();
                        LoadFunctionSheet();
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        /// <summary>
        /// Posts a new instruction with ID 0 for this event from the DepartmentName and Instruction
        /// inputs. IsBusy is cleared only on 200, but InstructionListPopulate runs after every
        /// non-401 response, including failures.
        /// </summary>
        private void OnAddNewDepartment()
        {
            IsBusy = true;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.AddEventInstructionData(new
            {
                ID = 0,
                EventID = Eventobj.ID,
                Department = DepartmentName,
                Instructions = Instruction,

            }, response => {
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
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
                InstructionListPopulate();
            });
        }
        /// <summary>
        /// Sends the current GolfOutingGolfer figures (golfer count, price per golfer, cart option,
        /// count and price, gratuity and remarks) for this event to the edit endpoint. On 200 the
        /// server's Message is shown as a two-second alert. If Status or Message is missing from
        /// the body, reading them throws inside the dispatched action.
        /// </summary>
        private void OnEditGolflerDetail()
        {
            POSDataAccess.EditGolfOutingGolfersDetail(new
            {
                

                    EventId = Eventobj.ID,
                  TotalGolfers= GolfOutingGolfer.TotalGolfers,
                    PricePerGolfer= GolfOutingGolfer.PricePerGolfer,
                    IncludeCart= GolfOutingGolfer.IncludeCart,
                    TotalCarts= GolfOutingGolfer.TotalCarts,
                    PricePerCart= GolfOutingGolfer.PricePerCart,
                    GratuityAmountGolfer= GolfOutingGolfer.GratuityAmountGolfer,
                    Remarks= GolfOutingGolfer.Remarks




                }, response => {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var response1 = JsonConvert.DeserializeObject<GolfOutingGolfersDetailResponseBody>(response.Content);
                        JObject jsonObj = JObject.Parse(response.Content);
                        // Status is parsed from its text form, so a numeric or string Status both
                        // parse, but a missing token does not.
                        var savestatus = Int64.Parse(((JValue)jsonObj.SelectToken(@"Status")).ToString());

                        AlertManager.ShowAlert(((JValue)jsonObj.SelectToken(@"Message")).ToString(), null, 2000);
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        /// <summary>
        /// Same payload and response handling as OnEditGolflerDetail, sent to the save endpoint,
        /// with IsBusy also cleared after the alert.
        /// </summary>
        private void OnSaveGolflerDetail()
        {
            POSDataAccess.SaveGolfOutingGolfersDetail(new
            {

                EventId = Eventobj.ID,
                TotalGolfers = GolfOutingGolfer.TotalGolfers,
                PricePerGolfer = GolfOutingGolfer.PricePerGolfer,
                IncludeCart = GolfOutingGolfer.IncludeCart,
                TotalCarts = GolfOutingGolfer.TotalCarts,
                PricePerCart = GolfOutingGolfer.PricePerCart,
                GratuityAmountGolfer = GolfOutingGolfer.GratuityAmountGolfer,
                Remarks = GolfOutingGolfer.Remarks




            }, response => {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var response1 = JsonConvert.DeserializeObject<GolfOutingGolfersDetailResponseBody>(response.Content);
                        JObject jsonObj = JObject.Parse(response.Content);
                        var savestatus = Int64.Parse(((JValue)jsonObj.SelectToken(@"Status")).ToString());

                        AlertManager.ShowAlert(((JValue)jsonObj.SelectToken(@"Message")).ToString(), null, 2000);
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
        /// Deletes the golfer detail record by GolfOutingGolfer.Id. Unlike save and edit, the
        /// server's Message appears in a blocking message box rather than a timed alert.
        /// </summary>
        private void OnDeleteGolflerDetail()
        {
            POSDataAccess.DeleteGolfOutingGolfersDetail(GolfOutingGolfer.Id, response => {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var response1 = JsonConvert.DeserializeObject<GolfOutingGolfersDetailResponseBody>(response.Content);
                        JObject jsonObj = JObject.Parse(response.Content);
                        var savestatus = Int64.Parse(((JValue)jsonObj.SelectToken(@"Status")).ToString());

                        MessageBox.Show(((JValue)jsonObj.SelectToken(@"Message")).ToString());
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
        /// The page counter is advanced before CommunicationListPopulate runs, so the load sees the
        /// next page number.
        /// </summary>
        public void GetNextPage()
        {
            CurrentPage += 1;
            CommunicationListPopulate();
        }
        /// <summary>
        /// Opens the profile of the slot-one customer. An empty slot id is reported as an anonymous
        /// customer and no popup is shown.
        /// </summary>
        public void ViewCustomerProfile(object obj)
        {
            if (!this.CustomerId1.HasValue)
            {
                MessageBox.Show("Anonymous customer.");
                return;
            }

            OpenCustomerProfilePopup(Convert.ToInt32(CustomerId1.Value));

        }
        /// <summary>
        /// Same check and flow as ViewCustomerProfile, for the slot-two customer.
        /// </summary>
        public void ViewCustomerProfileSecond(object obj)
        {
            if (!this.CustomerId2.HasValue)
            {
                MessageBox.Show("Anonymous customer.");
                return;
            }

            OpenSecondCustomerProlfilePopup(Convert.ToInt32(CustomerId2.Value));

        }
        /// <summary>
        /// Shows AddCustomerPopUp in edit mode for the given id, owned by the main window. Ids of
        /// zero or less do nothing. Slot one is refreshed only when the dialog returns false and
        /// the popup reports IsGeneralSaveSuccess. Sequence1 is left as it was.
        /// </summary>
        private void OpenCustomerProfilePopup(int customerId)
        {
            if (customerId > 0)
            {
                AddCustomerPopUp window = new AddCustomerPopUp(Convert.ToInt64(customerId), EventAggregator);
                window.Owner = Application.Current.MainWindow;
                bool? dialogResult = window.ShowDialog();

                if (dialogResult == false)
                {
                    if (window.viewModel.IsGeneralSaveSuccess)
                    {
                        // obj1 is filled with the customer id, a zero golfer id and the course
                        // membership, and stays local to this block.
                        CustomerData obj1 = new CustomerData();
                        CustomerName1 = window.viewModel.Customer.FirstName + ' ' + window.viewModel.Customer.LastName;

                        CustomerId1 = (int)window.viewModel.CustomerId;
                        FirstName = window.viewModel.Customer.FirstName;
                        LastName = window.viewModel.Customer.LastName;

                        MobileNo1 = window.viewModel.Customer.MobileNo;
                        Email1 = window.viewModel.Customer.Email;

                        Address1 = window.viewModel.Address.GetFullAddress().ToString();
                        obj1.GolferID = 0;
                        obj1.CustomerId = (int)window.viewModel.CustomerId;
                        obj1.CourseMemberShip = window.viewModel.CourseMemberShip;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of OpenCustomerProfilePopup that refreshes slot two after a successful general
        /// save, leaving Sequence2 unchanged.
        /// </summary>
        private void OpenSecondCustomerProlfilePopup(int customerId)
        {
            if (customerId > 0)
            {
                AddCustomerPopUp window = new AddCustomerPopUp(Convert.ToInt64(customerId), EventAggregator);
                window.Owner = Application.Current.MainWindow;
                bool? dialogResult = window.ShowDialog();

                if (dialogResult == false)
                {
                    if (window.viewModel.IsGeneralSaveSuccess)
                    {
                        CustomerData obj1 = new CustomerData();
                        CustomerId2 = (int)window.viewModel.CustomerId;
                        CustomerName2 = window.viewModel.Customer.FirstName + ' ' + window.viewModel.Customer.LastName;
                        FirstName = window.viewModel.Customer.FirstName;
                        LastName = window.viewModel.Customer.LastName;

                        MobileNo2 = window.viewModel.Customer.MobileNo;
                        Email2 = window.viewModel.Customer.Email;

                        Address2 = window.viewModel.Address.GetFullAddress().ToString();
                        obj1.GolferID = 0;
                        obj1.CustomerId = (int)window.viewModel.CustomerId;
                        obj1.CourseMemberShip = window.viewModel.CourseMemberShip;
                    }
                }
            }
        }

        /// <summary>
        /// Recalculates the price of the player selected in the edit appointment dialog, and only
        /// when both that dialog's view model and its selected player exist.
        /// </summary>
        private void After_Update(object sender, EventArgs args)
        {
            if (editAppointmentDialogVm != null && editAppointmentDialogVm.SelectedPlayer != null)
            {
                editAppointmentDialogVm.GetCustomerPrice(editAppointmentDialogVm.SelectedPlayer, false, false);
            }
        }

        /// <summary>
        /// Requests membership details for the selected course's club only when the id is present
        /// and positive. A 401 logs out as elsewhere.
        /// </summary>
        public void GetUpdatedMembershipDetails(int? customerId)
        {
            if (customerId.HasValue)
            {

                if (customerId > 0)
                {
                    POSDataAccess.GetMembershipDetails(Convert.ToInt64(customerId), ApplicationData.Instance.SelectedCourse.Club.ClubId, response => {
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }

                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // The body is parsed and its Record entry is checked for presence.
                            JContainer Jdata = (JContainer)JsonConvert.DeserializeObject(response.Content);
                            if (Jdata["Record"] != null)
                            {
                               
                            }

                           
                        }
                    });

                }
            }
        }
        /// <summary>
        /// Brings selectedHoleGroupTempString in line with the IsSelected flags of
        /// HoleGroupResources. Selected keys are added once, since the Contains check prevents
        /// duplicates, and deselected keys are removed. Keys already in the list for items that are
        /// no longer in HoleGroupResources are left in place.
        /// </summary>
        private void CheckedHolesSelection()
        {
            foreach (var item in HoleGroupResources)
            {
                if (item.IsSelected == true)
                {
                    if (!selectedHoleGroupTempString.Contains(item.Key))
                        selectedHoleGroupTempString.Add(item.Key);
                }

                if (item.IsSelected == false)
                {
                    if (selectedHoleGroupTempString.Contains(item.Key))
                        selectedHoleGroupTempString.Remove(item.Key);
                }
            }
        }

        #region Add New Event Details
        /// <summary>
        /// Submits the event fields, both customers from LoadCustomers and the banquet figures
        /// (with an empty BlockName) to AddNewBanquetEvent. This callback clears IsBusy and shows
        /// the Message without going through the dispatcher. When Status is 1, AfterEdit is raised
        /// with a null sender.
        /// </summary>
        public void OnSaveGolfOutingEventDetails()
        {
            POSDataAccess.AddNewBanquetEvent(new
            {
                courseId = ApplicationData.Instance.SelectedCourse.ID, Id = Eventobj.ID, Title = EventTitle, startDate = EventStartDate, endDate = EventEndDate, startTime = EventStartTime, endTime = EventEndTime, eventType = EventType,
                eventStatus = EventStatus, confirmEventStatus = confirmationstatus, venue = EventVenue, gratuity = Gratuity, customers = LoadCustomers(),
                banquetAssociation = new { PreliminaryGuestCount = PreliminaryGuestCount, FinalGuestCount = FinalGuestCount, GuestCountVerified = GuestCountVerified, BlockName = "", DepositedAmount = DepositedAmount, BalanceAmount = BalanceAmount, AccountManager=AccountManager}
            }, response => {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    IsBusy = false;
                    JObject jsonObj = JObject.Parse(response.Content);
                    var savestatus = Int64.Parse(((JValue)jsonObj.SelectToken(@"Status")).ToString());

                    MessageBox.Show(((JValue)jsonObj.SelectToken(@"Message")).ToString());
                    if(savestatus==1)
                    {
                        if (AfterEdit != null)
                        {
                            AfterEdit.Invoke((object)null, null);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        /// <summary>
        /// Validates and sends the full event update. Selected hole keys are sent two ways: as the
        /// list kept by CheckedHolesSelection (holeStr) and as a comma string
        /// (HoleGroupIDs.holeStr). Customers and itinerary are rebuilt just before sending, and
        /// TaxExempt goes out as OldTaxExempt.
        /// </summary>
        public void OnUpdateGolfOutingEventDetails()
        {
            string timeSt = string.Empty;
            // For example, if keys A and B are selected, the string becomes "A,B," here and then
            // "A,B" after the last comma is removed below.
            foreach (var item2 in HoleGroupResources)
            {
                if (item2.IsSelected == true)
                {
                    if (!timeSt.Contains(item2.Key))
                        timeSt = timeSt + item2.Key + ",";
                }
            }
            if (!string.IsNullOrEmpty(timeSt))
                timeSt = timeSt.Remove(timeSt.LastIndexOf(','), 1);
            CheckedHolesSelection();
            // Hole selection is synchronised before validation, but if validation fails the method
            // returns and no request is made.
            if (!isEventValid())
            {
                return;
            }


           
            var _clubId = DataAccess.GetClub().ClubId;
            POSDataAccess.UpdateGolfEvent(new
            {
                courseId = ApplicationData.Instance.SelectedCourse.ID,
                Id = Eventobj.ID,
                Title = EventTitle,
                startDate = EventStartDate,
                endDate = EventEndDate,
                startTime = EventStartTime,
                endTime = EventEndTime,
                eventType = EventType,
                eventStatus = EventStatus,
                confirmEventStatus = ConfirmationStatus,
                venue = EventVenue,
                gratuity = Gratuity,
                customers = LoadCustomers(),
                holeStr = selectedHoleGroupTempString,
                banquetAssociation = new { PreliminaryGuestCount = PreliminaryGuestCount, FinalGuestCount = FinalGuestCount, GuestCountVerified = GuestCountVerified, BlockName = "", DepositedAmount = DepositedAmount, BalanceAmount = BalanceAmount, AccountManager = AccountManager },
         HoleGroupIDs = new { holeStr = timeSt },
                itinery = LoadEventActivities(),
                OldTaxExempt = TaxExempt
            }, response => {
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
                        JObject jsonObj = JObject.Parse(response.Content);
                        var savestatus = Int64.Parse(((JValue)jsonObj.SelectToken(@"Status")).ToString());

                        AlertManager.ShowAlert(((JValue)jsonObj.SelectToken(@"Message")).ToString(), null, 2000);
                        // The body is deserialised before Status is checked, but Record.Event is
                        // read only when Status is 1, when it is passed as AfterEdit's sender.
                        var outingResponse = JsonConvert.DeserializeObject<GolfOutingEditResponseBody>(response.Content);
                        if (savestatus == 1)
                        {
                            if (AfterEdit != null)
                            {
                                AfterEdit.Invoke((object)outingResponse.Record.Event, null);
                            }
                            if (AfterEditOnTeeSheet != null)
                            {
                                AfterEditOnTeeSheet.Invoke(null, null);
                            }
                            // Save is enabled again on both branches, so a non-1 Status still lets
                            // the user retry.
                            IsSaveEnable = true;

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
                }
            });

        }


        /// <summary>
        /// Clears the shared CustomerList and refills it with exactly two GF_Customer entries, slot
        /// one then slot two, even when a slot is empty. A null slot id becomes 0 through
        /// Convert.ToInt32 on a boxed null. FirstName, LastName and Gender are sent as null, with
        /// the display name carried in Name. The list itself is returned, so the request refers to
        /// the view model's collection.
        /// </summary>
        private object LoadCustomers()
        {
            CustomerList.Clear();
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
                Name= CustomerName1,

                Sequence=Sequence1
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
                Name=CustomerName2,

                Sequence = Sequence2
            });
            return CustomerList;
        }
        #endregion
    }
}
