/*
 * Puts together a client card in a two-row, three-column grid: the image and the details above,
 * and two IconLabelView cells with a white filler below. A tap anywhere on the grid raises Tapped
 * with the same client the card was built from. The layout is fixed at construction, and the event
 * is the only public member besides the constructor.
 */
using System;
using PriviLor.ServiceModels;
using PriviLor.Shared;
using Xamarin.Forms;

namespace PriviLor.ExtendedControls
{
    [Obsolete]
    class CardView : ContentView
    {
        public event EventHandler<CardTappedEventArgs> Tapped;

        public CardView(Av_Client card)
        {
            // Columns are 88 units, the remaining width, then 88 units. Rows are 90 then 30, so
            // the image fills an 88-wide cell above the bottom row.
            var grid = new Grid
            {
                Padding = new Thickness(0, 1, 1, 1),
                RowSpacing = 1,
                ColumnSpacing = 1,
                BackgroundColor = ExpectConstants.CARD_BORDER_COLOR,
                RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength (90, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength (30, GridUnitType.Absolute) },
                    },
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength (88, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength (88, GridUnitType.Absolute) },
                    },
            };

            grid.Children.Add(new CardImageView(card), 0, 1, 0, 1);
            // The details span columns 1 and 2 of the top row, leaving only the image column to
            // their left.
            grid.Children.Add(new CardDetailsView(card), 1, 3, 0, 1);
            // The bottom middle cell, between the two IconLabelView cells, is filled with a white
            // box.
            grid.Children.Add(new BoxView { BackgroundColor = Color.White }, 1, 2, 1, 2);
            grid.Children.Add(new IconLabelView(ExpectConstants.Icons.MessageIcon, null, null, "Phone", 1, card), 0, 1, 1, 2);
            grid.Children.Add(new IconLabelView(ExpectConstants.Icons.InfoIcon, null, null, "View", 100, card), 2, 3, 1, 2);

            var tap = new TapGestureRecognizer();
            // A new CardTappedEventArgs is created for each tap. With no subscribers, the
            // null-conditional call does nothing.
            tap.Tapped += (s, e) =>
            {
                Tapped?.Invoke(this, new CardTappedEventArgs(card));
            };
            grid.GestureRecognizers.Add(tap);

            Content = grid;
        }
    }
}
