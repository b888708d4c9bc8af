/*
 * Shows one client's antenatal visits in an item view and lets the user create, edit or delete
 * visits that were created locally. Each time the page appears, InitializeItemViews rebuilds the
 * view model on a worker thread and posts the binding to the main thread. The binding either
 * selects the first visit or shows the empty message. Selecting a visit shows a cached Edit/Delete
 * toolbar pair or an empty toolbar, and those buttons act on whichever visit is current.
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
    public partial class PreAntenatalView : ContentPage, ICommonView
    {
        Av_Client m_client;
        /// <summary>
        /// Created on the first local selection and reused afterwards, so each button keeps a
        /// single Clicked handler instead of gaining one on every selection change.
        /// </summary>
        List<ToolbarItem> m_toolbarItems;
        /// <summary>
        /// Replaced on every reload; the delete and disappearing handlers read the list from
        /// whichever model InitializeItemViews built last.
        /// </summary>
        AntenatalViewModel model;

        public PreAntenatalView(Av_Client client)
        {
            InitializeComponent();
            m_client = client;
            Icon = ExpectConstants.Icons.AntenatalIcon;
            // Attached here rather than in OnAppearing, so the handler is hooked only once however
            // often the page reappears.
            AntenatalItems.CurrentItemChanged += AntenatalItems_ItemSelected;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Cleared inside the main-thread callback in InitializeItemViews, so the busy state
            // lasts until the list is bound.
            IsBusy = true;
            // Runs on every appearance, so returning from the create or edit page reloads the list
            // from storage.
            await System.Threading.Tasks.Task.Run(() =>
            {
                InitializeItemViews();
            });
        }

        void AntenatalItems_ItemSelected(object sender, CurrentItemChangedEventArgs e)
        {
            // A null or non-visit current item, for example after the list becomes empty, leaves
            // no toolbar items.
            if (e.CurrentItem != null && e.CurrentItem.GetType().Equals(typeof(Av_Antenatal)))
            {
                //Editing and deleting are available for only local created items.
                if((e.CurrentItem as Av_Antenatal).Local)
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
                        // Clearing before re-adding keeps the cached pair from being listed twice
                        // when one local visit follows another.
                        ToolbarItems.Clear();
                        foreach (var toolbarItem in m_toolbarItems)
                        {
                            ToolbarItems.Add(toolbarItem);
                        }
                    }
                }
                else
                {
                    // Visits that are not local came from synchronisation, so they get neither
                    // Edit nor Delete.
                    ToolbarItems.Clear();
                }
            }
            else
            {
                ToolbarItems.Clear();
            }
        }

        void ItemEditClicked(object sender, EventArgs e)
        {
            Av_Antenatal antenatal = (AntenatalItems.CurrentItem as Av_Antenatal);
            if (antenatal != null)
            {
                // Passing the RowId opens the create page for that existing visit.
                var pageToOpen = new CreateAntenatalView(m_client, antenatal.RowId);
                pageToOpen.Disappearing += Page_Disappearing;
                Navigation.PushAsync(pageToOpen);
            }
        }

        async void ItemDeleteClicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Warning", "Delete visit?", "OK", "Cancel"))
            {
                Av_Antenatal antenatal = (AntenatalItems.CurrentItem as Av_Antenatal);
                if(antenatal.Local)
                {
                    AntenatalAccess access = new AntenatalAccess();
                    access.DeleteLocalItem<Av_Antenatal>(antenatal.RowId);
                    // Here the call runs on the main thread, so the model is replaced
                    // synchronously before the count check below; only the binding is posted.
                    InitializeItemViews();
                }
                else
                    await DisplayAlert("Warning", "Synchronised visit can't be deleted.", "OK");
                // Reached in both branches, so the empty message is re-checked even when a
                // synchronised visit was refused.
                if(model.Antenatals.Count==0)
                {
                    ReverseVisibility(true);
                }
            }
        }

        void InitializeItemViews()
        {
            model = new AntenatalViewModel(m_client.ClientID);
            IAppSettings appSettings = DependencyService.Get<IAppSettings>();
            foreach(var antenatal in model.Antenatals)
            {
                // Both flags come from one setting, so each visit has exactly one of IsAU and IsNZ
                // set.
                antenatal.IsAU = appSettings.IsAustralia;
                antenatal.IsNZ = !appSettings.IsAustralia;
            }
            //if we restored data from cloud this method is called on different thread, 
            //It raise System.InvalidOperationException("Changing the properties of an item that is visible is not supported");
            //Thats why we use this beginInvokeOnMainThread method.
            Device.BeginInvokeOnMainThread(() =>
            {
                AntenatalItems.ItemsSource = model.Antenatals;
                // Making the first visit current fires AntenatalItems_ItemSelected, which sets up
                // the toolbar.
                if (model.Antenatals.Count() > 0)
                {
                    ReverseVisibility(false);
                    AntenatalItems.CurrentItem = model.Antenatals[0];
                }
                else
                    ReverseVisibility(true);
                IsBusy = false;
            });
        }

        void Page_Disappearing(object sender, EventArgs e)
        {
            CreateAntenatalView page = (sender as CreateAntenatalView);
            // Unhooked so the handler runs once per pushed page.
            page.Disappearing -= Page_Disappearing;
            // Only hides the empty message; the list itself is reloaded by OnAppearing.
            if(model.Antenatals.Count > 0 && nothingMessage.IsVisible)
            ReverseVisibility(false);
        }

        void ReverseVisibility(bool visible)
        {
            // The argument is assigned as given: true shows the empty message and false hides it.
            nothingMessage.IsVisible = visible;
        }

        #region ICommonViewImplementation

        public bool IsCreateSupported { get { return true; } }

        public void PopupCreatePage()
        {
            CreateAntenatalView pageToOpen = new CreateAntenatalView(m_client);
            pageToOpen.Disappearing += Page_Disappearing;
            Navigation.PushAsync(pageToOpen);
        }

        public void PopupNotesPage(int noteType)
        {
            var newNote = new ComposeNotes(m_client, noteType);
            Navigation.PushAsync(newNote);
        }

        public void OnTapGestureRecognizerTapped(object sender, EventArgs e)
        {
            // A null tap parameter shows nothing; otherwise its text appears in full in an alert.
            var tappedParam = (e as TappedEventArgs).Parameter;
            if (tappedParam != null)
                DisplayAlert("Full Comments", tappedParam.ToString(), "OK");
        }

        #endregion
    }
}
