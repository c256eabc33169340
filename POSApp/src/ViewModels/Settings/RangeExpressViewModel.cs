/*
 * Loads and saves per-club range express settings (expiry days, number of uses, site, target IP
 * and port) through POSDataAccess, showing IsBusy while a request is outstanding.
 * ViewLoadedCommand fetches the current settings for the selected course's club and copies them
 * into the bindable properties on the UI thread. SaveRangeExpressSettings checks its arguments
 * locally and stops with a message box at the first failing check; only then does it send the
 * values. The server's Status then sets the application-wide IsRangeExpressAvailable flag.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using POSApp.ViewModels;
using POSApp.ViewModels.Report;
using RestSharp;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(RangeExpressViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RangeExpressViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        private bool isBusy;
        private int expiryInDays;
        private int noOfUses;
        private string site;
        private string targetIP;
        private string port;
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand SaveRangeExpressCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand CreateLsOrderCommand { get; set; }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public void OnImportsSatisfied()
        {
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
        public int ExpiryInDays
        {
            get { return expiryInDays; }
            set
            {
                expiryInDays = value;
                RaisePropertyChanged("ExpiryInDays");
            }
        }
        public int NoOfUses
        {
            get { return noOfUses; }
            set
            {
                noOfUses = value;
                RaisePropertyChanged("NoOfUses");
            }
        }
        public string Site
        {
            get
            {
                return site;
            }
            set
            {
                site = value;
                RaisePropertyChanged("Site");
            }
        }
        public string TargetIP
        {
            get
            {
                return targetIP;
            }
            set
            {
                targetIP = value;
                RaisePropertyChanged("TargetIP");
            }
        }

        public string Port
        {
            get
            {
                return port;
            }
            set
            {
                port = value;
                RaisePropertyChanged("Port");
            }
        }
        /// <summary>
        /// Only the load command is created here. MEF builds the instance through this
        /// parameterless constructor and fills the [Import] properties afterwards, so they are not
        /// yet available inside it.
        /// </summary>
        [ImportingConstructor]
        public RangeExpressViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
        }

        private void ViewLoaded()
        {
            IsBusy = true;
            // The callback returns to the UI thread only on a 200 response. On any other status
            // IsBusy is cleared and the fields keep whatever values they had.
            POSDataAccess.GetRangeExpressSetting(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The body is parsed inside the dispatcher call, so the property setters
                        // and their change notifications run on the UI thread.
                        var data = JsonConvert.DeserializeObject<RangeExpressResponceBody>(xx.Content);
                        //Response is 200 even if there are any available setting means it will return status as 0 in this case
                        if (data != null && data.Status == 1)
                        {
                            // With Status 1, the record's ExpiryInDays and NoOfUses are expected
                            // to hold values, since .Value is read from both.
                            ExpiryInDays = data.Record.ExpiryInDays.Value;
                            NoOfUses = data.Record.NoOfUses.Value;
                            Site = data.Record.Site;
                            TargetIP = data.Record.TargetIP;
                            Port = data.Record.Port;
                        }
                        IsBusy = false;
                    }));
                    return;
                }
                IsBusy = false;
            });
        }
        /// <summary>
        /// Checks run in order, and the first failure shows its message and returns without sending
        /// a request. For example, expiryInDays 400 with noOfUses 0 reports only the expiry range.
        /// Ranges are inclusive: expiry 1 to 365 days, uses 1 to 5. The string checks reject only
        /// null and empty values, so a whitespace-only value passes.
        /// </summary>
        public void SaveRangeExpressSettings(int noOfUses, int expiryInDays, string Site,string TargetIP,string Port, long clubid)
        {
            if(expiryInDays < 1 || expiryInDays > 365)
            {
                MessageBox.Show("Expiry day must be between 1 and 365");
                return;
            }
            if (noOfUses < 1 || noOfUses > 5)
            {
                MessageBox.Show("No of Uses must be between 1 and 5");
                return;
            }
            if (string.IsNullOrEmpty(Site))
            {
                MessageBox.Show("Site number is required");
                return;

            }
            if (string.IsNullOrEmpty(TargetIP))
            {
                MessageBox.Show("Target IP address is required");
                return;

            }
            if (string.IsNullOrEmpty(Port))
            {
                MessageBox.Show("Port number is required");
                return;

            }
            IsBusy = true;
            // The anonymous object takes its member names from the variables. The first three keep
            // the parameter names, while site, targetIP and port are named explicitly so they
            // start in lowercase.
            POSDataAccess.RangeExpressEnable(new { clubid, expiryInDays, noOfUses ,site = Site,targetIP = TargetIP,port = Port}, xx =>
            {
                // IsBusy is cleared as soon as any response arrives, before the status is checked.
                // A non-200 response gives no further feedback.
                IsBusy = false;
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                        if (response != null)
                        {
                            // Status 1 marks range express available and any other status marks it
                            // unavailable; in both cases the server's message is shown. A body
                            // that deserializes to null changes nothing.
                            if (response.Status == 1)
                            {
                                ApplicationData.Instance.IsRangeExpressAvailable = true;
                            }
                            else
                            {
                                ApplicationData.Instance.IsRangeExpressAvailable = false;
                            }
                            AlertManager.ShowAlert(response.Message, "Fenvoria", 2000);
                        }
                    }));
                    return;
                }
            });
        }
    }
}
