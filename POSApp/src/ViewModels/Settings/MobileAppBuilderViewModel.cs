/*
 * Lists a club's mobile app sections in a paged grid and lets the user add, edit and delete them,
 * plus switch the club's mobile check-in setting. ExecuteDataLoad asks the server for the selected
 * club's sections and appends them to DataSource on the UI thread. Add and Edit open a modal
 * AddEditMobileAppBuilder dialog that is handed RefreshMobileAppBuilderListEvent; the constructor
 * wires that event to Refresh, so raising it reloads the first page. Delete calls the server
 * itself and reloads the first page from its callback. Each server callback logs the user out on a
 * 401 response.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using POSApp.ViewModels.Report;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;
using RestSharp;


namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// With the NonShared policy, MEF creates a new instance for every import instead of sharing
    /// one.
    /// </summary>
    [Export(typeof(MobileAppBuilderViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MobileAppBuilderViewModel : DataGridViewModelBase
    {

        /// <summary>
        /// Set true while the check-in setting is being saved and cleared again on each response
        /// path: 401, OK and any other status.
        /// </summary>
        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// The check-in command sends whatever value this holds when it runs, so the toggle must
        /// have updated it by then.
        /// </summary>
        private bool allowMobileCheckIn;
        public bool AllowMobileCheckIn
        {
            get { return allowMobileCheckIn; }
            set
            {
                allowMobileCheckIn = value;
                RaisePropertyChanged("AllowMobileCheckIn");
            }
        }

        /// <summary>
        /// Handed to each Add/Edit dialog; because the constructor subscribes Refresh, raising it
        /// reloads the first page.
        /// </summary>
        public event EventHandler RefreshMobileAppBuilderListEvent;

        public ICommand AddCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand AllowMobileCheckInCommand { get; set; }
        [ImportingConstructor]
        public MobileAppBuilderViewModel()
        {
            isPaged = true;
            this.RefreshMobileAppBuilderListEvent += Refresh;
            InitCommand();

            // The cached setting may be null, which means off; otherwise its string form is
            // parsed, so a stored "True" gives true.
            if (ApplicationData.Instance.Settings.AllowMobileCheckIn == null)
            {
                AllowMobileCheckIn = false;
            }

            else
            {
                AllowMobileCheckIn = Convert.ToBoolean(ApplicationData.Instance.Settings.AllowMobileCheckIn.ToString());
            }
            
        }

        /// <summary>
        /// Edit and Delete receive the grid row as their parameter; Add and the check-in toggle
        /// take none.
        /// </summary>
        private void InitCommand()
        {
            this.AddCommand = new DelegateCommand(OnAdd);
            this.EditCommand = new DelegateCommand<object>(OnEdit);
            this.DeleteCommand = new DelegateCommand<object>(OnDelete);
            this.AllowMobileCheckInCommand = new DelegateCommand(OnAllowMobileCheckInCommand);
        }
        private void OnAdd()
        {
            try
            {
                // Unlike Edit, no section is passed in, and the title reads "ADD".
                AddEditMobileAppBuilder ortb = new AddEditMobileAppBuilder(null, RefreshMobileAppBuilderListEvent);
                ortb.AddEditMobileAppTitle.Text = "ADD";
                ortb.Owner = Application.Current.MainWindow;
                ortb.Height = 250;
                // ShowDialog blocks until the dialog closes; nothing is reloaded here, so the list
                // only updates if the refresh event is raised.
                ortb.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        private void OnEdit(object obj)
        {
            try
            {

                // The row is cast with "as", so a parameter that is not a MobileAppSectionlist
                // reaches the dialog as null.
                AddEditMobileAppBuilder ortb = new AddEditMobileAppBuilder(obj as MobileAppSectionlist, RefreshMobileAppBuilderListEvent);
                ortb.AddEditMobileAppTitle.Text = "EDIT";
                ortb.Owner = Application.Current.MainWindow;
                ortb.viewModel.IsVisibility = true;

                ortb.viewModel.IsVisibility = true;
              
                ortb.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        // delete
        public void OnDelete(Object obj)
        {
            // No is the default button, so pressing Enter cancels the delete.
            if (MessageBox.Show("Are you sure you want to delete ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {

                // The request is asynchronous; the confirmation returns at once and the reply is
                // handled in this callback.
                POSDataAccess.DeleteMobileAppBuilder((Int64)(obj as MobileAppSectionlist).Id, delegate (IRestResponse xx)
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();

                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The server's Message is read from the JSON body for the alert; both
                        // tokens must be present, since SelectToken returns null for a missing
                        // one.
                        JObject responseBody = JObject.Parse(xx.Content);
                        long status = long.Parse(responseBody.SelectToken("Status").Value<JValue>().ToString());
                        string resultMessage = responseBody.SelectToken("Message").Value<JValue>().ToString();
                                                
                        // The alert and the reload touch WPF objects, so they are posted to the
                        // dispatcher, because WPF objects may only be used from their owning
                        // thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert(resultMessage, null, 2000);
                            LoadFirstPageWithCurrentParams();
                        }));


                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }

                });
                
            }
        }

        /// <summary>
        /// The request handle is stored in CurrentDataLoadRequestHandle; a request that ends as
        /// Aborted restores the view quietly instead of showing an error.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            
            try
            {
                SpinnerVisibility = Visibility.Visible;

                CurrentDataLoadRequestHandle = POSDataAccess.GetMobileAppBuilder(ApplicationData.Instance.SelectedCourse.Club.ClubId, delegate (IRestResponse xx) {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();

                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        ClubMobileAppSectionResponse records_ = JsonConvert.DeserializeObject<ClubMobileAppSectionResponse>(xx.Content);
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // If Status is not 1, nothing is added; the spinner is hidden either way.
                            if (records_.Status == 1)
                            {
                                // Rows are appended, not replaced: a grid holding 5 rows that
                                // receives 3 more shows 8. A new collection is created only when
                                // DataSource is null.
                                ObservableCollection<object> collection = new ObservableCollection<object>(records_.Record.MobileAppSectionlist.ToList<MobileAppSectionlist>());
                                if (this.DataSource == null)
                                {
                                    this.DataSource = new ObservableCollection<object>();
                                }
                                this.DataSource.AddRange<object>((ICollection<object>)collection);
                            }
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;

                        }));
                    } else if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }

                    else
                    {
                        SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {

                // Only exceptions thrown while starting the request land here; exceptions inside
                // the callback happen later and are not caught by this block.
                MessageBox.Show(ex.Message, "Course Desk", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            
        }

        /// <summary>
        /// Handler for RefreshMobileAppBuilderListEvent, so a dialog can ask for the list to be
        /// reloaded.
        /// </summary>
        public void Refresh(object sender, EventArgs e)
        {
            LoadFirstPageWithCurrentParams();
        }


        private void OnAllowMobileCheckInCommand()
        {
            IsBusy = true;
            // The user's Id passes through double before the cast to long, so an Id of "42"
            // becomes 42.
            long userId = (long)Convert.ToDouble(DataAccess.GetLoggedInUser().Id);
            // The flag is sent as the string "True" or "False", together with the club and user
            // ids.
            POSDataAccess.SaveAppSettings(new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, loggedInUserId = userId, AllowMobileCheckIn = AllowMobileCheckIn.ToString() }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }

                // Non-OK responses other than 401 show the generic error and clear IsBusy.
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                        AlertManager.ShowAlert(response.Message, null, 2000);

                        IsBusy = false;
                        if (response.Status == 1)
                        {
                            // The cached setting takes the server's value only when Status is 1;
                            // otherwise the toggle keeps the user's choice while the cache keeps
                            // its old value.
                            ApplicationData.Instance.Settings.AllowMobileCheckIn = response.Record.AllowMobileCheckIn;
                        }
                    }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    IsBusy = false;
                }
            });
        }

    }
}
