/*
 * Creates or edits a client record. When the constructor gets no positive row ID, it builds a new
 * Av_Client with default values and the current midwife. Otherwise it loads the stored client.
 * Either way the client becomes the binding context, so the XAML fields edit it directly.
 * OnAppearing shows either the Australian or the New Zealand section, and VerifyData later reads
 * which section is visible to decide which identifier is required. SaveClicked validates the
 * client, fills the derived string fields, writes the record locally, broadcasts
 * Messages.ClientUpdated and pops the page.
 */
using PriviLor.Helpers;
using PriviLor.ServiceModels;
using System;
using System.Text;
using PriviLor.DataAccess;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviLor.ClientModels;

namespace PriviLor.Views
{
    public partial class ComposeClientView : ContentPage
	{
        /// <summary>
        /// The client being edited and the mode flag are fixed in the constructor and then shared
        /// by save and validation; Client and IsCreate expose them read-only.
        /// </summary>
        ServiceModels.Av_Client m_client;
        bool m_isCreateClient;
        int? m_clientRowID;
        public Av_Client Client => m_client;
        public bool IsCreate => m_isCreateClient;
		public ComposeClientView (int? clientRowID = null)
		{
			InitializeComponent ();
            m_clientRowID = clientRowID;
            // A null, zero or negative row ID all select create mode; only a positive ID loads an
            // existing client.
            if (m_clientRowID == null || m_clientRowID <= 0)
            {
                m_isCreateClient = true;

                m_client = new Av_Client();
                // New clients start with gravida and parity of 1, so the saved summary reads "1/1"
                // unless the user changes them.
                m_client.Parity = 1;
                m_client.Gravida = 1;

                ClientAccess clientData = new ClientAccess();
                var midwife = clientData.GetMidWife();
                if (midwife != null)
                {
                    m_client.MidwifeID = midwife.MidWifeID;
                    m_client.MidWifeName = midwife.MidWifeName;
                    m_client.MidWifeTileColour = midwife.MidWifeTileColour;
                }
                // All three dates default to today. VerifyData treats a DOB or LMP equal to today
                // as not entered, so the user must change both before saving; an EDD left at today
                // is accepted.
                m_client.DOBAsDateTime = DateTime.Today;
                m_client.LMPAsDateTime = DateTime.Today;
                m_client.AgreedEDDAsDateTime = DateTime.Today;

                Title = "Create Client";
            }
            else
            {
                ClientAccess clientData = new ClientAccess();
                m_client = clientData.GetItemByRowId((int)m_clientRowID);

                Title = "Edit Client";
            }
            BindingContext = m_client;
		}

        protected override void OnAppearing()
        {
            // This runs before the user can press Save, so the visibility set here decides whether
            // VerifyData demands an NHI number or a Medicare number.
            if (DependencyService.Get<IAppSettings>().IsAustralia)
            {
                isAU.IsVisible = true;
                isNZ.IsVisible = false;
            }
            else
            {
                isAU.IsVisible = false;
                isNZ.IsVisible = true;
            }
        }


        /// <summary>
        /// Joins the two values with a slash and leaves a missing side empty, for example height
        /// 165 and weight 70 give "165/70" and a null height gives "/70".
        /// </summary>
        private string GetHeightWeight(float? Height, float? Weight)
        {
            var builder = new StringBuilder();
            builder.Append(!Height.HasValue ? string.Empty : Height.ToString());
            builder.Append("/");
            builder.Append(!Weight.HasValue ? string.Empty : Weight.ToString());
            return builder.ToString();
        }

        /// <summary>
        /// Builds the same slash-joined form, for example gravida 2 and parity 1 give "2/1".
        /// </summary>
        private string GetGravidaParity(int? gravida, int? parity)
        {
            var builder = new StringBuilder();
            builder.Append(!gravida.HasValue ? string.Empty : gravida.ToString());
            builder.Append("/");
            builder.Append(!parity.HasValue ? string.Empty : parity.ToString());
            return builder.ToString();
        }

