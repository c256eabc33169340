/*
 * Backs a popup for adding or editing an iframe banner. The constructor fills the placement list,
 * copies the fields of the given banner (or of a new, empty one), keeps the popup window and binds
 * the save command. When saved, AddEditIFrameBanner builds a payload that includes the selected
 * club's id. It uses ID to choose between add and edit, sends the payload through POSDataAccess
 * and handles the HTTP response in a callback. A 401 logs the user out, and a 200 with Status 1
 * and a record closes the popup. Any other result shows a message, and each branch of the callback
 * clears IsBusy.
 */
using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using MvvmValidation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using ValidationResult = MvvmValidation.ValidationResult;

namespace POSApp.ViewModels.Settings
{
	/// <summary>
	/// Exported to MEF under its own type; the importing constructor below receives the popup
	/// window, the banner to edit and the event aggregator.
	/// </summary>
	[Export(typeof(AddBannerPopupViewModel))]
	public class AddBannerPopupViewModel : ViewModelBase
	{
		private List<string> _IFrameBannerList;
		private string _PlacementIdentifier;
		private string _BannerPopupTitle;
		private long _id;
		private string _BannerContent;
		/// <summary>
		/// Start and end of the publish window; both may be null and are sent to the server exactly
		/// as held here.
		/// </summary>
		private DateTime? _PublishStartDate;
		private DateTime? _PublishEndDate;
		private DateTime? _CreatedAt;
		private DateTime? _UpdatedAt;
		private List<string> _PlacementIdentifierList;

		private bool isBusy;
		private bool isAllDataLoaded;
		private bool isDeleted;
		/// <summary>
		/// Recomputed from ID on every save and passed to POSDataAccess to choose between creating
		/// and updating the banner.
		/// </summary>
		private bool IsAdd;

		/// <summary>
		/// The window that is closed after a successful save; closing is dispatched to the UI
		/// thread from the response callback.
		/// </summary>
		private AddBannerPopUp AddBannerPopupView;

		#region Imports

		[Import]
		public IRegionManager RegionManager { get; set; }

		[Import]
		public IServiceLocator ServiceLocator { get; set; }

		/// <summary>
		/// The constructor also assigns this from its own parameter.
		/// </summary>
		[Import]
		public IEventAggregator EventAggregator { get; set; }

		#endregion

		#region Commands

		public ICommand ViewLoadedCommand { get; set; }

		public ICommand SaveIFrameBannerCommand { get; set; }
		/// <summary>
		/// When set, it is invoked with a null sender and null args after a save succeeds, so a
		/// listener can react, for example by reloading a banner list.
		/// </summary>
		private EventHandler eventHandler { get; set; }

		public List<string> IFrameBannerList
		{
			get
			{
				return this._IFrameBannerList;
			}
			set
			{
				this._IFrameBannerList = value;
				RaisePropertyChanged(() => IFrameBannerList);
			}
		}

		public string PlacementIdentifier
		{
			get
			{
				return this._PlacementIdentifier;
			}
			set
			{
				this._PlacementIdentifier = value;
				RaisePropertyChanged(() => PlacementIdentifier);
			}
		}

	public string BannerPopupTitle
		{
			get
			{
				return this._BannerPopupTitle;
			}
			set
			{
				this._BannerPopupTitle = value;
				RaisePropertyChanged(() => BannerPopupTitle);
			}
		}

		/// <summary>
		/// Zero marks a banner that does not exist yet: AddEditIFrameBanner treats ID 0 as an add
		/// and any other value, such as 42, as an edit of that banner.
		/// </summary>
		public long ID
		{
			get
			{
				return this._id;
			}
			set
			{
				this._id = value;
				RaisePropertyChanged(() => ID);
			}
		}

		public string BannerContent
		{
			get
			{
				return this._BannerContent;
			}
			set
			{
				this._BannerContent = value;
				RaisePropertyChanged(() => BannerContent);
			}
		}

		public DateTime? PublishStartDate
		{
			get
			{
				return this._PublishStartDate;
			}
			set
			{
				this._PublishStartDate = value;
				RaisePropertyChanged(() => PublishStartDate);
			}
		}

		public DateTime? PublishEndDate
		{
			get
			{
				return this._PublishEndDate;
			}
			set
			{
				this._PublishEndDate = value;
				RaisePropertyChanged(() => PublishEndDate);
			}
		}

		public DateTime? CreatedAt
		{
			get
			{
				return this._CreatedAt;
			}
			set
			{
				this._CreatedAt = value;
				RaisePropertyChanged(() => CreatedAt);
			}
		}

		public DateTime? UpdatedAt
		{
			get
			{
				return this._UpdatedAt;
			}
			set
			{
				this._UpdatedAt = value;
				RaisePropertyChanged(() => UpdatedAt);
			}
		}

		public List<string> PlacementIdentifierList
		{
			get
			{
				return this._PlacementIdentifierList;
			}
			set
			{
				this._PlacementIdentifierList = value;
				RaisePropertyChanged(() => PlacementIdentifierList);
			}
		}

