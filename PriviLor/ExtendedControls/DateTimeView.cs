/*
 * Shows the client's agreed EDD as one small grey label, centred vertically in a horizontal row 20
 * units high. The style is built in code and applied only to that label, and no other client field
 * is used.
 */
using System;

using Xamarin.Forms;
using PriviLor.ServiceModels;
using PriviLor.Shared;

namespace PriviLor.ExtendedControls
{
    [Obsolete]
    class DateTimeView : ContentView
    {
        public DateTimeView(Av_Client card)
        {
            // Every label given this style gets font size 10, the medium grey colour and vertical
            // centring.
            var style = new Style(typeof(Label))
            {
                Setters = {
                        new Setter { Property = Label.FontSizeProperty, Value = 10 },
                        new Setter { Property = Label.TextColorProperty, Value = ExpectConstants.MEDIUM_GREY },
                        new Setter { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center },
                }
            };

            var horizontalMain = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                Children =
                            {
                                new Label {Text = card.AgreedEDD, Style = style}
                            }
            };

            Content = horizontalMain;
        }
    }
}
