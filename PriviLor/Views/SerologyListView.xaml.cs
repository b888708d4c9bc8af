/*
 * Shows a client's serology records as a list page: the constructor builds the page, then the view
 * model is made from the client's ID, and either the list is bound to its records or the list is
 * swapped for a centred label with the model's empty-list message.
 */
using PriviLor.ViewModels;
using System.Collections.Generic;
using PriviLor.ServiceModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviLor.Shared;

namespace PriviLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SerologyListView : ContentPage
    {
        Av_Client m_client;

        SerologyViewModel model;

        public SerologyListView(Av_Client client)
        {
            InitializeComponent();
            m_client = client;
            Icon = ExpectConstants.Icons.PageMenu;
            LoadViewModel();
            // Clearing SelectedItem right after a tap keeps no row highlighted.
            this.lv_Serology.ItemSelected += (sender, e) => { ((ListView)sender).SelectedItem = null; }; // de-Select the row
        }

        /// <summary>
        /// Loads the ViewModel data.
        /// </summary>
        private void LoadViewModel()
        {
            this.IsBusy = true;
            model = new SerologyViewModel(m_client.ClientID);
            if (Device.RuntimePlatform == Device.iOS)
            {
                this.lv_Serology.Margin = new Thickness(0, ExpectConstants.ViewTopMarginOniOS, 0, 0);
            }
            if (model.Serology != null && model.Serology.Count > 0)
            {
                this.lv_Serology.ItemsSource = model.Serology;
            }
            else
            {
                // With null or zero records the list leaves the layout entirely, so its
                // ItemsSource is never set.
                layoutStack.Children.Remove(this.lv_Serology);
                layoutStack.Children.Add(new Label { Text = model.NOTHING_TO_DISPLAY, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand });
            }
            this.IsBusy = false;
        }
    }
}
