/*
 * Picks a client for an appointment, either from the given list or as a typed name. Typing filters
 * the list, and tapping a match fills the text box and hides the list. When the page disappears,
 * its final choice is settled: text that differs from the selected client's full name becomes a
 * new Av_Client with only FirstName set. The caller reads Client and IsSaved, and IsSaved is true
 * only when the page was left through Save.
 */
namespace PriviLor.Views
{
    using PriviLor.DataAccess;
    using PriviLor.Mobile;
    using PriviLor.ServiceModels;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class EnterAppointmentClientView : ContentPage
    {
        private IList<Av_Client> _clientList;
        private Av_Client _selectedClient;

        /// <summary>
        /// Leaving with the back button keeps this false, even though Client may still hold a
        /// value.
        /// </summary>
        private bool _isSaved = false;

        public EnterAppointmentClientView(IList<Av_Client> clientList)
        {
            InitializeComponent();

            _clientList = clientList;
            _selectedClient = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reassigning the list on every appearance clears any earlier filter.
            clientListView.ItemsSource = _clientList;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // For example, if "Ann Lee" is picked and the text is then edited to "Ann", the result
            // is a new client with FirstName "Ann". Blank text gives null.
            if (_selectedClient == null || textClientName.Text != _selectedClient.FullName)
            {
                if (!string.IsNullOrWhiteSpace(textClientName.Text))
                {
                    _selectedClient = new Av_Client();
                    _selectedClient.FirstName = textClientName.Text;
                }
                else
                {
                    _selectedClient = null;
                }
            }
        }

        public Av_Client Client { get { return _selectedClient; } }
        public bool IsSaved { get { return _isSaved; } }

        void ShowList(string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                // Matches are case-insensitive prefixes of first name, surname or full name, and
                // null names are skipped. For example, "jo" matches "John" or "Jones". Results are
                // sorted by full name, and at most ten are shown.
                var matches = _clientList.Where(u =>
                    (u.FirstName != null && u.FirstName.StartsWith(text, StringComparison.CurrentCultureIgnoreCase)) ||
                    (u.Surname != null && u.Surname.StartsWith(text, StringComparison.CurrentCultureIgnoreCase)) ||
                    (u.FullName != null && u.FullName.StartsWith(text, StringComparison.CurrentCultureIgnoreCase)))
                    .OrderBy(u => u.FullName)
                    .Take(10);

                clientListView.ItemsSource = matches;
            }
            else
            {
                // Empty or whitespace text restores the full list in its original order.
                clientListView.ItemsSource = _clientList;
            }
        }

        private void TextClientName_TextChanged(object sender, TextChangedEventArgs e)
        {
            ShowList(e.NewTextValue);
        }

        private void ClientListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem raises this event again with null, and this check ignores that
            // second call.
            if (e.SelectedItem != null)
            {
                _selectedClient = e.SelectedItem as Av_Client;

                textClientName.Text = _selectedClient.FullName;
                clientListView.SelectedItem = null;
                clientListView.IsVisible = false;
                // The list is hidden here and shown again when the text box regains focus.
                textClientName.Unfocus();
            }
        }

        private void textClientName_Focused(object sender, FocusEventArgs e)
        {
            clientListView.IsVisible = true;
        }

        async void SaveClicked(object sender, EventArgs e)
        {
            _isSaved = true;
            await Navigation.PopAsync();
        }
    }
}
