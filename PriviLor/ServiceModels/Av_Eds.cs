/*
 * Holds one filled-in depression scale for a client and pregnancy, with a Local flag. The ten
 * answer scores are nullable, so an unanswered question stays null rather than 0. Nothing here
 * totals the scores.
 */
namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A depression scale, with a score for each of its questions.
    /// </summary>
    public class Av_Eds : BaseModel
    {
        public int ClientID { get; set; }

        public int ClientRowID { get; set; }

        public int PregID { get; set; }

        public int? Laugh { get; set; }

        public int? Enjoyment { get; set; }

        public int? Blame { get; set; }

        public int? Anxious { get; set; }

        public int? Scared { get; set; }

        public int? GettingOnTop { get; set; }

        public int? Sleeping { get; set; }

        public int? Miserable { get; set; }

        public int? Crying { get; set; }

        public int? Harming { get; set; }

        public bool Local { get; set; }
    }
}
