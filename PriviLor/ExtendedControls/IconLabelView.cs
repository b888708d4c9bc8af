/*
 * Builds a horizontal strip with an image followed by a bold label, coloured from hex strings.
 * When a client is supplied, the strip becomes tappable and opens a page chosen by iconType.
 */
using Xamarin.Forms;
using PriviLor.Views;
using PriviLor.ServiceModels;
using PriviLor.ViewModels;
using PriviLor.Shared;

namespace PriviLor.ExtendedControls
{
    [System.Obsolete]
	class IconLabelView : ContentView
	{
        public IconLabelView(FileImageSource source, string textcolour, string backgroundcolor, string text, int iconType, Av_Client card = null)
		{
            // These defaults are kept when a colour string is null, empty, or fails to parse.
            Color textColor = ExpectConstants.EXPECT_ACCENT_BLUE;
            Color backgroundColor = Color.White;

            if (!string.IsNullOrEmpty(textcolour))
            {
                // If Color.FromHex throws, the exception is discarded and textColor keeps its
                // default.
                try
                {
                    textColor = Color.FromHex(textcolour);
                }
                catch (System.Exception ex)
                {

                }
            }

            if (!string.IsNullOrEmpty(backgroundcolor))
            {
                try
                {
                    backgroundColor = Color.FromHex(backgroundcolor);
                }
                catch (System.Exception ex)
                {

                }
            }

            var headerLabel = new Label() { Text = text, FontSize =  11, FontAttributes = FontAttributes.Bold, TextColor = textColor, BackgroundColor = backgroundColor, VerticalOptions = LayoutOptions.CenterAndExpand, LineBreakMode = LineBreakMode.NoWrap };
            // The image is created and added to the strip even when source is null, in which case
            // it has no source set.
            var img = new Image { };

            if (source != null)
            {
                img.Source = source;
            }

            var iconLabelStack = new StackLayout() { Padding = new Thickness(5), Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Center, Children = { img, headerLabel }, BackgroundColor = backgroundColor };

            // Tapping is wired only when a client is given, since both tap targets need it.
            if (card != null)
            {
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += async (s, e) =>
                {

                    // iconType 1 opens ComposeNotes for the client, with 7 as its second argument.
                    // A value of 100 opens ClientDetailsView bound to the client. Any other value
                    // does nothing on tap.
                    if (iconType == 1)
                    {
                        var noteView = new ComposeNotes(card, 7);
                        await Navigation.PushAsync(noteView, true);
                    }
                    else if (iconType == 100)
                    {
                        var clientView = new ClientDetailsView() { BindingContext = card };
                                
                        await Navigation.PushAsync(clientView, true);
                    }
               };
                iconLabelStack.GestureRecognizers.Add(tapGestureRecognizer);
            }

            this.BackgroundColor = Color.White;
            Content = iconLabelStack;
        }
   }
}
