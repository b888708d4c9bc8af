/*
 * Builds a stack of five text lines for one client card: full name, NHI number, gestation, agreed
 * EDD and midwife name, each in its own fixed-height grid row. All values are read from the
 * Av_Client passed to the constructor and set on the labels once, with no bindings, so later
 * changes to that object do not show. The midwife line alone takes its colour from the client data
 * and a platform-specific font.
 */
using PriviLor.ExtendedControls;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using System;

using Xamarin.Forms;

namespace PriviLor.ExtendedControls
{
    [Obsolete]
    class CardDetailsView : ContentView
    {
        public CardDetailsView(Av_Client card)
        {

            // Strings are assigned to FormattedText through the implicit conversion from string to
            // FormattedString.
            var fullNameLabel = new Label
            {
                FormattedText = card.FullName,
                FontSize = 14,
                TextColor = ExpectConstants.LIGHT_TEXT_COLOR,
                LineBreakMode = LineBreakMode.NoWrap
            };

            var nhiNumberLabel = new Label
            {
                FormattedText = card.NHINumber,
                FontSize = 12,
                TextColor = ExpectConstants.LIGHT_TEXT_COLOR,
                LineBreakMode = LineBreakMode.NoWrap

            };

            // A null gestation is replaced by an empty string, so the label always gets a value.
            var gestationLabel = new Label
            {
                FormattedText = string.IsNullOrEmpty(card.Gestation) ? "" : card.Gestation,
                FontSize = 12,
                TextColor = ExpectConstants.LIGHT_TEXT_COLOR,
                LineBreakMode = LineBreakMode.NoWrap
            };

            var labelEDD = new Label
            {
                Text = card.AgreedEDD,
                TextColor = ExpectConstants.MEDIUM_GREY,
                FontSize = 10,
                LineBreakMode = LineBreakMode.NoWrap
            };

            // Black is the fallback colour. It is kept whenever Color.FromHex throws for the
            // midwife tile colour, and the exception is discarded.
            Color midwifeColor = Color.Black;
            try
            {
                midwifeColor = Color.FromHex(card.MidWifeTileColour);
            }
            catch (Exception e)
            {

            }

            string fontFamily = string.Empty;
            // Only iOS and Android get a named font; on any other platform the family stays an
            // empty string.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    fontFamily = "MarkerFelt-Thin";
                    break;
                case Device.Android:
                    fontFamily = "Droid Sans Mono";
                    break;
            }

            // EndAndExpand together with end-aligned text pushes the midwife name to the right
            // edge, 5 units in from it.
            var midwifeNameLabel = new Label()
            {
                FormattedText = card.MidWifeName,
                TextColor = midwifeColor,
                FontAttributes = FontAttributes.None,
                FontFamily = fontFamily,
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0.0, 0.0, 5.0, 0.0),
                LineBreakMode = LineBreakMode.NoWrap
            };

            // The card is 96 units tall: five 18-unit rows, four 1-unit gaps and 1 unit of top and
            // bottom padding (5 × 18 + 4 × 1 + 2 = 96). The border colour shows through the gaps
            // and padding as thin lines.
            var grid = new Grid
            {
                Padding = new Thickness(0, 1, 1, 1),
                RowSpacing = 1,
                ColumnSpacing = 0,
                BackgroundColor = ExpectConstants.CARD_BORDER_COLOR,
                RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength (18, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength (18, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength (18, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength (18, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength (18, GridUnitType.Absolute) }
                    },
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    },

            };

            // The arguments are left, right, top and bottom. Each label takes column 0 and the one
            // row between top and bottom, so rows 0 to 4 hold the labels in this order.
            grid.Children.Add(fullNameLabel, 0, 1, 0, 1);
            grid.Children.Add(nhiNumberLabel, 0, 1, 1, 2);
            grid.Children.Add(gestationLabel, 0, 1, 2, 3);
            grid.Children.Add(labelEDD, 0, 1, 3, 4);
            grid.Children.Add(midwifeNameLabel, 0, 1, 4, 5);

            Content = grid;
        }
    }
}
