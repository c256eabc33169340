/*
 * Lists how the selected course is distributed to each channel partner and lets one row be edited
 * and saved. The view's loaded command fetches the list for
 * ApplicationData.Instance.SelectedCourse. The edit and cancel commands only toggle the row's
 * IsEditMode. The save command sends that one row to the server and, on success, fetches the whole
 * list again.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Data.Repository;
using POSApp.Models;
using log4net;
using System.Security.Cryptography;
using System.Collections.Generic;
using POSApp.Common;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared gives each import its own instance, so the list and edit state are not shared
    /// between views.
    /// </summary>
    [Export(typeof(ChannalPartnerDistributionViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ChannalPartnerDistributionViewModel : ViewModelBase
    {
        public ICommand ViewLoadedCommand { get; set; }
      
        public ICommand EditPartnerCommand { get; }
        public ICommand CancelEditPartnerCommand { get; }

        public ICommand SavePartnerCommand { get; }

        public ObservableCollection<ChannelPartnerCourseAvailability> ChannelPartnerCourseAvailabilityList
        {
            get => GetPropertyValue<ObservableCollection<ChannelPartnerCourseAvailability>>();
            set => SetPropertyValue(value);
        }

        public ChannalPartnerDistributionViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(OnLoad);
            EditPartnerCommand = new DelegateCommand<ChannelPartnerCourseAvailability>(EditPartner);
            CancelEditPartnerCommand = new DelegateCommand<ChannelPartnerCourseAvailability>(CancelEditPartner);
            SavePartnerCommand = new DelegateCommand<ChannelPartnerCourseAvailability>(SavePartner);
        }

        private void OnLoad()
        {
            // Replaces the whole collection only when the HTTP status is OK and the body reports
            // success; any other outcome leaves the current list as is.
            POSDataAccess.GetChannelPartnerCourseDistribution(ApplicationData.Instance.SelectedCourse.ID, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<ChannelPartnerCourseAvailabilityResponse>(xx.Content);
                    if (response.Status == (long)ResponseStatus.Success)
                    {
                        ChannelPartnerCourseAvailabilityList =
                            new ObservableCollection<ChannelPartnerCourseAvailability>(response.Record);
                    }
                }
            }));
        }

        /// <summary>
        /// The row arrives as the command parameter, and only its flag is set; nothing is sent to
        /// the server until SavePartner.
        /// </summary>
        private void EditPartner(ChannelPartnerCourseAvailability obj)
        {
            obj.IsEditMode = true;
        }

        /// <summary>
        /// Only clears the flag; it does not reload or revert the row's other values.
        /// </summary>
        private void CancelEditPartner(ChannelPartnerCourseAvailability obj)
        {
            obj.IsEditMode = false;
        }

        private void SavePartner(ChannelPartnerCourseAvailability obj)
        {
            // The request body names the course and carries a single-item list built from the
            // row's Availability and Partner, so one save updates one partner.
            POSDataAccess.UpdateChannelPartnerCourseDistribution(new { CourseId = ApplicationData.Instance.SelectedCourse.ID, CourseAvailabilityList = new List<CourseAvailabilityList>() { 
                new CourseAvailabilityList() {
                  Availability = obj.Availability,
                  Partner = obj.Partner
                }
            } }, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = JsonConvert.DeserializeObject<ChannelPartnerCourseAvailabilityResponse>(xx.Content);

                        // On success the list is fetched again, which replaces the edited row with
                        // server data; a failure status in the body is reported through
                        // HandleResponseMessage.
                        if (response.Status == (long)ResponseStatus.Success)
                        {
                           OnLoad();
                        }
                        else
                        {
                            HandleResponseMessage(response.Message);
                        }
                    }
));
                }

                else
                {
                    // Any status other than 401 and 200 goes to the generic unprocessable-response
                    // handler.
                    HandleUnprocessableResponseErrorMessage(true);
                }
            }));
        }
    }
}
