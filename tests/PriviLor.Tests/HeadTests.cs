/*
 * Checks jobs done by the Android head inside the started app: the profile photo, the camera
 * permission check, dialling, opening URIs, Back and Up navigation, and logging unobserved task
 * exceptions. Tests reach My details through OpenMyDetails, which first waits for the sign-in
 * notification to be read. They tap labels through Tap, which fires each label's first
 * TapGestureRecognizer. Outcomes are read from what the Android side records: files under the
 * pictures folder, and FormsApplicationActivity's lists of alerts and opened URIs, whose answers
 * AlertAnswer decides. Fault and FaultedTask drop a failed task so that the garbage collector
 * reaches it.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.ExtendedControls;
using PriviLor.Interface;
using PriviLor.Pages;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using PriviLor.Views;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace PriviLor.Tests
{
    /// <summary>The Android head's own jobs, in the started app.</summary>
    public class HeadTests
    {
        /// <summary>Where the head keeps the client's (2041) photo, taken for her midwife (12).</summary>
        private static string Photo
        {
            // The photo sits in a per-client folder under MyPictures, and tests check for the file
            // here rather than through the page.
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "2041_12", "Profile.jpg"); }
        }

        [Fact]
        public void TakingAProfilePhotoKeepsAndShowsItAndDeletingItOffersTakeAgain()
        {
            using (var session = new AppSession())
            {
                ClientInfoView page = OpenMyDetails(session);
                Label take = session.Run(() => page.FindByName<Label>("takePhoto"));
                Label delete = session.Run(() => page.FindByName<Label>("deletePhoto"));

                // Taking the photo swaps the take label for the delete label, writes the file and
                // points the page's only Image at it.
                Tap(session, take);
                session.WaitFor(() => delete.IsVisible && !take.IsVisible, "delete offered");
                Assert.True(File.Exists(Photo));
                Assert.Equal(Photo, session.Run(() => ((FileImageSource)AppSession.All(page).OfType<Image>().Single().Source).File));

                // Deleting removes the file and swaps the labels back.
                Tap(session, delete);
                session.WaitFor(() => take.IsVisible && !delete.IsVisible, "take offered");
                Assert.False(File.Exists(Photo));

                // Back from the info page, the page appears again and still offers take.
                session.Run(() => ((IMenuItemController)page.ToolbarItems[0]).Activate());
                session.WaitForPage<InfoDetailsView>();
                // OnBackPressed goes through the activity as the hardware Back key does. The page
                // that reappears must still offer take, and its image source must have an empty
                // file name.
                session.Run(() => session.Activity.OnBackPressed());
                session.WaitForPage<ClientInfoView>();
                Assert.True(session.Run(() => take.IsVisible && !delete.IsVisible));
                Assert.Equal("", session.Run(() => ((FileImageSource)AppSession.All(page).OfType<Image>().Single().Source).File));
            }
        }

        [Fact]
        public void WithoutCameraPermissionThePhotoOptionIsNotAvailable()
        {
            using (var session = new AppSession())
            {
                ClientInfoView page = OpenMyDetails(session);
                // Answer sets what the permission check returns. With Denied, the tap ends in the
                // not-available alert and no file is written.
                PermissionsImplementation.Current.Answer = PermissionStatus.Denied;
                Tap(session, session.Run(() => page.FindByName<Label>("takePhoto")));
                session.WaitForAlert("Photo option not available");
                Assert.False(File.Exists(Photo));
            }
        }

        [Fact]
        public void TappingAPhoneNumberDialsItOnlyWhenTheUserSaysYes()
        {
            using (var session = new AppSession())
            {
                ClientInfoView page = OpenMyDetails(session);
                Label mobile = session.Run(() => AppSession.All(page).OfType<Label>().Single(l => l.Text == "021 555 0142"));
                Label home = session.Run(() => AppSession.All(page).OfType<Label>().Single(l => l.Text == "09 555 0187"));

                // The confirm alert is recorded with its title, question and Yes. The dial then
                // opens a tel: URI, whose spaces AbsoluteUri shows as %20.
                Tap(session, mobile);
                session.WaitFor(() => FormsApplicationActivity.OpenedUris.Count == 1, "dial");
                Assert.Contains(("Dial a Number", "Call 021 555 0142?", "Yes"), FormsApplicationActivity.Alerts);
                Assert.Equal("tel:021%20555%200142", FormsApplicationActivity.OpenedUris[0].AbsoluteUri);

                // With AlertAnswer returning false the alert still appears, but no second URI is
                // opened.
                FormsApplicationActivity.AlertAnswer = args => false;
                Tap(session, home);
                session.WaitForAlert("Call 09 555 0187?");
                Assert.Single(FormsApplicationActivity.OpenedUris);
            }
        }

        [Fact]
        public void LinkLabelsOpenTheirUrisAndAboutShowsTheVersion()
        {
            using (var session = new AppSession())
            {
                session.Start();
                LoginPage login = session.WaitForPage<LoginPage>();
                // Each link label on the login page is tapped in the order All yields them, and
                // the opened URIs are compared in that same order.
                foreach (UriLabel link in session.Run(() => AppSession.All(login).OfType<UriLabel>().ToList()))
                {
                    Tap(session, link);
                }
                Assert.Equal(new[] { "https://clientportal-nz.example/", "https://clientportal-nz.example/Account/ForgotPassword", "mailto:support@portal-nz.example?subject=MyPortal:New%20Account" },
                    FormsApplicationActivity.OpenedUris.Select(u => u.OriginalString));

                ClientInfoView page = OpenMyDetails(session);
                // The details page's only link label opens a geo: URI that searches for her
                // address, escaped.
                Tap(session, session.Run(() => AppSession.All(page).OfType<UriLabel>().Single()));
                Assert.Equal("geo:0,0?q=14%20Harbour%20View%20Road,%20Northcote,%20Auckland%200627", FormsApplicationActivity.OpenedUris.Last().OriginalString);

                session.Menu(ExpectConstants.Pages.AboutPage);
                AboutView about = session.WaitForPage<AboutView>();
                UriLabel[] labels = session.Run(() => AppSession.All(about).OfType<UriLabel>().ToArray());
                // The About page's first link label shows the version, and tapping the second
                // opens a tel: URI.
                Assert.Equal("v1.0.0", session.Run(() => labels[0].Text));
                Tap(session, labels[1]);
                session.WaitFor(() => FormsApplicationActivity.OpenedUris.Last().OriginalString == "tel:+64 9 555 0100", "support call");
            }
        }

        [Fact]
        public void BackAndUpRunThroughMainActivityAndPopThePushedVisit()
        {
            using (var session = new AppSession())
            {
                session.SignIn();
                session.Menu(ExpectConstants.Pages.AntenatalPage);
                AntenatalListView visits = session.WaitForPage<AntenatalListView>();
                ListView list = session.Run(() => visits.FindByName<ListView>("lv_Antenatal"));
                // The delegate rereads the first listed visit each time it runs, so both
                // selections use the list's current first item.
                Func<Av_Antenatal> visit = () => list.ItemsSource.Cast<Av_Antenatal>().First();

                session.Run(() => list.SelectedItem = visit());
                PreAntenatalSingleView single = session.WaitForPage<PreAntenatalSingleView>();
                // The pushed page is bound to the very visit that was selected.
                Assert.Same(session.Run(visit), session.Run(() => single.BindingContext));
                session.Run(() => session.Activity.OnBackPressed());
                session.WaitForPage<AntenatalListView>();

                session.Run(() => list.SelectedItem = visit());
                session.WaitForPage<PreAntenatalSingleView>();
                // An options item whose ID is Android's Home resource, the Up button's ID, must
                // pop the pushed visit just as Back does.
                session.Run(() => session.Activity.OnOptionsItemSelected(new HomeItem()));
                session.WaitForPage<AntenatalListView>();
            }
        }

        [Fact]
        public void AnUnobservedTaskExceptionIsLoggedReplacingTheLastAndErrorLogsReadsAndEmptiesIt()
        {
            using (var session = new AppSession())
            {
                session.Start();
                session.WaitForPage<LoginPage>();
                // Two faults in a row show that a logged exception replaces the earlier one
                // instead of being added to it. The log starts with a time and names the handler
                // that caught it.
                Fault("first");
                Fault("second");
                IErrorLogs logs = DependencyService.Get<IErrorLogs>();
                string log = logs.GetError;
                Assert.StartsWith("Time: ", log);
                Assert.Contains("TaskScheduler_UnobservedTaskException", log);
                Assert.Contains("second", log);
                Assert.DoesNotContain("first", log);
                // ResetErrorLog leaves GetError returning an empty string.
                logs.ResetErrorLog();
                Assert.Equal("", logs.GetError);
            }
        }

        /// <summary>Signs in, reads the notification My details opens with, and goes back to My details.</summary>
        private static ClientInfoView OpenMyDetails(AppSession session)
        {
            session.SignIn();
            session.WaitForPage<InfoDetailsView>();
            // After sign-in the app shows the notification page. The wait holds until the phone's
            // first notification has a read time, so the read is stored before Back leaves the
            // page.
            session.WaitFor(() =>
            {
                using (var notifications = new NotificationAccess())
                {
                    return notifications.GetFirstNotification()?.ClientReadTime != null;
                }
            }, "notification read");
            session.Run(() => session.Activity.OnBackPressed());
            return session.WaitForPage<ClientInfoView>();
        }

        private static void Tap(AppSession session, View view)
        {
            // Only the view's first gesture recognizer is used, and the cast throws if it is not a
            // TapGestureRecognizer.
            session.Run(() => ((TapGestureRecognizer)view.GestureRecognizers[0]).SendTapped(view));
        }

        /// <summary>A task fails and nobody looks at it; the collector finds it, as the runtime does.</summary>
        private static void Fault(string message)
        {
            // The task is made in a separate method, so no reference to it stays in this frame.
            // Collecting and waiting for finalizers then finalizes it, which is when .NET raises
            // TaskScheduler.UnobservedTaskException.
            FaultedTask(message);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// NoInlining keeps FaultedTask a separate frame, so the task cannot end up held by Fault's
        /// locals.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FaultedTask(string message)
        {
            // The faulted task is returned and discarded, so nothing ever observes its exception.
            Task.FromException(new InvalidOperationException(message));
        }

        /// <summary>
        /// Only ItemId is given, and it returns Android.Resource.Id.Home, the ID the activity
        /// receives for the Up button.
        /// </summary>
        private class HomeItem : Android.Views.IMenuItem
        {
            public int ItemId
            {
                get { return Android.Resource.Id.Home; }
            }
        }
    }
}
