// Stand-in for Telerik UI for WPF: RadScheduleView as a list of the appointments in its visible range.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.ScheduleView;

namespace Telerik.Windows.Controls
{
    /// <summary>A view of a schedule; VisibleRange follows CurrentDate and the active view definition.</summary>
    public abstract class ViewDefinitionBase
    {
        protected ViewDefinitionBase(string title)
        {
            Title = title;
        }

        public string Title { get; set; }

        internal virtual DateSpan GetVisibleRange(DateTime currentDate) => new DateSpan(currentDate.Date, currentDate.Date.AddDays(1));
    }

    public class DayViewDefinition : ViewDefinitionBase
    {
        public DayViewDefinition() : base("Day") { }
    }

    public class WeekViewDefinition : ViewDefinitionBase
    {
        public WeekViewDefinition() : base("Week") { }

        internal override DateSpan GetVisibleRange(DateTime currentDate)
        {
            // Weeks always start on Sunday here, because DayOfWeek counts from Sunday. Telerik's
            // week view takes its first day from the culture or from its FirstDayOfWeek setting.
            var start = currentDate.Date.AddDays(-(int)currentDate.DayOfWeek);
            return new DateSpan(start, start.AddDays(7));
        }
    }

    public class MonthViewDefinition : ViewDefinitionBase
    {
        public MonthViewDefinition() : base("Month") { }

        internal override DateSpan GetVisibleRange(DateTime currentDate)
        {
            var start = new DateTime(currentDate.Year, currentDate.Month, 1);
            return new DateSpan(start, start.AddMonths(1));
        }
    }

    public class TimelineViewDefinition : ViewDefinitionBase
    {
        public TimelineViewDefinition() : base("Timeline") { }

        internal override DateSpan GetVisibleRange(DateTime currentDate) => new DateSpan(currentDate.Date, currentDate.Date.AddDays(7));
    }

    /// <summary>What an appointment's item shows: the appointment and its subject.</summary>
    public class AppointmentItemProxy
    {
        public AppointmentItemProxy(IAppointment appointment)
        {
            Appointment = appointment;
        }

        public IAppointment Appointment { get; }

        public string Subject => Appointment?.Subject;

        public DateTime Start => Appointment?.Start ?? default(DateTime);
    }

    /// <summary>The item that shows one appointment; its content is an AppointmentItemProxy.</summary>
    public class AppointmentItem : ListBoxItem { }

    public class HighlightItem : ContentControl { }

    /// <summary>
    /// The appointments of AppointmentsSource that fall in the visible range, one AppointmentItem each,
    /// drawn with AppointmentItemContentTemplate. Delete removes the selected appointment; a double
    /// click raises ShowDialog.
    /// </summary>
    public abstract class ScheduleViewBase : ListBox
    {
        public static readonly DependencyProperty AppointmentsSourceProperty = DependencyProperty.Register(
            nameof(AppointmentsSource), typeof(IEnumerable), typeof(ScheduleViewBase),
            new PropertyMetadata(null, (d, e) => ((ScheduleViewBase)d).ItemsSource = (IEnumerable)e.NewValue));

