/*
 * Downloads a midwife's babies, test results, profile, unprocessed lab results and serology from
 * the server and stores each through a CommonAccess adapter, reporting progress on a SyncModel.
 * PerformSync runs the five downloads in a fixed order through one shared adapter, and it sets no
 * colour and does not clear IsBusy itself. DownloadMidwifeProfile repeats the profile step on its
 * own, with no SyncModel. UploadErrorLog posts a log text and records the outcome as a green or
 * red status on the SyncModel.
 */
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace PriviLor.WebServices
{
    internal class CommonService : ServiceBase
    {
        #region Fields
        /// <summary>
        /// Relative endpoint paths, each passed to the base class request helpers.
        /// </summary>
        private string BABIES_GET_ENDPOINT = "api/Common/MyBabies";
        private string TESTRESULTS_GET_ENDPOINT = "api/Common/MyTestResults";
        private string POST_ERROR_FILE_ENDPOINT = "api/Common/MyErrorLog";
        private string MIDWIFE_PROFILE_GET_ENDPOINT = "api/Common/MyProfile";
        private string UNPROCESSED_LAB_ENDPOINT = "api/Common/MyUnprocessedLabResults";
        private string SEROLOGY_ENDPOINT = "api/Common/MySerology";
        #endregion

        #region Constructor
        public CommonService(AuthToken authToken) : base(authToken)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Download babies and test results
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public async Task PerformSync(SyncModel item)
        {
            item.IsBusy = true;
            ResetSyncModel(item);
            // One adapter serves all five downloads and is disposed when the block ends, before
            // the final status is written.
            using (var adapter = new CommonAccess())
            {
                #region Babies

                // Each status is set just before its download and is awaited, so the steps run one
                // at a time in this order.
                item.CurrentStatus = "Downloading Babies";
                await DownloadAsync<Av_Baby>(item, BABIES_GET_ENDPOINT, adapter);

                #endregion

                #region Test Results

                item.CurrentStatus = "Downloading Test Results";
                await DownloadAsync<Av_TestResult>(item, TESTRESULTS_GET_ENDPOINT, adapter);

                #endregion

                #region Madwife profile

                item.CurrentStatus = "Downloading Midwife profile";
                // The profile is a single object, not a list, so it uses the single-item download.
                await DownloadSingleItemAsync<MidwifeProfile>(item, MIDWIFE_PROFILE_GET_ENDPOINT, adapter);

                #endregion

                #region Unprocessed Lab Results

                item.CurrentStatus = "Downloading Unprocessed Lab Results";
                await DownloadAsync<Av_LabResult>(item, UNPROCESSED_LAB_ENDPOINT, adapter);

                #endregion

                #region Serology Results

                item.CurrentStatus = "Downloading Serology Results";
                await DownloadAsync<Av_Serology>(item, SEROLOGY_ENDPOINT, adapter);

                #endregion
            }
            // Set after the adapter has been disposed; unlike the other services, no colour is
            // chosen here.
            item.CurrentStatus = "Done !";
        }
        /// <summary>
        /// Fetches the profile outside a sync run; every failure is silent and nothing is reported.
        /// </summary>
        internal async Task DownloadMidwifeProfile()
        {

            #region Madwife profile

            // Nothing runs when no request can be built, and no status or error is recorded either
            // way.
            var request = BuildGetRequest(MIDWIFE_PROFILE_GET_ENDPOINT);
            if (request != null)
            {
                try
                {
                    var response = await ExecuteGetRequestAsync(request);
                    if (!string.IsNullOrEmpty(response))
                    {
                        // Uses the same SerializerSettings as the sync downloads, so both paths
                        // read the profile the same way.
                        MidwifeProfile myResult = JsonConvert.DeserializeObject<MidwifeProfile>(response, SerializerSettings);
                        // A separate adapter is created just for this one insert, since no adapter
                        // from a sync run is available here.
                        CommonAccess common = new CommonAccess();
                            await common.InsertMidwifeProfileFromService(myResult);
                        common.Dispose();
                        
                    }

                }
                catch (Exception)
                {
                }
            }

            #endregion
        }
        /// <summary>
        /// Uploads error log
        /// </summary>
        /// <param name="item"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        public async Task<bool> UploadErrorLog(SyncModel item, string log)
        {
            bool success = false;
            item.IsBusy = true;
            ResetSyncModel(item);

            // The log text is wrapped in a ResponseMessage with IsSuccess false, so the server
            // gets a JSON object rather than raw text.
            string postData = JsonConvert.SerializeObject(new ResponseMessage()
            {
                Message = log,
                IsSuccess = false
            }, SerializerSettings);

            var request = await BuildPostRequest(POST_ERROR_FILE_ENDPOINT, postData);
            // When no request is built, IsBusy stays set and false is returned.
            if (request != null)
            {
                // This call sits outside the try, so an exception from it skips the colour, error
                // and IsBusy updates below and reaches the caller.
                var responseCode = await ExecutePostRequest(request);
                try
                {
                    // Only 200 or 201 count as success; any other status is turned into an
                    // exception so the catch stores "Error Log not posted" as the error.
                    if (System.Net.HttpStatusCode.OK == responseCode || System.Net.HttpStatusCode.Created == responseCode)
                    {
                        item.Color = ExpectConstants.GREEN;
                        item.Error = "";
                        success = true;
                    }
                    else
                        throw new Exception("Error Log not posted");
                }
                catch (Exception ex)
                {
                    item.Color = ExpectConstants.RED;
                    item.Error = ex.Message;
                    success = false;
                }
                finally
                {
                    // Cleared on both success and failure.
                    item.IsBusy = false;
                }
            }
            return success;
        }


        #endregion
    }
}
