/*
 * Holds one appointment's dates, times, client, midwife, type and status for storage and sync.
 * Each Selected... property takes a picked item and copies its ID and text into plain fields,
 * which are what get stored and serialised. The ...List properties query ClientAccess or
 * LibraryAccess again on every read and return a new collection. The date and time setters raise
 * Duration change events so bound views recompute the minute count. Only SelectedLMC looks itself
 * up again from its stored ID. The other selectors return just what was set on this instance.
 */
using PriviLor.DataAccess;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace PriviLor.ServiceModels
{
    /// <summary>
    /// An appointment whose dates are synced as JSON while the time-of-day parts live only in
    /// memory.
    /// </summary>
    public class Av_Appointment : BaseModel
    {
        public int ID { get; set; }
        /// <summary>
        /// Setting null here is kept as null, but the StartDate getter never returns null because
        /// of its fallback.
        /// </summary>
        private DateTime? _startDate;

        private TimeSpan? _startTime;

        public DateTime? StartDate
        {
            // Reads as the current time when unset, so a new appointment shows "now" rather than
            // blank.
            get { return _startDate ?? DateTime.Now; }
            set
            {
                _startDate = value;
                // Checks the backing fields, not the properties, so fallback "now" values never
                // count as set. No event is raised for StartDate itself.
                if (_startDate != null && _endDate != null && _endTime.HasValue && _startTime.HasValue)
                {
                    // Duration is raised only when all four backing fields are set.
                    NotifyPropertyChanged("Duration");
                }
            }
        }

        [JsonIgnore]
        public TimeSpan? StartTime
        {
            // Falls back to the time of day of StartDate, which reads as now when unset.
            get { return _startTime ?? StartDate.Value.TimeOfDay; }
            // Setting null is kept, and the getter then falls back to StartDate's time of day.
            // StartDate is never null, so that .Value cannot throw.
            set
            {
                _startTime = value;
                // Checks only the two time fields, because Duration reads nothing else.
                if (_endTime.HasValue && _startTime.HasValue)
                {
                    NotifyPropertyChanged("Duration");
                }
            }
        }

        private DateTime? _endDate;

        private TimeSpan? _endTime;

        public DateTime? EndDate
        {
            // Same "now" fallback as StartDate, which is what keeps EndTime's .Value from
            // throwing.
            get { return _endDate ?? DateTime.Now; }
            set
            {
                _endDate = value;
                if (_startDate != null && _endDate != null && _endTime.HasValue && _startTime.HasValue)
                {
                    NotifyPropertyChanged("Duration");
                }
            }
        }

        [JsonIgnore]
        public TimeSpan? EndTime
        {
            // Same fallback as StartTime, to the time of day of EndDate.
            get { return _endTime ?? EndDate.Value.TimeOfDay; }
            set
            {
                _endTime = value;
                // EndTime is the only date or time setter that raises its own change event.
                NotifyPropertyChanged("EndTime");
                if (_endTime.HasValue && _startTime.HasValue)
                {
                    NotifyPropertyChanged("Duration");
                }
            }
        }

        /// <summary>
        /// Uses only the explicitly set times, not the fallbacks, and ignores the dates. An end
        /// time before the start time gives negative minutes, for example 09:00 to 08:30 gives "-30
        /// minutes".
        /// </summary>
        [JsonIgnore]
        public string Duration
        {
            get
            {
                if (_endTime.HasValue && _startTime.HasValue)
                {
                    // Example: 09:00 to 10:45 gives 645 - 540 = 105, shown as "105 minutes". The
                    // int cast drops part minutes, so 90.5 shows as 90.
                    return string.Format("{0} minutes", (int)(_endTime.Value.TotalMinutes - _startTime.Value.TotalMinutes));
                }
                // A bound label shows blank until both times have been set explicitly.
                return string.Empty;
            }
        }

        public string Notes { get; set; }

        public int? Client { get; set; }

        public string ClientName { get; set; }
        private Av_Client _selectedClient;
        [JsonIgnore]
        [Ignore]
        public Av_Client SelectedClient
        {
            // Nothing is looked up from Client, so after a load this stays null until a client is
            // picked.
            get { return _selectedClient; }
            set
            {
                // Setting null clears only the selection. Client and ClientName keep their values.
                _selectedClient = value;
                if (_selectedClient != null)
                {
                    this.Client = _selectedClient.ClientID;
                    // A ClientID of 0 is stored as null, so the appointment is treated as having
                    // no client.
                    if (this.Client == 0)
                    {
                        this.Client = null;
                    }
                    this.ClientName = _selectedClient.FullName;
                    NotifyPropertyChanged(nameof(SelectedClient));
                    NotifyPropertyChanged(nameof(ClientName));
                }
            }
        }

        [Ignore]
        [JsonIgnore]
        public ObservableCollection<Av_Client> ClientList
        {
            get
            {
                var collection = new ObservableCollection<Av_Client>();
                var clientAccess = new ClientAccess();
                // Every read of ClientList fetches all clients again and builds a fresh
                // collection.
                var items = clientAccess.GetlAllItems();
                foreach (var item in items)
                {
                    collection.Add(item);
                }
                return collection;
            }
        }

        [JsonIgnore]
        private Av_Midwife _selectedLMC;
        [JsonIgnore]
        [Ignore]
        public Av_Midwife SelectedLMC
        {
            get
            {
                // A lookup that finds no match leaves the cache null, so the next read queries the
                // midwives again.
                if (_selectedLMC == null)
                {
                    // A null DoctorID makes this comparison false, so no lookup runs.
                    if (DoctorID >= 0)
                    {
                        // The lookup compares int? values. A DoctorID that is not in the list
                        // leaves no selection.
                        var value = MidwivesList.FirstOrDefault(u => u.MidWifeID == DoctorID);
                        if (value != null)
                        {
                            _selectedLMC = value;
                        }
                    }
                }
                return _selectedLMC;
            }
            set
            {
                // Setting null clears only the cache. DoctorID and MidWifeName are left as they
                // were.
                _selectedLMC = value;
                if (_selectedLMC != null)
                {
                    this.DoctorID = _selectedLMC.MidWifeID;
                    this.MidWifeName = _selectedLMC.MidWifeName;
                    // Only SelectedLMC is notified, so views bound to MidWifeName or DoctorID do
                    // not refresh here.
                    NotifyPropertyChanged(nameof(SelectedLMC));
                }
            }
        }

        [Ignore]
        [JsonIgnore]
        public ObservableCollection<Av_Midwife> MidwivesList
        {
            get
            {
                var collection = new ObservableCollection<Av_Midwife>();
                var libraryAccess = new LibraryAccess();
                // Uses a different midwife source from the one Av_Antenatal uses for its LMC list.
                var items = libraryAccess.GetAllApptrakMidwives();
                foreach (var item in items)
                {
                    collection.Add(item);
                }
                return collection;
            }
        }

        public int? AppType { get; set; }

        //Type description
        public string AppointmentType { get; set; }

        //Type short
        public string TypeShort { get; set; }

        private T_AppointmentType _selectedAppointmentType;
        [JsonIgnore]
        [Ignore]
        public T_AppointmentType SelectedAppointmentType
        {
            // As with SelectedClient, nothing is looked up from AppType, so this is null after a
            // load.
            get { return _selectedAppointmentType; }
            set
            {
                _selectedAppointmentType = value;
                if (_selectedAppointmentType != null)
                {
                    // Copies the ID, the full type text and the short text together, so the three
                    // fields stay consistent for a picked type.
                    this.AppType = _selectedAppointmentType.ID;
                    this.AppointmentType = _selectedAppointmentType.Type;
                    this.TypeShort = _selectedAppointmentType.TypeShort;
                    NotifyPropertyChanged(nameof(SelectedAppointmentType));
                }
            }
        }

        [Ignore]
        [JsonIgnore]
        public ObservableCollection<T_AppointmentType> AppointmentTypeList
        {
            get
            {
                var collection = new ObservableCollection<T_AppointmentType>();
                var libraryAccess = new LibraryAccess();
                // Each read queries the appointment types again and returns a new collection.
                var items = libraryAccess.GetAllAppointmentTypes();
                foreach (var item in items)
                {
                    collection.Add(item);
                }
                return collection;
            }
        }

        public string MidWifeName { get; set; }

        /// <summary>
        /// Both SelectedLMC's lookup and its setter use this as the midwife key.
        /// </summary>
        public int? DoctorID { get; set; }

        public string MidWifeTileColour { get; set; }
        public bool Local { get; set; }
        public bool Cancelled { get; set; }

        public int? Status { get; set; }

        [Ignore]
        [JsonIgnore]
        public string StatusDescription { get; set; }

        private T_AppointmentsStatus _selectedAppointmentStatus;
        [JsonIgnore]
        [Ignore]
        public T_AppointmentsStatus SelectedAppointmentStatus
        {
            get { return _selectedAppointmentStatus; }
            set
            {
                // Setting null clears only the selection. Status and StatusDescription keep their
                // values.
                _selectedAppointmentStatus = value;
                if (_selectedAppointmentStatus != null)
                {
                    // Status is stored and synced, but StatusDescription is filled only here.
                    this.Status = _selectedAppointmentStatus.ID;
                    this.StatusDescription = _selectedAppointmentStatus.Description;
                    NotifyPropertyChanged(nameof(SelectedAppointmentStatus));
                }
            }
        }

        [JsonIgnore]
        [Ignore]
        public ObservableCollection<T_AppointmentsStatus> AppointmentStatusList
        {
            get
            {
                var collection = new ObservableCollection<T_AppointmentsStatus>();
                var libraryAccess = new LibraryAccess();
                // Each read queries the statuses again and returns a new collection.
                var items = libraryAccess.GetAllAppointmentStatuses();
                foreach (var item in items)
                {
                    collection.Add(item);
                }
                return collection;
            }
        }
    }
}
