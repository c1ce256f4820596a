/*
 * Changes the case of bound text according to the converter parameter.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Converters
{
    public class StringCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            // "u" gives upper case and "l" gives lower case, both using the current culture. Any
            // other parameter returns the text unchanged. A non-string value gives null.
            switch (parameter as string)
            {
                case "u":
                    return text?.ToUpper();
                case "l":
                    return text?.ToLower();
                default:
                    return text;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
