/*
 * Shows the client list, either flat with a search bar or grouped, and sends taps to the detail,
 * compose and delete actions. Each appearance rebuilds a HomeViewModel through LoadViewModel,
 * which sets the list's ItemsSource on the main thread according to m_isSimpleView.
 * SwitchButtonClicked flips that flag, and SearchBarTextChanged replaces the source with a
 * filtered copy of m_model.Clients. The new and edit buttons push a ComposeClientView and
 * subscribe to its ClientUpdated message, so a save there reloads the model; the subscription is
 * dropped when that page disappears. Deleting removes the client from local storage, then from
 * each in-memory collection the list may be showing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.Helpers;
using PriviLor.Interface;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using PriviLor.ViewModels;
using PriviLor.WebServices;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientsListView : ContentPage
    {
        /// <summary>
        /// True shows the flat, searchable m_model.Clients; false shows m_model.GroupedClients with
        /// grouping on and the search bar hidden. The flag outlives reloads, so LoadViewModel
        /// reapplies whichever mode the user last picked.
        /// </summary>
        private bool m_isSimpleView = true;
        /// <summary>
        /// Replaced by a fresh HomeViewModel on every load; each handler reads whichever instance
        /// is current at the time it runs.
        /// </summary>
        private HomeViewModel m_model;

        public ClientsListView()
        {
            InitializeComponent();
            this.Icon = PriviLor.Shared.ExpectConstants.Icons.PageMenu;
            // The handler is attached once per page instance, while OnAppearing is an override, so
            // each appearance causes two loads: a synchronous one without event wiring and a
            // background one that also wires the list and search bar.
            this.Appearing += ClientsListView_Appearing;
        }

        protected override void OnAppearing()
        {
            LoadViewModel();
            base.OnAppearing();
        }

        private async void ClientsListView_Appearing(object sender, EventArgs e)
        {
            // The view model is built on a pool thread here; LoadViewModel still posts its UI
            // changes to the main thread itself.
            await Task.Run(() => LoadViewModel(true));
        }

        private void LoadViewModel(bool initEvents = false)
        {
            // Built on the calling thread: the UI thread from OnAppearing, and a pool thread from
            // the Appearing handler and from HandleClientUpdated.
            m_model = new HomeViewModel();

            Device.BeginInvokeOnMainThread(() =>
            {
                // A reload always shows the full, unfiltered list, whatever text is in the search
                // bar; the mode check below may then replace it with the grouped source.
                this.lv_Clients.ItemsSource = m_model.Clients;
                this.IsBusy = false;

                if (initEvents)
                {
                    // This runs on every call with initEvents set, and each appearance makes such
                    // a call, so the handlers are detached first: a duplicate subscription would
                    // open the details page twice for one tap.
                    this.lv_Clients.ItemSelected -= Lv_Clients_ItemSelected;
                    this.lv_Clients.ItemSelected += Lv_Clients_ItemSelected;
                    this.tb_ClientSearch.TextChanged -= SearchBarTextChanged;
                    this.tb_ClientSearch.TextChanged += SearchBarTextChanged;
                }

                if (m_model != null)
                {
                    // Same switch as in SwitchButtonClicked, repeated so that a reload keeps the
                    // flat or grouped layout the user chose.
                    if (m_isSimpleView)
                    {
                        SwitchGroup.Icon = PriviLor.Shared.ExpectConstants.Icons.GroupIcon;
                        this.lv_Clients.IsGroupingEnabled = false;
                        this.lv_Clients.ItemsSource = m_model.Clients;
                    }
                    else
                    {
                        SwitchGroup.Icon = PriviLor.Shared.ExpectConstants.Icons.UngroupIcon;
                        this.lv_Clients.ItemsSource = m_model.GroupedClients;
                        this.lv_Clients.IsGroupingEnabled = true;
                    }
                }
            });
        }

        private async void Lv_Clients_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null further down raises ItemSelected again with nothing
            // selected; this check stops that second event from opening another details page.
            if (m_model != null && this.lv_Clients.SelectedItem != null)
            {
                ClientDetailsView clientView = new ClientDetailsView();
                // The details page binds directly to the tapped client; an item that isn't an
                // Av_Client leaves its context null.
                clientView.BindingContext = e.SelectedItem as PriviLor.ServiceModels.Av_Client;
                clientView.AddNotesToolBarItems();

                await this.Navigation.PushAsync(clientView);

                // Clearing the selection after navigation lets the same row be tapped again later.
                this.lv_Clients.SelectedItem = null;
            }
        }

        void SwitchButtonClicked(object sender, EventArgs e)
        {
            // Only flat mode shows the search bar. Its text is kept, but switching back to flat
            // mode shows the full Clients list rather than the earlier filtered result.
            m_isSimpleView = !m_isSimpleView;
            this.tb_ClientSearch.IsVisible = m_isSimpleView;

            if (m_model != null)
            {
                if (m_isSimpleView)
                {
                    SwitchGroup.Icon = PriviLor.Shared.ExpectConstants.Icons.GroupIcon;
                    this.lv_Clients.IsGroupingEnabled = false;
                    this.lv_Clients.ItemsSource = m_model.Clients;
                }
                else
                {
                    SwitchGroup.Icon = PriviLor.Shared.ExpectConstants.Icons.UngroupIcon;
                    this.lv_Clients.ItemsSource = m_model.GroupedClients;
                    this.lv_Clients.IsGroupingEnabled = true;
                }
            }
        }

        void SearchButtonPressed(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Search clients for name, EDD, NHI number, gestation, phone or Medicare number
        /// that may contain the sub string typed
        /// </summary>
        async void SearchBarTextChanged(object sender, TextChangedEventArgs e)
        {
            // The pool thread only posts the work back, so the filtering itself runs on the main
            // thread against m_model.Clients.
            await Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (m_model != null)
                    {
                        //filter clients based on the typed text
                        var text = e.NewTextValue;

                        //show all clients by default if there is nothing typed
                        if (String.IsNullOrEmpty(text))
                        {
                            this.lv_Clients.ItemsSource = m_model.Clients;
                        }
                        else
                        {
                            //if there is something typed,
                            //search the client fields for a match
                            ObservableCollection<Av_Client> filteredItems = new ObservableCollection<Av_Client>();

                            // Both sides are lower-cased, which makes the match case-insensitive:
                            // "SMI" becomes "smi" and matches a surname "Smith" or any other
                            // listed field containing those letters. Null or empty fields are
                            // skipped.
                            text = text.ToLower();

                            // Each client is tested once, so it appears once even if several
                            // fields match. The result is a new collection apart from
                            // m_model.Clients, which is why DeleteButton_Clicked also removes a
                            // deleted client from the current ItemsSource.
                            foreach (Av_Client p in m_model.Clients.Where(p =>
                                (!String.IsNullOrEmpty(p.FirstName) && p.FirstName.ToLower().Contains(text))
                                || (!String.IsNullOrEmpty(p.Surname) && p.Surname.ToLower().Contains(text))
                                || (!String.IsNullOrEmpty(p.AgreedEDD) && p.AgreedEDD.ToLower().Contains(text))
                                || (!String.IsNullOrEmpty(p.NHINumber) && p.NHINumber.ToLower().Contains(text))
                                || (!String.IsNullOrEmpty(p.GestationBabyWeeks) && p.GestationBabyWeeks.ToLower().Contains(text))
                                || (!String.IsNullOrEmpty(p.Mobile) && p.Mobile.ToLower().Contains(text))
                                || (!String.IsNullOrEmpty(p.PhoneHm) && p.PhoneHm.ToLower().Contains(text))
                                || (!String.IsNullOrEmpty(p.MedicareNo) && p.MedicareNo.ToLower().Contains(text))
                                ).ToList())
                                {
                                    filteredItems.Add(p);
                                }

                            //Finally, populate the found records
                            this.lv_Clients.ItemsSource = filteredItems;
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Runs when a compose page opened by newButton_Clicked or EditButton_Clicked goes away: it
        /// detaches itself and drops that page's ClientUpdated subscription, so each compose page's
        /// subscription ends when it disappears.
        /// </summary>
        private void Page_Disappearing(object sender, EventArgs e)
        {
            (sender as ComposeClientView).Disappearing -= Page_Disappearing;

            MessagingCenter.Unsubscribe<ComposeClientView>(sender as ComposeClientView, Messages.ClientUpdated);
        }

        private void newButton_Clicked(object sender, EventArgs e)
        {
            // The compose page gets null here, where EditButton_Clicked passes the client's RowId.
            Page clientEntryView = new ComposeClientView(null);
            clientEntryView.Disappearing += Page_Disappearing;

            // The compose page itself is the subscriber and no source filter is given, so while
            // this lasts a ClientUpdated message from any ComposeClientView reloads the list.
            MessagingCenter.Subscribe<ComposeClientView>(clientEntryView, Messages.ClientUpdated,
                (composeClientView) => HandleClientUpdated(composeClientView));

            // Both handlers are attached before the push, so none of the compose page's events
            // happen before they are in place.
            this.Navigation.PushAsync(clientEntryView);
        }

        private async void EditButton_Clicked(object sender, EventArgs e)
        {
            // The row's client comes from the button's binding context; anything else yields null
            // and the tap does nothing.
            Av_Client client = (sender as Button).BindingContext as Av_Client;
            if (client != null)
            {
                Page clientEntryView = new ComposeClientView(client.RowId);

                MessagingCenter.Subscribe<ComposeClientView>(clientEntryView, Messages.ClientUpdated,
                    (composeClientView) => HandleClientUpdated(composeClientView));

                clientEntryView.Disappearing += Page_Disappearing;
                await this.Navigation.PushAsync(clientEntryView);
            }
        }

        async void HandleClientUpdated(ComposeClientView composeClientView)
        {
            // The page is hidden and marked busy while the model is rebuilt off the UI thread. The
            // awaited task ends once the model is built and the list update is queued, and that
            // queued update also clears IsBusy.
            this.IsBusy = true;
            this.IsVisible = false;

            await Task.Run(() =>
            {
                LoadViewModel();
            });

            this.IsVisible = true;
            this.IsBusy = false;
        }

        async void DeleteButton_Clicked(object sender, EventArgs e)
        {
            // Nothing is deleted or changed unless the user confirms.
            if (await this.DisplayAlert("Warning", "Delete this client?", "OK", "Cancel"))
            {
                try
                {
                    Av_Client client = (sender as Button).BindingContext as Av_Client;
                    if (client != null)
                    {
                        ClientAccess clientAccess = new ClientAccess();
                        // The in-memory collections change only when storage reports at least one
                        // deleted row; a result of zero leaves the list as it was.
                        if (clientAccess.DeleteLocalItem<Av_Client>(client.RowId) > 0)
                        {
                            // In flat mode the list's source is this same collection, so the
                            // second Remove below finds nothing and has no effect.
                            if (m_model.Clients.Contains(client))
                            {
                                m_model.Clients.Remove(client);
                            }
                            // A search result is a separate collection, so the client leaves it too.
                            (this.lv_Clients.ItemsSource as ObservableCollection<Av_Client>)?.Remove(client);

                            // The client leaves its group; the group itself goes once it is empty.
                            var groupView = m_model.GroupedClients.Where(u => u.GroupedItems != null && u.GroupedItems.Contains(client)).FirstOrDefault();
                            // Only the first group holding the client is changed, and a group left
                            // empty is taken out of GroupedClients so it is no longer listed.
                            if (groupView != null)
                            {
                                groupView.Remove(client);
                                if (groupView.Count == 0)
                                    m_model.GroupedClients.Remove(groupView);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors from storage or the collections are shown with their message, and the
                    // list keeps whatever state it had reached.
                    await this.DisplayAlert("Error", "Failed to delete client. " + ex.Message, "OK");
                }
            }
        }

        private void ViewCell_BindingContextChanged(object sender, EventArgs e)
        {
            ViewCell cell = sender as ViewCell;

            // Cells bound to a client with Local set lose all their context actions.
            if (cell.BindingContext != null
                && cell.BindingContext is Av_Client
                && (cell.BindingContext as Av_Client).Local
                )
            {
                cell.ContextActions.Clear();
            }
        }
    }
}
