/*
 * Every loader casts this object to IEventSheetViewModel, so a derived class must implement that
 * interface or the cast throws InvalidCastException. Each loader follows one pattern. It calls
 * POSDataAccess, usually with Eventobj.ID. An Unauthorized answer calls LogoutonUnAuthorizedAccess
 * and stops. An OK answer is deserialized and assigned to the interface's properties, mostly
 * through the application's dispatcher. Other answers show a message. Adding or deleting a
 * department instruction reloads the list through InstructionListPopulate, and Reset clears the
 * instruction entry fields.
 */
using Microsoft.Practices.Prism;
using Newtonsoft.Json;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.SpecialEvent;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// What the event add/edit view models share: loading the function sheet, payments, ledger,
    /// communications, instructions and attachments of the event and editing its department
    /// instructions, run on the members the view model exposes through IEventSheetViewModel.
    /// </summary>
    public abstract class AddNewEventViewModelBase : ViewModelBase
    {
        /// <summary>
        /// Keyed by the selected course's club id, not by the event. The list is replaced only when
        /// Status is 1 and the types are present; otherwise the earlier list stays.
        /// </summary>
        public void LoadVenueAndVenuType()
        {
            IEventSheetViewModel vm = (IEventSheetViewModel)this;
            // Any exception thrown inside the try is discarded without a message.
            try
            {
                POSDataAccess.GetEventVenueAndType(ApplicationData.Instance.SelectedCourse.Club.ClubId,
                  (xx) =>
                  {
                      if (xx.StatusCode == HttpStatusCode.Unauthorized)
                      {
                          LogoutonUnAuthorizedAccess();
                          return;
                      }
                      else if (xx.StatusCode == HttpStatusCode.OK)
                      {
                          Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                          {
                              EventVenueResourcesAndTypeResponse response = JsonConvert.DeserializeObject<EventVenueResourcesAndTypeResponse>(xx.Content);
                              if (response.Status == 1 && response.Record.EventVenueResourceTypes != null)
                              {
                                  vm.EventVenueResourcesAndTypesList = new ObservableCollection<EventVenueResourcesAndTypes>();
                                  vm.EventVenueResourcesAndTypesList.AddRange(response.Record.EventVenueResourceTypes);
                              }
                          }));
                      }
                      else
                      {
                          // Shows RestSharp's ErrorMessage, which may be empty when the server
                          // answered with an error status.
                          MessageBox.Show(xx.ErrorMessage);
                      }

                  });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fetches the event's function sheet and rebuilds the meal, instruction, add-on, course
        /// and customer properties from one response. IsBusy is cleared on every path except
        /// Unauthorized.
        /// </summary>
        protected void LoadFunctionSheet()
        {
            IEventSheetViewModel vm = (IEventSheetViewModel)this;
            // Set before the request. Every path except Unauthorized clears it again.
            vm.IsBusy = true;
            // Eventobj must be set before this is called, because its ID is read here.
            POSDataAccess.GetFunctionSheetList(new
            {
                EventId = vm.Eventobj.ID
            }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            FunctionSheetResponseBody response = JsonConvert.DeserializeObject<FunctionSheetResponseBody>(xx.Content);
                            // The flat menu list is reset to empty and the three meal collections
                            // to null, so a reload does not append to the last result.
                            vm.FunctionSheetMeals = new ObservableCollection<MealTypeProducts>(response.Record.Details.Menu.Meals);
                            vm.FunctionSheetMenus = new ObservableCollection<EventProductsClass>();
                            vm.FunctionSheetLunchCollection = null;
                            vm.FunctionSheetDinnerCollection = null;
                            vm.FunctionSheetBreakfastCollection = null;
                            foreach (MealTypeProducts item in vm.FunctionSheetMeals)
                            {
                                // Meal types are compared exactly as "Lunch" and "Dinner".
                                if (item.MealType == "Lunch")
                                {
                                    // On the first match the collection is a copy of the meal's
                                    // Products list. Later meals of the same type are appended to it.
                                    if (vm.FunctionSheetLunchCollection == null)
                                    {
                                        vm.FunctionSheetLunchCollection = new ObservableCollection<EventProductsClass>(item.Products);
                                    }
                                    else
                                    {
                                        vm.FunctionSheetLunchCollection.AddRange(item.Products);
                                    }
                                }
                                else if (item.MealType == "Dinner")
                                {
                                    if (vm.FunctionSheetDinnerCollection == null)
                                    {
                                        vm.FunctionSheetDinnerCollection = new ObservableCollection<EventProductsClass>(item.Products);
                                    }
                                    else
                                    {
                                        vm.FunctionSheetDinnerCollection.AddRange(item.Products);
                                    }
                                }
                                else
                                {
                                    // Every meal type other than "Lunch" and "Dinner", null
                                    // included, is collected as breakfast.
                                    if (vm.FunctionSheetBreakfastCollection == null)
                                    {
                                        vm.FunctionSheetBreakfastCollection = new ObservableCollection<EventProductsClass>(item.Products);
                                    }
                                    else
                                    {
                                        vm.FunctionSheetBreakfastCollection.AddRange(item.Products);
                                    }
                                }
                            }



                            foreach (MealTypeProducts item in vm.FunctionSheetMeals)
                            {
                                // Each meal's Total is the sum of its products' totals. All
                                // products of all meals are appended into one flat menu list. For
                                // example, 3 lunch and 2 dinner products give 5 menu rows.
                                item.Total = item.Products.Sum(x => x.Total);
                                if (vm.FunctionSheetMenus == null)
                                {
                                    vm.FunctionSheetMenus = item.Products;
                                }
                                else
                                {
                                    vm.FunctionSheetMenus.AddRange(item.Products);
                                }
                            }

                            if (vm.FunctionSheetMenus != null & vm.FunctionSheetMenus.Count != 0)
                            {
                                // The menu section shows when at least one product came back.
                                vm.MenuVisibility = true;
                            }
                            else
                            {
                                vm.MenuVisibility = false;
                            }

                            vm.FunctionSheetInstructionsList = new ObservableCollection<EventInstructions>(
                                response.Record.Details.Instruction.EventInstructions);

                            if (vm.FunctionSheetInstructionsList != null && vm.FunctionSheetInstructionsList.Count != 0)
                            {
                                vm.InstructionVisibility = true;
                                // Groups the instruction texts by department in first-seen order;
                                // departments are matched case-sensitively. For example, (Kitchen,
                                // A), (Bar, B), (Kitchen, C) give Kitchen [A, C] and Bar [B].
                                vm.DepartmentToInstructions = new ObservableCollection<DepartmentToInstructions>();
                                foreach (var item in vm.FunctionSheetInstructionsList)
                                {
                                    if (!vm.DepartmentToInstructions.Any(p => p.Department == item.Department))
                                    {
                                        DepartmentToInstructions dph = new DepartmentToInstructions();
                                        dph.Instructions = new List<Instruction>();
                                        dph.Department = item.Department;

                                        dph.Instructions.Add(new Instruction()
                                        {
                                            Name = item.Instructions
                                        });

                                        vm.DepartmentToInstructions.Add(dph);
                                    }
                                    else
                                    {
                                        var existingDeptToInstruction = vm.DepartmentToInstructions.Where(p => p.Department == item.Department).FirstOrDefault();
                                        existingDeptToInstruction.Instructions.Add(new Instruction()
                                        {
                                            Name = item.Instructions

                                        });
                                    }
                                }
                            }
                            else
                            {
                                vm.InstructionVisibility = false;
                            }

                            vm.FunctionSheetAddOns = new ObservableCollection<AddOnTypeProducts>(
                                response.Record.Details.AddOn.Products);
                            if (vm.FunctionSheetAddOns != null && vm.FunctionSheetAddOns.Count != 0)
                            {
                                // The add-on section shows when at least one add-on product came
                                // back.
                                vm.AddOnsVisibility = true;
                            }
                            else
                            {
                                vm.AddOnsVisibility = false;
                            }

                            vm.CourseDetails = response.Record.Course;
                            vm.FunctionSheetBanquetProfile = response.Record.Details.EventBanquetProfile;
                            vm.FunctionSheetEventDetail = response.Record.Details;
                            vm.FunctionSheetCustomer = new ObservableCollection<UserModel>(
                                response.Record.Details.Customers);

                            // The first customer of the response, or null when there are none.
                            vm.FunctionSheetSingleCustomer = vm.FunctionSheetCustomer.FirstOrDefault();
                            vm.IsBusy = false;
                        }));
                }
                else
                {
                    vm.IsBusy = false;
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        /// <summary>
        /// Does not touch IsBusy.
        /// </summary>
        protected void LoadPayments()
        {
            IEventSheetViewModel vm = (IEventSheetViewModel)this;
            POSDataAccess.GetEventTransactionsDetails(vm.Eventobj.ID, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {

                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        var eventDetailModel = JsonConvert.DeserializeObject<EventTransactionResponseBody>(xx.Content);
                        // With no transactions, the list is only emptied; the balance, dates and
                        // button flags keep their earlier values.
                        if (eventDetailModel.Record.EventTransactions != null)
                        {
                            vm.Balance = eventDetailModel.Record.TotalAmount;
                            vm.DepositedBalance = eventDetailModel.Record.DepositedAmount;
                            vm.Applied = eventDetailModel.Record.Applied;
                            vm.Liability = eventDetailModel.Record.Liability;
                            vm.RemainBalance = eventDetailModel.Record.RemainAmount;
                            vm.FinalPaymentDate = eventDetailModel.Record.FinalPaymentDate;
                            vm.IsEventFinalize = eventDetailModel.Record.IsEventFinalize;
                            // All three buttons are turned off, then each is turned on by its own
                            // rule. Post revenue needs unposted revenue and an event that is not
                            // finalized. Close needs posted revenue, an event that is not
                            // finalized and a remaining balance of 0. Reopen needs a finalized
                            // event with posted revenue. For example, posted revenue, not
                            // finalized and 0 remaining enable only Close.
                            vm.PostRevenueEnable = false;
                            vm.CloseEventEnable = false;
                            vm.ReOpenEventEnable = false;
                            if (!eventDetailModel.Record.RevenuePosted && !vm.IsEventFinalize)
                            {
                                vm.PostRevenueEnable = true;
                            }
                            if (eventDetailModel.Record.RevenuePosted && !vm.IsEventFinalize && vm.RemainBalance == 0)
                            {
                                vm.CloseEventEnable = true;
                            }
                            if (vm.IsEventFinalize && eventDetailModel.Record.RevenuePosted)
                            {
                                vm.ReOpenEventEnable = true;
                            }
                            eventDetailModel.Record.EventTransactions.ForEach(e =>
                            {
                                // TimeZone.ToLocalTime treats any time not marked Local as UTC and
                                // converts it to the machine's zone.
                                e.CreatedAt = TimeZone.CurrentTimeZone.ToLocalTime(e.CreatedAt);
                                e.UpdatedAt = TimeZone.CurrentTimeZone.ToLocalTime(e.UpdatedAt);
                            });
                            vm.EventTransactionsList = new ObservableCollection<EventTransaction>(eventDetailModel.Record.EventTransactions);

                        }
                        else
                        {
                            vm.EventTransactionsList = new ObservableCollection<EventTransaction>();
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
        /// Loads one page of 10 messages for the page in CurrentPage. The page is appended to a
        /// non-empty list, so paging builds up one list; starting again from an empty list replaces
        /// it.
        /// </summary>
        public void CommunicationListPopulate()
        {
            IEventSheetViewModel vm = (IEventSheetViewModel)this;
            vm.IsBusy = true;
            var Id = vm.Eventobj.ID;
            var Pagenumber = vm.CurrentPage;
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
                    // Deserialized in the response callback. TotalPages is also set there, not in
                    // the dispatched block, so it can be updated before the new messages appear.
                    var CustomerdataList = JsonConvert.DeserializeObject<CommunicationResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        vm.IsBusy = false;
                        if (vm.CommunicationList == null || vm.CommunicationList.Count == 0)
                        {
                            vm.CommunicationList = new ObservableCollection<EventMessages>(CustomerdataList.Record.Communications);
                        }
                        else
                        {
                            vm.CommunicationList.AddRange(CustomerdataList.Record.Communications);
                        }
                        // The logged-in user's id is compared with each message's AdminUserId as a
                        // string. Matching messages, across the whole list and not only the new
                        // page, are flagged as the user's own and have CreatedAt converted to
                        // local time. Other messages keep their server time.
                        var userLoginId = DataAccess.GetLoggedInUser().Id;
                        vm.CommunicationList.Where(x => userLoginId == x.AdminUserId.ToString()).ToList().ForEach(x => x.IsUserLoginId = true);
                        vm.CommunicationList.Where(x => userLoginId == x.AdminUserId.ToString()).ToList().ForEach(x => x.CreatedAt = TimeZone.CurrentTimeZone.ToLocalTime(Convert.ToDateTime(x.CreatedAt)));
                    });
                    vm.TotalPages = CustomerdataList.TotalPages;
                }
                else
                {
                    System.Windows.MessageBox.Show("Something went wrong");
                }

            });
        }

        /// <summary>
        /// Everything runs in the response callback; nothing is queued on the dispatcher.
        /// </summary>
        public void InstructionListPopulate()
        {
            IEventSheetViewModel vm = (IEventSheetViewModel)this;
            vm.IsBusy = true;
            POSDataAccess.GetEventInstructionList(new { EventId = vm.Eventobj.ID }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    EventInstructionsResponseBody EventInstructionsResponseBody = JsonConvert.DeserializeObject<EventInstructionsResponseBody>(xx.Content);
                    vm.EventInstructionList = new ObservableCollection<EventInstructions>(EventInstructionsResponseBody.Record.Instruction.EventInstructions);
                    var DepartmentList = EventInstructionsResponseBody.Record.Instruction.Departments;
                    vm.EventTypeDepartments = new ObservableCollection<EventTypeDepartment>(EventInstructionsResponseBody.Record.EventTypeDepartments);
                    List<DepartmentsInstruction> list = new List<DepartmentsInstruction>();
                    // One row for each department the server lists. A department shows as having
                    // instructions when any instruction matches it case-insensitively and has
                    // non-empty text. For example, departments Kitchen and Bar with one "kitchen"
                    // instruction give Kitchen Visible and Bar Collapsed.
                    foreach (var department in DepartmentList)
                    {
                        var hasIns = vm.EventInstructionList.Any(ins => string.Equals(ins.Department, department, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(ins.Instructions));
                        list.Add(new DepartmentsInstruction
                        {
                            DeprtmentName = department,
                            HasInstructions = hasIns ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed
                        });
                    }

                    vm.DepartmentsInstruction = list;

                    vm.IsBusy = false;
                }
                else
                {
                    // IsBusy is cleared after the message.
                    HandleResponseMessage("Something went wrong", null);
                    vm.IsBusy = false;
                }
            });
        }

        public void LoadAttachmentsCollection()
        {
            IEventSheetViewModel vm = (IEventSheetViewModel)this;
            try
            {
                // Does nothing without an event, so the busy flag is not set in that case.
                if (vm.Eventobj != null)
                {
                    vm.IsBusy = true;
                    POSDataAccess.GetAttachmentEvent(vm.Eventobj.ID, xx =>
                    {
                        // Unlike the other loaders, this one clears IsBusy after an Unauthorized
                        // logout.
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            vm.IsBusy = false;
                            return;
                        }

                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            var responseBody = JsonConvert.DeserializeObject<EventAttachmentResponceBody>(xx.Content);
                            // A null body leaves the earlier attachment list in place.
                            if (responseBody != null)
                            {
                                vm.EventAttachmentList = new ObservableCollection<EventAttachment>(responseBody.Record);
                            }
                            vm.IsBusy = false;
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
        /// Does not touch IsBusy.
        /// </summary>
        protected void LoadEventLedgers()
        {
            IEventSheetViewModel vm = (IEventSheetViewModel)this;
            POSDataAccess.GetEventLedgerDetails(vm.Eventobj.ID, (System.Action<RestSharp.IRestResponse>)(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = JsonConvert.DeserializeObject<EventLedgerResponseBody>(xx.Content);
                        if (response.Record != null)
                        {
                            // A missing PaidAt becomes the current UTC time before conversion, so
                            // such rows show the local time at which the ledger was loaded.
                            response.Record.ForEach(e => e.PaidAt = TimeZone.CurrentTimeZone.ToLocalTime(e.PaidAt ?? DateTime.UtcNow));
                            vm.EventLedgerList = new ObservableCollection<EventLedgerData>(response.Record);
                        }
                        else
                            vm.EventLedgerList = new ObservableCollection<EventLedgerData>();
                    }));
                }
                else
                    this.HandleResponseMessage(xx.ErrorMessage);
            }));
        }

        public void Reset()
        {
            IEventSheetViewModel vm = (IEventSheetViewModel)this;
            // Clears the department name and instruction entry fields after an instruction is
            // deleted.
            vm.DepartmentName = string.Empty;
            vm.Instruction = string.Empty;
        }

        /// <summary>
        /// Handler for an adjustment's save; it reloads only the ledger.
        /// </summary>
        public void EventAdjustment_AfterSave(object sender, EventArgs e)
        {
            LoadEventLedgers();
        }

        protected void OnAddNewDepartment()
        {
            IEventSheetViewModel vm = (IEventSheetViewModel)this;
            vm.IsBusy = true;
            var courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // Id 0 posts a new instruction. The selected department must be set, and its name is
            // trimmed. The text is sent as typed.
            POSDataAccess.AddEventInstructionData(new { id = 0, eventId = vm.Eventobj.ID, department = vm.SelectedDepartmentInstruction.DeprtmentName.Trim(), Instructions = vm.Instruction }, (IRestResponse xx) =>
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
                        vm.IsBusy = false;

                    }));
                }
                else
                {
                    HandleResponseMessage("Something went wrong", null);
                }
                // Runs after both success and failure, so the list shows the server's state. On
                // failure its own finish clears the busy flag that the OK branch would have
                // cleared.
                InstructionListPopulate();
            });
        }

        protected void OnRemoveDepartment()
        {
            IEventSheetViewModel vm = (IEventSheetViewModel)this;


            var courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // Picks the instruction whose department matches the selection case-insensitively and
            // whose text equals the entry field exactly. With no match, FirstOrDefault yields the
            // default id and that id is sent to DeleteInstruction.
            var id = vm.EventInstructionList.Where(x => x.Department.Equals(vm.SelectedDepartmentInstruction.DeprtmentName.Trim(), StringComparison.OrdinalIgnoreCase) && x.Instructions == vm.Instruction).Select(s => s.Id).FirstOrDefault();

            var eventId = vm.InstructionId;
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
                        vm.IsBusy = false;
                        InstructionListPopulate();
                        // After a successful delete the list is reloaded and the entry fields are
                        // cleared.
                        Reset();
                    }));
                }
                else
                {
                    HandleResponseMessage("Something went wrong", null);
                }
            });
        }

        protected void OnOpenManageDepartment()
        {
            IEventSheetViewModel vm = (IEventSheetViewModel)this;
            // A modal popup owned by the main window. While it is open, each AfterEdit reloads the
            // instruction list.
            ManageDepartmentPopup window = new ManageDepartmentPopup(vm.Eventobj,null);
            window.viewModel.AfterEdit += ViewModel_AfterEdit;
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
            // After the popup closes, a successful result clears the department field and reloads
            // the list again.
            if (window.viewModel.IsSuccess)
            {
                vm.DepartmentName = string.Empty;
            InstructionListPopulate();
            }
        }

        protected void ViewModel_AfterEdit(object sender, EventArgs e)
        {
            // Shared reload handler that this class attaches to the manage-department popup's
            // AfterEdit.
            InstructionListPopulate();
        }
    }
}
