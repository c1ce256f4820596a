/*
 * Chooses the clear-button icon name for a text input's icon type.
 */
using System;
using System.Globalization;
using Ralrevel.Shared.Controls.TextInput.Enums;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Converters
{
    public class TextInputClearIconSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a ClearIconType; Dark picks the dark icon, and every other type
            // picks the light one.
            return (ClearIconType)value == ClearIconType.Dark ? "icon_clear_dark" : "icon_clear_light";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
