/*
 * Edits the sub-merchant account id stored on the selected course's club. ViewLoaded reads the
 * current club id and copies the stored id into AccountId only when that club differs from the one
 * seen last. UpdateSettings disables the controls and sends the trimmed id, with the club and user
 * ids, through DataAccess. The callback re-enables the controls and acts on the status:
 * Unauthorized logs out, OK parses the reply on the UI dispatcher and stores the returned id, and
 * any other status shows an error message.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Net;
using System.Windows;
using System.Windows.Input;
namespace POSApp.ViewModels.Settings
{
	[Export(typeof(BrainTreeSubmerchantAccountIDViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class BrainTreeSubmerchantAccountIDViewModel: ViewModelBase, IPartImportsSatisfiedNotification
	{
		private string accountId;
		/// <summary>
		/// Starts true so the inputs are usable before any update; UpdateSettings clears it while a
		/// request is outstanding.
		/// </summary>
		private bool isControlEnabled = true;
		public string AccountId
		{
			get { return accountId;}
			set { accountId=value;RaisePropertyChanged("AccountId");}
		}
		public bool IsControlsEnabled
		{
			get{return isControlEnabled;}
			set{isControlEnabled = value;RaisePropertyChanged("IsControlsEnabled");}
		}
		/// <summary>
		/// Last club id that was loaded; it starts at 0, so the first ViewLoaded loads unless the
		/// club id is itself 0.
		/// </summary>
		private long clubId;
        public ICommand UpdateSettingsCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        [Import]

        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
		
        [ImportingConstructor]
        public BrainTreeSubmerchantAccountIDViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            UpdateSettingsCommand=new DelegateCommand(UpdateSettings);
        }
        
        private void ViewLoaded()
		{
			long curClubid = ApplicationData.Instance.SelectedCourse.Club.ClubId;

			// Showing the view again for the same club skips reloading, so an edited but unsaved
			// AccountId is kept.
			if (clubId != curClubid)
			{
				clubId = curClubid;
				LoadInfo();
			}
		}
        private void LoadInfo()
		{
			this.AccountId=ApplicationData.Instance.SelectedCourse.BraintreeAccount.BTSubMerchantId;
		}
		private void UpdateSettings()
		{
			this.IsControlsEnabled=false;
			DataAccess.UpdateBrainTreeSubMerchantId(GetSettings(), delegate(RestSharp.IRestResponse x)
			{
				if (x.StatusCode == HttpStatusCode.Unauthorized)
				{
					this.IsControlsEnabled=true;
					LogoutonUnAuthorizedAccess();
					return;
				}
				if(x.StatusCode==HttpStatusCode.OK)
				{
					// Parsing the reply, changing properties and showing the message box all run
					// through the application's dispatcher.
					Application.Current.Dispatcher.BeginInvoke(new Action(delegate()
					 {	
						var response = x.FetchResponse<BTSubMerchantIdUpdateResponse>("Update BT Sub Merchant Id");
						
                     // On an OK status the controls are re-enabled here; if the response cannot
                     // be read they come back on with no message shown.
                     this.IsControlsEnabled=true;
					if(response!=null)
					{
						// The server's returned value goes onto the shared course data first, so
						// LoadInfo then shows what was saved rather than what was typed.
						ApplicationData.Instance.SelectedCourse.BraintreeAccount.BTSubMerchantId=response.Record.BTSubMerchantId;
						LoadInfo();
						MessageBox.Show("BT Sub Merchant Id Updated Successfully!", "Fenvoria");
						
					}
					}));
					
				}
				else
				{
					this.IsControlsEnabled=true;
					this.HandleUnprocessableResponseErrorMessage(true, null);
				}
			});
		}

		private BTSubMerchnatIdAccount GetSettings()
		{
			// clubId is sent as CourseID; Convert.ToInt32 throws OverflowException when the value
			// is outside the int range.
			BTSubMerchnatIdAccount account = new BTSubMerchnatIdAccount() { CourseID = Convert.ToInt32(clubId) };
			// Surrounding whitespace is dropped, so " abc " is sent as "abc"; a null id stays
			// null.
			account.BTSubMerchantId = this.AccountId!=null?AccountId.Trim():AccountId;
			
			account.UserId = Convert.ToInt32(DataAccess.GetLoggedInUser().Id);
			return account;
		}
		#region IPartImportsSatisfiedNotification Members

		public void OnImportsSatisfied()
		{
			
		}
		#endregion
	}
}
