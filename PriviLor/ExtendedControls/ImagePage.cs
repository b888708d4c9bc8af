/*
 * A page whose binding context is set to an image file string through SetImage.
 */
using Xamarin.Forms;

namespace PriviLor.ExtendedControls
{
    public class ImagePage : ContentPage
    {
        string m_imageFile;

        public void SetImage(string imageFile)
        {
            this.m_imageFile = imageFile;
            this.BindingContext = this.m_imageFile;
        }
    }
}
