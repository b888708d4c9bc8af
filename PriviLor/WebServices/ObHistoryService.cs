/*
 * Downloads two lists, the history records and then their detail records, from the server into
 * local storage through one shared ObHistoryAccess adapter, with progress shown on the SyncModel.
 * Nothing is uploaded.
 */
namespace PriviLor.WebServices
{
    using System;
    using System.Threading.Tasks;

    using Xamarin.Forms;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using PriviLor.Shared;
    using PriviLor.ClientModels;
    using PriviLor.DataAccess;
    using PriviLor.ServiceModels;

    internal class ObHistoryService : ServiceBase
    {
        private string OBHISTORY_GET_ENDPOINT = "api/ObHistory/MyObHistory";
        private string OBHISTORY_DETAILS_GET_ENDPOINT = "api/ObHistory/MyObHistoryDetails";

        public ObHistoryService(AuthToken authToken) : base(authToken)
        { }

        public async Task PerformSync(SyncModel item)
        {
            item.IsBusy = true;
            ResetSyncModel(item);

            using (var adapter = new ObHistoryAccess())
            {
                // ++
                item.CurrentStatus = "Downloading Ob History";
                await DownloadAsync<Av_ObHistory>(item, OBHISTORY_GET_ENDPOINT, adapter);
                // --
                item.CurrentStatus = "Downloading Ob History Details";
                // Runs even if the first download failed. Any failure here is added to the same
                // Error text.
                await DownloadAsync<Av_ObHistoryDetails>(item, OBHISTORY_DETAILS_GET_ENDPOINT, adapter);
            }
            // --
            item.CurrentStatus = "Done !";
        }
    }
}
