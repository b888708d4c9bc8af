/*
 * Renders UriLabel on Android and turns taps into outside actions. When the element changes, an
 * About label gets the installed package version as its text and stays plain. Any other label is
 * underlined and gets the renderer's single tap recognizer. A tap reads the current label's
 * LinkType and opens a maps, web, mail or dialer URI through Device.OpenUri; type 6 asks for phone
 * permission first.
 */
using Android.Views;
using PriviLor;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Android.Views.View;
using PriviLor.Droid;
using PriviLor.ServiceModels;
using PriviLor.ViewModels;
using System;
using System.Drawing;
using PriviLor.ExtendedControls;
using PriviLor.WebServices;

[assembly: ExportRenderer(typeof(PriviLor.ExtendedControls.UriLabel), typeof(PriviLor.Droid.ExtendedRenderers.UriLabelRenderer))]

namespace PriviLor.Droid.ExtendedRenderers
{
    internal class UriLabelRenderer : LabelRenderer
    {
        /// <summary>
        /// Kept for the renderer's lifetime, so a later element change can remove this same
        /// instance from the previous label.
        /// </summary>
        private TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();

        PriviLor.ExtendedControls.UriLabel UriLabel
        {
            get { return (PriviLor.ExtendedControls.UriLabel)Element; }
        }

        /// <summary>Attach the click event manually </summary>
        protected async override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            // The base call comes first because it creates the native TextView that Control
            // returns, and whose paint flags are set below.
            base.OnElementChanged(e);

            // Element is null when the renderer is being detached, and then neither branch runs.
            var uriLabel = (PriviLor.ExtendedControls.UriLabel)Element;

            // Get the native label renderer
            // Change the underline
            var control = Control;

            if (uriLabel != null && uriLabel.LinkType == (int)PriviLor.ExtendedControls.UriLabel.LinkTypes.About)
            {
                var context = Forms.Context;
                // The label shows the installed package's versionName with a "v" prefix, so 2.1
                // becomes "v2.1"; returning here leaves About labels with no underline and no tap
                // handling.
                string versionName = context.PackageManager.GetPackageInfo(context.PackageName, Android.Content.PM.PackageInfoFlags.MetaData).VersionName;
                uriLabel.Text = "v" + versionName;
                return;
            }
            else if (uriLabel != null)
            {
                // Every other type is underlined and tappable. A reused renderer takes the
                // recognizer off the old label and subscribes once, so one tap fires once.
                control.PaintFlags = control.PaintFlags | Android.Graphics.PaintFlags.UnderlineText;
                e.OldElement?.GestureRecognizers.Remove(tapGestureRecognizer);
                tapGestureRecognizer.Tapped -= TapGestureRecognizer_Tapped;
                tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
                uriLabel.GestureRecognizers.Add(tapGestureRecognizer);
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Element is read at tap time, so the label attached now decides the action.
            var uriLabel = (PriviLor.ExtendedControls.UriLabel)Element;
            if (uriLabel.LinkType == (int)PriviLor.ExtendedControls.UriLabel.LinkTypes.Address)
            {
                // Requires the label's binding context to be an Av_Client; with any other context
                // this line throws before the try below.
                var address = (uriLabel.BindingContext as Av_Client).ClientAddress;
                var escapedAddress = Uri.EscapeUriString(address);
                var uri = string.Empty;
                // On Android the geo: form is chosen; on a platform matching neither case, uri
                // stays empty and new Uri throws, which the catch below absorbs.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        uri = string.Format("http://maps.apple.com/maps?q={0}", escapedAddress);
                        break;
                    case Device.Android:
                        uri = string.Format("geo:0,0?q={0}", escapedAddress);
                        break;
                }

                // A malformed URI or a missing handler is swallowed, so the tap does nothing.
                try
                {
                    Device.OpenUri(new Uri(uri));
                }
                catch (Exception)
                {
                }
            }
            else if (uriLabel.LinkType == (int)PriviLor.ExtendedControls.UriLabel.LinkTypes.Url)
            {
                // Open browser
                var webUri = ServiceUtils.BuildUri(uriLabel.LinkHttp);
                try
                {
                    Device.OpenUri(new Uri(webUri));
                }
                catch (Exception)
                {
                }
            }
            else if (uriLabel.LinkType == (int)PriviLor.ExtendedControls.UriLabel.LinkTypes.About)
            {
                
            }
            else if (uriLabel.LinkType == 5)
            {
                //send email
                Device.OpenUri(new Uri("mailto:support@portal-nz.example?subject=MyPortal:New%20Account"));

                
            }
            else if (uriLabel.LinkType == 6)
            {
                // Permission is requested only when the check is not Granted; a result without a
                // Phone entry keeps the checked status, and the dialer opens only when the final
                // status is Granted.
                var permissionStatus = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Phone);
                if(permissionStatus!= Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Phone);
                    if (results.ContainsKey(Plugin.Permissions.Abstractions.Permission.Phone))
                    {
                        permissionStatus = results[Plugin.Permissions.Abstractions.Permission.Phone];
                    }
                }
                if (permissionStatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    Device.OpenUri(new Uri("tel:+64 9 555 0100" ));
                }
            }
            else if (uriLabel.LinkType == 7)
            {
                //Open link to Client Portal sign in page 
                Device.OpenUri(new Uri("https://clientportal-nz.example/"));

            }
            else if (uriLabel.LinkType == 8)
            {
                //Open link to Client Forgot Password page
                Device.OpenUri(new Uri("https://clientportal-nz.example/Account/ForgotPassword"));

            }
            else if (uriLabel.LinkType == 9)
            {
                // LinkHttp is used as the mail recipient as given, without escaping.
                Device.OpenUri(new Uri("mailto:" + uriLabel.LinkHttp));

            }
            else
            {
                // Every LinkType not matched above, including 0, treats the label's own text as
                // the number to dial; spaces are escaped, so "1 2" gives "tel:1%202".
                var phoneNumber = uriLabel.Text;
                var uri = string.Format("tel:{0}", Uri.EscapeUriString(phoneNumber));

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
}
