/*
 * Runs the sign-in screen. A login tap checks connectivity and requires both fields to be filled.
 * It then posts the credentials through the login service. When a token comes back, it is stamped
 * with the local time, stored as JSON in the general settings, and used to ask the server for a
 * security code. The security-code page then opens modally. Failures raised inside the try block
 * end up as text in the prompt label.
 */
using System;
using Xamarin.Forms;
using PriviLor.Interface;
using PriviLor.ClientModels;
using PriviLor.Helpers;
using Newtonsoft.Json;
using PriviLor.WebServices;
using System.Threading.Tasks;
using Plugin.Settings;

namespace PriviLor.Pages
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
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

        private async void OnLoginClicked(object sender, EventArgs e)
        {
            prompt.Text = "Please wait....";

            //check internet connection
            var NetworkService = DependencyService.Get<INetworkConnection>();
            // This call sits outside the try, so an exception here is not caught or shown in the
            // prompt.
            NetworkService.CheckNetworkConnection();

            if (NetworkService.IsConnected)
            {
                string _username = username.Text;
                string _password = password.Text;



                try
                {
                    if (!string.IsNullOrEmpty(_username) && !string.IsNullOrEmpty(_password))
                    {
                        //attempt login
                        var auth = await AttemptLogin(_username, _password);

                        if (auth != null)
                        {
                            // The token gets its creation time from the device clock, so an expiry
                            // check can later add expires_in seconds to it.
                            auth.CreatedOn = DateTime.Now;

                            //login success save token to device
                            Settings.GeneralSettings = JsonConvert.SerializeObject(auth);
                            var libService = new LibraryService(auth);
                            // The code is requested with the same token before navigating, so the
                            // next page only has to verify it; if this throws, the catch shows the
                            // message and the user stays on this page.
                            await libService.SendSecurityCode();

                            // GeneralSettings was just written with the serialized token, so this
                            // passes unless the settings store hands back an empty value.
                            if (!string.IsNullOrEmpty(Settings.GeneralSettings))
                            {

                                prompt.Text = "Success";
                                SendToHomePage();
                                
                            }


                        }
                        else
                        {
                            // Thrown only to reach the catch below, which puts this text in the
                            // prompt.
                            throw new Exception("Could not validate login details");
                        }


                    }
                    else
                    {
                        // Empty or missing fields never reach the server; this message is shown
                        // through the same catch.
                        throw new Exception("Please provide username and password");
                    }
                }
                catch (Exception ex)
                {
                    prompt.Text = ex.Message;
                }

            }
            else
            {
                prompt.Text = "Please check your internet connection and try again !";
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the call or the deserialization fails. The caller
        /// therefore treats network errors and rejected credentials the same way.
        /// </summary>
        private async Task<AuthToken> AttemptLogin(string _username, string _password)
        {
            AuthToken res;
            try
            {
                var webservice = new LoginService();
                res = JsonConvert.DeserializeObject<AuthToken>(await webservice.Login(_username, _password));
            }
            catch (Exception)
            {
                res = null;
            }


            return res;
        }

        /// <summary>
        /// This is async void and not awaited by the caller, so "Success" is shown and the click
        /// handler finishes before the modal page appears.
        /// </summary>
        async void SendToHomePage()
        {
            await Navigation.PushModalAsync(new SecurityCodeVerificationPage());
        }
    }
}
