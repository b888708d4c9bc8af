namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A midwife of the practice, as listed in the library.
    /// </summary>
    public class Av_Midwife : BaseModel
    {
        public int MidWifeID { get; set; }

        public string MidWifeName { get; set; }

        public string MidWifeTileColour { get; set; }

        public bool InAppTrak { get; set; }
    }
}
