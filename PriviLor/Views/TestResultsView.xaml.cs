/*
 * Shows a client's test results as a swipeable carousel. The constructor stores the client and
 * starts a background load that builds a TestResultViewModel from the client ID, then binds it and
 * adds its pages on the main thread.
 */
using System;
using PriviLor.ViewModels;
using PriviLor.ServiceModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace PriviLor.Views
{
    public partial class TestResultsView : CarouselPage, ICommonView
    {
        private Av_Client m_client { get; set; }
        public TestResultsView(Av_Client client)
        {
            InitializeComponent();

            m_client = client;
            // Not awaited, so the constructor returns before any pages exist; the carousel starts
            // empty and fills in later.
            InitializeItemViews();
        }
        private void TestViewCrash()
        {
            var viewModel = new TestResultViewModel(m_client.ClientID);
            this.Children.Add(viewModel.GetCustomeMessageView(null));
        }
        private async void InitializeItemViews()
        {
            await Task.Run(() =>
            {
                // Built inside Task.Run, so its construction runs off the UI thread.
                var viewModel = new TestResultViewModel(m_client.ClientID);
                // The page is changed on the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.BindingContext = viewModel;
                    foreach (var page in viewModel.Pages)
                    {
                        this.Children.Add(page);
                    }
                });
            });
        }
        
        /// <summary>
        /// Creation is not offered here, which matches IsCreateSupported returning false.
        /// </summary>
        public void PopupCreatePage()
        {
            throw new NotSupportedException();
        }

        public void PopupNotesPage(int noteType)
        {
            var notesView = new ComposeNotes(m_client, noteType, null);
            this.Navigation.PushAsync(notesView);
        }

        public bool IsCreateSupported
        {
            get { return false; }
        }
    }
}
