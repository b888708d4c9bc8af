/*
 * Shows one client's care plans as a grouped list, or a centred placeholder label when there are
 * none. OnAppearing loads the data once per page instance. AddButtonClicked stores a local care
 * plan for each missing topic and then reloads the list so the new records appear. Tapping an item
 * opens an edit page bound to that item, and tapped links open on the device. The handlers share
 * m_client, and _viewModel holds the most recent load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using PriviLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarePlansView : ContentPage, ICommonView
    {
        Av_Client m_client;
        /// <summary>
        /// Set after the first load, so returning from the edit or notes pages shows the existing
        /// list without reloading it.
        /// </summary>
        bool m_isInitialized; // we need to make sure the page is only initialized once

        CarePlanViewModel _viewModel;

        /// <summary>
        /// The command parameter must be a complete URI string, since new Uri throws on a malformed
        /// one.
        /// </summary>
        public System.Windows.Input.ICommand _navigationCommand = new Command<string>(url => { Device.OpenUri(new Uri(url)); });

        public CarePlansView(Av_Client client)
        {
            this.InitializeComponent();
            Icon = ExpectConstants.Icons.CarePlanIcon;
            this.m_client = client;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (m_isInitialized)
                return;

            if (Device.RuntimePlatform == Device.iOS)
            {
                this.stackLayout.Margin = new Thickness(0, ExpectConstants.ViewTopMarginOniOS, 0, 0);
            }

            RefreshData();

            m_isInitialized = true;
        }

        public bool IsCreateSupported
        {
            get { return false; }
        }

        public void PopupCreatePage()
        {
            throw new NotSupportedException("This page does not support a create method");
        }

        /// <summary>
        /// The null third argument means the notes page starts with no existing note, only this
        /// client and note type.
        /// </summary>
        public void PopupNotesPage(int noteType)
        {
            ComposeNotes notesPage = new ComposeNotes(m_client, noteType, null);
            this.Navigation.PushAsync(notesPage);
        }

        /// <summary>
        /// Each call builds a new view model from the client ID, so what is shown matches storage
        /// at that moment, including records just created by AddButtonClicked.
        /// </summary>
        void RefreshData()
        {
            _viewModel = new CarePlanViewModel(m_client.ClientID);

            if (_viewModel != null && _viewModel.GroupedCarePlans != null && _viewModel.GroupedCarePlans.Count > 0)
            {
                // Only the first Label is removed, which is the placeholder added below. The break
                // also stops enumerating Children after it has been changed, which would otherwise
                // throw.
                foreach (var view in this.stackLayout.Children)
                {
                    if (view is Label)
                    {
                        this.stackLayout.Children.Remove(view);
                        break; // exit loop
                    }
                }

                this.listView.IsVisible = true;
                this.listView.ItemsSource = _viewModel.GroupedCarePlans;

                // Only clear the toolbar if not iOS and no missing topics
                if ((Device.RuntimePlatform != Device.iOS) && (!_viewModel.HasMissingTopics))
                {
                    // Reset toolbar
                    if (this.ToolbarItems.Any())
                        this.ToolbarItems.Clear();
                }
            }
            else
            {
                //Show nothing to display
                this.listView.IsVisible = false;

                // The placeholder is appended after the list. RefreshData can run again from
                // AddButtonClicked, so it is added only when no placeholder is shown yet.
                if (!this.stackLayout.Children.Any(view => view is Label))
                    this.stackLayout.Children.Add(new Label()
                    {
                        Text = this._viewModel.NOTHING_TO_DISPLAY,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    });
            }
        }

        /// <summary>
        /// e.Item is one care plan from the grouped source, so the edit page binds to that same
        /// object.
        /// </summary>
        async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            EditCarePlanView editView = new EditCarePlanView();
            editView.BindingContext = e.Item;

            await Navigation.PushAsync(editView);
        }

        /// <summary>
        /// async void exceptions cannot reach a caller, so every failure here is caught and shown
        /// as an alert.
        /// </summary>
        async void AddButtonClicked(object sender, System.EventArgs e)
        {
            try
            {
                using(var cpAccess = new CarePlanAccess())
                {
                    var missingTopics = cpAccess.GetMissingTopics(m_client.ClientID);
                    if(missingTopics != null && missingTopics.Count() > 0)
                    {
                        foreach (var topic in missingTopics)
                        {
                            // Each record is dated today, marked local for later upload, and gets
                            // the default PregID when the client has none.
                            Av_CarePlan carePlan = new Av_CarePlan()
                            {
                                ClientID = m_client.ClientID,
                                ClientRowID = m_client.RowId,
                                DateDiscussed = DateTime.Today,
                                Comments = topic.DefaultComment,
                                CPTopic = topic.ID,
                                Description = String.IsNullOrWhiteSpace(topic.Description) ? String.Empty : topic.Description,
                                PregID = m_client.PregID.GetValueOrDefault(),
                                Local = true // local item that needs to be uploaded
                            };

                            // A result of zero or less counts as failure. The loop stops at the
                            // first failure, but records already saved stay, and the list is still
                            // reloaded.
                            if (await cpAccess.CreateLocalItemAsync(carePlan) <= 0)
                            {
                                await DisplayAlert("Error", "Failed to create missing topics", "OK");
                                break; // exit foreach
                            }
                        }

                        // We need to refresh grouped care plans so the created items wont appear as 'missing'
                        RefreshData();
                    }
                }
            }
			catch (Exception ex)
			{
				// If an exception is thrown before RefreshData runs, the list is not reloaded,
				// even if some records were saved.
				await DisplayAlert("Error", ex.Message, "OK");
			}
        }

        public void OnTapGestureRecognizerTapped(object sender, System.EventArgs e)
        {
            // The parameter comes from the gesture's command parameter. A null parameter does
            // nothing, and any other value is turned into a string and opened as a URI.
            var url = ((TappedEventArgs)e).Parameter;
            if (url != null)
            {
				Device.OpenUri(new Uri(url.ToString()));
            }
        }
    }
}
