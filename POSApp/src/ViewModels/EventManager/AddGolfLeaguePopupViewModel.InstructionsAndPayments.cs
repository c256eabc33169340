/*
 * Manages a golf league event's fee types, department instructions and payments, and loads its
 * payment totals and schedule. Most actions post data through POSDataAccess and handle the
 * callback in one pattern: a 401 logs the user out, a 200 is parsed from JSON (UI-bound updates
 * are queued on the application dispatcher), and any other status shows a message. IsBusy and
 * IsSaveEnable are the shared flags that lock and unlock the form around these requests.
 * InstructionListPopulate rebuilds EventInstructionList, and OnSaveInstruction and
 * OnRemoveDepartment read that list to choose which record to add, update or delete. The deposit
 * and final payment paths hand an order line item to the POS through the event aggregator instead
 * of posting it here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Events;
using POSApp.Properties;
using RestSharp;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.EventManager
{
    public partial class AddGolfLeaguePopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Checks each fee type, fills in its price, cart flag and rate ids from the chosen rack or
        /// class rate, then posts the event ID, remarks and the whole list. A Status of 1 in the
        /// reply replaces GolfLeagueGolfer with the server's copy. IsSaveEnable is turned off first
        /// so the form cannot save twice, and each validation exit turns it back on.
        /// </summary>
        private void OnSaveGolflerDetail()
        {
            _ = GolfLeagueGolfer;
            IsSaveEnable = false;
            // A zero or null count stops the save. The count is then reset to the number of rows
            // already in the list (three rows give 3), or to 0 when there are none.
            if (TypeOfGolfers == 0 || TypeOfGolfers == null)
            {
                _ = MessageBox.Show("Please enter 'Number of Fee Types'");
                if (GolfleagueFeeTypesList != null && GolfleagueFeeTypesList.Count > 0)
                {
                    TypeOfGolfers = GolfleagueFeeTypesList.Count;
                }
                else
                {
                    TypeOfGolfers = 0;
                }
                IsSaveEnable = true;
                return;
            }
            // When the fee type list is null, nothing is saved and IsSaveEnable is turned back on.
            if (GolfleagueFeeTypesList != null)
            {
                // Checks and rate lookup happen row by row. When a later row fails a check, the
                // rows before it keep the ids and prices already written to them in this pass.
                foreach (GolfleagueFeeType eventTransaction in GolfleagueFeeTypesList)
                {
                    if (string.IsNullOrEmpty(eventTransaction.Title))
                    {
                        _ = MessageBox.Show("Fee Type field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                    // A golfer count of zero counts as missing, like null. The price check below
                    // rejects only null, so a price of 0 is accepted.
                    if (eventTransaction.TotalGolfers == 0 || eventTransaction.TotalGolfers == null)
                    {
                        _ = MessageBox.Show("Number of golfers field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                    if (eventTransaction.PricePerGolfer == null)
                    {
                        _ = MessageBox.Show("Price per golfer field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                    // A rack rate outranks a class rate, so the class selection is never read when
                    // a rack rate is selected. An ID of 0 means no rate was picked: RackRateId is
                    // cleared, while the typed price and any existing ClassRuleId are left as they
                    // are.
                    if (eventTransaction.SelectedRackLeagueRates != null)
                    {
                        _ = eventTransaction.SelectedRackLeagueRates.ID;
                        if (eventTransaction.SelectedRackLeagueRates.ID == 0)
                        {
                            eventTransaction.RackRateId = null;
                        }
                        else
                        {
                            eventTransaction.RackRateId = eventTransaction.SelectedRackLeagueRates.ID;
                            // The rate's price replaces whatever price was typed, and IncludeCart
                            // follows the rate's IsCart flag.
                            eventTransaction.PricePerGolfer = (decimal)(eventTransaction.SelectedRackLeagueRates?.Rate);
                            if (eventTransaction.SelectedRackLeagueRates.IsCart)
                            {
                                eventTransaction.IncludeCart = true;
                            }
                            else
                            {
                                eventTransaction.IncludeCart = false;
                            }

                            // Clearing the other id means only the rack rate is sent as this row's
                            // rate source.
                            eventTransaction.ClassRuleId = null;
                        }
                    }
                    else if (eventTransaction.SelectedClassRateItem != null)
                    {
                        _ = eventTransaction.SelectedClassRateItem.ID;
                        if (eventTransaction.SelectedClassRateItem.ID == 0)
                        {
                            eventTransaction.ClassRuleId = null;
                        }
                        else
                        {
                            eventTransaction.ClassRuleId = eventTransaction.SelectedClassRateItem.ID;
                            eventTransaction.PricePerGolfer = (decimal)(eventTransaction.SelectedClassRateItem?.Rate);
                            if (eventTransaction.SelectedClassRateItem.IsCart)
                            {
                                eventTransaction.IncludeCart = true;
                            }
                            else
                            {
                                eventTransaction.IncludeCart = false;
                            }

                            // Same rule as the rack branch: once a class rate is chosen, any rack
                            // rate id is cleared.
                            eventTransaction.RackRateId = null;
                        }
                    }
                    else
                    {
                        // With neither rate selected, both ids are cleared and the price stays as
                        // entered.
                        eventTransaction.RackRateId = null;
                        eventTransaction.ClassRuleId = null;
                    }
                }
                var golfLeagueFeeType = new
                {
                    EventId = Eventobj.ID,
                    Remarks = GolfLeagueGolfer.Remarks,
                    GolfleagueFeeTypes = GolfleagueFeeTypesList
                };
                IsBusy = true;
                // IsBusy is set just before the request and cleared in the OK and error branches
                // of this callback.
                POSDataAccess.AddEditGolfLeagueGolfersDetail(golfLeagueFeeType, delegate (IRestResponse xx)
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsSaveEnable = true;
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            _ = Application.Current.Dispatcher.BeginInvoke((Action)delegate
                            {
                                Newtonsoft.Json.Linq.JObject respJson = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                                // Status is read as a string token and parsed to long. The Message
                                // token is shown whatever the status is.
                                long resultStatus = long.Parse(((JToken)respJson).SelectToken("Status").Value<JValue>().ToString());
                                AlertManager.ShowAlert(((JToken)respJson).SelectToken("Message").Value<JValue>().ToString());
                                if (resultStatus == 1)
                                {
                                    GolfLeagueGolfersDetailResponseBody detailResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfLeagueGolfersDetailResponseBody>(xx.Content);
                                    GolfLeagueGolfer = detailResponse.Record.GolfLeagueGolfersDetail;
                                    // Golfers per week is recomputed from the returned fee types.
                                    // For example, rows with 8 and 12 golfers give 20.
                                    GolfLeagueGolfer.GolfersPerWeek = GolfLeagueGolfer.GolfleagueFeeTypes.Sum((GolfleagueFeeType x) => x.TotalGolfers);
                                    // Subscribers get the server's detail as the sender, with null
                                    // event arguments.
                                    AfterEditGolferDetails?.Invoke(detailResponse.Record.GolfLeagueGolfersDetail, null);
                                    // The nested BeginInvoke queues the reload to run after the
                                    // current dispatcher work has finished.
                                    _ = Application.Current.Dispatcher.BeginInvoke((Action)delegate
                                    {
                                        LoadGolfLeagueGolfersDetails();
                                    });
                                }

                                IsSaveEnable = true;
                                IsBusy = false;
                            });
                        }
                        else
                        {
                            _ = MessageBox.Show("Something went wrong");
                            IsSaveEnable = true;
                            IsBusy = false;
                        }
                    }
                });
            }
            else
            {
                IsSaveEnable = true;
            }
        }

        /// <summary>
        /// Posts a new instruction with Id 0 for the current event, using DepartmentName and
        /// Instruction as they stand, without checks or trimming.
        /// </summary>
        private void OnAddNewDepartment()
        {
            IsBusy = true;
            IsSaveEnable = false;
            _ = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            _ = SelectedDepartmentInstruction;

            POSDataAccess.AddEventInstructionData(new
            {
                Id = 0,
                eventId = Eventobj.ID,
                department = DepartmentName,
                instructions = Instruction

            }, delegate (IRestResponse xx)
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsSaveEnable = true;
                }
                else
                {
                    // Only the OK path clears IsBusy here. The error path leaves that to the
                    // refresh below, which sets IsBusy and clears it when its own response
                    // arrives.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        _ = Application.Current.Dispatcher.BeginInvoke((Action)delegate
                        {
                            IsBusy = false;
                            IsSaveEnable = true;
                        });
                    }
                    else
                    {
                        _ = MessageBox.Show("Something went wrong");
                        IsSaveEnable = true;
                    }

                    // The list is refreshed after both OK and error responses, but not after a
                    // 401.
                    InstructionListPopulate();
                }
            });
        }

        /// <summary>
        /// Opens the department manager as a modal dialog owned by the main window. ShowDialog
        /// blocks, so the success check runs only after the dialog closes.
        /// </summary>
        private void OpenManageDepartment()
        {
            ManageDepartmentPopup manage = new(Eventobj, EventTypeDepartment);
            // Subscribing before ShowDialog means each edit made inside the dialog refreshes the
            // instruction list while it is still open.
            manage.viewModel.AfterEdit += ViewModel_AfterEdit;
            manage.Owner = Application.Current.MainWindow;
            _ = manage.ShowDialog();
            if (manage.viewModel.IsSuccess)
            {
                DepartmentName = string.Empty;
                InstructionListPopulate();
            }
        }

        private void OnRemoveDepartment()
        {
            _ = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            _ = SelectedDepartmentInstruction;
            // The record to delete is the first whose department matches the selection ignoring
            // case and whose text equals Instruction exactly. For example, "pro shop" matches a
            // stored "Pro Shop". With no match, FirstOrDefault yields 0, and that value is what
            // gets sent.
            long Id = EventInstructionList.Where((EventInstructions x) => x.Department.Equals(SelectedDepartmentInstruction, StringComparison.OrdinalIgnoreCase) && (x.Instructions == Instruction)).Select((EventInstructions s) => s.Id).FirstOrDefault();
            _ = InstructionId;
            // The id lookup above runs before these checks, but nothing is sent until both pass.
            if (string.IsNullOrEmpty(SelectedDepartmentInstruction))
            {
                _ = MessageBox.Show("Please select department");
                return;
            }

            if (string.IsNullOrEmpty(Instruction))
            {
                _ = MessageBox.Show("There is no instruction to delete");
                return;
            }

            // Answering No ends the method without changing anything.
            if (MessageBox.Show("Are you sure, you want to delete?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                IsBusy = true;
                POSDataAccess.DeleteGolfLeagueInstruction(Id, delegate (IRestResponse xx)
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            _ = Application.Current.Dispatcher.BeginInvoke((Action)delegate
                            {
                                IsBusy = false;
                                Newtonsoft.Json.Linq.JObject respJson = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                                long result = long.Parse(((JToken)respJson).SelectToken("Status").Value<JValue>().ToString());
                                _ = MessageBox.Show(((JToken)respJson).SelectToken("Message").Value<JValue>().ToString());
                                // Only Status 1 clears the instruction text here. The list refresh
                                // and Reset then run for any parsed reply.
                                if (result == 1)
                                {
                                    Instruction = string.Empty;
                                }

                                InstructionListPopulate();
                                Reset();
                            });
                        }
                        else
                        {
                            _ = MessageBox.Show("Something went wrong");
                            IsBusy = false;
                        }
                    }
                });
            }
        }


        /// <summary>
        /// Saves an instruction as an add or an update. When no loaded instruction has this
        /// department name (ignoring case), it posts Id 0. Otherwise it posts the id of the
        /// matching record.
        /// </summary>
        private void OnSaveInstruction()
        {
            IsSaveEnable = false;
            IsBusy = true;

            // Whitespace-only input counts as empty. Each check undoes the busy and save flags
            // before returning.
            if (string.IsNullOrWhiteSpace(DepartmentName))
            {
                _ = MessageBox.Show("Please enter Department Name");
                IsBusy = false;
                IsSaveEnable = true;
                return;
            }

            if (string.IsNullOrWhiteSpace(Instruction))
            {
                _ = MessageBox.Show("Please enter Instruction");
                IsBusy = false;
                IsSaveEnable = true;
                return;
            }

            // The lookup uses the untrimmed name while the payload trims it. So " Pro Shop" does
            // not match a stored "Pro Shop" and is sent as a new record.
            if (EventInstructionList.Count(a => a.Department.Equals(DepartmentName, StringComparison.OrdinalIgnoreCase)) == 0)
            {
                POSDataAccess.AddGetGolfLeagueInstructionData(new
                {
                    Id = 0,
                    eventId = Eventobj.ID,
                    department = DepartmentName.Trim(),
                    instructions = Instruction.Trim()
                }, delegate (IRestResponse xx)
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsSaveEnable = true;
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            _ = Application.Current.Dispatcher.BeginInvoke((Action)delegate
                            {
                                IsBusy = false;
                                Newtonsoft.Json.Linq.JObject respJson = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                                _ = long.Parse(((JToken)respJson).SelectToken("Status").Value<JValue>().ToString());
                                AlertManager.ShowAlert(((JToken)respJson).SelectToken("Message").Value<JValue>().ToString());
                                IsSaveEnable = true;
                            });
                        }
                        else
                        {
                            _ = MessageBox.Show("Something went wrong");
                            IsSaveEnable = true;
                        }
                        // In this branch the refresh and Reset run straight from the callback, so
                        // the fields can be cleared before the alert queued above is shown.
                        InstructionListPopulate();
                        Reset();
                    }
                });
            }
            else
            {
                // Every match overwrites InstructionId, so when several records share the
                // department, the last one in the list is the one updated.
                foreach (EventInstructions instruction in EventInstructionList)
                {
                    if (instruction.Department.Equals(DepartmentName, StringComparison.OrdinalIgnoreCase))
                    {
                        InstructionId = instruction.Id;
                    }
                }

                // This update sends the typed DepartmentName, trimmed, as the department saved.
                POSDataAccess.AddGetGolfLeagueInstructionData(new
                {
                    Id = InstructionId,
                    eventId = Eventobj.ID,
                    department = DepartmentName.Trim(),
                    instructions = Instruction.Trim()
                }, delegate (IRestResponse xx)
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsSaveEnable = true;
                    }
                    else
                    {
                        // Unlike the add branch, this one updates state and shows its message box
                        // directly from the callback rather than through the dispatcher. The
                        // parsed status is discarded.
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            IsBusy = false;
                            Newtonsoft.Json.Linq.JObject respJson = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                            _ = long.Parse(((JToken)respJson).SelectToken("Status").Value<JValue>().ToString());
                            _ = MessageBox.Show(((JToken)respJson).SelectToken("Message").Value<JValue>().ToString());
                        }
                        else
                        {
                            _ = MessageBox.Show("Something went wrong");
                        }

                        // The save button, the list refresh and the field reset run here after
                        // both OK and error replies.
                        IsSaveEnable = true;
                        InstructionListPopulate();
                        Reset();
                    }
                });
            }
        }

        /// <summary>
        /// Clears both input fields. It is called after each instruction save or delete reply.
        /// </summary>
        public void Reset()
        {
            DepartmentName = string.Empty;
            Instruction = string.Empty;
        }

        /// <summary>
        /// Fetches the event's instructions and replaces EventInstructionList,
        /// DepartmentsInstruction and EventTypeDepartments with new instances. Bindings therefore
        /// see whole new collections. The add-or-update choice in OnSaveInstruction depends on this
        /// list being current.
        /// </summary>
        public void InstructionListPopulate()
        {
            IsBusy = true;
            // The event's ID is sent under the OrganizationId key.
            POSDataAccess.GetGolfLeagueEventInstructionList(new { OrganizationId = Eventobj.ID }, delegate (IRestResponse xx)
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        EventInstructionsResponseBody eventInstructionsResponseBody = JsonConvert.DeserializeObject<EventInstructionsResponseBody>(xx.Content);
                        EventInstructionList = new ObservableCollection<EventInstructions>(eventInstructionsResponseBody.Record.Instruction.EventInstructions);
                        List<string> departments = eventInstructionsResponseBody.Record.Instruction.Departments;
                        DepartmentsInstruction = departments;
                        EventTypeDepartments = new ObservableCollection<EventTypeDepartment>(eventInstructionsResponseBody.Record.EventTypeDepartments);
                        IsBusy = false;
                    }
                    else
                    {
                        _ = MessageBox.Show("Something went wrong");
                        IsBusy = false;
                    }
                }
            });
        }

        /// <summary>
        /// Raised by the department manager dialog after an edit, so the instructions here stay in
        /// step with its changes.
        /// </summary>
        private void ViewModel_AfterEdit(object sender, EventArgs e)
        {
            InstructionListPopulate();
        }

        /// <summary>
        /// Books a deposit by publishing one untaxed, undiscounted line item to the POS. For
        /// example, an EventAmount of 250.00 sets CostPrice, UnitListPrice, UnitPrice and Amount
        /// all to 250.00, with quantity 1. The view then switches to the POS tab and this popup
        /// closes.
        /// </summary>
        private void OnEventPayment()
        {
            // Taken together the two tests pass only a positive amount. Zero or a negative amount
            // shows the prompt.
            if (EventAmount != decimal.Zero && EventAmount > decimal.Zero)
            {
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
                OrderLineItemObj.Item = new EventItem()
                {
                    Id = 0,
                    CourseEventId = eventobj.ID,
                    PaymentType = PaymentsOption.Deposite.ToString(),
                    Amount = EventAmount,
                    IsTaxExempt = eventobj.IsTaxExempt
                };
                GolfLeagueEventPayment eventPayment = EventAggregator.GetEvent<GolfLeagueEventPayment>();
                // Customer is set before Publish so it is already in place when subscribers run.
                // It is the event's first customer, or null when the list is empty.
                eventPayment.Customer = eventobj.Customers.FirstOrDefault();
                eventPayment.Publish(OrderLineItemObj);
                EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                IsPaymentMode = true;
                addgolfleaguepopview.Close();
            }
            else
            {
                _ = System.Windows.Forms.MessageBox.Show("Please enter amount");
            }
        }

        /// <summary>
        /// Opens a modal deposit dialog for one golfer. The dialog is kept in a field so the
        /// success handler can close it.
        /// </summary>
        private void OnEventGolferPayment(EventGolfer eventGolfer)
        {
            eventPaymentsPopup2 = new EventPaymentsPopup2(EventsOption.GolfLeague, PaymentsOption.Deposite, EventAggregator, eventGolfer);

            eventPaymentsPopup2.Owner = Application.Current.MainWindow;
            eventPaymentsPopup2.viewModel.AfterPaymentSuccessfull += ViewModel_AfterPaymentSuccessfull;
            _ = eventPaymentsPopup2.ShowDialog();
        }

        private void SendPaymentLinkCommand(EventGolfer eventGolfer)
        {
            // The prefix is the lowercased text after the first '@' in CurrentVersion, so
            // "App@Prod" gives "prod". The value must contain an '@', or indexing [1] throws.
            var prefix = ApplicationData.Instance.CurrentVersion.ToLower().Split('@')[1];
            IsBusy = true;
            POSDataAccess.SendPaymentLink(new { version = prefix, data = eventGolfer }, delegate (IRestResponse xx)
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        _ = Application.Current.Dispatcher.BeginInvoke((Action)delegate
                        {
                            Newtonsoft.Json.Linq.JObject respJson = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                            long resultStatus = long.Parse(((JToken)respJson).SelectToken("Status").Value<JValue>().ToString());
                            AlertManager.ShowAlert(((JToken)respJson).SelectToken("Message").Value<JValue>().ToString());
                        });
                    }
                    else
                    {
                        _ = MessageBox.Show("Something went wrong!");
                    }
                }

                // IsBusy is cleared after OK and error replies. The Unauthorized branch returns
                // before reaching this line.
                IsBusy = false;
            });
        }

        /// <summary>
        /// After a successful payment, closes whichever payment popups were opened and then the
        /// league popup itself.
        /// </summary>
        private void ViewModel_AfterPaymentSuccessfull(object sender, EventArgs e)
        {
            if (eventPaymentspopup != null)
            {
                eventPaymentspopup.Close();
            }

            if (eventPaymentsPopup2 != null)
            {
                eventPaymentsPopup2.Close();
            }
            addgolfleaguepopview.Close();
        }


        /// <summary>
        /// Books the remaining balance as a "Final Payment" line item. A negative or zero balance
        /// publishes nothing and shows no message. For example, a remaining balance of 800.00
        /// becomes a single item priced 800.00.
        /// </summary>
        private void OnFinalPayment()
        {
            if (RemainingBalance < decimal.Zero)
            {
                return;
            }
            else if (RemainingBalance != decimal.Zero)
            {
                OrderLineItemObj = new OrderLineItem();
                OrderLineItemObj.Id = 0;
                OrderLineItemObj.Title = Eventobj.Title;
                OrderLineItemObj.ItemType = "GF_EventTransaction";
                OrderLineItemObj.Quantity = 1;
                OrderLineItemObj.CostPrice = RemainingBalance;
                OrderLineItemObj.UnitListPrice = RemainingBalance;
                OrderLineItemObj.UnitPrice = RemainingBalance;
                OrderLineItemObj.DiscountAmount = 0;
                OrderLineItemObj.Amount = RemainingBalance ;
                OrderLineItemObj.TaxAmount = 0;
                OrderLineItemObj.Item = new EventItem()
                {
                    Id = 0,
                    CourseEventId = eventobj.ID,
                    PaymentType = "Final Payment",
                    Amount = RemainingBalance ,
                    IsTaxExempt = eventobj.IsTaxExempt
                };
                GolfLeagueEventPayment eventPayment = EventAggregator.GetEvent<GolfLeagueEventPayment>();
                // As in the deposit path, the first customer is attached before the item is
                // published.
                eventPayment.Customer = eventobj.Customers.FirstOrDefault();
                eventPayment.Publish(OrderLineItemObj);
                EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                IsPaymentMode = true;
                // Unlike the deposit, this keeps the popup open and raises AfterEdit when a handler
                // is attached.
                AfterEdit?.Invoke(null, null);
            }
        }

        /// <summary>
        /// Loads the event's transaction history and totals. The totals are updated only when the
        /// reply carries a transaction list. Otherwise the list is emptied and Balance,
        /// DepositedBalance and the other totals keep their earlier values.
        /// </summary>
        private void LoadPayments()
        {
            POSDataAccess.GetGolfLeagueEventTransactionsDetails(Eventobj.ID, delegate (IRestResponse xx)
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        _ = Application.Current.Dispatcher.BeginInvoke((Action)delegate
                          {
                              EventTransactionResponseBody eventTransactionResponseBody = JsonConvert.DeserializeObject<EventTransactionResponseBody>(xx.Content);
                              if (eventTransactionResponseBody.Record.EventTransactions != null)
                              {
                                  Balance = eventTransactionResponseBody.Record.TotalAmount;
                                  DepositedBalance = eventTransactionResponseBody.Record.DepositedAmount;
                                  RemainingBalance = eventTransactionResponseBody.Record.RemainAmount;
                                  Applied = eventTransactionResponseBody.Record.Applied;
                                  Liability = eventTransactionResponseBody.Record.Liability;
                                  eventTransactionResponseBody.Record.EventTransactions.ForEach((EventTransaction e) =>
                                  {
                                      // Timestamps are converted to the local machine's time zone
                                      // before the list is bound.
                                      e.CreatedAt = TimeZone.CurrentTimeZone.ToLocalTime(e.CreatedAt);
                                      e.UpdatedAt = TimeZone.CurrentTimeZone.ToLocalTime(e.UpdatedAt);
                                  });
                                  EventTransactionsList = new ObservableCollection<EventTransaction>(eventTransactionResponseBody.Record.EventTransactions);
                              }
                              else
                              {
                                  EventTransactionsList = new ObservableCollection<EventTransaction>();
                              }
                          });
                    }
                    else
                    {
                        // Non-OK replies show RestSharp's ErrorMessage rather than fixed text.
                        _ = MessageBox.Show(xx.ErrorMessage);
                    }
                }
            });
        }

        /// <summary>
        /// Loads the league schedule. The reply is used only when Status is 1 and the schedule list
        /// is present. Each schedule's hole group is mapped to its tee sheet label, and each fee
        /// type's TotalDays is set to the number of active schedule days.
        /// </summary>
        private void LoadSchedule()
        {
            POSDataAccess.GetGolfLeagueSchedule(Eventobj.ID, delegate (IRestResponse xx)
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        _ = Application.Current.Dispatcher.BeginInvoke((Action)delegate
                        {
                            GolfLeagueScheduleResponseBody schedulesResponseBody = JsonConvert.DeserializeObject<GolfLeagueScheduleResponseBody>(xx.Content);
                            if (schedulesResponseBody.Status == 1 && schedulesResponseBody.Record.GolfLeagueSchedule != null)
                            {
                                ObservableCollection<GolfLeagueScheduleData> obs = new();
                                obs.AddRange(schedulesResponseBody.Record.GolfLeagueSchedule);

                                foreach (GolfLeagueScheduleData schedule in obs)
                                {
                                    // The hole group is looked up by key in TeeSheetResource
                                    // ignoring case, and the matched value is lowercased. With no
                                    // match, FirstOrDefault returns a default pair whose Value is
                                    // null, so the original HoleGroup is kept.
                                    schedule.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where((KeyValuePair<string, string> x) => x.Key.ToLower() == schedule.HoleGroup.ToLower()).FirstOrDefault().Value?.ToLower() ?? schedule.HoleGroup;
                                    // Mapped values come back lowercased, so this exact-case test
                                    // matches only a hole group that no resource entry mapped.
                                    if (schedule.HoleGroup == "ResourceSpecific")
                                    {
                                        schedule.IsSpecificResources = false;
                                    }
                                }

                                SchedulesList = obs;
                                if (GolfleagueFeeTypesList != null)
                                {
                                    foreach (GolfleagueFeeType feeType in GolfleagueFeeTypesList)
                                    {
                                        // SchedulesList was assigned just above, so the count is
                                        // always used. For example, 10 schedule rows with 8 active
                                        // set TotalDays to 8 on every fee type.
                                        feeType.TotalDays = SchedulesList?.Count((GolfLeagueScheduleData c) => c.IsActive) ?? feeType.TotalDays;
                                    }
                                }
                            }
                        });
                    }
                    else
                    {
                        _ = MessageBox.Show(xx.ErrorMessage);
                    }
                }
            });
        }
    }
}
