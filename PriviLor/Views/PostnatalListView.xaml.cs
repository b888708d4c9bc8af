/*
 * Shows a client's postnatal visits in a list and opens a detail page for a tapped visit. The
 * constructor and the appearing handler both rebuild the view model from the client's ID, then
 * either fill the list or show the empty-state label. Selecting a row pushes a detail page bound
 * to that visit and then clears the selection.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviLor.Shared;
using PriviLor.ViewModels;
using PriviLor.ServiceModels;

namespace PriviLor.Views
{    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PostnatalListView : ContentPage
    {
        PostnatalViewModel m_model;
        Av_Client m_client;

        public PostnatalListView (Av_Client client)
        {
            InitializeComponent ();
            m_client = client;
            this.Icon = ExpectConstants.Icons.PageMenu;
            LoadViewModel();
            
            lv_Postnatal.ItemSelected += lv_Postnatal_ItemSelected;
        }

        async void PostnatalListView_Appearing(object sender, EventArgs e)
        {
            LoadViewModel(true);
        }

        void LoadViewModel(bool initEvents = false)
        {
            // Each call builds a fresh view model, so the list reflects the visits as they are
            // now.
            m_model = new PostnatalViewModel(this.m_client.ClientID);

            // A null or empty collection both hide the list and show the label.
            if (m_model.PostnatalVisits != null && m_model.PostnatalVisits.Count > 0)
            {
                lv_Postnatal.IsVisible = true;
                lv_Postnatal.ItemsSource = m_model.PostnatalVisits;
                lbNothingToDisplay.IsVisible = false;
            }
            else
            {
                lv_Postnatal.IsVisible = false;
                lbNothingToDisplay.IsVisible = true;
            }
         
            this.IsBusy = false;
        } 


        async void lv_Postnatal_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with no item; this check
            // ignores that second call.
            if (m_model != null && lv_Postnatal.SelectedItem != null)
            {
                var detailPage = new PrePostnatalSingleView();
                // The page gets a null binding context if the selected item is not an Av_PNVisit.
                detailPage.BindingContext = e.SelectedItem as Av_PNVisit;
                await Navigation.PushAsync(detailPage , true);

                // Resetting the selection lets the same row be tapped again after returning.
                lv_Postnatal.SelectedItem = null;
            }
        }
    }
}