		/// <summary>
		/// Cleared in every branch of the save response callback, including the unauthorized one.
		/// </summary>
		public bool IsBusy
		{
			get
			{
				return this.isBusy;
			}

			set
			{
				this.isBusy = value;
				this.RaisePropertyChanged(() => this.IsBusy);
			}
		}

		/// <summary>
		/// Set to true only when a save returns Status 1 together with a non-null Record.
		/// </summary>
		public bool IsAllDataLoaded
		{
			get
			{
				return this.isAllDataLoaded;
			}

			set
			{
				this.isAllDataLoaded = value;
				this.RaisePropertyChanged(() => this.IsAllDataLoaded);
			}
		}

		public bool IsDeleted
		{
			get
			{
				return this.isDeleted;
			}

			set
			{
				this.isDeleted = value;
				this.RaisePropertyChanged(() => this.IsDeleted);
			}
		}

		#endregion

		[ImportingConstructor]

		public AddBannerPopupViewModel(AddBannerPopUp popupobj, IFrameBanners bannerObj, IEventAggregator eventAggregator)
		{
			// Fills the placement choices first, so they already exist when the banner's
			// PlacementIdentifier is copied in below.
			LoadPlacementIdentifierList();
			// With no banner given, the fields take the values of a default-constructed
			// IFrameBanners; if its ID is 0, saving follows the add path.
			if (bannerObj == null)
			{
				bannerObj = new IFrameBanners();
			}
			if (bannerObj != null)
			{
				ID = bannerObj.ID;
				PublishStartDate = bannerObj.PublishStartDate;
				PlacementIdentifier = bannerObj.PlacementIdentifier;
				BannerContent = bannerObj.BannerContent;
				PublishEndDate = bannerObj.PublishEndDate;
				CreatedAt = bannerObj.CreatedAt;
				UpdatedAt = bannerObj.UpdatedAt;
				IsDeleted = bannerObj.IsDeleted;
			}

			AddBannerPopupView = popupobj;

			EventAggregator = eventAggregator;

			SaveIFrameBannerCommand = new DelegateCommand(AddEditIFrameBanner);
		}

