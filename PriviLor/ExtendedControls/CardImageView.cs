/*
 * Shows one 80 by 80 icon for a client card, top-aligned. It picks the antenatal or postnatal
 * woman icon from the client's status text.
 */
using System;

using Xamarin.Forms;
using PriviLor.ServiceModels;
using PriviLor.Shared;

namespace PriviLor.ExtendedControls
{
    [Obsolete]
    class CardImageView : ContentView
    {
        public CardImageView(Av_Client card)
        {
            var style = new Style(typeof(Image))
            {
                Setters = {
                        new Setter { Property = Image.WidthRequestProperty, Value = 80 },
                        new Setter { Property = Image.HeightRequestProperty, Value = 80 },
                        new Setter { Property = Image.VerticalOptionsProperty, Value = LayoutOptions.Start },
                }
            };

            var image = new Image
            {
                Style = style
            };

            // Only the exact, case-sensitive text "Pregnant" selects the antenatal icon. Any other
            // status, including null, gets the postnatal one.
            if (card.StatusDesc == "Pregnant")
            {
                image.Source = ExpectConstants.Icons.WomanAntenatal;
            }
            else
            {
                image.Source = ExpectConstants.Icons.WomanPostnatal;
            }

            Content = image;
        }
    }
}
