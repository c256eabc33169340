/*
 * View model for a settings screen that switches a KDS flag on the server and edits a club's list
 * of meal courses. The constructor reads the flag from the cached application settings. The view's
 * loaded command fetches the courses for the club selected in ApplicationData.Instance. Course
 * rows move through add, edit, cancel and save, and a successful save reloads the list. Each
 * server call sets IsBusy before the request and clears it in the response callback, and results
 * are shown through AlertManager.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.Net;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported under its own type so MEF can create it and fill the [Import] properties below.
    /// </summary>
    [Export(typeof(KDSSettingViewModel))]
    public class KDSSettingViewModel : ViewModelBase
    {
        #region Local Propertyies
        /// <summary>
        /// Set from the cached settings at construction and again from the server's record after a
        /// successful update.
        /// </summary>
        private bool _IsEnableKDS;
        private bool isBusy;
        private string title;
        #endregion
        #region Dependency Injection
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        #endregion
        #region Commands
        public ICommand EnableKDSCommand { get; set; }
        public ICommand SaveMealCoursingCommand { get; set; }

        public ICommand AddCourseCommand { get; set; }
        public ICommand RemoveMealCoursingCommand { get; set; }
        public ICommand EditMealCoursingCommand { get; set; }
        public ICommand CancelMealCoursingCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        #endregion
        #region Properties
        /// <summary>
        /// Holds the shared settings object from ApplicationData; only EnableKDS is read from it
        /// here.
        /// </summary>
        public AppSettingsInfo Settings { get; set; }
        public bool IsEnableKDS
        {
            get
            {
                return _IsEnableKDS;
            }
            set
            {
                _IsEnableKDS = value;
                RaisePropertyChanged("IsEnableKDS");
            }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Kept in the base class's property store; its current value is copied into each row
        /// AddMealCourse creates.
        /// </summary>
        public Int32? DisplaySequence
        {
            get { return this.GetPropertyValue<Int32?>("DisplaySequence"); }
            set { this.SetPropertyValue<Int32?>(value, "DisplaySequence"); }
        }

        /// <summary>
        /// Stays null until LoadCourses succeeds, so adding or cancelling a row needs the list to
        /// have loaded first.
        /// </summary>
        public ObservableCollection<MealCoursing> MealCourse
        {
            get { return this.GetPropertyValue<ObservableCollection<MealCoursing>>("MealCourse"); }
            set { this.SetPropertyValue<ObservableCollection<MealCoursing>>(value, "MealCourse"); }
        }
        #endregion

        #region Constructor

        public KDSSettingViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(OnLoaded);
            EnableKDSCommand = new DelegateCommand(EnableKDS);
            SaveMealCoursingCommand = new DelegateCommand<MealCoursing>(SaveMealCourse);
            AddCourseCommand = new DelegateCommand(AddMealCourse);
            RemoveMealCoursingCommand = new DelegateCommand<MealCoursing>(Removecourse);
            EditMealCoursingCommand = new DelegateCommand<MealCoursing>(EditMealCourse);
            CancelMealCoursingCommand = new DelegateCommand<MealCoursing>(CancelMealCourse);
            Settings = ApplicationData.Instance.Settings;
            // The flag is sent as IsEnableKDS.ToString(), which gives "True" or "False", and it is
            // read back with Convert.ToBoolean.
            IsEnableKDS = Convert.ToBoolean(Settings.EnableKDS);

        }


        #endregion
        #region private methods
        /// <summary>
        /// Sends whatever IsEnableKDS holds when the command runs, together with the selected club
        /// and the current user's numeric id.
        /// </summary>
        private void EnableKDS()
        {
            var requestBody = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                UserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id),
                EnableKDS = IsEnableKDS.ToString()
            };
            UpdateAppSettings(requestBody);
        }

        private void UpdateAppSettings(object requestBody)
        {
            IsBusy = true;
            // On OK, all work goes through the dispatcher because it changes bound properties and
            // opens dialogs; any other status only clears IsBusy and shows nothing.
            POSDataAccess.SaveAppSettings(requestBody, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        JObject job = JObject.Parse(xx.Content);
                        // Message and Status are read generically before any typed parsing. A
                        // status of 1 means success, and the message is shown in both cases.
                        var message = job.SelectToken("Message").Value<JValue>().ToString();
                        var status = long.Parse(job.SelectToken("Status").Value<JValue>().ToString());
                        AlertManager.ShowAlert(message);
                        if (status == 1)
                        {
                            var responseBody = JsonConvert.DeserializeObject<RegisterSettingsResponseBody>(xx.Content);
                            if (responseBody.Record != null)
                            {
                                // Syncs the toggle to the value the server saved; when Record is
                                // null the local value is kept.
                                IsEnableKDS = Convert.ToBoolean(responseBody.Record.EnableKDS);
                            }
                        }
                        else
                        {
                            MessageBox.Show(message);
                        }
                    }));
                }
                else
                {
                    RunOnMainThread(() => IsBusy = false);
                }
            });
        }

        private void SaveMealCourse(MealCoursing item)
        {
            // Only a null title is rejected, so an empty string passes. Rows from AddMealCourse
            // start with a null title.
            if (item.Title == null)
            {
                MessageBox.Show("Please enter course.");
                return;
            }
            // Stamped in UTC just before sending, so the server gets the time of the save rather
            // than the time of the edit.
            item.UpdatedAt = DateTime.UtcNow;
            IsBusy = true;
            POSDataAccess.UpdateMealCoursing(item, (xx) =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var responseBody = JsonConvert.DeserializeObject<UpdateTeeTimeIntervalResponse>(xx.Content);
                    if (responseBody.Status != 1)
                    {
                        AlertManager.ShowAlert(responseBody.Message);
                        return;
                    }
                    // Locking the row and storing the server's ID means a later cancel restores
                    // the row instead of removing it.
                    item.IsReadOnlyModeRow = true;
                    item.ID = responseBody.Record.ID;
                    // LoadCourses replaces the whole collection, so this item object is no longer
                    // in the list once the reload lands.
                    LoadCourses();
                    AlertManager.ShowAlert(responseBody.Message);
                    LoadCourses();                                     
                }
            });
        }

        private void LoadCourses()
        {
            IsBusy = true;
            POSDataAccess.GetMealCoursing(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Emptied before the status check, so a failed status leaves an empty list
                    // rather than the earlier rows.
                    MealCourse = new ObservableCollection<MealCoursing>();
                    var responseBody = JsonConvert.DeserializeObject<MealCoursingResponse>(xx.Content);
                    if (responseBody.Status != 1)
                    {
                        AlertManager.ShowAlert(responseBody.Message);
                        return;
                    }
                    MealCourse = responseBody.Record;
                }
            });
        }
        /// <summary>
        /// BeginInvoke only queues the action, so this returns before the action runs on the UI
        /// thread.
        /// </summary>
        private void RunOnMainThread(Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        private void AddMealCourse()
        {
            // Cleared first, so each new row starts with a null title and cannot be saved until
            // one is entered.
            Title = null;
            MealCourse.Add(new MealCoursing() { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Title = Title, DisplaySequence = DisplaySequence, CreatedAt = DateTime.UtcNow, UpdatedAt = DateTime.UtcNow, IsReadOnlyModeRow = false });
        }

        private void Removecourse(MealCoursing item)
        {
            // Nothing happens unless the user answers Yes.
            if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the course? ", "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                IsBusy = true;
                POSDataAccess.DeleteMealCoursing(item.ID, (xx) =>
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var responseBody = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);
                        if (responseBody.Status != 1)
                        {
                            AlertManager.ShowAlert(responseBody.Message);
                            return;
                        }
                        AlertManager.ShowAlert(responseBody.Message);
                        // The row leaves the local list only after the server confirms the delete,
                        // and the removal runs on the UI thread.
                        RunOnMainThread(() =>
                        {
                            MealCourse.Remove(item);
                        });
                    }
                    else if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // A 401 response ends the session through the base class instead of
                        // showing an alert.
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        // Any other non-OK status goes to the base class's error handler.
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                });
            }
        }
        /// <summary>
        /// Backup stores a snapshot for CancelMealCourse to restore, and the row's title is copied
        /// into Title.
        /// </summary>
        private void EditMealCourse(MealCoursing item)
        {
            if (item.Title != null)
            {
                Title = item.Title;
            }
            item.Backup();
            item.IsReadOnlyModeRow = false;
        }
        private void CancelMealCourse(MealCoursing item)
        {
            // A positive ID marks a row the server already knows. It is restored from the backup
            // made by EditMealCourse, while any other row exists only locally and is dropped.
            if (item.ID > 0)
            {
                item.Reset();
                item.IsReadOnlyModeRow = true;
            }
            else
            {
                MealCourse.Remove(item);
            }
        }

        /// <summary>
        /// The courses are fetched when the view loads, not in the constructor, so MealCourse stays
        /// null until this runs.
        /// </summary>
        private void OnLoaded()
        {
            LoadCourses();
        }
        #endregion
    }
}
