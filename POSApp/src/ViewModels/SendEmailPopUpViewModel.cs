/*
 * Drives a popup that sends a notification email about the bookings on one date. The user picks a
 * mode from SendMailList, either "All" or "SpecificTime", and TeeTimeListChange shows or hides the
 * time inputs to match. OnSendEmail converts the rich text body from XAML to HTML and checks the
 * time range, the subject and the body. It then posts the club ID, the date, the optional times
 * and the subject through POSDataAccess.SendNotificationMail. When a 200 response carries a
 * Status, the popup shows an alert and closes whether or not mail was sent. The date is copied
 * from ReserveTeeViewModel when the popup is built.
 */
using log4net;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    [Export(typeof(SendEmailPopUpViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SendEmailPopUpViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Kept so the response callback can close the popup after it shows its alert.
        /// </summary>
        SendEmailPopUpView sendEmailPopUp;
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SendEmailCommand { get; set; }
        public ICommand TeeTimeTieFrameChangeCommand { get; set; }

        /// <summary>
        /// Not assigned in this class; it starts null unless set from outside.
        /// </summary>
        public List<SettingsSection> Sections { get; set; }

        SettingsSection selectedSection;
        public SettingsSection SelectedSection
        {
            get { return selectedSection; }
            set
            {
                selectedSection = value;
                RaisePropertyChanged(nameof(SelectedSection));
            }
        }

        string aboutCourseEmailXaml;
        public string AboutCourseEmailXaml
        {
            get { return aboutCourseEmailXaml; }
            set
            {
                aboutCourseEmailXaml = value;
                RaisePropertyChanged(nameof(AboutCourseEmailXaml));
            }
        }

        string aboutCourseEmail;
        public string AboutCourseEmail
        {
            get { return aboutCourseEmail; }
            set
            {
                aboutCourseEmail = value;
                RaisePropertyChanged(nameof(AboutCourseEmail));
            }
        }

        string subjectText;
        public string SubjectText
        {
            get { return subjectText; }
            set
            {
                subjectText = value;
                RaisePropertyChanged(nameof(SubjectText));
            }
        }

        /// <summary>
        /// Set to true in InitCommand and again before each body conversion in
        /// LoadCourseInformationText.
        /// </summary>
        bool isToUpdateBindingOfAboutEmail;
        public bool IsToUpdateBindingOfAboutEmail
        {
            get { return isToUpdateBindingOfAboutEmail; }
            set
            {
                isToUpdateBindingOfAboutEmail = value;
                RaisePropertyChanged(nameof(IsToUpdateBindingOfAboutEmail));
            }
        }

        string modalTitle;
        public string ModalTitle
        {
            get { return modalTitle; }
            set
            {
                modalTitle = value;
                RaisePropertyChanged(nameof(ModalTitle));
            }
        }
        public ObservableCollection<string> SendMailList { get; set; }

        string selectedSendMailList;
        public string SelectedSendMailList
        {
            get { return selectedSendMailList; }
            set
            {
                selectedSendMailList = value;
                RaisePropertyChanged(nameof(SelectedSendMailList));
            }
        }

        bool isViewSendMailFromToText;
        public bool IsViewSendMailFromToText
        {
            get { return isViewSendMailFromToText; }
            set
            {
                isViewSendMailFromToText = value;
                RaisePropertyChanged(nameof(IsViewSendMailFromToText));
            }
        }

        bool isViewFromToSelectedDate;
        public bool IsViewFromToSelectedDate
        {
            get { return isViewFromToSelectedDate; }
            set
            {
                isViewFromToSelectedDate = value;
                RaisePropertyChanged(nameof(IsViewFromToSelectedDate));
            }
        }

        /// <summary>
        /// Stays null in "All" mode. In "SpecificTime" mode it becomes the lower bound sent with
        /// the request.
        /// </summary>
        TimeSpan? _StartTime;
        public TimeSpan? StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value;
                RaisePropertyChanged(nameof(StartTime));
            }
        }

        TimeSpan? _EndTime;
        public TimeSpan? EndTime
        {
            get { return _EndTime; }
            set { _EndTime = value;
                RaisePropertyChanged(nameof(EndTime));
            }
        }

        DateTime selectedDate;
        public DateTime SelectedDate
        {
            get { return selectedDate; }
            set
            {
                selectedDate = value;
                RaisePropertyChanged(nameof(SelectedDate));
            }
        }

        /// <summary>
        /// SelectedDate is copied once here, so later date changes in the reserve tee view do not
        /// reach this popup.
        /// </summary>
        [ImportingConstructor]
        public SendEmailPopUpViewModel(SendEmailPopUpView sendEmailPopUpView, ReserveTeeViewModel reserveTeeViewModel)
        {
            InitCommand();

            sendEmailPopUp = sendEmailPopUpView;

            SelectedDate = reserveTeeViewModel.SelectedDate;
        }

        void InitCommand()
        {
            _ = ApplicationData.Instance.SelectedCourse;

            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SendEmailCommand = new DelegateCommand(OnSendEmail);
            TeeTimeTieFrameChangeCommand = new DelegateCommand(TeeTimeListChange);
            IsToUpdateBindingOfAboutEmail = true;
            ModalTitle = "Send Email";
            // Has to run before the default below, because it creates SendMailList; indexing an
            // unset list would throw.
            LoadPayrollPeriod();
            // With no mode chosen yet, the first entry ("All") becomes the default, so both times
            // are cleared on send unless the user switches.
            if (SelectedSendMailList == null || SelectedSendMailList== "")
            {
                SelectedSendMailList = SendMailList[0];
            }
           
        }
        /// <summary>
        /// Stores the HTML form of the XAML body in AboutCourseEmail.
        /// </summary>
        void LoadCourseInformationText()
        {
            IsToUpdateBindingOfAboutEmail = true;
            AboutCourseEmail = ConvertToHtml(AboutCourseEmailXaml);
        }
        /// <summary>
        /// A blank input is returned unchanged, which may be null. A converter exception is written
        /// to the console and an empty string is returned.
        /// </summary>
        static string ConvertToXaml(string html)
        {
            string xaml = string.Empty;

            // if value is not passed then just return same
            if (string.IsNullOrWhiteSpace(html))
            {
                return html;
            }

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

        /// <summary>
        /// Same contract as ConvertToXaml in the other direction: blank input is passed back as is,
        /// and a conversion failure gives an empty string.
        /// </summary>
        private static string ConvertToHtml(string xaml)
        {
            string html = string.Empty;

            // if value is not passed then just return same
            if (string.IsNullOrWhiteSpace(xaml))
            {
                return xaml;
            }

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

        void OnSendEmail()
        {
            string AboutCourseHtml = string.Empty;
            LoadCourseInformationText();
            // The result is trimmed so that a body of only whitespace counts as empty in the check
            // further down.
            AboutCourseHtml = ConvertToHtml(AboutCourseEmailXaml);
            if (AboutCourseHtml != null)
            {
                AboutCourseHtml = AboutCourseHtml.Trim();
            }
            // "All" sends null times, so the server is not given a time window.
            if (SelectedSendMailList == "All")
            {
                StartTime = null;
                EndTime = null;
            }
            else if (SelectedSendMailList == "SpecificTime")
            {

                // Rejects the case with no times at all. If only one time is set, neither check
                // fires and the request is sent with the other left null.
                if(StartTime == null && EndTime==null)
                {
                    MessageBox.Show("Please Enter Start Time and End Time..!");
                    return;
                }
                else if (StartTime != null && EndTime != null)
                {
                    // Equal times are rejected as well: 10:00 to 10:00, or 10:00 to 09:30, both
                    // stop here.
                    if (EndTime<=StartTime)
                    {
                        MessageBox.Show("To Time should be greater than From Time....!!");
                        return;
                    }
                 }

                StartTime = StartTime;
                EndTime = EndTime;
                
            }
            // The subject is checked only after the time checks, so time errors are reported
            // first.
            if (String.IsNullOrEmpty(SubjectText))
            {
                MessageBox.Show("Please Enter Subject..!");
                return;
            }

            // An empty body needs confirmation. OK replaces it with a minimal HTML document so the
            // request still carries markup, and Cancel aborts the send.
            if (string.IsNullOrEmpty(AboutCourseHtml))
            {
                if (MessageBox.Show("Send this message without a text in the body?", "Fenvoria", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk)==MessageBoxResult.OK)
                {
                    AboutCourseHtml = "<HTML>" + "<BODY>" + "<P></P>" + "</BODY>" + "</HTML>";
                }
                else
                {
                    return;
                    
                }
            }
            
            // BookingDate uses the invariant culture, so the "/" separators stay as written
            // whatever the machine culture is.
            POSDataAccess.SendNotificationMail(new
            {
                ClubID = ApplicationData.Instance.SelectedCourse.ID,
                BookingDate = SelectedDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture),

                Comment = AboutCourseHtml,
                StartTime = StartTime,
                EndTime = EndTime,
                SubjectText = SubjectText
            }, response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (response.StatusCode == HttpStatusCode.OK)
                {
                    // If the 200 response body deserialises to null, the callback returns with no
                    // alert and the popup stays open.
                    var jsonContainer = JsonConvert.DeserializeObject<JContainer>(response.Content);
                    if (jsonContainer == null)
                        return;

                    // Read before dispatching, so the UI callback only needs this boolean.
                    var status = (bool)jsonContainer["Status"];
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (status)
                        {
                            
                            AlertManager.ShowAlert("Mail Sent");
                            sendEmailPopUp.Close();
                            
                        }
                        else
                        {

                            // A failed status gets a message that depends on whether both times
                            // were sent. The popup closes in either case.
                            if (StartTime != null && EndTime != null)
                            {
                                AlertManager.ShowAlert("No Booking found for selected time....!!");
                                sendEmailPopUp.Close();
                                
                            }
                            else
                            {
                                AlertManager.ShowAlert("No booking found");
                                sendEmailPopUp.Close();
                                

                            }

                        }
                    }));

                }
                else
                {
                    // Non-401, non-200 responses leave the popup open.
                    HandleUnprocessableResponseErrorMessage();
                }
            });
        }

        public void OnImportsSatisfied()
        {
        }

        /// <summary>
        /// Builds the two mode strings. OnSendEmail and TeeTimeListChange compare against this
        /// exact text, so renaming one means changing those comparisons too.
        /// </summary>
        public void LoadPayrollPeriod()
        {
            SendMailList = new ObservableCollection<string>();
            SendMailList.Add("All");
            SendMailList.Add("SpecificTime");

        }

        /// <summary>
        /// Two independent checks. A value other than the two modes leaves the visibility flags as
        /// they were.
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
    }
}