        async void SaveClicked(object sender, EventArgs e)
        {
            // VerifyData shows its own alert on failure, so nothing is saved and no message is
            // needed here.
            if (VerifyData(m_client))
            {
                ClientAccess clientData = new ClientAccess();

                if (m_isCreateClient)
                {
                    // Local is set here on create only; the edit path leaves it as loaded.
                    m_client.Local = true;
                    m_client.GravidaParity = GetGravidaParity(m_client.Gravida, m_client.Parity);
                    m_client.ClientAddress = ComposeAddress(m_client.Address1, m_client.Address2, m_client.Address3);
                    // Each date is written as two-digit day, two-digit month and four-digit year,
                    // separated by slashes; a null date becomes an empty string.
                    m_client.LMP = m_client.LMPAsDateTime.HasValue ? m_client.LMPAsDateTime.Value.ToString("dd/MM/yyyy") : string.Empty;
                    m_client.DOB = m_client.DOBAsDateTime.HasValue ? m_client.DOBAsDateTime.Value.ToString("dd/MM/yyyy") : string.Empty;
                    m_client.AgreedEDD = m_client.AgreedEDDAsDateTime.HasValue ? m_client.AgreedEDDAsDateTime.Value.ToString("dd/MM/yyyy") : string.Empty;
                    // Only new clients have missing height or weight replaced with 0, so a new
                    // client's HeightWeight reads "0/0" at worst, while an edited client can keep
                    // an empty side.
                    m_client.Height = m_client.Height.HasValue ? m_client.Height : 0f;
                    m_client.Weight = m_client.Weight.HasValue ? m_client.Weight : 0f;
                    m_client.HeightWeight = GetHeightWeight(m_client.Height, m_client.Weight);

                    // A result above zero counts as success. The message goes out before the pop
                    // so that listening pages refresh with the saved client.
                    if (await clientData.CreateLocalItemAsync(m_client) > 0)
                    {
                        MessagingCenter.Send<ComposeClientView>(this, Messages.ClientUpdated);
                        await Navigation.PopAsync(); // pop compose page
                    }
                    else
                    {
                        await DisplayAlert("Warning", "Failed to save client.", "OK");
                    }
                }
                else
                {
                    m_client.GravidaParity = GetGravidaParity(m_client.Gravida, m_client.Parity);
                    m_client.ClientAddress = ComposeAddress(m_client.Address1, m_client.Address2, m_client.Address3);
                    m_client.LMP = m_client.LMPAsDateTime.HasValue ? m_client.LMPAsDateTime.Value.ToString("dd/MM/yyyy") : string.Empty;
                    m_client.DOB = m_client.DOBAsDateTime.HasValue ? m_client.DOBAsDateTime.Value.ToString("dd/MM/yyyy") : string.Empty;
                    m_client.AgreedEDD = m_client.AgreedEDDAsDateTime.HasValue ? m_client.AgreedEDDAsDateTime.Value.ToString("dd/MM/yyyy") : string.Empty;
                    m_client.HeightWeight = GetHeightWeight(m_client.Height, m_client.Weight);

                    if (await clientData.UpdateLocalItemAsync(m_client) > 0)
                    {
                        MessagingCenter.Send<ComposeClientView>(this, Messages.ClientUpdated);
                        await Navigation.PopAsync(); // pop compose page
                    }
                    else
                    {
                        await DisplayAlert("Warning", "Failed to save client.", "OK");
                    }
                }
            }
        }
        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, which shows one alert and
        /// returns false. DisplayAlert is not awaited, so the method returns while the alert is
        /// still on screen.
        /// </summary>
        private bool VerifyData(Av_Client client)
        {
            if (string.IsNullOrWhiteSpace(client.FirstName))
            {
                DisplayAlert("Warning", "Please enter first name.", "OK");
                return false;
            }
            else if (string.IsNullOrWhiteSpace(client.Surname))
            {
                DisplayAlert("Warning", "Please enter surname.", "OK");
                return false;
            }

            else if (string.IsNullOrWhiteSpace(client.NHINumber))
            {
                // When the NHI number is blank, the NZ section requires it and the AU section
                // requires a Medicare number instead. In AU mode a filled NHI field skips the
                // Medicare check, because this is an else-if chain.
                if (isNZ.IsVisible)
                {
                    DisplayAlert("Warning", "Please enter NHI number.", "OK");
                    return false;
                }
                else if (isAU.IsVisible)
                {
                    if (string.IsNullOrWhiteSpace(client.MedicareNo))
                    {
                        DisplayAlert("Warning", "Please enter Medicare number.", "OK");
                        return false;
                    }
                }
            }
            else if (!VerifyNHINumber(client.NHINumber))
            {
                // A filled but malformed NHI number blocks saving only in NZ mode; in AU mode the
                // code falls through to the date checks.
                if (isNZ.IsVisible)
                {
                    DisplayAlert("Warning", "Invaild NHI number. NHI number needs to be 3 uppercase alphabetic characters followed by 4 numbers.", "OK");
                    return false;
                }
            }

            // The date checks use a separate if, so they run only after the name and identifier
            // checks have passed.
            if (client.DOBAsDateTime == null || client.DOBAsDateTime == DateTime.Today)
            {
                DisplayAlert("Warning", "Please enter DOB.", "OK");
                return false;
            }
            else if (client.LMPAsDateTime == null || client.LMPAsDateTime == DateTime.Today)
            {
                DisplayAlert("Warning", "Please enter LMP.", "OK");
                return false;
            }
            else if (client.AgreedEDDAsDateTime == null)
            {
                DisplayAlert("Warning", "Please enter EDD.", "OK");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts exactly seven characters: three uppercase ASCII letters followed by four digits.
        /// For example "ABC1234" passes, "abc1234" fails at index 0 and "AB12345" fails at index 2.
        /// </summary>
        bool VerifyNHINumber(string nhiNumber)
        {
            if(nhiNumber.Length != 7)
            {
                return false;
            }

            var characters = nhiNumber.ToCharArray();
            for(int i = 0; i < characters.Length; i++)
            {
                if (i < 3)//Index starts from 0. so first 3 character indexs are 0 ~ 2.
                {
                    if(characters[i] < 'A' || characters[i] > 'Z')
                    {
                        return false;
                    }
                }
                else
                {
                    if(characters[i] < '0' || characters[i] > '9')
                    {
                        return false;
                    }
                }
            }

            return true;

        }

        string ComposeAddress(string address1, string address2, string address3)
        {
            StringBuilder fullAddress = new StringBuilder();
            if( !string.IsNullOrEmpty(address1))
            {
                fullAddress.Append(address1);
                fullAddress.Append(", ");
            }

            if (!string.IsNullOrEmpty(address2))
            {
                fullAddress.Append(address2);
                fullAddress.Append(", ");
            }

            fullAddress.Append(address3);
            return fullAddress.ToString();
        }
    }
}
