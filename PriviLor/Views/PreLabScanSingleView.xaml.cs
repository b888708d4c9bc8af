/*
 * Code-behind for a page that loads its compiled XAML markup and then assigns the page icon.
 */
using PriviLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static PriviLor.Shared.ExpectConstants.Icons;

namespace PriviLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreLabScanSingleView : ContentPage
    {
        public PreLabScanSingleView()
        {
            InitializeComponent();
            // Setting this after InitializeComponent means it overrides any Icon value the XAML
            // assigns.
            Icon = LabAndScanIcon;
        }
    }
}
