/*
 * Shows one client's lab scan notes as a list, or a "nothing to display" label when there are
 * none. The constructor stores the client and then builds the view model from the client ID.
 * Selecting a note opens a detail page bound to that note and clears the selection.
 * LabScanListView_Appearing rebuilds the model the same way.
 */
using System;

using Xamarin.Forms;
using PriviLor.ViewModels;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
    /// <summary>
    /// Viewing lab scans
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabScanListView : ContentPage
    {
        private LabScanViewModel    m_model;
        private Av_Client           m_client;

        public LabScanListView(Av_Client client)
        {
            InitializeComponent();

            // Must be set before LoadViewModel, which reads m_client.ClientID.
            this.m_client = client;
            this.Icon = ExpectConstants.Icons.PageMenu;
            LoadViewModel();

            this.lv_LabScan.ItemSelected += lv_LabScan_ItemSelected;
        }


        /// <summary>
        /// Page about to appear so refresh 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void LabScanListView_Appearing(object sender, EventArgs e)
        {
            // Builds a fresh model, so notes changed elsewhere show up.
            LoadViewModel(true);
        }

        /// <summary>
        /// Initialise and load the viewmodel
        /// </summary>
        /// <param name="initEvents"></param>
        private void LoadViewModel(bool initEvents = false)
        {
            m_model = new LabScanViewModel(m_client.ClientID, true);

            // A null or empty Notes collection both take the else branch. For example, zero notes
            // hides the list and shows the label.
            if (m_model.Notes != null && m_model.Notes.Count > 0)
            {
                lv_LabScan.IsVisible = true;
                lv_LabScan.ItemsSource = m_model.Notes;
                lbNothingToDisplay.IsVisible = false;
            }
            else
            {
                lv_LabScan.IsVisible = false;
                lbNothingToDisplay.IsVisible = true;
            }
            IsBusy = false;
        }

        /// <summary>
        /// Lab scan item selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void lv_LabScan_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises ItemSelected again with no selection, and this
            // check makes that second call do nothing.
            if (m_model != null && lv_LabScan.SelectedItem != null)
            {
                PreLabScanSingleView detailPage = new PreLabScanSingleView();
                detailPage.BindingContext = e.SelectedItem as Av_Note;
                await Navigation.PushAsync(detailPage, true);
                // Clearing the selection lets the same row be tapped again.
                lv_LabScan.SelectedItem = null;
            }
        }
    }
}
