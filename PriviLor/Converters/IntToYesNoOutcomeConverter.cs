using System;
using System.Globalization;
using Xamarin.Forms;

namespace PriviLor.Converters
{
    /// <summary>
    /// Shows a stored non-zero flag as "Yes" and 0 as "No"; no value shows nothing.
    /// </summary>
    public class IntToYesNoOutcomeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int? outcome = value as int?;
            return outcome == null ? "" : outcome != 0 ? "Yes" : "No";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
