using PriviLor.Shared;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreAntenatalSingleView : ContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:PriviLor.Views.PreAntenatalSingleView"/> class.
        /// </summary>
        public PreAntenatalSingleView()
        {
	        // Builds the XAML controls; no BindingContext is set here, so the caller must supply
	        // the visit.
	        InitializeComponent();
	        Icon = PriviLor.Shared.ExpectConstants.Icons.AntenatalIcon;
        }
    }
}
