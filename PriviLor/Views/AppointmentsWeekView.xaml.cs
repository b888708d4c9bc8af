/*
 * Shows appointments in an Infragistics scheduler, switchable between week and day mode, working
 * hours and full day, and all or own appointments. The constructor builds one
 * AppointmentViewModel, fills the scheduler once, then adds a New button and three toggle items to
 * the toolbar. Each toggle flips one bool field, relabels its item and calls PopulateActivities.
 * PopulateActivities reloads the model, sets working hours and builds a fresh data source. That
 * source holds the appointments plus one coloured resource per appointment type, and the two are
 * linked through TypeShort. Clicking an appointment or New opens a ComposeAppointment page, and
 * closing it repopulates.
 */
using Infragistics;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Infragistics.XamarinForms.Controls.Scheduler;
using System.Linq;
using PriviLor.Shared;
using PriviLor.ViewModels;
using PriviLor.ServiceModels;
using Infragistics.Scheduler;
using Infragistics.Scheduler.Core;
using Infragistics.Scheduler.Data;

namespace PriviLor.Views
{
    public partial class AppointmentsWeekView : ContentPage
    {
        AppointmentViewModel model;
        /// <summary>
        /// Three view toggles, all false at start: filter to own appointments, full day instead of
        /// working hours, and day instead of week mode.
        /// </summary>
        bool myAppOnly;
        bool fullday;
        bool dayView;

        /// <summary>
        /// Replaced on each populate that finds appointments; it pairs the resource list with the
        /// appointment list for the scheduler.
        /// </summary>
        public ScheduleListDataSource Appointments { get; set; }

        public AppointmentsWeekView()
        {
            InitializeComponent();

            Icon = ExpectConstants.Icons.PageMenu;

            LoadViewModel();

            CreatToolbarButton();
        }

        private void CreatToolbarButton()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                    // On iOS the layout gets a top margin from ExpectConstants, and the toolbar
                    // items below get shorter labels.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        layoutStack.Margin = new Thickness(0, ExpectConstants.ViewTopMarginOniOS, 0, 0);
                    }

                    // Unlike the day list there is no check for an existing New item; this method
                    // is called only from the constructor.
                    var newToolBarButton = new ToolbarItem
                    {
                        Text = "New",
                        Order = ToolbarItemOrder.Primary
                    };

                    newToolBarButton.Clicked += NewButtonClicked;

                    ToolbarItems.Add(newToolBarButton);

