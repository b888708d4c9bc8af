namespace PriviLor.WebServices
{
    /// <summary>
    /// Held by WebServiceManager; nothing is queued on it.
    /// </summary>
    public class TaskQueue
    {
    }
}
