/*
 * Holds one earlier pregnancy from a client's obstetric history, keyed only by ClientID. Nearly
 * every field is free text as sent: weeks, birth weight, sex and outcome are strings, not numbers.
 */
using System;

namespace PriviLor.ServiceModels
{
    /// <summary>
    /// One earlier pregnancy in a client's obstetric history.
    /// </summary>
    public class Av_ObHistoryDetails : BaseModel
    {
        public int ClientID { get; set; }

        /// <summary>
        /// DOB is a nullable DateTime and BirthDate is a string; nothing here keeps the two in
        /// step.
        /// </summary>
        public DateTime? DOB { get; set; }

        public string BirthPlace { get; set; }

        public string Wks { get; set; }

        public string Gestation { get; set; }

        public string SpInd { get; set; }

        public string Duration { get; set; }

        public string Complications { get; set; }

        public string Outcome { get; set; }

        public string Puerperium { get; set; }

        public string BabySex { get; set; }

        public string BirthWeight { get; set; }

        public string BabyCondition { get; set; }

        public string Breastfeeding { get; set; }

        public string FeedingWks { get; set; }

        public string Problems { get; set; }

        public string BabyName { get; set; }

        public string BirthDate { get; set; }
    }
}
