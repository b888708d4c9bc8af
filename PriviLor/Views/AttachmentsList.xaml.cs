/*
 * Lists a client's attachments, lets the user pick a file and upload it, and opens a detail page
 * when a list item is tapped. The constructor fills the list through LoadViewModel, and the same
 * method runs again after each successful upload to refresh it. Upload starts in PickAndShowFile,
 * which checks the size, asks for confirmation, prompts for a description and date, checks the
 * network and sends the bytes through a shared AttachmentService. IsBusy is set on entry and
 * cleared on every exit path, including errors.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;

using PriviLor.ClientModels;
using PriviLor.Helpers;
using PriviLor.Interface;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using PriviLor.ViewModels;
using PriviLor.WebServices;

namespace PriviLor.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentsList : ContentPage {
        private AttachmentViewModel model;
        private Av_Client m_client;
        /// <summary>
        /// Created on the first upload that reaches the network step, then reused for every later
        /// upload from this page.
        /// </summary>
        private AttachmentService m_service = null;

        /// <summary>
        /// The client must be set before LoadViewModel runs, because that method reads its
        /// ClientID.
        /// </summary>
        public AttachmentsList(Av_Client client) {
            InitializeComponent();

            Icon = ExpectConstants.Icons.PageMenu;
            
            this.m_client = client;

            LoadViewModel();

            lv_Attachments.ItemSelected += Lv_Attachments_ItemSelected;
        }

        /// <summary>
        /// On iOS this only shifts the layout down and adds no button; on other platforms it adds
        /// an Upload button, checked by its text so repeated calls add it only once.
        /// </summary>
        private void CreatToolbarButton() {
            Device.BeginInvokeOnMainThread(() => {
                if (Device.RuntimePlatform == Device.iOS) {
                    this.layoutStack.Margin = new Thickness(0, ExpectConstants.ViewTopMarginOniOS, 0, 0);
                    return;
                }
                //ensures button only added once
                else if (this.ToolbarItems.Where(u => u.Text == "Upload").Count() == 0) {

                    var uploadButton = new ToolbarItem();
                    uploadButton.Text = "Upload";
                    uploadButton.Order = ToolbarItemOrder.Primary;
                    uploadButton.Clicked += UploadButtonClicked;
                    this.ToolbarItems.Add(uploadButton);
                }
            });
        }

        /// <summary>
        /// A null filter passes no file-type restriction to the picker.
        /// </summary>
        private async void UploadButtonClicked(object sender, EventArgs e) {
            await PickAndShowFile(null);
        }

        /// <summary>
        /// Each platform's picker expects its own filter format: MIME types, a uniform type
        /// identifier, extensions or WPF filter strings. On any other platform the array stays
        /// null.
        /// </summary>
        private async void PickImage_Clicked(object sender, EventArgs args) {
            string[] allowedTypes = null;
            if (Device.RuntimePlatform == Device.Android) {
                allowedTypes = new string[] { "image/png", "image/jpeg" };
            }
            if (Device.RuntimePlatform == Device.iOS) {
                allowedTypes = new string[] { "public.image" };
            }
            if (Device.RuntimePlatform == Device.UWP) {
                allowedTypes = new string[] { ".jpg", ".png" };
            }
            if (Device.RuntimePlatform == Device.WPF) {
                allowedTypes = new string[] { "JPEG files (*.jpg)|*.jpg", "PNG files (*.png)|*.png" };
            }
            await PickAndShowFile(allowedTypes);
        }

        private async Task PickAndShowFile(string[] fileTypes) {
            try {
                this.IsBusy = true;

                FileData fileData = await CrossFilePicker.Current.PickFile(fileTypes);

                if (fileData != null) {

                    string fileName = fileData.FileName;
                    string filePath = fileData.FilePath;
                    // The limit 10485760 is 10 × 1024 × 1024 bytes, so a file of exactly that size
                    // is still accepted.
                    byte[] contents = fileData.DataArray;

                    // file size must be less than 10MB
                    if (contents.Length > 10485760) {
                        await DisplayAlert("Warning", "Please choose a file less than 10MB in size", "OK");
                        this.IsBusy = false;
                        return;
                    }

                    var uploadFile = await DisplayAlert("Confirm", "Do you want to upload this file " + fileName, "Yes", "No");

                    if (uploadFile) {
                        var description = await DisplayPromptAsync("Description", "Please enter description for this file");
                        // The prompt is pre-filled with today's date in dd-MM-yyyy form, and the
                        // text is passed on to the service unchanged.
                        var fileDate = await DisplayPromptAsync("Date", "Please confirm date for this file (Leave blank for current date)", "OK", "Cancel", DateTime.Today.ToString("dd-MM-yyyy"), -1, Keyboard.Telephone, "");

                        var connection = DependencyService.Get<INetworkConnection>();
                        connection.CheckNetworkConnection();
                        if (connection.IsConnected) {
                            // The token is read from stored settings on every upload but is only
                            // used when the service is first created.
                            var auth = JsonConvert.DeserializeObject<AuthToken>(Settings.GeneralSettings);

                            if (m_service == null) {
                                m_service = new AttachmentService(auth);
                            }

                            // PregID.Value throws if the client has no PregID; the catch below
                            // then shows the generic error.
                            bool uploadSuccessful = await m_service.uploadAttachment(fileName, description, fileDate, m_client.PregID.Value, contents);

                            if (uploadSuccessful) {
                                // On success the list is rebuilt from a new view model so that the
                                // new file appears.
                                LoadViewModel();
                            }
                            else {
                                await DisplayAlert("Warning", "Failed to upload file, please try again", "OK");
                            }
                        }
                        else {
                            await DisplayAlert("Warning", "Failed to upload file, please check network connectivity.", "OK");
                        }
                    }
                }

                // This line also covers a cancelled picker, a declined confirmation and a failed
                // upload, because none of them return early.
                this.IsBusy = false;
            }
            catch (Exception) {
                // Any exception from picking, prompting or uploading ends here, with busy cleared
                // before the alert is shown.
                this.IsBusy = false;
                await DisplayAlert("Warning", "Error occurred, please try again", "OK");
            }
        }

        /// <summary>
        /// The view model is built synchronously, so its attachments are read as soon as the
        /// constructor returns.
        /// </summary>
        private void LoadViewModel() {
            this.IsBusy = true;

            model = new AttachmentViewModel(this.m_client.ClientID);

            // The list is shown only when there is at least one attachment; a null or empty list
            // shows the placeholder label instead.
            if (model.Attachments != null && model.Attachments.Count > 0) {
                this.lv_Attachments.IsVisible = true;

                this.lv_Attachments.ItemsSource = model.Attachments;

                this.lbNothingToDisplay.IsVisible = false;
            }
            else {
                this.lv_Attachments.IsVisible = false;

                this.lbNothingToDisplay.IsVisible = true;
            }

            this.IsBusy = false;
        }

        /**************************
        * Listview event methods *
        **************************/

        // Attachments
        private async void Lv_Attachments_ItemSelected(object sender, SelectedItemChangedEventArgs e) {
            Av_Attachment selected = e.SelectedItem as Av_Attachment;

            if (selected != null) {
                AttachmentsView attachmentsView = new AttachmentsView(selected.AttachmentId, selected.Location);
                await Navigation.PushAsync(attachmentsView);
            }
            // Clearing the selection lets the same item be tapped again; the event this raises
            // carries a null item, which the check above ignores.
            lv_Attachments.SelectedItem = null;
        }
    }
}
