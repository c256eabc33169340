/*
 * Manages the reservation policy list for the selected course. It fetches the policies, and adds,
 * edits and deletes them through POSDataAccess, reloading the whole list after each successful
 * change. Each callback branches on status: for delete, edit and fetch, a 401 goes to
 * LogoutonUnAuthorizedAccess. A 200 does the work, and anything else goes to
 * HandleUnprocessableResponseErrorMessage(true, null). Alerts and most IsBusy changes are routed
 * through the dispatcher. Editing is a two-step toggle on each policy's IsEditable flag.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.ViewModels;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(ReservationPoliciesViewModel))]
    public class ReservationPoliciesViewModel : ViewModelBase
    {
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Bound busy indicator. Add and fetch set it before their requests; the callbacks of add,
        /// fetch, edit and delete clear it.
        /// </summary>
        private Boolean _IsBusy = false;
        public Boolean IsBusy
        {
            get
            {
                return this._IsBusy;
            }
            set
            {
                this._IsBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }
        /// <summary>
        /// NewPolicy and Description hold the add form's title and description. Both must be
        /// non-empty for OnAddNewPolicy to send anything.
        /// </summary>
        private string newPolicy;
        public string NewPolicy
        {
            get
            {
                return newPolicy;
            }
            set
            {
                this.newPolicy = value;
                this.RaisePropertyChanged("NewPolicy");
            }
        }

        private string description;
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                this.description = value;
                this.RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Each fetch replaces this whole collection instead of editing it in place, so bindings
        /// pick up the new list through the property change notification.
        /// </summary>
        private ObservableCollection<ReservationPolicies> _reservationPoliciesList;
        public ObservableCollection<ReservationPolicies> ReservationPoliciesList
        {
            get
            {
                return _reservationPoliciesList;
            }
            set
            {
                this._reservationPoliciesList = value;
                this.RaisePropertyChanged("ReservationPoliciesList");
            }
        }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand EditPolicyCommand { get; set; }
        public ICommand DeletePolicyCommand { get; set; }
        public ICommand AddNewPolicyCommand { get; set; }

        public ReservationPoliciesViewModel()
        {
            InitCommand();
        }

        private void InitCommand()
        {
            this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            this.AddNewPolicyCommand = new DelegateCommand(OnAddNewPolicy);
            this.EditPolicyCommand = new DelegateCommand<object>(OnEditPolicy);
            this.DeletePolicyCommand = new DelegateCommand<object>(OnDeletePolicy);
        }

        void OnDeletePolicy(object obj)
        {
            // The command parameter must be a ReservationPolicies. For any other object the cast
            // yields null, and reading Id throws before the confirmation appears.
            long id = (obj as ReservationPolicies).Id;
            // Only a Yes answer sends the delete; No leaves the list untouched.
            if (MessageBox.Show("Do you want to delete policy?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                POSDataAccess.DeleteReservationPolicy(id, xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.IsBusy = false;
                            AlertManager.ShowAlert("Policy successfully deleted", null, 2000);
                            // The list is fetched again from the server rather than having the
                            // item removed locally.
                            this.PopulateRecords();
                        }));
                        return;
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true, null);
                        return;
                    }
                });
            }
        }

        void OnEditPolicy(object obj)
        {
            // Editing is a toggle. The first call only sets IsEditable so the row can be changed;
            // the second call sends the row's current Title and Description. Example: a row with
            // IsEditable false becomes editable, and triggering the command again on it issues the
            // update.
            var policy = obj as ReservationPolicies;
            long id = policy.Id;
            if (policy.IsEditable)
            {
                POSDataAccess.UpdateReservationPolicy(new { id = id, title = policy.Title, description = policy.Description }, xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.IsBusy = false;
                            AlertManager.ShowAlert("Policy Updated", "Reservation Policy", 2000);
                            this.PopulateRecords();
                            // IsEditable is reset only on success. After an error the row stays
                            // editable, and the next call retries the update with the same values.
                            policy.IsEditable = false;
                        }));
                        return;
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true, null);
                        return;
                    }
                });
            }
            else
            {
                policy.IsEditable = true;
            }
        }

        void OnAddNewPolicy()
        {
            if (!string.IsNullOrEmpty(this.NewPolicy) && !string.IsNullOrEmpty(this.Description))
            {
                this.IsBusy = true;
                // The new policy is keyed to the selected course's ID as teeTimeSettingId. Unlike
                // delete, edit and fetch, a 401 here falls through to the generic error branch.
                POSDataAccess.SaveReservationPolicy(new { teeTimeSettingId = ApplicationData.Instance.SelectedCourse.ID, title = this.NewPolicy, description = this.Description }, xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert("New Policy added", "Reservation Policy", 2000);
                            this.IsBusy = false;
                        }));
                        // The form fields are cleared and the list fetched again only after a 200.
                        // On failure the typed values stay in place for another attempt.
                        this.NewPolicy = string.Empty;
                        this.Description = string.Empty;
                        this.PopulateRecords();
                        return;
                    }
                    else
                    {
                        // On failure IsBusy is cleared as well, because it was set to true before
                        // the request.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.IsBusy = false;
                        }));
                        HandleUnprocessableResponseErrorMessage(true, null);
                        return;
                    }
                });
            }
            else
            {
                MessageBox.Show("Please enter values in field", "Reservation Policy");
            }
        }
        void ViewLoaded()
        {
            this.PopulateRecords();
        }

        /// <summary>
        /// IsBusy is cleared once a response arrives.
        /// </summary>
        private void PopulateRecords()
        {
            // Every branch below clears IsBusy through the dispatcher, so the indicator ends even
            // when the request fails or leads to a logout.
            this.IsBusy = true;
            POSDataAccess.GetReservationPoliciesData(ApplicationData.Instance.SelectedCourse.ID, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.IsBusy = false;
                    }));
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.IsBusy = false;
                    }));
                    // A 200 body is expected to carry Record.ReservationPolicies. The new
                    // collection is built from it and assigned through the property, which raises
                    // the change notification for bindings.
                    var data = JsonConvert.DeserializeObject<ReservationPolicyResponseBody>(xx.Content);
                    this.ReservationPoliciesList = new ObservableCollection<ReservationPolicies>(data.Record.ReservationPolicies);
                    return;
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.IsBusy = false;
                    }));
                    HandleUnprocessableResponseErrorMessage(true, null);
                    return;
                }
            });
        }
    }
}
