/*
 * Settings page whose constructor attaches handlers to four buttons: a manual sync that downloads
 * each record type with the stored login token, a wipe of local tables, a logout that blanks the
 * stored settings and shows the login page, and a full database delete. Each destructive action
 * first asks for Yes/No confirmation and does nothing on No. The page's IsBusy flag is raised
 * while a sync runs, and IsNotBusy exposes its negation. NeedSync reports whether any local data
 * access type still counts qualifying rows.
 */
namespace PriviLor.Views
{
    using System;
    using Xamarin.Forms;
    using PriviLor.DataAccess;
    using PriviLor.ClientModels;
    using PriviLor.WebServices;
    using PriviLor.Helpers;
    using Newtonsoft.Json;
    using PriviLor.Pages;
    using PriviLor.Interface;



    public partial class SettingsView : ContentPage
    {

        /// <summary>
        /// Negation of the page's IsBusy, so it is true whenever no sync is in progress.
        /// </summary>
        public bool IsNotBusy
        {
            get
            {
                return !IsBusy;
            }
        }

        /// <summary>
        /// Resolved once per page instance; CheckNetworkConnection is called before each read of
        /// IsConnected so the flag reflects the current state.
        /// </summary>
        INetworkConnection networkConnection = DependencyService.Get<INetworkConnection>();



        public SettingsView()
        {
            InitializeComponent();
            IsBusy = false;



            clearLogin.Clicked += ClearLogin_Clicked;
            btnSync.Clicked += btnSync_Clicked;
            clearDataBase.Clicked += ClearDataBase_Clicked;
            deleteDatabase.Clicked += DeleteDatabase_Clicked;
        }


        private async void btnSync_Clicked(object sender, EventArgs e)
        {
            networkConnection.CheckNetworkConnection();
            if (networkConnection.IsConnected)
            {

                try
                {
                    IsBusy = true;
                    // The service is built from the token stored as JSON in
                    // Settings.GeneralSettings, the same setting the logout handlers blank.
                    AuthToken token = JsonConvert.DeserializeObject<AuthToken>(Settings.GeneralSettings);
                    LibraryService libService = new LibraryService(token);
                    //Download
                    await libService.DownloadClientDetail();
                    // Downloads run one after another in this order; if any throws, the remaining
                    // ones are skipped and the catch below reports failure.
                    await libService.DownloadContactsDetail();
                    await libService.DownloadAntenatalDetail();
                    await libService.DownloadNoteDetail();
                    await libService.DownloadPostnatalDetail();
                    await libService.DownloadCareplanDetail();
                    await libService.DownloadAppointmentDetail();
                    await libService.DownloadNotificationDetail();
                    await libService.DownloadAttachment();
                    IsBusy = false;
                    await DisplayAlert("Completed", "Sync completed", "OK");
                }
                catch (Exception)
                {
                    // Any exception type lands here, so the busy flag is reset before the alert on
                    // every failure path.
                    IsBusy = false;
                    await DisplayAlert("Error", "Unable to complete sync, please try logout and login again", "OK");
                }

            }
            else
            {
                await DisplayAlert("Warning", "Not connected to internet.Cannot perform sync !", "OK");
                IsBusy = false;
            }
        }


        async void ClearDataBase_Clicked(object sender, EventArgs e)
        {
            var actionConfirmed = await DisplayAlert("Warning", "This will clear all data. Do you want to proceed ?", "Yes", "No");
            if (actionConfirmed)
            {
                // Drops the local tables only after a Yes; the stored login setting is not
                // touched, so the token used by sync remains.
                AccessBase dBase = new AccessBase();
                dBase.DropTables();
                await DisplayAlert("Database", "Cleared database contents", "OK");
            }
        }


        async void ClearLogin_Clicked(object sender, EventArgs e)
        {
            var actionConfirmed = await DisplayAlert("Warning", "You will need to be connected to the internet to login and use the application again. Do you want to proceed ?", "Yes", "No");
            if (actionConfirmed)
            {
                // Blanking the setting removes the JSON token that btnSync_Clicked deserializes;
                // the root page is then replaced by LoginPage before the navigation pop.
                Helpers.Settings.GeneralSettings = "";
                Application.Current.MainPage = new LoginPage();
                await Navigation.PopAsync().ConfigureAwait(false);
            }
        }


        async void DeleteDatabase_Clicked(object sender, EventArgs e)
        {
            var actionConfirmed = await DisplayAlert("Warning", "Do not use this option untill you are asked to. Do you want to proceed ?", "Yes", "No");
            if (actionConfirmed)
            {
                AccessBase dBase = new AccessBase();
                dBase.DeleteDatabase();
            }
        }


        async void BtnSwitchUser_Clicked(object sender, EventArgs e)
        {
            // Full logoff: tables are dropped before the settings are blanked, so no local data
            // remains for the next user, and the page swap is marshalled onto the main thread.
            var actionConfirmed = await DisplayAlert("Warning", "Are you sure you want to logoff?", "Yes", "No");
            if (!actionConfirmed) return;
            var dataBase = new AccessBase();
            dataBase.DropTables();
            Settings.GeneralSettings = "";
            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage = new LoginPage();
                Navigation.PopAsync().ConfigureAwait(false);
            });
        }
        bool NeedSync
        {
            get
            {
                // Checks each access type in turn and returns true at the first positive count, so
                // later tables are not queried; for example, zero client rows and three antenatal
                // rows returns true without querying postnatal, notes or appointments. Postnatal
                // uses the parameterless Count, the others Count(true).
                ClientAccess dataAccess = new ClientAccess();
                if (dataAccess.Count(true) > 0)
                    return true;
                AntenatalAccess antenatalAccess = new AntenatalAccess();
                if (antenatalAccess.Count(true) > 0)
                    return true;
                PostnatalAccess postnatalAccess = new PostnatalAccess();
                if (postnatalAccess.Count() > 0)
                    return true;
                NotesAccess noteAccess = new NotesAccess();
                if (noteAccess.Count(true) > 0)
                    return true;
                AppointmentAccess appointmentAccess = new AppointmentAccess();
                if (appointmentAccess.Count(true) > 0)
                    return true;
                return false;
            }
        }

    }
}
