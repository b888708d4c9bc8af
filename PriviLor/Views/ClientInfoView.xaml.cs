/*
 * Shows the first tab of a client record. It binds the client's details, lets the user take or
 * delete a profile photo, dials a tapped phone number after confirmation, and shows the first
 * stored notification. The client is either passed in or loaded from local storage. If loading
 * fails, local data is wiped and the app returns to the login page. When the page appears it
 * decides from the photo's file name which photo control is visible. It may also pop up the
 * notification, record it as read locally and report that to the server. As an ICommonView it
 * offers no create page and opens ComposeNotes for notes.
 */
using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.Helpers;
using PriviLor.Interface;
using PriviLor.Pages;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using PriviLor.WebServices;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;

using Xamarin.Forms;
namespace PriviLor.Views
{
    public partial class ClientInfoView : ContentPage, ICommonView
    {
        /// <summary>
        /// Becomes the BindingContext in OnAppearing, so the photo handlers read the client from
        /// BindingContext rather than from this field.
        /// </summary>
        private Av_Client m_client;
        public ClientInfoView(Av_Client client)
        {
            InitializeComponent();
            m_client = client;
            Icon = ExpectConstants.Icons.PageMenu;

            var menuItem = new ToolbarItem
            {
                IconImageSource = ExpectConstants.Icons.InfoIcon
            };
            menuItem.Clicked += ToolbarItem_Clicked;
            this.ToolbarItems.Add(menuItem);

        }
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {

            // Only the first stored notification is read, and nothing happens when there is none;
            // its message is shown as stored, without the "</P>" replacement done in OnAppearing.
            NotificationAccess notificationAccess = new NotificationAccess();
            var notification = notificationAccess.GetFirstNotification();
            if (notification != null)
            {
                showInfoDetails(notification.Message);
            }




        }
        private async void showInfoDetails(string message)
        {
            // The info page is pushed with animation onto the tab's navigation stack.
            var infoPage = new InfoDetailsView(message);
            await Navigation.PushAsync(infoPage, true);

        }
        public ClientInfoView()
        {
            try
            {
                InitializeComponent();

                // Any exception from this point through the toolbar setup takes the recovery path
                // below.
                m_client = new LibraryAccess().GetFirstClient();

                Icon = ExpectConstants.Icons.PageMenu;

                var menuItem = new ToolbarItem
                {
                    IconImageSource = ExpectConstants.Icons.InfoIcon
                };
                menuItem.Clicked += ToolbarItem_Clicked;
                this.ToolbarItems.Add(menuItem);
            }
            catch (Exception)
            {
                // Dropping the local tables and emptying GeneralSettings also empties the token
                // that OnAppearing reads; the main page is then swapped for LoginPage on the main
                // thread.
                AccessBase accessBase = new AccessBase();
                accessBase.DropTables();
                Settings.GeneralSettings = "";

                Device.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.MainPage = new LoginPage();
                    Navigation.PopAsync().ConfigureAwait(false);

                });

            }

        }
        /// <summary>
        /// Set per page instance, so an AlwaysShow notification pops up once per instance rather
        /// than on every appearance.
        /// </summary>
        private bool notifShow = false;
       
        protected override void OnAppearing()
        {
            BindingContext = m_client;
            // Only one control is hidden here and the other keeps its current visibility; the
            // "Profile.jpg" suffix is the file name TakePhotoAsync gives a stored photo.
            if (m_client.WomanImage.File.EndsWith("Profile.jpg"))
            {
                takePhoto.IsVisible = false;

            }
            else
            {

                deletePhoto.IsVisible = false;

            }

            // The count check keeps a single tap recognizer across repeated appearances.
            if (takePhoto.GestureRecognizers.Count == 0)
            {
                takePhoto.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(() => ItemNewClicked())
                });
            }

            if (deletePhoto.GestureRecognizers.Count == 0)
            {
                deletePhoto.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(() => DeletePhotoClicked())
                });
            }
            NotificationAccess notificationAccess = new NotificationAccess();

            var notification = notificationAccess.GetFirstNotification();
            if (notification != null)
            {
                // An AlwaysShow notification is shown without updating its read time.
                if (notification.AlwaysShow && !notifShow)
                {
                    string message = notification.Message.Replace("</P>",System.Environment.NewLine);
                    showInfoDetails(message);
                    notifShow = true;
                }
                else if (notification.Created > notification.ClientReadTime || notification.ClientReadTime == null)
                {
                    // Shown when it was never read (null read time) or was created after the last
                    // read.
                    string message = notification.Message.Replace("</P>", System.Environment.NewLine);
                    showInfoDetails(message);

                    // Stamping the read time means the next appearance skips it until a newer
                    // notification arrives; the local update is not awaited.
                    notification.ClientReadTime = DateTime.Now;
                    notificationAccess.UpdateLocalItemAsync<Av_Notification>(notification);

                    try {

                        // A failure in reading the token or in the server call is swallowed, so
                        // the local read time stands even if the server was not told.
                        AuthToken token = JsonConvert.DeserializeObject<AuthToken>(Settings.GeneralSettings);
                        var service = new LibraryService(token);
                        service.UpdateNotificationRead();
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Permission is requested only if camera or storage is missing, and both must end up
        /// granted before the camera opens.
        /// </summary>
        public async void ItemNewClicked()
        {
            var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            if (cameraStatus != PermissionStatus.Granted || storageStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera, Permission.Storage });
                cameraStatus = results[Permission.Camera];
                storageStatus = results[Permission.Storage];
            }

            if (cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted)
            {
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    // The alert is not awaited and the method returns without taking a photo.
                    DisplayAlert("No Camera", ":( No camera available.", "OK"); return;
                }


                // A client with ClientID 12 and MidwifeID 3 gets "Profile.jpg" in directory
                // "12_3", which is the name the "Profile.jpg" checks rely on.
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Name = $"Profile.jpg",
                    Directory = $"{m_client.ClientID}_{m_client.MidwifeID}",
                    AllowCropping = true,
                    PhotoSize = PhotoSize.Medium,
                    RotateImage = false,
                    SaveToAlbum = false
                });

                // The result is null when no photo was taken.
                if (file != null)
                {
                    // The image is reloaded through the platform service by client and midwife IDs
                    // rather than from file.Path, and the controls swap to offer deletion.
                    DependencyService.Get<ISaveAndLoad>().SaveClientImageFile(file.Path);



                    var client = BindingContext as Av_Client;
                    if (client != null)
                    {
                        client.WomanImage = new FileImageSource { File = DependencyService.Get<ISaveAndLoad>().LoadClientImageFile(client.ClientID, client.MidwifeID) };
                        deletePhoto.IsVisible = true;
                         takePhoto.IsVisible = false;
                    }

                }


            }
            else
            {
                await DisplayAlert("Error", "Photo option not available", "Cancel");
            }


        }
        public async void DeletePhotoClicked()
        {
            var client = BindingContext as Av_Client;
            if (client != null)
            {
                // Deletion happens only when the current image is a stored Profile.jpg.
                if (client.WomanImage.File.EndsWith("Profile.jpg"))
                {
                    DependencyService.Get<ISaveAndLoad>().DeleteFile(client.WomanImage.File);
                    // The image now shows no file, as for a client who never took a photo.
                    client.WomanImage = new FileImageSource { File = DependencyService.Get<ISaveAndLoad>().LoadClientImageFile(client.ClientID, client.MidwifeID) };
                    deletePhoto.IsVisible = false;
                    takePhoto.IsVisible = true;
                }
            }
        }
        public async void OnPhoneTapped(object sender, EventArgs e)
        {
            var phoneLabel = sender as Label;

            // The sender is taken as the tapped Label, and an empty number shows no prompt.
            if (!string.IsNullOrEmpty(phoneLabel.Text))
            {

                bool canStart = await DisplayAlert("Dial a Number", "Call " + phoneLabel.Text + "?", "Yes", "No");
                if (canStart)
                {
                    var dialer = DependencyService.Get<IDialer>();
                    // Without a registered dialer service the confirmed call does nothing.
                    if (dialer != null)
                        dialer.Dial(phoneLabel.Text);
                }


            }
        }

        /// <summary>
        /// Empty because IsCreateSupported is false, so the parent never adds "New" for this tab
        /// and NewButtonClicked never calls it.
        /// </summary>
        public void PopupCreatePage()
        {
            
        }

        public void PopupNotesPage(int noteType)
        {
            var notesPage = new ComposeNotes(m_client, noteType);
            // The push is not awaited, and the compose page receives this tab's client with the
            // chosen note type.
            this.Navigation.PushAsync(notesPage);
        }

        public bool IsCreateSupported { get { return false; } }
   
    }
}
