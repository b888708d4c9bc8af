/*
 * Two-way sync for DevProfile records, split into two helpers: UploadDevProfiles sends pending
 * local profiles as JSON, and only when it returns true does DownloadDevProfiles fetch the
 * server's profiles, insert them through a DevprofileAccess adapter and set the SyncModel's
 * colour, error and busy flag.
 */
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriviLor.WebServices
{
    class DevProfileService : ServiceBase
    {
        #region Fields
        private string DEVPROFILE_GET_ENDPOINT = "api/DevProfile/MyDevProfiles";
        private string DEVPROFILE_POST_ENDPOINT = "api/DevProfile/SaveMyDevProfiles";
        #endregion

        #region constructor
        public DevProfileService(AuthToken authToken) : base(authToken)
        {
        }
        #endregion

        #region Methods
        public async Task PerformSync(SyncModel item)
        {
            item.IsBusy = true;
            ResetSyncModel(item);

            // This null list is passed to DownloadDevProfiles, which assigns only its own copy of
            // the reference, so devProfileList here stays null.
            List<Av_DevProfile> devProfileList = null;

            item.CurrentStatus = "Uploading profiles";
            if (await UploadDevProfiles(item))
            {
                item.CurrentStatus = "Downloading profiles";
                await DownloadDevProfiles(devProfileList, item);

            }
            item.CurrentStatus = "Done !";
        }

        #region Utilities
        private async Task DownloadDevProfiles(List<Av_DevProfile> devProfileList, SyncModel item)
        {
            var request = BuildGetRequest(DEVPROFILE_GET_ENDPOINT);
            if (request != null)
            {
                try
                {
                    var response = await ExecuteGetRequestAsync(request);
                    // An empty reply is turned into an exception so that the catch marks the item
                    // red with the message "Message was empty/null".
                    if (!string.IsNullOrEmpty(response))
                    {
                        devProfileList = JsonConvert.DeserializeObject<List<Av_DevProfile>>(response, SerializerSettings);
                        var adapter = new DevprofileAccess();
                        await adapter.InsertFromServiceAsync(devProfileList, true);
                        item.Color = ExpectConstants.GREEN;
                        item.Error = "";
                    }
                    else
                        throw new Exception("Message was empty/null");

                }
                catch (Exception ex)
                {
                    // Any failure in fetching, parsing or inserting sets red with the exception's
                    // message.
                    item.Color = ExpectConstants.RED;
                    item.Error = ex.Message;
                }
                finally
                {
                    // IsBusy is cleared in finally after success or failure, but only when a
                    // request was built.
                    item.IsBusy = false;
                }
            }
        }

        private async Task<bool> UploadDevProfiles(SyncModel item)
        {
            var adapterDevProfile = new DevprofileAccess();
            var devProfileList = adapterDevProfile.GetItemsToUpload();
            string postData = null;
            // An empty list leaves postData null, and UploadAsync still runs with it.
            if (devProfileList.Count > 0)
                postData = JsonConvert.SerializeObject(devProfileList, SerializerSettings);

            return await UploadAsync(item, DEVPROFILE_POST_ENDPOINT, postData);
        }

        #endregion
        #endregion
    }
}
