/*
 * Lists one client's babies read-only and loads them only the first time the page appears.
 * InitializeItemViews is started on a worker thread but does all of its work inside a main-thread
 * callback, including building BabyViewModel. That callback either binds the babies or, when there
 * are none, replaces the whole page content with the model's message label.
 */
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using PriviLor.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;

namespace PriviLor.Views
{
    public partial class PreBabyView : ContentPage, ICommonView
    {
        Av_Client _client;
        /// <summary>
        /// Set at the end of the main-thread callback, so later appearances skip the reload.
        /// </summary>
        bool _isInitialized;

        public PreBabyView(Av_Client client)
        {
            InitializeComponent();
            _client = client;
            Icon = ExpectConstants.Icons.BabyIcon;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!_isInitialized)
            {
                await System.Threading.Tasks.Task.Run(() =>
                {
                    InitializeItemViews();
                });
            }
        }

        void InitializeItemViews()
        {
            //if we restored data from cloud this method is called on different thread, 
            //It raise System.InvalidOperationException("Changing the properties of an item that is visible is not supported");
            //Thats why we use this beginInvokeOnMainThread method.
            Device.BeginInvokeOnMainThread(() =>
            {
                BabyViewModel model = new BabyViewModel(_client.ClientID);
                if (model.Babies.Count() > 0)
                {
                    BabyItems.ItemsSource = model.Babies;
                    // On iOS only, the list is shifted down by a fixed top margin.
                    if (Device.RuntimePlatform == Device.iOS)
                        BabyItems.Margin = new Thickness(0, ExpectConstants.ViewTopMarginOniOS, 0, 0);
                }
                else
                    Content = model.GetCustomeMessageLabel();
                _isInitialized = true;
            });
        }

        #region ICommonViewImplementation

        /// <summary>
        /// Reports false and PopupCreatePage does nothing, so there is no create path for babies.
        /// </summary>
        public bool IsCreateSupported { get { return false; } }

        public void PopupCreatePage()
        {
        }

        public void PopupNotesPage(int noteType)
        {
            var newNote = new ComposeNotes(_client, noteType);
            Navigation.PushAsync(newNote);
        }

        #endregion
    }
}
