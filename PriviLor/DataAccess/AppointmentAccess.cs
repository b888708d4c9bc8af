/*
 * Reads and prepares appointments from the local SQLite store, along with the appointment status
 * lookup table. Each table is created only when GetTableInfo reports no columns for it, and
 * UpdateTables adds the Status column to Av_Appointment if it is missing. Readers join each
 * appointment to its status description in memory, and GetItem also fills the time and selection
 * fields a view can bind to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace PriviLor.DataAccess
{
    class AppointmentAccess : AccessBase
    {
        public AppointmentAccess() : base() { }

        public override void CreateTables()
        {
            base.CreateTables();
            var tableInfo = _sqlconnection.GetTableInfo("Av_Appointment");
            if (!(tableInfo.Any()))
            {
                _sqlconnection.CreateTable<ServiceModels.Av_Appointment>(CreateFlags.AutoIncPK);
            }

            tableInfo = _sqlconnection.GetTableInfo("T_AppointmentsStatus");
            if (!(tableInfo.Any()))
            {
                _sqlconnection.CreateTable<ServiceModels.T_AppointmentsStatus>(CreateFlags.AutoIncPK);
            }

        }

        public override void UpdateTables()
        {
            base.UpdateTables();

            AddTextColumnIfNotExists(_sqlconnection, "Av_Appointment", "Status", "TEXT");

        }
        internal List<ServiceModels.Av_Appointment> GetItemsToUpload()
        {
            return _sqlconnection.Table<ServiceModels.Av_Appointment>().Where(t => t.Local == true).ToList();
        }

        internal int Count(bool countLocal = true)
        {
            var count = 0;

            // With true only local rows are counted; with false every row is counted, local or
            // not.
            if (countLocal)
            {
                count = _sqlconnection.Table<ServiceModels.Av_Appointment>().Where(t => t.Local == countLocal).Count();

            }
            else
            {
                count = _sqlconnection.Table<ServiceModels.Av_Appointment>().Select(t => t).Count();

            }

            return count;


        }

        public ServiceModels.Av_Appointment GetItem(int id)
        {
            var item = _sqlconnection.Get<ServiceModels.Av_Appointment>(id);

            // figure out start/end TIME of an appointment
            item.StartTime = item.StartTime ?? item.StartDate.Value.TimeOfDay;
            item.EndTime = item.EndTime ?? item.EndDate.Value.TimeOfDay;

            // Each selection is filled only when its list is present and nothing is chosen yet,
            // matching on the stored ID; no match leaves it null.
            if (item.AppointmentTypeList != null && item.SelectedAppointmentType == null)
            {
                item.SelectedAppointmentType = item.AppointmentTypeList.FirstOrDefault(u => u.ID == item.AppType);
            }

            if ((item.ClientList != null) && (item.SelectedClient == null))
            {
                // With no client ID (null or 0), the selection is a new client object whose only
                // field is FirstName, taken from ClientName.
                if (item.Client == null || item.Client == 0)
                    item.SelectedClient = new ServiceModels.Av_Client() { FirstName = item.ClientName };
                else
                    item.SelectedClient = item.ClientList.FirstOrDefault(u => u.ClientID == item.Client);
            }

            if (item.AppointmentStatusList != null && item.SelectedAppointmentStatus == null)
            {
                item.SelectedAppointmentStatus = item.AppointmentStatusList.FirstOrDefault(u => u.ID == item.Status);
            }

            return item;
        }

        public IEnumerable<ServiceModels.Av_Appointment> GetAllItems(DateTime? fromDate)
        {
            // A null date means today, and the time part is dropped: 14:30 on a day becomes 00:00,
            // and endDate becomes 23:59 of that same day.
            fromDate = (fromDate ?? DateTime.Now).Date;

            // To be on the safe side specify start/end date to grid span we want to show
            DateTime endDate = fromDate.Value.Date.AddDays(1).AddMinutes(-1);

            // get by days
            var appointments = _sqlconnection.Table<ServiceModels.Av_Appointment>().Where(t => t.StartDate >= fromDate && t.StartDate <= endDate && t.Cancelled == false).ToList();

            // Statuses are read once and matched to each appointment in memory; an unknown status
            // ID leaves StatusDescription null.
            var statuses = _sqlconnection.Table<ServiceModels.T_AppointmentsStatus>().Select(t => t).ToList();

            foreach (var t in appointments)
            {
                if (t.Status != null)
                {
                    var status = statuses.FirstOrDefault(u => u.ID == t.Status);
                    t.StatusDescription = status?.Description;
                }
            }
            return appointments;
        }

        public IEnumerable<ServiceModels.Av_Appointment> GetAllItems()
        {
            // Same status join as the dated overload, but over every appointment that is not
            // cancelled, whatever its date.
            var appointments = _sqlconnection.Table<ServiceModels.Av_Appointment>().Where(t => t.Cancelled == false).ToList();


            var statuses = _sqlconnection.Table<ServiceModels.T_AppointmentsStatus>().Select(t => t).ToList();

            foreach (var t in appointments)
            {
                if (t.Status != null)
                {
                    var status = statuses.FirstOrDefault(u => u.ID == t.Status);
                    t.StatusDescription = status?.Description;
                }
            }
            return appointments;
        }
    }
}
