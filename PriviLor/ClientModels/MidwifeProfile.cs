using PriviLor.ServiceModels;

namespace PriviLor.ClientModels
{
    /// <summary>
    /// The signed-in midwife, kept as a single row.
    /// </summary>
    public class MidwifeProfile : BaseModel
    {
        public int MidWifeID { get; set; }

        public string MidWifeName { get; set; }

        public string MidWifeTileColour { get; set; }
    }
}
