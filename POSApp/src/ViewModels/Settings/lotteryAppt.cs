/*
 * A Telerik scheduler appointment for lottery tee bookings that adds a wait-list flag, the lottery
 * request, lottery times, the requested start time and a lottery status to customAppt. Each
 * property reads and writes through Storage<lotteryAppt>() instead of its own field, and a setter
 * raises a notification only when the stored value actually changes. Copy builds a fresh instance
 * and fills it through CopyFrom. CopyFrom copies the shared booking fields and the lottery fields
 * when the source is a lotteryAppt, then always defers to the base copy.
 */
using POSApp.Data.DataModels;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels.Settings
{
    public class lotteryAppt : customAppt

    {
        /// <summary>
        /// A backing field reached through Storage&lt;lotteryAppt&gt;(); it starts as false.
        /// </summary>
        bool isInLotteryWaitList = false;
        public bool IsInLotteryWaitList
        {
            get
            {
                return Storage<lotteryAppt>().isInLotteryWaitList;
            }
            set
            {
                if (Storage<lotteryAppt>().isInLotteryWaitList != value)
                {
                    Storage<lotteryAppt>().isInLotteryWaitList = value;
                    OnPropertyChanged(() => Status);
                }
            }
        }
        /// <summary>
        /// Starts as null until a request is assigned or copied in.
        /// </summary>
        LotteryRequest lotteryRequest;
        public LotteryRequest LotteryRequest
        {
            get
            {
                return Storage<lotteryAppt>().lotteryRequest;
            }
            set
            {
                if (Storage<lotteryAppt>().lotteryRequest != value)
                {
                    Storage<lotteryAppt>().lotteryRequest = value;
                    OnPropertyChanged(() => Status);
                }
            }
        }
        string lotteryTimes;
        public string LotteryTimes
        {
            get
            {
                return Storage<lotteryAppt>().lotteryTimes;
            }
            set
            {
                if (Storage<lotteryAppt>().lotteryTimes != value)
                {
                    Storage<lotteryAppt>().lotteryTimes = value;
                    OnPropertyChanged(() => Status);
                }
            }
        }
        string requestedStartTime;
        public string RequestedStartTime
        {
            get
            {
                return Storage<lotteryAppt>().requestedStartTime;
            }
            set
            {
                if (Storage<lotteryAppt>().requestedStartTime != value)
                {
                    Storage<lotteryAppt>().requestedStartTime = value;
                    OnPropertyChanged(() => Status);
                }
            }
        }
        /// <summary>
        /// Unlike the other lottery setters, this one raises its own property name.
        /// </summary>
        string lotteryStatus;
        public string LotteryStatus
        {
            get
            {
                return Storage<lotteryAppt>().lotteryStatus;
            }
            set
            {
                if (Storage<lotteryAppt>().lotteryStatus != value)
                {
                    Storage<lotteryAppt>().lotteryStatus = value;
                    OnPropertyChanged(() => LotteryStatus);
                }
            }
        }
        /// <summary>
        /// The result is built empty and then filled from this instance, so it gets exactly what
        /// CopyFrom transfers.
        /// </summary>
        public override IAppointment Copy()
        {
            var result = new lotteryAppt();
            result.CopyFrom(this);
            return result;
        }

        /// <summary>
        /// When other is not a lotteryAppt, only base.CopyFrom runs, and the lottery properties on
        /// this instance keep their current values.
        /// </summary>
        public override void CopyFrom(IAppointment other)
        {

            lotteryAppt s = other as lotteryAppt;
            if (s != null)
            {
                this.PlayerName     =   s.PlayerName;
                this.PlayerEmail    =   s.PlayerEmail;
                this.PlayerMobile   =   s.PlayerMobile;
                this.ID             =   s.ID;
                this.Status         =   s.Status;
                this.PaymentStatus  =   s.PaymentStatus;
                this.TeeBookingId   =   s.TeeBookingId;
                this.Hole           =   s.Hole;
                this.HoleGroup = s.HoleGroup;
                this.AppointmentDate = s.AppointmentDate;
                this.MemBerList = s.MemBerList;
                this.CartNumber = s.CartNumber;
                this.Notes = s.Notes;
                this.BookingClerkName = s.BookingClerkName;
                this.IsInLotteryWaitList = s.isInLotteryWaitList;
                // Writes this instance's own field, bypassing the setter, so no change
                // notification fires.
                this.lotteryRequest = s.LotteryRequest;
                this.LotteryTimes = s.LotteryTimes;
                this.RequestedStartTime = s.RequestedStartTime;
                this.LotteryStatus = s.LotteryStatus;
            }
            // Runs after the field-by-field copy, so any property that the base copy also sets
            // ends up with the value the base copy gives it.
            base.CopyFrom(other);
        }
    }
}
