/*
 * A Telerik ScheduleView appointment extended with venue booking data: status, id, event id, a
 * checked flag, date, notes, title and a reservation resource id. Each property reads and writes
 * its backing field on the object returned by Storage<VenueCenterAppt>(), not directly on this.
 * Most setters raise a change notification only when the value actually differs. Copy and CopyFrom
 * carry all these fields across and then let the base class copy its own.
 */
using System;
using System.ComponentModel;
using Telerik.Windows.Controls.ScheduleView;

public class VenueCenterAppt : Appointment, INotifyPropertyChanged
{
    #region Fields
    private string status;
    int Id;
    private long? eventId;
    private bool _isChecked;
    DateTime dt;
    private string notes;
    private string title;
    private string reservationResourceId;
    #endregion
    #region Properties

    public string Status
    {
        get { return Storage<VenueCenterAppt>().status; }
        set
        {
            VenueCenterAppt storageHelper = Storage<VenueCenterAppt>();
            // String comparison here is by value, so assigning identical text raises no
            // notification.
            if (storageHelper.status != value)
            {
                storageHelper.status = value;
                OnPropertyChanged(() => Status);
            }
        }
    }
    public int ID
    {
        get
        {
            return Storage<VenueCenterAppt>().Id;
        }
        set
        {
            // Unlike the guarded setters, ID and EventId notify on every assignment, even when the
            // value is unchanged.
            Storage<VenueCenterAppt>().Id = value;
            OnPropertyChanged(() => ID);
        }
    }

    public long? EventId
    {
        get
        {
            return Storage<VenueCenterAppt>().eventId;
        }
        set
        {
            Storage<VenueCenterAppt>().eventId = value;
            OnPropertyChanged(() => EventId);
        }
    }
    public bool IsChecked
    {
        get { return Storage<VenueCenterAppt>()._isChecked; }
        set
        {
            VenueCenterAppt storageHelper = Storage<VenueCenterAppt>();
            if (storageHelper._isChecked != value)
            {
                storageHelper._isChecked = value;
                OnPropertyChanged(() => IsChecked);
            }
        }
    }

    public DateTime AppointmentDate
    {
        get { return Storage<VenueCenterAppt>().dt; }
        set
        {
            VenueCenterAppt storageHelper = Storage<VenueCenterAppt>();
            if (storageHelper.dt != value)
            {
                storageHelper.dt = value;
                OnPropertyChanged(() => AppointmentDate);
            }
        }
    }

    public string Notes
    {
        get { return Storage<VenueCenterAppt>().notes; }
        set
        {
            VenueCenterAppt storageHelper = Storage<VenueCenterAppt>();
            if (storageHelper.notes != value)
            {
                storageHelper.notes = value;
                OnPropertyChanged(() => Notes);
            }
        }
    }


    /// <summary>
    /// Declared with new, so this hides the base Title and keeps its text in its own field. Code
    /// that reaches the object through the base type or IAppointment reads the base Title instead.
    /// </summary>
    public new string Title
    {
        get { return Storage<VenueCenterAppt>().title; }
        set
        {
            VenueCenterAppt storageHelper = Storage<VenueCenterAppt>();
            if (storageHelper.title != value)
            {
                storageHelper.title = value;
                OnPropertyChanged(() => Title);
            }
        }
    }
    public string ReservationResourceId
    {
        get { return Storage<VenueCenterAppt>().reservationResourceId; }
        set
        {
            VenueCenterAppt storageHelper = Storage<VenueCenterAppt>();
            if (storageHelper.reservationResourceId != value)
            {
                storageHelper.reservationResourceId = value;
                OnPropertyChanged(() => ReservationResourceId);
            }
        }
    }
    #endregion
    #region PropertyChanged
    /// <summary>
    /// Lets outside code raise a change notification for any property name passed as a string.
    /// </summary>
    public void PropertyChanged(string propName)
    {
        OnPropertyChanged(propName);
    }
    #endregion
    #region Methods

    /// <summary>
    /// Builds the duplicate through CopyFrom, so Copy and CopyFrom always transfer the same set of
    /// fields.
    /// </summary>
    public override IAppointment Copy()
    {
        VenueCenterAppt appt = new VenueCenterAppt();
        appt.CopyFrom(this);
        return appt;
    }

    public override void CopyFrom(IAppointment other)
    {
        // When other is not a VenueCenterAppt, this cast yields null and only the base fields are
        // copied.
        var prayer = other as VenueCenterAppt;
        if (prayer != null)
        {
            // Copying goes through the property setters, so the target raises change notifications
            // as it is filled.
            this.ID = prayer.ID;
            this.AppointmentDate = prayer.AppointmentDate;
            this.Notes = prayer.Notes;
            this.Status = prayer.Status;
            this.EventId = prayer.EventId;
            this.IsChecked = prayer.IsChecked;
            this.ReservationResourceId = prayer.ReservationResourceId;
            this.Title = prayer.Title;
        }
        // Runs for every appointment type, after the venue fields, to copy the fields the base
        // class manages.
        base.CopyFrom(other);
    }
    #endregion
}
