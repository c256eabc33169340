/*
 * Edits, saves and tests the SMTP settings of the course held in
 * ApplicationData.Instance.SelectedCourse. ViewLoaded refills the bound fields from the course's
 * cached SMTPSetting only when the club differs from the one last loaded, so returning to the tab
 * for the same club keeps unsaved edits. SaveSettings snapshots the fields with GetSettings and
 * sends them through DataAccess.UpdateSMTPSettings. On success it stores the returned record on
 * the course and reloads the fields from it. SendTestMail sends one message using the current
 * field values without saving them, and both actions disable the controls through
 * IsControlsEnabled while they run.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Net.Mail;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(CourseEmailSmtpTabViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CourseEmailSmtpTabViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// This is null when the course has no saved settings, and it is passed unchanged as ID
        /// when saving.
        /// </summary>
        private int? id;
        private string host;
        private string fromEmail;
        private string replyToMail;
        private string adminEmail;
        /// <summary>
        /// The port is kept as text for binding and is only parsed after IsPortValid accepts it.
        /// </summary>
        private string port;
        private bool isEnableSSL;
        private bool isEnableTLS;
        private string authenticationEmailId;
        private string authenticationPassword;
        /// <summary>
        /// Controls start enabled, and each action turns them off at its start.
        /// </summary>
        private bool isControlsEnabled = true;
        /// <summary>
        /// This holds the club whose settings were last loaded. It starts at 0, so the first
        /// ViewLoaded loads unless the current club id is itself 0.
        /// </summary>
        private long clubId;

        //Properties for MEF support
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        //Other properties
        public string Host
        {
            get
            {
                return this.host;
            }
            set
            {
                this.host = value;
                RaisePropertyChanged("Host");
            }
        }
        public string FromEmail
        {
            get
            {
                return this.fromEmail;
            }
            set
            {
                this.fromEmail = value;
                RaisePropertyChanged("FromEmail");
            }
        }
        public string ReplyToMail
        {
            get
            {
                return this.replyToMail;
            }
            set
            {
                this.replyToMail = value;
                RaisePropertyChanged("ReplyToMail");
            }
        }
        public bool IsControlsEnabled
        {
            get
            {
                return this.isControlsEnabled;
            }
            set
            {
                this.isControlsEnabled = value;
                RaisePropertyChanged("IsControlsEnabled");
            }
        }
        public string AdminEmail
        {
            get
            {
                return this.adminEmail;
            }
            set
            {
                this.adminEmail = value;
                RaisePropertyChanged("AdminEmail");
            }
        }
        public string Port
        {
            get
            {
                return this.port;
            }
            set
            {
                this.port = value;
                RaisePropertyChanged("Port");
            }
        }
        public bool IsEnableSSL
        {
            get
            {
                return this.isEnableSSL;
            }
            set
            {
                this.isEnableSSL = value;
                RaisePropertyChanged("IsEnableSSL");
            }
        }

        public bool IsEnableTLS
        {
            get
            {
                return this.isEnableTLS;
            }
            set
            {
                this.isEnableTLS = value;
                RaisePropertyChanged("IsEnableTLS");
            }
        }

        public string AuthenticationEmailId
        {
            get
            {
                return this.authenticationEmailId;
            }
            set
            {
                this.authenticationEmailId = value;
                RaisePropertyChanged("AuthenticationEmailId");
            }
        }

        public string AuthenticationPassword
        {
            get
            {
                return this.authenticationPassword;
            }
            set
            {
                this.authenticationPassword = value;
                RaisePropertyChanged("AuthenticationPassword");
            }
        }
        //Commands
        public ICommand SaveCommand { get; set; }
        public ICommand SendTestMailCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        [ImportingConstructor]
        public CourseEmailSmtpTabViewModel()
        {
            this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            this.SaveCommand = new DelegateCommand(SaveSettings);
            this.SendTestMailCommand = new DelegateCommand(SendTestMail);
        }

        private void SendTestMail()
        {
            // The controls are disabled before validation, so every exit below, the invalid-port
            // return included, has to turn them back on.
            IsControlsEnabled = false;
            if (!IsPortValid())
            {
                // The alert and the re-enable are queued together on the UI dispatcher.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Telerik.Windows.Controls.RadWindow.Alert("Port is Invalid.");
                    IsControlsEnabled = true;
                }));
                return;
            }

            try
            {
            // Sender and recipient are both FromEmail, so the test only reaches the configured
            // sender address.
            MailMessage mail = new MailMessage(FromEmail, FromEmail)
            {
                Subject = "Test Mail",
                Body = $"Hi, Welcome to Fenvoria POS App."
            };

            // Safe to convert here only because IsPortValid passed; a value above ushort range
            // still passes that check and then throws from the SmtpClient constructor, inside the
            // try.
            SmtpClient smtpClient = new SmtpClient(Host, Convert.ToInt32(Port))
            {
                UseDefaultCredentials = false,
                Credentials = new NetworkCredential(AuthenticationEmailId, AuthenticationPassword),
                EnableSsl = this.IsEnableSSL,
                Timeout = 15000
            };

                // SmtpClient.Send is synchronous, so this blocks the calling thread until the mail
                // is handed off or the 15000 ms Timeout runs out.
                smtpClient.Send(mail);
                this.IsControlsEnabled = true;
                MessageBox.Show("Test Mail Sent Successfully!", "Fenvoria");
            }
            catch (Exception)
            {
                // Any failure lands here with the same generic alert, whether from the mail
                // message, the client or the send: a bad host, rejected credentials, a timeout or
                // an out-of-range port.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Telerik.Windows.Controls.RadWindow.Alert("Error : Email Not Sent");
                    IsControlsEnabled = true;
                }));
            }
        }

        private void ViewLoaded()
        {
            // For example, if club 7 was loaded and the course now belongs to club 9, the fields
            // reload; a later load while still on club 9 leaves them as edited.
            long currentClub = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            if (clubId != currentClub)
            {
                clubId = currentClub;
                LoadInfo();
            }
        }
        /// <summary>
        /// With no saved settings the fields are cleared, so no values from the prior club carry
        /// over.
        /// </summary>
        private void LoadInfo()
        {
            SmtpSetting settings = ApplicationData.Instance.SelectedCourse.SMTPSetting;
            if (settings != null)
            {
                // Each setter raises PropertyChanged, so the bound controls refresh as the values
                // are copied in.
                id = settings.ID;
                Host = settings.SMTPHost;
                FromEmail = settings.FromEmail;
                ReplyToMail = settings.ReplyEmail;
                AdminEmail = settings.AdminEmail;
                Port = settings.SMTPPort;
                IsEnableSSL = settings.EnableSsl;
                IsEnableTLS = settings.EnableTls;
                AuthenticationEmailId = settings.EmailId;
                AuthenticationPassword = settings.SMTPPassword;
            }
            else
            {
                id = null;
                Host = null;
                FromEmail = null;
                ReplyToMail = null;
                AdminEmail = null;
                Port = null;
                IsEnableSSL = false;
                IsEnableTLS = false;
                AuthenticationEmailId = null;
                AuthenticationPassword = null;
            }
        }
        private void SaveSettings()
        {
            IsControlsEnabled = false;
            if (!IsPortValid())
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Telerik.Windows.Controls.RadWindow.Alert("Port is Invalid.");
                    IsControlsEnabled = true;
                }));
                return;
            }
            // Any UI work done in this callback is marshalled through
            // Application.Current.Dispatcher.
            DataAccess.UpdateSMTPSettings(GetSettings(), async x =>
            {
                // On Unauthorized the code hands off to LogoutonUnAuthorizedAccess and stops
                // without looking at the body.
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                SmtpSettingUpdateResponse response = null;
                if (x.StatusCode == HttpStatusCode.NotFound)
                {
                    response = null;
                }
                // Every status other than OK, NotFound included, leaves response null and reports
                // through HandleUnprocessableResponseErrorMessage. The null check below then adds
                // its own alert.
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    response = Newtonsoft.Json.JsonConvert.DeserializeObject<SmtpSettingUpdateResponse>(x.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }

                if (response == null)
                {
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Telerik.Windows.Controls.RadWindow.Alert("Failed to Update SMTP Settings. Try again later.");
                        IsControlsEnabled = true;
                    }));
                    return;
                }

                // A response counts as failed only when Status is 0 and Message is not "success".
                // Status 0 with "success", or any nonzero Status, goes on to the success branch.
                if (response.Status == 0 && response.Message != "success")
                {
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Telerik.Windows.Controls.RadWindow.Alert("Error: " + response.Message);
                        IsControlsEnabled = true;
                    }));
                    return;
                }

                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.IsControlsEnabled = true;
                    // The returned Record replaces the course's cached setting first, so that
                    // LoadInfo, which reads from the course, fills the fields and id from what the
                    // server sent back.
                    ApplicationData.Instance.SelectedCourse.SMTPSetting = response.Record;
                    LoadInfo();
                    MessageBox.Show("SMTP Settings Updated Successfully!", "Fenvoria");
                }));
            });
        }

        /// <summary>
        /// Builds a new SmtpSetting from the current field values; nothing is read back from the
        /// cached course setting.
        /// </summary>
        private SmtpSetting GetSettings()
        {
            // CourseID comes from clubId, which stays 0 until ViewLoaded has run. Convert.ToInt32
            // throws OverflowException for a club id outside the int range.
            var settings = new SmtpSetting()
            {
                CourseID = Convert.ToInt32(this.clubId),
                ID = this.id,
                AdminEmail = AdminEmail,
                EmailId = AuthenticationEmailId,
                EnableSsl = this.IsEnableSSL,
                EnableTls = this.IsEnableTLS,
                FromEmail = this.FromEmail,
                ReplyEmail = ReplyToMail,
                SMTPHost = this.Host,
                SMTPPassword = this.AuthenticationPassword,
                SMTPPort = this.Port
            };

            return settings;

        }
        private bool IsPortValid()
        {
            // The port is only checked to parse as an int. "587" and "-1" pass, while null, "" and
            // "58a" fail. Saving sends Port as the original text, so range is not checked on that
            // path.
            return int.TryParse(Port, out int result);

        }


        public void OnImportsSatisfied()
        {
        }
    }
}
