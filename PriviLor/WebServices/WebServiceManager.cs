/*
 * Runs a sync pass over a list of SyncModel entries, sending each one to the service for its
 * entity type and then broadcasting Messages.SyncCompleted through MessagingCenter. Each entry is
 * awaited before the next starts, so entries are synced one after another in list order. Every
 * Sync method builds a new service object from the static auth token, so whichever token was set
 * last is used for all syncs. A pass with count 0 syncs every entry, while any other count retries
 * only entries whose Error is not the empty string. Error logs are read from a platform service
 * and cleared only after an upload reports success.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriviLor.ClientModels;
using PriviLor.Helpers;
using PriviLor.Interface;
using PriviLor.Shared;
using Xamarin.Forms;

namespace PriviLor.WebServices
{
    public class WebServiceManager
    {
        /// <summary>
        /// Static, so a token passed to any instance's constructor replaces the token for every
        /// instance, including ones built with the parameterless constructor.
        /// </summary>
        static AuthToken _authToken;

        /// <summary>
        /// Starts at 0 with a maximum of 1, so a Wait on it blocks until something calls Release.
        /// </summary>
        SemaphoreSlim semaphore = new SemaphoreSlim(0, 1);
        TaskQueue taskQueue = new TaskQueue();

        /// <summary>
        /// Leaves the shared token as it was last set, or null if no instance has been given one.
        /// </summary>
        public WebServiceManager()
        {
        }

        public WebServiceManager(AuthToken authToken)
        {
            _authToken = authToken;
        }

        /// <summary>
        /// The count argument picks the mode: 0 syncs every entry, and any other value retries only
        /// entries that still hold an error.
        /// </summary>
        internal async Task SyncDataWithService(ObservableCollection<SyncModel> syncs, int count)
        {
            // Example: with three entries, one of which has Error "timeout", count 0 syncs all
            // three, while count 1 syncs only the "timeout" entry.
            if (count == 0)
            {
                foreach (var item in syncs)
                {
                    switch (item.ToSync)
                    {
                        case ExpectConstants.SyncEntity.Client:
                            await SyncClients(item);
                            break;
                        case ExpectConstants.SyncEntity.Notes:
                            await SyncNotes(item);
                            break;
                        case ExpectConstants.SyncEntity.Antenatal:
                            await SyncAntenatals(item);
                            break;
                        case ExpectConstants.SyncEntity.Postnatal:
                            await SyncPostnatals(item);
                            break;
                        case ExpectConstants.SyncEntity.Eds:
                            await SyncEds(item);
                            break;
                        case ExpectConstants.SyncEntity.Other:
                            await SyncOther(item);
                            break;
                        case ExpectConstants.SyncEntity.Library:
                            await SyncLibrary(item);
                            break;
                        case ExpectConstants.SyncEntity.ErrorLogs:
                            await SyncErrorLogs(item);
                            break;
                        case ExpectConstants.SyncEntity.Appointments:
                            await SyncAppointments(item);
                            break;
                        case ExpectConstants.SyncEntity.Attachments:
                            await SyncAttachments(item);
                            break;
                        case ExpectConstants.SyncEntity.DevProfile:
                            await SyncDevprofiles(item);
                            break;
                        case ExpectConstants.SyncEntity.CarePlan:
                            await SyncCarePlans(item);
                            break;
                        case ExpectConstants.SyncEntity.ObHistory:
                            await SyncObHistory(item);
                            break;

                        // A ToSync value not matched above is skipped silently, and SyncCompleted
                        // is still sent at the end.
                        default:
                            break;
                    }
                }
            }
            else
            {
                // The filter compares with != "", so an entry whose Error is null also counts as
                // failed and is retried.
                foreach (var item in syncs.Where(u => u.Error != ""))
                {
                    switch (item.ToSync)
                    {
                        case ExpectConstants.SyncEntity.Client:
                            await SyncClients(item);
                            break;
                        case ExpectConstants.SyncEntity.Notes:
                            await SyncNotes(item);
                            break;
                        case ExpectConstants.SyncEntity.Antenatal:
                            await SyncAntenatals(item);
                            break;
                        case ExpectConstants.SyncEntity.Postnatal:
                            await SyncPostnatals(item);
                            break;
                        case ExpectConstants.SyncEntity.Eds:
                            await SyncEds(item);
                            break;
                        case ExpectConstants.SyncEntity.Other:
                            await SyncOther(item);
                            break;
                        case ExpectConstants.SyncEntity.Library:
                            await SyncLibrary(item);
                            break;
                        case ExpectConstants.SyncEntity.ErrorLogs:
                            await SyncErrorLogs(item);
                            break;
                        case ExpectConstants.SyncEntity.Appointments:
                            await SyncAppointments(item);
                            break;
                        case ExpectConstants.SyncEntity.Attachments:
                            await SyncAttachments(item);
                            break;
                        case ExpectConstants.SyncEntity.DevProfile:
                            await SyncDevprofiles(item);
                            break;
                        case ExpectConstants.SyncEntity.CarePlan:
                            await SyncCarePlans(item);
                            break;
                        case ExpectConstants.SyncEntity.ObHistory:
                            await SyncObHistory(item);
                            break;

                        default:
                            break;
                    }
                }
            }

            // Sent only after every entry has been awaited. If a sync other than care plans or OB
            // history throws, the exception leaves this method before this line runs, so no
            // completion message is sent.
            MessagingCenter.Send(this, Messages.SyncCompleted);
        }

        /// <summary>
        /// Each call creates a fresh service bound to the current static token, so no service state
        /// carries over between entries.
        /// </summary>
        internal async Task SyncClients(SyncModel item)
        {
            ClientService clientService = new ClientService(_authToken);
            await clientService.PerformSync(item);
        }

        internal async Task SyncAntenatals(SyncModel item)
        {
            AntentalService antentalService = new AntentalService(_authToken);
            await antentalService.PerformSync(item);
        }

        internal async Task SyncPostnatals(SyncModel item)
        {
            PostnatalService postnatalService = new PostnatalService(_authToken);
            await postnatalService.PerformSync(item);
        }

        internal async Task SyncAppointments(SyncModel item)
        {
            AppointmentService appointmentService = new AppointmentService(_authToken);
            await appointmentService.PerformSync(item);
        }

        internal async Task SyncNotes(SyncModel item)
        {
            NotesService notesService = new NotesService(_authToken);
            await notesService.PerformSync(item);
        }

        internal async Task SyncEds(SyncModel item)
        {
            EdsService edsService = new EdsService(_authToken);
            await edsService.PerformSync(item);
        }

        internal async Task SyncOther(SyncModel item)
        {
            // The Other entity type is handled by CommonService, the same service the error log
            // upload uses.
            CommonService otherService = new CommonService(_authToken);
            await otherService.PerformSync(item);
        }

        internal async Task SyncLibrary(SyncModel item)
        {
            LibraryService libraryService = new LibraryService(_authToken);
            await libraryService.PerformSync(item);
        }

        internal async Task SyncAttachments(SyncModel item)
        {
            AttachmentService attachmentService = new AttachmentService(_authToken);
            await attachmentService.PerformSync(item);
        }

        internal async Task SyncDevprofiles(SyncModel item)
        {
            DevProfileService devProfileService = new DevProfileService(_authToken);
            await devProfileService.PerformSync(item);
        }

        /// <summary>
        /// Error logs come from the platform through DependencyService and are sent with
        /// CommonService.UploadErrorLog instead of PerformSync.
        /// </summary>
        internal async Task SyncErrorLogs(SyncModel item)
        {
            IErrorLogs errorLogs = DependencyService.Get<IErrorLogs>();
            string content = errorLogs.GetError;
            // Non-empty content is uploaded. When UploadErrorLog returns false the log is left as
            // it is, so the same content is sent again on the next pass.
            if (content != "")
            {
                CommonService service = new CommonService(_authToken);
                bool uploaded = await service.UploadErrorLog(item, content);
                if (uploaded)
                {
                    // Cleared only after a confirmed upload, so log text is not dropped when the
                    // upload fails.
                    errorLogs.ResetErrorLog();
                }
            }
            else
            {
                // With nothing to upload, the entry is marked as done right here (green, no error,
                // status true, not busy), so a retry pass will not pick it up again.
                item.Color = ExpectConstants.GREEN;
                item.Error = "";
                item.Status = true;
                item.IsBusy = false;
            }
        }

        internal async Task SyncCarePlans(SyncModel item)
        {
            CarePlanService service = new CarePlanService(_authToken);
            // Any exception from the care plan sync is caught and dropped, so the pass moves on to
            // the next entry and the item is left however PerformSync left it.
            try
            {
                await service.PerformSync(item);

            }
            catch (Exception)
            {

            }
        }

        internal async Task SyncObHistory(SyncModel item)
        {
            ObHistoryService service = new ObHistoryService(_authToken);
            // As with care plans, exceptions are caught and dropped so the rest of the pass and
            // the completion message still run.
            try
            {
                await service.PerformSync(item);

            }
            catch (Exception)
            {

            }
        }
    }
}
