/*
 * Lists, adds, edits and deletes the memberships of the currently selected club for a WPF settings
 * screen. The view's loaded command calls RefreshAllMemberships only when the club differs from
 * the one last loaded. That method fetches the list through DataAccess and swaps in a new bound
 * collection. Add and edit open a modal window and reload the list when it returns true, while
 * delete asks for confirmation, calls DataAccess and removes the row locally. Each request sets
 * IsControlsEnabled to false and sets it back to true on the UI dispatcher once the reply is
 * handled, except after an Unauthorized reply, which logs out.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views.Settings;
using RestSharp;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared creation gives every importer its own instance, so clubId and Memberships belong
    /// to that one view model and are not shared between screens.
    /// </summary>
    [Export(typeof(ManageMembershipViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ManageMembershipViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region  Props 
        /// <summary>
        /// MEF sets these imported properties after the constructor has run, so they cannot be used
        /// inside the constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Edit and Delete commands receive the clicked row item as their object parameter.
        /// </summary>
        public ICommand AddNewMembershipCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Club id the list was last loaded for. Zero means nothing has been loaded yet, and
        /// ViewLoaded relies on that to force the first load.
        /// </summary>
        private long clubId;

        private ObservableCollection<Membership> memberships;
        /// <summary>
        /// Replacing the whole collection raises a change notification, so the view rebinds to the
        /// new instance rather than watching the old one.
        /// </summary>
        public ObservableCollection<Membership> Memberships
        {
            get { return memberships; }
            set
            {
                memberships = value;
                RaisePropertyChanged("Memberships");
            }
        }

        /// <summary>
        /// Bound to the screen's controls and false while a request is outstanding.
        /// </summary>
        private bool isControlEnabled = true;
        public bool IsControlsEnabled
        {
            get { return isControlEnabled; }
            set
            {
                isControlEnabled = value;
                RaisePropertyChanged("IsControlsEnabled");
            }
        }


        #endregion

        #region Constructor
        [ImportingConstructor]
        public ManageMembershipViewModel()
        {
            this.AddNewMembershipCommand = new DelegateCommand(this.OpenAddNewMembershipDialog);
            this.EditCommand = new DelegateCommand<object>(this.EditUser);
            this.DeleteCommand = new DelegateCommand<object>(this.DeleteUser);
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);

            this.Memberships = new ObservableCollection<Membership>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Example: on the first load clubId is 0, so the list is fetched. A switch from club 3 to
        /// club 5 fetches again. Reopening the view while club 5 is still selected sends no
        /// request.
        /// </summary>
        private void ViewLoaded()
        {
            // This is to refresh membership listing after club switch.
            // or after logging user in
            if (clubId == 0 || ApplicationData.Instance.SelectedCourse.Club.ClubId != clubId)
            {
                this.RefreshAllMemberships();
            }
        }

        /// <summary>
        /// This method loads membership list for selected club
        /// </summary>
        public void RefreshAllMemberships()
        {
            IsControlsEnabled = false;
            // The id is recorded before the request is sent, so from here on ViewLoaded treats
            // this club as loaded, whatever the reply turns out to be.
            clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            // In this callback response stays null for every status except OK, so a NotFound or
            // other status reaches the failure alert below. An OK body that deserializes to null
            // reaches it as well.
            DataAccess.ListMemberships(clubId, (x) =>
            {

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Returns straight after logging out, leaving IsControlsEnabled false.
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                MembershipsListingResponseBody response = null;

                if (x.StatusCode == HttpStatusCode.NotFound)
                {
                    response = null;
                }

                if (x.StatusCode == HttpStatusCode.OK)
                {
                    response = JsonConvert.DeserializeObject<MembershipsListingResponseBody>(x.Content);
                }
                else
                {
                    // Non-OK replies get the shared error handling here and then also the failure
                    // alert, because response is still null.
                    HandleUnprocessableResponseErrorMessage(true);
                }

                if (response == null)
                {
                    // Bound state is changed through the application dispatcher. BeginInvoke only
                    // queues the work, so the callback returns without waiting for it.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RadWindow.Alert("Failed to list Memeberships. Try again later.");
                        IsControlsEnabled = true;
                    }));

                    return;

                }
                else if (response.Status == 0)
                {
                    // A Status of 0 is treated as a server-side failure, and the server's Message
                    // is shown to the user.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RadWindow.Alert("Error: " + response.Message);
                        IsControlsEnabled = true;
                    }));

                    return;
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        IsControlsEnabled = true;
                        string clubName = ApplicationData.Instance.SelectedCourse.Club.ClubName;

                        // Clear empties the old instance. A new collection built from
                        // response.Record then replaces it, and the setter notifies the view.
                        this.Memberships.Clear();
                        this.Memberships = new ObservableCollection<Membership>(response.Record);
                    }));

                }


            });

        }

        /// <summary>
        /// ShowDialog blocks until the window closes. GetValueOrDefault reads a null DialogResult
        /// as false, so only an explicit true reloads the list from the server.
        /// </summary>
        public void OpenAddNewMembershipDialog()
        {
            AddEditMembershipWindow user = new AddEditMembershipWindow(WindowMode.Add, null);
            user.ShowDialog();
            if (user.DialogResult.GetValueOrDefault())
            {
                user.Close();
                this.RefreshAllMemberships();
            }
            // Close is also called when the window's view model reports IsValid, whatever the
            // dialog result was.
            if (user.viewModel.IsValid)
            {
                user.Close();
            }
        }

        /// <summary>
        /// The selected Membership is handed to the window in Edit mode. A true result reloads the
        /// whole list from the server instead of patching the single row.
        /// </summary>
        private void EditUser(object obj)
        {
            var membership = obj as Membership;
            AddEditMembershipWindow addUserModal = new AddEditMembershipWindow(WindowMode.Edit, membership);
            addUserModal.ShowDialog();
            if (addUserModal.DialogResult.GetValueOrDefault())
            {
                this.RefreshAllMemberships();
            }
            if (addUserModal.viewModel.IsValid)
            {
                addUserModal.Close();
            }
        }

        private void DeleteUser(object obj)
        {
            var membership = obj as Membership;

            // No is the default button, and any answer other than Yes returns before a request is
            // made.
            if (MessageBox.Show("Do you want to delete Membership '" + membership.FirstName + " " + membership.LastName + "' ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }
            IsControlsEnabled = false;
            // The logged-in user's id is written onto the row object itself before that object is
            // sent with the delete.
            membership.UserId = DataAccess.GetLoggedInUser().Id;

            DataAccess.DeleteMembership(membership, (x) =>
            {

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                BaseResponseBody response = null;

                if (x.StatusCode == HttpStatusCode.NotFound)
                {
                    response = null;
                }

                if (x.StatusCode == HttpStatusCode.OK)
                {
                    response = JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }

                if (response == null)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RadWindow.Alert("Failed to Delete Membership. Try again later.");
                        IsControlsEnabled = true;
                    }));

                    return;

                }
                else if (response.Status == 0 && response.Message != "success")
                {
                    // Deletes treat Status 0 as a failure only when Message is not "success".
                    // Example: Status 0 with "failed" shows an error, Status 0 with "success"
                    // removes the row, and Status 1 removes it too.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RadWindow.Alert("Error: " + response.Message);
                        IsControlsEnabled = true;
                    }));

                    return;
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // Only the local row is removed, and the list is not fetched again from
                        // the server.
                        Memberships.Remove(membership);

                        MessageBox.Show("User Deleted Successfully!", "Fenvoria");

                        IsControlsEnabled = true;
                    }));

                }
            });
        }
        #endregion

        /// <summary>
        /// Empty body required by IPartImportsSatisfiedNotification. MEF calls it once the imports
        /// are set.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