        public static readonly DependencyProperty CurrentDateProperty = DependencyProperty.Register(
            nameof(CurrentDate), typeof(DateTime), typeof(ScheduleViewBase),
            new FrameworkPropertyMetadata(DateTime.Today, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ScheduleViewBase)d).UpdateVisibleRange()));

        public static readonly DependencyProperty SelectedSlotProperty = DependencyProperty.Register(
            nameof(SelectedSlot), typeof(Slot), typeof(ScheduleViewBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty SelectedAppointmentProperty = DependencyProperty.Register(
            nameof(SelectedAppointment), typeof(IAppointment), typeof(ScheduleViewBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((System.Windows.Controls.Primitives.Selector)d).SelectedItem = e.NewValue));

        public static readonly DependencyProperty AppointmentItemContentTemplateProperty = DependencyProperty.Register(
            nameof(AppointmentItemContentTemplate), typeof(DataTemplate), typeof(ScheduleViewBase));

        public static readonly DependencyProperty ResourceTypesSourceProperty = DependencyProperty.Register(
            nameof(ResourceTypesSource), typeof(IEnumerable), typeof(ScheduleViewBase));

        protected ScheduleViewBase()
        {
            SelectionMode = SelectionMode.Extended;
            ViewDefinitions.CollectionChanged += (s, e) => UpdateVisibleRange();
            // The filter tests each appointment's own Start and End only. This stub does not
            // expand a RecurrenceRule into further occurrences, unlike Telerik, whose views show
            // each recurrence in range.
            Items.Filter = item => !(item is IOccurrence occurrence) || VisibleRange == null
                || (occurrence.Start < VisibleRange.End && occurrence.End > VisibleRange.Start);
            UpdateVisibleRange();
        }

        public IEnumerable AppointmentsSource { get => (IEnumerable)GetValue(AppointmentsSourceProperty); set => SetValue(AppointmentsSourceProperty, value); }

        public DateTime CurrentDate { get => (DateTime)GetValue(CurrentDateProperty); set => SetValue(CurrentDateProperty, value); }

        public Slot SelectedSlot { get => (Slot)GetValue(SelectedSlotProperty); set => SetValue(SelectedSlotProperty, value); }

        public IAppointment SelectedAppointment { get => (IAppointment)GetValue(SelectedAppointmentProperty); set => SetValue(SelectedAppointmentProperty, value); }

        public DataTemplate AppointmentItemContentTemplate { get => (DataTemplate)GetValue(AppointmentItemContentTemplateProperty); set => SetValue(AppointmentItemContentTemplateProperty, value); }

        public IEnumerable ResourceTypesSource { get => (IEnumerable)GetValue(ResourceTypesSourceProperty); set => SetValue(ResourceTypesSourceProperty, value); }

        public ObservableCollection<ViewDefinitionBase> ViewDefinitions { get; } = new ObservableCollection<ViewDefinitionBase>();

        /// <summary>The first of the ViewDefinitions; the stand-in has no way to switch views.</summary>
        public ViewDefinitionBase ActiveViewDefinition => ViewDefinitions.FirstOrDefault();

        public Telerik.Windows.Controls.ScheduleView.ScheduleViewDragDropBehavior DragDropBehavior { get; set; }

        public DateSpan VisibleRange { get; private set; }

        public event EventHandler VisibleRangeChanged;

        public event EventHandler<AppointmentDeletedEventArgs> AppointmentDeleted;

        public event EventHandler<ShowDialogEventArgs> ShowDialog;

        public event SelectionChangedEventHandler AppointmentSelectionChanged;

        /// <summary>Never raised: the stand-in has no way to create appointments.</summary>
        public event EventHandler<AppointmentCreatedEventArgs> AppointmentCreated { add { } remove { } }

        public event EventHandler<AppointmentEditedEventArgs> AppointmentEdited;

        public IList<IOccurrence> SelectedAppointments => SelectedItems.OfType<IOccurrence>().ToList();

        private IAppointment editedAppointment;

        /// <summary>Starts editing an appointment.</summary>
        public bool BeginEdit(IAppointment appointment)
        {
            // In this stub BeginEdit always returns true and raises no AppointmentEditing. In
            // Telerik a handler can cancel the edit, and BeginEdit then returns false.
            editedAppointment = appointment;
            return true;
        }

        /// <summary>Ends the edit begun by BeginEdit and raises AppointmentEdited.</summary>
        public bool Commit()
        {
            var appointment = editedAppointment;
            editedAppointment = null;
            if (appointment == null) return false;
            Items.Refresh();
            AppointmentEdited?.Invoke(this, new AppointmentEditedEventArgs());
            return true;
        }

        /// <summary>Scrolls to the appointment that starts nearest to the given time of the current date.</summary>
        public void ScrollTimeRuler(TimeSpan timeOfDay, bool scrollToTop) => ScrollTimeRuler(CurrentDate.Date + timeOfDay, scrollToTop);

        /// <summary>Scrolls to the appointment that starts nearest to the given time.</summary>
        public void ScrollTimeRuler(DateTime dateTime, bool scrollToTop)
        {
            // The list scrolls to the nearest appointment and scrollToTop is ignored. Telerik
            // scrolls the time ruler itself to that time, whether or not an appointment is there.
            var nearest = Items.OfType<IOccurrence>().OrderBy(o => Math.Abs((o.Start - dateTime).Ticks)).FirstOrDefault();
            if (nearest != null) ScrollIntoView(nearest);
        }

        protected override DependencyObject GetContainerForItemOverride() => new AppointmentItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is AppointmentItem;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var container = (AppointmentItem)element;
            if (item is IAppointment appointment)
            {
                container.Content = new AppointmentItemProxy(appointment);
                container.ContentTemplate = AppointmentItemContentTemplate;
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectedAppointment = SelectedItem as IAppointment;
            if (SelectedAppointment != null) SelectedSlot = new Slot(SelectedAppointment.Start, SelectedAppointment.End);
            AppointmentSelectionChanged?.Invoke(this, e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Delete && SelectedAppointment is IAppointment appointment)
            {
                if (AppointmentsSource is IList list && !list.IsReadOnly && !list.IsFixedSize) list.Remove(appointment);
                AppointmentDeleted?.Invoke(this, new AppointmentDeletedEventArgs(appointment));
                e.Handled = true;
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.Handled || ShowDialog == null) return;
            // A double click with no selected appointment passes a null view model. Cancel set by
            // a handler is never read, and no dialog follows. Telerik opens its appointment dialog
            // unless the dialog is cancelled.
            ShowDialog(this, new ShowDialogEventArgs(SelectedAppointment == null ? null : new AppointmentDialogViewModel()));
        }

        private void UpdateVisibleRange()
        {
            var definition = ActiveViewDefinition ?? new DayViewDefinition();
            var range = definition.GetVisibleRange(CurrentDate);
            if (VisibleRange != null && VisibleRange.Start == range.Start && VisibleRange.End == range.End) return;
            VisibleRange = range;
            Items.Refresh();
            VisibleRangeChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RadScheduleView : ScheduleViewBase { }

    public class ShowDialogEventArgs : CancelRoutedEventArgs
    {
        public ShowDialogEventArgs(object dialogViewModel)
        {
            DialogViewModel = dialogViewModel;
        }

        public object DialogViewModel { get; }
    }

    public class AppointmentDeletedEventArgs : RadRoutedEventArgs
    {
        public AppointmentDeletedEventArgs(IAppointment appointment)
        {
            Appointment = appointment;
        }

        public IAppointment Appointment { get; }
    }

    public class AppointmentCreatedEventArgs : RadRoutedEventArgs { }

    public class AppointmentEditingEventArgs : CancelRoutedEventArgs
    {
        public AppointmentEditingEventArgs(IAppointment appointment)
        {
            Appointment = appointment;
        }

        public IAppointment Appointment { get; }
    }

    public class AppointmentEditedEventArgs : RadRoutedEventArgs { }

    public class CancelRoutedEventArgs : RadRoutedEventArgs
    {
        public bool Cancel { get; set; }
    }
}

namespace Telerik.Windows.Controls.ScheduleView
{
    /// <summary>A span of time.</summary>
    public class DateSpan : Telerik.Windows.Controls.ViewModelBase
    {
        public DateSpan() { }

        public DateSpan(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }
    }

    public interface IOccurrence
    {
        DateTime Start { get; set; }

        DateTime End { get; set; }
    }

    public interface IResource
    {
        string ResourceName { get; }
    }

    public interface IAppointment : IOccurrence, INotifyPropertyChanged
    {
        string Subject { get; set; }

        ResourceCollection Resources { get; }

        IAppointment Copy();

        void CopyFrom(IAppointment other);
    }

    public class ResourceCollection : ObservableCollection<IResource> { }

    public class Resource : IResource
    {
        public Resource(string resourceName) : this(resourceName, null) { }

        public Resource(string resourceName, string resourceType)
        {
            ResourceName = resourceName;
            ResourceType = resourceType;
        }

        public string ResourceName { get; set; }

        public string ResourceType { get; set; }

        public override string ToString() => ResourceName;
    }

    public class ResourceType
    {
        public ResourceType(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public ResourceCollection Resources { get; } = new ResourceCollection();
    }

    /// <summary>The base of an appointment: start, end, subject and resources, with change notification.</summary>
    public abstract class AppointmentBase : ViewModelBase, IAppointment
    {
        private DateTime start;
        private DateTime end;
        private string subject;

        public DateTime Start { get => start; set { start = value; OnPropertyChanged(nameof(Start)); } }

        public DateTime End { get => end; set { end = value; OnPropertyChanged(nameof(End)); } }

        public string Subject { get => subject; set { subject = value; OnPropertyChanged(nameof(Subject)); } }

        public ResourceCollection Resources { get; } = new ResourceCollection();

        public abstract IAppointment Copy();

        public virtual void CopyFrom(IAppointment other)
        {
            var resources = other.Resources.ToList();
            Start = other.Start;
            End = other.End;
            Subject = other.Subject;
            Resources.Clear();
            foreach (var resource in resources) Resources.Add(resource);
        }

        /// <summary>The object that holds this appointment's values: the appointment itself.</summary>
        protected T Storage<T>() where T : AppointmentBase => (T)this;
    }

    public enum Importance
    {
        None,
    }

    /// <summary>An appointment with the details of an entry in a calendar.</summary>
    public class Appointment : AppointmentBase
    {
        public string Body { get; set; }

        public string Location { get; set; }

        public string Url { get; set; }

        public string UniqueId { get; set; } = Guid.NewGuid().ToString();

        public bool IsAllDayEvent { get; set; }

        public Importance Importance { get; set; }

        public TimeZoneInfo TimeZone { get; set; } = TimeZoneInfo.Local;

        /// <summary>The category, time marker and recurrence rule are kept as given.</summary>
        public object Category { get; set; }

        public object TimeMarker { get; set; }

        public object RecurrenceRule { get; set; }

        public override IAppointment Copy()
        {
            var copy = new Appointment();
            copy.CopyFrom(this);
            return copy;
        }

        public override void CopyFrom(IAppointment other)
        {
            base.CopyFrom(other);
            if (!(other is Appointment appointment)) return;
            Body = appointment.Body;
            Location = appointment.Location;
            Url = appointment.Url;
            UniqueId = appointment.UniqueId;
            IsAllDayEvent = appointment.IsAllDayEvent;
            Importance = appointment.Importance;
            TimeZone = appointment.TimeZone;
            Category = appointment.Category;
            TimeMarker = appointment.TimeMarker;
            RecurrenceRule = appointment.RecurrenceRule;
        }
    }

    /// <summary>What ShowDialog offers to edit an appointment; the stand-in shows no dialog of its own.</summary>
    public class AppointmentDialogViewModel { }

    /// <summary>A time slot, with the resources it belongs to.</summary>
    public class Slot : DateSpan
    {
        public Slot() { }

        public Slot(DateTime start, DateTime end) : base(start, end) { }

        public bool IsReadOnly { get; set; }

        public ICollection<IResource> Resources { get; } = new SlotResourceCollection();

        public virtual Slot Copy()
        {
            var copy = new Slot();
            copy.CopyFrom(this);
            return copy;
        }

        public virtual void CopyFrom(Slot other)
        {
            var resources = other.Resources.ToList();
            Start = other.Start;
            End = other.End;
            IsReadOnly = other.IsReadOnly;
            Resources.Clear();
            foreach (var resource in resources) Resources.Add(resource);
        }

        public TimeSpan Duration() => End - Start;

        /// <summary>An observable list of objects that is also a collection of resources.</summary>
        private sealed class SlotResourceCollection : ObservableCollection<object>, ICollection<IResource>
        {
            bool ICollection<IResource>.IsReadOnly => false;

            void ICollection<IResource>.Add(IResource item) => Add(item);

            bool ICollection<IResource>.Contains(IResource item) => Contains(item);

            void ICollection<IResource>.CopyTo(IResource[] array, int arrayIndex) => this.OfType<IResource>().ToList().CopyTo(array, arrayIndex);

            bool ICollection<IResource>.Remove(IResource item) => Remove(item);

            IEnumerator<IResource> IEnumerable<IResource>.GetEnumerator() => this.OfType<IResource>().GetEnumerator();
        }
    }

    /// <summary>A block drawn over the slots of a schedule; Slot is the slot it covers.</summary>
    public class DecorationBlock
    {
        public Slot Slot { get; set; }
    }

    public class DragDropState
    {
        public IEnumerable<IOccurrence> DraggedAppointments { get; set; }

        public IEnumerable<Slot> DestinationSlots { get; set; }

        public IEnumerable DestinationAppointmentsSource { get; set; }
    }

    /// <summary>Decides and performs the moves and resizes of appointments; the default allows each one.</summary>
    public class ScheduleViewDragDropBehavior
    {
        public virtual IEnumerable<IOccurrence> ConvertDraggedData(object data) =>
            data as IEnumerable<IOccurrence> ?? (data is IOccurrence occurrence ? new[] { occurrence } : Enumerable.Empty<IOccurrence>());

        public virtual bool CanStartDrag(DragDropState state) => true;

        public virtual bool CanDrop(DragDropState state) => true;

        public virtual void Drop(DragDropState state) => MoveTo(state);

        public virtual void DragDropCompleted(DragDropState state) { }

        public virtual bool CanStartResize(DragDropState state) => true;

        public virtual bool CanResize(DragDropState state) => true;

        public virtual void Resize(DragDropState state) => MoveTo(state);

        public virtual void ResizeCanceled(DragDropState state) { }

        private static void MoveTo(DragDropState state)
        {
            // Only the first dragged occurrence changes, and it takes the first destination slot's
            // start and end exactly. Telerik moves every dragged appointment.
            var slot = state.DestinationSlots?.FirstOrDefault();
            var occurrence = state.DraggedAppointments?.FirstOrDefault();
            if (slot == null || occurrence == null) return;
            occurrence.Start = slot.Start;
            occurrence.End = slot.End;
        }
    }

    public enum SlotSelectionState
    {
        Start,
        Change,
        End,
    }

    public class SlotSelectionBehavior
    {
        protected virtual Slot GetSelectionOverride(SlotSelectionState state, Slot currentSlot) => currentSlot;
    }

    /// <summary>A length of time; the callers give it in minutes, with no hours, days, weeks or months.</summary>
    public class DateTimeInterval
    {
        public DateTimeInterval(int minutes, int hours, int days, int weeks, int months)
        {
            // This stub drops hours, days, weeks and months. Telerik's interval keeps all five
            // parts.
            Minutes = minutes;
        }

        public int Minutes { get; }
    }

    public class FixedTickProvider
    {
        public FixedTickProvider(DateTimeInterval interval)
        {
            Interval = interval;
        }

        public DateTimeInterval Interval { get; }
    }
}
