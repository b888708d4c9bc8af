namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A file sent by the server.
    /// </summary>
    public class BinaryResponseMessage
    {
        public byte[] Data { get; set; }
    }
}
