/*
 * Sends a new password and its confirmation for the record named by a stored id, then reports the
 * server's reply. OnSubmit hands both values to the data-access layer, and its callback branches
 * on the HTTP status. On success the server's message is shown and both fields are cleared. An
 * unauthorized reply logs the user out, and any other status goes to the shared error handler.
 */
using POSApp.Common;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace POSApp.ViewModels.Members
{
    public class PasswordMembershipPopupViewModel : ViewModelBase
    {
        string password;
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                this.RaisePropertyChanged("Password");
            }

        }

        string confirmPassword;
        public string ConfirmPassword
        {
            get { return confirmPassword; }
            set
            {
                confirmPassword = value;
                this.RaisePropertyChanged("ConfirmPassword");
            }

        }
        public ICommand SubmitCommand { get; set; }
        /// <summary>
        /// Only the long? constructor sets this id; it is passed unchanged with every submission.
        /// </summary>
        private long? iD;

        public PasswordMembershipPopupViewModel(POSApp.Data.DataModels.Settings.Membership user)
        {

        }
        public PasswordMembershipPopupViewModel(long? iD)
        {
            this.iD = iD;

        }

        /// <summary>
        /// The values come in as arguments rather than from the Password and ConfirmPassword
        /// properties, so the caller decides what is sent.
        /// </summary>
        public void OnSubmit(string password, string confirmpassword)
        {
            // The anonymous object's member names, password and confirmpassword, are the request
            // parameters.
            var prms = new { password, confirmpassword };
            //PasswordConfirmation
            POSApp.Data.Repository.POSDataAccess.PasswordConfirmation(iD, prms, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // BeginInvoke queues the parsing and field resets on the UI dispatcher, so the
                    // bound properties change on that thread whichever thread runs the callback.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        var json = JObject.Parse(xx.Content);
                        // A reply lacking Status or Message, or whose Status is not an integer,
                        // throws inside this queued action before the alert is shown.
                        var _Status = long.Parse((json.SelectToken("Status").Value<JValue>()).ToString());
                        var _Message = (json.SelectToken("Message").Value<JValue>()).ToString();
                        POSApp.Common.AlertManager.ShowAlert(_Message, null, 2000);
                        // Clearing both fields after the alert empties the form for another
                        // attempt.
                        Password = "";
                        ConfirmPassword = "";
                    }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }
    }


}
