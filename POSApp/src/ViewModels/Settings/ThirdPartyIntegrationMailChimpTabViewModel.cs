/*
 * Backs a MailChimp settings tab. On load it fetches the selected course's club account and fills
 * the API key, sender and default list and category fields. The save command posts those fields
 * back, two sync commands ask the server to push customers or customer groups to MailChimp, and
 * two search commands open a modal picker to choose a list id and then a category id. Server calls
 * go through POSDataAccess with a callback that reads StatusCode, Content and ErrorMessage, and UI
 * work in those callbacks is sent through the application dispatcher. Each operation needs
 * ApplicationData.Instance.SelectedCourse and returns early when it is null.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Printing;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using POSApp.Models;
using POSApp.DialogWindows;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using System.Collections.Generic;
using System.Windows.Controls;
using WebSocketSharp;

namespace POSApp.ViewModels.Settings
{
  [Export(typeof(ThirdPartyIntegrationMailChimpTabViewModel))]
  [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
  public class ThirdPartyIntegrationMailChimpTabViewModel : ViewModelBase, IPartImportsSatisfiedNotification
  {

    #region Declarations
    long clubId;
    string apiKey;
    /// <summary>
    /// Starts true, and nothing in this class changes it.
    /// </summary>
    bool isControlEnabled = true;
    bool isBusy;

    /// <summary>
    /// These enable flags start true so the buttons are usable before any call; each one is cleared
    /// while its request runs and set again in the callback.
    /// </summary>
    bool isSaveEnable = true;
    bool isSyncCustomerGroupsEnable = true;
    bool isSyncCustomersEnable = true;

    string defaultSenderName;
    string defaultSenderEmail;
    /// <summary>
    /// List and category ids come either from the server record on load or from the picker dialogs;
    /// the category picker requires a list id first.
    /// </summary>
    string defaultMailChimpListId;
    string defaultMailChimpGroupCategoryId;

    #endregion

    #region Imports
    [Import]
    public IRegionManager RegionManager { get; set; }

    [Import]
    public IServiceLocator ServiceLocator { get; set; }

    [Import]
    public IEventAggregator EventAggregator { get; set; }
    #endregion

    #region Commands

    public ICommand SaveAPIKeyCommand { get; set; }
    public ICommand ViewLoadedCommand { get; set; }
    public ICommand SyncCustomersKeyCommand { get; set; }
    public ICommand SyncCustomerGroupsCommand { get; set; }
    public ICommand SearchMailChimpListIdCommand { get; set; }
    public ICommand SearchMailChimpGroupCategoryIdCommand { get; set; }
    #endregion

    #region Properties
    public string APIKey
    {
      get
      {
        return apiKey;
      }
      set
      {
        apiKey = value;
        RaisePropertyChanged("APIKey");
      }
    }


    public bool IsControlsEnabled
    {
      get
      {
        return isControlEnabled;
      }
      set
      {
        isControlEnabled = value;
        RaisePropertyChanged("IsControlsEnabled");
      }
    }


    public bool IsBusy
    {
      get { return isBusy; }
      set { isBusy = value; RaisePropertyChanged("IsBusy"); }
    }

    public bool IsSaveEnable
    {
      get { return isSaveEnable; }
      set { isSaveEnable = value; RaisePropertyChanged("IsSaveEnable"); }
    }

    public bool IsSyncCustomerGroupsEnable
    {
      get { return isSyncCustomerGroupsEnable; }
      set { isSyncCustomerGroupsEnable = value; RaisePropertyChanged("IsSyncCustomerGroupsEnable"); }
    }

    public bool IsSyncCustomersEnable
    {
      get { return isSyncCustomersEnable; }
      set { isSyncCustomersEnable = value; RaisePropertyChanged("IsSyncCustomersEnable"); }
    }

    public string DefaultSenderName { get { return defaultSenderName; } set { defaultSenderName = value; RaisePropertyChanged("DefaultSenderName"); } }
    public string DefaultSenderEmail { get { return defaultSenderEmail; } set { defaultSenderEmail = value; RaisePropertyChanged("DefaultSenderEmail"); } }
    public string DefaultMailChimpListId { get { return defaultMailChimpListId; } set { defaultMailChimpListId = value; RaisePropertyChanged("DefaultMailChimpListId"); } }
    public string DefaultMailChimpGroupCategoryId { get { return defaultMailChimpGroupCategoryId; } set { defaultMailChimpGroupCategoryId = value; RaisePropertyChanged("DefaultMailChimpGroupCategoryId"); } }

    #endregion

    #region Constructor

    /// <summary>
    /// The attribute only marks the parameterless constructor for MEF; property imports are
    /// assigned after construction, so they cannot be used in here.
    /// </summary>
    [ImportingConstructor]
    public ThirdPartyIntegrationMailChimpTabViewModel()
    {
      ViewLoadedCommand = new DelegateCommand(ViewLoaded);
      SaveAPIKeyCommand = new DelegateCommand(SaveAPIKey);
      SyncCustomersKeyCommand = new DelegateCommand(OnSyncCustomers);
      SyncCustomerGroupsCommand = new DelegateCommand(OnSyncCustomerGroups);
      SearchMailChimpListIdCommand = new DelegateCommand(OnSearchMailChimpListId);
      SearchMailChimpGroupCategoryIdCommand = new DelegateCommand(OnSearchMailChimpGroupCategoryId);
    }

    #endregion

    #region Methods

    /// <summary>
    /// IsBusy is raised before the fetch and cleared inside the fetch callback.
    /// </summary>
    private void ViewLoaded()
    {
      IsBusy = true;
      GetMailChimpAccountByClubId();
    }

    private void OnSyncCustomers()
    {
      IsSyncCustomersEnable = false;
      IsBusy = true;
      var club = ApplicationData.Instance.SelectedCourse;
      if (club == null)
        return;
      // The callback clears IsBusy whatever the status; on OK it shows the server's message for
      // 2000 ms on the UI thread and then re-enables the button, and on any other status it
      // re-enables the button with no message.
      POSDataAccess.SyncCustomersWithMailChimp(club.Club.ClubId, xx =>
      {
        IsBusy = false;
        if (xx.StatusCode == HttpStatusCode.OK)
        {
          Application.Current.Dispatcher.BeginInvoke(new Action(() =>
          {
            // Expects a JSON object body with a top-level Message token, and shows that token's
            // value as text.
            AlertManager.ShowAlert(((JObject)JObject.Parse(xx.Content)).SelectToken("Message").Value<JValue>().ToString(), duration: 2000);
            IsSyncCustomersEnable = true;
          }));
        }
        else
        {
          IsSyncCustomersEnable = true;
        }
      });
    }
    private void OnSyncCustomerGroups()
    {
      IsSyncCustomerGroupsEnable = false;
      IsBusy = true;
      var club = ApplicationData.Instance.SelectedCourse;
      if (club == null) 
        return;
      // Same pattern as the customer sync, for customer groups; only the endpoint and the enable
      // flag differ.
      POSDataAccess.SyncCustomerGroupsWithMailChimp(club.Club.ClubId, xx =>
      {
        IsBusy = false;
        if (xx.StatusCode == HttpStatusCode.OK)
        {
          Application.Current.Dispatcher.BeginInvoke(new Action(() =>
          {
            AlertManager.ShowAlert(((JObject)JObject.Parse(xx.Content)).SelectToken("Message").Value<JValue>().ToString(), duration: 2000);

            IsSyncCustomerGroupsEnable = true;
          }));
        }
        else
        {
          IsSyncCustomerGroupsEnable = true;
        }
      });
    }
    /// <summary>
    /// Sends all five account fields in one anonymous object; with no selected course nothing is
    /// sent.
    /// </summary>
    private void SaveAPIKey()
    {
      var club = ApplicationData.Instance.SelectedCourse;
      if (club == null)
        return;
      IsSaveEnable = false;
      IsBusy = true;
      POSDataAccess.SaveMailChimpAccount(new
      {
        ClubId = club.Club.ClubId,
        APIKey = APIKey,
        DefaultSenderName = DefaultSenderName,
        DefaultSenderEmail = DefaultSenderEmail,
        DefaultMailChimpListId = DefaultMailChimpListId,
        DefaultMailChimpGroupCategoryId = DefaultMailChimpGroupCategoryId
      }, xx =>
      {
        IsBusy = false;
        // A 401 logs the user out through the base class, and the save button is then re-enabled.
        if (xx.StatusCode == HttpStatusCode.Unauthorized)
        {
          LogoutonUnAuthorizedAccess();
          IsSaveEnable = true;
        }
        else
          if (xx.StatusCode == HttpStatusCode.OK)
        {
          // An OK response still carries an application status: 1 means the save succeeded and its
          // Message appears as a short alert; any other value shows Message in a message box.
          MailChimpResponse responseBody = JsonConvert.DeserializeObject<MailChimpResponse>(xx.Content);
          if (responseBody.Status == 1)
          {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
              AlertManager.ShowAlert(responseBody.Message, duration: 2000);
              IsSaveEnable = true;
            }));

          }
          else
          {
            MessageBox.Show(responseBody.Message);
            IsSaveEnable = true;
          }
        }
        else
        {
          // Non-OK, non-401 responses show ErrorMessage in a Telerik alert on the UI thread.
          Application.Current.Dispatcher.BeginInvoke(new Action(() =>
          {
            RadWindow.Alert(xx.ErrorMessage);
          }));
          IsSaveEnable = true;
        }
      });
    }
    private void GetMailChimpAccountByClubId()
    {
      var club = ApplicationData.Instance.SelectedCourse;
      if (club == null) 
        return;
      // Only a status-1 response with a non-null Record overwrites the five fields; a status-1
      // response without a Record leaves the fields as they were.
      POSDataAccess.GetMailChimbAccountByClubId(club.Club.ClubId, xx =>
      {
        IsBusy = false;
        if (xx.StatusCode == HttpStatusCode.OK)
        {
          MailChimpResponse responseBody = JsonConvert.DeserializeObject<MailChimpResponse>(xx.Content);
          if (responseBody.Status == 1)
          {
            if (responseBody.Record != null)
            {
              APIKey = responseBody.Record?.APIKey;
              DefaultSenderEmail = responseBody.Record?.DefaultSenderEmail;
              DefaultSenderName = responseBody.Record?.DefaultSenderName;
              DefaultMailChimpListId = responseBody.Record?.DefaultMailChimpListId;
              DefaultMailChimpGroupCategoryId = responseBody.Record?.DefaultMailChimpGroupCategoryId;
            }
          }
          else
          {
            // Other application statuses show the server's Message, while failed HTTP responses
            // below use ErrorMessage.
            MessageBox.Show(responseBody.Message);
          }
        }
        else
        {
          Application.Current.Dispatcher.BeginInvoke(new Action(() =>
          {
            RadWindow.Alert(xx.ErrorMessage);
          }));
        }
      });
    }

    private void OnSearchMailChimpListId()
    {
      // The picker gets the club id, API key and sender email; without an API key the user is
      // asked to enter one and no dialog opens.
      if(APIKey != null)
      {
        var data = new MailChimpModel();
        var club = ApplicationData.Instance.SelectedCourse;
        if (club == null)
          return;
        data.ClubId = club.Club.ClubId;
        data.APIKey = APIKey;
        data.DefaultSenderEmail = DefaultSenderEmail;

        // The first argument is false here and true in the category search, which also sends
        // ListId; the dialog decides what each value shows.
        SelectListNCategoryMailchimp selectWin = new SelectListNCategoryMailchimp(false, data);
        selectWin.Owner = Application.Current.MainWindow;
        selectWin.ShowDialog();
        // ShowDialog blocks until the picker closes, and a null Selected keeps the current list
        // id.
        if (selectWin.Selected != null)
        {
          DefaultMailChimpListId = selectWin.Selected;
        }
      }
      else
      {
        MessageBox.Show("Enter a vaild APIKey");
      }
    }
    private void OnSearchMailChimpGroupCategoryId()
    {
      // A category can only be searched once a list id is set, because the picker's model carries
      // ListId.
      if (DefaultMailChimpListId != null)
      {
        var data = new MailChimpModel();
        var club = ApplicationData.Instance.SelectedCourse;
        if (club == null)
          return;
        data.ClubId = club.Club.ClubId;
        data.APIKey = APIKey;
        data.DefaultSenderEmail = DefaultSenderEmail;
        data.ListId = DefaultMailChimpListId;

        SelectListNCategoryMailchimp selectWin = new SelectListNCategoryMailchimp(true, data);
        selectWin.Owner = Application.Current.MainWindow;
        selectWin.ShowDialog();
        if (selectWin.Selected != null)
        {
          DefaultMailChimpGroupCategoryId = selectWin.Selected;
        }
      }
      else
      {
        MessageBox.Show("Please select List Id before selecting category");
      }
    }
    #endregion

    /// <summary>
    /// Required by IPartImportsSatisfiedNotification; MEF calls it after imports are set, and it
    /// does no work.
    /// </summary>
    public void OnImportsSatisfied()  //no need to do anything at current moment
    {

    }
  }


}
