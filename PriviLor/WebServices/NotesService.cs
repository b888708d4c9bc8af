/*
 * Syncs notes in both directions. It first uploads locally pending notes as one JSON array, then,
 * only if the upload reports success, downloads the server's notes into the local notes table.
 * Both steps share one NotesAccess adapter and report progress through the SyncModel.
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

    internal class NotesService : ServiceBase
    {
        private string NOTES_GET_ENDPOINT = "api/Notes/MyNotes";
        private string NOTES_POST_ENDPOINT = "api/Notes/SaveMyNotes";

        public NotesService(AuthToken authToken) : base(authToken) { }
        public async Task PerformSync(SyncModel item)
        {
            item.IsBusy = true;
            ResetSyncModel(item);

            using (var adapter = new NotesAccess())
            {
                // ++
                item.CurrentStatus = "Uploading Notes";  // a bit worthless if using diff comment
                // When nothing is pending, json stays null. UploadAsync treats that as success
                // after a short wait, so the download still runs.
                var itemsToUpload = adapter.GetItemsToUpload(); // table by table
                string json = null;
                if ((itemsToUpload != null) && (itemsToUpload.Count > 0))
                {
                    // generic serializer to create a json  string of the entire list
                    json = JsonConvert.SerializeObject(itemsToUpload, SerializerSettings);
                }
                // A WebException from the upload propagates out of PerformSync, skipping the
                // download and the "Done !" status. Any other upload failure returns false, which
                // skips only the download.
                if (await UploadAsync(item, NOTES_POST_ENDPOINT, json))
                {
                    // data successfully uploaded, now download
                    item.CurrentStatus = "Downloading Notes";
                    await DownloadAsync<Av_Note>(item, NOTES_GET_ENDPOINT, adapter);
                }
                // --
                item.CurrentStatus = "Done !";
            }
        }
    }
}
