/*
 * Code-behind for a page whose content comes from its XAML; the constructor only loads it.
 */
using Xamarin.Forms;

namespace PriviLor.Views
{
    public partial class AboutView : ContentPage
    {
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
