/*
 * Lets the user create an appointment, or edit, save or cancel an existing one, depending on
 * whether an appointment ID was passed in. The first OnAppearing builds the model, with defaults
 * or from local storage, binds it and wires the picker and toolbar; later appearances, such as
 * returning from the client picker, leave it alone. BindPickerData copies the client, type,
 * midwife and status choices onto the model before each save or cancel. Each successful local
 * write is followed by UploadAppointmentToWeb, which syncs when online and otherwise marks the row
 * local. Public flags report the outcome to the opening page.
 */
using PriviLor.DataAccess;
using PriviLor.Helpers;
using PriviLor.Interface;
using PriviLor.ServiceModels;
using PriviLor.WebServices;
using Newtonsoft.Json;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComposeAppointment : ContentPage
    {
        /// <summary>
        /// Set after the first OnAppearing, so returning from EnterAppointmentClientView doesn't
        /// reload the appointment, discard unsaved edits or attach the picker handler again.
        /// </summary>
        bool _isInitialized;
        /// <summary>
        /// Null means a new appointment; a value is the local row to load, and it also sends
        /// SaveClicked to the update branch.
        /// </summary>
        int? _appointmentID;
        Av_Appointment _appointment;

        /// <summary>
        /// Read by the opening page after this one pops; NewItemID holds the new row's RowId only
        /// when IsNewItemCreated is true.
        /// </summary>
        public bool IsNewItemCreated { get; private set; }
        public int NewItemID { get; private set; }
        /// <summary>
        /// Overwritten on first appearance: false for a new appointment, true for an existing one,
        /// and only true adds the Cancel toolbar item.
        /// </summary>
        public bool isCancelVisible { get; set; }
        /// <summary>
        /// Set after a successful update or cancellation.
        /// </summary>
        public bool IsItemEdited { get; private set; }
        public int? AppointmentRowID
        {
            get
            {
                return _appointmentID;
            }
        }

        public ComposeAppointment(int? appointmentId = null)
        {
            InitializeComponent();
            _appointmentID = appointmentId;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!_isInitialized)
            {
                if (!_appointmentID.HasValue)
                {
                    _appointment = new Av_Appointment();
                    AppointmentAccess appointmentAccess = new AppointmentAccess();
                    // New appointments default to the midwife in the stored profile; a choice in
                    // the midwife picker replaces this in BindPickerData.
                    _appointment.DoctorID = appointmentAccess.GetMidwifeProfile().MidWifeID;
                    _appointment.StartDate = DateTime.Now.Date;
                    _appointment.EndDate = DateTime.Now.Date;
                    _appointment.StartTime = DateTime.Now.TimeOfDay;
                    // The end time is thirty minutes after now as a time of day, so at 23:45 it
                    // becomes 00:15, earlier than the start, and SaveClicked refuses it until the
                    // times are changed.
                    _appointment.EndTime = DateTime.Now.AddMinutes(30).TimeOfDay;
                    isCancelVisible = false;
                }
                else
                {
                    AppointmentAccess appointmentAccess = new AppointmentAccess();
                    // An existing appointment is read from local storage by its ID.
                    _appointment = appointmentAccess.GetItem(_appointmentID.Value);
                    isCancelVisible = true;
                }

                // Copies any current client and picker choices onto the model before it becomes
                // the binding context.
                BindPickerData(_appointment);
                this.BindingContext = _appointment;
                this.textClientName.Text = _appointment.ClientName;
                // Attached inside the initialization guard, so it is hooked once per page.
                this.appointmentPicker.SelectedIndexChanged += AppointmentPicker_SelectedIndexChanged;
                AddToolBarItems();
                _isInitialized = true;
            }
        }

        void AddToolBarItems()
        {
            if (isCancelVisible)
            {
                //Add cancel toolbar item
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The text check keeps a second Cancel item from being added if this runs
                    // again.
                    if (!this.ToolbarItems.Any(u => u.Text == "Cancel"))
                    {
                        var cancelBarItem = new ToolbarItem();
                        cancelBarItem.Text = "Cancel";
                        cancelBarItem.Order = ToolbarItemOrder.Primary;
                        cancelBarItem.Clicked += CancelClicked;
                        this.ToolbarItems.Add(cancelBarItem);
                    }
                });
            }
        }

        private void AppointmentPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            //When appointment type is selected, calculate end time based on the type duration
            if (this.appointmentPicker.SelectedIndex != -1)
            {
                // Duration is taken as minutes, with 15 when the type has none: a 09:00 start with
                // a 45-minute type ends at 09:45, and with no duration at 09:15. Any end time the
                // user set on _appointment is overwritten.
                double? duration = (this.appointmentPicker.SelectedItem as T_AppointmentType).Duration;

                _appointment.EndTime = _appointment.StartTime.Value.Add(TimeSpan.FromMinutes(duration.GetValueOrDefault(15)));
            }
        }

        async void SaveClicked(object sender, EventArgs e)
        {
            // Checks stop at the first failure, in this order: client, appointment type, then end
            // after start. The client check reads the entry's text, which View_Disappearing fills
            // in.
            if (String.IsNullOrEmpty(this.textClientName.Text))
            {
                await this.DisplayAlert("Warning", "Please select a client.", "OK");
            }
            else if (this.appointmentPicker.SelectedIndex < 0)
            {
                await this.DisplayAlert("Warning", "Please select an appointment type.", "OK");
            }
            else
            {
                Av_Appointment appointment = this.BindingContext as Av_Appointment;

                // Equal start and end times fail this check too.
                if (appointment.EndTime > appointment.StartTime)
                {
                    try
                    {
                        // Copied again so that choices made after the page opened are saved.
                        BindPickerData(appointment);

                        if (!_appointmentID.HasValue)
                        {
                            //Create an appointment
                            AppointmentAccess appointmentAccess = new AppointmentAccess();

                            // The start time is merged into StartDate, then EndDate is reset to
                            // that same day before the end time is added, so the appointment
                            // always ends on its start day: a 09:00 start with a 09:30 end time
                            // gives an EndDate of the same day at 09:30.
                            appointment.StartDate = appointmentAccess.AppendTimeToDate(appointment.StartDate, appointment.StartTime);
                            appointment.EndDate = appointment.StartDate.Value.Date;
                            appointment.EndDate = appointmentAccess.AppendTimeToDate(appointment.EndDate, appointment.EndTime);
                            // This replaces the tile colour BindPickerData took from the midwife
                            // picker with one looked up by DoctorID.
                            appointment.MidWifeTileColour = appointmentAccess.GetMidwifeTileColor(appointment.DoctorID);
                            // A positive result counts as saved; NewItemID is then read from the
                            // appointment's RowId.
                            if (await appointmentAccess.CreateLocalItemAsync(appointment) > 0)
                            {
                                NewItemID = appointment.RowId;
                                this.IsNewItemCreated = true;
                                // Not awaited: the page pops while the upload and its local write
                                // go on in the background.
                                UploadAppointmentToWeb(appointmentAccess, appointment);
                                //Navigate back to home screen
                                await Navigation.PopAsync();
                            }
                            else
                            {
                                await this.DisplayAlert("Warning", "Failed to save appointment.", "OK");
                            }
                        }
                        else
                        {
                            //Update an appointment
                            AppointmentAccess appointmentAccess = new AppointmentAccess();

                            // Same date and time merge as in the create branch, followed by an
                            // update of the existing row.
                            appointment.StartDate = appointmentAccess.AppendTimeToDate(appointment.StartDate, appointment.StartTime);
                            appointment.EndDate = appointment.StartDate.Value.Date;
                            appointment.EndDate = appointmentAccess.AppendTimeToDate(appointment.EndDate, appointment.EndTime);
                            appointment.MidWifeTileColour = appointmentAccess.GetMidwifeTileColor(appointment.DoctorID);
                            if (await appointmentAccess.UpdateLocalItemAsync(appointment) > 0)
                            {
                                this.IsItemEdited = true;
                                UploadAppointmentToWeb(appointmentAccess, appointment);
                                //Navigate back to home screen
                                await Navigation.PopAsync();
                            }
                            else
                            {
                                await this.DisplayAlert("Warning", "Failed to save appointment.", "OK");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from the merge, the lookups or the local write leave the page
                        // open with the message shown.
                        await this.DisplayAlert("Warning", "Failed to save appointment." + ex.Message, "OK");
                    }
                }
                else
                {
                    await this.DisplayAlert("Warning", "End is greater than the start.", "OK");
                }
            }
        }

        /// <summary>
        /// Upload the appointment to the webservice, 
        /// however if it fails, use offline mode
        /// </summary>
        private async void UploadAppointmentToWeb(AppointmentAccess appointmentAccess, Av_Appointment appointment)
        {
            // The platform connection service refreshes its state before IsConnected is read.
            INetworkConnection networkConnection = DependencyService.Get<INetworkConnection>();
            networkConnection.CheckNetworkConnection();

            if (networkConnection.IsConnected)
            {
                // The auth token is deserialized from the JSON stored in Settings.GeneralSettings.
                AppointmentService appointmentService = new AppointmentService(JsonConvert.DeserializeObject<PriviLor.ClientModels.AuthToken>(Settings.GeneralSettings));

                // SyncAppointment returns the server's ID; any value above zero counts as success.
                int appointmentId = await appointmentService.SyncAppointment(appointment);

                if (appointmentId > 0)
                {
                    // On success the server ID is kept and Local cleared; every branch writes the
                    // appointment back locally, whatever the outcome.
                    appointment.ID = appointmentId;
                    appointment.Local = false;
                    await appointmentAccess.UpdateLocalItemAsync(appointment);
                }
                else
                {
                    //when the update fails, mark the appointment as local
                    appointment.Local = true;
                    await appointmentAccess.UpdateLocalItemAsync(appointment);
                }
            }
            else
            {
                //when there is no network, mark the appointment as local
                appointment.Local = true;
                await appointmentAccess.UpdateLocalItemAsync(appointment);
            }
        }

        /// <summary>
        /// Because of minor issues with bindings, I'm fixing some of the properties 
        /// by manually copying the properties from the binding to the model.
        /// After a call to this method, it is safe to use an appointment object
        /// because it won't have issues with null objects
        /// </summary>
        private void BindPickerData( Av_Appointment appointment)
        {
            if (this.textClientName.BindingContext != null)
            {
                Av_Client client = this.textClientName.BindingContext as Av_Client;
                if (client != null)
                {
                    // The client comes from the entry's binding context, set when the client
                    // picker saves; a ClientID of 0 is stored as null rather than 0.
                    appointment.Client = client.ClientID;
                    if (appointment.Client == 0)
                    {
                        appointment.Client = null;
                    }

                    appointment.ClientName = client.FullName;
                }
            }

            // Each picker is copied only when something is selected; an empty picker leaves the
            // model's existing value in place.
            if (this.appointmentPicker.SelectedItem != null)
            {
                T_AppointmentType appointmentType = this.appointmentPicker.SelectedItem as T_AppointmentType;
                appointment.AppType = appointmentType.ID;
                appointment.TypeShort = appointmentType.TypeShort;
                appointment.AppointmentType = appointmentType.Type;
            }

            // A chosen midwife also sets the name and tile colour, though saving then looks the
            // colour up again by DoctorID.
            if (this.midwifePicker.SelectedItem != null)
            {
                Av_Midwife midwife = this.midwifePicker.SelectedItem as Av_Midwife;
                appointment.DoctorID = midwife.MidWifeID;
                appointment.MidWifeName = midwife.MidWifeName;
                appointment.MidWifeTileColour = midwife.MidWifeTileColour;
            }

            if (this.appointmentStatusPicker.SelectedItem != null)
            {
                T_AppointmentsStatus status = this.appointmentStatusPicker.SelectedItem as T_AppointmentsStatus;
                appointment.Status = status.ID;
            }          
        }

        async void CancelClicked(object sender, EventArgs e)
        {
            if (await this.DisplayAlert("Warning", "Cancel appointment?", "OK", "Cancel"))
            {
                try
                {
                    Av_Appointment appointment = this.BindingContext as Av_Appointment;
                    BindPickerData(appointment);

                    AppointmentAccess appointmentAccess = new AppointmentAccess();
                    appointment.StartDate = appointmentAccess.AppendTimeToDate(appointment.StartDate, appointment.StartTime);
                    // Cancelling sets a flag and updates the row rather than deleting it; only
                    // StartDate is merged with its time here, and EndDate stays as stored.
                    appointment.Cancelled = true;
                    if (await appointmentAccess.UpdateLocalItemAsync(appointment) > 0)
                    {
                        // Uploaded without waiting, as in SaveClicked, before the page pops.
                        UploadAppointmentToWeb(appointmentAccess, appointment);
                        this.IsItemEdited = true;
                        //Navigate back to home screen
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        await this.DisplayAlert("Warning", "Failed to save appointment.", "OK");
                    }
                }
                catch (Exception ex)
                {
                    await this.DisplayAlert("Warning", "Failed to save appointment." + ex.Message, "OK");
                }
            }
        }

        void textClientName_Focused(object sender, FocusEventArgs e)
        {
            // The picker receives a new list built from the appointment's ClientList, so adding or
            // removing entries there doesn't alter the model's own collection.
            EnterAppointmentClientView clientView = new EnterAppointmentClientView(_appointment.ClientList.ToList());

            // Hooked before the push so the chosen client can be read when the picker closes.
            clientView.Disappearing += View_Disappearing;

            this.Navigation.PushAsync(clientView);
        }

        private void View_Disappearing(object sender, EventArgs e)
        {
            EnterAppointmentClientView view = sender as EnterAppointmentClientView;
            view.Disappearing -= View_Disappearing;

            // Only a saved pick changes anything. The binding context is set even when no client
            // came back; BindPickerData then finds none and leaves the model's client and the
            // entry text as they were.
            if (view.IsSaved)
            {
                this.textClientName.BindingContext = view.Client;
                if (view.Client != null)
                {
                    _appointment.SelectedClient = view.Client;
                    this.textClientName.Text = view.Client.FullName;
                }
            }
        }
    }
}
