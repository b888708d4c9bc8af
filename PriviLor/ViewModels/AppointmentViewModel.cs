/*
 * Holds appointments for binding. The constructor fills the list with all appointments, latest
 * start date first. InitializeData replaces the contents with one date's appointments in
 * start-time order, optionally keeping only those whose DoctorID matches the midwife from
 * ClientAccess.GetMidWife.
 */
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace PriviLor.ViewModels
{
    class AppointmentViewModel : BaseViewModel
    {
        public ObservableCollection<Av_Appointment> Appointments { get; set; }
        public AppointmentViewModel()
        {
            Appointments = new ObservableCollection<Av_Appointment>();

            var access = new AppointmentAccess();
            foreach (var appointment in access.GetAllItems().OrderByDescending(u => u.StartDate))
            {
                Appointments.Add(appointment);
            }
        }

        public void InitializeData(DateTime? date, bool MyAppOnly)
        {
            // Clearing first stops an earlier date's results from mixing with the new ones.
            Appointments.Clear();
            
            var access = new AppointmentAccess();
            var appointments = access.GetAllItems(date).OrderBy(u=>u.StartTime).AsEnumerable();
            if (MyAppOnly)
            {
                //Filtering by MyAppOnly.
                var clientaccess = new ClientAccess();
                var midwife = clientaccess.GetMidWife();
                // When no midwife is found, the filter is skipped and every appointment for the
                // date stays listed.
                if(midwife != null)
                    appointments = appointments.Where(x => x.DoctorID == midwife.MidWifeID);
            }
            
            foreach (var appointment in appointments)
            {
               Appointments.Add(appointment);
            }
        }
    }
}
