/*
 * Edits the discussion date and comments of the Av_CarePlan bound as this page's BindingContext.
 * OnAppearing snapshots the item and loads the date picker and comments editor. Save copies the
 * controls back, flags the item Local and writes it through CarePlanAccess, restoring the snapshot
 * if the write throws, then pops the page. Default fills the editor with the stored default
 * comments for the snapshot's topic.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PriviLor.ServiceModels;
using PriviLor.DataAccess;
using System.Collections.Generic;
using System.Linq;

namespace PriviLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditCarePlanView : ContentPage
    {
        /// <summary>
        /// Snapshot taken each time the page appears with a care plan bound; a failed save rolls
        /// back to it and Default reads its topic.
        /// </summary>
        Av_CarePlan _originalCarePlan;

        public EditCarePlanView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Av_CarePlan dataItem = BindingContext as Av_CarePlan;

            if (dataItem != null)
            {
                _originalCarePlan = new Av_CarePlan()
                {
                    CPTopic = dataItem.CPTopic,
                    DateDiscussed = dataItem.DateDiscussed,
                    Comments = dataItem.Comments,
                    Local = dataItem.Local
                };

                // An item with no discussion date starts the picker at today's date.
                datePicker.Date = (dataItem.DateDiscussed.HasValue) ? dataItem.DateDiscussed.Value : DateTime.Today;
                commentsEditor.Text = dataItem.CommentsText;
            }
        }

        async void SaveButtonClicked(object sender, System.EventArgs e)
        {
            Av_CarePlan carePlan = BindingContext as Av_CarePlan;

            carePlan.DateDiscussed = datePicker.Date;
            carePlan.Comments = commentsEditor.Text;
            carePlan.Local = true; // indicate the change to the entry

            // write the updated data
            try
            {
                using (var db = new CarePlanAccess())
                {
                    await db.UpdateLocalItemAsync(carePlan);
                }
            }
            catch (Exception exc)
            {
                // Revert the in-memory edits so the bound item matches what was stored; the page
                // still closes after the alert.
                carePlan.DateDiscussed = _originalCarePlan?.DateDiscussed;
                carePlan.Comments = _originalCarePlan.Comments;
                carePlan.Local = _originalCarePlan.Local;

                await DisplayAlert("Error", exc.Message, "OK");
            }

            await Navigation.PopAsync();
        }

        void ClearButtonClicked(object sender, System.EventArgs e)
        {
            // Clearing resets only the controls; nothing is written until Save.
            commentsEditor.Text = null;
            datePicker.Date = DateTime.Today;
        }

        async void DefaultButtonClicked(object sender, System.EventArgs e)
        {
            using (LibraryAccess db = new LibraryAccess())
            {
                List<Av_CarePlanDefaultComment> defcomments = await db.GetCarePlanDefaultCommentsAsync(_originalCarePlan.CPTopic);
                // Each default comment goes on its own line, so two stored comments fill two lines
                // of the editor.
                commentsEditor.Text = string.Join(System.Environment.NewLine, defcomments.Select(u => u.DefaultComment).ToList());
            }
        }
    }
}
