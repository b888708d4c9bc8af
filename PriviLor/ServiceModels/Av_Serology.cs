namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A serology result of a client.
    /// </summary>
    public class Av_Serology : BaseModel
    {
        public int ClientID { get; set; }

        public string ResultDateText { get; set; }

        public string Antibodies { get; set; }

        public string Hb { get; set; }

        public string RPR { get; set; }

        public string FerritinText { get; set; }
    }
}
