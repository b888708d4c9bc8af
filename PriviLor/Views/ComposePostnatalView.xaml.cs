/*
 * Creates or edits a client's postnatal visit on a page with mother and baby sections, switched by
 * two buttons. OnAppearing builds the visit once. A new visit gets today's date, the midwife from
 * ClientAccess, and baby screening results from an earlier visit; an edit loads the stored visit
 * by row id. SaveClicked requires a midwife and a location from the pickers. It then creates or
 * updates the visit through PostnatalAccess and pops the page, setting the outcome properties only
 * on success.
 */
using System;
using System.Linq;

using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
	public partial class ComposePostnatalView : ExpectContentPage
	{
		Av_Client m_client;
		/// <summary>
		/// Null selects create mode both when the visit is built and when it is saved.
		/// </summary>
		int? m_postnatalID;
		Av_PNVisit m_pnvisit;

		public bool IsNewItemCreated { get; private set; }
		public int NewItemID { get; private set; }
		public bool IsItemEdited { get; private set; }

		public int? PostNatalRowID
		{
			get { return m_postnatalID; }
		}

		public ComposePostnatalView (Av_Client client, int? postnatalID = null)
		{
			InitializeComponent ();
			m_client = client;
			m_postnatalID = postnatalID;
		}

		/// <summary>
		/// The visit is built here rather than in the constructor, on the first appearance only, so
		/// unsaved changes on the bound object stay when the page appears again.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			if (m_pnvisit != null)
				return;

			if (!m_postnatalID.HasValue)
			{
				m_pnvisit = new Av_PNVisit();
				m_pnvisit.ClientID = m_client.ClientID;
				m_pnvisit.PNDate = DateTime.Today;

				Title = "New Postnatal visit";

				ClientAccess access = new ClientAccess();
				// This midwife is only a starting value; BindPickerData replaces it with the
				// visitByPicker choice on save.
				Av_Midwife midwife = access.GetMidWife();
				access.Dispose();
				if (midwife != null)
				{
					m_pnvisit.MidWifeId = midwife.MidWifeID;
					m_pnvisit.MidWifeName = midwife.MidWifeName;
				}

				PostnatalAccess postnatalAccess = new PostnatalAccess();

				//binds Guthries, hearing and red eye reflexdata
				//from the first existing visit
				//only on new form.
				var existingvisits = postnatalAccess.GetlAllItems(m_client.ClientID);
				postnatalAccess.Dispose();
				// A null or empty result leaves the baby screening fields at the new visit's
				// defaults.
				if (existingvisits!= null && existingvisits.Count() > 0)
				{
					m_pnvisit.BabyGuthriesTest = existingvisits.First().BabyGuthriesTest;
					m_pnvisit.BabyGuthriesDec = existingvisits.First().BabyGuthriesDec;

                    m_pnvisit.BabyHearingTest = existingvisits.First().BabyHearingTest;

                    m_pnvisit.RedEyeReflexDate = existingvisits.First().RedEyeReflexDate;
					m_pnvisit.RedEyeReflexTest = existingvisits.First().RedEyeReflexTest;

				}

			}
			else
			{
				Title = "Edit Postnatal visit";
				PostnatalAccess access = new PostnatalAccess();
				m_pnvisit = access.GetItem(m_postnatalID.Value);
				access.Dispose();
			}

			BindingContext = m_pnvisit;
			CustomBackButtonAction = CheckOnBackTapped;
			// Calling Switch with the mother button opens the page on the mother section. Switch
			// does not use the event args, so null is fine.
			Switch(bt_mother, null);
		}

		private async void SaveClicked(object sender, EventArgs e)
		{
			// A false result means a picker was empty and a warning was raised, so nothing is
			// saved.
			if (BindPickerData(m_pnvisit))
			{
				if (!m_postnatalID.HasValue)
				{
					using (PostnatalAccess access = new PostnatalAccess())
					{
						m_pnvisit.Local = true;
						m_pnvisit.ClientRowID = m_client.RowId;
						m_pnvisit.PregID = access.GetPregIdForClient(m_pnvisit.ClientID);
						// Only the date is passed here, since a postnatal visit has no separate
						// time field on this page.
						m_pnvisit.PNDate = access.AppendTimeToDate(m_pnvisit.PNDate);
						if (await access.CreateLocalItemAsync<Av_PNVisit>(m_pnvisit) > 0)
						{
							NewItemID = m_pnvisit.RowId;
							IsNewItemCreated = true;
							await Navigation.PopAsync();
						}
						else
						{
							await DisplayAlert("Warning", "Failed to save Postnatal visit.", "OK");
						}
					}
				}
				else
				{
					using (PostnatalAccess access = new PostnatalAccess())
					{
						m_pnvisit.PregID = access.GetPregIdForClient(m_pnvisit.ClientID);
						m_pnvisit.PNDate = access.AppendTimeToDate(m_pnvisit.PNDate);
						if (await access.UpdateLocalItemAsync<Av_PNVisit>(m_pnvisit) > 0)
						{
							IsItemEdited = true;
							await Navigation.PopAsync();
						}
						else
						{
							await DisplayAlert("Warning", "Failed to save Postnatal visit.", "OK");
						}
					}
				}
			}
		}


		void Switch(object sender, EventArgs e)
		{
			// The section follows the sender's text: any text containing "mother", in any case,
			// shows the mother grid, and any other button, such as bt_baby, shows the baby grid.
			if ((sender as Button).Text.ToLower().Contains("mother"))
			{
				HideGrids(motherbox, babybox);
				ActivateButtons(bt_mother, bt_baby);
			}
			else
			{
				HideGrids(babybox, motherbox);
				ActivateButtons(bt_baby, bt_mother);
			}
		}

		/// <summary>
		/// The grid to show comes first; after a call, exactly one of the two is visible.
		/// </summary>
		void HideGrids(Grid toShow, Grid toHide)
		{
			toShow.IsVisible = true;
			toHide.IsVisible = false;
		}

		void ActivateButtons(Button toShow, Button toHide)
		{
			// A Style is created when missing so that BaseResourceKey can be set on it; the key
			// makes the style inherit from the named resource style.
			if (toShow.Style == null) { toShow.Style = new Style(typeof(Button)); }
			if (toHide.Style == null) { toHide.Style = new Style(typeof(Button)); }

			toShow.Style.BaseResourceKey = "ButtonSelectedStyle";
			toHide.Style.BaseResourceKey = "ButtonNotSelectedStyle";
		}

		bool BindPickerData(Av_PNVisit visit)
		{
			// The checks run in order, so only the first missing choice is reported. If only the
			// location is missing, the midwife fields have already been written to the visit.
			if (visitByPicker.SelectedItem != null)
			{
				Av_Midwife midwife = visitByPicker.SelectedItem as Av_Midwife;
				visit.MidWifeId = midwife.MidWifeID;
				visit.MidWifeName = midwife.MidWifeName;
			}
			else
			{
				DisplayAlert("Warning", "Please choose Visit by", "OK");
				return false;
			}
			if (locationPicker.SelectedItem != null)
			{
				Av_PNLocation location = locationPicker.SelectedItem as Av_PNLocation;
				visit.LocationId = location.ID;
				visit.LocationDesc = location.Description;
			}
			else
			{
				DisplayAlert("Warning", "Please choose Location of visit", "OK");
				return false;
			}

			return true;
		}
	}
}
