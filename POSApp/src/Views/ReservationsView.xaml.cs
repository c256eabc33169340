/*
 * Wires a Telerik RadScheduleView of reservations to ReservationsViewModel, turning double clicks,
 * edit requests and context-menu clicks on bookings, block slots and events into dialogs or
 * view-model calls. Adding or editing a booking builds a new ReservationBookingAddEditViewModel
 * for each dialog. A new booking starts from defaults for the chosen slot, while an edit is filled
 * from the selected appointment, its stored booking record and cached booking and resource
 * responses. Block slots are routed by type to block dialogs, repeat windows, or event windows
 * loaded through POSDataAccess.EventDetails, and successful responses are handled on the
 * dispatcher. Repeat windows and edit or check-in windows ask the view model to reload when they
 * finish. MEF import of the view model sets DataContext, and OnImportsSatisfied then hooks
 * LoadComplete, whose handler scrolls the day view to the current time.
 */
using MenuItem = System.Windows.Controls.MenuItem;
using CustomerData = POSApp.Data.DataModels.CRM.CustomerData;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Customers;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Models;
using POSApp.ViewModels;
using POSApp.ViewModels.Settings;
using RestSharp;
using Rh.DateRange;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.Views
{

    [Export]
    public partial class ReservationsView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Add/edit view model for the booking dialog most recently prepared.
        /// InitAddEditTeeBookingDialog, EditTeeBookingSlot and the edit, repeat and copy/cut
        /// handlers each replace it with a new instance.
        /// </summary>
        private ReservationBookingAddEditViewModel reservationTeeBookingViewModel;

        /// <summary>
        /// League event window from EditActivityLeague, kept so ViewModel_AfterEdit can read its
        /// payment mode and close it.
        /// </summary>
        private AddActivityLeagueManager editActivityEventWindow;

        /// <summary>
        /// Check-in popup from CheckinActivityEvent, kept so ViewModel_AfterEditOnGolfLeagueCheckin
        /// can close it once the check-in edit finishes.
        /// </summary>
        private ActivityLeagueCheckinPopup chekinpopup;

        /// <summary>
        /// Outing event window from EditActivityOuting; it stays referenced after its dialog
        /// returns.
        /// </summary>
        private ActivityOutingAddNewEventWindow golfOutingEventWindow;

        /// <summary>
        /// Read by ViewCustomerProfileOnBooking and After_Update; while it is null, both skip
        /// pushing customer data or prices into it.
        /// </summary>
        private EditAppointmentDialogViewModel editAppointmentDialogVm;

        public Visibility CreateaAndCancelled { get; set; }

        /// <summary>
        /// Passed to every dialog and window opened here, and used in OnImportsSatisfied to
        /// subscribe to the activity refresh event.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }


        /// <summary>
        /// Token returned when OnImportsSatisfied subscribes to RefreshActivities.
        /// </summary>
        private SubscriptionToken RefreshEventActivities;

        public ReservationsView()
        {
            InitializeComponent();
            // Each time the control loads, this instance is registered again as the
            // application-wide reservations view.
            Loaded += SomeView_Loaded;
        }

        private void SomeView_Loaded(object sender, RoutedEventArgs e)
        {
            // Other methods in this class set the same reference after preparing a booking dialog,
            // so it points at this view whichever path ran last.
            ApplicationData.Instance.ReservationsView = this;
        }

        /// <summary>
        /// The view model lives only in DataContext; the MEF import writes it there, and the getter
        /// returns null if DataContext holds any other type.
        /// </summary>
        [Import]
        public ReservationsViewModel viewModel
        {
            // Every handler that uses viewModel depends on this cast, so replacing DataContext
            // with another type makes those calls fail.
            get { return this.DataContext as ReservationsViewModel; }
            set
            {
                this.DataContext = value;
            }
        }



        /// <summary>
        /// The context-menu item carries its appointment in Tag; the direct cast throws if Tag
        /// holds something else.
        /// </summary>
        private void SendEmail_Click(object sender, RadRoutedEventArgs e)
        {

            // The appointment is handed unchanged to the view model, which sends the confirmation
            // email.
            ResevationAppt reservationAppResFromDb = (ResevationAppt)((RadMenuItem)sender).Tag;

            ((ReservationsViewModel)this.DataContext).SendTeeBookingEmail(reservationAppResFromDb);
        }

        /// <summary>
        /// Same Tag contract as SendEmail_Click, but the view model sends a text message instead.
        /// </summary>
        private void SendText_Click(object sender, RadRoutedEventArgs e)
        {
            ResevationAppt reservationAppResFromDb = (ResevationAppt)((RadMenuItem)sender).Tag;

            ((ReservationsViewModel)this.DataContext).SendTeeBookingText(reservationAppResFromDb);
        }

        /// <summary>
        /// Same Tag contract again; the view model sends both the text and the email for this
        /// appointment.
        /// </summary>
        private void SendTextAndEmail_Click(object sender, RadRoutedEventArgs e)
        {
            ResevationAppt reservationAppResFromDb = (ResevationAppt)((RadMenuItem)sender).Tag;

            ((ReservationsViewModel)this.DataContext).SendTeeBookingTextAndEmail(reservationAppResFromDb);
        }

        /// <summary>
        /// Opens the booking window in edit mode for the schedule's selected appointment. The
        /// window is created first because EditTeeBookingSlot builds the view model and assigns it
        /// as the window's DataContext. ShowDialog blocks until the window closes, so any code
        /// after this call runs only after the user finishes.
        /// </summary>
        private void ShowEditTeeBookingDialog(RadScheduleView myRadSchedule, ReservationsViewModel reserveTeeViewModel, int? holeGroup, string resourseid)
        {
            ReservationBookingAddEditWindow reservationTeeBookingWindow = new ReservationBookingAddEditWindow(EventAggregator, reserveTeeViewModel);
            reservationTeeBookingWindow.Owner = Application.Current.MainWindow;

            ResevationAppt editObj = myRadSchedule.SelectedAppointment as ResevationAppt;

            // holeGroup and resourseid come from the caller; a null holeGroup leaves the new view
            // model's HoleGroup unchanged.
            EditTeeBookingSlot(editObj, reserveTeeViewModel, holeGroup, resourseid, reservationTeeBookingWindow);

            reservationTeeBookingWindow.ShowDialog();
        }

        /// <summary>
        /// Opens the booking window for a new booking in an empty slot, unless the past-time rule
        /// refuses it. The booking date is the view model's SelectedDate combined with the slot's
        /// hour and minute, with seconds dropped. For example, a slot starting at 14:30:45 on the
        /// selected day gives that day at 14:30:00.
        /// </summary>
        private void ShowAddTeeBookingDialog(ReservationsViewModel reserveTeeViewModel, RadScheduleView myRadSchedule, DateTime startTime, DateTime endTime, int holeGroup, string resourseTypeid)
        {
            var dt = new DateTime(reserveTeeViewModel.SelectedDate.Year, reserveTeeViewModel.SelectedDate.Month, reserveTeeViewModel.SelectedDate.Day, startTime.Hour, startTime.Minute, 0);
            // A null setting counts as not allowed. Any other value goes through its string form
            // into Convert.ToBoolean, so "True" or "False" parse and other text throws
            // FormatException.
            bool CanCreateBookingsInPast = false;

            if (ApplicationData.Instance.Settings.CanCreateBookingsInPast == null)
            {
                CanCreateBookingsInPast = false;
            }
            else
            {
                CanCreateBookingsInPast = Convert.ToBoolean(ApplicationData.Instance.Settings.CanCreateBookingsInPast.ToString());
            }
            // The past-time check applies only to the day and week views; month and timeline views
            // skip it.
            if (myRadSchedule.ActiveViewDefinition is DayViewDefinition || myRadSchedule.ActiveViewDefinition is WeekViewDefinition)
            {
                // The test uses <=, so a slot whose start equals the current time is refused as
                // well.
                if (!CanCreateBookingsInPast && dt <= DateTime.Now)
                {
                    // The message is queued on the dispatcher so it appears after this input
                    // handler returns; the method returns at once without opening a window.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("Reservation time should be later than now.");
                    }));
                    return;
                }
            }

            ReservationBookingAddEditWindow reservationTeeBookingWindow = new ReservationBookingAddEditWindow(EventAggregator, reserveTeeViewModel);
            reservationTeeBookingWindow.Owner = Application.Current.MainWindow;

            // InitAddEditTeeBookingDialog fills the view model with defaults and sets it as the
            // window's DataContext before the window is shown.
            InitAddEditTeeBookingDialog(reserveTeeViewModel, startTime, endTime, holeGroup, reservationTeeBookingWindow, resourseTypeid);

            reservationTeeBookingWindow.ShowDialog();
        }

        /// <summary>
        /// Builds six player-count entries with Id 1 to 6, all unchecked. If tee sheet settings
        /// exist with at least one validation entry, each entry is copied into a new
        /// TeeSheetSettingsViewModel, and the player-count entry at the same position is made
        /// Visible. For example, four validation entries make entries 1 to 4 Visible, while entries
        /// 5 and 6 keep their default visibility.
        /// </summary>
        private ReservationBookingAddEditViewModel SetTeeSheetSettins(ReservationBookingAddEditViewModel editModel)
        {
            editModel.PlrSerialNumLst = new System.Collections.ObjectModel.ObservableCollection<PlayerNum>();
            for (int j = 1; j <= 6; j++)
            {
                editModel.PlrSerialNumLst.Add(new PlayerNum() { Id = j, IsChecked = false });
            }

            TeeSheetSettingsResModelRecord tss = ApplicationData.Instance.TeeSheetSettings;
            // A null settings object or an empty validation list leaves TeeSheetSettings as it was
            // and no entry visible.
            if (tss != null && tss.PlayerValidationList.Count > 0)
            {
                editModel.TeeSheetSettings = new TeeSheetSettingsViewModel();
                editModel.TeeSheetSettings.PlayerValidationList = new System.Collections.ObjectModel.ObservableCollection<PlayerValidationModel>();

                editModel.TeeSheetSettings.MaxNumber = tss.MaxNumber;
                for (int j = 0; j < tss.PlayerValidationList.Count; j++)
                {
                    editModel.TeeSheetSettings.PlayerValidationList.Add(new PlayerValidationModel()
                    {
                        SerialNumber = tss.PlayerValidationList[j].SerialNumber,
                        Name = tss.PlayerValidationList[j].Name,
                        EnableAnonymous = tss.PlayerValidationList[j].EnableAnonymous,
                        EnableFirstName = tss.PlayerValidationList[j].EnableFirstName,
                        EnableLastName = tss.PlayerValidationList[j].EnableLastName,
                        EnableEmail = tss.PlayerValidationList[j].EnableEmail,
                        EnablePhone = tss.PlayerValidationList[j].EnablePhone
                    });
                    // Visibility is set by position, so the loop needs no more validation entries
                    // than the six player-count entries built above.
                    editModel.PlrSerialNumLst[j].Visibility = "Visible";
                }
            }


            // Both confirmation defaults come from settings through Convert.ToBoolean; the edit
            // path later turns both off for existing bookings.
            editModel.EmailConfirmation = Convert.ToBoolean(ApplicationData.Instance.Settings.SendConfirmationEmailsByDefaultForPOSTeeTimeBookings) ? true : false;
            editModel.TextConfirmation = Convert.ToBoolean(ApplicationData.Instance.Settings.SendConfirmationTextByDefaultForPOSTeeTimeBookings) ? true : false;

            return editModel;
        }

        /// <summary>
        /// Prepares a new booking. Defaults are set in order: add mode, one player checked, a
        /// 10-unit interval, slot start and end as 24-hour HH:mm strings, the view's selected date,
        /// and the resource id. The view model is then bound to the window and its commands run.
        /// For example, a slot starting at 21:05 gives StartTime "21:05" in any culture.
        /// </summary>
        private void InitAddEditTeeBookingDialog(ReservationsViewModel reserveTeeViewModel, DateTime startTime, DateTime endTime, int holeGroup, ReservationBookingAddEditWindow reservationTeeBookingWindow, string resourseTypeid)
        {

            reservationTeeBookingViewModel = new ReservationBookingAddEditViewModel("ReservationsView", reserveTeeViewModel.RegionManager, reserveTeeViewModel.ServiceLocator, this.EventAggregator, reserveTeeViewModel);
            reservationTeeBookingViewModel.IsEdit = false;
            // Assumes the new view model already has its player-count list; index 0 is the
            // single-player entry.
            reservationTeeBookingViewModel.PlrSerialNumLst[0].IsChecked = true;
            reservationTeeBookingViewModel.Interval = 10;
            reservationTeeBookingViewModel.StartTime = startTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            reservationTeeBookingViewModel.EndTime = endTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            reservationTeeBookingViewModel.SelectedDate = reserveTeeViewModel.SelectedDate;
            // Convert.ToInt64 turns a null string into 0 and throws on text that is not a number.
            // The double-click path passes "0" when no resource title matches.
            reservationTeeBookingViewModel.ResourseTypeid = Convert.ToInt64(resourseTypeid);
            reservationTeeBookingWindow.DataContext = reservationTeeBookingViewModel;

            // Both commands run after DataContext is set, each with 1 as its parameter.
            reservationTeeBookingViewModel.PlayerCheckedCommand.Execute(1);

            reservationTeeBookingViewModel.GenerateReservationResourceCommand.Execute(1);

            // Initials are the uppercased first letters of the current user's first and last
            // names, so both names must be non-empty or the indexer throws.
            reservationTeeBookingViewModel.Initials = Convert.ToString(ApplicationData.Instance.CurrentUser.FirstName[0]).ToUpper() + Convert.ToString(ApplicationData.Instance.CurrentUser.LastName[0]).ToUpper();


            // A null BookingId keeps this dialog in create mode, as opposed to the edit path,
            // which copies the appointment's booking id.
            reservationTeeBookingViewModel.BookingId = null;
            reservationTeeBookingViewModel.HoleGroup = holeGroup;

            // New bookings hide the created/cancelled area; their individual visibilities below
            // simply follow whether the strings are empty.
            reservationTeeBookingViewModel.CreateaAndCancelled = Visibility.Collapsed;

            if (string.IsNullOrEmpty(reservationTeeBookingViewModel.CancelledAt))
            {
                reservationTeeBookingViewModel.CancelledAtVisibility = Visibility.Collapsed;
            }
            else
            {
                reservationTeeBookingViewModel.CancelledAtVisibility = Visibility.Visible;
            }

            if (string.IsNullOrEmpty(reservationTeeBookingViewModel.CreatedAt))
            {
                reservationTeeBookingViewModel.CreatedAtVisibility = Visibility.Collapsed;
            }
            else
            {
                reservationTeeBookingViewModel.CreatedAtVisibility = Visibility.Visible;
            }

            // Initial price lookup for the first player row, using the slot's resource id and zero
            // rule ids.
            reservationTeeBookingViewModel.GetCustomerPrice(resourseTypeid, reservationTeeBookingViewModel.PlayerList[0], true, false, 0, 0);

            ApplicationData.Instance.ReservationsView = this;
        }

        /// <summary>
        /// Cancels the schedule view's built-in appointment dialog so only the custom booking
        /// windows open. Dialogs with other view-model types are not affected.
        /// </summary>
        private void ScheduleView1_ShowDialog(object sender, ShowDialogEventArgs e)
        {

            if (e.DialogViewModel is AppointmentDialogViewModel)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs when the schedule view starts editing an appointment. It resolves the resource id
        /// from the appointment's first resource title, opens the modal edit window, and then
        /// resets the dirty flag. Only after that does it begin and commit the edit on the schedule
        /// view. The hole group is always 1 here.
        /// </summary>
        private void AppointmentEditingHandler(object sender, AppointmentEditingEventArgs e)

        {

            RadScheduleView myRadSchedule = sender as RadScheduleView;
            IAppointment appPlot = e.Appointment;
            ReservationsViewModel reserveTeeViewModel = myRadSchedule.DataContext as ReservationsViewModel;
            int holeGroup = 1;

            // A missing resource or one of another type gives null, and the title comparisons
            // below then look for a null title.
            var resoursetypename = appPlot.Resources.FirstOrDefault() as Resource;
            // If no resource type holds that title, resourseid is null. If the type is found but
            // the title isn't, the id defaults to 0 and the string becomes "0".
            string resourseid = reserveTeeViewModel.ReservationResourcesAndTypesCollection.FirstOrDefault(x => x.ReservationResources.Any(y => y.Title == resoursetypename?.ResourceName))?.ReservationResources.Where(y => y.Title == resoursetypename?.ResourceName).Select(y => y.ID).FirstOrDefault().ToString();

            ShowEditTeeBookingDialog(myRadSchedule, reserveTeeViewModel, holeGroup, resourseid);
            // Runs only after the modal dialog has closed, clearing the static dirty flag on the
            // tee booking view model.
            ReservationTeeBookingViewModel.isDirty = false;

            // Commit follows BeginEdit immediately, so the schedule view's edit of this
            // appointment is closed right after the dialog returns.
            myRadSchedule.BeginEdit(appPlot);
            myRadSchedule.Commit();

        }

        /// <summary>
        /// Fills a new edit view model from an existing appointment. Its sources are the
        /// appointment, the booking record from viewModel.GetTeeBooking, the cached
        /// TeeBookingsOnDateResponse and the cached resource types. Players are ordered organiser
        /// first, copied into the player rows with their stored price plans and repriced, and the
        /// slot rows are then matched to their resources. The appointment must have at least one
        /// member, and its booking must be present in the cached response.
        /// </summary>
        private void EditTeeBookingSlot(ResevationAppt editObj, ReservationsViewModel reserveTeeViewModel, int? holeGroup, string resourseid, ReservationBookingAddEditWindow reservationTeeBookingWindow)
        {
            reservationTeeBookingViewModel = new ReservationBookingAddEditViewModel("ReservationsView", reserveTeeViewModel.RegionManager, reserveTeeViewModel.ServiceLocator, this.EventAggregator, reserveTeeViewModel);
            reservationTeeBookingViewModel.IsEdit = true;

            // Serializing and deserializing the member list yields separate TeeBookingGroupMember
            // objects, so the dialog works on copies rather than on the appointment's own list.
            List<TeeBookingGroupMember> roupMemberslst = JsonConvert.DeserializeObject<List<TeeBookingGroupMember>>(JsonConvert.SerializeObject(editObj.MemBerList));
            // Editing starts with both confirmations off, unlike the settings-based defaults used
            // for new bookings.
            reservationTeeBookingViewModel.EmailConfirmation = false;
            reservationTeeBookingViewModel.TextConfirmation = false;

            reservationTeeBookingViewModel.StartTime = editObj.Start.ToString("HH:mm", CultureInfo.InvariantCulture);
            reservationTeeBookingViewModel.EndTime = editObj.End.ToString("HH:mm", CultureInfo.InvariantCulture);
            // The date comes from the appointment itself, not from the view's selected date, so
            // editing from week or month views keeps the booking's own day.
            reservationTeeBookingViewModel.SelectedDate = editObj.Start.Date;
            reservationTeeBookingViewModel.Notes = editObj.Notes;
            reservationTeeBookingViewModel.Initials = editObj.BookingClerkName;
            // Convert.ToInt64 maps a null resource id to 0 and throws on non-numeric text.
            reservationTeeBookingViewModel.ResourseTypeid = Convert.ToInt64(resourseid);
            reservationTeeBookingViewModel.isVirtualBooking = editObj.IsVirtual;

            // An empty stored value gives "". Otherwise the value is converted to local time and
            // formatted as "dd MMM yyyy, h:mm tt", so a time of 14:07 shows as "2:07 PM" after the
            // date.
            reservationTeeBookingViewModel.CreatedAt = string.IsNullOrEmpty(viewModel.GetTeeBooking(editObj.ID).CreatedAt.ToString()) ? "" : Convert.ToDateTime(viewModel.GetTeeBooking(editObj.ID).CreatedAt).ToLocalTime().ToString("dd MMM yyyy, h:mm tt");
            reservationTeeBookingViewModel.CancelledAt = string.IsNullOrEmpty(viewModel.GetTeeBooking(editObj.ID).CancelledAt.ToString()) ? "" : Convert.ToDateTime(viewModel.GetTeeBooking(editObj.ID).CancelledAt).ToLocalTime().ToString("dd MMM yyyy, h:mm tt");
            // Edit mode shows the created/cancelled area; only the cancelled line is then hidden
            // when there is no cancellation time.
            reservationTeeBookingViewModel.CreateaAndCancelled = Visibility.Visible;

            if (string.IsNullOrEmpty(reservationTeeBookingViewModel.CancelledAt))
            {
                reservationTeeBookingViewModel.CancelledAtVisibility = Visibility.Collapsed;
            }
            else
            {
                reservationTeeBookingViewModel.CancelledAtVisibility = Visibility.Visible;
            }

            // A null holeGroup keeps whatever HoleGroup the new view model started with.
            if (holeGroup.HasValue)
            {
                reservationTeeBookingViewModel.HoleGroup = holeGroup.Value;
            }
            reservationTeeBookingWindow.DataContext = reservationTeeBookingViewModel;
            // BookingId holds the booking's id and TeeCheckInID holds the appointment's own ID;
            // later steps use both.
            reservationTeeBookingViewModel.BookingId = editObj.TeeBookingId;
            reservationTeeBookingViewModel.TeeCheckInID = editObj.ID;

            // The stored source "Web" is shown as Online; any other value is shown as stored, and
            // a null value leaves just the label.
            if (viewModel.GetTeeBooking(editObj.ID).BookingSource == "Web")
            {
                reservationTeeBookingViewModel.BookingSource = "Booking Source : Online";
            }
            else
            {
                reservationTeeBookingViewModel.BookingSource = "Booking Source : " + viewModel.GetTeeBooking(editObj.ID).BookingSource;
            }

            // The first organiser goes first, followed by all non-organisers in their stored
            // order. For example, members A, B (organiser) and C become B, A, C. Any further
            // organiser is left out, because the second filter drops every organiser.
            var orgainiser = roupMemberslst.Where(x => x.IsOrganiser).FirstOrDefault();
            List<TeeBookingGroupMember> playerListlst = new List<TeeBookingGroupMember>();

            if (orgainiser != null)
                playerListlst.Add(orgainiser);

            playerListlst.AddRange(roupMemberslst.Where(x => !x.IsOrganiser).ToList());
            reservationTeeBookingViewModel.GeneratePlayersFromMembers(playerListlst);
            // The booking must exist in the cached day response, or the next line dereferences
            // null.
            var currentSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookings.Where(x => x.Id == editObj.TeeBookingId).FirstOrDefault();
            // Duration is the sum of each slot's end minus start in minutes of the day. For
            // example, slots 09:00–09:30 and 10:00–10:45 give 30 + 45 = 75.
            int duration = currentSlot.TeeBookingSlots.Sum(a => Convert.ToInt32((Convert.ToDateTime(a.EndTime).TimeOfDay.TotalMinutes - Convert.ToDateTime(a.StartTime).TimeOfDay.TotalMinutes)));

            // Copies each player by position into PlayerList, which must hold at least as many
            // rows as there are players.
            for (int GM = 1; GM <= playerListlst.Count; GM++)
            {
                reservationTeeBookingViewModel.PlayerList[GM - 1].CustomerId = playerListlst[GM - 1].CustomerId;
                reservationTeeBookingViewModel.PlayerList[GM - 1].GolferId = playerListlst[GM - 1].GolferId;
                reservationTeeBookingViewModel.PlayerList[GM - 1].IsOrganiser = playerListlst[GM - 1].IsOrganiser;
                reservationTeeBookingViewModel.PlayerList[GM - 1].Search = playerListlst[GM - 1].LastName;
                reservationTeeBookingViewModel.PlayerList[GM - 1].FirstName = playerListlst[GM - 1].FirstName;
                reservationTeeBookingViewModel.PlayerList[GM - 1].LastName = playerListlst[GM - 1].LastName;
                reservationTeeBookingViewModel.PlayerList[GM - 1].MemberNum = playerListlst[GM - 1].MembershipId;
                reservationTeeBookingViewModel.PlayerList[GM - 1].EmalAddress = playerListlst[GM - 1].Email;
                reservationTeeBookingViewModel.PlayerList[GM - 1].MobileNum = playerListlst[GM - 1].MobileNo;
                reservationTeeBookingViewModel.PlayerList[GM - 1].Id = playerListlst[GM - 1].ID;
                reservationTeeBookingViewModel.PlayerList[GM - 1].CartNumber = playerListlst[GM - 1].CartNumber;
                // A stored rack rate id makes the plan "Rack" with that id; otherwise it becomes
                // "CLASS" with the class rule id. A null price becomes 0. IsCart is a
                // case-sensitive "Ride" test on ClassName, so ClassName must not be null.
                reservationTeeBookingViewModel.PlayerList[GM - 1].SelectPricePlan = new PriceInfo
                {
                    Price = playerListlst[GM - 1].Price ?? 0,
                    RuleId = (playerListlst[GM - 1].RACKRateId != null ? playerListlst[GM - 1].RACKRateId : playerListlst[GM - 1].ClassRuleId),
                    ClassName = playerListlst[GM - 1].ClassName,
                    RuleType = playerListlst[GM - 1].RACKRateId != null ? "Rack" : "CLASS",
                    IsCart = playerListlst[GM - 1].ClassName.Contains("Ride"),
                    PunchCardRateId = playerListlst[GM - 1].PunchCardRateId,
                    Duration = duration
                };
                // Players priced under a stored tee pricing plan are flagged as history bookings;
                // the check-in handlers refuse virtual bookings for the same condition.
                reservationTeeBookingViewModel.PlayerList[GM - 1].IsHistoryBooking = playerListlst[GM - 1].TeePricingPlanId != null;

                // The rule id goes into the fifth argument for Rack plans and into the sixth for
                // CLASS plans, with 0 in the other. For example, a Rack plan with RuleId 12 passes
                // (…, 12, 0).
                reservationTeeBookingViewModel.GetCustomerPrice(resourseid, reservationTeeBookingViewModel.PlayerList[GM - 1], false, true, Convert.ToInt32(reservationTeeBookingViewModel.PlayerList[GM - 1].SelectPricePlan.RuleType == "Rack" ? reservationTeeBookingViewModel.PlayerList[GM - 1].SelectPricePlan.RuleId : 0), Convert.ToInt32(reservationTeeBookingViewModel.PlayerList[GM - 1].SelectPricePlan.RuleType == "CLASS" ? reservationTeeBookingViewModel.PlayerList[GM - 1].SelectPricePlan.RuleId : 0));
            }

            reservationTeeBookingViewModel.isFromEditClick = true;
            // Every row, including unfilled ones, is marked first-time after the copy and before
            // the total is recomputed.
            reservationTeeBookingViewModel.PlayerList.ToList().ForEach(x => x.IsFirstTime = true);
            reservationTeeBookingViewModel.UpdateTotalAmount();
            // Checks the player-count entry matching the number of players, so three players check
            // entry index 2. An empty member list would make this index -1.
            reservationTeeBookingViewModel.PlrSerialNumLst[playerListlst.Count - 1].IsChecked = true;

            // Only entries made Visible count as bookable. For example, 4 visible entries and 5
            // players show "You can't book more than 4 golfers."; otherwise any earlier error is
            // cleared.
            var visiblecount = reservationTeeBookingViewModel.PlrSerialNumLst.Where(p => p.Visibility == "Visible").Count();
            if (visiblecount < playerListlst.Count)
            {
                reservationTeeBookingViewModel.ErrorMessage = string.Format("You can't book more than {0} golfers.", visiblecount);
                reservationTeeBookingViewModel.ShowErrorMessage = true;
            }
            else
            {
                reservationTeeBookingViewModel.ErrorMessage = string.Empty;
                reservationTeeBookingViewModel.ShowErrorMessage = false;
            }
            // After the per-player pricing, a second lookup with no player and zero rule ids runs
            // at the booking level.
            reservationTeeBookingViewModel.GetCustomerPrice(resourseid, null, true, false, 0, 0);



            // Creates one resource row per booked slot, then fills each row from the cached
            // resource types. For each slot, every type is searched for a resource whose ID equals
            // the slot's resource id. On a match, the row gets that type, that resource, the full
            // type list as choices, the slot times and the slot ID. A slot with no match keeps its
            // generated defaults, and if several types match, the last one wins.
            reservationTeeBookingViewModel.GenerateReservationResourceAndType(currentSlot.TeeBookingSlots.Count);
            var slots = currentSlot.TeeBookingSlots;
            var ReservationResourcesAndTypeCollection = ApplicationData.Instance.ReservationResourcesAndTypeResponse.Record.ReservationResourceTypes;
            // cnt always equals s - 1, so slots and rows are walked in step.
            int cnt = 0;
            for (int s = 1; s <= slots.Count; s++)
            {
                foreach (var a in ReservationResourcesAndTypeCollection)
                {
                    var RR = a.ReservationResources.Where(x => x.ID == slots[cnt].ReservationResourceId).FirstOrDefault();
                    if (RR != null)
                    {
                        reservationTeeBookingViewModel.ReservationResourcesAndTypesList[s - 1].SelectReservationResourcesAndTypes1 = ReservationResourcesAndTypeCollection.Where(x => x.ID == RR.TypeId).FirstOrDefault();
                        reservationTeeBookingViewModel.ReservationResourcesAndTypesList[s - 1].SelectReservationResources = reservationTeeBookingViewModel.ReservationResourcesAndTypesList[s - 1].SelectReservationResourcesAndTypes1.ReservationResources.Where(x => x.ID == RR.ID).FirstOrDefault();
                        reservationTeeBookingViewModel.ReservationResourcesAndTypesList[s - 1].ReservationResourcesAndTypes1 = ReservationResourcesAndTypeCollection;
                        reservationTeeBookingViewModel.ReservationResourcesAndTypesList[s - 1].ReservationStartTime = slots[cnt].StartTime;
                        reservationTeeBookingViewModel.ReservationResourcesAndTypesList[s - 1].ReservationEndTime = slots[cnt].EndTime;
                        reservationTeeBookingViewModel.ReservationResourcesAndTypesList[s - 1].TeeBookingSlotId = slots[cnt].ID;
                    }
                }
                cnt++;
            }
            // The appointment receives the aggregator so it can publish events itself.
            editObj.GetAllEvent = EventAggregator;
            ApplicationData.Instance.ReservationsView = this;

        }

        /// <summary>
        /// Check-in is refused for virtual (repeated) bookings whose members carry a stored tee
        /// pricing plan id; all other bookings, including a null Tag, go straight to the view
        /// model.
        /// </summary>
        private void Checkin_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            ResevationAppt editObj = (ResevationAppt)((RadMenuItem)sender).Tag;
            if (editObj != null && editObj.IsVirtual && editObj.MemBerList != null)
            {
                if (editObj.MemBerList.Any(m => m.TeePricingPlanId.HasValue))
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("Repetition booking with old tee pricing plan cannot be checked in.");
                    }));
                    return;
                }
            }
            ((ReservationsViewModel)this.DataContext).InitiateCheckinTeeBookingToPOSOrder(editObj);
        }

        /// <summary>
        /// Same refusal rule as Checkin_MenuItem_Click, but it starts the quick check-in flow
        /// instead.
        /// </summary>
        private void QuickCheckin_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ResevationAppt editObj = (ResevationAppt)((RadMenuItem)sender).Tag;
            if (editObj != null && editObj.IsVirtual && editObj.MemBerList != null)
            {
                if (editObj.MemBerList.Any(m => m.TeePricingPlanId.HasValue))
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("Repetition booking with old tee pricing plan cannot be checked in.");
                    }));
                    return;
                }
            }
            ((ReservationsViewModel)this.DataContext).InitiateQuickCheckinTeeBookingToPOSOrder(editObj);
        }

        /// <summary>
        /// Opens the edit dialog for the schedule's selected appointment from its context menu. The
        /// schedule view is found by walking up the visual tree from the grid the menu opened on.
        /// The view model created here is replaced when EditTeeBookingSlot builds its own, so the
        /// edit dialog uses that one.
        /// </summary>
        private void Edit_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            RadMenuItem item = sender as RadMenuItem;
            if (item != null)
            {
                RadContextMenu context = item.CommandParameter as RadContextMenu;
                if (context != null)
                {
                    Grid grid = context.UIElement as Grid;
                    RadScheduleView obj = GetVisualParent<RadScheduleView>(grid);
                    ReservationsViewModel reserveTeeViewModel = obj.DataContext as ReservationsViewModel;
                    ResevationAppt editObj = obj.SelectedAppointment as ResevationAppt;
                    var resoursetypename = editObj.Resources.FirstOrDefault() as Resource;
                    // With the null-conditional step, a title found in no resource type gives a
                    // null resource id, which becomes 0 later.
                    string resourseid = reserveTeeViewModel.ReservationResourcesAndTypesCollection.FirstOrDefault(x => x.ReservationResources.Any(y => y.Title == resoursetypename?.ResourceName))?.ReservationResources.Where(y => y.Title == resoursetypename?.ResourceName).Select(y => y.ID).FirstOrDefault().ToString();
                    ReservationsViewModel reserveTeeViewModel1 = obj.DataContext as ReservationsViewModel;
                    this.reservationTeeBookingViewModel = new ReservationBookingAddEditViewModel("ReservationsView", reserveTeeViewModel1.RegionManager, reserveTeeViewModel1.ServiceLocator, reserveTeeViewModel1.EventAggregator, reserveTeeViewModel1);
                    this.reservationTeeBookingViewModel.EmailConfirmation = false;
                    this.reservationTeeBookingViewModel.TextConfirmation = false;
                    ShowEditTeeBookingDialog(obj, reserveTeeViewModel, 1, resourseid);
                    // Clears the static dirty flag of EditAppointmentDialogViewModel once the
                    // modal dialog has returned.
                    EditAppointmentDialogViewModel.isDirty = false;
                }

            }
        }

        /// <summary>
        /// Walks up from the given object itself, so the start object is returned if it is already
        /// a T. Returns null when the input is not a DependencyObject or no ancestor matches.
        /// </summary>
        public T GetVisualParent<T>(object childObject) where T : Visual
        {
            DependencyObject child = childObject as DependencyObject;
            while ((child != null) && !(child is T))
            {
                child = VisualTreeHelper.GetParent(child);
            }
            return child as T;
        }

        /// <summary>
        /// Asks for confirmation with the no-show revenue checkbox hidden; only a Yes result
        /// cancels. The email choice is copied to the view model first, so it is in place when the
        /// cancellation runs.
        /// </summary>
        private void Cancel_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            CancelBookingCOnfirmationPopUpWindow canclpoup = new CancelBookingCOnfirmationPopUpWindow();
            canclpoup.CheckBoxNoShowRevenue.Visibility = Visibility.Collapsed;
            canclpoup.ShowDialog();

            if (canclpoup.viewModel.CancelMessgeBoxResult == MessageBoxResult.Yes)
            {
                viewModel.ShouldSendCancellationEmail = canclpoup.ShouldSendCancellationEmail;
                ResevationAppt editObj = (ResevationAppt)((RadMenuItem)sender).Tag;
                ((ReservationsViewModel)this.DataContext).CancelTeeBookingToPOSOrder(editObj);
            }    
        }

        /// <summary>
        /// Opens the repeat window for the schedule's selected appointment. The resource lookup
        /// here has no null-conditional step, so it expects some resource type to hold a resource
        /// titled like the appointment's first resource.
        /// </summary>
        private void Repeat_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            RadMenuItem item = sender as RadMenuItem;
            if (item != null)
            {
                RadContextMenu context = item.CommandParameter as RadContextMenu;
                if (context != null)
                {
                    Grid grid = context.UIElement as Grid;
                    RadScheduleView obj = GetVisualParent<RadScheduleView>(grid);
                    ReservationsViewModel reserveTeeViewModel = obj.DataContext as ReservationsViewModel;
                    ResevationAppt editObj = obj.SelectedAppointment as ResevationAppt;
                    var resoursetypename = editObj.Resources.FirstOrDefault() as Resource;
                    string resourseid = reserveTeeViewModel.ReservationResourcesAndTypesCollection.FirstOrDefault(x => x.ReservationResources.Any(y => y.Title == resoursetypename?.ResourceName)).ReservationResources.Where(y => y.Title == resoursetypename?.ResourceName).Select(y => y.ID).FirstOrDefault().ToString();
                    ReservationsViewModel reserveTeeViewModel1 = obj.DataContext as ReservationsViewModel;
                    this.reservationTeeBookingViewModel = new ReservationBookingAddEditViewModel("ReservationsView", reserveTeeViewModel1.RegionManager, reserveTeeViewModel1.ServiceLocator, reserveTeeViewModel1.EventAggregator, reserveTeeViewModel1);
                    ShowReservationsRepeatBookingDialog(obj, reserveTeeViewModel, 1, resourseid);
                }

            }
        }

        /// <summary>
        /// Stores the resolved resource id on the appointment before either window or view model
        /// sees it. The window is built with the appointment, but its DataContext is replaced by a
        /// separately built view model, and that view model's AfterDone is the event handled here.
        /// When it fires, the window closes and a reload of booking data is queued on the
        /// dispatcher.
        /// </summary>
        private void ShowReservationsRepeatBookingDialog(RadScheduleView myRadSchedule, ReservationsViewModel reserveTeeViewModel, int? holeGroup, string resourseid)
        {

            var editObj = myRadSchedule.SelectedAppointment as ResevationAppt;
            editObj.ReservationResourceId = resourseid;
            ReservationsRepeatBookingWindow reservationTeeBookingWindow = new ReservationsRepeatBookingWindow(EventAggregator, editObj);
            reservationTeeBookingWindow.Owner = Application.Current.MainWindow;



            var vm = new ReservationsRepeatBookingViewModel(EventAggregator, editObj);
            reservationTeeBookingWindow.DataContext = vm;
            vm.AfterDone += (s, args) =>
            {
                reservationTeeBookingWindow.Close();
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    viewModel.GetReservationTeeBookingData(null, false);
                }));
            };


            reservationTeeBookingWindow.ShowDialog();
        }

        /// <summary>
        /// Deleting an appointment in the schedule view cancels its booking through the view model;
        /// the cast gives null for other appointment types.
        /// </summary>
        private void RadScheduleView1_AppointmentDeleted(object sender, AppointmentDeletedEventArgs e)
        {
            viewModel.CancelTeeBookingToPOSOrder(e.Appointment as ResevationAppt);
        }

        /// <summary>
        /// Marks the opening as handled, which keeps the menu closed, when the click was on a
        /// highlight item or an appointment, or when no grid with a parent was clicked. It does the
        /// same when the grid's parent is not a RadTransitionControl. So this menu opens only on
        /// empty cells inside the transition control.
        /// </summary>
        private void RadContextMenu_Opening(object sender, RadRoutedEventArgs e)
        {
            RadContextMenu context = sender as RadContextMenu;

            if (context.GetClickedElement<HighlightItem>() != null)
            {
                e.Handled = true;
                return;
            }

            if (context.GetClickedElement<AppointmentItem>() != null)
            {
                e.Handled = true;
                return;
            }

            Grid grid = context.GetClickedElement<Grid>();

            if (grid == null || grid.Parent == null)
            {
                e.Handled = true;
                return;
            }

            if (grid.Parent.GetType() != typeof(RadTransitionControl))
            {
                e.Handled = true;
            }

            Slot slot = context.GetClickedElement<RadScheduleView>()?.SelectedSlot;
        }

        /// <summary>
        /// A double click on an empty slot opens a new booking of the slot's resource; one on a
        /// booking is handled by AppointmentEditingHandler.
        /// </summary>
        private void ScheduleView1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The arguments are never read, so MenuItem_Click and TeeBlockedSlot__MenuItem_Click
            // call this with null.
            var myRadSchedule = sender as RadScheduleView;
            var reserveTeeViewModel = myRadSchedule?.DataContext as ReservationsViewModel;
            var slot = myRadSchedule?.SelectedSlot;
            // Leaves when an appointment is selected, so a double click on a booking does not also
            // open a new one.
            if (reserveTeeViewModel == null || slot == null || myRadSchedule.SelectedAppointment != null)
            {
                return;
            }
            var resource = slot.Resources.OfType<Resource>().FirstOrDefault();
            // Searches resources across all types by title; with no match, FirstOrDefault gives 0,
            // so the id passed on is "0".
            string resourseTypeid = reserveTeeViewModel.ReservationResourcesAndTypesCollection.SelectMany(x => x.ReservationResources).Where(y => y.Title == resource?.ResourceName).Select(y => y.ID).FirstOrDefault().ToString();
            ShowAddTeeBookingDialog(reserveTeeViewModel, myRadSchedule, slot.Start, slot.End, 1, resourseTypeid);
            // Clears the static dirty flag after the modal add dialog has returned.
            ReservationTeeBookingViewModel.isDirty = false;
        }

        private void MenuItem_Click(object sender, RadRoutedEventArgs e)
        {

            // Reuses the double-click path, which acts on the schedule view's current
            // SelectedSlot.
            ScheduleView1_MouseDoubleClick(RadScheduleView1, null);
        }

        /// <summary>
        /// Week, month and timeline views reload bookings for their whole visible range. The day
        /// view reloads through its own call, but only once IsViewLoad is true.
        /// </summary>
        private void RadScheduleView1_VisibleRangeChanged(object sender, EventArgs e)
        {
            var rss = sender as RadScheduleView;
            if (rss.ActiveViewDefinition is WeekViewDefinition)
            {
                var StartDt = rss.VisibleRange.Start;
                var EndDt = rss.VisibleRange.End;
                viewModel.GetReservationTeeBookingBetweenTwoDates(StartDt, EndDt, null, false);

            }
            else if (rss.ActiveViewDefinition is MonthViewDefinition)
            {
                var StartDt = rss.VisibleRange.Start;
                var EndDt = rss.VisibleRange.End;
                viewModel.GetReservationTeeBookingBetweenTwoDates(StartDt, EndDt, null, false);
            }
            else if (rss.ActiveViewDefinition is TimelineViewDefinition)
            {
                var StartDt = rss.VisibleRange.Start;
                var EndDt = rss.VisibleRange.End;
                viewModel.GetReservationTeeBookingBetweenTwoDates(StartDt, EndDt, null, false);
            }
            else if (rss.ActiveViewDefinition is DayViewDefinition)
            {
                if (viewModel.IsViewLoad)
                {
                    viewModel.GetReservationTeeBookingData(null, false);
                }
            }
        }

        private void Event_ContextMenuOpening1(object sender, ContextMenuEventArgs e)
        {
            Grid grid = sender as Grid;
            ContextMenu contextMenu = grid.ContextMenu;
            var dddd = grid.DataContext as DecorationBlock;
            var ss = dddd?.Slot as TeeBlockSlot;
            Slot slot = null;
            TimeSpan? slotDuration = default(TimeSpan?);
            // Only front hole-group blocks take the schedule view's selected slot and its
            // duration.
            if (ss?.HoleGroup == "front")
            {
                slot = RadScheduleView1?.SelectedSlot;
                if (slot != null)
                {
                    slotDuration = RadScheduleView1?.SelectedSlot.Duration();
                }
            }
            if (slot != null && slotDuration.HasValue)
            {
                var paste = contextMenu.Items.OfType<MenuItem>().FirstOrDefault(x => x.Header.ToString() == "Tee Booking");
            }
        }

        /// <summary>
        /// The title and block type are set before InitiateBlockSlots so the block dialog opens for
        /// a no-activities block.
        /// </summary>
        private void Front_BlockSlot_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            blockDialog.Height = this.ActualHeight;
            viewModel.WindowTitile = "No Activities Block";
            viewModel.blockType = ReservationBlockType.NoReservationsBlock;
            viewModel.InitiateBlockSlots();
        }
        /// <summary>
        /// Routes a block slot's edit by type: blocked slots go to the block editor, activity
        /// leagues and outings to their event windows, and golf outings and leagues do nothing. A
        /// null EventId is passed on as 0.
        /// </summary>
        private void EditBlockedSlot_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = (MenuItem)sender;
            var SelectedSlot = menuItem.Tag as TeeBlockSlot;
            if (SelectedSlot.Type == TeeBlockSlotType.BlockedSlot)
            {
                EditTeeBlockedSlot(SelectedSlot);
            }
            else if (SelectedSlot.Type == TeeBlockSlotType.GolfOuting || SelectedSlot.Type == TeeBlockSlotType.GolfLeague)
            {

            }
            else if (SelectedSlot.Type == TeeBlockSlotType.ActivityLeague)
            {
                EditActivityLeague(SelectedSlot.EventId.GetValueOrDefault());
            }

            else if (SelectedSlot.Type == TeeBlockSlotType.ActivityOuting)
            {
                EditActivityOuting(SelectedSlot.EventId.GetValueOrDefault());
            }




        }

        /// <summary>
        /// Opens the repeat-block window for the block slot in Tag. When its view model reports
        /// done, the window closes and a booking reload is queued on the dispatcher.
        /// </summary>
        private void RepeatBlockedSlot_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = (MenuItem)sender;
            var SelectedSlot = menuItem.Tag as TeeBlockSlot;

            RepeatBlockedSlotWindow repeatBlockedSlot = new RepeatBlockedSlotWindow();
            repeatBlockedSlot.Owner = Application.Current.MainWindow;

            var vm = new ReservationRepeatBlockViewModel(SelectedSlot);
            repeatBlockedSlot.DataContext = vm;

            vm.AfterDone += (s, args) =>
            {
                repeatBlockedSlot.Close();
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {


                    viewModel.GetReservationTeeBookingData(null, false);

                }));
            };
            repeatBlockedSlot.ShowDialog();

        }



        /// <summary>
        /// Set only while TeeBlockedSlot__MenuItem_Click runs and cleared before it returns.
        /// </summary>
        private TeeBlockSlot SelectedSlot;

        /// <summary>
        /// Clicking a front block refuses bookings on a no-reservations block and shows an alert.
        /// For any other block it opens the add dialog through the double-click path, which uses
        /// the schedule's selected slot rather than the block. Afterwards the block's Start and End
        /// are written back to the values read on entry.
        /// </summary>
        private void TeeBlockedSlot__MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = (MenuItem)sender;
            this.SelectedSlot = menuItem.Tag as TeeBlockSlot;
            var SelectedSlot = menuItem.Tag as TeeBlockSlot;
            var menusss = menuItem.Tag as TeeBlockSlot;

            var startDate = this.SelectedSlot.Start;
            var endDatre = this.SelectedSlot.End;

            DateTime selectedSlotStartTime = startDate;
            DateTime selectedSlotEndTime = endDatre;
            if (SelectedSlot.HoleGroup == "front")
            {
                var changeSideMenu = RadScheduleView1;
                if (SelectedSlot.BlockType == ReservationBlockType.NoReservationsBlock)
                {
                    AlertManager.ShowAlert("Reservation is blocked. You must delete the block at this time before booking an activity reservation.", null, 2000);
                }
                else
                {
                    ScheduleView1_MouseDoubleClick(RadScheduleView1, null);
                }
            }
            this.SelectedSlot = null;
            ((DateSpan)menusss).Start = selectedSlotStartTime;
            ((DateSpan)menusss).End = selectedSlotEndTime;
        }

        /// <summary>
        /// Chooses the dialog title by block type; other block types keep the previous title. The
        /// view model then opens the block for editing.
        /// </summary>
        public void EditTeeBlockedSlot(TeeBlockSlot slot)
        {
            if (slot.BlockType == ReservationBlockType.NoReservationsBlock)
            {
                viewModel.WindowTitile = "No Activities Block";
            }
            if (slot.BlockType == ReservationBlockType.NoOnlineReservationsBlock)
            {
                viewModel.WindowTitile = "No Online Reservations Block";
            }
            if (slot.BlockType == ReservationBlockType.ReservationsInstructionsBlock)
            {
                viewModel.WindowTitile = "Add Reservations Instructions";
            }
            viewModel.InitiateEditBlockedSlots(slot);
        }

        /// <summary>
        /// Loads the event's details and, on an OK status, opens the league window on the
        /// dispatcher. Both its edit events go to ViewModel_AfterEdit. Any other status shows the
        /// response's ErrorMessage.
        /// </summary>
        public void EditActivityLeague(long eventId)
        {
            POSDataAccess.EventDetails(eventId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        BanquetEventResponseBody objBanquetEventResponseBody = JsonConvert.DeserializeObject<BanquetEventResponseBody>(xx.Content);
                        editActivityEventWindow = new AddActivityLeagueManager(objBanquetEventResponseBody.Record.Event, EventAggregator);
                        editActivityEventWindow.viewModel.IsOtherTabsEnable = true;
                        editActivityEventWindow.viewModel.AfterEdit += ViewModel_AfterEdit;
                        editActivityEventWindow.viewModel.AfterEditGolferDetails += ViewModel_AfterEdit;
                        editActivityEventWindow.Owner = Application.Current.MainWindow;
                        editActivityEventWindow.ShowDialog();
                    }));
                }
                else
                {

                    MessageBox.Show(xx.ErrorMessage);
                }
            });
        }

        /// <summary>
        /// Same flow as EditActivityLeague, but for the outing window, whose edit events only
        /// reload the view.
        /// </summary>
        public void EditActivityOuting(long eventId)
        {
            POSDataAccess.EventDetails(eventId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        BanquetEventResponseBody objBanquetEventResponseBody = JsonConvert.DeserializeObject<BanquetEventResponseBody>(xx.Content);
                        golfOutingEventWindow = new ActivityOutingAddNewEventWindow(objBanquetEventResponseBody.Record.Event, EventAggregator);
                        golfOutingEventWindow.viewModel.AfterEdit += OutingViewModel_AfterEdit;
                        golfOutingEventWindow.viewModel.AfterEditGolferDetails += OutingViewModel_AfterEdit;
                        golfOutingEventWindow.Owner = Application.Current.MainWindow;
                        golfOutingEventWindow.ShowDialog();
                    }));
                }
                else
                {

                    MessageBox.Show(xx.ErrorMessage);
                }
            });
        }

        /// <summary>
        /// Reloads the view after a league edit; the league window is closed only when its view
        /// model is in payment mode, and otherwise stays open.
        /// </summary>
        private void ViewModel_AfterEdit(object sender, EventArgs e)
        {
            viewModel.LoadViewData();
            this.UpdateLayout();
            if (editActivityEventWindow.viewModel.IsPaymentMode)
            {
                editActivityEventWindow.Close();
            }
        }

        /// <summary>
        /// Reloads after an outing edit, leaving the outing window open.
        /// </summary>
        private void OutingViewModel_AfterEdit(object sender, EventArgs e)
        {
            viewModel.LoadViewData();
            this.UpdateLayout();
        }

        /// <summary>
        /// Deletes the block in Tag only after the user answers Yes.
        /// </summary>
        private void DeleteBlockedSlot_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are you sure, you want to delete this block?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                var menuItem = (MenuItem)sender;
                var SelectedSlot = menuItem.Tag as TeeBlockSlot;
                viewModel.DeleteTeeBlockedSlot(SelectedSlot);
            }
        }

        private void DropDownPopup_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void blockBookingClose_Click(object sender, RoutedEventArgs e)
        {
            // The open flag is cleared before the dialog closes.
            viewModel.IsBlockTeeSlotOpen = false;
            this.blockDialog.Close();
        }

        private void PART_InputPopup_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void RadDateTimePicker_TouchEnter(object sender, System.Windows.Input.TouchEventArgs e)
        {
            // Starts an external process each time a touch enters the date-time picker.
            System.Diagnostics.Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
        }


        private void Front_No_Online_Bookings(object sender, RadRoutedEventArgs e)
        {
            // Uses the view's Height, while the no-activities block uses ActualHeight.
            blockDialog.Height = this.Height;
            viewModel.WindowTitile = "No Online Reservations Block";
            viewModel.blockType = ReservationBlockType.NoOnlineReservationsBlock;
            viewModel.InitiateBlockSlots();
        }


        private void Front_Add_Instructions_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as the other block types: set the title and block type, then initiate.
            blockDialog.Height = this.Height;
            viewModel.WindowTitile = "Add Reservations Instructions";
            viewModel.blockType = ReservationBlockType.ReservationsInstructionsBlock;
            viewModel.InitiateBlockSlots();
        }

        private void Event_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }

        private void ContextMenu_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Outings only show a message; leagues start check-in. A league slot must carry an
        /// EventId, since Value is read directly.
        /// </summary>
        private void ActivityCheckin_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var SelectedSlot = ((MenuItem)sender).Tag as TeeBlockSlot;
            if (SelectedSlot.Type == TeeBlockSlotType.ActivityOuting)
            {
                MessageBox.Show("This is a activity outing event!");
            }
            else if (SelectedSlot.Type == TeeBlockSlotType.ActivityLeague)
            {
                CheckinActivityEvent(SelectedSlot.EventId.Value, SelectedSlot.EventScheduleId);
            }
        }

        /// <summary>
        /// Fetches the event, then on the dispatcher checks its type. For a league, it opens the
        /// check-in popup for the schedule and the view's selected date formatted as "yyyy-MM-dd";
        /// its AfterEdit reloads the view and closes the popup. An outing only shows a message, and
        /// a failed request shows the response's ErrorMessage.
        /// </summary>
        public void CheckinActivityEvent(long eventId, long? eventScheduleId)
        {
            BanquetEvent objBanquetEvent = new BanquetEvent();
            POSDataAccess.EventDetails(eventId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        BanquetEventResponseBody objBanquetEventResponseBody = JsonConvert.DeserializeObject<BanquetEventResponseBody>(xx.Content);
                        objBanquetEvent = objBanquetEventResponseBody.Record.Event;
                        if (objBanquetEvent.GolflerEventType == Models.GolferEventType.GetEventType(Models.TeeBlockSlotType.ActivityLeague))
                        {
                            DateTime currentDate = Convert.ToDateTime(viewModel.SelectedDate);
                            string currentUtcDate = currentDate.ToString("yyyy-MM-dd");
                            chekinpopup = new ActivityLeagueCheckinPopup(objBanquetEvent, eventScheduleId, currentUtcDate, EventAggregator);
                            chekinpopup.viewModel.AfterEdit += ViewModel_AfterEditOnGolfLeagueCheckin;
                            chekinpopup.Owner = Application.Current.MainWindow;
                            chekinpopup.ShowDialog();
                        }
                        else if (objBanquetEvent.GolflerEventType == Models.GolferEventType.GetEventType(Models.TeeBlockSlotType.ActivityOuting))
                        {
                            MessageBox.Show("This is a activity outing event");
                        }
                    }));
                }
                else
                {
                    MessageBox.Show(xx.ErrorMessage);
                }
            });
        }

        /// <summary>
        /// Reloads the view, refreshes the layout, then closes the popup kept in chekinpopup.
        /// </summary>
        private void ViewModel_AfterEditOnGolfLeagueCheckin(object sender, EventArgs e)
        {
            viewModel.LoadViewData();
            this.UpdateLayout();
            chekinpopup.Close();
        }

        /// <summary>
        /// After confirmation, removes the resource schedule; a null schedule resource id is sent
        /// as 0.
        /// </summary>
        private void DeleteEventScheduleSlot_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are you sure, you want to delete this event schedule?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                var menuItem = (MenuItem)sender;
                var SelectedSlot = menuItem.Tag as TeeBlockSlot;
                viewModel.DeleteResourceSchedule(SelectedSlot.EventScheduleResourceId.GetValueOrDefault());
            }
        }

        /// <summary>
        /// Collects the selected bookings as "Copy" clones and stores them in the view model; a
        /// null result is stored the same way.
        /// </summary>
        private void Copy_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            var teeBookingClones = GetRequestObjectForCopyAndCut(sender, e, "Copy");
            viewModel.ActivitySaveToMemory(teeBookingClones);
        }

        /// <summary>
        /// Same as copying, but each clone is marked "Cut".
        /// </summary>
        private void Cut_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            var teeBookingClones = GetRequestObjectForCopyAndCut(sender, e, "Cut");
            viewModel.ActivitySaveToMemory(teeBookingClones);
        }

        /// <summary>
        /// Finds the schedule view above the menu's grid and shows the customer profile for its
        /// selected appointment.
        /// </summary>
        private void ViewCustomerProfile_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ResevationAppt appModel = null;
            RadMenuItem item = sender as RadMenuItem;
            if (item != null)
            {
                RadContextMenu context = item.CommandParameter as RadContextMenu;
                if (context != null)
                {
                    Grid grid = context.UIElement as Grid;
                    RadScheduleView obj = GetVisualParent<RadScheduleView>(grid);
                    ReservationsViewModel reserveTeeViewModel = obj.DataContext as ReservationsViewModel;
                    appModel = obj.SelectedAppointment as ResevationAppt;
                    ViewCustomerProfileOnBooking(appModel);
                }
            }

        }

        /// <summary>
        /// Takes the first member from a JSON copy of the member list, which must not be empty. The
        /// profile opens only for a positive CustomerId. If the dialog returns false after a
        /// successful save, the saved customer is copied into the selected player of
        /// editAppointmentDialogVm when that view model and player exist.
        /// </summary>
        public void ViewCustomerProfileOnBooking(ResevationAppt resevationAppt)
        {
            TeeBookingGroupMember currObj = JsonConvert.DeserializeObject<List<TeeBookingGroupMember>>(JsonConvert.SerializeObject(resevationAppt.MemBerList)).First();
            if (currObj.CustomerId.HasValue && currObj.CustomerId > 0)
            {
                AddCustomerPopUp addCustomerWindow = new AddCustomerPopUp(Convert.ToInt64(currObj.CustomerId), EventAggregator);
                addCustomerWindow.Owner = Application.Current.MainWindow;
                addCustomerWindow.viewModel.AfterUpdate += After_Update;
                if (!addCustomerWindow.ShowDialog().Value)
                {
                    if (addCustomerWindow.viewModel.IsGeneralSaveSuccess)
                    {
                        CustomerData customerData = new CustomerData();
                        customerData.LastName = addCustomerWindow.viewModel.Customer.LastName;
                        customerData.FirstName = addCustomerWindow.viewModel.Customer.FirstName;
                        customerData.Email = addCustomerWindow.viewModel.Customer.Email;
                        customerData.MobileNo = addCustomerWindow.viewModel.Customer.MobileNo;
                        customerData.GolferID = 0;
                        // The customer id is cast to int, so ids beyond the int range would not
                        // survive.
                        customerData.CustomerId = (int)addCustomerWindow.viewModel.CustomerId;
                        customerData.CourseMemberShip = addCustomerWindow.viewModel.CourseMemberShip;
                        if (editAppointmentDialogVm != null && editAppointmentDialogVm.SelectedPlayer != null)
                        {
                            editAppointmentDialogVm.SelectedPlayer.SelectedCustomer = customerData;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reprices the selected player whenever the profile view model reports an update, if that
        /// view model and player exist.
        /// </summary>
        private void After_Update(object sender, EventArgs args)
        {
            if (editAppointmentDialogVm != null && editAppointmentDialogVm.SelectedPlayer != null)
            {
                editAppointmentDialogVm.GetCustomerPrice(editAppointmentDialogVm.SelectedPlayer, false, false);
            }
        }

        /// <summary>
        /// Builds clone requests from every ResevationAppt selected in the schedule view, or from
        /// the selected appointment alone when none are. Each clone keeps the times of day, the
        /// date as "yyyy-MM-dd", the hole group, the resource id and the cloneType. It returns an
        /// empty list when the sender or context menu is missing, and null when viewModel or its
        /// Interval is null.
        /// </summary>
        private List<TeeBookingClone> GetRequestObjectForCopyAndCut(object sender, RoutedEventArgs e, string cloneType)
        {
            List<TeeBookingClone> reservationAppResFromDb = new List<TeeBookingClone>();
            RadMenuItem item = sender as RadMenuItem;
            if (item != null)
            {
                RadContextMenu context = item.CommandParameter as RadContextMenu;
                if (context != null)
                {
                    Grid grid = context.UIElement as Grid;
                    RadScheduleView obj = GetVisualParent<RadScheduleView>(grid);
                    ReservationsViewModel reserveTeeViewModel = obj.DataContext as ReservationsViewModel;
                    ResevationAppt editObj = obj.SelectedAppointment as ResevationAppt;
                    var resoursetypename = editObj.Resources.FirstOrDefault() as Resource;
                    // This lookup has no null-conditional step, so it expects some resource type
                    // to hold a resource titled like the appointment's first resource.
                    string resourseid = reserveTeeViewModel.ReservationResourcesAndTypesCollection.FirstOrDefault(x => x.ReservationResources.Any(y => y.Title == resoursetypename?.ResourceName)).ReservationResources.Where(y => y.Title == resoursetypename?.ResourceName).Select(y => y.ID).FirstOrDefault().ToString();
                    ReservationsViewModel reserveTeeViewModel1 = obj.DataContext as ReservationsViewModel;
                    this.reservationTeeBookingViewModel = new ReservationBookingAddEditViewModel("ReservationsView", reserveTeeViewModel1.RegionManager, reserveTeeViewModel1.ServiceLocator, reserveTeeViewModel1.EventAggregator, reserveTeeViewModel1);

                    ReservationTeeBookingWindow reservationTeeBookingWindow = new ReservationTeeBookingWindow(EventAggregator, reserveTeeViewModel1);
                    reservationTeeBookingWindow.Owner = Application.Current.MainWindow;
                    ResevationAppt currentTeeBooking = obj.SelectedAppointment as ResevationAppt;

                    if (viewModel != null && viewModel.Interval != null)
                    {
                        List<ResevationAppt> teeBookingClonebles = new List<ResevationAppt>();
                        foreach (var clonable in obj.SelectedAppointments)
                        {
                            if (clonable is ResevationAppt)
                            {
                                var resevationAppt = clonable as ResevationAppt;
                                if (resevationAppt != null)
                                    teeBookingClonebles.Add(resevationAppt);
                            }
                        }

                        // With nothing in the multi-selection, the single selected appointment is
                        // used; if that is null too, the loop below skips it.
                        if (!teeBookingClonebles.Any())
                        {
                            teeBookingClonebles.Add(currentTeeBooking);
                        }

                        foreach (var vv in teeBookingClonebles)
                        {
                            if (vv != null)
                            {
                                // TeeBookingId is cast from a nullable value, so every cloned
                                // appointment must have one. For example, a booking from 09:00 to
                                // 09:30 gives StartTime 09:00:00 and EndTime 09:30:00.
                                reservationAppResFromDb.Add(new TeeBookingClone()
                                {
                                    CloneType = cloneType,
                                    EndTime = vv.End.TimeOfDay,
                                    StartTime = vv.Start.TimeOfDay,
                                    TeeBookingId = (long)vv.TeeBookingId,
                                    HoleGroup = vv.HoleGroup,
                                    TeeDate = vv.AppointmentDate.ToString("yyyy-MM-dd"),
                                    ReservationResourceId = Convert.ToInt64(vv.ReservationResourceId)
                                });
                            }
                        }
                    }
                    else
                    {
                        return null;
                    }
                }

            }

            return reservationAppResFromDb;
        }

        /// <summary>
        /// Pastes into the view model's SelectedSlot, not the schedule view's, always with hole
        /// group "front". The resource id is found from the slot's first resource title. With no
        /// slot, an alert is queued instead.
        /// </summary>
        private void Paste_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            if (sender is RadMenuItem)
            {
                var slot = viewModel.SelectedSlot;
                if (slot != null)
                {
                    var resoursetypename = slot.Resources.FirstOrDefault() as Resource;
                    // Here the lookup yields a long directly; it needs some resource type to hold
                    // a resource with that title.
                    long currentResourceId = viewModel.ReservationResourcesAndTypesCollection.FirstOrDefault(x => x.ReservationResources.Any(y => y.Title == resoursetypename?.ResourceName)).ReservationResources.Where(y => y.Title == resoursetypename?.ResourceName).Select(y => y.ID).FirstOrDefault();
                    var teeBookingClone = new TeeBookingClone
                    {
                        EndTime = slot.End.TimeOfDay,
                        StartTime = slot.Start.TimeOfDay,
                        TeeDate = slot.Start.Date.ToString("yyyy-MM-dd"),
                        HoleGroup = "front",
                        ReservationResourceId = currentResourceId
                    };

                    viewModel.PasteActivity(teeBookingClone);
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert(new TextBlock
                        {
                            Text = "Slot not found",
                            TextWrapping = TextWrapping.Wrap,
                            Width = 250
                        });
                    }));
                }
                // Marking the event handled stops the click from routing further.
                if (e != null)
                    e.Handled = true;
            }
        }

        /// <summary>
        /// MEF calls this after imports are set, so DataContext already holds the imported view
        /// model. Every RefreshActivities publication reloads the view data.
        /// </summary>
        public void OnImportsSatisfied()
        {
            (this.DataContext as ReservationsViewModel).LoadComplete += ReserveTeeView_LoadComplete;
            RefreshEventActivities = EventAggregator.GetEvent<Events.RefreshActivities>().Subscribe(x => viewModel.LoadViewData());
        }

        /// <summary>
        /// Queues the reset of IsFinished at Background priority and waits for it to finish; the
        /// setter then scrolls the day view.
        /// </summary>
        private void ReserveTeeView_LoadComplete()
        {
            this.RadScheduleView1.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
            new Action(() => { this.IsFinished = false; })).Wait();
        }

        private bool _IsFinished;
        /// <summary>
        /// Setting it to false in the day view scrolls the time ruler to the current time when
        /// today is selected. For example, at 14:35:10 it scrolls to 14:35:10. It then sets itself
        /// back to true, and that second call does nothing further. In other views the value stays
        /// false.
        /// </summary>
        public bool IsFinished
        {
            get { return _IsFinished; }
            set
            {
                _IsFinished = value;
                if (!_IsFinished && this.RadScheduleView1 != null)
                {
                    if (this.RadScheduleView1.ActiveViewDefinition is DayViewDefinition)
                    {
                        var currentDate = viewModel.SelectedDate;
                        if (viewModel.SelectedDate.Date == DateTime.Today)
                        {
                            TimeSpan timeOfDay = new TimeSpan(DateTime.Now.Hour,
                                                              DateTime.Now.Minute,
                                                              DateTime.Now.Second);

                            this.RadScheduleView1.ScrollTimeRuler(timeOfDay, true);
                        }
                        this.IsFinished = true;
                    }
                }
            }
        }

        /// <summary>
        /// Un-check-in uses the same refusal rule as check-in for virtual bookings with a stored
        /// tee pricing plan id; other bookings go straight to the view model.
        /// </summary>
        private void UnCheckin_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            ResevationAppt editObj = (ResevationAppt)((RadMenuItem)sender).Tag;
            if (editObj != null && editObj.IsVirtual && editObj.MemBerList != null)
            {
                if (editObj.MemBerList.Any(m => m.TeePricingPlanId.HasValue))
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("Repetition booking with old tee pricing plan cannot be checked in.");
                    }));
                    return;
                }
            }
            ((ReservationsViewModel)this.DataContext).InitiateUnCheckinTeeBookingToPOSOrder(editObj);
        }
    }
}
