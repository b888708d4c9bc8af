namespace PriviLor.ServiceModels
{
    /// <summary>
    /// The server's answer to a post; Message carries, for example, the saved record's id.
    /// </summary>
    public class ResponseMessage
    {
        public string Message { get; set; }

        public bool IsSuccess { get; set; }
    }
}
