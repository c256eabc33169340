/*
 * Defines the tee booking appointment shown in the scheduler, along with small view-model and
 * request types used around it. customAppt keeps its booking data (player, order, payment, hole,
 * id and date fields) in the object that Storage<customAppt>() returns, so those values take part
 * in the appointment's edit session. Display state such as icon visibilities, cart colour,
 * check-in times and the lottery request lives in ordinary fields instead. Copy creates a fresh
 * instance and calls CopyFrom, which sends all 28 storage-backed values through their setters and
 * then runs the base copy; the display state and auto-properties are left behind.
 * MultiBookingPlayers keeps four price-band flags mutually exclusive,
 * MultipleTeeBookingsRequestBody wraps a list of bookings for one request, and PlayerNum is a
 * checkable player slot.
 */
using POSApp.Data.DataModels;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Scheduler appointment for one tee booking. It carries player, payment, check-in and icon
    /// state, and Copy and CopyFrom keep clones in step with it.
    /// </summary>
    public class customAppt : Appointment
    {
        #region Status
        /// <summary>
        /// This field and the others used by the storage-backed properties are read and written
        /// only on the instance Storage returns, never on this directly. A new storage-backed
        /// property has to follow the same pattern, or cancelling an edit will not restore it.
        /// </summary>
        private string status;
        /// <summary>
        /// Gets or sets the Status.
        /// </summary>
        public string Status
        {
            // Reads go through Storage<customAppt>() rather than the field directly. The value
            // then follows the appointment's edit session, so an edit that is cancelled is rolled
            // back with the rest of the appointment.
            get
            {
                return this.Storage<customAppt>().status;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                // The setter only raises change notification when the value actually differs. This
                // stops bindings refreshing when a value is assigned again unchanged.
                if (storage.status != value)
                {
                    storage.status = value;
                    this.OnPropertyChanged(() => this.Status);
                }
            }
        }
        #endregion

        #region IsChecked
        /// <summary>
        /// Check flag for the appointment. It is storage-backed, copied by CopyFrom, and notifies
        /// only when the value changes.
        /// </summary>
        private bool _isChecked;
        public bool IsChecked
        {
            get
            {
                return this.Storage<customAppt>()._isChecked;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage._isChecked != value)
                {
                    storage._isChecked = value;
                    this.OnPropertyChanged(() => this.IsChecked);
                }
            }
        }
        #endregion

        #region IsRefundable
        private bool isRefundable;
        /// <summary>
        /// Gets or sets the IsRefundable.
        /// </summary>
        public bool IsRefundable
        {
            get
            {
                return this.Storage<customAppt>().isRefundable;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage.isRefundable != value)
                {
                    storage.isRefundable = value;
                    this.OnPropertyChanged(() => this.IsRefundable);
                }
            }
        }
        #endregion

        #region OrderId
        /// <summary>
        /// Nullable order id. The lifted != treats null and null as equal, so assigning null again
        /// raises nothing, while a change from null to a number raises OrderId.
        /// </summary>
        private long? orderId;
        /// <summary>
        /// Gets or sets the OrderId.
        /// </summary>
        public long? OrderId
        {
            get
            {
                return this.Storage<customAppt>().orderId;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage.orderId != value) 
                {
                    storage.orderId = value;
                    this.OnPropertyChanged(() => this.OrderId);
                }
            }
        }
        #endregion

        #region Orderdate
        /// <summary>
        /// The order date is kept as a string. The setter compares text, so two strings for the
        /// same date in different formats count as a change.
        /// </summary>
        private string orderdate;
        /// <summary>
        /// Gets or sets the Orderdate.
        /// </summary>
        public string Orderdate
        {
            get
            {
                return this.Storage<customAppt>().orderdate;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage.orderdate != value)
                {
                    storage.orderdate = value;
                    this.OnPropertyChanged(() => this.Orderdate);
                }
            }
        }
        #endregion

        #region PaymentStatus
        private string paymentStatus;
        /// <summary>
        ///  Gets or sets the PaymentStatus.
        /// </summary>
        public string PaymentStatus
        {
            get
            {
                return this.Storage<customAppt>().paymentStatus;
            }
            set
            {
                var storage = this.Storage<customAppt>();

                if (storage.paymentStatus != value)
                {
                    storage.paymentStatus = value;
                    this.OnPropertyChanged(() => this.PaymentStatus);
                }
            }
        }
        #endregion

        #region noshow
        /// <summary>
        /// No-show flag. It is copied by CopyFrom with the other booking values and raises NoShow
        /// only on a real change.
        /// </summary>
        private bool noShow;
        /// <summary>
        ///  Gets or sets the noShow.
        /// </summary>
        public bool NoShow
        {
            get
            {
                return this.Storage<customAppt>().noShow;
            }
            set
            {
                var storage = this.Storage<customAppt>();

                if (storage.noShow != value)
                {
                    storage.noShow = value;
                    this.OnPropertyChanged(() => this.NoShow);
                }
            }
        }
        #endregion

        #region IsEnableSplitReserve

        /// <summary>
        /// Backing flag for IsEnableSplitReserve. The setter and the copy in CopyFrom both go
        /// through storage.
        /// </summary>
        private bool _IsEnableSplitReserve;
        /// <summary>
        ///  Gets or sets the IsEnableSplitReserve.
        /// </summary>
        public bool IsEnableSplitReserve
        {
            get
            {
                return this.Storage<customAppt>()._IsEnableSplitReserve;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage._IsEnableSplitReserve != value)
                {
                    storage._IsEnableSplitReserve = value;
                    this.OnPropertyChanged(() => this.IsEnableSplitReserve);
                }
            }
        }
        #endregion

        #region EnableCutOption
        /// <summary>
        /// Always reports true. The status values read here do not affect the result.
        /// </summary>
        public bool EnableCutOption
        {
            get
            {
                // Both status values are read into locals that nothing uses. The getter has no
                // setter and raises no notification, so a binding only ever receives true.
                var paymentStatus = this.Storage<customAppt>().paymentStatus;
                var Status = this.Storage<customAppt>().Status;

                return true;
            }
        }
        #endregion

        #region BookingSource

        /// <summary>
        /// Auto-property outside Storage. A cancelled edit does not roll it back, it raises no
        /// change notification, and CopyFrom does not carry it to a clone.
        /// </summary>
        public string BookingSource
        {
            get; set;
        }
        #endregion

        #region SecondaryReservationImageSource
        /// <summary>
        /// A plain auto-property. It is outside Storage, raises no change notification, and is not
        /// copied by CopyFrom.
        /// </summary>
        public string image1Source
        {
            get; set;
        }
        #endregion

        #region SecondaryReservationCountImageSource
        /// <summary>
        /// Behaves like image1Source: it is a plain auto-property, gives bindings no notification,
        /// and is not copied.
        /// </summary>
        public string image2Source
        {
            get; set;
        }
        #endregion

        #region ID
        private int Id;
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        public new int ID
        {
            get
            {
                return this.Storage<customAppt>().Id;
            }
            // Unlike most setters here, this one raises change notification even when the value is
            // unchanged.
            set
            {
                this.Storage<customAppt>().Id = value;
                this.OnPropertyChanged(() => this.ID);
            }
        }
        #endregion

        #region  TeeBookingId
        /// <summary>
        /// Storage-backed id of the tee booking. Its setter has no equality check, so every
        /// assignment, including the one CopyFrom makes, raises TeeBookingId.
        /// </summary>
        private int teeBookingId;
        public int TeeBookingId
        {
            get
            {
                return this.Storage<customAppt>().teeBookingId;
            }
            set
            {
                this.Storage<customAppt>().teeBookingId = value;
                this.OnPropertyChanged(() => this.TeeBookingId);
            }
        }

        /// <summary>
        /// Nullable link to a primary reservation. Like TeeBookingId, the setter notifies on every
        /// assignment, even when null is written over null.
        /// </summary>
        private long? _PrimaryReservationId;
        /// <summary>
        /// Gets or sets the PrimaryReservationId.
        /// </summary>
        public long? PrimaryReservationId
        {
            get
            {
                return this.Storage<customAppt>()._PrimaryReservationId;
            }
            set
            {
                this.Storage<customAppt>()._PrimaryReservationId = value;
                this.OnPropertyChanged(() => this.PrimaryReservationId);
            }
        }
        #endregion

        #region PlayerName 
        /// <summary>
        /// Backing field for PlayerName. The setter uses the usual compare-then-notify pattern, and
        /// CopyFrom assigns it first.
        /// </summary>
        private string plr;
        /// <summary>
        /// Gets or sets the PlayerName.
        /// </summary>
        public string PlayerName
        {
            get
            {
                return this.Storage<customAppt>().plr;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage.plr != value)
                {
                    storage.plr = value;
                    this.OnPropertyChanged(() => this.PlayerName);
                }
            }
        }
        #endregion

        #region ClassTypeColor
        /// <summary>
        /// Colour for the class type, stored as text rather than a brush or Color. Whatever reads
        /// it must parse the string.
        /// </summary>
        private string classTypeColor;
        /// <summary>
        /// Gets or sets the ClassTypeColor.
        /// 
		/// </summary>
        public string ClassTypeColor
        {
            get
            {
                return this.Storage<customAppt>().classTypeColor;
            }
            set
            {
                var storage = this.Storage<customAppt>();

                if (storage.classTypeColor != value)
                {
                    storage.classTypeColor = value;
                    this.OnPropertyChanged(() => this.ClassTypeColor);
                }
            }
        }
        #endregion

        #region PlayerEmail
        /// <summary>
        /// Storage-backed player email, copied by CopyFrom right after PlayerName.
        /// </summary>
        private string plrEmail;
        /// <summary>
        /// Gets or sets the PlayerEmail.
        /// </summary>
        public string PlayerEmail
        {
            get
            {
                return this.Storage<customAppt>().plrEmail;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage.plrEmail != value)
                {
                    storage.plrEmail = value;
                    this.OnPropertyChanged(() => this.PlayerEmail);
                }
            }
        }
        #endregion


        #region PlayerMobile
        /// <summary>
        /// Storage-backed player mobile number, kept as a string so its formatting stays as
        /// entered.
        /// </summary>
        private string plrMobile;
        /// <summary>
        /// Gets or sets the PlayerMobile.
        /// </summary>
        public string PlayerMobile
        {
            get
            {
                return this.Storage<customAppt>().plrMobile;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage.plrMobile != value)
                {
                    storage.plrMobile = value;
                    this.OnPropertyChanged(() => this.PlayerMobile);
                }
            }
        }
        #endregion

        #region Hole
        /// <summary>
        /// Hole is a string, not a number, and is compared as text in the setter.
        /// </summary>
        private string hole;
        public string Hole
        {
            get
            {
                return this.Storage<customAppt>().hole;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage.hole != value)
                {
                    storage.hole = value;
                    this.OnPropertyChanged(() => this.Hole);
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the TeeBookingRepetitionRule.
        /// </summary>
        private TeeBookingRepetitionRule teeBookingRepetitionRule;
        /// <summary>
        /// The comparison checks whether it is the same rule instance, not whether two rules hold
        /// the same contents.
        /// </summary>
        public TeeBookingRepetitionRule TeeBookingRepetitionRule
        {
            get
            {
                return this.Storage<customAppt>().teeBookingRepetitionRule;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage.teeBookingRepetitionRule != value)
                {
                    storage.teeBookingRepetitionRule = value;
                    this.OnPropertyChanged(() => this.TeeBookingRepetitionRule);
                }
            }
        }

        /// <summary>
        /// Gets or sets the IsVirtual.
        /// </summary>
        private bool isVirtual;
        /// <summary>
        /// Unlike the compare-then-notify setters, IsVirtual raises on every assignment, so writing
        /// the same flag again still refreshes its bindings.
        /// </summary>
        public bool IsVirtual
        {
            get
            {
                return this.Storage<customAppt>().isVirtual;
            }
            set
            {
                this.Storage<customAppt>().isVirtual = value;
                this.OnPropertyChanged(() => this.IsVirtual);
            }
        }

        #region CreatedDate
        /// <summary>
        /// Nullable creation timestamp. It is storage-backed and notifies on every assignment.
        /// </summary>
        private DateTime? _CreatedDate;
        public DateTime? CreatedDate
        {
            get
            {
                return this.Storage<customAppt>()._CreatedDate;
            }
            set
            {
                this.Storage<customAppt>()._CreatedDate = value;
                this.OnPropertyChanged(() => this.CreatedDate);
            }
        }
        #endregion

        #region AppointmentDate
        /// <summary>
        /// DateTime equality compares ticks only, so assigning the same instant with a different
        /// DateTimeKind is treated as no change and raises nothing.
        /// </summary>
        private DateTime dt;
        public DateTime AppointmentDate
        {
            get
            {
                return this.Storage<customAppt>().dt;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage.dt != value)
                {
                    storage.dt = value;
                    this.OnPropertyChanged(() => this.AppointmentDate);
                }
            }
        }
        #endregion

        #region MemBerList
        /// <summary>
        /// The setter notifies on every assignment, even when the same list is assigned again.
        /// Adding or removing members inside the list raises nothing, because List&lt;T&gt; has no
        /// change events.
        /// </summary>
        private List<TeeBookingGroupMember> _memberList;
        /// <summary>
        /// CopyFrom assigns this list by reference, so a clone and its source share one list
        /// instance.
        /// </summary>
        public List<TeeBookingGroupMember> MemBerList
        {
            get
            {
                return this.Storage<customAppt>()._memberList;
            }
            set
            {
                this.Storage<customAppt>()._memberList = value;
                this.OnPropertyChanged(() => this.MemBerList);
            }
        }
        #endregion

        #region CartNumber
        /// <summary>
        /// Cart number, held as a string in storage and copied by CopyFrom.
        /// </summary>
        private string _CartNumber;
        /// <summary>
        /// Gets or sets the CartNumber.
        /// </summary>
        public string CartNumber
        {
            get
            {
                return this.Storage<customAppt>()._CartNumber;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage._CartNumber != value)
                {
                    storage._CartNumber = value;
                    this.OnPropertyChanged(() => this.CartNumber);
                }
            }
        }
        #endregion
        /// <summary>
        /// HoleGroup sits outside any region but follows the same storage pattern as Hole and is
        /// copied alongside it.
        /// </summary>
        private string holeGroup;
        /// <summary>
        /// Gets or sets the HoleGroup.
        /// </summary>
        public string HoleGroup
        {
            get
            {
                return this.Storage<customAppt>().holeGroup;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage.holeGroup != value)
                {
                    storage.holeGroup = value;
                    this.OnPropertyChanged(() => this.HoleGroup);
                }
            }
        }

        /// <summary>
        /// Free-text notes, stored and copied like the other string fields. NoteIconVisibility is a
        /// separate field and is not set from here.
        /// </summary>
        private string notes;
        /// <summary>
        /// Gets or sets the Notes.
        /// </summary>
        public string Notes
        {
            get
            {
                return this.Storage<customAppt>().notes;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage.notes != value)
                {
                    storage.notes = value;
                    this.OnPropertyChanged(() => this.Notes);
                }
            }
        }

        /// <summary>
        /// Name of the clerk who made the booking. It is storage-backed and notifies only on
        /// change.
        /// </summary>
        private string bookingClerkName;
        /// <summary>
        /// Gets or sets the booking clerk name.
        /// </summary>
        public string BookingClerkName
        {
            get
            {
                return this.Storage<customAppt>().bookingClerkName;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage.bookingClerkName != value)
                {
                    storage.bookingClerkName = value;
                    this.OnPropertyChanged(() => this.BookingClerkName);
                }
            }
        }
        /// <summary>
        /// Count of Appointments for 7 Days Schdeule
        /// </summary>
        public int Count
        {
            // Plain auto-property. It is not in Storage, raises no notification and is not copied,
            // so a clone starts at 0.
            get;
            set;
        }
        /// <summary>
        /// For Calculating Holes
        /// </summary>
        public int Holes
        {
            // Plain auto-property that a clone does not inherit, so Holes is 0 on a copy unless
            // set afterwards.
            get;
            set;
        }

        /// <summary>
        /// Storage-backed class or rack text, copied by CopyFrom and notified only on change.
        /// </summary>
        private string classOrRack;
        /// <summary>
        /// Gets or sets the ClassOrRack.
        /// </summary>
        public string ClassOrRack
        {
            get
            {
                return this.Storage<customAppt>().classOrRack;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage.classOrRack != value)
                {
                    storage.classOrRack = value;
                    this.OnPropertyChanged(() => this.ClassOrRack);
                }
            }
        }

        /// <summary>
        /// Builds a new customAppt and fills it through CopyFrom. The clone therefore gets the
        /// custom fields copied there plus whatever the base copy handles.
        /// </summary>
        public override Telerik.Windows.Controls.ScheduleView.IAppointment Copy()
        {
            // A new instance starts with default storage values. Every field CopyFrom sets
            // therefore raises on the clone if it differs from the default, and the unconditional
            // setters raise in any case.
            customAppt clone = new customAppt();
            clone.CopyFrom(this);
            return clone;
        }
        /// <summary>
        /// Icon visibilities start Collapsed, so an icon stays hidden until something sets it.
        /// These fields bypass Storage and are not copied by CopyFrom.
        /// </summary>
        private Visibility exclamationiconVisibility = Visibility.Collapsed;
        /// <summary>
        /// Raised through RaisePropertyChanged with a literal name, so renaming the property means
        /// changing the string too. The setter has no equality check and notifies on each
        /// assignment.
        /// </summary>
        public Visibility ExclamationiconVisibility
        {
            get { return exclamationiconVisibility; }
            set
            {
                exclamationiconVisibility = value;
                this.RaisePropertyChanged("ExclamationiconVisibility");
            }
        }

        /// <summary>
        /// Clock icon visibility. It follows the same plain-field pattern as the exclamation icon:
        /// starts Collapsed, is not copied, and notifies on every set.
        /// </summary>
        private Visibility clockiconVisibility = Visibility.Collapsed;
        public Visibility ClockiconVisibility
        {
            get { return clockiconVisibility; }
            set
            {
                clockiconVisibility = value;
                this.RaisePropertyChanged("ClockiconVisibility");
            }
        }

        /// <summary>
        /// Visibility of the two-arrows icon, held outside Storage, so cancelling an edit does not
        /// restore it.
        /// </summary>
        private Visibility twocirclingarrowsVisibility = Visibility.Collapsed;
        public Visibility TwocirclingarrowsVisibility
        {
            get { return twocirclingarrowsVisibility; }
            set
            {
                twocirclingarrowsVisibility = value;
                this.RaisePropertyChanged("TwocirclingarrowsVisibility");
            }
        }

        /// <summary>
        /// Note icon visibility. It is set independently of Notes; nothing in this class links the
        /// two.
        /// </summary>
        private Visibility noteIconVisibility = Visibility.Collapsed;
        public Visibility NoteIconVisibility
        {
            get { return noteIconVisibility; }
            set
            {
                noteIconVisibility = value;
                this.RaisePropertyChanged("NoteIconVisibility");
            }
        }

        /// <summary>
        /// Visibility of the payment status indicator, separate from the PaymentStatus text. It
        /// starts Collapsed and is not copied.
        /// </summary>
        private Visibility paymentStatusVisibility = Visibility.Collapsed;
        public Visibility PaymentStatusVisibility
        {
            get { return paymentStatusVisibility; }
            set
            {
                paymentStatusVisibility = value;
                this.RaisePropertyChanged("PaymentStatusVisibility");
            }
        }

        /// <summary>
        /// Cart colour as a string. It has no initial value, so it stays null until assigned, and a
        /// clone leaves it null.
        /// </summary>
        private string cartColor;
        public string CartColor
        {
            get { return cartColor; }
            set
            {
                cartColor = value;
                this.RaisePropertyChanged("CartColor");
            }
        }

        /// <summary>
        /// The check-in times are held as display strings, not as DateTime values.
        /// </summary>
        private string starterChecinTime;
        /// <summary>
        /// Starter check-in time. It is a plain field with a literal-name notification and is not
        /// carried by CopyFrom.
        /// </summary>
        public string StarterChecinTime
        {
            get { return starterChecinTime; }
            set
            {
                starterChecinTime = value;
                this.RaisePropertyChanged("StarterChecinTime");
            }
        }

        /// <summary>
        /// Turn check-in time, stored as text like StarterChecinTime and likewise not copied.
        /// </summary>
        private string turnStarterChecinTime;
        public string TurnStarterChecinTime
        {
            get { return turnStarterChecinTime; }
            set
            {
                turnStarterChecinTime = value;
                this.RaisePropertyChanged("TurnStarterChecinTime");
            }
        }
        /// <summary>
        /// Starter end time as a string. It starts null and is not copied to clones.
        /// </summary>
        private string starterEndTime;
        public string StarterEndTime
        {
            get { return starterEndTime; }
            set
            {
                starterEndTime = value;
                this.RaisePropertyChanged("StarterEndTime");
            }
        }

        /// <summary>
        /// IsTeeTurn is storage-backed and copied, while TeeTurnVisibility and TeeTurnHoles below
        /// are plain fields, so a clone keeps the flag but not its display state.
        /// </summary>
        private bool _isTeeTurn;
        public bool IsTeeTurn
        {
            get
            {
                return this.Storage<customAppt>()._isTeeTurn;
            }
            set
            {
                var storage = this.Storage<customAppt>();
                if (storage._isTeeTurn != value)
                {
                    storage._isTeeTurn = value;
                    this.OnPropertyChanged(() => this.IsTeeTurn);
                }
            }
        }

        /// <summary>
        /// Cart icon visibility. It is collapsed by default and set separately from CartNumber.
        /// </summary>
        private Visibility cartVisibility = Visibility.Collapsed;
        public Visibility CartVisibility
        {
            get { return cartVisibility; }
            set
            {
                cartVisibility = value;
                this.RaisePropertyChanged("CartVisibility");
            }
        }

        /// <summary>
        /// Visibility of the tee-turn marker, kept apart from the IsTeeTurn flag and not copied.
        /// </summary>
        private Visibility teeTurnVisibility = Visibility.Collapsed;
        public Visibility TeeTurnVisibility
        {
            get { return teeTurnVisibility; }
            set
            {
                teeTurnVisibility = value;
                this.RaisePropertyChanged("TeeTurnVisibility");
            }
        }

        /// <summary>
        /// Tee-turn holes as display text, separate from both Hole and the Holes count.
        /// </summary>
        private string teeTurnHoles;
        public string TeeTurnHoles
        {
            get { return teeTurnHoles; }
            set
            {
                teeTurnHoles = value;
                this.RaisePropertyChanged("TeeTurnHoles");
            }
        }

        /// <summary>
        /// Combined players count and name text for display. It is not derived from PlayerName or
        /// MemBerList within this class.
        /// </summary>
        private string playersCountAndName;
        public string PlayersCountAndName
        {
            get { return playersCountAndName; }
            set
            {
                playersCountAndName = value;
                this.RaisePropertyChanged("PlayersCountAndName");
            }
        }

        /// <summary>
        /// Not copied by CopyFrom, so a clone has no lottery request unless one is set separately.
        /// </summary>
        private LotteryRequest lotteryRequest;
        public LotteryRequest LotteryRequest
        {
            get { return lotteryRequest; }
            set
            {
                lotteryRequest = value;
                this.RaisePropertyChanged("LotteryRequest");
            }
        }

        /// <summary>
        /// Double check-in icon visibility. It starts Collapsed and notifies on every set.
        /// </summary>
        private Visibility starterDoubleCheckedInIconVisibility = Visibility.Collapsed;
        public Visibility StarterDoubleCheckedInIconVisibility
        {
            get { return starterDoubleCheckedInIconVisibility; }
            set
            {
                starterDoubleCheckedInIconVisibility = value;
                this.RaisePropertyChanged("StarterDoubleCheckedInIconVisibility");
            }
        }
        /// <summary>
        /// Single check-in icon visibility, independent of the double check-in icon; nothing here
        /// keeps the two exclusive.
        /// </summary>
        private Visibility starterCheckedInIconVisibility = Visibility.Collapsed;
        public Visibility StarterCheckedInIconVisibility
        {
            get { return starterCheckedInIconVisibility; }
            set
            {
                starterCheckedInIconVisibility = value;
                this.RaisePropertyChanged("StarterCheckedInIconVisibility");
            }
        }

        /// <summary>
        /// Shotgun booking id. It is storage-backed, copied last in CopyFrom, and notifies on every
        /// assignment.
        /// </summary>
        private int teeShotGunBookingId;
        public int TeeShotGunBookingId
        {
            get
            {
                return this.Storage<customAppt>().teeShotGunBookingId;
            }
            set
            {
                this.Storage<customAppt>().teeShotGunBookingId = value;
                this.OnPropertyChanged(() => this.TeeShotGunBookingId);
            }
        }

        public override void CopyFrom(IAppointment other)
        {
            // A non-customAppt source skips the custom fields, and only the base copy runs.
            var otherAppt = other as customAppt;

            if (otherAppt != null)
            {
                // Each assignment goes through its setter. Fields whose value changes raise
                // notification one at a time, in this order.
                this.PlayerName = otherAppt.PlayerName;
                this.PlayerEmail = otherAppt.PlayerEmail;
                this.PlayerMobile = otherAppt.PlayerMobile;
                // ID, TeeBookingId, PrimaryReservationId, IsVirtual, CreatedDate, MemBerList and
                // TeeShotGunBookingId use unconditional setters, so these lines raise on the
                // target even when the values already match.
                this.ID = otherAppt.ID;
                this.Status = otherAppt.Status;
                this.PaymentStatus = otherAppt.PaymentStatus;
                this.TeeBookingId = otherAppt.TeeBookingId;
                this.Hole = otherAppt.Hole;
                this.HoleGroup = otherAppt.HoleGroup;
                this.AppointmentDate = otherAppt.AppointmentDate;
                // The list reference is copied, not its members; the same applies to
                // TeeBookingRepetitionRule below.
                this.MemBerList = otherAppt.MemBerList;
                this.CartNumber = otherAppt.CartNumber;
                this.Notes = otherAppt.Notes;
                this.BookingClerkName = otherAppt.BookingClerkName;
                this.IsChecked = otherAppt.IsChecked;
                this.IsRefundable = otherAppt.IsRefundable;
                this.OrderId = otherAppt.OrderId;
                this.Orderdate = otherAppt.Orderdate;
                this.NoShow = otherAppt.NoShow;
                this.IsEnableSplitReserve = otherAppt.IsEnableSplitReserve;
                this.PrimaryReservationId = otherAppt.PrimaryReservationId;
                this.ClassTypeColor = otherAppt.ClassTypeColor;
                this.TeeBookingRepetitionRule = otherAppt.TeeBookingRepetitionRule;
                this.IsVirtual = otherAppt.IsVirtual;
                this.CreatedDate = otherAppt.CreatedDate;
                this.ClassOrRack = otherAppt.ClassOrRack;
                this.IsTeeTurn = otherAppt.IsTeeTurn;
                // Every storage-backed property declared in this class has a matching line in this
                // block. A new storage-backed property needs a line here too, or Copy will drop
                // it.
                this.TeeShotGunBookingId = otherAppt.TeeShotGunBookingId;
            }

            // The base copy runs after the custom fields, so values it sets are applied last.
            base.CopyFrom(other);
        }

        /// <summary>
        /// Exposes property-change raising to callers by name. It hides the inherited
        /// PropertyChanged member.
        /// </summary>
        public new void PropertyChanged(string propName)
        {
            // Forwards to the string overload of OnPropertyChanged, so callers can refresh a
            // binding, such as one of the derived display values, without assigning a property.
            this.OnPropertyChanged(propName);
        }

        /// <summary>
        /// Event aggregator held as a plain auto-property. Nothing in this class reads it, and
        /// CopyFrom does not pass it to a clone.
        /// </summary>
        public IEventAggregator GetAllEvent { get; set; }
    }

    /// <summary>
    /// Row of price-band choices for a group booking. At most one of the four bands can be checked.
    /// </summary>
    public class MultiBookingPlayers : ViewModelBase
    {
        /// <summary>
        /// The four checked flags start false, so no band is selected until one is set.
        /// </summary>
        private bool _IsFirstPriceBandChecked;
        private bool _IsSecondPriceBandChecked;
        private bool _IsThirdPriceBandChecked;
        private bool _IsFourthPriceBandChecked;
        /// <summary>
        /// Golfers is a plain auto-property with no change notification, unlike the band flags.
        /// </summary>
        public string Golfers { get; set; }
        public bool IsFirstPriceBandChecked 
        {
            get { return _IsFirstPriceBandChecked; }
            set
            {
                // Setting true clears the other three bands. Clearing them sets false, so they do
                // not recurse back into this setter.
                _IsFirstPriceBandChecked = value;
                if (value)
                {
                    IsSecondPriceBandChecked = false;
                    IsThirdPriceBandChecked = false;
                    IsFourthPriceBandChecked = false;
                }
                // Notification for this band is raised after the others have already announced
                // that they were cleared.
                RaisePropertyChanged("IsFirstPriceBandChecked");
            }
        }
        /// <summary>
        /// Example: setting Second to true stores true and then sets First, Third and Fourth to
        /// false. Each of those raises its own name without clearing anything further, and Second
        /// is raised last, giving four notifications in total.
        /// </summary>
        public bool IsSecondPriceBandChecked
        {
            get { return _IsSecondPriceBandChecked; }
            set
            {
                _IsSecondPriceBandChecked = value;
                // Setting false skips this block and clears only this band, which can leave no
                // band checked.
                if (value)
                {
                    IsFirstPriceBandChecked = false;
                    IsThirdPriceBandChecked = false;
                    IsFourthPriceBandChecked = false;
                }
                RaisePropertyChanged("IsSecondPriceBandChecked");
            }
        }
        public bool IsThirdPriceBandChecked
        {
            get { return _IsThirdPriceBandChecked; }
            set
            {
                // The field is written before the others are cleared, so a handler reacting to
                // their notifications already sees this band as checked.
                _IsThirdPriceBandChecked = value;
                if (value)
                {
                    IsFirstPriceBandChecked = false;
                    IsSecondPriceBandChecked = false;
                    IsFourthPriceBandChecked = false;
                }
                RaisePropertyChanged("IsThirdPriceBandChecked");
            }
        }
        public bool IsFourthPriceBandChecked
        {
            get { return _IsFourthPriceBandChecked; }
            set
            {
                // There is no equality check, so assigning the current value still runs the
                // clearing and raises every notification again.
                _IsFourthPriceBandChecked = value;
                if (value)
                {
                    IsFirstPriceBandChecked = false;
                    IsSecondPriceBandChecked = false;
                    IsThirdPriceBandChecked = false;
                }
                RaisePropertyChanged("IsFourthPriceBandChecked");
            }
        }

        /// <summary>
        /// Enabled flags are independent of the checked flags. A band can stay checked after it is
        /// disabled.
        /// </summary>
        private  bool _IsFirstPriceBandEnabled;
        private  bool _IsSecondPriceBandEnabled;
        private  bool _IsThirdPriceBandEnabled;
        private  bool _IsFourthPriceBandEnabled;
        /// <summary>
        /// Each enabled setter just stores the value and raises its own name. Nothing here clears
        /// the checked flag when a band is disabled.
        /// </summary>
        public bool IsFirstPriceBandEnabled
        {
            get { return _IsFirstPriceBandEnabled; }
            set { _IsFirstPriceBandEnabled = value; RaisePropertyChanged("IsFirstPriceBandEnabled"); }
        }
        public bool IsSecondPriceBandEnabled
        {
            get { return _IsSecondPriceBandEnabled; }
            set { _IsSecondPriceBandEnabled = value; RaisePropertyChanged("IsSecondPriceBandEnabled"); }
        }
        public bool IsThirdPriceBandEnabled
        {
            get { return _IsThirdPriceBandEnabled; }
            set { _IsThirdPriceBandEnabled = value; RaisePropertyChanged("IsThirdPriceBandEnabled"); }
        }
        public bool IsFourthPriceBandEnabled
        {
            get { return _IsFourthPriceBandEnabled; }
            set { _IsFourthPriceBandEnabled = value; RaisePropertyChanged("IsFourthPriceBandEnabled"); }
        }
    }

    /// <summary>
    /// Request body that carries several tee bookings at once.
    /// </summary>
    public class MultipleTeeBookingsRequestBody
    {
        /// <summary>
        /// List of bookings for one request. It stays null until assigned.
        /// </summary>
        public List<MultipleTeeBookings> TeeBookings { get; set; }
    }

    public class MultipleTeeBookings
    {
        /// <summary>
        /// The id here is a long, while customAppt.ID is an int.
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// CourseId is a string in this request body.
        /// </summary>
        public string CourseId { get; set; }
        public bool IsVirtual { get; set; }
        /// <summary>
        /// The tee date is sent as a string, so its format is set by whoever fills it in.
        /// </summary>
        public string TeeDate { get; set; }
        /// <summary>
        /// Per-booking flag for whether a cancellation email is sent, so bookings in one request
        /// can differ.
        /// </summary>
        public bool ShouldSendCancellationEmail { get; set; }
        /// <summary>
        /// Per-booking no-show revenue flag, carried next to PaymentStatus.
        /// </summary>
        public bool NoShowRevenue { get; set; }
        /// <summary>
        /// Payment status travels as plain text, matching the string PaymentStatus on customAppt.
        /// </summary>
        public string PaymentStatus { get; set; }
    }

    /// <summary>
    /// One selectable player slot. Visibility is a string holding a Visibility name, starting as
    /// "Collapsed".
    /// </summary>
    public class PlayerNum : ViewModelBase
    {
        /// <summary>
        /// Slot number. It is a plain auto-property without change notification.
        /// </summary>
        public int Id { get; set; }
        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            // No equality check, so re-checking a slot still raises IsChecked.
            set { _isChecked = value; this.RaisePropertyChanged("IsChecked"); }
        }
        /// <summary>
        /// Inside this class the name Visibility refers to this string property, not the
        /// System.Windows type, so values are plain names such as "Collapsed" and must be converted
        /// wherever a real Visibility is needed.
        /// </summary>
        private string _visibility = "Collapsed";
        public string Visibility
        {
            get { return _visibility; }
            // Any string is accepted. Nothing here checks that it names a valid Visibility value.
            set { _visibility = value; this.RaisePropertyChanged("Visibility"); }
        }
        
    }
}
