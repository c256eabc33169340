namespace POSApp.ViewModels
{
    /// <summary>
    /// Scheduler appointment for one activity reservation: a tee booking appointment with the
    /// reserved resource (as text, the id of a reservation resource) and the booking's total.
    /// </summary>
    public class ResevationAppt : customAppt
    {
        public string ReservationResourceId { get; set; }

        public decimal TotalAmount { get; set; }

        public override Telerik.Windows.Controls.ScheduleView.IAppointment Copy()
        {
            ResevationAppt clone = new ResevationAppt();
            clone.CopyFrom(this);
            return clone;
        }

        public override void CopyFrom(Telerik.Windows.Controls.ScheduleView.IAppointment other)
        {
            if (other is ResevationAppt reservation)
            {
                ReservationResourceId = reservation.ReservationResourceId;
                TotalAmount = reservation.TotalAmount;
            }
            base.CopyFrom(other);
        }
    }
}
