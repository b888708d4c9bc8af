/*
 * Checks the emailed security code and, on success, pulls the user's data down before entering the
 * app. A verify tap checks connectivity and builds the library service once from the token JSON
 * kept in the general settings. It then asks the server whether the typed code is valid, runs nine
 * downloads one after another, writes the day to a sync-date file and opens the master page
 * modally. The resend tap reuses or creates the same service to request a new code. Errors caught
 * in either handler are shown in red in the prompt.
 */
using System;
using Xamarin.Forms;
using PriviLor.Interface;
using PriviLor.ClientModels;
using PriviLor.Helpers;
using Newtonsoft.Json;
using PriviLor.WebServices;
using Xamarin.Forms.Xaml;
using System.IO;//for sync date check

namespace PriviLor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SecurityCodeVerificationPage : ContentPage
    {
        /// <summary>
        /// for download data in app
        /// </summary>
        LibraryService libService;
        
        /// <summary>
        /// Full path of the file holding the last sync day, in the user's documents folder; each
        /// successful verification overwrites it.
        /// </summary>
        string syncDateFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "SyncDateAU.txt");
        /// <summary>
        /// Refreshed when the downloads finish, so a sync finishing after midnight records that
        /// day.
        /// </summary>
        DateTime Todaydate = DateTime.Now.Date;

        public SecurityCodeVerificationPage()
        {
            InitializeComponent();
        }

        public string Prompt
        {
            set
            {
                prompt.Text = value;
            }
        }

        /// <summary>
        /// The colour is reset to accent on every tap so an earlier red error does not tint the
        /// wait message.
        /// </summary>
        private async void OnVerifyClicked(object sender, EventArgs e)
        {
            prompt.TextColor = Color.Accent;
            prompt.Text = "Please wait....";


            //check internet connection
            var NetworkService = DependencyService.Get<INetworkConnection>();
            NetworkService.CheckNetworkConnection();

            

            if (NetworkService.IsConnected)
            {
                try
                {

                    // The service is created lazily and kept in the field, so the verify and
                    // resend handlers share one instance built from the stored token.
                    if (libService == null)
                    {
                        //get saved auth
                        var auth = JsonConvert.DeserializeObject<AuthToken>(Settings.GeneralSettings);
                        libService = new LibraryService(auth);
                    }

                    //check with server is security code correct
                    if (await libService.CheckSecurityCode(SecurityCode.Text))
                    {
                        //if all right we can continue login
                        //one last job - we need to download data from server for sync
                        await libService.DownloadClientDetail();
                        // Downloads run strictly in sequence. The first one that throws skips the
                        // remaining downloads, the date file and navigation, and its message
                        // appears in red.
                        await libService.DownloadContactsDetail();
                        await libService.DownloadAntenatalDetail();
                        await libService.DownloadNoteDetail();
                        await libService.DownloadPostnatalDetail();
                        await libService.DownloadCareplanDetail();
                        await libService.DownloadAppointmentDetail();
                        await libService.DownloadNotificationDetail();
                        await libService.DownloadAttachment();

                        Todaydate = DateTime.Now.Date;
                        // Stored in year-month-day form with zero-padded fields, always ten
                        // characters; WriteAllText replaces any earlier value.
                        File.WriteAllText(syncDateFileName, Todaydate.ToString("yyyy-MM-dd"));

                        prompt.Text = "Success";
                        // This is async void and not awaited, so the handler returns before the
                        // master page is pushed.
                        SendToHomePage();
                       

                    }
                    else
                    {
                        // A rejected code keeps the existing service, so the user can retype the
                        // code or resend without it being rebuilt.
                        prompt.Text = "Security Code Not valid or has expired!";
                        prompt.TextColor = Color.Red;
                    }

                   
                }
                catch (Exception ex)
                {
                    // One catch covers the token parse, the code check, the downloads and the file
                    // write alike.
                    prompt.Text = ex.Message;
                    prompt.TextColor = Color.Red;
                }

            }
            else
            {
                prompt.Text = "Please check your internet connection and try again !";
                prompt.TextColor = Color.Red;
            }
        }

        async void SendToHomePage()
        {
            //to be sent to master page with login successful
            await Navigation.PushModalAsync(new MasterPage());
        }



        /// <summary>
        /// Unlike verify, resend does no connectivity check, so being offline shows up only if the
        /// service call throws.
        /// </summary>
        async void OnResendClicked(object sender, EventArgs e)
        {
            try
            {
                prompt.TextColor = Color.Accent;

                //ensure service is created
                if (libService == null)
                {
                    var auth = JsonConvert.DeserializeObject<AuthToken>(Settings.GeneralSettings);
                    libService = new LibraryService(auth);
                }

                //send security code again
                await libService.SendSecurityCode();
                // The text keeps the accent colour set at the top of this handler.
                prompt.Text = "Security code sent. Check your email.";

            }
            catch (Exception ex)
            {
                prompt.Text = ex.Message;
                prompt.TextColor = Color.Red;
            }


        }



    }
}
