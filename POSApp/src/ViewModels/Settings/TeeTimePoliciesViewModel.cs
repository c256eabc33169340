/*
 * Backs the tee-time policy screen: it loads the selected course's policies, adds new ones,
 * switches a row between view and edit mode and saves it, and deletes a row after confirmation.
 * Each action calls a POSDataAccess method with a response callback. Most callbacks end the
 * session on 401 through LogoutonUnAuthorizedAccess, send alerts and IsBusy changes to the UI
 * thread, and pass other failed statuses to HandleUnprocessableResponseErrorMessage. Add, edit and
 * delete then reload through PopulateRecords, which replaces TeeTimePolicyList with the fetched
 * policies.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(TeeTimePoliciesViewModel))]
    public class TeeTimePoliciesViewModel : ViewModelBase
    {
        private bool _IsBusy;
        private string newPolicy;
        private string description;
        private bool isEditSave;
        private string buttonContent;
        private TeeTimePolicies teeTimePolicyObj;
        private ObservableCollection<TeeTimePolicies> _teeTimePolicyList;

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public string NewPolicy
        {
            get
            {
                return newPolicy;
            }
            set
            {
                newPolicy = value;
                RaisePropertyChanged("NewPolicy");
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }

        public bool IsEditSave
        {
            get
            {
                return isEditSave;
            }
            set
            {
                isEditSave = value;
                RaisePropertyChanged("IsEditSave");
            }
        }

        public string ButtonContent
        {
            get
            {
                return buttonContent;
            }
            set
            {
                buttonContent = value;
                RaisePropertyChanged("ButtonContent");
            }
        }

        public TeeTimePolicies TeeTimePolicyObj
        {
            get
            {
                return teeTimePolicyObj;
            }
            set
            {
                teeTimePolicyObj = value;
                RaisePropertyChanged("TeeTimePolicyObj");
            }
        }

        public ObservableCollection<TeeTimePolicies> TeeTimePolicyList
        {
            get
            {
                return _teeTimePolicyList;
            }
            set
            {
                _teeTimePolicyList = value;
                RaisePropertyChanged("TeeTimePolicyList");
            }
        }

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand EditPolicyCommand { get; set; }

        public ICommand DeletePolicyCommand { get; set; }

        public ICommand AddNewPolicyCommand { get; set; }

        /// <summary>
        /// Only the commands are set up here, because imports are not yet filled; the policies load
        /// later through ViewLoadedCommand.
        /// </summary>
        public TeeTimePoliciesViewModel()
        {
            InitCommand();
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            AddNewPolicyCommand = new DelegateCommand(OnAddNewPolicy);
            // Edit and delete receive the bound row as the command parameter and treat it as a
            // TeeTimePolicies.
            EditPolicyCommand = new DelegateCommand<object>(OnEditPolicy);
            DeletePolicyCommand = new DelegateCommand<object>(this.OnDeletePolicy);
        }

        /// <summary>
        /// The Id is read before the confirmation prompt, and the server is called only on Yes. On
        /// success the alert and the reload run on the UI thread.
        /// </summary>
        private void OnDeletePolicy(object obj)
        {
            var Id = (obj as TeeTimePolicies).Id;
            var res = MessageBox.Show("Do you want to delete policy?", "Delete", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (res == MessageBoxResult.Yes)
            {

                POSDataAccess.DeletePolicyDetails(Id, new Action<RestSharp.IRestResponse>((xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            AlertManager.ShowAlert("Policy successfully deleted");
                            PopulateRecords();
                        }));
                    }

                    else
                    {
                        // Every status other than 401 and OK goes to the shared handler.
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                }));
            }
        }

        /// <summary>
        /// Works as a two-step toggle. The first call only sets IsEditable on the row. The next
        /// call sends that row's current Id, Title and Description, and on success reloads the list
        /// and clears IsEditable on the object that was edited.
        /// </summary>
        private void OnEditPolicy(object obj)
        {
            var dataObjct = obj as TeeTimePolicies;
            var Id = dataObjct.Id;
            if (dataObjct.IsEditable)
            {
                var editParams = new
                {
                    Id,
                    dataObjct.Title,
                    dataObjct.Description
                };
                // The callback does not touch IsBusy before the update, and sets it to false only
                // on success.
                POSDataAccess.UpdateTeeTimePolicy(editParams, new Action<RestSharp.IRestResponse>((xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            AlertManager.ShowAlert("Policy Updated", "Tee Time Policy");
                            PopulateRecords();
                            dataObjct.IsEditable = false;
                        }));
                    }

                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                }));
            }
            else
            {
                dataObjct.IsEditable = true;
            }
        }

        private void OnAddNewPolicy()
        {
            // Only null is rejected, so empty strings pass. After a successful add both fields are
            // reset to empty strings, so a second add with untouched fields goes to the server.
            if (NewPolicy != null && Description != null)
            {
                IsBusy = true;
                // Policies are created per course, keyed by the selected course's ID.
                var _params = new { CourseId = ApplicationData.Instance.SelectedCourse.ID, Title = NewPolicy, Description = Description };
                POSDataAccess.AddNewPolicyDetails(_params, new Action<RestSharp.IRestResponse>((xx) =>
                {
                    // This callback has no separate 401 branch, so an unauthorized response goes
                    // to the shared error handler.
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert("New Policy added", "Tee Time Policy");
                            IsBusy = false;
                        }));
                        // These run on the callback thread, not inside the dispatched block, so
                        // the fields clear and the reload starts before the alert is shown.
                        NewPolicy = string.Empty;
                        Description = string.Empty;
                        PopulateRecords();
                    }

                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                }));
            }
            else
            { MessageBox.Show("Please enter values in field", "Tee Time Policy"); }
        }

        private void ViewLoaded()
        {
            this.PopulateRecords();
        }

        /// <summary>
        /// Sets IsBusy before the request. On OK, IsBusy is cleared through the dispatcher while
        /// the content is parsed on the callback thread.
        /// </summary>
        private void PopulateRecords()
        {
            IsBusy = true;
            POSDataAccess.GetTeeTimePoliciesData(ApplicationData.Instance.SelectedCourse.ID, new Action<RestSharp.IRestResponse>((xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                    }));

                    var response1 = JsonConvert.DeserializeObject<TeeTimePolicyResponseBody>(xx.Content);
                    // A new collection is assigned instead of changing the old one in place, so
                    // the UI rebinds through a single TeeTimePolicyList change notification.
                    TeeTimePolicyList = new ObservableCollection<TeeTimePolicies>(response1.Record.TeeTimePolicies);
                }

                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }
            }));
        }
    }
}
