/*
 * Drives the app end to end to check syncing from the menu and from Settings, clearing the login,
 * clearing or deleting the database, logging off and the once-a-day automatic sync. Each test
 * opens its own AppSession, signs in first, and disposes the session at the end. Server-side
 * changes are made by editing the session's data.json before the action that should fetch them.
 * The outcome is then checked in settings, the local tables or the sync-date file, not only on
 * screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.Helpers;
using PriviLor.Interface;
using PriviLor.Pages;
using PriviLor.Shared;
using PriviLor.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace PriviLor.Tests
{
    public class SettingsAndSyncTests
    {
        /// <summary>
        /// Holds the date of the last daily sync as yyyy-MM-dd text. Tests write yesterday's date
        /// here to make the next start or resume sync, and read it back to see that a sync stamped
        /// today.
        /// </summary>
        private static readonly string s_syncDateFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "SyncDateAU.txt");

        /// <summary>The practice changes the client's mobile number on the server.</summary>
        private static void ChangeMobileOnServer(AppSession session, string mobile)
        {
            // Plain text replacement of the exact seeded entry. If data.json no longer contains
            // that text, for instance because the number was already changed once in this session,
            // the file is written back unchanged.
            string file = Path.Combine(session.DataFolder, "data.json");
            File.WriteAllText(file, File.ReadAllText(file).Replace("\"Mobile\": \"021 555 0142\"", "\"Mobile\": \"" + mobile + "\""));
        }

        /// <summary>Puts a token the server does not know in place of hers (as after the server revoked it).</summary>
        private static void RevokeToken()
        {
            // Expires 3600 seconds from now, so the app treats it as current and sends it, unlike
            // the expired token in StartTests. Only the server can refuse it.
            Settings.GeneralSettings = JsonConvert.SerializeObject(new AuthToken { access_token = "revoked", expires_in = 3600, CreatedOn = DateTime.Now });
        }

        private static string StoredMobile()
        {
            // Reads the client row from the local database rather than the screen, so it shows
            // what the last sync stored.
            return new LibraryAccess().GetFirstClient().Mobile;
        }

        private static bool TableExists(string table)
        {
            using (var connection = DependencyService.Get<IExpectSqlService>().GetConnection())
            {
                // sqlite-net's GetTableInfo lists a table's columns and is empty for a table that
                // does not exist. Each call opens and disposes its own connection.
                return connection.GetTableInfo(table).Any();
            }
        }

        [Fact]
        public void MenuSyncShowsMyDetailsFromTheServersCurrentRecords()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                // Changed after sign-in, so the local copy still holds the old number and only the
                // sync can bring the new one.
                ChangeMobileOnServer(session, "021 555 0199");
                session.Menu(ExpectConstants.Pages.SyncPage);
                session.WaitForAlert("Sync completed");
                // Polls until the current page is a ClientInfoView with a label showing the new
                // number.
                session.WaitFor(() => session.Activity.CurrentPage is ClientInfoView page && AppSession.All(page).OfType<Label>().Any(l => l.Text == "021 555 0199"), "the new mobile number");
            }
        }

        [Fact]
        public void MenuSyncWarnsOfflineAndReportsAFailedDownload()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                // The offline flag makes the menu sync stop at the connectivity check.
                Android.Net.ConnectivityManager.Offline = true;
                session.Menu(ExpectConstants.Pages.SyncPage);
                session.WaitForAlert("Not connected to internet.Cannot perform sync !");

                // Connectivity is restored so the second tap reaches the server, where the refused
                // token makes the download fail.
                Android.Net.ConnectivityManager.Offline = false;
                RevokeToken();
                session.Menu(ExpectConstants.Pages.SyncPage);
                session.WaitForAlert("Unable to complete sync, please try logout and login again");
            }
        }

        [Fact]
        public void SettingsSyncDownloadsTheServersCurrentRecords()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                session.Menu(ExpectConstants.Pages.SettingsPage);
                session.WaitForPage<SettingsView>();
                // Changed only once the Settings page is showing, so the number cannot have been
                // fetched on the way there.
                ChangeMobileOnServer(session, "021 555 0177");
                session.ClickText("Sync");
                session.WaitForAlert("Sync completed");
                Assert.Equal("021 555 0177", StoredMobile());
            }
        }

        [Fact]
        public void ClearLoginKeepsTheTokenOnNoAndAsksForSignInOnYes()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                session.Menu(ExpectConstants.Pages.SettingsPage);
                session.WaitForPage<SettingsView>();
                // Answers every confirmation with No. Waiting for the recorded No answer makes
                // sure the dialog was handled before the asserts run.
                FormsApplicationActivity.AlertAnswer = args => false;
                session.ClickText("Clear login");
                session.WaitFor(() => FormsApplicationActivity.Alerts.Any(a => a.Answer == "No"), "the No answer");
                Assert.IsType<SettingsView>(session.Page);
                Assert.NotEqual("", Settings.GeneralSettings);

                // With the answer hook cleared, the confirmation is accepted, as the switch to
                // LoginPage shows.
                FormsApplicationActivity.AlertAnswer = null;
                session.ClickText("Clear login");
                session.WaitForPage<LoginPage>();
                Assert.Equal("", Settings.GeneralSettings);
                // A fresh start still lands on LoginPage, so the cleared token is kept in
                // settings, not only in memory.
                session.Start();
                session.WaitForPage<LoginPage>();
            }
        }

        [Fact]
        public void ClearDatabaseDropsTheTablesAndTheNextMenuTapFindsNoClient()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                session.Menu(ExpectConstants.Pages.SettingsPage);
                session.WaitForPage<SettingsView>();
                session.ClickText("Clear database");
                session.WaitForAlert("Cleared database contents");
                Assert.False(TableExists("Av_Client"));
                Assert.False(TableExists("Av_Antenatal"));

                // As first written: every menu item first reads the first client, and none is left.
                Assert.Throws<InvalidOperationException>(() => session.Menu(ExpectConstants.Pages.ClientInfoPage));
            }
        }

        [Fact]
        public void DeleteDatabaseDeletesTheFileEndsTheProcessAndTheNextStartHasNoRecords()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                session.Menu(ExpectConstants.Pages.SettingsPage);
                session.WaitForPage<SettingsView>();
                session.ClickText("Delete database");
                // The process end shows up as a kill request for this test process's id. It is
                // recorded, not carried out, so the test goes on.
                session.WaitFor(() => Android.OS.Process.KillRequests.Contains(Environment.ProcessId), "the process end");
                Assert.False(File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "velnetor.db3")));

                // The ended process's shared connection goes with it.
                DependencyService.Get<IExpectSqlService>().GetAsyncConnection().CloseAsync().Wait();
                session.Start();
                session.WaitForPage<LoginPage>();
                // After the restart, the sign-in page shows and no client table exists, so nothing
                // from before the delete survives.
                Assert.False(TableExists("Av_Client"));
            }
        }

        [Fact]
        public void LogOffDropsTheTablesClearsTheTokenAndShowsSignIn()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                session.Menu(ExpectConstants.Pages.SettingsPage);
                session.WaitForPage<SettingsView>();
                session.ClickText("Log off");
                session.WaitForPage<LoginPage>();
                Assert.Equal("", Settings.GeneralSettings);
                Assert.False(TableExists("Av_Client"));
            }
        }

        [Fact]
        public void TheDailySyncRunsOnStartAndResumeOnlyWhenTheLastWasBeforeToday()
        {
            using (var session = new AppSession())
            {
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                session.SignIn();
                // Written after SignIn, which itself creates this file, so the start below sees an
                // older date.
                File.WriteAllText(s_syncDateFile, yesterday);
                ChangeMobileOnServer(session, "021 555 0166");
                session.Start();
                session.WaitForAlert("Automatic Daily Synchronization Completed!");
                Assert.Equal(today, File.ReadAllText(s_syncDateFile));
                Assert.Equal("021 555 0166", StoredMobile());

                // With today's date a resume does not sync; with an older one it does.
                session.Activity.Resume();
                // Nothing should happen on this resume, so the test can only wait a fixed second.
                // It then checks that the start's alert is still the only one titled Sync.
                System.Threading.Thread.Sleep(1000);
                Assert.Single(FormsApplicationActivity.Alerts, a => a.Title == "Sync");
                // An older date again makes the next resume run the daily sync, giving a second
                // Sync alert.
                File.WriteAllText(s_syncDateFile, yesterday);
                session.Activity.Resume();
                session.WaitFor(() => FormsApplicationActivity.Alerts.Count(a => a.Title == "Sync") == 2, "the daily sync on resume");
            }
        }

        [Fact]
        public void TheDailySyncAfterSigningInAgainUsesTheNewToken()
        {
            using (var session = new AppSession())
            {
                string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                session.SignIn();
                // The app starts with a token the server no longer knows, so that sync fails.
                RevokeToken();
                File.WriteAllText(s_syncDateFile, yesterday);
                session.Start();

                // She signs in again without leaving the app, and the next day's sync works.
                session.Menu(ExpectConstants.Pages.SettingsPage);
                session.WaitForPage<SettingsView>();
                session.ClickText("Clear login");
                // Signs in again in the running app, storing a new token in place of the revoked
                // one.
                session.SignIn(false);
                // Rewritten so the resume sees an older date, whatever the failed start left in
                // the file.
                File.WriteAllText(s_syncDateFile, yesterday);
                session.Activity.Resume();
                session.WaitForAlert("Automatic Daily Synchronization Completed!");
            }
        }
    }
}
