/*
 * Code-behind for a Xamarin.Forms page defined in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
    public partial class BabyItemView : ContentPage
    {
        public BabyItemView()
        {
            // Loads the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
