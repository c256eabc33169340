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
    /// Edits the additional settings of one class type (tee sheet colour, maximum assignments,
    /// eligible zip codes and the days on which a credit card is required to hold a booking) and
    /// saves the class type.
    /// </summary>
    public class AdditionalSettingsViewModel : ViewModelBase
    {
        public ICommand SaveCommand { get; set; }

        public ClassType ClassType
        {
            get { return GetPropertyValue<ClassType>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public AdditionalSettingsViewModel(ClassType classType)
        {
            ClassType = classType;
            SaveCommand = new DelegateCommand(OnSave);
        }

        private void OnSave()
        {
            IsBusy = true;
            POSDataAccess.SaveClassType(ClassType, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<UpdateClassTypeResponse>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    AlertManager.ShowAlert(response.Message, null, 2000);
                }));
            });
        }
    }
}