                    // Each secondary item toggles one flag, and its handler rewrites its text so
                    // it offers the opposite state.
                    var myAllButton = new ToolbarItem
                    {
                        Text = "Show My appointments only",
                        Order = ToolbarItemOrder.Secondary
                    };
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        myAllButton.Text = "All appointments";
                    }
                    myAllButton.Clicked += MyAllButtonClicked;

                    ToolbarItems.Add(myAllButton);

                    var dayViewButton = new ToolbarItem
                    {
                        Text = "Switch to Day view",
                        Order = ToolbarItemOrder.Secondary
                    };
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        dayViewButton.Text = "Week mode";
                    }
                    dayViewButton.Clicked += DayViewClicked;

                    ToolbarItems.Add(dayViewButton);

                    var fullDayButton = new ToolbarItem
                    {
                        Text = "Switch to Full day",
                        Order = ToolbarItemOrder.Secondary
                    };
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        fullDayButton.Text = "Working hours";
                    }
                    fullDayButton.Clicked += WorkingHourClicked;

                    ToolbarItems.Add(fullDayButton);

            });
            
        }

        private async void NewButtonClicked(object sender, EventArgs e)
        {
            var composePage = new ComposeAppointment();

            composePage.Disappearing += P_Disappearing;

            await Navigation.PushAsync(composePage, true);
        }

        private async void MyAllButtonClicked(object sender, EventArgs e)
        {
            // On Android the label offers the other mode, while on iOS it names the mode now
            // shown; either way the flag flips and the scheduler data is rebuilt with the new
            // filter.
            if (myAppOnly)
            {
                ((ToolbarItem)sender).Text = "Show My appointments only";
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((ToolbarItem)sender).Text = "All appointments";
                }
                myAppOnly = false;
            }
            else
            {
                ((ToolbarItem)sender).Text = "Show All appointments";
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((ToolbarItem)sender).Text = "My appointments";
                }
                myAppOnly = true;
            }

            PopulateActivities();
        }

        private async void DayViewClicked(object sender, EventArgs e)
        {
            if (dayView)
            {
                ((ToolbarItem)sender).Text = "Switch to Day view";
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((ToolbarItem)sender).Text = "Week mode";
                    // On iOS, going back to week mode also sets the scheduler's MaximumDate to
                    // today.
                    Scheduler.MaximumDate = DateTime.Today;
                }
                Scheduler.ViewMode = SchedulerViewMode.Week;
                Scheduler.Refresh();
                dayView = false;
            }
            else
            {
                ((ToolbarItem)sender).Text = "Switch to Week view";
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((ToolbarItem)sender).Text = "Day mode";
                }
                // Refresh redraws in the new mode before PopulateActivities replaces the data
                // source.
                Scheduler.ViewMode = SchedulerViewMode.Day;
                Scheduler.Refresh();
                dayView = true;
            }

            PopulateActivities();
        }

        private async void WorkingHourClicked(object sender, EventArgs e)
        {
            // Only the flag and label change here; PopulateActivities applies the working-hours
            // setting from the flag.
            if (fullday)
            {
                ((ToolbarItem)sender).Text = "Switch to Full day";
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((ToolbarItem)sender).Text = "Working hours";
                }
                fullday = false;
            }
            else
            {
                ((ToolbarItem)sender).Text = "Switch to Working hours";
                if (Device.RuntimePlatform == Device.iOS)
                {
                    ((ToolbarItem)sender).Text = "Full day";
                }
                fullday = true;
            }

            PopulateActivities();
        }

        // reload the appointment list once modification is done
        private void P_Disappearing(object sender, EventArgs e)
        {
            if (model != null)
            {
                PopulateActivities();
            }
        }

        private void LoadViewModel()
        {
            IsBusy = true;

            model = new AppointmentViewModel();

            PopulateActivities();

            IsBusy = false;
        }

        private void PopulateActivities()
        {
            // Passes null for the date where the day list passes the picked day; only the filter
            // flag varies between calls.
            model.InitializeData(null, myAppOnly);

            // With no appointments the scheduler gets an empty data source and keeps its
            // settings.
            if (model.Appointments.Count() > 0)
            {
                // Working-hours mode shows 7:00 to 17:00 on Monday to Friday, with the weekend
                // marked as non-working; one collection is shared by all five workdays.
                if (!fullday)
                {
                    Scheduler.WorkingHoursDisplayMode = WorkingHoursDisplayMode.OnlyWorkingHours;

                    var workingHours = new WorkingHoursCollection();
                    workingHours.Add(new TimeSpan(7, 0, 0), new TimeSpan(17, 0, 0));

                    Scheduler.DaysOfWeekSettings = new ScheduleDaysOfWeekSettings()
                    {
                        Monday = new ScheduleDayOfWeekSettings() { IsWorkday = true, WorkingHours = workingHours },
                        Tuesday = new ScheduleDayOfWeekSettings() { IsWorkday = true, WorkingHours = workingHours },
                        Wednesday = new ScheduleDayOfWeekSettings() { IsWorkday = true, WorkingHours = workingHours },
                        Thursday = new ScheduleDayOfWeekSettings() { IsWorkday = true, WorkingHours = workingHours },
                        Friday = new ScheduleDayOfWeekSettings() { IsWorkday = true, WorkingHours = workingHours },
                        Saturday = new ScheduleDayOfWeekSettings() { IsWorkday = false },
                        Sunday = new ScheduleDayOfWeekSettings() { IsWorkday = false }
                    };
                }
                else
                {
                    Scheduler.WorkingHoursDisplayMode = WorkingHoursDisplayMode.WorkingHoursAndNonWorkingHours;
                }

                var activities = new List<Infragistics.Scheduler.Appointment>();

                var resource = GenerateResource();

                int count = 0;

                // Newest first, and only the first 1000 are added: with 1200 appointments the 200
                // with the oldest start dates are left out, though count still runs to 1200.
                foreach (var item in model.Appointments.OrderByDescending(x => x.StartDate))
                {
                    if (count < 1000)
                    {
                        Appointment appointment = new Appointment();

                        // Id carries RowId as text; Scheduler_AppointmentClicked turns it back
                        // into a number with int.Parse to open the appointment.
                        appointment.Id = item.RowId.ToString();
                        // A null client name becomes an empty subject.
                        appointment.Subject = item.ClientName == null ? "" : item.ClientName;
                        appointment.Location = item.TypeShort;

                        // ResourceId matches a resource built from the same TypeShort in
                        // GenerateResource, which gives the appointment that resource's colour
                        // scheme.
                        appointment.ResourceId = item.TypeShort;

                        // Both dates are nullable; a null StartDate or EndDate makes Value throw
                        // InvalidOperationException and ends the populate.
                        appointment.Start = item.StartDate.Value;
                        appointment.End = item.EndDate.Value;
                        activities.Add(appointment);
                    }

                    count++;
                }

                // A new data source on each populate replaces the old one, and the scheduler is
                // refreshed after it is assigned.
                Appointments = new ScheduleListDataSource();
                // Define Resource Items
                Appointments.ResourceItemsSource = resource;

                // Define Appointment Items
                Appointments.AppointmentItemsSource = activities;

                // Assign XamDataSource to XamScheduler.DataSource
                Scheduler.DataSource = Appointments;

                Scheduler.Refresh();
            }
            else
            {
                Scheduler.DataSource = new ScheduleListDataSource();
            }
        }

        private async void Scheduler_AppointmentClicked(object sender, AppointmentClickedEventArgs e)
        {
            // The compose page opens on that row; closing it raises P_Disappearing and a full
            // repopulate.
            var composePage = new ComposeAppointment(int.Parse(e.ClickedAppointment.Id));

            composePage.Disappearing += P_Disappearing;

            await Navigation.PushAsync(composePage, true);
        }

        public List<ScheduleResource> GenerateResource()
        {
            List<ScheduleResource> resources = new List<ScheduleResource>();

            // Every value of the colour-scheme enum, in declaration order, forms the palette.
            var paletteValues = Enum.GetValues(typeof(ScheduleResourceColorScheme)).Cast<ScheduleResourceColorScheme>().ToList();

            // With no model or no appointments, an empty resource list is returned.
            if (model != null && model.Appointments.Count > 0)
            {
                int count = 0;

                // The types come from the first appointment's AppointmentTypeList alone, so the
                // resources are whatever type list that one item carries.
                foreach (var item in model.Appointments[0].AppointmentTypeList)
                {
                    // Colours cycle through the palette: if the enum had 5 values, the sixth type
                    // (count 5) gets 5 % 5 = 0, the first colour again.
                    ScheduleResourceColorScheme palette = paletteValues[count % paletteValues.Count];
                    resources.Add(new ScheduleResource(item.TypeShort, null) { ColorScheme = palette });
                    count++;
                }
            }

            return resources;
        }
    }
}
