/*
 * Drives the sync screen: Initialize fills Syncs with one row per kind of data to send, and the
 * PerformSync command runs SyncWithCloud, which hands those rows, the stored auth token and a run
 * counter to WebServiceManager. The token is deserialized from Settings.GeneralSettings once, in
 * the constructor. IsBusy is set around the upload, and Count goes up by one after each sync that
 * finishes, with a change notification.
 */
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.Helpers;
using PriviLor.Interface;
using PriviLor.Shared;
using PriviLor.WebServices;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static PriviLor.Shared.ExpectConstants;

namespace PriviLor.ViewModels
{
    class SyncViewModel : BaseViewModel
    {
        private int _count;
        public ObservableCollection<SyncModel> Syncs { set; get; }
        /// <summary>
        /// Read once at construction, so a token saved to settings later is not seen by this
        /// instance until a new one is built.
        /// </summary>
        private AuthToken _authToken { set; get; }
        public SyncViewModel()
        {
            this.Syncs = new ObservableCollection<SyncModel>();
            this.Initialize();

            //Retrive Token
            _authToken = JsonConvert.DeserializeObject<AuthToken>(Settings.GeneralSettings);

            //Command to sync to server using WebServiceManager
            this.PerformSync = new Command(async () => await this.SyncWithCloud());
        }

        /// <summary>
        /// To add items to sync list
        /// </summary>
        public void Initialize()
        {
            // Clearing first lets a repeat call rebuild the list with every row back to
            // TRANSPARENT, an empty Error, IsBusy false and Status false, instead of adding a
            // second set.
            this.Syncs.Clear();
            this.Syncs.Add(new SyncModel { ToSync = ExpectConstants.SyncEntity.Client, Description = "Clients", Color = TRANSPARENT, Error = "", IsBusy = false, Status = false });

            // The DevProfile row is added only when the platform settings service reports
            // IsAustralia, so the number of rows and their positions depend on that setting.
            if (DependencyService.Get<IAppSettings>().IsAustralia)
            {
                this.Syncs.Add(new SyncModel { ToSync = SyncEntity.DevProfile, Description = "Devprofiles", Color = TRANSPARENT, Error = "", IsBusy = false, Status = false, ItemCount = 0 });
            }
            
            var notesAccess = new NotesAccess();
            this.Syncs.Add(new SyncModel { ToSync = ExpectConstants.SyncEntity.Notes, Description = "Notes", Color = TRANSPARENT, Error = "", IsBusy = false, Status = false, ItemCount = 0 });

            var antenatalAccess = new AntenatalAccess();
            // Only the antenatal and postnatal rows start with an ItemCount taken from their data
            // access counts; the rest start at 0 or leave it unset.
            this.Syncs.Add(new SyncModel { ToSync = ExpectConstants.SyncEntity.Antenatal, Description = "Antenatal visits", Color = TRANSPARENT, Error = "", IsBusy = false, Status = false, ItemCount = antenatalAccess.Count(true) });

            var postnatalAccess = new PostnatalAccess();
            this.Syncs.Add(new SyncModel { ToSync = ExpectConstants.SyncEntity.Postnatal, Description = "Postnatal visits", Color = TRANSPARENT, Error = "", IsBusy = false, Status = false, ItemCount = postnatalAccess.Count() });

            this.Syncs.Add(new SyncModel { ToSync = ExpectConstants.SyncEntity.Appointments, Description = "Appointments", Color = TRANSPARENT, Error = "", IsBusy = false, Status = false });

            var carePlanAccess = new CarePlanAccess();
            this.Syncs.Add(new SyncModel { ToSync = ExpectConstants.SyncEntity.CarePlan, Description = "Care Plan", Color = TRANSPARENT, Error = string.Empty, IsBusy = false, Status = false });

            this.Syncs.Add(new SyncModel { ToSync = ExpectConstants.SyncEntity.ObHistory, Description = "Obstetric History", Color = TRANSPARENT, Error = string.Empty, IsBusy = false, Status = false });

            this.Syncs.Add(new SyncModel { ToSync = ExpectConstants.SyncEntity.Library, Description = "Library", Color = TRANSPARENT, Error = "", IsBusy = false, Status = false });
            this.Syncs.Add(new SyncModel { ToSync = ExpectConstants.SyncEntity.Other, Description = "Other", Color = TRANSPARENT, Error = "", IsBusy = false, Status = false });
            this.Syncs.Add(new SyncModel { ToSync = ExpectConstants.SyncEntity.ErrorLogs, Description = "Logs", Color = TRANSPARENT, Error = "", IsBusy = false, Status = false });

            this.Syncs.Add(new SyncModel { ToSync = ExpectConstants.SyncEntity.Attachments, Description = "GROWTH Chart", Color = TRANSPARENT, Error = "", IsBusy = false, Status = false });

            this.Syncs.Add(new SyncModel { ToSync = ExpectConstants.SyncEntity.Eds, Description = "Eds", Color = TRANSPARENT, Error = "", IsBusy = false, Status = false });
        }

        /// <summary>
        /// Asynchronous sync to server
        /// </summary>
        internal async Task SyncWithCloud()
        {
            // With no connection the method returns without doing anything, leaving IsBusy and
            // Count untouched.
            var inetService = DependencyService.Get<INetworkConnection>();
            inetService.CheckNetworkConnection();
            if (inetService.IsConnected)
            {
                this.IsBusy = true;
                var _WebServiceManager = new WebServiceManager(this._authToken);
                // Receives the rows built by Initialize and the Count before this run, which is 0
                // on the first sync of this instance. An exception here leaves IsBusy true and
                // Count unchanged, as nothing resets them.
                await _WebServiceManager.SyncDataWithService(Syncs, this.Count);
                this.IsBusy = false;
                Count += 1;
            }
        }
        

        #region Commands
        /// <summary>
        /// Command to performsync
        /// </summary>
        public ICommand PerformSync { set; get; }

        #endregion
        /// <summary>
        /// The setter raises a Count change notification, so bindings see each completed sync.
        /// </summary>
        public int Count
        {
            set { _count = value;
                this.NotifyPropertyChanged("Count");
            }
            get { return _count; }
        }
    }
}
