using PriviLor.ServiceModels;
using PriviLor.Shared;
using PriviLor.ViewModels;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
	/// <summary>
	/// Antenatal visits list.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AntenatalListView : ContentPage
	{
		#region Variables

		private AntenatalViewModel m_model;
		private Av_Client m_client;

		#endregion

		#region Constructor 
		public AntenatalListView(Av_Client client)
		{
			InitializeComponent();

			// set client 
			m_client = client;
            // Page icon used when this page appears in a menu.
            this.Icon = ExpectConstants.Icons.PageMenu;
			
			// load model with data
			this.LoadViewModel();

			// Initiate when user selects a appointments 
			this.lv_Antenatal.ItemSelected += lv_Antenatal_ItemSelected;
		
		}
		#endregion

		#region Events

		#region Page Events

		/// <summary>
		/// Ons the appearing.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event Arguments</param>
		private async void AntenatalListView_Appearing(object sender, EventArgs e)
		{
			
		}
		#endregion

		#endregion

		#region Methods


		/// <summary>
		/// Loads the view model.
		/// </summary>
		///  <param name="initEvents">if set to <c>true</c> [init events].</param>
		private void LoadViewModel(bool initEvents = false)
		{

			// create a view model
			m_model = new AntenatalViewModel(m_client.ClientID);

			//populate listview
			if (m_model.Antenatals != null && m_model.Antenatals.Count > 0)
			{
				this.lv_Antenatal.IsVisible = true;
				// Items are bound only when at least one visit exists; with none, the list is
				// hidden and the message shown instead.
				this.lv_Antenatal.ItemsSource = m_model.Antenatals;
				this.lbNothingToDisplay.IsVisible = false;
			}
			else
			{
				this.lv_Antenatal.IsVisible = false;
				this.lbNothingToDisplay.IsVisible = true;
			}

	
			// Loading runs synchronously here, so busy is cleared as soon as the view model is
			// built.
			this.IsBusy = false;


		}

		/// <summary>
		/// Reloads the view model.
		/// </summary>
		private void RefreshData()
		{
			this.LoadViewModel(true);
		}

		/// <summary>
		/// Antenatal item selected.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		async void lv_Antenatal_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{

			// Only a real selection navigates, so the null raised when the selection is cleared
			// afterwards does nothing.
			if (m_model != null && this.lv_Antenatal.SelectedItem != null)
			{

				PreAntenatalSingleView singleView = new PreAntenatalSingleView();
                // The detail page shows the tapped visit directly as its binding context; a
                // non-visit item gives a null context.
                singleView.BindingContext = e.SelectedItem as Av_Antenatal;
                await this.Navigation.PushAsync(singleView);
				// Clearing the selection lets the same visit be tapped again later; it also raises
				// ItemSelected with a null item, which the SelectedItem check above skips.
				lv_Antenatal.SelectedItem = null;

			}
		}

		#endregion
	}
}
