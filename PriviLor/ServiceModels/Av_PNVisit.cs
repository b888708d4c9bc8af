/*
 * Holds one postnatal visit as it is stored and sent. Ids sit beside their display text, and the
 * baby's screening results are kept as text next to their nullable dates.
 */
using System;

namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A postnatal visit.
    /// </summary>
    public class Av_PNVisit : BaseModel
    {
        public int ClientID { get; set; }

        public int ClientRowID { get; set; }

        public int PregID { get; set; }

        public DateTime? PNDate { get; set; }

        public string ListDescription { get; set; }

        public string Location { get; set; }

        /// <summary>
        /// Location, LocationId and LocationDesc are set separately; nothing here derives one from
        /// another.
        /// </summary>
        public int? LocationId { get; set; }

        public string LocationDesc { get; set; }

        public int? MidWifeId { get; set; }

        public string MidWifeName { get; set; }

        public DateTime? BabyDOB { get; set; }

        public string BabyGuthriesTest { get; set; }

        public DateTime? BabyGuthriesDec { get; set; }

        public string BabyHearingTest { get; set; }

        public DateTime? RedEyeReflexDate { get; set; }

        public string RedEyeReflexTest { get; set; }

        public bool Local { get; set; }
    }
}
