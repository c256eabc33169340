using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
#if PublishAsWebServices
#else
#endif
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.Repository;
using RestSharp;
using MvvmValidation;
using Telerik.Windows.Controls;
using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels.Settings;
using POSApp.Views.CRM;
using static POSApp.Data.DataModels.ChatData;
using POSApp.Data.DataModels.Member;
using static POSApp.Data.DataModels.MembershipRecurringBilling;
using POSApp.Data.DataModels.Settings;

namespace POSApp.ViewModels.CRM
{
    public partial class AddCustomerPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        private void OnRemoveCustomerEmail(CustomerEmailList items)
        {
            EmailId = items.Id;
            try
            {
                POSDataAccess.DeleteCustomerEmails(EmailId, (response) =>
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                    }
                    else if (response.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var responseObj = JsonConvert.DeserializeObject<CustomerEmailResponseBody>(response.Content);
                            if (responseObj.Status)
                            {
                                if (AfterAddCustomerEmails != null)
                                {
                                    AfterAddCustomerEmails(Name, null);
                                }
                                LoadCustomerEmail();
                                AlertManager.ShowAlert(responseObj.Message);
                                IsBusy = false;
                            }
                        }));
                    }
                });
            }
            catch (Exception ex)
            {
                HandleResponseMessage(ex.Message);
            }
        }

        private void OnMinimumSpendRuleSaved(IRestResponse response)
        {
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                IsBusy = false;
            }
            else if (response.StatusCode == HttpStatusCode.OK)
            {
                var responseBody = JsonConvert.DeserializeObject<CustomerMinimumSpendRuleRecordResponse>(response.Content);
                var record = responseBody.Record;
                if (responseBody.Status != 1)
                {
                    IsBusy = false;
                    AlertManager.ShowAlert(responseBody.Message);
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        if (record != null)
                        {
                            foreach (var rule in MinimumSpendRulesList)
                            {
                                //Update the existing item.
                                if (rule.Id == record.Id)
                                {
                                    rule.ClassTypeID = record.ClassTypeID;
                                    rule.Title = record.Title;
                                    rule.DepartmentId = record.DepartmentId;
                                    rule.Amount = record.Amount;
                                    rule.SelectedFrequency = record.SelectedFrequency;
                                    rule.Departments = record.Departments;
                                    rule.GetSelectedDepartments = record.GetSelectedDepartments;
                                    rule.FromDate = record.FromDate;
                                    rule.ToDate = record.ToDate;
                                    rule.IsReadOnlyModeRow = true;
                                    AlertManager.ShowAlert("Minimum Spend Rule Updated Successfully");
                                }
                                //Add the new item.
                                else if (rule.Id == null)
                                {
                                    rule.Id = record.Id;
                                    rule.ClassTypeID = record.ClassTypeID;
                                    rule.Title = record.Title;
                                    rule.DepartmentId = record.DepartmentId;
                                    rule.Amount = record.Amount;
                                    rule.SelectedFrequency = record.SelectedFrequency;
                                    rule.FromDate = record.FromDate;
                                    rule.ToDate = record.ToDate;
                                    rule.Departments = record.Departments;
                                    rule.GetSelectedDepartments = record.GetSelectedDepartments;
                                    rule.IsReadOnlyModeRow = true;
                                    AlertManager.ShowAlert("Minimum Spend Rule Added Successfully");
                                }
                            }
                            LoadDepartments();
                            LoadFrequency();
                            IsBusy = false;
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }));
                }
            }
        }
    }
}
