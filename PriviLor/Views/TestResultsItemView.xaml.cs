/*
 * Code-behind page whose constructor only loads its XAML-defined layout via InitializeComponent.
 */
using PriviLor.ViewModels;
using PriviLor.ServiceModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
    public partial class TestResultsItemView : ContentPage
    {
        public TestResultsItemView()
        {
            InitializeComponent();
        }
    }

}
