/*
 * Creates or edits a client's antenatal record. The constructor builds or loads the record,
 * defaults NextVisit to today when it is empty, and hooks both date pickers to recalculate
 * maturity whenever a date is chosen. SaveClicked either fills in the client, pregnancy and local
 * fields and creates the record, or updates the loaded record as edited. On success it sets the
 * matching outcome property and pops the page.
 */
using System;


using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
	public partial class CreateAntenatalView : ExpectContentPage
	{
		Av_Client m_client;
		int? m_anteNatalID;
		Av_Antenatal m_antenatal;

		public bool IsNewItemCreated { get; private set; }
		public int NewItemID { get; private set; }
		public bool IsItemEdited { get; private set; }

		public int? AntenatalRowID
		{
			get { return m_anteNatalID; }
		}

		public CreateAntenatalView (Av_Client client, int? anteNatalID = null)
		{
			InitializeComponent ();
			m_client = client;
			m_anteNatalID = anteNatalID;

			// Both pickers share one handler, so choosing a date in either one recalculates
			// maturity on the bound record.
			anDatePicker.DateSelected += AnDatePicker_DateSelected;
			anDatePickerAU.DateSelected += AnDatePicker_DateSelected;

			if (!anteNatalID.HasValue)
			{
				m_antenatal = new Av_Antenatal();
				m_antenatal.ClientID = m_client.ClientID;
				m_antenatal.ANDate = DateTime.Today;
				m_antenatal.NextVisit = DateTime.Today;
				// Maturity is computed at once, so a new form shows a value before any date is
				// picked.
				m_antenatal.CalculateMaturity();
			}
			else
			{
				AntenatalAccess access = new AntenatalAccess();
				m_antenatal = access.GetItem(anteNatalID.Value);
				// A stored record without a next visit gets today before binding, so the picker
				// starts from a date.
				m_antenatal.NextVisit = m_antenatal.NextVisit ?? DateTime.Today;
			}

			BindingContext = m_antenatal;
		}

		void AnDatePicker_DateSelected(object sender, DateChangedEventArgs e)
		{
			m_antenatal.CalculateMaturity();
		}

		private async void SaveClicked(object sender, EventArgs e)
		{
			if (!m_anteNatalID.HasValue)
			{
				AntenatalAccess access = new AntenatalAccess();

				m_antenatal.Local = true;
				m_antenatal.NextVisit = m_antenatal.NextVisit ?? DateTime.Today;
				m_antenatal.ClientID = m_client.ClientID;
				m_antenatal.ClientRowID = m_client.RowId;
				m_antenatal.PregID = access.GetPregIdForClient(m_antenatal.ClientID);
				m_antenatal.ANDate = access.AppendTimeToDate(m_antenatal.ANDate);
				if (await access.CreateLocalItemAsync<Av_Antenatal>(m_antenatal) > 0)
				{
					// NewItemID is read from RowId only after CreateLocalItemAsync reports a
					// positive count.
					NewItemID = m_antenatal.RowId;
					IsNewItemCreated = true;
					await Navigation.PopAsync();
				}
				else
				{
					await DisplayAlert("Warning", "Failed to save antenatal.", "OK");
				}
			}
			else
			{
				AntenatalAccess access = new AntenatalAccess();
				// Edits skip the pregnancy lookup and the ANDate time adjustment done for new
				// records, and save the record as it was loaded and changed.
				if (await access.UpdateLocalItemAsync<Av_Antenatal>(m_antenatal) > 0)
				{
					IsItemEdited = true;
					await Navigation.PopAsync();
				}
				else
				{
					await DisplayAlert("Warning", "Failed to save antenatal.", "OK");
				}
			}
		}

		void BindPickerData(Av_Antenatal antenatal)
		{
		}
	}
}
