// Stand-in for the Infragistics scheduler control for Xamarin.Forms, which no registry here serves:
// only the members AppointmentsWeekView and WorkSchedule use, holding what they are given.
// Nothing in the app reaches it at run time, so the control draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using Infragistics.Scheduler;
using Infragistics.XamarinForms.Controls.Scheduler;

namespace Infragistics
{
    /// <summary>
    /// Only named by a using; this namespace needs a type.
    /// </summary>
    public static class InfragisticsPlaceholder
    {
    }
}

namespace Infragistics.Scheduler.Core
{
    public static class SchedulerCorePlaceholder
    {
    }
}

namespace Infragistics.Scheduler.Data
{
    public static class SchedulerDataPlaceholder
    {
    }
}

namespace Infragistics.TemporalPrimitives
{
    public static class TemporalPrimitivesPlaceholder
    {
    }
}

namespace Infragistics.XF.Scheduler
{
    public static class XFSchedulerPlaceholder
    {
    }
}

namespace Infragistics.Scheduler
{
    public class Appointment
    {
        public string Id { get; set; }

        public string Subject { get; set; }

        public string Location { get; set; }

        public string ResourceId { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }
    }

    public class ScheduleResource
    {
        public ScheduleResource(string id, string displayName)
        {
            Id = id;
            DisplayName = displayName;
        }

        public string Id { get; }

        public string DisplayName { get; }

        public ScheduleResourceColorScheme ColorScheme { get; set; }
    }

    public class ScheduleDayOfWeekSettings
    {
        public bool IsWorkday { get; set; }

        public WorkingHoursCollection WorkingHours { get; set; }
    }
}

namespace Infragistics.XamarinForms.Controls.Scheduler
{
    public enum SchedulerViewMode
    {
        Day,
        Week
    }

    public enum WorkingHoursDisplayMode
    {
        OnlyWorkingHours,
        WorkingHoursAndNonWorkingHours
    }

    public enum ScheduleResourceColorScheme
    {
        Blue,
        Green,
        Orange,
        Purple,
        Red,
        Teal,
        Yellow,
        Pink,
        Brown,
        Gray
    }

    public class WorkingHoursCollection : List<Tuple<TimeSpan, TimeSpan>>
    {
        public void Add(TimeSpan start, TimeSpan end)
        {
            Add(Tuple.Create(start, end));
        }
    }

    public class ScheduleDaysOfWeekSettings
    {
        public ScheduleDayOfWeekSettings Monday { get; set; }

        public ScheduleDayOfWeekSettings Tuesday { get; set; }

        public ScheduleDayOfWeekSettings Wednesday { get; set; }

        public ScheduleDayOfWeekSettings Thursday { get; set; }

        public ScheduleDayOfWeekSettings Friday { get; set; }

        public ScheduleDayOfWeekSettings Saturday { get; set; }

        public ScheduleDayOfWeekSettings Sunday { get; set; }
    }

    public class ScheduleListDataSource
    {
        public IEnumerable ResourceItemsSource { get; set; }

        public IEnumerable AppointmentItemsSource { get; set; }
    }

    public class AppointmentClickedEventArgs : EventArgs
    {
        public AppointmentClickedEventArgs(Appointment clickedAppointment)
        {
            ClickedAppointment = clickedAppointment;
        }

        public Appointment ClickedAppointment { get; }
    }

    public class XamScheduler : Xamarin.Forms.View
    {
        public DateTime MaximumDate { get; set; }

        public SchedulerViewMode ViewMode { get; set; }

        public WorkingHoursDisplayMode WorkingHoursDisplayMode { get; set; }

        public ScheduleDaysOfWeekSettings DaysOfWeekSettings { get; set; }

        public ScheduleListDataSource DataSource { get; set; }

        /// <summary>
        /// Raised by a tap on an appointment; nothing taps here.
        /// </summary>
        public event EventHandler<AppointmentClickedEventArgs> AppointmentClicked;

        /// <summary>
        /// An empty body here: nothing is read from DataSource and nothing is redrawn, whereas the
        /// scheduler control this imitates redraws its view from its current settings and data.
        /// </summary>
        public void Refresh()
        {
        }
    }
}
