/*
 * Backs the guest rate rules settings screen for the selected course. It loads class types and
 * rate rules from POSDataAccess, filters the rules on the client by the search fields, and exposes
 * the result in Rules for a grid. Commands open add and edit dialogs, save, copy, delete or revert
 * inline rows, sort columns, and run tab-separated bulk import and export for rules and rate
 * schedules. OnLoadHandler is the entry point: it rebuilds HolesList and MenuItems, then GetData
 * loads the class type lists and only then calls GetClassRuleSettings, because mapping rules to
 * rows reads those lists. Remote work is bracketed by IsBusy, and several server callbacks change
 * bound collections through the UI dispatcher.
 */
using Microsoft.Win32;
using MvvmValidation;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Config;
using POSApp.DialogWindows.Settings;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.LightSpeed;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.Models;
using POSApp.Views.Settings;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using RestSharp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared creation tells MEF to build a new instance for every import instead of sharing
    /// one, so each screen gets its own filters, Rules and import report state.
    /// </summary>
    [Export(typeof(GuestRulesManagementViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public class GuestRulesManagementViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region CTM

        /// <summary>
        /// Called by MEF with the event aggregator. It stores the aggregator, resets the search
        /// fields to their empty state and binds each command to its handler. Nothing is loaded
        /// here; data arrives only when OnLoadCommand runs.
        /// </summary>
        [ImportingConstructor]
        public GuestRulesManagementViewModel(IEventAggregator eventAggregator)
        {
            this.EventAggregator = eventAggregator;
            this.ClearSearchFilter();
            this.AddRuleCommand = new DelegateCommand(AddRuleHandler);
            this.EditCommand = new DelegateCommand<ClassRuleInfo>(EditHandler);
            this.OnLoadCommand = new DelegateCommand(OnLoadHandler);
            this.SaveCommand = new DelegateCommand<ClassRuleInfo>(SaveHandler);
            this.RemoveCommand = new DelegateCommand<ClassRuleInfo>(Removehandler);
            this.CancelCommand = new DelegateCommand<ClassRuleInfo>(CancelHandler);
            this.SearchCommand = new DelegateCommand(SearchHandler);
            this.ClearSearchCommand = new DelegateCommand(ClearSearchHandler);
            this.SortCommand = new DelegateCommand<string>(this.SortHandler);
            OpenExtraEditOptionCommand = new DelegateCommand<ClassRuleInfo>(OpenExtraEditOption);
            CopyCommand = new DelegateCommand<ClassRuleInfo>(CopyClassRate);
            ExportAllCommand = new DelegateCommand(ExportAll);
            BulkExportCommand = new DelegateCommand(BulkExport);
            BulkImportCommand = new DelegateCommand(BulkImport);
            OpenChannelPartnerRateAvailabilityPopupCommand = new DelegateCommand<ClassRuleInfo>(OpenChannelPartnerRateAvailabilityPopup);
            SelectClassTypesCommand = new DelegateCommand<ClassRuleInfo>(SelectClassTypesPopup);
            AddClassRateSchedulePopupCommand = new DelegateCommand<ClassRuleInfo>(AddClassRateSchedulePopup);
            BulkExportGuestScheduleCommand = new DelegateCommand(OnExecuteBulkExportGuestRateSchedule);
            BulkImportGuestScheduleCommand = new DelegateCommand(OnExecuteBulkImportGuestRateSchedule);
        }

        #endregion

        #region EventHandlers
        /// <summary>
        /// Sorts the column.
        /// </summary>
        /// <param name="sortPath">The sort path.</param>
        private void SortHandler(string sortPath)
        {
            // A blank sort path, such as a column with no sort key, is ignored and leaves the
            // order and the sort state unchanged.
            if (string.IsNullOrWhiteSpace(sortPath))
            {
                return;
            }

            this.IsBusy = true;
            // Clicking the same column again (compared case-insensitively) flips the direction,
            // while a new column always starts ascending. For example, "Rate" then "rate" gives
            // descending order, and then "Title" gives ascending order.
            if (string.Compare(this.CurrentSortPath, sortPath, true) == 0)
            {
                this.SortDirection = this.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            }
            else
            {
                this.SortDirection = ListSortDirection.Ascending;
            }

            // Rows not yet saved (ID 0) are taken out first and kept at the top in their current
            // order. Only saved rows (ID > 0) are reordered, so a row being added inline never
            // moves while its column is sorted.
            List<ClassRuleInfo> Rules_List = this.Rules.ToList();
            List<ClassRuleInfo> newRules = new List<ClassRuleInfo>();
            Rules_List.Where(rule => rule.ID == 0).ToList().ForEach((rule) => { newRules.Add(rule); });
            Rules_List = Rules_List.Where(rule => rule.ID > 0).ToList();

            // ClassTypeName is not read by reflection. It sorts by the nested
            // SelectClassType.ClassTypeName, which requires every saved row to have a
            // SelectClassType.
            if (sortPath == "ClassTypeName")
            {
                newRules = newRules.Concat(this.SortDirection == ListSortDirection.Ascending
                        ? Rules_List.OrderBy(p => p.SelectClassType.ClassTypeName)
                        : Rules_List.OrderByDescending(p => p.SelectClassType.ClassTypeName)).ToList();
            }
            else
            {
                // Any other path must be the name of a public property on the row's runtime type.
                // GetProperty returns null for an unknown name, and the ordering then throws when
                // it is enumerated.
                newRules = newRules.Concat(this.SortDirection == ListSortDirection.Ascending
                        ? Rules_List.OrderBy(p => p.GetType().GetProperty(sortPath).GetValue(p))
                        : Rules_List.OrderByDescending(p => p.GetType().GetProperty(sortPath).GetValue(p))).ToList();
            }

            // A new collection replaces Rules so that the grid rebinds to the new order.
            // CurrentSortPath is stored only after the sort, so the next click compares against
            // this column.
            this.Rules = new ObservableCollection<ClassRuleInfo>(newRules);
            this.IsBusy = false;

            this.CurrentSortPath = sortPath;
        }

        /// <summary>
        /// Searches this instance.
        /// </summary>
        private void SearchHandler()
        {
            // The holes dropdown shows the configured display strings from Holes, while
            // GetClassRuleSettings runs int.Parse on SearchHoles. This maps those strings back to
            // "9" or "18". "All" and any other text pass through unchanged.
            if (this.SearchHoles == ApplicationData.Instance.NineUiValue.ToString())
            {
                this.SearchHoles = "9";
            }
            else if (this.SearchHoles == ApplicationData.Instance.EighteenUiValue.ToString())
            {
                this.SearchHoles = "18";
            }

            // Search always fetches the full rule list again from the server and applies the
            // filters on the client, so results reflect server changes made since the last load.
            this.GetClassRuleSettings();
        }

        /// <summary>
        /// Clears the search handler.
        /// </summary>
        private void ClearSearchHandler()
        {
            // The filters are cleared before the reload so that GetClassRuleSettings sees no
            // active filter and shows every rule.
            this.ClearSearchFilter();
            this.GetClassRuleSettings();
        }

        /// <summary>
        /// Clears the search filter.
        /// </summary>
        private void ClearSearchFilter()
        {
            // Sets every filter field GetClassRuleSettings checks for emptiness back to the value
            // that turns that filter off: null for the selections and text fields, false for the
            // day checkboxes.
            this.SelectedClassType = null;
            this.SelectedDate = null;
            this.SelectedTime = null;
            this.SearchRate = null;
            this.SearchOccupancy = null;
            this.SearchHoles = null;
            this.SearchTransportation = null;
            this.SearchMonday = false;
            this.SearchTuesday = false;
            this.SearchWednesday = false;
            this.SearchThursday = false;
            this.SearchFriday = false;
            this.SearchSaturday = false;
            this.SearchSunday = false;
        }

        /// <summary>
        /// Addrulehandler
        /// </summary>
        private void AddRuleHandler()
        {
            // A null rule opens the dialog in add mode, and the guest rate flag is passed through.
            // ShowDialog blocks until the dialog closes, and IsRateSaved on the dialog's view
            // model is read afterwards to decide whether to reload.
            var viw = new ClassRateAddEditView(null, isGuestRate, EventAggregator) { Owner = Application.Current.MainWindow };
            viw.ShowDialog();

            if (viw.viewModel.IsRateSaved)
            {
                // call this method only is search text box is empty
                if (this.SelectedClassType == null && this.SelectedDate == null && this.SelectedTime == null && this.SearchRate == null && this.SearchHoles == null && this.SearchTransportation == null && this.SearchOccupancy == null && this.SearchMonday == false && this.SearchTuesday == false && this.SearchWednesday == false && this.SearchThursday == false && this.SearchFriday == false && this.SearchSaturday == false && this.SearchSunday == false)
                {
                    // When no filter is active, the reload goes through ClearSearchHandler, which
                    // resets the fields and fetches all rules. Otherwise GetClassRuleSettings
                    // reloads with the user's filters kept.
                    this.ClearSearchHandler();
                }
                else
                {
                    this.GetClassRuleSettings();
                }
            }
        }

        /// <summary>
        /// Edithandler
        /// </summary>
        private void EditHandler(ClassRuleInfo ruleInfo)
        {
            // Same flow as adding, but the selected row is passed to the dialog so that it opens
            // in edit mode for that rule.
            var viw = new ClassRateAddEditView(ruleInfo, isGuestRate, EventAggregator) { Owner = Application.Current.MainWindow };
            viw.ShowDialog();

            if (viw.viewModel.IsRateSaved)
            {
                // call this method only is search text box is empty
                if (this.SelectedClassType == null && this.SelectedDate == null && this.SelectedTime == null && this.SearchRate == null && this.SearchHoles == null && this.SearchTransportation == null && this.SearchOccupancy == null && this.SearchMonday == false && this.SearchTuesday == false && this.SearchWednesday == false && this.SearchThursday == false && this.SearchFriday == false && this.SearchSaturday == false && this.SearchSunday == false)
                {
                    this.ClearSearchHandler();
                }
                else
                {
                    this.GetClassRuleSettings();
                }
            }
        }
        /// <summary>
        /// Selects the menu item whose CourseFoodItemDetailID equals the rule's CourseFoodItemId.
        /// It changes only SelectedItem, which becomes null when no item matches; the rule itself
        /// is not modified.
        /// </summary>
        private void OpenExtraEditOption(ClassRuleInfo item)
        {
            this.SelectedItem = MenuItems.FirstOrDefault(s => s.CourseFoodItemDetailID == item.CourseFoodItemId);
        }

        /// <summary>
        /// Called when [load handler].
        /// </summary>
        private void OnLoadHandler()
        {
            // Order matters here. HolesList and MenuItems are recreated empty because
            // PopulateHoles and LoadItems only append, so reloading without this would duplicate
            // entries. GetData then fetches class types and rules asynchronously, while LoadItems
            // reads the course menus already held in ApplicationData.
            this.ClearSearchFilter();
            HolesList = new ObservableCollection<HolesValues>();
            PopulateHoles();
            MenuItems = new ObservableCollection<MenuItem>();
            this.GetData();
            LoadItems();
        }

        /// <summary>
        /// Saves the specified rule information.
        /// </summary>
        /// <param name="ruleInfo">The rule information.</param>
        private void SaveHandler(ClassRuleInfo ruleInfo)
        {
            // A null row is ignored. After that, the checks below run in order and the first one
            // that fails shows a two-second alert and stops; nothing is sent to the server.
            if (ruleInfo == null)
            {
                return;
            }

            if (ruleInfo.SelectClassType == null)
            {
                AlertManager.ShowAlert("Class Type is invaild", null, 2000);
            }
            else if (ruleInfo.EndDate < ruleInfo.StartDate)
            {
                // Equal dates are accepted, so a one-day rule is valid. Times must differ: for
                // example, a start and end of 07:00 are rejected.
                AlertManager.ShowAlert("EndDate should be greater than or equal to StartDate", null, 2000);
            }
            else if (ruleInfo.EndTime <= ruleInfo.StartTime)
            {
                AlertManager.ShowAlert("EndTime should be greater than StartTime", null, 2000);
            }
            else if (string.IsNullOrWhiteSpace(ruleInfo.WeekDisplayText))
            {
                AlertManager.ShowAlert("Day of the Week is invaild", null, 2000);
            }else if (ruleInfo.Rate == null || ruleInfo.Rate < 0)
            {
                AlertManager.ShowAlert("Rate is invalid", null, 2000);
            }
            else if (ruleInfo.Occupancy.GetValueOrDefault() <= 0 || ruleInfo.Occupancy.GetValueOrDefault() > 100)
            {
                AlertManager.ShowAlert("Occupancy rate should be greater than 0% and less than or equal to 100%", null, 2000);
            }            
            else if (ruleInfo.ClassCapacity.GetValueOrDefault() < 1)
            {
                AlertManager.ShowAlert("Maximum Usage is invalid", null, 2000);
            }
            else
            {
                // Converts the holes dropdown entry back to a number. SelectedHoles must be set at
                // this point, because its Value is read directly. A value that matches neither
                // display string leaves Holes as it was.
                if (ruleInfo.SelectedHoles.Value == ApplicationData.Instance.NineUiValue.ToString())
                {
                    ruleInfo.Holes = 9;
                }
                else if (ruleInfo.SelectedHoles.Value == ApplicationData.Instance.EighteenUiValue.ToString())
                {
                    ruleInfo.Holes = 18;
                }
                // When no inventory item is linked, the user is offered a choice. "Yes" only
                // selects an item through OpenExtraEditOption; the save below goes ahead
                // immediately with CourseFoodItemId unchanged.
                if (ruleInfo.CourseFoodItemId == null || ruleInfo.CourseFoodItemId == 0)
                {
                    if (System.Windows.Forms.MessageBox.Show("Would you like to assign a Combo/Inventory Item to this Rate?", ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    {
                        OpenExtraEditOption(ruleInfo);
                    }
                }
                // Stamps the current user's Id and a UTC time on the row before it is sent, so
                // these values reflect this save.
                ruleInfo.ModifiedBy = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id);
                ruleInfo.ModifiedDate = DateTime.UtcNow;
                var courseId = ApplicationData.Instance.SelectedCourse.ID;
                // The anonymous object becomes the request body. Dates are sent as yyyy-MM-dd. The
                // times are formatted as TimeSpan values with an escaped colon, so 14:30 is sent
                // as "14:30". An ID of 0 is the case the callback treats as a new rule.
                POSDataAccess.UpdateClassRule(new
                {
                    ruleInfo.ID,
                    courseId,
                    ClassTypeID = ruleInfo.SelectClassType.ID,
                    startDate = ruleInfo.StartDate.ToString("yyyy-MM-dd"),
                    EndDate = ruleInfo.EndDate.ToString("yyyy-MM-dd"),
                    StartTime = ruleInfo.StartTime.ToString("hh\\:mm"),
                    EndTime = ruleInfo.EndTime.ToString("hh\\:mm"),
                    ruleInfo.Occupancy,
                    ruleInfo.ClassCapacity,
                    ruleInfo.BookingWindow,
                    ruleInfo.OnlineBookingWindow,
                    ruleInfo.Holes,
                    ruleInfo.Monday,
                    ruleInfo.Tuesday,
                    ruleInfo.Wednesday,
                    ruleInfo.Thursday,
                    ruleInfo.Friday,
                    ruleInfo.Saturday,
                    ruleInfo.Sunday,
                    ruleInfo.IsActive,
                    ruleInfo.IsThirdParty,
                    ruleInfo.IsCart,
                    ruleInfo.Rate,
                    ruleInfo.AvailableOnline,
                    ruleInfo.DisplaySequence,
                    ruleInfo.CourseFoodItemId
                }, (xx) =>
                    {
                        // Responses other than HTTP 200 are dropped without any alert, and the row
                        // stays in edit mode.
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            UpdateClassRuleSettingResModel res = JsonConvert.DeserializeObject<UpdateClassRuleSettingResModel>(xx.Content);
                            // A Status of 1 means success. Any other status shows the server's
                            // message and leaves the row editable.
                            if (res.Status == 1)
                            {
                                ruleInfo.IsReadOnlyModeRow = true;
                                AlertManager.ShowAlert(res.Message, null, 2000);
                                // A new row (ID 0) is refreshed through ClearSearchHandler, which
                                // clears the filters and reloads the rules. An existing row goes
                                // through GetData, which reloads class types and then rules, and
                                // the filter fields are then cleared.
                                if (ruleInfo.ID == 0)
                                {
                                    this.ClearSearchHandler();
                                }
                                else
                                {
                                    this.GetData();
                                    ClearSearchFilter();
                                }

                                // Menus are refreshed only when a rack rate inventory category is
                                // configured in the application settings.
                                if (ApplicationData.Instance.Settings.RackRateInventoryCategory != null)
                                {
                                    RefreshMenuItems();
                                }

                                // Publishes EventRateRefresh with true so that other subscribers
                                // to that event can react to the saved rate.
                                EventAggregator.GetEvent<EventRateRefresh>().Publish(true);
                            }
                            else
                            {
                                AlertManager.ShowAlert(res.Message, null, 2000);
                            }
                        }
                    });
            }
        }
        /// <summary>
        /// Fetches the course information for the current course, user and terminal, and on Status
        /// 1 replaces SelectedCourse.Menus. It does not rebuild MenuItems here; LoadItems reads the
        /// new menus on the next load.
        /// </summary>
        public void RefreshMenuItems()
        {
            var courseId = ApplicationData.Instance.SelectedCourse.ID.ToString();
            var terminalId = ApplicationData.Instance.CurrentTerminal.Id;
            var currentUserId = ApplicationData.Instance.CurrentUser.Id;
            DataAccess.GetCourseInformationWithTerminalId(courseId, currentUserId, terminalId, (xx) =>
            {
                var rootObject = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(xx.Content);
                if (rootObject.Status == 1)
                {
                    ApplicationData.Instance.SelectedCourse.Menus = rootObject.Record.Menus;
                }
            });
        }

        /// <summary>
        /// Removehandlers the specified rule information.
        /// </summary>
        /// <param name="classRule">The rule information.</param>
        private void Removehandler(ClassRuleInfo classRule)
        {
            if (classRule == null)
            {
                return;
            }

            // Nothing is removed unless the user confirms with Yes.
            if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the rule? ", "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                // Saved rules are deleted on the server first. The row is removed only after a
                // Status of 1, and that removal runs on the dispatcher because Rules is bound to
                // the UI.
                if (classRule.ID > 0)
                {
                    POSDataAccess.DeleteClassRule(classRule.ID, (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            var response = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);
                            // If the server reports failure, the method returns without an alert
                            // and the row stays in the grid.
                            if (response.Status != 1)
                            {
                                return;
                            }

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.Rules.Remove(classRule);
                                AlertManager.ShowAlert(response.Message, null, 2000);
                            }));
                        }
                    });
                }
                else
                {
                    // A row that was never saved exists only on the client, so it is removed
                    // directly and a fixed "Success" alert is shown.
                    this.Rules.Remove(classRule);
                    AlertManager.ShowAlert("Success", null, 2000);
                }
            }
        }

        /// <summary>
        /// Cancelhandler
        /// </summary>
        private void CancelHandler(ClassRuleInfo ruleInfo)
        {
            // For a saved row, every edited field is restored from the Clone snapshot, so
            // ruleInfo.Clone must hold that snapshot when Cancel runs. Clone is then cleared and
            // the row goes back to read-only.
            if (ruleInfo.ID > 0)
            {
                ruleInfo.SelectClassType = ruleInfo.Clone.SelectClassType;
                ruleInfo.StartDate = ruleInfo.Clone.StartDate;
                ruleInfo.EndDate = ruleInfo.Clone.EndDate;
                ruleInfo.StartTime = ruleInfo.Clone.StartTime;
                ruleInfo.EndTime = ruleInfo.Clone.EndTime;
                ruleInfo.Rate = ruleInfo.Clone.Rate;
                ruleInfo.ClassCapacity = ruleInfo.Clone.ClassCapacity;
                ruleInfo.Occupancy = ruleInfo.Clone.Occupancy;
                ruleInfo.Holes = ruleInfo.Clone.Holes;
                ruleInfo.IsCart = ruleInfo.Clone.IsCart;
                ruleInfo.BookingWindow = ruleInfo.Clone.BookingWindow;
                ruleInfo.OnlineBookingWindow = ruleInfo.Clone.OnlineBookingWindow;
                ruleInfo.IsActive = ruleInfo.Clone.IsActive;
                ruleInfo.IsThirdParty = ruleInfo.Clone.IsThirdParty;
                ruleInfo.Monday = ruleInfo.Clone.Monday;
                ruleInfo.Tuesday = ruleInfo.Clone.Tuesday;
                ruleInfo.Wednesday = ruleInfo.Clone.Wednesday;
                ruleInfo.Thursday = ruleInfo.Clone.Thursday;
                ruleInfo.Friday = ruleInfo.Clone.Friday;
                ruleInfo.Saturday = ruleInfo.Clone.Saturday;
                ruleInfo.Sunday = ruleInfo.Clone.Sunday;
                ruleInfo.AvailableOnline = ruleInfo.Clone.AvailableOnline;
                ruleInfo.SelectedHoles = ruleInfo.Clone.SelectedHoles;
                ruleInfo.DisplaySequence = ruleInfo.Clone.DisplaySequence;
                ruleInfo.Clone = null;
                ruleInfo.IsReadOnlyModeRow = true;
            }
            else
            {
                // A row added inline (ID 0) has no saved state to restore, so cancelling discards
                // it.
                this.Rules.Remove(ruleInfo);
            }
        }

        #endregion

        #region Private-Methods

        /// <summary>
        /// Gets the class rule settings.
        /// </summary>
        private void GetClassRuleSettings()
        {            
            // Loads every rule and rate schedule for the course, then narrows both lists with the
            // active search fields. A rule is shown if it passes the filters itself, or if one of
            // its schedules passes.
            IsBusy = true;
            POSDataAccess.GetClassRuleSettings(ApplicationData.Instance.SelectedCourse.ID, isGuestRate, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Rules is emptied as soon as an OK response arrives, before Status is
                    // checked. A failed Status therefore leaves the grid empty.
                    this.Rules = new ObservableCollection<ClassRuleInfo>();
                    var response = JsonConvert.DeserializeObject<GetClassRuleSettingsResModel>
                    (xx.Content);
                    if (response.Status != 1)
                    {
                        IsBusy = false;
                        return;
                    }

                    // The filtering and the changes to Rules run on the dispatcher because Rules
                    // is bound to the UI. The early returns inside this action leave Rules empty.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // settings and classGuestRate are deferred LINQ queries. Each filter below
                        // adds another Where, and the whole chain runs only when the queries are
                        // enumerated further down. The filter lambdas read the search properties
                        // at that moment.
                        var settings = response.Record.Settings.AsEnumerable();
                        // A missing schedule list becomes an empty one, so the schedule filters
                        // and the loop below never see null.
                        var classGuestRate = (response.Record.ClassScheduleRatemapList != null ? response.Record.ClassScheduleRatemapList.ToList() : new List<ClassRateSchedule>()).AsEnumerable();

                        // Filtering applies only to a real class type. The "All" entry that
                        // GetData adds has no ID set, so this test fails for it and the filter is
                        // skipped.
                        if (this.SelectedClassType != null && this.SelectedClassType.ID > 0)
                        {
                            settings = settings.Where(p => p.ClassTypeID == this.SelectedClassType.ID);
                            // A rule matches when its own class type is the selected one or when
                            // it lists that type in AdditionalClassTypes. Union removes rules that
                            // match both ways.
                            var additionalClassType = response.Record.Settings.Where(p => p.AdditionalClassTypes.Contains((Int64)this.SelectedClassType.ID)).AsEnumerable();
                            settings = settings.Union(additionalClassType);
                            // A schedule is kept only when its parent rule lists the selected type
                            // among AdditionalClassTypes. The rule's primary ClassTypeID is not
                            // checked here.
                            classGuestRate = classGuestRate.Where(cr => response.Record.Settings.Any(r => r.ID == cr.ClassRuleId && r.AdditionalClassTypes.Contains(this.SelectedClassType.ID)));
                        }

                        // Both ends of the range are inclusive. A rule from the 1st to the 10th of
                        // a month matches a selected date of the 1st, the 10th or any day between.
                        if (this.SelectedDate.HasValue)
                        {
                            settings = settings.Where(
                                p => p.StartDate <= this.SelectedDate.GetValueOrDefault() && p.EndDate >= this.SelectedDate.GetValueOrDefault());
                            classGuestRate = classGuestRate.Where(
                                    p => p.StartDate <= this.SelectedDate.GetValueOrDefault() && p.EndDate >= this.SelectedDate.GetValueOrDefault());
                        }

                        // The time window is also inclusive at both ends, so a search for 07:00
                        // matches a rule running 07:00–09:00.
                        if (this.SelectedTime.HasValue)
                        {
                            settings = settings.Where(
                                p => p.StartTime <= this.SelectedTime.GetValueOrDefault() && p.EndTime >= this.SelectedTime.GetValueOrDefault());
                            classGuestRate = classGuestRate.Where(
                                p => p.StartTime <= this.SelectedTime.GetValueOrDefault() && p.EndTime >= this.SelectedTime.GetValueOrDefault());
                        }

                        // Rate must match exactly as a decimal, so "12.5" matches a stored 12.50.
                        // Text that does not parse ends the whole dispatched action, leaving the
                        // grid empty.
                        if (!string.IsNullOrWhiteSpace(this.SearchRate))
                        {
                            decimal rate;

                            if (decimal.TryParse(this.SearchRate, out rate))
                            {
                                settings = settings.Where(p => p.Rate == rate);
                                classGuestRate = classGuestRate.Where(p => p.Rate == rate);
                            }
                            else
                            {
                                return;
                            }
                        }

                        // Occupancy is matched exactly. Schedules are filtered through their
                        // parent rule's occupancy, not through a value of their own.
                        if (!string.IsNullOrWhiteSpace(this.SearchOccupancy))
                        {
                            decimal occupancy;

                            if (decimal.TryParse(this.SearchOccupancy, out occupancy))
                            {
                                settings = settings.Where(p => p.Occupancy == occupancy);
                                classGuestRate = classGuestRate.Where(cr => response.Record.Settings.Any(r => r.ID == cr.ClassRuleId && r.Occupancy == occupancy));
                            }
                            else
                            {
                                return;
                            }
                        }

                        // "All" disables this filter. Any other value is passed to int.Parse, so
                        // it must already be "9" or "18" as SearchHandler produces; other text
                        // makes the parse throw when the query runs.
                        if (!string.IsNullOrWhiteSpace(this.SearchHoles))
                        {
                            if (this.SearchHoles != "All")
                            {
                                settings = settings.Where(p => p.Holes == int.Parse(this.SearchHoles));
                                classGuestRate = classGuestRate.Where(cr => response.Record.Settings.Any(r => r.ID == cr.ClassRuleId && r.Holes == int.Parse(this.SearchHoles)));
                            }
                        }

                        // Compared with the rule's TransportationDisplayText, so the choices
                        // offered by Transportations ("Cart", "Walk") must match that text
                        // exactly. "All" disables the filter.
                        if (!string.IsNullOrWhiteSpace(this.SearchTransportation))
                        {
                            if (this.SearchTransportation != "All")
                            {
                                settings = settings.Where(p => p.TransportationDisplayText == this.SearchTransportation);
                                classGuestRate = classGuestRate.Where(cr => response.Record.Settings.Any(r => r.ID == cr.ClassRuleId && r.TransportationDisplayText == this.SearchTransportation));
                            }
                        }

                        // Each ticked day narrows the results further, and unticked days add no
                        // condition. Ticking Monday and Friday keeps only rules (and schedules)
                        // active on both days, not on either one.
                        if (this.SearchMonday)
                        {
                            settings = settings.Where(p => p.Monday == this.SearchMonday);
                            classGuestRate = classGuestRate.Where(p => p.Monday == this.SearchMonday);
                        }

                        if (this.SearchTuesday)
                        {
                            settings = settings.Where(p => p.Tuesday == this.SearchTuesday);
                            classGuestRate = classGuestRate.Where(p => p.Tuesday == this.SearchTuesday);
                        }

                        if (this.SearchWednesday)
                        {
                            settings = settings.Where(p => p.Wednesday == this.SearchWednesday);
                            classGuestRate = classGuestRate.Where(p => p.Wednesday == this.SearchWednesday);
                        }

                        if (this.SearchThursday)
                        {
                            settings = settings.Where(p => p.Thursday == this.SearchThursday);
                            classGuestRate = classGuestRate.Where(p => p.Thursday == this.SearchThursday);
                        }

                        if (this.SearchFriday)
                        {
                            settings = settings.Where(p => p.Friday == this.SearchFriday);
                            classGuestRate = classGuestRate.Where(p => p.Friday == this.SearchFriday);
                        }

                        if (this.SearchSaturday)
                        {
                            settings = settings.Where(p => p.Saturday == this.SearchSaturday);
                            classGuestRate = classGuestRate.Where(p => p.Saturday == this.SearchSaturday);
                        }

                        if (this.SearchSunday)
                        {
                            settings = settings.Where(p => p.Sunday == this.SearchSunday);
                            classGuestRate = classGuestRate.Where(p => p.Sunday == this.SearchSunday);
                        }

                        // The display sequence text is parsed as a decimal and compared with the
                        // rule's sequence. As with rate, text that does not parse ends the action
                        // with an empty grid.
                        if (!string.IsNullOrWhiteSpace(this.SearchDisplaySequence))
                        {
                            decimal sequence;

                            if (decimal.TryParse(this.SearchDisplaySequence, out sequence))
                            {
                                settings = settings.Where(p => (decimal?)(p.DisplaySequence ?? null) == sequence);
                                classGuestRate = classGuestRate.Where(cr => response.Record.Settings.Any(r => r.ID == cr.ClassRuleId && (decimal?)(r.DisplaySequence ?? null) == sequence));
                            }
                            else
                            {
                                return;
                            }
                        }

                        // Second path into the grid: a schedule that passed the filters brings in
                        // its parent rule even when that rule failed the filters itself. The
                        // parent is taken from the unfiltered settings, and Rules.Any skips rules
                        // that are already added.
                        if (classGuestRate != null)
                        {
                            foreach (var guestrateschedule in classGuestRate)
                            {
                                if (settings.Where(r => r.ID == guestrateschedule.ClassRuleId).FirstOrDefault() == null)
                                {
                                    var guestrateavailable = response.Record.Settings.Where(r => r.ID == guestrateschedule.ClassRuleId).FirstOrDefault();
                                    if (guestrateavailable != null && !this.Rules.Any(r => r.ID == guestrateavailable.ID))
                                    {
                                        // The class type is looked up in GolferClassTypes, which
                                        // includes archived types. The ClassTypes text below uses
                                        // DdlGolferClassTypes, so archived names are left out of
                                        // it.
                                        guestrateavailable.SelectClassType = this.GolferClassTypes.SingleOrDefault(t => t.ID == guestrateavailable.ClassTypeID);

                                        // Only 9 and 18 map to a HolesList entry. Any other hole
                                        // count leaves SelectedHoles unset.
                                        if (guestrateavailable.Holes == 9)
                                        {
                                            guestrateavailable.SelectedHoles = this.HolesList.FirstOrDefault(x => x.Value == ApplicationData.Instance.NineUiValue.ToString());
                                        }
                                        else if (guestrateavailable.Holes == 18)
                                        {
                                            guestrateavailable.SelectedHoles = this.HolesList.FirstOrDefault(x => x.Value == ApplicationData.Instance.EighteenUiValue.ToString());
                                        }

                                        var additionalClassTypes = this.DdlGolferClassTypes.Where(x => guestrateavailable.AdditionalClassTypes.Contains((Int64)x.ID)).Select(x => x.ClassTypeName);
                                        // The names are joined with a bare comma, for example
                                        // "Adult,Junior", for display.
                                        guestrateavailable.ClassTypes = string.Join(",", additionalClassTypes);
                                        guestrateavailable.HasClassGuestRateSchedule = true;

                                        this.Rules.Add(guestrateavailable);
                                    }
                                }
                            }
                        }
                        // Rule IDs that own at least one schedule are collected from the
                        // unfiltered list, so a rule's schedule flag does not depend on the search
                        // filters.
                        var guestratescheduleIds = (response.Record.ClassScheduleRatemapList != null ? response.Record.ClassScheduleRatemapList.ToList() : new List<ClassRateSchedule>()).Where(s => s.ClassRuleId.HasValue).Select(s => s.ClassRuleId.Value).Distinct().ToList();
                        settings.ToList().ForEach(item =>
                        {
                            // The flag is set before the duplicate check, so rules already added
                            // by the schedule pass get it as well.
                            item.HasClassGuestRateSchedule = guestratescheduleIds.Contains(item.ID);
                            if (this.Rules.Any(r => r.ID == item.ID))
                            {
                                return;
                            }
                            item.SelectClassType = this.GolferClassTypes.SingleOrDefault(t => t.ID == item.ClassTypeID);

                            if (item.Holes == 9)
                            {
                                item.SelectedHoles = this.HolesList.FirstOrDefault(x => x.Value == ApplicationData.Instance.NineUiValue.ToString());
                            }
                            else if (item.Holes == 18)
                            {
                                item.SelectedHoles = this.HolesList.FirstOrDefault(x => x.Value == ApplicationData.Instance.EighteenUiValue.ToString());
                            }

                            var additionalClassTypes = this.DdlGolferClassTypes.Where(x => item.AdditionalClassTypes.Contains((Int64)x.ID)).Select(x => x.ClassTypeName);
                            item.ClassTypes = string.Join(",", additionalClassTypes);

                            this.Rules.Add(item);
                        });
                        // Sorted by DisplaySequence into a new collection so that the grid
                        // rebinds. OrderBy is stable, so rules with the same sequence keep the
                        // order in which they were added.
                        Rules = new ObservableCollection<ClassRuleInfo>(Rules.OrderBy(x => x.DisplaySequence));
                    }));
                    // IsBusy is cleared once the dispatcher work has been queued, not when it has
                    // finished.
                    IsBusy = false;
                }
                else
                {
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Gets the dropdown data.
        /// </summary>
        private void GetData()
        {
            // The local isGuestRate hides the field and is always true here. Class types are
            // fetched first because GetClassRuleSettings, called at the end of this chain, maps
            // rules through these lists.
            this.IsBusy = true;
            Int64 courseId = ApplicationData.Instance.SelectedCourse.ID;
            bool isGuestRate = true;
            POSDataAccess.GetClassTypeSettings(courseId, isGuestRate, (xx) =>
            {
                try
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                var classTypeResponse = JsonConvert.DeserializeObject<ClassTypeResponse>(xx.Content);
                                // Three lists are built from one response: every type (used for
                                // lookups), non-archived types (used for dropdowns and additional
                                // type names), and every type with an "All" entry first (used for
                                // the search filter).
                                GolferClassTypes = new ObservableCollection<ClassType>(classTypeResponse.Record.Settings);
                                DdlGolferClassTypes = new ObservableCollection<ClassType>(classTypeResponse.Record.Settings.Where(f => f.IsArchived == false));
                                this.FilterClassTypes = new ObservableCollection<ClassType>(classTypeResponse.Record.Settings);
                                this.FilterClassTypes.Insert(0, new ClassType() { ClassTypeName = "All" });
                                // Rules are loaded only after the class type lists exist, which is
                                // why this call is chained here rather than made by OnLoadHandler.
                                this.GetClassRuleSettings();
                            }
                            catch (Exception ex)
                            {
                                // A parse or mapping error is shown to the user and clears IsBusy,
                                // so the screen does not stay busy.
                                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                this.IsBusy = false;
                            }
                        }));
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    this.IsBusy = false;
                }
            });

        }

        /// <summary>
        /// Fills the holes list.
        /// </summary>
        public void PopulateHoles()
        {
            // Appends the two hole choices, using the same display strings that Holes,
            // SearchHandler and SaveHandler compare against. The list must be emptied first, as
            // OnLoadHandler does, or the entries are duplicated.
            HolesList.Add(new HolesValues() { ID = 1, Value = ApplicationData.Instance.NineUiValue.ToString() });
            HolesList.Add(new HolesValues() { ID = 2, Value = ApplicationData.Instance.EighteenUiValue.ToString() });
        }

        /// <summary>
        /// Loads the green fee items and the combos that contain them.
        /// </summary>
        public void LoadItems()
        {
            // Reads the course menus held in ApplicationData and appends matching items to
            // MenuItems, which must already exist. Errors clear IsBusy and are passed to
            // HandleResponseMessage.
            try
            {
                MenuItemsList = ApplicationData.Instance.SelectedCourse.Menus;
                // Green fee items are service items with the GREEN FEES subtype, taken from every
                // subcategory of every menu.
                var greenFeeItems = MenuItemsList.SelectMany(x => x.SubCategory).SelectMany(s => s.MenuItems)
                    .Where(s => s.InventoryType == "SERV" && s.InventorySubType == "GREEN FEES").ToList();
                var comboItems = MenuItemsList.SelectMany(x => x.SubCategory).SelectMany(s => s.MenuItems)
                    .Where(s => s.InventoryType == "COMBO");
                greenFeeItems.ForEach(s => MenuItems.Add(s));
                // A combo is included only if at least one of its component detail IDs belongs to
                // a green fee item. For example, a combo of a green fee and a cart is kept, while
                // a food-only combo is not. Combos with no detail list are skipped.
                foreach (var combo in comboItems)
                {
                    var itemIds = combo.ComboInventoryDetails?.Select(s => s.CourseFoodItemDetailId);
                    if (itemIds != null && greenFeeItems.Any(s => itemIds.Contains(s.CourseFoodItemDetailID)))
                    {
                        MenuItems.Add(combo);
                    }
                }
            }
            catch (Exception e)
            {
                IsBusy = false;
                HandleResponseMessage(e.Message, null);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the sort direction.
        /// </summary>
        /// <value>
        /// The sort direction.
        /// </value>
        public ListSortDirection SortDirection { get; set; }

        /// <summary>
        /// Gets or sets the current sort path.
        /// </summary>
        /// <value>
        /// The current sort path.
        /// </value>
        public string CurrentSortPath { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is busy.
        /// </summary>
        /// <value><c>true</c> if this instance is busy; otherwise, <c>false</c>.</value>
        public bool IsBusy
        {
            get
            {
                // Set by sorting, loading and the bulk operations while remote work is pending, so
                // the view can show progress.
                return this.GetPropertyValue<bool>();
            }

            set
            {
                this.SetPropertyValue<bool>(value);
            }
        }

        /// <summary>
        /// Gets or sets the selected class type.
        /// </summary>
        /// <value>
        /// The selected class type.
        /// </value>
        public ClassType SelectedClassType
        {
            get
            {
                // Search filter only: the choice comes from FilterClassTypes, and the "All" entry
                // turns the filter off.
                return this.GetPropertyValue<ClassType>();
            }

            set
            {
                this.SetPropertyValue<ClassType>(value);
            }
        }

        /// <summary>
        /// Gets or sets the selected date.
        /// </summary>
        /// <value>
        /// The selected date.
        /// </value>
        public DateTime? SelectedDate
        {
            get
            {
                return this.GetPropertyValue<DateTime?>();
            }

            set
            {
                this.SetPropertyValue<DateTime?>(value);
            }
        }

        /// <summary>
        /// Gets or sets the selected time.
        /// </summary>
        /// <value>
        /// The selected time.
        /// </value>
        public TimeSpan? SelectedTime
        {
            get
            {
                return this.GetPropertyValue<TimeSpan?>();
            }

            set
            {
                this.SetPropertyValue<TimeSpan?>(value);
            }
        }

        /// <summary>
        /// Gets or sets the rate.
        /// </summary>
        /// <value>
        /// The rate.
        /// </value>
        public string SearchRate
        {
            get
            {
                return this.GetPropertyValue<string>();
            }

            set
            {
                this.SetPropertyValue<string>(value);
            }
        }

        /// <summary>
        /// Gets or sets the search occupancy.
        /// </summary>
        /// <value>
        /// The search occupancy.
        /// </value>
        public string SearchOccupancy
        {
            get
            {
                return this.GetPropertyValue<string>();
            }

            set
            {
                this.SetPropertyValue<string>(value);
            }
        }

        /// <summary>
        /// Gets or sets the hole.
        /// </summary>
        /// <value>
        /// The hole.
        /// </value>
        public string SearchHoles
        {
            get
            {
                return this.GetPropertyValue<string>();
            }

            set
            {
                this.SetPropertyValue<string>(value);
            }
        }

        /// <summary>
        /// Gets or sets the transportation.
        /// </summary>
        /// <value>
        /// The transportation.
        /// </value>
        public string SearchTransportation
        {
            get
            {
                return this.GetPropertyValue<string>();
            }

            set
            {
                this.SetPropertyValue<string>(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search monday].
        /// </summary>
        /// <value>
        /// <c>true</c> if [search monday]; otherwise, <c>false</c>.
        /// </value>
        public bool SearchMonday
        {
            get
            {
                return this.GetPropertyValue<bool>();
            }

            set
            {
                this.SetPropertyValue<bool>(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search tuesday].
        /// </summary>
        /// <value>
        /// <c>true</c> if [search tuesday]; otherwise, <c>false</c>.
        /// </value>
        public bool SearchTuesday
        {
            get
            {
                return this.GetPropertyValue<bool>();
            }

            set
            {
                this.SetPropertyValue<bool>(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search wednesday].
        /// </summary>
        /// <value>
        /// <c>true</c> if [search wednesday]; otherwise, <c>false</c>.
        /// </value>
        public bool SearchWednesday
        {
            get
            {
                return this.GetPropertyValue<bool>();
            }

            set
            {
                this.SetPropertyValue<bool>(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search thursday].
        /// </summary>
        /// <value>
        /// <c>true</c> if [search thursday]; otherwise, <c>false</c>.
        /// </value>
        public bool SearchThursday
        {
            get
            {
                return this.GetPropertyValue<bool>();
            }

            set
            {
                this.SetPropertyValue<bool>(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search friday].
        /// </summary>
        /// <value>
        /// <c>true</c> if [search friday]; otherwise, <c>false</c>.
        /// </value>
        public bool SearchFriday
        {
            get
            {
                return this.GetPropertyValue<bool>();
            }

            set
            {
                this.SetPropertyValue<bool>(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search saturday].
        /// </summary>
        /// <value>
        /// <c>true</c> if [search saturday]; otherwise, <c>false</c>.
        /// </value>
        public bool SearchSaturday
        {
            get
            {
                return this.GetPropertyValue<bool>();
            }

            set
            {
                this.SetPropertyValue<bool>(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search sunday].
        /// </summary>
        /// <value>
        /// <c>true</c> if [search sunday]; otherwise, <c>false</c>.
        /// </value>
        public bool SearchSunday
        {
            get
            {
                return this.GetPropertyValue<bool>();
            }

            set
            {
                this.SetPropertyValue<bool>(value);
            }
        }

        /// <summary>
        /// Filter text parsed as a decimal by GetClassRuleSettings. Blank text turns the filter
        /// off.
        /// </summary>
        public string SearchDisplaySequence
        {
            get
            {
                return this.GetPropertyValue<string>();
            }
            set
            {
                this.SetPropertyValue<string>(value);
            }
        }

        /// <summary>
        /// Gets or sets the rule class types.
        /// </summary>
        /// <value>
        /// The rule class types.
        /// </value>
        public ObservableCollection<ClassType> GolferClassTypes
        {
            get
            {
                // Includes archived types so that a rule pointing at an archived type can still
                // resolve SelectClassType.
                return this.GetPropertyValue<ObservableCollection<ClassType>>();
            }

            set
            {
                this.SetPropertyValue<ObservableCollection<ClassType>>(value);
            }
        }

        /// <summary>
        /// Gets or sets the Dropdown class types, where IsArchived is false.
        /// </summary>
        /// <value>
        /// The rule class types.
        /// </value>
        public ObservableCollection<ClassType> DdlGolferClassTypes
        {
            get
            {
                return this.GetPropertyValue<ObservableCollection<ClassType>>();
            }

            set
            {
                this.SetPropertyValue<ObservableCollection<ClassType>>(value);
            }
        }

        /// <summary>
        /// Gets or sets the filter class types.
        /// </summary>
        /// <value>
        /// The filter class types.
        /// </value>
        public ObservableCollection<ClassType> FilterClassTypes
        {
            get
            {
                return this.GetPropertyValue<ObservableCollection<ClassType>>();
            }

            set
            {
                this.SetPropertyValue<ObservableCollection<ClassType>>(value);
            }
        }

        /// <summary>
        /// Gets or sets the rules.
        /// </summary>
        /// <value>
        /// The rules.
        /// </value>
        public ObservableCollection<ClassRuleInfo> Rules
        {
            get
            {
                // Always replaced with a new collection after a load or a sort rather than
                // reordered in place. Single rows are added and removed directly.
                return this.GetPropertyValue<ObservableCollection<ClassRuleInfo>>();
            }

            set
            {
                this.SetPropertyValue<ObservableCollection<ClassRuleInfo>>(value);
            }
        }

        /// <summary>
        /// Gets the holes.
        /// </summary>
        /// <value>
        /// The holes.
        /// </value>
        public IList<string> Holes
        {
            get
            {
                // A new list is built on each read. "All" comes first, followed by the two
                // configured display strings that SearchHandler converts to "9" and "18".
                return new List<string>() { "All",
                     ApplicationData.Instance.NineUiValue.ToString(),
                      ApplicationData.Instance.EighteenUiValue.ToString(),
                };
            }
        }
        
        /// <summary>
        /// Gets the transportations.
        /// </summary>
        /// <value>
        /// The transportations.
        /// </value>
        public IList<string> Transportations
        {
            get
            {
                // "All" turns the transportation filter off. The other two values are compared
                // with each rule's TransportationDisplayText.
                return new List<string>() { "All", "Cart", "Walk" };
            }
        }

        public List<Item> LsItemList
        {
            get
            {
                return this.GetPropertyValue<List<Item>>();
            }

            set
            {
                this.SetPropertyValue<List<Item>>(value);
            }
        }

        private Item _SelectedLsItem;
        public Item SelectedLsItem
        {
            get
            {
                return this._SelectedLsItem;
            }

            set
            {
                this._SelectedLsItem = value;
                this.RaisePropertyChanged("SelectedLsItem");
            }
        }


        public ObservableCollection<HolesValues> HolesList
        {
            get
            {
                // Holds the two hole choices built by PopulateHoles. Rows point their
                // SelectedHoles at these instances, so the list is recreated only in OnLoadHandler
                // before rules load.
                return this.GetPropertyValue<ObservableCollection<HolesValues>>();
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<HolesValues>>(value);
            }
        }

        private ObservableCollection<MenuItem> menuitems;

        public ObservableCollection<MenuItem> MenuItems
        {
            get
            {
                // Green fee items and the combos that contain them, filled by LoadItems. It is
                // backed by a plain field, so replacing the collection raises the change
                // notification by hand.
                return menuitems;
            }
            set
            {
                menuitems = value;
                RaisePropertyChanged("MenuItems");
            }
        }

        private MenuItem selectedItem;

        public MenuItem SelectedItem
        {
            get
            {
                // Set by OpenExtraEditOption to the menu item matching a rule's CourseFoodItemId,
                // or to null when none matches.
                return selectedItem;
            }
            set
            {
                selectedItem = value;

                RaisePropertyChanged("SelectedItem");
            }
        }
        private List<Menu> menuitemsList;

        public List<Menu> MenuItemsList
        {
            get
            {
                // The course menus last read by LoadItems from
                // ApplicationData.Instance.SelectedCourse.Menus.
                return menuitemsList;
            }

            set
            {
                menuitemsList = value;
                RaisePropertyChanged("MenuItemsList");
            }
        }

        public bool IsDeleteInventory
        {
            get
            {
                return this.GetPropertyValue<bool>();
            }

            set
            {
                this.SetPropertyValue<bool>(value);
            }
        }

        /// <summary>
        /// Property imports filled by MEF after construction. EventAggregator is also assigned in
        /// the importing constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }


        #region Operation Management
        public ICommand SearchCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand AddRuleCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand OnLoadCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand RemoveCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand SortCommand { get; set; }
        public ICommand OpenExtraEditOptionCommand { get; set; }
        public ICommand CopyCommand { get; set; }
        public ICommand ExportAllCommand { get; set; }
        public ICommand BulkExportCommand { get; set; }
        public ICommand BulkImportCommand { get; set; }

        public ICommand OpenChannelPartnerRateAvailabilityPopupCommand { get; set; }

        private System.Collections.ObjectModel.ObservableCollection<ClassRatesImport.ClassRateImport> importSuccessRecords;
        public System.Collections.ObjectModel.ObservableCollection<ClassRatesImport.ClassRateImport> ImportSuccessRecords
        {
            get
            {
                // Rows the last guest rate import accepted, shown in the import report.
                return importSuccessRecords;
            }
            set
            {
                importSuccessRecords = value;
                RaisePropertyChanged("ImportSuccessRecords");
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<FailedToUpload> importFailedRecords;
        public System.Collections.ObjectModel.ObservableCollection<FailedToUpload> ImportFailedRecords
        {
            get
            {
                // Rows the last import rejected. Both import commands share this list, as well as
                // SuccessCount and FailedCount.
                return importFailedRecords;
            }
            set
            {
                importFailedRecords = value;
                RaisePropertyChanged("ImportFailedRecords");
            }
        }

        private int successCount;
        public int SuccessCount
        {
            get
            {
                return successCount;
            }
            set
            {
                successCount = value;
                RaisePropertyChanged("SuccessCount");
            }
        }

        private int failedCount;
        public int FailedCount
        {
            get
            {
                return failedCount;
            }
            set
            {
                failedCount = value;
                RaisePropertyChanged("FailedCount");
            }
        }

        private bool importResponseChildWindow = false;
        public bool ImportResponseChildWindow
        {
            get
            {
                // Setting this to true shows the import report window after either import
                // finishes.
                return importResponseChildWindow;
            }
            set
            {
                importResponseChildWindow = value;
                RaisePropertyChanged("ImportResponseChildWindow");
            }
        }

        public ICommand SelectClassTypesCommand { get; set; }

        public ICommand AddClassRateSchedulePopupCommand { get; set; }

        public ICommand BulkExportGuestScheduleCommand { get; set; }

        public ICommand BulkImportGuestScheduleCommand { get; set; }

        /// <summary>
        /// Sent with every rule, export and import request so that the server works on guest rates.
        /// </summary>
        protected bool isGuestRate = true;

        private bool _isGuestRateImport = default(bool);

        public bool IsGuestRateImport
        {
            get
            {
                // Together with IsGuestScheduleImport, this tells the report which success list to
                // show. Each import sets one of the two to true and the other to false.
                return _isGuestRateImport;
            }

            set
            {
                _isGuestRateImport = value;
                RaisePropertyChanged(nameof(IsGuestRateImport));
            }
        }

        private bool _isGuestScheduleImport = default(bool);

        public bool IsGuestScheduleImport
        {
            get
            {
                return _isGuestScheduleImport;
            }

            set
            {
                _isGuestScheduleImport = value;
                RaisePropertyChanged(nameof(IsGuestScheduleImport));
            }
        }

        private string _importWindowTitle = default(string);

        public string ImportWindowTitle
        {
            get
            {
                return _importWindowTitle;
            }

            set
            {
                _importWindowTitle = value;
                RaisePropertyChanged(nameof(ImportWindowTitle));
            }
        }

        #endregion
        #region import export
        public class ClassRatesImport
        {
            /// <summary>
            /// Response body of the guest rate import. A Status of 1 means the upload was
            /// processed, and Record holds the accepted and rejected rows.
            /// </summary>
            public Import Record { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }
            public class Import
            {
                public List<ClassRateImport> Success { get; set; }
                public List<FailedToUpload> Failure { get; set; }
            }
            public class ClassRateImport
            {
                public long? ID { get; set; }
                public long CourseID { get; set; }
                public string Title { get; set; }
                public string ClassType { get; set; }
                public DateTime? StartDate { get; set; }
                public DateTime? EndDate { get; set; }
                public TimeSpan StartTime { get; set; }
                public TimeSpan EndTime { get; set; }
                public decimal Rate { get; set; }
                public decimal Occupancy { get; set; }
                public int Maximum_Usage { get; set; }
                public string On_Off { get; set; }
                public int Duration { get; set; }
                public int Holes { get; set; }
                public string IsCart { get; set; }
                public bool Monday { get; set; }
                public bool Tuesday { get; set; }
                public bool Wednesday { get; set; }
                public bool Thursday { get; set; }
                public bool Friday { get; set; }
                public bool Saturday { get; set; }
                public bool Sunday { get; set; }
                /// <summary>
                /// Builds day abbreviations in week order. Each adds a leading space and a trailing
                /// comma, and Trim removes both characters from the ends: Monday and Friday give "
                /// M, F," and then "M, F". With no day set, the result is empty.
                /// </summary>
                public string WeekDisplayText
                {
                    get
                    {
                        string days = string.Empty;
                        if (Monday) { days += " M,"; }
                        if (Tuesday) { days += " Tu,"; }
                        if (Wednesday) { days += " W,"; }
                        if (Thursday) { days += " Th,"; }
                        if (Friday) { days += " F,"; }
                        if (Saturday) { days += " Sa,"; }
                        if (Sunday) { days += " Su,"; }
                        if (days.Length > 0) { days = days.Trim(' ', ','); }
                        return days;
                    }
                }
                public string Status { get; set; }
                public bool IsThirdParty { get; set; }
                public DateTime CreatedDate { get; set; }
                public long CreatedBy { get; set; }
                public DateTime ModifiedDate { get; set; }
                public long ModifiedBy { get; set; }
                public string AvailableOnline { get; set; }
                public int DisplaySequence { get; set; }
                public long? CourseFoodItemId { get; set; }
                public long? ReservationResourceTypeId { get; set; }
                public int? BookingWindow { get; set; }
                public int? OnlineBookingWindow { get; set; }
                public long? InventoryId { get; set; }
            }
        }

        public class GuestRateScheduleImport 
        {
            /// <summary>
            /// Response of the schedule import. Unlike the rule import, its Status is a bool.
            /// </summary>
            public class GuestRatesScheduleImportResponseBody
            {
                public ImportResponseGuestRatesSchedule Record { get; set; }
                public bool Status { get; set; }
                public string Message { get; set; }
            }

            public class ImportResponseGuestRatesSchedule
            {
                public List<SuccessImportGuestRatesSchedule> Success { get; set; }
                public List<FailedToUpload> Failure { get; set; }
            }

            public class SuccessImportGuestRatesSchedule
            {
                /// <summary>
                /// Schedule rows the server accepted, with dates as the server's strings.
                /// </summary>
                public long ID { get; set; }
                public long ClassRuleId { get; set; }
                public decimal Rate { get; set; }
                public string StartDate { get; set; }
                public string EndDate { get; set; }
            }
        }

        private ObservableCollection<GuestRateScheduleImport.SuccessImportGuestRatesSchedule> importSuccessGuestRateScheduleRecords;
        /// <summary>
        /// Success list for schedule imports. The failure list and the counts are shared with the
        /// rule import.
        /// </summary>
        public ObservableCollection<GuestRateScheduleImport.SuccessImportGuestRatesSchedule> ImportSuccessGuestRateScheduleRecords
        {
            get
            {
                return importSuccessGuestRateScheduleRecords;
            }
            set
            {
                importSuccessGuestRateScheduleRecords = value;
                RaisePropertyChanged("ImportSuccessGuestRateScheduleRecords");
            }
        }
        #endregion

        #endregion
        #region ICommand Execution Methods

        /// <summary>
        /// Copies a rule by changing the displayed row in place. It records the source ID, appends
        /// " copy" to a non-blank title (so "Twilight" becomes "Twilight copy"; a blank title
        /// becomes null), sets ID to 0, and sends IsCopy with the source ID. The rule is not run
        /// through SaveHandler's validation.
        /// </summary>
        public void CopyClassRate(ClassRuleInfo ruleInfo)
        {
            ruleInfo.classRuleIDToCopy = ruleInfo.ID;
            ruleInfo.Title = string.IsNullOrWhiteSpace(ruleInfo.Title) ? null : ruleInfo.Title + " copy";
            ruleInfo.ID = 0;
            var courseId = ApplicationData.Instance.SelectedCourse.ID;
            // Same payload as SaveHandler, plus Title, the source rule ID and the copy flag.
            POSDataAccess.UpdateClassRule(new
            {
                ruleInfo.ID,
                courseId,
                ClassTypeID = ruleInfo.SelectClassType.ID,
                startDate = ruleInfo.StartDate.ToString("yyyy-MM-dd"),
                EndDate = ruleInfo.EndDate.ToString("yyyy-MM-dd"),
                StartTime = ruleInfo.StartTime.ToString("hh\\:mm"),
                EndTime = ruleInfo.EndTime.ToString("hh\\:mm"),
                ruleInfo.Occupancy,
                ruleInfo.ClassCapacity,
                ruleInfo.BookingWindow,
                ruleInfo.OnlineBookingWindow,
                ruleInfo.Holes,
                ruleInfo.Monday,
                ruleInfo.Tuesday,
                ruleInfo.Wednesday,
                ruleInfo.Thursday,
                ruleInfo.Friday,
                ruleInfo.Saturday,
                ruleInfo.Sunday,
                ruleInfo.IsActive,
                ruleInfo.IsThirdParty,
                ruleInfo.IsCart,
                ruleInfo.Rate,
                ruleInfo.AvailableOnline,
                ruleInfo.DisplaySequence,
                ruleInfo.CourseFoodItemId,
                ruleInfo.Title,
                ruleInfo.classRuleIDToCopy,
                IsCopy = true
            }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    UpdateClassRuleSettingResModel res = JsonConvert.DeserializeObject<UpdateClassRuleSettingResModel>(xx.Content);
                    if (res.Status == 1)
                    {
                        ruleInfo.IsReadOnlyModeRow = true;
                        AlertManager.ShowAlert(res.Message, null, 2000);
                        // ID was set to 0 above, so after a successful copy the list is reloaded
                        // and the changed row is replaced by the server's data.
                        if (ruleInfo.ID == 0)
                        {
                            this.GetClassRuleSettings();
                        }

                        if (ApplicationData.Instance.Settings.RackRateInventoryCategory != null)
                        {
                            RefreshMenuItems();
                        }
                    }
                    else
                    {
                        AlertManager.ShowAlert(res.Message, null, 2000);
                    }
                }
            });
        }

        private void OpenChannelPartnerRateAvailabilityPopup(ClassRuleInfo classRuleInfo)
        {
            // Modal, owned by the main window. No reload follows, so any changes made in the popup
            // are not reflected in the grid until the next load.
            var popupWindow = new ChannelPartnerRateAvailabilityPopupView(null, classRuleInfo);
            popupWindow.Owner = Application.Current.MainWindow;
            popupWindow.ShowDialog();
        }

        /// <summary>
        /// Opens the class type selection for the row in a modal dialog and does not reload
        /// afterwards.
        /// </summary>
        private void SelectClassTypesPopup(ClassRuleInfo classRuleInfo)
        {
            var popupWindow = new SelectClassTypes(classRuleInfo);
            popupWindow.Owner = Application.Current.MainWindow;
            popupWindow.ShowDialog();
        }

        private void AddClassRateSchedulePopup(ClassRuleInfo classRuleInfo)
        {
            // ShowDialog returns a nullable bool. The whole screen reloads only when the result is
            // exactly false; true or null leaves the grid as it is.
            var isSaved = new ScheduleClassRatePopupView(classRuleInfo) { Owner = Application.Current.MainWindow }.ShowDialog();

            if (isSaved == false)
            {
                OnLoadHandler();
            }
        }

        /// <summary>
        /// Exports only the rows currently in Rules, which means the filtered view. Values are
        /// flattened for reading: rate "$12.5", occupancy "80%", windows "7days", IsActive
        /// "On"/"Off", AvailableOnline "Yes"/"No". The class type column lists only the
        /// non-archived additional type names.
        /// </summary>
        private void ExportAll()
        {
            if (Rules != null)
            {
                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(Rules.Select(x =>
                {
                    var additionalClassTypes = this.DdlGolferClassTypes.Where(a => x.AdditionalClassTypes.Contains((Int64)a.ID)).Select(c => c.ClassTypeName).ToList();
                    return new
                    {
                        x.ID,
                        x.Title,
                        ClassType = string.Join(", ", additionalClassTypes),
                        startDate = x.StartDate.Date.ToString("MM/dd/yyyy"),
                        EndDate = x.EndDate.Date.ToString("MM/dd/yyyy"),
                        StartTime = x.StartTime,
                        EndTime = x.EndTime,
                        WeekDisplayText = x.WeekDisplayText,
                        Rate = "$" + x.Rate.ToString(),
                        Occupancy = x.Occupancy.ToString() + "%",
                        ClassCapacity = x.ClassCapacity,
                        Holes = x.Holes,
                        Transportation = x.TransportationDisplayText,
                        BookingWindow = x.BookingWindow.ToString() + "days",
                        OnlineBookingWindow = x.OnlineBookingWindow.ToString() + "days",
                        IsActive = x.IsActive == true ? "On" : "Off",
                        AvailableOnline = x.AvailableOnline == true ? "Yes" : "No",
                        DisplaySequence = x.DisplaySequence
                    };
                }).ToList()), "RuleManagement", "RuleManagement", "RuleManagement");
            }
        }

        private void BulkExport()
        {
            try
            {
                // Writes to the user's Downloads folder as
                // ClassRates_<courseId>_<yyyy>_<MM>_<dd>_<HH>_<mm>_<ss>.tsv, using UTC time. The
                // file name begins with a backslash because it is joined by concatenation rather
                // than Path.Combine.
                string pathDownload = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                DateTime now = DateTime.UtcNow;
                var fileName = "\\ClassRates_" + ApplicationData.Instance.SelectedCourse.ID.ToString() + "_" + now.ToString("yyyy") + "_" + now.ToString("MM") + "_" + now.ToString("dd") + "_" + now.ToString("HH") + "_" + now.ToString("mm") + "_" + now.ToString("ss") + ".tsv";
                pathDownload = pathDownload + fileName;

                string classType = SelectedClassType != null ? SelectedClassType.ClassTypeName : null;
                // The server builds the export from the same filters the screen uses. Only the
                // class type name is URL-escaped. The other values are appended as their ToString
                // text, so null fields become empty and SelectedDate uses the current culture's
                // format.
                string url = RestConfig.EndPoint + RestConfig.BulkExportClassRule + "?courseId=" + ApplicationData.Instance.SelectedCourse.ID.ToString() + "&classTypeName=" + Uri.EscapeDataString(classType ?? string.Empty) +
                    "&selectedDate=" + SelectedDate.ToString() + "&selectedTime=" + SelectedTime.ToString() + "&searchRate=" + SearchRate +
                    "&searchOccupancy=" + SearchOccupancy + "&searchHoles=" + SearchHoles + "&searchTransportation=" + SearchTransportation +
                    "&searchMonday=" + SearchMonday.ToString() + "&searchTuesday=" + SearchTuesday.ToString() + "&searchWednesday=" + SearchWednesday.ToString() +
                    "&searchThursday=" + SearchThursday.ToString() + "&searchFriday=" + SearchFriday.ToString() + "&searchSaturday=" + SearchSaturday.ToString() +
                    "&searchSunday=" + SearchSunday.ToString() + "&isGuestRate=" + isGuestRate.ToString();
                WebClient client = new WebClient();
                client.Headers.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                client.Headers.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                client.Headers.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
                // Runs when the download finishes. It shows an alert and then opens the file in
                // Excel through interop, hidden, so the column formats can be applied first.
                client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler((object sender, System.ComponentModel.AsyncCompletedEventArgs e) =>
                {
                    AlertManager.ShowAlert("Export complete", null, 2000);
                    try
                    {
                        var applicationObject = new Microsoft.Office.Interop.Excel.Application();
                        applicationObject.Visible = false;
                        applicationObject.DisplayAlerts = false;
                        applicationObject.Workbooks.Open(pathDownload);
                        var worksheet = applicationObject.Worksheets[1];
                        // Formats the first 25 columns by position: "@" is text, "0" is a whole
                        // number, "0.00" has two decimals, plus date and h:mm time formats. This
                        // depends on the column order of the server's export.
                        worksheet.Columns[1].NumberFormat = "@";
                        worksheet.Columns[2].NumberFormat = "0";
                        worksheet.Columns[3].NumberFormat = "@";
                        worksheet.Columns[4].NumberFormat = "@";
                        worksheet.Columns[5].NumberFormat = "yyyy-mm-dd";
                        worksheet.Columns[6].NumberFormat = "yyyy-mm-dd";
                        worksheet.Columns[7].NumberFormat = "h:mm";
                        worksheet.Columns[8].NumberFormat = "h:mm";
                        worksheet.Columns[9].NumberFormat = "0";
                        worksheet.Columns[10].NumberFormat = "0";
                        worksheet.Columns[11].NumberFormat = "0";
                        worksheet.Columns[12].NumberFormat = "0";
                        worksheet.Columns[13].NumberFormat = "0";
                        worksheet.Columns[14].NumberFormat = "0";
                        worksheet.Columns[15].NumberFormat = "0";
                        worksheet.Columns[16].NumberFormat = "0.00";
                        worksheet.Columns[17].NumberFormat = "0";
                        worksheet.Columns[18].NumberFormat = "0";
                        worksheet.Columns[19].NumberFormat = "0";
                        worksheet.Columns[20].NumberFormat = "@";
                        worksheet.Columns[21].NumberFormat = "0";
                        worksheet.Columns[22].NumberFormat = "0";
                        worksheet.Columns[23].NumberFormat = "@";
                        worksheet.Columns[24].NumberFormat = "@";
                        worksheet.Columns[25].NumberFormat = "0";
                        // Excel becomes visible only after formatting, so the user sees the
                        // finished sheet.
                        applicationObject.Visible = true;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Although your export was downlaoded successfully to " + pathDownload + " , there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                });

                // The download is asynchronous, so the method returns at once, and results are
                // reported only through the completion handler.
                client.DownloadFileAsync(new Uri(url), pathDownload);
            }
            catch (System.Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void BulkImport()
        {
            try
            {
                // The whole selected file is read into memory and its size is checked before
                // upload. The limit is derived from MaxAllowedContentLength through
                // ConvertTokiloBytes and compared with the size from ConvertToMegaBytes; a larger
                // file stops the import with a message.
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.DefaultExt = ".tsv";
                if (openFileDialog.ShowDialog() == true)
                {
                    var filepath = openFileDialog.FileName;
                    FileStream fs = File.OpenRead(openFileDialog.FileName);
                    byte[] fileContent = new byte[fs.Length];
                    fs.Read(fileContent, 0, Convert.ToInt32(fs.Length));
                    var fileSizeInMB = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fs.Length));
                    var maxAllowedSizeInMB = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    if (fileSizeInMB > maxAllowedSizeInMB)
                    {
                        MessageBox.Show("File size must " + maxAllowedSizeInMB.ToString() + " MB or below ");
                        return;
                    }
                    fs.Close();
                    // Uploads the file bytes and its path with the course ID, the guest rate flag,
                    // the user token and the version.
                    POSDataAccess.ClassRatesImport((long)ApplicationData.Instance.SelectedCourse.ID, filepath, this.isGuestRate, RestConfig.APIUserTokenValue, RestConfig.POSVersionValue, fileContent, xx =>
                    {
                        // An unauthorized response logs the user out instead of reporting an
                        // import error.
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            ClassRatesImport res = JsonConvert.DeserializeObject<ClassRatesImport>(xx.Content);
                            if (res.Status == 1)
                            {
                                // Missing success or failure lists become empty collections, so
                                // the report always has lists to bind and counts of zero.
                                if (res.Record.Success != null)
                                {
                                    this.ImportSuccessRecords = new ObservableCollection<ClassRatesImport.ClassRateImport>(res.Record.Success);
                                    this.SuccessCount = this.ImportSuccessRecords.Count();
                                }
                                else
                                {
                                    this.ImportSuccessRecords = new ObservableCollection<ClassRatesImport.ClassRateImport>();
                                    this.SuccessCount = 0;
                                }
                                if (res.Record.Failure != null)
                                {
                                    this.ImportFailedRecords = new ObservableCollection<FailedToUpload>(res.Record.Failure);
                                    this.FailedCount = this.ImportFailedRecords.Count();
                                }
                                else
                                {
                                    this.ImportFailedRecords = new ObservableCollection<FailedToUpload>();
                                    this.FailedCount = 0;
                                }
                                // Switches the report to the guest rate view, opens it, and
                                // reloads the screen so that imported rules appear.
                                IsGuestRateImport = true;
                                IsGuestScheduleImport = false;
                                ImportWindowTitle = "Import Report for Guest Rate";
                                ImportResponseChildWindow = true;
                                OnLoadHandler();
                            }
                            else
                            {
                                MessageBox.Show(res.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                        else
                        {
                            // Uses the transport's error message when there is one, and otherwise
                            // a generic upload failure notice.
                            if (xx.ErrorMessage != null)
                            {
                                MessageBox.Show(xx.ErrorMessage, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            else
                            {
                                MessageBox.Show("Something went wrong \n File Upload Failed", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "EllaRex", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// async void, so errors must be caught here. IsBusy covers the whole request and is
        /// cleared in finally on every path. The file is named
        /// GuestRateScheduleBulkExport_ddMMyyHHmmss.tsv using local time.
        /// </summary>
        private async void OnExecuteBulkExportGuestRateSchedule()
        {
            try
            {
                this.IsBusy = true;

                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

                var courseId = ApplicationData.Instance.SelectedCourse.ID;

                string current_userProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

                string pathDownload = System.IO.Path.Combine(current_userProfile, "Downloads", string.Format("GuestRateScheduleBulkExport_{0:ddMMyyHHmmss}.tsv", DateTime.Now));

                string url = RestConfig.EndPoint + RestConfig.BulkExportClassRateSchedule + $"?courseId={courseId}&clubId={clubId}&isGuestRate={isGuestRate}";

                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                    client.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                    client.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

                    using (var response = await client.GetAsync(url))
                    {
                        // Statuses outside the 2xx range throw here, so nothing is written and the
                        // outer catch shows the error.
                        response.EnsureSuccessStatusCode();
                        // FileMode.Create replaces any existing file with the same name. The
                        // response body is streamed into it.
                        using (var fileStream = new FileStream(pathDownload, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                        {
                            await response.Content.CopyToAsync(fileStream);
                        }

                        AlertManager.ShowAlert("Export complete", null, 2000);
                        // A failure to open Excel is handled on its own, so the user is told the
                        // file still downloaded and where it is.
                        try
                        {
                            // Export was a success - try and open it in Excel
                            this.OpenGuestScheduleBulkExportInExcel(pathDownload);
                        }
                        catch (Exception)
                        {
                            System.Windows.MessageBox.Show("Although your export was downloaded successfully to " + pathDownload + ", there was an error while opening the export in Excel.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Opens the tab-separated export in Excel as delimited text from the first row, with no
        /// text qualifier and only the tab delimiter switched on. The window is shown once the file
        /// is loaded.
        /// </summary>
        protected void OpenGuestScheduleBulkExportInExcel(string filePath)
        {
            var excelApp = new Microsoft.Office.Interop.Excel.Application();

            excelApp.Visible = false;
            excelApp.DisplayAlerts = false;
            var missing = System.Reflection.Missing.Value;
            int NumberFormatText = 2;
            // Each row pairs a column index with the value named NumberFormatText, covering 19
            // columns, so all of them are read with that format instead of Excel's automatic
            // conversion.
            var formatList = new int[,]
            {
                    { 0, NumberFormatText },
                    { 1, NumberFormatText },
                    { 2, NumberFormatText },
                    { 3, NumberFormatText },
                    { 4, NumberFormatText },
                    { 5, NumberFormatText },
                    { 6, NumberFormatText },
                    { 7, NumberFormatText },
                    { 8, NumberFormatText },
                    { 9, NumberFormatText },
                    { 10, NumberFormatText },
                    { 11, NumberFormatText },
                    { 12, NumberFormatText },
                    { 13, NumberFormatText },
                    { 14, NumberFormatText },
                    { 15, NumberFormatText },
                    { 16, NumberFormatText },
                    { 17, NumberFormatText },
                    { 18, NumberFormatText }
            };
            excelApp.Workbooks.OpenText(filePath,
                437, 1, Microsoft.Office.Interop.Excel.XlTextParsingType.xlDelimited,
                Microsoft.Office.Interop.Excel.XlTextQualifier.xlTextQualifierNone, false,
                true, false, false, false, false, missing, formatList, missing, missing, missing);
            excelApp.Visible = true;
        }

        private void OnExecuteBulkImportGuestRateSchedule()
        {
            try
            {
                // Follows the rule import flow: pick a file, read it whole, check it against the
                // size limit, then upload. IsBusy is set only once the upload starts.
                Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                openFileDialog.DefaultExt = ".tsv";
                var isSelected = openFileDialog.ShowDialog();
                if (isSelected == true)
                {
                    FileStream fs = File.OpenRead(openFileDialog.FileName);
                    byte[] fileContent = new byte[fs.Length];
                    fs.Read(fileContent, 0, Convert.ToInt32(fs.Length));
                    var fileSizeInMB = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fs.Length));
                    var maxAllowedSizeInMB = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    if (fileSizeInMB > maxAllowedSizeInMB)
                    {
                        MessageBox.Show("File size must " + maxAllowedSizeInMB.ToString() + " MB or below ");
                        return;
                    }

                    fs.Close();
                    var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                    long courseId = ApplicationData.Instance.SelectedCourse.ID;
                    this.IsBusy = true;
                    POSDataAccess.BulkImportClassRateSchedule(clubId, courseId, fileContent, isGuestRate, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            // The response is handled on the dispatcher because it replaces
                            // collections bound to the report and reloads the screen.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                GuestRateScheduleImport.GuestRatesScheduleImportResponseBody res = JsonConvert.DeserializeObject<GuestRateScheduleImport.GuestRatesScheduleImportResponseBody>(xx.Content);

                                // A true Status fills the schedule report. Missing lists become
                                // empty collections with a count of zero.
                                if (res.Status)
                                {
                                    if (res.Record.Success != null)
                                    {
                                        this.ImportSuccessGuestRateScheduleRecords = new ObservableCollection<GuestRateScheduleImport.SuccessImportGuestRatesSchedule>(res.Record.Success);
                                        this.SuccessCount = this.ImportSuccessGuestRateScheduleRecords.Count();
                                    }
                                    else
                                    {
                                        this.ImportSuccessGuestRateScheduleRecords = new ObservableCollection<GuestRateScheduleImport.SuccessImportGuestRatesSchedule>();
                                        this.SuccessCount = 0;
                                    }

                                    if (res.Record.Failure != null)
                                    {
                                        this.ImportFailedRecords = new ObservableCollection<FailedToUpload>(res.Record.Failure);
                                        this.FailedCount = this.ImportFailedRecords.Count();
                                    }
                                    else
                                    {
                                        this.ImportFailedRecords = new ObservableCollection<FailedToUpload>();
                                        this.FailedCount = 0;
                                    }
                                    // Switches the shared report to the schedule view, opens it,
                                    // and reloads the screen.
                                    IsGuestRateImport = false;
                                    IsGuestScheduleImport = true;
                                    ImportWindowTitle = "Import Report for Guest Rate Schedule";
                                    ImportResponseChildWindow = true;
                                    OnLoadHandler();
                                }
                                else
                                {
                                    this.IsBusy = false;
                                    MessageBox.Show(res.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }));
                        }
                        else
                        {
                            this.IsBusy = false;
                            // Any status other than OK clears IsBusy and passes error display to
                            // HandleUnprocessableResponseErrorMessage.
                            this.HandleUnprocessableResponseErrorMessage(true, null);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                this.IsBusy = false;
                System.Windows.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        #endregion
        /// <summary>
        /// MEF calls this once all imports are set. The body is empty, so no extra setup happens
        /// after the imports are filled.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
