/*
 * Synchronises appointments with the server. PerformSync uploads pending local appointments as a
 * JSON array and, only after a successful upload, downloads the server's list into the same
 * AppointmentAccess adapter, then marks the SyncModel red or green. SyncAppointment sends one
 * appointment on its own and returns the number the server puts in its reply.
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
    class AppointmentService : ServiceBase
    {
        #region Fields
        private string APPOINTMENT_POST_ENDPOINT = "api/Appointment/SaveMyAppointments";
        private string SINGLE_APPOINTMENT_POST_ENDPOINT = "api/Appointment/SaveMyAppointment";
        private string APPOINTMENT_GET_ENDPOINT = "api/Appointment/MyAppointments";
        #endregion
        #region constructor
        public AppointmentService(AuthToken authToken) : base(authToken)
        {
        }
        #endregion

        #region Methods
        public async Task PerformSync(SyncModel item)
        {
            item.IsBusy = true;
            ResetSyncModel(item);
            using (var adapter = new AppointmentAccess())
            {
                #region Sending appointment
                item.CurrentStatus = "Uploading Appointments";
                var av_appointment = adapter.GetItemsToUpload();
                string postData = null;
                if (av_appointment != null && av_appointment.Count > 0)
                    postData = JsonConvert.SerializeObject(av_appointment, SerializerSettings);

                var response = await UploadAsync(item, APPOINTMENT_POST_ENDPOINT, postData);
                #endregion

                #region Getting appointment
                if (response)
                {
                    item.CurrentStatus = "Downloading Appointments";
                    await DownloadAsync<Av_Appointment>(item, APPOINTMENT_GET_ENDPOINT, adapter);
                }
                #endregion

                item.CurrentStatus = "Done !";
                // Checked inside the using block, before the adapter is disposed; an error from
                // either step gives red, otherwise Error becomes empty and the colour green.
                if (!string.IsNullOrEmpty(item.Error))
                    item.Color = ExpectConstants.RED;
                else
                {
                    item.Error = "";
                    item.Color = ExpectConstants.GREEN;
                }
            }
        }
        /// <summary>
        /// Synchronize applintment notification kind of single upload, download
        /// </summary>
        /// <param name="appointment"></param>
        /// <returns></returns>
        internal async Task<int> SyncAppointment(Av_Appointment appointment)
        {
            try
            {
                // Unlike PerformSync, this serialises the single object, not a list, for the
                // single-appointment endpoint.
                string postData = JsonConvert.SerializeObject(appointment, SerializerSettings);
                var request = await BuildPostRequest(SINGLE_APPOINTMENT_POST_ENDPOINT, postData);
                // When BuildPostRequest yields null, nothing is sent and the method falls through
                // to return 0.
                if (request != null)
                {
                    var strMessage = await ExecutePostRequestWithResponse(request);
                    // An empty reply throws, and the catch rethrows every exception unchanged, so
                    // callers must handle failures themselves.
                    if (!String.IsNullOrEmpty(strMessage))
                    {
                        ResponseMessage message = JsonConvert.DeserializeObject<ResponseMessage>(strMessage);
                        // The server's Message text is parsed as an int; for example a Message of
                        // "42" returns 42, a null Message gives 0 and non-numeric text throws
                        // FormatException.
                        return Convert.ToInt32(message.Message);
                    }
                    else
                        throw new Exception("Appointments not uploaded");
                }
            }
            catch (Exception)
            {
                throw;
            }
            return 0; // if code reached here then not saved properly
        }
        #endregion
    }
}
