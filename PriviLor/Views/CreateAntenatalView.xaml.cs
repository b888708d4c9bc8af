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
		/// <summary>
		/// Page for adding or editing an antenatal visit; maturity is recalculated whenever either
		/// date picker changes.
		/// </summary>
		Av_Client m_client;
		int? m_anteNatalID;
		Av_Antenatal m_av;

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

			// Both date pickers share one handler so the maturity stays in step with whichever
			// picker is used.
			anDatePicker.DateSelected += AnDatePicker_DateSelected;
			anDatePickerAU.DateSelected += AnDatePicker_DateSelected;

			if (!anteNatalID.HasValue)
			{
				m_av = new Av_Antenatal();
				m_av.ClientID = m_client.ClientID;
				m_av.ANDate = DateTime.Today;
				m_av.NextVisit = DateTime.Today;
				// Maturity is calculated at once so a new form opens with a value for today's
				// date.
				m_av.CalculateMaturity();
			}
			else
			{
				AntenatalAccess access = new AntenatalAccess();
				m_av = access.GetItem(anteNatalID.Value);
				// An empty next visit date is shown as today, since the picker needs a date.
				m_av.NextVisit = m_av.NextVisit ?? DateTime.Today;
			}

			BindingContext = m_av;
		}

		void AnDatePicker_DateSelected(object sender, DateChangedEventArgs e)
		{
			m_av.CalculateMaturity();
		}

		private async void SaveClicked(object sender, EventArgs e)
		{
			if (!m_anteNatalID.HasValue)
			{
				AntenatalAccess access = new AntenatalAccess();

				m_av.Local = true;
				// Keeps NextVisit non-null on insert even if the bound value was cleared.
				m_av.NextVisit = m_av.NextVisit ?? DateTime.Today;
				m_av.ClientID = m_client.ClientID;
				m_av.ClientRowID = m_client.RowId;
				m_av.PregID = access.GetPregIdForClient(m_av.ClientID);
				// ANDate gets the current time merged in before storing; edits save the date as
				// bound without this step or a pregnancy lookup.
				m_av.ANDate = access.AppendTimeToDate(m_av.ANDate);
				if (await access.CreateLocalItemAsync<Av_Antenatal>(m_av) > 0)
				{
					NewItemID = m_av.RowId;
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
				if (await access.UpdateLocalItemAsync<Av_Antenatal>(m_av) > 0)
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

		void BindPickerData(Av_Antenatal av)
		{
		}
	}
}
