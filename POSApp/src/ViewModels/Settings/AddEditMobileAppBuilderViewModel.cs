/*
 * Reuses the customer-portal popup's fields and identifier list for a mobile-app section,
 * replacing only its save. The constructor copies the section into a CustomerPortalSectionlist for
 * the base class and swaps SaveCommand for Save. Save sends the section and, when the reply's
 * Status is 1, copies the returned record back and closes the popup on the dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Popup view model for adding or editing one mobile-app section: the customer-portal popup's
    /// fields and identifier list, saved as a mobile-app section.
    /// </summary>
    [Export(typeof(AddEditMobileAppBuilderViewModel))]
    public class AddEditMobileAppBuilderViewModel : AddEditCustomerPortalBuilderViewModel
    {
        /// <summary>
        /// IsVisibility keeps its value in this field and raises its own change notification
        /// instead of using the base class's property store.
        /// </summary>
        private bool isVisibility;
        public bool IsVisibility
        {
            get { return isVisibility; }
            set
            {
                isVisibility = value;
                RaisePropertyChanged(nameof(IsVisibility));
            }
        }

        AddEditMobileAppBuilder addEditMobileAppBuilder;

        /// <summary>
        /// A null section passes null to the base; otherwise Id, Identifier, Title and DisplayOrder
        /// are copied into a new object. The refresh handler goes only to the base and is not kept
        /// here.
        /// </summary>
        public AddEditMobileAppBuilderViewModel(MobileAppSectionlist mobileAppSectionlist, EventHandler RefreshMobileAppBuilderListEvent, AddEditMobileAppBuilder addEditMobileAppBuilder)
            : base(mobileAppSectionlist == null ? null : new CustomerPortalSectionlist { Id = mobileAppSectionlist.Id, Identifier = mobileAppSectionlist.Identifier, Title = mobileAppSectionlist.Title, DisplayOrder = mobileAppSectionlist.DisplayOrder }, RefreshMobileAppBuilderListEvent, null)
        {
            this.addEditMobileAppBuilder = addEditMobileAppBuilder;
            // Set after the base constructor, so this Save replaces the base's command.
            SaveCommand = new DelegateCommand(Save);
        }

        private void Save()
        {
            if (SelectedIdentifier == null || string.IsNullOrEmpty(SelectedIdentifier.Identifier))
            {
                AlertManager.ShowAlert("Please select the Identifier");

                return;
            }

            // Title is sent as null when empty or whitespace, so "  " becomes null.
            POSDataAccess.UpdateMobileAppBuilder(new
            {
                Id = ID,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Identifier = SelectedIdentifier.Identifier,
                Title = string.IsNullOrEmpty(Title) || string.IsNullOrWhiteSpace(Title) ?null: Title,
                DisplayOrder = DisplayOrder,
                CustomFields = CustomFields
            }, (Action<IRestResponse>)(xx =>
            {
                // Statuses other than Unauthorized and OK end the callback with no alert.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<Models.ClubMobileAppSectionObj>(xx.Content);
                    if (response.Status == 1)
                    {
                        // The returned record's values replace the popup's, with DisplayOrder
                        // converted to a string.
                        this.ID = response.Record.MobileAppSectionObject.Id;
                        Identifier = response.Record.MobileAppSectionObject.Identifier;
                        Title = response.Record.MobileAppSectionObject.Title;
                        DisplayOrder = Convert.ToString(response.Record.MobileAppSectionObject.DisplayOrder);
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // Unlike the member-portal save, this callback closes the popup
                            // without invoking a refresh handler.
                            addEditMobileAppBuilder.Close();
                        }));                        
                    }
                    else
                    {
                        AlertManager.ShowAlert(response.Message);
                    }
                }
            }));
        }
    }
}
