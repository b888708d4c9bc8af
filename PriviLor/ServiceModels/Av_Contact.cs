namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A contact of a client.
    /// </summary>
    public class Av_Contact : BaseModel
    {
        public int ClientID { get; set; }

        public int ClientRowID { get; set; }

        public bool Local { get; set; }
    }
}
