/*
 * Compiled XAML page that builds its controls, then sets its icon from a shared constant.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviLor.Shared;

namespace PriviLor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PrePostnatalSingleView : ContentPage
	{
		public PrePostnatalSingleView()
		{
			InitializeComponent ();
            // Runs after InitializeComponent, so it overrides any icon the XAML sets.
            Icon = ExpectConstants.Icons.PostnatalIcon;
        }
	}
}
