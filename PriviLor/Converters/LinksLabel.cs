using System;
using System.Text.RegularExpressions;
using PriviLor.Shared;
using Xamarin.Forms;

namespace PriviLor.Converters
{
    /// <summary>
    /// A label for text such as care-plan comments: each web address in the text is shown as a
    /// link, and tapping the link opens it.
    /// </summary>
    public class LinksLabel : Label
    {
        /// <summary>
        /// Hides Label.Text. The text is shown as spans, and Label clears its own Text, and a
        /// binding on it, when spans are set; this property keeps the text and its binding.
        /// </summary>
        public static new readonly BindableProperty TextProperty = BindableProperty.Create(propertyName: "Text", returnType: typeof(string), declaringType: typeof(LinksLabel), defaultValue: null, propertyChanged: OnTextChanged);

        private static readonly Regex s_webAddress = new Regex(@"(https?://|www\.)\S*[^\s.,;:!?'"")\]]", RegexOptions.IgnoreCase);

        public new string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            string text = (string)newValue ?? "";
            var formattedText = new FormattedString();
            int start = 0;
            foreach (Match match in s_webAddress.Matches(text))
            {
                formattedText.Spans.Add(new Span { Text = text.Substring(start, match.Index - start) });
                var link = new Span { Text = match.Value, TextColor = ExpectConstants.BLUE_LINK_COLOR, TextDecorations = TextDecorations.Underline };
                // An address without its scheme opens as a web page.
                string uri = match.Groups[1].Value.StartsWith("www", StringComparison.OrdinalIgnoreCase) ? "http://" + match.Value : match.Value;
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (sender, e) =>
                {
                    try
                    {
                        Device.OpenUri(new Uri(uri));
                    }
                    catch (Exception)
                    {
                    }
                };
                link.GestureRecognizers.Add(tapGestureRecognizer);
                formattedText.Spans.Add(link);
                start = match.Index + match.Length;
            }
            formattedText.Spans.Add(new Span { Text = text.Substring(start) });
            ((LinksLabel)bindable).FormattedText = formattedText;
        }
    }
}
