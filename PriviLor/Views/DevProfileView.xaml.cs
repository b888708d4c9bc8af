using PriviLor.ServiceModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PriviLor.DataAccess;
using PriviLor.ViewModels;

namespace PriviLor.Views
{
    public partial class DevProfileView : CarouselPage
    {
        int ClientID { get; set;}

        public DevProfileView(Int32 clientId)
        {
            InitializeComponent();
            // Must be set before InitializeItemViews, which builds the view model from this client
            // ID.
            ClientID = clientId;
            InitializeItemViews();
        }

        /// <summary>
        /// Called unawaited from the constructor, so pages are added after construction returns and
        /// exceptions never reach the caller. The view model is built off the UI thread and the
        /// page is changed back on the main thread.
        /// </summary>
        private async void InitializeItemViews()
        {
            #region Bind ViewModel and add Pages
            await Task.Run(() =>
            {
                DevprofileViewModel profileVM = new DevprofileViewModel(ClientID);
                Device.BeginInvokeOnMainThread(() =>
                {
                    BindingContext = profileVM;

                    foreach (var viewPage in profileVM.Pages)
                    {
                        this.Children.Add(viewPage);
                    }
                });
            });
            #endregion Bind ViewModel and add Pages
        }
    }
}
