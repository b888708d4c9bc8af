/*
 * Shows unprocessed lab results in a list. The page creates its model on the main thread, then
 * either binds the results to the list or, when there are none, replaces the whole content with a
 * default message label. Selecting a result opens a detail page for it.
 */
using PriviLor.ServiceModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviLor.ViewModels;

namespace PriviLor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UnprocessedLabResultList : ContentPage
	{
        UnprocessedLabResultListModel model;
        
		public UnprocessedLabResultList()
		{
			InitializeComponent();
            InitializeItemViews();
		}

        private void InitializeItemViews()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                model = new UnprocessedLabResultListModel();
                // The selection handler is attached only when there are items; in the other branch
                // Content is replaced, so the list is not shown at all.
                if (model.LabResults.Count() > 0)
                {
                    Lv_LabResults.ItemsSource = model.LabResults;
                    Lv_LabResults.ItemSelected += Lv_LabResults_ItemSelected;
                }
                else
                {
                    Content = model.GetCustomeMessageLabel();
                }
            });
        }

        async void Lv_LabResults_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The SelectedItem check ignores the event raised when the selection is cleared below,
            // and clearing it lets the same result be chosen again.
            if (model != null && Lv_LabResults.SelectedItem != null)
            {
                var page = new UnprocessedLabResultView(new List<Av_LabResult>() { e.SelectedItem as Av_LabResult });
                await Navigation.PushAsync(page);
                //Deselect Item
                Lv_LabResults.SelectedItem = null;
            }
        }
	}
}
