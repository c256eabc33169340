/*
 * Loads and edits an outing event's function sheet and its play schedule through POSDataAccess
 * callbacks keyed by Eventobj.ID. Each server call takes the same path: an Unauthorized status
 * logs the user out, and an OK body is deserialized and applied to bound properties inside
 * Application.Current.Dispatcher.BeginInvoke. Other statuses show an error. Schedule rows switch
 * between a display form, where HoleGroup holds a TeeSheetResource value, and an edit form, where
 * it holds the matching key. OnEditEventSchedule must run before OnCancelEventSchedule on a saved
 * row, since cancel restores from the clone it makes. OnSaveEventSchedule sends HoleGroup as it
 * stands and then maps it from key back to value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using MvvmValidation;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.Properties;
using RestSharp;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using System.Windows.Threading;
using Microsoft.Win32;
using Newtonsoft.Json;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.CRM;
using Microsoft.Practices.Prism;
using Newtonsoft.Json.Linq;

namespace POSApp.ViewModels.EventManager
{
    public partial class StarterGolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {

        /// <summary>
        /// Fetches the function sheet for Eventobj.ID and spreads it over the view's properties:
        /// meals, per-meal-type product lists, a flat menu list, instructions grouped by
        /// department, add-ons, course, banquet profile, event details and customers. IsBusy is set
        /// here and cleared once an OK result has been applied or the failure message is about to
        /// show.
        /// </summary>
        private void LoadFunctionSheet()
        {
            IsBusy = true;
            POSDataAccess.GetFunctionSheetList(new DailyOperationsInformation<long>(Eventobj.ID), (xx =>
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
                        // The body is read as Record.Details with Menu, Instruction and AddOn
                        // sections, alongside Record.Course.
                        var dd = JsonConvert.DeserializeObject<FunctionSheetResponseBody>(xx.Content);

                        FunctionSheetMeals = new ObservableCollection<MealTypeProducts>(dd.Record.Details.Menu.Meals);

                        FunctionSheetMenus = new ObservableCollection<EventProductsClass>();
                        // All three meal lists start as null, so a meal type missing from this
                        // response leaves its list null instead of showing products from an
                        // earlier load.
                        FunctionSheetLunchCollection = null;
                        FunctionSheetDinnerCollection = null;
                        FunctionSheetBreakfastCollection = null;

                        // Meals are grouped by exact MealType text. "Lunch" and "Dinner" get their
                        // own lists, and every other value, including a different casing, goes to
                        // the breakfast list. For example, Lunch(A,B), Dinner(C), Lunch(D) and
                        // Brunch(E) give lunch A,B,D, dinner C and breakfast E.
                        foreach (var Functionitem in FunctionSheetMeals)
                        {
                            if (Functionitem.MealType == "Lunch")
                            {
                                // The first matching meal's Products are copied into a new
                                // collection, so later AddRange calls leave that meal's own Products as they are.
                                if (FunctionSheetLunchCollection == null)
                                {
                                    FunctionSheetLunchCollection = new ObservableCollection<EventProductsClass>(Functionitem.Products);
                                }
                                else
                                {
                                    FunctionSheetLunchCollection.AddRange(Functionitem.Products);
                                }
                            }

                            else if (Functionitem.MealType == "Dinner")
                            {
                                if (FunctionSheetDinnerCollection == null)
                                {
                                    FunctionSheetDinnerCollection = new ObservableCollection<EventProductsClass>(Functionitem.Products);
                                }
                                else
                                {
                                    FunctionSheetDinnerCollection.AddRange(Functionitem.Products);
                                }
                            }

                            else
                            {
                                if (FunctionSheetBreakfastCollection == null)
                                {
                                    FunctionSheetBreakfastCollection = new ObservableCollection<EventProductsClass>(Functionitem.Products);
                                }
                                else
                                {
                                    FunctionSheetBreakfastCollection.AddRange(Functionitem.Products);
                                }
                            }
                        }

                        // Each meal's Total is the sum of its products' Total values, so product
                        // totals of 10 and 15 give a meal Total of 25. FunctionSheetMenus collects
                        // every product of every meal in meal order.
                        foreach (var item in FunctionSheetMeals)
                        {
                            item.Total = item.Products.Sum(x => x.Total);
                            if (FunctionSheetMenus == null)
                            {
                                FunctionSheetMenus = item.Products;
                            }
                            else
                            {
                                FunctionSheetMenus.AddRange(item.Products);
                            }
                        }

                        // The menu section is shown only when at least one product was collected
                        // across all meals.
                        if (FunctionSheetMenus != null & FunctionSheetMenus.Count != 0)
                        {
                            MenuVisibility = true;
                        }
                        else
                        {
                            MenuVisibility = false;
                        }

                        FunctionSheetInstructionsList = new ObservableCollection<EventInstructions>(dd.Record.Details.Instruction.EventInstructions);

                        if (FunctionSheetInstructionsList != null && FunctionSheetInstructionsList.Count != 0)
                        {
                            InstructionVisibility = true;
                            DepartmentToInstructions = new ObservableCollection<DepartmentToInstructions>();

                            // Instructions are grouped by Department in order of first appearance,
                            // and each entry's Instructions text becomes an Instruction name in
                            // its group. For example, Kitchen "a", Bar "b", Kitchen "c" yields
                            // Kitchen [a, c] and Bar [b].
                            foreach (var item in FunctionSheetInstructionsList)
                            {
                                if (!DepartmentToInstructions.Any(p => p.Department == item.Department))
                                {

                                    var InstructnsList = new DepartmentToInstructions();
                                    InstructnsList.Instructions = new List<Instruction>();
                                    InstructnsList.Department = item.Department;
                                    InstructnsList.Instructions.Add(new Instruction { Name = item.Instructions });
                                    DepartmentToInstructions.Add(InstructnsList);
                                }
                                else
                                {
                                    // Reached only when Any found the department, so
                                    // FirstOrDefault returns an existing group here.
                                    DepartmentToInstructions.FirstOrDefault(p => p.Department == item.Department).Instructions.Add(new Instruction { Name = item.Instructions });
                                }
                            }
                        }
                        else
                        {
                            InstructionVisibility = false;
                        }

                        // Add-ons, course, banquet profile and event details are taken as they
                        // come from the record; only the add-ons drive a visibility flag.
                        FunctionSheetAddOns = new ObservableCollection<AddOnTypeProducts>(dd.Record.Details.AddOn.Products);

                        if (FunctionSheetAddOns != null && FunctionSheetAddOns.Count != 0)
                        {
                            AddOnsVisibility = true;
                        }
                        else
                        {
                            AddOnsVisibility = false;
                        }

                        CourseDetails = dd.Record.Course;

                        FunctionSheetBanquetProfile = dd.Record.Details.EventBanquetProfile;
                        FunctionSheetEventDetail = dd.Record.Details;

                        FunctionSheetCustomer = new ObservableCollection<UserModel>(dd.Record.Details.Customers);
                        // The first customer becomes the single customer shown; with no customers
                        // it is null.
                        FunctionSheetSingleCustomer = FunctionSheetCustomer.FirstOrDefault();

                        IsBusy = false;
                    }));
                    // Returning here keeps the OK path from also reaching the failure handling
                    // below.
                    return;
                }

                // Any status other than OK or Unauthorized shows a generic message, and IsBusy
                // is cleared.
                IsBusy = false;
                MessageBox.Show("Something went wrong");

            }));
        }

        private void OnSaveFunctionSheet(object obj)
        {
        }

        private void OnDownloadFunctionSheet()
        {
        }

        /// <summary>
        /// Invoked on composition completion.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // Subscribing here ties it to the MEF notification that the part's imports are
            // satisfied. Each published customer profile replaces CustomerProfileDetails, and the
            // token is kept in UpdateCustomerSubscribeToken.
            UpdateCustomerSubscribeToken = EventAggregator.GetEvent<UpdateCustomerEvent>().Subscribe((customerProfile) =>
            {
                CustomerProfileDetails = customerProfile;
            });

        }


        /// <summary>
        /// Loads the event's schedule rows and converts each HoleGroup from its TeeSheetResource
        /// key to the matching value in lower case for display. Unlike the other calls it leaves
        /// IsBusy alone. A response whose Status is not 1, or whose schedule is null, leaves
        /// SchedulesList unchanged with no message.
        /// </summary>
        private void LoadSchedule()
        {
            POSDataAccess.GetGolfOutingManagerSchedule(Eventobj.ID, (xx =>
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
                        var dd = JsonConvert.DeserializeObject<GolfLeagueScheduleResponseBody>(xx.Content);

                        if (dd.Status == 1 && dd.Record.GolfLeagueSchedule != null)
                        {
                            ObservableCollection<GolfLeagueScheduleData> list = new ObservableCollection<GolfLeagueScheduleData>();

                            list.AddRange(dd.Record.GolfLeagueSchedule);

                            foreach (GolfLeagueScheduleData schedule in list)
                            {
                                // The key comparison ignores case, and HoleGroup must be non-null
                                // because ToLower is called on it. When the looked-up Value is
                                // null, the ?? keeps the original HoleGroup.
                                schedule.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Key.ToLower() == schedule.HoleGroup.ToLower()).FirstOrDefault().Value?.ToLower() ?? schedule.HoleGroup;
                            }

                            SchedulesList = list;
                        }
                    }));
                    return;
                }

                MessageBox.Show(xx.ErrorMessage);
            }));
        }

        /// <summary>
        /// Asks the server to rebuild the outing's schedule. On a Status of 1 with rows, it
        /// replaces SchedulesList with the returned rows mapped to display hole groups as
        /// LoadSchedule does, then confirms with an alert. IsBusy is cleared as soon as any
        /// response arrives, before the result is applied.
        /// </summary>
        private void OnResetEventSchedule()
        {
            IsBusy = true;
            POSDataAccess.ReScheduleGolfOutingEvents(new DailyOperationsInformation<long>(Eventobj.ID), (xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var dd = JsonConvert.DeserializeObject<GolfLeagueScheduleResponseBody>(xx.Content);

                        if (dd.Status == 1 && dd.Record.GolfLeagueSchedule != null)
                        {
                            ObservableCollection<GolfLeagueScheduleData> list = new ObservableCollection<GolfLeagueScheduleData>();

                            list.AddRange(dd.Record.GolfLeagueSchedule);
                            // The old collection is emptied before the new one is assigned, so
                            // anything still holding the previous instance sees it cleared.
                            SchedulesList.Clear();
                            foreach (GolfLeagueScheduleData schedule in list)
                            {
                                schedule.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Key.ToLower() == schedule.HoleGroup.ToLower()).FirstOrDefault().Value?.ToLower() ?? schedule.HoleGroup;
                            }
                            SchedulesList = list;
                            AlertManager.ShowAlert("Reset Schedule Successfully", null, 2000);
                        }
                    }));
                    return;
                }
                // Statuses other than OK or Unauthorized show the response's ErrorMessage as an
                // alert rather than a message box.
                AlertManager.ShowAlert(xx.ErrorMessage, null, 2000);

            }));
        }

        /// <summary>
        /// Puts a row into edit mode. A copy of its seven schedule fields goes into
        /// CloneLeagueScheduleType for OnCancelEventSchedule to restore, and HoleGroup is turned
        /// back from display form to key form.
        /// </summary>
        private void OnEditEventSchedule(GolfLeagueScheduleData golfOutingSchedule)
        {
            golfOutingSchedule.CloneLeagueScheduleType = new GolfLeagueScheduleData()
            {

                ID = golfOutingSchedule.ID,
                Date = golfOutingSchedule.Date,
                HoleGroup = golfOutingSchedule.HoleGroup,
                IsActive = golfOutingSchedule.IsActive,
                EventId = golfOutingSchedule.EventId,
                StartTime = golfOutingSchedule.StartTime,
                EndTime = golfOutingSchedule.EndTime,

            };

            // The lookup accepts a matching value or a matching key, ignoring case, and returns
            // the key lowered, so a row already in key form stays in key form. If the Key found is
            // null, the text is kept.
            golfOutingSchedule.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => (x.Value.ToLower() == golfOutingSchedule.HoleGroup.ToLower() || x.Key.ToLower() == golfOutingSchedule.HoleGroup.ToLower())).FirstOrDefault().Key?.ToLower() ?? golfOutingSchedule.HoleGroup;

            golfOutingSchedule.IsReadOnlyModeRow = false;
        }

        private void OnCancelEventSchedule(GolfLeagueScheduleData OutingSchedule)
        {
            // A row with an ID of zero or below has never been saved, so cancelling drops it from
            // the list. A saved row gets every field back from the clone, including HoleGroup in
            // display form.
            if (OutingSchedule.ID <=0)
            {
                SchedulesList.Remove(OutingSchedule);
            }
            else
            {
                OutingSchedule.ID = OutingSchedule.CloneLeagueScheduleType.ID;
                OutingSchedule.Date = OutingSchedule.CloneLeagueScheduleType.Date;
                OutingSchedule.HoleGroup = OutingSchedule.CloneLeagueScheduleType.HoleGroup;
                OutingSchedule.IsActive = OutingSchedule.CloneLeagueScheduleType.IsActive;
                OutingSchedule.EventId = OutingSchedule.CloneLeagueScheduleType.EventId;
                OutingSchedule.StartTime = OutingSchedule.CloneLeagueScheduleType.StartTime;
                OutingSchedule.EndTime = OutingSchedule.CloneLeagueScheduleType.EndTime;
                
            }

            // Both branches leave the row read-only; for a removed row this only touches the
            // object that is no longer listed.
            OutingSchedule.IsReadOnlyModeRow = true;
        }

        private void OnSaveEventSchedule(object obj)
        {
            var OutingScheduleobj = obj as GolfLeagueScheduleData;

            // The request carries ID, HoleGroup, IsActive, EventId, Date, StartTime and EndTime in
            // that order. HoleGroup goes out in whatever form the row holds, which is key form
            // after OnEditEventSchedule.
            var request = new DailyOperationsInformation<long, string, bool, long, DateTime?, TimeSpan?, TimeSpan?>(OutingScheduleobj.ID, OutingScheduleobj.HoleGroup, OutingScheduleobj.IsActive,
                OutingScheduleobj.EventId, OutingScheduleobj.Date, OutingScheduleobj.StartTime, OutingScheduleobj.EndTime);


            IsBusy = true;

            POSDataAccess.UpdateGolfOutingSchedule(request, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;

                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        JObject JObject = JObject.Parse(xx.Content);
                        // Status and Message are read directly from the JSON. A Status of 1 counts
                        // as success; any other value sends the message to HandleResponseMessage.
                        long status = long.Parse(JObject.SelectToken("Status").Value<JValue>().ToString());
                        string message = JObject.SelectToken("Message").Value<JValue>().ToString();
                        if (status == 1)
                        {
                            var playerResponse = JsonConvert.DeserializeObject<dynamic>(xx.Content);

                            // After a successful save, the row's HoleGroup is turned from key form
                            // back to the lowered display value, as LoadSchedule does.
                            var HoleGroupValue = ApplicationData.Instance.TeeSheetResource.Where(x => x.Key.ToLower() == OutingScheduleobj.HoleGroup.ToLower()).FirstOrDefault().Value?.ToLower();
                            OutingScheduleobj.HoleGroup = HoleGroupValue ?? OutingScheduleobj.HoleGroup;

                            AlertManager.ShowAlert(message, null, 2000);
                        }
                        else
                        {
                            HandleResponseMessage(message);
                        }

                        // IsBusy is cleared and the row returned to read-only whether or not the
                        // server accepted the change.
                        IsBusy = false;

                        OutingScheduleobj.IsReadOnlyModeRow = true;
                    }));

                    return;
                }

                // IsBusy is cleared on this path as well.
                IsBusy = false;
                MessageBox.Show("Something went wrong");
            });
        }
    }
}
