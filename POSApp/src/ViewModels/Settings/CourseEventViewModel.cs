/*
 * Shows the selected course's club events and lets the user add, edit, delete them and view their
 * subscribers. RefreshAllEvents loads the list from DataAccess.GetCourseEvents in pages of 20.
 * Each next page is requested from the UI dispatcher after the previous page has been added to
 * AllEvents. Add and edit open AddEditEventsWindow and reload the whole list when it returns true.
 * Delete asks for confirmation, calls the server and removes the single item locally once the
 * server confirms. IsControlsEnabled is false while a fetch or a delete is under way.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(CourseEventViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CourseEventViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        bool isControlEnabled = true;
        /// <summary>
        /// This is the club whose events fill AllEvents, and it is 0 before the first load.
        /// </summary>
        private long clubId;
        //Properties for MEF support
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        
        public ICommand AddNewEventCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand SubscribeCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// This collection is only cleared and filled inside dispatcher callbacks, so bound views
        /// see changes on the UI thread.
        /// </summary>
        public ObservableCollection<CourseEvent> AllEvents { get; set; }
        public bool IsControlsEnabled
        {
            get
            {
                return this.isControlEnabled;
            }
            set
            {
                this.isControlEnabled = value;
                RaisePropertyChanged("IsControlsEnabled");
            }
        }

        [ImportingConstructor]
        public CourseEventViewModel()
        {
            AddNewEventCommand = new DelegateCommand(OpenAddNewEventDialog);
            EditCommand = new DelegateCommand<object>(EditEvent);
            DeleteCommand = new DelegateCommand<object>(DeleteEvent);
            SubscribeCommand = new DelegateCommand<object>(SubscribeEvent);
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            AllEvents = new ObservableCollection<CourseEvent>();
        }
        private void ViewLoaded()
        {
            // For example, the first load (clubId 0) fetches, a reload for the same club 7 does
            // nothing, and a switch to club 9 fetches again.
            if (this.clubId == 0 || ApplicationData.Instance.SelectedCourse.Club.ClubId != clubId)
            {
                RefreshAllEvents();
            }
        }
        private void RefreshAllEvents()
        {
            this.IsControlsEnabled = false;
            // The club is recorded before any request, so every page uses the same id even if the
            // selected course changes mid-fetch. A load during the fetch for the same club also
            // starts no second fetch.
            this.clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            //Fetching all events, page by page, up to the TotalPages the server reports
            Action<int> fetchPage = null;
            fetchPage = page => DataAccess.GetCourseEvents(this.clubId, 20, page, async x =>
            {
                CourseEventListResponse response = null;

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == HttpStatusCode.NotFound)
                {
                    response = null;
                }
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    response = Newtonsoft.Json.JsonConvert.DeserializeObject<CourseEventListResponse>(x.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }

                if (response == null)
                {
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Telerik.Windows.Controls.RadWindow.Alert("Failed to Get Course Events. Try again later.");
                        IsControlsEnabled = true;
                    }));
                    return;
                }

                // A Status of 0 on any page stops the chain there, and the pages already added
                // stay in the list.
                if (response.Status == 0)
                {
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Telerik.Windows.Controls.RadWindow.Alert("Error: " + response.Message);
                        IsControlsEnabled = true;
                    }));
                    return;
                }

                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Only page 1 clears the list, so a refresh replaces the old events, which
                    // stay visible until the first page arrives.
                    if (page == 1)
                    {
                        AllEvents.Clear();
                    }
                    foreach (var e in response.Record)
                    {
                        AllEvents.Add(e);
                    }
                    // With TotalPages 3, pages 1, 2 and 3 are requested in turn and controls
                    // re-enable after page 3. A TotalPages of 0 or 1 finishes after page 1.
                    if (page < response.TotalPages)
                    {
                        fetchPage(page + 1);
                    }
                    else
                    {
                        this.IsControlsEnabled = true;
                    }
                }));
            });
            fetchPage(1);
        }
        private void OpenAddNewEventDialog()
        {
            var win = new AddEditEventsWindow(WindowMode.Add, null);
            win.ShowDialog();

            // A null DialogResult, as from closing without a result, counts as cancelled, and no
            // refresh happens.
            if (win.DialogResult.GetValueOrDefault() == true)
            {
                RefreshAllEvents();
            }
        }
        private void EditEvent(object obj)
        {
            var e = obj as CourseEvent;
            var win = new AddEditEventsWindow(WindowMode.Edit, e);
            win.ShowDialog();

            if (win.DialogResult.GetValueOrDefault() == true)
            {
                RefreshAllEvents();
            }
        }
        private void DeleteEvent(object obj)
        {
            var courseEvent = obj as CourseEvent;
            // No is the default button, and any answer but Yes leaves the event untouched.
            if (MessageBox.Show("Do you want to delete event '" + courseEvent.Title + "' ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }
            this.IsControlsEnabled = false;
            // The delete request carries both the event ID and the logged-in user's Id.
            DataAccess.DeleteCourseEvent(courseEvent.ID, DataAccess.GetLoggedInUser().Id, async delegate (IRestResponse x)
            {
                BaseResponseBody deleteResponse = null;

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == HttpStatusCode.NotFound)
                {
                    deleteResponse = null;
                }
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    deleteResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }

                if (deleteResponse == null)
                {
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Telerik.Windows.Controls.RadWindow.Alert("Failed to Delete Event. Try again later.");
                        IsControlsEnabled = true;
                    }));
                    return;
                }

                if (deleteResponse.Status == 0)
                {
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Telerik.Windows.Controls.RadWindow.Alert("Error: " + deleteResponse.Message);
                        IsControlsEnabled = true;
                    }));
                    return;
                }

                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // On success only this one item is removed by reference, without refetching
                    // the list.
                    AllEvents.Remove(courseEvent);
                    MessageBox.Show("Course Event Deleted Successfully!", "Fenvoria");
                    this.IsControlsEnabled = true;
                }));
            });
        }
        private void SubscribeEvent(object obj)
        {
            var courseEvent = obj as CourseEvent;

            // The subscriber popup is modal, and the event list is not refreshed after it closes.
            SubscribersListPopup subscribeWin = new SubscribersListPopup(courseEvent);
            subscribeWin.ShowDialog();
        }
        public void OnImportsSatisfied()
        {
        }
    }
}
