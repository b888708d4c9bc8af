/*
 * Shows a client's postnatal visits one at a time in the PostnatalItems view, with an empty-list
 * message when there are none. Each time the page appears, OnAppearing builds a new
 * PostnatalViewModel on a background task and then binds it on the main thread. Changing the
 * current item shows Edit and Delete toolbar items only for local visits. Edit and create push a
 * ComposePostnatalView, and when that page disappears the empty message is hidden again if visits
 * exist. Delete removes local visits through PostnatalAccess and reloads the list.
 */
using PriviLor.DataAccess;
using PriviLor.Shared;
using PriviLor.ViewModels;
using System.Linq;
using Xamarin.Forms;

namespace PriviLor.Views
{
    public partial class PrePostnatalView : ContentPage, ICommonView
    {
        private ServiceModels.Av_Client _client;
        private System.Collections.Generic.List<ToolbarItem> _toolbarItems;
        private PostnatalViewModel _model;
        public PrePostnatalView(ServiceModels.Av_Client client)
        {
            InitializeComponent();

            _client = client;
            Icon = ExpectConstants.Icons.PostnatalIcon;
            PostnatalItems.CurrentItemChanged += PostnatalItems_ItemSelected;
        }

		protected async override void OnAppearing()
		{
			base.OnAppearing();

			// IsBusy stays true until the main-thread block at the end of InitializeItemViews
			// clears it.
			IsBusy = true;

			// The view model is constructed off the UI thread, and this reload runs on every
			// appearance.
			await System.Threading.Tasks.Task.Run(() =>
			{
				InitializeItemViews();
			});
		}

		void PostnatalItems_ItemSelected(object sender, CurrentItemChangedEventArgs e)
		{
			 // The type check is exact, so only an Av_PNVisit with Local set gets Edit and Delete;
			 // any other current item, or none, leaves the toolbar empty.
			 if (e.CurrentItem != null && e.CurrentItem.GetType().Equals(typeof(ServiceModels.Av_PNVisit)))
			{
				if((e.CurrentItem as ServiceModels.Av_PNVisit).Local)
				{
					// Both items are created and their Clicked handlers attached only once; later
					// selections clear the toolbar and re-add the cached items.
					if(_toolbarItems == null)
					{
						_toolbarItems = new System.Collections.Generic.List<ToolbarItem>();

						ToolbarItem item = new ToolbarItem();
						item.Text = "Edit";
                        item.Order = ToolbarItemOrder.Secondary;
						item.Clicked += ItemEditClicked;
						_toolbarItems.Add(item);
						ToolbarItems.Add(item);

						item = new ToolbarItem();
						item.Text = "Delete";
						item.Order = ToolbarItemOrder.Secondary;
						item.Clicked += ItemDeleteClicked;
						_toolbarItems.Add(item);
						ToolbarItems.Add(item);
					}
					else
					{
						ToolbarItems.Clear();
						foreach (ToolbarItem toolbarItem in _toolbarItems) {
							ToolbarItems.Add(toolbarItem);
						}
					}
				}
				else
				{
					ToolbarItems.Clear();
				}
			}
			else
			{
				ToolbarItems.Clear();
			}
		}

		private void InitializeItemViews()
		{
			_model = new PostnatalViewModel(_client.ClientID);
            
			// InitializeItemViews can run from Task.Run, so the binding and visibility changes are
			// marshalled to the main thread.
			Device.BeginInvokeOnMainThread(() =>
			{
				PostnatalItems.ItemsSource = _model.PostnatalVisits;

                if (_model.PostnatalVisits.Count() > 0)
                {
                    ReverseVisibility(false);
                    // Setting the first visit raises CurrentItemChanged, which builds the toolbar
                    // for it.
                    PostnatalItems.CurrentItem = _model.PostnatalVisits[0];
                }
                else
                {
                    ReverseVisibility(true);
                }

                IsBusy = false;
			});
		}

        /// <summary>
        /// Passing true shows the empty-list message, and passing false hides it.
        /// </summary>
        private void ReverseVisibility(bool visible)
        {
            nothingMessage.IsVisible = visible;
        }

		private void ItemEditClicked(object sender, System.EventArgs e)
		{
			var visit = PostnatalItems.CurrentItem as ServiceModels.Av_PNVisit;

			if (visit != null) {

				var page = new ComposePostnatalView (_client, visit.RowId);
				page.Disappearing += Page_Disappearing;
				Navigation.PushAsync (page);
			}
		}

		private async void ItemDeleteClicked(object sender, System.EventArgs e)
		{
			var confirmed = await DisplayAlert ("Warning", "Delete visit?", "OK", "Cancel");

			if (confirmed) {
				var visit = PostnatalItems.CurrentItem as ServiceModels.Av_PNVisit;

				if (visit.Local) {
					new PostnatalAccess ().DeleteLocalItem<ServiceModels.Av_PNVisit> (visit.RowId);
					// The new _model is assigned before this returns, so the count check below
					// sees the reloaded list, while the binding happens later on the main thread.
					InitializeItemViews ();
				} else {
					await DisplayAlert ("Warning", "Synchronised visit can't be deleted.", "OK");
				}

                if (_model.PostnatalVisits.Count == 0)
                {
                    ReverseVisibility(true);
                }
			}
		}

		/// <summary>
		/// The handler unsubscribes itself so a closed compose page keeps no link back to this
		/// view.
		/// </summary>
		private void Page_Disappearing(object sender, System.EventArgs e)
		{
			var page = sender as ComposePostnatalView;
			page.Disappearing -= Page_Disappearing;

			if (_model.PostnatalVisits.Count() > 0 && nothingMessage.IsVisible) {
				ReverseVisibility (false);
			}
		}

		#region ICommonView implementation

		public bool IsCreateSupported {
			get {
				return true;
			}
		}

		public void PopupCreatePage ()
		{
			// A null row id opens the compose page for a new visit, while editing passes
			// visit.RowId.
			var page = new ComposePostnatalView (_client, null);
			page.Disappearing += Page_Disappearing;
			Navigation.PushAsync (page);
		}

		public void PopupNotesPage (int noteType)
		{
			var page = new ComposeNotes ( _client, noteType);
			Navigation.PushAsync (page);
		}

		#endregion
	}
}
