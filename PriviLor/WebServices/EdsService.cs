/*
 * Two-way sync for Eds records: pending local records from an EdsAccess adapter are uploaded as a
 * JSON array, and the server's records are downloaded into that adapter only when the upload
 * reports success.
 */
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriviLor.WebServices
{
    class EdsService : ServiceBase
    {
        #region Fields
        private string EDS_GET_ENDPOINT = "api/Eds/MyEds";
        private string EDS_POST_ENDPOINT = "api/Eds/SaveMyEds";
        #endregion
        #region constructor
        public EdsService(AuthToken authToken) : base(authToken)
        {
        }
        #endregion
        #region methods
        public async Task PerformSync(SyncModel item)
        {
            item.IsBusy = true;
            ResetSyncModel(item);

            using (var adapter = new EdsAccess())
            {
                item.CurrentStatus = "Uploading Eds";
                List<Av_Eds> av_eds = adapter.GetItemsToUpload();
                string postData = null;
                // A null or empty list leaves postData null, and UploadAsync still runs.
                if (av_eds != null && av_eds.Count > 0)
                    postData = JsonConvert.SerializeObject(av_eds, SerializerSettings);

                var response = await UploadAsync(item, EDS_POST_ENDPOINT, postData);

                if (response)
                {
                    item.CurrentStatus = "Downloading Eds";
                    await DownloadAsync<Av_Eds>(item, EDS_GET_ENDPOINT, adapter);
                }
                // Set whether or not the download ran, so "Done !" does not mean the upload
                // succeeded.
                item.CurrentStatus = "Done !";
            }
        }
        #endregion
    }
}
