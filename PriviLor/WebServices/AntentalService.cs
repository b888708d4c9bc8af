/*
 * Two-way sync for antenatal visit records: local records waiting for upload are sent as one JSON
 * array, then, only if that upload reports success, the server's records are fetched into the same
 * AntenatalAccess adapter. The SyncModel passed in carries the progress text, error and result
 * colour.
 */
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace PriviLor.WebServices
{
    class AntentalService : ServiceBase
    {
        #region Fields
        private string ANTENTAL_POST_ENDPOINT = "api/Antenatal/SaveMyAntenatals";
        private string ANTENTAL_GET_ENDPOINT = "api/Antenatal/MyAntenatals";
        #endregion
        #region constructor
        public AntentalService(AuthToken authToken) : base(authToken)
        {
        }
        #endregion

        #region Methods
        public async Task PerformSync(SyncModel item)
        {
            item.IsBusy = true;
            ResetSyncModel(item);
            using (var adapter = new AntenatalAccess())
            {
                #region Sending visit
                item.CurrentStatus = "Uploading Visits";
                var av_Antenatal = adapter.GetItemsToUpload();
                string postData = null;
                // A null or empty list leaves postData null, and UploadAsync is still called with
                // it.
                if (av_Antenatal != null && av_Antenatal.Count > 0)
                    postData = JsonConvert.SerializeObject(av_Antenatal, SerializerSettings);

                var response = await UploadAsync(item, ANTENTAL_POST_ENDPOINT, postData);
                #endregion

                #region Getting visit
                if (response)
                {
                    item.CurrentStatus = "Downloading Visits";
                    await DownloadAsync<Av_Antenatal>(item, ANTENTAL_GET_ENDPOINT, adapter);
                }
                #endregion
                item.CurrentStatus = "Done !";
            }
            // Runs after both steps, so an error recorded by either turns the item red; otherwise
            // a null Error becomes an empty string and the item turns green.
            if (!string.IsNullOrEmpty(item.Error))
                item.Color = ExpectConstants.RED;
            else
            {
                item.Error = "";
                item.Color = ExpectConstants.GREEN;
            }
        }
        #endregion
    }
}
