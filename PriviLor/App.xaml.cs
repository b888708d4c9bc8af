/*
 * Chooses the opening page from a saved sign-in token and, at most once per calendar day,
 * downloads the app's data sets. Startup and resume both check the token: JSON kept in
 * Settings.GeneralSettings with a creation time and a lifetime in seconds. When the token is still
 * valid, IsTimeToSync compares today with the date kept in a text file, and SyncData runs the
 * downloads in sequence. IsTimeToSync must run first, because it sets Todaydate, which SyncData
 * writes back once every download has completed.
 */
using PriviLor.ClientModels;
using PriviLor.Helpers;
using PriviLor.Interface;
using PriviLor.Pages;
using PriviLor.WebServices;
using Newtonsoft.Json;
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// Holds the day of the last completed sync as yyyy-MM-dd text.
        /// </summary>
        string syncDateFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "SyncDateAU.txt");
        string LastSyncDate = "";
        /// <summary>
        /// Refreshed by IsTimeToSync, so the day SyncData records is the day of the check, even if
        /// the downloads finish after midnight.
        /// </summary>
        DateTime Todaydate = DateTime.Now.Date;

        public App()
        {
            InitializeComponent();
            try
            {
                if (CheckToken())
                {
                    MainPage = new MasterPage();
                }
                else
                {
                    // Clears any expired token so later checks see no token at all.
                    Settings.GeneralSettings = "";
                    MainPage = new LoginPage();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private bool CheckToken()
        {
            bool valid = false;
            if (!string.IsNullOrEmpty(Settings.GeneralSettings))
            {
                AuthToken token = JsonConvert.DeserializeObject<AuthToken>(Settings.GeneralSettings);
                // The token is treated as expired one second early. For example, with expires_in
                // 3600 and CreatedOn at 10:00:00, it is valid only while now is before 10:59:59.
                if (DateTime.Now.AddSeconds(1) < token.CreatedOn.AddSeconds(token.expires_in))
                {
                    valid = true;
                }
            }
            return valid;
        }

        protected override void OnStart()
        {
            try
            {
                if (!CheckToken())
                {
                    MainPage = new LoginPage();
                }
                else
                {
                    // SyncData is not awaited, so MasterPage is set before the downloads finish,
                    // and the completion alert goes to whatever page is current then.
                    if (IsTimeToSync())
                    {
                        SyncData();
                    }
                    MainPage = new MasterPage();
                }
            }
            catch (Exception)
            {
            }
            base.OnStart();
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
            // Resuming re-checks the token because it may have expired while the app slept. A
            // valid token keeps the current page.
            if (!CheckToken())
            {
                MainPage = new LoginPage();
            }
            else
            {
                if (IsTimeToSync())
                {
                    SyncData();
                }
            }
            base.OnResume();
        }

        private bool IsTimeToSync()
        {
            Todaydate = DateTime.Now.Date;
            if (File.Exists(syncDateFileName))
            {
                LastSyncDate = File.ReadAllText(syncDateFileName);
            }
            else
            {
                // A first run records the day before, so a sync that fails today is retried on the
                // next start or resume; a sync that completes records today.
                File.WriteAllText(syncDateFileName, Todaydate.AddDays(-1).ToString("yyyy-MM-dd"));
                return true;
            }

            // The text is parsed with the current culture, and Date drops any time. A file holding
            // yesterday's date gives true; one holding today's gives false.
            DateTime LastSync = Convert.ToDateTime(LastSyncDate).Date;
            if (Todaydate > LastSync)
            {
                return true;                
            }
            else
            {
                return false;
            }
        }

        private async void SyncData()
        {
            try
            {
                var networkConnection = DependencyService.Get<INetworkConnection>();
                networkConnection.CheckNetworkConnection();
                // Without a connection nothing is written, so the next start or resume tries
                // again.
                if (networkConnection.IsConnected)
                {
                    // Built from the token current at each sync, so a sign-in since the last one
                    // is used.
                    AuthToken token = JsonConvert.DeserializeObject<AuthToken>(Settings.GeneralSettings);
                    LibraryService libService = new LibraryService(token);
                    
                    // The downloads run one after another in this order. An exception stops the
                    // rest and skips recording the date.
                    await libService.DownloadClientDetail();
                    await libService.DownloadContactsDetail();
                    await libService.DownloadAntenatalDetail();
                    await libService.DownloadNoteDetail();
                    await libService.DownloadPostnatalDetail();
                    await libService.DownloadCareplanDetail();
                    await libService.DownloadAppointmentDetail();
                    await libService.DownloadNotificationDetail();
                    await libService.DownloadAttachment();

                    File.WriteAllText(syncDateFileName, Todaydate.ToString("yyyy-MM-dd"));
                    await Application.Current.MainPage.DisplayAlert("Sync", "Automatic Daily Synchronization Completed!", "OK");
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
