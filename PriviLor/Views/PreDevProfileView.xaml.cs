/*
 * Shows one client's developmental profiles in an item view and keeps that list current in memory
 * instead of reloading it. The list is loaded once, from the constructor. After that,
 * ComposeDevProfile pages report back through Page_Disappearing: a new profile is fetched and
 * inserted at the front, and an edited one is fetched and replaces its old entry. Selecting a
 * locally created profile shows a cached Edit/Delete pair. A delete removes the item from the list
 * only when storage reports that a row was removed.
 */
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using PriviLor.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
    public partial class PreDevProfileView : ContentPage, ICommonView
    {
        Av_Client m_client;
        /// <summary>
        /// Built on the first local selection and reused, so each button keeps one Clicked handler.
        /// </summary>
        List<ToolbarItem> m_toolbarItems;
        DevprofileViewModel model;

        public PreDevProfileView(Av_Client client)
        {
            InitializeComponent();
            m_client = client;
            Icon = ExpectConstants.Icons.DevprofileIcon;
            // Loads only here and never reloads; later changes reach the list through
            // Page_Disappearing.
            InitializeItemViews();
            DevprofileItems.CurrentItemChanged += DevprofileItems_ItemSelected;
        }

        void DevprofileItems_ItemSelected(object sender, CurrentItemChangedEventArgs e)
        {
            {
                // A null or other-typed current item leaves the toolbar empty.
                if (e.CurrentItem != null && e.CurrentItem.GetType().Equals(typeof(Av_DevProfile)))
                {
                    //Editing and deleting are available for only local created items.
                    if ((e.CurrentItem as Av_DevProfile).Local)
                    {
                        if (m_toolbarItems == null)
                        {
                            m_toolbarItems = new List<ToolbarItem>();

                            ToolbarItem editItem = new ToolbarItem
                            {
                                Text = "Edit",
                                Order = ToolbarItemOrder.Primary
                            };
                            editItem.Clicked += ItemEditClicked;
                            m_toolbarItems.Add(editItem);
                            ToolbarItems.Add(editItem);

                            ToolbarItem deleteItem = new ToolbarItem
                            {
                                Text = "Delete",
                                Order = ToolbarItemOrder.Primary
                            };
                            deleteItem.Clicked += ItemDeleteClicked;
                            m_toolbarItems.Add(deleteItem);
                            ToolbarItems.Add(deleteItem);
                        }
                        else
                        {
                            // Clearing before re-adding keeps the cached pair from appearing
                            // twice.
                            ToolbarItems.Clear();
                            foreach (var toolbarItem in m_toolbarItems)
                            {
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
        }

        async void ItemDeleteClicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Warning", "Delete devprofile?", "OK", "Cancel"))
            {
                Av_DevProfile dev = (DevprofileItems.CurrentItem as Av_DevProfile);
                if (dev.Local)
                {
                    DevprofileAccess access = new DevprofileAccess();
                    // The in-memory list changes only when at least one row was deleted; the
                    // Contains check skips an item that is no longer in it.
                    int result = access.DeleteLocalItem<Av_DevProfile>(dev.RowId);
                    if (result > 0)
                    {
                        if (model.Devprofiles.Contains(dev))
                            model.Devprofiles.Remove(dev);
                    }
                }
                else
                    await DisplayAlert("Warning", "Synchronised  profile can't be deleted.", "OK");
                
                // Also reached when a synchronised profile was refused, so the empty message
                // always reflects the current list.
                if(model.Devprofiles.Count==0)
                {
                    ReverseVisibility(true);
                }
            }
        }

        void ItemEditClicked(object sender, EventArgs e)
        {
            Av_DevProfile dev = (DevprofileItems.CurrentItem as Av_DevProfile);
            if (dev != null)
            {
                // Uses the profile's own ClientID and RowId; on close, Page_Disappearing reads
                // whether this page edited the profile.
                var pageToOpen = new ComposeDevProfile(dev.ClientID, dev.RowId);
                pageToOpen.Disappearing += Page_Disappearing;
                Navigation.PushAsync(pageToOpen);
            }
        }

        void InitializeItemViews()
        {
            //if we restored data from cloud this method is called on different thread, 
            //It raise System.InvalidOperationException("Changing the properties of an item that is visible is not supported");
            //Thats why we use this beginInvokeOnMainThread method.
            Device.BeginInvokeOnMainThread(() =>
            {
                model = new DevprofileViewModel(m_client.ClientID);
                DevprofileItems.ItemsSource = model.Devprofiles;
                if (model.Devprofiles.Count() > 0)
                {
                    ReverseVisibility(false);
                    // Making the first profile current fires DevprofileItems_ItemSelected, which
                    // sets up the toolbar.
                    DevprofileItems.CurrentItem = model.Devprofiles[0];
                }
                else
                {
                    ReverseVisibility(true);
                }
            });
        }

        void ReverseVisibility(bool visible)
        {
            nothingMessage.IsVisible = visible;
        }

        #region ICommonViewImplementation

        public bool IsCreateSupported { get { return true; } }

        public void PopupCreatePage()
        {
            ComposeDevProfile pageToOpen = new ComposeDevProfile(m_client.ClientID);
            pageToOpen.Disappearing += Page_Disappearing;
            Navigation.PushAsync(pageToOpen);
        }

        void Page_Disappearing(object sender, EventArgs e)
        {
            ComposeDevProfile page = (sender as ComposeDevProfile);
            // Unhooked first so the handler runs once per pushed page.
            page.Disappearing -= Page_Disappearing;
            if (page.IsNewItemCreated)
            {
                DevprofileAccess access = new DevprofileAccess();
                // The new row is read back by the ID that the compose page reports, then shown
                // first and scrolled to.
                Av_DevProfile newItem = access.GetItem(page.NewItemID);
                model.Devprofiles.Insert(0, newItem);
                DevprofileItems.Position = 0;
            }
            else if (page.IsItemEdited)
            {
                // Finds the edited entry by RowId and puts a fresh copy from storage at the same
                // index; the break leaves the loop at once, so enumeration never continues over
                // the changed collection.
                foreach (var item in model.Devprofiles)
                {
                    if (item.RowId == page.DevProfileRowID.Value)
                    {
                        DevprofileAccess access = new DevprofileAccess();
                        Av_DevProfile newItem = access.GetItem(item.RowId);
                        model.Devprofiles[model.Devprofiles.IndexOf(item)] = newItem;
                        break;
                    }
                }
            }

            // Covers the first profile being created while the empty message was showing.
            if (model.Devprofiles.Count > 0 && nothingMessage.IsVisible)
                ReverseVisibility(false);
        }

        public void PopupNotesPage(int noteType)
        {
            var newNote = new ComposeNotes(m_client, noteType);
            Navigation.PushAsync(newNote);
        }

        #endregion
    }
}
