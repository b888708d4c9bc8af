/*
 * Holds one client's obstetric history summary as it is stored and sent. The NoOf... fields are
 * nullable counts, and every other field is a nullable int, so null means not recorded and stays
 * distinct from 0.
 */
namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A client's obstetric history: counts of earlier outcomes and a flag for each condition.
    /// </summary>
    public class Av_ObHistory : BaseModel
    {
        public int ClientID { get; set; }

        public int? NoOfSponAbortions { get; set; }

        public int? NoOfElecAbortions { get; set; }

        public int? NoOfTerm { get; set; }

        public int? NoOfPreTermBabies { get; set; }

        public int? NoOfStillBirths { get; set; }

        public int? NoOfNeonatal { get; set; }

        public int? MultipleGestation { get; set; }

        public int? PregOverWeeks { get; set; }

        public int? Caesar { get; set; }

        public int? InstrumentDel { get; set; }

        public int? VBAC { get; set; }

        public int? SmallBaby { get; set; }

        public int? Infection { get; set; }

        public int? LargeBaby { get; set; }

        public int? Diabetes { get; set; }

        public int? PIHMild { get; set; }

        public int? Congenital { get; set; }

        public int? PIHSevere { get; set; }

        public int? Depression { get; set; }

        public int? PPH { get; set; }

        /// <summary>
        /// The spelling stands as it is: sqlite-net and Newtonsoft take the column name and the
        /// JSON key from the property name, so renaming it changes both.
        /// </summary>
        public int? RhSensative { get; set; }
    }
}
