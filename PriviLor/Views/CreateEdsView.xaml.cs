/*
 * Shows a form for one client's Eds record and saves it, creating a new record when no ID is given
 * or editing the stored one otherwise. The constructor builds or loads the record and binds the
 * form to it, so the XAML controls write the user's answers straight into m_eds. SaveClicked
 * refuses to save until all ten answers are set, then inserts or updates through EdsAccess. If the
 * save succeeds, it sets the matching result flag and pops the page, so the caller can read the
 * public properties once the page is gone.
 */
namespace PriviLor.Views
{
    using PriviLor.DataAccess;
    using PriviLor.ServiceModels;
    using PriviLor.Shared;
    using PriviLor.Mobile;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class CreateEdsView : ExpectContentPage
    {
        /// <summary>
        /// Stays false unless a save succeeds, so leaving the page without saving reports that
        /// nothing changed.
        /// </summary>
        public bool IsNewItemCreated { get; private set; }
        public int NewItemID { get; private set; }
        public bool IsItemEdited { get; private set; }
        /// <summary>
        /// Still null after a new record is created, because only the constructor sets m_edsID.
        /// </summary>
        public int? EdsRowID { get { return m_edsID; } }

        private Av_Client m_client;
        /// <summary>
        /// Null means create mode, and SaveClicked uses this to choose between insert and update.
        /// </summary>
        private int? m_edsID = null;
        private Av_Eds m_eds;

        public CreateEdsView(Av_Client client, int? edsID = null)
        {
            InitializeComponent();

            m_client = client;
            m_edsID = edsID;

            if (!edsID.HasValue)
            {
                m_eds = new Av_Eds();
                m_eds.ClientID = m_client.ClientID;
            }
            else
            {
                var edsAccess = new EdsAccess();
                m_eds = edsAccess.GetItem(edsID.Value);
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                layoutStack.Margin = new Thickness(0, ExpectConstants.ViewTopMarginOniOS, 0, 0);
            }

            // The bound controls edit m_eds in place, so SaveClicked sees the user's entries
            // without reading any control.
            BindingContext = m_eds;
        }

        async void SaveClicked(object sender, EventArgs e)
        {
            // Each answer is nullable, so an untouched field stays null. If any of the ten is
            // missing, a warning is shown and nothing is written.
            if (!m_eds.Laugh.HasValue ||
                !m_eds.Enjoyment.HasValue ||
                !m_eds.Blame.HasValue ||
                !m_eds.Anxious.HasValue ||
                !m_eds.Scared.HasValue ||
                !m_eds.GettingOnTop.HasValue ||
                !m_eds.Sleeping.HasValue ||
                !m_eds.Miserable.HasValue ||
                !m_eds.Crying.HasValue ||
                !m_eds.Harming.HasValue)
            {
                await DisplayAlert("Warning", "Please populate all fields.", "OK");
                return;
            }

            if (!m_edsID.HasValue)
            {
                var edsAccess = new EdsAccess();

                m_eds.Local = true;
                m_eds.ClientID = m_client.ClientID;
                m_eds.ClientRowID = m_client.RowId;
                m_eds.PregID = edsAccess.GetPregIdForClient(m_eds.ClientID);

                int rows = await edsAccess.CreateLocalItemAsync(m_eds);

                // A zero row count counts as failure, and the page stays open with the user's
                // entries intact.
                if (rows > 0)
                {
                    // Read after the insert returns, so it holds whatever RowId the record carries
                    // at that point.
                    NewItemID = m_eds.RowId;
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
                var edsAccess = new EdsAccess();
                // The update path leaves Local, ClientID and PregID as they were loaded.
                int rows = await edsAccess.UpdateLocalItemAsync(m_eds);

                if (rows > 0)
                {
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
