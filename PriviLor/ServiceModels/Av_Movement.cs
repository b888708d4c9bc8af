namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A library entry offered in a picker.
    /// </summary>
    public class Av_Movement : BaseModel
    {
        public string Description { get; set; }
    }
}
