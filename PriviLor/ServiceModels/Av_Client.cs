/*
 * Holds one client row as it is stored and sent. Raw and display text sit side by side: date
 * strings with their DateTime forms, separate address lines with a joined address, and gravida and
 * parity with a combined string. The New... lists carry child records with the client, and
 * SQLite's [Ignore] keeps them out of the table. WomanImage is built on first read from the path
 * that ISaveAndLoad gives for ClientID and MidwifeID. It is kept until replaced and is left out of
 * both the table and JSON.
 */
using Newtonsoft.Json;
using PriviLor.Interface;
using SQLite;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A client of the practice, with her pregnancy and contact details.
    /// </summary>
    public class Av_Client : BaseModel
    {
        public int ClientID { get; set; }

        public int? PregID { get; set; }

        public string FirstName { get; set; }

        public string Surname { get; set; }

        public string FullName { get; set; }

        public string DOB { get; set; }

        public string LMP { get; set; }

        /// <summary>
        /// Held as text, dd/MM/yyyy.
        /// </summary>
        public string AgreedEDD { get; set; }

        public string DTAgreedEDD { get; set; }

        public DateTime? AgreedEDDAsDateTime { get; set; }

        public DateTime? DOBAsDateTime { get; set; }

        public DateTime? LMPAsDateTime { get; set; }

        public string BabyDOB { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Address3 { get; set; }

        public string ClientAddress { get; set; }

        public int? Gravida { get; set; }

        public int? Parity { get; set; }

        public string GravidaParity { get; set; }

        public float? Height { get; set; }

        public float? Weight { get; set; }

        public string HeightWeight { get; set; }

        public bool Local { get; set; }

        public int MidwifeID { get; set; }

        public string MidWifeName { get; set; }

        public string MidWifeTileColour { get; set; }

        public string NHINumber { get; set; }

        public string MedicareNo { get; set; }

        public string GestationBabyWeeks { get; set; }

        public string Mobile { get; set; }

        public string PhoneHm { get; set; }

        public string Gestation { get; set; }

        public string StatusDesc { get; set; }

        public string GPName { get; set; }

        public bool HasGrowthChart { get; set; }

        /// <summary>
        /// These four lists are not columns, because of [Ignore]. Without [JsonIgnore], Newtonsoft
        /// still reads and writes them.
        /// </summary>
        [Ignore]
        public List<Av_Antenatal> NewAntenatals { get; set; }

        [Ignore]
        public List<Av_PNVisit> NewPostnatalVisits { get; set; }

        [Ignore]
        public List<Av_Note> NewNotes { get; set; }

        [Ignore]
        public List<Av_CarePlan> NewCarePlans { get; set; }

        /// <summary>
        /// Cache behind WomanImage; it stays null until the first get or a set.
        /// </summary>
        private FileImageSource m_womanImage;

        /// <summary>
        /// The client's photo: the profile picture kept on the phone, or no file when none was
        /// taken.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public FileImageSource WomanImage
        {
            get
            {
                // The lookup runs only on the first get. A later change to ClientID or MidwifeID
                // keeps the old image until WomanImage is set, and setting it to null makes the
                // next get look it up again. The lookup needs an ISaveAndLoad registered with
                // DependencyService.
                if (m_womanImage == null)
                {
                    m_womanImage = new FileImageSource { File = DependencyService.Get<ISaveAndLoad>().LoadClientImageFile(ClientID, MidwifeID) };
                }
                return m_womanImage;
            }
            set
            {
                m_womanImage = value;
                // Raised on every set, so bindings to WomanImage read the new source.
                NotifyPropertyChanged(nameof(WomanImage));
            }
        }
    }
}
