using System;
using Xamarin.Forms;
using PriviLor.Interface;
using PriviLor.ClientModels;
using PriviLor.Helpers;
using Newtonsoft.Json;

namespace PriviLor.Pages
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    public partial class VerificationPage : ContentPage
    {
        public VerificationPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {

        }

        /// <summary>
        /// True only if a token is saved and more than one second of its lifetime remains. For
        /// example, created 10:00:00 with expires_in 3600 passes until 10:59:59.
        /// </summary>
        bool CheckToken()
        {
            bool res = false;

            if (!string.IsNullOrEmpty(Settings.GeneralSettings))
            {
                var auth = JsonConvert.DeserializeObject<AuthToken>(Settings.GeneralSettings);

                //test if token has expired
                if (DateTime.Now.AddSeconds(1) < auth.CreatedOn.AddSeconds(auth.expires_in))
                {
                    res = true;
                }
            }
            return res;
        }
    }
}
