using System;
using System.Globalization;
using Xamarin.Forms;

namespace PriviLor.Converters
{
    /// <summary>
    /// Shows a date as dd/MM/yyyy, the format the app shows dates in; no date shows nothing.
    /// </summary>
    public class DateTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as DateTime?)?.ToString("dd/MM/yyyy") ?? "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
