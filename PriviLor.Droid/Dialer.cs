using System;
using PriviLor.Interface;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(PriviLor.Droid.Dialer))]

namespace PriviLor.Droid
{
    /// <summary>
    /// Dials a number by opening a tel: URI, the same way UriLabelRenderer dials a phone label.
    /// </summary>
    class Dialer : IDialer
    {
        public void Dial(string number)
        {
            var uri = string.Format("tel:{0}", Uri.EscapeUriString(number));

            try
            {
                Device.OpenUri(new Uri(uri));
            }
            catch (Exception)
            {
            }
        }
    }
}
