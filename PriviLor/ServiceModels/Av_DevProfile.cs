/*
 * Holds one baby development profile visit as it is stored and sent. It also carries view-only
 * members marked [Ignore] and [JsonIgnore], which stay out of both the table and JSON. The visit
 * type choices come from SharedData, and Locations queries LibraryAccess on every read. The two
 * Toggle methods only assign, so a switch's bool goes straight into AntiGuidance or
 * InjuPrevention.
 */
using Newtonsoft.Json;
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.Helpers;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A development profile visit for the baby.
    /// </summary>
    public class Av_DevProfile : BaseModel
    {
        public int ClientID { get; set; }

        public int PregID { get; set; }

        public DateTime VisitDate { get; set; }

        /// <summary>
        /// Held as text, dd/MM/yyyy.
        /// </summary>
        public string PNDate { get; set; }

        public string MedicareNo { get; set; }

        public string GPName { get; set; }

        public int MidWifeId { get; set; }

        public string MidWifeName { get; set; }

        public bool AntiGuidance { get; set; }

        public bool InjuPrevention { get; set; }

        public bool Local { get; set; }

        [Ignore]
        [JsonIgnore]
        public ObservableCollection<SelectionItemModel> VisitTypeList
        {
            // Returns the one shared collection, so every profile sees the same list and any
            // change made to it.
            get { return SharedData.VisitTypeList; }
        }

        /// <summary>
        /// Held only in memory, like ChosenLocation; nothing here copies either choice into the
        /// stored fields.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public SelectionItemModel SelectedVisitType { get; set; }

        [Ignore]
        [JsonIgnore]
        public List<Av_PNLocation> Locations
        {
            // Calls GetAllPNLocations again on each get and copies the result into a new list;
            // nothing is cached.
            get { return new LibraryAccess().GetAllPNLocations().ToList(); }
        }

        [Ignore]
        [JsonIgnore]
        public Av_PNLocation ChosenLocation { get; set; }

        public void ToggleAntiGuidanceCommand(bool value)
        {
            AntiGuidance = value;
        }

        public void ToggleInjuPreventionCommand(bool value)
        {
            InjuPrevention = value;
        }
    }
}
