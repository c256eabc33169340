/*
 * Edits the club's integration settings, which pair a custom payment type with a tip-admin
 * employee. The constructor starts two independent requests: one for custom payment types and one
 * for course users. The view's loaded command then starts the settings request and fetches users
 * again, so the callbacks can finish in any order. Each callback rebuilds the selections from
 * whatever data has already arrived. The settings callback looks up both lists, and each list
 * callback looks up the saved record when its own selection is still empty. Saving needs both
 * selections and posts their ids with the club id.
 */
using System.ComponentModel.Composition;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using RestSharp;
using POSApp.Data.Repository;
using Newtonsoft.Json;
using System.Net;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared makes MEF build a fresh instance for each import, so every instance repeats the
    /// constructor's requests; OnImportsSatisfied does nothing.
    /// </summary>
    [Export(typeof(IzonTrxIntegrationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class IzonTrxIntegrationViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Fields
        private bool isBusy;
        private IzonTrxIntegration izonTrxIntegrationRec;
        /// <summary>
        /// Holds only the payment types that are not marked deleted. The unfiltered list goes to
        /// the shared ApplicationData cache.
        /// </summary>
        ObservableCollection<CustomPaymentTypes> customPaymentTypeList;
        CustomPaymentTypes selectedCustomPaymentType;
       
        #endregion

        #region Commands
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand SaveIzonTrxSettingCommand { get; set; }

        #endregion
        #region Properties
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public IzonTrxIntegration IzonTrxIntegrationRec
        {
            get
            {
                return izonTrxIntegrationRec;
            }

            set
            {
                izonTrxIntegrationRec = value;
                RaisePropertyChanged("IzonTrxIntegrationRec");
            }
        }
        public ObservableCollection<CustomPaymentTypes> CustomPaymentTypeList
        {
            get
            {
                return customPaymentTypeList;
            }

            set
            {
                customPaymentTypeList = value;
                RaisePropertyChanged("CustomPaymentTypeList");
            }
        }
    
        public CustomPaymentTypes SelectedCustomPaymentType
        {
            get
            {
                return selectedCustomPaymentType;
            }

            set
            {
                selectedCustomPaymentType = value;
                RaisePropertyChanged("SelectedCustomPaymentType");
            }
        }
        /// <summary>
        /// Backed by the base class's property store rather than a field. LoadAllUsers reads it
        /// before replacing the list, so a pick survives a reload.
        /// </summary>
        public CourseUser SelectedUserForTip
        {
            get { return GetPropertyValue<CourseUser>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<CourseUser> CourseUserList
        {
            get
            {
                return GetPropertyValue<ObservableCollection<CourseUser>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        #endregion
        #region Constructor
        /// <summary>
        /// Both list requests start before any view is loaded. ViewLoaded asks for users again, so
        /// each view load refreshes the user list that was fetched at construction.
        /// </summary>
        public IzonTrxIntegrationViewModel()
        {
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(ViewLoaded);
            SaveIzonTrxSettingCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(SaveIzonTrxCredentials);
            GetCustomPaymentTypeList();
            LoadAllUsers();
        }
        #endregion
        #region View Loaded
        /// <summary>
        /// The settings callback clears IsBusy on every path, but the payment-type callback also
        /// clears it whenever its own reply arrives.
        /// </summary>
        void ViewLoaded()
        {
            IsBusy = true;
            GetIzonTrxSettingByClubId();
            LoadAllUsers();
           
        }
        #endregion
        #region Get Settings by ClubId API
        void GetIzonTrxSettingByClubId()
        {
            Int64 clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // An empty record is set before the request, so a failed reply, or one with no Record,
            // leaves blank settings instead of the previous ones.
            IzonTrxIntegrationRec = new IzonTrxIntegration();
            POSDataAccess.GetIzonTrxEmployee(clubId, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<IzonResponse>(xx.Content);
                    // Status 1 means success here; any other status shows the server's message.
                    if (response.Status == 1)
                    {
                        if (response.Record != null)
                        {
                            // If the reply holds no integration, IzonTrxIntegrationRec becomes
                            // null and both selections keep their previous values.
                            IzonTrxIntegrationRec = response.Record.IzonTrxIntegration;
                            if (IzonTrxIntegrationRec != null)
                            {
                                // Both lookups need CustomPaymentTypeList and CourseUserList to be
                                // loaded already. They are filled by separate requests started in
                                // the constructor. If a list is still null, its selection is made
                                // when that list arrives.
                                SelectedCustomPaymentType = CustomPaymentTypeList?.FirstOrDefault(yy => yy.Id == IzonTrxIntegrationRec.CustomPaymentTypeId);
                               SelectedUserForTip = CourseUserList?.FirstOrDefault(x => x.ID == IzonTrxIntegrationRec.TipAdminUserId);
                            }
                        }
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                        AlertManager.ShowAlert(response.Message, null, 2000);
                    }
                }
                else
                {
                    IsBusy = false;
                }


            });
        }
        #endregion
        #region Get Custom PaymentType List
        public void GetCustomPaymentTypeList()
        {
            POSDataAccess.GetCustomPaymentTypes(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                // Cleared as soon as this reply arrives, whatever its status or content.
                this.IsBusy = false;
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<CustomPaymentTypeResponse>(xx.Content);
                    // Status 0 means failure: the message is shown and CustomPaymentTypeList stays
                    // as it was, possibly null, which the settings callback's null-conditional
                    // lookup allows.
                    if (result.Status == 0)
                    {
                        AlertManager.ShowAlert(result.Message, null, 2000);
                        return;
                    }
                    if (result.Record.customPaymentTypes != null)
                    {
                        // The shared cache is replaced with every type, deleted ones included;
                        // only the bound list filters them out.
                        if (ApplicationData.Instance.CustomPaymentTypes != null && ApplicationData.Instance.CustomPaymentTypes.Count > 0)
                        {
                            ApplicationData.Instance.CustomPaymentTypes = null;
                        }
                        ApplicationData.Instance.CustomPaymentTypes = result.Record.customPaymentTypes.ToList();
                        List<CustomPaymentTypes> customPaymentType = result.Record.customPaymentTypes.Where(x => !x.IsDeleted).ToList();
                       
                        CustomPaymentTypeList = new ObservableCollection<CustomPaymentTypes>(customPaymentType);
                        var savedRec = IzonTrxIntegrationRec;
                        // Only fills an empty selection, so a choice already made by the settings
                        // callback or by the user is kept. Example: with a saved
                        // CustomPaymentTypeId of 4 and no selection yet, the non-deleted type with
                        // Id 4 is picked, or null if type 4 is deleted.
                        if (savedRec != null && SelectedCustomPaymentType == null)
                        {
                            SelectedCustomPaymentType = CustomPaymentTypeList.FirstOrDefault(yy => yy.Id == savedRec.CustomPaymentTypeId);
                        }
                    }
                }
            });

        }
        #endregion

        #region Load All User List
        /// <summary>
        /// Alerts and list updates are sent to the dispatcher from the request callback. A 401 logs
        /// the user out. Any other status besides OK, NotFound included, goes to the shared error
        /// handler. Because result then stays null, the failure alert is shown as well.
        /// </summary>
        void LoadAllUsers()
        {
            DataAccess.GetCourseUsers(ApplicationData.Instance.SelectedCourse.Club.ClubId, async (x) =>
            {
                CourseUsersResponse result = null;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    result = null;
                }
                if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    result = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                }

                if (result == null)
                {
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
                    {
                        RadWindow.Alert("Failed to Save Course Details. Try again later.");
                    });

                    return;
                }

                // Status 0 is a failure reported by the server; the list and the selection are
                // left as they were.
                if (result.Status == 0)
                {
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
                    {
                        RadWindow.Alert($"Error: {result.Message}");
                    });
                }
                else
                {
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
                    {
                        // The current selection wins over the saved record, so a reload from
                        // ViewLoaded keeps a pick the user has made; with no selection, the saved
                        // TipAdminUserId is used. Example: the user picked ID 15 and the record
                        // says 9, so after the reload ID 15 is selected again if that user is
                        // still active.
                        long? tipAdminUserId = null;
                        if (SelectedUserForTip != null)
                        {
                            tipAdminUserId = SelectedUserForTip?.ID;
                        }
                        else
                        {
                            tipAdminUserId = IzonTrxIntegrationRec?.TipAdminUserId;
                        }

                        // Only users with Status "A" are listed, ordered by UserName. A selected
                        // user who is no longer active leaves the selection null after the lookup
                        // below.
                        CourseUserList = new ObservableCollection<CourseUser>(result.Record.Where(x1 => x1.Status == "A")
                            .OrderBy(y => y.UserName).ToList());

                        if(tipAdminUserId.HasValue)
                        {
                            SelectedUserForTip = CourseUserList.Where(user => user.ID == tipAdminUserId).FirstOrDefault();
                        }
                    });

                }

            });
        }
        #endregion
        #region Save IzonTx inetgartion settings API
        /// <summary>
        /// Both selections are checked locally before anything is posted, so the request always
        /// carries a payment type id and a tip-admin user id. IsBusy is cleared in the callback
        /// before the reply is inspected.
        /// </summary>
        void SaveIzonTrxCredentials()
        {
            IsBusy = true;
            if (SelectedCustomPaymentType == null)
            {
                IsBusy = false;
                System.Windows.MessageBox.Show("Please select Custom PaymentType");
                return;
            }
            if (SelectedUserForTip == null)
            {
                IsBusy = false;
                System.Windows.MessageBox.Show("Please select Employee");
                return;
            }
            POSDataAccess.SaveIzonCredentials(new
            {

                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                customPaymentTypeId = SelectedCustomPaymentType.Id,
                tipAdminUserId = SelectedUserForTip.ID
            }, (xx) =>
            {
                this.IsBusy = false;
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<IzonResponse>(xx.Content);
                    // Status 1 is success; any other status shows the server's message in a
                    // MessageBox.
                    if (result.Status == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
                        {
                            AlertManager.ShowAlert("Izontrsintegartion Saved Successfully", null, 2000);
                        });
                    }
                    else
                    {
                        MessageBox.Show(result.Message);
                    }

                }
                else
                {
                    // A non-OK status shows a generic alert and leaves all local state unchanged.
                    Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
                    {
                        RadWindow.Alert("Something went wrong");
                    });
                }
            });
        }

        public void OnImportsSatisfied()
        {
         
        }
        #endregion
    }
}
