/*
 * Shows one client's Eds records in an item view, reloads them every time the page appears, and
 * lets locally created records be edited or deleted. The view model is built on a worker thread
 * and the binding is posted to the main thread. There, an empty list also shows the empty message
 * and a New toolbar item. Selecting a local record rebuilds the Edit/Delete buttons from scratch.
 * Create and edit both open CreateEdsView, and the next OnAppearing refreshes the list.
 */
using PriviLor.ServiceModels;
using PriviLor.Shared;
using PriviLor.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviLor.DataAccess;

namespace PriviLor.Views
{
    public partial class PreEdsView : ContentPage, ICommonView
    {
        Av_Client m_client;
        List<ToolbarItem> m_toolbarItems;
        /// <summary>
        /// Replaced by each InitializeItemViews call; Page_Disappearing reads its Edss list.
        /// </summary>
        EdsViewModel model;

        public PreEdsView(Av_Client client)
        {
            InitializeComponent();
            m_client = client;
            Icon = ExpectConstants.Icons.EdsIcon;
            EdsItems.CurrentItemChanged += EdsItems_ItemSelected;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Cleared at the end of the main-thread callback in InitializeItemViews.
            IsBusy = true;
            await System.Threading.Tasks.Task.Run(() =>
            {
                InitializeItemViews();
            });
        }

        void EdsItems_ItemSelected(object sender, CurrentItemChangedEventArgs e)
        {
            if (e.CurrentItem != null && e.CurrentItem.GetType().Equals(typeof(Av_Eds)))
            {
                //Editing and deleting are available for only local created items.
                if((e.CurrentItem as Av_Eds).Local)
                {
                    // New buttons are created on every local selection; clearing first leaves only
                    // the current pair and drops any New item.
                    ToolbarItems.Clear();
                    ToolbarItem editItem = new ToolbarItem
                    {
                        Text = "Edit",
                        Order = ToolbarItemOrder.Primary
                    };
                    editItem.Clicked += ItemEditClicked;
                    ToolbarItems.Add(editItem);

                    ToolbarItem deleteItem = new ToolbarItem
                    {
                        Text = "Delete",
                        Order = ToolbarItemOrder.Primary
                    };
                    deleteItem.Clicked += ItemDeleteClicked;
                    ToolbarItems.Add(deleteItem);
                }
                else
                    ToolbarItems.Clear();
            }
            else
                ToolbarItems.Clear();
        }

        void ItemEditClicked(object sender, EventArgs e)
        {
            Av_Eds eds = (EdsItems.CurrentItem as Av_Eds);
            if (eds != null)
            {
                var pageToOpen = new CreateEdsView(m_client, eds.RowId);
                pageToOpen.Disappearing += Page_Disappearing;
                Navigation.PushAsync(pageToOpen);
            }
        }

        /// <summary>
        /// Handler for the New toolbar item that is added when the list is empty.
        /// </summary>
        void ItemNewClicked(object sender, EventArgs e)
        {
            var pageToOpen = new CreateEdsView(m_client);
            pageToOpen.Disappearing += Page_Disappearing;
            Navigation.PushAsync(pageToOpen);
        }

        async void ItemDeleteClicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Warning", "Delete eds?", "OK", "Cancel"))
            {
                Av_Eds eds = (EdsItems.CurrentItem as Av_Eds);
                if (eds.Local)
                {
                    EdsAccess access = new EdsAccess();
                    // The result of DeleteLocalItem is not read; the list is rebuilt from storage
                    // either way.
                    access.DeleteLocalItem<Av_Eds>(eds.RowId);
                    InitializeItemViews();
                }
                else
                    await DisplayAlert("Warning", "Synchronised eds can't be deleted.", "OK");
            }
        }

        void InitializeItemViews()
        {
            // Built on the calling thread: the worker thread when called from OnAppearing, or the
            // main thread after a delete.
            model = new EdsViewModel(m_client.ClientID);
            //if we restored data from cloud this method is called on different thread, 
            //It raise System.InvalidOperationException("Changing the properties of an item that is visible is not supported");
            //Thats why we use this beginInvokeOnMainThread method.
            Device.BeginInvokeOnMainThread(() =>
            {
                EdsItems.ItemsSource = model.Edss;
                if (model.Edss.Count() > 0)
                {
                    ReverseVisibility(false);
                    // Setting the current item fires EdsItems_ItemSelected, which replaces the
                    // toolbar.
                    EdsItems.CurrentItem = model.Edss[0];
                }
                else
                {
                    ReverseVisibility(true);
                    // With no records there is nothing to edit, so the toolbar offers only New.
                    ToolbarItems.Clear();
                    ToolbarItem addNewItem = new ToolbarItem
                    {
                        Text = "New",
                        Order = ToolbarItemOrder.Primary
                    };
                    addNewItem.Clicked += ItemNewClicked;
                    ToolbarItems.Add(addNewItem);
                }
                if(Device.RuntimePlatform == Device.iOS)
                    layoutStack.Margin = new Thickness(0,ExpectConstants.ViewTopMarginOniOS,0,0);
                IsBusy = false;
            });
        }

        void Page_Disappearing(object sender, EventArgs e)
        {
            CreateEdsView page = (sender as CreateEdsView);
            page.Disappearing -= Page_Disappearing;
            // Only hides the empty message; the list reload happens in OnAppearing.
            if (model.Edss.Count > 0 && nothingMessage.IsVisible)
                ReverseVisibility(false);
        }

        void ReverseVisibility(bool visible)
        {
            nothingMessage.IsVisible = visible;
            // On iOS, newButton follows the empty message and shows only when there are no
            // records.
            if(Device.RuntimePlatform == Device.iOS)
                newButton.IsVisible = visible;
        }

        #region ICommonViewImplementation

        /// <summary>
        /// Reports false to the host, although PopupCreatePage still opens a blank CreateEdsView
        /// when it is called.
        /// </summary>
        public bool IsCreateSupported { get { return false; } }

        public void PopupCreatePage()
        {
            CreateEdsView pageToOpen = new CreateEdsView(m_client);
            pageToOpen.Disappearing += Page_Disappearing;
            Navigation.PushAsync(pageToOpen);
        }

        public void PopupNotesPage(int noteType)
        {
            var newNote = new ComposeNotes(m_client, noteType);
            Navigation.PushAsync(newNote);
        }

        #endregion
    }
}
