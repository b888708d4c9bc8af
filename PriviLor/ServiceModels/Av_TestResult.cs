namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A test result of a client.
    /// </summary>
    public class Av_TestResult : BaseModel
    {
        public int ClientID { get; set; }
    }
}
