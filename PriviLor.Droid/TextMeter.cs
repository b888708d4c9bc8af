/*
 * Measures how tall text would be on Android by laying it out in a throwaway TextView. The width
 * caps the line length and the height is left free, and the wrapped height is returned in pixels;
 * typefaces come from GetTypeface, which keeps the last named one.
 */
using Android.Graphics;
using Android.Widget;
using Android.App;
using PriviLor.Converters;
using Android.Views;

[assembly: Xamarin.Forms.Dependency(typeof(PriviLor.Droid.TextMeter))]

namespace PriviLor.Droid
{
    public class TextMeter : ITextMeter
    {
        private Typeface textTypeface;
        private string textTypefaceName;

        public double MeasureTextSize(string text, double width, double fontSize, string fontName = null)
        {
            TextView textView = new TextView(Application.Context);
            textView.Typeface = GetTypeface(fontName);
            textView.SetText(text, TextView.BufferType.Normal);
            // The font size is taken as raw pixels, not scaled units, so the result matches sizes
            // given in pixels.
            textView.SetTextSize(Android.Util.ComplexUnitType.Px, (float)fontSize);

            // AtMost caps wrapping at the given width, and an Unspecified height lets the view
            // grow to fit every line.
            int widthSpec = View.MeasureSpec.MakeMeasureSpec((int)width, MeasureSpecMode.AtMost);
            int heightSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            textView.Measure(widthSpec, heightSpec);

            return textView.MeasuredHeight;
        }

        private Typeface GetTypeface(string fontName)
        {
            if (fontName == null)
            {
                return Typeface.Default;
            }

            // The last font name's typeface is cached; a different name creates its own.
            if (textTypeface == null || textTypefaceName != fontName)
            {
                textTypeface = Typeface.Create(fontName, TypefaceStyle.Normal);
                textTypefaceName = fontName;
            }

            return textTypeface;
        }
    }
}
