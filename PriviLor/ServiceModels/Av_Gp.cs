namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A GP from the library.
    /// </summary>
    public class Av_Gp : BaseModel
    {
        public string GPName { get; set; }
    }
}
