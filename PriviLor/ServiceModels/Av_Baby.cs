/*
 * Holds a baby's birth details for a client and pregnancy, with the region flag isNZ computed from
 * app settings rather than stored.
 */
using Xamarin.Forms;

namespace PriviLor.ServiceModels
{
    public class Av_Baby : BaseModel
    {
        public int ID { get; set; }

        public int? PregID { get; set; }

        public int ClientID { get; set; }

        public string Presentation { get; set; }

        public string DOB { get; set; }

        public string TimeOfBirth { get; set; }

        public int? Apgar10 { get; set; }

        public int? Apgar5 { get; set; }

        public int? Apgar1 { get; set; }

        public string NHINumber { get; set; }

        public int? BirthWeight { get; set; }

        public string BabyName { get; set; }

        public string BirthType { get; set; }

        public string Sex { get; set; }

        /// <summary>
        /// The private setter discards any value, so isNZ always reflects the settings at the
        /// moment it is read.
        /// </summary>
        public bool isNZ { get { return isnz(); } private set { } }

        /// <summary>
        /// Resolves IAppSettings through DependencyService on every call, so an implementation must
        /// be registered; any setting where IsAustralia is false counts as NZ.
        /// </summary>
        private bool isnz()
        {
            bool isNZ = false;

            var settings = DependencyService.Get<IAppSettings>();

            if (settings.IsAustralia)
            {
                isNZ = false;
            }
            else
            {
                isNZ = true;
            }

            return isNZ;
        }
    }
}
