/*
 * A Xamarin.Forms page lists the ObHistoryDetails records; the caller must assign that property
 * before the page appears, and any row selection is cleared at once.
 */
using PriviLor.ServiceModels;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ObHistoryDetailsView : ContentPage
    {
        public IEnumerable<Av_ObHistoryDetails> ObHistoryDetails { get; set; }
        public ObHistoryDetailsView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A null collection leaves the list's current ItemsSource unchanged.
            if (null != ObHistoryDetails) {
                listView.ItemsSource = ObHistoryDetails;
            }
        }

        private void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection raises ItemSelected again with a null item, which just resets
            // it once more.
            listView.SelectedItem = null;
        }
    }
}
