/*
 * Loads a membership's email summary from the server when its view loads. The constructor takes
 * the membership as a plain object and wires ViewLoadedCommand to PopulateRecords. PopulateRecords
 * sets IsBusy, calls POSDataAccess.GetMembersEmailSummaryList with the membership's ID, and clears
 * IsBusy in every branch of the callback. On success the server's Message is shown in a message
 * box, and no summary data is stored on the view model.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json.Linq;

namespace POSApp.ViewModels.Members
{
    [Export(typeof(EmailSummaryViewModel))]
    public class EmailSummaryViewModel : ViewModelBase
    {
        private object obj;
        private bool isBusy;
        private Membership membershipObject;

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Auto-property without change notification, set once from the constructor argument.
        /// </summary>
        public Membership MembershipObject { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand EmailSummaryExcelExportCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [ImportingConstructor]
        public EmailSummaryViewModel(object obj)
        {
            InitCommand();
            // The as cast gives null when obj is not a Membership. PopulateRecords reads
            // MembershipObject.ID, so loading needs a Membership here.
            this.MembershipObject = obj as Membership;

        }

        // Initialize Commands
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(new System.Action(this.ViewLoaded));
            EmailSummaryExcelExportCommand = new DelegateCommand(new System.Action(this.EmailSummaryExcelExport));
        }

        private void ViewLoaded()
        {
            PopulateRecords();

        }

        private void PopulateRecords()
        {
            IsBusy = true;

            
            // The request body is an anonymous object with a single id property holding the
            // membership's ID.
            POSDataAccess.GetMembersEmailSummaryList(new { id = this.MembershipObject.ID }, xx =>
              {
                  if (xx.StatusCode == HttpStatusCode.Unauthorized)
                  {
                      this.LogoutonUnAuthorizedAccess();
                      IsBusy = false;
                  }
                  else if (xx.StatusCode == HttpStatusCode.OK)
                  {
                      // Only this branch queues its work on the dispatcher. The other two clear
                      // IsBusy directly on the callback's thread.
                      Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                      {
                          IsBusy = false;
                          
                          // Message is taken from the raw response JSON rather than from a typed
                          // model.
                          JObject data = JObject.Parse(xx.Content);
                          long status = long.Parse(data.SelectToken("Status").Value<JValue>().ToString());
                          string message = data.SelectToken("Message").Value<JValue>().ToString();

                          MessageBox.Show(message);
                      }));
                      return;
                  }
                  else
                  {
                      this.HandleUnprocessableResponseErrorMessage(true);
                      IsBusy = false;
                  }
                  return;
              });
        }

        private void EmailSummaryExcelExport()
        {

        }
    }
}
