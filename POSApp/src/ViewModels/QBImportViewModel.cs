/*
 * Fetches the club's accounting import summary when the view raises ViewLoadedCommand and exposes
 * the reply's Record token for binding. IsBusy marks the pending request. A failed request ends in
 * a logout, an error message or an alert, and ImportDetails keeps its previous value.
 */
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.Repository;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Shows what the QuickBooks Online import brought in for the club, as the server reports it.
    /// </summary>
    [Export(typeof(QBImportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class QBImportViewModel : ViewModelBase
    {
        public ICommand ViewLoadedCommand { get; set; }

        private JToken importDetails;
        public JToken ImportDetails
        {
            get { return importDetails; }
            set { importDetails = value; RaisePropertyChanged("ImportDetails"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        [ImportingConstructor]
        public QBImportViewModel()
        {
            // Each time the view raises the command, the details are fetched again.
            ViewLoadedCommand = new DelegateCommand(LoadImportDetails);
        }

        private void LoadImportDetails()
        {
            IsBusy = true;
            POSDataAccess.GetQBOnlineImportDetails(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                // IsBusy is cleared before any status check, so every outcome ends the busy state,
                // failures included.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    HandleUnprocessableResponseErrorMessage(true, xx);
                    return;
                }
                JObject json = JObject.Parse(xx.Content);
                // A missing Status or any value other than 1 counts as failure, and the server's
                // Message is shown as an alert.
                if (json.Value<int?>("Status") != 1)
                {
                    AlertManager.ShowAlert(json.Value<string>("Message"));
                    return;
                }
                // Only the Record part of the reply is kept, and it is set on the UI thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => ImportDetails = json["Record"]));
            });
        }
    }
}
