/*
 * Holds an attachment entry for a client: its ID, description, date and location.
 */
using System;

namespace PriviLor.ServiceModels
{
    public class Av_Attachment : BaseModel
    {
        public int ClientID { get; set; }

        public int AttachmentId { get; set; }

        public string Description { get; set; }

        public DateTime? ItemDate { get; set; }

        public string Location { get; set; }
    }
}
