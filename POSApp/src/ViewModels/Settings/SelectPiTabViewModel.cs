/*
 * Loads and saves a club's tenant id, username, passkey and role settings through POSDataAccess.
 * The view runs ViewLoadedCommand, whose ViewLoaded fetches the settings for the selected course's
 * club and copies them into the four bound properties on the UI thread. SaveSelectPiSettings works
 * from its arguments rather than from those properties, checks them, sends them with the given
 * club id and shows the server's reply as an alert. Both calls set IsBusy before the request and
 * clear it in the callback.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using MvvmValidation;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared, so each import gets its own instance with its own field values.
    /// </summary>
    [Export(typeof(SelectPiTabViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class SelectPiTabViewModel : ViewModelBase
    {
        private string tenantId;
        private bool isAddRange;
        private string username;
        private string passkey;
        private string role;
        private bool isBusy;

        public System.Windows.Input.ICommand SaveSelectPiCommand { get; set; }
        public System.Windows.Input.ICommand ViewLoadedCommand { get; set; }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
        public string TenantId
        {
            get { return tenantId; }
            set
            {
                tenantId = value;
                RaisePropertyChanged("TenantId");
            }
        }
        public string Username
        {
            get { return username; }
            set
            {
                username = value;
                RaisePropertyChanged("Username");
            }
        }

        public string Passkey
        {
            get { return passkey; }
            set
            {
                passkey = value;
                RaisePropertyChanged("Passkey");
            }
        }

        public string Role
        {
            get { return role; }
            set
            {
                role = value;
                RaisePropertyChanged("Role");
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

        protected ValidationHelper Validator { get; private set; }

        [ImportingConstructor]
        public SelectPiTabViewModel()
        {
            // ViewLoaded is reached only through this command, so the four fields stay null until
            // the view invokes it.
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
        }

        /// <summary>
        /// All four text fields must be non-empty; otherwise nothing is sent.
        /// </summary>
        public void SaveSelectPiSettings(string tenantId, string userName, string passkey, string role, long clubId)
        {
            // IsNullOrEmpty rejects null and "" but lets whitespace through, so a role of " "
            // passes and is sent as is.
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(tenantId) || string.IsNullOrEmpty(passkey) || string.IsNullOrEmpty(role))
            {
                MessageBox.Show("Please enter all fields.");
                return;

            }
            IsBusy = true;
            // The body is built from the parameters, not from the bound properties, so the caller
            // must pass in the values currently on screen.
            POSDataAccess.SaveSelectPiSetting(new
            {
                ClubId = clubId,
                UserName = userName,
                TenantId = tenantId,
                Passkey = passkey,
                Role = role
            }, (xx) =>
            {
                // Cleared for every status code; a failed save is reported to the user with a
                // message.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The alert is raised through the Dispatcher because the callback need not run
                    // on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Only the Message of the reply is used; the user sees it whatever its
                        // status.
                        var response = JsonConvert.DeserializeObject<RootObject>(xx.Content);

                        // A null result, for example from an empty reply body, shows no alert at
                        // all.
                        if (response != null)
                        {
                            Common.AlertManager.ShowAlert(response.Message, "Fairway Register", 2000);
                        }
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Common.AlertManager.ShowAlert("Settings could not be saved.", "Fairway Register", 2000);
                    }));
                }
            });
        }

        /// <summary>
        /// Fills the fields only when Status is 1. On any non-200 reply IsBusy is cleared without filling them.
        /// </summary>
        void ViewLoaded()
        {
            IsBusy = true;
            // The club id comes from the selected course here, whereas the save takes it as an
            // argument, so both must name the same club for a saved value to load back.
            POSDataAccess.GetSelectPiSetting(ApplicationData.Instance.SelectedCourse.Club.ClubId,
                (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var response = JsonConvert.DeserializeObject<SelectPiResponseBody>(xx.Content);

                            // Status is compared as a number here; any value other than 1 leaves
                            // the fields as they were.
                            if (response != null && response.Status == 1)
                            {
                                Username = response.Record.UserName;
                                TenantId = response.Record.TenantId;
                                Passkey = response.Record.Passkey;
                                Role = response.Record.Role;
                            }

                            // Cleared inside the dispatched action after the fields are set, so
                            // the busy state covers the whole update whether or not it matched.
                            IsBusy = false;
                        }));
                    }
                    else
                    {
                        IsBusy = false;
                    }
                });
        }
    }
}
