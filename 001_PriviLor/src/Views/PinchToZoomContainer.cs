using Xamarin.Forms;

namespace PriviLor.Views
{
    /// <summary>
    /// Holds the one view it is given, such as an attachment's image.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
    }
}
