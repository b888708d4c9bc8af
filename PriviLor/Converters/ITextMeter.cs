/*
 * Declares one text measurement that returns a double for a text laid out at a width and font
 * size, with an optional font name.
 */
namespace PriviLor.Converters
{
    public interface ITextMeter
    {
        double MeasureTextSize(string text, double width, double fontSize, string fontName = null);
    }
}
