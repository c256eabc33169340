/*
 * Loads the selected club's app settings into AppSettings when the view's loaded command fires,
 * and posts the edited object back on save. Both requests run asynchronously through DataAccess,
 * and each callback clears IsBusy, logs out on a 401, and otherwise reads the body through
 * FetchResponse with an operation label. The load replaces AppSettings on the UI dispatcher, so
 * bindings see one new object. The save sends the same instance the view has been editing, so
 * nothing can be saved until a load has returned a record.
 */
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The register settings screen: loads the course's app settings and saves them back.
    /// </summary>
    [Export(typeof(RegisterSettingsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RegisterSettingsViewModel : ViewModelBase
    {
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveCommand { get; set; }

        private AppSettingsInfo appSettings;
        public AppSettingsInfo AppSettings
        {
            get { return appSettings; }
            set { appSettings = value; RaisePropertyChanged("AppSettings"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        [ImportingConstructor]
        public RegisterSettingsViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(LoadSettings);
            SaveCommand = new DelegateCommand(SaveSettings);
        }

        private void LoadSettings()
        {
            IsBusy = true;
            // The club id is read from the selected course at call time, so a reload after
            // switching course fetches the other club's settings.
            DataAccess.GetAppSettings(ApplicationData.Instance.SelectedCourse.Club.ClubId, x =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<AppSettingsResponse>("Get App Settings");
                // An empty or failed reply leaves the previous AppSettings in place rather than
                // clearing it.
                if (response != null && response.Record != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => AppSettings = response.Record));
                }
            });
        }

        private void SaveSettings()
        {
            // With no loaded settings the save does nothing and IsBusy is never raised.
            if (AppSettings == null)
                return;
            IsBusy = true;
            DataAccess.SaveAppSettings(AppSettings, x =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<AppSettingsResponse>("Update App Settings");
                if (response != null)
                {
                    // Only the message is shown; AppSettings is not replaced with the record in
                    // the reply.
                    AlertManager.ShowAlert(response.Message);
                }
            });
        }
    }
}
