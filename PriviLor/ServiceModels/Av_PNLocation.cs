namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A library entry offered in a picker.
    /// </summary>
    public class Av_PNLocation : BaseModel
    {
        public int ID { get; set; }

        public string Description { get; set; }
    }
}
