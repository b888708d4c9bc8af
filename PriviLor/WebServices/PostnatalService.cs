/*
 * Syncs postnatal visits in both directions. It first uploads locally pending visits as one JSON
 * array, then, only if the upload succeeds, downloads the server's visits into local storage. Both
 * steps share one PostnatalAccess adapter and report through the SyncModel.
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

    internal class PostnatalService : ServiceBase
    {
        private string POSTNATAL_GET_ENDPOINT = "api/PNVisit/MyPNVisits";
        private string POSTNATAL_POST_ENDPOINT = "api/PNVisit/SaveMyPNVisits";

        public PostnatalService(AuthToken authToken) : base(authToken) { }

        public async Task PerformSync(SyncModel item)
        {
            item.IsBusy = true;
            ResetSyncModel(item);

            using (var adapter = new PostnatalAccess())
            {
                // ++
                item.CurrentStatus = "Uploading Visits";
                // With no pending visits, json stays null. UploadAsync then reports success
                // without sending anything, so the download still happens.
                var itemsToUpload = adapter.GetItemsToUpload(); // table by table
                string json = null;
                if ((itemsToUpload != null) && (itemsToUpload.Count > 0))
                {
                    // generic serializer to create a json  string of the entire list
                    json = JsonConvert.SerializeObject(itemsToUpload, SerializerSettings);
                }
                // A WebException during the upload leaves this method before the download and the
                // "Done !" status. Other upload failures only skip the download.
                if (await UploadAsync(item, POSTNATAL_POST_ENDPOINT, json))
                {
                    // data successfully uploaded, now download
                    item.CurrentStatus = "Downloading Visits";
                    await DownloadAsync<Av_PNVisit>(item, POSTNATAL_GET_ENDPOINT, adapter);
                }
                // --
                item.CurrentStatus = "Done !";
            }
        }
    }
}
