/*
 * Pulls reference lists and per-client records from the web server and stores them in local tables
 * through data-access adapters. PerformSync runs a fixed sequence of list downloads through one
 * LibraryAccess adapter, and shows progress on a SyncModel through its status text, colour and
 * error. A failed step adds its message to the model's error text and the sequence goes on. The
 * single-endpoint Download methods each fetch one endpoint into a matching adapter without a
 * SyncModel, so their failures reach the caller as exceptions. CheckSecurityCode instead reads the
 * raw response text and returns a yes/no answer.
 */
namespace PriviLor.WebServices
{
    using System;
    using System.Net;
    using System.Threading.Tasks;

    using Xamarin.Forms;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using PriviLor.Shared;
    using PriviLor.ClientModels;
    using PriviLor.DataAccess;
    using PriviLor.ServiceModels;

    internal class LibraryService : ServiceBase
    {
        /// <summary>
        /// Relative paths. BuildGetRequest turns each into a full URL by adding the configured
        /// scheme, host and port through ServiceUtils.BuildUri.
        /// </summary>
        private string CLIENT_GET_ENDPOINT = "api/MyDetail";
        private string ANTENATAL_GET_ENDPOINT = "api/MyAntenatals";
        private string TESTRESULTS_GET_ENDPOINT = "api/MyTestResults";
        private string NOTES_GET_ENDPOINT = "api/MyNotes";
        private string POSTNATAL_GET_ENDPOINT = "api/MyPNVisits";
        private string CAREPLAN_GET_ENDPOINT = "api/MyCarePlans";
        private string APPOINTMENT_GET_ENDPOINT = "api/MyAppointments";
        private string CONTACT_GET_ENDPOINT = "api/MyContacts";
        private string NOTIFICATION_GET_ENDPOINT = "api/MyNotifications";
        /// <summary>
        /// Goes through the same GET download as the notification list, so its response is parsed
        /// as a notification list and stored through NotificationAccess.
        /// </summary>
        private string NOTIFICATIONREAD_GET_ENDPOINT = "api/MyNotificationRead";

        // library URLs
        private string GP_GET_ENDPOINT = "api/Library/MyGps";
        private string LIQUORS_GET_ENDPOINT = "api/Library/MyLiquors";
        private string MIDWIVES_GET_ENDPOINT = "api/Library/MyMidwives";
        private string PNLOCATIONS_GET_ENDPOINT = "api/Library/MyLocations";

        private string MOVEMENTS_GET_ENDPOINT = "api/Library/MyMovements";
        private string APPOINTMENTTYPES_GET_ENDPOINT = "api/Library/MyAppointmentTypes";
        private string APPOINTMENTSTATUS_GET_ENDPOINT = "api/Library/MyAppointmentStatuses";

        // careplan default comments
        private string CAREPLANDEFAULTCOMMENT_GET_ENDPOINT = "api/Library/MyCarePlanDefaultComments";

        // security code related.
        private string SECURITYCODESEND_GET_ENDPOINT = "api/MySecurityCodeSend";
        /// <summary>
        /// CheckSecurityCode adds the code to this path as one more path segment.
        /// </summary>
        private string SECURITYCODECHECK_GET_ENDPOINT = "api/MySecurityCodeCheck";

        // attachment related
        private string ATTACHMENT_GET_ENDPOINT = "api/MyAttachments";

