/*
 * Shows the ledger lines of one membership invoice in a popup. The constructor wraps the given
 * invoice in a one-item collection and wires ViewLoadedCommand, so PopulateRecords runs once the
 * view loads. PopulateRecords asks POSDataAccess for the invoice's details by its Id. In the
 * response callback it either replaces MembershipLedgerInvoiceData, or flags an empty record,
 * shows the server's message and raises AfterNullRecord so the host can react. Changes that bound
 * controls must see are queued on the UI dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels.Member;
using System;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Common;

namespace POSApp.ViewModels.Members
{
    [Export(typeof(DetailInvoicePopupViewModel))]
    public class DetailInvoicePopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once by the constructor. Its setter raises no change notification, so replacing it
        /// later neither refreshes bindings nor reloads the ledger.
        /// </summary>
        private POSApp.Data.DataModels.Settings.MembershipInvoice selectedMember;
        private bool isBusy;
        private bool isRecordNull;
        private ObservableCollection<POSApp.Data.DataModels.Settings.MembershipInvoice> membershipInvoiceData;
        private ObservableCollection<POSApp.Data.DataModels.Member.MembershipLedger> membershipLedgerInvoiceData;

        public POSApp.Data.DataModels.Settings.MembershipInvoice SelectedMember
        {
            get => selectedMember;
            set => selectedMember = value;
        }
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public bool IsRecordNull
        {
            get => isRecordNull;
            set
            {
                isRecordNull = value;
                RaisePropertyChanged("IsRecordNull");
            }
        }

        public ObservableCollection<POSApp.Data.DataModels.Settings.MembershipInvoice> MembershipInvoiceData
        {
            get => membershipInvoiceData;
            set
            {
                membershipInvoiceData = value;
                RaisePropertyChanged("MembershipInvoiceData");
            }
        }

        public ObservableCollection<POSApp.Data.DataModels.Member.MembershipLedger> MembershipLedgerInvoiceData
        {
            get => membershipLedgerInvoiceData;
            set
            {
                membershipLedgerInvoiceData = value;
                RaisePropertyChanged("MembershipLedgerInvoiceData");
            }
        }
        /// <summary>
        /// Raised on the UI dispatcher, with null sender and args, when the server answers OK but
        /// the response has no Record.
        /// </summary>
        public event EventHandler AfterNullRecord;
        public ICommand ViewLoadedCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [ImportingConstructor]
        public DetailInvoicePopupViewModel(POSApp.Data.DataModels.Settings.MembershipInvoice selectedMember)
        {
            this.SelectedMember = selectedMember;
            // Exposes the single selected invoice as a collection. The ledger lines are loaded
            // separately by PopulateRecords.
            MembershipInvoiceData = new ObservableCollection<MembershipInvoice> { selectedMember };
            InitCommands();
        }
        // Initialize Commands
        private void InitCommands()
        {
            ViewLoadedCommand = new DelegateCommand(new Action(this.ViewLoaded));
        }
        private void ViewLoaded()
        {
            PopulateRecords();
        }


        public void PopulateRecords()
        {
            // Only the two OK branches clear IsBusy. After an Unauthorized or any other status it
            // stays as set here.
            IsBusy = true;
            POSDataAccess.GetInvoiceDetails(SelectedMember.Id, xx =>
            {
                // Bound state in this callback is changed through Application.Current.Dispatcher.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {

                    // Typed view of the body. Whether Record is null decides which of the two
                    // branches below runs.
                    var response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.Member.InvoiceDetailResponseBody>(xx.Content);
                    if (response.Record != null)
                    {
                        // BeginInvoke only queues the work, so IsBusy may be cleared on the next
                        // line before the new ledger collection is assigned.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                          
                            // Copies the ledger entries into a fresh collection and replaces the
                            // property, which raises its change notification so bound controls
                            // rebind.
                            MembershipLedgerInvoiceData = new ObservableCollection<MembershipLedger>(response.Record.MembershipLedger);
                        }));
                        IsBusy = false;
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            IsRecordNull = true;
                            // Re-reads the raw body as JSON to get the server's Message, which is
                            // what the user sees when there is no record.
                            JObject data = JObject.Parse(xx.Content);
                            long status = long.Parse(data.SelectToken("Status").Value<JValue>().ToString());
                            string message = data.SelectToken("Message").Value<JValue>().ToString();

                            MessageBox.Show(message);

                            if (AfterNullRecord != null)
                            {
                                AfterNullRecord(null, null);
                            }
                        }));
                    }
                }
                else
                {
                    // Any status other than 401 or 200 goes to the shared error handler.
                    this.HandleUnprocessableResponseErrorMessage(true);
                }

            });
        }
    }
}
