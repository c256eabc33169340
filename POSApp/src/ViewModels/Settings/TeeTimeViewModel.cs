/*
 * Drives the tee-time settings screen for the season held in
 * ApplicationData.Instance.SelectedTeeTimeSeason. It loads that season's daily periods from the
 * server, shows each tee type's rates for the selected period, and lets the user add, edit, delete
 * and reorder tee types and change the season's dates and interval. ViewLoaded builds the
 * collections and the period editors, and LoadTeePeriods then fetches periods asynchronously and
 * runs TeePeriodChanged, which rebuilds the per-period grid. Each server call disables the
 * controls. The reply is handled on the UI dispatcher, which updates the shared season object in
 * place and publishes RefreshBookingEvent so other views reload. An Unauthorized reply goes to
 * LogoutonUnAuthorizedAccess, and other non-OK replies go to
 * HandleUnprocessableResponseErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Controls;
using POSApp.DialogWindows.Settings;
using POSApp.Events;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Settings
{
	/// <summary>
	/// MEF export with NonShared creation, so each importer receives its own instance, and each
	/// instance holds its own selection and collections.
	/// </summary>
	[Export(typeof(TeeTimeViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class TeeTimeViewModel : ViewModelBase, IPartImportsSatisfiedNotification
	{
		/// <summary>
		/// Period editors whose read-only state OnEditModeChange coordinates. ViewLoaded and
		/// TeePeriodChanged rebuild the list, and it stays null until one of them has run.
		/// </summary>
		private List<TeeTimeIntervalInfo> allIntervals;

		/// <summary>
		/// MEF sets these imports after the constructor returns, so they are unset inside it.
		/// EventAggregator is only used from command handlers and server callbacks.
		/// </summary>
		[Import]
		public IRegionManager RegionManager { get; set; }

		[Import]
		public IServiceLocator ServiceLocator { get; set; }

		[Import]
		public IEventAggregator EventAggregator { get; set; }

		/// <summary>
		/// Bound to SetInterval, which validates and saves the season's dates and tee interval.
		/// </summary>
		public ICommand SetInterValCommand { get; set; }

		public ICommand ViewLoadedCommand { get; set; }

		public ICommand EditRowCommand { get; set; }

		public ICommand DeleteRowCommand { get; set; }

		public ICommand CancelCommand { get; set; }

		public ICommand AddNewSettingCommand { get; set; }

		public ICommand EditCommand { get; set; }

		public ICommand SaveCommand { get; set; }

		public ICommand ManagePeriodsCommand { get; set; }

		/// <summary>
		/// Leaves sequence-editing mode without sending anything to the server.
		/// </summary>
		public ICommand CancelEditSequenceCommand { get; set; }
		/// <summary>
		/// Daily periods of the current season as the server returned them. LoadTeePeriods replaces
		/// the whole collection rather than editing it.
		/// </summary>
		private ObservableCollection<TeeDailyPeriod> teeDailyPeriods;
		public ObservableCollection<TeeDailyPeriod> TeeDailyPeriods
		{
			get
			{
				return teeDailyPeriods;
			}
			set
			{
				teeDailyPeriods = value;
				RaisePropertyChanged("TeeDailyPeriods");
			}
		}
		private TeeDailyPeriod selectedTeePeriod;
		/// <summary>
		/// Setting this only raises change notification. The grid reloads when
		/// TeePeriodChangedCommand or LoadTeePeriods runs TeePeriodChanged.
		/// </summary>
		public TeeDailyPeriod SelectedTeePeriod
		{
			get
			{
				return selectedTeePeriod;
			}
			set
			{
				selectedTeePeriod = value;
				RaisePropertyChanged("SelectedTeePeriod");
			}
		}


		public ICommand TeePeriodChangedCommand { get; set; }

		private ObservableCollection<TeeTimeSettingInfo> teeTimeCollection;
		public ObservableCollection<TeeTimeSettingInfo> TeeTimeCollection
		{
			get
			{
				return teeTimeCollection;
			}
			set
			{
				teeTimeCollection = value;
				RaisePropertyChanged("TeeTimeCollection");
			}
		}

		private TeeTimeIntervalInfo teePeriodInfo;
		public TeeTimeIntervalInfo TeePeriodInfo
		{
			get
			{
				return teePeriodInfo;
			}
			set
			{
				teePeriodInfo = value;
				RaisePropertyChanged("TeePeriodInfo");
			}
		}


		private bool isPrevEnabled;
		public bool IsPrevEnabled
		{
			get
			{
				return isPrevEnabled;
			}
			set
			{
				isPrevEnabled = value;
				RaisePropertyChanged("IsPrevEnabled");
			}
		}

		private bool isNextEnabled;
		public bool IsNextEnabled
		{
			get
			{
				return isNextEnabled;
			}
			set
			{
				isNextEnabled = value;
				RaisePropertyChanged("IsNextEnabled");
			}
		}

		/// <summary>
		/// Enables previous/next navigation from the selected period's position in TeeDailyPeriods.
		/// With 3 periods: index 0 gives prev off and next on, index 2 gives prev on and next off,
		/// and index 1 turns both on. With 0 or 1 period both are off. If nothing is selected, or
		/// the selection's ID is not in the list, both flags keep their earlier values.
		/// </summary>
		public void SetNextPrevButton()
		{
			if (this.TeeDailyPeriods.Count == 0 || this.TeeDailyPeriods.Count == 1)
			{
				IsPrevEnabled = false;
				IsNextEnabled = false;
			}
			else
			{
				if (this.SelectedTeePeriod != null)
				{
					// Matches by ID, not by reference, because the selected object may come from
					// another list instance. SingleOrDefault throws if two periods share an ID.
					var compareSelectedDailyPeriod = this.TeeDailyPeriods.Where(x => x.ID == this.SelectedTeePeriod.ID).SingleOrDefault();
					if (compareSelectedDailyPeriod != null)
					{
						var index = this.TeeDailyPeriods.IndexOf(compareSelectedDailyPeriod);
						if (index == 0)
						{
							IsPrevEnabled = false;
							IsNextEnabled = true;
						}
						else if (index == this.TeeDailyPeriods.Count - 1)
						{
							IsPrevEnabled = true;
							IsNextEnabled = false;
						}
						else
						{
							IsPrevEnabled = true;
							IsNextEnabled = true;
						}
					}
				}
			}
		}
		/// <summary>
		/// Applies a new period selection. It updates the navigation flags, stores the selection in
		/// ApplicationData, builds the TeePeriodInfo editor and reloads TeeTimeCollection for the
		/// period.
		/// </summary>
		private void TeePeriodChanged()
		{

			SetNextPrevButton();
			ApplicationData.Instance.SelectedTeePeriod = this.SelectedTeePeriod;
			// The shared season is read once here and only used when a period is selected.
			var seasonInfo = (ApplicationData.Instance.SelectedTeeTimeSeason);

			if (this.SelectedTeePeriod == null)
			{
				// With no selection, a blank editor with ID 0 and empty times keeps the binding
				// target non-null.
				TeePeriodInfo = new TeeTimeIntervalInfo(OnEditModeChange, Guid.NewGuid(), 0, "", "", OnDailyPeriodUpdated);
			}
			if (this.SelectedTeePeriod != null)
			{
				var teePeriod = this.SelectedTeePeriod;
				if (teePeriod != null)
				{
					// Stored times are "HH:mm:ss" strings shown as "HH:mm", so "14:30:00" becomes
					// "14:30".
					string startTime = MiscExtensions.ConvertToDate(teePeriod.StartTime, "HH:mm:ss").Value.ToString("HH:mm");
					string endTime = MiscExtensions.ConvertToDate(teePeriod.EndTime, "HH:mm:ss").Value.ToString("HH:mm");

					TeePeriodInfo = new TeeTimeIntervalInfo(OnEditModeChange, Guid.NewGuid(), teePeriod.ID, startTime, endTime, OnDailyPeriodUpdated);

					// Rebuilding allIntervals here drops the afternoon and evening editors, so
					// after a period change OnEditModeChange only reaches TeePeriodInfo and
					// MorningPeriodInfo.
					allIntervals = new List<TeeTimeIntervalInfo>();
					allIntervals.Add(TeePeriodInfo);
					if (MorningPeriodInfo != null)
					{
						allIntervals.Add(MorningPeriodInfo);
					}
				}

				LoadTeeTypeCollection(seasonInfo);

			}
		}

		/// <summary>
		/// Builds the grid for the selected period by walking every tee type's pricing plans and
		/// keeping those whose TeeDailyPeriodID matches it. Example: type A has plans for periods 5
		/// and 7 and period 7 is selected, so A gets one row carrying plan 7's 9- and 18-hole
		/// rates. A type with no plan for that period gets no row. With no selection the grid is
		/// empty.
		/// </summary>
		public void LoadTeeTypeCollection(TeeSeason seasonInfo)
		{
			// A new collection is assigned rather than cleared, so the setter's change
			// notification rebinds the grid.
			TeeTimeCollection = new ObservableCollection<TeeTimeSettingInfo>();
			var noOfTypes = seasonInfo.TeeTypes.Count;
			if (this.SelectedTeePeriod != null)
			{

				foreach (var teeType in seasonInfo.TeeTypes)
				{
					foreach (var teeTypeprices in teeType.TeePricingPlans)
					{
						if (teeTypeprices.TeeDailyPeriodID == this.SelectedTeePeriod.ID)
						{
							TeeTimeSettingInfo teeTime = new TeeTimeSettingInfo(teeType.ID, teeType.SeasonPosition, teeType.Title, teeType.ValidOnWeekdays, teeType.ValidOnWeekends, teeType.IncludesCart, teeType.IsAvailableOnline, teeTypeprices.HoleRate_9, teeTypeprices.HoleRate_18, teeTypeprices.ID, teeTypeprices.TeeDailyPeriodID);
							TeeTimeCollection.Add(teeTime);
						}
					}
				}
			}
		}


		/// <summary>
		/// Only wires commands and the initial sequence-edit state: text is locked and Save is
		/// hidden. IsEditVisible keeps its default, Visibility.Visible, so the Edit button shows.
		/// </summary>
		[ImportingConstructor]
		public TeeTimeViewModel()
		{
			this.IsTextEnabled = false;
			this.IsSaveVisible = Visibility.Collapsed;
			this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
			this.EditCommand = new DelegateCommand(OnEdit);
			this.SaveCommand = new DelegateCommand(OnSave);
			this.EditRowCommand = new DelegateCommand<object>(EditTeeTimeSetting);
			this.DeleteRowCommand = new DelegateCommand<object>(DeleteTeeTimeSetting);
			this.SetInterValCommand = new DelegateCommand(SetInterval);
			this.CancelCommand = new DelegateCommand<object>(CancelSaveTeeSetting);
			this.AddNewSettingCommand = new DelegateCommand(AddTeeTimeSetting);
			this.ManagePeriodsCommand = new DelegateCommand(OnManagePeriods);
			this.TeePeriodChangedCommand = new DelegateCommand(TeePeriodChanged);
			this.CancelEditSequenceCommand = new DelegateCommand(OnCancelEditSequence);
		}

		/// <summary>
		/// Starts true so controls are usable before any request disables them.
		/// </summary>
		private bool isControlEnabled = true;

		public string SetTime
		{
			get { return _SetTime; }
			set
			{
				_SetTime = value;
				RaisePropertyChanged("SetTime");
			}
		}

		public bool IsControlsEnabled
		{
			get
			{
				return this.isControlEnabled;
			}
			set
			{
				isControlEnabled = value;
				RaisePropertyChanged("IsControlsEnabled");
			}
		}

		/// <summary>
		/// The morning, afternoon and evening editors stand for the season's first, second and
		/// third daily periods by list order. ViewLoaded builds them.
		/// </summary>
		private TeeTimeIntervalInfo morningPeriodInfo;
		public TeeTimeIntervalInfo MorningPeriodInfo
		{
			get
			{
				return morningPeriodInfo;
			}
			set
			{
				this.morningPeriodInfo = value;
				RaisePropertyChanged("MorningPeriodInfo");
			}
		}

		private TeeTimeIntervalInfo afterNoonPeriodInfo;
		public TeeTimeIntervalInfo AfterNoonPeriodInfo
		{
			get
			{
				return afterNoonPeriodInfo;
			}
			set
			{
				this.afterNoonPeriodInfo = value;
				RaisePropertyChanged("AfterNoonPeriodInfo");
			}
		}

		private TeeTimeIntervalInfo eveningPeriodInfo;

		public TeeTimeIntervalInfo EveningPeriodInfo
		{
			get
			{
				return eveningPeriodInfo;
			}
			set
			{
				this.eveningPeriodInfo = value;
				RaisePropertyChanged("EveningPeriodInfo");
			}
		}

		/// <summary>
		/// No work is done after imports. All setup happens in ViewLoaded.
		/// </summary>
		public void OnImportsSatisfied()
		{
		}

		#region methods
		/// <summary>
		/// Creates a tee type from NewTeeTimeSetting. After validation and a non-empty plan list,
		/// the request is posted. On an OK reply with a record, it builds an all-periods row, adds
		/// a matching TeeType to the shared season, reruns TeePeriodChanged so the current grid
		/// shows it, appends the row to AllTeeTimeSettings and refreshes bookings.
		/// </summary>
		private void AddTeeTimeSetting()
		{
			if (this.Validate(this.NewTeeTimeSetting))
			{
				TeeTimeSettingSaveRequest request = this.GetSettings(this.NewTeeTimeSetting);

				// For a type not yet in the season, GetSettings adds a plan only for the selected
				// period, so the count is zero when that period is not among the season's periods.
				if ((request.TeePricingPlan.Count == 0))
				{
					MessageBox.Show("Please add at least one tee daily period ");
					NewTeeTimeSetting = new TeeTimeSettingInfo();
					return;
				}
				// Controls stay disabled until a reply arrives.
				IsControlsEnabled = false;
				// This call passes true and EditTeeTimeSetting passes false, which is what tells
				// the two save requests apart.
				DataAccess.SaveTeeTimeSetting(request, true, async x =>
				{
					// Controls are re-enabled before logging out so the screen is not left locked.
					if (x.StatusCode == HttpStatusCode.Unauthorized)
					{
						IsControlsEnabled = true;
						LogoutonUnAuthorizedAccess();
						return;
					}
					if (x.StatusCode == HttpStatusCode.OK)
					{
						await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							IsControlsEnabled = true;
							var response = MiscExtensions.FetchResponse<TeeTimeSettingSaveResponse>(x, "Add Custom Rate");

							TeeTimeSettingSaveRequest r = response?.Record;
							if (response != null && response.Record != null)
							{
								var teeDailyPeriods = ApplicationData.Instance.SelectedTeeTimeSeason.TeeDailyPeriods;
								var newSetting = new TeeTimeSettingInfo();
								int? morningDailyPeriodId = null;
								int? afterNoonDailyPeriodId = null;
								int? eveningDailyPeriodId = null;
								// Period IDs are taken by position. Periods [5, 7, 9] give morning
								// 5, afternoon 7 and evening 9. With only two periods, the evening
								// ID stays null.
								if (teeDailyPeriods.Count >= 1) { morningDailyPeriodId = teeDailyPeriods.FirstOrDefault().ID; }
								if (teeDailyPeriods.Count >= 2) { afterNoonDailyPeriodId = teeDailyPeriods.Skip(1).FirstOrDefault().ID; }
								if (teeDailyPeriods.Count >= 3) { eveningDailyPeriodId = teeDailyPeriods.Skip(2).FirstOrDefault().ID; }

								newSetting.SetNewValues(
									r.TeeType,
									r.TeePricingPlan,
									morningDailyPeriodId,
									afterNoonDailyPeriodId,
									eveningDailyPeriodId
								);

								// Copies the server's record into a domain TeeType so the shared
								// season carries the IDs the server assigned, plans included
								// through GetPlans.
								var newTeeType = new TeeType();
								newTeeType.ID = r.TeeType.ID;
								newTeeType.Title = r.TeeType.Title;
								newTeeType.IncludesCart = r.TeeType.IncludesCart;
								newTeeType.IsAvailableOnline = r.TeeType.IsAvailableOnline;
								newTeeType.TeePricingPlans = this.GetPlans(r.TeePricingPlan);
								newTeeType.ValidOnWeekends = r.TeeType.ValidOnWeekends;
								newTeeType.ValidOnWeekdays = r.TeeType.ValidOnWeekdays;
								newTeeType.SeasonPosition = r.TeeType.SeasonPosition;
								ApplicationData.Instance.SelectedTeeTimeSeason.TeeTypes.Add(newTeeType);
								// Runs after the type is added to the season because
								// LoadTeeTypeCollection reads season.TeeTypes. It also rebuilds
								// allIntervals.
								TeePeriodChanged();
								newSetting.SeasonPosition = r.TeeType.SeasonPosition;
								AllTeeTimeSettings.Add(newSetting);
								EventAggregator.GetEvent<RefreshBookingEvent>().Publish(true);
								// The nested BeginInvoke queues the alert behind the dispatcher
								// work already running.
								Application.Current.Dispatcher.BeginInvoke(new Action(() =>
								{
									AlertManager.ShowAlert("New Custom Rate Added Successfully!");
								}));
							}
							// The form is cleared for any OK reply, including one without a
							// record.
							NewTeeTimeSetting = new TeeTimeSettingInfo();
						}));
					}
					else
					{
						IsControlsEnabled = true;
						HandleUnprocessableResponseErrorMessage(true);
					}
				});
			}
		}

		/// <summary>
		/// Maps the server's plan DTOs to domain TeePricingPlan objects one to one, in order, with
		/// TeeDailyPeriodIdTitle going to Title. An empty input gives an empty list.
		/// </summary>
		private List<TeePricingPlan> GetPlans(List<TeePricingPlanInfo> teePricingPlan)
		{
			var plans = new List<TeePricingPlan>();

			foreach (TeePricingPlanInfo plan in teePricingPlan)
			{
				var p = new TeePricingPlan();
				p.ID = plan.ID;
				p.TeeDailyPeriodID = plan.TeeDailyPeriodId;
				p.HoleRate_9 = plan.HoleRate_9;
				p.HoleRate_18 = plan.HoleRate_18;
				p.StartTime = plan.StartTime;
				p.EndTime = plan.EndTime;
				p.Title = plan.TeeDailyPeriodIdTitle;

				plans.Add(p);
			}

			return plans;
		}


		/// <summary>
		/// The only check is a non-blank Plan title. A Plan of "  " shows the message and returns
		/// false.
		/// </summary>
		private bool Validate(TeeTimeSettingInfo teeTimeSetting)
		{
			bool isValid = true;

			string exceptionMessage = string.Empty;

			if (string.IsNullOrWhiteSpace(teeTimeSetting.Plan))
			{
				exceptionMessage = exceptionMessage + Environment.NewLine + " - Tee Type is Empty";
				this.HandleResponseMessage("Unable to Add Tee Time Setting :" + exceptionMessage);
				isValid = false;
			}

			return isValid;
		}

		/// <summary>
		/// Works in two steps. Invoked on a read-only row, it only unlocks the row for editing.
		/// Invoked again, it saves. On an OK reply with a record, the shared TeeType and the
		/// visible row both take the server's values and the row locks again. Without a record, the
		/// row stays editable.
		/// </summary>
		private void EditTeeTimeSetting(object prm)
		{
			if (this.SelectedTeeTime != null)
			{
				if (this.SelectedTeeTime.IsReadOnlyModeRow)
				{
					this.SelectedTeeTime.IsReadOnlyModeRow = false;
					return;
				}
				TeeTimeSettingSaveRequest request = GetSettings(SelectedTeeTime);

				IsControlsEnabled = false;

				DataAccess.SaveTeeTimeSetting(request, false, async x =>
				{
					if (x.StatusCode == HttpStatusCode.Unauthorized)
					{
						LogoutonUnAuthorizedAccess();
						return;
					}
					if (x.StatusCode == HttpStatusCode.OK)
					{
						await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							IsControlsEnabled = true;
							var response = MiscExtensions.FetchResponse<TeeTimeSettingSaveResponse>(x, "Update Tee Time Setting");

							TeeTimeSettingSaveRequest teeSetting = response?.Record;

							if (response == null || response.Record == null)
							{
								SelectedTeeTime.IsReadOnlyModeRow = false;
								return;
							}

							// The grid row and the season's TeeType are both found by tee type ID.
							// Each chained assignment writes the server's value to both.
							TeeTimeSettingInfo teeTimeInformation = TeeTimeCollection.Where(t => t.Id == teeSetting.TeeType.ID).FirstOrDefault();
							TeeType teeType = ApplicationData.Instance.SelectedTeeTimeSeason.TeeTypes
								.Where(t => t.ID == teeSetting.TeeType.ID)
								.FirstOrDefault();
							teeType.Title = teeSetting.TeeType.Title;
							teeType.IncludesCart = teeTimeInformation.IsCartSelected = teeSetting.TeeType.IncludesCart;
							teeType.ValidOnWeekends = teeTimeInformation.IsWeekendOnly = teeSetting.TeeType.ValidOnWeekends;
							teeType.ValidOnWeekdays = teeTimeInformation.IsWeekDaysOnly = teeSetting.TeeType.ValidOnWeekdays;
							teeType.IsAvailableOnline = teeTimeInformation.IsAvailableOnline = teeSetting.TeeType.IsAvailableOnline;

							// All of the type's plans are replaced with those returned, so the
							// season keeps the server's plan IDs.
							teeType.TeePricingPlans = this.GetPlans(teeSetting.TeePricingPlan);

							foreach (var price in teeSetting.TeePricingPlan)
							{
								// Only the plan for the selected period feeds the row's
								// MorningRateForHole9 and MorningRateForHole18 fields. With reply
								// plans for periods 5 and 7 and period 7 selected, the row shows
								// plan 7's rates.
								if (price.TeeDailyPeriodId == this.SelectedTeePeriod.ID)
								{
									teeTimeInformation.MorningRateForHole9 = MiscExtensions.ConvertToString(price.HoleRate_9);
									teeTimeInformation.MorningRateForHole18 = MiscExtensions.ConvertToString(price.HoleRate_18);
								}
							}
							teeTimeInformation.IsReadOnlyModeRow = true;

							EventAggregator.GetEvent<RefreshBookingEvent>().Publish(true);
							AlertManager.ShowAlert("Tee Time Setting Updated!");
						}));
					}
					else
					{
						HandleUnprocessableResponseErrorMessage(true);
					}
				});
			}
		}

		/// <summary>
		/// Turns a grid row into a save request. The chained assignments also copy the flags being
		/// sent into the row's Original* fields. For a type already in the season, the plan
		/// matching the row's morningDailyPeriodId is overwritten in place in the shared season and
		/// sent as the single plan. For an unknown type, one plan is built for the selected period.
		/// </summary>
		private TeeTimeSettingSaveRequest GetSettings(TeeTimeSettingInfo teeTime)
		{
			TeeTimeSettingSaveRequest settings = new TeeTimeSettingSaveRequest();
			settings.CourseId = ApplicationData.Instance.SelectedCourse.ID;
			settings.SeasonID = ApplicationData.Instance.SelectedTeeTimeSeason.ID;
			settings.TeeType = new TeeType();
			settings.TeeType.ID = teeTime.Id;
			settings.TeeType.Title = teeTime.Plan;
			settings.TeeType.IncludesCart = teeTime.OriginalIsCartSelected = teeTime.IsCartSelected;
			settings.TeeType.ValidOnWeekends = teeTime.OriginalIsWeekendOnly = teeTime.IsWeekendOnly;
			settings.TeeType.ValidOnWeekdays = teeTime.OriginalIsWeekDaysOnly = teeTime.IsWeekDaysOnly;
			settings.TeeType.IsAvailableOnline = teeTime.OriginalIsAvailableOnline = teeTime.IsAvailableOnline;
			settings.TeePricingPlan = new List<TeePricingPlanInfo>();

			var currentTeetype = ApplicationData.Instance.SelectedTeeTimeSeason.TeeTypes.Where(x => x.ID == teeTime.Id).FirstOrDefault();

			if (currentTeetype != null)
			{
				// This edits the TeePricingPlan object inside ApplicationData before the server
				// has replied.
				var morning = currentTeetype.TeePricingPlans
				.Where(x => x.TeeDailyPeriodID == teeTime.morningDailyPeriodId)
				.FirstOrDefault();

				if (morning != null)
				{
					morning.ID = teeTime.morningId;
					morning.TeeDailyPeriodID = teeTime.morningDailyPeriodId;
					morning.HoleRate_9 = MiscExtensions.ConvertToDecimal(teeTime.MorningRateForHole9);
					morning.HoleRate_18 = MiscExtensions.ConvertToDecimal(teeTime.MorningRateForHole18);
				}

				settings.TeePricingPlan.Add(new TeePricingPlanInfo()
				{
					ID = morning.ID,
					TeeDailyPeriodId = morning.TeeDailyPeriodID,
					HoleRate_9 = morning.HoleRate_9,
					HoleRate_18 = morning.HoleRate_18
				});
			}
			else
			{
				var teeDailyPeriods = ApplicationData.Instance.SelectedTeeTimeSeason.TeeDailyPeriods;
				// Zero matches leave the plan list empty, and AddTeeTimeSetting rejects an empty
				// list.
				foreach (var item in ApplicationData.Instance.SelectedTeeTimeSeason.TeeDailyPeriods)
				{
					if (item.ID == this.SelectedTeePeriod.ID)
					{
						TeePricingPlanInfo morning = new TeePricingPlanInfo();
						morning.ID = teeTime.morningId;
						morning.TeeDailyPeriodId = item.ID;
						morning.HoleRate_9 = MiscExtensions.ConvertToDecimal(teeTime.MorningRateForHole9);
						morning.HoleRate_18 = MiscExtensions.ConvertToDecimal(teeTime.MorningRateForHole18);
						settings.TeePricingPlan.Add(morning);
					}
				}
			}
			return settings;
		}

		/// <summary>
		/// Restores the selected row's values and locks it again. Nothing is sent to the server.
		/// </summary>
		private void CancelSaveTeeSetting(object obj)
		{
			if (this.SelectedTeeTime != null)
			{
				this.SelectedTeeTime.ResetAllValues();
				this.SelectedTeeTime.IsReadOnlyModeRow = true;
			}
		}

		/// <summary>
		/// Deletes the selected tee type after a Yes/No prompt that defaults to No. On an OK reply
		/// it publishes RefreshBookingEvent before parsing the response. When the response parses,
		/// the type is removed from the shared season and the grid, and the selection is cleared.
		/// </summary>
		private void DeleteTeeTimeSetting(object prm)
		{
			if (this.SelectedTeeTime != null)
			{
				var result = MessageBox.Show("Do you want to delete Tee Time Setting '" + this.SelectedTeeTime.Plan + "' ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);

				if (result != MessageBoxResult.Yes)
				{
					return;
				}
				else
				{
					IsControlsEnabled = false;
					DataAccess.DeleteTeeTimeSetting(this.SelectedTeeTime.Id, async x =>
					{
						if (x.StatusCode == HttpStatusCode.Unauthorized)
						{
							LogoutonUnAuthorizedAccess();
							return;
						}
						if (x.StatusCode == HttpStatusCode.OK)
						{
							await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							{
								IsControlsEnabled = true;
								EventAggregator.GetEvent<RefreshBookingEvent>().Publish(true);
								var response = MiscExtensions.FetchResponse<BaseResponseBody>(x, "Delete Tee Time Setting");
								if (response != null)
								{
									// SelectedTeeTime is read when the reply arrives, so the
									// selection at that moment decides what is removed.
									var teeType = ApplicationData.Instance.SelectedTeeTimeSeason.TeeTypes
									.Where(t => t.ID == this.SelectedTeeTime.Id)
									.FirstOrDefault();


									ApplicationData.Instance.SelectedTeeTimeSeason.TeeTypes.Remove(teeType);

									TeeTimeCollection.Remove(this.SelectedTeeTime);
									this.SelectedTeeTime = null;
									AlertManager.ShowAlert("Tee Time Setting Deleted!");
								}
							}));
						}
						else
						{
							HandleUnprocessableResponseErrorMessage(true);
						}
					});
				}
			}
		}


		/// <summary>
		/// Sets up the screen in order. It creates a blank new-type form, loads the grid for
		/// whatever period is already selected, starts the asynchronous LoadTeePeriods, copies the
		/// season's dates and interval into the editable fields, builds editors for the first three
		/// daily periods and builds AllTeeTimeSettings.
		/// </summary>
		private void ViewLoaded()
		{
			NewTeeTimeSetting = new TeeTimeSettingInfo();
			var seasonInfo = (ApplicationData.Instance.SelectedTeeTimeSeason);

			LoadTeeTypeCollection(seasonInfo);

			LoadTeePeriods();
			// LoadTeePeriods has only started its request at this point, so this stores the
			// earlier selection. TeePeriodChanged stores the new one when the reply arrives.
			ApplicationData.Instance.SelectedTeePeriod = this.SelectedTeePeriod;
			StartDate = seasonInfo.StartDate;
			EndDate = seasonInfo.EndDate;
			// The interval is in minutes, matching SetInterval's TimeSpan(0, minutes, 0).
			SetTime = seasonInfo.Interval.ToString();

			if (seasonInfo.TeeDailyPeriods != null)
			{
				allIntervals = new List<TeeTimeIntervalInfo>();
				var morningPeriod = seasonInfo.TeeDailyPeriods.FirstOrDefault();
				if (morningPeriod != null)
				{
					string startTime = MiscExtensions.ConvertToDate(morningPeriod.StartTime, "HH:mm:ss").Value.ToString("HH:mm");
					string endTime = MiscExtensions.ConvertToDate(morningPeriod.EndTime, "HH:mm:ss").Value.ToString("HH:mm");

					MorningPeriodInfo = new TeeTimeIntervalInfo(OnEditModeChange, Guid.NewGuid(), morningPeriod.ID, startTime, endTime, OnDailyPeriodUpdated);
					allIntervals.Add(MorningPeriodInfo);
				}

				var afterNoonPeriod = seasonInfo.TeeDailyPeriods.Skip(1).FirstOrDefault();
				if (afterNoonPeriod != null)
				{
					string startTime = MiscExtensions.ConvertToDate(afterNoonPeriod.StartTime, "HH:mm:ss").Value.ToString("HH:mm");
					string endTime = MiscExtensions.ConvertToDate(afterNoonPeriod.EndTime, "HH:mm:ss").Value.ToString("HH:mm");

					AfterNoonPeriodInfo = new TeeTimeIntervalInfo(OnEditModeChange, Guid.NewGuid(), afterNoonPeriod.ID, startTime, endTime, OnDailyPeriodUpdated);
					allIntervals.Add(AfterNoonPeriodInfo);
				}

				var eveningPeriod = seasonInfo.TeeDailyPeriods.Skip(2).FirstOrDefault();
				if (eveningPeriod != null)
				{
					string startTime = MiscExtensions.ConvertToDate(eveningPeriod.StartTime, "HH:mm:ss").Value.ToString("HH:mm");
					string endTime = MiscExtensions.ConvertToDate(eveningPeriod.EndTime, "HH:mm:ss").Value.ToString("HH:mm");

					EveningPeriodInfo = new TeeTimeIntervalInfo(OnEditModeChange, Guid.NewGuid(), eveningPeriod.ID, startTime, endTime, OnDailyPeriodUpdated);
					allIntervals.Add(EveningPeriodInfo);
				}
			}


			SetAllTeeTimeSettings(seasonInfo);
		}
		/// <summary>
		/// Builds one row per tee type that has a non-null plan list. The first three plans by list
		/// order fill the morning, afternoon and evening slots. Missing plans leave ID 0 and null
		/// rates: a type with plans [p5, p7] gets morning p5, afternoon p7 and an empty evening.
		/// Rows start read-only, and the per-period grid is reloaded as well.
		/// </summary>
		private void SetAllTeeTimeSettings(TeeSeason seasonInfo)
		{
			List<TeeTimeSettingInfo> teeSettingInformations = new List<TeeTimeSettingInfo>();
			foreach (var item in seasonInfo.TeeTypes)
			{
				int morningId = 0;
				int afterNoonId = 0;
				int eveningId = 0;
				int morningDailyPeriodId = 0;
				int afterNoonDailyPeriodId = 0;
				int eveningDailyPeriodId = 0;
				decimal? morningHoleRate9 = null;
				decimal? morningHoleRate18 = null;
				decimal? afterNoonHoleRate9 = null;
				decimal? afterNoonHoleRate18 = null;
				decimal? eveningHoleRate9 = null;
				decimal? eveningHoleRate18 = null;

				if (item.TeePricingPlans != null)
				{
					var morning = item.TeePricingPlans.FirstOrDefault();
					if (morning != null)
					{
						morningId = morning.ID;
						morningDailyPeriodId = morning.TeeDailyPeriodID;
						morningHoleRate9 = morning.HoleRate_9;
						morningHoleRate18 = morning.HoleRate_18;
					}

					var afterNoon = item.TeePricingPlans.Skip(1).FirstOrDefault();
					if (afterNoon != null)
					{
						afterNoonId = afterNoon.ID;
						afterNoonDailyPeriodId = afterNoon.TeeDailyPeriodID;
						afterNoonHoleRate9 = afterNoon.HoleRate_9;
						afterNoonHoleRate18 = afterNoon.HoleRate_18;

					}
					var evening = item.TeePricingPlans.Skip(2).FirstOrDefault();
					if (evening != null)
					{
						eveningId = evening.ID;
						eveningDailyPeriodId = evening.TeeDailyPeriodID;
						eveningHoleRate9 = evening.HoleRate_9;
						eveningHoleRate18 = evening.HoleRate_18;
					}


					TeeTimeSettingInfo teeTime = new TeeTimeSettingInfo(item.ID, item.Title, item.IncludesCart, item.ValidOnWeekends, item.ValidOnWeekdays, item.IsAvailableOnline, morningId, afterNoonId, eveningId,
						morningHoleRate9, morningHoleRate18, afterNoonHoleRate9,
						afterNoonHoleRate18, eveningHoleRate9, eveningHoleRate18, item.SeasonPosition,
						morningDailyPeriodId, afterNoonDailyPeriodId, eveningDailyPeriodId
						);
					teeTime.IsReadOnlyModeRow = true;
					teeSettingInformations.Add(teeTime);
				}
			}
			LoadTeeTypeCollection(seasonInfo);
			AllTeeTimeSettings = new ObservableCollection<TeeTimeSettingInfo>(teeSettingInformations);
		}

		private void OnEditModeChange(Guid guid)
		{
			// When one editor enters edit mode, every other editor in allIntervals is set
			// read-only, so only the one that raised the call stays editable. ToList snapshots the
			// matches before the loop.
			if (allIntervals != null && allIntervals.Any())
			{
				foreach (var interval in allIntervals.Where(i => i.Guid.Equals(guid) == false).ToList())
				{
					interval.SetReadOnlyMode();
				}
			}
		}

		/// <summary>
		/// Runs after a period editor saves, so bookings refresh with a null payload.
		/// </summary>
		private void OnDailyPeriodUpdated()
		{
			this.EventAggregator.GetEvent<RefreshBookingEvent>().Publish(null);
		}

		/// <summary>
		/// Saves season dates and interval after these checks: the interval text parses (a failed
		/// parse leaves 0), is not empty, and lies in 1..1440 minutes (24 × 60). Both dates must be
		/// present, and the start must not be after the end. "15" becomes a 15-minute TimeSpan,
		/// while "abc" parses to 0 and gets the range message.
		/// </summary>
		private void SetInterval()
		{
			var seasonId = ApplicationData.Instance.SelectedTeeTimeSeason.ID;

			int timeInterval = 0;


			try
			{
				timeInterval = Convert.ToInt32(this.SetTime);
			}
			catch (Exception) { }
			// Empty text gets its own early return, although its 0 would also fail the range
			// check.
			if (SetTime.Equals(""))
			{
				HandleResponseMessage("Tee Interaval must be between 1 and 1440");
				this.SetTime = string.Empty;
				return;
			}

            if (timeInterval < 1 || timeInterval > 1440)
            {
                HandleResponseMessage("Tee Interaval must be between 1 and 1440");
                this.SetTime = string.Empty;
                return;
            }

            // Reaching this line means the earlier parse succeeded, so this conversion gives the
            // same minutes.
            SelectedTimeInterval = new TimeSpan(0, Convert.ToInt32(SetTime), 0);

            string starteDate = string.Empty;
            string endDate = string.Empty;


			if (this.StartDate != null)
			{
				starteDate = StartDate.Value.ToString("yyyy-MM-dd");
			}
			else
			{
				HandleResponseMessage("Enter Valid Season Start Date");
				return;
			}

			if (this.EndDate != null)
			{
				endDate = EndDate.Value.ToString("yyyy-MM-dd");
			}
			else
			{
				HandleResponseMessage("Enter a valid Season End Date");
				return;
			}

			// The comparison works at day precision through the "yyyy-MM-dd" strings, so equal
			// start and end days pass.
			if (DateTime.Compare(Convert.ToDateTime(starteDate), Convert.ToDateTime(endDate)) > 0)
			{
				HandleResponseMessage("End Date should be greater than Start Date.");
				return;
			}

			IsControlsEnabled = false;

			DataAccess.UpdateTeeSeason(seasonId, starteDate, endDate, Convert.ToInt32(SetTime), async x =>
			{
				if (x.StatusCode == HttpStatusCode.Unauthorized)
				{
					LogoutonUnAuthorizedAccess();
					return;
				}
				if (x.StatusCode == HttpStatusCode.OK)
				{
					// A response that fails to parse returns here and leaves the shared season
					// unchanged.
					IsControlsEnabled = true;
					var response = MiscExtensions.FetchResponse<BaseResponseBody>(x, "Save Tee Time Information");
					if (response == null)
					{
						return;
					}
				}
				else
				{
					HandleUnprocessableResponseErrorMessage(true);
					return;
				}
				// This block runs only after an OK reply, so the shared season takes the
				// entered values once the server accepts them.
				await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					ApplicationData.Instance.SelectedTeeTimeSeason.StartDate = this.StartDate;
					ApplicationData.Instance.SelectedTeeTimeSeason.EndDate = this.EndDate;
					// Stores the interval as whole minutes, so a 15-minute TimeSpan becomes 15.
					ApplicationData.Instance.SelectedTeeTimeSeason.Interval = Convert.ToInt32(this.SelectedTimeInterval.TotalMinutes);
					EventAggregator.GetEvent<RefreshBookingEvent>().Publish(null);
					AlertManager.ShowAlert("Tee Season Information Updated!", "Fenvoria");

				}));
			});
		}


		private void OnEdit()
		{
			IsEditVisible = Visibility.Collapsed;
			IsTextEnabled = true;
			IsSaveVisible = Visibility.Visible;
		}

		/// <summary>
		/// Saves the tee types' display order. Duplicate positions are rejected first: positions 1,
		/// 2, 2 give group 2 a count of 2, so a message shows, the selected row is reset and edit
		/// mode stays on. Otherwise each ID and SeasonPosition pair is sent. On a reply with a
		/// non-zero Status, the rows are rebuilt from the returned season and
		/// TeeTypeSequenceChangeEvent is published.
		/// </summary>
		private void OnSave()
		{
			if (TeeTimeCollection.GroupBy(n => n.SeasonPosition).Any(c => c.Count() > 1))
			{
				MessageBox.Show("Please correct duplicate sequence.", "Tee Time Sequence", MessageBoxButton.OK);
				if (SelectedTeeTime != null)
				{
					this.SelectedTeeTime.ResetAllValues();
				}
				return;
			}
			List<TeeSequensePosition> teeTypes = new List<TeeSequensePosition>();
			foreach (var item in TeeTimeCollection)
			{
				teeTypes.Add(new TeeSequensePosition()
				{
					ID = item.Id,
					SeasonPosition = item.SeasonPosition
				});
			}
			//call repository
			DataAccess.SetTeeTimeSequence(new SaveTeeTimeSequenceRequestBody() { TeeTypes = teeTypes }, xx =>
				{
					if (xx.StatusCode == HttpStatusCode.Unauthorized)
					{
						LogoutonUnAuthorizedAccess();
						return;
					}
					if (xx.StatusCode == HttpStatusCode.OK)
					{
						// The reply is read twice: as a JObject for Status and Message, then as
						// the typed settings model.
						JObject obj = JObject.Parse(xx.Content);
						long code = long.Parse(obj.SelectToken("Status").Value<JValue>().ToString());
						string message = obj.SelectToken("Message").Value<JValue>().ToString();
						Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							AlertManager.ShowAlert(message);
						}));

						if (code != 0)
						{
							var result = JsonConvert.DeserializeObject<TeeTimeSettingsResponse>(xx.Content);

							// Picks the returned season whose ID matches the one being edited.
							var season = result.Record.TeeSeasons
								.Where(x => x.ID == ApplicationData.Instance.SelectedTeeTimeSeason.ID)
								.FirstOrDefault();

							Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							{
								SetAllTeeTimeSettings(season);

								EventAggregator.GetEvent<TeeTypeSequenceChangeEvent>().Publish(result.Record.TeeSeasons);
							}));
						}
					}
					else
					{
						HandleUnprocessableResponseErrorMessage(true);
					}
				});
			// These run as soon as the request starts, not when the reply arrives.
			IsSaveVisible = Visibility.Collapsed;
			IsTextEnabled = false;
			IsEditVisible = Visibility.Visible;
		}

		/// <summary>
		/// Shares OnSave's exit from edit mode. Only the selected row's values are reset.
		/// </summary>
		private void OnCancelEditSequence()
		{
			IsSaveVisible = Visibility.Collapsed;
			IsTextEnabled = false;
			IsEditVisible = Visibility.Visible;
			if (SelectedTeeTime != null)
			{
				this.SelectedTeeTime.ResetAllValues();
			}
		}


		private string _SetTime;
		private TimeSpan _SelectedTimeInterval;
		private TeeTimeSettingInfo _SelectedTeeTime;

		/// <summary>
		/// Every tee type with its three period slots, unlike TeeTimeCollection, which holds only
		/// the selected period's rows.
		/// </summary>
		private ObservableCollection<TeeTimeSettingInfo> allTeeTimeSettings;
		private List<TimeSpan> _TeeTimeItems;
		public ObservableCollection<TeeTimeSettingInfo> AllTeeTimeSettings
		{
			get { return allTeeTimeSettings; }
			set
			{
				allTeeTimeSettings = value;
				RaisePropertyChanged("AllTeeTimeSettings");
			}
		}

		public List<TimeSpan> TeeTimeItems
		{
			get { return _TeeTimeItems; }
			set
			{
				this._TeeTimeItems = value;
				RaisePropertyChanged("TeeTimeItems");
			}
		}

		private DateTime? _StartDate;
		private DateTime? _EndDate;

		public DateTime? StartDate
		{
			get { return _StartDate; }
			set
			{
				_StartDate = value;
				RaisePropertyChanged("StartDate");
			}
		}

		public DateTime? EndDate
		{
			get { return _EndDate; }
			set
			{
				_EndDate = value;
				RaisePropertyChanged("EndDate");
			}
		}

		private TeeTimeSettingInfo newTeeTimeSetting;
		public TeeTimeSettingInfo NewTeeTimeSetting
		{
			get { return newTeeTimeSetting; }
			set
			{
				newTeeTimeSetting = value;
				RaisePropertyChanged("NewTeeTimeSetting");
			}
		}
		private Visibility isSaveVisible;
		public Visibility IsSaveVisible
		{
			get { return isSaveVisible; }
			set
			{
				isSaveVisible = value;
				RaisePropertyChanged("IsSaveVisible");
			}
		}

		public TimeSpan SelectedTimeInterval
		{
			get
			{
				return _SelectedTimeInterval;
			}
			set
			{
				_SelectedTimeInterval = value;
				RaisePropertyChanged("SelectedTimeInterval");
			}
		}

		public TeeTimeSettingInfo SelectedTeeTime
		{
			get
			{
				return this._SelectedTeeTime;
			}
			set
			{
				this._SelectedTeeTime = value;
				RaisePropertyChanged("SelectedTeeTime");
			}
		}
		private Visibility isEditVisible;
		public Visibility IsEditVisible
		{
			get { return isEditVisible; }
			set
			{
				isEditVisible = value;
				RaisePropertyChanged("IsEditVisible");
			}
		}

		private bool isTextEnabled;
		public bool IsTextEnabled
		{
			get { return isTextEnabled; }
			set
			{
				isTextEnabled = value;
				RaisePropertyChanged("IsTextEnabled");
			}
		}

		/// <summary>
		/// Raised while LoadTeePeriods waits for its reply.
		/// </summary>
		private bool isBusy;
		public bool IsBusy
		{
			get
			{
				return this.isBusy;
			}
			set
			{
				this.isBusy = value;
				RaisePropertyChanged("IsBusy");
			}
		}


		/// <summary>
		/// ShowDialog blocks until the period dialog closes. Periods reload if it reports a save or
		/// a delete, and twice when both flags are set.
		/// </summary>
		private void OnManagePeriods()
		{
			var dailyPeriod = new POSApp.DialogWindows.Settings.ManagePeriodsPopup();
			dailyPeriod.Owner = Application.Current.MainWindow;
			dailyPeriod.ShowDialog();
			if (dailyPeriod.managePeriodViewModel.IsSuccess)
			{
				LoadTeePeriods();
			}

			if (dailyPeriod.managePeriodViewModel.IsDeleteSuccess)
			{
				LoadTeePeriods();
			}
		}
		/// <summary>
		/// Clears TeeDailyPeriods at once, then requests the season's periods. On a Status of 1, it
		/// replaces the list, stores a copy on the shared season, selects the first period and runs
		/// TeePeriodChanged. Any other Status leaves the list empty.
		/// </summary>
		public void LoadTeePeriods()
		{
			var seasonId = ApplicationData.Instance.SelectedTeeTimeSeason.ID;
			this.TeeDailyPeriods = new ObservableCollection<TeeDailyPeriod>();
			this.IsBusy = true;
			POSDataAccess.GetTeeDailyPeriodBySeason(seasonId, xx =>
			{
				if (xx.StatusCode == HttpStatusCode.Unauthorized)
				{
					this.IsBusy = false;
					LogoutonUnAuthorizedAccess();
					return;
				}
				if (xx.StatusCode == HttpStatusCode.OK)
				{
					Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						JObject obj = JObject.Parse(xx.Content);
						long code = long.Parse(obj.SelectToken("Status").Value<JValue>().ToString());
						string message = obj.SelectToken("Message").Value<JValue>().ToString();
						if (code == 1)
						{
							var response = JsonConvert.DeserializeObject<TeeDailyPeriodBySeasonResponse>(xx.Content);

							this.TeeDailyPeriods = response.Record.TeeDailyPeriods;
							// A new List is stored so the season and the view hold separate
							// collections.
							ApplicationData.Instance.SelectedTeeTimeSeason.TeeDailyPeriods = new List<TeeDailyPeriod>(this.TeeDailyPeriods);
							// The selection resets to the first period on every load, including
							// after the period dialog closes.
							this.SelectedTeePeriod = this.TeeDailyPeriods.FirstOrDefault();
							this.TeePeriodChanged();
						}
						// IsBusy is cleared here for an OK reply; the other branches clear it
						// themselves.
						this.IsBusy = false;
					}));
				}
				else
				{
					this.IsBusy = false;
					HandleUnprocessableResponseErrorMessage(true);
				}
			});
		}
		#endregion
	}
}
