/*
 * Lists the rules of one customer group in the inherited grid and opens a modal dialog to add or
 * edit a rule. The constructor receives the group id and system-managed flag: the id scopes each
 * data load, and the flag is inverted into IsEnabledSystemManaged. The open dialog is kept in
 * addEditGroup, and its view model's AfterAddEditGroup event closes it and reloads the list.
 * Deleting a rule reloads the list after a confirmed, successful reply.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.Repository;
using POSApp.Models;
using RestSharp;
using ResponseStatus = RestSharp.ResponseStatus;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using POSApp.Views.CRM;
using System.Net;
using System.Collections.ObjectModel;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// Exported for MEF, but its only constructor needs a group id and a flag.
    /// </summary>
    [Export(typeof(GroupRulesListViewModel))]
    public class GroupRulesListViewModel : Report.DataGridViewModelBase
    {
        public ICommand AddEditCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand OpenCreateGroupPopupCommand { get; set; }

        /// <summary>
        /// Holds the most recently opened dialog so that the AfterAddEditGroup handler can close
        /// it; each open replaces it.
        /// </summary>
        public AddEditGroupRules addEditGroup;

        /// <summary>
        /// False when the group is system-managed, otherwise true.
        /// </summary>
        private bool isEnabledSystemManaged;
        public bool IsEnabledSystemManaged
        {
            get { return isEnabledSystemManaged; }
            set
            {
                isEnabledSystemManaged = value;
                RaisePropertyChanged("IsEnabledSystemManaged");
            }
        }
        private long customerGroupId;
        public long CustomerGroupId
        {
            get { return customerGroupId; }
            set
            {
                customerGroupId = value;
                RaisePropertyChanged("CustomerGroupId");
            }
        }

        public GroupRulesListViewModel(long CustomerGroupId, bool? IsSystemManaged)
        {
            this.CustomerGroupId = CustomerGroupId;
            // Comparing the nullable flag with == true treats null like false, e.g. null gives
            // IsEnabledSystemManaged true.
            if(IsSystemManaged == true)
            {
                IsEnabledSystemManaged = false;
            }
            else
            {
                IsEnabledSystemManaged = true;
            }

            // AddEditCommand is bound to OnViewEdit, which opens the same dialog as
            // OnOpenOpenCreateGroupPopup.
            AddEditCommand = new DelegateCommand<object>(OnViewEdit);
            DeleteCommand = new DelegateCommand<object>(OnDelete);
            OpenCreateGroupPopupCommand = new DelegateCommand<object>(OnOpenOpenCreateGroupPopup);
        }

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;

            // Requests the rules by CustomerGroupId; the callback checks for unauthorized, OK,
            // timeout and other errors in the same order as the group list load.
            this.CurrentDataLoadRequestHandle = POSDataAccess.CustomersGroupRules(this.CustomerGroupId, delegate (IRestResponse response)
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == HttpStatusCode.OK)   // Success status code
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        SpinnerVisibility = Visibility.Collapsed;
                    }));

                    // The deserialized GroupRules records replace the grid rows.
                    GroupRulesListResponseBody parsedResponse = JsonConvert.DeserializeObject<GroupRulesListResponseBody>(response.Content);
                    this.DataSource = new ObservableCollection<dynamic>(parsedResponse.Record.GroupRules);

                    this.ShowViewComponents();
                }
                else if (response.ResponseStatus == ResponseStatus.TimedOut)
                {
                    this.ShowViewComponents();
                    this.SpinnerVisibility = Visibility.Collapsed;
                }
                else
                {
                    this.HandleUnprocessableResponseErrorMessage();
                    this.SpinnerVisibility = Visibility.Collapsed;
                }
            });
        }

        public override void OnViewEdit(object obj)
        {
            addEditGroup = new AddEditGroupRules(obj);
            addEditGroup.Owner = System.Windows.Application.Current.MainWindow;
            // The handler is subscribed before ShowDialog, because ShowDialog blocks and the
            // dialog can raise the event only while it is open.
            addEditGroup.viewModel.AfterAddEditGroup += ViewModel_AfterAddEditGroup;
            addEditGroup.ShowDialog();

        }

        public void OnDelete(object obj)
        {
            GroupRules singleRule = obj as GroupRules;

            // Nothing is sent unless the user confirms with Yes.
            if (MessageBox.Show("Do you want to delete", "Delete", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                var reqData = new
                {
                    customer_group_rule_id = singleRule.Id,
                };

                POSDataAccess.DeleteGroupRule(reqData, delegate (IRestResponse response)
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (response.StatusCode == HttpStatusCode.OK)   // Success status code
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // Only the reply's Message is used, for the alert, before the reload.
                            GroupRulesListResponseBody parsedResponse = JsonConvert.DeserializeObject<GroupRulesListResponseBody>(response.Content);

                            AlertManager.ShowAlert(parsedResponse.Message, null, 2000);

                            this.ExecuteDataLoad();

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
        /// Closes the dialog held in addEditGroup and reloads the rules for the same
        /// CustomerGroupId.
        /// </summary>
        private void ViewModel_AfterAddEditGroup(object sender, EventArgs e)
        {
            this.addEditGroup.Close();
            ExecuteDataLoad();
        }

        public void OnOpenOpenCreateGroupPopup(object obj)
        {
            // Same steps as OnViewEdit: it passes the command parameter to a new dialog and
            // subscribes before showing it.
            addEditGroup = new AddEditGroupRules(obj);
            addEditGroup.Owner = System.Windows.Application.Current.MainWindow;
            addEditGroup.viewModel.AfterAddEditGroup += ViewModel_AfterAddEditGroup;
            addEditGroup.ShowDialog();
        } 
    }
}
