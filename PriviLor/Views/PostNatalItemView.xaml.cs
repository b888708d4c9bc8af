/*
 * Xamarin.Forms page whose constructor only loads its XAML-declared layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
    public partial class PostNatalItemView : ContentPage
    {
        public PostNatalItemView()
        {
            InitializeComponent();
        }
    }
}
