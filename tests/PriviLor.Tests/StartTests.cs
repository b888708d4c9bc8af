/*
 * Checks where a start lands: LoginPage without a token, and the master page as the main page with
 * a current one.
 */
using System;
using Newtonsoft.Json;
using PriviLor.ClientModels;
using PriviLor.Helpers;
using Xunit;

namespace PriviLor.Tests
{
    public class StartTests
    {
        [Fact]
        public void WithoutATokenTheAppAsksForSignIn()
        {
            using (var session = new AppSession())
            {
                session.Start();
                session.WaitForPage<Pages.LoginPage>();
            }
        }

        [Fact]
        public void WithAValidTokenTheAppOpensMyDetailsAndAnExpiredOneGoesBackToSignIn()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                session.Start();
                Assert.Same(Xamarin.Forms.Application.Current.MainPage, session.WaitForMasterPage());

                // Issued two minutes ago with a 60-second lifetime, so 120 seconds have passed and
                // the token counts as expired.
                Settings.GeneralSettings = JsonConvert.SerializeObject(new AuthToken { access_token = "old", expires_in = 60, CreatedOn = DateTime.Now.AddMinutes(-2) });
                session.Start();
                session.WaitForPage<Pages.LoginPage>();
            }
        }
    }
}
