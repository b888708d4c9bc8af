/*
 * Xamarin.Forms page whose constructor only loads its XAML-declared layout.
 */
using Xamarin.Forms;

namespace PriviLor.Views
{
    public partial class LabScanItemView : ContentPage
    {
        public LabScanItemView()
        {
            // Creates the XAML-declared controls before they are used.
            InitializeComponent();
        }
    }
}
