/*
 * Loads the club's tee sheet setting as soon as the model is built and writes it back as one
 * request. The request holds the club id, the maximum number and the same player validation list
 * the view edited. Both calls pass their responses through Read. Read clears IsBusy, logs out on a
 * 401, reports any other non-OK status, and returns null in those cases so the callers stop.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Backs the course tee sheet setting: the maximum number of players and the player
    /// validation list of the club, loaded when the view is created and saved on demand.
    /// </summary>
    public class CourseTeeSheetSettingViewModel : ViewModelBase
    {
        public ICommand SaveCommand { get; set; }

        /// <summary>
        /// Stays at 0 until a load fills it, and keeps its value if the response has no record.
        /// </summary>
        public int MaxNumber
        {
            get { return GetPropertyValue<int>(); }
            set { SetPropertyValue(value); }
        }
        public List<PlayerValidationModel> PlayerValidationList
        {
            get { return GetPropertyValue<List<PlayerValidationModel>>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public CourseTeeSheetSettingViewModel()
        {
            SaveCommand = new DelegateCommand(OnSave);
            LoadSettings();
        }

        /// <summary>
        /// A missing record leaves both properties as they were; values are applied on the UI
        /// thread.
        /// </summary>
        private void LoadSettings()
        {
            IsBusy = true;
            DataAccess.GetTeeSheetSettings(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                var response = Read(xx);
                if (response?.Record == null)
                {
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    MaxNumber = response.Record.MaxNumber;
                    PlayerValidationList = response.Record.PlayerValidationList;
                }));
            });
        }

        private void OnSave()
        {
            IsBusy = true;
            // The list instance bound to the view is sent as is, so changes made in place to its
            // entries are included.
            var model = new TeeSheetSettingsReqModel
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                MaxNumber = MaxNumber,
                PlayerValidationList = PlayerValidationList,
            };
            DataAccess.UpdateTeeSheetSettings(model, xx =>
            {
                var response = Read(xx);
                if (response == null)
                {
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The message is shown for any OK response, and the settings are not reloaded
                    // afterwards.
                    AlertManager.ShowAlert(response.Message, null, 2000);
                }));
            });
        }

        /// <summary>
        /// IsBusy is cleared first, so every exit path ends the busy state; only an OK body is
        /// deserialised.
        /// </summary>
        private TeeSheetSettingsResModel Read(RestSharp.IRestResponse xx)
        {
            IsBusy = false;
            if (xx.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return null;
            }
            if (xx.StatusCode != HttpStatusCode.OK)
            {
                HandleUnprocessableResponseErrorMessage(true, xx);
                return null;
            }
            return JsonConvert.DeserializeObject<TeeSheetSettingsResModel>(xx.Content);
        }
    }
}
