/*
 * Builds a scheduler list data source backed by a new, empty appointment list; the parameterless
 * constructor chains to the two-argument one with 30 and 30.
 */
using System.Collections.Generic;
using Infragistics.XamarinForms.Controls.Scheduler;
using Infragistics.Scheduler;
using Infragistics.TemporalPrimitives;

namespace PriviLor.Helpers
{
    public class WorkSchedule
    {


		public ScheduleListDataSource Data { get; set; }

		public WorkSchedule()
			: this(30, 30)
		{
		}

		public WorkSchedule(int pastDays, int futureDays)
		{
			var appointments = new List<Appointment>();
			

			this.Data = new ScheduleListDataSource();
			this.Data.AppointmentItemsSource = appointments;
				
		}

        
    }
}
