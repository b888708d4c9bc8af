using System;

namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A message from the practice; ClientReadTime stays empty until the client has read it.
    /// </summary>
    public class Av_Notification : BaseModel
    {
        public int ClientID { get; set; }

        public int ClientRowID { get; set; }

        public string Message { get; set; }

        public bool AlwaysShow { get; set; }

        public DateTime? Created { get; set; }

        public DateTime? ClientReadTime { get; set; }

        public bool Local { get; set; }
    }
}