        /// <summary>
        /// ServiceBase keeps the token and sends it as a bearer Authorization header on each
        /// request it builds.
        /// </summary>
        public LibraryService(AuthToken authToken) : base(authToken) { }
        public async Task PerformSync(SyncModel item)
        {
            item.IsBusy = true;
            // Clears Error before the run, so the error check at the end sees only messages added
            // by this run's steps.
            ResetSyncModel(item);

            using (var adapter = new LibraryAccess())
            {
                // ++
                item.CurrentStatus = "Getting Client";
                // A failure here does not stop the run: DownloadAsync catches it, adds the message
                // to item.Error and returns false. PerformSync ignores that return value and moves
                // on to the next step.
                await DownloadAsync<Av_Client>(item, CLIENT_GET_ENDPOINT, adapter);
                // --

                // ++
                item.CurrentStatus = "Getting Gps";
                await DownloadAsync<Av_Gp>(item, GP_GET_ENDPOINT, adapter);
                // --

                // ++
                item.CurrentStatus = "Getting Liquor";
                await DownloadAsync<Av_Liquor>(item, LIQUORS_GET_ENDPOINT, adapter);
                // --

                // ++
                item.CurrentStatus = "Getting Midwives";
                await DownloadAsync<Av_Midwife>(item, MIDWIVES_GET_ENDPOINT, adapter);
                // --

                // ++
                item.CurrentStatus = "Getting Locations";
                await DownloadAsync<Av_PNLocation>(item, PNLOCATIONS_GET_ENDPOINT, adapter);
                // --

                // ++
                item.CurrentStatus = "Getting Movements";
                await DownloadAsync<Av_Movement>(item, MOVEMENTS_GET_ENDPOINT, adapter);
                // --

                // ++
                item.CurrentStatus = "Getting Appointment Types";
                await DownloadAsync<T_AppointmentType>(item, APPOINTMENTTYPES_GET_ENDPOINT, adapter);
                // --

                // ++
                item.CurrentStatus = "Getting Appointment Status";
                await DownloadAsync<T_AppointmentsStatus>(item, APPOINTMENTSTATUS_GET_ENDPOINT, adapter);
                // --

                // ++
                item.CurrentStatus = "Get Care Plan Default Comments.";
                await DownloadAsync<Av_CarePlanDefaultComment>(item, CAREPLANDEFAULTCOMMENT_GET_ENDPOINT, adapter);
                // --


                // ++
                item.CurrentStatus = "Getting Attachments";
                // Stores attachments through the shared LibraryAccess adapter, whereas
                // DownloadAttachment uses AttachmentAccess for the same endpoint.
                await DownloadAsync<Av_Attachment>(item, ATTACHMENT_GET_ENDPOINT, adapter);
                // --

                item.CurrentStatus = "Done !";

                // The final colour depends on the collected error text rather than on the last
                // step. One failed step early on makes the whole run red, even if later steps
                // succeeded and set it green.
                if (!string.IsNullOrEmpty(item.Error))
                    item.Color = ExpectConstants.RED;
                else
                {
                    item.Error = "";
                    item.Color = ExpectConstants.GREEN;
                }

                // Cleared only after the final colour and status are set.
                item.IsBusy = false;
            }
        }

        /// <summary>
        /// Unlike PerformSync, these methods use the DownloadAsync overload that takes no
        /// SyncModel, so a request, parse or storage failure reaches the caller as an exception.
        /// </summary>
        internal async Task DownloadMidwives()
        {
            using (var adapter = new LibraryAccess())
            {
                await DownloadAsync<Av_Midwife>(MIDWIVES_GET_ENDPOINT, adapter);
            }
        }

        internal async Task DownloadClientDetail()
        {
            using (var adapter = new LibraryAccess())
            {
                await DownloadAsync<Av_Client>(CLIENT_GET_ENDPOINT, adapter);
            }
        }

        internal async Task DownloadAntenatalDetail()
        {
            using (var adapter = new AntenatalAccess())
            {
                await DownloadAsync<Av_Antenatal>(ANTENATAL_GET_ENDPOINT, adapter);
            }
        }

        internal async Task DownloadTestResultDetail()
        {
            using (var adapter = new CommonAccess())
            {
                await DownloadAsync<Av_TestResult>(TESTRESULTS_GET_ENDPOINT, adapter);
            }
        }

        internal async Task DownloadNoteDetail()
        {
            using (var adapter = new NotesAccess())
            {
                await DownloadAsync<Av_Note>(NOTES_GET_ENDPOINT, adapter);
            }
        }

