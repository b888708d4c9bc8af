/*
 * Builds a new client note, or loads an existing one by row id, binds it to the form, and saves it
 * to local storage. The constructor picks create or edit mode from whether a row id was passed.
 * For a new note it also hides either the private fields or the contact type fields, depending on
 * note type. SaveClicked copies the picker choices onto the note, requires a contact type for note
 * types 1 and 3, then creates or updates through NotesAccess. The outcome properties are set only
 * on a successful save, just before the page pops.
 */
using System;

using PriviLor.ClientModels;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace PriviLor.Views
{
	public partial class ComposeNotes : ContentPage
	{
		Av_Client m_client;
		/// <summary>
		/// Null means a new note. It is never reassigned after a create, so the save path always
		/// follows the value passed to the constructor.
		/// </summary>
		int? m_notesrowid;
		Av_Note m_notes;

		public bool IsNewItemCreated { get; private set; }
		public int NewItemID { get; private set; }

		public bool IsItemEdited { get; private set; }

		public int? NotesRowID
		{
			get { return m_notesrowid; }
		}

		public ComposeNotes (Av_Client client, int? noteType, int? notesId = null)
		{
			InitializeComponent ();
			m_client = client;
			m_notesrowid = notesId;

			lb_clientname.Text = m_client.FullName;

			// Fields are hidden only for new notes; an edited note skips this branch and keeps
			// every field visible.
			if (!notesId.HasValue)
			{
				// Types 1 and 3 carry a contact type, which SaveClicked requires, so the private
				// checkbox is hidden; any other type hides the contact type picker instead.
				if (noteType == 1 || noteType == 3)
				{
					lb_private.IsVisible = false;
					cb_private.IsVisible = false;
				}
				else
				{
					lb_contactType.IsVisible = false;
					contactTypePicker.IsVisible = false;
				}

				m_notes = new Av_Note();
				m_notes.ClientID = m_client.ClientID;
				// Date and time are held apart here and merged into NoteDate by AppendTimeToDate
				// on save.
				m_notes.NoteDate = DateTime.Today;
				m_notes.NoteTime = DateTime.Now.TimeOfDay;
				m_notes.NoteType = noteType;

				Title = "New Note";
			}
			else
			{
				NotesAccess access = new NotesAccess();
				m_notes = access.GetItem(notesId.Value);
				access.Dispose();
				Title = "Edit Note";
			}

			BindingContext = m_notes;
		}

		void BindPickerData()
		{
			// An unselected picker leaves the note's current values, so an edited note keeps its
			// stored type when its picker is untouched.
			if (notePicker.SelectedItem != null)
			{
				SelectionItemModel model = notePicker.SelectedItem as SelectionItemModel;
				m_notes.NoteType = model.ItemValue;
				m_notes.NoteTypeDescription = model.ItemDescription;
			}

			if (contactTypePicker.SelectedItem != null)
			{
				SelectionItemModel model = contactTypePicker.SelectedItem as SelectionItemModel;
				m_notes.ContactNoteType = model.ItemValue;
				m_notes.ContactNoteTypeDescription = model.ItemDescription;
			}
		}

		private async void SaveClicked(object sender, EventArgs e)
		{
			BindPickerData();

			// The check runs after BindPickerData, so a type just chosen in the picker is the one
			// tested.
			if (m_notes.NoteType == 1 || m_notes.NoteType == 3)
			{
				if (!m_notes.ContactNoteType.HasValue)
				{
					await DisplayAlert("Warning", "Please select a contact type.", "OK");
					return;
				}
			}

			if (!m_notesrowid.HasValue)
			{
				using (NotesAccess access = new NotesAccess())
				{
					m_notes.Local = true;
					m_notes.ClientRowID = m_client.RowId;
					m_notes.PregID = access.GetPregIdForClient(m_notes.ClientID);
					m_notes.NoteDate = access.AppendTimeToDate(m_notes.NoteDate, m_notes.NoteTime);
					if (await access.CreateLocalItemAsync<Av_Note>(m_notes) > 0)
					{
						NewItemID = m_notes.RowId;
						IsNewItemCreated = true;
						await Navigation.PopAsync();
					}
					else
					{
						await DisplayAlert("Warning", "Failed to save Notes.", "OK");
					}
				}
			}
			else
			{
				using (NotesAccess access = new NotesAccess())
				{
					m_notes.PregID = access.GetPregIdForClient(m_notes.ClientID);
					m_notes.NoteDate = access.AppendTimeToDate(m_notes.NoteDate, m_notes.NoteTime);
					if (await access.UpdateLocalItemAsync<Av_Note>(m_notes) > 0)
					{
						IsItemEdited = true;
						await Navigation.PopAsync();
					}
					else
					{
						await DisplayAlert("Warning", "Faled to save notes.", "OK");
					}
				}
			}
		}
	}
}
