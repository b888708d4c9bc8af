using PriviLor.Shared;
using Xamarin.Forms;

namespace PriviLor.ClientModels
{
    /// <summary>
    /// One line of the sync list: what is synced, how far it got and what went wrong.
    /// </summary>
    public class SyncModel
    {
        internal ExpectConstants.SyncEntity ToSync { get; set; }

        public string Description { get; set; }

        public Color Color { get; set; }

        public string Error { get; set; }

        public bool IsBusy { get; set; }

        public bool Status { get; set; }

        public int ItemCount { get; set; }

        public string CurrentStatus { get; set; }
    }
}
