/*
 * Content page whose whole layout comes from its markup, loaded on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
	public partial class NotesItemView : ContentPage
	{
		public NotesItemView()
		{
			InitializeComponent();
		}
	}
}
