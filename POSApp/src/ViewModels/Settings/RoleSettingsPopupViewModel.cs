/*
 * Backs a popup that edits one role's void window setting. The constructor copies the role's
 * current value into a bindable string, and the add command posts it with the role's ID and the
 * selected course's club ID. The response callback clears the busy flag and logs out on
 * Unauthorized. On OK it parses the body on the UI dispatcher, then either shows the server
 * message as an error or closes the popup and raises an alert.
 */
using System;
using System.Windows;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Data;

using Telerik.Windows.Controls;
using System.Printing;

using System.Windows.Controls;
using POSApp.Data.DataModels.Settings;
using MahApps.Metro.Controls;
using System.Drawing.Printing;
using System.Windows.Xps.Packaging;
using POSApp.Data.DataModels;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(RoleSettingsPopupViewModel))]
    public class RoleSettingsPopupViewModel : ViewModelBase
    {
        #region [Declaration]
        public ICommand AddCommand { get; set; }

        private bool isBusy;
        private RoleSettingsPopup roleSettingsPopup;
        private string voidWindow;
        private string errorMessage;
        /// <summary>
        /// The role being edited; its ID is sent with every save.
        /// </summary>
        RoleResponse SelectedRolesSettings;
        [Import]
        public IEventAggregator eventAggregator { get; set; }

        public Boolean IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public string VoidWindow
        {
            get { return voidWindow; }
            set
            {
                voidWindow = value;
                RaisePropertyChanged("VoidWindow");
            }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;
                RaisePropertyChanged("ErrorMessage");
            }
        }
        #endregion

        public RoleSettingsPopupViewModel(RoleSettingsPopup roleSettingsPopup, RoleResponse selectedRolesSettings, IEventAggregator eventAggregator)
        {
            this.roleSettingsPopup = roleSettingsPopup;
            this.eventAggregator = eventAggregator;
            this.SelectedRolesSettings = selectedRolesSettings;


            // A null VoidWindow stays null so the field starts empty; otherwise it is converted
            // with ToString, so 15 becomes "15".
            VoidWindow = SelectedRolesSettings.VoidWindow == null?null: SelectedRolesSettings.VoidWindow.ToString();
            InitCommand();
        }

        private void InitCommand()
        {
            // AddCommand raises no change notification, so it is created here in the constructor,
            // before the view binds to it.
            AddCommand = new DelegateCommand<object>(OnAddCommand);
        }

        private void OnAddCommand(object obj)
        {

            // VoidWindow is sent as the raw string from the field, unparsed, and ClubId is read
            // from ApplicationData at click time.
            var param = new { VoidWindow = this.VoidWindow, RoleId = this.SelectedRolesSettings.ID, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId };
            IsBusy = true;
            POSDataAccess.AddRoleSettings(param, (res) =>
            {
                // This runs for every response, so statuses other than Unauthorized and OK clear
                // the busy flag but show nothing.
                IsBusy = false;
                if (res.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (res.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Deserializing and touching bound properties or the window both happen inside
                    // dispatcher work rather than directly in the callback.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var Data = JsonConvert.DeserializeObject<AddRoleSettingsResponseBody>(res.Content);
                        // A Status of 0 keeps the popup open and shows the server's message
                        // through ErrorMessage.
                        if (Data.Status == 0)
                        {
                            ErrorMessage = Data.Message;
                        }
                        else
                        {
                            roleSettingsPopup.Close();
                            // The alert is queued as separate dispatcher work, so it runs after
                            // the Close call has been made.
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                AlertManager.ShowAlert(Data.Message, null, 2000);
                            }));
                        }
                        IsBusy = false;
                    }));
                }

            });

        }

    }
}
