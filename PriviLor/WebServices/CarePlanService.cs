/*
 * Two-way sync for care plans: pending local care plans are uploaded as a JSON array, and the
 * server's care plans are downloaded into the same CarePlanAccess adapter only when the upload
 * reports success.
 */
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace PriviLor.WebServices
{
    class CarePlanService : ServiceBase
    {
        #region Fields
        private string CAREPLAN_GET_ENDPOINT = "api/CarePlan/MyCarePlans";
        private string CAREPLAN_UPLOAD_ENDPOINT = "api/CarePlan/SaveMyCarePlans";
        #endregion
        #region constructor
        public CarePlanService(AuthToken authToken) : base(authToken)
        {
        }
        #endregion
        #region methods
        public async Task PerformSync(SyncModel item)
        {
            item.IsBusy = true;
            ResetSyncModel(item);

            // The status text is set before the adapter is created, so it is already in place if
            // opening the adapter throws.
            item.CurrentStatus = "Uploading care plans";
            using (var adapter = new CarePlanAccess())
            {
                var av_Careplan = adapter.GetItemsToUpload();
                string postData = null;
                // With nothing to upload postData stays null and UploadAsync is still called.
                if (av_Careplan != null && av_Careplan.Count > 0)
                    postData = JsonConvert.SerializeObject(av_Careplan, SerializerSettings);

                var response = await UploadAsync(item, CAREPLAN_UPLOAD_ENDPOINT, postData);

                if (response)
                {
                    item.CurrentStatus = "Downloading care plans";
                    await DownloadAsync<Av_CarePlan>(item, CAREPLAN_GET_ENDPOINT, adapter);
                }
            }
            item.CurrentStatus = "Done !";
        }
        #endregion
    }
}
