/*
 * Reuses the customer-portal popup's fields and identifier list for a member-portal section,
 * replacing only its save. The constructor copies the section into a CustomerPortalSectionlist for
 * the base class and swaps SaveCommand for Save. Save sends the section and, on a Status of 1,
 * copies the returned record back. It then refreshes the list and closes the popup on the
 * dispatcher.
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
    /// Popup view model for adding or editing one member-portal section: the customer-portal popup's
    /// fields and identifier list, saved as a member-portal section.
    /// </summary>
    [Export(typeof(AddEditMemberPortalBuilderViewModel))]
    public class AddEditMemberPortalBuilderViewModel : AddEditCustomerPortalBuilderViewModel
    {
        AddEditMemberPortalBuilder addEditMemberPortalBuilder;
        EventHandler refreshMemberPortalBuilderListEvent;

        /// <summary>
        /// A null section passes null to the base; any other section is copied field by field (Id,
        /// Identifier, Title, DisplayOrder) into a new object, so the base works on a copy.
        /// </summary>
        public AddEditMemberPortalBuilderViewModel(MemberPortalSectionlist memberPortalSectionlist, EventHandler RefreshMemberPortalBuilderListEvent, AddEditMemberPortalBuilder addEditMemberPortalBuilder)
            : base(memberPortalSectionlist == null ? null : new CustomerPortalSectionlist { Id = memberPortalSectionlist.Id, Identifier = memberPortalSectionlist.Identifier, Title = memberPortalSectionlist.Title, DisplayOrder = memberPortalSectionlist.DisplayOrder }, RefreshMemberPortalBuilderListEvent, null)
        {
            this.addEditMemberPortalBuilder = addEditMemberPortalBuilder;
            this.refreshMemberPortalBuilderListEvent = RefreshMemberPortalBuilderListEvent;
            // Assigned after the base constructor runs, so this Save replaces whatever SaveCommand
            // the base set up.
            SaveCommand = new DelegateCommand(Save);
        }

        private void Save()
        {
            if (SelectedIdentifier == null || string.IsNullOrEmpty(SelectedIdentifier.Identifier))
            {
                AlertManager.ShowAlert("Please select the Identifier");

                return;
            }

            // Title is sent as null when empty or whitespace, so "   " becomes null; DisplayOrder
            // and CustomFields are sent as held.
            POSDataAccess.UpdateMemberPortalBuilder(new
            {
                Id = ID,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Identifier = SelectedIdentifier.Identifier,
                Title = string.IsNullOrEmpty(Title) || string.IsNullOrWhiteSpace(Title) ?null: Title,
                DisplayOrder = DisplayOrder,
                CustomFields = CustomFields
            }, (Action<IRestResponse>)(xx =>
            {
                // Only Unauthorized and OK are handled; any other status ends the callback with no
                // alert.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<Models.ClubMemberPortalSectionObj>(xx.Content);
                    if (response.Status == 1)
                    {
                        // The saved id, identifier, title and display order are copied back, with
                        // DisplayOrder converted to a string, before the popup closes.
                        this.ID = response.Record.MemberPortalSectionObject.Id;
                        Identifier = response.Record.MemberPortalSectionObject.Identifier;
                        Title = response.Record.MemberPortalSectionObject.Title;
                        DisplayOrder = Convert.ToString(response.Record.MemberPortalSectionObject.DisplayOrder);
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // The list is refreshed before the popup closes.
                            refreshMemberPortalBuilderListEvent?.Invoke(this, EventArgs.Empty);
                            addEditMemberPortalBuilder.Close();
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
