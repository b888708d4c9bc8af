/*
 * Hosts a master-detail shell whose menu list swaps the detail area among client views, each
 * wrapped in a navigation page that gets the shared style. Selecting a menu item loads the first
 * stored client, builds the matching view, restyles the detail, clears the selection and closes
 * the menu. The sync item runs a fixed series of downloads instead, when a network connection is
 * reported, and then shows the client info view. OnAppearing applies the same style, bar color and
 * menu icon to whatever detail is current.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviLor.Views;
using PriviLor.ClientModels;
using PriviLor.Helpers;
using PriviLor.Shared;
using PriviLor.DataAccess;
using PriviLor.WebServices;
using PriviLor.Interface;
using Newtonsoft.Json;
using PriviLor.ServiceModels;
using Infragistics.XF.Scheduler;

namespace PriviLor.Pages
{
    public partial class MasterPage : MasterDetailPage
    {
        public MasterPage()
        {
            InitializeComponent();
            // Every menu tap, including the null selection raised when the handler clears it, is
            // routed to ListView_ItemSelected.
            menuView.ListView.ItemSelected += ListView_ItemSelected;
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            Detail.Style = new Style(typeof(NavigationPage))
            {
                BaseResourceKey = "NavigationPageStyle"
            };
            // The bar color is applied only when the detail is a navigation page; any other detail
            // keeps just the style.
            if (Detail is NavigationPage)
            {
                (Detail as NavigationPage).BarBackgroundColor = ExpectConstants.EXPECT_BLUE;
            }

            Master.Icon = ExpectConstants.Icons.PageMenu;
        }

        /// <summary>
        /// Reapplies the same menu icon that OnAppearing sets.
        /// </summary>
        void MasterPage_IsPresentedChanged(object sender, EventArgs e)
        {
            Master.Icon = ExpectConstants.Icons.PageMenu;
        }


        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The as-cast yields null for the null selection raised by clearing SelectedItem
            // below, so that second event does nothing and the handler does not loop.
            var item = e.SelectedItem as ExpectMenuItem;
            if (item != null)
            {
                // The client is loaded before the switch, even for the settings, about and sync
                // items that do not use it.
                Av_Client client = new LibraryAccess().GetFirstClient();

                // Ids are compared with int casts of the Pages enum; an id matching no case falls
                // back to the settings view.
                switch (item.Id)
                {
                    case (int)ExpectConstants.Pages.ClientInfoPage:
                        Detail =new NavigationPage(new ClientInfoView(client));
                        break;
                    case (int)ExpectConstants.Pages.AntenatalPage:
                        Detail = new NavigationPage(new AntenatalListView(client));
                        break;
                    case (int)ExpectConstants.Pages.LabPage:
                        Detail = new NavigationPage(new LabScanListView(client));
                        break;
                    case (int)ExpectConstants.Pages.NotesPage:
                        Detail = new NavigationPage(new NotesView(client));
                        break;
                    case (int)ExpectConstants.Pages.PostnatalPage:
                        Detail = new NavigationPage(new PostnatalListView(client));
                        break;
                    case (int)ExpectConstants.Pages.CarePlanPage:
                        Detail = new NavigationPage(new CarePlansView(client));
                        break;
                    case (int)ExpectConstants.Pages.AppointmentsPage:
                        Detail = new NavigationPage(new AppointmentsView(client));
                        break;
                    case (int)ExpectConstants.Pages.SettingsPage:
                        Detail = new NavigationPage(new SettingsView());
                        break;
                    case (int)ExpectConstants.Pages.SyncPage:
                        // Detail is not replaced here; SyncData is not awaited, so control returns
                        // at its first await and the current detail is restyled while the sync
                        // continues.
                        SyncData();
                        break;
                    case (int)ExpectConstants.Pages.AboutPage:
                        Detail = new NavigationPage(new AboutView());
                        break;
                    case (int)ExpectConstants.Pages.AttachmentListPage:
                        Detail = new NavigationPage(new AttachmentsList(client));
                        break;
                    default:
                        Detail = new NavigationPage(new SettingsView());
                        break;
                }

                // Only the style is reapplied to the new detail; the bar color is set in
                // OnAppearing.
                Detail.Style = new Style(typeof(NavigationPage))
                {
                    BaseResourceKey = "NavigationPageStyle"
                };

                // Clearing the selection lets the same item be tapped again.
                menuView.ListView.SelectedItem = null;
                IsPresented = false;
            }
        }

        async void SyncData()
        {
            INetworkConnection networkConnection = DependencyService.Get<INetworkConnection>();
            // The connection state is refreshed before IsConnected is read.
            networkConnection.CheckNetworkConnection();

            if (networkConnection.IsConnected)
            {
                try
                {

                    IsBusy = true;

                    // The auth token is read from the JSON kept in the general settings.
                    AuthToken authToken = JsonConvert.DeserializeObject<AuthToken>(Settings.GeneralSettings);
                    LibraryService libService = new LibraryService(authToken);
                 

                    // Downloads run one at a time in this order; the first failure skips the
                    // remaining downloads and goes to the catch block.
                    await libService.DownloadClientDetail();
                    await libService.DownloadContactsDetail();
                    await libService.DownloadAntenatalDetail();
                    await libService.DownloadNoteDetail();
                    await libService.DownloadPostnatalDetail();
                    await libService.DownloadCareplanDetail();
                    await libService.DownloadAppointmentDetail();
                    await libService.DownloadNotificationDetail();
                    await libService.DownloadAttachment();

                    // Busy is cleared before the alert, which is awaited so the view switch
                    // follows its dismissal.
                    IsBusy = false;

                    await DisplayAlert("Completed", "Sync completed", "OK");

                    // The client is read again so the info view shows the freshly downloaded data.
                    Av_Client client = new LibraryAccess().GetFirstClient();

                    Detail = new NavigationPage(new ClientInfoView(client));
                    Detail.Style = new Style(typeof(NavigationPage))
                    {
                        BaseResourceKey = "NavigationPageStyle"
                    };
                    menuView.ListView.SelectedItem = null;
                    IsPresented = false;
                }
                catch (Exception)
                {
                    // Busy is cleared on failure too, so the indicator does not stay on.
                    IsBusy = false;
                    await DisplayAlert("Error", "Unable to complete sync, please try logout and login again", "OK");
                }

            }
            else
            {
                await DisplayAlert("Warning", "Not connected to internet.Cannot perform sync !", "OK");
                IsBusy = false;
            }
        }
    }
}
