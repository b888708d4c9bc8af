/*
 * Lists one client's notes from LabScanViewModel read-only and loads them only on the first
 * appearance. InitializeItemViews is started on a worker thread but builds the model inside a
 * main-thread callback. That callback either binds the notes or replaces the page content with the
 * model's message label.
 */
using PriviLor.ServiceModels;
using PriviLor.Shared;
using PriviLor.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;

namespace PriviLor.Views
{
    public partial class PreLabScan : ContentPage, ICommonView
    {
        Av_Client m_client;
        bool _isInitialized;

        public PreLabScan(Av_Client client)
        {
            InitializeComponent();
            m_client = client;
            Icon = ExpectConstants.Icons.LabAndScanIcon;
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
            Device.BeginInvokeOnMainThread(() =>
            {
                LabScanViewModel model = new LabScanViewModel(m_client.ClientID, true);
                if (model.Notes.Count() > 0)
                    LabScanItems.ItemsSource = model.Notes;
                else
                    Content = model.GetCustomeMessageLabel();
                // Set inside the callback, so once the data is shown, later appearances do not
                // reload it.
                _isInitialized = true;
            });
        }

        #region ICommonViewImplementation

        public bool IsCreateSupported { get { return false; } }

        public void PopupCreatePage()
        {
        }

        public void PopupNotesPage(int noteType)
        {
            var newNote = new ComposeNotes(m_client, noteType);
            Navigation.PushAsync(newNote);
        }


        public void OnTapGestureRecognizerTapped(object sender, EventArgs e)
        {
            // A null tap parameter shows nothing; otherwise the full note text appears in an
            // alert.
            var tappedParam = (e as TappedEventArgs).Parameter;
            if (tappedParam != null)
                DisplayAlert("Full Note", tappedParam.ToString(), "OK");
        }

        #endregion
    }
}
