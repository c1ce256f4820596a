/*
 * Colors a featured slider item's header by the item's position in the slider's ItemsSource.
 */
using System;
using System.Globalization;
using Ralrevel.Shared.Models.Featured;
using Xamarin.Forms;

namespace Ralrevel.Shared.Core.Converters
{
    public class SliderTopHeaderColorConverter : IValueConverter
    {
        private static readonly Color[] HeaderColors = { Color.FromHex("#92278F"), Color.FromHex("#2B3998"), Color.FromHex("#1C75BB") };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter parameter must be a Binding whose Source is the FeaturedSlider;
            // otherwise the casts throw.
            var slider = (Controls.FeaturedSlider.FeaturedSlider)((Binding)parameter).Source;
            var index = slider.ItemsSource?.IndexOf(value as FeaturedSliderItemPageModel) ?? 0;
            // Colors cycle every three items: index 4 gives 4 % 3 = 1, the second color. A missing
            // item (-1) is clamped to 0, the first color.
            return HeaderColors[Math.Max(index, 0) % HeaderColors.Length];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
