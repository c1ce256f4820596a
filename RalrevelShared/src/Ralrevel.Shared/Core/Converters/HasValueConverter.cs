/*
 * Converts a value to a bool saying whether it has content.
 */
using System;
using System.Globalization;
using Ralrevel.Shared.Core.Extensions;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Converters
{
    public class HasValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Strings need a non-whitespace character, so "  " gives false. Any other value only
            // needs to be non-null.
            return value is string text ? text.HasValue() : value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
