/*
 * Checks sign-in end to end. A correct username, password and emailed security code lead to the
 * master page with her records downloaded. Missing fields, a wrong password, no network, and wrong
 * or replaced codes keep the user on the sign-in pages with a prompt.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.Helpers;
using PriviLor.Pages;
using PriviLor.ServiceModels;
using Xunit;

namespace PriviLor.Tests
{
    public class SignInTests
    {
        [Fact]
        public void SigningInWithTheEmailedCodeDownloadsHerRecordsAndShowsMyDetails()
        {
            using (var session = new AppSession())
            {
                session.SignIn();

                var master = session.WaitForMasterPage();
                // The detail page's binding context is the signed-in client record, so its name
                // shows the details page opened for her.
                Assert.Equal("Jane Client", session.Run(() => ((Av_Client)((Xamarin.Forms.NavigationPage)master.Detail).RootPage.BindingContext).FullName));
                // The stored token is the full one issued at sign-in, checked by its length.
                Assert.Equal(64, JsonConvert.DeserializeObject<AuthToken>(Settings.GeneralSettings).access_token.Length);
                // Her antenatal records were downloaded into the local database during sign-in.
                Assert.Equal(4, new AntenatalAccess().GetlAllItems(2041).Count());
                // Sign-in also writes the daily sync-date file.
                Assert.True(File.Exists(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "SyncDateAU.txt")));
            }
        }

        [Fact]
        public void TheLoginPageRefusesEmptyFieldsAWrongPasswordAndNoNetwork()
        {
            using (var session = new AppSession())
            {
                session.Start();
                session.WaitForPage<LoginPage>();
                // Only the username is filled in, which brings the empty-fields prompt.
                session.Type("username", AppSession.UserName);
                session.ClickText("Login");
                session.WaitForPrompt("Please provide username and password");

                session.Type("password", "wrong");
                session.ClickText("Login");
                session.WaitForPrompt("Could not validate login details");
                // A refused login stores no token.
                Assert.Equal("", Settings.GeneralSettings);

                // With the right password but no network, the login fails on connectivity and the
                // page stays.
                Android.Net.ConnectivityManager.Offline = true;
                session.Type("password", AppSession.Password);
                session.ClickText("Login");
                session.WaitForPrompt("Please check your internet connection and try again !");
                Assert.IsType<LoginPage>(session.Page);
            }
        }

        [Fact]
        public void AWrongCodeIsRefusedAndAReSentCodeReplacesTheOldOne()
        {
            using (var session = new AppSession())
            {
                session.Start();
                session.WaitForPage<LoginPage>();
                session.Type("username", AppSession.UserName);
                session.Type("password", AppSession.Password);
                session.ClickText("Login");
                session.WaitForPage<SecurityCodeVerificationPage>();
                string first = session.LastCode();

                // Picks a code that cannot equal the one just sent.
                session.Type("SecurityCode", first == "000000" ? "111111" : "000000");
                session.ClickText("Verify");
                session.WaitForPrompt("Security Code Not valid or has expired!");

                session.ClickText("Re-Send Code");
                session.WaitForPrompt("Security code sent. Check your email.");
                string second = session.LastCode();
                // After the re-send, the first code is no longer accepted; only the second opens
                // the master page.
                session.Type("SecurityCode", first);
                session.ClickText("Verify");
                session.WaitForPrompt("Security Code Not valid or has expired!");
                session.Type("SecurityCode", second);
                session.ClickText("Verify");
                session.WaitForMasterPage();
            }
        }
    }
}
