/*
 * Sends edits and deletions of a customer's membership flags to the web API and mirrors the
 * server's reply in the local MembershipFlagList. Both methods fill a MembershipFlagRequestBody
 * with the flag's ID, the security token, club ID, user ID and Token, build the base URL from
 * settings, and POST it as JSON through RestSharp's callback-based ExecuteAsync. The callback
 * checks the HTTP status first: Unauthorized logs the user out, OK is parsed on the UI dispatcher,
 * and any other status shows a generic message. Deletion first awaits a confirmation dialog and
 * sends nothing unless the answer is Yes.
 */
#region Using Directive

using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.ViewModels.CRM;
using POSApp.ViewModels.Members;
using POSApp.Views.CRM;
using POSLink;
using RestSharp;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Views;
using POSApp.Views.CRM;
using POSLink;
using RestSharp;
using DataFormat = RestSharp.DataFormat;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using DialogResult = System.Windows.Forms.DialogResult;

#endregion Using Directive

namespace POSApp.ViewModels.CRM
{
    public partial class AddCustomerPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
                          #region Property

        /// <summary>
        /// Posts the flag's current field values as an update, then copies the fields the server
        /// returns back onto the matching list entry. It returns as soon as the request is queued;
        /// all result handling happens in the callback.
        /// </summary>
        public void EditMemberFlag(GF_CustomerMembershipFlag flagobj)
        {
            try
            {
                // Cleared again in each of the callback's three branches, so the busy state covers
                // the whole round trip rather than just this method.
                this.IsBusy = true;
                
                MembershipFlagRequestBody membershipFlagRequestBody = new MembershipFlagRequestBody();
                membershipFlagRequestBody.Primarykeyid = flagobj.ID;
                membershipFlagRequestBody.SecurityToken = SettingProvider.Settings.POSSetting.SecurityToken;
                // The same club setting fills both ClubID and UserClubID. A value that cannot be
                // converted to an int throws here and ends in the catch before any request is
                // sent.
                membershipFlagRequestBody.ClubID = Convert.ToInt32(SettingProvider.Settings.ClubAreaSetting.ClubId);
                membershipFlagRequestBody.UserClubID = Convert.ToInt32(SettingProvider.Settings.ClubAreaSetting.ClubId);
                membershipFlagRequestBody.UserID = Convert.ToInt32(SettingProvider.Settings.LoginUserDetail.UserInfo.UserID);

                membershipFlagRequestBody.Token = Token;
                membershipFlagRequestBody.FlagTypeID = flagobj.FlagTypeID;
                membershipFlagRequestBody.FlagNote = flagobj.FlagNote;
                membershipFlagRequestBody.CreatedDate = flagobj.CreatedDate;
                membershipFlagRequestBody.Status = flagobj.Status;
                membershipFlagRequestBody.CreatedBy = flagobj.CreatedBy;
                membershipFlagRequestBody.ModifiedDate = flagobj.ModifiedDate;
                membershipFlagRequestBody.ModifiedBy = flagobj.ModifiedBy;

                IRestClient RestClient = new RestClient();

                Uri address = new Uri(SettingProvider.Settings.POSSetting.BaseUrl);
                // For a loopback address the WebApiPort setting is joined onto the base URL as
                // plain text with no separator added, so the setting itself has to supply whatever
                // the URL needs; other hosts use the base URL unchanged.
                if (!address.IsLoopback)
                {
                    RestClient.BaseUrl = new Uri(SettingProvider.Settings.POSSetting.BaseUrl);
                }
                else
                {
                    RestClient.BaseUrl = new Uri(SettingProvider.Settings.POSSetting.BaseUrl + SettingProvider.Settings.POSSetting.WebApiPort);
                }
                // A new client and an empty cookie container are created for each call, so no
                // cookies carry over from earlier requests.
                RestClient.CookieContainer = new CookieContainer();

                RestRequest service = new RestRequest(POSApp.Providers.ServiceResources.UpdateCustomerMemberFlag, Method.POST);
                service.RequestFormat = DataFormat.Json;
                // The body is serialized by hand and added as a raw request-body parameter whose
                // name is the content type, which is how this RestSharp style sets the JSON
                // payload.
                service.AddParameter("application/json; charset=utf-8", JsonConvert.SerializeObject(membershipFlagRequestBody), ParameterType.RequestBody);
                // The callback runs on a worker thread after the response arrives, which is why
                // the OK branch hands its work to the application dispatcher before touching bound
                // properties or showing UI.
                RestClient.ExecuteAsync(service, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        this.IsBusy = false;
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            this.IsBusy = false;
                            MembershipFlagResponseBody result = JsonConvert.DeserializeObject<MembershipFlagResponseBody>(xx.Content);
                            // A Status of 1 in the response body is treated as success; any other
                            // value shows the server's message through HandleResponseMessage and
                            // leaves the list untouched.
                            if (result.Status == 1)
                            {
                                // ResetAll runs before the message box, so it runs whether or not
                                // the local entry is later updated.
                                ResetAll();
                                DialogResult msgResult = System.Windows.Forms.MessageBox.Show(result.Message);
                                // A text-only WinForms message box has a single OK button, so the
                                // update below normally runs once the user closes it.
                                if (DialogResult.OK == msgResult)
                                {
                                    if (result.Record != null)
                                    {
                                        // The returned Record is searched for the flag with the
                                        // same ID that was sent, and the entry in
                                        // MembershipFlagList with that ID receives the new values.
                                        var updatedFlag = result.Record.Where(x => x.ID == flagobj.ID).FirstOrDefault();
                                        var existing = MembershipFlagList.Where(x => x.ID == updatedFlag.ID).FirstOrDefault();
                                        existing.CreatedDate = updatedFlag.CreatedDate;
                                        existing.FlagNote = updatedFlag.FlagNote;
                                        // The flag type is mapped back to an object from FlagTypes
                                        // by ID, so the list shows the same type instance the
                                        // selector offers; no match gives null.
                                        existing.SelectedFlagType = FlagTypes.Where(x => x.ID == updatedFlag.FlagTypeID).FirstOrDefault();
                                        existing.Status = updatedFlag.Status;

                                        existing.CreatedBy = updatedFlag.CreatedBy;
                                        existing.ModifiedDate = updatedFlag.ModifiedDate;
                                        existing.ModifiedBy = updatedFlag.ModifiedBy;
                                        // Leaving edit mode makes the row show its saved values
                                        // once the server has confirmed them.
                                        existing.IsEditMode = false;
                                    }
                                }
                            }
                            else
                            {
                                HandleResponseMessage(result.Message, null);
                            }
                        }));
                    }
                    else
                    {
                        // Any status other than OK or Unauthorized, including a failed connection,
                        // ends up here with a fixed message instead of the server's text.
                        this.IsBusy = false;
                        HandleResponseMessage("Something went wrong", null);
                    }
                });
            }
            catch (Exception ex)
            {
                // This catch covers building and sending the request only; the response callback
                // runs later, outside this try block.
                ProcessException(ex);
            }
        }

        /// <summary>
        /// Asks for confirmation, posts the flag ID to the delete endpoint and, if the server
        /// confirms, removes the entry from MembershipFlagList. Being async void, the caller cannot
        /// await it, and the try block handles its exceptions.
        /// </summary>
        public async void DeleteMemberFlag(GF_CustomerMembershipFlag flagobj)
        {
            try
            {
                
                // The request body is built before the dialog opens, so a bad club or user setting
                // fails here without asking the user anything.
                MembershipFlagRequestBody membershipFlagRequestBody = new MembershipFlagRequestBody();
                membershipFlagRequestBody.Primarykeyid = flagobj.ID;
                membershipFlagRequestBody.SecurityToken = SettingProvider.Settings.POSSetting.SecurityToken;
                membershipFlagRequestBody.ClubID = Convert.ToInt32(SettingProvider.Settings.ClubAreaSetting.ClubId);
                membershipFlagRequestBody.UserClubID = Convert.ToInt32(SettingProvider.Settings.ClubAreaSetting.ClubId);
                membershipFlagRequestBody.UserID = Convert.ToInt32(SettingProvider.Settings.LoginUserDetail.UserInfo.UserID);

                membershipFlagRequestBody.Token = Token;
                
                // Awaiting the dialog keeps the UI responsive; execution resumes here once the
                // user answers.
                MessageBoxDialogResult dialogResult = await TelerikMessageBox.ConfirmationDeleteAsync("");
                // A null result or any answer other than Yes ends the method without contacting
                // the server.
                if (dialogResult != null)
                {
                    if (DialogResult.Yes == dialogResult.DialogResult)
                    {
                        IRestClient RestClient = new RestClient();

                        Uri address = new Uri(SettingProvider.Settings.POSSetting.BaseUrl);
                        if (!address.IsLoopback)
                        {
                            RestClient.BaseUrl = new Uri(SettingProvider.Settings.POSSetting.BaseUrl);
                        }
                        else
                        {
                            RestClient.BaseUrl = new Uri(SettingProvider.Settings.POSSetting.BaseUrl + SettingProvider.Settings.POSSetting.WebApiPort);
                        }
                        RestClient.CookieContainer = new CookieContainer();

                        RestRequest service = new RestRequest(POSApp.Providers.ServiceResources.DeleteCustomerMemberFlag, Method.POST);
                        service.RequestFormat = DataFormat.Json;
                        service.AddParameter("application/json; charset=utf-8", JsonConvert.SerializeObject(membershipFlagRequestBody), ParameterType.RequestBody);
                        RestClient.ExecuteAsync(service, (xx) =>
                        {
                            if (xx.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                                this.IsBusy = false;
                                return;
                            }

                            if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                                {
                                    this.IsBusy = false;
                                    MembershipFlagResponseBody result = JsonConvert.DeserializeObject<MembershipFlagResponseBody>(xx.Content);
                                    if (result.Status == 1)
                                    {
                                        DialogResult msgResult = System.Windows.Forms.MessageBox.Show(result.Message);
                                        if (DialogResult.OK == msgResult)
                                        {
                                            // The entry is removed locally only when the response
                                            // carries a Record, even if Status is 1; it is matched
                                            // by the ID of the flag passed in, not by the returned
                                            // data.
                                            if (result.Record != null)
                                            {
                                                var existing = MembershipFlagList.Where(x => x.ID == flagobj.ID).FirstOrDefault();
                                                MembershipFlagList.Remove(existing);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        HandleResponseMessage(result.Message, null);
                                    }
                                }));
                            }
                            else
                            {
                                this.IsBusy = false;
                                HandleResponseMessage("Something went wrong", null);
                            }
                        });
                    }

                }

            }
            catch (Exception ex)
            {
                ProcessException(ex);
            }
        }
        #endregion
    }
}
