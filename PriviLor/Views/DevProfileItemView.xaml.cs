/*
 * Content page whose constructor builds its controls from the companion XAML definition.
 */
using PriviLor.ServiceModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
    public partial class DevProfileItemView : ContentPage
    {
        public DevProfileItemView()
        {
            InitializeComponent();
        }
    }
}