		private void AddEditIFrameBanner()
		{
			// The anonymous object takes its property names from the members used, so the
			// serialized payload carries ID, ClubId, PlacementIdentifier and so on. The values are
			// captured now, so edits made after the click do not change this request. ClubId is
			// read from the currently selected course, so that course and its Club must be set
			// when saving.
			var obj = new { ID, ApplicationData.Instance.SelectedCourse.Club.ClubId, PlacementIdentifier, BannerContent,
				PublishStartDate, PublishEndDate, CreatedAt, UpdatedAt, IsDeleted };
	
			// For example, a banner loaded with ID 17 sends IsAdd false (update), while a new
			// banner with ID 0 sends IsAdd true (create).
			if (ID == 0)
			{
				IsAdd = true;
			}
			else
			{
				IsAdd = false;
			}


			// The lambda handles the response: its StatusCode picks the branch, and its Content is
			// parsed only for a 200.
			POSDataAccess.AddEditIFrameBanner(obj,
				 IsAdd,
			 (xx) =>
			 {
				 // On 401 the user is logged out and the body is not parsed; the popup is not
				 // closed here.
				 if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
				 {
					 LogoutonUnAuthorizedAccess(); 
					 IsBusy = false;
					 return;
				 }

				 if (xx.StatusCode == System.Net.HttpStatusCode.OK)
				 {
					 // Only Status, Message and Record of the parsed result are used below.
					 IFrameBannerListData outPut = JsonConvert.DeserializeObject<IFrameBannerListData>(xx.Content);

					// Status 1 means the server accepted the save; any other value shows the
					// server's Message and leaves the popup open for correction.
					if (outPut.Status == 1)
					{
						// A success without a Record shows nothing and keeps the popup open; only
						// IsBusy is cleared.
						if (outPut.Record != null)
						{
							var bannersObj = outPut.Record;
							IsAllDataLoaded = true;
						 
							if (eventHandler != null)
							{
								this.eventHandler(null, null);
							}
							// The server's message is shown through AlertManager, with 2000 as the
							// third argument, before the window closes.
							AlertManager.ShowAlert(outPut.Message, null, 2000);
							// Closing goes through the application dispatcher, so the window is
							// closed on the UI thread whichever thread runs the callback.
							Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							{
								AddBannerPopupView.Close();
							}));
						}
					}
					else
					{
						var result = MessageBox.Show(outPut.Message);
					}

					 IsBusy = false;
				 }
				 else
				 {
					 // Any status other than 200 or 401 leaves the popup open and shows the status
					 // code, for example InternalServerError.
					 MessageBox.Show("The banner could not be saved. Status: " + xx.StatusCode);
					 IsBusy = false;
				 }
			 });
		}

		/// <summary>
		/// Builds the fixed set of 60 placement names, a Top and a Bottom entry for each of 30
		/// pages, in the order they are added. The setter raises a change notification once, for
		/// the new empty list. The later Add calls on the plain List raise none, so a binding sees
		/// the names only if it reads the list after this method returns.
		/// </summary>
		private void LoadPlacementIdentifierList()
		{
			PlacementIdentifierList = new List<string>();

			PlacementIdentifierList.Add("TeeTimesTopBanner");
			PlacementIdentifierList.Add("TeeTimesBottomBanner");
			PlacementIdentifierList.Add("ActivitiesTopBanner");
			PlacementIdentifierList.Add("ActivitiesBottomBanner");
			PlacementIdentifierList.Add("EventsTopBanner");
			PlacementIdentifierList.Add("EventsBottomBanner");
			PlacementIdentifierList.Add("MembershipSalesTopBanner");
			PlacementIdentifierList.Add("MembershipSalesBottomBanner");
			PlacementIdentifierList.Add("BulletinBoardTopBanner");
			PlacementIdentifierList.Add("BulletinBoardBottomBanner");
			PlacementIdentifierList.Add("VoucherLookupTopBanner");
			PlacementIdentifierList.Add("VoucherLookupBottomBanner");
			PlacementIdentifierList.Add("VouchersSaleTopBanner");
			PlacementIdentifierList.Add("VouchersSaleBottomBanner");
			PlacementIdentifierList.Add("PunchCardsTopBanner");
			PlacementIdentifierList.Add("PunchCardsBottomBanner");
			PlacementIdentifierList.Add("MyTeeTimesTopBanner");
			PlacementIdentifierList.Add("MyTeeTimesBottomBanner");
			PlacementIdentifierList.Add("MyActivitiesTopBanner");
			PlacementIdentifierList.Add("MyActivitiesBottomBanner");
			PlacementIdentifierList.Add("MemberPortalOverviewTopBanner");
			PlacementIdentifierList.Add("MemberPortalOverviewBottomBanner");
			PlacementIdentifierList.Add("MemberPortalBulletinBoardTopBanner");
			PlacementIdentifierList.Add("MemberPortalBulletinBoardBottomBanner");
			PlacementIdentifierList.Add("MemberPortalViewPayInvoiceTopBanner");
			PlacementIdentifierList.Add("MemberPortalViewPayInvoiceBottomBanner");
			PlacementIdentifierList.Add("MemberPortalMinimumsTopBanner");
			PlacementIdentifierList.Add("MemberPortalMinimumsBottomBanner");
			PlacementIdentifierList.Add("MemberPortalMembershipIdUsageTopBanner");
			PlacementIdentifierList.Add("MemberPortalMembershipIdUsageBottomBanner");
			PlacementIdentifierList.Add("MemberPortalPurchaseHistoryTopBanner");
			PlacementIdentifierList.Add("MemberPortalPurchaseHistoryBottomBanner");
			PlacementIdentifierList.Add("MemberPortalPaymentHistoryTopBanner");
			PlacementIdentifierList.Add("MemberPortalPaymentHistoryBottomBanner");
			PlacementIdentifierList.Add("MemberPortalVouchersTopBanner");
			PlacementIdentifierList.Add("MemberPortalVouchersBottomBanner");
			PlacementIdentifierList.Add("MemberPortalReservedTeeTimesTopBanner");
			PlacementIdentifierList.Add("MemberPortalReservedTeeTimesBottomBanner");
			PlacementIdentifierList.Add("MemberPortalTeeSheetTopBanner");
			PlacementIdentifierList.Add("MemberPortalTeeSheetBottomBanner");
			PlacementIdentifierList.Add("MemberPortalBookTeeTimeTopBanner");
			PlacementIdentifierList.Add("MemberPortalBookTeeTimeBottomBanner");
			PlacementIdentifierList.Add("MemberPortalActivitiesTopBanner");
			PlacementIdentifierList.Add("MemberPortalActivitiesBottomBanner");
			PlacementIdentifierList.Add("MemberPortalEventsTopBanner");
			PlacementIdentifierList.Add("MemberPortalEventsBottomBanner");
			PlacementIdentifierList.Add("MemberPortalSetUpAutoPayTopBanner");
			PlacementIdentifierList.Add("MemberPortalSetUpAutoPayBottomBanner");
			PlacementIdentifierList.Add("MemberPortalSettingsTopBanner");
			PlacementIdentifierList.Add("MemberPortalSettingsBottomBanner");
			PlacementIdentifierList.Add("MemberPortalDirectoryTopBanner");
			PlacementIdentifierList.Add("MemberPortalDirectoryBottomBanner");
			PlacementIdentifierList.Add("MemberPortalVouchersSaleTopBanner");
			PlacementIdentifierList.Add("MemberPortalVouchersSaleBottomBanner");
			PlacementIdentifierList.Add("MemberPortalPunchCardsTopBanner");
			PlacementIdentifierList.Add("MemberPortalPunchCardsBottomBanner");
			PlacementIdentifierList.Add("MemberPortalMyTeeTimesTopBanner");
			PlacementIdentifierList.Add("MemberPortalMyTeeTimesBottomBanner");
			PlacementIdentifierList.Add("MemberPortalMyActivitiesTopBanner");
			PlacementIdentifierList.Add("MemberPortalMyActivitiesBottomBanner");

		}
	}
}
