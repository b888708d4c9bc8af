/*
 * Page that runs the bound SyncViewModel's cloud sync each time it appears and again when the
 * restart button is pressed. Both paths check the network first and show a warning when offline.
 * WebExceptions from the sync go to HandleWebException, which sends the user to the login page on
 * a 401 and otherwise shows the exception status and message. BindingContext must be a
 * SyncViewModel for either path to work.
 */
using System;
using System.Net;
using Xamarin.Forms;
using PriviLor.Pages;
using System.Threading.Tasks;
using PriviLor.ViewModels;
using PriviLor.Helpers;
using PriviLor.Interface;

namespace PriviLor.Views
{
    public partial class SyncView : ContentPage
    {
        INetworkConnection networkConnection = DependencyService.Get<INetworkConnection>();

        public SyncView()
        {
            InitializeComponent();

            bt_restart.Clicked += Bt_restart_Clicked;

        }

        private async void Bt_restart_Clicked(object sender, EventArgs e)
        {
            // The as-cast yields null when BindingContext is not a SyncViewModel, and the sync
            // call below would then fail.
            SyncViewModel model = BindingContext as SyncViewModel;
            networkConnection.CheckNetworkConnection();

            if (networkConnection.IsConnected)
            {
                // The sync runs off the UI thread. SyncCompleted is sent, back on the UI thread,
                // only when SyncWithCloud finishes without throwing.
                try
                {
                    // Only WebException is caught; other exception types propagate out of this
                    // async void handler.
                    await Task.Run(async () =>
                                {
                                    await model.SyncWithCloud();
                                });
                    MessagingCenter.Send<SyncView>(this, Messages.SyncCompleted);
                }
                catch (WebException wEx)
                {
                    HandleWebException(this, wEx);
                }
            }
            else
            {
                await DisplayAlert("Warning", "Not connected to internet.Cannot perform sync !", "OK");
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            SyncViewModel model = BindingContext as SyncViewModel;
            networkConnection.CheckNetworkConnection();
            model.IsBusy = true;

            if (networkConnection.IsConnected)
            {
                await Task.Run(async () =>
                {

                    // The sync runs on the UI thread, and the Task.Run wrapper waits for it, so
                    // the IsBusy = false below runs once the sync has finished.
                    await Device.InvokeOnMainThreadAsync(async () =>
                    {
                        // Loops until the clock passes this time, delaying the sync start by about
                        // two seconds while holding the main thread.
                        var waitTime = DateTime.Now.AddSeconds(2);
                        do
                        {

                        } while (DateTime.Now <= waitTime);

                        try
                        {
                            await model.SyncWithCloud();
                        }
                        catch (WebException wEx)
                        {


                            HandleWebException(this, wEx);
                        }

                    });
                });


            }
            else
            {
                model.IsBusy = false;
                await DisplayAlert("Warning", "Not connected to internet.Cannot perform sync !", "OK");
            }
            // Runs after both branches, so IsBusy is cleared once the sync ends or its
            // WebException has been handled, as well as when offline.
            model.IsBusy = false;
        }

        private async void HandleWebException(ContentPage page, WebException webEx)
        {
            // Response is null when no HTTP response arrived, such as a failed connection, so that
            // case skips the status check and just shows Status and Message.
            var resp = webEx.Response as HttpWebResponse;
            if (resp != null)
            {
                if (resp.StatusCode == HttpStatusCode.Unauthorized)
                {
                    await page.DisplayAlert("Error", "Your session expired and you are logged out. Your data is still on this device. Please login and sync again.", "OK");
                    // Only on 401 is the main page replaced; local data is left as is, and other
                    // errors keep the user on this page.
                    Application.Current.MainPage = new LoginPage();
                }
                else
                {
                    // An HTTP error reply shows, for example, ProtocolError followed by the
                    // exception message.
                    await page.DisplayAlert("Error", $"{webEx.Status} - {webEx.Message}", "OK");
                }

            }//HttpWebResponse
            else
            {
                await page.DisplayAlert("Error", $"{webEx.Status} - {webEx.Message}", "OK");
            }
        }
    }
}
