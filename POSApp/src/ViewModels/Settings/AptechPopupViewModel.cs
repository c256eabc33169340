/*
 * Backs a popup that links an employee to AptechRec credentials for the selected club. The
 * constructor keeps the user and its ID as AdminUserId. When the view reports it has loaded,
 * ViewLoaded creates an empty Aptech record carrying the club and admin ids and asks the server
 * for an existing one, replacing the empty record if one is returned. Saving posts the username
 * and password held in AptechRec; a status-1 reply then requests an access token whose GUID is
 * written back into AptechRec.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using RestSharp;
using System;
using System.Net;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;

namespace POSApp.ViewModels.Settings
{
    [System.ComponentModel.Composition.Export(typeof(AptechPopupViewModel))]
    public class AptechPopupViewModel : ViewModelBase
    {
        private CourseUser selectedEmployee;
        public CourseUser SelectedEmployee
        {
            get { return selectedEmployee; }
            set
            {
                selectedEmployee = value;
                RaisePropertyChanged(nameof(SelectedEmployee));
            }
        }

        private long adminUserId;
        public long AdminUserId
        {
            get { return adminUserId; }
            set
            {
                adminUserId = value;
                RaisePropertyChanged(nameof(adminUserId));
            }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        private string username;
        public string Username
        {
            get { return username; }
            set
            {
                username = value;
                RaisePropertyChanged(nameof(Username));
            }
        }
        private string password;
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                RaisePropertyChanged(nameof(Password));
            }
        }
        /// <summary>
        /// Null until ViewLoaded runs; saving and GUID generation read and write this object, so
        /// ViewLoaded must run first.
        /// </summary>
        private Aptech aptechRec;

        public Aptech AptechRec
        {
            get { return aptechRec; }
            set
            {
                aptechRec = value;
                RaisePropertyChanged(nameof(AptechRec));
            }
        }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveAptechCommand { get; set; }


        /// <summary>
        /// user is dereferenced at once, so it must be non-null; its ID becomes AdminUserId for
        /// every request.
        /// </summary>
        public AptechPopupViewModel(CourseUser user)
        {
            this.SelectedEmployee = user;
            this.AdminUserId = user.ID;
            SaveAptechCommand = new DelegateCommand(saveAptechCommand);
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
        }

        private void ViewLoaded()
        {
            // A new record is made on each load and pre-filled with club and admin ids, so the
            // bound record carries them even when the server returns none.
            AptechRec = new Aptech();
            AptechRec.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            AptechRec.AdminUserId = AdminUserId;

            IsBusy = true;
            GetAptechByAdminId();
        }

        private void saveAptechCommand()
        {
            IsBusy = true;

            // Username and Password are taken from AptechRec, and the club id is converted to long
            // for the request.
            DataAccess.SaveAptech(new { ClubId = Convert.ToInt64(ApplicationData.Instance.SelectedCourse.Club.ClubId), AdminUserId = AdminUserId, Username = AptechRec.Username, Password = AptechRec.Password }, xx =>
            {
                // IsBusy is cleared as soon as any reply arrives; a successful save turns it back
                // on through InitiateAccessToken.
                IsBusy = false;

                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var res = JsonConvert.DeserializeObject<AptechModel>(xx.Content);
                    if (res.Status == 1) // Success
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert("Aptech profile saved successfully.", null, 2000);
                            // Token generation starts only after a status-1 save, and it is
                            // started from the dispatcher.
                            InitiateAccessToken(); // generate guid : call api
                        }));
                    }
                    else
                        AlertManager.ShowAlert(res.Message, null, 2000);
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Telerik.Windows.Controls.RadWindow.Alert("Something went wrong");
                    }));
                }
            });
        }

        private void GetAptechByAdminId()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            DataAccess.GetAptechIntegration(AdminUserId, clubId, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {

                    var response = JsonConvert.DeserializeObject<AptechModel>(xx.Content);
                    if (response.Status == 1) // Success
                    {
                        // The empty record from ViewLoaded stays bound unless the reply carries an
                        // AptechIntegration.
                        if(response?.Record!=null && response?.Record.AptechIntegration!=null)
                            AptechRec = response.Record.AptechIntegration;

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
                    // A non-OK reply only clears IsBusy and shows no alert.
                    IsBusy = false;
                }
            });
        }

        private void InitiateAccessToken()
        {
            IsBusy = true;
            // The callback is async so it can await the dispatcher operations that show the
            // alerts.
            DataAccess.InitiateAccessToken(AdminUserId, async xx =>
            {
                IsBusy = false;

                // An OK reply whose status is not 1 clears IsBusy and shows nothing.
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var res = JsonConvert.DeserializeObject<AptechModel>(xx.Content);
                    if (res.Status == 1) // Success
                    {
                        var guid = res?.Record?.AptechIntegration?.GUID;
                        // A missing or empty GUID leaves AptechRec.GUID as it was, but the success
                        // alert is still shown.
                        if (!string.IsNullOrEmpty(guid))
                        {
                            AptechRec.GUID = guid;
                        }
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert("GUID generated successfully!", null, 2000);
                        }));
                    }
                }

                else
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Telerik.Windows.Controls.RadWindow.Alert("Something went wrong while generating GUID");
                    }));
                }
            });
        }

    }
}
