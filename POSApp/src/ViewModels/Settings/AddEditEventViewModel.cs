/*
 * Drives a window that adds or edits a course event, taking its mode, event, dialog result and
 * close from IAddEditEventWindow. The constructor fills the fields, parsing the event's stored
 * date strings in edit mode. OnSave validates them, writes them into a CourseEvent and sends it.
 * On the dispatcher, the reply callback raises AfterAdd or AfterEdit, sets a true dialog result
 * and closes the window.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Backs the add/edit course event window. The window hands over the event and the mode;
    /// saving adds or updates the event and closes the window with a true dialog result.
    /// </summary>
    public class AddEditEventViewModel : ViewModelBase
    {
        private readonly IAddEditEventWindow window;

        public event EventHandler AfterAdd;
        public event EventHandler AfterEdit;

        public ICommand SaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        public string Title
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public string EventDescription
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public DateTime StartDate
        {
            get { return GetPropertyValue<DateTime>(); }
            set { SetPropertyValue(value); }
        }
        public DateTime EndDate
        {
            get { return GetPropertyValue<DateTime>(); }
            set { SetPropertyValue(value); }
        }
        public string ScreenTitle
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public AddEditEventViewModel(IAddEditEventWindow window)
        {
            this.window = window;
            SaveCommand = new DelegateCommand(OnSave);
            CancelCommand = new DelegateCommand(() => window.Close());
            // Both dates default to today; in edit mode a date string that is null or fails to
            // parse leaves today in place.
            StartDate = DateTime.Today;
            EndDate = DateTime.Today;
            // Edit mode with no event falls through to the add title, matching the isAdd test in
            // OnSave.
            if (window.Mode == WindowMode.Edit && window.Event != null)
            {
                ScreenTitle = "EDIT EVENT";
                Title = window.Event.Title;
                EventDescription = window.Event.EventDescription;
                DateTime date;
                if (DateTime.TryParse(window.Event.StartDate, out date))
                {
                    StartDate = date;
                }
                if (DateTime.TryParse(window.Event.EndDate, out date))
                {
                    EndDate = date;
                }
            }
            else
            {
                ScreenTitle = "ADD EVENT";
            }
        }

        private void OnSave()
        {
            if (string.IsNullOrWhiteSpace(Title))
            {
                AlertManager.ShowAlert("Please enter title", null, 2000);
                return;
            }
            // Equal dates pass; only an end date before the start date is rejected.
            if (EndDate < StartDate)
            {
                AlertManager.ShowAlert("Start Date can't be greater than End date", null, 2000);
                return;
            }
            // The save is an add when the mode says so or no event was handed over. In edit,
            // window.Event itself is updated in place below, so the caller's object holds the new
            // values as soon as the request is sent.
            bool isAdd = window.Mode == WindowMode.Add || window.Event == null;
            var courseEvent = isAdd ? new CourseEvent() : window.Event;
            courseEvent.ClubId = (int)ApplicationData.Instance.SelectedCourse.Club.ClubId;
            courseEvent.Title = Title;
            courseEvent.EventDescription = EventDescription;
            // Dates travel as yyyy-MM-dd strings, a form DateTime.TryParse reads back in the
            // constructor.
            courseEvent.StartDate = StartDate.ToString("yyyy-MM-dd");
            courseEvent.EndDate = EndDate.ToString("yyyy-MM-dd");
            IsBusy = true;
            DataAccess.AddUpdateCourseEvent(courseEvent, DataAccess.GetLoggedInUser().Id, isAdd, xx =>
            {
                // IsBusy is cleared for every reply; Unauthorized logs out without touching the
                // window.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Any non-OK status shows a generic alert and leaves the window open.
                    if (xx.StatusCode != HttpStatusCode.OK)
                    {
                        AlertManager.ShowAlert("Something went wrong", null, 2000);
                        return;
                    }
                    if (isAdd)
                    {
                        AfterAdd?.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        AfterEdit?.Invoke(this, EventArgs.Empty);
                    }
                    // The matching event is raised before the dialog result is set and the window
                    // closes.
                    window.DialogResult = true;
                    window.Close();
                }));
            });
        }
    }
}
