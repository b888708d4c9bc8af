namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A lab result that is not yet matched to a client.
    /// </summary>
    public class Av_LabResult : BaseModel
    {
        public string Firstname { get; set; }

        public string LabelText { get; set; }

        public string ResultDate { get; set; }

        public string ResultText { get; set; }
    }
}
