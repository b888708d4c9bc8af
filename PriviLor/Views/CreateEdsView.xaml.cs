namespace PriviLor.Views
{
    using PriviLor.DataAccess;
    using PriviLor.ServiceModels;
    using PriviLor.Mobile;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class CreateEdsView : ExpectContentPage
    {
        public bool IsNewItemCreated { get; private set; }
        public int NewItemID { get; private set; }
        public bool IsItemEdited { get; private set; }
        /// <summary>
        /// Null means this page creates a new screening; a value means it edits the existing row
        /// loaded by that ID.
        /// </summary>
        public int? AntenatalRowID { get { return m_anteNatalID; } }

        private Av_Client m_client;
        private int? m_anteNatalID = null;
        private Av_Eds m_av;

        public CreateEdsView(Av_Client client, int? anteNatalID = null)
        {
            InitializeComponent();

            m_client = client;
            m_anteNatalID = anteNatalID;

            // With no ID a blank record is bound for the client; otherwise the stored record is
            // loaded and edited in place through the bindings.
            if (!anteNatalID.HasValue)
            {
                m_av = new Av_Eds();
                m_av.ClientID = m_client.ClientID;
            }
            else
            {
                var edsA = new EdsAccess();
                m_av = edsA.GetItem(anteNatalID.Value);
            }

            // On iOS the layout is pushed down 44 units so the content starts below the top bar.
            if (Device.RuntimePlatform == Device.iOS)
            {
                layoutStack.Margin = new Thickness(0, 44, 0, 0);
            }

            BindingContext = m_av;
        }

        async void SaveClicked(object sender, EventArgs e)
        {
            // All ten answers are nullable and must hold a value before anything is written; one
            // missing answer stops the save with a warning.
            if (!m_av.Laugh.HasValue ||
                !m_av.Enjoyment.HasValue ||
                !m_av.Blame.HasValue ||
                !m_av.Anxious.HasValue ||
                !m_av.Scared.HasValue ||
                !m_av.GettingOnTop.HasValue ||
                !m_av.Sleeping.HasValue ||
                !m_av.Miserable.HasValue ||
                !m_av.Crying.HasValue ||
                !m_av.Harming.HasValue)
            {
                await DisplayAlert("Warning", "Please populate all fields.", "OK");
                return;
            }

            if (!m_anteNatalID.HasValue)
            {
                var edsA = new EdsAccess();

                // New records are flagged local and linked to the client's ID, row and pregnancy
                // before the insert.
                m_av.Local = true;
                m_av.ClientID = m_client.ClientID;
                m_av.ClientRowID = m_client.RowId;
                m_av.PregID = edsA.GetPregIdForClient(m_av.ClientID);

                int rows = await edsA.CreateLocalItemAsync(m_av);

                if (rows > 0)
                {
                    // RowId is read only after an insert that reports at least one row; a zero
                    // count keeps the page open with a warning.
                    NewItemID = m_av.RowId;
                    IsNewItemCreated = true;

                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Warning", "Failed to save Eds.", "OK");
                }
            }
            else
            {
                var edsA = new EdsAccess();
                int rows = await edsA.UpdateLocalItemAsync(m_av);

                if (rows > 0)
                {
                    // The caller checks IsItemEdited or IsNewItemCreated after the pop to learn
                    // which outcome happened.
                    IsItemEdited = true;
                    await Navigation.PopAsync();
                }
                else
                {
                    await DisplayAlert("Warning", "Failed to save Eds.", "OK");
                }
            }
        }
    }
}
