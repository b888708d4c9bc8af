/*
 * Lists a client's lab test results, building TestResultViewModel once in the constructor inside a
 * main-thread callback. If there are no results, the whole page content is replaced by the model's
 * message label. Creating is not supported, but notes can be composed.
 */
using PriviLor.Shared;
using PriviLor.ViewModels;
using System.Linq;
using Xamarin.Forms;

namespace PriviLor.Views
{
    public partial class PreTestResultView : ContentPage, ICommonView
    {
        private ServiceModels.Av_Client m_client;
        private TestResultViewModel model;

        public PreTestResultView(ServiceModels.Av_Client client)
        {
            InitializeComponent();

            m_client = client;
            Icon = ExpectConstants.Icons.TestResultIcon;
           
            InitializeItemViews();
        }

        private void InitializeItemViews()
        {
            // Unlike the postnatal view, the model is built on the UI thread and is not rebuilt
            // when the page reappears.
            Device.BeginInvokeOnMainThread(() =>
            {
                model = new TestResultViewModel(m_client.ClientID);

                if (model.LabResults.Count() > 0)
                {
                   
                    TestResultItems.ItemsSource = model.LabResults;
                    
                    // On iOS the list gets an extra top margin.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        TestResultItems.Margin = new Thickness(0, ExpectConstants.ViewTopMarginOniOS, 0, 0);
                    }
                }
                else
                {
                    // Replacing Content discards the results list for the rest of the page's
                    // lifetime.
                    Content = model.GetCustomeMessageLabel();
                }
            });
        }

        #region ICommonView implementation

        public bool IsCreateSupported
        {
            get
            {
                // Because this is false, PopupCreatePage is left empty.
                return false;
            }
          
        }

        public void PopupCreatePage()
        {
        }

        public void PopupNotesPage(int noteType)
        {
            var page = new ComposeNotes(m_client, noteType);
            Navigation.PushAsync(page);
        }

        #endregion
    }
}
