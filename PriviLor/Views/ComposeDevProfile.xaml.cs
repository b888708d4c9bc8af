/*
 * Creates or edits a development-profile (postnatal visit) record for one client. With no profile
 * ID it builds a new Av_DevProfile: the visit date is today, the first visit type and location are
 * picked when the lists have any, and the Medicare number, GP name and midwife are copied from
 * ClientAccess. Otherwise it loads the stored profile. Four buttons drive Switch, which shows one
 * of four section grids and restyles the buttons. SaveClicked derives PregID and PNDate, saves
 * locally, sets result flags for the calling page and pops.
 */
using PriviLor.DataAccess;
using PriviLor.Helpers;
using PriviLor.ServiceModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System;

namespace PriviLor.Views
{
	public partial class ComposeDevProfile : ContentPage
	{
        int m_clientID;
        int? m_devProfileID;
        Av_DevProfile devprofile;
        /// <summary>
        /// Result flags for the page that pushed this one, read after it closes. They stay false
        /// and zero unless a save succeeds.
        /// </summary>
        public bool IsNewItemCreated { get; private set; }
        public int NewItemID { get;private set; }
        public bool IsItemEdited { get; private set; }

        public int? DevProfileRowID => m_devProfileID;
		public ComposeDevProfile (int clientID, int? devProfileID = null)
		{
			InitializeComponent ();
            m_clientID = clientID;
            m_devProfileID = devProfileID;
            // Only null selects create mode here; any value, including 0, is loaded as an existing
            // record.
            if (m_devProfileID == null)
            {
                devprofile = new Av_DevProfile();
                devprofile.ClientID = m_clientID;
                devprofile.VisitDate= DateTime.Today;
                // The Any checks avoid indexing an empty list, which leaves the selection unset
                // instead.
                if(devprofile.VisitTypeList.Any())
                {
                    devprofile.SelectedVisitType = devprofile.VisitTypeList[0];
                }

                if (devprofile.Locations.Any())
                {
                    devprofile.ChosenLocation = devprofile.Locations[0];
                }
                Title = "New Devprofile";

                ClientAccess clientData = new ClientAccess();
                var client = clientData.GetItem(clientID);
                if(client != null)
                {
                    devprofile.MedicareNo = client.MedicareNo;
                    devprofile.GPName = client.GPName;
                }

                var midwife = clientData.GetMidWife();
                if( midwife != null)
                {
                    devprofile.MidWifeId = midwife.MidWifeID;
                    devprofile.MidWifeName = midwife.MidWifeName;
                }
            }
            else
            {
                DevprofileAccess devprofileData = new DevprofileAccess();
                devprofile = devprofileData.GetItem((int)m_devProfileID);
                Title = "Edit Postnatal visit";
            }

            BindingContext = devprofile;

            // Passing bt_baby opens the page on the Baby Details section. The null EventArgs is
            // fine because Switch reads only the sender's text.
            Switch(bt_baby, null);
		}

