/*
 * Event hub: the shared NotificationCenter from DefaultCenter, created on first access, lets code
 * raise GotUpdated with an item id for each subscribed handler.
 */
namespace PriviLor
{
    class NotificationCenter
    {
        private static NotificationCenter _center;
        public static NotificationCenter DefaultCenter
        {
            get
            {
                if (_center == null)
                {
                    _center = new NotificationCenter();
                }
                return _center;
            }
        }
        public delegate void GotUpdatedHandler(int itemId);
        public event GotUpdatedHandler GotUpdated;

        public void Register(int itemId)
        {
            // With no subscribers the call does nothing.
            if (GotUpdated != null)
                GotUpdated(itemId);
        }
    }
}
