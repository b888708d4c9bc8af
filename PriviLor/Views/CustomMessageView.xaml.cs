/*
 * Xamarin.Forms content page whose constructor loads the layout declared in its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PriviLor.ServiceModels;
using PriviLor.DataAccess;

namespace PriviLor.Views
{
    public partial class CustomMessageView : ContentPage
    {
        public CustomMessageView()
        {
            InitializeComponent();
        }
    }
}
