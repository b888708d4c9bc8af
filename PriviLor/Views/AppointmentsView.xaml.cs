/*
 * Shows one day's appointments in a list, chosen with a date picker, previous/next buttons and a
 * My/All filter toggle. The page builds a single AppointmentViewModel at construction. Every later
 * change calls its InitializeData with the picker's date and the filter flag. The list's
 * ItemsSource, its visibility and the empty-state label are then reset from the model's
 * Appointments. Adding or opening an appointment pushes a ComposeAppointment page, and its
 * Disappearing event reloads the same date when it closes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using PriviLor.ViewModels;
using PriviLor.ServiceModels;
using static PriviLor.Shared.ExpectConstants;

namespace PriviLor.Views
{
    public partial class AppointmentsView : ContentPage
    {
        /// <summary>
        /// Created once in LoadViewModel; every handler reloads through InitializeData on this same
        /// instance and then reads its Appointments collection.
        /// </summary>
        AppointmentViewModel model;
        private Av_Client m_client;
        /// <summary>
        /// Filter flag passed to every InitializeData call; only HandleMyAll flips it, and it
        /// starts false.
        /// </summary>
        bool myAppOnly;

        public AppointmentsView(Av_Client client)
        {          
            InitializeComponent();

            Icon = Icons.PageMenu;
            
            m_client = client;

            LoadViewModel();
        }

        private async void DatePick_DateSelected(object sender, DateChangedEventArgs e)
        {
            await Task.Run(() =>
            {
                // The list and label are UI controls, so the update is queued onto the main
                // thread; Task.Run only moves the queuing off the event's caller.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (model != null)
                    {
                        DateTime picked = e.NewDate;

                        // A MinValue date reloads nothing and just rebinds the list to the data
                        // already held; any other date reloads that day with the current filter.
                        if (picked == DateTime.MinValue)
                        {
                            lv_Appointments.ItemsSource = model.Appointments;
                        }
                        else
                            model.InitializeData(picked, myAppOnly);

                        // As on the first load, an empty day shows the empty-state label.
                        lv_Appointments.IsVisible = model.Appointments.Count > 0;
                        lbNothingToDisplay.IsVisible = !lv_Appointments.IsVisible;
                    }
                });
            });

        }

        private void CreatToolbarButton()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Matching on the item's text keeps a repeated call from adding a second New
                // button.
                if (ToolbarItems.Where(u => u.Text == "New").Count() == 0)
                {
                    var toolbarButton = new ToolbarItem
                    {
                        Text = "New",
                        Order = ToolbarItemOrder.Primary
                    };

                    toolbarButton.Clicked += NewButtonClicked;

                    ToolbarItems.Add(toolbarButton);
                }
            });
        }

        private async void NewButtonClicked(object sender, EventArgs e)
        {
            var composePage = new ComposeAppointment();

            composePage.Disappearing += P_Disappearing;

            await Navigation.PushAsync(composePage, true);
        }

        // reload the appointment list once modification is done
        private void P_Disappearing(object sender, EventArgs e)
        {
            if (model != null)
            {
                // Reloads whatever date the picker shows now, so the list matches the day that was
                // on screen, and rebinds before visibility is recomputed.
                model.InitializeData(datePick.Date, myAppOnly);

                lv_Appointments.ItemsSource = model.Appointments;
                lv_Appointments.IsVisible = model.Appointments.Count > 0;
                lbNothingToDisplay.IsVisible = !lv_Appointments.IsVisible;
            }
        }

        private async void Lv_Appointments_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (model != null && lv_Appointments.SelectedItem != null)
            {
                // The selected row's RowId tells the compose page which appointment to open;
                // P_Disappearing refreshes the list when that page closes.
                var composePage = new ComposeAppointment(((Av_Appointment)e.SelectedItem).RowId);

                composePage.Disappearing += P_Disappearing;

                await Navigation.PushAsync(composePage, true);

                // Clearing the selection lets the same row be tapped again; the ItemSelected
                // raised by this reset finds SelectedItem null and does nothing.
                lv_Appointments.SelectedItem = null;
            }
        }

        private void LoadViewModel()
        {
            IsBusy = true;

            model = new AppointmentViewModel();

            // Whatever Appointments holds right after construction decides the first screen: a
            // null or empty collection shows the label instead of the list.
            if (model.Appointments != null && model.Appointments.Count > 0)
            {
                lv_Appointments.IsVisible = true;

                lv_Appointments.ItemsSource = model.Appointments;

                lbNothingToDisplay.IsVisible = false;
            }
            else
            {
                lv_Appointments.IsVisible = false;

                lbNothingToDisplay.IsVisible = true;
            }

            IsBusy = false;
        }

        private void HandlePrevious(object sender, System.EventArgs e)
        {
            // Nothing is reloaded here directly; the list follows the picker's date change.
            // AddDays crosses month and year boundaries.
            datePick.Date = datePick.Date.AddDays(-1);
        }

        private void HandleNext(object sender, System.EventArgs e)
        {
            datePick.Date = datePick.Date.AddDays(1);
        }

        private void HandleMyAll(object sender, System.EventArgs e)
        {
            // The button text names the mode now in effect: "My" while filtering, "All" otherwise.
            if (myAppOnly)
            {
                myAppOnly = false;

                btnMyAll.Text = "All";
            }
            else
            {
                myAppOnly = true;

                btnMyAll.Text = "My";
            }

            model.InitializeData(datePick.Date, myAppOnly);

            lv_Appointments.ItemsSource = model.Appointments;
            lv_Appointments.IsVisible = model.Appointments.Count > 0;
            lbNothingToDisplay.IsVisible = !lv_Appointments.IsVisible;
        }
    }
}