        internal async Task DownloadPostnatalDetail()
        {
            using (var adapter = new PostnatalAccess())
            {
                await DownloadAsync<Av_PNVisit>(POSTNATAL_GET_ENDPOINT, adapter);
            }
        }

        internal async Task DownloadCareplanDetail()
        {
            using (var adapter = new CarePlanAccess())
            {
                await DownloadAsync<Av_CarePlan>(CAREPLAN_GET_ENDPOINT, adapter);
            }
        }

        internal async Task DownloadAppointmentDetail()
        {
            using (var adapter = new AppointmentAccess())
            {
                await DownloadAsync<Av_Appointment>(APPOINTMENT_GET_ENDPOINT, adapter);
            }
        }

        internal async Task DownloadContactsDetail()
        {
            using (var adapter = new ContactsAccess())
            {
                await DownloadAsync<Av_Contact>(CONTACT_GET_ENDPOINT, adapter);
            }
        }

        internal async Task DownloadNotificationDetail()
        {
            using (var adapter = new NotificationAccess())
            {
                await DownloadAsync<Av_Notification>(NOTIFICATION_GET_ENDPOINT, adapter);
            }
        }

        /// <summary>
        /// Runs the same fetch-and-store as DownloadNotificationDetail but calls the read endpoint.
        /// Any notification list it returns is stored through NotificationAccess.
        /// </summary>
        internal async Task UpdateNotificationRead()
        {
            using (var adapter = new NotificationAccess())
            {
                await DownloadAsync<Av_Notification>(NOTIFICATIONREAD_GET_ENDPOINT, adapter);
            }
        }

        /// <summary>
        /// Sends a GET to the send-code endpoint. A non-empty response would be parsed as a list of
        /// BaseModel and passed to a plain AccessBase adapter.
        /// </summary>
        internal async Task SendSecurityCode()
        {
            using (var adapter = new AccessBase())
            {
                await DownloadAsync<BaseModel>(SECURITYCODESEND_GET_ENDPOINT, adapter);
            }
        }

        /// <summary>
        /// Returns true only when the response text contains "true". Request failures, empty bodies
        /// and other exceptions thrown inside the try all give false. For example, a body of true
        /// gives true, a body of false gives false, and an error status throws a WebException,
        /// which gives false.
        /// </summary>
        public async Task<bool> CheckSecurityCode(string code)
        {
            bool success = false;
            // For code 123456 the path becomes api/MySecurityCodeCheck/123456, and BuildGetRequest
            // then adds the server scheme, host and port.
            string url = SECURITYCODECHECK_GET_ENDPOINT + "/" + code;
            HttpWebRequest request = BuildGetRequest(url);
            // BuildGetRequest runs before the try. It returns a request or throws, so an exception
            // while building the request reaches the caller instead of becoming false.
            if (request != null)
            {
                try
                {
                    // A failed request throws, which gives false below.
                    string json = await this.ExecuteGetRequestAsync(request);
                    if (!string.IsNullOrEmpty(json))
                    {
                        // This is a substring test on the raw text, not JSON parsing, so any body
                        // that contains "true" anywhere, such as {"valid":true}, counts as
                        // success.
                        if (json.Contains("true"))
                        {
                            success = true;
                        }
                        else
                        {
                            success = false;
                        }
                    }
                    else
                    {
                        success = false;
                    }
                }
                catch (Exception)
                {
                    success = false;
                }
            }

            return success;
        }

        /// <summary>
        /// Uses AttachmentAccess here. PerformSync stores the same endpoint's data through
        /// LibraryAccess instead.
        /// </summary>
        internal async Task DownloadAttachment()
        {
            using (var adapter = new AttachmentAccess())
            {
                await DownloadAsync<Av_Attachment>(ATTACHMENT_GET_ENDPOINT, adapter);
            }
        }
    }
}
