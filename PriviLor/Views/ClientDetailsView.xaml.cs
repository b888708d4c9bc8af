/*
 * Shows one client's record as a set of tabs and keeps the toolbar in step with whichever tab is
 * selected. The client comes from BindingContext and is passed to every tab, which is built once
 * when the page first appears. Each tab switch adds a single "New" button if the selected tab
 * reports create support, and otherwise strips toolbar items. Note types are offered on iOS as a
 * "Notes" item that opens an action sheet, and elsewhere as one secondary item per type. A chosen
 * note type goes to the current tab's PopupNotesPage. All toolbar and tab changes are posted to
 * the main thread.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using PriviLor.ServiceModels;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using PriviLor.Interface;
using PriviLor.ClientModels;
using PriviLor.Shared;
using System.Threading.Tasks;

namespace PriviLor.Views
{
	public partial class ClientDetailsView : TabbedPage
	{
		/// <summary>
		/// Set only from BindingContextChanged and handed to every tab and to ComposeNotes, so it
		/// must be set before the tabs are built.
		/// </summary>
		PriviLor.ServiceModels.Av_Client m_client { get; set; }
		public ClientDetailsView()
		{
			InitializeComponent();
			// Wired in the constructor so that every tab switch, including the first selection,
			// updates the toolbar.
			this.CurrentPageChanged += ClientDetailsViewCurrentPageChanged;
			this.BindingContextChanged += ClientDetailsView_BindingContextChanged;
		}

		private void ClientDetailsView_BindingContextChanged(object sender, EventArgs e)
        {
			// Any binding context that is not an Av_Client leaves this null.
			m_client = BindingContext as Av_Client;
		}

        internal void AddNotesToolBarItems()
        {
			// Nothing checks for items already present, so each call adds another set.
			Device.BeginInvokeOnMainThread(() =>
			{

				if (Device.RuntimePlatform == Device.iOS)
				{
					var notesItem = new ToolbarItem
					{
						Text = "Notes",
					};
					notesItem.Clicked += ToolbarItem_Clicked;
					ToolbarItems.Add(notesItem);
				}
				else
				{

					// Same filter and order as the iOS action sheet, so both platforms offer the
					// same note types: ItemValue below 100, sorted by DisplayOrder.
					var noteTypes = Library.NoteTypes.Where(u => u.ItemValue < 100).OrderBy(u => u.DisplayOrder);
					foreach (var noteItem in noteTypes)
					{

						var notesItem = new ToolbarItem
						{
							Text = noteItem.ItemDescription,
							Order = ToolbarItemOrder.Secondary,

							BindingContext = noteItem
						};
						notesItem.Clicked += NotesMenu_Clicked;
						ToolbarItems.Add(notesItem);
					}

				}


			});
		}
	
        /// <summary>
        /// Attached only to the iOS "Notes" item, so it does nothing on other platforms.
        /// </summary>
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
		{

			
			if (Device.RuntimePlatform == Device.iOS)
			{

				var action = await DisplayActionSheet("Notes", "Cancel", null, Library.NoteTypes.Where(u => u.ItemValue < 100).OrderBy(u => u.DisplayOrder).Select(u => u.ItemDescription).ToArray());
				// The lookup runs over all NoteTypes, not the filtered list, and the first
				// description match wins.
				var noteItem = Library.NoteTypes.FirstOrDefault(u => u.ItemDescription == action);
				if (noteItem != null)
				{
					// Tabs that implement ICommonView open the notes page themselves; any other
					// tab gets a ComposeNotes page pushed with the stored client.
					var page = CurrentPage as ICommonView;
					if (page != null)
					{
						page.PopupNotesPage(noteItem.ItemValue);

					}
					else
					{

						var newPage = new ComposeNotes(m_client, noteItem.ItemValue);
						await Navigation.PushAsync(newPage);
					}


				}


			}


		}
		private async void ClientDetailsViewCurrentPageChanged(object sender, EventArgs e)
        {
			// The workers only post the toolbar change to the main thread, so that change can
			// finish after IsBusy is cleared.
			IsBusy = true;
			var page = CurrentPage as ICommonView;
			// Tabs that are not ICommonView also take the removal path.
			if (page != null && page.IsCreateSupported)
			{
				await Task.Run(() =>
				{
					     CreatToolbarButton();
				});
				
			}
			else
			{
				await Task.Run(() =>
				{
					RemoveToolbarButton();
					

				});

			}

			IsBusy = false;
        }

		private  void NotesMenu_Clicked(object sender, EventArgs e)
        {
			var page = CurrentPage as ICommonView;
			var menuItem = sender as ToolbarItem;
			var noteItem = menuItem.BindingContext as SelectionItemModel;
            page.PopupNotesPage(noteItem.ItemValue);

		}

		private void CreatToolbarButton()
		{
			Device.BeginInvokeOnMainThread(() =>
			{

				// Matching on the text keeps at most one "New" button, however often the tabs
				// change.
				if (this.ToolbarItems.Where(u => u.Text == "New").Count() == 0)
				{
					var newButton = new ToolbarItem
					{
						Text = "New",
						Order = ToolbarItemOrder.Primary,
					};
					newButton.Clicked += NewButtonClicked;
					ToolbarItems.Add(newButton);
				}



			});
		}
		private void RemoveToolbarButton()
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				if(Device.RuntimePlatform == Device.iOS)
                {
					// On iOS everything except the "Notes" item is removed, including "New".
					var removeitems = this.ToolbarItems.Where(u => u.Text != "Notes").ToList();
					foreach (var removeitem in removeitems)
					{
						this.ToolbarItems.Remove(removeitem);
					}
				}else
                {
					// Elsewhere only Primary and Default items go, so the Secondary note-type
					// items stay and the Primary "New" button is removed.
					var removeitems = this.ToolbarItems.Where(u => u.Order == ToolbarItemOrder.Primary || u.Order == ToolbarItemOrder.Default ).ToList();
					foreach (var removeitem in removeitems)
					{
						this.ToolbarItems.Remove(removeitem);
					}
				}

				
			});
		}
		protected override  async void OnAppearing()
		{
			var client = BindingContext as Av_Client;
			if (client != null)
			{
				this.Title = $"{client.FullName}";
			}
			// Runs on every appearance, but InitializeTabs adds tabs only while the page has none.
			await Task.Run(() =>
			{ InitializeTabs(); });
			
		}

		public void InitializeTabs()
        {
			// The count is read on the calling thread before the work is posted to the main
			// thread.
			var childCount = this.Children.Count;
			Device.BeginInvokeOnMainThread(() =>
			{

				// Prevents duplicate tabs when the page reappears.
				if (childCount <= 0)
				{


					// The order of the Add calls is the tab order, and every tab receives the same
					// client.
					var clientInfoView = new ClientInfoView(m_client);
					this.Children.Add(clientInfoView);
					
					
					var preAntenatalView = new PreAntenatalView(m_client);

					this.Children.Add(preAntenatalView);

					var prePostnatalView = new PrePostnatalView(m_client);
					this.Children.Add(prePostnatalView);
					var preLabScan = new PreLabScan(m_client);
					this.Children.Add(preLabScan);

					var preEdsView = new PreEdsView(m_client);
					this.Children.Add(preEdsView);


					var serologyListView = new SerologyListView(m_client);
					this.Children.Add(serologyListView);



					var preBabyView = new PreBabyView(m_client);
					this.Children.Add(preBabyView);



					var testResultView = new PreTestResultView(m_client);
					this.Children.Add(testResultView);

					var notesView = new NotesView(m_client);
					this.Children.Add(notesView);

					var carePlansView = new CarePlansView(m_client);
					this.Children.Add(carePlansView);

					var obHistoryView = new ObHistoryView(m_client);
					this.Children.Add(obHistoryView);

					var attachmentsList = new AttachmentsList(m_client);
					this.Children.Add(attachmentsList);

				}




			});
		}
	
		private void NewButtonClicked(object sender, EventArgs e)
		{
			var page = CurrentPage as ICommonView;
			// Create support is checked again because the current tab may have changed since the
			// button was added.
			if (null != page && page.IsCreateSupported)
			{
				page.PopupCreatePage();
			}
		}

    }
}
