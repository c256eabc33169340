/*
 * Shows, per channel partner, whether a rack rate or a class rule is available to it, and lets one
 * row at a time be edited and saved. The constructor keeps the rate and rule, creates the commands
 * and loads at once. OnLoad turns the rate and rule into the two ids that both the fetch and the
 * save use. A successful save reloads the list from the stored rate and rule.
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
    /// It is normally built with its constructor, which takes a rate and a class rule.
    /// </summary>
    [Export(typeof(ChannelPartnerRateAvailabilityPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ChannelPartnerRateAvailabilityPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Kept so that SavePartner can repeat the load with the same arguments the constructor
        /// received.
        /// </summary>
        private RACKRate rACKRate;
        private ClassRuleInfo classRuleInfo;
        /// <summary>
        /// OnLoad assigns only one of these ids and the other stays 0; both are sent on fetch and
        /// on save.
        /// </summary>
        private long rackRateId;
        private long classRuleId;

        /// <summary>
        /// Required by IPartImportsSatisfiedNotification; it does nothing, because all setup
        /// happens in the constructor.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }

        public ICommand EditPartnerCommand { get; }
        public ICommand CancelEditPartnerCommand { get; }

        public ICommand SavePartnerCommand { get; }

        public ObservableCollection<ChannelPartnerRateAvailability> ChannelPartnerRateAvailabilityList
        {
            get => GetPropertyValue<ObservableCollection<ChannelPartnerRateAvailability>>();
            set => SetPropertyValue(value);
        }

        public ChannelPartnerRateAvailabilityPopupViewModel(RACKRate rACKRate,ClassRuleInfo classRuleInfo)
        {
            this.rACKRate = rACKRate;
            this.classRuleInfo = classRuleInfo;

            EditPartnerCommand = new DelegateCommand<ChannelPartnerRateAvailability>(EditPartner);
            CancelEditPartnerCommand = new DelegateCommand<ChannelPartnerRateAvailability>(CancelEditPartner);
            SavePartnerCommand = new DelegateCommand<ChannelPartnerRateAvailability>(SavePartner);

            OnLoad(rACKRate,classRuleInfo);
        }

        /// <summary>
        /// The rate takes priority: when it is a RACKRate only rackRateId is set, and classRuleId
        /// is set only when the rate argument is not one, such as null. For example, (null, a rule
        /// with ID 7) gives rackRateId 0 and classRuleId 7. The parameters are object-typed and
        /// hide the fields of the same name.
        /// </summary>
        private void OnLoad(object rACKRate, object classRuleInfo)
        {
            if (rACKRate is RACKRate)
            {
                this.rackRateId = ((RACKRate)rACKRate).ID;
            }
            else if (classRuleInfo is ClassRuleInfo)
            {
                this.classRuleId = ((ClassRuleInfo)classRuleInfo).ID;
            }

            POSDataAccess.GetChannelPartnerRateAvailability(rackRateId, classRuleId, (xx =>
            {
                // The list is replaced only on an OK status with a success body; otherwise the
                // earlier list stays.
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<ChannelPartnerRateAvailabilityResponse>(xx.Content);

                    if (response.Status == (long)ResponseStatus.Success)
                    {
                        this.ChannelPartnerRateAvailabilityList = new ObservableCollection<ChannelPartnerRateAvailability>(response.Record);
                    }
                }
            }));

        }

        /// <summary>
        /// Edit and cancel change only the row's flag; no server call happens until save.
        /// </summary>
        private void EditPartner(ChannelPartnerRateAvailability obj)
        {
            obj.IsEditMode = true;
        }

        private void CancelEditPartner(ChannelPartnerRateAvailability obj)
        {
            obj.IsEditMode = false;
        }

        private void SavePartner(ChannelPartnerRateAvailability obj)
        {
            // Sends both ids, one of which is normally 0, with a single-item list built from the
            // row, so each save updates one partner.
            POSDataAccess.UpdatePartner(new { RackRateId = rackRateId, ClassRuleId = classRuleId, AvailabilityList = new List<AvailabilityList>()
            { new AvailabilityList()
                {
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
                        var response = JsonConvert.DeserializeObject<ChannelPartnerRateAvailabilityResponse>(xx.Content);

                        if (response.Status == (long)ResponseStatus.Success)
                        {
                            // Reloads with the stored constructor arguments, which yield the same
                            // ids, so the list refreshes for the same rate or rule.
                            OnLoad(rACKRate,classRuleInfo);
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
                    // Statuses other than 401 and 200 go to the shared unprocessable-response
                    // handler.
                    HandleUnprocessableResponseErrorMessage(true);
                }
            }));
        }
    }
}