        async void SaveClicked(object sender, System.EventArgs e)
        {
            // BindPickerData returns true unconditionally, so this check never blocks a save.
            if(BindPickerData(devprofile))
            {
                if(m_devProfileID == null)
                {
                    DevprofileAccess devProfileData = new DevprofileAccess();

                    devprofile.Local = true;
                    // PregID is looked up from the client on every save, in both the create and
                    // edit paths.
                    devprofile.PregID = devProfileData.GetPregIdForClient(devprofile.ClientID);
                    // Only the date part of VisitDate is passed to AppendTimeToDate, and the
                    // result is stored as a day/month/year string.
                    devprofile.PNDate = devProfileData.AppendTimeToDate(devprofile.VisitDate.Date, null).ToString("dd/MM/yyyy");
                    devprofile.Local = true;

                    if (await devProfileData.CreateLocalItemAsync(devprofile) > 0)
                    {
                        // NewItemID is read from RowId after the create call and set before the
                        // pop, so the caller sees it once the page is gone.
                        NewItemID = devprofile.RowId;
                        IsNewItemCreated = true;
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        await DisplayAlert("Warning", "Failed to save Devprofile.", "OK");
                    }
                }
                else
                {
                    DevprofileAccess devProfileData = new DevprofileAccess();

                    devprofile.PregID = devProfileData.GetPregIdForClient(devprofile.ClientID);
                    devprofile.PNDate = devProfileData.AppendTimeToDate(devprofile.VisitDate.Date, null).ToString("dd/MM/yyyy");
                    // The edit path also marks the record Local after updating it.
                    devprofile.Local = true;
                    if (await devProfileData.UpdateLocalItemAsync(devprofile) > 0)
                    {
                        IsItemEdited = true;
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        await DisplayAlert("Warning", "Failed to save Devprofile.", "OK");
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the section by the pressed button's Text, so button captions must match these
        /// case labels exactly. Any other text falls back to Baby Details.
        /// </summary>
        void Switch(object sender, EventArgs e)
        {
            switch((sender as Button).Text)
            {
                case "Baby Details" :
                    {
                        HideGrids(new Grid[] { babybox }, new Grid[] { motherbox, anticbox, injurybox });
                        ActivateButtons(new Button[] { bt_baby }, new Button[] { bt_mother, bt_antGuid, bt_injuryPreven });
                        break;
                    }
                case "Mother Details":
                    {
                        HideGrids(new Grid[] { motherbox }, new Grid[] { babybox, anticbox, injurybox });
                        ActivateButtons(new Button[] { bt_mother }, new Button[] { bt_baby, bt_antGuid, bt_injuryPreven });
                        break;
                    }
                case "Anticipatory Guidance":
                    {
                        HideGrids(new Grid[] { anticbox }, new Grid[] { motherbox, babybox, injurybox });
                        ActivateButtons(new Button[] { bt_antGuid }, new Button[] { bt_baby, bt_mother, bt_injuryPreven });
                        break;
                    }
                case "Injury Prevention":
                    {
                        HideGrids(new Grid[] { injurybox }, new Grid[] { motherbox, anticbox, babybox });
                        ActivateButtons(new Button[] { bt_injuryPreven }, new Button[] { bt_baby, bt_mother, bt_antGuid });
                        break;
                    }
                default:
                    {
                        HideGrids(new Grid[] { babybox }, new Grid[] { motherbox, anticbox, injurybox });
                        ActivateButtons(new Button[] { bt_baby }, new Button[] { bt_mother, bt_antGuid, bt_injuryPreven });
                        break;
                    }
            }
        }
        /// <summary>
        /// Shows every grid in the first array, then hides every grid in the second.
        /// </summary>
        private void HideGrids(Grid[] toShow, Grid[] toHide )
        {
            foreach(Grid grid in toShow)
            {
                grid.IsVisible = true;
            }
            foreach (Grid grid in toHide)
            {
                grid.IsVisible = false;
            }

        }
        /// <summary>
        /// Gives a button an empty Style if it has none, then points BaseResourceKey at the
        /// selected or not-selected resource style. A resource with that key must exist for the
        /// look to change.
        /// </summary>
        private void ActivateButtons(Button[] toShow, Button[] toHide)
        {
            foreach (Button button in toShow)
            {
                if (button.Style == null)
                    button.Style = new Style(typeof(Button));

                button.Style.BaseResourceKey = "ButtonSelectedStyle";
            }

            foreach (Button button in toHide)
            {
                if (button.Style == null)
                    button.Style = new Style(typeof(Button));

                button.Style.BaseResourceKey = "ButtonNotSelectedStyle";
            }
        }

        private bool BindPickerData(Av_DevProfile devProfile)
        {
            return true;
        }

        /// <summary>
        /// Forwards the switch's new value to the bound profile. The cast relies on the constructor
        /// having set BindingContext to an Av_DevProfile.
        /// </summary>
        private void AntiGuidence_Toggled(object sender, ToggledEventArgs e)
        {
            (BindingContext as Av_DevProfile).ToggleAntiGuidanceCommand(e.Value);
        }

        private void InjuPervention_Toggled(object sender, ToggledEventArgs e)
        {
            (BindingContext as Av_DevProfile).ToggleInjuPreventionCommand(e.Value);
        }
    }
}
