/*
 * Drives a pop-up that sends a notification email for the selected course and date, either to
 * every booking or only to bookings inside a start/end time window. The constructor wires the
 * commands, fills the two-entry mode list, defaults the selection to its first entry, and copies
 * the date from the starter view model. OnSendEmail converts the rich-text XAML body to HTML,
 * validates mode, times, subject and body, then posts through POSDataAccess.SendNotificationMail.
 * Its callback handles unauthorized, OK and other statuses, and queues alerts and the closing of
 * the held pop-up onto the dispatcher. TeeTimeListChange shows or hides the time fields according
 * to the chosen mode.
 */
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using CustomerData = POSApp.Data.DataModels.CRM.CustomerData;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Models;
using POSApp.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.Windows.Input;
using RestSharp;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Shape for a JSON reply that carries a list of customer records, a numeric status and a
    /// message.
    /// </summary>
    public class StarterRootObject
    {
        public List<CustomerData> Record { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }
    }

    [Export(typeof(StarterSendEmailPopUpViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class StarterSendEmailPopUpViewModel : ViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        #region Data Members
        /// <summary>
        /// Pop-up view supplied by the importing constructor; the send callback closes it once a
        /// reply with a readable status arrives.
        /// </summary>
        POSApp.Views.StarterSendEmailPopUpView sendEmailPopUp = null;

        #endregion

        #region Properties        
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SendEmailCommand { get; set; }
        public ICommand TeeTimeTieFrameChangeCommand { get; set; }
        public List<SettingsSection> Sections { get; set; }

        private SettingsSection selectedSection;
        public SettingsSection SelectedSection
        {
            get { return selectedSection; }
            set
            {
                selectedSection = value;
                RaisePropertyChanged("SelectedSection");
            }
        }

        private string aboutCourseEmailXaml;
        public string AboutCourseEmailXaml
        {
            get { return aboutCourseEmailXaml; }
            set
            {
                aboutCourseEmailXaml = value;
                RaisePropertyChanged("AboutCourseEmailXaml");
            }
        }

        private string aboutCourseEmail;
        public string AboutCourseEmail
        {
            get { return aboutCourseEmail; }
            set
            {
                aboutCourseEmail = value;
                RaisePropertyChanged("AboutCourseEmail");
            }
        }

        private string subjectText;
        public string SubjectText
        {
            get { return subjectText; }
            set
            {
                subjectText = value;
                RaisePropertyChanged("SubjectText");
            }
        }

        /// <summary>
        /// Set to true at construction and again before every body conversion in
        /// LoadCourseInformationText.
        /// </summary>
        private bool isToUpdateBindingOfAboutEmail;
        public bool IsToUpdateBindingOfAboutEmail
        {
            get
            {
                return isToUpdateBindingOfAboutEmail;
            }
            set
            {
                isToUpdateBindingOfAboutEmail = value;
                RaisePropertyChanged("IsToUpdateBindingOfAboutEmail");
            }
        }

        private string modalTitle;
        public string ModalTitle
        {
            get { return modalTitle; }
            set
            {
                modalTitle = value;
                RaisePropertyChanged("ModalTitle");
            }
        }
        /// <summary>
        /// The strings "All" and "SpecificTime" must match the literal comparisons in OnSendEmail
        /// and TeeTimeListChange exactly, or neither branch runs.
        /// </summary>
        public ObservableCollection<string> SendMailList { get; set; }

        private string selectedSendMailList;
        public string SelectedSendMailList
        {
            get { return selectedSendMailList; }
            set
            {
                selectedSendMailList = value;
                RaisePropertyChanged("SelectedSendMailList");
            }
        }
        
        /// <summary>
        /// This flag and IsViewFromToSelectedDate are set together by TeeTimeListChange, true for
        /// "SpecificTime" and false for "All".
        /// </summary>
        private bool isViewSendMailFromToText;
        public bool IsViewSendMailFromToText
        {
            get
            {
                return isViewSendMailFromToText;
            }
            set
            {
                isViewSendMailFromToText = value;
                RaisePropertyChanged("IsViewSendMailFromToText");
            }
        }
        private bool isViewFromToSelectedDate;
        public bool IsViewFromToSelectedDate
        {
            get
            {
                return isViewFromToSelectedDate;
            }
            set
            {
                isViewFromToSelectedDate = value;
                RaisePropertyChanged("IsViewFromToSelectedDate");
            }
        }

        /// <summary>
        /// Null means no bound on that side; "All" mode clears both times before sending.
        /// </summary>
        private TimeSpan? _StartTime;
        public TimeSpan? StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                _StartTime = value;
                RaisePropertyChanged("StartTime");
            }
        }

        private TimeSpan? _EndTime;
        public TimeSpan? EndTime
        {
            get
            {
                return _EndTime;
            }
            set
            {
                _EndTime = value;
                RaisePropertyChanged("EndTime");
            }
        }

        /// <summary>
        /// Copied from the starter view model at construction and sent as a year/month/day string.
        /// </summary>
        private DateTime selectedDate;
        public DateTime SelectedDate
        {
            get
            {
                return selectedDate;
            }
            set
            {
                selectedDate = value;
                RaisePropertyChanged("SelectedDate");
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// InitCommand runs before the view and date are stored, so it must not depend on either.
        /// </summary>
        [ImportingConstructor]
        public StarterSendEmailPopUpViewModel(POSApp.Views.StarterSendEmailPopUpView sendEmailPopUpView, StarterViewModel starterViewModel)
        {
            InitCommand();
            sendEmailPopUp = sendEmailPopUpView;

            SelectedDate = starterViewModel.SelectedDate;
        }
        #endregion

        #region Private Methods
        void InitCommand()
        {
            var courseList = ApplicationData.Instance.SelectedCourse;

            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SendEmailCommand = new DelegateCommand(OnSendEmail);
            TeeTimeTieFrameChangeCommand = new DelegateCommand(TeeTimeListChange);

            IsToUpdateBindingOfAboutEmail = true;
            ModalTitle = "Send Email";

            // Must run before the index below, because SendMailList stays null until this call
            // creates it and SendMailList[0] would then throw.
            LoadPayrollPeriod();
            // On a fresh instance the selection is null, so it becomes "All".
            if (SelectedSendMailList == null || SelectedSendMailList == "")
            {
                SelectedSendMailList = SendMailList[0];
            }
        }

        /// <summary>
        /// Rebuilds the HTML copy of the body from the bound XAML so AboutCourseEmail reflects the
        /// latest edit.
        /// </summary>
        private void LoadCourseInformationText()
        {
            IsToUpdateBindingOfAboutEmail = true;
            AboutCourseEmail = ConvertToHtml(AboutCourseEmailXaml);
        }

        //To Convert String to Xaml
        private static string ConvertToXaml(string html)
        {
            string xaml = string.Empty;
            // Blank input is returned unchanged, so null stays null rather than becoming empty.
            if (string.IsNullOrWhiteSpace(html))
                return html;
            // If the converter throws, the exception is written to the console and an empty string
            // is returned.
            try
            {
                xaml = RichTextEditor.Converters.HtmlToXamlConverter.ConvertHtmlToXaml(html, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return xaml;
        }

        void ViewLoaded()
        {

        }

        //To Convert Xaml to String
        private static string ConvertToHtml(string xaml)
        {
            string html = string.Empty;
            // Blank input is returned unchanged, so a null body stays null; callers must check for
            // that.
            if (string.IsNullOrWhiteSpace(xaml))
                return xaml;
            // If the converter throws, the exception is written to the console and the result is
            // an empty string, which OnSendEmail then treats as an empty body.
            try
            {
                html = RichTextEditor.Converters.HtmlFromXamlConverter.ConvertXamlToHtml(xaml);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return html;
        }
       
        private void OnSendEmail()
        {
            string aboutCourseEmail = string.Empty; ;
            LoadCourseInformationText();
            // The body is converted here even though LoadCourseInformationText already stored the
            // same conversion; this local copy is the one that is trimmed and sent.
            aboutCourseEmail = ConvertToHtml(AboutCourseEmailXaml);
            // ConvertToHtml passes null through, so Trim is guarded.
            if (aboutCourseEmail != null)
            {
                aboutCourseEmail = aboutCourseEmail.Trim();
            }
            // Clearing both times means the request carries no window and the failure message
            // below falls to the generic one.
            if (SelectedSendMailList == "All")
            {
                StartTime = default(TimeSpan?);
                EndTime = default(TimeSpan?);
            }
            else if (SelectedSendMailList == "SpecificTime")
            {
                // Only the case with both times missing is rejected; if just one is given, the
                // ordering check is skipped and the request goes out with the other still null.
                if (StartTime == null && EndTime == null)
                {
                    MessageBox.Show("Please Enter Start Time and End Time..!");
                    return;
                }
                if (StartTime != null && EndTime != null)
                {
                    // The lifted comparison requires the end to be strictly later, so 09:00 to
                    // 09:00 or 10:00 to 09:30 both stop here.
                    if (EndTime > StartTime == false)
                    {
                        MessageBox.Show("To Time should be greater than From Time....!!");
                        return;
                    }
                }
                StartTime = StartTime;
                EndTime = EndTime;
            }
            if (string.IsNullOrEmpty(SubjectText))
            {
                MessageBox.Show("Please Enter Subject..!");
                return;
            }
            // An empty or whitespace-only body (emptied by Trim) needs confirmation; on OK it is
            // replaced by a minimal empty HTML document, so the description is never empty.
            if (string.IsNullOrEmpty(aboutCourseEmail))
            {
                if (MessageBox.Show("Send this message without a text in the body?", "Fenvoria", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) != MessageBoxResult.OK)
                {
                    return;
                }
                else
                {
                    aboutCourseEmail = "<HTML><BODY><P></P></BODY></HTML>";
                }
            }            
            
            // The date uses invariant culture so the slashes are not swapped for a locale
            // separator; the lambda receives the HTTP response and reads its StatusCode and
            // Content.
            POSDataAccess.SendNotificationMail(new { CourseId = ApplicationData.Instance.SelectedCourse.ID, SelectedDate = SelectedDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture), Description = aboutCourseEmail, StartTime = StartTime, EndTime = EndTime,SubjectText= SubjectText }, x =>
             {
                 if (x.StatusCode == HttpStatusCode.Unauthorized)
                 {
                     LogoutonUnAuthorizedAccess();
                 }
                 else if (x.StatusCode == HttpStatusCode.OK)
                 {
                     // A null parse result returns silently and leaves the pop-up open.
                     JContainer response = JsonConvert.DeserializeObject<JContainer>(x.Content);

                     if (response == null)
                     {
                         return;
                     }

                     // The cast requires a Status token convertible to bool; a missing or
                     // non-boolean value throws here.
                     bool status = (bool)response["Status"];

                     // Alerts and the closing of the view are queued on the application dispatcher
                     // so they run on the UI thread whatever thread the callback arrives on.
                     System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                     {
                         // Every branch closes the pop-up; only the alert text differs.
                         if (status)
                         {
                             AlertManager.ShowAlert("Mail Sent", null, 2000);
                             sendEmailPopUp.Close();
                         }
                         else
                         {
                             // StartTime and EndTime are read when the queued action runs, so the
                             // message picks "selected time" only when both bounds were sent.
                             if (StartTime != null && EndTime != null)
                             {
                                 AlertManager.ShowAlert("No Booking found for selected time....!!", null, 2000);
                                 sendEmailPopUp.Close();
                             }
                             else
                             {
                                 AlertManager.ShowAlert("No booking found", null, 2000);
                                 sendEmailPopUp.Close();
                             }
                             
                         }
                     }));
                 }
                 else
                 {
                     // Any status other than 401 or 200 goes to the base error handler and the
                     // pop-up stays open.
                     HandleUnprocessableResponseErrorMessage(true);
                 }

             });            
           
        }        
        public void OnImportsSatisfied()
        {
        }
       
        /// <summary>
        /// Replaces SendMailList with a new two-entry collection; the property setter raises no
        /// change notification, so a view already bound to the old list is not told.
        /// </summary>
        public void LoadPayrollPeriod()
        {
            
                SendMailList = new ObservableCollection<string>();
                SendMailList.Add("All");
                SendMailList.Add("SpecificTime");
          
        }

        /// <summary>
        /// Bound as TeeTimeTieFrameChangeCommand; a selection other than the two known strings
        /// leaves both flags as they were.
        /// </summary>
        public void TeeTimeListChange()
        {
            if (SelectedSendMailList == "All")
            {
                IsViewSendMailFromToText = false;
                IsViewFromToSelectedDate = false;
            }
            if (SelectedSendMailList == "SpecificTime")
            {
                IsViewSendMailFromToText = true;
                IsViewFromToSelectedDate = true;
            }
        }
        #endregion
    }
}
