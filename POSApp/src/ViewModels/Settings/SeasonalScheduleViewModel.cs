/*
 * Drives the inline-edited grid of seasonal rotation schedules for the selected course. OnLoad
 * first builds the tee mapping between the stored keys "Front", "Middle" and "Back" and their
 * display names, then fetches the schedules. While loading, each record's stored keys are turned
 * into display names, and Save turns the chosen names back into keys before it posts. Rows move
 * between read-only and editable through Edit, Cancel and Save; Add puts an unsaved row at the
 * top. Every server call raises IsBusy, and its callback clears it; list changes are queued to the
 * UI dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Charting;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButton = System.Windows.Forms.MessageBoxButtons;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;


namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared means MEF builds a new instance of this view model for every import.
    /// </summary>
    [Export(typeof(SeasonalScheduleViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SeasonalScheduleViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Bound to the grid; each successful Get replaces the whole collection rather than
        /// updating it.
        /// </summary>
        public ObservableCollection<SeasonalSchedule> SeasonalScheduleList
        {
            get { return GetPropertyValue<ObservableCollection<SeasonalSchedule>>();}
            set { SetPropertyValue<ObservableCollection<SeasonalSchedule>>(value); }
        }

        public bool IsBusy
        {
            get { return GetPropertyValue<bool>();}
            set { SetPropertyValue<bool>(value); }
        }

        /// <summary>
        /// Holds three entries in the fixed order Front, Middle, Back, each mapping a stored key to
        /// its display name; LoadResource fills it, and Add, Get and Save look values up in it.
        /// </summary>
        private List<DailyRotationResourceType> _TeesheetResourcesTypes;
        public List<DailyRotationResourceType> TeesheetResourcesTypes
        {
            get { return _TeesheetResourcesTypes; }
            set { _TeesheetResourcesTypes = value; RaisePropertyChanged(@"TeesheetResourcesTypes"); }
        }

        /// <summary>
        /// Holds the same three display names in the same order and is given to each row as the
        /// choices for its tee selectors.
        /// </summary>
        private List<string> _TeesheetResourcesList;
        public List<string> TeesheetResourcesList
        {
            get { return _TeesheetResourcesList; }
            set { _TeesheetResourcesList = value; RaisePropertyChanged(@"TeesheetResourcesList"); }
        }
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #region Command
        public ICommand AddCommand{get;set;}
        public ICommand OnLoadCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand RemoveCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        #endregion

        #region "Constructors and destrutors"
        [ImportingConstructor]
        public SeasonalScheduleViewModel(IEventAggregator eventAggregator)
        {
            // The row commands take the grid row's SeasonalSchedule as their parameter.
            this.OnLoadCommand = new DelegateCommand(this.OnLoad);
            this.AddCommand = new DelegateCommand(this.Add);
            this.SaveCommand = new DelegateCommand<SeasonalSchedule>(this.Save);
            this.EditCommand = new DelegateCommand<SeasonalSchedule>(this.Edit);
            this.RemoveCommand = new DelegateCommand<SeasonalSchedule>(this.Remove);
            this.CancelCommand = new DelegateCommand<SeasonalSchedule>(this.Cancel);
        }
        #endregion
        private void Edit(SeasonalSchedule item)
        {
            // The row is snapshotted before it is unlocked, so that Cancel can Reset it to the
            // values it had before editing.
            item.Backup();
            item.IsReadOnlyModeRow = false;
        }
        private void Cancel(SeasonalSchedule item)
        {
            // A positive ID marks a row saved on the server, which is reverted and locked again;
            // any other row, such as one from Add that was never saved, is simply dropped.
            if (item.ID > 0)
            {
                item.Reset();
                item.IsReadOnlyModeRow = true;
            }
            else
            {
                SeasonalScheduleList.Remove(item);
            }
        }

        private void Add()
        {
            // The new row goes at the top, editable, with all seven days on and both dates set to
            // the current UTC time; all three tees start on the first mapping entry, which is
            // Front's display name.
            SeasonalScheduleList.Insert(0, new SeasonalSchedule { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, CourseID = ApplicationData.Instance.SelectedCourse.ID, StartDate = DateTime.UtcNow, EndDate = DateTime.UtcNow, 
            Monday = true, Tuesday = true, Wednesday = true, Thursday = true, Friday = true, Saturday = true, Sunday = true, IsReadOnlyModeRow = false, ListFirstTee = TeesheetResourcesList, SelectedFirstTee = TeesheetResourcesTypes.FirstOrDefault().Value, SelectedTenTee = TeesheetResourcesTypes.FirstOrDefault().Value, SelectedNineteenthTee = TeesheetResourcesTypes.FirstOrDefault().Value}); ;
        }
        private void OnLoad()
        {
            // The order matters: Get's callback maps keys through TeesheetResourcesTypes, so
            // LoadResource has to fill it first.
            LoadResource();
            Get();
        }
        private void Get()
        {
            this.IsBusy = true;
            POSDataAccess.GetRotationSchedule(ApplicationData.Instance.SelectedCourse.ID, xx =>
            {
                this.IsBusy = false;
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The list is replaced before the status is checked, so a response whose
                    // Status is not 1 leaves the grid empty after its alert.
                    SeasonalScheduleList = new ObservableCollection<SeasonalSchedule>();
                    SeasonalScheduleResponce response = JsonConvert.DeserializeObject<SeasonalScheduleResponce>(xx.Content);
                    if (response.Status != 1)
                    {
                        AlertManager.ShowAlert(response.Message);
                        return;
                    }
                    // Items are added through the dispatcher so that the bound collection changes
                    // on the UI thread.
                    RunOnMainThread(() =>
                    {
                        foreach (var item in response.Record.ToList())
                        {
                            // Only records whose DayOfWeek is null belong to this grid; all others
                            // are skipped.
                            if (item.DayOfWeek == null)
                            {
                                item.ListFirstTee = TeesheetResourcesList;
                                // For example, a stored FirstTee of "Middle" becomes Middle's
                                // display name from TeeSheetResource, or "Middle" itself if none
                                // is configured.
                                item.SelectedFirstTee = TeesheetResourcesTypes.Where(x => x.Key == item.FirstTee).FirstOrDefault().Value;
                                item.SelectedTenTee = TeesheetResourcesTypes.Where(x => x.Key == item.TenthTee).FirstOrDefault().Value;
                                item.SelectedNineteenthTee = TeesheetResourcesTypes.Where(x => x.Key == item.NineteenthTee).FirstOrDefault().Value;
                                SeasonalScheduleList.Add(item);
                            }    
                        }
                    });
                }
            });
        }
        public void LoadResource()
        {
            // Each name starts as its own key and is replaced by any matching TeeSheetResource
            // entry. For example, resources {Front: "Gold"} give the names Gold, Middle, Back.
            List<string> list = new List<string>();
            List<DailyRotationResourceType> ResourcesList = new List<DailyRotationResourceType>();
            string FirstTee = "Front";
            string TenthTee = "Middle";
            string NineteenthTee = "Back";
            // Keys other than the three are ignored; if a key appears twice, the later value wins.
            foreach (var item in ApplicationData.Instance.TeeSheetResource)
            {
                if (item.Key == "Front")
                {
                    FirstTee = item.Value;
                }
                if (item.Key == "Middle")
                {
                    TenthTee = item.Value;
                }
                if (item.Key == "Back")
                {
                    NineteenthTee = item.Value;
                }
            }
            
            ResourcesList.Add(new DailyRotationResourceType { Key = "Front", Value = FirstTee });
            ResourcesList.Add(new DailyRotationResourceType { Key = "Middle", Value = TenthTee });
            ResourcesList.Add(new DailyRotationResourceType { Key = "Back", Value = NineteenthTee });
            
            list.Add(FirstTee); list.Add(TenthTee); list.Add(NineteenthTee);
            TeesheetResourcesTypes = ResourcesList;
            TeesheetResourcesList = list;
        }
        private void Save(SeasonalSchedule item)
        {
            if (item.SelectedFirstTee != null)
            {
                // This reverse lookup by display name takes the first match, so if Front and Back
                // share the name "Blue", choosing Blue saves as Front.
                item.FirstTee = TeesheetResourcesTypes.Where(x => x.Value == item.SelectedFirstTee).FirstOrDefault().Key;
            }
            if (item.SelectedTenTee != null)
            {
                item.TenthTee = TeesheetResourcesTypes.Where(x => x.Value == item.SelectedTenTee).FirstOrDefault().Key;
            }
            if (item.SelectedNineteenthTee != null)
            {
                item.NineteenthTee = TeesheetResourcesTypes.Where(x => x.Value == item.SelectedNineteenthTee).FirstOrDefault().Key;
            }

            // Validation stops at the first failed check and shows an alert; in that case no
            // request is sent and the row stays editable.
            if (item.StartDate == null)
            {
                AlertManager.ShowAlert("Please select Start Date");
                return;
            }
            if (item.EndDate == null)
            {
                AlertManager.ShowAlert("Please select End Date");
                return;
            }
            if (item.EndDate < item.StartDate)
            {
                AlertManager.ShowAlert("Start Date can't be greater than End date");
                return;
            }
            // A schedule needs a non-blank week text before it can be saved.
            if (string.IsNullOrWhiteSpace(item.WeekDisplayText))
            {
                AlertManager.ShowAlert("Day of the Week is invaild");
                return;
            }
            // A tee key is still null here only when its selector was empty and the row had no
            // stored key.
            if (item.FirstTee == null)
            {
                AlertManager.ShowAlert("First Tee cannot be empty");
                return;
            }
            if (item.TenthTee == null)
            {
                AlertManager.ShowAlert("Ten Tee cannot be empty");
                return;
            }
            if (item.NineteenthTee == null)
            {
                AlertManager.ShowAlert("Nineteenth Tee cannot be empty");
                return;
            }
            this.IsBusy = true;
            POSDataAccess.UpdateRotationSchedule(item, xx =>
            {
                this.IsBusy = false;
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    UpdateSeasonalScheduleResponce result = JsonConvert.DeserializeObject<UpdateSeasonalScheduleResponce>(xx.Content);
                    if (result.Status != 1)
                    {
                        AlertManager.ShowAlert(result.Message);
                        return;
                    }
                    // Storing the server's ID makes a later Cancel treat the row as saved; Get
                    // then swaps in fresh instances from the server.
                    item.ID = result.Record.ID;
                    item.IsReadOnlyModeRow = true;
                    Get();
                    AlertManager.ShowAlert(result.Message);
                }
            });
        }

        private void Remove(SeasonalSchedule item)
        {
            // Answering No leaves both the server and the list unchanged.
            if (MessageBox.Show("Are you sure, you want to remove the rack? ", "Delete Confirmation", MessageBoxButton.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                this.IsBusy = true;
                POSDataAccess.DeleteRotationSchedule(item.ID, xx =>
                {
                    this.IsBusy = false;
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        UpdateSeasonalScheduleResponce result = JsonConvert.DeserializeObject<UpdateSeasonalScheduleResponce>(xx.Content);
                        if (result.Status != 1)
                        {
                            AlertManager.ShowAlert(result.Message);
                            return;
                        }
                        AlertManager.ShowAlert(result.Message);
                        RunOnMainThread(() =>
                        {
                            // The row is removed locally only after the server reports Status 1.
                            SeasonalScheduleList.Remove(item);
                        });
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        // A 401 response ends the session through the base class helper.
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        // Any other status that is not OK goes to the base class error handler.
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                });
            }
        }
        private void RunOnMainThread(Action action)
        { 
            // BeginInvoke only queues the action, so the caller continues before the UI update
            // runs.
            Application.Current.Dispatcher.BeginInvoke(action);
        }
        /// <summary>
        /// Empty; the interface requires it, and no work follows the imports.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
