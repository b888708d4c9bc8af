/*
 * Shows one client's history on a page. On first appearance it builds a view model from the
 * client's ID, binds the grid to the history or swaps in a placeholder label, and shows the
 * details button only when detail records exist. The notes popup and the details button push
 * further pages that reuse this client and view model.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using PriviLor.ViewModels;

namespace PriviLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ObHistoryView : ContentPage, ICommonView
    {
        public ObHistoryView (Av_Client client)
		{
			InitializeComponent();
            // Kept for OnAppearing, which needs the client ID, and for the notes page.
            m_client = client;
		}

        Av_Client m_client;
        /// <summary>
        /// Set at the end of the first OnAppearing, so returning from a pushed page does not
        /// rebuild the view model or add a second placeholder label.
        /// </summary>
        bool m_isInitialized;
        ObHistoryViewModel m_vm;

        /// <summary>
        /// Gets whether the view supports creating a new item
        /// </summary>
        public bool IsCreateSupported
        {
            // Always false, so callers are told this view has no create page.
            get { return false; }
        }

        public void PopupCreatePage()
        {
        }

        /// <summary>
        /// Pops up the notes page for the client
        /// </summary>
        /// <param name="noteType">Popup note type</param>
        public void PopupNotesPage(int noteType)
        {
            //Pops up notes page for client.
            ComposeNotes popupNotes = new ComposeNotes(m_client, noteType, null);
            // The push is not awaited, so this method returns before navigation finishes.
            Navigation.PushAsync(popupNotes);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            //Only initialize this view once.
            if (m_isInitialized)
                return;

            //iOS layout placement depends on library, has to be offset.
            if (Device.RuntimePlatform.Equals(Device.iOS))
                stackLayout.Margin = new Thickness(0, ExpectConstants.ViewTopMarginOniOS, 0, 0);

            m_vm = new ObHistoryViewModel(m_client.ClientID);
            // With no history the grid is hidden and a centered label carrying the view model's
            // message is added instead.
            if (m_vm.ObHistory != null)
			{
				grid.BindingContext = m_vm.ObHistory;
				grid.IsVisible = true;
			}
			else
			{
				grid.IsVisible = false;

                stackLayout.Children.Add(new Label
                {
                    Text = m_vm.NOTHING_TO_DISPLAY,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                });
			}

            if (m_vm.ObHistoryDetails != null && m_vm.ObHistoryDetails.Count() > 0)
            {
                detailsButton.IsVisible = true;
            }
            else
            {
                detailsButton.IsVisible = false;
            }

            m_isInitialized = true;
        }
        
        /// <summary>
        /// Depends on m_vm, which is set by OnAppearing; the details page is handed the view
        /// model's details sequence.
        /// </summary>
        private async void DetailsClicked(object sender, EventArgs e)
        {
            ObHistoryDetailsView obHistoryDetailsView = new ObHistoryDetailsView();
            obHistoryDetailsView.ObHistoryDetails = m_vm.ObHistoryDetails;

            await Navigation.PushAsync(obHistoryDetailsView);
        }
    }
}
