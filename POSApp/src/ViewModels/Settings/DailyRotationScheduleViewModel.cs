/*
 * Manages a course's daily rotation schedule: each row holds a day of week and the tee-sheet
 * resource assigned to the first, tenth and nineteenth tee, and rows can be loaded, added, edited,
 * saved, cancelled and removed through the server. OnLoad must run LoadResource before Get,
 * because Get and later Save turn stored keys ("Front", "Middle", "Back") into the course's
 * display labels and back using the pairs that LoadResource builds. The chosen day name in
 * SelectDay is shared by Add, Edit and Save, and is turned into a day number through the week list
 * built in the constructor. Server callbacks clear IsBusy, show the server's message when Status
 * is not 1, and push list changes to the UI dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;
using RestSharp;
using POSApp.Data.DataModels;
using POSApp.Common;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels.Settings;
using System.Windows.Forms;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared creation gives every import its own instance, with its own list and selected day.
    /// </summary>
    [Export(typeof(DailyRotationScheduleViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DailyRotationScheduleViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Stays null until Get gets an OK reply, so Add and Cancel need a load to have happened
        /// first.
        /// </summary>
        public ObservableCollection<DailyRotationSchedule> DailyRotationScheduleList { get { return GetPropertyValue<ObservableCollection<DailyRotationSchedule>>(); } set { SetPropertyValue(value); } }
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ICommand AddCommand { get; set; }
        public ICommand OnLoadCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand RemoveCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Day name, such as "Monday", that Add and Save turn into a DayOfWeek number; Edit fills
        /// it from the row being edited.
        /// </summary>
        private string selectDay;

        [ImportingConstructor]
        public DailyRotationScheduleViewModel(IEventAggregator eventAggregator)
        {
            // Fills the week list before any command runs, because Add and Save look up day
            // numbers in it.
            WeekDays();
            OnLoadCommand = new DelegateCommand(OnLoad);      
            AddCommand = new DelegateCommand(Add);
            SaveCommand = new DelegateCommand<DailyRotationSchedule>(Save);
            EditCommand = new DelegateCommand<DailyRotationSchedule>(Edit);
            RemoveCommand = new DelegateCommand<DailyRotationSchedule>(Remove);
            CancelCommand = new DelegateCommand<DailyRotationSchedule>(Cancel);
            selectDay = null;
        }

        void OnLoad()
        {
            // Must come first: Get reads TeesheetResourcesTypes when it maps each record's keys to
            // labels.
            LoadResource();
            Get();
        }

        private void Get()
        {
            IsBusy = true;
            // Loads records for the currently selected course; the callback does nothing beyond
            // clearing IsBusy when the HTTP status is not OK.
            POSDataAccess.GetRotationSchedule(ApplicationData.Instance.SelectedCourse.ID,
                xx =>
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Every OK reply replaces the whole collection, so rows being edited or
                        // added and not yet saved are dropped on reload.
                        DailyRotationScheduleList = new ObservableCollection<DailyRotationSchedule>();
                        var response = JsonConvert.DeserializeObject<DailyRotationScheduleResponse>(xx.Content);
                        if (response.Status != 1)
                        {
                            AlertManager.ShowAlert(response.Message);
                        }
                        else
                        {
                            RunOnMainThread(() =>
                            {
                                // Records with a null DayOfWeek are skipped; each other record
                                // gets the label list and the labels that match its stored keys.
                                response.Record.ToList().ForEach(item =>
                                {
                                    if (item.DayOfWeek != null)
                                    {
                                        item.ListFirstTee = TeesheetResourcesList;
                                        item.SelectedFirstTee = TeesheetResourcesTypes.Where(x => x.Key == item.FirstTee).FirstOrDefault().Value;
                                        item.SelectedTenTee = TeesheetResourcesTypes.Where(x => x.Key == item.TenthTee).FirstOrDefault().Value;
                                        item.SelectedNineteenthTee = TeesheetResourcesTypes.Where(x => x.Key == item.NineteenthTee).FirstOrDefault().Value;
                                        DailyRotationScheduleList.Add(item);
                                    }
                                });
                            });
                        }
                    }
                });
        }

        private void Add()
        {
            // With no matching day name, DayOfWeek stays 0, the id given to "Sunday" in the week
            // list.
            int intValue = 0;
            // Linear search by name, e.g. SelectDay "Wednesday" gives 3; names are unique, so at
            // most one entry matches.
            foreach (var item in ApplicationData.Instance.ListIntervalDays)
            {
                if (SelectDay == item.Days)
                {
                    intValue = item.Id;
                }
            }
            // The new row goes to the top in edit mode with ID unset, which Cancel uses to remove
            // it rather than restore it; all three selections start at the first label, the
            // "Front" resource.
            DailyRotationScheduleList.Insert(0, new DailyRotationSchedule
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                CourseID = ApplicationData.Instance.SelectedCourse.ID,
                DayOfWeek = intValue,

                FirstTee = null,
                TenthTee = null,
                NineteenthTee = null,
                IsReadOnlyModeRow = false,

                ListFirstTee = TeesheetResourcesList,
                SelectedFirstTee = TeesheetResourcesTypes.FirstOrDefault().Value,
                SelectedTenTee = TeesheetResourcesTypes.FirstOrDefault().Value,
                SelectedNineteenthTee = TeesheetResourcesTypes.FirstOrDefault().Value,
            });
        }

        void Save(DailyRotationSchedule item)
        {

            if (item.SelectedFirstTee != null)
            {
                // Maps a display label back to its key, e.g. a label "North" set for "Front" in
                // the course settings gives FirstTee "Front".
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
            // Uses the shared SelectDay, so the day saved is the one last chosen or taken over by
            // Edit, not necessarily the row's own day.
            foreach (var intItem in ApplicationData.Instance.ListIntervalDays)
            {
                if (SelectDay == intItem.Days)
                {
                    item.DayOfWeek = intItem.Id;
                }
            }

            // The checks come after the mapping, so they fail only when a tee has neither a
            // selected label nor a previous key.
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

            IsBusy = true;
            POSDataAccess.UpdateRotationSchedule(item,
            xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<UpdateDailyRotationScheduleResponse>(xx.Content);
                    if (response.Status != 1)
                    {
                        AlertManager.ShowAlert(response.Message);
                    }
                    else
                    {
                        // Copies the server's ID and day onto the row before the full reload,
                        // which then replaces this row object anyway.
                        item.ID = response.Record.ID;
                        item.DayOfWeek = response.Record.DayOfWeek;
                        item.IsReadOnlyModeRow = true;
                        Get();
                        AlertManager.ShowAlert(response.Message);
                    }
                }
            });
        }

        void Edit(DailyRotationSchedule item)
        {
            // Carries the row's day name into SelectDay's backing field so that Save keeps that
            // day unless the user picks another.
            if(item.Daytextofweek!=null)
            {
                selectDay = item.Daytextofweek;
            }
           

            // Takes a snapshot before the row becomes editable; Cancel restores it through Reset.
            item.Backup();
            item.IsReadOnlyModeRow = false;
        }

        void Cancel(DailyRotationSchedule item)
        {
            // A positive ID marks a row the server already holds; rows from Add have no server ID
            // yet and are dropped.
            if (item.ID > 0)
            {
                item.Reset();
                item.IsReadOnlyModeRow = true;
            }
            else
            {
                DailyRotationScheduleList.Remove(item);
            }
        }

        void Remove(DailyRotationSchedule item)
        {
            // Nothing is sent to the server unless the user answers Yes.
            if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the rack? ", "Delete Confirmation", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                IsBusy = true;
                POSDataAccess.DeleteRotationSchedule(item.ID,
                    xx =>
                    {
                        IsBusy = false;
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            var response = JsonConvert.DeserializeObject<UpdateDailyRotationScheduleResponse>(xx.Content);
                            if (response.Status != 1)
                            {
                                AlertManager.ShowAlert(response.Message);
                            }
                            else
                            {
                                AlertManager.ShowAlert(response.Message);
                                // The row leaves the list only after the server reports success,
                                // and the removal is done on the UI dispatcher.
                                RunOnMainThread(() =>
                                {
                                    DailyRotationScheduleList.Remove(item);
                                });
                            }
                        }
                    });

            }
        }

        void WeekDays()
        {
            // Replaces the app-wide list every time a view model is built; ids run 0 to 6 starting
            // with Sunday, and Add and Save depend on these pairs.
            ApplicationData.Instance.ListIntervalDays = new ObservableCollection<IntervaldaysofWeek>
            {
                    new IntervaldaysofWeek { Id = 0, Days = "Sunday" },
                    new IntervaldaysofWeek { Id = 1, Days = "Monday" },
                    new IntervaldaysofWeek { Id = 2, Days = "Tuesday" },
                    new IntervaldaysofWeek { Id = 3, Days = "Wednesday" },
                    new IntervaldaysofWeek { Id = 4, Days = "Thursday" },
                    new IntervaldaysofWeek { Id = 5, Days = "Friday" },
                    new IntervaldaysofWeek { Id = 6, Days = "Saturday" },
            };
        }

        /// <summary>
        /// Display labels in the order Front, Middle, Back, given to each row as its drop-down
        /// choices.
        /// </summary>
        public List<string> TeesheetResourcesList { get { return _TeesheetResourcesList; } set { _TeesheetResourcesList = value; RaisePropertyChanged("TeesheetResourcesList"); } }
        /// <summary>
        /// Key and label pairs, searched by key in Get and Add and by label in Save.
        /// </summary>
        public List<DailyRotationResourceType> TeesheetResourcesTypes { get { return _TeesheetResourcesTypes; } set { _TeesheetResourcesTypes = value; RaisePropertyChanged("TeesheetResourcesTypes"); } }

        private List<string> _TeesheetResourcesList;
        private List<DailyRotationResourceType> _TeesheetResourcesTypes;
        public void LoadResource()
        {
            // Built in locals and then assigned through the properties at the end, so change
            // notifications fire once per list.
            List<string> _TeesheetResourcesList = new List<string>();
            List<DailyRotationResourceType> _TeesheetResourcesTypes = new List<DailyRotationResourceType>();

            // Defaults are the keys themselves; a course's tee-sheet settings can replace any of
            // them with its own label.
            string _TheesheetFrontResource = "Front";
            string _TheesheetMiddleResource = "Middle";
            string _TheesheetBackResource = "Back";
            // Entries whose key is not one of the three are ignored; a repeated key leaves the
            // last value.
            foreach (var Teesheetresourceitem in ApplicationData.Instance.TeeSheetResourceImplementation)
            {
                if (Teesheetresourceitem.Key == "Front")
                {
                    _TheesheetFrontResource = Teesheetresourceitem.Value;
                }
                if (Teesheetresourceitem.Key == "Middle")
                {
                    _TheesheetMiddleResource = Teesheetresourceitem.Value;
                }
                if (Teesheetresourceitem.Key == "Back")
                {
                    _TheesheetBackResource = Teesheetresourceitem.Value;
                }
            }
            // Each key's pair is added in the same position as its label in the list below, so
            // index 0 is always Front.
            _TeesheetResourcesTypes.Add(new DailyRotationResourceType { Key = "Front", Value = _TheesheetFrontResource });
            _TeesheetResourcesTypes.Add(new DailyRotationResourceType { Key = "Middle", Value = _TheesheetMiddleResource });
            _TeesheetResourcesTypes.Add(new DailyRotationResourceType { Key = "Back", Value = _TheesheetBackResource });

            _TeesheetResourcesList.Add(_TheesheetFrontResource);
            _TeesheetResourcesList.Add(_TheesheetMiddleResource);
            _TeesheetResourcesList.Add(_TheesheetBackResource);

            TeesheetResourcesTypes = _TeesheetResourcesTypes;
            TeesheetResourcesList = _TeesheetResourcesList;

        }




        /// <summary>
        /// Set true before each server call and false at the start of its callback, whatever the
        /// result.
        /// </summary>
        public bool IsBusy { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }
        /// <summary>
        /// Notifies the view so a day picker bound to it stays in step with Edit and with user
        /// choices.
        /// </summary>
        public string SelectDay { get { return selectDay; } set { selectDay = value; RaisePropertyChanged("SelectDay"); } }
        private void RunOnMainThread(Action action)
        {
            // Queues the action on the WPF dispatcher and returns without waiting for it to run.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(action);
        }
        public void OnImportsSatisfied()
        {
        }

    }


}
