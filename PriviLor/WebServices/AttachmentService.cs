/*
 * Moves attachment files between the app and the server. PerformSync only downloads the attachment
 * list into an AttachmentAccess adapter and colours the SyncModel by its error. getAttachment
 * fetches one file's bytes by id, and uploadAttachment posts raw file bytes with their details in
 * request headers, then refreshes the local list when the server accepts them.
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
    class AttachmentService : ServiceBase
    {

        #region Fields
        private string ATTACHMENT_GET_ENDPOINT = "api/Attachment/MyAttachments";
        private string ATTACHMENT_GET_SINGLE_ENDPOINT = "api/GetAttachment";
        private string ATTACHMENT_UPLOAD_SINGLE_ENDPOINT = "api/Attachment/UploadAttachment";
        #endregion
        #region constructor
        public AttachmentService(AuthToken authToken) : base(authToken)
        {
        }
        #endregion

        #region methods

        /// <summary>
        /// Peform sync for attachments
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public async Task PerformSync(SyncModel item)
        {
            item.IsBusy = true;
            ResetSyncModel(item);

            #region Getting files
            item.CurrentStatus = "Downloading Attachments";
            IDataAdapter adapter = new AttachmentAccess();
            await DownloadAsync<Av_Attachment>(item, ATTACHMENT_GET_ENDPOINT, adapter);
            #endregion
            item.CurrentStatus = "Done !";
            if (!string.IsNullOrEmpty(item.Error))
                item.Color = ExpectConstants.RED;
            else
            {
                item.Error = "";
                item.Color = ExpectConstants.GREEN;
            }
        }

        /// <summary>
        /// Get attacment by ID
        /// </summary>
        /// <param name="attachmentID"></param>
        /// <returns></returns>
        public async Task<byte[]> getAttachment(int attachmentID)
        {
            byte[] result = null;
            // The id is appended as a path segment: an attachmentID of 7 gives
            // "api/GetAttachment/7".
            string url = ATTACHMENT_GET_SINGLE_ENDPOINT + "/" + attachmentID.ToString();
            var request = BuildGetRequest(url);
            if (request != null)
            {
                try
                {
                    // Any failure here, including the throw for an empty reply, is caught and
                    // ignored, so result stays null; a null return covers both no request and a
                    // failed fetch.
                    var strMessage = await ExecuteGetRequestAsync(request);
                    if (!String.IsNullOrEmpty(strMessage))
                    {
                        // The reply is a JSON object whose Data member holds the file bytes.
                        BinaryResponseMessage message = JsonConvert.DeserializeObject<BinaryResponseMessage>(strMessage);
                        result = message.Data;
                    }
                    else
                        throw new Exception("Message was empty/null");

                }
                catch (Exception)
                {

                }
            }
            return result;
        }

        /// <summary>
        /// Upload attachment
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="description"></param>
        /// <param name="date"></param>
        /// <param name="pregID"></param>
        /// <param name="fileContent"></param>
        /// <returns></returns>
        public async Task<bool> uploadAttachment(string fileName, string description, string date, int pregID, byte[] fileContent)
        {
            bool result = false;
            // The body is the raw byte content, not JSON; the file's name, description, date and
            // pregID go in custom headers below.
            var request = await BuildPostRequest(ATTACHMENT_UPLOAD_SINGLE_ENDPOINT, fileContent);
            request.Headers.Add("FileName", fileName);
            request.Headers.Add("FileDescription", description);
            request.Headers.Add("FileDate", date);
            // pregID is sent as its decimal text, and date is passed through exactly as the caller
            // formatted it.
            request.Headers.Add("PregID", pregID.ToString());
            if (request != null)
            {
                var responseCode = await ExecutePostRequest(request);
                try
                {
                    // Both 200 OK and 201 Created count as accepted; any other status returns
                    // false without touching local data.
                    if (System.Net.HttpStatusCode.OK == responseCode || System.Net.HttpStatusCode.Created == responseCode)
                    {
                        IDataAdapter adapter = new AttachmentAccess();
                        // Refreshes the local attachment list with the overload that takes no
                        // SyncModel; if it throws, the catch skips setting result, so the method
                        // returns false even though the upload was accepted.
                        await DownloadAsync<Av_Attachment>(ATTACHMENT_GET_ENDPOINT, adapter);
                        result = true;
                    }
                }
                catch (Exception)
                {

                }
            }
            return result;
        }
        #endregion
    }
}
