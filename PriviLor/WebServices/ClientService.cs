/*
 * Two-way sync for client records: clients waiting for upload are sent to the server as a JSON
 * array through a ClientAccess adapter, and only after UploadAsync reports success are the
 * server's clients downloaded into that same adapter. Progress text goes to the SyncModel at each
 * step.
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
    class ClientService : ServiceBase
    {
        #region Fields
        private string CLIENTS_GET_ENDPOINT = "api/Common/MyClients";
        private string CLIENTS_POST_ENDPOINT = "api/Common/SaveMyClients";
        #endregion
        #region constructor
        public ClientService(AuthToken authToken) : base(authToken)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Perform sync
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public async Task PerformSync(SyncModel item)
        {
            item.IsBusy = true;
            ResetSyncModel(item);
            using (var adapter = new ClientAccess())
            {
                #region Sending clients
                item.CurrentStatus = "Uploading Clients";
                List<Av_Client> av_client = adapter.GetItemsToUpload();
                string postData = null;
                // A null or empty list leaves postData null; the upload call still runs with it.
                if (av_client != null && av_client.Count > 0)
                    postData = JsonConvert.SerializeObject(av_client, SerializerSettings);

                var response = await UploadAsync(item, CLIENTS_POST_ENDPOINT, postData);
                #endregion

                #region Getting clients
                // A false result from the upload skips the download, and the status still ends as
                // "Done !".
                if (response)
                {
                    item.CurrentStatus = "Downloading Clients";
                    await DownloadAsync<Av_Client>(item, CLIENTS_GET_ENDPOINT, adapter);
                }
                #endregion

                item.CurrentStatus = "Done !";
            }
        }
        #endregion
    }
}
