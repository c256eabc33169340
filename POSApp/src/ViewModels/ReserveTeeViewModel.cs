/*
 * Holds the state behind the tee sheet reservation screen: the date and time range, front, middle
 * and back bookings, selected slots, dialog flags, price-group picks and import results, mostly as
 * properties that raise change notification for bindings. Setting SelectedDate queues GetData on
 * the dispatcher. OnImportsSatisfied wires the commands and a sheet reload once MEF has filled the
 * imports. A group check-in finds the group booking in the loaded bookings, builds one
 * single-player check-in, passes it to the order view model and switches to the POS tab. The Get
 * helpers turn one booking into the colours, visibilities and text the sheet shows.
 */
#region namespaces

using System.Linq;
using System.Globalization;
using POSApp.Notations;
using POSApp.ApplicationModules.Logging;
using System.Text;
using POSApp.Events;
using MessageBox = System.Windows.MessageBox;
using System;
using Telerik.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using POSApp.Data;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Telerik.Windows.Controls.ScheduleView;
using System.Windows;
using POSApp.Data.DataModels;
using Microsoft.Reporting.WinForms;
using POSApp.Views;
using System.Windows.Threading;
using POSApp.Data.DataModels.CRM;
using System.Windows.Controls;
using POSLink;
using System.Windows.Media.Media3D;
using POSApp.Data.DataModels.Settings;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.Toolkit.Primitives;
using POSApp.Data.DataModels.Report;
using System.Drawing.Printing;
using ZXing;
using MahApps.Metro.Controls;
using System.Collections.Concurrent;
using Newtonsoft.Json.Serialization;
using System.Windows.Media.Effects;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Windows.Documents;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Web.WebView2.Core;
using MahApps.Metro.SimpleChildWindow;
using VerticalAlignment = System.Windows.VerticalAlignment;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using System.Windows.Forms;
using System.Windows.Controls.Primitives;
using POSApp;
#endregion namespaces
namespace POSApp.ViewModels
{
    [Export(typeof(ReserveTeeViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ReserveTeeViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Schedule state
        /// <summary>
        /// Backing field for SendConfirmationTextVisibility. It starts as the default Visibility
        /// value, which is Visible, because no initializer is given.
        /// </summary>
        private Visibility sendConfirmationTextVisibility;
        /// <summary>
        /// Backing field for IsDownloadEnable. It starts false, so downloading starts disabled
        /// until something sets it.
        /// </summary>
        private bool isDownloadEnable;
        /// <summary>
        /// Starts false, and isEndTimeEnable also starts false. So the rule that IsEndTimeEnable is
        /// the inverse of AutoSelectCheckBox holds only after AutoSelectCheckBox has been set once.
        /// Before that both are false.
        /// </summary>
        private bool autoSelectCheckBox;
        /// <summary>
        /// Same start as autoSelectCheckBox. Both this and isTurnEndTimeEnable are false until
        /// TurnAutoSelectCheckBox is first set.
        /// </summary>
        private bool turnAutoSelectCheckBox;
        /// <summary>
        /// The SelectedAppointment setter sets this from the count of SelectedAppointments. It is
        /// true once two or more bookings have been picked.
        /// </summary>
        public bool IsMoreThanOneCheckIn
        {
            get { return isMoreThanOneCheckIn; }
            // IsRepeatable is derived from this value, so its change is raised here too.
            set
            {
                isMoreThanOneCheckIn = value;
                RaisePropertyChanged("IsMoreThanOneCheckIn");
                RaisePropertyChanged("IsRepeatable");
            }
        }
        /// <summary>
        /// Repeat is allowed only when at most one booking is selected.
        /// </summary>
        public bool IsRepeatable
        {
            get
            {
                return !IsMoreThanOneCheckIn;
            }
        }
        /// <summary>
        /// InitiateBlockSlots sets this true only after it has filled SelectedStartTime and
        /// SelectedEndTime from the chosen slot. The block dialog therefore opens with those times
        /// already in place.
        /// </summary>
        public bool IsBlockTeeSlotOpen
        {
            get { return _IsBlockTeeSlotOpen; }
            set
            {
                _IsBlockTeeSlotOpen = value;
                RaisePropertyChanged("IsBlockTeeSlotOpen");

            }
        }
        /// <summary>
        /// Flag bound to the book-multiple-slots dialog. Its backing field starts false, so the
        /// dialog starts closed.
        /// </summary>
        public bool IsBookMultipleSlotsOpen
        {
            get
            {
                return isBookMultipleSlotsOpen;
            }
            set
            {
                isBookMultipleSlotsOpen = value;
                RaisePropertyChanged("IsBookMultipleSlotsOpen");
            }
        }


        /// <summary>
        /// ShotGunHolesChecked sets this true only when NoOfHolesSelected is exactly 18. Any other
        /// count, such as 9, leaves it false.
        /// </summary>
        public bool Is18hole
        {
            get { return is18hole; }
            set
            {
                is18hole = value;
                RaisePropertyChanged("Is18hole");
            }
        }
        /// <summary>
        /// Plain bound text with change notification. It starts null.
        /// </summary>
        public string Dnote
        {
            get { return _Dnote; }
            set
            {
                _Dnote = value;
                RaisePropertyChanged("Dnote");
            }
        }
        /// <summary>
        /// Plain bound text with change notification, separate from Dnote and AddNote. It starts
        /// null.
        /// </summary>
        public string Note
        {
            get { return _Note; }
            set
            {
                _Note = value;
                RaisePropertyChanged("Note");
            }
        }
        /// <summary>
        /// Selected slot of the front schedule. InitiateBlockSlots reads it when called with hole
        /// group 1.
        /// </summary>
        public Slot SelectedSlot
        {
            get { return _SelectedSlot; }
            set
            {
                _SelectedSlot = value;
                RaisePropertyChanged("SelectedSlot");
            }
        }

        /// <summary>
        /// Private auto property with no notification. It starts 0 and is not read by the members
        /// here.
        /// </summary>
        private long TeeGroupBookingId { get; set; }
        /// <summary>
        /// Private flag with no notification. It starts false.
        /// </summary>
        private bool IsTeeGroupBookingPopupForEdit { get; set; }
        /// <summary>
        /// Selected slot of the back schedule. InitiateBlockSlots reads it for hole group 2.
        /// </summary>
        public Slot SelectedSlotBack
        {
            get { return _SelectedSlotBack; }
            set
            {
                _SelectedSlotBack = value;
                RaisePropertyChanged("SelectedSlotBack");
            }
        }

        /// <summary>
        /// Selected slot of the middle schedule. InitiateBlockSlots falls back to this slot for any
        /// hole group other than 1 or 2, so values such as 0 or 4 land here too, not only 3.
        /// </summary>
        public Slot SelectedSlotMiddle
        {
            get { return _SelectedSlotMiddle; }
            set
            {
                _SelectedSlotMiddle = value;
                RaisePropertyChanged("SelectedSlotMiddle");
            }
        }

        /// <summary>
        /// Front special slots. The backing field starts null, so binding code sees null until a
        /// collection is assigned.
        /// </summary>
        public ObservableCollection<Slot> SpecialSlots
        {
            get { return _SpecialSlots; }
            set
            {
                _SpecialSlots = value;
                RaisePropertyChanged("SpecialSlots");
            }
        }
        /// <summary>
        /// Back counterpart of SpecialSlots. It also starts null.
        /// </summary>
        public ObservableCollection<Slot> SpecialSlotsBack
        {
            get { return _SpecialSlotsBack; }
            set
            {
                _SpecialSlotsBack = value;
                RaisePropertyChanged("SpecialSlotsBack");
            }
        }
        /// <summary>
        /// Middle counterpart of SpecialSlots. It also starts null.
        /// </summary>
        public ObservableCollection<Slot> SpecialSlotsMiddle
        {
            get { return _SpecialSlotsMiddle; }
            set
            {
                _SpecialSlotsMiddle = value;
                RaisePropertyChanged("SpecialSlotsMiddle");
            }
        }
        /// <summary>
        /// Auto property with no change notification. A bound view keeps the value it first read.
        /// </summary>
        public int NumberOfSlots { get; set; }

        /// <summary>
        /// CancelTeeBookingToPOSOrder sets this true just before it sends the cancel request.
        /// Nothing in the members here sets it back to false.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        /// <summary>
        /// The date whose bookings the sheet shows. The backing field starts at DateTime.Today.
        /// </summary>
        public DateTime SelectedDate
        {
            get
            {
                return selectedDate;
            }
            set
            {
                // Dates on or before 1 Jan 2001 are ignored, and the date stays as it was.
                if (value > Convert.ToDateTime("01/01/2001"))
                {
                    // The date reloads when it changes, or when data has not yet loaded, so
                    // setting the same date again still runs the first load.
                    if (value != selectedDate || !isDataLoaded)
                    {
                        // The field is written before the change is raised, so handlers of the
                        // notification read the new date. This setter never changes isDataLoaded,
                        // so while it stays false, every set queues another GetData, even one that
                        // repeats the same date.
                        selectedDate = value;
                        RaisePropertyChanged("SelectedDate");
                        // GetData is queued on the dispatcher rather than run inline, so it runs
                        // after the setter returns and bindings have seen the new date.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            GetData();
                        }));
                    }
                }
            }
        }
        /// <summary>
        /// First time of day on the sheet. addFrontMiddleBackData copies it into a
        /// StarterViewModel, where it is the first heat map row.
        /// </summary>
        public TimeSpan StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                startTime = value;
                RaisePropertyChanged("StartTime");
            }
        }
        /// <summary>
        /// Last time of day on the sheet. It is copied into the StarterViewModel together with
        /// StartTime and bounds the heat map rows.
        /// </summary>
        public TimeSpan EndTime
        {
            get
            {
                return endTime;
            }
            set
            {
                endTime = value;
                RaisePropertyChanged("EndTime");
            }
        }
        /// <summary>
        /// Telerik FixedTickProvider for the schedule's time ruler. It starts null until assigned.
        /// </summary>
        public FixedTickProvider Interval
        {
            get
            {
                return interval;
            }
            set
            {
                interval = value;
                RaisePropertyChanged("Interval");
            }
        }

        /// <summary>
        /// Bound interval with change notification. It is separate from TeeTimeInterval, which is
        /// what the heat map rebuild uses.
        /// </summary>
        public TimeSpan TimeInterval
        {
            get { return _TimeInterval; }
            set
            {
                _TimeInterval = value;
                RaisePropertyChanged("TimeInterval");
            }
        }

        /// <summary>
        /// Start of the block being set up. InitiateBlockSlots fills it with the time of day of the
        /// chosen slot's start.
        /// </summary>
        public TimeSpan SelectedStartTime
        {
            get { return _selectedStartTime; }
            set
            {
                _selectedStartTime = value;
                RaisePropertyChanged("SelectedStartTime");
            }
        }
        /// <summary>
        /// End of the block being set up. Its backing field is _SelectedENdTime, and
        /// InitiateBlockSlots fills it from the chosen slot's end.
        /// </summary>
        public TimeSpan SelectedEndTime
        {
            get { return _SelectedENdTime; }
            set
            {
                _SelectedENdTime = value;
                RaisePropertyChanged("SelectedEndTime");
            }
        }

        /// <summary>
        /// Bound golfer count with change notification. Its backing field starts 0.
        /// </summary>
        public int NumberOfGolflers
        {
            get { return _NumberOfGolflers; }
            set
            {
                _NumberOfGolflers = value;
                RaisePropertyChanged("NumberOfGolflers");
            }
        }

        /// <summary>
        /// Front bookings. For the heat map each entry is copied into a starterCustomAppt through
        /// CopyFrom, and a null collection stays null rather than becoming empty.
        /// </summary>
        public ObservableCollection<customAppt> Appointments
        {
            get { return appointments; }
            set
            {
                appointments = value;
                RaisePropertyChanged("Appointments");
            }
        }

        /// <summary>
        /// Setting a booking marks it checked and adds it to SelectedAppointments. A null value
        /// changes nothing but still raises the change.
        /// </summary>
        public customAppt SelectedAppointment
        {
            // Returns the booking set last. A null assignment does not clear it.
            get { return selectedAppointment; }
            set
            {
                if (value != null)
                {
                    // A booking that is already checked is not added again, so the same booking is
                    // not listed twice in SelectedAppointments.
                    if (selectedAppointment != value)
                    {
                        // The current booking is replaced before the IsChecked test. So a booking
                        // that is already checked still becomes SelectedAppointment, even though
                        // it is not added again. For example, after picking A and then B, picking
                        // A again makes A current while the list stays [A, B].
                        selectedAppointment = value;
                        if (!SelectedAppointment.IsChecked)
                        {
                            SelectedAppointment.IsChecked = true;
                            // SelectedAppointments must be assigned before a first unchecked
                            // booking is picked, because its backing field starts null. Example:
                            // pick A, the list is [A] with count 1 and the flag false; pick B, the
                            // list is [A, B] with count 2 and the flag true.
                            SelectedAppointments.Add(SelectedAppointment);
                            // One selected booking clears IsMoreThanOneCheckIn; two or more set
                            // it, which disables IsRepeatable.
                            if (SelectedAppointments.Count == 1)
                            {
                                IsMoreThanOneCheckIn = false;
                            }
                            else
                            {
                                IsMoreThanOneCheckIn = true;
                            }
                        }
                    }
                }
                // Raised on every assignment, including null and a repeat of the same booking.
                RaisePropertyChanged("SelectedAppointment");
            }
        }

        /// <summary>
        /// Picked bookings in the order they were picked. The SelectedAppointment setter appends to
        /// it and never removes from it.
        /// </summary>
        public ObservableCollection<customAppt> SelectedAppointments
        {
            get { return selectedAppointments; }
            set
            {
                selectedAppointments = value;
                RaisePropertyChanged("SelectedAppointments");
            }
        }

        /// <summary>
        /// Back bookings. Like the front list, they are copied into starter objects for the heat
        /// map, and null stays null.
        /// </summary>
        public ObservableCollection<customAppt> AppointmentsBack
        {
            get { return appointmentsBack; }
            set
            {
                appointmentsBack = value;
                RaisePropertyChanged("AppointmentsBack");
            }
        }

        /// <summary>
        /// Middle bookings, handled in the same way for the heat map.
        /// </summary>
        public ObservableCollection<customAppt> AppointmentsMiddle
        {
            get { return appointmentsMiddle; }
            set
            {
                appointmentsMiddle = value;
                RaisePropertyChanged("AppointmentsMiddle");
            }
        }

        /// <summary>
        /// Plain list with no change notification. Replacing it does not update bindings.
        /// </summary>
        public List<customAppt> BackTeeBookings
        {
            get { return backTeeBookings; }
            set { backTeeBookings = value; }
        }

        /// <summary>
        /// Plain list with no change notification, like BackTeeBookings.
        /// </summary>
        public List<customAppt> MiddleTeeBookings
        {
            get { return middleTeeBookings; }
            set { middleTeeBookings = value; }
        }
        /// <summary>
        /// Auto property with no notification. addFrontMiddleBackData copies it into the starter
        /// view model together with StartTime and EndTime.
        /// </summary>
        public POSApp.Data.DataModels.Settings.TeeTimeInterval TeeTimeInterval { get; set; }
        /// <summary>
        /// Front booking area visibility. The backing field starts Collapsed.
        /// </summary>
        public System.Windows.Visibility FrontAppointmentVisibility
        {
            get
            {
                return _FrontAppointmentVisibility;
            }
            set
            {
                _FrontAppointmentVisibility = value;
                RaisePropertyChanged("FrontAppointmentVisibility");
            }
        }
        /// <summary>
        /// Back booking area visibility. It starts Collapsed.
        /// </summary>
        public System.Windows.Visibility BackAppointmentVisibility
        {
            get { return _BackAppointmentVisibility; }
            set
            {
                _BackAppointmentVisibility = value;
                RaisePropertyChanged("BackAppointmentVisibility");
            }
        }

        /// <summary>
        /// Middle booking area visibility. It starts Collapsed.
        /// </summary>
        public System.Windows.Visibility MiddleAppointmentVisibility
        {
            get { return _MiddleAppointmentVisibility; }
            set
            {
                _MiddleAppointmentVisibility = value;
                RaisePropertyChanged("MiddleAppointmentVisibility");
            }
        }



        /// <summary>
        /// Bound text with change notification. It starts null.
        /// </summary>
        public string TeesheetResources
        {
            get { return _TeesheetResources; }
            set
            {
                _TeesheetResources = value;
                RaisePropertyChanged("TeesheetResources");
            }
        }


        /// <summary>
        /// Its backing field starts true, so the block-slot option is shown until set false.
        /// </summary>
        public bool ShowBlockSlot
        {
            get { return showBlockSlot; }
            set
            {
                showBlockSlot = value;
                RaisePropertyChanged("ShowBlockSlot");
            }
        }
        /// <summary>
        /// CheckinTeeGroupBookingCheckinToPOSOrder
        /// </summary>
        /// <param name="groupPrice"></param>
        public async void CheckinTeeGroupBookingCheckinToPOSOrder(TeeGroupBookingPricingOption groupPrice)
        {
            // A rack-rate option can be checked in only if the loaded Group2PricePlan has a plan
            // with that RuleId and a ClassName. Otherwise the check-in stops before anything is
            // added.
            if (groupPrice.RackRateId != null)
            {
                // The null-conditional chain gives null in three cases: Group2PricePlan is null,
                // no plan has this RuleId, or that plan's ClassName is null. Each case shows the
                // message and stops. Options with no RackRateId skip this test entirely.
                if (Group2PricePlan?.FirstOrDefault(s => s.RuleId == groupPrice.RackRateId)?.ClassName == null)
                {
                    // The message box blocks until closed, and the return below then leaves with
                    // nothing sent to the order.
                    MessageBox.Show("Group Price not available");
                    return;
                }
            }
            // The group booking is found through its slots, by matching TeeGroupBookingId.
            teeGroupBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings.Where(x => x.TeeGroupBookingSlots.Where(y => y.TeeGroupBookingId == groupPrice.TeeGroupBookingId).Count() > 0).FirstOrDefault();
            // Starts with every field at its default. It is filled only when the group booking has
            // a customer.
            var Customer = new POSApp.Data.DataModels.Customer
            {

            };
            // Without a customer on the group booking, the check-in goes ahead with an empty
            // Customer. GolferId is set to 0 because group customers carry no golfer id.
            if (teeGroupBooking.Customer != null)
            {
                // Only these fields are copied from the group booking's customer. Other Customer
                // fields keep their defaults.
                Customer.CustomerId = teeGroupBooking.Customer.CustomerId;
                Customer.Email = teeGroupBooking.Customer.Email;
                Customer.FirstName = teeGroupBooking.Customer.FirstName;
                Customer.LastName = teeGroupBooking.Customer.LastName;
                Customer.MobileNo = teeGroupBooking.Customer.MobileNo;
                Customer.GolferId = 0;
                Customer.Gender = teeGroupBooking.Customer.Gender;
            }
            // The list always holds exactly one check-in, added below.
            List<TeeGroupBookingCheckin> teeGroupBookingCheckins = new List<TeeGroupBookingCheckin>();
            TeeGroupBookingCheckin teeGroupBookingCheckin = new TeeGroupBookingCheckin();
            // Each call checks in a single player at the option's full price, with no discount
            // applied.
            teeGroupBookingCheckin.Players = 1;
            // With Players fixed at 1, Total equals the option's price. For example, an option
            // priced 45 gives Players 1 and Total 45.
            teeGroupBookingCheckin.Total = (decimal)groupPrice.Price;
            // TeeGroupBookingId, the pricing option ID, cart, rack rate and course food item are
            // all copied from the chosen option.
            teeGroupBookingCheckin.TeeGroupBookingId = groupPrice.TeeGroupBookingId;
            teeGroupBookingCheckin.TeeGroupBookingPricingOptionId = groupPrice.ID;
            teeGroupBookingCheckin.IncludesCart = groupPrice.IncludesCart;
            teeGroupBookingCheckin.RackRateId = groupPrice.RackRateId;
            teeGroupBookingCheckin.CourseFoodItemId = groupPrice.CourseFoodItemId;
            // This uses the ClassName decorated by TeeGroupBookingPricePlans, for example
            // "Twilight - Ride - $45".
            teeGroupBookingCheckin.SelectedGroupPricingPlans = groupPrice.RackRateId == null ? null : Group2PricePlan?.FirstOrDefault(s => s.RuleId == groupPrice.RackRateId)?.ClassName;
            // The discount values are fixed strings, "0" to apply and "0%" to show, whatever the
            // option holds.
            teeGroupBookingCheckin.SelectedDiscoutToBeApplied = "0";
            teeGroupBookingCheckin.SelectedDiscoutToBeShown = "0%";
            // This is the group booking's own customer object, not the Customer built above. That
            // one is passed separately to CheckinGroupReservation.
            teeGroupBookingCheckin.Customer = teeGroupBooking.Customer;
            teeGroupBookingCheckin.TeeGroupBooking = teeGroupBooking;
            // Both null and 0 count as no course food item. Only a positive id adds an inventory
            // line.
            if (groupPrice.CourseFoodItemId != null && groupPrice.CourseFoodItemId > 0)
            {
                // A JSON round trip copies the pricing option into a PriceInfo by matching
                // property names. Properties that PriceInfo does not have are dropped.
                PriceInfo newgroupPrice = JsonConvert.DeserializeObject<PriceInfo>(JsonConvert.SerializeObject(groupPrice));
                // The item id is converted to long. The player count of 1, the copied PriceInfo
                // and the option's price are passed with false as the last argument. The result is
                // kept on the check-in.
                teeGroupBookingCheckin.TeeTimeInventory = ApplicationData.Instance.OrderViewModel.AddTeeTimeInventory2(Convert.ToInt64(groupPrice.CourseFoodItemId), teeGroupBookingCheckin.Players, newgroupPrice,groupPrice.Price, false);

            }
            else
            {
                // Options without a course food item add no inventory line.
                teeGroupBookingCheckin.TeeTimeInventory = null;
            }
            // The single check-in goes into the list that CheckinGroupReservation receives.
            teeGroupBookingCheckins.Add(teeGroupBookingCheckin);

            // The built Customer and the one-entry list are handed to the order view model before
            // the tab switch below.
            ApplicationData.Instance.OrderViewModel.CheckinGroupReservation(Customer, teeGroupBookingCheckins);
            // After the check-in, the screen switches to the POS tab so the order can be taken.
            EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
        }

        /// <summary>
        /// This wrapper lets event handlers start the price load without awaiting it.
        /// </summary>
        public async void GetGroupPircePlans(IList<PriceInfo> teeGroupBookingCheckinsprice, int? hole, TimeSpan startTime, TimeSpan endTime, DateTime date, TeeGroupBookingPricingOption groupPriceSelected, long? rackRateId, long? teeGroupBookingId)
        {
            // The eight arguments are passed straight through in the same order. This method
            // finishes only after TeeGroupBookingPricePlans completes.
            await TeeGroupBookingPricePlans(teeGroupBookingCheckinsprice, hole, startTime, endTime, date, groupPriceSelected, rackRateId, teeGroupBookingId);


        }

        /// <summary>
        /// Cancels the booking of the appointment with the cancellation email and no-show revenue
        /// choices of the cancel popup, and reloads the sheet.
        /// </summary>
        public void CancelTeeBookingToPOSOrder(customAppt customAppt)
        {
            // A null appointment skips the lookup. Both that case and an id with no booking return
            // at once, with IsBusy unchanged and no request sent.
            var booking = customAppt == null ? null : GetTeeBooking(customAppt.ID);
            if (booking == null) return;
            // The request always carries exactly one booking, even though the body type holds a
            // list.
            var body = new MultipleTeeBookingsRequestBody
            {
                TeeBookings = new List<MultipleTeeBookings>
                {
                    new MultipleTeeBookings
                    {
                        // The id, virtual flag and payment status come from the stored booking.
                        // The course id is the selected course's ID as text, and the date is
                        // written as a four-digit year, month and day joined by hyphens.
                        ID = booking.Id,
                        CourseId = ApplicationData.Instance.SelectedCourse.ID.ToString(),
                        IsVirtual = booking.IsVirtual,
                        TeeDate = booking.TeeDate.ToString("yyyy-MM-dd"),
                        ShouldSendCancellationEmail = ShouldSendCancellationEmail,
                        NoShowRevenue = NoShowRevenue,
                        PaymentStatus = booking.PaymentStatus,
                    }
                }
            };
            // The busy flag is raised before the request, and AfterSheetChange is handed over as
            // the callback for the result.
            IsBusy = true;
            // The cancel is sent through the repository's multiple-cancel call with the one-entry
            // body.
            POSApp.Data.Repository.POSDataAccess.TeeBookingMultipleCancel(body, AfterSheetChange);
        }
        /// <summary>
        /// Private auto property. InitiateBlockSlots stores the hole group the block dialog was
        /// opened for.
        /// </summary>
        private int HoleGroup { get; set; }
        /// <summary>
        /// The payment icon is hidden while payment status is blank or pending.
        /// </summary>
        public Visibility GetPaymentStatusVisibility(customAppt bkng)
        {
            // The initial Collapsed is always replaced by one of the two branches below.
            Visibility visibility = Visibility.Collapsed;
            // A null, empty or whitespace status counts as blank. For example, PENDING gives
            // Collapsed and any other non-blank status gives Visible.
            if (string.IsNullOrWhiteSpace(bkng.PaymentStatus) || bkng.PaymentStatus == TeeBookingPaymentStatus.PENDING)
            {
                visibility = Visibility.Collapsed;
            }
            else
            {
                visibility = Visibility.Visible;
            }

            return visibility;
        }

        /// <summary>
        /// White when any member has a cart number, grey when a member's class name contains "Ride"
        /// but no cart is assigned yet, otherwise transparent.
        /// </summary>
        public string GetCartColor(customAppt bkng)
        {
            // The same member list is scanned twice, once for cart numbers and once for class
            // names.
            var list = bkng.MemBerList;

            // Assumes MemBerList is non-null; only GetCartVisibility checks for null.
            if (!string.IsNullOrEmpty(list.Where(y => !string.IsNullOrEmpty(y.CartNumber)).Select(x => x.CartNumber).FirstOrDefault()))
            {
                // A cart number wins over the Ride test. A member with cart "12" makes the colour
                // white even if another member's class contains "Ride".
                return "#FFFFFF";
            }
            else if ((list.Where(y => y.ClassName.Contains("Ride")).Select(x => x).FirstOrDefault()) != null)
            {
                // Contains is case-sensitive and ordinal here, so "Member Ride" matches but
                // "member ride" does not.
                return "#808080";
            }

            // The colour is returned as the text "Transparent", not as a hex value like the other
            // two results.
            return "Transparent";
        }

        public Visibility GetCartVisibility(customAppt bkng)
        {
            // A null member list hides the icon without scanning.
            if (bkng.MemBerList == null)
            {
                return Visibility.Collapsed;
            }
            // The two tests below match those in GetCartColor. For a non-null list, the icon is
            // visible exactly when GetCartColor returns white or grey.
            var list = bkng.MemBerList;
            // The cart icon is hidden only when no member has a cart number and no member's class
            // name contains "Ride".
            if (list.Where(y => !string.IsNullOrEmpty(y.CartNumber)).Select(x => x.CartNumber).FirstOrDefault() == null && list.Where(y => y.ClassName.Contains("Ride")).Select(x => x).FirstOrDefault() == null)
            {
                // Example: members whose cart numbers are all empty and whose class names are all
                // "Walk" give Collapsed.
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public Visibility GetTeeTurnVisibility(customAppt bkng)
        {
            // Tee turn bookings show the turn marker, and all others hide it.
            if (bkng.IsTeeTurn)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Only 9 and 18 map to the configured hole labels; 0, blank and any other count give an
        /// empty string.
        /// </summary>
        public string GetTeeTurnHole(customAppt bkng)
        {
            // A null Hole returns empty at once, before any text is built.
            if (bkng.Hole == null)
            {
                return string.Empty;
            }

            var holeNum = string.Empty;
            // The hole is compared as text, so only the exact strings "9" and "18" are recognised.
            var strHoleNum = bkng.Hole.ToString();
            if (string.IsNullOrWhiteSpace(strHoleNum))
            {
                return string.Empty;
            }

            // A hole of 0 is treated like no hole.
            if (strHoleNum == "0")
            {
                return string.Empty;
            }
            // Example: Hole 9 gives NineUiValue followed by " Holes".
            if (strHoleNum == "9")
            {
                holeNum = ApplicationData.Instance.NineUiValue + " Holes";
            }

            // Example: Hole 18 gives EighteenUiValue followed by " Holes".
            if (strHoleNum == "18")
            {
                holeNum = ApplicationData.Instance.EighteenUiValue + " Holes";
            }

            // Any count other than 9 or 18, for example 27, leaves holeNum empty.
            return holeNum;
        }

        /// <summary>
        /// Builds the text shown as "Last First, N Golfers". Any exception, including an empty
        /// member list, yields an empty string.
        /// </summary>
        public string GetPlayersCountandName(customAppt bkng)
        {
            try
            {
                // A null MemBerList throws here, which the catch turns into an empty string.
                int count = bkng.MemBerList.Count();
                // Both branches append " Golfers". Three members give "3 Golfers" and one member
                // gives "1 Golfers".
                string countText = count.ToString() + (count <= 1 ? " Golfers" : " Golfers");
                // The first member flagged as organiser, or null when none is.
                var organizerMemeber = bkng.MemBerList.Where(member => member.IsOrganiser).FirstOrDefault();
                // Slots come from the bookings of the currently loaded date in ApplicationData.
                var teeBookingSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots;
                // An anonymous first member with a primary reservation is shown as a guest of the
                // organiser of the slot that holds that reservation. If that organiser has no
                // name, the class or rack is shown instead.
                if (bkng.MemBerList.FirstOrDefault().IsAnonymous)
                {
                    // An anonymous first member without a PrimaryReservationId falls through to
                    // the organiser checks below.
                    if (bkng.PrimaryReservationId != null)
                    {
                        // Stays null when no slot holds the primary reservation.
                        TeeBookingGroupMember memberGuest = null;
                        // No break, so when several slots match, the organiser found in the last
                        // match is the one used.
                        foreach (var item in teeBookingSlot)
                        {
                            // A slot matches when any of its tee bookings has the primary
                            // reservation's id.
                            if (
                               (item.TeeBooking.Where(x => x.Id == bkng.PrimaryReservationId)).FirstOrDefault() != null)
                            {
                                // The organiser of the matching slot. It is null if that slot has
                                // no organiser.
                                memberGuest = (item.TeeBookingGroupMember.Where(y => y.IsOrganiser)).FirstOrDefault();
                            }
                        }

                        // Empty names still pass, because only null is tested. For example,
                        // LastName L, FirstName F and two members give "Guest of L F, 2 Golfers".
                        if (memberGuest != null && (memberGuest.LastName != null || memberGuest.FirstName != null))
                        {
                            return memberGuest != null ? "Guest of " + memberGuest.LastName + " " + memberGuest.FirstName + ", " + countText : null;
                        }
                        else
                        {
                            // This uses the booking's own organiser, not the guest's. A missing
                            // organiser throws and yields empty, and a ClassOrRack of R with two
                            // members gives "R,2 Golfers", with no space after the comma.
                            return !string.IsNullOrEmpty(organizerMemeber.ClassOrRack) ? organizerMemeber.ClassOrRack + "," + countText : string.Empty;
                        }
                    }
                }

                // Anonymous organisers are listed by class or rack. They get an empty string when
                // neither is present.
                if (organizerMemeber != null && organizerMemeber.IsAnonymous)
                {
                    // Same format as the guest fallback: ClassOrRack, a comma with no space, then
                    // the count text.
                    return !string.IsNullOrEmpty(organizerMemeber.ClassOrRack) ? organizerMemeber.ClassOrRack + "," + countText : string.Empty;
                }

                // A named organiser gives "Last First, N Golfers". With no organiser the result is
                // null, not the empty string the catch path returns.
                return organizerMemeber != null ? organizerMemeber.LastName + " " + organizerMemeber.FirstName + ", " + countText : null;
            }
            catch (Exception)
            {
            }

            // Reached only after an exception, because every path in the try returns.
            return string.Empty;
        }

        /// <summary>
        /// Builds the hover text one line per field. The name line is left out when the first
        /// member is anonymous. Any exception is logged and an empty string is returned.
        /// </summary>
        public string GetSubjectText(customAppt bkng, TeeBookingSlot slotItem, List<TeeBookingSlot> existTeeTurnSlot)
        {
            try
            {
                // AppendLine ends every line, including the last, with a newline.
                StringBuilder subject = new StringBuilder();
                // The names of all slot members are joined with single spaces, for example "A B C
                // D" for two members.
                string nameString = "";
                // Every member is included here, even anonymous ones, but the name line is added
                // only under the test below.
                for (int j = 0; j < slotItem.TeeBookingGroupMember.Count(); j++)
                {
                    if (nameString != "")
                    {
                        nameString = nameString + " " + slotItem.TeeBookingGroupMember[j].FirstName + " " + slotItem.TeeBookingGroupMember[j].LastName;
                    }
                    else
                    {
                        nameString = slotItem.TeeBookingGroupMember[j].FirstName + " " + slotItem.TeeBookingGroupMember[j].LastName;
                    }
                }

                // A slot with no members skips the name line, because the count test comes first.
                if (slotItem.TeeBookingGroupMember.Count > 0 && slotItem != null && slotItem.TeeBookingGroupMember?.First().IsAnonymous == false)
                {
                    subject.AppendLine("Name:" + nameString);
                }
                // Status and payment status lines are always added, even when the values are null
                // or empty.
                subject.AppendLine("Status: " + bkng.Status);
                subject.AppendLine("Payment Status: " + bkng.PaymentStatus);
                // Only the first tee booking's total is shown, written as "Total:$" with no space
                // before the amount.
                if (slotItem.TeeBooking.Count > 0)
                {
                    subject.AppendLine("Total:$" + slotItem.TeeBooking.FirstOrDefault().BookingTotal.ToString());
                }

                // Only null is skipped, so an empty note still adds a "Notes:" line.
                if (bkng.Notes != null)
                {
                    subject.AppendLine("Notes:" + bkng.Notes);
                }

                // Whitespace-only cart numbers are skipped.
                if (!string.IsNullOrWhiteSpace(bkng.CartNumber))
                {
                    subject.AppendLine("Cart Number:" + bkng.CartNumber);
                }

                // An empty or null existTeeTurnSlot list throws here, and the catch logs it and
                // returns empty.
                if (bkng.IsTeeTurn)
                {
                    // Uses the last slot in the list, which is the earliest leg given the
                    // descending order, to say where and when the turn time was blocked, for
                    // example "(Blocked Turn Time from the FRONT at 07:30 AM)".
                    var teeTurnWhiteSpacing = "(Blocked Turn Time from the " + existTeeTurnSlot.LastOrDefault().HoleGroup.ToUpper() +
                        " at " + Convert.ToDateTime(existTeeTurnSlot.LastOrDefault().StartTime).ToString("hh:mm tt", CultureInfo.InvariantCulture) + ")";

                    // The turn line is always the last line when present.
                    subject.AppendLine(teeTurnWhiteSpacing);
                }

                // Returns the lines built so far, each ending with a newline.
                return subject.ToString();
            }
            catch (Exception ex)
            {
                // Any failure in building the text is logged, and the method then falls through to
                // an empty result.
                ApplicationLogger.Error(ex);
            }

            return string.Empty;
        }
        /// <summary>
        /// Class rate schedules for the distribution engine tab, with change notification. Its
        /// backing field starts null.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.Settings.ClassRateSchedule> ClassRateScheduleDistributionEngineList
        {
            get { return classRateScheduleDistributionEngineList; }
            set { classRateScheduleDistributionEngineList = value; RaisePropertyChanged("ClassRateScheduleDistributionEngineList"); }
        }
        /// <summary>
        /// Class rate schedule map list. It starts null until assigned.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.Settings.ClassRateSchedule> ClassrateSchedulemapList
        {
            get { return classrateSchedulemapList; }
            set { classrateSchedulemapList = value; RaisePropertyChanged("ClassrateSchedulemapList"); }
        }
        /// <summary>
        /// The 18-hole filter of the distribution tab. Selecting that tab sets it true each time.
        /// </summary>
        public bool DistributionEngin18HoleChecked
        {
            get { return distributionEngin18HoleChecked; }
            set { distributionEngin18HoleChecked = value; RaisePropertyChanged("DistributionEngin18HoleChecked"); }
        }
        /// <summary>
        /// Cart filter of the distribution tab. It is not reset when the tab is selected.
        /// </summary>
        public bool DistributionEnginCartChecked
        {
            get { return distributionEnginCartChecked; }
            set { distributionEnginCartChecked = value; RaisePropertyChanged("DistributionEnginCartChecked"); }
        }
        /// <summary>
        /// Walk filter of the distribution tab. It is not reset when the tab is selected.
        /// </summary>
        public bool DistributionEnginWalkChecked
        {
            get { return distributionEnginWalkChecked; }
            set { distributionEnginWalkChecked = value; RaisePropertyChanged("DistributionEnginWalkChecked"); }
        }
        /// <summary>
        /// Footer text of the first price band in the multiple booking dialog.
        /// </summary>
        public string FirstBandFooter
        {
            get { return _FirstBandFooter; }
            set { _FirstBandFooter = value; RaisePropertyChanged("FirstBandFooter"); }
        }
        /// <summary>
        /// First band price. It starts 0.00.
        /// </summary>
        public double FirstBandPrice
        {
            get { return _FirstBandPrice; }
            set { _FirstBandPrice = value; RaisePropertyChanged("FirstBandPrice"); }
        }
        /// <summary>
        /// Footer text of the fourth price band.
        /// </summary>
        public string FourthBandFooter
        {
            get { return _FourthBandFooter; }
            set { _FourthBandFooter = value; RaisePropertyChanged("FourthBandFooter"); }
        }
        /// <summary>
        /// Fourth band price. It starts 0.00.
        /// </summary>
        public double FourthBandPrice
        {
            get { return _FourthBandPrice; }
            set { _FourthBandPrice = value; RaisePropertyChanged("FourthBandPrice"); }
        }
        /// <summary>
        /// Grand total for the multiple booking dialog. It starts 0.
        /// </summary>
        public double GrandTotalForMultiBooking
        {
            get { return _GrandTotalForMultiBooking; }
            set { _GrandTotalForMultiBooking = value; RaisePropertyChanged("GrandTotalForMultiBooking"); }
        }
        /// <summary>
        /// Header text of group A in the multiple booking dialog.
        /// </summary>
        public string GroupAHeader
        {
            get { return _GroupAHeader; }
            set { _GroupAHeader = value; RaisePropertyChanged("GroupAHeader"); }
        }
        /// <summary>
        /// Header text of group C in the multiple booking dialog.
        /// </summary>
        public string GroupCHeader
        {
            get { return _GroupCHeader; }
            set { _GroupCHeader = value; RaisePropertyChanged("GroupCHeader"); }
        }
        /// <summary>
        /// Flag for the multiple-slot check-in dialog. Its backing field starts false.
        /// </summary>
        public bool IsCheckinMultipleSlotsOpen
        {
            get { return _IsCheckinMultipleSlotsOpen; }
            set { _IsCheckinMultipleSlotsOpen = value; RaisePropertyChanged("IsCheckinMultipleSlotsOpen"); }
        }
        /// <summary>
        /// Flag for the shotgun booking dialog. It starts false.
        /// </summary>
        public bool IsShotGunBookingDialogOpen
        {
            get { return isShotGunBookingDialogOpen; }
            set { isShotGunBookingDialogOpen = value; RaisePropertyChanged("IsShotGunBookingDialogOpen"); }
        }
        /// <summary>
        /// Players listed in the multiple booking dialog. It starts null.
        /// </summary>
        public ObservableCollection<MultiBookingPlayers> MultiBookingPlayersList
        {
            get { return _MultiBookingPlayersList; }
            set { _MultiBookingPlayersList = value; RaisePropertyChanged("MultiBookingPlayersList"); }
        }
        /// <summary>
        /// Nullable golfer count for the multiple booking dialog, so an empty entry is kept as null
        /// rather than 0.
        /// </summary>
        public Nullable<int> NumOfGolferForMultiBooking
        {
            get { return _NumOfGolferForMultiBooking; }
            set { _NumOfGolferForMultiBooking = value; RaisePropertyChanged("NumOfGolferForMultiBooking"); }
        }
        /// <summary>
        /// Golfer count for a shotgun booking. It starts 0.
        /// </summary>
        public int NumberOfShotGunGolflers
        {
            get { return numberOfShotGunGolflers; }
            set { numberOfShotGunGolflers = value; RaisePropertyChanged("NumberOfShotGunGolflers"); }
        }
        /// <summary>
        /// Rack rate schedules for the distribution engine tab. It starts null.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.Settings.RackRateSchedule> RackRateScheduleDistributionEngineList
        {
            get { return rackRateScheduleDistributionEngineList; }
            set { rackRateScheduleDistributionEngineList = value; RaisePropertyChanged("RackRateScheduleDistributionEngineList"); }
        }
        /// <summary>
        /// Rack rate schedule map list. It starts null.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.Settings.RackRateSchedule> RackrateSchedulemapList
        {
            get { return rackrateSchedulemapList; }
            set { rackrateSchedulemapList = value; RaisePropertyChanged("RackrateSchedulemapList"); }
        }
        /// <summary>
        /// Class-rate reservation override rules. It starts null.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.Settings.ReservationRateOverrideRules> ReservationOverrideClassRateList
        {
            get { return reservationOverrideClassRateList; }
            set { reservationOverrideClassRateList = value; RaisePropertyChanged("ReservationOverrideClassRateList"); }
        }
        /// <summary>
        /// Rack-rate reservation override rules. It starts null.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.Settings.ReservationRateOverrideRules> ReservationOverrideRackRateList
        {
            get { return reservationOverrideRackRateList; }
            set { reservationOverrideRackRateList = value; RaisePropertyChanged("ReservationOverrideRackRateList"); }
        }
        /// <summary>
        /// Footer text of the second price band.
        /// </summary>
        public string SecondBandFooter
        {
            get { return _SecondBandFooter; }
            set { _SecondBandFooter = value; RaisePropertyChanged("SecondBandFooter"); }
        }
        /// <summary>
        /// Second band price. It starts 0.00.
        /// </summary>
        public double SecondBandPrice
        {
            get { return _SecondBandPrice; }
            set { _SecondBandPrice = value; RaisePropertyChanged("SecondBandPrice"); }
        }
        /// <summary>
        /// Date of the distribution tab. It holds DateTime.MinValue until the tab is first selected
        /// and sets it to today.
        /// </summary>
        public DateTime SelectedDistributionEnginDate
        {
            get { return _SelectedDistributionEnginDate; }
            set { _SelectedDistributionEnginDate = value; RaisePropertyChanged("SelectedDistributionEnginDate"); }
        }
        /// <summary>
        /// Chosen hole for a shotgun booking, kept as text.
        /// </summary>
        public string SelectedShotGunBookingHole
        {
            get { return selectedShotGunBookingHole; }
            set { selectedShotGunBookingHole = value; RaisePropertyChanged("SelectedShotGunBookingHole"); }
        }
        /// <summary>
        /// Kick-off time of a shotgun booking.
        /// </summary>
        public TimeSpan SelectedShotGunKickOffTime
        {
            get { return selectedShotGunKickOffTime; }
            set { selectedShotGunKickOffTime = value; RaisePropertyChanged("SelectedShotGunKickOffTime"); }
        }
        /// <summary>
        /// Chosen hole of a group booking, kept as text.
        /// </summary>
        public string SelectedTeeGroupBookingHole
        {
            get { return _SelectedTeeGroupBookingHole; }
            set { _SelectedTeeGroupBookingHole = value; RaisePropertyChanged("SelectedTeeGroupBookingHole"); }
        }
        /// <summary>
        /// Hole group of the turn leg of a tee booking, kept as text.
        /// </summary>
        public string SelectedTurnTeeBookingHoleGroup
        {
            get { return _SelectedTurnTeeBookingHoleGroup; }
            set { _SelectedTurnTeeBookingHoleGroup = value; RaisePropertyChanged("SelectedTurnTeeBookingHoleGroup"); }
        }
        /// <summary>
        /// Hole group of the turn leg of a shotgun booking, kept as text.
        /// </summary>
        public string SelectedTurnTeeShotGunBookingHoleGroup
        {
            get { return selectedTurnTeeShotGunBookingHoleGroup; }
            set { selectedTurnTeeShotGunBookingHoleGroup = value; RaisePropertyChanged("SelectedTurnTeeShotGunBookingHoleGroup"); }
        }
        /// <summary>
        /// Shotgun end time as a TimeSpan, while the turn times below are kept as strings.
        /// </summary>
        public TimeSpan ShotGunSelectedEndTime
        {
            get { return shotGunSelectedEndTime; }
            set { shotGunSelectedEndTime = value; RaisePropertyChanged("ShotGunSelectedEndTime"); }
        }
        /// <summary>
        /// Shotgun start time as a TimeSpan.
        /// </summary>
        public TimeSpan ShotGunSelectedStartTime
        {
            get { return shotGunSelectedStartTime; }
            set { shotGunSelectedStartTime = value; RaisePropertyChanged("ShotGunSelectedStartTime"); }
        }
        /// <summary>
        /// Display name of the tee sheet for a shotgun booking.
        /// </summary>
        public string ShotGunTeeSheetDisplayName
        {
            get { return shotGunTeeSheetDisplayName; }
            set { shotGunTeeSheetDisplayName = value; RaisePropertyChanged("ShotGunTeeSheetDisplayName"); }
        }
        /// <summary>
        /// Turn end time of a shotgun booking, kept as text.
        /// </summary>
        public string ShotGunTurnSelectedEndTime
        {
            get { return shotGunTurnSelectedEndTime; }
            set { shotGunTurnSelectedEndTime = value; RaisePropertyChanged("ShotGunTurnSelectedEndTime"); }
        }
        /// <summary>
        /// Turn start time of a shotgun booking, kept as text.
        /// </summary>
        public string ShotGunTurnSelectedStartTime
        {
            get { return shotGunTurnSelectedStartTime; }
            set { shotGunTurnSelectedStartTime = value; RaisePropertyChanged("ShotGunTurnSelectedStartTime"); }
        }
        /// <summary>
        /// Names of tee sheet resources. Its backing field starts null.
        /// </summary>
        public List<string> TeesheetResourcesList
        {
            get { return _TeesheetResourcesList; }
            set { _TeesheetResourcesList = value; RaisePropertyChanged("TeesheetResourcesList"); }
        }
        /// <summary>
        /// Footer text of the third price band.
        /// </summary>
        public string ThirdBandFooter
        {
            get { return _ThirdBandFooter; }
            set { _ThirdBandFooter = value; RaisePropertyChanged("ThirdBandFooter"); }
        }
        /// <summary>
        /// Third band price. It starts 0.00.
        /// </summary>
        public double ThirdBandPrice
        {
            get { return _ThirdBandPrice; }
            set { _ThirdBandPrice = value; RaisePropertyChanged("ThirdBandPrice"); }
        }
        /// <summary>
        /// Turn end time of a tee booking, kept as text.
        /// </summary>
        public string TurnSelectedEndTime
        {
            get { return _TurnSelectedEndTime; }
            set { _TurnSelectedEndTime = value; RaisePropertyChanged("TurnSelectedEndTime"); }
        }
        /// <summary>
        /// Turn start time of a tee booking, kept as text.
        /// </summary>
        public string TurnSelectedStartTime
        {
            get { return _TurnSelectedStartTime; }
            set { _TurnSelectedStartTime = value; RaisePropertyChanged("TurnSelectedStartTime"); }
        }
        /// <summary>
        /// Opens the block dialog on the slot selected in the schedule of the given hole group
        /// (1 front, 2 back, 3 middle); blockType and WindowTitile are set by the caller.
        /// </summary>
        public void InitiateBlockSlots(int holeGroup)
        {
            // Example: holeGroup 2 picks SelectedSlotBack, and holeGroup 5 picks
            // SelectedSlotMiddle.
            Slot slot = holeGroup == 1 ? SelectedSlot : holeGroup == 2 ? SelectedSlotBack : SelectedSlotMiddle;
            // With no slot selected in that schedule, nothing changes, HoleGroup included.
            if (slot == null)
            {
                return;
            }
            // The group is stored only once a slot exists, so HoleGroup always names a schedule
            // that had a selection.
            HoleGroup = holeGroup;
            // Any block left from an earlier opening of the dialog is cleared before this one
            // opens.
            editedBlockSlot = null;
            // TimeOfDay drops the date. A slot from 07:30 to 07:40 gives SelectedStartTime 07:30
            // and SelectedEndTime 07:40.
            SelectedStartTime = slot.Start.TimeOfDay;
            SelectedEndTime = slot.End.TimeOfDay;
            // Opened last, so the dialog first appears with the new times.
            IsBlockTeeSlotOpen = true;
        }
        #endregion

        /// <summary>
        /// Public field that starts 0.
        /// </summary>
        public long slotId = 0;
        private EditAppointmentDialogViewModel editAppointmentDialogVm;
        private bool _IsSelectedTeeSheetTab;
        private bool _IsSelectedDistributionEngineTab;
        private bool shouldSendCancellationEmail;
        private bool noShowRevenue;
        /// <summary>
        /// Dispatcher timer field. It is not started by the members here.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Starts false.
        /// </summary>
        private bool IsViewLoaded;
        /// <summary>
        /// Public field, empty by default. The caller of InitiateBlockSlots sets the kind of block
        /// here.
        /// </summary>
        public String blockType = "";
        private String _WindowTitile;
        /// <summary>
        /// New bookings in the past are off by default.
        /// </summary>
        private bool canCreateBookingsInPast = false;
        /// <summary>
        /// Starts as an empty collection, and its setter ignores null, so the property never
        /// returns null.
        /// </summary>
        private ObservableCollection<GroupBookingCheckIn> _GroupBookingCheckInList = new ObservableCollection<GroupBookingCheckIn>();
        /// <summary>
        /// Starts empty. addFrontMiddleBackData replaces it with a JSON copy of the starter's rows.
        /// </summary>
        private ObservableCollection<HeatMapTeeBookingData> heatMapTeebookingSlots = new ObservableCollection<HeatMapTeeBookingData>();
        /// <summary>
        /// Starts empty, and its setter ignores null.
        /// </summary>
        private ObservableCollection<HeatMapTeeBookingData> rateMapTeebookingSlots = new ObservableCollection<HeatMapTeeBookingData>();
        /// <summary>
        /// Backing field for MaxGolfersPerSlot. It starts 0.
        /// </summary>
        private int _maxGolfersPerSlot;

        /// <summary>
        /// Selecting this tab clears IsSelectedDistributionEngineTab, so at most one of the two
        /// flags is set through these setters. Clearing it leaves the other flag as it is.
        /// </summary>
        public bool IsSelectedTeeSheetTab
        {
            get { return _IsSelectedTeeSheetTab; }
            set
            {
                _IsSelectedTeeSheetTab = value;
                RaisePropertyChanged("IsSelectedTeeSheetTab");
                // The check reads the property after the assignment. Setting the other flag to
                // false does not call back into this setter, so there is no recursion.
                if (IsSelectedTeeSheetTab)
                {
                    IsSelectedDistributionEngineTab = false;
                }
            }
        }
        /// <summary>
        /// Selecting the distribution tab resets its filters to 18 holes and today's date every
        /// time it is selected, so earlier choices are not kept.
        /// </summary>
        public bool IsSelectedDistributionEngineTab
        {
            get { return _IsSelectedDistributionEngineTab; }
            set
            {
                _IsSelectedDistributionEngineTab = value;
                RaisePropertyChanged("IsSelectedDistributionEngineTab");
                // Only a true value clears the tee sheet flag and resets the filters. Setting
                // false changes nothing else.
                if (IsSelectedDistributionEngineTab)
                {
                    // Setting false makes the tee sheet setter skip its own branch, so control
                    // comes back here without changing this flag again.
                    IsSelectedTeeSheetTab = false;
                    // The hole filter and the date are set after the tab flags, so their own
                    // change handling runs with this tab already marked as selected.
                    DistributionEngin18HoleChecked = true;
                    SelectedDistributionEnginDate = DateTime.Today;
                }
            }
        }

        /// <summary>
        /// CancelTeeBookingToPOSOrder copies this into the cancel request for each booking it
        /// sends.
        /// </summary>
        public bool ShouldSendCancellationEmail
        {
            get { return shouldSendCancellationEmail; }
            set
            {
                shouldSendCancellationEmail = value;
                RaisePropertyChanged("ShouldSendCancellationEmail");
            }
        }

        /// <summary>
        /// Also copied into the cancel request, as its NoShowRevenue.
        /// </summary>
        public bool NoShowRevenue
        {
            get { return noShowRevenue; }
            set
            {
                noShowRevenue = value;
                RaisePropertyChanged("NoShowRevenue");
            }
        }

        /// <summary>
        /// Dialog title text, bound with change notification. The property name keeps the spelling
        /// WindowTitile.
        /// </summary>
        public string WindowTitile
        {
            get { return _WindowTitile; }
            set
            {
                _WindowTitile = value;
                RaisePropertyChanged("WindowTitile");

            }
        }
        /// <summary>
        /// Parameterless event for subscribers. It is not raised in the members here.
        /// </summary>
        public event Action LoadComplete;

        /// <summary>
        /// Bound flag with change notification. Its backing field starts false.
        /// </summary>
        public bool CanCreateBookingsInPast
        {
            get { return canCreateBookingsInPast; }
            set
            {
                canCreateBookingsInPast = value;
                RaisePropertyChanged("CanCreateBookingsInPast");
            }
        }

        public ObservableCollection<GroupBookingCheckIn> GroupBookingCheckInList
        {
            get { return _GroupBookingCheckInList; }
            // A null value is ignored, so bindings always see a collection rather than null. A new
            // instance raises change notification, but edits inside the old collection are not
            // carried over.
            set { if (value != null) { _GroupBookingCheckInList = value; RaisePropertyChanged("GroupBookingCheckInList"); } }
        }

        public ObservableCollection<HeatMapTeeBookingData> HeatMapTeebookingSlots
        {
            // In addFrontMiddleBackData, null starter rows serialize to "null" and deserialize to
            // null. The setter then keeps the previous rows, while UpdateDataEvent is still
            // raised.
            get { return heatMapTeebookingSlots; }
            // A null value is ignored here as well, so the heat map keeps its last collection.
            set { if (value != null) { heatMapTeebookingSlots = value; RaisePropertyChanged("HeatMapTeebookingSlots"); } }
        }

        public ObservableCollection<HeatMapTeeBookingData> RateMapTeebookingSlots
        {
            get { return rateMapTeebookingSlots; }
            // A null value is ignored here as well, so the rate map keeps its last collection.
            set { if (value != null) { rateMapTeebookingSlots = value; RaisePropertyChanged("RateMapTeebookingSlots"); } }
        }

        /// <summary>
        /// Bound maximum golfers per slot. It starts 0.
        /// </summary>
        public int MaxGolfersPerSlot
        {
            get { return _maxGolfersPerSlot; }
            set
            {
                _maxGolfersPerSlot = value;
                RaisePropertyChanged("MaxGolfersPerSlot");
            }
        }
        /// <summary>
        /// These events carry LoadEventArgs to whoever subscribes. Nothing is raised in the code
        /// shown here.
        /// </summary>
        public event EventHandler<LoadEventArgs> LoadEvent;
        /// <summary>
        /// addFrontMiddleBackData raises this with a new LoadEventArgs after it replaces the heat
        /// map rows.
        /// </summary>
        public event EventHandler<LoadEventArgs> UpdateDataEvent;
        public event EventHandler<LoadEventArgs> LoadRateEvent;
        public event EventHandler<LoadEventArgs> UpdateRateDataEvent;
        public event EventHandler<LoadEventArgs> HideUnhideRateMapEvent;

        //for Channels
        public event EventHandler<LoadEventArgs> LoadChannelDataEvent;

        /// <summary>
        /// Set in OnImportsSatisfied to run ViewLoaded. It is null until MEF has satisfied the
        /// imports.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddToListCommand { get; set; }
        public ICommand PlayerNameCommand { get; set; }
        public ICommand AllTeeBookingCommand { get; set; }
        public ICommand CheckedInCommand { get; set; }
        public ICommand ReservedCommand { get; set; }
        public ICommand NoShowCommand { get; set; }
        public ICommand RaincheckCommand { get; set; }
        public ICommand CanceledCommand { get; set; }
        public ICommand PrintStarterReceiptCommand { get; set; }
        /// <summary>
        /// OnImportsSatisfied wires this to SaveBlockedSlot, the save step of the block dialog that
        /// InitiateBlockSlots opens.
        /// </summary>
        public ICommand BlockBookingCommand { get; set; }
        /// <summary>
        /// Wired to BookMultipleSlotsHandler, which receives the command parameter as an object.
        /// </summary>
        public ICommand BookMultipleSlotsCommand { get; set; }
        /// <summary>
        /// The four group price commands are wired one-to-one to OnSelectedGroup1PricePlan through
        /// OnSelectedGroup4PricePlan.
        /// </summary>
        public ICommand SelectedGroup1PricePlanCommand { get; set; }
        public ICommand SelectedGroup2PricePlanCommand { get; set; }
        public ICommand SelectedGroup3PricePlanCommand { get; set; }
        public ICommand SelectedGroup4PricePlanCommand { get; set; }
        public ICommand ExportToExcelCommand { get; set; }
        public ICommand CheckUncheckCommand { get; set; }
        public ICommand ViewCustomerProfileCommand { get; set; }
        public ICommand ExportCommad { get; set; }
        public ICommand OpenERangePopupCommand { get; set; }
        public ICommand OpenAddCustomerPopupCommand { get; set; }
        public ICommand OpenSearchCustomerPopupCommand { get; set; }
        // for pdf
        public ICommand ExportToPdfCommad { get; set; }
        public ICommand CallGlobalViewCommad { get; set; }
        public ICommand SendEmailEveryOneCommand { get; set; }
        public ICommand ShotGunBookingCommand { get; set; }
        /// <summary>
        /// These visibility properties have plain auto setters with no change notification, so they
        /// must be set before the view binds to them.
        /// </summary>
        public Visibility ShowHeatMap { get; set; }
        public Visibility ShowEstimatedTeeTimeRevenue { get; set; }
        public Visibility ManageBlocks { get; set; }
        public Visibility ShowRateMap { get; set; }
        public Visibility ShowDistributionEngine { get; set; }
        /// <summary>
        /// Wired to LoadMultiCheckinUi, which takes a TeeBlockSlot parameter.
        /// </summary>
        public ICommand LoadMultipleCheckinCommand { get; set; }
        /// <summary>
        /// Wired to UpdateNumOfGolfer, which takes no parameter.
        /// </summary>
        public ICommand UpdateNumOfgolferCommand { get; set; }
        public ICommand AddMultipleTeeBookingCommand { get; set; }
        public ICommand CancelMultipleBookingCommand { get; set; }
        public ICommand ViewCheckInCountsCommand { get; set; }
        /// <summary>
        /// Both hole commands go to GroupHolesChecked, and the parameter carries the hole count,
        /// such as 9 or 18.
        /// </summary>
        public ICommand Is9holeCheckedCommand { get; set; }
        public ICommand Is18holeCheckedCommand { get; set; }
        /// <summary>
        /// Wired to GetRateMap, so it reloads the rate map on demand.
        /// </summary>
        public ICommand RefreshRateMapCommand { get; set; }
        /// <summary>
        /// Both shotgun hole commands go to ShotGunHolesChecked, which only sets the hole flags and
        /// loads no price plans.
        /// </summary>
        public ICommand IsShotGun9holeCheckedCommand { get; set; }
        public ICommand IsShotGun18holeCheckedCommand { get; set; }

        public ICommand TeeTimeBulkImportCommand { get; set; }

        /// <summary>
        /// MEF fills these imports before OnImportsSatisfied runs.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Used by the group check-in to publish TopMenuSelectEvent with the POS tab.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        private String customerName;

        public String CustomerName
        {
            get { return customerName; }
            set
            {
                customerName = value;
                RaisePropertyChanged("CustomerName");
            }
        }

        /// <summary>
        /// Starts null, meaning no customer is chosen.
        /// </summary>
        private Nullable<long> customerId = null;

        public Nullable<long> CustomerId
        {
            get { return customerId; }
            set
            {
                customerId = value;
                RaisePropertyChanged("CustomerId");
            }
        }

        private String _FirstName;

        public String FirstName
        {
            get { return _FirstName; }
            set
            {
                _FirstName = value;
                RaisePropertyChanged("FirstName");
            }
        }

        private String _LastName;

        public String LastName
        {
            get { return _LastName; }
            set
            {
                _LastName = value;
                RaisePropertyChanged("LastName");
            }
        }

        private String address;

        public String Address
        {
            get { return address; }
            set
            {
                address = value;
                RaisePropertyChanged("Address");
            }
        }

        private String mobileNo;

        public String MobileNo
        {
            get { return mobileNo; }
            set
            {
                mobileNo = value;
                RaisePropertyChanged("MobileNo");
            }
        }

        private String email;

        public String Email
        {
            get { return email; }
            set
            {
                email = value;
                RaisePropertyChanged("Email");
            }
        }

        /// <summary>
        /// Starts null until a customer profile is loaded.
        /// </summary>
        private CustomerProfile customerProfileDetails = null;

        public CustomerProfile CustomerProfileDetails
        {
            get { return customerProfileDetails; }
            set
            {
                customerProfileDetails = value;
                RaisePropertyChanged("CustomerProfileDetails");
            }
        }

        /// <summary>
        /// The getter and setter use the same key string. It must match the property name or the
        /// value will be stored under another key.
        /// </summary>
        public int NoOfHolesSelected
        {
            // ShotGunHolesChecked writes it. GroupHolesChecked then reads it to load the price
            // plans.
            get { return GetPropertyValue<int>("NoOfHolesSelected"); }
            set { SetPropertyValue<int>(value, "NoOfHolesSelected"); }
        }

        /// <summary>
        /// Turn time controls start hidden.
        /// </summary>
        private bool _TurnTimeVisibility = false;

        public bool TurnTimeVisibility
        {
            get { return _TurnTimeVisibility; }
            set
            {
                _TurnTimeVisibility = value;
                RaisePropertyChanged("TurnTimeVisibility");
            }
        }


        /// <summary>
        /// The new add and edit popup is off by default.
        /// </summary>
        private bool _IsNewAddEditTeeBookingPopupEnable = false;

        public bool IsNewAddEditTeeBookingPopupEnable
        {
            get { return _IsNewAddEditTeeBookingPopupEnable; }
            set
            {
                _IsNewAddEditTeeBookingPopupEnable = value;
                RaisePropertyChanged("IsNewAddEditTeeBookingPopupEnable");
            }
        }


        /// <summary>
        /// Chosen price of group 1, stored under the key "SelectGroup1PricePlan".
        /// </summary>
        public PriceInfo SelectGroup1PricePlan
        {
            get { return GetPropertyValue<PriceInfo>("SelectGroup1PricePlan"); }
            set { SetPropertyValue<PriceInfo>(value, "SelectGroup1PricePlan"); }
        }

        public PriceInfo SelectGroup2PricePlan
        {
            get { return GetPropertyValue<PriceInfo>("SelectGroup2PricePlan"); }
            set { SetPropertyValue<PriceInfo>(value, "SelectGroup2PricePlan"); }
        }

        public PriceInfo SelectGroup3PricePlan
        {
            get { return GetPropertyValue<PriceInfo>("SelectGroup3PricePlan"); }
            set { SetPropertyValue<PriceInfo>(value, "SelectGroup3PricePlan"); }
        }

        public PriceInfo SelectGroup4PricePlan
        {
            get { return GetPropertyValue<PriceInfo>("SelectGroup4PricePlan"); }
            set { SetPropertyValue<PriceInfo>(value, "SelectGroup4PricePlan"); }
        }

        /// <summary>
        /// Shared price list for all four group drop-downs, stored by key like the group picks.
        /// </summary>
        public ObservableCollection<PriceInfo> CommanGroupPricePlanListToBindAllDropDown
        {
            get { return GetPropertyValue<ObservableCollection<PriceInfo>>("CommanGroupPricePlanListToBindAllDropDown"); }
            set { SetPropertyValue<ObservableCollection<PriceInfo>>(value, "CommanGroupPricePlanListToBindAllDropDown"); }
        }

        /// <summary>
        /// CheckinTeeGroupBookingCheckinToPOSOrder looks up rack rates here by RuleId and uses the
        /// matching plan's ClassName. It is null until loaded.
        /// </summary>
        public ObservableCollection<PriceInfo> Group2PricePlan
        {
            get { return GetPropertyValue<ObservableCollection<PriceInfo>>("Group2PricePlan"); }
            set { SetPropertyValue<ObservableCollection<PriceInfo>>(value, "Group2PricePlan"); }
        }

        /// <summary>
        /// Stored by key. It reads as 0 when unset, provided GetPropertyValue returns the default
        /// for a missing key.
        /// </summary>
        public double Price1
        {
            get { return GetPropertyValue<double>("Price1"); }
            set { SetPropertyValue<double>(value, "Price1"); }
        }

        public double Price2
        {
            get { return GetPropertyValue<double>("Price2"); }
            set { SetPropertyValue<double>(value, "Price2"); }
        }

        /// <summary>
        /// This setter raises no change notification, so a later change does not update a view that
        /// is already bound.
        /// </summary>
        public Visibility SendConfirmationTextVisibility
        {
            get { return sendConfirmationTextVisibility; }
            set { sendConfirmationTextVisibility = value;}
        }



        /// <summary>
        /// Backing field for the optional group pricing option. It starts null.
        /// </summary>
        private TeeGroupBookingPricingOption optionalSelectedTeeGroupBookingPricingOption;

        public TeeGroupBookingPricingOption OptionalSelectedTeeGroupBookingPricingOption
        {
            get
            {
                return optionalSelectedTeeGroupBookingPricingOption;
            }
            set
            {
                optionalSelectedTeeGroupBookingPricingOption = value;
                RaisePropertyChanged("OptionalSelectedTeeGroupBookingPricingOption");
            }
        }

        /// <summary>
        /// Bound flag with change notification for downloading.
        /// </summary>
        public bool IsDownloadEnable
        {
            get { return isDownloadEnable; }
            set 
            { 
                isDownloadEnable = value;
                RaisePropertyChanged("IsDownloadEnable");
            }
        }
        


        /// <summary>
        /// Bound text with change notification. It starts null.
        /// </summary>
        private string _showSelectedCourse;

        public string ShowSelectedCourse
        {
            get { return _showSelectedCourse; }
            set
            {
                _showSelectedCourse = value;
                RaisePropertyChanged("ShowSelectedCourse");
            }
        }

        private string _showUnSelectedCourse;

        public string ShowUnSelectedCourse
        {
            get { return _showUnSelectedCourse; }
            set
            {
                _showUnSelectedCourse = value;
                RaisePropertyChanged("ShowUnSelectedCourse");
            }
        }

        /// <summary>
        /// Backing field for IsEndTimeEnable, set from AutoSelectCheckBox.
        /// </summary>
        private bool isEndTimeEnable;
        public bool IsEndTimeEnable
        {
            get
            {
                return isEndTimeEnable;
            }
            set
            {
                isEndTimeEnable = value;
                RaisePropertyChanged("IsEndTimeEnable");
            }
        }

        /// <summary>
        /// The end time field is editable only when automatic selection is off. IsEndTimeEnable
        /// always holds the inverse of this value.
        /// </summary>
        public bool AutoSelectCheckBox
        {
            get
            {
                return autoSelectCheckBox;
            }
            set
            {
                // The field is written first, and the branch below reads the new value.
                autoSelectCheckBox = value;
                if (!autoSelectCheckBox)
                {
                    // IsEndTimeEnable is updated before this property raises its own notification,
                    // so the end time field is already enabled or disabled when the checkbox
                    // change is seen.
                    IsEndTimeEnable = true;
                }
                else
                {
                    IsEndTimeEnable = false;
                }
                RaisePropertyChanged("AutoSelectCheckBox");
            }
        }

        /// <summary>
        /// Backing field for IsTurnEndTimeEnable, set from TurnAutoSelectCheckBox.
        /// </summary>
        private bool isTurnEndTimeEnable;
        public bool IsTurnEndTimeEnable
        {
            get
            {
                return isTurnEndTimeEnable;
            }
            set
            {
                isTurnEndTimeEnable = value;
                RaisePropertyChanged("IsTurnEndTimeEnable");
            }
        }
        /// <summary>
        /// The turn end time field follows the same rule as AutoSelectCheckBox. IsTurnEndTimeEnable
        /// always holds the inverse of this value.
        /// </summary>
        public bool TurnAutoSelectCheckBox
        {
            get
            {
                return turnAutoSelectCheckBox;
            }
            set
            {
                // The field is written first, and IsTurnEndTimeEnable is then updated before this
                // property's own notification.
                turnAutoSelectCheckBox = value;
                if (!turnAutoSelectCheckBox)
                {
                    IsTurnEndTimeEnable = true;
                }
                else
                {
                    IsTurnEndTimeEnable = false;
                }
                RaisePropertyChanged("TurnAutoSelectCheckBox");
            }
        }

        /// <summary>
        /// Front checkbox state. It starts false.
        /// </summary>
        private bool isCheckedFront;

        public bool IsCheckedFront
        {
            get
            {
                return isCheckedFront;
            }
            set
            {
                isCheckedFront = value;
                RaisePropertyChanged("IsCheckedFront");
            }
        }

        /// <summary>
        /// Middle checkbox state. It starts false.
        /// </summary>
        private bool isCheckedMiddle;
        public bool IsCheckedMiddle
        {
            get
            {
                return isCheckedMiddle;
            }
            set
            {
                isCheckedMiddle = value;
                RaisePropertyChanged("IsCheckedMiddle");
            }
        }

        /// <summary>
        /// Back checkbox state. It starts false.
        /// </summary>
        private bool isCheckedBack;
        public bool IsCheckedBack
        {
            get
            {
                return isCheckedBack;
            }
            set
            {
                isCheckedBack = value;
                RaisePropertyChanged("IsCheckedBack");
            }
        }

        /// <summary>
        /// The Front, Middle and Back titles start collapsed and stay hidden until set to another
        /// value.
        /// </summary>
        private System.Windows.Visibility _CheckBoxFrontTitleVisibility = Visibility.Collapsed;
        public System.Windows.Visibility CheckBoxFrontTitleVisibility
        {
            get { return _CheckBoxFrontTitleVisibility; }
            set
            {
                _CheckBoxFrontTitleVisibility = value;
                RaisePropertyChanged("CheckBoxFrontTitleVisibility");

            }
        }

        /// <summary>
        /// Middle title visibility, starting Collapsed like the front one.
        /// </summary>
        private System.Windows.Visibility _CheckBoxMiddleTitleVisibility = Visibility.Collapsed;
        public System.Windows.Visibility CheckBoxMiddleTitleVisibility
        {
            get { return _CheckBoxMiddleTitleVisibility; }
            set
            {
                _CheckBoxMiddleTitleVisibility = value;
                RaisePropertyChanged("CheckBoxMiddleTitleVisibility");

            }
        }

        /// <summary>
        /// Back title visibility, starting Collapsed.
        /// </summary>
        private System.Windows.Visibility _CheckBoxBackTitleVisibility = Visibility.Collapsed;
        public System.Windows.Visibility CheckBoxBackTitleVisibility
        {
            get { return _CheckBoxBackTitleVisibility; }
            set
            {
                _CheckBoxBackTitleVisibility = value;
                RaisePropertyChanged("CheckBoxBackTitleVisibility");

            }
        }

        /// <summary>
        /// Front title, stored by key like the other titles.
        /// </summary>
        public string FrontTitle
        {
            get { return GetPropertyValue<string>("FrontTitle"); }
            set { SetPropertyValue<string>(value, "FrontTitle"); }
        }

        public string MiddleTitle
        {
            get { return GetPropertyValue<string>("MiddleTitle"); }
            set { SetPropertyValue<string>(value, "MiddleTitle"); }
        }
        public string BackTitle
        {
            get { return GetPropertyValue<string>("BackTitle"); }
            set { SetPropertyValue<string>(value, "BackTitle"); }
        }

        /// <summary>
        /// Backing field for AddNote, separate from Note and Dnote.
        /// </summary>
        private string addNote;
        public string AddNote
        {
            get
            {
                return addNote;
            }
            set
            {
                addNote = value;
                RaisePropertyChanged("AddNote");
            }
        }

        /// <summary>
        /// Private text field. It starts null.
        /// </summary>
        private string previousSetting;
        /// <summary>
        /// This field holds the hole group as the text "18", not as a number.
        /// </summary>
        public string HoleGroup18 = "18";

        /// <summary>
        /// Each weekday flag is stored under its own key, so the search days can be set
        /// independently.
        /// </summary>
        public bool SearchMonday
        {
            get { return GetPropertyValue<bool>("SearchMonday"); }
            set { SetPropertyValue<bool>(value, "SearchMonday"); }
        }

        public bool SearchTuesday
        {
            get { return GetPropertyValue<bool>("SearchTuesday"); }
            set { SetPropertyValue<bool>(value, "SearchTuesday"); }
        }

        public bool SearchWednesday
        {
            get { return GetPropertyValue<bool>("SearchWednesday"); }
            set { SetPropertyValue<bool>(value, "SearchWednesday"); }
        }

        public bool SearchThursday
        {
            get { return GetPropertyValue<bool>("SearchThursday"); }
            set { SetPropertyValue<bool>(value, "SearchThursday"); }
        }

        public bool SearchFriday
        {
            get { return GetPropertyValue<bool>("SearchFriday"); }
            set { SetPropertyValue<bool>(value, "SearchFriday"); }
        }

        public bool SearchSaturday
        {
            get { return GetPropertyValue<bool>("SearchSaturday"); }
            set { SetPropertyValue<bool>(value, "SearchSaturday"); }
        }

        public bool SearchSunday
        {
            get { return GetPropertyValue<bool>("SearchSunday"); }
            set { SetPropertyValue<bool>(value, "SearchSunday"); }
        }

        /// <summary>
        /// These import results back the response child window. SuccessCount and FailedCount are
        /// separate properties and are not derived from these collections.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.TeeTimeImportExport.TeeTimeImport> ImportSuccessRecords
        {
            get { return importSuccessRecords; }
            set
            {
                importSuccessRecords = value;
                RaisePropertyChanged("ImportSuccessRecords");
            }
        }

        /// <summary>
        /// Starts empty rather than null, so the response window can bind to it before any import
        /// runs.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.TeeTimeImportExport.TeeTimeImport> importSuccessRecords = new ObservableCollection<POSApp.Data.DataModels.TeeTimeImportExport.TeeTimeImport>();

        public ObservableCollection<POSApp.Data.DataModels.Settings.FailedToUpload> ImportFailedRecords
        {
            get { return importFailedRecords; }
            set
            {
                importFailedRecords = value;
                RaisePropertyChanged("ImportFailedRecords");
            }
        }
        /// <summary>
        /// Starts empty rather than null, like the success list.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.Settings.FailedToUpload> importFailedRecords = new ObservableCollection<POSApp.Data.DataModels.Settings.FailedToUpload>();

        /// <summary>
        /// Must be set by whoever fills the import lists, because it is not computed from them.
        /// </summary>
        public int SuccessCount
        {
            get { return successCount; }
            set
            {
                successCount = value;
                RaisePropertyChanged("SuccessCount");
            }
        }
        private int successCount;

        public int FailedCount
        {
            get { return failedCount; }
            set
            {
                failedCount = value;
                RaisePropertyChanged("FailedCount");
            }
        }
        private int failedCount;

        /// <summary>
        /// Opens the import response child window while true.
        /// </summary>
        public bool ImportResponseChildWindow
        {
            get { return importResponseChildWindow; }
            set
            {
                importResponseChildWindow = value;
                RaisePropertyChanged("ImportResponseChildWindow");
            }
        }

        private bool importResponseChildWindow;
        /// <summary>
        /// Public field behind IsRaincheckFromTeeSheet. Writing the field directly raises no change
        /// notification, while the property does.
        /// </summary>
        public bool isRaincheckFromTeeSheet = false;

        public bool IsRaincheckFromTeeSheet
        {
            get { return isRaincheckFromTeeSheet; }
            set
            {
                isRaincheckFromTeeSheet = value;
                RaisePropertyChanged("IsRaincheckFromTeeSheet");
            }
        }

        /// <summary>
        /// Starts false, so the first SelectedDate assignment queues GetData even when it equals
        /// the starting date of today.
        /// </summary>
        private bool isDataLoaded = false;

        /// <summary>
        /// The first price group starts with false while groups 2 to 4 start as null, so code
        /// reading these values must handle both the unset and the false states.
        /// </summary>
        private Nullable<bool> includesCartGroupPrice1 = false;
        /// <summary>
        /// Backing field shared by IsMoreThanOneCheckIn and IsRepeatable.
        /// </summary>
        bool isMoreThanOneCheckIn = false;
        private bool _isBookingCopied;

        /// <summary>
        /// Backing field for ShowBlockSlot. It starts true.
        /// </summary>
        private bool showBlockSlot = true;
        private bool showBlockSlotOptions = false;
        private Nullable<bool> includesCartGroupPrice2;
        private Nullable<bool> includesCartGroupPrice3;
        private Nullable<bool> includesCartGroupPrice4;
        /// <summary>
        /// Backing fields of the 9 and 18 hole flags, which ShotGunHolesChecked keeps from both
        /// being true.
        /// </summary>
        private bool  is9hole;
        private bool  is18hole;
        private bool _IsOnly9Hole = false;
        /// <summary>
        /// Backing field for IsBlockTeeSlotOpen. It starts false.
        /// </summary>
        private bool _IsBlockTeeSlotOpen= false;

        private bool _Is9holespecialblockSlotOpen = false;

        private bool _Is18holespecialblockSlotOpen = false;

        private bool isBookMultipleSlotsOpen = false;

        private string _ReasonForBlocking;

        private string _Dnote;

        private string _Note;

        private Slot _SelectedSlot;

        private Slot _SelectedSlotBack;

        private Slot _SelectedSlotMiddle;

        private ObservableCollection<Slot> _SpecialSlots;

        private ObservableCollection<Slot> _SpecialSlotsBack;

        private ObservableCollection<Slot> _SpecialSlotsMiddle;

        private bool _IsBlockSlotEnabled = false;

        /// <summary>
        /// Backing field for IsBusy. It starts false.
        /// </summary>
        private bool isBusy = false;

        #region "Pin Authorization related variables"
        private Nullable<long> _CurrentPinLockAdminUserId;
        #endregion

        private Nullable<long> _CurrentUserId;

        #region "Pin Authorization related variables"
        private Nullable<long> _TerminalId;
        #endregion

        private double minTimeRulerExtent;

        private double maxTimeRulerExtent;


        private string searchString = "";

        /// <summary>
        /// Starts at today, which also makes SelectedDate's 2001 lower bound irrelevant until
        /// another date is assigned.
        /// </summary>
        private DateTime selectedDate = DateTime.Today;

        private TimeSpan startTime;

        private TimeSpan endTime;

        private FixedTickProvider interval;

        private TimeSpan _TimeInterval;

        private bool isEditMode;

        private TimeSpan _selectedStartTime;

        private TimeSpan _SelectedENdTime;

        private string _TurnSelectedStartTime;

        private string _TurnSelectedEndTime;


        private int _NumberOfGolflers;

        private TeeGroupBookingPricingOption defaultTeeGroupBookingPricingOption;

        private TeeGroupBookingPricingOption optionalTeeGroupBookingPricingOption;

        /// <summary>
        /// Front bookings. This stays null until a collection is assigned, and the heat map rebuild
        /// keeps that null.
        /// </summary>
        private ObservableCollection<customAppt> appointments;

        /// <summary>
        /// The booking set last through SelectedAppointment.
        /// </summary>
        private customAppt selectedAppointment;

        /// <summary>
        /// Starts null, so it must be assigned before the first unchecked booking is selected.
        /// </summary>
        private ObservableCollection<customAppt> selectedAppointments;

        private ObservableCollection<customAppt> tempappointments;

        private ObservableCollection<customAppt> tempbackappointments;

        private ObservableCollection<customAppt> appointmentsBack;

        private ObservableCollection<customAppt> appointmentsMiddle;

        /// <summary>
        /// Front counterpart of backTeeBookings and middleTeeBookings, without a public property
        /// here.
        /// </summary>
        List<customAppt> frontTeeBookings;

        List<customAppt> backTeeBookings;

        List<customAppt> middleTeeBookings;

        /// <summary>
        /// Count texts kept as strings, for display rather than arithmetic.
        /// </summary>
        private string totalPlayers;

        /// <summary>
        /// Estimated revenue as a decimal. It starts 0.
        /// </summary>
        private decimal estimatedTeeTimeRevenue;

        private string checkedIn;

        private string reserved;

        private string noShow;

        private string raincheck;

        private string canceled;

        private bool isAllTeeBookingChecked;

        private string _BusyContent;

        private System.Windows.Visibility _ErangeButtonVisibility;

        /// <summary>
        /// The front, back and middle appointment areas all start collapsed.
        /// </summary>
        private System.Windows.Visibility _FrontAppointmentVisibility = Visibility.Collapsed;
        /// <summary>
        /// Back area visibility, starting Collapsed.
        /// </summary>
        private System.Windows.Visibility _BackAppointmentVisibility = Visibility.Collapsed;
        /// <summary>
        /// Middle area visibility, starting Collapsed.
        /// </summary>
        private System.Windows.Visibility _MiddleAppointmentVisibility = Visibility.Collapsed;

        private string _TeesheetResources;

        /// <summary>
        /// A list of teesheets that either have a block or appointment containing displaying list of resources applicable to them
        /// </summary>
        private List<string> _TeesheetResourcesList;

        private string _SelectedTeeGroupBookingHole;

        private string _SelectedTurnTeeBookingHoleGroup;

        //New ShotGun Booking

        private TimeSpan shotGunSelectedStartTime;
        /// <summary>
        /// Shotgun end time backing field.
        /// </summary>
        private TimeSpan shotGunSelectedEndTime;
        private string shotGunTurnSelectedStartTime;
        private string shotGunTurnSelectedEndTime;
        private bool isShotGunBookingDialogOpen;
        private TimeSpan selectedShotGunKickOffTime;
        private string shotGunTeeSheetDisplayName;
        private string selectedShotGunBookingHole;
        private string selectedTurnTeeShotGunBookingHoleGroup;

        /// <summary>
        /// Shotgun turn controls start hidden.
        /// </summary>
        private bool shotGunTurnTimeVisibility = false;

        private int numberOfShotGunGolflers;

        private bool isShotGunEditMode;

        /// <summary>
        /// Set the teeshotGunBookings
        /// </summary>
        private POSApp.Data.DataModels.TeeShotGunBooking teeShotGunBooking;
        #region MultipleBooking
        private bool _isBookingCopiedForClub;
        #endregion

        /// <summary>
        /// Starts false.
        /// </summary>
        private bool isSearchStarted = false;

        #region "Multiple booking dialog related variables"

        private bool _SelectAllFirstPrice;

        private bool _SelectAllSecondPrice;

        private bool _SelectAllThirdPrice;
        private bool _SelectAllFourthPrice;

        /// <summary>
        /// The multiple booking UI starts closed.
        /// </summary>
        private bool _IsMultiBookingUIOpen = false;
        #endregion


            #region "Multiple Booking Properties"

            #region "New Properties added for Multiple Booking"

            /// <summary>
            /// Nullable so that an unset golfer count stays distinct from 0.
            /// </summary>
            private Nullable<int> _NumOfGolferForMultiBooking;

            private double _GrandTotalForMultiBooking;

            private ObservableCollection<MultiBookingPlayers> _MultiBookingPlayersList;

            private string _FirstBandFooter;

            private string _SecondBandFooter;

            private string _ThirdBandFooter;

            private string _FourthBandFooter;

            /// <summary>
            /// Each band price starts at 0.00 until a price is assigned.
            /// </summary>
            private double _FirstBandPrice = 0.00;

            private double _SecondBandPrice = 0.00;

            private double _ThirdBandPrice = 0.00;

            private double _FourthBandPrice = 0.00;

            private bool _IsCheckinMultipleSlotsOpen;
            private bool _IsViewCheckinCountOpen;
            private string _GroupAHeader;
            private string _GroupCHeader;

            private int _CheckInCounts;

            private MultiBookingPlayers _SelectedMultiBookingPlayers;

            #endregion

            #region "Existing Properties used for Multiple Booking"
            //Local Variable for Add Edit Teebooking
            #region Local Variable for Add Edit Teebooking

            private TeeGroupBookingPricingOption defaultSelectedTeeGroupBookingPricingOption1;

            private TeeGroupBookingPricingOption optionalSelectedTeeGroupBookingPricingOption2;

            private TeeGroupBookingPricingOption defaultSelectedTeeGroupBookingPricingOption3;

            private TeeGroupBookingPricingOption optionalSelectedTeeGroupBookingPricingOption4;
            #endregion

            #endregion
            #endregion



            /// <summary>
            /// CheckinTeeGroupBookingCheckinToPOSOrder sets this and then reads its Customer. The
            /// value stays after the call.
            /// </summary>
            private POSApp.Data.DataModels.TeeGroupBooking teeGroupBooking;

        /// <summary>
        /// Public delegate field rather than an event, so any holder can replace or invoke it.
        /// </summary>
        public GlobalViewLoadEventHandler GlobalViewLoadEvent;

        private ObservableCollection<POSApp.Data.DataModels.Settings.RACKRate> rackratemapList;
        private ObservableCollection<POSApp.Data.DataModels.Settings.ClassRuleInfo> classratemapList;
        private ObservableCollection<POSApp.Data.DataModels.Settings.ReservationRateOverrideRules> reservationOverrideRackRateList;
        private ObservableCollection<POSApp.Data.DataModels.Settings.ReservationRateOverrideRules> reservationOverrideClassRateList;
        private POSApp.Data.DataModels.Settings.ClassType _SelectedClassType;
        private ObservableCollection<POSApp.Data.DataModels.Settings.RackRateSchedule> rackrateSchedulemapList;
        private ObservableCollection<POSApp.Data.DataModels.Settings.ClassRateSchedule> classrateSchedulemapList;
        private ObservableCollection<POSApp.Data.DataModels.Settings.RackRateSchedule> rackRateScheduleDistributionEngineList;
        private ObservableCollection<POSApp.Data.DataModels.Settings.ClassRateSchedule> classRateScheduleDistributionEngineList;
        /// <summary>
        /// DistributionEngin18HoleChecked is set to true and this date is set to today each time
        /// the distribution tab is selected.
        /// </summary>
        DateTime _SelectedDistributionEnginDate;
        /// <summary>
        /// Backing field for DistributionEngin18HoleChecked. It is set true whenever the
        /// distribution tab is selected.
        /// </summary>
        bool distributionEngin18HoleChecked;
        bool distributionEngin9HoleChecked;
        bool distributionEnginCartChecked;
        bool distributionEnginWalkChecked;

        /// <summary>
        /// Wires the commands of the tee sheet to their handlers once MEF has set the imports, and
        /// reloads the sheet when a booking changes by drag and drop or on the course channel.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // Commands are built here rather than in a constructor, so they exist only after MEF
            // has set the imports.
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(ViewLoaded);
            ShotGunBookingCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ShotGunBookingHandler);
            BookMultipleSlotsCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(BookMultipleSlotsHandler);
            CancelMultipleBookingCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(CancelMultipleBooking);
            UpdateNumOfgolferCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(UpdateNumOfGolfer);
            SelectedGroup1PricePlanCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnSelectedGroup1PricePlan);
            SelectedGroup2PricePlanCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnSelectedGroup2PricePlan);
            SelectedGroup3PricePlanCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnSelectedGroup3PricePlan);
            SelectedGroup4PricePlanCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnSelectedGroup4PricePlan);
            RefreshRateMapCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(GetRateMap);
            IsShotGun9holeCheckedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ShotGunHolesChecked);
            IsShotGun18holeCheckedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ShotGunHolesChecked);
            Is9holeCheckedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(GroupHolesChecked);
            Is18holeCheckedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(GroupHolesChecked);
            // The block dialog's save is bound here. InitiateBlockSlots opens that dialog with
            // times and HoleGroup already set.
            BlockBookingCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(SaveBlockedSlot);
            LoadMultipleCheckinCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<POSApp.Models.TeeBlockSlot>(LoadMultiCheckinUi);
            ViewCheckInCountsCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<POSApp.Models.TeeBlockSlot>(ViewCheckInCounts);
            // The record passed with the event is ignored. ReloadTeeSheet is queued on the UI
            // dispatcher instead of running on the thread that raised the event.
            ApplicationEventsCoordinator.Instance.TeeBookingSlotUpdateRecieved += record => System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(ReloadTeeSheet));
        }

        /// <summary>
        /// The hole count of the group or shotgun booking being set up (9 or 18), which the booking
        /// request sends as its Holes.
        /// </summary>
        private void ShotGunHolesChecked(object holes)
        {
            // Convert.ToInt32 accepts the parameter as a string or a number. A null parameter
            // gives 0, so both flags end up false, and non-numeric text throws.
            NoOfHolesSelected = Convert.ToInt32(holes);
            // Exactly one flag is true for 9 or 18, and neither is true for any other count.
            Is9hole = NoOfHolesSelected == 9;
            Is18hole = NoOfHolesSelected == 18;
        }

        /// <summary>
        /// The group reservation's hole count, whose price plans the group prices are chosen from.
        /// </summary>
        private void GroupHolesChecked(object holes)
        {
            // The count is stored first, because LoadGroupPricePlans below is given
            // NoOfHolesSelected.
            ShotGunHolesChecked(holes);
            // Example: a parameter of "18" sets Is18hole and loads the 18-hole group price plans.
            LoadGroupPricePlans(NoOfHolesSelected);
        }
    }
}
