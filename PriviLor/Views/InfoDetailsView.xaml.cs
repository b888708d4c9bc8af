/*
 * A page whose web view renders the constructor's message as HTML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoDetailsView : ContentPage
    {
        public InfoDetailsView(string message)
        {
            InitializeComponent();
         
            HtmlWebViewSource htmlsource = new HtmlWebViewSource();
            // The message is used unchanged as the whole HTML document.
            htmlsource.Html = message;
            myWebView.Source = htmlsource;
        }
    }
    
}
