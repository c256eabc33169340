/*
 * Lets the user edit the Basys account (username, password, merchant ID) of the selected course
 * and send it to the server. ViewLoadedCommand copies the course's stored BasysAccount into the
 * bound properties. SaveBasysAccountCommand posts those values with the selected club's id. It
 * disables the save button while the request runs, and each response branch turns the button back
 * on.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
  [Export(typeof (BasysTabViewModel))]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class BasysTabViewModel : ViewModelBase, IPartImportsSatisfiedNotification
  {
    long clubId;
    private string username;
    private string password;
    private string _merchantID;
    private bool isBusy;
    /// <summary>
    /// Starts true so the save button can be used before any request has been made.
    /// </summary>
    private bool isSaveEnable = true;

    [Import]
    public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }

    [Import]
    public IServiceLocator ServiceLocator { get; set; }

    [Import]
    public IEventAggregator EventAggregator { get; set; }

    public ICommand SaveBasysAccountCommand { get; set; }

    public ICommand ViewLoadedCommand { get; set; }

    public string UserName
    {
      get => this.username;
      set
      {
        this.username = value;
        this.RaisePropertyChanged("UserName");
      }
    }

    public string Password
    {
      get => this.password;
      set
      {
        this.password = value;
        this.RaisePropertyChanged("Password");
      }
    }

    public string MerchantID
    {
      get => this._merchantID;
      set
      {
        this._merchantID = value;
        this.RaisePropertyChanged("MerchantID");
      }
    }

    public bool IsBusy
    {
      get => this.isBusy;
      set
      {
        this.isBusy = value;
        this.RaisePropertyChanged("IsBusy");
      }
    }

    public bool IsSaveEnable
    {
        get => this.isSaveEnable;
        set
        {
            this.isSaveEnable = value;
            this.RaisePropertyChanged("IsSaveEnable");
        }
    }

    [ImportingConstructor]
    public BasysTabViewModel()
    {
      this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
      this.SaveBasysAccountCommand = new DelegateCommand(this.SaveBasysAccount);
    }

    /// <summary>
    /// IsBusy is set before and cleared after a synchronous LoadInfo call, so it is only true while
    /// the values are being copied.
    /// </summary>
    private void ViewLoaded()
    {
      this.IsBusy = true;
      this.LoadInfo();
      this.IsBusy = false;
    }

    /// <summary>
    /// Save is disabled and busy is set before the request. The callback clears busy, then branches
    /// on status. 401 logs out. 200 reads Status from the body: 1 shows a success alert, any other
    /// value shows the server's Message. Any other status shows a generic message.
    /// </summary>
    private void SaveBasysAccount()
    {
      this.IsSaveEnable = false;
      this.IsBusy = true;
      POSDataAccess.SaveBasysAccount(new
      {
        Username = this.UserName,
        Password = this.Password,
        MerchantId = this.MerchantID,
        ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
      }, (Action<IRestResponse>) (xx =>
      {
        this.IsBusy = false;
        if (xx.StatusCode == HttpStatusCode.Unauthorized)
        {
          this.LogoutonUnAuthorizedAccess();
          this.IsSaveEnable = true;
        }
        else
        {
          if (xx.StatusCode == HttpStatusCode.OK)
          {
            // Only Status and Message of the parsed body are used below.
            QuickBooksAccountResponse responseBody = JsonConvert.DeserializeObject<QuickBooksAccountResponse>(xx.Content);
            if (responseBody.Status == 1)
            {
              // Alerts and message boxes are queued on the application dispatcher with BeginInvoke
              // so they run on the UI thread.
              Application.Current.Dispatcher.BeginInvoke((Action) (() =>
              {
                AlertManager.ShowAlert("Basys Account Saved Successfully");
                this.IsSaveEnable = true;
              }));
              return;
            }
            Application.Current.Dispatcher.BeginInvoke((Action) (() => 
            {
              MessageBox.Show(responseBody.Message);
              this.IsSaveEnable = true;
            }));
            return;
          }
          Application.Current.Dispatcher.BeginInvoke((Action) (() => MessageBox.Show("Something went wrong")));
          this.IsSaveEnable = true;
        }
      }));
    }

    /// <summary>
    /// When the selected course has no BasysAccount, the fields keep whatever values they already
    /// hold rather than being cleared.
    /// </summary>
    private void LoadInfo()
    {
      Data.DataModels.Settings.BasysAccount basysAccount = ApplicationData.Instance.SelectedCourse.BasysAccount;
      if (basysAccount == null)
        return;
      this.UserName = basysAccount.Username;
      this.Password = basysAccount.Password;
      this.MerchantID = basysAccount.MerchantId;
    }

    /// <summary>
    /// Nothing runs once the imports are filled; the commands are created in the constructor
    /// instead.
    /// </summary>
    public void OnImportsSatisfied()
    {
    }
  }
}
