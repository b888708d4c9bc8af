/*
 * Builds a vertical list of panels from a collection of client groups. Each panel is a grid with a
 * bold heading and a column of client cards. Tapping a group's grid raises GroupStackTapped with
 * that group's key. Tapping a card pushes a details page for its client. The collection is read
 * only in the constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviLor.ServiceModels;
using System.Collections.ObjectModel;
using PriviLor.Views;
using PriviLor.ViewModels;

namespace PriviLor.ExtendedControls
{
    [Obsolete]
	internal class GroupView : ContentView
	{
        /// <summary>
        /// Raised with the tapped group's GroupKey, with this view as the sender.
        /// </summary>
        public event EventHandler<string> GroupStackTapped;

		public GroupView (ObservableCollection<ClientGroupModel> groupedCards)
		{
            StackLayout groupStack = new StackLayout() { Spacing = 1, Orientation = StackOrientation.Vertical };

            foreach (ClientGroupModel groupCards in groupedCards)
            {
                // Each grid has a fixed 30-unit heading row above a row that fills the remaining
                // height. Its three columns are 100 units, the remainder, and 150 units.
                Grid container = new Grid() { Padding = new Thickness(0, 1, 1, 1), RowSpacing = 1, ColumnSpacing = 1,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                container.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30, GridUnitType.Absolute) });
                container.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(30, GridUnitType.Star) });

                container.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(100, GridUnitType.Absolute) });
                container.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                container.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(150, GridUnitType.Absolute) });

                //GroupName
                container.Children.Add(new Label()
                {
                    Text = groupCards.GroupKey + " (" + groupCards.GroupTotal + ")",
                    FontSize = 16,
                    LineBreakMode = LineBreakMode.NoWrap,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Black
                }, 0, 1, 0, 1);

                // The heading above sits in column 0, row 0, and reads for example "North (4)".
                // Because of NoWrap, a long heading stays on one line within the 100-unit column.
                StackLayout cardStack = new StackLayout() { Spacing = 2, Orientation = StackOrientation.Vertical };

                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();

                // The lambda captures this iteration's groupCards, so each grid reports its own
                // key.
                tapGestureRecognizer.Tapped +=  (s, e) =>
                {
                    GroupStackTapped?.Invoke(this, groupCards.GroupKey);
                };

                container.GestureRecognizers.Add(tapGestureRecognizer);

                foreach (Av_Client client in groupCards.GroupClients)
                {
                        var cardCell = new CardView(client);
                        cardCell.Tapped += (s, e) =>
                        {
                            // The page is bound to the client carried in the card's event args,
                            // and PushAsync is started without being awaited.
                            var clientView = new ClientDetailsView() { BindingContext = e.Client };
                            Navigation.PushAsync(clientView, true);
                        };
                        cardStack.Children.Add(cardCell);
                }
                // Cards fill row 1 and span all three columns, from column 0 up to but not
                // including column 3.
                container.Children.Add(cardStack, 0, 3, 1, 2);

                groupStack.Children.Add(container);
            }

                Content = groupStack;
		}
    }
}
