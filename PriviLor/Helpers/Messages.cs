/*
 * Shared string keys for a client-updated message and a sync-completed message.
 */
namespace PriviLor.Helpers
{
    class Messages
    {
        public static readonly string ClientUpdated = "ComposeClientView_Updated";
        public static readonly string SyncCompleted = "SyncView_SyncCompleted";
    }
}
