/*
 * Menu page titled "Menu" that exposes its markup-defined list view to outside code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
	public partial class MenuView : ContentPage
	{
        public ListView ListView { get { return listView; } }

        public MenuView()
		{
			Title = "Menu";
			InitializeComponent();
		}
	}
}
